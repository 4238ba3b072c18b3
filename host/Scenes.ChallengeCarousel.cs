// The challenge carousel scene: the carousel screen with a challenge card template whose texts
// stand apart (title on top, then the index, description, ribbon, reward and lock text).
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void ChallengeCarousel()
        {
            ChallengeCarouselItem item = Card<ChallengeCarouselItem>();
            item.Index.transform.localPosition = new Vector3(0f, 1.8f, 0f);
            item.Description.transform.localPosition = new Vector3(0f, 1f, 0f);
            item.RibbonText.transform.localPosition = new Vector3(0f, 0.3f, 0f);
            item.RewardText.transform.localPosition = new Vector3(-0.6f, -0.5f, 0f);
            item.RewardCoinsText.transform.localPosition = new Vector3(0.6f, -0.5f, 0f);
            item.UnlockText.transform.localPosition = new Vector3(0f, -1.5f, 0f);
            Carousel<ChallengeCarousel>(item);
        }
    }
}
