/*
 * Fills one challenge card from a Challenge object: button caption, title, level number,
 * description, reward, completed ribbon, and a locked look for challenges not yet unlocked.
 * Colours are applied in layers: first per lock state, then a theme colour read from the LASTCOLOR
 * preference, then the half-transparent locked tint again, so the last layer decides what shows.
 * Selecting a card starts the challenge only when it is unlocked.
 */
using UnityEngine;

public class ChallengeCarouselItem : CarouselItem
{
    public TextMesh Title;
    public TextMesh Index;
    public TextMesh Description;
    public TextMesh RibbonText;
    public TextMesh RewardText;
    public TextMesh RewardCoinsText;
    public TextMesh UnlockText;
    public TextMesh TextShadow;
    public TextMesh UnlockTextShadow;
    public GameObject AttributesParent;
    public GameObject OfferIcon;
    public GameObject LockIcon;
    public GameObject LockRibbon1;
    public GameObject LockRibbon2;
    public GameObject ButtonCoins;
    public GameObject RewardCoinIcon;
    public GameObject Ribbon;

    private static bool s_bOldDevice;

    private Challenge m_challengeData;
    private bool m_bDescriptionSelect = true;
    private float m_fAlpha = 1f;
    private static int s_nPauseDuration = 100;
    private int m_nCounter = s_nPauseDuration;
    
    public override void Init(object data)
    {
        base.Init(data);
        Challenge challenge = data as Challenge;
        // The caption key depends on state: locked shows LOCKED, unlocked and completed shows
        // REPLAY, otherwise PLAY.
        Text.text = (challenge.Unlocked ? (challenge.Completed ? "REPLAY" : "PLAY") : "LOCKED").L();
        Title.text = challenge.Title.L();
        // Index 0 shows no number.
        Index.text = challenge.Index == 0 ? string.Empty : challenge.Index.ToString();
        Description.text = challenge.Description.L();
        RibbonText.text = string.Empty;
        // Completed challenges advertise CompletedReward instead of Reward.
        RewardCoinsText.text = "" + (challenge.Completed ? challenge.CompletedReward : challenge.Reward);
        RewardText.text = "TXT_REWARD".L();
        Ribbon.GetComponent<SpriteRenderer>().enabled = false;

        if (!challenge.Unlocked)
        {
            Text.gameObject.SetActive(false);
            // Points at the previous level, so index 3 reads COMPLETE, then LEVEL 2 FIRST on a
            // second line.
            UnlockText.text = "COMPLETE\nLEVEL "+(challenge.Index - 1)+" FIRST";
            OfferIcon.GetComponent<SpriteRenderer>().color = Title.color = new Color(1f, 1f, 1f, 0.5f);
            UnlockText.color = UnlockText.color = Title.color = OfferIcon.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
            LockRibbon2.GetComponent<SpriteRenderer>().color = LockRibbon1.GetComponent<SpriteRenderer>().color
                = Ribbon.GetComponent<SpriteRenderer>().color = ConstantManager.COLORS[0];
        }
        else
        {
            LockIcon.SetActive(false);
            if (challenge.Completed)
            {
                Ribbon.GetComponent<SpriteRenderer>().enabled = true;
                RibbonText.text = "TXT_COMPLETED".L();
            }
            UnlockText.gameObject.SetActive(false);
            RewardText.gameObject.SetActive(true);
            RewardCoinsText.gameObject.SetActive(true);
        }

        if (challenge.Image != null)
        {
            OfferIcon.GetComponent<SpriteRenderer>().sprite = challenge.Image.ToSprite();
            // DefaultColor indexes ConstantManager.COLORS, and values outside the array fall back
            // to white; for a locked card this colour is overwritten again further down.
            OfferIcon.GetComponent<SpriteRenderer>().color = 
                (challenge.DefaultColor > ConstantManager.COLORS.Length - 1 || challenge.DefaultColor < 0) ? 
                Color.white : ConstantManager.COLORS[challenge.DefaultColor];
        }

        m_challengeData = m_objData as Challenge;
        // Overwrites every text colour set above with the theme colour, including the locked tint
        // on the title and unlock text.
        Title.color = UnlockText.color = RewardCoinsText.color = RewardText.color = RibbonText.color 
            = Description.color = Index.color = Title.color
            = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        // Must follow the theme assignment, otherwise a locked card would lose its faded look.
        if (!challenge.Unlocked)
        {
            Title.color = UnlockText.color = OfferIcon.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
        }
        Background.GetComponent<SpriteRenderer>().color = ConstantManager.BK_COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
    }    

    public override void Update()
    {
        base.Update();
    }

    public override void Select()
    {
        base.Select();

        // Locked cards still run base.Select but start nothing.
        if (m_challengeData.Unlocked)
        {
            m_challengeData.Play();
        }
    }
}
