using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel 
{
	#region DataLabel
	/// <summary>
	/// A DataLabel is a piece of visible information associated with a DataPoint.
	/// </summary>
    [Serializable]
    public sealed class DataLabel : IValidateable
	{
		#region Fields
		/// <summary>
		/// A new label starts hidden, at the default Position, with an empty Value expression.
		/// </summary>
		private bool _visible;
		private Position _position;
		private Style _style = new Style();
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		#endregion Fields

		#region Constructor
		/// <summary>
		/// Constructs a DataLabel object.
		/// </summary>
		public DataLabel() 
		{
		}
		#endregion Constructor

		#region Properties
		/// <summary>
		/// The visibility of the data label.
		/// </summary>
		public bool Visible
		{
			get {return this._visible;}
			set {this._visible = value;}
		}

		/// <summary>
		/// The specific style attributes of the data label.
		/// </summary>
		public Style Style
		{
			get {return this._style;}  
			set {this._style = value;}
		}

		/// <summary>
		/// The text to use for the DataLabel.
		/// </summary>
		public ExpressionInfo Value
		{
			get {return this._value;}
			set {this._value = value;}
		}

		/// <summary>
		/// The position of the DataLabel.
		/// </summary>
		public Position Position
		{
			get {return this._position;}
			set 
			{
				// An undefined Position value throws, and the stored position stays unchanged.
				Validator2.ValidateEnum(value, typeof(Position));
				this._position = value;
			}
		}
        #region Chart2010

        private System.Nullable<int> _rotation;

        /// <summary>
        /// Specifies the rotation angle for label text.
        /// </summary>
        public System.Nullable<int> Rotation
        {
            get { return _rotation; }
            set
            {
                // Rotation is limited to -90 through 90 degrees. Null is passed to the check as
                // is, so an unset rotation can be represented.
                Validator2.ValidateInteger(value, -90, 90);
                _rotation = value;
            }
        }
        #endregion Chart2010
		#endregion Properties

		#region IValidateable Members
		/// <summary>
		/// Returns the validation results.
		/// </summary>
		/// <param name="context">
		/// The context used to determine what validations to make and what data values come from.
		/// </param>
		/// <returns>The validation results.</returns>
		public ValidationEntry[] Validate(ValidationContext context) 
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList validationEntries = new ArrayList();
			// This reads Value.Expression, so Value must not be null when Validate runs, even
			// though its setter accepts null.
			ExpressionValidator.AddValidateEntry(this.Value, validationEntries, context, "InvalidUnnamedElementExpression", new object[] { "DataLabel", "Value", Value.Expression }, this);
			if (this.Style != null) validationEntries.AddRange(this.Style.Validate(context));

			return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
		}
		#endregion
	}
	#endregion DataLabel
}
