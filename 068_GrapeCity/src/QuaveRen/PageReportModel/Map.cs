/*
 * Models a map report item as a tree of optional parts (viewport, scales, border skin, action) and
 * four lists (data regions, layers, legends, titles). The constructor fills the top-level settings
 * from Defaults. GetExpressions walks the whole tree and returns one flat array of every
 * expression. Toward the container interfaces the map presents itself as empty: it exposes no
 * child components or report items, and sorting does nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the &lt;Map&gt; element.
    /// This class cannot be inherited.
    /// </summary>
    [ResourceDisplayName("MapDisplayName")]
    [ToolboxItem(false)]
    public sealed class Map : ReportItem, IReportComponentContainer, IRdlContainer
    {
        /// <summary>
        /// The constructor and the DefaultValue attributes below both read these constants, so
        /// changing one here changes both the initial value and the value treated as default.
        /// </summary>
        public static class Defaults
        {
            public const double ShadowIntensity = 25;
            public const AntiAliasing AntiAliasing = PageReportModel.AntiAliasing.All;
            public const TextAntiAliasingQuality TextAntiAliasingQuality = PageReportModel.TextAntiAliasingQuality.High;
            public const int MaximumSpatialElementCount = 20000;
            public const int MaximumTotalPointCount = 1000000;
            public const string TileLanguage = "";
        }

        /// <summary>
        /// Starts as a non-null instance, but the setter accepts null, which is why GetExpressions
        /// checks PageBreak for null.
        /// </summary>
        private PageBreak _pageBreak = new PageBreak();
        /// <summary>
        /// Starts true; no other code in this class reads or changes it besides the property.
        /// </summary>
        private bool _inWizardMode = true;
        /// <summary>
        /// The lists are readonly and the properties have no setters, so callers add and remove
        /// parts in place and the instances live as long as the map.
        /// </summary>
        private readonly IList<MapDataRegion> _mapDataRegions = new List<MapDataRegion>();
        private readonly IList<MapLayer> _mapLayers = new List<MapLayer>();
        private readonly IList<MapLegend> _mapLegends = new List<MapLegend>();
        private readonly IList<MapTitle> _mapTitles = new List<MapTitle>();
        private readonly CustomPropertyDefinitionCollection _customProperties = new CustomPropertyDefinitionCollection();

        /// <summary>
        /// A new empty collection is built on every access, so anything a caller adds to the
        /// returned collection is gone on the next read.
        /// </summary>
        ReportComponentCollection IReportComponentContainer.Components => new ReportComponentCollection(new IReportComponent[]{});
        ReportItemCollection IRdlContainer.ReportItems => new ReportItemCollection();
        /// <summary>
        /// Left empty because the map reports no report items to sort.
        /// </summary>
        void IRdlContainer.SortReportItems()
        {
        }

        /// <summary>
        /// Seeds every expression-typed setting so none starts null. ActionInfo, MapViewport, the
        /// scales, MapBorderSkin, PageName and DocumentMapLabel are still null after construction.
        /// </summary>
        public Map()
        {
            DataElementOutput = DataElementOutput.Output;
            TileLanguage = ExpressionInfo.Parse(Defaults.TileLanguage);
            MaximumTotalPointCount = Defaults.MaximumTotalPointCount;
            MaximumSpatialElementCount = Defaults.MaximumSpatialElementCount;

            // Formats with the invariant culture so that 25 becomes "25" under any current culture
            // before it is parsed as a Float expression.
            ShadowIntensity = ExpressionInfo.Parse(Defaults.ShadowIntensity.ToString(System.Globalization.CultureInfo.InvariantCulture), ExpressionResultType.Float);
            // Enum defaults are stored by their names, for example "High", through the assignment
            // from string to ExpressionInfo.
            TextAntiAliasingQuality = Defaults.TextAntiAliasingQuality.ToString();
            AntiAliasing = Defaults.AntiAliasing.ToString();
        }

        /// <summary>
        /// Gets or sets ActionInfo.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets MapViewport.
        /// </summary>
        public MapViewport MapViewport { get; set; }

        /// <summary>
        /// Gets MapDataRegions list.
        /// </summary>
        public IList<MapDataRegion> MapDataRegions => _mapDataRegions;

        /// <summary>
        /// Gets MapLayers list.
        /// </summary>
        public IList<MapLayer> MapLayers => _mapLayers;

        /// <summary>
        /// Gets MapLegends list.
        /// </summary>
        public IList<MapLegend> MapLegends => _mapLegends;

        /// <summary>
        /// Gets MapTitles list.
        /// </summary>
        public IList<MapTitle> MapTitles => _mapTitles;

        /// <summary>
        /// Gets or sets MapDistanceScale.
        /// </summary>
        public MapDistanceScale MapDistanceScale { get; set; }

        /// <summary>
        /// Gets or sets MapColorScale.
        /// </summary>
        public MapColorScale MapColorScale { get; set; }

        /// <summary>
        /// Gets or sets MapBorderSkin.
        /// </summary>
        public MapBorderSkin MapBorderSkin { get; set; }

        /// <summary>
        /// The value is an expression that resolves to an AntiAliasing member, and the attribute
        /// records that target type.
        /// </summary>
        [ExpressionBaseType(typeof(AntiAliasing))]
        [DefaultValue(Defaults.AntiAliasing)]
        public ExpressionInfo AntiAliasing { get; set; }

        [ExpressionBaseType(typeof(TextAntiAliasingQuality))]
        [DefaultValue(Defaults.TextAntiAliasingQuality)]
        public ExpressionInfo TextAntiAliasingQuality { get; set; }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(Defaults.ShadowIntensity)]
        public ExpressionInfo ShadowIntensity { get; set; }

        /// <summary>
        /// Gets or sets PageName.
        /// </summary>
        public ExpressionInfo PageName { get; set; }

        /// <summary>
        /// Gets or sets DocumentMapLabel.
        /// </summary>
        public ExpressionInfo DocumentMapLabel { get; set; }
        /// <summary>
        /// Can be set to null, and GetExpressions then skips the page-break expressions.
        /// </summary>
        public PageBreak PageBreak
        {
            get => _pageBreak;
            set => _pageBreak = value;
        }

        /// <summary>
        /// These two limits are plain ints rather than expressions, so they never appear in
        /// GetExpressions.
        /// </summary>
        [DefaultValue(Defaults.MaximumSpatialElementCount)]
        public int MaximumSpatialElementCount { get; set; }

        [DefaultValue(Defaults.MaximumTotalPointCount)]
        public int MaximumTotalPointCount { get; set; }

        [ExpressionBaseType(typeof(string))]
        [DefaultValue(Defaults.TileLanguage)]
        public ExpressionInfo TileLanguage { get; set; }

        public bool InWizardMode
        {
            get => _inWizardMode;
            set => _inWizardMode = value;
        }

        /// <summary>
        /// Gets CustomProperties.
        /// </summary>
        public CustomPropertyDefinitionCollection CustomProperties => _customProperties;

		/// <inheritdoc />
        public override ExpressionInfo[] GetExpressions()
        {
            // MapColorScale, MapDistanceScale and MapViewport may be null here, and so may entries
            // in the title and legend lists; a null check further on drops them before their
            // expressions are read.
            var allSubItems = new MapSubItem[] {MapColorScale, MapDistanceScale, MapViewport}
                .Concat(_mapTitles)
                .Concat(_mapLegends);
            // Builds the result in a fixed order: base expressions, then TileLanguage,
            // ShadowIntensity, TextAntiAliasingQuality and AntiAliasing, then PageBreak, border
            // skin style and type, action, sub-items, and last the layers. A layer counts only if
            // it is not a MapVectorLayer or if its MapDataRegionName is null or empty. For
            // example, a vector layer whose MapDataRegionName is "Sales" adds nothing here.
            IEnumerable<ExpressionInfo> expressions = base.GetExpressions()
                .Concat(new[]
            {
                TileLanguage,
                ShadowIntensity,
                TextAntiAliasingQuality,
                AntiAliasing
            })
                .Concat(PageBreak == null
                        ? Enumerable.Empty<ExpressionInfo>()
                        : new[] {PageBreak.Disabled, PageBreak.ResetPageNumber}
                    )
                .Concat(
                        MapBorderSkin != null
                        ? (MapBorderSkin.Style?.GetExpressions()
                           ?? Enumerable.Empty<ExpressionInfo>()).Concat(new[] {MapBorderSkin.MapBorderSkinType})
                        : Enumerable.Empty<ExpressionInfo>()
                )
                .Concat(
                    ActionInfo?.GetExpressions()
                    ?? Enumerable.Empty<ExpressionInfo>()
                )
                .Concat(
                    allSubItems
                        .Where(subItem => subItem != null)
                        .SelectMany(
                            subItem => subItem.GetExpressions(),
                            (subItem, expression) => expression
                        )
                )
                .Concat(
                    _mapLayers
                        .Select(mapLayer => new {mapLayer, mapVectorLayer = mapLayer as MapVectorLayer})
                        .Where(
                            a =>
                                a.mapVectorLayer == null ||
                                string.IsNullOrEmpty(a.mapVectorLayer.MapDataRegionName))
                        .SelectMany(
                            a => a.mapLayer.GetExpressions(),
                            (a, expression) => expression
                        )
                )
                .Where(x => x != null);
            // The final filter has already removed every null expression, so callers get no null
            // entries in the array. ToArray runs the lazy query once.
            return expressions.ToArray();
        }
    }
}
