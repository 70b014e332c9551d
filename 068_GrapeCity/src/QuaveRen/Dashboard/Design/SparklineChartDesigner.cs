/*
 * Provides design-time support for a sparkline report item. Its settings live in the item's
 * CustomData: the dataset name, parameters, filters, and one data row grouping that holds the
 * "sparkline:Value" custom property and the group expressions. Initialize must run first, because
 * it creates that CustomData and grouping and builds the SparklineUI that every glyph and command
 * goes through. Two adorner glyphs, one above the item and one below, accept dropped data fields:
 * one sets the series value and the other appends group expressions. Both go through private
 * designer helpers that raise component-change notifications, and the action-list commands reuse
 * those helpers. The preview is drawn by the sparkline renderer from ISparklineChart members,
 * which evaluate constant expressions and use random stub data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Dashboard.Design.Designers.Sparkline;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Sparkline;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using ResourcesDesign = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
using Trace = System.Diagnostics.Trace;
using TextMetricsProvider = GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider;
using ParameterCollection = GrapeCity.QuaveRen.Dashboard.Design.Designers.Sparkline.ParameterCollection;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using GrapeCity.QuaveRen.Dashboard.Design.Tools;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
	/// <summary>
	/// Designer for the sparkline item. Its explicit ISparklineChart members turn the designer
	/// custom properties into concrete values, so the renderer called from DrawGlyph can read this
	/// designer as if it were a runtime chart.
	/// </summary>
	[ToolboxBitmap(typeof(ResourcesDesign), "Resources.SparklineToolboxIcon.bmp")]
	[DisplayName("Sparkline")]
	[Guid("CB98665A-1FA1-41f6-B4BC-6805826C4292")]
	internal sealed class SparklineChartDesigner :
		ReportItemDesignerBase,
		ISparklineChart, IReportItem, IRenderComponent, IServiceProvider, IDocumentMapItem,
		GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.IWizardProvider,
		GrapeCity.QuaveRen.PageReportModel.IValidateable
	{
		/// <summary>
		/// Runs once per type. It registers a preferred default size chosen by the culture's unit
		/// system: 5cm by 0.75cm for metric, 2in by 0.25in otherwise. When no
		/// DesignerCultureService is registered, no size is recorded and only the resource
		/// injection happens.
		/// </summary>
		static SparklineChartDesigner()
		{
			DesignerCultureService designerCultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			if (designerCultureService != null)
			{
				designerCultureService.AddPreferableComponentSize(typeof(SparklineChartDesigner), designerCultureService.IsMetric ?
					new DesignSize((Length)"5cm", (Length)"0.75cm") :
					new DesignSize((Length)"2in", (Length)"0.25in"));
			}
			EmbeddedResourceManager.InjectTo(typeof(ResourcesDesign));
		}

		/// <summary>
		/// Initializes this behavior.
		/// </summary>
		/// <param name="component">The component instance to initialize the behavior with.</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// CustomData is created when it is absent, so the members below can dereference it
			// without null checks.
			if (ReportItem.CustomData == null)
			{
				ReportItem.CustomData = new CustomData();
			}
			Parameters = new ParameterCollection(ReportItem.CustomData.DataSetParameters, component);
			// SeriesValue, GetGroupingLabels, IsAnyGroupExpression and the grouping helpers all
			// index DataRowGroupings[0] directly, so one grouping is added when the list is empty.
			if (ReportItem.CustomData.DataRowGroupings.Count == 0)
				ReportItem.CustomData.DataRowGroupings.Add(new DataGrouping());
			SupportsComposition = true;
			ActionLists.Add(new SparklineChartActionList(this));
			// _chartUI is assigned last and is never null after Initialize. OnComponentChanged,
			// ControlGlyph and every action-list command dereference it.
			_chartUI = new SparklineUI(this);
		}

		/// <summary>
		/// Checks whether an item can be accepted by this control.
		/// </summary>
		/// <param name="data">
		/// Object that defines the item.
		/// This can be a string name of a font, DataFieldValueResolver or any other object type in future.</param>
		/// <returns>
		/// True if the item can be accepted, False otherwise.
		/// </returns>
		public override CompositionCapabilities CanAccept(object data)
		{
			// Any resolver that reports a data field is accepted outright. All other data,
			// including non-field resolvers, falls through to the base rules.
			IDataFieldValueResolver resolver = data as IDataFieldValueResolver;
			if (resolver != null && resolver.IsDataField())
			{
				return new CompositionCapabilities(true);
			}
			return base.CanAccept(data);
		}

		protected override void OnComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
		{
			base.OnComponentChanged(sender, e);
			// While the data adorners are showing, every component change repaints the chart, so
			// the series and grouping buttons track the stored expressions.
			if (_chartUI.AreAdornersVisible)
				_chartUI.InvalidateChart();
		}

		public override ReportItem Add(Type designerType, DesignPoint location, DesignSize size)
		{
			// This item hosts no child items, so null is returned for any designer type, location
			// or size.
			return null;
		}

		protected override void AddCustomProperties()
		{
			// Each entry below maps a designer property name to a "sparkline:" custom property
			// key, with a type, a category and a default. The defaults are Line, a visible black
			// marker, a "Black, 1pt" line, a "None, Black" fill, a hidden range and a "None, Gray"
			// range backdrop.
			DesignerCustomProperties.Add(CustomProperty.Create(
				SparklineTypePropertyName, "sparkline:Type", typeof(ExpressionInfo),
				Categories.Data,
				new DescriptionAttribute(ResourcesDesign.SparklineTypePropertyDescription),
				new DefaultValueAttribute("Line"),
				new ExpressionBaseTypeAttribute(typeof(SparklineType)),
				new TypeConverterAttribute(typeof(EnumExpressionInfoConverter))));
			DesignerCustomProperties.Add(CustomProperty.Create(
				MarkerVisibilityPropertyName, "sparkline:Marker.Visibility", typeof(bool),
				Categories.Appearance,
				new DescriptionAttribute(ResourcesDesign.SparklineMarkerVisibilityPropertyDescription),
				new DefaultValueAttribute("True")));
			DesignerCustomProperties.Add(CustomProperty.Create(
				MarkerColorPropertyName, "sparkline:Marker.Color", typeof(ExpressionInfo),
				Categories.Appearance,
				new DescriptionAttribute(ResourcesDesign.SparklineMarkerColorPropertyDescription),
				new DefaultValueAttribute("Black"),
				new EditorAttribute(typeof(QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor), typeof(UITypeEditor)),
				new TypeConverterAttribute(typeof(ColorExpressionInfoConverter))));
			// The line style here and the fill style in the next entry are both built over the
			// same "sparkline:ChartStyle" key.
			DesignerCustomProperties.Add(CompoundProperty.Create(
				ChartLineStylePropertyName, new DesignLineStyle(ReportItem, "sparkline:ChartStyle", "Black, 1pt"),
				Categories.Appearance,
				new DescriptionAttribute(ResourcesDesign.SparklineChartLineStylePropertyDescription)));
			DesignerCustomProperties.Add(CompoundProperty.Create(
				ChartFillStylePropertyName, new DesignFillStyle(ReportItem, "sparkline:ChartStyle", "None, Black"),
				Categories.Appearance,
				new DescriptionAttribute(ResourcesDesign.SparklineChartFillStylePropertyDescription)));
			DesignerCustomProperties.Add(CustomProperty.Create(
				MaxColumnWidthPropertyName, "sparkline:MaximumColumnWidth", typeof(ExpressionInfo),
				Categories.Appearance,
				new DescriptionAttribute(ResourcesDesign.SparklineMaxColumnWidthPropertyDescription),
				new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
				new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
				new TypeConverterAttribute(typeof(PositiveNullableLengthExpressionInfoConverter))));
			DesignerCustomProperties.Add(CustomProperty.Create(
				RangeVisibilityPropertyName, "sparkline:RangeVisibility", typeof(bool),
				Categories.Appearance,
				new DescriptionAttribute(ResourcesDesign.SparklineRangeVisibilityPropertyDescription),
				new DefaultValueAttribute("False")));
			DesignerCustomProperties.Add(CompoundProperty.Create(
				RangePropertyName, new SparklineRange(ReportItem, "sparkline:Range", "None, Gray"),
				Categories.Appearance,
				new DescriptionAttribute(ResourcesDesign.SparklineRangePropertyDescription)));
		}

		/// <summary>
		/// Wraps CustomData.DataSetParameters with the component. It is assigned only in Initialize
		/// and stays null before that.
		/// </summary>
		[GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ShadowProperty("DataSetParameters", "The collection of parameters to pass to the dataset.")]
		[Category("Data")]
		[ResourceDescription("SparklineDataSetParametersPropertyDescription")]
		[Editor(typeof(ParameterCollectionEditor), typeof(UITypeEditor))]
		internal ParameterCollection Parameters { get; private set; }

		[GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ShadowProperty("Filters", "A collection of filters to apply to the data region.")]
		[Category("Data")]
		[ResourceDescription("SparklineFiltersPropertyDescription")]
		[Editor(typeof(FilterCollectionEditor), typeof(UITypeEditor))]
		internal List<Filter> Filters => ReportItem.CustomData.Filters.ToList();

		[GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ShadowProperty("DataSetName", "The dataset to use for this data region.")]
		[Category("Data")]
		[ResourceDescription("SparklineDataSetPropertyDescription")]
		[TypeConverter(typeof(DataSetNameConverter))]
		internal string DataSetName
		{
			// Reads and writes CustomData directly, with no component-change notification. Callers
			// that need undo or a repaint must raise one themselves.
			get { return ReportItem.CustomData.DataSetName; }
			set { ReportItem.CustomData.DataSetName = value; }
		}

		[GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ShadowProperty("SeriesValue", "Gets or sets the expression to use for series values.")]
		[Category("Data")]
		[ResourceDescription("SparklineSeriesValuePropertyDescription")]
		[TypeConverter(typeof(VariantExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		internal ExpressionInfo SeriesValue
		{
			get
			{
				// The value is stored as the "sparkline:Value" custom property of the first row
				// grouping. When that property or the grouping is missing, an empty expression is
				// returned instead of null.
				if (ReportItem.CustomData.DataRowGroupings.Count > 0)
				{
					var customProp = ReportItem.CustomData.DataRowGroupings[0].CustomProperties["sparkline:Value"];
					if (customProp != null)
					{
						return customProp.Value;
					}
				}
				return ExpressionInfo.FromString("");
			}
			set
			{
				// The edit is wrapped in OnComponentChanging and OnComponentChanged for the
				// SeriesValue descriptor. The old value is captured before any mutation so the
				// change event reports both values.
				var descriptor = TypeDescriptor.GetProperties(ReportItem).Find(SeriesValuePropertyName, false);
				if (ComponentChangeService != null)
					ComponentChangeService.OnComponentChanging(ReportItem, descriptor);
				var oldValue = SeriesValue;
				var grouping = ReportItem.CustomData.DataRowGroupings[0];
				var customProp = grouping.CustomProperties["sparkline:Value"];
				// A null or empty expression removes the custom property rather than storing it,
				// so the getter then falls back to its empty expression. Clearing a value that is
				// already absent changes nothing but still raises both events.
				if (value == null || IsEmptyExpression(value))
				{
					if (customProp != null)
					{
						ReportItem.CustomData.DataRowGroupings[0].CustomProperties.Remove(customProp);
					}
				}
				else
				{
					// The property is created on first assignment and its value is set again
					// below. The same line therefore covers both the new-property and the
					// existing-property cases.
					if (customProp == null)
					{
						customProp = new CustomPropertyDefinition("sparkline:Value", value);
						grouping.CustomProperties.Add(customProp);
					}
					customProp.Value = value;
				}
				if (ComponentChangeService != null)
					ComponentChangeService.OnComponentChanged(ReportItem, descriptor, oldValue, value);
			}
		}

		#region ISparklineChart

		/// <summary>
		/// Casts to the interface so code in this class can call the explicit ISparklineChart
		/// members.
		/// </summary>
		private ISparklineChart Chart => this;

		SparklineType ISparklineChart.SparklineType
		{
			get
			{
				var sparklineType = (ExpressionInfo)DesignerCustomProperties[SparklineTypePropertyName].GetValue(Component);
				// Only a constant expression is evaluated. A data-bound type expression previews
				// as Line, as does a constant the evaluator maps to the Line fallback.
				return sparklineType.IsConstant ? (SparklineType)EvaluateEnumExpression(sparklineType, SparklineType.Line) : SparklineType.Line;
			}
		}

		Series ISparklineChart.Series
		{
			get
			{
				double[] values;
				// The preview never reads real data. Column and Area charts get 10 values in [0,
				// 100), StackedBar gets the first 8 of those values, Whiskers gets 10 values of
				// -1, 0 or 1, and all other types get 10 values in [-100, 100). The arrays are
				// cached statically, so each type keeps the same shape across repaints and across
				// designers.
				switch (Chart.SparklineType)
				{
					case SparklineType.StackedBar:
						values = StubValues.GetStackedBarValues();
						break;
					case SparklineType.Columns:
					case SparklineType.Area:
						values = StubValues.GetPositiveValues();
						break;
					case SparklineType.Whiskers:
						values = StubValues.GetWiskersValues();
						break;
					default:
						values = StubValues.GetValues();
						break;
				}
				return Series.Create(values);
			}
		}

		bool ISparklineChart.MarkerVisibility
		{
			// Casts the stored value straight to bool, so the custom property must always hold a
			// bool.
			get { return (bool)DesignerCustomProperties[MarkerVisibilityPropertyName].GetValue(Component); }
		}

		Color ISparklineChart.MarkerColor
		{
			get
			{
				var defaultColor = Color.Black;
				var markerColor = (ExpressionInfo)DesignerCustomProperties[MarkerColorPropertyName].GetValue(Component);
				// The evaluated string is converted with Black passed to ToColor as its fallback
				// color.
				return GrapeCity.QuaveRen.Design.Utils.Evaluate<string>(Evaluator, markerColor).ToColor(defaultColor);
			}
		}

		LineStyle ISparklineChart.LineStyle
		{
			get
			{
				var chartStyle = (DesignLineStyle)DesignerCustomProperties[ChartLineStylePropertyName].GetValue(Component);
				return EvaluateDesignLineStyle(chartStyle);
			}
		}

		FillStyle ISparklineChart.FillStyle
		{
			get
			{
				var fillStyle = (DesignFillStyle)DesignerCustomProperties[ChartFillStylePropertyName].GetValue(Component);
				return EvaluateDesignFillStyle(fillStyle);
			}
		}

		Length ISparklineChart.MaximumColumnWidth
		{
			get
			{
				// Starts from 0pt and replaces it only with a constant expression whose value
				// parses to a valid Length. For example, a constant "5pt" gives 5pt, while a
				// data-bound expression or an invalid string leaves 0pt.
				Length maxColumnWidth = (Length)"0pt";
				var maxColumnWidthExpr = (ExpressionInfo)DesignerCustomProperties[MaxColumnWidthPropertyName].GetValue(Component);
				if (maxColumnWidthExpr != null && maxColumnWidthExpr.IsConstant)
				{
					var constWidth = (Length)EvaluateStringExpression(maxColumnWidthExpr);
					if (constWidth.IsValid)
					{
						maxColumnWidth = constWidth;
					}
				}
				return maxColumnWidth;
			}
		}

		GrapeCity.QuaveRen.Rendering.Components.Sparkline.Range ISparklineChart.Range
		{
			get
			{
				var range = (SparklineRange)DesignerCustomProperties[RangePropertyName].GetValue(Component);
				return EvaluateDesignRange(range);
			}
		}

		bool ISparklineChart.RangeVisibility
		{
			get { return (bool)DesignerCustomProperties[RangeVisibilityPropertyName].GetValue(Component); }
		}

		#endregion

		#region IWizardProvider

		GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.IWizardNavigator GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.IWizardProvider.CreateWizard()
		{
			// SmartPanelTarget is HomePage except while OnEditRange or OnEditFilters is showing
			// the UI, so a normal smart-tag open builds the home page wizard.
			switch (SmartPanelTarget)
			{
				case SmartPanelPage.Filters:
					return ChartSmartPanelBuilder.CreateFiltersPageWizard(this);
				case SmartPanelPage.EditGroup:
					return ChartSmartPanelBuilder.CreateGroupEditPageWizard(this);
				default:
					return ChartSmartPanelBuilder.CreateHomePageWizard(this);
			}
		}

		#endregion

		protected override void DrawGlyph(Graphics graphics, Rectangle bounds)
		{
			// The graphics state is saved here and restored in finally, so the twips scaling and
			// the offset rewrite below never reach the caller, even when rendering throws.
			System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
			try
			{
				System.Drawing.RectangleF newBounds = bounds;
				ScaleToTwipsGraphicsAndBound(graphics, ref newBounds);
				System.Drawing.Drawing2D.Matrix matrix = graphics.Transform;

				// Converts the current pixel offset to twips with offset / dpi * 1440. For
				// example, an offset of 96 at 96 DPI becomes 1440.
				float dx = matrix.OffsetX / graphics.DpiX * 1440;
				float dy = matrix.OffsetY / graphics.DpiY * 1440;
				// Appending a translation of (dx - OffsetX, dy - OffsetY) adds to the existing
				// offset, so the resulting offset equals exactly (dx, dy).
				matrix.Translate(dx - matrix.OffsetX, dy - matrix.OffsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
				graphics.Transform = matrix;

				// The context uses the design-time font factory for text metrics. The renderer is
				// looked up for this designer, so it reads the ISparklineChart members defined
				// above.
				GraphicsRenderContext context = new GraphicsRenderContext(
					new TargetDevice(), GraphicsCanvasFactory.Create(graphics, null),
					new TextMetricsProvider(DesignTimeFontFactory.Instance, true), RenderersFactory.Instance,
					null, null, true, true, true);

				RenderersFactory.Instance.GetRenderer<IGraphicsRenderer>(this)
					.Render(context, new LayoutArea(this, newBounds));
			}
			finally
			{
				graphics.Restore(state);
			}
		}

		public override Glyph ControlGlyph
		{
			// Delegates to SparklineUI, which creates the glyph and registers it with the default
			// adorner on the first read.
			get { return _chartUI.ControlGlyph; }
		}

		internal GrapeCity.QuaveRen.Rendering.Components.Sparkline.Range EvaluateDesignRange(SparklineRange designRange)
		{
			// Each bound defaults to the stub series' statistic and is replaced only by a constant
			// expression. For example, a constant lower value of 10 with a data-bound upper value
			// gives the range [10, series max]. Chart.Series builds a new Series on each access,
			// but over the same cached stub array.
			double min = Chart.Series.Statistics.Min;
			if (designRange.LowerValue != null && designRange.LowerValue.IsConstant)
			{
				min = EvaluateDoubleExpression(designRange.LowerValue);
			}

			double max = Chart.Series.Statistics.Max;
			if (designRange.UpperValue != null && designRange.UpperValue.IsConstant)
			{
				max = EvaluateDoubleExpression(designRange.UpperValue);
			}

			return new GrapeCity.QuaveRen.Rendering.Components.Sparkline.Range(min, max, EvaluateDesignFillStyle(designRange.Backdrop));
		}

		private SparklineType GetSparklineType()
		{
			return Chart.SparklineType;
		}

		/// <summary>
		/// Writes the enum through the registered custom property. It returns silently when the
		/// SparklineType property has not been registered.
		/// </summary>
		private void SetSparklineType(SparklineType sparklineType)
		{
			var customProp = DesignerCustomProperties[SparklineTypePropertyName];
			if (customProp == null)
				return;
			customProp.SetValue(Component, sparklineType);
		}

		private string GetSeriesValueLabel(out bool isSelected)
		{
			// isSelected is true only when the current selection is a SelectedObject of type
			// SeriesValue. Selecting the component itself or a grouping button leaves it false.
			isSelected = false;
			var selectedItem = _chartUI.SelectedItem as SparklineUI.SelectedObject;
			if (selectedItem != null)
			{
				isSelected = selectedItem.SelectedType == SparklineUI.SelectedObjectType.SeriesValue;
			}

			var valueExpr = SeriesValue;
			// Returns null for an empty expression, so SeriesValueGlyph draws no button and shows
			// only its caption.
			if (IsEmptyExpression(valueExpr))
			{
				return null;
			}
			return valueExpr.ToString();
		}

		private string[] GetGroupingLabels(out int selectedIndex)
		{
			// selectedIndex stays -1 unless a grouping button is selected. The label array has one
			// slot per group expression, and a null expression leaves a null label in its slot.
			selectedIndex = -1;
			var selectedItem = _chartUI.SelectedItem as SparklineUI.SelectedObject;
			if (selectedItem != null && selectedItem.SelectedType == SparklineUI.SelectedObjectType.GroupingExpression)
			{
				selectedIndex = selectedItem.SelectedIndex;
			}

			var expressions = ReportItem.CustomData.DataRowGroupings[0].Grouping.GroupExpressions;
			var labels = new string[expressions.Count];
			for (int i = 0; i < labels.Length; i++)
			{
				var expr = expressions[i];
				if (expr != null)
				{
					labels[i] = expr.ToString();
				}
			}
			return labels;
		}

		private void SetSeriesValue(ExpressionInfo seriesValueExpr, string dataSetName)
		{
			// A dropped field's dataset is adopted only while the designer has none. An existing
			// dataset is never overwritten here.
			if (string.IsNullOrEmpty(DataSetName) && !string.IsNullOrEmpty(dataSetName))
			{
				DataSetName = dataSetName;
			}
			// Assigning through the SeriesValue property raises the change notifications and
			// applies the empty-expression removal rule.
			SeriesValue = seriesValueExpr;
		}

		private bool IsAnyGroupExpression()
		{
			// SeriesValueGlyph uses this to ask the resolver for an aggregated expression once any
			// grouping exists.
			return ReportItem.CustomData.DataRowGroupings[0].Grouping.GroupExpressions.Count > 0;
		}

		private void AddGroupingExpression(ExpressionInfo valueExpr, string dataSetName)
		{
			if (string.IsNullOrEmpty(DataSetName) && !string.IsNullOrEmpty(dataSetName))
			{
				DataSetName = dataSetName;
			}
			var grouping = ReportItem.CustomData.DataRowGroupings[0].Grouping;
			// The grouping is named only while it holds at most one expression and has no name
			// yet, so an existing name is kept. The expression is appended after the check, and a
			// general component-changed event with no member is raised afterward.
			if (grouping.GroupExpressions.Count <= 1)
			{
				if (string.IsNullOrEmpty(grouping.Name))
				{
					grouping.Name = GrapeCity.QuaveRen.Dashboard.Design.Tools.Utils.GetReportItemGroupingName(ReportItem);
				}
			}
			grouping.GroupExpressions.Add(valueExpr);
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(ReportItem, null, null, null);
		}

		private void RemoveGroupingExpressionAt(int index)
		{
			var grouping = ReportItem.CustomData.DataRowGroupings[0].Grouping;
			// An index outside the current expression list throws ArgumentOutOfRangeException
			// before anything is removed.
			if (index < 0 || index >= grouping.GroupExpressions.Count)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}
			grouping.GroupExpressions.RemoveAt(index);
			// Removing the last expression clears the grouping name. For example, removing index 0
			// from [A] leaves the count at 0 and the name null, so the next AddGroupingExpression
			// assigns a fresh name.
			if (grouping.GroupExpressions.Count <= 0 &&
				!string.IsNullOrEmpty(grouping.Name))
			{
				grouping.Name = null;
			}
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(ReportItem, null, null, null);
		}

		#region IValidateable

		/// <summary>
		/// Retrieves the validation information.
		/// </summary>
		/// <param name="context">A <see cref="ValidationContext"/> object that provides additional context for the current validation action.</param>
		/// <returns>An array of <see cref="ValidationEntry"/> objects.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// Collects every problem instead of stopping at the first one.
			var entries = new List<ValidationEntry>();
			// check dataset name
			if (string.IsNullOrEmpty(DataSetName))
			{
				// The missing-dataset error is added only when Component is a ReportItem, whose
				// Name goes into the message.
				var ri = Component as ReportItem;
				if (ri != null)
				{
					String message = String.Format(ResourcesDesign.SparkLineMustSpecifyDataSet, ri.Name);
					entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
				}
			}
			else if (context.ContextualInformation.Contains("DataSetNames"))
			{
				var dataSetNames = context.ContextualInformation["DataSetNames"] as System.Collections.Specialized.StringCollection;
				if (dataSetNames != null && !dataSetNames.Contains(DataSetName))
				{
					String message = String.Format(ResourcesDesign.SparkLineInvalidDataSet, DataSetName);
					entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
				}
			}

			// Every expression-valued property is passed to CheckIfExpressionIsBad with a label
			// that names where the expression came from. Each call may append its own entries to
			// the shared list.
			var chartStyle = (DesignFillStyle)DesignerCustomProperties[ChartFillStylePropertyName].GetValue(Component);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(chartStyle.FillColor, entries, context, "FillStyle.FillColor", ReportItem);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(chartStyle.GradientEndColor, entries, context, "FillStyle.GradientEndColor", ReportItem);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(chartStyle.GradientStyle, entries, context, "FillStyle.GradientStyle", ReportItem);

			var lineStyle = (DesignLineStyle)DesignerCustomProperties[ChartLineStylePropertyName].GetValue(Component);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(lineStyle.LineColor, entries, context, "LineStyle.LineColor", ReportItem);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(lineStyle.LineWidth, entries, context, "LineStyle.LineWidth", ReportItem);

			var markerColor = (ExpressionInfo)DesignerCustomProperties[MarkerColorPropertyName].GetValue(Component);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(markerColor, entries, context, MarkerColorPropertyName, ReportItem);

			var maxColumnWidth = (ExpressionInfo)DesignerCustomProperties[MaxColumnWidthPropertyName].GetValue(Component);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(maxColumnWidth, entries, context, MaxColumnWidthPropertyName, ReportItem);

			var sparklineRange = (SparklineRange)DesignerCustomProperties[RangePropertyName].GetValue(Component);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(sparklineRange.Backdrop.GradientStyle, entries, context, "Range.GradientStyle", ReportItem);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(sparklineRange.Backdrop.FillColor, entries, context, "Range.FillColor", ReportItem);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(sparklineRange.UpperValue, entries, context, SparklineRange.MaxValuePropertyName, ReportItem);
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(sparklineRange.LowerValue, entries, context, SparklineRange.MinValuePropertyName, ReportItem);

			var seriesValue = SeriesValue;
			GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(seriesValue, entries, context, SeriesValuePropertyName, ReportItem);

			return entries.ToArray();
		}
		#endregion

		#region IServiceProvider

		object IServiceProvider.GetService(Type serviceType)
		{
			throw new NotImplementedException();
		}
		#endregion

		#region IRenderComponent

		IEnumerable<IRenderComponent> IRenderComponent.RenderComponents
		{
			get { throw new NotImplementedException(); }
		}
		#endregion

		#region IDocumentMapItem

		string IDocumentMapItem.Label
		{
			get { throw new NotImplementedException(); }
		}

		#endregion

		#region IReportItem

		/// <summary>
		/// Holds whatever parent the render pipeline assigns, with no further logic.
		/// </summary>
		IRenderComponent IRenderComponent.Parent { get; set; }

		/// <summary>
		/// This designer supplies no renderer of any type through IReportItem.
		/// </summary>
		object IReportItem.GetRenderer(Type rendererType) => null;

		string IReportItem.Name
		{
			get { return Name; }
		}

		void IReportItem.Initialize(IDataScope dataContext, GrapeCity.QuaveRen.Extensibility.Rendering.IPropertyBag properties)
		{
			throw new NotImplementedException();
		}

		ChangeResult IReportItem.OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, GrapeCity.QuaveRen.Extensibility.Rendering.Components.MouseButton button)
		{
			throw new NotImplementedException();
		}

		string IReportItem.DataElementName
		{
			get { throw new NotImplementedException(); }
		}

		DataElementOutput IReportItem.DataElementOutput
		{
			get { throw new NotImplementedException(); }
		}

		GrapeCity.QuaveRen.PageReportModel.Length IReportItem.Top
		{
			get { throw new NotImplementedException(); }
		}

		GrapeCity.QuaveRen.PageReportModel.Length IReportItem.Left
		{
			get { throw new NotImplementedException(); }
		}

		GrapeCity.QuaveRen.PageReportModel.Length IReportItem.Width
		{
			get { throw new NotImplementedException(); }
		}

		GrapeCity.QuaveRen.PageReportModel.Length IReportItem.Height
		{
			get { throw new NotImplementedException(); }
		}

		string IReportItem.Bookmark
		{
			get { throw new NotImplementedException(); }
		}

		string IReportItem.ToolTip
		{
			get { throw new NotImplementedException(); }
		}

		int IReportItem.ZIndex
		{
			get { throw new NotImplementedException(); }
		}

		IStyle IReportItem.Style
		{
			get { throw new NotImplementedException(); }
		}

		bool IReportItem.Hidden
		{
			get { throw new NotImplementedException(); }
		}

		IAction IReportItem.Action
		{
			get { throw new NotImplementedException(); }
		}

		string IReportItem.ToggleItem
		{
			get { throw new NotImplementedException(); }
		}

		bool IReportItem.IsDynamicallyHidden
		{
			get { throw new NotImplementedException(); }
		}

		string IReportItem.StyleName
		{
			get { throw new NotImplementedException(); }
		}

		TargetDeviceKind IReportItem.TargetDevice
		{
			get { throw new NotImplementedException(); }
		}

		bool IReportItem.KeepTogether
		{
			get { throw new NotImplementedException(); }
		}
		#endregion

		#region internal types

		/// <summary>
		/// Supplies a simple set of stub values on values types.
		/// </summary>
		private static class StubValues
		{
			/// <summary>
			/// Ten points for the signed, positive and whisker series. The stacked-bar series takes
			/// eight of them.
			/// </summary>
			private const int N = 10;
			private const double maxValue = 100d;
			private const double minValue = -100d;
			private static readonly Random _rand;
			private static double[] _values;
			private static double[] _positiveValues;
			private static double[] _stackedBarValues;
			private static double[] _whiskersValues;

			static StubValues()
			{
				_rand = new Random();
			}

			public static double[] GetValues()
			{
				if (_values == null)
				{
					_values = new double[N];
					for (int i = 0; i < _values.Length; i++)
					{
						// NextDouble is in [0, 1), so the scaled value is in [-100, 100). For
						// example, 0.25 gives 0.25 * 200 - 100 = -50.
						_values[i] = (_rand.NextDouble() * 2 * maxValue) + minValue;
					}
				}
				return _values;
			}

			public static double[] GetPositiveValues()
			{
				if (_positiveValues == null)
				{
					_positiveValues = new double[N];
					for (int i = 0; i < _positiveValues.Length; i++)
					{
						// Values fall in [0, 100), which keeps Column and Area previews
						// non-negative.
						_positiveValues[i] = _rand.NextDouble() * maxValue;
					}
				}
				return _positiveValues;
			}

			public static double[] GetStackedBarValues()
			{
				if (_stackedBarValues == null)
				{
					// Copies the first 8 positive values, generating them first if needed. Stacked
					// bars and columns therefore show the same numbers.
					_stackedBarValues = new double[8];
					System.Array.Copy(GetPositiveValues(), _stackedBarValues, 8);
				}
				return _stackedBarValues;
			}

			public static double[] GetWiskersValues()
			{
				if (_whiskersValues == null)
				{
					_whiskersValues = new double[N];
					for (int i = 0; i < _whiskersValues.Length; i++)
					{
						double rnd = _rand.NextDouble();
						// Draws of 0.4 or below map to -1, draws of 0.6 or above map to 1, and the
						// band between maps to 0. For example, 0.5 gives 0, which yields roughly
						// 40% losses, 20% ties and 40% wins.
						if (rnd <= 0.4)
						{
							_whiskersValues[i] = -1.0;
						}
						else if (rnd >= 0.6)
						{
							_whiskersValues[i] = 1.0;
						}
						else
						{
							_whiskersValues[i] = 0;
						}
					}
				}
				return _whiskersValues;
			}
		}

		#endregion

		#region SparklineChartActionList
		/// <summary>
		/// Command handlers for the sparkline. GetSortedActionItems collects them through
		/// InferCommandItems from their UICommand attributes, and each handler works through the
		/// owning designer's private helpers.
		/// </summary>
		private sealed class SparklineChartActionList : DesignerActionList
		{
			private readonly SparklineChartDesigner _designer;

			public SparklineChartActionList(SparklineChartDesigner designer)
				: base(designer.Component)
			{
				_designer = designer;
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection actionItems = new DesignerActionItemCollection();
				InferCommandItems(this, actionItems);
				return actionItems;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 26, "UpdateFormattingCommandStatus")]
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 16, "UpdateFormattingCommandStatus")]
			private CommandStatus OnCutOrPaste(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				return CommandStatus.NoError;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateFormattingCommandStatus")]
			private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				// Deleting sub-items applies only while the data adorners are showing. Otherwise
				// the command reports UnsupportedCommand.
				if (!_designer._chartUI.AreAdornersVisible)
					return CommandStatus.UnsupportedCommand;
				var selectedItem = _designer._chartUI.SelectedItem as SparklineUI.SelectedObject;
				if (selectedItem != null)
				{
					if (selectedItem.SelectedType == SparklineUI.SelectedObjectType.SeriesValue)
					{
						// A null value removes the "sparkline:Value" custom property through the
						// setter's clearing path.
						_designer.SeriesValue = null;
					}
					else
					{
						_designer.RemoveGroupingExpressionAt(selectedItem.SelectedIndex);
						// After a removal the stored index may point past the list or at another
						// expression, so the selection falls back to the component.
						_designer._chartUI.SelectedItem = _designer.Component;
					}
				}
				// When the selection is the component itself, nothing is deleted, but NoError is
				// still returned.
				return CommandStatus.NoError;
			}

			private CommandState UpdateFormattingCommandStatus(int cookie)
			{
				// Supported and enabled are computed the same way: both are true only while the
				// adorners are showing and a button sub-item is selected.
				var hasSelection = _designer._chartUI.SelectedItem is SparklineUI.SelectedObject;
				var supported = _designer._chartUI.AreAdornersVisible && hasSelection;
				var enabled = _designer._chartUI.AreAdornersVisible && hasSelection;
				return new CommandState(supported, enabled, false);
			}

			[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 356, null, "Edit Group...", true, false, "")]
			private CommandStatus OnEditRange(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				DesignerActionUIService actionUIService = null;
				if (Component != null && Component.Site != null)
				{
					actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
				}
				if (actionUIService != null)
				{
					try
					{
						// CreateWizard reads SmartPanelTarget while ShowUI builds the panel. The
						// finally block restores HomePage so later smart-tag opens start on the
						// home page, even if ShowUI throws.
						_designer.SmartPanelTarget = SmartPanelPage.EditGroup;
						actionUIService.ShowUI(Component);
					}
					finally
					{
						_designer.SmartPanelTarget = SmartPanelPage.HomePage;
					}
				}
				else
				{
					// Without the action UI service, the failure is only traced and the command
					// still reports NoError.
					Trace.TraceError("DesignerActionUIService is not available.");
				}
				return CommandStatus.NoError;
			}

			[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 61463, "UpdateGridItemsPropertiesStatus")]
			private CommandStatus OnEditFilters(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				DesignerActionUIService actionUIService = null;
				if (Component != null && Component.Site != null)
				{
					actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
				}
				if (actionUIService != null)
				{
					try
					{
						// Same pattern as OnEditRange, but the panel opens on the filters page.
						_designer.SmartPanelTarget = SmartPanelPage.Filters;
						actionUIService.ShowUI(Component);
					}
					finally
					{
						_designer.SmartPanelTarget = SmartPanelPage.HomePage;
					}
				}
				else
				{
					Trace.TraceError("DesignerActionUIService is not available.");
				}
				return CommandStatus.NoError;
			}

			private CommandStatus OnCommandSparklineType(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				return CommandStatus.NoError;
			}

			[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 357, null, "Line", true, false, "UpdateLineType")]
			private CommandStatus OnCommandLineType(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				// Writes only when the type differs, so choosing the current type raises no
				// property change. The other type commands follow the same pattern.
				if (_designer.GetSparklineType() != SparklineType.Line)
				{
					_designer.SetSparklineType(SparklineType.Line);
				}
				return CommandStatus.NoError;
			}

			[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 358, null, "Area", true, false, "UpdateAreaType")]
			private CommandStatus OnCommandAreaType(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (_designer.GetSparklineType() != SparklineType.Area)
				{
					_designer.SetSparklineType(SparklineType.Area);
				}
				return CommandStatus.NoError;
			}

			[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 359, null, "Stacked Bar", true, false, "UpdateStackedBarType")]
			private CommandStatus OnCommandStackedBarType(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (_designer.GetSparklineType() != SparklineType.StackedBar)
				{
					_designer.SetSparklineType(SparklineType.StackedBar);
				}
				return CommandStatus.NoError;
			}

			[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 360, null, "Columns", true, false, "UpdateColumnsType")]
			private CommandStatus OnCommandColumnsType(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (_designer.GetSparklineType() != SparklineType.Columns)
				{
					_designer.SetSparklineType(SparklineType.Columns);
				}
				return CommandStatus.NoError;
			}

			[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 361, null, "Whiskers", true, false, "UpdateWhiskersType")]
			private CommandStatus OnCommandWhiskersType(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (_designer.GetSparklineType() != SparklineType.Whiskers)
				{
					_designer.SetSparklineType(SparklineType.Whiskers);
				}
				return CommandStatus.NoError;
			}

			private CommandState UpdateLineType(int cookie)
			{
				// Passes true only for the currently active type. A data-bound type counts as
				// Line, because GetSparklineType falls back to it.
				return new CommandState(_designer.GetSparklineType() == SparklineType.Line);
			}

			private CommandState UpdateAreaType(int cookie)
			{
				return new CommandState(_designer.GetSparklineType() == SparklineType.Area);
			}

			private CommandState UpdateStackedBarType(int cookie)
			{
				return new CommandState(_designer.GetSparklineType() == SparklineType.StackedBar);
			}

			private CommandState UpdateColumnsType(int cookie)
			{
				return new CommandState(_designer.GetSparklineType() == SparklineType.Columns);
			}

			private CommandState UpdateWhiskersType(int cookie)
			{
				return new CommandState(_designer.GetSparklineType() == SparklineType.Whiskers);
			}
		}
		#endregion

		#region SparklineUI
		/// <summary>
		/// Per-designer UI state: the shared behavior, the lazily created body glyph, the two data
		/// adorner glyphs and the current selection. The selection holds either the designer's
		/// component or a SelectedObject for one button.
		/// </summary>
		private sealed class SparklineUI : ReportItemBaseUI
		{
			private readonly Behavior _behavior;
			private ChartControlGlyph _controlGlyph;

			public SparklineUI(SparklineChartDesigner designer)
				: base(designer)
			{
				// The behavior must exist before the glyphs are created, because the AdornerGlyph
				// base constructor reads chartUI.Behavior.
				_behavior = new SparklineChartBehavior(this);
				Adorner.Glyphs.Add(new SeriesValueGlyph(this));
				Adorner.Glyphs.Add(new GroupingsGlyph(this));
			}

			private SparklineChartDesigner Designer
			{
				get { return (SparklineChartDesigner)base.Designer; }
			}

			private Behavior Behavior
			{
				get { return _behavior; }
			}

			public override Glyph ControlGlyph
			{
				get
				{
					// The first read creates the glyph, registers it with the default adorner
					// and returns it. Later reads return the same glyph.
					if (_controlGlyph == null)
					{
						// The glyph is registered with the default adorner exactly once, when it
						// is created.
						_controlGlyph = new ChartControlGlyph(this);
						Designer.BehaviorService.AddToDefaultAdorner(_controlGlyph);
						return _controlGlyph;
					}
					else
					{
						return _controlGlyph;
					}
				}
			}

			protected override void OnRemoveDataAdorner()
			{
				// Hiding the data adorners clears the selection, so no stale button stays
				// selected.
				SelectedItem = null;
			}

			public object SelectedItem
			{
				get
				{
					return selectedItem;
				}
				set
				{
					// This is reference equality on object. A new SelectedObject is therefore
					// always treated as a change, and each click on a button repaints the chart.
					if (selectedItem == value)
					{
						return;
					}
					selectedItem = value;
					InvalidateChart();
				}
			}
			private object selectedItem;

			#region SparklineChartBehavior
			private sealed class SparklineChartBehavior : LogicalSelectionBehavior
			{
				/// <summary>
				/// Routes mouse and drag events for both the body glyph and the adorner glyphs of
				/// one SparklineUI.
				/// </summary>
				private readonly SparklineUI chartUI;

				public SparklineChartBehavior(SparklineUI chartUI)
				{
					if (chartUI == null)
					{
						throw new ArgumentNullException("chartUI");
					}
					this.chartUI = chartUI;
				}

				private static bool IsMoveable(Cursor cursor)
				{
					// These cursors are the ones a glyph reports over its move or resize handles,
					// which is how mouse-down tells a handle from the chart area.
					return cursor == Cursors.SizeAll || cursor == Cursors.SizeNS || cursor == Cursors.SizeWE ||
						cursor == Cursors.SizeNESW || cursor == Cursors.SizeNWSE;
				}

				public override bool CanMoveGlyph(Glyph glyph)
				{
					// Only the body glyph can be moved, and only while this UI's data adorner is
					// not installed in the behavior service.
					return base.CanMoveGlyph(glyph) && ReferenceEquals(glyph, chartUI.ControlGlyph) &&
						!chartUI.Designer.BehaviorService.Adorners.Contains(chartUI.Adorner);
				}

				public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
				{
					if (!(glyph.ComponentDesigner is SparklineChartDesigner))
					{
						return base.OnMouseDown(glyph, button, mouseLoc);
					}
					// The sub-object under the pointer is selected before any focus or adorner
					// change, so the selection is in place when those changes repaint.
					var objectSelector = glyph as IObjectSelector;
					if (objectSelector != null)
					{
						objectSelector.SelectObjectAtPoint(mouseLoc);
					}
					// The first click only focuses the item. A later click on a move or resize
					// handle hides the data adorners, and a click anywhere else shows them. The
					// base handler runs in every case.
					if (!glyph.ComponentDesigner.Focused)
					{
						glyph.ComponentDesigner.Focus();
					}
					else
					{
						var hitTest = glyph.GetHitTest(mouseLoc);
						if (IsMoveable(hitTest))
						{
							if (chartUI.AreAdornersVisible)
								chartUI.RemoveDataAdorner();
						}
						else
						{
							if (!chartUI.AreAdornersVisible)
								chartUI.AddDataAdorner();
						}
					}
					return base.OnMouseDown(glyph, button, mouseLoc);
				}

				public override void OnDragOver(Glyph glyph, DragEventArgs e)
				{
					if (e == null)
					{
						return;
					}
					// Drops are refused while no move is being tracked, over the body glyph, or
					// with no data. Only data fields are accepted, and the accepted drop info is
					// stored for OnDragDrop.
					if (!TrackingInfo.TrackMove || (glyph is ChartControlGlyph) || e.Data == null)
					{
						e.Effect = DragDropEffects.None;
						return;
					}
					var newDragDrop = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);
					if (newDragDrop.DataFieldValueResolver == null || !newDragDrop.DataFieldValueResolver.IsDataField())
					{
						e.Effect = DragDropEffects.None;
						return;
					}
					DragDrop = newDragDrop;
					e.Effect = DragDrop.Effects;
				}

				public override void OnDragDrop(Glyph glyph, DragEventArgs e)
				{
					var oldDragDrop = DragDrop;
					// Anything other than an active drag that allows copy or move over an adorner
					// glyph is left to the base handler.
					if (!oldDragDrop.Dragging || !TrackingInfo.TrackMove || e == null || (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == DragDropEffects.None)
					{
						base.OnDragDrop(glyph, e);
						return;
					}
					if (glyph == null || (glyph is ChartControlGlyph) || e.Data == null)
					{
						base.OnDragDrop(glyph, e);
						return;
					}
					// The drop info is rebuilt from the final event so the drop location is
					// current. Tracking and drag state are reset before the base handler runs.
					DragDrop = new DefaultControlBehavior.DragDropInfo(this, glyph, e, false);
					DropChartData();
					TrackingInfo = new DefaultControlBehavior.MouseTrackingInfo();
					DragDrop = new DefaultControlBehavior.DragDropInfo();
					base.OnDragDrop(glyph, e);
				}

				private void DropChartData()
				{
					if (DragDrop.DataFieldValueResolver == null || !DragDrop.DataFieldValueResolver.IsDataField())
					{
						Trace.TraceWarning("Invalid data to drop");
						return;
					}
					// Every adorner glyph whose bounds contain the drop point receives the field.
					// The series strip ends where the grouping strip's region begins, so for a
					// non-negative client height a drop reaches at most one glyph.
					foreach (AdornerGlyph glyph in chartUI.Adorner.Glyphs)
					{
						var bounds = glyph.Bounds;
						if (bounds.Contains(DragDrop.Location))
						{
							glyph.AddDataField(DragDrop.DataFieldValueResolver);
						}
					}
				}
			}
			#endregion

			#region ChartControlGlyph
			/// <summary>
			/// Glyph over the item body. Its paint draws the sparkline preview, and clicks on it
			/// select the whole component.
			/// </summary>
			private sealed class ChartControlGlyph : ControlBodyGlyph, IObjectSelector
			{
				private readonly SparklineUI _chartUI;

				public ChartControlGlyph(SparklineUI chartUI)
					: base(chartUI.Designer.BehaviorService, chartUI.Designer, null)
				{
					_chartUI = chartUI;
				}

				public override Behavior Behavior
				{
					get
					{
						if (_chartUI == null)
						{
							return null;
						}
						else
						{
							return _chartUI.Behavior;
						}
					}
				}

				public override Guid UIContext
				{
					get { return new Guid("ea2237e6-fad2-4c38-9786-96f743cf34ab"); }
				}

				public override void Paint(PaintEventArgs pe)
				{
					// The item is painted unless only the selection needs repainting. The base
					// painting is skipped while the data adorners are showing.
					if (!PaintSelectionOnly(pe))
						_chartUI.Designer.OnItemPaint(pe);
					if (!_chartUI.AreAdornersVisible)
						base.Paint(pe);
				}

				public void SelectObjectAtPoint(System.Drawing.Point point)
				{
					// Any point on the body selects the component, never a sub-item.
					_chartUI.SelectedItem = _chartUI.Designer.Component;
				}
			}
			#endregion

			#region AdornerGlyph
			/// <summary>
			/// Shared base for the two data strips. It takes the UI's behavior in its constructor,
			/// ties hit testing to its own bounds and requires subclasses to handle dropped fields
			/// and clicks.
			/// </summary>
			private abstract class AdornerGlyph : Glyph, IObjectSelector
			{
				private readonly SparklineUI _chartUI;

				public abstract void AddDataField(IDataFieldValueResolver resolver);
				public abstract void SelectObjectAtPoint(Point point);

				protected AdornerGlyph(SparklineUI chartUI)
					: base(chartUI.Behavior)
				{
					_chartUI = chartUI;
				}

				protected SparklineUI ChartUI => _chartUI;

				public override Guid UIContext
				{
					get { return new Guid("ea2237e6-fad2-4c38-9786-96f743cf34ab"); }
				}

				public override Control ComponentDesigner
				{
					get { return _chartUI.Designer; }
				}

				public override System.ComponentModel.IComponent Component
				{
					get { return _chartUI.Designer.Component; }
				}

				public override Cursor GetHitTest(Point point)
				{
					// Returns null outside the strip, and the behavior's cursor inside it.
					if (!Bounds.Contains(point))
					{
						return null;
					}
					return Behavior.Cursor;
				}
			}
			#endregion

			#region SeriesValueGlyph
			private sealed class SeriesValueGlyph : AdornerGlyph
			{
				/// <summary>
				/// Filled in by Paint and read by SelectObjectAtPoint. Before the first paint, or
				/// when there is no label, it stays empty and every click selects the component.
				/// </summary>
				private Rectangle itemRect;

				public SeriesValueGlyph(SparklineUI chartUI)
					: base(chartUI)
				{
				}

				public override void Paint(PaintEventArgs pe)
				{
					// The border is drawn on the full bounds and the background 2px inside it.
					// When there is a label, a flat button is drawn and the caption is placed
					// after it. For example, with the inner rectangle at x = 0 and a button width
					// of 60, the button spans 2 to 62 and the caption starts at 63.
					var rect = Bounds;
					pe.Graphics.DrawRectangle(ChartUI.AdornerBorderPen, rect);
					rect.Inflate(-2, -2);
					pe.Graphics.FillRectangle(ChartUI.AdornerBackgroundBrush, rect);

					itemRect = Rectangle.Empty;
					bool isSelected;
					var seriesValueName = ChartUI.Designer.GetSeriesValueLabel(out isSelected);
					var textRect = rect;
					if (!String.IsNullOrEmpty(seriesValueName))
					{
						int[] buttonWidths = ChartUI.GetItemWidths(rect.Width, seriesValueName);
						int x = rect.Left + 2;
						int y = rect.Top + 2;
						int width = buttonWidths[0];
						int height = rect.Height - 4;
						var itemRect0 = itemRect = new Rectangle(x, y, width, height);

						ControlPaint.DrawButton(pe.Graphics, itemRect0, ButtonState.Flat);
						if (isSelected)
						{
							pe.Graphics.DrawRectangle(ChartUI.SelectedAdornerPen, itemRect0);
						}
						itemRect0.Inflate(-ReportItemBaseUI.ItemTextPadding.Width, -ReportItemBaseUI.ItemTextPadding.Height);
						pe.Graphics.DrawString(seriesValueName, ChartUI.AdornerFont,
							ChartUI.AdornerItemTextBrush, itemRect0, ChartUI.HorizontalTextFormat);

						x += buttonWidths[0] + 1;
						textRect.X = x;
						textRect.Width = rect.Width - (textRect.Left - rect.Left);
					}
					// These adjustments apply whether or not a button was drawn, leaving a 2px
					// margin around the caption.
					textRect.Width -= 2;
					textRect.Y += 2;
					textRect.Height -= 4;
					pe.Graphics.DrawString(ResourcesDesign.SeriesValueGlyphValue, ChartUI.AdornerFont,
						ChartUI.AdornerTextBrush, textRect, ChartUI.TextFormat);
				}

				public override void AddDataField(IDataFieldValueResolver resolver)
				{
					ExpressionInfo replacedExpr;
					string replacedDataSet;
					// When group expressions exist, the resolver is asked for an aggregated
					// expression, since the value is then computed per group.
					bool hasAggregate = ChartUI.Designer.IsAnyGroupExpression();
					var newExpr = resolver.ResolveDataFieldValue(ChartUI.Designer.ReportItem, hasAggregate, hasAggregate, out replacedExpr, out replacedDataSet);
					// A null result from the resolver leaves the current series value and dataset
					// untouched.
					if (newExpr != null)
					{
						ChartUI.Designer.SetSeriesValue(newExpr, replacedDataSet);
					}
				}

				public override void SelectObjectAtPoint(Point point)
				{
					if (itemRect.Contains(point))
					{
						ChartUI.SelectedItem = new SelectedObject(SelectedObjectType.SeriesValue, -1);
					}
					else
					{
						ChartUI.SelectedItem = ChartUI.Designer.Component;
					}
				}

				public override Rectangle Bounds
				{
					get
					{
						if (ChartUI.Designer == null)
						{
							return Rectangle.Empty;
						}
						// The strip is DataAdornerHeight tall and sits directly above the item's
						// client rectangle. For example, with a client top of 100 and a height of
						// 20, it spans Y 80 to 100.
						var b = GrapeCity.QuaveRen.Dashboard.Tools.Utils.GetClientRectangle(ChartUI.Designer);
						var rect = new Rectangle(b.Left, b.Top, b.Width, ChartUI.DataAdornerHeight);
						rect.Y -= rect.Height;
						return rect;
					}
				}
			}
			#endregion

			#region GroupingsGlyph
			private sealed class GroupingsGlyph : AdornerGlyph
			{
				/// <summary>
				/// Button widths from the last Paint, used again in SelectObjectAtPoint for hit
				/// testing. The array starts empty, so clicks before the first paint select the
				/// component.
				/// </summary>
				private int[] labelWidths;

				public GroupingsGlyph(SparklineUI chartUI)
					: base(chartUI)
				{
					labelWidths = new int[0];
				}

				public override void Paint(PaintEventArgs pe)
				{
					var rect = Bounds;
					pe.Graphics.DrawRectangle(ChartUI.AdornerBorderPen, rect);
					rect.Inflate(-2, -2);
					pe.Graphics.FillRectangle(ChartUI.AdornerBackgroundBrush, rect);

					int selectedIndex;
					var groupingLabels = ChartUI.Designer.GetGroupingLabels(out selectedIndex);
					var textRect = rect;
					if (groupingLabels != null && groupingLabels.Length > 0)
					{
						// Buttons are laid out left to right with a 1px gap. For example, widths
						// [40, 30] from x = 2 give buttons at 2 to 42 and 43 to 73, with the
						// caption starting at 74.
						labelWidths = ChartUI.GetItemWidths(rect.Width, groupingLabels);
						int x = rect.Left + 2;
						int y = rect.Top + 2;
						int height = rect.Height - 4;
						for (int i = 0; i < labelWidths.Length; i++)
						{
							var itemRect = new Rectangle(x, y, labelWidths[i], height);

							ControlPaint.DrawButton(pe.Graphics, itemRect, ButtonState.Flat);
							if (selectedIndex == i)
							{
								pe.Graphics.DrawRectangle(ChartUI.SelectedAdornerPen, itemRect);
							}
							itemRect.Inflate(-ReportItemBaseUI.ItemTextPadding.Width, -ReportItemBaseUI.ItemTextPadding.Height);
							pe.Graphics.DrawString(groupingLabels[i], ChartUI.AdornerFont, ChartUI.AdornerItemTextBrush, itemRect, ChartUI.HorizontalTextFormat);

							x += labelWidths[i] + 1;
						}
						textRect.X = x;
						textRect.Width = rect.Width - (textRect.Left - rect.Left);
					}
					textRect.Height -= 2;
					textRect.X += 2;
					textRect.Width -= 4;
					pe.Graphics.DrawString(ResourcesDesign.GroupingGlyphValue, ChartUI.AdornerFont,
						ChartUI.AdornerTextBrush, textRect, ChartUI.TextFormat);
				}

				public override void AddDataField(IDataFieldValueResolver resolver)
				{
					ExpressionInfo replacedExpr;
					string replacedDataSet;
					// The resolver is never asked for an aggregate, because group expressions are
					// per-row values.
					var newExpr = resolver.ResolveDataFieldValue(ChartUI.Designer.ReportItem, false, false, out replacedExpr, out replacedDataSet);
					ChartUI.Designer.AddGroupingExpression(newExpr, replacedDataSet);
				}

				public override void SelectObjectAtPoint(Point point)
				{
					// Rebuilds the same geometry as Paint, so the two methods must change together
					// or clicks will select the wrong button.
					var rect = Bounds;
					rect.Inflate(-2, -2);

					int selectedIndex = -1;
					int x = rect.Left + 2;
					int y = rect.Top + 2;
					int height = rect.Height - 4;
					for (int i = 0; i < labelWidths.Length; i++)
					{
						var itemRect = new Rectangle(x, y, labelWidths[i], height);
						if (itemRect.Contains(point))
						{
							selectedIndex = i;
							break;
						}
						x += labelWidths[i] + 1;
					}

					if (selectedIndex >= 0)
					{
						ChartUI.SelectedItem = new SelectedObject(SelectedObjectType.GroupingExpression, selectedIndex);
					}
					else
					{
						ChartUI.SelectedItem = ChartUI.Designer.Component;
					}
				}

				public override Rectangle Bounds
				{
					get
					{
						if (ChartUI.Designer == null)
						{
							return Rectangle.Empty;
						}
						var b = GrapeCity.QuaveRen.Dashboard.Tools.Utils.GetClientRectangle(ChartUI.Designer);
						var rect = new Rectangle(b.Left, b.Top, b.Width, ChartUI.DataAdornerHeight);
						// The strip has the same height as the series strip but starts at the
						// client rectangle's bottom edge. For example, with top 100 and height 20,
						// it starts at Y 120.
						rect.Y += b.Height;
						return rect;
					}
				}
			}
			#endregion

			/// <summary>
			/// Immutable record of a selected button. SelectedIndex is -1 for the series value and
			/// the expression position for a grouping.
			/// </summary>
			internal sealed class SelectedObject
			{
				public readonly SelectedObjectType SelectedType;
				public readonly int SelectedIndex;

				public SelectedObject(SelectedObjectType type, int selectedIndex)
				{
					SelectedType = type;
					SelectedIndex = selectedIndex;
				}
			}

			public enum SelectedObjectType
			{
				SeriesValue,
				GroupingExpression
			}
		}
		#endregion

		/// <summary>
		/// Read by CreateWizard. The edit commands change it only for the duration of a ShowUI
		/// call.
		/// </summary>
		private SmartPanelPage SmartPanelTarget = SmartPanelPage.HomePage;

		private enum SmartPanelPage
		{
			/// <summary>
			/// The default smart tag.
			/// </summary>
			HomePage,

			/// <summary>
			/// The Edit Group smart tag.
			/// </summary>
			EditGroup,

			/// <summary>
			/// The Filters smart tag.
			/// </summary>
			Filters
		}

		private SparklineUI _chartUI;

		#region Constants
		/// <summary>
		/// These names are the keys of the designer custom properties and also serve as labels in
		/// validation entries. SeriesValuePropertyName is also looked up with TypeDescriptor in the
		/// SeriesValue setter.
		/// </summary>
		internal const string SparklineTypePropertyName = "SparklineType";
		internal const string MarkerVisibilityPropertyName = "MarkerVisibility";
		internal const string MarkerColorPropertyName = "MarkerColor";
		internal const string ChartLineStylePropertyName = "LineStyle";
		internal const string ChartFillStylePropertyName = "FillStyle";
		internal const string RangePropertyName = "Range";
		internal const string RangeVisibilityPropertyName = "RangeVisibility";
		internal const string SeriesValuePropertyName = "SeriesValue";
		internal const string MaxColumnWidthPropertyName = "MaximumColumnWidth";
		#endregion
	}
}
