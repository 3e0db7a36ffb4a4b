/*
 * Builds the top strip of the battle screen, which shows a map name with a progress bar and
 * percentage, plus a row of reward icons. DlgBattleSceneTop pins itself to the top-left corner at
 * full screen width and passes calls on to its two groups. CtrlCardChapterDropList fills its item
 * slots first with reward cards and then with reward items, and later changes a slot's earned look
 * by id. Each CtrlCardChapterDorpItem remembers its icon names, so the earned state can be
 * switched without looking the item up again.
 */
using UnityEngine;
using System.Collections.Generic;
using MGUIElements;
using MGameDefines;
using CSNetBase;

namespace MGUIWindows
{
	/// <summary>
	/// One reward slot; mnItemId is the card or item id last placed in it and is what UpdateDrop
	/// matches against.
	/// </summary>
	public class CtrlCardChapterDorpItem : MGUIElements.MWinGroup
	{
		public uint	mnItemId;
		MWinImage	mItemIcon;	
		string		msIconGroup = string.Empty;
		string		msElement = string.Empty;
		public CtrlCardChapterDorpItem ()
		{
		}
		
		public void SetIcon( string iconGroup, string iconElement, bool bEarn )
		{
			msIconGroup = iconGroup;
			msElement = iconElement;
			SetEarn( bEarn );
		}
		
		/// <summary>
		/// Earned items use the normal icon. Unearned items use the "_G"/"_g" variant if the GUI
		/// manager has it; otherwise the normal icon is drawn in gray at 0.8 alpha. If either icon
		/// name is empty, the slot is hidden.
		/// </summary>
		public void SetEarn( bool bEarn )
		{
			if( msIconGroup != string.Empty && msElement != string.Empty )
			{
				if( bEarn )
				{
					mItemIcon.InitImage(msIconGroup, msElement);
				}
				else
				{
					if( MGUIManager.Instance.HasWindowRes( msIconGroup+"_G", msElement+"_g" ) )
					{
						mItemIcon.InitImage( msIconGroup+"_G", msElement+"_g" );
					}
					else
					{
						mItemIcon.InitImage(msIconGroup, msElement);
						mItemIcon.SetImageColor( Color.gray );
						mItemIcon.SetImgAlpha( 0.8f );
					}
				}
				
				Show( true );
			}
			else
			{
				Show(false);
			}
		}
		
		public void SetAlpha( float a )
		{
			mItemIcon.SetImgAlpha( a );
		}
		
		public override MWindow CreateImage(string winName)
		{
			if( winName == "ItemIcon" )
			{
				mItemIcon = new MWinImage();
				return	mItemIcon;
			}
			return base.CreateImage (winName);
		}
	}
	
	public class CtrlCardChapterDropList : MGUIElements.MWinGroup
	{
		/// <summary>
		/// Slots in the order CreateGroup created them; the count is the capacity of the list.
		/// </summary>
		List<CtrlCardChapterDorpItem>			mItemList = new List<CtrlCardChapterDorpItem>();

		public CtrlCardChapterDropList()
		{
			
		}
		
		/// <summary>
		/// Fills slots in order, cards first, then items. Ids the database does not know are
		/// skipped without using a slot. With 2 cards, 3 items and 4 slots, the cards take slots 0
		/// and 1, the first two items take 2 and 3, and the third item is dropped. Unused slots are
		/// hidden.
		/// </summary>
		public void SetDropList( List<uint> rewardCards, bool bCardEarned, List<ItemEarnStatus> rewardItems )
		{
			int counter = 0;
			foreach( uint cardId in rewardCards )
			{
				if( counter >= mItemList.Count )
				{
					break;
				}
				CardBase	cardBase = MLDB.Instance.GetCardBase( cardId );
				if( cardBase != null )
				{
					// One flag sets the earned state for all the reward cards, whereas each item
					// carries its own flag.
					mItemList[counter].SetIcon( cardBase.IconGroup, cardBase.IconElement, bCardEarned );
					mItemList[counter].mnItemId = cardId;
					counter ++;
				}
			}
			
			foreach( ItemEarnStatus itemInfo in rewardItems )
			{
				if( counter >= mItemList.Count )
				{
					break;
				}
				ItemData info = new ItemData();
				if( MLDB.Instance.GetItemData( itemInfo.ItemId, ref info ) )
				{
					mItemList[counter].SetIcon( info.IconGroup, info.IconElement, itemInfo.Earned > 0 );
					mItemList[counter].mnItemId = itemInfo.ItemId;
					counter++;
				}
			}
			for( int i = counter; i < mItemList.Count; i++ )
			{
				mItemList[i].Show(false);
			}
		}
		
		/// <summary>
		/// Only the first slot whose stored id matches is updated; an id with no slot is ignored.
		/// </summary>
		public void UpdateDrop( uint itemId, bool bEarned )
		{
			foreach( CtrlCardChapterDorpItem ctrl in mItemList )
			{
				if( ctrl.mnItemId == itemId )
				{
					ctrl.SetEarn( bEarned );
					break;
				}
			}
		}
		
		public override MWindow CreateGroup (string winName)
		{
			// Only layout groups named Drop01 to Drop04 become slots, so the list holds at most
			// four.
			for( int i = 1; i <= 4; i++ )
			{
				if( winName == "Drop0"+i.ToString() )
				{
					CtrlCardChapterDorpItem	item = new CtrlCardChapterDorpItem();
					mItemList.Add( item );
					return	item;
				}
			}
			
			return	base.CreateGroup (winName);
		}
		
		public void SetAlpha( float a )
		{
			foreach( CtrlCardChapterDorpItem ctrl in mItemList )
			{
				ctrl.SetAlpha( a );
				
			}
		}
	}
	
    
	public class CtrlMapStatus : MWinGroup
	{
		CtrlProgressBar			mProgress;
		MWinLabel				mMapName;
		MWinLabel				mMapPercent;
        
		public CtrlMapStatus()
		{
		}
        
		/// <summary>
		/// Expects p as a fraction. The bar gets max 1 and current p, and the label shows the
		/// truncated percentage, so 0.999 shows as 99%.
		/// </summary>
		public void SetProgress( float p )
		{
			if( mProgress != null)
			{
				mProgress.Update( 1f, p );
			}
			
			if( mMapPercent != null )
			{
				int t = (int)(p*100);
				string s = t.ToString()+"%";
				mMapPercent.SetText( s );
			}
		}
		
		
		
		public void SetMapName( string name )
		{
			if( mMapName != null )
			{
				mMapName.SetText( name );
			}
		}
		
		
		
		public override MWindow CreateGroup (string winName)
		{
			if( winName == "ProgressBarMap" )
			{
				mProgress = new CtrlProgressBar();
				return	mProgress;
			}
			
			return	base.CreateGroup (winName);
		}
        
        
		public override MWindow CreateLabel (string winName)
		{
			if( winName == "MapName" )
			{
				mMapName = new MWinLabel();
				return	mMapName;
			}
			else if( winName == "MapPercent" )
			{
				mMapPercent = new MWinLabel();
				return	mMapPercent;
			}
			return	base.CreateLabel (winName);
		}	
        
	}
	
	/// <summary>
	/// The groups are assigned only in CreateGroup for ItemList and MapStatus. The setters skip
	/// silently when a group is missing, except SetDropList.
	/// </summary>
	public class DlgBattleSceneTop : MGUIElements.MWindowGame
	{
		CtrlCardChapterDropList		mDropList;
        
        
		CtrlMapStatus				mMapStatus;
		
		public	DlgBattleSceneTop() : base()
		{
			Load ("WindowLayouts/BattleSceneTop");
			mRect.width = Screen.width;
			Vector3	winPos = new Vector3( 0, 0, 0);
			SetScreenPos( winPos );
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
		
		public override MWindow CreateGroup (string winName)
		{
			if( winName == "ItemList" )
			{
				mDropList = new CtrlCardChapterDropList();
				return	mDropList;
			}
			else if( winName == "MapStatus" )
			{
				mMapStatus = new CtrlMapStatus();
				return	mMapStatus;
			}
			return	base.CreateGroup (winName);
		}
		
		public void SetDropList( List<uint> rewardCards, bool bCardEarned, List<ItemEarnStatus> rewardItems )
		{
			mDropList.SetDropList( rewardCards, bCardEarned, rewardItems );
		}
		
		public void	UpdateDrop( uint itemId, bool bEarned )
		{
			if( mDropList != null )
			{
				mDropList.UpdateDrop( itemId, bEarned );
			}
		}
		
		public void SetMapName( string name )
		{
			// A null name is ignored, so the previous map name stays.
			if( mMapStatus != null && name != null )
			{
				mMapStatus.SetMapName( name );
			}
		}
		
		public void SetProgress( float p )
		{
			if( mMapStatus != null )
			{
				mMapStatus.SetProgress( p );
			}
		}
	}
}
