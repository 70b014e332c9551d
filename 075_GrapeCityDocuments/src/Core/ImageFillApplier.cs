/*
 * Copies an image, either a drawing image or SVG bytes, into a Word picture or into a shape's
 * fill, and sizes the target. A requested width or height of zero means the natural size is used,
 * which is the image's pixel size or 500 by 500 for SVG. A null source leaves the target
 * untouched. For a shape, the fill becomes a stretched image, and fitMode then decides whether the
 * shape size or the stretch insets are adjusted.
 */
namespace GrapeCity.Documents.Core
{
	using GrapeCity.Documents.Word;
	using System.Drawing;

	internal struct ImageFillApplier
	{
		public object source;
		public int requestedWidth;
		public int requestedHeight;
		public ContentKind2 fitMode;

		public void ApplyToPicture(Picture picture)
		{
			if (this.source == null)
			{
				return;
			}

			Size size = this.GetTargetSize();
			picture.Size.Width.Value = (float)size.Width;
			picture.Size.Height.Value = (float)size.Height;
			this.SetImageData(picture.ImageData);
			// Runs after the new image data is set, so the rotation acts on this image.
			picture.ApplyImageExifRotation();
		}

		public void ApplyToShape(GrapeCity.Documents.Word.Shape shape)
		{
			if (this.source == null)
			{
				return;
			}

			FillFormat fill = shape.Fill;
			fill.Type = FillType.Image;
			fill.ImageFill.FillType = ImageFillType.Stretch;
			this.SetImageData(fill.ImageFill);
			this.ApplyFit(shape, fill, this.fitMode, this.GetNaturalSize(), this.requestedWidth, this.requestedHeight);
		}

		private void SetImageData(ImageData id)
		{
			// Only these two source types write data; any other object leaves the ImageData as it
			// was.
			GrapeCity.Documents.Drawing.Image image = this.source as GrapeCity.Documents.Drawing.Image;
			if (image != null)
			{
				id.SetImage(image);
				return;
			}
			SvgImageData svg = this.source as SvgImageData;
			if (svg != null)
			{
				id.SetImage(svg.SourceBytes, "image/svg+xml");
			}
		}

		private Size GetTargetSize()
		{
			GrapeCity.Documents.Drawing.Image image = this.source as GrapeCity.Documents.Drawing.Image;
			if (image != null)
			{
				int width = (this.requestedWidth != 0) ? this.requestedWidth : image.Width;
				int height = (this.requestedHeight != 0) ? this.requestedHeight : image.Height;
				return new Size(width, height);
			}
			if (this.source is SvgImageData)
			{
				int width2 = (this.requestedWidth != 0) ? this.requestedWidth : 500;
				int height2 = (this.requestedHeight != 0) ? this.requestedHeight : 500;
				return new Size(width2, height2);
			}
			return default(Size);
		}

		private Size GetNaturalSize()
		{
			GrapeCity.Documents.Drawing.Image image = this.source as GrapeCity.Documents.Drawing.Image;
			if (image != null)
			{
				return new Size(image.Width, image.Height);
			}
			if (this.source is SvgImageData)
			{
				return new Size(500, 500);
			}
			return default(Size);
		}

		private void ApplyFit(ShapeBase shape, FillFormat fill, ContentKind2 mode, Size imageSize, int width = 0, int height = 0)
		{
			// Modes not listed leave the shape as it is.
			switch (mode)
			{
				default:
					return;
				// Keeps the width and derives the height from the image aspect ratio, e.g. a
				// 400x200 image in a shape 100 wide gives height 50; the Image case instead keeps
				// the height.
				case ContentKind2.Table:
					shape.Size.Height.Value = shape.Size.Width.Value * ((float)imageSize.Height / (float)imageSize.Width);
					return;
				case ContentKind2.Image:
					shape.Size.Width.Value = shape.Size.Height.Value * ((float)imageSize.Width / (float)imageSize.Height);
					return;
				case ContentKind2.Field:
					shape.Size.Width.Value = ((width != 0) ? ((float)width) : ((float)imageSize.Width));
                    shape.Size.Height.Value = ((height != 0) ? ((float)height) : ((float)imageSize.Height));
					return;
				// A shape that covers the image in both directions is set to the image size.
				// Otherwise the width is kept when the height surplus is at least the width
				// surplus, else the height is kept. For example, a 300x100 shape and a 400x400
				// image give surpluses -300 and -100, so the height 100 stays and the width
				// becomes 100.
				case ContentKind2.Section:
					if (shape.Size.Height.Value >= (float)imageSize.Height && shape.Size.Width.Value >= (float)imageSize.Width)
					{
						shape.Size.Width.Value = imageSize.Width;
						shape.Size.Height.Value = imageSize.Height;
						return;
					}
					float val = shape.Size.Height.Value - (float)imageSize.Height;
					float val2 = shape.Size.Width.Value - (float)imageSize.Width;
					if (val >= val2)
					{
						shape.Size.Height.Value = shape.Size.Width.Value * ((float)imageSize.Height / (float)imageSize.Width);
						return;
					}
                    shape.Size.Width.Value = (shape.Size.Height.Value) * ((float)imageSize.Width / (float)imageSize.Height);
					return;
				// Scales by the smaller shape-to-image ratio and centres the image with equal
				// insets, given as percentages of the shape. For example, a 200x100 shape and a
				// 400x100 image give scale 0.5 and a 200x50 image. Left and right insets are then
				// 0, and top and bottom are (100-50)*100/100/2 = 25.
				case ContentKind2.Paragraph:
				{
					double value = (double)shape.Size.Width.Value / (double)imageSize.Width;
					double value2 = (double)shape.Size.Height.Value / (double)imageSize.Height;
					double scaleFactor = System.Math.Min(value, value2);

					var newWidth = imageSize.Width * scaleFactor;
					var newHeight = imageSize.Height * scaleFactor;

					float edgeLeft = (float)(shape.Size.Width.Value - newWidth) * 100f / shape.Size.Width.Value / 2f;
					float edgeTop = (float)(shape.Size.Height.Value - newHeight) * 100f / shape.Size.Height.Value / 2f;
						
					EdgeExtent stretch = fill.ImageFill.Stretch;
					stretch.LeftEdge = edgeLeft;
					stretch.RightEdge = edgeLeft;
					stretch.TopEdge = edgeTop;
					stretch.BottomEdge = edgeTop;
					return;
				}
			}
		}
	}
}
