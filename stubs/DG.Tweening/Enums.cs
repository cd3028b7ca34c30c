// Stand-in for DOTween (DG.Tweening): enums and delegate types.
namespace DG.Tweening
{
    /// <summary>
    /// Only the sine, quad and cubic eases exist here; DOTween's Ease also has expo, circ, back,
    /// elastic, bounce and others.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public enum UpdateType { Normal, Late, Fixed }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            const float halfPi = (float)(System.Math.PI / 2);
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)System.Math.Cos(t * halfPi);
                case Ease.OutSine: return (float)System.Math.Sin(t * halfPi);
                case Ease.InOutSine: return -0.5f * ((float)System.Math.Cos(System.Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { var u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                default: return t;
            }
        }
    }
}
