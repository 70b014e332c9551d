using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the label to be displayed in association with this <see cref="DataPoint"/>.
	/// </summary>
	[System.Serializable]
	public sealed class DataLabel : IValidateable
	{
		#region Public constructors

		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets a Boolean indicating whether to display the label.
		/// </summary>
		public bool Visible { get { return _visible; } set { _visible = value; } }

		/// <summary>
		/// Gets or sets the style of the label.
		/// </summary>
		/// <remarks>For z data areas (bars in dot charts), font size defaults to 8pt.</remarks>
		public Style Style { get { return _style; } set { _style = value; } }

		/// <summary>
		/// Gets or sets an expression that represents the contents of the label.
		/// </summary>
		/// <remarks>For Bubble Chart &amp; Scatter Chart, the value is treated as the Y value, not the size value.
		/// For Bubble Chart, the "Size" is the Z value.</remarks>
		public ExpressionInfo Value { get { return _value; } set { _value = value; } }

		/// <summary>
		/// Gets or sets an expression for the location to display the data label, this may 
		/// be inside or outside of the plot area.
		/// </summary>
		/// <exception cref="System.ArgumentException">Attempting to set an invalid <c>Position</c> value.</exception>
		public Position Position
		{
			get { return _position; }
			set
			{
				ArgumentValidator.ValidateEnum( value, typeof( Position ) );
				_position = value;
			}
		}

		/// <summary>
		/// Gets or sets an expression for a value specifying the degree of rotation of the data label in a 2D chart.
		/// </summary>
		public int? Rotation
		{
			get { return _rotation; }
			set
			{
				// Null is allowed for "not set"; a set value must lie in -90..90.
				ArgumentValidator.ValidateInteger( value, -90, 90 );
				_rotation = value;
			}
		}

		/// <summary>
		/// Validates the DataLabel.
		/// </summary>
		/// <param name="context">The <see cref="ValidationContext"/> to use for validation.</param>
		/// <exception cref="System.ArgumentNullException">Parameter value cannot be <c>null</c>.</exception>
		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new System.ArgumentNullException( nameof( context ) );
			}

			var entries = new ArrayList();

			// Value is read without a null check, so Validate needs a non-null Value; it starts as
			// the empty string expression.
			ReportComponentChecks.AddWarning( Value, entries, context, "InvalidUnnamedElementExpression", new object[]{ "DataLabel", "Value", Value.Expression }, this );

			if( Style != null )
			{
				entries.AddRange( Style.Validate( context ) );
			}

			return (ValidationEntry[])entries.ToArray( typeof( ValidationEntry ) );
		}

		#endregion

		#region Fields
		private bool _visible;
		private Style _style = new Style();
		/// <summary>
		/// Starts as the empty string expression, which Validate relies on.
		/// </summary>
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		private Position _position;
		private int? _rotation;
		#endregion
	}
}
