// Stand-in for the DOTween plug-in's core (DG.Tweening): tweens stepped once a frame by a "[DOTween]" object.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    // OutQuad is DOTween's default ease.
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack
    }

    public abstract class Tween
    {
        Object _target;
        float _duration, _elapsed;
        int _frame;
        Action<float> _apply;
        internal Ease _ease = Ease.OutQuad;
        internal TweenCallback _onComplete;

        // Values are captured by the caller at creation; the first step comes at the next frame.
        internal static Tweener Start(Object target, float duration, Action<float> apply)
        {
            var t = new Tweener { _target = target, _duration = duration, _apply = apply, _frame = Time.frameCount };
            DOTweenComponent.Add(t);
            return t;
        }

        // Unclamped, so OutBack overshoots; gives exactly b when t is 1.
        internal static float Lerp(float a, float b, float t) => a * (1 - t) + b * t;

        // One frame's step; false once the tween is over (completed, or its target destroyed: safe mode).
        internal bool Step()
        {
            if (_target is not null && !_target) return false;
            if (Time.frameCount == _frame) return true;
            _elapsed += Time.deltaTime;
            bool done = _elapsed >= _duration - 1e-5f;
            float t = done ? 1f : _elapsed / _duration;
            if (!done && _ease == Ease.OutQuad) t = t * (2 - t);
            else if (!done && _ease == Ease.OutBack) t = (t - 1) * (t - 1) * (2.70158f * (t - 1) + 1.70158f) + 1;
            _apply(t);
            if (done) _onComplete?.Invoke();
            return !done;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener() { }
    }

    // The hidden object's behaviour; its tweens die with it (EngineHost.Reset).
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_instance;
        readonly List<Tween> _tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (s_instance == null) s_instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            s_instance._tweens.Add(t);
        }

        void Update()
        {
            foreach (var t in _tweens.ToArray())
            {
                bool alive;
                try
                {
                    alive = t.Step();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: an error inside a tween was taken care of: " + e);
                    alive = false;
                }
                if (!alive) _tweens.Remove(t);
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float a = getter();
            return Tween.Start(null, duration, t => setter(Tween.Lerp(a, endValue, t)));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var a = target.localScale;
            return Tween.Start(target, duration, t => target.localScale = a * (1 - t) + endValue * t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }
    }
}
