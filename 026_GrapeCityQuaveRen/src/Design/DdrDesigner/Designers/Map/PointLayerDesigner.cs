/*
 * Designs a point layer of a map. The layer's point rules, point template and spatial data are
 * wrapped in child designers and shown under the Appearance and Spatial categories. The
 * smart-panel wizard attaches its pages to those children. Nested PointDesigner edits a single
 * point: its X and Y setters write a POINT well-known-text string, and it can give the point its
 * own copy of the layer template. PointsCollection builds PointDesigners for the layer's point
 * list and starts new points at POINT(0 0).
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.CommonPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.PointLayerPages;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data;
using GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    using VisibilityPage = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel.LayerPages.VisibilityPage;
    [Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
    internal sealed class PointLayerDesigner : VectorLayerDesigner
    {
        /// <summary>
        /// Backing field for the lazily created spatial data designer; only the SpatialData getter
        /// assigns it.
        /// </summary>
        private SpatialDataDesigner _spatialData;

        public PointLayerDesigner(MapPointLayer layer, PageReportModel.Map map)
            : base(layer, map)
        {
            PointRules = new(layer.MapPointRules);
            this.AddProperty(designer => designer.PointRules, Categories.Appearance);
            PointTemplate = new(layer.MapPointTemplate);
            this.AddProperty(designer => designer.PointTemplate, Categories.Appearance);
            this.AddProperty(designer => designer.SpatialData, Categories.Spatial);
        }

        [Browsable(false)]
        public new MapPointLayer Component => (MapPointLayer)base.Component!;

        /// <summary>
        /// The cast holds because this sealed class's SpatialData only ever creates a
        /// PointLayerSpatialDataDesigner.
        /// </summary>
        public PointLayerSpatialDataDesigner PointSpatialData => (PointLayerSpatialDataDesigner) SpatialData;

        public PointRulesDesigner PointRules { get; private set; }

        public MarkerTemplateDesigner PointTemplate { get; private set; }

        /// <summary>
        /// Created on the first read and reused afterwards, so every caller sees the same spatial
        /// data designer.
        /// </summary>
        public override SpatialDataDesigner SpatialData => _spatialData ??= new PointLayerSpatialDataDesigner(this);

        #region Wizard

        /// <summary>
        /// Builds a nine-step wizard under one group title, with the steps in a fixed order:
        /// general, marker, size, color, visibility, navigation, appearance, font and data output.
        /// Each page is attached to the part of the layer it edits, mostly the point template or
        /// the point rules.
        /// </summary>
        public override IWizardNavigator CreateWizard()
        {
            var group = MapSmartPanel.MapPointLayerPagesTitle;
            var wizard = new WizardGroup(null, null, Site);
            var generalPage = new GeneralPage(Site).Attach(PointTemplate);
            wizard.AddStep(generalPage, group, MapSmartPanel.StepGeneral, MapSmartPanel.General_16);

            // Unlike the other pages, the marker page is given two targets in its constructor: the
            // template's marker designer and the marker rule designer.
            var markerPage = new MarkerRulePage(Site, PointTemplate.Marker, PointRules.MarkerRule);
            wizard.AddStep(markerPage, group, MapSmartPanel.StepMarkerRule, MapSmartPanel.MarkerRule_16);

            // The size page gets labels specific to point layers and is attached to the layer
            // designer itself rather than to PointRules.SizeRule.
            var sizePage = new SizeRulePage(Site, MapSmartPanel.PointLayerSizeRuleUseDefaultLabel, MapSmartPanel.PointLayerSizeRuleUseCustomLabel, MapSmartPanel.PointLayerSizeRuleStartSizeLabel, MapSmartPanel.PointLayerSizeRuleEndSizeLabel).Attach(this);
            wizard.AddStep(sizePage, group, MapSmartPanel.StepSizeRule, MapSmartPanel.SizeRule_16);

            var colorPage = new ColorRulePage(Site).Attach(PointRules.ColorRule);
            wizard.AddStep(colorPage, group, MapSmartPanel.StepColorRule, MapSmartPanel.ColorRule_16);

            var visibilityPage = new VisibilityPage(Site).Attach(this);
            wizard.AddStep(visibilityPage, group, MapSmartPanel.StepVisibility, MapSmartPanel.Visibility_16);

            var navigationPage = new NavigationPage(Site).Attach(PointTemplate.Action);
            wizard.AddStep(navigationPage, group, MapSmartPanel.StepNavigation, MapSmartPanel.Navigation_16);

            var appearancePage = new AppearancePage(Site).Attach(PointTemplate);
            wizard.AddStep(appearancePage, group, MapSmartPanel.StepAppearance, MapSmartPanel.Appearance_16);

            var fontPage = new FontPage(Site).Attach(PointTemplate.Style);
            wizard.AddStep(fontPage, group, MapSmartPanel.StepFont, MapSmartPanel.Font_16);

            var dataOutputPage = new DataOutputPage(Site, DataOutputOptions.HasAuto | DataOutputOptions.HasElementLabel).Attach(PointTemplate);
            wizard.AddStep(dataOutputPage, group, MapSmartPanel.StepDataOutput, MapSmartPanel.General_16);
            return wizard;
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Edits one point of the layer. X and Y come from the parsed shape and are written back as
        /// text. UseCustomPointTemplate switches a per-point template designer on or off.
        /// </summary>
        internal sealed class PointDesigner : SpatialElementDesigner, IItemDesigner<MapPoint>
        {
            private readonly MapPointLayer _layer;

            public PointDesigner(PointLayerDesigner layerDesigner, MapPoint point, MapFieldDefinitionCollection fieldDefinitions)
                : base(layerDesigner, point, fieldDefinitions)
            {
                // Kept so that the layer's template can be cloned when this point switches to a
                // custom template.
                _layer = layerDesigner.Component;
                Component = point;
                this.AddProperty(x => x.Name, new BrowsableAttribute(false));
                this.AddProperty(x => x.X, Categories.Data);
                this.AddProperty(x => x.Y, Categories.Data);
                var customTemplateProperty = this.AddProperty(x => x.UseCustomPointTemplate, Categories.Appearance);
                // Runs when UseCustomPointTemplate changes. Turning it on clones the layer
                // template only if the point has no template yet, so an earlier customization is
                // reused. Turning it off removes the PointTemplate property but leaves the point's
                // template object in the model.
                RegisterDependencyProperty(customTemplateProperty, () =>
                {
                    if (EvaluateToBool(UseCustomPointTemplate))
                    {
                        if (Component.MapPointTemplate == null)
                            Component.MapPointTemplate = (MapMarkerTemplate)_layer.MapPointTemplate.Clone();

                        PointTemplate = new(Component.MapPointTemplate);
                        this.AddProperty(x => x.PointTemplate, Categories.Appearance);
                    }
                    else
                        RemoveProperty(nameof(PointTemplate));
                });
                InvalidateDependencyProperties();
            }

            public MarkerTemplateDesigner PointTemplate { get; private set; }

            [DefaultValue(typeof(ExpressionInfo), "False")]
            [ExpressionBaseType(typeof(bool))]
            public ExpressionInfo UseCustomPointTemplate
            {
                get => Component.UseCustomPointTemplate;
                set => Component.UseCustomPointTemplate = value;
            }

            [DefaultValue(0d)]
            [RefreshProperties(RefreshProperties.All)]
            public double X
            {
                get
                {
                    // A missing shape, or one that is not a GeoPoint, reads as 0.
                    var point = Shape as GeoPoint;
                    return point?.X ?? 0d;
                }
                // Rebuilds the whole point text from the new X and the current Y using the
                // invariant culture; for example X = 12.5 and Y = -3 gives "POINT(12.5 -3)",
                // whereas a culture with comma decimals would produce text that is not valid.
                set => VectorData = string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", value, Y);
            }

            [DefaultValue(0d)]
            [RefreshProperties(RefreshProperties.All)]
            public double Y
            {
                get
                {
                    var point = Shape as GeoPoint;
                    return point?.Y ?? 0d;
                }
                // Mirror of the X setter: it keeps the current X, so editing one coordinate
                // preserves the other.
                set => VectorData = string.Format(CultureInfo.InvariantCulture, "POINT({0} {1})", X, value);
            }

            [Browsable(false)]
            public MapPoint Component { get; private set; }

            [Browsable(false)]
            public string? Name => nameof(MapPoint);
        }

        /// <summary>
        /// Every item designer shares the layer designer and field definitions given to New, which
        /// the private constructor forces callers to use.
        /// </summary>
        internal sealed class PointsCollection : DesignCollection<MapPoint, PointDesigner>
        {
            private PointLayerDesigner _layer;
            private MapFieldDefinitionCollection _fieldDefinitions;

            private PointsCollection() { }

            public static PointsCollection New(PointLayerDesigner layer, MapFieldDefinitionCollection fieldDefinitions)
            {
                var collection = new PointsCollection() { _layer = layer, _fieldDefinitions = fieldDefinitions };
                collection.Initialize(layer.Component.MapPoints);

                return collection;
            }

            /// <summary>
            /// POINT(0 0) is encoded once, in base64 with the designer's byte order, and that one
            /// string is shared by every new point.
            /// </summary>
            private static readonly string Point00 = WkCoder.ToBase64String(WkCoder.FromString("POINT(0 0)"), SpatialElementDesigner.ByteOrder);

            protected override MapPoint CreateItem(Type type)
            {
                // New points start at the origin, whatever type is requested.
                return new() { VectorData = Point00 };
            }

            public override PointDesigner CreateDesigner(MapPoint item) => new(_layer, item, _fieldDefinitions);
        }
        #endregion
    }
}
