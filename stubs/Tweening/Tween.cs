// Stand-in for DOTween's tweening (DG.Tweening): the tween classes, their settings' enums and the callback type.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Delay;
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal Ease m_Ease;
        internal TweenCallback m_OnComplete;

        private float m_Position;
        private bool m_Started;
        private bool m_Done;
        private int m_Loop;

        // Time from the start (delay included) to the end of the last loop.
        internal float FullTime { get { return m_Delay + m_Duration * m_Loops; } }

        // Takes the start values once the delay is over.
        protected abstract void Begin();

        // Shows the state at time (0..duration) of the given loop.
        protected abstract void Apply(int loop, float time);

        internal void Update(float deltaTime)
        {
            m_Position += deltaTime;
            Render(m_Position);
            if (m_Done)
                DOTween.Kill(this);
        }

        // Sets the tween to time t counted from its start (delay included); the end runs OnComplete once.
        internal void Render(float t)
        {
            if (t < m_Delay && !m_Started)
                return;
            if (!m_Started)
            {
                m_Started = true;
                Begin();
            }
            float p = Math.Max(t - m_Delay, 0);
            bool done = m_Loops >= 0 && p >= m_Duration * m_Loops;
            int loop = done ? m_Loops - 1 : (int)(p / m_Duration);
            float time = done ? m_Duration : p - loop * m_Duration;
            if (loop > m_Loop)
                ApplyLoop(m_Loop, m_Duration);
            m_Loop = loop;
            ApplyLoop(loop, time);
            if (done && !m_Done)
            {
                m_Done = true;
                if (m_OnComplete != null)
                    m_OnComplete();
            }
            m_Done = done;
        }

        private void ApplyLoop(int loop, float time)
        {
            Apply(loop, m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? m_Duration - time : time);
        }

        protected float Evaluate(float time)
        {
            float t = time / m_Duration;
            switch (m_Ease)
            {
                case Ease.OutQuad:
                    return 1 - (1 - t) * (1 - t);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    return 1 + (s + 1) * (t - 1) * (t - 1) * (t - 1) + s * (t - 1) * (t - 1);
                default:
                    return t;
            }
        }
    }

    // Moves one value (a Vector3; a single float travels in x) from where it is at the start to its end.
    public class Tweener : Tween
    {
        private readonly Func<Vector3> m_Getter;
        private readonly Action<Vector3> m_Setter;
        private readonly Vector3 m_End;
        private Vector3 m_Start;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_End = end;
            m_Duration = duration;
            m_Ease = Ease.OutQuad;
        }

        protected override void Begin()
        {
            m_Start = m_Getter();
        }

        protected override void Apply(int loop, float time)
        {
            // Incremental loops carry on from where the previous loop ended.
            float k = Evaluate(time) + (m_LoopType == LoopType.Incremental ? loop : 0);
            m_Setter(m_Start + (m_End - m_Start) * k);
        }
    }

    // Plays its tweens one after another; they are driven by it, not on their own.
    public class Sequence : Tween
    {
        private readonly List<Tween> m_Tweens = new List<Tween>();
        private readonly List<float> m_Starts = new List<float>();

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            DOTween.Kill(t);
            m_Tweens.Add(t);
            m_Starts.Add(m_Duration);
            m_Duration += t.FullTime;
            return this;
        }

        protected override void Begin()
        {
        }

        protected override void Apply(int loop, float time)
        {
            float t = Evaluate(time) * m_Duration;
            // Tweens not reached yet go back to their start, last first; then the others play up to t in order.
            for (int i = m_Tweens.Count - 1; i >= 0; i--)
                if (m_Starts[i] > t)
                    m_Tweens[i].Render(t - m_Starts[i]);
            for (int i = 0; i < m_Tweens.Count; i++)
                if (m_Starts[i] <= t)
                    m_Tweens[i].Render(t - m_Starts[i]);
        }
    }
}
