/*
 * A card of the achievement carousel: the achievement's name, description, reward and image, and
 * on its button the progress against the value, or TXT_COMPLETED once it is completed.
 */
using UnityEngine;

public class AchievementCarouselItem : CarouselItem
{
    public TextMesh Title;
    public TextMesh Description;
    public TextMesh RewardText;
    public TextMesh RewardCoinsText;
    public GameObject OfferIcon;

    private const int DESCRIPTION_LENGTH_THRESHOLD = 32;

    public override void Init(object data)
    {
        base.Init(data);
        AchievementData achievement = data as AchievementData;
        Title.text = achievement.Name;
        Description.text = SplitLine(achievement.Description, DESCRIPTION_LENGTH_THRESHOLD);
        RewardText.text = "TXT_REWARD".L();
        RewardCoinsText.text = "" + achievement.Reward;
        Text.text = achievement.Completed ? "TXT_COMPLETED".L() : achievement.Progress + " / " + achievement.Value;

        if (achievement.Sprite != null)
        {
            OfferIcon.GetComponent<SpriteRenderer>().sprite = achievement.Sprite;
        }

        Title.color = Description.color = RewardText.color = RewardCoinsText.color
            = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
        Background.GetComponent<SpriteRenderer>().color = ConstantManager.BK_COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
    }
}
