namespace Infragistics.Documents.Excel
{
    using System;
    using System.Drawing;
    using Infragistics.Documents.OfficeOpenXml.Core;
    using Infragistics.Imaging;

    /// <summary>
    /// Represents an anchored image in a worksheet
    /// </summary>
    public class WorksheetImage : WorksheetShape, IWorksheetImage
    {
        private ExcelImage image;
        private ImageFormat preferredFormat;

        #region Constructor

        internal WorksheetImage()
        {
        }


        internal WorksheetImage(bool initializeDefaults)
            : base(initializeDefaults)
        {
        }

        /// <summary>
        /// Initializes a new instance of WorksheetImage
        /// </summary>
        /// <param name="image">The image object</param>
        public WorksheetImage(System.Drawing.Image image)
        {
            if (image == null)
                throw new ArgumentNullException("image", Utilities.GetString("LE_ArgumentNullException_Image"));

            // Converted to the internal image type; the Image getter converts back on each read.
            this.image = Utilities.InternalImageFromPublicImage(image);
        } // WorksheetImage()
        #endregion // Constructor

        #region IWorksheetImage Members

        ExcelImage IWorksheetImage.Image
        {
            get { return this.image; }
            set { this.image = value; }
        } // Image


        ImageFormat IWorksheetImage.PreferredFormat
        {
            get { return this.preferredFormat; }
            set { this.preferredFormat = value; }
        } // PreferredFormat

        #endregion // IWorksheetImage Members

        #region Base Class Overrides

        internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument)
        {
            // Double dispatch: the visitor receives this as a WorksheetImage.
            return visitor.VisitWorksheetImage(this, argument);
        } // Accept
        internal override bool HasFillAndOutlineInitially
        {
            get { return false; }
        }

        internal override ShapeType? Type2003 { get { return ShapeType.PictureFrame; } }

        internal override ST_ShapeType? Type2007 { get { return null; } }

        #endregion Base Class Overrides

        #region Methods

        #region SetBoundsInTwips
        /// <summary>
        /// Sets the size and location of the object in a worksheet.
        /// </summary>
        /// <param name="worksheet">The associated Worksheet</param>
        /// <param name="bounds">The position of the object, in twips, on the worksheet.</param>
        /// <param name="maintainAspectRatio">Indicates if the image should have the same
        /// aspect ratio as in the original file.</param>
        public void SetBoundsInTwips(Worksheet worksheet, Rectangle bounds, bool maintainAspectRatio)
        {
            this.SetBoundsInTwips(worksheet, bounds, maintainAspectRatio, PositioningOptions.None);
        } // SetBoundsInTwips

        /// <summary>
        /// Sets the size and location of the object in a worksheet.
        /// </summary>
        /// <param name="worksheet">The associated Worksheet</param>
        /// <param name="bounds">The position of the object, in twips, on the worksheet.</param>
        /// <param name="maintainAspectRatio">Indicates if the image should have the same
        /// aspect ratio as in the original file.</param>
        /// <param name="options">Options for how row/column size changing should be handled.</param>
        public void SetBoundsInTwips(Worksheet worksheet, Rectangle bounds, bool maintainAspectRatio, PositioningOptions options)
        {
            // Without aspect ratio the bounds are used exactly as given.
            if (maintainAspectRatio == false)
            {
                base.SetBoundsInTwips(worksheet, bounds, options);
                return;
            }

            // Ratio is height over width; a 200×100 image gives 0.5.
            float imageAspectRatio = (float)this.image.Height / (float)this.image.Width;

            // Two candidates: fill the whole height or the whole width. For 1000×1000 bounds and
            // ratio 0.5, filling the height needs width 2000, which is too wide, so the width fill
            // of 1000×500 is used.
            Size height = new Size((int)(bounds.Height / imageAspectRatio), bounds.Height);
            Size width = new Size(bounds.Width, (int)(bounds.Width * imageAspectRatio));

            Size newSize;
            if (height.Width <= bounds.Width)
                newSize = height;
            else
                newSize = width;

            // The fitted size is centred; here the top moves down (1000 - 500) / 2 = 250 twips.
            // Integer division may leave the result a twip short of the bounds.
            Point pos = new Point(bounds.X + (bounds.Width - newSize.Width) / 2,
                bounds.Y + (bounds.Height - newSize.Height) / 2);

            base.SetBoundsInTwips(worksheet, new Rectangle(pos, newSize), options);
        } // SetBoundsInTwips

        #endregion //SetBoundsInTwips

        #endregion // Methods

        #region Properties

        #region Image

        /// <summary>
        /// Gets the image object
        /// </summary>
        public Image Image
        {
            get
            {
                return Utilities.InternalImageToPublicImage(this.image);
            } // get

            internal set
            {
                this.image = Utilities.InternalImageFromPublicImage(value);
            } // set
        } // Image

        #endregion // Image

        #endregion // Properties
    } // WorksheetImage
}
