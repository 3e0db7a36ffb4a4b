using System;
using System.Text;
using MGameDefines;
using MGUIWindows;
using MGUIElements;
using UnityEngine;
using CSNetBase;

namespace CardSceneNodes
{
	/// <summary>
	/// Plays scripted dialogue between the player's card on the left and a spawned card on the
	/// right, with text in a bottom panel. The constructor spawns the hidden right card and a
	/// background sprite below the screen, and moves the formation down out of view. Init loads the
	/// talk lines by id and shows the first one through Next. Each Next advances to the following
	/// line, swapping which card is in front when the speaking side changes. CleanUp puts the
	/// player's card and formation back and destroys the spawned objects.
	/// </summary>
	public class TalkSceneNode : ICardSceneNode
	{
		protected DlgBattleSceneBottom mUISceneBottom;
		protected MWindow mInputException;

		protected GameObject mTalkBackgroundObj = null;
		protected EffectSprite mTalkBackground = null;
		protected BattleCard mMyAttackCard = null;
		protected CardBattleFormation mCardFormation = null;

		protected TalkNode mTalkNode;
		/// <summary>
		/// 1-based key into mTalkNode.Content. It is 0 before the first line, and Next increments
		/// it before each lookup.
		/// </summary>
		protected uint mCurTalkIdx;
		/// <summary>
		/// Starts at Max so that the first line always counts as a side change and runs the card
		/// swap.
		/// </summary>
		protected MEQuestTalkSide mPreTalkSide = MEQuestTalkSide.MEQuestTalk_Max;
		private SoundMgr mSoundMgr;
		private bool mbReplay;

		protected GameObject mRightCardObj;
		protected BattleCard mRightCard;

		public TalkSceneNode(SoundMgr soundMgr, BattleCard myCard, CardBattleFormation cardFormation, bool bReplay)
		{
			mSoundMgr = soundMgr;
			mMyAttackCard = myCard;
			mCardFormation = cardFormation;

			mUISceneBottom = new DlgBattleSceneBottom();
			mbReplay = bReplay;

			Vector3 vRightCardPos = new Vector3(Screen.width / 2, Screen.height / 2, -2.0f);
			mRightCardObj = GameObject.Instantiate(Resources.Load("Cards/BattleCard"), vRightCardPos, Quaternion.identity) as GameObject;
			if (mRightCardObj != null)
			{
				mRightCard = mRightCardObj.GetComponent<BattleCard>();
				if (mRightCard != null)
				{
					mRightCard.InitCard(MEBattleCardSide.MEBattleCardSide_Right, mSoundMgr);
				}
				// Hidden until a line assigns it an image.
				mRightCardObj.renderer.enabled = false;
			}

			// Starts at y = -Screen.height, off screen. The first spoken line repositions it.
			Vector3 vTalkBgPos = new Vector3(Screen.width / 2, -Screen.height, -1.9f);
			mTalkBackgroundObj = GameObject.Instantiate(Resources.Load("Cards/BlankSprite"), vTalkBgPos, Quaternion.identity) as GameObject;
			if (mTalkBackgroundObj != null)
			{
				mTalkBackground = mTalkBackgroundObj.GetComponent<EffectSprite>();
				if (mTalkBackground != null)
				{
					MImageDisplay cImageRes = MGUIManager.Instance.GetWindowRes("GUI_CardBattle", "talk_content_bg");
					if (cImageRes != null)
					{
						// Scales the image height from a 960-wide layout. For example, a 120 px
						// tall image on a 1920-wide screen gets a height of 120 × 1920 / 960 =
						// 240.
						Vector3 vSize = new Vector3(Screen.width, (cImageRes.pixelSize.y * Screen.width)/960.0f, 0.0f);
						mTalkBackground.InitSprite(null, vSize);
						mTalkBackground.SetSpriteTexture("GUI_CardBattle", "talk_content_bg");
					}
				}
			}

			if (mCardFormation != null)
			{
				// Lowers the formation by its own height while the talk runs.
				mCardFormation.SetPos(new Vector3(0.0f, -mCardFormation.Size.y, 0.0f));
			}
		}

		/// <summary>
		/// Undoes the talk changes. The player's card returns to the lead card id, white, depth 0.5
		/// and visible, and the formation is shown at its fixed position. Each reference is cleared
		/// afterwards, so a second call does nothing.
		/// </summary>
		public virtual void CleanUp(bool bDestroy)
		{
			mUISceneBottom = null;

			if (mMyAttackCard != null)
			{
				mMyAttackCard.SetCardID(MSceneData.Instance.GetLeadCardID());
				mMyAttackCard.SetColor(Color.white);
				mMyAttackCard.SetDepth(0.5f);
				mMyAttackCard.renderer.enabled = true;
				mMyAttackCard = null;
			}
			
			if (mCardFormation != null)
			{
				mCardFormation.Show(true);
				mCardFormation.SetFixedPos();
				mCardFormation = null;
			}

			if (mRightCardObj != null)
			{
				GameObject.Destroy(mRightCardObj);
				mRightCardObj = null;
				mRightCard = null;
			}

			if (mTalkBackgroundObj != null)
			{
				GameObject.Destroy(mTalkBackgroundObj);
				mTalkBackgroundObj = null;
				mTalkBackground = null;
			}
		}

		/// <summary>
		/// An empty group or an "NA" element hides the card and the formation. "MAIN"/"MAIN" shows
		/// the player's lead card and the formation. Any other pair loads that image, and the
		/// fade-in plays only if loading succeeded.
		/// </summary>
		void SetTalkCard(BattleCard card, string sGroup, string sElement)
		{
			if (sGroup != String.Empty && sElement != "NA")
			{
				if (sGroup == "MAIN" && sElement == "MAIN")
				{
					card.SetCardID(MSceneData.Instance.GetLeadCardID());
					if (mCardFormation != null)
						mCardFormation.Show(true);
				}
				else
				{
					if (card.SetCardImage(sGroup, sElement))
						card.PlaySpriteAnim("cardfadein");
				}

				card.renderer.enabled = true;
			}
			else
			{
				card.renderer.enabled = false;
				if (mCardFormation != null)
				{
					mCardFormation.Show(false);
				}
			}
		}

		/// <summary>
		/// Next(false) shows the first line only when the lookup succeeds.
		/// </summary>
		public void Init(UInt32 nNodeId)
		{
			mCurTalkIdx = 0;
			mTalkNode = new TalkNode();
			if (MLDB.Instance.GetTalkNode(nNodeId, ref mTalkNode))
			{
				Next(false);
			}
		}

		public virtual void Next(bool bAuto)
		{
			// Next does nothing while either card is still animating, so a side swap is never
			// interrupted.
			if ((mRightCard.IsPlaying()) ||
				(mMyAttackCard != null && mMyAttackCard.IsPlaying()))
				return;

			// A manual press first finishes the text still printing. An auto press waits for
			// printing to end.
			if (mUISceneBottom.IsPrinting)
			{
				if (!bAuto)
					mUISceneBottom.StopPrinting();
				return;
			}

			// For example, with 3 lines the fourth advance finds no key 4. That hides the right
			// card and clears the panel.
			mCurTalkIdx++;
			if (mTalkNode.Content.ContainsKey(mCurTalkIdx))
			{
				TalkContent cCurTalk = mTalkNode.Content[mCurTalkIdx];

				string sTalkerName = cCurTalk.LeftName;
				// The speaker name "MAIN" is replaced by the account's character name, or by the
				// "default_MAIN" string when that name is null.
				if (sTalkerName == "MAIN")
				{
					if (MSceneData.Instance.mAccountData.sCharName != null)
						sTalkerName = MSceneData.Instance.mAccountData.sCharName;
					else
						sTalkerName = MLDB.Instance.GetString("default_MAIN");
				}

				string sTalkContent = cCurTalk.Talk;

				switch (cCurTalk.TalkSide)
				{
					case MEQuestTalkSide.MEQuestTalk_Left:
						// Left lines are skipped when there is no player card, but mPreTalkSide is
						// still updated below.
						if (mMyAttackCard == null)
							break;
						SetTalkCard(mMyAttackCard, cCurTalk.LeftGroup, cCurTalk.LeftElement);
						// Replays print instantly, at speed 0.
						mUISceneBottom.SetLeftContent(mTalkBackground.Size.height, sTalkerName, sTalkContent, mbReplay ? 0.0f : MSceneData.Instance.mTalkPrintSpeed);

						// Brings the background from its off-screen start to y equal to half its
						// height.
						mTalkBackground.SetPos(new Vector3(mTalkBackground.GetPos().x, mTalkBackground.Size.height / 2, -1.9f));
						// On a side change, the speaking card fades in at depth -2.0 and the other
						// fades out at -1.8, behind it.
						if (mPreTalkSide != cCurTalk.TalkSide)
						{
							mRightCard.PlaySpriteAnim("cardfadeout");
							mRightCard.SetDepth(-1.8f);
							mMyAttackCard.PlaySpriteAnim("cardfadein");
							mMyAttackCard.SetDepth(-2.0f);
						}
						break;
					case MEQuestTalkSide.MEQuestTalk_Right:
						// Right-side lines also read the LeftGroup and LeftElement fields.
						SetTalkCard(mRightCard, cCurTalk.LeftGroup, cCurTalk.LeftElement);
						mUISceneBottom.SetRightContent(mTalkBackground.Size.height, sTalkerName, sTalkContent, mbReplay ? 0.0f : MSceneData.Instance.mTalkPrintSpeed);

						mTalkBackground.SetPos(new Vector3(mTalkBackground.GetPos().x, mTalkBackground.Size.height / 2, -1.9f));
						if (mPreTalkSide != cCurTalk.TalkSide)
						{
							mRightCard.PlaySpriteAnim("cardfadein");
							mRightCard.SetDepth(-2.0f);
							if (mMyAttackCard != null)
							{
								mMyAttackCard.PlaySpriteAnim("cardfadeout");
								mMyAttackCard.SetDepth(-1.8f);
							}
						}
						break;
				}


				mPreTalkSide = cCurTalk.TalkSide;
			}
			else
			{
				mRightCardObj.renderer.enabled = false;
				mUISceneBottom.SetRightContent(0.0f, String.Empty, String.Empty, 0.0f);
			}
		}

		/// <summary>
		/// True while the index is at most the line count. For example, with 3 lines it becomes
		/// false once the index reaches 4.
		/// </summary>
		public bool IsPlaying()
		{
			if (mCurTalkIdx <= mTalkNode.Content.Count)
				return true;

			return false;
		}

		public virtual void Update()
		{
		}

		public void Fasten(bool bfasten)
		{
		}

		public virtual void OnDrawGUI()
		{
			if (mUISceneBottom != null)
			{
				mUISceneBottom.OnDraw();
			}
		}

		public void OnInput()
		{
		}
	}
}
