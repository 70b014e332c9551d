/*
 * Builds map projections that turn (longitude, latitude) points in degrees into planar
 * coordinates. Create chooses a projection by enum value, and every projection except the identity
 * derives from a shared base. That base's Transform lazily maps each point: it shifts and clamps
 * the longitude, clamps the latitude, and then calls the projection's own ProjectPoint. Most
 * ProjectPoint methods work in radians and multiply the results by 180/π, so the output stays on a
 * degree-like scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class ProjectionFactory
    {
        /// <summary>
        /// projectionCenterY reaches only Wagner3 and Bonne. Any unlisted value falls through to
        /// the single shared identity instance.
        /// </summary>
        public static CoordinateTransform Create(MapProjection projection, float projectionCenterX, float projectionCenterY)
        {
            switch (projection)
            {
                case MapProjection.Mercator:
                    return new ProjectionFactory.MercatorProjection(projectionCenterX);
                case MapProjection.Robinson:
                    return new ProjectionFactory.RobinsonProjection(projectionCenterX);
                case MapProjection.Eckert1:
                    return new ProjectionFactory.Eckert1Projection(projectionCenterX);
                case MapProjection.Eckert3:
                    return new ProjectionFactory.Eckert3Projection(projectionCenterX);
                case MapProjection.Fahey:
                    return new ProjectionFactory.FaheyProjection(projectionCenterX);
                case MapProjection.HammerAitoff:
                    return new ProjectionFactory.HammerAitoffProjection(projectionCenterX);
                case MapProjection.Wagner3:
                    return new ProjectionFactory.Wagner3Projection(projectionCenterX, projectionCenterY);
                case MapProjection.Bonne:
                    return new ProjectionFactory.BonneProjection(projectionCenterX, projectionCenterY);
                default:
                    return ProjectionFactory.IdentityProjection.Instance;
            }
        }
        /// <summary>
        /// The centre latitude, in radians, and its cotangent are computed once in the constructor
        /// and reused for every point.
        /// </summary>
        private class BonneProjection : ProjectionFactory.MapProjectionBase
        {
            private double centerLatitude;
            private double cotCenterLatitude;

            public BonneProjection(float projectionCenterX, float projectionCenterY) : base(projectionCenterX)
            {
                this.centerLatitude = (double)projectionCenterY * 0.017453292519943295;
                // A zero centre latitude has no finite cotangent, so cotCenterLatitude stays 0 and
                // ProjectPoint switches to the sinusoidal formula.
                if (Math.Abs(this.centerLatitude) <= double.Epsilon)
                {
                    return;
                }
                this.cotCenterLatitude = ((Math.Abs(this.centerLatitude) - 1.5707963267948966 > double.Epsilon) ? 0.0 : (1.0 / Math.Tan(this.centerLatitude)));
            }

            protected override PointF ProjectPoint(double longtitude, double latitude)
            {
                double num = longtitude * 0.017453292519943295;
                double num2 = latitude * 0.017453292519943295;
                if (Math.Abs(this.centerLatitude) < double.Epsilon)
                {
                    return this.ProjectSinusoidal(num, num2);
                }
                // num3 is the radius ρ = cot φ1 + φ1 − φ, num4 is E = λ·cos φ / ρ, and the result
                // is x = ρ·sin E, y = cot φ1 − ρ·cos E. For example, with φ1 = 45° (cot = 1), a
                // point on that latitude has ρ = 1, so at λ = 0 it lands at (0, 0).
                double num3 = this.cotCenterLatitude + this.centerLatitude - num2;
                double num4 = (Math.Abs(num3) <= double.Epsilon) ? num3 : (num * Math.Cos(num2) / num3);
                double num5 = num3 * Math.Sin(num4);
                double num6 = this.cotCenterLatitude - num3 * Math.Cos(num4);
                return new PointF((float)(num5 * 57.29577951308232), (float)(num6 * 57.29577951308232));
            }

            private PointF ProjectSinusoidal(double λ, double φ)
            {
                // Sinusoidal form: x = λ·cos φ and y = φ.
                double num = λ * Math.Cos(φ);
                double y = φ;
                return new PointF((float)(num * 57.29577951308232), (float)(y * 57.29577951308232));
            }
        }
        private class Eckert1Projection : ProjectionFactory.MapProjectionBase
        {
            public Eckert1Projection(float projectionCenterX) : base(projectionCenterX)
            {
            }

            protected override PointF ProjectPoint(double longtitude, double latitude)
            {
                double num = longtitude * 0.017453292519943295;
                double num2 = latitude * 0.017453292519943295;
                double num3 = Math.Sqrt(0.8488263631567752);
                // x = c·λ·(1 − |φ|/π) and y = c·φ, where c is the square root of the fixed
                // constant. At the equator x = c·λ, and x shrinks linearly as |φ| grows.
                double num4 = num3 * num * (1.0 - Math.Abs(num2) / 3.141592653589793);
                double num5 = num3 * num2;
                return new PointF((float)(num4 * 57.29577951308232), (float)(num5 * 57.29577951308232));
            }
        }
        private class Eckert3Projection : ProjectionFactory.MapProjectionBase
        {
            public Eckert3Projection(float projectionCenterX) : base(projectionCenterX)
            {
            }

            protected override PointF ProjectPoint(double longtitude, double latitude)
            {
                double num = longtitude * 0.017453292519943295;
                double num2 = latitude * 0.017453292519943295;
                double num3 = Math.Sqrt(22.43597501544853);
                // The root term is 1 at the equator and falls as |φ| grows. At the 89° clamp φ ≈
                // 1.5533 rad, so 4φ² ≈ 9.65, which stays below the divisor and keeps the root's
                // argument positive.
                double num4 = 2.0 / num3 * num * (1.0 + Math.Sqrt(1.0 - 4.0 * num2 * num2 / 9.869604401089358));
                double num5 = 4.0 / num3 * num2;
                return new PointF((float)(num4 * 57.29577951308232), (float)(num5 * 57.29577951308232));
            }
        }
        /// <summary>
        /// Returns the caller's sequence itself, unprojected and without any clamping.
        /// </summary>
        private class IdentityProjection : CoordinateTransform
        {
            public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
            {
                return points;
            }

            public static readonly ProjectionFactory.IdentityProjection Instance = new ProjectionFactory.IdentityProjection();
        }
        private class FaheyProjection : ProjectionFactory.MapProjectionBase
        {
            public FaheyProjection(float projectionCenterX) : base(projectionCenterX)
            {
            }

            private double SafeSqrt(double x)
            {
                // !(x > 0) is true for zero, negative and NaN input, so all of them give 0 instead
                // of NaN from Math.Sqrt.
                if (!(x > 0.0))
                {
                    return 0.0;
                }
                return Math.Sqrt(x);
            }

            protected override PointF ProjectPoint(double longtitude, double latitude)
            {
                double num = longtitude * 0.017453292519943295;
                // num2 is t = tan(φ/2). With latitude clamped to ±89°, |t| is at most about 0.983,
                // so 1 − t² stays positive.
                double num2 = Math.Tan(latitude * 0.017453292519943295 / 2.0);
                double num3 = num * ProjectionFactory.FaheyProjection.CosStandardParallel * this.SafeSqrt(1.0 - num2 * num2);
                // x = λ·k·√(1 − t²) and y = (1 + k)·t, where k is CosStandardParallel.
                double num4 = (1.0 + ProjectionFactory.FaheyProjection.CosStandardParallel) * num2;
                return new PointF((float)(num3 * 57.29577951308232), (float)(num4 * 57.29577951308232));
            }

            private static readonly double CosStandardParallel = Math.Cos(0.6108652381980153);
        }
        private abstract class MapProjectionBase : CoordinateTransform
        {
            protected MapProjectionBase(float projectionCenterX)
            {
                this.centerLongitude = projectionCenterX;
            }

            /// <summary>
            /// The Select is lazy: no point is projected until the result is enumerated, and
            /// enumerating it again projects every point again.
            /// </summary>
            public IEnumerable<PointF> Transform(IEnumerable<PointF> points)
            {
                return points.Select((PointF p) => this.Transform(p));
            }

            protected abstract PointF ProjectPoint(double longtitude, double latitude);

            private PointF Transform(PointF p)
            {
                // X is treated as longitude and Y as latitude, and both pass through the
                // overridable hooks first, so ProjectPoint only ever sees values inside the ranges
                // those hooks allow.
                return this.ProjectPoint(this.NormalizeLongitude(p.X), this.ClampLatitude(p.Y));
            }

            /// <summary>
            /// Returns min when value compares below min, value when it is at most max, and max
            /// otherwise. float.CompareTo orders NaN below every number, so a NaN input comes back
            /// as min.
            /// </summary>
            protected static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
            {
                int num = value.CompareTo(min);
                if (num < 0)
                {
                    return min;
                }
                if (value.CompareTo(max) <= 0)
                {
                    return value;
                }
                return max;
            }

            protected virtual float NormalizeLongitude(float x)
            {
                // Subtracts the centre, then clamps rather than wraps. With a centre of 100, a
                // longitude of −170 gives −270, which is pinned to −180.
                return Clamp<float>(x - this.centerLongitude, -180f, 180f);
            }

            protected virtual float ClampLatitude(float y)
            {
                return Clamp<float>(y, -89f, 89f);
            }
            private readonly float centerLongitude;
        }
        private class HammerAitoffProjection : ProjectionFactory.MapProjectionBase
        {
            public HammerAitoffProjection(float projectionCenterX) : base(projectionCenterX)
            {
            }

            protected override PointF ProjectPoint(double longtitude, double latitude)
            {
                double num = longtitude * 0.017453292519943295;
                double num2 = latitude * 0.017453292519943295;
                double num3 = Math.Sqrt(1.0 + Math.Cos(num2) * Math.Cos(num / 2.0));
                double num4 = 2.0 * Math.Cos(num2) * Math.Sin(num / 2.0) / num3;
                double num5 = Math.Sin(num2) / num3;
                return new PointF((float)(num4 * 57.29577951308232), (float)(num5 * 57.29577951308232));
            }
        }
        private class MercatorProjection : ProjectionFactory.MapProjectionBase
        {
            public MercatorProjection(float projectionCenterX) : base(projectionCenterX)
            {
            }

            /// <summary>
            /// The centre longitude is never subtracted here, so the projectionCenterX given to the
            /// constructor has no effect on Mercator output.
            /// </summary>
            protected override float NormalizeLongitude(float x)
            {
                return Clamp<float>(x, -180f, 180f);
            }

            protected override float ClampLatitude(float y)
            {
                return Clamp<float>(y, -85.05113f, 85.05113f);
            }

            protected override PointF ProjectPoint(double longtitude, double latitude)
            {
                // y = ln(tan(φ/2 + π/4))·180/π, while x is the clamped longitude, already in
                // degrees. At the equator tan(π/4) = 1, so y = 0.
                double num = Math.Log(Math.Tan(latitude * 0.017453292519943295 / 2.0 + 0.7853981633974483)) * 57.29577951308232;
                return new PointF((float)longtitude, (float)num);
            }

            private const float MaxLatitude = 85.05113f;
        }

        private class RobinsonProjection : ProjectionFactory.MapProjectionBase
        {
            public RobinsonProjection(float projectionCenterX) : base(projectionCenterX)
            {
            }

            protected override PointF ProjectPoint(double longtitude, double latitude)
            {
                double pi = 3.141592653589793;
                double num = longtitude * 0.017453292519943295;
                double num2 = latitude * 0.017453292519943295;
                // Latitude in degrees divided by 5 (radians·36/π) gives a fractional row position,
                // capped at 18. For 47° the position is 9.4, so rows 9, 10 and 11 are used with
                // fraction 0.4.
                double num3 = Math.Min(18.0, Math.Abs(num2) * 36.0 / pi);
                int num4 = (int)Math.Floor(num3);
                double num5 = num3 - (double)num4;
                double num6 = ProjectionFactory.RobinsonProjection.Coefficients[num4][0];
                double num7 = ProjectionFactory.RobinsonProjection.Coefficients[num4][1];
                double num8 = ProjectionFactory.RobinsonProjection.Coefficients[++num4][0];
                double num9 = ProjectionFactory.RobinsonProjection.Coefficients[num4][1];
                // The third row index is capped at 19, so a position of 18 reads rows 18, 19 and
                // 19 instead of running past the 20-row table.
                double num10 = ProjectionFactory.RobinsonProjection.Coefficients[Math.Min(19, ++num4)][0];
                double num11 = ProjectionFactory.RobinsonProjection.Coefficients[Math.Min(19, num4)][1];
                // Both axes blend rows a, b, c as b + f·(c − a)/2 + f²·(c − 2b + a)/2. x scales λ
                // by the first column, and y scales ±π/2 by the second, taking the sign from φ. At
                // the equator f = 0 and b is row 1, so x = λ and y = 0.
                return new PointF((float)(num * (num8 + num5 * (num10 - num6) / 2.0 + num5 * num5 * (num10 - 2.0 * num8 + num6) / 2.0) * 57.29577951308232), (float)((num2 > 0.0 ? pi : (-pi)) / 2.0 * (num9 + num5 * (num11 - num7) / 2.0 + num5 * num5 * (num11 - 2.0 * num9 + num7) / 2.0) * 57.29577951308232));
            }

            static RobinsonProjection()
            {
                // Row k+1 belongs to latitude 5k°, so row 1 holds the equator's values (1, 0). Row
                // 0 mirrors row 2 with a negated second column, which gives the blend a neighbour
                // below the equator.
                double[][] array = new double[20][];
                array[0] = new double[]
                {
                    0.9986,
                    -0.062
                };
                array[1] = new double[]
                {
                    1.0,
                    0.0
                };
                array[2] = new double[]
                {
                    0.9986,
                    0.062
                };
                array[3] = new double[]
                {
                    0.9954,
                    0.124
                };
                array[4] = new double[]
                {
                    0.99,
                    0.186
                };
                array[5] = new double[]
                {
                    0.9822,
                    0.248
                };
                array[6] = new double[]
                {
                    0.973,
                    0.31
                };
                array[7] = new double[]
                {
                    0.96,
                    0.372
                };
                array[8] = new double[]
                {
                    0.9427,
                    0.434
                };
                array[9] = new double[]
                {
                    0.9216,
                    0.4958
                };
                array[10] = new double[]
                {
                    0.8962,
                    0.5571
                };
                array[11] = new double[]
                {
                    0.8679,
                    0.6176
                };
                array[12] = new double[]
                {
                    0.835,
                    0.6769
                };
                array[13] = new double[]
                {
                    0.7986,
                    0.7346
                };
                array[14] = new double[]
                {
                    0.7597,
                    0.7903
                };
                array[15] = new double[]
                {
                    0.7186,
                    0.8435
                };
                array[16] = new double[]
                {
                    0.6732,
                    0.8936
                };
                array[17] = new double[]
                {
                    0.6213,
                    0.9394
                };
                array[18] = new double[]
                {
                    0.5722,
                    0.9761
                };
                array[19] = new double[]
                {
                    0.5322,
                    1.0
                };
                ProjectionFactory.RobinsonProjection.Coefficients = array;
                double[][] array2 = ProjectionFactory.RobinsonProjection.Coefficients;
                for (int i = 0; i < array2.Length; i++)
                {
                    // Only the second column is scaled, and every row is scaled once, when the
                    // type is initialised.
                    array2[i][1] *= 1.0144;
                }
            }

            private static readonly double[][] Coefficients;
        }

        private class Wagner3Projection : ProjectionFactory.MapProjectionBase
        {
            public Wagner3Projection(float projectionCenterX, float projectionCenterY) : base(projectionCenterX)
            {
                this.centerLatitude = (double)projectionCenterY * 0.017453292519943295;
            }

            protected override PointF ProjectPoint(double longtitude, double latitude)
            {
                double num = longtitude * 0.017453292519943295;
                double num2 = latitude * 0.017453292519943295;
                // x = cos φ1 / cos(2φ1/3) · λ · cos(2φ/3) and y = φ. With φ1 = 0 the leading
                // factor is 1, so equator points get x = λ.
                double num3 = Math.Cos(this.centerLatitude) / Math.Cos(2.0 * this.centerLatitude / 3.0) * num * Math.Cos(2.0 * num2 / 3.0);
                double y = num2;
                return new PointF((float)(num3 * 57.29577951308232), (float)(y * 57.29577951308232));
            }
            private double centerLatitude;
        }
    }
}
