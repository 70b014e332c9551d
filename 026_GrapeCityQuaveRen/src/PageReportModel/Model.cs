namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Linq;
    using System.Xml.Serialization;
    using GrapeCity.QuaveRen.Rdl;
    using GrapeCity.QuaveRen.Rdl.File;
    using GrapeCity.QuaveRen.Rdl.Utility;
    using Enterprise.Data.DataEngine.Expressions;
    using Enterprise.Data.DataEngine.Conversion;
    using System.Drawing;
    using GrapeCity.QuaveRen.Design;
    using System.Globalization;
    using System.ComponentModel.Design;
    #region MapMarkerImage

    /// <summary>
    /// Represents the image for the MapMarker.
    /// </summary>
    public sealed class MapMarkerImage : ICloneable
    {
        /// <summary>
        /// Holds the default values for the <see cref="MapMarkerImage" />.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Default resize mode for the image.
            /// </summary>
            public const ResizeModes ResizeMode = ResizeModes.AutoFit;

            /// <summary>
            /// Default source for the image.
            /// </summary>
            public const ImageSource Source = ImageSource.Embedded;

            /// <summary>
            /// Default transparent color for the image.
            /// </summary>
            public const string TransparentColor = "White";
        }

        /// <summary>
        /// Enumerates the possible resize mode for the image.
        /// </summary>
        public enum ImageResizeMode
        {
            /// <summary>
            /// Stretch image to fit the map marker.
            /// </summary>
            AutoFit,

            /// <summary>
            /// Do not resize the image.
            /// </summary>
            None
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapMarkerImage"/>
        /// class.
        /// </summary>
        public MapMarkerImage()
        {
            // The enum values become their names here, e.g. "Embedded" and "AutoFit", and are then
            // converted implicitly to ExpressionInfo. These have to match the DefaultValue
            // attributes on the properties so that serialization can treat untouched values as
            // defaults.
            Source = ImageSource.Embedded.ToString();
            ResizeMode = ResizeModes.AutoFit.ToString();
            // This literal duplicates Defaults.TransparentColor, so the two need to be kept in
            // step.
            TransparentColor = "White";
        }

        /// <summary>
        /// Gets or sets the <see cref="MapMarkerImage" /> source. 
        /// </summary>
        /// <value>
        /// The image source.
        /// </value>
        [DefaultValue(ImageSource.Embedded)]
        [ExpressionBaseType(typeof(ImageSource))]
        public ExpressionInfo Source
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the <see cref="MapMarkerImage" />
        /// value.
        /// </summary>
        /// <remarks>
        /// For <see cref="ImageSource.External" />, this is a relative URL;
        /// for <see cref="ImageSource.Database" />, this is a field name;
        /// for <see cref="ImageSource.Embedded" />, this is the name of an
        /// embedded image.
        /// </remarks>
        public ExpressionInfo Value
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the <see cref="MapMarkerImage" />
        /// MIME type.
        /// </summary>
        public ExpressionInfo MIMEType
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the <see cref="MapMarkerImage" />
        /// transparent color.
        /// </summary>
        [ExpressionBaseType(typeof(Color))]
        [DefaultValue("White")]
        public ExpressionInfo TransparentColor
        {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets the resize mode for the <see cref="MapMarkerImage" />.
        /// </summary>
        /// <value>
        /// The resize mode.
        /// </value>
        [ExpressionBaseType(typeof(ImageResizeMode))]
        [DefaultValue(ResizeModes.AutoFit)]
        public ExpressionInfo ResizeMode
        {
            get; set;
        }


        /// <summary>
        /// Creates a deep copy of the <seealso cref="MapMarkerImage" /> instance.
        /// </summary>
        /// <returns>An <seealso cref="MapMarkerImage" /> instance with its own copy of the data.</returns>
        public object Clone()
        {
            // The local is just an alias for this; no copy is made here.
            var clone = this;
            // Each property is copied by reference, so the clone and the source share the same
            // ExpressionInfo instances. The copy is independent only as long as ExpressionInfo
            // values are replaced rather than mutated in place.
            return new MapMarkerImage
            {
                Source = clone.Source,
                Value = clone.Value,
                MIMEType = clone.MIMEType,
                TransparentColor = clone.TransparentColor,
                ResizeMode = clone.ResizeMode
            };
        }

        /// <summary>
        /// Retrieves all the expressions owned by the current instance.
        /// </summary>
        /// <returns>
        /// IEnumerable of ExpressionInfo.
        /// </returns>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // This is an iterator, so nothing is read until the sequence is enumerated, and the
            // values returned are the ones current at that moment. Properties that were never set,
            // such as Value or MIMEType, come back as null, so consumers must tolerate null
            // entries.
            var instance = this;
            yield return instance.Source;
            yield return instance.Value;
            yield return instance.MIMEType;
            yield return instance.TransparentColor;
            yield return instance.ResizeMode;
        }


    }

    #endregion MapMarkerImage




    #region MapMarkerRule
    /// <summary>
    /// Represents a collection of MapMarkers used to format data points based on
    /// aggregate variable values.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class MapMarkerRule : MapAppearanceRule
    {
        private readonly IList<MapMarker> _markers = new List<MapMarker>();
        /// <summary>
        /// Initializes a new instance of the <see cref="MapMarkerRule"/> class.
        /// </summary>
        public MapMarkerRule()
        {
        }

        /// <summary>
        /// Gets the collection of MapMarkers.
        /// </summary>
        public IList<MapMarker> MapMarkers
        {
            get { return _markers; }
        }

        /// <summary>
        /// Gets all the expressions owned by the current instance.
        /// </summary>
        /// <returns>An enumerable set of <see cref="ExpressionInfo"/>.</returns>
        public override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The expressions of the base rule come first, followed by each marker's expressions
            // in list order. An empty marker list adds nothing. The concatenation is lazy, so
            // markers added later still show up when the sequence is enumerated.
            return base.GetExpressions()
                       .Concat(_markers.SelectMany(m => m.GetExpressions()));
        }
    }
    #endregion MapMarkerRule

    #region MapMarkerTemplate
    /// <summary>
    /// Represents the appearance and behavior of the MapMarker style used in a <see cref="MapPointLayer"/>.
    /// </summary>
    public sealed class MapMarkerTemplate : MapPointTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapMarkerTemplate"/> class.
        /// </summary>
        public MapMarkerTemplate()
        {
        }

        /// <summary>
        /// Gets or sets the MapMarker object used when the value of the Type property is MapMarker.
        /// </summary>
        public MapMarker MapMarker { get; set; }

        /// <summary>
        /// Creates a deep copy of the current instance.
        /// </summary>
        /// <returns>
        /// An <seealso cref="MapMarkerTemplate"/> instance with its own copy of the
        /// data.
        /// </returns>
        public override object Clone()
        {
            var clone = (MapMarkerTemplate)MemberwiseClone();
            // Every setting, base template ones included, is carried over. Style and MapMarker are
            // cloned because they are mutable objects, while Size, LabelPlacement and the other
            // expressions are copied by reference, so both templates share the same ExpressionInfo
            // instances. A null MapMarker stays null instead of being cloned.
            if (Style != null)
                clone.Style = (Style)((ICloneable)Style).Clone();
            clone.MapMarker = MapMarker == null ? null : (MapMarker)MapMarker.Clone();
            return clone;
        }

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The base expressions (Size, LabelPlacement and any from MapSpatialElementTemplate)
            // come first. The marker's expressions are appended only when a marker is set.
            var expressions = base.GetExpressions();
            if (this.MapMarker != null)
            {
                expressions = expressions.Concat(this.MapMarker.GetExpressions());
            }
            return expressions;
        }
    }
    #endregion MapMarkerTemplate

    #region MapMember
    /// <summary>
    /// Represents a geographic area within a map hierarchy.
    /// </summary>
    public sealed class MapMember
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapMember"/> class.
        /// </summary>
        public MapMember()
        {
        }

        /// <summary>
        /// Gets or sets the group to which the current instance belongs.
        /// </summary>
        /// <value>A <see cref="Grouping"/> value.</value>
        public Grouping Group { get; set; }

        /// <summary>
        /// Gets or sets the map member nested within the current instance.
        /// </summary>
        /// <value>A <see cref="MapMember"/> value.</value>
        public MapMember ChildMember { get; set; }
    }
    #endregion MapMember

    #region MapPoint

    /// <summary>
    /// A spatial element that represents a geocoded point.
    /// </summary>
    public sealed class MapPoint : MapSpatialElement
    {
        /// <summary>
        /// Creates a new instance of the <see cref="MapPoint"/>.
        /// </summary>
        public MapPoint()
        {
            // This makes an element built in code start with the same "False" that DefaultValue
            // declares, so a freshly created point counts as unmodified when serialized.
            this.UseCustomPointTemplate = MapPoint.DefaultUseCustomPointTemplate;
        }

        /// <summary>
        ///     The value of <code>UseCustomPointTemplate</code> that is applied if the value has not been
        ///     explicitly set.
        /// </summary>
        public const string DefaultUseCustomPointTemplate = "False";


        /// <summary>
        /// Indicates whether the map point template information has been
        /// explicitly set for the element.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), DefaultUseCustomPointTemplate)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo UseCustomPointTemplate { get; set; }

        /// <summary>
        /// Gets or sets the template that MapPoint objects use when the
        /// UseCustomPointTemplate is not set or does not evaluate to True.
        /// </summary>
        /// <value>The <see cref="MapMarkerTemplate"/> object.</value>
        public MapMarkerTemplate MapPointTemplate { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // UseCustomPointTemplate always comes first, even when it is null. The template's
            // expressions are added only when a template is present.
            var expressions = new[] { UseCustomPointTemplate }.AsEnumerable();
            if (MapPointTemplate != null)
            {
                expressions = expressions.Concat(MapPointTemplate.GetExpressions());
            }
            return expressions;
        }
    }

    #endregion MapPoint

    #region MapPointLayer

    /// <summary>
    /// Specifies the type of vector layer that contains MapPoint elements.
    /// </summary>
    public sealed class MapPointLayer : MapVectorLayer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPointLayer"/> class.
        /// </summary>
        public MapPointLayer()
        {
            // The constructor creates every child, so a new layer has an empty point list and a
            // non-null template and rules. The GetExpressions null checks only come into play once
            // a caller assigns null.
            this.MapPoints = new List<MapPoint>();
            this.MapPointTemplate = new MapMarkerTemplate();
            this.MapPointRules = new MapPointRules();
        }

        /// <summary>
        /// Gets or sets the style and behavior for map points.
        /// </summary>
        public MapMarkerTemplate MapPointTemplate { get; set; }

        /// <summary>
        /// Gets or sets collection of point rules.
        /// </summary>
        public MapPointRules MapPointRules { get; set; }

        /// <summary>
        /// Gets the list of map points.
        /// </summary>
        public IList<MapPoint> MapPoints { get; private set; }

        /// <summary>
        /// Gets a sequence of vector elements in the vector map layer.
        /// </summary>
        public override IEnumerable<MapSpatialElement> Elements
        {
            // Cast wraps the live list, so points added after this call still appear when the
            // sequence is enumerated.
            get { return MapPoints.Cast<MapSpatialElement>(); }
        }

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var expressions = base.GetExpressions();
            if (this.MapPointTemplate != null)
            {
                expressions = expressions.Concat(this.MapPointTemplate.GetExpressions());
            }
            if (this.MapPointRules != null)
            {
                expressions = expressions.Concat(this.MapPointRules.GetExpressions());
            }
            // Expressions are ordered as base layer, then template, then rules, then each point in
            // list order. Consumers that pair results by position depend on this order.
            expressions = expressions.Concat(MapPoints.SelectMany(p => p.GetExpressions()));
            return expressions;
        }
    }
    #endregion MapPointLayer

    #region MapPointRules

    /// <summary>
    /// Specifies a collection of rules used to format map points.
    /// </summary>
    public sealed class MapPointRules
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPointRules"/> class.
        /// </summary>
        public MapPointRules()
        {
        }

        /// <summary>
        /// Gets or sets the MapSizeRule that defines the value, gradation type, maximum and minimum size for map points.
        /// </summary>
        public MapSizeRule MapSizeRule { get; set; }

        /// <summary>
        /// Gets or sets the MapColorRule that defines maximum and minimum color definitions for map points.
        /// </summary>
        public MapColorRule MapColorRule { get; set; }

        /// <summary>
        /// Gets or sets the MapMarkerRule that defines the value and marker styles for map points.
        /// </summary>
        public MapMarkerRule MapMarkerRule { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Starting from an empty sequence means a rules object with no rules set yields
            // nothing rather than null.
            var expressions = Enumerable.Empty<ExpressionInfo>();
            if (this.MapSizeRule != null)
            {
                expressions = expressions.Concat(this.MapSizeRule.GetExpressions());
            }
            if (this.MapColorRule != null)
            {
                expressions = expressions.Concat(this.MapColorRule.GetExpressions());
            }
            if (this.MapMarkerRule != null)
            {
                expressions = expressions.Concat(this.MapMarkerRule.GetExpressions());
            }
            return expressions;
        }
    }
    #endregion MapPointRules

    #region MapPointTemplate
    /// <summary>
    /// Represents the appearance and behavior of a map point that is not associated with a <see cref="MapPointLayer"/>.
    /// </summary>
    public class MapPointTemplate : MapSpatialElementTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPointTemplate"/> class.
        /// </summary>
        public MapPointTemplate()
        {
            // The base constructor runs first, so Style must already exist here before
            // BackgroundColor is written on it.
            this.Size = MapPointTemplate.Defaults.Size;
            // Bottom becomes the string "Bottom", which matches the DefaultValue attribute on
            // LabelPlacement.
            this.LabelPlacement = MapPointTemplate.Defaults.LabelPlacement.ToString();
            this.Style.BackgroundColor = MapPointTemplate.Defaults.BackgroundColor;
        }
        /// <summary>
        /// Holds the default settings for map points.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Gets the default size.
            /// </summary>
            public const string Size = "5.25pt";

            /// <summary>
            /// Gets the default label placement.
            /// </summary>
            public const MapPointLabelPlacement LabelPlacement = MapPointLabelPlacement.Bottom;

            /// <summary>
            /// Gets the default point color.
            /// </summary>
            public static readonly string BackgroundColor = "#e0ffffff";
        }

        /// <summary>
        /// Enumerates the position of labels with respect to the point itself.
        /// </summary>
        public enum MapPointLabelPlacement
        {
            /// <summary>
            /// Place the notation to bottom of the map element.
            /// </summary>
            Bottom,
            /// <summary>
            /// Place the notation to top of the map element.
            /// </summary>
            Top,
            /// <summary>
            /// Place the notation to left of the map element.
            /// </summary>
            Left,
            /// <summary>
            /// Place the notation to right of the map element.
            /// </summary>
            Right,
            /// <summary>
            /// Place the notation to center of the map element.
            /// </summary>
            Center
        }

        /// <summary>
        /// Specifies the size of the point symbol.
        /// </summary>
        /// <remarks>
        /// This value must be a positive value specified using one of the standard
        /// <see href="http://www.w3.org/TR/CSS21/syndata.html#value-def-length">
        /// CSS length forms
        /// </see>
        /// .
        /// </remarks>
        /// <value>
        /// The default value is <code>5.25pt</code>.
        /// </value>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(Defaults.Size)]
        public ExpressionInfo Size { get; set; }

        /// <summary>
        /// Gets or sets the placement of the map point notation.
        /// </summary>
        [ExpressionBaseType(typeof(MapPointLabelPlacement))]
        [DefaultValue(Defaults.LabelPlacement)]
        public ExpressionInfo LabelPlacement { get; set; }

        /// <summary>
        /// Creates a deep copy of the current instance.
        /// </summary>
        /// <returns>
        /// An <seealso cref="MapPointTemplate"/> instance with its own copy of the
        /// data.
        /// </returns>
        public override object Clone()
        {
            var clone = (MapPointTemplate)MemberwiseClone();
            // Every setting, base template ones included, is carried over; the Style is cloned so
            // that editing the copy leaves the source unchanged.
            if (Style != null)
                clone.Style = (Style)((ICloneable)Style).Clone();
            return clone;
        }

        /// <summary>
        /// Gets all the expressions owned by the current instance.
        /// </summary>
        /// <returns>An enumerable set of <see cref="ExpressionInfo"/>.</returns>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The base expressions come before Size and LabelPlacement. Either of those may be
            // null if a caller has cleared it.
            return base.GetExpressions().Concat(new[]
            {
                Size, LabelPlacement
            });
        }
    }

    #endregion

    #region MapPolygon
    /// <summary>
    /// A spatial element that represents a geocoded polygon.
    /// </summary>
    public sealed class MapPolygon : MapSpatialElement
    {
        /// <summary>
        ///     The value of <code>UseCustomPolygonTemplate</code> that is applied if the value has not been
        ///     explicitly set.
        /// </summary>
        public const string DefaultUseCustomPolygonTemplate = "False";
        /// <summary>
        ///     The value of <code>UseCustomCenterPointTemplate</code> that is applied if the value has not been
        ///     explicitly set.
        /// </summary>
        public const string DefaultUseCustomCenterPointTemplate = "False";
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPolygon"/> class.
        /// </summary>
        public MapPolygon()
        {
            // Both flags start as "False", the same value as their DefaultValue attributes, so a
            // new polygon uses the layer templates unless a flag is changed.
            this.UseCustomPolygonTemplate = MapPolygon.DefaultUseCustomPolygonTemplate;
            this.UseCustomCenterPointTemplate = MapPolygon.DefaultUseCustomCenterPointTemplate;
        }
        /// <summary>
        /// Gets or sets the value indicating that the custom polygon template is used to display the current polygon.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), DefaultUseCustomPolygonTemplate)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo UseCustomPolygonTemplate { get; set; }

        /// <summary>
        /// Gets or sets the template that controls the appearance of the polygon element.
        /// </summary>
        public MapPolygonTemplate MapPolygonTemplate { get; set; }
        /// <summary>
        /// Gets or sets the value indicating that the custom polygon center point template is used to display the center point of the current polygon.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), DefaultUseCustomCenterPointTemplate)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo UseCustomCenterPointTemplate { get; set; }
        /// <summary>
        /// Gets or sets the template that controls the appearance of the polygon center point element.
        /// </summary>
        public MapMarkerTemplate MapCenterPointTemplate { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The two flags always lead the sequence, even when they are null. The templates
            // follow only when they are set.
            var expressions = new[]
            {
                UseCustomPolygonTemplate, UseCustomCenterPointTemplate
            }.AsEnumerable();
            if (this.MapPolygonTemplate != null)
            {
                expressions = expressions.Concat(this.MapPolygonTemplate.GetExpressions());
            }
            if (MapCenterPointTemplate != null)
            {
                expressions = expressions.Concat(MapCenterPointTemplate.GetExpressions());
            }
            return expressions;
        }
    }
    #endregion MapPolygon

    #region MapPolygonLayer

    /// <summary>
    /// Specifies the type of vector layer that contains MapPolygon elements.
    /// </summary>
    public sealed class MapPolygonLayer : MapVectorLayer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPolygonLayer"/> class.
        /// </summary>
        public MapPolygonLayer()
        {
            // The center-point template and rules are created separately from the polygon ones, so
            // a new layer never shares objects between them.
            this.MapPolygons = new List<MapPolygon>();
            this.MapPolygonTemplate = new MapPolygonTemplate();
            this.MapPolygonRules = new MapPolygonRules();

            this.MapCenterPointTemplate = new MapMarkerTemplate();
            this.MapCenterPointRules = new MapPointRules();
        }

        /// <summary>
        /// Gets or sets the template that for map polygons.
        /// </summary>
        public MapPolygonTemplate MapPolygonTemplate { get; set; }

        /// <summary>
        /// Gets or sets collection of polygon rules.
        /// </summary>
        public MapPolygonRules MapPolygonRules { get; set; }

        /// <summary>
        /// Gets the template that for map polygon center points.
        /// </summary>
        public MapMarkerTemplate MapCenterPointTemplate { get; set; }

        /// <summary>
        /// Gets a sequence of center point rules rules.
        /// </summary>
        public MapPointRules MapCenterPointRules { get; set; }

        /// <summary>
        /// Gets the list of map polygons.
        /// </summary>
        public IList<MapPolygon> MapPolygons { get; private set; }

        /// <summary>
        /// Gets a sequence of vector elements in the vector map layer.
        /// </summary>
        public override IEnumerable<MapSpatialElement> Elements
        {
            get { return MapPolygons.Cast<MapSpatialElement>(); }
        }


        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            var expressions = base.GetExpressions();
            // Only the color rule of MapPolygonRules is read, and MapPolygonRules is dereferenced
            // without a null check, so setting it to null makes enumeration throw a
            // NullReferenceException. The constructor assigns it, so it is non-null unless a
            // caller replaces it.
            if (this.MapPolygonRules.MapColorRule != null)
            {
                expressions = expressions.Concat(this.MapPolygonRules.MapColorRule.GetExpressions());
            }
            if (this.MapPolygonTemplate != null)
            {
                expressions = expressions.Concat(this.MapPolygonTemplate.GetExpressions());
            }
            if (MapCenterPointTemplate != null)
            {
                expressions = expressions.Concat(MapCenterPointTemplate.GetExpressions());
            }
            if (MapCenterPointRules != null)
            {
                expressions = expressions.Concat(MapCenterPointRules.GetExpressions());
            }
            // Order is base layer, color rule, polygon template, center-point template,
            // center-point rules, then each polygon in list order.
            expressions = expressions.Concat(MapPolygons.SelectMany(mp => mp.GetExpressions()));
            return expressions;
        }
    }

    #endregion MapPolygonLayer

    #region MapPolygonRules

    /// <summary>
    /// Specifies a collection of rules used to format a MapPolygon.
    /// </summary>
    public sealed class MapPolygonRules
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPolygonRules"/> class.
        /// </summary>
        public MapPolygonRules()
        {
        }

        /// <summary>
        /// Gets or sets the MapColorRule that defines maximum and minimum color definitions for map polygons.
        /// </summary>
        public MapColorRule MapColorRule { get; set; }
    }
    #endregion MapPolygonRules

    #region MapPolygonTemplate
    /// <summary>
    /// Represents the appearance and behavior of a polygon map element that is not associated with a <see cref="MapPolygonLayer"/>.
    /// </summary>
    public sealed class MapPolygonTemplate : MapSpatialElementTemplate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapPolygonTemplate"/> class.
        /// </summary>
        public MapPolygonTemplate()
        {
            // Auto becomes "Auto", which matches the DefaultValue attribute on ShowLabel.
            this.ShowLabel = MapPolygonTemplate.Defaults.ShowLabel.ToString();
            // The invariant culture makes the double format as "1" rather than with a
            // locale-specific decimal separator, so the parse gives the same Float expression on
            // any machine. Parsing with an explicit result type keeps the expression numeric
            // instead of text.
            this.ScaleFactor = ExpressionInfo.Parse(MapPolygonTemplate.Defaults.ScaleFactor.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            this.LabelPlacement = MapPolygonTemplate.Defaults.LabelPlacement.ToString();
            // The offsets default to 0.0, which formats as "0" under the invariant culture and is
            // parsed as a Float expression, for the same reason given for ScaleFactor.
            this.CenterPointOffsetX = ExpressionInfo.Parse(MapPolygonTemplate.Defaults.CenterPointOffsetX.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            this.CenterPointOffsetY = ExpressionInfo.Parse(MapPolygonTemplate.Defaults.CenterPointOffsetY.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }

        /// <summary>
        /// Holds the default style settings for map polygons.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Gets the default label placement.
            /// </summary>
            public const PolygonLabelPlacement LabelPlacement = PolygonLabelPlacement.MiddleCenter;

            /// <summary>
            /// Gets the default scale factor.
            /// </summary>
            public const double ScaleFactor = 1.0;

            /// <summary>
            /// Gets the default offset.
            /// </summary>
            public const double CenterPointOffsetX = 0.0;

            /// <summary>
            /// Gets the default offset.
            /// </summary>
            public const double CenterPointOffsetY = 0.0;

            /// <summary>
            /// Gets the default label notation.
            /// </summary>
            public const PolygonShowLabel ShowLabel = PolygonShowLabel.Auto;
        }

        /// <summary>
        /// Enumerates the valid notations of polygon labels.
        /// </summary>
        public enum PolygonShowLabel
        {
            /// <summary>
            /// Indicates a polygon label notation is automatically determined.
            /// </summary>
            Auto,
            /// <summary>
            /// Indicates a polygon label notation is displayed.
            /// </summary>
            True,
            /// <summary>
            /// Indicates a polygon label notation is not displayed.
            /// </summary>
            False
        }

        /// <summary>
        /// Enumerates the valid placements of polygon labels.
        /// </summary>
        public enum PolygonLabelPlacement
        {
            /// <summary>
            /// Places a polygon label in the middle center of a polygon.
            /// </summary>
            MiddleCenter,
            /// <summary>
            /// Places a polygon label on the middle left of a polygon.
            /// </summary>
            MiddleLeft,
            /// <summary>
            /// Places a polygon label on the middle right of a polygon.
            /// </summary>
            MiddleRight,
            /// <summary>
            /// Places a polygon label on the top center of a polygon.
            /// </summary>
            TopCenter,
            /// <summary>
            /// Places a polygon label on the top left of a polygon.
            /// </summary>
            TopLeft,
            /// <summary>
            /// Places a polygon label on the top right of a polygon.
            /// </summary>
            TopRight,
            /// <summary>
            /// Places a polygon label on the bottom center of a polygon.
            /// </summary>
            BottomCenter,
            /// <summary>
            /// Places a polygon label on the bottom left of a polygon.
            /// </summary>
            BottomLeft,
            /// <summary>
            /// Places a polygon label on the bottom right of a polygon.
            /// </summary>
            BottomRight
        }

        /// <summary>
        /// Specifies a scale factor to be applied on the spatial element.
        /// </summary>
        /// <remarks>
        /// Valid values are greater than or equal to 0 (zero).
        /// </remarks>
        [ExpressionBaseType(typeof(double))]
        [DefaultValue(Defaults.ScaleFactor)]
        public ExpressionInfo ScaleFactor { get; set; }

        /// <summary>
        /// Specifies an X offset applied to the element's central point.
        /// </summary>
        /// <remarks>
        /// Valid values are greater than or equal to 0 (zero).
        /// </remarks>
        [DefaultValue(Defaults.CenterPointOffsetX)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo CenterPointOffsetX { get; set; }

        /// <summary>
        /// Specifies an Y offset applied to the element's central point.
        /// </summary>
        /// <remarks>
        /// Valid values are greater than or equal to 0 (zero).
        /// </remarks>
        [DefaultValue(Defaults.CenterPointOffsetY)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo CenterPointOffsetY { get; set; }

        /// <summary>
        /// Specifies how to draw the label for a matching element.
        /// </summary>
        [ExpressionBaseType(typeof(PolygonShowLabel))]
        [DefaultValue(Defaults.ShowLabel)]
        public ExpressionInfo ShowLabel { get; set; }

        /// <summary>
        /// Specifies the location of the label with respect to its corresponding polygon.
        /// </summary>
        [DefaultValue(Defaults.LabelPlacement)]
        [ExpressionBaseType(typeof(PolygonLabelPlacement))]
        public ExpressionInfo LabelPlacement { get; set; }

        /// <summary>
        /// Creates a deep copy of the current instance.
        /// </summary>
        /// <returns>
        /// An <seealso cref="MapPolygonTemplate"/> instance with its own copy of the
        /// data.
        /// </returns>
        public override object Clone()
        {
            var clone = (MapPolygonTemplate)MemberwiseClone();
            // Style and the other base-class state are carried over with the five template
            // expressions; the Style is cloned so that editing the copy leaves the source unchanged.
            if (Style != null)
                clone.Style = (Style)((ICloneable)Style).Clone();
            return clone;
        }

        /// <summary>
        /// Gets all the expressions owned by the current instance.
        /// </summary>
        /// <returns>An enumerable set of <see cref="ExpressionInfo"/>.</returns>
        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The base expressions come first, then the five template expressions in the order
            // they are declared here.
            return base.GetExpressions().Concat(new[]
            {
                ScaleFactor,CenterPointOffsetX,CenterPointOffsetY,ShowLabel, LabelPlacement
            });
        }
    }
    #endregion MapPolygonTemplate
}
