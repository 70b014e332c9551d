/*
 * Resolves the bitmap an icon should show and produces it at the renderer's scaled size. The
 * picture comes from the icon's Source, or failing that from its image list. Size reports a layout
 * size that depends on the Stretch mode. GetImage tints, resizes and mirrors the picture, and
 * keeps a resized result in CachedImage so later calls skip that work.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace C1.Framework
{
	internal class BitmapIconRenderer : IconRenderer
	{
		public BitmapIconRenderer(C1BitmapIcon icon, int deviceDpi = 96) : base(icon, deviceDpi) { }

		C1BitmapIcon Icon2 { get { return Icon as C1BitmapIcon; } }

		public override Size Size
		{
			get
			{
				var stretch = Stretch;
				switch (stretch)
				{
					// A non-empty owner size is used as is; an empty one falls through to the
					// picture's own size below.
					case Stretch.Fill:
					{
						var size = base.Size;
						if (size.IsEmpty == false)
							return size;
					}
						break;
					// Scales the picture to fit inside the owner size while keeping its aspect
					// ratio: an owner of 40x40 and a picture of 80x40 give ratio min(0.5, 1) = 0.5
					// and a 40x20 result.
					case Stretch.Uniform:
						var ownerSize = base.Size;
						var img = this.Image;
						if (img == null)
							return Size.Empty;

						int width = ownerSize.Width;
						int height = ownerSize.Height;
						int w = img.Width;
						int h = img.Height;

						float ratio = Math.Min(Convert.ToSingle(width) / w, Convert.ToSingle(height) / h);
						int w2 = Convert.ToInt32(w * ratio);
						height = Convert.ToInt32(h * ratio);

						return new Size(w2, height);
				}
				var image = Image;
				return image != null ? image.Size : Size.Empty;
			}
			set { base.Size = value; }
		}

		Image Image
		{
			get
			{
				// Source takes precedence. A WinForms ImageList is read by index when ImageIndex
				// is 0 or more and by ImageKey otherwise, while other lists are read by index
				// only.
				var src = Source;
				if (src != null)
					return src;

				var imgList = ImageList;
				var iml = imgList as ImageList;
				if (iml != null)
				{
					if (ImageIndex >= 0)
						return iml.Images[ImageIndex];
					return iml.Images[ImageKey];
				}

				var list = imgList as IList;
				if (list != null)
					return list[ImageIndex] as Image;

				var listSource = imgList as IListSource;
				if (listSource != null)
				{
					var refList = listSource.GetList();
					return (refList != null ? refList[ImageIndex] : null) as Image;
				}

				return null;
			}
		}

		public Image Source
		{
			get { C1BitmapIcon icon = Icon2; return icon != null ? icon.Source : null; }
		}

		public object ImageList
		{
			get { C1BitmapIcon icon = Icon2; return icon != null ? icon.ImageList : null; }
		}

		public string ImageKey
		{
			get { C1BitmapIcon icon = Icon2; return icon != null ? icon.ImageKey : null; }
		}

		public int ImageIndex
		{
			get { C1BitmapIcon icon = Icon2; return icon != null ? icon.ImageIndex : -1; }
		}

		public ShowAsMonochrome ShowAsMonochrome
		{
			get { C1BitmapIcon icon = Icon2; return icon != null ? icon.ShowAsMonochrome : ShowAsMonochrome.Never; }
		}

		public Stretch Stretch
		{
			get { C1BitmapIcon icon = Icon2; return icon != null ? icon.Stretch : Stretch.None; }
		}

		public override Image GetImage()
		{
			var size = ScaledSize;
			var img = CachedImage;
			if (img != null)
				return img;
			int w = size.Width;
			int h = size.Height;
			if (w <= 0 || h <= 0)
				return null;

			img = Image;
			if (img == null)
				return null;

			var src = img;
			if (ShowAsMonochrome == ShowAsMonochrome.Always)
				img = ImageExtensions.ApplyTint(src, Color, 0, 0);

			// A picture already at the target size is returned as it is, without being cached or
			// mirrored.
			if (w == img.Width && h == img.Height)
				return img;

			// Only this resized copy is mirrored for right-to-left layout and stored as the cached
			// image.
			img = new Bitmap(img, size);
			if (RightToLeft)
				img.RotateFlip(RotateFlipType.RotateNoneFlipX);

			CachedImage = img;
			return img;
		}
	} // end of BitmapIconRenderer
}
