// Does Unity's part: builds the managers and scenes, runs the frames, turns typed commands into
// input and prints what the game draws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using StandIn;

namespace Host
{
    public static class Program
    {
        public static int Main()
        {
            // GAME_DEBUG is a comma-separated list, and each non-blank, trimmed entry is switched
            // on; for example "a, b" sets "a" and "b". When the variable is unset, the empty
            // string yields no flags.
            foreach (string flag in (Environment.GetEnvironmentVariable("GAME_DEBUG") ?? string.Empty).Split(','))
            {
                if (flag.Trim().Length > 0)
                    DebugManager.Set(flag.Trim(), true);
            }
            // Scenes are registered before Boot.Start, whose last step loads the intro scene.
            Scenes.Register();
            Boot.Start();

            string line;
            // Each input line is one command, and the loop ends at end of input or once the engine
            // reports a quit request.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                Run(line);
            return 0;
        }

        public static void Run(string line)
        {
            // The line is split only at the first space, so the argument keeps its inner spaces:
            // "tap 10 20" gives "tap" and "10 20".
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "wait":
                    // int.Parse throws when the frame count is missing or not a number.
                    Engine.Step(int.Parse(argument));
                    break;
                case "tap":
                    // Tap expects two numbers separated by a single space, parsed with the
                    // invariant culture so "12.5" reads the same in any locale.
                    string[] xy = argument.Split(' ');
                    Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                    break;
                case "press":
                    Press(argument);
                    break;
                case "swipe":
                    Swipe(argument);
                    break;
                case "key":
                    KeyCode key;
                    // The key must be named as in the KeyCode enum; after the key goes down, one
                    // frame is stepped so the game can read it.
                    if (Enum.TryParse(argument, out key))
                    {
                        Engine.KeyDown(key);
                        Engine.Step(1);
                    }
                    else
                        Engine.Output("key: no key " + argument + " (the game reads Escape, Return, Y and N)");
                    break;
                case "load":
                    ScreenManager.GetInstance().Go(argument);
                    Engine.Step(1);
                    break;
                case "show":
                    Show();
                    break;
                case "push":
                    PushService.Deliver(argument);
                    Engine.Step(1);
                    break;
                case "":
                    break;
                default:
                    Engine.Output("unknown command: " + line);
                    break;
            }
        }

        /// <summary>
        /// The mouse goes down in one frame and up in the next, so the game sees the press and the
        /// release on separate frames.
        /// </summary>
        private static void Tap(float x, float y)
        {
            Engine.MouseDown(x, y);
            Engine.Step(1);
            Engine.MouseUp(x, y);
            Engine.Step(1);
        }

        // Taps the centre of what the last frame drew with that text (or, when nothing shows it, with
        // the text of that localization key): an IMGUI button (first) or label, an image-only button
        // with that style name, or the TextMesh nearest the centre.
        private static void Press(string text)
        {
            // The argument is run through L() only when no drawn text and no visible TextMesh
            // matches it as typed. A visible label is therefore pressed literally, while a
            // localization key is translated first.
            if (!Engine.Drawn.Any(draw => (draw.Text ?? string.Empty).Trim() == text) && !TextMeshes().Any(mesh => mesh.text.Trim() == text))
                text = text.L();
            // Textures and fully transparent draws are never candidates, and an image-only button
            // matches by its style name. OrderBy is stable, so the first matching button wins,
            // then the first label, each in draw order.
            GuiDraw drawn = Engine.Drawn.Where(draw => draw.Kind != "texture" && draw.Color.a > 0f
                    && ((draw.Text ?? string.Empty).Trim() == text || (draw.Kind == "button" && string.IsNullOrEmpty(draw.Text) && draw.Style == text)))
                .OrderBy(draw => draw.Kind == "button" ? 0 : 1).FirstOrDefault();
            if (drawn != null)
            {
                Tap(drawn.Rect.center.x, drawn.Rect.center.y);
                return;
            }

            // As a fallback, matching TextMeshes are projected to GUI coordinates, and the one
            // closest to the screen centre is tapped.
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2[] positions = TextMeshes().Where(mesh => mesh.text.Trim() == text)
                .Select(mesh => Engine.WorldToGui(mesh.transform.position))
                .OrderBy(position => (position - centre).sqrMagnitude).ToArray();
            if (positions.Length == 0)
            {
                Engine.Output("press: nothing drawn with the text \"" + text + "\"");
                return;
            }
            Tap(positions[0].x, positions[0].y);
        }

        private static void Swipe(string direction)
        {
            // Any direction other than left, right or up swipes down.
            Vector2 step = direction == "left" ? new Vector2(-60f, 0f) : direction == "right" ? new Vector2(60f, 0f)
                         : direction == "up" ? new Vector2(0f, 60f) : new Vector2(0f, -60f);
            // The swipe starts 1.5 steps before the centre and ends 1.5 steps past it. For "left"
            // on an 800-wide screen, x starts at 490 and moves to 430, 370 and 310.
            Vector2 position = new Vector2(Screen.width / 2f, Screen.height / 2f) - step * 1.5f;
            for (int i = 0; i < 3; i++)
            {
                position += step;
                // The first touch is Began, and the next two are Moved, each carrying the 60-unit
                // delta; Ended follows with a zero delta.
                Engine.Touch(position.x, position.y, step.x, step.y, i == 0 ? TouchPhase.Began : TouchPhase.Moved);
                Engine.Step(1);
            }
            Engine.Touch(position.x, position.y, 0f, 0f, TouchPhase.Ended);
            Engine.Step(1);
        }

        private static IEnumerable<TextMesh> TextMeshes()
        {
            // Only active objects count, with non-empty text and a renderer that is either absent
            // or enabled.
            return Engine.LiveObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<TextMesh>())
                .Where(mesh => mesh != null && !string.IsNullOrEmpty(mesh.text)
                               && (mesh.renderer == null || mesh.renderer.enabled));
        }

        public static void Show()
        {
            Engine.Output("show: " + Application.loadedLevelName);
            foreach (GuiDraw draw in Engine.Drawn)
            {
                // Fully transparent draws are left out, the same ones Press ignores.
                if (draw.Color.a <= 0f)
                    continue;
                // Newlines are escaped, so each draw stays on one output line.
                Engine.Output(string.Format(CultureInfo.InvariantCulture, "  {0} \"{1}\" at {2:0},{3:0} size {4:0}x{5:0}{6}{7}",
                    draw.Kind, (draw.Text ?? string.Empty).Replace("\n", "\\n").Replace("\r", string.Empty),
                    draw.Rect.x, draw.Rect.y, draw.Rect.width, draw.Rect.height,
                    draw.Image != null ? " image " + draw.Image : string.Empty, !string.IsNullOrEmpty(draw.Style) ? " style " + draw.Style : string.Empty));
            }
            foreach (TextMesh mesh in TextMeshes())
            {
                Vector2 position = Engine.WorldToGui(mesh.transform.position);
                Engine.Output(string.Format(CultureInfo.InvariantCulture, "  text \"{0}\" at {1:0},{2:0}", mesh.text.Replace("\n", "\\n"), position.x, position.y));
            }
            foreach (GameObject go in Engine.LiveObjects())
            {
                // Renderers on TextMesh objects are skipped, because those objects were already
                // listed as text.
                Renderer renderer = go.activeInHierarchy && go.GetComponent<TextMesh>() == null ? go.GetComponent<Renderer>() : null;
                if (renderer != null && renderer.enabled)
                {
                    Vector2 position = Engine.WorldToGui(go.transform.position);
                    Engine.Output(string.Format(CultureInfo.InvariantCulture, "  {0} \"{1}\" at {2:0},{3:0}",
                        renderer is SpriteRenderer ? "sprite" : "mesh", go.name, position.x, position.y));
                }
                GUIText text = go.activeInHierarchy ? go.GetComponent<GUIText>() : null;
                // GUIText positions are viewport units measured from the bottom left. Here x*width
                // and (1-y)*height turn them into top-left GUI pixels: y 0.74 on a 600-high screen
                // gives 156.
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                    Engine.Output(string.Format(CultureInfo.InvariantCulture, "  guitext \"{0}\" at {1:0},{2:0}", text.text.Replace("\n", "\\n"),
                        go.transform.position.x * Screen.width, (1f - go.transform.position.y) * Screen.height));
            }
        }
    }
}
