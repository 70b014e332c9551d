/*
 * Renders a hatch pattern described by three stored values, a HatchStyle name and two colors, as a
 * PNG sized to the item. The hash includes the three values and the requested size. Eval checks
 * the arguments, converts the size to pixels and parses the style and colors with fallbacks. It
 * then fills a bitmap one pixel larger than that size in each direction with a HatchBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Newtonsoft.Json;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
    /// <summary>
    /// Helper class for hatch visualization
    /// </summary>
    [Serializable]
    [Persistence.TypeDefinitionRequired]
    internal class HatchVisualizer : ImageVisualizerBase
    {
        /// <summary>
        /// Stored as received; Eval expects exactly three items: style name, foreground color,
        /// background color.
        /// </summary>
        private readonly object[] _data;

        /// <summary>
        /// Initializes a new instance of the <see cref="HatchVisualizer"/> class
        /// </summary>
        [JsonConstructor]
        public HatchVisualizer(object[] data)
        {
            _data = data;
        }

        /// <summary>
        /// Gets the array of hatch properties.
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
            // Null data or any count other than three yields no key, matching the argument check
            // in Eval.
            if (_data == null || _data.Length != 3)
            {
                return null;
            }

            // The size is part of the key, so style Cross with colors Red and Blue at 100 by 50
            // gives "Hatch|Cross|Red|Blue|100|50".
            object[] properties = { _data[0], _data[1], _data[2], width, height };
            return DataVisualizerUtility.GetHash("Hatch", properties);
        }
        /// <summary>
        /// Create hatch image for <see cref="HatchVisualizer"/> object
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public byte[] GetImage(float width, float height)
        {
            return Eval(width, height, _data);
        }

        private static HatchStyle HatchStyleFromString(string name)
        {
            HatchStyle result;
            try
            {
                // Names match HatchStyle members ignoring case, and an unknown name gives Cross.
                result = (HatchStyle)Enum.Parse(typeof(HatchStyle), name, true);
            }
            catch (ArgumentException)
            {
                return HatchStyle.Cross;
            }

            return result;
        }

        /// <summary>
        /// Null, empty or unparsable colors return the supplied default: white for the pattern
        /// lines and black for the background.
        /// </summary>
        private static Color ColorFromStringWithDefault(object color, Color defaultColor)
        {
            if (color == null)
            {
                return defaultColor;
            }

            string itemColor = color.ToString();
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

        /// <summary>
        /// Returns null for null data, for a count other than three, or for an empty computed size.
        /// </summary>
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

            // A null args[0] gives the default Cross style.
            var hatchStyle = HatchStyleFromString(args[0]?.ToString());
            var color1 = ColorFromStringWithDefault(args[1], Color.White);
            var color2 = ColorFromStringWithDefault(args[2], Color.Black);

            // Truncating and then adding one pixel per side turns a 95.6 by 47.2 size into a 96 by
            // 48 bitmap, which the brush fills entirely.
            var rectangle = new Rectangle(0, 0, (int)imageSize.Width + 1, (int)imageSize.Height + 1);
            using (var hatchImage = new Bitmap(rectangle.Width, rectangle.Height))
            {
                hatchImage.SetResolution(96, 96);
                using (var g = Graphics.FromImage(hatchImage))
                {
                    using (var brush = new HatchBrush(hatchStyle, color1, color2))
                    {
                        g.FillRectangle(brush, rectangle);
                    }
                }

                using (var ms = new MemoryStream())
                {
                    hatchImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Input is in twentieths of a point: 1440 becomes 72 points, one inch, and then 96 pixels.
        /// </summary>
        private static SizeFEx GetImageSize(float imageWidth, float imageHeight)
        {
            var height = new Length(imageHeight / 20f, Length.Unit.Point);
            var width = new Length(imageWidth / 20f, Length.Unit.Point);
            return new SizeFEx(width.ToInches() * 96, height.ToInches() * 96);
        }
    }
}
