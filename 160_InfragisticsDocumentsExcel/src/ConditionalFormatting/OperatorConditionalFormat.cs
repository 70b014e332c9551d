/*
 * Compares each cell's value with one or two operand formulas using a FormatConditionOperator. The
 * SetOperand overloads turn numbers, dates and strings into formula text and parse it. The parsed
 * formula is stored through Operand1Internal or Operand2Internal, which bind it to this format and
 * record the change through ChangeInfo. On its first call after a reset, MeetsCriteria resolves
 * the calc-engine comparison functions and evaluates the operands, then reuses them until
 * DirtyCachedValues clears them. Between and NotBetween use two comparisons against the two
 * operands.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.CalcEngine;
using System.Diagnostics;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml.Binary;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
    /// <summary>
    /// Controls the highlighting of cells using one of the Excel 97 'Cell Value Is' formatting conditions.
    /// </summary>
    public sealed class OperatorConditionalFormat : ConditionalFormatBase
    {
        #region Member variables
        FormatConditionOperator _operator;
        private SingleTargetFormula _operandFormula1;
        private SingleTargetFormula _operandFormula2;
		/// <summary>
		/// Comparison functions resolved from _operator on the first MeetsCriteria call. The second
		/// is set only for Between and NotBetween.
		/// </summary>
		private ExcelCalcFunction _operatorFunction1;
		private ExcelCalcFunction _operatorFunction2;
		/// <summary>
		/// Operand results are evaluated once, with the cell reference passed at that time, and
		/// reused for later calls until DirtyCachedValues clears them.
		/// </summary>
		private ExcelCalcValue _operandValue1;
		private ExcelCalcValue _operandValue2;

        /// <summary>
        /// One undo-aware property descriptor per ID below, with NextID giving the array size.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #region Property ChangeInfo IDs

        private const int OperatorID = 0;
        private const int Operand1ID = 1;
        private const int Operand2ID = 2;
        private const int NextID = 3;

        #endregion Property ChangeInfo IDs
        #endregion // Member variables

        #region Constructors

        private OperatorConditionalFormat()
        {

        } 

        /// <summary>
        /// Without an explicit operator the comparison is Equal. The operands stay null until set,
        /// and until then MeetsCriteria never matches.
        /// </summary>
        internal OperatorConditionalFormat(IList<WorksheetRegion> regions, FormatConditionOperator conditionOperator = FormatConditionOperator.Equal)
            : base( regions, FormatConditionType.CellValue )
        {
            _operator = conditionOperator;
        }

        #endregion // Constructors

        #region Properties

        #region Public Properties

        /// <summary>
        /// Gets or sets the operator to use to compare the cell contents to the Value1 (and optional Value2) properties.
        /// </summary>
        public FormatConditionOperator Operator
        {
            get { return _operator; }
            set
            {
                if (value != _operator)
                {
                    // Equal values skip UpdateField, so setting the same operator records no
                    // change.
                    _ChangeInfos[OperatorID].UpdateField<OperatorConditionalFormat, FormatConditionOperator>(this, ref _operator, value);
                }
            }
        }


        /// <summary>
        /// Gets the formula used to determine the first operand for the comparison if an <see cref="FormatConditionOperator"/>
        /// type is used.
        /// </summary>
        public Formula Operand1
        {
            get { return _operandFormula1; }
        }

        internal SingleTargetFormula Operand1Internal
        {
            get { return _operandFormula1; }
            set
            {
                if (value != _operandFormula1)
                {
                    // A formula with no target reference is bound to this format before being
                    // stored. Null is allowed and clears the operand.
                    if (value != null && value.TargetReference == null)
                        this.InitializeTargetReference(value);

                    _ChangeInfos[Operand1ID].UpdateField<OperatorConditionalFormat, SingleTargetFormula>(this, ref _operandFormula1, value);
                }
            }
        }

        /// <summary>
        /// Gets the formula used to determine the second operand for the comparison if an <see cref="FormatConditionOperator"/>
        /// type that uses 2 values is used.
        /// </summary>
        public Formula Operand2
        {
            get { return _operandFormula2; }
        }

        internal SingleTargetFormula Operand2Internal
        {
            get { return _operandFormula2; }
            set
            {
                if (value != _operandFormula2)
                {
                    if (value != null && value.TargetReference == null)
                        this.InitializeTargetReference(value);

                    _ChangeInfos[Operand2ID].UpdateField<OperatorConditionalFormat, SingleTargetFormula>(this, ref _operandFormula2, value);
                }
            }
        }

        #endregion // Public Properties

        #region Internal Properties

        #region HasCrossSheetReference

        /// <summary>
        /// True if either operand formula refers to a sheet other than this format's worksheet.
        /// </summary>
        internal override bool HasCrossSheetReference
        {
            get
            {
                Worksheet sheet = this.Worksheet;
                return ConditionBase.HasCrossSheetReferenceHelper(this.Operand1, sheet) || ConditionBase.HasCrossSheetReferenceHelper(this.Operand2, sheet);
            }
        }

        #endregion // HasCrossSheetReference

        #endregion // Internal Properties

        #endregion // Properties

        #region Overrides

        #region CanMatchOnBlanks

        /// <summary>
        /// True because a blank cell can still compare successfully, for example as equal to an
        /// empty or zero operand.
        /// </summary>
        internal override bool CanMatchOnBlanks
        {
            get
            {
                return true;
            }
        }

        #endregion // CanMatchOnBlanks

        #region CreateInstance

        internal override ConditionBase CreateInstance()
        {
            return new OperatorConditionalFormat();
        }

        #endregion // CreateInstance

        #region InitializeFrom

        /// <summary>
        /// Initialises the properties of the current instance from the specified source.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="keepSourceFormatting"></param>
        internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
        {
            // The source is cast to this type without a check. Operand formulas are cloned and
            // rebound to this format rather than shared. Cached functions and values are not
            // copied, so they are rebuilt on first use.
            base.InitializeFrom(source, keepSourceFormatting);

            OperatorConditionalFormat format = source as OperatorConditionalFormat;
            this._operator = format._operator;
            if ( format._operandFormula1 != null )
                _operandFormula1 = this.InitializeTargetReference( format._operandFormula1.Clone() as SingleTargetFormula );
            if ( format._operandFormula2 != null )
                _operandFormula2 = this.InitializeTargetReference( format._operandFormula2.Clone() as SingleTargetFormula );
            
        }

        #endregion // InitializeFrom

        #region IterateFormulas

        /// <summary>
        /// Only operands that are set are passed to the callback, the first before the second.
        /// </summary>
        internal override void IterateFormulas(Action<Worksheet, Formula> callback)
        {
            if ( _operandFormula1 != null )
                callback( this.Worksheet, _operandFormula1 );
            if ( _operandFormula2 != null )
                callback( this.Worksheet, _operandFormula2 );
        } 

        #endregion // IterateFormulas

        #region DirtyCachedValues
        /// <summary>
        /// Clearing the functions as well as the values makes the next MeetsCriteria re-read
        /// _operator and re-evaluate both operands.
        /// </summary>
        internal override void DirtyCachedValues()
        {
 	        base.DirtyCachedValues();
            this._operatorFunction1 = null;
            this._operatorFunction2 = null;
            this._operandValue1 = null;
            this._operandValue2 = null;
        } 
        #endregion // DirtyCachedValues

        #region MeetsCriteria

        /// <summary>
        /// Returns Match only when the comparisons yield booleans that satisfy the operator. A
        /// missing first operand, an unknown operator, an erroring operand or a non-boolean result
        /// all give NoMatch.
        /// </summary>
        internal override ConditionMatchResult MeetsCriteria(object cellValue,
            int rowIndex, int columnIndex, RefBase cellRef)
        {
            if (_operandFormula1 == null)
                return ConditionMatchResult.NoMatch;

			if ( _operatorFunction1 == null )
			{
                UltraCalcOperatorFunction operFunc;
                UltraCalcOperatorFunction? operFunc2 = null;

                // Between is tested as cell >= v1 and cell <= v2. NotBetween is tested as cell <
                // v1 or cell > v2.
                switch (_operator)
                {
                    case FormatConditionOperator.Between:
                        operFunc = UltraCalcOperatorFunction.GreaterThanOrEqual;
                        operFunc2 = UltraCalcOperatorFunction.LessThanOrEqual;
                        break;
                    case FormatConditionOperator.NotBetween:
                        operFunc = UltraCalcOperatorFunction.LessThan;
                        operFunc2 = UltraCalcOperatorFunction.GreaterThan;
                        break;
                    case FormatConditionOperator.Equal:
                        operFunc = UltraCalcOperatorFunction.Equal;
                        break;
                    case FormatConditionOperator.NotEqual:
                        operFunc = UltraCalcOperatorFunction.NotEqual; 
                        break;
                    case FormatConditionOperator.Greater:
                        operFunc = UltraCalcOperatorFunction.GreaterThan;
                        break;
                    case FormatConditionOperator.GreaterEqual:
                        operFunc = UltraCalcOperatorFunction.GreaterThanOrEqual;
                        break;
                    case FormatConditionOperator.Less:
                        operFunc = UltraCalcOperatorFunction.LessThan; 
                        break;
                    case FormatConditionOperator.LessEqual:
                        operFunc = UltraCalcOperatorFunction.LessThanOrEqual;
                        break;
                    // An unknown operator returns before anything is cached, so each call repeats
                    // this switch.
                    default:
                        return ConditionMatchResult.NoMatch;
                }

                _operatorFunction1 = this.Workbook.CalcEngine.FunctionFactory.GetOperator(operFunc);
                _operatorFunction2 = operFunc2.HasValue ? this.Workbook.CalcEngine.FunctionFactory.GetOperator(operFunc2.Value) : null;

                // Cached operand values are reset whenever the functions are re-resolved, so both
                // are evaluated afresh below.
                _operandValue1 = null;
                _operandValue2 = null;
			}

			if ( _operandValue1 == null )
			{
				if ( _operatorFunction1 != null )
					_operandValue1 = _operandFormula1.EvaluateHelper( this.Workbook, cellRef, false );

				if ( _operatorFunction2 != null )
				{
					// A two-value operator with no second operand gives no match. The first value
					// is reset so the next call tries again, which picks up a second operand set
					// in the meantime.
					if ( _operandFormula2 == null )
					{
						_operandValue1 = null;
						return ConditionMatchResult.NoMatch;
					}

					_operandValue2 = _operandFormula2.EvaluateHelper( this.Workbook, cellRef, false );
				}
			}
			
			// A first operand that failed to evaluate or produced an error never matches.
			if ( _operandValue1 == null || _operandValue1.IsError )
				return ConditionMatchResult.NoMatch;
			
			Debug.Assert( _operatorFunction1 != null );

			// The cell value is pushed before the operand, and the operator pops both and pushes
			// one result, so the test reads as cell-op-operand.
			ExcelCalcNumberStack stack = new ExcelCalcNumberStack( cellRef, this._operandFormula1 );
			
			ExcelCalcValue cellCalcVal = new ExcelCalcValue( cellValue );
			stack.Push( cellCalcVal );
			stack.Push( _operandValue1 );

			_operatorFunction1.PerformEvaluationInternal( stack, 2 );

			ExcelCalcValue result = stack.Pop();
			if ( result.IsBoolean )
			{
				bool booleanResult = result.ToBoolean();
                // A second comparison is needed only when a second operand exists and was
                // evaluated.
                bool haveMoreOperands = _operandFormula2 != null && _operandValue2 != null;

                // Short cuts: with one operand the first result decides; for NotBetween a true
                // first test is a match; for Between a false first test is a miss. For example,
                // Between 10 and 20 with cell 25: 25 >= 10 is true, so it goes on to the second
                // test.
                if (booleanResult)
                {
                    if (!haveMoreOperands || _operator == FormatConditionOperator.NotBetween)
                        return ConditionMatchResult.Match;
                }
                else
                {
                    if (!haveMoreOperands || _operator == FormatConditionOperator.Between)
                        return ConditionMatchResult.NoMatch;
                }

				if ( !haveMoreOperands )
				{
					// If there's no additional operand (only one operand useed by operator) then we have 
					// determined whether the value is a match or not.
					// 
					return booleanResult ? ConditionMatchResult.Match : ConditionMatchResult.NoMatch;
				}

				// A second operand is defined - Compare cell contents w/ 2nd operand
				stack.Push( cellCalcVal );
				// Second test against the upper bound. In the example, 25 <= 20 is false, so the
				// result is NoMatch. For NotBetween 10 and 20 with cell 25, 25 < 10 is false but
				// 25 > 20 is true, so it matches.
				stack.Push( _operandValue2 );

				_operatorFunction2.PerformEvaluationInternal( stack, 2 );

				ExcelCalcValue result2 = stack.Pop();
				// A non-boolean second result, such as an error from comparing, falls through to
				// NoMatch.
				if ( result2.IsBoolean )
				{
					if ( result2.ToBoolean() )
						return ConditionMatchResult.Match;
				}
			}

			return ConditionMatchResult.NoMatch;
		}

		#endregion // MeetsCriteria

        #region OnFormulaTargetReferenceChanged

        /// <summary>
        /// Rebinds both operand formulas after the format's target reference changes, so relative
        /// references resolve against the new target.
        /// </summary>
        internal override void OnFormulaTargetReferenceChanged()
        {
            this.InitializeTargetReference(this.Operand1Internal);
            this.InitializeTargetReference(this.Operand2Internal);
        }

        #endregion // OnFormulaTargetReferenceChanged
        
        #region RequiresCellReference

        /// <summary>
        /// A cell reference is needed only when there is a first operand to evaluate against it.
        /// </summary>
        internal override bool RequiresCellReference
        {
            get
            {
                return this._operandFormula1 != null;
            }
        } 

        #endregion // RequiresCellReference
        
        #region ShiftFormulasImpl

        /// <summary>
        /// Each non-null operand is shifted with its own ID. That ID comes back as the context in
        /// UndoFormulaShiftImpl, which restores the matching operand. The base class shifts its own
        /// formulas last.
        /// </summary>
        internal override void ShiftFormulasImpl(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
        {
            if ( _operandFormula1 != null )
                this.ShiftFormulaHelper(callback, Operand1ID, ref _operandFormula1, shiftOperation, operationOverride);

            if ( _operandFormula2 != null )
                this.ShiftFormulaHelper(callback, Operand2ID, ref _operandFormula2, shiftOperation, operationOverride);
			
			base.ShiftFormulasImpl( callback, shiftOperation, operationOverride );
		}
		#endregion // ShiftFormulasImpl

		#region UndoFormulaShiftImpl
		/// <summary>
		/// Only an int context equal to Operand1ID or Operand2ID restores a formula; any other
		/// context returns null.
		/// </summary>
		internal override string UndoFormulaShiftImpl( object context, string originalFormula )
		{
            if (context is int)
            {
                int operand = (int)context;

                if (operand == Operand1ID)
                    return UndoFormulaShiftHelper(originalFormula, ref _operandFormula1);

                if (operand == Operand2ID)
                    return UndoFormulaShiftHelper(originalFormula, ref _operandFormula2);
            }

            return null;
		}
		#endregion // UndoFormulaShiftImpl
 
        #endregion // Overrides

        #region Methods

        #region Private Methods

        #region CreateChangeInfos
        /// <summary>
        /// Each getter and setter goes through the public or internal property, so replaying a
        /// change runs the same equality check and target binding as a direct assignment.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(changeInfos, OperatorID,
                CreateChangeInfo<FormatConditionOperator>("Operator",
                d => d.Operator,
                (d, v) => d.Operator = v));

            ChangeInfo.PopulateArray(changeInfos, Operand1ID,
                CreateChangeInfo<SingleTargetFormula>("Operand1Internal",
                d => d.Operand1Internal,
                (d, v) => d.Operand1Internal = v));

            ChangeInfo.PopulateArray(changeInfos, Operand2ID,
                CreateChangeInfo<SingleTargetFormula>("Operand2Internal",
                d => d.Operand2Internal,
                (d, v) => d.Operand2Internal = v));

            return changeInfos;
        }

        #endregion // CreateChangeInfos

        #region CreateChangeInfo
        /// <summary>
        /// Defaults make every change undoable, require the FormatCells permission and tag it as a
        /// conditional-format change.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name,
            Func<OperatorConditionalFormat, TValue> getter,
            Action<OperatorConditionalFormat, TValue> setter,
            Action<OperatorConditionalFormat, TValue> setterCore = null,
            bool isUndoable = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells )
        {
            return new ChangeInfo<OperatorConditionalFormat, TValue>(name, ExcelChangeAction.ConditionalFormat,
                getter, setter, setterCore, isUndoable, permissionsRequired);
        }
        #endregion // CreateChangeInfo

        #region DateTimeToExcelDateString
        /// <summary>
        /// Converts the date to the workbook's Excel date number; if the conversion yields null,
        /// ArgumentOutOfRangeException is thrown. The number is formatted with the workbook culture
        /// and passed through PrependEqualsSign.
        /// </summary>
        private static string DateTimeToExcelDateString(System.DateTime value, Workbook wb)
        {
            double? num = ExcelCalcValue.DateTimeToExcelDate(wb, value);
            if (num == null)
                throw new ArgumentOutOfRangeException("value");
            string str = num.Value.ToString(GetCulture(wb));
            return FormulaConditionalFormat.PrependEqualsSign(str);
        }
        #endregion // DateTimeToExcelDateString

        #region GetCulture
        /// <summary>
        /// A null workbook falls back to Utilities.CurrentCulture; otherwise the workbook's
        /// resolved culture is used.
        /// </summary>
        private static System.Globalization.CultureInfo GetCulture(Workbook wb)
        {
            if (wb == null)
                return Utilities.CurrentCulture;
            else
                return wb.CultureResolved;
        }
        #endregion

        #endregion // Private Methods

        #region Public Methods

        #region SetOperand1Formula

        /// <summary>
        /// Sets the formula used to determine the first operand.
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="cellReferenceMode"></param>
        /// <exception cref="InvalidOperationException">If <paramref name="formula"/> is null, or if there
        /// is a problem parsing the formula</exception>
        public void SetOperand1Formula(string formula, CellReferenceMode? cellReferenceMode = null)
        {
            // Assigning through Operand1Internal records the change for undo and binds the target
            // reference before storing.
            this.Operand1Internal = this.ParseSingleTargetFormula(formula, cellReferenceMode);
        }

        /// <summary>
        /// Sets the formula used to determine the second operand.
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="cellReferenceMode"></param>
        /// <exception cref="InvalidOperationException">If <paramref name="formula"/> is null, or if there
        /// is a problem parsing the formula</exception>
        public void SetOperand2Formula(string formula, CellReferenceMode? cellReferenceMode = null)
        {
            this.Operand2Internal = this.ParseSingleTargetFormula(formula, cellReferenceMode);
        }

        #endregion // SetOperand1Formula

        #region SetOperand1

        #region double
        /// <summary>
        /// Sets the value of the first operand to the numeric value specified by <paramref name="value"/>.
        /// </summary>
        /// <param name="value"></param>
        public void SetOperand1(double value)
        {
            // The number is written with the workbook culture, so its decimal separator follows
            // that culture, then parsed as a formula through SetOperand1Formula.
            string str = value.ToString(GetCulture(this.Workbook));
            str = FormulaConditionalFormat.PrependEqualsSign(str);
            this.SetOperand1Formula(str);
        }
        #endregion // double

        #region string
        /// <summary>
        /// Sets the value of the first operand using a string containing the formula to produce the value.
        /// </summary>
        /// <param name="value"></param>
        public void SetOperand1(string value)
        {
            // The string is treated as formula text after PrependEqualsSign, not as a literal text
            // value.
            string str = FormulaConditionalFormat.PrependEqualsSign(value);
            this.SetOperand1Formula(str);
        }
        #endregion // string

        #region DateTime
        /// <summary>
        /// Sets the value of the first operand using to the date value specified by <paramref name="value"/>.
        /// </summary>
        /// <param name="value"></param>
        public void SetOperand1(System.DateTime value)
        {
            // The date becomes a numeric formula, so the cell is compared with the date's serial
            // value.
            string str = DateTimeToExcelDateString(value, this.Workbook);
            this.SetOperand1Formula(str);
        }
        #endregion // DateTime

        #endregion // SetOperand1

        #region SetOperand2

        #region double

        /// <summary>
        /// Sets the value of the second operand to the numeric value specified by <paramref name="value"/>.
        /// </summary>
        /// <param name="value"></param>
        public void SetOperand2(double value)
        {
            // Same culture-based conversion as SetOperand1(double), applied to the second operand.
            string str = value.ToString(GetCulture(this.Workbook));
            str = FormulaConditionalFormat.PrependEqualsSign(str);
            this.SetOperand2Formula(str);
        }
        #endregion // double

        #region string
        /// <summary>
        /// Sets the value of the second operand using a string containing the formula to produce the value.
        /// </summary>
        /// <param name="value"></param>
        public void SetOperand2(string value)
        {
            // As with SetOperand1(string), the text is parsed as a formula for the second operand.
            string str = FormulaConditionalFormat.PrependEqualsSign(value);
            this.SetOperand2Formula(str);
        }
        #endregion // string

        #region DateTime
        /// <summary>
        /// Sets the value of the second operand using to the date value specified by <paramref name="value"/>.
        /// </summary>
        /// <param name="value"></param>
        public void SetOperand2(System.DateTime value)
        {
            // Same date conversion as SetOperand1(DateTime), stored as the second operand.
            string str = DateTimeToExcelDateString(value, this.Workbook);
            this.SetOperand2Formula(str);
        }
        #endregion // DateTime

        #endregion // SetOperand2

        #endregion // Public Methods

        #endregion // Methods
    }
}
