/*
 * Translates an input field in both directions between its report-definition form and the
 * InputField design object. The report-definition form is a custom report item with named custom
 * properties. Each direction first copies the settings shared by all report items, then maps each
 * named property. Reading parses expression text into enums, booleans or an integer, with
 * defaults, and writing turns values back into expression text. The same name constants key both
 * directions, so renaming one breaks round trips. Check size travels through the item's font size,
 * and only for check boxes.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Json.Mapper;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
#line 6 "Rdl/Serialization/InputField.tt"
    internal static class
#line default
#line hidden
    InputFieldMapper
    {
#line 6 "Serialization/InputField.tt"
#region Constants

        /// <summary>
        /// Custom property names under which each input field setting is stored on the report item.
        /// Reading looks them up and writing adds them under these same names.
        /// </summary>
        internal const string
#line default
#line hidden
        CheckedProperty = "Checked";
        internal const string
#line 6 "Rdl/Serialization/InputField.tt"
 CheckStyleProperty = "CheckStyle";
        internal const string
#line default
#line hidden
FieldNameProperty = "FieldName";
        internal const string
#line 8 "Rdl/Serialization/InputField.tt"
InputTypeProperty = "InputType";
        internal const string
#line default
#line hidden
MaxLengthProperty = "MaxLength";
        internal const string
#line 10 "Rdl/Serialization/InputField.tt"
 MultilineProperty = "Multiline";
        internal const string
#line default
#line hidden
PasswordProperty = "Password";
        internal const string
#line 12 "Rdl/Serialization/InputField.tt"
 ReadonlyProperty = "Readonly";
        internal const string
#line default
#line hidden
RequiredProperty = "Required";
        internal const string
#line 14 "Rdl/Serialization/InputField.tt"
 SpellCheckProperty = "SpellCheck";
        internal const string
#line default
#line hidden
ValueProperty = "Value";
        #endregion
#line 16 "Rdl/Serialization/InputField.tt"

          /// <summary>
          /// Builds an InputField from a custom report item. Each SetIfNotNull call hands the
          /// property stored under one constant to a setter lambda.
          /// </summary>
          public static InputField Convert(CustomReportItem reportItem)
        {
            var inputField = new InputField();
            // Shared report item settings are copied before the input-specific properties are
            // applied.
            inputField.ConvertReportItem(reportItem);

            // Checked and Value keep the raw expression, while enum and boolean settings fall back
            // to the ReportDefaults value passed to their converter. MaxLength parses the
            // expression's constant string: "20" gives 20, while "abc" fails TryParse and sets
            // MaxLength to null.
            reportItem.CustomProperties
                .SetIfNotNull(CheckedProperty, ei => inputField.Checked = ei)
                .SetIfNotNull(CheckStyleProperty, ei => inputField.CheckStyle = ei.ToEnum<CheckStyle>(ReportDefaults.CheckStyle))
                .SetIfNotNull(FieldNameProperty, ei => inputField.FieldName = (string)ei)
                .SetIfNotNull(InputTypeProperty, ei => inputField.InputType = ei.ToEnum<InputType>(ReportDefaults.InputType))
                .SetIfNotNull(MaxLengthProperty, ei => { int result; inputField.MaxLength = int.TryParse(ei.EvalConstString(), out result) ? result : new int?(); })
                .SetIfNotNull(MultilineProperty, ei => inputField.Multiline = ei.ToBoolean(ReportDefaults.Multiline))
                .SetIfNotNull(PasswordProperty, ei => inputField.Password = ei.ToBoolean(ReportDefaults.Password))
                .SetIfNotNull(ReadonlyProperty, ei => inputField.Readonly = ei.ToBoolean(ReportDefaults.Readonly))
                .SetIfNotNull(RequiredProperty, ei => inputField.Required = ei.ToBoolean(ReportDefaults.Required))
                .SetIfNotNull(SpellCheckProperty, ei => inputField.SpellCheck = ei.ToBoolean(ReportDefaults.SpellCheck))
                .SetIfNotNull(ValueProperty, ei => inputField.Value = ei);

            // An unset InputType counts as the default type here. A check box takes its CheckSize
            // from the font size, and an inherited font size yields ReportDefaults.CheckSize
            // instead. Other input types leave CheckSize unset.
            if ((inputField.InputType ?? ReportDefaults.InputType) == InputType.CheckBox)
                inputField.CheckSize = reportItem.Style.FontSize.IsInheritedValue() ? ReportDefaults.CheckSize : reportItem.Style.FontSize;

            return inputField;
        }

#line 41 "Rdl/Serialization/InputField.tt"
          /// <summary>
          /// Builds a custom report item from an InputField, the reverse of the conversion above.
          /// </summary>
          public static CustomReportItem Convert(InputField inputField)
        {
            var reportItem = new CustomReportItem();
            reportItem.ConvertReportItem(inputField);

            // The item type is derived from the input field's own Type through
            // GetCustomReportItemRomType rather than fixed.
            reportItem.Type = inputField.Type.GetCustomReportItemRomType();

            // Each value is written as expression text, so enums and booleans become their
            // ToString text. An unset MaxLength or InputType, being nullable, turns into an empty
            // string rather than null.
            var customProperties = new CustomPropertyDefinitionCollection()
                                        .AddIfNotNullOrEmpty(CheckedProperty, inputField.Checked)
                                        .AddIfNotNullOrEmpty(CheckStyleProperty, (ExpressionInfo)inputField.CheckStyle.ToString())
                                        .AddIfNotNullOrEmpty(FieldNameProperty, (ExpressionInfo)inputField.FieldName)
                                        .AddIfNotNullOrEmpty(InputTypeProperty, (ExpressionInfo)inputField.InputType.ToString())
                                        .AddIfNotNullOrEmpty(MaxLengthProperty, (ExpressionInfo)inputField.MaxLength.ToString())
                                        .AddIfNotNullOrEmpty(MultilineProperty, (ExpressionInfo)inputField.Multiline.ToString())
                                        .AddIfNotNullOrEmpty(PasswordProperty, (ExpressionInfo)inputField.Password.ToString())
                                        .AddIfNotNullOrEmpty(ReadonlyProperty, (ExpressionInfo)inputField.Readonly.ToString())
                                        .AddIfNotNullOrEmpty(RequiredProperty, (ExpressionInfo)inputField.Required.ToString())
                                        .AddIfNotNullOrEmpty(SpellCheckProperty, (ExpressionInfo)inputField.SpellCheck.ToString())
                                        .AddIfNotNullOrEmpty(ValueProperty, inputField.Value);

            // The collected properties are appended to whatever the item already holds after
            // ConvertReportItem.
            reportItem.CustomProperties.AddRange(customProperties);

            // Mirrors the read side: for a check box the check size is written into the font size,
            // falling back to ReportDefaults.CheckSize when unset. This is why reading treats the
            // font size as the check size.
            if ((inputField.InputType ?? ReportDefaults.InputType) == InputType.CheckBox)
                reportItem.Style.FontSize = inputField.CheckSize ?? ReportDefaults.CheckSize;

            return reportItem;
        }

#line default
#line hidden
    }
}
