// Stand-in for DOTween (DG.Tweening): tweens and sequences that really interpolate with their ease and are
// advanced by the frame loop by scaled (or, after SetUpdate(true), unscaled) delta time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutSine, InBack, OutBack, InOutBack, OutElastic }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    namespace Core
    {
        public delegate T DOGetter<out T>();
        public delegate void DOSetter<in T>(T pNewValue);
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, overshoot = 1.70158f, period;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool unscaled, inSequence, killed, started, finished;
        internal GameObject link;
        internal TweenCallback onUpdate, onComplete;
        float _elapsed, _delayLeft = -1;
        TaskCompletionSource<bool> _done;

        internal abstract void Startup();
        internal abstract void Apply(float t);
        internal virtual float Length => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Sets the tween to time t (after its delay); true once its last loop has ended.</summary>
        internal virtual bool Goto(float t)
        {
            if (!started) { started = true; Startup(); }
            if (t >= Length) { Apply(FinalT()); onUpdate?.Invoke(); return true; }
            int loop = duration > 0 ? (int)(t / duration) : 0;
            float lt = duration > 0 ? (t - loop * duration) / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) lt = 1f - lt;
            Apply(Eases.Evaluate(ease, lt, overshoot, period));
            onUpdate?.Invoke();
            return false;
        }

        float FinalT() => loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f;

        internal void Advance(float dt)
        {
            if (killed) return;
            if (_delayLeft < 0) _delayLeft = delay;
            if (_delayLeft > 0) { _delayLeft -= dt; if (_delayLeft > 0) return; dt = -_delayLeft; _delayLeft = 0; }
            _elapsed += dt;
            if (Goto(_elapsed)) Finish();
        }

        internal void Finish()
        {
            finished = true;
            onComplete?.Invoke();
            KillTween();
        }

        internal void KillTween(bool complete = false)
        {
            if (killed) return;
            if (complete && !finished)
            {
                if (!started) { started = true; Startup(); }
                if (!float.IsInfinity(Length)) Goto(Length);
                finished = true;
                onComplete?.Invoke();
            }
            killed = true;
            _done?.TrySetResult(true);
        }

        public bool IsActive() => !killed;

        /// <summary>Completes when the tween completes or is killed.</summary>
        public Task AsyncWaitForCompletion()
        {
            _done ??= new TaskCompletionSource<bool>();
            if (killed) _done.TrySetResult(true);
            return _done.Task;
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal Action<object> from;
        internal override void Startup() => startup?.Invoke();
        internal override void Apply(float t) => apply(t);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();
        float _lastAt;
        internal override void Startup() { }
        internal override void Apply(float t) { }

        /// <summary>
        /// The sequence's own ease and loops are not used here: children get raw time and the
        /// sequence ends after one pass. DOTween, by contrast, eases a sequence's whole timeline
        /// and repeats it for each loop.
        /// </summary>
        internal override bool Goto(float t)
        {
            started = true;
            foreach (var (at, tw) in _items.ToList())
            {
                if (t < at || tw.finished || tw.killed) continue;
                if (tw.Goto(Math.Min(t - at, tw.Length))) { tw.finished = true; tw.onComplete?.Invoke(); }
            }
            onUpdate?.Invoke();
            return t >= duration;
        }

        internal Sequence Insert(float at, Tween t)
        {
            t.inSequence = true;
            _lastAt = at;
            _items.Add((at, t));
            duration = Math.Max(duration, at + t.delay + t.Length);
            return this;
        }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(_lastAt, t);
        public Sequence AppendInterval(float interval) { _lastAt = duration; duration += interval; return this; }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            World.TweenPhase += Update;
            World.ResetHooks += () => _tweens.Clear();
        }

        internal static T Add<T>(T t) where T : Tween { _tweens.Add(t); return t; }

        static void Update()
        {
            foreach (var t in _tweens.ToList())
            {
                if (t.inSequence || t.killed) { _tweens.Remove(t); continue; }
                if (t.link is not null && t.link == null) { t.KillTween(); continue; }
                t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration) =>
            Make<float>(null, () => getter(), x => setter(x), endValue, duration, (a, b, t) => a + (b - a) * t);
        public static Tweener To(Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Make(null, () => getter(), x => setter(x), endValue, duration, Vector3.LerpUnclamped);
        public static Tweener To(Core.DOGetter<Color> getter, Core.DOSetter<Color> setter, Color endValue, float duration) =>
            Make(null, () => getter(), x => setter(x), endValue, duration, Color.LerpUnclamped);

        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var from = default(T);
            var tw = new Tweener { target = target, duration = duration };
            tw.startup = () => from = get();
            tw.apply = t => set(lerp(from, end, t));
            tw.from = v => { tw.startup = null; from = (T)v; };
            return Add(tw);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            // Tweens are matched only by their target, compared by reference; DOTween.Kill in
            // DOTween also matches ids set with SetId.
            var hit = _tweens.Where(t => !t.killed && ReferenceEquals(t.target, targetOrId)).ToList();
            foreach (var t in hit) t.KillTween(complete);
            return hit.Count;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>As in DOTween, an extension: a null tween returns at once.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.KillTween(complete);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.SetEase(ease); t.overshoot = overshoot; return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        { t.SetEase(ease); t.overshoot = amplitude; t.period = period; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { t.link = gameObject; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        /// <summary>
        /// The flag is ignored and nothing is pooled in this stub, whereas DOTween returns a
        /// recyclable tween to a pool for reuse after it is killed.
        /// </summary>
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween => t;
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Turns the tween into one from fromValue to its end value.</summary>
        public static Tweener From(this Tweener t, Vector3 fromValue, bool setImmediately = true, bool isRelative = false)
        {
            // isRelative is ignored, so fromValue is always taken as absolute; in DOTween a
            // relative from value is added to the target's current value.
            t.from(fromValue);
            if (setImmediately) t.Apply(0f);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d) =>
            DOTween.Make(target, get, set, end, d, Vector3.LerpUnclamped);
        static Tweener F(object target, Func<float> get, Action<float> set, float end, float d) =>
            DOTween.Make<float>(target, get, set, end, d, (a, b, t) => a + (b - a) * t);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => V3(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            F(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            F(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            F(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            V3(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration) =>
            F(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);

        /// <summary>Shakes the scale around its start by punch, dying out over the duration (vibrato swings).</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tw = V3(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration);
            var start = Vector3.zero;
            tw.startup = () => start = t.localScale;
            // Here vibrato only sets how many half-swings a linearly fading sine makes, and
            // elasticity is ignored; DOTween's punch uses elasticity to set how far each swing
            // goes back past the start.
            tw.apply = k => t.localScale = start + punch * (Mathf.Sin(k * Mathf.PI * Math.Max(1, vibrato)) * (1f - k));
            return tw;
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            F(r, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration);
        public static Tweener DOFade(this Image r, float endValue, float duration) =>
            F(r, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; }, endValue, duration);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => F(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    internal static class Eases
    {
        internal static float Evaluate(Ease ease, float t, float overshoot, float period)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InBack: return (overshoot + 1f) * t * t * t - overshoot * t * t;
                case Ease.OutBack: { float u = t - 1f; return 1f + (overshoot + 1f) * u * u * u + overshoot * u * u; }
                case Ease.InOutBack:
                {
                    float c = overshoot * 1.525f;
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((c + 1f) * 2f * t - c) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f;
                }
                case Ease.OutElastic:
                {
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    float p = period > 0 ? period : 0.3f;
                    // The amplitude given to SetEase (stored in overshoot) is not used here;
                    // DOTween's OutElastic scales the swing by it when it is above 1.
                    return MathF.Pow(2f, -10f * t) * MathF.Sin((t - p / 4f) * (2f * MathF.PI) / p) + 1f;
                }
                default: return t * (2f - t);
            }
        }
    }
}
