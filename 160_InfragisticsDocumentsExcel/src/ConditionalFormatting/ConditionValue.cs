using System;
using System.Text;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.Comparison;
using Infragistics.Documents.Excel.Serialization.OOXML;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents;
using System.ComponentModel;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>
	/// The value for a conditional formatting criterion.
	/// </summary>
	/// <seealso cref="ThresholdConditionBase.LowerBound"/>
	/// <seealso cref="ThresholdConditionBase.UpperBound"/>
	/// <seealso cref="ThresholdCondition.Value"/>
	public sealed class ConditionValue : ISupportFormulaShifts,
		IChangeInfoContext,
		IWorkbookProvider,
		ISheetProvider,
		INotifyPropertyChanged,
		IRaisePropChangeEvent
	{
		#region Member Variables

		private Action<ConditionValue, string> _propChangeCallback;
		private Action<ConditionValue, double, FormatConditionValueType> _valueTypeValidationCallback;
		private ThresholdConditionBase _owner;

		/// <summary>
		/// Null unless a formula was set; when present, the value type recorded alongside it is
		/// whatever the caller passed, Formula by default.
		/// </summary>
		private SingleTargetFormula _formula;
		/// <summary>
		/// NaN means no cached result, so every property change and ClearCache resets it to NaN to
		/// force recomputation.
		/// </summary>
		private double _computedValue = double.NaN;
		/// <summary>
		/// Default is the number 0, which is also the one value ShouldSerializeValue treats as not
		/// worth writing.
		/// </summary>
		private ConditionValueInfo _valueInfo = new ConditionValueInfo(0, FormatConditionValueType.Number);

		internal const string FormulaPropertyName = "Formula";
		internal const string ValuePropertyName = "Value";
		internal const string ValueTypePropertyName = "ValueType";

		#endregion // Member Variables

		#region Constructors

		internal ConditionValue(ThresholdConditionBase owner, Action<ConditionValue, string> propChangeCallback, Action<ConditionValue, double, FormatConditionValueType> valueTypeValidationCallback)
		{
			_propChangeCallback = propChangeCallback;
			_valueTypeValidationCallback = valueTypeValidationCallback;
			_owner = owner;
		}

		#endregion // Constructors

		#region Properties

		#region Internal

		internal double ComputedValue { get { return _computedValue; } set { _computedValue = value; } }

		#endregion // Internal

		#region Public

		/// <summary>
		/// The cell reference formula.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// If the <see cref="Formula"/> is null then the value is determined from the <see cref="Value"/> property.
		/// If the <see cref="Value"/> property is set and the <see cref="Formula"/> is also set then the <see cref="Value"/> is the 
		/// last computed value of the <see cref="Formula"/>.
		/// </p>
		/// <p class="note"><b>Note: </b>setting this value will clear any cached value store in <see cref="Value"/>.</p>
		/// </remarks>
		/// <seealso cref="IChartFormatCriterion.ConditionValue"/>
		/// <seealso cref="ThresholdCondition.LowerBound"/>
		/// <seealso cref="ThresholdCondition.UpperBound"/>
		/// <seealso cref="ConditionValue.Value"/>
		/// <seealso cref="ConditionValue.ValueType"/>
		public Formula Formula
		{
			get { return _formula; }
		}

		/// <summary>
		/// The value specified by the <see cref="ValueType"/> property.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// If the <see cref="ValueType"/> is <see cref="FormatConditionValueType.LowestValue">LowestValue</see>, 
		/// <see cref="FormatConditionValueType.HighestValue">HighestValue</see>, 
		/// <see cref="FormatConditionValueType.AutomaticMinimum">AutomaticMinimum</see> or
		/// <see cref="FormatConditionValueType.AutomaticMaximum">AutomaticMaximum</see> then
		/// this value is undefined (double.NaN).
		/// </p>
		/// <p class="note"><b>Note: </b>also see the <seealso cref="Formula"/> property.</p>
		/// </remarks>
		/// <seealso cref="ConditionValue.Formula"/>
		/// <seealso cref="ConditionValue.ValueType"/>
		/// <seealso cref="ConditionValue.ComputedValue"/>
		/// <seealso cref="ThresholdConditionBase.LowerBound"/>
		/// <seealso cref="ThresholdConditionBase.UpperBound"/>
		public double Value
		{
			get { return _valueInfo._value; }
		}

		internal ConditionValueInfo ValueInternal
		{
			get { return _valueInfo; }
			set
			{
				// Skipping equal values keeps no-op assignments out of the undo history. Equality
				// uses ==, so a NaN value never equals itself and a NaN-to-NaN assignment is still
				// recorded.
				if (value != _valueInfo)
					_ChangeInfos[ValueInfoID].UpdateField<ConditionValue, ConditionValueInfo>(this, ref _valueInfo, value, false);
			}
		}

		/// <summary>
		/// The type of condition value.
		/// </summary>
		/// <seealso cref="ConditionValue.Formula"/>
		/// <seealso cref="ConditionValue.Value"/>
		public FormatConditionValueType ValueType
		{
			get { return _valueInfo._valueType; }
		}

		#endregion // Public

		#endregion // Properties

		#region Methods

		#region Private

		#region ClearCache

		internal void ClearCache()
		{
			_computedValue = double.NaN;
		}

		#endregion ClearCache

		#region Clone

		/// <summary>
		/// The formula is deep-cloned so that shifting or undoing on the copy cannot alter the
		/// source. The value info is a readonly struct and is copied as is. The cached computed
		/// value is not carried over and starts as NaN.
		/// </summary>
		internal ConditionValue Clone(ThresholdConditionBase owner, Action<ConditionValue, string> propChangeCallback, Action<ConditionValue, double, FormatConditionValueType> valueTypeValidationCallback)
		{
			ConditionValue cloned = new ConditionValue(owner, propChangeCallback, valueTypeValidationCallback);

			if (_formula != null)
				cloned._formula = _formula.Clone() as SingleTargetFormula;

			cloned._valueInfo = _valueInfo;

			return cloned;
		}

		#endregion // Clone

		#region CreateChangeInfo

		private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<ConditionValue, TValue> getter, Action<ConditionValue, TValue> setter, Action<ConditionValue, TValue> setterCore = null, bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<ConditionValue, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
		}

		#endregion // CreateChangeInfo

		#region CreateChangeInfos

		private static ChangeInfo[] CreateChangeInfos()
		{
			// The array size must stay equal to NextID; each ID constant indexes one slot.
			ChangeInfo[] infos = new ChangeInfo[1];

			ChangeInfo.PopulateArray(infos, ValueInfoID, CreateChangeInfo<ConditionValueInfo>("ValueInternal",
				d => d.ValueInternal,
				(d, v) => d.ValueInternal = v));

			return infos;
		}

		#endregion // CreateChangeInfos

		#region InitializeValueType

		/// <summary>
		/// Used for the non-numeric value types, which must hold NaN.
		/// </summary>
		internal void InitializeValue(FormatConditionValueType valueType) 
		{
			InitializeValue(double.NaN, valueType);
		}

		/// <summary>
		/// Sets <see cref="_valueInfo"/>
		/// </summary>
		/// <param name="value"></param>
		/// <param name="valueType"></param>
		internal void InitializeValue(double value, FormatConditionValueType valueType)
		{
			// Initialization writes the field directly, so no change record or undo entry is
			// created, and the owner's validation callback is skipped.
			SetValueHelper(value, valueType, true);
		}

		#endregion // InitializeValueType

		#region OnPropertyChanged

		private void OnPropertyChanged(string propertyName)
		{
			// Every property change invalidates the cached computed value before the owner is
			// told, so the owner never reads a stale result during the callback.
			_computedValue = double.NaN;
			if (_propChangeCallback != null)
				_propChangeCallback(this, propertyName);
		}

		#endregion // OnPropertyChanged

		#region RaisePropertyChangedNotification

		internal void RaisePropertyChangedNotification(string propname)
		{
			OnPropertyChanged(propname);

			if (null != PropertyChanged)
				PropertyChanged(this, new PropertyChangedEventArgs(propname));
		}

		#endregion // RaisePropertyChangedNotification

		#region ShouldSerialize

		internal bool ShouldSerializeValue()
		{
			// NaN != 0 is true, so NaN-valued types (lowest, highest, automatic, formula) always
			// report a value to serialize.
			return this._valueInfo._value != 0;
		}

		internal bool ShouldSerializeFormula()
		{
			return _formula != null;
		}

		internal bool ShouldSerializeValueType()
		{
			// The value type is always written, which makes ShouldSerialize true for every
			// instance.
			return true;
		}

		internal bool ShouldSerialize()
		{
			return ShouldSerializeFormula() || ShouldSerializeValue() || ShouldSerializeValueType();
		}

		#endregion // ShouldSerialize

		#endregion // Private

		#region Public

		#region SetFormula

		/// <summary>
		/// Uses the specified <paramref name="formula"/> to determine the <see cref="Value"/>.
		/// </summary>
		/// <param name="formula">The cell reference formula (string).</param>
		/// <param name="cellReferenceMode">
		/// The <see cref="CellReferenceMode"/> enum that will determine all references that will be created in the <see cref="Formula"/> this method
		/// creates. If null, the value is determined from the <see cref="Workbook.ReferenceMode"/> property of the owning <see cref="NumberFormatCondition.Workbook"/>.
		/// </param>
		/// <param name="valueType">The type of condition value.</param>
		/// <remarks>
		/// <p class="body">
		/// Note: the specified <paramref name="formula"/> cannot iterate all cells in parent range -- the test cell should
		/// be the top left cell in the range.
		/// </p>
		/// <p class="body">
		/// Note: <see cref="Formula"/> will be null if this method
		/// throws an exception (<see cref="FormulaErrorsException"/>).
		/// </p>
		/// </remarks>
		/// <seealso cref="ConditionValue.Formula"/>
		public void SetFormula(string formula, CellReferenceMode? cellReferenceMode = null, FormatConditionValueType valueType = FormatConditionValueType.Formula)
		{
			Workbook workbook = _owner.Workbook;
			// Parsing happens before validation, so a parse failure leaves the previous formula
			// and value info untouched and raises no notification.
			_formula = ConditionBase.ParseSingleTargetFormula(formula, workbook, cellReferenceMode, FormulaType.NonArrayFormula, 0, 0, null);

			// The formula is already assigned when validation runs; if the callback throws, the
			// new formula stays but the value type and notification are not updated.
			if (_valueTypeValidationCallback != null)
				_valueTypeValidationCallback(this, double.NaN, valueType);

			// The value is reset to NaN because a formula-driven value is only known after
			// evaluation.
			this.ValueInternal = new ConditionValueInfo(double.NaN, valueType);

			this.OnPropertyChanged(FormulaPropertyName);
		}

		/// <summary>
		/// Unlike SetFormula, this skips validation and the property-change notification; the value
		/// info still goes through change tracking.
		/// </summary>
		internal void SetFormulaInternal(SingleTargetFormula value, FormatConditionValueType valueType = FormatConditionValueType.Formula)
		{
			_formula = value;
			ValueInternal = new ConditionValueInfo(double.NaN, valueType);
		}

		#endregion // SetFormula

		#region SetValue

		/// <summary>
		/// Sets the <see cref="Value"/> to the specified <paramref name="value"/>.
		/// </summary>
		/// <param name="value">The rule
		/// <see cref="ConditionValue.Value"/>.</param>
		/// <param name="valueType">The <see cref="FormatConditionValueType"/>.</param>
		/// <seealso cref="ConditionValue.Value"/>
		/// <seealso cref="ConditionValue.ValueType"/>
		/// <seealso cref="ConditionValue.Formula"/>
		/// <exception cref="System.ArgumentException">
		///		Thrown if the <paramref name="valueType"/> is LowestValue, HighestValue, AutomaticMinimum or AutomaticMaximum and
		///		the specified <paramref name="value"/> is not double.NaN or if <paramref name="valueType"/> = Formula.
		/// </exception>
		/// <exception cref="System.ArgumentOutOfRangeException">
		///		Thrown if the <paramref name="valueType"/> is Percentage or Percentile and the specified <paramref name="value"/> is outside
		///		the valid bounds (0-100).
		/// </exception>
		public void SetValue(double value, FormatConditionValueType valueType)
		{
			SetValueHelper(value, valueType);
		}

		/// <summary>
		/// Sets the value to double.NaN fro LowestValue...
		/// </summary>
		/// <seealso cref="ConditionValue.Value"/>
		/// <seealso cref="ConditionValue.ValueType"/>
		/// <seealso cref="ConditionValue.Formula"/>
		/// <exception cref="System.ArgumentException">
		///		Thrown if the specified <paramref name="valueType"/> is Number, Percentage, or Percentile.
		///		Those value types require a non double.Nan value.
		/// </exception>
		public void SetValue(FormatConditionValueType valueType)
		{
			SetValueHelper(double.NaN, valueType);
		}

		/// <summary>
		/// Sets both the <see cref="Value"/> and <see cref="ValueType"/>
		/// </summary>
		/// <param name="value">The <see cref="Value"/>.</param>
		/// <param name="valueType">The <see cref="valueType"/>.</param>
		/// <param name="calledFromInitialize">Normally the value type validation method is called, however when
		/// initializing from a source that was created before this change this validation was occuring. So
		/// by allowing a flag of validation we can by pass during initialize and just assign directly.</param>
		private void SetValueHelper(double value, FormatConditionValueType valueType, bool calledFromInitialize = false)
		{
			// Owner-specific validation runs before the generic checks, so its exceptions take
			// precedence.
			if (!calledFromInitialize && _valueTypeValidationCallback != null)
				_valueTypeValidationCallback(this, value, valueType);

			switch (valueType)
			{
				case FormatConditionValueType.Number:
				case FormatConditionValueType.Percentage:
				case FormatConditionValueType.Percentile:
					// Infinity is rejected as well as NaN, so only finite numbers are stored for
					// these types.
					if (double.IsNaN(value) || double.IsInfinity(value))
						throw new ArgumentException(Utilities.GetString("LE_SetValue_Numeric", valueType));
					if (valueType == FormatConditionValueType.Percentage || valueType == FormatConditionValueType.Percentile)
					{
						// The range check covers only percentage and percentile; Number accepts
						// any finite value.
						if (!ConditionBase.IsPercentageOrPercentileValueInRange(value))
						{
							string locStrNo = valueType == FormatConditionValueType.Percentage ? "LE_PercentageValueOutOfRange" : "LE_PercentileValueOutOfRange";
							throw new ArgumentOutOfRangeException(Utilities.GetString(locStrNo, value));
						}
					}

					// When called from initialization, the field is written directly so loading
					// does not create undoable changes.
					if (calledFromInitialize)
						_valueInfo = new ConditionValueInfo(value, valueType);
					else
						this.ValueInternal = new ConditionValueInfo(value, valueType);
					break;

				case FormatConditionValueType.LowestValue:
				case FormatConditionValueType.HighestValue:
				case FormatConditionValueType.AutomaticMinimum:
				case FormatConditionValueType.AutomaticMaximum:
					if (!double.IsNaN(value))
						throw new ArgumentException(Utilities.GetString("LE_SetValue_NonNumeric", valueType));

					if (calledFromInitialize)
						_valueInfo = new ConditionValueInfo(double.NaN, valueType);
					else
						this.ValueInternal = new ConditionValueInfo(double.NaN, valueType);
					break;

				// A Formula value type cannot be set through SetValue; SetFormula must be used,
				// because a value alone carries no formula text.
				case FormatConditionValueType.Formula:
					throw new ArgumentException(Utilities.GetString("LE_SetValue_Formula", valueType));
			}
		}

		#endregion // SetValue

		#region ToString

		/// <summary>
		/// Gets a string representation of this object.
		/// </summary>
		/// <returns>String representation of this object.</returns>
		public override string ToString()
		{
			switch (_valueInfo._valueType)
			{
				case FormatConditionValueType.Formula:
					return this.Formula != null ? this.Formula.ToString() : FormatConditionValueType.Formula.ToString();

				case FormatConditionValueType.Number:
				case FormatConditionValueType.Percentage:
				case FormatConditionValueType.Percentile:
					return string.Format("{0} ({1})", this._valueInfo._valueType, this.Value);
			}

			return this._valueInfo._valueType.ToString();
		}

		#endregion // ToString

		#region TryParseNumericValue

		internal static bool TryParseNumericValue(string value, out int? intValue, out double? doubleValue)
		{
			intValue = null;
			doubleValue = null;

			// Try to parse an integer first
			int intVal;
			// An integral string fills only intValue and leaves doubleValue null. For example, "5"
			// yields intValue 5, while "5.5" falls through to the double parse.
			if (ConditionValue.TryParseInt(value, out intVal))
			{
				intValue = intVal;
				return true;
			}

			// Try to parse a double
			double doubleVal;
			if (ConditionValue.TryParseDouble(value, out doubleVal))
			{
				doubleValue = doubleVal;
				return true;
			}

			return false;
		}

		private static bool TryParseInt(string value, out int intValue)
		{
			intValue = 0;
			return int.TryParse(value, out intValue);
		}

		private static bool TryParseDouble(string value, out double doubleValue)
		{
			doubleValue = 0;

			// Returns false before parsing when the input is null.
			if (value == null)
				return false;

			// Uses the current thread culture, so decimal separators are read by locale.
			return double.TryParse(value, out doubleValue);
		}

		#endregion //TryParseNumericValue

		#endregion // Public

		#region Interface Implementations

		#region ISupportFormulaShifts

		void ISupportFormulaShifts.ShiftFormulas(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			if (_formula != null)
			{
				// The target reference is detached during the shift and restored afterwards, so
				// the shift runs without a target and the formula ends with its original target
				// again.
				RefBase target = _formula.TargetReference;
				if (target != null)
					_formula.SetTargetReference(null, _owner.Workbook, false);

				// The formula text before the shift is captured first, so the callback can later
				// hand it back to UndoFormulaShift.
				string originalFormula = _formula.ToString(CellReferenceMode.A1, _owner.Workbook.CultureResolved);

				if (_formula.OnCellsShifted(_owner.Worksheet, shiftOperation, ReferenceShiftType.MaintainReference))
					callback(this, null, originalFormula);

				if (target != null)
					_formula.SetTargetReference(target, _owner.Workbook, false);
			}
		}

		/// <summary>
		/// Swaps the formulas: the current text is returned so the undo can itself be undone, and
		/// the saved text is reparsed in A1 mode, matching how it was captured.
		/// </summary>
		string ISupportFormulaShifts.UndoFormulaShift(object context, string originalFormula)
		{
			Workbook workbook = ((IWorkbookProvider)this).Workbook;
			string newFormula = _formula != null ? _formula.ToString(CellReferenceMode.A1, workbook.CultureResolved) : null;
			_formula = ConditionBase.ParseSingleTargetFormula(originalFormula, workbook, CellReferenceMode.A1, FormulaType.NonArrayFormula, 0, 0, null);
			return newFormula;
		}

		#endregion // ISupportFormulaShifts

		#region IChangeInfoContext

		object IChangeInfoContext.Source { get { return this; } }

		#endregion // IChangeInfoContext

		#region IWorkbookProvider

		Workbook IWorkbookProvider.Workbook { get { return _owner.Workbook; } }

		#endregion // IWorkbookProvider

		#region ISheetProvider

		Sheet ISheetProvider.Sheet { get { return _owner.Worksheet; } }

		#endregion // ISheetProvider

		#region INotifyPropertyChanged

		/// <summary>
		/// The event indicating there has been a change to the data.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion // INotifyPropertyChanged

		#region IRaisePropChangeEvent

		void IRaisePropChangeEvent.RaisePropertyChanged(string property)
		{
			RaisePropertyChangedNotification(property);
		}

		#endregion IRaisePropChangeEvent

		#endregion // Interface Implementations

		#endregion // Methods

		#region Static Variables

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();
		private const int ValueInfoID = 0;
		private const int NextID = 1;

		#endregion // Static Variables
	}

	/// <summary>
	/// Encapsulates the <see cref="ConditionValue.Value"/> and <see cref="ConditionValue.ValueType"/>
	/// </summary>
	internal struct ConditionValueInfo : IEquatable<ConditionValueInfo>
	{
		internal readonly double _value;
		internal readonly FormatConditionValueType _valueType;

		internal ConditionValueInfo(double value, FormatConditionValueType valueType)
		{
			_value = value;
			_valueType = valueType;
		}

		/// <summary>
		/// Compares with ==, so two infos holding NaN are never equal even when their types match.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is ConditionValueInfo && (((ConditionValueInfo)obj)._value == _value && ((ConditionValueInfo)obj)._valueType == _valueType);
		}

		public override int GetHashCode()
		{
			// XOR of the two hashes; this keeps hash codes consistent with Equals for every
			// non-NaN value.
			return _value.GetHashCode() ^ _valueType.GetHashCode();
		}

		public override string	ToString() { return string.Format("Value: {0}, ValueType: {1}", _value, _valueType); }

		public static bool operator ==(ConditionValueInfo d1, ConditionValueInfo d2)
		{
			return d1.Equals(d2);
		}

		public static bool operator !=(ConditionValueInfo d1, ConditionValueInfo d2)
		{
			return !(d1 == d2);
		}

		#region IEquatable<ConditionValueInfo> Members

		bool IEquatable<ConditionValueInfo>.Equals(ConditionValueInfo other)
		{
			return this._value == other._value && this._valueType == other._valueType;
		}

		#endregion
	}
}
