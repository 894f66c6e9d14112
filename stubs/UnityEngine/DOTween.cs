// Stand-in for DOTween (DG.Tweening), written from the game's calls: only the members the game uses.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Imported by some game files, nothing in them is used; a namespace needs a type to reach other assemblies.
namespace DG.Tweening.Plugins.Options { sealed class namespaceMarker { } }
namespace DG.Tweening.Plugins.Core.PathCore { sealed class namespaceMarker { } }

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two loop types exist here; DOTween also has LoopType.Incremental, which this stub does
    /// not offer.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Only Fast exists here; DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    // Holds the live tweens; the engine host advances them once per frame.
    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void add(Tween t)
        {
            running.Add(t);
        }

        // Called by the host once per frame, after the scripts' Update, with the scaled frame time.
        // Tweens made during this call (in callbacks) take their first step on the next call.
        internal static void update(float deltaTime)
        {
            Tween[] now = running.ToArray();
            foreach (Tween t in now)
            {
                if (t.killed || t.completed || t.parent != null) continue;
                try
                {
                    // a destroyed target kills the tween without its callback
                    if (t.targetGone()) { t.killed = true; continue; }
                    if (t.playing) t.advance(deltaTime);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogError("DOTween: tween killed after an error: " + e);
                }
            }
            running.RemoveAll(t => t.killed || t.completed || t.parent != null);
        }

        // Drops every tween without callbacks (for a host that starts over).
        internal static void killAll()
        {
            foreach (Tween t in running) t.killed = true;
            running.Clear();
        }

        internal static void fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: error in a tween callback: " + e);
            }
        }
    }

    // Base of tweeners and sequences: timing, loops and state.
    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal bool playing = true;
        internal bool killed, completed, started;
        internal Sequence parent;
        float elapsed; // game time since the tween began, delay included

        internal Tween()
        {
            DOTween.add(this);
        }

        // Length of one loop.
        internal abstract float loopDuration();

        // Runs once when the tween first passes its delay.
        internal virtual void startup() { }

        // Shows loop number `loop` at `local` seconds into it.
        internal abstract void showLoop(int loop, float local);

        internal abstract bool targetGone();

        // Loops counted on the timeline: infinite only for a top-level tween with a length.
        internal int loopTotal()
        {
            if (loops < 0) return parent == null && loopDuration() > 0 ? int.MaxValue : 1;
            return Math.Max(1, loops);
        }

        internal float fullDuration()
        {
            int n = loopTotal();
            if (n == int.MaxValue) return float.PositiveInfinity;
            return delay + loopDuration() * n;
        }

        internal bool isForward(int loop)
        {
            return loopType == LoopType.Restart || loop % 2 == 0;
        }

        // Shows the tween at `pos` seconds from its beginning, delay included.
        internal void goTo(float pos)
        {
            if (pos < delay)
            {
                if (started) showLoop(0, 0);
                return;
            }
            if (!started)
            {
                started = true;
                startup();
            }
            float d = loopDuration();
            if (d <= 0)
            {
                // no length: straight to the end
                showLoop(0, 0);
                return;
            }
            float t = pos - delay;
            int n = loopTotal();
            double loop = Math.Floor(t / d);
            if (loop >= n) showLoop(n - 1, d);
            else showLoop((int)loop, (float)(t - loop * d));
        }

        // One frame of a top-level tween.
        internal void advance(float deltaTime)
        {
            elapsed += deltaTime;
            float full = fullDuration();
            bool done = elapsed >= full;
            if (done) elapsed = full;
            goTo(elapsed);
            if (!done || killed) return;
            completed = true;
            playing = false;
            if (autoKill) killed = true;
            DOTween.fire(onComplete);
        }
    }

    // A tween of one value of one target.
    public abstract class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal bool isFrom;

        internal Tweener(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        internal override float loopDuration()
        {
            return Math.Max(0f, duration);
        }

        internal override bool targetGone()
        {
            if (target == null) return true;
            Component c = target as Component;
            return c != null && c.gameObject == null;
        }

        internal override void showLoop(int loop, float local)
        {
            float d = loopDuration();
            // The ratio grows linearly with time, and the stub has no SetEase. DOTween eases by
            // default (Ease.OutQuad), so its tweens slow toward the end, while these keep a
            // constant speed.
            float ratio = d > 0 ? local / d : 1f;
            if (!isForward(loop)) ratio = 1f - ratio;
            apply(ratio);
        }

        internal abstract void apply(float ratio);

        // Swaps the ends: from the given value to the current one, shown at once.
        internal abstract void makeFrom();
    }

    sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        T startValue, endValue;

        internal ValueTweener(UnityEngine.Object target, float duration, Func<T> getter, Action<T> setter, T endValue, Func<T, T, float, T> lerp)
            : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        // the start is read when the tween begins, after its delay
        internal override void startup()
        {
            if (!isFrom) startValue = getter();
        }

        internal override void apply(float ratio)
        {
            if (ratio >= 1f) setter(endValue);
            else if (ratio <= 0f) setter(startValue);
            else setter(lerp(startValue, endValue, ratio));
        }

        internal override void makeFrom()
        {
            T current = getter();
            startValue = endValue;
            endValue = current;
            isFrom = true;
            setter(startValue);
        }
    }

    // Tweens laid out on one timeline and driven by it.
    public sealed class Sequence : Tween
    {
        sealed class Entry
        {
            public Tween tween;
            public bool appended;
            public float at, start, lastPos;
            public bool touched;
        }

        readonly List<Entry> entries = new List<Entry>();
        int lastLoop;
        float lastPos;

        internal Sequence() { }

        internal void add(Tween t, bool appended, float at)
        {
            // refused, as DOTween does: nothing, itself, dead or already nested tweens
            if (t == null || t == this || t.killed || t.parent != null) return;
            t.parent = this;
            entries.Add(new Entry { tween = t, appended = appended, at = at });
        }

        static float nestedDuration(Tween t)
        {
            return t.delay + t.loopDuration() * t.loopTotal();
        }

        // Lays out the entries (Append goes after everything so far) and returns the length.
        internal override float loopDuration()
        {
            float end = 0;
            foreach (Entry e in entries)
            {
                e.start = e.appended ? end : Math.Max(0f, e.at);
                end = Math.Max(end, e.start + nestedDuration(e.tween));
            }
            return end;
        }

        internal override bool targetGone()
        {
            foreach (Entry e in entries)
            {
                if (e.tween.targetGone()) return true;
            }
            return false;
        }

        internal override void showLoop(int loop, float local)
        {
            float d = loopDuration();
            if (loop != lastLoop)
            {
                // end the loop that was running, then rewind for a restart
                moveTo(isForward(lastLoop) ? d : 0);
                if (loopType == LoopType.Restart) rewind();
                lastLoop = loop;
            }
            moveTo(isForward(loop) ? local : d - local);
        }

        List<Entry> byStart(bool ascending)
        {
            List<Entry> list = new List<Entry>(entries);
            // stable sort on start time
            list.Sort((a, b) => a.start != b.start ? a.start.CompareTo(b.start) : entries.IndexOf(a).CompareTo(entries.IndexOf(b)));
            if (!ascending) list.Reverse();
            return list;
        }

        void rewind()
        {
            foreach (Entry e in byStart(false))
            {
                if (e.touched && !e.tween.killed) e.tween.goTo(0);
                e.touched = false;
            }
            lastPos = 0;
        }

        // Moves the timeline to `pos`, showing each entry that it reaches or leaves.
        void moveTo(float pos)
        {
            bool forward = pos >= lastPos;
            foreach (Entry e in byStart(forward))
            {
                Tween t = e.tween;
                if (t.killed) continue;
                float full = nestedDuration(t);
                float p = pos - e.start;
                if (p < 0)
                {
                    if (!e.touched) continue;
                    p = 0;
                }
                if (p > full) p = full;
                if (e.touched && p == e.lastPos) continue;
                bool reachesEnd = p >= full && (!e.touched || e.lastPos < full);
                t.goTo(p);
                e.touched = true;
                e.lastPos = p;
                if (reachesEnd && forward) DOTween.fire(t.onComplete);
            }
            lastPos = pos;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = Math.Max(0f, delay);
            return t;
        }

        // -1 loops forever
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null) return t;
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        // Starts at the given value and goes to the current one.
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null && !t.started && !t.isFrom) t.makeFrom();
            return t;
        }

        // After everything already in the sequence.
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.add(t, true, 0);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.add(t, false, atPosition);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && !t.completed && t.parent == null) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && t.parent == null) t.playing = false;
            return t;
        }

        // Tweens here only run forward, so this is Play.
        public static void PlayForward(this Tween t)
        {
            t.Play();
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && !t.killed && !t.completed && t.playing;
        }

        // Stops the tween where it is, without its callback.
        public static void Kill(this Tween t)
        {
            // DOTween's Kill takes an optional complete flag that jumps the tween to its end and
            // fires OnComplete. This stub has no such flag and always stops the tween where it is.
            if (t != null) t.killed = true;
        }
    }

    public static class ShortcutExtensions
    {
        static float lerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        static Vector3 lerpVector3(Vector3 a, Vector3 b, float t)
        {
            return Vector3.Lerp(a, b, t);
        }

        // shortest way round for each angle (RotateMode.Fast)
        static Vector3 lerpAngles(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + shortestTurn(a.x, b.x) * t, a.y + shortestTurn(a.y, b.y) * t, a.z + shortestTurn(a.z, b.z) * t);
        }

        static float shortestTurn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        static Vector3 snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        static Tweener floatTween(UnityEngine.Object target, float duration, Func<float> getter, Action<float> setter, float endValue)
        {
            return new ValueTweener<float>(target, duration, getter, setter, endValue, lerpFloat);
        }

        static Tweener vector3Tween(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue)
        {
            return new ValueTweener<Vector3>(target, duration, getter, setter, endValue, lerpVector3);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return vector3Tween(target, duration, () => target.position,
                v => target.position = snapping ? snap(v) : v, endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return floatTween(target, duration, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(x, p.y, p.z);
            }, endValue);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return floatTween(target, duration, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, y, p.z);
            }, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return vector3Tween(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return floatTween(target, duration, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(x, p.y, p.z);
            }, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return floatTween(target, duration, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new ValueTweener<Vector3>(target, duration, () => target.eulerAngles,
                v => target.eulerAngles = v, endValue, lerpAngles);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new ValueTweener<Vector3>(target, duration, () => target.localEulerAngles,
                v => target.localEulerAngles = v, endValue, lerpAngles);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return vector3Tween(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return floatTween(target, duration, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, y, s.z);
            }, endValue);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(target, duration, () => target.anchoredPosition,
                v => target.anchoredPosition = v, endValue, (a, b, t) => Vector2.Lerp(a, b, t));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, duration, () => target.color,
                c => target.color = c, endValue, (a, b, t) => Color.Lerp(a, b, t));
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, duration, () => target.color,
                c => target.color = c, endValue, (a, b, t) => Color.Lerp(a, b, t));
        }
    }
}
