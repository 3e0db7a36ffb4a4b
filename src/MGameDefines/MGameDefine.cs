/*
 * Plain data records for maps, cards, dialogue nodes, gesture paths, frame animations and map and
 * NPC battle properties. None of the types has methods. Every list and dictionary field is created
 * with its object, so a new record starts with empty collections instead of null. Nested animation
 * objects are likewise created per instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MGameDefines
{
    public class ActionMap
    {
        public  uint    ID;
        public  string  IconGroup;      // 地图图标所在
        public  string  IconElement;    // 地图图标
        public  float   PosX;
        public  float   PosY;
        public  uint    MinLv;
        public  uint    MaxLv;
        public  uint    EneterItemId;       // 可以通行道具
        public uint SeniorEnterItemId;  // 只能用高级道具打开
        public uint DropId;          // 战胜该地图获得道具
        public uint SeniorDropId;    // 高级战胜该地图获得道具
    }

    public class SpriteAnimSequence
    {
        public string name;
        public float mTimeSpan;
        /// <summary>
        /// Starts empty rather than null, so key frames can be appended right after construction.
        /// </summary>
        public List<SpriteKeyFrame> mKeyFrames = new List<SpriteKeyFrame>();
    }

    public class CardBase
    {
        public uint ID;
        public string Name;
        public MECardElement Element;
        public uint Rank;
        public MECardBorder Border;
        public MECardGrownType GrownType;
        public uint HP;
        public uint Atk;
        public uint Agi;
        public uint MP;
        public uint Def;
        public uint Wis;
        public uint Leadership;
        public uint SalePrice;
        public uint UpgradeTargetID;

        public string BigGroup;
        public string BigElement;

        public string IconGroup;
        public string IconElement;

        public string BigBG;
        public string BGElement;
        public string SmBG;
        public string SmBGElement;

        /// <summary>
        /// Upgrade materials and skill IDs both start as empty lists, so reading code can iterate
        /// them without a null check.
        /// </summary>
        public List<CSNetBase.ItemBase> UpgradeMats = new List<CSNetBase.ItemBase>();

        public List<uint> Skills = new List<uint>();

        public string Desc;
    }

    public class TalkNode
    {
        public UInt32 NodeID;
        /// <summary>
        /// Keyed by UInt32; adding a key that already exists with Add throws, while assigning
        /// through the indexer overwrites the old entry.
        /// </summary>
        public Dictionary<UInt32, TalkContent> Content = new Dictionary<UInt32, TalkContent>();
    }

    public class MWinCardGestureData
    {
        public uint ID;
        public List<Vector3> Dots = new List<Vector3>();
    }
        public class MWinCardGestureGroup
    {
        public uint ID;
        public List<MWinCardGestureData> Gestures = new List<MWinCardGestureData>();
    }

    public class MWinCardAnim   // 攻击，放大缩小
    {
        public float frametime;
        public List<MGUIElements.MGUITexturePath> mFrameRes = new List<MGUIElements.MGUITexturePath>();
    }

    public class MWinCardMapProp
    {
        public uint ID;
        public uint TimeLimit;
        public uint HP;
        public string sBgGroup;
        public string sBgElement;
        public List<MWinCardGestureGen> GestureGens = new List<MWinCardGestureGen>();
        /// <summary>
        /// Built inline so each map property owns its own animation object rather than sharing one.
        /// </summary>
        public MWinCardAnim attackAnim = new MWinCardAnim();
    }

    public class MWinCardNpcProp
    {
        public uint ID;
        public uint DPS;
        public uint HP;
        /// <summary>
        /// Created per instance, the same way as the map property's animation object.
        /// </summary>
        public MWinCardAnim attackAnim = new MWinCardAnim();
    }
}
