/*
 * An annotation that paints an optional image inside its bounds, beneath the text and border it
 * inherits, and saves the image with its layout and border flag. Render turns the offset bounds
 * into device units and paints the background. With no image it goes straight to the text and
 * border layers. Otherwise it places or tiles the image within a clip set to the bounds, then
 * removes the clip before text and border. Save and Load must keep the same order: base fields, an
 * int length followed by that many image bytes (zero means no image), the layout as an int, then
 * the border flag.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Document.Internal;
using DisplayMetrics = GrapeCity.QuaveRen.Document.Section.Globals;
using GraphicsUnitConverter = GrapeCity.QuaveRen.Document.Section.Annotations.Utilities;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Defines a control that displays an image.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	[ToolboxBitmap(typeof(Resources), "Resources.AnnotationImage.bmp")]
	[LocalizedDescription("Desc_AnnotationImage")]
	public sealed class AnnotationImage : AnnotationText
	{
		/// <summary>
		/// A null value makes Render skip all image placement.
		/// </summary>
		private Image _image;
		private ImageLayout _imageLayout;
		private bool _showBorder = true;

		/// <summary>
		/// Initializes a new instance of the AnnotationImage class with default settings.
		/// </summary>
		public AnnotationImage()
		{
			_image = null;
			_imageLayout = ImageLayout.Zoom;
		}

		/// <summary>
		/// Gets or sets the background image for this <see cref="AnnotationImage"/>.
		/// </summary>
		public Image BackgroundImage
		{
			get
			{
				return _image;
			}
			set
			{
				_image = value;
				OnPropertyChanged("Image");
			}
		}

		/// <summary>
		/// Gets or sets the position and layout of a background image for this <see cref="AnnotationImage"/>.
		/// </summary>
		public ImageLayout BackgroundLayout
		{
			get
			{
				return _imageLayout;
			}
			set
			{
				_imageLayout = value;
				OnPropertyChanged("ImageLayout");
			}
		}

		/// <summary>
		/// Gets or sets the value whether the <see cref="AnnotationImage"/> border is shown.
		/// </summary>
		/// <remarks>
		/// The default value for ShowBorder is true, which means the border is displayed.
		/// </remarks>
		public bool ShowBorder
		{
			get { return _showBorder; }
			set { _showBorder = value; OnPropertyChanged("ShowBorder"); }
		}

		/// <summary>
		/// Paints in layer order: background, image, text, then border when enabled. Later layers
		/// draw over earlier ones.
		/// </summary>
		internal override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			RectangleF bounds = Bounds;
			bounds.Offset(location);
			RectangleF deviceBounds = GraphicsUnitConverter.InchesToDevice(graphics, bounds, printing);

			RenderBackgroundLayer(graphics, location, printing, evaluation);

			if (_image == null)
			{
				RenderTextLayer(graphics, location, printing, evaluation);
				if (_showBorder)
					RenderBorderLayer(graphics, location, printing, evaluation);
				return;
			}

			//image size in inches
			float imgWidthInch = _image.Width * graphics.DpiX / DisplayMetrics.DotsPerInchX;
			float imgHeightInch = _image.Height * graphics.DpiY / DisplayMetrics.DotsPerInchY;

			// A zero-sized image returns before the text and border layers. Zoom would also divide
			// by these values.
			if (imgWidthInch == 0f || imgHeightInch == 0f)
			{
				return;
			}

			// Offsets from the bounds' top-left corner in device units. Layouts with no case here,
			// such as Tile, keep the natural size at 0,0.
			var left = 0;
			var top = 0;
			//image size in device points
			SizeF sizeF = new SizeF(imgWidthInch, imgHeightInch);
			switch (_imageLayout)
			{
				case ImageLayout.Stretch:
					sizeF = deviceBounds.Size;
					break;

				// Fits the whole image while keeping its aspect ratio, then centres it. For
				// example, bounds of 300x100 and an image of 200x200 give scales 1.5 and 0.5. The
				// smaller scale, 0.5, yields 100x100 at left 100, top 0.
				case ImageLayout.Zoom:
					float scaleX = deviceBounds.Width / imgWidthInch;
					float scaleY = deviceBounds.Height / imgHeightInch;
					float scale = Math.Min(scaleX, scaleY);
					sizeF = new SizeF(imgWidthInch * scale, imgHeightInch * scale);
					left = (int)Math.Round((deviceBounds.Width - sizeF.Width) / 2f);
					top = (int)Math.Round((deviceBounds.Height - sizeF.Height) / 2f);
					break;

				// Centred horizontally and flush with the bottom edge. The offsets go negative
				// when the image is larger than the bounds, and the clip trims the overflow.
				case ImageLayout.Bottom:
					left = (int)Math.Round((deviceBounds.Width - imgWidthInch) / 2f);
					top = (int)Math.Round((deviceBounds.Height - imgHeightInch));
					break;

				case ImageLayout.Center:
					left = (int)Math.Round((deviceBounds.Width - imgWidthInch) / 2f);
					top = (int)Math.Round((deviceBounds.Height - imgHeightInch) / 2f);
					break;

				case ImageLayout.Left:
					top = (int)Math.Round((deviceBounds.Height - imgHeightInch) / 2f);
					break;

				case ImageLayout.LeftBottom:
					top = (int)Math.Round((deviceBounds.Height - imgHeightInch));
					break;

				case ImageLayout.Right:
					left = (int)Math.Round((deviceBounds.Width - imgWidthInch));
					top = (int)Math.Round((deviceBounds.Height - imgHeightInch) / 2f);
					break;

				case ImageLayout.RightBottom:
					left = (int)Math.Round((deviceBounds.Width - imgWidthInch));
					top = (int)Math.Round((deviceBounds.Height - imgHeightInch));
					break;

				case ImageLayout.RightTop:
					left = (int)Math.Round(deviceBounds.Width - imgWidthInch);
					break;

				case ImageLayout.Top:
					left = (int)Math.Round((deviceBounds.Width - imgWidthInch) / 2f);
					break;
			}
			var drawingArea = deviceBounds;
			// SetClip replaces any clip already on the graphics, keeping offset or oversized
			// images inside the bounds.
			graphics.SetClip(drawingArea);
			if (_imageLayout == ImageLayout.Tile)
			{
				// Redraws the source at device size so each tile matches the size the other
				// layouts use.
				int width = (int)Math.Round(imgWidthInch);
				int height = (int)Math.Round(imgHeightInch);
				using (Bitmap bitmapInternal = new Bitmap(width, height))
				{
					using (Graphics graphics2 = Graphics.FromImage(bitmapInternal))
					{
						graphics2.DrawImage(_image, 0, 0, width, height);
					}
					using (var textureBrush = new TextureBrush(bitmapInternal, WrapMode.Tile))
					{
						// Moves the texture origin to the bounds' corner so tiling starts there
						// rather than at the device origin.
						textureBrush.TranslateTransform(deviceBounds.X, deviceBounds.Y);
						graphics.FillRectangle(textureBrush, deviceBounds);
					}
				}
			}
			else
			{
				// important: +1 offset needed to avoid issue when image drawn smaller then expected
				PointF point = GraphicsUnitConverter.InchesToDevice(graphics, new PointF(location.X + (float)X, location.Y + (float)Y), printing);
				// The device point is truncated to whole units before the layout offset is added.
				var drawingLeft = (int)point.X + left + 1;
				var drawingTop = (int)point.Y + top + 1;
				var refPoint = new Point(drawingLeft, drawingTop);
				RectangleF destRect = new RectangleF(refPoint, sizeF);
				// The source rectangle covers every pixel of the image, so the whole image is
				// scaled into destRect.
				graphics.DrawImage(_image, destRect, new RectangleF(Point.Empty, _image.Size), GraphicsUnit.Pixel);
			}
			// Removes all clipping so the text and border layers can draw outside the image area.
			graphics.ResetClip();

			RenderTextLayer(graphics, location, printing, evaluation);
			if (_showBorder)
			{
				RenderBorderLayer(graphics, location, printing, evaluation);
			}
		}

		internal override void Save(BinaryWriter writer, short version)
		{
			base.Save(writer, version);
			if (_image != null)
			{
				var memoryStream = CanvasItem.ImageToStream(_image);
				memoryStream.Position = 0L;
				// GetBuffer can be longer than the data, so only Length bytes are written after
				// the length prefix.
				writer.Write((int)memoryStream.Length);
				writer.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
			}
			else
			{
				// A zero length marks the absence of an image for Load.
				writer.Write(0);
			}
			writer.Write((int)_imageLayout);
			writer.Write(_showBorder);
		}

		internal override void Load(BinaryReader reader, short version)
		{
			base.Load(reader, version);
			int length = reader.ReadInt32();
			// When the length is zero, _image keeps its current value.
			if (length > 0)
			{
				var bytes = reader.ReadBytes(length);
				// The MemoryStream is left open, because GDI+ images loaded from a stream can need
				// that stream for their lifetime.
				_image = Image.FromStream(new MemoryStream(bytes));
			}
			// The value is cast without range checks. An unknown value matches no switch case in
			// Render and is drawn at natural size.
			_imageLayout = (ImageLayout)reader.ReadInt32();
			_showBorder = reader.ReadBoolean();
		}
	}
}
