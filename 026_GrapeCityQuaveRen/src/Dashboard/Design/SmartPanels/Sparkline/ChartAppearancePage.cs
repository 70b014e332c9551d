/*
 * Builds the appearance page of the sparkline smart panel from editors that are each bound to a
 * property of the designer's report item. Some editors are bound to sub-properties of the
 * composite FillStyle and Range properties, obtained through their type converters. After the
 * editors are created, three update methods set which ones are shown and which are enabled. The
 * sparkline type decides visibility, while the marker toggle and the range-visibility toggle
 * decide whether their dependent editors are enabled. Each toggle's ValueChanged handler reruns
 * its update method, so the page follows edits.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls;
using GrapeCity.QuaveRen.Dashboard.Design.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;
using CustomProperty = GrapeCity.QuaveRen.Dashboard.Design.Properties.CustomProperty;
using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Sparkline
{
    using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
    internal class ChartAppearancePage : ChartPageBase
    {
        #region Inner controls

        private TypedValueEditor _sparklineTypeEditor;
        private TypedValueEditor _markerColorEditor;
        private TypedValueEditor _lastPointEditor;
        private DesignLineStyleEditor _lineStyleEditor;

        private TypedValueEditor _baseFillColorEditor;
        private TypedValueEditor _maxColumnWidthEditor;
        private TypedValueEditor _wallRangeVisible;
        private RangeLimitsEditor _rangeLimits;
        private DesignFillStyleEditor _rangeBackdrop;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// The update calls must follow InitializeControls because they read editor fields it
        /// assigns. Running them here makes the first display match the report item's current
        /// values rather than leaving every editor visible and enabled.
        /// </summary>
        public ChartAppearancePage(SparklineChartDesigner designer)
            : base(designer, "Appearance_Panel")
        {
            InitializeControls();
            UpdateStyleEditorVisibility();
            UpdateLastPointVisibility();
            UpdateWallRangeVisibility();
        }

        #endregion

        #region INITIALIZE

        /// <summary>
        /// Editors bound by property name, such as "SparklineType" or "MarkerVisibility", read and
        /// write that property on Designer.ReportItem. The others receive a descriptor taken from a
        /// composite value, so their edits land on one part of FillStyle or Range.
        /// </summary>
        private void InitializeControls()
        {
            using (new SuspendLayoutTransaction(this, true))
            {
                _sparklineTypeEditor = new TypedValueEditor(ServiceProvider,
                    LayoutStyle.LabelAbove,
                    Resources.SparklineSmartPanelSparklineTypeLabel, Designer.ReportItem,
                    "SparklineType");
                // Only the type editor drives visibility, so every type change reapplies the full
                // show/hide table.
                _sparklineTypeEditor.ValueChanged += (sender, e) => UpdateStyleEditorVisibility();
                _sparklineTypeEditor.Margin = Padding.Empty;
                Controls.Add(_sparklineTypeEditor);

                _lastPointEditor = new TypedValueEditor(ServiceProvider,
                    LayoutStyle.LabelAbove,
                    Resources.SparklineSmartPanelLastPointLabel, Designer.ReportItem,
                    "MarkerVisibility");
                // Toggling the last-point marker enables or disables the marker color editor
                // without hiding it.
                _lastPointEditor.ValueChanged += (sender, e) => UpdateLastPointVisibility();
                _lastPointEditor.Margin = Padding.Empty;
                Controls.Add(_lastPointEditor);

                _markerColorEditor = new TypedValueEditor(ServiceProvider,
                    LayoutStyle.LabelAbove,
                    Resources.SparklineSmartPanelMarkerColorLabel, Designer.ReportItem,
                    "MarkerColor");
                // Indented one level beneath the last-point toggle it depends on, using the
                // spacing from the editor's own ControlInfo.
                _markerColorEditor.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, _markerColorEditor.ControlInfo, 1);
                Controls.Add(_markerColorEditor);

                CustomProperty lineStyleProperty = Designer.DesignerCustomProperties["LineStyle"];
                _lineStyleEditor = new DesignLineStyleEditor(ServiceProvider, Designer.ReportItem, lineStyleProperty);
                _lineStyleEditor.Margin = Padding.Empty;
                Controls.Add(_lineStyleEditor);

                CustomProperty fillStyleProperty = Designer.DesignerCustomProperties["FillStyle"];
                object fillStyle = fillStyleProperty.GetValue(Designer.ReportItem);
                // The converter exposes the fill style's parts as property descriptors. Only the
                // fill color part is edited here, wrapped as a component property over the report
                // item.
                PropertyDescriptor fillColorProperty = fillStyleProperty.Converter.GetProperties(fillStyle)[
                    DesignFillStyle.FillColorPropertyName];
                _baseFillColorEditor = new TypedValueEditor(ServiceProvider,
                    LayoutStyle.LabelAbove,
                    Resources.FillStyleColor1Label,
                    ComponentProperty.Create(fillColorProperty, Designer.ReportItem));
                _baseFillColorEditor.Margin = Padding.Empty;
                Controls.Add(_baseFillColorEditor);

                _maxColumnWidthEditor = new TypedValueEditor(ServiceProvider,
                    LayoutStyle.LabelAbove,
                    Resources.SparklineSmartPanelMaxColumnWidthLabel, Designer.ReportItem,
                    "MaximumColumnWidth");
                _maxColumnWidthEditor.Margin = Padding.Empty;
                Controls.Add(_maxColumnWidthEditor);

                _wallRangeVisible = new TypedValueEditor(ServiceProvider,
                    LayoutStyle.LabelAbove,
                    Resources.SparklineSmartPanelRangeVisibilityLabel, Designer.ReportItem,
                    "RangeVisibility");
                _wallRangeVisible.ValueChanged += (sender, e) => UpdateWallRangeVisibility();
                _wallRangeVisible.Margin = Padding.Empty;
                Controls.Add(_wallRangeVisible);

                CustomProperty rangeProperty = Designer.DesignerCustomProperties["Range"];
                object range = rangeProperty.GetValue(Designer.ReportItem);
                // rangeProperties is used below only for the backdrop part; RangeLimitsEditor
                // looks up the min and max parts itself from the same Range property.
                PropertyDescriptorCollection rangeProperties = rangeProperty.Converter.GetProperties(range);

                _rangeLimits = new RangeLimitsEditor(ServiceProvider, Designer.ReportItem, rangeProperty);
                // These two range editors use the overload that reads the indent spacing from a
                // temporary label built on the service provider.
                _rangeLimits.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, ServiceProvider, 1);
                Controls.Add(_rangeLimits);

                PropertyDescriptor backdropProperty = rangeProperties[SparklineRange.BackdropPropertyName];
                _rangeBackdrop = new DesignFillStyleEditor(ServiceProvider, Designer.ReportItem, backdropProperty);
                _rangeBackdrop.Label = Resources.SparklineSmartPanelWallRangeBackdropEditorLabel;
                _rangeBackdrop.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, ServiceProvider, 1);
                Controls.Add(_rangeBackdrop);
            }
        }

        #endregion

        #region LOGIC PROCESSING

        /// <summary>
        /// Applies the visibility table for the designer's current sparkline type. Line shows the
        /// last-point, marker color and line style editors and hides the base fill color; every
        /// other type shows the base fill color. Columns and Whiskers also show the maximum column
        /// width, and StackedBar hides the range toggle, limits and backdrop. For example, Columns
        /// shows the base fill color, the maximum column width and the three range editors.
        /// </summary>
        private void UpdateStyleEditorVisibility()
        {
            SparklineType type = ((ISparklineChart)Designer).SparklineType;
            bool isLine = type == SparklineType.Line;
            bool isStackedBar = type == SparklineType.StackedBar;
            bool isVerticalData = type == SparklineType.Columns || type == SparklineType.Whiskers;

            _lastPointEditor.Visible = isLine;
            _markerColorEditor.Visible = isLine;
            _lineStyleEditor.Visible = isLine;
            _baseFillColorEditor.Visible = !isLine;
            _maxColumnWidthEditor.Visible = isVerticalData;
            _wallRangeVisible.Visible = !isStackedBar;
            _rangeLimits.Visible = !isStackedBar;
            _rangeBackdrop.Visible = !isStackedBar;
        }

        /// <summary>
        /// The editor value is unboxed as bool, so it must hold a boolean; a null or a value of
        /// another type makes the cast throw.
        /// </summary>
        private void UpdateLastPointVisibility()
        {
            _markerColorEditor.Enabled = (bool)_lastPointEditor.Value;
        }

        /// <summary>
        /// Disabling rather than hiding leaves the range limits and backdrop in place while the
        /// range is turned off. Their visibility stays under UpdateStyleEditorVisibility.
        /// </summary>
        private void UpdateWallRangeVisibility()
        {
            bool visible = (bool)_wallRangeVisible.Value;
            _rangeLimits.Enabled = visible;
            _rangeBackdrop.Enabled = visible;
        }

        #endregion

        #region INNER CLASSES

        /// <summary>
        /// Hosts the lower and upper bound editors in a horizontal panel, so they sit in one row
        /// and the flow engine divides the width between the two children.
        /// </summary>
        private class RangeLimitsEditor : HorizontalPanel
        {
            private readonly IServiceProvider _serviceProvider;
            private readonly ReportItem _reportItem;
            private readonly PropertyDescriptor _rangeProperty;

            /// <summary>
            /// The arguments are checked and stored before InitializeComponent, which reads all
            /// three to resolve the min and max descriptors.
            /// </summary>
            public RangeLimitsEditor(IServiceProvider serviceProvider, ReportItem reportItem, PropertyDescriptor rangeProperty)
            {
                if (serviceProvider == null)
                    throw new ArgumentNullException("serviceProvider");
                if (reportItem == null)
                    throw new ArgumentNullException("reportItem");
                if (rangeProperty == null)
                    throw new ArgumentNullException("rangeProperty");

                _serviceProvider = serviceProvider;
                _reportItem = reportItem;
                _rangeProperty = rangeProperty;
                InitializeComponent();
            }

            /// <summary>
            /// Auto-sizes itself and reads the current range value. It then binds a label-above
            /// editor to each of the range's minimum and maximum parts through the converter's
            /// descriptors.
            /// </summary>
            private void InitializeComponent()
            {
                using (new SuspendLayoutTransaction(this))
                {
                    AutoSize = true;

                    object range = _rangeProperty.GetValue(_reportItem);
                    PropertyDescriptorCollection properties = _rangeProperty.Converter.GetProperties(range);
                    PropertyDescriptor lowerBoundProperty = properties[SparklineRange.MinValuePropertyName];
                    PropertyDescriptor upperBoundProperty = properties[SparklineRange.MaxValuePropertyName];

                    TypedValueEditor lowerBoundEditor = new TypedValueEditor
                        (_serviceProvider, LayoutStyle.LabelAbove, Resources.SparklineSmartPanelLowerBoundLabel,
                            ComponentProperty.Create(lowerBoundProperty, _reportItem));
                    lowerBoundEditor.Margin = Padding.Empty;
                    Controls.Add(lowerBoundEditor);

                    TypedValueEditor upperBoundEditor = new TypedValueEditor
                        (_serviceProvider, LayoutStyle.LabelAbove, Resources.SparklineSmartPanelUpperBoundLabel,
                            ComponentProperty.Create(upperBoundProperty, _reportItem));
                    upperBoundEditor.Margin = Padding.Empty;
                    Controls.Add(upperBoundEditor);
                }
            }
        }

        #endregion
    }
}
