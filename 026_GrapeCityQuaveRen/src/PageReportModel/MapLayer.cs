using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a map layer.
    /// </summary>
    public abstract class MapLayer
    {
        /// <summary>
        /// Kept as strings so they can be used both in DefaultValue attributes and as text for
        /// ExpressionInfo.Parse.
        /// </summary>
        public static class Defaults
        {
            public const string MaximumZoom = "200";
            public const string MinimumZoom = "50";
            public const string Visibility = "Visible";
            public const string Transparency = "0";
        }

        protected MapLayer()
        {
            // Zoom and transparency are parsed as Float expressions, while visibility is stored as
            // text naming a MapVisibilityMode member.
            MinimumZoom = ExpressionInfo.Parse(Defaults.MinimumZoom, ExpressionResultType.Float);
            MaximumZoom = ExpressionInfo.Parse(Defaults.MaximumZoom, ExpressionResultType.Float);
            VisibilityMode = ExpressionInfo.FromString(Defaults.Visibility);
            Transparency = ExpressionInfo.Parse(Defaults.Transparency, ExpressionResultType.Float);
        }

        /// <summary>
        /// The name of the layer.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Specifies whether this layer is visible, hidden or hidden until a certain zoom level.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), Defaults.Visibility),
            ExpressionBaseType(typeof(MapVisibilityMode))]
        public ExpressionInfo VisibilityMode
        {
            get;
            set;
        }

        /// <summary>
        /// The minimum zoom level to which this layer is displayed. Only relevant when hidden until a certain zoom level.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), Defaults.MinimumZoom),
            ExpressionBaseType(typeof(double))]
        public ExpressionInfo MinimumZoom
        {
            get;
            set;
        }

        /// <summary>
        /// The maximum zoom level to which this layer is displayed. Only relevant when hidden until a certain zoom level.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), Defaults.MaximumZoom),
            ExpressionBaseType(typeof(double))]
        public ExpressionInfo MaximumZoom
        {
            get;
            set;
        }

        /// <summary>
        /// The transparency level of the layer.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), Defaults.Transparency),
            ExpressionBaseType(typeof(double))]
        public ExpressionInfo Transparency
        {
            get;
            set;
        }

        /// <summary>
        /// Derived layers override this to add their own expressions; the order here is visibility,
        /// minimum zoom, maximum zoom, transparency.
        /// </summary>
        internal virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return VisibilityMode;
            yield return MinimumZoom;
            yield return MaximumZoom;
            yield return Transparency;
        }
    }
}
