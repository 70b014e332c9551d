/*
 * Describes the image drawn for a marker: where the image comes from, value and MIME type
 * expressions, a transparent color and a resize mode. The constructor fills Source, ResizeMode and
 * TransparentColor from Defaults but leaves Value and MIMEType null. Clone and GetExpressions both
 * carry all five expressions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapMarkerImage : System.ICloneable
    {
        public MapMarkerImage()
        {
            // Each default is stored as text: the enum values through ToString, and the color as
            // the string "White".
            Source = (ExpressionInfo)Defaults.Source.ToString();
            ResizeMode = (ExpressionInfo)Defaults.ResizeMode.ToString();
            TransparentColor = (ExpressionInfo)Defaults.TransparentColor;
        }

        [ExpressionBaseType(typeof(ImageSource))]
        [DefaultValue(Defaults.Source)]
        public ExpressionInfo Source { get; set; }
        public ExpressionInfo Value { get; set; }
        public ExpressionInfo MIMEType { get; set; }
        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue(Defaults.TransparentColor)]
        public ExpressionInfo TransparentColor { get; set; }

        public enum ImageResizeMode
        {
            AutoFit,
            None
        }

        [ExpressionBaseType(typeof(MapMarkerImage.ImageResizeMode))]
        [DefaultValue(Defaults.ResizeMode)]
        public ExpressionInfo ResizeMode { get; set; }

        public object Clone()
        {
            var t = this;
            // The new image holds the same ExpressionInfo instances, so the expressions are shared
            // rather than copied.
            return new MapMarkerImage
            {
                Source = t.Source,
                Value = t.Value,
                MIMEType = t.MIMEType,
                TransparentColor = t.TransparentColor,
                ResizeMode = t.ResizeMode,
            };
        }

        public static class Defaults
        {
            public const ImageSource Source = ImageSource.Embedded;
            public const ResizeModes ResizeMode = ResizeModes.AutoFit;
            public const string TransparentColor = "White";
        }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The order is fixed as Source, Value, MIMEType, TransparentColor, ResizeMode; Value
            // and MIMEType are yielded as null unless they were set.
            yield return Source;
            yield return Value;
            yield return MIMEType;
            yield return TransparentColor;
            yield return ResizeMode;
        }
    }
}
