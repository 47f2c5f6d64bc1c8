// The engine player's part: registers the scenes, feeds typed input lines as frames and prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Runner
    {
        public const float FrameTime = 1 / 60f;
        static Vector3 _mouse = new Vector3(640, 360, 0);

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "show") Console.Write(Show());
                else Run(line);
            }
        }

        /// <summary>Registers the scenes, points the data path at the assets, seeds Random and loads the scene.</summary>
        public static void Start(int scene, string dataPath = null)
        {
            Host.Reset();
            _mouse = new Vector3(640, 360, 0);
            Scenes.Register();
            Application.dataPath = dataPath ?? FindAssets();
            UnityEngine.Random.InitState(1);
            Host.LoadScene(scene);
        }

        static string FindAssets()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "example", "Assets")))
                        return Path.Combine(dir.FullName, "example", "Assets");
            return "Assets";
        }

        /// <summary>
        /// One input line: the keys held during the next frame, the mouse as x,y in screen pixels (it stays
        /// until another is given), and *N at the end to hold it for N frames.
        /// </summary>
        public static void Run(string line)
        {
            var keys = new List<KeyCode>();
            int frames = 1;
            foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (word.StartsWith("*")) frames = int.Parse(word.Substring(1));
                else if (word.Contains(','))
                {
                    var xy = word.Split(',');
                    _mouse = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
                }
                else keys.Add(Enum.Parse<KeyCode>(word, true));
            }
            for (int i = 0; i < frames && !Host.QuitRequested; i++) Host.Frame(keys, _mouse, FrameTime);
        }

        /// <summary>A line for each thing drawn, in drawing order: sprites in the camera's view, then the UI, then what plays.</summary>
        public static string Show()
        {
            var text = new StringBuilder();
            var camera = Camera.main;
            var renderers = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()
                .Where(r => r.enabled && r.gameObject.activeInHierarchy && r.sprite != null).OrderBy(r => r.sortingOrder);
            foreach (var r in renderers)
            {
                var p = camera == null ? Vector3.zero : camera.WorldToScreenPoint(r.transform.position);
                if (camera == null || p.x < 0 || p.y < 0 || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height) continue;
                text.Append($"{r.sprite.name} at {(Vector2)r.transform.position} screen ({p.x:0}, {p.y:0})");
                text.AppendLine(Tint(r.color) + (r.flipX ? " flipX" : ""));
            }
            foreach (var g in EventSystem.Graphics())
            {
                var p = g.transform.position;
                if (g is Image image && image.sprite != null)
                    text.AppendLine($"[{image.sprite.name}] at ({p.x:0}, {p.y:0})" + (image.fillAmount < 1 ? $" fill {image.fillAmount:0.00}" : "") + Tint(image.color));
                else if (g is Text t && !string.IsNullOrEmpty(t.text))
                    text.AppendLine($"\"{t.text.Replace("\n", " / ")}\" at ({p.x:0}, {p.y:0})" + Tint(t.color));
            }
            foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
                text.AppendLine($"plays {source.clip.name}");
            return text.ToString();
        }

        /// <summary>The colour after a space, or nothing when white.</summary>
        static string Tint(Color c) => c.Equals(Color.white) ? "" : c.Equals(Color.red) ? " red" : c.Equals(Color.green) ? " green" : " " + c;
    }
}
