/*
 * Static helpers that build DOTween animations on GameObjects: alpha fades and blinking, position
 * and rotation loops, scale and slide in/out. Each effect has a string overload that looks the
 * object up by name and passes it to the GameObject overload, which does the work. Every
 * GameObject overload except FadeOut first schedules a delayed SetActive(true), and when
 * disableOnComplete is set also a delayed SetActive(false); both are unscaled-time delayed calls
 * with no target. Every effect tween is tagged with SetTarget(target), so KillTweensOf and
 * KillTweensByTagName stop a target's effects as a group, but they do not cancel those activation
 * calls. Many tweens register OnKill callbacks that restore the value captured at call time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace NORDETRO.Utils
{
    /// <summary>
    /// Holds no fields; the only shared state is DOTween's global set of running tweens, looked up
    /// by target or id.
    /// </summary>
    public class TweenManager
    {
        #region Alpha

        //FadeIn
        public static Tween FadeIn(string targetName, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            // The name is resolved through GameObjectManager.GetObjectByName, and every other
            // string overload below follows the same pattern.
            return FadeIn(GameObjectManager.GetObjectByName(targetName), duration, delay, disableOnComplete);
        }

        public static Tween FadeIn(GameObject target, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);

            // This kills every tween tagged with this target, including move or scale effects
            // started earlier, so the composite effects below call FadeIn or FadeOut before they
            // create their own tweens.
            KillTweensOf(target);

            // Alpha drops to zero at once rather than after the delay, so the object stays
            // invisible while it waits.
            SetAlpha(target, 0f);

            // The fade always starts from 0 and not from the current alpha, ending at 1 with an
            // OutCubic ease.
            var tween = DOTween.To(newAlpha => SetAlpha(target, newAlpha), 0f, 1f, duration)
                .SetTarget(target)
                .SetEase(Ease.OutCubic)
                .SetDelay(delay);

            return tween;
        }

        //FadeOut
        public static Tween FadeOut(string targetName, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            return FadeOut(GameObjectManager.GetObjectByName(targetName), duration, delay, disableOnComplete);
        }

        /// <summary>
        /// A target that is inactive stays inactive, because this overload does not schedule an
        /// activation.
        /// </summary>
        public static Tween FadeOut(GameObject target, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);

            KillTweensOf(target);

            // The start alpha is read now, at call time, so a change to alpha during the delay is
            // overwritten by this value when the fade begins.
            var tween = DOTween.To(newAlpha => SetAlpha(target, newAlpha), GetAlpha(target), 0f, duration)
                .SetTarget(target)
                .SetEase(Ease.OutCubic)
                .SetDelay(delay);

            return tween;
        }

        //BlinkLoop
        public static Tween BlinkLoop(string targetName, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            return BlinkLoop(GameObjectManager.GetObjectByName(targetName), duration, delay, disableOnComplete);
        }

        public static Tween BlinkLoop(GameObject target,  float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);

            // Captured at call time and restored by OnKill, so killing the blink returns the
            // object to this alpha.
            var initialAlpha = GetAlpha(target);

            // The getter form reads alpha when the tween starts after the delay. Yoyo with -1
            // loops fades to 0 and back forever, so the tween never completes by itself.
            var tween = DOTween.To(() => GetAlpha(target), newAlpha => SetAlpha(target, newAlpha), 0f, duration)
                .SetTarget(target)
                .SetEase(Ease.InOutCubic)
                .SetLoops(-1, LoopType.Yoyo)
                .OnKill(() => SetAlpha(target, initialAlpha))
                .SetDelay(delay);

            return tween;
        }

        #endregion

        #region Move

        //MoveXLoop
        public static Tween MoveXLoop(string targetName, float duration = 0.5f, float delay = 0f, float loopDistance = 20f, bool disableOnComplete = false)
        {
            return MoveXLoop(GameObjectManager.GetObjectByName(targetName), duration, delay, loopDistance, disableOnComplete);
        }

        public static Tween MoveXLoop(GameObject target, float duration = 0.5f, float delay = 0f, float loopDistance = 20f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);

            // The centre of the swing is the X at call time, not at the end of the delay.
            var initialX = target.transform.localPosition.x;

            // This lead-in moves to the left extreme over one duration and is not returned.
            // Example: initialX 100, loopDistance 20, duration 0.5 gives 100 to 90 in 0.5 s.
            target.transform.DOLocalMoveX(initialX - loopDistance / 2, duration)
                .SetEase(Ease.InOutSine)
                .SetTarget(target)
                .SetDelay(delay);

            // Starts when the lead-in ends and runs from the left extreme to the right one, then
            // yoyos. With the numbers above it swings between 90 and 110, 0.5 s each way.
            var tween = target.transform.DOLocalMoveX(initialX + loopDistance / 2, duration)
                .SetEase(Ease.InOutSine)
                .SetTarget(target)
                .SetLoops(-1, LoopType.Yoyo)
                .OnKill(() => target.transform.localPosition = new Vector3(initialX, target.transform.localPosition.y, target.transform.localPosition.z)) //OnKill callback after infinite loop tween is useful when we need to return target to its initial position
                .SetDelay(delay + duration);

            return tween;
        }

        //MoveYLoop
        public static Tween MoveYLoop(string targetName, float duration = 0.5f, float delay = 0f, float loopDistance = 20f, bool disableOnComplete = false)
        {
            return MoveYLoop(GameObjectManager.GetObjectByName(targetName), duration, delay, loopDistance, disableOnComplete);
        }

        public static Tween MoveYLoop(GameObject target, float duration = 0.5f, float delay = 0f, float loopDistance = 20f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);
            
            // The caller receives this placeholder, as the looping tween is made only after the
            // delay. It loops as long as the bobbing, and killing it kills every tween given its
            // id, so the bobbing stops and the start Y is put back.
            var returnTween = EmptyTween(duration + delay).SetLoops(-1, LoopType.Restart).SetTarget(target); //Calculating tween duration after will not be perfect and precise, we need an empty tween object to return this target

            DOVirtual.DelayedCall(delay, () =>
            {
                // Unlike MoveXLoop, the centre Y is read when the delay ends, so any movement
                // during the delay shifts the centre.
                var initialY = target.transform.localPosition.y;

                // The lead-in takes only half a duration because it covers half the distance.
                // Example: initialY 0, loopDistance 20, duration 0.5 gives 0 to -10 in 0.25 s.
                target.transform.DOLocalMoveY(initialY - loopDistance / 2, duration / 2)
                .SetTarget(target)
                .SetId(returnTween)
                .SetEase(Ease.InOutSine);

                // Begins after the half-duration lead-in and then yoyos between -10 and 10 in the
                // example, 0.5 s per leg.
                target.transform.DOLocalMoveY(initialY + loopDistance / 2, duration)
                    .SetEase(Ease.InOutSine)
                    .SetTarget(target)
                    .SetId(returnTween)
                    .SetLoops(-1, LoopType.Yoyo)
                    .OnKill(() => target.transform.localPosition = new Vector3(target.transform.localPosition.x, initialY, target.transform.localPosition.z))
                    .SetDelay(duration / 2);
            }, ignoreTimeScale: true).SetTarget(target).SetId(returnTween);

            // The delayed call also carries returnTween as its id, so killing before the delay
            // ends cancels the bobbing before it starts.
            return returnTween.OnKill(() => DOTween.Kill(returnTween));
        }

        #endregion

        #region Rotation

        //RotateLoop
        public static Tween RotateLoop(string targetName, float oneLoopDuration = 2f, float delay = 0f, int loopCount = 3, float loopAngle = 5f, bool disableOnComplete = false)
        {
            return RotateLoop(GameObjectManager.GetObjectByName(targetName), oneLoopDuration, delay, loopCount, loopAngle, disableOnComplete);
        }

        public static Tween RotateLoop(GameObject target, float oneLoopDuration = 2f, float delay = 0f, int loopCount = 3, float loopAngle = 5f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            // Deactivation waits for the final return tween. It fires at delay + loopCount·T + T/2
            // + T/2 + 0.1, which with the defaults (T 2, loopCount 3, delay 0) is 8.1 s, just
            // after the return ends at 8 s.
            if (disableOnComplete)
                DeActivateObjectOnComplete(target, oneLoopDuration / 2, delay + loopCount * oneLoopDuration + oneLoopDuration / 2);

            // Captured at call time; OnKill restores the whole rotation, not only the Z angle.
            var initialRotation = target.transform.localRotation;

            // Additive rotation, so the swing is relative to the current angle: from the start to
            // -loopAngle/2, -2.5° with the defaults, over half a loop.
            target.transform.DOLocalRotate(new Vector3 (0,0, -loopAngle / 2), oneLoopDuration / 2, RotateMode.LocalAxisAdd)
                .SetTarget(target)
                .SetEase(Ease.OutQuad)
                .SetDelay(delay);

            // Each iteration schedules one swing of +loopAngle and one of -loopAngle. With
            // oneLoopDuration 2 the starts are at 2i+1 s and 2i+2 s after the delay.
            for (var i = 0; i < loopCount; i++)
            {
                // Each swing spans the full loopAngle, so it goes from -loopAngle/2 to
                // +loopAngle/2 around the start angle.
                target.transform.DOLocalRotate(new Vector3(0, 0, loopAngle), oneLoopDuration / 2, RotateMode.LocalAxisAdd)
                    .SetTarget(target)
                    .SetEase(Ease.InOutQuad)
                    .SetDelay(delay + i * oneLoopDuration + oneLoopDuration / 2);

                target.transform.DOLocalRotate(new Vector3(0, 0, -loopAngle), oneLoopDuration / 2, RotateMode.LocalAxisAdd)
                    .SetTarget(target)
                    .SetEase(Ease.InOutQuad)
                    .SetDelay(delay + i * oneLoopDuration + oneLoopDuration);
            }

            // This is not additive, so it turns to the absolute start Z with X and Y set to 0. It
            // starts at delay + loopCount·T + T/2, 7 s with the defaults, just after the last
            // swing ends.
            var tween = target.transform.DOLocalRotate(new Vector3(0, 0, initialRotation.eulerAngles.z), oneLoopDuration / 2)
                .SetTarget(target)
                .SetEase(Ease.OutQuad)
                .SetDelay(delay + loopCount * oneLoopDuration + oneLoopDuration/2)
                .OnKill(() => target.transform.localRotation = initialRotation);
                
            return tween;
        }

        #endregion

        #region Scale

        //ScaleLoop
        public static Tween ScaleLoop(string targetName, float duration = 0.5f, float delay = 0f, float targetScale = 0.98f, bool disableOnComplete = false)
        {
            return ScaleLoop(GameObjectManager.GetObjectByName(targetName), duration, delay, targetScale, disableOnComplete);
        }

        public static Tween ScaleLoop(GameObject target, float duration = 0.5f, float delay = 0f, float targetScale = 0.98f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);

            // X and Y scale to the absolute targetScale while Z goes to 1, and the tween yoyos
            // forever. There is no OnKill, so killing it leaves the scale it reached.
            var tween = target.transform.DOScale(new Vector3(targetScale, targetScale, 1f), duration)
                    .SetTarget(target)
                    .SetEase(Ease.InOutSine)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetDelay(delay);

            return tween;
        }

        //ScaleIn
        public static Tween ScaleIn(string targetName, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            return ScaleIn(GameObjectManager.GetObjectByName(targetName), duration, delay, disableOnComplete);
        }

        public static Tween ScaleIn(GameObject target, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);
           
            // A zero-duration FadeIn makes the object invisible now and fully opaque at the delay.
            // It also kills earlier tweens on the target, so it must come before the scale tweens
            // below.
            FadeIn(target, 0f, delay);

            var initialScale = target.transform.localScale;

            // Zero-duration, so at the delay the X and Y scale snap to 1% while Z is kept.
            // Example: (2, 2, 1) becomes (0.02, 0.02, 1).
            target.transform.DOScale(new Vector3(initialScale.x * 0.01f, initialScale.y * 0.01f, initialScale.z), 0f).SetTarget(target).SetDelay(delay); //Tween scale to near zero value instead of zero
            
            var tween = target.transform.DOScale(initialScale, duration)
                    .SetTarget(target)
                    .SetEase(Ease.OutBack)
                    .OnKill(() => target.transform.localScale = initialScale)
                    .SetDelay(delay + 0.1f); //Add 0.1f second for ScaleOut tween to finish

            return tween;

        }

        //ScaleOut
        public static Tween ScaleOut(string targetName, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            return ScaleOut(GameObjectManager.GetObjectByName(targetName), duration, delay, disableOnComplete);
        }

        public static Tween ScaleOut(GameObject target, float duration = 0.5f, float delay = 0f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);
            
            FadeOut(target, duration, delay);

            var initialScale = target.transform.localScale;

            // The scale runs 0.1 s shorter than the fade, with the result clamped to 0..1000.
            // Example: duration 0.5 gives 0.4 s, and 0.05 gives 0.
            var tween = target.transform.DOScale(new Vector3(initialScale.x * 0.01f, initialScale.y * 0.01f, initialScale.z), Mathf.Clamp(duration - 0.1f, 0f, 1000f)) //Subtract 0.1f second for ScaleOut duration so it can match with ScaleIn
                    .SetTarget(target)
                    .SetEase(Ease.InBack)
                    .OnKill(() => target.transform.localScale = initialScale)
                    .SetDelay(delay);

            return tween;

        }

        #endregion

        #region Slide

        //SlideIn
        public static Tween SlideIn(string targetName, float duration = 0.5f, float delay = 0f, float slideDistance = 200f, bool disableOnComplete = false)
        {
            return SlideIn(GameObjectManager.GetObjectByName(targetName), duration, delay, slideDistance, disableOnComplete);
        }

        public static Tween SlideIn(GameObject target, float duration = 0.5f, float delay = 0f, float slideDistance = 200f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);

            // Called before the move tweens so that the KillTweensOf inside FadeIn cannot remove
            // them.
            FadeIn(target, duration, delay);
            
            var initialY = target.transform.localPosition.y;

            // Zero-duration jump down by slideDistance at the delay. Example: initialY 0,
            // slideDistance 200 gives -200.
            target.transform.DOLocalMoveY(initialY - slideDistance, 0f).SetTarget(target).SetDelay(delay);

            // Starts 0.01 s after the jump so the jump lands first. It then rises back to the
            // captured Y with an OutBack overshoot.
            var tween = target.transform.DOLocalMoveY(initialY, duration)
                    .SetTarget(target)
                    .SetEase(Ease.OutBack)
                    .SetDelay(delay + 0.01f)
                    .OnKill(() => target.transform.localPosition = new Vector3(target.transform.localPosition.x, initialY, target.transform.localPosition.z));
            return tween;
        }

        //SlideOut
        public static Tween SlideOut(string targetName, float duration = 0.5f, float delay = 0f, float slideDistance = 200f, bool disableOnComplete = false)
        {
            return SlideOut(GameObjectManager.GetObjectByName(targetName), duration, delay, slideDistance, disableOnComplete);
        }

        public static Tween SlideOut(GameObject target, float duration = 0.5f, float delay = 0f, float slideDistance = 200f, bool disableOnComplete = false)
        {
            ActivateObjectOnStart(target, delay);

            if (disableOnComplete)
                DeActivateObjectOnComplete(target, duration, delay);

            FadeOut(target, duration, delay);
            
            var initialY = target.transform.localPosition.y;

            // The InBack ease first pulls slightly upward, then drops slideDistance below the Y at
            // call time.
            var tween = target.transform.DOLocalMoveY(initialY - slideDistance, duration)
                    .SetTarget(target)
                    .SetEase(Ease.InBack)
                    .SetDelay(delay)
                    .OnKill(() => target.transform.localPosition = new Vector3(target.transform.localPosition.x, initialY, target.transform.localPosition.z));
            return tween;

        }

        #endregion

        #region TweenUtils

        public static Tween EmptyTween(float duration = 0.5f)
        {
            // A do-nothing delayed call on unscaled time with no target, so KillTweensOf does not
            // stop it.
            return DOVirtual.DelayedCall(duration, () => { }, ignoreTimeScale: true);
        }

        public static void KillTweensOf(string targetName, bool complete = false)
        {
            KillTweensOf(GameObjectManager.GetObjectByName(targetName), complete);
        }

        public static void KillTweensOf(GameObject target, bool complete = false)
        {
            // complete defaults to false here, so killed tweens stop where they are. Their OnKill
            // callbacks, set by most effects above, still restore the values captured at call
            // time.
            DOTween.Kill(target, complete);
        }

        /// <summary>
        /// complete defaults to true here, unlike KillTweensOf, so each tween jumps to its end
        /// state before it is removed.
        /// </summary>
        public static void KillTweensByTagName(string tagName, bool complete = true)
        {
            // Unity's tag lookup returns only active objects, so tweens on inactive tagged objects
            // keep running.
            var targets = GameObject.FindGameObjectsWithTag(tagName);

            foreach (var target in targets)
            {
                DOTween.Kill(target, complete);
            }
        }


        public static void SetAlpha(GameObject targetObject, float alpha)
        {
            // A SpriteRenderer takes priority, so an object that has both components only has its
            // sprite alpha changed. With neither component the call does nothing.
            if (targetObject.GetComponent<SpriteRenderer>())
            {
                // Color is a struct, so it is copied, changed and then assigned back.
                var color = targetObject.GetComponent<SpriteRenderer>().color;
                color.a = alpha;
                targetObject.GetComponent<SpriteRenderer>().color = color;
            }
            else if (targetObject.GetComponent<CanvasRenderer>())
            {
                targetObject.GetComponent<CanvasRenderer>().SetAlpha(alpha);
            }
        }

        public static float GetAlpha(GameObject targetObject)
        {
            if (targetObject.GetComponent<SpriteRenderer>())
            {
                return targetObject.GetComponent<SpriteRenderer>().color.a;
            }

            if (targetObject.GetComponent<CanvasRenderer>())
            {
                return targetObject.GetComponent<CanvasRenderer>().GetAlpha();
            }

            // With no supported renderer, alpha reads as 0, so FadeOut on such an object tweens
            // from 0 to 0.
            return 0f;
        }

        //Use this method if target is deactive
        private static void ActivateObjectOnStart(GameObject target, float delay = 0)
        {
            // Runs in unscaled time and has no target, so killing the target's tweens does not
            // cancel the activation.
            DOVirtual.DelayedCall(delay, () =>
            {
                target.SetActive(true);
            }, ignoreTimeScale: true);
        }

        
        private static void DeActivateObjectOnComplete(GameObject target, float duration, float delay)
        {
            // Example: duration 0.5 and delay 0 deactivate at 0.6 s. This call also has no target,
            // so a later KillTweensOf does not stop it.
            DOVirtual.DelayedCall(duration + delay + 0.1f, () => //Add 0.1 second for last tween to finish
            {
                target.SetActive(false);
            }, ignoreTimeScale: true);
        }

        #endregion
    }
}
