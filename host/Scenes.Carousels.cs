// The carousel scenes: a carousel screen with a card template (a prefab) that AddItem copies.
using UnityEngine;
using StandIn;

namespace Host
{
    public static partial class Scenes
    {
        private static void CoinCarousel()
        {
            CoinCarouselItem item = Card<CoinCarouselItem>();
            item.ButtonCoins.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/coin");
            Carousel<CoinCarousel>(item);
        }

        private static void Carousel<T>(CarouselItem template) where T : BaseCarousel
        {
            Build.Camera();
            T carousel = Build.Fill(Build.Object<T>(typeof(T).Name));
            carousel.ItemTemplate = template;
            carousel.gameObject.SetActive(true);
        }

        // A card: its Button (a sprite with a BoxCollider2D that the press ray hits) with the Text on
        // it, below the card's centre; its title above; every other field filled. A prefab.
        private static T Card<T>() where T : CarouselItem
        {
            T item = Build.Object<T>(typeof(T).Name);
            item.Button = Build.Object("Button", item.transform, typeof(SpriteRenderer), typeof(BoxCollider2D));
            item.Button.transform.localPosition = new Vector3(0f, -2.5f, 0f);
            item.Button.GetComponent<BoxCollider2D>().size = new Vector2(2.5f, 0.8f);
            item.Text = Build.Object("Text", item.Button.transform, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
            Build.Fill(item);

            TextMesh title = (TextMesh)typeof(T).GetField("Title").GetValue(item);
            title.transform.localPosition = new Vector3(0f, 2.5f, 0f);
            Engine.MakePrefab(item.gameObject);
            return item;
        }
    }
}
