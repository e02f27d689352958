/*
 * Gives each test a fresh setup in its constructor: an Android platform, its own empty data
 * folder, no running tweens, a call to Player.Reset, and a console redirected into output. Dispose
 * then puts the original writer back. Tests read output to check lines the code prints. Boot,
 * StartRound and EndRound chain into one another, so a test can start from the home screen, from a
 * live round, or from the game over screen. Parallel runs are turned off because the console,
 * Application and PlayerPrefs state are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using NORDETRO.Utils;
using Pendulum.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pendulum.Tests
{
    /// <summary>
    /// Starts each test on a fresh engine and PlayerPrefs, with what the game writes captured,
    /// and plays the game through the start's own scene.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        protected GameObject root;

        protected GameTest()
        {
            Application.platform = RuntimePlatform.Android;
            // A new Guid folder per test keeps files saved by one test, such as PlayerPrefs.json,
            // from being read by the next.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pendulum-tests", Guid.NewGuid().ToString("N"));
            DG.Tweening.DOTween.KillAll();
            Player.Reset();
            // Redirected after the resets, so output holds only what the test itself causes.
            Console.SetOut(output);
        }

        /// <summary>
        /// Restores the writer saved at construction, so xUnit and later tests print to the real
        /// console again.
        /// </summary>
        public void Dispose() => Console.SetOut(console);

        /// <summary>
        /// Read from root, so it only works after Boot has built the scene.
        /// </summary>
        protected GameManager gameManager => root.GetComponent<GameManager>();

        protected GameObject ball => GameObject.Find("pendulumBall");

        protected void Boot()
        {
            root = Scene.Build();
            Player.Wait(4.5f);
        }

        protected void StartRound()
        {
            Boot();
            Player.Click("homePlayButton");
            Player.Wait(1f);
        }

        /// <summary>The ball hits the bottom spikes and the game over screen settles.</summary>
        protected void EndRound()
        {
            Player.Contact(ball, GameObject.Find("spikeWallBottom"));
            Player.Wait(3f);
        }

        protected void HitPaddle(string prefix = "paddleWall_")
        {
            Transform walls = GameObject.Find("wallContainer").transform;
            // Takes the first child of wallContainer, in child order, whose name starts with
            // prefix. First throws when none matches, which fails the test.
            Player.Contact(ball, Enumerable.Range(0, walls.childCount).Select(i => walls.GetChild(i).gameObject).First(w => w.name.StartsWith(prefix)));
        }

        protected static GameObject Find(string name) => GameObjectManager.GetObjectByName(name);

        protected static string Text(string name) => Find(name).GetComponent<Text>().text;

        protected bool Current(GameManager.GameScreenType type) => gameManager.CheckCurrentScreen(type);
    }
}
