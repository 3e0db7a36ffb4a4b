/*
 * Draws a battle card's summary panel: an element icon and four stat numbers (atk, def, agi, wis)
 * made of image-font glyph sprites. InitNumbers sets the baseline values and draws them at once.
 * SetNumbers only records new targets and starts a 0.5-second timer. Update, called each frame,
 * counts each displayed number from its last settled value toward its target at 1.5 scale, then
 * redraws it at normal scale, colored by comparison with the baseline. Show and the element
 * methods dereference mElement and mElementChain, which are only assigned when CreateChild is
 * asked for "card_element" and "element_chain".
 */
using UnityEngine;
using System.Collections.Generic;
using MGameDefines;
using MGUIElements;

public class BattleCardBrief : GameSpriteGroup
{
	private SpriteGroup	mElement = null;
	private SpriteGroup	mElementChain = null;
	/// <summary>
	/// Set by SetElementEffect when the element factor exceeds 1.1; while true, Update keeps
	/// restarting the icon animation.
	/// </summary>
	private bool	mbEleEffect;

	/// <summary>
	/// Each stat keeps four values: Init is the baseline used for coloring, Pre is the last settled
	/// value and the start of any count, the plain field is the target, and AnimTime is the seconds
	/// left in the count.
	/// </summary>
	private int	mnInitAtk;
	private int mnPreAtk;
	private int	mnAtk;
	private float mfAtkAnimTime;
	/// <summary>
	/// Glyph sprites are reused across redraws and only grow in number, never shrink.
	/// </summary>
	private List<SpriteGroup> mAtkTxt = new List<SpriteGroup>();

	private int	mnInitDef;
	private int	mnPreDef;
	private int mnDef;
	private float mfDefAnimTime;
	private List<SpriteGroup> mDefTxt = new List<SpriteGroup>();

	private int	mnInitAgi;
	private int	mnPreAgi;
	private int mnAgi;
	private float mfAgiAnimTime;
	private List<SpriteGroup> mAgiTxt = new List<SpriteGroup>();

	private int mnInitWis;
	private int mnPreWis;
	private int	mnWis;
	private float mfWisAnimTime;
	private List<SpriteGroup> mWisTxt = new List<SpriteGroup>();

	public BattleCardBrief()
	{
		Load("WindowLayouts/Sprite_battlecardbrief");
		// The panel starts hidden until the caller fills it in.
		Show(false);
	}

	public override SpriteGroup CreateChild(string sName)
	{
		if(sName == "card_element")
		{
			mElement = new SpriteGroup();
			return mElement;
		}
		else if(sName == "element_chain")
		{
			mElementChain = new SpriteGroup();
			return mElementChain;
		}

		return base.CreateChild(sName);
	}

	//正常卡显示属性
	public override void Show(bool bShow)
	{
		base.Show(bShow);

		foreach(SpriteGroup group in mChildren)
		{
			group.Show(bShow);
		}

		// The chain is forced hidden whatever bShow is, so SetElementEffect has to run after any
		// Show(true) for the chain to appear.
		mElementChain.Show(false);
	}

	/// <summary>
	/// Lays out one sprite per glyph of fontDisplay, reusing existing sprites first and creating
	/// new ones from the BlankSprite prefab for extra glyphs. New sprites are also added to
	/// mChildren so Show reaches them.
	/// </summary>
	protected void UpdateNumberList(float x, float y, List<SpriteGroup> listgroup, MFontDisplay fontDisplay)
	{
		int i = 0;
		foreach(MImageDisplay image in fontDisplay.listElement)
		{
			if(i < listgroup.Count)
			{
				SpriteGroup group = listgroup[i];
				
				Vector3 size = new Vector3(image.pixelSize.x, image.pixelSize.y);
				group.mSprite.ResizeSprite(size);
				group.mSprite.SetSpriteTexture(image);
				
				group.Show(true);
			}
			else
			{
				SpriteGroup group = new SpriteGroup();
				group.mGObject = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite"), Vector3.zero, Quaternion.identity) as GameObject;
				if(group.mGObject != null)
				{
					group.mSprite = group.mGObject.GetComponent<EffectSprite>();
					if(group.mSprite != null)
					{
						Vector3 size = new Vector3(image.pixelSize.x, image.pixelSize.y, 0f);
						group.mSprite.InitSprite(null, size);
						group.mSprite.SetSpriteTexture(image);
						group.mGObject.transform.parent = this.mGObject.transform;
					}
					
					listgroup.Add(group);
					mChildren.Add(group);
				}
			}

			i++;
		}

		// Sprites left over from a longer number are hidden, e.g. going from "1200" to "85" reuses
		// two sprites and hides two.
		for(int j = i; j < listgroup.Count; j++)
		{
			listgroup[j].Show(false);
		}

		foreach(SpriteGroup group in listgroup)
		{
			// Positions are relative to the panel's centre, hence the half width and height, and
			// slightly in front of it through mDepth - 0.1. Glyphs run left to right from x,
			// hidden ones included.
			group.mGObject.transform.localPosition = new Vector3(x - this.mRect.width / 2, y - this.mRect.height / 2, mDepth - 0.1f);
			x += group.mSprite.Size.width;
		
			group.mSprite.SetLocal();
		}

	}

	protected void SetNumberColor(List<SpriteGroup> listgroup, Color c)
	{
		foreach(SpriteGroup group in listgroup)
		{
			group.mSprite.SetColor(c);
		}
	}

	//属性卡显示属性
	public void SetElement(MECardElement myEle, MECardElement rivalEle)
	{
		string sFileName = string.Empty;
		string sSprName = string.Empty;
		
		SetElementEffect(myEle, rivalEle);

		MGUIManager.Instance.GetLCardElement(myEle, ref sFileName, ref sSprName);
		if(sFileName != string.Empty && sSprName != string.Empty)
		{
			mElement.mSprite.SetSpriteTexture(sFileName, sSprName);
			mElement.Show(true);
		}
		else
		{
			mElement.Show(false);
		}
	}

	public void SetElementEffect(MECardElement myEle, MECardElement rivalEle)
	{
		mElementChain.Show(false);
		mbEleEffect = false;
		float ElementFactor =  MLDB.Instance.GetElementAfactor(myEle, rivalEle);
		// Above 1.1 the icon animates, below 0.9 the chain is shown, and between the two neither
		// is shown.
		if( ElementFactor > 1.1f )
		{
			mbEleEffect = true;
		}
		else if( ElementFactor < 0.9f )
		{
			mElementChain.Show(true);
		}
	}

	//数值初始化
	public void InitNumbers(uint nAtk, uint nDef, uint nAgi, uint nWis)
	{
		mnInitAtk = (int)nAtk;
		mnAtk = (int)nAtk;
		mnPreAtk = mnAtk;
		mfAtkAnimTime = 0f;
		// Equal to the baseline, so white at normal scale.
		SetAtkText(mnAtk, Color.white, 1f);

		mnInitDef = (int)nDef;
		mnDef = (int)nDef;
		mnPreDef = mnDef;
		mfDefAnimTime = 0f;
		SetDefText(mnDef, Color.white, 1f);

		mnInitAgi = (int)nAgi;
		mnAgi = (int)nAgi;
		mnPreAgi = mnAgi;
		mfAgiAnimTime = 0f;
		SetAgiText(mnAgi, Color.white, 1f);

		mnInitWis = (int)nWis;
		mnWis = (int)nWis;
		mnPreWis = mnWis;
		mfWisAnimTime = 0f;
		SetWisText(mnWis, Color.white, 1f);
	}

	//数值动态设置
	public void SetNumbers(uint nAtk, uint nDef, uint nAgi, uint nWis)
	{
		mnAtk = (int)nAtk;
		// The 0.5 must match the duration hard-coded in Update's interpolation. Pre is left
		// untouched, so a count restarts from the last settled value.
		mfAtkAnimTime = 0.5f;

		mnDef = (int)nDef;
		mfDefAnimTime = 0.5f;

		mnAgi = (int)nAgi;
		mfAgiAnimTime = 0.5f;

		mnWis = (int)nWis;
		mfWisAnimTime = 0.5f;
	}

	protected void SetAtkText(int nAtk, Color c, float scale)
	{
		// The four stats share row y=24 and sit in columns 80, 168, 252 and 336, scaled for the
		// screen.
		float x = GetScreenScale(80f);
		float y = GetScreenScale(24f);
		MFontDisplay fontDisplay = new MFontDisplay();
		MGUIManager.Instance.GetImageFont("ss", nAtk.ToString(), GetScreenScale(scale), ref fontDisplay);
		
		UpdateNumberList(x, y, mAtkTxt, fontDisplay);
		SetNumberColor(mAtkTxt, c);
	}
	
	protected void SetDefText(int nDef, Color c, float scale)
	{
		float x = GetScreenScale(168f);
		float y = GetScreenScale(24f);
		MFontDisplay fontDisplay = new MFontDisplay();
		MGUIManager.Instance.GetImageFont("ss", nDef.ToString(), GetScreenScale(scale), ref fontDisplay);
		
		UpdateNumberList(x, y, mDefTxt, fontDisplay);
		SetNumberColor(mDefTxt, c);
	}
	
	protected void SetAgiText(int nAgi, Color c, float scale)
	{
		float x = GetScreenScale(252f);
		float y = GetScreenScale(24f);
		MFontDisplay fontDisplay = new MFontDisplay();
		MGUIManager.Instance.GetImageFont("ss", nAgi.ToString(), GetScreenScale(scale), ref fontDisplay);
		
		UpdateNumberList(x, y, mAgiTxt, fontDisplay);
		SetNumberColor(mAgiTxt, c);		
	}
	
	protected void SetWisText(int nWis, Color c, float scale)
	{
		float x = GetScreenScale(336f);
		float y = GetScreenScale(24f);
		MFontDisplay fontDisplay = new MFontDisplay();
		MGUIManager.Instance.GetImageFont("ss", nWis.ToString(), GetScreenScale(scale), ref fontDisplay);
		
		UpdateNumberList(x, y, mWisTxt, fontDisplay);
		SetNumberColor(mWisTxt, c);		
	}

	protected Color GetTxtColor(int destNum, int initNum)
	{
		// Red below the baseline, green above it, white when equal.
		if( destNum < initNum)
		{
			return Color.red;
		}
		else if(destNum > initNum)
		{
			return Color.green;
		}
		else
		{
			return Color.white;
		}
	}

	public void Update()
	{
		mfAtkAnimTime -= Time.deltaTime;
		if( mfAtkAnimTime > 0f && mnPreAtk != mnAtk )
		{
			// Linear count from Pre to the target; e.g. Pre 100, target 200, 0.3 s left gives 100
			// + 100 * 0.2 / 0.5 = 140, drawn enlarged at 1.5.
			int num =(int)(mnPreAtk + (mnAtk - mnPreAtk) * (0.5f - mfAtkAnimTime) / 0.5f);
			SetAtkText(num, GetTxtColor(mnAtk, mnInitAtk), 1.5f);
		}
		else
		{
			// Once the timer runs out, the target is drawn at normal scale and committed to Pre,
			// so this redraw happens once per change.
			mfAtkAnimTime = 0f;
			if(mnPreAtk != mnAtk)
			{
				SetAtkText(mnAtk, GetTxtColor(mnAtk, mnInitAtk), 1f);
				mnPreAtk = mnAtk;
			}
		}
		
		mfDefAnimTime -= Time.deltaTime;
		if( mfDefAnimTime > 0f && mnPreDef != mnDef )
		{
			int num =(int)(mnPreDef + (mnDef - mnPreDef) * (0.5f - mfDefAnimTime) / 0.5f);
			SetDefText(num, GetTxtColor(mnDef, mnInitDef), 1.5f);
		}
		else
		{
			mfDefAnimTime = 0f;
			if(mnPreDef != mnDef)
			{
				SetDefText(mnDef, GetTxtColor(mnDef, mnInitDef), 1f);
				mnPreDef = mnDef;
			}
		}
		
		mfAgiAnimTime -= Time.deltaTime;
		if( mfAgiAnimTime > 0f && mnPreAgi != mnAgi )
		{
			int num =(int)(mnPreAgi + (mnAgi - mnPreAgi) * (0.5f - mfAgiAnimTime) / 0.5f);
			SetAgiText(num, GetTxtColor(mnAgi, mnInitAgi), 1.5f);
		}
		else
		{
			mfAgiAnimTime = 0f;
			if(mnPreAgi != mnAgi)
			{
				SetAgiText(mnAgi, GetTxtColor(mnAgi, mnInitAgi), 1f);
				mnPreAgi = mnAgi;
			}
		}
		
		mfWisAnimTime -= Time.deltaTime;
		if( mfWisAnimTime > 0f && mnPreWis != mnWis )
		{
			int num =(int)(mnPreWis + (mnWis - mnPreWis) * (0.5f - mfWisAnimTime) / 0.5f);
			SetWisText(num, GetTxtColor(mnWis, mnInitWis), 1.5f);
		}
		else
		{
			mfWisAnimTime = 0f;
			if(mnPreWis != mnWis)
			{
				SetWisText(mnWis, GetTxtColor(mnWis, mnInitWis), 1f);
				mnPreWis = mnWis;
			}
		}

		// The animation restarts whenever it is not playing, so it loops for as long as
		// mbEleEffect stays true.
		if(mbEleEffect && mElement != null && !mElement.mSprite.IsPlaying())
		{
			mElement.mSprite.PlaySpriteAnim("cardelementeffect");
		}

	}
}
