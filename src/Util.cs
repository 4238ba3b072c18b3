/*
 * Easing functions (t: time, b: start, c: change, d: duration) and color parsing.
 */
using System;
using UnityEngine;

public static class Util
{
    public delegate float AnimationFunction(float t, float b, float c, float d);

    public delegate void GenericCallback();

    public static AnimationFunction ElasticEaseOut = delegate(float t, float b, float c, float d)
    {
        // Times outside 0..d give the start or end value. Otherwise t becomes a fraction, the
        // period is 0.3 of d and s is a quarter of that, so the value overshoots b+c and settles
        // in decaying swings.
        if (t <= 0)
            return b;
        if ((t /= d) >= 1)
            return b + c;

        float p = d * 0.3f;
        float s = p / 4;
        return (float)(c * Math.Pow(2, -10 * t) * Math.Sin((t * d - s) * (2 * Math.PI) / p) + c + b);
    };

    public static AnimationFunction BackEaseIn = delegate(float t, float b, float c, float d)
    {
        const float s = 1.70158f;
        // This has no clamping. t=0 gives b and t=d gives b+c, and in between the value first dips
        // below b, because the cubic is negative until about 0.63 of d.
        t /= d;
        return c * t * t * ((s + 1) * t - s) + b;
    };

    public static float EaseInOut(float t, float b, float c, float d)
    {
        // t is counted in half-durations. The first half speeds up to b+c/2 and the second half
        // mirrors it: with b=0, c=10 and d=2, t=1 gives 5.
        if ((t /= d / 2) < 1)
            return c / 2 * t * t + b;
        t--;
        return -c / 2 * (t * (t - 2) - 1) + b;
    }

    public static Color FromHex(string hex)
    {
        // The text is read as base 16, and a leading '#' is not accepted. Alpha is always 1, so a
        // bit above the low 24 bits is dropped.
        int rgb = Convert.ToInt32(hex, 16);
        return new Color((rgb >> 16 & 0xFF) / 255f, (rgb >> 8 & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
    }
}
