using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel
{
	/// <summary>The names Excel gives a meaning of its own, numbered as the 97-2003 format numbers them.</summary>
	internal enum BuiltInName
	{
		ConsolidateArea = 0,
		AutoOpen = 1,
		AutoClose = 2,
		Extract = 3,
		Database = 4,
		Criteria = 5,
		PrintArea = 6,
		PrintTitles = 7,
		Recorder = 8,
		DataForm = 9,
		AutoActivate = 10,
		AutoDeactivate = 11,
		SheetTitle = 12,
		FilterDatabase = 13,
	}

	/// <summary>A name of a workbook or a worksheet that stands for a formula, such as a region.</summary>
	public abstract class NamedReferenceBase
	{
		private readonly object _scope;
		private string _name;
		private bool _hidden;

		internal NamedReferenceBase(object scope)
		{
			_scope = scope;
		}

		/// <summary>The name. A built in name such as the print area reads "_xlnm.Print_Area".</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value)
					return;

				this.VerifyName(value);
				_name = value;
			}
		}

		/// <summary>The workbook, or the worksheet the name is visible on alone.</summary>
		public object Scope { get { return _scope; } }

		internal bool Hidden
		{
			get { return _hidden; }
			set { _hidden = value; }
		}

		/// <summary>The formula the name stands for; null until one is set.</summary>
		internal virtual SingleTargetFormula FormulaInternal { get; set; }

		public abstract Workbook Workbook { get; }

		protected virtual void VerifyName(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidNamedReferenceName"), "value");
		}

		/// <summary>The text of a built in name as the Open XML formats write it.</summary>
		internal static string NameFromBuiltInName(BuiltInName builtInName)
		{
			switch (builtInName)
			{
				case BuiltInName.ConsolidateArea: return "_xlnm.Consolidate_Area";
				case BuiltInName.AutoOpen: return "_xlnm.Auto_Open";
				case BuiltInName.AutoClose: return "_xlnm.Auto_Close";
				case BuiltInName.Extract: return "_xlnm.Extract";
				case BuiltInName.Database: return "_xlnm.Database";
				case BuiltInName.Criteria: return "_xlnm.Criteria";
				case BuiltInName.PrintArea: return "_xlnm.Print_Area";
				case BuiltInName.PrintTitles: return "_xlnm.Print_Titles";
				case BuiltInName.Recorder: return "_xlnm.Recorder";
				case BuiltInName.DataForm: return "_xlnm.Data_Form";
				case BuiltInName.AutoActivate: return "_xlnm.Auto_Activate";
				case BuiltInName.AutoDeactivate: return "_xlnm.Auto_Deactivate";
				case BuiltInName.SheetTitle: return "_xlnm.Sheet_Title";
				default: return "_xlnm._FilterDatabase";
			}
		}
	}

	/// <summary>A name of the workbook or of a worksheet that stands for a formula, such as "=Sheet1!$A$1:$B$5".</summary>
	public class NamedReference : NamedReferenceBase
	{
		private readonly NamedReferenceCollection _collection;
		private SingleTargetFormula _formula;
		private bool _isInitializing;

		internal NamedReference(NamedReferenceCollection collection, object scope)
			: base(scope)
		{
			_collection = collection;
		}

		/// <summary>A name read from a file: with its hidden flag, not yet in the collection.</summary>
		internal NamedReference(NamedReferenceCollection collection, object scope, bool hidden)
			: this(collection, scope)
		{
			this.Hidden = hidden;
			_isInitializing = true;
		}

		/// <summary>True where the name stands for a function (a macro function of the workbook).</summary>
		internal bool IsFunction { get; set; }

		/// <summary>The comment of the name.</summary>
		public string Comment { get; set; }

		/// <summary>True for the names Excel gives a meaning (Print_Area, Print_Titles, _FilterDatabase and the like).</summary>
		internal bool IsBuiltIn
		{
			get
			{
				foreach (BuiltInName builtInName in Enum.GetValues(typeof(BuiltInName)))
				{
					if (string.Equals(NameFromBuiltInName(builtInName).Substring("_xlnm.".Length), this.Name, StringComparison.OrdinalIgnoreCase))
						return true;
				}
				return false;
			}
		}

		/// <summary>Sets the formula as parsed (such as read from a file); with dirtyFormulas the workbook's formulas calculate again.</summary>
		internal void SetFormulaInternal(SingleTargetFormula formula, bool dirtyFormulas)
		{
			Workbook workbook = this.Workbook;
			_formula = formula;
			if (_formula != null)
				_formula.SetTargetReference(new NamedReferenceCalcReference(this), workbook, false);

			if (dirtyFormulas && workbook != null)
				workbook.CalcEngine.DirtyAllFormulas();
		}

		public override Workbook Workbook
		{
			get
			{
				if (_collection != null)
					return _collection.Workbook;

				Worksheet worksheet = this.Scope as Worksheet;
				return worksheet != null ? worksheet.Workbook : this.Scope as Workbook;
			}
		}

		/// <summary>True while the reference is set up, so its changes are not reported.</summary>
		internal bool IsInitializing
		{
			get { return _isInitializing; }
			set { _isInitializing = value; }
		}

		/// <summary>The formula of the name; null until one is set.</summary>
		public string Formula
		{
			get { return _formula != null ? _formula.ToString(CellReferenceMode.A1, CultureInfo.InvariantCulture) : null; }
		}

		internal override SingleTargetFormula FormulaInternal
		{
			get { return _formula; }
			set { this.SetFormulaInternal(value, true); }
		}

		/// <summary>Sets the formula the name stands for.</summary>
		public void SetFormula(string formula, CellReferenceMode cellReferenceMode)
		{
			Workbook workbook = this.Workbook;
			CultureInfo culture = workbook != null && workbook.IsLoading == false ? workbook.CultureResolved : CultureInfo.InvariantCulture;
			FormulaParseException exception;
			Formula parsed = FormulaParser.ParseFormula(formula, cellReferenceMode, FormulaType.NamedReferenceFormula,
				workbook != null ? workbook.CurrentFormat : WorkbookFormat.Excel2007, culture, null, 0, 0, out exception);
			if (exception != null)
				throw exception;

			_formula = (SingleTargetFormula)parsed;
			_formula.SetTargetReference(new NamedReferenceCalcReference(this), workbook, false);

			if (workbook != null)
				workbook.CalcEngine.DirtyAllFormulas();
		}

		/// <summary>The worksheet the formula's references without a sheet name read.</summary>
		private Worksheet FormulaWorksheet
		{
			get
			{
				Worksheet worksheet = this.Scope as Worksheet;
				if (worksheet != null)
					return worksheet;

				Workbook workbook = this.Workbook;
				return workbook != null && workbook.Worksheets.Count > 0 ? workbook.Worksheets[0] : null;
			}
		}

		/// <summary>The value of the formula.</summary>
		internal ExcelCalcValue CalculateValue()
		{
			Worksheet worksheet = this.FormulaWorksheet;
			if (_formula == null || worksheet == null)
				return new ExcelCalcValue(ExcelCalcErrorValue.NameError);

			return _formula.EvaluateHelper(this.Workbook, new TempCellCalcReference(true, worksheet, new WorksheetCellAddress(0, 0)), false);
		}

		/// <summary>The regions the formula refers to, in the order written.</summary>
		public WorksheetRegion[] ReferencedRegions
		{
			get
			{
				List<WorksheetRegion> regions = new List<WorksheetRegion>();
				if (_formula == null)
					return regions.ToArray();

				Worksheet formulaWorksheet = this.FormulaWorksheet;
				foreach (FormulaToken token in _formula.PostfixTokenList)
				{
					ReferenceToken reference = token as ReferenceToken;
					if (reference == null)
						continue;

					Worksheet worksheet = Excel.Formula.ResolveWorksheet(reference, formulaWorksheet);
					if (worksheet != null)
						regions.Add(worksheet.GetCachedRegion(reference.FirstRow, reference.FirstColumn, reference.LastRow, reference.LastColumn));
				}
				return regions.ToArray();
			}
		}

		/// <summary>The region where the formula is one reference; null otherwise.</summary>
		public WorksheetRegion ReferencedRegion
		{
			get
			{
				if (_formula == null || _formula.PostfixTokenList.Length != 1)
					return null;

				WorksheetRegion[] regions = this.ReferencedRegions;
				return regions.Length == 1 ? regions[0] : null;
			}
		}

		/// <summary>The cell where the formula is a reference to one cell; null otherwise.</summary>
		public WorksheetCell ReferencedCell
		{
			get
			{
				WorksheetRegion region = this.ReferencedRegion;
				if (region == null || region.IsSingleCell == false || region.Worksheet == null)
					return null;

				return region.Worksheet.Rows[region.FirstRow].Cells[region.FirstColumn];
			}
		}

		protected override void VerifyName(string name)
		{
			base.VerifyName(name);
			if (_collection != null && _isInitializing == false && _collection.Find(name, this.Scope) != null)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_NamedReferenceNameAlreadyExists", name), "value");
		}

		public override string ToString()
		{
			return this.Name;
		}
	}

	/// <summary>The named references of a workbook and its worksheets.</summary>
	public class NamedReferenceCollection : IEnumerable<NamedReference>
	{
		private readonly Workbook _workbook;
		private readonly List<NamedReference> _references = new List<NamedReference>();

		internal NamedReferenceCollection(Workbook workbook)
		{
			_workbook = workbook;
		}

		internal Workbook Workbook { get { return _workbook; } }

		/// <summary>The number of the references the user sees.</summary>
		public int Count { get { return _references.Count; } }

		/// <summary>Adds a reference read from a file, once its name and formula are known.</summary>
		internal void Add(NamedReference reference)
		{
			reference.IsInitializing = false;
			_references.Add(reference);
		}

		/// <summary>The references the user sees and those the workbook keeps hidden (such as filter areas).</summary>
		internal IEnumerable<NamedReference> AllReferences
		{
			get
			{
				foreach (NamedReference reference in _references)
					yield return reference;
				foreach (NamedReference reference in _workbook.HiddenNamedReferences)
					yield return reference;
			}
		}

		/// <summary>The reference of the name, ignoring case, visible in the scope; null where there is none.</summary>
		internal NamedReference Find(string name, object scope)
		{
			foreach (NamedReference reference in this.AllReferences)
			{
				if (reference.Scope == scope && StringUtilities.StringCompare(reference.Name, name, _workbook.CultureResolved, CompareOptions.IgnoreCase) == 0)
					return reference;
			}
			return null;
		}

		public IEnumerator<NamedReference> GetEnumerator()
		{
			return _references.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
