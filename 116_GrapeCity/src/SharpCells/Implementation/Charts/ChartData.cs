/*
 * Holds the in-memory model of a chart sheet. ChartData is the root: it keeps chart-wide settings
 * and creates its parts (axes, series, legend, title, plot area, walls, floor and line/bar
 * decorations) on first access, each bound to the same WorkbookData. Assigning ChartData.ChartType
 * applies type-specific defaults to the chart and to every series already present, then stamps the
 * type onto each of those series. A Series owns its values and a Points list holding one Point per
 * value. The formatting classes keep colors as indices into the workbook palette, and their
 * ClearFormats or Clear methods swap in fresh Border and InteriorImplementation objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Markup;

namespace GrapeCity.SharpCells.Implementation.Charts
{
	/// <summary>
	/// A chart held as a sheet of the workbook; most sub-objects stay null until their property or
	/// accessor method is first read, so a chart that is never touched carries no axes, legend or
	/// series collection.
	/// </summary>
	internal class ChartData : SheetData
	{
		#region Constructor
		/// <summary>
		/// The code name is used both as the sheet's Name and as its codeName, so the two start out
		/// equal.
		/// </summary>
		public ChartData(WorkbookData workbook, int index, string codeName)
			:
			base(workbook)
		{
			this.index = index;
			this.Name = codeName;
			this.codeName = codeName;
			// Going through the ChartType setter rather than the field runs the ColumnClustered
			// branch. That call to Axes() creates the primary category and value axes and then
			// adds a primary series axis. No series exist yet, so the per-series loops are
			// skipped.
			ChartType = GrapeCity.SharpCells.ChartType.ColumnClustered;
			// These assignments override the field initializers, which default both flags to true,
			// so a new chart starts with no legend and no title.
			hasLegend = false;
			hasTitle = false;
			this.type = SheetType.Chart;
		}
		#endregion

		#region API
		public int BubbleScale
		{
			get
			{
				return bubbleScale;
			}
			set
			{
				bubbleScale = value;
			}
		}


		public int DoughnutHoleSize
		{
			get
			{
				return holeSize;
			}
			set
			{
				holeSize = value;
			}
		}

		/// <summary>
		/// Created on first read and cached, so later reads return the same instance; the same lazy
		/// pattern is used by DropLines, HiLoLines, UpBars, ChartArea, ChartTitle, Floor, PlotArea
		/// and Walls.
		/// </summary>
		public DownBars DownBars
		{
			get
			{
                                if (downBars == null)
                                    downBars = new DownBars(workbook);

                                return downBars;
			}
		}

		public DropLines DropLines
		{
			get
			{
				if (dropLines == null)
					dropLines = new DropLines(workbook);

				return dropLines;
			}
		}

		public int FirstSliceAngle
		{
			get
			{
				return firstSliceAngle;
			}
			set
			{
				firstSliceAngle = value;
			}
		}

		public int GapWidth
		{
			get
			{
				return gapWidth;
			}
			set
			{
				gapWidth = value;
			}
		}

		public bool HasDropLines
		{
			get
			{
				return hasDropLines;
			}
			set
			{
				hasDropLines = value;
			}
		}

		public bool HasHiLoLines
		{
			get
			{
				return hasHiLoLines;
			}
			set
			{
				hasHiLoLines = value;
			}
		}

		public bool HasRadarAxisLabels
		{
			get
			{
				return hasRadarAxisLabels;
			}
			set
			{
				hasRadarAxisLabels = value;
			}
		}

		public bool HasSeriesLines
		{
			get
			{
				return hasSeriesLines;
			}
			set
			{
				hasSeriesLines = value;
			}
		}

		public bool HasUpDownBars
		{
			get
			{
				return hasUpDownBars;
			}
			set
			{
				hasUpDownBars = value;
			}
		}

		public HiLoLines HiLoLines
		{
			get
			{
				if (hiLoLines == null)
					hiLoLines = new HiLoLines(workbook);

				return hiLoLines;
			}
		}

		public int Overlap
		{
			get
			{
				return overlap;
			}
			set
			{
				overlap = value;
			}
		}

		/// <summary>
		/// Unlike most of the other parts, SeriesLines is given this chart as well as the workbook.
		/// </summary>
		public SeriesLines SeriesLines
		{
			get {
                                if (seriesLines == null)
                                    seriesLines = new SeriesLines(workbook, this);

                                return seriesLines; }
		}

		public bool ShowNegativeBubbles
		{
			get
			{
				return showNegativeBubbles;
			}
			set
			{
				showNegativeBubbles = value;
			}
		}

		public SizeRepresents SizeRepresents
		{
			get
			{
				return sizeReperesents;
			}
			set
			{
				sizeReperesents = value;
			}
		}

		public UpBars UpBars
		{
			get
			{
                                if (upBars == null)
                                    upBars = new UpBars(workbook);

				return upBars;
			}
		}

		public bool VaryByCategories
		{
			get
			{
				return varyByColor;
			}
			set
			{
				varyByColor = value;
			}
		}

		public bool AutoScaling
		{
			get
			{
				return autoScaling;
			}
			set
			{
				autoScaling = value;
			}
		}

		public ChartArea ChartArea
		{
			get
			{
				if (chartArea == null)
					chartArea = new ChartArea(workbook);

				return chartArea;
			}
		}

		public ChartTitle ChartTitle
		{
			get
			{
				if (chartTitle == null)
					chartTitle = new ChartTitle(workbook);

				return chartTitle;
			}
		}

		/// <summary>
		/// The setter changes more than the stored value. It may create a series axis, adjust
		/// chart-level fields and rewrite settings on existing series. Defaults from an earlier
		/// type are not undone: switching from Pie to Line leaves varyByColor true and holeSize
		/// unchanged.
		/// </summary>
		public ChartType ChartType
		{
			get
			{
				return chartType;
			}
			set
			{
				chartType = value;

				// Types with no case here, and types whose case ends at once, get only the final
				// loop that copies the type onto each series.
				switch (chartType)
				{
					case GrapeCity.SharpCells.ChartType.Surface:
					case GrapeCity.SharpCells.ChartType.SurfaceTopView:
					case GrapeCity.SharpCells.ChartType.SurfaceTopViewWireframe:
					case GrapeCity.SharpCells.ChartType.SurfaceWireframe:
					case GrapeCity.SharpCells.ChartType.Area3D:
					case GrapeCity.SharpCells.ChartType.Column3D:
					case GrapeCity.SharpCells.ChartType.Line3D:
					case GrapeCity.SharpCells.ChartType.ColumnClustered:

						// When looking up the series axis gives null, a primary series axis is
						// added. The check keeps a second series axis from being created when the
						// type is set again.
						if (Axes(AxisType.SeriesAxis) == null)
							Axes().NewAxis(AxisType.SeriesAxis, AxisGroup.Primary);
						// The two top-view surface types also reset the 3-D view: rotation 0,
						// elevation 90, perspective 0 and height percent 100. The other types in
						// this group leave the view fields alone.
						if (chartType == GrapeCity.SharpCells.ChartType.SurfaceTopView || chartType == GrapeCity.SharpCells.ChartType.SurfaceTopViewWireframe)
						{
							this.rotation = 0;
							this.elevation = 90;
							this.perspective = 0;
							this.heightPercent = 100;
						}
						break;
					case GrapeCity.SharpCells.ChartType.Pie:
					case GrapeCity.SharpCells.ChartType.Pie3D:
					case GrapeCity.SharpCells.ChartType.Pie3DExploded:
					case GrapeCity.SharpCells.ChartType.Doughnut:
					case GrapeCity.SharpCells.ChartType.DoughnutExploded:
					case GrapeCity.SharpCells.ChartType.PieExploded:
						// All pie and doughnut variants turn on per-category coloring, which is
						// the same field VaryByCategories exposes.
						this.varyByColor = true;
						// Only the two doughnut variants set the hole size, to 50. Pie types keep
						// whatever holeSize already held.
						if (chartType == GrapeCity.SharpCells.ChartType.Doughnut || chartType == GrapeCity.SharpCells.ChartType.DoughnutExploded)
							this.holeSize = 50;

						// For exploded variants, every existing series gets Explosion 50. Through
						// the Series.Explosion setter this also reaches each point whose own
						// explosion is still 0.
						if (chartType == GrapeCity.SharpCells.ChartType.Pie3DExploded || chartType == GrapeCity.SharpCells.ChartType.DoughnutExploded || chartType == GrapeCity.SharpCells.ChartType.PieExploded)
						{
							if (seriesCollection != null)
							foreach (Series s in seriesCollection)
								s.Explosion = 50;
						}

						break;

					case GrapeCity.SharpCells.ChartType.BarStacked:
					case GrapeCity.SharpCells.ChartType.BarStacked100:
					case GrapeCity.SharpCells.ChartType.ColumnStacked:
					case GrapeCity.SharpCells.ChartType.ColumnStacked100:
						if (Axes(AxisType.SeriesAxis) == null)
							Axes().NewAxis(AxisType.SeriesAxis, AxisGroup.Primary);
						// Stacked bar and column types set overlap to -100, replacing any value
						// set earlier through Overlap.
						this.overlap = -100;
						break;

					case GrapeCity.SharpCells.ChartType.XYScatterLinesNoMarkers:
						// Only series present at this moment are changed; a series added after the
						// type is set keeps its own marker style.
						if (seriesCollection != null)
						foreach (Series s in seriesCollection)
							s.MarkerStyle = GrapeCity.SharpCells.Common.MarkerStyle.None;
						break;

					case GrapeCity.SharpCells.ChartType.Line:
					case GrapeCity.SharpCells.ChartType.LineStacked:
					case GrapeCity.SharpCells.ChartType.LineStacked100:
						if (seriesCollection != null)
						foreach (Series s in seriesCollection)
							s.MarkerStyle = GrapeCity.SharpCells.Common.MarkerStyle.None;
						break;

					// Smooth lines without markers need two per-series changes, so this case uses
					// a block instead of the single-statement loop of its neighbours.
					case GrapeCity.SharpCells.ChartType.XYScatterSmoothNoMarkers:
						if (seriesCollection != null)
						foreach (Series s in seriesCollection) {
							s.MarkerStyle = GrapeCity.SharpCells.Common.MarkerStyle.None;
							s.Smooth = true;
						}
						break;

					// Plain scatter sets each series' border line style to None, which reads the
					// series Border and so creates it if it did not yet exist.
					case GrapeCity.SharpCells.ChartType.XYScatter:
						if (seriesCollection != null)
						foreach (Series s in seriesCollection)
							s.Border.LineStyle = BorderLineStyle.None;
						break;

				// Both bubble types reset bubbleScale to 100. The field's own default is 0, so a
				// chart never set to a bubble type keeps 0 there.
				case GrapeCity.SharpCells.ChartType.Bubble:
						bubbleScale = 100;
						break;

					case GrapeCity.SharpCells.ChartType.Bubble3DEffect:
						bubbleScale = 100;
						if (seriesCollection != null)
						foreach (Series s in seriesCollection)
							s.Has3DEffect = true;
						break;

					// Cone, cylinder and pyramid families differ only in the bar shape given to
					// SetSeriesBarShape. The stacked-100 cone types use ConeToMax, the other cone
					// types ConeToPoint.
					case GrapeCity.SharpCells.ChartType.ConeBarClustered:
					case GrapeCity.SharpCells.ChartType.ConeBarStacked:
					case GrapeCity.SharpCells.ChartType.ConeCol:
					case GrapeCity.SharpCells.ChartType.ConeColClustered:
					case GrapeCity.SharpCells.ChartType.ConeColStacked:
						SetSeriesBarShape(BarShape.ConeToPoint);
						break;

					case GrapeCity.SharpCells.ChartType.ConeBarStacked100:
					case GrapeCity.SharpCells.ChartType.ConeColStacked100:
						SetSeriesBarShape(BarShape.ConeToMax);
						break;

					case GrapeCity.SharpCells.ChartType.CylinderBarClustered:
					case GrapeCity.SharpCells.ChartType.CylinderBarStacked:
					case GrapeCity.SharpCells.ChartType.CylinderBarStacked100:
					case GrapeCity.SharpCells.ChartType.CylinderCol:
					case GrapeCity.SharpCells.ChartType.CylinderColClustered:
					case GrapeCity.SharpCells.ChartType.CylinderColStacked:
					case GrapeCity.SharpCells.ChartType.CylinderColStacked100:
						SetSeriesBarShape(BarShape.Cylinder);
						break;

					case GrapeCity.SharpCells.ChartType.PyramidBarClustered:
					case GrapeCity.SharpCells.ChartType.PyramidBarStacked100:
					case GrapeCity.SharpCells.ChartType.PyramidBarStacked:
					case GrapeCity.SharpCells.ChartType.PyramidCol:
					case GrapeCity.SharpCells.ChartType.PyramidColClustered:
					case GrapeCity.SharpCells.ChartType.PyramidColStacked:
					case GrapeCity.SharpCells.ChartType.PyramidColStacked100:
						SetSeriesBarShape(BarShape.PyramidToPoint);
						break;



				}
				// Runs after every case, so each existing series ends with the chart's type and
				// any type set on a single series is overwritten.
				if (seriesCollection != null)
				{
					for (int i = 0; i< seriesCollection.Count; i++)
						seriesCollection[i].ChartType = chartType;
				}
			}
		}

		/// <summary>
		/// Makes sure a primary series axis exists, as in the 3-D cases of ChartType, and then
		/// gives every existing series the same bar shape. With no series collection only the axis
		/// step takes effect.
		/// </summary>
		private void SetSeriesBarShape(BarShape barShape)
		{
			if (Axes(AxisType.SeriesAxis) == null)
				Axes().NewAxis(AxisType.SeriesAxis, AxisGroup.Primary);
			if (seriesCollection != null)
			foreach (Series s in seriesCollection)
				s.BarShape = barShape;
		}

		internal bool isSheet = true;

		public long DepthPercent
		{
			get
			{
				return depthPercent;
			}
			set
			{
				depthPercent = value;
			}
		}

		public GrapeCity.SharpCells.Common.DisplayBlanksAs DisplayBlanksAs
		{
			get
			{
				return displayBlanksAs;
			}
			set
			{
				displayBlanksAs = value;
			}
		}

		public long Elevation
		{
			get
			{
				return elevation;
			}
			set
			{
				elevation = value;
			}
		}

		public Floor Floor
		{
			get
			{
				if (floor == null)
					floor = new Floor(workbook);

				return floor;
			}
		}

		public long GapDepth
		{
			get
			{
				return gapDepth;
			}
			set
			{
				gapDepth = value;
			}
		}

		public bool HasAxis
		{
			get
			{
				return hasAxis;
			}
			set
			{
				hasAxis = value;
			}
		}

		public bool HasLegend
		{
			get
			{
				return hasLegend;
			}
			set
			{
				hasLegend = value;
			}
		}

		public bool HasTitle
		{
			get
			{
				return hasTitle;
			}
			set
			{
				hasTitle = value;
			}
		}

		public long HeightPercent
		{
			get
			{
				return heightPercent;
			}
			set
			{
				heightPercent = value;
			}
		}

		/// <summary>
		/// Reading this property has a side effect: it sets HasLegend to true even if the caller
		/// only inspects the legend. Code that must keep the legend hidden has to avoid this getter
		/// or reset HasLegend afterwards.
		/// </summary>
		public Legend Legend
		{
			get {
                                if (legend == null)
                                    legend = new Legend(workbook, this);

                                HasLegend = true;

                                return legend; }
		}

		public long Perspective
		{
			get
			{
				return perspective;
			}
			set
			{
				perspective = value;
			}
		}

		public PlotArea PlotArea
		{
			get
			{
				if (plotArea == null)
					plotArea = new PlotArea(workbook);

				return plotArea;
			}
		}

		public bool RightAngleAxes
		{
			get
			{
				return rightAngleAxes;
			}
			set
			{
				rightAngleAxes = value;
			}
		}

		public float Rotation
		{
			get
			{
				return rotation;
			}
			set
			{
				rotation = value;
			}
		}

		public Walls Walls
		{
			get
			{
                                if (walls == null)
                                    walls = new Walls(workbook);

                                return walls;
			}
		}

		/// <summary>
		/// The three overloads all go through Axes(), so any of them creates the default axes on
		/// first use before doing the lookup.
		/// </summary>
		public Axis Axes(AxisType type, AxisGroup axisGroup)
		{
			return this.Axes()[type, axisGroup];
		}

		public Axis Axes(AxisType type)
		{
			return this.Axes()[type];
		}

		public Axis Axes(AxisGroup axisGroup)
		{
			return this.Axes()[axisGroup];
		}

		public Axes Axes()
		{
			// The first call adds the primary category and value axes. Because they are added only
			// when the collection is created, a fresh chart always has at least these two axes.
			if (axes == null)
			{
				this.axes = new Axes(workbook, this);
				axes.NewAxis(AxisType.Category, AxisGroup.Primary);
				axes.NewAxis(AxisType.Value, AxisGroup.Primary);
			}
			return axes;
		}

		/// <summary>
		/// Creates the collection on first access and binds it to this chart; later calls return
		/// the same collection.
		/// </summary>
		public SeriesCollection SeriesCollection()
		{
			if (seriesCollection == null)
				seriesCollection = new SeriesCollection(workbook, this);
			return seriesCollection;
		}

		/// <summary>
		/// Uses the same lazy creation as the parameterless overload, then indexes the collection;
		/// what happens on an index out of range is left to SeriesCollection.
		/// </summary>
		public Series SeriesCollection(int index)
		{
			if (seriesCollection == null)
				seriesCollection = new SeriesCollection(workbook, this);
			return seriesCollection[index];
		}

		// If the password is correct, unprotect chart and return true. Otherwise return false.
		public bool Unprotect(string password)
		{
			// Only the hash of the password is compared against the stored one. On a match the
			// stored hash is set to 0 and both protection flags inherited from SheetData are
			// cleared; a wrong password leaves all three unchanged.
			if (this.passwordHash == SheetData.Hash(password))
			{
				this.passwordHash = 0;
				this.protectDrawingObjects = false;
				this.protectContents = false;
				return true;
			}
			else
				return false;
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Internal fields here are read and written directly by other code in the assembly,
		/// skipping the public properties above.
		/// </summary>
		internal bool varyByColor;
		private bool autoScaling = true;
		internal int overlap;
		private int gapWidth = 150;
		private long depthPercent = 100;
		internal int holeSize;
		private GrapeCity.SharpCells.Common.DisplayBlanksAs displayBlanksAs = GrapeCity.SharpCells.Common.DisplayBlanksAs.Zero;
		private long elevation = 15;
		private long gapDepth = 150;
		private bool hasAxis = true;
		/// <summary>
		/// These defaults of true are replaced with false by the constructor, so a chart's starting
		/// state comes from the constructor, not from these initializers.
		/// </summary>
		private bool hasLegend = true;
		private bool hasTitle = true;
		private long heightPercent = 100;
		internal int bubbleScale;
		internal SizeRepresents sizeReperesents = SizeRepresents.SizeIsArea;
		internal bool showNegativeBubbles = true;
		internal short dataInBubbleSize = 1;
		internal short dataInCategories = 1;
		internal short dataInValues = 1;

		private ChartArea chartArea;
		private DownBars downBars;
		private DropLines dropLines;
		private int firstSliceAngle;
		private bool hasDropLines;
		private bool hasHiLoLines;
		private bool hasRadarAxisLabels;
		private bool hasSeriesLines;
		private bool hasUpDownBars;
		private HiLoLines hiLoLines;
		internal SeriesLines seriesLines;
		private UpBars upBars;
		private ChartTitle chartTitle;
		/// <summary>
		/// Stores the type only; the defaults it implies are applied by the ChartType property
		/// setter.
		/// </summary>
		private ChartType chartType;
		private Floor floor;
		private Legend legend;
		private long perspective;
		private PlotArea plotArea;
		private bool rightAngleAxes;
		private float rotation = 20;
		private Walls walls;
		private Axes axes;
		internal bool Has3DShading;
		private SeriesCollection seriesCollection;
		#endregion
	}

	/// <summary>
	/// Text, caption, alignment and formatting of a chart's title. Border, Font and Interior are
	/// created on first access from the owning workbook.
	/// </summary>
	internal class ChartTitle
	{
		public ChartTitle(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
			}
		}

		/// <summary>
		/// The font is created through the workbook's font table the first time it is read and
		/// cached afterwards.
		/// </summary>
		public IFont Font
		{
			get
			{
				if (font == null)
					font = workbook.FontTable.CreateFont();
				return font;
			}
		}

		public HAlign HorizontalAlignment
		{
			get
			{
				return horizontalAlignment;
			}
			set
			{
				horizontalAlignment = value;
			}
		}

		public IInterior Interior
		{
			get
			{
				if (interior == null)
					interior = new InteriorImplementation(workbook);

				return interior;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public int Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}

		public bool Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				shadow = value;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		internal Formula TextReference
		{
			get
			{
				return textReference;
			}
			set
			{
				textReference = value;
			}
		}

		public VAlign VerticalAlignment
		{
			get
			{
				return verticalAlignment;
			}
			set
			{
				verticalAlignment = value;
			}
		}

		public WorkbookData Workbook
		{
			get
			{
				return workbook;
			}
		}

		internal IBorders border;
		private string caption;
		internal Font font;
		private HAlign horizontalAlignment;
		internal IInterior interior;
		/// <summary>
		/// Fixed at "ChartTitle"; there is no setter.
		/// </summary>
		private string name = "ChartTitle";
		private int orientation;
		private bool shadow;
		private string text;
		private Formula textReference;
		private VAlign verticalAlignment = VAlign.Center;

		private WorkbookData workbook;
	}

	/// <summary>
	/// DownBars, DropLines, Gridlines and HiLoLines follow one pattern: a fixed Name, a lazily
	/// created Border and, for DownBars only, a lazily created Interior.
	/// </summary>
	internal class DownBars
	{
		public DownBars(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}

		public IInterior Interior
		{
			get
			{
				if (interior == null)
					interior = new InteriorImplementation(workbook);
				return interior;
			}

		}

		public string Name
		{
			get
			{
				return "DownBars";
			}
		}

		internal IBorders border;
		internal IInterior interior;

		private WorkbookData workbook;
	}

	internal class DropLines
	{
		public DropLines(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}

		public string Name
		{
			get
			{
				return "DropLines";
			}
		}

		internal IBorders border;

		private WorkbookData workbook;
	}

	/// <summary>
	/// Format holder for the chart floor; ClearFormats discards the current border and interior.
	/// </summary>
	internal class Floor
	{
		internal Floor(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}


		public IInterior Interior
		{
			get
			{
				if (interior == null)
					interior = new InteriorImplementation(workbook);
				return interior;
			}
		}

		public string Name
		{
			get
			{
				return "Floor";
			}
		}

		/// <summary>
		/// Replaces the objects instead of resetting them, so a Border or Interior obtained earlier
		/// from this floor is detached and later edits to it no longer reach the floor.
		/// </summary>
		public void ClearFormats()
		{
			border = new Border(workbook);
			interior = new InteriorImplementation(workbook);
		}

		internal IBorders border;
		internal IInterior interior;

		private WorkbookData workbook;

	}

	internal class Gridlines
	{
		internal Gridlines(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}

		public string Name
		{
			get
			{
				return "Gridlines";
			}
		}

		internal IBorders border;

		private WorkbookData workbook;
	}

	internal class HiLoLines
	{
		public HiLoLines(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);
				return border;
			}
		}

		public string Name
		{
			get
			{
				return "HiLoLines";
			}
		}

		internal IBorders border;

		private WorkbookData workbook;
	}

	/// <summary>
	/// Fill settings shared by all chart parts. Colors are kept as palette indices in the
	/// workbook's color table, not as Color values.
	/// </summary>
	internal class InteriorImplementation : IInterior
	{
		public InteriorImplementation(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		/// <summary>
		/// The getter reads the palette entry at ColorIndex and the setter stores the index
		/// GetColorIndex picks for the given color. A color set here is read back as that palette
		/// entry, which need not equal the value passed in.
		/// </summary>
		public System.Drawing.Color Color
		{
			get
			{
				return workbook.Colors[ColorIndex];
			}
			set
			{
				colorIndex = workbook.Colors.GetColorIndex(value);
			}
		}

		public int ColorIndex
		{
			get
			{
				return colorIndex;
			}
			set
			{
				colorIndex = value;
			}
		}

		public Pattern Pattern
		{
			get
			{
				return pattern;
			}
			set
			{
				pattern = value;
			}
		}

		/// <summary>
		/// Kept as a plain bool; the casts use BooleanWrapper's own conversions in both directions.
		/// </summary>
		public BooleanWrapper InvertIfNegative
		{
			get
			{
				return (BooleanWrapper)invertIfNegative;
			}
			set
			{
				invertIfNegative = (bool)value;
			}
		}

		public System.Drawing.Color PatternColor
		{
			get
			{
				return workbook.Colors[patternColorIndex];
			}
			set
			{
				patternColorIndex = workbook.Colors.GetColorIndex(value);
			}
		}

		public int PatternColorIndex
		{
			get
			{
				return patternColorIndex;
			}
			set
			{
				patternColorIndex = value;
			}
		}

		private int colorIndex;
		private bool invertIfNegative;
		private Pattern pattern = Pattern.Automatic;
		private int patternColorIndex;

		private WorkbookData workbook;
	}

	/// <summary>
	/// Format holder for a chart's legend, holding a back-reference to its chart in the public
	/// Chart field.
	/// </summary>
	internal class Legend
	{
		public Legend(WorkbookData workbook, ChartData chart)
		{
			this.workbook = workbook;
			this.Chart = chart;
		}

		/// <summary>
		/// The thin weight and line style are applied only when the border is first created. Clear
		/// later installs a plain Border without these settings.
		/// </summary>
		public IBorders Border
		{
			get
			{
				if (border == null)
				{
					border = new Border(workbook);
					border.Weight = BorderWeight.Thin;
					border.LineStyle = BorderLineStyle.Count;
				}
				return border;
			}
		}

		public IFont Font
		{
			get
			{
				if (font == null)
					font = workbook.FontTable.CreateFont();
				return font;
			}
		}


		public IInterior Interior
		{
			get
			{
				if (interior == null)
					interior = new InteriorImplementation(workbook);
				return interior;
			}
		}

		public string Name
		{
			get
			{
				return "Legend";
			}
		}

		public LegendPosition Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		public bool Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				shadow = value;
			}
		}

		/// <summary>
		/// Only border and interior are replaced; font, position and shadow keep their values.
		/// </summary>
		public void Clear()
		{
			border = new Border(workbook);
			interior = new InteriorImplementation(workbook);
		}

		internal IBorders border;
		internal Font font;
		private LegendPosition position = LegendPosition.Right;
		internal IInterior interior;
		internal bool shadow;
		public ChartData Chart;

		private WorkbookData workbook;
	}

	/// <summary>
	/// Format holder for the plot area, with its own border and interior defaults applied on first
	/// access.
	/// </summary>
	internal class PlotArea
	{
		public PlotArea(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		/// <summary>
		/// Color index 16, thin weight and the line style are set only at creation. ClearFormats
		/// replaces the border with a plain one, so these defaults are lost until a new PlotArea is
		/// made.
		/// </summary>
		public IBorders Border
		{
			get
			{
				if (border == null)
				{
					border = new Border(workbook);
					border.ColorIndex = 16;
					border.Weight = BorderWeight.Thin;
					border.LineStyle = BorderLineStyle.Count;
				}
				return border;
			}
		}

		/// <summary>
		/// The pattern color index of 15 is likewise given only to the lazily created interior, not
		/// to the one ClearFormats installs.
		/// </summary>
		public IInterior Interior
		{
			get
			{
				if (interior == null)
				{
					interior = new InteriorImplementation(workbook);
					interior.PatternColorIndex = 15;
				}
				return interior;
			}
		}

		public string Name
		{
			get
			{
				return "Plot Area";
			}
		}

		public void ClearFormats()
		{
			border = new Border(workbook);
			interior = new InteriorImplementation(workbook);
		}

		internal IBorders border;

		internal IInterior interior;

		private WorkbookData workbook;
	}

	/// <summary>
	/// Per-point formatting inside a series. Every point keeps a reference to its series, which
	/// Delete uses.
	/// </summary>
	internal class Point
	{
		public Point(WorkbookData workbook, Series series)
		{
			this.workbook = workbook;
			this.series = series;
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);

				return border;
			}
		}

		public long Explosion
		{
			get
			{
				return explosion;
			}
			set
			{
				explosion = value;
			}
		}

		public IInterior Interior
		{
			get
			{
				if (interior == null)
				{
					interior = new InteriorImplementation(workbook);
				}
				return interior;
			}
		}

		public bool InvertIfNegative
		{
			get
			{
				return invertIfNegative;
			}
			set
			{
				invertIfNegative = value;
			}
		}

		public System.Drawing.Color MarkerBackgroundColor
		{
			get
			{
				return workbook.Colors[markerBackgroundColorIndex];
			}
			set
			{
				markerBackgroundColorIndex = workbook.Colors.GetColorIndex(value);
			}
		}

		public int MarkerBackgroundColorIndex
		{
			get
			{
				return markerBackgroundColorIndex;
			}
			set
			{
				markerBackgroundColorIndex = value;
			}
		}

		public System.Drawing.Color MarkerForegroundColor
		{
			get
			{
				return workbook.Colors[markerForegroundColorIndex];
			}
			set
			{
				markerForegroundColorIndex = workbook.Colors.GetColorIndex(value);
			}
		}

		public int MarkerForegroundColorIndex
		{
			get
			{
				return markerForegroundColorIndex;
			}
			set
			{
				markerForegroundColorIndex = value;
			}
		}

		public long MarkerSize
		{
			get
			{
				return markerSize;
			}
			set
			{
				markerSize = value;
			}
		}

		public GrapeCity.SharpCells.Common.MarkerStyle MarkerStyle
		{
			get
			{
				return markerStyle;
			}
			set
			{
				markerStyle = value;
			}
		}

		public bool Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				shadow = value;
			}
		}

		/// <summary>
		/// Resets the fields other than shadow to the values their initializers give: marker size
		/// 5, marker style Automatic, explosion 0 and color indices 0. Shadow and
		/// markerManuallyFormatted are left as they are.
		/// </summary>
		public void ClearFormats()
		{
			border = new Border(workbook);
			interior = new InteriorImplementation(workbook);
			explosion = 0;
			invertIfNegative = false;
			markerBackgroundColorIndex = 0;
			markerForegroundColorIndex = 0;
			markerSize = 5;
			markerStyle = GrapeCity.SharpCells.Common.MarkerStyle.Automatic;
		}

		/// <summary>
		/// Deleting a point removes its whole series from the series collection, not just this
		/// point.
		/// </summary>
		public void Delete()
		{
			series.Delete();
		}

		internal bool markerManuallyFormatted;
		private long markerSize = 5;
		private GrapeCity.SharpCells.Common.MarkerStyle markerStyle = GrapeCity.SharpCells.Common.MarkerStyle.Automatic;
		private WorkbookData workbook;
		private Series series;
		internal IBorders border;
		private long explosion;
		internal IInterior interior;
		private bool invertIfNegative;
		private int markerBackgroundColorIndex;
		private int markerForegroundColorIndex;
		private bool shadow;
	}

	/// <summary>
	/// Ordered list of Point objects for one series; the series builds it so that its count matches
	/// the number of values.
	/// </summary>
	internal class Points : IEnumerable
	{
		/// <summary>
		/// Only the count of values matters; the values are not stored in the points. Three values
		/// give three fresh Point objects.
		/// </summary>
		internal Points(ArrayList values, WorkbookData workbook, Series series)
		{
			this.series = series;
			for (int i = 0; i < values.Count; i++)
				points.Add(new Point(workbook, series));
			this.workbook = workbook;
		}

		/// <summary>
		/// Used when the series has values but no points yet, creating the given number of points;
		/// a count of 0 or less gives an empty list.
		/// </summary>
		internal Points(int count, WorkbookData workbook, Series series)
		{
			this.series = series;
			for (int i = 0; i < count; i++)
				points.Add(new Point(workbook, series));
			this.workbook = workbook;
		}

#region Overrides

		public IEnumerator GetEnumerator()
		{
			return points.GetEnumerator();
		}
#endregion

		/// <summary>
		/// Returned as long although the backing list counts with int.
		/// </summary>
		public long Count
		{
			get
			{
				return points.Count ;
			}
		}

		/// <summary>
		/// The indexer is read-only, and an index outside the list throws from the ArrayList.
		/// </summary>
		public Point this[int index]
		{
			get
			{
				return points[index] as Point;
			}
		}
		private System.Collections.ArrayList points = new System.Collections.ArrayList();
		private WorkbookData workbook;
		private Series series;
	}

	/// <summary>
	/// One data series: values, x values, bubble sizes, the formulas they may come from, and
	/// per-series formatting. Enumerating a series enumerates its points.
	/// </summary>
	internal class Series : IEnumerable
	{
		#region Constructor
		/// <summary>
		/// The values list is copied (ArrayList.Clone is a shallow copy), so later changes to the
		/// caller's list do not reach valuesNumber. X values default to 0, 1, 2, and so on: three
		/// values give x values 0.0, 1.0 and 2.0.
		/// </summary>
		public Series(ArrayList values, WorkbookData workbook, SeriesCollection seriesCollection)
		{
			valuesNumber = (ArrayList)values.Clone();
			points = new Points(values, workbook, this);
			xValuesNumber = new System.Collections.ArrayList();
			for (int i = 0; i < values.Count; i++)
				xValuesNumber.Add((double)i);
			this.workbook = workbook;
			this.seriesCollection = seriesCollection;
		}

		/// <summary>
		/// Goes through the Points property, so enumerating a series with no points yet creates
		/// them first.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)this.Points).GetEnumerator();
		}
		/// <summary>
		/// Here valuesNumber is always null, so the series starts with a single value 1.0. It has
		/// no x values and no points; Points creates one point on first read.
		/// </summary>
		public Series(WorkbookData workbook, SeriesCollection seriesCollection)
		{
			this.seriesCollection = seriesCollection;
			this.workbook = workbook;
			if (valuesNumber == null)
				valuesNumber = new System.Collections.ArrayList();
				valuesNumber.Add(1.0);
		}
		#endregion

		#region API
		public AxisGroup AxisGroup
		{
			get
			{
				return axisGroup;
			}
			set
			{
				axisGroup = value;
			}
		}

		public BarShape BarShape
		{
			get
			{
				return barShape;
			}
			set
			{
				barShape = value;
			}
		}

		public IBorders Border
		{
			get
			{
				if (border == null)
					border = new Border(workbook);

				return border;
			}
		}

		public ChartType ChartType
		{
			get
			{
				return chartType;
			}
			set
			{
				chartType = value;
			}
		}

		/// <summary>
		/// The new explosion goes to every point still at 0, while points given their own non-zero
		/// explosion keep it. With point explosions 0, 30 and 0, setting 50 leaves them at 50, 30
		/// and 50.
		/// </summary>
		public long Explosion
		{
			get
			{
				return explosion;
			}
			set
			{
				explosion = value;
				// Iterating Points creates the points if they do not exist yet, so this setter
				// always ends with a populated list.
				foreach (Point p in Points)
				{
					if (p.Explosion == 0)
						p.Explosion = value;
				}
			}
		}

		public bool Has3DEffect
		{
			get
			{
				return has3DEffect;
			}
			set
			{
				has3DEffect = value;
			}
		}

		public bool HasLeaderLines
		{
			get
			{
				return hasLeaderLines;
			}
			set
			{
				hasLeaderLines = value;
			}
		}

		public IInterior Interior
		{
			get
			{
				if (interior == null)
				{
					interior = new InteriorImplementation(workbook);
				}
				return interior;
			}
		}

		public bool InvertIfNegative
		{
			get
			{
				return invertIfNegative;
			}
			set
			{
				invertIfNegative = value;
			}
		}

		public System.Drawing.Color MarkerBackgroundColor
		{
			get
			{
				return workbook.Colors[markerBackgroundColorIndex];
			}
			set
			{
				markerBackgroundColorIndex = workbook.Colors.GetColorIndex(value);
			}
		}

		public int MarkerBackgroundColorIndex
		{
			get
			{
				return markerBackgroundColorIndex;
			}
			set
			{
				markerBackgroundColorIndex = value;
			}
		}

		public System.Drawing.Color MarkerForegroundColor
		{
			get
			{
				return workbook.Colors[markerForegroundColorIndex];
			}
			set
			{
				markerForegroundColorIndex = workbook.Colors.GetColorIndex(value);
			}
		}

		public int MarkerForegroundColorIndex
		{
			get
			{
				return markerForegroundColorIndex;
			}
			set
			{
				markerForegroundColorIndex = value;
			}
		}

		public long MarkerSize
		{
			get
			{
				return markerSize;
			}
			set
			{
				markerSize = value;
			}
		}

		public GrapeCity.SharpCells.Common.MarkerStyle MarkerStyle
		{
			get
			{
				return markerStyle;
			}
			set
			{
				markerStyle = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		internal Formula NameReference
		{
			get
			{
				return nameReference;
			}
			set
			{
				nameReference = value;
			}
		}

		public bool Shadow
		{
			get
			{
				return shadow;
			}
			set
			{
				shadow = value;
			}
		}

		public bool Smooth
		{
			get
			{
				return smooth;
			}
			set
			{
				smooth = value;
			}
		}

		public long Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		/// <summary>
		/// Setting this property replaces the values with the given list and rebuilds the points to
		/// match it.
		/// </summary>
		public ArrayList ValuesNumbers
		{
			get
			{
				return valuesNumber;
			}
			set
			{
				// A null assignment becomes an empty list, so the Points getter and the x-value
				// code never see a null values list from this setter.
				valuesNumber = value != null ? value : new System.Collections.ArrayList();
				// The points are rebuilt whenever values are assigned, which discards any
				// per-point formatting. X values are not touched and can end up with a different
				// count.
				points= new Points(valuesNumber, workbook, this);
			}
		}

		internal Formula ValuesReference
		{
			get
			{
				return valuesReference;
			}
			set
			{
				valuesReference = value;
			}
		}

		/// <summary>
		/// Assigned as given, without copying and without checking its length against the values.
		/// </summary>
		public ArrayList XValuesNumbers
		{
			get
			{
				return xValuesNumber;
			}
			set
			{
				xValuesNumber = value;
			}
		}

		internal Formula XValuesReference
		{
			get
			{
				return xValuesReference;
			}
			set
			{
				xValuesReference = value;
			}
		}

		public IList BubbleSizeValues
		{
			get
			{
				return bubbleSizeValues;
			}
			set
			{
				bubbleSizeValues = value;
			}
		}

		internal Formula BubbleReference
		{
			get
			{
				return bubbleReference;
			}
			set
			{
				bubbleReference = value;
			}
		}

		/// <summary>
		/// Drops all trendlines and turns automatic formatting back on. Border, interior, markers
		/// and other settings are not reset.
		/// </summary>
		public void ClearFormats()
		{
			trendlines = new Trendlines(workbook);
			autoFormat = true;
		}

		/// <summary>
		/// Delegates to the owning collection, which must have been set by a constructor.
		/// </summary>
		public void Delete()
		{
			this.seriesCollection.Delete(this);
		}
		#endregion
		/// <summary>
		/// Creates one point per value on first read. Throws if valuesNumber is null, which the
		/// constructors and the ValuesNumbers setter prevent.
		/// </summary>
		public Points Points
		{
			get
			{
				if (points == null)
					points = new Points(valuesNumber.Count, workbook, this);

				return points;
			}
		}
		public Trendlines Trendlines
		{
			get
			{
				if (trendlines == null)
					trendlines = new Trendlines(workbook);

				return trendlines;
			}
		}

		/// <summary>
		/// Position found by searching the owning collection, so it changes when earlier series are
		/// deleted.
		/// </summary>
		public int Index
		{
			get
			{
				return seriesCollection.IndexOf(this);
			}
		}
		#region Private
		private AxisGroup axisGroup;
                // Bar shape only matters for bar charts
                private BarShape barShape;
		internal IBorders border;
		private ChartType chartType = GrapeCity.SharpCells.ChartType.BarClustered;
		private long explosion;
		private bool has3DEffect;
		private bool hasLeaderLines;        // Only pie
		internal IInterior interior;
		private bool invertIfNegative;
		private long markerSize = 5;
		private int markerBackgroundColorIndex;
		private int markerForegroundColorIndex;
		private GrapeCity.SharpCells.Common.MarkerStyle markerStyle = GrapeCity.SharpCells.Common.MarkerStyle.Automatic;
		private string name;
		private Formula nameReference;
		private bool shadow;
		private bool smooth;
		/// <summary>
		/// Internal flag read by other code in the assembly; ClearFormats sets it back to true.
		/// </summary>
		internal bool autoFormat = true;
		private long type;
		private ArrayList valuesNumber;
		private Formula valuesReference;
		private ArrayList xValuesNumber;
		private Formula xValuesReference;
		private IList bubbleSizeValues;		// for bubble charts
		private Formula bubbleReference;
		private WorkbookData workbook;
		private Points points;
		private Trendlines trendlines;
		internal SeriesCollection seriesCollection;
		#endregion
    }
}
