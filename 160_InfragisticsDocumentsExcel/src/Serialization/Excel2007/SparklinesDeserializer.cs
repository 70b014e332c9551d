/*
 * Reads a worksheet's sparkline groups from XML into intermediate CT_SparklineGroup and
 * CT_Sparkline objects, then builds the worksheet's SparklineGroup collection from them.
 * RegisterElementCallbacks hooks static handlers onto the worksheet part manager for each element.
 * The sparklineGroups start handler creates a deserializer and pushes it on the part manager's
 * context stack; each later handler looks it up there and returns without doing anything if it is
 * absent. Group and sparkline objects are pushed on the same stack so that the color, formula and
 * sqref handlers can find the object they belong to. When the children of sparklineGroups have
 * loaded, Commit replaces the worksheet's groups with the collected ones.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization.XLSX;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;

using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

using Infragistics.Documents.Excel.Sparklines;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;

using Infragistics.Documents.OfficeOpenXml.Excel.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Excel;
namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	#region SparklinesDeserializer Class

	internal class SparklinesDeserializer
	{
		#region Member Variables

		/// <summary>
		/// The worksheet that Commit writes into. The constructor sets it once, taking it from the
		/// part manager that created this deserializer.
		/// </summary>
		private Worksheet _worksheet;
		/// <summary>
		/// Collected groups in document order. The list is created lazily through Groups, so read
		/// it only through that property.
		/// </summary>
		private List<CT_SparklineGroup> _groups;
		/// <summary>
		/// The Sparklines bit is set by LoadSparklines and cleared by LoadSparklinesEnd. LoadF uses
		/// it to decide whether a formula belongs to a sparkline or to its group.
		/// </summary>
		private ContextFlags _contextFlags;

		#endregion //Member Variables

		#region Constructor

		public SparklinesDeserializer(Worksheet worksheet)
		{
			this._worksheet = worksheet;
		} 

		#endregion //Constructor

		#region Properties

		#region IsDeserializingSparklines

		/// <summary>
		/// True only between the start and the end of a sparklines element. LoadF performs the same
		/// bit test inline.
		/// </summary>
		private bool IsDeserializingSparklines
		{
			get { return (this._contextFlags & ContextFlags.Sparklines) == ContextFlags.Sparklines; }
		}

		#endregion //IsDeserializingSparklines

		#region Groups

		/// <summary>
		/// Never returns null. The first access creates an empty list, so a sparklineGroups element
		/// with no children commits zero groups.
		/// </summary>
		public List<CT_SparklineGroup> Groups
		{
			get 
			{
				if (this._groups == null)
					this._groups = new List<CT_SparklineGroup>();

				return this._groups;
			}
		}

		#endregion //Groups

		#endregion //Properties

		#region Methods

		#region Static Methods

		#region GetDeserializer

		/// <summary>
		/// Looks up the deserializer that LoadSparklineGroups pushed on the context stack. Returns
		/// null when no sparklineGroups element has started one.
		/// </summary>
		private static SparklinesDeserializer GetDeserializer(ObjectModelWorksheetPartManager partManager, bool assert = true)
		{
			var ss = partManager.ContextStack.Get<SparklinesDeserializer>();

			if (ss == null)
				return null;

			return ss;
		}

		#endregion //GetDeserializer

		#region Get<T>

		/// <summary>
		/// Generic form of the same context-stack lookup, used to find the current group or
		/// sparkline. For the reference types used here, default(T) is null, so callers test for
		/// null.
		/// </summary>
		private static T Get<T>(ObjectModelWorksheetPartManager partManager, bool assert = true)
		{
			var item = partManager.ContextStack.Get<T>();

			if (item == null)
				return default(T);

			return item;
		}

		#endregion //Get<T>

		#region RegisterElementCallbacks

		/// <summary>
		/// Each element is identified by a namespace-qualified name string. Start callbacks are
		/// registered for every element. End callbacks are registered only for sparklineGroups and
		/// sparklines, the two elements that need work once their children have loaded.
		/// </summary>
		public static void RegisterElementCallbacks(ObjectModelWorksheetPartManager wsPartManager)
		{
			#region <sparklineGroups>

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sparklineGroups",
				LoadSparklineGroups, true);

			wsPartManager.RegisterOnChildrenLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sparklineGroups",
				LoadSparklineGroupsEnd, true);

			#endregion //<sparklineGroups>

			#region <sparklineGroup>

			// The group element comes first, then its eight color children, each routed through
			// LoadColorHelper.
			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sparklineGroup",
				LoadSparklineGroup, true);

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorAxis",
				LoadColorAxis, true);

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorFirst",
				LoadColorFirst, true);

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorHigh",
				LoadColorHigh, true);

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorLast",
				LoadColorLast, true);

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorLow",
				LoadColorLow, true);

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorMarkers",
				LoadColorMarkers, true);

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorNegative",
				LoadColorNegative, true);

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorSeries",
				LoadColorSeries, true);

			#endregion //<sparklineGroup>

			#region <sparklines>

			// The start and end of sparklines bracket the period in which f elements are stored on
			// individual sparklines.
			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sparklines",
				LoadSparklines, true);

			wsPartManager.RegisterOnChildrenLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sparklines",
				LoadSparklinesEnd, true);

			#endregion //<sparklines>

			#region <sparkline>

			wsPartManager.RegisterOnElementLoadedCallback(
				"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/sparkline",
				LoadSparkline, true);


			#endregion //<sparkline>
		}

		#endregion //RegisterElementCallbacks

		#region LoadSparklineGroups

		/// <summary>
		/// Creates a fresh deserializer with an empty group list and pushes it, because every other
		/// handler depends on finding it on the stack. partManager must be an
		/// ObjectModelWorksheetPartManager: otherwise the as cast yields null and the next line
		/// throws.
		/// </summary>
		public static void LoadSparklineGroups(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = new SparklinesDeserializer(wsPartManager.Worksheet);

			wsPartManager.ContextStack.Push(deserializer);
		}

		#endregion //LoadSparklineGroups

		#region LoadSparklineGroupsEnd

		/// <summary>
		/// Runs only after all children have loaded, so every group, color, formula and sqref has
		/// been stored before Commit converts them.
		/// </summary>
		public static void LoadSparklineGroupsEnd(XmlPartManagerBase partManager) 
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = GetDeserializer(wsPartManager);

			if (deserializer == null)
				return;

			#region Commit

			deserializer.Commit(deserializer._worksheet, wsPartManager.ExcelDocumentManager.LoadManager);

			#endregion //Commit
		}

		#endregion //LoadSparklineGroupsEnd

		#region LoadSparklineGroup

		/// <summary>
		/// Copies each attribute value read by CT_SparklineGroup.Read into a new group. It then
		/// appends the group to Groups, keeping document order for Commit.
		/// </summary>
		public static void LoadSparklineGroup(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = GetDeserializer(wsPartManager);

			if (deserializer == null)
				return;

			double? manualMax;
			double? manualMin;
			double? lineWeight;
			ST_SparklineType? type;
			bool? dateAxis;
			ST_DispBlanksAs? displayEmptyCellsAs;
			bool? markers;
			bool? high;
			bool? low;
			bool? first;
			bool? last;
			bool? negative;
			bool? displayXAxis;
			bool? displayHidden;
			ST_SparklineAxisMinMax? minAxisType;
			ST_SparklineAxisMinMax? maxAxisType;
			bool? rightToLeft;
			CT_SparklineGroup.Read(partManager,
				out manualMax,
				out manualMin,
				out lineWeight,
				out type,
				out dateAxis,
				out displayEmptyCellsAs,
				out markers,
				out high,
				out low,
				out first,
				out last,
				out negative,
				out displayXAxis,
				out displayHidden,
				out minAxisType,
				out maxAxisType,
				out rightToLeft);

			CT_SparklineGroup group = new CT_SparklineGroup()
			{
				DateAxis = dateAxis,
				DisplayEmptyCellsAs = displayEmptyCellsAs,
				DisplayHidden = displayHidden,
				DisplayXAxis = displayXAxis,
				First = first,
				High = high,
				Last = last,
				LineWeight = lineWeight,
				Low = low,
				ManualMax = manualMax,
				ManualMin = manualMin,
				Markers = markers,
				MaxAxisType = maxAxisType,
				MinAxisType = minAxisType,
				Negative = negative,
				RightToLeft = rightToLeft,
				Type = type,
			};

			deserializer.Groups.Add(group);
			// Pushing the group lets the color, sparklines, sparkline and f handlers that follow
			// find it with Get<CT_SparklineGroup>.
			wsPartManager.ContextStack.Push(group);
		}

		#endregion //LoadSparklineGroup

		#region LoadColorHelper

		/// <summary>
		/// Reads one CT_Color element and stores it in the property of the current group that
		/// matches elementName. The method needs both a deserializer and a group on the stack and
		/// returns early without either.
		/// </summary>
		public static void LoadColorHelper(XmlPartManagerBase partManager, string elementName)
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = GetDeserializer(wsPartManager);

			if (deserializer == null)
				return;

			var group = Get<CT_SparklineGroup>(wsPartManager);

			if (group == null)
				return;

			// The nullable parts start as null and are passed by ref, so ReadCT_ColorElement fills
			// in whatever it reads. Tint is a plain double seeded with NaN instead.
			bool? auto = null;
			uint? indexed = null;
			ST_UnsignedIntHex? rgb = null;
			uint? theme = null;
			double tint = double.NaN;
			SpreadsheetMLMain.ReadCT_ColorElement(partManager, 
				elementName, 
				ref auto,
				ref indexed,
				ref rgb,
				ref theme,
				ref tint);

			ColorInfo color = new ColorInfo()
			{
				Auto = auto,
				Indexed = indexed,
				RGB = rgb,
				Theme = theme,
				Tint = tint
			};

			// For example, LoadColorHigh passes the colorHigh name, so the color lands in
			// group.ColorHigh. A second colorHigh in the same group overwrites the first. A name
			// matching no case discards the color.
			switch (elementName)
			{
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorAxis":
					group.ColorAxis = color; break;
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorFirst":
					group.ColorFirst = color; break;
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorLast":
					group.ColorLast = color; break;
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorHigh":
					group.ColorHigh = color; break;
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorLow":
					group.ColorLow = color; break;
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorMarkers":
					group.ColorMarkers = color; break;
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorNegative":
					group.ColorNegative = color; break;
				case "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorSeries":
					group.ColorSeries = color; break;
			}
		} 
		#endregion //LoadColorHelper

		#region LoadColorAxis

		/// <summary>
		/// Each of these wrappers only fixes the element name, giving LoadColorHelper the
		/// one-argument shape the callback registration takes.
		/// </summary>
		public static void LoadColorAxis(XmlPartManagerBase partManager) 
		{
			LoadColorHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorAxis");
		}

		#endregion //LoadColorAxis

		#region LoadColorFirst

		public static void LoadColorFirst(XmlPartManagerBase partManager) 
		{
			LoadColorHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorFirst");
		}

		#endregion //LoadColorFirst

		#region LoadColorHigh

		public static void LoadColorHigh(XmlPartManagerBase partManager) 
		{
			LoadColorHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorHigh");
		}

		#endregion //LoadColorHigh

		#region LoadColorLast

		public static void LoadColorLast(XmlPartManagerBase partManager) 
		{
			LoadColorHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorLast");
		}

		#endregion //LoadColorLast

		#region LoadColorLow

		public static void LoadColorLow(XmlPartManagerBase partManager) 
		{
			LoadColorHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorLow");
		}

		#endregion //LoadColorLow

		#region LoadColorMarkers

		public static void LoadColorMarkers(XmlPartManagerBase partManager) 
		{
			LoadColorHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorMarkers");
		}

		#endregion //LoadColorMarkers

		#region LoadColorNegative

		public static void LoadColorNegative(XmlPartManagerBase partManager) 
		{
			LoadColorHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorNegative");
		}

		#endregion //LoadColorNegative

		#region LoadColorSeries

		public static void LoadColorSeries(XmlPartManagerBase partManager) 
		{
			LoadColorHelper(partManager, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main/colorSeries");
		}

		#endregion //LoadColorSeries

		#region LoadSparklines

		/// <summary>
		/// Gives the current group a new, empty sparkline list, replacing any earlier list on that
		/// group. It then sets the flag so that the f elements that follow are stored on
		/// sparklines.
		/// </summary>
		public static void LoadSparklines(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = GetDeserializer(wsPartManager);

			if (deserializer == null)
				return;

			var group = Get<CT_SparklineGroup>(wsPartManager);

			if (group == null)
				return;

			group.Sparklines = new List<CT_Sparkline>();
			deserializer._contextFlags |= ContextFlags.Sparklines;
		}

		#endregion //LoadSparklines

		#region LoadSparklinesEnd

		public static void LoadSparklinesEnd(XmlPartManagerBase partManager) 
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = GetDeserializer(wsPartManager);

			if (deserializer == null)
				return;

			// Clearing the flag makes an f element read after sparklines, still inside the group,
			// go to group.F instead of a sparkline.
			deserializer._contextFlags &= ~ContextFlags.Sparklines;
		}

		#endregion //LoadSparklinesEnd

		#region LoadSparkline

		/// <summary>
		/// Creates a sparkline, pushes it so that LoadF and LoadSqref can find it, and appends it
		/// to the list that LoadSparklines created on the current group.
		/// </summary>
		public static void LoadSparkline(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = GetDeserializer(wsPartManager);

			if (deserializer == null)
				return;

			var group = Get<CT_SparklineGroup>(wsPartManager);

			if (group == null)
				return;

			CT_Sparkline sparkline = new CT_Sparkline();
			wsPartManager.ContextStack.Push(sparkline);
			group.Sparklines.Add(sparkline);
		} 
		#endregion //LoadSparkline

		#region LoadF

		/// <summary>
		/// Reads an f element's formula text into either the current sparkline or the current
		/// group. Returns false without storing anything when there is no deserializer or no target
		/// object, and true once the formula is stored.
		/// </summary>
		public static bool LoadF(XmlPartManagerBase partManager) 
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = GetDeserializer(wsPartManager, false);

			if (deserializer == null)
				return false;

			#region Read Value

			string formula = null;
			Excel2006Main.ReadFElement(partManager, out formula);

			#endregion //Read Value

			#region Store Value

			// For example, an f inside sparklines/sparkline sees the flag set and fills
			// sparkline.F. An f directly under sparklineGroup, read outside sparklines, fills
			// group.F.
			if ((deserializer._contextFlags & ContextFlags.Sparklines) == ContextFlags.Sparklines)
			{
				var sparkline = Get<CT_Sparkline>(wsPartManager);

				if (sparkline == null)
					return false;

				sparkline.F = formula;
			}
			else
			{
				var group = Get<CT_SparklineGroup>(wsPartManager);

				if (group == null)
					return false;

				group.F = formula;
			}


			#endregion //Store Value

			return true;
		}

		#endregion //LoadF

		#region LoadSqref

		/// <summary>
		/// Reads an sqref element into the current sparkline. Returns false when there is no
		/// deserializer or sparkline, and true after storing the value.
		/// </summary>
		public static bool LoadSqref(XmlPartManagerBase partManager)
		{
			ObjectModelWorksheetPartManager wsPartManager = partManager as ObjectModelWorksheetPartManager;
			SparklinesDeserializer deserializer = GetDeserializer(wsPartManager, false);

			if (deserializer == null)
				return false;

			var sparkline = Get<CT_Sparkline>(wsPartManager);

			if (sparkline == null)
				return false;

			#region Read Value

			string sqref = null;
			Excel2006Main.ReadSqrefElement(partManager, ref sqref);

			#endregion //Read Value

			// ParseList splits the single sqref string into separate reference strings. The
			// identity lambda keeps each item as a string.
			List<string> references = XmlNamespaceDefinitionBase.ParseList(sqref, (string s) => s);
			sparkline.Sqref = new CT_Sqref()
			{
				Text = references,
			};

			return true;
		}

		#endregion //LoadSqref 

		#endregion //Static Methods

		#region Commit

		/// <summary>
		/// Turns each collected CT_SparklineGroup into a SparklineGroup for ws, in the same order,
		/// initializing each with the load manager. The collection is then initialized from the
		/// finished list in one call.
		/// </summary>
		private void Commit(Worksheet ws, WorkbookLoadManagerExcel2007 loadManager)
		{
			// Clearing first makes the loaded groups replace any groups already on the worksheet
			// instead of adding to them.
			ws.SparklineGroups.Clear();

			SparklineGroup sg = null;

			// Capacity is preset to the group count, since exactly one SparklineGroup is built per
			// collected group.
			List<SparklineGroup> groups = new List<SparklineGroup>(this.Groups.Count);
			for (int i = 0; i < this.Groups.Count; ++i)
			{
				sg = new SparklineGroup(ws);
				CT_SparklineGroup ctSparklineGroup = this.Groups[i];

				sg.InitializeFrom(ctSparklineGroup, ws, loadManager);
				groups.Add(sg);
			}

			ws.SparklineGroups.InitializeFrom(groups);
		} 

		#endregion //Commit 

		#endregion //Methods

		#region ContextFlags

		/// <summary>
		/// A single-bit flags enum. None is zero, so once the bit is cleared the &amp; test in
		/// LoadF and IsDeserializingSparklines yields false.
		/// </summary>
		[Flags]
		private enum ContextFlags
		{
			None = 0,
			Sparklines = 1 << 0,
		}

		#endregion //ContextFlags
	}
	#endregion //SparklinesDeserializer Class
}
