/*
 * Builds the design-time editing model for a map point layer. The layer designer exposes point
 * rules, a layer-wide marker template and spatial data. Its nested collection wraps each MapPoint
 * in a per-point designer. Per-point designers edit X and Y by reading the current shape and
 * writing back a new POINT string through VectorData. A point can switch to its own template,
 * cloned from the layer's template on first use. CreateWizard assembles the smart-panel steps in a
 * fixed order, binding each page to the layer's template, its rules or the layer itself.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    using Services.UI.DesignerActionUI;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq.Expressions;
    using GrapeCity.Enterprise.Data.Expressions;
    using PageReportModel;
    using Rdl;
    using Tools;
    using Tools.Code;

    [Editor(typeof(SmartPanelComponentEditor), typeof(ComponentEditor))]
    internal sealed class PointLayerDesigner : VectorLayerDesigner
    {
        /// <summary>
        /// Designer for a single MapPoint. It is created by PointsCollection with the owning layer
        /// designer and the layer's field definitions.
        /// </summary>
        internal sealed class PointDesigner :
            SpatialElementDesigner, IItemDesigner<MapPoint>
        {
            #region Fields

            /// <summary>
            /// The layer component is kept so that a point switching to a custom template can copy
            /// the layer's template.
            /// </summary>
            private readonly MapPointLayer _layer;

            #endregion

            #region Lifecycle

            public PointDesigner(PointLayerDesigner layerDesigner, MapPoint point, MapFieldDefinitionCollection fieldDefinitions)
                : base(layerDesigner, point, fieldDefinitions)
            {
                _layer = layerDesigner.Component;
                Component = point;
                // Name is hidden from the grid because it is a fixed label. X and Y are grouped
                // under Data.
                this.AddProperty(x => x.Name, new BrowsableAttribute(false));
                this.AddProperty(x => x.X, Categories.Data);
                this.AddProperty(x => x.Y, Categories.Data);
                var p = this.AddProperty(x => x.UseCustomPointTemplate, Categories.Appearance);
                // The callback evaluates the UseCustomPointTemplate expression to a bool. When it
                // is true, the callback shows a PointTemplate property bound to the point's own
                // template. When it is false, the callback removes that property.
                RegisterDependencyProperty(p, () =>
                {
                    bool useCustomTemplate = EvaluateToBool(UseCustomPointTemplate);
                    // The clone is made only when the point has no template yet. Turning the flag
                    // off does not clear MapPointTemplate, so turning it back on reuses the
                    // earlier custom edits instead of recopying the layer template.
                    if (useCustomTemplate && Component.MapPointTemplate == null)
                        Component.MapPointTemplate = (MapMarkerTemplate)_layer.MapPointTemplate.Clone();

                    if (useCustomTemplate)
                    {
                        // A fresh MarkerTemplateDesigner is built each time the flag evaluates to
                        // true.
                        PointTemplate = new MarkerTemplateDesigner(Component.MapPointTemplate);
                        this.AddProperty(x => x.PointTemplate, Categories.Appearance);
                    }
                    else
                        RemoveProperty("PointTemplate");
                });
                InvalidateDependencyProperties();
            }

            #endregion

            #region Public Properties

            public MarkerTemplateDesigner PointTemplate { get; private set; }

            /// <summary>
            /// A boolean expression whose default is the "False" expression, so points use the
            /// layer template unless this is set.
            /// </summary>
            [ExpressionBaseType(typeof(bool))]
            [DefaultValue(typeof(ExpressionInfo), "False")]
            public ExpressionInfo UseCustomPointTemplate
            {
                get { return Component.UseCustomPointTemplate; }
                set { Component.UseCustomPointTemplate = value; }
            }

            /// <summary>
            /// RefreshProperties.All lets the grid re-read Y as well, since setting X rewrites the
            /// whole point.
            /// </summary>
            [DefaultValue(0d)]
            [RefreshProperties(RefreshProperties.All)]
            public double X
            {
                get
                {
                    // Any shape that is not a GeoPoint reads as 0.
                    if (Shape is Extensibility.Rendering.Components.Map.GeoData.GeoPoint point)
                        return point.X;
                    return 0;
                }
                set
                {
                    // Setting X keeps the current Y. For example, X = 1.5 with Y = 2 gives
                    // "POINT(1.5 2)". Invariant culture keeps '.' as the decimal separator, so a
                    // comma-decimal locale cannot turn this into "1,5".
                    VectorData = string.Format(
                            CultureInfo.InvariantCulture, "POINT({0} {1})", value, Y);
                }
            }

            [DefaultValue(0d)]
            [RefreshProperties(RefreshProperties.All)]
            public double Y
            {
                get
                {
                    if (Shape is Extensibility.Rendering.Components.Map.GeoData.GeoPoint point)
                        return point.Y;
                    return 0;
                }
                set
                {
                    // Mirror of the X setter: the current X is kept and only Y changes.
                    VectorData = string.Format(
                            CultureInfo.InvariantCulture, "POINT({0} {1})", X, value);
                }
            }

            [Browsable(false)]
            public MapPoint Component { get; private set; }

            [Browsable(false)]
            public string Name => "MapPoint";

            #endregion
        }

        internal sealed class PointsCollection
            : DesignCollection<MapPoint, PointDesigner>
        {
            #region Fields

            private PointLayerDesigner _layer;
            /// <summary>
            /// Encoding of the origin point in PointDesigner.ByteOrder. It is computed once and
            /// shared by every point that CreateItem creates.
            /// </summary>
            private static readonly string Point00 = GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown.WkCoder.ToBase64String(
                GrapeCity.QuaveRen.Rendering.Components.Map.Data.WellKnown.WkCoder.FromString("POINT(0 0)"),
                PointDesigner.ByteOrder
            );
            private MapFieldDefinitionCollection _fieldDefinitions;

            #endregion

            #region Lifecycle

            /// <summary>
            /// Private, so instances come only from New, which fills the fields before
            /// initialization.
            /// </summary>
            private PointsCollection() { }

            public static PointsCollection New(PointLayerDesigner layer, MapFieldDefinitionCollection fieldDefinitions)
            {
                // _layer and _fieldDefinitions are assigned before Initialize runs, so any
                // designer that CreateDesigner builds during initialization sees them set.
                var result = new PointsCollection
                {
                    _layer = layer,
                    _fieldDefinitions = fieldDefinitions
                };
                // The collection is backed by the layer component's MapPoints list.
                result.Initialize(layer.Component.MapPoints);
                return result;
            }

            #endregion

            /// <summary>
            /// The requested type is ignored. Every new point is a plain MapPoint placed at the
            /// origin.
            /// </summary>
            protected override MapPoint CreateItem(Type type)
            {
                var result = new MapPoint();
                result.VectorData = Point00;
                return result;
            }

            public override PointDesigner CreateDesigner(MapPoint item)
            {
                // Every point designer shares the same layer designer and field definitions.
                return new PointDesigner(_layer, item, _fieldDefinitions);
            }
        }

        #region Fields

        /// <summary>
        /// Backing field for the lazily created SpatialData designer.
        /// </summary>
        private SpatialDataDesigner _spatialData;

        #endregion

        #region Lifecycle

        public PointLayerDesigner(MapPointLayer layer, Map map)
            : base(layer, map)
        {
            // Rule and template designers wrap the layer component's own MapPointRules and
            // MapPointTemplate objects. Edits made through these designers reach the layer.
            PointRules = new PointRulesDesigner(layer.MapPointRules);
            this.AddProperty(x => x.PointRules, Categories.Appearance);
            PointTemplate = new MarkerTemplateDesigner(layer.MapPointTemplate);
            this.AddProperty(t => t.PointTemplate, Categories.Appearance);
            this.AddProperty(x => x.SpatialData,
                Categories.Spatial
            );
        }

        #endregion

        #region Public Properties

        [Browsable(false)]
        public new MapPointLayer Component
        {
            get { return (MapPointLayer)base.Component; }
        }

        /// <summary>
        /// The cast holds because this sealed class's SpatialData override only ever creates a
        /// PointLayerSpatialDataDesigner.
        /// </summary>
        public PointLayerSpatialDataDesigner PointSpatialData
        {
            get { return (PointLayerSpatialDataDesigner)SpatialData; }
        }

        public PointRulesDesigner PointRules { get; private set; }

        public MarkerTemplateDesigner PointTemplate { get; private set; }

        /// <summary>
        /// The designer is created on first access, then reused on every later access.
        /// </summary>
        public override SpatialDataDesigner SpatialData =>
            _spatialData ?? (_spatialData = new PointLayerSpatialDataDesigner(this));

        #endregion

        #region Public Methods

        /// <summary>
        /// The wizard steps are added in the order the pages appear. Several pages bind to the
        /// layer-wide PointTemplate, not to per-point templates.
        /// </summary>
        public override Services.UI.DesignerActionUI.IWizardNavigator CreateWizard()
        {
            string layerTitle = Design.Resources.MapSmartPanel.MapPointLayerPagesTitle;
            // A WizardGroup tied to this designer's Site, to which each page is added as a titled
            // step with an icon.
            var wg = new WizardGroup(null, null, Site);

            // General.
            DesignerActionPage page = new SmartPanel.PointLayerPages.GeneralPage(Site).Attach(PointTemplate);
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepGeneral, Design.Resources.MapSmartPanel.General_16);

            // MarkerRule.
            page = new SmartPanel.LayerPages.MarkerRulePage(Site,
                PointTemplate.Marker, PointRules.MarkerRule
            );
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepMarkerRule, Design.Resources.MapSmartPanel.MarkerRule_16);

            // SizeRule.
            page = new SmartPanel.LayerPages.SizeRulePage(Site,
                Design.Resources.MapSmartPanel.PointLayerSizeRuleUseDefaultLabel,
                Design.Resources.MapSmartPanel.PointLayerSizeRuleUseCustomLabel,
                Design.Resources.MapSmartPanel.PointLayerSizeRuleStartSizeLabel,
                Design.Resources.MapSmartPanel.PointLayerSizeRuleEndSizeLabel
            ).Attach(this);
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepSizeRule, Design.Resources.MapSmartPanel.SizeRule_16);

            // ColorRule.
            page = new SmartPanel.LayerPages.ColorRulePage(Site).Attach(PointRules.ColorRule);
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepColorRule, Design.Resources.MapSmartPanel.ColorRule_16);

            // Visibility.
            page = new SmartPanel.LayerPages.VisibilityPage(Site, this);
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepVisibility, Design.Resources.MapSmartPanel.Visibility_16);

            // Navigation.
            page = new SmartPanel.CommonPages.NavigationPage(Site).Attach(PointTemplate.Action);
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepNavigation, Design.Resources.MapSmartPanel.Navigation_16);

            // Appearance.
            page = new SmartPanel.LayerPages.AppearancePage(Site).Attach(PointTemplate);
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepAppearance, Design.Resources.MapSmartPanel.Appearance_16);

            // Font.
            page = new SmartPanel.CommonPages.FontPage(Site).Attach(PointTemplate.Style);
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepFont, Design.Resources.MapSmartPanel.Font_16);

            // Data Output.
            page = new SmartPanel.CommonPages.DataOutputPage(Site,
                SmartPanel.CommonPages.DataOutputOptions.HasAuto | SmartPanel.CommonPages.DataOutputOptions.HasElementLabel
            ).Attach(PointTemplate);
            // The data output step allows the Auto and element-label options and reuses the
            // General icon.
            wg.AddStep(page, layerTitle, Design.Resources.MapSmartPanel.StepDataOutput, Design.Resources.MapSmartPanel.General_16);

            // The group is returned as the navigator, and the caller drives the steps.
            return wg;
        }

        #endregion
    }
}
