using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using System;
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel {
	/// <summary>
	/// Specifies the appearance and layout of the main area of the report,
	/// where the reporting data is displayed.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Body : ReportComponentContainer, IRdlContainer {
		#region private fields
		/// <summary>
		/// Only the height validated by the setter is stored; the default is zero.
		/// </summary>
		private Length _height;           // Expression Length
		private Length _columnSpacing;     // Expression Length
		/// <summary>
		/// Starts at one column because the setter rejects anything below 1.
		/// </summary>
		private int _columns = 1;         // Expression Integer
		private Style _style = new Style();
		#endregion

		#region constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public Body() {
		}
		#endregion
		#region public properties

		/// <summary>
		/// Height Expression
		/// 
		/// Expression for the height of the body expressed in <see cref="Length" />.
		/// The total height of the body is determined by the maximum bottom
		/// of any report item and the value of this property, whichever is greater.
		/// 
		/// Minimum value:	0in
		/// Maximum value: 340in
		/// </summary>
		public Length Height {
			get { return _height; }
			set {
				// Values outside 0in to 340in are rejected before they are stored, so an invalid
				// value never replaces the current one.
				ArgumentValidator.ValidateLength(value, Length.Zero, new Length("340in"));
				_height = value;
			}
		}

		/// <summary>
		/// Columns Expression
		/// 
		/// How many columns to lay out the report across, for multicolumn reports.
		///
		/// Minimum value:	 1
		/// Maximum value: 1000
		/// </summary>
		public int Columns {
			get { return _columns; }
			set {
				// Accepts 1 to 1000 inclusive and rejects anything else before assigning.
				ArgumentValidator.ValidateInteger(value, 1, 1000);
				_columns = value;
			}
		}

		/// <summary>
		/// ColumnSpacing Expression
		/// 
		/// Amount of interior space to leave between the columns of a multicolumn report
		/// expressed in <see cref="Length" />.
		/// </summary>
		public Length ColumnSpacing {
			get { return _columnSpacing; }
			set {
				ArgumentValidator.ValidateLength(value);
				_columnSpacing = value;
			}
		}

		/// <summary>
		/// Style
		/// 
		/// Defines how to style the body.
		/// </summary>
		public Style Style {
			get { return _style; }
			set { _style = value; }
		}
		#endregion
		#region IValidateable Members

		/// <summary>
		/// Validates the body
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public ValidationEntry[] Validate(ValidationContext context) {
			if ( context == null ) {
				throw new ArgumentNullException("context");
			}

			// Only the style is validated here; report items are not checked by this method.
			ArrayList b = new ArrayList();
			b.AddRange(Style.Validate(context));
			return (ValidationEntry[])b.ToArray(typeof(ValidationEntry));
		}

		#endregion
	}
}
