/*
 * Runs the settings screen. Start adds the sound and tutorial buttons, lays out an IMGUI stats
 * panel as fractions of the screen and reads the game ID, total time and distance once. Update
 * eases each stats row into place during the first m_nAnimationDuration seconds. AnimateOut resets
 * the clock so the rows leave the same way, and OnGUI draws them at the eased rects. Tapping the
 * distance value seven times turns on ConstantManager.GOD_MODE, which stays on and shows a label.
 */
#region

using UnityEngine;

#endregion

public class SettingsScreen : BaseMenu
{
   /// <summary>
   /// Measured in seconds, against m_fTime, which adds up Time.deltaTime.
   /// </summary>
   private int m_nAnimationDuration = 2;

   private GUIStyle m_dataStyle;
   private GUIStyle m_labelStyle;
   private GUIStyle m_godModeStyle;

   private Rect m_userLabelRect;
   private Rect m_userRect;
   private Rect m_timeLabelRect;
   private Rect m_timeRect;

   private Rect m_labelIdRect;
   private Rect m_dataIdRect;
   private Rect m_labelTimeRect;
   private Rect m_dataTimeRect;
   private Rect m_labelDistanceRect;
   private Rect m_distanceRect;
   private Rect m_distanceLabelAnimRect;
   private Rect m_distanceAnimRect;
   private Rect m_godModeRect;

   private string m_strTimeData;
   private string m_strUserId;
   private string m_strIdLabel;
   private string m_strTimeLabel;
   private string m_strDistanceLabel;
   private string m_strDistance;

   private float m_fTime;
   private bool  m_bAnimateOut;
   private int   m_nGodModeCounter;


   public void Awake()
   {
      m_fTime = 0;
      m_strLabel = "TXT_MENU_SETTINGS".L();

      base.Awake();
   }

   public override void Start()
   {
      var index = 1;

      AddButton(index++, ButtonMode.NormalButton, "TXT_MAIN_SOUND", "buttons/button_sound", SetMute, false);
      AddButton(index++, ButtonMode.NormalButton, "TXT_MAIN_TUTORIAL", "buttons/button_tutorial", GoToTutorial);

      // Rows sit at 20/24%, 30/34% and 40/44% of screen height. On a 1280-pixel-high screen the
      // time label is at y 256 and its value at y 307.2.
      m_timeLabelRect = new Rect(Screen.width * .3f, Screen.height * .2f, Screen.width * .4f, Screen.height * .1f);
      m_timeRect      = new Rect(Screen.width * .3f, Screen.height * .24f, Screen.width * .4f, Screen.height * .1f);
      m_labelDistanceRect = new Rect(Screen.width * .3f, Screen.height * .3f, Screen.width * .4f, Screen.height * .1f);

      m_distanceRect      = new Rect(Screen.width * .3f, Screen.height * .34f, Screen.width * .34f, Screen.height * .1f);
      m_userLabelRect = new Rect(Screen.width * .3f, Screen.height * .4f, Screen.width * .4f, Screen.height * .1f);
      m_userRect      = new Rect(Screen.width * .3f, Screen.height * .44f, Screen.width * .4f, Screen.height * .1f);

      m_strTimeData = DebugManager.TotalTimeInSeconds.ToTimeInterval();
      m_strUserId   = PlayerPrefs.GetString("UNIQUE_ID", "N/A");

      OverlayManager.GetInstance().SetVisible(true);

      // Runs once here so the sound button's state and text match the current mute setting from
      // the start.
      HighlightButton();

      m_dataStyle  = ScreenManager.GetInstance().GetDefaultSkin().FindStyle("SettingsData");
      m_labelStyle = ScreenManager.GetInstance().GetDefaultSkin().FindStyle("SettingsLabel");

      m_dataStyle.fontSize = TextManager.ResizeText(28);
      m_labelStyle.fontSize = TextManager.ResizeText(20);

      m_strIdLabel       = "Game ID:";
      m_strTimeLabel     = "Total time spent:";
      m_strDistanceLabel = "Total distance scrolled:";
      m_strDistance      = UserManager.GetDistance() + "m";

      m_godModeRect = new Rect(Screen.width * .35f, Screen.height * .6f, Screen.width * .3f, Screen.height * .1f);

      m_godModeStyle = ScreenManager.GetInstance().GetDefaultSkin().FindStyle("SettingsGodMode");
      m_godModeStyle.fontSize = TextManager.ResizeText(15);

      base.Start();
   }

   private void SetMute()
   {
      SoundManager.GetInstance().SetMute(!SoundManager.GetInstance().IsMuted());
      HighlightButton();
   }

   private void SetColorblind()
   {
      UserManager.SwitchColorblind();
      HighlightButton();
   }

   private void HighlightButton()
   {
      // The sound button is inactive while muted. Its text switches between the localized on and
      // off strings, with a leading space.
      m_arrButtons[0].Inactive          = SoundManager.GetInstance().IsMuted();
      m_arrButtons[0].Content.text      = " " + ((m_arrButtons[0].Inactive ? "TXT_MAIN_SOUNDOFF" : "TXT_MAIN_SOUNDON") .L());
   }

   private void GoToTutorial()
   {
      MainLogic.TutorialMode = true;
      ScreenManager.GetInstance().Go("InfiniteLevel");
   }

   public override void Update()
   {
      m_fTime += Time.deltaTime;

      // Once m_fTime reaches the duration, the rects stop updating and keep their last eased
      // values until AnimateOut resets the clock.
      if (m_fTime < m_nAnimationDuration)
      {
         // The ID and distance rows enter from the left. On a 1000-pixel-wide screen, the label at
         // x 300 starts at -1000 with a change of 1300 and lands on 300. Going out, the change is
         // one screen width.
         m_labelIdRect = new Rect(Util.ElasticEaseOut(m_fTime, m_bAnimateOut ? m_userLabelRect.x : -Screen.width, m_bAnimateOut ? Screen.width : (m_userLabelRect.x + Screen.width), m_nAnimationDuration),
            m_userLabelRect.y, m_userLabelRect.width,
            m_userLabelRect.height);

         m_dataIdRect = new Rect(Util.ElasticEaseOut(m_fTime, m_bAnimateOut ? m_userRect.x : -Screen.width, m_bAnimateOut ? Screen.width : (m_userRect.x + Screen.width), m_nAnimationDuration),
            m_userRect.y, m_userRect.width,
            m_userRect.height);

         // The time row moves the other way. It enters from x plus the screen width with a change
         // of minus that width, and going out its change is x plus the width.
         m_labelTimeRect = new Rect(Util.ElasticEaseOut(m_fTime, m_bAnimateOut ? m_timeLabelRect.x : m_timeLabelRect.x + Screen.width, m_bAnimateOut ? m_timeLabelRect.x + Screen.width : -Screen.width, m_nAnimationDuration),
            m_timeLabelRect.y, m_timeLabelRect.width,
            m_timeLabelRect.height);

         m_dataTimeRect = new Rect(Util.ElasticEaseOut(m_fTime, m_bAnimateOut ? m_timeRect.x : m_timeRect.x + Screen.width, m_bAnimateOut ? m_timeRect.x + Screen.width : -Screen.width, m_nAnimationDuration),
            m_timeRect.y, m_timeRect.width,
            m_timeRect.height);

         m_distanceLabelAnimRect = new Rect(Util.ElasticEaseOut(m_fTime, m_bAnimateOut ? m_labelDistanceRect.x : -Screen.width, m_bAnimateOut ? Screen.width : (m_labelDistanceRect.x + Screen.width), m_nAnimationDuration),
            m_labelDistanceRect.y, m_labelDistanceRect.width,
            m_labelDistanceRect.height);

         m_distanceAnimRect = new Rect(Util.ElasticEaseOut(m_fTime, m_bAnimateOut ? m_distanceRect.x : -Screen.width, m_bAnimateOut ? Screen.width : m_distanceRect.x + Screen.width, m_nAnimationDuration),
            m_distanceRect.y, m_distanceRect.width,
            m_distanceRect.height);      }

      if (m_nGodModeCounter > 6)
      {
         ConstantManager.GOD_MODE = true;
      }

      base.Update();
   }

   public override void AnimateOut(ButtonCallback cbAnimateOut)
   {
      m_bAnimateOut = true;
      m_fTime       = 0;

      base.AnimateOut(cbAnimateOut);
   }

   public override void OnGUI()
   {
      base.OnGUI();

      GUI.color = Color.white;
      GUI.Label(m_labelIdRect, m_strIdLabel, m_labelStyle);
      GUI.Label(m_dataIdRect, m_strUserId, m_dataStyle);
      GUI.Label(m_labelTimeRect, m_strTimeLabel, m_labelStyle);
      GUI.Label(m_dataTimeRect, m_strTimeData, m_dataStyle);
      GUI.Label(m_distanceLabelAnimRect, m_strDistanceLabel, m_labelStyle);

      // Each click on the distance text adds one to the counter, and Update turns god mode on
      // after the seventh.
      if (GUI.Button(m_distanceAnimRect, m_strDistance, m_dataStyle))
      {
         m_nGodModeCounter++;
      }

      if (ConstantManager.GOD_MODE)
      {
         GUI.Label(m_godModeRect, "GOD MODE", m_godModeStyle);
      }
   }
}
