using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Infragistics.Documents.Excel.Filtering;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A named snapshot of how the workbook is shown: the display options of each sheet and,
	/// when asked for, the print options and the hidden rows and columns of each worksheet.
	/// </summary>
	[DebuggerDisplay("CustomView: {Name}")]
	public class CustomView
	{
		#region Member Variables

		private readonly Workbook workbook;
		private readonly Guid id;
		private readonly bool savePrintOptions;
		private readonly bool saveHiddenRowsAndColumns;
		private string name;
		private CustomViewWindowOptions windowOptions;

		private readonly Dictionary<Sheet, DisplayOptionsBase> displayOptions = new Dictionary<Sheet, DisplayOptionsBase>();
		private readonly Dictionary<Sheet, PrintOptionsBase> printOptions = new Dictionary<Sheet, PrintOptionsBase>();
		private readonly Dictionary<Worksheet, HiddenRowCollection> hiddenRows = new Dictionary<Worksheet, HiddenRowCollection>();
		private readonly Dictionary<Worksheet, HiddenColumnCollection> hiddenColumns = new Dictionary<Worksheet, HiddenColumnCollection>();
		private readonly Dictionary<Worksheet, WorksheetFilterSettings> filterSettings = new Dictionary<Worksheet, WorksheetFilterSettings>();

		#endregion // Member Variables

		#region Constructor

		internal CustomView(Workbook workbook, string name, bool savePrintOptions, bool saveHiddenRowsAndColumns)
			: this(workbook, name, savePrintOptions, saveHiddenRowsAndColumns, Guid.NewGuid()) { }

		internal CustomView(Workbook workbook, string name, bool savePrintOptions, bool saveHiddenRowsAndColumns, Guid id)
		{
			this.workbook = workbook;
			this.name = name;
			this.savePrintOptions = savePrintOptions;
			this.saveHiddenRowsAndColumns = saveHiddenRowsAndColumns;
			this.id = id;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>Gets or sets the name of the view, unique in the workbook, ignoring case.</summary>
		public string Name
		{
			get { return this.name; }
			set
			{
				if (this.name == value)
					return;

				if (this.workbook != null)
					this.workbook.CustomViews.VerifyName(this, value);

				this.name = value;
			}
		}

		/// <summary>True when the view keeps the print options of the worksheets.</summary>
		public bool SavePrintOptions { get { return this.savePrintOptions; } }

		/// <summary>True when the view keeps which rows and columns are hidden.</summary>
		public bool SaveHiddenRowsAndColumns { get { return this.saveHiddenRowsAndColumns; } }

		internal Guid Id { get { return this.id; } }

		/// <summary>The window settings the view keeps: the selected sheet, the window's size and bars.</summary>
		public CustomViewWindowOptions WindowOptions
		{
			get
			{
				if (this.windowOptions == null)
					this.windowOptions = new CustomViewWindowOptions(this);

				return this.windowOptions;
			}
		}

		internal Workbook Workbook { get { return this.workbook; } }

		#endregion // Properties

		#region Methods

		/// <summary>The display options the view keeps for the sheet; null if none and not asked to create them.</summary>
		internal DisplayOptionsBase GetSheetDisplayOptions(Sheet sheet, bool createIfMissing)
		{
			DisplayOptionsBase options;
			if (this.displayOptions.TryGetValue(sheet, out options) == false && createIfMissing)
			{
				options = sheet.CreateCustomViewDisplayOptions(this);
				this.displayOptions.Add(sheet, options);
			}

			return options;
		}

		/// <summary>The display options the view keeps for the worksheet.</summary>
		public CustomViewDisplayOptions GetDisplayOptions(Worksheet worksheet)
		{
			return (CustomViewDisplayOptions)this.GetSheetDisplayOptions(worksheet, false);
		}

		/// <summary>The display options the view keeps for the worksheet; null if none and not asked to create them.</summary>
		internal CustomViewDisplayOptions GetDisplayOptions(Worksheet worksheet, bool createIfMissing)
		{
			return (CustomViewDisplayOptions)this.GetSheetDisplayOptions(worksheet, createIfMissing);
		}

		/// <summary>The filter (and its sort) the view keeps for the worksheet; null if none and not asked to create it.</summary>
		internal WorksheetFilterSettings GetFilterSettings(Worksheet worksheet, bool createIfMissing)
		{
			WorksheetFilterSettings settings;
			if (this.filterSettings.TryGetValue(worksheet, out settings) == false && createIfMissing)
			{
				settings = new WorksheetFilterSettings(worksheet, true);
				this.filterSettings.Add(worksheet, settings);
			}

			return settings;
		}

		/// <summary>
		/// The print options the view keeps for the worksheet; null when the view keeps none, or
		/// none were made yet and createIfMissing is false.
		/// </summary>
		internal PrintOptions GetPrintOptions(Worksheet worksheet, bool createIfMissing)
		{
			return (PrintOptions)this.GetSheetPrintOptions(worksheet, createIfMissing);
		}

		internal PrintOptionsBase GetSheetPrintOptions(Sheet sheet, bool createIfMissing)
		{
			if (this.savePrintOptions == false)
				return null;

			PrintOptionsBase options;
			if (this.printOptions.TryGetValue(sheet, out options) == false && createIfMissing)
			{
				options = sheet.CreateCustomViewPrintOptions();
				this.printOptions.Add(sheet, options);
			}

			return options;
		}

		/// <summary>The rows the view keeps hidden in the worksheet.</summary>
		internal HiddenRowCollection GetHiddenRows(Worksheet worksheet, bool createIfMissing)
		{
			if (this.saveHiddenRowsAndColumns == false)
				return null;

			HiddenRowCollection rows;
			if (this.hiddenRows.TryGetValue(worksheet, out rows) == false && createIfMissing)
			{
				rows = new HiddenRowCollection(this, worksheet);
				this.hiddenRows.Add(worksheet, rows);
			}

			return rows;
		}

		/// <summary>The columns the view keeps hidden in the worksheet.</summary>
		internal HiddenColumnCollection GetHiddenColumns(Worksheet worksheet, bool createIfMissing)
		{
			if (this.saveHiddenRowsAndColumns == false)
				return null;

			HiddenColumnCollection columns;
			if (this.hiddenColumns.TryGetValue(worksheet, out columns) == false && createIfMissing)
			{
				columns = new HiddenColumnCollection(this, worksheet);
				this.hiddenColumns.Add(worksheet, columns);
			}

			return columns;
		}

		/// <summary>Takes the current settings of every sheet into the view.</summary>
		internal void CaptureCurrentSettings()
		{
			this.WindowOptions.InitializeFrom(this.workbook.WindowOptions, true);

			foreach (Sheet sheet in (IEnumerable<Sheet>)this.workbook.Sheets)
			{
				this.GetSheetDisplayOptions(sheet, true).InitializeFrom(sheet.DisplayOptionsInternal);

				PrintOptionsBase sheetPrintOptions = this.GetSheetPrintOptions(sheet, true);
				if (sheetPrintOptions != null)
					sheetPrintOptions.InitializeFrom(sheet.PrintOptionsBase);

				Worksheet worksheet = sheet as Worksheet;
				if (worksheet == null || this.saveHiddenRowsAndColumns == false)
					continue;

				HiddenRowCollection rows = this.GetHiddenRows(worksheet, true);
				rows.Clear();
				foreach (WorksheetRow row in worksheet.Rows)
				{
					if (row.Hidden)
						rows.Add(row);
				}

				HiddenColumnCollection columns = this.GetHiddenColumns(worksheet, true);
				columns.Clear();
				foreach (WorksheetColumnBlock block in worksheet.ColumnBlocks)
				{
					if (block.Hidden)
					{
						for (int i = block.FirstColumnIndex; i <= block.LastColumnIndex; i++)
							columns.Add(worksheet.Columns[i]);
					}
				}
			}
		}

		/// <summary>Puts the settings the view keeps back on the sheets.</summary>
		public void Apply()
		{
			if (this.windowOptions != null)
				this.workbook.WindowOptions.InitializeFrom(this.windowOptions, true);

			foreach (KeyValuePair<Sheet, DisplayOptionsBase> pair in this.displayOptions)
			{
				if (pair.Key.Workbook == this.workbook)
					pair.Key.DisplayOptionsInternal.InitializeFrom(pair.Value);
			}

			foreach (KeyValuePair<Sheet, PrintOptionsBase> pair in this.printOptions)
			{
				if (pair.Key.Workbook == this.workbook)
					pair.Key.PrintOptionsBase.InitializeFrom(pair.Value);
			}

			foreach (KeyValuePair<Worksheet, HiddenRowCollection> pair in this.hiddenRows)
			{
				if (pair.Key.Workbook == this.workbook)
					pair.Key.Rows.InitializeFrom(pair.Value);
			}

			foreach (KeyValuePair<Worksheet, HiddenColumnCollection> pair in this.hiddenColumns)
			{
				if (pair.Key.Workbook == this.workbook)
					pair.Key.Columns.InitializeFrom(pair.Value);
			}
		}

		/// <summary>Drops what the view keeps for a sheet that left the workbook.</summary>
		internal void OnSheetRemoved(Sheet sheet)
		{
			this.displayOptions.Remove(sheet);
			this.printOptions.Remove(sheet);

			Worksheet worksheet = sheet as Worksheet;
			if (worksheet != null)
			{
				this.hiddenRows.Remove(worksheet);
				this.hiddenColumns.Remove(worksheet);
				this.filterSettings.Remove(worksheet);
			}
		}

		#endregion // Methods
	}

	/// <summary>The custom views of a workbook.</summary>
	[DebuggerDisplay("Count = {Count}")]
	public sealed class CustomViewCollection : IEnumerable<CustomView>
	{
		private readonly Workbook workbook;
		private readonly List<CustomView> customViews = new List<CustomView>();

		internal CustomViewCollection(Workbook workbook)
		{
			this.workbook = workbook;
		}

		public int Count { get { return this.customViews.Count; } }

		public CustomView this[int index] { get { return this.customViews[index]; } }

		/// <summary>The custom view of that id; null where the workbook has none.</summary>
		internal CustomView this[Guid id] { get { return this.customViews.Find(customView => customView.Id == id); } }

		/// <summary>
		/// Adds a view with the current settings of the sheets.
		/// </summary>
		/// <param name="name">The name, unique in the workbook, ignoring case.</param>
		/// <param name="savePrintOptions">True to keep the print options too.</param>
		/// <param name="saveHiddenRowsAndColumns">True to keep which rows and columns are hidden.</param>
		public CustomView Add(string name, bool savePrintOptions, bool saveHiddenRowsAndColumns)
		{
			this.VerifyName(null, name);

			CustomView customView = new CustomView(this.workbook, name, savePrintOptions, saveHiddenRowsAndColumns);
			customView.CaptureCurrentSettings();
			this.customViews.Add(customView);
			return customView;
		}

		/// <summary>Adds a view read from a file; its settings are filled in by the loader.</summary>
		internal void AddLoaded(CustomView customView)
		{
			this.customViews.Add(customView);
		}

		public void Clear()
		{
			this.customViews.Clear();
		}

		public bool Contains(CustomView customView)
		{
			return this.customViews.Contains(customView);
		}

		public bool Remove(CustomView customView)
		{
			return this.customViews.Remove(customView);
		}

		public void RemoveAt(int index)
		{
			this.customViews.RemoveAt(index);
		}

		internal void OnSheetRemoved(Sheet sheet)
		{
			foreach (CustomView customView in this.customViews)
				customView.OnSheetRemoved(sheet);
		}

		/// <summary>Refuses an empty name or one another view has, ignoring case.</summary>
		internal void VerifyName(CustomView customView, string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name", Utilities.GetString("LE_ArgumentNullException_CustomViewName"));

			foreach (CustomView other in this.customViews)
			{
				if (other != customView && string.Equals(other.Name, name, StringComparison.CurrentCultureIgnoreCase))
					throw new ArgumentException(Utilities.GetString("LE_ArgumentException_CustomViewNameAlreadyExists", name), "name");
			}
		}

		public IEnumerator<CustomView> GetEnumerator()
		{
			return this.customViews.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>The rows or columns a custom view keeps hidden in a worksheet.</summary>
	[DebuggerDisplay("Count = {Count}")]
	public abstract class HiddenRowColumnCollection<T> : ICollection<T>
		where T : RowColumnBase
	{
		private readonly CustomView customView;
		private readonly Worksheet worksheet;
		private readonly SortedDictionary<int, T> items = new SortedDictionary<int, T>();

		internal HiddenRowColumnCollection(CustomView customView, Worksheet worksheet)
		{
			this.customView = customView;
			this.worksheet = worksheet;
		}

		public int Count { get { return this.items.Count; } }

		bool ICollection<T>.IsReadOnly { get { return false; } }

		internal CustomView CustomView { get { return this.customView; } }

		public Worksheet Worksheet { get { return this.worksheet; } }

		/// <exception cref="ArgumentException">The item is of another worksheet.</exception>
		public void Add(T item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.Worksheet != this.worksheet)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_HiddenRowColumnFromOtherWorksheet"), "item");

			this.items[item.Index] = item;
		}

		public void Clear()
		{
			this.items.Clear();
		}

		public bool Contains(T item)
		{
			T existing;
			return item != null && this.items.TryGetValue(item.Index, out existing) && existing == item;
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			this.items.Values.CopyTo(array, arrayIndex);
		}

		public bool Remove(T item)
		{
			return this.Contains(item) && this.items.Remove(item.Index);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return this.items.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>The rows a custom view keeps hidden in a worksheet.</summary>
	public sealed class HiddenRowCollection : HiddenRowColumnCollection<WorksheetRow>
	{
		internal HiddenRowCollection(CustomView customView, Worksheet worksheet)
			: base(customView, worksheet) { }
	}

	/// <summary>The columns a custom view keeps hidden in a worksheet.</summary>
	public sealed class HiddenColumnCollection : HiddenRowColumnCollection<WorksheetColumn>
	{
		internal HiddenColumnCollection(CustomView customView, Worksheet worksheet)
			: base(customView, worksheet) { }
	}
}
