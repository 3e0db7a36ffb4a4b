/*
 * Supplies card lookups for battle scene nodes in base-attack mode. The live node checks the
 * player's inventory first and falls back to the rival's base-attack inventory, so cards on both
 * sides of a fight resolve. The replay node reads only the replay inventory and picks its lead
 * card from the attack formation. Both override OnInput with an empty body, so the nodes take no
 * direct input.
 */
using System.Collections.Generic;

using MGameDefines;
using CSNetBase;

namespace CardSceneNodes
{
	internal class BattleArrayBattleSceneNode : BattleSceneNode {
		public BattleArrayBattleSceneNode () {
		}
		
		protected override CSNetBase.CardInfo GetCardInfo(long cardsrl)
		{
			CSNetBase.CardInfo cardInfo = MSceneData.Instance.GetInvenCardInfo(cardsrl);
			// The rival inventory is used only when the player's own lookup returns null.
			if (cardInfo == null && 
				MSceneData.Instance.mRivalCardBAInven.ContainsKey(cardsrl)) {
				cardInfo = MSceneData.Instance.mRivalCardBAInven[cardsrl];
			}
			
			return cardInfo;
		}
			
		protected override MGameDefines.CardBase GetCardBase(long cardsrl)
		{
			MGameDefines.CardBase cardBase = MSceneData.Instance.GetInvenCardBase(cardsrl);
			if (cardBase == null && 
				MSceneData.Instance.mRivalCardBAInven.ContainsKey(cardsrl)) {
				CSNetBase.CardInfo cardInfo = MSceneData.Instance.mRivalCardBAInven[cardsrl];
				return MLDB.Instance.GetCardBase(cardInfo.nCardID);
			}
			
			return cardBase;
		}
			
		protected override uint GetCardID(long cardsrl)
		{
			uint cardId = MSceneData.Instance.GetInvenCardId(cardsrl);
			// 0 is treated as not found here, and 0 is also returned when neither inventory has
			// the serial.
			if (cardId == 0 && 
				MSceneData.Instance.mRivalCardBAInven.ContainsKey(cardsrl)) {
				return MSceneData.Instance.mRivalCardBAInven[cardsrl].nCardID;
			}
			
			return cardId;
		}
			
		protected override uint GetLeadCardID()
		{
			// The lead card always comes from the player's own data.
			return MSceneData.Instance.GetLeadCardID();
		}
		
		public override void OnInput ()
		{
		}		
	}

	internal class BattleArrayReplaySceneNode : BattleSceneNode {
		
		protected List<long> mAtkFormation = new List<long>();
		
		/// <summary>
		/// The caller's list is stored by reference.
		/// </summary>
		public BattleArrayReplaySceneNode (List<long> atkFormation) {
			mAtkFormation = atkFormation;
		}
		
		protected override CSNetBase.CardInfo GetCardInfo(long cardsrl)
		{
			if (MSceneData.Instance.mReplayCardBAInven.ContainsKey(cardsrl)) {
				return MSceneData.Instance.mReplayCardBAInven[cardsrl];
			}
			
			return null;
		}
			
		protected override MGameDefines.CardBase GetCardBase(long cardsrl)
		{
			if (MSceneData.Instance.mReplayCardBAInven.ContainsKey(cardsrl)) {
				CSNetBase.CardInfo cardInfo = MSceneData.Instance.mReplayCardBAInven[cardsrl];
				return MLDB.Instance.GetCardBase(cardInfo.nCardID);
			}
			
			return null;
		}
			
		protected override uint GetCardID(long cardsrl)
		{
			if (MSceneData.Instance.mReplayCardBAInven.ContainsKey(cardsrl)) {
				return MSceneData.Instance.mReplayCardBAInven[cardsrl].nCardID;
			}
			
			return 0;
		}
			
		protected override uint GetLeadCardID()
		{
			// The first serial in attack-formation order that is found in the replay inventory
			// gives the lead card; if none is found, the result is 0.
			foreach (long cardSrl in mAtkFormation) {
				if (MSceneData.Instance.mReplayCardBAInven.ContainsKey(cardSrl)) {
					return MSceneData.Instance.mReplayCardBAInven[cardSrl].nCardID;
				}
			}
			
			return 0;
		}
		
		public override void OnInput ()
		{
		}		
	}
}
