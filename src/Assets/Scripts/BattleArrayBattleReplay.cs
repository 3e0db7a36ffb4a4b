/*
 * Sets up a replay of a formation battle. The attacking side comes from the card serials in
 * mReplayData, looked up in MSceneData.Instance.mReplayCardBAInven. The defending side comes from
 * mBattleLog. Each overridden create step reads mReplayData, so it must be filled before the base
 * class builds the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using CSNetBase;

public class BattleArrayBattleReplay : BattleArrayBattle {

	/// <summary>
	/// Holds the attacker serials, both player names and the icon group and element that the create
	/// steps read.
	/// </summary>
	public BattleArrayReplayData mReplayData = new BattleArrayReplayData();

	public BattleArrayBattleReplay()
	{
	}

	public uint GetAtkLeadCardId()
	{
		uint uiRet = 0;

		// Only the first serial is checked, so this returns 0 when the list is empty or the first
		// serial is missing from the inventory.
		if (mReplayData.atkFormationSrl.Count > 0)
		{
			long lSrl = mReplayData.atkFormationSrl[0];
			if (MSceneData.Instance.mReplayCardBAInven.ContainsKey(lSrl))
			{
				uiRet = MSceneData.Instance.mReplayCardBAInven[lSrl].nCardID;
			}
		}

		return uiRet;
	}


	public uint GetDefLeadCardId()
	{
		uint uiRet = 0;

		// Returns 0 when there is no log or the enemy has no cards; otherwise it returns the first
		// enemy card's ID.
		if ((mBattleLog != null) && (mBattleLog.BattleLog != null) && (mBattleLog.BattleLog.enemyInfo.EnemyCards.Count > 0))
		{
			uiRet = mBattleLog.BattleLog.enemyInfo.EnemyCards[0].CardId;
		}

		return uiRet;
	}

    /// <summary>
    /// Totals the stats of each serial found in the inventory. Unknown serials and null cards are
    /// skipped. Cards with no base info add nothing.
    /// </summary>
    protected MGameDefines.CardFormationOverall CalcFormationOverall(List<long> FormationCardSrls)
	{
		MGameDefines.CardFormationOverall oRet = new MGameDefines.CardFormationOverall();

		// The cap comes from the team and does not depend on the serials passed in.
		oRet.MaxLeadership = MSceneData.Instance.GetTeamMaxLeadership();
        foreach (long srl in FormationCardSrls)
        {
			if (MSceneData.Instance.mReplayCardBAInven.ContainsKey(srl))
			{
				CardInfo card = MSceneData.Instance.mReplayCardBAInven[srl];
				if (card != null)
				{
					MGameDefines.CardBase baseInfo = MLDB.Instance.GetCardBase(card.nCardID);
					uint overall = 0;
					if (baseInfo != null)
					{
						oRet.HP += card.nHP;
						oRet.MP += card.nMP;
						oRet.Atk += card.nAtk;
						oRet.Def += card.nDef;
						oRet.Agi += card.nAgi;
						oRet.Wis += card.nWis;
						// For example, a rate of 1.5 with six stats summing to 1000 gives 1500;
						// any fraction is truncated by the uint cast.
						overall = (uint)(MLDB.Instance.GetCardOverallRate(baseInfo.Rank, baseInfo.Border) * (
								card.nHP + card.nMP + card.nAtk + card.nDef + card.nAgi + card.nWis));
						oRet.Leadership += baseInfo.Leadership;
					}
					oRet.Overall += overall;
				}
			}
        }
		return oRet;
	}

	/// <summary>
	/// Override BattleArray method to display attacker lead card
	/// </summary>
	protected override void CreateMyAttackCard()
	{
		mMyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard")) as GameObject;
		if (mMyAttackCardObj != null)
		{
			mMyAttackCard = mMyAttackCardObj.GetComponent<BattleCard>();
			if (mMyAttackCard != null)
			{
				mMyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
				uint uiNo = 0;
				// Unlike GetAtkLeadCardId, this skips missing serials and uses the first one
				// found; if none is found, the card ID stays 0.
				foreach (long srl in mReplayData.atkFormationSrl)
				{
					if (MSceneData.Instance.mReplayCardBAInven.ContainsKey(srl))
					{
						uiNo = MSceneData.Instance.mReplayCardBAInven[srl].nCardID;
						break;
					}
				}
				mMyAttackCard.SetCardID(uiNo);
			}
		}
	}

	/// <summary>
	/// Create formation using a list of srl numbers
	/// </summary>
	protected override void CreateCardFormation()
	{
		// The formation is filled from serials, then given its totals, then fixed in position.
		mCardFormation = new CardBattleFormation(new BAReplayCardInfoPool());
		mCardFormation.InitFromSrl(mReplayData.atkFormationSrl);
		mCardFormation.SetBattleStatics(CalcFormationOverall(mReplayData.atkFormationSrl));
		mCardFormation.SetFixedPos();
	}

	protected override void CreateBaseIconSprit()
	{
		MGUIElements.MImageDisplay oBaseImgInfo = MGUIManager.Instance.GetWindowRes(
			mReplayData.IconGroup, mReplayData.IconElement);
		if (oBaseImgInfo != null)
		{
			// Centres the sprite on screen at depth 0.5.
			Vector3 v = new Vector3(Screen.width / 2, Screen.height / 2, 0.5f);
			mBaseIconSpriteObj = Instantiate(Resources.Load("Cards/BlankSprite"), v, 
				Quaternion.identity) as GameObject;
			if (mBaseIconSpriteObj != null)
			{
				mBaseIconSprite = mBaseIconSpriteObj.GetComponent<EffectSprite>();
				// Draws the icon at 1.5 times its pixel size and at 60% opacity.
				mBaseIconSprite.InitSprite(null, new Vector3(GetScreenScale(oBaseImgInfo.pixelSize.x) * 1.5f,
					GetScreenScale(oBaseImgInfo.pixelSize.y) * 1.5f, 0.0f));
				mBaseIconSprite.SetSpriteTexture(oBaseImgInfo);
				mBaseIconSprite.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.6f));
			}
		}
	}
	
	/// <summary>
	/// Create ICardSceneNode used by the BattleArray
	/// </summary>
	/// <returns>
	/// The battle node.
	/// </returns>
	protected override CardSceneNodes.ICardSceneNode CreateBattleNode()
	{
		BackgroundSprite baSprite = null;
		// Without a BaseScene the node gets a null background.
		if (gameObject.GetComponent<BaseScene>() != null)
		{
			baSprite = gameObject.GetComponent<BaseScene>().GetBackgroundSprite();
		}
		CardSceneNodes.BattleArrayReplaySceneNode oResult = new CardSceneNodes.BattleArrayReplaySceneNode(mReplayData.atkFormationSrl);
		oResult.Init(mSoundMgr, mBattleLog.BattleLog,
			null, mUIProcessBtn, baSprite, mMyAttackCard, mEnemyAttackCard, mCardFormation,
			mBaseInfoMgr.BarHeight);
		oResult.HideFightStatusSide();
		// mUISceneTop is only set when a BaseInfoMgr component exists.
		if (gameObject.GetComponent<BaseInfoMgr>() != null)
		{
			mUISceneTop = new MGUIWindows.DlgBattleArrayFightTop(gameObject.GetComponent<BaseInfoMgr>().BarHeight);
			mUISceneTop.SetNames(mReplayData.sAtkName, mReplayData.sDefName);
		}
		return oResult;
	}
}
