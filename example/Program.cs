/*
 * Runs the game from a console: Main marks the platform as Android, points persistentDataPath at a
 * Pendulum folder under local application data, builds the scene once, then reads lines until
 * input ends. It echoes each line and passes its command word and the rest to Run, which turns
 * them into Player calls or into Look's indented list of what shows on screen.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Pendulum.Example
{
    /// <summary>
    /// The start: sets the player up as a phone would, loads the scene and turns typed commands,
    /// one a line, into time passing, taps, swipes, contacts and the Back key.
    /// </summary>
    public static class Program
    {
        const string Help = "commands: wait SECONDS | tap NAME | swipe left | swipe right | hit NAME | back | look";

        public static void Main()
        {
            Application.platform = RuntimePlatform.Android;
            Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pendulum");
            GameObject root = Scene.Build();
            Console.WriteLine(Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                // Splitting into at most two pieces keeps a name with spaces whole: "tap my
                // button" gives "tap" and "my button".
                Run(root, line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        static void Run(GameObject root, string[] words)
        {
            // A blank line leaves no words, so command is null and nothing happens. A command
            // whose argument fails its check, such as "wait abc" or "swipe up", falls through to
            // the last branch and prints the help.
            string command = words.FirstOrDefault(), argument = words.Length > 1 ? words[1].Trim() : "";
            if (command == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                Player.Wait(seconds);
            else if (command == "tap")
            {
                if (!Player.Click(argument)) Console.WriteLine("no button " + argument + " to tap");
            }
            else if (command == "swipe" && (argument == "left" || argument == "right"))
                Player.Swipe(new Vector2(argument == "left" ? -400f : 400f, 0f));
            else if (command == "hit")
            {
                // GameObject.Find returns only active objects, so this reports a miss while
                // nothing active carries the name.
                GameObject ball = GameObject.Find("pendulumBall"), other = GameObject.Find(argument);
                if (ball == null || other == null) Console.WriteLine("no " + (ball == null ? "pendulumBall" : argument) + " to hit");
                else Player.Contact(ball, other);
            }
            else if (command == "back")
                Player.Key(KeyCode.Escape);
            else if (command == "look")
                Look(root.transform, 0);
            else if (command != null)
                Console.WriteLine(Help);
        }

        /// <summary>Writes each active object under the root that shows on screen, with its text.</summary>
        static void Look(Transform parent, int depth)
        {
            foreach (Transform child in Enumerable.Range(0, parent.childCount).Select(parent.GetChild))
            {
                GameObject node = child.gameObject;
                // The continue also skips the recursion, so nothing under an inactive object is
                // listed.
                if (!node.activeInHierarchy) continue;
                CanvasRenderer canvas = node.GetComponent<CanvasRenderer>();
                SpriteRenderer sprite = node.GetComponent<SpriteRenderer>();
                float alpha = canvas != null ? canvas.GetAlpha() : sprite != null ? sprite.color.a : 0f;
                string text = node.GetComponent<UnityEngine.UI.Text>()?.text ?? node.GetComponent<TextMesh>()?.text;
                // Because && binds tighter than ||, an object shows when its alpha is above zero,
                // or when it has text and no CanvasRenderer. A UI Text whose canvas alpha is 0
                // therefore stays hidden.
                bool shown = alpha > 0f || !string.IsNullOrEmpty(text) && canvas == null;
                if (shown) Console.WriteLine(new string(' ', depth * 2) + node.name + (string.IsNullOrEmpty(text) ? "" : ": " + text));
                // Hidden objects add no indent, so a shown child lines up under its nearest shown
                // ancestor.
                Look(child, shown ? depth + 1 : depth);
            }
        }
    }
}
