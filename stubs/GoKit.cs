// Stand-in for the GoKit tween library (not the library itself): Transform.scaleTo, a linear tween
// of a transform's uniform scale to a size over a duration, run by a component on the object.
using UnityEngine;

public static class GoKitTweenExtensions
{
    public static void scaleTo(this Transform self, float duration, float endValue)
    {
        var tween = self.gameObject.AddComponent<GoScaleTween>();
        tween.from = self.localScale;
        tween.to = Vector3.one * endValue;
        tween.duration = duration;
    }
}

public class GoScaleTween : MonoBehaviour
{
    internal Vector3 from, to;
    internal float duration, elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.localScale = Vector3.Lerp(from, to, duration > 0f ? elapsed / duration : 1f);
        if (elapsed >= duration) Destroy(this);
    }
}
