// The leaderboard scene: the screen, its spinner shown while the scores load, the Leaderboard
// parent with the column titles, and the row template (a prefab) the screen copies for each row.
// GUIText and GUITexture positions are viewport positions (0..1 from the bottom left).
using UnityEngine;
using StandIn;

namespace Host
{
    public static partial class Scenes
    {
        private static void LeaderboardScreen()
        {
            Build.Camera();
            LeaderboardScreen screen = Build.Object<LeaderboardScreen>("LeaderboardScreen");
            screen.RowTemplate = LeaderboardRow();

            SpinningLoad spinner = Build.Fill(Build.Object<SpinningLoad>("SpinningLoad", screen.transform));
            spinner.Title.transform.localPosition = new Vector3(0.5f, 0.6f, 0f);
            spinner.Text.transform.localPosition = new Vector3(0.5f, 0.4f, 0f);
            screen.SpinningLoad = spinner.gameObject;

            screen.Leaderboard = Build.Object("Leaderboard", screen.transform);
            screen.NameText = LeaderboardText("NameText", screen.Leaderboard.transform, 0.1f, 0.74f);
            screen.NameText.text = "Name";
            screen.ScoreText = LeaderboardText("ScoreText", screen.Leaderboard.transform, 0.9f, 0.74f);

            Build.Fill(screen).gameObject.SetActive(true);
        }

        // A row: a bar (GUITexture), its number and name on the left, its score on the right.
        private static GameObject LeaderboardRow()
        {
            RowElement row = Build.Object("RowTemplate", null, typeof(GUITexture), typeof(RowElement)).GetComponent<RowElement>();
            row.guiTexture.texture = Build.Blank("row");
            row.NumberText = LeaderboardText("NumberText", row.transform, -0.47f, 0f);
            row.NameText = LeaderboardText("NameText", row.transform, -0.35f, 0f);
            row.ScoreText = LeaderboardText("ScoreText", row.transform, 0.47f, 0f);
            Engine.MakePrefab(row.gameObject);
            return row.gameObject;
        }

        private static GUIText LeaderboardText(string name, Transform parent, float x, float y)
        {
            GUIText text = Build.Object<GUIText>(name, parent);
            text.transform.localPosition = new Vector3(x, y, 0f);
            text.fontSize = 30;
            return text;
        }
    }
}
