// Stand-in support shared by the HOTween and DOTween stand-ins (no such class in either library):
// the ease curves the game names. Each maps the time through a pass (0 to 1) to the way through
// the values; back and elastic overshoot.
using System;

namespace TweenCore
{
    internal static class Easing
    {
        const float Overshoot = 1.70158f;
        const float TwoPi = (float)(2.0 * Math.PI);

        internal static float Linear(float t)
        {
            return t;
        }

        internal static float InSine(float t)
        {
            return 1f - (float)Math.Cos(t * Math.PI / 2.0);
        }

        internal static float InQuad(float t)
        {
            return t * t;
        }

        internal static float OutQuad(float t)
        {
            return t * (2f - t);
        }

        internal static float InOutQuad(float t)
        {
            return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        }

        internal static float InQuart(float t)
        {
            return t * t * t * t;
        }

        internal static float OutQuart(float t)
        {
            float u = 1f - t;
            return 1f - u * u * u * u;
        }

        internal static float InOutQuart(float t)
        {
            if (t < 0.5f)
                return 8f * t * t * t * t;
            float u = 1f - t;
            return 1f - 8f * u * u * u * u;
        }

        internal static float InOutQuint(float t)
        {
            if (t < 0.5f)
                return 16f * t * t * t * t * t;
            float u = 1f - t;
            return 1f - 16f * u * u * u * u * u;
        }

        internal static float InExpo(float t)
        {
            return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
        }

        internal static float OutExpo(float t)
        {
            return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
        }

        internal static float InBack(float t)
        {
            return t * t * ((Overshoot + 1f) * t - Overshoot);
        }

        internal static float OutBack(float t)
        {
            float u = t - 1f;
            return u * u * ((Overshoot + 1f) * u + Overshoot) + 1f;
        }

        internal static float InOutBack(float t)
        {
            const float s = Overshoot * 1.525f;
            float u = 2f * t;
            if (u < 1f)
                return 0.5f * u * u * ((s + 1f) * u - s);
            u -= 2f;
            return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
        }

        /// <summary>
        /// Overshoots and settles in waves: amplitude is the first swing's height (below 1 counts
        /// as 1), period the length of a wave as a share of the pass.
        /// </summary>
        internal static float OutElastic(float t, float amplitude, float period)
        {
            if (t <= 0f)
                return 0f;
            if (t >= 1f)
                return 1f;
            if (period <= 0f)
                period = 0.3f;
            float shift;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                shift = period / 4f;
            }
            else
            {
                shift = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            return amplitude * (float)Math.Pow(2.0, -10.0 * t) * (float)Math.Sin((t - shift) * TwoPi / period) + 1f;
        }
    }
}
