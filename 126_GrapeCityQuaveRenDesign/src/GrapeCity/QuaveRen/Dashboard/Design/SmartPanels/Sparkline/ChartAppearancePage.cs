/*
 * Builds the Appearance page of the sparkline smart panel as a vertical stack of property editors
 * bound to the designer's report item. Change handlers on three editors re-run the matching update
 * method. Those methods show or hide editors by sparkline type, enable the marker color from the
 * last-point flag, and enable the range editors from the range-visibility flag. The nested range
 * editor lays out the lower and upper bound editors in one row.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls;
using GrapeCity.QuaveRen.Dashboard.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;
using ResStore = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Sparkline
{
	internal class ChartAppearancePage : ChartPageBase
	{
		#region Fields

		private TypedValueEditor _sparklineTypeEditor;
		private TypedValueEditor _markerColorEditor;
		private TypedValueEditor _lastPointEditor;
		private DesignLineStyleEditor _lineStyleEditor;
		private TypedValueEditor _baseFillColorEditor;
		private TypedValueEditor _maxColumnWidthEditor;
		private TypedValueEditor _wallRangeVisible;
		private RangeLimitsEditor _rangeLimits;
		private DesignFillStyleEditor _rangeBackdrop;
		private Control _layout;

		#endregion

		#region Constructors

		public ChartAppearancePage(SparklineChartDesigner designer) : base(designer, "Appearance_Panel")
		{
			// Editors must exist before the update calls below, which dereference them; the
			// updates then set the initial visibility and enabled state from the current values.
			InitializeControls();
			UpdateStyleEditorVisibility();
			UpdateLastPointVisibility();
			UpdateWallRangeVisibility();
		}

		#endregion

		#region Methods

		private void InitializeControls()
		{
			_sparklineTypeEditor = new TypedValueEditor(
				ServiceProvider,
				ResStore.SparklineSmartPanelSparklineTypeLabel,
				Designer.ReportItem,
				"SparklineType");
			// A type change re-evaluates which editors apply to the new type.
			_sparklineTypeEditor.ValueChanged += (a, b) => UpdateStyleEditorVisibility();
			_sparklineTypeEditor.Margin = Padding.Empty;

			_lastPointEditor = new TypedValueEditor(
				ServiceProvider,
				ResStore.SparklineSmartPanelLastPointLabel,
				Designer.ReportItem,
				"MarkerVisibility");
			_lastPointEditor.ValueChanged += (a, b) => UpdateLastPointVisibility();
			_lastPointEditor.Margin = Padding.Empty;

			_markerColorEditor = new TypedValueEditor(
				ServiceProvider,
				ResStore.SparklineSmartPanelMarkerColorLabel,
				Designer.ReportItem,
				"MarkerColor");
			// Indented one level below the last-point editor, which controls whether it is
			// enabled.
			_markerColorEditor.Margin = Utils.UpdateMarginByIndent(Padding.Empty, _markerColorEditor.ControlInfo, 1);

			var defLineStyleProperty = Designer.DesignerCustomProperties["LineStyle"];
			_lineStyleEditor = new DesignLineStyleEditor(ServiceProvider, Designer.ReportItem, defLineStyleProperty);
			_lineStyleEditor.Margin = Padding.Empty;

			var defFillStyleProperty = Designer.DesignerCustomProperties["FillStyle"];
			var defFillStyleValue = defFillStyleProperty.GetValue(Designer.ReportItem);
			// Only the fill color sub-property is edited here, found through the FillStyle
			// converter's property list and wrapped so that edits go to the report item.
			var defFillColorProperty = defFillStyleProperty.Converter.GetProperties(defFillStyleValue)[DesignFillStyle.FillColorPropertyName];
			_baseFillColorEditor = new TypedValueEditor(ServiceProvider, ResStore.FillStyleColor1Label, ComponentProperty.Create(defFillColorProperty, Designer.ReportItem));
			_baseFillColorEditor.Margin = Padding.Empty;
			// Hidden at first; UpdateStyleEditorVisibility then makes it visible for every type
			// except Line.
			_baseFillColorEditor.Visible = false;

			_maxColumnWidthEditor = new TypedValueEditor(
				ServiceProvider,
				ResStore.SparklineSmartPanelMaxColumnWidthLabel,
				Designer.ReportItem,
				"MaximumColumnWidth");
			_maxColumnWidthEditor.Margin = Padding.Empty;

			_wallRangeVisible = new TypedValueEditor(
				ServiceProvider,
				ResStore.SparklineSmartPanelRangeVisibilityLabel,
				Designer.ReportItem,
				"RangeVisibility");
			_wallRangeVisible.ValueChanged += (a, b) => UpdateWallRangeVisibility();
			_wallRangeVisible.Margin = Padding.Empty;

			var defRangeProperty = Designer.DesignerCustomProperties[nameof(ISparklineChart.Range)];
			var defRangeValue = defRangeProperty.GetValue(Designer.ReportItem);
			var defRangeProperties = defRangeProperty.Converter.GetProperties(defRangeValue);
			_rangeLimits = new RangeLimitsEditor(ServiceProvider, Designer.ReportItem, defRangeProperty);
			// The range limits and backdrop are indented one level under the range-visibility
			// editor that enables them.
			_rangeLimits.Margin = Utils.UpdateMarginByIndent(Padding.Empty, ServiceProvider, 1);
			var rangeBackdropProperty = defRangeProperties[SparklineRange.BackdropPropertyName];
			_rangeBackdrop = new DesignFillStyleEditor(ServiceProvider, Designer.ReportItem, rangeBackdropProperty);
			_rangeBackdrop.Label = ResStore.SparklineSmartPanelWallRangeBackdropEditorLabel;
			_rangeBackdrop.Margin = Utils.UpdateMarginByIndent(Padding.Empty, ServiceProvider, 1);

			_layout = Stack(
				_sparklineTypeEditor,
				_lastPointEditor,
				_markerColorEditor,
				_lineStyleEditor,
				_baseFillColorEditor,
				_maxColumnWidthEditor,
				_wallRangeVisible,
				_rangeLimits,
				_rangeBackdrop);

			// Layout is suspended while the stack is added, so the page lays out once.
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Add(_layout);
			}
		}

		private void UpdateStyleEditorVisibility()
		{
			// The type is read from the designer rather than from the editor. For example, Columns
			// hides the three line-only editors and shows base fill color and maximum column
			// width; StackedBar also hides the three range editors.
			var sparklineType = ((ISparklineChart)Designer).SparklineType;
			var isLine = sparklineType == SparklineType.Line;
			var isBullet = sparklineType == SparklineType.StackedBar;
			var showMaxColumnWidth = sparklineType == SparklineType.Columns || sparklineType == SparklineType.Whiskers;
			_lastPointEditor.Visible = isLine;
			_markerColorEditor.Visible = isLine;
			_lineStyleEditor.Visible = isLine;
			_baseFillColorEditor.Visible = !isLine;
			_maxColumnWidthEditor.Visible = showMaxColumnWidth;
			_wallRangeVisible.Visible = !isBullet;
			_rangeLimits.Visible = !isBullet;
			_rangeBackdrop.Visible = !isBullet;

			// Showing or hiding editors changes the stack's preferred size, so it is resized to
			// fit; only the size is set, not the location.
			var size = _layout.GetPreferredSize(_layout.Size);
			_layout.SetBounds(0, 0, size.Width, size.Height, BoundsSpecified.Size);
		}

		private void UpdateLastPointVisibility()
		{
			// The editor's value is cast straight to bool, so the property must hold a boolean.
			_markerColorEditor.Enabled = (bool)_lastPointEditor.Value;
		}

		private void UpdateWallRangeVisibility()
		{
			// The range limits and backdrop are enabled only while range visibility is true.
			var isEnabled = (bool)_wallRangeVisible.Value;
			_rangeLimits.Enabled = isEnabled;
			_rangeBackdrop.Enabled = isEnabled;
		}

		#endregion

		#region Inner types

		/// <summary>
		/// Shows lower and upper bound editors for the Range property side by side, each bound to
		/// its sub-property on the report item.
		/// </summary>
		private class RangeLimitsEditor : HorizontalPanel
		{
			#region Fields

			private readonly IServiceProvider _serviceProvider;
			private readonly ReportItem _reportItem;
			private readonly PropertyDescriptor _rangeProperty;

			#endregion

			#region Constructors

			public RangeLimitsEditor(IServiceProvider serviceProvider, ReportItem reportItem, PropertyDescriptor rangeProperty)
			{
				// All three arguments are required; null throws before any control is built.
				_serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
				_reportItem = reportItem ?? throw new ArgumentNullException(nameof(reportItem));
				_rangeProperty = rangeProperty ?? throw new ArgumentNullException(nameof(rangeProperty));

				InitializeComponent();
			}

			#endregion

			#region Methods

			private void InitializeComponent()
			{
				using (new SuspendLayoutTransaction(this))
				{
					Dock = DockStyle.Top;

					var sparklineRange = _rangeProperty.GetValue(_reportItem);
					var rangeProperties = _rangeProperty.Converter.GetProperties(sparklineRange);
					var minValueProperty = rangeProperties[SparklineRange.MinValuePropertyName];
					var maxValueProperty = rangeProperties[SparklineRange.MaxValuePropertyName];

					var minValueEditor = new TypedValueEditor(_serviceProvider, ResStore.SparklineSmartPanelLowerBoundLabel, ComponentProperty.Create(minValueProperty, _reportItem));
					minValueEditor.Margin = new Padding(0, 0, 3, 0);

					Controls.Add(minValueEditor);

					var maxValueEditor = new TypedValueEditor(_serviceProvider, ResStore.SparklineSmartPanelUpperBoundLabel, ComponentProperty.Create(maxValueProperty, _reportItem));
					maxValueEditor.Margin = new Padding(3, 0, 0, 0);

					Controls.Add(maxValueEditor);
				}
			}

			#endregion
		}

		#endregion
	}
}
