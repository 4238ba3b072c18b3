// What the game's boot scene would hold: the persistent managers, each on an object of its own,
// built once in an order that lets each Awake and Start find what it needs; then the intro scene.
using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Only the names matter: each becomes an empty GUIStyle with that name in Build.Skin, so a GUI
    /// lookup by one of these style names finds an entry.
    /// </summary>
    public static class Boot
    {
        private static readonly string[] STYLES =
        {
            "AddCoins", "Facebook", "GooglePlus", "LeaderboardStyle", "LeaderboardStyleInactive", "Settings",
            "SettingsData", "SettingsGodMode", "SettingsLabel", "Title", "TopBar", "tutorialStyle"
        };

        public static void Start()
        {
            GUIStyle[] styles = new GUIStyle[STYLES.Length];
            for (int i = 0; i < STYLES.Length; i++)
                styles[i] = new GUIStyle { name = STYLES[i] };
            // The skin is built before any manager, because ScreenManager receives it on the next
            // lines and Build.Fill hands it to every unset GUISkin field, such as PopupManager's.
            Build.Skin = new GUISkin { customStyles = styles };

            Manager<TrackingManager>();
            Manager<ScreenManager>().GuiSkin = Build.Skin;
            Manager<ConnectionManager>();
            Manager<SoundManager>();
            Manager<AnimationManager>();

            // Created inactive, so the three coin textures are in place before its Awake runs;
            // Build.Object leaves a parentless object inactive until SetActive(true).
            PurchaseManager purchases = Manager<PurchaseManager>(false);
            purchases.s_texSmallCoin = Build.Blank("coin_small");
            purchases.s_texMediumCoin = Build.Blank("coin_medium");
            purchases.s_texLargeCoin = Build.Blank("coin_large");
            purchases.gameObject.SetActive(true);

            // The same order: Fill gives PopupManager its child objects, textures and skin while
            // it is inactive, then it is activated.
            Build.Fill(Manager<PopupManager>(false)).gameObject.SetActive(true);

            OverlayManager overlays = Manager<OverlayManager>();
            overlays.m_arrOverlays = new BaseOverlay[] { Overlay<PurchaseOverlay>(), Overlay<ToolOverlay>() };

            Manager<AchievementManager>();
            Manager<ChallengeManager>();
            Manager<MultiplayerManager>();
            Manager<NotificationManager>();
            Manager<TutorialManager>();

            // The intro scene is loaded only after every manager object exists.
            Application.LoadLevel(ConstantManager.IntroScene);
        }

        /// <summary>
        /// Each manager gets its own object named after its type; passing false keeps it inactive
        /// so the caller can set fields first.
        /// </summary>
        private static T Manager<T>(bool activate = true) where T : Component
        {
            T manager = Build.Object<T>(typeof(T).Name);
            manager.gameObject.SetActive(activate);
            return manager;
        }

        private static BaseOverlay Overlay<T>() where T : BaseOverlay
        {
            T overlay = Build.Fill(Build.Object<T>(typeof(T).Name));
            StandIn.Engine.MakePrefab(overlay.gameObject);
            return overlay;
        }
    }
}
