/*
 * Plays a run of consecutive talk node IDs, then shows a click-effect hint next to up to two
 * windows and forwards input to them while the hint is shown. Update moves each step from InTalk
 * to a half-second Wait when there is no receiver, or straight to WaitInput when there is.
 * NextStep moves to the next ID, CanInput and IsEnd report progress, and the talk node is drawn
 * only through OnDrawGUI.
 */
using System.Xml.Serialization;
using UnityEngine;
using CSNetBase;
using CardsBase;
using MGUIElements;
using MGUIWindows;
using CardSceneNodes;

public class Tutorial1 : MonoBehaviour 
{	
	/// <summary>
	/// WaitInput is the only state in which CanInput reports true.
	/// </summary>
	public enum ETutorial1State
	{
		ETutorial1_None,
		ETutorial1_Wait,
		ETutorial1_WaitInput,
		ETutorial1_InTalk,
	}
	
	private ETutorial1State mCurState = ETutorial1State.ETutorial1_None;
		
	private uint mnStartTalkId;
	private uint mnEndTalkId;
	
	private bool mbClickLeft;
	
	private MWindow mInputRcver;
	private MWindow mInputRcver2;
	private DlgTutorialClickEffect mUIClickEffect;
	
	private GUITalkSceneNode mTalkNode;
	private uint mCurNodeId;
		
	public uint nStartTalkId {
		get {
			return mnStartTalkId;
		}
	}

	/// <summary>
	/// Scales a size designed for a 960-pixel-wide screen. For example, 160 on a 1920-wide screen
	/// gives 320.
	/// </summary>
	protected float GetScreenScale(float designSize)
	{
		float screenSize = Screen.width / 960.0f;
		return designSize * screenSize;
	}
	
	/// <summary>
	/// Cleans any previous node. If no talk data exists for the ID, it returns without changing the
	/// state or the current ID.
	/// </summary>
	private void CreateTalkNode(uint nNodeId)
	{
		if (mTalkNode != null)
		{
			mTalkNode.CleanUp();
		}
		
		if (!MLDB.Instance.HasTalkNode(nNodeId))
		{
			return;
		}
		
		mTalkNode = new GUITalkSceneNode();
		mTalkNode.Init(nNodeId);
		mCurNodeId = nNodeId;
		mCurState = ETutorial1State.ETutorial1_InTalk;
	}

	/// <summary>
	/// Moves to the next ID and plays it while it is within the end ID; beyond that the ID stays
	/// clamped at the end. The receivers are replaced and the hint is cleared. InvalidateState acts
	/// only when no talk node is now running.
	/// </summary>
	public void NextStep(MWindow inputRecv = null, MWindow inputRecv2 = null, bool bClickLeft = false)
	{
		mCurNodeId++;
		
		if (mCurNodeId <= mnEndTalkId)
		{
			CreateTalkNode(mCurNodeId);
		}
		else
		{
			mCurNodeId = mnEndTalkId;
		}
		
		mbClickLeft = bClickLeft;
		
		mInputRcver = inputRecv;
		mInputRcver2 = inputRecv2;
		mUIClickEffect = null;
		InvalidateState();
	}
	
	public bool CanInput()
	{
		return (mCurState == ETutorial1State.ETutorial1_WaitInput);
	}
	
	public bool HasRecver()
	{
		return (mInputRcver != null);
	}
	
	/// <summary>
	/// True only on the last ID once the step is waiting for input.
	/// </summary>
	public bool IsEnd()
	{
		if (mCurNodeId == mnEndTalkId)
		{
			return (mCurState == ETutorial1State.ETutorial1_WaitInput);
		}
		
		return false;
	}
	
	public void CleanUp()
	{
		mInputRcver = null;
		mInputRcver2 = null;
		mUIClickEffect = null;
	}
	
	/// <summary>
	/// Start reads mnStartTalkId, so Init has to run before Unity calls Start.
	/// </summary>
	public void Init(uint nStartTalkId, uint nEndTalkId, MWindow inputRecv = null, MWindow inputRecv2 = null, bool bClickLeft = false)
	{
		CleanUp();
		
		mnStartTalkId = nStartTalkId;
		mnEndTalkId = nEndTalkId;
		mInputRcver = inputRecv;
		mInputRcver2 = inputRecv2;
		mbClickLeft = bClickLeft;
	}
	
	private void InvalidateState()
	{
		if (mTalkNode == null)
		{
			if (mInputRcver != null)
			{
				mUIClickEffect = new DlgTutorialClickEffect();
				mCurState = ETutorial1State.ETutorial1_WaitInput;
			}
			else
			{
				mCurState = ETutorial1State.ETutorial1_Wait;
				mCurWaitTime = 0;
			}
		}
	}
	
	public void ReStart()
	{
		CreateTalkNode(mnStartTalkId);
		InvalidateState();
	}
	
	// Use this for initialization
	void Start () 
	{
		// Applies the same state choice as InvalidateState when the start ID has no talk data.
		CreateTalkNode(mnStartTalkId);
		
		if (mTalkNode == null)
		{
			if (mInputRcver != null)
			{
				mUIClickEffect = new DlgTutorialClickEffect();
				mCurState = ETutorial1State.ETutorial1_WaitInput;
			}
			else
			{
				mCurState = ETutorial1State.ETutorial1_Wait;
				mCurWaitTime = 0;
			}
		}
	}
	
	private float mCurWaitTime = 0;
	
	// Update is called once per frame
	void Update ()
	{
		// Wait talk data at here.
		if (mCurState == ETutorial1State.ETutorial1_InTalk)
		{
			if (mTalkNode != null)
			{
				mTalkNode.Update();
				
				if (!mTalkNode.IsPlaying())
				{
					mTalkNode.CleanUp();
					mTalkNode = null;
					
					if (mInputRcver != null)
					{
						mUIClickEffect = new DlgTutorialClickEffect();
						mCurState = ETutorial1State.ETutorial1_WaitInput;
					}
					else
					{
						mCurState = ETutorial1State.ETutorial1_Wait;
						mCurWaitTime = 0;
					}
				}
			}
		}
		else if (mCurState == ETutorial1State.ETutorial1_Wait)
		{
			mCurWaitTime += Time.deltaTime;
			
			// After 0.5 seconds a step without a receiver becomes ready for input, with no hint
			// shown.
			if (mCurWaitTime > 0.5f)
			{
				mCurState = ETutorial1State.ETutorial1_WaitInput;
			}
		}
		
		if (mUIClickEffect != null && mInputRcver != null)
		{
			Vector3 screenPos = mInputRcver.ScreenPos;
			if (mbClickLeft)
			{
				// The range starting at 100200 moves the hint right by GetScreenScale(160) from
				// its usual left-side spot.
				if (mnStartTalkId == 100200)
				{
					mUIClickEffect.SetScreenPos(new Vector3(screenPos.x - mUIClickEffect.Width + GetScreenScale(160), screenPos.y, 0));
				}
				else
				{
					mUIClickEffect.SetScreenPos(new Vector3(screenPos.x - mUIClickEffect.Width, screenPos.y, 0));
				}
			}
			else
			{
				mUIClickEffect.SetScreenPos(new Vector3(screenPos.x, screenPos.y - mUIClickEffect.Height, 0));
			}
		}
	}
	
	void OnGUI()
	{
		GUI.depth = 1;
		if (mUIClickEffect != null)
		{
			mUIClickEffect.OnDraw();
		}
	}
	
	public void OnDrawGUI()
	{
		if (mTalkNode != null)
		{
			mTalkNode.OnDrawGUI();
		}
	}
	
	/// <summary>
	/// Forwards input only while the hint exists, so receivers stay inert during talk and wait
	/// phases.
	/// </summary>
	public void OnInput()
	{
		if (mUIClickEffect == null)
		{
			return;
		}
		
		if (mInputRcver != null)
		{
			mInputRcver.OnInput();
		}
		if (mInputRcver2 != null)
		{
			mInputRcver2.OnInput();
		}
	}
}
