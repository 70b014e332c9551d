using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Rdl Body element.
	/// </summary>
    [System.ComponentModel.ToolboxItem(false), Designer("GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BodyDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
    public sealed class Body : ReportComponentContainer, IRdlContainer
	{
		#region Fields
		private Length _height;
		/// <summary>
		/// Defaults to a single column; the Columns setter keeps any later value between 1 and
		/// 1000.
		/// </summary>
		private int _columns = 1;
		private Length _columnSpacing;
		/// <summary>
		/// Starts as an empty style so Validate can call Style.Validate without a null check, as
		/// long as the setter is never given null.
		/// </summary>
		private Style _style = new Style();
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		public Body()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// The height of the body.
		/// </summary>
		public Length Height
		{
			get { return _height; }
			set 
			{
				// Validation runs before the assignment, so a rejected value leaves the previous
				// height in place.
				ValidationUtils.ValidateLength(value);
				_height = value; 
			}
		}

		/// <summary>
		/// Number of columns the report should be rendered in (default 1).
		/// </summary>
		public int Columns
		{
			get { return _columns; }
			set
			{
                // Accepted range is 1 to 1000 inclusive; anything outside is rejected before the
                // field changes.
                ValidationUtils.ValidateInteger(value, 1, 1000);
                _columns = value; 
			}
		}

		/// <summary>
		/// The distance between columns (if Columns is greater than 1, otherwise ignored).
		/// </summary>
		public Length ColumnSpacing
		{
			get { return _columnSpacing; }
			set 
			{
				ValidationUtils.ValidateLength(value);
				_columnSpacing = value; 
			}
		}

		/// <summary>
		/// The style of the body.
		/// </summary>
		public Style Style 
		{
			get { return _style; }
			// Null is not rejected here, and a null style would make Validate throw when it
			// reaches Style.Validate.
			set { _style = value; }
		}
		#endregion

		#region Methods
        /// <summary>
        /// Validates the object.
        /// </summary>
        /// <param name="context">The instance of the <see cref="ValidationContext"/> containing validation metadata.</param>
        /// <returns>An array of validation entries that contains validation desription and severity.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // A null context is rejected up front rather than being passed on to the style's
            // validation.
            if (context == null) throw new ArgumentNullException("context");

            ArrayList entries = new ArrayList();
            // Only the style contributes entries; height, columns and spacing are checked in their
            // setters instead.
            entries.AddRange(this.Style.Validate(context));
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
}
