/*
 * Models a map report item as a set of expressions and child parts: viewport, data regions,
 * layers, legends, titles, scales, border skin and action. The constructor assigns the same
 * initial values that the Defaults class and the DefaultValue attributes declare, so a change to
 * one of the three needs the same change in the other two. GetExpressions walks the map and its
 * non-null parts and returns one flat array of their expressions. The container interfaces are
 * implemented explicitly and always report no child items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    [ResourceDisplayName("MapDisplayName")]
    public sealed class Map : ReportItem, IReportComponentContainer, IRdlContainer
    {
        #region Fields

        /// <summary>
        /// Starts as a fresh PageBreak, but the setter also accepts null, and GetExpressions
        /// handles that case.
        /// </summary>
        private PageBreak _pageBreak = new PageBreak();

        /// <summary>
        /// True for every new map until a caller sets InWizardMode.
        /// </summary>
        private bool _inWizardMode = true;

        /// <summary>
        /// The four part lists are readonly and their properties have no setters, so callers change
        /// the lists' contents rather than replace them.
        /// </summary>
        private readonly IList<MapDataRegion> _mapDataRegions = new List<MapDataRegion>();

        private readonly IList<MapLayer> _mapLayers = new List<MapLayer>();

        private readonly IList<MapLegend> _mapLegends = new List<MapLegend>();

        private readonly IList<MapTitle> _mapTitles = new List<MapTitle>();

        #endregion

        private readonly CustomPropertyDefinitionCollection _customProperties = new CustomPropertyDefinitionCollection();

        /// <summary>
        /// Constants that repeat the values the constructor assigns; the DefaultValue attributes
        /// below repeat them again as literals.
        /// </summary>
        public static class Defaults
        {
            public const double ShadowIntensity                  = 25;
            public const AntiAliasing AntiAliasing               = PageReportModel.AntiAliasing.All;
            public const TextAntiAliasingQuality TextAntiAliasingQuality = PageReportModel.TextAntiAliasingQuality.High;
            public const int MaximumSpatialElementCount          = 20000;
            public const int MaximumTotalPointCount              = 1000000;
            public const string TileLanguage                     = "";
        }

        /// <summary>
        /// TextAntiAliasingQuality and AntiAliasing are assigned strings, which compiles only
        /// through a conversion from string to ExpressionInfo. ShadowIntensity is parsed with the
        /// invariant culture, so the text is always "25" and is typed as a Float expression.
        /// </summary>
        public Map()
        {
            DataElementOutput   = DataElementOutput.Output;
            TileLanguage        = ExpressionInfo.Parse("");
            MaximumTotalPointCount = 1000000;
            MaximumSpatialElementCount = 20000;
            ShadowIntensity     = ExpressionInfo.Parse(25.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            TextAntiAliasingQuality = PageReportModel.TextAntiAliasingQuality.High.ToString();
            AntiAliasing        = PageReportModel.AntiAliasing.All.ToString();
        }
      
        public ActionInfo ActionInfo { get; set; }

        public MapViewport MapViewport { get; set; }

        public IList<MapDataRegion> MapDataRegions => _mapDataRegions;

        public IList<MapLayer> MapLayers => _mapLayers;

        public IList<MapLegend> MapLegends => _mapLegends;

        public IList<MapTitle> MapTitles => _mapTitles;

        public MapDistanceScale MapDistanceScale { get; set; }

        public MapColorScale MapColorScale { get; set; }

        public MapBorderSkin MapBorderSkin { get; set; }

        [DefaultValue(PageReportModel.AntiAliasing.All)]
        [ExpressionBaseType(typeof(AntiAliasing))]
        public ExpressionInfo AntiAliasing { get; set; }

        [DefaultValue(PageReportModel.TextAntiAliasingQuality.High)]
        [ExpressionBaseType(typeof(TextAntiAliasingQuality))]
        public ExpressionInfo TextAntiAliasingQuality { get; set; }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(25d)]
        public ExpressionInfo ShadowIntensity { get; set; }

        public ExpressionInfo PageName { get; set; }

        /// <summary>
        /// Accessible description of the map, read and written by the map serializers.
        /// </summary>
        public ExpressionInfo AccessibleDescription { get; set; } = ExpressionInfo.EmptyString;

        public ExpressionInfo DocumentMapLabel { get; set; }

        public PageBreak PageBreak
        {
            get { return _pageBreak; }
            set { _pageBreak = value; }
        }

        [DefaultValue(20000)]
        public int MaximumSpatialElementCount { get; set; }

        [DefaultValue(1000000)]
        public int MaximumTotalPointCount { get; set; }

        [DefaultValue("")]
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo TileLanguage { get; set; }

        public bool InWizardMode
        {
            get { return _inWizardMode; }
            set { _inWizardMode = value; }
        }

        public CustomPropertyDefinitionCollection CustomProperties => _customProperties;

        /// <summary>
        /// Builds the array in a fixed order: base expressions, TileLanguage, ShadowIntensity,
        /// TextAntiAliasingQuality and AntiAliasing, then page break, border skin, action, sub
        /// items and layers. A final filter drops every null, whether it comes from an unset
        /// property or from a part.
        /// </summary>
        public override ExpressionInfo[] GetExpressions()
        {
            // Scale and viewport may be null and are filtered out below. Titles and legends are
            // cast to MapSubItem so that all sub items share one GetExpressions call.
            var subItems = new MapSubItem[] { MapColorScale, MapDistanceScale, MapViewport }
                .Concat(_mapTitles.Cast<MapSubItem>())
                .Concat(_mapLegends.Cast<MapSubItem>());

            // A null PageBreak, MapBorderSkin or ActionInfo falls back to an empty sequence.
            // Because of the ?. on Style, a border skin whose Style is null also leaves out
            // MapBorderSkinType. A layer is kept unless it is a MapVectorLayer with a non-empty
            // MapDataRegionName. For example, a vector layer naming region "A" adds nothing here,
            // while one with an empty name adds all its expressions.
            return base.GetExpressions()
                .Concat(new[]
                {
                    TileLanguage,
                    ShadowIntensity,
                    TextAntiAliasingQuality,
                    AntiAliasing,
                })
                .Concat(PageBreak.IfNotNull(pageBreak => new[] { pageBreak.Disabled, pageBreak.ResetPageNumber }) ?? Enumerable.Empty<ExpressionInfo>())
                .Concat(GrapeCity.Enterprise.Data.DataEngine.Extensions.FunctionalExtensions.IfNotNull(MapBorderSkin, borderSkin =>
                    borderSkin.Style?.GetExpressions().Append(borderSkin.MapBorderSkinType)) ?? Enumerable.Empty<ExpressionInfo>())
                .Concat(ActionInfo?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
                .Concat(subItems.Where(subItem => subItem != null)
                    .SelectMany(subItem => subItem.GetExpressions(), (subItem, expression) => expression))
                .Concat(_mapLayers.Select(mapLayer => new { mapLayer, mapVectorLayer = mapLayer as MapVectorLayer })
                    .Where(b => b.mapVectorLayer == null || string.IsNullOrEmpty(b.mapVectorLayer.MapDataRegionName))
                    .SelectMany(b => b.mapLayer.GetExpressions(), (b, expression) => expression))
                .Where(x => x != null)
                .ToArray();
        }

        #region IReportComponentContainer Members

        /// <summary>
        /// Each read builds a new empty collection, so items added to it are not kept by the map.
        /// </summary>
        ReportComponentCollection IReportComponentContainer.Components
        {
            get { return new ReportComponentCollection(new IReportComponent[0]); }
        }

        #endregion

        #region IRdlContainer Members

        /// <summary>
        /// Like Components, each read returns a new empty collection.
        /// </summary>
        ReportItemCollection IRdlContainer.ReportItems
        {
            get { return new ReportItemCollection(); }
        }

        /// <summary>
        /// Has nothing to do, because ReportItems is always empty.
        /// </summary>
        void IRdlContainer.SortReportItems()
        {
        }

        #endregion
    }
}
