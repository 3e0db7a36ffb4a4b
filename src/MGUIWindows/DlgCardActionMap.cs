/*
 * Draws the action map: one clickable icon for each action map entry in the database, placed at
 * its stored coordinates scaled to the screen and flagged when the scene data reports an event for
 * that map. The window is centred on screen after the icons are built. SetCallback routes the
 * clicks of all children through this window's OnClicked, while a press on the window itself
 * reports the window's own name with 0.
 */
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class DlgCardActionMap : MWindowGame, IGUICallback
    {
        List<CtrlActionMapIcon> mListMapIcon = new List<CtrlActionMapIcon>();

        public DlgCardActionMap()
        {
            Load("WindowLayouts/CardActionMap");

            foreach (MGameDefines.ActionMap mapInfo in MLDB.Instance.mDictActionMaps.Values)
            {
                CtrlActionMapIcon mapIcon = new CtrlActionMapIcon(mapInfo);
                // Map coordinates are scaled like other layout values and are offsets inside this
                // window.
                mapIcon.mRect.x = GetScreenScale(mapInfo.PosX);
                mapIcon.mRect.y = GetScreenScale(mapInfo.PosY);
                mapIcon.SetEventOn(MSceneData.Instance.IsActionMapEvent(mapInfo.ID));
                // Added to mChildren, the list SetCallback walks, and to mListMapIcon for typed
                // access.
                mChildren.Add(mapIcon);
                mListMapIcon.Add(mapIcon);
            }

            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0));
        }

        public List<CtrlActionMapIcon> MapIcons
        {
            get { return mListMapIcon; }
        }

        /// <summary>
        /// Returns the first icon in dictionary enumeration order, or null when the database has no
        /// action maps.
        /// </summary>
        public MWindow GetTutorialMapIcon()
        {
            if (mListMapIcon.Count > 0)
            {
                return mListMapIcon[0];
            }
            return null;
        }

        // the icons report through this window: only the icon's click, which carries the map id, goes on
        public override void SetCallback(IGUICallback callback)
        {
            mCallback = callback;

            foreach (MWindow window in mChildren)
            {
                window.SetCallback(this);
            }
        }

        public bool OnClicked(string winName, long param)
        {
            // With no callback set the click is reported as unhandled.
            if (mCallback == null || (winName == "actionmap_icon" && param == 0))
            {
                return false;
            }
            return mCallback.OnClicked(winName, param);
        }

        public override void OnMousePressed()
        {
            // Only an event no child has used reaches the callback; if the callback reports it
            // handled, the event is marked used so nothing else acts on it.
            if (Event.current.type != EventType.Used && mCallback != null)
            {
                if (mCallback.OnClicked(mWinName, 0))
                {
                    Event.current.Use();
                }
            }
        }
    }
}
