using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies the ReportParameter to pass to a drillthrough report parameter.
    /// </summary>
    [Serializable]
    public sealed class Parameter : IValidateable
    {
        /// <summary>
        /// Starts as the empty-string expression, which Validate reports as a missing value until
        /// one is set.
        /// </summary>
        private ExpressionInfo _value = ExpressionInfo.EmptyString;
        /// <summary>
        /// Defaults to the expression "false", matching the DefaultValue(false) attribute, so a new
        /// parameter is passed to the target report.
        /// </summary>
        private ExpressionInfo _omit = ExpressionInfo.Parse("false");
        private string _name = "";

        ///<summary>
        /// Default constructor.
        ///</summary>
        public Parameter()
        {}

        /// <summary>
        /// Value of the parameter. Specified as a valid expression.
        /// </summary>
        public ExpressionInfo Value
        {
            get { return _value; }
            // Unlike Name and Omit, this setter accepts null unchecked; Validate therefore tests
            // Value for null before IsEmptyString.
            set { _value = value; }
        }

        /// <summary>
        /// Omits the generated parameter when the target report is run.
        /// </summary>
        [ExpressionBaseTypeAttribute(typeof(Boolean))]
        [DefaultValue(false)]
        public ExpressionInfo Omit
        {
            get { return _omit; }
            set
            {
                // Rejects non-boolean expressions at assignment time; Validate then checks the
                // stored expression again against the current context.
                ValidationUtils.ValidateBoolean(value);
                _omit = value;
            }
        }

        /// <summary>
        /// Name of the report parameter to pass to a sub report, for example "CustomerOrderDetails". Specified as text; not an expression.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Null is stored as "", so an unset name shows up in Validate as Length == 0
                // rather than as a null reference.
                if (value == null)
                    value = "";
                _name = value;
            }
        }
        #region IValidateable Members

        /// <include file='DocComments\ValidateInternal.xml' path='docs/method[@name="Validate(ValidationContext context)"]/*'/>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            var answer = new List<ValidationEntry>();

            // Both expression checks share the ParameterValueIsBadExpression key; the second
            // argument ("Value" or "Omit") tells the messages apart.
            ContextualValidationTools.CheckIfExpressionIsBad(Value, answer, context, DdrResources.ResourceKey.ParameterValueIsBadExpression, new object[] { Name, "Value", Value }, this);
            ContextualValidationTools.CheckIfExpressionIsBad(Omit, answer, context, DdrResources.ResourceKey.ParameterValueIsBadExpression, new object[] { Name, "Omit", Omit }, this);

            // Name is plain text, not an expression, so emptiness is the only check applied to it.
            if (Name.Length == 0)
            {
                answer.Add(new ValidationEntry(Severity.Error, DdrResources.GetString(DdrResources.ResourceKey.GeneralCanNotBeEmpty, "Parameter", "Name"), new InvalidOperationException(DdrResources.GetString(DdrResources.ResourceKey.GeneralCanNotBeEmpty, "Parameter", "Name")),
                                            this));
            }

            // A null or empty value is an error even when Omit is true.
            if (Value == null || Value.IsEmptyString)
            {
                answer.Add(new ValidationEntry(Severity.Error, DdrResources.GetString(DdrResources.ResourceKey.GeneralCanNotBeEmpty, "Parameter", "Value"), new InvalidOperationException(DdrResources.GetString(DdrResources.ResourceKey.GeneralCanNotBeEmpty, "Parameter", "Value")),
                                            this));
            }

            return answer.ToArray();
        }

        #endregion
    }
}
