/*
 * Renders a gradient fill described by three stored values, a gradient type name and two colors,
 * as a PNG sized to the item. GetImageHash and GetImage both take the item size, and the hash
 * includes that size so that differently sized images get distinct keys. Eval validates the
 * arguments, converts the size to pixels, parses the type and colors with fallbacks, builds a
 * matching brush and fills a bitmap one pixel larger than the computed size in each direction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Layout;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    [Serializable]
    [Persistence.TypeDefinitionRequired]
    internal class GradientVisualizer : ImageVisualizerBase
    {
        /// <summary>
        /// Stored as received and passed unchanged to Eval, which expects exactly three items: type
        /// name, first color, second color.
        /// </summary>
        private readonly object[] _data;

        /// <summary>
        /// Create an instance of <see cref="GradientVisualizer"/>
        /// </summary>
        /// <param name="data">Array of gradient properties</param>
        [JsonConstructor]
        public GradientVisualizer(object[] data)
        {
            _data = data;
        }

        /// <summary>
        /// Gets the array of gradient properties.
        /// </summary>
        [JsonProperty]
        public object[] Data => _data;

        /// <summary>
        /// Creates a hashcode of current data visualizer state of particular image size(depends on item size)
        /// Performance critical
        /// </summary>
        /// <param name="width">Image width in pixels</param>
        /// <param name="height">Image height in pixels</param>
        /// <returns>Hashcode</returns>
        public string GetImageHash(float width, float height)
        {
            // Returns null when the data is missing or has a count other than three, matching the
            // argument check in Eval.
            if (_data == null || _data.Length != 3)
            {
                return null;
            }

            object[] properties = { _data[0], _data[1], _data[2], width, height };
            return DataVisualizerUtility.GetHash("Gradient", properties);
        }

        /// <summary>
        /// Create the image of gradient with current state
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public byte[] GetImage(float width, float height)
        {
            return Eval(width, height, _data);
        }

        /// <summary>
        /// Returns null for a GradientType with no case here. Linear gradients run from the first
        /// color to the second across the rectangle; DiagonalUp uses the backward diagonal rotated
        /// by 180 degrees.
        /// </summary>
        private static Brush createGradientBrush(Rectangle rect, GradientType dt, Color sampleColor1, Color sampleColor2)
        {
            Brush brush = null;
            switch (dt)
            {
                case GradientType.DiagonalUp:
                    brush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.BackwardDiagonal);
                    ((LinearGradientBrush)brush).RotateTransform(180);
                    break;
                case GradientType.DiagonalDown:
                    brush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.ForwardDiagonal);
                    break;
                case GradientType.FromCenter:
                case GradientType.FromCorner:
                    // The path is a circle whose diameter equals the rectangle's diagonal and
                    // which is centered on the rectangle, so every corner lies inside it; for 100
                    // by 100 the diameter is about 141.4. FromCenter puts the first color at the
                    // center and the second at the rim, and FromCorner does the reverse.
                    var diam = (float)(Math.Sqrt((rect.Width * rect.Width) + (rect.Height * rect.Height)));
                    var gp = new GraphicsPath();
                    var pt = new PointF(rect.Left + (rect.Width / 2), rect.Top + (rect.Height / 2));
                    gp.AddEllipse(pt.X - (diam / 2), pt.Y - (diam / 2), diam, diam);
                    var pgb = new PathGradientBrush(gp) { CenterPoint = pt, CenterColor = GradientType.FromCenter == dt ? sampleColor1 : sampleColor2 };
                    pgb.SurroundColors = new[] { GradientType.FromCenter == dt ? sampleColor2 : sampleColor1 };
                    brush = pgb;
                    break;
                case GradientType.Horizontal:
                    brush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.Horizontal);
                    break;
                case GradientType.Vertical:
                    brush = new LinearGradientBrush(rect, sampleColor1, sampleColor2, LinearGradientMode.Vertical);
                    break;
            }

            return brush;
        }

        private static GradientType GradientFromString(string name)
        {
            GradientType result;
            try
            {
                // Matching ignores case, and an unknown name gives Vertical.
                result = (GradientType)Enum.Parse(typeof(GradientType), name, true);
            }
            catch (ArgumentException)
            {
                return GradientType.Vertical;
            }

            return result;
        }

        /// <summary>
        /// Null, empty and unparsable values all return the default; Eval uses white for the first
        /// color and black for the second.
        /// </summary>
        private static Color ColorFromStringWithDefault(object color, Color defaultColor)
        {
            if (color == null)
            {
                return defaultColor;
            }

            var itemColor = color.ToString();
            if (string.IsNullOrEmpty(itemColor))
            {
                return defaultColor;
            }

            try
            {
                return Utils.ColorFromString(itemColor);
            }
            catch (ArgumentException)
            {
                return defaultColor;
            }
        }

        internal static byte[] Eval(float width, float height, params object[] args)
        {
            if (args == null || args.Length != 3)
            {
                return null;
            }

            var imageSize = GetImageSize(width, height);
            if (imageSize.IsEmpty)
            {
                return null;
            }

            // A null args[0] falls back to the default gradient type.
            GradientType gradientType = GradientFromString(args[0]?.ToString());
            Color color1 = ColorFromStringWithDefault(args[1], Color.White);
            Color color2 = ColorFromStringWithDefault(args[2], Color.Black);

            // One pixel is added to each dimension after truncation, so a 95.6 by 47.2 size gives
            // a 96 by 48 bitmap.
            var rectangle = new Rectangle(0, 0, (int)imageSize.Width + 1, (int)imageSize.Height + 1);
            using (var gradientImage = new Bitmap(rectangle.Width, rectangle.Height))
            {
                gradientImage.SetResolution(96, 96);
                using (var g = Graphics.FromImage(gradientImage))
                using (var brush = createGradientBrush(rectangle, gradientType, color1, color2))
                {
                    g.FillRectangle(brush, rectangle);
                }

                using (var ms = new MemoryStream())
                {
                    gradientImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// The item size arrives in twentieths of a point: dividing by 20 gives points, and the
        /// inches are then multiplied by 96, so 1440 by 720 becomes 96 by 48 pixels.
        /// </summary>
        private static SizeFEx GetImageSize(float imageWidth, float imageHeight)
        {
            var height = new Length(imageHeight / 20f, Length.Unit.Point);
            var width = new Length(imageWidth / 20f, Length.Unit.Point);
            return new SizeFEx(width.ToInches() * 96, height.ToInches() * 96);
        }

        /// <summary>
        /// Names are matched against the first data item, ignoring case.
        /// </summary>
        public enum GradientType
        {
            Horizontal,
            Vertical,
            DiagonalUp,
            DiagonalDown,
            FromCenter,
            FromCorner,
        }
    }
}
