/*
 * Serves card data for battle replays from MSceneData's replay inventory, returning null or level
 * 0 for any serial not in it.
 */
using CSNetBase;
using MGameDefines;

public class BAReplayCardInfoPool : ICardInfoPool {
	public BAReplayCardInfoPool() {}
	
	public CSNetBase.CardInfo GetCardInfo(long cardsrl) { 
		if (MSceneData.Instance.mReplayCardBAInven.ContainsKey( cardsrl )) { 
			return MSceneData.Instance.mReplayCardBAInven[cardsrl]; 
		}
		return null;
	}
	
	public uint GetCardLv(long cardsrl) { 
		if (MSceneData.Instance.mReplayCardBAInven.ContainsKey( cardsrl )) { 
			CSNetBase.CardInfo cardInfo = MSceneData.Instance.mReplayCardBAInven[cardsrl];
			MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(cardInfo.nCardID);
			
			// The level is not stored on the card; it is derived from the card's growth type and
			// its total experience.
			return MLDB.Instance.GetCardLv((uint)cardBase.GrownType, cardInfo.nExpAll);
		}
		
		return 0;
	}
}
