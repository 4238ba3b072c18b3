/*
 * Runs the main menu. Start adds a play button and an achievements button, and passes true as that
 * button's last argument when the player is not signed in. It also sets QuitScreen as the back
 * target and loads the skin logo after base.Start. Update polls until a promo image exists.
 */
using UnityEngine;

public class MainScreen : BaseMenu
{
   public GameObject Logo;
   private   bool    m_bAnimatingOut;
   private   bool    m_bAddedPromo;

   public override void Start()
   {
      UserManager.NewGame = false;
      var hideAchievements = !Social.localUser.authenticated;

      AddButton(0, ButtonMode.NormalButton, "TXT_MENU_CHALLENGE", "buttons/", JustPlay);
      AddButton(1, ButtonMode.NormalButton, "TXT_MENU_ACHIEVEMENTS", "buttons/", AchievementManager.AchievementScreenCallback, hideAchievements);

      SetBackName("QuitScreen");

      OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>().ChangeColor(ConstantManager.COLORS[0]);
      OverlayManager.GetInstance().SetVisible(true);

      base.Start();

      Logo.GetComponent<SpriteRenderer>().sprite = SkinManager.GetTexture("logo").ToSprite();
   }

   void JustPlay()
   {
      MainLogic.ChallengeData = null;
      // Both branches open InfiniteLevel. Tutorial mode stays off only when PLAYED_TUTORIAL is 1
      // or the DisableTutorial debug flag is set.
      if (PlayerPrefs.GetInt("PLAYED_TUTORIAL", 0) == 1 || DebugManager.Get<bool>("DisableTutorial"))
      {
         MainLogic.TutorialMode = false;
         ScreenManager.GetInstance().Go("InfiniteLevel");
      }
      else
      {
         MainLogic.TutorialMode = true;
         ScreenManager.GetInstance().Go("InfiniteLevel");
      }
   }

   public override void Update()
   {
      var marketing = MarketingManager.GetInstance();
      // m_bAddedPromo makes sure the promo button is added on one frame only.
      if (!m_bAddedPromo && marketing.PromoImage != null)
      {
         AddButton(2, new GUIContent(marketing.PromoText, marketing.PromoImage), marketing.GoToPromo, false);
         m_bAddedPromo = true;
      }
   }

   public override void AnimateOut(ButtonCallback cbAnimateOut)
   {
      m_bAnimatingOut = true;

      base.AnimateOut(cbAnimateOut);
   }

   public void AllTexts()
   {
      ScreenManager.GetInstance().Go("AllTextsScreen");
   }
}
