using DrawingFont = GrapeCity.QuaveRen.Document.Drawing.Font;
using DrawingColor = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Represents a custom PrintDocument options.
    /// </summary>
    public sealed class PrintOptions
    {
        #region Ctor
        /// <summary>
        /// The constructor is private, so instances come only from CreateDefault, and Margin is
        /// never null at creation.
        /// </summary>
        private PrintOptions()
        {
            Margin = Margin.Empty;
        }

        /// <summary>
        /// Creates the default PrintDocument options.
        /// </summary>
        public static PrintOptions CreateDefault()
        {
            // Defaults to two pages per sheet, horizontal order and no scaling. The watermark
            // title is empty, with 72-point Arial gray text at 45 degrees.
            return new PrintOptions
            {
                AutoRotate = false,
                PageOrder = PageOrder.Horizontal,
                PageScaling = PageScaling.None,
                PagesPerSheet = 2,
                PrintPageBorder = false,
                Watermark = new WatermarkOptions
                {
                    Angle = 45f,
                    Color = DrawingColor.Gray,
                    Font = new DrawingFont("Arial", 72),
                    Title = "",
                }
            };
        }
        #endregion

        /// <summary>
        /// Gets or sets a page scaling option.
        /// </summary>
        public PageScaling PageScaling { get; set; }

        /// <summary>
        /// Gets or sets the number of pages to print on each printed sheet.
        /// </summary>
        public int PagesPerSheet { get; set; }

        /// <summary>
        /// Gets or sets the page ordering within a sheet.
        /// </summary>
        public PageOrder PageOrder { get; set; }

        /// <summary>
        /// Indicates whether to print a border around every page.
        /// </summary>
        public bool PrintPageBorder { get; set; }

        /// <summary>
        /// Indicates whether to sets each page to the orientation that maximizes readability.
        /// </summary>
        public bool AutoRotate { get; set; }

        /// <summary>
        /// Sets the margin options of pages.
        /// </summary>
        public Margin Margin { get; set; }
        /// <summary>
        /// Gets whether margin option that have been set is different from the Margin.Empty.
        /// </summary>
        public bool IsMarginExist
        {
            get
            {
                // True when any side is greater than 0. A null margin, or one whose sides are all
                // 0 or negative, counts as no margin.
                return (this.Margin == null) ? false : this.Margin.Left > 0 || this.Margin.Right > 0 || this.Margin.Top > 0 || this.Margin.Bottom > 0;
            }
        }
        /// <summary>
        /// Sets the watermark options of pages.
        /// </summary>
        public WatermarkOptions Watermark { get; set; }
    }

    /// <summary>
    /// Represents a margin options.
    /// </summary>
    public sealed class Margin
    {
        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="Margin"/> class.
        /// </summary>
        /// <param name="left">The left offset.</param>
        /// <param name="right">The right offset.</param>
        /// <param name="top">The top offset.</param>
        /// <param name="bottom">The bottom offset.</param>
        public Margin(float left, float right, float top, float bottom)
        {
            // The values are taken as given; negative offsets are kept.
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }
        #endregion

        /// <summary>
        /// Defines the margin equivalent to Margin(0.0, 0.0, 0.0, 0.0).
        /// </summary>
        public static readonly Margin Empty = new Margin(0f, 0f, 0f, 0f);

        /// <summary>
        /// Gets the top offset.
        /// </summary>
        public float Top { get; private set; }

        /// <summary>
        /// Gets the bottom offset.
        /// </summary>
        public float Bottom { get; private set; }

        /// <summary>
        /// Gets the left offset.
        /// </summary>
        public float Left { get; private set; }

        /// <summary>
        /// Gets the right offset.
        /// </summary>
        public float Right { get; private set; }
    }

    /// <summary>
    /// Represents a watermark options.
    /// </summary>
    public sealed class WatermarkOptions
    {
        /// <summary>
        /// Gets or sets the watermark title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the watermark font.
        /// </summary>
        public DrawingFont Font { get; set; }

        /// <summary>
        /// Gets or sets the watermark color.
        /// </summary>
        public DrawingColor Color { get; set; }

        /// <summary>
        /// Gets or sets the watermark angle.
        /// </summary>
        public float Angle { get; set; }

        /// <summary>
        /// Gets or sets the bool value indicating whether to print over the PrintDocument content.
        /// </summary>
        public bool DrawOver { get; set; } = true;
    }
}
