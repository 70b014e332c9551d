using System.Collections;
using System.ComponentModel;

using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the Page Header and Footer in the Rdl Document
	/// </summary>
	[ToolboxItem(false)]
	public sealed class PageHeaderFooter : ReportComponentContainer, IValidateable, IRdlContainer
	{
		private Length _height;
		/// <summary>
		/// Both print flags start as false until they are set.
		/// </summary>
		private bool _printOnFirstPage;
		private bool _printOnLastPage;
		private Style _style = new Style();

		/// <summary>
		/// Default Constructor
		/// </summary>
		public PageHeaderFooter()
		{
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		public Length Height
		{
			get { return _height; }
			set
			{
				Validator2.ValidateLength(value);
				_height = value;
			}
		}

		/// <summary>
		/// Gets or sets a value specifying whether the page header or footer 
		/// will be displayed on the first page.
		/// </summary>
		public bool PrintOnFirstPage
		{
			get { return _printOnFirstPage; }
			set { _printOnFirstPage = value; }
		}

		/// <summary>
		/// Gets or sets a value specifying whether the page header or footer 
		/// will be displayed on the last page.
		/// </summary>
		public bool PrintOnLastPage
		{
			get { return _printOnLastPage; }
			set { _printOnLastPage = value; }
		}

		/// <summary>
		/// Gets or sets the style.
		/// </summary>
		public Style Style
		{
			get { return _style; }
			set { _style = value; }
		}

		#region Methods
		/// <summary>
		/// Validate the tree element.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>The validation status at the element</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new System.ArgumentNullException("context");
			ArrayList entries = new ArrayList();

			// Any subreport or data region that the helper finds in this header or footer is an
			// error.
			bool hasInvalidItems = ReportValidationHelpers.ContainsSubreportOrDataRegion(this);
			if (hasInvalidItems)
			{
				string message = Resources.InvalidReportItemInPageHeaderFooter;
				entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
			}
			// The style is validated even when the item check fails, so both sets of entries can
			// appear together.
			entries.AddRange(Style.Validate(context));
			// The untyped list is converted to a typed array. Every entry added must be a
			// ValidationEntry, or the conversion throws.
			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}
		#endregion
	}
}
