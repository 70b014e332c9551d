using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Validation;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specification of the linestyle and whether the box has a border. If the border property is omitted, then no border is drawn for the box.
    /// </summary>
    [System.Serializable]
    public sealed class BorderStyle : IValidateable, System.ICloneable
    {
        /// <summary>
        /// Extra value accepted besides the BorderDrawingStyle members, so a side can be set to
        /// "Transparent" without failing the enum check.
        /// </summary>
        private static readonly string[] AdditionalStyles = new[] { "Transparent" };

        /// <summary>
        /// Shallow copy: the clone shares the same ExpressionInfo instances, so it goes through the
        /// fields and skips the setter checks.
        /// </summary>
        object System.ICloneable.Clone() => new BorderStyle { 
            _default = _default, 
            _left = _left, 
            _right = _right, 
            _top = _top, 
            _bottom = _bottom,
        };

        /// <summary>
        /// Every side starts as "Inherit", so a new BorderStyle draws nothing of its own and takes
        /// its style from the parent.
        /// </summary>
        private ExpressionInfo _default = (ExpressionInfo)"Inherit";

        /// <summary>
        ///  The default border style for all borders of the box.
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Default
        {
            get { return _default; } 
            set 
            {
                // Validate before assigning so a rejected value leaves the old style in place.
                ValidateValue(value);
                _default = value; 
            }
        }
        
        private ExpressionInfo _left = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Specification of the left border line style.
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Left
        {
            get { return _left; }
            set
            {
                ValidateValue(value);
                _left = value;
            }
        }

        private ExpressionInfo _right = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Specification of the right border line style.
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Right
        {
            get { return _right; }
            set
            {
                ValidateValue(value);
                _right = value;
            }
        }

        private ExpressionInfo _top = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Specification of the top border line style.
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Top
        {
            get { return _top; }
            set
            {
                ValidateValue(value);
                _top = value;
            }
        }

        private ExpressionInfo _bottom = (ExpressionInfo)"Inherit";

        /// <summary>
        /// Specification of the bottom border line style.
        /// </summary>
        [ExpressionBaseType(typeof(BorderDrawingStyle))]
        public ExpressionInfo Bottom
        {
            get { return _bottom; } 
            set
            {
                ValidateValue(value);
                _bottom = value;
            }
        }

        /// <summary>
        /// Shared by all five setters: an inherited value skips the check, anything else must name
        /// a BorderDrawingStyle member or "Transparent".
        /// </summary>
        private static void ValidateValue(ExpressionInfo value)
        {
            if (!value.IsInheritedValue())
                ArgumentValidator.ValidateEnum(value, typeof(BorderDrawingStyle), AdditionalStyles);
        }

        /// <summary>
        /// Verifies that the object instance has a valid structure and value.
        /// </summary>
        /// <param name="context">A ValidationContext instance that specifies information about the validation operation.</param>
        /// <returns>A validation result.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new System.ArgumentNullException(nameof(context));

            // Setters already reject bad constants; this pass only adds warnings for expressions,
            // in the fixed order Default, Bottom, Top, Left, Right.
            List<ValidationEntry> entries = new List<ValidationEntry>();
            ReportComponentChecks.AddWarning(Default, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Default", Default }, this);
			ReportComponentChecks.AddWarning(Bottom, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Bottom", Bottom }, this);
            ReportComponentChecks.AddWarning(Top, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Top", Top }, this);
            ReportComponentChecks.AddWarning(Left, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Left", Left }, this);
            ReportComponentChecks.AddWarning(Right, entries, context, "InvalidUnnamedElementExpression", new object[] { "BorderStyle", "Right", Right }, this);
            return entries.ToArray();
        }
    }
}
