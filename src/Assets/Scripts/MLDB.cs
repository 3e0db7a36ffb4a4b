/*
 * Holds the game's static design tables, read from XML text assets under Resources/LDB, in one
 * eagerly created instance reached through Instance. RegisterRes queues nineteen loader methods in
 * a fixed list, and each LoadOnce call runs the next one and advances mIdxLoaded, so IsLoaded and
 * LoadPercent can report progress between calls. Each loader parses one XML asset with XmlDocument
 * and fills its own tables, keyed by an ID, level, name or flag taken from the data. The query
 * methods then read those tables: most hand back a ref result with a found flag or return a
 * fallback value, and the level, health and honor lookups walk keys upward from 1 to find the
 * bracket an amount falls in. A query run before its loader has run sees an empty table and
 * returns its miss value.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton: the private constructor and the static _instance mean every caller shares one set of
/// tables, filled through RegisterRes and LoadOnce.
/// </summary>
public class MLDB
{
    /// <summary>
    /// Platform API choices; mPlatform holds the selected one.
    /// </summary>
    public enum EPlatformAPI
    {
        EPlatformAPI_None,
        EPlatformAPI_360SDK,
        EPlatformAPI_UCSDK,
        EPlatformAPI_MYSDK,
    }
    /// <summary>
    /// Built when the class is first used, so Instance needs no lazy check and never returns null;
    /// the tables below start empty until their loaders run.
    /// </summary>
    private static MLDB _instance = new MLDB();
    private MLDB() { }
    // how many file loaded
    private int mIdxLoaded = 0;
    /// <summary>
    /// Team level table keyed by Lv. GetAccountLevel and GetMaxHealth walk it from key 1 upward and
    /// stop at the first missing key, so levels must be contiguous from 1 and ExpAll must rise with
    /// Lv.
    /// </summary>
    private Dictionary<UInt32, MGameDefines.TeamProperty> mDictTeamProperty = new Dictionary<uint, MGameDefines.TeamProperty>();
    /// <summary>
    /// Starts at 999 and LoadTeamProperty only ever raises it, so after loading it holds the larger
    /// of 999 and the highest Lv in the file; a table topping out at level 60 leaves it at 999.
    /// </summary>
    private UInt32 mMaxLv = 999;
    private Dictionary<string, string> mDictStringTable = new Dictionary<string, string>();
    private Dictionary<Int32, string> mDictSound = new Dictionary<int, string>();
    private Dictionary<string, MGameDefines.SpriteAnimSequence> mDictSpriteAnim = new Dictionary<string, MGameDefines.SpriteAnimSequence>();
    private Dictionary<UInt32, MGameDefines.CardBase> mDictCardBases = new Dictionary<uint, MGameDefines.CardBase>();
    private Dictionary<UInt32, MGameDefines.ItemNode> mDictItemNode = new Dictionary<uint, MGameDefines.ItemNode>();
    private Dictionary<UInt32, MGameDefines.TalkNode> mDictTalkNode = new Dictionary<UInt32, MGameDefines.TalkNode>();
    private Dictionary<UInt32, MGameDefines.ItemData> mDictItemData = new Dictionary<uint, MGameDefines.ItemData>();
    private Dictionary<UInt32, MGameDefines.CardPersonality> mDictCardPersonality = new Dictionary<uint, MGameDefines.CardPersonality>();
    private Dictionary<UInt32, MGameDefines.CardSkill> mDictCardSkill = new Dictionary<uint, MGameDefines.CardSkill>();
    private Dictionary<UInt32, MGameDefines.CardBuff> mDictCardBuff = new Dictionary<uint, MGameDefines.CardBuff>();
    /// <summary>
    /// Nested table: growth type, then level, then that level's cumulative ExpAll and Modifier.
    /// GetCardLv, GetCardExp and GetCardExpGap all index it by the same growth type number.
    /// </summary>
    private Dictionary<UInt32, Dictionary<UInt32, MGameDefines.CardGrowth>> mDictCardGrowth = new Dictionary<uint, Dictionary<uint, MGameDefines.CardGrowth>>();
    /// <summary>
    /// Filled field by field by LoadCardBaseRule; GetCardMaxLv reads its rank limits from here.
    /// </summary>
    public MGameDefines.CardBaseRule mCardBaseRule;
    /// <summary>
    /// Rank number 1 to 5 mapped to the max card level, a dictionary copy of the Rank1MaxLv to
    /// Rank5MaxLv fields of mCardBaseRule.
    /// </summary>
    public Dictionary<UInt32, UInt32> mDictMaxLvLimit = new Dictionary<UInt32, UInt32>();
    /// <summary>
    /// Keys 1 to 4 mirror UpgradeCost1 through UpgradeCost4 of mCardBaseRule.
    /// </summary>
    public Dictionary<UInt32, UInt32> mDictUpgradeCost = new Dictionary<UInt32, UInt32>();
    /// <summary>
    /// Honor ranks keyed by HonorID; GetHonorID walks keys from 1 and treats the first missing key
    /// as the end of the table.
    /// </summary>
    private Dictionary<UInt32, MGameDefines.HonorRank> mDictHonorRank = new Dictionary<uint, MGameDefines.HonorRank>();
    public Dictionary<UInt32, MGameDefines.InviteReward> mDictInviteReward = new Dictionary<UInt32, MGameDefines.InviteReward>();
    private Dictionary<UInt32, MGameDefines.TimeBasedItem> mDictTimeBasedItem = new Dictionary<uint, MGameDefines.TimeBasedItem>();
    public Dictionary<UInt32, MGameDefines.ActionMap> mDictActionMaps = new Dictionary<uint, MGameDefines.ActionMap>();
    /// <summary>
    /// Map props and NPC props come from the same file but live in separate dictionaries, so a map
    /// and an NPC may share an ID.
    /// </summary>
    public Dictionary<UInt32, MGameDefines.MWinCardMapProp> mDictMWinCardMapProp = new Dictionary<uint, MGameDefines.MWinCardMapProp>();
    public Dictionary<UInt32, MGameDefines.MWinCardNpcProp> mDictMWinCardNpcProp = new Dictionary<uint, MGameDefines.MWinCardNpcProp>();
    public Dictionary<UInt32, MGameDefines.MWinCardGestureGroup> mDictWinCardGestureGroup = new Dictionary<uint, MGameDefines.MWinCardGestureGroup>();
    /// <summary>
    /// Public and assignable by callers; starts as EPlatformAPI_UCSDK.
    /// </summary>
    public EPlatformAPI mPlatform = EPlatformAPI.EPlatformAPI_UCSDK;

    // get level of the amount of experience
    public UInt32 GetAccountLevel(UInt32 expAll)
    {
        // Scans brackets from ExpAll of Lv up to, but not including, ExpAll of Lv+1, starting at
        // level 1, and returns the first bracket holding expAll. With ExpAll 0, 100, 250 for
        // levels 1 to 3, expAll 120 returns 2 on the second pass; expAll 300 fits no bracket, the
        // loop ends because level 4 is absent, and 3 comes back. Any expAll that fits no bracket
        // yields the last level before the first gap, and an empty table yields 1.
        UInt32 Lv = 1;
        while (mDictTeamProperty.ContainsKey(Lv + 1))
        {
            // Only the first pass can fail this check, when key 1 is absent but key 2 exists;
            // every later Lv was already confirmed present as Lv+1 by the loop condition.
            if (mDictTeamProperty.ContainsKey(Lv))
            {
                if (expAll >= mDictTeamProperty[Lv].ExpAll)
                {
                    if (expAll < mDictTeamProperty[Lv + 1].ExpAll)
                    {
                        return Lv;
                    }
                }
            }
            Lv++;
        }
        return Lv;
    }

    // get max health of expAll
    public UInt32 GetMaxHealth(UInt32 expAll)
    {
        // Same bracket scan as GetAccountLevel, but returns the Health of the bracket's lower
        // level instead of the level number.
        for (UInt32 Lv = 1; mDictTeamProperty.ContainsKey(Lv + 1); Lv++)
        {
            if (mDictTeamProperty.ContainsKey(Lv))
            {
                if (expAll >= mDictTeamProperty[Lv].ExpAll)
                {
                    if (expAll < mDictTeamProperty[Lv + 1].ExpAll)
                    {
                        return mDictTeamProperty[Lv].Health;
                    }
                }
            }
        }
        // Reached when no bracket matched, such as expAll at or past the top threshold. With
        // ExpAll 0, 100, 250 for levels 1 to 3, expAll 300 gives topLv 3 and, since 300 >= 250,
        // level 3's Health. An empty table gives topLv 1, which is absent, so 0 is returned.
        UInt32 topLv = GetAccountLevel(expAll);
        // The ExpAll test keeps an expAll that sits below the top level's threshold, yet matched
        // no bracket, from taking that level's Health; such input returns 0.
        if (mDictTeamProperty.ContainsKey(topLv) && expAll >= mDictTeamProperty[topLv].ExpAll)
        {
            return mDictTeamProperty[topLv].Health;
        }
        return 0;
    }

    // get public info
    public bool GetTeamProperty(UInt32 Lv, ref MGameDefines.TeamProperty data)
    {
        // On a miss data keeps whatever the caller passed in, so callers must check the returned
        // flag.
        if (mDictTeamProperty.ContainsKey(Lv))
        {
            data = mDictTeamProperty[Lv];
            return true;
        }

        return false;
    }

    // get string from id
    public string GetString(string sId)
    {
        // Missing ids give an empty string rather than throwing; a null sId throws
        // ArgumentNullException from ContainsKey. GetElementName and GetBABaseName read their
        // display names through here.
        if (mDictStringTable.ContainsKey(sId))
        {
            return mDictStringTable[sId];
        }

        return string.Empty;
    }

    // get sound from id
    public string GetSound(Int32 Id)
    {
        // Maps a sound id to the path stored by LoadSoundIndex; unknown ids give an empty string.
        if (mDictSound.ContainsKey(Id))
        {
            return mDictSound[Id];
        }

        return string.Empty;
    }

    // get sprite animtion sequeneces
    public bool GetSpriteAnim(string seqName, ref MGameDefines.SpriteAnimSequence seq)
    {
        // Keyed by each sequence's name attribute; seq is untouched on a miss.
        if (mDictSpriteAnim.ContainsKey(seqName))
        {
            seq = mDictSpriteAnim[seqName];
            return true;
        }

        return false;
    }

    // get cardbase from id
    public MGameDefines.CardBase GetCardBase(UInt32 Id)
    {
        // Unlike most lookups here this returns null on a miss, so callers must null-check the
        // result.
        if (mDictCardBases.ContainsKey(Id))
        {
            return mDictCardBases[Id];
        }

        return null;
    }

    // get overall rate of card by star and border
    public float GetCardOverallRate(UInt32 nCardStar, MGameDefines.MECardBorder Border)
    {
        // Fixed table: black borders give 0.5, 0.7, 1.0, 1.3 and 1.5 for one to five stars, a
        // four-star silver gives 1.4 and a five-star gold 1.7. Every other pairing, such as a
        // four-star gold or a zero star count, falls through to 1.0.
        if (nCardStar == 1 && Border == MGameDefines.MECardBorder.ECardBorder_Black)
            return 0.5f;
        if (nCardStar == 2 && Border == MGameDefines.MECardBorder.ECardBorder_Black)
            return 0.7f;
        if (nCardStar == 3 && Border == MGameDefines.MECardBorder.ECardBorder_Black)
            return 1.0f;
        if (nCardStar == 4 && Border == MGameDefines.MECardBorder.ECardBorder_Black)
            return 1.3f;
        if (nCardStar == 5 && Border == MGameDefines.MECardBorder.ECardBorder_Black)
            return 1.5f;

        if (nCardStar == 4 && Border == MGameDefines.MECardBorder.ECardBorder_Silver)
            return 1.4f;
        if (nCardStar == 5 && Border == MGameDefines.MECardBorder.ECardBorder_Gold)
            return 1.7f;

        return 1.0f;
    }

    // get itemnode from id
    public bool GetItemNode(UInt32 Id, ref MGameDefines.ItemNode itemnode)
    {
        // Item nodes are keyed by NodeID from LoadItemNodes; itemnode is untouched on a miss.
        if (mDictItemNode.ContainsKey(Id))
        {
            itemnode = mDictItemNode[Id];
            return true;
        }

        return false;
    }

    // parse special character
    string ParseString(string v)
    {
        // Turns each two-character backslash-n sequence in XML text into a real newline, so one
        // attribute can hold several lines; A\nB as written in the file becomes two lines. Only
        // talk text passes through here.
        string ret = v.Replace("\\n", "\n");
        return ret;
    }

    // get talknode from id
    public bool GetTalkNode(UInt32 Id, ref MGameDefines.TalkNode talk)
    {
        // Returns the whole node, whose lines are keyed by OrderID; talk is untouched on a miss.
        if (mDictTalkNode.ContainsKey(Id))
        {
            talk = mDictTalkNode[Id];
            return true;
        }

        return false;
    }

    // check whether this node exists
    public bool HasTalkNode(UInt32 Id)
    {
        if (mDictTalkNode.ContainsKey(Id))
        {
            return true;
        }
        return false;
    }
    // set all content of battlgin.talknode
    public void SetTalkNodeContent(UInt32 Id, string sTalk)
    {
        if (mDictTalkNode.ContainsKey(Id))
        {
            UInt32 userId = 1;
            while (mDictTalkNode[Id].Content.ContainsKey(userId))
            {
                // The entry is read, changed and stored back so the new text lands in the
                // dictionary even if TalkContent is a value type.
                MGameDefines.TalkContent content = mDictTalkNode[Id].Content[userId];
                content.Talk = sTalk;
                mDictTalkNode[Id].Content[userId] = content;
                userId++;
                // Stops once userId passes the entry count, so the walk never probes more keys
                // than the node holds.
                if (userId > mDictTalkNode[Id].Content.Count)
                    break;
            }
        }
    }

    // get itemdata from id
    public bool GetItemData(UInt32 Id, ref MGameDefines.ItemData item)
    {
        // Item data keyed by ItemID; on a miss item keeps the caller's value.
        if (mDictItemData.ContainsKey(Id))
        {
            item = mDictItemData[Id];
            return true;
        }

        return false;
    }

    // get itemname from itemid
    public string GetItemName(UInt32 itemid)
    {
        // Unknown item ids give an empty name.
        if (mDictItemData.ContainsKey(itemid))
            return mDictItemData[itemid].Name;
        return string.Empty;
    }

    // get personality info
    public bool GetCardPersonality(UInt32 type, ref MGameDefines.CardPersonality personality)
    {
        // Keyed by the personality Type number; personality is untouched on a miss.
        if (mDictCardPersonality.ContainsKey(type))
        {
            personality = mDictCardPersonality[type];
            return true;
        }
        return false;
    }

    // get card skill
    public MGameDefines.CardSkill GetCardSkill(UInt32 skillId)
    {
        // A miss returns a freshly built default skill instead of null, so callers get an object
        // whose fields hold their default values.
        if (mDictCardSkill.ContainsKey(skillId))
        {
            return mDictCardSkill[skillId];
        }

        return new MGameDefines.CardSkill();
    }

    // get card buff
    public bool GetCardBuff(UInt32 buffId, ref MGameDefines.CardBuff buff)
    {
        // Keyed by BuffID; buff is untouched on a miss.
        if (mDictCardBuff.ContainsKey(buffId))
        {
            buff = mDictCardBuff[buffId];
            return true;
        }
        return false;
    }

    // get card level
    public UInt32 GetCardLv(UInt32 growthType, UInt32 expAll)
    {
        // Same bracket scan as GetAccountLevel over one growth type's table. With ExpAll 0, 50,
        // 120 for levels 1 to 3, expAll 70 gives 2 and expAll 500 gives 3. An unknown growthType
        // returns 1 without scanning.
        UInt32 Lv = 1;
        if (mDictCardGrowth.ContainsKey(growthType))
        {
            while (mDictCardGrowth[growthType].ContainsKey(Lv + 1))
            {
                if (mDictCardGrowth[growthType].ContainsKey(Lv))
                {
                    if (expAll >= mDictCardGrowth[growthType][Lv].ExpAll)
                    {
                        if (expAll < mDictCardGrowth[growthType][Lv + 1].ExpAll)
                        {
                            return Lv;
                        }
                    }
                }
                Lv++;
            }
        }
        return Lv;
    }

    // get card exp
    public UInt32 GetCardExp(UInt32 growthType, UInt32 Lv)
    {
        // Cumulative experience for reaching Lv; 0 when the type or the level is absent, which is
        // also the value of a level whose ExpAll is 0.
        if (mDictCardGrowth.ContainsKey(growthType))
        {
            if (mDictCardGrowth[growthType].ContainsKey(Lv))
            {
                return mDictCardGrowth[growthType][Lv].ExpAll;
            }
        }
        return 0;
    }

    // the exp gap of lv
    public void GetCardExpGap(UInt32 growthType, UInt32 expAll, ref UInt32 start, ref UInt32 end)
    {
        // Writes the ExpAll bounds of the level bracket holding expAll. With ExpAll 0, 50, 120 for
        // levels 1 to 3, expAll 70 sets start to 50 and end to 120.
        UInt32 Lv = 1;
        if (mDictCardGrowth.ContainsKey(growthType))
        {
            while (mDictCardGrowth[growthType].ContainsKey(Lv + 1))
            {
                if (mDictCardGrowth[growthType].ContainsKey(Lv))
                {
                    // start and end are overwritten on every pass, so they describe the matched
                    // bracket only when the method returns from inside the loop.
                    start = mDictCardGrowth[growthType][Lv].ExpAll;
                    end = mDictCardGrowth[growthType][Lv + 1].ExpAll;
                    if (expAll >= start && expAll < end)
                    {
                        return;
                    }
                }
                Lv++;
            }
        }
        // No bracket matched, as with expAll at or past the top threshold or an unknown growth
        // type, so both bounds are reset to 0.
        start = 0;
        end = 0;
    }

    // get element name
    public string GetElementName(MGameDefines.MECardElement element)
    {
        // Element names come from the string table, so they stay empty until LoadStringTable has
        // run; enum values outside the six cases also give an empty string.
        switch (element)
        {
            case MGameDefines.MECardElement.ECardElement_None: return GetString("CardElement_None");
            case MGameDefines.MECardElement.ECardElement_Gold: return GetString("CardElement_Gold");
            case MGameDefines.MECardElement.ECardElement_Wood: return GetString("CardElement_Wood");
            case MGameDefines.MECardElement.ECardElement_Water: return GetString("CardElement_Water");
            case MGameDefines.MECardElement.ECardElement_Fire: return GetString("CardElement_Fire");
            case MGameDefines.MECardElement.ECardElement_Earth: return GetString("CardElement_Earth");
            default: return string.Empty;
        }
    }

    // get A Factor of attack
    public float GetElementAfactor(MGameDefines.MECardElement AtkEle, MGameDefines.MECardElement DefEle)
    {
        // Attack multiplier for one element striking another. An attacker with no element gets
        // 0.85 whatever the defender is.
        if (AtkEle == MGameDefines.MECardElement.ECardElement_None)
        {
            return 0.85f;
        }

        // Pairs by defender: Wood on Gold and Gold on Wood get 1.15; against Water, Fire gets 0.85
        // and Earth 1.15; against Fire, Earth gets 0.85 and Water 1.15; against Earth, Water gets
        // 0.85 and Fire 1.15. So Fire hitting Earth gives 1.15 and Earth hitting Fire gives 0.85.
        switch (DefEle)
        {
            case MGameDefines.MECardElement.ECardElement_Gold:
                if (AtkEle == MGameDefines.MECardElement.ECardElement_Wood)
                    return 1.15f;
                break;
            case MGameDefines.MECardElement.ECardElement_Wood:
                if (AtkEle == MGameDefines.MECardElement.ECardElement_Gold)
                    return 1.15f;
                break;
            case MGameDefines.MECardElement.ECardElement_Water:
                if (AtkEle == MGameDefines.MECardElement.ECardElement_Fire)
                    return 0.85f;
                if (AtkEle == MGameDefines.MECardElement.ECardElement_Earth)
                    return 1.15f;
                break;
            case MGameDefines.MECardElement.ECardElement_Fire:
                if (AtkEle == MGameDefines.MECardElement.ECardElement_Earth)
                    return 0.85f;
                if (AtkEle == MGameDefines.MECardElement.ECardElement_Water)
                    return 1.15f;
                break;
            case MGameDefines.MECardElement.ECardElement_Earth:
                if (AtkEle == MGameDefines.MECardElement.ECardElement_Water)
                    return 0.85f;
                if (AtkEle == MGameDefines.MECardElement.ECardElement_Fire)
                    return 1.15f;
                break;
            // A defender with no element, or any value outside the five listed, takes 1.15 from
            // any attacker that has an element.
            default:
                return 1.15f;
        }

        // Pairs not listed above, such as Gold on Water or an element striking its own kind, are
        // neutral at 1.0.
        return 1.0f;
    }

    // get max level of card star
    public UInt32 GetCardMaxLv(UInt32 nCardStar)
    {
        // Reads the rank limits that LoadCardBaseRule stored; before that loader runs they hold
        // whatever mCardBaseRule started with.
        if (nCardStar == 1)
            return mCardBaseRule.Rank1MaxLv;
        if (nCardStar == 2)
            return mCardBaseRule.Rank2MaxLv;
        if (nCardStar == 3)
            return mCardBaseRule.Rank3MaxLv;
        if (nCardStar == 4)
            return mCardBaseRule.Rank4MaxLv;
        if (nCardStar == 5)
            return mCardBaseRule.Rank5MaxLv;

        // Star counts outside 1 to 5, including 0, get the five-star limit.
        return mCardBaseRule.Rank5MaxLv;
    }

    // get honor id from honor point
    public UInt32 GetHonorID(UInt32 nHonorPoint)
    {
        // Walks honor IDs from 1 and stops at the first rank whose HonorPoint exceeds nHonorPoint,
        // or at the first missing ID. With thresholds 0, 100, 300 for IDs 1 to 3, 150 points
        // returns 3 and 500 points returns 4, an ID past the table. The walk relies on IDs being
        // contiguous from 1 and thresholds rising with ID.
        UInt32 result = 1;
        while (mDictHonorRank.ContainsKey(result))
        {
            if (nHonorPoint < mDictHonorRank[result].HonorPoint)
                break;
            result++;
        }
        return result;
    }

    // get max honor id
    public int GetMaxHonorID()
    {
        // Number of loaded ranks; it equals the highest ID only when IDs run from 1 with no gaps.
        return mDictHonorRank.Count;
    }

    // get xml honor name
    public string GetHonorName(UInt32 nHonorPoint)
    {
        // Uses the ID from GetHonorID as is; when that ID has no rank, such as one past the last,
        // the name comes back empty.
        UInt32 nHonorID = GetHonorID(nHonorPoint);
        if (mDictHonorRank.ContainsKey(nHonorID))
        {
            return mDictHonorRank[nHonorID].HonorName;
        }
        return string.Empty;
    }

    // get info of a time base item
    public bool GetTimeBasedItem(UInt32 itemid, ref MGameDefines.TimeBasedItem timeitem)
    {
        // Time-based items are a table separate from item data; timeitem is untouched on a miss.
        if (mDictTimeBasedItem.ContainsKey(itemid))
        {
            timeitem = mDictTimeBasedItem[itemid];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Base names for types 1 to 5 come from the string table; any other type gives an empty
    /// string.
    /// </summary>
    public string GetBABaseName(UInt32 BaseType)
    {
        switch (BaseType)
        {
            case 1: return GetString("BattleArrayBaseName_1");
            case 2: return GetString("BattleArrayBaseName_2");
            case 3: return GetString("BattleArrayBaseName_3");
            case 4: return GetString("BattleArrayBaseName_4");
            case 5: return GetString("BattleArrayBaseName_5");
            default: return string.Empty;
        }
    }

    // Get an instance of this class
    public static MLDB Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool IsLoaded
    {
        get
        {
            // True once every registered loader has run. Before RegisterRes the list is empty, so
            // this is already true and LoadPercent reports 1.
            return mIdxLoaded >= mLoaderList.Count;
        }
    }
    public float LoadPercent
    {
        get
        {
            // The float total makes the division fractional: with 19 loaders and 5 run, 5 / 19
            // gives about 0.26. The zero check keeps an empty list at 1 instead of dividing by
            // zero.
            float total = mLoaderList.Count;
            return total > 0 ? mIdxLoaded / total : 1.0f;
        }
    }
    public int RegisterRes()
    {
        // After a finished load, repeat calls only report the count and add nothing. A second call
        // before loading is done appends the loaders again, and rerunning a loader re-adds its
        // keys, which Dictionary.Add rejects with ArgumentException; so call this once, before the
        // first LoadOnce.
        if (mIdxLoaded > 0 && IsLoaded)
        {
            return mLoaderList.Count;
        }

        // No loader reads another loader's tables, so this order only decides which tables are
        // ready first during an incremental load; it also fixes the LoadPercent steps at nineteen.
        mLoaderList.Add(LoadTeamProperty);
        mLoaderList.Add(LoadSpriteAnim);
        mLoaderList.Add(LoadCardBases);
        mLoaderList.Add(LoadCardGrowths);
        mLoaderList.Add(LoadItemNodes);
        mLoaderList.Add(LoadTalkNodes);
        mLoaderList.Add(LoadItemDatas);
        mLoaderList.Add(LoadPersonalities);
        mLoaderList.Add(LoadCardSkills);
        mLoaderList.Add(LoadCardBuffs);
        mLoaderList.Add(LoadCardBaseRule);
        mLoaderList.Add(LoadHonorRanks);
        mLoaderList.Add(LoadInviteReward);
        mLoaderList.Add(LoadTimeBasedItem);
        mLoaderList.Add(LoadStringTable);
        mLoaderList.Add(LoadSoundIndex);
        mLoaderList.Add(LoadActionMaps);
        mLoaderList.Add(LoadWinCardProp);
        mLoaderList.Add(LoadWinCardGestureGroup);

        // The returned total is also the denominator LoadPercent divides by.
        return mLoaderList.Count;
    }
    public void LoadOnce()
    {
        // Runs at most one loader per call, so a caller can spread loading over several calls and
        // poll IsLoaded or LoadPercent; once all have run, further calls do nothing.
        if (mIdxLoaded < mLoaderList.Count)
        {
            mLoaderList[mIdxLoaded]();
            // The index advances only after the loader returns, so if a loader throws, the next
            // call runs that same loader again.
            mIdxLoaded++;
        }
    }

    /// <summary>
    /// Loader queue filled by RegisterRes; mIdxLoaded indexes the next entry to run.
    /// </summary>
    private List<LoadXml> mLoaderList = new List<LoadXml>();
    /// <summary>
    /// Signature every loader matches: no arguments and no result, with the parsed data written
    /// straight into fields.
    /// </summary>
    delegate void LoadXml();

    /// <summary>
    /// Each child of the teamProps root becomes one level row; every child, whatever its element
    /// name, must carry all six numeric attributes.
    /// </summary>
    private void LoadTeamProperty()
    {
        // read teamProps.xml
        TextAsset teamasset = (Resources.Load("LDB/teamProps") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        // Resources.Load returns null for a missing asset and the as-cast then leaves teamasset
        // null, so a missing asset throws here at .text; the same holds for every loader below.
        xmldoc.LoadXml(teamasset.text);
        XmlNode node = xmldoc.SelectSingleNode("teamProps");
        foreach (XmlNode child in node.ChildNodes)
        {
            MGameDefines.TeamProperty data = new MGameDefines.TeamProperty();
            // XmlConvert parses with fixed invariant rules, not the device culture, and throws on
            // text that is not an unsigned integer, such as a negative number or an empty value; a
            // missing attribute makes the indexer return null and .Value throws.
            data.Lv = XmlConvert.ToUInt32(child.Attributes["Lv"].Value);
            data.ExpAll = XmlConvert.ToUInt32(child.Attributes["ExpAll"].Value);
            data.Health = XmlConvert.ToUInt32(child.Attributes["Health"].Value);
            data.Leadership = XmlConvert.ToUInt32(child.Attributes["Leadership"].Value);
            data.Friend = XmlConvert.ToUInt32(child.Attributes["Friend"].Value);
            data.FriendFight = XmlConvert.ToUInt32(child.Attributes["FriendFight"].Value);
            // Raises mMaxLv only for levels above its starting 999.
            if (data.Lv > mMaxLv)
            {
                mMaxLv = data.Lv;
            }
            // Dictionary.Add throws on a repeated Lv, stopping the load with only the earlier rows
            // stored.
            mDictTeamProperty.Add(data.Lv, data);
        }
    }

    private void LoadStringTable()
    {
        // read StringTable.xml
        TextAsset strtableasset = (Resources.Load("LDB/StringTable") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(strtableasset.text);
        XmlNode node = xmldoc.SelectSingleNode("strings");
        // Only string elements under the strings root are read; ids must be unique, and values are
        // stored as written, without the newline handling that talk text gets.
        XmlNodeList fighters = node.SelectNodes("string");
        foreach (XmlNode fighter in fighters)
        {
            string id = fighter.Attributes["id"].Value;
            string value = fighter.Attributes["value"].Value;
            mDictStringTable.Add(id, value);
        }
    }

    private void LoadSoundIndex()
    {
        // read sounds.xml
        TextAsset asset = (Resources.Load("LDB/sounds") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(asset.text);
        XmlNode node = xmldoc.SelectSingleNode("sounds");
        XmlNodeList items = node.SelectNodes("sound");
        foreach (XmlNode item in items)
        {
            // Sound ids are signed, unlike the unsigned ids of the other tables, so negative ids
            // parse.
            Int32 id = XmlConvert.ToInt32(item.Attributes["id"].Value);
            string path = item.Attributes["path"].Value;
            mDictSound.Add(id, path);
        }
    }

    private void LoadSpriteAnim()
    {
        // read spriteanimations.xml
        TextAsset animasset = (Resources.Load("LDB/spriteanimations") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(animasset.text);
        // Each child of the animations root is one sequence keyed by name. Per keyframe, keyTime,
        // scalex and scaley are required, while the color, trans, effect, sound and sprite
        // children are optional and get neutral defaults when absent.
        XmlNode node = xmldoc.SelectSingleNode("animations");
        foreach (XmlNode child in node.ChildNodes)
        {
            MGameDefines.SpriteAnimSequence data = new MGameDefines.SpriteAnimSequence();
            data.name = child.Attributes["name"].Value;
            data.mTimeSpan = (float)XmlConvert.ToDouble(child.Attributes["timespan"].Value);
            XmlNodeList frames = child.SelectNodes("keyframe");
            foreach (XmlNode frame in frames)
            {
                MGameDefines.SpriteKeyFrame keyFrame = new MGameDefines.SpriteKeyFrame();
                keyFrame.keyTime = (float)XmlConvert.ToDouble(frame.Attributes["keyTime"].Value);
                keyFrame.scale.x = (float)XmlConvert.ToDouble(frame.Attributes["scalex"].Value);
                keyFrame.scale.y = (float)XmlConvert.ToDouble(frame.Attributes["scaley"].Value);
                // color
                XmlNode colorNode = frame.SelectSingleNode("color");
                // Without a color child the frame gets Color.white, all four channels at 1.
                if (colorNode != null)
                {
                    keyFrame.color.r = (float)XmlConvert.ToDouble(colorNode.Attributes["r"].Value);
                    keyFrame.color.g = (float)XmlConvert.ToDouble(colorNode.Attributes["g"].Value);
                    keyFrame.color.b = (float)XmlConvert.ToDouble(colorNode.Attributes["b"].Value);
                    keyFrame.color.a = (float)XmlConvert.ToDouble(colorNode.Attributes["a"].Value);
                }
                else
                {
                    keyFrame.color = Color.white;
                }

                // translate
                XmlNode transNode = frame.SelectSingleNode("trans");
                if (transNode != null)
                {
                    keyFrame.trans.x = (float)XmlConvert.ToDouble(transNode.Attributes["x"].Value);
                    keyFrame.trans.y = (float)XmlConvert.ToDouble(transNode.Attributes["y"].Value);
                    keyFrame.trans.z = (float)XmlConvert.ToDouble(transNode.Attributes["z"].Value);
                }
                else
                {
                    keyFrame.trans = Vector3.zero;
                }

                // effect
                XmlNode effectNode = frame.SelectSingleNode("effect");
                // An effect child needs path, x, y and z; life is its only optional attribute and
                // is set to 0 when absent.
                if (effectNode != null)
                {
                    keyFrame.effect = effectNode.Attributes["path"].Value;
                    keyFrame.effectOffset.x = (float)XmlConvert.ToDouble(effectNode.Attributes["x"].Value);
                    keyFrame.effectOffset.y = (float)XmlConvert.ToDouble(effectNode.Attributes["y"].Value);
                    keyFrame.effectOffset.z = (float)XmlConvert.ToDouble(effectNode.Attributes["z"].Value);

                    // GetNamedItem is tested first because the indexer gives null for a missing
                    // attribute and .Value would then throw.
                    if (effectNode.Attributes.GetNamedItem("life") != null)
                    {
                        keyFrame.effectLife = (float)XmlConvert.ToDouble(effectNode.Attributes["life"].Value);
                    }
                    else
                    {
                        keyFrame.effectLife = 0.0f;
                    }
                }
                else
                {
                    keyFrame.effect = string.Empty;
                    keyFrame.effectOffset = Vector3.zero;
                    keyFrame.effectLife = 0.0f;
                }

                // sound
                XmlNode soundNode = frame.SelectSingleNode("sound");
                if (soundNode != null)
                {
                    keyFrame.sound = soundNode.Attributes["name"].Value;
                }
                else
                {
                    keyFrame.sound = string.Empty;
                }

                // sprite
                XmlNode spriteNode = frame.SelectSingleNode("sprite");
                // A sprite child needs all seven attributes; without the child the sprite fields
                // become empty strings and zero vectors.
                if (spriteNode != null)
                {
                    keyFrame.spriteEffect.spritePath = spriteNode.Attributes["path"].Value;
                    keyFrame.spriteEffect.spriteAnim = spriteNode.Attributes["anim"].Value;
                    keyFrame.spriteEffect.spritePos.x = (float)XmlConvert.ToDouble(spriteNode.Attributes["pos_x"].Value);
                    keyFrame.spriteEffect.spritePos.y = (float)XmlConvert.ToDouble(spriteNode.Attributes["pos_y"].Value);
                    keyFrame.spriteEffect.spritePos.z = (float)XmlConvert.ToDouble(spriteNode.Attributes["pos_z"].Value);
                    keyFrame.spriteEffect.spriteSize.x = (float)XmlConvert.ToDouble(spriteNode.Attributes["size_x"].Value);
                    keyFrame.spriteEffect.spriteSize.y = (float)XmlConvert.ToDouble(spriteNode.Attributes["size_y"].Value);
                }
                else
                {
                    keyFrame.spriteEffect.spritePath = string.Empty;
                    keyFrame.spriteEffect.spriteAnim = string.Empty;
                    keyFrame.spriteEffect.spritePos = Vector3.zero;
                    keyFrame.spriteEffect.spriteSize = Vector2.zero;
                }

                // Keyframes are appended in document order; nothing here sorts them by keyTime.
                data.mKeyFrames.Add(keyFrame);
            }
            // Two sequences with the same name make Add throw.
            mDictSpriteAnim.Add(data.name, data);
        }
    }

    private void LoadCardBases()
    {
        // read cardbases.xml
        TextAsset cardasset = (Resources.Load("LDB/cardbases") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(cardasset.text);
        XmlNode node = xmldoc.SelectSingleNode("cardbases");
        XmlNodeList fighters = node.SelectNodes("card");
        // Every attribute read below is required on each card element; none has a default.
        foreach (XmlNode fighter in fighters)
        {
            MGameDefines.CardBase cardbase = new MGameDefines.CardBase();
            cardbase.ID = XmlConvert.ToUInt32(fighter.Attributes["ID"].Value);
            cardbase.Name = fighter.Attributes["Name"].Value;
            // Enum fields are cast straight from the number, so a value with no named member is
            // stored unchanged, and switch lookups such as GetElementName treat it as unknown.
            cardbase.Element = (MGameDefines.MECardElement)XmlConvert.ToUInt32(fighter.Attributes["Element"].Value);
            cardbase.Rank = XmlConvert.ToUInt32(fighter.Attributes["Rank"].Value);
            cardbase.Border = (MGameDefines.MECardBorder)XmlConvert.ToUInt32(fighter.Attributes["Border"].Value);
            cardbase.GrownType = (MGameDefines.MECardGrownType)XmlConvert.ToUInt32(fighter.Attributes["GrownType"].Value);
            cardbase.HP = XmlConvert.ToUInt32(fighter.Attributes["HP"].Value);
            cardbase.Atk = XmlConvert.ToUInt32(fighter.Attributes["Atk"].Value);
            cardbase.Agi = XmlConvert.ToUInt32(fighter.Attributes["Agi"].Value);
            cardbase.MP = XmlConvert.ToUInt32(fighter.Attributes["MP"].Value);
            cardbase.Def = XmlConvert.ToUInt32(fighter.Attributes["Def"].Value);
            cardbase.Wis = XmlConvert.ToUInt32(fighter.Attributes["Wis"].Value);
            cardbase.Leadership = XmlConvert.ToUInt32(fighter.Attributes["Leadership"].Value);
            cardbase.SalePrice = XmlConvert.ToUInt32(fighter.Attributes["SalePrice"].Value);
            cardbase.UpgradeTargetID = XmlConvert.ToUInt32(fighter.Attributes["UpgradeTargetID"].Value);
            // Six material slots are always added, read from UpgradeMat1 and Mat1Count through
            // UpgradeMat6 and Mat6Count, so list index i holds slot i + 1; the d format turns 3
            // into 3, giving UpgradeMat3 and Mat3Count.
            for (UInt32 UserId = 1; UserId <= 6; UserId++)
            {
                string tmpStr1 = string.Format("UpgradeMat{0:d}", UserId);
                string tmpStr2 = string.Format("Mat{0:d}Count", UserId);
                CSNetBase.ItemBase UpgradeMat = new CSNetBase.ItemBase();
                UpgradeMat.nItemID = XmlConvert.ToUInt32(fighter.Attributes[tmpStr1].Value);
                UpgradeMat.nItemCount = XmlConvert.ToUInt32(fighter.Attributes[tmpStr2].Value);
                cardbase.UpgradeMats.Add(UpgradeMat);
            }
            // Five skill ids, Skill1ID to Skill5ID, are appended in order whatever their values,
            // so every card's list holds exactly five.
            for (UInt32 UserId = 1; UserId <= 5; UserId++)
            {
                string tmpStr3 = string.Format("Skill{0:d}ID", UserId);
                UInt32 skillid = XmlConvert.ToUInt32(fighter.Attributes[tmpStr3].Value);
                cardbase.Skills.Add(skillid);
            }
            cardbase.BigGroup = fighter.Attributes["BigGroup"].Value;
            cardbase.BigElement = fighter.Attributes["BigElement"].Value;
            cardbase.IconGroup = fighter.Attributes["IconGroup"].Value;
            cardbase.IconElement = fighter.Attributes["IconElement"].Value;
            cardbase.BigBG = fighter.Attributes["BigBG"].Value;
            cardbase.BGElement = fighter.Attributes["BGElement"].Value;
            cardbase.SmBG = fighter.Attributes["SmBG"].Value;
            cardbase.SmBGElement = fighter.Attributes["SmBGElement"].Value;
            cardbase.Desc = fighter.Attributes["Desc"].Value;
            // A repeated card ID makes Add throw.
            mDictCardBases.Add(cardbase.ID, cardbase);
        }
    }

    private void LoadItemNodes()
    {
        // read itemnodes.xml
        TextAsset itemnodeasset = (Resources.Load("LDB/itemnodes") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(itemnodeasset.text);
        XmlNode node = xmldoc.SelectSingleNode("itemnodes");
        XmlNodeList fighters = node.SelectNodes("itemnode");
        foreach (XmlNode fighter in fighters)
        {
            MGameDefines.ItemNode itemnode = new MGameDefines.ItemNode();
            // Each itemnode row is keyed by NodeID and needs all six attributes.
            itemnode.NodeID = XmlConvert.ToUInt32(fighter.Attributes["NodeID"].Value);
            itemnode.Desc = fighter.Attributes["Desc"].Value;
            itemnode.ItemID = XmlConvert.ToUInt32(fighter.Attributes["ItemID"].Value);
            itemnode.ItemCount = XmlConvert.ToUInt32(fighter.Attributes["ItemCount"].Value);
            itemnode.GMoney = XmlConvert.ToUInt32(fighter.Attributes["GMoney"].Value);
            itemnode.Exp = XmlConvert.ToUInt32(fighter.Attributes["Exp"].Value);
            mDictItemNode.Add(itemnode.NodeID, itemnode);
        }
    }

    private void LoadTalkNodes()
    {
        // read talknodes.xml
        TextAsset questasset = (Resources.Load("LDB/talknodes") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(questasset.text);
        XmlNode node = xmldoc.SelectSingleNode("talknodes");
        XmlNodeList fighters = node.SelectNodes("talknode");
        foreach (XmlNode fighter in fighters)
        {
            // Each talknode element is one line of a conversation: rows sharing a NodeID are
            // merged into one TalkNode keyed by OrderID, and they need not be adjacent in the
            // file.
            UInt32 NodeID = XmlConvert.ToUInt32(fighter.Attributes["NodeID"].Value);
            MGameDefines.TalkContent Content = new MGameDefines.TalkContent();
            UInt32 OrderID = XmlConvert.ToUInt32(fighter.Attributes["OrderID"].Value);
            Content.LeftName = fighter.Attributes["LeftName"].Value;
            Content.LeftGroup = fighter.Attributes["LeftGroup"].Value;
            Content.LeftElement = fighter.Attributes["LeftElement"].Value;
            Content.TalkSide = (MGameDefines.MEQuestTalkSide)XmlConvert.ToUInt32(fighter.Attributes["TalkSide"].Value);
            // Talk text passes through ParseString so backslash-n sequences in the attribute
            // become newlines.
            Content.Talk = ParseString(fighter.Attributes["Talk"].Value);
            // The first row for a NodeID creates the node; later rows add to its Content.
            if (mDictTalkNode.ContainsKey(NodeID))
            {
                if (mDictTalkNode[NodeID].Content.ContainsKey(OrderID))
                {
                    // A repeated OrderID is logged with both ids before the Add below is
                    // attempted.
                    Debug.LogError("order id overlapped:" + NodeID + "," + OrderID);
                }
                mDictTalkNode[NodeID].Content.Add(OrderID, Content);
            }
            else
            {
                MGameDefines.TalkNode talk = new MGameDefines.TalkNode();
                talk.NodeID = NodeID;
                talk.Content.Add(OrderID, Content);
                mDictTalkNode.Add(talk.NodeID, talk);
            }
        }
    }

    private void LoadItemDatas()
    {
        // read itemdatas.xml
        TextAsset itemdataasset = (Resources.Load("LDB/itemdatas") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(itemdataasset.text);
        XmlNode node = xmldoc.SelectSingleNode("itemdatas");
        XmlNodeList fighters = node.SelectNodes("item");
        foreach (XmlNode fighter in fighters)
        {
            MGameDefines.ItemData itemdata = new MGameDefines.ItemData();
            // Item rows are keyed by ItemID and need all fifteen attributes.
            itemdata.ItemID = XmlConvert.ToUInt32(fighter.Attributes["ItemID"].Value);
            itemdata.ItemType = XmlConvert.ToUInt32(fighter.Attributes["ItemType"].Value);
            itemdata.Name = fighter.Attributes["Name"].Value;
            itemdata.ItemDesc = fighter.Attributes["ItemDesc"].Value;
            itemdata.IconGroup = fighter.Attributes["IconGroup"].Value;
            itemdata.IconElement = fighter.Attributes["IconElement"].Value;
            itemdata.AddHP = XmlConvert.ToUInt32(fighter.Attributes["AddHP"].Value);
            itemdata.AddMP = XmlConvert.ToUInt32(fighter.Attributes["AddMP"].Value);
            itemdata.AddAtk = XmlConvert.ToUInt32(fighter.Attributes["AddAtk"].Value);
            itemdata.AddDef = XmlConvert.ToUInt32(fighter.Attributes["AddDef"].Value);
            itemdata.AddAgi = XmlConvert.ToUInt32(fighter.Attributes["AddAgi"].Value);
            itemdata.AddWis = XmlConvert.ToUInt32(fighter.Attributes["AddWis"].Value);
            itemdata.MaxCount = XmlConvert.ToUInt32(fighter.Attributes["MaxCount"].Value);
            itemdata.CardPoolId = XmlConvert.ToUInt32(fighter.Attributes["CardPoolId"].Value);
            itemdata.ShieldType = XmlConvert.ToUInt32(fighter.Attributes["ShieldType"].Value);
            mDictItemData.Add(itemdata.ItemID, itemdata);
        }
    }

    private void LoadPersonalities()
    {
        // read personalities.xml
        TextAsset personasset = (Resources.Load("LDB/personalities") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(personasset.text);
        XmlNode node = xmldoc.SelectSingleNode("personalities");
        XmlNodeList items = node.SelectNodes("personality");
        foreach (XmlNode item in items)
        {
            MGameDefines.CardPersonality personality = new MGameDefines.CardPersonality();
            // Personality rows are keyed by Type; the six stats are read as doubles and narrowed
            // to float.
            personality.Type = XmlConvert.ToUInt32(item.Attributes["Type"].Value);
            personality.Name = item.Attributes["Name"].Value;
            personality.HP = (float)XmlConvert.ToDouble(item.Attributes["HP"].Value);
            personality.MP = (float)XmlConvert.ToDouble(item.Attributes["MP"].Value);
            personality.Attack = (float)XmlConvert.ToDouble(item.Attributes["Attack"].Value);
            personality.Defense = (float)XmlConvert.ToDouble(item.Attributes["Defense"].Value);
            personality.Agility = (float)XmlConvert.ToDouble(item.Attributes["Agility"].Value);
            personality.Wisdom = (float)XmlConvert.ToDouble(item.Attributes["Wisdom"].Value);
            mDictCardPersonality.Add(personality.Type, personality);
        }
    }

    private void LoadCardSkills()
    {
        // read cardskills.xml
        TextAsset skillasset = (Resources.Load("LDB/cardskills") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(skillasset.text);
        XmlNode node = xmldoc.SelectSingleNode("cardskills");
        XmlNodeList items = node.SelectNodes("skill");
        foreach (XmlNode item in items)
        {
            MGameDefines.CardSkill cardskill = new MGameDefines.CardSkill();
            // Skill rows are keyed by SkillID; attribute lookups are case-sensitive and must match
            // the file's spelling exactly. Element is cast from its number the same way as card
            // elements.
            cardskill.SkillID = XmlConvert.ToUInt32(item.Attributes["SkillID"].Value);
            cardskill.SkillName = item.Attributes["SkillName"].Value;
            cardskill.SkillDesc = item.Attributes["SkillDesc"].Value;
            cardskill.SkillType = XmlConvert.ToUInt32(item.Attributes["SkillType"].Value);
            cardskill.NeedMP = XmlConvert.ToUInt32(item.Attributes["NeedMP"].Value);
            cardskill.PysicAtkRate = (float)XmlConvert.ToDouble(item.Attributes["PysicAtkRate"].Value);
            cardskill.Element = (MGameDefines.MECardElement)XmlConvert.ToUInt32(item.Attributes["Element"].Value);
            cardskill.ElementAtkRate = (float)XmlConvert.ToDouble(item.Attributes["ElementAtkRate"].Value);
            cardskill.BuffID = XmlConvert.ToUInt32(item.Attributes["BuffID"].Value);
            cardskill.HPRecoverRate = (float)XmlConvert.ToDouble(item.Attributes["HPRecoverRate"].Value);
            cardskill.attackEffect = item.Attributes["attackEffect"].Value;
            cardskill.attackEffectR = item.Attributes["attackEffectR"].Value;
            cardskill.dodgeEffect = item.Attributes["dodgeEffect"].Value;
            cardskill.dodgeEffectR = item.Attributes["dodgeEffectR"].Value;
            cardskill.spellEffect = item.Attributes["spellEffect"].Value;
            mDictCardSkill.Add(cardskill.SkillID, cardskill);
        }
    }

    private void LoadCardBuffs()
    {
        // read cardbuffs.xml
        TextAsset buffasset = (Resources.Load("LDB/cardbuffs") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(buffasset.text);
        XmlNode node = xmldoc.SelectSingleNode("cardbuffs");
        XmlNodeList items = node.SelectNodes("buff");
        foreach (XmlNode item in items)
        {
            MGameDefines.CardBuff cardbuff = new MGameDefines.CardBuff();
            // Buff rows are keyed by BuffID; the rates are read as doubles and narrowed to float.
            cardbuff.BuffID = XmlConvert.ToUInt32(item.Attributes["BuffID"].Value);
            cardbuff.BuffDesc = item.Attributes["BuffDesc"].Value;
            cardbuff.BuffType = XmlConvert.ToUInt32(item.Attributes["BuffType"].Value);
            cardbuff.OnRate = (float)XmlConvert.ToDouble(item.Attributes["OnRate"].Value);
            cardbuff.AtkRate = (float)XmlConvert.ToDouble(item.Attributes["AtkRate"].Value);
            cardbuff.AgiRate = (float)XmlConvert.ToDouble(item.Attributes["AgiRate"].Value);
            cardbuff.WisRate = (float)XmlConvert.ToDouble(item.Attributes["WisRate"].Value);
            cardbuff.DefRate = (float)XmlConvert.ToDouble(item.Attributes["DefRate"].Value);
            cardbuff.CriticalRate = (float)XmlConvert.ToDouble(item.Attributes["CriticalRate"].Value);
            cardbuff.HPCutRate = (float)XmlConvert.ToDouble(item.Attributes["HPCutRate"].Value);
            cardbuff.StartHPRate = (float)XmlConvert.ToDouble(item.Attributes["StartHPRate"].Value);
            cardbuff.BuffEffect = item.Attributes["BuffEffect"].Value;
            mDictCardBuff.Add(cardbuff.BuffID, cardbuff);
        }
    }

    private void LoadCardGrowths()
    {
        // read cardGrowths.xml
        TextAsset growthasset = (Resources.Load("LDB/cardGrowths") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(growthasset.text);
        XmlNode node = xmldoc.SelectSingleNode("cardGrowths");
        XmlNodeList items = node.SelectNodes("cardGrowth");
        foreach (XmlNode item in items)
        {
            MGameDefines.CardGrowth growth = new MGameDefines.CardGrowth();
            // Growth rows are grouped by GrownType into an inner dictionary keyed by Lv: rows for
            // types 1 and 2 with levels 1 to 3 each give two inner dictionaries of three entries.
            // A repeated type and level pair makes the inner Add throw.
            growth.GrownType = XmlConvert.ToUInt32(item.Attributes["GrownType"].Value);
            growth.Lv = XmlConvert.ToUInt32(item.Attributes["Lv"].Value);
            growth.ExpAll = XmlConvert.ToUInt32(item.Attributes["ExpAll"].Value);
            growth.Modifier = (float)XmlConvert.ToDouble(item.Attributes["Modifier"].Value);
            if (mDictCardGrowth.ContainsKey(growth.GrownType))
            {
                mDictCardGrowth[growth.GrownType].Add(growth.Lv, growth);
            }
            else
            {
                Dictionary<UInt32, MGameDefines.CardGrowth> newGrowth = new Dictionary<uint, MGameDefines.CardGrowth>();
                newGrowth.Add(growth.Lv, growth);
                mDictCardGrowth.Add(growth.GrownType, newGrowth);
            }
        }
    }

    private void LoadCardBaseRule()
    {
        // read cardbaserules.xml
        TextAsset ruleasset = (Resources.Load("LDB/cardbaserules") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(ruleasset.text);
        XmlNode node = xmldoc.SelectSingleNode("cardbaserules");
        // Only the first baserule element is read, since SelectSingleNode ignores later ones; a
        // missing one leaves item null, so the first attribute read throws.
        XmlNode item = node.SelectSingleNode("baserule");
        mCardBaseRule.InitCardId1 = XmlConvert.ToUInt32(item.Attributes["InitCardId1"].Value);
        mCardBaseRule.InitCardId2 = XmlConvert.ToUInt32(item.Attributes["InitCardId2"].Value);
        mCardBaseRule.Rank1MaxLv = XmlConvert.ToUInt32(item.Attributes["Rank1MaxLv"].Value);
        // Each rank limit is also stored in mDictMaxLvLimit under its rank number, so key 3 holds
        // Rank3MaxLv. Running this loader twice would make these Adds throw on existing keys.
        mDictMaxLvLimit.Add(1, mCardBaseRule.Rank1MaxLv);
        mCardBaseRule.Rank2MaxLv = XmlConvert.ToUInt32(item.Attributes["Rank2MaxLv"].Value);
        mDictMaxLvLimit.Add(2, mCardBaseRule.Rank2MaxLv);
        mCardBaseRule.Rank3MaxLv = XmlConvert.ToUInt32(item.Attributes["Rank3MaxLv"].Value);
        mDictMaxLvLimit.Add(3, mCardBaseRule.Rank3MaxLv);
        mCardBaseRule.Rank4MaxLv = XmlConvert.ToUInt32(item.Attributes["Rank4MaxLv"].Value);
        mDictMaxLvLimit.Add(4, mCardBaseRule.Rank4MaxLv);
        mCardBaseRule.Rank5MaxLv = XmlConvert.ToUInt32(item.Attributes["Rank5MaxLv"].Value);
        mDictMaxLvLimit.Add(5, mCardBaseRule.Rank5MaxLv);
        mCardBaseRule.Skill1Lv = XmlConvert.ToUInt32(item.Attributes["Skill1Lv"].Value);
        mCardBaseRule.Skill2Lv = XmlConvert.ToUInt32(item.Attributes["Skill2Lv"].Value);
        mCardBaseRule.Skill3Lv = XmlConvert.ToUInt32(item.Attributes["Skill3Lv"].Value);
        mCardBaseRule.Skill4Lv = XmlConvert.ToUInt32(item.Attributes["Skill4Lv"].Value);
        mCardBaseRule.Personality1Rate = XmlConvert.ToUInt32(item.Attributes["Personality1Rate"].Value);
        mCardBaseRule.Personality2Rate = XmlConvert.ToUInt32(item.Attributes["Personality2Rate"].Value);
        mCardBaseRule.Personality3Rate = XmlConvert.ToUInt32(item.Attributes["Personality3Rate"].Value);
        mCardBaseRule.Personality4Rate = XmlConvert.ToUInt32(item.Attributes["Personality4Rate"].Value);
        mCardBaseRule.Personality5Rate = XmlConvert.ToUInt32(item.Attributes["Personality5Rate"].Value);
        mCardBaseRule.Personality6Rate = XmlConvert.ToUInt32(item.Attributes["Personality6Rate"].Value);
        mCardBaseRule.Personality7Rate = XmlConvert.ToUInt32(item.Attributes["Personality7Rate"].Value);
        mCardBaseRule.Personality8Rate = XmlConvert.ToUInt32(item.Attributes["Personality8Rate"].Value);
        mCardBaseRule.UpgradeCost1 = XmlConvert.ToUInt32(item.Attributes["UpgradeCost1"].Value);
        // Upgrade costs are mirrored into mDictUpgradeCost under keys 1 to 4 the same way.
        mDictUpgradeCost.Add(1, mCardBaseRule.UpgradeCost1);
        mCardBaseRule.UpgradeCost2 = XmlConvert.ToUInt32(item.Attributes["UpgradeCost2"].Value);
        mDictUpgradeCost.Add(2, mCardBaseRule.UpgradeCost2);
        mCardBaseRule.UpgradeCost3 = XmlConvert.ToUInt32(item.Attributes["UpgradeCost3"].Value);
        mDictUpgradeCost.Add(3, mCardBaseRule.UpgradeCost3);
        mCardBaseRule.UpgradeCost4 = XmlConvert.ToUInt32(item.Attributes["UpgradeCost4"].Value);
        mDictUpgradeCost.Add(4, mCardBaseRule.UpgradeCost4);
        mCardBaseRule.MaxCardCount = XmlConvert.ToUInt32(item.Attributes["MaxCardCount"].Value);
    }

    private void LoadHonorRanks()
    {
        // read honorranks.xml
        TextAsset honorasset = (Resources.Load("LDB/honorranks") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(honorasset.text);
        XmlNode node = xmldoc.SelectSingleNode("honorranks");
        XmlNodeList items = node.SelectNodes("honor");
        foreach (XmlNode item in items)
        {
            MGameDefines.HonorRank honorrank = new MGameDefines.HonorRank();
            // Honor rows are keyed by HonorID; GetHonorID expects IDs from 1 with no gaps and
            // HonorPoint rising with ID.
            honorrank.HonorID = XmlConvert.ToUInt32(item.Attributes["HonorID"].Value);
            honorrank.HonorName = item.Attributes["HonorName"].Value;
            honorrank.HonorPoint = XmlConvert.ToUInt32(item.Attributes["HonorPoint"].Value);
            mDictHonorRank.Add(honorrank.HonorID, honorrank);
        }
    }

    private void LoadInviteReward()
    {
        // read inviterewards.xml
        TextAsset desasset = (Resources.Load("LDB/inviterewards") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(desasset.text);
        XmlNode node = xmldoc.SelectSingleNode("inviterewards");
        XmlNodeList items = node.SelectNodes("invitereward");
        foreach (XmlNode item in items)
        {
            MGameDefines.InviteReward invitereward = new MGameDefines.InviteReward();
            // Invite rewards are keyed by RewardFlag, so two rows with the same flag make Add
            // throw.
            invitereward.RewardFlag = XmlConvert.ToUInt32(item.Attributes["RewardFlag"].Value);
            invitereward.InviteeMinLv = XmlConvert.ToUInt32(item.Attributes["InviteeMinLv"].Value);
            invitereward.InviteeCnt = XmlConvert.ToUInt32(item.Attributes["InviteeCnt"].Value);
            invitereward.InviteeRewardCard = XmlConvert.ToUInt32(item.Attributes["InviteeRewardCard"].Value);
            invitereward.InviterRewardCard = XmlConvert.ToUInt32(item.Attributes["InviterRewardCard"].Value);
            mDictInviteReward.Add(invitereward.RewardFlag, invitereward);
        }
    }

    private void LoadTimeBasedItem()
    {
        // read timebaseitems.xml
        TextAsset desasset = (Resources.Load("LDB/timebaseitems") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(desasset.text);
        XmlNode node = xmldoc.SelectSingleNode("timebaseitems");
        XmlNodeList items = node.SelectNodes("item");
        foreach (XmlNode item in items)
        {
            MGameDefines.TimeBasedItem timeitem = new MGameDefines.TimeBasedItem();
            // Keyed by ItemID in a table separate from mDictItemData, so the same ID may appear in
            // both.
            timeitem.ItemID = XmlConvert.ToUInt32(item.Attributes["ItemID"].Value);
            timeitem.ItemName = item.Attributes["ItemName"].Value;
            timeitem.IconGroup = item.Attributes["IconGroup"].Value;
            timeitem.IconElement = item.Attributes["IconElement"].Value;
            timeitem.ItemDesc = item.Attributes["ItemDesc"].Value;
            timeitem.ItemType = XmlConvert.ToUInt32(item.Attributes["ItemType"].Value);
            timeitem.LifeTime = XmlConvert.ToUInt32(item.Attributes["LifeTime"].Value);
            timeitem.UseOnce = XmlConvert.ToUInt32(item.Attributes["UseOnce"].Value);
            timeitem.MinUseGold = XmlConvert.ToUInt32(item.Attributes["MinUseGold"].Value);
            timeitem.BonusGold = XmlConvert.ToUInt32(item.Attributes["BonusGold"].Value);
            mDictTimeBasedItem.Add(timeitem.ItemID, timeitem);
        }
    }

    private void LoadActionMaps()
    {
        // read actionmaps.xml
        TextAsset actionroadasset = (Resources.Load("LDB/actionmaps") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(actionroadasset.text);
        XmlNode node = xmldoc.SelectSingleNode("actionmaps");
        XmlNodeList items = node.SelectNodes("actionmap");
        foreach (XmlNode item in items)
        {
            MGameDefines.ActionMap actionmap = new MGameDefines.ActionMap();
            // Action map rows are keyed by ID; PosX and PosY are read as doubles and narrowed to
            // float.
            actionmap.ID = XmlConvert.ToUInt32(item.Attributes["ID"].Value);
            actionmap.IconGroup = item.Attributes["IconGroup"].Value;
            actionmap.IconElement = item.Attributes["IconElement"].Value;
            actionmap.MinLv = XmlConvert.ToUInt32(item.Attributes["MinLv"].Value);
            actionmap.MaxLv = XmlConvert.ToUInt32(item.Attributes["MaxLv"].Value);
            actionmap.PosX = (float)XmlConvert.ToDouble(item.Attributes["PosX"].Value);
            actionmap.PosY = (float)XmlConvert.ToDouble(item.Attributes["PosY"].Value);
            actionmap.EneterItemId = XmlConvert.ToUInt32(item.Attributes["EneterItemId"].Value);
            actionmap.SeniorEnterItemId = XmlConvert.ToUInt32(item.Attributes["SeniorEnterItemId"].Value);
            actionmap.DropId = XmlConvert.ToUInt32(item.Attributes["DropId"].Value);
            actionmap.SeniorDropId = XmlConvert.ToUInt32(item.Attributes["SeniorDropId"].Value);
            mDictActionMaps.Add(actionmap.ID, actionmap);
        }
    }

    // parse MWinCardAnim of MWinCardMapProp or MWinCardNpcProp
    MGameDefines.MWinCardAnim ParseWinCardAttackFrames(XmlNode rootNode)
    {
        // Shared by map and NPC props: both must hold an attackframes child with a time attribute,
        // or the attribute read throws.
        MGameDefines.MWinCardAnim actionFrame = new MGameDefines.MWinCardAnim();
        XmlNode attackFrameNode = rootNode.SelectSingleNode("attackframes");
        actionFrame.frametime = (float)XmlConvert.ToDouble(attackFrameNode.Attributes["time"].Value);
        XmlNodeList framesNodeList = attackFrameNode.SelectNodes("frames");
        // Each frames child adds one texture group and element pair in document order; with no
        // frames children the frame list stays empty.
        foreach (XmlNode frameNode in framesNodeList)
        {
            MGUIElements.MGUITexturePath frameRes = new MGUIElements.MGUITexturePath();
            frameRes.Group = frameNode.Attributes["group"].Value;
            frameRes.Element = frameNode.Attributes["element"].Value;
            actionFrame.mFrameRes.Add(frameRes);
        }
        return actionFrame;
    }

    // load wincard fight prop
    private void LoadWinCardProp()
    {
        // read wincard_fight_prop.xml
        TextAsset WinCardPropAsset = (Resources.Load("LDB/wincard_fight_prop") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(WinCardPropAsset.text);
        // One file holds two kinds of children under fightprops, mapprop and npcprop, each read
        // into its own dictionary.
        XmlNode fightPropNode = xmldoc.SelectSingleNode("fightprops");

        // Map Node
        XmlNodeList mapPropNodes = fightPropNode.SelectNodes("mapprop");
        foreach (XmlNode mapPropNode in mapPropNodes)
        {
            MGameDefines.MWinCardMapProp mapProp = new MGameDefines.MWinCardMapProp();
            mapProp.ID = XmlConvert.ToUInt32(mapPropNode.Attributes["id"].Value);
            mapProp.HP = XmlConvert.ToUInt32(mapPropNode.Attributes["HP"].Value);
            mapProp.TimeLimit = XmlConvert.ToUInt32(mapPropNode.Attributes["timeLimit"].Value);
            mapProp.sBgGroup = mapPropNode.Attributes["bgGroup"].Value;
            mapProp.sBgElement = mapPropNode.Attributes["bgElement"].Value;

            XmlNodeList gestureGenList = mapPropNode.SelectNodes("gesturegen");
            // Each gesturegen adds a GestureGroupId, an appear rate and a damage value to this
            // map's list.
            foreach (XmlNode gestureGen in gestureGenList)
            {
                MGameDefines.MWinCardGestureGen genNode = new MGameDefines.MWinCardGestureGen();
                genNode.GestureGroupId = XmlConvert.ToUInt32(gestureGen.Attributes["id"].Value);
                genNode.AppearRate = XmlConvert.ToUInt32(gestureGen.Attributes["rate"].Value);
                genNode.Damage = XmlConvert.ToUInt32(gestureGen.Attributes["damage"].Value);
                mapProp.GestureGens.Add(genNode);
            }
            // sort gestures with AppearRate
            mapProp.GestureGens.Sort(new MWinCardGestureGenComparer());

            mapProp.attackAnim = ParseWinCardAttackFrames(mapPropNode);

            mDictMWinCardMapProp.Add(mapProp.ID, mapProp);
        }

        // Npc Node
        XmlNodeList npcPropNodes = fightPropNode.SelectNodes("npcprop");
        foreach (XmlNode npcPropNode in npcPropNodes)
        {
            MGameDefines.MWinCardNpcProp npcProp = new MGameDefines.MWinCardNpcProp();
            // NPC props carry id, dps and HP plus the same attack frames as maps; their ids are
            // independent of map ids.
            npcProp.ID = XmlConvert.ToUInt32(npcPropNode.Attributes["id"].Value);
            npcProp.DPS = XmlConvert.ToUInt32(npcPropNode.Attributes["dps"].Value);
            npcProp.HP = XmlConvert.ToUInt32(npcPropNode.Attributes["HP"].Value);
            npcProp.attackAnim = ParseWinCardAttackFrames(npcPropNode);
            mDictMWinCardNpcProp.Add(npcProp.ID, npcProp);
        }
    }

    private MGameDefines.MWinCardGestureData ParseWinCardGestureData(XmlNode rootNode)
    {
        MGameDefines.MWinCardGestureData result = new MGameDefines.MWinCardGestureData();
        // Reads one gesture: its id and each dot element as a Vector3, in document order; every
        // dot needs x, y and z.
        result.ID = XmlConvert.ToUInt32(rootNode.Attributes["id"].Value);

        XmlNodeList gestureDotNodes = rootNode.SelectNodes("dot");
        foreach (XmlNode gestureDotNode in gestureDotNodes)
        {
            Vector3 v = Vector3.zero;
            v.x = (float)XmlConvert.ToDouble(gestureDotNode.Attributes["x"].Value);
            v.y = (float)XmlConvert.ToDouble(gestureDotNode.Attributes["y"].Value);
            v.z = (float)XmlConvert.ToDouble(gestureDotNode.Attributes["z"].Value);
            result.Dots.Add(v);
        }

        return result;
    }

    // load wincard fight gestures
    private void LoadWinCardGestureGroup()
    {
        // read wincard_gestures.xml
        TextAsset WinCardGestureAsset = (Resources.Load("LDB/wincard_gestures") as TextAsset);
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(WinCardGestureAsset.text);
        XmlNode items = xmldoc.SelectSingleNode("gesturegroups");

        XmlNodeList gestureGroupNodes = items.SelectNodes("gesturegroup");
        // Each gesturegroup is keyed by its id and keeps its gestures in file order; a repeated
        // group id makes Add throw.
        foreach (XmlNode gestureGroupNode in gestureGroupNodes)
        {
            MGameDefines.MWinCardGestureGroup gestureGroup = new MGameDefines.MWinCardGestureGroup();
            gestureGroup.ID = XmlConvert.ToUInt32(gestureGroupNode.Attributes["id"].Value);

            XmlNodeList gestureNodeList = gestureGroupNode.SelectNodes("gesture");
            foreach (XmlNode gestureNode in gestureNodeList)
            {
                MGameDefines.MWinCardGestureData gesture = ParseWinCardGestureData(gestureNode);
                gestureGroup.Gestures.Add(gesture);
            }
            mDictWinCardGestureGroup.Add(gestureGroup.ID, gestureGroup);
        }
    }

    /// <summary>
    /// Orders gesture gens by AppearRate, lowest first, for the sort in LoadWinCardProp.
    /// </summary>
    public class MWinCardGestureGenComparer : IComparer<MGameDefines.MWinCardGestureGen>
    {
        public int Compare(MGameDefines.MWinCardGestureGen left, MGameDefines.MWinCardGestureGen right)
        {
            // Compares instead of returning a difference, since a UInt32 difference can exceed the
            // int range and flip sign when converted: 3000000000 minus 0 becomes negative as an
            // int.
            if (left.AppearRate > right.AppearRate)
                return 1;
            else if (left.AppearRate == right.AppearRate)
                return 0;
            else
                return -1;
        }
    }
}
