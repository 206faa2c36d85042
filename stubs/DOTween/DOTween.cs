// Stand-in for DOTween (DG.Tweening): DOTween.To on a Vector2 with SetEase, OnUpdate, OnComplete and Kill, advanced by
// the frame time from a component of its own, as DOTween's updater is. Written from src/'s calls, not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad }

    public class Tween
    {
        private readonly Func<Vector2> getter;
        private readonly Action<Vector2> setter;
        private readonly Vector2 end;
        private readonly float duration;
        private Vector2 start;
        private float elapsed;
        private bool begun;
        private Ease ease = Ease.OutQuad;
        private Action onUpdate, onComplete;

        internal bool active = true;

        internal Tween(Func<Vector2> getter, Action<Vector2> setter, Vector2 end, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
        }

        public Tween SetEase(Ease value) { ease = value; return this; }
        public Tween OnUpdate(Action action) { onUpdate = action; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }

        // Stops the tween where it is; OnComplete does not run.
        public void Kill() => active = false;

        // The start value is read on the first update; OnUpdate runs after each write, OnComplete after the last.
        internal void Advance(float dt)
        {
            if (!begun)
            {
                start = getter();
                begun = true;
            }
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            float eased = ease == Ease.InQuad ? t * t : ease == Ease.OutQuad ? t * (2f - t) : t;
            setter(start + (end - start) * eased);
            onUpdate?.Invoke();
            if (active && t >= 1f)
            {
                active = false;
                onComplete?.Invoke();
            }
        }
    }

    public static class DOTween
    {
        private static DOTweenComponent updater;

        public static Tween To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            if (updater == null) updater = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            Tween tween = new Tween(getter, setter, endValue, duration);
            updater.tweens.Add(tween);
            return tween;
        }
    }

    // Advances the live tweens once a frame; a new scene drops it and its tweens.
    public class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active) tween.Advance(Time.deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
