// Stand-in for DOTween: transform.DOMove moves the transform to its target over the duration, one step
// a frame, and OnComplete's callback runs once on arrival; a tween whose transform is destroyed stops.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal TweenCallback onComplete;
    }

    public sealed class Tweener : Tween
    {
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener();
            Vector3 start = target.position;
            float elapsed = 0f;
            Engine.tickers.Add(() =>
            {
                if (target == null)
                {
                    return false;
                }
                elapsed += Time.deltaTime;
                target.position = start + (endValue - start) * Mathf.Clamp01(elapsed / duration);
                if (elapsed < duration - 1e-5f)
                {
                    return true;
                }
                tween.onComplete?.Invoke();
                return false;
            });
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
