/*
 * Runs the social friend screen, where one shared content list and three operation panels
 * (friends, incoming requests, search) are switched by sliding panels in and out. Clicks arrive in
 * OnClicked by window name, which sends network requests and calls SystemWait on the scene
 * migrator. The matching On...Ack handlers call SystemDone and refresh whichever tab is still
 * showing, going by each panel's IsHideing flag. A single modal slot holds a user-detail or mail
 * dialog, and while it is set OnGUI draws and routes input only to it and the delete confirmation
 * box. A friend fight builds cards, a formation and a BattleSceneNode, which Update plays through
 * before showing a result banner and tearing everything down via ClearFriendFight.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

using MGUIElements;
using MGUIWindows;
using CSNetBase;
using CardSceneNodes;

/// <summary>
/// Serves as the callback target for every dialog it creates and as the process-button handler
/// during a fight; the current tab is not stored separately but read back from which operation
/// panel is not hiding.
/// </summary>
public class SocialFriend : MonoBehaviour, IGUICallback, IProcessBtnPress
{
	/// <summary>
	/// Sibling component fetched in Awake; SystemWait and SystemDone bracket each network request,
	/// and most click handlers test IsSystemWait so nothing new is sent while one is pending.
	/// </summary>
	SceneMigrator mMigrator;
	BaseInfoMgr mBaseInfoMgr;
	SoundMgr mSoundMgr;	

	/// <summary>
	/// Shared list view whose data and show status are replaced by each Show method; its selected
	/// item supplies the ASN for single-target actions such as apply, accept and delete.
	/// </summary>
	DlgSocialFriendContent				mUIFriendContent;
	/// <summary>
	/// The Show methods move one of these three panels in and the other two out, so ack handlers
	/// and the detail button can tell the active tab from the panel that is not hiding.
	/// </summary>
	DlgSocialFriendSearchOperateFunc	mUIFriendSearchOpFunc;
	DlgSocialFriendOperateFunc			mUIFriendOpFunc;
	DlgSocialFriendReqOperateFunc		mUIFriendReqFunc;
	DlgSocialUserDetail					mUISocialUserDetail;
	DlgSocialMailSend					mUIMailSend;
	FriendFightResultDisplay			mUIFriendFightResult;
	/// <summary>
	/// Points to mUISocialUserDetail, mUIMailSend or nothing; when non-null, OnGUI skips the list
	/// and panels entirely and draws only this dialog.
	/// </summary>
	MWindowGame							mUIModalWin;
    /// <summary>
    /// Non-null means a delete confirmation is open; it is resolved by MsgBtnYes or MsgBtnNo and,
    /// in both OnGUI branches, takes input ahead of every other window.
    /// </summary>
    MsgboxYesNo mUIDelFriendMsgbox;

	/// <summary>
	/// Inspector value passed to every panel and dialog constructor.
	/// </summary>
	public float mVerticalMargin;
	/// <summary>
	/// Start overwrites this with the search panel's width; the content list and the detail and
	/// mail dialogs are constructed with that value.
	/// </summary>
	public float mHorizonMargin;
	/// <summary>
	/// Only ever set to true here, by the back button.
	/// </summary>
	public bool mbCompleted = false;

    public enum EFriendSearchShowStatus
    {
        EFriendSearch_Random,
        EFriendSearch_WildCard,
    }
    /// <summary>
    /// Chooses which server list the search tab shows and reads from: wildcard search results or
    /// random recommendations; changed only by the two search acks.
    /// </summary>
    EFriendSearchShowStatus mFriendSearchStatus = EFriendSearchShowStatus.EFriendSearch_Random;

	/// <summary>
	/// The leader card object is shared by the user-detail dialog (viewed user's leader) and the
	/// friend fight (own leader), and both CloseSocialUserDetail and ClearFriendFight destroy it.
	/// </summary>
	private GameObject		mLeaderCardObj;
	private BattleCard		mLeaderCard;
	private GameObject		mEnemyAttackCardObj;
	private BattleCard		mEnemyAttackCard;

	//Friend FIGHT
	private CardBattleFormation mCardFormation;
	private BattleSceneNode	mFriendBattleNode;	
	private DlgProcessBtnList	mUIProcessBtn;
	/// <summary>
	/// Win or lose text built in OnFriendFightAck and handed to the result banner when playback
	/// ends.
	/// </summary>
	string mFriendFightResult = String.Empty;	
	
	#region Show
	/// <summary>
	/// Moves the content list in if hidden and loads the friend list; when any entry is flagged
	/// new, the flag is cleared both locally and on the server so the new count drops back to zero.
	/// </summary>
	void ShowFriend()
	{
		if( mUIFriendContent != null )
		{
			if( mUIFriendContent.IsHideing() )
			{
				mUIFriendContent.MoveIn();
			}
			mUIFriendContent.SetFriendData( MSceneData.Instance.mSocialFriend );
			mUIFriendContent.SetCallback( this );

			if( MSceneData.Instance.GetNewFriendCount() > 0 )
			{
				MSceneData.Instance.ClearFriendNewStatus();
				NetworkManager.Instance.ClearFriendNewStatusReq();
			}
		}
		
		// Each panel is moved only when it is in the opposite state, leaving the friend panel as
		// the only one shown.
		if( ! mUIFriendSearchOpFunc.IsHideing() ) { mUIFriendSearchOpFunc.MoveOut(); }
		if( ! mUIFriendReqFunc.IsHideing() ) { mUIFriendReqFunc.MoveOut(); }
		
		if( mUIFriendOpFunc.IsHideing() ) { mUIFriendOpFunc.MoveIn(); }
		
	}
	/// <summary>
	/// Same pattern for the request tab, with data taken from mSocialFriendRequest and only the
	/// request panel left in.
	/// </summary>
	void ShowFriendReq()
	{
		if( mUIFriendContent != null )
		{
			if( mUIFriendContent.IsHideing() )
			{
				mUIFriendContent.MoveIn();
			}
			mUIFriendContent.SetData( DlgSocialFriendContent.EShowStatus.EShow_FriendReq, 
			                         MSceneData.Instance.mSocialFriendRequest );	
			mUIFriendContent.SetCallback( this );		
		}
	
		if( ! mUIFriendSearchOpFunc.IsHideing() ) { mUIFriendSearchOpFunc.MoveOut(); }
		if( mUIFriendReqFunc.IsHideing() ) { mUIFriendReqFunc.MoveIn(); }
		if( ! mUIFriendOpFunc.IsHideing() ) { mUIFriendOpFunc.MoveOut(); }
	}
	/// <summary>
	/// Picks wildcard results or recommendations according to mFriendSearchStatus, so calling it
	/// again after an ack redraws whichever list the last search produced.
	/// </summary>
	void ShowFriendSearch()
	{
		if( mUIFriendContent != null )
		{
			if( mFriendSearchStatus == EFriendSearchShowStatus.EFriendSearch_WildCard )
			{
				mUIFriendContent.SetData( DlgSocialFriendContent.EShowStatus.EShow_FriendSearch, 
				                     			MSceneData.Instance.mSocialFriendSearchRet );
			}
			else
			{
				mUIFriendContent.SetData( DlgSocialFriendContent.EShowStatus.EShow_FriendSearch, 
				                     			MSceneData.Instance.mSocialFriendRecommend );
			}
			mUIFriendContent.SetCallback( this );
		}
	
		if( mUIFriendSearchOpFunc.IsHideing() ) { mUIFriendSearchOpFunc.MoveIn(); }
		if( ! mUIFriendReqFunc.IsHideing() ) { mUIFriendReqFunc.MoveOut(); }
		if( ! mUIFriendOpFunc.IsHideing() ) { mUIFriendOpFunc.MoveOut(); }
		
		
	}

	/// <summary>
	/// The caller clears mUIModalWin itself; this only drops the detail dialog and destroys the
	/// leader card created for it.
	/// </summary>
	void CloseSocialUserDetail()
	{
		mUISocialUserDetail = null;
		if( mLeaderCardObj != null )
		{
			Destroy(mLeaderCardObj);
			mLeaderCardObj = null;
			mLeaderCard = null;
		}
	}
	#endregion
	
	#region Network Ack : Friend Send
	/// <summary>
	/// The mode and list change only if the search panel is still showing; if the user has moved to
	/// another tab, the mode stays as it was.
	/// </summary>
	public void OnGetFriendRecommendAck( bool bSuccess )
	{
		mMigrator.SystemDone();
		if( bSuccess && ! mUIFriendSearchOpFunc.IsHideing() )
		{
            mFriendSearchStatus = EFriendSearchShowStatus.EFriendSearch_Random;
			ShowFriendSearch();
		}
	}
	public void OnFriendSearchWildcardAck( bool bSuccess )
	{
		mMigrator.SystemDone();
		if( bSuccess && ! mUIFriendSearchOpFunc.IsHideing() )
		{
            mFriendSearchStatus = EFriendSearchShowStatus.EFriendSearch_WildCard;
			ShowFriendSearch();
		}
	}
	/// <summary>
	/// Failure only releases the wait; success shows a confirmation message and redraws the search
	/// list if it is on screen.
	/// </summary>
	public void OnFriendRequestAck( bool bSuccess )
	{
		mMigrator.SystemDone();
		
		if( bSuccess )
		{
			mMigrator.ShowMsgByMsgID( "SocialFriend_ReqSendSuccessed" );
			if( ! mUIFriendSearchOpFunc.IsHideing() )
			{
				ShowFriendSearch();
			}
		}	
	}
	#endregion
	
	#region Network Ack : Friend Request
	/// <summary>
	/// Server notifications have no SystemDone because no request is waiting; they just redraw the
	/// request tab if it is the one showing.
	/// </summary>
	public void OnNewRequestAck()
	{
		if( ! mUIFriendReqFunc.IsHideing() )
		{
			ShowFriendReq();
		}
	}
	public void OnNewFriendAck()
	{
		if( ! mUIFriendOpFunc.IsHideing() )
		{
			ShowFriend();
		}
	}
	
	/// <summary>
	/// On success redraws the request and friend tabs if showing, and closes the detail dialog so
	/// accepting from the detail view returns to the list.
	/// </summary>
	public void OnFriendConfirmAck( bool bSuccess )
	{
		mMigrator.SystemDone();
		if( bSuccess )
		{
			if( ! mUIFriendReqFunc.IsHideing() ){ ShowFriendReq(); }
			if( ! mUIFriendOpFunc.IsHideing() ){ ShowFriend(); }
			if( mUISocialUserDetail != null ) 
			{ 
				mUIModalWin = null;
				CloseSocialUserDetail();
			}
		}
	}
	/// <summary>
	/// Success redraws the request tab and closes any open detail dialog, the same way a confirm
	/// does.
	/// </summary>
	public void OnFriendReqDelAck( bool bSuccess )
	{
		mMigrator.SystemDone();
		if( bSuccess )
		{
 			if( ! mUIFriendReqFunc.IsHideing() ){ ShowFriendReq(); }
	
			if( mUISocialUserDetail != null )
			{
				mUIModalWin = null;
				CloseSocialUserDetail();
			}
		}
	}
	/// <summary>
	/// Success redraws the friend tab and closes the detail dialog a delete may have come from.
	/// </summary>
	public void OnFriendDeleteAck( bool bSuccess )
	{
		mMigrator.SystemDone();
		if( bSuccess )
		{
			if( ! mUIFriendOpFunc.IsHideing() ) { ShowFriend(); }
			
			if( mUISocialUserDetail != null )
			{
				mUIModalWin = null;
				CloseSocialUserDetail();
			}
		}
	}
	public void OnFriendDelFriendAck()
	{
		if( ! mUIFriendOpFunc.IsHideing() )
		{
			ShowFriend();
		}
	}
	
	/// <summary>
	/// On success the mail dialog is dropped and the modal slot returns to the detail dialog if one
	/// is open; on failure the mail dialog stays up.
	/// </summary>
	public void OnMailSendAck( bool bSuccesss )
	{
		mMigrator.SystemDone();
		if( bSuccesss )
		{
			mUIMailSend = null;
			if( mUISocialUserDetail != null ) { mUIModalWin = mUISocialUserDetail; }
			else { mUIModalWin = null; }
			mMigrator.ShowMsgByMsgID( "SocialMailSend_Successed" );
		}
	}
	#endregion
	
	/// <summary>
	/// Called from Update after the result banner fades: destroys both cards and the formation,
	/// drops the process button, reshows the friend tab and turns the base info GUI back on.
	/// </summary>
	public void ClearFriendFight()
	{
		if( mLeaderCardObj != null )
		{
			Destroy(mLeaderCardObj);
			mLeaderCardObj = null;
			mLeaderCard = null;
		}
		if( mEnemyAttackCardObj != null )
		{
			Destroy(mEnemyAttackCardObj);
			mEnemyAttackCardObj = null;
			mEnemyAttackCard = null;
		}
		if( mCardFormation != null )
		{
			mCardFormation.CleanUp();
			mCardFormation = null;
		}
		
		mUIProcessBtn = null;
		
		ShowFriend();
		mBaseInfoMgr.mbShowGUI = true;
	}
	/// <summary>
	/// Only nResult 0 starts a fight; any other value just releases the wait.
	/// </summary>
	public void OnFriendFightAck( int nResult, uint nFriendPt, BackgroundSprite background, CardBattleLog friendBattleLog )
	{
		mMigrator.SystemDone();

		if( nResult == 0 )
		{
			if( mUIFriendSearchOpFunc != null && ! mUIFriendSearchOpFunc.IsHideing() ) { mUIFriendSearchOpFunc.MoveOut(); }
			if( mUIFriendOpFunc != null && ! mUIFriendOpFunc.IsHideing() ) { mUIFriendOpFunc.MoveOut(); }
			if( mUIFriendReqFunc != null && ! mUIFriendReqFunc.IsHideing() ) { mUIFriendReqFunc.MoveOut(); }
			if( mUIFriendContent != null && ! mUIFriendContent.IsHideing() ) { mUIFriendContent.MoveOut(); }
			
			// An existing leader object, for example one left from a detail view, is reused and
			// re-initialised with the player's own lead card ID.
			if( mLeaderCardObj == null ) 
			{ 
				mLeaderCardObj = UnityEngine.Object.Instantiate(
				                                	Resources.Load("Cards/BattleCard") ) as UnityEngine.GameObject; 
			}
			if( mLeaderCardObj != null ) 
			{ 	
				mLeaderCard = mLeaderCardObj.GetComponent<BattleCard>();
				if( mLeaderCard != null )
				{
					mLeaderCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
					mLeaderCard.SetCardID(MSceneData.Instance.GetLeadCardID());
				}
			}
						
			// The enemy card is always created anew and made invisible (clear colour, renderer
			// off) before the battle node receives it.
			mEnemyAttackCardObj = UnityEngine.Object.Instantiate(
						                Resources.Load("Cards/BattleCard"),
						                Vector3.zero, Quaternion.identity) as UnityEngine.GameObject;
			if( mEnemyAttackCardObj != null )
			{
				mEnemyAttackCard = mEnemyAttackCardObj.GetComponent<BattleCard>();
				if( mEnemyAttackCard != null )
				{
					mEnemyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Right, mSoundMgr);
					mEnemyAttackCard.SetColor( Color.clear );
					mEnemyAttackCardObj.renderer.enabled = false;
				}
			}
	
			// This object is both the fast handler and the click callback, so press and release
			// change playback speed and a click sends "ProcessBtn" to advance.
			mUIProcessBtn = new DlgProcessBtnList(mBaseInfoMgr.BarHeight);
			mUIProcessBtn.SetFast(this);
			mUIProcessBtn.SetCallback( this );
	
			mCardFormation = new CardBattleFormation( new DefaultCardInfoPool() );
			mCardFormation.InitFromSrl( MSceneData.Instance.mAccountData.FormationCardSrls );
			mCardFormation.SetBattleStatics( MSceneData.Instance.GetFormationOverall() );
			mCardFormation.SetFixedPos();
	
			// A leftover battle node is cleaned up before being replaced.
			if( mFriendBattleNode != null )
			{
				mFriendBattleNode.CleanUp(false);
			}
			mFriendBattleNode = new BattleSceneNode();
			mFriendBattleNode.Init( mSoundMgr, friendBattleLog, null, mUIProcessBtn, background, mLeaderCard, mEnemyAttackCard, 
			                       mCardFormation, mBaseInfoMgr.BarHeight );
	
			// bWon above zero picks the win string, otherwise the lose string; either way
			// nFriendPt is the single format argument.
			if( friendBattleLog.bWon > 0 )
			{
				mFriendFightResult = MLDB.Instance.GetString( "FriendFight_WinFriendPt" );
				mFriendFightResult = System.String.Format( mFriendFightResult, nFriendPt );
			}
			else
			{
				mFriendFightResult = MLDB.Instance.GetString( "FriendFight_LoseFriendPt" );
				mFriendFightResult = System.String.Format( mFriendFightResult, nFriendPt );
			}
		}
	}
	
	/// <summary>
	/// Holding the process button speeds up playback; releasing it returns to normal speed.
	/// </summary>
	public void OnProcessBtnPressed()
	{
		if( mFriendBattleNode != null )
		{
			mFriendBattleNode.Fasten(true);
		}
	}
	public void OnProcessBtnReleased()
	{
		if( mFriendBattleNode != null )
		{
			mFriendBattleNode.Fasten(false);
		}
	}
	
	/// <summary>
	/// param carries an ASN for list items and an EShowItem for the detail friend button; the
	/// method always returns true, and names it does not handle go to a SocialController on the
	/// same GameObject, if there is one.
	/// </summary>
	public bool OnClicked(String winName, long param)
	{
		mSoundMgr.PlaySound( "btn_click", false );
		if( winName == "TabFriend" )
		{
			ShowFriend();
		}
		else if( winName == "TabFriendRequest" )
		{
			ShowFriendReq();
		}
		else if( winName == "TabFriendSearch" )
		{
			ShowFriendSearch();
		}
		else if( winName == "btnSocialFriendBack" )
		{
			mbCompleted = true;
		}
		
		
		//FRIEND LIST
		else if( winName == "SocialFriendItem" )
		{
			// The long param is cast to a uint ASN, and the content list remembers it for the
			// apply, accept and delete buttons.
			uint nASN = (uint)param;
			mUIFriendContent.SetSelectItem( nASN );
		}
		else if( winName == "btnFriendItemDetail" )
		{
			uint nASN = (uint)param;

			DlgSocialUserDetail.EShowItem itemType = DlgSocialUserDetail.EShowItem.EItem_Friend;
			
			AccountRecordServerData aData = null;
			
			// The visible panel picks both the lookup list and the item type; for example, the
			// search tab in random mode looks in recommendations and uses EItem_FriendSearch. If
			// no panel is visible or the ASN is not found, aData stays null and no dialog opens.
			if( ! mUIFriendOpFunc.IsHideing() )
			{
				aData = MSceneData.Instance.GetAccountRecordDataFriend( nASN );
				itemType = DlgSocialUserDetail.EShowItem.EItem_Friend;
			}
			else if( ! mUIFriendReqFunc.IsHideing() )
			{
				aData = MSceneData.Instance.GetAccountRecordDataFriendRequest( nASN );
				itemType = DlgSocialUserDetail.EShowItem.EItem_FriendRequest;
			}
			else if( ! mUIFriendSearchOpFunc.IsHideing() )
			{
                if (mFriendSearchStatus == EFriendSearchShowStatus.EFriendSearch_WildCard)
                {
                    aData = MSceneData.Instance.GetAccountRecordDataFriendSearch(nASN);
                }
                else
                {
                    aData = MSceneData.Instance.GetAccountRecordDataFriendRecommend(nASN);
                }
				itemType = DlgSocialUserDetail.EShowItem.EItem_FriendSearch;
			}
			
			
			if( aData != null )
			{
                mUISocialUserDetail = new DlgSocialUserDetail( mHorizonMargin, mVerticalMargin );
				mUISocialUserDetail.SetData( itemType, aData );
				mUISocialUserDetail.SetCallback(this);
				mUIModalWin = mUISocialUserDetail;
				// A leader card is created only when the record has a leader card ID greater than
				// zero.
				if( aData.records.nLeaderCardID > 0 )
				{
					mLeaderCardObj = UnityEngine.Object.Instantiate(
					                                	Resources.Load("Cards/BattleCard") ) as UnityEngine.GameObject; ;
					if( mLeaderCardObj != null ) 
					{ 	
						mLeaderCard = mLeaderCardObj.GetComponent<BattleCard>();
						if( mLeaderCard != null )
						{
							mLeaderCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
							mLeaderCard.SetCardID( aData.records.nLeaderCardID );
						}
					}
				}
			}
		}
		else if( winName == "btnUserDetailBack" )
		{
			mUIModalWin = null;
            CloseSocialUserDetail();
		}
		else if( winName == "btnUserDetailMail" )
		{
			// Mail to one user replaces the detail dialog in the modal slot but keeps the detail
			// reference, so back or a successful send returns to it.
			if( mUISocialUserDetail != null )
			{
				List<uint> receiverList = new List<uint>();
				receiverList.Add( mUISocialUserDetail.mData.nASN );
				
				string sReceivers = mUISocialUserDetail.mData.records.sCharName;
				
                mUIMailSend = new DlgSocialMailSend( mHorizonMargin, mVerticalMargin );
				mUIMailSend.SetData( receiverList, sReceivers );
				mUIMailSend.InitSayHi();
				mUIMailSend.SetCallback( this );
				mUIModalWin = mUIMailSend;
			}
		}
		else if( winName == "btnUserDetailFriend" )
		{
			if( mUISocialUserDetail != null )
			{
				uint nASN = mUISocialUserDetail.mData.nASN;
				// The ASN must be non-zero and not the player's own; with that met, a search item
				// sends a request, a request item sends a confirm, and a friend item only opens
				// the delete confirmation.
				DlgSocialUserDetail.EShowItem itemType = (DlgSocialUserDetail.EShowItem)param;
                if (nASN > 0 && nASN != MSceneData.Instance.mAccountData.nASN )
				{
					if( itemType == DlgSocialUserDetail.EShowItem.EItem_FriendSearch )
					{
						NetworkManager.Instance.FriendRequestReq( nASN );
						mMigrator.SystemWait();
					}
					else if( itemType == DlgSocialUserDetail.EShowItem.EItem_FriendRequest )
					{
						NetworkManager.Instance.FriendConfirmReq( nASN );
						mMigrator.SystemWait();
					}
					else if( itemType == DlgSocialUserDetail.EShowItem.EItem_Friend )
					{
                        mUIDelFriendMsgbox = new MsgboxYesNo("DelFriendMsgbox_Msg");
                        mUIDelFriendMsgbox.SetCallback(this);
					}	
				}
				else
				{
					mMigrator.ShowMsgByMsgID( "SocialFriend_InvalidFriendRequest" );
				}
			}
		}
		
		//FRIEND LIST FIGHT
		else if( winName == "btnFriendItemFight" )
		{
			// param is the friend's ASN; the fight itself starts in OnFriendFightAck.
			if( ! mMigrator.IsSystemWait )
			{
				uint nASN = (uint)param;
				NetworkManager.Instance.FriendFightReq( nASN );
				mMigrator.SystemWait();
			}
		}
		else if( winName == "btnMailSendBack" )
		{
			// With a detail dialog open, back returns to it; otherwise the modal slot and mail
			// dialog are both cleared.
			if( mUISocialUserDetail != null )
			{
				mUIModalWin = mUISocialUserDetail;
			}
			else
			{
				mUIModalWin = null;
				mUIMailSend = null;
			}
		}
		
		//FriendSearch
		else if( winName == "BtnSearch" )
		{
			if( mUIFriendContent != null )
			{
				String sSearch = mUIFriendContent.GetSearchString();
                // Keyword length must be 2 to 30 characters inclusive, so "ab" passes and "a" is
                // refused, and HasFont must then accept the text; either failure shows a message
                // and sends nothing.
                if (sSearch.Length < 2 || sSearch.Length > 30)
				{
					mMigrator.ShowMsgByMsgID( "SocialFriend_KeyTooShort" );
					return true;
				}
				else if (!MGUIManager.Instance.HasFont(sSearch))
				{
					mMigrator.ShowMsgByMsgID("InvalidAccountNameFont");
					return true;
				}

				if( ! mMigrator.IsSystemWait )
				{
					NetworkManager.Instance.FriendSearchWildcardReq( sSearch );
					mMigrator.SystemWait();
				}
			}
		}
		else if( winName == "btnSocialFriendSearchRandom" )
		{
			if( ! mMigrator.IsSystemWait )
			{
				NetworkManager.Instance.GetFriendRecommendReq();
				mMigrator.SystemWait();
			}
		}
		else if( winName == "btnSocialFriendApply" )
		{
			// A selection of 0 means nothing is chosen, so nothing is sent.
			uint nASN = mUIFriendContent.GetSelectItem();
			if( ! mMigrator.IsSystemWait && nASN != 0 )
			{
				NetworkManager.Instance.FriendRequestReq( nASN );
				mMigrator.SystemWait();
			}
		}
		else if( winName == "btnSocialFriendApplyAll" )
		{
			// Collects every ASN in the list the search tab currently shows; if that list is
			// empty, no request is sent and no wait starts.
			if( ! mMigrator.IsSystemWait )
			{
				IDList rIDList = new IDList();
				if (mFriendSearchStatus == EFriendSearchShowStatus.EFriendSearch_WildCard)
                {
					foreach( AccountRecordServerData accountRecordData in MSceneData.Instance.mSocialFriendSearchRet.dataList )
					{
						rIDList.IDs.Add( accountRecordData.nASN );
					}
				}
                else
                {
					foreach( AccountRecordServerData accountRecordData in MSceneData.Instance.mSocialFriendRecommend.dataList )
					{
						rIDList.IDs.Add( accountRecordData.nASN );
					}
				}
				
				if( rIDList.IDs.Count > 0 )
				{
					NetworkManager.Instance.FriendReqAllReq( rIDList );
					mMigrator.SystemWait();
				}
			}
		}
		else if( winName == "btnSocialFriendReqAccept" )
		{
			uint nASN = mUIFriendContent.GetSelectItem();
			if( ! mMigrator.IsSystemWait && nASN != 0 )
			{
				NetworkManager.Instance.FriendConfirmReq( nASN );
				mMigrator.SystemWait();
			}
		}
		else if( winName == "btnSocialFriendReqAcceptAll" )
		{
			// Accepts every pending request in one call; an empty request list sends nothing.
			if( ! mMigrator.IsSystemWait )
			{
				IDList rIDList = new IDList();
				foreach( AccountRecordServerData accountRecordData in MSceneData.Instance.mSocialFriendRequest.dataList )
				{
					rIDList.IDs.Add( accountRecordData.nASN );
				}
				
				if( rIDList.IDs.Count > 0 )
				{
					NetworkManager.Instance.FriendConfirmAllReq( rIDList );
					mMigrator.SystemWait();
				}
			}
		}
		else if( winName == "btnSocialFriendReqDel" )
		{
			uint nASN = mUIFriendContent.GetSelectItem();
			if( ! mMigrator.IsSystemWait && nASN != 0 )
			{
				NetworkManager.Instance.FriendReqDelReq( nASN );
				mMigrator.SystemWait();
			}
		}
		else if( winName == "btnSocialFriendReqDelAll" )
		{
			// Sends without checking the local list.
			if( ! mMigrator.IsSystemWait )
			{
				NetworkManager.Instance.FriendReqDelAllReq();
				mMigrator.SystemWait();
			}
		}
		else if( winName == "btnSocialFriendDelete" )
		{
			// Only opens the confirmation; the selected ASN is read again when Yes is clicked.
			uint nASN = mUIFriendContent.GetSelectItem();
			if( nASN != 0 )
			{
                mUIDelFriendMsgbox = new MsgboxYesNo("DelFriendMsgbox_Msg");
                mUIDelFriendMsgbox.SetCallback(this);
			}
		}
		else if( winName == "btnSocialFriendAllHi" )
		{
			// With no friends nothing happens; otherwise every friend's ASN goes into one mail,
			// and "ALL" is passed to the dialog as the receivers text.
			if( MSceneData.Instance.mSocialFriend.dataList.Count <= 0 )
			{
				return true;
			}
			
			string sReceivers = "ALL";
			
			List<uint> receiverList = new List<uint>();
			foreach( FriendData friendData in MSceneData.Instance.mSocialFriend.dataList )
			{
				receiverList.Add( friendData.nASN );
			}
			
			mUIMailSend = new DlgSocialMailSend( mHorizonMargin, mVerticalMargin );
			mUIMailSend.SetData( receiverList, sReceivers );
			mUIMailSend.InitSayHi();
			mUIMailSend.SetCallback( this );
			mUIModalWin = mUIMailSend;
		}
		else if( winName == "btnMailSendConfirm" )
		{
			// Recipients are copied into an IDList; a mail with empty content shows
			// SocialMailSend_EmptyMail, and a recipient list of zero shows
			// SocialMailSend_CantSendMail.
			if( mUIMailSend == null )
			{
				return true;
			}
			
			IDList mailReceivers = new IDList();
			mailReceivers.IDs.AddRange( mUIMailSend.mRecvASNs );
			
			SendMailData mailData = mUIMailSend.GetData();
			
			if( mailReceivers.IDs.Count>0 )
			{
				if( mailData.sMailContent.Length <= 0 ) 
				{
					mMigrator.ShowMsgByMsgID( "SocialMailSend_EmptyMail" );
				}
				else
				{
					NetworkManager.Instance.MailSendReq( mailReceivers, mailData );
					mMigrator.SystemWait();
				}
			}
			else
			{
				mMigrator.ShowMsgByMsgID( "SocialMailSend_CantSendMail" );
			}
		}
		else if( winName == "MsgBtnYes" )		//Msgbox : DeleteFriend
		{
			// When a detail dialog is open, the viewed user's ASN is used only if it shows a
			// friend item; otherwise the content list's selection is used. The box is cleared in
			// both cases, even when no request goes out.
			if( mUIDelFriendMsgbox != null )
			{
				if( mUISocialUserDetail != null )		//From Friend Detail
				{
					uint nASN = mUISocialUserDetail.mData.nASN;
					DlgSocialUserDetail.EShowItem itemType = mUISocialUserDetail.CurShowItem;
                    if (nASN > 0 && nASN != MSceneData.Instance.mAccountData.nASN)
					{
						if( ! mMigrator.IsSystemWait && itemType == DlgSocialUserDetail.EShowItem.EItem_Friend )
						{
							NetworkManager.Instance.FriendDeleteReq( nASN );
							mMigrator.SystemWait();
						}
					}
				}
				else
				{
					uint nASN = mUIFriendContent.GetSelectItem();
					if( ! mMigrator.IsSystemWait && nASN != 0 )
					{
						NetworkManager.Instance.FriendDeleteReq( nASN );
						mMigrator.SystemWait();
					}
				}
				
				mUIDelFriendMsgbox = null;
			}
		}
		else if( winName == "MsgBtnNo" )		//Msgbox : DeleteFriend
		{
			if( mUIDelFriendMsgbox != null )
			{
				mUIDelFriendMsgbox = null;
			}
		}
		
		//FriendFight
		else if( winName == "ProcessBtn" )
		{
			// Advances the battle one step.
			if( mFriendBattleNode != null && mUIProcessBtn != null )
			{
				mFriendBattleNode.Next(false);
			}
		}
		
		
		else if( gameObject.GetComponent<SocialController>() != null )
		{
			gameObject.GetComponent<SocialController>().OnClicked( winName, param );
		}
		
		return true;
	}
	
	// Use this for initialization
	void Awake () 
	{
		// Looks up sibling components by type name; the class uses these three without null
		// checks, so they must be present on the same GameObject.
		mMigrator = gameObject.GetComponent( "SceneMigrator" ) as SceneMigrator;
		mBaseInfoMgr = gameObject.GetComponent( "BaseInfoMgr" ) as BaseInfoMgr;
		mSoundMgr = gameObject.GetComponent( "SoundMgr" ) as SoundMgr;
	}
	
	/// <summary>
	/// Frees both battle cards and the formation if the object is destroyed mid-fight or with a
	/// detail view open.
	/// </summary>
	void OnDestroy()
	{
		if( mLeaderCardObj != null )
		{
			Destroy(mLeaderCardObj);
			mLeaderCardObj = null;
			mLeaderCard = null;
		}
		if( mEnemyAttackCardObj != null )
		{
			Destroy(mEnemyAttackCardObj);
			mEnemyAttackCardObj = null;
			mEnemyAttackCard = null;
		}
		if( mCardFormation != null )
		{
			mCardFormation.CleanUp();
			mCardFormation = null;
		}
	}
	
	/// <summary>
	/// The search panel must be built before the content list, because its width becomes the
	/// content list's horizontal margin.
	/// </summary>
	void Start()
	{
		mUIFriendSearchOpFunc = new DlgSocialFriendSearchOperateFunc( mVerticalMargin );
		mUIFriendSearchOpFunc.SetCallback( this );
		
		mUIFriendOpFunc = new DlgSocialFriendOperateFunc( mVerticalMargin );
		mUIFriendOpFunc.SetCallback( this );
		
		mUIFriendReqFunc = new DlgSocialFriendReqOperateFunc( mVerticalMargin );
		mUIFriendReqFunc.SetCallback( this );
		
		mHorizonMargin = mUIFriendSearchOpFunc.Width;
		mUIFriendContent = new DlgSocialFriendContent( mVerticalMargin, mHorizonMargin );
		
		ShowFriend();	
		mUIFriendContent.MoveIn();
	}
	
	/// <summary>
	/// Nothing runs while the migrator is migrating or modal, or while base info shows an item.
	/// When playback stops, the first frame creates the result banner, and a later frame tears the
	/// fight down once the banner has faded.
	/// </summary>
	void Update()
	{
		if( mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem )
		{
			return;
		}
		
		if( mFriendBattleNode != null )
		{
			mFriendBattleNode.Update();
			
			if( ! mFriendBattleNode.IsPlaying() ) //Battle Play
			{
				if( mUIFriendFightResult == null )
				{
					mUIFriendFightResult = new FriendFightResultDisplay( mFriendFightResult );
					mUIFriendFightResult.SetTextColor( Color.yellow );
				}			
				else if( mUIFriendFightResult != null && mUIFriendFightResult.IsFadeOut() )
				{
					mUIFriendFightResult = null;
					mFriendBattleNode.CleanUp(false);
					mFriendBattleNode = null;
					ClearFriendFight();
				}
			}		
			
			// A click starts fading the banner if it is up and not already fading; otherwise it
			// speeds up playback until the button is released.
			if( Input.GetMouseButtonDown(0) )
			{
				if( mUIFriendFightResult != null && ! mUIFriendFightResult.IsFading )
				{
					mUIFriendFightResult.StartFadeOut();
				}
				else
				{
					mFriendBattleNode.Fasten(true);
				}
			}
			else if( Input.GetMouseButtonUp(0) )
			{
				mFriendBattleNode.Fasten(false);
			}
		}
	}
	
	/// <summary>
	/// Every window is drawn each pass, but input is skipped while migrating or modal, and an open
	/// delete box takes input alone; the modal branch also skips input while base info shows an
	/// item.
	/// </summary>
	void OnGUI()
	{
		GUI.depth = 8;
		if( mUIModalWin != null )
		{
			mUIModalWin.OnDraw();
			if( mUIDelFriendMsgbox != null ) { mUIDelFriendMsgbox.OnDraw(); }
			
			if( mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem ) { return; }
			if( mUIDelFriendMsgbox != null ) { mUIDelFriendMsgbox.OnInput(); return; }
			mUIModalWin.OnInput();
		}
		else
		{
			if( mUIFriendContent != null ) { mUIFriendContent.OnDraw(); }
			
			if( mUIFriendOpFunc != null ) { mUIFriendOpFunc.OnDraw(); }
			if( mUIFriendSearchOpFunc != null ) { mUIFriendSearchOpFunc.OnDraw(); }
			if( mUIFriendReqFunc != null ) { mUIFriendReqFunc.OnDraw(); }
			
			if( mFriendBattleNode != null )
			{
				mFriendBattleNode.OnDrawGUI();
			}
			if( mUIFriendFightResult != null )
			{
				mUIFriendFightResult.OnDraw();
			}
			if( mUIDelFriendMsgbox != null ) { mUIDelFriendMsgbox.OnDraw(); }
			if( mUIProcessBtn != null ) { mUIProcessBtn.OnDraw(); }
			
			
			if( mMigrator.IsMigrating || mMigrator.IsModal ) { return; }
			// The process button receives input last, after the list and panels.
			if( mUIDelFriendMsgbox != null ) { mUIDelFriendMsgbox.OnInput(); return; }
			

			if( mUIFriendContent != null ) { mUIFriendContent.OnInput(); }
			
			if( mUIFriendOpFunc != null ) { mUIFriendOpFunc.OnInput(); }
			if( mUIFriendSearchOpFunc != null ) { mUIFriendSearchOpFunc.OnInput(); }
			if( mUIFriendReqFunc != null ) { mUIFriendReqFunc.OnInput(); }
			
			if( mUIProcessBtn != null ) { mUIProcessBtn.OnInput(); }
		}
	}
}
