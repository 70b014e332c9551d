/*
 * Central creation point for the spreadsheet engine's objects, from workbook sets down to sheets,
 * tables, filters, sorts, conditional-format rules, style and axis storage and drawing helpers.
 * The static CreateWorkbookSet path fixes the culture, builds a WorkbookSet around the shared
 * Default instance and attaches a language package for that culture. Every creation method is a
 * virtual hook, so a derived factory can swap in its own types. Several hooks (drawing visuals,
 * image data, cell exporter, charts, drawing context, row-axis extended data) return null in this
 * base class and only give results when overridden.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.API.Drawing;
using System.IO;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Factory
	{
		/// <summary>
		/// Protected internal, so only this assembly or a derived class can create a factory.
		/// </summary>
		protected internal Factory()
		{

		}
		/// <summary>
		/// Shared instance given to every WorkbookSet built by CreateWorkbookSetInternal, so sets
		/// made through the static entry point get this base behaviour rather than a derived
		/// factory's.
		/// </summary>
		internal static readonly Factory Default = new Factory();

		public static IWorkbookSet CreateWorkbookSet(System.Globalization.CultureInfo culture = null)
		{
			return CreateWorkbookSetInternal(culture);
		}

		internal static WorkbookSet CreateWorkbookSetInternal(System.Globalization.CultureInfo culture)
		{
			// A null culture falls back to the current thread culture, and that one culture then
			// drives both the set and its language package.
			if (culture == null)
			{
				culture = System.Globalization.CultureInfo.CurrentCulture;
			}
			var set = new WorkbookSet(Default, culture);
			// Assigned after construction, using the same resolved culture that was given to the
			// WorkbookSet.
			set.LanguagePackage = GrapeCity.Spreadsheet.Localization.LanguagePackage.FromCulture(culture);
			return set;

		}

		/// <summary>
		/// Base behaviour defers to the static path; a derived factory can override this to hand
		/// CreateIOWorkbook a set built differently.
		/// </summary>
		protected internal virtual WorkbookSet GetWorkbookSet(System.Globalization.CultureInfo culture)
		{
			return CreateWorkbookSetInternal(culture);
		}

		/// <summary>
		/// Adds a new workbook to the target set under the source workbook's name. When no set is
		/// given, a fresh one is made with the source workbook's culture.
		/// </summary>
		protected internal virtual Workbook CreateIOWorkbook(Workbook workbook, WorkbookSet wbSet = null)
		{
			if (wbSet == null)
			{
				wbSet = GetWorkbookSet(workbook._workbookSet.Culture);
			}

			string name = workbook.Name;
			WorkbookCollection workbooks = wbSet._workbooks;
			// If the name is taken, for example "Book1" already exists in the target, Add receives
			// null, which leaves the naming to the collection.
			if (workbooks[name] != null)
			{
				name = null;
			}
			Workbook wb = wbSet._workbooks.Add(name);
			return wb;
		}

		protected internal virtual ImportContext GetImportContext(Workbook workbook)
		{
			// The casts pick the constructor overload, because a bare null would be ambiguous
			// between overloads.
			return new ImportContext((UnitConverter)null, (Func<string>)null);
		}

		protected internal virtual ExportContext GetExportContext(Workbook workbook)
		{
			return new ExportContext(null, null);
		}

		protected virtual Workbook GetWorkbook(WorkbookSet workbookSet, bool legacyMode)
		{
			Workbook wb = new Workbook(workbookSet, legacyMode);
			return wb;
		}

		/// <summary>
		/// Non-virtual internal wrapper that lets assembly code reach the protected GetWorkbook
		/// hook, including any override of it.
		/// </summary>
		internal Workbook GetWorkbookInternal(WorkbookSet workbookSet, bool legacyMode)
		{
			var wb = GetWorkbook(workbookSet, legacyMode);
			return wb;
		}

		protected internal virtual Worksheet GetWorksheet(string worksheetName, WorksheetType sheetType = WorksheetType.Worksheet, Workbook workbook = null)
		{
			// Passes this factory to the worksheet so the sheet's own parts are built by the same
			// factory.
			var ws = new Worksheet(worksheetName, sheetType, this);
			return ws;
		}

		internal virtual Table GetTable()
		{
			return new Table();
		}

		internal virtual DataManager GetDataManager(Worksheet worksheet)
		{
			return new DataManager(worksheet);
		}

		internal virtual Tables GetTables(Worksheet worksheet)
		{
			return new Tables(worksheet);
		}

		internal virtual AutoFilter GetAutoFilter(IAutoFilterOwner container, Reference range, IndexBitmap hiddenBitmap )
		{
			return new AutoFilter(container, range, hiddenBitmap);
		}

		internal virtual DataValidations GetDataValidations(Worksheet worksheet)
		{
			return new DataValidations(worksheet);
		}


		protected internal virtual Styles GetStyles(Workbook workbook, bool legacyMode)
		{
			var styles = new Styles(workbook);

			return styles;
		}

		internal virtual Names GetNames(WorkbookBase workbook)
		{
			var names = new Names(workbook);
			return names;
		}

		#region Filter

		/// <summary>
		/// Matches T by exact type, so a subclass of a listed filter falls to the last branch and
		/// yields default(T), which is null. For the listed types, an autoFilter that implements
		/// IFilterCreator supplies the instance; otherwise, or if it returns null, a plain instance
		/// is made. For example, T = ColorFilter with a non-creator autoFilter gives new
		/// ColorFilter().
		/// </summary>
		internal virtual T GetFilter<T>(IAutoFilter autoFilter) where T : Filter
		{
			if (typeof(T) == typeof(ColorFilter))
			{
				var filterCreator = autoFilter as IFilterCreator;
				var filter = filterCreator?.CreateColorFilter();
				filter = filter ?? new ColorFilter();
				return filter as T;
			}
			else if (typeof(T) == typeof(CustomFilter))
			{
				var filterCreator = autoFilter as IFilterCreator;
				var filter = filterCreator?.CreateCustomFilter();
				filter = filter ?? new CustomFilter();
				return filter as T;
			}
			else if (typeof(T) == typeof(DynamicFilter))
			{
				var filterCreator = autoFilter as IFilterCreator;
				var filter = filterCreator?.CreateDynamicFilter();
				filter = filter ?? new DynamicFilter();
				return filter as T;
			}
			else if (typeof(T) == typeof(MultiValuesFilter))
			{
				var filterCreator = autoFilter as IFilterCreator;
				var filter = filterCreator?.CreateMultiValuesFilter();
				filter = filter ?? new MultiValuesFilter();
				return filter as T;
			}
			else if (typeof(T) == typeof(IconFilter))
			{
				// Icon filters skip the IFilterCreator lookup and are always built directly.
				var filter = new IconFilter();
				return filter as T;
			}
			else if (typeof(T) == typeof(Top10Filter))
			{
				var filterCreator = autoFilter as IFilterCreator;
				var filter = filterCreator?.CreateTop10Filter();
				filter = filter ?? new Top10Filter();
				return filter as T;
			}
			else
			{
				return default(T);
			}
		}
		#endregion
		#region CF rule
		internal virtual BuiltInCfRule GetRule(BaseFormatConditionType ruleType)
		{
			// Color scale, data bar and icon set types get their own rule classes with fixed
			// constructor arguments, and icon sets start at ThreeArrows. Every other type becomes
			// a ClassicCfRule carrying that type.
			switch (ruleType)
			{
				case BaseFormatConditionType.ColorScale:
					return new ColorScaleCfRule(2);
				case BaseFormatConditionType.Databar:
					return new DatabarCfRule(true);
				case BaseFormatConditionType.IconSet:
					return new IconSetCfRule(IconSetType.ThreeArrows);
				default:
					return new ClassicCfRule(ruleType, true);
			}
		}
		#endregion

		internal virtual LayoutManager CreateLayoutManager(Worksheet worksheet)
		{
			return new LayoutManager(worksheet, this);
		}

		internal virtual WorksheetStyleStorage GetWorksheetStyleStorage(Worksheet worksheet, int sheetStyleID)
		{
			return new WorksheetStyleStorage(worksheet, sheetStyleID);
		}
		internal virtual WorksheetAxisStorage GetWorksheetAxisStorage(Worksheet worksheet, int defaultSize)
		{
			return new WorksheetAxisStorage(worksheet, defaultSize);
		}

		internal virtual Sort GetSort(IWorksheet worksheet)
		{
			// Covers the whole sheet with last indexes RowCount-1 and ColumnCount-1. For example,
			// 100 rows and 10 columns give rows 0–99 and columns 0–9.
			return new Sort(worksheet, new Reference(0, 0, worksheet.RowCount - 1, worksheet.ColumnCount - 1));
		}

		internal virtual Sort GetSort(ISortOwner owner)
		{
			return new Sort(owner);
		}

		internal virtual SubWorksheet GetSubWorksheet(Worksheet worksheet, WorksheetSubType type)
		{
			var subWs = new SubWorksheet(worksheet, type, this);
			return subWs;
		}

		internal virtual IExtendedData CreateRowAxisExtendData()
		{
			return null;
		}

		/// <summary>
		/// This base version returns null, and so do the image-data, cell-exporter, chart and
		/// drawing-context hooks; callers get an object only from a derived factory.
		/// </summary>
		public virtual IDrawingVisual CreateDrawingVisual(int width, int height, CopyPictureFormat displayFormat, bool compatible, IShape shape, bool makeTransparent=false)
		{
			return null;
		}

		public virtual Stream CreateImageData(int width, int height, int stride, IntPtr scan0)
		{
			return null;
		}

		public virtual Stream CreateImageData(IntPtr hBitmap)
		{
			return null;
		}

		public virtual GrapeCity.Spreadsheet.Drawing.WorksheetDrawing CreateWorksheetDrawing(Worksheet worksheet)
		{
			return new GrapeCity.Spreadsheet.Drawing.WorksheetDrawing(worksheet);
		}
		public virtual FreeFormBuilder CreateFreeFormBuilder(IShapes shapeContainer)
		{
			return new FreeFormBuilder(shapeContainer);
		}
		public virtual FreeFormBuilder CreateFreeFormBuilder(IShapes shapeContainer, EditingType editingType, double x, double y)
		{
			return new FreeFormBuilder(shapeContainer, editingType, x, y);
		}
		public virtual GrapeCity.Spreadsheet.IO.OpenXml.ICellExporter GetCellExporter()
		{
			return null;
		}

		public virtual void GetStyleExtendModiflers(object exendObject,out StyleExtendDataModifier styleExtendDataModifier, out NumberFormatExtendDataModifier numberFormatExtendDataModifier)
		{
			// Both out parameters must be assigned before returning, so the base version sets each
			// to null.
			styleExtendDataModifier = null;
			numberFormatExtendDataModifier = null;
		}

		protected internal virtual IGraphicAssociatedObject CreateEmptyChart()
		{
			return null;
		}
		internal virtual IDrawingContext CreateDrawingContext(Workbook workbook, WindowsGraphics graphics = null, bool measuing = false)
		{
			return null;
		}
	}
}
