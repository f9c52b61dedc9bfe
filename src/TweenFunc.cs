/*
 * Holds easing curves that map elapsed time t within a duration d to a value that starts at b and
 * changes by c, so t = 0 gives b and t = d gives about b + c. TweenFunc1 picks one curve by a
 * JTerseTweenEnum value, runs it and caps the result at b + c. The curves keep no state, and each
 * call uses only its four arguments. Every curve divides by d, directly or through BounceEaseOut,
 * except where Expo or Elastic returns early at t = 0.
 */
using System;

public class TweenFunc
{
    /// <summary>
    /// Used only by SineEaseInOut.
    /// </summary>
    private const float PI = 3.1415925f;

    /// <summary>
    /// The Back curves use this tolerance to treat the overshoot as zero and substitute 1.70158.
    /// </summary>
    private const float PRECISION = 1E-06f;

    /// <summary>
    /// A straight line: with t = 5, d = 10, b = 0 and c = 20 it gives 10.
    /// </summary>
    private float LinearEaseIn(float t, float b, float c, float d)
    {
        return c * t / d + b;
    }

    private float QuadEaseIn(float t, float b, float c, float d)
    {
        // t becomes the fraction of the duration. For example, t = 1 and d = 2 give 0.5, so with c
        // = 10 and b = 0 the result is 2.5.
        t /= d;
        return c * t * t + b;
    }

    private float QuadEaseOut(float t, float b, float c, float d)
    {
        t /= d;
        return -c * t * (t - 2f) + b;
    }

    private float QuadEaseInOut(float t, float b, float c, float d)
    {
        // t is measured in half-durations here, so t < 1 means the first, accelerating half.
        if ((t /= d / 2f) < 1f)
        {
            return c / 2f * t * t + b;
        }
        // Shifting t puts the second half in 0..1. For example, t = 3 and d = 4 give 1.5 and then
        // 0.5, so with c = 10 and b = 0 the result is -5 * (-0.75 - 1) = 8.75.
        t -= 1f;
        return -c / 2f * (t * (t - 2f) - 1f) + b;
    }

    private float CubicEaseIn(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t * t + b;
    }

    private float CubicEaseOut(float t, float b, float c, float d)
    {
        // t runs from -1 to 0, so the cube climbs from -1 to 0. At t = d/2, t is -0.5 and the
        // result is c * 0.875 + b.
        t = t / d - 1f;
        return c * (t * t * t + 1f) + b;
    }

    private float CubicEaseInOut(float t, float b, float c, float d)
    {
        if ((t /= d / 2f) < 1f)
        {
            return c / 2f * t * t * t + b;
        }
        // The second half now lies in -1..0. For example, t = 3 and d = 4 give -0.5, so with c =
        // 10 and b = 0 the result is 5 * 1.875 = 9.375.
        t -= 2f;
        return c / 2f * (t * t * t + 2f) + b;
    }

    private float QuartEaseIn(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t * t * t + b;
    }

    private float QuartEaseOut(float t, float b, float c, float d)
    {
        t = t / d - 1f;
        // The fourth power of t, which runs from -1 to 0, falls from 1 to 0, so the negated term
        // rises to c. At t = -0.5 the result is c * 0.9375 + b.
        return -c * (t * t * t * t - 1f) + b;
    }

    private float QuartEaseInOut(float t, float b, float c, float d)
    {
        if ((t /= d / 2f) < 1f)
        {
            return c / 2f * t * t * t * t + b;
        }
        t -= 2f;
        // t^4 - 2 goes from -1 to -2 here, so after negating and halving, the second half covers
        // c/2 to c.
        return -c / 2f * (t * t * t * t - 2f) + b;
    }

    private float QuintEaseIn(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t * t * t * t + b;
    }

    private float QuintEaseOut(float t, float b, float c, float d)
    {
        t = t / d - 1f;
        return c * (t * t * t * t * t + 1f) + b;
    }

    private float QuintEaseInOut(float t, float b, float c, float d)
    {
        if ((t /= d / 2f) < 1f)
        {
            return c / 2f * t * t * t * t * t + b;
        }
        t -= 2f;
        return c / 2f * (t * t * t * t * t + 2f) + b;
    }

    private float SineEaseIn(float t, float b, float c, float d)
    {
        // As t/d goes from 0 to 1 the cosine falls from 1 to 0, so -c * cos + c rises from 0 to c.
        return -c * (float)Math.Cos(t / d * 1.5707963f) + c + b;
    }

    private float SineEaseOut(float t, float b, float c, float d)
    {
        return c * (float)Math.Sin(t / d * 1.5707963f) + b;
    }

    private float SineEaseInOut(float t, float b, float c, float d)
    {
        // cos(PI * t / d) falls from 1 to -1. Subtracting 1 and scaling by -c/2 then yields 0 to
        // c.
        return -c / 2f * ((float)Math.Cos(PI * t / d) - 1f) + b;
    }

    private float ExpoEaseIn(float t, float b, float c, float d)
    {
        // At t = 0 the formula would give b + c * 2^-10 rather than b, so that case returns b
        // exactly.
        return (t != 0f) ? (c * (float)Math.Pow(2.0, 10f * (t / d - 1f)) + b) : b;
    }

    private float ExpoEaseOut(float t, float b, float c, float d)
    {
        // At t = d the formula reaches only b + c * (1 - 2^-10), so that case returns b + c
        // directly.
        return (t != d) ? (c * (-(float)Math.Pow(2.0, -10f * t / d) + 1f) + b) : (b + c);
    }

    private float ExpoEaseInOut(float t, float b, float c, float d)
    {
        if (t == 0f)
        {
            return b;
        }
        if (t == d)
        {
            return b + c;
        }
        if ((t /= d / 2f) < 1f)
        {
            return c / 2f * (float)Math.Pow(2.0, 10f * (t - 1f)) + b;
        }
        // The t -= 1 inside the call puts the second half in 0..1, so the value rises from b + c/2
        // toward b + c.
        return c / 2f * (-(float)Math.Pow(2.0, -10f * (t -= 1f)) + 2f) + b;
    }

    private float CircEaseIn(float t, float b, float c, float d)
    {
        t /= d;
        // t must stay within 0..d. Beyond it, 1 - t*t is negative and Math.Sqrt returns NaN.
        return -c * ((float)Math.Sqrt(1f - t * t) - 1f) + b;
    }

    private float CircEaseOut(float t, float b, float c, float d)
    {
        t = t / d - 1f;
        return c * (float)Math.Sqrt(1f - t * t) + b;
    }

    private float CircEaseInOut(float t, float b, float c, float d)
    {
        // In the first half a quarter circle rises to c/2. After t -= 2, the second half traces
        // the mirrored quarter from c/2 to c.
        if ((t /= d / 2f) < 1f)
        {
            return -c / 2f * ((float)Math.Sqrt(1f - t * t) - 1f) + b;
        }
        t -= 2f;
        return c / 2f * ((float)Math.Sqrt(1f - t * t) + 1f) + b;
    }

    private float ElasticEaseIn(float t, float b, float c, float d)
    {
        float fAmplitude = 0f;
        float fPeriod = 0f;
        float fPhase = 0f;
        // The exact checks at t = 0 and t = d make the ends land on b and b + c despite the
        // oscillation.
        if (t == 0f)
        {
            return b;
        }
        t /= d;
        if (t == 1f)
        {
            return b + c;
        }
        if (fPeriod <= 0f)
        {
            // The period becomes 0.3 of d. With the amplitude left at zero, the next step sets it
            // to c with a phase of a quarter period.
            fPeriod = d * 0.3f;
        }
        if (fAmplitude <= 0f || fAmplitude < Math.Abs(c))
        {
            fAmplitude = c;
            fPhase = fPeriod / 4f;
        }
        else
        {
            fPhase = fPeriod / 6.283185f * (float)Math.Asin(c / fAmplitude);
        }
        // t -= 1 makes the exponent run from -10 to 0, so the swings grow toward the end. At the
        // shifted t = 0 the sine term is -1, which makes the expression equal b + c.
        return -(fAmplitude * (float)Math.Pow(2.0, 10f * (t -= 1f)) * (float)Math.Sin((t * d - fPhase) * 6.283185f / fPeriod)) + b;
    }

    private float ElasticEaseOut(float t, float b, float c, float d)
    {
        float fAmplitude = 0f;
        float fPeriod = 0f;
        float fPhase = 0f;
        if (t == 0f)
        {
            return b;
        }
        t /= d;
        if (t == 1f)
        {
            return b + c;
        }
        if (fPeriod <= 0f)
        {
            fPeriod = d * 0.3f;
        }
        if (fAmplitude <= 0f || fAmplitude < Math.Abs(c))
        {
            fAmplitude = c;
            fPhase = fPeriod / 4f;
        }
        else
        {
            fPhase = fPeriod / 6.283185f * (float)Math.Sin(c / fAmplitude);
        }
        // Here the exponent runs from 0 to -10, so the swings shrink. At t = 0 the sine term is
        // -1, which gives -c + c + b = b.
        return fAmplitude * (float)Math.Pow(2.0, -10f * t) * (float)Math.Sin((t * d - fPhase) * 6.283185f / fPeriod) + c + b;
    }

    private float ElasticEaseInOut(float t, float b, float c, float d)
    {
        float fAmplitude = 0f;
        float fPeriod = 0f;
        float fPhase = 0f;
        if (t == 0f)
        {
            return b;
        }
        // t is in half-durations, so 2 means t == d.
        if ((t /= d / 2f) == 2f)
        {
            return b + c;
        }
        if (fPeriod <= 0f)
        {
            // This period, 0.45 of d, is longer than the one used by the one-sided Elastic curves.
            fPeriod = d * 0.45000002f;
        }
        if (fAmplitude <= 0f || fAmplitude < Math.Abs(c))
        {
            fAmplitude = c;
            fPhase = fPeriod / 4f;
        }
        else
        {
            fPhase = fPeriod / 6.283185f * (float)Math.Asin(c / fAmplitude);
        }
        // Each half is the one-sided curve scaled by 0.5. The first half ends at b + c/2, because
        // the sine term is -1 at the shifted t = 0.
        if (t < 1f)
        {
            return -0.5f * (fAmplitude * (float)Math.Pow(2.0, 10f * (t -= 1f)) * (float)Math.Sin((t * d - fPhase) * 6.283185f / fPeriod)) + b;
        }
        return fAmplitude * (float)Math.Pow(2.0, -10f * (t -= 1f)) * (float)Math.Sin((t * d - fPhase) * 6.283185f / fPeriod) * 0.5f + c + b;
    }

    private float BackEaseIn(float t, float b, float c, float d)
    {
        float fOvershoot = 0f;
        if (fOvershoot >= -PRECISION && fOvershoot <= PRECISION)
        {
            fOvershoot = 1.70158f;
        }
        t /= d;
        // With an overshoot of 1.70158 the curve first dips below b. For example, at t/d = 0.2 the
        // factor is 0.04 * (0.540316 - 1.70158), about -0.0465, so the value is about b - 0.0465c.
        return c * t * t * ((fOvershoot + 1f) * t - fOvershoot) + b;
    }

    private float BackEaseOut(float t, float b, float c, float d)
    {
        float fOvershoot = 0f;
        if (fOvershoot >= -PRECISION && fOvershoot <= PRECISION)
        {
            fOvershoot = 1.70158f;
        }
        t = t / d - 1f;
        // This curve overshoots past the end. At t/d = 0.8, t = -0.2 gives 0.04 * 1.161264 + 1, so
        // the value is about c * 1.046 + b.
        return c * (t * t * ((fOvershoot + 1f) * t + fOvershoot) + 1f) + b;
    }

    private float BackEaseInOut(float t, float b, float c, float d)
    {
        float fOvershoot = 0f;
        if (fOvershoot >= -PRECISION && fOvershoot <= PRECISION)
        {
            fOvershoot = 1.70158f;
        }
        if ((t /= d / 2f) < 1f)
        {
            // Both halves scale the overshoot by 1.525, to about 2.5949, for the split curve.
            fOvershoot *= 1.525f;
            return c / 2f * (t * t * ((fOvershoot + 1f) * t - fOvershoot)) + b;
        }
        t -= 2f;
        fOvershoot *= 1.525f;
        return c / 2f * (t * t * ((fOvershoot + 1f) * t + fOvershoot) + 2f) + b;
    }

    private float BounceEaseOut(float t, float b, float c, float d)
    {
        // There are four parabolic segments with the same 7.5625 curvature. Each later segment is
        // recentred and lifted so that its low point sits higher, at 0.75, 0.9375 and then
        // 0.984375 of c. For example, t/d = 0.2 falls in the first segment and gives c * 0.3025 +
        // b.
        if ((t /= d) < 0.36363636363636365)
        {
            return c * (7.5625f * t * t) + b;
        }
        if (t < 0.7272727272727273)
        {
            t -= 0.54545456f;
            return c * (7.5625f * t * t + 0.75f) + b;
        }
        if (t < 0.9090909090909091)
        {
            t -= 0.8181818f;
            return c * (7.5625f * t * t + 0.9375f) + b;
        }
        t -= 0.95454544f;
        return c * (7.5625f * t * t + 0.984375f) + b;
    }

    private float BounceEaseIn(float t, float b, float c, float d)
    {
        // This mirrors BounceEaseOut in time and value. At t = 0, BounceEaseOut(d) gives 7.5625 *
        // 0.04545456^2 + 0.984375, about 1, times c, so the result is c - c + b = b.
        return c - this.BounceEaseOut(d - t, 0f, c, d) + b;
    }

    private float BounceEaseInOut(float t, float b, float c, float d)
    {
        // Passing t * 2 with the same d runs each one-sided curve over its full range in half the
        // time. The halves are scaled by 0.5, and the second half is lifted by c/2, so t = d/2
        // gives b + c/2.
        if (t < d / 2f)
        {
            return this.BounceEaseIn(t * 2f, 0f, c, d) * 0.5f + b;
        }
        return this.BounceEaseOut(t * 2f - d, 0f, c, d) * 0.5f + c * 0.5f + b;
    }

    /// <summary>
    /// Dispatches on iEnum and then caps the result. For positive c this flattens the Back and
    /// Elastic overshoots at the end value.
    /// </summary>
    private float TweenFunc1(JTerseTweenEnum iEnum, float t, float b, float c, float d)
    {
        // An enum value without a case leaves the result at 0, which the cap lowers only if b + c
        // is below 0.
        float fResult = 0f;
        switch (iEnum)
        {
            case JTerseTweenEnum.JTerseLinear:
                fResult = this.LinearEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuadEaseIn:
                fResult = this.QuadEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuadEaseOut:
                fResult = this.QuadEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuadEaseInOut:
                fResult = this.QuadEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseCubicEaseIn:
                fResult = this.CubicEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseCubicEaseOut:
                fResult = this.CubicEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseCubicEaseInOut:
                fResult = this.CubicEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuartEaseIn:
                fResult = this.QuartEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuartEaseOut:
                fResult = this.QuartEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuartEaseInOut:
                fResult = this.QuartEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuintEaseIn:
                fResult = this.QuintEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuintEaseOut:
                fResult = this.QuintEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseQuintEaseInOut:
                fResult = this.QuintEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseSineEaseIn:
                fResult = this.SineEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseSineEaseOut:
                fResult = this.SineEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseSineEaseInOut:
                fResult = this.SineEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseExpoEaseIn:
                fResult = this.ExpoEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseExpoEaseOut:
                fResult = this.ExpoEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseExpoEaseInOut:
                fResult = this.ExpoEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseCircEaseIn:
                fResult = this.CircEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseCircEaseOut:
                fResult = this.CircEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseCircEaseInOut:
                fResult = this.CircEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseElasticEaseIn:
                fResult = this.ElasticEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseElasticEaseOut:
                fResult = this.ElasticEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseElasticEaseInOut:
                fResult = this.ElasticEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseBackEaseIn:
                fResult = this.BackEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseBackEaseOut:
                fResult = this.BackEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseBackEaseInOut:
                fResult = this.BackEaseInOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseBounceEaseOut:
                fResult = this.BounceEaseOut(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseBounceEaseIn:
                fResult = this.BounceEaseIn(t, b, c, d);
                break;
            case JTerseTweenEnum.JTerseBounceEaseInOut:
                fResult = this.BounceEaseInOut(t, b, c, d);
                break;
        }
        // The cap is the end value b + c; with b = 10, c = 5 the result is cut to 15 once it
        // passes 15.
        if (fResult > b + c)
        {
            fResult = b + c;
        }
        return fResult;
    }
}
