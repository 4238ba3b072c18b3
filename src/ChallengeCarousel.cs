/*
 * Lists every challenge as a carousel item and opens on the one after the last completed
 * challenge, then shows the overlays and clears the new-game flag.
 */
using UnityEngine;

public class ChallengeCarousel : BaseCarousel
{
    public static string SelectedId = string.Empty;

    public void Awake()
    {
        m_strLabel = "TXT_MENU_CHALLENGE".L();
        m_strBackName = "MainScreen";
        base.Awake();
    }

    public void Start()
    {
        var challenges = ChallengeManager.GetInstance().GetChallenges().Values;
        foreach(Challenge challenge in challenges)
        {
            // The last completed challenge met in the dictionary's order wins. With challenges 0
            // to 4 and 0 and 1 completed, the start index is 2; with all five completed, 5 is
            // clamped to 4.
            if(challenge.Completed)
                m_nIndex = challenge.Index + 1; //index starts from 0
            AddItem(challenge.Title, challenge);
        }
        m_nIndex = Mathf.Clamp(m_nIndex, 0, challenges.Count - 1);
        UserManager.NewGame = false;
        OverlayManager.GetInstance().SetVisible(true);
        base.Start();
    }
}
