using System;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel.Chart;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Specifies one or more data labels for a data point that is plotted in a chart data region.
	/// </summary>
	[Serializable()]
	public sealed class DataLabel : IValidateable
	{
		/// <summary>
		/// Labels start hidden; the Value expression defaults to empty.
		/// </summary>
		private bool _visible = false;
		private Style _style = new Style();
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		private Position _position;
		/// <summary>
		/// Null means "no rotation set" and is kept apart from an explicit 0.
		/// </summary>
		private int? _rotation;

		public DataLabel()
		{
		}

		/// <summary>
		/// Gets or sets a value indicating whether the data label is visible for a data point.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this._visible;
			}
			set
			{
				this._visible = value;
			}
		}

		/// <summary>
		/// Gets or sets formatting information for the data label.
		/// </summary>
		public Style Style
		{
			get
			{
				return this._style;
			}
			set
			{
				this._style = value;
			}
		}

		/// <summary>
		/// Gets or sets the data value to use for each data label instance.
		/// </summary>
		public ExpressionInfo Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		/// <summary>
		/// Gets or sets the position of the data label for a data point that is plotted in a chart data region.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Position value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.Position"/> enumeration.
		/// </exception>
		public Position Position
		{
			get
			{
				return this._position;
			}
			set
			{
				ValidationUtils.ValidateEnum(value, typeof(Position));
				this._position = value;
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle of the data label for a data point that is plotted in a chart data region.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Rotation value is smaller than -90 or larger than 90.
		/// </exception>
		public int? Rotation
		{
			get
			{
				return this._rotation;
			}
			set
			{
				// Inclusive range: -90 and 90 are both allowed, and 91 throws before the field
				// changes.
				ValidationUtils.ValidateInteger(value, -90, 90);
				this._rotation = value;
			}
		}

        /// <summary>
        /// Validates the component and returns a list of ReportEntry instances describing validation errors and warnings
        /// </summary>
        /// <param name="context"><see cref="ValidationContext" /> instance containing information related to the parent report</param>
        /// <returns>Array of <see cref="ValidationEntry" /> instances describing validation errors</returns>
        /// <remarks>
        /// Derived classes can override this method to customize validation of an instance of the class, e.g. to add extra checks of property values or do some other customization. Custom validation code should first call the base implementation of the method and then validate any specific conditions related to the custom object.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">Thrown if the passed context value is null</exception>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList results = new ArrayList();

            // Value is read without a null check; the message uses the raw expression text, unlike
            // the property-name-only messages.
            ContextualValidationTools.CheckIfExpressionIsBad(
                this.Value, results,
                context, DdrResources.ResourceKey.DdlcErrInExpressionProperty,
                new object[] { "DataLabel", "Value", this.Value.Expression }, this);

            // Style is optional; null adds no entries.
            if (this.Style != null)
                results.AddRange(this.Style.Validate(context));

            return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
        }
	}
}
