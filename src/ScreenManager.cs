/*
 * Keeps one persistent navigator that survives scene loads, tracks the active screen, and holds a
 * stack of visited screen names for back navigation. Screens call RegisterScreen when they appear,
 * Go and GoBack load scenes by name, and OnLevelWasLoaded re-enables input and trims the stack to
 * match the scene that actually loaded. Each frame Update toggles a marketing overlay on a timer,
 * fades in a new background, maps the Escape key to popup, overlay or back handling, and turns
 * touch drags into one swipe event per gesture for the current screen. A static flag blocks
 * navigation and input while set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour
{
    public static ScreenManager GetInstance()
    {
        return instance;
    }

    public GUISkin GuiSkin;
    public GameObject Background;
    public Material BWMaterial;
    public GameObject SpinnerTemplate;

    // SWIPE STUFF
    public enum SwipeDirection
    {
        Up,
        Down,
        Right,
        Left,
        Both,
        None
    }

    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves, so one manager survives
    /// loads.
    /// </summary>
    private static ScreenManager instance;
    private bool m_bSwiping;
    private bool m_bEventSent;
    private Vector2 m_vecLastPosition;

    private BaseScreen m_currentScreen;
    /// <summary>
    /// Screen names in visit order, with the top of the stack at the end.
    /// </summary>
    private List<string> m_arrScreenList;
    private static bool s_bBackgroundLoaded = false;
    private string m_strLevelToLoad = string.Empty;
    private static bool s_bInputDisabled = false;

    private int m_nFadeTimer = 0;
    private bool m_bAnimatingOut = false;

    /// <summary>
    /// Starts at a tenth of the normal delay, so the first overlay toggle comes sooner than later
    /// ones.
    /// </summary>
    private static float s_fOverlayCounter = ConstantManager.OVERLAY_DELAY/10f;

    private float m_fCurrentHeight;
    private float m_fCurrentWidth;

	/// <summary>
	/// Fraction of screen height above which touches are ignored; at 1 that line is the top edge,
	/// so no on-screen touch is cut.
	/// </summary>
	public static float UpperMargin = 1;
    private static float s_fBottomMargin = ConstantManager.SCREEN_BOTTOM_MARGIN;

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else
        {
            Destroy(this.gameObject);
            // Returns so the duplicate does not reinitialise the shared state.
            return;
        }

        DontDestroyOnLoad(this);
        m_arrScreenList = new List<string>();
        Application.targetFrameRate = 60;
    }

    public void RegisterScreen(BaseScreen screen)
    {
        m_currentScreen = screen;

        // A name is pushed at most once, and skippable screens never are; the background flag is
        // then cleared so the next Update rebuilds the background for this screen.
        if (!m_arrScreenList.Contains(m_currentScreen.GetName()) 
            && !m_currentScreen.IsSkippable())
            m_arrScreenList.Add(m_currentScreen.GetName());

        // RELOAD BACKGROUND
        s_bBackgroundLoaded = false;

        m_currentScreen.AnimateIn(null);
    }

    public void UnregisterScreen(BaseScreen screen)
    {
        // The argument is ignored; whichever screen was current is dropped.
        m_currentScreen = null;
    }

    public GUISkin GetDefaultSkin()
    {
        return GuiSkin;
    }

    public GameObject GetSpinnerTemplate()
    {
        return SpinnerTemplate;
    }

    public Material GetBlackWhiteMaterial()
    {
        return BWMaterial;
    }

    public void Go(string scene)
    {
        if (s_bInputDisabled)
            return;

        LoadLevel(scene);
    }

    public void GoBack()
    {
        if (s_bInputDisabled) return;
        // Blocks a second back press while the current screen is still animating out.
        if (m_bAnimatingOut) return;

        string strLastName = string.Empty;
        // An open popup takes the back press and is closed instead of navigating.
        if (PopupManager.IsShowing())
        {
            PopupManager.Hide();
            return;
        }

        // Pops names until one differs from the current screen; with stack [MainScreen,
        // CoinCarousel] on CoinCarousel it pops both and returns MainScreen. If the stack runs
        // out, the out-of-range index throws and the catch ends the loop. The last popped name
        // then stays, and because it matches the current screen it leads to QuitScreen below.
        try
        {
            do
            {
                int index = m_arrScreenList.Count - 1;
                strLastName = m_arrScreenList[index];
                m_arrScreenList.RemoveAt(index);
            }
            while (strLastName.Equals(m_currentScreen.GetName()));
        }
        catch
        {
        }

        if (m_currentScreen != null)
        {
            if (strLastName.Equals(m_currentScreen.GetName()))
            {
                strLastName = "QuitScreen";
            }

            // A fixed back target overrides the stack: entries are dropped down to that name and
            // the name itself is removed too, since the target screen pushes itself again when it
            // registers.
            if (m_currentScreen.GetBackName() != string.Empty)
            {
                while (m_arrScreenList.Count > 0
                    && m_arrScreenList[m_arrScreenList.Count - 1] != m_currentScreen.GetBackName())
                {
                    m_arrScreenList.RemoveAt(m_arrScreenList.Count - 1);
                }

                if (m_arrScreenList.Count > 0)
                    m_arrScreenList.RemoveAt(m_arrScreenList.Count - 1);
                strLastName = m_currentScreen.GetBackName();
            }

            m_bAnimatingOut = true;
            // The scene loads only when the out-animation reports done, and m_bAnimatingOut stays
            // set until then.
            m_currentScreen.AnimateOut(new BaseScreen.ButtonCallback(() =>
                { AnimateOutFinished(strLastName); } ));
        }
        else
        {
            // With no current screen the popped name loads at once; an empty name becomes
            // MainScreen in LoadLevel.
            LoadLevel(strLastName);
        }
    }

    private void AnimateOutFinished(string lastName)
    {
        m_bAnimatingOut = false;
        LoadLevel(lastName);
    }

    private void LoadLevel(string lastName)
    {
        // Remembered so OnLevelWasLoaded can check which scene actually arrived.
        m_strLevelToLoad = lastName;

        if (m_strLevelToLoad == null || m_strLevelToLoad.Length < 1)
            m_strLevelToLoad = "MainScreen";
        Application.LoadLevel(m_strLevelToLoad);
    }

    public void OnLevelWasLoaded(int level)
    {
        SetInputEnabled(true);

        // If a different scene arrived than the one last requested, the request is issued again.
        if (Application.loadedLevelName != m_strLevelToLoad && m_strLevelToLoad != string.Empty)
        {
            LoadLevel(m_strLevelToLoad);
        }
        else if (m_strLevelToLoad == "MainScreen")
        {
            // Reaching the main screen resets the history to just that entry.
            m_arrScreenList.Clear();
            m_arrScreenList.Add("MainScreen");
        }
        else if (m_arrScreenList.Count > 1 && m_arrScreenList.Contains(m_strLevelToLoad))
        {
            // Returning to a screen already in history drops everything above it, while keeping at
            // least one entry.
            while(m_arrScreenList.Count > 1 && m_arrScreenList[m_arrScreenList.Count-1] != m_strLevelToLoad)
                m_arrScreenList.RemoveAt(m_arrScreenList.Count - 1);
        }

        if (!s_bBackgroundLoaded || Background == null)
            LoadBackground();
    }

    [System.Diagnostics.Conditional("DEBUGMODE")] 
    private void PrintScreenStack()
    {
        string strBuilder = "[";

        foreach (string s in m_arrScreenList)
        {
            strBuilder += (" " + s );
        }

        strBuilder += " ]";
    }

    public BaseScreen GetScreen()
    {
        return m_currentScreen;
    }

    public string GetScreenLabel()
    {
        if (m_currentScreen == null) return string.Empty;
        return m_currentScreen.GetLabel();
    }

    public string GetScreenName()
    {
        if (m_currentScreen == null) return string.Empty;
        return m_currentScreen.GetName();
    }

    public void Update()
    {

        if(ConstantManager.MARKETING_OVERLAY_TYPE == "Stickeez")
        {
            // Decreases by about one per frame at 60 fps and by at most one per frame on slower
            // devices; with a delay of 600 the overlay toggles about every 10 seconds.
            s_fOverlayCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);
            if(s_fOverlayCounter < 0 )
            {
                if (MarketingManager.GetInstance().IsOverlayShowing())
                    MarketingManager.GetInstance().HideOverlay();
                else
                    MarketingManager.GetInstance().ShowOverlay();

                s_fOverlayCounter = ConstantManager.OVERLAY_DELAY;
            }
        }
        
        if (!s_bBackgroundLoaded)
            LoadBackground();
        
        if(m_nFadeTimer > 0)
            FadeBackground();
        
        // The Escape key and swipes below are both skipped while input is disabled.
        if (s_bInputDisabled)
            return;

        // On Android the back button reports as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Popups take the key first; otherwise, whenever an OverlayManager exists, the
            // purchase overlay handles it, so GoBack is reached here only without one.
            if (PopupManager.IsShowing())
                PopupManager.ExecuteDefault();
            else if (OverlayManager.GetInstance() != null)
                OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>().BackButton();
            else GoBack();
        }
        
        if (m_currentScreen == null)
            return;

        if (Input.touchCount == 0)
            return;

        bool bSwiping = false;
        foreach (Touch touch in Input.touches)
        {
            // A touch counts as a drag when its squared frame movement exceeds the screen's
            // sensitivity scaled by width over 480, so wider screens need larger moves.
            if (touch.phase != TouchPhase.Ended
                && Mathf.Abs(touch.deltaPosition.sqrMagnitude) > m_currentScreen.GetSwipeSensitivity() * Screen.width / 480f)
            {
                bSwiping = true;

                // Touches above the upper margin, or in the bottom strip while the tool overlay is
                // visible in game, are ignored, but they still keep the gesture alive.
                if (touch.position.y > Screen.height * UpperMargin 
				    || (touch.position.y < Screen.height * s_fBottomMargin
                    && OverlayManager.GetInstance().IsVisible("ToolOverlay")
                    && m_currentScreen.InGame()))
                {
                    continue;
                }

                // The first moving frame only records a start point; direction is decided on a
                // later frame.
                if (!m_bSwiping)
                {
                    m_bSwiping = true;
                    m_vecLastPosition = touch.position;
                    continue;
                }

                if (!m_bEventSent)
                {
                    Vector2 vecDiff = touch.position - m_vecLastPosition;

                    // The larger axis wins, so a move of (40, -10) is Right; positive y means up
                    // in screen coordinates.
                    if (Mathf.Abs(vecDiff.x) > Mathf.Abs(vecDiff.y))
                    {
                        m_currentScreen.HandleSwipe(vecDiff.x > 0f ? SwipeDirection.Right : SwipeDirection.Left);
                    }
                    else
                    {
                        m_currentScreen.HandleSwipe(vecDiff.y > 0f ? SwipeDirection.Up : SwipeDirection.Down);
                    }

                    // Only one swipe is sent per gesture; both flags reset on the first frame with
                    // no moving touch.
                    m_bEventSent = true;
                }
            }
        }

        if (!bSwiping)
        {
            m_bSwiping = false;
            m_bEventSent = false;
        }
    }

    public void SimulateSwipe(SwipeDirection direction)
    {
        // Bypasses sensitivity, margins and the input-disabled flag.
        if (m_currentScreen != null)
        {
            m_currentScreen.HandleSwipe(direction);
        }
    }

    public void LoadBackground()
    {
        if (m_currentScreen == null)
            return;

        Sprite ret = null;
        if (ret == null)
            return;

        // Any previous background object is destroyed immediately before its replacement is made.
        if (m_currentScreen.Background != null)
            DestroyImmediate(m_currentScreen.Background);
        Background = m_currentScreen.Background = new GameObject();
        SpriteRenderer sr = Background.AddComponent<SpriteRenderer>();
        sr.sprite = ret;
        Background.transform.position = new Vector3(0f, 0f, 30f);
        Background.transform.localScale = new Vector3(1f, 1f, 1f);
        // Parented to the screen so it moves with it and is destroyed together with the screen
        // object.
        Background.transform.parent = m_currentScreen.transform;
        Background.name = "Background";

        s_bBackgroundLoaded = true;
        // Starts a 20-frame fade, driven by FadeBackground from Update.
        m_nFadeTimer = 20;
    }

    private void FadeBackground()
    {
        m_nFadeTimer--;

        if (Background != null)
        {
            SpriteRenderer sr = Background.GetComponent<SpriteRenderer>();
            // Alpha is 1 minus timer/20: after the first step the timer is 19 and alpha 0.05,
            // reaching opaque white at 0.
            if(sr != null)
                sr.color = m_nFadeTimer > 0 ? new Color(1f, 1f, 1f, 1f - (m_nFadeTimer / 20f)) : Color.white;
        }
    }

    public void SetInputEnabled(bool enabled)
    {
        // Static, so one call affects every screen until it is changed; OnLevelWasLoaded always
        // sets it back to enabled.
        s_bInputDisabled = !enabled;
    }
}
