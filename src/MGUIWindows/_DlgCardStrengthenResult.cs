/*
 * Shows the result of a card enhancement as old-versus-new rows for level and six stats, plus one
 * row per newly learned skill. DlgCardEnhanceEffectResult fills the seven rows built from its
 * layout. It then appends new-skill rows beneath the last stat row, resizes itself to fit and
 * recenters vertically. Each stat row is a CtrlCardEnhanceEffectRetItem, which forwards its two
 * strings to an inner content group holding the old and new labels.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MNetwork;
    using MGameDefines;
    using MGUIElements;

    /// <summary>
    /// A pair of labels for one value, assigned only when the layout creates the label of the
    /// matching name.
    /// </summary>
    public class CtrlCardEnhanceEffectRetItemContent : MWinGroup
    {
        MTeamStatusLabel mOldVal;
        MTeamStatusLabel mNewVal;

        public CtrlCardEnhanceEffectRetItemContent()
        {

        }

        public void SetValue(string oldVal, string newVal)
        {
            mOldVal.SetText(oldVal);
            mNewVal.SetText(newVal);
        }

        //========================================================================
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "OldValue")
            {
                mOldVal = new MTeamStatusLabel();
                return mOldVal;
            }
            else if (winName == "NewValue")
            {
                mNewVal = new MTeamStatusLabel();
                return mNewVal;
            }
            return base.CreateLabel(winName);
        }
    }

    /// <summary>
    /// The outer row; SetValue relies on the layout having already created the ItemContent group.
    /// </summary>
    public class CtrlCardEnhanceEffectRetItem : MWinGroup
    {
        private CtrlCardEnhanceEffectRetItemContent mContent = null;

        public CtrlCardEnhanceEffectRetItem()
        {

        }

        public void SetValue(string oldVal, string newVal)
        {
            mContent.SetValue(oldVal, newVal);
        }

        //========================================================================
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "ItemContent")
            {
                mContent = new CtrlCardEnhanceEffectRetItemContent();
                return mContent;
            }
            return base.CreateGroup(winName);
        }
    }

    public class CtrlCardEnhanceResultNewSkillItem : MWindowGameCtrl
    {
        private MWinLabel mtxtNewSkill;

        public CtrlCardEnhanceResultNewSkillItem()
        {
            Load("WindowLayouts/CardEnhanceResultNewSkillItem");
        }

        public void SetSkillName(string sName)
        {
            mtxtNewSkill.SetText(sName);
        }

        //========================================================================
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtNewSkill")
            {
                mtxtNewSkill = new MWinLabel();
                return mtxtNewSkill;
            }
            return base.CreateLabel(winName);
        }
    }

    public class DlgCardEnhanceEffectResult : HorizontalMovablePanel
    {
        /// <summary>
        /// One row per value, each assigned in CreateGroup when the layout loads a group of the
        /// matching name.
        /// </summary>
        CtrlCardEnhanceEffectRetItem mItemLv;
        CtrlCardEnhanceEffectRetItem mItemHP;
        CtrlCardEnhanceEffectRetItem mItemMP;
        CtrlCardEnhanceEffectRetItem mItemAtk;
        CtrlCardEnhanceEffectRetItem mItemDef;
        CtrlCardEnhanceEffectRetItem mItemAgi;
        CtrlCardEnhanceEffectRetItem mItemWis;

        public DlgCardEnhanceEffectResult(float x, float screen_width)
        {
            Load("WindowLayouts/CardEnhanceEffectResult");

            // Centered within a horizontal region that starts at x and is screen_width wide, and
            // centered vertically on the screen; hidden just past the right edge.
            mFixedPosX = x + (screen_width - mRect.width) / 2;
            mFixedPosY = (UnityEngine.Screen.height - mRect.height) / 2;
            mHidePosX = UnityEngine.Screen.width;
            Vector3 pos = new Vector3(mHidePosX, mFixedPosY, 0f);
            SetScreenPos(pos);
        }

        public void ResetDatas(CSNetBase.CardInfo oldCardInfo, CSNetBase.CardInfo newCardInfo)
        {
            CardBase basedata = MLDB.Instance.GetCardBase(newCardInfo.nCardID);
            // Both levels come from total experience under the card's growth type, so they follow
            // the same curve.
            uint oldLv = MLDB.Instance.GetCardLv((uint)(basedata.GrownType), oldCardInfo.nExpAll);
            uint newLv = MLDB.Instance.GetCardLv((uint)(basedata.GrownType), newCardInfo.nExpAll);
            // The cap shown is 60 unless the max-level table has an entry for the card's rank,
            // giving rows such as "12/60" then "15/60".
            uint lvMax = 60;
            if (MLDB.Instance.mDictMaxLvLimit.ContainsKey(basedata.Rank))
            {
                lvMax = MLDB.Instance.mDictMaxLvLimit[basedata.Rank];
            }
            mItemLv.SetValue(oldLv + "/" + lvMax, newLv + "/" + lvMax);
            mItemHP.SetValue(oldCardInfo.nHP.ToString(), newCardInfo.nHP.ToString());
            mItemMP.SetValue(oldCardInfo.nMP.ToString(), newCardInfo.nMP.ToString());
            mItemAtk.SetValue(oldCardInfo.nAtk.ToString(), newCardInfo.nAtk.ToString());
            mItemDef.SetValue(oldCardInfo.nDef.ToString(), newCardInfo.nDef.ToString());
            mItemAgi.SetValue(oldCardInfo.nAgi.ToString(), newCardInfo.nAgi.ToString());
            mItemWis.SetValue(oldCardInfo.nWis.ToString(), newCardInfo.nWis.ToString());

            // Skill rows start a scaled 4 units below the last stat row.
            float yPos = mItemWis.mRect.y + mItemWis.mRect.height + GetScreenScale(4f);

            foreach (uint skillID in newCardInfo.LearnSkillList)
            {
                // A skill counts as new when its ID is non-zero and not in the old list; ID 0 is
                // always skipped.
                if (skillID > 0 && !oldCardInfo.LearnSkillList.Contains(skillID))
                {
                    // found new learnning skills
                    CardSkill skilldata = MLDB.Instance.GetCardSkill(skillID);
                    // The row text is the skill name followed by its description in parentheses.
                    string sSkillAll = skilldata.SkillName + " (" + skilldata.SkillDesc + ")";
                    CtrlCardEnhanceResultNewSkillItem ctrl = new CtrlCardEnhanceResultNewSkillItem();
                    ctrl.SetSkillName(sSkillAll);
                    ctrl.mRect.y = yPos;

                    mChildren.Add(ctrl);
                    yPos += ctrl.mRect.height + GetScreenScale(4f);
                }
            }
            // The height ends at the last row once the trailing gap is removed; with no new skills
            // it ends at the bottom of the Wis row.
            mRect.height = yPos - GetScreenScale(4);
            mFixedPosY = (UnityEngine.Screen.height - mRect.height) / 2;
            // The position is reset to the hidden spot at the new vertical center, so the panel
            // stays off screen until it is moved in.
            Vector3 pos = new Vector3(mHidePosX, mFixedPosY, 0f);
            SetScreenPos(pos);
        }

        //========================================================================
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "ItemLv")
            {
                mItemLv = new CtrlCardEnhanceEffectRetItem();
                return mItemLv;
            }
            else if (winName == "ItemHP")
            {
                mItemHP = new CtrlCardEnhanceEffectRetItem();
                return mItemHP;
            }
            else if (winName == "ItemMP")
            {
                mItemMP = new CtrlCardEnhanceEffectRetItem();
                return mItemMP;
            }
            else if (winName == "ItemAtk")
            {
                mItemAtk = new CtrlCardEnhanceEffectRetItem();
                return mItemAtk;
            }
            else if (winName == "ItemDef")
            {
                mItemDef = new CtrlCardEnhanceEffectRetItem();
                return mItemDef;
            }
            else if (winName == "ItemAgi")
            {
                mItemAgi = new CtrlCardEnhanceEffectRetItem();
                return mItemAgi;
            }
            else if (winName == "ItemWis")
            {
                mItemWis = new CtrlCardEnhanceEffectRetItem();
                return mItemWis;
            }
            return base.CreateGroup(winName);
        }
    }
}
