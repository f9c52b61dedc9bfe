// Stand-in for DG.Tweening (DOTween) and iTween: the tweens the game starts really run over time
// on the frame loop (EngineHost.Tweens), move their target, then call OnComplete.
using System;
using System.Collections;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset = 0, Linear = 1, InCirc = 14, OutCirc = 15 }

    public abstract class Tween : ITimed
    {
        internal TweenCallback m_OnComplete;
        internal Ease m_Ease = Ease.Linear;
        internal float m_Duration, m_Elapsed;

        bool ITimed.Advance(float deltaTime)
        {
            m_Elapsed += deltaTime;
            float t = m_Duration <= 0 ? 1 : Mathf.Clamp01(m_Elapsed / m_Duration);
            // Only InCirc is eased here; OutCirc, Unset and every other value move linearly and
            // the default is Linear, whereas DOTween applies OutCirc and defaults to OutQuad.
            if (m_Ease == Ease.InCirc) t = 1 - (float)Math.Sqrt(1 - t * t);
            if (!Apply(t)) return false;
            if (m_Elapsed < m_Duration) return true;
            if (m_OnComplete != null) m_OnComplete();
            return false;
        }

        /// <summary>Sets the value at eased progress t; false when the target is gone.</summary>
        internal abstract bool Apply(float t);
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<bool> m_Alive;
        private readonly Action<float> m_Set;
        private float m_From = float.NaN;
        private readonly float m_To;
        private readonly Func<float> m_Get;

        internal Tweener(Func<bool> alive, Func<float> get, Action<float> set, float to, float duration)
        {
            m_Alive = alive; m_Get = get; m_Set = set; m_To = to; m_Duration = duration;
            Tweens.Add(this);
        }

        internal override bool Apply(float t)
        {
            if (!m_Alive()) return false;
            if (float.IsNaN(m_From)) m_From = m_Get();
            m_Set(m_From + (m_To - m_From) * t);
            return true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(() => target, () => target.localPosition.x,
                v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue, duration);
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(() => target, () => target.localPosition.y,
                v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration);
        }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(() => target, () => target.localScale.x,
                v => target.localScale = new Vector3(v, target.localScale.y, target.localScale.z), endValue, duration);
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(() => target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(() => target, () => target.color.a, v => target.color.a = v, endValue, duration);
        }
    }
}

/// <summary>iTween's ScaleTo: "scale", "time" (default 1 s) and "delay" read when it is called.</summary>
public class iTween
{
    private sealed class Scale : ITimed
    {
        internal GameObject target;
        internal Vector3 from, to;
        internal float delay, time, elapsed;
        internal bool started;

        public bool Advance(float dt)
        {
            if (!target) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started) { started = true; from = target.transform.localScale; }
            float t = time <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / time);
            // Scaling is linear here and only scale, time and delay are read; iTween defaults to
            // an easeOutExpo curve and also honours easetype, oncomplete and its other keys.
            target.transform.localScale = Vector3.Lerp(from, to, t);
            return t < 1;
        }
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Tweens.Add(new Scale
        {
            target = target,
            to = (Vector3)args["scale"],
            time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f,
            delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f,
        });
    }
}
