/*
 * Models a map distance scale: a dockable item with fill and border color expressions and a
 * default size of 80 by 40 points. Its constructor runs after MapDockableSubItem's and then
 * replaces the size and font. GetExpressions adds the two colors after the base's expressions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapDistanceScale : MapDockableSubItem
    {
        /// <summary>
        /// Unlike the colors, the size values are kept as plain strings, and the unit is the enum
        /// name "Point".
        /// </summary>
        public static class Defaults
        {
            public static readonly string FontSize;
            public static readonly string Width;
            public static readonly string Height;
            public static readonly string SizeUnit;

            public const string ScaleColor = "White";
            public const string ScaleBorderColor = "DarkGray";

            static Defaults()
            {
                FontSize = "8pt";
                Width = "80";
                Height = "40";
                SizeUnit = MapUnit.Point.ToString();
            }
        }

        public MapDistanceScale()
            : base()
        {
            ScaleColor = ExpressionInfo.FromString(Defaults.ScaleColor);
            ScaleBorderColor = ExpressionInfo.FromString(Defaults.ScaleBorderColor);
            // A new MapSize is assigned here, replacing any size that base construction set.
            MapSize = new MapSize
            {
                Width = Defaults.Width,
                Height = Defaults.Height,
                Unit = Defaults.SizeUnit
            };
            Style.FontSize = Defaults.FontSize;
        }

        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue("White")]
        public ExpressionInfo ScaleColor { get; set; }

        [ExpressionBaseType(typeof(System.Drawing.Color))]
        [DefaultValue("DarkGray")]
        public ExpressionInfo ScaleBorderColor { get; set; }

        /// <summary>
        /// Both color properties are read when this method is called, not when the result is
        /// enumerated.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            return base.GetExpressions().Concat(new[]
            {
                ScaleColor,
                ScaleBorderColor
            });
        }
    }
}
