/*
 * Builds the battle-flow and card-menu panels from named window layouts, and draws floating damage
 * numbers. Each panel or control calls Load with a layout path. Its element fields are filled by
 * its CreateImage, CreateLabel or CreateGroup override when the name matches, and the constructors
 * use those fields straight after Load. Reward data in a GameNodeReward goes through a list group,
 * which lays out one item control per entry from left to right, inside a horizontal scroll
 * container. Auto-fight options stored in MSceneData decide when the meet-enemy panel fades itself
 * out. The animated pieces advance their timers by Time.deltaTime on each OnDraw.
 */
using System;
using System.Collections.Generic;
using MGUIElements;
using MGUIWindows;
using MGameDefines;
using UnityEngine;
using CSNetBase;
using NetCMD;

namespace MGUIWindows
{
    /// <summary>
    /// Panel shown when an enemy is met, either before a fight or after one. A checkbox lets teams
    /// above level 2 turn on the auto option that fits the current status. When that option is on,
    /// Update fades the panel out once it is still.
    /// </summary>
    public class DlgBattleMeetEnemy : HorizontalMoveFadablePanel
    {
        public enum EMeetStatus
        {
            EMeetBeforeFight = 0,
            EMeetAfterFight = 1
        }

        /// <summary>
        /// Fixed by the constructor. It picks which auto option, which checkbox text and which
        /// start button image the panel uses.
        /// </summary>
        private EMeetStatus mMeetStatus = EMeetStatus.EMeetBeforeFight;
        private MWinLabel mTxt;
        public MWinImageBtn mBtnStartFight;
        public MWinImageBtn mBtnBackFormation;

        private CtrlCheckBox mCheckBox;
        private SoundMgr mSoundmgr;

        /// <summary>
        /// VerticalMargin is taken off the screen height before the panel is centred vertically.
        /// The meet_enemy sound is started here and is only stopped by CleanUp, so callers must
        /// call CleanUp when the panel is discarded.
        /// </summary>
        public DlgBattleMeetEnemy(EMeetStatus status, SoundMgr soundmgr, float VerticalMargin)
        {
            Load("WindowLayouts/BattleMeetEnemy");

            // The checkbox is added by code rather than by the layout, so it is centred using the
            // panel size that Load has just set, with a scaled gap of 20 above the bottom edge.
            mCheckBox = new CtrlCheckBox();
            mCheckBox.mRect.x = (mRect.width - mCheckBox.mRect.width) / 2;
            mCheckBox.mRect.y = mRect.height - mCheckBox.mRect.height - GetScreenScale(20);
            mChildren.Add(mCheckBox);

            // Rest position is centred horizontally. mHidePosX is the right screen edge, where the
            // panel sits when it is moved off-screen.
            mFixedPosX = (Screen.width - mRect.width) / 2;
            mFixedPosY = (Screen.height - VerticalMargin - mRect.height) * 0.5f;

            mHidePosX = Screen.width;

            mMeetStatus = status;

            // Runs after mMeetStatus is set, because the checkbox state and text depend on the
            // status.
            UpdateCheckBox();

            // mBtnStartFight is only assigned when the layout contains an element named
            // StartFight, so that element must exist before this line runs.
            if (status == EMeetStatus.EMeetAfterFight)
            {
                mBtnStartFight.InitImage("GUI_MainMenu_New", "battle_meet_enemy_keepfight");
            }

            Vector3 TargetPos = new Vector3(mFixedPosX, mHidePosX, 0);
            SetScreenPos(TargetPos);

            mSoundmgr = soundmgr;
            if (mSoundmgr != null)
                mSoundmgr.PlaySound("meet_enemy", true);

        }

        public EMeetStatus MeetStatus
        {
            get { return mMeetStatus; }
        }

        /// <summary>
        /// Only stops the looping sound that the constructor started, and does nothing when no
        /// SoundMgr was given.
        /// </summary>
        public void CleanUp()
        {
            if (mSoundmgr != null)
                mSoundmgr.StopSound("meet_enemy");
        }

        /// <summary>
        /// Has no effect unless the auto option for the current status is set. While the panel is
        /// moving or already fading it returns and tries again on a later call, so the fade-out
        /// starts only once the panel is at rest.
        /// </summary>
        public void Update()
        {
            if (mMeetStatus == EMeetStatus.EMeetBeforeFight
                && MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Fight))
            {
                if (IsMoving() || IsFading)
                {
                    return;
                }
                StartFadeOut();
            }
            else if (mMeetStatus == EMeetStatus.EMeetAfterFight
                && MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_FightAgain))
            {
                if (IsMoving() || IsFading)
                {
                    return;
                }
                StartFadeOut();
            }
        }

        /// <summary>
        /// Handler for the checkbox. Below team level 3 no option changes, but Update and
        /// UpdateCheckBox still run, so the checkbox stays hidden.
        /// </summary>
        public void ToggleCheckBox()
        {
			if(MSceneData.Instance.GetTeamLevel() > 2)
            {
                if (mMeetStatus == EMeetStatus.EMeetBeforeFight)
                {
                    MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_Fight);
                    // Sends the whole updated option bitmask from the account data to the network
                    // manager, not only the bit that was toggled.
                    NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
                    // Turning the option off calls RestoreFade, which undoes a fade-out that may
                    // already have started.
                    if (!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Fight))
                    {
                        RestoreFade();
                    }
                }
                else if (mMeetStatus == EMeetStatus.EMeetAfterFight)
                {
					MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_FightAgain);

                    NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
                    if (!MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_FightAgain))
                    {
                        RestoreFade();
                    }
                }
            }
            // Turning the option on takes effect at once, because Update can start the fade-out in
            // this same call.
            Update();
            UpdateCheckBox();
        }

        /// <summary>
        /// Keeps the checkbox in step with MSceneData. It is hidden at team level 2 or lower.
        /// Otherwise it shows the auto-fight flag before a fight, or the fight-again flag after
        /// one, with the matching localized text.
        /// </summary>
        protected void UpdateCheckBox()
        {
			if(MSceneData.Instance.GetTeamLevel() > 2)
            {
                mCheckBox.Show(true);
                if (mMeetStatus == EMeetStatus.EMeetBeforeFight)
                {
                    mCheckBox.Check(MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Fight));
                    mCheckBox.SetText(MLDB.Instance.GetString("BattleMeetEnemy_AutoFight"));
                }
                else if (mMeetStatus == EMeetStatus.EMeetAfterFight)
                {
					mCheckBox.Check(MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_FightAgain));
                    mCheckBox.SetText(MLDB.Instance.GetString("BattleMeetEnemy_AutoFightAgain"));
                }
            }
            else
            {
                mCheckBox.Show(false);
            }
        }

        /// <summary>
        /// Applies one alpha value to the label, both buttons (image and text) and the code-added
        /// checkbox, so they fade together.
        /// </summary>
        protected override void FadeChildren(float alpha)
        {
            mTxt.SetTextAlpha(alpha);
            mBtnStartFight.SetImgAlpha(alpha);
            mBtnStartFight.SetTextAlpha(alpha);
            mBtnBackFormation.SetImgAlpha(alpha);
            mBtnBackFormation.SetTextAlpha(alpha);

            mCheckBox.SetAlpha(alpha);
        }

        public void SetMeetText(string txt)
        {
            mTxt.SetText(txt);
        }

        /// <summary>
        /// Layout factory hook. It keeps references to the two named buttons and passes any other
        /// name to the base class.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "BackFormation")
            {
                mBtnBackFormation = new MWinImageBtn();
                return mBtnBackFormation;
            }
            else if (winName == "StartFight")
            {
                mBtnStartFight = new MWinImageBtn();
                return mBtnStartFight;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtStartFight")
            {
                mTxt = new MWinLabel();
                return mTxt;
            }
            return base.CreateLabel(winName);
        }
    }

    /// <summary>
    /// Yes/no dialog for reviving in battle. It shows the energy and money costs it is given and is
    /// centred on the screen.
    /// </summary>
    public class DlgBattleReviveMsgBox : MWindowGame
    {
        protected MTeamStatusLabel mtxtNeedEnergy;
        protected MTeamStatusLabel mtxtNeedGMoney;
        protected MWinImageBtn mBattleReviveBtnYes;
        protected MWinImageBtn mBattleReviveBtnNo;

        /// <summary>
        /// Both amounts are written as plain decimal text. The layout must provide the
        /// txtNeedEnergy and txtNeedGMoney labels, or these calls have no label to use.
        /// </summary>
        public DlgBattleReviveMsgBox(uint nReviveMoney, uint nUseEnergy)
        {
            Load("WindowLayouts/BattleReviveMsgBox");

            mtxtNeedEnergy.SetText(nUseEnergy.ToString());
            mtxtNeedGMoney.SetText(nReviveMoney.ToString());

            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2, (Screen.height - mRect.height) / 2, 0));
        }

         public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtNeedEnergy")
            {
                mtxtNeedEnergy = new MTeamStatusLabel();
                return mtxtNeedEnergy;
            }
            else if (winName == "txtNeedGMoney")
            {
                mtxtNeedGMoney = new MTeamStatusLabel();
                return mtxtNeedGMoney;
            }

            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "BattleReviveBtnYes")
            {
                mBattleReviveBtnYes = new MWinImageBtn();
                return mBattleReviveBtnYes;
            }
            else if (winName == "BattleReviveBtnNo")
            {
                mBattleReviveBtnNo = new MWinImageBtn();
                return mBattleReviveBtnNo;
            }

            return base.CreateImage(winName);
        }
    }

    /// <summary>
    /// Small reward entry that shows only an icon, with no count label.
    /// </summary>
    public class CtrlSmallRewardListItem : MWindowGameCtrl
    {
        private MWinImage mItemIcon;

        public CtrlSmallRewardListItem()
        {
            Load("WindowLayouts/SmallRewardListItem");
        }

        /// <summary>
        /// Shows the shared GMoney icon that MGUIManager supplies.
        /// </summary>
        public void SetGMoney(uint nGMoney)
        {
            mItemIcon.InitImage(MGUIManager.Instance.msGMoneyItemGroup, MGUIManager.Instance.msGMoneyItemElement);
        }

        public void SetCash(uint nCash)
        {
            mItemIcon.InitImage(MGUIManager.Instance.msCashItemGroup, MGUIManager.Instance.msCashItemElement);
        }

        public void SetExp(uint nExp)
        {
            mItemIcon.InitImage(MGUIManager.Instance.msExpItemGroup, MGUIManager.Instance.msExpItemElement);
        }

        /// <summary>
        /// Card and item entries take the icon group and element that the caller looked up.
        /// </summary>
        public void SetCard(string sGroup, string sElement)
        {
            mItemIcon.InitImage(sGroup, sElement);
        }

        public void SetItem(string sGroup, string sElement, uint nCount)
        {
            mItemIcon.InitImage(sGroup, sElement);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "itemicon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            return base.CreateImage(winName);
        }
    }

    /// <summary>
    /// Row of small reward icons built from a reward: cards first, then dropped items.
    /// </summary>
    class CtrlSmallRewardList : MWinGroup
    {
        public CtrlSmallRewardList()
        {
        }

        /// <summary>
        /// Rebuilds the row from scratch on each call. Cards with no CardBase and items that
        /// GetItemData cannot resolve are skipped, so they leave no gap. Each entry is placed at
        /// the running x and then x moves on by the entry width plus a scaled gap of 5.
        /// </summary>
        public void SetReward(CSNetBase.GameNodeReward reward)
        {
            mChildren.Clear();

            float nBeginx = 0.0f;

            if (reward.Cards.Count > 0)
            {
                foreach (UInt32 id in reward.Cards)
                {
                    MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(id);
                    if (cardBase != null)
                    {
                        CtrlSmallRewardListItem item = new CtrlSmallRewardListItem();
                        item.SetCard(cardBase.IconGroup, cardBase.IconElement);
                        mChildren.Add(item);

                        item.mRect.x = nBeginx;
                        nBeginx += item.mRect.width + GetScreenScale(5);
                    }
                }
            }

            if (reward.DropList.Count > 0)
            {
                foreach (ItemBase item in reward.DropList)
                {
                    ItemData itemdata = new ItemData();
                    if (MLDB.Instance.GetItemData(item.nItemID, ref itemdata))
                    {
                        CtrlSmallRewardListItem listItem = new CtrlSmallRewardListItem();
                        listItem.SetItem(itemdata.IconGroup, itemdata.IconElement, item.nItemCount);
                        mChildren.Add(listItem);

                        listItem.mRect.x = nBeginx;
                        nBeginx += listItem.mRect.width + GetScreenScale(5);
                    }
                }
            }

            if (mChildren.Count > 0)
            {
                // Removes the last trailing gap. With three entries 60 wide and a gap of 5,
                // nBeginx ends at 195 and the width becomes 190. The height is taken from the
                // first child, so all entries are assumed to be the same height. When the reward
                // yields no entries, the previous size is kept.
                mRect.width = nBeginx - GetScreenScale(5);
                mRect.height = mChildren[0].mRect.height;
            }


        }
    }

    /// <summary>
    /// Horizontal scroll wrapper around a CtrlSmallRewardList.
    /// </summary>
    public class CtrlSmallRewardListContainer : MWinHorizonScrollCtrl
    {
        private CtrlSmallRewardList mItemList;

        public CtrlSmallRewardListContainer()
        {
            mItemList = new CtrlSmallRewardList();
            // The inner list is both the child that is drawn and the window that the scroll
            // control moves.
            mMovableWin = mItemList;
            mChildren.Add(mItemList);
        }

        public void SetReward(CSNetBase.GameNodeReward reward)
        {
            mItemList.SetReward(reward);
        }
    }


    /// <summary>
    /// Boss encounter panel. It shows the boss type, the skip and invite rules, and a row of the
    /// boss drop rewards.
    /// </summary>
    public class DlgBattleMeetBoss : HorizontalMoveFadablePanel
    {
        private MWinLabel mtxtBossType;
        private MWinLabel mtxtSkip;
        public MWinImageBtn mBtnStartFight;
        public MWinImageBtn mBtnBackFormation;


        protected CtrlSmallRewardListContainer mRewardList;


        /// <summary>
        /// Reads only lBattleData[0], so nodeinfo must have at least one battle entry. When bLick
        /// is true, the text always says the boss cannot be skipped and gives no invite
        /// information.
        /// </summary>
        public DlgBattleMeetBoss(CSNetBase.GameNodeInfo nodeinfo, bool bLick, float VerticalMargin)
        {
            Load("WindowLayouts/BattleMeetBoss");
            mFixedPosX = (Screen.width - mRect.width) / 2;
            mFixedPosY = (Screen.height - VerticalMargin - mRect.height) * 0.5f;
            mHidePosX = Screen.width;
            // The localized key is built from the numeric boss type. For example, a bBossType of 2
            // looks up MeetBoss_Type2.
            string typeStr = "MeetBoss_Type" + nodeinfo.lBattleData[0].bBossType.ToString();
            mtxtBossType.SetText(MLDB.Instance.GetString(typeStr));

            if (!bLick)
            {
                string skip = MLDB.Instance.GetString("MeetBoss_CanSkip");
                // A bSkip of 0 or less means the boss cannot be skipped. Any positive value keeps
                // the "can skip" text.
                if (nodeinfo.lBattleData[0].bSkip <= 0)
                    skip = MLDB.Instance.GetString("MeetBoss_CantSkip");

                // The invite state is added after a "/ " separator, giving text of the form "<skip
                // text>/ <invite text>".
                if (nodeinfo.lBattleData[0].bInvite > 0)
                    skip = skip + "/ " + MLDB.Instance.GetString("MeetBoss_CanInvite");
                else
                    skip = skip + "/ " + MLDB.Instance.GetString("MeetBoss_CantInvite");

                mtxtSkip.SetText(skip);
            }

            else
            {
                string skip = MLDB.Instance.GetString("MeetBoss_CantSkip");
                mtxtSkip.SetText(skip);
            }

            // mRewardList exists only if the layout has a groupItems element, which CreateGroup
            // turns into the scroll container.
            mRewardList.SetReward(nodeinfo.lBattleData[0].Drop);

            Vector3 TargetPos = new Vector3(mFixedPosX, mHidePosX, 0);
            SetScreenPos(TargetPos);
        }

        protected override void FadeChildren(float alpha)
        {
            mtxtBossType.SetTextAlpha(alpha);
            mtxtSkip.SetTextAlpha(alpha);
            mBtnStartFight.SetImgAlpha(alpha);
            mBtnStartFight.SetTextAlpha(alpha);
            mBtnBackFormation.SetImgAlpha(alpha);
            mBtnBackFormation.SetTextAlpha(alpha);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "BossBackFormation")
            {
                mBtnBackFormation = new MWinImageBtn();
                return mBtnBackFormation;
            }
            else if (winName == "BossStartFight")
            {
                mBtnStartFight = new MWinImageBtn();
                return mBtnStartFight;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtSkip")
            {
                mtxtSkip = new MWinLabel();
                return mtxtSkip;
            }
            else if (winName == "txtBossType")
            {
                mtxtBossType = new MWinLabel();
                return mtxtBossType;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "groupItems")
            {
                mRewardList = new CtrlSmallRewardListContainer();
                return mRewardList;
            }
            return base.CreateGroup(winName);
        }
    }

    //战斗伤害
    public class CardBattleDamgeDisplay
    {
        /// <summary>
        /// Screen position of the top-left corner where the first glyph is drawn.
        /// </summary>
        private UnityEngine.Vector3 mPosition;
        public float mAlpha;
        /// <summary>
        /// Counts down from mLifetime in OnDraw. The display is alive while this stays above zero.
        /// </summary>
        private float mTimeLeft;

        /// <summary>
        /// Public timing fields. The formulas in OnDraw divide by the literal values 0.4 and 0.1,
        /// so they assume that mFadeInTime and mFadeOutTime keep their starting values of 0.4 and
        /// 0.1.
        /// </summary>
        public float mLifetime = 1.3f;      // 动画持续时间
        public float mFadeInTime = 0.4f;
        public float mFadeInScale = 3f;
        public float mFadeOutTime = 0.1f;
        public string mText;

        /// <summary>
        /// Starts equal to the default mFadeInScale, so the first frame draws at the full fade-in
        /// size.
        /// </summary>
        private float mScale = 3f;

        private MFontDisplay mFont;

        /// <summary>
        /// Builds the glyph images for the text once, up front. The font scale follows the screen
        /// width against a base of 960, so a 1920-pixel-wide screen gives a scale of 2.
        /// </summary>
        public CardBattleDamgeDisplay(string fontName, UnityEngine.Vector3 pos, string text)
        {
            mPosition = pos;
            mText = text;
                        
            mTimeLeft = mLifetime;
                        
            mFont = new MFontDisplay();
            float fntScale = Screen.width / 960f;
            MGUIManager.Instance.GetImageFont(fontName, mText, fntScale, ref mFont);
        }

        /// <summary>
        /// mTimeLeft only goes down inside OnDraw, so a display that is never drawn, or has a null
        /// mFont, stays alive.
        /// </summary>
        public bool IsAlive()
        {
            return mTimeLeft > 0;
        }

        /// <summary>
        /// Advances the animation by one frame and draws it, so it must be called once per frame
        /// until IsAlive is false.
        /// </summary>
        public void OnDraw()
        {
            if (mFont == null)
                return;

            mTimeLeft -= Time.deltaTime;
            // Fade-in phase. Alpha rises from 0 to 1 while the scale shrinks from mFadeInScale to
            // 1. For example, 0.1 s in, mFadeInTime is 0.3, alpha is (0.4-0.3)/0.4 = 0.25, and the
            // scale is 1 + 2*0.3/0.4 = 2.5.
            if (mFadeInTime > 0)
            {
                mFadeInTime -= Time.deltaTime;
                mAlpha = (0.4f - mFadeInTime) / 0.4f;
                mScale = 1.0f + (mFadeInScale - 1.0f) * mFadeInTime / 0.4f;
            }
            else if (mTimeLeft + 0.1f >= mLifetime)
            {
                mFadeOutTime -= Time.deltaTime;
                mAlpha = mFadeOutTime / 0.1f;
            }
            else
            {
                // After the fade-in, the text is drawn at full opacity and normal size.
                mAlpha = 1;
                mScale = 1f;
            }

            float x = mPosition.x;
            // The global GUI colour is saved and restored around the draw, so the alpha change
            // does not affect other GUI drawing.
            Color old = GUI.color;
            Color color = old;
            color.a = mAlpha;
            GUI.color = color;
            // Glyphs are drawn left to right from a fixed top-left corner, each one widened by
            // mScale. During fade-in the text therefore grows to the right and downward from
            // mPosition, not around its centre.
            foreach (MGUIElements.MImageDisplay img in mFont.listElement)
            {
                GUI.DrawTextureWithTexCoords(new Rect(x, mPosition.y, img.pixelSize.x * mScale, img.pixelSize.y * mScale), img.mTexture, img.texCoords);
                x += (img.pixelSize.x*mScale);
            }
            GUI.color = old;
        }
    }

    /// <summary>
    /// Strip across the top of the battle screen that shows the names and levels of the player's
    /// card and the enemy's card.
    /// </summary>
    public class DlgBattleFightCardStatus : MWindowGame
    {
        private MWinLabel mTxtPlayer;
        private MWinLabel mTxtEnemy;

        /// <summary>
        /// The panel is stretched to the full screen width. The enemy label is then right-aligned
        /// with a scaled margin of 100, and the strip is placed at a scaled height of 57.
        /// </summary>
        public DlgBattleFightCardStatus()
        {
            Load("WindowLayouts/BattleFightCardStatusBg");
            mRect.width = Screen.width;
            mTxtEnemy.mRect.x = mRect.width - mTxtEnemy.mRect.width - GetScreenScale(100);
            SetScreenPos(new Vector3(0, GetScreenScale(57), 0));
        }

        /// <summary>
        /// Looks the card up by its inventory serial number. If no CardBase is found, the label
        /// keeps its previous text.
        /// </summary>
        public void SetPlayer(long cardsrl)
        {
            MGameDefines.CardBase cardBase = MSceneData.Instance.GetInvenCardBase(cardsrl);
            if (cardBase != null)
            {
                uint cardLevel = MSceneData.Instance.GetCardLv(cardsrl);

                // Produces text such as "Name     LV 12", with five spaces before the level.
                mTxtPlayer.SetText(cardBase.Name + "     LV " + cardLevel.ToString());
            }
        }

        public void SetPlayerName(string sName)
        {
            mTxtPlayer.SetText(sName);
        }

        /// <summary>
        /// Enemy cards are looked up by CardId in the static database, not in the inventory, and
        /// use the level that the NPC info carries.
        /// </summary>
        public void SetEnemy(NpcCardInfo npc)
        {
            MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(npc.CardId);
            if (cardBase != null)
            {
                mTxtEnemy.SetText(cardBase.Name + "     LV " + npc.CardLv.ToString());
            }
        }

        public void SetEnemyName(string sName)
        {
            mTxtEnemy.SetText(sName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtPlayer")
            {
                mTxtPlayer = new MWinLabel();
                return mTxtPlayer;
            }
            else if (winName == "txtEnemy")
            {
                mTxtEnemy = new MWinLabel();
                return mTxtEnemy;
            }
            return base.CreateLabel(winName);
        }
    }

    /// <summary>
    /// Reward entry with an icon and a count label. A card reward replaces the icon with a small
    /// card control.
    /// </summary>
    public class CtrlBattleRewardListItem : MWindowGameCtrl
    {
        private MItemCntLabel mItemCount;
        private MWinImage mItemIcon;

        public CtrlBattleRewardListItem()
        {
            Load("WindowLayouts/BattleRewardListItem");
        }

        public void SetGMoney(uint nGMoney)
        {
            mItemIcon.InitImage(MGUIManager.Instance.msGMoneyItemGroup, MGUIManager.Instance.msGMoneyItemElement);
            mItemCount.SetText(nGMoney.ToString());
        }

        public void SetCash(uint nCash)
        {
            mItemIcon.InitImage(MGUIManager.Instance.msCashItemGroup, MGUIManager.Instance.msCashItemElement);
            mItemCount.SetText(nCash.ToString());
        }

        public void SetExp(uint nExp)
        {
            mItemIcon.InitImage(MGUIManager.Instance.msExpItemGroup, MGUIManager.Instance.msExpItemElement);
            mItemCount.SetText(nExp.ToString());
        }

        /// <summary>
        /// Adds a new CtrlCardSmall each time it is called and hides the icon image. The count
        /// label is not set for cards.
        /// </summary>
        public void SetCard(MGameDefines.CardBase data)
        {
            CtrlCardSmall cardCtrl = new CtrlCardSmall();
             
            cardCtrl.ResetBaseData(data);
            // The card control takes the icon's rectangle, so it sits exactly where the icon was.
            cardCtrl.mRect = mItemIcon.mRect;
            mItemIcon.Show(false);
            mChildren.Add(cardCtrl);
        }

        public void SetItem(string sGroup, string sElement, uint nCount)
        {
            mItemIcon.InitImage(sGroup, sElement);
            mItemCount.SetText(nCount.ToString());
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "itemicon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "itemcount")
            {
                mItemCount = new MItemCntLabel();
                return mItemCount;
            }
            return base.CreateLabel(winName);
        }

    }

    /// <summary>
    /// Row of reward entries for a battle that has been won. The order is cash, money, experience,
    /// cards and then items. Amounts of zero and entries that cannot be resolved are left out.
    /// </summary>
    class CtrlBattleAccquireRewardList : MWinGroup
    {
        public CtrlBattleAccquireRewardList()
        {
        }


        /// <summary>
        /// Uses the same layout rule as CtrlSmallRewardList.SetReward: each entry goes at the
        /// running x, followed by a scaled gap of 5, and the last gap is removed from the final
        /// width.
        /// </summary>
        public void SetReward(CSNetBase.GameNodeReward reward)
        {
            mChildren.Clear();

            float nBeginx = 0.0f;

            // 先加现金
            if (reward.Cash > 0)
            {
                CtrlBattleRewardListItem item = new CtrlBattleRewardListItem();
                item.SetCash(reward.Cash);
                mChildren.Add(item);

                item.mRect.x = nBeginx;
                nBeginx += item.mRect.width + GetScreenScale(5);
            }

            // 再加金币
            if (reward.GMoney > 0)
            {
                CtrlBattleRewardListItem item = new CtrlBattleRewardListItem();
                item.SetGMoney(reward.GMoney);
                mChildren.Add(item);

                item.mRect.x = nBeginx;
                nBeginx += item.mRect.width + GetScreenScale(5);
            }

            // 再加经验
            if (reward.Exp > 0)
            {
                CtrlBattleRewardListItem item = new CtrlBattleRewardListItem();
                item.SetExp(reward.Exp);
                mChildren.Add(item);

                item.mRect.x = nBeginx;
                nBeginx += item.mRect.width + GetScreenScale(5);
            }
            // 再加卡片
            if (reward.Cards.Count > 0)
            {
                foreach (UInt32 id in reward.Cards)
                {
                    MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(id);
                    if (cardBase != null)
                    {
                        CtrlBattleRewardListItem item = new CtrlBattleRewardListItem();
                        item.SetCard(cardBase);
                        mChildren.Add(item);

                        item.mRect.x = nBeginx;
                        nBeginx += item.mRect.width + GetScreenScale(5);
                    }                    
                }
            }

            // 再加物品
            if (reward.DropList.Count > 0)
            {
                foreach (ItemBase item in reward.DropList)
                {
                    ItemData itemdata = new ItemData();
                    if (MLDB.Instance.GetItemData(item.nItemID, ref itemdata))
                    {
                        CtrlBattleRewardListItem listItem = new CtrlBattleRewardListItem();
                        listItem.SetItem(itemdata.IconGroup, itemdata.IconElement, item.nItemCount);
                        mChildren.Add(listItem);

                        listItem.mRect.x = nBeginx;
                        nBeginx += listItem.mRect.width + GetScreenScale(5);
                    }
                }
            }            

            if (mChildren.Count > 0)
            {
                mRect.width = nBeginx - GetScreenScale(5);
                mRect.height = mChildren[0].mRect.height;
            }

        }
    }

    /// <summary>
    /// Scroll wrapper for CtrlBattleAccquireRewardList. It also reports where the visible entries
    /// are centred so that effects can be placed on them.
    /// </summary>
    public class CtrlBattleAccquireRewardListContainer : MWinHorizonScrollCtrl
    {
        private CtrlBattleAccquireRewardList mItemList;

        public CtrlBattleAccquireRewardListContainer()
        {
            mItemList = new CtrlBattleAccquireRewardList();
            mMovableWin = mItemList;
            mChildren.Add(mItemList);
        }

        public void SetReward(CSNetBase.GameNodeReward reward)
        {
            mItemList.SetReward(reward);
        }


        /// <summary>
        /// Keeps only the entries whose right edge, counted from the start of the list, lies inside
        /// the container width. For a container 300 wide with entries 60 wide and gaps of 5, the
        /// entry at x=195 (right edge 255) is kept and the one at x=260 (right edge 320) is
        /// dropped.
        /// </summary>
        public List<Vector3> GetVisibleItemCenter()
        {
            List<Vector3> list = new List<Vector3>();
            foreach (MWindow win in mItemList.mChildren)
            {
                if (win.mRect.x + win.mRect.width < mRect.width)
                {
                    // The centre is the entry's screen position plus half its width and half its
                    // height.
                    Vector3 pos = win.ScreenPos;
                    pos.x += win.mRect.width / 2;
                    pos.y += win.mRect.height / 2;
                    list.Add(pos);
                }
            }

            return list;
        }


    }


    /// <summary>
    /// Panel shown when rewards are gained after a battle. After it stops moving, it plays a cover
    /// effect over each visible reward entry.
    /// </summary>
    public class DlgBattleAccquireReward : HorizontalMovablePanel
    {
        protected CtrlBattleAccquireRewardListContainer mRewardList;
        protected CSNetBase.GameNodeReward mReward;
        protected List<RewardItemEffectDisplay> mItemEffectList = new List<RewardItemEffectDisplay>();

        /// <summary>
        /// Rests centred horizontally, with its top edge at the middle of the screen height. It
        /// starts at this position rather than at the hide position.
        /// </summary>
        public DlgBattleAccquireReward(float fHorizon)
        {
            Load("WindowLayouts/BattleAccquireReward");
            mFixedPosX = (Screen.width - mRect.width) / 2;
            mFixedPosY = (Screen.height) / 2;

            mHidePosX = Screen.width;
            Vector3 TargetPos = new Vector3(mFixedPosX, mFixedPosY, 0);

            SetScreenPos(TargetPos);
        }


        public override MWindow CreateGroup(string winName)
        {
            if (winName == "rewardlist")
            {
                mRewardList = new CtrlBattleAccquireRewardListContainer();
                return mRewardList;
            }
            return base.CreateGroup(winName);
        }

        /// <summary>
        /// Filters the drop list before showing it. Entries with an id of 0, a count of 0 or a
        /// count above 999 are skipped. The others are copied and offered to the inventory, and
        /// only those with a count still above zero afterwards are kept.
        /// </summary>
        public void SetReward(CSNetBase.GameNodeReward reward)
        {
            List<ItemBase> list = new List<ItemBase>();
            foreach (ItemBase it in reward.DropList)
            {
                if (it.nItemID == 0 || it.nItemCount == 0 || it.nItemCount > 999)
                {
                    continue;
                }

                ItemBase data = new ItemBase();
                data.nItemID = it.nItemID;
                data.nItemCount = it.nItemCount;
                // TryAddToInvenItem takes the copy by ref and may lower its count, which is why
                // the count is checked again on the next line.
                MSceneData.Instance.TryAddToInvenItem(ref data);
                if (data.nItemCount > 0)
                {
                    list.Add(data);
                }
            }
            // mReward is the same object the caller passed in, so the caller's reward has its
            // DropList replaced by the filtered list. The list control is then built from that
            // filtered list.
            mReward = reward;
            mReward.DropList = list;
            mRewardList.SetReward(reward);
        }

        /// <summary>
        /// Hands out references to the stored lists, not copies. If SetReward has not been called,
        /// the ref arguments are left as they were.
        /// </summary>
        public void GetData(ref List<uint> rewardCards, ref List<ItemBase> dropList)
        {
            if (mReward != null)
            {
                rewardCards = mReward.Cards;
                dropList = mReward.DropList;
            }
        }

        /// <summary>
        /// The effects are created once, on the first draw after the panel stops moving, because a
        /// non-empty mItemEffectList blocks further creation. They are drawn after base.OnDraw so
        /// they appear on top of the reward icons.
        /// </summary>
        public override void OnDraw()
        {
            if (IsMoving()==false)
            {
                // If no entry is visible, nothing is added, and this check runs again on every
                // later frame.
                if (mItemEffectList.Count == 0)
                {
                    List<Vector3> itemlist = mRewardList.GetVisibleItemCenter();
                    foreach (Vector3 pos in itemlist)
                    {
                        RewardItemEffectDisplay disp = new RewardItemEffectDisplay(pos, "GUI_MainMenu04", "reward_icon_cover_effect");
                        mItemEffectList.Add(disp);
                    }
                }
            }

            base.OnDraw();

            if (mItemEffectList.Count > 0)
            {
                foreach (RewardItemEffectDisplay disp in mItemEffectList)
                {
                    disp.OnDraw();
                }
            }
        }

        /// <summary>
        /// Reports true while the panel moves or while any cover effect is still alive. Callers can
        /// use it to wait until the whole reward presentation has finished.
        /// </summary>
        public bool IsAnimating()
        {
            if (IsMoving())
                return true;

            if (mItemEffectList.Count > 0)
            {
                foreach (RewardItemEffectDisplay disp in mItemEffectList)
                {
                    if (disp.IsAlive())
                        return true;
                }
            }

            return false;
        }

    }

    // 战斗胜利界面
    public class DlgBattleItemNode : MWindowGame
    {
        private MTeamStatusLabel mTextGold;
        private MTeamStatusLabel mTextExp;

        /// <summary>
        /// Time since the panel was created, in seconds. It grows on each OnDraw and drives the
        /// slide-in.
        /// </summary>
        private float mCurShowTime = 0.0f;
        private float mFixedHeight = 0;
        private float mAnimTime = 0.6f;

        /// <summary>
        /// Starts just below the bottom edge of the screen. mFixedHeight is the top position that
        /// centres the panel vertically.
        /// </summary>
        public DlgBattleItemNode()
        {
            Load("WindowLayouts/BattleItemNode");
            Vector3 TargetPos = new Vector3((Screen.width - mRect.width) / 2, Screen.height, 0);

            SetScreenPos(TargetPos);
            mFixedHeight = Screen.height/2 - mRect.height/2;
        }

        public float Width
        {
            get { return mRect.width;}
        }
        public float Height
        {
            get { return mRect.height;}
        }
        public void SetContent(uint nGMoney, uint nExp)
        {
            mTextGold.SetText(nGMoney.ToString());
            mTextExp.SetText(nExp.ToString());
        }

        /// <summary>
        /// Stays true for 0.1 s after the 0.6 s slide ends. Because this uses &lt;=, it still
        /// reports true right after StopPlay until the next OnDraw adds frame time.
        /// </summary>
        public bool IsPlaying()
        {
            return mCurShowTime <= mAnimTime + 0.1f;
        }

        /// <summary>
        /// Moves the timer to the end of the animation, so the next OnDraw places the panel at its
        /// final position.
        /// </summary>
        public void StopPlay()
        {
            mCurShowTime = mAnimTime + 0.1f;
        }

        public override void OnDraw()
        {
            mCurShowTime += Time.deltaTime;
            if (mCurShowTime <= mAnimTime)
            {
                // Moves linearly from the screen bottom to mFixedHeight. With a screen height of
                // 640 and a panel height of 200, mFixedHeight is 220, and at 0.3 s the top is at
                // 640 + (220-640)*0.5 = 430.
                Vector3 TargetPos = new Vector3((Screen.width - mRect.width) / 2, Screen.height + (mFixedHeight - Screen.height) * mCurShowTime / mAnimTime, 0);
                SetScreenPos(TargetPos);
            }
            else
            {
                Vector3 TargetPos = new Vector3((Screen.width - mRect.width) / 2, mFixedHeight, 0);
                SetScreenPos(TargetPos);
            }

            base.OnDraw();
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "TextGold")
            {
                mTextGold = new MTeamStatusLabel();
                return mTextGold;
            }
            else if (winName == "TextExp")
            {
                mTextExp = new MTeamStatusLabel();
                return mTextExp;
            }
            return base.CreateLabel(winName);
        }
    }

    /// <summary>
    /// Button group that grows slightly while it is pressed and reports a click by its window name.
    /// </summary>
    public class CardOperateSubBtn : MWinGroup
    {
        private float mScale = 1.0f;
        public CardOperateSubBtn()
        {
        }
        /// <summary>
        /// Enlarges the rectangle around its centre only while drawing. A width of 100 at scale
        /// 1.04 becomes 104, shifted 2 to the left. The rectangle is then restored, so layout and
        /// hit tests keep the unscaled size.
        /// </summary>
        public override void OnDraw()
        {
            Rect old = mRect;
            mRect = new Rect(mRect.x - (mScale - 1f) * mRect.width / 2f, mRect.y - (mScale - 1f) * mRect.height / 2f, mRect.width * mScale, mRect.height * mScale);
            base.OnDraw();
            mRect = old;
        }

        public override void OnMousePressed()
        {
            mScale = 1.04f;
            // Consumes the GUI event so that no other control also handles this press.
            Event.current.Use();
        }

        public override void OnMouseReleased()
        {
            mScale = 1f;
        }

        /// <summary>
        /// Reports the click with a value of 0, because this button carries no index.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0L);
            }
        }

        

    }

    /// <summary>
    /// Card operations menu with team, composite and sale buttons. A badge on the composite button
    /// shows the number of strengthen items.
    /// </summary>
    public class DlgCardOperateMain : HorizontalMovablePanel
    {
        public CardOperateSubBtn mBtnTeam;
        public CardOperateSubBtn mBtnComposite;
        public CardOperateSubBtn mBtnSale;
        
        protected CtrlMainFuncAlarm mCompositeAlarm;
        
        /// <summary>
        /// Rests centred in the area below VerticalMargin. Its hide position is just off the left
        /// edge of the screen.
        /// </summary>
        public DlgCardOperateMain(float VerticalMargin, float HorizontalMargin)
        {
            Load("WindowLayouts/CardOperateMain");

            mFixedPosX = (Screen.width - mRect.width) / 2;
            mFixedPosY = VerticalMargin + (Screen.height - mRect.height - VerticalMargin) / 2;
            mHidePosX = -mRect.width;

            Vector3 TargetPos = new Vector3(mFixedPosX, mFixedPosY, 0);

            SetScreenPos(TargetPos);

            UpdateAlarm();
            
        }

        /// <summary>
        /// The badge is created on the first call that finds a nonzero item count, and is reused
        /// after that. When the count is zero, an existing badge is only hidden.
        /// </summary>
        public void UpdateAlarm()
        {
            uint itemcount = MSceneData.Instance.GetStrengthenItemCount();
            if (itemcount > 0)
            {
                if (mCompositeAlarm == null)
                {
                    mCompositeAlarm = new CtrlMainFuncAlarm();
                    // The badge is aligned using the composite button's width and y position, so
                    // it lands near that button's top edge.
                    mCompositeAlarm.mRect.x = mBtnComposite.mRect.width - mCompositeAlarm.mRect.width;
                    mCompositeAlarm.mRect.y = mBtnComposite.mRect.y;
                    mChildren.Add(mCompositeAlarm);
                }
                mCompositeAlarm.Show(true);
                mCompositeAlarm.SetText(itemcount.ToString());
                
            }
            else
            {
                if (mCompositeAlarm != null)
                {
                    mCompositeAlarm.Show(false);
                }
            }
        }

        /// <summary>
        /// Refreshes the badge before the slide-in starts, so the count is current when the menu
        /// appears.
        /// </summary>
        public override void MoveIn()
        {
            UpdateAlarm();
            base.MoveIn();
        }

        /// <summary>
        /// Jumps straight to the hide position with no movement animation.
        /// </summary>
        public void SetOut()
        {
            Vector3 TargetPos = new Vector3(mHidePosX, mFixedPosY, 0);

            SetScreenPos(TargetPos);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "BtnTeam")
            {
                mBtnTeam = new CardOperateSubBtn();
                return mBtnTeam;
            }
            else if (winName == "BtnComposite")
            {
                mBtnComposite = new CardOperateSubBtn();
                return mBtnComposite;
            }
            else if (winName == "BtnSale")
            {
                mBtnSale = new CardOperateSubBtn();
                return mBtnSale;
            }
            return base.CreateGroup(winName);
        }
    }


    /// <summary>
    /// Image button that carries a formation index.
    /// </summary>
    public class CtrlOperateTeamCardOpBtn : MWinImageBtn
    {
        public int mFormationIdx;
        public CtrlOperateTeamCardOpBtn()
        {
        }

        /// <summary>
        /// Clicks are ignored while the button is disabled. Otherwise the button sends its window
        /// name together with mFormationIdx as the value.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null && mbEnabled)
            {
                mCallback.OnClicked(mWinName, mFormationIdx);
            }
        }
    }
}
