/*
 * Text input field whose value is an expression evaluated on each access and turned into display
 * text through the item's style. Multiline, Password, SpellCheck and MaxLength come from custom
 * properties and default to false or 0.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.InputField
{
    internal sealed class TextInputField : InputField, IInputTextField
    {
        public TextInputField(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }

        public object Value => EvaluateCustomPropertyAsObject(InputFieldProperties.Value, ExpressionInfo.EmptyString);

        /// <summary>
        /// Re-evaluates Value on every read, then formats it.
        /// </summary>
        public string ContentValue => FormatValue(Value);

        public bool Multiline => _reportItemDefinition.GetCustomPropertyAsBoolean(InputFieldProperties.Multiline, false);

        public bool Password => _reportItemDefinition.GetCustomPropertyAsBoolean(InputFieldProperties.Password, false);

        public bool SpellCheck => _reportItemDefinition.GetCustomPropertyAsBoolean(InputFieldProperties.SpellCheck, false);

        public int MaxLength => _reportItemDefinition.GetCustomPropertyAsInteger(InputFieldProperties.MaxLength, default);

        /// <summary>
        /// Unlike ContentValue, this is the raw value's ToString with no style formatting, or null
        /// when the value is null.
        /// </summary>
        public string DataElementValue => Value?.ToString();

        /// <summary>
        /// Checks run in order: null and DBNull give an empty string and strings pass through
        /// unformatted. An extended style applies its Format and Culture only when NeedsFormatting
        /// is set, otherwise ToString. Any other style is handed to the formatting service.
        /// </summary>
        private string FormatValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }

            if (value is string strValue)
            {
                return strValue;
            }

            IStyle style = Style;

            if (style is IStyleExtended myStyle)
            {
                return myStyle.NeedsFormatting ? TextFormat.ApplyFormat(value, myStyle.Format, myStyle.Culture) : value.ToString();
            }

            return FormattingService.Format(value, style);
        }

        /// <summary>
        /// Resolved from the item's service provider each time it is used.
        /// </summary>
        private IFormattingService FormattingService => (IFormattingService)GetService(typeof(IFormattingService));
    }
}
