// Stand-in for DOTween (DG.Tweening): To() moves a value from start to end over a duration of game time.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void DOSetter<T>(T value);

    public static class DOTween
    {
        class Runner : MonoBehaviour { }

        public static void To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            var host = Object.FindObjectOfType<Runner>() ?? new GameObject("[DOTween]").AddComponent<Runner>();
            host.StartCoroutine(Tween(setter, startValue, endValue, duration));
        }

        static IEnumerator Tween(DOSetter<float> setter, float from, float to, float duration)
        {
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                setter(from + (to - from) * t / duration);
                yield return null;
            }
            setter(to);
        }
    }
}
