/*
 * Static show and hide presets for each screen, each starting its tweens through TweenManager on
 * scene objects looked up by name and returning one tween for callers to wait on or chain. Most
 * Show presets first reveal the screen container with a zero-length fade and then animate its
 * children. Most Hide presets pass one duration and disableOnHide flag to every child. They return
 * the container fade, given 0.01 s more so it ends last. The pendulum and core pairs animate only
 * a fader object.
 */
using UnityEngine;

using DG.Tweening;

using NORDETRO.Utils;















namespace Pendulum.Animations
{

	public class ScreenTweenPresets
	{

		/// <summary>
		/// Reveals the title container at once, brings both title parts in, then sets them moving;
		/// a 1.45 s empty tween is returned instead of any of these, giving callers a fixed wait.
		/// </summary>
		public static Tween ShowGameTitle ()
		{
			
			TweenManager.FadeIn ("gameTitle", 0.0f);
			TweenManager.SlideIn ("gameTitleSwing", 0.5f, 0.10f, 200);
			TweenManager.SlideIn ("gameTitleSwift", 0.5f, 0.10f, 200);
			TweenManager.MoveYLoop ("gameTitleSwing", 1f, 0.6f, 20);
			TweenManager.MoveYLoop ("gameTitleSwift", 1f, 0.6f, 20);

			return TweenManager.EmptyTween (1.45f);

		}

		public static Tween HideGameTitle (float duration = 0.25f, bool disableOnHide = true)
		{
			
			TweenManager.SlideOut ("gameTitleSwing", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("gameTitleSwift", duration, 0.0f, 200, disableOnHide);
			
			// The container fade runs 0.01 s longer than the slides, e.g. 0.26 s against 0.25 s by
			// default, so the returned tween outlasts both title parts.
			return TweenManager.FadeOut ("gameTitle", duration + 0.01f, 0.0f, disableOnHide);
		}







		/// <summary>
		/// The pairing is inverted: Show fades the fader out and Hide fades it in, and only the
		/// fader is animated.
		/// </summary>
		public static Tween ShowPendulumObjects ()
		{
			return TweenManager.FadeOut ("pendulumObjectsFader", 0.5f);
		}

		/// <summary>
		/// Uses the caller's duration, 0.25 s by default, where ShowPendulumObjects always takes
		/// 0.5 s.
		/// </summary>
		public static Tween HidePendulumObjects (float duration = 0.25f, bool disableOnHide = true)
		{
			return TweenManager.FadeIn ("pendulumObjectsFader", duration);
		}







		/// <summary>
		/// Same inverted fader pattern, on the core objects' fader.
		/// </summary>
		public static Tween ShowCoreObjects ()
		{
			return TweenManager.FadeOut ("coreObjectsFader", 0.5f);
		}

		public static Tween HideCoreObjects (float duration = 0.25f, bool disableOnHide = true)
		{
			return TweenManager.FadeIn ("coreObjectsFader", duration);
		}









		/// <summary>
		/// The three side buttons get third arguments of 0.05, 0.10 and 0.15, so they arrive one
		/// after another.
		/// </summary>
		public static Tween ShowHomeScreenUI ()
		{
			
			TweenManager.FadeIn ("homeScreen", 0.0f);
			TweenManager.FadeIn ("homeTapText", 0.5f);
			TweenManager.FadeIn ("homeTapIcon", 0.5f);
			TweenManager.BlinkLoop ("homeTapText", 0.5f, 0.5f);
			TweenManager.BlinkLoop ("homeTapIcon", 0.5f, 0.5f);
			TweenManager.ScaleIn ("homeSettingsButton", 0.5f, 0.05f);
			TweenManager.ScaleIn ("homeSkinButton", 0.5f, 0.10f);
			TweenManager.ScaleIn ("homeLeaderboardsButton", 0.5f, 0.15f);
			// The play button's tween, with 0.6 as its third argument, is the one returned.
			return TweenManager.FadeIn ("homePlayButton", 0.0f, 0.6f);

		}

		public static Tween HideHomeScreenUI (float duration = 0.25f, bool disableOnHide = true)
		{
			
			TweenManager.FadeOut ("homeTapText", duration, 0.0f, disableOnHide);
			TweenManager.FadeOut ("homeTapIcon", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("homeSkinButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("homeLeaderboardsButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("homeSettingsButton", duration, 0.0f, disableOnHide);
			TweenManager.FadeOut ("homePlayButton", duration, 0.0f, disableOnHide);
			
			// Given 0.01 s more than the children, so the returned tween finishes last.
			return TweenManager.FadeOut ("homeScreen", duration + 0.01f, 0.0f, disableOnHide);
		}









		public static Tween ShowSkinScreenUI ()
		{
			
			TweenManager.FadeIn ("skinScreen", 0.0f);
			TweenManager.ScaleIn ("skinBackground", 0.5f, 0.10f);
			// The crystal count, arrows, skin id and back button follow with third arguments from
			// 0.20 up to 0.6.
			TweenManager.SlideIn ("skinCrystalCountText", 0.5f, 0.20f, 200, false);
			TweenManager.SlideIn ("skinPrevButton", 0.5f, 0.30f, 200);
			TweenManager.SlideIn ("skinNextButton", 0.5f, 0.40f, 200);
			TweenManager.SlideIn ("skinIDText", 0.5f, 0.40f, 200);
			return TweenManager.SlideIn ("skinBackButton", 0.5f, 0.6f, 200);

		}

		/// <summary>
		/// Unlike most Hide presets, the container fade starts first and the back button slide is
		/// returned. It also fades out the unlock price, unlock and rewarded video elements, which
		/// ShowSkinScreenUI does not animate.
		/// </summary>
		public static Tween HideSkinScreenUI (float duration = 0.25f, bool disableOnHide = true)
		{
			
			TweenManager.FadeOut ("skinScreen", duration + 0.01f, 0.0f, disableOnHide);
			TweenManager.FadeOut ("skinBackground", duration, 0.0f, disableOnHide);
			TweenManager.SlideOut ("skinCrystalCountText", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("skinPrevButton", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("skinNextButton", duration, 0.0f, 200, disableOnHide);
			TweenManager.FadeOut ("skinIDText", duration, 0.0f, disableOnHide);
			TweenManager.FadeOut ("skinUnlockPriceText", duration, 0.0f, disableOnHide);
			TweenManager.FadeOut ("skinUnlockButton", duration, 0.0f, disableOnHide);
			TweenManager.FadeOut ("skinRewardedVideoButton", duration, 0.0f, disableOnHide);
			return TweenManager.SlideOut ("skinBackButton", duration, 0.0f, 200, disableOnHide);
		}







		public static Tween ShowSettingsScreenUI ()
		{

			TweenManager.FadeIn ("settingsScreen", 0.0f);
			TweenManager.ScaleIn ("settingsRateButton", 0.5f, 0.1f);
			TweenManager.ScaleIn ("settingsSoundButton", 0.5f, 0.2f);
			TweenManager.ScaleIn ("settingsMusicButton", 0.5f, 0.3f);
			TweenManager.ScaleIn ("settingsRestoreButton", 0.5f, 0.3f);
			// Each credit label and its name share a third argument (0.40, 0.50, 0.60), so they
			// move as a row.
			TweenManager.SlideIn ("settingsCreditsDesignCodeArtText", 0.5f, 0.40f, 200, false);
			TweenManager.SlideIn ("settingsCreditsDesignCodeArtName", 0.5f, 0.40f, 200);
			TweenManager.SlideIn ("settingsCreditsAdditionalArtText", 0.5f, 0.50f, 200, false);
			TweenManager.SlideIn ("settingsCreditsAdditionalArtName", 0.5f, 0.50f, 200);
			TweenManager.SlideIn ("settingsCreditsMusicText", 0.5f, 0.60f, 200, false);
			TweenManager.SlideIn ("settingsCreditsMusicName", 0.5f, 0.60f, 200);
			return TweenManager.SlideIn ("settingsBackButton", 0.5f, 0.7f, 200);

		}

		public static Tween HideSettingsScreenUI (float duration = 0.25f, bool disableOnHide = true)
		{
			
			TweenManager.ScaleOut ("settingsRateButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("settingsSoundButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("settingsMusicButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("settingsRestoreButton", duration, 0.0f, disableOnHide);
			TweenManager.SlideOut ("settingsCreditsDesignCodeArtText", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("settingsCreditsDesignCodeArtName", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("settingsCreditsAdditionalArtText", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("settingsCreditsAdditionalArtName", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("settingsCreditsMusicText", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("settingsCreditsMusicName", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("settingsBackButton", duration, 0.0f, 200, disableOnHide);

			return TweenManager.FadeOut ("settingsScreen", duration + 0.01f, 0.0f, disableOnHide);
		}







		/// <summary>
		/// Hides all nine combo titles and the score text at once with zero duration; a 0.2 s empty
		/// tween is returned.
		/// </summary>
		public static Tween ShowGamePlayScreenUI ()
		{

			TweenManager.FadeIn ("gamePlayScreen", 0.0f);
			
			// Indices 1 to 9 match the clamp in ShowGamePlayComboTitle.
			for (int i = 1; i < 10; i++)
				TweenManager.FadeOut ("gamePlayComboTitle_" + i, 0);
			TweenManager.FadeOut ("gamePlayScoreText", 0);

			return TweenManager.EmptyTween (0.2f);

		}

		public static Tween ShowGamePlayComboTitle (int comboCount)
		{
			// Counts above 9 reuse the last title, e.g. a combo of 12 shows gamePlayComboTitle_9.
			if (comboCount > 9)
				comboCount = 9;

			GameObject	comboTitle				= GameObjectManager.GetObjectByName ("gamePlayComboTitle_" + comboCount);
			Vector3		comboTitleInitialPosition		= comboTitle.transform.localPosition;
			// While the title still has tweens targeting it, a repeated combo does not restart it
			// and a 0.5 s empty tween is returned.
			if (DOTween.IsTweening (comboTitle))
				return TweenManager.EmptyTween (0.5f);
			
			return TweenManager.FadeIn (comboTitle, 0.25f)
			.OnComplete (() => {
				TweenManager.SlideOut (comboTitle, 0.25f, 0.5f, -200, false);
				// The rise targets the title so the check above sees it. OnKill also runs when
				// DOTween kills a finished tween under its default auto-kill, restoring the
				// captured position for the next combo. E.g. from y 0 it moves to 200 over 0.75 s,
				// then is reset to 0.
				comboTitle.transform.DOLocalMoveY (comboTitleInitialPosition.y + 200, 0.75f, false).SetTarget (comboTitle).SetEase (Ease.OutCubic).OnKill (() => {
					comboTitle.transform.localPosition = comboTitleInitialPosition;
				});
			});
		}

		public static Tween HideGamePlayScreenUI (float duration = 0.25f, bool disableOnHide = true)
		{

			// Combo titles vanish at once, while the other elements use the duration.
			for (int i = 1; i < 10; i++)
				TweenManager.FadeOut ("gamePlayComboTitle_" + i, 0, 0.0f, disableOnHide);

			TweenManager.FadeOut ("gamePlayTutorialSwipeAnimation", duration, 0.0f, disableOnHide);
			TweenManager.FadeOut ("gamePlayTutorialSwipeText", duration, 0.0f, disableOnHide);
			TweenManager.FadeOut ("gamePlayScoreText", duration, 0.0f, disableOnHide);

			return TweenManager.FadeOut ("gamePlayScreen", duration + 0.01f, 0.0f, disableOnHide);
		}







		public static Tween ShowGameOverScreenUI ()
		{
			
			TweenManager.FadeIn ("gameOverScreen", 0);
			// The score rows follow at 0.1 and 0.2, the four buttons at 0.4 to 0.7.
			TweenManager.ScaleIn ("gameOverBackground", 0.5f, 0);
			TweenManager.SlideIn ("gameOverCurrentScoreText", 0.5f, 0.1f, 200, false);
			TweenManager.SlideIn ("gameOverCrystalCountIcon", 0.5f, 0.2f, 200, false);
			TweenManager.SlideIn ("gameOverCrystalCountText", 0.5f, 0.2f, 200);
			TweenManager.SlideIn ("gameOverHighScoreIcon", 0.5f, 0.2f, 200, false);
			TweenManager.SlideIn ("gameOverHighScoreText", 0.5f, 0.2f, 200);
			TweenManager.ScaleIn ("gameOverShareButton", 0.5f, 0.4f);
			TweenManager.ScaleIn ("gameOverAchievementsButton", 0.5f, 0.5f);
			TweenManager.ScaleIn ("gameOverRestartButton", 0.5f, 0.6f);
			return TweenManager.ScaleIn ("gameOverLeaderboardsButton", 0.5f, 0.7f);

		}

		/// <summary>
		/// Also fades out the purchase and rewarded video buttons, which ShowGameOverScreenUI does
		/// not animate.
		/// </summary>
		public static Tween HideGameOverScreenUI (float duration = 0.25f, bool disableOnHide = true)
		{
			
			TweenManager.FadeOut ("gameOverBackground", duration, 0.0f, disableOnHide);
			TweenManager.SlideOut ("gameOverCurrentScoreText", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("gameOverCrystalCountIcon", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("gameOverCrystalCountText", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("gameOverHighScoreIcon", duration, 0.0f, 200, disableOnHide);
			TweenManager.SlideOut ("gameOverHighScoreText", duration, 0.0f, 200, disableOnHide);
			TweenManager.FadeOut ("gameOverPurchaseButton", duration, 0.0f, disableOnHide);
			TweenManager.FadeOut ("gameOverRewardedVideoButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("gameOverAchievementsButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("gameOverRestartButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("gameOverLeaderboardsButton", duration, 0.0f, disableOnHide);
			TweenManager.ScaleOut ("gameOverShareButton", duration, 0.0f, disableOnHide);
			
			return TweenManager.FadeOut ("gameOverScreen", duration + 0.01f, 0.0f, disableOnHide);
		}
	}
	
}
