using Xunit;

// The game keeps its state in singletons (MLDB, MGUIManager, MSceneData, NetworkManager) and the engine's player
// loop is one per process, as on the phone: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
