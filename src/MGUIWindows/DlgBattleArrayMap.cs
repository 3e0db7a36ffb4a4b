/*
 * Full-screen map of a user's bases. The constructor places one BattleArrayMapIcon per base at its
 * scaled map position and indexes it by base serial, so UpdateInfo and UpdateBaseData can later
 * refresh icons in place without rebuilding them. The banner with the owner's name is shown only
 * when the map belongs to a different account, and the score label is set in every case.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
	public class DlgBattleArrayMap : MWindowGame
	{
		MWinImage mimgMengPai = null;
		MWinScaleLabel mtxtMengPai = null;
		MWinScaleLabel mtxtMengPaiShadow = null;
		MTeamStatusLabel mtxtShengWang = null;
		
		Vector2 mInertiaMoveVel = Vector2.zero;
		
		/// <summary>
		/// Maps each base serial to its icon; it is filled in the constructor and nothing is added
		/// to it afterwards.
		/// </summary>
		Dictionary<long, BattleArrayMapIcon> mlBattleArrayBaseIcon = new Dictionary<long, BattleArrayMapIcon>();

		public DlgBattleArrayMap(BattleArrayUserInfo userinfo, bool bViewMode)
		{
			Load("WindowLayouts/BattleArrayMap");
			
			mRect.width = Screen.width;
			mRect.height = Screen.height;
			
			foreach (BattleArrayBaseInfo info in userinfo.lBaseInfo)
			{
				BattleArrayMapIcon item = new BattleArrayMapIcon();
				item.SetData(info, bViewMode);
				item.mRect.x = GetScreenScale(info.PosX);
				item.mRect.y = GetScreenScale(info.PosY);
				
				mChildren.Add(item);
				// Dictionary.Add throws on a repeated key, so base serials must be unique within
				// lBaseInfo.
				mlBattleArrayBaseIcon.Add(info.nSrl, item);
			}
			
			// For the player's own account, the name label and its shadow are blanked and the
			// banner image is hidden.
			if (userinfo.nASN == MSceneData.Instance.mAccountData.nASN)
			{
				mtxtMengPai.SetText(string.Empty);
				mtxtMengPaiShadow.SetText(string.Empty);
				mimgMengPai.Show(false);
			}
			else
			{
				mtxtMengPai.SetText(userinfo.UserName);
				mtxtMengPaiShadow.SetText(userinfo.UserName);
				mimgMengPai.Show(true);
			}
			
			mtxtShengWang.SetText(userinfo.nScore.ToString());
			
			SetScreenPos(new Vector3(0f, 0f, 0f));
		}
		
		/// <summary>
		/// Refreshes only icons that already exist, always with view mode off. A base whose serial
		/// was not present at construction is skipped.
		/// </summary>
		public void UpdateInfo(BattleArrayUserInfo userinfo)
		{
			foreach (BattleArrayBaseInfo baseInfo in userinfo.lBaseInfo)
			{
				if (mlBattleArrayBaseIcon.ContainsKey(baseInfo.nSrl))
				{
					mlBattleArrayBaseIcon[baseInfo.nSrl].SetData(baseInfo, false);
				}
			}
			
			if (userinfo.nASN == MSceneData.Instance.mAccountData.nASN)
			{
				mtxtMengPai.SetText(string.Empty);
				mtxtMengPaiShadow.SetText(string.Empty);
				mimgMengPai.Show(false);
			}
			else
			{
				mtxtMengPai.SetText(userinfo.UserName);
				mtxtMengPaiShadow.SetText(userinfo.UserName);
				mimgMengPai.Show(true);
			}
			
			mtxtShengWang.SetText(userinfo.nScore.ToString());
		}
		
		/// <summary>
		/// Returns the first icon the dictionary enumerates, or null when the map has no bases.
		/// </summary>
		public MWindow GetTutorialMapIcon()
		{
			foreach (BattleArrayMapIcon icon in mlBattleArrayBaseIcon.Values)
			{
				return icon;
			}
			
			return null;
		}
		
		public void UpdateBaseData(long nBaseSrl, BattleArrayBaseInfo baseInfo, bool bViewMode)
		{
			if (mlBattleArrayBaseIcon.ContainsKey(nBaseSrl))
			{
				mlBattleArrayBaseIcon[nBaseSrl].SetData(baseInfo, bViewMode);
			}
		}
		
		public override MWindow CreateLabel(string winName)
		{
			if (winName.CompareTo("txtMengPai") == 0)
			{
				mtxtMengPai = new MWinScaleLabel(1.2f);
				return mtxtMengPai;
			}
			else if (winName.CompareTo("txtMengPaiShadow") == 0)
			{
				mtxtMengPaiShadow = new MWinScaleLabel(1.2f);
				return mtxtMengPaiShadow;
			}
			else if (winName.CompareTo("txtShengWang") == 0)
			{
				mtxtShengWang = new MTeamStatusLabel();
				return mtxtShengWang;
			}
			
			return base.CreateLabel(winName);
		}
		public override MWindow CreateImage(string winName)
		{
			if (winName.CompareTo("imgMengPai") == 0)
			{
				mimgMengPai = new MWinImage();
				return mimgMengPai;
			}
			
			return base.CreateImage(winName);
		}
		
		/// <summary>
		/// Uses the same lookup as GetTutorialMapIcon.
		/// </summary>
		public MWindow GetTutorialBaseWin()
		{
			foreach (BattleArrayMapIcon icon in mlBattleArrayBaseIcon.Values)
			{
				return icon;
			}
			
			return null;
		}
	}
}
