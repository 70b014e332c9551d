using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Security.Permissions;

using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the content of an Microsoft® SQL ReportingServices page
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Body : ReportComponentContainer, IRdlContainer
	{
		/// <summary>
		/// Creates a new Body.
		/// </summary>
		public Body()
		{}

		private Length _height;
		/// <summary>
		/// Gets or sets the height of the report body.
		/// </summary>
		public Length Height
		{
			get { return _height; }
			set
			{
				// Checked before it is stored, so an invalid length leaves the old height in
				// place.
				Validator2.ValidateLength(value);
				_height = value;
			}
		}

		private int _columns = 1;
		/// <summary>
		/// Gets or sets the number of columns on the report page.
		/// </summary>
		public int Columns
		{
			get { return _columns; }
			set
			{
				// Only 1 to 1000 columns are allowed; the default is one column.
				Validator2.ValidateInteger(value, 1, 1000);
				_columns = value;
			}
		}

		private Length _columnSpacing;
		/// <summary>
		/// Gets or sets the width of space between columns on the report page.
		/// </summary>
		public Length ColumnSpacing
		{
			get { return _columnSpacing; }
			set
			{
				// Checked the same way as Height; on failure the old spacing is kept.
				Validator2.ValidateLength(value);
				_columnSpacing = value;
			}
		}

		private Style _style = new Style();
		/// <summary>
		/// Gets the style for the report.
		/// </summary>
		public Style Style
		{
			get { return _style; }
			// No null check here, so setting null makes Validate fail later.
			set { _style = value; }
		}

		/// <summary>
		/// Validates the style of the report body.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			// Only the style is validated; height, columns and spacing are checked when they are
			// set.
			ArrayList subValidations = new ArrayList();
			subValidations.AddRange(this.Style.Validate(context));
			return (ValidationEntry[])subValidations.ToArray(typeof(ValidationEntry));
		}
	}
}
