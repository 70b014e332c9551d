using System;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.Comparison;
using System.ComponentModel;


namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>
	/// The base for all both <see cref="ConditionFormat"/> and <see cref="ChartFormatCriterion"/>.
	/// </summary>
	public abstract class CriterionBase : ISupportFormulaShifts,
		IChangeInfoContext,
		IWorkbookProvider,
		ISheetProvider,
		INotifyPropertyChanged,
		IRaisePropChangeEvent
	{
		#region Member Variables

		/// <summary>
		/// Created lazily on first access, so criteria that are never touched carry no
		/// ConditionValue and serialize nothing.
		/// </summary>
		private ConditionValue _value;

		internal const string ValuePropertyName = "Value";
		internal const string FormulaPropertyName = "Formula";
		internal const string ValueTypePropertyName = "ValueType";

		#endregion // Member Variables

		#region Constructors

		internal CriterionBase() { }

		#endregion // Constructors

		#region Properties

		#region Public

		/// <summary>
		/// The user set numeric value for a <see cref="FormatConditionValueType">FormatConditionValueType</see>
		/// of Number, Percent or Percentile. Otherwise this will be zero.
		/// </summary>
		public double Value
		{
			// Reading the value creates the backing ConditionValue if needed, so the getter can
			// allocate. A fresh instance reports 0 and Number.
			get { this.CreateConditionValue(); return _value.Value; }
		}

		internal ConditionValue InternalConditionValue
		{
			get { this.CreateConditionValue(); return _value; }
		}

		/// <summary>
		/// The condition value type.
		/// </summary>
		public FormatConditionValueType ValueType
		{
			get { this.CreateConditionValue(); return _value.ValueType; }
		}

		/// <summary>
		/// The condition value.
		/// </summary>
		/// <remarks>
		/// <p class="body">If the <see cref="Formula"/> is null then the value is determined from the <see cref="Value"/> property.
		/// If the <see cref="Value"/> property is set and the <see cref="Formula"/> is also set then the <see cref="Value"/> is the 
		/// last computed value of the <see cref="Formula"/>.</p>
		/// </remarks>
		public Formula Formula
		{
			get { this.CreateConditionValue(); return _value.Formula; }
		}

		#endregion // Public

		#region Internal

		internal abstract ThresholdConditionBase Owner { get; }

		#endregion // Internal

		#endregion // Properties

		#region Methods

		#region Internal

		internal abstract void OnConditionValuePropertyChanged(ConditionValue sender, string propertyName);

		/// <summary>
		/// Only a value that was already created is cloned. If the source never created one, this
		/// instance keeps its current value.
		/// </summary>
		internal virtual void InitializeFrom(CriterionBase source, bool keepSourceFormatting)
		{
			if (source._value != null)
				_value = source._value.Clone(this.Owner, OnConditionValuePropertyChanged, ValidateValueType);
		}

		internal void IterateFormulas(Action<Worksheet, Formula> callback)
		{
			// Checking for null avoids forcing the lazy value into existence just to iterate.
			if (_value != null)
				if (_value.Formula != null)
					callback(this.Owner.Worksheet, _value.Formula);
		}

		#endregion // Internal

		#region Public

		#region SetFormula

		/// <summary>
		/// Applies the rule using the specified <paramref name="formula"/> to determine the <see cref="Value"/>.
		/// </summary>
		/// <param name="formula">The cell reference formula (string).</param>
		/// <param name="cellReferenceMode">
		/// The <see cref="CellReferenceMode"/> enum that will determine all references that will be created in the <see cref="Formula"/> this method
		/// creates. If null, the value is determined from the <see cref="Workbook.ReferenceMode"/> property of the owning
		/// <see cref="Worksheet"/>.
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
		/// <exception cref="Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.FormulaErrorsException">
		///		Thrown if the formula has calculation errors.
		/// </exception>
		public void SetFormula(string formula, CellReferenceMode? cellReferenceMode = null, FormatConditionValueType valueType = FormatConditionValueType.Formula)
		{
			this.CreateConditionValue();
			_value.SetFormula(formula, cellReferenceMode, valueType);
		}

		#endregion // SetFormula

		#region SetValue

		/// <summary>
		/// Sets the value to the specified <paramref name="value"/>.
		/// </summary>
		/// <param name="value">The rule
		/// <see cref="Value"/>.</param>
		/// <param name="valueType">The <see cref="FormatConditionValueType"/>.</param>
		/// <seealso cref="Value"/>
		/// <seealso cref="ValueType"/>
		/// <seealso cref="Formula"/>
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
			this.CreateConditionValue();
			this.InternalConditionValue.SetValue(value, valueType);
		}

		/// <summary>
		/// Sets the value to double.NaN fro LowestValue...
		/// </summary>
		/// <seealso cref="Value"/>
		/// <seealso cref="ValueType"/>
		/// <seealso cref="Formula"/>
		/// <exception cref="System.ArgumentException">
		///		Thrown if the specified <paramref name="valueType"/> is Number, Percentage, or Percentile.
		///		Those value types require a non double.Nan value.
		/// </exception>
		public void SetValue(FormatConditionValueType valueType)
		{
			this.CreateConditionValue();
			this.InternalConditionValue.SetValue(valueType);
		}

		#endregion // SetValue

		#endregion // Public

		#region Private

		private void CreateConditionValue()
		{
			// The callbacks bind this criterion's virtual handlers, so subclasses receive every
			// change and validation call from the value.
			if (_value == null)
				_value = new ConditionValue(this.Owner, OnConditionValuePropertyChanged, ValidateValueType);
		}

		#endregion // Private

		#endregion // Methods

		#region Interface Implementations

		#region ISupportFormulaShifts

		void ISupportFormulaShifts.ShiftFormulas(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			this.ShiftFormulasImpl(callback, shiftOperation, operationOverride);
		}

		internal virtual void ShiftFormulasImpl(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			if (_value != null)
				((ISupportFormulaShifts)_value).ShiftFormulas(callback, shiftOperation, operationOverride);
		}

		string ISupportFormulaShifts.UndoFormulaShift(object context, string originalFormula)
		{
			return this.UndoFormulaShiftImpl(context, originalFormula);
		}

		/// <summary>
		/// The base returns null; here the undo goes to the ConditionValue through its own
		/// ISupportFormulaShifts implementation.
		/// </summary>
		internal virtual string UndoFormulaShiftImpl(object context, string originalFormula)
		{
			return null;
		}

		#endregion // ISupportFormulaShifts

		#region IChangeInfoContext

		object IChangeInfoContext.Source { get { return this; } }

		#endregion // IChangeInfoContext

		#region INotifyPropertyChanged

		/// <summary>
		/// The event indicating there has been a change to the data.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion // INotifyPropertyChanged

		#region IRaisePropChangeEvent

		void IRaisePropChangeEvent.RaisePropertyChanged(string property) { this.RaisePropertyChangedNotification(property); }

		internal void RaisePropertyChangedNotification(string propname)
		{
			// _value may be null here when it has not been created yet, and overriders receive it
			// as is.
			this.OnConditionValuePropertyChanged(_value, propname);

			if (null != PropertyChanged)
				PropertyChanged(this, new PropertyChangedEventArgs(propname));
		}

		#endregion // IRaisePropChangeEvent

		#region IWorkbookProvider

		Workbook IWorkbookProvider.Workbook { get { return this.Owner.Workbook; } }

		#endregion // IWorkbookProvider

		#region ISheetProvider

		Sheet ISheetProvider.Sheet { get { return this.Owner.Worksheet; } }
		#endregion ISheetProvider

		#endregion // Interface Implementations

		#region Internal Methods

		#region ClearCache

		internal void ClearCache()
		{
			if (_value != null)
				_value.ClearCache();
		}

		#endregion ClearCache

		#region ValidateValueType

		internal abstract void ValidateValueType(ConditionValue sender, double value, FormatConditionValueType valueType);

		#endregion ValidateValueType

		#region ShouldSerialize

		internal bool ShouldSerializeValue()
		{
			// Returns false when the value was never created, and true otherwise, because
			// ShouldSerializeValueType always holds.
			return _value != null && _value.ShouldSerialize();
		}

		internal virtual bool ShouldSerialize()
		{
			return _value != null && _value.ShouldSerialize();
		}

		#endregion // ShouldSerialize

		#endregion // Internal Methods
	}
}
