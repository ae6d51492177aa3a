// Starts the game as the engine would and drives it from standard input, one line a step:
// an input action's name (pressed for one frame), "wait SECONDS", "click TEXT",
// "controller on"/"controller off", "pause"/"resume", "scene NAME" (the scene change that ends
// an engine scene). GAME_MOBILE=1 builds the phone build's GuiSystem. After each step it prints
// the scene and the shown texts ("> " marks the highlighted one). It ends on Application.Quit or
// end of input.
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string firstScene = args.Length > 0 ? args[0] : "Title";
            string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            if (!string.IsNullOrEmpty(dataDir)) Application.persistentDataPath = dataDir;
            GameWorld.Build(Environment.GetEnvironmentVariable("GAME_MOBILE") == "1");
            Game.instance.sceneManager.ChangeScene(firstScene, null, null);
            Settle();
            Print();

            string line;
            while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                Step(line);
                Settle();
                Print();
            }
            return 0;
        }

        static void Step(string line)
        {
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "wait":
                    Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    TMP_Text text = GameWorld.FindText(rest);
                    if (text == null) Console.WriteLine($"no text shown: {rest}");
                    else GameWorld.Click(text.gameObject);
                    break;
                case "controller":
                    Rewired.ReInput.controllers.joystickCount = rest == "on" ? 1 : 0;
                    Host.Frame();
                    break;
                case "pause":
                case "resume":
                    Host.SendApplicationPause(words[0] == "pause");
                    break;
                case "scene":
                    Game.instance.sceneManager.ChangeScene(rest, null, null);
                    break;
                default:
                    GameWorld.Press(line);
                    break;
            }
        }

        /// <summary>Lets scene loads and short animations finish before printing.</summary>
        static void Settle()
        {
            Host.Run(0.5f);
        }

        static void Print()
        {
            SceneStackManager.SceneEntry scene = Game.instance.sceneManager.currentScene;
            Console.WriteLine($"scene: {(scene != null ? scene.name : "")}");
            Color gold = GameWorld.Values.typography.goldTextColor;
            foreach (TMP_Text text in GameWorld.ShownTexts())
            {
                Console.WriteLine((text.color == gold ? "> " : "  ") + text.text.Replace("\n", " / "));
            }
            Console.Out.Flush();
        }
    }
}
