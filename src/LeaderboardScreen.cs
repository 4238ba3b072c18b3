/*
 * Shows a leaderboard for the chosen period and mode. Start hides the board, shows the spinner,
 * lays out the buttons as fractions of the screen and requests scores. Update polls until the data
 * is ready, then calls Init once to build up to eight rows and replace the spinner with the board.
 * OnGUI draws the period and mode buttons. A click changes static state and reloads this screen,
 * so the static fields carry the choice across the reload.
 */
using UnityEngine;
using System;


public class LeaderboardScreen : BaseScreen
{
	public enum LeaderboardPeriod
	{
		Day,
		Week,
		AllTime
	}
	
	public GameObject RowTemplate;
	
	public GameObject SpinningLoad;
	public GameObject Leaderboard;

	public GUISkin GuiSkin;
	
	public static LeaderboardPeriod CurrentPeriod;
	
	public static bool MultiplayerMode = false;
	public static bool FromMultiplayer = false;
	
	public GUIText ScoreText;
	public GUIText NameText;

	public Texture2D BackTexture;
	
	// Share button
	public Texture2D ShareTexture;
	
	// Mode buttons
	public Texture2D SingleTexture;
	public Texture2D MultiTexture;
	
	public Texture2D NameTexture;
	
	public static string FailedMessage = string.Empty;
	public static string EncryptedMessage = string.Empty;
	
	private int m_nColorIndex = 0;
	
	private bool m_bInitialized = false;
	
	private Rect m_singleRect;
	private Rect m_multiRect;
	private Rect m_dayRect;
	private Rect m_weekRect;
	private Rect m_allRect;
	
	private int m_nTotalRows = 8;
	
	public override void Awake()
	{
		m_strLabel = "Score";
		base.Awake();
	}

	// Use this for initialization
	public void Start ()
	{
		Leaderboard.SetActive(false);
		
		SpinningLoad.SetActive(true);	
		SpinningLoad.GetComponent<SpinningLoad>().Init(string.Empty, 0);
		
		// Each period button takes 32% of the width, placed at 1%, 34% and 67% from the left,
		// which leaves 1% gaps. The mode row starts at 17% of the height plus 1% of the width and
		// splits the width roughly in half.
		m_dayRect = new Rect(Screen.width * 0.01f, Screen.height * 0.1f, Screen.width * 0.32f, Screen.height * 0.07f);
		m_weekRect = new Rect(Screen.width * 0.34f, Screen.height * 0.1f, Screen.width * 0.32f, Screen.height * 0.07f);
		m_allRect = new Rect(Screen.width * 0.67f, Screen.height * 0.1f, Screen.width * 0.32f, Screen.height * 0.07f);
		
		m_singleRect = new Rect(Screen.width * 0.01f, Screen.height * 0.17f + Screen.width * 0.01f, Screen.width * 0.48f, Screen.height * 0.07f);
		m_multiRect = new Rect(Screen.width * 0.5f, Screen.height * 0.17f + Screen.width * 0.01f, Screen.width * 0.49f, Screen.height * 0.07f);
		
		// Adding the enum to string.Empty turns it into its name, for example "Week", and that
		// name is what the request receives.
		MultiplayerManager.GetInstance().TriggerGetScore(MultiplayerMode, string.Empty + CurrentPeriod);
	}
	
	public void Update()
	{
		if(m_bInitialized)
			return;

		bool bReady = false;

		// An exception while checking counts as not ready, so the spinner stays up and the check
		// repeats on the next frame.
		try
		{
			bReady = MultiplayerManager.GetInstance().IsDataReady();
		}
		catch(Exception)
		{
		}

		if(!m_bInitialized && bReady)
		{
			m_bInitialized = true;
			
			Init();
		}
	}
	
	private void Init()
	{
		MultiplayerManager.LeaderboardData[] ldRows = MultiplayerManager.GetInstance().GetScore().ToArray();
	
		RowElement lastElement = null;
		
		for(int i = 0; i < Mathf.Min(m_nTotalRows, ldRows.Length); i++)
		{
			// A null row is skipped, but i still advances, so its slot stays empty and later rows
			// keep their positions.
			if(ldRows[i] == null)
				continue;
			
			// Rows step down by 0.07 from 0.67, so row 0 sits at 0.67 and row 7 at 0.18.
			GameObject go = Instantiate(RowTemplate, new Vector3(0.5f, 0.67f - i * 0.07f, 0.0f), Quaternion.identity) as GameObject;
			RowElement element = go.GetComponent<RowElement>();
			
			if(ldRows[i].OwnPlayer)
			{
				lastElement = element;
				// The player's own row is renamed to the saved online name in multiplayer mode and
				// to a localized text otherwise; if several rows belong to the player, the last
				// one gets the highlight.
				ldRows[i].Name = MultiplayerMode ? PlayerPrefs.GetString("ONLINE_NAME") : "TXT_LD_YOU".L();
			}
				
			element.Init(ldRows[i]);
			
			// A negative index or score makes the row call Skip after it has been filled.
			if(ldRows[i].Index < 0 || ldRows[i].Score < 0)
			{
				element.Skip();
			}
		}
		
		Leaderboard.SetActive(true);
		
		SpinningLoad.SetActive(false);
		
		TextManager.ResizeTexts();
		
		if(lastElement != null)
			lastElement.Highlight();
		
		ScoreText.color = NameText.color = ConstantManager.COLORS[0];
		
		ScoreText.text = MultiplayerMode ? "TXT_WINS".L() : "TXT_HIGHSCORE".L();
	}
	
	public void OnGUI()
	{
		GUI.skin = GuiSkin;
		
		ShowDayWeekButtons();
		
		ShowSingleMultiButtons();
	}
	
	private void ShowDayWeekButtons()
	{
		Color savedColor = Color.white;
		
		// The base color is white, so only alpha changes: 1 for the selected period and 0.5 for
		// the others. The selected button gets COLORS[1] as its background and the rest get
		// COLORS[2].
		GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, CurrentPeriod != LeaderboardPeriod.Day ? 0.5f : 1.0f);
		GUI.backgroundColor = CurrentPeriod == LeaderboardPeriod.Day ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];
		if (GUI.Button(m_dayRect, "TXT_TODAY".L(), GUI.skin.GetStyle("LeaderboardStyle")))
		{
			CurrentPeriod = LeaderboardPeriod.Day;
			
			ScreenManager.GetInstance().Go("LeaderboardScreen");
		}
		
		GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, CurrentPeriod != LeaderboardPeriod.Week ? 0.5f : 1.0f);
		GUI.backgroundColor = CurrentPeriod == LeaderboardPeriod.Week ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];
		if (GUI.Button(m_weekRect, "TXT_WEEK".L(), GUI.skin.GetStyle("LeaderboardStyle")))
		{
			CurrentPeriod = LeaderboardPeriod.Week;
			
			ScreenManager.GetInstance().Go("LeaderboardScreen");
		}
		
		GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, CurrentPeriod != LeaderboardPeriod.AllTime ? 0.5f : 1.0f);
		GUI.backgroundColor = CurrentPeriod == LeaderboardPeriod.AllTime ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];
		if (GUI.Button(m_allRect, "TXT_ALLTIME".L(), GUI.skin.GetStyle("LeaderboardStyle")))
		{
			CurrentPeriod = LeaderboardPeriod.AllTime;
			
			ScreenManager.GetInstance().Go("LeaderboardScreen");
		}
	}
	
	private void ShowSingleMultiButtons()
	{	
		Color savedColor = Color.white;
		
		// The mode pair is highlighted the same way, keyed on MultiplayerMode.
		GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, MultiplayerMode ? 0.5f : 1.0f);
		GUI.backgroundColor = MultiplayerMode ? ConstantManager.COLORS[2] : ConstantManager.COLORS[1];
		if (GUI.Button(m_singleRect, SingleTexture, GUI.skin.GetStyle("LeaderboardStyle")))
		{
			MultiplayerMode = false;
			
			ScreenManager.GetInstance().Go("LeaderboardScreen");
		}
		
		GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, MultiplayerMode ? 1.0f : 0.5f);
		GUI.backgroundColor = MultiplayerMode ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];
		if (GUI.Button(m_multiRect, MultiTexture, GUI.skin.GetStyle("LeaderboardStyle")))
		{			
			MultiplayerMode = true;
			
			ScreenManager.GetInstance().Go("LeaderboardScreen");
		}
	}
}
