/*
 * Converts gradient geometry between forms. It rescales radial color stops so they begin at an
 * inner radius, and it turns a linear-gradient angle into start and end points [x1, y1, x2, y2] in
 * the unit square and back. _degree2position picks the angle's 45-degree octant, gets two offsets
 * from _calcXY and arranges them, so 0 yields [0.5, 1, 0.5, 0] and 90 yields [0, 0.5, 1, 0.5].
 * _position2degree recovers the angle from such points.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _GradientColorUtility
    {
        /// <summary>
        /// 转化为radius为[0,1]的渐变色点数组。
        /// </summary>
        /// <param name="colorStops">渐变点数组</param>
        /// <param name="innerRadius">内半径值，小于innerRadius的渐变点不包含在结果中，应为0</param>
        /// <param name="radius">外半径的值</param>
        /// <returns>新的矩阵</returns>
        public static List<IColorStop> _calcColorStopWithRadius(List<IColorStop> colorStops, double innerRadius, double radius)
        {
            // Each stop is squeezed into [rel, 1] with new = rel + stop * (1 - rel). With inner 20
            // and radius 100, rel is 0.2, so 0 becomes 0.2, 0.5 becomes 0.6 and 1 stays 1. A zero
            // radius gives rel 0 and leaves stops unchanged; new objects are built and the input
            // list is not modified.
            double relativeInnerRadius = radius != 0 ? innerRadius / radius : 0;
            List<IColorStop> newColorStops = new List<IColorStop>();

            foreach (IColorStop colorStop in colorStops)
            {
                newColorStops.push(new _ColorStop(colorStop.color, relativeInnerRadius + colorStop.stop * (1 - relativeInnerRadius)));
            }

            return newColorStops;
        }
    
        
        public static List<double> _degree2position(double degree)
        {
            // Negative angles are folded forward, e.g. -90 becomes 270; -360 becomes 360, which
            // the parity check treats like 0.
            if (degree < 0)
            {
                degree = 360 + degree % 360;
            }

            // num1 counts completed half-turns and num2 picks the octant within the half-turn. An
            // odd num1 swaps start and end, e.g. 180 gives [0.5, 0, 0.5, 1].
            double num1 = Math.floor(degree / 180);
            double num2 = Math.floor(degree % 180 / 45);


            if (num2 == 3)
            {
                List<double> list = _calcXY(180 - degree);


                double num6 = ArrayExtension.get(list, 0);
                double num7 = ArrayExtension.get(list, 1);
                double num3 = 1 - num6;
                double num4 = 1 + num7;
                double num5 = -num7;
                double num8 = num6;
                if (num1 % 2 == 0)
                {
                    return new List<double>() { num8, num5, num3, num4 };
                }

                return new List<double>() { num3, num4, num8, num5 };
            }

            if (num2 == 2)
            {
                List<double> list = _calcXY(degree - 90);


                double num6 = ArrayExtension.get(list, 0);
                double num7 = ArrayExtension.get(list, 1);
                double num3 = num6;
                double num4 = 1 + num7;
                double num5 = -num7;
                double num8 = 1 - num6;
                if (num1 % 2 == 0)
                {
                    return new List<double>() { num5, num3, num4, num8 };
                }

                return new List<double>() { num4, num8, num5, num3 };
            }

            // At 45 degrees _calcXY(45) is [0, 0], giving the corner-to-corner [0, 1, 1, 0].
            if (num2 == 1)
            {
                List<double> list = _calcXY(90 - degree);


                double num6 = ArrayExtension.get(list, 0);
                double num7 = ArrayExtension.get(list, 1);
                double num3 = num6;
                double num4 = 1 + num7;
                double num5 = -num7;
                double num8 = 1 - num6;
                if (num1 % 2 == 0)
                {
                    return new List<double>() { num5, num8, num4, num3 };
                }

                return new List<double>() { num4, num3, num5, num8 };
            }

            // First octant: at 30 degrees the offsets are about 0.158 and 0.092, giving about
            // [0.158, 1.092, 0.842, -0.092], so points can fall outside the unit square.
            List<double> list1 = _calcXY(degree);


            double num = ArrayExtension.get(list1, 0);
            double num9 = ArrayExtension.get(list1, 1);
            double num10 = num;
            double num11 = 1 + num9;
            double num12 = 1 - num;
            double num13 = -num9;
            if (num1 % 2 != 0)
            {
                return new List<double>() { num12, num13, num10, num11 };
            }

            return new List<double>() { num10, num11, num12, num13 };
        }

        /// <summary>
        /// With r = (√2 / 2) · cos(a + 45°), returns |r · cos a| and |r · sin a|. a = 0 gives [0.5,
        /// 0] and a = 45 gives [0, 0]. The abs calls make the result repeat every 180 degrees, so
        /// callers can pass unreduced angles.
        /// </summary>
        private static List<double> _calcXY(double a)
        {
            double num1 = 0.5 * Math.sqrt(2) * Math.cos((a + 45) / 180 * Math.PI);
            return new List<double>() { Math.abs(num1 * Math.cos(a / 180 * Math.PI)), Math.abs(num1 * Math.sin(a / 180 * Math.PI)) };
        }


        /// <summary>
        /// Axis-aligned cases are detected with the pixel-rounding comparer rather than ==.
        /// Otherwise only the end point's offset from (0.5, 0.5) enters the arctangent, and the
        /// start point just picks the quadrant. For example, [0.158, 1.092, 0.842, -0.092] gives
        /// atan(0.342 / 0.592), about 30.
        /// </summary>
        public static double _position2degree(List<double> position)
        {
            double num1 = ArrayExtension.get(position, 0);
            double num2 = ArrayExtension.get(position, 1);
            double num3 = ArrayExtension.get(position, 2);
            double num4 = ArrayExtension.get(position, 3);
            if (_NumberPixelRoundEqualityComparer._numberPixelRoundEqualityComparer._equalsWith(num1, num3))
            {
                return num2 > num4 ? 0 : 180;
            }

            if (num1 < num3)
            {
                if (_NumberPixelRoundEqualityComparer._numberPixelRoundEqualityComparer._equalsWith(num2, num4))
                {
                    return 90;
                }

                if (num2 > num4)
                {
                    return _Utility._radianToDegree(Math.atan((num3 - 0.5) / (0.5 - num4)));
                }

                return _Utility._radianToDegree(Math.atan((num4 - 0.5) / (num3 - 0.5))) + 90;
            }

            if (_NumberPixelRoundEqualityComparer._numberPixelRoundEqualityComparer._equalsWith(num2, num4))
            {
                return 270;
            }

            if (num2 < num4)
            {
                return _Utility._radianToDegree(Math.atan((0.5 - num3) / (num4 - 0.5))) + 180;
            }

            return _Utility._radianToDegree(Math.atan((0.5 - num3) / (0.5 - num4))) + 270;
        }
    }
}
