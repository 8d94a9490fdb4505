/*
 * Maps a progress value, normally from 0 to 1, onto easing curves that start at 0 and end at 1.
 * Each nested class offers In (slow start), Out (slow finish) and InOut. InOut runs In over the
 * first half and Out over the second, each scaled to half the output. The functions are stateless
 * and only change their own parameter copy; the panel slide uses Exponential.Out.
 */
using UnityEngine;

public class Easing {

    public static float Linear(float k) { return k; }

    public class Back {
        /// <summary>
        /// Overshoot amount: Back.In dips below 0 before rising. For example, In(0.5) = 0.25 ×
        /// (1.35079 - 1.70158) ≈ -0.088.
        /// </summary>
        static float s = 1.70158f;
        /// <summary>
        /// Equals s × 1.525, which is the larger overshoot used by InOut.
        /// </summary>
        static float s2 = 2.5949094f;

        public static float In(float k) {
            return k * k * ((s + 1) * k - s);
        }

        public static float Out(float k) {
            // --k shifts to k - 1, so the curve mirrors In and rises above 1 just before the end.
            return --k * k * ((s + 1) * k + s) + 1;
        }


        public static float InOut(float k) {
            // Doubling k splits the range into two halves. The second half subtracts 2 to reuse
            // the same shape, mirrored, and then adds 2 so it ends at 1.
            if((k *= 2) < 1) {
                return 0.5f * (k * k * ((s2 + 1) * k - s2));
            }
            return 0.5f * ((k -= 2) * k * ((s2 + 1) * k + s2) + 2);
        }
    }

    /////

    public class Exponential {
        public static float In(float k) {
            // k = 0 is special-cased because 1024^-1 gives 1/1024, not 0.
            return k == 0 ? 0 : Mathf.Pow(1024, k - 1);
        }

        public static float Out(float k) {
            // k = 1 is special-cased because the formula alone gives 1 - 1/1024. For example,
            // Out(0.5) = 1 - 2^-5 = 0.96875.
            return k == 1 ? 1 : 1 - Mathf.Pow(2, -10 * k);
        }

        public static float InOut(float k) {
            if(k == 0) return 0;
            if(k == 1) return 1;
            if((k *= 2) < 1) return 0.5f * Mathf.Pow(1024, k - 1);
            return 0.5f * (-Mathf.Pow(2, -10 * (k - 1)) + 2);
        }
    }

    ////

    public class Quadratic {

        public static float In(float k) {
            return k * k;
        }

        public static float Out(float k) {
            // Example: Out(0.5) = 0.5 × 1.5 = 0.75.
            return k * (2 - k);
        }

        public static float InOut(float k) {
            if((k *= 2) < 1) return 0.5f * k * k;
            // With k in 1..2, --k moves it to 0..1, and the result climbs from 0.5 to 1.
            return -0.5f * (--k * (k - 2) - 1);
        }

    }

    ////

    public class Cubic {

        public static float In(float k) {
            return k * k * k;
        }

        public static float Out(float k) {
            return 1 + (--k * k * k);
        }

        public static float InOut(float k) {
            if((k *= 2) < 1) return 0.5f * k * k * k;
            return 0.5f * ((k -= 2) * k * k + 2);
        }

    }

    ////

    public class Quartic {

        public static float In(float k) {
            return k * k * k * k;
        }

        public static float Out(float k) {
            return 1 - (--k * k * k * k);
        }

        public static float InOut(float k) {
            if((k *= 2) < 1) return 0.5f * k * k * k * k;
            return -0.5f * ((k -= 2) * k * k * k - 2);
        }

    }

    ////

    public class Quintic {

        public static float In(float k) {
            return k * k * k * k * k;
        }

        public static float Out(float k) {
            return 1 + (--k * k * k * k * k);
        }

        public static float InOut(float k) {
            if((k *= 2) < 1) return 0.5f * k * k * k * k * k;
            return 0.5f * ((k -= 2) * k * k * k * k + 2);
        }
    }

    ////

    public class Sinusoidal {

        public static float In(float k) {
            // Uses a quarter cosine wave, so In(1) = 1 - cos(π/2) = 1.
            return 1 - Mathf.Cos(k * Mathf.PI / 2);
        }

        public static float Out(float k) {
            return Mathf.Sin(k * Mathf.PI / 2);
        }

        public static float InOut(float k) {
            return 0.5f * (1 - Mathf.Cos(Mathf.PI * k));
        }
    }

    ////

    public class Circular {

        public static float In(float k) {
            // Inputs outside -1..1 make the square-root argument negative, and Mathf.Sqrt then
            // returns NaN.
            return 1 - Mathf.Sqrt(1 - k * k);
        }

        public static float Out(float k) {
            return Mathf.Sqrt(1 - (--k * k));
        }

        public static float InOut(float k) {
            if((k *= 2) < 1) return -0.5f * (Mathf.Sqrt(1 - k * k) - 1);
            return 0.5f * (Mathf.Sqrt(1 - (k -= 2) * k) + 1);
        }
    }

    ////

    public class Elastic {

        public static float In(float k) {
            if(k == 0) return 0;
            if(k == 1) return 1;
            // Waves with a period of 0.4 and a phase offset of 0.1, scaled by a power of 2. The
            // curve therefore swings past its target and settles toward it.
            return -Mathf.Pow(2, 10 * (k -= 1)) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f);
        }

        public static float Out(float k) {
            if(k == 0) return 0;
            if(k == 1) return 1;
            // The swings shrink as 2^(-10k), so by k = 0.5 they are within about 3% of 1.
            return Mathf.Pow(2, -10 * k) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f) + 1;
        }

        public static float InOut(float k) {
            if((k *= 2) < 1) return -0.5f * Mathf.Pow(2, 10 * (k -= 1)) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f);
            return Mathf.Pow(2, -10 * (k -= 1)) * Mathf.Sin((k - 0.1f) * (2 * Mathf.PI) / 0.4f) * 0.5f + 1;
        }
    }

    ////

    public class Bounce {

        public static float In(float k) {
            // Mirrors Out in both time and value, so the bounces happen at the start.
            return 1 - Out(1 - k);
        }

        public static float Out(float k) {
            // Built from four upward parabolas with factor 7.5625 = 2.75². Each one reaches 1 at
            // its segment boundaries and dips between them to 0.75, 0.9375 and 0.984375, giving
            // bounces that get smaller. For example, the first segment ends at k = 1/2.75 with
            // 7.5625/7.5625 = 1.
            if(k < (1 / 2.75f)) {
                return 7.5625f * k * k;
            } else if(k < (2 / 2.75f)) {
                return 7.5625f * (k -= (1.5f / 2.75f)) * k + 0.75f;
            } else if(k < (2.5f / 2.75f)) {
                return 7.5625f * (k -= (2.25f / 2.75f)) * k + 0.9375f;
            } else {
                return 7.5625f * (k -= (2.625f / 2.75f)) * k + 0.984375f;
            }
        }

        public static float InOut(float k) {
            // Each half is doubled into the 0..1 range and then scaled into its half of the
            // output.
            if(k < 0.5f) return In(k * 2) * 0.5f;
            return Out(k * 2 - 1) * 0.5f + 0.5f;
        }
    }

}
