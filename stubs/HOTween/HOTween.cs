// Replacement for HOTween (Holoville.HOTween), the tweening library: To() moves fields and
// properties of a target from their values to given ones over a duration, after a delay, along an
// easing curve, in the engine's frame loop through an object of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
    /// <summary>GunSight names this namespace; a namespace exists for the compiler only with a type in it.</summary>
    public static class NamespaceMarker { }
}

namespace Holoville.HOTween
{
    public delegate void TweenCallback();

    public enum EaseType
    {
        /// <summary>
        /// Only eleven of HOTween's ease types exist here, so their numeric values differ from the
        /// library's enum.
        /// </summary>
        Linear, EaseInSine, EaseInOutSine, EaseInOutCubic, EaseOutQuart, EaseInOutQuart, EaseOutQuint,
        EaseOutCirc, EaseOutBack, EaseOutBounce, EaseInOutElastic
    }

    public class TweenParms
    {
        internal readonly List<(string name, object value)> props = new List<(string, object)>();
        internal EaseType ease = EaseType.EaseOutQuart;
        internal float delay;
        internal TweenCallback onUpdate, onComplete;

        public TweenParms Prop(string propName, object endValue) { props.Add((propName, endValue)); return this; }
        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Delay(float delay) { this.delay = delay; return this; }
        public TweenParms OnUpdate(TweenCallback function) { onUpdate = function; return this; }
        public TweenParms OnComplete(TweenCallback function) { onComplete = function; return this; }
    }

    public class Tweener
    {
        internal object target;
        internal float duration, elapsed;
        internal TweenParms parms;
        internal (MemberInfo member, object from, object to)[] props;
        internal bool killed;

        public void Kill() => killed = true;

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            elapsed += dt;
            float t = elapsed - parms.delay;
            if (t < 0) return;
            if (props == null)
                props = parms.props.Select(p => { var m = Member(p.name); return (m, Get(m), p.value); }).ToArray();
            float k = duration <= 0 ? 1 : Math.Min(1, t / duration);
            float e = Easing.Evaluate(parms.ease, k);
            foreach (var (m, from, to) in props) Set(m, Lerp(from, to, e));
            parms.onUpdate?.Invoke();
            if (k >= 1 && !killed)
            {
                killed = true;
                parms.onComplete?.Invoke();
            }
        }

        MemberInfo Member(string name)
        {
            const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return (MemberInfo)target.GetType().GetProperty(name, f) ?? target.GetType().GetField(name, f)
                ?? throw new ArgumentException("HOTween: no property " + name + " on " + target.GetType().Name);
        }
        object Get(MemberInfo m) => m is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)m).GetValue(target);
        void Set(MemberInfo m, object v)
        {
            if (m is PropertyInfo p) p.SetValue(target, v); else ((FieldInfo)m).SetValue(target, v);
        }

        /// <summary>
        /// Only float, int, Vector3, Quaternion and Color can be tweened here, and any other type
        /// throws, while HOTween's plugins also tween types such as Vector2 and string.
        /// </summary>
        static object Lerp(object from, object to, float e)
        {
            switch (from)
            {
                case float a: return a + (Convert.ToSingle(to) - a) * e;
                case int a: return (int)Math.Round(a + (Convert.ToSingle(to) - a) * e);
                case Vector3 a: return Vector3.LerpUnclamped(a, (Vector3)to, e);
                case Quaternion a: return Quaternion.SlerpUnclamped(a, (Quaternion)to, e);
                case Color a: return Color.LerpUnclamped(a, (Color)to, e);
                default: throw new ArgumentException("HOTween: cannot tween " + from?.GetType().Name);
            }
        }
    }

    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static GameObject runnerObject;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in tweens.ToList())
                    if (!t.killed) t.Step(Time.deltaTime);
                tweens.RemoveAll(t => t.killed);
            }
        }

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            if (runnerObject == null)
            {
                tweens.Clear();
                runnerObject = new GameObject("HOTween");
                runnerObject.AddComponent<Runner>();
            }
            var t = new Tweener { target = p_target, duration = p_duration, parms = p_parms };
            tweens.Add(t);
            return t;
        }

        /// <summary>Stops every tween, without OnComplete.</summary>
        public static void Kill()
        {
            foreach (var t in tweens) t.killed = true;
        }
    }

    static class Easing
    {
        public static float Evaluate(EaseType ease, float t)
        {
            const float PI = (float)Math.PI;
            switch (ease)
            {
                case EaseType.Linear: return t;
                case EaseType.EaseInSine: return 1 - (float)Math.Cos(t * PI / 2);
                case EaseType.EaseInOutSine: return -((float)Math.Cos(PI * t) - 1) / 2;
                case EaseType.EaseInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case EaseType.EaseOutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case EaseType.EaseInOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 4) / 2;
                case EaseType.EaseOutQuint: return 1 - (float)Math.Pow(1 - t, 5);
                case EaseType.EaseOutCirc: return (float)Math.Sqrt(1 - Math.Pow(t - 1, 2));
                case EaseType.EaseOutBack:
                    {
                        const float c1 = 1.70158f, c3 = c1 + 1;
                        return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
                    }
                case EaseType.EaseOutBounce: return Bounce(t);
                case EaseType.EaseInOutElastic:
                    {
                        if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                        const float c5 = 2 * PI / 4.5f;
                        return t < 0.5f
                            ? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c5)) / 2
                            : (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c5)) / 2 + 1;
                    }
                default: return t;
            }
        }

        static float Bounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1 / d1) return n1 * t * t;
            if (t < 2 / d1) return n1 * (t -= 1.5f / d1) * t + 0.75f;
            if (t < 2.5 / d1) return n1 * (t -= 2.25f / d1) * t + 0.9375f;
            return n1 * (t -= 2.625f / d1) * t + 0.984375f;
        }
    }
}
