/*
 * Provides the runtime renderers for form input fields placed in a report as custom report items:
 * a checkbox and a text field share a base class that reads their settings from the item's custom
 * properties. After IReportItem.Initialize runs, the base caches the definition as a
 * CustomReportItem, and fixed settings are read from that cache. Expression-driven values such as
 * FieldName, Value and Checked are evaluated through ExpressionEvaluator on every property access,
 * so each read evaluates again.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using CustomData = GrapeCity.QuaveRen.Extensibility.Rendering.CustomData;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class CheckBoxField : InputFieldBase, IInputCheckBoxField
    {
        public CheckBoxField(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }
        /// <summary>
        /// Evaluated on each read; the literal expression "false" is passed as the default when the
        /// item has no Checked property.
        /// </summary>
        public bool Checked => EvaluateBooleanProperty("Checked", (ExpressionInfo)"false");
        public CheckStyle CheckStyle => customReportItem.GetCustomPropertyAsEnum<CheckStyle>("CheckStyle", CheckStyle.Check);
        /// <summary>
        /// Declared on this class, so code holding a CheckBoxField reference gets null here instead
        /// of the base member's value.
        /// </summary>
        public string DataElementValue => null;

        /// <summary>
        /// Same lookup as the base EvaluateProperty, but it calls the Evaluate overload whose
        /// result is returned as a bool, passing false as its second argument.
        /// </summary>
        private bool EvaluateBooleanProperty(string propertyName, ExpressionInfo defaultValue)
        {
            var info = (ReportItemDefinition as CustomReportItem)?.GetCustomPropertyAsExpression(propertyName, defaultValue);
            return ExpressionEvaluator.Evaluate(info, false);
        }
    }

    /// <summary>
    /// Base for input field renderers. Members that read customReportItem need
    /// IReportItem.Initialize to have run first and the definition to be a CustomReportItem;
    /// otherwise the field is still null.
    /// </summary>
    internal abstract class InputFieldBase : ReportItemRendererBase, ICustomReportItem, IInputField
    {
        protected CustomReportItem customReportItem;
        private readonly string dataElementValue;
        public InputFieldBase(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }
        /// <summary>
        /// Caches the cast once, so the property getters below can use customReportItem without
        /// repeating it.
        /// </summary>
        void IReportItem.Initialize(IDataScope dataContext, IPropertyBag properties)
        {
            Initialize(dataContext, properties);
            customReportItem = ReportItemDefinition as CustomReportItem;
        }

        public CustomData CustomData => null;
        public string DataElementValue => dataElementValue;
        /// <summary>
        /// Evaluates the FieldName expression, falling back to an empty-string expression, and
        /// converts the result to text.
        /// </summary>
        public string FieldName => EvaluateProperty("FieldName", ExpressionInfo.EmptyString).ToString();
        /// <summary>
        /// The key is spelled "Readonly", matching CustomPropertyNames.Readonly rather than the
        /// property name.
        /// </summary>
        public bool ReadOnly => customReportItem.GetCustomPropertyAsBoolean("Readonly", false);
        public bool Required => customReportItem.GetCustomPropertyAsBoolean("Required", false);
        public InputType Type => customReportItem.GetCustomPropertyAsEnum<InputType>("InputType", InputType.Text);
        /// <summary>
        /// Unlike the cached field, this reads ReportItemDefinition again through a
        /// null-conditional cast, so info is null when the definition is not a CustomReportItem.
        /// </summary>
        protected object EvaluateProperty(string propertyName, ExpressionInfo defaultValue)
        {
            var info = (ReportItemDefinition as CustomReportItem)?.GetCustomPropertyAsExpression(propertyName, defaultValue);
            return ExpressionEvaluator.Evaluate(info);
        }
    }
    /// <summary>
    /// Holds the same custom property keys that the members above pass as string literals, so a
    /// renamed key has to change in both places.
    /// </summary>
    internal class CustomPropertyNames
    {
        public const string FieldName = "FieldName";
        public const string Readonly = "Readonly";
        public const string Required = "Required";
        public const string InputType = "InputType";
        public const string Text = "Text";
        public const string Checked = "Checked";
        public const string Multiline = "Multiline";
        public const string Password = "Password";
        public const string Value = "Value";
        public const string CheckStyle = "CheckStyle";
        public const string SpellCheck = "SpellCheck";
        public const string MaxLength = "MaxLength";
    }
    internal sealed class TextField : InputFieldBase, IInputTextField
    {
        public TextField(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }
        /// <summary>
        /// This is the raw evaluated value. ContentValue formats it for display, while
        /// DataElementValue only calls ToString on it.
        /// </summary>
        public object Value => EvaluateProperty("Value", ExpressionInfo.EmptyString);
        public string ContentValue => FormatValue(Value);
        public bool Multiline => customReportItem.GetCustomPropertyAsBoolean("Multiline", false);
        public bool Password => customReportItem.GetCustomPropertyAsBoolean("Password", false);
        public bool SpellCheck => customReportItem.GetCustomPropertyAsBoolean("SpellCheck", false);
        /// <summary>
        /// Returns 0 when the MaxLength property is absent.
        /// </summary>
        public int MaxLength => customReportItem.GetCustomPropertyAsInteger("MaxLength", 0);
        public string DataElementValue => Value?.ToString();

        /// <summary>
        /// Null, DBNull and strings skip formatting: the first two become empty text, and a string
        /// is returned unchanged. Other values go to the formatting service when Style lacks the
        /// extended interface. With that interface, they are formatted with its Format and Culture
        /// only when NeedsFormatting is true; otherwise plain ToString is used.
        /// </summary>
        private string FormatValue(object value)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case System.DBNull _:
                    return string.Empty;
                case string s:
                    return s;
            }

            if (!(Style is IStyleExtended styleExt))
            {
                return FormattingService.Format(value, Style);
            }
            return styleExt.NeedsFormatting ?
                ValueFormatter.ApplyFormat(value, styleExt.Format, styleExt.Culture) :
                value.ToString();
        }
        /// <summary>
        /// Resolved through GetService each time it is read.
        /// </summary>
        private IFormattingService FormattingService => (IFormattingService)GetService(typeof(IFormattingService));
    }
}
