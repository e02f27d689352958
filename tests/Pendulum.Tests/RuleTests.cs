/*
 * The smaller rules the jobs rest on, one fact or theory each. Some tests build bare GameObjects
 * and drive TweenManager or GameObjectManager directly, checked by timed waits. Others boot the
 * scene and check high scores, palette wrap, spike layout, ad rules, swipe recognition,
 * screen-change guarding, combos, paddle recoil and the camera's size in world units. All of them
 * rely on the fresh state GameTest sets up for each test.
 */
using System;
using DG.Tweening;
using NORDETRO.Utils;
using Pendulum.Screens;
using Pendulum.Utils;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using ScreenType = NORDETRO.Utils.GameManager.GameScreenType;

namespace Pendulum.Tests
{
    /// <summary>The rules the jobs rest on, related cases together.</summary>
    public class RuleTests : GameTest
    {
        [Fact]
        public void HighScoreIsNewOnlyWhenStrictlyHigher()
        {
            // The high score starts at 0, so 120 is new. A second 120 only equals it, and 90 is
            // lower, so neither is new. The session score still takes 90 while the high score
            // stays 120.
            GamePreferenceManager.SetSessionScore(120);
            Assert.True(GamePreferenceManager.GetIsHighScoreNew());

            GamePreferenceManager.SetSessionScore(120);
            Assert.False(GamePreferenceManager.GetIsHighScoreNew());

            GamePreferenceManager.SetSessionScore(90);
            Assert.False(GamePreferenceManager.GetIsHighScoreNew());
            Assert.Equal(120, GamePreferenceManager.GetHighScore());
            Assert.Equal(90, GamePreferenceManager.GetSessionScore());
        }

        [Fact]
        public void GameObjectManagerCachesFindsDestroyedObjectsAgainAndResetsTransforms()
        {
            GameObject manager = new GameObject("gameManager");
            GameObject row = new GameObject("row");
            row.transform.SetParent(manager.transform, false);
            GameObject paddle = new GameObject("paddle");
            paddle.transform.SetParent(row.transform, false);
            // Init is given the root, and lookups then find a grandchild by name.
            GameObjectManager.Init(manager);

            Assert.Same(paddle, GameObjectManager.GetObjectByName("paddle"));
            Assert.Null(GameObjectManager.GetObjectByName("spike"));
            paddle.name = "renamed";
            // After the rename the old name still returns the same object, so lookups are held by
            // the name first asked for.
            Assert.Same(paddle, GameObjectManager.GetObjectByName("paddle"));

            paddle.transform.localPosition = new Vector3(2f, 3f, 0f);
            GameObjectManager.ResetTransformDataByName("paddle");
            // Compared with the stub's == operator, which allows a difference below 1e-5.
            Assert.True(paddle.transform.localPosition == Vector3.zero);

            UnityEngine.Object.DestroyImmediate(paddle);
            GameObject newPaddle = new GameObject("paddle");
            newPaddle.transform.SetParent(manager.transform, false);
            // Once the cached object is destroyed, the same name finds the new object placed
            // directly under the manager.
            Assert.Same(newPaddle, GameObjectManager.GetObjectByName("paddle"));
        }

        [Fact]
        public void FadesSetAlphaOverTimeAndDisableOnCompleteHidesTheObject()
        {
            GameObject panel = new GameObject("panel");
            CanvasRenderer canvas = panel.AddComponent<CanvasRenderer>();

            TweenManager.FadeIn(panel, .5f);
            // FadeIn first sets alpha to 0, and alpha reaches 1 once the 0.5 second fade has run.
            Assert.Equal(0f, canvas.GetAlpha());
            Player.Wait(.6f);
            Assert.Equal(1f, canvas.GetAlpha());

            TweenManager.FadeOut(panel, .5f, 0f, true);
            Player.Wait(.55f);
            Assert.Equal(0f, canvas.GetAlpha());
            // At 0.55 s alpha is already 0, yet the panel is still active. It is only disabled by
            // 0.65 s.
            Assert.True(panel.activeSelf);
            Player.Wait(.1f);
            Assert.False(panel.activeSelf);

            // Fading in a disabled panel, here with 0 and .2 as its times, turns it active again
            // and ends at alpha 1.
            TweenManager.FadeIn(panel, 0f, .2f);
            Player.Wait(.3f);
            Assert.True(panel.activeSelf);
            Assert.Equal(1f, canvas.GetAlpha());
        }

        [Fact]
        public void RotateLoopSwingsToEachSideInTurn()
        {
            GameObject button = new GameObject("button");

            TweenManager.RotateLoop(button, 2f, 0f, 3, 10f);
            Player.Wait(4.05f);

            // A precision of 0 rounds both values to whole degrees, so any z from 4.5 up to 5.5
            // passes.
            Assert.Equal(5f, button.transform.localEulerAngles.z, 0);
        }

        [Fact]
        public void KilledLoopsStopAndPutTheObjectBack()
        {
            GameObject button = new GameObject("button");

            Tween bobbing = TweenManager.MoveYLoop(button, 1f, 0f, 20f);
            Player.Wait(.8f);
            // The loop is killed part way through, and half a second later y is back at 0.
            bobbing.Kill();
            Player.Wait(.5f);
            Assert.Equal(0f, button.transform.localPosition.y);

            TweenManager.RotateLoop(button, 2f, 0f, 1, 10f);
            Player.Wait(1.5f);
            // KillTweensOf stops the rotation loop and puts z back at 0, and below it does the
            // same for the scale.
            TweenManager.KillTweensOf(button);
            Player.Wait(2f);
            Assert.Equal(0f, button.transform.localEulerAngles.z);

            TweenManager.ScaleIn(button, .5f, 1f);
            Player.Wait(.5f);
            TweenManager.KillTweensOf(button);
            Player.Wait(1f);
            Assert.Equal(Vector3.one, button.transform.localScale);
        }

        [Fact]
        public void ColorPaletteIndexWrapsRound()
        {
            Boot();
            ColorManager colors = root.GetComponent<ColorManager>();

            // An index two past the end of the palette, applied with zero duration, must land on
            // entry 0 for both the stored background colour and the material.
            colors.ChangeColors(colors.backgroundColors.Length + 2, 0f);
            Player.Wait(.1f);

            // Colours are compared with the stub's == operator, which allows a small summed
            // difference.
            Assert.True(colors.backgroundColors[0] == colors.GetBackgroundColor());
            Assert.True(colors.backgroundColors[0] == colors.backgroundColorMaterial.color);
        }

        [Fact]
        public void SpikeWallGetsAMiddleSpikeAndOnePairPerStep()
        {
            Boot();
            Transform wall = GameObject.Find("spikeWall_0").transform;

            // One middle spike plus three pairs gives 7 children. The middle spike comes first,
            // and the pairs follow, named 2 to 7.
            Assert.Equal(7, wall.childCount);
            Assert.Equal("spikeWall_0-spike-middle", wall.GetChild(0).name);
            Assert.Equal("spikeWall_0-spike-2", wall.GetChild(1).name);
            Assert.Equal("spikeWall_0-spike-7", wall.GetChild(6).name);
            // Pairs alternate left then right in steps of .8 from the middle, checked to 3
            // decimals.
            float[] expectedX = { 0f, -.8f, .8f, -1.6f, 1.6f, -2.4f, 2.4f };
            for (int i = 0; i < expectedX.Length; i++) Assert.Equal(expectedX[i], wall.GetChild(i).localPosition.x, 3);
        }

        [Theory]
        [InlineData(9, 60, true)]
        [InlineData(9, 50, false)]
        [InlineData(10, 60, false)]
        public void InterstitialComesEveryTenthSessionWithAHighScoreOverFifty(int sessionsBefore, int highScore, bool shown)
        {
            PlayerPrefs.SetInt("totalSessionCount", sessionsBefore);
            GamePreferenceManager.SetHighScore(highScore);
            StartRound();
            Player.Swipe(new Vector2(400f, 0f));

            EndRound();

            Assert.Equal(shown, output.ToString().Contains("[ads] interstitial shown"));
        }

        [Fact]
        public void AdsAreOffWhilePurchasedAndBackOnOtherwise()
        {
            // While the purchase is set, loading and showing ads print no banner line and neither
            // ad kind is ready. Clearing it makes the rewarded video ready again without
            // reloading.
            GameIAPManager.Set_NoAds_AllSkins_Status(GameIAPManager.IAP_STATUS_PURCHASED);
            GameAdsManager.LoadInterstitial();
            GameAdsManager.ShowBanner();
            Assert.False(GameAdsManager.IsRewardedVideoReady());
            Assert.False(GameAdsManager.IsInterstitialReady());
            Assert.DoesNotContain("[ads] banner shown", output.ToString());

            GameIAPManager.Set_NoAds_AllSkins_Status(GameIAPManager.IAP_STATUS_NOT_PURCHASED);
            Assert.True(GameAdsManager.IsRewardedVideoReady());
        }

        [Fact]
        public void SkippedRewardedVideoGivesNothing()
        {
            StartRound();
            EndRound();
            // resultForTests is static, so the finally restores Finished even if the click throws,
            // keeping Skipped out of later tests.
            Advertisement.resultForTests = ShowResult.Skipped;
            try
            {
                Player.Click("gameOverRewardedVideoButton");
            }
            finally
            {
                Advertisement.resultForTests = ShowResult.Finished;
            }

            // A skipped video gives no crystals and prints its own line.
            Assert.Equal(0, GamePreferenceManager.GetCurrencyAmount());
            Assert.Contains("Rewarded Video Skipped", output.ToString());
        }

        [Fact]
        public void ShortOrDiagonalDragsAreNoSwipes()
        {
            StartRound();
            Rigidbody2D body = ball.GetComponent<Rigidbody2D>();

            // A 50 pixel drag is too short and a 300 by 300 drag is diagonal, so neither moves the
            // ball.
            Player.Swipe(new Vector2(50f, 0f));
            Player.Swipe(new Vector2(300f, 300f));
            Assert.Equal(0f, body.velocity.x);

            // A mostly horizontal 400 pixel drag with 30 pixels of drift still counts as a left
            // swipe.
            Player.Swipe(new Vector2(-400f, 30f));
            Assert.True(body.velocity.x < 0f);
        }

        [Fact]
        public void ScreenChangesWhileChangingAreDropped()
        {
            Boot();

            // The skin button click comes while the change to the game screen is still running, so
            // it is dropped.
            Player.Click("homePlayButton");
            Player.Click("homeSkinButton");
            Player.Wait(1f);

            Assert.True(Current(ScreenType.GamePlayScreen));
        }

        [Fact]
        public void ChangingToTheCurrentScreenKeepsItEnabled()
        {
            Boot();

            // Asking for the screen already shown leaves its HomeScreen component enabled rather
            // than switching it off.
            gameManager.ChangeScreen(ScreenType.HomeScreen);
            Player.Wait(1f);

            Assert.True(Current(ScreenType.HomeScreen));
            Assert.True(root.GetComponent<HomeScreen>().enabled);
        }

        [Fact]
        public void SlowHitsMakeNoCombo()
        {
            StartRound();
            GamePlayScreen gamePlay = root.GetComponent<GamePlayScreen>();

            for (int i = 0; i < gamePlay.comboLimit; i++)
            {
                HitPaddle();
                // Each wait runs past comboTimeoutDuration, so the combo never builds: the score
                // is one point per hit, with no bonus and no combo title.
                Player.Wait(gamePlay.comboTimeoutDuration + .1f);
            }

            Assert.Equal(gamePlay.comboLimit.ToString(), Text("gamePlayScoreText"));
            Assert.False(Find("gamePlayComboTitle_1").activeInHierarchy);
        }

        [Fact]
        public void PaddleRecoilsOutwardOnlyOnce()
        {
            StartRound();
            GameObject paddle = GameObject.Find("paddleWall_0");
            float x = paddle.transform.localPosition.x;

            Player.Contact(ball, paddle);
            Player.Wait(.6f);
            Player.Contact(ball, paddle);
            Player.Wait(.6f);

            // The second contact does not push the paddle further. With x = -2, for example, the
            // paddle ends at -2.45, and a paddle at x = 0 would not move because Math.Sign(0) is
            // 0.
            Assert.Equal(x + Math.Sign(x) * .45f, paddle.transform.localPosition.x, 3);
        }

        /// <summary>The only test that calls ScreenToWorldSizeUtil: its values stay cached for the process.</summary>
        [Fact]
        public void ScreenSizeInWorldUnitsComesFromTheMainCamera()
        {
            Boot();
            // An orthographic size is half the view height, so doubling it gives the full height
            // in world units.
            float height = Camera.main.orthographicSize * 2f;

            Assert.Equal(height, ScreenToWorldSizeUtil.GetHeight());
            // height is a float, so the multiply and divide avoid integer division of the screen
            // sizes. The width is compared to 4 decimals.
            Assert.Equal(height * Screen.width / Screen.height, ScreenToWorldSizeUtil.GetWidth(), 4);
        }
    }
}
