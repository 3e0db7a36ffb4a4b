/*
 * Runs a boss battle for a player taking part through another player's invite, built on
 * BattleSceneNode. OnProcessResult does its work once, guarded by mbDone: it hides the battle
 * formations and then branches on the result. On a loss it slides the boss card out and shows its
 * HP, MP and time left with invitations hidden and forwarding disabled. On a win it plays a
 * different exit animation and opens a reward dialog holding the given reward. Next advances
 * mCurBattleProcess on manual calls and reaches AllDone from None whatever the result. OnInput is
 * empty, so no input reaches the base node.
 */
using UnityEngine;

namespace CardSceneNodes
{
    // 组队boss,队员
    internal class TakeInviteBossSceneNode : BattleSceneNode
    {
        protected CSNetBase.GameNodeInfo mCurNodeInfo = null;
        /// <summary>
        /// Reward shown in the dialog opened after a win.
        /// </summary>
        protected CSNetBase.GameNodeReward mReward = null;
        protected long mnNodeSrl;
        /// <summary>
        /// Set on the first OnProcessResult so later calls return at once.
        /// </summary>
        protected bool mbDone = false;
        protected MGUIWindows.DlgRandomBossSceneTop mUIBossSceneTop = null;
        protected uint mnTimeLeft = 0;
        protected bool mbRespawn;
        public TakeInviteBossSceneNode(CSNetBase.GameNodeReward reward, uint nTimeLeft, long nNodeSrl, bool bRespawn, CSNetBase.GameNodeInfo curNode)
        {
            mReward = reward;
            mnTimeLeft = nTimeLeft;
            mnNodeSrl = nNodeSrl;
            mbRespawn = bRespawn;
            mCurNodeInfo = curNode;
        }

        protected override void OnProcessResult()
        {
            if (mbDone)
            {
                return;
            }

            // Set before any work, so repeated result processing never rebuilds the dialogs.
            mbDone = true;

            mCardFormation.ClearDeadCard();
            mMyAttackCard.renderer.enabled = false;
            mCardFormation.Show(false);
            mMyCardBrief.Show(false);
            mEnemyFormation.Show(false);
            mEnemyCardBrief.Show(false);
            mUIFightCardStatus.Show(false);
            mFightCardStatus.Show(false);
            mBattleEndDisplay = null;
            Time.timeScale = 1.0f;

            // A non-positive bWon counts as a loss.
            if (mBattleLog.bWon <= 0)
            {
                if (mCurNodeInfo != null && mCurNodeInfo.lBattleData.Count > 0)
                {
                    mEnemyAttackCard.SetCardID(mCurNodeInfo.lBattleData[0].nEnemyLeaderID);
                }

                mEnemyAttackCard.PlaySpriteAnim("movetoright");
                // The button allows neither inviting nor moving forward for this player.
                mUIProcessBtn.SetBossNoInvite();
                mUIProcessBtn.SetNonForward();
                mUIBossSceneTop = new MGUIWindows.DlgRandomBossSceneTop(mfVerticalMargin);
                mUIBossSceneTop.HideInviteFriendDesc();

                // BattleRounds must be non-empty. Example: a last round with MP 30 of MaxMP 80
                // shows 30/80, or 80/80 when mbRespawn is set.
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
            }
            else
            {
                // The win branch offers only a back button alongside the reward dialog.
                mEnemyAttackCard.PlaySpriteAnim("movetorightlose");
                mUIProcessBtn.SetOnlyBack();
                mUIAccquireReward = new MGUIWindows.DlgBattleAccquireReward(mUIProcessBtn.Width);
                mUIAccquireReward.SetReward(mReward);
                mUIAccquireReward.MoveIn();
            }
        }

        protected override void OnBattleFailed()
        {
            mBattleEndDisplay = new BattleEndDisplay(new Vector3(Screen.width / 2, Screen.height / 2, 0.0f), "GUI_CardBattle", "txt_lose");
            mSoundMgr.PlaySound("battlelose", false);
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
        /// Automatic advances are ignored.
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

            // After a win the reward dialog exists, so one call forces None and then AllDone.
            if (mUIAccquireReward != null)
            {
                mCurBattleProcess = EBattleProcess.EBattleProcess_None;
            }

            if (mCurBattleProcess == EBattleProcess.EBattleProcess_None)
            {
                mCurBattleProcess = EBattleProcess.EBattleProcess_AllDone;
            }
        }

        public long GetNodeSrl()
        {
            return mnNodeSrl;
        }

        /// <summary>
        /// Draws the reward dialog, then the top bar, then the base GUI.
        /// </summary>
        public override void OnDrawGUI()
        {
            if (mUIAccquireReward != null)
            {
                mUIAccquireReward.OnDraw();
            }

            if(mUIBossSceneTop != null)
            {
                mUIBossSceneTop.OnDraw();
            }

            base.OnDrawGUI();
        }

        /// <summary>
        /// Empty override: the base node's input handling is not called.
        /// </summary>
        public override void OnInput()
        {
        }
    }
} // namespace CardSceneNodes
