/*
 * Two yes/no dialogs built from layout files. Load triggers the CreateImage and CreateLabel
 * overrides, which capture the buttons and the message label by layout name. Each constructor then
 * sets the localized message and centres the window. GiveUpBossMsgbox fades its buttons and label
 * with the window. MsgboxYesNo does not fade, and shows the message id itself when the lookup
 * returns an empty string.
 */
using UnityEngine;
using MGUIElements;

public class GiveUpBossMsgbox : MWinFadableGame
{
	public MWinImageBtn mBtnYes;
	public MWinImageBtn mBtnNo;
	
	public MWinLabel mtxtMessege;
	
	public GiveUpBossMsgbox(string msgId)
		:base()
	{
		Load("WindowLayouts/GiveUpBossMsgbox");
		string text = MLDB.Instance.GetString(msgId);
		mtxtMessege.SetText(text);
		// Centring runs after Load, so mRect already holds the layout's size.
		this.SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f,(Screen.height - mRect.height) / 2.0f,0));
	}
	
	override protected void FadeChildren(float alpha)
	{
		mBtnYes.SetImgAlpha(alpha);
		mBtnNo.SetImgAlpha(alpha);
		mtxtMessege.SetTextAlpha(alpha);
	}
	
	public override MWindow CreateImage(string winName)
	{
		if(winName == "GiveUpBossBtnYes")
		{
			mBtnYes = new MWinImageBtn();
			return mBtnYes;
		}
		else if(winName == "GiveUpBossBtnNo")
		{
			mBtnNo = new MWinImageBtn();
			return mBtnNo;
		}
		else
			return base.CreateImage(winName);
	}
	
	public override MWindow CreateLabel(string winName)
	{
		if(winName == "txtMessege")
		{
			mtxtMessege = new MWinLabel();
			return mtxtMessege;
		}
		else
			return base.CreateLabel(winName);
	}

}

public class MsgboxYesNo : MWindowGame
{
	public MWinImageBtn mBtnYes;
	public MWinImageBtn mBtnNo;
	
	public MWinLabel mtxtMessege;

	/// <summary>
	/// Caller-attached value kept on the box; it is not used inside this class.
	/// </summary>
	public long mData = 0;

	public MsgboxYesNo(string sMsgId)
		:base()
	{
		Load("WindowLayouts/MessageBoxYesNo");
		string text = MLDB.Instance.GetString(sMsgId);
		// An empty lookup result means no localized text, so the raw id is shown in its place.
		if(text != string.Empty)
		{
			mtxtMessege.SetText(text);
		}
		else
		{
			mtxtMessege.SetText(sMsgId);
		}
		this.SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f,(Screen.height - mRect.height) / 2.0f,0));
	}

	public override MWindow CreateImage(string winName)
	{
		if(winName == "MsgBtnYes")
		{
			mBtnYes = new MWinImageBtn();
			return mBtnYes;
		}
		else if(winName == "MsgBtnNo")
		{
			mBtnNo = new MWinImageBtn();
			return mBtnNo;
		}
		else
			return base.CreateImage(winName);
	}

	public override MWindow CreateLabel(string winName)
	{
		if(winName == "txtMessege")
		{
			mtxtMessege = new MWinLabel();
			return mtxtMessege;
		}
		else
			return base.CreateLabel(winName);
	}

}
