// Stand-in for the DOTween plug-in: the ease curves.
using System;

namespace DG.Tweening
{
    internal static class Easing
    {
        const double Back = 1.70158;

        internal static float Evaluate(Ease? ease, float t)
        {
            double x = t;
            switch (ease)
            {
                case null:
                    return (float)(1 - (1 - x) * (1 - x));
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.OutQuint:
                    return (float)(1 - Math.Pow(1 - x, 5));
                case Ease.InOutQuint:
                    return (float)(x < 0.5 ? 16 * Math.Pow(x, 5) : 1 - Math.Pow(2 - 2 * x, 5) / 2);
                case Ease.OutElastic:
                    return x <= 0 || x >= 1 ? t : (float)(Math.Pow(2, -10 * x) * Math.Sin((10 * x - 0.75) * 2 * Math.PI / 3) + 1);
                case Ease.InBack:
                    return (float)((Back + 1) * x * x * x - Back * x * x);
                case Ease.OutBack:
                    return (float)(1 + (Back + 1) * Math.Pow(x - 1, 3) + Back * Math.Pow(x - 1, 2));
                case Ease.InOutBack:
                    double c = Back * 1.525;
                    return (float)(x < 0.5
                        ? Math.Pow(2 * x, 2) * ((c + 1) * 2 * x - c) / 2
                        : (Math.Pow(2 * x - 2, 2) * ((c + 1) * (2 * x - 2) + c) + 2) / 2);
                case Ease.OutBounce:
                    return (float)Bounce(x);
                case Ease.InOutBounce:
                    return (float)(x < 0.5 ? (1 - Bounce(1 - 2 * x)) / 2 : (1 + Bounce(2 * x - 1)) / 2);
                // Any ease not listed above runs linearly in this stub, unlike DOTween, which
                // gives each ease its own curve.
                default:
                    return t;
            }
        }

        static double Bounce(double x)
        {
            const double n = 7.5625;
            const double d = 2.75;
            if (x < 1 / d)
            {
                return n * x * x;
            }
            if (x < 2 / d)
            {
                x -= 1.5 / d;
                return n * x * x + 0.75;
            }
            if (x < 2.5 / d)
            {
                x -= 2.25 / d;
                return n * x * x + 0.9375;
            }
            x -= 2.625 / d;
            return n * x * x + 0.984375;
        }
    }
}
