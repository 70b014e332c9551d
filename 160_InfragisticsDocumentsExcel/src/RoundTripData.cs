namespace Infragistics.Documents.Excel
{
	// Parts of a loaded file that the object model only keeps to write back when the workbook is
	// saved. The loaders that fill them (the XLSX part managers and BIFF records) are not built
	// yet; the object model passes them on without reading them.

	/// <summary>The bytes and type of a picture part kept from a loaded file.</summary>
	internal sealed class ImageData
	{
		internal ImageData(Infragistics.Imaging.ImageFormat format, byte[] data)
		{
			this.Format = format;
			this.Data = data;
		}

		internal Infragistics.Imaging.ImageFormat Format { get; private set; }

		/// <summary>The bytes of the image file.</summary>
		internal byte[] Data { get; private set; }
	}

	/// <summary>A pivot table of a worksheet, kept from a loaded file.</summary>
	internal sealed class PivotTableInfo { }

	/// <summary>The control parts of a form control shape, kept from a loaded file.</summary>
	internal sealed class RoundTripControlData
	{
		internal RoundTripControlData(string contentType, byte[] data)
		{
			this.ContentType = contentType;
			this.Data = data;
		}

		/// <summary>The content type of the part the data was read from.</summary>
		internal string ContentType { get; private set; }

		/// <summary>The bytes of the part, written back as they were read.</summary>
		internal byte[] Data { get; private set; }

		/// <summary>True once a part written from the data was created, so it is written once.</summary>
		internal bool HasBeenConsumed { get; set; }

		/// <summary>The name of the part the data was read from.</summary>
		internal string PartPath { get; set; }
	}

	/// <summary>The legacy (VML) drawing data of a shape, kept from a loaded file.</summary>
	internal interface ILegacyShapeData { }

	/// <summary>A workbook that formulas refer to, its sheets by index.</summary>
	internal abstract class WorkbookReferenceBase
	{
		/// <summary>The name of the sheet of the index; null where the workbook has none.</summary>
		internal abstract string GetWorksheetName(int worksheetIndex);

		/// <summary>The sheet of the index as formulas refer to it.</summary>
		internal virtual WorksheetReferenceSingle GetWorksheetReference(int worksheetIndex)
		{
			return new WorksheetReferenceSingle(this, worksheetIndex);
		}

		/// <summary>The sheets from the first to the last as one reference.</summary>
		internal WorksheetReference GetMultiSheetReference(WorksheetReferenceSingle firstReference, WorksheetReferenceSingle lastReference)
		{
			return new WorksheetReferenceMulti(firstReference, lastReference);
		}

		internal virtual Worksheet GetWorksheet(int worksheetIndex)
		{
			return null;
		}

		/// <summary>The names of the workbook that formulas can refer to.</summary>
		internal abstract System.Collections.Generic.IList<NamedReferenceBase> NamedReferences { get; }

		/// <summary>The name in the scope (the workbook or a sheet reference); with createIfMissing a name not there yet is added.</summary>
		internal virtual NamedReferenceBase GetNamedReference(string name, object scope, bool createIfMissing)
		{
			foreach (NamedReferenceBase reference in this.NamedReferences)
			{
				if (object.Equals(reference.Scope, scope) && string.Equals(reference.Name, name, System.StringComparison.OrdinalIgnoreCase))
					return reference;
			}
			return null;
		}
	}

	/// <summary>The formulas' own workbook.</summary>
	internal sealed class CurrentWorkbookReference : WorkbookReferenceBase
	{
		private readonly Workbook _workbook;

		internal CurrentWorkbookReference(Workbook workbook)
		{
			_workbook = workbook;
		}

		internal override string GetWorksheetName(int worksheetIndex)
		{
			Worksheet worksheet = this.GetWorksheet(worksheetIndex);
			return worksheet != null ? worksheet.Name : null;
		}

		internal override Worksheet GetWorksheet(int worksheetIndex)
		{
			return worksheetIndex >= 0 && worksheetIndex < _workbook.Worksheets.Count ? _workbook.Worksheets[worksheetIndex] : null;
		}

		/// <summary>
		/// The workbook's names: those the user sees, the hidden ones, and the built-in Print_Area
		/// name of each worksheet with print areas.
		/// </summary>
		internal override System.Collections.Generic.IList<NamedReferenceBase> NamedReferences
		{
			get
			{
				System.Collections.Generic.List<NamedReferenceBase> references = new System.Collections.Generic.List<NamedReferenceBase>(_workbook.NamedReferences.AllReferences);
				foreach (Worksheet worksheet in _workbook.Worksheets)
				{
					NamedReference printArea = worksheet.PrintOptions.GetPrintAreaNamedReference();
					if (printArea != null)
						references.Add(printArea);
				}
				return references;
			}
		}
	}

	/// <summary>
	/// Another workbook that formulas refer to, by its file name and the names of its sheets: its
	/// cells are not read, so references to it give #REF!.
	/// </summary>
	internal sealed class ExternalWorkbookReference : WorkbookReferenceBase
	{
		private readonly string _fileName;
		private readonly System.Collections.Generic.IList<string> _sheetNames;

		internal ExternalWorkbookReference(string fileName, System.Collections.Generic.IList<string> sheetNames)
		{
			_fileName = fileName;
			_sheetNames = sheetNames;
		}

		private readonly System.Collections.Generic.Dictionary<int, WorksheetReferenceExternal> _worksheetReferences = new System.Collections.Generic.Dictionary<int, WorksheetReferenceExternal>();

		/// <summary>The sheet of the index, with the values of its cells the file kept.</summary>
		internal override WorksheetReferenceSingle GetWorksheetReference(int worksheetIndex)
		{
			WorksheetReferenceExternal reference;
			if (_worksheetReferences.TryGetValue(worksheetIndex, out reference) == false)
			{
				reference = new WorksheetReferenceExternal(this, worksheetIndex);
				_worksheetReferences.Add(worksheetIndex, reference);
			}
			return reference;
		}

		/// <summary>The file name of the workbook, as the link gives it.</summary>
		internal string FileName { get { return _fileName; } }

		/// <summary>The names of the workbook's sheets, in their order.</summary>
		internal System.Collections.Generic.IList<string> WorksheetNames { get { return _sheetNames; } }

		internal override string GetWorksheetName(int worksheetIndex)
		{
			string sheetName = worksheetIndex >= 0 && worksheetIndex < _sheetNames.Count ? _sheetNames[worksheetIndex] : string.Empty;
			return "[" + _fileName + "]" + sheetName;
		}

		private readonly System.Collections.Generic.List<NamedReferenceBase> _namedReferences = new System.Collections.Generic.List<NamedReferenceBase>();

		/// <summary>The names of the other workbook that formulas of this one use.</summary>
		internal override System.Collections.Generic.IList<NamedReferenceBase> NamedReferences { get { return _namedReferences; } }

		internal override NamedReferenceBase GetNamedReference(string name, object scope, bool createIfMissing)
		{
			NamedReferenceBase reference = base.GetNamedReference(name, scope, createIfMissing);
			if (reference == null && createIfMissing)
			{
				reference = new ExternalNamedReference(scope) { Name = name };
				_namedReferences.Add(reference);
			}
			return reference;
		}
	}

	/// <summary>
	/// A sheet of another workbook, with the values of its cells that formulas of this workbook
	/// use, as the file kept them.
	/// </summary>
	internal sealed class WorksheetReferenceExternal : WorksheetReferenceSingle
	{
		private readonly System.Collections.Generic.SortedDictionary<int, WorksheetReferenceExternalRowValues> _rowValues = new System.Collections.Generic.SortedDictionary<int, WorksheetReferenceExternalRowValues>();

		internal WorksheetReferenceExternal(ExternalWorkbookReference workbookReference, int worksheetIndex)
			: base(workbookReference, worksheetIndex)
		{
		}

		/// <summary>The kept values of the row, in row order.</summary>
		internal System.Collections.Generic.IEnumerable<WorksheetReferenceExternalRowValues> CachedRowValues { get { return _rowValues.Values; } }

		/// <summary>The kept values of the row of the (0-based) index; created empty where there are none yet.</summary>
		internal WorksheetReferenceExternalRowValues GetRowValues(int rowIndex)
		{
			WorksheetReferenceExternalRowValues values;
			if (_rowValues.TryGetValue(rowIndex, out values) == false)
			{
				values = new WorksheetReferenceExternalRowValues(rowIndex);
				_rowValues.Add(rowIndex, values);
			}
			return values;
		}
	}

	/// <summary>The kept values of a row of a sheet of another workbook, by column.</summary>
	internal sealed class WorksheetReferenceExternalRowValues
	{
		private readonly System.Collections.Generic.SortedDictionary<short, object> _values = new System.Collections.Generic.SortedDictionary<short, object>();

		internal WorksheetReferenceExternalRowValues(int rowIndex)
		{
			this.RowIndex = rowIndex;
		}

		internal int RowIndex { get; private set; }

		/// <summary>The values by column index, in column order.</summary>
		internal System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<short, object>> CachedValues { get { return _values; } }

		internal void SetCachedValue(short columnIndex, object value)
		{
			_values[columnIndex] = value;
		}
	}

	/// <summary>A DDE link (another program's data by service and topic) that formulas refer to through its items.</summary>
	internal sealed class DdeLinkWorkbookReference : WorkbookReferenceBase
	{
		private readonly System.Collections.Generic.List<NamedReferenceBase> _namedReferences = new System.Collections.Generic.List<NamedReferenceBase>();

		internal DdeLinkWorkbookReference(string service, string topic)
		{
			this.Service = service;
			this.Topic = topic;
			this.Items = new System.Collections.Generic.List<DdeItem>();
		}

		internal string Service { get; private set; }

		internal string Topic { get; private set; }

		internal System.Collections.Generic.List<DdeItem> Items { get; private set; }

		/// <summary>A DDE link has no sheets: formulas name it as service|topic.</summary>
		internal override string GetWorksheetName(int worksheetIndex)
		{
			return this.Service + "|" + this.Topic;
		}

		internal override System.Collections.Generic.IList<NamedReferenceBase> NamedReferences { get { return _namedReferences; } }
	}

	/// <summary>An item of a DDE link: its name and how it is updated.</summary>
	internal sealed class DdeItem
	{
		internal DdeItem(string name, bool ole, bool advise, bool preferPic)
		{
			this.Name = name;
			this.Ole = ole;
			this.Advise = advise;
			this.PreferPic = preferPic;
		}

		internal string Name { get; private set; }

		internal bool Ole { get; private set; }

		internal bool Advise { get; private set; }

		internal bool PreferPic { get; private set; }
	}

	/// <summary>An OLE link (an object of another program, by its program id and file) that formulas refer to through its items.</summary>
	internal sealed class OleLinkWorkbookReference : WorkbookReferenceBase
	{
		private readonly System.Collections.Generic.List<NamedReferenceBase> _namedReferences = new System.Collections.Generic.List<NamedReferenceBase>();

		internal OleLinkWorkbookReference(string progId, System.Uri objectLink)
		{
			this.ProgId = progId;
			this.ObjectLink = objectLink;
			this.Items = new System.Collections.Generic.List<OleItem>();
		}

		internal string ProgId { get; private set; }

		internal System.Uri ObjectLink { get; private set; }

		internal System.Collections.Generic.List<OleItem> Items { get; private set; }

		/// <summary>An OLE link has no sheets: formulas name it as program|file.</summary>
		internal override string GetWorksheetName(int worksheetIndex)
		{
			return this.ProgId + "|" + this.ObjectLink;
		}

		internal override System.Collections.Generic.IList<NamedReferenceBase> NamedReferences { get { return _namedReferences; } }
	}

	/// <summary>An item of an OLE link: its name and how it is shown and updated.</summary>
	internal sealed class OleItem
	{
		internal OleItem(string name, bool icon, bool advise, bool preferPic)
		{
			this.Name = name;
			this.Icon = icon;
			this.Advise = advise;
			this.PreferPic = preferPic;
		}

		internal string Name { get; private set; }

		internal bool Icon { get; private set; }

		internal bool Advise { get; private set; }

		internal bool PreferPic { get; private set; }
	}

	/// <summary>A name of another workbook, with the formula it had when the file was saved.</summary>
	internal sealed class ExternalNamedReference : NamedReferenceBase
	{
		internal ExternalNamedReference(object scope)
			: base(scope)
		{
		}

		/// <summary>The name belongs to no workbook of this process.</summary>
		public override Workbook Workbook { get { return null; } }
	}

	/// <summary>The sheet a formula reference names, once the formula is connected to its workbook.</summary>
	internal abstract class WorksheetReference
	{
		internal abstract string Name { get; }

		/// <summary>The worksheet, or null where the named sheet is not in the workbook.</summary>
		internal virtual Worksheet Worksheet { get { return null; } }

		/// <summary>The workbook the sheet is in; null where it is in none.</summary>
		internal abstract WorkbookReferenceBase WorkbookReference { get; }

		internal abstract int FirstWorksheetIndex { get; }

		internal virtual int LastWorksheetIndex { get { return this.FirstWorksheetIndex; } }
	}

	/// <summary>One sheet of a workbook, by its index.</summary>
	internal class WorksheetReferenceSingle : WorksheetReference
	{
		private readonly WorkbookReferenceBase _workbookReference;
		private readonly int _worksheetIndex;

		internal WorksheetReferenceSingle(WorkbookReferenceBase workbookReference, int worksheetIndex)
		{
			_workbookReference = workbookReference;
			_worksheetIndex = worksheetIndex;
		}

		internal override string Name { get { return _workbookReference.GetWorksheetName(_worksheetIndex); } }

		internal override Worksheet Worksheet { get { return _workbookReference.GetWorksheet(_worksheetIndex); } }

		internal override WorkbookReferenceBase WorkbookReference { get { return _workbookReference; } }

		internal override int FirstWorksheetIndex { get { return _worksheetIndex; } }
	}

	/// <summary>A sheet of the formula's own workbook.</summary>
	internal sealed class WorksheetReferenceLocal : WorksheetReferenceSingle
	{
		private readonly Worksheet _worksheet;

		internal WorksheetReferenceLocal(Worksheet worksheet)
			: base(worksheet.Workbook.CurrentWorkbookReference, worksheet.Index)
		{
			_worksheet = worksheet;
		}

		internal override string Name { get { return _worksheet.Name; } }

		internal override Worksheet Worksheet { get { return _worksheet; } }

		internal override int FirstWorksheetIndex { get { return _worksheet.Index; } }
	}

	/// <summary>The sheets from one to another of a workbook, as "Sheet1:Sheet3" names them.</summary>
	internal sealed class WorksheetReferenceMulti : WorksheetReference
	{
		private readonly WorksheetReferenceSingle _first;
		private readonly WorksheetReferenceSingle _last;

		internal WorksheetReferenceMulti(WorksheetReferenceSingle first, WorksheetReferenceSingle last)
		{
			_first = first;
			_last = last;
		}

		internal override string Name { get { return _first.Name + ":" + _last.Name; } }

		internal override WorkbookReferenceBase WorkbookReference { get { return _first.WorkbookReference; } }

		internal override int FirstWorksheetIndex { get { return _first.FirstWorksheetIndex; } }

		internal override int LastWorksheetIndex { get { return _last.FirstWorksheetIndex; } }
	}

	/// <summary>A sheet name that no sheet of the workbook has (such as a removed sheet's).</summary>
	internal sealed class WorksheetReferenceSingleUnconnected : WorksheetReference
	{
		// The sheet index files give a reference to a sheet that is not there.
		private const int DeletedWorksheetIndex = -2;

		private readonly string _name;

		internal WorksheetReferenceSingleUnconnected(string name)
		{
			_name = name;
		}

		internal override string Name { get { return _name; } }

		internal override WorkbookReferenceBase WorkbookReference { get { return null; } }

		internal override int FirstWorksheetIndex { get { return DeletedWorksheetIndex; } }
	}
}

namespace Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords
{
	/// <summary>A record of the Office drawing format (Escher), kept from a loaded file.</summary>
	internal interface IEscherRecord { }
}
