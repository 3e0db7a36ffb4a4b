/*
 * Shows a reward step for gold and experience. Init looks up the item node by id, opens a dialog
 * with its money and exp amounts, spawns a gold/exp effect and plays a sound. The node counts as
 * playing while the dialog does. A manual Next stops the dialog, and CleanUp destroys the effect.
 */
using System;
using MGameDefines;
using MGUIWindows;
using UnityEngine;

namespace CardSceneNodes
{
	public class ItemSceneNode : ICardSceneNode
	{
		ItemNode mItemNode;
		DlgBattleItemNode mUIBattleItemNode;
		GameObject mExpGoldEffect;
		SoundMgr mSoundMgr;

		public ItemSceneNode()
		{
		}

		public void Init(SoundMgr soundMgr, UInt32 nNodeId)
		{
			mItemNode = new ItemNode();
			mSoundMgr = soundMgr;

			// If the lookup fails, no dialog is made. IsPlaying is then false at once, but the
			// effect and the sound still run.
			if (MLDB.Instance.GetItemNode(nNodeId, ref mItemNode))
			{
				mUIBattleItemNode = new DlgBattleItemNode();
				mUIBattleItemNode.SetContent(mItemNode.GMoney, mItemNode.Exp);
			}
			
			// Horizontally centred, at 20% of the screen height.
			Vector3 vEffectPos = new Vector3(Screen.width / 2, Screen.height * 0.20f, -5.0f);
			mExpGoldEffect = GameObject.Instantiate(Resources.Load("Effect/gold_exp"), vEffectPos, Quaternion.identity) as GameObject;
			mSoundMgr.PlaySound("get_goldeexp", false);
		}

		public void Next(bool bAuto)
		{
			if (mUIBattleItemNode != null)
			{
				// Only a manual advance cuts the dialog short. Auto advances let it finish.
				if (!bAuto)
					mUIBattleItemNode.StopPlay();
			}
		}

		public void Fasten(bool bfasten)
		{
		}
		
		public bool IsPlaying()
		{
			if (mUIBattleItemNode != null && mUIBattleItemNode.IsPlaying())
				return true;

			return false;
		}

		public void Update()
		{
		}

		public void OnDrawGUI()
		{
			if (mUIBattleItemNode != null)
			{
				mUIBattleItemNode.OnDraw();
			}
		}

		public void OnInput()
		{
		}

		public void CleanUp(bool bDestroy)
		{
			if (mExpGoldEffect != null)
			{
				GameObject.Destroy(mExpGoldEffect);
				mExpGoldEffect = null;
			}
		}
	}
}
