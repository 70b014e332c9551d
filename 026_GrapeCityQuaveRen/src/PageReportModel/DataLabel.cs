using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Describes data label of data point on chart.
	/// </summary>
    [Serializable]
    public sealed class DataLabel : IValidateable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataLabel"/> class.
		/// </summary>
		public DataLabel()
		{
		}

		#region Properties

        private bool _visible;
        /// <summary>
        /// Value starts as the empty-string expression. Validate reads Value.Expression without a
        /// null check, so assigning null would make Validate throw.
        /// </summary>
        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _value = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString;
        private Position _position;
        /// <summary>
        /// Null means no rotation was set. Otherwise the value must lie between -90 and 90 degrees.
        /// </summary>
        private int? _rotation;
        private Style _style = new Style();

        /// <summary>
        /// Defines visibility of data label.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Defines style of data label.
        /// </summary>
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }
        
        /// <summary>
        /// Value of data label.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Label position.
        /// </summary>
        public Position Position
        {
            get { return _position; }
            set
            {
                Validator2.ValidateEnum(value, typeof(Position));
                _position = value;
            }
        }

        /// <summary>
        /// Defines clockwise rotation angle of data label text.
        /// </summary>
        public int? Rotation
        {
            get { return _rotation; }
            set
            {
                // A range of -90 to 90 inclusive, e.g. 45 is accepted and 120 is rejected.
                Validator2.ValidateInteger(value, -90, 90);
                _rotation = value;
            }
        }

        #endregion

        /// <summary>
        /// Validates report model.
        /// </summary>
        /// <param name="context"><see cref="T:ValidationContext"/> instance is used to control
        /// validation procedure depending on assebly version and custom validation flag.</param>
        /// <returns><see cref="T:ValidationEntry"/> instancies which describe invalid elements in the report model.
        /// Returns empty array of entries if no invalid elements found.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList entries = new ArrayList();
            // Unlike the Axis warnings, this passes the expression text (Value.Expression) rather
            // than the ExpressionInfo object into the message.
            ReportValidationHelpers.AddExpressionWarning(Value, entries, context, "InvalidUnnamedElementExpression", new object[] { "DataLabel", "Value", Value.Expression }, this);
            if (Style != null)
                entries.AddRange(Style.Validate(context));
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
	}
}
