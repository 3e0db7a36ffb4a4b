/*
 * Starts the background's walk-in and the "run" sound on construction. It reports playing while
 * the background plays, but finishes early when the next node is an item node the background can
 * already run.
 */
using UnityEngine;
 
namespace CardSceneNodes
{
	public class WalkNode : ICardSceneNode
	{
		BackgroundSprite mBackground;
		ENetGameNodeType meNextNodeType;
		SoundMgr mSoundMgr;

		public WalkNode(SoundMgr soundMgr, BackgroundSprite bg, ENetGameNodeType eNextNodeType)
		{
			mBackground = bg;
			meNextNodeType = eNextNodeType;

			//Walk
			mBackground.WalkIn();
			mSoundMgr = soundMgr;
			mSoundMgr.PlaySound("run", true);
		}

		#region ICardSceneNode Members

		public void Next(bool bAuto)
		{ 
		}

		public void Fasten(bool bfasten)
		{ 
		}

		public bool IsPlaying()
		{
			if(mBackground != null && meNextNodeType == ENetGameNodeType.ENetGameNode_Item && mBackground.CanRunItemNode()) {
				return false;
			}
			if (mBackground != null && mBackground.IsPlaying())
			{
				return true;
			}
			return false;
		}

		public void Update()
		{ 
		}

		public void OnDrawGUI()
		{
		}

		public void OnInput()
		{
		}

		public void CleanUp(bool bDestroy)
		{
			mBackground = null;
			// Stops the run sound only on a non-destroying cleanup. When destroying, the sound is
			// left to its manager.
			if (!bDestroy)
			{
				mSoundMgr.StopSound("run");
			}
		}

		#endregion
	}
}
