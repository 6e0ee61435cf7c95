// Stand-in for DOTween: tweens and sequences that advance each frame by the frame time, end on their
// end value and then call OnComplete; loops, delay, relative values, kill, pause and restart, and
// the Transform shortcuts the game uses, which DOKill finds by their transform. Every ease is
// linear. In safe mode a tween whose callback throws is logged and killed, and the frame goes on.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public enum Ease { Linear, InOutElastic, OutElastic, InCirc }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true, paused, killed, completed, inSequence;
        internal TweenCallback onComplete;
        /// <summary>The object a shortcut tweens, which DOKill looks for.</summary>
        internal object target;

        /// <summary>Moves the tween to time t (delay excluded) from its start.</summary>
        internal abstract void Goto(float t);

        internal void Advance(float dt)
        {
            if (killed || paused || completed) return;
            if (delay > 0)
            {
                float used = Math.Min(delay, dt);
                delay -= used;
                dt -= used;
                if (delay > 0) return;
            }
            elapsed += dt;
            float total = loops < 0 ? float.MaxValue : duration * loops;
            if (elapsed >= total - 1e-5f)
            {
                Goto(total);
                Complete();
            }
            else Goto(elapsed);
        }

        void Complete()
        {
            completed = true;
            onComplete?.Invoke();
            if (autoKill) killed = true;
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !completed && loops >= 0)
            {
                Goto(duration * loops);
                Complete();
            }
            killed = true;
        }

        public void Pause() { paused = true; }
        public void Play() { paused = false; }

        /// <summary>
        /// includeDelay is ignored and a spent delay is not restored, so a restarted tween starts
        /// at once; DOTween waits the delay again by default.
        /// </summary>
        public void Restart(bool includeDelay = true)
        {
            elapsed = 0;
            completed = false;
            killed = false;
            paused = false;
            Rewind();
            Goto(0);
            if (!DOTween.tweens.Contains(this) && !inSequence) DOTween.tweens.Add(this);
        }

        internal virtual void Rewind() { }

        /// <summary>Loop index and time inside that loop, counting the forward or backward run of a yoyo.</summary>
        internal void Split(float t, out int loop, out float inLoop)
        {
            if (duration <= 0) { loop = Math.Max(loops, 1) - 1; inLoop = 1; return; }
            loop = (int)Math.Floor(t / duration + 1e-6);
            inLoop = t / duration - loop;
            if (loops >= 0 && loop >= loops) { loop = loops - 1; inLoop = 1; }
            if (inLoop < 0) inLoop = 0;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) inLoop = 1 - inLoop;
        }
    }

    public class Tweener : Tween
    {
        readonly Action capture;
        readonly Action<float, int> apply;

        internal Tweener(Action capture, Action<float, int> apply, float duration)
        {
            this.capture = capture;
            this.apply = apply;
            this.duration = duration;
        }

        bool captured;
        internal bool relative;

        internal override void Goto(float t)
        {
            if (!captured) { captured = true; capture(); }
            Split(t, out int loop, out float p);
            apply(p, loopType == LoopType.Incremental ? loop : 0);
        }
    }

    public class Sequence : Tween
    {
        class Item
        {
            internal float at;
            internal Tween tween;
            internal TweenCallback callback;
            internal int firedLoop = -1;
        }

        readonly List<Item> items = new List<Item>();

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            tween.inSequence = true;
            items.Add(new Item { at = duration, tween = tween });
            duration += tween.delay + tween.duration * Math.Max(tween.loops, 1);
            return this;
        }

        internal override void Rewind() { foreach (Item item in items) item.firedLoop = -1; }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { items.Add(new Item { at = duration, callback = callback }); return this; }

        internal override void Goto(float t)
        {
            Split(t, out int loop, out float p);
            float local = p * duration;
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    float length = item.tween.duration * Math.Max(item.tween.loops, 1);
                    if (local >= item.at && !item.tween.killed) item.tween.Goto(Math.Max(0, Math.Min(local - item.at - item.tween.delay, length)));
                    if (local >= item.at + item.tween.delay + length - 1e-5f && item.firedLoop < loop)
                    {
                        item.firedLoop = loop;
                        item.tween.onComplete?.Invoke();
                    }
                }
                else if (local >= item.at - 1e-5f && item.firedLoop < loop)
                {
                    item.firedLoop = loop;
                    item.callback();
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static bool safeMode_;

        /// <summary>
        /// Keeps only safe mode; recycling and log behaviour are ignored, unlike DOTween.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { safeMode_ = useSafeMode; }
        /// <summary>
        /// Does nothing; DOTween presizes its tween pools here.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                try { t.Advance(dt); }
                catch (Exception e) when (safeMode_)
                {
                    Debug.Log("DOTween safe mode: " + e.Message);
                    t.killed = true;
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> sub)
        {
            T start = default(T), change = default(T);
            Tweener tw = null;
            tw = new Tweener(() =>
            {
                start = getter();
                change = tw.relative ? endValue : sub(endValue, start);
            }, (p, loop) =>
            {
                T from = start;
                for (int i = 0; i < loop; i++) from = add(from, change);
                setter(lerp(from, add(from, change), p));
            }, duration);
            return Add(tw);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b, (a, b) => a - b);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a));
        }

        internal static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b, (a, b) => a - b);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is dropped; DOTween would default to OutQuad.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Tweener SetRelative(this Tweener t) { t.relative = true; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener On(Transform t, Tweener tween) { tween.target = t; return tween; }

        /// <summary>Kills the running tweens that a shortcut started on this transform.</summary>
        public static void DOKill(this Component target)
        {
            foreach (Tween t in DOTween.tweens) if (ReferenceEquals(t.target, target)) t.Kill();
        }

        /// <summary>
        /// snapping is ignored; DOTween rounds values to whole numbers when it is set.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) { return On(t, DOTween.To(() => t.position, v => t.position = v, end, duration)); }
        public static Tweener DOMoveX(this Transform t, float end, float duration) { return On(t, DOTween.To(() => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), end, duration)); }
        public static Tweener DOMoveY(this Transform t, float end, float duration) { return On(t, DOTween.To(() => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), end, duration)); }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) { return On(t, DOTween.To(() => t.localPosition, v => t.localPosition = v, end, duration)); }
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) { return On(t, DOTween.To(() => t.localPosition.x, v => t.localPosition.x = v, end, duration)); }
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) { return On(t, DOTween.To(() => t.localPosition.y, v => t.localPosition.y = v, end, duration)); }
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) { return On(t, DOTween.To(() => t.localScale, v => t.localScale = v, end, duration)); }
        public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(Vector3.one * end, duration); }
        public static Tweener DOScaleX(this Transform t, float end, float duration) { return On(t, DOTween.To(() => t.localScale.x, v => t.localScale.x = v, end, duration)); }
        public static Tweener DOScaleY(this Transform t, float end, float duration) { return On(t, DOTween.To(() => t.localScale.y, v => t.localScale.y = v, end, duration)); }
        /// <summary>
        /// mode is ignored and Euler angles are lerped per component, so 350 to 10 turns back 340
        /// degrees where DOTween's Fast takes the 20-degree path.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) { return On(t, DOTween.To(() => t.localEulerAngles, v => t.localEulerAngles = v, end, duration)); }
    }
}
