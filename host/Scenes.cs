// The game's scenes, built in code: each builder creates the objects the scene would hold and
// sets their fields.
using System;
using System.Reflection;
using UnityEngine;
using StandIn;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each name must match a private, static, parameterless void method of this class. Names
        /// with no such method are skipped by Register.
        /// </summary>
        private static readonly string[] NAMES =
        {
            "MainScreen", "InfiniteLevel", "EndGameScreen", "SettingsScreen", "LeaderboardScreen",
            "ChallengeCarousel", "CoinCarousel", "AchievementCarousel", "AllTextsScreen", "QuitScreen"
        };

        // Each scene is built by the method of this class named after it.
        public static void Register()
        {
            foreach (string name in NAMES)
            {
                MethodInfo builder = typeof(Scenes).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
                if (builder != null)
                    Engine.AddScene(name, (Action)builder.CreateDelegate(typeof(Action)));
            }
        }

        private static void MainScreen()
        {
            Build.Camera();
            // The MainScreen object is not filled; only its Logo is set before activation.
            MainScreen screen = Build.Object<MainScreen>("MainScreen");
            screen.Logo = Build.Object("Logo", screen.transform, typeof(SpriteRenderer), typeof(PoopyLogo));
            screen.gameObject.SetActive(true);
        }

        private static void EndGameScreen()
        {
            Build.Camera();
            EndGameScreen screen = Build.Fill(Build.Object<EndGameScreen>("EndGameScreen"));
            // These positions can be set only after Fill, which created the TauntText and
            // ScoreText objects that were null before.
            screen.TauntText.transform.position = new Vector3(0.5f, 0.72f, 0f);
            screen.ScoreText.transform.position = new Vector3(0.5f, 0.55f, 0f);
            screen.gameObject.SetActive(true);
        }

        private static void SettingsScreen()
        {
            Build.Camera();
            Build.Object<SettingsScreen>("SettingsScreen").gameObject.SetActive(true);
        }

        private static void QuitScreen()
        {
            // Unlike the other screens, this one gets no camera.
            Build.Object<QuitScreen>("QuitScreen").gameObject.SetActive(true);
        }

        private static void AllTextsScreen()
        {
            Build.Camera();
            Build.Fill(Build.Object<AllTextsScreen>("AllTextsScreen")).gameObject.SetActive(true);
        }

        // The drum turns about the x axis through the origin; rows spawn behind it, pass over the
        // top and reach the ball, which stands 120 degrees round from the spawn point.
        private static void InfiniteLevel()
        {
            Build.Camera(new Vector3(0f, 9f, -20f));
            Build.Object<MainLogic>("MainLogic").gameObject.SetActive(true);

            RotatingBackground background = Build.Fill(Build.Object<RotatingBackground>("RotatingBackground"));
            // The renderer is added while the object is still inactive, before activation.
            background.gameObject.AddComponent<MeshRenderer>();
            background.gameObject.SetActive(true);

            LevelGenerator generator = Build.Object<LevelGenerator>("LevelGenerator");
            generator.CoinTemplate = Element("Coin", LevelElement.ElementType.Coin);
            generator.ObstacleTemplate = Element("Obstacle", LevelElement.ElementType.Obstacle);
            generator.TextTemplate = Element("Text", LevelElement.ElementType.Text);
            generator.gameObject.SetActive(true);

            LightManager lights = Build.Object<LightManager>("LightManager");
            // The light manager is given a single light.
            lights.Lights = new Light[] { Build.Object<Light>("Light", lights.transform) };
            lights.gameObject.SetActive(true);

            Poopy poopy = Build.Object<Poopy>("Poopy");
            // Rotating SpawnOffset by -120 degrees about the x axis through the origin places the
            // ball on the drum at that angle from the spawn point.
            poopy.transform.position = Quaternion.AngleAxis(-120f, Vector3.right) * RotatingBackground.SpawnOffset;
            poopy.gameObject.AddComponent<BoxCollider>();
            // Message is set by hand to a TextMesh object. Fill skips fields that are already set,
            // so otherwise it would have made a SpriteRenderer child.
            poopy.Message = Build.Object("Message", poopy.transform, typeof(TextMesh), typeof(MeshRenderer));
            Build.Fill(poopy).gameObject.SetActive(true);
        }

        private static LevelElement Element(string name, LevelElement.ElementType type)
        {
            LevelElement element = Build.Object<LevelElement>(name);
            element.Type = type;
            element.gameObject.AddComponent<MeshRenderer>();
            element.gameObject.AddComponent<BoxCollider>();
            // Only text elements get a TextMesh; every template has a MeshRenderer and a
            // BoxCollider.
            if (type == LevelElement.ElementType.Text)
                element.gameObject.AddComponent<TextMesh>();
            Engine.MakePrefab(element.gameObject);
            return element;
        }
    }
}
