// Stand-in for the DOTween plug-in (DG.Tweening): local moves, sequences and callbacks, updated on
// the engine's frames by a hidden "[DOTween]" object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float m_Elapsed;
        internal bool m_Completed, m_Killed;
        internal bool m_AutoKill = true;
        internal TweenCallback m_OnComplete;
        internal object m_Target;

        internal abstract float Duration { get; }

        /// <summary>Moves the tween to a time from its start and fires what that time passes.</summary>
        internal abstract void Goto(float time);

        internal void Complete()
        {
            if (m_Completed) return;
            Goto(Duration);
            m_Completed = true;
            if (m_OnComplete != null) m_OnComplete();
        }

        /// <summary>Advances a tween that plays on its own; true once it is done with.</summary>
        internal bool Tick(float deltaTime)
        {
            if (m_Killed) return true;
            m_Elapsed += deltaTime;
            if (m_Elapsed < Duration) { Goto(m_Elapsed); return false; }
            Complete();
            return m_AutoKill;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Transform m_Transform;
        readonly Vector3 m_End;
        readonly float m_Duration;
        Vector3 m_Start;
        bool m_Begun;

        internal Tweener(Transform transform, Vector3 end, float duration)
        {
            m_Transform = transform;
            m_Target = transform;
            m_End = end;
            m_Duration = duration;
        }

        internal override float Duration { get { return m_Duration; } }

        internal override void Goto(float time)
        {
            if (!m_Begun) { m_Begun = true; m_Start = m_Transform.localPosition; }
            // Moves in a straight line at constant speed, whereas DOTween eases tweens with
            // OutQuad by default.
            m_Transform.localPosition = Vector3.Lerp(m_Start, m_End, m_Duration <= 0 ? 1 : time / m_Duration);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> m_Tweens = new List<KeyValuePair<float, Tween>>();
        readonly List<KeyValuePair<float, TweenCallback>> m_Callbacks = new List<KeyValuePair<float, TweenCallback>>();
        float m_Reached = -1;

        internal override float Duration
        {
            get
            {
                var ends = m_Tweens.Select(t => t.Key + t.Value.Duration).Concat(m_Callbacks.Select(c => c.Key));
                return ends.DefaultIfEmpty(0).Max();
            }
        }

        internal override void Goto(float time)
        {
            foreach (var t in m_Tweens.ToList())
                if (time >= t.Key) t.Value.Goto(System.Math.Min(time - t.Key, t.Value.Duration));
            foreach (var c in m_Callbacks.ToList())
                if (c.Key > m_Reached && c.Key <= time) c.Value();
            m_Reached = time;
        }

        internal Sequence Add(float atPosition, Tween tween)
        {
            if (tween == null) return this;
            DOTween.Manager.m_Playing.Remove(tween);
            m_Tweens.Add(new KeyValuePair<float, Tween>(atPosition, tween));
            return this;
        }

        public Sequence Insert(float atPosition, Tween t) { return Add(atPosition, t); }
        public Sequence Append(Tween t) { return Add(Duration, t); }
        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            m_Callbacks.Add(new KeyValuePair<float, TweenCallback>(atPosition, callback));
            return this;
        }
    }

    public static class DOTween
    {
        static TweenManager s_Manager;

        internal static TweenManager Manager
        {
            get
            {
                if (s_Manager == null)
                {
                    var go = new GameObject("[DOTween]");
                    s_Manager = go.AddComponent<TweenManager>();
                }
                return s_Manager;
            }
        }

        /// <summary>A new sequence plays by itself from the next frame unless another sequence takes it.</summary>
        public static Sequence Sequence()
        {
            var s = new Sequence();
            Manager.m_Playing.Add(s);
            return s;
        }
    }

    internal sealed class TweenManager : MonoBehaviour
    {
        internal readonly List<Tween> m_Playing = new List<Tween>();

        void Update()
        {
            foreach (var t in m_Playing.ToList())
                if (t.Tick(Time.deltaTime)) m_Playing.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.m_AutoKill = autoKillOnCompletion; return t; }
        public static T Play<T>(this T t) where T : Tween { return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var t = new Tweener(target, endValue, duration);
            DOTween.Manager.m_Playing.Add(t);
            return t;
        }

        /// <summary>Stops the tweens playing on this target, sending them to their end first when complete is true.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var tweens = DOTween.Manager.m_Playing.Where(t => ReferenceEquals(t.m_Target, target)).ToList();
            foreach (var t in tweens)
            {
                if (complete) t.Complete();
                t.m_Killed = true;
                DOTween.Manager.m_Playing.Remove(t);
            }
            return tweens.Count;
        }
    }
}
