/*
 * Runs a scripted three-lane tutorial as a singleton that persists across scenes. The static
 * constructor builds nine actions in three rounds: spawn a row of elements, show a pulsing TAP
 * HERE band over one third of the screen, then wait for the player to move into the matching lane.
 * DoAction performs the action at Step. Most actions queue their Delay, which Update counts down
 * before advancing Step, while WaitChangeLane slows time and waits for LaneChange. CanChange lets
 * callers block every lane change except the expected one, and running past the last step calls
 * StopTutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour 
{	
	private static TutorialManager instance = null;

	public static List<TutorialAction> TutorialActions;
	/// <summary>
	/// Static index into TutorialActions; StartTutorial resets it to 0.
	/// </summary>
	public static int Step;
	public LevelGenerator CurrentLevelGenerator;

	private TutorialAction m_currentAction;

	/// <summary>
	/// True while a delay is counting down; no lane change is allowed then.
	/// </summary>
	private bool m_bQueuedAction;
	private float m_fCounter = 0;

	private bool m_bTutorialStarted;
	private bool m_bOverlayUp;
	private Rect m_overlayRect;
	private GUIStyle m_style;
	private float m_fAlpha;

	public static TutorialManager GetInstance ()
	{
		return instance;
	}

	public class TutorialAction
	{
		public TutorialActionType ActionType;
		public int Delay;

		public LevelElement.ElementType[] Elements;

		public int Lane;

		public float OverlayPosition;

		public TutorialAction(TutorialActionType _actionType, int _delay, LevelElement.ElementType[] _elements)
		{
			ActionType = _actionType;
			Delay = _delay;
			Elements = _elements;
		}

		public TutorialAction(TutorialActionType _actionType, int _delay, int _lane)
		{
			ActionType = _actionType;
			Delay = _delay;
			Lane = _lane;
		}

		public TutorialAction(TutorialActionType _actionType, int _delay, float _overlay)
		{
			ActionType = _actionType;
			Delay = _delay;
			OverlayPosition = _overlay;
		}

		/// <summary>
		/// Only a WaitChangeLane action accepts a lane, and only its own lane.
		/// </summary>
		public bool CanChange(int lane)
		{
			if (ActionType == TutorialActionType.WaitChangeLane)
			{
				if (Lane == lane)
				{
					return true;
				}
			}
			return false;
		}

		public override string ToString()
		{
			return " TACTION(" + ActionType + ", " + Delay + ")";
		}
	}

	public enum TutorialActionType
	{
		None,
		WaitChangeLane,
		SpawnElements,
		ShowOverlay,
		Finish
	}

	static TutorialManager()
	{
		instance = null;

		List<TutorialAction> actions = new List<TutorialAction>();

		actions.Add(
			new TutorialAction(TutorialActionType.SpawnElements, 100, new LevelElement.ElementType[] {LevelElement.ElementType.None, LevelElement.ElementType.None, LevelElement.ElementType.Coin}));
		// Overlay positions are fractions of screen width: 2/3 covers the right third, matching
		// lane 2, and the later rounds use 1/3 for lane 1 and 0 for lane 0.
		actions.Add(new TutorialAction(TutorialActionType.ShowOverlay, 10, 2.0f * 1.0f/3.0f));
		actions.Add(new TutorialAction(TutorialActionType.WaitChangeLane, 100, 2));


		actions.Add(
			new TutorialAction(TutorialActionType.SpawnElements, 100, new LevelElement.ElementType[] {LevelElement.ElementType.Obstacle, LevelElement.ElementType.None, LevelElement.ElementType.Obstacle}));
		
		actions.Add(new TutorialAction(TutorialActionType.ShowOverlay, 10, 1.0f * 1.0f/3.0f));
		
		actions.Add(new TutorialAction(TutorialActionType.WaitChangeLane, 100, 1));

		

		actions.Add(
			new TutorialAction(TutorialActionType.SpawnElements, 100, new LevelElement.ElementType[] {LevelElement.ElementType.Coin, LevelElement.ElementType.Obstacle, LevelElement.ElementType.Obstacle}));
				
		actions.Add(new TutorialAction(TutorialActionType.ShowOverlay, 10, 0.0f));

		actions.Add(new TutorialAction(TutorialActionType.WaitChangeLane, 100, 0));

		TutorialActions = actions;

		Step = 0;
	}

	public void Awake ()
	{
		if (instance == null)
		{
			instance = this;
			// Survives scene loads; a second copy destroys only its own component.
			DontDestroyOnLoad(this);
		}
		else
		{
			DestroyImmediate(this);
		}

		m_overlayRect = new Rect(0, 0, Screen.width * 0.3f, Screen.height);
	}

	public void LaneChange (int lane)
	{
		if (!m_bTutorialStarted)
		{
			return;
		}

		// Undoes the slow motion from WaitChangeLane and queues the current action's delay, so
		// with Delay 100 the next spawn comes about 100 frames later; StartTutorial must have set
		// the current action first.
		Time.timeScale = 1.0f;

		m_bOverlayUp = false;

		m_bQueuedAction = true;
		m_fCounter = m_currentAction.Delay;
	}

	public bool CanChange (int lane)
	{
		if (!m_bTutorialStarted)
		{
			// Outside the tutorial, lane changes are never blocked.
			return true;
		}

		if (m_bQueuedAction)
		{
			return false;
		}

		return m_currentAction.CanChange(lane);
	}

	public void StartTutorial ()
	{
		m_style = ScreenManager.GetInstance().GetDefaultSkin().GetStyle("tutorialStyle");
		m_style.fontSize = TextManager.ResizeText(40);

		m_bTutorialStarted = true;
		Step = 0;
		DoAction();
	}

	public void StopTutorial ()
	{
		AchievementManager.GetInstance().Track("TUTORIAL", 1, AchievementManager.TargetType.Overwrite);
		PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);

		OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");

		MainLogic.TutorialMode = false;
		m_bTutorialStarted = false;
	}

	public void OnGUI ()
	{
		if (m_bOverlayUp)
		{
			// Alpha pulses between 0.5 and 1.0; dividing by timeScale speeds up the pulse argument
			// by the same factor that time is slowed, 20 times at 0.05.
			m_fAlpha = Mathf.PingPong (2.0f * Time.time/Time.timeScale, 0.5f);

			GUI.color = new Color (1.0f, 1.0f, 1.0f, 0.5f + m_fAlpha);

			GUI.Label(m_overlayRect, "TAP\r\nHERE", m_style);
		}
	}

	public void Update ()
	{
		if (!m_bTutorialStarted)
		{
			return;
		}

		if (m_bQueuedAction)
		{
			// Counts down about one unit per frame at 60 fps, capped at one per frame, so a slow
			// frame cannot skip ahead; the step advances once the counter drops below zero.
			m_fCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);

			if (m_fCounter < 0)
			{
				m_bQueuedAction = false;
				Step++;
				DoAction();
			}
		}
	}

	private void DoAction ()
	{
		// Running past the final action ends the tutorial.
		if (Step > TutorialActions.Count - 1)
		{
			StopTutorial();
			return;
		}
		m_currentAction = TutorialActions[Step];

		switch (m_currentAction.ActionType)
		{
		case TutorialActionType.None:

			m_bQueuedAction = true;
			m_fCounter = m_currentAction.Delay;

			break;
		case TutorialActionType.SpawnElements:
			CurrentLevelGenerator.AddElements(m_currentAction.Elements, -45.0f);

			m_bQueuedAction = true;
			m_fCounter = m_currentAction.Delay;

			break;
		case TutorialActionType.ShowOverlay:

			m_bOverlayUp = true;
			m_overlayRect = new Rect(m_currentAction.OverlayPosition * Screen.width, 0, Screen.width/3f, Screen.height);

			m_bQueuedAction = true;
			m_fCounter = m_currentAction.Delay;
			break;
		case TutorialActionType.WaitChangeLane:

			// No delay is queued, so the tutorial stays on this step in slow motion until
			// LaneChange is called.
			Time.timeScale = 0.05f;
			break;

		}
	}
}
