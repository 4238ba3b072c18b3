/*
 * Shows one modal popup at a time over the game's GUI: a dimmed backdrop, a title, up to three
 * text entries, up to two icons and up to two buttons, which grow out of and shrink back into a
 * small rect at screen centre. A static Show call picks layout rects for the popup type and passes
 * the content to SetMessage, which localizes it, strips coin tags and sizes the fonts; it then
 * starts a 40-step intro. OnGUI tweens and draws on every call, and Update handles keyboard
 * shortcuts and the countdown of a timed popup. A button, a key or an expired timer calls Hide,
 * and the chosen callback is queued and runs only once the outro ends and the object is
 * deactivated. Layout and animation state live in static fields reached through the single
 * instance set in Awake, so Awake must run before any Show call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class PopupManager : MonoBehaviour
{
    /// <summary>
    /// Members count up from 0 in order. Each value is an index into the picture cache, and its
    /// name is the file name loaded from the popup_icons resource folder, so renaming or reordering
    /// a member changes which texture a popup shows.
    /// </summary>
    public enum IconType : int
    {
        AchievementIcon = 0,

        ButtonCoinIcon, MessageCoinIcon, CoinIcon,

        CongratsIcon, DiplomaIcon,

        InviteLeftIcon, InviteRightIcon, InviteIcon,    
        ConnectLeftIcon, ConnectRightIcon,
        PauseLeftIcon, PauseRightIcon,
        ForfeitLeftIcon, ForfeitRightIcon,
        
        ThemeIcon,

        RArrowIcon, CartIcon, StoreIcon,
        LikeIcon, RateIcon, ShareIcon,

        FunnyIcon,
        DieIcon,
        ChangeIcon,
        TimerIcon,
        CustomIcon
    }

	/// <summary>
	/// Length of the intro and of the outro, counted in OnGUI calls rather than seconds. OnGUI can
	/// run several times per frame, once per GUI event, so the time on screen depends on the event
	/// count and the frame rate.
	/// </summary>
	private const int ANIMATION_DURATION = 40;

    /// <summary>
    /// Set by the first Awake. The static Show, Hide and ExecuteDefault all go through it.
    /// </summary>
    private static PopupManager instance;

    public Texture2D PopupBackground;

    public Texture2D ButtonMain;
    public Texture2D ButtonMainPressed;

    public Texture2D ButtonSecondary;
    public Texture2D ButtonSecondaryPressed;

    public Texture2D ButtonLarge;
    public Texture2D ButtonPressedLarge;

    public Texture2D TimerContour;
    public RotatableGuiItem DiskLeft;
    public RotatableGuiItem DiskRight;

    /// <summary>
    /// One slot per IconType member, sized from the number of names in the enum.
    /// </summary>
    public Texture2D[] Icons = new Texture2D[Enum.GetNames(typeof(IconType)).Length];

    public Texture2D ButtonCoinIcon;
    public Texture2D MessageCoinIcon;

    public Texture2D CustomIcon;
    
    /// <summary>
    /// Set by Show before SetMessage runs, then read by the layout, font sizing, drawing and
    /// text-offset code.
    /// </summary>
    private static PopupType s_popupType;

    /// <summary>
    /// Resting rect of the popup panel. ScreenResized computes it and every tween goes to or from
    /// it.
    /// </summary>
    private static Rect s_popupRect;
    
    private static Rect s_messageRect;
    private static Rect s_titleRect;
    /// <summary>
    /// Untouched copy of the title rect. Show restores s_titleRect from it because TIMED,
    /// SPECIAL_BUY and SPECIAL_BUY2 replace the title rect.
    /// </summary>
    private static Rect s_fixedTitleRect;

    public Texture2D Dimmer;

    private static Rect s_dimmerRect;
    
    private static Rect s_firstRect;
	private static Rect s_secondRect;
    private static Rect s_singleRect;

    private string m_strTitle;
    private List<string> m_arrMessage;
    private List<Texture2D> m_arrMessageIcons;
    /// <summary>
    /// Lazy cache of icon textures indexed by IconType, filled by TextureFromEnum.
    /// </summary>
    private Texture2D[] m_arrPopupPictures;

    private string[] m_arrButtonStrings;
    private PopupCallback[] m_arrPopupCallbacks;
    /// <summary>
    /// Callback chosen by a button, a key or an expired timer. It is held until OutroTween
    /// finishes, so it runs only after the popup is fully hidden and may itself call Show to chain
    /// another popup.
    /// </summary>
    private PopupCallback m_cbQueued;

    /// <summary>
    /// The transit rects are what OnGUI actually draws. During the intro and outro they lie between
    /// s_pointRect and the resting rects.
    /// </summary>
    private static Rect s_transitPopupRect;
	
	private static Rect s_transitMessageRect;
    private static Rect s_transitTitleRect;
	
	private static Rect s_transitFirstRect;
	private static Rect s_transitSecondRect;
    private static Rect s_transitSingleRect;

    public Font MessageFont;
    public Font TitleFont;

    private GUIStyle m_titleStyle;
    private GUIStyle m_messageStyle;
    private GUIStyle m_leftButtonStyle;
    private GUIStyle m_rightButtonStyle;
    private GUIStyle m_centerButtonStyle;
    private GUIStyle m_halfMessageStyle;
    private GUIStyle m_backgroundStyle;

    private static int s_nMessageFontSize;
    private static int s_nHalfMessageFontSize;
    private static int s_nTitleFontSize;
    private static int s_nFixedTitleFontSize;
    private static int s_nSmallButtonFontSize;
    private static int s_nLargeButtonFontSize;

    private static Rect s_messageLeftRect;
    private static Rect s_messageFullRect;
    private static Rect s_messageRightRect;

    private static Rect s_transitMessageRightRect;
    private static Rect s_transitMessageLeftRect;
    /// <summary>
    /// Last arguments passed to SetMessage, kept so a screen resize can rebuild the text styles for
    /// the popup on screen.
    /// </summary>
    private object[] m_arrSetMessageParams;
    /// <summary>
    /// Extra downward shift for the message rects when the last text entry has one or two lines.
    /// SetMessage computes it.
    /// </summary>
    private static float s_fTextOffset;

    /// <summary>
    /// Popup height minus padding on top and bottom. Most layout fractions in Show are taken of
    /// this value.
    /// </summary>
    private static float s_fPopupRectHeightPadded;
    /// <summary>
    /// Small rect at screen centre, from 40% to 60% of each axis. Every element grows out of it and
    /// shrinks back into it.
    /// </summary>
    private static Rect s_pointRect;
    /// <summary>
    /// True from Show until the outro reaches zero. Update and OnGUI do nothing while it is false.
    /// </summary>
    private static bool s_bIsShowing;
    /// <summary>
    /// Stops a repeated Hide from restarting the outro. Show and ShowAssert clear it.
    /// </summary>
    private static bool s_bIsHiding;
    /// <summary>
    /// Makes GetFontSize return a fixed 20. ShowAssert sets it and the full Show clears it.
    /// </summary>
    private static bool s_bAssert;
    private static bool s_bShowButtons = true;
    /// <summary>
    /// Result of the last FormatText call: true when that text carried a "c|" coin tag.
    /// </summary>
    private static bool s_bShowCoinIcon = false;
    /// <summary>
    /// Draws the coin texture next to a price label. Once any message text sets it, it stays set
    /// for that popup.
    /// </summary>
    private static bool s_bShowLabelCoinIcon = false;
    private static bool s_bShowButtonCoinIcon = false;
    /// <summary>
    /// True when the message holds fewer than two icons or textures. It widens the price rects of
    /// IMAGE_AND_PRICE and pads the half-size text style.
    /// </summary>
    private static bool s_bAdjustPriceSize = false;
    /// <summary>
    /// Button index the Y and Return keys trigger. N triggers 1 minus it.
    /// </summary>
    private static int s_nDefaultIndex = 0;

    /// <summary>
    /// Intro and outro counters run from ANIMATION_DURATION down to 0. At most one of them is
    /// nonzero at a time.
    /// </summary>
    private static int s_nIntroTimer = 0;
    private static int s_nOutroTimer = 0;
    
    /// <summary>
    /// Resting message rects after the text offset is applied, in the order left, right, main. The
    /// intro and the no-tween path read them.
    /// </summary>
    private static Rect[] s_arrOffsetRects;

    /// <summary>
    /// Remaining time of a TIMED popup. Update lowers it by about 60 units per second, so its units
    /// are frames at 60 fps.
    /// </summary>
    private static float s_fExpirationTimer;
    private static PopupCallback s_cbExpiration;
    private static bool s_bShowPieTimer = false;
    /// <summary>
    /// Set on the first button press, key press or expiry so that later clicks and held keys during
    /// the outro run nothing more.
    /// </summary>
    private static bool s_bButtonPressed = false;

    public static PopupManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        // Removes only this duplicate component and keeps the first instance.
        if (instance != null)
        {
            DestroyImmediate(this);
            return;
        }

        instance = this;

        // Keeps the popup object alive across scene loads.
        DontDestroyOnLoad(this);

        // Relies on the PurchaseManager instance already existing when this Awake runs.
        ButtonCoinIcon = MessageCoinIcon = PurchaseManager.GetInstance().GetCoinTexture(CoinSize.Medium);

        m_arrPopupPictures = new Texture2D[Enum.GetNames(typeof(IconType)).Length];

        // Builds the initial rects and styles from the current screen size.
        ScreenResized(Screen.width, Screen.height);
    }

    public void Start()
    {
    }

    /// <summary>
    /// Chains one popup of each layout type: every popup's OK callback (index 1) shows the next
    /// one, and CANCEL (a null callback) just closes. Each callback runs only after the previous
    /// outro ends, so the popups never overlap.
    /// </summary>
    private void DebugPopups()
    {
        Show(
            "Facebook request".NL(),
            new object[] {
                IconType.DieIcon,
                "Your friend\nneeds your help".NL(),
                "You won't lose coins.".NL()
            },
            new string[]{
                "CANCEL",
                "OK",
            },
            new PopupCallback[]{null,
                new PopupCallback(delegate(){
                    Show(
                        "Push notification".NL(),
                        new object[] {
                            "$c|999.999",
                            "Your friend sent you\na gift!".NL()
                        },
                        new string[]{
                            "CANCEL",
                            "OK",
                        },
                        new PopupCallback[]{null,
                            new PopupCallback(delegate(){
                                Show(
                                    "Achievement".NL(),
                                    new object[] {
                                        IconType.AchievementIcon,
                                        "$c|500",
                                        "You achieved something\nCongratulations!".NL()
                                    },
                                    new string[]{
                                        "CANCEL",
                                        "OK",
                                    },
                                    new PopupCallback[]{null,
                                        new PopupCallback(delegate(){
                                            Show(
                                                "Image text".NL(),
                                                new object[] {
                                                    IconType.FunnyIcon,
                                                    "This popup has only one image\nand some text".NL()
                                                },
                                                new string[]{
                                                    "CANCEL",
                                                    "OK",
                                                },
                                                new PopupCallback[]{null,
                                                    new PopupCallback(delegate(){
                                                        Show(
                                                            "Challenge".NL(),
                                                            new object[] {
                                                                "Reward:".NL(),
                                                                "$c|1000",
                                                                "Obiectivul challenge-ului".NL()
                                                            },
                                                            new string[]{
                                                                "OK"
                                                            },
                                                            new PopupCallback[]{
                                                                new PopupCallback(delegate(){
                                                                    Show(
                                                                        "Only image".NL(),
                                                                        new object[] 
                                                                        {
                                                                            IconType.FunnyIcon
                                                                        },
                                                                        new string[]{
                                                                            "CANCEL",
                                                                            "OK",
                                                                        },
                                                                        new PopupCallback[]{null,
                                                                            new PopupCallback(delegate(){
                                                                                Show(
                                                                                    "Only text".NL(),
                                                                                    new object[] 
                                                                                    {
                                                                                        "This popup has only\ntwo lines of text\n...or three.".NL()
                                                                                    },
                                                                                    new string[]{
                                                                                        "CANCEL",
                                                                                        "OK",
                                                                                    },
                                                                                    new PopupCallback[]{null,
                                                                                        new PopupCallback(delegate(){
                                                                                            Show(
                                                                                                "Default".NL(),
                                                                                                new object[] {
                                                                                                    IconType.PauseLeftIcon,
                                                                                                    IconType.PauseRightIcon,
                                                                                                    "This is the default popup.".NL()
                                                                                                },
                                                                                                new string[]{
                                                                                                    "CANCEL",
                                                                                                    "OK",
                                                                                                },
                                                                                                new PopupCallback[]{null,null},
                                                                                                1,
                                                                                                PopupType.DEFAULT
                                                                                            );
                                                                                        }),
                                                                                    },
                                                                                    1,
                                                                                    PopupType.ONLY_TEXT
                                                                                );
                                                                            }),
                                                                        },
                                                                        1,
                                                                        PopupType.ONLY_IMAGE
                                                                    );
                                                                }),
                                                            },
                                                            1,
                                                            PopupType.IMAGES_AND_TEXT
                                                        );
                                                    }),
                                                },
                                                1,
                                                PopupType.IMAGE_AND_TEXT
                                            );
                                        }),
                                    },
                                    1,
                                    PopupType.ACHIEVEMENT
                                );
                            }),
                        },
                        1,
                        PopupType.PUSH_NOTIFICATION
                    );
                }),
            },
            1,
            PopupType.FACEBOOK_INVITE
        );
    }

    /// <summary>
    /// Recomputes the resting rects and builds fresh GUI styles from a screen size. All sizes scale
    /// with the width, so for example a 400x800 screen gives a popup rect of (60,160,280,360) with
    /// buttons starting at y 466.
    /// </summary>
    public void ScreenResized(float screenWidth, float screenHeight)
    {
        float offset = 0.1f;

        // Padding shrinks as the screen widens: 600 px gives 10, 1200 px gives 5.
        float padding = 6000.0f / screenWidth;

        s_pointRect = new Rect(screenWidth * 0.4f, screenHeight * 0.4f, screenWidth * 0.2f, screenHeight * 0.2f);

        // The height comes from the screen width (90% of it), so the panel keeps its shape at any
        // aspect ratio. It is placed 20% down the screen.
        s_popupRect = new Rect(screenWidth * 0.15f, screenHeight * (0.3f - offset), screenWidth * 0.7f, screenWidth * 0.9f);

        // Buttons sit at 85% of the popup height and are 12% tall. The first is 40% of the popup
        // width, the second 45% with a 5% gap after the first, and the single button spans 90%.
        s_firstRect = new Rect(s_popupRect.x + 0.05f * s_popupRect.width, s_popupRect.y + s_popupRect.height * 0.85f, s_popupRect.width * 0.4f, s_popupRect.height * 0.12f);
        s_secondRect = new Rect(s_firstRect.xMax + 0.05f * s_popupRect.width, s_popupRect.y + s_popupRect.height * 0.85f, s_popupRect.width * 0.45f, s_popupRect.height * 0.12f);
        s_singleRect = new Rect(s_popupRect.x + 0.05f * s_popupRect.width, s_popupRect.y + s_popupRect.height * 0.85f, s_popupRect.width * 0.9f, s_popupRect.height * 0.12f);

        // Extends 10 px past every screen edge so the dimmer leaves no uncovered border.
        s_dimmerRect = new Rect(-10, -10, screenWidth + 20, screenHeight + 20);
        
        s_fPopupRectHeightPadded = s_popupRect.height - 2 * padding;

        // The title takes the top 10% of the padded height, inside the padding.
        s_titleRect = s_fixedTitleRect = new Rect(s_popupRect.x + padding, s_popupRect.y + padding, s_popupRect.width - 2 * padding, s_fPopupRectHeightPadded * 0.1f);
        s_messageRect = new Rect(s_titleRect.x, s_titleRect.yMax + 0.01f * s_fPopupRectHeightPadded, s_titleRect.width, s_fPopupRectHeightPadded * 0.5f);

        s_messageFullRect = new Rect(s_titleRect.x, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.01f, s_titleRect.width, s_fPopupRectHeightPadded * 0.7f);

        // Default icon squares sit side by side, meeting at the title's horizontal centre, each
        // 30% of the padded height.
        s_messageRightRect = new Rect(s_titleRect.center.x, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.01f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
        s_messageLeftRect = new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.3f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.01f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);

        // Styles are recreated here, which discards font sizes that SetMessage had set; that is
        // why SetMessage is rerun below for a visible popup.
        m_messageStyle = new GUIStyle();
        m_titleStyle = new GUIStyle();
        m_leftButtonStyle = new GUIStyle();
        m_rightButtonStyle = new GUIStyle();
        m_centerButtonStyle = new GUIStyle();
        m_halfMessageStyle = new GUIStyle();
        m_backgroundStyle = new GUIStyle();

        // Fonts scale linearly from a 400 px reference width, so 800 px doubles every base size.
        float fontScale = screenWidth / 400;
        s_nMessageFontSize = (int)(45 * fontScale);
        s_nHalfMessageFontSize = (int)(25 * fontScale);
        s_nTitleFontSize = (int)(45 * fontScale);
        s_nFixedTitleFontSize = s_nTitleFontSize;
        s_nSmallButtonFontSize = (int)(40 * fontScale);
        s_nLargeButtonFontSize = (int)(40 * fontScale);

        m_messageStyle.font = MessageFont;
        m_titleStyle.font = m_leftButtonStyle.font = m_rightButtonStyle.font = m_centerButtonStyle.font = m_halfMessageStyle.font = TitleFont;

        m_titleStyle.alignment = m_messageStyle.alignment = TextAnchor.UpperCenter;
        m_leftButtonStyle.alignment = m_rightButtonStyle.alignment = m_centerButtonStyle.alignment = m_halfMessageStyle.alignment = TextAnchor.MiddleCenter;
		
        m_messageStyle.wordWrap = m_halfMessageStyle.wordWrap = m_titleStyle.wordWrap = m_leftButtonStyle.wordWrap = m_rightButtonStyle.wordWrap = m_centerButtonStyle.wordWrap = true;
		
		m_messageStyle.normal.textColor = m_titleStyle.normal.textColor = m_leftButtonStyle.normal.textColor = m_rightButtonStyle.normal.textColor = m_centerButtonStyle.normal.textColor = m_halfMessageStyle.normal.textColor = Color.white;
        m_rightButtonStyle.hover.textColor = m_rightButtonStyle.active.textColor = m_rightButtonStyle.normal.textColor = Color.white;
        m_leftButtonStyle.hover.textColor = m_leftButtonStyle.active.textColor = m_leftButtonStyle.normal.textColor = Color.white;
        m_centerButtonStyle.hover.textColor = m_centerButtonStyle.active.textColor = m_centerButtonStyle.normal.textColor = Color.white;

        // Nine-slice borders scale with the same factor as the fonts.
        m_backgroundStyle.border.left = m_backgroundStyle.border.right = m_backgroundStyle.border.top = m_backgroundStyle.border.bottom = (int)(10 * fontScale);
		
		m_leftButtonStyle.normal.background = ButtonSecondary;
        m_leftButtonStyle.hover.background = m_leftButtonStyle.active.background = ButtonSecondaryPressed;
        m_leftButtonStyle.border.left = m_leftButtonStyle.border.top = m_leftButtonStyle.border.right = m_leftButtonStyle.border.bottom = (int)(5 * fontScale);
        
		m_centerButtonStyle.normal.background = ButtonLarge;
        m_centerButtonStyle.hover.background = m_centerButtonStyle.active.background = ButtonPressedLarge;
        m_centerButtonStyle.border.left = m_centerButtonStyle.border.top = m_centerButtonStyle.border.bottom = m_centerButtonStyle.border.right = (int)(5 * fontScale);
        // Top padding stays a fixed 5 px while the other sides scale.
        m_centerButtonStyle.padding.left = m_centerButtonStyle.padding.bottom = m_centerButtonStyle.padding.right = (int)(10 * fontScale); m_centerButtonStyle.padding.top = 5;
		
		m_rightButtonStyle.normal.background = ButtonMain;
        m_rightButtonStyle.hover.background = m_rightButtonStyle.active.background = ButtonMainPressed;
        m_rightButtonStyle.border.top = m_rightButtonStyle.border.left = m_rightButtonStyle.border.right = m_rightButtonStyle.border.bottom = (int)(5 * fontScale);

        m_leftButtonStyle.fontSize = m_centerButtonStyle.fontSize = m_rightButtonStyle.fontSize = (int)(20 * fontScale);

        // Reapplies the stored popup content so the new styles get their computed font sizes back.
        if (s_bIsShowing)
        {
            SetMessage();
        }
    }
    
    void Update()
    {
        if (s_bIsShowing)
        {
            // The countdown runs only while the pie timer is shown. A button press hides the pie,
            // which also stops the countdown.
            if (s_fExpirationTimer > 0 && s_bShowPieTimer)
            {
                // Passes elapsed time, full delay minus remaining, so the pie fills as time runs
                // out.
                SetPieTimer(ConstantManager.POPUP_EXPIRATION_DELAY - s_fExpirationTimer);

                // smoothDeltaTime times 60 lowers the timer by about one unit per frame at 60 fps.
                s_fExpirationTimer -= Time.smoothDeltaTime * 60;
                if (s_fExpirationTimer <= 0)
                {
                    HidePieTimer();

                    // The expiry callback is used at most once, and not at all if a button was
                    // already pressed. It is queued like a button callback and runs after the
                    // outro.
                    if (s_cbExpiration != null && !s_bButtonPressed)
                    {
                        s_bButtonPressed = true;

                        m_cbQueued = s_cbExpiration;
                        s_cbExpiration = null;

                        Hide();
                    }
                }
            }

            // GetKey reports a held key, but Execute sets s_bButtonPressed, so holding the key
            // fires only once per popup.
            if ((Input.GetKey(KeyCode.Y) || Input.GetKey(KeyCode.Return)) && !s_bButtonPressed)
            {
                Execute(s_nDefaultIndex);
            }

            // With the default index 1, N runs index 0; with default 0 it runs index 1.
            if (Input.GetKey(KeyCode.N) && !s_bButtonPressed)
            {
                Execute(1 - s_nDefaultIndex);
            }
        }
    }

    void OnGUI()
    {
        if (s_bIsShowing)
        {
            Color alpha = Color.white;
            Color dimmerColor = Color.black;

            GUI.depth = (int)ConstantManager.GUIDepth.POPUP;

            // Alpha is computed from the timer before the tween decrements it. During the intro it
            // rises from 0.7 at timer 40 to 0.985 at timer 1.
            if (s_nIntroTimer > 0)
            {
                alpha = new Color(1, 1, 1, Mathf.Clamp01(1 - (s_nIntroTimer / (float)ANIMATION_DURATION) * 0.3f));
                IntroTween();
            }
            else if (s_nOutroTimer > 0)
            {
                // During the outro alpha stays at 1 until the timer drops below about 27, then
                // falls linearly; timer 20 gives 0.75 and timer 10 gives 0.375.
                alpha = new Color(1, 1, 1, Mathf.Clamp01((s_nOutroTimer / (float)ANIMATION_DURATION) * 1.5f));
                OutroTween();
            }
            else
            {
                NoTween();
            }

            // The dimmer is drawn black at half the popup alpha.
            GUI.color = new Color(dimmerColor.r, dimmerColor.g, dimmerColor.b, alpha.a * 0.5f);
            GUI.DrawTexture(s_dimmerRect, Dimmer);

            Color normalColor = Color.white;
            // The panel tint follows the colour index stored under LASTCOLOR, defaulting to 0.
            Color backgroundColor = ConstantManager.BK_COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];

            GUI.color = new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, alpha.a);
            GuiManager.ShadowTexture(s_transitPopupRect, PopupBackground, GuiManager.ShadowType.Big, ScaleMode.StretchToFill);
            
            GUI.color = alpha;
            
            DrawMessage();

            if (s_bShowButtons)
            {
                DrawButtons(alpha);
            }

            // The contour is drawn at the resting left icon rect, not the transit rect, so it does
            // not animate with the popup.
            if (s_bShowPieTimer)
            {
                GUI.color = Color.white;
                GuiManager.ShadowTexture(s_messageLeftRect, TimerContour, GuiManager.ShadowType.Small, ScaleMode.StretchToFill);
            }
        }
    }

    /// <summary>
    /// Eases each of x, y, width and height separately from rect toward target. The easing function
    /// gets elapsed steps (ANIMATION_DURATION minus timer), the start value, the change and the
    /// duration. Timer 40 gives elapsed 0, and timer 1 gives elapsed 39.
    /// </summary>
    private Rect TweenRect(Rect rect, Rect target, int timer, bool animateOut)
    {
        // Growing in uses an elastic ease-out and shrinking out uses a back ease-in.
        Util.AnimationFunction function = animateOut ? Util.BackEaseIn : Util.ElasticEaseOut;

        Rect returnRect = new Rect(function(ANIMATION_DURATION - timer, rect.xMin, target.xMin - rect.xMin, ANIMATION_DURATION),
            function(ANIMATION_DURATION - timer, rect.yMin, target.yMin - rect.yMin, ANIMATION_DURATION),
            function(ANIMATION_DURATION - timer, rect.width, target.width - rect.width, ANIMATION_DURATION),
            function(ANIMATION_DURATION - timer, rect.height, target.height - rect.height, ANIMATION_DURATION)
        );

        return returnRect;
    }

    /// <summary>
    /// Moves every transit rect one step from s_pointRect toward its resting rect, then counts the
    /// intro down. NoTween takes over at 0 and snaps to the exact resting rects.
    /// </summary>
    private void IntroTween()
	{
		s_transitFirstRect = TweenRect(s_pointRect, s_firstRect, s_nIntroTimer, false);
		s_transitSecondRect = TweenRect(s_pointRect, s_secondRect, s_nIntroTimer, false);
        s_transitSingleRect = TweenRect(s_pointRect, s_singleRect, s_nIntroTimer, false);

		s_transitPopupRect = TweenRect(s_pointRect, s_popupRect, s_nIntroTimer, false);

        s_transitTitleRect = TweenRect(s_pointRect, s_titleRect, s_nIntroTimer, false);
        // Message rects grow toward the offset rects so the intro ends where NoTween places them.
        if (s_arrOffsetRects != null)
        {
            s_transitMessageLeftRect = TweenRect(s_pointRect, s_arrOffsetRects[0], s_nIntroTimer, false);
            s_transitMessageRightRect = TweenRect(s_pointRect, s_arrOffsetRects[1], s_nIntroTimer, false);
            s_transitMessageRect = TweenRect(s_pointRect, s_arrOffsetRects[2], s_nIntroTimer, false);
        }

        s_nIntroTimer--;
	}
	
    /// <summary>
    /// Shrinks every transit rect one step toward s_pointRect. At 0 it ends the popup and runs the
    /// queued callback.
    /// </summary>
    private void OutroTween()
    {
        s_transitFirstRect = TweenRect(s_firstRect, s_pointRect, s_nOutroTimer, true);
        s_transitSecondRect = TweenRect(s_secondRect, s_pointRect, s_nOutroTimer, true);
        s_transitSingleRect = TweenRect(s_singleRect, s_pointRect, s_nOutroTimer, true);

        s_transitPopupRect = TweenRect(s_popupRect, s_pointRect, s_nOutroTimer, true);

        s_transitTitleRect = TweenRect(s_titleRect, s_pointRect, s_nOutroTimer, true);
        s_transitMessageRect = TweenRect(s_messageRect, s_pointRect, s_nOutroTimer, true);
        s_transitMessageRightRect = TweenRect(s_messageRightRect, s_pointRect, s_nOutroTimer, true);
        s_transitMessageLeftRect = TweenRect(s_messageLeftRect, s_pointRect, s_nOutroTimer, true);

        s_nOutroTimer--;
        
        // The callback runs after the flags are cleared and the object is deactivated, so a
        // callback that calls Show starts a fresh popup.
        if (s_nOutroTimer == 0)
        {
            s_bIsShowing = false;
            s_bIsHiding = false;
            s_bShowButtons = false;

            instance.gameObject.SetActive(false);

            if (m_cbQueued != null)
            {
                m_cbQueued();

                m_cbQueued = null;
            }
        }
    }
	
    /// <summary>
    /// Called only from OnGUI while s_bIsShowing is true, so each transit rect takes its resting
    /// rect.
    /// </summary>
    private void NoTween()
    {
		s_transitFirstRect = s_bIsShowing ? s_firstRect : s_pointRect;
		s_transitSecondRect = s_bIsShowing ? s_secondRect : s_pointRect;
        s_transitSingleRect = s_bIsShowing ? s_singleRect : s_pointRect;

		s_transitPopupRect = s_bIsShowing ? s_popupRect : s_pointRect;

        s_transitTitleRect = s_bIsShowing ? s_titleRect : s_pointRect;
        if (s_arrOffsetRects != null)
        {
            s_transitMessageLeftRect = s_bIsShowing ? s_arrOffsetRects[0] : s_pointRect;
            s_transitMessageRightRect = s_bIsShowing ? s_arrOffsetRects[1] : s_pointRect;
            s_transitMessageRect = s_bIsShowing ? s_arrOffsetRects[2] : s_pointRect;
        }
	}

    /// <summary>
    /// Picks what to draw from the number of text entries and icons. Without icons, 1 text fills
    /// the main rect; 2 put a price in the left rect; 3 put label, price and body in left, right
    /// and main. With icons, 1 icon goes in the main rect if there is no text, otherwise in the
    /// left rect.
    /// </summary>
    private void DrawMessage()
    {
        // Nothing is drawn, not even the title, when there is neither text nor an icon.
        if ((m_arrMessage == null || m_arrMessage.Count == 0) && (m_arrMessageIcons == null || m_arrMessageIcons.Count == 0)) return;

        GuiManager.ShadowLabel(s_transitTitleRect, new GUIContent(m_strTitle), m_titleStyle, GuiManager.ShadowType.Small);

        // A timed popup shows only its title. The pie timer fills the icon area.
        if(s_popupType == PopupType.TIMED) return;

        if (m_arrMessageIcons == null || m_arrMessageIcons.Count == 0)
        {
            switch (m_arrMessage.Count)
            {
                case 0:
                    break;
                case 1:
                    GUI.Label(s_transitMessageRect, new GUIContent(m_arrMessage[0]), m_messageStyle);
                    break;
                case 2:
                    // Shrinks the half-size style for long prices before drawing them.
                    SetMessagePriceFontsize();
                    GUI.Label(s_transitMessageLeftRect, s_bShowLabelCoinIcon ? new GUIContent(m_arrMessage[0], MessageCoinIcon) : new GUIContent(m_arrMessage[0]), m_halfMessageStyle);
                    GUI.Label(s_transitMessageRect, new GUIContent(m_arrMessage[1]), m_messageStyle);
                    break;
                case 3:
                    SetMessagePriceFontsize();
                    GUI.Label(s_transitMessageLeftRect, new GUIContent(m_arrMessage[0]), m_halfMessageStyle);
                    GUI.Label(s_transitMessageRightRect, s_bShowLabelCoinIcon ? new GUIContent(m_arrMessage[1], MessageCoinIcon) : new GUIContent(m_arrMessage[1]), m_halfMessageStyle);
                    GUI.Label(s_transitMessageRect, new GUIContent(m_arrMessage[2]), m_messageStyle);
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (m_arrMessageIcons.Count)
            {
                case 1:
                    // A lone icon with no text takes the larger main rect.
                    if (m_arrMessage.Count == 0)
                    {
                        GuiManager.ShadowTexture(s_transitMessageRect, m_arrMessageIcons[0], GuiManager.ShadowType.Small);
                    }
                    else
                    {
                        GuiManager.ShadowTexture(s_transitMessageLeftRect, m_arrMessageIcons[0], GuiManager.ShadowType.Small);
                    }
                    break;
                case 2:
                    GuiManager.ShadowTexture(s_transitMessageLeftRect, m_arrMessageIcons[0], GuiManager.ShadowType.Small);
                    GuiManager.ShadowTexture(s_transitMessageRightRect, m_arrMessageIcons[1], GuiManager.ShadowType.Small);
                    break;
                default:
                    break;
            }

            // With icons present, one text entry goes in the main rect, and two put the first (the
            // price) in the right rect beside the icon. Three or more entries draw no text.
            switch (m_arrMessage.Count)
            {
                case 0:
                    break;
                case 1:
                    GUI.Label(s_transitMessageRect, new GUIContent(m_arrMessage[0]), m_messageStyle);
                    break;
                case 2:
                    SetMessagePriceFontsize();
                    GUI.Label(s_transitMessageRightRect, s_bShowLabelCoinIcon ? new GUIContent(m_arrMessage[0], MessageCoinIcon) : new GUIContent(m_arrMessage[0]), m_halfMessageStyle);
                    GUI.Label(s_transitMessageRect, new GUIContent(m_arrMessage[1]), m_messageStyle);
                    break;
                default:
                    break;
            }
        }

        // The two extra coin textures use resting rects, so they stay put during the intro and
        // outro.
        if (s_popupType == PopupType.SPECIAL_BUY)
        {
            GUI.DrawTexture(new Rect(s_messageRect.x + s_messageRect.width * 0.58f, s_messageRect.y - s_messageRect.height * 0.1f, s_messageRect.height * 0.6f, s_messageRect.height * 0.6f), MessageCoinIcon);
            GUI.DrawTexture(new Rect(s_messageRightRect.x + s_messageRightRect.width * 0.64f, s_messageRightRect.y + s_messageRightRect.height * 0.38f, s_messageRightRect.height * 0.2f, s_messageRightRect.height * 0.2f), MessageCoinIcon);
        }
    }

    /// <summary>
    /// Draws one centred button or two side-by-side buttons. A click is acted on only when no
    /// earlier press has been recorded; the buttons stay clickable during the outro, but the guard
    /// ignores those clicks.
    /// </summary>
    private void DrawButtons(Color fade)
    {
        if (m_arrButtonStrings == null) return;

        if (fade.a == 0.8f)
            GUI.color = Color.white;

        // A single button sets the pressed flag and hides the pie itself before Execute. With two
        // buttons, Execute does the same through Hide.
        if (m_arrButtonStrings.Length == 1)
        {
            GUI.backgroundColor = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];

            if (GuiManager.ShadowButton(s_transitSingleRect, s_bShowButtonCoinIcon ? new GUIContent(m_arrButtonStrings[0], ButtonCoinIcon) : new GUIContent(m_arrButtonStrings[0]), m_centerButtonStyle, GuiManager.ShadowType.Big) && !s_bButtonPressed)
            {
                SoundManager.GetInstance().PlaySound("button");
                
                HidePieTimer();
                
                s_bButtonPressed = true;
                
                Execute(0);
            }
        }
        else if (m_arrButtonStrings.Length == 2)
        {
            // A timed popup hides its first button and draws the second in the single-button rect
            // with the centre style, so there is one button that runs callback 1.
            bool timed = s_popupType == PopupType.TIMED;

            if (!timed)
            {
                GUI.backgroundColor = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];

                if (GuiManager.ShadowButton(s_transitFirstRect, new GUIContent(m_arrButtonStrings[0]), m_leftButtonStyle, GuiManager.ShadowType.Big) && !s_bButtonPressed)
                {
                    SoundManager.GetInstance().PlaySound("button");
                    
                    Execute(0);
                }
            }

            GUI.backgroundColor = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];

            if(GuiManager.ShadowButton(timed ? s_transitSingleRect : s_transitSecondRect, s_bShowButtonCoinIcon ? new GUIContent(m_arrButtonStrings[1], ButtonCoinIcon) : new GUIContent(m_arrButtonStrings[1]), timed ? m_centerButtonStyle : m_rightButtonStyle, GuiManager.ShadowType.Big) && !s_bButtonPressed)
            {
                SoundManager.GetInstance().PlaySound("button");
                
                Execute(1);
            }
        }
    }

    /// <summary>
    /// Runs the default button's callback from outside, unless a press has already been handled for
    /// this popup.
    /// </summary>
    public static void ExecuteDefault()
    {
        if (!s_bButtonPressed)
            instance.Execute(s_nDefaultIndex);
    }

    /// <summary>
    /// Marks the popup as answered, starts the outro and queues the callback at index. An index
    /// beyond the array or a null entry only closes the popup.
    /// </summary>
    private void Execute(int index)
    {
        s_bButtonPressed = true;
        // The callback is queued after Hide is called, which works because OutroTween reads
        // m_cbQueued only when the outro finishes.
        Hide();

        if (m_arrPopupCallbacks != null && m_arrPopupCallbacks.Length > index)
        {
            if (m_arrPopupCallbacks[index] != null)
            {
                m_cbQueued = m_arrPopupCallbacks[index];
            }
        }
    }

    /// <summary>
    /// Fills title, a single message line, buttons and callbacks directly, without localizing,
    /// parsing coin tags or sizing fonts.
    /// </summary>
    private void SetAssertTexts(string title, string message, string[] buttons, PopupCallback[] callbacks)
    {
        m_strTitle = title;

        m_arrPopupCallbacks = callbacks;
        m_arrMessage = new List<string>();
        m_arrMessage.Add(message);
        m_arrButtonStrings = buttons;
    }

    /// <summary>
    /// Reapplies the stored arguments after a resize. It does nothing until a popup has been set.
    /// </summary>
    private void SetMessage()
    {
        if (m_arrSetMessageParams == null) return;

        SetMessage((string)m_arrSetMessageParams[0], (object[])m_arrSetMessageParams[1], (string[])m_arrSetMessageParams[2], (PopupCallback[])m_arrSetMessageParams[3]);
    }

    /// <summary>
    /// Localizes the title, sorts message items into texts (after coin-tag parsing) and icons,
    /// computes the text offset and offset rects, and sets font sizes and button labels. It expects
    /// s_popupType and the resting rects for this popup to be set already.
    /// </summary>
    private void SetMessage(string title, object[] message, string[] buttons, PopupCallback[] callbacks)
    {
        m_arrSetMessageParams = new object[] { title, message, buttons, callbacks };

        // Coin flags are reset so a price from the previous popup does not leave its icon on.
        s_bShowButtonCoinIcon = false;
        s_bShowLabelCoinIcon = false;

        m_strTitle = title.L();

        m_arrPopupCallbacks = callbacks;

        m_arrMessage = new List<string>();
        m_arrMessageIcons = new List<Texture2D>();
        for (int i = 0; i < message.Length; i++)
        {
            // Strings become text, enum values become icons through TextureFromEnum, and textures
            // are used as given. Items of any other type are skipped.
            string alphaNumeric = message[i] as string;

            if (alphaNumeric != null)
            {
                alphaNumeric = FormatText(alphaNumeric.L());

                // After the first string, the flag can only turn on: a later tagged string sets
                // it, but an untagged one never clears it.
                if (m_arrMessage.Count == 0 || !s_bShowLabelCoinIcon)
                {
                    s_bShowLabelCoinIcon = s_bShowCoinIcon;
                }
                
                m_arrMessage.Add(alphaNumeric);
            }
            else if (message[i] is Enum)
            {
                m_arrMessageIcons.Add(TextureFromEnum((IconType)message[i]));
            }
            else if ((message[i] as Texture2D) != null)
            {
                m_arrMessageIcons.Add((Texture2D)(message[i]));
            }
        }
        
        // Counts lines in the last text entry, the body. For example "a\nb" gives 2, and no text
        // gives 0.
        int nLines = m_arrMessage.Count > 0 ? m_arrMessage[m_arrMessage.Count - 1].Split(new char[] { '\n' }).Length : 0;

        // DEFAULT and SPECIAL_BUY never shift. Otherwise one line shifts by 40% of the full
        // message height and two lines by 20%, while zero or more than two lines give no shift.
        s_fTextOffset = s_popupType == PopupType.DEFAULT || s_popupType == PopupType.SPECIAL_BUY ? 0 : (nLines > 2 || nLines == 0) ? 0 : s_messageFullRect.height * 0.4f / (nLines);
        // The icon rects move down by a fifth of the offset and the main text by two fifths.
        s_arrOffsetRects = new Rect[] 
        {
            new Rect(s_messageLeftRect.x, s_messageLeftRect.y + s_fTextOffset * 0.2f, s_messageLeftRect.width, s_messageLeftRect.height),
            new Rect(s_messageRightRect.x, s_messageRightRect.y + s_fTextOffset * 0.2f, s_messageRightRect.width, s_messageRightRect.height),
            new Rect(s_messageRect.x, s_messageRect.y + s_fTextOffset * 0.4f, s_messageRect.width, s_messageRect.height)
        };
        
        // The body style is sized from the last entry and the half style from the first, which is
        // the price or label slot.
        if (m_arrMessage.Count > 0)
        {
            m_messageStyle.fontSize = GetFontSize(m_arrMessage[m_arrMessage.Count - 1], s_nMessageFontSize, null);
            m_halfMessageStyle.fontSize = GetFontSize(m_arrMessage[0], s_nHalfMessageFontSize, null);
        }
        m_titleStyle.fontSize = GetFontSize(m_strTitle, s_nTitleFontSize, null);

        // Each label is localized and stripped of its coin tag. The coin flag ends up reflecting
        // the last button only, and stays false when there are no buttons.
        m_arrButtonStrings = new string[buttons.Length];
        for(int i = 0; i < buttons.Length; i++)
        {
            string button = buttons[i];

            m_arrButtonStrings[i] = FormatText(button.L());
            s_bShowButtonCoinIcon = s_bShowCoinIcon;
        }

        m_messageStyle.padding.bottom = m_messageStyle.padding.top = 0;

        // Padding is 30 px per 800 px of screen height in integer maths, so a 1600 px screen gets
        // 60. It applies only with fewer than two icons and outside ACHIEVEMENT.
        m_halfMessageStyle.padding.bottom = m_halfMessageStyle.padding.top = (s_bAdjustPriceSize && s_popupType != PopupType.ACHIEVEMENT) ? (30 * Screen.height / 800) : 0;
    }

    /// <summary>
    /// Returns the cached texture for an icon, loading it on first use. Values outside the cache
    /// size give null.
    /// </summary>
    private Texture2D TextureFromEnum(IconType type)
    {
        if ((int)type < m_arrPopupPictures.Length)
        {
            if (m_arrPopupPictures[(int)type] == null)
            {
                // The timer icon reuses the assigned contour texture instead of loading a
                // resource.
                if(type == IconType.TimerIcon)
                {
                    m_arrPopupPictures[(int)type] = TimerContour;
                }
                else
                {
                    string path = "popup_icons/" + Enum.GetName(typeof(IconType), type);
                    // Resources.Load returns null for a missing file, so the slot stays empty and
                    // the load is retried on each request.
                    m_arrPopupPictures[(int)type] = Resources.Load<Texture2D>(path);
                }
            }

            return m_arrPopupPictures[(int)type];
        }

        return null;
    }

    /// <summary>
    /// Shows a plain message at once, with no intro animation and a fixed font size of 20. The
    /// displayed title is always "ASSERT".NL(), whatever title is passed. s_popupType and the
    /// message rects keep the values from the previous Show.
    /// </summary>
    public static void ShowAssert(string title, string message, string[] buttons, PopupCallback[] callbacks)
	{
		// Both timers at 0 make OnGUI take the no-tween path, so the popup appears at full size on
		// its first draw.
		s_nIntroTimer = 0;
		s_nOutroTimer = 0;

        s_bIsHiding = false;
        s_bButtonPressed = false;
        s_bShowButtons = true;
        s_bIsShowing = true;
        s_bAssert = true;

        instance.gameObject.SetActive(true);

        instance.SetMessage("ASSERT".NL(), new object[] { message.NL() }, buttons, callbacks);
    }

    /// <summary>
    /// Popup with no buttons; it closes only through a key, ExecuteDefault or Hide.
    /// </summary>
    public static void Show(string title, string message)
    {
        Show(title, message, new string[] { }, new PopupCallback[] { });
    }
    
    public static void Show(string title, string message, string button, PopupCallback callback)
    {
        Show(title, message, new string[] { button }, new PopupCallback[] { callback });
    }

    public static void Show(string title, string message, string[] buttons, PopupCallback[] callbacks)
    {
        Show(title, new object[] { message }, buttons, callbacks);
    }

    /// <summary>
    /// The default button is index 1, the second or right button.
    /// </summary>
    public static void Show(string title, object[] message, string[] buttons, PopupCallback[] callbacks)
    {
        Show(title, message, buttons, callbacks, 1);
    }

    /// <summary>
    /// Popups shown without a type use the DEFAULT layout.
    /// </summary>
    public static void Show(string title, object[] message, string[] buttons, PopupCallback[] callbacks, int defaultIndex)
    {
        Show(title, message, buttons, callbacks, defaultIndex, PopupType.DEFAULT);
    }

    /// <summary>
    /// Resets timer state, places the left, right and main message rects for the given type, then
    /// activates the object, stores content and starts the intro from the centre point. A popup
    /// already on screen is replaced at once, without its outro.
    /// </summary>
    public static void Show(string title, object[] message, string[] buttons, PopupCallback[] callbacks, int defaultIndex, PopupType type)
	{
        SoundManager.GetInstance().PlaySound("popup");

        // Clears any countdown left by a previous timed popup; only TIMED sets it again below.
        s_fExpirationTimer = 0;
        s_cbExpiration = null;
        s_bButtonPressed = false;

        GetInstance().HidePieTimer();
        
        // Undoes the enlarged title rect and font that TIMED, FUNNY_TEXTS, SPECIAL_BUY or
        // SPECIAL_BUY2 may have left.
        s_titleRect = s_fixedTitleRect;
        s_nTitleFontSize = s_nFixedTitleFontSize;

        // Counts enum icons and textures in the message; strings and other items do not count.
        int count = 0;

        for (int i = 0; i < message.Length; i++)
        {
            if (message[i] is Enum || (message[i] as Texture2D) != null)
            {
                count++;
            }
        }

        // True for zero or one image.
        s_bAdjustPriceSize = count < 2;

		s_popupType = type;
			
		switch(s_popupType)
		{
		    // The icon square sits 10% of the padded height in from the left, and the right rect
		    // fills the remaining width after a 5% gap. The body starts below the taller of the
		    // two, which is the left since both share y and height.
		    case PopupType.FACEBOOK_INVITE:
			    s_messageLeftRect = new Rect(s_titleRect.x + s_fPopupRectHeightPadded * 0.1f, s_titleRect.yMax + s_messageFullRect.height * 0.2f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
			    s_messageRightRect = new Rect(s_messageLeftRect.xMax + s_fPopupRectHeightPadded * 0.05f, s_messageLeftRect.y, s_messageFullRect.xMax - (s_messageLeftRect.xMax + s_fPopupRectHeightPadded * 0.05f), s_messageLeftRect.height);
			    float yPos = Mathf.Max(s_messageLeftRect.yMax, s_messageRightRect.yMax);
			    s_messageRect = new Rect(s_titleRect.x, yPos, s_titleRect.width, s_messageFullRect.yMax - yPos);
			    break;
		    // A full-width strip for the first text sits above a body that runs down to the bottom
		    // of the full message area. The right rect is emptied.
		    case PopupType.PUSH_NOTIFICATION:
			    s_messageLeftRect = new Rect(s_titleRect.x, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.1f, s_titleRect.width, s_fPopupRectHeightPadded * 0.1f);
			    s_messageRect = new Rect(s_titleRect.x, s_messageLeftRect.yMax + 0.05f * s_fPopupRectHeightPadded, s_titleRect.width, s_messageFullRect.yMax - (s_messageLeftRect.yMax + s_fPopupRectHeightPadded * 0.05f));
			    s_messageRightRect = new Rect();
			    break;
		    // A centred 35% icon square, then a 12%-tall full-width strip for the price below it,
		    // then the body.
		    case PopupType.ACHIEVEMENT:
			    s_messageLeftRect = new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.175f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.01f, s_fPopupRectHeightPadded * 0.35f, s_fPopupRectHeightPadded * 0.35f);
			    s_messageRightRect = new Rect(s_titleRect.x, s_messageLeftRect.yMax + s_fPopupRectHeightPadded * 0.01f, s_titleRect.width, s_fPopupRectHeightPadded * 0.12f);
			    s_messageRect = new Rect(s_titleRect.x, s_messageRightRect.yMax, s_titleRect.width, s_fPopupRectHeightPadded * 0.4f);
			    break;
		    case PopupType.IMAGE_AND_TEXT:
			    s_messageLeftRect = new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.15f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
			    s_messageRect = new Rect(s_titleRect.x, s_messageLeftRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_titleRect.width, s_messageFullRect.yMax - (s_messageLeftRect.yMax + s_fPopupRectHeightPadded * 0.05f));
                s_messageRightRect = new Rect();
                break;
		    // Two 30% squares sit 4% either side of centre, leaving an 8% gap, and the body starts
		    // 35% below the title.
		    case PopupType.IMAGES_AND_TEXT:
			    s_messageRect = new Rect(s_titleRect.x, s_titleRect.yMax + 0.35f * s_fPopupRectHeightPadded, s_titleRect.width, s_fPopupRectHeightPadded * 0.6f);
			    s_messageRightRect = new Rect(s_titleRect.center.x + s_fPopupRectHeightPadded * 0.04f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
			    s_messageLeftRect = new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.34f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
                break;
		    // With at most one image the price rect widens to 40% and starts at the centre, and
		    // the icon moves left to end 10% before the centre.
		    case PopupType.IMAGE_AND_PRICE:
			    s_messageRect = new Rect(s_titleRect.x, s_titleRect.yMax + 0.35f * s_fPopupRectHeightPadded, s_titleRect.width, s_fPopupRectHeightPadded * 0.6f);

			    s_messageRightRect = s_bAdjustPriceSize ? new Rect(s_titleRect.center.x, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.4f, s_fPopupRectHeightPadded * 0.3f) : new Rect(s_titleRect.center.x + s_fPopupRectHeightPadded * 0.04f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
			    s_messageLeftRect = s_bAdjustPriceSize ? new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.4f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f) : new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.34f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);

                break;
		    // A 60%-wide price rect is centred under the title, and a 30% square starts 8% left of
		    // centre, lower down.
		    case PopupType.TEXT_AND_PRICE:
                s_messageRect = new Rect(s_titleRect.x, s_titleRect.yMax + 0.25f * s_fPopupRectHeightPadded, s_titleRect.width, s_fPopupRectHeightPadded * 0.6f);

                s_messageRightRect = s_bAdjustPriceSize ? new Rect(s_titleRect.center.x - 0.3f * s_fPopupRectHeightPadded, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.06f, s_fPopupRectHeightPadded * 0.6f, s_fPopupRectHeightPadded * 0.3f) : new Rect(s_titleRect.center.x - 0.3f * s_fPopupRectHeightPadded, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.06f, s_fPopupRectHeightPadded * 0.6f, s_fPopupRectHeightPadded * 0.3f);
                s_messageLeftRect = s_bAdjustPriceSize ? new Rect(s_titleRect.center.x - 0.2f * s_fPopupRectHeightPadded * 0.4f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.12f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f) : new Rect(s_titleRect.center.x - 0.2f * s_fPopupRectHeightPadded * 0.4f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.12f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
                break;
		    // The main rect spans from the title bottom to the bottom of the full message area, so
		    // a lone icon is drawn there at full size.
		    case PopupType.ONLY_IMAGE:
			    s_messageRect = new Rect(s_titleRect.x, s_titleRect.yMax, s_titleRect.width, s_messageFullRect.yMax - s_titleRect.yMax);
                s_messageRightRect = s_messageLeftRect = new Rect();
                break;
		    case PopupType.ONLY_TEXT:
                s_messageRect = new Rect(s_titleRect.x, s_titleRect.yMax + 0.1f * s_fPopupRectHeightPadded, s_titleRect.width, s_messageFullRect.yMax - s_titleRect.yMax);
			    s_messageRightRect = s_messageLeftRect = new Rect();
			    break;
		    // Title font grows to 1.5 times its size, with a 60% centred image under the title and
		    // the body below it down to the popup bottom.
		    case PopupType.FUNNY_TEXTS:
			    s_nTitleFontSize = (int)(1.5f * s_nTitleFontSize);
			    s_messageLeftRect = new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.3f, s_titleRect.yMax, s_fPopupRectHeightPadded * 0.6f, s_fPopupRectHeightPadded * 0.6f);
			    s_messageRect = new Rect(s_titleRect.x, s_messageLeftRect.yMax - s_fPopupRectHeightPadded * 0.05f, s_titleRect.width, s_popupRect.yMax - s_messageLeftRect.yMax);
			    s_messageRightRect = new Rect();
			    break;
		    case PopupType.THEME_POPUP:
			    s_messageLeftRect = new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.25f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.5f, s_fPopupRectHeightPadded * 0.5f);
			    s_messageRect = new Rect(s_titleRect.x, s_messageLeftRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_titleRect.width, s_messageFullRect.yMax - (s_messageLeftRect.yMax + s_fPopupRectHeightPadded * 0.05f));
			    s_messageRightRect = new Rect();
			    break;
            case PopupType.DEFAULT:
                s_messageRect = new Rect(s_titleRect.x, s_titleRect.yMax + 0.35f * s_fPopupRectHeightPadded, s_titleRect.width, s_fPopupRectHeightPadded * 0.6f);
                s_messageRightRect = new Rect(s_titleRect.center.x, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
                s_messageLeftRect = new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.3f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.05f, s_fPopupRectHeightPadded * 0.3f, s_fPopupRectHeightPadded * 0.3f);
                break;
            // Title font and rect height are doubled and 2.3 times taller. The square icon area
            // takes 80% of the gap to the button row; on a 400x800 screen the title ends at about
            // y 251 and the button row starts at 466, giving a 172 px square.
            case PopupType.TIMED:
                s_nTitleFontSize = 2 * s_nTitleFontSize;

                s_titleRect = new Rect(s_titleRect.x, s_titleRect.y, s_titleRect.width, 2.3f * s_titleRect.height);
                float xOffset = (s_singleRect.y - s_titleRect.yMax) * 0.8f;
                s_messageLeftRect = new Rect(s_titleRect.center.x - xOffset * 0.5f, s_titleRect.yMax + 0.01f * s_fPopupRectHeightPadded, xOffset, xOffset);
                s_messageRightRect = new Rect();
                s_messageRect = new Rect();

                // The countdown starts full, and its callback is the first one, which runs on
                // expiry. Only the second button is drawn for this type, and it runs callback 1.
                s_fExpirationTimer = ConstantManager.POPUP_EXPIRATION_DELAY;
                s_cbExpiration = callbacks[0];

                GetInstance().InitPieTimer();
                break;
            // The title moves up by 6% of the current screen height. The body takes a title-sized
            // rect below it, followed by a centred 40% image and a 30% strip.
            case PopupType.SPECIAL_BUY:
                s_titleRect = new Rect(s_titleRect.x, s_titleRect.y - Screen.height * 0.06f, s_titleRect.width, s_titleRect.height);
                s_messageRect = new Rect(s_titleRect.x, s_titleRect.y + s_fPopupRectHeightPadded * 0.15f, s_titleRect.width, s_titleRect.height);
                s_messageLeftRect = new Rect(s_messageRect.center.x - s_fPopupRectHeightPadded * 0.2f, s_messageRect.yMax, s_fPopupRectHeightPadded * 0.4f, s_fPopupRectHeightPadded * 0.4f);
                s_messageRightRect = new Rect(s_titleRect.x, s_messageLeftRect.yMax, s_titleRect.width, s_fPopupRectHeightPadded * 0.3f);

                break;

            // The title moves down by 10% of the padded height, followed by a centred 40% image
            // and a body below.
            case PopupType.SPECIAL_BUY2:
                s_titleRect = new Rect(s_titleRect.x, s_titleRect.y + 0.1f * s_fPopupRectHeightPadded, s_titleRect.width, s_titleRect.height);
                s_messageLeftRect = new Rect(s_titleRect.center.x - s_fPopupRectHeightPadded * 0.2f, s_titleRect.yMax + s_fPopupRectHeightPadded * 0.01f, s_fPopupRectHeightPadded * 0.4f, s_fPopupRectHeightPadded * 0.4f);
                s_messageRightRect = new Rect();
                s_messageRect = new Rect(s_titleRect.x, s_messageLeftRect.yMax + s_fPopupRectHeightPadded * 0.01f, s_titleRect.width, s_fPopupRectHeightPadded * 0.3f);

                break;
        }

        // Warning and Unlock have no layout case, so they keep the message rects from the previous
        // Show or resize.
        instance.gameObject.SetActive(true);

        s_bIsShowing = true;
        s_bIsHiding = false;
        s_bShowButtons = true;
        s_bAssert = false;

	    s_nDefaultIndex = defaultIndex;
		
		instance.SetMessage(title, message, buttons, callbacks);
		// Set after SetMessage so the intro starts with the offset rects already computed.
		s_nIntroTimer = ANIMATION_DURATION;
		s_nOutroTimer = 0;
        
        // Every transit rect starts at the centre point so the popup grows out of it.
        s_transitMessageLeftRect = s_transitMessageRightRect = s_transitTitleRect = s_transitSingleRect = s_transitSecondRect = s_transitPopupRect = s_transitMessageRect = s_transitFirstRect = s_pointRect;
	}
	
	/// <summary>
	/// Starts the outro from the resting rects and hides the pie timer. Repeated calls before the
	/// outro ends are ignored, and it does nothing visible unless a popup is showing.
	/// </summary>
	public static void Hide()
	{
        if (!s_bIsHiding)
        {
            s_bIsHiding = true;

            s_nIntroTimer = 0;
            s_nOutroTimer = ANIMATION_DURATION;

            // The transit rects restart from the resting rects, so an intro cut short snaps to
            // full size before shrinking.
            s_transitFirstRect = s_firstRect;
            s_transitMessageRect = s_messageRect;
            s_transitPopupRect = s_popupRect;
            s_transitSecondRect = s_secondRect;
            s_transitSingleRect = s_singleRect;
            s_transitTitleRect = s_titleRect;

            s_transitMessageLeftRect = s_messageLeftRect;
            s_transitMessageRightRect = s_messageRightRect;

            instance.HidePieTimer();
        }
	}
	
	public static Boolean IsShowing()
	{
		return s_bIsShowing;
	}
	
	/// <summary>
	/// Scales a base size down as the longest line grows: size = normalSize * (7.12 - 0.56 * L) /
	/// 6. One character gives about 1.09 times the base size and 8 or more gives 0.44 times. For
	/// example, base 45 with an 8-character line gives 19.
	/// </summary>
	private int GetFontSize(string message, float normalSize, GUIStyle style)
	{
		// Assert popups ignore length and use 20.
		if(s_bAssert)
			return 20;
		
		string[] splits = message.Split(new char[]{'\n'});
        float length = 0;
        foreach (string split in splits)
        {
            if (split.Length > length)
            {
                length = split.Length;
            }
        }

        // A multi-line text always counts as length 8, the smallest size. A single line is clamped
        // to lengths 1 to 8.
        length = splits.Length == 1 ? Mathf.Clamp(length, 1, 8) : 8;
        float fMin = 0.44f;
        float fontSize = normalSize * (length * (fMin - 1) - 2 * fMin + 8) / 6.0f;

        // When a style is passed, its text is nudged up by 5% of the font size. The calls here
        // pass null.
        if (style != null)
        {
            style.contentOffset = new Vector2(0, (int)(-0.05f * fontSize));
        }
        
        // TEXT_AND_PRICE fonts are 30% larger after the length scaling.
        if (s_popupType == PopupType.TEXT_AND_PRICE)
        {
            fontSize = fontSize * 1.3f;
        }
        
		return (int)fontSize;
	}

    /// <summary>
    /// Strips a coin tag and records it in s_bShowCoinIcon. "c|500" or "C|500" returns "500" with
    /// the flag set; any other text is returned unchanged with the flag cleared.
    /// </summary>
    private string FormatText(string text)
    {
        s_bShowCoinIcon = false;

        // Only the part after the first bar is kept, so "c|5|0" returns "5".
        string[] alphaNumers = text.Split(new char[] { '|' });

        if (alphaNumers.Length > 1)
        {
            if (alphaNumers[0].Equals("c") || alphaNumers[0].Equals("C"))
            {
                s_bShowCoinIcon = true;

                return alphaNumers[1];
            }
        }

        return text;
    }

    /// <summary>
    /// Shrinks the half-size font for long prices shown with a coin. Lengths up to 4 keep the base
    /// size, and longer ones scale by 4/length; with a base of 25 an 8-character price gets 12.
    /// </summary>
    private void SetMessagePriceFontsize()
    {
        if (s_bShowLabelCoinIcon)
        {
            // The price is the first entry when there are up to two texts and the second when
            // there are three, matching the rects DrawMessage uses.
            int len = m_arrMessage.Count <= 2 ? m_arrMessage[0].Length : m_arrMessage[1].Length;

            m_halfMessageStyle.fontSize = (int)((len > 4 ? 4.0f / len : 1.0f) * s_nHalfMessageFontSize);
        }
        else
        {
            m_halfMessageStyle.fontSize = s_nHalfMessageFontSize;
        }
    }

    /// <summary>
    /// Applies the same 4/length shrink to the right button's large font. It reads the second
    /// button label, so at least two buttons must be set.
    /// </summary>
    private void SetButtonPriceFontsize()
    {
        if (s_bShowButtonCoinIcon)
        {
            int len = m_arrButtonStrings[1].Length;

            m_rightButtonStyle.fontSize = (int)((len > 4 ? 4.0f / len : 1.0f) * s_nLargeButtonFontSize);
        }
        else
        {
            m_rightButtonStyle.fontSize = s_nLargeButtonFontSize;
        }
    }

    /// <summary>
    /// Turns elapsed time into disk angles. The right disk sweeps from 180 to 360 degrees in the
    /// first half; then it is frozen at 180, tinted with the background colour and moved one depth
    /// below the left disk. The left disk then sweeps from 360 to 540; for example a quarter of the
    /// delay gives a right angle of 270.
    /// </summary>
    private void SetPieTimer(float timer)
    {
        float popupMaxTime = ConstantManager.POPUP_EXPIRATION_DELAY;

        if (timer < popupMaxTime * 0.5f)
        {
            DiskRight.angle = 180f + 360f * (timer) / (popupMaxTime);
        }
        else
        {
            DiskRight.angle = 180f;

            DiskRight.color = ConstantManager.BK_COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
            DiskRight.depth = DiskLeft.depth - 1;
            

            DiskLeft.angle = 180f + 360f * (timer) / (popupMaxTime);
        }
    }

    /// <summary>
    /// Shows both disks in the theme colour at their start angles, centred on the timer icon rect
    /// with a small offset each way, and sized to 71% of its width.
    /// </summary>
    private void InitPieTimer()
    {
        s_bShowPieTimer = true;

        DiskRight.color = DiskLeft.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        DiskRight.angle = 180f;
        DiskLeft.angle = 0f;
        
        DiskRight.depth = DiskLeft.depth = (int)ConstantManager.GUIDepth.POPUP_TIMER;

        DiskRight.transform.position = (Vector2)s_messageLeftRect.center + new Vector2(s_messageLeftRect.height * 0.005f, s_messageLeftRect.height * 0.005f);
        DiskLeft.transform.position = (Vector2)s_messageLeftRect.center + new Vector2(-s_messageLeftRect.height * 0.005f, s_messageLeftRect.height * 0.005f);
        DiskLeft.size = DiskRight.size = new Vector2(s_messageLeftRect.width * 0.71f, s_messageLeftRect.width * 0.71f);
    }

    /// <summary>
    /// Sets both disk colours to fully transparent and clears the flag that drives the Update
    /// countdown and the contour drawing in OnGUI.
    /// </summary>
    private void HidePieTimer()
    {
        DiskLeft.color = DiskRight.color = Color.clear;

        s_bShowPieTimer = false;
    }

    /// <summary>
    /// Parameterless action run after a popup closes, or when a timed popup expires.
    /// </summary>
    public delegate void PopupCallback();

    /// <summary>
    /// Selects the layout branch in Show. Warning and Unlock have no layout branch there.
    /// </summary>
    public enum PopupType : int
    {
        FACEBOOK_INVITE = 0, PUSH_NOTIFICATION, ACHIEVEMENT, IMAGE_AND_TEXT, IMAGES_AND_TEXT, IMAGE_AND_PRICE, TEXT_AND_PRICE, ONLY_IMAGE, ONLY_TEXT, FUNNY_TEXTS, THEME_POPUP, TIMED, SPECIAL_BUY, SPECIAL_BUY2, DEFAULT, Warning, Unlock
    }
}
