/*
 * Plays a tutorial talk node one entry per click. Init builds the two dialogs, loads the node from
 * MLDB and shows entry 1. Clicks on the background or either talk card call Next, and IsPlaying
 * reports whether entries remain. CleanUp drops both dialogs, which stops OnDrawGUI.
 */
using System;
using UnityEngine;
using MGameDefines;
using MGUIElements;
using MGUIWindows;

public class GUITalkSceneNode : IGUICallback
{
	private DlgUITutorialTalkBG mUITalkBG;
	private DlgBattleSceneBottom mUISceneBottom;

	private TalkNode mTalkNode;
	private uint mCurTalkIdx;

	public GUITalkSceneNode()
	{
	}

	public void Init(uint nNodeId)
	{
		mUITalkBG = new DlgUITutorialTalkBG();
		mUITalkBG.SetCallback(this);
		mUISceneBottom = new DlgBattleSceneBottom();

		mCurTalkIdx = 0;
		mTalkNode = new TalkNode();
		if (MLDB.Instance.GetTalkNode(nNodeId, ref mTalkNode))
		{
			Next();
		}
	}

	private void Next()
	{
		// A click during printing only completes the current line; the next click advances.
		if (mUISceneBottom.IsPrinting)
		{
			mUISceneBottom.StopPrinting();
			return;
		}

		// The index starts at 0 and is raised before lookup, so content keys are read from 1. With
		// 3 entries, the fourth call sets it to 4, finds no key, and IsPlaying (4 <= 3) turns
		// false.
		mCurTalkIdx++;
		if (!mTalkNode.Content.ContainsKey(mCurTalkIdx))
		{
			return;
		}

		TalkContent cCurTalk = mTalkNode.Content[mCurTalkIdx];
		string sTalkerName = cCurTalk.LeftName;
		if (sTalkerName == "MAIN")
		{
			if (MSceneData.Instance.mAccountData.sCharName != null)
				sTalkerName = MSceneData.Instance.mAccountData.sCharName;
			else
				sTalkerName = MLDB.Instance.GetString("default_MAIN");
		}

		string sGroup = cCurTalk.LeftGroup;
		string sElement = cCurTalk.LeftElement;
		// Portrait MAIN/MAIN is replaced by the lead card's BigGroup and BigElement; if that card
		// base is not found, the literal MAIN values stay.
		if (sGroup == "MAIN" && sElement == "MAIN")
		{
			CardBase cardBase = MLDB.Instance.GetCardBase(MSceneData.Instance.GetLeadCardID());
			if (cardBase != null)
			{
				sGroup = cardBase.BigGroup;
				sElement = cardBase.BigElement;
			}
		}

		float fHeight = mUITalkBG.GetTalkContentBgHeight();
		float fPrintSpeed = MSceneData.Instance.mTalkPrintSpeed;
		if (cCurTalk.TalkSide == MEQuestTalkSide.MEQuestTalk_Left)
		{
			if (sGroup == String.Empty || sElement == "NA")
				mUITalkBG.ShowNA();
			else
				mUITalkBG.ShowLeft(sGroup, sElement);
			mUISceneBottom.SetLeftContent(fHeight, sTalkerName, cCurTalk.Talk, fPrintSpeed);
		}
		else
		{
			if (sGroup == String.Empty || sElement == "NA")
				mUITalkBG.ShowNA();
			else
				mUITalkBG.ShowRight(sGroup, sElement);
			mUISceneBottom.SetRightContent(fHeight, sTalkerName, cCurTalk.Talk, fPrintSpeed);
		}
	}

	public bool IsPlaying()
	{
		return (mCurTalkIdx <= mTalkNode.Content.Count);
	}

	public void Update()
	{
	}

	public void OnDrawGUI()
	{
		if (mUITalkBG != null)
		{
			mUITalkBG.OnDraw();
			mUISceneBottom.OnDraw();
			mUITalkBG.OnInput();
		}
	}

	public bool OnClicked(string winName, long param)
	{
		if (winName == "TalkContentBg" || winName == "TalkCardLeft" || winName == "TalkCardRight")
		{
			Next();
			Event.current.Use();
			return true;
		}
		return false;
	}

	public void CleanUp()
	{
		mUITalkBG = null;
		mUISceneBottom = null;
	}
}
