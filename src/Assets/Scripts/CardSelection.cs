/*
 * Runs a scrollable card-inventory picker scene. OnStart creates a back-button dialog, a
 * filter/sort bar and a card-detail panel, while subclasses supply the InventoryCardList in
 * mInvenCards and react through the OnCardPicked and OnUpdateInvenCards hooks. Each frame,
 * OnUpdate first handles image purging, detail-panel motion, tutorial blocking and any open
 * star-filter or sort-order popup. Only then does it turn left-button presses into drags or, if
 * the pointer barely moved, a card pick. OnClicked opens the popups, which grey the scene through
 * ambient light and GUI colour, and drops each one a frame later via its mbPendingDel flag.
 */
using UnityEngine;
using System;
using MGameDefines;
using MGUIElements;
using MGUIWindows;

public class CardSelection : BaseSceneComponent
{
    /// <summary>
    /// Raised on a back click, and by subclasses when a pick finishes; this class never clears it.
    /// </summary>
    public bool mbCompleted = false;

    /// <summary>
    /// Left null here; a subclass has to assign it in OnStart, because OnUpdate calls into it once
    /// the early-return gates pass.
    /// </summary>
    protected InventoryCardList mInvenCards = null;

    protected DlgCardOptionBackBtn mUICardSelFunctions = null;
	protected DlgTeamCardDetail mUICardDetails = null;

	/// <summary>
	/// Each popup reference is non-null only while that popup is open; OnUpdate releases it after
	/// the popup's mbPendingDel is set.
	/// </summary>
	protected DlgCardSelectFilterSort mUISelectFilterSort = null;
	protected DlgCardSelectStarFilter mUIStarFilter = null;
	protected DlgCardSelectSortOrder mUISortOrder = null;

    /// <summary>
    /// mbMouseHold is true from the first pressed frame outside the dialogs until release, and
    /// mbMouseMove records whether any per-frame step exceeded 2 pixels, which makes the release a
    /// drag end instead of a pick.
    /// </summary>
    protected bool mbMouseMove = false;
    protected bool mbMouseHold = false;
    /// <summary>
    /// Pointer position from the previous held frame, in GUI coordinates with the origin at the
    /// top-left.
    /// </summary>
    protected Vector3 mPosMouseHold = Vector3.zero;
	
	/// <summary>
	/// Set in OnStart only when one of three tutorial steps is active and a Tutorial1 component is
	/// found; while non-null, OnInput does nothing and OnDrawGUI never shows popups.
	/// </summary>
	protected Tutorial1 mTutorial = null;

    /// <summary>
    /// Dialogs slide out and card sprites hide, but open popups are discarded rather than moved
    /// out, and ambient light returns to white so the grey dimming does not outlive them.
    /// </summary>
    public override void OnPauseHideScene()
    {
        if (mUICardSelFunctions != null)
        {
            mUICardSelFunctions.MoveOut();
        }

        if (mUISelectFilterSort != null)
        {
            mUISelectFilterSort.MoveOut();
        }

        if (mUICardDetails != null)
        {
            mUICardDetails.MoveOut();
        }

		if(mUIStarFilter != null)
		{
			mUIStarFilter = null;
			RenderSettings.ambientLight = Color.white;
		}
		if(mUISortOrder != null)
		{
			mUISortOrder = null;
			RenderSettings.ambientLight = Color.white;
		}

        if (mInvenCards != null)
        {
            mInvenCards.HideAll();
        }

        base.OnPauseHideScene();
    }

    /// <summary>
    /// Popups are not recreated on return; the mouse flags are cleared so a press held across the
    /// pause is not read as a drag or a pick.
    /// </summary>
    public override void OnRestoreScene()
    {
        if (mUICardSelFunctions != null)
        {
            mUICardSelFunctions.MoveIn();
        }

        if (mUISelectFilterSort != null)
        {
            mUISelectFilterSort.MoveIn();
        }

        if (mUICardDetails != null)
        {
            mUICardDetails.MoveIn();
        }
		
		if (mInvenCards != null)
        {
            mInvenCards.ShowAll();
        }
		
		mbMouseMove = false;
        mbMouseHold = false;

        base.OnRestoreScene();
    }

    /// <summary>
    /// Runs the inventory lookup only when the list flags a focus change, then clears the flag so
    /// it happens once per change; an unknown serial leaves the panel unchanged. Assumes
    /// mUICardDetails already exists.
    /// </summary>
    protected virtual void UpdateCardDetail()
    {
        if (mInvenCards != null && mInvenCards.mFocuseUpdated == true)
        {
            CSNetBase.CardInfo info = MSceneData.Instance.GetInvenCardInfo(mInvenCards.mFocusedSrl);

            if (info != null)
            {
                mUICardDetails.SetData(info);
            }

            mInvenCards.mFocuseUpdated = false;
        }
    }

    /// <summary>
    /// Called after every filter or sort change; empty here.
    /// </summary>
    protected virtual void OnUpdateInvenCards()
    {
    }

    /// <summary>
    /// Routes dialog callbacks by window name. Every click plays the click sound and returns true,
    /// including names not matched below.
    /// </summary>
    public override bool OnClicked(string winName, long param)
    {
        mSoundMgr.PlaySound("btn_click", false);

        if (winName == "btnBack")
        {
            mbCompleted = true;
        }
		
		// click filter button, show star option
		else if (winName == "FilterBtn")
		{
		    // Opens the star popup only if none is open, placing it at the bar's x and the filter
		    // button's y, preselecting the list's current filter and dimming the scene.
		    if (mUIStarFilter == null && mUISelectFilterSort != null)
			{
				mUIStarFilter = new DlgCardSelectStarFilter(mUISelectFilterSort.mRect.x, mUISelectFilterSort.mFilterBtn.ScreenPos.y);
	            mUIStarFilter.SetCallback(this);
	            mUIStarFilter.MoveIn();
				
				if(mInvenCards != null)
				{
					mUIStarFilter.UpdateStatus(mInvenCards.CurFilter);
				}
				RenderSettings.ambientLight = Color.gray;
			}
		}
        // click sort button, show sort order options
		else if (winName == "SortOrderBtn")
		{
			if (mUISortOrder == null && mUISelectFilterSort != null)
			{
				mUISortOrder = new DlgCardSelectSortOrder(mUISelectFilterSort.mRect.x, mUISelectFilterSort.mSortOrderBtn.ScreenPos.y);
	            mUISortOrder.SetCallback(this);
	            mUISortOrder.MoveIn();
				
				if(mInvenCards != null)
				{
					mUISortOrder.UpdateStatus(mInvenCards.CurOrder);
				}
				RenderSettings.ambientLight = Color.gray;
			}
		}
        // apply star level filter
		else if (winName == "CardSelectStarFilter")
		{
			// A click reported under the popup's own name closes it without changing the filter;
			// the reference itself is dropped in OnUpdate.
			mUIStarFilter.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
		else if (winName == "FilterAllStar")
		{
			// Each star option applies its filter, lets the subclass refresh through
			// OnUpdateInvenCards, updates the bar's labels from the list, then flags the popup for
			// removal and restores white light.
			if (mInvenCards != null)
			{
				mInvenCards.ApplyFilter(InventoryCardList.EStarFilter.EStarAll);

                OnUpdateInvenCards();
			}
            if (mUISelectFilterSort != null)
            {
                mUISelectFilterSort.UpdateStatus(mInvenCards.CurFilter, mInvenCards.CurOrder);
            }
			mUIStarFilter.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
		else if (winName == "Filter5Star")
		{
			if (mInvenCards != null)
			{
				mInvenCards.ApplyFilter(InventoryCardList.EStarFilter.EStar5);

                OnUpdateInvenCards();
            }
            if (mUISelectFilterSort != null)
            {
                mUISelectFilterSort.UpdateStatus(mInvenCards.CurFilter, mInvenCards.CurOrder);
            }
			mUIStarFilter.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
		else if (winName == "Filter4Star")
		{
			if (mInvenCards != null)
			{
				mInvenCards.ApplyFilter(InventoryCardList.EStarFilter.EStar4);

                OnUpdateInvenCards();
            }
            if (mUISelectFilterSort != null)
            {
                mUISelectFilterSort.UpdateStatus(mInvenCards.CurFilter, mInvenCards.CurOrder);
            }
            mUIStarFilter.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
		else if (winName == "Filter3Star")
		{
			if (mInvenCards != null)
			{
				mInvenCards.ApplyFilter(InventoryCardList.EStarFilter.EStar3);

                OnUpdateInvenCards();
            }
            if (mUISelectFilterSort != null)
            {
                mUISelectFilterSort.UpdateStatus(mInvenCards.CurFilter, mInvenCards.CurOrder);
            }
            mUIStarFilter.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
		else if (winName == "FilterBelow3Star")
		{
			if (mInvenCards != null)
			{
				mInvenCards.ApplyFilter(InventoryCardList.EStarFilter.EStarBelow3);

                OnUpdateInvenCards();
            }
            if (mUISelectFilterSort != null)
            {
                mUISelectFilterSort.UpdateStatus(mInvenCards.CurFilter, mInvenCards.CurOrder);
            }
			mUIStarFilter.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
        // apply sort order
		else if (winName == "CardSelectSortOrder")
		{
			// Closes the sort popup without changing the order.
			mUISortOrder.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
		else if (winName == "SortByElement")
		{
			// Sort options follow the same sequence as the star options, using ApplySortOrder.
			if (mInvenCards != null)
			{
				mInvenCards.ApplySortOrder(InventoryCardList.ESortOrder.ESortByElement);

                OnUpdateInvenCards();
            }
            if (mUISelectFilterSort != null)
            {
                mUISelectFilterSort.UpdateStatus(mInvenCards.CurFilter, mInvenCards.CurOrder);
            }
            mUISortOrder.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
		else if (winName == "SortByLeadership")
		{
			if (mInvenCards != null)
			{
				mInvenCards.ApplySortOrder(InventoryCardList.ESortOrder.ESortByLeadership);

                OnUpdateInvenCards();
            }
            if (mUISelectFilterSort != null)
            {
                mUISelectFilterSort.UpdateStatus(mInvenCards.CurFilter, mInvenCards.CurOrder);
            }
            mUISortOrder.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}
		else if (winName == "SortByCardLv")
		{
			if (mInvenCards != null)
			{
				mInvenCards.ApplySortOrder(InventoryCardList.ESortOrder.ESortByCardLv);

                OnUpdateInvenCards();
            }
            if (mUISelectFilterSort != null)
            {
                mUISelectFilterSort.UpdateStatus(mInvenCards.CurFilter, mInvenCards.CurOrder);
            }
            mUISortOrder.mbPendingDel = true;
			RenderSettings.ambientLight = Color.white;
		}

        return true;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    /// <summary>
    /// Builds the dialogs in an order the detail panel depends on: it is sized from the back-button
    /// dialog's Width, so that dialog must exist first. The detail panel gets no callback.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        mUICardSelFunctions = new DlgCardOptionBackBtn(mBaseInfoMgr.BarHeight);
        mUICardSelFunctions.SetCallback(this);
        mUICardSelFunctions.MoveIn();

        mUISelectFilterSort = new DlgCardSelectFilterSort();
        mUISelectFilterSort.SetCallback(this);
        mUISelectFilterSort.MoveIn();

        mUICardDetails = new DlgTeamCardDetail(mBaseInfoMgr.BarHeight, mUICardSelFunctions.Width);
        mUICardDetails.MoveIn();
		
		// At most one tutorial branch runs. The first-formation and first-strengthen steps just
		// advance the Tutorial1 script already on this object.
		if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation))
		{
			mTutorial = gameObject.GetComponent("Tutorial1") as Tutorial1;
			if(mTutorial != null)
			{
				mTutorial.NextStep(null, null, false);
			}
		}
		// tutorial 7: under enhance case
		else if (MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded))
		{
			mTutorial = gameObject.GetComponent("Tutorial1") as Tutorial1;
			if(mTutorial != null)
			{
				// In the enhance tutorial the script restarts on the talk that follows its start
				// talk: CardEnhance1 leads to CardEnhance2 and CardEnhance3 to CardEnhance4. Any
				// other start talk is left untouched.
				if(mTutorial.nStartTalkId == (uint)METutorialTalkId.METutorialTalk_CardEnhance1)
				{
					mTutorial.Init((uint)METutorialTalkId.METutorialTalk_CardEnhance2, (uint)METutorialTalkId.METutorialTalk_CardEnhance2, null, null, false);
			        mTutorial.ReStart();
				}
				else if(mTutorial.nStartTalkId == (uint)METutorialTalkId.METutorialTalk_CardEnhance3)
				{
					mTutorial.Init((uint)METutorialTalkId.METutorialTalk_CardEnhance4, (uint)METutorialTalkId.METutorialTalk_CardEnhance4, null, null, false);
        			mTutorial.ReStart();
				}
			}
		}
		// tutorial 9: card amp
		else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd))
		{
			mTutorial = gameObject.GetComponent("Tutorial1") as Tutorial1;
			if(mTutorial != null)
			{
				mTutorial.NextStep(null, null, false);
			}
		}
    }

    /// <summary>
    /// Receives the serial of a card tapped without dragging, and only when that serial is
    /// positive; empty here.
    /// </summary>
    protected virtual void OnCardPicked(long selCardSrl)
    {

    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // While the list asks for a purge, image resources are purged and the frame ends, so no
        // input is read that frame.
        if (mInvenCards != null && mInvenCards.bNeedPurge)
        {
            mMigrator.PurgeImgRes();
            mInvenCards.Purged();
            return;
        }

        // Input waits while the detail panel is sliding.
        if (mUICardDetails != null && mUICardDetails.IsMoving() == true)
        {
            return;
        }
		
		if(mTutorial != null)
		{
			if(mTutorial.CanInput() == false || mTutorial.HasRecver() == true)
			{
				return;
			}
		}

		// check star filter
		if (mUIStarFilter != null)
		{
			// An open popup takes the whole frame away from drag handling. Once it sets
			// mbPendingDel, the reference is released here, one frame after the closing click.
			if(mUIStarFilter.mbPendingDel == true)
			{
				mUIStarFilter = null;
			}
			return;
		}
		else if(mUISortOrder != null)
		{
			if(mUISortOrder.mbPendingDel == true)
			{
				mUISortOrder = null;
			}
			return;
		}

        // Pressing over the back-button dialog or the filter bar ends any tracked press, running
        // the release path below in the same frame.
        bool bForceClean = false;

        if (Input.GetMouseButton(0))
        {

            Vector3 posMouse = Input.mousePosition;
            // Input.mousePosition is bottom-left based; flipping y gives the GUI coordinates the
            // dialogs' Contains tests expect, e.g. y 100 on a 640-high screen becomes 540.
            posMouse.y = Screen.height - posMouse.y;

            if (mUICardSelFunctions.Contains(posMouse) == true || mUISelectFilterSort.Contains(posMouse) == true)
            {
                bForceClean = true;
            }
            else
            {
                // The first held frame only records an anchor; later frames hand the list the
                // previous and current positions as one drag step.
                if (mbMouseHold == false)
                {
                    mPosMouseHold = posMouse;

                    mbMouseHold = true;
                }
                else
                {
                    // do dragging here
                    mInvenCards.OnMouseMove(mPosMouseHold, posMouse);

                    Vector3 diff = posMouse - mPosMouseHold;
                    // A step over 2 pixels in a single frame marks the gesture as a drag, so
                    // release will not pick; smaller jitter still scrolls but keeps the tap.
                    if (diff.magnitude > 2.0f)
                    {
                        mbMouseMove = true;
                    }

                    mPosMouseHold = posMouse;
                }
            }
        }
        
        // Whenever no press is tracked, the list gets a button-up every frame.
        if (mbMouseHold == false)
		{
			mInvenCards.OnMouseBtnUp();
		}

        if (Input.GetMouseButtonUp(0) || bForceClean == true)
        {
            if (mbMouseHold == true)
            {
                mbMouseHold = false;

                // A tracked press that never moved counts as a tap, and the list resolves which
                // card it hit.
                if (mbMouseMove == false)
                {
                    Vector3 posMouse = Input.mousePosition;
                    posMouse.y = Screen.height - posMouse.y;

                    long newFocusedSrl = mInvenCards.OnSelect(Input.mousePosition);
                    // Only a positive serial counts as a pick.
                    if (newFocusedSrl > 0)
                    {
                        mSoundMgr.PlaySound("btn_click", false);
                        OnCardPicked(newFocusedSrl);
                    }
                }
                else
                {
                    // After a drag only the move flag is reset.
                    mbMouseMove = false;
                }
            }

            mInvenCards.OnMouseBtnUp();
        }
        
		// The list is ticked on every frame that gets past the gates above, and then the detail
		// panel catches up with any focus change.
		mInvenCards.OnUpdate();

        UpdateCardDetail();
    }

    protected override bool OnDrawGUI()
    {
		// While a popup is open, the main dialogs are drawn grey. GUI.color is restored before the
		// popup is drawn, so the popup appears at full colour above them.
		Color GUIColor = GUI.color;
		if (mUIStarFilter != null || mUISortOrder != null)
		{
			GUI.color = Color.gray;
		}
    
        if (mUICardSelFunctions != null)
        {
            mUICardSelFunctions.OnDraw();
        }

        if (mUISelectFilterSort != null)
        {
            mUISelectFilterSort.OnDraw();
        }
		
        if (mUICardDetails != null)
        {
            mUICardDetails.OnDraw();
        }
		
		base.OnDrawGUI();
		
		GUI.color = GUIColor;
	
		// Returning true stops the caller's default drawing. During a tutorial the popups are
		// neither drawn nor given input.
		if(mTutorial != null)
		{
			return true;
		}
		else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation))
		{
			return true;
		}
		
		// UI clean over above grayed scene
		if (mUIStarFilter != null)
		{
			mUIStarFilter.OnDraw();
			// Popup input is handled here, during drawing, rather than in OnInput.
			mUIStarFilter.OnInput();
			return true;
		}
		else if(mUISortOrder != null)
		{
			mUISortOrder.OnDraw();
			mUISortOrder.OnInput();
			return true;
		}
		
		return false;  // default using migrator

    }

    protected override void OnInput()
    {
		// Either tutorial case blocks all dialog input, including the base handling.
		if(mTutorial != null)
		{
			return;
		}
		else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation))
		{
			return;
		}
		
        if(mUICardSelFunctions != null)
        {
            mUICardSelFunctions.OnInput();
        }

        if(mUISelectFilterSort != null)
        {
            mUISelectFilterSort.OnInput();
        }

        base.OnInput();
    }

    protected override void OnSceneDestroy()
    {
        // Releases the card list before the base teardown.
        if (mInvenCards != null)
        {
            mInvenCards.CleanUp();
        }

        base.OnSceneDestroy();
    }
}
