/*
 * Builds the game's objects in code in place of a loaded scene. It registers prefabs with Player
 * under resource paths and creates the sound manager, two cameras and a Facebook object at the top
 * level. A "gameManager" root holds the manager and screen scripts with their inspector values,
 * with the named UI, wall and pendulum objects beneath it. The root stays inactive while all of
 * this is added and is switched on last, so in Unity its scripts wake only once every object they
 * look up exists. A second call to Build makes a second set of objects with the same names.
 */
using System.Collections.Generic;
using NORDETRO.Utils;
using Pendulum.Objects;
using Pendulum.Screens;
using Pendulum.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pendulum.Example
{
    /// <summary>
    /// Builds the game's scene as Unity would load it: the objects the scripts look up by name,
    /// with their inspector values, under an inactive root that is activated once whole. Art is
    /// a blank placeholder.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Each call makes a new 4×4 texture and a sprite covering all of it with its pivot at the
        /// centre; the name is the only thing that tells the placeholders apart.
        /// </summary>
        static Sprite Blank(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(.5f, .5f));
            sprite.name = name;
            return sprite;
        }

        static GameObject Node(string name, Transform parent, float x = 0f, float y = 0f)
        {
            GameObject node = new GameObject(name);
            // The object is parented before its position is set, so x and y are offsets from the
            // parent, and z is always 0.
            node.transform.SetParent(parent, false);
            node.transform.localPosition = new Vector3(x, y, 0f);
            return node;
        }

        /// <summary>A UI element: a CanvasRenderer, with a Text when it shows one and a Button when it is tapped.</summary>
        static GameObject Ui(string name, Transform parent, string text = null, bool button = false)
        {
            // A UI node gets exactly one of Text or Image. Only null means no text, so an empty
            // string, as for gamePlayTutorialSwipeText, still gets a Text with nothing in it.
            GameObject node = Node(name, parent);
            node.AddComponent<CanvasRenderer>();
            if (text != null) node.AddComponent<Text>().text = text;
            else node.AddComponent<Image>().sprite = Blank(name);
            if (button) node.AddComponent<Button>();
            return node;
        }

        static GameObject Prefab(string path)
        {
            // The object is named after the last path segment: "Prefabs/SpikeWallPrefab" gives
            // "SpikeWallPrefab". A path with no '/' gives LastIndexOf -1, so Substring starts at 0
            // and keeps the whole path.
            GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            // The prefab is registered under its full path and is never parented under the root.
            Player.RegisterResource(path, prefab);
            return prefab;
        }

        static void RegisterPrefabs()
        {
            GameObject spikeWall = Prefab("Prefabs/SpikeWallPrefab");
            spikeWall.AddComponent<SpriteRenderer>();
            SpikeWallGenerator generator = spikeWall.AddComponent<SpikeWallGenerator>();
            generator.initialOffsetX = .8f;
            generator.spikeOffsetX = .8f;
            generator.spikeCountInOneDirection = 3;
            generator.spikeOnMiddle = true;

            Prefab("Prefabs/SpikePrefab").AddComponent<PolygonCollider2D>();

            GameObject paddleWall = Prefab("Prefabs/PaddleWallPrefab");
            paddleWall.AddComponent<SpriteRenderer>();
            paddleWall.AddComponent<PolygonCollider2D>();
            paddleWall.AddComponent<PaddleWall>();

            Prefab("Prefabs/RewardedCrystal").AddComponent<SpriteRenderer>();
        }

        /// <summary>Builds and activates the scene; returns the root, "gameManager".</summary>
        public static GameObject Build()
        {
            // The prefabs are registered first, so they are in place before the root is activated
            // at the end.
            RegisterPrefabs();

            GameObject soundObject = new GameObject("soundManager");
            SoundManager soundManager = soundObject.AddComponent<SoundManager>();
            // 44100 samples at 44100 Hz with two channels makes one second of stereo silence; each
            // effect below is one second of mono.
            soundManager.gameMusic = AudioClip.Create("gameMusic", 44100, 2, 44100, false);
            soundManager.soundEffects = new List<AudioClip>();
            foreach (string clip in new[] { "paddleHit", "comboSound", "spikeHit", "collectRewardedCrystal" })
                soundManager.soundEffects.Add(AudioClip.Create(clip, 44100, 1, 44100, false));

            // The MainCamera tag is what Unity's Camera.main looks for.
            GameObject mainCamera = new GameObject("mainCamera") { tag = "MainCamera" };
            // Half the screen height in hundreds of pixels: a 1920-pixel screen gives 9.6, so the
            // view is 19.2 units tall and each world unit spans 100 pixels.
            mainCamera.AddComponent<Camera>().orthographicSize = Screen.height / 2f / 100f;

            GameObject screenshotCamera = new GameObject("screenshotCamera");
            screenshotCamera.AddComponent<Camera>();
            screenshotCamera.AddComponent<ScreenShotCamera>();

            new GameObject("facebook").AddComponent<FacebookIntegration>();

            GameObject root = new GameObject("gameManager");
            root.SetActive(false);
            Transform rootTransform = root.transform;

            root.AddComponent<SwipeManager>();
            GameManager gameManager = root.AddComponent<GameManager>();
            gameManager.screenNamespace = "Pendulum.Screens.";
            gameManager.initialScreen = GameManager.GameScreenType.HomeScreen;

            ColorManager colorManager = root.AddComponent<ColorManager>();
            colorManager.backgroundColor = new Color(.85f, .8f, .7f);
            colorManager.primaryColor = new Color(.3f, .25f, .25f);
            colorManager.backgroundColors = new[] { new Color(.7f, .8f, .85f), new Color(.75f, .85f, .7f), new Color(.85f, .7f, .75f) };
            // Each material is a separate instance. The line, sprite and trail renderers on the
            // pendulum are given these same objects as sharedMaterial further down, so they all
            // use whatever ColorManager later does to them.
            colorManager.backgroundColorMaterial = new Material();
            colorManager.primaryColorSpriteMaterial = new Material();
            colorManager.primaryColorAlphaSpriteMaterial = new Material();
            colorManager.lineMaterial = new Material();
            colorManager.particleMaterial = new Material();
            colorManager.trailMaterial = new Material();

            SkinScreen skinScreen = root.AddComponent<SkinScreen>();
            // The six sprites are named skin_1 to skin_6.
            skinScreen.playerSkins = new Sprite[6];
            for (int i = 0; i < skinScreen.playerSkins.Length; i++) skinScreen.playerSkins[i] = Blank("skin_" + (i + 1));
            // Six prices for six skins, in the same order as the sprites.
            skinScreen.playerSkinsUnlockPrices = new[] { 0, 25, 50, 75, 100, 150 };
            skinScreen.lockedSkinSprite = Blank("lockedSkin");

            SettingsScreen settingsScreen = root.AddComponent<SettingsScreen>();
            settingsScreen.soundMuteSprite = Blank("soundMute");
            settingsScreen.soundUnMuteSprite = Blank("soundUnMute");
            settingsScreen.musicMuteSprite = Blank("musicMute");
            settingsScreen.musicUnMuteSprite = Blank("musicUnMute");

            GamePlayScreen gamePlayScreen = root.AddComponent<GamePlayScreen>();
            gamePlayScreen.changeColorScoreInterval = 10;
            gamePlayScreen.comboTimeoutDuration = 3f;
            gamePlayScreen.sameWallChanceInPercent = .2f;
            gamePlayScreen.sameWallMinScore = 5;
            gamePlayScreen.sameWallCooldownCount = 3;
            gamePlayScreen.rewardedWallChanceInPercent = .3f;
            gamePlayScreen.rewardedWallMinScore = 2;
            gamePlayScreen.rewardedWallCooldownCount = 4;
            gamePlayScreen.initialSpikeDuration = 4f;
            gamePlayScreen.minSpikeDuration = 2f;

            root.AddComponent<GameOverScreen>();
            HomeScreen homeScreen = root.AddComponent<HomeScreen>();
            // The listener is attached before activation, so it is in place before any script on
            // the root wakes.
            gameManager.onGameManagerInit = new UnityEvent();
            gameManager.onGameManagerInit.AddListener(homeScreen.OnGameInit);
            // Every component on the root that derives from BaseScreen starts disabled. This runs
            // after all five screens are added, so none is missed; in Unity, Awake still runs for
            // them on activation, but OnEnable and Update do not.
            foreach (NORDETRO.Screens.BaseScreen screen in root.GetComponents<NORDETRO.Screens.BaseScreen>()) screen.enabled = false;

            // The names below are the ones the scripts look up, so each must match exactly.
            Transform title = Ui("gameTitle", rootTransform).transform;
            Ui("gameTitleSwing", title);
            Ui("gameTitleSwift", title);

            Transform home = Ui("homeScreen", rootTransform).transform;
            Ui("homeTapText", home, "TAP TO PLAY");
            Ui("homeTapIcon", home);
            Ui("homeSettingsButton", home, null, true);
            Ui("homeSkinButton", home, null, true);
            Ui("homeLeaderboardsButton", home, null, true);
            Ui("homePlayButton", home, null, true);

            Transform skin = Ui("skinScreen", rootTransform).transform;
            Ui("skinBackground", skin);
            Ui("skinCrystalCountText", skin, "0");
            Ui("skinPrevButton", skin, null, true);
            Ui("skinNextButton", skin, null, true);
            Ui("skinIDText", skin, "1/6");
            Ui("skinUnlockButton", skin, null, true);
            Ui("skinUnlockPriceText", skin, "0");
            Ui("skinRewardedVideoButton", skin, null, true);
            Ui("skinBackButton", skin, null, true);
            Node("skinUnlockParticles", skin).AddComponent<ParticleSystem>();

            Transform settings = Ui("settingsScreen", rootTransform).transform;
            Ui("settingsRateButton", settings, null, true);
            // These are buttons with no text, so Ui gave them an Image. That Image is what the
            // settings screen is handed to swap sprites on.
            settingsScreen.soundButton = Ui("settingsSoundButton", settings, null, true).GetComponent<Image>();
            settingsScreen.musicButton = Ui("settingsMusicButton", settings, null, true).GetComponent<Image>();
            Ui("settingsRestoreButton", settings, null, true);
            Ui("settingsCreditsDesignCodeArtText", settings, "DESIGN, CODE & ART");
            Ui("settingsCreditsDesignCodeArtName", settings, "YOUR NAME");
            Ui("settingsCreditsAdditionalArtText", settings, "ADDITIONAL ART");
            Ui("settingsCreditsAdditionalArtName", settings, "YOUR NAME");
            Ui("settingsCreditsMusicText", settings, "MUSIC");
            Ui("settingsCreditsMusicName", settings, "YOUR NAME");
            Ui("settingsBackButton", settings, null, true);

            Transform gamePlay = Ui("gamePlayScreen", rootTransform).transform;
            Ui("gamePlayScoreText", gamePlay, "0");
            Ui("gamePlayTutorialSwipeAnimation", gamePlay).AddComponent<Animation>();
            Ui("gamePlayTutorialSwipeText", gamePlay, "");
            // i runs from 1 to 9, giving "COMBO x1" through "COMBO x9".
            for (int i = 1; i < 10; i++) Ui("gamePlayComboTitle_" + i, gamePlay, "COMBO x" + i);

            Transform gameOver = Ui("gameOverScreen", rootTransform).transform;
            Ui("gameOverBackground", gameOver);
            Ui("gameOverCurrentScoreText", gameOver, "0");
            Ui("gameOverCrystalCountIcon", gameOver);
            Ui("gameOverCrystalCountText", gameOver, "0");
            Ui("gameOverHighScoreIcon", gameOver);
            Ui("gameOverHighScoreText", gameOver, "0");
            foreach (string button in new[] { "gameOverShareButton", "gameOverAchievementsButton", "gameOverRestartButton", "gameOverLeaderboardsButton", "gameOverPurchaseButton", "gameOverRewardedVideoButton" })
                Ui(button, gameOver, null, true);
            Node("gameOverNewHighScoreParticles", gameOver).AddComponent<ParticleSystem>();

            Node("pendulumObjectsFader", rootTransform).AddComponent<SpriteRenderer>();
            Node("coreObjectsFader", rootTransform).AddComponent<SpriteRenderer>();
            // The object sits 6.9 units below the root's origin.
            GameObject spikeWallBottom = Node("spikeWallBottom", rootTransform, 0f, -6.9f);
            spikeWallBottom.AddComponent<SpriteRenderer>();
            Node("wallContainer", rootTransform);
            Node("explodedFragments", rootTransform);
            Node("screenShotShareScore", rootTransform).AddComponent<TextMesh>();

            // The pendulum hangs from y 3. The joint ball sits at its origin and the ball 4 units
            // lower, which is y -1 relative to the root.
            Transform pendulum = Node("pendulum", rootTransform, 0f, 3f).transform;
            GameObject jointBall = Node("jointBall", pendulum);
            jointBall.AddComponent<Rigidbody2D>();
            jointBall.AddComponent<SpringJoint2D>();
            jointBall.AddComponent<LineRenderer>().sharedMaterial = colorManager.lineMaterial;
            jointBall.AddComponent<JointBall>();

            GameObject ball = Node("pendulumBallOrigin", pendulum, 0f, -4f);
            // activeSelf is false here, so the ball stays inactive when the root is switched on at
            // 305, and its scripts do not wake then.
            ball.SetActive(false);
            ball.AddComponent<PendulumBall>();
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<SpriteRenderer>().sharedMaterial = colorManager.primaryColorSpriteMaterial;
            ball.AddComponent<PolygonCollider2D>().sharedMaterial = new PhysicsMaterial2D();
            ball.AddComponent<TrailRenderer>().sharedMaterial = colorManager.trailMaterial;
            ball.AddComponent<LineRenderer>().sharedMaterial = colorManager.lineMaterial;
            ball.AddComponent<Explodable>();
            for (int i = 1; i <= 4; i++)
            {
                // The x sign flips on even i and the y sign on i above 2, so fragments 1 to 4 sit
                // at (-.2,-.2), (.2,-.2), (-.2,.2) and (.2,.2), one per quarter of the ball.
                GameObject fragment = Node("fragment_" + i, ball.transform, i % 2 == 0 ? .2f : -.2f, i > 2 ? .2f : -.2f);
                fragment.SetActive(false);
                // Unlike the shared materials above, each fragment gets its own new Material.
                fragment.AddComponent<MeshRenderer>().material = new Material();
                fragment.AddComponent<PolygonCollider2D>();
                fragment.AddComponent<Rigidbody2D>();
            }

            // This single activation wakes the root, every active child and their scripts.
            root.SetActive(true);
            return root;
        }
    }
}
