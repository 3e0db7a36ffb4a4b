/*
 * Builds the sprite widgets for the battle HP/MP status display. FightCardStatusBar animates a
 * light bar and a dark bar over 0.2 s. BattlePlayerFightStatus holds an HP bar and an MP bar plus
 * number text made of per-character sprites. BattleFightCardStatus loads a layout that holds the
 * player and enemy panels and a VS label, then moves the enemy panel to the top right with right
 * alignment. The CreateChild overrides capture child references while the layout is parsed, so
 * those fields exist only after Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGUIWindows;

public class FightCardStatusBar : SpriteGroup
{
	public bool mbAlignRight;
	
	// 条底图
	SpriteGroup mLightBar;
	SpriteGroup mDarkBar;
	
	float mCurBarValue=1.0f;
	float mPreBarValue=1.0f;
	
	public override void Show(bool bShow)
	{
		mGObject.renderer.enabled = bShow;
		foreach (SpriteGroup ctrl in mChildren)
		{
			ctrl.Show(bShow);
		}
	}
	
	public override SpriteGroup CreateChild(string sName)
	{
		if (sName == "lightbar")
        {
            mLightBar = new SpriteGroup();
            return mLightBar;
        }
		
		if (sName == "darkbar")
        {
            mDarkBar = new SpriteGroup();
            return mDarkBar;
        }
		
		return base.CreateChild(sName);
	}
	
	/// <summary>
	/// Values above 1 are clamped; negative values are not. A value of 0 resets both stored values,
	/// so both bars snap to empty, and an unchanged nonzero value returns without animating.
	/// </summary>
	public void SetBarValue(float barValue)
	{
		if(barValue > 1)
			barValue = 1;
		
		if(barValue == 0)
		{
			mPreBarValue = 0;
			mCurBarValue = 0;
		}
		else if(barValue == mCurBarValue)
			return;
		
		MGameDefines.SpriteAnimSequence seq = new MGameDefines.SpriteAnimSequence();
		seq.name = "setlightbar";
		seq.mTimeSpan = 0.2f;
		MGameDefines.SpriteKeyFrame keyframe;
		
		// 亮条
		keyframe = new MGameDefines.SpriteKeyFrame();
		keyframe.keyTime = 0;
		keyframe.scale.x = mCurBarValue;
		keyframe.scale.y = 1;
		// Scaling about the centre would move both edges. Shifting by (v-1)*width/2, expressed as
		// a fraction of the screen width, keeps the left edge fixed. For example, v=0.5, width 200
		// and screen 800 give -0.0625. Right-aligned bars negate this shift so that the right edge
		// stays fixed instead.
		keyframe.trans.x = (mCurBarValue - 1.0f) * mRect.width / 2.0f / Screen.width;
		if(mbAlignRight)
			keyframe.trans.x = -keyframe.trans.x;
		keyframe.color = Color.white;
		keyframe.trans.z = mDepth;
		seq.mKeyFrames.Add(keyframe);
		
		keyframe = new MGameDefines.SpriteKeyFrame();
		keyframe.keyTime = 0.2f;
		keyframe.scale.x = barValue;
		keyframe.scale.y = 1;
		keyframe.trans.x = (barValue - 1.0f) * mRect.width / 2.0f  / Screen.width;
		if(mbAlignRight)
			keyframe.trans.x = -keyframe.trans.x;
		keyframe.color = Color.white;
		keyframe.trans.z = mDepth;
		seq.mKeyFrames.Add(keyframe);
		
		// The light bar animates from the current value to the new one.
		mLightBar.mSprite.PlaySpriteAnim(new SpriteAnimation(seq, mLightBar.mSprite));
		
		// 暗条		
		// HP动画	
		seq = new MGameDefines.SpriteAnimSequence();
		seq.name = "setdarkbar";
		seq.mTimeSpan = 0.2f;
		
		keyframe = new MGameDefines.SpriteKeyFrame();
		keyframe.keyTime = 0;
		keyframe.scale.x = mPreBarValue;
		keyframe.scale.y = 1;
		keyframe.trans.x = (mPreBarValue - 1.0f) * mRect.width / 2.0f / Screen.width;
		if(mbAlignRight)
			keyframe.trans.x = -keyframe.trans.x;
		keyframe.color = Color.white;
		keyframe.trans.z = mDepth;
		seq.mKeyFrames.Add(keyframe);
		
		keyframe = new MGameDefines.SpriteKeyFrame();
		keyframe.keyTime = 0.2f;
		keyframe.scale.x = mCurBarValue;
		keyframe.scale.y = 1;
		keyframe.trans.x = (mCurBarValue - 1.0f) * mRect.width / 2.0f / Screen.width;
		if(mbAlignRight)
			keyframe.trans.x = -keyframe.trans.x;
		keyframe.color = Color.white;
		keyframe.trans.z = mDepth;
		seq.mKeyFrames.Add(keyframe);
		
		// The values are shifted only after both sequences have read the old ones.
		mPreBarValue = mCurBarValue;
		mCurBarValue = barValue;
		
		mDarkBar.mSprite.PlaySpriteAnim(new SpriteAnimation(seq, mDarkBar.mSprite));
	}
}

public class BattlePlayerFightStatus : SpriteGroup
{
	FightCardStatusBar mHP;
	FightCardStatusBar mMP;
	bool mAlignRight;
	List<SpriteGroup> mHPTxt = new List<SpriteGroup>();
	List<SpriteGroup> mMPTxt = new List<SpriteGroup>();
	
	public override void Show(bool bShow)
	{
		mGObject.renderer.enabled = bShow;
		foreach (SpriteGroup ctrl in mChildren)
		{
			ctrl.Show(bShow);
		}
	}
	
	/// <summary>
	/// Reuses existing digit sprites, creates new ones from Cards/BlankSprite as needed and hides
	/// any extras. It then lays every sprite out left to right from x, advancing by each sprite's
	/// width, with the digits just in front of the group's depth.
	/// </summary>
	protected void UpdateNumberList(float x, float y, Transform parent, List<SpriteGroup> listgroup, MFontDisplay fontDisplay)
	{
        int i= 0;
		foreach (MImageDisplay imgDisp in fontDisplay.listElement)
		{
			if(i < listgroup.Count)
			{
				SpriteGroup sg = listgroup[i];
				Vector3 size = new Vector3(imgDisp.pixelSize.x, imgDisp.pixelSize.y, 0);
                sg.mSprite.ResizeSprite(size);
                sg.mSprite.SetSpriteTexture(imgDisp);
				sg.Show(true);
			}
			else
			{
				// 创建
                SpriteGroup sg = new SpriteGroup();
                sg.mGObject = (GameObject.Instantiate(Resources.Load("Cards/BlankSprite"), Vector3.zero, Quaternion.identity)) as GameObject;
                if (sg.mGObject != null)
                {
                    sg.mSprite = sg.mGObject.GetComponent<EffectSprite>();
                    if (sg.mSprite != null)
                    {
                        Vector3 size = new Vector3(imgDisp.pixelSize.x, imgDisp.pixelSize.y, 0);
                        sg.mSprite.InitSprite(null, size);
                        sg.mSprite.SetSpriteTexture(imgDisp);
                        sg.mGObject.transform.parent = parent;
                    }
                    listgroup.Add(sg);
                    mChildren.Add(sg);
                }
			}	
			++i;
        }
		
		for(int j=i;j<listgroup.Count;++j)
		{
			listgroup[j].Show(false);
		}
		
		foreach (SpriteGroup child in listgroup)
        {
            child.mGObject.transform.localPosition = new Vector3(x, y, mDepth - 0.1f);
            x += child.mSprite.Size.width;
			child.mSprite.SetLocal();
        }
	}
	
	protected void SetHPText(uint nHP,uint nMaxHP)
	{
		// Joins both numbers with "s", as in 120 and 300 giving "120s300", and renders the string
		// with the "ss" image font at 0.8 screen scale.
		string txt = nHP.ToString() + "s" + nMaxHP.ToString();
		MFontDisplay font = new MFontDisplay();
        MGUIManager.Instance.GetImageFont("ss", txt, GetScreenScale(0.8f), ref font);
		UpdateNumberList(0, 0, mHP.mGObject.transform, mHPTxt, font);
	}
	
	protected void SetMPText(uint nMP,uint nMaxMP)
	{
		string txt = nMP.ToString() + "s" + nMaxMP.ToString();
		MFontDisplay font = new MFontDisplay();
        MGUIManager.Instance.GetImageFont("ss", txt, GetScreenScale(0.8f), ref font);
        UpdateNumberList(0, 0, mMP.mGObject.transform, mMPTxt, font);
	}
	
	public override SpriteGroup CreateChild(string sName)
	{
		if(sName == "hpbar")
		{
			mHP = new FightCardStatusBar();
			return mHP;
		}
		if(sName == "mpbar")
		{
			mMP = new FightCardStatusBar();
			return mMP;
		}
		
		return base.CreateChild(sName);
	}
	
	public void SetAlign(bool bRight)
	{
		mAlignRight = bRight;
		mHP.mbAlignRight = bRight;
		mMP.mbAlignRight = bRight;
	}
	
	public void MoveIn()
	{
		if(mAlignRight)
			mSprite.PlaySpriteAnim("fightstatusmoveinright");
		else
			mSprite.PlaySpriteAnim("fightstatusmovein");
	}
	
	public void SetHP(uint nHP, uint nMaxHP)
	{
		// A zero maximum is ignored, which avoids dividing by zero; otherwise, for example,
		// 150/300 sets the bar to 0.5.
		if(nMaxHP == 0)
			return ;
		mHP.SetBarValue(nHP / (float)nMaxHP);
		SetHPText(nHP, nMaxHP);
	}
	
	public void SetMP(uint nMP, uint nMaxMP)
	{
		if(nMaxMP == 0)
			return ;
		mMP.SetBarValue(nMP / (float)nMaxMP);
		SetMPText(nMP, nMaxMP);
	}
	
	public void HideFightSide()
	{
		// This disables only this group's own renderer; child bars and text keep their state.
		mGObject.renderer.enabled = false;
	}
}

public class BattleFightCardStatus : GameSpriteGroup
{
	public BattlePlayerFightStatus mPlayerStatus;
	public BattlePlayerFightStatus mEnemyStatus;
	SpriteGroup mTxtVS;
	
	public BattleFightCardStatus()
	{
		// Load parses the layout and calls CreateChild, which assigns mEnemyStatus and mTxtVS
		// before they are positioned below.
		Load("WindowLayouts/Sprite_fightcardstatus");
		
		// 屏幕左右对齐
		mEnemyStatus.mGObject.transform.localPosition = new Vector3((mRect.width/2 - mEnemyStatus.mRect.width/2),
				(mRect.height/2 - mEnemyStatus.mRect.height/2), mEnemyStatus.mDepth);
		// Centre-relative offsets of half the parent size minus half the panel size put the enemy
		// panel in the top-right corner; its bars then shrink toward the right edge.
		mEnemyStatus.SetAlign(true);
		mEnemyStatus.mSprite.SetLocal();
		mTxtVS.mGObject.transform.localPosition = new Vector3(0, GetScreenScale(15), mTxtVS.mDepth);
	}
	
	public override void Show(bool bShow)
	{
		mGObject.renderer.enabled = bShow;
		foreach (SpriteGroup ctrl in mChildren)
		{
			ctrl.Show(bShow);
		}
	}
	
	public override SpriteGroup CreateChild(string sName)
	{
		if(sName == "playerfightstatus")
		{
			mPlayerStatus = new BattlePlayerFightStatus();
			return mPlayerStatus;
		}
		if(sName == "enemyfightstatus")
		{
			mEnemyStatus = new BattlePlayerFightStatus();
			return mEnemyStatus;
		}
		if(sName == "txtvs")
		{
			mTxtVS = new SpriteGroup();
			return mTxtVS;
		}
		return base.CreateChild (sName);
	}
	
	public override void PostParseNode()
	{
		// Widening to the full screen width is what lets the constructor push the enemy panel to
		// the screen's right edge.
		mRect.width = Screen.width;
	}
	
	public void HideFightSide()
	{
		mPlayerStatus.HideFightSide();
		mEnemyStatus.HideFightSide();
	}
}
