/*
 * Static extension methods that let the Win layer reach internal fields and members of the
 * engine's conditional formatting types (CfValue, CfRule, ConditionalFormatting, CfIcon). Most are
 * one-line getters and setters. A few carry logic: rule removal, slot storage for values that
 * cannot yet be parsed, and formula regeneration. A rule's _conditionalObj link is written by
 * SetRangeItem. GetRangeItem, GetWorksheet, GetWorkbook, GetFormatConditions and
 * IsAttachedWorksheet all read that link and return null or false when it is missing.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    static class SCConditionFormattingExtensions
    {
        /// <summary>
        /// Returns the number from GetNumber(null, true), or null when no value is stored; the
        /// object return type lets the missing case be null.
        /// </summary>
        public static object GetValue(this CfValue conditionalFormattingValue)
        {
            if(conditionalFormattingValue.Value != null)
                return conditionalFormattingValue.Value.GetNumber(null, true);
            return null;
        }

        public static bool GetGreaterThanOrEqual(this CfValue conditionalFormattingValue)
        {
            return conditionalFormattingValue._greaterThanOrEqual;
        }

        public static Expression GetExpression(this CfValue cfVal)
        {
            return cfVal._expression;
        }

        public static int GetCfIndex(this ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult>.Condition fc)
        {
            return fc._objIndex;
        }

        /// <summary>
        /// Removes the rule, then clears cached data once the item length reaches 0, so a
        /// formatting with no rules left keeps no cache.
        /// </summary>
        public static void RemoveScRuleFromtConditionalFormatting(this GrapeCity.Spreadsheet.ConditionalFormatting conditionalFormatting, CfRule cfRule)
        {
            conditionalFormatting.RemoveItem(cfRule, false);
            if (conditionalFormatting.GetItemLength() == 0)
                conditionalFormatting.CleanupCacheData();
        }

        public static CfRule[] GetItems(this GrapeCity.Spreadsheet.ConditionalFormatting conditionalFormatting)
        {
            return conditionalFormatting._items;
        }

        /// <summary>
        /// Delegates to ArrayHelper over the formatting's stored references and reports their top
        /// row and left column through the out parameters.
        /// </summary>
        public static void FindTopLeft(this GrapeCity.Spreadsheet.ConditionalFormatting conditionalFormatting, out int top, out int left)
        {
            ArrayHelper.FindTopLeft(conditionalFormatting._refs,out top,out left);
        }

        /// <summary>
        /// Writes the flag through the ref parameter, so the caller's own variable carries the
        /// change.
        /// </summary>
        public static void SetGreaterThanOrEqual(ref CfValue cfValue, bool greaterThanOrEqual)
        {
            cfValue._greaterThanOrEqual = greaterThanOrEqual; 
        }

        internal static bool ContainFormulaInternal(this CfRule cfRule, int valueIndex)
        {
            return cfRule.ContainFormula(valueIndex);
        }

        public static int GetValuesCount(this CfRule cfRule)
        {
            return cfRule.ValuesCount;
        }

        public static void SetValuesCount(this CfRule cfRule, int count)
        {
            cfRule.ValuesCount = count;
        }

        public static int GetValuesLength(this CfRule rule)
        {
            return rule.ValuesCount;
        }

        public static Expression GetRuleExpression(this CfRule rule, int index)
        {
            return rule.GetExpression(index);
        }

        /// <summary>
        /// _conditionalObj is checked first, so FormatConditions is read only on a linked rule;
        /// null comes back if either is missing.
        /// </summary>
        public static Worksheet GetWorksheet(this CfRule rule)
        {
            if (rule._conditionalObj != null && rule.FormatConditions != null)
                return rule.FormatConditions._worksheet;
            return null;
        }

        public static FormatConditions GetFormatConditions(this CfRule rule)
        {
            if (rule._conditionalObj != null)
                return rule.FormatConditions;
            return null;
        }

        public static Expression GetExpressionByIndex(this CfRule rule, int index)
        {
            return rule.GetExpression(index);
        }

        public static bool ApplyEx(this CfRule rule, ref MatchData matchingData, ref CfExecutedResult result)
        {
            return rule.Apply(ref matchingData, ref result);
        }

        public static void ApplyFormatEx(this CfRule rule, ref MatchData matchingData, ref StyleFormat result)
        {
            rule.ApplyFormat(ref matchingData, ref result);
        }

        /// <summary>
        /// The as-cast also yields null when the owner is some other kind of conditional object.
        /// </summary>
        public static GrapeCity.Spreadsheet.ConditionalFormatting GetRangeItem(this CfRule rule)
        {
            if (rule._conditionalObj == null)
                return null;
            else
                return rule._conditionalObj as GrapeCity.Spreadsheet.ConditionalFormatting;
        }

        /// <summary>
        /// Searches only the first _itemLength entries of the owner's array and skips slots beyond
        /// that length; for example, items [A, B, null] with length 2 give 1 for B and -1 for a
        /// rule not among them.
        /// </summary>
        public static int GetConditionalFormattingIndex(this CfRule rule)
        {
            return Array.IndexOf(rule._conditionalObj._items, rule, 0, rule._conditionalObj._itemLength);
        }

        public static int GetPriority(this CfRule rule)
        {
            return rule._priority;
        }

        public static int GetValuesCount(this ColorScaleCfRule cfRule)
        {
            return ((CfRule)cfRule).ValuesCount;
        }

        public static void SetPriority(this CfRule cfRule, int priority)
        {
            cfRule._priority = priority;
        }

        public static void SetRangeItem(this CfRule cfRule, GrapeCity.Spreadsheet.ConditionalFormatting rangItem)
        {
            cfRule._conditionalObj = rangItem;
        }

        /// <summary>
        /// Stores a value straight into a fixed slot without formula handling. Index 0 goes to
        /// _value1 and index 1 to _value2. Index 2 goes to _value3 only for a three-colour
        /// ColorScaleCfRule. Every other case stores nothing and returns false; a two-colour scale
        /// at index 2 is one example.
        /// </summary>
        public static bool HoldValue(this BuiltInCfRule cfRule, int index, CfValue value)
        {
            switch (index)
            {
                case 0:
                    cfRule._value1 = value;
                    return true;
                case 1:
                    cfRule._value2 = value;
                    return true;
                case 2:
                    {
                        if (cfRule is ColorScaleCfRule)
                        {
                            ColorScaleCfRule colorCfRule = cfRule as ColorScaleCfRule;
                            if (colorCfRule._length == 3)
                            {
                                colorCfRule._value3 = value;
                                return true;
                            }
                        }
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// A value counts as temporary while it still holds a non-empty importing formula; the rule
        /// classes' SetValue overrides send such values to HoldValue.
        /// </summary>
        public static bool isTempValue(this CfValue value)
        {
            if (!string.IsNullOrEmpty(value._importingFormula)){
                return true;
            }
            return false;
        }

        /// <summary>
        /// The same two-part test used by GetWorksheet and GetWorkbook.
        /// </summary>
        public static bool IsAttachedWorksheet(this CfRule cfRule)
        {
            return cfRule._conditionalObj != null && cfRule.FormatConditions != null;
        }

        /// <summary>
        /// For each value that has a parsed expression, regenerates its formula text with the given
        /// engine, applies it with SetFormula and writes it back with SetValue; values without an
        /// expression are left alone.
        /// </summary>
        internal static void AdjustValueAfterRemoved(this CfRule cfRule,FormulaEngine formulaParser)
        {
            string formula = null;
            int valuesCount = cfRule.ValuesCount;
            for (int index = 0; index < valuesCount; index++)
            {
                var cfValue = cfRule.GetValue(index);
                if(cfValue._expression != null)
                {
                    formula = cfValue.GetFormula(formulaParser);
                    CfUtils.SetFormula(ref cfValue, formula, cfValue._type);
                    cfRule.SetValue(index,cfValue);
                }
            }
        }

        /// <summary>
        /// Returns null under the same conditions as GetWorksheet.
        /// </summary>
        public static Workbook GetWorkbook(this CfRule rule)
        {
            if (rule._conditionalObj != null && rule.FormatConditions != null)
                return rule.FormatConditions._worksheet.Workbook;
            return null;
        }

        public static string GetName(this CfIcon icon)
        {
            return icon._name;
        }
        
    }
}
