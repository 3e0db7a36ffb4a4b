/*
 * Plays back a finished card battle, read from a server battle log, as a step-by-step animated
 * sequence. Init builds the enemy formation, HP/MP status panels, stat briefs and music from the
 * log. It then leaves the state machine at ReadyToStart, and Next moves it on to Start. Each
 * Update waits until every sprite animation and the start and end banners have finished, then
 * advances mCurBattleProcess by one step. NextProcess consumes the next BattleRound and picks a
 * buff, debuff, skill or plain attack; the Damage and Dead steps handle HP loss, deaths and card
 * swaps until ShowResult and OnProcessResult end the battle. OnDrawGUI draws the short-lived GUI
 * pieces, and CleanUp undoes the global time, camera, sound and lighting changes.
 */
using UnityEngine;

namespace CardSceneNodes
{
	internal class BattleSceneNode : ICardSceneNode 
	{
		/// <summary>
		/// Steps of the playback state machine run by Update. Fasten compares with &gt;=
		/// EBattleProcess_Result, so declaration order matters: only Result and AllDone count as
		/// the result phase.
		/// </summary>
		public enum EBattleProcess
		{
			EBattleProcess_None = 0,
			EBattleProcess_ReadyToStart,
			EBattleProcess_Start,
			EBattleProcess_CardMoveIn,
			EBattleProcess_Ready,
			EBattleProcess_Buff,
			EBattleProcess_AttackSpell,
			EBattleProcess_Attack,
			EBattleProcess_Damage,
			EBattleProcess_Dead,
			EBattleProcess_Result,
			EBattleProcess_AllDone,
		};
		
		/// <summary>
		/// flags
		/// </summary>
		protected EBattleProcess mCurBattleProcess = EBattleProcess.EBattleProcess_None;
		/// <summary>
		/// -1 means no round has been consumed yet. NextProcess increments before reading, so the
		/// first round it plays is index 0.
		/// </summary>
		protected int mnCurBattleRoundIdx = -1;
		/// <summary>
		/// Kept from Init, where it sets the vertical screen position of the HP/MP status panel.
		/// </summary>
		protected float mfVerticalMargin;
		
		/// <summary>
		/// controls
		/// </summary>
		protected MGUIWindows.DlgProcessBtnList mUIProcessBtn = null;
		
		/// <summary>
		/// datas
		/// </summary>
		protected CSNetBase.CardBattleLog mBattleLog;
		protected CSNetBase.GameNodeReward mRewardData;
		/// <summary>
		/// Set in Init and used for every battle sound; CleanUp only stops the battle music through
		/// it when not destroying.
		/// </summary>
		protected SoundMgr mSoundMgr = null;
		/// <summary>
		/// Sprite for whichever enemy card is fighting now; SetCardID switches it to a new card
		/// when rounds or deaths bring another one in.
		/// </summary>
		protected BattleCard mEnemyAttackCard = null;
		protected BattleStartDisplay mBattleStartDisplay = null;
		protected BattleEndDisplay mBattleEndDisplay = null;
		/// <summary>
		/// Each new damage or recovery number replaces the previous one on that side. OnDrawGUI
		/// sets the field to null once the display reports it is no longer alive.
		/// </summary>
		protected MGUIWindows.CardBattleDamgeDisplay mUIMyDamageDisplay = null;
		protected MGUIWindows.CardBattleDamgeDisplay mUIEnemyDamageDisplay = null;
		/// <summary>
		/// Buff, debuff, skill-name and damage-type labels; like the damage numbers, a newer label
		/// replaces the older one and OnDrawGUI drops it when it expires.
		/// </summary>
		protected CardBattleSkillBuffDisplay mUIMyBuffDisplay = null;
		protected CardBattleSkillBuffDisplay mUIEnemyBuffDisplay = null;
		protected BattleCardBrief mMyCardBrief = null;
		protected BattleCardBrief mEnemyCardBrief = null;
		/// <summary>
		/// Created on a one-hit kill in the Attack step; Update clears it after it stops being
		/// alive, and OnDrawGUI draws it until then.
		/// </summary>
		protected OnKillEffectDisplay mOnKillEffectDisplay = null;
		
		protected BackgroundSprite mBackgroundSprite = null;
		protected BattleCard mMyAttackCard = null;
		/// <summary>
		/// Player formation passed in by Init and not owned here. CleanUp only shows it and
		/// restores its depth, while the enemy formation, created in Init, is cleaned up.
		/// </summary>
		public CardBattleFormation mCardFormation = null;
		protected CardBattleFormation mEnemyFormation = null;
		protected MGUIWindows.DlgBattleFightCardStatus mUIFightCardStatus = null;
		protected BattleFightCardStatus mFightCardStatus = null;
		protected MGUIWindows.DlgBattleAccquireReward mUIAccquireReward = null;
		
		/// <summary>
		/// shakes
		/// </summary>
		protected bool mbShakeCamera = false;
		protected float mShakeDecay;
		protected float mShakeIntensity;
		/// <summary>
		/// Camera position captured when a shake starts; Update puts the camera back here once the
		/// shake ends.
		/// </summary>
		protected Vector3 mCameraOriginalPos=Vector3.zero;
		
		/// <summary>
		/// magic number purpose to fit the real screen.
		/// </summary>
		protected virtual float GetScreenScale( float designSize )
		{
			// Scales a size given for a 960-pixel-wide layout to the current width: at
			// Screen.width 1920, x is 2 and a designSize of 10 returns 20.
			float x = Screen.width / 960f;
			return designSize * x;
		}
		
		
		/// <summary>
		/// The four card lookups below read the player's cards from MSceneData's inventory; they
		/// are virtual, so a subclass can take its cards from another source.
		/// </summary>
		protected virtual CSNetBase.CardInfo GetCardInfo( long cardsrl )
		{
			return MSceneData.Instance.GetInvenCardInfo(cardsrl);
		}
		
		protected virtual MGameDefines.CardBase GetCardBase( long cardsrl )
		{
			return MSceneData.Instance.GetInvenCardBase( cardsrl );
		}
		
		protected virtual uint GetCardID( long cardsrl )
		{
			return MSceneData.Instance.GetInvenCardId(cardsrl);
		}
		
		protected virtual uint GetLeadCardID()
		{
			return MSceneData.Instance.GetLeadCardID();
		}
		
		/// <summary>
		/// Starts a shake only when a main camera exists. Intensity 50 with decay 6 gives nine
		/// jittered frames (50, 44, ..., 2). Update then sets the intensity to 0.01, and on the
		/// next frame puts the camera back at the saved position.
		/// </summary>
		protected void DoShakeCamera()
		{
			if (Camera.main != null) 
			{
				mCameraOriginalPos = Camera.main.transform.position;
				mbShakeCamera = true;
				mShakeIntensity = 50f;
				mShakeDecay =  6f;
			}
		}
		
		/// <summary>
		/// Index is unsigned, so only the upper bound needs checking. An index past the enemy list
		/// returns a new default NpcCardInfo instead of throwing.
		/// </summary>
		public CSNetBase.NpcCardInfo GetCurBattleEnemyNpcInfo( uint nEnemyIdx )
		{
			if ( nEnemyIdx < mBattleLog.enemyInfo.EnemyCards.Count )
			{
				return mBattleLog.enemyInfo.EnemyCards[(int)nEnemyIdx];
			}
			return new CSNetBase.NpcCardInfo();
		}
		
		/// <summary>
		/// Sets the enemy bars to the HP and MP left after the current round.
		/// </summary>
		private void UpdateEnemyHPMP( CSNetBase.BattleRound round )
		{
			mFightCardStatus.mEnemyStatus.SetHP( round.EnemyCard.HP, round.EnemyCard.MaxHP );
			mFightCardStatus.mEnemyStatus.SetMP( round.EnemyCard.MP, round.EnemyCard.MaxMP );
		}
		
		private void UpdateMyHPMP( CSNetBase.BattleRound round )
		{
			mFightCardStatus.mPlayerStatus.SetHP( round.MyCard.HP, round.MyCard.MaxHP );
			mFightCardStatus.mPlayerStatus.SetMP( round.MyCard.MP, round.MyCard.MaxMP );
		}
		
		/// <summary>
		/// Rebuilds the HP and MP a card had before the round by adding back this round's damage
		/// and MP use. For example, HP 70 with HPDamage 30 starts the bar at 100, and a later
		/// UpdateEnemyHPMP drops it to 70.
		/// </summary>
		private void InitEnemyHPMP( CSNetBase.BattleRound round )
		{
			mFightCardStatus.mEnemyStatus.SetHP( round.EnemyCard.HP + round.EnemyCard.HPDamage, round.EnemyCard.MaxHP );
			mFightCardStatus.mEnemyStatus.SetMP( round.EnemyCard.MP + round.EnemyCard.MPUsed, round.EnemyCard.MaxMP );
		}
		
		private void InitMyHPMP( CSNetBase.BattleRound round )
		{
			mFightCardStatus.mPlayerStatus.SetHP( round.MyCard.HP + round.MyCard.HPDamage, round.MyCard.MaxHP );
			mFightCardStatus.mPlayerStatus.SetMP( round.MyCard.MP + round.MyCard.MPUsed, round.MyCard.MaxMP );
		}
		
		/// <summary>
		/// Picks colour and sound from the damage type. Block gets yellow and the block sound.
		/// Critical and Reflect get red, the critical sound and a camera shake. MP gets blue, and
		/// any other type stays white. A number appears only when nDamage is above zero, but the
		/// type label, looked up by the enum's name, is always shown at 40% of screen height.
		/// </summary>
		private void AddMyComplexDamgeDisplay( Vector3 basePos, uint nDamageType, int nDamage )
		{
			ENetDamageType eDamageType = (ENetDamageType)( (int)nDamageType );
			Color color = Color.white;
			if ( eDamageType == ENetDamageType.ENetDamage_Block )
			{
				mSoundMgr.PlaySound("cardbattle_block", false);
				color = new Color( 1f, 1f, 0.6f, 1f);
			}
			else if ( eDamageType == ENetDamageType.ENetDamage_Critical ||
				eDamageType == ENetDamageType.ENetDamage_Reflect )
			{
				mSoundMgr.PlaySound("damage_critical", false);
				color = new Color( 1f, 0.6f, 0.6f, 1f);
				DoShakeCamera();
			}
			else if ( eDamageType == ENetDamageType.ENetDamage_MP )
			{
				color = new Color( 0.6f, 0.6f, 1f, 1f);
			}
			
			if ( nDamage > 0 )
			{
				// Shifts left by 5% of the width and mirrors y against the screen height for the
				// GUI. With height 640 and y 200, the number is drawn at 640 - (200 + 96) = 344.
				Vector3 damagePos = new Vector3( basePos.x - 0.05f*Screen.width, Screen.height - (basePos.y + 0.15f*Screen.height), basePos.z );
				mUIMyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay( "blood", damagePos, nDamage.ToString() );
			}
			
			string buffName = MLDB.Instance.GetString(eDamageType.ToString());
			Vector3 pos = new Vector3( basePos.x, Screen.height*0.4f, basePos.z );
			mUIMyBuffDisplay = new CardBattleSkillBuffDisplay( pos, buffName, color );
		}
		
		/// <summary>
		/// Same as AddMyComplexDamgeDisplay but for the enemy side, writing the enemy damage and
		/// label fields.
		/// </summary>
		private void AddEnemyComplexDamgeDisplay( Vector3 basePos, uint nDamageType, int nDamage )
		{
			ENetDamageType eDamageType = (ENetDamageType)((int)nDamageType);
			Color color = Color.white;
			if ( eDamageType == ENetDamageType.ENetDamage_Block )
			{
				mSoundMgr.PlaySound("cardbattle_block", false);
				color = new Color( 1f, 1f, 0.6f, 1f);
			}
			else if ( eDamageType == ENetDamageType.ENetDamage_Critical ||
				eDamageType ==  ENetDamageType.ENetDamage_Reflect)
			{
				mSoundMgr.PlaySound("damage_critical", false);
				color = new Color( 1f, 0.6f, 0.6f, 1f);
				DoShakeCamera();
			}
			else if ( eDamageType == ENetDamageType.ENetDamage_MP )
			{
				color = new Color( 0.6f, 0.6f, 1f, 1f);
			}
			
			if ( nDamage > 0 )
			{
				Vector3 damagePos = new Vector3( basePos.x - 0.05f*Screen.width, Screen.height - (basePos.y + 0.15f*Screen.height), basePos.z );
				mUIEnemyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay( "blood", damagePos, nDamage.ToString() );
			}
			
			string buffName = MLDB.Instance.GetString(eDamageType.ToString());
			Vector3 pos = new Vector3( basePos.x, Screen.height*0.4f, basePos.z );
			mUIEnemyBuffDisplay = new CardBattleSkillBuffDisplay( pos, buffName, color );
		}
		
		/// <summary>
		/// Our element comes from the inventory card by serial, and the rival's from MLDB by enemy
		/// card ID. Both outputs stay ECardElement_None unless both card bases are found.
		/// </summary>
		private void GetCardEleFactor( CSNetBase.BattleRound curRound, out MGameDefines.MECardElement myEle, out MGameDefines.MECardElement rivalEle )
		{
			MGameDefines.CardBase myCardBase = GetCardBase( curRound.MyCard.CardSrl );
			MGameDefines.CardBase rivalCardBase = MLDB.Instance.GetCardBase( curRound.EnemyCard.ID );
			
			myEle = MGameDefines.MECardElement.ECardElement_None;
			rivalEle = MGameDefines.MECardElement.ECardElement_None;
			if ( myCardBase != null && rivalCardBase != null )
			{
				myEle = myCardBase.Element;
				rivalEle = rivalCardBase.Element;
			}
		}
		
		/// <summary>
		/// The stat numbers are filled only when the inventory has info for this serial; otherwise
		/// the brief keeps whatever numbers it already held.
		/// </summary>
		private void InitMyCardBrief( long cardsrl, MGameDefines.MECardElement myEle, MGameDefines.MECardElement rivalEle )
		{
			mMyCardBrief.Show(true);
			mMyCardBrief.SetElement(myEle, rivalEle);
			
			CSNetBase.CardInfo cardInfo = GetCardInfo(cardsrl);
			if ( cardInfo != null )
			{
				mMyCardBrief.InitNumbers( cardInfo.nAtk, cardInfo.nDef, cardInfo.nAgi, cardInfo.nWis );
			}
		}
		
		/// <summary>
		/// Every caller passes the enemy's own element first and the player's second. As a result,
		/// the brief's first element argument is always the element of the card it describes.
		/// </summary>
		private void InitEnemyCardBrief( CSNetBase.NpcCardInfo cardinfo, MGameDefines.MECardElement myEle, MGameDefines.MECardElement rivalEle )
		{
			mEnemyCardBrief.Show(true);
			mEnemyCardBrief.SetElement(myEle, rivalEle);
			
			mEnemyCardBrief.InitNumbers( cardinfo.Atk, cardinfo.Def, cardinfo.Agi, cardinfo.Wis );
		}
		
		/// <summary>
		/// Shows the current attack, defence, agility and wisdom after this round's buffs and
		/// debuffs, for both briefs.
		/// </summary>
		private void UpdateCardBrief( CSNetBase.BattleRound curRound )
		{
			mMyCardBrief.SetNumbers( curRound.MyCard.CurAtk, curRound.MyCard.CurDef, curRound.MyCard.CurAgi, curRound.MyCard.CurWis );
			mEnemyCardBrief.SetNumbers( curRound.EnemyCard.CurAtk, curRound.EnemyCard.CurDef, curRound.EnemyCard.CurAgi, curRound.EnemyCard.CurWis );
		}
		
		/// <summary>
		/// Damage type 0 means no damage; HPS and MPSELF are also excluded, so only the other types
		/// make a side count as hit when the attack branch is chosen.
		/// </summary>
		protected bool IsActiveDamage( uint nDamageType )
		{
			if ( nDamageType > 0 &&
				nDamageType != (uint)ENetDamageType.ENetDamage_HPS &&
				nDamageType != (uint)ENetDamageType.ENetDamage_MPSELF )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// A one-hit kill means the damage this round reached MaxHP and the card was at full HP
		/// before it. That is true either because this is the first round or because the previous
		/// round left it at MaxHP. With MaxHP 100, prior HP 100 and HPDamage 120 the result is
		/// true; with prior HP 90 it is false. This needs mnCurBattleRoundIdx to be a valid round
		/// index.
		/// </summary>
		protected bool IsMyOneKill()
		{
			CSNetBase.BattleRound curRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx];
			if ( curRound.MyCard.HPDamage >= curRound.MyCard.MaxHP )
			{
				if ( mnCurBattleRoundIdx < 1 )
				{
					return true;
				}
				
				CSNetBase.BattleRound preRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx-1];
				if ( preRound.MyCard.HP >= preRound.MyCard.MaxHP )
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Enemy-side twin of IsMyOneKill, using the same rule on EnemyCard.
		/// </summary>
		protected bool IsEnemyOneKill()
		{
			CSNetBase.BattleRound curRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx];
			if ( curRound.EnemyCard.HPDamage >= curRound.EnemyCard.MaxHP )
			{
				if ( mnCurBattleRoundIdx < 1 )
				{
					return true;
				}
				
				CSNetBase.BattleRound preRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx-1];
				if ( preRound.EnemyCard.HP >= preRound.EnemyCard.MaxHP )
				{
					return true;
				}
			}
			return false;
		}
		
		public void HideFightStatusSide()
		{
			mFightCardStatus.HideFightSide();
		}
		
		/// <summary>
		/// Must run before Update or Next. It stores the shared objects, builds and places the
		/// enemy formation, and creates the status panel and both briefs. With no enemy cards or no
		/// rounds it goes straight to ShowResult; otherwise it shows round 0's matchup and waits at
		/// ReadyToStart.
		/// </summary>
		public void Init( SoundMgr soundMgr, CSNetBase.CardBattleLog battleLog, 
						CSNetBase.GameNodeReward rewarddata,
						MGUIWindows.DlgProcessBtnList uiProcessBtn, BackgroundSprite background,
						BattleCard myCard, BattleCard enemyCard, CardBattleFormation cardFormation,
						float fVerticalMargin)
		{	
			// Doubles game time for the whole battle so every animation plays faster; Fasten
			// changes it and CleanUp resets it to 1.
			Time.timeScale = 2f;
			mSoundMgr = soundMgr;
			mfVerticalMargin = fVerticalMargin;
			mUIProcessBtn = uiProcessBtn;
			mBattleLog = battleLog;
			mRewardData = rewarddata;
			mBackgroundSprite = background;
			mMyAttackCard = myCard;
			mEnemyAttackCard = enemyCard;
			mCardFormation = cardFormation;
			mCardFormation.Show(true);
			
			mEnemyFormation = new CardBattleFormation( new DefaultCardInfoPool() );
			mEnemyFormation.InitFromID( mBattleLog.enemyInfo.EnemyCards);
			mEnemyFormation.SetBattleStatics( mBattleLog.enemyInfo );
			
			// Anchors the enemy formation to the right edge with a 3% margin. At width 960 with a
			// formation 300 wide, x is 960 - 150 - 28.8 = 781.2.
			Vector3 enemyFormationPos = new Vector3( Screen.width - mEnemyFormation.Size.x/2 - 0.03f*Screen.width, mEnemyFormation.Size.y/2 + 0.005f*Screen.width, -0.5f );
			mEnemyFormation.SetPos( enemyFormationPos );
			
			mFightCardStatus = new BattleFightCardStatus();
			mFightCardStatus.SetScreenPos( new Vector3( 0, fVerticalMargin, 1f ));

			mMyCardBrief = new BattleCardBrief();
			// Each brief sits just above its side's formation, inset 3% of the width from its
			// screen edge.
			mMyCardBrief.SetPos( new Vector3( mMyCardBrief.mRect.width/2 + 0.03f*Screen.width, mMyCardBrief.mRect.height/2 + mCardFormation.Size.y + 0.005f*Screen.width, -2f ));
			mMyCardBrief.mSprite.SetLocal();
			
			mEnemyCardBrief = new BattleCardBrief();
			mEnemyCardBrief.SetPos( new Vector3( Screen.width - mEnemyCardBrief.mRect.width/2 - 0.03f*Screen.width, mEnemyCardBrief.mRect.height/2 + mEnemyFormation.Size.y + 0.005f*Screen.width, -2f) );
			mEnemyCardBrief.mSprite.SetLocal();

			mSoundMgr.PlaySound("card_battle_bgsnd", true);
			// The main music track is paused while the battle loop plays; CleanUp resumes it when
			// not destroying.
			mSoundMgr.PauseMainTrack();
			mSoundMgr.PlaySound("battlestart", false);
			
			mnCurBattleRoundIdx = -1;
			if ( mBattleLog.enemyInfo.EnemyCards.Count > 0 &&
				mBattleLog.BattleRounds.Count > 0 )
			{
				mEnemyAttackCard.renderer.enabled = true;
				mMyAttackCard.renderer.enabled = true;
				
				// Round 0 decides which enemy card opens the fight and which formation slot is
				// marked first.
				CSNetBase.BattleRound battleRound = mBattleLog.BattleRounds[0];
				mEnemyAttackCard.SetCardID( battleRound.EnemyCard.ID );
				mEnemyFormation.InitFirstCard( (int)battleRound.EnemyCard.Idx );
				mBattleStartDisplay = new BattleStartDisplay( new Vector3(Screen.width / 2, Screen.height / 2, 0), "GUI_CardBattle", "txt_begin" );
				mMyAttackCard.PlaySpriteAnim( "moveinleft" );
				mEnemyAttackCard.PlaySpriteAnim( "moveinright" );
				mCardFormation.PlayMoveInLeft();
				mEnemyFormation.PlayMoveInRight();
				
				mFightCardStatus.mPlayerStatus.MoveIn();
				InitMyHPMP( battleRound );
				mFightCardStatus.mEnemyStatus.MoveIn();
				InitEnemyHPMP( battleRound );
				
				mUIFightCardStatus = new MGUIWindows.DlgBattleFightCardStatus();
				mUIFightCardStatus.SetPlayer( battleRound.MyCard.CardSrl );	
					
				CSNetBase.NpcCardInfo cardInfo = GetCurBattleEnemyNpcInfo(battleRound.EnemyCard.Idx);
				mUIFightCardStatus.SetEnemy(cardInfo);
				
				MGameDefines.MECardElement myEle = MGameDefines.MECardElement.ECardElement_None, rivalEle = MGameDefines.MECardElement.ECardElement_None;
				GetCardEleFactor(battleRound, out myEle, out rivalEle );
				mMyCardBrief.Show(true);
				InitMyCardBrief( battleRound.MyCard.CardSrl, myEle, rivalEle );
				mMyCardBrief.mSprite.PlaySpriteAnim( "moveinleft" );
				mEnemyCardBrief.Show(true);
				// Element arguments are passed in swapped order so the enemy brief gets its own
				// element first.
				InitEnemyCardBrief( cardInfo, rivalEle, myEle ); 
				mEnemyCardBrief.mSprite.PlaySpriteAnim( "moveinright" );
				
				// Stays here until Next is called; Update does nothing for this step except wait.
				mCurBattleProcess = EBattleProcess.EBattleProcess_ReadyToStart;
			}
			else
			{
				// ShowResult can run here because the briefs and enemy formation it uses were
				// already created above.
				ShowResult();
			}
		}
		
		/// <summary>
		/// Hides the enemy card but leaves the player card visible, resets both tints and depths,
		/// and releases the objects this node created. When bDestroy is true, the battle music is
		/// left playing and mSoundMgr is kept.
		/// </summary>
		public virtual void CleanUp (bool bDestroy)
		{
			if ( mEnemyAttackCard != null )
			{
				mEnemyAttackCard.renderer.enabled = false;
				mEnemyAttackCard.SetColor( Color.white );
				mEnemyAttackCard.RestoreDepth();
				mEnemyAttackCard = null;
			}
			if ( mMyAttackCard != null )
			{
				mMyAttackCard.renderer.enabled = true;
				mMyAttackCard.RestoreDepth();
				mMyAttackCard.SetColor( Color.white );
				mMyAttackCard = null;
			}
			
			if ( mCardFormation != null )
			{
				mCardFormation.Show(true);
				mCardFormation.RestoreDepth();
				mCardFormation = null;
			}
			mBackgroundSprite = null;

			if ( mEnemyFormation != null )
			{
				mEnemyFormation.CleanUp();
				mEnemyFormation = null;
			}
			if ( mFightCardStatus != null )
			{
				mFightCardStatus.CleanUp();
				mFightCardStatus = null;
			}
			if ( mBattleStartDisplay != null )
			{
				mBattleStartDisplay.CleanUp();
				mBattleStartDisplay = null;
			}
			if ( mMyCardBrief != null )
			{
				mMyCardBrief.CleanUp();
				mMyCardBrief = null;
			}
			if ( mEnemyCardBrief != null )
			{
				mEnemyCardBrief.CleanUp();
				mEnemyCardBrief = null;
			}
			// Undoes the time scale, grayscale camera shader and gray ambient light that Init,
			// OnBattleFailed and ShowResult may have set.
			Time.timeScale = 1f;
			
			if ( Camera.main != null )
			{
				Camera.main.ResetReplacementShader();
			}
			
			if ( mSoundMgr != null && !bDestroy )
			{
				mSoundMgr.StopSound("card_battle_bgsnd");
				mSoundMgr.ResumeMainTrack();
				mSoundMgr = null;
			}
			RenderSettings.ambientLight = Color.white;
		}
		
		/// <summary>
		/// Returns false only after the state machine has reached AllDone and both cards and the
		/// background have finished animating.
		/// </summary>
		public bool IsPlaying()
		{
			if ( mCurBattleProcess == EBattleProcess.EBattleProcess_AllDone &&
				!mMyAttackCard.IsPlaying() &&
				!mEnemyAttackCard.IsPlaying() &&
				!mBackgroundSprite.IsPlaying() )
			{
				return false;
			}
			return true;

		}
		
		/// <summary>
		/// The resulting scale is 3 when bfasten is set and 2 otherwise, whatever the current step.
		/// </summary>
		public void Fasten( bool bfasten )
		{
			if ( mCurBattleProcess >= EBattleProcess.EBattleProcess_Result )
			{
				Time.timeScale = 2f;
			}
			
			if ( bfasten )
			{
				Time.timeScale = 3f;
			}
			else
			{
				Time.timeScale = 2f;
			}
		}
		
		/// <summary>
		/// Each call can move the battle forward. At ReadyToStart it starts the opening banner and
		/// sound and moves to Start, which Update then picks up.
		/// </summary>
		public virtual void Next( bool bAuto )
		{
			if ( mCurBattleProcess == EBattleProcess.EBattleProcess_ReadyToStart )
			{
				if ( mBattleStartDisplay != null )
				{
					mBattleStartDisplay.Start();
					mSoundMgr.PlaySound("neigong_start", false);
				}
				mCurBattleProcess = EBattleProcess.EBattleProcess_Start;
			}
			
			// Update will not advance while mBattleEndDisplay is set, and only this method clears
			// it. So after ShowResult, a Next call made after the end banner dies is needed before
			// OnProcessResult runs.
			if ( mBattleEndDisplay != null && !mBattleEndDisplay.IsAlive() )
			{
				mBattleEndDisplay = null;
			}
			
			// None is where NextProcess stops after the last round or after a round with nothing
			// to play; this call turns it into AllDone and stops any shake.
			if ( mCurBattleProcess == EBattleProcess.EBattleProcess_None )
			{
				mCurBattleProcess = EBattleProcess.EBattleProcess_AllDone;
				mbShakeCamera = false;
			}
		}
		
		/// <summary>
		/// Acts only in the Ready step. It moves to the next round and chooses one action, trying
		/// the player's buff, then debuff, then skill, then the same three for the enemy, then a
		/// plain attack. Each branch sets the next step and returns, and Update replays that step
		/// once animations finish.
		/// </summary>
		private void NextProcess()
		{
			if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Ready )
			{
				mnCurBattleRoundIdx++;				
				// Running past the last round ends playback at None; Dead usually calls ShowResult
				// before this point is reached.
				if (  mnCurBattleRoundIdx < 0 || mnCurBattleRoundIdx >= mBattleLog.BattleRounds.Count )
				{
					mCurBattleProcess = EBattleProcess.EBattleProcess_None;
					return;
				}			
				
				CSNetBase.BattleRound battleRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx];
				
				// SetCardID's result gates the player's actions. When it fails, the player's buff,
				// debuff and skill are skipped and the enemy side is tried.
				if ( mMyAttackCard.SetCardID(GetCardID( battleRound.MyCard.CardSrl )))
				{		
					uint nAddBuff = battleRound.MyCard.AddBuff;
					uint nAddDebuff = battleRound.MyCard.AddDebuff;
					if ( nAddBuff > 0 )
					{
						MGameDefines.CardBuff buff;
						buff = new MGameDefines.CardBuff();
						// Default effect used when MLDB has no entry for this buff ID; in that
						// case no label is shown.
						string effect = "attackbuff";
						if ( MLDB.Instance.GetCardBuff( nAddBuff, ref buff ) )
						{
							Vector3 pos = mMyAttackCard.transform.position;
							pos.y = Screen.height*0.55f;
							mUIMyBuffDisplay = new CardBattleSkillBuffDisplay( pos, buff.BuffDesc, new Color( 1f, 1f, 0.6f, 1f ) );
							// A union buff animates the formation; add-HP buffs refresh the HP bar
							// now because no attack step will follow to do it.
							if ( buff.BuffType == (uint)MGameDefines.CardBuff.EBuffType.EBUFFTYPE_UNION )
							{
								mCardFormation.PlayUnionCardAnim( battleRound.MyCard.CardSrl );
							}
							else if ( buff.BuffType == (uint)MGameDefines.CardBuff.EBuffType.EBUFFTYPE_ADDHP ||
									  buff.BuffType == (uint)MGameDefines.CardBuff.EBuffType.EBUFFTYPE_ADDHP_PERCENTAGE )
							{
								UpdateMyHPMP( battleRound );
							}
							effect = buff.BuffEffect;
						}
						mMyAttackCard.PlaySpriteAnim( effect );
						mFightCardStatus.mPlayerStatus.SetMP( battleRound.MyCard.MP, battleRound.MyCard.MaxMP );
						// A swap buff goes straight to Damage to check deaths. Other buffs go to
						// Buff, whose Update step calls NextProcess again and so moves on to the
						// next round.
						if ( buff.BuffType == (uint)MGameDefines.CardBuff.EBuffType.EBUFFTYPE_SWAP )
						{
							mCurBattleProcess = EBattleProcess.EBattleProcess_Damage;
						}
						else
						{
							mCurBattleProcess = EBattleProcess.EBattleProcess_Buff;
						}
						return;
					}
					else if ( nAddDebuff > 0 )
					{
						MGameDefines.CardBuff debuff;
						debuff = new MGameDefines.CardBuff();
					string effect = "attackdebuff";
						if ( MLDB.Instance.GetCardBuff( nAddDebuff, ref debuff) )
						{
							Vector3 pos = mMyAttackCard.transform.position;
							effect = debuff.BuffEffect;
							pos.y = Screen.height*0.55f;
							mUIMyBuffDisplay = new CardBattleSkillBuffDisplay( pos, debuff.BuffDesc, new Color(1f, 0.6f, 0.6f, 1f) );
						}
						mMyAttackCard.PlaySpriteAnim( effect );
						mFightCardStatus.mPlayerStatus.SetMP( battleRound.MyCard.MP, battleRound.MyCard.MaxMP );
						// An HPS debuff that dealt damage goes on to Attack so the HP loss is
						// shown. Otherwise the enemy plays its debuff reaction and the round ends
						// at Buff.
						if ( battleRound.MyCard.HPDamage > 0 && battleRound.MyCard.DamageType == (uint)ENetDamageType.ENetDamage_HPS )
						{
							mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
						}
						else
						{
							mEnemyAttackCard.PlaySpriteAnim( "enemyadddebuff" );
							mCurBattleProcess = EBattleProcess.EBattleProcess_Buff;
						}
						return;
					}
					else if ( battleRound.MyCard.UseSkill > 0  )
					{
						MGameDefines.CardSkill skill = MLDB.Instance.GetCardSkill( battleRound.MyCard.UseSkill );
						if ( skill.spellEffect != null )
						{
							mMyAttackCard.PlaySpriteAnim( skill.spellEffect );
						}
						mEnemyAttackCard.PlaySpriteAnim( "dodgespell" );
						mBackgroundSprite.PlayAnimation( "backgroundspell" );
						if ( skill.SkillName != null )
						{
							Vector3 pos = mMyAttackCard.transform.position;
							pos.y = Screen.height*0.55f;
							mUIMyBuffDisplay = new CardBattleSkillBuffDisplay( pos, skill.SkillName, Color.white );
						}
						// A spell resolves at once: the bars are updated and the next step is
						// Damage. Other skills show MP use and go to AttackSpell, which plays the
						// skill's attack animation before Attack.
						if ( skill.SkillType == (uint)MGameDefines.CardSkill.ECardSkillType.ECardSkillType_Spell )
						{
							UpdateMyHPMP( battleRound );
							mCurBattleProcess = EBattleProcess.EBattleProcess_Damage;
						}
						else
						{
							mFightCardStatus.mPlayerStatus.SetMP( battleRound.MyCard.MP, battleRound.MyCard.MaxMP );
							mCurBattleProcess = EBattleProcess.EBattleProcess_AttackSpell;
						}
						return;
					}
				}
				// Enemy-side actions, only reached when the player side had no buff, debuff or
				// skill this round.
				if ( mEnemyAttackCard.SetCardID( battleRound.EnemyCard.ID) )
				{
					uint nAddBuff = battleRound.EnemyCard.AddBuff;
					uint nAddDebuff = battleRound.EnemyCard.AddDebuff;
					if ( nAddBuff > 0 )
					{
						MGameDefines.CardBuff buff;
						buff = new MGameDefines.CardBuff();
						string effect = "attackbuff";
						if ( MLDB.Instance.GetCardBuff( nAddBuff, ref buff ) )
						{
							Vector3 pos = mEnemyAttackCard.transform.position;
							pos.y = Screen.height*0.55f;
							mUIEnemyBuffDisplay = new CardBattleSkillBuffDisplay( pos, buff.BuffDesc, new Color( 1f, 1f, 0.6f, 1f ) );
							if ( buff.BuffType == (uint)MGameDefines.CardBuff.EBuffType.EBUFFTYPE_UNION )
							{
								mEnemyFormation.PlayUnionCardAnim( battleRound.EnemyCard.Idx );
							}
							else if ( buff.BuffType == (uint)MGameDefines.CardBuff.EBuffType.EBUFFTYPE_ADDHP ||
									 buff.BuffType == (uint)MGameDefines.CardBuff.EBuffType.EBUFFTYPE_ADDHP_PERCENTAGE )
							{
								UpdateEnemyHPMP( battleRound );
							}
							effect = buff.BuffEffect;
						}
						mEnemyAttackCard.PlaySpriteAnim( effect );
						mCurBattleProcess = EBattleProcess.EBattleProcess_Buff;
						mFightCardStatus.mEnemyStatus.SetMP( battleRound.EnemyCard.MP, battleRound.EnemyCard.MaxMP );
						return;
					}
					else if ( nAddDebuff > 0 )
					{
						MGameDefines.CardBuff debuff;
						debuff = new MGameDefines.CardBuff();
						string effect = "attackdebuff";
						if ( MLDB.Instance.GetCardBuff( nAddDebuff, ref debuff) )
						{
							Vector3 pos = mEnemyAttackCard.transform.position;
							effect = debuff.BuffEffect;
							pos.y = Screen.height*0.55f;
							mUIEnemyBuffDisplay = new CardBattleSkillBuffDisplay( pos, debuff.BuffDesc, new Color(1, 0.6f, 0.6f, 1f) );
						}
						mEnemyAttackCard.PlaySpriteAnim( effect );
						// The player's reaction is skipped for HPS debuffs, which go on to the
						// Attack step instead.
						if ( battleRound.EnemyCard.DamageType != (uint)ENetDamageType.ENetDamage_HPS )
						{
							mMyAttackCard.PlaySpriteAnim( "myadddebuff" );
						}
						if ( battleRound.EnemyCard.HPDamage > 0 && battleRound.EnemyCard.DamageType == (uint)ENetDamageType.ENetDamage_HPS )
						{
							mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
						}
						else
						{
							mCurBattleProcess = EBattleProcess.EBattleProcess_Buff;
						}
						mFightCardStatus.mEnemyStatus.SetMP( battleRound.EnemyCard.MP, battleRound.EnemyCard.MaxMP );
						return;
					}
					else if ( battleRound.EnemyCard.UseSkill > 0 )
					{
						MGameDefines.CardSkill skill = MLDB.Instance.GetCardSkill(battleRound.EnemyCard.UseSkill);
						if ( skill.spellEffect != null )
						{
							mEnemyAttackCard.PlaySpriteAnim( skill.spellEffect );
						}
						mMyAttackCard.PlaySpriteAnim( "dodgespell" );
						mBackgroundSprite.PlayAnimation( "backgroundspell" );
						if ( skill.SkillName != null )
						{
							Vector3 pos = mEnemyAttackCard.transform.position;
							pos.y = Screen.height*0.55f;
							mUIEnemyBuffDisplay = new CardBattleSkillBuffDisplay( pos, skill.SkillName, Color.white );
						}
						if ( skill.SkillType == (uint)MGameDefines.CardSkill.ECardSkillType.ECardSkillType_Spell )
						{
							UpdateEnemyHPMP( battleRound );
							mCurBattleProcess = EBattleProcess.EBattleProcess_Damage;
						}
						else
						{
							mCurBattleProcess = EBattleProcess.EBattleProcess_AttackSpell;
							mFightCardStatus.mEnemyStatus.SetMP( battleRound.EnemyCard.MP, battleRound.EnemyCard.MaxMP );
						}
						return;
					}
				}
				// Plain attack. If the enemy took damage or an active damage type, the player
				// attacks; otherwise, if the player was hit, the enemy attacks. The attacker's
				// skill entry can replace the default attack and dodge animations, using the
				// mirrored R names for the right-hand side.
				if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Ready )
				{
					UpdateCardBrief( battleRound );
					mFightCardStatus.mPlayerStatus.SetMP( battleRound.MyCard.MP, battleRound.MyCard.MaxMP );
					mFightCardStatus.mEnemyStatus.SetMP( battleRound.EnemyCard.MP, battleRound.EnemyCard.MaxMP );
					
					if ( battleRound.EnemyCard.HPDamage > 0 || IsActiveDamage( battleRound.EnemyCard.DamageType ))
					{
						MGameDefines.CardSkill skill = MLDB.Instance.GetCardSkill( battleRound.MyCard.UseSkill );
						string attack = "attack";
						string dodge = "enemydodgeattack";
						if ( skill.attackEffect != null )
						{
							attack = skill.attackEffect;
							dodge = skill.dodgeEffectR;
						}
						mMyAttackCard.PlaySpriteAnim( attack );
						mEnemyAttackCard.PlaySpriteAnim( dodge );
						mBackgroundSprite.PlayAnimation( "backgroundattack" );
						mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
					}
					else if ( battleRound.MyCard.HPDamage > 0 || IsActiveDamage( battleRound.MyCard.DamageType ))
					{
						MGameDefines.CardSkill skill = MLDB.Instance.GetCardSkill( battleRound.EnemyCard.UseSkill );
						string attack = "enemyattack";
						string dodge = "dodgeattack";
						if ( skill.attackEffect != null )
						{
							attack = skill.attackEffectR;
							dodge = skill.dodgeEffect;
						}
						mEnemyAttackCard.PlaySpriteAnim( attack );
						mMyAttackCard.PlaySpriteAnim( dodge );
						mBackgroundSprite.PlayAnimation( "backgroundattack" );
						mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
					}
				}
				
				//no active next, go next
				if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Ready )
				{
					// A round with no buff, debuff, skill or damage leaves the machine idle at
					// None until Next turns it into AllDone.
					mCurBattleProcess = EBattleProcess.EBattleProcess_None;
				}
			}
		}
		
		/// <summary>
		/// True when any currency or experience is positive or any drop or card list has entries;
		/// both lists must be non-null.
		/// </summary>
		protected bool HasReward( CSNetBase.GameNodeReward reward )
		{
			if ( reward.Cash > 0 ||
				reward.GMoney > 0 ||
				reward.Exp > 0 ||
				reward.DropList.Count > 0 ||
				reward.Cards.Count >0 )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Hides both briefs and shows the win or lose result. On a win it opens the reward dialog
		/// and dims the ambient light when there is a reward. It then puts round 0's enemy and the
		/// lead card back on the attack sprites and tints the loser red at 0.8 alpha.
		/// </summary>
		protected void ShowResult()
		{
			mMyCardBrief.Show(false);
			mEnemyCardBrief.Show(false);
			
			if ( mBattleLog.bWon > 0 )
			{
				mBattleEndDisplay = new BattleEndDisplay( new Vector3(Screen.width / 2, Screen.height*0.4f, 0), "GUI_CardBattle", "txt_win" );
				mSoundMgr.PlaySound("battlewin", false);
				
				if ( mRewardData != null && HasReward( mRewardData ) )
				{
					// The reward dialog is sized to the width of the process button list, so
					// mUIProcessBtn must be set when there is a reward.
					mUIAccquireReward = new MGUIWindows.DlgBattleAccquireReward( mUIProcessBtn.Width );
					mUIAccquireReward.SetReward(mRewardData);
					mUIAccquireReward.MoveIn();
					RenderSettings.ambientLight = Color.gray;
					
				}
			}
			else
			{
				OnBattleFailed();
			}
			
			if ( mBattleLog.BattleRounds.Count > 0 )
			{
				CSNetBase.BattleRound round = mBattleLog.BattleRounds[0];
				mEnemyAttackCard.SetCardID( round.EnemyCard.ID );
				mMyAttackCard.SetCardID( GetLeadCardID() );
				if ( mBattleLog.bWon > 0 )
				{
					mMyAttackCard.SetColor( Color.white );
					mEnemyAttackCard.SetColor( new Color( 1f, 0.1f, 0.1f, 0.8f ) );
				}
				else
				{
					mEnemyAttackCard.SetColor( Color.white );
					mMyAttackCard.SetColor( new Color( 1f, 0.1f, 0.1f, 0.8f ) );
				}
			}
			// Update runs OnProcessResult from this step once every animation is done and the end
			// banner has been cleared by Next.
			mCurBattleProcess = EBattleProcess.EBattleProcess_Result;	
		}
		
		/// <summary>
		/// Removes dead cards from the player formation, leaves only the confirm button, and ends
		/// at AllDone; virtual so a subclass can change what happens after the result.
		/// </summary>
		protected virtual void OnProcessResult()
		{
			mCardFormation.ClearDeadCard();
			if ( mUIProcessBtn != null )
			{
				mUIProcessBtn.SetOnlyConfirm();
			}
			mCurBattleProcess = EBattleProcess.EBattleProcess_AllDone;
		}
		
		/// <summary>
		/// Shows the lose banner and switches the main camera to a grayscale replacement shader by
		/// RenderType; CleanUp resets the shader.
		/// </summary>
		protected virtual void OnBattleFailed()
		{
			mBattleEndDisplay = new BattleEndDisplay( new Vector3(Screen.width / 2, Screen.height / 2, 0), "GUI_CardBattle", "txt_lose" );
			mSoundMgr.PlaySound("battlelose", false);
			
			Shader shader = Shader.Find("Custom/Grayscale");
			Camera.main.SetReplacementShader( shader, "RenderType" );
			// Depth is flipped on cards, formations and the status panel; CleanUp later restores
			// the depth of both cards and the player formation and cleans up the other two.
			mMyAttackCard.FlipDepth();
			mEnemyAttackCard.FlipDepth();
			mCardFormation.FlipDepth();
			mEnemyFormation.FlipDepth();
			mFightCardStatus.FlipDepth();
		}	
		
		/// <summary>
		/// Runs every frame. It handles camera shake, brief updates and expired displays first,
		/// then advances the state machine by at most one step, and only when nothing is still
		/// animating.
		/// </summary>
		public void Update()
		{
			if ( mShakeIntensity > 0 )
			{
				if ( mbShakeCamera )
				{
					// Random point inside a circle whose radius is the current intensity, applied
					// in x and y around the saved position.
					Vector2 delta = UnityEngine.Random.insideUnitCircle * mShakeIntensity;
					Vector3 offset = new Vector3( delta.x, delta.y, 0 );
					Camera.main.transform.position = mCameraOriginalPos + offset;
					mShakeIntensity -= mShakeDecay;
					if ( mShakeIntensity <= 0 )
					{
						mbShakeCamera = false;
						// Leaving a small positive value makes the next frame take the else
						// branch, which zeroes the intensity and puts the camera back exactly.
						mShakeIntensity = 0.01f;
					}
				}
				else
				{
					mShakeIntensity = 0;
					Camera.main.transform.position = mCameraOriginalPos;
				}
			}
			
			if ( mMyCardBrief != null )
			{
				mMyCardBrief.Update();
			}
			
			if ( mEnemyCardBrief != null )
			{
				mEnemyCardBrief.Update();
			}
			
			if ( mOnKillEffectDisplay != null && !mOnKillEffectDisplay.IsAlive() )
			{
				mOnKillEffectDisplay = null;
			}
			if ( mBattleStartDisplay != null && !mBattleStartDisplay.IsAlive() )
			{
				mBattleStartDisplay = null;
			}
			
			//check is battle playing
			if ( mMyAttackCard.IsPlaying() ||
			    mEnemyAttackCard.IsPlaying() ||
			    mBackgroundSprite.IsPlaying() ||
			    mCardFormation.IsPlayingAnim()||
				mEnemyFormation.IsPlayingAnim() ||
				mBattleEndDisplay != null ||
				mBattleStartDisplay != null )
			{
				// Any running card, background or formation animation, or a live start or end
				// banner, holds the current step. This is how each step waits for the previous
				// step's visuals.
				return;
			}
			
			if ( mCurBattleProcess == EBattleProcess.EBattleProcess_None ||
				mCurBattleProcess == EBattleProcess.EBattleProcess_AllDone )
			{
				return;
			}
			
			// Start runs once after the opening banner. The enemy card is re-entered only if the
			// sprite shows a different card than round 0's; both lead cards are then scaled up and
			// the step becomes CardMoveIn.
			if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Start )
			{
				CSNetBase.BattleRound firstRound = mBattleLog.BattleRounds[0];
				if ( mBattleLog.BattleRounds.Count > 0 )
				{
					if ( mEnemyAttackCard.mnCardID != firstRound.EnemyCard.ID &&
						mEnemyAttackCard.SetCardID( firstRound.EnemyCard.ID ) )
					{
						mEnemyAttackCard.PlaySpriteAnim( "moveinright" );
						mFightCardStatus.mEnemyStatus.MoveIn();
						InitEnemyHPMP( firstRound );
						
						CSNetBase.NpcCardInfo cardInfo = GetCurBattleEnemyNpcInfo(firstRound.EnemyCard.Idx);
						mUIFightCardStatus.SetEnemy(cardInfo);
						
						MGameDefines.MECardElement myEle = MGameDefines.MECardElement.ECardElement_None, rivalEle = MGameDefines.MECardElement.ECardElement_None;
						GetCardEleFactor( firstRound, out myEle, out rivalEle );
						mEnemyCardBrief.Show(true);
						InitEnemyCardBrief( cardInfo, rivalEle, myEle );
						mEnemyCardBrief.mSprite.PlaySpriteAnim( "moveinright" );
						mMyCardBrief.SetElementEffect(myEle, rivalEle);
					}
					mEnemyFormation.PlayScaleUpAnim( firstRound.EnemyCard.Idx );
					mCardFormation.PlayScaleUpAnim( GetLeadCardID() );
					mCurBattleProcess = EBattleProcess.EBattleProcess_CardMoveIn;
				}
				else
				{
					mCurBattleProcess = EBattleProcess.EBattleProcess_None;
				}
			}
			else if ( mCurBattleProcess == EBattleProcess.EBattleProcess_CardMoveIn )
			{
				// After the move-in animations finish, the machine becomes Ready and NextProcess
				// picks the first or next round's action.
				mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
				NextProcess();
			}
			else if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Buff )
			{							
				// A buff or debuff round is finished, so the briefs show the changed stats and
				// NextProcess moves on to the following round.
				mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
				CSNetBase.BattleRound battleRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx];
				UpdateCardBrief(battleRound);
				NextProcess();
			}
			else if ( mCurBattleProcess == EBattleProcess.EBattleProcess_AttackSpell)
			{
				// Plays the skill's own attack and dodge animations for whichever side used a
				// skill, then waits for them before Attack shows the damage.
				CSNetBase.BattleRound battleRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx];
				UpdateCardBrief(battleRound);
				if ( battleRound.MyCard.UseSkill > 0 )
				{
					MGameDefines.CardSkill skill = MLDB.Instance.GetCardSkill(battleRound.MyCard.UseSkill);
					if ( skill.attackEffect != null )
					{
						mMyAttackCard.PlaySpriteAnim( skill.attackEffect );
						mEnemyAttackCard.PlaySpriteAnim( skill.dodgeEffectR );
					}
					mBackgroundSprite.PlayAnimation( "backgroundattack" );
					mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
				}
				else if ( battleRound.EnemyCard.UseSkill > 0 )
				{
					MGameDefines.CardSkill skill = MLDB.Instance.GetCardSkill(battleRound.EnemyCard.UseSkill);					
					if ( skill.attackEffect != null )
					{
						mEnemyAttackCard.PlaySpriteAnim( skill.attackEffectR );
						mMyAttackCard.PlaySpriteAnim( skill.dodgeEffect );
					}
					mBackgroundSprite.PlayAnimation( "backgroundattack" );
					mCurBattleProcess = EBattleProcess.EBattleProcess_Attack;
				}
				
			}
			else if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Attack )
			{
				// Shows heals as gray numbers, updates both bars and clears union highlights. Each
				// damaged side then gets its hit animation and number, and the step becomes
				// Damage; with no damage on either side the round ends here.
				CSNetBase.BattleRound battleRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx];
				if ( battleRound.MyCard.HPRecover > 0 )
				{
					// The recover animation is the MP one when the opponent's damage type was MP,
					// otherwise the HP one.
					if ( battleRound.EnemyCard.DamageType == (uint)ENetDamageType.ENetDamage_MP )
					{
						mMyAttackCard.PlaySpriteAnim( "mp_recover" );
					}
					else
					{
						mMyAttackCard.PlaySpriteAnim( "hp_recover" );
					}
					Vector3 pos = mMyAttackCard.transform.position;
					pos.x -= 0.05f*Screen.width;
					pos.y = Screen.height - (pos.y + 0.15f*Screen.height);
					mUIMyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay( "bloodgray", pos, battleRound.MyCard.HPRecover.ToString() );
				}
				if ( battleRound.EnemyCard.HPRecover > 0 )
				{
					if ( battleRound.MyCard.DamageType == (uint)ENetDamageType.ENetDamage_MP )
					{
						mEnemyAttackCard.PlaySpriteAnim( "mp_recover" );
					}
					else
					{
						mEnemyAttackCard.PlaySpriteAnim( "hp_recover" );
					}
					Vector3 pos = mEnemyAttackCard.transform.position;
					pos.x -= 0.05f*Screen.width;
					pos.y = Screen.height - (pos.y + 0.15f*Screen.height);
					mUIEnemyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay( "bloodgray", pos, battleRound.EnemyCard.HPRecover.ToString() );
				}
				UpdateMyHPMP( battleRound );
				UpdateEnemyHPMP( battleRound );
				
				mCardFormation.ClearUnionCard();
				mEnemyFormation.ClearUnionCard();
				if ( battleRound.MyCard.DamageType > 0 )
				{
					if ( battleRound.MyCard.HPDamage == 0 )
					{
						mMyAttackCard.PlaySpriteAnim( "carddamage_none" );
					}
					else
					{
						mMyAttackCard.PlaySpriteAnim( "carddamage" );
					}
					bool bOneKill = false;
					if ( IsMyOneKill() )
					{
						mOnKillEffectDisplay = new OnKillEffectDisplay( new Vector3(mMyAttackCard.transform.position.x, Screen.height / 2, 0 ));
						mSoundMgr.PlaySound("damage_critical", false);
						bOneKill = true;
					}
					int nDamage = (int)battleRound.MyCard.HPDamage;
					// A one-hit kill or plain HP damage shows a bare number. It is red when the
					// enemy used a skill and gray otherwise. Other damage types go through
					// AddMyComplexDamgeDisplay for colour, sound and label.
					if ( !bOneKill && battleRound.MyCard.DamageType > (uint)ENetDamageType.ENetDamage_HP )
					{
						AddMyComplexDamgeDisplay( mMyAttackCard.transform.position, battleRound.MyCard.DamageType, nDamage );
					}
					else
					{
						Vector3 pos = mMyAttackCard.transform.position;
						pos.x -= 0.05f*Screen.width;
						pos.y = Screen.height - (pos.y + 0.15f*Screen.height);
						if ( battleRound.EnemyCard.UseSkill > 0 )
						{
							mUIMyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay( "blood", pos, nDamage.ToString() );
						}
						else
						{
							mUIMyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay( "bloodgray", pos, nDamage.ToString() );
						}
					}
					mCurBattleProcess = EBattleProcess.EBattleProcess_Damage;
				}
				if ( battleRound.EnemyCard.DamageType > 0 )
				{
					if ( battleRound.EnemyCard.HPDamage == 0 )
					{
						mEnemyAttackCard.PlaySpriteAnim( "carddamage_none" );
					}
					else
					{
						mEnemyAttackCard.PlaySpriteAnim( "carddamage" );
					}
					bool bOneKill = false;
					if ( IsEnemyOneKill() )
					{
						mOnKillEffectDisplay = new OnKillEffectDisplay( new Vector3(mEnemyAttackCard.transform.position.x, Screen.height / 2, 0 ));
						mSoundMgr.PlaySound("damage_critical", false);
						bOneKill = true;
					}
					int nDamage = (int)battleRound.EnemyCard.HPDamage;
					// Same choice for the enemy card, with the number in red when the player used
					// a skill.
					if ( !bOneKill && battleRound.EnemyCard.DamageType > (uint)ENetDamageType.ENetDamage_HP )
					{
						AddEnemyComplexDamgeDisplay( mEnemyAttackCard.transform.position, battleRound.EnemyCard.DamageType, nDamage );
					}
					else
					{
						Vector3 pos = mEnemyAttackCard.transform.position;
						pos.x -= 0.05f*Screen.width;
						pos.y = Screen.height - (pos.y + 0.15f*Screen.height);
						if ( battleRound.MyCard.UseSkill > 0 )
						{
							mUIEnemyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay( "blood", pos, nDamage.ToString() );
						}
						else
						{
							mUIEnemyDamageDisplay = new MGUIWindows.CardBattleDamgeDisplay( "bloodgray", pos, nDamage.ToString() );
						}
					}
					mCurBattleProcess = EBattleProcess.EBattleProcess_Damage;
				}
				
				if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Attack )
				{
					mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
					NextProcess();
				}
			}
			else if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Damage )
			{
				// A card at 0 HP plays its death animation. It is marked dead in its formation,
				// and its brief hidden, only if the next round does not bring the same card back.
				CSNetBase.BattleRound curRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx];
				if ( curRound.MyCard.HP == 0 )
				{
					mMyAttackCard.PlaySpriteAnim( "carddead" );
					mBackgroundSprite.PlayAnimation( "backgroundresult" );
					
					bool bObstruct = false;
					if ( mnCurBattleRoundIdx+1 < mBattleLog.BattleRounds.Count )
					{
						CSNetBase.BattleRound tempRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx+1];
						if ( tempRound.MyCard.CardSrl == curRound.MyCard.CardSrl )
						{
							bObstruct = true;
						}
					}
					if ( !bObstruct )
					{
						mCardFormation.SetDeadCard( curRound.MyCard.CardSrl );
						mMyCardBrief.Show(false);
					}
					
					mCurBattleProcess = EBattleProcess.EBattleProcess_Dead;
				}
				if ( curRound.EnemyCard.HP == 0 )
				{
					mEnemyAttackCard.PlaySpriteAnim( "carddead" );
					mBackgroundSprite.PlayAnimation( "backgroundresult" );
					
					bool bObstruct = false;
					if ( mnCurBattleRoundIdx+1 < mBattleLog.BattleRounds.Count )
					{
						CSNetBase.BattleRound tempRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx+1];
						if ( tempRound.EnemyCard.Idx == curRound.EnemyCard.Idx )
						{
							bObstruct = true;
						}
					}
					if ( !bObstruct )
					{
						mEnemyFormation.SetDeadCard( curRound.EnemyCard.Idx );
						mEnemyCardBrief.Show(false);
					}
					
					mCurBattleProcess = EBattleProcess.EBattleProcess_Dead;
				}
				
				// No card died, so the round ends and NextProcess plays the next one.
				if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Damage )
				{
					mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
					NextProcess();
				}
			}
			else if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Dead )
			{
				// With rounds left, each dead side whose next-round card differs is replaced:
				// move-in animation, fresh HP/MP from before that round, and new brief and
				// elements. After a replacement the step is CardMoveIn; otherwise NextProcess runs
				// directly. With no rounds left the battle result is shown.
				if ( mnCurBattleRoundIdx + 1 < mBattleLog.BattleRounds.Count )
				{
					CSNetBase.BattleRound nextRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx+1];
					CSNetBase.BattleRound curRound = mBattleLog.BattleRounds[mnCurBattleRoundIdx];
					if ( curRound.MyCard.HP == 0 &&
						nextRound.MyCard.CardSrl != curRound.MyCard.CardSrl &&
				      mMyAttackCard.SetCardID( GetCardID(nextRound.MyCard.CardSrl ))  )
					{
						
						mMyAttackCard.PlaySpriteAnim( "moveinleft" );
						mCardFormation.PlayScaleUpAnim( nextRound.MyCard.CardSrl );
						mFightCardStatus.mPlayerStatus.MoveIn();
						InitMyHPMP(nextRound);
						mUIFightCardStatus.SetPlayer( nextRound.MyCard.CardSrl );
						
						MGameDefines.MECardElement myEle = MGameDefines.MECardElement.ECardElement_None, rivalEle = MGameDefines.MECardElement.ECardElement_None;
						GetCardEleFactor(nextRound, out myEle, out rivalEle );
						mMyCardBrief.Show(true);
						InitMyCardBrief( nextRound.MyCard.CardSrl, myEle, rivalEle );
						mMyCardBrief.mSprite.PlaySpriteAnim( "moveinleft" );
						// The surviving side's brief gets its element effect updated against the
						// newly arrived card.
						mEnemyCardBrief.SetElementEffect(rivalEle, myEle);
						mCurBattleProcess = EBattleProcess.EBattleProcess_CardMoveIn;
					}
					if ( curRound.EnemyCard.HP == 0 &&
						nextRound.EnemyCard.Idx != curRound.EnemyCard.Idx &&
					    mEnemyAttackCard.SetCardID( nextRound.EnemyCard.ID ) )
					{
						mEnemyAttackCard.PlaySpriteAnim( "moveinright" );
						mEnemyFormation.PlayScaleUpAnim( nextRound.EnemyCard.Idx );
						mFightCardStatus.mEnemyStatus.MoveIn();
						InitEnemyHPMP(nextRound);
						
						CSNetBase.NpcCardInfo cardInfo = GetCurBattleEnemyNpcInfo(nextRound.EnemyCard.Idx);
						mUIFightCardStatus.SetEnemy(cardInfo);
						
						MGameDefines.MECardElement myEle = MGameDefines.MECardElement.ECardElement_None, rivalEle =  MGameDefines.MECardElement.ECardElement_None;
						GetCardEleFactor(nextRound, out myEle, out rivalEle );
						mEnemyCardBrief.Show(true);
						InitEnemyCardBrief( cardInfo, rivalEle, myEle );
						mEnemyCardBrief.mSprite.PlaySpriteAnim( "moveinright" );
						mMyCardBrief.SetElementEffect(myEle, rivalEle);
						mCurBattleProcess = EBattleProcess.EBattleProcess_CardMoveIn;
					}
					if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Dead )
					{
						mCurBattleProcess = EBattleProcess.EBattleProcess_Ready;
						NextProcess();
					}
				}
				else
				{
					ShowResult();
				}
			}
		    else if ( mCurBattleProcess == EBattleProcess.EBattleProcess_Result )
			{
				// Result lasts until this first Update pass after the end banner is cleared, then
				// becomes AllDone.
				OnProcessResult();
			}
		}
		
		/// <summary>
		/// Draws the GUI pieces every GUI pass. Damage and buff displays are dropped here when they
		/// die; the kill effect and banners are cleared in Update or Next, and the reward dialog
		/// stays until the node is released.
		/// </summary>
		public virtual void OnDrawGUI()
		{
			if ( mUIFightCardStatus != null )
			{
				mUIFightCardStatus.OnDraw();
			}
			
			if (mUIMyDamageDisplay != null )
			{
				mUIMyDamageDisplay.OnDraw();
				if ( !mUIMyDamageDisplay.IsAlive() )
				{
					mUIMyDamageDisplay = null;
				}
			}
			
			if ( mUIEnemyDamageDisplay != null )
			{
				mUIEnemyDamageDisplay.OnDraw();
				if ( !mUIEnemyDamageDisplay.IsAlive() )
				{
					mUIEnemyDamageDisplay = null;
				}
			}
			
			if ( mUIMyBuffDisplay != null )
			{
				mUIMyBuffDisplay.OnDraw();
				if ( !mUIMyBuffDisplay.IsAlive() )
				{
					mUIMyBuffDisplay = null;
				}
			}
			
			if ( mUIEnemyBuffDisplay != null )
			{
				mUIEnemyBuffDisplay.OnDraw();
				if ( !mUIEnemyBuffDisplay.IsAlive() )
				{
					mUIEnemyBuffDisplay = null;
				}
			}
			
			if ( mOnKillEffectDisplay != null )
			{
				mOnKillEffectDisplay.OnDraw();
			}
			if ( mBattleStartDisplay != null )
			{
				mBattleStartDisplay.OnDraw();
			}
			if ( mBattleEndDisplay != null )
			{
				mBattleEndDisplay.OnDraw();
			}
			if ( mUIAccquireReward != null )
			{
				mUIAccquireReward.OnDraw();
			}
		}
		
		/// <summary>
		/// Does nothing here; it is virtual so a subclass can handle input.
		/// </summary>
		public virtual void OnInput()
		{
		}
	}
}
