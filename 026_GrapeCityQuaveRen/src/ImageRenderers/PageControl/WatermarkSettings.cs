/*
 * Holds the title, angle, color, font and print-only flag of a page watermark, and moves them to
 * and from a name/value collection under keys prefixed with Watermark. SetSettings parses the
 * collection and uses defaults for missing or unreadable values. UpdateSettings writes the current
 * values back as strings. Draw paints the title centered on the page, rotated by the angle, under
 * a temporarily changed canvas transform that is restored afterwards.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Rendering.Tools;
using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.ImageRenderers.PageControl
{
    /// <summary>
    /// Class providing Watermark settings
    /// </summary>
    public class WatermarkSettings
    {
        /// <summary>
        /// Initialize a new instance of <see cref="WatermarkSettings"/>.
        /// </summary>
        public WatermarkSettings()
        {
            // These match the values SetSettings falls back to when the font name, font size or
            // color keys are missing.
            Font = new FontInfo("Arial", 20);
            Color = Color.Gray;
        }
        /// <summary>
        /// Watermark title
        /// </summary>
        [DefaultValue(null)]
        public string Title { get; set; }
        /// <summary>
        /// Watermark rotation angle.
        /// </summary>
        [DefaultValue(0)]
        public float Angle { get; set; }
        /// <summary>
        /// Color.
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// Font.
        /// </summary>
        public FontInfo Font { get; set; }

        /// <summary>
        /// The watermark is printed but not shown on screen.
        /// </summary>
        public bool PrintOnly { get; set; }
    }
    /// <summary>
    /// Static class with extensions for <see cref="WatermarkSettings"/>
    /// </summary>
    public static class WatermarkExtensions
    {
        /// <summary>
        /// Sets settings from NameValue collection
        /// </summary>
        /// <param name="settings"><see cref="NameValueCollection"/></param>
        /// <param name="data"><see cref="WatermarkSettings"/></param>
        public static void SetSettings(this NameValueCollection settings, WatermarkSettings data)
        {
            // If either argument is null, the method returns and leaves the target untouched
            // rather than throwing.
            if (settings == null)
                return;
            if (data == null)
                return;
            float angle;
            // A missing key parses as 0, and unreadable text also yields 0. Invariant culture
            // means a dot is the decimal separator, so "12.5" gives 12.5 on any machine.
            if (!float.TryParse(settings["WatermarkAngle"] ?? "0", NumberStyles.Float, CultureInfo.InvariantCulture, out angle))
                angle = 0;
            var fontName = settings["WatermarkFontName"] ?? "Arial";
            float fontSize;
            if (!float.TryParse(settings["WatermarkFontSize"] ?? "20", NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize))
                fontSize = 20;
            var fontStyle = FontStyle.Normal;
            var fontWeight = FontWeight.Normal;
            var fontDecoration = FontDecoration.None;
            if (!string.IsNullOrEmpty(settings["WatermarkFontStyle"]))
            {
                // The style key is a comma-separated list: for example, "Bold, Italic" sets a bold
                // weight and an italic style. Tokens are trimmed and lower-cased, unknown ones are
                // ignored, and underline and strikeout accumulate as flags.
                var styles = settings["WatermarkFontStyle"].Split(',');
                for (var index = 0; index < styles.Length; index++)
                {
                    switch (styles[index].Trim().ToLower())
                    {
                        case "italic":
                            fontStyle = FontStyle.Italic;
                            break;
                        case "bold":
                            fontWeight = FontWeight.Bold;
                            break;
                        case "underline":
                            fontDecoration |= FontDecoration.Underline;
                            break;
                        case "strikeout":
                            fontDecoration |= FontDecoration.Linethrough;
                            break;
                    }
                }
            }

            // The collection indexer returns null for a missing key, so the title may become null,
            // and Draw then paints nothing.
            data.Title = settings["WatermarkTitle"];
            data.Angle = angle;
            data.Font = new FontInfo(fontName, fontSize, fontStyle, fontWeight, fontDecoration);
            data.Color = ParseColor(settings["WatermarkColor"]);
        }
        private static Color ParseColor(string color)
        {
            int intVal;
            // A whole number is taken as a packed ARGB value, so "-16777216" gives opaque black.
            // Only other text is passed to ToColor.
            if(int.TryParse(color, out intVal))
                return Color.FromArgb(intVal);
            Color c = color.ToColor(Color.Gray);
            // An empty result from ToColor falls back to gray as well.
            if (!c.IsEmpty)
                return c;
            return Color.Gray;
        }
        /// <summary>
        /// Updates settings collection
        /// </summary>
        /// <param name="collection"><see cref="NameValueCollection"/></param>
        /// <param name="settings"><see cref="WatermarkSettings"/></param>
        public static void UpdateSettings(this NameValueCollection collection, WatermarkSettings settings)
        {
            if (collection == null)
                return;
            if (settings == null)
                return;
            // A null title is written as an empty string, which Draw also treats as no watermark.
            collection["WatermarkTitle"] = settings.Title ?? string.Empty;
            collection["WatermarkAngle"] = settings.Angle.ToString(CultureInfo.InvariantCulture);
            collection["WatermarkFontName"] = settings.Font.Family;
            collection["WatermarkFontSize"] = settings.Font.Size.ToString(CultureInfo.InvariantCulture);
            // Only the style enum's name is stored under this key. SetSettings reads it back
            // through the same comma-separated, case-insensitive matching.
            collection["WatermarkFontStyle"] = settings.Font.Style.ToString();
            collection["WatermarkColor"] = settings.Color.ToRgbString();
        }
        /// <summary>
        /// Draws watermark on canvas.
        /// </summary>
        /// <param name="settings"><see cref="WatermarkSettings"/></param>
        /// <param name="canvas"><see cref="IDrawingCanvas"/></param>
        /// <param name="pageSize"><see cref="RectangleF"/></param>
        public static void Draw(this WatermarkSettings settings, IDrawingCanvas canvas, RectangleF pageSize)
        {
            // When there is no title, nothing is created, not even a brush.
            if (string.IsNullOrEmpty(settings.Title))
                return;

            var font = settings.Font;
            using (var brush = canvas.CreateSolidBrush(settings.Color))
            {
                var stringFormat = new StringFormatEx()
                {
                    Alignment = StringAlignmentEx.Center,
                    LineAlignment = StringLineAlignmentEx.Center
                };
                // The current transform is saved so the canvas can be put back exactly after the
                // rotated text is drawn.
                var prevMatrix = canvas.Transform;
                var transform = System.Numerics.Matrix3x2.Identity;
                // The angle is converted to radians and subtracted from a full turn, so 45 degrees
                // gives 7π/4, the same as a −45 degree turn. The pivot is half the page width and
                // half the page height.
                transform = transform.RotateAt((float)(2 * Math.PI - settings.Angle * Math.PI / 180), new System.Numerics.Vector2(pageSize.Width / 2, pageSize.Height / 2), MatrixOrderEx.Append); //rotate translate
                // The rotation is combined with the current canvas transform, so any prior
                // transform still applies while the text is drawn. The saved matrix is restored right
                // after.
                canvas.Transform = transform * prevMatrix;

                // The text is centered both ways within the page rectangle, so its midpoint
                // matches the pivot when the rectangle starts at the origin.
                canvas.DrawString(settings.Title, font, brush, new RectangleF(pageSize.X, pageSize.Y, pageSize.Width, pageSize.Height), stringFormat);
                // Restoring the saved transform keeps the rotation from affecting later drawing on
                // this canvas.
                canvas.Transform = prevMatrix;
            }
        }
    }
}
