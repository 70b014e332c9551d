/*
 * Provides the design-time behaviour of a chart report item: it wraps the chart model in lazily
 * built design collections (chart data, series groupings, category groupings, 3D properties),
 * exposes smart-panel pages and designer verbs, and routes menu commands through a nested action
 * list. Commands and field drops reach the add, insert and delete helpers, which wrap their model
 * edits in a StartTransaction/EndTransaction pair closed in a finally block. Change notifications
 * pass through OnComponentChanged, which keeps series types in step with the chart type, drops the
 * cached chart data wrappers and resets or invalidates the lazily built preview. A caller picks a
 * smart-panel page by setting SmartPanelTarget before the action UI service is shown, and that
 * service then asks CreateWizard for the matching navigator. Initialize must run before most
 * members, because it creates the chartUI object they use.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

using ChartType = GrapeCity.QuaveRen.PageReportModel.ChartType;
using ChartSubtype = GrapeCity.QuaveRen.PageReportModel.ChartSubtype;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    using System.ComponentModel;
    using VisualStudio;
    using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;

    /// <summary>
    /// Designer for a Chart report item that also acts as a wizard provider, so the smart panel it
    /// opens is built by CreateWizard from the current SmartPanelTarget.
    /// </summary>
    [global::System.ComponentModel.ToolboxItem(false)]
    public sealed class ChartDesigner : ReportItemDesigner, IWizardProvider
    {
        /// <summary>
        /// Scope object that counts nested property initializations: the constructor raises
        /// initializingPropertiesLevel and Dispose lowers it. With two nested scopes the level is
        /// 2, and IsInitializingProperties stays true until both are disposed. The lazy shadow
        /// getters create one inside a using block, so reads made while a design wrapper is being
        /// built return null instead of starting a second build.
        /// </summary>
        private sealed class InitializingPropertiesTransaction : IDisposable
        {
            private readonly ChartDesigner chartDesigner;

            public InitializingPropertiesTransaction(ChartDesigner chartDesigner)
            {
                this.chartDesigner = chartDesigner;
                // A null designer turns the scope into a no-op in both the constructor and
                // Dispose.
                if (this.chartDesigner != null)
                    chartDesigner.initializingPropertiesLevel++;
            }

            /// <summary>
            /// Explicit interface implementation, so the scope is ended through a using block or a
            /// cast to IDisposable rather than by a public Dispose method.
            /// </summary>
            void IDisposable.Dispose()
            {
                if (chartDesigner != null)
                    chartDesigner.initializingPropertiesLevel--;
            }
        }

        #region Private fields

        /// <summary>
        /// Lazily created preview of the chart. It is set to null to force a rebuild on the next
        /// DesignTimeChart read, and is otherwise reset or invalidated in place.
        /// </summary>
        private DesignTimeChart _designTimeChart;
        /// <summary>
        /// True only while SetChartType assigns Type, so the change notification for Type does not
        /// start a series type sync before Subtype has also been updated.
        /// </summary>
        private bool _suppressSync;

        /// <summary>
        /// Cached design wrapper over the chart series. DestroyChartData destroys its components
        /// and clears it, and the ChartData getter rebuilds it on the next read.
        /// </summary>
        private DesignChartData chartData;
        /// <summary>
        /// Cached design wrapper over the series groupings, created on first read of
        /// SeriesGroupings.
        /// </summary>
        private DesignSeriesGroupings seriesGroupings;
        /// <summary>
        /// Cached design wrapper over the category groupings, created on first read of
        /// CategoryGroupings.
        /// </summary>
        private DesignCategoryGroupings categoryGroupings;
        /// <summary>
        /// Cached design wrapper over the chart's 3D settings, created on first read of
        /// ThreeDProperties.
        /// </summary>
        private DesignThreeDProperties designThreeDProperties;
        /// <summary>
        /// Nesting depth of open InitializingPropertiesTransaction scopes; zero means no
        /// initialization is in progress.
        /// </summary>
        private int initializingPropertiesLevel;
        /// <summary>
        /// Surface-side helper that owns glyphs, adorners, the active part and the selected item.
        /// It is created in Initialize, and many members below dereference it without a null check.
        /// </summary>
        private ChartUI chartUI;
        /// <summary>
        /// Counter for the default labels of static series added without data. It starts at 1 in
        /// the constructor and increases by one per AddStaticSeries(int) call. It is never
        /// decreased, so after a deletion the freed number is not reused.
        /// </summary>
        private int nextDataLabel;

        /// <summary>
        /// Grouping name pattern of chart name plus sequence number; a chart named Chart1 with
        /// number 2 gives Chart1_CategoryGroup2.
        /// </summary>
        private const string CategoryNameFormat = "{0}_CategoryGroup{1}";
        private const string SeriesNameFormat = "{0}_SeriesGroup{1}";

        /// <summary>
        /// Builds the preview on first access from the chart, the component's site and the
        /// expression evaluator service. The service lookup uses an as-cast, so the preview can
        /// receive null when the site does not offer that service.
        /// </summary>
        internal DesignTimeChart DesignTimeChart
        {
            get
            {
                if (_designTimeChart == null)
                {
                    var expressionEvaluatorService =
                        Component.Site.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService;

                    _designTimeChart = new DesignTimeChart(ReportItem, Component.Site, expressionEvaluatorService);
                }
                return _designTimeChart;
            }
        }

        /// <summary>
        /// Smart-panel pages a caller can request. CreateWizard maps each page to a panel builder,
        /// and several pages share one builder.
        /// </summary>
        internal enum SmartPanelPage
        {
            HomePage,
            SeriesGrouping,
            CategoryGrouping,
            DataValues,
            Filters,
            CustomPaletteColors,
            AxisXLine,
            AxisXLabel,
            AxisXTitle,
            AxisYLine,
            AxisYLabel,
            AxisYTitle,
            PlotArea,
            Title,
            Legend,
            Data,
            Appearance,
            ReferenceLine
        }

        /// <summary>
        /// Page the next CreateWizard call opens. Nothing here resets it after use, so it keeps the
        /// last value set by a verb, a command or OpenSmartPanel.
        /// </summary>
        private SmartPanelPage _smartPanelTarget;

        /// <summary>
        /// Plain read/write access to the requested smart-panel page; verbs and commands set it
        /// just before showing the action UI.
        /// </summary>
        internal SmartPanelPage SmartPanelTarget
        {
            get
            {
                return _smartPanelTarget;
            }
            set
            {
                _smartPanelTarget = value;
            }
        }

        /// <summary>
        /// Set by Dispose so a second Dispose call returns at once.
        /// </summary>
        bool isDisposed;

        #endregion

        /// <summary>
        /// Chooses the smart panel for the current target. Plot area, title and appearance share
        /// the appearance panel; the three X-axis pages share one panel; the three Y-axis pages and
        /// ReferenceLine share another. HomePage, and any value without a case, falls to the main
        /// panel. For example, a target of AxisYTitle and a target of ReferenceLine both build the
        /// Y-axis panel.
        /// </summary>
        public IWizardNavigator CreateWizard()
        {
            switch (_smartPanelTarget)
            {
                case SmartPanelPage.Legend:
                    return ChartSmartPanelBuilder.BuildLegendChildSmartPanel(this);
                case SmartPanelPage.Data:
                    return ChartSmartPanelBuilder.BuildDataChildSmartPanel(this);
                case SmartPanelPage.PlotArea:
                case SmartPanelPage.Title:
                case SmartPanelPage.Appearance:
                    return ChartSmartPanelBuilder.BuildAppearanceChildSmartPanel(this);
                case SmartPanelPage.SeriesGrouping:
                    return ChartSmartPanelBuilder.BuildSeriesGroupingSmartPanel(this);
                case SmartPanelPage.CategoryGrouping:
                    return ChartSmartPanelBuilder.BuildCategoryGroupingSmartPanel(this);
                case SmartPanelPage.DataValues:
                    return ChartSmartPanelBuilder.BuildDataValuesSmartPanel(this);
                case SmartPanelPage.Filters:
                    return ChartSmartPanelBuilder.BuildFiltersSmartPanel(this);
                case SmartPanelPage.CustomPaletteColors:
                    return ChartSmartPanelBuilder.BuildCustomPaletteColorsPanel(this);
                case SmartPanelPage.AxisXLine:
                case SmartPanelPage.AxisXLabel:
                case SmartPanelPage.AxisXTitle:
                    return ChartSmartPanelBuilder.BuildXAxisChildSmartPanel(this);
                case SmartPanelPage.AxisYLine:
                case SmartPanelPage.AxisYLabel:
                case SmartPanelPage.AxisYTitle:
                case SmartPanelPage.ReferenceLine:
                    return ChartSmartPanelBuilder.BuildYAxisChildSmartPanel(this);
                default:
                    return ChartSmartPanelBuilder.BuildMainSmartPanel(this);
            }
        }

        public override void CopyReportItemProperties(GrapeCity.QuaveRen.PageReportModel.ReportItem fromItem)
        {
            var fromChart = fromItem as Chart;
            if (ReportItem != null && fromChart != null)
            {
            }
        }

        /// <summary>
        /// Hides the base ReportItem and returns it cast to Chart, or null when the underlying item
        /// is not a chart.
        /// </summary>
        internal Chart ReportItem
        {
            get
            {
                return base.ReportItem as Chart;
            }
        }

        #region Public overrides

        /// <summary>
        /// Returns the glyph created by chartUI. Before Initialize has created chartUI it logs a
        /// trace error and returns null instead of throwing.
        /// </summary>
        public override Glyph ControlGlyph
        {
            get
            {
                if (chartUI == null)
                {
                    Trace.TraceError("Attempt to get ControlGlyph before chartUI has been initialized");
                    return null;
                }
                return chartUI.ControlGlyph;
            }
        }

        #endregion
        /// <summary>
        /// Fixed list of style properties offered for a chart, shared by all instances and returned
        /// by StyleProperties.
        /// </summary>
        static readonly Styles[] StylesArray = { Styles.BackgroundImage,

            Styles.BorderColor,
            Styles.BorderStyle,
            Styles.BorderWidth,

            Styles.BackgroundColor,
            Styles.BackgroundGradientType,
            Styles.BackgroundGradientEndColor,

            Styles.Color,
            Styles.Font,
            Styles.Format,

            Styles.Padding,

            Styles.TextAlign,
            Styles.TextDecoration,
            Styles.VerticalAlign,

            Styles.Direction,
            Styles.WritingMode,
            Styles.Language,
            Styles.UnicodeBiDi,

            Styles.Calendar,
            Styles.NumeralLanguage,
            Styles.NumeralVariant
            };
        /// <summary>
        /// Reacts to component changes. Changes to this chart or its style designer may rebuild
        /// part glyphs, sync series types, drop the chart data wrappers and update the preview.
        /// After that, changes to the chart itself are forwarded to chartUI, glyph bounds are
        /// marked for recalculation, the base handler runs, and visible data adorners are
        /// repainted.
        /// </summary>
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e != null)
            {
                // Changes to other components skip the chart-specific handling but still reach the
                // glyph and adorner updates below.
                if (e.Component == Component || IsComponentStyleDesigner(e.Component))
                {
                    // A rename or a change to the value axes alters the selectable parts, so their
                    // glyphs are rebuilt.
                    if (e.Member != null && (e.Member.Name == "ComponentName" || e.Member.Name == "ChartValueAxes"))
                    {
                        chartUI.CreateSelectablePartsGlyphs();
                    }
                    // Without a preview there is nothing to reset, and the type sync and chart
                    // data cleanup are skipped as well.
                    if (_designTimeChart != null)
                    {
                        // A change of Type or Subtype may leave series with the previous type, so
                        // they are brought in line here.
                        if (e.Member != null && (e.Member.Name == "Type" || e.Member.Name == "Subtype"))
                        {
                            // Skipped while undo runs, so restoring a type does not start a new
                            // transaction of series edits. Also skipped while SetChartType assigns
                            // Type, so the sync runs once, after Subtype, with both new values.
                            if (!UndoService.UndoInProgress && !_suppressSync)
                            {
                                SyncChartAndSeriesType();
                            }
                        }
                        // A null member means the whole component may have changed. The chart data
                        // wrappers are destroyed and are rebuilt on the next ChartData read.
                        if (e.Member == null || e.Member.Name == "ChartData")
                        {
                            DestroyChartData();
                        }
                        // If the preview was built for a different chart object it is dropped; a
                        // size change only invalidates it; a location change leaves it untouched;
                        // any other change, including an unnamed one, resets it.
                        if (_designTimeChart.ChartDefinition != ReportItem)
                            _designTimeChart = null;
                        else if (e.Member != null && e.Member.Name == "ComponentSize")
                            _designTimeChart.Invalidate();
                        else if (e.Member == null || e.Member.Name != "ComponentLocation")
                            _designTimeChart.Reset();
                    }
                }
            }
            // Only changes to the chart itself, not to its style designer, are forwarded to
            // chartUI.
            if (Component == e.Component)
                chartUI.OnComponentChanged(sender, e);
            // Any change may move parts, so glyph bounds are recomputed on the next layout.
            chartUI.UpdateGlypsBounds = true;
            base.OnComponentChanged(sender, e);
            // Runs after the base handler, so the adornments are repainted against the updated
            // state.
            if (chartUI.DataAdornersVisible)
                chartUI.InvalidateChart(ChartUI.ChartParts.AllAdornments);
        }

        /// <summary>
        /// Copies the chart's Type and Subtype onto every series that differs from them. For
        /// example, after the chart becomes Pie/Plain, series of Column/Plain and Line/Smooth both
        /// become Pie/Plain. If the new type is not mixable, each changed series is also bound to
        /// the first value axis name, or null when the chart has no value axes.
        /// </summary>
        private void SyncChartAndSeriesType()
        {
            // Compare ReportItem.ChartData.Type and Subtype to ReportItem.Type and Subtype.
            // Sync if there is a discrepancy.
            var chart = _designTimeChart.ChartDefinition;
            // ToArray takes a snapshot before the loop changes Type and Subtype, which the filter
            // reads, so the enumeration does not depend on values being edited.
            var conflictingSeries =
                chart.ChartData.Where(s => s.Type != chart.Type || s.Subtype != chart.Subtype).ToArray();
            // When no series differ, no transaction is started, so no empty undo unit is recorded.
            if (!conflictingSeries.Any())
                return;
            // All series edits share one transaction, so a single undo restores every series at
            // once.
            StartTransaction(TransactionOption.CompleteSerialization);
            try
            {
                foreach (var chartSeries in conflictingSeries)
                {
                    chartSeries.Type = chart.Type;
                    chartSeries.Subtype = chart.Subtype;

                    // Series of a mixable type keep their own value axis; only non-mixable types
                    // are forced onto the first axis.
                    if (!chartSeries.Type.IsMixable())
                    chartSeries.ValueAxisName = chart.ChartValueAxes
                        .Select(axis => axis.Axis.Name).FirstOrDefault();
                }
            }
            finally
            {
                // Runs in finally, so the transaction is closed even if a series update throws.
                EndTransaction();
            }
        }
        /// <summary>
        /// A zoom change moves glyphs on screen, so their bounds are marked for recalculation
        /// before the base handler runs.
        /// </summary>
        protected override void OnScaleChanged(object sender, EventArgs e)
        {
            chartUI.UpdateGlypsBounds = true;
            base.OnScaleChanged(sender, e);
        }
        /// <summary>
        /// The preview depends on the item size, so it is invalidated rather than reset; if no
        /// preview has been built yet there is nothing to do.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (_designTimeChart != null)
            {
                _designTimeChart.Invalidate();
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Fills a new chart with defaults: a centered title, a visible legend laid out in a column
        /// at the right center, visible X and Y axes with placeholder captions, a transparent plot
        /// area, 3D turned off with orthographic projection, rotation 20, inclination 20 and real
        /// shading, and no series. It then shows the chart type selector and rebuilds part glyphs,
        /// so Initialize must already have created chartUI.
        /// </summary>
        public override void InitializeComponentDefaults()
        {
            base.InitializeComponentDefaults();
            ReportItem.Title = new Title();
            ReportItem.Title.Style.TextAlign = ExpressionInfo.FromString("Center");
            ReportItem.Title.Caption = ExpressionInfo.FromString("Chart title");
            ReportItem.Legend = new Legend();
            ReportItem.Legend.Visible = true;
            ReportItem.Legend.UseSmartSettings = true;
            ReportItem.Legend.Layout = LegendLayout.Column;
            ReportItem.Legend.Position = LegendPosition.RightCenter;
            ReportItem.CategoryAxis = new ValueCategoryAxis();
            ReportItem.CategoryAxis.Axis.Title.Caption = ExpressionInfo.FromString("Axis X");
            ReportItem.CategoryAxis.Axis.Visible = true;
            ReportItem.ValueAxis = new ValueCategoryAxis();
            ReportItem.ValueAxis.Axis.Title.Caption = ExpressionInfo.FromString("Axis Y");
            ReportItem.ValueAxis.Axis.Visible = true;
            ReportItem.PlotArea = new PlotArea();
            ReportItem.PlotArea.Style.BackgroundColor = ExpressionInfo.FromString("Transparent");
            // The 3D settings are written on the existing ThreeDProperties object, not on a new
            // instance as for title, legend, axes and plot area.
            ReportItem.ThreeDProperties.Enabled = false;
            ReportItem.ThreeDProperties.ProjectionMode = ThreeDPropertiesProjectionMode.Orthographic;
            ReportItem.ThreeDProperties.Rotation = 20;
            ReportItem.ThreeDProperties.Inclination = 20;
            ReportItem.ThreeDProperties.Shading = ThreeDPropertiesShading.Real;
            // The series list is cleared so the new chart starts with no data.
            ReportItem.ChartData.Clear();
            // Goes through the private shadow property, which writes to the chart. SetChartType
            // turns it off again once the user picks a type.
            DisplayTypeSelector = true;
            chartUI.ShowChartTypeSelector = true;
            // Part glyphs are rebuilt after title, legend, axes and plot area exist, so they cover
            // the new parts.
            chartUI.CreateSelectablePartsGlyphs();
        }

        /// <summary>
        /// Verbs offered while a chart part is selected; Verbs returns these when IsPartSelected is
        /// true.
        /// </summary>
        private readonly DesignerVerbCollection _chartPartVerbs = new DesignerVerbCollection();
        /// <summary>
        /// Verbs offered when no part is selected, one per smart-panel area.
        /// </summary>
        private readonly DesignerVerbCollection _chartVerbs = new DesignerVerbCollection();

        /// <summary>
        /// Shadow proxies are registered here, before Initialize, so they exist when the action
        /// list and smart panel first read ShadowProperties.
        /// </summary>
        public ChartDesigner()
        {
            nextDataLabel = 1;
            AddShadowProxies();
        }

        /// <summary>
        /// Order matters: the base call must come first so that Component and ReportItem resolve;
        /// then the dataset parameters designer hands over its properties, the action list is
        /// added, chartUI is created with the designer host, any preview is dropped so it is
        /// rebuilt for this component, and the verbs are created.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            AccessibleName = component.Site.Name;

            // Helper designer over the same chart; GrabProperties takes its dataset parameter
            // properties into this designer.
            var ownerComponentDesigner = new DatasetParametersDesigner<Chart>(ReportItem);
            GrabProperties(ownerComponentDesigner);
            // The action list reads ReportItem in its constructor and throws if it is not a Chart,
            // so it is added after base.Initialize.
            ActionLists.Add(new ChartActionList(this));

            var host = GetService(typeof(IDesignerHost)) as IDesignerHost;
            // chartUI is created here; ControlGlyph, OnComponentChanged,
            // InitializeComponentDefaults and the command status methods depend on it.
            chartUI = new ChartUI(this, host);
            _designTimeChart = null;

            CreateVerbs();
        }

        /// <summary>
        /// Builds the verbs once. Every area verb sets SmartPanelTarget before calling
        /// OpenSmartPanel. The general edit verb leaves the target alone, because OpenSmartPanel
        /// derives it from the active part whenever a part is selected.
        /// </summary>
        private void CreateVerbs()
        {
            var editChartVerb =
              new DesignerVerb(CommonResources.OpenSmartPanelLinkText,
                               (s, ea) => OpenSmartPanel());
            var editAppearanceVerb =
               new DesignerVerb(CommonResources.ChartAppearanceLinkText,
                                (s, ea) => { SmartPanelTarget = SmartPanelPage.Appearance; OpenSmartPanel(); });
            var editDataVerb =
              new DesignerVerb(CommonResources.ChartDataLinkText,
                               (s, ea) => { SmartPanelTarget = SmartPanelPage.Data; OpenSmartPanel(); });
            var editLegendVerb =
              new DesignerVerb(CommonResources.ChartLegendLinkText,
                               (s, ea) => { SmartPanelTarget = SmartPanelPage.Legend; OpenSmartPanel(); });
            var editAxisXVerb =
              new DesignerVerb(CommonResources.ChartXAxisLinkText,
                               (s, ea) => { SmartPanelTarget = SmartPanelPage.AxisXLabel; OpenSmartPanel(); });
            var editAxisYVerb =
              new DesignerVerb(CommonResources.ChartYAxisLinkText,
                               (s, ea) => { SmartPanelTarget = SmartPanelPage.AxisYLabel; OpenSmartPanel(); });

            // With a part selected, only the general edit verb is shown; its page then comes from
            // the part.
            _chartPartVerbs.AddRange(new[]
            {
                editChartVerb,
            });

            // The area verbs are shown when the whole chart is selected; the X and Y axis verbs
            // open the label page of their axis.
            _chartVerbs.AddRange(new[]
            {
                editAppearanceVerb,
                editDataVerb,
                editLegendVerb,
                editAxisXVerb,
                editAxisYVerb
            });
        }

        /// <summary>
        /// True when the active part maps to a page other than HomePage. A selected legend maps to
        /// Legend and gives true; a part without a mapping gives HomePage and false.
        /// </summary>
        internal bool IsPartSelected { get { return ChartActionList.GetSmartPanelFromPartType(chartUI.ActivePartType) != SmartPanelPage.HomePage; } }

        /// <summary>
        /// Releases chartUI, destroys the chart data components and resets the preview when
        /// disposing is true. isDisposed is set whichever way Dispose was called, and base.Dispose
        /// runs in finally so the base cleanup happens even if this cleanup throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Makes Dispose idempotent; a second call neither repeats the cleanup nor calls the
            // base again.
            if (isDisposed)
                return;

            try
            {
                if (disposing)
                {
                    if (chartUI != null)
                    {
                        chartUI.Dispose();
                    }
                    DestroyChartData();
                    if (_designTimeChart != null)
                        _designTimeChart.Reset();
                }
                isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #region Shadowed properties

        /// <summary>
        /// Returns the shared static list, so callers see the same array instance.
        /// </summary>
        public override Styles[] StyleProperties
        {
            get
            {
                return StylesArray;
            }
        }

        /// <summary>
        /// Hidden shadow property that reads and writes the chart's type-selector visibility.
        /// SetChartType sets it by name through ShadowProperties, so renaming it must keep the
        /// "DisplayTypeSelector" key in step.
        /// </summary>
        [Browsable(false)]
        [ShadowProperty("DisplayTypeSelector", "DisplayTypeSelector")]
        private bool DisplayTypeSelector
        {
            get { return ReportItem.DisplayTypeSelector(); }
            set { ReportItem.SetTypeSelectorVisibility(value); }
        }

        /// <summary>
        /// Lazily creates the design wrapper over the chart series and caches it until
        /// DestroyChartData clears it. While an initialization scope is open it returns null, so
        /// code run during a wrapper's construction that reads this property gets null instead of a
        /// second build; callers must handle that null.
        /// </summary>
        [Category("Data")]
        [Browsable(false)]
        [ShadowProperty(ResourceKey.PropertyChartData,
                        ResourceKey.PropertyChartDataDescription)]
        private DesignChartData ChartData
        {
            get
            {
                // Returns null during initialization even if a cached wrapper exists.
                if (IsInitializingProperties)
                    return null;

                if (chartData == null)
                {
                    // The scope stays open only while the constructor runs and is closed by the
                    // using block even if construction throws.
                    using (BeginInitializingProperties())
                    {
                        chartData = new DesignChartData(this);
                    }
                }
                return chartData;
            }
        }

        /// <summary>
        /// Same lazy, reentrancy-guarded pattern as ChartData, for the series groupings. Index
        /// positions in this collection include the grouping that holds static series.
        /// </summary>
        [Browsable(false)]
        [ShadowProperty(ResourceKey.PropertySeriesGroupings,
                        ResourceKey.PropertySeriesGroupingsDescription)]
        [Category("Data")]
        private DesignSeriesGroupings SeriesGroupings
        {
            get
            {
                if (IsInitializingProperties)
                    return null;

                if (seriesGroupings == null)
                {
                    using (BeginInitializingProperties())
                    {
                        seriesGroupings = new DesignSeriesGroupings(this);
                    }
                }
                return seriesGroupings;
            }
        }

        /// <summary>
        /// Same lazy, reentrancy-guarded pattern for the category groupings; the add, delete and
        /// lookup helpers index into this wrapper.
        /// </summary>
        [Category("Data")]
        [ShadowProperty(ResourceKey.PropertyCategoryGroupings,
                        ResourceKey.PropertyCategoryGroupingsDescription)]
        [Browsable(false)]
        private DesignCategoryGroupings CategoryGroupings
        {
            get
            {
                if (IsInitializingProperties)
                    return null;

                if (categoryGroupings == null)
                {
                    using (BeginInitializingProperties())
                    {
                        categoryGroupings = new DesignCategoryGroupings(this);
                    }
                }
                return categoryGroupings;
            }
        }

        /// <summary>
        /// Same lazy pattern for the 3D settings, except that the wrapper is built from the chart
        /// itself rather than from the designer.
        /// </summary>
        [Browsable(false)]
        [ShadowProperty(ResourceKey.PropertyThreeDProperties,
                        ResourceKey.PropertyThreeDPropertiesDescription)]
        [Category("Appearance")]
        internal DesignThreeDProperties ThreeDProperties
        {
            get
            {
                if (IsInitializingProperties)
                    return null;

                if (designThreeDProperties == null)
                {
                    using (BeginInitializingProperties())
                    {
                        designThreeDProperties = new DesignThreeDProperties(ReportItem);
                    }
                }
                return designThreeDProperties;
            }
        }

        /// <summary>
        /// String passthrough to the chart's palette; the attributes only supply the converter and
        /// the editor used in the property grid.
        /// </summary>
        [Category("Appearance")]
        [TypeConverter(typeof(ChartPaletteTypeConverter))]
        [Editor(typeof(ChartPaletteUiTypeEditor), typeof(UITypeEditor))]
        [ShadowProperty(ResourceKey.PropertyChartPalette,
                        ResourceKey.PropertyChartPaletteDescription)]
        [GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ForceConvert(true)]
        internal string Palette
        {
            get { return ReportItem.ChartPalette; }
            set { ReportItem.ChartPalette = value; }
        }

        /// <summary>
        /// Registers the chart properties that the designer shadows. A throwaway Chart serves as
        /// the template passed to each AddProperty call, together with the attributes that set
        /// category, visibility, description and display name. Entries marked not browsable stay
        /// out of the property grid but remain in ShadowProperties for the smart panel and the
        /// action list.
        /// </summary>
        private void AddShadowProxies()
        {
            // The template chart is separate from the edited report item, which does not yet exist
            // when the constructor runs.
            var copy = new Chart();

            // Starts the designer's own filter list from the template's filters; it is a new list
            // owned by the designer, not the template's collection.
            Filters = copy.Filters.ToList();
            this.AddProperty<Chart, Title>(copy, x => x.Title, new Attribute[] {
                Categories.Appearance ,
                BrowsableAttribute.No,
				new DescriptionAttribute(GetString(ResourceKey.PropertyChartTitleDescription)), new DisplayNameAttribute(GetString(ResourceKey.PropertyChartTitle)),
            });
            this.AddProperty<Chart, ValueCategoryAxis>(copy, x => x.CategoryAxis, new Attribute[] {
                Categories.Appearance ,
                BrowsableAttribute.No,
				new DescriptionAttribute(CommonResources.PropertyXAxisDescription), new DisplayNameAttribute(CommonResources.PropertyXAxis),
            });
            this.AddProperty<Chart, ValueCategoryAxis>(copy, x => x.ValueAxis, new Attribute[] {
                Categories.Appearance ,
                BrowsableAttribute.No,
				new DescriptionAttribute(CommonResources.PropertyYAxisDescription), new DisplayNameAttribute(CommonResources.PropertyYAxis),
            });
            this.AddProperty<Chart, PlotArea>(copy, x => x.PlotArea, new Attribute[] {
                Categories.Appearance ,
                BrowsableAttribute.No,
				new DescriptionAttribute(CommonResources.PropertyPlotAreaDescription), new DisplayNameAttribute(CommonResources.PropertyPlotArea),
            });
            this.AddProperty<Chart, Legend>(copy, x => x.Legend, new Attribute[] {
                Categories.Data,
                BrowsableAttribute.No,
				new DescriptionAttribute(CommonResources.PropertyLegendDescription), new DisplayNameAttribute(CommonResources.PropertyLegend),
            });
            // Type and Subtype are read by name through ShadowProperties in SetChartType and
            // OnComponentChanged, so these entries must keep those names.
            this.AddProperty<Chart, ChartType>(copy, x => x.Type, true, new Attribute[] {
                Categories.Appearance ,
				new DescriptionAttribute(CommonResources.PropertyChartTypeDescription), new DisplayNameAttribute(CommonResources.PropertyChartType),
				new TypeConverterAttribute(typeof(RedorraVioumConverter)),
            });
            this.AddProperty<Chart, ChartSubtype>(copy, x => x.Subtype, true, new Attribute[] {
                Categories.Appearance ,
				new DescriptionAttribute(CommonResources.PropertyChartSubtypeDescription), new DisplayNameAttribute(CommonResources.PropertyChartSubtype),
				new TypeConverterAttribute(typeof(RedorraVioumConverter)),
            });
            this.AddProperty<Chart, CustomPaletteColorsCollection>(copy, x => x.ChartCustomPaletteColors, new Attribute[] {
                Categories.Appearance ,
				new DescriptionAttribute(CommonResources.PropertyChartCustomPaletteColorsDescription), new DisplayNameAttribute(CommonResources.PropertyChartCustomPaletteColors),
            });
            this.AddProperty<Chart, int?>(copy, x => x.PointWidth, new Attribute[] {
                Categories.Appearance ,
				new DescriptionAttribute(CommonResources.PropertyPointWidthDescription), new DisplayNameAttribute(CommonResources.PropertyPointWidth),
            });
            this.AddProperty<Chart, string>(copy, x => x.DataSetName, new Attribute[] {
                Categories.Data ,
				new DescriptionAttribute(CommonResources.PropertyDataSetNameDescription), new DisplayNameAttribute(CommonResources.PropertyDataSetName),
            });
            this.AddProperty<Chart, ExpressionInfo>(copy, x => x.NoRows, new Attribute[] {
                Categories.Data ,
				new DescriptionAttribute(CommonResources.PropertyNoRowsDescription), new DisplayNameAttribute(CommonResources.PropertyNoRows),
            });
            // Filters is registered on the designer itself, so edits made through the filter
            // editor land in the designer's Filters list.
            this.AddProperty(this, x => x.Filters, new Attribute[] {
                Categories.Data,
                new EditorAttribute(typeof(FiltersUiTypeEditor<PageReportModel.ReportItem>), typeof(UITypeEditor)),
				new DescriptionAttribute(CommonResources.PropertyFiltersDescription), new DisplayNameAttribute(CommonResources.PropertyFilters),
            });
            this.AddProperty<Chart, bool>(copy, x => x.PageBreakAtStart, new Attribute[] {
                Categories.Layout ,
				new DescriptionAttribute(CommonResources.PropertyPageBreakAtStartDescription), new DisplayNameAttribute(CommonResources.PropertyPageBreakAtStart),
            });
            this.AddProperty<Chart, bool>(copy, x => x.PageBreakAtEnd, new Attribute[] {
                Categories.Layout ,
				new DescriptionAttribute(CommonResources.PropertyPageBreakAtEndDescription), new DisplayNameAttribute(CommonResources.PropertyPageBreakAtEnd),
            });
            // Hidden entry for the value axes; a change reported under this member name makes
            // OnComponentChanged rebuild part glyphs.
            this.AddProperty<Chart, List<ValueCategoryAxis>>(copy, x => x.ChartValueAxes, new Attribute[] {
                new BrowsableAttribute(false),
            });
        }

        /// <summary>
        /// Designer-owned filter list, set once by AddShadowProxies and shown through the filters
        /// editor.
        /// </summary>
        public List<Filter> Filters { get; private set; }
        #endregion

        #region Helpers

        /// <summary>
        /// A flag showing whether ADR Designer is initializing shadowed properties.
        /// </summary>
        private bool IsInitializingProperties
        {
            get
            {
                // A counter rather than a flag, so nested scopes keep initialization active until
                // the outermost one ends.
                return initializingPropertiesLevel > 0;
            }
        }

        /// <summary>
        /// Begins initialization of shadowed properties of ADR Designer.
        /// Call Dispose() to end the initialization.
        /// </summary>
        private IDisposable BeginInitializingProperties()
        {
            return new InitializingPropertiesTransaction(this);
        }
        #endregion

        /// <summary>
        /// Builds the candidate name for the given number and compares it with each grouping's
        /// dynamic series grouping name, ignoring case. For example, chart1_seriesgroup1 counts as
        /// a match for Chart1_SeriesGroup1.
        /// </summary>
        private bool SeriesGroupingNameExixts(SeriesGroupingCollection seriesGroupingCollection, int number)
        {
            string newGroupName = string.Format(SeriesNameFormat, ReportItem.Name, number);
            foreach (SeriesGrouping seriesGrouping in seriesGroupingCollection)
            {
                // A case-insensitive match counts as taken, so a new name never differs from an
                // existing one only by letter case.
                if (string.Compare(seriesGrouping.DynamicSeries.Grouping.Name, newGroupName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Category counterpart of the series name check, with the same case-insensitive comparison
        /// against each category grouping's name.
        /// </summary>
        private bool CategoryGroupingNameExists(CategoryGroupingCollection categoryGroupingCollection, int number)
        {
            string newGroupName = string.Format(CategoryNameFormat, ReportItem.Name, number);
            foreach (CategoryGrouping categoryGrouping in categoryGroupingCollection)
            {
                string groupName = categoryGrouping.DynamicCategories.Grouping.Name;
                if (string.Compare(newGroupName, groupName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries numbers from 1 upward and returns the first free name, so gaps are filled. If
        /// Chart1_SeriesGroup1 and Chart1_SeriesGroup3 exist, the result is Chart1_SeriesGroup2.
        /// </summary>
        public string GetNewSeriesGroupingName()
        {
            int number = 1;
            while (SeriesGroupingNameExixts(ReportItem.SeriesGroupings, number))
            {
                number++;
            }
            return string.Format(SeriesNameFormat, ReportItem.Name, number);
        }
        /// <summary>
        /// Category version of the same search. With only Chart1_CategoryGroup1 present, the result
        /// is Chart1_CategoryGroup2.
        /// </summary>
        public string GetNewCategoriesGroupingName()
        {
            int number = 1;
            while (CategoryGroupingNameExists(ReportItem.CategoryGroupings, number))
            {
                number++;
            }
            return string.Format(CategoryNameFormat, ReportItem.Name, number);
        }
        /// <summary>
        /// Adds a static series with a generated label and an empty value and no dataset name. The
        /// first call uses Value1 and leaves the counter at 2; the next uses Value2.
        /// </summary>
        private void AddStaticSeries(int index)
        {
            AddStaticSeries(index, ExpressionInfo.FromString(String.Format("Value{0}", nextDataLabel++)), ExpressionInfo.FromString(String.Empty), String.Empty);
        }
        /// <summary>
        /// Adds one static series in a single transaction. It finds the series grouping that holds
        /// static members, or creates a new grouping when there is none, inserts a static member
        /// with the label, and inserts a matching chart series at the same position in ChartData.
        /// The new series takes the chart's current Type and Subtype and the first value axis name,
        /// or null without axes. Static members and chart series stay aligned by position only if
        /// they were aligned before the call.
        /// </summary>
        private void AddStaticSeries(int index, ExpressionInfo label, ExpressionInfo dataValue, string dataSetName)
        {
            StartTransaction(TransactionOption.CompleteSerialization);
            try
            {
                // The dataset name is taken only when the chart has none yet, so a later drop from
                // another dataset does not replace it.
                if (ReportItem.DataSetName.Length == 0 && dataSetName.Length > 0)
                    ReportItem.DataSetName = dataSetName;
                var seriesGroupings = SeriesGroupings;
                DesignSeriesGrouping foundDesignSeriesGrouping = null;
                // The loop has no break, so when several groupings hold static members the last of
                // them is used.
                foreach (DesignSeriesGrouping designSeriesGrouping in seriesGroupings)
                {
                    if (designSeriesGrouping.StaticSeries != null && designSeriesGrouping.StaticSeries.Count > 0)
                    {
                        foundDesignSeriesGrouping = designSeriesGrouping;
                    }
                }

                var newStaticMember = new StaticMember();
                newStaticMember.Label = label;

                // Add returns the new position, and the design wrapper at that position becomes
                // the target for the static member.
                if (foundDesignSeriesGrouping == null)
                {
                    var newSeriesGrouping = new SeriesGrouping();
                    var newIndex = seriesGroupings.Add(newSeriesGrouping);
                    foundDesignSeriesGrouping = seriesGroupings[newIndex];
                }

                // Positive index is required to get the next series after current series in the smart panel
                if (index < 0 || index > foundDesignSeriesGrouping.StaticSeries.Count)
                {
                    // Out-of-range positions append. With 3 static series, an index of -1 or 7
                    // becomes 3 and appends; an index of 1 inserts before the second series.
                    index = foundDesignSeriesGrouping.StaticSeries.Count;
                }

                foundDesignSeriesGrouping.StaticSeries.Insert(index, newStaticMember);
                var chartData = ChartData;
                var newDataValue = new DataValue();
                newDataValue.Value = dataValue;
                var newDataPoint = new DataPoint();
                newDataPoint.DataValues.Add(newDataValue);
                // The series copies the chart's type at creation time; later type changes reach it
                // through SyncChartAndSeriesType.
                var newChartSeries = new ChartSeries()
                {
                    Type = ReportItem.Type,
                    Subtype = ReportItem.Subtype,
                    ValueAxisName = ReportItem.ChartValueAxes
                        .Select(axis => axis.Axis.Name).FirstOrDefault()
                };
                newChartSeries.DataPoints.Add(newDataPoint);

                // Uses the same index as the static member insert, keeping the label list and the
                // series list at matching positions.
                chartData.Insert(index, newChartSeries);
            }
            finally
            {
                EndTransaction();
            }
        }
        /// <summary>
        /// Appends or inserts a category grouping with an empty label, the next free category
        /// grouping name and a group expression whose text is two double-quote characters.
        /// </summary>
        private void AddCategory(int index)
        {
            AddCategory(index,
                ExpressionInfo.FromString(String.Empty),
                GetNewCategoriesGroupingName(),
                ExpressionInfo.FromString(@""""""),
                String.Empty);
        }

        /// <summary>
        /// Builds a dynamic categories object whose label is also used as the grouping label, gives
        /// the grouping its name and one group expression, wraps it in a CategoryGrouping and
        /// inserts it through the design wrapper, all in one transaction. As with static series,
        /// the dataset name is adopted only if the chart has none.
        /// </summary>
        private void AddCategory(int index,
            ExpressionInfo label, string groupingName, ExpressionInfo groupingExpression, string dataSetName)
        {
            StartTransaction(TransactionOption.CompleteSerialization);
            try
            {
                if (ReportItem.DataSetName.Length == 0 && dataSetName.Length > 0)
                    ReportItem.DataSetName = dataSetName;
                // Out-of-range indices append; with 2 groupings, -1 becomes 2.
                if (index < 0 || index > CategoryGroupings.Count)
                {
                    index = CategoryGroupings.Count;
                }
                var newDynamicCategoriesSeries = new DynamicCategoriesSeries();
                newDynamicCategoriesSeries.Label = label;
                newDynamicCategoriesSeries.Grouping.Label = label;
                newDynamicCategoriesSeries.Grouping.Name = groupingName;
                newDynamicCategoriesSeries.Grouping.GroupExpressions.Add(groupingExpression);

                var newCategoryGrouping = new CategoryGrouping();
                newCategoryGrouping.DynamicCategories = newDynamicCategoriesSeries;
                CategoryGroupings.Insert(index, newCategoryGrouping);
            }
            finally
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// Appends or inserts a series grouping with an empty label, the next free series grouping
        /// name and the same two-quote group expression as a new category.
        /// </summary>
        private void AddDynamicSeries(int index)
        {
            AddDynamicSeries(index, ExpressionInfo.FromString(String.Empty),
                GetNewSeriesGroupingName(),
                ExpressionInfo.FromString(@""""""),
                String.Empty);
        }

        /// <summary>
        /// Mirrors AddCategory for series: it builds a dynamic series object with label, name and
        /// one group expression, wraps it in a SeriesGrouping and inserts it through the
        /// SeriesGroupings wrapper in one transaction.
        /// </summary>
        private void AddDynamicSeries(int index, ExpressionInfo label, string groupingName, ExpressionInfo groupingExpression, string dataSetName)
        {
            StartTransaction(TransactionOption.CompleteSerialization);
            try
            {
                if (ReportItem.DataSetName.Length == 0 && dataSetName.Length > 0)
                    ReportItem.DataSetName = dataSetName;
                // The bound is the full grouping count, which includes any grouping holding static
                // series.
                if (index < 0 || index > SeriesGroupings.Count)
                {
                    index = SeriesGroupings.Count;
                }
                var newDynamicCategoriesSeries = new DynamicCategoriesSeries();
                newDynamicCategoriesSeries.Label = label;
                newDynamicCategoriesSeries.Grouping.Label = label;
                newDynamicCategoriesSeries.Grouping.Name = groupingName;
                newDynamicCategoriesSeries.Grouping.GroupExpressions.Add(groupingExpression);

                var newSeriesGrouping = new SeriesGrouping();
                newSeriesGrouping.DynamicSeries = newDynamicCategoriesSeries;
                SeriesGroupings.Insert(index, newSeriesGrouping);
            }
            finally
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// Removes the static series at the given position, and the chart series at the same
        /// position, in one transaction. It returns false when no grouping holds static series or
        /// the index is past the last one. Callers reject negative indices before calling; this
        /// method checks only the upper bound. For example, with two static series, deleting index
        /// 1 leaves one; deleting index 0 next empties the grouping, which is then removed.
        /// </summary>
        private bool DeleteChartSeries(int seriesIndex)
        {
            StartTransaction(TransactionOption.CompleteSerialization);
            try
            {
                var designSeriesGroupings = SeriesGroupings;
                DesignSeriesGrouping foundDesignSeriesGrouping = null;
                // Like AddStaticSeries, this picks the last grouping that holds static members.
                foreach (DesignSeriesGrouping designSeriesGrouping in designSeriesGroupings)
                {
                    if (designSeriesGrouping.StaticSeries != null && designSeriesGrouping.StaticSeries.Count > 0)
                    {
                        foundDesignSeriesGrouping = designSeriesGrouping;
                    }
                }

                if (foundDesignSeriesGrouping == null)
                {
                    return false;
                }
                // The early return still runs EndTransaction through the finally block.
                if (seriesIndex > foundDesignSeriesGrouping.StaticSeries.Count - 1)
                {
                    return false;
                }
                foundDesignSeriesGrouping.StaticSeries.RemoveAt(seriesIndex);
                // A grouping left without static members is removed, so later code does not find
                // an empty static grouping.
                if (foundDesignSeriesGrouping.StaticSeries.Count == 0)
                {
                    designSeriesGroupings.Remove(foundDesignSeriesGrouping);
                }
                // Removing at the same index keeps ChartData aligned with the static member list.
                ChartData.RemoveAt(seriesIndex);
            }
            finally
            {
                EndTransaction();
            }
            return true;
        }

        /// <summary>
        /// Removes the category grouping at the given position in one transaction; an index outside
        /// 0 to Count-1 returns false, and the transaction is still closed by finally.
        /// </summary>
        private bool DeleteCategory(int index)
        {
            StartTransaction(TransactionOption.CompleteSerialization);
            try
            {
                if ((index < 0) || (index >= CategoryGroupings.Count))
                {
                    return false;
                }
                CategoryGroupings.RemoveAt(index);
            }
            finally
            {
                EndTransaction();
            }
            return true;
        }

        /// <summary>
        /// Removes the series grouping at the given position, counting all groupings including the
        /// one with static series; an out-of-range index returns false.
        /// </summary>
        private bool DeleteSeries(int index)
        {
            StartTransaction(TransactionOption.CompleteSerialization);
            try
            {
                if ((index < 0) || (index >= SeriesGroupings.Count))
                {
                    return false;
                }
                SeriesGroupings.RemoveAt(index);
            }
            finally
            {
                EndTransaction();
            }
            return true;
        }

        /// <summary>
        /// Lists labels of the static series from the model's first series grouping that has static
        /// members, then stops looking. A label equal to an empty expression is shown as a 1-based
        /// placeholder: labels Sales and empty give Sales and Value 2. The selected index is the
        /// position of the selected component in the design ChartData, or -1 when it is not there.
        /// </summary>
        internal string[] GetStaticSeriesLabels(IComponent selectedItem, out int selectedItemIndex)
        {
            selectedItemIndex = -1;
            var result = new List<string>();
            foreach (SeriesGrouping seriesGrouping in ReportItem.SeriesGroupings)
            {
                if (seriesGrouping.StaticSeries != null && seriesGrouping.StaticSeries.Count > 0)
                {
                    for (int i = 0; i < seriesGrouping.StaticSeries.Count; i++)
                    {
                        // The index i is zero-based, so the placeholder adds 1 to count from one.
                        if (seriesGrouping.StaticSeries[i].Label != ExpressionInfo.FromString(String.Empty))
                        {
                            result.Add(seriesGrouping.StaticSeries[i].Label.Expression);
                        }
                        else
                        {
                            result.Add(String.Format("Value {0}", i + 1));
                        }
                    }
                    // Only the first grouping with static members contributes labels.
                    break;
                }
            }

            // Reading ChartData may build the wrappers lazily, and it gives null during
            // initialization, which leaves the index at -1.
            if (ChartData != null)
            {
                for (int i = 0; i < ChartData.Count; i++)
                {
                    // designSeriesGrouping.StaticMembers are the same objects as ChartData (DesignChartSeries),
                    // so it is not correct to use ReportItem.ChartData, as it is ReportItem's collection.
                    if (ChartData[i] == selectedItem)
                    {
                        selectedItemIndex = i;
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the grouping name of every category grouping that has dynamic categories, in
        /// collection order. The selected index is the position in this returned list, which
        /// matches the collection index only while every grouping has dynamic categories.
        /// </summary>
        internal string[] GetCategoryGroupingNames(IComponent selectedItem, out int selectedItemIndex)
        {
            selectedItemIndex = -1;
            var result = new List<string>();
            if (CategoryGroupings != null)
            {
                foreach (DesignCategoryGrouping designCategoryGrouping in CategoryGroupings)
                {
                    if (designCategoryGrouping.DynamicCategories != null)
                    {
                        if (designCategoryGrouping.DynamicCategories == selectedItem)
                        {
                            // Recorded before the name is added, so it equals the position the
                            // selected item's name takes in the result.
                            selectedItemIndex = result.Count;
                        }
                        // The name is read through the composite design property, so it comes from
                        // the design grouping wrapper rather than from the model.
                        var dynamiCategoriesDesignGrouping = ((ICompositeDesignProperty)designCategoryGrouping.DynamicCategories).GetValue("Grouping") as DesignGrouping;
                        result.Add(dynamiCategoriesDesignGrouping.Name);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the names of dynamic series groupings only, skipping any grouping that holds
        /// static series. For groupings static, A and B with B selected, the result is A and B and
        /// the selected index is 1, not the collection index 2.
        /// </summary>
        internal string[] GetSeriesGroupingNames(IComponent selectedItem, out int selectedItemIndex)
        {
            selectedItemIndex = -1;
            var result = new List<string>();
            if (SeriesGroupings != null)
            {
                foreach (DesignSeriesGrouping designSeriesGrouping in SeriesGroupings)
                {
                    //Skip static series
                    if (designSeriesGrouping.StaticSeries != null && designSeriesGrouping.StaticSeries.Count > 0)
                        continue;
                    if (designSeriesGrouping.DynamicSeries != null)
                    {
                        if (designSeriesGrouping.DynamicSeries == selectedItem)
                        {
                            selectedItemIndex = result.Count;
                        }
                        var dynamiCategoriesDesignGrouping = ((ICompositeDesignProperty)designSeriesGrouping.DynamicSeries).GetValue("Grouping") as DesignGrouping;
                        result.Add(dynamiCategoriesDesignGrouping.Name);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns the index-th category grouping whose dynamic categories exist and whose Label
        /// value is an ExpressionInfo, counting only those. The first check uses the full
        /// collection count, so an index inside it can still find nothing when some groupings are
        /// skipped; that case logs a trace error and returns null.
        /// </summary>
        internal DesignDynamicCategoriesSeries GetDynamicCategoriesAt(int index)
        {
            if (index < 0 || index >= CategoryGroupings.Count)
            {
                return null;
            }
            int i = 0;
            DesignDynamicCategoriesSeries result = null;
            foreach (DesignCategoryGrouping designCategoryGrouping in CategoryGroupings)
            {
                // Groupings without dynamic categories or without an ExpressionInfo label do not
                // advance the counter.
                if (designCategoryGrouping.DynamicCategories != null && ((ICompositeDesignProperty)designCategoryGrouping.DynamicCategories).GetValue("Label") as ExpressionInfo != null)
                {
                    if (i == index)
                    {
                        result = designCategoryGrouping.DynamicCategories;
                        break;
                    }
                    i++;
                }
            }

            // Logged rather than thrown; callers must handle null.
            if (result == null)
                Trace.TraceError("Failed to find a dynamic category with index {0}", index);

            return result;
        }

        /// <summary>
        /// Series counterpart of GetDynamicCategoriesAt: it skips groupings holding static series
        /// and those without an ExpressionInfo label, so index 0 means the first qualifying dynamic
        /// series, and a miss logs a trace error and returns null.
        /// </summary>
        internal DesignDynamicCategoriesSeries GetDynamicSeriesAt(int index)
        {
            if ((index < 0) || (index >= SeriesGroupings.Count))
            {
                return null;
            }
            int i = 0;
            DesignDynamicCategoriesSeries result = null;
            //Skip series based on static members
            foreach (DesignSeriesGrouping designSeriesGrouping in SeriesGroupings)
            {
                if (designSeriesGrouping.StaticSeries == null || designSeriesGrouping.StaticSeries.Count <= 0)
                {
                    if (designSeriesGrouping.DynamicSeries != null
                        && ((ICompositeDesignProperty)designSeriesGrouping.DynamicSeries).GetValue("Label") as ExpressionInfo != null)
                    {
                        if (i == index)
                        {
                            result = designSeriesGrouping.DynamicSeries;
                            break;
                        }
                        i++;
                    }
                }
            }

            if (result == null)
                Trace.TraceError("Failed to find a dynamic series with index {0}", index);
            return result;
        }

        /// <summary>
        /// Bounds-checked access to the design chart series; out-of-range indices give null rather
        /// than an exception.
        /// </summary>
        internal DesignChartSeries GetDesignChartSeriesAt(int index)
        {
            if (index < 0 || index >= ChartData.Count)
                return null;
            return ChartData[index];
        }

        /// <summary>
        /// Finds the grouping whose dynamic categories are the given object, compared by reference,
        /// and returns its index in the full CategoryGroupings collection, the form that
        /// AddCategory and DeleteCategory expect; -1 when absent or for null.
        /// </summary>
        private int GetCategoryGroupingIndex(DesignDynamicCategoriesSeries item)
        {
            if (item == null)
                return -1;
            foreach (DesignCategoryGrouping designCategoryGrouping in CategoryGroupings)
            {
                if ((designCategoryGrouping.DynamicCategories != null) && (designCategoryGrouping.DynamicCategories == item))
                    return CategoryGroupings.IndexOf(designCategoryGrouping);
            }
            return -1;
        }

        /// <summary>
        /// Returns the full-collection index of the series grouping holding the given dynamic
        /// series, counting the static grouping too, which is the index AddDynamicSeries and
        /// DeleteSeries expect; -1 when not found.
        /// </summary>
        private int GetSeriesGroupingIndex(DesignDynamicCategoriesSeries item)
        {
            if (item == null)
                return -1;
            foreach (DesignSeriesGrouping designSeriesGrouping in SeriesGroupings)
            {
                if ((designSeriesGrouping.DynamicSeries != null) && (designSeriesGrouping.DynamicSeries == item))
                    return SeriesGroupings.IndexOf(designSeriesGrouping);
            }
            return -1;
        }

        /// <summary>
        /// Looks up the type and subtype for a chart-type command; an ID missing from the map is
        /// logged and leaves the chart unchanged.
        /// </summary>
        private void ChangeChartType(CommandID forCommand)
        {
            ChartType type;
            ChartSubtype subtype;
            if (!GetChartTypeFromCommand(forCommand, out type, out subtype))
            {
                Trace.TraceError("Invalid command to change chart type");
                return;
            }
            SetChartType(type, subtype);
        }

        /// <summary>
        /// Applies a type and subtype in one transaction through the shadow property descriptors,
        /// so change notifications fire, then hides the type selector. For a switch from
        /// Column/Stacked to Pie/Plain, syncing after Type alone would copy Pie/Stacked onto the
        /// series; with the flag, the sync runs once after Subtype and copies Pie/Plain.
        /// </summary>
        internal void SetChartType(ChartType type, ChartSubtype subtype)
        {
            StartTransaction();
            try
            {
                // Set just around the Type assignment, so OnComponentChanged does not sync for it.
                _suppressSync = true;
                ShadowProperties["Type"].SetValue(ReportItem, type);
                // Cleared before Subtype is set, so that notification runs the sync with both
                // values new.
                _suppressSync = false;
                ShadowProperties["Subtype"].SetValue(ReportItem, subtype);
                // Once a type is picked the selector is no longer needed; it is set on the
                // designer, which owns this shadow property.
                ShadowProperties["DisplayTypeSelector"].SetValue(this, false);
            }
            finally
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// Public access to the base host lookup.
        /// </summary>
        public IDesignerHost GetDesignerHost()
        {
            return base.GetDesignerHost();
        }

        /// <summary>
        /// Returns a new collection on every read, holding the part verbs when a part is selected
        /// and the chart verbs otherwise.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                var verbs = new DesignerVerbCollection();
                verbs.AddRange(IsPartSelected ? _chartPartVerbs : _chartVerbs);
                return verbs;
            }
        }

        /// <summary>
        /// Opens the action UI for this chart. With a part selected, the target is replaced by that
        /// part's page; otherwise any page chosen earlier by a verb or command stays. Without the
        /// action UI service nothing opens and focus is not moved.
        /// </summary>
        protected override void OpenSmartPanel()
        {
            if (IsPartSelected)
            {
                // The part's page wins over a target set earlier, so the panel matches what is
                // selected on the surface.
                SmartPanelTarget = ChartActionList.GetSmartPanelFromPartType(chartUI.ActivePartType);
            }
            var actionService = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (actionService != null)
            {
                actionService.ShowUI(Component);
                Focus();
            }
        }

        /// <summary>
        /// Destroys each design chart series component through the designer host and clears the
        /// cache, so the next ChartData read builds fresh wrappers.
        /// </summary>
        private void DestroyChartData()
        {
            if (chartData == null)
                return;
            var host = GetDesignerHost();
            // Without a host the cache is kept as it is, since its components cannot be destroyed.
            if (host == null)
                return;
            foreach (DesignChartSeries designChartSeries in chartData)
            {
                host.DestroyComponent(designChartSeries);
            }
            // Cleared only after every component has been destroyed.
            chartData = null;
        }

        /// <summary>
        /// A null dataset is rejected. A chart with no dataset name accepts any dataset; otherwise
        /// the names must match, ignoring case under the current culture, so Orders and orders are
        /// compatible.
        /// </summary>
        internal bool IsDataSetCompatible(PageReportModel.IDataSet dataSet)
        {
            if (dataSet == null
                || (ReportItem.DataSetName.Length > 0
                    && string.Compare(ReportItem.DataSetName, dataSet.Name, true, CultureInfo.CurrentCulture) != 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns a dropped field into a new static series: the helper yields the value expression,
        /// a label and the field's dataset name, and the series is appended.
        /// </summary>
        internal void AddDataToValues(DataObjectNavigator navigator)
        {
            ExpressionInfo label;
            string dataSetName;
            var fieldValue = Utils.GetFieldValue(ReportItem, navigator, true, true, out label, out dataSetName);
            AddStaticSeries(-1, label, fieldValue, dataSetName);
        }

        /// <summary>
        /// Turns a dropped field into a new dynamic series grouping appended at the end, with a
        /// fresh series grouping name.
        /// </summary>
        internal void AddDataToSeries(DataObjectNavigator navigator)
        {
            ExpressionInfo label;
            string dataSetName;
            var fieldValue = Utils.GetFieldValue(ReportItem, navigator, false, false, out label, out dataSetName);
            // The label returned by the helper is replaced, so the grouping's label and its group
            // expression are the same field expression.
            label = fieldValue;
            AddDynamicSeries(-1, label, GetNewSeriesGroupingName(), fieldValue, dataSetName);
        }

        /// <summary>
        /// Turns a dropped field into a new category grouping appended at the end, using the field
        /// expression both as label and as group expression.
        /// </summary>
        internal void AddDataToCategories(DataObjectNavigator navigator)
        {
            ExpressionInfo label;
            string dataSetName;
            var fieldValue = Utils.GetFieldValue(ReportItem, navigator, false, false, out label, out dataSetName);
            label = fieldValue;
            AddCategory(-1, label, GetNewCategoriesGroupingName(), fieldValue, dataSetName);
        }

        /// <summary>
        /// Returns whether the chart is selected, and separately reports through the out flag
        /// whether it is the logical selection. Without a selection service both results are false
        /// and a warning is logged.
        /// </summary>
        internal bool GetSelectionStatus(out bool isLogicalSelection)
        {
            isLogicalSelection = false;
            if (SelectionService == null)
            {
                Trace.TraceWarning("Selection service is unavailable");
                return false;
            }
            // Compared by reference through an object cast.
            isLogicalSelection = SelectionService.LogicalSelection == (object)Component;
            return SelectionService.GetComponentSelected(Component);
        }

        #region GoF command map
        /// <summary>
        /// Immutable pairing of a chart type and subtype with a command ID, used for lookups in
        /// both directions.
        /// </summary>
        private struct ChartTypeCommand
        {
            public readonly ChartType Type;
            public readonly ChartSubtype SubType;
            public readonly int ID;

            public ChartTypeCommand(ChartType type, ChartSubtype subType, int id)
            {
                Type = type;
                SubType = subType;
                ID = id;
            }
        }

        /// <summary>
        /// Command IDs in the reports command group for each chart type and subtype; OnChartType is
        /// bound to each of them, and typeCommandMap ties them to types.
        /// </summary>
        private const int ColumnPlainChartType = 318;
        private const int ColumnStackedChartType = 319;
        private const int ColumnStackedPercentChartType = 320;
        private const int BarPlainChartType = 321;
        private const int BarStackedChartType = 322;
        private const int BarStackedPercentChartType = 323;
        private const int LinePlainChartType = 324;
        private const int LineSmoothChartType = 325;
        private const int PiePlainChartType = 326;
        private const int PieExplodedChartType = 327;
        private const int ScatterPlainChartType = 328;
        private const int ScatterLineChartType = 329;
        private const int ScatterSmoothLineChartType = 330;
        private const int BubbleChartType = 331;
        private const int AreaPlainChartType = 332;
        private const int AreaStackedChartType = 333;
        private const int AreaStackedPercentChartType = 334;
        private const int DoughnutChartType = 335;
        private const int ExplodedDoughnutChartType = 336;
        private const int StockHighLowCloseChartType = 337;
        private const int StockOpenHighLowCloseChartType = 338;
        private const int StockCandlestickChartType = 339;
        private const int FunnelChartType = 340;
        private const int PyramidChartType = 341;
        private const int ThreeLineBreakChartType = 342;
        private const int KagiChartType = 343;
        private const int RenkoChartType = 345;
        private const int PointAndFigureChartType = 346;
        private const int GanttChartType = 347;
        private const int DotplotChartType = 365;

        /// <summary>
        /// Lookup table scanned linearly in both directions, where the first match wins. A new
        /// chart type needs an entry here and a matching UICommand attribute on OnChartType, or its
        /// command will not change the chart.
        /// </summary>
        private static readonly ChartTypeCommand[] typeCommandMap =
        {
            new ChartTypeCommand(ChartType.Area, ChartSubtype.Plain, AreaPlainChartType),
            new ChartTypeCommand(ChartType.Area, ChartSubtype.Stacked, AreaStackedChartType),
            new ChartTypeCommand(ChartType.Area, ChartSubtype.PercentStacked, AreaStackedPercentChartType),
            new ChartTypeCommand(ChartType.Bar, ChartSubtype.Plain, BarPlainChartType),
            new ChartTypeCommand(ChartType.Bar, ChartSubtype.Stacked, BarStackedChartType),
            new ChartTypeCommand(ChartType.Bar, ChartSubtype.PercentStacked, BarStackedPercentChartType),
            new ChartTypeCommand(ChartType.DotPlot, ChartSubtype.Plain, DotplotChartType),
            new ChartTypeCommand(ChartType.Bubble, ChartSubtype.Plain, BubbleChartType),
            new ChartTypeCommand(ChartType.Column, ChartSubtype.Plain, ColumnPlainChartType),
            new ChartTypeCommand(ChartType.Column, ChartSubtype.Stacked, ColumnStackedChartType),
            new ChartTypeCommand(ChartType.Column, ChartSubtype.PercentStacked, ColumnStackedPercentChartType),
            new ChartTypeCommand(ChartType.Doughnut, ChartSubtype.Plain, DoughnutChartType),
            new ChartTypeCommand(ChartType.Doughnut, ChartSubtype.Exploded, ExplodedDoughnutChartType),
            new ChartTypeCommand(ChartType.Funnel, ChartSubtype.Plain, FunnelChartType),
            new ChartTypeCommand(ChartType.Gantt, ChartSubtype.Plain, GanttChartType),
            new ChartTypeCommand(ChartType.Kagi, ChartSubtype.Plain, KagiChartType),
            new ChartTypeCommand(ChartType.Line, ChartSubtype.Plain, LinePlainChartType),
            new ChartTypeCommand(ChartType.Line, ChartSubtype.Smooth, LineSmoothChartType),
            new ChartTypeCommand(ChartType.Pie, ChartSubtype.Plain, PiePlainChartType),
            new ChartTypeCommand(ChartType.Pie, ChartSubtype.Exploded, PieExplodedChartType),
            new ChartTypeCommand(ChartType.PointAndFigure, ChartSubtype.Plain, PointAndFigureChartType),
            new ChartTypeCommand(ChartType.Pyramid, ChartSubtype.Plain, PyramidChartType),
            new ChartTypeCommand(ChartType.Renko, ChartSubtype.Plain, RenkoChartType),
            new ChartTypeCommand(ChartType.Scatter, ChartSubtype.Plain, ScatterPlainChartType),
            new ChartTypeCommand(ChartType.Scatter, ChartSubtype.Line, ScatterLineChartType),
            new ChartTypeCommand(ChartType.Scatter, ChartSubtype.SmoothLine, ScatterSmoothLineChartType),
            new ChartTypeCommand(ChartType.Stock, ChartSubtype.HighLowClose, StockHighLowCloseChartType),
            new ChartTypeCommand(ChartType.Stock, ChartSubtype.OpenHighLowClose, StockOpenHighLowCloseChartType),
            new ChartTypeCommand(ChartType.Stock, ChartSubtype.Candlestick, StockCandlestickChartType),
            new ChartTypeCommand(ChartType.ThreeLineBreak, ChartSubtype.Plain, ThreeLineBreakChartType)
        };

        /// <summary>
        /// Matches on the command ID alone; the command group is not compared. On a miss it returns
        /// false with Column/Stacked in the out values. For the Pie exploded ID it yields
        /// Pie/Exploded.
        /// </summary>
        private static bool GetChartTypeFromCommand(CommandID forCommand, out ChartType type, out ChartSubtype subtype)
        {
            // The out parameters must be assigned on every path, so defaults are set before the
            // search.
            type = ChartType.Column;
            subtype = ChartSubtype.Stacked;
            foreach (ChartTypeCommand m in typeCommandMap)
            {
                if (m.ID == forCommand.ID)
                {
                    type = m.Type;
                    subtype = m.SubType;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the command for a type and subtype pair in the reports command group, or returns
        /// null for a pair the map lacks, such as Line with Stacked.
        /// </summary>
        internal static CommandID GetCommandForChartType(ChartType type, ChartSubtype subtype)
        {
            foreach (ChartTypeCommand m in typeCommandMap)
            {
                if (m.Type == type && m.SubType == subtype)
                    return new CommandID(CommandConstants.ReportsUICommandsGroup, m.ID);
            }
            return null;
        }

        /// <summary>
        /// Registers the default size for new charts with the culture service when that service is
        /// available; otherwise nothing is registered.
        /// </summary>
        static ChartDesigner()
        {
            DesignerCultureService cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
            if (cultureService != null)
            {
                cultureService.AddPreferableComponentSize(typeof (ChartDesigner),
                    new DesignSize(cultureService.ChartDefaultWidth, cultureService.ChartDefaultHeight));
            }
        }
        #endregion GoF command map

        #region GoF commands
        /// <summary>
        /// Action list that exposes the chart's shadow properties and handles its menu commands.
        /// Each UICommand attribute binds a handler to a command group and ID, with the name of a
        /// status method that receives the command ID as its cookie.
        /// </summary>
        private sealed class ChartActionList : DesignerActionList
        {
            /// <summary>
            /// Command group identifiers used by the UICommand attributes below.
            /// </summary>
            private const string ReportsCommandsGroup = "5A7F6AA2-6474-4897-AB24-DEAA14C3926F";
            private const string StandardCommandsGroup = "5efc7975-14bc-11cf-9b2b-00aa00573819";

            private const int DeleteCommand = 17;
            private const int AddDataCommand = 306;
            private const int AddSeriesCommand = 307;
            private const int AddCategoryCommand = 308;
            private const int InsertDataCommand = 309;
            private const int InsertSeriesCommand = 310;
            private const int InsertCategoryCommand = 311;
            private const int EditDataCommand = 312;
            private const int EditSeriesCommand = 313;
            private const int EditCategoryCommand = 314;
            private const int DeleteDataCommand = 315;
            private const int DeleteSeriesCommand = 316;
            private const int DeleteCategoryCommand = 317;
            private const int PropertiesCommand = 397;
            private const int AppearanceCommand = 512;
            private const int DataCommand = 513;
            private const int LegendCommand = 514;
            private const int XAxisCommand = 529;
            private const int YAxisCommand = 530;
            private const int PropSheetCommand = 61463;
            private const int CustomPaletteColorsEditorCommand = 61477;

            /// <summary>
            /// Chart captured when the list is created.
            /// </summary>
            private Chart chart;
            private readonly ChartDesigner designer;

            /// <summary>
            /// Fails with an ArgumentException when the designer's report item is not a Chart.
            /// </summary>
            public ChartActionList(ChartDesigner designer)
                : base(designer.Component)
            {
                this.designer = designer;
                chart = designer.ReportItem;

                if (chart == null)
                    throw new ArgumentException("designer");
            }

            /// <summary>
            /// Builds two headers, then adds a property item for every shadow property that
            /// IsDesignerProperty accepts for Chart, and finally the command items inferred from
            /// the attributes on this class.
            /// </summary>
            public override DesignerActionItemCollection
                GetSortedActionItems()
            {
                var items = new DesignerActionItemCollection();

                items.Add(new DesignerActionHeaderItem("Appearance"));
                items.Add(new DesignerActionHeaderItem("Data"));

                foreach (PropertyDescriptor designerProperty in designer.ShadowProperties.PropertyDescriptors)
                {
                    if (IsDesignerProperty(designerProperty, typeof(Chart)))
                    {
                        // Properties declared on ChartDesigner, such as Filters and Palette, are
                        // bound to the designer; all others are bound to the chart.
                        items.Add(new DesignerActionPropertyItem(designerProperty, designerProperty.ComponentType == typeof(ChartDesigner) ? (IComponent)designer : designer.ReportItem));
                    }
                }
                // Adds the command items inferred from this class's UICommand attributes after the
                // property items.
                InferCommandItems(this, items);
                return items;
            }

            /// <summary>
            /// Appends a static series with the next default label.
            /// </summary>
            [UICommand(ReportsCommandsGroup, AddDataCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnAddData(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                designer.AddStaticSeries(-1);
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Appends a series grouping with an empty label and a fresh name.
            /// </summary>
            [UICommand(ReportsCommandsGroup, AddSeriesCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnAddSeries(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                designer.AddDynamicSeries(-1);
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Appends a category grouping with an empty label and a fresh name.
            /// </summary>
            [UICommand(ReportsCommandsGroup, AddCategoryCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnAddCategory(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                designer.AddCategory(-1);
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Inserts a new static series before the selected chart series; without a selected
            /// series found in ChartData, it reports an execution error.
            /// </summary>
            [UICommand(ReportsCommandsGroup, InsertDataCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnInsertData(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var staticSeriesAdorner = designer.chartUI.SelectedItem as DesignChartSeries;
                if (staticSeriesAdorner != null)
                {
                    int index = designer.ChartData.IndexOf(staticSeriesAdorner);
                    if (index >= 0)
                    {
                        designer.AddStaticSeries(index);
                        return CommandStatus.NoError;
                    }
                }
                return CommandStatus.CreateExecutionError("Invalid insert position");
            }

            /// <summary>
            /// Inserts a new series grouping before the selected one, using its full-collection
            /// index; fails when nothing suitable is selected.
            /// </summary>
            [UICommand(ReportsCommandsGroup, InsertSeriesCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnInsertSeries(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var surieGroupingObject = designer.chartUI.SelectedItem as DesignDynamicCategoriesSeries;
                if (surieGroupingObject != null)
                {
                    int index = designer.GetSeriesGroupingIndex(surieGroupingObject);
                    if (index >= 0)
                    {
                        designer.AddDynamicSeries(index);
                        return CommandStatus.NoError;
                    }
                }
                return CommandStatus.CreateExecutionError("Invalid insert position");
            }

            /// <summary>
            /// Inserts a new category grouping before the selected one; fails when nothing suitable
            /// is selected.
            /// </summary>
            [UICommand(ReportsCommandsGroup, InsertCategoryCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnInsertCategory(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var categoryGroupingObject = designer.chartUI.SelectedItem as DesignDynamicCategoriesSeries;
                if (categoryGroupingObject != null)
                {
                    int index = designer.GetCategoryGroupingIndex(categoryGroupingObject);
                    if (index >= 0)
                    {
                        designer.AddCategory(index);
                        return CommandStatus.NoError;
                    }
                }
                return CommandStatus.CreateExecutionError("Invalid insert position");
            }

            /// <summary>
            /// Deletes whatever data item is selected: a chart series, a series grouping or a
            /// category grouping. Both grouping kinds use the same design class, so the composite
            /// property name tells them apart. A selection of another kind falls through and
            /// returns success without removing anything.
            /// </summary>
            [UICommand(StandardCommandsGroup, DeleteCommand, "UpdateDeleteCommandStatus")]
            private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var staticSeriesAdorner = designer.chartUI.SelectedItem as DesignChartSeries;
                if (staticSeriesAdorner != null)
                {
                    int index = designer.ChartData.IndexOf(staticSeriesAdorner);
                    if (index < 0 || !designer.DeleteChartSeries(index))
                        return CommandStatus.CreateExecutionError(
                            "Failed to delete the series at specified index");
                    return CommandStatus.NoError;
                }

                // The same object is tested as a series grouping first and as a category grouping
                // next.
                var dynamicGroupingSeries = designer.chartUI.SelectedItem as DesignDynamicCategoriesSeries;
                if (dynamicGroupingSeries != null &&
                    ((ICompositeDesignProperty)dynamicGroupingSeries).Name == "DynamicSeries")
                {
                    int index = designer.GetSeriesGroupingIndex(dynamicGroupingSeries);
                    if (index < 0 || !designer.DeleteSeries(index))
                        return CommandStatus.CreateExecutionError(
                            "Failed to delete the series grouping at specified index");
                    return CommandStatus.NoError;
                }

                // A failed category removal returns an error; otherwise execution reaches the
                // final success return.
                if (dynamicGroupingSeries != null &&
                    ((ICompositeDesignProperty)dynamicGroupingSeries).Name == "DynamicCategories")
                {
                    int index = designer.GetCategoryGroupingIndex(dynamicGroupingSeries);
                    if (index < 0 || !designer.DeleteCategory(index))
                        return CommandStatus.CreateExecutionError(
                            "Failed to delete the categories grouping at specified index");
                }
                // Also reached when nothing deletable is selected.
                return CommandStatus.NoError;
            }


            /// <summary>
            /// Deletes a static series at an index given by the caller, or at the selected series'
            /// position when no single index is passed; a negative or out-of-range index reports an
            /// error.
            /// </summary>
            [UICommand(ReportsCommandsGroup, DeleteDataCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnDeleteData(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                int index = -1;
                // A single-element int array in the input takes precedence over the current
                // selection.
                int[] array = paramsIn as int[];
                if (array != null && array.Length == 1)
                {
                    index = array[0];
                }
                else
                {
                    var staticSeriesAdorner = designer.chartUI.SelectedItem as DesignChartSeries;
                    if (staticSeriesAdorner != null)
                    {
                        index = designer.ChartData.IndexOf(staticSeriesAdorner);
                    }
                }
                if (index < 0 || !designer.DeleteChartSeries(index))
                    return CommandStatus.CreateExecutionError(
                        "Failed to delete the series at specified index");
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Deletes a series grouping at a passed index or at the selected grouping's
            /// full-collection index; errors when neither gives a valid index.
            /// </summary>
            [UICommand(ReportsCommandsGroup, DeleteSeriesCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnDeleteSeries(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                int index = -1;
                int[] array = paramsIn as int[];
                if (array != null && array.Length == 1)
                {
                    index = array[0];
                }
                else
                {
                    var categoryGroupingObject = designer.chartUI.SelectedItem as DesignDynamicCategoriesSeries;
                    if (categoryGroupingObject != null)
                    {
                        index = designer.GetSeriesGroupingIndex(categoryGroupingObject);
                    }
                }

                if (index < 0 || !designer.DeleteSeries(index))
                    return CommandStatus.CreateExecutionError(
                        "Failed to delete the series grouping at specified index");
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Deletes a category grouping at a passed index or at the selected grouping's index;
            /// errors when neither gives a valid index.
            /// </summary>
            [UICommand(ReportsCommandsGroup, DeleteCategoryCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnDeleteCategory(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                int index = -1;
                int[] array = paramsIn as int[];
                if (array != null && array.Length == 1)
                {
                    index = array[0];
                }
                else
                {
                    var categoryGroupingObject = designer.chartUI.SelectedItem as DesignDynamicCategoriesSeries;
                    if (categoryGroupingObject != null)
                    {
                        index = designer.GetCategoryGroupingIndex(categoryGroupingObject);
                    }
                }

                if (index < 0 || !designer.DeleteCategory(index))
                    return CommandStatus.CreateExecutionError(
                        "Failed to delete the categories grouping at specified index");
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Opens the smart panel on the data values page, removing the data adorner first when
            /// chartUI exists.
            /// </summary>
            [UICommand(ReportsCommandsGroup, EditDataCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnEditData(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                designer.SmartPanelTarget = SmartPanelPage.DataValues;
                DesignerActionUIService duiService = null;
                if (Component != null && Component.Site != null)
                {
                    duiService = Component.Site.GetService(
                        typeof(DesignerActionUIService)) as DesignerActionUIService;
                }
                if(designer.chartUI != null)
                {
                    // The adorner is removed before the panel opens, so it is no longer shown
                    // while the panel is up.
                    designer.chartUI.RemoveDataAdorner();
                }
                duiService.ShowUI(Component);
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Opens the smart panel on the series grouping page.
            /// </summary>
            [UICommand(ReportsCommandsGroup, EditSeriesCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnEditSeries(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                designer.SmartPanelTarget = SmartPanelPage.SeriesGrouping;
                DesignerActionUIService duiService = null;
                if (Component != null && Component.Site != null)
                {
                    duiService = Component.Site.GetService(
                        typeof(DesignerActionUIService)) as DesignerActionUIService;
                }
                duiService.ShowUI(Component);
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Opens the smart panel on the category grouping page.
            /// </summary>
            [UICommand(ReportsCommandsGroup, EditCategoryCommand,
                "UpdateSelectedItemCommandStatus")]
            private CommandStatus OnEditCategory(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                designer.SmartPanelTarget = SmartPanelPage.CategoryGrouping;
                DesignerActionUIService duiService = null;
                if (Component != null && Component.Site != null)
                {
                    duiService = Component.Site.GetService(
                        typeof(DesignerActionUIService)) as DesignerActionUIService;
                }
                duiService.ShowUI(Component);
                return CommandStatus.NoError;
            }

            #region ChartTypeCommands
            /// <summary>
            /// One handler serves every chart-type command. The command being run is read from the
            /// execution context and passed to ChangeChartType. Each ID here must also appear in
            /// typeCommandMap, or the command logs an error and changes nothing.
            /// </summary>
            [UICommand(
                ReportsCommandsGroup,
                ColumnPlainChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                DoughnutChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                ThreeLineBreakChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                AreaStackedPercentChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                ExplodedDoughnutChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                ScatterSmoothLineChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                BubbleChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                AreaPlainChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                ColumnStackedChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                PyramidChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                FunnelChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                StockCandlestickChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                ScatterPlainChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                RenkoChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                KagiChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                StockOpenHighLowCloseChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                ColumnStackedPercentChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                BarStackedChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                PieExplodedChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                PiePlainChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                AreaStackedChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                GanttChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                ScatterLineChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                LineSmoothChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                LinePlainChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                DotplotChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                PointAndFigureChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                BarStackedPercentChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                StockHighLowCloseChartType,
                "UpdateTypeStatus")
            ]
            [UICommand(
                ReportsCommandsGroup,
                BarPlainChartType,
                "UpdateTypeStatus")
            ]
            private CommandStatus OnChartType(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                // The running command tells which chart type was chosen; without it the handler
                // reports an error.
                CommandID command = PeekExecutionContext() as CommandID;

                if (command == null)
                    return CommandStatus.CreateExecutionError("Unknown error");

                designer.ChangeChartType(command);

                return CommandStatus.NoError;
            }
            #endregion

            /// <summary>
            /// Maps the command to its page and shows the action UI; both axis commands open the
            /// label page of their axis. An unmatched ID leaves the earlier target in place.
            /// </summary>
            [UICommand(ReportsCommandsGroup, AppearanceCommand, "UpdateOpenChartSmartPanel")]
            [UICommand(ReportsCommandsGroup, YAxisCommand, "UpdateOpenChartSmartPanel")]
            [UICommand(ReportsCommandsGroup, DataCommand, "UpdateOpenChartSmartPanel")]
            [UICommand(ReportsCommandsGroup, XAxisCommand, "UpdateOpenChartSmartPanel")]
            [UICommand(ReportsCommandsGroup, LegendCommand, "UpdateOpenChartSmartPanel")]
            private CommandStatus OnOpenChartSmartPanel(ICollection paramsIn, out ICollection paramsOut)
            {
                CommandID command = PeekExecutionContext() as CommandID;
                paramsOut = null;
                if (command.ID == AppearanceCommand)
                {
                    designer.SmartPanelTarget = SmartPanelPage.Appearance;
                }
                if (command.ID == DataCommand)
                {
                    designer.SmartPanelTarget = SmartPanelPage.Data;
                }
                if (command.ID == LegendCommand)
                {
                    designer.SmartPanelTarget = SmartPanelPage.Legend;
                }
                if (command.ID == XAxisCommand)
                {
                    designer.SmartPanelTarget = SmartPanelPage.AxisXLabel;
                }
                if (command.ID == YAxisCommand)
                {
                    designer.SmartPanelTarget = SmartPanelPage.AxisYLabel;
                }
                // The UI is shown only when the component is sited.
                if (Component != null && Component.Site != null)
                {
                    var duiService = Component.Site.GetService(
                        typeof(DesignerActionUIService)) as DesignerActionUIService;
                    duiService.ShowUI(Component);
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Properties opens the page of the active part, or HomePage when no part is active;
            /// the property sheet command opens the filters page; the palette command opens the
            /// custom palette colors page.
            /// </summary>
            [UICommand(ReportsCommandsGroup, PropSheetCommand)]
            [UICommand(ReportsCommandsGroup, CustomPaletteColorsEditorCommand)]
            [UICommand(StandardCommandsGroup, PropertiesCommand, "UpdatePropertiesStatus")]
            private CommandStatus OnPropSheetOrProperties(ICollection paramsIn, out ICollection paramsOut)
            {
                CommandID command = PeekExecutionContext() as CommandID;
                paramsOut = null;
                if (command.ID == PropertiesCommand)
                {
                    designer.SmartPanelTarget = GetSmartPanelFromPartType(designer.chartUI.ActivePartType);
                }
                else if (command.ID == PropSheetCommand)
                {
                    designer.SmartPanelTarget = SmartPanelPage.Filters;
                }
                else if (command.ID == CustomPaletteColorsEditorCommand)
                {
                    designer.SmartPanelTarget = SmartPanelPage.CustomPaletteColors;
                }
                if (Component != null && Component.Site != null)
                {
                    var duiService = Component.Site.GetService(
                        typeof(DesignerActionUIService)) as DesignerActionUIService;
                    duiService.ShowUI(Component);
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Maps a surface part to its smart-panel page. HomePage is returned for parts without
            /// a page, and IsPartSelected treats that value as no part selected.
            /// </summary>
            internal static SmartPanelPage GetSmartPanelFromPartType(ChartUI.ChartParts type)
            {
                switch (type)
                {
                    case ChartUI.ChartParts.AxisYLine:
                        return SmartPanelPage.AxisYLine;
                    case ChartUI.ChartParts.AxisYTitle:
                        return SmartPanelPage.AxisYTitle;
                    case ChartUI.ChartParts.AxisYLabel:
                        return SmartPanelPage.AxisYLabel;
                    case ChartUI.ChartParts.AxisXLine:
                        return SmartPanelPage.AxisXLine;
                    case ChartUI.ChartParts.AxisXTitle:
                        return SmartPanelPage.AxisXTitle;
                    case ChartUI.ChartParts.AxisXLabel:
                        return SmartPanelPage.AxisXLabel;
                    case ChartUI.ChartParts.PlotArea:
                        return SmartPanelPage.PlotArea;
                    case ChartUI.ChartParts.ChartTitle:
                        return SmartPanelPage.Title;
                    case ChartUI.ChartParts.ChartLegend:
                        return SmartPanelPage.Legend;
                    case ChartUI.ChartParts.ReferenceLine:
                        return SmartPanelPage.ReferenceLine;
                    default:
                        return SmartPanelPage.HomePage;
                }
            }

            /// <summary>
            /// Passes data adorner visibility as the first flag and, as the second, whether the
            /// selection is a chart series or a grouping; the third flag is false.
            /// </summary>
            private CommandState UpdateDeleteCommandStatus(int cookie)
            {
                bool isEnabled = (designer.chartUI.SelectedItem is DesignChartSeries
                    || designer.chartUI.SelectedItem is DesignDynamicCategoriesSeries);
                return new CommandState(designer.chartUI.DataAdornersVisible, isEnabled, false);
            }

            /// <summary>
            /// First flag follows IsPartSelected; the second is false while the type selector is
            /// shown.
            /// </summary>
            private CommandState UpdatePropertiesStatus(int cookie)
            {
                return new CommandState(designer.IsPartSelected, !designer.chartUI.ShowChartTypeSelector, false);
            }

            /// <summary>
            /// Inverse of the properties status in its first flag: these panel commands apply when
            /// the whole chart, not a part, is selected.
            /// </summary>
            private CommandState UpdateOpenChartSmartPanel(int cookie)
            {
                return new CommandState(!designer.IsPartSelected, !designer.chartUI.ShowChartTypeSelector, false);
            }

            /// <summary>
            /// The cookie is the command ID. The first switch decides whether the selection belongs
            /// to the command's family: a chart series for data commands, a dynamic series for
            /// series commands, dynamic categories for category commands. Add commands are enabled
            /// only without such a selection and insert commands only with one. Delete and edit
            /// commands stay enabled, and their second flag carries the selection test. For
            /// example, selecting dynamic categories makes InsertSeries disabled.
            /// </summary>
            private CommandState UpdateSelectedItemCommandStatus(int cookie)
            {
                bool itemSelected = false;
                bool rightType = true;
                switch (cookie)
                {
                    case AddDataCommand:
                    case DeleteDataCommand:
                    case InsertDataCommand:
                    case EditDataCommand:
                        itemSelected = designer.chartUI.SelectedItem is DesignChartSeries;
                        break;
                    case AddSeriesCommand:
                    case DeleteSeriesCommand:
                    case InsertSeriesCommand:
                    case EditSeriesCommand:
                        var seriesGroup = designer.chartUI.SelectedItem as DesignDynamicCategoriesSeries;
                        itemSelected = seriesGroup != null && ((ICompositeDesignProperty)seriesGroup).Name == "DynamicSeries";
                        break;
                    case AddCategoryCommand:
                    case DeleteCategoryCommand:
                    case InsertCategoryCommand:
                    case EditCategoryCommand:
                        var designCategoryGrouping = designer.chartUI.SelectedItem as DesignDynamicCategoriesSeries;
                        itemSelected = designCategoryGrouping != null && ((ICompositeDesignProperty)designCategoryGrouping).Name == "DynamicCategories";
                        break;
                }
                bool enabled;
                // Any ID without its own case, which here means delete and edit, is always enabled
                // and passes the selection test as the second flag.
                switch (cookie)
                {
                    case AddDataCommand:
                    case AddSeriesCommand:
                    case AddCategoryCommand:
                        enabled = !itemSelected;
                        break;
                    case InsertDataCommand:
                    case InsertSeriesCommand:
                    case InsertCategoryCommand:
                        enabled = itemSelected;
                        break;
                    default:
                        enabled = true;
                        rightType = itemSelected;
                        break;
                }
                return new CommandState(enabled, rightType, false);
            }

            /// <summary>
            /// Marks a chart-type command as checked when its type and subtype equal the chart's
            /// current ones; both other flags are true, so every type command stays available.
            /// </summary>
            private CommandState UpdateTypeStatus(int cookie)
            {
                bool isChecked = false;
                ChartType type;
                ChartSubtype subtype;
                if (GetChartTypeFromCommand(new CommandID(CommandConstants.ReportsUICommandsGroup, cookie), out type, out subtype))
                {
                    if (designer.ReportItem.Type == type && designer.ReportItem.Subtype == subtype)
                        isChecked = true;
                }
                return new CommandState(true, true, isChecked);
            }
        }
        #endregion GoF commands
    }
}
