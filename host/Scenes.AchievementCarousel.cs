// The achievement carousel scene: the carousel screen with an achievement card template, its
// description above the middle and its reward below.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void AchievementCarousel()
        {
            AchievementCarouselItem item = Card<AchievementCarouselItem>();
            item.Description.transform.localPosition = new Vector3(0f, 1f, 0f);
            item.RewardText.transform.localPosition = new Vector3(-0.8f, -1f, 0f);
            item.RewardCoinsText.transform.localPosition = new Vector3(0.8f, -1f, 0f);
            Carousel<AchievementCarousel>(item);
        }
    }
}
