using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.Expressions.Internal;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Specifies how all categories in a grouping are displayed in a chart data region.
	/// </summary>
	[
	  Serializable,
	  ToolboxItem(false),
	]
	public sealed class CategoryGrouping : ReportComponent, IValidateable
	{
		// Properties
		private DynamicCategoriesSeries _dynamicCategories = new DynamicCategoriesSeries();
		/// <summary>
		/// Read-only: callers add and remove static members in place, so the list is never replaced
		/// or set to null by this class.
		/// </summary>
		private StaticMemberCollection _staticCategories = new StaticMemberCollection();

		// Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryGrouping" /> class.
		/// </summary>
		public CategoryGrouping()
		{
		}

		/// <summary>
		/// Gets or sets the dynamic series for this grouping.
		/// </summary>
		/// <remarks>
		/// This property represents a list of dynamic groupings by or members of a group that are used to form a category.
		/// See <see cref="DynamicCategoriesSeries" /> for more.
		/// </remarks>
		public DynamicCategoriesSeries DynamicCategories
		{
			get
			{
				return this._dynamicCategories;
			}
			// Null is accepted here; Validate then skips the dynamic checks and the mixed-category
			// rule.
			set
			{
				this._dynamicCategories = value;
			}
		}

		/// <summary>
		/// Gets or sets a list of hardcoded groupings.
		/// </summary>
		/// <remarks>
		/// This property represents a list of hardcoded groupings by or members of a group that are used to form a category.
		/// See <see cref="StaticMemberCollection" /> for more.
		/// </remarks>
		public StaticMemberCollection StaticCategories
		{
			get
			{
				return this._staticCategories;
			}
		}

		/// <summary>
		/// Validates the component and returns a list of ReportEntry instances describing validation errors and warnings.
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
			// The label rule only applies when dynamic and static categories are both present;
			// either one alone is never flagged.
			if (this.DynamicCategories != null && this.StaticCategories.Count > 0)
			{
				// A null label and an empty-string label both count as "no label", so neither adds
				// an error.
				if (this.DynamicCategories.Label != null && !this.DynamicCategories.Label.IsEmptyString)
				{
					//If both categories and static categories are placed b category you CAN'T set label for category. This validation entries restrict the combination.
					string message = DdrResources.GetString(DdrResources.ResourceKey.InvalidCategoryGroupingBothCategories);
					// The entry carries an exception built from the same message, so the designer
					// can show it or rethrow it.
					results.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
				}
			}
			// Child entries are appended after the grouping's own error, so that error always
			// comes first in the result. As for series, unused dynamic categories are not validated.
			if (this.DynamicCategories != null && ((this.DynamicCategories.Label != null && !this.DynamicCategories.Label.IsEmptyString) || (this.DynamicCategories.Grouping != null && this.DynamicCategories.Grouping.GroupExpressions.Count != 0)))
				results.AddRange(this.DynamicCategories.Validate(context));
			// Static members are validated in collection order; an empty collection adds nothing.
			foreach (StaticMember member in this.StaticCategories)
				results.AddRange(member.Validate(context));
			return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
		}
	}
}
