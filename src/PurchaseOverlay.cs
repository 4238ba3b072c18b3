/*
 * Draws a top bar over each screen with the screen title, a back or pause button and the player's
 * coin count, which also works as a button for getting more coins. ScreenResized builds every rect
 * from the screen size. Update hands those rects and their starting y values to the base class's
 * UpdateAnimation each frame. OnGUI reads the title set by OnLevelWasLoaded and the flash timers
 * that NotEnough and Highlight arm and Update counts down. A back press leads to ScreenManager
 * navigation or a pause popup. A coin press leads to the coin screen or, in tutorial mode, to a
 * one-time reward popup.
 */
using UnityEngine;

/** 
 * Overlay containing currency info and buttons.
 */
public class PurchaseOverlay : BaseOverlay 
{
	/// <summary>
	/// Titles longer than this many characters get a proportionally smaller font in OnGUI.
	/// </summary>
	const int TITLE_LENGTH_THRESHOLD = 5;
	/// <summary>
	/// Frame counts for the coin area's red pulse after NotEnough and Highlight; Update decrements
	/// them once per frame while no popup is up, so 180 is about three seconds at 60 frames per
	/// second.
	/// </summary>
	const int NOTENOUGH_TIMER = 180;
	const int HIGHLIGHT_TIMER = 50;

	const float TITLE_ANIMATION_DURATION = 60f;

	private Texture m_addCoinsTexture;
	
	public Texture2D BackIcon;
	public Texture2D TutorialBackIcon;
	public Texture2D PauseIcon;
	public Texture2D SaveIcon;
	
	public GUISkin GuiSkin;

	private Persistent<Rect> backRect;
	private Persistent<Rect> titleRect;
	private Persistent<Rect> coinRect;
	private Persistent<Rect> addCoinsRect;
	private Persistent<Rect> topBarRect;
	private Persistent<Rect> moreRect;

	/// <summary>
	/// ScreenResized builds these two arrays in the same order, so entry i of the offsets is the
	/// starting y of rect i.
	/// </summary>
	private Persistent<Rect>[] m_arrRects;

	private float[] m_arrInitialOffsets;

	private string m_strTitle = string.Empty;
	private string m_strNextTitle = string.Empty;

	private  float m_fFontSize; 
	private  float m_fPadding;
	
	private Color m_backgroundColor;
	
	private bool m_bTutorialMode;
	private bool m_bQuitButton;
	private bool m_bPauseButton;
	
	
	private int m_nChangeTitleTimer;
	private int m_nNotTimer;
	private int m_nHighlightTimer;
	
	private GUIStyle m_topStyle;
	private GUIStyle m_addCoinsStyle;
	private GUIStyle m_titleStyle;

	private bool m_bWhiteElements;

	public override void Start ()
	{

		// When present, the skin variable must parse as a boolean; true draws the bar's controls
		// white instead of in the player's last colour.
		if (SkinManager.HasVar("WHITE_LEVEL_ELEMENTS") && bool.Parse(SkinManager.GetVar("WHITE_LEVEL_ELEMENTS")))
		{
			m_bWhiteElements = true;
		}

		m_addCoinsTexture = PurchaseManager.GetInstance().GetCoinTexture(CoinSize.Small);
		
		m_backgroundColor = ConstantManager.COLORS[0];
		
		// Layout and styles are built before base.Start, so the rect arrays exist before the first
		// Update animates them.
		ScreenResized ();
		base.Start();
	}
	
	public override void ScreenResized ()
	
	{
		// Sizes scale with screen height: at 1000 px high the font is 60 and the padding 10,
		// giving a 90 px back button at (2,2) and a 250×70 coin box whose left edge is 260 px from
		// the right edge.
		m_fFontSize = Screen.height * 0.06f;
		m_fPadding = Screen.height * 0.01f ;
		
		topBarRect = new Persistent<Rect>(new Rect (0,0, Screen.width * 0.73f, Screen.width * 0.16f));
		backRect = new Persistent<Rect> (new Rect (m_fPadding * 0.2f , m_fPadding * 0.2f, 9*m_fPadding, 9 * m_fPadding));
		addCoinsRect = new Persistent<Rect>(new Rect( Screen.width - 26*m_fPadding, m_fPadding, 25*m_fPadding,7 * m_fPadding));
		
		// The coin box is split into two parts: the upper 60% shows the count, and the lower 40%,
		// shifted three paddings right, shows the more-coins hint; with padding 10 these are 42
		// and 28 px tall.
		coinRect = new Persistent<Rect> (new Rect(addCoinsRect.Value.x, addCoinsRect.Value.y, addCoinsRect.Value.width, addCoinsRect.Value.height * 0.6f));
		moreRect = new Persistent<Rect> (new Rect(addCoinsRect.Value.x + m_fPadding*3, addCoinsRect.Value.y + addCoinsRect.Value.height*0.6f,
		                                          addCoinsRect.Value.width, addCoinsRect.Value.height * 0.4f));
		
		// The title fills the gap between the back button and the coin box; its width is the coin
		// box x minus the back button's right edge.
		titleRect = new Persistent<Rect> (new Rect(m_fPadding + backRect.Value.width ,m_fPadding, addCoinsRect.Value.x - backRect.Value.xMax, 8 * m_fPadding));

		m_arrRects = new Persistent<Rect>[] {backRect, titleRect, coinRect, addCoinsRect, topBarRect, moreRect};
		m_arrInitialOffsets = new float[]{backRect.Value.min.y, titleRect.Value.min.y, coinRect.Value.min.y, 
														addCoinsRect.Value.min.y, topBarRect.Value.min.y, moreRect.Value.min.y};
		
		// GetStyle returns the skin's own style objects, so the font size and padding set here
		// change those styles directly.
		m_topStyle = GuiSkin.GetStyle("TopBar");
		m_topStyle.fontSize = (int)m_fFontSize;


		m_titleStyle = GuiSkin.GetStyle("Title");

		m_addCoinsStyle = GuiSkin.GetStyle("AddCoins");
		m_addCoinsStyle.wordWrap = true;
		
		m_addCoinsStyle.padding.bottom = m_addCoinsStyle.padding.top = (int)(m_fPadding * 0.3f);
		m_addCoinsStyle.padding.left = m_addCoinsStyle.padding.right = 0;
		m_addCoinsStyle.alignment = TextAnchor.MiddleCenter;
		
		// Negative target of a fifth of the screen height, used by the base class's animation.
		m_fAnimationTarget = -0.2f * Screen.height;
	}

	public void Update ()
	{
		// The animation keeps running while a popup is showing; only the timers pause.
		UpdateAnimation(m_arrRects, m_arrInitialOffsets);
		
		if (PopupManager.IsShowing())
		{
			return;
		}

		// The timers stop at -1; OnGUI only reacts while they are above zero.
		if (m_nNotTimer >= 0)
		{
			m_nNotTimer--;
		}
		
		if (m_nHighlightTimer >= 0)
		{
			m_nHighlightTimer--;
		}

	}

	private void OnGUI ()
	{
		if (!m_bVisible)
		{
			return;
		}

		GUI.skin = GuiSkin;		


		/////////////////////////////////////////
		if (m_strTitle.Length > TITLE_LENGTH_THRESHOLD)
		{	
			// Example: a 10-character title at font size 60 gets 60 × 5 / 10 = 30.
			m_titleStyle.fontSize = (int)(m_fFontSize * (float)TITLE_LENGTH_THRESHOLD/m_strTitle.Length);
		}
		else
		{
			m_titleStyle.fontSize = (int)m_fFontSize;
		}
		
		GUI.color = Color.white;
		
		// The title is drawn before GUI.color switches to the tint, so it stays white.
		GUI.Label(titleRect.Value, m_strTitle, m_titleStyle);

		// LASTCOLOR is an index into ConstantManager.COLORS and defaults to entry 0.
		GUI.color = m_bWhiteElements ? Color.white : ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];

		// The button also shows in tutorial mode, and it uses the pause icon after
		// SetPauseButton(true).
		if (m_bQuitButton || m_bTutorialMode)
		{
			if (GuiManager.ShadowButton(backRect.Value, new GUIContent(
				m_bPauseButton?  PauseIcon : BackIcon), m_topStyle, GuiManager.ShadowType.Big	))
			{
				SoundManager.GetInstance().PlaySound("button", false);
				BackButton();
			}
		}

		
		bool bDisableHighlight = false;
		
		if (!bDisableHighlight)
		{
			// While either timer runs, green and blue swing between 0 and 1 over a two-second
			// cycle, pulsing the coin area from white to red.
			if (m_nNotTimer > 0 || m_nHighlightTimer > 0)
			{
				float pulse = Mathf.PingPong (Time.time, 1.0f);

				GUI.color = new Color(1, pulse, pulse, 1.0f);
			}
		}

		if (m_nHighlightTimer > 0)
		{			
			// The ratio falls from 1 to 0 over the highlight, and the triangle formula peaks at
			// 0.25 halfway through. At font size 60 the coin text grows from 30 to 37 and shrinks
			// back, against 42 when not highlighted.
			float highlightAnimation = (float)m_nHighlightTimer/HIGHLIGHT_TIMER;
			highlightAnimation = (1/2.0f - Mathf.Abs(highlightAnimation - 1/2.0f))* 0.5f;
			
			m_addCoinsStyle.fontSize = (int) (m_fFontSize * 0.5f * (1 + highlightAnimation) );
		}
		else
		{
			m_addCoinsStyle.fontSize =  (int)(m_fFontSize * 0.7f);
		}

		// An invisible button covers the whole coin box, so both the count and the hint are
		// clickable.
		if (GUI.Button(addCoinsRect.Value, string.Empty, m_titleStyle))
		{
			SoundManager.GetInstance().PlaySound("button", false);
			CoinCarouselScreen();
		}
	
		GuiManager.ShadowLabel(coinRect.Value, new GUIContent(UserManager.GetCoins().ToString(),
																m_addCoinsTexture), m_addCoinsStyle, GuiManager.ShadowType.Small);
		// m_titleStyle is shared; this smaller size only serves the hint below and is reset at the
		// top of the next OnGUI.
		m_titleStyle.fontSize = (int)(m_fFontSize * 0.3f);

		GUI.color = new Color (1f, 1f, 1f, 0.5f);

		GUI.Label(moreRect.Value, new GUIContent(LocalizationExtension.L("TXT_OVERLAY_MORECOINS")), m_titleStyle);
	} 

	public void BackButton()
	{
		// Does nothing while a popup is open or when the quit button is off.
		if (PopupManager.IsShowing() || !m_bQuitButton)
		{
			return;
		}
		
		if (!m_bPauseButton)
		{
			ScreenManager.GetInstance().GoBack();
		}
		else
		{
			bool wentToMenu = false;
			
			// Any pending last distance is added to the total and then cleared, so a second pause
			// does not add it again.
			if (UserManager.DistanceToAdd && UserManager.LastDistance > 0)
			{
				UserManager.AddDistance(UserManager.LastDistance);
				UserManager.LastDistance = 0;
			}
			
			PopupManager.PopupCallback continueCallback = delegate
			{
				ScreenManager.GetInstance().Go("ChallengeCarousel");
			};
			
			PopupManager.PopupCallback backCallback = ScreenManager.GetInstance().GoBack;
			
			// The first popup button leaves via ScreenManager.GoBack; the second, resume or stay,
			// has no callback.
			PopupManager.Show(m_bTutorialMode ? "TXT_TITLE_TUTORIAL_PAUSED": "TXT_TITLE_POPUP_PAUSED", 
			                  new object [] {PopupManager.IconType.PauseLeftIcon, PopupManager.IconType.PauseRightIcon,
			                  	m_bTutorialMode ? "TXT_POPUP_TUTORIAL_ZZZ" : "TXT_POPUP_ZZZ"}, 
			                  new string[] {wentToMenu ? "CHALLENGE_MENU" : "MAIN_MENU", m_bTutorialMode ? "TXT_MENU_STAY" : "TXT_POPUP_RESUME"},
			                  new PopupManager.PopupCallback[] { wentToMenu ? continueCallback: backCallback, null},
			                  1, PopupManager.PopupType.IMAGES_AND_TEXT);
		}
	}
	
	
	public void CoinCarouselScreen()
	{
		if (PopupManager.IsShowing())
			return;
		if (m_bTutorialMode)
		{
			// The TUTORIAL_COINS pref makes the reward one-time: the accept callback sets it and
			// adds TUTORIAL_COIN_REWARD, and later presses only show the received message.
			if (PlayerPrefs.GetInt("TUTORIAL_COINS", 0) == 1)
			PopupManager.Show("TXT_TITLE_POPUP_COINS", 
			                  new object[]{PopupManager.IconType.CoinIcon, 
					LocalizationExtension.NL("$c|"+ConstantManager.TUTORIAL_COIN_REWARD), 
					"TXT_POPUP_COINS_RECEIVED"},
			                  new string[] { "OK" }, new PopupManager.PopupCallback[]{delegate{}},
			                  0, PopupManager.PopupType.IMAGE_AND_PRICE);
			else
			{
				PopupManager.Show("TXT_TITLE_POPUP_COINS", 
			                  new object[]{PopupManager.IconType.CoinIcon, 
					LocalizationExtension.NL("$c|"+ConstantManager.TUTORIAL_COIN_REWARD), 
					"TXT_POPUP_HERE"},
			                  new string[] { "ACCEPT" }, 
			                  new PopupManager.PopupCallback[]{delegate{PlayerPrefs.SetInt("TUTORIAL_COINS", 1); 
																	UserManager.AddCoins(ConstantManager.TUTORIAL_COIN_REWARD);}},
			                  0, PopupManager.PopupType.IMAGE_AND_PRICE);
			}
		}	
		else
		{
			ScreenManager.GetInstance().Go("CoinCarousel");
		}
	}

	public void NotEnough ()
	{
		// Re-arming restarts the full count rather than adding to it.
		m_nNotTimer = NOTENOUGH_TIMER;
	}

	public void Highlight()
	{
		m_nHighlightTimer= HIGHLIGHT_TIMER;
	}
	
	public void ChangeColor (Color color)
	{
		m_backgroundColor = color;
	}

	public void SetPauseButton(bool pause)
	{
		m_bPauseButton = pause;
	}


	public void OnLevelWasLoaded(int level)
	{
		// Refreshed for each loaded level: the quit button is hidden during the tutorial, and the
		// title comes from the current screen's label.
		m_bQuitButton = !MainLogic.TutorialMode;
		m_strTitle = ScreenManager.GetInstance().GetScreenLabel();
	}
}
