/*
 * Each fact plays one whole feature through the GameTest helpers. It builds the scene, clicks
 * named objects, makes contacts and waits, then checks the current screen, UI texts, PlayerPrefs,
 * service stubs and lines printed to the captured console. Every test starts with empty prefs and
 * a new data folder, so starting values such as zero crystals and a zero high score hold without
 * setup.
 */
using System.IO;
using NORDETRO.Utils;
using Pendulum.Objects;
using Pendulum.Screens;
using Pendulum.Utils;
using UnityEngine;
using Xunit;
using ScreenType = NORDETRO.Utils.GameManager.GameScreenType;

namespace Pendulum.Tests
{
    /// <summary>One test a job of the game, played as a person would.</summary>
    public class JobTests : GameTest
    {
        [Fact]
        public void BootShowsTheHomeScreenWithMusic()
        {
            Boot();

            Assert.True(Current(ScreenType.HomeScreen));
            Assert.True(Find("homePlayButton").activeInHierarchy);
            Assert.True(Find("homeSkinButton").activeInHierarchy);
            // The music start is checked through the line it prints into the captured output.
            Assert.Contains("[music] gameMusic plays", output.ToString());

            SoundManager sound = SoundManager.GetInstance();
            sound.StopMusic();
            Player.Wait(.5f);
            sound.StartMusic(sound.gameMusic);
            Player.Wait(1f);
            // After a stop and restart, the second AudioSource on the sound manager must be
            // playing again, with the music pitch back at 1.
            Assert.True(sound.GetComponents<AudioSource>()[1].isPlaying);
            Assert.Equal(1f, sound.GetMusicPitch());
        }

        [Fact]
        public void PlayShowsTheTutorialAndASwipeRightPushesTheBallRight()
        {
            StartRound();

            Assert.True(Current(ScreenType.GamePlayScreen));
            Assert.Equal("SWIPE TO RIGHT", Text("gamePlayTutorialSwipeText"));
            // A 400 pixel horizontal drag is well past the short and diagonal drags that RuleTests
            // shows are ignored.
            Player.Swipe(new Vector2(400f, 0f));
            Assert.True(ball.GetComponent<Rigidbody2D>().velocity.x > 0f);
        }

        [Fact]
        public void PaddleHitScoresAddsARowAndMovesTheRowsDown()
        {
            StartRound();
            Transform walls = Find("wallContainer").transform;
            // The round starts with four children under wallContainer, and one paddle hit raises
            // that to six.
            Assert.Equal(4, walls.childCount);

            Player.Contact(ball, GameObject.Find("paddleWall_0"));
            Player.Wait(1f);

            Assert.Equal("1", Text("gamePlayScoreText"));
            Assert.Equal(6, walls.childCount);
            // Compared to 3 decimal places, so the expected y is -4 within rounding.
            Assert.Equal(1.5f - 5.5f, GameObject.Find("paddleWall_0").transform.localPosition.y, 3);
            // The tutorial text switches sides after the first hit.
            Assert.Equal("SWIPE TO LEFT", Text("gamePlayTutorialSwipeText"));
        }

        [Fact]
        public void ComboShowsItsTitleAndAddsThreePoints()
        {
            StartRound();
            int comboLimit = root.GetComponent<GamePlayScreen>().comboLimit;

            // The hits come back to back with no waits, so each lands inside the combo timeout.
            // With a comboLimit of 5, for example, the score reads 5 + 3 = "8".
            for (int i = 0; i < comboLimit; i++) HitPaddle();
            Player.Wait(.5f);

            Assert.Equal((comboLimit + 3).ToString(), Text("gamePlayScoreText"));
            Assert.True(Find("gamePlayComboTitle_1").activeInHierarchy);
            Assert.Contains("[sound] comboSound", output.ToString());
        }

        [Fact]
        public void RewardedPaddleAddsACrystal()
        {
            StartRound();
            GamePlayScreen gamePlay = root.GetComponent<GamePlayScreen>();
            // These three values are forced so that the row added by the next hit carries a
            // rewarded paddle, found through its crystal rewardedCrystal_2.
            gamePlay.sameWallChanceInPercent = 0f;
            gamePlay.rewardedWallChanceInPercent = 1f;
            gamePlay.rewardedWallMinScore = 0;
            HitPaddle();
            Assert.NotNull(GameObject.Find("rewardedCrystal_2"));

            HitPaddle("rewardedPaddleWall_");
            Player.Wait(1f);

            // One crystal for the rewarded paddle, and a score of 2 because both paddle hits
            // count.
            Assert.Equal(1, GamePreferenceManager.GetCurrencyAmount());
            Assert.Equal("2", Text("gamePlayScoreText"));
        }

        [Fact]
        public void SpikeHitBreaksTheBallAndEndsTheRound()
        {
            StartRound();

            Player.Contact(ball, GameObject.Find("spikeWallBottom"));
            // The break happens on contact, before any wait: four fragments appear under
            // explodedFragments and the ball can no longer be found by name.
            Assert.Equal(4, Find("explodedFragments").transform.childCount);
            Assert.Null(ball);
            Player.Wait(1f);

            Assert.True(Current(ScreenType.GameOverScreen));
            Assert.Equal("0", Text("gameOverCurrentScoreText"));
            Assert.Equal("0", Text("gameOverHighScoreText"));
            // A round ending at score 0 still completes the score-0 achievement and submits the
            // score to MainLeaderboard.
            Assert.Equal(100f, UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Score0"));
            Assert.Contains("score 0 submitted to MainLeaderboard", output.ToString());
        }

        [Fact]
        public void RewardedVideoOnGameOverGivesTwentyCrystals()
        {
            StartRound();
            EndRound();

            // No wait is needed after the click. The ad result stays at its default of Finished,
            // which RuleTests changes only inside a try/finally.
            Player.Click("gameOverRewardedVideoButton");

            Assert.Equal(20, GamePreferenceManager.GetCurrencyAmount());
            Assert.Equal("20", Text("gameOverCrystalCountText"));
        }

        [Fact]
        public void PurchaseIsRefusedUntilTheStoreOwnsIt()
        {
            StartRound();
            EndRound();

            Player.Click("gameOverPurchaseButton");
            // The first attempt fails because the store client does not own the product yet.
            // MarkProductPurchasedForTest makes the second attempt succeed, and ads then report
            // not ready.
            Assert.Equal(GameIAPManager.IAP_STATUS_NOT_PURCHASED, GameIAPManager.Get_NoAds_AllSkins_Status());
            Assert.Contains("IAP Purchase Failed", output.ToString());

            UM_InAppPurchaseManager.Client.MarkProductPurchasedForTest(GameIAPManager.IAP_NOADS_ALLSKINS);
            Player.Click("gameOverPurchaseButton");
            Assert.Equal(GameIAPManager.IAP_STATUS_PURCHASED, GameIAPManager.Get_NoAds_AllSkins_Status());
            Assert.False(GameAdsManager.IsRewardedVideoReady());

            Player.Click("gameOverRestartButton");
            Player.Wait(2f);
            Player.Click("homeSkinButton");
            Player.Wait(2f);
            Player.Click("skinNextButton");
            // The purchase also unlocks every skin. Stepping to skin_2 and leaving the shop saves
            // index 1 without buying it with crystals.
            Assert.Equal("skin_2", GameObject.Find("pendulumBall").GetComponent<SpriteRenderer>().sprite.name);
            Player.Click("skinBackButton");
            Assert.Equal(1, PlayerPrefs.GetInt("playerSkin"));
        }

        [Fact]
        public void RestartGoesHomeThenToAFreshRound()
        {
            StartRound();
            HitPaddle();
            EndRound();

            // Restart leads to the home screen, not straight into a round, so play has to be
            // clicked again.
            Player.Click("gameOverRestartButton");
            Player.Wait(2f);
            Assert.True(Current(ScreenType.HomeScreen));
            Player.Click("homePlayButton");
            Player.Wait(1f);

            Assert.True(Current(ScreenType.GamePlayScreen));
            Assert.Equal("0", Text("gamePlayScoreText"));
            Assert.True(ball.GetComponent<PendulumBall>().GetIsAlive());
            // The fragments from the last break are cleared, and the ball is alive again.
            Assert.Equal(0, Find("explodedFragments").transform.childCount);
        }

        [Fact]
        public void ShareHandsAPngToTheShareSheet()
        {
            StartRound();
            EndRound();

            Player.Click("gameOverShareButton");
            Player.Wait(.5f);

            string path = Application.persistentDataPath + "/screenShot.png";
            // 137 80 78 71 are the first four bytes of the PNG signature, so a real PNG file was
            // written before the share line was printed.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path)[..4]);
            Assert.Contains("[share] " + path, output.ToString());
        }

        [Fact]
        public void SkinShopBrowsesUnlocksAndSavesOnlyUnlockedSkins()
        {
            Boot();
            Player.Click("homeSkinButton");
            Player.Wait(2f);

            Player.Click("skinPrevButton");
            // Going back from the first skin wraps to the last of six, and going next from there
            // wraps back to the first.
            Assert.Equal("6/6", Text("skinIDText"));
            Player.Wait(.5f);
            Player.Click("skinNextButton");
            Assert.Equal("1/6", Text("skinIDText"));
            Player.Wait(.5f);
            Player.Click("skinNextButton");
            Player.Wait(.5f);
            // The second skin costs 25 crystals.
            Assert.Equal("25", Text("skinUnlockPriceText"));

            GamePreferenceManager.SetCurrencyAmount(20);
            Player.Click("skinUnlockButton");
            // 20 is below the price of 25, so the unlock is refused: crystals stay at 20 and the
            // unlocked list keeps its default of "0".
            Assert.Equal(20, GamePreferenceManager.GetCurrencyAmount());
            Assert.Equal("0", PlayerPrefs.GetString("playerUnlockedSkins", "0"));

            GamePreferenceManager.SetCurrencyAmount(30);
            Player.Wait(.5f);
            Player.Click("skinUnlockButton");
            // With 30 crystals the unlock goes through and 30 - 25 leaves 5, with skin 1 added to
            // the list as "0,1".
            Assert.Equal(5, GamePreferenceManager.GetCurrencyAmount());
            Assert.Equal("0,1", PlayerPrefs.GetString("playerUnlockedSkins"));
            Assert.Equal(100f, UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_UnlockSkin"));

            Player.Wait(.5f);
            Player.Click("skinNextButton");
            Player.Wait(.5f);
            Player.Click("skinBackButton");
            // Leaving the shop while a locked third skin is shown keeps the saved skin at 0.
            Assert.Equal(0, PlayerPrefs.GetInt("playerSkin"));
            Player.Wait(2f);
            Player.Click("homeSkinButton");
            Player.Wait(2f);
            Player.Click("skinNextButton");
            Player.Wait(.5f);
            Player.Click("skinBackButton");
            // Reopening the shop and stepping to the now unlocked skin 1 saves it on leaving.
            Assert.Equal(1, PlayerPrefs.GetInt("playerSkin"));
        }

        [Fact]
        public void SettingsTogglesPersistAndRestoreReturnsHome()
        {
            Boot();
            Player.Click("homeSettingsButton");
            Player.Wait(2f);
            SettingsScreen settings = root.GetComponent<SettingsScreen>();

            Player.Click("settingsSoundButton");
            Player.Click("settingsMusicButton");
            Assert.Equal(settings.soundUnMuteSprite, settings.soundButton.sprite);
            Assert.Equal(settings.musicUnMuteSprite, settings.musicButton.sprite);
            // The file is read right after the clicks, so each toggle is already written to
            // PlayerPrefs.json under this test's data folder.
            string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
            Assert.Contains("\"soundMuteStatus\":1", saved);
            Assert.Contains("\"musicMuteStatus\":1", saved);
            // A second click on the sound button turns sound mute off again.
            Player.Click("settingsSoundButton");
            Assert.False(SoundManager.GetInstance().GetSoundMuteStatus());

            // Restore prints the billing line and returns to the home screen.
            Player.Click("settingsRestoreButton");
            Player.Wait(1f);
            Assert.True(Current(ScreenType.HomeScreen));
            Assert.Contains("[billing] restored", output.ToString());
        }

        [Fact]
        public void AndroidBackShowsAToastThenSendsTheAppBack()
        {
            Boot();

            Player.Key(KeyCode.Escape);
            // The first back press only shows a toast through the Android bridge and does not yet
            // send the app back.
            Assert.Contains("android.widget.Toast.makeText", output.ToString());
            Assert.DoesNotContain("moveTaskToBack", output.ToString());
            Player.Wait(1f);
            Player.Key(KeyCode.Escape);
            // The second press, one second later, calls moveTaskToBack. The bool argument prints
            // as True in the bridge's call line.
            Assert.Contains("moveTaskToBack(True)", output.ToString());
        }

        [Fact]
        public void HighScoreSyncsWithTheLeaderboardOnConnect()
        {
            // The leaderboard's 80 is above the local 30, so booting lifts the local high score to
            // 80.
            UM_GameServiceManager.Instance.SubmitScore("MainLeaderboard", 80);
            GamePreferenceManager.SetHighScore(30);
            Boot();
            Assert.Equal(80, GamePreferenceManager.GetHighScore());

            // The second half starts again after Player.Reset. The leaderboard's 20 is now below
            // the local 30, so booting submits 30 to the leaderboard.
            Player.Reset();
            UM_GameServiceManager.Instance.SubmitScore("MainLeaderboard", 20);
            GamePreferenceManager.SetHighScore(30);
            Boot();
            Assert.Equal(30, UM_GameServiceManager.Instance.GetCurrentPlayerScore("MainLeaderboard", UM_TimeSpan.AllTime, UM_CollectionType.Public).LongScore);
        }
    }
}
