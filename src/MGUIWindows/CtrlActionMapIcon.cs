/*
 * Icon control for one action map. The constructor loads its layout, whose Create* hooks fill the
 * label, image and button fields, and Init then sets the icon, an element badge and either the
 * unlocked or the locked look from the team level. An unlocked map shows its collection rate from
 * the scene's action map list, and a locked one shows the required level. Clicks depend on the
 * inner icon button's enabled state and report that button's window name and the map id to the
 * callback. SetEventOn creates an alarm child on first use and afterwards only toggles it.
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;
using CSNetBase;

namespace MGUIWindows
{
    public class CtrlActionMapIcon : MWindowGameCtrl
    {
        MGameDefines.ActionMap mActionMapData;

        MSmallTeamStatusLabel mTxtLv;
        MSmallTeamStatusLabel mtxtCollectRate;
     
        MWinImage mLockIcon;
        MWinImage mimgEnterLv;
        MWinImage mimgCollectRate;
        MWinImage mimgElement;
        MWinImageBtn mIconBtn;

        CtrlMainFuncAlarm mAlarm;

        public CtrlActionMapIcon(MGameDefines.ActionMap mapinfo)
        {
            mActionMapData = mapinfo;
            // Load must run before Init, because Init uses fields that are only assigned while the
            // layout creates its children.
            Load("WindowLayouts/ActionMapIcon");
            Init();
        }

        public uint MapID
        {
            get
            {
                return mActionMapData.ID;
            }
        }

        protected void Init()
        {
            uint teamlevel = MSceneData.Instance.GetTeamLevel();
            mIconBtn.InitImage(mActionMapData.IconGroup, mActionMapData.IconElement);

            string eleGroup = string.Empty;
            string eleElement = string.Empty;
            // Map ids 1 to 5 each pick one card element badge; any other id leaves eleGroup empty,
            // so the element image is left as it is.
            if (mActionMapData.ID == 1)
            {
                MGUIManager.Instance.GetLCardElement(MECardElement.ECardElement_Fire, ref eleGroup, ref eleElement);
            }
            else if (mActionMapData.ID == 2)
            {
                MGUIManager.Instance.GetLCardElement(MECardElement.ECardElement_Earth, ref eleGroup, ref eleElement);
            }
            else if (mActionMapData.ID == 3)
            {
                MGUIManager.Instance.GetLCardElement(MECardElement.ECardElement_Wood, ref eleGroup, ref eleElement);
            }
            else if (mActionMapData.ID == 4)
            {
                MGUIManager.Instance.GetLCardElement(MECardElement.ECardElement_Water, ref eleGroup, ref eleElement);
            }
            else if (mActionMapData.ID == 5)
            {
                MGUIManager.Instance.GetLCardElement(MECardElement.ECardElement_Gold, ref eleGroup, ref eleElement);
            }
            if (eleGroup != string.Empty)
            {
                mimgElement.InitImage(eleGroup, eleElement);
            }

            // Example: at team level 10 a map with MinLv 10 is unlocked; with MinLv 12 it is
            // locked and the label reads "LV12".
            if (teamlevel >= mActionMapData.MinLv)
            {
                mLockIcon.Show(false);
                mIconBtn.Enable(true);
                mTxtLv.SetText(string.Empty);
                mimgEnterLv.Show(false);
                mimgCollectRate.Show(true);

                // The rate is cleared first, so a map missing from the list shows an empty rate;
                // if several entries share the id, the last one wins.
                mtxtCollectRate.SetText(string.Empty);
                foreach (ActionMapInfo info in MSceneData.Instance.mActionMapList.lInfos)
                {
                    if( info.nMapId == mActionMapData.ID )
                    {
                        mtxtCollectRate.SetText(info.nCollectRate.ToString());
                    }
                }
            }
            else
            {
                mLockIcon.Show(true);
                mIconBtn.Enable(false);
                string sTeamLevel = "LV" + mActionMapData.MinLv.ToString();
                mTxtLv.SetText(sTeamLevel);
                mimgEnterLv.Show(true);
                mimgCollectRate.Show(false);
                mtxtCollectRate.SetText(string.Empty);
            }
        }

        public void SetEventOn(bool IsOn)
        {
            if (IsOn)
            {
                if (mAlarm != null)
                {
                    mAlarm.Show(true);
                }
                else
                {
                    // The alarm is placed at the left edge, 8 scaled units down, and kept as a
                    // child so later calls only show or hide it.
                    mAlarm = new CtrlMainFuncAlarm();
                    mAlarm.mRect.x = 0.0f;
                    mAlarm.mRect.y = GetScreenScale(8);
                    mChildren.Add(mAlarm);
                }

                mAlarm.SetText("E");
            }
            else
            {
                if (mAlarm != null)
                {
                    mAlarm.Show(false);
                }
            }
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtlv")
            {
                mTxtLv = new MSmallTeamStatusLabel();
                return mTxtLv;
            }
            if (winName == "txtCollectRate")
            {
                mtxtCollectRate = new MSmallTeamStatusLabel();
                return mtxtCollectRate;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "lockicon")
            {
                mLockIcon = new MWinImage();
                return mLockIcon;
            }
            if (winName == "actionmap_icon")
            {
                mIconBtn = new MWinImageBtn();
                return mIconBtn;
            }
            if (winName == "imgEnterLv")
            {
                mimgEnterLv = new MWinImage();
                return mimgEnterLv;
            }
            if (winName == "imgCollectRate")
            {
                mimgCollectRate = new MWinImage();
                return mimgCollectRate;
            }
            if (winName == "imgElement")
            {
                mimgElement = new MWinImage();
                return mimgElement;
            }
            return base.CreateImage(winName);
        }

        public override void OnMousePressed()
        {
            if (Event.current.type != EventType.Used)
            {
                // The press is passed on and the event consumed only when it lands inside this
                // control and the button is enabled, so a press on a locked map is left unused.
                if (Contains(Event.current.mousePosition) && mIconBtn.bEnable)
                {
                    mIconBtn.OnMousePressed();
                    Event.current.Use();
                }
            }
        }

        public override void OnClick()
        {
            if (false == mIconBtn.bEnable)
            {
                return;
            }
            if (mCallback != null)
            {
                // Reports the inner button's window name, not this control's, along with the map
                // id, then consumes the current event.
                mCallback.OnClicked(mIconBtn.mWinName, mActionMapData.ID);
                Event.current.Use();
            }
        }
    }
}
