/*
 * Builds and drives an on-screen card-battle formation panel: a background sprite holding a row of
 * card sprites and image-font numbers for overall, HP, attack and defense. Each
 * CardBattleFormationCard builds a stack of child sprites under one root card sprite (background,
 * icon, border, element, rank stars, a hidden win/lose label, level digits), separated by small
 * negative z offsets. CardBattleFormation makes the background in InitFromID or InitFromSrl and
 * then parents cards and number sprites to it, so one of those must run before SetBattleStatics.
 * Cards are looked up by serial through the ICardInfoPool given to both constructors, and sizes
 * scale linearly from a 960-pixel-wide design.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using UnityEngine; 
using GameFramework.GameStringTable;
using CSNetBase;

/// <summary>
/// One card's visuals. InitFromID attaches its child sprites under the root sprite. mCardSrl is set
/// only by InitFromSrl and is the value the formation's serial-based overloads match against.
/// </summary>
public class CardBattleFormationCard
{

	public GameObject mCardSpriteObj;
	public EffectSprite mCardSprite;
	public uint mCardId;
	public long mCardSrl;

	/// <summary>
	/// Gives InitFromSrl the card info and level for a serial.
	/// </summary>
	protected ICardInfoPool mCardInfoPool;

	/// <summary>
	/// The result label child. InitFromID leaves it hidden, SetDead and SetWin show it, and Show
	/// can only hide it.
	/// </summary>
	EffectSprite mDeadSprite = null; 

	public CardBattleFormationCard(ICardInfoPool cardinfoPool)
	{
		mCardInfoPool = cardinfoPool;
	}

	/// <summary>
	/// Card footprint of 75x80 design units; at a 1920-pixel-wide screen it becomes 150x160.
	/// </summary>
	public Vector3 Size
	{
		get
		{
			return new Vector3(GetScreenScale(75f), GetScreenScale(80f), 0f);
		}
	} 

	public Vector3 StarSize
	{
		get
		{
			return new Vector3(GetScreenScale(9f), GetScreenScale(8.6f), 0f);
		}
	}

	public Vector3 ElementSize
	{
		get
		{
			return new Vector3(GetScreenScale(22f), GetScreenScale(22f), 0f);
		}
	}

	public Vector3 ResultLabelSize
	{
		get
		{
			return new Vector3(GetScreenScale(68f), GetScreenScale(68f), 0f);
		}
	}

	/// <summary>
	/// Multiplies a design value by Screen.width/960. For example, at width 1440 the factor is 1.5,
	/// so 22 becomes 33.
	/// </summary>
	protected virtual float GetScreenScale(float designSize)
	{
		float screenSize = Screen.width / 960f;
		return designSize * screenSize;
	}


	/// <summary>
	/// Clears the label reference first, so Show does nothing until the card is rebuilt. The loop
	/// still sees every child because Unity's Destroy takes effect at the end of the frame, not at
	/// once.
	/// </summary>
	public void CleanUp()
	{
		mDeadSprite = null;
		
		if (mCardSpriteObj!=null)
		{
			for (int nIdx=0; nIdx<mCardSpriteObj.transform.GetChildCount(); nIdx++)
			{
				GameObject.Destroy(mCardSpriteObj.transform.GetChild(nIdx).gameObject);
			}

			GameObject.Destroy(mCardSpriteObj);
			mCardSpriteObj = null;
		}
	}


	/// <summary>
	/// Acts only on a fully built card. When showing, the label is skipped, so a win/lose mark
	/// hidden by Show(false) stays hidden until SetDead or SetWin turns it on again.
	/// </summary>
	public void Show(bool bShow)
	{
		if (mCardSpriteObj!=null && mDeadSprite!=null)
		{
			mCardSpriteObj.renderer.enabled = bShow;
			for (int nIdx=0; nIdx<mCardSpriteObj.transform.GetChildCount(); nIdx++)
			{
				if (mCardSpriteObj.transform.GetChild(nIdx).gameObject==mDeadSprite.gameObject)
				{
					if (bShow==false)
					{
						mDeadSprite.gameObject.renderer.enabled = bShow;
					}
				}
				else
				{
					mCardSpriteObj.transform.GetChild(nIdx).gameObject.renderer.enabled = bShow;
				}
			}
		}
	}


	/// <summary>
	/// Negates the z of the root and of each child, so the stack at -0.01 to -0.06 becomes +0.01 to
	/// +0.06. A second call restores it.
	/// </summary>
	public void FlipDepth()
	{
		if (mCardSprite==null)
		{
			return;
		}

		// flip card
		Vector3 pos = mCardSprite.gameObject.transform.localPosition;
		pos.z = -pos.z;
		mCardSprite.gameObject.transform.localPosition = pos;

		// flip all content
		for (int nIdx=0; nIdx<mCardSpriteObj.transform.GetChildCount(); nIdx++)
		{
			Vector3 childpos = mCardSpriteObj.transform.GetChild(nIdx).localPosition;
			childpos.z = -childpos.z;
			mCardSpriteObj.transform.GetChild(nIdx).localPosition = childpos;
		}
	}


	/// <summary>
	/// Stores the serial even when the lookup fails. Returns false if the pool has no info for it;
	/// otherwise it builds from the card's id and its current level.
	/// </summary>
	public bool InitFromSrl(long cardsrl)
	{
		mCardSrl = cardsrl;
		CardInfo cardinfo = mCardInfoPool.GetCardInfo(cardsrl);

		if (cardinfo!=null)
		{
			uint lv = mCardInfoPool.GetCardLv(cardsrl);
			return InitFromID(cardinfo.nCardID, lv);
		}
		return false;
	}

	/// <summary>
	/// Always starts from CleanUp, so calling it again rebuilds the card. It returns false when the
	/// card base is missing or the root, icon, border or element object cannot be instantiated.
	/// Missing stars, label or level digits do not fail the build. Each layer gets a more negative
	/// local z.
	/// </summary>
	public bool InitFromID(uint cardid, uint nLv)
	{
		CleanUp();

		MGameDefines.CardBase cardbase = MLDB.Instance.GetCardBase( cardid );
		if ( cardbase!=null )
		{
			mCardId = cardid;

			// card sprite
			mCardSpriteObj = GameObject.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
			if (mCardSpriteObj!=null)
			{
				mCardSprite = mCardSpriteObj.GetComponent<EffectSprite>();
				if (mCardSprite!=null)
				{
					mCardSprite.InitSprite(null, Size);
					mCardSprite.SetSpriteTexture(cardbase.SmBG, cardbase.SmBGElement);
				}
			}
			else
			{
				return false;
			}

			// card sprite image
			{
				GameObject card = GameObject.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
				if (card!=null)
				{
					EffectSprite sprite = card.GetComponent<EffectSprite>();
					if (sprite!=null)
					{
						sprite.InitSprite(null, Size);
						sprite.SetSpriteTexture(cardbase.IconGroup, cardbase.IconElement);
						card.transform.parent = this.mCardSprite.transform;
						card.transform.localPosition = new Vector3(0f, 0f, -0.01f);
					}
				}
				else
				{
					return false;
				}
			}

			// card sprite content
			{
				GameObject card = GameObject.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
				if (card!=null)
				{
					EffectSprite sprite = card.GetComponent<EffectSprite>();
					if (sprite!=null)
					{
						sprite.InitSprite(null, Size);

						string spritename = string.Empty;
						string group = string.Empty;
						MGUIManager.Instance.GetSCardBorder(cardbase.Border, ref spritename, ref group);  
						sprite.SetSpriteTexture(spritename, group);

						card.transform.parent = this.mCardSprite.transform;
						card.transform.localPosition = new Vector3(0f, 0f, -0.02f);
					}
				}
				else
				{
					return false;
				}
			}

			// card element
			{
				GameObject card = GameObject.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
				if (card!=null)
				{
					EffectSprite sprite = card.GetComponent<EffectSprite>();
					if (sprite!=null)
					{
						sprite.InitSprite(null, ElementSize);

						string spritename = string.Empty;
						string group = string.Empty;
						MGUIManager.Instance.GetSCardElement(cardbase.Element, ref spritename, ref group);  
						sprite.SetSpriteTexture(spritename, group);

						card.transform.parent = this.mCardSprite.transform;
						// Anchors the element icon in the top-left corner with an unscaled 3-unit
						// inset. At scale 1: x = -37.5 + 11 + 3 = -23.5, y = 40 - 11 - 3 = 26.
						card.transform.localPosition = new Vector3(
							-Size.x/2.0f + ElementSize.x/2.0f + 3.0f, 
							Size.y/2.0f - ElementSize.y/2.0f - 3.0f, 
							-0.03f);
					}
				}
				else
				{
					return false;
				}
			}

			// card rank stars
			{
				// The first star's centre is in the bottom-left corner. At scale 1: x = -37.5 + 2
				// + 4.5 = -31, y = -40 + 4.3 + 2 = -33.7. One star is placed per rank, each 9
				// units further right, so rank 3 gives x = -31, -22, -13. A rank of zero gives no
				// stars.
				Vector3 starPosition = new Vector3(-Size.x/2.0f + 2f + StarSize.x/2f, -Size.y/2.0f + StarSize.y/2f + GetScreenScale(2.0f), -0.03f);
				for (int nIdx=0; nIdx<cardbase.Rank; nIdx++)
				{
					GameObject card = GameObject.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
					if (card!=null)
					{
						EffectSprite sprite = card.GetComponent<EffectSprite>();
						if (sprite!=null)
						{
							sprite.InitSprite(null, StarSize);
							sprite.SetSpriteTexture("Card_CardUI01", "scard_star");

							card.transform.parent = this.mCardSprite.transform;
							card.transform.localPosition = starPosition;
							starPosition.x += StarSize.x;
						}
					}
				}
			}

			// label
			{
				GameObject card = GameObject.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
				if (card!=null)
				{
					// Kept as mDeadSprite. It gets no texture here and starts hidden; SetDead or
					// SetWin supply the image.
					mDeadSprite = card.GetComponent<EffectSprite>();
					if (mDeadSprite!=null)
					{
						mDeadSprite.InitSprite(null, ResultLabelSize);

						card.transform.parent = this.mCardSprite.transform;
						card.transform.localPosition = new Vector3(
							0f, 
							0f, 
							-0.05f);
					}

					// Hidden even when no EffectSprite component was found.
					card.renderer.enabled = false;
				}
			}

			//lv
			{
				// Right-aligns the level digits so they end 73 design units from the left edge, 58
				// below the top. Two 10-wide digits at scale 1 give a start of 73 - 20 = 53,
				// centres at 20.5 and 30.5, and a right edge at 35.5.
				float sizeX = GetScreenScale(73f);
				float posY = GetScreenScale(58f);

				MGUIElements.MFontDisplay ret = new MGUIElements.MFontDisplay(); 
				MGUIManager.Instance.GetImageFont("ss", nLv.ToString(), GetScreenScale(1.0f), ref ret);

				foreach (MGUIElements.MImageDisplay image in ret.listElement)
				{
					sizeX -= image.pixelSize.x;
				}
				foreach (MGUIElements.MImageDisplay image in ret.listElement)
				{
					GameObject card = GameObject.Instantiate(Resources.Load("Cards/BlankSprite"), Vector3.zero, Quaternion.identity) as GameObject;
					if (card!=null)
					{
						EffectSprite sprite = card.GetComponent<EffectSprite>();
						if (sprite!=null)
						{
							Vector3 size = new Vector3(image.pixelSize.x, image.pixelSize.y, 0f);
							sprite.InitSprite(null, size);
							sprite.SetSpriteTexture(image);

							card.transform.parent = this.mCardSprite.transform;
							card.transform.localPosition = new Vector3(
								sizeX - Size.x/2.0f + size.x/2.0f, 
								Size.y/2.0f - posY - size.y/2.0f, 
								-0.06f);
							sizeX += size.x;
						}
					}
				}
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Shares the one label sprite with SetWin, so whichever of the two runs last decides the
	/// image.
	/// </summary>
	public void SetDead()
	{
		if (mDeadSprite!=null)
		{
			string spritename = "card_txt_lose";
			string group = "GUI_CardBattle";
			mDeadSprite.SetSpriteTexture(group, spritename);
			mDeadSprite.gameObject.renderer.enabled = true;
		}
	}

	public void SetWin()
	{
		if (mDeadSprite!=null)
		{
			string spritename = "card_txt_win";
			string group = "GUI_CardBattle";
			mDeadSprite.SetSpriteTexture(group, spritename);
			mDeadSprite.gameObject.renderer.enabled = true;
		}
	}

	/// <summary>
	/// Hides the label but keeps its texture.
	/// </summary>
	public void ClearDead()
	{
		if (mDeadSprite!=null)
		{ 
			mDeadSprite.gameObject.renderer.enabled = false;
		}
	}
}

/// <summary>
/// A formation panel. The uint overloads address cards by their index in mCards. The long overloads
/// address them by the serial each card was built from, using the first match.
/// </summary>
public class CardBattleFormation
{

	GameObject mFormationBgObj;
	EffectSprite mFormationBg;
	/// <summary>
	/// Holds only the cards whose InitFromID or InitFromSrl succeeded, in build order. A card that
	/// fails shifts the indices of the cards after it.
	/// </summary>
	List<CardBattleFormationCard> mCards = new List<CardBattleFormationCard>();

	/// <summary>
	/// Digit sprites for each stat. Each list is rebuilt whole by its SetTxt method.
	/// </summary>
	List<MGUIElements.SpriteGroup> mAllTxt = new List<MGUIElements.SpriteGroup>();
	List<MGUIElements.SpriteGroup> mHPTxt = new List<MGUIElements.SpriteGroup>();
	List<MGUIElements.SpriteGroup> mAtkTxt = new List<MGUIElements.SpriteGroup>();
	List<MGUIElements.SpriteGroup> mDefTxt = new List<MGUIElements.SpriteGroup>();

	/// <summary>
	/// Index of the card last scaled up, or -1. ScaleDownCard uses it to play the reverse
	/// animation.
	/// </summary>
	int mScaledCardidx = -1;
	/// <summary>
	/// Index of the card raised by PlayUnionCardAnim, or -1.
	/// </summary>
	int mUnionCardidx = -1;

	/// <summary>
	/// Set by FlipDepth so that RestoreDepth knows whether to flip back.
	/// </summary>
	bool mbDepthFliped = false;

	private ICardInfoPool mCardInfoPool;


	public CardBattleFormation(ICardInfoPool cardinfoPool)
	{
		mCardInfoPool = cardinfoPool;
	}


	/// <summary>
	/// Panel size of 409x136 design units, also used as the background sprite size.
	/// </summary>
	public Vector3 Size
	{
		get
		{
			return new Vector3(GetScreenScale(409f), GetScreenScale(136f), 0f);
		}
	} 

	protected virtual float GetScreenScale(float designSize)
	{
		float screenSize = Screen.width / 960f;
		return designSize * screenSize;
	}


	/// <summary>
	/// Lays out one sprite per glyph, left to right. x is measured from the panel's left edge and y
	/// down from its top edge, both already scaled. x advances by each sprite's width. A group is
	/// added even when its sprite component is missing.
	/// </summary>
	protected void InitNumberList(float x, float y, List<MGUIElements.SpriteGroup> listgroup, MGUIElements.MFontDisplay fontDisplay)
	{
		foreach(MGUIElements.MImageDisplay image in fontDisplay.listElement)
		{
			MGUIElements.SpriteGroup spritegroup = new MGUIElements.SpriteGroup();
			spritegroup.mGObject = GameObject.Instantiate(Resources.Load("Cards/BlankSprite"), Vector3.zero, Quaternion.identity) as GameObject;
			if (spritegroup.mGObject!=null)
			{
				spritegroup.mSprite = spritegroup.mGObject.GetComponent<EffectSprite>();
				if (spritegroup.mSprite!=null)
				{
					Vector3 size = new Vector3(image.pixelSize.x, image.pixelSize.y, 0f);
					spritegroup.mSprite.InitSprite(null, size);
					spritegroup.mSprite.SetSpriteTexture(image);

					// Parents to the background, so the background must already exist.
					spritegroup.mGObject.transform.parent = this.mFormationBgObj.transform;
					spritegroup.mGObject.transform.localPosition = new Vector3(
						x - Size.x/2.0f, 
						Size.y/2.0f - y - size.y/2.0f, 
						-0.02f);
					x += spritegroup.mSprite.Size.width;
					spritegroup.mSprite.SetLocal();
				}


				listgroup.Add(spritegroup);
			}
		}
	}

	/// <summary>
	/// Destroys each group's objects and empties the list, so the same list can be refilled.
	/// </summary>
	protected void CleanUpTxt(List<MGUIElements.SpriteGroup> listgroup)
	{
		foreach(MGUIElements.SpriteGroup group in listgroup)
		{
			group.CleanUp();
		}
		listgroup.Clear();
	}

	/// <summary>
	/// The null checks cover the lists that CleanUp sets to null.
	/// </summary>
	protected void ShowTxt(bool bShow)
	{
		if (mAllTxt!=null)
		{
			foreach(MGUIElements.SpriteGroup group in mAllTxt)
			{
				group.Show(bShow);
			}
		}
		if (mHPTxt!=null)
		{
			foreach(MGUIElements.SpriteGroup group in mHPTxt)
			{
				group.Show(bShow);
			}
		}
		if (mAtkTxt!=null)
		{
			foreach(MGUIElements.SpriteGroup group in mAtkTxt)
			{
				group.Show(bShow);
			}
		}
		if (mDefTxt!=null)
		{
			foreach(MGUIElements.SpriteGroup group in mDefTxt)
			{
				group.Show(bShow);
			}
		}
	}


	/// <summary>
	/// Creates the background, sized to Size, that the cards and digits are parented to.
	/// </summary>
	private void InitBg()
	{
		mFormationBgObj = GameObject.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
		if (mFormationBgObj!=null)
		{
			mFormationBg = mFormationBgObj.GetComponent<EffectSprite>();
			if (mFormationBg!=null)
			{
				mFormationBg.InitSprite(null, Size);
				mFormationBg.SetSpriteTexture("GUI_CardBattle", "status_bg_small");
			}
		}
	}

	/// <summary>
	/// After this the text lists are null, and only the null-checking ShowTxt handles that.
	/// </summary>
	public void CleanUp()
	{
		
		foreach(CardBattleFormationCard card in mCards)
		{
			card.CleanUp();
		}
		mCards.Clear();

		CleanUpTxt(mAllTxt);
		mAllTxt = null;
		CleanUpTxt(mHPTxt);
		mHPTxt = null;
		CleanUpTxt(mAtkTxt);
		mAtkTxt = null;
		CleanUpTxt(mDefTxt);
		mDefTxt = null;


		if (mFormationBgObj!=null)
		{
			GameObject.Destroy(mFormationBgObj);
			mFormationBgObj = null;
		}
	}

	public void Show(bool bShow)
	{ 
		if (mFormationBgObj!=null)
		{
			mFormationBgObj.renderer.enabled = bShow;
		}

		foreach(CardBattleFormationCard card in mCards)
		{
			card.Show(bShow);
		}
 
		ShowTxt(bShow);
	}

	/// <summary>
	/// The background renderer stands for the whole panel. Returns false before it is built or
	/// after CleanUp.
	/// </summary>
	public bool IsShow()
	{
		if (mFormationBgObj!=null)
		{
			return mFormationBgObj.renderer.enabled;
		}
		return false;
	}

	public void SetPos(Vector3 pos)
	{
		if (mFormationBgObj==null)
		{
			return;
		}

		mFormationBgObj.transform.position = pos;
	}

	/// <summary>
	/// Takes the background's GetPos x and y, subtracts half the panel size, and measures y from
	/// the top of the screen using Screen.height. The result is the panel's top-left corner.
	/// </summary>
	public Vector2 GetScreenPos()
	{
		Vector2 pos = new Vector2(mFormationBg.GetPos().x-Size.x/2f, Screen.height-mFormationBg.GetPos().y-Size.y/2f); 
		return pos;
	}

	/// <summary>
	/// The left edge sits at an unscaled 30 units and the bottom at 5 scaled units. At scale 1 the
	/// centre is (234.5, 73, -0.5).
	/// </summary>
	public void SetFixedPos() 
	{
		Vector3 pos = new Vector3(Size.x/2.0f+30, Size.y/2.0f + GetScreenScale(5f), -0.5f);
		SetPos(pos);
	}

	/// <summary>
	/// Returns true as soon as any card's sprite animation is still playing.
	/// </summary>
	public bool IsPlayingAnim()
	{
		foreach(CardBattleFormationCard card in mCards)
		{
			if (card.mCardSprite.IsPlaying())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Places NPC cards left to right, starting 10 unscaled units from the left edge and 16 scaled
	/// units above the bottom, with 4 scaled units between cards. At scale 1 the first centre is
	/// (-157, -12) and the next is 79 units to the right.
	/// </summary>
	public void InitFromID(List<NpcCardInfo> NpcCards)
	{ 
		InitBg();

		Vector3 CardPosition = new Vector3(-Size.x/2.0f+10f, -Size.y/2.0f + GetScreenScale(16f), -0.01f);
		foreach(NpcCardInfo info in NpcCards)
		{
			CardBattleFormationCard card = new CardBattleFormationCard(mCardInfoPool);
			if (card.InitFromID(info.CardId, info.CardLv))
			{
				Vector3 position = new Vector3(
					CardPosition.x + card.Size.x/2.0f,
					CardPosition.y + card.Size.y/2.0f,
					CardPosition.z
					);
				card.mCardSpriteObj.transform.parent = mFormationBgObj.transform;
				card.mCardSpriteObj.transform.localPosition = position;
				card.mCardSprite.SetLocal();

				CardPosition.x += card.Size.x + GetScreenScale(4f);
			
				mCards.Add(card);
			}
		}
	}


	/// <summary>
	/// Marks as dead every card before cardidx. A cardidx of 0 marks none. A negative or
	/// out-of-range cardidx never matches, so every card is marked.
	/// </summary>
	public void InitFirstCard(int cardidx)
	{
		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (nIdx == cardidx)
			{
				break;
			}
			mCards[nIdx].SetDead();
		}
	}

	/// <summary>
	/// Places cards right to left from 9 units inside the right edge, with 3 scaled units between
	/// them, so mCards[0] is the rightmost. At scale 1 the first centre x is 204.5 - 9 - 37.5 = 158
	/// and the next is 80.
	/// </summary>
	public void InitFromSrl(List<long> cardSrls)
	{ 
		InitBg();

		Vector3 CardPosition = new Vector3(Size.x/2.0f-9f, -Size.y/2.0f + GetScreenScale(16f), -0.01f);
		foreach(long srl in cardSrls)
		{
			CardBattleFormationCard card = new CardBattleFormationCard(mCardInfoPool);
			if (card.InitFromSrl(srl))
			{
				Vector3 position = new Vector3(
					CardPosition.x - card.Size.x/2.0f,
					CardPosition.y + card.Size.y/2.0f,
					CardPosition.z
					);
				card.mCardSpriteObj.transform.parent = mFormationBgObj.transform;
				card.mCardSpriteObj.transform.localPosition = position;
				card.mCardSprite.SetLocal();

				CardPosition.x -= card.Size.x + GetScreenScale(3f);

				mCards.Add(card);
			}
		}
	}

	/// <summary>
	/// Clears the previous digits first so repeated updates don't stack. The four stats start at
	/// 58, 165, 256 and 345 design units from the left, all 6 down from the top.
	/// </summary>
	protected void SetTxtAll(uint nOverAll)
	{
		CleanUpTxt(mAllTxt);

		float sizeX = GetScreenScale(58f);
		float sizeY = GetScreenScale(6f);
		string strSText = nOverAll.ToString(); 
		 
		MGUIElements.MFontDisplay ret = new MGUIElements.MFontDisplay();
		MGUIManager.Instance.GetImageFont("ss", strSText, GetScreenScale(1.0f), ref ret); 

		InitNumberList(sizeX, sizeY, mAllTxt, ret);
	}

	protected void SetTxtHP(uint nHP)
	{
		CleanUpTxt(mHPTxt);

		float sizeX = GetScreenScale(165f);
		float sizeY = GetScreenScale(6f);
		string strSText = nHP.ToString(); 

		MGUIElements.MFontDisplay ret = new MGUIElements.MFontDisplay();
		MGUIManager.Instance.GetImageFont("ss", strSText, GetScreenScale(1.0f), ref ret); 

		InitNumberList(sizeX, sizeY, mHPTxt, ret);
	}

	protected void SetTxtAtk(uint nAtk)
	{
		CleanUpTxt(mAtkTxt);

		float sizeX = GetScreenScale(256f);
		float sizeY = GetScreenScale(6f);
		string strSText = nAtk.ToString(); 

		MGUIElements.MFontDisplay ret = new MGUIElements.MFontDisplay();
		MGUIManager.Instance.GetImageFont("ss", strSText, GetScreenScale(1.0f), ref ret); 

		InitNumberList(sizeX, sizeY, mAtkTxt, ret);
	}

	protected void SetTxtDef(uint nDef)
	{
		CleanUpTxt(mDefTxt);

		float sizeX = GetScreenScale(345f);
		float sizeY = GetScreenScale(6f);
		string strSText = nDef.ToString(); 

		MGUIElements.MFontDisplay ret = new MGUIElements.MFontDisplay();
		MGUIManager.Instance.GetImageFont("ss", strSText, GetScreenScale(1.0f), ref ret); 

		InitNumberList(sizeX, sizeY, mDefTxt, ret);
	}

	/// <summary>
	/// Refreshes all four numbers. Both overloads read the same four fields from different sources.
	/// </summary>
	public void SetBattleStatics(MGameDefines.CardFormationOverall overall)
	{
		SetTxtAll(overall.Overall);
		SetTxtHP(overall.HP);
		SetTxtAtk(overall.Atk);
		SetTxtDef(overall.Def);
	}

	public void SetBattleStatics(EnemyInfo overall)
	{
		SetTxtAll(overall.Overall);
		SetTxtHP(overall.HP);
		SetTxtAtk(overall.Atk);
		SetTxtDef(overall.Def);
	}


	/// <summary>
	/// Animation names carry the card's position 0 to 4. The loop stops after the fifth card, so
	/// any cards beyond that get no move-in animation.
	/// </summary>
	public void PlayMoveInRight()
	{
		int c = 0;

		foreach(CardBattleFormationCard card in mCards)
		{
			card.mCardSprite.PlaySpriteAnim(string.Format("scardmoveinright{0}", c));
			c++;

			if (c > 4)
			{
				break;
			}
		}
	}


	public void PlayMoveInLeft()
	{
		int c = 0;

		foreach(CardBattleFormationCard card in mCards)
		{
			card.mCardSprite.PlaySpriteAnim(string.Format("scardmoveinleft{0}", c));
			c++;

			if (c > 4)
			{
				break;
			}
		}
	}


	/// <summary>
	/// An index at or past the card count does nothing and leaves mScaledCardidx unchanged.
	/// </summary>
	public void PlayScaleUpAnim(uint cardidx)
	{
		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (nIdx == cardidx)
			{
				mCards[nIdx].mCardSprite.PlaySpriteAnim("scardscaleup");
				mScaledCardidx = (int)cardidx;
				break;
			}
		}
	}


	public void PlayScaleUpAnim(long cardsrl)
	{
		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (mCards[nIdx].mCardSrl == cardsrl)
			{
				mCards[nIdx].mCardSprite.PlaySpriteAnim("scardscaleup");
				mScaledCardidx = nIdx;
				break;
			}
		}
	}



 
	/// <summary>
	/// Raises the card that comes right after cardidx. For example, cardidx 1 raises mCards[2].
	/// Nothing happens if cardidx is the last card or is out of range.
	/// </summary>
	public void PlayUnionCardAnim(uint cardidx)
	{
		bool found = false;
		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (found)
			{
				mCards[nIdx].mCardSprite.PlaySpriteAnim("scardscaleup");
				mUnionCardidx = nIdx;
				break;
			}

			if (nIdx == cardidx)
			{
				found = true;
			}
		}
	}


	/// <summary>
	/// Same as the index overload, but starts from the first card whose serial matches.
	/// </summary>
	public void PlayUnionCardAnim(long cardsrl)
	{
		bool found = false;
		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (found)
			{
				mCards[nIdx].mCardSprite.PlaySpriteAnim("scardscaleup");
				mUnionCardidx = nIdx;
				break;
			}

			if (mCards[nIdx].mCardSrl == cardsrl)
			{
				found = true;
			}
		}
	}




	/// <summary>
	/// Reverses both remembered highlights and resets them to -1, so a second call does nothing.
	/// </summary>
	protected void ScaleDownCard()
	{
		if (mScaledCardidx>=0 && mScaledCardidx<mCards.Count)
		{
			mCards[mScaledCardidx].mCardSprite.PlaySpriteAnim("scardscaledown");
			mScaledCardidx = -1;
		}
		if (mUnionCardidx>=0 && mUnionCardidx<mCards.Count)
		{
			mCards[mUnionCardidx].mCardSprite.PlaySpriteAnim("scardscaledown");
			mUnionCardidx = -1;
		}
	}


	public void ClearUnionCard()
	{
		if (mUnionCardidx>=0 && mUnionCardidx<mCards.Count)
		{
			mCards[mUnionCardidx].mCardSprite.PlaySpriteAnim("scardscaledown");
			mUnionCardidx = -1;
		}
	}


	/// <summary>
	/// Scales highlighted cards back down before the label is shown.
	/// </summary>
	public void SetDeadCard(uint cardidx)
	{
		ScaleDownCard();

		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (nIdx == cardidx)
			{
				mCards[nIdx].SetDead();
				break;
			}
		}
	}

	public void SetDeadCard(long cardsrl)
	{
		ScaleDownCard();

		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (mCards[nIdx].mCardSrl == cardsrl)
			{
				mCards[nIdx].SetDead();
				break;
			}
		}
	}



	public void SetWinCard(uint cardidx)
	{
		ScaleDownCard();

		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (nIdx == cardidx)
			{
				mCards[nIdx].SetWin();
				break;
			}
		}
	}

	public void SetWinCard(long cardsrl)
	{
		ScaleDownCard();

		for (int nIdx=0; nIdx<mCards.Count; nIdx++)
		{
			if (mCards[nIdx].mCardSrl == cardsrl)
			{
				mCards[nIdx].SetWin();
				break;
			}
		}
	}



	/// <summary>
	/// Hides every card's label and also reverses any highlight.
	/// </summary>
	public void ClearDeadCard()
	{
		ScaleDownCard();

		foreach(CardBattleFormationCard card in mCards)
		{
			card.ClearDead();
		}
	}


	//depth
	public void FlipDepth()
	{
		// Negates the background's world z and each card's and digit's local z. A second call
		// undoes the first.
		if (mFormationBgObj==null)
		{
			return;
		}

		Vector3 bgpos = mFormationBgObj.transform.position;
		bgpos.z = -bgpos.z;
		mFormationBgObj.transform.position = bgpos;

		foreach(CardBattleFormationCard card in mCards)
		{
			card.FlipDepth();
		}

		foreach(MGUIElements.SpriteGroup group in mAllTxt)
		{
			group.FlipDepth();
		}
		foreach(MGUIElements.SpriteGroup group in mHPTxt)
		{
			group.FlipDepth();
		}
		foreach(MGUIElements.SpriteGroup group in mAtkTxt)
		{
			group.FlipDepth();
		}
		foreach(MGUIElements.SpriteGroup group in mDefTxt)
		{
			group.FlipDepth();
		}

		mbDepthFliped = true;
	}

	/// <summary>
	/// Only flips back when FlipDepth has run. FlipDepth sets the flag again, so it is cleared
	/// after the call.
	/// </summary>
	public void RestoreDepth()
	{
		if (mbDepthFliped)
		{
			FlipDepth();
			mbDepthFliped = false;
		}
	}

}
