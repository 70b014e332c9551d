using System;

namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Provides data for the PrintPage event.
    /// </summary>
    public class PrintPageEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintPageEventArgs" /> class.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="marginBounds">The margin bounds.</param>
        /// <param name="pageBounds">The page bounds.</param>
        /// <param name="pageSettings">The page settings.</param>
        public PrintPageEventArgs(
              object graphics, System.Drawing.Rectangle marginBounds,
              System.Drawing.Rectangle pageBounds, IPageSettings pageSettings)
        {
            // Graphics is typed as object, so handlers must cast it to whatever surface the
            // platform printer supplies.
            Graphics = graphics;
            // MarginBounds and PageBounds are stored as given; nothing checks that the margin
            // rectangle lies inside the page.
            MarginBounds = marginBounds;
            PageBounds = pageBounds;
            // Cancel and HasMorePages start false, so a handler must set HasMorePages to get
            // another page.
            PageSettings = pageSettings;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the print job should be canceled.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets the graphics used to paint the item.
        /// </summary>
        public object Graphics { get; }

        /// <summary>
        /// Gets or sets a value indicating whether an additional page should be printed.
        /// </summary>
        public bool HasMorePages { get; set; }

        /// <summary>
        /// Gets the rectangle that represents the portion of the page between the margins.
        /// </summary>
        public System.Drawing.Rectangle MarginBounds { get; }

        /// <summary>
        /// Gets the rectangle that represents the total area of the page.
        /// </summary>
        public System.Drawing.Rectangle PageBounds { get; }

        /// <summary>
        /// Gets the page settings for the current page.
        /// </summary>
        public IPageSettings PageSettings { get; }

        #endregion
    }
}
