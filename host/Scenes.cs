// The game's scenes, built in code: each builder creates the objects the scene would hold and
// sets their fields.
using UnityEngine;
using StandIn;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            Engine.AddScene("MainScreen", MainScreen);
        }

        private static void MainScreen()
        {
            Build.Camera();
            MainScreen screen = Build.Object<MainScreen>("MainScreen");
            screen.Logo = Build.Object("Logo", screen.transform, typeof(SpriteRenderer), typeof(PoopyLogo));
            screen.gameObject.SetActive(true);
        }
    }
}
