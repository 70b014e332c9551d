/*
 * Presents the validation rule of a cell range through IValidation without caching anything: every
 * member looks the rule up again from the owning sheet with GetValidation over the range's
 * AreaRanges. Changes to type, alert style, operator or either formula go through
 * ModifyValidation. That call always receives all five values, with the unchanged ones re-read
 * through this class's own getters. Message, title and flag setters compare against the current
 * rule and write only when the value differs, assigning to the object GetValidationInfo returns.
 * Formulas beginning with "=" are compiled before they are accepted, and private helpers translate
 * between the public and internal enum types.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// DataValidation Class
    /// </summary>
    internal class DataValidation2 : IValidation
    {
        #region Constructor
        /// <summary>
        /// The range whose validation is exposed; every member uses its OwnerSheet and AreaRanges,
        /// and Row and Column give the cell at which formulas are compiled and evaluated.
        /// </summary>
        readonly CellRange _dataContext;
        public DataValidation2(CellRange dataContext)
        {
            this._dataContext = dataContext;
        }
        #endregion

        /// <summary>
        /// For a type of None no argument is checked, and AddValidation is still called. Otherwise
        /// formula1 is always checked, while formula2 is checked only for non-List, non-Custom
        /// types with Between or NotBetween. A failed check throws ArgumentException before the
        /// sheet is touched. Example: Between with "=A1" and 10 compiles "=A1", and 10 passes
        /// because it is not a string.
        /// </summary>
        public void Add(ValidationType type, ValidationAlertStyle alertStyle = ValidationAlertStyle.Stop, ValidationOperator validationOperator = ValidationOperator.Between, object formula1 = null, object formula2 = null)
        {
            if (type != ValidationType.None) {
                if (IsInvalidFormulaValue(formula1) || IsInvalidValidationValue(type, formula1)) {
                    throw new ArgumentException(ResourceStrings.ExceptionNotSupportedValue2 + formula1);
                }

                if (type != ValidationType.List && type != ValidationType.Custom) {
                    if (validationOperator == ValidationOperator.Between || validationOperator == ValidationOperator.NotBetween) {
                        if (IsInvalidFormulaValue(formula2) || IsInvalidValidationValue(type, formula2)) {
                            throw new ArgumentException(ResourceStrings.ExceptionNotSupportedValue2 + formula2);
                        }
                    }
                }

                // This runs after the formula checks, which both return false for null, so a null
                // formula1 on a Custom rule reaches this line and throws.
                if (type == ValidationType.Custom && formula1 == null) {
                    throw new System.ArgumentException(ResourceStrings.ExceptionDataValidationNoFormula2);
                }
            }

            _dataContext.OwnerSheet.AddValidation(type, ToStyle(alertStyle), ToOperator(validationOperator), formula1, formula2, _dataContext.AreaRanges);
        }

        public void Delete()
        {
            _dataContext.OwnerSheet.RemoveValidation(_dataContext.AreaRanges);
        }

        public ValidationAlertStyle AlertStyle
        {
            get { return FromStyle(_dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).ErrorStyle); }
            // Re-reads Type, Operator, Formula1 and Formula2 through their getters, so only the
            // style changes in the call to ModifyValidation.
            set { _dataContext.OwnerSheet.ModifyValidation(Type, ToStyle(value), ToOperator(Operator), Formula1, Formula2, _dataContext.AreaRanges); }
        }
        public string ErrorMessage
        {
            get { return _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).ErrorMessage; }
            set
            {
                // If no rule exists, or the message already matches, nothing is written and no
                // error is raised.
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.ErrorMessage != value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.ErrorMessage = value;
                }
            }
        }
        public string ErrorTitle
        {
            get
            {
                // Unlike ErrorMessage, a missing rule or any exception yields null here instead of
                // propagating.
                try {
                    var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                    return rule != null ? rule.ErrorTitle : null;
                }
                catch (Exception) { return null; }
            }
            set
            {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.ErrorTitle != value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.ErrorTitle = value;
                }
            }
        }
        public object Formula1
        {
            get {
                // Evaluated at the range's Row and Column against the sheet's Core taken as
                // Worksheet4 (null if Core is not one); a null result is returned as an empty
                // string.
                var v = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).GetValueAt(FormulaSlot.Formula1, (object)_dataContext.OwnerSheet.Core as Worksheet4, _dataContext.Row, _dataContext.Column, false);
                return v == null ? string.Empty : v; }

            set
            {
                var f = value;
                var type = Type;
                // Checked against the current Type; a rejected value throws NotSupportedException
                // here, whereas Add throws ArgumentException for the same case.
                if (IsInvalidFormulaValue(f) || IsInvalidValidationValue(type, f)) {
                    throw new System.NotSupportedException(ResourceStrings.ExceptionNotSupportedValue2);
                }

                _dataContext.OwnerSheet.ModifyValidation(type, ToStyle(AlertStyle), ToOperator(Operator), f, Formula2, _dataContext.AreaRanges);
            }
        }

        public object Formula2
        {
            get {
                // Only Between and NotBetween report a second formula; for any other operator the
                // result is an empty string even when a second formula is stored.
                switch (Operator) {
                    case ValidationOperator.Between:
                    case ValidationOperator.NotBetween: {
                            var v = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).GetValueAt(FormulaSlot.Formula2, (object)_dataContext.OwnerSheet.Core as Worksheet4, _dataContext.Row, _dataContext.Column, false);
                            return v == null ? string.Empty : v;
                        }
                    default:
                        return string.Empty;
                }
            }

            set
            {
                var f = value;
                var type = Type;
                var op = Operator;
                // Mirrors the check in Add: for List, Custom or a one-sided operator, any value
                // passes unchecked. Formula1 is re-read through its getter, so a missing first
                // formula is passed on as an empty string.
                if (type != ValidationType.List && type != ValidationType.Custom) {
                    if (op == ValidationOperator.Between || op == ValidationOperator.NotBetween) {
                        if (IsInvalidFormulaValue(f) || IsInvalidValidationValue(type, f)) {
                            throw new System.NotSupportedException(ResourceStrings.ExceptionNotSupportedValue2);
                        }
                    }
                }

                _dataContext.OwnerSheet.ModifyValidation(type, ToStyle(AlertStyle), ToOperator(op), Formula1, f, _dataContext.AreaRanges);
            }
        }
        public bool IgnoreBlank
        {
            get { return _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).IgnoreBlank; }
            set
            {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.IgnoreBlank != value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.IgnoreBlank = value;
                }
            }
        }

        public string InputMessage
        {
            get { return _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).InputMessage; }
            set
            {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.InputMessage != value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.InputMessage = value;
                }
            }
        }

        public string InputTitle
        {
            get {
                try {
                    var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                    return rule != null ? rule.InputTitle : null;
                }
                catch (Exception) { return null; }
            }
            set
            {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.InputTitle != value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.InputTitle = value;
                }
            }
        }

        public ValidationOperator Operator
        {
            get {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                return FromOperator(rule.Operator);
            }
            // Changing the operator keeps Formula2 as its getter returns it, which is an empty
            // string whenever the current operator is neither Between nor NotBetween.
            set { _dataContext.OwnerSheet.ModifyValidation(Type, ToStyle(AlertStyle), ToOperator(value), Formula1, Formula2, _dataContext.AreaRanges); }
        }

        public bool ShowError
        {
            get { return _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).ShowErrorMessage; }
            set
            {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.ShowErrorMessage != value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.ShowErrorMessage = value;
                }
            }
        }
        public bool ShowInputMessage
        {
            // ShowInputMessage reads and writes the rule's InCellDropdown field, while
            // InCellDropdown below works on the negated ShowInputMessage field.
            get { return _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).InCellDropdown; }
            set
            {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.InCellDropdown != value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.InCellDropdown = value;
                }
            }
        }

        public ValidationType Type
        {
            get { return _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).Type; }
            set
            {
                // Assigning None changes nothing; Delete is the member that removes the rule.
                if (value != ValidationType.None) {
                    _dataContext.OwnerSheet.ModifyValidation(value, ToStyle(AlertStyle), ToOperator(Operator), Formula1, Formula2, _dataContext.AreaRanges);
                }
            }
        }
        public bool Value
        {
            // Returns true when no rule is found or the lookup throws. Otherwise the raw value of
            // the cell at the range's Row and Column is checked with the rule's Validate, with
            // Core passed as Worksheet3.
            get {
                DataValidation3 rule = null;
                try {
                    rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                }
                catch (Exception) { return true; }

                if (rule == null) {
                    return true;
                }
                object value = _dataContext.OwnerSheet.GetCellValueRaw(_dataContext.Row, _dataContext.Column, false);
                return rule.Validate((object)_dataContext.OwnerSheet.Core as Worksheet3, _dataContext.Row, _dataContext.Column, value);
            }
        }

        public IMEModeType IMEMode
        {
            get { return _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).ImeMode; }
            set
            {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.ImeMode != value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.ImeMode = value;
                }
            }
        }

        public bool InCellDropdown
        {
            // Stored inverted: setting InCellDropdown to true stores ShowInputMessage as false,
            // and reading it back gives !false, which is true.
            get { return !_dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges).ShowInputMessage; }
            set
            {
                var rule = _dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges);
                if (rule != null && rule.ShowInputMessage != !value) {
                    rule = _dataContext.OwnerSheet.GetValidationInfo(_dataContext.AreaRanges);
                    rule.ShowInputMessage = !value;
                }
            }
        }

        /// <summary>
        /// The parsed rule gets this range's areas as its Range2. Any rule over those areas is then
        /// removed, and only after that is the parsed rule added to the sheet's validation list.
        /// </summary>
        public void FromJson(string json)
        {
            var rule = DataValidationSerializer.ParseValidation(json);
            rule.Range2 = new RangeList((IEnumerable<CellRange4>)_dataContext.AreaRanges);
            _dataContext.OwnerSheet.RemoveValidation(_dataContext.AreaRanges);
            _dataContext.OwnerSheet.GetValidations().Add(rule);
        }
        public string ToJson()
        {
            return DataValidationSerializer.SerializeValidation(_dataContext.OwnerSheet.GetValidation(_dataContext.AreaRanges));
        }

        /// <summary>
        /// An unmapped style falls back to Stop, in both directions.
        /// </summary>
        static ValidationAlertStyle FromStyle(ErrorStyle style)
        {
            switch (style) {
                case ErrorStyle.Stop:
                    return ValidationAlertStyle.Stop;
                case ErrorStyle.Warning:
                    return ValidationAlertStyle.Warning;
                case ErrorStyle.Information:
                    return ValidationAlertStyle.Information;
                default:
                    return ValidationAlertStyle.Stop;
            }
        }
        static ErrorStyle ToStyle(ValidationAlertStyle style)
        {
            switch (style) {
                case ValidationAlertStyle.Stop:
                    return ErrorStyle.Stop;
                case ValidationAlertStyle.Warning:
                    return ErrorStyle.Warning;
                case ValidationAlertStyle.Information:
                    return ErrorStyle.Information;
                default:
                    return ErrorStyle.Stop;
            }
        }
        /// <summary>
        /// The two enums use different names (GreaterThan and Greater, LessThanOrEqual and
        /// LessEqual), and a value not listed maps to Between, in either direction.
        /// </summary>
        ValidationOperator FromOperator(ValidationOperator2 operatorType)
        {
            switch (operatorType) {
                case ValidationOperator2.Between:
                    return ValidationOperator.Between;
                case ValidationOperator2.NotBetween:
                    return ValidationOperator.NotBetween;
                case ValidationOperator2.Equal:
                    return ValidationOperator.Equal;
                case ValidationOperator2.NotEqual:
                    return ValidationOperator.NotEqual;
                case ValidationOperator2.GreaterThan:
                    return ValidationOperator.Greater;
                case ValidationOperator2.LessThan:
                    return ValidationOperator.Less;
                case ValidationOperator2.GreaterThanOrEqual:
                    return ValidationOperator.GreaterEqual;
                case ValidationOperator2.LessThanOrEqual:
                    return ValidationOperator.LessEqual;
                default:
                    return ValidationOperator.Between;
            }
        }
        ValidationOperator2 ToOperator(ValidationOperator @operator)
        {
            switch (@operator) {
                case ValidationOperator.Between:
                    return ValidationOperator2.Between;
                case ValidationOperator.NotBetween:
                    return ValidationOperator2.NotBetween;
                case ValidationOperator.Equal:
                    return ValidationOperator2.Equal;
                case ValidationOperator.NotEqual:
                    return ValidationOperator2.NotEqual;
                case ValidationOperator.Greater:
                    return ValidationOperator2.GreaterThan;
                case ValidationOperator.Less:
                    return ValidationOperator2.LessThan;
                case ValidationOperator.GreaterEqual:
                    return ValidationOperator2.GreaterThanOrEqual;
                case ValidationOperator.LessEqual:
                    return ValidationOperator2.LessThanOrEqual;
                default:
                    return ValidationOperator2.Between;
            }
        }

        /// <summary>
        /// Strips one leading "=", compiles the rest at the given cell, and returns true only when
        /// the result, cast to ITableSpec, is non-null with IsPlainFormula set.
        /// IsInvalidFormulaValue treats true as a rejection. Compile errors are not caught here.
        /// </summary>
        internal static bool HasFormulaError(ICalcEngine calcEngine, string s, int intRow, int intColumn)
        {
            var result = (ITableSpec)((IFormulaValues)calcEngine).CompileFormula(s.StartsWith("=", StringComparison.Ordinal) ? s.Substring(1) : s, intRow, intColumn, null, false, FormulaContext3.General, true);
            if (result != null && result.IsPlainFormula)
                return true;
            return false;
        }
        bool IsInvalidFormulaValue(object formula)
        {
            // Only strings beginning with "=" are compiled; null, numbers, dates and other strings
            // return false and are accepted. A compile failure is rethrown as
            // InvalidFormulaException naming the single cell at Row and Column.
            if (formula is string && formula != null && formula.ToString().StartsWith("=", StringComparison.Ordinal)) {
                bool isInvalidFormula;
                try {
                    isInvalidFormula = HasFormulaError(_dataContext.OwnerSheet.Core.CalculationOptions, formula.ToString(), _dataContext.Row, _dataContext.Column);
                }
                catch (Exception ex) {
                    throw new InvalidFormulaException("The validation's formula in " + new CellRange4(_dataContext.Row, _dataContext.Column, 1, 1) + " is invalid! [" + ex.Message + "]");
                }
                if (isInvalidFormula)
                    return true;
            }
            return false;
        }
        bool IsInvalidValidationValue(ValidationType type, object formula)
        {
            // Compiles the formula again, this time wrapping any failure in an
            // InvalidFormulaException that names the whole range.
            if (formula is string && ((string)formula).StartsWith("=", StringComparison.Ordinal)) {
                var calcEngine = _dataContext.OwnerSheet.Core.CalculationOptions;
                var f = (string)formula;
                object result;
                try {
                    result = ((IFormulaValues)calcEngine).CompileFormula(f.StartsWith("=", StringComparison.Ordinal) ? f.Substring(1) : f, _dataContext.Row, _dataContext.Column, null, false, FormulaContext3.General, true);
                }
                catch(Exception ex) {
                    throw new InvalidFormulaException("The condition's formula in " + _dataContext + " is invalid! [" + ex.Message + "]");
                }

                // A List formula is evaluated at the range's cell and judged by the shape of its
                // result. An error result is accepted and a null result is rejected. A
                // non-reference is accepted only if it is a constant with a single area, and a
                // reference only if it has exactly one area.
                if (type == ValidationType.List) {
                    var range = ((IFormulaValues)calcEngine).EvaluateCell(result, _dataContext.Row, _dataContext.Column, true);
                    if (range != null) {
                        if (range.ValueType == ValueKind2.Error)
                            return false;
                        if (range.RefKind != ReferenceKind2.Reference) {
                            return range.RefKind != ReferenceKind2.Const || !range.HasSingleArea;
                        }
                        IEnumerable<CellReference> areas = range.Ranges;
                        if (areas.Count() != 1) {
                            return true;
                        }
                        CellReference area = areas.ElementAt(0);
                        // The single area must span one row or one column. A1:A5 has Row !=
                        // LastRow true but Column != LastColumn false, so it is accepted; in A1:C5
                        // both differ, so it is rejected.
                        return area.Row != area.LastRow && area.Column != area.LastColumn;
                    }
                    return true;
                }
                else{
                    // For other types, a formula that is a bare area reference (the engine's
                    // IsRegistered: its root is an A1:B2-form reference) makes the value invalid.
                    return _dataContext.OwnerSheet.Book.WorkbookModel.CalculationEngine.IsRegistered(result);
                }
            }
            // Values that are not strings starting with "=" are not evaluated here and count as
            // valid.
            return false;
        }
    }
}
