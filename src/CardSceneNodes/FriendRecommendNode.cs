/*
 * Runs a short battle-scene step that shows a friend's leader card moving in, then a popup
 * offering to add that friend. It is a state machine driven by Update, Next and the button
 * callbacks. Init may spawn the card and sets the state to CardMoveIn. Update opens the popup once
 * the card animation ends, or at once if no card exists. If the auto-add option is set, Update
 * then fades the popup out and sends a friend request. IsPlaying stays true until the state
 * reaches Done.
 */
using MGUIElements;
using MGUIWindows;
using UnityEngine;
using CSNetBase;

namespace CardSceneNodes
{
	public class FriendRecommendNode : ICardSceneNode, IGUICallback
	{
		/// <summary>
		/// Stages in the order this node moves through them. The button callbacks can send it back
		/// from FadePopUp to ShowPopUp.
		/// </summary>
		public enum EFriendNodeStatus
		{
			EFriendNode_None,
			EFriendNode_CardMoveIn,
			EFriendNode_ShowPopUp,
			EFriendNode_FadePopUp,
			EFriendNode_Done,
		}
		
		/// <summary>
		/// Holds None until Init runs. IsPlaying treats None as still playing.
		/// </summary>
		EFriendNodeStatus mCurStatus;
		AccountRecordServerData mFriendData;
		/// <summary>
		/// Cleared to dismiss the popup. OnDrawGUI and OnInput only forward to dialogs that are not
		/// null, so clearing the field hides the dialog.
		/// </summary>
		DlgBattleMeetFriend mUIMeetFriendPopup = null;
		DlgSocialUserDetail mUISocialUserDetail = null;
		GameObject mFriendCardObj = null;
		BattleCard mFriendCard = null;
		CardBattleController mParent;

		public FriendRecommendNode()
		{

		}

		/// <summary>
		/// If nLeaderCardID is 0 or less, no card is spawned. The state still becomes CardMoveIn,
		/// so the first Update opens the popup.
		/// </summary>
		public void Init(AccountRecordServerData frienddata, CardBattleController parent)
		{
			mFriendData = frienddata;
			mParent = parent;
			//show friend card
			if (mFriendData.records.nLeaderCardID > 0)
			{
				// Spawns at the screen centre, with z = -2 to put it in front.
				Vector3 vMoveStartPos = new Vector3(Screen.width / 2, Screen.height / 2, -2.0f);

				mFriendCardObj = GameObject.Instantiate(Resources.Load("Cards/BattleCard"), vMoveStartPos, Quaternion.identity) as GameObject;
				if (mFriendCardObj != null)
				{
					mFriendCard = mFriendCardObj.GetComponent<BattleCard>();
					if (mFriendCard != null)
					{
						mFriendCard.InitCard(MEBattleCardSide.MEBattleCardSide_Right, mParent.GetComponent<SoundMgr>());
					}
					else
						return;
				}
				else
					return;

				mFriendCard.SetCardID(mFriendData.records.nLeaderCardID);
				// Starts transparent. Update waits until the move-in animation stops playing.
				mFriendCard.SetColor(Color.clear);
				mFriendCard.PlaySpriteAnim("moveinright");
			}

			mCurStatus = EFriendNodeStatus.EFriendNode_CardMoveIn;
		}

		/// <summary>
		/// Auto advances are ignored. A manual advance ends the node only once the popup has
		/// finished moving in, and in that case no friend request is sent.
		/// </summary>
		public void Next(bool bAuto)
		{
			if (bAuto)
				return;

			if (mCurStatus == EFriendNodeStatus.EFriendNode_ShowPopUp)
			{
				if (mUIMeetFriendPopup != null && !mUIMeetFriendPopup.IsMoving())
				{
					mUIMeetFriendPopup = null;
					mCurStatus = EFriendNodeStatus.EFriendNode_Done;
				}
			}
		}

		public void Fasten(bool bfasten)
		{
		}
		
		public bool IsPlaying()
		{
			if (mCurStatus != EFriendNodeStatus.EFriendNode_Done)
				return true;

			return false;
		}

		public void Update()
		{
			if (mCurStatus == EFriendNodeStatus.EFriendNode_CardMoveIn)
			{
				// True when there is no card, or when its move-in animation has ended.
				if ((mFriendCard != null && !mFriendCard.IsPlaying()) || mFriendCard == null)
				{
					mUIMeetFriendPopup = new DlgBattleMeetFriend(0.0f);
					mUIMeetFriendPopup.SetCallback(this);
					mUIMeetFriendPopup.SetContent(mFriendData.records.sCharName, mFriendData.records.sShortResume);
					mUIMeetFriendPopup.MoveIn();
					mCurStatus = EFriendNodeStatus.EFriendNode_ShowPopUp;
				}
			}
			else if (mCurStatus == EFriendNodeStatus.EFriendNode_ShowPopUp)
			{
				// Auto-add fades the popup only after it has stopped moving in.
				if (mUIMeetFriendPopup != null && !mUIMeetFriendPopup.IsMoving() 
					&& MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_AddFriend))
				{
					mUIMeetFriendPopup.StartFadeOut();
					mCurStatus = EFriendNodeStatus.EFriendNode_FadePopUp;
				}
			}
			else if (mCurStatus == EFriendNodeStatus.EFriendNode_FadePopUp)
			{
				if (mUIMeetFriendPopup != null && mUIMeetFriendPopup.IsFadeOut())
				{
					mUIMeetFriendPopup = null;
					// Checked again because CheckIcon can turn the option off during the fade. The
					// request goes out only if the option is still on when the fade ends.
					if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_AddFriend))
					{
						NetworkManager.Instance.FriendRequestReq(mFriendData.nASN);
					}
					mCurStatus = EFriendNodeStatus.EFriendNode_Done;
				}
			}
		}

		public void OnDrawGUI()
		{
			if (mUIMeetFriendPopup != null)
			{
				mUIMeetFriendPopup.OnDraw();
			}

			if (mUISocialUserDetail != null)
			{
				mUISocialUserDetail.OnDraw();
			}
		}

		public void OnInput()
		{
			if (mUIMeetFriendPopup != null)
			{
				mUIMeetFriendPopup.OnInput();
			}
			if (mUISocialUserDetail != null)
			{
				mUISocialUserDetail.OnInput();
			}
		}

		/// <summary>
		/// Only the spawned card object is destroyed here.
		/// </summary>
		public void CleanUp(bool bDestroy)
		{
			if (mFriendCardObj != null)
				GameObject.Destroy(mFriendCardObj);
		}

		/// <summary>
		/// Routes popup and detail-dialog clicks by window name, plays the click sound for each
		/// one, and always returns true.
		/// </summary>
		public bool OnClicked(string winName, long param)
		{
			if (mParent.GetComponent<SoundMgr>() != null)
			{
				mParent.GetComponent<SoundMgr>().PlaySound("btn_click", false);
			}

			// Drops the popup and sends the request. The state stays ShowPopUp until
			// OnFriendRequestAck sets Done.
			if (winName == "AddFriend")
			{
				mUIMeetFriendPopup = null;
				NetworkManager.Instance.FriendRequestReq(mFriendData.nASN);
			}
			else if (winName == "FriendDetail")
			{
				// Swaps the popup for the detail dialog, shifts the card by -0.6 on x, and hides
				// the parent's GUI.
				mUISocialUserDetail = new DlgSocialUserDetail(0.0f, 60.0f);
				mUISocialUserDetail.SetData(DlgSocialUserDetail.EShowItem.EItem_FriendInQuest, mFriendData);
				mUISocialUserDetail.SetCallback(this);
				if (mFriendCard != null)
					mFriendCard.SetTrans(new Vector3(-0.6f, 0.0f, 0.0f));

				if (mParent != null)
				{
					mParent.HideAllGUI();
				}

				mUIMeetFriendPopup = null;
			}
			else if (winName == "btnUserDetailBack")
			{
				// Undoes FriendDetail: the card shifts back by +0.6, the GUI is restored, and a
				// fresh popup moves in again under ShowPopUp.
				mUISocialUserDetail = null;
				
				if (mParent != null)
				{
					mParent.RestoreAllGUI();
				}

				if (mFriendCard != null)
					mFriendCard.SetTrans(new Vector3(0.6f, 0.0f, 0.0f));

				mUIMeetFriendPopup = new DlgBattleMeetFriend(0.0f);
				mUIMeetFriendPopup.SetCallback(this);
				mUIMeetFriendPopup.SetContent(mFriendData.records.sCharName, mFriendData.records.sShortResume);
				mUIMeetFriendPopup.MoveIn();
				mCurStatus = EFriendNodeStatus.EFriendNode_ShowPopUp;
			}
			else if (winName == "CheckIcon")
			{	
				// Toggles the auto-add flag, refreshes the checkbox, and sends the account's
				// option bits to the server. Turning the flag off cancels a fade in progress by
				// restoring the popup and returning to ShowPopUp.
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_AddFriend);
				mUIMeetFriendPopup.UpdateCheckBox();
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);

				if (!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_AddFriend))
				{
					mUIMeetFriendPopup.RestoreFade();
					mCurStatus = EFriendNodeStatus.EFriendNode_ShowPopUp;
				}
			}

			return true;
		}

		/// <summary>
		/// Any result, success or not, ends the node.
		/// </summary>
		public void OnFriendRequestAck(int nResult)
		{
			mCurStatus = EFriendNodeStatus.EFriendNode_Done;
		}
	}
}
