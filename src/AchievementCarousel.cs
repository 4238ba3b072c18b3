/*
 * Builds the achievement carousel once the achievement manager has finished loading, and draws
 * three filter buttons above it. The filter is held in two static flags. Each button calls
 * ScreenManager.Go to reload this scene, and the flags survive that reload, so the rebuilt list
 * uses the new choice. A third static flag records whether any completed achievement was seen, and
 * it decides when the empty-list message appears under the Completed filter. Rects and fonts are
 * set up in Awake, the GUI styles are fetched on the first OnGUI call, and the items are added
 * asynchronously after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementCarousel : BaseCarousel
{
    public Texture2D CategoryBackground;

    /// <summary>
    /// Static so the filter persists across reloads of this scene; with both flags true every
    /// achievement is eligible.
    /// </summary>
    public static bool ShowCompletedAchievements = true;
    public static bool ShowNotCompletedAchievements = true;
    /// <summary>
    /// Only ever cleared here, on the first completed achievement InitAchievements meets; nothing
    /// in this class sets it back to true.
    /// </summary>
    public static bool CompletedListEmpty = true;

    Rect m_allRect;
    Rect m_completedRect;
    Rect m_notCompletedRect;
    Rect m_completedEmptyRect;
    Rect m_enclosingRect;
    GUIStyle m_LeaderboardStyle;
    GUIStyle m_LeaderboardStyleInactive;

    Font m_GiorgioFont;
    Font m_IntroFont;
    
    public override void Awake()
    {
        m_strLabel = "TXT_MENU_ACHIEVEMENTS".L();
        base.Awake();

        // Layout uses screen fractions; on an 800x480 screen this button sits at 8,48 and is 240
        // by 33.6 pixels.
        m_allRect = new Rect(0.01f * Screen.width
            , 0.1f * Screen.height
            , 0.3f * Screen.width
            , 0.07f * Screen.height);
        m_completedRect = new Rect(0.23f * Screen.width
            , 0.1f * Screen.height
            , 0.32f * Screen.width
            , 0.07f * Screen.height);
        m_notCompletedRect = new Rect(0.58f * Screen.width
            , 0.1f * Screen.height
            , 0.32f * Screen.width
            , 0.07f * Screen.height);
        m_completedEmptyRect = new Rect(0.01f * Screen.width
            , 0.3f * Screen.height
            , 0.98f * Screen.width
            , 0.3f * Screen.height);
        m_enclosingRect = new Rect(0.05f * Screen.width
            , 0.1f * Screen.height
            , 0.9f * Screen.width
            , 0.07f * Screen.height);

        m_GiorgioFont = new Font("Giorgio");
        m_IntroFont = new Font("Intro");
    }

    void Start()
    {
        // StartCoroutine runs the enumerator up to its first yield immediately, so if achievements
        // are already loaded the items are added before base.Start runs.
        StartCoroutine(WaitForAchievements());
        base.Start();
    }

    IEnumerator WaitForAchievements()
    {
        // Polls once per frame; if the manager never reports loaded, the carousel stays empty.
        while (!AchievementManager.GetInstance().IsLoaded())
            yield return null;

        InitAchievements();
    }

    void InitAchievements()
    {
        AchievementData[] arrAchievements = AchievementManager.GetInstance().GetAchievements();

        // Holds the targets of incomplete achievements already listed. Once an incomplete entry
        // with a given target passes the filter, later entries sharing that target are skipped, so
        // per target every earlier completed entry and only the first incomplete one are kept.
        List<string> completedAchievements = new List<string>();
        foreach (AchievementData data in arrAchievements)
        {
            if(completedAchievements.Contains(data.Target))
                continue;

            // Evaluated before the filter, so the flag reflects all achievements even when
            // completed ones are hidden.
            if(CompletedListEmpty  && data.Completed)  
                CompletedListEmpty = false;

            if ((data.Completed && !ShowCompletedAchievements) ||
               (!data.Completed && !ShowNotCompletedAchievements))
            {
                continue;
            }

            // Entries whose target starts with "GC" are never shown, yet they still count toward
            // the duplicate-target rule below.
            bool bGameCenterAchievement = data.Target.StartsWith("GC");

            if(!bGameCenterAchievement)
                AddItem(data.Name, data);

            if(!data.Completed)
                completedAchievements.Add(data.Target);
        }
    }
    
    public override void OnGUI()
    {
        GUI.skin = ScreenManager.GetInstance().GetDefaultSkin();

        GUI.DrawTexture(m_enclosingRect, CategoryBackground);

        // Styles can only be read from GUI.skin inside OnGUI, so they are cached on the first
        // call. Font size scales with width: at 960 pixels wide the active style gets 50 and the
        // inactive style gets 44.
        if(m_LeaderboardStyle == null || m_LeaderboardStyleInactive == null)
        {
            m_LeaderboardStyle = GUI.skin.GetStyle("LeaderboardStyle");
            m_LeaderboardStyle.fontSize = (int)(Screen.width * 25f/480f);
            m_LeaderboardStyleInactive = GUI.skin.GetStyle("LeaderboardStyleInactive");
            m_LeaderboardStyleInactive.fontSize = (int)(Screen.width * 22f/480f);
        }

        // Each button is highlighted when the flag pair matches its filter: both true for All,
        // only completed for Completed, only incomplete for Incomplete.
        bool bSelected = ShowCompletedAchievements && ShowNotCompletedAchievements;
        {
            GUI.color = new Color(1f, 1f, 1f, bSelected ? 1f : 0.5f);
            GUI.backgroundColor = bSelected ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];

            if (GUI.Button(m_allRect, "TXT_ALL".L(), bSelected ?  m_LeaderboardStyle : m_LeaderboardStyleInactive))
            {
                ShowCompletedAchievements = true;
                ShowNotCompletedAchievements = true;
                // Reloads this screen so InitAchievements rebuilds the items with the new flags.
                ScreenManager.GetInstance().Go("AchievementCarousel");
            }
        }

        bSelected = ShowCompletedAchievements && !ShowNotCompletedAchievements;
        {
            GUI.color = new Color(1f, 1f, 1f, bSelected ? 1f : 0.5f);
            GUI.backgroundColor = bSelected ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];

            if (GUI.Button(m_completedRect, "TXT_COMPLETED".L(), bSelected ?  m_LeaderboardStyle : m_LeaderboardStyleInactive))
            {
                ShowCompletedAchievements = true;
                ShowNotCompletedAchievements = false;
                ScreenManager.GetInstance().Go("AchievementCarousel");
            }
        }

        bSelected = !ShowCompletedAchievements && ShowNotCompletedAchievements;
        {
            GUI.color = new Color(1f, 1f, 1f, bSelected ? 1f : 0.5f);
            GUI.backgroundColor = bSelected ? ConstantManager.COLORS[1] : ConstantManager.COLORS[2];

            if (GUI.Button(m_notCompletedRect, "TXT_INCOMPLETE".L(), bSelected ?  m_LeaderboardStyle : m_LeaderboardStyleInactive))
            {
                ShowCompletedAchievements = false;
                ShowNotCompletedAchievements = true;
                ScreenManager.GetInstance().Go("AchievementCarousel");
            }
        }

        // Shown only under the Completed filter, and only when no completed achievement has been
        // seen.
        if(CompletedListEmpty && ShowCompletedAchievements && !ShowNotCompletedAchievements)
        {

            GUI.color = Color.white;
            GUI.Label(m_completedEmptyRect, new GUIContent("TXT_ACHIEVEMENTS_NONE".L()), m_LeaderboardStyleInactive);

        }

        base.OnGUI();
    }
}
