using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.SpreadBuilder.Style;

namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC
{
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Bitmap")]
	internal sealed class PageItemImage : PageItem
	{
		/// <summary>
		/// The default DPI value.
		/// </summary>
		private const float DefaultResolution = 96.0f;

		// Private Fields (2) 

		private readonly MemoryStream _imageData;
		private ImageFormat _imageFormat;

		// Constructors (1) 

		public PageItemImage(MemoryStream imageData, DataDynamics.QuaveRen.Export.InternalC.ExportContext styleContext,
			ImageFormat imageFormat)
			: base(imageFormat.OutBounds, styleContext)
		{
			_imageData = imageData;
			_imageFormat = imageFormat;
		}

		// Public Methods (2) 

		public override void Render(DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging)
		{
			ImageFormat imgFormat = _imageFormat;
			ImageInfo imageInfo = new ImageInfo();
			imageInfo.AutoFill = false;
			imageInfo.AutoSize = true;
			imageInfo.FillPattern = imgFormat.HasBackColor;
			imageInfo.LineStyle = ImageLineStyle.None;
			imageInfo.MoveWithCells = true;
			imageInfo.QuadrantIndex = ObjectDirection.Vertical;
			// Bounds are in inches, so multiplying by 96 gives pixels; a 2 x 1.5 inch item becomes
			// 192 x 144.
			imageInfo.DisplayWidth = (int)(this.Bounds.Width * PageItemImage.DefaultResolution);
			imageInfo.DisplayHeight = (int)(this.Bounds.Height * PageItemImage.DefaultResolution);

			if (imgFormat.LineWidth > 0)
			{
				// LineWidth is treated as pixels and divided by 96 to get inches; a 3 px line
				// shrinks each side by 0.03125 inch.
				float lw = imgFormat.LineWidth / PageItemImage.DefaultResolution;
				//Bump the size of the image down by the line width.
				Bounds = new RectangleF(Bounds.Left + lw, Bounds.Top + lw,
					Bounds.Width - lw * 2, Bounds.Height - lw * 2);
				// OutBounds is updated so the format object stays in step with the shrunken Bounds
				// used for cropping below.
				imgFormat.OutBounds = Bounds;
			}

			//Crop the image to the image bounds
			RectangleF imgBounds = imgFormat.ImageBounds;
			// Each crop value is the fraction of the full image height or width that lies outside
			// Bounds on that side. Example: an image 4 inches tall starting at 1 with Bounds
			// starting at 2 gives a top crop of 0.25.
			imageInfo.CropFromTop = (Bounds.Top - imgBounds.Top) / imgBounds.Height;
			imageInfo.CropFromBottom = (imgBounds.Top + imgBounds.Height - (Bounds.Top + Bounds.Height)) / imgBounds.Height;
			imageInfo.CropFromLeft = (Bounds.Left - imgBounds.Left) / imgBounds.Width;
			imageInfo.CropFromRight = (imgBounds.Left + imgBounds.Width - (Bounds.Left + Bounds.Width)) / imgBounds.Width;

			Color backcolor = imgFormat.HasBackColor ? imgFormat.BackColor : Color.Transparent;
			imageInfo.LineStyle = XlsExportTools.ToImageLineStyle(imgFormat.LineStyle);
			imageInfo.LineWidth = imgFormat.LineWidth;
			// The picture is offset from the cell corner by the line width, plus the border
			// margins when a border is set.
			imageInfo.Top = imgFormat.LineWidth;
			imageInfo.Left = imgFormat.LineWidth;
			if (border != null)
			{
				imageInfo.Top += border.GetMargins(1f).Top;
				imageInfo.Left += border.GetMargins(1f).Left;
			}
			// The image is anchored from the start cell at offset zero to the far edge of the end
			// cell, using offsets 1024 across and 256 down.
			sheet.AddImage(_imageData.ToArray(), imageInfo, imgFormat.LineColor, backcolor,
				xlStartCol, 0, xlStartRow, 0, xlEndCol, 1024,
				xlEndRow, 256, this._imageFormat.Hyperlink);
		}

		/// <summary>
		/// Only the merge flag and border are copied to the cell; the image does not change the
		/// cell style.
		/// </summary>
		public override void RenderStyle(XlsCellRenderer cell)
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

		// Public Properties (4) 

		/// <summary>
		/// Image page items are not text records
		/// </summary>
		public override bool IsTextRecord
		{
			get { return false; }
		}

		/// <summary>
		/// Image pages items can overlay the text items in the PageItemCollection.
		/// If this value is true and the image is a back color, it will clear
		/// the text items in affected cells.
		/// </summary>
		public override bool IsBackColor
		{
			get { return false; }
		}

		public RectangleF ImageBounds
		{
			get { return _imageFormat.ImageBounds; }
			set { _imageFormat.ImageBounds = value; }
		}

		/// <summary>
		/// Images are not permitted to overlap other page items.
		/// </summary>
		public override bool IsOverlapPermitted
		{
			get { return false; }
		}
	}
}
