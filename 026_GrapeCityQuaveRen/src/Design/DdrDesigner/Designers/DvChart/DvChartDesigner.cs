/*
 * Provides the design-time designer for a chart report item. Initialize wraps the chart in a
 * DvChartItemDesigner tree of plots, axes, legends, header and footer, and most members use that
 * tree without null checks, so they need Initialize to have run. Fields dragged from the data tree
 * go through Utils.GetFieldValue into encoding designers on SelectedPlot, each change wrapped in a
 * ComponentUpdate scope. SetModel turns a rendered layout model into clickable areas for the
 * AreaAdorner. SelectionChangedCallback keeps the designer's SelectedItem and the host selection
 * service in step and shows or hides the DataAdorner. Plot add and remove notifications come from
 * static PlotCollectionEditor events, are filtered by chart name, and are unsubscribed in Dispose.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using DvAxis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;
using DdrResources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	using BarOption = GrapeCity.QuaveRen.PageReportModel.DV.BarOption;
	/// <summary>
	/// Provides the functionality for design-time QuaveRen chart controls.
	/// </summary>
	[DisplayName("Chart"), ToolboxItem(false), Guid("1891AF09-E7AA-4D69-8225-77CA14F9A635")]
	public sealed class DvChartDesigner : ReportItemDesigner
	{
		/// <summary>
		/// Gets or sets the value indicating whether to enable the execution of the 'RemoveDataAdorner' method.
		/// </summary>
		public bool LockRemoveDataAdorner { get; set; }

		/// <summary>
		/// Returns the axis designers whose Plots list is empty. The result is null rather than
		/// empty when PlotArea or Axes is null.
		/// </summary>
		internal IEnumerable<AxisDesigner> AxesWithoutPlots()
		{
			return this._designer.PlotArea?.Axes?.Where(a => a.Component.Plots.Count == 0);
		}

		internal PlotCollection Plots
		{
			get
			{
				return _designer.Plots;
			}
		}

		/// <summary>
		/// Matches a legend designer by both title and type. When no legend matches, or PlotArea or
		/// Legends is null, it falls back to the chart's global legend.
		/// </summary>
		internal IComponent Legend(string legendTitle, LegendType type)
		{
			return _designer?.PlotArea?.Legends?.FirstOrDefault(x => x.Component.Title == legendTitle && x.Component.Type == type) ??
				(IComponent)_designer.GlobalLegend;
		}

		/// <summary>
		/// Looks a plot designer up by its component name and returns null when no plot has that
		/// name.
		/// </summary>
		internal IComponent Plot(string plotName)
		{
			return _designer?.Plots?.FirstOrDefault(x => x.Component.Name == plotName);
		}

		/// <summary>
		/// Finds the axis of the requested type that lists plotName among its plots. The type is
		/// first swapped for plots with swapped axes, so asking for Y on a swapped plot returns its
		/// X axis.
		/// </summary>
		internal IComponent Axis(string plotName, AxisType type)
		{
			type = GetAxisType(plotName, type);
			return _designer.PlotArea?.Axes?.FirstOrDefault(x => x.Component.Type == type && x.Component.Plots.Contains(plotName));
		}

		/// <summary>
		/// Flips X and Y only when the named plot exists, is a PlotDesigner and its config has
		/// SwapAxes set. For example, SwapAxes true with type X returns Y. Otherwise the type comes
		/// back unchanged.
		/// </summary>
		private AxisType GetAxisType(string plotName, AxisType type)
		{
			if (Plot(plotName) is PlotDesigner p && (p.Config?.Component?.SwapAxes == true))
				type = type == AxisType.Y ? AxisType.X : AxisType.Y;
			return type;
		}

		/// <summary>
		/// Holds the hit regions last given to the AreaAdorner. It stays null until the first
		/// SetModel call.
		/// </summary>
		internal List<Area> Areas;
		/// <summary>
		/// Leaves the adorner alone when the new areas equal the current ones element by element,
		/// so repeated layouts with identical geometry do not rebuild it. Otherwise the new adorner
		/// is built with the current SelectedItem so the existing selection carries over.
		/// </summary>
		internal void SetModel(ChartModel model)
		{
			var areas = CreateAreas(model);
			if (Areas != null && Areas.SequenceEqual(areas))
				return;

			// The old adorner must come off before the field is overwritten, because
			// RemoveAreaAdorner looks it up through AreaAdorner.
			if (AreaAdorner != null)
				RemoveAreaAdorner();

			Areas = areas;
			AreaAdorner = new UI.AreaAdorner(this, Areas, SelectedItem);
			AddAreaAdorner();
		}

		/// <summary>
		/// Does nothing if the adorner is already present, so repeated calls add no duplicates. The
		/// adorner is inserted at index 0, and the designer-action notification fires only while
		/// this designer contains focus. AreaAdorner must be non-null.
		/// </summary>
		public void AddAreaAdorner()
		{
			if (!BehaviorService.Adorners.Contains(AreaAdorner.Adorner))
			{
				BehaviorService.Adorners.Insert(0, AreaAdorner.Adorner);
				if (ContainsFocus)
				{
					NotificationService.OnDesignerActionSelectionChanged(this, ReportItem);
				}
				BehaviorService.Invalidate();
			}
		}

		/// <summary>
		/// Invalidates the behavior service only when the adorner was actually present and has been
		/// removed.
		/// </summary>
		internal void RemoveAreaAdorner()
		{
			if (BehaviorService.Adorners.Contains(AreaAdorner?.Adorner))
			{
				BehaviorService.Adorners.Remove(AreaAdorner?.Adorner);
				BehaviorService.Invalidate();
			}
		}

		/// <summary>
		/// Builds regions in unscaled chart units, so a width of 400 at scaling factor 2 gives a
		/// 200-wide chart rectangle. Header, footer, legends, axes without plots and plot-area
		/// bounds are appended to the end. Axes and plot regions are inserted at index 0, so within
		/// one plot the final order is the plot region, then the X axis, then the Y axis, and later
		/// plots come before earlier ones.
		/// </summary>
		private List<Area> CreateAreas(ChartModel model)
		{
			var scale = ConversionService.ScalingFactor;
			var chartRect = new RectangleF(0f, 0f, Width / scale, Height / scale);
			var areas = new List<Area>();
			if (model.HeaderBounds.HasValue)
				areas.Add(new Area(model.HeaderBounds.Value, _designer.Header));
			if (model.FooterBounds.HasValue)
				areas.Add(new Area(model.FooterBounds.Value, _designer.Footer));

			foreach (var plotArea in model.PlotAreas)
			{
				foreach (var legendModel in plotArea.Legends)
				{
					// Clips legend bounds to the chart rectangle. A legend lying fully outside the
					// chart gets RectangleF.Empty.
					var area = new Area(RectangleF.Intersect(legendModel.Bounds, chartRect), Legend(legendModel.Title, legendModel.Type));
					areas.Add(area);
				}
				foreach (var plotModel in plotArea.Plots)
				{
					var plotDesigner = Plot(plotModel.Name) as PlotDesigner;
					var isRadial = plotDesigner?.Component.Config.Radial == true;
					var isSwapped = plotDesigner?.Component.Config.SwapAxes == true;
					// Adds the Y axis whenever its bounds exist. The X axis below is skipped for
					// radial plots.
					IComponent axisComponent = Axis(plotModel.Name, AxisType.Y);
					if (plotModel.AxisYBounds.HasValue && axisComponent != null)
						areas.Insert(0, new Area(plotModel.AxisYBounds.Value, axisComponent));

					// axisComponent is reused here. After this block it holds the X axis (possibly
					// null) when X bounds exist and the plot is not radial; otherwise it still
					// holds the Y axis. The area branch below reads its Reversed flag.
					if (plotModel.AxisXBounds.HasValue && !isRadial)
					{
						axisComponent = Axis(plotModel.Name, AxisType.X);
						if (axisComponent != null)
							areas.Insert(0, new Area(plotModel.AxisXBounds.Value, axisComponent));
					}
					if (plotDesigner != null && plotModel.PointsCount > 0)
					{
						// Takes the union of all point rectangles, which is the bounding box of
						// the plotted points.
						var pointsRegion = plotModel.Points.Aggregate(RectangleF.Union);
						// Combines the X axis's horizontal span with the Y axis's vertical span,
						// and missing bounds count as zeros. For example, X axis bounds (50, 300,
						// 400, 20) and Y axis bounds (30, 10, 20, 290) give (50, 10, 400, 290).
						var regionRect = new RectangleF((plotModel.AxisXBounds ?? RectangleF.Empty).X,
														(plotModel.AxisYBounds ?? RectangleF.Empty).Y,
														(plotModel.AxisXBounds ?? RectangleF.Empty).Width,
														(plotModel.AxisYBounds ?? RectangleF.Empty).Height);
						if (isRadial)
						{
							// A radial plot has no axis region, so its points' bounding box is
							// clipped to the whole chart placed at the origin.
							areas.Insert(0, new Area(RectangleF.Intersect(new RectangleF(0, 0, chartRect.Width, chartRect.Height), pointsRegion), plotDesigner));
						}
						else if (plotDesigner.Component.Type != ChartType.Area)
						{
							// For non-area types, the clickable region is the points' bounding box
							// clipped to the axis region.
							areas.Insert(0, new Area(RectangleF.Intersect(regionRect, pointsRegion), plotDesigner));
						}
						else
						{
							// Area charts fill from the axis baseline to the data, so the region
							// runs from one edge of the axis region to the far edge of the points.
							// The reversal flag comes from whichever axis axisComponent holds at
							// this point.
							bool reverceArea = (axisComponent != null) && (axisComponent as AxisDesigner).Component.Reversed;
							// With regionRect (50, 10, 400, 290) and points (60, 100, 380, 150),
							// unswapped and not reversed gives (50, 100, 400, 200): from the top
							// of the points to the bottom. Unswapped and reversed runs from the
							// top down to the points' bottom edge. Swapped with points (60, 20,
							// 200, 270) gives width 60 - 50 + 200 = 210, so (50, 10, 210, 290).
							// Swapped and reversed runs from the points' left edge to the region's
							// right edge.
							areas.Insert(0, new Area(RectangleF.Intersect(regionRect, new RectangleF(
															((isSwapped && reverceArea) ? pointsRegion.X : regionRect.X),
															((isSwapped || reverceArea) ? regionRect.Y : pointsRegion.Y),
															isSwapped ? (reverceArea ? regionRect.Width - pointsRegion.X + regionRect.X : pointsRegion.X - regionRect.X + pointsRegion.Width) : regionRect.Width,
															!isSwapped ? (reverceArea ? pointsRegion.Y - regionRect.Y + pointsRegion.Height : regionRect.Height) : regionRect.Height)),
															plotDesigner));
						}

					}
				}
				// Axes without plots take the bounds of this plot area's first plot. They come
				// from the designer's single PlotArea, whichever model plot area is being
				// processed.
				var firstPlot = plotArea.Plots.FirstOrDefault();
				if (firstPlot != null)
				{
					// Swapped when GetAxisType maps X to Y. The XOR below then gives an X-type
					// axis the Y bounds. For example, with isSwapped true, X ^ true is false, so
					// the Y bounds are used.
					var isSwapped = GetAxisType(firstPlot.Name, AxisType.X) != AxisType.X;
					AxesWithoutPlots().ForEach(a => areas.Add(new Area(
						a.Component.Type == AxisType.X ^ isSwapped ? (firstPlot.AxisXBounds ?? RectangleF.Empty) : (firstPlot.AxisYBounds ?? RectangleF.Empty),
						a)));
				}

				// The plot area's own bounds come after its legends and axes in the list.
				areas.Add(new Area(plotArea.Bounds, _designer.PlotArea));
			}
			return areas;
		}


		/// <summary>
		/// Gets or sets the value indicating whether to show the 'Chart Type Selector'.
		/// </summary>
		public bool ShowChartTypeSelector
		{
			get
			{
				// The flag is stored on the report item, not on the designer.
				return ReportItem.DisplayTypeSelector;
			}
			set
			{
				// Turning the selector off removes its glyph and registers the chart body glyph at
				// most once. Turning it on adds nothing here, because the ControlGlyph getter
				// creates the selector glyph when it is first read.
				ReportItem.DisplayTypeSelector = value;
				if (!value)
				{
					BehaviorService.RemoveGlyph(_chartTypeSelectorGlyph);
					if (_controlGlyph == null)
					{
						_controlGlyph = new ChartBodyGlyph(this);
						BehaviorService.AddToDefaultAdorner(_controlGlyph);
					}
				}
				BehaviorService.Invalidate();
			}
		}

		/// <summary>
		/// Gets control glyph for embedded chart.
		/// </summary>
		public override Glyph ControlGlyph
		{
			get
			{
				// Each glyph is created and added to the default adorner on first use, then cached
				// in its field for later reads.
				if (ShowChartTypeSelector)
				{
					if (_chartTypeSelectorGlyph == null)
					{
						_chartTypeSelectorGlyph = CreateTypeSelectorGlyph();
						BehaviorService.AddToDefaultAdorner(_chartTypeSelectorGlyph);
					}

					return _chartTypeSelectorGlyph;
				}

				if (_controlGlyph == null)
				{
					_controlGlyph = new ChartBodyGlyph(this);
					BehaviorService.AddToDefaultAdorner(_controlGlyph);
				}

				return _controlGlyph;
			}
		}

		private TypeSelectorGlyph CreateTypeSelectorGlyph()
		{
			// Lists six chart choices. Each pairs a caption, an icon made transparent and a
			// DvChartTemplateType, and the glyph shares the lazily created Behavior.
			var elementTypes = new List<TypeInfo>
			{
				new TypeInfo(CommonResources.Column, DdrResources.MakeTransparent(CommonResources.DvChartColumn), DvChartTemplateType.Column, null),
				new TypeInfo(CommonResources.Bar, DdrResources.MakeTransparent(CommonResources.DvChartBar), DvChartTemplateType.Bar, null),
				new TypeInfo(CommonResources.Line, DdrResources.MakeTransparent(CommonResources.DvChartLine), DvChartTemplateType.Line, null),
				new TypeInfo(CommonResources.Area, DdrResources.MakeTransparent(CommonResources.DvChartArea), DvChartTemplateType.Area, null),
				new TypeInfo(CommonResources.Pie, DdrResources.MakeTransparent(CommonResources.DvChartPie), DvChartTemplateType.Pie, null),
				new TypeInfo(CommonResources.Scatter, DdrResources.MakeTransparent(CommonResources.DvChartScatter), DvChartTemplateType.Scatter, null),
			};
			return new TypeSelectorGlyph(this, Behavior, elementTypes);
		}

		/// <summary>
		/// Used to access report item object related to this designer.
		/// </summary>
		public new QuaveRen.PageReportModel.DV.Chart ReportItem
		{
			get
			{
				// Returns null when the base report item is not a chart.
				return base.ReportItem as PageReportModel.DV.Chart;
			}
		}

		private ChartBehavior _behavior;
		internal ChartBehavior Behavior
		{
			get
			{
				// Creates the behavior on first access and reuses it afterwards.
				return _behavior ?? (_behavior = new ChartBehavior(this));
			}
		}

		internal Extensibility.Rendering.Components.DV.IChart DesignTimeChart
		{
			get
			{
				// Builds a new wrapper on every read, so two reads return different objects.
				return new Component.DesignTimeDvChart(ReportItem, _designer.Site);
			}
		}

		/// <summary>
		/// Maps each legend type to the plot types that can use it. Color covers all twelve listed
		/// types, Shape only Line and Scatter, Size only Line and Bubble. For example, [Line]
		/// supports all three legend types, while [Pie] supports only Color.
		/// </summary>
		private readonly Dictionary<LegendType, List<PlotChartType>> _supportPlotTypes =
		new Dictionary<LegendType, List<PlotChartType>>
		{
			{
				LegendType.Color,
				new List<PlotChartType>
				{
					PlotChartType.Bar,
					PlotChartType.Column,
					PlotChartType.Area,
					PlotChartType.Bubble,
					PlotChartType.Funnel,
					PlotChartType.Gantt,
					PlotChartType.Pie,
					PlotChartType.Pyramid,
					PlotChartType.Line,
					PlotChartType.Scatter,
					PlotChartType.PolarBar,
					PlotChartType.PolarColumn
				}
			},
			{
				LegendType.Shape,
				new List<PlotChartType> { PlotChartType.Line, PlotChartType.Scatter }
			},
			{
				LegendType.Size,
				new List<PlotChartType> { PlotChartType.Line, PlotChartType.Bubble }
			}
		};

		/// <summary>
		/// Takes a snapshot of the current legends, clears them, and keeps those whose type is
		/// still supported, duplicates of a type included. It then creates one default legend for
		/// each supported type that none of the kept legends has, and adds everything back with
		/// kept legends first. For example, Color and Shape legends with plot types [Bubble] keep
		/// Color and create Size.
		/// </summary>
		private void UpdateLegends(List<PlotChartType> plotTypes)
		{
			LegendOption CreateLegend(LegendType type)
			{
				var legend = ReportItem.CreateLegend();
				legend.Type = type;
				return legend.SetDefault();
			}

			var currentLegends = GetLegends();
			RemoveAllLegends();
			var legendTypes = GetSupportLegends(plotTypes);
			var legends = currentLegends.Where(l => legendTypes.Contains(l.Type)).ToList();
			var needToCreateLegends = legendTypes.Except(legends.Select(l => l.Type).Distinct());
			legends.AddRange(needToCreateLegends.Select(CreateLegend));
			AddLegends(legends);
		}

		/// <summary>
		/// Collects each supported legend type once. An empty plotTypes list gives an empty result,
		/// and UpdateLegends then leaves the chart with no legends.
		/// </summary>
		private List<LegendType> GetSupportLegends(List<PlotChartType> plotTypes)
		{
			var legendTypes = new List<LegendType>();
			foreach (var plotType in plotTypes)
			{
				foreach (var info in _supportPlotTypes)
				{
					if (info.Value.Contains(plotType) && !legendTypes.Contains(info.Key))
					{
						legendTypes.Add(info.Key);
					}
				}
			}
			return legendTypes;
		}

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">The IComponent to associate with the designer.</param>
		public override void Initialize(IComponent component)
		{
			// The base call must come first, because ReportItem below reads base.ReportItem.
			base.Initialize(component);

			AccessibleName = component.Site.Name;

			// The designer tree must exist before the data adorner's visibility is set, because
			// SelectedPlot reads _designer.Plots.
			_designer = new DvChartItemDesigner(ReportItem);
			GrabProperties(_designer);
			DataAdorner = new DataAdorner(this);
			if (SelectedPlot != null)
				DataAdorner.SetVisibility(SelectedPlot.Component.PlotChartType);
			ActionLists.Add(new ChartActionList(this));

			// These events are static and shared by every chart designer, so each handler ignores
			// events carrying another chart's name.
			PlotCollectionEditor.AddedPlot += OnAddedPlot;
			PlotCollectionEditor.RemovedPlot += OnRemovedPlot;

			AttachEvents();
		}

		private void OnRemovedPlot(string plotName, string chartName)
		{
			// Handles only events for this chart, matched by report item name.
			if (ReportItem.Name != chartName)
				return;

			using (new ComponentUpdate(Component))
			{
				// ToList takes a snapshot, so removing axes inside the loop does not change the
				// sequence being iterated.
				var axes = ReportItem.PlotArea?.Axes?.Where(a => a.Plots.Contains(plotName))?.ToList();
				foreach (var axis in axes)
				{
					// An axis serving only this plot is removed, while a shared axis just drops
					// the name. For example, Plots ["p1", "p2"] becomes ["p2"] when p1 is removed.
					if (axis.Plots.Count == 1)
						RemoveAxis(axis);
					else
						axis.Plots.Remove(plotName);
				}

				// Legends are recomputed from the distinct plot types that remain.
				var plotTypes = ReportItem.Plots.Select(p => p.PlotChartType).Distinct().ToList();
				UpdateLegends(plotTypes);
			}
		}

		private void OnAddedPlot(string plotName, string chartName)
		{
			if (ReportItem.Name != chartName)
				return;

			using (new ComponentUpdate(Component))
			{
				// Applies the Column template to a fresh default plot with the new name to get a
				// matching X and Y axis pair. Only the axes are added here.
				var templateData = UI.TemplateManager.ApplyTemplate(new PageReportModel.DV.Plot { Name = plotName }.SetDefault(), null, null, DvChartTemplateType.Column);
				AddAxis(templateData.AxisX);
				AddAxis(templateData.AxisY);
				var plotTypes = ReportItem.Plots.Select(p => p.PlotChartType).Distinct().ToList();
				// Adds the template plot's type to the list so the legends cover it. A duplicate
				// type is harmless, because GetSupportLegends adds each legend type once.
				plotTypes.Add(templateData.Plot.PlotChartType);
				UpdateLegends(plotTypes);
			}
		}

		internal UI.DataAdorner DataAdorner;
		internal UI.AreaAdorner AreaAdorner;

		/// <summary>
		/// Reads DataAdorner without a null check, so it needs Initialize to have run.
		/// </summary>
		public bool DataAdornersVisible { get { return BehaviorService.Adorners.Contains(DataAdorner.Adorner); } }

		/// <summary>
		/// The root of the design-time tree, created in Initialize.
		/// </summary>
		private DvChartItemDesigner _designer;

		private ChartBodyGlyph _controlGlyph;
		private TypeSelectorGlyph _chartTypeSelectorGlyph;

		IComponent _selectedItem;

		public IComponent SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			// Setting null selects the chart itself rather than leaving no selection; a
			// plot selection also becomes the selected plot and drives data adorner visibility.
			set
			{
				if (!Equals(_selectedItem, value))
				{
					if (value == null)
						_selectedItem = _designer.Component;
					else
						_selectedItem = value;

					// _selectedPlot changes only when a plot is selected, so selecting an axis or
					// legend keeps the previous plot as SelectedPlot.
					if (_selectedItem is PlotDesigner plotDesigner)
					{
						_selectedPlot = plotDesigner;
						DataAdorner.SetVisibility(_selectedPlot.Component.PlotChartType);
					}
					// The notification and repaint happen only when the selection actually
					// changes.
					NotificationService.OnDesignerActionSelectionChanged(this, _selectedItem);
					BehaviorService.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets the designer host service.
		/// </summary>
		/// <returns>Returns the IDesignerHost.</returns>
		protected IDesignerHost GetDesignerHost()
		{
			// Returns null when the host service is not available.
			return GetService(typeof(IDesignerHost)) as IDesignerHost;
		}

		/// <summary>
		/// Used to access the IDesignerHost for QuaveRen designer
		/// </summary>
		public IDesignerHost DesignerHost
		{
			get
			{
				return GetDesignerHost();
			}
		}

		/// <summary>
		/// When this is null, SelectedPlot falls back to the first plot. RemovePlot clears it when
		/// the selected plot is removed.
		/// </summary>
		private PlotDesigner _selectedPlot;

		internal PlotDesigner SelectedPlot
		{
			get
			{
				if (_selectedPlot != null)
					return _selectedPlot;

				// Returns null when the chart has no plots.
				return _designer.Plots.FirstOrDefault();
			}
		}

		internal ValueAggregateEncodingDesigner GetPlotValue(int index)
		{
			// These index accessors require a non-null SelectedPlot and an index inside the
			// collection's range.
			return SelectedPlot.Encodings.Values[index];
		}

		internal ExpressionDesigner GetPlotCategoryValue(int index)
		{
			return SelectedPlot.Encodings.Category.Values[index];
		}

		internal DetailEncodingDesigner GetPlotDetails(int index)
		{
			return SelectedPlot.Encodings.Details[index];
		}
		internal ExpressionDesigner GetPlotColorValue(int index)
		{
			return SelectedPlot.Encodings.Color.Values[index];
		}

		internal ExpressionDesigner GetPlotShapeValue(int index)
		{
			return SelectedPlot.Encodings.Shape.Values[index];
		}

		internal ExpressionDesigner GetPlotSizeValue(int index)
		{
			return SelectedPlot.Encodings.Size.Values[index];
		}

		/// <summary>
		/// Returns one ToString label per value and reports the last index that matches
		/// SelectedItem, or -1 when none does. This method compares with Equals, while the label
		/// methods below match by reference only.
		/// </summary>
		internal List<string> GetPlotValuesLabel(out int selectedItemIndex)
		{
			selectedItemIndex = -1;
			var output = new List<string>();
			if (SelectedPlot == null) return output;
			for (var i = 0; i < SelectedPlot.Encodings.Values.Count; i++)
			{
				if (Equals(SelectedPlot.Encodings.Values[i], SelectedItem))
				{
					selectedItemIndex = i;
				}
				output.Add(SelectedPlot.Encodings.Values[i].ToString());
			}
			return output;
		}

		/// <summary>
		/// Uses the same pattern for category values: an empty list and index -1 when no plot
		/// exists.
		/// </summary>
		internal List<string> GetPlotCategoryValueLabel(out int selectedItemIndex)
		{
			selectedItemIndex = -1;
			var output = new List<string>();
			if (SelectedPlot == null) return output;
			for (var i = 0; i < SelectedPlot.Encodings.Category.Values.Count; i++)
			{
				if (ReferenceEquals(SelectedPlot.Encodings.Category.Values[i], SelectedItem))
				{
					selectedItemIndex = i;
				}
				output.Add(SelectedPlot.Encodings.Category.Values[i].ToString());
			}
			return output;
		}

		internal List<string> GetPlotDetailsLabel(out int selectedItemIndex)
		{
			selectedItemIndex = -1;
			var output = new List<string>();
			if (SelectedPlot == null) return output;
			for (var i = 0; i < SelectedPlot.Encodings.Details.Count; i++)
			{
				if (ReferenceEquals(SelectedPlot.Encodings.Details[i], SelectedItem))
				{
					selectedItemIndex = i;
				}
				output.Add(SelectedPlot.Encodings.Details[i].ToString());
			}
			return output;
		}

		internal List<string> GetPlotColorValueLabel(out int selectedItemIndex)
		{
			selectedItemIndex = -1;
			var output = new List<string>();
			if (SelectedPlot == null) return output;
			for (var i = 0; i < SelectedPlot.Encodings.Color.Values.Count; i++)
			{
				if (ReferenceEquals(SelectedPlot.Encodings.Color.Values[i], SelectedItem))
				{
					selectedItemIndex = i;
				}
				output.Add(SelectedPlot.Encodings.Color.Values[i].ToString());
			}
			return output;
		}

		internal List<string> GetPlotShapeValueLabel(out int selectedItemIndex)
		{
			selectedItemIndex = -1;
			var output = new List<string>();
			if (SelectedPlot == null) return output;
			for (var i = 0; i < SelectedPlot.Encodings.Shape.Values.Count; i++)
			{
				if (ReferenceEquals(SelectedPlot.Encodings.Shape.Values[i], SelectedItem))
				{
					selectedItemIndex = i;
				}
				output.Add(SelectedPlot.Encodings.Shape.Values[i].ToString());
			}
			return output;
		}

		internal List<string> GetPlotSizeValueLabel(out int selectedItemIndex)
		{
			selectedItemIndex = -1;
			var output = new List<string>();
			if (SelectedPlot == null) return output;
			for (var i = 0; i < SelectedPlot.Encodings.Size.Values.Count; i++)
			{
				if (ReferenceEquals(SelectedPlot.Encodings.Size.Values[i], SelectedItem))
				{
					selectedItemIndex = i;
				}
				output.Add(SelectedPlot.Encodings.Size.Values[i].ToString());
			}
			return output;
		}

		/// <summary>
		/// Resolves the dragged field into an expression, lets the first dataset seen become the
		/// chart's dataset, and adds the value without aggregation. The nested ComponentUpdate
		/// scopes group the changes under the outer scope.
		/// </summary>
		internal void AddDataToPlotValues(Services.Data.DataObjectNavigator navigator)
		{
			using (new ComponentUpdate(Component))
			{
				var exp = Utils.GetFieldValue(ReportItem, navigator, false, true, out ExpressionInfo fieldName, out string dataSetName);
				SetDataSetName(dataSetName);
				AddValueToPlot(exp, AggregateType.None);
			}
		}

		/// <summary>
		/// The remaining drop handlers follow the same resolve, set-dataset and add sequence for
		/// their encoding.
		/// </summary>
		internal void AddDataToPlotCategory(Services.Data.DataObjectNavigator navigator)
		{
			using (new ComponentUpdate(Component))
			{
				var exp = Utils.GetFieldValue(ReportItem, navigator, false, true, out ExpressionInfo fieldName, out string dataSetName);
				SetDataSetName(dataSetName);
				AddCategoryValueToPlot(exp);
			}
		}

		internal void AddDataToPlotDetails(Services.Data.DataObjectNavigator navigator)
		{
			using (new ComponentUpdate(Component))
			{
				var exp = Utils.GetFieldValue(ReportItem, navigator, false, true, out ExpressionInfo fieldName, out string dataSetName);
				SetDataSetName(dataSetName);
				AddDetailsToPlot(exp);
			}
		}

		internal void AddDataToPlotColor(Services.Data.DataObjectNavigator navigator)
		{
			using (new ComponentUpdate(Component))
			{
				var exp = Utils.GetFieldValue(ReportItem, navigator, false, true, out ExpressionInfo fieldName, out string dataSetName);
				SetDataSetName(dataSetName);
				AddColorValueToPlot(exp);
			}
		}

		internal void AddDataToPlotShape(Services.Data.DataObjectNavigator navigator)
		{
			using (new ComponentUpdate(Component))
			{
				var exp = Utils.GetFieldValue(ReportItem, navigator, false, true, out ExpressionInfo fieldName, out string dataSetName);
				SetDataSetName(dataSetName);
				AddShapeValueToPlot(exp);
			}
		}

		internal void AddDataToPlotSize(Services.Data.DataObjectNavigator navigator)
		{
			using (new ComponentUpdate(Component))
			{
				var exp = Utils.GetFieldValue(ReportItem, navigator, false, true, out ExpressionInfo fieldName, out string dataSetName);
				SetDataSetName(dataSetName);
				AddSizeValueToPlot(exp);
			}
		}

		/// <summary>
		/// The field index is the current value count, so the first value gets index 0 and the
		/// third gets 2. Adding the designer to the host container gives the new value a site, so
		/// it can be selected like the axes and legends.
		/// </summary>
		internal void AddValueToPlot(ExpressionInfo dataValue, AggregateType aggregate)
		{
			using (new ComponentUpdate(this.Component))
			{
				var value = new ValueAggregateEncodingDesigner(
					new PageReportModel.DV.ValueAggregateEncoding()
					{
						Aggregate = aggregate,
						Field = EncodingFieldExtensions.CreateEncodingField(SelectedPlot.Component.PlotChartType, dataValue, SelectedPlot.Encodings.Values.Count)
					}, ReportItem);
				SelectedPlot.Encodings.Values.AddWithNotify(value);
				this.DesignerHost.Container.Add(value);
			}
		}

		internal void AddPlot(PageReportModel.DV.Plot plot)
		{
			using (new ComponentUpdate(this.Component))
			{
				// Unlike axes, legends and values, the plot designer is not added to the host
				// container here.
				var plotDesigner = new PlotDesigner(plot, ReportItem);
				_designer.Plots.AddWithNotify(plotDesigner);
			}
		}

		internal void AddAxis(DvAxis axis)
		{
			using (new ComponentUpdate(this.Component))
			{
				var axisDesigner = new AxisDesigner(axis, ReportItem);
				// Assumes the designer tree has a PlotArea.
				_designer.PlotArea.Axes.AddWithNotify(axisDesigner);
				this.DesignerHost.Container.Add(axisDesigner);
			}
		}

		internal void SetBar(BarOption bar)
		{
			using (new ComponentUpdate(Component))
			{
				// Copies five bar settings from the template, writing each through the designer's
				// Bar property objects rather than assigning them directly.
				_designer.Bar.Width.SetValue(ReportItem.Bar, bar.Width);
				_designer.Bar.BottomWidth.SetValue(ReportItem.Bar, bar.BottomWidth);
				_designer.Bar.NeckHeight.SetValue(ReportItem.Bar, bar.NeckHeight);
				_designer.Bar.TopWidth.SetValue(ReportItem.Bar, bar.TopWidth);
				_designer.Bar.Overlap.SetValue(ReportItem.Bar, bar.Overlap);
			}
		}

		internal void RemoveAxis(DvAxis axis)
		{
			// Finds the designer by reference to its model axis. When nothing matches, nothing
			// changes, and the removed designer is not destroyed in the host.
			var designerAxis = _designer.PlotArea.Axes.Where(a => a.Component == axis).FirstOrDefault();
			if (designerAxis != null)
			{
				_designer.PlotArea.Axes.Remove(designerAxis);
			}
		}

		internal void RemovePlot(PageReportModel.DV.Plot plot)
		{
			var designerPlot = _designer.Plots.Where(a => a.Component == plot).FirstOrDefault();
			// Clearing the cached selection makes SelectedPlot fall back to the first remaining
			// plot.
			if (ReferenceEquals(_selectedPlot, designerPlot))
			{
				_selectedPlot = null;
			}
			if (designerPlot != null)
			{
				_designer.Plots.Remove(designerPlot);
			}
		}

		internal List<LegendOption> GetLegends()
		{
			// Returns a new list, so it survives the RemoveAllLegends call that UpdateLegends
			// makes straight after taking it.
			return _designer.PlotArea.Legends.Select(a => a.Component).ToList();
		}

		internal void RemoveAllLegends()
		{
			// Clears the designer collection without destroying the legend components in the host.
			_designer.PlotArea.Legends.Clear();
		}

		internal void AddLegend(LegendOption legend)
		{
			using (new ComponentUpdate(this.Component))
			{
				var legendDesigner = new LegendDesigner(legend);
				_designer.PlotArea.Legends.AddWithNotify(legendDesigner);
				this.DesignerHost.Container.Add(legendDesigner);
			}
		}

		internal void AddLegends(List<LegendOption> legends)
		{
			foreach (var legend in legends)
			{
				this.AddLegend(legend);
			}
		}

		internal void AddCategoryValueToPlot(ExpressionInfo dataValue)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Category.Values.AddItem(dataValue, DesignerHost);
			}
		}

		private GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding.GroupType GetGroupType(PlotChartSubtype subtype)
		{
			// Stacked subtypes group details as Stack, and every other subtype uses None.
			switch (subtype)
			{
				case PlotChartSubtype.Stacked:
					return GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding.GroupType.Stack;
				default:
					return GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding.GroupType.None;
			}
		}

		internal void AddDetailsToPlot(ExpressionInfo dataValue)
		{
			using (new ComponentUpdate(this.Component))
			{
				// The group type comes from the plot's subtype at the moment the detail is added.
				var detailEncoding = new DetailEncodingDesigner(new PageReportModel.DV.ValueAggregateEncoding.DetailEncoding
				{
					Group = GetGroupType(SelectedPlot.Component.PlotChartSubtype),
					Field = new SimpleField { Value = new ExpressionInfoCollection { dataValue } }
				}, ReportItem);
				SelectedPlot.Encodings.Details.AddWithNotify(detailEncoding);
				this.DesignerHost.Container.Add(detailEncoding);
			}
		}

		internal void AddColorValueToPlot(ExpressionInfo dataValue)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Color.Values.AddItem(dataValue, DesignerHost);
			}
		}

		internal void AddShapeValueToPlot(ExpressionInfo dataValue)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Shape.Values.AddItem(dataValue, DesignerHost);
			}
		}

		internal void AddSizeValueToPlot(ExpressionInfo dataValue)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Size.Values.AddItem(dataValue, DesignerHost);
			}
		}

		/// <summary>
		/// The value is removed and destroyed inside the update scope. Selection then returns to
		/// the chart itself, outside the scope.
		/// </summary>
		internal void RemoveValueFromPlot(ValueAggregateEncodingDesigner value)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Values.Remove(value);
				DesignerHost.DestroyComponent(value);
			}
			ResetSelection();
		}

		internal void RemoveCategoryValueFromPlot(ExpressionDesigner value)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Category.Values.Remove(value);
				DesignerHost.DestroyComponent(value);
			}
			ResetSelection();
		}

		internal void RemoveDetailFromPlot(DetailEncodingDesigner value)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Details.Remove(value);
				DesignerHost.DestroyComponent(value);
			}
			ResetSelection();
		}

		internal void RemoveColorValueFromPlot(ExpressionDesigner value)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Color.Values.Remove(value);
				DesignerHost.DestroyComponent(value);
			}
			ResetSelection();
		}

		internal void RemoveShapeValueFromPlot(ExpressionDesigner value)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Shape.Values.Remove(value);
				DesignerHost.DestroyComponent(value);
			}
			ResetSelection();
		}

		internal void RemoveSizeValueFromPlot(ExpressionDesigner value)
		{
			using (new ComponentUpdate(Component))
			{
				SelectedPlot.Encodings.Size.Values.Remove(value);
				DesignerHost.DestroyComponent(value);
			}
			ResetSelection();
		}

		private void SetDataSetName(string dataSetName)
		{
			using (new ComponentUpdate(Component))
			{
				// Adopts a dataset name only while the chart has none, so the first one wins. For
				// example, "" with "Orders" becomes "Orders", while "Orders" with "Customers"
				// stays "Orders". A null or empty incoming name changes nothing.
				if ((dataSetName != null) && (ReportItem.DataSetName.Length == 0) && (dataSetName.Length > 0))
				{
					ReportItem.DataSetName = dataSetName;
				}
			}
		}

		internal bool IsDataSetCompatible(IDataSet dataSet)
		{
			// A null dataset is rejected. A chart without a dataset accepts any dataset, and
			// otherwise names are compared case-insensitively under the current culture, so
			// "orders" matches "Orders".
			return (dataSet != null) && (((ReportItem.DataSetName.Length <= 0) || (String.Compare(ReportItem.DataSetName, dataSet.Name, true, CultureInfo.CurrentCulture) == 0)));
		}

		/// <summary>
		/// Adds DataAdorner to the chart
		/// </summary>
		public void AddDataAdorner()
		{
			// The data adorner stays hidden while the chart type selector is shown. It is inserted
			// at index 0, as the area adorner is.
			if (!BehaviorService.Adorners.Contains(DataAdorner.Adorner) && !ShowChartTypeSelector)
			{
				BehaviorService.Adorners.Insert(0, DataAdorner.Adorner);
				NotificationService.OnDesignerActionSelectionChanged(this, ReportItem);
				BehaviorService.Invalidate();
			}
		}

		internal void RemoveDataAdorner()
		{
			if (BehaviorService.Adorners.Contains(DataAdorner.Adorner))
			{
				BehaviorService.Adorners.Remove(DataAdorner.Adorner);
				BehaviorService.Invalidate();
			}
		}

		private void DetachEvents()
		{
			// Both methods skip the subscription change when the notification service is null.
			if (NotificationService != null)
			{
				NotificationService.SelectionChanged -= new EventHandler(SelectionChangedCallback);
			}
		}

		private void AttachEvents()
		{
			if (NotificationService != null)
			{
				NotificationService.SelectionChanged += new EventHandler(SelectionChangedCallback);

			}
		}

		/// <summary>
		/// Checks every part of the chart's designer tree, but encodings are checked only for
		/// SelectedPlot, so encodings of other plots count as outside the chart.
		/// </summary>
		private bool IsAnyChartDesignerItem(IComponent item)
		{
			if (item == null) return false;

			return _designer.Plots.Any(p => p == item)
				|| _designer.PlotArea.Axes.Any(p => p == item) || _designer.PlotArea.Legends.Any(p => p == item)
				|| _designer.PlotArea == item || _designer.Header == item || _designer.Footer == item || _designer.GlobalLegend == item
				|| _designer.Component == item || SelectedPlot?.Encodings.Values.Any(p => p == item) == true
				|| SelectedPlot?.Encodings.Category.Values.Any(p => p == item) == true || SelectedPlot?.Encodings.Color.Values.Any(p => p == item) == true
				|| SelectedPlot?.Encodings.Details.Any(p => p == item) == true || SelectedPlot?.Encodings.Shape.Values.Any(p => p == item) == true
				|| SelectedPlot?.Encodings.Size.Values.Any(p => p == item) == true;
		}

		private void SelectionChangedCallback(object sender, EventArgs e)
		{
			// Selection is ignored while the type selector is shown or LockRemoveDataAdorner is
			// set.
			if (ShowChartTypeSelector || LockRemoveDataAdorner)
				return;

			// The data adorner is hidden when neither the chart nor its SelectedItem is selected,
			// and shown only when the chart is the logical selection.
			if (!GetSelectionStatus(out bool isLogicalSelection))
			{
				RemoveDataAdorner();
			}
			else if (isLogicalSelection)
			{
				AddDataAdorner();
			}

			if (SelectionService.PrimarySelection == null)
			{
				SelectedItem = null;
			}

			// With a single selection, the selection resets to the chart when the selected
			// component lies outside this chart. It also resets when the chart component itself is
			// newly selected while an inner item was selected.
			if (SelectionService.SelectionCount == 1)
			{
				if (!IsAnyChartDesignerItem((SelectionService.PrimarySelection as IComponent)) ||
					(SelectedItem != SelectionService.PrimarySelection && SelectionService.PrimarySelection == Component))
				{
					SelectedItem = null;
					ResetAreaSelection();
					return;
				}
				var component = SelectionService.PrimarySelection as IComponent;
				SelectedItem = component;
				// Marks the first area glyph whose component is the selected plot. The foreach
				// cast expects every glyph in the area adorner to be an AreaGlyph.
				if (component is PlotDesigner)
				{
					foreach (UI.AreaGlyph glyph in AreaAdorner.Adorner.Glyphs)
					{
						if (glyph.AreaComponent.Equals(component))
						{
							glyph.IsSelected = true;
							break;
						}
					}
				}
				else
				{
					ResetAreaSelection();
				}
				BehaviorService.Invalidate();
				return;
			}
			//when multiselect containing nested elements.....
			var redux = new List<IComponent>();
			bool wasSelected = false;
			foreach (var selectedComponent in SelectionService.GetSelectedComponents())
			{
				var dvComp = selectedComponent as IComponent;
				if (!IsAnyChartDesignerItem(dvComp))
				{
					redux.Add(dvComp);
				}
				wasSelected |= _designer.Component == selectedComponent && SelectedItem == null;
			}
			// Keeps the components outside the chart and adds exactly one chart element: the chart
			// itself when it was selected with no inner item, otherwise the current SelectedItem.
			// For example, a text box plus an axis and a legend becomes the text box plus
			// SelectedItem.
			redux.Add(wasSelected ? _designer.Component : SelectedItem);
			SelectionService.SetSelectedComponents(redux, SelectionTypes.Replace);
		}

		/// <summary>
		/// Clears only the first selected glyph it finds and then stops, so it assumes at most one
		/// area is selected.
		/// </summary>
		internal void ResetAreaSelection()
		{
			if (AreaAdorner?.Adorner?.Glyphs != null)
			{
				foreach (var glyph in AreaAdorner.Adorner.Glyphs.OfType<UI.AreaGlyph>())
				{
					if (glyph.IsSelected)
					{
						glyph.IsSelected = false;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Returns false and logs a warning when no selection service exists. Otherwise it returns
		/// true when the chart or its SelectedItem is selected, and reports separately whether the
		/// chart is the logical selection.
		/// </summary>
		internal bool GetSelectionStatus(out bool isLogicalSelection)
		{
			isLogicalSelection = false;
			if (SelectionService == null)
			{
				System.Diagnostics.Trace.TraceWarning("Selection service is unavailable");
				return false;
			}
			isLogicalSelection = SelectionService.LogicalSelection == Component;
			return (SelectionService.GetComponentSelected(Component) || SelectionService.GetComponentSelected(SelectedItem));
		}

		private void ResetSelection()
		{
			// Makes the chart the only host selection and also the designer's SelectedItem.
			SelectionService.SetSelectedComponents(
				new IComponent[] { Component });
			SelectedItem = Component;
			BehaviorService.Invalidate();
		}

		static DvChartDesigner()
		{
			// Registers the preferred default chart size once per type. It is skipped when the
			// culture service is not registered.
			var cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
			cultureService?.AddPreferableComponentSize(typeof(DvChartDesigner), new DesignSize(cultureService.DvChartDefaultWidth, cultureService.DvChartDefaultHeight));
		}

		/// <summary>
		/// Gets called when OnComponentChanged event occurs.
		/// </summary>
		/// <param name="sender">The sender of event.</param>
		/// <param name="e">Arguments for event.</param>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Repaints on every change. Style designer property changes also call
			// DeleteRenderingObjects after the base handler.
			BehaviorService.Invalidate();
			base.OnComponentChanged(sender, e);
			if (e.Member is PropertyDescriptor desc && desc.ComponentType == typeof(StyleDesigner))
			{
				DeleteRenderingObjects();
			}
		}

		public override void InitializeComponentDefaults()
		{
			base.InitializeComponentDefaults();
			// A new chart starts with the type selector shown, and its model defaults are applied
			// inside an update scope.
			ShowChartTypeSelector = true;
			using (new ComponentUpdate(this.Component))
				ReportItem.SetDefault();
		}

		public void SetTemplate(DvChartTemplateType type)
		{
			using (new ComponentUpdate(this.Component))
			{
				// Captures the selected plot and its X and Y axes before removing them, because
				// the template is built from these old objects.
				var plot = SelectedPlot?.Component;
				var xAxis = ReportItem.PlotArea?.Axes?.FirstOrDefault(a => a.Type == AxisType.X && a.Plots.Contains(plot?.Name));
				var yAxis = ReportItem.PlotArea?.Axes?.FirstOrDefault(a => a.Type == AxisType.Y && a.Plots.Contains(plot?.Name));
				RemovePlot(plot);
				RemoveAxis(xAxis);
				RemoveAxis(yAxis);
				var templateData = UI.TemplateManager.ApplyTemplate(plot, xAxis, yAxis, type);
				AddPlot(templateData.Plot);
				AddAxis(templateData.AxisX);
				AddAxis(templateData.AxisY);
				SetBar(templateData.BarOption);

				// The list is not made distinct, because GetSupportLegends already adds each
				// legend type only once.
				var plotTypes = ReportItem.Plots.Select(p => p.PlotChartType).ToList();
				UpdateLegends(plotTypes);
			}

			// RemovePlot cleared the cached plot, so SelectedPlot here is the first plot in the
			// collection. It throws if no plot exists.
			DataAdorner.SetVisibility(SelectedPlot.Component.PlotChartType);
			ResetSelection();
		}

		protected override void Dispose(bool disposing)
		{
			// Detaches selection handling and removes both adorners before unsubscribing from the
			// static plot events, so a disposed designer no longer reacts to plot changes.
			DetachEvents();
			if (DataAdorner?.Adorner != null)
			{
				RemoveDataAdorner();
			}

			if (AreaAdorner?.Adorner != null)
			{
				RemoveAreaAdorner();
			}

			PlotCollectionEditor.AddedPlot -= OnAddedPlot;
			PlotCollectionEditor.RemovedPlot -= OnRemovedPlot;
			base.Dispose(disposing);
		}
	}
}
