/*
 * Renders range bar images as PNG bytes from the arguments of a custom image function. An instance
 * keeps the function name and argument array, which are serialized as JSON. When it is asked for
 * an image, it passes them with the available size to EvalRangeBar, and GetImageHash builds a key
 * from the same data plus that size. EvalRangeBar checks the argument count and the min/max range
 * and uses the helpers to pick argument positions by count and function name. It then maps values
 * onto pixel width with DefinePoints and draws a bar, plus an inner progress bar for
 * RangeBarProgress. Input it cannot use, such as a wrong argument count or a min that is not below
 * max, yields null instead of an image.
 */
namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Drawing.Imaging;
    using System.IO;

    using GrapeCity.QuaveRen.Layout;
    using GrapeCity.QuaveRen.Layout.DataVisualization;
    using GrapeCity.QuaveRen.Extensibility.Definition.Components;
    using GrapeCity.QuaveRen.Persistence;

    using Newtonsoft.Json;

    /// <summary>Provides support for RangeBar and RangeBarProgress images.</summary>
    [Serializable]
    [TypeDefinitionRequired]
    internal class RangeBarDataVisualizer : ImageVisualizerBase
    {
        /// <summary>
        /// Both names are matched case-insensitively with the invariant culture, so "rangebar" also
        /// counts as the plain form.
        /// </summary>
        private const string RangeBarProgressFunctionName = "RangeBarProgress";
        private const string RangeBarFunctionName = "RangeBar";

        /// <summary>
        /// The raw function arguments. Their meaning by position depends on their count and on
        /// _functionName, as the Get*ParameterValue helpers resolve it.
        /// </summary>
        private readonly object[] _data;
        private readonly string _functionName;
        /// <summary>
        /// Exposes function arguments.
        /// </summary>
        [JsonProperty]
        public object[] Data => this._data;

        /// <summary>
        /// Exposes function name used to create this visualizer.
        /// </summary>
        [JsonProperty]
        public string FunctionName => this._functionName;

        /// <summary>
        /// Constructor required for JSON deserialization.
        /// </summary>
        [JsonConstructor]
        public RangeBarDataVisualizer(string functionName, object[] data)
        {
            // Nothing is checked here; bad arguments only surface when EvalRangeBar returns null.
            this._data = data;
            this._functionName = functionName;
        }


        /// <summary>
        /// This is a check if a name is "RangeBar" or "RangeBarProgress"
        /// </summary>
        internal static bool IsRangeBar(string functionName)
        {
            // The name is compared case-insensitively with the invariant culture, so null or any
            // other name returns false.
            return IsRangeBarProgress(functionName) || string.Compare(functionName, RangeBarFunctionName, true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// Evaluates the functionName using given args and returns byte array representing the created png picture.
        /// </summary>
        /// <param name="functionName">Custom image function to evaluate.</param>
        /// <param name="width">Maximum available width of the output image in points.</param>
        /// <param name="height">Maximum available height of the output image in points.</param>
        /// <param name="args">Arguments of the custom image function.</param>
        /// <returns>Byte array representing the created png picture or null.</returns>
        internal static byte[] EvalRangeBar(string functionName, float width, float height, object[] args)
        {
            if (args == null)
            {
                return null;
            }
            // Three layouts are accepted. With 5 arguments the order is min, max, color, start and
            // length. With 7 arguments, plain RangeBar takes min, max, color, width, height, start
            // and length, while RangeBarProgress takes min, max, color, start, length, progress
            // color and progress length. With 9 arguments the order is min, max, color, width,
            // height, start, length, progress color and progress length.
            if (args.Length != 7 && args.Length != 9 && args.Length != 5)
            {
                return null;
            }
            var min = ConvertToFloat(args[0]);
            var max = ConvertToFloat(args[1]);
            // Requiring min < max also keeps the divisor in DefinePoints above zero; unparseable
            // bounds both become 0 and fail here.
            if (min >= max)
            {
                return null;
            }

            // Green is used when the color argument is missing or fails to parse.
            Color color = Color.Green;
            if (IsColorValid(args[2]))
            {
                color = Layout.Utils.ColorFromString(args[2].ToString());
            }
            // Positions 3 and 4 are the size in the explicit-size layouts and start/length
            // otherwise, so this check covers both.
            if (args[3] == null || args[4] == null)
            {
                return null;
            }

            // In the 5-argument form, or for 7-argument RangeBarProgress, the size comes from the
            // available width and height, and an empty size results when either of them is not
            // positive.
            var size = GetImageSize(functionName, args, width, height);
            if (size.IsEmpty)
            {
                return null;
            }

            var start = GetFloatParameterValue(functionName, args, 5, 3);
            // The start is clamped into [min, max]; for example, with min 0, max 100 and start
            // 150, start becomes 100.
            start = Math.Max(min, start);
            start = Math.Min(start, max);

            var length = GetFloatParameterValue(functionName, args, 6, 4);

            // The length may be negative, so the bar can extend left of start; its end is clamped
            // into [min, max]. For example, with start 20 and length -50 against min 0, the length
            // becomes -20.
            if (start + length < min)
                length = min - start;

            if (start + length > max)
                length = max - start;

            // Fractional pixel sizes are truncated toward zero.
            int pictureWidth = (int)size.Width;
            int pictureHeight = (int)size.Height;

            // The bar occupies the middle half of the height, from a quarter down (hh) with height
            // h; a zero-width bar is instead drawn as a diamond centred at vertical position h.
            float h = pictureHeight * 0.5f;
            float hh = pictureHeight * 0.25f;

            using (var bitmap = new Bitmap(pictureWidth, pictureHeight))
            {
                bitmap.SetResolution(96, 96);
                // Before anything is drawn, the color found at pixel (1,1) becomes the transparent
                // color, so unpainted areas stay transparent in the PNG.
                bitmap.MakeTransparent(bitmap.GetPixel(1, 1));

                using (var graph = Graphics.FromImage(bitmap))
                {
                    float startPoint;
                    float barWidth;

                    DefinePoints(start, length, min, max, pictureWidth, out startPoint, out barWidth);

                    using (var brush = new SolidBrush(color))
                    {
                        if (barWidth != 0)
                            graph.FillRectangle(brush, startPoint, hh, barWidth, h);
                        else
                            graph.FillPolygon(brush, new PointF[] {
                                new PointF(startPoint + hh, h),
                                new PointF(startPoint, hh),
                                new PointF(startPoint - hh, h),
                                new PointF(startPoint, h + hh) });
                    }
                    // Plain RangeBar never draws progress, even with 9 arguments. For
                    // RangeBarProgress in the 5-argument form, the progress length resolves to 0,
                    // so a red diamond marks the start.
                    if (IsRangeBarProgress(functionName))
                    {
                        Color progressColor = Color.Red;
                        object progressParams = GetProgressParameterValue(functionName, args, 7, 5);
                        if (IsColorValid(progressParams))
                        {
                            progressColor = Layout.Utils.ColorFromString(progressParams.ToString());
                        }
                        var progressLength = ConvertToFloat(GetProgressParameterValue(functionName, args, 8, 6));

                        // The progress bar shares the main bar's start and is clamped the same
                        // way, with the max bound checked first.
                        if (start + progressLength > max)
                            progressLength = max - start;

                        if (start + progressLength < min)
                            progressLength = min - start;

                        // The progress bar spans the middle quarter of the height, from h minus an
                        // eighth of the height with height hh, so it sits inside the main bar.
                        float progressHalfWidth = pictureHeight * 0.125f;
                        DefinePoints(start, progressLength, min, max, pictureWidth, out startPoint, out barWidth);

                        using (var brush = new SolidBrush(progressColor))
                        {
                            if (barWidth != 0)
                                graph.FillRectangle(brush, startPoint, h - progressHalfWidth, barWidth, hh);
                            else
                                graph.FillPolygon(brush, new PointF[] {
                                  new PointF(startPoint + progressHalfWidth, h),
                                  new PointF(startPoint, h - progressHalfWidth),
                                  new PointF(startPoint - progressHalfWidth, h),
                                  new PointF(startPoint,  h + progressHalfWidth) });
                        }
                    }
                }
                using (var memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, ImageFormat.Png);
                    return memoryStream.ToArray();
                }
            }
        }

        private static bool IsRangeBarProgress(string name)
        {
            return string.Compare(name, RangeBarProgressFunctionName, true, CultureInfo.InvariantCulture) == 0;
        }

        /// <summary>
        /// In the 9-argument form the value comes from fullFormIndex, and in 7-argument
        /// RangeBarProgress from simpleFormIndex; every other case returns null, which later reads
        /// as no color and a length of 0.
        /// </summary>
        private static object GetProgressParameterValue(string functionName, object[] arguments, int fullFormIndex, int simpleFormIndex)
        {
            if (arguments.Length == 9)
            {
                return arguments[fullFormIndex];
            }
            if (arguments.Length == 7 && IsRangeBarProgress(functionName))
            {
                return arguments[simpleFormIndex];
            }
            return null;
        }

        /// <summary>
        /// fullFormIndex applies when width and height occupy positions 3 and 4 (9 arguments, or 7
        /// for plain RangeBar); simpleFormIndex applies otherwise, including the 5-argument form.
        /// </summary>
        private static float GetFloatParameterValue(string functionName, object[] arguments, int fullFormIndex, int simpleFormIndex)
        {
            object strValue;

            switch (arguments.Length)
            {
                case 9:
                    strValue = arguments[fullFormIndex];
                    break;
                case 7:
                    if (IsRangeBarProgress(functionName))
                        strValue = arguments[simpleFormIndex];
                    else
                        strValue = arguments[fullFormIndex];
                    break;
                default:
                    strValue = arguments[simpleFormIndex];
                    break;
            }

            return ConvertToFloat(strValue);
        }

        private static GrapeCity.QuaveRen.Extensibility.Drawing.SizeFEx GetImageSize(string functionName, object[] arguments, float imageWidth, float imageHeight)
        {
            var empty = new GrapeCity.QuaveRen.Extensibility.Drawing.SizeFEx(0, 0);
            // Width and height are explicit arguments only in the layouts where they occupy
            // positions 3 and 4; they are parsed as Length strings and converted to pixels at 96
            // per inch.
            var explicitSize = arguments.Length == 9 || (arguments.Length == 7 && !IsRangeBarProgress(functionName));
            if (explicitSize)
            {
                var widthValue = arguments[3];
                var heightValue = arguments[4];

                if (widthValue == null || heightValue == null)
                    return empty;

                var widthArgument = new Length(widthValue.ToString());
                var heightArgument = new Length(heightValue.ToString());
                if (!widthArgument.IsValid || !heightArgument.IsValid)
                    return empty;

                // Width is passed first and height second to SizeFEx, as in the fallback branch
                // below.
                return new GrapeCity.QuaveRen.Extensibility.Drawing.SizeFEx((float)widthArgument.ToInches() * 96, (float)heightArgument.ToInches() * 96);
            }

            // Otherwise the available size is divided by 20, treated as points and converted to
            // pixels at 96 per inch.
            if (imageWidth > 0 && imageHeight > 0)
            {
                var height = new Length((double)imageHeight / 20, Length.Unit.Point);
                var width = new Length((double)imageWidth / 20, Length.Unit.Point);
                return new GrapeCity.QuaveRen.Extensibility.Drawing.SizeFEx((float)width.ToInches() * 96, (float)height.ToInches() * 96);
            }

            return empty;
        }

        /// <summary>
        /// A null value, or one that fails to convert, becomes 0. Strings are parsed with the
        /// invariant culture, so "1.5" reads as 1.5.
        /// </summary>
        private static float ConvertToFloat(object value)
        {
            if (value == null)
                return 0;
            try
            {
                return Convert.ToSingle(value, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return 0;
            }
            catch (FormatException)
            {
                return 0;
            }
        }

        /// <summary>
        /// A value counts as a color only when its string is non-empty and ColorFromString does not
        /// throw ArgumentException.
        /// </summary>
        private static bool IsColorValid(object color)
        {
            if (color == null)
            {
                return false;
            }
            var strColor = color.ToString();
            if (string.IsNullOrEmpty(strColor))
            {
                return false;
            }
            try
            {
                Layout.Utils.ColorFromString(strColor);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Start and end are converted to fractions of the range and scaled to the pixel width. For
        /// example, with min 0, max 100, start 20, length 30 and width 200, pStart is 0.2 and pEnd
        /// is 0.5, giving startPoint 40 and barWidth 60; a negative length swaps the ends so the
        /// width stays positive.
        /// </summary>
        private static void DefinePoints(float start, float length, float min, float max, int width, out float startPoint, out float barWidth)
        {
            float totalLength = max - min;
            float startSpace = start - min;
            var pStart = startSpace / totalLength;
            var pEnd = pStart + (length / totalLength);

            startPoint = Math.Min(pStart, pEnd) * width;
            barWidth = Math.Abs(pStart - pEnd) * width;
        }

        /// <summary>
        /// Generate hash string from row data and the available size.
        /// </summary>
        public string GetImageHash(float width, float height) => DataVisualizerUtility.GetHash(this._functionName, this._data) + "|" + width.ToString(CultureInfo.InvariantCulture) + "|" + height.ToString(CultureInfo.InvariantCulture);

        /// <inheritdoc />
        public byte[] GetImage(float width, float height) => EvalRangeBar(this._functionName, width, height, this._data);
    }
}
