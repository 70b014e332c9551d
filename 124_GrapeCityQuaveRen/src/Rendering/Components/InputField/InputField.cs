/*
 * Abstract base for form input fields rendered from custom report items, together with the custom
 * property names they look up. Every field property is read from the definition's custom
 * properties on each access, with a default supplied for each. The cached _reportItemDefinition is
 * assigned only when Initialize is called through the IReportItem interface, so getters that use
 * it depend on that call. FieldName instead casts the definition again and evaluates the property
 * as an expression.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Json;

namespace GrapeCity.QuaveRen.Rendering.Components.InputField
{
    internal abstract class InputField : ReportItem, ICustomReportItem, IInputFieldWithTabIndex
    {
        protected QuaveRen.PageReportModel.CustomReportItem _reportItemDefinition;
        public InputField(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }

        /// <summary>
        /// Runs the base Initialize before caching, so ReportItemDefinition is populated before it
        /// is cast and stored.
        /// </summary>
        void IReportItem.Initialize(IDataScope dataContext, IPropertyBag properties)
        {
            Initialize(dataContext, properties);
            _reportItemDefinition = ReportItemDefinition as PageReportModel.CustomReportItem;
        }

        public CustomData CustomData => null;

        public string DataElementValue { get; }

        /// <summary>
        /// The property is treated as an expression, evaluated, and turned into text with ToString;
        /// its default is the empty-string expression.
        /// </summary>
        public string FieldName => EvaluateCustomPropertyAsObject(InputFieldProperties.FieldName, ExpressionInfo.EmptyString).ToString();

        public bool ReadOnly => _reportItemDefinition.GetCustomPropertyAsBoolean(InputFieldProperties.Readonly, false);

        public bool Required => _reportItemDefinition.GetCustomPropertyAsBoolean(InputFieldProperties.Required, false);

        public InputType Type => _reportItemDefinition.GetCustomPropertyAsEnum(InputFieldProperties.InputType, InputType.Text);

        /// <summary>
        /// TabIndex defaults to 0.
        /// </summary>
        public int TabIndex => _reportItemDefinition.GetCustomPropertyAsInteger(InputFieldProperties.TabIndex, default);

        protected object EvaluateCustomPropertyAsObject(string propertyName, ExpressionInfo defaultValue)
        {
            // Fetches the named custom property as an expression, with defaultValue as the
            // fallback, and evaluates it through the item's ExpressionEvaluator, returning the raw
            // object.
            var expression = (ReportItemDefinition as PageReportModel.CustomReportItem).GetCustomPropertyAsExpression(propertyName, defaultValue);
            return ExpressionEvaluator.Evaluate(expression);
        }
    }

    /// <summary>
    /// Custom property names shared by the input field classes; each must match the key used in the
    /// report definition.
    /// </summary>
    internal class InputFieldProperties
    {
        public const string FieldName = "FieldName";
        public const string Readonly = "Readonly";
        public const string Required = "Required";
        public const string InputType = "InputType";
        public const string TabIndex = "TabIndex";
        public const string Text = "Text";
        public const string Checked = "Checked";
        public const string Multiline = "Multiline";
        public const string Password = "Password";
        public const string Value = "Value";
        public const string CheckStyle = "CheckStyle";
        public const string SpellCheck = "SpellCheck";
        public const string MaxLength = "MaxLength";
    }
}
