using System;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// This structure holds the table border information
    /// </summary>
    internal struct TableBorderModel
    {
        private bool collapse;
        private float horizontalBorderSpacing;
        private float verticalBorderSpacing;

        /// <summary>
        /// Initializes a new instance of the TableBorderModel structure 
        /// </summary>
        /// <param name="style">Base class style object</param>
        internal TableBorderModel(CssStyle style)
        {
            string borderType = style.GetPropertyValue("border-collapse");

            // The flag is inverted, so true means separate borders and false means collapse. Any
            // value other than "collapse", including null, gives separate borders.
            this.collapse = !("collapse".Equals(borderType, StringComparison.InvariantCultureIgnoreCase));
            this.horizontalBorderSpacing = 0f;

            CssValue value = style.GetPropertyCssValue("border-spacing-horizontal");

            // Only length values set the spacing. Any other value type leaves it at 0.
            if (value != null && value is CssLengthType)
            {
                this.horizontalBorderSpacing = ((CssPrimitiveValue)value).vfo();
                // Negative spacing is clamped to 0. For example, -3 becomes 0.
                if (this.horizontalBorderSpacing < 0f)
                    this.horizontalBorderSpacing = 0f;
            }

            this.verticalBorderSpacing = 0f;

            value = style.GetPropertyCssValue("border-spacing-vertical");
            if (value != null)
            {
                if (value is CssLengthType)
                {
                    this.verticalBorderSpacing = ((CssPrimitiveValue)value).vfo();
                    if (this.verticalBorderSpacing < 0f)
                        this.verticalBorderSpacing = 0f;
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the describing border spacing the same as CSS style 'border-spacing-horizontal'
        /// </summary>
        internal float HorizontalSpacing
        {
            get { return horizontalBorderSpacing; }
            set { horizontalBorderSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the describing border spacing the same as CSS style 'border-spacing-vertical'
        /// </summary>
        internal float VerticalSpacing
        {
            get { return verticalBorderSpacing; }
            set { verticalBorderSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the border model flag; false means the borders collapse
        /// </summary>
        internal bool CollapseBorders
        {
            get { return collapse; }
            set { collapse = value; }
        }

        #endregion Properties

        /// <summary>
        /// Dumps the information into <see cref="string"/>.
        /// </summary>
        public override string ToString()
        {
            // The output follows the inverted flag, so false prints "Collapse".
            if (!this.collapse)
                return "Collapse";
            else
                return "Separate,Vertical:" + verticalBorderSpacing.ToString() + ", Horizontal:" + horizontalBorderSpacing.ToString();
        }
    }
}
