using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes a text box control with check box.
    /// </summary>
    [ResourceDisplayName("CheckBoxDisplayName")]
    [System.ComponentModel.ToolboxItem(false)]
    public sealed class CheckBox : TextItem
    {
        public CheckBox()
        {
            // Starts as the literal text of bool.FalseString, so new check boxes show unchecked.
            Checked = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.FromString(bool.FalseString);
            CheckAlignment = CheckAlignment.MiddleLeft;
        }

        /// <summary>
        /// Determines the Check Box alignment.
        /// </summary>
        public CheckAlignment CheckAlignment { get; set;}

        /// <summary>
        /// Boolean expression that stores the checked value for the checkbox.
        /// </summary>
        public ExpressionInfo Checked { get; set; }

        /// <summary>
        /// Expression for the check box text. 
        /// </summary>
        public ExpressionInfo Text
        {
            // Text is stored in the base Value property. The hiding private Value keeps that name
            // off the public CheckBox surface but reads the same storage.
            get => base.Value;
            set => base.Value = value;
        }

        /// <summary>
        /// Overriden Value property since it is not used in checkbox. 
        /// </summary>
        private new ExpressionInfo Value
        {
            get => base.Value;
            set => base.Value = value;
        }

        /// <summary>
        /// Gets the collection of expressions that belong to the specific item. 
        /// </summary>
        /// <returns>Array of <see cref="T:GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo" />.</returns>
        public override ExpressionInfo[] GetExpressions()
        {
            var templ = base.GetExpressions();
            // The result is the base expressions followed by Checked and then Text. For 5 base
            // expressions the array has length 7, with Checked at index 5 and Text at 6. Text is
            // the base Value, so it may already be among the base expressions.
            var length = templ.Length + 2;
            var array = new ExpressionInfo[length];
            templ.CopyTo(array, 0);
            array[length - 2] = Checked;
            array[length - 1] = Text;
            return array;
        }

        /// <summary>
        /// Validates report model.
        /// </summary>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            var entries = new List<ValidationEntry>();
            // Checked and Text use the InvalidCheckBoxExpression message, not the unnamed-element
            // one, and are reported before the base item's entries.
            ReportValidationHelpers.AddExpressionWarning(Checked, entries, context, "InvalidCheckBoxExpression", new object[3]
            {
                "CheckBox",
                "Checked",
                Checked
            }, this);
            ReportValidationHelpers.AddExpressionWarning(Text, entries, context, "InvalidCheckBoxExpression", new object[3]
            {
                "CheckBox",
                "Text",
                Text
            }, this);
            entries.AddRange(base.Validate(context));
            return entries.ToArray();
        }
    }
}
