/*
 * Lets the player browse, preview and buy ball skins with in-game currency. OnEnable caches scene
 * objects and reads the unlocked-skin indices and the selected skin from PlayerPrefs.
 * SetCurrentSkin wraps the index and previews either the real sprite or a locked look with an
 * unlock button. The unlock handler spends currency, saves the list and calls SetCurrentSkin
 * again. The back button saves the previewed skin only if it is usable and otherwise reverts to
 * the saved one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SA.Common.Pattern;
using NORDETRO.Utils;
using NORDETRO.Screens;
using Pendulum.Objects;
using Pendulum.Utils;
using Pendulum.Animations;

namespace Pendulum.Screens
{
	public class SkinScreen : BaseScreen
	{
		PendulumBall pendulumBallComponent;
		GameObject skinUnlockButton;
		GameObject skinUnlockPriceText;
		GameObject skinUnlockParticles;

		public Sprite[] playerSkins;
		/// <summary>
		/// Indexed in parallel with playerSkins, so it needs an entry for every skin index that can
		/// be shown as locked.
		/// </summary>
		public int[] playerSkinsUnlockPrices;
		public Color lockedSkinColor = Color.black;
		public Sprite lockedSkinSprite;

		/// <summary>
		/// Indices of owned skins, mirrored in the comma-separated "playerUnlockedSkins" pref.
		/// </summary>
		List<int> unlockedPlayerSkins;
		int currentPlayerSkin;

		public SkinScreen() {}

		public override void Awake()
		{
			base.Awake();
		}
		
		void OnEnable()
		{
			pendulumBallComponent = GameObjectManager.GetObjectByName("pendulumBall").GetComponent<PendulumBall>();

			skinUnlockButton = GameObjectManager.GetObjectByName("skinUnlockButton");
			skinUnlockPriceText = GameObjectManager.GetObjectByName("skinUnlockPriceText");
			skinUnlockParticles = GameObjectManager.GetObjectByName("skinUnlockParticles");
			
			unlockedPlayerSkins = new List<int>();
			// The default "0" means skin 0 is owned on a fresh install. int.Parse throws if any
			// entry is not a number.
			string[] unlockedPlayerSkinsArray = PlayerPrefs.GetString("playerUnlockedSkins", "0").Split(',');
			for(int i = 0; i < unlockedPlayerSkinsArray.Length; i++)
			{
				unlockedPlayerSkins.Add(int.Parse(unlockedPlayerSkinsArray[i]));
			}

			currentPlayerSkin = PlayerPrefs.GetInt("playerSkin", 0);
			// The counter is 1-based: index 2 of 5 skins shows "3/5".
			GameObjectManager.GetObjectByName("skinIDText").GetComponent<Text>().text = (currentPlayerSkin+1) + "/" + playerSkins.Length;

			GameObjectManager.GetObjectByName("skinCrystalCountText").GetComponent<Text>().text = GamePreferenceManager.GetCurrencyAmount().ToString();
		}

		public override void Show(GameManager.GameScreenType prevScreenType)
		{
			base.Show(prevScreenType);

			ScreenTweenPresets.ShowSkinScreenUI().OnComplete(() =>
			{
				// The unlock button and price are hidden instantly. SetCurrentSkin brings them
				// back only for locked skins.
				TweenManager.FadeOut("skinUnlockButton", 0f, 0f);
				TweenManager.FadeOut("skinUnlockPriceText", 0f, 0f);

				GameObjectManager.GetObjectByName("skinRewardedVideoButton").GetComponent<Button>().onClick.RemoveAllListeners();
				GameObjectManager.GetObjectByName("skinRewardedVideoButton").GetComponent<Button>().onClick.AddListener(() => 
				{
					// The video button is hidden at once so it can't be tapped again while the ad
					// plays. The shown count is increased whether or not the video finishes.
					TweenManager.FadeOut("skinRewardedVideoButton", 0f, 0f, true);
					GamePreferenceManager.IncreaseRewardedVideoShownCount();
					
					GameAnalyticsManager.SendEvent("Rewarded Video Shown");

					// Only a finished video runs this callback, which adds 20 currency, refreshes
					// the counter and records the finish.
					GameAdsManager.ShowRewardedVideo(() =>
					{
						GamePreferenceManager.IncreaseCurrencyAmountBy(20);
						GameObjectManager.GetObjectByName("skinCrystalCountText").GetComponent<Text>().text = GamePreferenceManager.GetCurrencyAmount().ToString();
						
						GamePreferenceManager.IncreaseRewardedVideoFinishedCount();
						
						GameAnalyticsManager.SendEvent("Rewarded Video Finished");
					});
				});

				// Prev and next clicks are ignored while the unlock button or price is mid-tween,
				// so slides don't overlap. Out-of-range indices are wrapped in SetCurrentSkin.
				GameObjectManager.GetObjectByName("skinPrevButton").GetComponent<Button>().onClick.AddListener(() => { if(DOTween.IsTweening(skinUnlockButton) || DOTween.IsTweening(skinUnlockPriceText)) return; SetCurrentSkin(currentPlayerSkin - 1); });
				GameObjectManager.GetObjectByName("skinNextButton").GetComponent<Button>().onClick.AddListener(() => { if(DOTween.IsTweening(skinUnlockButton) || DOTween.IsTweening(skinUnlockPriceText)) return; SetCurrentSkin(currentPlayerSkin + 1); });
				GameObjectManager.GetObjectByName("skinBackButton").GetComponent<Button>().onClick.AddListener(() => 
				{
					// The choice is saved only if the skin is owned or the all-skins purchase is
					// active. Otherwise the preview is reset to the saved skin before leaving.
					if(unlockedPlayerSkins.Contains(currentPlayerSkin) || GameIAPManager.Get_NoAds_AllSkins_Status() == GameIAPManager.IAP_STATUS_PURCHASED)
					{
						PlayerPrefs.SetInt("playerSkin", currentPlayerSkin);
						PlayerPrefs.Save();
					}
					else
					{
						SetCurrentSkin(PlayerPrefs.GetInt("playerSkin", 0));
					}

					gameManager.ChangeScreen(GameManager.GameScreenType.HomeScreen, 0.25f, false);
				});
			});
		}

		public override void Hide(GameManager.GameScreenType nextScreenType, float duration = 0.5f)
		{
			base.Hide(nextScreenType, duration);

			GameObjectManager.GetObjectByName("skinPrevButton").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObjectManager.GetObjectByName("skinNextButton").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObjectManager.GetObjectByName("skinUnlockButton").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObjectManager.GetObjectByName("skinBackButton").GetComponent<Button>().onClick.RemoveAllListeners();
			ScreenTweenPresets.HideSkinScreenUI(duration, true);
		}

		/// <summary>
		/// Any negative index becomes the last skin and any index past the end becomes 0. With 5
		/// skins, -1 gives 4 and 5 gives 0.
		/// </summary>
		public void SetCurrentSkin(int skinIndex)
		{
			if(skinIndex < 0)
				skinIndex = playerSkins.Length - 1;
			else if(skinIndex > playerSkins.Length-1)
				skinIndex = 0;

			currentPlayerSkin = skinIndex;
			GameObjectManager.GetObjectByName("skinIDText").GetComponent<Text>().text = (currentPlayerSkin+1) + "/" + playerSkins.Length;

			pendulumBallComponent.transform.localEulerAngles = Vector3.zero;

			// A usable skin is shown in white with its real sprite, its unlock handler is removed,
			// and the button and price slide out.
			if(unlockedPlayerSkins.Contains(skinIndex) || GameIAPManager.Get_NoAds_AllSkins_Status() == GameIAPManager.IAP_STATUS_PURCHASED)
			{
				pendulumBallComponent.GetComponent<SpriteRenderer>().color = Color.white;
				pendulumBallComponent.ChangeBallSprite(playerSkins[skinIndex]);
				skinUnlockButton.GetComponent<Button>().onClick.RemoveAllListeners();
				
				TweenManager.SlideOut("skinUnlockButton", 0.15f, 0f, 100f);
				TweenManager.SlideOut("skinUnlockPriceText", 0.15f, 0f, 100f);
			}
			else
			{
				// A locked skin gets lockedSkinColor, the locked sprite and its price. The video
				// button fades in only if a rewarded video is ready.
				pendulumBallComponent.GetComponent<SpriteRenderer>().color = lockedSkinColor;
				pendulumBallComponent.ChangeBallSprite(lockedSkinSprite);

				TweenManager.SlideIn("skinUnlockButton", 0.25f, 0f, 100f);
				TweenManager.SlideIn("skinUnlockPriceText", 0.25f, 0f, 100f);
				skinUnlockPriceText.GetComponent<Text>().text = playerSkinsUnlockPrices[skinIndex].ToString();

				if(GameAdsManager.IsRewardedVideoReady())
				{
					TweenManager.FadeIn("skinRewardedVideoButton", 0.25f, 0.2f);
				}

				skinUnlockButton.GetComponent<Button>().onClick.RemoveAllListeners();
				// The handler captures skinIndex, so it buys the skin that was shown when it was
				// bound.
				skinUnlockButton.GetComponent<Button>().onClick.AddListener(() => 
				{
					// With 150 currency and a price of 100, the balance drops to 50 and the index
					// is added to the owned list.
					if(GamePreferenceManager.GetCurrencyAmount() >= playerSkinsUnlockPrices[skinIndex])
					{
						GamePreferenceManager.SetCurrencyAmount(GamePreferenceManager.GetCurrencyAmount() - playerSkinsUnlockPrices[skinIndex]);
						unlockedPlayerSkins.Add(skinIndex);

						// The string is rebuilt as ",0,3" and the first character is cut to give
						// "0,3". The list has just gained an entry, so the string is not empty
						// when the comma is cut.
						string unlockedSkins = string.Empty;
						for(int i = 0; i < unlockedPlayerSkins.Count; i++)
						{
							unlockedSkins += "," + unlockedPlayerSkins[i];
						}
						unlockedSkins = unlockedSkins.Substring(1);

						PlayerPrefs.SetString("playerUnlockedSkins", unlockedSkins);
						PlayerPrefs.Save();

						GameObjectManager.GetObjectByName("skinCrystalCountText").GetComponent<Text>().text = GamePreferenceManager.GetCurrencyAmount().ToString();
						// Calling again with the same index now takes the owned branch, which
						// tints the ball white, sets the real sprite and slides the unlock UI out.
						SetCurrentSkin(skinIndex);

						// Particles move to the ball's x and y but keep their own z.
						skinUnlockParticles.transform.position = new Vector3(pendulumBallComponent.transform.position.x, pendulumBallComponent.transform.position.y, skinUnlockParticles.transform.position.z);
						skinUnlockParticles.GetComponent<ParticleSystem>().Play();
						
						GameAnalyticsManager.SendEvent("Skin Unlocked");

						// The achievement is unlocked and reported only while its progress is
						// below 100.
						if(Singleton<UM_GameServiceManager>.Instance.GetAchievementProgress("Achievement_UnlockSkin") < 100f)
						{
							GameAnalyticsManager.SendEvent("Achievement_UnlockSkin");
							Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Achievement_UnlockSkin");
						}
					}
					else
					{
						// When currency is short, the button plays a short rotation instead of
						// buying, unless a tween on it is already running.
						if(DOTween.IsTweening(GameObjectManager.GetObjectByName("skinUnlockButton")))
							return;

						TweenManager.KillTweensOf("skinUnlockButton");
						TweenManager.RotateLoop("skinUnlockButton", 0.1f, 0f, 1, 10f);
					}
				});
			}
		}
	}
}
