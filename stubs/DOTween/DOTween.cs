// Stand-in for DOTween (DG.Tweening): a small working tween engine with the members the game
// calls. Tweens wait out their delay, read their start values, ease toward their end over scaled
// (or unscaled) time, loop, and fire OnStart, OnComplete and OnKill; an updater script on a hidden
// object drives them once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T newValue);

    public enum Ease { Linear, InExpo, OutCubic, InOutCubic, InOutSine, OutQuad, InOutQuad, OutBack, InBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, LocalAxisAdd }

    public class Tween
    {
        internal object target, id;
        internal float duration, delay, elapsed, delayElapsed, overshoot = 1.70158f;
        internal int loops = 1;
        internal bool started, alive = true, ignoreTimeScale;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal Action startup;
        internal Action<float> apply;
        internal TweenCallback onStart, onComplete, onKill, onDelayedCall;

        public Tween SetTarget(object newTarget) { target = newTarget; return this; }
        public Tween SetId(object newId) { id = newId; return this; }
        public Tween SetEase(Ease newEase) { ease = newEase; return this; }
        public Tween SetEase(Ease newEase, float newOvershoot) { ease = newEase; overshoot = newOvershoot; return this; }
        public Tween SetDelay(float newDelay) { delay = newDelay; return this; }
        public Tween SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }
        public Tween OnStart(TweenCallback action) { onStart = action; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tween OnKill(TweenCallback action) { onKill = action; return this; }

        internal bool Matches(object targetOrId) => targetOrId != null && (Equals(target, targetOrId) || Equals(id, targetOrId));

        void Start()
        {
            started = true;
            startup?.Invoke();
            onStart?.Invoke();
        }

        /// <summary>Moves the tween on by dt seconds; a finished tween completes and dies.</summary>
        internal void Update(float dt)
        {
            if (!started)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                Start();
            }
            elapsed += dt;
            int loop = duration > 0f ? (int)(elapsed / duration) : int.MaxValue;
            if (loops >= 0 && loop >= Math.Max(loops, 1)) Finish(true);
            else if (duration > 0f) Apply((elapsed - loop * duration) / duration, loop);
        }

        void Apply(float position, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) position = 1f - position;
            apply?.Invoke(Eased(position));
        }

        /// <summary>Jumps to the end value, fires OnComplete if asked, then dies.</summary>
        internal void Finish(bool withCallbacks)
        {
            if (!started) Start();
            Apply(1f, loopType == LoopType.Yoyo && loops % 2 == 0 ? 1 : 0);
            if (withCallbacks)
            {
                onDelayedCall?.Invoke();
                onComplete?.Invoke();
            }
            Kill();
        }

        public void Kill()
        {
            if (!alive) return;
            alive = false;
            DOTween.tweens.Remove(this);
            onKill?.Invoke();
        }

        float Eased(float t)
        {
            const float half = 0.5f;
            switch (ease)
            {
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutCubic: return 1f - (float)Math.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < half ? 4 * t * t * t : 1f - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < half ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.OutBack: return 1 + (overshoot + 1) * (float)Math.Pow(t - 1, 3) + overshoot * (float)Math.Pow(t - 1, 2);
                case Ease.InBack: return (overshoot + 1) * t * t * t - overshoot * t * t;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static GameObject updater;

        public static void Init()
        {
            if (updater == null)
            {
                updater = new GameObject("[DOTween]");
                updater.AddComponent<DOTweenUpdater>();
            }
        }

        /// <summary>
        /// This stub ignores both arguments and does nothing. In DOTween, this call sets how many
        /// tweens and sequences can run at once.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        internal static Tween Add(Tween tween)
        {
            Init();
            tweens.Add(tween);
            return tween;
        }

        internal static Tween Create<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            var tween = new Tween { duration = duration };
            tween.startup = () => start = getter();
            tween.apply = t => setter(lerp(start, endValue, t));
            return Add(tween);
        }

        static float Lerp(float a, float b, float t) => a + (b - a) * t;

        public static Tween To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Create(() => startValue, setter, endValue, duration, Lerp);

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Create(getter, setter, endValue, duration, Lerp);

        public static Tween To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Create(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(Lerp(a, b, t)));

        public static Tween To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Create(getter, setter, endValue, duration, (a, b, t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)));

        static Tween[] Matching(object targetOrId) => tweens.Where(t => t.Matches(targetOrId)).ToArray();

        public static int Kill(object targetOrId, bool complete = false)
        {
            Tween[] found = Matching(targetOrId);
            foreach (Tween tween in found)
            {
                if (complete && tween.loops >= 0) tween.Finish(true);
                else tween.Kill();
            }
            return found.Length;
        }

        /// <summary>
        /// This stub ignores complete, so every tween is killed without reaching its end value or
        /// firing OnComplete. DOTween completes the tweens first when complete is true.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            Tween[] all = tweens.ToArray();
            foreach (Tween tween in all) tween.Kill();
            return all.Length;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            Tween[] found = Matching(targetOrId).Where(t => t.loops >= 0).ToArray();
            foreach (Tween tween in found) tween.Finish(withCallbacks);
            return found.Length;
        }

        public static bool IsTweening(object targetOrId) => tweens.Any(t => t.Matches(targetOrId));

        /// <summary>Runs once a frame; tweens made during this update run from the next one.</summary>
        internal static void Update()
        {
            foreach (Tween tween in tweens.ToArray())
                if (tween.alive) tween.Update(tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    /// <summary>The script on DOTween's hidden object that drives every tween.</summary>
    public class DOTweenUpdater : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Add(new Tween { duration = delay, ease = Ease.Linear, ignoreTimeScale = ignoreTimeScale, onDelayedCall = callback });
    }

    public static class ShortcutExtensions
    {
        static Tween Move(Transform transform, Func<Vector3, float> get, Func<Vector3, float, Vector3> set, float endValue, float duration, bool snapping)
        {
            return DOTween.To(() => get(transform.localPosition), value => transform.localPosition = set(transform.localPosition, snapping ? (float)Math.Round(value) : value), endValue, duration).SetTarget(transform);
        }

        public static Tween DOLocalMoveX(this Transform transform, float endValue, float duration, bool snapping = false) =>
            Move(transform, p => p.x, (p, x) => new Vector3(x, p.y, p.z), endValue, duration, snapping);

        public static Tween DOLocalMoveY(this Transform transform, float endValue, float duration, bool snapping = false) =>
            Move(transform, p => p.y, (p, y) => new Vector3(p.x, y, p.z), endValue, duration, snapping);

        public static Tween DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            var tween = DOTween.To(value => transform.localScale = start + (endValue - start) * value, 0f, 1f, duration).SetTarget(transform);
            tween.startup = () => start = transform.localScale;
            return tween;
        }

        /// <summary>Fast turns to the given angles by the shortest way; LocalAxisAdd adds them to the current ones.</summary>
        public static Tween DOLocalRotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero, change = Vector3.zero;
            var tween = DOTween.To(value => transform.localEulerAngles = start + change * value, 0f, 1f, duration).SetTarget(transform);
            tween.startup = () =>
            {
                start = transform.localEulerAngles;
                change = mode == RotateMode.LocalAxisAdd ? endValue : new Vector3(Shortest(start.x, endValue.x), Shortest(start.y, endValue.y), Shortest(start.z, endValue.z));
            };
            return tween;
        }

        static float Shortest(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;
    }
}
