// Stand-in for DOTween's DG.Tweening.Tweener: a tween that moves one value linearly over its
// duration on the game clock (UnityEngine.Engine.Tick), then sets the end value and runs onComplete.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        public TweenCallback onComplete;

        private static readonly List<Tweener> running = new List<Tweener>();
        private readonly Transform target;
        private readonly float duration;
        private readonly System.Action<float> apply;
        private object id;
        private float elapsed;

        static Tweener()
        {
            Engine.Tick += Tick;
        }

        /// <summary>
        /// apply sets the value at progress 0..1; the tween moves from the next Tick on.
        /// </summary>
        internal Tweener(Transform target, float duration, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        public Tweener SetId(object id)
        {
            this.id = id;
            return this;
        }

        /// <summary>
        /// Stops the tweens with this target or id where they are, without completing them.
        /// </summary>
        internal static void Kill(object targetOrId)
        {
            running.RemoveAll(t => targetOrId.Equals(t.id) || targetOrId.Equals(t.target));
        }

        private static void Tick()
        {
            foreach (Tweener tween in running.ToArray())
            {
                if (!running.Contains(tween))
                {
                    continue;
                }
                // A tween whose object was destroyed dies with it.
                if (tween.target == null)
                {
                    running.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                bool done = tween.elapsed >= tween.duration;
                tween.apply(done ? 1 : tween.elapsed / tween.duration);
                if (done)
                {
                    running.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
