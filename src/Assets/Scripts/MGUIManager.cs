/*
 * Central UI resource registry kept as one shared instance. It parses XML texture-atlas and
 * bitmap-font descriptors from Resources into lookup tables of named image elements and
 * per-character glyphs, loads textures lazily on first request, and hands out MImageDisplay and
 * MFontDisplay objects built from them. Loading is staged: RegisterRes queues atlas entries and
 * XML loader delegates, LoadOnce runs one queued step per call, and IsLoaded and LoadPercent
 * report progress from the shared mIdxLoaded counter. Window textures are reference counted
 * through GetWindowRes and ReturnRes, and PurgeImgRes drops those no longer referenced. It also
 * maps card and rating values to atlas group/element names, lays out colour-tagged wrapped text,
 * and keeps a list of floating damage texts that OnDraw draws and retires.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MGameDefines;
using UnityEngine;
using MGUIElements;

public partial class MGUIManager
{
	/// <summary>
	/// Signature of the parameterless XML loaders queued in mLoadResList and invoked one at a time
	/// by LoadOnce.
	/// </summary>
	delegate void LoadResXml();
	/// <summary>
	/// Created once by the static constructor; every caller reaches the same object through
	/// Instance.
	/// </summary>
	private static MGUIManager _instance;
	/// <summary>
	/// Number of queued load steps LoadOnce has already run. Values below mLoadImgResParmList.Count
	/// index atlas entries, and the rest, shifted by that count, index mLoadResList.
	/// </summary>
	private int mIdxLoaded = 0;
	private List<LoadResXml> mLoadResList = new List<LoadResXml>();
	/// <summary>
	/// Atlas path/group pairs queued by RegisterRes; LoadOnce runs all of these before any entry of
	/// mLoadResList.
	/// </summary>
	private List<ImageResParam> mLoadImgResParmList = new List<ImageResParam>();
	/// <summary>
	/// Group/element pairs for item icons. GUI_ItemIcon is one of the atlas groups RegisterRes
	/// queues, so these names resolve through GetWindowRes once loading is done.
	/// </summary>
	public string msGMoneyItemGroup = "GUI_ItemIcon";
	public string msGMoneyItemElement = "item_gmoney";
	public string msCashItemGroup = "GUI_ItemIcon";
	public string msCashItemElement = "item_cash";
	public string msExpItemGroup = "GUI_ItemIcon";
	public string msExpItemElement = "item_exp";
    /// <summary>
    /// Window textures keyed by texture path, each with a reference count that GetWindowRes raises,
    /// ReturnRes lowers and PurgeImgRes checks.
    /// </summary>
    private Dictionary<string, ImageResUnit> mDictImageGroupTex = new Dictionary<string, ImageResUnit>();
    /// <summary>
    /// Image-font textures keyed by path; filled by GetImageFont and not reference counted.
    /// </summary>
    private Dictionary<string, Texture2D> mDictFontGroupTex = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Image-font glyph groups keyed by colour suffix, each mapping a one-character name to its
	/// atlas element.
	/// </summary>
	private Dictionary<string, MImageGroup> mDictImageFont = new Dictionary<string, MImageGroup>();
    /// <summary>
    /// Parsed atlases keyed by group name; these hold only coordinates and the texture path, while
    /// the texture itself lives in mDictImageGroupTex.
    /// </summary>
    private Dictionary<string, MImageGroup> mDictWindowRes = new Dictionary<string, MImageGroup>();
    /// <summary>
    /// Active floating texts, added by the Append methods and removed by OnDraw once IsAlive turns
    /// false.
    /// </summary>
    private List<MGUIElements.DamgeDisplay> mListDamgeDisplay = new List<DamgeDisplay>();
    private Dictionary<string, GUISkin> mDictSkin = new Dictionary<string, GUISkin>();
    /// <summary>
    /// True-type page textures keyed by page id and loaded on first use by GetTrueTypeString; the
    /// path table below is filled at load time from the font's page list.
    /// </summary>
    private Dictionary<UInt16, Texture2D> mDictTrueTypeTexCache = new Dictionary<UInt16, Texture2D>();
    private Dictionary<UInt16, string> mDictTrueTypeTexPath = new Dictionary<UInt16, string>();
	/// <summary>
	/// Glyphs keyed by UTF-16 code unit, as read from the char id attribute.
	/// </summary>
	private Dictionary<UInt16, MTrueTypeElement> mDictTrueTypeFont = new Dictionary<UInt16, MTrueTypeElement>();
    /// <summary>
    /// Same three-table layout as the true-type font, filled by LoadSkillFont and read by
    /// GetSkillFontString.
    /// </summary>
    private Dictionary<UInt16, Texture2D> mDictSkillFontTexCache = new Dictionary<UInt16, Texture2D>();
    private Dictionary<UInt16, string> mDictSkillFontTexPath = new Dictionary<UInt16, string>();
	private Dictionary<UInt16, MTrueTypeElement> mDictSkillFont = new Dictionary<UInt16, MTrueTypeElement>();
	
	private MGUIManager() : base( ) { }
	/// <summary>
	/// Runs once when the type is first used, so Instance is never null.
	/// </summary>
	static MGUIManager()
	{
		_instance = new MGUIManager();
	}
	public static MGUIManager Instance
	{
		get{ return _instance; }
	}

    /// <summary>
    /// Large-card border lookup. None yields empty strings, and Black, Silver and Gold pick the
    /// lcard_br_* elements of Card_CardUI01. A value that matches no case leaves both refs as they
    /// came in.
    /// </summary>
    public void GetLCardBorder(MECardBorder borderType, ref string sGroup, ref string sElement) 
	{
		switch (borderType)
		{
        case MECardBorder.ECardBorder_None:
            {
				sGroup = string.Empty;
				sElement = string.Empty;
            }
            break;
        case MECardBorder.ECardBorder_Black:
            {
				sGroup = "Card_CardUI01";
				sElement = "lcard_br_black";
            }
            break;
        case MECardBorder.ECardBorder_Silver:
            {
				sGroup = "Card_CardUI01";
				sElement = "lcard_br_silver";
            }
            break;
        case MECardBorder.ECardBorder_Gold:
            {
				sGroup = "Card_CardUI01";
				sElement = "lcard_br_gold";
            }
            break;
		}
    }

    /// <summary>
    /// Large-card element icon. Gold through Earth map in order to element_1..element_5 in
    /// Card_CardUI01, and None maps to empty strings. An unmatched value leaves the refs unchanged.
    /// </summary>
    public void GetLCardElement(MECardElement eleType, ref string sGroup, ref string sElement)
    {
        switch (eleType)
        {
            case MECardElement.ECardElement_None:
                {
                    sGroup = string.Empty;
                    sElement = string.Empty;
                }
                break;
            case MECardElement.ECardElement_Gold :
                {
					sGroup = "Card_CardUI01";
					sElement = "element_1";
                }
                break;
            case MECardElement.ECardElement_Wood:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_2";
                }
                break;
            case MECardElement.ECardElement_Water:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_3";
                }
                break;
            case MECardElement.ECardElement_Fire:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_4";
                }
                break;
            case MECardElement.ECardElement_Earth:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_5";
                }
                break;
        }
    }

    /// <summary>
    /// Small-card counterpart of GetLCardBorder, using the scard_br_* elements; unmatched values
    /// likewise leave the refs unchanged.
    /// </summary>
    public void GetSCardBorder(MECardBorder borderType, ref string sGroup, ref string sElement)
    {
        switch (borderType)
        {
            case MECardBorder.ECardBorder_None:
                {
                    sGroup = string.Empty;
                    sElement = string.Empty;
                }
                break;
            case MECardBorder.ECardBorder_Black:
                {
					sGroup = "Card_CardUI01";
					sElement = "scard_br_black";
                }
                break;
            case MECardBorder.ECardBorder_Silver:
                {
					sGroup = "Card_CardUI01";
					sElement = "scard_br_silver";
                }
                break;
            case MECardBorder.ECardBorder_Gold:
                {
					sGroup = "Card_CardUI01";
					sElement = "scard_br_gold";
                }
                break;
        }
    }

    /// <summary>
    /// Small-card counterpart of GetLCardElement, using element_s1..element_s5.
    /// </summary>
    public void GetSCardElement(MECardElement eleType, ref string sGroup, ref string sElement)
    {
        switch (eleType)
        {
            case MECardElement.ECardElement_None:
                {
                    sGroup = string.Empty;
                    sElement = string.Empty;
                }
                break;
            case MECardElement.ECardElement_Gold:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_s1";
                }
                break;
            case MECardElement.ECardElement_Wood:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_s2";
                }
                break;
            case MECardElement.ECardElement_Water:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_s3";
                }
                break;
            case MECardElement.ECardElement_Fire:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_s4";
                }
                break;
            case MECardElement.ECardElement_Earth:
                {
					sGroup = "Card_CardUI01";
					sElement = "element_s5";
                }
                break;
        }
    }

    /// <summary>
    /// Maps rating 1..8 to GUI_MainMenu elements from rating_splus down to rating_c, two values per
    /// letter with the plus form first; for example, 3 gives rating_aplus. Unlike the card lookups
    /// this has a default, so 0 or anything above 8 clears both refs.
    /// </summary>
    public void GetSeasonRating(uint nRating, ref string sGroup, ref string sElement)
    {
        switch (nRating)
        {
            case 1:
                {
					sGroup = "GUI_MainMenu";
					sElement = "rating_splus";
                }
                break;
            case 2:
                {
					sGroup = "GUI_MainMenu";
					sElement = "rating_s";
                }
                break;
            case 3:
                {
					sGroup = "GUI_MainMenu";
					sElement = "rating_aplus";
                }
                break;
            case 4:
                {
					sGroup = "GUI_MainMenu";
					sElement = "rating_a";
                }
                break;
            case 5:
                {
					sGroup = "GUI_MainMenu";
					sElement = "rating_bplus";
                }
                break;
            case 6:
                {
					sGroup = "GUI_MainMenu";
					sElement = "rating_b";
                }
                break;
            case 7:
                {
					sGroup = "GUI_MainMenu";
					sElement = "rating_cplus";
                }
                break;
            case 8:
                {
					sGroup = "GUI_MainMenu";
					sElement = "rating_c";
                }
                break;
            default:
                {
					sGroup = string.Empty;
					sElement = string.Empty;
                }
                break;
        }
    }

	/// <summary>
	/// Returns a fresh empty group for an unknown name instead of null. That group is not stored,
	/// so later lookups still miss.
	/// </summary>
	public MGUIElements.MImageGroup GetImageGroup(string sGroup)
	{
		if(mDictWindowRes.ContainsKey(sGroup))
		{
			return mDictWindowRes[sGroup];
		}
		return new MImageGroup();
	}

    /// <summary>
    /// Fills imageGroup from one TextureAtlas node. The imagePath extension is stripped and UIRes/
    /// is prefixed so Resources.Load can find it (a.png becomes UIRes/a). Each sprite then becomes
    /// an element keyed by its n attribute, and a repeated name makes Dictionary.Add throw.
    /// </summary>
    private void ParseImageGroups(XmlNode imageGroupNode, ref MImageGroup imageGroup)
    {
		string texPath = imageGroupNode.Attributes["imagePath"].Value;
		texPath = texPath.Substring(0, texPath.IndexOf('.'));
		texPath = "UIRes/"+texPath;
		imageGroup.sTexPath = texPath;
		float imageWidth = (float)XmlConvert.ToDouble(imageGroupNode.Attributes["width"].Value);
        XmlNodeList spriteNodes = imageGroupNode.SelectNodes("sprite");
        foreach (XmlNode sNode in spriteNodes)
        {
			MImageElement imgEle=new MImageElement();
			imgEle.Name=sNode.Attributes["n"].Value;
			// Each sprite rectangle is shrunk by one pixel on every side: x and y move in by 1,
			// while width and height lose 2.
			float x = (float)XmlConvert.ToDouble(sNode.Attributes["x"].Value)+1;
			float y = (float)XmlConvert.ToDouble(sNode.Attributes["y"].Value)+1;
			float width = (float)XmlConvert.ToDouble(sNode.Attributes["w"].Value)-2;
			float height = (float)XmlConvert.ToDouble(sNode.Attributes["h"].Value)-2;
			// Clamped so a sprite narrower than 2 pixels gets zero width rather than a negative
			// one; height is not clamped here.
			if(width<0)
				width=0;
			// Converts to normalised texture coordinates with a bottom-left origin by flipping y,
			// dividing every term, vertical ones included, by the width attribute. Example with
			// width 512 and sprite x=10,y=20,w=34,h=18: the inset gives 11,21,32,16, so the result
			// is Rect(11/512, 475/512, 32/512, 16/512).
			imgEle.texCoords = new Rect(x/imageWidth,(imageWidth-y-height)/imageWidth,width/imageWidth,height/imageWidth);	
			// Pixel size keeps the inset size in pixels; displays multiply it by a scale to get
			// on-screen size.
			imgEle.pixelSize.x=width;
			imgEle.pixelSize.y=height;		
			imageGroup.mDictElements.Add(imgEle.Name,imgEle);
		}
    }

    /// <summary>
    /// Loads the image-font atlas. Sprite names take the form char_colour: text before the first
    /// underscore is the glyph and text after it is the colour group, so 5_red files glyph 5 under
    /// group red. Every colour group points at the same atlas texture.
    /// </summary>
    private void LoadImageFont()
    {
        TextAsset textXml = Resources.Load("UIRes/GUI_ImageFont01") as TextAsset;
        XmlDocument docXML = new XmlDocument();
        docXML.LoadXml(textXml.text);
        XmlNode mainNode = docXML.SelectSingleNode("TextureAtlas");
		string texPath = mainNode.Attributes["imagePath"].Value;
		texPath = texPath.Substring(0, texPath.IndexOf('.'));
		texPath = "UIRes/"+texPath;
        float imageWidth = (float)XmlConvert.ToDouble(mainNode.Attributes["width"].Value);
        XmlNodeList spriteNodes = mainNode.SelectNodes("sprite");
        foreach (XmlNode sNode in spriteNodes)
        {
			string eleName = sNode.Attributes["n"].Value;
			// IndexOf finds the first underscore, so a colour name may itself contain underscores
			// but the glyph part cannot.
			int idx = eleName.IndexOf('_');
			string colorName = eleName.Substring(idx+1);
			string charName = eleName.Substring(0,idx);			
			MImageElement imgEle=new MImageElement();
			imgEle.Name=charName;
            float x = (float)XmlConvert.ToDouble(sNode.Attributes["x"].Value) + 1;
            float y = (float)XmlConvert.ToDouble(sNode.Attributes["y"].Value) + 1;
            float width = (float)XmlConvert.ToDouble(sNode.Attributes["w"].Value) - 2;
            float height = (float)XmlConvert.ToDouble(sNode.Attributes["h"].Value) - 2;
            imgEle.texCoords = new Rect(x / imageWidth, (imageWidth - y - height) / imageWidth, width / imageWidth, height / imageWidth);
			imgEle.pixelSize.x=width;
			imgEle.pixelSize.y=height; 
			// A group is created on the first sprite of a colour and reused by later ones; a
			// repeated glyph within one colour makes Add throw.
			if(!mDictImageFont.ContainsKey(colorName))
			{
				mDictImageFont.Add(colorName,new MImageGroup());	
				mDictImageFont[colorName].sTexPath = texPath;
			}
			mDictImageFont[colorName].mDictElements.Add(imgEle.Name,imgEle);
		}
    }

    /// <summary>
    /// Builds a single-line run of image-font glyphs. For an unknown fontName, display is left
    /// exactly as passed; otherwise it is replaced by a new MFontDisplay. Characters with no glyph
    /// in that colour group are skipped, and if the texture failed to load every character is
    /// skipped. Width is the sum of scaled glyph widths and height is the tallest; glyphs 10x12 and
    /// 8x14 at scale 2 give width 36 and height 28.
    /// </summary>
    public void GetImageFont(string fontName, string textDisplay, float scale, ref MFontDisplay display)
    {
		if (mDictImageFont.ContainsKey(fontName))
		{
			display = new MFontDisplay();
			string fontTexPath = mDictImageFont[fontName].sTexPath;
            // The texture is loaded once per path and cached. A failed load is only logged and not
            // cached, so later calls try again.
            if (!mDictFontGroupTex.ContainsKey(fontTexPath))
            {
                Texture2D cTex = Resources.Load(fontTexPath) as Texture2D;
                if (cTex != null)
                {
                    mDictFontGroupTex.Add(fontTexPath, cTex);
                }
                else
                {
                    Debug.LogError("Can't Find texture: " + fontTexPath);
                }
            }
			for ( int i=0; i<textDisplay.Length; i++ )
			{
				// Each UTF-16 character becomes a one-character string, the key form LoadImageFont
				// stored glyphs under.
				string charName = new string(textDisplay[i],1);
				if(mDictFontGroupTex.ContainsKey(fontTexPath) && mDictImageFont[fontName].mDictElements.ContainsKey(charName))
				{
					MImageDisplay iDisplay=new MImageDisplay(mDictFontGroupTex[fontTexPath],mDictImageFont[fontName].mDictElements[charName].texCoords,mDictImageFont[fontName].mDictElements[charName].pixelSize*scale);
					display.listElement.Add(iDisplay);
					display.width += iDisplay.pixelSize.x;
					if (iDisplay.pixelSize.y > display.height)
					{
						display.height = iDisplay.pixelSize.y;
					}
				}
			}
		}
    }

    /// <summary>
    /// Loads the GUI_GameMain01 atlas under the same group name; it runs as a queued XML step after
    /// all atlas entries.
    /// </summary>
    private void LoadGameMain()
    {
		TextAsset textXml = Resources.Load("UIRes/GUI_GameMain01") as TextAsset;
		XmlDocument docXML = new XmlDocument();
		docXML.LoadXml(textXml.text);
		XmlNode mainNode = docXML.SelectSingleNode("TextureAtlas");
		MImageGroup imageGroup = new MImageGroup();
        string groupName = "GUI_GameMain01";
        ParseImageGroups(mainNode, ref imageGroup);
		mDictWindowRes.Add(groupName,imageGroup);
    }

    /// <summary>
    /// One atlas step of LoadOnce: parses resPath and registers the result under resGroup. A group
    /// name already present makes Dictionary.Add throw.
    /// </summary>
    private void LoadImageResource(string resPath, string resGroup)
    {
        TextAsset textXml = Resources.Load(resPath) as TextAsset;
        XmlDocument docXML = new XmlDocument();
        docXML.LoadXml(textXml.text);
        XmlNode mainNode = docXML.SelectSingleNode("TextureAtlas");
        MImageGroup imageGroup = new MImageGroup();
        string groupName = resGroup;
        ParseImageGroups(mainNode, ref imageGroup);
        mDictWindowRes.Add(groupName, imageGroup);
    }

    /// <summary>
    /// Returns a display for one atlas element, loading the group's texture on first request. Every
    /// successful call adds one to that texture's reference count, which the caller gives back
    /// through ReturnRes. A missing group, element or texture logs an error and returns null
    /// without counting.
    /// </summary>
    public MImageDisplay GetWindowRes(string groupName, string elementName)
	{
		if(mDictWindowRes.ContainsKey(groupName))
		{
			if (mDictWindowRes[groupName].mDictElements.ContainsKey(elementName))
			{
				string texPath = mDictWindowRes[groupName].sTexPath;
                if(!mDictImageGroupTex.ContainsKey(texPath))
                {
                    Texture2D cTex = Resources.Load(texPath) as Texture2D;
                    if (cTex != null)
                    {
						ImageResUnit mi = new ImageResUnit();
						mi.msKey = texPath;
						mi.mTexRes = cTex;
                        mDictImageGroupTex.Add(texPath, mi);
                    }
                    else
                    {
                        Debug.LogError("Can't Find texture: " + texPath);
                        return null;
                    }
                }
				// Counted even when the texture was already cached, so N calls need N ReturnRes
				// calls before PurgeImgRes may drop it.
				mDictImageGroupTex[texPath].mRefCount++;
                // The texture path is handed to the display as its key, the same value
                // ReturnRes(string) expects.
                MImageDisplay newImage = new MImageDisplay(texPath, mDictImageGroupTex[texPath].mTexRes, mDictWindowRes[groupName].mDictElements[elementName].texCoords, mDictWindowRes[groupName].mDictElements[elementName].pixelSize);
				return newImage;											
			}
			else
			{
				Debug.LogError("Can't Find ImageElement: "+groupName+","+elementName);					
			}
		}
		else
		{
			Debug.LogError("Can't Find ImageGroup: "+groupName);	
		}
		return null;
    }
	
	/// <summary>
	/// Releases one reference taken by GetWindowRes. groupName is indexed directly, so it must be a
	/// loaded group or a KeyNotFoundException is thrown; an unknown element or an uncached texture
	/// does nothing.
	/// </summary>
	public void ReturnRes(string groupName, string elementName)
	{
		if(mDictWindowRes[groupName].mDictElements.ContainsKey(elementName))
        {
            string texPath = mDictWindowRes[groupName].sTexPath;
            // The count never goes below zero; extra returns are ignored.
            if (mDictImageGroupTex.ContainsKey(texPath) && mDictImageGroupTex[texPath].mRefCount > 0)
            {
                mDictImageGroupTex[texPath].mRefCount--;
            }
		}
	}
	
	/// <summary>
	/// Releases one reference by texture-path key, for callers that hold the key rather than the
	/// group and element names.
	/// </summary>
	public void ReturnRes(string sResKey)
	{
		if(mDictImageGroupTex.ContainsKey(sResKey) && mDictImageGroupTex[sResKey].mRefCount>0)
		{
			mDictImageGroupTex[sResKey].mRefCount--;
		}
	}
	
	public bool HasWindowRes(string groupName, string elementName)
	{
		if(mDictWindowRes.ContainsKey(groupName) && mDictWindowRes[groupName].mDictElements.ContainsKey(elementName))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Queues a red floating number at a world position. WorldToScreenPoint measures y from the
	/// bottom and GUI drawing from the top, so y is flipped; with Screen.height 480, screen y 100
	/// becomes GUI y 380. This needs a camera tagged MainCamera, since Camera.main is null
	/// otherwise.
	/// </summary>
	public void AppendRedDamage(Vector3 pos,float fDamage)
	{
		Vector3 vStart=Camera.main.WorldToScreenPoint(pos);
		vStart.y=Screen.height-vStart.y;
		vStart.z=0;
		
		MGUIElements.DamgeDisplay dmgDisp=new MGUIElements.DamgeDisplay("red",vStart,fDamage);
		mListDamgeDisplay.Add(dmgDisp);
	}
	
	/// <summary>
	/// Same as AppendRedDamage, with the gray style.
	/// </summary>
	public void AppendGrayDamage(Vector3 pos,float fDamage)
	{
		Vector3 vStart=Camera.main.WorldToScreenPoint(pos);
		vStart.y=Screen.height-vStart.y;
		vStart.z=0;
		
		MGUIElements.DamgeDisplay dmgDisp=new MGUIElements.DamgeDisplay("gray",vStart,fDamage);
		mListDamgeDisplay.Add(dmgDisp);
	}
	
	/// <summary>
	/// Queues a text effect with pos passed on as given, without the world-to-screen conversion the
	/// damage methods apply.
	/// </summary>
	public void AppendUIEffect(Vector3 pos, string txt)
	{
		MGUIElements.DamgeDisplay uiDisp = new MGUIElements.DamgeDisplay("red", pos, txt, 3f);
		mListDamgeDisplay.Add(uiDisp);
	}

	/// <summary>
	/// Uses another DamgeDisplay constructor overload; pos is again passed on unconverted.
	/// </summary>
	public void AppendEneryEffect(Vector3 pos, string txt)
	{
		MGUIElements.DamgeDisplay uiDisp = new MGUIElements.DamgeDisplay("red", pos, -30f, txt);
		mListDamgeDisplay.Add(uiDisp);
	}
	
	/// <summary>
	/// Registers the one skin that GetSkin falls back to.
	/// </summary>
	private void LoadSkin()
	{
		GUISkin mySkin=Resources.Load("MyGUISkin") as GUISkin;
		mDictSkin.Add("MyGUISkin",mySkin);
	}
	
	/// <summary>
	/// Unknown names get MyGUISkin; before LoadSkin has run, that fallback lookup throws
	/// KeyNotFoundException.
	/// </summary>
	public GUISkin GetSkin(string skinName)
	{
		if(mDictSkin.ContainsKey(skinName))
		{
			return mDictSkin[skinName];
		}
		return mDictSkin["MyGUISkin"];//默认皮肤
	}
	
	/// <summary>
	/// Parses the true-type font descriptor. Page elements give texture paths, with the extension
	/// stripped and Font/ prefixed, keyed by page id. Each char element becomes a glyph keyed by
	/// its id, using the same one-pixel inset and width-normalised, y-flipped coordinates as
	/// ParseImageGroups. Only scaleW is read from the common element.
	/// </summary>
	private void LoadTruTypeFont()
	{
		TextAsset textXml=Resources.Load("Font/MSYH18") as TextAsset;
		XmlDocument docXML = new XmlDocument();
		docXML.LoadXml(textXml.text);
		XmlNode fontNode = docXML.SelectSingleNode("font");
		
		XmlNode comNode = fontNode.SelectSingleNode("common");
		float imageWidth = (float)XmlConvert.ToDouble(comNode.Attributes["scaleW"].Value);
		
		XmlNode pageNode = fontNode.SelectSingleNode("pages");
		XmlNodeList pageList = pageNode.SelectNodes("page");
		foreach (XmlNode pageInfo in pageList)
		{
			UInt16 pageid = XmlConvert.ToUInt16(pageInfo.Attributes["id"].Value);
			string texname=pageInfo.Attributes["file"].Value;
			texname=texname.Substring(0,texname.IndexOf('.'));
			texname="Font/"+texname;
			mDictTrueTypeTexPath.Add(pageid,texname);
		}
		
		XmlNode charNode = fontNode.SelectSingleNode("chars");
        XmlNodeList charNodes = charNode.SelectNodes("char");
        foreach (XmlNode cn in charNodes)
        {
			MTrueTypeElement chrEle=new MTrueTypeElement();
			chrEle.charId=XmlConvert.ToUInt16(cn.Attributes["id"].Value);
			chrEle.textureId=XmlConvert.ToUInt16(cn.Attributes["page"].Value);
			float xPos = (float)XmlConvert.ToDouble(cn.Attributes["x"].Value) +1;
            float yPos = (float)XmlConvert.ToDouble(cn.Attributes["y"].Value) +1;
            float width = (float)XmlConvert.ToDouble(cn.Attributes["width"].Value) -2;
            float height = (float)XmlConvert.ToDouble(cn.Attributes["height"].Value) -2;
            chrEle.texCoords = new Rect(xPos / imageWidth, (imageWidth - yPos - height) / imageWidth, width / imageWidth, height / imageWidth);
			chrEle.pixelSize.x=width;
			chrEle.pixelSize.y=height;
			mDictTrueTypeFont.Add(chrEle.charId,chrEle);
		}	
	}
	
	/// <summary>
	/// True only if every UTF-16 code unit has a glyph; an empty string returns true.
	/// </summary>
	public bool HasFont(string text)
	{
		foreach(char ch in text)
		{
			UInt16 unitCode=ch;
			if(!mDictTrueTypeFont.ContainsKey(unitCode))
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Accepts ten letters, each in either case, and nothing else.
	/// </summary>
	private bool IsTagColor(char c)
	{
		switch(c)
		{
		case 'R':case 'r':
		case 'G':case 'g':
		case 'B':case 'b':
		case 'H':case 'h':
		case 'S':case 's':
        case 'M': case 'm':
        case 'P': case 'p':
		case 'O':case 'o':
		case 'Y':case 'y':
		case 'A':case 'a':
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Lays text out as lines of true-type glyphs, wrapping when a glyph would push a line past
	/// maxLen and breaking on newline. fontArea is cleared first; its width ends as the widest line
	/// and its height as the sum of line heights. When GetTagColor accepts the text between two
	/// percent marks, both marks and the first character after the opening one are hidden, and the
	/// rest up to the closing mark gets tagColor: for a%Rbc%d the name is Rbc, R is hidden, bc is
	/// coloured, and a and d keep the default.
	/// </summary>
	public void GetTrueTypeString(string text, float scale, ref MFontArea fontArea, float maxLen)
	{
		fontArea.CleanUp();
		
		MFontDisplay fontDsp = new MFontDisplay();
		Color tagColor = Color.white;
		
		int tagPos = -1;
		int tagEnd = -1;
		
		for ( int i=0; i<text.Length; i++ )
		{
			char cDisp = text[i];
			UInt16 unitCode=cDisp;
			
			// A newline closes the current line even when it is empty, and adds one extra pixel of
			// spacing that wrapping below does not.
			if(cDisp=='\n')
			{
				fontArea.textLines.Add(fontDsp);
				if(fontDsp.width>fontArea.width)
				{
					fontArea.width = fontDsp.width;
				}
				fontArea.height += (fontDsp.height+1);
				fontDsp = new MFontDisplay();
				continue;
			}
			
			//文本颜色标记 开始
			if(cDisp=='%' && tagPos<0)//开始标记
			{
				// A percent sign opens a tag only when none is open, and tagEnd is the next
				// percent sign. With no later one, IndexOf returns -1, which is below tagPos, so
				// the tag is dropped and this character is treated as ordinary text.
				tagPos=i;
				tagEnd=text.IndexOf('%',i+1);
				if(tagEnd<tagPos)
				{
					tagPos=-1;
					tagEnd=-1;
				}
				else
				{
					// The name runs from just after the opening mark to just before the closing
					// one, tagEnd-tagPos-1 characters. A rejected name resets the tag, so the
					// percent sign is drawn like other text.
					string colorName=text.Substring(i+1, tagEnd-tagPos-1);
					if(!GetTagColor(colorName,ref tagColor))
					{
						tagPos=-1;
						tagEnd=-1;
					}
				}
			}
			
			// Outside a tag both markers are -1, so none of these three checks can match: i is
			// never -1, and i<tagEnd fails.
			if(i==tagPos)//起始标记字符不显示
			{
				continue;
			}
			if(i==tagEnd && tagEnd>tagPos)//结束标记字符不显示
			{
				tagPos=-1;
				tagEnd=-1;
				continue;
			}
			// Only the single character right after the opening mark is hidden; everything between
			// it and the closing mark is drawn.
			if(i==(tagPos+1) && i<tagEnd)//标记字符不显示
			{
				continue;
			}
			//文本颜色标记 结束
			
			if(mDictTrueTypeFont.ContainsKey(unitCode))
			{
				UInt16 texID=mDictTrueTypeFont[unitCode].textureId;
				// Page textures load on first use and stay in the cache for later calls.
				if(!mDictTrueTypeTexCache.ContainsKey(texID) && mDictTrueTypeTexPath.ContainsKey(texID))
				{
					string texName=mDictTrueTypeTexPath[texID];
					Texture2D cTex = Resources.Load(texName) as Texture2D;
					mDictTrueTypeTexCache.Add(texID,cTex);
				}
				MImageDisplay iDisplay=new MImageDisplay(mDictTrueTypeTexCache[texID],mDictTrueTypeFont[unitCode].texCoords,mDictTrueTypeFont[unitCode].pixelSize*scale);
				// True only inside an open tag, covering the coloured run between the hidden tag
				// character and the closing mark.
				if(i>tagPos && i<tagEnd)
				{//文本颜色设置
					iDisplay.txtColor=tagColor;
				}
				// Wrapping works per glyph, not per word: the current line is closed before adding
				// the glyph that would exceed maxLen. With maxLen 100, line width 90 and glyph
				// width 12, a new line starts holding that glyph.
				if((fontDsp.width+iDisplay.pixelSize.x)>maxLen)
				{
					fontArea.textLines.Add(fontDsp);
					if(fontDsp.width>fontArea.width)
					{
						fontArea.width = fontDsp.width;
					}
					fontArea.height += (fontDsp.height);
					fontDsp = new MFontDisplay();
				}
				fontDsp.listElement.Add(iDisplay);
				fontDsp.width += iDisplay.pixelSize.x;
				if (iDisplay.pixelSize.y > fontDsp.height)
				{
					fontDsp.height = iDisplay.pixelSize.y;
				}
			}
			else
			{
				// Characters without a glyph are only logged and take no space.
				MonoBehaviour.print("missing font: " + unitCode);
			}
		}
		// The last line is added only if it holds glyphs, so text ending in a newline adds no
		// trailing empty line.
		if(fontDsp.listElement.Count>0)
		{
			fontArea.textLines.Add(fontDsp);
			if(fontDsp.width>fontArea.width)
			{
				fontArea.width = fontDsp.width;
			}
			fontArea.height += (fontDsp.height);			
		}
	}
	
	/// <summary>
	/// Same descriptor layout and parsing as LoadTruTypeFont, read from Font/skillfont into the
	/// skill-font tables.
	/// </summary>
	private void LoadSkillFont()
	{
		TextAsset textXml=Resources.Load("Font/skillfont") as TextAsset;
		XmlDocument docXML = new XmlDocument();
		docXML.LoadXml(textXml.text);
		XmlNode fontNode = docXML.SelectSingleNode("font");
		
		XmlNode comNode = fontNode.SelectSingleNode("common");
		float imageWidth = (float)XmlConvert.ToDouble(comNode.Attributes["scaleW"].Value);
		
		XmlNode pageNode = fontNode.SelectSingleNode("pages");
		XmlNodeList pageList = pageNode.SelectNodes("page");
		foreach (XmlNode pageInfo in pageList)
		{
			UInt16 pageid = XmlConvert.ToUInt16(pageInfo.Attributes["id"].Value);
			string texname=pageInfo.Attributes["file"].Value;
			texname=texname.Substring(0,texname.IndexOf('.'));
			texname="Font/"+texname;
			mDictSkillFontTexPath.Add(pageid,texname);
		}
		
		XmlNode charNode = fontNode.SelectSingleNode("chars");
        XmlNodeList charNodes = charNode.SelectNodes("char");
        foreach (XmlNode cn in charNodes)
        {
			MTrueTypeElement chrEle=new MTrueTypeElement();
			chrEle.charId=XmlConvert.ToUInt16(cn.Attributes["id"].Value);
			chrEle.textureId=XmlConvert.ToUInt16(cn.Attributes["page"].Value);
			float xPos = (float)XmlConvert.ToDouble(cn.Attributes["x"].Value) +1;
            float yPos = (float)XmlConvert.ToDouble(cn.Attributes["y"].Value) +1;
            float width = (float)XmlConvert.ToDouble(cn.Attributes["width"].Value) -2;
            float height = (float)XmlConvert.ToDouble(cn.Attributes["height"].Value) -2;
            chrEle.texCoords = new Rect(xPos / imageWidth, (imageWidth - yPos - height) / imageWidth, width / imageWidth, height / imageWidth);
			chrEle.pixelSize.x=width;
			chrEle.pixelSize.y=height;
			mDictSkillFont.Add(chrEle.charId,chrEle);
		}	
	}
	
	/// <summary>
	/// Appends glyphs to fontdisplay without clearing it, so repeated calls extend one run. No
	/// wrapping, tags or newlines are handled; width grows by each scaled glyph and height becomes
	/// the tallest.
	/// </summary>
	public void GetSkillFontString(string text, float scale, ref MFontDisplay fontdisplay)
	{
		foreach(char cDisp in text)
		{
			UInt16 unitCode=cDisp;
			if(mDictSkillFont.ContainsKey(unitCode))
			{
				UInt16 texID=mDictSkillFont[unitCode].textureId;
				if(!mDictSkillFontTexCache.ContainsKey(texID) && mDictSkillFontTexPath.ContainsKey(texID))
				{
					string texName=mDictSkillFontTexPath[texID];
					Texture2D cTex = Resources.Load(texName) as Texture2D;
					mDictSkillFontTexCache.Add(texID,cTex);
				}
				MImageDisplay iDisplay=new MImageDisplay(mDictSkillFontTexCache[texID],mDictSkillFont[unitCode].texCoords,mDictSkillFont[unitCode].pixelSize*scale);
				fontdisplay.listElement.Add(iDisplay);
				fontdisplay.width += iDisplay.pixelSize.x;
				if (iDisplay.pixelSize.y > fontdisplay.height)
				{
					fontdisplay.height = iDisplay.pixelSize.y;
				}
			}
			else
			{
				MonoBehaviour.print("missing skill font: " + unitCode);
			}
		}
	}
	
	/// <summary>
	/// Before RegisterRes both lists are empty, so this is already true.
	/// </summary>
	public bool IsLoaded
	{
		get
		{
			return ( mIdxLoaded >= (mLoadResList.Count + mLoadImgResParmList.Count) );
		}
	}

    /// <summary>
    /// Fraction of queued steps done, or 1 when nothing is queued. With the 84 steps RegisterRes
    /// queues (79 atlases and 5 XML loaders), 42 completed steps give 0.5.
    /// </summary>
    public float LoadPercent
    {
        get
        {
			float fTotal = mLoadResList.Count + mLoadImgResParmList.Count;
			if ( fTotal <= 0.0f )
				return 1.0f;
            return ( mIdxLoaded / fTotal );
        }
    }
	
	/// <summary>
	/// Queues every load step and returns their count. Once at least one step has run and all are
	/// done, it returns the count without queueing again; any other call appends the whole set once
	/// more.
	/// </summary>
	public int RegisterRes()
	{
		if(mIdxLoaded>0 && IsLoaded)
		{
			return (mLoadResList.Count+mLoadImgResParmList.Count);
		}
		mLoadResList.Add(new LoadResXml(LoadSkin));
		mLoadResList.Add(new LoadResXml(LoadImageFont));
		mLoadResList.Add(new LoadResXml(LoadGameMain));
		mLoadResList.Add(new LoadResXml(LoadTruTypeFont));
		mLoadResList.Add(new LoadResXml(LoadSkillFont));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero01", "Card_Hero01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero02", "Card_Hero02"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero03", "Card_Hero03"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero04", "Card_Hero04"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero05", "Card_Hero05"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero06", "Card_Hero06"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero07", "Card_Hero07"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero08", "Card_Hero08"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero09", "Card_Hero09"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero10", "Card_Hero10"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero11", "Card_Hero11"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero12", "Card_Hero12"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero13", "Card_Hero13"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero14", "Card_Hero14"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero15", "Card_Hero15"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero16", "Card_Hero16"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero17", "Card_Hero17"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero18", "Card_Hero18"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero19", "Card_Hero19"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero20", "Card_Hero20"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero21", "Card_Hero21"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero22", "Card_Hero22"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero23", "Card_Hero23"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero24", "Card_Hero24"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero25", "Card_Hero25"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero26", "Card_Hero26"));
		mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Hero27", "Card_Hero27"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon01", "Card_Icon01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon02", "Card_Icon02"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon03", "Card_Icon03"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon04", "Card_Icon04"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon05", "Card_Icon05"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon06", "Card_Icon06"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon07", "Card_Icon07"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon08", "Card_Icon08"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Icon09", "Card_Icon09"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_CardUI01", "Card_CardUI01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Background", "Card_Background"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_CardBattle", "GUI_CardBattle"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Npc01", "Card_Npc01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_ItemIcon", "GUI_ItemIcon"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_ItemIcon_G", "GUI_ItemIcon_G"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_MainMenu", "GUI_MainMenu"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_MainMenu_New", "GUI_MainMenu_New"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_MainMenu01", "GUI_MainMenu01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_MainMenu02", "GUI_MainMenu02"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_MainMenu03", "GUI_MainMenu03"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_MainMenu04", "GUI_MainMenu04"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_MainMenu05", "GUI_MainMenu05"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_QuestMap", "GUI_QuestMap"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_ActionMap", "GUI_ActionMap"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/GUI_MainBanner", "GUI_MainBanner"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG01", "DungeonBG01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG02", "DungeonBG02"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG03", "DungeonBG03"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG04", "DungeonBG04"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG05", "DungeonBG05"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG06", "DungeonBG06"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG07", "DungeonBG07"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG08", "DungeonBG08"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG09", "DungeonBG09"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG10", "DungeonBG10"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG11", "DungeonBG11"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG12", "DungeonBG12"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG13", "DungeonBG13"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG14", "DungeonBG14"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG15", "DungeonBG15"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG16", "DungeonBG16"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG17", "DungeonBG17"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG18", "DungeonBG18"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG19", "DungeonBG19"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG20", "DungeonBG20"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/DungeonBG21", "DungeonBG21"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Bbg01", "Card_Bbg01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Bbg02", "Card_Bbg02"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/Card_Sbg01", "Card_Sbg01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/WinCardAnim01", "WinCardAnim01"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/WinCardAnim02", "WinCardAnim02"));
        mLoadImgResParmList.Add(new ImageResParam("UIRes/WinCardAnim03", "WinCardAnim03"));
		return (mLoadResList.Count+mLoadImgResParmList.Count);
	}
	/// <summary>
	/// Runs exactly one queued step per call, so a caller can spread loading over frames while
	/// polling LoadPercent. Atlas entries run first by index, then the XML loaders in the order
	/// RegisterRes added them. Once mIdxLoaded reaches the total, calls do nothing.
	/// </summary>
	public void LoadOnce()
	{
		if(mIdxLoaded<mLoadImgResParmList.Count)
		{
			LoadImageResource(mLoadImgResParmList[mIdxLoaded].resPath,mLoadImgResParmList[mIdxLoaded].resGroup);
			mIdxLoaded++;
		}
		else
		{
			// Shifts past the atlas entries: with 79 atlases, mIdxLoaded 80 runs mLoadResList[1],
			// which is LoadImageFont.
			int nIdx=mIdxLoaded-mLoadImgResParmList.Count;
			if(nIdx<mLoadResList.Count)
			{
				mLoadResList[nIdx]();
				mIdxLoaded++;			
			}
		}
	}
	
	/// <summary>
	/// Drops the cached window and image-font textures, along with their reference counts, whatever
	/// references are still outstanding. Parsed atlases and fonts stay, so the next GetWindowRes or
	/// GetImageFont reloads the texture from Resources.
	/// </summary>
	public void UnloadRes()
	{
        mDictFontGroupTex.Clear();
        mDictImageGroupTex.Clear();
	}
	
	/// <summary>
	/// Draws each active display. Removing from a List inside foreach would make the next MoveNext
	/// throw, so the loop stops after removing the first expired display. Displays after it are not
	/// drawn in that call, and at most one is retired per call.
	/// </summary>
	public void OnDraw( )
	{
		foreach(MGUIElements.DamgeDisplay damge in mListDamgeDisplay)
		{
			damge.OnDraw( );
			if(!damge.IsAlive())
			{
				mListDamgeDisplay.Remove(damge);
				break;
			}
		}
	}
	
	/// <summary>
	/// Removes every cached window texture whose count is zero or less and reports whether any were
	/// removed. Keys are collected first because removing while enumerating Keys would throw. A
	/// removed texture is reloaded by the next GetWindowRes for its group.
	/// </summary>
	public bool PurgeImgRes()
	{
        List<string> lRemoves = new List<string>();
        foreach (string key in mDictImageGroupTex.Keys)
		{
			if(mDictImageGroupTex[key].mRefCount<=0)
			{//没有被引用的纹理资源图片，资源释放
				lRemoves.Add(key);
			}
		}
		foreach(string key in lRemoves)
		{
			mDictImageGroupTex.Remove(key);
		}
		if(lRemoves.Count>0)
		{
			return true;
		}
		return false;
	}
}
