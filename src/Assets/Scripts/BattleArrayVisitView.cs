/*
 * Runs the screen for viewing a rival's battle array, which is made of a rival map, a visit
 * function menu, an optional rival formation view and a card detail popup. The back button spawns
 * a find-rival effect and starts a 3-second countdown; OnUpdate sets mbComplete when the countdown
 * runs out. Input is blocked during the countdown and otherwise goes only to the topmost open
 * overlay.
 */
using UnityEngine;
using MGUIElements;
using MGUIWindows;

// 编队界面
public class BattleArrayVisitView : BaseSceneComponent
{
	DlgBattleArrayMap mUIBARivalMap; // 排名图
	DlgBAVisitOpFunc mUIBVisitOpFunc; // 功能菜单
	DlgBACardFormationView mUIBACardFormationView; // 敌人的对战卡牌编队
	DlgCardDetailMax mUICardDetailMax; // 卡牌最大信息
	
	public bool mbComplete = false; // 卡牌编队界面是否返回
	
	/// <summary>
	/// Seconds left on the find-rival effect; any positive value blocks all input.
	/// </summary>
	float mfFindRivalEffectCoundDown;
	GameObject mFindRivalEffectObj;
	
	public override void OnPauseHideScene()
	{
		if(mUIBARivalMap != null)
			mUIBARivalMap.Show(false);
		if(mUIBVisitOpFunc != null)
			mUIBVisitOpFunc.MoveOut();
		// Overlays are discarded rather than hidden; OnRestoreScene brings back only the map and
		// the menu.
		mUICardDetailMax = null;
        mUIBACardFormationView = null;
	}
	
	public override void OnRestoreScene()
	{
		if(mUIBARivalMap != null)
			mUIBARivalMap.Show(true);
		if(mUIBVisitOpFunc != null)
			mUIBVisitOpFunc.MoveIn();
	}
	
	public override bool OnClicked( string winName,long param)
	{
        mSoundMgr.PlaySound("btn_click");

        if (winName == "btnBAAttackBack")
        {
			// The effect spawns at the screen centre at depth -3, and the map and menu are hidden
			// while it plays.
			Vector3 pos=new Vector3(Screen.width/2,Screen.height/2,-3);
        	mFindRivalEffectObj= GameObject.Instantiate(Resources.Load("Effect/BAFindRivalEffect"), pos , Quaternion.identity) as GameObject;
			mfFindRivalEffectCoundDown = 3;
			
			if(mUIBARivalMap != null)
				mUIBARivalMap.Show(false);
			if(mUIBVisitOpFunc != null)
				mUIBVisitOpFunc.MoveOut();
        }
		else if(winName == "btnBAAttackViewFormation")
		{
			// 显示敌人查看界面				
			mUIBACardFormationView = new DlgBACardFormationView(mBaseInfoMgr.BarHeight);
			mUIBACardFormationView.SetItem(MSceneData.Instance.mBattleArrayRivalUserInfo);
			mUIBACardFormationView.SetCallback(this);
			mUIBACardFormationView.MoveIn();
			if(mUIBARivalMap != null)
				mUIBARivalMap.Show(false);
		}
		else if(winName == "BattleArrayCardFormationAll")
		{
			mUIBACardFormationView = null;
			if(mUIBARivalMap != null)
				mUIBARivalMap.Show(true);
		}
		else if(winName == "CtrlBABaseCard")
		{
			// 卡牌操作界面
			if(MSceneData.Instance.mDictBACardInventory.ContainsKey(param))
		        mUICardDetailMax = new DlgCardDetailMax(param, MSceneData.Instance.mDictBACardInventory);
			if (MSceneData.Instance.mRivalCardBAInven.ContainsKey(param))
                mUICardDetailMax = new DlgCardDetailMax(param, MSceneData.Instance.mRivalCardBAInven);
		
			if(mUICardDetailMax != null)
			{
				mUICardDetailMax.SetCallback(this);
				// The base info GUI is hidden while the detail popup is open and restored when the
				// popup reports "CardDetailMax".
				mBaseInfoMgr.mbShowGUI = false;
			}
		}
		else if(winName == "CardDetailMax")
		{
			mUICardDetailMax = null;
			mBaseInfoMgr.mbShowGUI = true;
		}

        return base.OnClicked(winName, param);
    }
	
	protected override void OnSceneDestroy ()
	{
		base.OnSceneDestroy ();
	}
	
	protected override void OnStart()
    {
        base.OnStart();

		mUIBARivalMap = new DlgBattleArrayMap(MSceneData.Instance.mBattleArrayRivalUserInfo, true);
        mUIBARivalMap.SetCallback(this);
		
		mUIBVisitOpFunc = new DlgBAVisitOpFunc(mBaseInfoMgr.BarHeight);
		mUIBVisitOpFunc.SetCallback(this);
		mUIBVisitOpFunc.MoveIn();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
		
		if(mFindRivalEffectObj != null)
		{
	        // Counts down by frame time, so the effect lasts about 3 seconds regardless of frame
	        // rate, for example roughly 180 frames at 60 fps.
	        mfFindRivalEffectCoundDown -= Time.deltaTime;
	
			if(mfFindRivalEffectCoundDown <= 0)
			{
				MonoBehaviour.Destroy(mFindRivalEffectObj);
				mFindRivalEffectObj = null;
				mfFindRivalEffectCoundDown = 0;
				mbComplete = true;
			}
		}
    }
	
    protected override bool OnDrawGUI()
    {
        GUI.depth = 8;


		if (mUIBARivalMap != null)
			mUIBARivalMap.OnDraw();
		if (mUIBVisitOpFunc != null)
			mUIBVisitOpFunc.OnDraw();
		if (mUIBACardFormationView != null)
			mUIBACardFormationView.OnDraw();
		if(mUICardDetailMax != null)
			mUICardDetailMax.OnDraw();

        return base.OnDrawGUI();
    }

    protected override void OnInput()
    {
		if(mfFindRivalEffectCoundDown > 0)
			return;
		
		// The card detail popup takes priority over the formation view, which takes priority over
		// the map and menu.
		if(mUICardDetailMax != null)
		{
			mUICardDetailMax.OnInput();
			return;
		}
		
		if(mUIBACardFormationView != null)
		{
			mUIBACardFormationView.OnInput();
			return;
		}
		
		if (mUIBARivalMap != null)
			mUIBARivalMap.OnInput();
		if (mUIBVisitOpFunc != null)
			mUIBVisitOpFunc.OnInput();
        base.OnInput();
    }
}
