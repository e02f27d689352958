/*
 * Runs the settings menu. Show sets the sound and music icons from the current mute status, then
 * binds the sound, music, rate, restore and back buttons once the show tween ends. The rate and
 * restore buttons are cleared before their handlers are added. The sound, music and back handlers
 * are added without clearing, and Hide removes them, so each Show and Hide pair leaves one handler
 * per button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using NORDETRO.Utils;
using NORDETRO.Screens;
using Pendulum.Utils;
using Pendulum.Animations;

namespace Pendulum.Screens
{
	public class SettingsScreen : BaseScreen
	{
		/// <summary>
		/// The icon's sprite always follows SoundManager's sound status: a true status shows
		/// soundUnMuteSprite and false shows soundMuteSprite.
		/// </summary>
		public Image soundButton;
		public Sprite soundMuteSprite;
		public Sprite soundUnMuteSprite;
		
		public Image musicButton;
		public Sprite musicMuteSprite;
		public Sprite musicUnMuteSprite;

		public SettingsScreen() {}

		public override void Awake()
		{
			base.Awake();
		}

		void OnEnable()
		{
		}

		void Update()
		{
		}

		public override void Show(GameManager.GameScreenType prevScreenType)
		{
			base.Show(prevScreenType);

			// Icons are set before the tween starts, so they are correct while the panel slides
			// in.
			soundButton.sprite = SoundManager.GetInstance().GetSoundMuteStatus() ? soundUnMuteSprite : soundMuteSprite;
			musicButton.sprite = SoundManager.GetInstance().GetMusicMuteStatus() ? musicUnMuteSprite : musicMuteSprite;

			ScreenTweenPresets.ShowSettingsScreenUI().OnComplete(() =>
			{
				GameObjectManager.GetObjectByName("settingsSoundButton").GetComponent<Button>().onClick.AddListener(() => 
				{
					// The status is toggled first and then read back, so the icon shows the state
					// after the toggle.
					SoundManager.GetInstance().ToggleSound();
					
					soundButton.sprite = SoundManager.GetInstance().GetSoundMuteStatus() ? soundUnMuteSprite : soundMuteSprite;
				});

				GameObjectManager.GetObjectByName("settingsMusicButton").GetComponent<Button>().onClick.AddListener(() => 
				{
					SoundManager.GetInstance().ToggleMusic();
					
					musicButton.sprite = SoundManager.GetInstance().GetMusicMuteStatus() ? musicUnMuteSprite : musicMuteSprite;
				});

				GameObjectManager.GetObjectByName("settingsRateButton").GetComponent<Button>().onClick.RemoveAllListeners();
				GameObjectManager.GetObjectByName("settingsRateButton").GetComponent<Button>().onClick.AddListener(() => 
				{
					// Only Android and iPhone players have a branch. On any other platform, such
					// as the editor, the button does nothing.
					if(Application.platform == RuntimePlatform.Android)
					{
						AndroidNativeUtility.RedirectToGooglePlayRatingPage("https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_NAME");
					}
					else if(Application.platform == RuntimePlatform.IPhonePlayer)
					{
						IOSNativeUtility.RedirectToAppStoreRatingPage("YOUR_APP_STORE_ID");
					}
				});

				GameObjectManager.GetObjectByName("settingsRestoreButton").GetComponent<Button>().onClick.RemoveAllListeners();
				GameObjectManager.GetObjectByName("settingsRestoreButton").GetComponent<Button>().onClick.AddListener(() => 
				{
					// The restore request is made and the screen returns home straight away,
					// without waiting for the restore result.
					GameIAPManager.RestorePurchases();
					gameManager.ChangeScreen(GameManager.GameScreenType.HomeScreen, 0.25f, false);
				});

				GameObjectManager.GetObjectByName("settingsBackButton").GetComponent<Button>().onClick.AddListener(() => { gameManager.ChangeScreen(GameManager.GameScreenType.HomeScreen, 0.25f, false); });
			});
		}

		public override void Hide(GameManager.GameScreenType nextScreenType, float duration = 0.5f)
		{
			base.Hide(nextScreenType, duration);

			// These three buttons are the ones Show adds to without clearing. Removing their
			// listeners here stops handlers from stacking on the next Show.
			GameObjectManager.GetObjectByName("settingsSoundButton").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObjectManager.GetObjectByName("settingsMusicButton").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObjectManager.GetObjectByName("settingsBackButton").GetComponent<Button>().onClick.RemoveAllListeners();
			ScreenTweenPresets.HideSettingsScreenUI(duration, true);
		}
	}
}
