/*
 * Displays five formation statistics: overall, HP, attack, defence and leadership. SetMyData takes
 * the totals kept in scene data, and ResetData recomputes them from the formation being edited;
 * both pass the result to SetData. SetData writes into labels that CreateLabel creates while the
 * layout loads, so it must not run before that.
 */
using System.Collections.Generic;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
	public class CtrlOperaterTeamStatus : MWindowGameCtrl
	{
		MTeamStatusLabel mtxtOverall = null;
		MTeamStatusLabel mtxtHP = null;
		MTeamStatusLabel mtxtAtk = null;
		MTeamStatusLabel mtxtDef = null;
		MTeamStatusLabel mtxtLeadership = null;

		public CtrlOperaterTeamStatus()
		{
			Load("WindowLayouts/OperaterTeamStatus");
		}

		// the quest formation of the account
		public void SetMyData()
		{
			SetData(MSceneData.Instance.GetFormationOverall());
		}

		// the formation being edited on the team screen
		public void ResetData()
		{
			// Totals are recalculated from the edit formation's card serial list on every call
			// instead of being read from stored values.
			List<long> formation = MSceneData.Instance.mCardOpExchangeContext.GetEditFormation().CardSrls;
			SetData(MSceneData.Instance.CalcFormationOverall(formation));
		}

		protected void SetData(MGameDefines.CardFormationOverall overall)
		{
			mtxtOverall.SetText(overall.Overall.ToString());
			mtxtHP.SetText(overall.HP.ToString());
			mtxtAtk.SetText(overall.Atk.ToString());
			mtxtDef.SetText(overall.Def.ToString());
			// Leadership is shown as used over maximum, for example 45/40. It turns red only when
			// the used value exceeds the maximum; equal values stay white.
			mtxtLeadership.SetText(overall.Leadership.ToString() + "/" + overall.MaxLeadership.ToString());
			if (overall.Leadership > overall.MaxLeadership)
			{
				mtxtLeadership.SetTextColor(Color.red);
			}
			else
			{
				mtxtLeadership.SetTextColor(Color.white);
			}
		}

		public override MWindow CreateLabel(string winName)
		{
			if (winName == "txtOverall")
			{
				mtxtOverall = new MTeamStatusLabel();
				return mtxtOverall;
			}
			else if (winName == "txtHP")
			{
				mtxtHP = new MTeamStatusLabel();
				return mtxtHP;
			}
			else if (winName == "txtAtk")
			{
				mtxtAtk = new MTeamStatusLabel();
				return mtxtAtk;
			}
			else if (winName == "txtDef")
			{
				mtxtDef = new MTeamStatusLabel();
				return mtxtDef;
			}
			else if (winName == "txtLeadership")
			{
				mtxtLeadership = new MTeamStatusLabel();
				return mtxtLeadership;
			}
			return base.CreateLabel(winName);
		}
	}
}
