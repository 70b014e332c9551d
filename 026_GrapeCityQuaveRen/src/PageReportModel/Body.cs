using System;
using System.ComponentModel;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Models part of an RDL report that contains rendered data.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Body : ReportComponentContainer, IRdlContainer
	{
		#region fields

		Length _height;
		Length _columnSpacing;

		#endregion

		#region properties

		/// <summary>
		/// Height of the body.
		/// </summary>
		public Length Height
		{
			get
			{
				return _height;
			}
			set
			{
				// Height and ColumnSpacing go through the same length validation, so an invalid
				// value throws and leaves the field unchanged.
				Validator2.ValidateLength(value);
				_height=value;
			}
		}

		/// <summary>
		/// Defaults to one column; the setter accepts 1 to 1000 inclusive.
		/// </summary>
		int _columns = 1;
		/// <summary>
		/// Number of columns on the report.
		/// </summary>
		public int Columns
		{
			get
			{
				return _columns;
			}
			set
			{
				Validator2.ValidateInteger(value, 1, 1000);
				_columns = value;
			}
		}

		/// <summary>
		/// Amount of space between columns on the report.
		/// </summary>
		public Length ColumnSpacing
		{
			get
			{
				return _columnSpacing;
			}
			set
			{
				Validator2.ValidateLength(value);
				_columnSpacing = value;
			}
		}

		Style _style = new Style();

		/// <summary>
		/// Style of the body.
		/// </summary>
		public Style Style
		{
			get
			{
				return _style;
			}
			set
			{
				// No null check here, so a null Style makes Validate throw NullReferenceException.
				_style=value;
			}
		}
		#endregion

		/// <summary>
		/// Validates the style of the report body.
		/// </summary>
		/// <returns>List of errors containing information necessary to identify error: error message, namespace, object-caused error.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList errors = new ArrayList();
			// Only the style is checked; the body's items and dimensions are not validated here.
			errors.AddRange(Style.Validate(context));

			return (ValidationEntry[])errors.ToArray(typeof(ValidationEntry));
		}
	}
}
