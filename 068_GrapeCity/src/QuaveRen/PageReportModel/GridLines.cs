using System;
using System.Collections;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    #region GridLines
    /// <summary>
    /// GridLines define attributes of major and minor gridlines of an Axis.
    /// </summary>
    [Serializable]
    public sealed class GridLines : IValidateable
    {
        #region Fields
        /// <summary>
        /// Gridlines are hidden by default even though the style already carries border defaults.
        /// </summary>
        private bool _showGridLines;
		private Style _style;
		#endregion Fields

		#region Constructor
		/// <summary>
		/// Constructs a GridLines object.
		/// </summary>
		public GridLines()
		{
			this._style = new Style();
			// Default gridline look: a light gray, solid, 0.25pt border.
			this._style.BorderColor.Default = ExpressionInfo.Parse("Gainsboro");
            this._style.BorderStyle.Default = ExpressionInfo.Parse("Solid");
            this._style.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");
		}
		#endregion Constructor

		#region Properties
        /// <summary>
        /// A value of True shows the gridlines.
        /// </summary>
        public bool ShowGridLines
        {
            get { return this._showGridLines; }
            set { this._showGridLines = value; }
        }

		/// <summary>
		/// The style of the gridlines.
		/// </summary>
		public Style Style
		{
			get {return this._style;} 
	
			set
			{	
		 		this._style = value;
			}
		}
		#endregion Properties

		#region IValidateable Members
		/// <summary>
		/// Returns the validation results.
		/// </summary>
		/// <param name="context">
		/// The context used to determine what validations to make and what data values come from.
		/// </param>
		/// <returns>The validation results.</returns>
		public ValidationEntry[] Validate(ValidationContext context) 
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList validationEntries = new ArrayList();
			if (this.Style != null) validationEntries.AddRange(this.Style.Validate(context));

			return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
		}
		#endregion
	}
	#endregion GridLines
}
