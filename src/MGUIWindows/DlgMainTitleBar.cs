/*
 * Drives the main title bar, which shows id, level, rank, VIP rank, the experience bar, and the
 * energy, gold and dollar groups. The layout's CreateLabel, CreateImage and CreateGroup overrides
 * bind the named windows to fields, and the setters then write text or progress into them. The
 * energy group also redraws, on every frame it is visible, a countdown to the next energy refill
 * taken from the scene's account data. Clicks on the energy, gold and dollar groups report their
 * window name to the callback with codes 1, 2 and 3.
 */
using UnityEngine;
using System;
using MSLAES;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
	public class CtrlMainTiltleEnergy : MGUIElements.MWinGroup
	{
		public MWinLabel	mEnergyTxt;
		public MWinLabel	mCDTimeTxt;
		CtrlProgressBar		mEnergyProgress;
		public CtrlMainTiltleEnergy()
		{
		}
		
		/// <summary>
		/// Shows "cur/max" and moves the progress bar to cur out of max.
		/// </summary>
		public void SetEnergy( uint max, uint cur )
		{
			string valueTxt = cur.ToString() + "/" + max.ToString();
			mEnergyTxt.SetText( valueTxt );
			mEnergyProgress.Update(max, cur);
		}
		
		
		public override MWindow CreateLabel (string winName)
		{
			if( winName == "txt_energy" )
			{
				mEnergyTxt = new MWinLabel();
				return	mEnergyTxt;
			}
			else if( winName == "txt_cd" )
			{
				mCDTimeTxt = new MWinLabel();
				return	mCDTimeTxt;
			}
			return	base.CreateLabel (winName);
		}
		
		public override MWindow CreateGroup (string winName)
		{
			if( winName == "energy_progress" )
			{
				mEnergyProgress = new CtrlProgressBar();
				return	mEnergyProgress;
			}
			return	base.CreateGroup (winName);
		}
		
		/// <summary>
		/// Code 1 tells the callback this click came from the energy group.
		/// </summary>
		public override void OnClick ()
		{
			if( mCallback != null )
			{
				mCallback.OnClicked( mWinName, 1 );
			}
		}
		
		/// <summary>
		/// While energy is below the maximum derived from the account's total experience, shows the
		/// time until the next refill. If the account data is null, the countdown text is left as
		/// it was.
		/// </summary>
		public override void OnDraw ()
		{
			if( !mbShow )
			{
				return;
			}
				if( MSceneData.Instance.mAccountData != null )
				{
					uint maxHealth = MLDB.Instance.GetMaxHealth( MSceneData.Instance.mAccountData.nExpAll );
					if( MSceneData.Instance.mAccountData.nHealth < maxHealth )
					{
						TimeSpan	freshTime = System.DateTime.Now.Subtract( MSceneData.Instance.mHealthUpdateTime );
						// Remaining time is the stored seconds-until-refill minus the seconds
						// since that value was received, clamped at 0 so it never shows a negative
						// time.
						float		fPlusTime = MSceneData.Instance.mAccountData.fNextUpdate - (float)freshTime.TotalSeconds;
						if( fPlusTime < 0f )
						{
							fPlusTime = 0f;
						}
						
						// Formats as m:ss. For 125.7 s remaining: total 125, minute 2, second
						// floor(125.7 - 120) = 5, giving "2:05".
						int totalSecond = Mathf.FloorToInt( fPlusTime );
						int minute = totalSecond / 60;
						int second = Mathf.FloorToInt(  fPlusTime - minute * 60);
						string lastMinute = minute.ToString();
						string lastSecond = second.ToString();
						if( second < 10 )
						{
							lastSecond = "0"+lastSecond;
						}
						mCDTimeTxt.SetText( lastMinute+":"+lastSecond );
					}
					else
					{
						mCDTimeTxt.SetText( string.Empty );
					}
				}
			
			
			base.OnDraw ();
		}
	}
	
	public class CtrlMainTiltleGold : MGUIElements.MWinGroup
	{
		MWinLabel	mGoldTxt;
		public CtrlMainTiltleGold()
		{
		}
		
		public void SetGold( string sValue )
		{
			mGoldTxt.SetText( sValue );
		}
		
		public override MWindow CreateLabel (string winName)
		{
			if( winName == "txt_gold" )
			{
				mGoldTxt = new MWinLabel();
				return	mGoldTxt;
			}
			return	base.CreateLabel (winName);
		}
		
		/// <summary>
		/// Code 2 tells the callback this click came from the gold group.
		/// </summary>
		public override void OnClick ()
		{
			if( mCallback != null )
			{
				mCallback.OnClicked( mWinName, 2 );
			}
		}
	}
	
	public class CtrlMainTiltleDollar : MGUIElements.MWinGroup
	{
		MWinLabel	mDollarTxt;
		public CtrlMainTiltleDollar()
		{
		}
		
		public void SetDollar( string sValue )
		{
			mDollarTxt.SetText( sValue );
		}
		
		public override MWindow CreateLabel (string winName)
		{
			if( winName == "txt_dollar" )
			{
				mDollarTxt = new MWinLabel();
				return	mDollarTxt;
			}
			return	base.CreateLabel (winName);
		}
		
		
		
		/// <summary>
		/// Code 3 tells the callback this click came from the dollar group.
		/// </summary>
		public override void OnClick ()
		{
			if( mCallback != null )
			{
				mCallback.OnClicked( mWinName, 3 );
			}
		}
	}
	
	public class DlgMainTitleBar : MGUIElements.MWindowGame
	{
		CtrlProgressBar			mExpBar;
		public MWinImageBtn		mIdTxt;
		public MWinLabel		mRankTxt;
		public MWinLabel		mLevelTxt;
		public CtrlMainTiltleEnergy		mEnergy;
		public CtrlMainTiltleGold		mGold;
		public CtrlMainTiltleDollar		mDollar;
        
		MWinImageBtn			mVipTag;
		MItemCntLabel			mtxtVipTagBg;
        
        
		/// <summary>
		/// Stretches both the bar and the experience bar to the screen width and pins them to the
		/// top-left. mExpBar is assigned only in CreateGroup for group_exp, so it must already
		/// exist when its width is set here.
		/// </summary>
		public	DlgMainTitleBar() : base()
		{
			Load ("WindowLayouts/MainTitleBar");
			mRect.width = Screen.width;
			mExpBar.mRect.width = Screen.width;
			SetScreenPos(  Vector3.zero );
		}
		
		public float Width
		{
			get 
			{
				return mRect.width;
			}
		}
		
		public float Height
		{
			get
			{
				return mRect.height;
			}
		}
		
		public void SetId( string sValue )
		{
			mIdTxt.SetText( sValue );
		}
		
		public void SetLevel( string sValue )
		{
			mLevelTxt.SetText( sValue );
		}
		
		public void SetRank( string sValue )
		{
			mRankTxt.SetText( sValue );
		}
		
		/// <summary>
		/// Only ranks below 15 are written; 15 or higher leaves the previous VIP text in place.
		/// </summary>
		public void SetVipRank( uint nVipRank )
		{
			if( nVipRank < 15 )
			{
				mtxtVipTagBg.SetText( nVipRank.ToString() );
			}
		}
		
		public void	SetEnergy( uint max, uint cur )
		{
			mEnergy.SetEnergy( max, cur );
		}
		
		/// <summary>
		/// Places the energy effect at the current screen position of the energy text.
		/// </summary>
		public void SetEnergyEffect( string sValue )
		{
			Vector3 showPos = mEnergy.mEnergyTxt.ScreenPos;
			MGUIManager.Instance.AppendEneryEffect( showPos, sValue );
		}
		
		
		public void SetGold( string sValue )
		{
			mGold.SetGold( sValue );
		}
		
		public void SetDollar( string sValue )
		{
			mDollar.SetDollar( sValue );
		}
		
		/// <summary>
		/// The bar uses max 1, so p is a fraction of the current level's experience.
		/// </summary>
		public void SetExpProgress( float p )
		{
			mExpBar.Update( 1f, p );
		}
        
		/// <summary>
		/// Returns the whole energy group, the same window whose click reports code 1.
		/// </summary>
		public MGUIElements.MWindow GetEnergyPlusWin()
		{
			return mEnergy;
		}
        
		public override MWindow CreateLabel (string winName)
		{
			if( winName == "txt_rank" )
			{
				mRankTxt = new MWinLabel();
				return	mRankTxt;
			}
			else if( winName == "txt_lv" )
			{
				mLevelTxt = new MWinLabel();
				return	mLevelTxt;
			}
            else if ( winName == "txtVipTagBg" )
            {
                mtxtVipTagBg = new MItemCntLabel();
                return mtxtVipTagBg;
            }
			return	base.CreateLabel (winName);
		}
		
		public override MWindow CreateImage (string winName)
		{
			if( winName == "txt_id" )
			{
				mIdTxt = new MWinImageBtn();
				return	mIdTxt;
			}
            else if (winName == "imgVipTagBg" )
            {
                mVipTag = new MWinImageBtn();
                return mVipTag;
            }
			return	base.CreateImage (winName);
		}
		
		public override MWindow CreateGroup (string winName)
		{
			if( winName == "group_energy" )
			{
				mEnergy = new CtrlMainTiltleEnergy();
				return	mEnergy;
			}
			else if( winName == "group_gold" )
			{
				mGold = new CtrlMainTiltleGold();
				return	mGold;
			}
			else if( winName == "group_dollar" )
			{
				mDollar = new CtrlMainTiltleDollar();
				return	mDollar;
			}
			else if( winName == "group_exp" )
			{
				mExpBar = new CtrlProgressBar();
				return	mExpBar;
			}
			return	base.CreateGroup (winName);
		}
	}
	
	/// <summary>
	/// Only loads the MainFuncAlarm layout and adds no behaviour of its own.
	/// </summary>
	public class CtrlMainFuncAlarm : MGUIElements.MWindowGameCtrl
	{ 
	
		public CtrlMainFuncAlarm()
		{
			Load("WindowLayouts/MainFuncAlarm");
		}
	
	}
}
