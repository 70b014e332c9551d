using System;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel.Chart;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a marker instance in a chart data region.
	/// </summary>
	[Serializable()]
	public sealed class Marker : IValidateable
	{
		private MarkerType _type;
		/// <summary>
		/// A default Length is used until a size is set.
		/// </summary>
		private Length _size = new Length();
		private Style _style = new Style();

		public Marker()
		{
		}

		/// <summary>
		/// Gets or sets the shape of the marker.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Shape value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.MarkerType"/> enumeration.
		/// </exception>
		public MarkerType Type
		{
			get
			{
				return this._type;
			}
			set
			{
				// Throws before assigning, so an invalid shape never reaches the field.
				ValidationUtils.ValidateEnum(value, typeof(MarkerType));
				this._type = value;
			}
		}

		/// <summary>
		/// Gets or sets the size of the marker instance.
		/// </summary>
		public Length Size
		{
			get
			{
				return this._size;
			}
			set
			{
				// Only the single-argument length check runs here; no explicit bounds are passed.
				ValidationUtils.ValidateLength(value);
				this._size = value;
			}
		}

		/// <summary>
		/// Gets or sets the style information of the marker instance.
		/// </summary>
		/// <remarks>Style information such as border and background colors, gradients and fonts are stored in the style property of the marker instance.</remarks>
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

            // Only the style is checked; type and size were already checked when they were set.
            if (this.Style != null)
                results.AddRange(this.Style.Validate(context));

            return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
        }
	}
}
