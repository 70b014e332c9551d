namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using GrapeCity.QuaveRen.Core.Rdl;
    using GrapeCity.QuaveRen.Rdl.Validation;

    /// <summary>
    /// Represents a report section page.
    /// </summary>
    [ToolboxItem(false)]
    public class ReportSectionPage : ReportComponent, IReportComponentContainer
    {
        #region Fields (11)

        /// <summary>
        /// Defaults to one column, which matches the lower bound enforced by the setter.
        /// </summary>
        private int _columns = 1;
        private Length _pageHeight;
        private Length _pageWidth;
        private PaperOrientation _paperOrientation;
        private Length _leftMargin;
        private Length _rightMargin;
        private Length _topMargin;
        private Length _bottomMargin;
        private Length _columnSpacing;
        private PageHeaderFooter _pageHeader;
        private PageHeaderFooter _pageFooter;
        #endregion Fields
        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSectionPage"/> class.
        /// </summary>
        public ReportSectionPage()
        {
        }

        #endregion Constructors 
        #region Properties (9) 

        /// <summary>
        /// Gets or sets the orientation of the paper. 
        /// This value must be either Portrait or Landscape.
        /// </summary>
        /// <value>The paper orientation.</value>
        public PaperOrientation PaperOrientation
        {
            get
            {
                return _paperOrientation;
            }
            set
            {
                // No validation here, unlike the length properties.
                _paperOrientation = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the paper size.
        /// </summary>
        /// <value>The height of the paper size.</value>
        public Length PageHeight
        {
            get
            {
                return _pageHeight;
            }
            set
            {
                // Height must fall between zero and 1000 inches; out-of-range values are rejected
                // before the field is assigned.
                GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.ValidateLength(value, Length.Zero, new Length("1000in"));
                _pageHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the paper size.
        /// </summary>
        /// <value>The width of the paper size.</value>
        public Length PageWidth
        {
            get
            {
                return _pageWidth;
            }
            set
            {
                // Width uses the overload without explicit bounds, so it is not held to the 1000
                // inch limit that PageHeight uses.
                _pageWidth = GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.ValidateLength(value);
            }
        }

        /// <summary>
        /// Gets or sets the left margin of a report section.
        /// </summary>
        /// <value>The left margin of a report section.</value>
        public Length LeftMargin
        {
            get
            {
                return _leftMargin;
            }
            set
            {
                // The margins pass through the general Length validator and keep whatever value it
                // returns.
                _leftMargin = GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.Validate(value);
            }
        }

        /// <summary>
        /// Gets or sets the right margin of a report section.
        /// </summary>
        /// <value>The right margin of a report section.</value>
        public Length RightMargin
        {
            get
            {
                return _rightMargin;
            }
            set
            {
                _rightMargin = GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.Validate(value);
            }
        }

        /// <summary>
        /// Gets or sets the top margin of a report section.
        /// </summary>
        /// <value>The top margin of a report section.</value>
        public Length TopMargin
        {
            get
            {
                return _topMargin;
            }
            set
            {
                _topMargin = GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.Validate(value);
            }
        }

        /// <summary>
        /// Gets or sets the bottom margin of a report section.
        /// </summary>
        /// <value>The bottom margin of a report section.</value>
        public Length BottomMargin
        {
            get
            {
                return _bottomMargin;
            }
            set
            {
                _bottomMargin = GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.Validate(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the number of columns to be rendered on the paper.
        /// </summary>
        public int Columns
        {
            get
            {
                return _columns;
            }
            set
            {
                // Column count must be within 1 to 1000; the field keeps its previous value if
                // validation throws.
                GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.ValidateInteger(value, 1, 1000);
                _columns = value;
            }
        }

        /// <summary>
        /// Used with the Columns property to specify the width of the gap between columns.
        /// </summary>
        public Length ColumnSpacing
        {
            get
            {
                return _columnSpacing;
            }
            set
            {
                // Only used when Columns is greater than one; for example, three columns with
                // 0.5in spacing leave two 0.5in gaps.
                _columnSpacing = GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.Validate(value);
            }
        }
        #endregion Properties 
        #region Properties (3) 

        /// <summary>
        /// Gets or sets the page header for a report section.
        /// </summary>
        public PageHeaderFooter PageHeader
        {
            get
            {
                return _pageHeader;
            }
            set
            {
                // Header and footer are re-parented to this page when non-null, so ancestor
                // lookups from their items can reach the section.
                _pageHeader = value;
                if (_pageHeader != null)
                {
                    _pageHeader.Parent = this;
                }
            }
        }

        /// <summary>
        /// Gets or sets the page footer for a report section.
        /// </summary>
        public PageHeaderFooter PageFooter
        {
            get
            {
                return _pageFooter;
            }
            set
            {
                _pageFooter = value;
                if (_pageFooter != null)
                {
                    _pageFooter.Parent = this;
                }
            }
        }

        
        /// <summary>
        /// Header always comes before footer; either is left out when null, so the result may be
        /// empty.
        /// </summary>
        public ReportComponentCollection Components
        {
            get
            {
                List<IReportComponent> components = new List<IReportComponent>();
                if (_pageHeader != null)
                {
                    components.Add(_pageHeader);
                }

                if (_pageFooter != null)
                {
                    components.Add(_pageFooter);
                }

                return new ReportComponentCollection(components.ToArray());
            }
        }
        #endregion Properties 
    }
}
