/*
 * Builds the battle-array base widgets: a name tag image chosen by base type, a map icon
 * summarising one base, a button that carries a base serial, and a modal detail dialog with live
 * countdowns. Each widget loads a layout, and its CreateImage and CreateLabel overrides map layout
 * element names to typed fields, which the data code then fills from a BattleArrayBaseInfo. Clicks
 * report to the callback with the base serial as param so the handler knows which base was chosen.
 * Countdowns are recomputed every draw from server-given seconds minus the time since
 * MSceneData.mBAUserInfoRecvTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CSNetBase;


namespace MGUIWindows
{
    public class BABaseNameTag : MGUIElements.MWinImage
    {
        public BABaseNameTag()
        {
            
        }

        /// <summary>
        /// Picks the tag image for each of five base types from the GUI_MainMenu_New image group;
        /// an unknown type leaves the current image unchanged.
        /// </summary>
        public void SetName(uint nBaseType)
        {
            switch (nBaseType)
            {
                case (uint)ENetBAType.ENetBAType_ShenWu:
                    {
                        InitImage("GUI_MainMenu_New", "BA_txt_qinglong");
                        break;
                    }
                case (uint)ENetBAType.ENetBAType_AnDi:
                    {
                        InitImage("GUI_MainMenu_New", "BA_txt_baihu");
                        break;
                    }
                case (uint)ENetBAType.ENetBAType_MingAn:
                    {
                        InitImage("GUI_MainMenu_New", "BA_txt_zhuque");
                        break;
                    }
                case (uint)ENetBAType.ENetBAType_SuiXin:
                    {
                        InitImage("GUI_MainMenu_New", "BA_txt_xuanwu");
                        break;
                    }
                case (uint)ENetBAType.ENetBAType_KuangBao:
                    {
                        InitImage("GUI_MainMenu_New", "BA_txt_qiling");
                        break;
                    }
                default:
                    break;
            }
        }
    }

    public class BattleArrayMapIcon : MGUIElements.MWindowGameCtrl
    {
        /// <summary>
        /// Serial of the base this icon shows, sent as the click param.
        /// </summary>
        protected long mnBaseSrl;
        protected MGUIElements.MWinImageBtn mMapIcon;
        protected BABaseNameTag mimgBaseNameTag;
        protected MGUIElements.MWinImage mimgShieldIcon;
        protected MGUIElements.MWinImage mimgDefenseIcon;
        protected MGUIElements.MWinImage mimgGMoneyIcon;
        protected MGUIElements.MWinLabel mtxtGMoney;
        /// <summary>
        /// Alpha applied to the whole icon while drawing.
        /// </summary>
        protected float mfAlpha = 1.0f;
        protected List<Rect> mChildBaseRect = new List<Rect>();

        /// <summary>
        /// The constructor relies on Load to fill the image and label fields through CreateImage
        /// and CreateLabel, so SetData must run after construction.
        /// </summary>
        public BattleArrayMapIcon()
        {
            this.Load("WindowLayouts/BattleArrayMapIcon");
        }

        /// <summary>
        /// The defense icon shows only when at least one log has bViewed 0 and bViewMode is false;
        /// the shield icon shows while shield time is left. The amount label adds ready and
        /// producing property: 120 ready and 30 producing gives "x 150".
        /// </summary>
        public void SetData(BattleArrayBaseInfo baseInfo,bool bViewMode)
        {
            mnBaseSrl = baseInfo.nSrl;
            mMapIcon.InitImage(baseInfo.IconGroup,baseInfo.IconElement);
            mimgBaseNameTag.SetName(baseInfo.BaseType);

            uint nDefneseLogCnt = 0;
            foreach (BattleArrayDefenseLog item in baseInfo.lDefenseLog)
            {
                if (item.bViewed == 0)
                {
                    nDefneseLogCnt++;
                }
            }
            if (nDefneseLogCnt > 0 && bViewMode == false)
            {
                mimgDefenseIcon.Show(true);
            }
            else
            {
                mimgDefenseIcon.Show(false);
            }
            
            if (baseInfo.nShieldTimeLeft > 0)
            {
                mimgShieldIcon.Show(true);
            }
            else
            {
                mimgShieldIcon.Show(false);
            }

            // Cash bases use the cash icon; every other property type uses the gmoney icon.
            if (baseInfo.PropertyType == (uint)EBAPropertyType.BAPropertyType_Cash)
            {
                mimgGMoneyIcon.InitImage("GUI_MainMenu", "cash_icon");
            }
            else
            {
                mimgGMoneyIcon.InitImage("GUI_MainMenu", "gmoney_icon");
            }

            mtxtGMoney.SetText("x " + (baseInfo.nReadyProperty + baseInfo.nProducing).ToString());            
        }

        /// <summary>
        /// Fires only when the pointer is inside the icon's rect, passing the base serial as param.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null && mRect.Contains(Event.current.mousePosition))
            {
                mCallback.OnClicked(mWinName,mnBaseSrl);
            }
        }

        /// <summary>
        /// Stores each created element in its field before returning it, so SetData can reach it
        /// later; names not listed go to the base factory.
        /// </summary>
        public override MGUIElements.MWindow CreateImage(string winName)
        {
            if (winName == "mapicon")
            {
                mMapIcon = new MGUIElements.MWinImageBtn();
                return mMapIcon;
            }
            else if (winName == "imgBaseNameTag")
            {
                mimgBaseNameTag = new BABaseNameTag();
                return mimgBaseNameTag;
            }
            else if (winName == "imgShieldIcon")
            {
                mimgShieldIcon = new MGUIElements.MWinImage();
                return mimgShieldIcon;
            }
            else if (winName == "imgDefenseIcon")
            {
                mimgDefenseIcon = new MGUIElements.MWinImage();
                return mimgDefenseIcon;
            }
            else if (winName == "imgGMoneyIcon")
            {
                mimgGMoneyIcon = new MGUIElements.MWinImage();
                return mimgGMoneyIcon;
            }

            return base.CreateImage(winName);
        }

        public override MGUIElements.MWindow CreateLabel(string winName)
        {
            if (winName == "txtGMoney")
            {
                mtxtGMoney = new MGUIElements.MWinLabel();
                return mtxtGMoney;
            }

            return base.CreateLabel(winName);
        }

        /// <summary>
        /// Tints GUI.color with mfAlpha while the children draw and restores the old colour
        /// afterwards, so later GUI drawing is not faded.
        /// </summary>
        public override void OnDraw()
        {
            if (!mbShow)
            {
                return;
            }

            Color oldColor = GUI.color;
            Color newColor = oldColor;
            newColor.a = mfAlpha;
            GUI.color = newColor;
            base.OnDraw();
            GUI.color = oldColor;
        }        
    }

    /// <summary>
    /// An image button that reports its base serial to the callback and then runs the base click
    /// behaviour; DlgBattleArrayBase sets the serial on its three action buttons.
    /// </summary>
    public class CtrlBattleArrayBaseBtn : MGUIElements.MWinImageBtn
    {
        public long mnBaseSrl;

        public CtrlBattleArrayBaseBtn()
        {
            
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnBaseSrl);
            }
            base.OnClick();
        }
    }

    /// <summary>
    /// Modal panel for one base, built in its constructor from the BattleArrayBaseInfo it keeps for
    /// the shield and production countdowns drawn later.
    /// </summary>
    public class DlgBattleArrayBase : MGUIElements.MWindowGame
    {
        protected MGUIElements.MWinImage mMapIcon;
        protected BABaseNameTag mimgBaseNameTag;
        protected MGUIElements.MWinImage mimgGMoneyIconProducing;
        protected MGUIElements.MWinImage mimgGMoneyIcon;
        protected MGUIElements.MWinLabel mtxtPropReady;
        protected MGUIElements.MWinLabel mtxtPropProducing;
        protected MGUIElements.MWinLabel mtxtProducingTime;
        protected MGUIElements.MWinLabel mtxtShieldTime;
        protected CtrlBattleArrayBaseBtn mbtnBaseDefenseLog;
        public CtrlBattleArrayBaseBtn mbtnBaseGetProperty;
        protected CtrlBattleArrayBaseBtn mbtnBaseBuyShield;
        protected CtrlMainFuncAlarm mAlarm;

        protected BattleArrayBaseInfo mbaseinfo;

        /// <summary>
        /// Load must come first because it creates the widget fields used below. Static texts are
        /// set here, and the time labels are left for OnDraw when a countdown applies.
        /// </summary>
        public DlgBattleArrayBase(BattleArrayBaseInfo baseinfo)
        {
            this.Load("WindowLayouts/BattleArrayBase");
            mbaseinfo = baseinfo;

            mMapIcon.InitImage(baseinfo.IconGroup, baseinfo.IconElement);
            mimgBaseNameTag.SetName(baseinfo.BaseType);

            if (baseinfo.PropertyType == (uint)EBAPropertyType.BAPropertyType_Cash)
            {
                mimgGMoneyIcon.InitImage("GUI_MainMenu", "cash_icon");
                mimgGMoneyIconProducing.InitImage("GUI_MainMenu", "cash_icon");
            }
            else
            {
                mimgGMoneyIcon.InitImage("GUI_MainMenu", "gmoney_icon");
                mimgGMoneyIconProducing.InitImage("GUI_MainMenu", "gmoney_icon");
            }

            mtxtPropReady.SetText("x " + baseinfo.nReadyProperty.ToString());

            // With nothing ready, the producing label shows the producing amount plus a localized
            // suffix if something is producing. With property ready and no next-ready time, it
            // shows the reach-max text. Other cases are filled by the countdown in OnDraw.
            if (baseinfo.nReadyProperty == 0)
            {
                if (baseinfo.nProducing > 0)
                {
                    mtxtProducingTime.SetText(baseinfo.nProducing.ToString() + MLDB.Instance.GetString("DlgBattleArrayBase_Producing"));
                }
            }
            else
            {
                if (baseinfo.nNextReadyTime <= 0)
                {
                    mtxtProducingTime.SetText(MLDB.Instance.GetString("DlgBattleArrayBase_ReachMax"));
                }
            }


            if (baseinfo.nProducing > 0)
            {
                string sFmt = string.Format(MLDB.Instance.GetString("BattleArray_PropProducing"),baseinfo.nProducing);
                mtxtPropProducing.SetText(sFmt);
                mimgGMoneyIconProducing.Show(true);
            }
            else
            {
                mimgGMoneyIconProducing.Show(false);
            }
            // No shield gets a fixed text here; an active shield is formatted on each draw.
            if (mbaseinfo.nShieldTimeLeft <= 0)
            {
                mtxtShieldTime.SetText(MLDB.Instance.GetString("DlgBattleArrayBase_NoShield"));
            }

            // Unviewed defense logs are counted as in BattleArrayMapIcon. A count above zero adds
            // an alarm badge, placed 8 scaled units up and left of the defense log button, that
            // shows the count.
            uint nDefneseLogCnt = 0;
            foreach (BattleArrayDefenseLog item in baseinfo.lDefenseLog)
            {
                if (item.bViewed == 0)
                {
                    nDefneseLogCnt++;
                }
            }
            if (nDefneseLogCnt > 0)
            {
                mAlarm = new CtrlMainFuncAlarm();
                mChildren.Add(mAlarm);
                mAlarm.mRect.x = mbtnBaseDefenseLog.mRect.x - GetScreenScale(8.0f);
                mAlarm.mRect.y = mbtnBaseDefenseLog.mRect.y - GetScreenScale(8.0f);
                mAlarm.SetText(nDefneseLogCnt.ToString());
            }

            // All three buttons carry the serial so their clicks identify this base.
            mbtnBaseDefenseLog.mnBaseSrl = baseinfo.nSrl;
            mbtnBaseGetProperty.mnBaseSrl = baseinfo.nSrl;
            mbtnBaseBuyShield.mnBaseSrl = baseinfo.nSrl;
           
            // Centres the panel, using the size mRect holds after Load.
            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f, (Screen.height - mRect.height) / 2.0f, 0));
        }

        /// <summary>
        /// Claims every screen point, so any containment check treats the whole screen as part of
        /// this dialog.
        /// </summary>
        public override bool Contains(Vector2 screenPos)
        {
            return true;
        }

        /// <summary>
        /// Reports the dialog's name with param 0 only for clicks outside its rect.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null && !mRect.Contains(Event.current.mousePosition))
            {
                mCallback.OnClicked(mWinName, 0);
            }
        }

        public override void OnDraw()
        {
            if (!mbShow)
            {
                return;
            }
            // Seconds since the base data arrived; the server's remaining times count from that
            // moment.
            TimeSpan passed = DateTime.Now.Subtract(MSceneData.Instance.mBAUserInfoRecvTime);

            
            if(mbaseinfo.nShieldTimeLeft > 0)
            {
                // Example: a shield of 3800 seconds received 74.4 seconds ago leaves 3725.6, so
                // nHour = 3725 / 3600 = 1, nMin = floor(125.6) / 60 = 2 and nSec = floor(5.6) = 5,
                // and the hour format gets 1 and 2. Under an hour, the minute format gets minutes
                // and seconds.
                float fShieldSecondsLeft = mbaseinfo.nShieldTimeLeft - (float)passed.TotalSeconds;
                if (fShieldSecondsLeft <= 0.0f)
                {
                    // An expired shield hides the label instead of showing zero.
                    mtxtShieldTime.Show(false);
                }
                else
                {
                    mtxtShieldTime.Show(true);
                    mtxtShieldTime.SetTextColor(Color.red);
                    int shieldSecondsLeftInt = Mathf.FloorToInt(fShieldSecondsLeft);

                    int nHour = shieldSecondsLeftInt / 3600;
                    int nMin = Mathf.FloorToInt(fShieldSecondsLeft - nHour * 3600) / 60;
                    int nSec = Mathf.FloorToInt(fShieldSecondsLeft - nHour * 3600 - nMin * 60);

                    if (nHour > 0)
                    {
                        string shieldFmt = string.Format(MLDB.Instance.GetString("BattleArray_ShieldLeftHour"), nHour,nMin);
                        mtxtShieldTime.SetText(shieldFmt);
                    }
                    else
                    {
                        string shieldFmt = string.Format(MLDB.Instance.GetString("BattleArray_ShieldLeftMin"), nMin, nSec);
                        mtxtShieldTime.SetText(shieldFmt);
                    }  
                }
            }

            if (mbaseinfo.nNextReadyTime > 0)
            {
                // Same hour, minute and second split for the next-ready countdown, shown only
                // while something is producing and hidden once it runs out.
                float fProducingSecondsLeft = mbaseinfo.nNextReadyTime - (float)passed.TotalSeconds;
                if (fProducingSecondsLeft <= 0.0f)
                {
                    mtxtProducingTime.Show(false);
                }
                else
                {
                    if (mbaseinfo.nProducing > 0)
                    {
                        mtxtProducingTime.Show(true);
                        int producingSecondsLeftInt = Mathf.FloorToInt(fProducingSecondsLeft);
                        int nHour = producingSecondsLeftInt / 3600;
                        int nMin = Mathf.FloorToInt(fProducingSecondsLeft - nHour * 3600) / 60;
                        int nSec = Mathf.FloorToInt(fProducingSecondsLeft - nHour * 3600 - nMin * 60);

                        if (nHour > 0)
                        {
                            string producingFmt = string.Format(MLDB.Instance.GetString("BattleArray_ProducingLeftHour"), nHour, nMin);
                            mtxtProducingTime.SetText(producingFmt);
                        }
                        else
                        {
                            string producingFmt = string.Format(MLDB.Instance.GetString("BattleArray_ProducingLeftMin"), nMin, nSec);
                            mtxtProducingTime.SetText(producingFmt);
                        }                        
                    }
                }
            }
            // Children draw after the labels are updated, so each frame shows the current times.
            base.OnDraw();
        }

        /// <summary>
        /// Maps the dialog's image element names to fields; the three buttons are
        /// CtrlBattleArrayBaseBtn so they can carry the base serial.
        /// </summary>
        public override MGUIElements.MWindow CreateImage(string winName)
        {
            if (winName == "mapicon")
            {
                mMapIcon = new MGUIElements.MWinImageBtn();
                return mMapIcon;
            }
            else if (winName == "imgBaseNameTag")
            {
                mimgBaseNameTag = new BABaseNameTag();
                return mimgBaseNameTag;
            }
            else if (winName == "imgGMoneyIconProducing")
            {
                mimgGMoneyIconProducing = new MGUIElements.MWinImage();
                return mimgGMoneyIconProducing;
            }
            else if (winName == "imgGMoneyIcon")
            {
                mimgGMoneyIcon = new MGUIElements.MWinImage();
                return mimgGMoneyIcon;
            }
            else if (winName == "btnBaseDefenseLog")
            {
                mbtnBaseDefenseLog = new CtrlBattleArrayBaseBtn();
                return mbtnBaseDefenseLog;
            }
            else if (winName == "btnBaseGetProperty")
            {
                mbtnBaseGetProperty = new CtrlBattleArrayBaseBtn();
                return mbtnBaseGetProperty;
            }
            else if (winName == "btnBaseBuyShield")
            {
                mbtnBaseBuyShield = new CtrlBattleArrayBaseBtn();
                return mbtnBaseBuyShield;
            }

            return base.CreateImage(winName);
        }

        /// <summary>
        /// Maps the four label element names to fields; other names go to the base factory.
        /// </summary>
        public override MGUIElements.MWindow CreateLabel(string winName)
        {
            if (winName == "txtPropReady")
            {
                mtxtPropReady = new MGUIElements.MWinLabel();
                return mtxtPropReady;
            }
            else if (winName == "txtPropProducing")
            {
                mtxtPropProducing = new MGUIElements.MWinLabel();
                return mtxtPropProducing;
            }
            if (winName == "txtProducingTime")
            {
                mtxtProducingTime = new MGUIElements.MWinLabel();
                return mtxtProducingTime;
            }
            else if (winName == "txtShieldTime")
            {
                mtxtShieldTime = new MGUIElements.MWinLabel();
                return mtxtShieldTime;
            }

            return base.CreateLabel(winName);
        }
    }
}
