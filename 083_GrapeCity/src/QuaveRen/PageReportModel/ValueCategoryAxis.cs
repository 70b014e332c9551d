using System;
using System.Collections;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a value or category (x-axis) for measuring or characterizing data in a chart data region.
	/// </summary>
	[Serializable()]
	public sealed class ValueCategoryAxis : IValidateable
	{
		/// <summary>
		/// Each axis wrapper starts with its own Axis, so Validate has something to check unless a
		/// caller sets null.
		/// </summary>
		private Axis _axis = new Axis();		

		public ValueCategoryAxis()
		{
		}

		/// <summary>
		/// Gets or sets a set of settings for the value or category axis.
		/// </summary>
		public Axis Axis
		{
			get
			{
				return this._axis;
			}
			set
			{
				this._axis = value;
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
		/// <exception cref="System.ArgumentNullException">
		/// Thrown if the passed context value is null
		/// </exception>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList results = new ArrayList();
            // A null Axis is allowed and yields an empty result instead of an exception.
            if (this.Axis != null)
                results.AddRange(this.Axis.Validate(context));

            return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
        }
	}
}
