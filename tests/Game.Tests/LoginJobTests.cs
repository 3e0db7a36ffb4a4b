using Xunit;

namespace Game.Tests
{
	public class LoginJobTests
	{
		[Fact]
		public void NewDeviceLogsInAndStartsTheStory()
		{
			using (GameRun run = new GameRun("device-new"))
			{
				run.Tap("Start");
				run.WaitForScene((int)MGameDefines.MSceneIDs.StoryOn);
				Assert.NotNull(run.Server.FindByDevice("device-new"));
				run.NoErrors();
			}
		}
	}
}
