/*
 * Runs one round of a swipe-driven pendulum game: the player swipes to push a ball hanging on a
 * spring joint into the paddle wall of each row, while spike walls, a rising bottom spike and a
 * combo timer add pressure. OnEnable rebuilds the ball, the score and two starting wall rows.
 * After that, the ball's paddle and spike callbacks drive everything. Each paddle hit raises the
 * score, picks how the next row is laid out, scrolls the rows down and restarts the bottom spike.
 * A spike hit records achievements and the score, then switches to the game-over screen.
 */
using System.Collections.Generic;
using System.Linq;
using NORDETRO.Screens;
using NORDETRO.Utils;
using DG.Tweening;
using Pendulum.Objects;
using Pendulum.Utils;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using Pendulum.Animations;
using Random = UnityEngine.Random;

namespace Pendulum.Screens
{
    public class GamePlayScreen : BaseScreen
    {
        // Objects.
        public bool debugMode = false;

        // Score.
        private int score;
        private GameObject scoreText;
        public int initialScore = 0;

        // Combo.
        public int comboLimit = 10;
        /// <summary>
        /// Score step between colour changes; the colour index passed to ColorManager is score
        /// divided by this, rounded down.
        /// </summary>
        public int changeColorScoreInterval;
        /// <summary>
        /// Seconds allowed between paddle hits before the running combo count drops back to zero.
        /// </summary>
        public float comboTimeoutDuration;
        /// <summary>
        /// Paddle hits in the current streak, reset either by the timeout or on reaching
        /// comboLimit.
        /// </summary>
        private int comboHits = 0;
        private int combosCompleted = 0;

        // Same Wall.
        [Range(0, 1)] public float sameWallChanceInPercent;
        public int sameWallMinScore = 0;
        public int sameWallCooldownCount;
        /// <summary>
        /// Counts down once per paddle hit and may go below zero; a same-side row is allowed only
        /// at zero or below.
        /// </summary>
        private int sameWallCooldownLeft = 0;
        
        // Rewarded Wall.
        [Range(0, 1)] public float rewardedWallChanceInPercent;
        public int rewardedWallMinScore;
        public int rewardedWallCooldownCount;
        private int rewardedWallCooldownLeft = 0;

        // Bottom spike.
        public float initialSpikeDuration;
        public float minSpikeDuration;
        /// <summary>
        /// Current spike cycle length; it starts at initialSpikeDuration and shrinks as the score
        /// grows.
        /// </summary>
        private float spikeDuration;
        private GameObject spikeWallBottom;

        // Pendulum ball.
        private GameObject pendulumBall;
        private PendulumBall pendulumBallComponent;
        private Rigidbody2D pendulumBallBody;
        private GameObject jointBall;
        private Rigidbody2D jointBallBody;
        /// <summary>
        /// True until the first swipe of a round, which also marks the start of a counted session.
        /// </summary>
        private bool isFirstSwipe = false;
        private bool isTutorialDone = false;

        // Walls.
        public enum WALL_CREATION_LOGIC { REVERSE, SAME, RANDOM, REWARDED };
        /// <summary>
        /// Side flag read by AddWall: when true, the paddle goes on the left (x = -4.65) and the
        /// spike or rewarded wall on the right.
        /// </summary>
        private bool isWallDirectionLeft = false;
        /// <summary>
        /// Layout rule for the next row; every paddle hit resets it to REVERSE before it may switch
        /// to SAME or REWARDED.
        /// </summary>
        private WALL_CREATION_LOGIC currentWallDirectionLogic;
        private GameObject wallContainer;
        /// <summary>
        /// Per-round counter that keeps each row's object names unique, so they can serve as keys
        /// in wallLastPositions.
        /// </summary>
        private int wallCount = 0;
        private List<GameObject> wallObjects;
        /// <summary>
        /// Target Y of each wall, keyed by object name. Each scroll step is taken from this target
        /// rather than the live position, so a tween that is killed part way does not shift the row
        /// spacing.
        /// </summary>
        private Dictionary<string, float> wallLastPositions;

        // General.
        private bool isReadyToStart = false;



        #region INIT FUNCTIONS

        public override void Awake()
        {
            base.Awake();
        }

        private void OnEnable()
        {
            // Round state is rebuilt here each time the screen is enabled. The lookups come first
            // because CreatePendulumBall needs jointBall, UpdateScore needs scoreText and
            // CreateInitialWalls needs the container and the fresh collections.
            spikeDuration = initialSpikeDuration;
            spikeWallBottom = GameObjectManager.GetObjectByName("spikeWallBottom");
            jointBall = GameObjectManager.GetObjectByName("jointBall");
            jointBallBody = jointBall.GetComponent<Rigidbody2D>();

            CreatePendulumBall();

            // Add score member.
            score = initialScore;
            scoreText = GameObjectManager.GetObjectByName("gamePlayScoreText");

            // Update score.
            UpdateScore(.25f);

            // Reset combo.
            comboHits = 0;
            combosCompleted = 0;

            // Reset walls.
            sameWallCooldownLeft = 0;
            rewardedWallCooldownLeft = 0;
            isFirstSwipe = true;
            isTutorialDone = false;
            // Set together with REVERSE so that the first AddWall flips it to false (paddle on the
            // right) and the second flips it back to true.
            isWallDirectionLeft = true;
            currentWallDirectionLogic = WALL_CREATION_LOGIC.REVERSE; // Initial logic.
            wallContainer = GameObjectManager.GetObjectByName("wallContainer");
            wallCount = 0;
            wallObjects = new List<GameObject>();
            wallLastPositions = new Dictionary<string, float>();
            CreateInitialWalls();

            gameManager.GetComponent<ColorManager>().ChangeColors(0, 0);

            // Input stays blocked until Show arrives from the home screen and turns this on, or
            // something calls SetIsReadyToStart.
            isReadyToStart = false;
        }

        #endregion

        #region UPDATE FUNCTIONS

        private void Update()
        {
            // Skips input while the round has not started, while the settings or skin screen is
            // showing, or during a screen change.
            if (isReadyToStart == false)
                return;

            if (gameManager.CheckCurrentScreen(GameManager.GameScreenType.SettingsScreen) ||
                gameManager.CheckCurrentScreen(GameManager.GameScreenType.SkinScreen))
                return;

            // Changing screens.  
            if (gameManager.GetIsChangingScreens())
                return;

            // Swipe to left.
            if (pendulumBallComponent.GetIsAlive() && SwipeManager.IsSwipingLeft())
            {
                OnSwipeHandler();
                // A swipe adds a fixed impulse with a small upward part; the spring joint then
                // pulls the ball back toward the anchor.
                pendulumBallBody.AddForce(new Vector2(-50f, 10f), ForceMode2D.Impulse);
            }
                
            // Swipe to right.
            else if (pendulumBallComponent.GetIsAlive() && SwipeManager.IsSwipingRight())
            {
                OnSwipeHandler();
                pendulumBallBody.AddForce(new Vector2(50f, 10f), ForceMode2D.Impulse);
            }
        }

        private void FixedUpdate()
        {
            // Turns the ball partway toward its swing direction, but only while it is alive. The
            // signed angle is halved, so the ball leans half as far as it swings.
            if (pendulumBallComponent.GetIsAlive())
            {
                // Calculate angle.
                float angle = CalculateAngle360(pendulumBall.transform.position, jointBall.transform.position, Vector2.down);

                // Angle normalization.
                angle = angle > 180 ? angle - 360 : angle;
                // Example: a raw angle of 330 becomes -30 and then -15 degrees of body rotation.
                angle = angle / 2;

                // Rotate pendulum.
                pendulumBallBody.rotation = angle;
            }
        }

        #endregion

        #region VISUAL FUNCTIONS

        public override void Show(GameManager.GameScreenType prevScreenType)
        {
            base.Show(prevScreenType);

            // Not tutorial start.
            if (prevScreenType != GameManager.GameScreenType.HomeScreen)
            {
                // Coming back from any screen other than home just shows the game objects and UI
                // again, without restarting the tutorial.
                ScreenTweenPresets.ShowCoreObjects();
                ScreenTweenPresets.ShowPendulumObjects();
                ScreenTweenPresets.ShowGamePlayScreenUI();
            }

            // Tutorial start.
            else if (prevScreenType == GameManager.GameScreenType.HomeScreen && isReadyToStart == false)
            {
                // The isReadyToStart check stops the tutorial from playing again if the home
                // screen hands over a second time during the same round.
                isReadyToStart = true;

                // Play tutorial animations and texts for swipe instructions.
                {
                    // The hand animation starts only after the instant fade-in completes, and the
                    // first prompt always asks for a right swipe.
                    TweenManager.FadeIn("gamePlayTutorialSwipeAnimation", 0f).OnComplete(
                        () => GameObjectManager.GetObjectByName("gamePlayTutorialSwipeAnimation").GetComponent<Animation>().Play("TutorialSwipeRightAnimation"));

                    GameObjectManager.GetObjectByName("gamePlayTutorialSwipeText").GetComponent<Text>().text = "SWIPE TO RIGHT";
                    TweenManager.FadeIn("gamePlayTutorialSwipeText");
                    TweenManager.BlinkLoop("gamePlayTutorialSwipeText");
                }
            }
        }

        public override void Hide(GameManager.GameScreenType nextScreenType, float duration = .5f)
        {
            base.Hide(nextScreenType, duration);

            ScreenTweenPresets.HideGamePlayScreenUI(duration, true);
        }

        #endregion

        #region PENDULUM BALL FUNCTIONS

        /// <summary> Creates pendulum ball by copying the original object. </summary>
        private void CreatePendulumBall()
        {
            // A fresh copy of the template ball is made in each OnEnable and placed under the
            // joint's parent. The spring joint is then pointed at the new body so it drives the
            // new ball.
            pendulumBall = Instantiate(GameObjectManager.GetObjectByName("pendulumBallOrigin"), jointBall.transform.parent);
            pendulumBall.name = "pendulumBall";
            pendulumBall.SetActive(true);
            pendulumBallComponent = pendulumBall.GetComponent<PendulumBall>();
            pendulumBallBody = pendulumBall.GetComponent<Rigidbody2D>();
            jointBall.GetComponent<SpringJoint2D>().connectedBody = pendulumBallBody;
            // The ball component reports collisions through these callbacks, which makes them the
            // only way game progress advances.
            pendulumBallComponent.onSpikeHitAction = OnFailedSwing;
            pendulumBallComponent.onPaddleHitAction = OnSuccessfulSwing;
            pendulumBallComponent.onRewardedPaddleHitAction = OnRewardedSwing;
        }

        #endregion

        #region INPUT FUNCTIONS

        /// <summary> Successful swipe to left or right. </summary>
        private void OnSuccessfulSwing()
        {
            // Add score.
            score++;
            UpdateScore();

            CheckCombo();
            // Example: with score 25 and an interval of 10, colour index 2 is applied over half a
            // second.
            gameManager.GetComponent<ColorManager>().ChangeColors(Mathf.FloorToInt((float)score / changeColorScoreInterval), .5f);

            // Set wall logic.
            currentWallDirectionLogic = WALL_CREATION_LOGIC.REVERSE;

            // Decrease cooldown.
            sameWallCooldownLeft--;
            rewardedWallCooldownLeft--;

            // Check condition.
            if (score >= sameWallMinScore && sameWallCooldownLeft <= 0 && Random.value <= sameWallChanceInPercent)
            {
                currentWallDirectionLogic = WALL_CREATION_LOGIC.SAME;
                sameWallCooldownLeft = sameWallCooldownCount;
            }

            else if (score >= rewardedWallMinScore && rewardedWallCooldownLeft <= 0 && Random.value <= rewardedWallChanceInPercent)
            {
                currentWallDirectionLogic = WALL_CREATION_LOGIC.REWARDED;
                rewardedWallCooldownLeft = rewardedWallCooldownCount;
            }

            // Tutorial text change.
            if (score < 7 && GameObjectManager.GetObjectByName("gamePlayTutorialSwipeAnimation").GetComponent<Animation>().isPlaying)
            {
                GameObjectManager.GetObjectByName("gamePlayTutorialSwipeAnimation").GetComponent<Animation>().Play(score % 2 == 0 ? 
                    "TutorialSwipeRightAnimation" : "TutorialSwipeLeftAnimation");

                GameObjectManager.GetObjectByName("gamePlayTutorialSwipeText").GetComponent<Text>().text = score % 2 == 0 ? "SWIPE TO RIGHT" : "SWIPE TO LEFT";
                TweenManager.FadeOut("gamePlayTutorialSwipeText", 0f);
                TweenManager.FadeIn("gamePlayTutorialSwipeText");
                TweenManager.BlinkLoop("gamePlayTutorialSwipeText");
            }

            // Tutorial end.
            else if (score >= 7 && isTutorialDone == false)
            {
                isTutorialDone = true;

                // First session.
                if (GamePreferenceManager.GetTotalSessionCount() == 1)
                    GameAnalyticsManager.SendEvent("Tutorial Completed");

                GameObjectManager.GetObjectByName("gamePlayTutorialSwipeAnimation").GetComponent<Animation>().Stop();
                TweenManager.FadeOut("gamePlayTutorialSwipeAnimation", .5f, 0, true);
                TweenManager.FadeOut("gamePlayTutorialSwipeText", .5f, 0, true);
            }

            // Decrease spike duration.
            else if (score > 10 && spikeDuration > minSpikeDuration)
            {
                spikeDuration -= .02f;
            }

            // The new row is laid out with the logic chosen above; after that, the spike cycle
            // restarts, giving the player a fresh window.
            ChangeWalls();
            MoveSpikeFromBottom();
        }

        private void OnRewardedSwing()
        {
            SoundManager.GetInstance().PlaySound("collectRewardedCrystal");
            // Each rewarded paddle hit adds one unit of currency to the stored total.
            GamePreferenceManager.SetCurrencyAmount(GamePreferenceManager.GetCurrencyAmount() + 1);
        }

        /// <summary> Failed swipe because of hitting a spike wall. </summary>
        private void OnFailedSwing()
        {
            // Music and sound effects.
            SoundManager.GetInstance().StopMusic(true);
            SoundManager.GetInstance().StopSounds();
            SoundManager.GetInstance().PlaySound("spikeHit", Random.Range(2f, 3f));

            // Stops the running spike cycle before dropping the bottom spike out of view with a
            // bounce over two seconds.
            DOTween.Kill(spikeWallBottom);
            spikeWallBottom.transform.DOLocalMoveY(-6.9f, 2).SetTarget(spikeWallBottom).SetEase(Ease.OutBounce, 2);

            // Check achievements.

            if (combosCompleted > 0 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Combo") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Combo");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Combo");
            }

            if (score == 0 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Score0") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Score0");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Score0");
            }

            if (score >= 25 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Score25") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Score25");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Score25");
            }

            if (score >= 100 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Score100") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Score100");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Score100");
            }

            if (score >= 250 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Score250") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Score250");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Score250");
            }

            if (score >= 500 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Score500") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Score500");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Score500");
            }

            if (score >= 1000 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Score1000") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Score1000");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Score1000");
            }

            if (score >= 9000 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Score9000") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Score9000");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Score9000");
            }

            if (GamePreferenceManager.GetCurrencyAmount() >= 100 && UM_GameServiceManager.Instance.GetAchievementProgress("Achievement_Collect100") < 100f)
            {
                GameAnalyticsManager.SendEvent("Achievement_Collect100");
                UM_GameServiceManager.Instance.UnlockAchievement("Achievement_Collect100");
            }

            // Stores the final score and submits it to the leaderboard before the screen change,
            // which is delayed half a second.
            GamePreferenceManager.SetSessionScore(score);
            UM_GameServiceManager.Instance.SubmitScore("MainLeaderboard", score);

            GameObjectManager.GetObjectByName("gamePlayTutorialSwipeAnimation").GetComponent<Animation>().Stop();

            DOVirtual.DelayedCall(.5f, () => gameManager.ChangeScreen(GameManager.GameScreenType.GameOverScreen));
        }

        private void OnSwipeHandler()
        {
            // Only the first swipe of a round counts a session and adds drag, which damps the
            // swing from then on.
            if (isFirstSwipe)
            {
                isFirstSwipe = false;
                GamePreferenceManager.IncreaseTotalSessionCount();
                pendulumBallBody.drag = 1f;
            }
        }

        private void UpdateScore(float duration = .25f)
        {
            // A duration of zero updates the text without the slide-in, which is what the combo
            // bonus tween uses on each step.
            if (duration > 0)
                TweenManager.SlideIn(scoreText, duration, 0f, 50);

            scoreText.GetComponent<Text>().text = score.ToString();
        }

        private void CheckCombo()
        {
            comboHits++;

            // Each hit restarts the shared timeout; if no hit lands within comboTimeoutDuration,
            // the streak resets to zero.
            DOTween.Kill("comboTimeout");
            DOVirtual.DelayedCall(comboTimeoutDuration, () => comboHits = 0).SetId("comboTimeout");

            // Example with comboLimit 10: the tenth hit in a row completes a combo, shows its
            // title, raises the music pitch and adds a three-point bonus.
            if (comboHits >= comboLimit)
            {
                comboHits = 0;
                combosCompleted++;

                ScreenTweenPresets.ShowGamePlayComboTitle(combosCompleted);

                SoundManager.GetInstance().PlaySound("comboSound");
                // The note number is used as a number of semitones: 2^(n/12). For the first combo
                // that is 2^(1/12), about 1.06 times the base pitch.
                SoundManager.GetInstance().ChangeMusicPitch(Mathf.Pow(2, GetNotePitch(combosCompleted) / 12f));

                // Counts the score up by 3 over 0.3 seconds, with the end value fixed when the
                // call is made. The setter skips repeated values, so the text only changes when
                // the whole number changes.
                DOTween.To(() => score, (newScore) =>
                {
                    if (score == newScore)
                        return;

                    score = newScore;
                    UpdateScore(0);
                }, score + 3, .3f).SetEase(Ease.Linear);
            }

            else if (comboHits > 0)
            {
                // The hit sound climbs in pitch with the streak. Its volume is scaled by
                // 4*hits/limit, capped at 1, so with a limit of 10 the first hit plays at 0.4 of
                // full volume and the third and later hits at full volume.
                SoundManager.GetInstance().PlaySound(
                    "paddleHit",
                    Mathf.Pow(2, GetNotePitch(comboHits) / 12f),
                    SoundManager.GetInstance().initialSoundVolume * Mathf.Clamp01((float)(4 * comboHits) / comboLimit)
                );
            }
        }

        #endregion

        #region WALL FUNCTIONS

        private void CreateInitialWalls()
        {
            // Remove all walls before adding new ones.
            while (wallContainer.transform.childCount > 0)
            {
                // DestroyImmediate empties the container at once. With a deferred Destroy, AddWall
                // would still see children, call Max on the new empty position map and throw.
                DestroyImmediate(wallContainer.transform.GetChild(0).gameObject);
            }

            // Two rows are created at the start, at Y 1.5 and 7.0.
            AddWall();
            AddWall();
        }

        /// <summary>
        /// Maps a count to the semitone numerator used for pitch. Counts above 12, and zero, fall
        /// back to 1.
        /// </summary>
        private int GetNotePitch(int value)
        {
            switch (value)
            {
                case 1:
                    return 1;
                case 2:
                    return 3;
                case 3:
                    return 4;
                case 4:
                    return 6;
                case 5:
                    return 8;
                case 6:
                    return 11;
                case 7:
                    return 13;
                case 8:
                    return 15;
                case 9:
                    return 16;
                case 10:
                    return 18;
                case 11:
                    return 20;
                case 12:
                    return 23;
                default:
                    return 1;
            }
        }

        private void ChangeWalls()
        {
            // The new row is added at the old top plus 5.5, and then shifted down with every other
            // wall. Example: with rows at 1.5 and 7, a row is added at 12.5 and the rows then
            // slide to -4, 1.5 and 7.
            AddWall();

            List<GameObject> wallsToDispose = new List<GameObject>();
            foreach (GameObject go in wallObjects)
            {
                // Wall is completed.
                if (go.transform.localPosition.y <= -12)
                {
                    wallsToDispose.Add(go);
                    continue;
                }

                // Wall is moving.
                DOTween.Kill(go);
                wallLastPositions[go.name] -= 5.5f;
                go.transform.DOLocalMoveY(wallLastPositions[go.name], .5f).SetTarget(go).SetEase(Ease.OutBack);
            }

            foreach (GameObject go in wallsToDispose)
            {
                DOTween.Kill(go);
                // Detaching first takes the wall out of the container's child count at once,
                // because Destroy only runs at the end of the frame.
                go.transform.parent = null;
                wallLastPositions.Remove(go.name);
                wallObjects.Remove(go);
                Destroy(go);
            }
        }

        private void AddWall()
        {
            switch (currentWallDirectionLogic)
            {
                case WALL_CREATION_LOGIC.REVERSE:
                case WALL_CREATION_LOGIC.REWARDED:
                default:
                    // REVERSE and REWARDED both switch sides on every row, SAME keeps the previous
                    // side, and RANDOM picks a side at random.
                    isWallDirectionLeft = !isWallDirectionLeft;
                    break;

                case WALL_CREATION_LOGIC.SAME:
                    break;

                case WALL_CREATION_LOGIC.RANDOM:
                    isWallDirectionLeft = Random.Range(0, 2) == 0;
                    break;
            }

            // Calculate position according to last wall position.
            float wallPositionY = 1.5f;
            // The first row of a round goes to 1.5. Every later row goes 5.5 above the highest
            // stored target, which keeps rows evenly spaced even while they are still tweening.
            if (wallContainer.transform.childCount > 0)
            {
                wallPositionY = wallLastPositions.Values.Max() + 5.5f;
            }

            // A rewarded row puts a second paddle, carrying a crystal, where the spike wall would
            // go, so both sides of that row are safe.
            if (currentWallDirectionLogic == WALL_CREATION_LOGIC.REWARDED)
            {
                // Paddle wall.
                GameObject goRewardedPaddle = Instantiate(Resources.Load("Prefabs/PaddleWallPrefab"), wallContainer.transform) as GameObject;
                goRewardedPaddle.name = "rewardedPaddleWall_" + wallCount;
                goRewardedPaddle.transform.localPosition = new Vector3(isWallDirectionLeft ? 4.65f : -4.65f, wallPositionY, 0);
                goRewardedPaddle.transform.localEulerAngles = new Vector3(0, 0, isWallDirectionLeft ? 90 : -90);

                // Rewarded Crystal.
                GameObject goRewardedCrystal = Instantiate(Resources.Load("Prefabs/RewardedCrystal")) as GameObject;
                // The crystal is attached with world position kept and then placed 1.25 units up
                // in the paddle's local space.
                goRewardedCrystal.transform.SetParent(goRewardedPaddle.transform, true);
                goRewardedCrystal.transform.localPosition = new Vector3(0, 1.25f, 0);
                goRewardedCrystal.name = "rewardedCrystal_" + wallCount;

                wallObjects.Add(goRewardedPaddle);
                wallLastPositions.Add(goRewardedPaddle.name, wallPositionY);
            }
            else
            {
                // Spike wall.
                GameObject goSpikeWall = Instantiate(Resources.Load("Prefabs/SpikeWallPrefab"), wallContainer.transform) as GameObject;
                goSpikeWall.name = "spikeWall_" + wallCount;
                goSpikeWall.transform.localPosition = new Vector3(isWallDirectionLeft ? 4.65f : -4.65f, wallPositionY, 0);
                goSpikeWall.transform.localEulerAngles = new Vector3(0, 0, isWallDirectionLeft ? 90 : -90);

                wallObjects.Add(goSpikeWall);
                wallLastPositions.Add(goSpikeWall.name, wallPositionY);
            }

            // Paddle wall.
            GameObject goPaddle = Instantiate(Resources.Load("Prefabs/PaddleWallPrefab"), wallContainer.transform) as GameObject;
            goPaddle.name = "paddleWall_" + wallCount;
            // The paddle always goes on the side opposite the spike or rewarded wall, turned the
            // opposite way.
            goPaddle.transform.localPosition = new Vector3(isWallDirectionLeft ? -4.65f : 4.65f, wallPositionY, 0);
            goPaddle.transform.localEulerAngles = new Vector3(0, 0, isWallDirectionLeft ? -90 : 90);

            wallObjects.Add(goPaddle);
            wallLastPositions.Add(goPaddle.name, wallPositionY);

            wallCount++;
        }

        private void MoveSpikeFromBottom()
        {
            // The bottom spike stays idle below score 10. After that, each hit pulls it down and
            // starts a new rise.
            if (debugMode || score < 10)
                return;

            DOTween.Kill(spikeWallBottom);
            float downDuration = spikeDuration / 2;
            float upDuration = score == 0 ? spikeDuration * 2.5f : spikeDuration * 1.875f;
            // Example with spikeDuration 2: the spike drops to -6.9 in 1 second, waits that long,
            // and then rises linearly to 3 over 3.75 seconds.
            spikeWallBottom.transform.DOLocalMoveY(-6.9f, downDuration).SetTarget(spikeWallBottom).SetEase(Ease.OutBack, downDuration);
            spikeWallBottom.transform.DOLocalMoveY(3, upDuration).SetTarget(spikeWallBottom).SetEase(Ease.Linear).SetDelay(downDuration);
        }

        #endregion

        #region FINALIZERS

        public bool GetIsFirstTouch()
        {
            // Returns true until the first swipe of the round.
            return isFirstSwipe;
        }

        public bool GetIsReadyToStart()
        {
            return isReadyToStart;
        }

        public void SetIsReadyToStart(bool value)
        {
            isReadyToStart = value;
        }

        /// <summary>
        /// Measures the angle at o between the directions to p1 and p2, on a 0 to 360 scale. A zero
        /// o means the points themselves are used as the directions.
        /// </summary>
        public float CalculateAngle360(Vector2 p1, Vector2 p2, Vector2 o = default(Vector2))
        {
            Vector2 v1, v2;
            if (o == new Vector2())
            {
                v1 = p1.normalized;
                v2 = p2.normalized;
            }
            else
            {
                v1 = (p1 - o).normalized;
                v2 = (p2 - o).normalized;
            }
            var angle = Vector2.Angle(v1, v2);
            // Vector2.Angle gives 0 to 180 degrees. When the cross product's z is negative, the
            // turn from v1 to v2 is clockwise, so 30 degrees becomes 330.
            return Mathf.Sign(Vector3.Cross(v1, v2).z) < 0 ? (360f - angle) % 360f : angle;
        }

        #endregion
    }
}
