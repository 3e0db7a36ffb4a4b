/*
 * Vertical scroll dialog listing the dungeons of one map from the user's map info, one row per
 * dungeon, with its height capped at maxHeight. The base scroll class moves mDungeonList, which is
 * set as the movable window.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCardDungeonList : MWinVirticalScrollGame
    {
        private CtrlCardDungeonList mDungeonList;
        private uint mMapId;

        public DlgCardDungeonList(uint mapid, float maxHeight)
        {
            Load("WindowLayouts/CardDungeonList");

            CSNetBase.CardMapInfo mapData = null;
            foreach(var M in MSceneData.Instance.mUserMapInfo.MapList)
            {
                if (M.nMapId == mapid)
                {
                    mapData = M;
                    break;
                }
            }

            // If the map id is not found, the constructor returns early and leaves mDungeonList
            // null and MapID 0, so Height and GetDungeonScreenPos need a map that was found.
            if (mapData == null)
            {
                return;
            }

            mMapId = mapData.nMapId;
            mDungeonList = new CtrlCardDungeonList();
            mMovableWin = mDungeonList;
            mChildren.Add(mDungeonList);
            foreach (var Q in mapData.DungeonList)
            {
                // is dungeon pass.
                bool bTaken = Q.fProgress > 0.999 ? true : false;
                CtrlCardDungeonItem Qitem = new CtrlCardDungeonItem(Q.nDungeonId, bTaken);
                Qitem.SetName(Q.sDungeonName);
                Qitem.SetItemProgress(Q.fItemProgress);
                Qitem.SetProgress(Q.fProgress);
                // SetCardStatus also sets the row width, so it must run before AddDungeon measures
                // the row for the list width.
                Qitem.SetCardStatus(Q.CardStatus);
                mDungeonList.AddDungeon(Qitem);
            }
            if (mDungeonList.mRect.height > maxHeight)
            {
                mRect.height = maxHeight;
            }
            else
            {
                mRect.height = mDungeonList.mRect.height;
            }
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
               if (mDungeonList.mRect.height < mRect.height)
               {
                   return mDungeonList.mRect.height;
               }
               return mRect.height;
            }
        }

        public uint MapID
        {
            get
            {
                return mMapId;
            }
        }
        public Vector3 GetDungeonScreenPos(uint dungeonId)
        {
            return mDungeonList.GetDungeonScreenPos(dungeonId);
        }
    }
}
