/*
 * Check box input field whose checked state is an expression evaluated from the custom report
 * item's properties and whose check style is read as an enum, defaulting to Check.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Json;

namespace GrapeCity.QuaveRen.Rendering.Components.InputField
{
    internal sealed class CheckBoxInputField : InputField, IInputCheckBoxField
    {
        public CheckBoxInputField(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
        {
        }


        /// <summary>
        /// Evaluated on every read; when the property is absent, the string "false" serves as the
        /// default expression.
        /// </summary>
        public bool Checked => EvaluateCustomPropertyAsBoolean("Checked", "false");

        /// <summary>
        /// Reads the cached definition, which is set only by the base class's
        /// IReportItem.Initialize, whereas Checked casts ReportItemDefinition on each call.
        /// </summary>
        public CheckStyle CheckStyle => _reportItemDefinition.GetCustomPropertyAsEnum("CheckStyle", CheckStyle.Check);
          
        public string DataElementValue => null;

        private bool EvaluateCustomPropertyAsBoolean(string propertyName, ExpressionInfo defaultValue)
        {
            var expression = (ReportItemDefinition as PageReportModel.CustomReportItem).GetCustomPropertyAsExpression(propertyName, defaultValue);
            return ExpressionEvaluator.Evaluate(expression, false);
        }
    }
}
