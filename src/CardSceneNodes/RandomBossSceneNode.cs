/*
 * Runs a random boss battle on top of BattleSceneNode and adds its own handling of a lost fight.
 * On a loss, OnProcessResult hides the battle formations and slides the boss card out. It shows
 * the boss's HP, MP and time left in a top bar. It then either opens a friend invite list built
 * from the supplied account records or marks the process button as no-invite; a win goes to the
 * base handling. Next advances the shared mCurBattleProcess state and reaches AllDone once it is
 * None and either skipping is allowed or the battle was won. The invite list reports clicks
 * through OnClicked, callers read picks with GetSelectedIDs or GetAllIDs, and UpdateCallList drops
 * friends already invited.
 */
using UnityEngine;

namespace CardSceneNodes
{
    internal class RandomBossSceneNode : BattleSceneNode, MGUIElements.IGUICallback
    {
        /// <summary>
        /// Supplies the enemy leader id for the exit animation; may be null.
        /// </summary>
        protected CSNetBase.GameNodeInfo mCurNodeInfo = null;
        protected bool mbInviteFriend = true;
        protected bool mbSkip = true;
        /// <summary>
        /// Friend records shown in the invite list; UpdateCallList removes entries from its list in
        /// place.
        /// </summary>
        protected CSNetBase.AccountRecordAckData mCallData = null;
        /// <summary>
        /// When true, the top bar shows full HP and MP instead of the values left after the last
        /// round.
        /// </summary>
        protected bool mbRespawn;
        protected long mnNodeSrl;
        protected MGUIWindows.DlgCardQuestFriendRecommend mUIBossCallList = null;
        protected MGUIWindows.DlgRandomBossSceneTop mUIBossSceneTop = null;

        protected uint mnTimeLeft = 0;

        public RandomBossSceneNode(bool bInviteFriend, bool bSkip, bool bRespawn, uint nTimeLeft, CSNetBase.AccountRecordAckData data, long nNodeSrl, CSNetBase.GameNodeInfo curNode)
        {
            mCallData = data;
            mbInviteFriend = bInviteFriend;
            mbSkip = bSkip;
            mbRespawn = bRespawn;
            mnTimeLeft = nTimeLeft;
            mnNodeSrl = nNodeSrl;
            mCurNodeInfo = curNode;
        }

        /// <summary>
        /// Returns early while an invite list exists, so the loss setup runs once per list;
        /// OnReattack clears the list to allow another pass.
        /// </summary>
        protected override void OnProcessResult()
        {
            if (mUIBossCallList != null)
            {
                return;
            }

            mCardFormation.ClearDeadCard();

            // A non-positive bWon counts as a loss.
            if (mBattleLog.bWon <= 0)
            {
                if (mbInviteFriend)
                {
                    mUIProcessBtn.SetBossHelpCall();
                    mUIBossCallList = new MGUIWindows.DlgCardQuestFriendRecommend(mfVerticalMargin, mUIProcessBtn.Width);
                    // With no friend records the list shows the no-friend text instead of items.
                    if (mCallData.dataList.Count > 0)
                    {
                        mUIBossCallList.SetData(mCallData);
                    }
                    else
                    {
                        mUIBossCallList.SetText(MLDB.Instance.GetString("DlgCardQuestFriendRecommend_NoFriend"));
                    }
                    mUIBossCallList.SetCallback(this);
                    mUIBossCallList.MoveIn();
                }
                else
                {
                    if (mUIProcessBtn != null)
                    {
                        mUIProcessBtn.SetBossNoInvite();
                    }
                    // Setting None lets Next move to AllDone when skipping is allowed.
                    mCurBattleProcess = EBattleProcess.EBattleProcess_None;
                }

                if (mCurNodeInfo != null && mCurNodeInfo.lBattleData.Count > 0)
                {
                    mEnemyAttackCard.SetCardID(mCurNodeInfo.lBattleData[0].nEnemyLeaderID);
                }

                mEnemyAttackCard.PlaySpriteAnim("movetoright");
                mMyAttackCard.renderer.enabled = false;
                mMyCardBrief.Show(false);
                mCardFormation.Show(false);
                mEnemyFormation.Show(false);
                mEnemyCardBrief.Show(false);
                mUIFightCardStatus.Show(false);
                mFightCardStatus.Show(false);
                mBattleEndDisplay = null;
                Time.timeScale = 1.0f;
                mUIBossSceneTop = new MGUIWindows.DlgRandomBossSceneTop(mfVerticalMargin);

                // BattleRounds must be non-empty. Example: a last round with HP 120 of MaxHP 500
                // shows 120/500, or 500/500 when mbRespawn is set.
                CSNetBase.BattleRound lastBattleRound = mBattleLog.BattleRounds[mBattleLog.BattleRounds.Count - 1];
                uint nHP = lastBattleRound.EnemyCard.HP;
                if (mbRespawn)
                {
                    nHP = lastBattleRound.EnemyCard.MaxHP;
                }
                uint nMP = lastBattleRound.EnemyCard.MP;
                if (mbRespawn)
                {
                    nMP = lastBattleRound.EnemyCard.MaxMP;
                }
                mUIBossSceneTop.SetContent(nHP, lastBattleRound.EnemyCard.MaxHP, nMP,
                                            lastBattleRound.EnemyCard.MaxMP, mnTimeLeft);

                if (!mbInviteFriend)
                {
                    mUIBossSceneTop.HideInviteFriendDesc();
                }

                // When skipping is not allowed, the process button is set to non-forward.
                if (!mbSkip)
                {
                    mUIProcessBtn.SetNonForward();
                }
            }
            else
            {
                base.OnProcessResult();
            }
        }

        protected override void OnBattleFailed()
        {
            mBattleEndDisplay = new BattleEndDisplay(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f), "GUI_CardBattle", "txt_lose");
            mSoundMgr.PlaySound("battlelose", false);
        }

        /// <summary>
        /// Drops both dialogs and resets the state to None, so the next OnProcessResult builds
        /// fresh ones.
        /// </summary>
        public void OnReattack()
        {
            mUIBossCallList = null;
            mUIBossSceneTop = null;
            mCurBattleProcess = EBattleProcess.EBattleProcess_None;
        }

        /// <summary>
        /// For each invited id, removes the first record with that nASN; ids not in the list are
        /// ignored. The list is refreshed afterwards, and the all-done text is set after SetData
        /// once nothing remains.
        /// </summary>
        public void UpdateCallList(CSNetBase.IDList lInvitee)
        {
            if (mCallData == null ||
                mUIBossCallList == null)
            {
                return;
            }

            foreach (uint id in lInvitee.IDs)
            {
                for (int i = 0; i < mCallData.dataList.Count; i++)
                {
                    if (mCallData.dataList[i].nASN == id)
                    {
                        mCallData.dataList.RemoveAt(i);
                        break;
                    }
                }
            }
            mUIBossCallList.SetData(mCallData);

            if (mCallData.dataList.Count == 0)
            {
                mUIBossCallList.SetText(MLDB.Instance.GetString("DlgCardQuestFriendRecommend_AllFriendDone"));
            }
        }

        /// <summary>
        /// A selected item of 0 means no selection; otherwise it appends that id and returns true.
        /// The invite list must exist.
        /// </summary>
        public bool GetSelectedIDs(ref CSNetBase.IDList invites)
        {
            if (mUIBossCallList.GetSelectItem() > 0)
            {
                invites.IDs.Add(mUIBossCallList.GetSelectItem());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends every remaining record's nASN without clearing invites first; returns false and
        /// adds nothing when the list is empty.
        /// </summary>
        public bool GetAllIDs(ref CSNetBase.IDList invites)
        {
            if (mCallData.dataList.Count > 0)
            {
                foreach (CSNetBase.AccountRecordServerData data in mCallData.dataList)
                {
                    invites.IDs.Add(data.nASN);
                }
                return true;
            }
            return false;
        }

        public long GetNodeSrl()
        {
            return mnNodeSrl;
        }

        /// <summary>
        /// Drops the process button reference and resets the enemy card's translation before base
        /// cleanup.
        /// </summary>
        public override void CleanUp(bool bDestroy)
        {
            mUIProcessBtn = null;
            if (mEnemyAttackCard != null)
            {
                mEnemyAttackCard.SetTrans(Vector3.zero);
            }
            base.CleanUp(bDestroy);
        }

        /// <summary>
        /// Automatic advances are ignored, so only manual calls progress. One call can pass through
        /// several steps: start the battle display, release a finished end display, set None once
        /// the invite list stops moving, then reach AllDone. After a loss with mbSkip false, the
        /// state stays None.
        /// </summary>
        public override void Next(bool bAuto)
        {
            if (bAuto)
            {
                return;
            }
            if (mCurBattleProcess == EBattleProcess.EBattleProcess_ReadyToStart)
            {
                if (mBattleStartDisplay != null)
                {
                    mBattleStartDisplay.Start();
                    mSoundMgr.PlaySound("neigong_start", false);
                }

                mCurBattleProcess = EBattleProcess.EBattleProcess_Start;
            }

            if (mBattleEndDisplay != null)
            {
                if (!mBattleEndDisplay.IsAlive())
                {
                    mBattleEndDisplay = null;
                }
            }

            if (mUIBossCallList != null)
            {
                if (!mUIBossCallList.IsMoving())
                {
                    mCurBattleProcess = EBattleProcess.EBattleProcess_None;
                }
            }

            if (mCurBattleProcess == EBattleProcess.EBattleProcess_None)
            {
                if (mbSkip || mBattleLog.bWon > 0)
                {
                    mCurBattleProcess = EBattleProcess.EBattleProcess_AllDone;
                }
            }
        }

        /// <summary>
        /// Draws the invite list, then the top bar, then the base GUI.
        /// </summary>
        public override void OnDrawGUI()
        {
            if (mUIBossCallList != null)
            {
                mUIBossCallList.OnDraw();
            }

            if(mUIBossSceneTop != null)
            {
                mUIBossSceneTop.OnDraw();
            }
            base.OnDrawGUI();
        }

        /// <summary>
        /// The invite list receives input before the base node.
        /// </summary>
        public override void OnInput()
        {
            if (mUIBossCallList != null)
            {
                mUIBossCallList.OnInput();
            }
            base.OnInput();
        }

        /// <summary>
        /// Every click plays the button sound and returns true; only invite items change the
        /// selection, with param narrowed to a uint account number.
        /// </summary>
        public bool OnClicked(string winName, long param)
        {
            mSoundMgr.PlaySound("btn_click", false);
            if (winName == "BattleInviteFriendItem")
            {
                uint nASN = (uint)param;
                mUIBossCallList.SetSelectItem(nASN);
            }
            return true;
        }
    }
} // namespace CardSceneNodes
