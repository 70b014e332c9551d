/*
 * Holds one image together with its background, border and layout settings, draws them onto a
 * DrawCanvas, and saves them either as XML attributes or as a compact flag-prefixed binary form.
 * The image sits in a wrapper in `_image`, and setters replace that wrapper whole; ResetImage
 * installs an empty wrapper rather than null. Drawing runs Render, then DrawBorder, then
 * DrawImage, where the size mode picks the target rectangle and SVG data takes its own path
 * through DrawSvg. QuickSave, QuickLoad and NewIdentity share `_imagesMap`: a save caches the
 * image under the current identity, and a load restores the image cached for the identity it reads
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document.Drawing.Imaging;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.FontResolver;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Tools;
using Image = GrapeCity.QuaveRen.Controls.Image;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Picture section report object.
	/// </summary>
	[DefaultProperty("ImageData")]
	[ToolboxItem(false)]
	[DescriptionResource("Desc_Picture")]
	[ResourceDisplayName("PictureDisplayName")]
	[DefaultSize(1f, 1f)]
	public sealed class Picture : ARControl, IControlInternal, ISupportInitialize
	{
		/// <summary>
		/// Bit meanings of the flag word that QuickSave writes first; each set bit means that
		/// property's value follows in the stream, in ascending bit order. QuickSave and QuickLoad
		/// use the same numbers as literals, so any change here has to be made in both places.
		/// </summary>
		[Flags]
		private enum QuickSaveFlags : uint
		{
			BackColor = 1u,
			Hyperlink = 2u,
			LineColor = 0x10u,
			LineStyle = 0x20u,
			LineWeight = 0x40u,
			PictAlign = 0x80u,
			SizeMode = 0x100u
		}

		/// <summary>
		/// Current image wrapper. It is replaced rather than changed in place, and a wrapper whose
		/// Value is null means there is no image.
		/// </summary>
		private Image _image;

		/// <summary>
		/// Cache of image wrappers keyed by identity. QuickSave fills it and QuickLoad reads it, so
		/// the image bytes never have to go into the quick-save stream.
		/// </summary>
		private readonly IDictionary<int, Image> _imagesMap = new Dictionary<int, Image>();

		/// <summary>
		/// Identity written by the latest QuickSave or read by the latest QuickLoad; it starts at
		/// 0, the key under which the constructor caches the initial empty image.
		/// </summary>
		private int _currentIdentity;

		/// <summary>
		/// Identity held just before the latest QuickLoad; QuickSave compares it with the current
		/// identity to decide whether to overwrite the cache entry.
		/// </summary>
		private int _previousIdentity;

		/// <summary>
		/// Only ever incremented, so NewIdentity hands out 1, 2, 3 and so on, and never reuses 0.
		/// </summary>
		private int _identityCounter;

		/// <summary>
		/// Set by BeginInit and cleared by EndInit; no other member here reads it.
		/// </summary>
		private bool _initialized;

		/// <summary>
		/// Lets Dispose call the base class only once while still clearing the cache on every call.
		/// </summary>
		private bool _isdisposed;

		private Color _backColor = Color.Transparent;

		private string _description = string.Empty;

		private string _hyperLink = string.Empty;

		private LineStyle _lineStyle;

		private Color _lineColor = Color.Transparent;

		/// <summary>
		/// Defaults to 0, which turns the border off. ReadXml resets it to 1 when the attribute is
		/// missing, while QuickLoad resets it to 0.
		/// </summary>
		private float _lineWeight;

		private PictureAlignment _pictureAlignment = PictureAlignment.Center;

		/// <summary>
		/// The default is enum value 0, which the DefaultValue attribute names Clip and which
		/// QuickSave treats as the value it does not write.
		/// </summary>
		private SizeModes _sizeMode;

		private string _title = string.Empty;

		/// <summary>
		/// Gets or sets the background color of the picture.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Transparent")]
		[DescriptionResource("Desc_Picture_BackColor")]
		[TypeConverter(typeof(ColorConvertor))]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				_backColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the line style of the picture's border.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(LineStyle), "Transparent")]
		[DescriptionResource("Desc_Picture_LineStyle")]
		public LineStyle LineStyle
		{
			get
			{
				return _lineStyle;
			}
			set
			{
				_lineStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of the picture's border.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Transparent")]
		[DescriptionResource("Desc_Picture_LineColor")]
		[TypeConverter(typeof(ColorConvertor))]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public Color LineColor
		{
			get
			{
				return _lineColor;
			}
			set
			{
				_lineColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the picture's border.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(0f)]
		[DescriptionResource("Desc_Picture_LineWeight")]
		public float LineWeight
		{
			get
			{
				return _lineWeight;
			}
			set
			{
				_lineWeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the title of the picture.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		[DescriptionResource("Desc_Picture_Title")]
		[Localizable(true)]
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		/// <summary>
		/// Gets or sets the description of the picture.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		[DescriptionResource("Desc_Picture_Description")]
		[Localizable(true)]
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		/// <summary>
		/// Gets or sets the hyperlink of the picture.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		[DescriptionResource("Desc_Picture_HyperLink")]
		[Localizable(true)]
		public string HyperLink
		{
			get
			{
				return _hyperLink;
			}
			set
			{
				_hyperLink = value;
			}
		}

		/// <summary>
		/// Gets or sets the size mode of the picture.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(typeof(SizeModes), "Clip")]
		[DescriptionResource("Desc_Picture_SizeMode")]
		public SizeModes SizeMode
		{
			get
			{
				return _sizeMode;
			}
			set
			{
				_sizeMode = value;
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the picture.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(PictureAlignment), "Center")]
		[DescriptionResource("Desc_Picture_PictureAlignment")]
		public PictureAlignment PictureAlignment
		{
			get
			{
				return _pictureAlignment;
			}
			set
			{
				_pictureAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="T:GrapeCity.QuaveRen.Document.Drawing.Image" /> that should be drawn on the picture.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Document.Drawing.Image Image
		{
			get
			{
				// Returns null when the wrapper holds no image.
				return _image.Value;
			}
			set
			{
				// Null resets to an empty wrapper. An equal image keeps the existing wrapper and
				// its raw stream; any other image gets a new wrapper.
				if (value == null)
				{
					ResetImage();
				}
				else
				{
					if (_image.Value != null && _image.Value.Equals(value))
					{
						return;
					}
					_image = new Image(value, ImageConverterService);
				}
			}
		}

		/// <summary>
		/// Gets or sets stream with the serialized image.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use ImageBytes instead")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Stream ImageData
		{
			get
			{
				// Two layouts are possible. With no raw stream but a decoded image, the wrapper
				// serializes itself via Save(..., false). With a raw stream, the result is one
				// type byte, then the first four of the eight bytes BitConverter gives for the
				// long length (low-order bytes on little-endian hardware), then the raw bytes; a
				// 1000-byte stream gives 1005 bytes.
				Image image = _image;
				if (image != null)
				{
					MemoryStream memoryStream = image.Stream;
					if (memoryStream == null && _image.Value != null)
					{
						MemoryStream memoryStream2 = new MemoryStream();
						_image.Save(new BinaryWriter(memoryStream2), false);
						memoryStream2.Position = 0L;
						return memoryStream2;
					}
					if (memoryStream != null)
					{
						byte[] array = new byte[_image.Stream.Length + 5];
						byte[] array2 = array;
						array2[0] = (byte)_image.SupportedImageType;
						Array.Copy(BitConverter.GetBytes(_image.Stream.Length), 0, array2, 1, 4);
						Array.Copy(_image.Stream.ToArray(), 0L, array2, 5L, _image.Stream.Length);
						return new MemoryStream(array2);
					}
				}
				return null;
			}
			set
			{
				// The BinaryReader's using block disposes the reader, and with it the caller's
				// stream. A null or unreadable stream resets the image.
				if (value != null && value.CanRead)
				{
					using (BinaryReader binaryReader = new BinaryReader(value))
					{
						_image = Controls.Image.LoadFrom(binaryReader, ImageConverterService);
					}
				}
				else
				{
					ResetImage();
				}
			}
		}

		/// <summary>
		/// Gets or sets the image as a <see cref="T:System.Byte">byte</see> array.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public byte[] ImageBytes
		{
			get
			{
				// Prefers the decoded image's Data and falls back to the raw stream's bytes;
				// returns null when neither exists.
				byte[] array = null;
				if (_image != null && _image.Value != null)
				{
					array = _image.Value.Data;
				}
				if (array == null)
				{
					Image image = _image;
					if (image == null)
					{
						return null;
					}
					MemoryStream stream = image.Stream;
					if (stream == null)
					{
						return null;
					}
					array = stream.ToArray();
				}
				return array;
			}
			set
			{
				// A null or zero-length array resets the image instead of building a wrapper from
				// empty data.
				if (value != null && value.Length != 0)
				{
					_image = new Image(new MemoryStream(value), ImageConverterService);
				}
				else
				{
					ResetImage();
				}
			}
		}

		/// <summary>
		/// Gets or sets stream with the serialized image.
		/// </summary>
		[Browsable(true)]
		[DisplayName("Image")]
		[Category("Data")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DescriptionResource("Desc_Picture_Image")]
		[TypeConverter(typeof(ImageStringTypeConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.PictureUIEditor, GrapeCity.QuaveRen.Design.Win, Version=18.1.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string ImageBase64String
		{
			get
			{
				// Empty string, not null, when there are no bytes; this is the value the designer
				// shows and serializes.
				if (ImageBytes != null)
				{
					return Convert.ToBase64String(ImageBytes);
				}
				return string.Empty;
			}
			set
			{
				// Convert.FromBase64String throws FormatException on text that is not base64, and
				// nothing here catches it.
				if (value != null && value.Length > 0)
				{
					_image = new Image(new MemoryStream(Convert.FromBase64String(value)), ImageConverterService);
				}
				else
				{
					ResetImage();
				}
			}
		}

		protected override ControlType ControlType => ControlType.ctImage;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Picture" /> class.
		/// </summary>
		public Picture()
		{
			// The default size is 1 by 1. The initial empty wrapper is cached under identity 0 so
			// that an early QuickLoad of identity 0 finds an entry.
			m_size = new SizeF(1f, 1f);
			_imagesMap[_currentIdentity] = (_image = new Image());
		}

		void IControlInternal.NewIdentity(int cookie)
		{
			// The cookie is ignored. After two calls, `_currentIdentity` is 2, and the next
			// QuickSave caches the image under key 2.
			_identityCounter++;
			_currentIdentity = _identityCounter;
		}

		void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{
			// The control rectangle is moved by the page offset. The background is filled only for
			// a color that is neither Transparent nor Empty, and the image is drawn after the
			// border so it lies on top.
			PointF pointF = m_location;
			SizeF size = m_size;
			RectangleF rectangleF = new RectangleF(pointF, size);
			rectangleF.Offset(pageOffset);
			if (BackColor != Color.Transparent && BackColor != Color.Empty)
			{
				page.BackColor = BackColor;
				page.FillRect(rectangleF);
			}
			DrawBorder(page, rectangleF);
			DrawImage(page, rectangleF, startPos, endPos);
		}

		private void DrawBorder(DrawCanvas page, RectangleF bounds)
		{
			// The border is drawn only with a non-zero style, a visible color and a positive
			// weight; DrawImage repeats this test to decide whether to inset the image.
			if (LineStyle != 0 && !(LineColor == Color.Transparent) && !(LineColor == Color.Empty) && !(LineWeight <= 0f))
			{
				// Half the weight after dividing by 144, used as the inset so the stroke stays
				// inside the bounds; weight 3 gives about 0.0104.
				float num = LineWeight / 144f / 2f;
				page.ForeColor = _lineColor;
				page.BackColor = Color.Transparent;
				if (_lineStyle == LineStyle.Double)
				{
					// For a double line, the pen is a third of the weight, truncated by the short
					// cast. The outer rectangle is inset by num/3 and the inner one by a further
					// 4num/3; both are drawn, the inner one by the shared DrawRect below. Weight 3
					// gives pen 1, with insets of about 0.0035 and 0.0174.
					page.PenWidth = (short)(_lineWeight / 3f);
					page.PenStyle = PenStyles.Solid;
					bounds.Inflate(0f - num / 3f, 0f - num / 3f);
					page.DrawRect(bounds);
					bounds.Inflate(-4f * num / 3f, -4f * num / 3f);
				}
				else
				{
					// For other styles, the pen width is the weight truncated to short, the inset
					// is the full half-weight, and the pen style is the LineStyle cast by its
					// numeric value.
					page.PenWidth = (short)LineWeight;
					bounds.Inflate(0f - num, 0f - num);
					page.PenStyle = (PenStyles)_lineStyle;
				}
				page.DrawRect(bounds);
			}
		}

		private void DrawImage(DrawCanvas page, RectangleF bounds, float startPos, float endPos)
		{
			// No image, or a collapsed width or height, means nothing is drawn.
			if (_image.Value == null || bounds.Height <= 0f || bounds.Width <= 0f)
			{
				return;
			}
			Document.Drawing.Image value = _image.Value;
			bool flag = false;
			try
			{
				// Holds the image object's monitor for the whole draw, so other code that locks
				// the same image waits; the finally block releases it only if it was taken.
				Monitor.Enter(value, ref flag);
				float num = 0f;
				if ((int)LineStyle != 0 && LineColor != Color.Transparent && LineColor != Color.Empty && LineWeight > 0f)
				{
					// With a border, the image area shrinks by the full weight/144 on each side,
					// twice the border's own inset; weight 3 gives about 0.0208.
					num = _lineWeight / 144f;
					bounds.Inflate(0f - num, 0f - num);
				}
				RectangleF rect = bounds;
				// The clip strip covers the slice of the control between startPos and endPos, less
				// the border on both ends. With startPos 0.5, endPos 2 and no border, it starts
				// 0.5 down and is 1.5 high.
				rect.Offset(0f, startPos);
				rect.Height = endPos - num - (startPos + num);
				bool flag2 = false;
				// A clip is pushed only when the control is drawn in part, so SizeMode Clip below
				// checks flag2 to avoid pushing a second one.
				if (startPos > 0f || endPos < Size.Height)
				{
					page.SaveClip();
					page.IntersectClip(rect);
					flag2 = true;
				}
				// SVG is detected by the raw format GUID and not by the decoded image.
				bool flag3 = _image.RawFormat.Guid.Equals(ImageFormat.Svg.Guid);
				RectangleF rectangleF = bounds;
				switch (SizeMode)
				{
				// In Clip mode, a raster image keeps its natural size and is placed by alignment,
				// then clipped to the strip; SVG keeps the full bounds and does its own sizing in
				// DrawSvg.
				case SizeModes.Clip:
					if (!flag3)
					{
						rectangleF = GetClipBounds(bounds, GetImageSizeForRuntimeDraw());
					}
					if (!flag2)
					{
						page.SaveClip();
						page.IntersectClip(rect.X, rect.Y, rect.Width, rect.Height);
						flag2 = true;
					}
					break;
				case SizeModes.Zoom:
					rectangleF = GetZoomBounds(bounds, GetImageSizeForRuntimeDraw());
					break;
				}
				// Whenever clipping is on, SVG goes back to the full bounds, which overrides the
				// Zoom rectangle for SVG.
				if (flag2 && flag3)
				{
					rectangleF = bounds;
				}
				DrawImage(page, rectangleF, flag2);
				// Pops exactly the one clip pushed above, whichever branch pushed it.
				if (flag2)
				{
					page.RestoreClip();
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(value);
				}
			}
		}

		private void DrawImage(DrawCanvas page, RectangleF sizeModeRect, bool isClipped)
		{
			// Raster images go to the canvas directly with hyperlink, title and description. SVG
			// bytes are wrapped in a new stream for DrawSvg.
			if (!_image.RawFormat.Guid.Equals(ImageFormat.Svg.Guid))
			{
				page.DrawImage(_image.Value, sizeModeRect.X, sizeModeRect.Y, sizeModeRect.Width, sizeModeRect.Height, _hyperLink, _title, _description);
				return;
			}
			MemoryStream memoryStream = new MemoryStream(_image.Value.Data);
			DrawSvg(page, sizeModeRect, memoryStream, isClipped);
		}

		private void DrawSvg(DrawCanvas page, RectangleF sizeModeRect, MemoryStream svgStream, bool isClipped)
		{
			MemoryStream memoryStream = svgStream;
			long position = 0L;
			// Rewinds the stream because the sizing helper reads it from the start. Stretch is the
			// only size mode passed on as its own flag.
			memoryStream.Position = position;
			bool flag = SizeMode == SizeModes.Stretch;
			// In Version2 compatibility mode, the sized SVG is rendered to a PNG of the target
			// size and drawn as a bitmap; otherwise its markup text is handed to the canvas.
			if (CompatibilityMode == Compatibility.Version2)
			{
				Document.Drawing.Image image = Document.Drawing.Image.FromStream(SvgHelper.ConvertToPng(SvgHelper.ApplyImageSizingToSvg(memoryStream, sizeModeRect, PictureAlignment, isClipped, flag), sizeModeRect.Size));
				page.DrawImage(image, sizeModeRect.X, sizeModeRect.Y, sizeModeRect.Width, sizeModeRect.Height, _hyperLink, _title, _description);
				return;
			}
			MemoryStream stream = SvgHelper.ApplyImageSizingToSvg(memoryStream, sizeModeRect, PictureAlignment, isClipped, flag);
			page.DrawSvg(sizeModeRect.X, sizeModeRect.Y, sizeModeRect.Width, sizeModeRect.Height, new StreamReader(stream).ReadToEnd());
		}

		private SizeF GetImageSizeForRuntimeDraw()
		{
			// Natural size is pixel count divided by resolution, so 300 at 150 gives 2. WMF uses
			// the device DPI instead of the image's own resolution.
			bool isWmfImage = _image.SupportedImageType == Controls.Image.SupportedImageFormat.Wmf;
			return new SizeF(_image.Width / (isWmfImage ? DeviceInfo.DpiX : _image.HorizontalResolution), _image.Height / (isWmfImage ? DeviceInfo.DpiY : _image.VerticalResolution));
		}

		private RectangleF GetClipBounds(RectangleF bounds, SizeF imageSize)
		{
			// TopLeft and any unlisted alignment fall to the default top-left placement. With
			// Center, bounds (0,0,4,2) and a 2×1 image give (1,0.5,2,1). An image larger than the
			// bounds gets a negative offset and is trimmed by the clip.
			return PictureAlignment switch
			{
				PictureAlignment.TopRight => new RectangleF(bounds.Right - imageSize.Width, bounds.Top, imageSize.Width, imageSize.Height), 
				PictureAlignment.Center => new RectangleF(bounds.Left + (bounds.Width - imageSize.Width) / 2f, bounds.Top + (bounds.Height - imageSize.Height) / 2f, imageSize.Width, imageSize.Height), 
				PictureAlignment.BottomLeft => new RectangleF(bounds.Left, bounds.Bottom - imageSize.Height, imageSize.Width, imageSize.Height), 
				PictureAlignment.BottomRight => new RectangleF(bounds.Right - imageSize.Width, bounds.Bottom - imageSize.Height, imageSize.Width, imageSize.Height), 
				_ => new RectangleF(bounds.Left, bounds.Top, imageSize.Width, imageSize.Height), 
			};
		}

		private RectangleF GetZoomBounds(RectangleF bounds, SizeF size)
		{
			RectangleF result = bounds;
			// Fits the image inside the bounds while keeping its aspect ratio, then aligns it
			// along the slack axis. Bounds 4×2 and image 2×2 give ratios 2 and 1, so the width
			// becomes 2; Center adds 1 to X, while TopRight and BottomRight add 2.
			if (bounds.Width / size.Width > bounds.Height / size.Height)
			{
				float num2 = (result.Width = bounds.Height / size.Height * size.Width);
				if (_pictureAlignment == PictureAlignment.Center)
				{
					result.X += (bounds.Width - num2) / 2f;
				}
				else if (_pictureAlignment == PictureAlignment.TopRight || _pictureAlignment == PictureAlignment.BottomRight)
				{
					result.X += bounds.Width - num2;
				}
			}
			else
			{
				// The height-limited case: the full width is kept and the height scales; Center
				// splits the slack, while BottomLeft and BottomRight push the image down by all of
				// it.
				float num3 = (result.Height = bounds.Width / size.Width * size.Height);
				if (_pictureAlignment == PictureAlignment.Center)
				{
					result.Y += (bounds.Height - num3) / 2f;
				}
				else if (_pictureAlignment == PictureAlignment.BottomLeft || _pictureAlignment == PictureAlignment.BottomRight)
				{
					result.Y += bounds.Height - num3;
				}
			}
			return result;
		}

		void IControlInternal.SetDefaultBoundValue(object val)
		{
			// Resets first, so any failed conversion below leaves an empty image. Unhandled value
			// types return with that empty image.
			ResetImage();
			if (val is Array)
			{
				// A byte array is tried as image data, then as an OLE picture stream. A non-byte
				// array fails its cast inside both try blocks and also ends empty.
				try
				{
					_image = new Image(new MemoryStream((byte[])val), ImageConverterService);
				}
				catch (Exception)
				{
					try
					{
						byte[] array = OleImageHelper.TryParseImageFromIPictureStream((byte[])val);
						_image = ((array == null) ? new Image() : new Image(new MemoryStream(array), ImageConverterService));
					}
					catch (Exception)
					{
					}
				}
			}
			else if (val is Document.Drawing.Image)
			{
				_image = new Image((Document.Drawing.Image)val, ImageConverterService);
			}
			else
			{
				if (!(val is string text))
				{
					return;
				}
				// For a string, the report's resource locator is tried first; the resource is
				// copied into a memory stream and rewound before decoding.
				ResourceLocator resourceLocator = ((SectionReport)m_theReport).ResourceLocator;
				if (resourceLocator != null)
				{
					try
					{
						Resource resource = resourceLocator.GetResource(new ResourceInfo(text, ResourceType.Image));
						if (resource.Value != null)
						{
							MemoryStream memoryStream = new MemoryStream();
							resource.Value.CopyTo(memoryStream);
							memoryStream.Position = 0L;
							_image = new Image(memoryStream, ImageConverterService);
						}
					}
					catch (Exception)
					{
					}
				}
				// The string is treated as base64 only when the resource lookup yielded no image;
				// text that fails to decode is ignored.
				if (_image.Value != null)
				{
					return;
				}
				try
				{
					_image = new Image(new MemoryStream(Convert.FromBase64String(text)), ImageConverterService);
				}
				catch (Exception)
				{
				}
			}
		}

		void ISupportInitialize.BeginInit()
		{
			_initialized = true;
		}

		void ISupportInitialize.EndInit()
		{
			// Only clears the flag; no deferred work runs at the end of initialization.
			if (_initialized)
			{
				_initialized = false;
			}
		}

		protected override void Dispose(bool bdisposing)
		{
			// The cache is cleared on every call; the base class is disposed once.
			_imagesMap.Clear();
			if (!_isdisposed)
			{
				base.Dispose(bdisposing);
			}
			_isdisposed = true;
		}

		/// <summary>
		/// Resets the Image property value to null.
		/// </summary>
		[DescriptionResource("Desc_Picture_ResetImage")]
		public void ResetImage()
		{
			// An empty wrapper, not null, so the drawing and saving code can read `_image.Value`
			// directly.
			_image = new Image();
		}

		internal static void WriteAldusWMFHeader(Stream stream, int twipsWidth, int twipsHeight)
		{
			// Writes a fixed four-byte signature, three zero shorts, width and height as ushort
			// (so values above 65535 wrap), 1440 and two zero shorts, 20 bytes in all. It then
			// seeks back, XORs those ten 16-bit words, and writes the result right after them, for
			// 22 bytes. The stream must be both readable and seekable.
			BinaryWriter binaryWriter = new BinaryWriter(stream);
			long position = stream.Position;
			byte[] array = new byte[4] { 215, 205, 198, 154 };
			stream.Write(array, 0, array.Length);
			binaryWriter.Write((short)0);
			binaryWriter.Write((short)0);
			binaryWriter.Write((short)0);
			binaryWriter.Write((ushort)twipsWidth);
			binaryWriter.Write((ushort)twipsHeight);
			binaryWriter.Write((short)1440);
			binaryWriter.Write((short)0);
			binaryWriter.Write((short)0);
			stream.Seek(position, SeekOrigin.Begin);
			BinaryReader binaryReader = new BinaryReader(stream);
			short num2 = binaryReader.ReadInt16();
			for (int i = 0; i < 9; i++)
			{
				num2 ^= binaryReader.ReadInt16();
			}
			binaryWriter.Write((ushort)num2);
		}

		/// <summary>
		/// Test hook exposing the protected WriteXml.
		/// </summary>
		internal bool WriteXmlForTests(XmlElement controlNode)
		{
			return WriteXml(controlNode);
		}

		protected override bool WriteXml(XmlElement controlNode)
		{
			// The Type attribute is written before the base call, so it is present even when the
			// base reports failure.
			ControlAttributeWriter.WriteStringAttr(controlNode, "Type", "AR.Image");
			if (!base.WriteXml(controlNode))
			{
				return false;
			}
			// Attributes are written only when they differ from ReadXml's defaults; LineWeight is
			// skipped at 1 because ReadXml assumes 1. A non-transparent background also writes
			// BackStyle 1, which ReadXml needs in order to keep the color.
			if (BackColor != Color.Transparent)
			{
				ControlAttributeWriter.WriteI4Attr(controlNode, "BackColor", ControlAttributeWriter.ColorToRGBInt(BackColor));
				ControlAttributeWriter.WriteI4Attr(controlNode, "BackStyle", 1);
			}
			if (LineColor != Color.Transparent)
			{
				ControlAttributeWriter.WriteI4Attr(controlNode, "LineColor", ControlAttributeWriter.ColorToRGBInt(LineColor));
			}
			if (LineStyle != 0)
			{
				ControlAttributeWriter.WriteI4Attr(controlNode, "LineStyle", (int)LineStyle);
			}
			if (LineWeight != 1f)
			{
				ControlAttributeWriter.WriteSingleAttr(controlNode, "LineWeight", LineWeight);
			}
			if (!string.IsNullOrEmpty(HyperLink))
			{
				ControlAttributeWriter.WriteStringAttr(controlNode, "HyperLink", HyperLink);
			}
			if (SizeMode != 0)
			{
				ControlAttributeWriter.WriteI4Attr(controlNode, "SizeMode", (int)SizeMode);
			}
			if (PictureAlignment != PictureAlignment.Center)
			{
				ControlAttributeWriter.WriteI4Attr(controlNode, "PictureAlignment", (int)PictureAlignment);
			}
			if (!string.IsNullOrEmpty(Description))
			{
				ControlAttributeWriter.WriteStringAttr(controlNode, "Description", Description);
			}
			if (!string.IsNullOrEmpty(Title))
			{
				ControlAttributeWriter.WriteStringAttr(controlNode, "Title", Title);
			}
			// The wrapper's saved bytes pass through ck.Encode and become the element's inner
			// text, which ReadXml decodes.
			if (_image.Value != null)
			{
				using MemoryStream memoryStream = new MemoryStream();
				_image.Save(memoryStream);
				memoryStream.Flush();
				memoryStream.Position = 0L;
				controlNode.InnerText = ControlAttributeWriter.ck.Encode(memoryStream, -1L);
			}
			return true;
		}

		internal bool ReadXmlForTests(XmlNode controlNode)
		{
			return ReadXml(controlNode);
		}

		protected override bool ReadXml(XmlNode controlNode)
		{
			// A failed base read still raises the change notification before it returns false.
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}
			int value = 0;
			// When BackStyle is present: 0 means transparent, and any other value uses BackColor,
			// or White if BackColor is missing. Without BackStyle, BackColor is used if present
			// and otherwise the background stays transparent.
			if (AttributeReader.ReadInt32(controlNode, "BackStyle", ref value))
			{
				if (value == 0)
				{
					BackColor = Color.Transparent;
				}
				else if (AttributeReader.ReadInt32(controlNode, "BackColor", ref value))
				{
					BackColor = ControlAttributeWriter.RGBIntToColor(value);
				}
				else
				{
					BackColor = Color.White;
				}
			}
			else
			{
				BackColor = Color.Transparent;
				if (AttributeReader.ReadInt32(controlNode, "BackColor", ref value))
				{
					BackColor = ControlAttributeWriter.RGBIntToColor(value);
				}
			}
			// Each property is reset to its default before its optional attribute is read, so a
			// missing attribute never leaves a stale value from an earlier read.
			LineColor = Color.Transparent;
			if (AttributeReader.ReadInt32(controlNode, "LineColor", ref value))
			{
				LineColor = ControlAttributeWriter.RGBIntToColor(value);
			}
			LineStyle = LineStyle.Transparent;
			if (AttributeReader.ReadInt32(controlNode, "LineStyle", ref value))
			{
				LineStyle = (LineStyle)value;
			}
			LineWeight = 1f;
			// The attribute readers write straight into the backing fields by ref, after the
			// property has been set to its default.
			AttributeReader.ReadSingle(controlNode, "LineWeight", ref _lineWeight);
			Description = string.Empty;
			AttributeReader.ReadString(controlNode, "Description", ref _description);
			Title = string.Empty;
			AttributeReader.ReadString(controlNode, "Title", ref _title);
			HyperLink = null;
			AttributeReader.ReadString(controlNode, "HyperLink", ref _hyperLink);
			SizeMode = SizeModes.Clip;
			if (AttributeReader.ReadInt32(controlNode, "SizeMode", ref value))
			{
				SizeMode = (SizeModes)value;
			}
			PictureAlignment = PictureAlignment.Center;
			if (AttributeReader.ReadInt32(controlNode, "PictureAlignment", ref value))
			{
				PictureAlignment = (PictureAlignment)value;
			}
			string innerText = controlNode.InnerText;
			Image image = null;
			// The inner text needs at least eight characters; its second character, minus '0',
			// picks the decoding. Text starting "?3" selects case 3.
			if (innerText != null && innerText.Length >= 8)
			{
				Stream stream = ControlAttributeWriter.ck.ConvertToStream(innerText, 8);
				BinaryReader binaryReader = new BinaryReader(stream);
				if (stream.Length > 0)
				{
					int num = innerText[1] - 48;
					switch (num)
					{
					// The remaining bytes are parsed as an OLE picture stream; when parsing yields
					// null, the image stays empty.
					case 1:
					{
						byte[] array2 = binaryReader.ReadBytes((int)(stream.Length - stream.Position));
						array2 = OleImageHelper.TryParseImageFromIPictureStream(array2);
						if (array2 != null)
						{
							image = new Image(new MemoryStream(array2), ImageConverterService);
						}
						break;
					}
					case 2:
					{
						// Skips a four-byte value, then puts a WriteAldusWMFHeader header in front
						// of the rest. The header size comes from the control size multiplied by
						// 1440, so a 2-by-1 control writes 2880 and 1440.
						binaryReader.ReadInt32();
						MemoryStream memoryStream = new MemoryStream();
						int num4 = (int)(stream.Length - stream.Position);
						byte[] array3 = new byte[num4];
						stream.Read(array3, 0, num4);
						WriteAldusWMFHeader(memoryStream, (int)((double)m_size.Width * 1440.0), (int)((double)m_size.Height * 1440.0));
						memoryStream.Write(array3, 0, num4);
						memoryStream.Seek(0L, SeekOrigin.Begin);
						image = new Image(memoryStream, ImageConverterService);
						break;
					}
					case 3:
						image = Controls.Image.FromStream(stream, ImageConverterService);
						break;
					default:
						// Other selectors decode only when the text begins with this fixed prefix;
						// any failure leaves the image empty.
						if (innerText.StartsWith("0D0D0004"))
						{
							try
							{
								image = Controls.Image.LoadFrom(stream, false, ImageConverterService);
							}
							catch
							{
							}
						}
						break;
					}
				}
			}
			// Falls back to an empty wrapper and raises the change notification in every case that
			// reaches here.
			_image = image ?? new Image();
			RaiseOnComponentChanged();
			return true;
		}

		protected override void QuickSave(BinaryWriter binWriter)
		{
			// Layout after the base data: the flag word, then each flagged value in ascending bit
			// order, then the current identity. A non-transparent BackColor with SizeMode Zoom
			// gives flags 0x101, then an ARGB int, then the SizeMode int. Unlike XML, LineWeight
			// is written whenever it is not 0.
			base.QuickSave(binWriter);
			uint num = default(uint);
			if (BackColor != Color.Transparent)
			{
				num |= 1u;
			}
			if (!string.IsNullOrEmpty(_hyperLink))
			{
				num |= 2u;
			}
			if (LineColor != Color.Transparent)
			{
				num |= 0x10u;
			}
			if (LineStyle != 0)
			{
				num |= 0x20u;
			}
			if (LineWeight != 0f)
			{
				num |= 0x40u;
			}
			if (PictureAlignment != PictureAlignment.Center)
			{
				num |= 0x80u;
			}
			if (SizeMode != 0)
			{
				num |= 0x100u;
			}
			binWriter.Write(num);
			if ((num & 1) != 0)
			{
				binWriter.Write(BackColor.ToArgb());
			}
			if ((num & 2) != 0)
			{
				binWriter.Write(HyperLink);
			}
			if ((num & 0x10) != 0)
			{
				binWriter.Write(LineColor.ToArgb());
			}
			if ((num & 0x20) != 0)
			{
				binWriter.Write((int)LineStyle);
			}
			if ((num & 0x40) != 0)
			{
				binWriter.Write(LineWeight);
			}
			if ((num & 0x80) != 0)
			{
				binWriter.Write((int)PictureAlignment);
			}
			if ((num & 0x100) != 0)
			{
				binWriter.Write((int)SizeMode);
			}
			binWriter.Write(_currentIdentity);
			// The cache entry is written when the identity is new or has changed since the last
			// load; otherwise the existing entry is kept.
			if (!_imagesMap.ContainsKey(_currentIdentity) || _currentIdentity != _previousIdentity)
			{
				_imagesMap[_currentIdentity] = _image;
			}
		}

		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			// Must read in exactly the order QuickSave writes. Each property is reset to its
			// default and replaced only when its bit is set.
			uint num = binReader.ReadUInt32();
			BackColor = Color.Transparent;
			if ((num & 1) != 0)
			{
				BackColor = ReadColor(binReader);
			}
			HyperLink = string.Empty;
			if ((num & 2) != 0)
			{
				HyperLink = binReader.ReadString();
			}
			LineColor = Color.Transparent;
			if ((num & 0x10) != 0)
			{
				_lineColor = ReadColor(binReader);
			}
			LineStyle = LineStyle.Transparent;
			if ((num & 0x20) != 0)
			{
				LineStyle = (LineStyle)binReader.ReadInt32();
			}
			LineWeight = 0f;
			if ((num & 0x40) != 0)
			{
				LineWeight = binReader.ReadSingle();
			}
			PictureAlignment = PictureAlignment.Center;
			if ((num & 0x80) != 0)
			{
				PictureAlignment = (PictureAlignment)binReader.ReadInt32();
			}
			SizeMode = SizeModes.Clip;
			if ((num & 0x100) != 0)
			{
				SizeMode = (SizeModes)binReader.ReadInt32();
			}
			// Swaps in the image cached for the identity just read; with no cache entry, the
			// current image stays.
			_previousIdentity = _currentIdentity;
			_currentIdentity = binReader.ReadInt32();
			if (_imagesMap.TryGetValue(_currentIdentity, out var value))
			{
				_image = value;
			}
		}

		internal void SaveWithMagic(Stream memStream)
		{
			// Thin pass-throughs to the wrapper; LoadWithMagic passes true where ReadXml's
			// fallback path passes false.
			_image.Save(memStream);
		}

		internal void LoadWithMagic(Stream memStream)
		{
			_image = Controls.Image.LoadFrom(memStream, true, ImageConverterService);
		}

		/// <summary>
		/// Loads an image from the specified path.
		/// </summary>
		/// <param name="path">The specified path and the file that contains the image.</param>
		/// <returns>
		///   <see cref="T:System.IO.Stream" /> containing the image.
		/// </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Can be dropped in future versions.")]
		public static Stream LoadFrom(string path)
		{
			// On Windows, a GDI converter is tried and any exception from creating it is ignored;
			// otherwise the converter built on the global fonts is used.
			IImageConverterService imageConverterService = null;
			if (ControlAttributeWriter.IsWindows)
			{
				try
				{
					imageConverterService = WinCoreTools.GetGdiImageConvertServiceFactory()?.Create();
				}
				catch
				{
				}
			}
			if (imageConverterService == null)
			{
				imageConverterService = new GcImageConverterService(new CustomDocumentFontsFactory(GlobalFonts.Fonts));
			}
			Image image;
			using (FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// A known extension reads the whole file into a buffer and builds the image with
				// that format; an unknown one lets FromStream detect the format.
				Image.SupportedImageFormat imageFormat = GetImageFormat(path);
				if (imageFormat == Controls.Image.SupportedImageFormat.NotSet)
				{
					image = Controls.Image.FromStream(input, imageConverterService);
				}
				else
				{
					byte[] array = new byte[input.Length];
					new BinaryReader(input).Read(array, 0, array.Length);
					image = new Image(new MemoryStream(array), imageFormat, imageConverterService);
				}
			}
			// Returns a rewound stream in the same Save(..., false) layout that ImageData returns
			// when there is no raw stream. The caller owns it.
			MemoryStream memoryStream = new MemoryStream();
			image.Save(new BinaryWriter(memoryStream), false);
			memoryStream.Position = 0L;
			return memoryStream;
		}

		private static Image.SupportedImageFormat GetImageFormat(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return Controls.Image.SupportedImageFormat.NotSet;
			}
			// The comparison ignores case, so "LOGO.JPEG" gives Jpg. An empty path, a missing
			// extension or any unlisted extension gives NotSet.
			string extension = Path.GetExtension(path);
			if (string.IsNullOrEmpty(extension))
			{
				return Controls.Image.SupportedImageFormat.NotSet;
			}
			switch (extension.ToLowerInvariant())
			{
			case ".jpg":
			case ".jpeg":
				return Controls.Image.SupportedImageFormat.Jpg;
			case ".png":
				return Controls.Image.SupportedImageFormat.Png;
			case ".wmf":
				return Controls.Image.SupportedImageFormat.Wmf;
			case ".emf":
				return Controls.Image.SupportedImageFormat.Emf;
			case ".svg":
				return Controls.Image.SupportedImageFormat.Svg;
			default:
				return Controls.Image.SupportedImageFormat.NotSet;
			}
		}

		internal bool ImageEquals(Image image1, Image image2)
		{
			// Two nulls are equal and one null is not. The same reference is equal without
			// hashing; otherwise the ImageHash arrays must match in length and byte by byte.
			if (image1 == null)
			{
				return image2 == null;
			}
			if (image2 == null)
			{
				return false;
			}
			if (image1 == image2)
			{
				return true;
			}
			if (image1.ImageHash.Length != image2.ImageHash.Length)
			{
				return false;
			}
			for (int i = 0; i < image1.ImageHash.Length; i++)
			{
				if (image1.ImageHash[i] != image2.ImageHash[i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
