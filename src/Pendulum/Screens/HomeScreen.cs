/*
 * Runs the home menu and the app's start-up services. OnGameInit subscribes to leaderboard
 * connection changes, starts the game services, the in-app purchase manager and the ads manager,
 * and snaps every screen's UI group to hidden. Show starts the music, loads the gameplay screen
 * additively and binds the four menu buttons once the home UI tween ends. Hide tweens out the
 * title and home UI, and the pendulum objects as well when the next screen is settings.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using NORDETRO.Utils;
using NORDETRO.Screens;
using Pendulum.Objects;
using Pendulum.Utils;
using Pendulum.Animations;
using SA.Common.Pattern;

namespace Pendulum.Screens
{
	public class HomeScreen : BaseScreen
	{
		/// <summary>
		/// Time.time of the last service initialization that got past the throttle in
		/// InitializeServices; zero means none yet.
		/// </summary>
		float lastCallInitializeServices = 0f;

		public HomeScreen() {}

		public override void Awake()
		{
			base.Awake();
		}
		
		public void OnGameInit()
		{
			// A new handler is added each time OnGameInit runs. On connect it takes the larger of
			// the public and social all-time scores, cast to int, and compares it with the local
			// high score. Server 120 against local 90 sets local to 120; server 50 against local
			// 90 submits 90 instead.
			UM_GameServiceManager.OnConnectionStateChnaged += (UM_ConnectionState connectionState) =>
			{
				if(connectionState == UM_ConnectionState.CONNECTED)
				{
					int score = Mathf.Max((int)Singleton<UM_GameServiceManager>.Instance.GetCurrentPlayerScore("MainLeaderboard", UM_TimeSpan.AllTime, UM_CollectionType.Public).LongScore, (int)Singleton<UM_GameServiceManager>.Instance.GetCurrentPlayerScore("MainLeaderboard", UM_TimeSpan.AllTime, UM_CollectionType.Social).LongScore);

					if(score >= GamePreferenceManager.GetHighScore())
					{
						GamePreferenceManager.SetHighScore(score);
					}
					else
					{
						Singleton<UM_GameServiceManager>.Instance.SubmitScore("MainLeaderboard", GamePreferenceManager.GetHighScore());
					}
				}
			};

			// Zeroing the stamp lets a call made at Time.time 0 pass the guard below, because then
			// neither condition in its outer test is true.
			lastCallInitializeServices = 0f;
			InitializeServices();
			
			ScreenTweenPresets.HideGameTitle(0f, true);
			ScreenTweenPresets.HideCoreObjects(0f, true);
			ScreenTweenPresets.HideHomeScreenUI(0f, true);
			ScreenTweenPresets.HideSettingsScreenUI(0f, true);
			ScreenTweenPresets.HideSkinScreenUI(0f, true);
			ScreenTweenPresets.HideGamePlayScreenUI(0f, true);
			ScreenTweenPresets.HideGameOverScreenUI(0f, true);
		}

		void InitializeServices()
		{
			// The call is skipped when a stamp or elapsed time exists and less than 30 seconds
			// have passed since the stamp. With last 10 and now 25, the gap is 15 and the call
			// returns. With no stamp and now 12, the gap of 12 also returns.
			if(lastCallInitializeServices > 0f || Time.time > 0f)
			{
				if(Time.time - lastCallInitializeServices < 30f)
					return;
			}

			Debug.Log("Checking services and initializing if not already.");

			// The stamp is set before the services start, so OnEnable calls in the next 30 seconds
			// return early.
			lastCallInitializeServices = Time.time;
			
			if(!Singleton<UM_GameServiceManager>.Instance.IsConnected)
				Singleton<UM_GameServiceManager>.Instance.Connect();
			
			GameIAPManager.Init();
			
			GameAdsManager.Init();
		}
		
		/// <summary>
		/// Runs each time the object becomes active. It tries the throttled service start, then
		/// preloads an interstitial ad.
		/// </summary>
		void OnEnable()
		{
			InitializeServices();
			GameAdsManager.LoadInterstitial();
		}

		public override void Show(GameManager.GameScreenType prevScreenType)
		{
			base.Show(prevScreenType);
			
			SoundManager.GetInstance().StartMusic(SoundManager.GetInstance().gameMusic, true);
			
			// The gameplay screen loads additively, so it is already present when the play button
			// switches to it.
			gameManager.LoadScreenAdditive(GameManager.GameScreenType.GamePlayScreen);
			
			ScreenTweenPresets.ShowGameTitle();
			// Buttons are bound only after the show tween completes, so taps during the animation
			// do nothing. Clearing listeners before adding keeps exactly one handler per button
			// across repeated Shows.
			ScreenTweenPresets.ShowHomeScreenUI().OnComplete(() =>
			{
				GameObjectManager.GetObjectByName("homePlayButton").GetComponent<Button>().onClick.RemoveAllListeners();
				GameObjectManager.GetObjectByName("homePlayButton").GetComponent<Button>().onClick.AddListener(() => { gameManager.ChangeScreen(GameManager.GameScreenType.GamePlayScreen, 0.25f, false); });

				GameObjectManager.GetObjectByName("homeSkinButton").GetComponent<Button>().onClick.RemoveAllListeners();
				GameObjectManager.GetObjectByName("homeSkinButton").GetComponent<Button>().onClick.AddListener(() => { gameManager.ChangeScreen(GameManager.GameScreenType.SkinScreen, 0.25f, false); });

				GameObjectManager.GetObjectByName("homeLeaderboardsButton").GetComponent<Button>().onClick.RemoveAllListeners();
				GameObjectManager.GetObjectByName("homeLeaderboardsButton").GetComponent<Button>().onClick.AddListener(() => { Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI("MainLeaderboard"); });

				GameObjectManager.GetObjectByName("homeSettingsButton").GetComponent<Button>().onClick.RemoveAllListeners();
				GameObjectManager.GetObjectByName("homeSettingsButton").GetComponent<Button>().onClick.AddListener(() => { gameManager.ChangeScreen(GameManager.GameScreenType.SettingsScreen, 0.25f, false); });
			});
		}

		public override void Hide(GameManager.GameScreenType nextScreenType, float duration = 0.5f)
		{
			base.Hide(nextScreenType, duration);

			// Only the move to settings hides the pendulum objects. Other next screens keep them
			// visible.
			if(nextScreenType == GameManager.GameScreenType.SettingsScreen)
			{
				ScreenTweenPresets.HidePendulumObjects(duration, true);
			}

			ScreenTweenPresets.HideGameTitle(duration, true);
			ScreenTweenPresets.HideHomeScreenUI(duration, true);
		}
	}
}
