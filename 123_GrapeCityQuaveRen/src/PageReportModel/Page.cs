using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using Point = System.Drawing.PointF;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Page defines the body report items for a report.
	/// Any number of non-overlapping tablix, rectangle, or other items may be defined on the page.
	/// The page-body can also be made scrollable.
	/// Data elements, images, and other parameterized report attributes may be defined with page scoping.
	/// </summary>
    /// <seealso cref="GrapeCity.QuaveRen.PageReportModel.ReportComponentContainer" />
    /// <seealso cref="GrapeCity.QuaveRen.PageReportModel.IRdlContainer" />
	[System.ComponentModel.ToolboxItem(false)]
	public sealed class Page : ReportComponentContainer, IRdlContainer
	{
		private Length _leftMargin;
		private Length _rightMargin;
		private Length _topMargin;
		private Length _bottomMargin;

		/// <summary>
		/// Gets or sets a <see cref="Visibility"/> instance that represents visibility of this page.
		/// </summary>
		/// <value>The <see cref="Visibility"/> instance.</value>
		public Visibility Visibility { get; set; } = new Visibility();

		/// <summary>
		/// Gets or sets the width of this page.
		/// </summary>
        /// <value>A <see cref="Length"/> that represents the width of the page.</value>
		public Length Width { get; set; } = Length.Empty;

		/// <summary>
		/// Gets or sets the height of this page.
		/// </summary>
        /// <value>A <see cref="Length"/> that represents the height of the page.</value>
		public Length Height { get; set; } = Length.Empty;

		/// <summary>
		/// Constructs an instance of <see cref="Page"/>.
		/// </summary>
		public Page()
		{
		    // Style starts non-null, but the setter accepts null.
		    Style = new Style();
		}

        /// <summary>
        /// Gets/Sets the style of the page.
        /// </summary>		
        public Style Style { get; set; }

        #region Implementation of ISite
        /// <summary>
        /// Gets/Sets the <see cref="System.ComponentModel.ISite"/> associated with the 
        /// <see cref="Page"/> or its parent if a site is not specified on the Page.
        /// </summary>		
        public new System.ComponentModel.ISite Site
        {
            get
            {
                // If the page has no site of its own, it takes its parent's site. It gives null
                // only when both are missing.
                return base.Site ?? (Parent != null ? Parent.Site : null);
            }
            set
            {
            }
        }
        #endregion

        #region Implementation of IRdlContainer
        /// <summary>
        /// Gets/Sets a formatted boolean property that indicates if IFlowReport should throw an exception when
        /// necessary parameters are not passed into the report.
        /// </summary>		
        public bool ThrowIfPlaceHoldersEmpty { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the orientation of a <see cref="Page"/>.
        /// </summary>
        /// <value>A value that represents <see cref="PaperOrientation"/> of this instance of <see cref="Page"/>.</value>
        public PaperOrientation PaperOrientation { get; set; }

        /// <summary>
        /// Gets or sets a width of a left margin.
        /// </summary>
        /// <value>A value that represents a width of a left margin.</value>
        public Length LeftMargin
        {
            get
            {
                return _leftMargin;
            }
            set
            {
                // Each margin setter passes the value through ValidateLength before storing it,
                // and stores what that returns. All four margins behave the same way.
                _leftMargin = ValidationUtils.ValidateLength(value);
            }
        }

        /// <summary>
        /// Gets or sets a width of a right margin.
        /// </summary>
        /// <value>A value that represents a width of a right margin.</value>
        public Length RightMargin
        {
            get
            {
                return _rightMargin;
            }
            set
            {
                _rightMargin = ValidationUtils.ValidateLength(value);
            }
        }

        /// <summary>
        /// Gets or sets a width of a top margin.
        /// </summary>
        /// <value>A value that represents a width of a top margin.</value>
        public Length TopMargin
        {
            get
            {
                return _topMargin;
            }
            set
            {
                _topMargin = ValidationUtils.ValidateLength(value);
            }
        }

        /// <summary>
        /// Gets or sets a width of a bottom margin.
        /// </summary>
        /// <value>A value that represents a width of a bottom margin.</value>
        public Length BottomMargin
        {
            get
            {
                return _bottomMargin;
            }
            set
            {
                _bottomMargin = ValidationUtils.ValidateLength(value);
            }
        }
	}
}
