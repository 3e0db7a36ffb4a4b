/*
 * Dialog shown when an item is required. Load builds the layout, which calls the CreateImage and
 * CreateLabel overrides to capture the cancel button and the description label before the
 * constructor uses them. The constructor shows the item with the owned count against the needed
 * count, and picks a localized description by item id. For the health item, the description is a
 * recovery countdown rebuilt on every OnDraw, and an optional auto-recover checkbox sits beside
 * the cancel button. Callers read ItemId, CheckAuto and IsNeedBuy to decide what to do next.
 */
using UnityEngine;
using System;
using CSNetBase;
using MGUIElements;

public class ItemUseMsgbox : MWinFadableGame
{
	public MWinImageBtn mbtnItemUseCancel;

	MWinLabel mItemUseDesc;
	ItemBase mItemNeed;
	public MGUIWindows.CtrlItemUseItem mUseItemDetail;

	MGUIWindows.CtrlCheckBox mCheckBox;
	bool mbCheckAuto;

	public ItemUseMsgbox(ItemBase itemNeed, bool bCheckAuto)
		:base()
	{
		mItemNeed = itemNeed;
		mbCheckAuto = bCheckAuto;
		// Must run first: it assigns mbtnItemUseCancel and mItemUseDesc through the Create
		// overrides, and both are dereferenced below.
		Load("WindowLayouts/ItemUsePanel");

		string txtInfo = string.Empty;

		mUseItemDetail = new MGUIWindows.CtrlItemUseItem();
		// An item missing from the inventory gets a placeholder with count 0, so the detail
		// control shows zero owned.
		ItemInfo itemInfo = new ItemInfo();
		if(MSceneData.Instance.mDictItemInventory.ContainsKey(itemNeed.nItemID))
		{
			itemInfo = MSceneData.Instance.mDictItemInventory[itemNeed.nItemID];
		}
		else
		{
			itemInfo.nItemID = itemNeed.nItemID;
			itemInfo.nItemCount = 0;
		}
		mUseItemDetail.SetData(itemInfo, itemNeed.nItemCount);
		mUseItemDetail.mRect.x = GetScreenScale(17);
		mUseItemDetail.mRect.y = GetScreenScale(100);
		mChildren.Add(mUseItemDetail);

		switch (mItemNeed.nItemID)
		{
		case (uint)ENetItem.ENetItem_HealthAdd:
			txtInfo = GetHealthRecoverTime();
			if(mbCheckAuto)
			{
				mCheckBox = new MGUIWindows.CtrlCheckBox();
				// Centres the checkbox, a 20-unit scaled gap, and the cancel button as one
				// horizontal group, with the checkbox vertically centred on the button. Example:
				// window 400, checkbox 100, button 120, gap 20 gives x = (400 − 100 − 120 − 20) /
				// 2 = 80, and the button moves to 80 + 100 + 20 = 200.
				mCheckBox.mRect.x = (mRect.width - mCheckBox.mRect.width - mbtnItemUseCancel.mRect.width - GetScreenScale(20))/2f;
				mCheckBox.mRect.y = mbtnItemUseCancel.mRect.y + (mbtnItemUseCancel.mRect.height - mCheckBox.mRect.height)/2f;
				mbtnItemUseCancel.mRect.x = mCheckBox.mRect.x + mCheckBox.mRect.width + GetScreenScale(20);
				mChildren.Add(mCheckBox);
				UpdateCheckBox();
			}
			break;
		case (uint)ENetItem.ENetItem_Gold:
			txtInfo = MLDB.Instance.GetString(ENetAckResult.ENetAck_ActionMapNoItem.ToString());
			break;
		case (uint)ENetItem.ENetItem_Diamond:
			txtInfo = MLDB.Instance.GetString(ENetAckResult.ENetAck_ActionMapNoSeniorItem.ToString());
			break;
		case (uint)ENetItem.Senior_Dungeon_Challenge_Tickets:
			txtInfo = MLDB.Instance.GetString(ENetAckResult.ENetAck_SeasonNoEnterItem.ToString());
			break;
		default:
			txtInfo = MLDB.Instance.GetString("ENetItem_DefaultUseItem");
			break;
		}

		mItemUseDesc.SetText(txtInfo);

		this.SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f,(Screen.height - mRect.height) / 2.0f,0));
	}

	/// <summary>
	/// Returns 0 when no item was given.
	/// </summary>
	public uint ItemId{get{return mItemNeed != null ? mItemNeed.nItemID : 0;}}
	public bool CheckAuto{get{return mbCheckAuto;}}

	string GetHealthRecoverTime()
	{
		// The localized string is a format with placeholders for hours, minutes and seconds. It is
		// returned unformatted when there is no account data.
		string text = MLDB.Instance.GetString("ENetItem_HealthRecover");

		if(MSceneData.Instance.mAccountData != null)
		{
			MGameDefines.TeamProperty prop;
			prop = new MGameDefines.TeamProperty();
			UInt32 teamLv = MSceneData.Instance.GetTeamLevel();
			MLDB.Instance.GetTeamProperty(teamLv, ref prop);

			Int32 sHealth = (Int32)MSceneData.Instance.mAccountData.nHealth;
			// Each missing health point takes 180 s. Total wait = missing × 180 + seconds still
			// left until the next tick (fNextUpdate minus the time since mHealthUpdateTime).
			// Example: max 50, current 47, fNextUpdate 100, 30 s elapsed gives 540 + 70 = 610 s,
			// shown as 00:10:10.
			float totalSeconds = ((Int32)prop.Health - sHealth) * 3 * 60.0f;
			TimeSpan deltatime = System.DateTime.Now.Subtract(MSceneData.Instance.mHealthUpdateTime);
			float toRecoverR = (MSceneData.Instance.mAccountData.fNextUpdate - (float)deltatime.TotalSeconds) + totalSeconds;
			if(toRecoverR < 0)
				toRecoverR = 0;

			int toRecover = Mathf.FloorToInt(toRecoverR);
			int ToRecoverH = toRecover / (60 * 60);
			// The remainder after whole hours is floored, then integer-divided into minutes.
			// Negative results are clamped to 0 below.
			int toRecoverM = Mathf.FloorToInt(toRecoverR - ToRecoverH * (60.0f*60.0f)) / 60;
			toRecoverM = toRecoverM < 0 ? 0 : toRecoverM;
			int toRecoverS = Mathf.FloorToInt(toRecoverR - ToRecoverH * (60.0f*60.0f) - toRecoverM * 60.0f);
			toRecoverS = toRecoverS < 0 ? 0 : toRecoverS;
			// Values are padded to two digits; hours above 99 simply print more digits.
			string strHour = ToRecoverH < 10 ? "0" + ToRecoverH.ToString() : ToRecoverH.ToString();
			string strMin = toRecoverM < 10 ? "0" + toRecoverM.ToString() : toRecoverM.ToString();
			string strSec = toRecoverS < 10 ? "0" + toRecoverS.ToString() : toRecoverS.ToString();
			text = string.Format(text, strHour, strMin, strSec);
		}
		return text;
	}

	public bool IsNeedBuy()
	{
		if(mItemNeed == null)
			return false;
		// True only when none are owned at all. The needed count is not compared here.
		return MSceneData.Instance.GetInvenItemCount(mItemNeed.nItemID) == 0;
	}

	override protected void FadeChildren(float alpha)
	{
		mbtnItemUseCancel.SetImgAlpha(alpha);
		mUseItemDetail.SetAlpha(alpha);
		// The checkbox exists only for the health item when auto-check was requested, so it is
		// faded only if present.
		if(mCheckBox != null)
		{
			mCheckBox.SetAlpha(alpha);
		}
		mItemUseDesc.SetTextAlpha(alpha);
	}

	public void UpdateCheckBox()
	{
		// Public so callers can refresh the check state after the auto-recover option changes. It
		// does nothing unless the health-item checkbox was created.
		if(mCheckBox != null && mItemNeed != null && mItemNeed.nItemID == (uint)ENetItem.ENetItem_HealthAdd)
		{
			mCheckBox.Check(MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Recover));
			mCheckBox.SetText(MLDB.Instance.GetString("ItemUseMsgbox_AutoRecover"));
		}
	}

	public override void OnDraw()
	{
		// The health countdown text is rebuilt on every draw, so the remaining time ticks down
		// live.
		switch(mItemNeed.nItemID)
		{
		case (uint)ENetItem.ENetItem_HealthAdd:
			mItemUseDesc.SetText(GetHealthRecoverTime());
			break;
		default:
			break;
		}
		
		base.OnDraw();
	}

	public override MWindow CreateImage(string winName)
	{
		// Window names come from the layout file; any other name falls through to the default
		// factory.
		if(winName == "btnItemUseCancel")
		{
			mbtnItemUseCancel = new MWinImageBtn();
			return mbtnItemUseCancel;
		}
		else
			return base.CreateImage(winName);
	}
	
	public override MWindow CreateLabel(string winName)
	{
		if(winName == "ItemUseDesc")
		{
			mItemUseDesc = new MWinLabel();
			return mItemUseDesc;
		}
		else
			return base.CreateLabel(winName);
	}
}
