/*
 * Places an image, given as encoded bytes, onto a sheet over a cell range. Render builds the image
 * settings from the shared ImageFormatInfo. The display size comes from the item's bounds, and an
 * inset comes from the outline width. Crop fractions come from where the bounds lie inside the
 * full image rectangle, and offsets from the outline and border margins. RenderStyle passes only
 * merge forcing and the border to the cell, so an image leaves the cell's text style alone.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    using System.Drawing;
    using System.IO;

    using SP = GrapeCity.SpreadBuilder;

    internal sealed class ImagePageItem : LayoutItem
    {
        /// <summary>
        /// Pixels per inch, used to turn the inch-based bounds into display pixels and the outline
        /// width into inches.
        /// </summary>
        private const float DefaultResolution = 96.0f;
        private readonly MemoryStream _imageData;
        private ImageFormatInfo _imageFormat;

        public ImagePageItem(MemoryStream imageData, RenderContext styleContext, ImageFormatInfo imageFormat) :
            base(imageFormat.OutBounds, styleContext)
        {
            _imageData = imageData;
            _imageFormat = imageFormat;
        }

        public override void Render(SP.DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol,
            bool useCellMerging)
        {
            var imageFormat = _imageFormat;
            var imageInfo = new SP.Imaging.ImageInfo();

            imageInfo.AutoFill = false;
            imageInfo.AutoSize = true;
            imageInfo.FillPattern = imageFormat.HasBackColor;
            imageInfo.LineStyle = SP.Imaging.ImageLineStyle.Solid;
            imageInfo.MoveWithCells = true;
            imageInfo.QuadrantIndex = SP.Imaging.ObjectDirection.UpperLeftToLowerRight;
            // Computed before the outline inset below, so the size uses the full bounds: a
            // 2.5-inch width gives 240.
            imageInfo.DisplayWidth = (int) ((Bounds.Width)*DefaultResolution);
            imageInfo.DisplayHeight = (int) ((Bounds.Height)*DefaultResolution);

            if (imageFormat.LineWidth > 0)
            {
                // Shrinks the bounds by the outline on every side. LineWidth 4 gives 4 / 96, about
                // 0.042, so width and height each lose about 0.083. The format object is shared,
                // so its OutBounds changes too.
                float lineWidth = imageFormat.LineWidth / DefaultResolution;
                this.Bounds = new RectangleF(Bounds.Left + lineWidth, Bounds.Top + lineWidth, Bounds.Width - lineWidth * 2,
                    Bounds.Height - lineWidth * 2);
                imageFormat.OutBounds = this.Bounds;
            }

            // Crop settings
            var imageBounds = imageFormat.ImageBounds;
            // Each crop is the share of the full image cut off on that side. With image top 1.0
            // and height 2.0, and bounds top 1.2 and height 1.5, the top crop is 0.1. The bottom
            // crop is (3.0 - 2.7) / 2.0 = 0.15.
            imageInfo.CropFromTop = (Bounds.Top - imageBounds.Top)/imageBounds.Height;
            imageInfo.CropFromBottom =
                ((imageBounds.Top + imageBounds.Height) - (Bounds.Top + Bounds.Height))/imageBounds.Height;
            imageInfo.CropFromLeft = (Bounds.Left - imageBounds.Left)/imageBounds.Width;
            imageInfo.CropFromRight =
                ((imageBounds.Left + imageBounds.Width) - (Bounds.Left + Bounds.Width))/imageBounds.Width;

            // Without HasBackColor the background is transparent, even if BackColor was set.
            var backColor = imageFormat.HasBackColor ? imageFormat.BackColor : Color.Transparent;

            imageInfo.LineStyle = ExcelConversions.ToImageLineStyle(imageFormat.LineStyle);
            imageInfo.LineWidth = imageFormat.LineWidth;
            // Offsets the picture by the outline width, then also by the border margins when a
            // border exists.
            imageInfo.Top = imageFormat.LineWidth;
            imageInfo.Left = imageFormat.LineWidth;

            if (this.border != null)
            {
                imageInfo.Top += this.border.Margins.Top;
                imageInfo.Left += this.border.Margins.Left;
            }

            // ToArray copies the whole stream, whatever its current position.
            sheet.AddImage(_imageData.ToArray(), imageInfo, imageFormat.LineColor, backColor,
                xlStartCol, 0, xlStartRow, 0,
                xlEndCol, 1024, xlEndRow, 256,
                _imageFormat.Hyperlink);
        }

        public override void RenderStyle(ExcelCell cell)
        {
            if (this.ForceMergeCell)
            {
                cell.ForceMergeCell = true;
            }
            if (this.Border != null)
            {
                cell.Border = this.Border;
            }
        }

        public override bool IsTextRecord
        {
            get { return false; }
        }

        public override bool IsBackColor
        {
            get { return false; }
        }

        /// <summary>
        /// Die Ausdehnung des Bildes, gemessen in Zoll.
        /// </summary>
        public RectangleF ImageBounds
        {
            get { return _imageFormat.ImageBounds; }
            set { _imageFormat.ImageBounds = value; }
        }

        public override bool IsOverlapPermitted
        {
            get { return false; }
        }
    }
}
