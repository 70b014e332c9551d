/*
 * Describes each wizard chart kind (display text, group, preview image index and flags) and
 * converts between those kinds and the native ChartType plus custom series properties. Static
 * setup loads the preview images into a shared list, builds the descriptor table from them, then
 * fills the native-type map and the wizard-type lookup. Every lookup below depends on that order.
 * ApplyToSeries writes a kind onto a series, and FindBySeries reads it back, using hole size and
 * bar shape to tell apart kinds that share one native type. The query methods filter the table by
 * group and flags and hand out copies, and failed lookups fall back to an Empty sentinel.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;
	using System.Collections;
	using System.Globalization;
	using System.Resources;
	using GrapeCity.QuaveRen.Chart.Win.Wizard;

	#region class ChartDescriptor

	//===================================================================
	//  ChartDescriptor
	//===================================================================
	//	Description class for ChartType and its preferencies
	internal struct ChartDescriptor
	{
		#region public properties
		/// <summary>
		/// These hole sizes sit on either side of the 0.5 threshold in FindBySeries: 0 reads back
		/// as Pie, 0.3 as Doughnut and 0.9 as Ring, so a series written by ApplyToSeries is
		/// recognised again.
		/// </summary>
		private const float CHOLESIZE_DOUGHNUT = 0.3f;
		private const float CRADIUS_DOUGHNUT = 1f;
		private const float CHOLESIZE_RING = 0.9f;
		public readonly WizardChartType WizardType;
		public readonly string Description;
		public readonly ChartTypeGroup Group;
		/// <summary>
		/// Index into ImageList, taken from LoadChartTypeImages; Empty uses -1, which matches no
		/// image.
		/// </summary>
		public readonly int ImageIndex;
		public readonly bool IsAvailable;
		/// <summary>
		/// The table below only uses values from 1 to 3 here.
		/// </summary>
		public readonly int SeriesCount;
		public readonly bool IsRecommended;
		#endregion //public properties

		#region constructors and initialization
		//-----------------------------------------
		public ChartType NativeChartType
		{
			get
			{
				// Unboxes the mapped value, so a WizardType missing from mapChartType would throw
				// here. Empty carries WizardType.Bar and therefore reports Bar3D.
				return (ChartType)mapChartType[WizardType];
			}
		}

		public bool IsNonDoughnut
		{
			get
			{
				// Pyramid and Funnel are in the Doughnut group too, so they count as doughnut here
				// and in FilterDescriptors.
				return (this.Group != ChartTypeGroup.Doughnut);
			}
		}

		/// <summary>
		/// Description is resolved once, here, from the enum's display text. The three flags are
		/// stored as passed: the parameter named dimensionSensitve goes to IsAvailable,
		/// multiElements to SeriesCount and embedded to IsRecommended.
		/// </summary>
		public ChartDescriptor(WizardChartType kind, ChartTypeGroup group, int imageKindIndex, bool dimensionSensitve, int multiElements, bool embedded)
		{
			this.WizardType = kind;
			this.Description = ChartUtilities.EnumItem.ResolveDisplayText(kind, typeof(WizardChartType));
			this.Group = group;
			this.ImageIndex = imageKindIndex;
			this.IsAvailable = dimensionSensitve;
			this.SeriesCount = multiElements;
			this.IsRecommended = embedded;
		}

		/// <summary>
		/// Defaults to available, one series, not recommended; most flat variants in the table use
		/// this form.
		/// </summary>
		public ChartDescriptor(WizardChartType kind, ChartTypeGroup group, int imageKindIndex)
			: this(kind, group, imageKindIndex, true, 1, false)
		{
		}

		/// <summary>
		/// Field initializers run before this body in textual order: empty, imageListChartTypes,
		/// imageList and then chartDesc are all set before the body starts, so chartDesc is already
		/// filled when the loop at the end reads it.
		/// </summary>
		static ChartDescriptor()
		{
			// Several wizard kinds share one native type (Bar/BarCylinder/BarPyramid,
			// Doughnut/Pie/Ring, the three HiLo variants). Only the series' custom properties tell
			// them apart.
			mapChartType = new Hashtable();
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

			// Keyed by WizardType. A duplicate kind in chartDesc would keep the later entry.
			wizardTypeToDescMap = new Hashtable();
			foreach (ChartDescriptor td in chartDesc)
				wizardTypeToDescMap[td.WizardType] = td;
		}
		#endregion constructors and initialization

		#region operations and properties
		//------------------------------------------
		public ChartDescriptor Clone()
		{
			// A field-by-field copy; Description is a string, so the copy refers to the same text.
			return (ChartDescriptor)MemberwiseClone();
		}

		//-----------------------------------------
		private static ChartDescriptor empty = new ChartDescriptor(WizardChartType.Bar, ChartTypeGroup.All, -1);
		public static ChartDescriptor Empty
		{
			get
			{
				// Hands out a copy of the shared sentinel, so callers cannot change the instance
				// that IsEmpty compares against.
				return empty.Clone();
			}
		}

		//-----------------------------------------
		public bool IsEmpty()
		{
			// Struct Equals compares every field. A real Bar descriptor differs from the sentinel
			// in Group (Bar rather than All) and ImageIndex, so it is not taken as empty.
			return ChartDescriptor.empty.Equals(this);
		}

		//-----------------------------------------
		public override string ToString()
		{
			return Description;
		}

		//-----------------------------------------
		private static Hashtable mapChartType;

		//-----------------------------------------
		public void ApplyToSeries(Series series)
		{
			// The series type is changed only for kinds present in the map; the switch below still
			// runs either way.
			if (mapChartType.Contains(WizardType))
			{
				Series serie = series;
				serie.Type = (ChartType)mapChartType[WizardType];
			}
			// Kinds without a case (for example HorizontalBar2D, GanttFlat, Line) get only the
			// type change.
			switch (WizardType)
			{
				case WizardChartType.Bar:
				case WizardChartType.BarFlat:
				case WizardChartType.HorizontalBar3D:
				case WizardChartType.ClusteredBar:
				case WizardChartType.StackedBar:
				case WizardChartType.StackedBar100:
				case WizardChartType.StackedBarFlat:
				case WizardChartType.StackedBar100Flat:
				case WizardChartType.Gantt:
					// Writing Rectangle explicitly lets FindBySeries read back plain Bar instead
					// of a leftover Cylinder or Pyramid shape on a Bar3D series.
					series.Properties[(CustomPropertyType.BarType).ToString()] = BarType.Rectangle;
					break;
				case WizardChartType.BarCylinder:
					series.Properties[(CustomPropertyType.BarType).ToString()] = BarType.Cylinder;
					break;
				case WizardChartType.BarPyramid:
					series.Properties[(CustomPropertyType.BarType).ToString()] = BarType.Pyramid;
					break;
				case WizardChartType.Doughnut:
				case WizardChartType.DoughnutFlat:
					// Doughnut sets both hole size and radius. Pie and Ring below set only the
					// hole size and leave any radius already present.
					series.Properties[(CustomPropertyType.CHoleSize).ToString()] = CHOLESIZE_DOUGHNUT;
					series.Properties[(CustomPropertyType.CRadius).ToString()] = CRADIUS_DOUGHNUT;
					break;
				case WizardChartType.Pie:
					series.Properties[(CustomPropertyType.CHoleSize).ToString()] = 0f;
					break;
				case WizardChartType.Ring:
					series.Properties[(CustomPropertyType.CHoleSize).ToString()] = CHOLESIZE_RING;
					break;
				case WizardChartType.HiLo:
					// Defaults are written only where the property is null, so styles the user
					// already set survive switching between kinds.
					if (series.Properties[(CustomPropertyType.HiLoStyle).ToString()] == null)
						series.Properties[(CustomPropertyType.HiLoStyle).ToString()] =
							new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black);
					break;
				case WizardChartType.HiLoOpenClose:
				case WizardChartType.HiLoOpen:
				case WizardChartType.HiLoClose:
					if (series.Properties[(CustomPropertyType.HiLoStyle).ToString()] == null)
						series.Properties[(CustomPropertyType.HiLoStyle).ToString()] =
							new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black);
					if (series.Properties[(CustomPropertyType.CloseLineStyle).ToString()] == null)
						series.Properties[(CustomPropertyType.CloseLineStyle).ToString()] =
							new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black);
					if (series.Properties[(CustomPropertyType.OpenLineStyle).ToString()] == null)
						series.Properties[(CustomPropertyType.OpenLineStyle).ToString()] =
							new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black);
					if (series.Properties[(CustomPropertyType.TickWidth).ToString()] == null)
						series.Properties[(CustomPropertyType.TickWidth).ToString()] = 5f;
					// Runs after the defaults, so HiLoOpen ends with no open line even if one was
					// set before. Switching back to HiLoOpenClose later recreates it as a black
					// line, because it is null again.
					if (WizardType == WizardChartType.HiLoOpen)
						series.Properties[(CustomPropertyType.OpenLineStyle).ToString()] = null;
					if (WizardType == WizardChartType.HiLoClose)
						series.Properties[(CustomPropertyType.CloseLineStyle).ToString()] = null;
					break;
				case WizardChartType.CandleStick:
					// Candles default to body width 10, a green up body, a red down body and black
					// whisker and outline lines, each only if unset.
					if (series.Properties[(CustomPropertyType.BodyWidth).ToString()] == null)
						series.Properties[(CustomPropertyType.BodyWidth).ToString()] = 10f;
					if (series.Properties[(CustomPropertyType.CandleStickStyle).ToString()] == null)
						series.Properties[(CustomPropertyType.CandleStickStyle).ToString()] =
							new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.Green);
					if (series.Properties[(CustomPropertyType.CandleStickDownStyle).ToString()] == null)
						series.Properties[(CustomPropertyType.CandleStickDownStyle).ToString()] =
							new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.Red);
					if (series.Properties[(CustomPropertyType.WhiskerLine).ToString()] == null)
						series.Properties[(CustomPropertyType.WhiskerLine).ToString()] =
							new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black);
					if (series.Properties[(CustomPropertyType.OutlineLine).ToString()] == null)
						series.Properties[(CustomPropertyType.OutlineLine).ToString()] =
							new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black);
					break;
			}
		}

		//-----------------------------------------
		public static ChartDescriptor FindBySeries(Series s)
		{
			try
			{
				WizardChartType wizardType = WizardChartType.Bar;
				// Doughnut3D and Bar3D are checked first because several wizard kinds map to them;
				// the table scan below would always return the first such entry.
				if (ChartType.Doughnut3D == s.Type)
				{
					// Unboxing a missing hole size throws; the catch below then turns that into
					// Empty.
					float cholesize = (float)s.Properties[(CustomPropertyType.CHoleSize).ToString()];
					// Example: hole 0 gives Pie, 0.3 gives Doughnut, 0.9 gives Ring, and exactly
					// 0.5 gives Doughnut because the test is strictly greater.
					wizardType = (cholesize == 0f ? WizardChartType.Pie : (cholesize > 0.5 ? WizardChartType.Ring : WizardChartType.Doughnut));
					return (ChartDescriptor)(wizardTypeToDescMap[wizardType]);
				}
				if (ChartType.Bar3D == s.Type)
				{
					object bartype = s.Properties[(CustomPropertyType.BarType).ToString()];
					if (bartype != null && bartype is BarType)
					{
						// With no BarType, or a value of another type, wizardType stays at its Bar
						// default.
						wizardType = ((BarType)bartype == BarType.Pyramid ? WizardChartType.BarPyramid : ((BarType)bartype == BarType.Cylinder ? WizardChartType.BarCylinder : WizardChartType.Bar));
					}
					return (ChartDescriptor)(wizardTypeToDescMap[wizardType]);
				}

				// The scan follows table order and returns the first match. A HiLoOpenClose series
				// therefore comes back as HiLoOpenClose, even if it was written as HiLoOpen or
				// HiLoClose. DoughnutFlat maps to plain Doughnut and is found here.
				var tdi = ChartDescriptor.chartDesc;
				for (int i = 0; i < tdi.Length; ++i)
				{
					ChartDescriptor td = tdi[i];
					if ((ChartType)mapChartType[td.WizardType] == s.Type)
						return td;
				}
			}
			catch
			{
			}
			// Reached when no entry matches the series type, or when any lookup above throws.
			return Empty;
		}

		//-----------------------------------------
		private static ArrayList imageListChartTypes = new ArrayList();
		public static ArrayList ImageList
		{
			get
			{
				return imageListChartTypes;
			}
		}

		//-----------------------------------------
		public static ArrayList GetByGroup(ChartTypeGroup group, bool embedded)
		{
			var tdl = new ArrayList();
			foreach (var td in ChartDescriptor.chartDesc)
			{
				// ChartTypeGroup.All bypasses the group test, but the IsRecommended test always
				// applies. Each hit is wrapped with a copy and its image index, in table order.
				if (td.Group == group || group == ChartTypeGroup.All)
					if (td.IsRecommended == embedded)
						tdl.Add(new TypeListItem(td.Clone(), td.ImageIndex));
			}
			return tdl;
		}

		//-----------------------------------------
		public static ArrayList FilterDescriptors(bool flat, bool pie, bool embedded)
		{
			var tdl = new ArrayList();
			foreach (var td in ChartDescriptor.chartDesc)
			{
				// Only LineXY, BezierFlatXY, PlotXY and BubbleXY have IsAvailable false.
				// FilterDescriptors(false, true, false) returns exactly those four.
				if (td.IsAvailable == flat)
				{
					// Passing pie as true keeps descriptors outside the Doughnut group; false
					// keeps only Doughnut-group entries.
					if (embedded == td.IsRecommended && pie == td.IsNonDoughnut)
						tdl.Add(td.Clone());
				}
			}
			return tdl;
		}

		//-----------------------------------------
		public static ChartDescriptor ResolveDescriptor(ChartDescriptor here)
		{
			ChartDescriptor result = here;
			// An empty descriptor is returned unchanged, with no lookup.
			if (!here.IsEmpty()) try
				{
					// Toggles the suffix: Bar becomes BarFlat and BarFlat becomes Bar.
					// BezierFlatXY does not end with the suffix, so it becomes BezierFlatXYFlat,
					// which is not defined and yields Empty.
					string tmp = result.WizardType.ToString(CultureInfo.InvariantCulture);
					if (tmp.EndsWith("Flat"))
						tmp = tmp.Substring(0, tmp.Length - "Flat".Length);
					else
						tmp += "Flat";
					// Set before the lookup so that an undefined name, or a throw during parse or
					// unboxing, leaves Empty as the result.
					result = ChartDescriptor.Empty;
					if (Enum.IsDefined(typeof(WizardChartType), tmp))
					{
						WizardChartType found = (WizardChartType)Enum.Parse(typeof(WizardChartType), tmp);
						// A name defined in the enum but absent from the table unboxes null and
						// throws; the catch keeps Empty.
						result = (ChartDescriptor)(wizardTypeToDescMap[found]);
					}
				}
				catch
				{
				}
			return result;
		}
		#endregion operations and properties

		#region private fields
		private const string FlatSuffix = "Flat";

		private static Hashtable wizardTypeToDescMap;

		/// <summary>
		/// ArrayList.Add returns the new element's index, so each name maps to its position in
		/// imageListChartTypes: Area 0, Bar 1, BarFlat 2, and so on. This works only because
		/// imageListChartTypes is declared, and so initialized, above this method's caller.
		/// </summary>
		private static Hashtable LoadChartTypeImages()
		{
			var indexes = new Hashtable();
			foreach (string name in new string[] {
				"Area", "Bar", "BarFlat", "HorizontalBar2D", "HorizontalBar3D", "BezierFlat", "Bezier", "BezierFlatXY",
				"Bubble", "BubbleXY", "CandleStick", "Doughnut", "DoughnutFlat", "HiLo", "HiLoOpenClose", "Line",
				"LineFlat", "LineXY", "PlotXY", "Scatter", "StackedArea", "StackedArea100", "StackedArea100Flat", "StackedAreaFlat",
				"StackedBar", "StackedBar100Flat", "StackedBarFlat", "ClusteredBar", "StackedBar100", "BarCylinder", "BarPyramid", "AreaFlat",
				"Pie", "Ring", "HiLoOpen", "HiLoClose", ResourceKeys.atk(22198), "Pyramid", "PyramidFlat", "Funnel",
				"FunnelFlat", "Gantt", "GanttFlat", "Renko", "RenkoFlat", "Kagi", "KagiFlat", "ThreeLineBreak",
				"ThreeLineBreakFlat", "PointAndFigure" })
			{
				// The resource key is built by formatting a key pattern with the chart name, and
				// the loaded object is stored whatever it is.
				indexes[name] = imageListChartTypes.Add(Resources.ResourceManager.GetObject(string.Format(ResourceKeys.atk(22988), name)));
			}
			return indexes;
		}

		/// <summary>
		/// Must stay above chartDesc, since the table's initializers read image indexes from this
		/// map.
		/// </summary>
		private static Hashtable imageList = LoadChartTypeImages();
		/// <summary>
		/// Every image name used here must appear in LoadChartTypeImages, or the unboxing fails
		/// during type initialization. Table order sets the order of GetByGroup and
		/// FilterDescriptors results and which entry FindBySeries finds first.
		/// </summary>
		private static ChartDescriptor[] chartDesc =
			new ChartDescriptor[]{
				new ChartDescriptor(WizardChartType.Bar, ChartTypeGroup.Bar, (int)imageList["Bar"], true, 1, true),
				new ChartDescriptor(WizardChartType.BarFlat, ChartTypeGroup.Bar, (int)imageList["BarFlat"]),
				new ChartDescriptor(WizardChartType.HorizontalBar2D, ChartTypeGroup.Bar, (int)imageList["HorizontalBar2D"]),
				new ChartDescriptor(WizardChartType.HorizontalBar3D, ChartTypeGroup.Bar, (int)imageList["HorizontalBar3D"], true, 1, true),
				new ChartDescriptor(WizardChartType.BarCylinder, ChartTypeGroup.Bar, (int)imageList["BarCylinder"], true, 1, true),
				new ChartDescriptor(WizardChartType.BarPyramid, ChartTypeGroup.Bar, (int)imageList["BarPyramid"], true, 1, true),
				new ChartDescriptor(WizardChartType.StackedBar, ChartTypeGroup.Bar, (int)imageList["StackedBar"], true, 1, true),
				new ChartDescriptor(WizardChartType.StackedBar100, ChartTypeGroup.Bar, (int)imageList["StackedBar100"], true, 1, true),
				new ChartDescriptor(WizardChartType.StackedBarFlat, ChartTypeGroup.Bar, (int)imageList["StackedBarFlat"]),
				new ChartDescriptor(WizardChartType.StackedBar100Flat, ChartTypeGroup.Bar, (int)imageList["StackedBar100Flat"]),
				new ChartDescriptor(WizardChartType.ClusteredBar, ChartTypeGroup.Bar, (int)imageList["ClusteredBar"], true, 1, true),
				new ChartDescriptor(WizardChartType.Gantt, ChartTypeGroup.Bar, (int)imageList["Gantt"], true, 2, true),
				new ChartDescriptor(WizardChartType.GanttFlat, ChartTypeGroup.Bar, (int)imageList["GanttFlat"], true, 2, false),
				new ChartDescriptor(WizardChartType.Line, ChartTypeGroup.Line, (int)imageList["Line"], true, 1, true),
				new ChartDescriptor(WizardChartType.LineFlat, ChartTypeGroup.Line, (int)imageList["LineFlat"]),
				new ChartDescriptor(WizardChartType.LineXY, ChartTypeGroup.Line, (int)imageList["LineXY"], false, 2, false),
				new ChartDescriptor(WizardChartType.BezierFlat, ChartTypeGroup.Line, (int)imageList["BezierFlat"]),
				new ChartDescriptor(WizardChartType.BezierFlatXY, ChartTypeGroup.Line, (int)imageList["BezierFlatXY"], false, 2, false),
				new ChartDescriptor(WizardChartType.Bezier, ChartTypeGroup.Line, (int)imageList["Bezier"], true, 1, true),
				new ChartDescriptor(WizardChartType.Area, ChartTypeGroup.Area, (int)imageList["Area"], true, 1, true),
				new ChartDescriptor(WizardChartType.AreaFlat, ChartTypeGroup.Area, (int)imageList["AreaFlat"]),
				new ChartDescriptor(WizardChartType.StackedArea, ChartTypeGroup.Area, (int)imageList["StackedArea"], true, 1, true),
				new ChartDescriptor(WizardChartType.StackedArea100, ChartTypeGroup.Area, (int)imageList["StackedArea100"], true, 1, true),
				new ChartDescriptor(WizardChartType.StackedAreaFlat, ChartTypeGroup.Area, (int)imageList["StackedAreaFlat"]),
				new ChartDescriptor(WizardChartType.StackedArea100Flat, ChartTypeGroup.Area, (int)imageList["StackedArea100Flat"]),
				new ChartDescriptor(WizardChartType.Scatter, ChartTypeGroup.PointBubble, (int)imageList["Scatter"]),
				new ChartDescriptor(WizardChartType.PlotXY, ChartTypeGroup.PointBubble, (int)imageList["PlotXY"], false, 2, false),
				new ChartDescriptor(WizardChartType.Bubble, ChartTypeGroup.PointBubble, (int)imageList["Bubble"], true, 2, false),
				new ChartDescriptor(WizardChartType.BubbleXY, ChartTypeGroup.PointBubble, (int)imageList["BubbleXY"], false, 3, false),
				new ChartDescriptor(WizardChartType.Pie, ChartTypeGroup.Doughnut, (int)imageList["Pie"], true, 1, true),
				new ChartDescriptor(WizardChartType.Doughnut, ChartTypeGroup.Doughnut, (int)imageList["Doughnut"], true, 1, true),
				new ChartDescriptor(WizardChartType.DoughnutFlat, ChartTypeGroup.Doughnut, (int)imageList["DoughnutFlat"]),
				new ChartDescriptor(WizardChartType.Ring, ChartTypeGroup.Doughnut, (int)imageList["Ring"], true, 1, true),
				new ChartDescriptor(WizardChartType.Pyramid, ChartTypeGroup.Doughnut, (int)imageList["Pyramid"], true, 1, true),
				new ChartDescriptor(WizardChartType.PyramidFlat, ChartTypeGroup.Doughnut, (int)imageList["PyramidFlat"]),
				new ChartDescriptor(WizardChartType.Funnel, ChartTypeGroup.Doughnut, (int)imageList["Funnel"], true, 1, true),
				new ChartDescriptor(WizardChartType.FunnelFlat, ChartTypeGroup.Doughnut, (int)imageList["FunnelFlat"]),
				new ChartDescriptor(WizardChartType.HiLo, ChartTypeGroup.Financial, (int)imageList["HiLo"], true, 2, false),
				new ChartDescriptor(WizardChartType.HiLoOpenClose, ChartTypeGroup.Financial, (int)imageList["HiLoOpenClose"], true, 3, false),
				new ChartDescriptor(WizardChartType.HiLoOpen, ChartTypeGroup.Financial, (int)imageList["HiLoOpen"], true, 3, false),
				new ChartDescriptor(WizardChartType.HiLoClose, ChartTypeGroup.Financial, (int)imageList["HiLoClose"], true, 3, false),
				new ChartDescriptor(WizardChartType.CandleStick, ChartTypeGroup.Financial, (int)imageList["CandleStick"], true, 2, false),
				new ChartDescriptor(WizardChartType.Kagi, ChartTypeGroup.Financial, (int)imageList["Kagi"], true, 1, true),
				new ChartDescriptor(WizardChartType.KagiFlat, ChartTypeGroup.Financial, (int)imageList["KagiFlat"], true, 1, false),
				new ChartDescriptor(WizardChartType.Renko, ChartTypeGroup.Financial, (int)imageList["Renko"], true, 1, true),
				new ChartDescriptor(WizardChartType.RenkoFlat, ChartTypeGroup.Financial, (int)imageList["RenkoFlat"], true, 1, false),
				new ChartDescriptor(WizardChartType.ThreeLineBreak, ChartTypeGroup.Financial, (int)imageList["ThreeLineBreak"], true, 1, true),
				new ChartDescriptor(WizardChartType.ThreeLineBreakFlat, ChartTypeGroup.Financial, (int)imageList["ThreeLineBreakFlat"], true, 1, false),
				new ChartDescriptor(WizardChartType.PointAndFigure, ChartTypeGroup.Financial, (int)imageList["PointAndFigure"], true, 2, false),
			};
		#endregion private fields
	}
	#endregion class ChartDescriptor
}
