/*
 * Runs the game-over screen. Start adds a retry button, a rate or leaderboard button in slot 1 and
 * an optional promo button in slot 2, then InitComponents fills in the taunt and level texts.
 * Update slides the score container and the taunt in over ANIMATION_DURATION frames, and
 * AnimateOut runs the same timer again in reverse.
 */
using UnityEngine;

public class EndGameScreen : BaseMenu
{
   /// <summary>
   /// Counted in Update calls, so a slide takes 30 frames; the timer does not advance while a popup
   /// is showing.
   /// </summary>
   private const int ANIMATION_DURATION = 30;
   private const int BOUNCE_DURATION = 30;

   public GUIText TauntText;
   public GUIText ScoreText;
   public GUITexture CoinTexture;
   public GUITexture ScoreBackground;
   public GameObject ScoreContainer;

   private int m_nStep;
   private int m_nCoinTimer;
   private int m_nBounceTimer;
   private int m_nAnimateTimer;
   private float m_fLogoPosition;

   private float m_fTauntPositionX = 0.5f;
   private float m_fTauntPositionYWin = 0.65f;
   private float m_fTauntPositionYLose = 0.72f;

   private bool m_bAnimatingOut;

   private bool m_bWhiteElements;

   public override void Awake()
   {
      m_strLabel = "Game Over";
      m_strBackName = "MainScreen";

      CoinTexture.texture = PurchaseManager.GetInstance().GetCoinTexture(CoinSize.Small);

      base.Awake();

      m_nAnimateTimer = ANIMATION_DURATION;
      m_bAnimatingOut = false;

      if (ConnectionManager.HasConnection() && PlayerPrefs.GetInt("TRIED_GOOGLE", 0) == 0)
      {
         PlayerPrefs.SetInt("TRIED_GOOGLE", 1);
      }
   }

   public override void Start()
   {
      // bool.Parse throws unless the skin value reads true or false, so when the variable is
      // present it must hold one of those.
      if (SkinManager.HasVar("WHITE_LEVEL_ELEMENTS") && bool.Parse(SkinManager.GetVar("WHITE_LEVEL_ELEMENTS")))
      {
         m_bWhiteElements = true;
      }

      AddButton(0, ButtonMode.NormalButton, "TXT_MENU_TRYAGAIN", "buttons/button_try_again", "InfiniteLevel");

      // Without a GoogleId skin variable, slot 1 is a rate button. Otherwise slot 1 opens the
      // leaderboard, and when the player is signed in the saved COINS_MAX value is reported first
      // with no callback.
      if (!SkinManager.HasVar("GoogleId"))
      {
         AddButton(1, ButtonMode.NormalButton, "RATE", "buttons/button_extras",
            UserManager.Rate, false);
      }
      else
      {
         if (Social.localUser.authenticated)
         {
            Social.ReportScore(AchievementManager.GetInstance().Get("COINS_MAX"),
               SkinManager.GetVar("GoogleleaderboardId"), null);
         }

         AddButton(1, ButtonMode.NormalButton, "HIGHSCORE".NL(), "buttons/google_play",
            GoogleManager.GetInstance().Leaderboard, false);
      }

      var marketing = MarketingManager.GetInstance();
      if (marketing.PromoImage != null)
      {
         AddButton(2, new GUIContent(marketing.PromoText, marketing.PromoImage), marketing.GoToPromo, false);
      }

      TextManager.ResizeTexts();
      InitComponents();

      OverlayManager.GetInstance().SetVisible(true);

      base.Start();
   }

   private void InitComponents()
   {
      var white = Color.white;
      var taunt = UserManager.LastTaunt;

      // NewGame is cleared here, so later visits reuse LastTaunt instead of drawing a new taunt.
      if (UserManager.NewGame)
      {
         taunt = TauntManager.GetInstance().GetTaunt();
         UserManager.LastTaunt = taunt;
         UserManager.NewGame = false;
      }

      // Sizes are scaled against an 800-pixel-high screen, so a taunt of size 40 becomes 80 on a
      // 1600-pixel display.
      var scale = Screen.height / 800f;

      TauntText.text = taunt.Text;
      TauntText.fontSize = (int) (taunt.Size * scale);

      // Takes the last background color and lowers red, green and blue by 0.4 each, keeping alpha;
      // white is used instead when the skin asks for white elements.
      TauntText.color = m_bWhiteElements
         ? Color.white
         : ConstantManager.BK_COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)] - new Color(0.4f, 0.4f, 0.4f, 0f);

      CoinTexture.enabled = false;

      ScoreText.text = "LEVEL " + LevelGenerator.Score + " / 25";

      ScoreBackground.color = white;
      OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>().ChangeColor(white);

      UserManager.DistanceToAdd = false;
      UserManager.LastDistance  = 0;
   }

   private void Share()
   {
      if (ConnectionManager.CheckConnectionWithPopup())
      {
         UserManager.CoinsToAdd    = false;
         UserManager.DistanceToAdd = false;
         UserManager.Share(TauntText.text.NoReturns());
      }
   }

   public override void OnDestroy()
   {
   }

   public override void AnimateOut(ButtonCallback cbAnimateOut)
   {
      m_nAnimateTimer = ANIMATION_DURATION;
      m_bAnimatingOut = true;

      base.AnimateOut(cbAnimateOut);
   }

   public override void Update()
   {
      if (PopupManager.IsShowing()) return;

      if (m_nAnimateTimer > 0)
      {
         m_nAnimateTimer--;

         // Coming in, the logo starts 0.4 above m_fLogoPosition with a change of -0.4, so it ends
         // on m_fLogoPosition. Going out, it starts there with a change of +0.4.
         var logo = m_bAnimatingOut
            ? AnimationManager.EaseInOut(ANIMATION_DURATION - m_nAnimateTimer, m_fLogoPosition, 0.4f,
               ANIMATION_DURATION)
            : AnimationManager.EaseInOut(ANIMATION_DURATION - m_nAnimateTimer, m_fLogoPosition + 0.4f, -0.4f,
               ANIMATION_DURATION);

         ScoreContainer.transform.position =
            new Vector3(ScoreContainer.transform.position.x, logo, ScoreContainer.transform.position.z);

         // The taunt enters from x 1.5 with a change of -1, settling at 0.5. It leaves from 0.5
         // with a change of +1.
         var fTauntPositionX = m_bAnimatingOut
            ? AnimationManager.EaseInOut(ANIMATION_DURATION - m_nAnimateTimer, m_fTauntPositionX, 1f,
               ANIMATION_DURATION)
            : AnimationManager.EaseInOut(ANIMATION_DURATION - m_nAnimateTimer, 1 + m_fTauntPositionX, -1f,
               ANIMATION_DURATION);

         // The taunt's height is 0.72 when the score text is empty and 0.65 otherwise.
         TauntText.transform.position = new Vector3(fTauntPositionX,
            ScoreText.text.Equals(string.Empty) ? m_fTauntPositionYLose : m_fTauntPositionYWin,
            TauntText.transform.position.z);
      }

      if (m_nCoinTimer > 0)
      {
         m_nCoinTimer--;
      }
   }
}
