/*
 * Shared numeric and string constants for chart drawing. Each member is a compile-time constant,
 * so its value is copied into any code that uses it.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
  internal class ChartConstants
  {
                        public const string ShapeName = "Shape";
                        /// <summary>
                        /// DrawingML stores angles in 60000ths of a degree, so 90 degrees is
                        /// written as 5400000.
                        /// </summary>
                        public const double AngleUnitsPerDegree = 60000.0;
                        public const double PercentUnit = 100000.0;
                        public const double ThousandthUnit = 1000.0;
                        public const int MaxSizeEmu = 200000;
                        public const float HalfValue = 0.5f;
                        public const int ThousandValue = 1000;
                        public const int ZeroValue = 0;
                        public const int HundredThousandValue = 100000;
                        public const double ChartScaleFactor = 2.07995176;
  }
}
