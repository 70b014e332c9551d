/*
 * Represents a workbook that the owner workbook's formulas refer to. It is either linked to a
 * loaded Workbook or left unlinked with its own cached sheets and names. Link and Unlink switch
 * the formula engine, the sheet wrappers and the defined names between those two states, and keep
 * the owner's external link entry at _workbookIndex holding the current full name.
 * ExternalDefinedName wraps a name of the associated workbook and falls back to its own name and
 * expression once unlinked. ExternalNames resolves names and lazily creates these wrappers from
 * the associated workbook's names, caching each one it creates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// Two instances are equal when they share both the owner workbook and the link index. Read
	/// calls on the workbook itself return empty results, because cell values live on its
	/// worksheets.
	/// </summary>
	internal sealed class ExternalWorkbook : WorkbookBase, IReferenceSource, IComparable, GrapeCity.CalcEngine.ICalcWorkbook
	{
		/// <summary>
		/// Growable array where only the first _externalSheetCount slots are valid; any slots past
		/// that count are null.
		/// </summary>
		internal ExternalWorksheet[] _externalWorksheets;

		/// <summary>
		/// Tables created by CreateUndefinedStructuredObject for table names that did not resolve;
		/// each is kept here after creation.
		/// </summary>
		internal DynamicArray<ExternalTable> _undefinedTables;

		internal int _externalSheetCount;

		/// <summary>
		/// Index of this workbook's entry in the owner's _externalLinks array; it also serves as
		/// the hash code.
		/// </summary>
		internal int _workbookIndex;

		/// <summary>
		/// Adjusted only through IncreaseRefCount and DecreaseRefCount; IsNoUsed reports when it is
		/// zero.
		/// </summary>
		private int _refCount;

		internal Workbook _ownerWorkbook;

		/// <summary>
		/// Null while unlinked; IsLinked and most lookups branch on it.
		/// </summary>
		internal Workbook _associatedWorkbook;

		internal void IncreaseRefCount()
		{
			_refCount++;
		}

		GrapeCity.CalcEngine.FormulaEngine GrapeCity.CalcEngine.ICalcWorkbook.FormulaEngine => FormulaEngine;

		/// <summary>
		/// Returns true only on the decrement that brings the count to zero, so the caller knows
		/// the last reference was dropped.
		/// </summary>
		internal bool DecreaseRefCount()
		{
			return --_refCount == 0;
		}

		internal bool IsNoUsed => _refCount == 0;

		/// <summary>
		/// A non-empty name on the associated workbook wins. Otherwise the cached name is used, and
		/// if it is empty it is derived and cached from the link path, e.g. "C:\data\Book2.xlsx"
		/// gives "Book2.xlsx".
		/// </summary>
		public string Name
		{
			get
			{
				if (_associatedWorkbook != null && !string.IsNullOrEmpty(_associatedWorkbook._name))
				{
					return _associatedWorkbook._name;
				}
				if (string.IsNullOrEmpty(_name))
				{
					string fullName = _ownerWorkbook._externalLinks[_workbookIndex].FullName;
					if (!string.IsNullOrEmpty(fullName))
					{
						_name = Path.GetFileName(fullName);
					}
				}
				return _name;
			}
			internal set
			{
				_name = value;
			}
		}

		/// <summary>
		/// When unlinked, the link entry's path is used if the index is in range and the path is
		/// non-empty; otherwise the cached short name is returned.
		/// </summary>
		public string FullName
		{
			get
			{
				Workbook associatedWorkbook = _associatedWorkbook;
				if (associatedWorkbook == null)
				{
					ExternalLink[] externalLinks = _ownerWorkbook._externalLinks;
					if (externalLinks != null && _workbookIndex < externalLinks.Length)
					{
						string fullName = externalLinks[_workbookIndex].FullName;
						if (!string.IsNullOrEmpty(fullName))
						{
							return fullName;
						}
					}
					return _name;
				}
				return associatedWorkbook.FullName;
			}
		}

		/// <summary>
		/// Keeps the cached short name and the owner's link path in step.
		/// </summary>
		internal void UpdateNames(string fullName, string name)
		{
			_name = name;
			_ownerWorkbook._externalLinks[_workbookIndex].FullName = fullName;
		}

		bool IReferenceSource.Supports3DReference => false;

		/// <summary>
		/// Fixed grid size of 1048576 rows by 16384 columns, regardless of link state.
		/// </summary>
		int IReferenceSource.RowCount => 1048576;

		int IReferenceSource.ColumnCount => 16384;

		/// <summary>
		/// The 1900 date system applies unless a linked workbook uses 1904.
		/// </summary>
		bool IReferenceSource.Date1904 => _associatedWorkbook?._date1904 ?? false;

		public bool IsMissing { get; internal set; }

		internal bool IsLinked()
		{
			return _associatedWorkbook != null;
		}

		/// <summary>
		/// A linked workbook yields its active sheet's wrapper, created if absent. An unlinked one
		/// yields its first cached sheet, or an undefined expression carrying Name when no sheets
		/// are cached.
		/// </summary>
		Expression GrapeCity.CalcEngine.ICalcWorkbook.GetActiveSheetExpression()
		{
			if (IsLinked())
			{
				return new ExternalReferenceSourceExpression(GetExternalWorksheet(_associatedWorkbook.ActiveSheet));
			}
			if (_externalSheetCount != 0)
			{
				return new ExternalReferenceSourceExpression(_externalWorksheets[0]);
			}
			return new UndefinedReferenceSourceExpression(Name);
		}

		/// <summary>
		/// Chooses the sheet the same way as GetActiveSheetExpression, but returns null instead of
		/// an undefined expression.
		/// </summary>
		ICalcWorksheet GrapeCity.CalcEngine.ICalcWorkbook.ActiveSheet
		{
			get
			{
				if (!IsLinked())
				{
					if (_externalSheetCount != 0)
					{
						return _externalWorksheets[0];
					}
					return null;
				}
				return GetExternalWorksheet(_associatedWorkbook.ActiveSheet);
			}
		}

		/// <summary>
		/// Delegates to _names, so the worksheet must be a WorksheetBase for the cast to hold.
		/// </summary>
		bool GrapeCity.CalcEngine.ICalcWorkbook.TryGetDefinedName(ICalcWorksheet worksheet, string name, out IDefinedName definedName)
		{
			if (_names.TryGetDefinedName((WorksheetBase)worksheet, name, out var definedName2))
			{
				definedName = definedName2;
				return true;
			}
			definedName = null;
			return false;
		}

		GrapeCity.CalcEngine.ICalcWorkbook GrapeCity.CalcEngine.ICalcWorkbook.AssociatedWorkbook => _associatedWorkbook;

		GrapeCity.CalcEngine.EvaluationContext GrapeCity.CalcEngine.ICalcWorkbook.EvaluationContext => _ownerWorkbook._workbookSet._calcEngine._evaluationContext;

		/// <summary>
		/// When linked, the index addresses the associated workbook's sheet collection and the
		/// sheet's wrapper is returned. When unlinked, it addresses the cached array. Out-of-range
		/// indexes give null.
		/// </summary>
		ICalcWorksheet GrapeCity.CalcEngine.ICalcWorkbook.GetReferenceSource(int index)
		{
			if (IsLinked())
			{
				WorksheetCollection worksheets = _associatedWorkbook._worksheets;
				if (index >= 0 && worksheets != null && index < worksheets.Count)
				{
					return GetExternalWorksheet(worksheets[index]);
				}
			}
			else
			{
				ExternalWorksheet[] externalWorksheets = _externalWorksheets;
				if (index >= 0 && externalWorksheets != null && index < externalWorksheets.Length)
				{
					return externalWorksheets[index];
				}
			}
			return null;
		}

		/// <summary>
		/// The owner must be assigned before Link, because Link reads _ownerWorkbook and
		/// _workbookIndex. A null associated workbook leaves the instance unlinked and marked
		/// missing.
		/// </summary>
		public ExternalWorkbook(Workbook ownerWorkbook, int workbookIndex, Workbook associatedWorkbook)
		{
			_externalWorksheets = EmptyArray<ExternalWorksheet>.Instance;
			_externalSheetCount = 0;
			WorkbookSet = (_ownerWorkbook = ownerWorkbook)._workbookSet;
			_workbookIndex = workbookIndex;
			IsMissing = associatedWorkbook == null;
			_undefinedTables = new DynamicArray<ExternalTable>(0);
			Link(associatedWorkbook);
		}

		/// <summary>
		/// IsMissing stays true when the associated workbook has no path. Cached sheets are matched
		/// to associated sheets by name, and any that are not found stay unlinked. Existing names
		/// holding definitions are relinked in place; otherwise a fresh ExternalNames over the
		/// associated names replaces them. The calc engine is then asked to adjust structured
		/// objects for this workbook.
		/// </summary>
		public void Link(Workbook associatedWorkbook)
		{
			if (associatedWorkbook != null)
			{
				_associatedWorkbook = associatedWorkbook;
				IsMissing = string.IsNullOrEmpty(associatedWorkbook._path);
				associatedWorkbook._externalWorkbooks.Add(this);
				_formulaEngine = associatedWorkbook._formulaEngine;
				_ownerWorkbook._externalLinks[_workbookIndex].FullName = associatedWorkbook.FullName;
				int externalSheetCount = _externalSheetCount;
				if (externalSheetCount != 0)
				{
					WorksheetCollection worksheets = associatedWorkbook._worksheets;
					ExternalWorksheet[] array = _externalWorksheets;
					for (int num = 0; num != externalSheetCount; num++)
					{
						Worksheet worksheet = worksheets[array[num].Name];
						if (worksheet != null)
						{
							array[num].Link(worksheet);
						}
					}
				}
				if (_names != null && _names.ContainsDefinedNames())
				{
					((ExternalNames)(object)_names).Link(associatedWorkbook._names);
				}
				else
				{
					_names = new ExternalNames(this, associatedWorkbook._names);
				}
				AdjustExpressionData expressionData = default(AdjustExpressionData);
				_workbookSet._calcEngine.AdjustStructuredObjects(null, this, StructuredObjectAction.ExtractFormulaFromTable, ref expressionData);
			}
			else
			{
				_names = new ExternalNames(this, null);
				_formulaEngine = _ownerWorkbook._formulaEngine;
			}
		}

		/// <summary>
		/// Requires a linked workbook. Names are unlinked before _associatedWorkbook is cleared,
		/// because ExternalNames.Unlink retargets expressions from that workbook to this one. The
		/// link entry keeps the last full name, so FullName still resolves after unlinking.
		/// </summary>
		public void Unlink()
		{
			Workbook ownerWorkbook = _ownerWorkbook;
			_formulaEngine = ownerWorkbook._formulaEngine;
			((ExternalNames)(object)_names).Unlink();
			ExternalWorksheet[] array = _externalWorksheets;
			int i = 0;
			for (int externalSheetCount = _externalSheetCount; i < externalSheetCount; i++)
			{
				if (array[i].IsLinked())
				{
					array[i].Unlink();
				}
			}
			Workbook associatedWorkbook = _associatedWorkbook;
			_ownerWorkbook._externalLinks[_workbookIndex].FullName = associatedWorkbook.FullName;
			associatedWorkbook._externalWorkbooks.Remove(this);
			_associatedWorkbook = null;
			// IsMissing is only raised here, never cleared, so a workbook that had a path keeps
			// its previous flag.
			if (string.IsNullOrEmpty(associatedWorkbook._path))
			{
				IsMissing = true;
			}
		}

		internal sealed override int GetWorksheetCount()
		{
			return _externalSheetCount;
		}

		internal sealed override WorksheetBase GetWorksheetBase(int i)
		{
			return _externalWorksheets[i];
		}

		/// <summary>
		/// Matches sheet names with case-insensitive ordinal comparison over the valid slots only.
		/// </summary>
		internal sealed override WorksheetBase GetWorksheetBase(string name)
		{
			ExternalWorksheet[] externalWorksheets = _externalWorksheets;
			int i = 0;
			for (int externalSheetCount = _externalSheetCount; i < externalSheetCount; i++)
			{
				if (string.Equals(externalWorksheets[i].Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return externalWorksheets[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Uses the index alone, which is consistent with Equals because equal instances also share
		/// the index.
		/// </summary>
		public sealed override int GetHashCode()
		{
			return _workbookIndex;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is ExternalWorkbook externalWorkbook))
			{
				return false;
			}
			if (_workbookIndex == externalWorkbook._workbookIndex)
			{
				return _ownerWorkbook == externalWorkbook._ownerWorkbook;
			}
			return false;
		}

		/// <summary>
		/// Appends a new sheet wrapper and returns its index. Capacity grows to max(4, double the
		/// count), so it goes 0, 4, 8, 16 as sheets are added.
		/// </summary>
		public int CreateExternalWorksheet(Workbook ownerWorkbook, Worksheet associatedWorksheet, string name)
		{
			int externalSheetCount = _externalSheetCount;
			if (externalSheetCount == _externalWorksheets.Length)
			{
				Array.Resize(ref _externalWorksheets, Math.Max(4, externalSheetCount << 1));
			}
			_externalWorksheets[externalSheetCount] = new ExternalWorksheet(ownerWorkbook, this, externalSheetCount, associatedWorksheet, name);
			_externalSheetCount = externalSheetCount + 1;
			return externalSheetCount;
		}

		internal ExternalWorksheet GetWorksheet(string worksheetName)
		{
			for (int i = 0; i < _externalSheetCount; i++)
			{
				if (string.Equals(_externalWorksheets[i].Name, worksheetName, StringComparison.OrdinalIgnoreCase))
				{
					return _externalWorksheets[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Matches by associated worksheet identity, not by name. With create set, a missing
		/// wrapper is appended, so repeated calls return the same instance.
		/// </summary>
		internal ExternalWorksheet GetExternalWorksheet(Worksheet worksheet, bool create = true)
		{
			ExternalWorksheet[] externalWorksheets = _externalWorksheets;
			int externalSheetCount = _externalSheetCount;
			for (int i = 0; i < externalSheetCount; i++)
			{
				if (externalWorksheets[i]._associatedWorksheet == worksheet)
				{
					return externalWorksheets[i];
				}
			}
			if (create)
			{
				int num = CreateExternalWorksheet(_ownerWorkbook, worksheet, null);
				return _externalWorksheets[num];
			}
			return null;
		}

		/// <summary>
		/// For an unlinked workbook with includeUnlinkedWb set, cached names are searched
		/// case-insensitively, the last match wins, and a new unlinked sheet is created when there
		/// is no match. Every other case goes to the two-argument overload.
		/// </summary>
		internal ExternalWorksheet GetExternalWorksheet(string worksheetName, bool includeUnlinkedWb, bool includeUnlinkedWs)
		{
			if (includeUnlinkedWb && _associatedWorkbook == null)
			{
				ExternalWorksheet externalWorksheet = null;
				ExternalWorksheet[] externalWorksheets = _externalWorksheets;
				int externalSheetCount = _externalSheetCount;
				for (int i = 0; i < externalSheetCount; i++)
				{
					if (externalWorksheets[i].Name.Equals(worksheetName, StringComparison.OrdinalIgnoreCase))
					{
						externalWorksheet = externalWorksheets[i];
					}
				}
				if (externalWorksheet == null)
				{
					int num = CreateExternalWorksheet(_ownerWorkbook, null, worksheetName);
					externalWorksheet = _externalWorksheets[num];
				}
				return externalWorksheet;
			}
			return GetExternalWorksheet(worksheetName, includeUnlinkedWs);
		}

		/// <summary>
		/// Reads _associatedWorkbook, so the workbook must be linked. An existing sheet returns its
		/// wrapper, creating one if needed. A missing sheet yields a new unlinked wrapper only when
		/// includeUnlinkedWs is set, and null otherwise.
		/// </summary>
		internal ExternalWorksheet GetExternalWorksheet(string worksheetName, bool includeUnlinkedWs)
		{
			WorksheetCollection worksheets = _associatedWorkbook._worksheets;
			Worksheet worksheet = worksheets[worksheetName];
			if (worksheet != null)
			{
				ExternalWorksheet[] externalWorksheets = _externalWorksheets;
				int externalSheetCount = _externalSheetCount;
				for (int i = 0; i < externalSheetCount; i++)
				{
					if (externalWorksheets[i]._associatedWorksheet == worksheet)
					{
						return externalWorksheets[i];
					}
				}
				int num = CreateExternalWorksheet(_ownerWorkbook, worksheet, null);
				return _externalWorksheets[num];
			}
			if (includeUnlinkedWs)
			{
				int num2 = CreateExternalWorksheet(_ownerWorkbook, null, worksheetName);
				return _externalWorksheets[num2];
			}
			return null;
		}

		/// <summary>
		/// -1 because Supports3DReference is false.
		/// </summary>
		int IReferenceSource.Get3DReferenceIndex()
		{
			return -1;
		}

		/// <summary>
		/// Single-cell reads on the workbook itself always give a reset value.
		/// </summary>
		void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, IPrimitiveValue result)
		{
			result.Reset();
		}

		void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, ref CellValue result)
		{
			result.Reset();
		}

		/// <summary>
		/// Range reads leave the result untouched.
		/// </summary>
		void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, int row2, int column2, IValuesArray result, bool keepEmptyValue)
		{
		}

		void IReferenceSource.GetValue(IEvaluationContext context, int row, int column, int row2, int column2, CellValue[] result, int index)
		{
		}

		string IReferenceSource.GetText(IEvaluationContext context, int row, int column)
		{
			return null;
		}

		void IReferenceSource.EnsureCalculated(IEvaluationContext context, int row, int column, int row2, int column2)
		{
		}

		Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine)
		{
			return new ExternalWorkbookReferenceExpression(this);
		}

		Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2)
		{
			return new ExternalStructuredReferenceExpression(this, structuredObject, itemSpecifiers, columnId, columnId2);
		}

		/// <summary>
		/// A structured worksheet reference is rebuilt with the structured object as its sheet,
		/// keeping its item specifiers and range. Any other expression must be a
		/// StructuredReferenceExpression and is rewrapped with this workbook as the source.
		/// </summary>
		Expression IReferenceSource.GetReferenceExpression(FormulaEngine formulaEngine, IStructuredObject structuredObject, Expression expression)
		{
			if (expression._exprType == ExpressionTypes.StructuredWorksheetReference)
			{
				StructuredWorksheetExpression structuredWorksheetExpression = (StructuredWorksheetExpression)expression;
				return new StructuredWorksheetExpression((ICalcWorksheet)(object)structuredObject, ((StructuredReferenceExpression)structuredWorksheetExpression).ItemSpecifiers, structuredWorksheetExpression._rangeReference);
			}
			StructuredReferenceExpression structuredReferenceExpression = (StructuredReferenceExpression)expression;
			return new ExternalStructuredReferenceExpression(this, structuredObject, structuredReferenceExpression.ItemSpecifiers, structuredReferenceExpression.ColumnId, structuredReferenceExpression.ColumnId2);
		}

		bool IReferenceSource.IsUndefined()
		{
			return false;
		}

		/// <summary>
		/// Each call creates a new table, even for a repeated name, and records it in
		/// _undefinedTables.
		/// </summary>
		internal IStructuredObject CreateUndefinedStructuredObject(string name)
		{
			ExternalTable externalTable = new ExternalTable(this, name);
			_undefinedTables.Add(externalTable);
			return externalTable;
		}

		/// <summary>
		/// Excel compatibility applies when unlinked.
		/// </summary>
		WorkbookCompatibility IReferenceSource.Compatibility
		{
			get
			{
				Workbook associatedWorkbook = _associatedWorkbook;
				if (associatedWorkbook != null)
				{
					return associatedWorkbook.Compatibility;
				}
				return WorkbookCompatibility.Excel;
			}
		}
	}
	/// <summary>
	/// Defined name of an external workbook that delegates Name and Expression to the wrapped
	/// associated name while one is set.
	/// </summary>
	[DebuggerDisplay("{_worksheet==null?\"\":_worksheet.Name+\"!\",nq}{_name,nq} <- External Defined Name")]
	internal sealed class ExternalDefinedName : DefinedName, GrapeCity.CalcEngine.IDefinedName
	{
		private DefinedName _definedName;

		public ExternalDefinedName()
		{
			_definedNameType = DefinedNameType.ExternalDefinedName;
		}

		/// <summary>
		/// Copies the wrapped name's flags, so the wrapper starts with the same settings.
		/// </summary>
		public ExternalDefinedName(DefinedName definedName)
		{
			_definedName = definedName;
			_flags = definedName._flags;
			_definedNameType = DefinedNameType.ExternalDefinedName;
		}

		/// <summary>
		/// True only when a wrapped name exists and was changed during adjustment.
		/// </summary>
		internal override bool IsChangedWhenAdjusting => _definedName?._changedWhenAdjusting == true;

		/// <summary>
		/// Reference identity with the wrapped name, so only the exact associated object counts.
		/// </summary>
		bool GrapeCity.CalcEngine.IDefinedName.IsReferredTo(GrapeCity.CalcEngine.IDefinedName definedName)
		{
			return _definedName == definedName;
		}

		public DefinedName AssociatedDefinedName
		{
			get
			{
				return _definedName;
			}
			// Clearing copies the wrapped name into this instance's own Name, so the name survives
			// unlinking. Setting clears the own name, since the Name getter then delegates to the
			// wrapped name.
			set
			{
				if (value == null)
				{
					if (_definedName != null)
					{
						Name = _definedName.Name;
						_definedName = null;
					}
				}
				else
				{
					_definedName = value;
					Name = null;
				}
			}
		}

		/// <summary>
		/// The own expression wins, which is how Unlink's retargeted copy takes over; otherwise the
		/// wrapped name's expression is used.
		/// </summary>
		internal override Expression Expression
		{
			get
			{
				Expression expression = _expression;
				if (expression == null)
				{
					DefinedName definedName = _definedName;
					if (definedName != null)
					{
						return definedName._expression;
					}
					return null;
				}
				return expression;
			}
		}

		string GrapeCity.CalcEngine.IDefinedName.Name => Name;

		public override string Name
		{
			get
			{
				if (_definedName != null)
				{
					return _definedName.Name;
				}
				return base.Name;
			}
			internal set
			{
				base.Name = value;
			}
		}
	}
	/// <summary>
	/// Name table of an ExternalWorkbook that answers from its own entries first and falls back to
	/// the associated workbook's names, wrapping and caching each hit.
	/// </summary>
	internal sealed class ExternalNames : Names
	{
		private Names _associatedNames;

		private ExternalWorkbook Workbook => (ExternalWorkbook)(object)_workbook;

		public ExternalNames(ExternalWorkbook workbook, Names associatedNames) : base(workbook)
		{
			_associatedNames = associatedNames;
		}

		/// <summary>
		/// Makes the base Names create ExternalDefinedName entries; the casts in Link and Unlink
		/// depend on this.
		/// </summary>
		private protected override DefinedName CreateDefinedName()
		{
			return new ExternalDefinedName();
		}

		/// <summary>
		/// Each entry is given its own copy of the associated expression, retargeted to this
		/// external workbook, before the association is dropped, so formulas keep working without
		/// the linked workbook.
		/// </summary>
		public void Unlink()
		{
			ExternalWorkbook workbook = Workbook;
			CalculationEngine calcEngine = workbook._workbookSet._calcEngine;
			foreach (ExternalDefinedName value in _definedNameDict.Values)
			{
				Expression expression = value.AssociatedDefinedName?._expression;
				value._expression = ((expression != null) ? CalculationEngine.RetargetReferenceSource(expression, workbook._associatedWorkbook, workbook) : null);
				value.AssociatedDefinedName = null;
			}
			_associatedNames = null;
		}

		/// <summary>
		/// Entries scoped to an external sheet look up the associated sheet; workbook-level entries
		/// use a null scope. Matches are reassociated and their refers-to is reset to the
		/// associated expression.
		/// </summary>
		public void Link(Names associatedNames)
		{
			_associatedNames = associatedNames;
			if (associatedNames == null)
			{
				return;
			}
			ExternalWorkbook workbook = Workbook;
			foreach (ExternalDefinedName value in _definedNameDict.Values)
			{
				ExternalWorksheet obj = value._worksheet as ExternalWorksheet;
				Worksheet worksheet = ((obj != null) ? obj._associatedWorksheet : null);
				if (associatedNames.TryGetDefinedName(worksheet, value.Name, out var definedName))
				{
					value.AssociatedDefinedName = definedName;
					workbook._names.SetRefersTo(value, definedName._expression);
				}
			}
		}

		/// <summary>
		/// While linked, the answer comes from the associated names rather than local state.
		/// </summary>
		internal override bool ContainsDefinedNames()
		{
			if (_associatedNames == null)
			{
				return _containsDefinedName;
			}
			return _associatedNames.ContainsDefinedNames();
		}

		internal override bool ContainsExternalVariables()
		{
			if (_associatedNames == null)
			{
				return _hasExternalVariable;
			}
			return _associatedNames.ContainsExternalVariables();
		}

		/// <summary>
		/// A real Worksheet is first turned into its external wrapper, creating it if needed, so
		/// every lookup and cache uses external sheets.
		/// </summary>
		internal override bool TryGetDefinedName(WorksheetBase worksheet, string name, out DefinedName definedName)
		{
			ExternalWorksheet externalWorksheet;
			if (worksheet == null)
			{
				externalWorksheet = null;
			}
			else
			{
				Worksheet linkedWorksheet = worksheet as Worksheet;
				externalWorksheet = ((linkedWorksheet == null) ? ((ExternalWorksheet)(object)worksheet) : Workbook.GetExternalWorksheet(linkedWorksheet));
			}
			if (base.TryGetDefinedName(externalWorksheet, name, out definedName))
			{
				// A workbook-level hit for a sheet-scoped request is shadowed by a sheet-scoped
				// associated name when one exists. A wrapper for it is cached on the sheet, so
				// later lookups find it directly.
				if (externalWorksheet != null && definedName._worksheet == null)
				{
					Names associatedNames = _associatedNames;
					if (associatedNames != null && associatedNames.TryGetDefinedName(externalWorksheet._associatedWorksheet, name, out var definedName2) && definedName2._worksheet != null)
					{
						ExternalDefinedName externalDefinedName = new ExternalDefinedName(definedName2);
						AddDefinedName(externalWorksheet, externalDefinedName);
						definedName = externalDefinedName;
						return true;
					}
				}
				return true;
			}
			Names associatedNames2 = _associatedNames;
			if (associatedNames2 != null)
			{
				// When the associated names miss too, the lookup is retried on the associated
				// workbook's first sheet for sheet-scoped requests. Workbook-level requests retry
				// with a null scope.
				if (!associatedNames2.TryGetDefinedName(externalWorksheet?._associatedWorksheet, name, out definedName))
				{
					Workbook workbook = (Workbook)(object)associatedNames2._workbook;
					Worksheet worksheet2 = workbook.GetWorksheet(0);
					if (worksheet2 == null || !associatedNames2.TryGetDefinedName((externalWorksheet == null) ? null : worksheet2, name, out definedName))
					{
						return false;
					}
					// The scope switches to the first sheet's wrapper. If that wrapper already
					// caches the name, the associated definition is returned without caching a
					// duplicate.
					externalWorksheet = Workbook.GetExternalWorksheet(worksheet2);
					Dictionary<string, DefinedName> definedNameDict = externalWorksheet._definedNameDict;
					if (definedNameDict != null && definedNameDict.ContainsKey(name))
					{
						return true;
					}
				}
				// Found names are wrapped and cached under the resolved scope, so the next lookup
				// succeeds locally.
				ExternalDefinedName externalDefinedName2 = new ExternalDefinedName(definedName);
				AddDefinedName(externalWorksheet, externalDefinedName2);
				definedName = externalDefinedName2;
				return true;
			}
			return false;
		}
	}
}
