/*
 * Asks the player which learned skill of a card to replace with a new skill. Loading the layout
 * captures the description label, three skill buttons and a cancel button. SetData either receives
 * the replacement skill or picks it from the card's level. It then stores the card and skill, adds
 * a small card image, writes the description and labels each button with a learned skill name.
 * When a button is clicked, OnClickedParam maps its window name back to the learned skill ID and
 * hands out the stored replacement skill and card serial.
 */
using System.Text;
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class DlgCardSkillUpdate : MWindowGame
    {
        MWinLabel mTextDesc;

        MWinImageBtn mSkill1;
        MWinImageBtn mSkill2;
        MWinImageBtn mSkill3;
        MWinImageBtn mCancel;

        CSNetBase.CardInfo mdata;
        uint mReplaceSkill;

        public DlgCardSkillUpdate()
        {
            Load("WindowLayouts/CardSkillUpdate");
            float SetPosX = (Screen.width - mRect.width) / 2;
            float SetPosY = (Screen.height - mRect.height) / 2;
            Vector3 SetPos = new Vector3(SetPosX, SetPosY, 0);
            SetScreenPos(SetPos);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "TxtDesc")
            {
                mTextDesc = new MWinLabel();
                return mTextDesc;
            }
            return base.CreateLabel(winName);
        }

        /// <summary>
        /// Labels one button with the name of the learned skill at nIdx. Past the end of the list
        /// the button is blanked, but a lookup that finds no name leaves the existing text
        /// unchanged.
        /// </summary>
        void SetCardSkill(MWinImageBtn skillbtn, CSNetBase.CardInfo data, int nIdx)
        {
            if (data.LearnSkillList.Count > nIdx)
            {
                CardSkill CS = MLDB.Instance.GetCardSkill(data.LearnSkillList[nIdx]);
                if (CS.SkillName != null)
                {
                    skillbtn.SetText(CS.SkillName);
                }
            }
            else
            {
                skillbtn.SetText(string.Empty);
            }
        }

        public void SetData(CSNetBase.CardInfo data)
        {
            CardBase card = MLDB.Instance.GetCardBase(data.nCardID);
            uint curlevel = MSceneData.Instance.GetCardLv(data.nCardSrl);

            if (card != null)
            {
                // The replacement slot follows the card's current level: skill 4 from Skill3Lv up
                // to but not including Skill4Lv, skill 5 from Skill4Lv up. For example, with
                // Skill3Lv 20 and Skill4Lv 40, level 25 picks skill 4. Below Skill3Lv, or with no
                // card base, nothing is set.
                if (curlevel >= MLDB.Instance.mCardBaseRule.Skill3Lv && curlevel < MLDB.Instance.mCardBaseRule.Skill4Lv)
                {
                    SetData(data, card.Skills[(int)CardSkillType.ACTIVE_SKILL_4]);
                }
                else if (curlevel >= MLDB.Instance.mCardBaseRule.Skill4Lv)
                {
                    SetData(data, card.Skills[(int)CardSkillType.ACTIVE_SKILL_5]);
                }
            }
        }

        public void SetData(CSNetBase.CardInfo data, uint replaceSkill)
        {
            mdata = data;
            mReplaceSkill = replaceSkill;
            CardSkill csnew = MLDB.Instance.GetCardSkill(replaceSkill);
            // Everything below runs only when the new skill has a name; otherwise the dialog keeps
            // the stored data but shows no card image or text.
            if (csnew.SkillName != null)
            {
                CtrlCardSmall cardimg = new CtrlCardSmall();
                cardimg.ResetInfo(data);
                cardimg.mRect.x = GetScreenScale(50);
                cardimg.mRect.y = GetScreenScale(63);
                mChildren.Add(cardimg);

                string desc = MLDB.Instance.GetString("DlgCardSkillUpdate_Desc");
                desc = string.Format(desc, cardimg.CardName, csnew.SkillName);
                mTextDesc.SetText(desc);
                SetCardSkill(mSkill1, data, 0);
                SetCardSkill(mSkill2, data, 1);
                SetCardSkill(mSkill3, data, 2);
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "skillupdate1")
            {
                mSkill1 = new MWinImageBtn();
                return mSkill1;
            }
            else if (winName == "skillupdate2")
            {
                mSkill2 = new MWinImageBtn();
                return mSkill2;
            }
            else if (winName == "skillupdate3")
            {
                mSkill3 = new MWinImageBtn();
                return mSkill3;
            }
            else if (winName == "cancelskillupdate")
            {
                mCancel = new MWinImageBtn();
                return mCancel;
            }
            return base.CreateImage(winName);
        }

        /// <summary>
        /// Returns 0 for the cancel button, any unknown name, or a slot beyond the learned list.
        /// The two refs are left untouched only when there is no data.
        /// </summary>
        public uint OnClickedParam(string winName, ref uint replaceskill, ref long cardsrl)
        {

            if (mdata == null)
            {
                return 0;
            }
            replaceskill = mReplaceSkill;
            cardsrl = mdata.nCardSrl;

            if (winName == "skillupdate1")
            {
                if (mdata.LearnSkillList.Count > 0)
                {
                    return mdata.LearnSkillList[0];
                }
            }
            else if (winName == "skillupdate2")
            {
                if (mdata.LearnSkillList.Count > 1)
                {
                    return mdata.LearnSkillList[1];
                }
            }
            else if (winName == "skillupdate3")
            {
                if (mdata.LearnSkillList.Count > 2)
                {
                    return mdata.LearnSkillList[2];
                }
            }
            return 0;
        }
    }
}
