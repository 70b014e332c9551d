/*
 * Decides whether a cell gets this format by evaluating one parsed formula relative to that cell
 * and treating a true result as a match. The formula is parsed into _formula by the constructor or
 * by SetFormula, and only SetFormula goes through FormulaInternal. FormulaInternal anchors a
 * formula that has no target reference and records the change through the single _ChangeInfos
 * entry. FormulaID is also the context for formula shifting, so ShiftFormulasImpl and
 * UndoFormulaShiftImpl agree on which formula is meant. IterateFormulas and InitializeFrom
 * re-anchor the formula before it is handed out or after it is cloned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
#region FormulaConditionalFormat class

/// <summary>
/// Represents a conditional format which uses a formula to specify when the format should be applied.
/// </summary>
public sealed class FormulaConditionalFormat : ConditionalFormatBase
{
	#region Infrastructure

	internal const string FormulaPropertyName = "Formula";

	/// <summary>
	/// FormulaID is both the slot of the formula entry in _ChangeInfos and the int context
	/// UndoFormulaShiftImpl looks for; NextID (1) sizes the table.
	/// </summary>
	private const int FormulaID = 0;
	private const int NextID = FormulaID + 1;

	/// <summary>
	/// Built once per type when static fields initialize; the FormulaInternal setter records every
	/// formula change through its entry.
	/// </summary>
	private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

	#region CreateChangeInfo methods

	/// <summary>
	/// Each entry made here is tagged as a ConditionalFormat change and, unless overridden, is
	/// undoable and needs FormatCells permission.
	/// </summary>
	private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<FormulaConditionalFormat, TValue> getter,
		Action<FormulaConditionalFormat, TValue> setter, Action<FormulaConditionalFormat, TValue> setterCore = null,
		bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
	{
		return new ChangeInfo<FormulaConditionalFormat, TValue>(name, ExcelChangeAction.ConditionalFormat,
			getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
	}
	#endregion //CreateChangeInfo methods

	#region CreateChangeInfos

	private static ChangeInfo[] CreateChangeInfos()
	{
		ChangeInfo[] changeInfos = new ChangeInfo[NextID];
		// The setter delegate assigns through FormulaInternal, so a value applied by the
		// ChangeInfo is anchored and recorded the same way as a direct assignment.
		ChangeInfo.PopulateArray(changeInfos, FormulaID,
		   CreateChangeInfo<SingleTargetFormula>("FormulaInternal",
				delegate(FormulaConditionalFormat d) { return d.FormulaInternal; },
				delegate(FormulaConditionalFormat d, SingleTargetFormula v) { d.FormulaInternal = v; },
				null));

		return changeInfos;
	}

	#endregion //CreateChangeInfos

	#endregion //Infrastructure

	#region Member Variables
	private SingleTargetFormula _formula;

	#endregion //Member Variables

	#region Constructor

	/// <summary>
	/// Used only by CreateInstance; the instance has no formula until InitializeFrom copies one in.
	/// </summary>
	private FormulaConditionalFormat()
	{
	}

	internal FormulaConditionalFormat(IList<WorksheetRegion> regions, string formula = null, CellReferenceMode? cellReferenceMode = null)
		: base(regions, FormatConditionType.Expression)
	{
		// Written straight to the field, so building the format records no change.
		this._formula = this.ParseSingleTargetFormula(formula, cellReferenceMode);
	}

	#endregion //Constructor

	#region Base class overrides

	#region CreateInstance

	internal override ConditionBase CreateInstance()
	{
		return new FormulaConditionalFormat();
	}

	#endregion //CreateInstance

	#region InitializeFrom

	internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
	{
		base.InitializeFrom(source, keepSourceFormatting);

		// The source is expected to be the same type; the assert only fires in debug builds.
		FormulaConditionalFormat sourceFormat = source as FormulaConditionalFormat;
		Debug.Assert(sourceFormat != null);

		// The formula is cloned so the copy never shares a formula object with its source, then
		// anchored to this format; a source with no formula leaves this one's formula as it was.
		if (sourceFormat._formula != null)
			this._formula = this.InitializeTargetReference(sourceFormat._formula.Clone() as SingleTargetFormula);
	}

	#endregion //InitializeFrom

	#region CanMatchOnBlanks

	internal override bool CanMatchOnBlanks
	{
		get
		{
			// MeetsCriteria never reads the cell value, so any formula at all can decide a match
			// for a blank cell.
			return null != this._formula;
		}
	}

	#endregion //CanMatchOnBlanks

	#region HasCrossSheetReference
	internal override bool HasCrossSheetReference
	{
		get { return ConditionBase.HasCrossSheetReferenceHelper(this.Formula, this.Worksheet); }
	}

	#endregion //HasCrossSheetReference

	#region IterateFormulas

	internal override void IterateFormulas(Action<Worksheet, Formula> callback)
	{
		if (this._formula != null)
		{
			// Needs at least one region: the formula is anchored at the top-left cell of the first
			// region before the callback sees it, so a region starting at row 4, column 2 gives
			// the address (4, 2).
			WorksheetRegion firstRegion = this.Regions[0];
			TempCellCalcReference targetRef = new TempCellCalcReference(true, this.Worksheet,
								new WorksheetCellAddress(firstRegion.FirstRow, (short)firstRegion.FirstColumn));

			this._formula.SetTargetReference(targetRef, this.Workbook, false);

			callback(this.Worksheet, this._formula);
		}
	}

	#endregion //IterateFormulas

	#region MeetsCriteria
	internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
	{
		if (this._formula == null)
			return ConditionMatchResult.NoMatch;

		// Evaluated relative to cellRef, which is why RequiresCellReference returns true; a result
		// that is not true under the workbook's resolved culture is NoMatch.
		ExcelCalcValue formulaValue = this._formula.EvaluateHelper(this.Workbook, cellRef, false);

		if (!formulaValue.IsTrue(this.Workbook.CultureResolved))
			return ConditionMatchResult.NoMatch;

		return ConditionMatchResult.Match;
	}
	#endregion //MeetsCriteria

	#region NotificationType
	internal override FormatConditionNotificationType NotificationType
	{
		get
		{
			// Reported as depending on changes to any cell, not only the formatted ones, because a
			// formula can refer to any cell.
			return FormatConditionNotificationType.WhenAnyCellChanges;
		}
	}
	#endregion //NotificationType

	#region OnFormulaTargetReferenceChanged
	internal override void OnFormulaTargetReferenceChanged()
	{
		// Re-anchors the current formula after the target reference changes.
		InitializeTargetReference(this.FormulaInternal);
	}
	#endregion //OnFormulaTargetReferenceChanged

	#region RequiresCellReference
	internal override bool RequiresCellReference
	{
		get
		{
			return true;
		}
	}
	#endregion //RequiresCellReference

	#region ShiftFormulasImpl
	internal override void ShiftFormulasImpl(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
	{
		// FormulaID tells the helper which formula this is, and the helper can replace _formula
		// through the ref; the base class shifts its own formulas afterwards.
		if (this._formula != null)
			this.ShiftFormulaHelper(callback, FormulaID, ref this._formula, shiftOperation, operationOverride);

		base.ShiftFormulasImpl(callback, shiftOperation, operationOverride);
	}
	#endregion //ShiftFormulasImpl

	#region TestsNumbers
	internal override bool TestsNumbers
	{
		get
		{
			return false;
		}
	}
	#endregion //TestsNumbers

	#region UndoFormulaShiftImpl
	internal override string UndoFormulaShiftImpl(object context, string originalFormula)
	{
		// Only the int context equal to FormulaID is handled; any other context returns null.
		if (context is int)
		{
			int indexOfFormula = (int)context;

			if (indexOfFormula == FormulaID)
				return this.UndoFormulaShiftHelper(originalFormula, ref this._formula);
		}

		return null;
	}
	#endregion //UndoFormulaShiftImpl

	#endregion //Base class overrides

	#region Public properties

	#region Formula

	/// <summary>
	/// Gets the <see cref="Formula"/> that is evaluated to determine if the format should be applied.
	/// </summary>
	/// <value>The <see cref="Formula"/> that is evaluated to determine if the format should be applied.</value>
	/// <remarks>
	/// <p class="note"><b>Note: </b>The format will be applied where the formula evalutes to true.</p>
	/// <seealso cref="ConditionalFormatBase.Values"/>
	/// <seealso cref="ConditionalFormatBase.Criteria"/>
	/// <seealso cref="ConditionalFormatBase.Compile(Worksheet)"/>
	/// <seealso cref="ConditionalFormatCollection.AutoApply(bool)"/>
	/// </remarks>
	public Formula Formula
	{
		get
		{
			return this._formula;
		}
	}
	#endregion //Formula

	#endregion //Public properties

	#region Public methods

	#region SetFormula
	/// <summary>
	/// Sets the <see cref="Formula"/> based on the specified formula string.
	/// </summary>
	/// <param name="formula">The formula string. May be null or empty if the formula should be cleared.</param>
	/// <param name="cellReferenceMode">Specifies how cell references within the specified formula string are interpretted.</param>
	public void SetFormula(string formula, CellReferenceMode? cellReferenceMode = null)
	{
		// Unlike the constructor, this goes through FormulaInternal, so the change is recorded as
		// undoable.
		this.FormulaInternal = this.ParseSingleTargetFormula(formula, cellReferenceMode);
	}
	#endregion //SetFormula

	#endregion //Public methods

	#region Internal Methods and Properties

	internal SingleTargetFormula FormulaInternal
	{
		get { return this._formula; }
		set
		{
			// Assigning the formula already held does nothing.
			if (value != this._formula)
			{
				// A formula that already carries a target reference keeps it; one without is
				// anchored before it is stored.
				if (value != null && null == value.TargetReference)
					this.InitializeTargetReference(value);

				FormulaConditionalFormat._ChangeInfos[FormulaConditionalFormat.FormulaID].UpdateField(this, ref this._formula, value);
			}
		}
	}

	internal static string PrependEqualsSign(string formula)
	{
		// For example "A1>0" becomes "=A1>0"; a null formula gives "=" because string.Format
		// writes a null argument as empty.
		return string.Format("={0}", formula);
	}

	internal static string RemoveEqualsSign(string formula)
	{
		// Null and empty strings come back unchanged, as does a formula without a leading '='.
		if (string.IsNullOrEmpty(formula))
			return formula;

		if (formula[0] != '=')
			return formula;

		// Only one leading '=' is removed: "=A1>0" becomes "A1>0" and "==A1" becomes "=A1".
		return formula.Substring(1);
	}
	#endregion //Internal Methods and Properties
}
#endregion //FormulaConditionalFormat class
}
