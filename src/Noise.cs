/*
 * Samples 3D value noise. GetNoise floors each coordinate to find the unit cube around the point
 * and hashes its eight corners to values in 0..1. It blends them along x, then y, then z,
 * weighting each step by the faded fraction, so the result is continuous and stays in 0..1.
 */
using System;

namespace Util
{
    /// <summary>
    /// Smooth value noise: random values at whole-number points, blended with a quintic curve.
    /// </summary>
    public static class Noise
    {
        public static float GetNoise(double x, double y, double z)
        {
            double fx = Math.Floor(x), fy = Math.Floor(y), fz = Math.Floor(z);
            // Flooring before the cast keeps negative inputs in the right cell: x = -0.3 gives ix
            // = -1 and a fraction of 0.7.
            long ix = (long)fx, iy = (long)fy, iz = (long)fz;
            double u = Fade(x - fx), v = Fade(y - fy), w = Fade(z - fz);

            double x00 = Lerp(Value(ix, iy, iz), Value(ix + 1, iy, iz), u);
            double x10 = Lerp(Value(ix, iy + 1, iz), Value(ix + 1, iy + 1, iz), u);
            double x01 = Lerp(Value(ix, iy, iz + 1), Value(ix + 1, iy, iz + 1), u);
            double x11 = Lerp(Value(ix, iy + 1, iz + 1), Value(ix + 1, iy + 1, iz + 1), u);

            return (float)Lerp(Lerp(x00, x10, v), Lerp(x01, x11, v), w);
        }

        static double Fade(double t)
        {
            // This is 6t^5 - 15t^4 + 10t^3. It is 0 at t = 0 and 1 at t = 1 with flat ends, so
            // neighbouring cells join smoothly; for example, t = 0.5 gives 0.5.
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        static double Lerp(double a, double b, double t)
        {
            return a + (b - a) * t;
        }

        // A value in 0..1 for a whole-number point, from an integer hash.
        static double Value(long x, long y, long z)
        {
            unchecked
            {
                uint h = (uint)x * 73856093u ^ (uint)y * 19349663u ^ (uint)z * 83492791u;
                h ^= h >> 16;
                h *= 0x7feb352du;
                h ^= h >> 15;
                h *= 0x846ca68bu;
                h ^= h >> 16;
                // Keeps the low 24 bits and divides by 0xFFFFFF, so the result runs from 0 to 1
                // inclusive.
                return (h & 0xFFFFFF) / (double)0xFFFFFF;
            }
        }
    }
}
