/*
 * Popup for entering an action map. The constructor looks up the map and loads a layout whose
 * hooks create a junior and a senior entry row and a card collection button. It then fills the
 * rows with their entry items and centers itself on screen. Mouse moves and presses inside its
 * area are consumed, so windows beneath do not react to them.
 */
using System;
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class DlgActionMapEnterPopup : MWindowGame
    {
        MGameDefines.ActionMap mMapInfo;
        public CtrlActionMapEnterItem mJuniorItem;
        CtrlActionMapEnterItem mSeniorItem;
        CtrlActionMapCollectionBtn mCardCollectBtn;

        public DlgActionMapEnterPopup(uint mapid, float vMargin)
        {
            // An unknown map id falls back to a default ActionMap, so the popup still builds with
            // that object's default ids.
            if (MLDB.Instance.mDictActionMaps.ContainsKey(mapid))
            {
                mMapInfo = MLDB.Instance.mDictActionMaps[mapid];
            }
            else
            {
                mMapInfo = new MGameDefines.ActionMap();
            }

            // The map info must be set before Load, because the Create* hooks pass mMapInfo.ID to
            // the rows and the button.
            Load("WindowLayouts/ActionMapEnterPopup");
            UpdateContent();
            // Centering uses the size from the layout; a popup 200 wide on a 1000-wide screen
            // lands at x 400.
            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0.0f));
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

        public void UpdateContent()
        {
            // One ItemData instance serves both lookups, and a row is filled only when its item id
            // is found.
            ItemData item = new ItemData();
            if (MLDB.Instance.GetItemData(mMapInfo.EneterItemId, ref item))
            {
                mJuniorItem.InitContent(item);
            }

            if (MLDB.Instance.GetItemData(mMapInfo.SeniorEnterItemId, ref item))
            {
                mSeniorItem.InitContent(item);
            }
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "JuniorItem")
            {
                mJuniorItem = new CtrlActionMapEnterItem(mMapInfo.ID);
                return mJuniorItem;
            }
            if (winName == "SeniorItem")
            {
                mSeniorItem = new CtrlActionMapEnterItem(mMapInfo.ID);
                return mSeniorItem;
            }
            return base.CreateGroup(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "CardCollectBtn")
            {
                mCardCollectBtn = new CtrlActionMapCollectionBtn(mMapInfo.ID);
                return mCardCollectBtn;
            }
            return base.CreateImage(winName);
        }

        public override bool OnMouseMove(Vector2 delta)
        {
            Vector3 mousepos = new Vector3(Event.current.mousePosition.x, Event.current.mousePosition.y, 0.0f);
            if (Event.current.type != EventType.Used && Contains(mousepos))
            {
                Event.current.Use();
                return true;
            }
            return false;
        }

        public override void OnMousePressed()
        {
            // Presses inside the popup rectangle are consumed here; only presses outside it go on
            // to the base handling.
            if (mRect.Contains(Event.current.mousePosition))
            {
                Event.current.Use();
                return;
            }
            base.OnMousePressed();
        }
    }
}
