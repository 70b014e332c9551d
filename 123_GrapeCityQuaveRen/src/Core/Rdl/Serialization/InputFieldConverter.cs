/*
 * Translates an input field between the report object model's CustomReportItem, where its settings
 * travel as named custom properties, and the InputField design object. Reading applies each known
 * property through SetIfNotNullAndRemove, converting text to enums, integers or booleans, and then
 * runs the shared ConvertReportItem step. Writing runs ConvertReportItem first, sets the item
 * type, and then adds the properties back under the same names. For check boxes, the check size is
 * stored in the item's style font size rather than as a custom property.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using RptCheckStyle = GrapeCity.QuaveRen.Rdl.Json.Design.CheckStyle;
using RptInputType = GrapeCity.QuaveRen.Rdl.Json.Design.InputType;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class InputFieldConverter
    {
        /// <summary>
        /// Both Convert methods use these property names, so renaming one would stop existing
        /// reports from being read back into the matching InputField member.
        /// </summary>
        internal const string Checked = "Checked";
        internal const string CheckStyle = "CheckStyle";
        internal const string FieldName = "FieldName";
        internal const string InputType = "InputType";
        internal const string TabIndex = "TabIndex";
        internal const string MaxLength = "MaxLength";
        internal const string Multiline = "Multiline";
        internal const string Password = "Password";
        internal const string Readonly = "Readonly";
        internal const string Required = "Required";
        internal const string SpellCheck = "SpellCheck";
        internal const string Value = "Value";

        /// <summary>
        ///  Converts the ROM <see cref="CustomReportItem"/> to an <see cref="InputField"/>.
        /// </summary>
        /// <param name="reportItem">The data source in one implementation of the RDL report object model.</param>
        /// <returns>A <see cref="InputField"/> object generated from the data source.</returns>
        public static InputField Convert(CustomReportItem reportItem)
        {
            var inputField = new InputField();
            // Enum, integer and boolean conversions are given ReportDefaults2 values as their
            // fallback argument, while Checked and Value keep the raw expression. MaxLength is
            // evaluated as a constant string and kept only if it parses as an integer, so "20"
            // gives 20 and "abc" gives null.
            reportItem.CustomProperties
            .SetIfNotNullAndRemove(Checked, x => inputField.Checked = x)
            .SetIfNotNullAndRemove(CheckStyle, x => inputField.CheckStyle = x.ToEnum<RptCheckStyle>(ReportDefaults2.CheckStyle))
            .SetIfNotNullAndRemove(FieldName, x => inputField.FieldName = (string)x)
            .SetIfNotNullAndRemove(InputType, x => inputField.InputType = x.ToEnum<RptInputType>(ReportDefaults2.InputType))
            .SetIfNotNullAndRemove(TabIndex, x => inputField.TabIndex = x.ToInt32(ReportDefaults2.TabIndex))
            .SetIfNotNullAndRemove(MaxLength, x => inputField.MaxLength = int.TryParse(x.EvalConstString(), out int max) ? (int?)max : null)
            .SetIfNotNullAndRemove(Multiline, x => inputField.Multiline = x.ToBoolean(ReportDefaults2.Multiline))
            .SetIfNotNullAndRemove(Password, x => inputField.Password = x.ToBoolean(ReportDefaults2.Password))
            .SetIfNotNullAndRemove(Readonly, x => inputField.Readonly = x.ToBoolean(ReportDefaults2.Readonly))
            .SetIfNotNullAndRemove(Required, x => inputField.Required = x.ToBoolean(ReportDefaults2.Required))
            .SetIfNotNullAndRemove(SpellCheck, x => inputField.SpellCheck = x.ToBoolean(ReportDefaults2.SpellCheck))
            .SetIfNotNullAndRemove(Value, x => inputField.Value = x);

            ReportConverter.ConvertReportItem(inputField, reportItem);

            // A null InputType counts as the default type in this check. For a check box,
            // CheckSize takes the font size unless that size is inherited, in which case
            // ReportDefaults2.CheckSize is used.
            if ((inputField.InputType ?? ReportDefaults2.InputType) == RptInputType.CheckBox)
                inputField.CheckSize = reportItem.Style.FontSize.IsInheritedValue() ? ReportDefaults2.CheckSize : reportItem.Style.FontSize;

            return inputField;
        }

        /// <summary>
        ///  Converts the <see cref="InputField"/> to a ROM <see cref="CustomReportItem"/>.
        /// </summary>
        /// <param name="inputField">The data source in RDL's original object model.</param>
        /// <returns>A <see cref="CustomReportItem"/> object generated from the data source.</returns>
        public static CustomReportItem Convert(InputField inputField)
        {
            var reportItem = new CustomReportItem();

            ReportConverter.ConvertReportItem(reportItem, inputField);

            // This assignment comes after ConvertReportItem, so the type from
            // GetCustomReportItemRomType is the one the item keeps.
            reportItem.Type = ReportConverter.GetCustomReportItemRomType(inputField.Type);

            // Non-string members are turned into text before the cast to ExpressionInfo. For a
            // nullable member without a value, such as MaxLength, ToString returns an empty
            // string, so the cast receives empty text rather than null.
            reportItem.CustomProperties.AddRange(new CustomPropertyDefinitionCollection()
            .AddIfNotNullOrEmpty(Checked, inputField.Checked)
            .AddIfNotNullOrEmpty(CheckStyle, (ExpressionInfo)inputField.CheckStyle.ToString())
            .AddIfNotNullOrEmpty(FieldName, (ExpressionInfo)inputField.FieldName)
            .AddIfNotNullOrEmpty(InputType, (ExpressionInfo)inputField.InputType.ToString())
            .AddIfNotNullOrEmpty(TabIndex, (ExpressionInfo)inputField.TabIndex.ToString())
            .AddIfNotNullOrEmpty(MaxLength, (ExpressionInfo)inputField.MaxLength.ToString())
            .AddIfNotNullOrEmpty(Multiline, (ExpressionInfo)inputField.Multiline.ToString())
            .AddIfNotNullOrEmpty(Password, (ExpressionInfo)inputField.Password.ToString())
            .AddIfNotNullOrEmpty(Readonly, (ExpressionInfo)inputField.Readonly.ToString())
            .AddIfNotNullOrEmpty(Required, (ExpressionInfo)inputField.Required.ToString())
            .AddIfNotNullOrEmpty(SpellCheck, (ExpressionInfo)inputField.SpellCheck.ToString())
            .AddIfNotNullOrEmpty(Value, inputField.Value));

            // This mirrors the reading side: the check size goes into the style font size, with
            // ReportDefaults2.CheckSize used when CheckSize is null.
            if ((inputField.InputType ?? ReportDefaults2.InputType) == RptInputType.CheckBox)
                reportItem.Style.FontSize = inputField.CheckSize ?? ReportDefaults2.CheckSize;

            return reportItem;
        }
    }
}
