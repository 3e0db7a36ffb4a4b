/*
 * Card detail sheet that fills fixed layout labels with a card's name, level, element, experience,
 * stats, leadership, personality and up to three skills. One SetData overload shows an owned card,
 * mixing instance stats with base data; the other previews base data at level 1. AddEffect floats
 * bonus numbers over the stat labels and returns which attribute changed. The CreateLabel hook
 * creates every label during Load, and the stat labels are protected so derived sheets can reach
 * them.
 */
using MGameDefines;
using MGUIElements;
using UnityEngine;


namespace MGUIWindows
{
    public class CtrlTeamCardDetail : MWindowGameCtrl
    {
        MWinLabel mTxtName;
        MWinLabel mTxtLv;
        MWinLabel mTxtElement;
        MWinLabel mTxtExp;
        protected MWinLabel mTxtHP;
        protected MWinLabel mTxtAtk;
        protected MWinLabel mTxtDef;
        MWinLabel mTxtLeadership;
        protected MWinLabel mTxtMP;
        protected MWinLabel mTxtAgi;
        protected MWinLabel mTxtWis;
        MWinLabel mTxtSkill1;
        MWinLabel mTxtSkill2;
        MWinLabel mTxtSkill3;
        MWinLabel mTxtPersonality;
        public CtrlTeamCardDetail()
        {
            Load("WindowLayouts/TeamCardDetail");
        }

        /// <summary>
        /// Fills one skill line by slot index. When the learned list reaches that index, only the
        /// learned skill is tried, shown in dark red. The base list is read only when the learned
        /// list is shorter, and its skill is shown in grey. A slot that sets no text, including a
        /// lookup with a null name, is cleared so a reused label shows no stale skill. Example:
        /// with two learned and three base skills, slots 0 and 1 show learned skills and slot 2
        /// shows the third base skill in grey.
        /// </summary>
        void SetCardSkill(MWinLabel skillLabel, int nIdx, CSNetBase.CardInfo data, CardBase basedata)
        {
            bool bSetted = false;
            if (data.LearnSkillList.Count > nIdx)
            {
                CardSkill skill = MLDB.Instance.GetCardSkill(data.LearnSkillList[nIdx]);
                if (skill.SkillName != null)
                {
                    // The text is the skill name followed by its description in parentheses.
                    skillLabel.SetText(skill.SkillName + " (" + skill.SkillDesc + ")");
                    skillLabel.SetTextColor(new Color(0.4f, 0, 0, 1.0f));
                    bSetted = true;
                }
            }
            else if(basedata.Skills.Count > nIdx)
            {
                CardSkill skill = MLDB.Instance.GetCardSkill(basedata.Skills[nIdx]);
                if (skill.SkillName != null)
                {
                    skillLabel.SetText(skill.SkillName + " (" + skill.SkillDesc + ")");
                    skillLabel.SetTextColor(Color.grey);
                    bSetted = true;
                }
            }
            if (!bSetted)
            {
                skillLabel.SetText(string.Empty);
            }
        }

        public virtual void SetData(CSNetBase.CardInfo data)
        {
            // Without base data the method returns before touching any label, so the sheet keeps
            // what it showed before.
            CardBase basedata = MLDB.Instance.GetCardBase(data.nCardID);                        
            if (basedata == null)
            {
                return;
            }
            CardPersonality person = new CardPersonality();
			// The personality text changes only when the lookup succeeds; otherwise the previous
			// text stays.
			if ( MLDB.Instance.GetCardPersonality(data.nPersonality, ref person))
            {
                mTxtPersonality.SetText(person.Name);
            }
            mTxtName.SetText(basedata.Name);
            // The level comes from the growth type and total experience, and the cap from the
            // rank, giving text such as "12/50".
            uint lv = MLDB.Instance.GetCardLv((uint)basedata.GrownType, data.nExpAll);
            uint lvmax = MLDB.Instance.GetCardMaxLv(basedata.Rank);
            mTxtLv.SetText(lv.ToString() + "/" + lvmax.ToString());
            mTxtElement.SetText(MLDB.Instance.GetElementName(basedata.Element));
            mTxtExp.SetText(data.nExpAll.ToString());
            // HP, Atk, Def, MP, Agi and Wis come from the card instance, while leadership comes
            // from the base data.
            mTxtHP.SetText(data.nHP.ToString());
            mTxtAtk.SetText(data.nAtk.ToString());
            mTxtDef.SetText(data.nDef.ToString());
            mTxtLeadership.SetText(basedata.Leadership.ToString());
            mTxtMP.SetText(data.nMP.ToString());
            mTxtAgi.SetText(data.nAgi.ToString());
            mTxtWis.SetText(data.nWis.ToString());
            // Slots 0, 1 and 2 map to the three skill labels in order.
            SetCardSkill(mTxtSkill1, 0, data, basedata);
            SetCardSkill(mTxtSkill2, 1, data, basedata);
            SetCardSkill(mTxtSkill3, 2, data, basedata);
        }

        /// <summary>
        /// Preview for a card that is not owned: level 1 against the rank's cap, zero experience,
        /// base stats, and dashes for personality and skills.
        /// </summary>
        public void SetData(CardBase cardbase)
        {
            mTxtPersonality.SetText("--");
            mTxtName.SetText(cardbase.Name);
            uint lv = 1;
            uint lvmax = MLDB.Instance.GetCardMaxLv(cardbase.Rank);
            mTxtLv.SetText(lv.ToString() + "/" + lvmax.ToString());
            mTxtElement.SetText(MLDB.Instance.GetElementName(cardbase.Element));
            mTxtExp.SetText("0");
            mTxtHP.SetText(cardbase.HP.ToString());
            mTxtAtk.SetText(cardbase.Atk.ToString());
            mTxtDef.SetText(cardbase.Def.ToString());
            mTxtLeadership.SetText(cardbase.Leadership.ToString());
            mTxtMP.SetText(cardbase.MP.ToString());
            mTxtAgi.SetText(cardbase.Agi.ToString());
            mTxtWis.SetText(cardbase.Wis.ToString());
            mTxtSkill1.SetText("--");
            mTxtSkill2.SetText("--");
            mTxtSkill3.SetText("--");
        }

        /// <summary>
        /// Floats "+N" at each stat label whose bonus is positive. The checks run in the order Agi,
        /// Atk, Def, HP, MP, Wis, and each positive one overwrites both ref outputs, so the last
        /// one wins. For example, AddAtk 5 and AddHP 20 float two numbers and return
        /// "card_strengthen_hp" with "20". With no positive bonus, both outputs stay as passed in.
        /// </summary>
        public void AddEffect(ItemData itemdata, ref string sAttrElement, ref string sAddNum)
        {
            if (itemdata.AddAgi > 0)
            {
                MGUIManager.Instance.AppendUIEffect(mTxtAgi.ScreenPos, "+" + itemdata.AddAgi.ToString());
                sAttrElement = "card_strengthen_agi";
                sAddNum = itemdata.AddAgi.ToString();
            }
            if (itemdata.AddAtk > 0)
            {
                MGUIManager.Instance.AppendUIEffect(mTxtAtk.ScreenPos, "+" + itemdata.AddAtk.ToString());
                sAttrElement = "card_strengthen_atk";
                sAddNum = itemdata.AddAtk.ToString();
            }
            if (itemdata.AddDef > 0)
            {
                MGUIManager.Instance.AppendUIEffect(mTxtDef.ScreenPos, "+" + itemdata.AddDef.ToString());
                sAttrElement = "card_strengthen_def";
                sAddNum = itemdata.AddDef.ToString();
            }
            if (itemdata.AddHP > 0)
            {
                MGUIManager.Instance.AppendUIEffect(mTxtHP.ScreenPos, "+" + itemdata.AddHP.ToString());
                sAttrElement = "card_strengthen_hp";
                sAddNum = itemdata.AddHP.ToString();
            }
            if (itemdata.AddMP > 0)
            {
                MGUIManager.Instance.AppendUIEffect(mTxtMP.ScreenPos, "+" + itemdata.AddMP.ToString());
                sAttrElement = "card_strengthen_mp";
                sAddNum = itemdata.AddMP.ToString();
            }
            if (itemdata.AddWis > 0)
            {
                MGUIManager.Instance.AppendUIEffect(mTxtWis.ScreenPos, "+" + itemdata.AddWis.ToString());
                sAttrElement = "card_strengthen_wis";
                sAddNum = itemdata.AddWis.ToString();
            }
        }
        /// <summary>
        /// Maps each layout label name to its field; other names fall through to the base hook. A
        /// label missing from the layout leaves its field null, because the field is assigned only
        /// here.
        /// </summary>
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtLv")
            {
                mTxtLv = new MWinLabel();
                return mTxtLv;
            }
            else if (winName == "txtName")
            {
                mTxtName = new MWinLabel();
                return mTxtName;
            }
            else if (winName == "txtElement")
            {
                mTxtElement = new MWinLabel();
                return mTxtElement;
            }
            else if (winName == "txtExp")
            {
                mTxtExp = new MWinLabel();
                return mTxtExp;
            }
            else if (winName == "txtHP")
            {
                mTxtHP = new MWinLabel();
                return mTxtHP;
            }
            else if (winName == "txtAtk")
            {
                mTxtAtk = new MWinLabel();
                return mTxtAtk;
            }
            else if (winName == "txtDef")
            {
                mTxtDef = new MWinLabel();
                return mTxtDef;
            }
            else if (winName == "txtLeadership")
            {
                mTxtLeadership = new MWinLabel();
                return mTxtLeadership;
            }
            else if (winName == "txtMP")
            {
                mTxtMP = new MWinLabel();
                return mTxtMP;
            }
            else if (winName == "txtAgi")
            {
                mTxtAgi = new MWinLabel();
                return mTxtAgi;
            }
            else if (winName == "txtWis")
            {
                mTxtWis = new MWinLabel();
                return mTxtWis;
            }
            else if (winName == "txtSkill1")
            {
                mTxtSkill1 = new MWinLabel();
                return mTxtSkill1;
            }
            else if (winName == "txtSkill2")
            {
                mTxtSkill2 = new MWinLabel();
                return mTxtSkill2;
            }
            else if (winName == "txtSkill3")
            {
                mTxtSkill3 = new MWinLabel();
                return mTxtSkill3;
            }
            else if (winName == "txtPersonality")
            {
                mTxtPersonality = new MWinLabel();
                return mTxtPersonality;
            }
            return base.CreateLabel(winName);
        }
    }
}
