/*
 * Describes each chart type the chart wizard offers, and converts between those wizard choices and
 * a series' engine settings. The static constructor fills a wizard-to-engine type map and loads
 * one preview image per name into a shared list. It then builds the fixed descriptor table that
 * points into that list, and indexes the table by wizard type. GetTypes filters the table for the
 * picker, and ApplyToSeries writes a descriptor's engine type and extra custom properties onto a
 * series. IdentifySeriesChartTypeDesc reads a series back to a descriptor, using the property
 * values ApplyToSeries writes to tell apart wizard types that share one engine type.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Designer;
using GrapeCity.QuaveRen.Chart.Designer.UiUtil;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	/// <summary>
	/// Immutable descriptor: every field is readonly and set once in the constructor, so copies
	/// handed out by the static members cannot change the shared table.
	/// </summary>
	internal struct ChartTypeDesc
	{
		#region Members

		public readonly WizardChartType Type;
		public readonly string Name;
		public readonly ChartTypeGroup Group;
		public readonly int ImageIndex;
		/// <summary>
		/// True when the type plots against a category axis; false for the XY variants (LineXY,
		/// BezierFlatXY, PlotXY, BubbleXY), which the axis-based GetTypes overload keeps apart.
		/// </summary>
		public readonly bool CatgAxis;
		/// <summary>
		/// Count of series the type is set up with: 1 by default, 2 for the XY, Gantt, HiLo, candle
		/// and point-and-figure types, 3 for BubbleXY and the open/close variants.
		/// </summary>
		public readonly int NumSeries;
		public readonly bool Is3D;

		/// <summary>
		/// Sentinel for "no match"; ImageIndex -1 never occurs in the real table, whose indices
		/// come from ArrayList.Add and start at 0. Static field initializers run before the static
		/// constructor body, so this is built before the tables exist.
		/// </summary>
		private static ChartTypeDesc empty = new ChartTypeDesc(WizardChartType.Bar, ChartTypeGroup.All, -1);
		/// <summary>
		/// Wizard type to engine ChartType, filled in the static constructor. Several wizard types
		/// map to one engine type (Bar/BarCylinder/BarPyramid to Bar3D; Pie/Doughnut/Ring to
		/// Doughnut3D; the three HiLo open/close variants to HiLoOpenClose).
		/// </summary>
		private static Hashtable mapChartType = new Hashtable();
		/// <summary>
		/// Wizard type to its table descriptor, built from chartDesc at the end of the static
		/// constructor; used to resolve the shared Bar3D and Doughnut3D cases.
		/// </summary>
		private static Hashtable wizardTypeToDescMap;
		/// <summary>
		/// The full descriptor table; its order sets the order of every GetTypes result and decides
		/// which entry wins in IdentifySeriesChartTypeDesc's linear search.
		/// </summary>
		private static ChartTypeDesc[] chartDesc;
		/// <summary>
		/// Preview images in load order; a descriptor's ImageIndex is a position in this list.
		/// </summary>
		private static ArrayList imageListChartTypes;
		private const string FlatSuffix = "Flat";
		/// <summary>
		/// Hole size written for Doughnut types; at 0.3 it sits below the 0.5 cut that
		/// IdentifySeriesChartTypeDesc uses, so it reads back as Doughnut.
		/// </summary>
		private const float CHOLESIZE_DOUGHNUT = 0.3f;
		private const float CRADIUS_DOUGHNUT = 1f;
		/// <summary>
		/// Hole size written for Ring; 0.9 is above the 0.5 cut, so a Ring series reads back as
		/// Ring.
		/// </summary>
		private const float CHOLESIZE_RING = 0.9f;

		#endregion

		#region Properties
		/// <summary>
		/// Unboxes the mapped engine type; every Type in the table has a map entry, so this lookup
		/// succeeds for any table descriptor.
		/// </summary>
		public ChartType ChartType
		{ get { return (ChartType)mapChartType[Type]; } }

		/// <summary>
		/// Only the Doughnut group (pie, doughnut, ring, pyramid, funnel) is drawn without axes;
		/// GetTypes compares this against its isAxisVisible argument.
		/// </summary>
		public bool IsAxisRequired
		{ get { return Group != ChartTypeGroup.Doughnut; } }
		#endregion

		#region Constructors

		public ChartTypeDesc(
			WizardChartType type,
			ChartTypeGroup group,
			int imageIndex,
			bool catgAxis,
			int numSeries,
			bool is3D
			)
		{
			Type = type;
			// Display name comes from the localized enum name, so ToString and the picker show
			// translated text.
			Name = LocalizableListItem.GetLocalizedEnumName(type, typeof(WizardChartType));
			Group = group;
			ImageIndex = imageIndex;
			CatgAxis = catgAxis;
			NumSeries = numSeries;
			Is3D = is3D;
		}

		/// <summary>
		/// Short form for the flat (non-3D) single-series category-axis types that make up most of
		/// the table.
		/// </summary>
		public ChartTypeDesc(
			WizardChartType type,
			ChartTypeGroup group,
			int imageIndex)
			: this(type, 
				 group,
				 imageIndex,
				 true,    // default catogory axis
				 1,       // default number of series
				 false)  // default is not 3D
		{
		}

		#endregion
		#region methods
		/// <summary>
		/// Returns a copy of the value; GetTypes hands these out so callers never hold the table
		/// entries themselves.
		/// </summary>
		public ChartTypeDesc Clone()
		{
			return (ChartTypeDesc)this.MemberwiseClone();
		}

		/// <summary>
		/// Returns a fresh copy of the sentinel, so comparing it with IsEmpty gives true.
		/// </summary>
		public static ChartTypeDesc Empty
		{
			get
			{
				return empty.Clone();
			}
		}

		/// <summary>
		/// ValueType.Equals compares every field, so a descriptor is empty only if all of Type,
		/// Name, Group, ImageIndex, CatgAxis, NumSeries and Is3D match the sentinel; ImageIndex -1
		/// rules out any table entry.
		/// </summary>
		public bool IsEmpty()
		{
			return empty.Equals(this);
		}

		public override string ToString()
		{
			return Name;
		}

		public void ApplyToSeries(Series series)
		{
			// Types without a map entry leave series.Type as it was, but the switch below still
			// applies their custom properties.
			if (mapChartType.Contains(Type))
			{
				series.Type = (ChartType)mapChartType[Type];
			}

			switch (Type)
			{
				// All plain bar variants overwrite BarType with Bar, so moving a series from
				// Cylinder or Pyramid back to Bar clears the earlier shape.
				case WizardChartType.Bar:
				case WizardChartType.BarFlat:
				case WizardChartType.HorizontalBar3D:
				case WizardChartType.ClusteredBar:
				case WizardChartType.StackedBar:
				case WizardChartType.StackedBar100:
				case WizardChartType.StackedBarFlat:
				case WizardChartType.StackedBar100Flat:
				case WizardChartType.Gantt:
					series.Properties[CustomPropertyType.BarType.ToString()] = BarType.Bar;
					break;
				case WizardChartType.BarCylinder:
					series.Properties[CustomPropertyType.BarType.ToString()] = BarType.Cylinder;
					break;
				case WizardChartType.BarPyramid:
					series.Properties[CustomPropertyType.BarType.ToString()] = BarType.Pyramid;
					break;
				// Doughnut hole and radius are always overwritten, not defaulted; the hole size is
				// what later tells Pie, Doughnut and Ring apart.
				case WizardChartType.Doughnut:
				case WizardChartType.DoughnutFlat:
					series.Properties[CustomPropertyType.HoleSize.ToString()] = CHOLESIZE_DOUGHNUT;
					series.Properties[CustomPropertyType.Radius.ToString()] = CRADIUS_DOUGHNUT;
					break;
				// A zero hole is the value IdentifySeriesChartTypeDesc reads back as Pie.
				case WizardChartType.Pie:
					series.Properties[CustomPropertyType.HoleSize.ToString()] = 0f;
					break;
				case WizardChartType.Ring:
					series.Properties[CustomPropertyType.HoleSize.ToString()] = CHOLESIZE_RING;
					break;
				case WizardChartType.HiLo:
					// The financial cases only fill properties that are still null, so line
					// colours or sizes already on the series survive switching between these
					// types.
					if (series.Properties[CustomPropertyType.HiLoLine.ToString()] == null)
					{
						series.Properties[CustomPropertyType.HiLoLine.ToString()] =
							new Line(Color.Black);
					}
					break;
				case WizardChartType.HiLoOpenClose:
				case WizardChartType.HiLoOpen:
				case WizardChartType.HiLoClose:
					if (series.Properties[CustomPropertyType.HiLoLine.ToString()] == null)
					{
						series.Properties[CustomPropertyType.HiLoLine.ToString()] =
							new Line(Color.Black);
					}
					if (series.Properties[CustomPropertyType.OpenLine.ToString()] == null)
					{
						series.Properties[CustomPropertyType.OpenLine.ToString()] =
							new Line(Color.Black);
					}
					if (series.Properties[CustomPropertyType.CloseLine.ToString()] == null)
					{
						series.Properties[CustomPropertyType.CloseLine.ToString()] =
							new Line(Color.Black);
					}
					// Default tick length of 5 for the open/close marks, applied only if none is
					// set.
					if (series.Properties[CustomPropertyType.TickLen.ToString()] == null)
					{
						series.Properties[CustomPropertyType.TickLen.ToString()] = 5f;
					}
					// All three variants share the HiLoOpenClose engine type, so the missing line
					// is what separates them; defaults are filled first and the unwanted line is
					// cleared afterwards. Example: for HiLoOpen, CloseLine becomes a black line
					// and is then set back to null.
					if (Type == WizardChartType.HiLoOpen)
					{
						series.Properties[CustomPropertyType.CloseLine.ToString()] = null;
					}
					if (Type == WizardChartType.HiLoClose)
					{
						series.Properties[CustomPropertyType.OpenLine.ToString()] = null;
					}
					break;
				// Candle defaults: body width 10, green body for rises, red for falls, black wick
				// and border, each only when absent.
				case WizardChartType.CandleStick:
					if (series.Properties[CustomPropertyType.BodyWidth.ToString()] == null)
					{
						series.Properties[CustomPropertyType.BodyWidth.ToString()] =
							10F;
					}
					if (series.Properties[CustomPropertyType.BodyUpswingBackdrop.ToString()] == null)
					{
						series.Properties[CustomPropertyType.BodyUpswingBackdrop.ToString()] =
							new Backdrop(Color.Green);
					}
					if (series.Properties[CustomPropertyType.BodyDownswingBackdrop.ToString()] == null)
					{
						series.Properties[CustomPropertyType.BodyDownswingBackdrop.ToString()] =
							new Backdrop(Color.Red);
					}
					if (series.Properties[CustomPropertyType.WickLine.ToString()] == null)
					{
						series.Properties[CustomPropertyType.WickLine.ToString()] =
							new Line(Color.Black);
					}
					if (series.Properties[CustomPropertyType.BorderLine.ToString()] == null)
					{
						series.Properties[CustomPropertyType.BorderLine.ToString()] =
							new Line(Color.Black);
					}
					break;
			}
		}

		/// <summary>
		/// Maps a series back to a table descriptor. It returns Empty when no entry matches or when
		/// any step throws, for example a Doughnut3D series without a float HoleSize.
		/// </summary>
		public static ChartTypeDesc IdentifySeriesChartTypeDesc(Series series)
		{
			// ignore exceptions
			try
			{
				// Bar3D is shared by three wizard types, so the BarType property picks one; a
				// missing or non-BarType value falls back to Bar.
				if (ChartType.Bar3D == series.Type)
				{
					WizardChartType type = WizardChartType.Bar;
					object o = series.Properties[CustomPropertyType.BarType.ToString()];
					if (o != null && o is BarType)
					{
						type = ((BarType)o) == BarType.Pyramid ? WizardChartType.BarPyramid
							: ((BarType)o) == BarType.Cylinder ? WizardChartType.BarCylinder
							: WizardChartType.Bar;
					}
					return (ChartTypeDesc)wizardTypeToDescMap[type];
				}
				// Doughnut3D is shared by Pie, Doughnut and Ring and is split by hole size.
				// Example: 0 gives Pie, 0.3 gives Doughnut (not above 0.5), 0.9 gives Ring.
				if (ChartType.Doughnut3D == series.Type)
				{
					float holeSize = (float)series.Properties[CustomPropertyType.HoleSize.ToString()];
					WizardChartType wizType = holeSize == 0 ? WizardChartType.Pie
						: holeSize > 0.5 ? WizardChartType.Ring
						: WizardChartType.Doughnut;
					return (ChartTypeDesc)wizardTypeToDescMap[wizType];
				}
				// For other engine types the first table entry mapped to that type wins. A
				// HiLoOpen or HiLoClose series therefore reads back as HiLoOpenClose, which comes
				// first in the table.
				foreach (ChartTypeDesc desc in chartDesc)
				{
					if ((ChartType)mapChartType[desc.Type] == series.Type)
					{
						return desc;
					}
				}
			}
			catch
			{
			}
			return Empty;
		}

		/// <summary>
		/// Shared list, not a copy; index it with a descriptor's ImageIndex.
		/// </summary>
		public static ArrayList ImageList
		{
			get
			{
				return imageListChartTypes;
			}
		}

		/// <summary>
		/// Picker list for one group, or for every group when ChartTypeGroup.All is passed, limited
		/// to the requested 3D flag. Each copy is wrapped with its image index, in table order.
		/// </summary>
		public static ArrayList GetTypes(
			ChartTypeGroup group,
			bool is3D
			)
		{
			ArrayList result = new ArrayList();
			foreach (ChartTypeDesc desc in chartDesc)
			{
				if (desc.Group == group || group == ChartTypeGroup.All)
				{
					if (desc.Is3D == is3D)
					{
						ChartTypeDesc t = desc.Clone();
						result.Add(new ImageListItem(t, t.ImageIndex));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Filters by category-axis flag, 3D flag and whether axes are shown. Example: (true,
		/// false, true) keeps only the 3D Doughnut-group entries Pie, Doughnut, Ring, Pyramid and
		/// Funnel.
		/// </summary>
		public static ArrayList GetTypes(
			bool isAxisCatg,
			bool isAxisVisible,
			bool is3D
			)
		{
			ArrayList result = new ArrayList();
			foreach (ChartTypeDesc desc in chartDesc)
			{
				if (desc.CatgAxis == isAxisCatg
					&& desc.Is3D == is3D
					&& isAxisVisible == desc.IsAxisRequired
					)
				{
					result.Add(desc.Clone());
				}
			}
			return result;
		}

		#endregion

		/// <summary>
		/// Order matters here: the image list and name-to-index table must exist before chartDesc
		/// is built, and chartDesc before wizardTypeToDescMap.
		/// </summary>
		static ChartTypeDesc()
		{
			mapChartType[WizardChartType.Bar] = ChartType.Bar3D;
			mapChartType[WizardChartType.BarFlat] = ChartType.Bar2D;
			mapChartType[WizardChartType.HorizontalBar2D] = ChartType.HorizontalBar;
			mapChartType[WizardChartType.HorizontalBar3D] = ChartType.HorizontalBar3D;
			mapChartType[WizardChartType.ClusteredBar] = ChartType.ClusteredBar;
			mapChartType[WizardChartType.StackedBar] = ChartType.StackedBar3D;
			mapChartType[WizardChartType.StackedBar100] = ChartType.StackedBar3D100Pct;
			mapChartType[WizardChartType.StackedBarFlat] = ChartType.StackedBar;
			mapChartType[WizardChartType.StackedBar100Flat] = ChartType.StackedBar100Pct;
			mapChartType[WizardChartType.BarCylinder] = ChartType.Bar3D;
			mapChartType[WizardChartType.BarPyramid] = ChartType.Bar3D;
			mapChartType[WizardChartType.Area] = ChartType.Area3D;
			mapChartType[WizardChartType.AreaFlat] = ChartType.Area;
			mapChartType[WizardChartType.StackedArea] = ChartType.StackedArea3D;
			mapChartType[WizardChartType.StackedArea100] = ChartType.StackedArea3D100Pct;
			mapChartType[WizardChartType.StackedAreaFlat] = ChartType.StackedArea;
			mapChartType[WizardChartType.StackedArea100Flat] = ChartType.StackedArea100Pct;
			mapChartType[WizardChartType.Line] = ChartType.Line3D;
			mapChartType[WizardChartType.LineFlat] = ChartType.Line;
			mapChartType[WizardChartType.LineXY] = ChartType.LineXY;
			mapChartType[WizardChartType.BezierFlat] = ChartType.Bezier;
			mapChartType[WizardChartType.Bezier] = ChartType.Bezier3D;
			mapChartType[WizardChartType.BezierFlatXY] = ChartType.BezierXY;
			mapChartType[WizardChartType.Bubble] = ChartType.Bubble;
			mapChartType[WizardChartType.BubbleXY] = ChartType.BubbleXY;
			mapChartType[WizardChartType.Scatter] = ChartType.Scatter;
			mapChartType[WizardChartType.PlotXY] = ChartType.PlotXY;
			mapChartType[WizardChartType.Doughnut] = ChartType.Doughnut3D;
			mapChartType[WizardChartType.DoughnutFlat] = ChartType.Doughnut;
			mapChartType[WizardChartType.Pie] = ChartType.Doughnut3D;
			mapChartType[WizardChartType.Ring] = ChartType.Doughnut3D;
			mapChartType[WizardChartType.Pyramid] = ChartType.Pyramid3D;
			mapChartType[WizardChartType.PyramidFlat] = ChartType.Pyramid;
			mapChartType[WizardChartType.Funnel] = ChartType.Funnel3D;
			mapChartType[WizardChartType.FunnelFlat] = ChartType.Funnel;
			mapChartType[WizardChartType.CandleStick] = ChartType.Candle;
			mapChartType[WizardChartType.HiLo] = ChartType.HiLo;
			mapChartType[WizardChartType.HiLoOpenClose] = ChartType.HiLoOpenClose;
			mapChartType[WizardChartType.HiLoOpen] = ChartType.HiLoOpenClose;
			mapChartType[WizardChartType.HiLoClose] = ChartType.HiLoOpenClose;
			mapChartType[WizardChartType.Gantt] = ChartType.Gantt3D;
			mapChartType[WizardChartType.GanttFlat] = ChartType.Gantt;
			mapChartType[WizardChartType.Renko] = ChartType.Renko3D;
			mapChartType[WizardChartType.RenkoFlat] = ChartType.Renko;
			mapChartType[WizardChartType.Kagi] = ChartType.Kagi3D;
			mapChartType[WizardChartType.KagiFlat] = ChartType.Kagi;
			mapChartType[WizardChartType.ThreeLineBreak] = ChartType.ThreeLineBreak3D;
			mapChartType[WizardChartType.ThreeLineBreakFlat] = ChartType.ThreeLineBreak;
			mapChartType[WizardChartType.PointAndFigure] = ChartType.PointAndFigure;

			// Image name to its position in imageListChartTypes, needed only while building the
			// table below.
			Hashtable hashTypeToIndex = new Hashtable();
			imageListChartTypes = new ArrayList();
			foreach (var typeName in new[]
			{
				"Area", "Bar", "Bar2D", "HorizontalBar2D", "HorizontalBar3D", "Bezier", "Bezier3D", "BezierXY", 
				"Bubble", "BubbleXY", "Candle", "Doughnut", "Doughnut2D", "HiLo", "HLOC", "Line", 
				"Line2D", "LineXY", "PlotXY", "Scatter", "StackedArea", "StackedArea100", "StackedArea100_2D", "StackedArea2D", 
				"StackedBar", "StackedBar100_2D", "StackedBar2D", "Clustered", "StackedBar100", "BarCylinder", "BarPyramid", "Area2D",
				"Pie", "Ring", "HLO", "HLC", "PriceVolume", "Pyramid", "Pyramid2D", "Funnel", "Funnel2D",
				"Gantt", "Gantt2D", "Renko", "Renko2D", "Kagi", "Kagi2D", "TLB", "TLB2D", "PAF"
			})
			{
				// ArrayList.Add returns the new item's index. A missing resource gives null from
				// GetObject but still takes a slot, so later indices do not shift.
				hashTypeToIndex[typeName] = imageListChartTypes.Add(Resources.ResourceManager.GetObject($"chartType_{typeName}"));
			}
			// Each key passed to hashTypeToIndex must be in the name list above; an absent key
			// unboxes null and makes the type initializer throw.
			chartDesc = new ChartTypeDesc[] 
			{
				new ChartTypeDesc(WizardChartType.Bar,ChartTypeGroup.Bar, (int)hashTypeToIndex["Bar"], /*CatgAxis*/true, /*NumSeries*/1, /*Is3D*/true),
				new ChartTypeDesc(WizardChartType.BarFlat,ChartTypeGroup.Bar,(int)hashTypeToIndex["Bar2D"]),
				new ChartTypeDesc(WizardChartType.HorizontalBar2D,ChartTypeGroup.Bar,(int)hashTypeToIndex["HorizontalBar2D"]),
				new ChartTypeDesc(WizardChartType.HorizontalBar3D,ChartTypeGroup.Bar,(int)hashTypeToIndex["HorizontalBar3D"], true, 1, true),
				new ChartTypeDesc(WizardChartType.BarCylinder,ChartTypeGroup.Bar,(int)hashTypeToIndex["BarCylinder"], true, 1, true),
				new ChartTypeDesc(WizardChartType.BarPyramid,ChartTypeGroup.Bar,(int)hashTypeToIndex["BarPyramid"], true, 1, true),
				new ChartTypeDesc(WizardChartType.StackedBar,ChartTypeGroup.Bar,(int)hashTypeToIndex["StackedBar"], true, 1, true),
				new ChartTypeDesc(WizardChartType.StackedBar100,ChartTypeGroup.Bar,(int)hashTypeToIndex["StackedBar100"], true, 1, true),
				new ChartTypeDesc(WizardChartType.StackedBarFlat,ChartTypeGroup.Bar, (int)hashTypeToIndex["StackedBar2D"]),
				new ChartTypeDesc(WizardChartType.StackedBar100Flat,ChartTypeGroup.Bar, (int)hashTypeToIndex["StackedBar100_2D"]),
				new ChartTypeDesc(WizardChartType.ClusteredBar,ChartTypeGroup.Bar, (int)hashTypeToIndex["Clustered"], true, 1, true),
				new ChartTypeDesc(WizardChartType.Gantt,ChartTypeGroup.Bar,(int)hashTypeToIndex["Gantt"], true, 2, true),
				new ChartTypeDesc(WizardChartType.GanttFlat,ChartTypeGroup.Bar,(int)hashTypeToIndex["Gantt2D"], true, 2, false),
				
				new ChartTypeDesc(WizardChartType.Line, ChartTypeGroup.Line,(int)hashTypeToIndex["Line"], true/*CatgAxis*/, 1/*NumSeries*/, true/*Is3D*/),
				new ChartTypeDesc(WizardChartType.LineFlat, ChartTypeGroup.Line, (int)hashTypeToIndex["Line2D"]),
				new ChartTypeDesc(WizardChartType.LineXY, ChartTypeGroup.Line, (int)hashTypeToIndex["LineXY"], false/*CatgAxis*/,2/*NumSeries*/,false/*Is3D*/),
				new ChartTypeDesc(WizardChartType.BezierFlat,ChartTypeGroup.Line, (int)hashTypeToIndex["Bezier"]),
				new ChartTypeDesc(WizardChartType.BezierFlatXY,ChartTypeGroup.Line,(int)hashTypeToIndex["BezierXY"], false/*CatgAxis*/,2/*NumSeries*/,false/*Is3D*/),
				new ChartTypeDesc(WizardChartType.Bezier,ChartTypeGroup.Line,(int)hashTypeToIndex["Bezier3D"],true/*CatgAxis*/,1/*NumSeries*/,true/*Is3D*/),
				new ChartTypeDesc(WizardChartType.Area,ChartTypeGroup.Area, (int)hashTypeToIndex["Area"], true, 1, true),
				new ChartTypeDesc(WizardChartType.AreaFlat,ChartTypeGroup.Area,(int)hashTypeToIndex["Area2D"]),
				new ChartTypeDesc(WizardChartType.StackedArea,ChartTypeGroup.Area,(int)hashTypeToIndex["StackedArea"], true, 1, true),
				new ChartTypeDesc(WizardChartType.StackedArea100,ChartTypeGroup.Area,(int)hashTypeToIndex["StackedArea100"], true, 1, true),
				new ChartTypeDesc(WizardChartType.StackedAreaFlat,ChartTypeGroup.Area,(int)hashTypeToIndex["StackedArea2D"]),
				new ChartTypeDesc(WizardChartType.StackedArea100Flat,ChartTypeGroup.Area,(int)hashTypeToIndex["StackedArea100_2D"]),
				new ChartTypeDesc(WizardChartType.Scatter,ChartTypeGroup.PointBubble,(int)hashTypeToIndex["Scatter"]),
				new ChartTypeDesc(WizardChartType.PlotXY,ChartTypeGroup.PointBubble,(int)hashTypeToIndex["PlotXY"],false,2,false),
				new ChartTypeDesc(WizardChartType.Bubble,ChartTypeGroup.PointBubble,(int)hashTypeToIndex["Bubble"],true,2,false),
				new ChartTypeDesc(WizardChartType.BubbleXY,ChartTypeGroup.PointBubble,(int)hashTypeToIndex["BubbleXY"],false,3,false),
				new ChartTypeDesc(WizardChartType.Pie,ChartTypeGroup.Doughnut,(int)hashTypeToIndex["Pie"],true,1,true),
				new ChartTypeDesc(WizardChartType.Doughnut,ChartTypeGroup.Doughnut,(int)hashTypeToIndex["Doughnut"],true,1,true),
				new ChartTypeDesc(WizardChartType.DoughnutFlat,ChartTypeGroup.Doughnut,(int)hashTypeToIndex["Doughnut2D"]),
				new ChartTypeDesc(WizardChartType.Ring,ChartTypeGroup.Doughnut,(int)hashTypeToIndex["Ring"],true,1,true),
				new ChartTypeDesc(WizardChartType.Pyramid,ChartTypeGroup.Doughnut,(int)hashTypeToIndex["Pyramid"],true,1,true),
				new ChartTypeDesc(WizardChartType.PyramidFlat,ChartTypeGroup.Doughnut,(int)hashTypeToIndex["Pyramid2D"]),
				new ChartTypeDesc(WizardChartType.Funnel,ChartTypeGroup.Doughnut,(int)hashTypeToIndex["Funnel"],true,1,true),
				new ChartTypeDesc(WizardChartType.FunnelFlat,ChartTypeGroup.Doughnut,(int)hashTypeToIndex["Funnel2D"]),
				new ChartTypeDesc(WizardChartType.HiLo,ChartTypeGroup.Financial,(int)hashTypeToIndex["HiLo"],true,2,false),
				new ChartTypeDesc(WizardChartType.HiLoOpenClose,ChartTypeGroup.Financial,(int)hashTypeToIndex["HLOC"],true,3,false),
				new ChartTypeDesc(WizardChartType.HiLoOpen,ChartTypeGroup.Financial,(int)hashTypeToIndex["HLO"],true,3,false),
				new ChartTypeDesc(WizardChartType.HiLoClose,ChartTypeGroup.Financial,(int)hashTypeToIndex["HLC"],true,3,false),
				new ChartTypeDesc(WizardChartType.CandleStick,ChartTypeGroup.Financial,(int)hashTypeToIndex["Candle"],true,2,false),
				new ChartTypeDesc(WizardChartType.Kagi,ChartTypeGroup.Financial,(int)hashTypeToIndex["Kagi"],true, 1, true),
				new ChartTypeDesc(WizardChartType.KagiFlat,ChartTypeGroup.Financial, (int)hashTypeToIndex["Kagi2D"], true, 1, false),
				new ChartTypeDesc(WizardChartType.Renko,ChartTypeGroup.Financial,(int)hashTypeToIndex["Renko"], true, 1, true),
				new ChartTypeDesc(WizardChartType.RenkoFlat,ChartTypeGroup.Financial, (int)hashTypeToIndex["Renko2D"], true, 1, false),
				new ChartTypeDesc(WizardChartType.ThreeLineBreak,ChartTypeGroup.Financial,(int)hashTypeToIndex["TLB"], true, 1, true),
				new ChartTypeDesc(WizardChartType.ThreeLineBreakFlat,ChartTypeGroup.Financial, (int)hashTypeToIndex["TLB2D"], true, 1, false),
				new ChartTypeDesc(WizardChartType.PointAndFigure,ChartTypeGroup.Financial,(int)hashTypeToIndex["PAF"], true, 2, false),

			};
			// Keyed by wizard type; each Type appears once in chartDesc, so no entry is
			// overwritten.
			wizardTypeToDescMap = new Hashtable();
			foreach (ChartTypeDesc desc in chartDesc)
			{
				wizardTypeToDescMap[(object)desc.Type] = desc;
			}
		}
	}
}
