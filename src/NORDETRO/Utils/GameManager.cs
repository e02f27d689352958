/*
 * Drives screen flow for screens that are BaseScreen components on this same GameObject. Each
 * screen is found by joining screenNamespace with the enum value's name and resolving that string
 * to a type. Awake applies frame-rate, sleep and touch settings, initializes GameObjectManager and
 * DOTween, invokes onGameManagerInit, and shows initialScreen 3 seconds later. ChangeScreen hides
 * the current screen, enables the next one, and after duration plus 0.1 s shows it and records it
 * in currentScreen. isChangingScreens rejects overlapping changes until that delayed step runs.
 * Additive load and unload show or hide a screen without changing currentScreen.
 */
using NORDETRO.Screens;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace NORDETRO.Utils
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Must end with a dot and match the screen classes' namespace: with this value, HomeScreen
        /// resolves to "GAME_NAMESPACE.Screens.HomeScreen". Type.GetType with no assembly name
        /// searches only the calling assembly and the core library.
        /// </summary>
        public string screenNamespace = "GAME_NAMESPACE.Screens.";
        public GameScreenType initialScreen;
        public UnityEvent onGameManagerInit;

        private BaseScreen currentScreen;
        /// <summary>
        /// Set at the start of ChangeScreen and cleared only inside its delayed callback, so for
        /// the whole hide-then-show window it blocks further changes.
        /// </summary>
        private bool isChangingScreens = false;

#pragma warning disable

        private void Awake()
        {
            Input.simulateMouseWithTouches = true;
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Clears GameObjectManager's caches and makes this object the root of its name
            // searches, so it has to run before any lookup by name.
            GameObjectManager.Init(this.gameObject);

            DOTween.KillAll();
            DOTween.Init();
            // Raises DOTween's tweener and sequence capacities to 3000 and 1500.
            DOTween.SetTweensCapacity(3000, 1500);

            if (onGameManagerInit != null) {
                onGameManagerInit.Invoke();
            }
            // The false argument keeps the delay on scaled time, so the 3-second wait stretches or
            // shrinks with Time.timeScale.
            DOVirtual.DelayedCall(3f, () => {
                ChangeScreen(initialScreen);
            }, false);
        }

        private void OnValidate()
        {
            // Runs in the editor when values change. It pins the name to "gameManager", the key
            // under which GameObjectManager.Init caches this object.
            gameObject.name = "gameManager";
        }

        /// <summary>
        /// Each name except NullScreen must equal a BaseScreen class name. NullScreen is passed to
        /// Show as the previous screen when there is none.
        /// </summary>
        public enum GameScreenType
        {
            NullScreen,
            HomeScreen,
            SkinScreen,
            SettingsScreen,
            GamePlayScreen,
            GameOverScreen
        }

        public void ChangeScreen(GameScreenType nextScreenType, float duration = .25f, bool forceChange = false)
        {
            // forceChange skips this guard. With the default duration of 0.25, the next screen
            // appears 0.35 s after the call.
            if (isChangingScreens && !forceChange) return;
            isChangingScreens = true;

            if (currentScreen != null)
            {
                Debug.Log("Changing screen from: " + currentScreen.GetScreenType() + ", to: " + nextScreenType);
                currentScreen.Hide(nextScreenType, duration);
            }

            // A component of the resolved type must already exist on this GameObject; otherwise
            // nextScreen is null and the following line throws.
            BaseScreen nextScreen = gameObject.GetComponent(System.Type.GetType(screenNamespace + nextScreenType)) as BaseScreen;
            nextScreen.SetScreenType(nextScreenType);
            nextScreen.enabled = true;
            // The extra 0.1 s lets the outgoing screen's Hide of the same duration finish before
            // the incoming Show starts.
            DOVirtual.DelayedCall(duration + .1f, () =>
            {
                if (currentScreen != null)
                {
                    // Changing to the current screen keeps it enabled.
                    if (currentScreen != nextScreen) currentScreen.enabled = false;
                    nextScreen.Show(currentScreen.GetScreenType());
                }
                else
                {
                    nextScreen.Show(GameScreenType.NullScreen);
                }
                currentScreen = nextScreen;
                nextScreen = null;

                isChangingScreens = false;
            });
        }

        /// <summary>
        /// Shows a screen alongside the current one. It passes the current screen's type as the
        /// previous type and leaves currentScreen and isChangingScreens untouched.
        /// </summary>
        public void LoadScreenAdditive(GameScreenType screenType)
        {
            BaseScreen screen = gameObject.GetComponent(System.Type.GetType(screenNamespace + screenType)) as BaseScreen;
            screen.SetScreenType(screenType);
            screen.enabled = true;
            Debug.Log("Loading additive screen: " + screenType);

            if (currentScreen != null)
            {
                screen.Show(currentScreen.GetScreenType());
            }
            else
            {
                screen.Show(GameScreenType.NullScreen);
            }
        }

        public void Update()
        {
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            {
                // The first Escape starts an empty 1.5 s tween with this id and shows a toast. A
                // second Escape while that tween runs sends the activity to the background with
                // moveTaskToBack instead of exiting the process.
                if (DOTween.IsTweening("AndroidBackButtonQuit") == true)
                {
                    AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                    currentActivity.Call<bool>("moveTaskToBack", true);
                }
                else
                {
                    AndroidToast.ShowToastNotification("Press BACK button again to quit...");
                    DOVirtual.DelayedCall(1.5f, () => { }).SetId("AndroidBackButtonQuit");
                }
            }
        }

        /// <summary>
        /// The component is disabled at once, before Hide runs with the given duration;
        /// currentScreen is not changed.
        /// </summary>
        public void UnloadScreenAdditive(GameScreenType screenType, float duration = .25f)
        {
            BaseScreen screen = gameObject.GetComponent(System.Type.GetType(screenNamespace + screenType)) as BaseScreen;
            screen.SetScreenType(screenType);
            screen.enabled = false;
            Debug.Log("Unloading additive screen: " + screenType);

            if (currentScreen != null)
            {
                screen.Hide(currentScreen.GetScreenType(), duration);
            }
            else
            {
                screen.Hide(GameScreenType.NullScreen, duration);
            }
        }

        public bool CheckCurrentScreen(GameScreenType checkType)
        {
            // Also false during the 3-second startup delay, before the first ChangeScreen
            // completes.
            if (currentScreen == null) return false;
            if (currentScreen.GetScreenType() == checkType) return true;
            return false;
        }

        /// <summary>
        /// Replaces the tracked screen directly, with no Hide, Show, enable change or update to
        /// isChangingScreens.
        /// </summary>
        public void SetCurrentScreen(BaseScreen overrideCurrentScreenWith)
        {
            currentScreen = overrideCurrentScreenWith;
        }

        public BaseScreen GetCurrentScreen()
        {
            return currentScreen;
        }

        public bool GetIsChangingScreens()
        {
            return isChangingScreens;
        }
    }
}
