/*
 * Presents the conditional formatting rules that touch one cell range as a list of condition
 * wrappers, and adds new rules for that range. Each add path builds an internal rule, anchors it
 * to the range's areas and inserts it at position 0 of the sheet-wide rule list; it then clears
 * the cached list and calls RaiseUpdated on the workbook. Conditions is built lazily by
 * LoadConditions, which scans the sheet's rules for those intersecting the range and wraps each
 * one in the class that matches its rule type. Delete and FromJson remove the range's rules from
 * the sheet.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents a collection of all the conditional format objects on the spreadsheet.
    /// </summary>
    internal class FormatConditionCollection : IFormatConditions
    {
        #region 属性成员

        /// <summary>
        /// Gets the number of objects in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                // Count goes through Conditions, so the first read after any change rebuilds the
                // cached list.
                return Conditions.Count();
            }
        }

        /// <summary>
        /// The range this collection describes, and the sheet-level rule store that rules are read
        /// from and inserted into. The constructor sets both, and Clear nulls them.
        /// </summary>
        private CellRange cellRange;
        private IFormatConditions2 sheetConditions;
        /// <summary>
        /// create instance
        /// </summary>
        /// <param name="sheet"></param>
        public FormatConditionCollection(CellRange sheet)
        {
            this.cellRange = sheet;
            this.sheetConditions = sheet.OwnerSheet.Core.Cells2;
        }

        #endregion

        #region 方法成员

        /// <summary>
        /// Cache of wrappers for the rules that intersect the range. Null means stale, and each
        /// mutation sets it back to null so the next read of Conditions rebuilds it.
        /// </summary>
        private List<Object> conditionList;

        /// <summary>
        /// Gets or sets an object of type FormatCondition by its index number.
        /// </summary>
        public object this[int index]
        {
            get
            {
                // The index is checked against Count, which loads the list if needed, before the
                // list is indexed.
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return this.Conditions[index];
            }
        }

        /// <summary>
        /// Adds a new conditional format to the end of the collection.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="formatConditionOperator"></param>
        /// <param name="formula1"></param>
        /// <param name="formula2"></param>
        /// <returns></returns>
        public object Add(FormatConditionType type, FormatConditionOperator formatConditionOperator = FormatConditionOperator.None, object formula1 = null, object formula2 = null)
        {
            // Stays null for a type that matches no case; the cache is still cleared and the
            // update still raised.
            object value = null;
            switch (type)
            {
                case FormatConditionType.CellValue:
                    // CellValue needs an operator and a first formula, and Between or NotBetween
                    // also need a second one. Any missing piece throws ArgumentNullException.
                    if (formatConditionOperator == FormatConditionOperator.None || formula1 == null || ((formatConditionOperator == FormatConditionOperator.Between || formatConditionOperator == FormatConditionOperator.NotBetween) && formula2 == null))
                    {
                        throw new ArgumentNullException();
                    }
                    // Formulas are checked at the range's first row and column. A number such as
                    // 10 skips the checks, while a string such as "=SUM(A1:A3)" is compiled and
                    // evaluated at that cell.
                    if (this.HasInvalidFormula(formula1, this.cellRange.Row, this.cellRange.Column) || this.IsUnsupportedFormula(formula1, this.cellRange.Row, this.cellRange.Column))
                    {
                        throw new NotSupportedException(ResourceStrings.ExceptionNotSupportedValue2 + (formula1 != null ? formula1.ToString() : null));
                    }
                    if (formatConditionOperator == FormatConditionOperator.Between || formatConditionOperator == FormatConditionOperator.NotBetween)
                    {
                        if (this.HasInvalidFormula(formula2, this.cellRange.Row, this.cellRange.Column) || this.IsUnsupportedFormula(formula2, this.cellRange.Row, this.cellRange.Column))
                        {
                            throw new NotSupportedException(ResourceStrings.ExceptionNotSupportedValue2 + (formula2 != null ? formula2.ToString() : null));
                        }
                    }
                    value = this.AddCellValue(formatConditionOperator, formula1, formula2);
                    break;
                case FormatConditionType.ColorScale:
                    // Add always creates a two-color scale; AddColorScale must be called directly
                    // for any other scale type.
                    value = this.AddColorScale(ColorScaleType.TwoColorScale);
                    break;
                case FormatConditionType.Databar:
                    value = this.AddDatabar();
                    break;
                case FormatConditionType.Top10:
                    value = this.AddTop10();
                    break;
                case FormatConditionType.IconSets:
                    value = this.AddIconSetCondition();
                    break;
                case FormatConditionType.UniqueValues:
                    value = this.AddUniqueValues();
                    break;
                case FormatConditionType.TextString:
                    value = this.AddTextString();
                    break;
                case FormatConditionType.TimePeriod:
                    value = this.AddTimePeriod();
                    break;
                case FormatConditionType.AboveAverageCondition:
                    value = this.AddAboveAverage();
                    break;
                // Expression validates formula1 the same way as CellValue but reports failure as
                // ArgumentException. A null formula1 passes both checks and creates a rule with no
                // formula.
                case FormatConditionType.Expression:
                    if (this.HasInvalidFormula(formula1, this.cellRange.Row, this.cellRange.Column) || this.IsUnsupportedFormula(formula1, this.cellRange.Row, this.cellRange.Column))
                    {
                        throw new ArgumentException(ResourceStrings.ExceptionInvalidArgument2 + (formula1 != null ? formula1.ToString() : null));
                    }
                    value = this.AddFormulaRule(ConditionalRuleType.Expression, formula1);
                    break;
                // The blank and error kinds share one rule class, differ only in the rule Type
                // passed in, and take no formula.
                case FormatConditionType.BlanksCondition:
                    value = this.AddFormulaRule(ConditionalRuleType.ContainsBlanks);
                    break;
                case FormatConditionType.NoBlanksCondition:
                    value = this.AddFormulaRule(ConditionalRuleType.NotContainsBlanks);
                    break;
                case FormatConditionType.ErrorsCondition:
                    value = this.AddFormulaRule(ConditionalRuleType.ContainsErrors);
                    break;
                case FormatConditionType.NoErrorsCondition:
                    value = this.AddFormulaRule(ConditionalRuleType.NotContainsErrors);
                    break;
            }

            // The cache is cleared for every kind, so the next Conditions read includes the new
            // rule.
            this.conditionList = null;
            this.cellRange.OwnerSheet.Book.RaiseUpdated();
            return value;
        }

        /// <summary>
        /// Same check as FormatCondition's HasInvalidFormula, but the calculation context comes
        /// from the rule store's worksheet. It returns false once Clear has nulled that store.
        /// </summary>
        private bool HasInvalidFormula(object formula, int row, int column)
        {
            if (formula != null && formula is string && formula.ToString().StartsWith("=", StringComparison.Ordinal) && this.sheetConditions != null)
            {
                var context = (ICalcEngine)this.sheetConditions.Worksheet.CalculationOptions;
                try
                {
                    if (DataValidation2.HasFormulaError(context, formula.ToString(), row, column))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidFormulaException("The condition's formula in " + new CellRange4(row, column, 1, 1) + " is invalid! [" + ex.Message + "]");
                }
            }
            return false;
        }

        /// <summary>
        /// Compiles the formula text without its leading "=" at the given cell and treats it as
        /// unsupported when the calculation engine's IsRegistered returns true for the compiled
        /// result. A compile failure becomes InvalidFormulaException naming the cell.
        /// </summary>
        private bool IsUnsupportedFormula(object value, int row, int column)
        {
            if (value is string && value.ToString().StartsWith("=", StringComparison.Ordinal))
            {
                var context = this.cellRange.OwnerSheet.Core.CalculationOptions;
                object formula;
                var val = (string)value;
                try
                {
                    formula = context.CompileFormula(val.StartsWith("=", StringComparison.Ordinal) ? val.Substring(1) : val, row, column, null, false, FormulaContext3.General, true);
                }
                catch (InvalidFormulaException ex)
                {
                    throw new InvalidFormulaException("The condition format's formula in " + new CellRange4(row, column, 1, 1) + " is invalid! [" + ex.Message + "]");
                }

                var rp = this.cellRange.OwnerSheet.Book.WorkbookModel.CalculationEngine;
                if (rp.IsRegistered(formula))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The operator is mapped first, so None throws ArgumentException before any rule exists.
        /// The first formula is always stored, and the second only for Between or NotBetween; both
        /// are parsed with the workbook culture. Example: Greater with formula1 5 and formula2 9
        /// stores only 5, because 9 is ignored for an operator that is not a range.
        /// </summary>
        private FormatCondition AddCellValue(FormatConditionOperator op, object formula1, object formula2)
        {
            var value = new CellValueRule();
            value.Type = ConditionalRuleType.CellIs;
            value.Operator = FormatConditionCollection.ToInternalOperator(op);
            value.Formulas.Add(new ValidationCell(ValueFormatter.ConvertValue(formula1), this.sheetConditions.Worksheet.Workbook.Culture, ValidationType.Custom));
            if (op == FormatConditionOperator.Between || op == FormatConditionOperator.NotBetween)
            {
                if (formula2 != null)
                {
                    value.Formulas.Add(new ValidationCell(ValueFormatter.ConvertValue(formula2), this.sheetConditions.Worksheet.Workbook.Culture, ValidationType.Custom));
                }
            }

            // Inserting at 0 places the new rule ahead of all existing rules in the sheet list, so
            // LoadConditions lists it first.
            value.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            this.sheetConditions.Rules.Insert(0, value);
            return new FormatCondition(value, this.cellRange, this);
        }

        private FormatCondition AddTimePeriod()
        {
            var value = new DateOccurringRule();
            value.Type = ConditionalRuleType.TimePeriod;
            value.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            // A new time-period rule starts at Today; DateOperator on the returned condition can
            // change it afterwards.
            value.PriorityIndex = DateRangeType.Today;
            this.sheetConditions.Rules.Insert(0, value);
            return new FormatCondition(value, this.cellRange, this);
        }

        private FormatCondition AddTextString()
        {
            // The text rule is inserted with its default type and operator; Text and TextOperator
            // on the returned condition set them afterwards.
            var value = new ExpressionRule();
            value.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            this.sheetConditions.Rules.Insert(0, value);
            return new FormatCondition(value, this.cellRange, this);
        }

        /// <summary>
        /// Shared by the expression, blank and error kinds. Only an expression supplies formula1,
        /// which becomes the rule's PriorityIndex cell, parsed with the workbook culture.
        /// </summary>
        private FormatCondition AddFormulaRule(ConditionalRuleType ruleType, object formula1 = null)
        {
            var item = new BlankOrErrorRule();
            item.Type = ruleType;
            item.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            if (formula1 != null)
            {
                item.PriorityIndex = new ValidationCell(ValueFormatter.ConvertValue(formula1), this.sheetConditions.Worksheet.Workbook.Culture, ValidationType.Custom);
            }
            this.sheetConditions.Rules.Insert(0, item);
            return new FormatCondition(item, this.cellRange, this);
        }

        /// <summary>
        /// Deletes all conditional formatting objects from the collection.
        /// </summary>
        public void Delete()
        {
            // Removes the sheet rules inside the range's areas, then Clear drops every reference
            // the collection holds. A second Delete finds the store null and only clears again.
            if (this.sheetConditions != null)
            {
                this.sheetConditions.RemoveRulesIn(this.cellRange.AreaRanges);
            }

            this.Clear();
        }

        private void Clear()
        {
            this.cellRange = null;
            this.sheetConditions = null;
            this.conditionList = null;
        }

        /// <summary>
        /// Gets the List of IFormatCondition objects.
        /// </summary>
        public List<object> Conditions
        {
            get
            {
                if (this.conditionList == null)
                {
                    LoadConditions();
                }

                return this.conditionList;
            }
        }

        /// <summary>
        /// Rules are collected area by area in sheet-list order, so a rule that intersects several
        /// areas is added once for each area it intersects. Only rules with non-null Bounds are
        /// tested, and rule types without a case are left out.
        /// </summary>
        private void LoadConditions()
        {
            this.conditionList = new List<object>();
            foreach (var current1 in this.cellRange.AreaRanges)
            {
                foreach (var current2 in this.sheetConditions.Rules)
                {
                    bool flag = current2.Bounds != null && current2.Bounds.Intersects(current1);
                    if (flag)
                    {
                        var type = current2.Type;
                        switch (type)
                        {
                            case ConditionalRuleType.BeginsWith:
                            case ConditionalRuleType.CellIs:
                            case ConditionalRuleType.ContainsBlanks:
                            case ConditionalRuleType.ContainsErrors:
                            case ConditionalRuleType.ContainsText:
                            case ConditionalRuleType.EndsWith:
                            case ConditionalRuleType.Expression:
                            case ConditionalRuleType.NotContainsBlanks:
                            case ConditionalRuleType.NotContainsErrors:
                            case ConditionalRuleType.NotContainsText:
                            case ConditionalRuleType.TimePeriod:
                                this.conditionList.Add(new FormatCondition(current2, this.cellRange, this));
                                break;
                            case ConditionalRuleType.AboveAverage:
                                this.conditionList.Add(new AboveAverageFormatCondition(current2, this.cellRange, this));
                                break;
                            case ConditionalRuleType.ColorScale:
                                this.conditionList.Add(new ColorScaleFormatCondition(current2, this.cellRange, this, ((ColorScaleRule)current2).ScaleType));
                                break;
                            case ConditionalRuleType.DuplicateValues:
                            case ConditionalRuleType.UniqueValues:
                                this.conditionList.Add(new UniqueValuesFormatCondition(current2, this.cellRange, this));
                                break;
                            case ConditionalRuleType.Top10:
                                this.conditionList.Add(new Top10FormatCondition(current2, this.cellRange, this));
                                break;
                            case ConditionalRuleType.DataBar:
                                this.conditionList.Add(new DataBarCondition(current2, this.cellRange, this));
                                break;
                            case ConditionalRuleType.IconSet:
                                this.conditionList.Add(new IconSetCondition(current2, this.cellRange, this));
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an above-average conditional format to the collection.
        /// </summary>
        public IAboveAverage AddAboveAverage()
        {
            // The public helpers clear the cache and raise the workbook update themselves, so they
            // give the same result whether called directly or through Add.
            var item = new AboveAverageRule();
            item.Type = ConditionalRuleType.AboveAverage;
            item.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            this.sheetConditions.Rules.Insert(0, item);
            this.conditionList = null;
            this.cellRange.OwnerSheet.Book.RaiseUpdated();
            return new AboveAverageFormatCondition(item, this.cellRange, this);
        }

        /// <summary>
        /// Adds a colored scale conditional format to the collection.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public IColorScale AddColorScale(ColorScaleType a)
        {
            // The scale type goes to both the rule and the returned wrapper, so the two agree.
            var value = new ColorScaleRule(a);
            value.Type = ConditionalRuleType.ColorScale;
            value.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            this.sheetConditions.Rules.Insert(0, value);
            this.conditionList = null;
            this.cellRange.OwnerSheet.Book.RaiseUpdated();
            return new ColorScaleFormatCondition(value, this.cellRange, this, a);
        }

        /// <summary>
        /// Adds a data bar conditional format to the collection.
        /// </summary>
        public IDataBar AddDatabar()
        {
            var value = new DataBarRule2(true);
            value.Type = ConditionalRuleType.DataBar;
            value.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            this.sheetConditions.Rules.Insert(0, value);
            this.conditionList = null;
            this.cellRange.OwnerSheet.Book.RaiseUpdated();
            return new DataBarCondition(value, this.cellRange, this);
        }

        /// <summary>
        /// Adds an icon sets conditional format to the collection.
        /// </summary>
        public IIconSetCondition AddIconSetCondition()
        {
            // A new icon set rule starts from 3 and Icon3TrafficLights1 as its constructor
            // defaults.
            var item = new IconSetRule2(3, IconSetType2.Icon3TrafficLights1);
            item.Type = ConditionalRuleType.IconSet;
            item.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            this.sheetConditions.Rules.Insert(0, item);
            this.conditionList = null;
            this.cellRange.OwnerSheet.Book.RaiseUpdated();
            return new IconSetCondition(item, this.cellRange, this);
        }

        /// <summary>
        /// Adds a top 10 conditional format to the collection.
        /// </summary>
        public ITop10 AddTop10()
        {
            var item = new TopBottomRule();
            item.Type = ConditionalRuleType.Top10;
            item.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            this.sheetConditions.Rules.Insert(0, item);
            this.conditionList = null;
            this.cellRange.OwnerSheet.Book.RaiseUpdated();
            return new Top10FormatCondition(item, this.cellRange, this);
        }

        /// <summary>
        /// Adds a unique values conditional format to the collection.
        /// </summary>
        public IUniqueValues AddUniqueValues()
        {
            // A DuplicateValuesRule is used with Type UniqueValues and Priority false;
            // LoadConditions wraps both UniqueValues and DuplicateValues rules in the same class.
            var item = new DuplicateValuesRule();
            item.Type = ConditionalRuleType.UniqueValues;
            item.AppliesTo = new RangeList(this.cellRange.AreaRanges);
            item.Priority = false;
            this.sheetConditions.Rules.Insert(0, item);
            this.conditionList = null;
            this.cellRange.OwnerSheet.Book.RaiseUpdated();
            return new UniqueValuesFormatCondition(item, this.cellRange, this);
        }

        /// <summary>
        /// Sets an array of conditional Formats to the collection.
        /// </summary>
        /// <param name="pstrCondition"></param>
        public void FromJson(string pstrCondition)
        {
            // Does nothing once Delete has cleared the store. Otherwise the range's existing rules
            // are removed first, then the JSON is parsed.
            if (this.sheetConditions != null)
            {
                this.sheetConditions.RemoveRulesIn(this.cellRange.AreaRanges);
                var formats = new ConditionalFormatSerializer().ReadRules(this.sheetConditions.Worksheet as Worksheet3, pstrCondition);
                // A single RangeList covering this range's areas is shared by every parsed rule.
                var val = new RangeList(this.cellRange.AreaRanges);
                foreach (var current in formats)
                {
                    current.AppliesTo = val;
                }
                this.conditionList = null;
            }
        }

        /// <summary>
        /// Returns a JSON Array that represents the collection of conditional formats.
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // The serializer receives only the worksheet, not this range. An
            // InvalidFormulaException raised while writing is rethrown with a generic message that
            // keeps the inner text.
            var val = JsonWriterFactory.CreateString();
            try
            {
                new ConditionalFormatSerializer().WriteRules(this.sheetConditions.Worksheet as Worksheet3, val);
            }
            catch (InvalidFormulaException e)
            {
                throw new InvalidFormulaException("The condition format's formula is invalid! [" + e.Message + "]");
            }
            return val.ToString();
        }

        /// <summary>
        /// Converts a <see cref="FormatConditionOperator">FormatConditionOperator</see>
        /// to a <see cref="CellIsOperator"/>.
        /// </summary>
        /// <param name="a">The enum to be converted.</param>
        /// <returns>The converted value.</returns>
        public static CellIsOperator ToInternalOperator(FormatConditionOperator a)
        {
            // None is rejected with its own message before the switch, and any value outside the
            // eight mapped operators throws ArgumentOutOfRangeException. Example: Greater maps to
            // GreaterThan, and LessEqual maps to LessThanOrEqual.
            if (a == FormatConditionOperator.None)
            {
                throw new ArgumentException(ResourceStrings.ExceptionConditionalFormatNoOperator2);
            }
            // The Equal default is overwritten by every case that does not throw.
            var value = CellIsOperator.Equal;
            switch (a)
            {
                case FormatConditionOperator.Between:
                    value = CellIsOperator.Between;
                    break;
                case FormatConditionOperator.NotBetween:
                    value = CellIsOperator.NotBetween;
                    break;
                case FormatConditionOperator.Equal:
                    value = CellIsOperator.Equal;
                    break;
                case FormatConditionOperator.NotEqual:
                    value = CellIsOperator.NotEqual;
                    break;
                case FormatConditionOperator.Greater:
                    value = CellIsOperator.GreaterThan;
                    break;
                case FormatConditionOperator.Less:
                    value = CellIsOperator.LessThan;
                    break;
                case FormatConditionOperator.GreaterEqual:
                    value = CellIsOperator.GreaterThanOrEqual;
                    break;
                case FormatConditionOperator.LessEqual:
                    value = CellIsOperator.LessThanOrEqual;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return value;
        }

        #endregion

        // end class
    }
}
