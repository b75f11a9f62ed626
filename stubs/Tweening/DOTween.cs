// Stand-in for DOTween's tweening (DG.Tweening): the live tweens and the hidden kept object whose Update drives them.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static TweenDriver s_Driver;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T t) where T : Tween
        {
            // A new start (Engine.Reset) destroys the driver; the tweens of before go with it.
            if (s_Driver == null)
            {
                s_Tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                s_Driver = go.AddComponent<TweenDriver>();
            }
            s_Tweens.Add(t);
            return t;
        }

        internal static void Kill(Tween t)
        {
            s_Tweens.Remove(t);
        }

        // Stops every live tween on that target; complete sends a finite one to its end first.
        internal static int Kill(object target, bool complete)
        {
            List<Tween> found = s_Tweens.FindAll(t => t.m_Target == target);
            foreach (Tween t in found)
            {
                if (complete && t.m_Loops >= 0)
                    t.Render(t.FullTime);
                Kill(t);
            }
            return found.Count;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!s_Tweens.Contains(t))
                    continue;
                // Safe mode: a tween whose target was destroyed is dropped.
                if (t.m_Target is Object o && o == null)
                    Kill(t);
                else
                    t.Update(deltaTime);
            }
        }
    }

    internal class TweenDriver : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
