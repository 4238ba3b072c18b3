/*
 * Lays out two mirrored rows of five square button slots along the bottom of the screen. A
 * settings button is drawn in the first left slot. When the skin allows it and no Facebook session
 * exists, a Facebook login button is drawn in the first right slot. ScreenResized builds the slots
 * and their starting heights, Update feeds them to the base class's UpdateAnimation, and OnGUI
 * draws while the overlay is visible.
 */
using UnityEngine;
using System.Collections.Generic;

/** 
 * Overlay containing fixed buttons (available on all screens) 
 */
public class ToolOverlay : BaseOverlay
{
	private Persistent<Rect>[] m_arrLeftButtons;
	private Persistent<Rect>[] m_arrRightButtons;

	private Persistent<Rect>[] m_arrAllButtons;
	private float[] m_arrAllOffsets;

	private int m_nButtonsShown = -1;
	
	private bool m_bSettingsButton =  true;
	private bool m_bTutorialMode;
	private bool m_bStylesSet;
	private bool m_bDrawSocialButtons = true;

	private bool m_bWhiteElements;
	
	private GUIStyle m_SettingsStyle;
	private GUIStyle m_FacebookStyle;
	private GUIStyle m_GoogleStyle;

	public override void Start()
	{
		if (SkinManager.HasVar("WHITE_LEVEL_ELEMENTS") && bool.Parse(SkinManager.GetVar("WHITE_LEVEL_ELEMENTS")))
		{
			m_bWhiteElements = true;
		}

		// Social buttons stay on unless the skin sets DRAW_SOCIAL_BUTTONS to false.
		if (SkinManager.HasVar("DRAW_SOCIAL_BUTTONS") && !bool.Parse(SkinManager.GetVar("DRAW_SOCIAL_BUTTONS")))
		{
			m_bDrawSocialButtons = false;
		}

		ScreenResized ();
		base.Start();
	}
	
	public override void ScreenResized ()
	{		
		// Example at 1000 px wide: buttons are 180 px and spacing is (500 − 450) × 0.33 = 16.5 px,
		// so left slot i starts at 16.5 + 196.5·i and right slot 0 starts at 1000 − 16.5 − 196.5 =
		// 787.
		float fButtonSize = Screen.width * 0.18f;
		float fButtonSpacing = (Screen.width * 0.5f - 2.5f * fButtonSize)*0.33f;
		// Slots sit one spacing above the bottom edge.
		Rect buttonRect = new Rect(fButtonSpacing, Screen.height - fButtonSize - fButtonSpacing, fButtonSize, fButtonSize);
		
		List<Persistent<Rect>> leftButtons = new List<Persistent<Rect>>();
		List<Persistent<Rect>> rightButtons = new List<Persistent<Rect>>();
		List<float> initialOffsets = new List<float>();
		
		for(int i = 0; i < 5; i++)
		{
			Rect leftRect = new Rect(buttonRect.x + i * (buttonRect.width + fButtonSpacing), buttonRect.y, buttonRect.width, buttonRect.height);
			Rect rightRect = new Rect(Screen.width - fButtonSpacing - (i+1) * (buttonRect.width + fButtonSpacing), buttonRect.y, buttonRect.width, buttonRect.height);

			leftButtons.Add(new Persistent<Rect>(leftRect));
			rightButtons.Add(new Persistent<Rect>(rightRect));
			initialOffsets.Add(leftRect.yMin);
			initialOffsets.Add(rightRect.yMin);
		}
		m_arrLeftButtons = leftButtons.ToArray();
		m_arrRightButtons = rightButtons.ToArray();

		// The combined array holds all five left slots, then all five right ones.
		leftButtons.AddRange(rightButtons);
		m_arrAllButtons = leftButtons.ToArray();
		m_arrAllOffsets = initialOffsets.ToArray();
		
		// Positive target of a fifth of the screen height, used by the base class's animation.
		m_fAnimationTarget =  0.2f * Screen.height;
	}

	public void Update ()
	{
		UpdateAnimation(m_arrAllButtons, m_arrAllOffsets);
		
		if (!m_bVisible)
		{
			return;
		}
	}

	public void SetTutorial (bool tutorialMode, int buttonsShown)
	{
		m_bTutorialMode = tutorialMode;
		m_nButtonsShown = buttonsShown;
	}

	public void OnGUI ()
	{
		if (!m_bVisible)
		{
			return;
		}

		// Styles are looked up on the first visible OnGUI pass, since GUI.skin can only be used
		// inside OnGUI; the default skin is assigned at the same time.
		if (!m_bStylesSet)
		{
			GUI.skin = ScreenManager.GetInstance().GetDefaultSkin();
			
			m_SettingsStyle = GUI.skin.GetStyle("Settings");
		
			m_FacebookStyle = GUI.skin.GetStyle("Facebook");

			m_GoogleStyle = GUI.skin.GetStyle("GooglePlus");

			m_bStylesSet = true;
		}

		DrawSettingsButton();
		if (m_bDrawSocialButtons)
		{
			DrawSocialButtons();
		}
	}

	private void DrawSocialButtons()
	{
		////FACEBOOK
		if (!FB.IsLoggedIn)
		{
			GUI.color = m_bWhiteElements ? Color.white : ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
			if (GuiManager.ShadowButton(m_arrRightButtons[0].Value, new GUIContent(""), m_FacebookStyle, GuiManager.ShadowType.Small))
			{
				SoundManager.GetInstance().PlaySound("button", false);
				// Login only starts after ConnectionManager.CheckConnectionWithPopup returns true.
				if (ConnectionManager.CheckConnectionWithPopup())
				{
					FacebookManager.GetInstance().CallFBLogin();
				}
			}
		}
	}

	private void DrawSettingsButton()
	{
		if (!m_bSettingsButton)
		{
			return;
		}
		
		GUI.color = m_bWhiteElements ? Color.white : ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
		if (GuiManager.ShadowButton(m_arrLeftButtons[0].Value, new GUIContent(""), m_SettingsStyle, GuiManager.ShadowType.Small))
		{
			SoundManager.GetInstance().PlaySound("button", false);
			ScreenManager.GetInstance().Go("SettingsScreen");
		}
	}

	public void OnLevelWasLoaded(int level)
	{
		// Hides the settings button while on the settings screen itself.
		m_bSettingsButton = ScreenManager.GetInstance().GetScreenName() != "SettingsScreen";
	}
}
