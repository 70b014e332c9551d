/*
 * Maps the chart choices a wizard offers onto native chart types and series settings, and back
 * again. The static constructor fills every table before first use: a wizard-to-native type map,
 * an icon list whose positions become image indexes, the array of all entries, and a lookup of
 * entries by wizard type. ApplyTo writes a choice onto a Series by setting its type and the custom
 * properties that tell apart choices sharing one native type. FromSeries reads those same
 * properties to recover the choice and falls back to Default. GetByGroup, GetByFlags and
 * GetCounterpart give the wizard filtered lists and the 2D/3D partner of a choice, each as copies
 * of table entries.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Wizard;
namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	/// <summary>
	/// Describes one wizard chart choice: its native engine type, group, icon, whether it has a
	/// category axis, its variant and whether it is 3D. All instances live in static tables built
	/// once in the static constructor.
	/// </summary>
	internal struct ChartTypeInfo
	{
		/// <summary>
		/// Hole size that ApplyTo writes for Doughnut and DoughnutFlat. FromSeries reads any hole
		/// above 0 and up to 0.5 back as Doughnut, so 0.3 survives the round trip.
		/// </summary>
		private const float DoughnutHoleSize = 0.3f;

		/// <summary>
		/// Radius that ApplyTo writes alongside the doughnut hole size. Pie and Ring leave the
		/// series radius as it is.
		/// </summary>
		private const float DoughnutRadius = 1f;

		/// <summary>
		/// Hole size that ApplyTo writes for Ring. It is above the 0.5 threshold FromSeries uses,
		/// so the series reads back as Ring rather than Doughnut.
		/// </summary>
		private const float RingHoleSize = 0.9f;

		public readonly WizardChartType WizardType;

		/// <summary>
		/// Display text produced from the enum value by FormatValue. ToString returns it, so lists
		/// of these entries show this text.
		/// </summary>
		public readonly string Label;

		public readonly ChartTypeGroup Group;

		/// <summary>
		/// Position of the entry's icon in the images list. The default entry uses -1.
		/// </summary>
		public readonly int ImageIndex;

		/// <summary>
		/// False only for the XY entries in the table (LineXY, BezierFlatXY, PlotXY, BubbleXY).
		/// GetByFlags filters on it.
		/// </summary>
		public readonly bool HasCategoryAxis;

		/// <summary>
		/// Takes 1, 2 or 3 in the static table. The shorthand constructor gives 1.
		/// </summary>
		public readonly int Variant;

		/// <summary>
		/// GetByGroup and GetByFlags both match it exactly, so 2D and 3D entries never appear in
		/// the same list.
		/// </summary>
		public readonly bool Is3D;

		/// <summary>
		/// Bar with group All and image -1. No table entry uses group All, so IsDefault cannot
		/// mistake a real table entry for it.
		/// </summary>
		private static ChartTypeInfo defaultInfo;

		/// <summary>
		/// Wizard type to native ChartType. Several wizard types share one native type: Bar,
		/// BarCylinder and BarPyramid map to Bar3D; Pie, Doughnut and Ring map to Doughnut3D;
		/// HiLoOpenClose, HiLoOpen and HiLoClose map to HiLoOpenClose.
		/// </summary>
		private static Hashtable chartTypeMap;

		/// <summary>
		/// Wizard type to its table entry, built from allInfos at the end of the static
		/// constructor.
		/// </summary>
		private static Hashtable infoByType;

		/// <summary>
		/// Every wizard entry in a fixed order. The FromSeries fallback loop and both list builders
		/// follow this order, so the first entry sharing a native type wins the match.
		/// </summary>
		private static ChartTypeInfo[] allInfos;

		/// <summary>
		/// Icons loaded in the static constructor. The index each one got on Add is what the
		/// entries store as ImageIndex.
		/// </summary>
		private static ArrayList images;

		/// <summary>
		/// Suffix that GetCounterpart strips or appends to pair a type with its flat form.
		/// </summary>
		private const string FlatSuffix = "Flat";

		/// <summary>
		/// Requires WizardType to be a key of chartTypeMap, because a missing key yields null and
		/// the cast to ChartType cannot unbox it.
		/// </summary>
		public ChartType NativeChartType
		{
			get
			{
				return (ChartType)chartTypeMap[WizardType];
			}
		}

		/// <summary>
		/// Only the Doughnut group is axis-free; that group also holds Pie, Ring, Pyramid and
		/// Funnel. The default entry (group All) reports axes.
		/// </summary>
		public bool HasAxes
		{
			get
			{
				return Group != ChartTypeGroup.Doughnut;
			}
		}

		public ChartTypeInfo(WizardChartType wizardType, ChartTypeGroup group, int imageIndex, bool hasCategoryAxis, int variant, bool is3D)
		{
			// Every field is assigned here because readonly fields of a struct must be set before
			// the constructor returns.
			WizardType = wizardType;
			// The label is computed once here, including for defaultInfo in the static
			// constructor.
			Label = UiHelpers.TypedValueWrapper.FormatValue(wizardType, typeof(WizardChartType));
			Group = group;
			ImageIndex = imageIndex;
			HasCategoryAxis = hasCategoryAxis;
			Variant = variant;
			Is3D = is3D;
		}

		/// <summary>
		/// This shorthand makes a flat entry with a category axis and one value per point, as the
		/// Flat types are.
		/// </summary>
		public ChartTypeInfo(WizardChartType wizardType, ChartTypeGroup group, int imageIndex)
			: this(wizardType, group, imageIndex, true, 1, false)
		{
		}

		/// <summary>
		/// MemberwiseClone boxes the struct and copies it, and the cast unboxes a separate copy.
		/// Callers therefore never share the stored table value.
		/// </summary>
		public ChartTypeInfo Clone()
		{
			return (ChartTypeInfo)MemberwiseClone();
		}

		/// <summary>
		/// Each read returns a fresh copy of defaultInfo, so the stored default cannot be changed
		/// through the result.
		/// </summary>
		public static ChartTypeInfo Default
		{
			get
			{
				return defaultInfo.Clone();
			}
		}

		/// <summary>
		/// ValueType.Equals compares every field, so only a value equal in type, group, image -1
		/// and all flags counts as the default.
		/// </summary>
		public bool IsDefault()
		{
			return defaultInfo.Equals(this);
		}

		public override string ToString()
		{
			return Label;
		}

		/// <summary>
		/// The native type is set first when it is mapped. The switch then writes the custom
		/// properties that FromSeries later uses to tell apart wizard types with the same native
		/// type.
		/// </summary>
		public void ApplyTo(Series series)
		{
			if (chartTypeMap.Contains(WizardType))
			{
				series.Type = (ChartType)chartTypeMap[WizardType];
			}
			switch (WizardType)
			{
			// All these plain bar choices store BarType.Bar. For a Bar3D series, FromSeries then
			// reads the value back as Bar and not as BarCylinder or BarPyramid.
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
			// BarCylinder and BarPyramid share Bar3D with Bar, so this BarType value is the only
			// thing that distinguishes them when read back.
			case WizardChartType.BarCylinder:
				series.Properties[CustomPropertyType.BarType.ToString()] = BarType.Cylinder;
				break;
			case WizardChartType.BarPyramid:
				series.Properties[CustomPropertyType.BarType.ToString()] = BarType.Pyramid;
				break;
			// Doughnut and DoughnutFlat both get hole 0.3 and radius 1.
			case WizardChartType.Doughnut:
			case WizardChartType.DoughnutFlat:
				series.Properties[CustomPropertyType.HoleSize.ToString()] = 0.3f;
				series.Properties[CustomPropertyType.Radius.ToString()] = 1f;
				break;
			// Pie is a Doughnut3D with no hole. FromSeries maps a hole size of exactly 0 back to
			// Pie.
			case WizardChartType.Pie:
				series.Properties[CustomPropertyType.HoleSize.ToString()] = 0f;
				break;
			// A 0.9 hole puts the series above the 0.5 threshold, so FromSeries reads it back as
			// Ring.
			case WizardChartType.Ring:
				series.Properties[CustomPropertyType.HoleSize.ToString()] = 0.9f;
				break;
			case WizardChartType.HiLo:
				// Filled only when absent, so a line a user already set is kept.
				if (series.Properties[CustomPropertyType.HiLoLine.ToString()] == null)
				{
					series.Properties[CustomPropertyType.HiLoLine.ToString()] = new Line(System.Drawing.Color.Black);
				}
				break;
			// These three share the native HiLoOpenClose type and are told apart by which tick
			// lines remain.
			case WizardChartType.HiLoOpenClose:
			case WizardChartType.HiLoOpen:
			case WizardChartType.HiLoClose:
				if (series.Properties[CustomPropertyType.HiLoLine.ToString()] == null)
				{
					series.Properties[CustomPropertyType.HiLoLine.ToString()] = new Line(System.Drawing.Color.Black);
				}
				if (series.Properties[CustomPropertyType.OpenLine.ToString()] == null)
				{
					series.Properties[CustomPropertyType.OpenLine.ToString()] = new Line(System.Drawing.Color.Black);
				}
				if (series.Properties[CustomPropertyType.CloseLine.ToString()] == null)
				{
					series.Properties[CustomPropertyType.CloseLine.ToString()] = new Line(System.Drawing.Color.Black);
				}
				// Default tick length of 5 when none is set.
				if (series.Properties[CustomPropertyType.TickLen.ToString()] == null)
				{
					series.Properties[CustomPropertyType.TickLen.ToString()] = 5f;
				}
				// The nulling runs after the fills so the unwanted line is removed even if it was
				// just created or set earlier. HiLoOpen ends with no close line, and HiLoClose
				// ends with no open line.
				if (WizardType == WizardChartType.HiLoOpen)
				{
					series.Properties[CustomPropertyType.CloseLine.ToString()] = null;
				}
				if (WizardType == WizardChartType.HiLoClose)
				{
					series.Properties[CustomPropertyType.OpenLine.ToString()] = null;
				}
				break;
			// Each candle setting is filled only when missing: body width 10, green upswing and
			// red downswing backdrops, and black wick and border lines.
			case WizardChartType.CandleStick:
				if (series.Properties[CustomPropertyType.BodyWidth.ToString()] == null)
				{
					series.Properties[CustomPropertyType.BodyWidth.ToString()] = 10f;
				}
				if (series.Properties[CustomPropertyType.BodyUpswingBackdrop.ToString()] == null)
				{
					series.Properties[CustomPropertyType.BodyUpswingBackdrop.ToString()] = new Backdrop(System.Drawing.Color.Green);
				}
				if (series.Properties[CustomPropertyType.BodyDownswingBackdrop.ToString()] == null)
				{
					series.Properties[CustomPropertyType.BodyDownswingBackdrop.ToString()] = new Backdrop(System.Drawing.Color.Red);
				}
				if (series.Properties[CustomPropertyType.WickLine.ToString()] == null)
				{
					series.Properties[CustomPropertyType.WickLine.ToString()] = new Line(System.Drawing.Color.Black);
				}
				if (series.Properties[CustomPropertyType.BorderLine.ToString()] == null)
				{
					series.Properties[CustomPropertyType.BorderLine.ToString()] = new Line(System.Drawing.Color.Black);
				}
				break;
			// These choices need no custom properties beyond the type. Any wizard type not named
			// in the switch is treated the same way.
			case WizardChartType.HorizontalBar2D:
			case WizardChartType.Pyramid:
			case WizardChartType.PyramidFlat:
			case WizardChartType.Funnel:
			case WizardChartType.FunnelFlat:
				break;
			}
		}

		/// <summary>
		/// Any exception inside the try, such as an unboxing failure, ends in the catch and yields
		/// Default.
		/// </summary>
		public static ChartTypeInfo FromSeries(Series series)
		{
			try
			{
				// Bar3D is shared by three choices, so the BarType property decides between them.
				// A missing or non-BarType value falls back to Bar.
				if (series.Type == ChartType.Bar3D)
				{
					WizardChartType wizardType = WizardChartType.Bar;
					object barType = series.Properties[CustomPropertyType.BarType.ToString()];
					if (barType != null && barType is BarType)
					{
						switch ((BarType)barType)
						{
						case BarType.Pyramid:
							wizardType = WizardChartType.BarPyramid;
							break;
						case BarType.Cylinder:
							wizardType = WizardChartType.BarCylinder;
							break;
						default:
							wizardType = WizardChartType.Bar;
							break;
						}
					}
					// A key absent from infoByType yields null, which cannot be unboxed, so the
					// result becomes Default.
					return (ChartTypeInfo)infoByType[wizardType];
				}
				if (series.Type == ChartType.Doughnut3D)
				{
					// A missing or non-float HoleSize fails this cast and the method returns
					// Default.
					float holeSize = (float)series.Properties[CustomPropertyType.HoleSize.ToString()];
					// 0 gives Pie; 0.3 is not above 0.5 and gives Doughnut; 0.5 also gives
					// Doughnut; 0.9 gives Ring. Negative sizes fall to Doughnut.
					WizardChartType wizardChartType = ((holeSize != 0f) ? ((!(holeSize > 0.5)) ? WizardChartType.Doughnut : WizardChartType.Ring) : WizardChartType.Pie);
					return (ChartTypeInfo)infoByType[wizardChartType];
				}
				// For every other type the first entry in allInfos whose mapped native type
				// matches is returned. For a HiLoOpenClose series that is the HiLoOpenClose entry,
				// because it comes before HiLoOpen and HiLoClose.
				ChartTypeInfo[] array = allInfos;
				for (int i = 0; i < array.Length; i++)
				{
					ChartTypeInfo info = array[i];
					if ((ChartType)chartTypeMap[info.WizardType] == series.Type)
					{
						return info;
					}
				}
			}
			catch
			{
			}
			// Reached when nothing matched or something threw.
			return Default;
		}

		public static ArrayList ImageList
		{
			get
			{
				// The shared list itself is returned, not a copy, and each entry's ImageIndex
				// points into it.
				return images;
			}
		}

		/// <summary>
		/// Group All matches every group. Is3D must match exactly. Each hit is wrapped with its
		/// icon index for an image-aware list.
		/// </summary>
		public static ArrayList GetByGroup(ChartTypeGroup group, bool is3D)
		{
			ArrayList arrayList = new ArrayList();
			ChartTypeInfo[] array = allInfos;
			for (int i = 0; i < array.Length; i++)
			{
				ChartTypeInfo info = array[i];
				if ((group == ChartTypeGroup.All || info.Group == group) && info.Is3D == is3D)
				{
					ChartTypeInfo copy = info.Clone();
					arrayList.Add(new ImageIndexedItem(copy, copy.ImageIndex));
				}
			}
			return arrayList;
		}

		/// <summary>
		/// All three flags must match. Asking for hasAxes false returns only Doughnut-group entries
		/// of the requested dimension and axis kind.
		/// </summary>
		public static ArrayList GetByFlags(bool hasCategoryAxis, bool hasAxes, bool is3D)
		{
			ArrayList arrayList = new ArrayList();
			ChartTypeInfo[] array = allInfos;
			for (int i = 0; i < array.Length; i++)
			{
				ChartTypeInfo info = array[i];
				if (info.HasCategoryAxis == hasCategoryAxis && info.Is3D == is3D && hasAxes == info.HasAxes)
				{
					arrayList.Add(info.Clone());
				}
			}
			return arrayList;
		}

		/// <summary>
		/// The same type in the other dimension: a type and its "Flat" form (Bar and BarFlat), or
		/// its "3D" and "2D" forms, are each other's counterparts. The default, or a type without a
		/// counterpart, gives the default.
		/// </summary>
		public static ChartTypeInfo GetCounterpart(ChartTypeInfo info)
		{
			// Without this check, the default (Bar) would be paired with BarFlat like a real Bar
			// entry.
			if (info.IsDefault())
				return Default;
			string name = info.WizardType.ToString();
			// Bar becomes BarFlat, StackedBar100Flat becomes StackedBar100, and HorizontalBar3D
			// becomes HorizontalBar2D. LineXY becomes LineXYFlat, which leads to the default
			// unless that member exists and has an entry.
			if (name.EndsWith(FlatSuffix))
				name = name.Substring(0, name.Length - FlatSuffix.Length);
			else if (name.EndsWith("3D") || name.EndsWith("2D"))
				name = name.Substring(0, name.Length - 2) + (name.EndsWith("3D") ? "2D" : "3D");
			else
				name += FlatSuffix;
			// IsDefined guards Enum.Parse, which would throw on an unknown name.
			if (Enum.IsDefined(typeof(WizardChartType), name))
			{
				// The parsed boxed enum equals the boxed keys stored in infoByType, so the lookup
				// finds the entry. A defined member with no entry gives null.
				object counterpart = infoByType[Enum.Parse(typeof(WizardChartType), name)];
				if (counterpart != null)
					return ((ChartTypeInfo)counterpart).Clone();
			}
			return Default;
		}

		/// <summary>
		/// Order matters here: the images and their name-to-index table must exist before allInfos
		/// reads them, and infoByType is built from allInfos last.
		/// </summary>
		static ChartTypeInfo()
		{
			defaultInfo = new ChartTypeInfo(WizardChartType.Bar, ChartTypeGroup.All, -1);
			// Pie, Doughnut and Ring share Doughnut3D here, and ApplyTo and FromSeries separate
			// them by hole size.
			chartTypeMap = new Hashtable();
			chartTypeMap[WizardChartType.Bar] = ChartType.Bar3D;
			chartTypeMap[WizardChartType.BarFlat] = ChartType.Bar2D;
			chartTypeMap[WizardChartType.HorizontalBar2D] = ChartType.HorizontalBar;
			chartTypeMap[WizardChartType.HorizontalBar3D] = ChartType.HorizontalBar3D;
			chartTypeMap[WizardChartType.ClusteredBar] = ChartType.ClusteredBar;
			chartTypeMap[WizardChartType.StackedBar] = ChartType.StackedBar3D;
			chartTypeMap[WizardChartType.StackedBar100] = ChartType.StackedBar3D100Pct;
			chartTypeMap[WizardChartType.StackedBarFlat] = ChartType.StackedBar;
			chartTypeMap[WizardChartType.StackedBar100Flat] = ChartType.StackedBar100Pct;
			chartTypeMap[WizardChartType.BarCylinder] = ChartType.Bar3D;
			chartTypeMap[WizardChartType.BarPyramid] = ChartType.Bar3D;
			chartTypeMap[WizardChartType.Area] = ChartType.Area3D;
			chartTypeMap[WizardChartType.AreaFlat] = ChartType.Area;
			chartTypeMap[WizardChartType.StackedArea] = ChartType.StackedArea3D;
			chartTypeMap[WizardChartType.StackedArea100] = ChartType.StackedArea3D100Pct;
			chartTypeMap[WizardChartType.StackedAreaFlat] = ChartType.StackedArea;
			chartTypeMap[WizardChartType.StackedArea100Flat] = ChartType.StackedArea100Pct;
			chartTypeMap[WizardChartType.Line] = ChartType.Line3D;
			chartTypeMap[WizardChartType.LineFlat] = ChartType.Line;
			chartTypeMap[WizardChartType.LineXY] = ChartType.LineXY;
			chartTypeMap[WizardChartType.BezierFlat] = ChartType.Bezier;
			chartTypeMap[WizardChartType.Bezier] = ChartType.Bezier3D;
			chartTypeMap[WizardChartType.BezierFlatXY] = ChartType.BezierXY;
			chartTypeMap[WizardChartType.Bubble] = ChartType.Bubble;
			chartTypeMap[WizardChartType.BubbleXY] = ChartType.BubbleXY;
			chartTypeMap[WizardChartType.Scatter] = ChartType.Scatter;
			chartTypeMap[WizardChartType.PlotXY] = ChartType.PlotXY;
			chartTypeMap[WizardChartType.Doughnut] = ChartType.Doughnut3D;
			chartTypeMap[WizardChartType.DoughnutFlat] = ChartType.Doughnut;
			chartTypeMap[WizardChartType.Pie] = ChartType.Doughnut3D;
			chartTypeMap[WizardChartType.Ring] = ChartType.Doughnut3D;
			chartTypeMap[WizardChartType.Pyramid] = ChartType.Pyramid3D;
			chartTypeMap[WizardChartType.PyramidFlat] = ChartType.Pyramid;
			chartTypeMap[WizardChartType.Funnel] = ChartType.Funnel3D;
			chartTypeMap[WizardChartType.FunnelFlat] = ChartType.Funnel;
			chartTypeMap[WizardChartType.CandleStick] = ChartType.Candle;
			chartTypeMap[WizardChartType.HiLo] = ChartType.HiLo;
			chartTypeMap[WizardChartType.HiLoOpenClose] = ChartType.HiLoOpenClose;
			chartTypeMap[WizardChartType.HiLoOpen] = ChartType.HiLoOpenClose;
			chartTypeMap[WizardChartType.HiLoClose] = ChartType.HiLoOpenClose;
			chartTypeMap[WizardChartType.Gantt] = ChartType.Gantt3D;
			chartTypeMap[WizardChartType.GanttFlat] = ChartType.Gantt;
			chartTypeMap[WizardChartType.Renko] = ChartType.Renko3D;
			chartTypeMap[WizardChartType.RenkoFlat] = ChartType.Renko;
			chartTypeMap[WizardChartType.Kagi] = ChartType.Kagi3D;
			chartTypeMap[WizardChartType.KagiFlat] = ChartType.Kagi;
			chartTypeMap[WizardChartType.ThreeLineBreak] = ChartType.ThreeLineBreak3D;
			chartTypeMap[WizardChartType.ThreeLineBreakFlat] = ChartType.ThreeLineBreak;
			chartTypeMap[WizardChartType.PointAndFigure] = ChartType.PointAndFigure;
			// Maps each icon name to the index Add returned for it.
			Hashtable hashtable = new Hashtable();
			images = new ArrayList();
			string[] array = new string[]
			{
				ResourceLookup.LookupValue(19198),
				ResourceLookup.LookupValue(19171),
				ResourceLookup.LookupValue(19175),
				ResourceLookup.LookupValue(19181),
				ResourceLookup.LookupValue(19101),
				ResourceLookup.LookupValue(19085),
				ResourceLookup.LookupValue(19124),
				ResourceLookup.LookupValue(19133),
				ResourceLookup.LookupValue(19110),
				ResourceLookup.LookupValue(19117),
				ResourceLookup.LookupValue(19030),
				ResourceLookup.LookupValue(19037),
				ResourceLookup.LookupValue(19014),
				ResourceLookup.LookupValue(19057),
				ResourceLookup.LookupValue(19062),
				ResourceLookup.LookupValue(19067),
				ResourceLookup.LookupValue(19040),
				ResourceLookup.LookupValue(19047),
				ResourceLookup.LookupValue(19054),
				ResourceLookup.LookupValue(18965),
				ResourceLookup.LookupValue(18973),
				ResourceLookup.LookupValue(18953),
				ResourceLookup.LookupValue(19000),
				ResourceLookup.LookupValue(18986),
				ResourceLookup.LookupValue(18904),
				ResourceLookup.LookupValue(18883),
				ResourceLookup.LookupValue(18932),
				ResourceLookup.LookupValue(18913),
				ResourceLookup.LookupValue(18923),
				ResourceLookup.LookupValue(18841),
				ResourceLookup.LookupValue(18821),
				ResourceLookup.LookupValue(18864),
				ResourceLookup.LookupValue(18871),
				ResourceLookup.LookupValue(18875),
				ResourceLookup.LookupValue(18848),
				ResourceLookup.LookupValue(18852),
				ResourceLookup.LookupValue(18856),
				ResourceLookup.LookupValue(18772),
				ResourceLookup.LookupValue(18780),
				ResourceLookup.LookupValue(18758),
				ResourceLookup.LookupValue(18765),
				ResourceLookup.LookupValue(18806),
				ResourceLookup.LookupValue(18812),
				ResourceLookup.LookupValue(18788),
				ResourceLookup.LookupValue(18794),
				ResourceLookup.LookupValue(18706),
				ResourceLookup.LookupValue(18711),
				ResourceLookup.LookupValue(18718),
				ResourceLookup.LookupValue(18690),
				ResourceLookup.LookupValue(18696)
			};
			foreach (string text in array)
			{
				// ArrayList.Add returns the new element's position, and that position is stored
				// under the icon name. The resource key is formed by inserting the name into a
				// format string.
				hashtable[text] = images.Add(Resources.ResourceManager.GetObject(string.Format(ResourceLookup.LookupValue(18700), text)));
			}
			// Entries built with the three-argument constructor are flat, have a category axis and
			// use variant 1. The others give their flags explicitly.
			allInfos = new ChartTypeInfo[]
			{
				new ChartTypeInfo(WizardChartType.Bar, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(19171)], true, 1, true),
				new ChartTypeInfo(WizardChartType.BarFlat, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(19175)]),
				new ChartTypeInfo(WizardChartType.HorizontalBar2D, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(19181)]),
				new ChartTypeInfo(WizardChartType.HorizontalBar3D, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(19101)], true, 1, true),
				new ChartTypeInfo(WizardChartType.BarCylinder, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18841)], true, 1, true),
				new ChartTypeInfo(WizardChartType.BarPyramid, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18821)], true, 1, true),
				new ChartTypeInfo(WizardChartType.StackedBar, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18904)], true, 1, true),
				new ChartTypeInfo(WizardChartType.StackedBar100, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18923)], true, 1, true),
				new ChartTypeInfo(WizardChartType.StackedBarFlat, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18932)]),
				new ChartTypeInfo(WizardChartType.StackedBar100Flat, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18883)]),
				new ChartTypeInfo(WizardChartType.ClusteredBar, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18913)], true, 1, true),
				new ChartTypeInfo(WizardChartType.Gantt, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18806)], true, 2, true),
				new ChartTypeInfo(WizardChartType.GanttFlat, ChartTypeGroup.Bar, (int)hashtable[ResourceLookup.LookupValue(18812)], true, 2, false),
				new ChartTypeInfo(WizardChartType.Line, ChartTypeGroup.Line, (int)hashtable[ResourceLookup.LookupValue(19067)], true, 1, true),
				new ChartTypeInfo(WizardChartType.LineFlat, ChartTypeGroup.Line, (int)hashtable[ResourceLookup.LookupValue(19040)]),
				new ChartTypeInfo(WizardChartType.LineXY, ChartTypeGroup.Line, (int)hashtable[ResourceLookup.LookupValue(19047)], false, 2, false),
				new ChartTypeInfo(WizardChartType.BezierFlat, ChartTypeGroup.Line, (int)hashtable[ResourceLookup.LookupValue(19085)]),
				new ChartTypeInfo(WizardChartType.BezierFlatXY, ChartTypeGroup.Line, (int)hashtable[ResourceLookup.LookupValue(19133)], false, 2, false),
				new ChartTypeInfo(WizardChartType.Bezier, ChartTypeGroup.Line, (int)hashtable[ResourceLookup.LookupValue(19124)], true, 1, true),
				new ChartTypeInfo(WizardChartType.Area, ChartTypeGroup.Area, (int)hashtable[ResourceLookup.LookupValue(19198)], true, 1, true),
				new ChartTypeInfo(WizardChartType.AreaFlat, ChartTypeGroup.Area, (int)hashtable[ResourceLookup.LookupValue(18864)]),
				new ChartTypeInfo(WizardChartType.StackedArea, ChartTypeGroup.Area, (int)hashtable[ResourceLookup.LookupValue(18973)], true, 1, true),
				new ChartTypeInfo(WizardChartType.StackedArea100, ChartTypeGroup.Area, (int)hashtable[ResourceLookup.LookupValue(18953)], true, 1, true),
				new ChartTypeInfo(WizardChartType.StackedAreaFlat, ChartTypeGroup.Area, (int)hashtable[ResourceLookup.LookupValue(18986)]),
				new ChartTypeInfo(WizardChartType.StackedArea100Flat, ChartTypeGroup.Area, (int)hashtable[ResourceLookup.LookupValue(19000)]),
				new ChartTypeInfo(WizardChartType.Scatter, ChartTypeGroup.PointBubble, (int)hashtable[ResourceLookup.LookupValue(18965)]),
				new ChartTypeInfo(WizardChartType.PlotXY, ChartTypeGroup.PointBubble, (int)hashtable[ResourceLookup.LookupValue(19054)], false, 2, false),
				new ChartTypeInfo(WizardChartType.Bubble, ChartTypeGroup.PointBubble, (int)hashtable[ResourceLookup.LookupValue(19110)], true, 2, false),
				new ChartTypeInfo(WizardChartType.BubbleXY, ChartTypeGroup.PointBubble, (int)hashtable[ResourceLookup.LookupValue(19117)], false, 3, false),
				new ChartTypeInfo(WizardChartType.Pie, ChartTypeGroup.Doughnut, (int)hashtable[ResourceLookup.LookupValue(18871)], true, 1, true),
				new ChartTypeInfo(WizardChartType.Doughnut, ChartTypeGroup.Doughnut, (int)hashtable[ResourceLookup.LookupValue(19037)], true, 1, true),
				new ChartTypeInfo(WizardChartType.DoughnutFlat, ChartTypeGroup.Doughnut, (int)hashtable[ResourceLookup.LookupValue(19014)]),
				new ChartTypeInfo(WizardChartType.Ring, ChartTypeGroup.Doughnut, (int)hashtable[ResourceLookup.LookupValue(18875)], true, 1, true),
				new ChartTypeInfo(WizardChartType.Pyramid, ChartTypeGroup.Doughnut, (int)hashtable[ResourceLookup.LookupValue(18772)], true, 1, true),
				new ChartTypeInfo(WizardChartType.PyramidFlat, ChartTypeGroup.Doughnut, (int)hashtable[ResourceLookup.LookupValue(18780)]),
				new ChartTypeInfo(WizardChartType.Funnel, ChartTypeGroup.Doughnut, (int)hashtable[ResourceLookup.LookupValue(18758)], true, 1, true),
				new ChartTypeInfo(WizardChartType.FunnelFlat, ChartTypeGroup.Doughnut, (int)hashtable[ResourceLookup.LookupValue(18765)]),
				new ChartTypeInfo(WizardChartType.HiLo, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(19057)], true, 2, false),
				new ChartTypeInfo(WizardChartType.HiLoOpenClose, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(19062)], true, 3, false),
				new ChartTypeInfo(WizardChartType.HiLoOpen, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18848)], true, 3, false),
				new ChartTypeInfo(WizardChartType.HiLoClose, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18852)], true, 3, false),
				new ChartTypeInfo(WizardChartType.CandleStick, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(19030)], true, 2, false),
				new ChartTypeInfo(WizardChartType.Kagi, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18706)], true, 1, true),
				new ChartTypeInfo(WizardChartType.KagiFlat, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18711)], true, 1, false),
				new ChartTypeInfo(WizardChartType.Renko, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18788)], true, 1, true),
				new ChartTypeInfo(WizardChartType.RenkoFlat, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18794)], true, 1, false),
				new ChartTypeInfo(WizardChartType.ThreeLineBreak, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18718)], true, 1, true),
				new ChartTypeInfo(WizardChartType.ThreeLineBreakFlat, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18690)], true, 1, false),
				new ChartTypeInfo(WizardChartType.PointAndFigure, ChartTypeGroup.Financial, (int)hashtable[ResourceLookup.LookupValue(18696)], true, 2, false)
			};
			// Keyed by wizard type. A later entry with the same key would replace an earlier one.
			infoByType = new Hashtable();
			ChartTypeInfo[] array2 = allInfos;
			for (int j = 0; j < array2.Length; j++)
			{
				ChartTypeInfo info = array2[j];
				// The value is stored boxed, so readers receive a copy when they unbox it.
				infoByType[info.WizardType] = info;
			}
		}
	}
}
