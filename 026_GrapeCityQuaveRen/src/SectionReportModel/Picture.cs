/*
 * Holds an image for a section report control, draws it with an optional background and border,
 * and keeps it across XML files, binary snapshots and data binding. Draw paints in device pixels
 * for the designer surface, and Render emits the same layout to a Page in report units for one
 * vertical slice of the control. The image lives in a wrapper that may hold the raw encoded
 * stream, the decoded image, or both; the property setters, ResetImage and the loaders all replace
 * that wrapper. During report processing, NewIdentity, QuickSave and QuickLoad share _imagesMap,
 * so each identity that was saved gets its own image back when its snapshot is reloaded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Gdi;
using System.ServiceModel.Channels;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GAC = GrapeCity.QuaveRen.Controls;
using GACDesign = GrapeCity.QuaveRen.Controls.Design;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents an embedded image in the section report.
	/// </summary>
	[ToolboxItem(false)]
	[DefaultSize(1, 1)]
	[ToolboxBitmap(typeof(Resources), "Resources.Picture.bmp")]
	[DefaultProperty("ImageData")]
	[DescriptionRes("Desc_Picture"), DisplayNameFromResource("PictureDisplayName")]
    public sealed class Picture : ARControl, IControlInternal, ISupportInitialize
	{
		/// <summary>
		/// Wrapper for the image now shown; it is replaced, not mutated, whenever a new image
		/// arrives, and may also be kept in _imagesMap under an identity.
		/// </summary>
		private GAC.Image _image;
		/// <summary>
		/// Identity of picture control.
		/// Every picture control has unique identity.
		/// </summary>
		private int _currentIdentity = 0;
		/// <summary>
		/// Identity in effect before the latest QuickLoad; QuickSave compares it with
		/// _currentIdentity to decide whether to store the current image again.
		/// </summary>
		private int _previousIdentity = 0;
		/// <summary>
		/// Per-instance counter that NewIdentity bumps to hand out 1, 2, 3 and so on; identity 0
		/// belongs to the image created by the constructor.
		/// </summary>
		private int _identityCounter = 0;
		/// <summary>
		/// Set by BeginInit and cleared by EndInit, marking that a batch of property setup is under
		/// way.
		/// </summary>
		private bool _initialized;
		/// <summary>
		/// Maps each identity to the image wrapper it had when QuickSave ran, letting QuickLoad
		/// bring back the matching picture for a snapshot.
		/// </summary>
		private readonly IDictionary<int, GAC.Image> _imagesMap = new Dictionary<int, GAC.Image>();
		private bool _isdisposed;
		
		/// <summary>
		/// Bit flags in the QuickSave header; each set bit means its value follows in the stream,
		/// in this declared order, and QuickLoad must read them in the same order.
		/// </summary>
		private enum QuickSaveFlags : uint
		{
			BackColor = 0x0001,
			Hyperlink = 0x0002,
			LineColor = 0x0010,
			LineStyle = 0x0020,
			LineWeight = 0x0040,
			PictAlign = 0x0080,
			SizeMode = 0x0100,
		}

		/// <summary>
		/// Creates a new instance of the Picture class.
		/// </summary>
		public Picture()
		{
			// Defaults to a 1 by 1 size, so a new control is visible before it is resized.
			m_size = new SizeF(1, 1);
			// Registers the initial empty image under identity 0, so a snapshot saved before any
			// NewIdentity call still finds an image on load.
			_imagesMap[_currentIdentity] = _image = new GAC.Image();
		}

		#region Properties

		private Color _backColor = Color.Transparent;
		/// <summary>
		/// Gets or sets the background color of the section report.
		/// </summary>
		[Category("Appearance")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DescriptionRes("Desc_Picture_BackColor")]
		[DefaultValue(typeof(Color), "Transparent")]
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

		private LineStyle _lineStyle;
		/// <summary>
		/// Gets or sets the line style of the section report control.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(GrapeCity.QuaveRen.SectionReportModel.LineStyle), "Transparent")]
		[DescriptionRes("Desc_Picture_LineStyle")]
		public LineStyle LineStyle
		{
			get { return _lineStyle; }
			set { _lineStyle = value; }
		}

		private Color _lineColor = Color.Transparent;
		/// <summary>
		/// Gets or sets the line color of the report control.
		/// </summary>
		[Category("Appearance")]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
		[Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
		[DefaultValue(typeof(Color), "Transparent")]
		[DescriptionRes("Desc_Picture_LineColor")]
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
		/// Draw converts this to pixels as LineWeight / 144 * DpiY, so a weight of 3 on a 96 dpi
		/// surface gives a 2 pixel pen.
		/// </summary>
		private float _lineWeight;
		/// <summary>
		/// Gets or sets the line weight of a report control.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(0f)]
		[DescriptionRes("Desc_Picture_LineWeight")]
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

		private string _title = string.Empty;
		/// <summary>
		/// Gets or sets the file title/name
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		[DescriptionRes("Desc_Picture_Title")]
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

		private string _description = string.Empty;
		/// <summary>
		/// An optional descriptor or extended name for the specified picture file.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		[DescriptionRes("Desc_Picture_Description")]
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

		private string _hyperLink = string.Empty;
		/// <summary>
		/// Gets or sets the hyperlink URI.
		/// </summary>
		[Category("Data")]
		[DefaultValue("")]
		[DescriptionRes("Desc_Picture_HyperLink")]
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
		/// Clip draws at natural size, Zoom scales while keeping the aspect ratio, and any other
		/// value stretches the image to fill the bounds.
		/// </summary>
		private SizeModes _sizeMode;
		/// <summary>
		/// Gets or sets a value that specifies how an image is drawn in report.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(typeof(SizeModes), "Clip")]
		[DescriptionRes("Desc_Picture_SizeMode")]
		public SizeModes SizeMode
		{
			get { return _sizeMode; }
			set { _sizeMode = value; }
		}

		private PictureAlignment _pictureAlignment = PictureAlignment.Center;
		/// <summary>
		///  Gets or sets the position of the image within a report.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(PictureAlignment), "Center")]
		[DescriptionRes("Desc_Picture_PictureAlignment")]
		public PictureAlignment PictureAlignment
		{
			get { return _pictureAlignment; }
			set { _pictureAlignment = value; }
		}

		/// <summary>
		/// Gets or sets an image to be displayed in the specified report.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Image
		{
			get
			{
				// Reload lets the wrapper produce Value from its stored stream before the image is
				// handed out.
				_image.Reload();
				return _image.Value;
			}
			set
			{
				// Setting the same non-null image again, by reference or by equal pixels, keeps
				// the current wrapper and its stored stream.
				if (ImageEquals(_image.Value, value) && value != null)
				{
					return;
				}
				// The wrapper is always replaced before the new value is used, so assigning null
				// leaves an empty image.
				ResetImage();
				if (value == null)
				{
					return;
				}
				_image = new GAC.Image(value);
			}
		}

		/// <summary>
		/// Gets or sets an image to be displayed in the specified report. 
        /// This property is only targeted to provide backward compatibility with QuaveRen .NET 1.0 report formats. 
        /// To work with images, use the Image property 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete("Use ImageBytes instead")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Stream ImageData
		{
			get
			{
				// With a raw stream, the result is one format byte, then four length bytes, then
				// the raw data; for a 1000 byte stream on a little-endian host bytes 1 to 4 are E8
				// 03 00 00 and the total is 1005 bytes.
				if (_image.Stream != null)
				{
					var bytes = new byte[_image.Stream.Length + 5];
					bytes[0] = (byte)_image.SupportedImageType;
					Array.Copy(BitConverter.GetBytes(_image.Stream.Length), 0, bytes, 1, 4);
					Array.Copy(_image.Stream.ToArray(), 0, bytes, 5, _image.Stream.Length);
					return new MemoryStream(bytes);
				}
				// With only a decoded image, the wrapper writes its own binary form instead of the
				// raw layout above.
				if (_image.Value != null)
				{
					var imageData = new MemoryStream();
					_image.Save(new BinaryWriter(imageData), false);
					imageData.Position = 0;
					return imageData;
				}
				return null;
			}
			set
			{
				// The old image is dropped even when the stream is null or unreadable, leaving an
				// empty image.
				ResetImage();
				if (value != null && value.CanRead)
				{
					// Disposing the BinaryReader also closes the stream passed in, so callers
					// cannot reuse it after assigning.
					using (var reader = new BinaryReader(value))
					{
						_image = GAC.Image.LoadFrom(reader);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets image to be displayed in the specified report.
		/// </summary>
		[Category("Data")]
		[DescriptionRes("Desc_Picture_Image")]
		[DisplayName("Image")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Editor("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.PictureUIEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor)),]
		public byte[] ImageBytes
		{
			get
			{
				// The stored encoded bytes are returned unchanged when present, which keeps the
				// original file format.
				if (_image.Stream != null)
				{
					return _image.Stream.ToArray();
				}
				if (_image.Value == null)
				{
					return null;
				}
				// Without stored bytes, the decoded image is encoded again in its RawFormat.
				var ms = new MemoryStream();
				_image.Value.Save(ms, _image.Value.RawFormat);
				return ms.ToArray();
			}
			set
			{
				ResetImage();
				// A null or zero-length array leaves the empty image created by ResetImage.
				if (value != null && value.Length != 0)
				{
					_image = new GAC.Image(new MemoryStream(value));
				}
			}
		}

		#endregion properties

		#region IControlInternal
        /// <summary>
        /// Starts a new identity for the next image, so a later QuickSave stores that image under a
        /// key of its own rather than overwriting an earlier snapshot's image.
        /// </summary>
        void IControlInternal.NewIdentity(int cookie)
        {
            _identityCounter++;
            _currentIdentity = _identityCounter;
        }

        /// <summary>
        /// Paints the control on a design surface: the bounds are moved by offset and converted to
        /// device pixels, then background, border and image are painted in that order, each border
        /// step shrinking deviceBounds so the image sits inside the lines.
        /// </summary>
        void IControlInternal.Draw(GACDesign.IARControlSite controlSite, GraphicsCache cache, PointF offset)
        {
	        var graphics = cache.Graphics;
	        var bounds = new RectangleF(m_location, m_size);
	        bounds.Offset(offset);
	        var deviceBounds = controlSite.ToDeviceF(bounds);

			// Transparent and Empty both mean no background fill.
			if (BackColor != Color.Empty && BackColor != Color.Transparent)
			{
				using (var brush = new SolidBrush(BackColor))
				{
					graphics.FillRectangle(brush, deviceBounds);
				}
			}

			// A border is drawn only when style, color and a positive weight all call for one.
			if (LineStyle != LineStyle.Transparent && LineColor != Color.Transparent && LineColor != Color.Empty && LineWeight > 0)
			{
				var penWidth = LineWeight / 144f * graphics.DpiY;
				// A nonzero weight that would round to a hairline is raised to 1 pixel so the
				// border stays visible.
				if (penWidth < 1.0F && _lineWeight != 0.0F)
				{
					penWidth = 1.0F;
				}
				using (var pen = new Pen(LineColor, penWidth))
				{
					// Double uses two lines a third of the width each. For a 3 pixel width: the
					// pen is 1, inset 0.5 to draw the outer line, inset 2 more to draw the inner
					// line, then 0.5 more, giving a total inset of 3 that clears both lines.
					if (_lineStyle == LineStyle.Double)
					{
						pen.DashStyle = DashStyle.Solid;
						pen.Width = penWidth / 3;
						deviceBounds.Inflate(-pen.Width / 2, -pen.Width / 2);
						graphics.DrawRectangle(pen, deviceBounds.X, deviceBounds.Y, deviceBounds.Width, deviceBounds.Height);
						deviceBounds.Inflate(-pen.Width * 2, -pen.Width * 2);
						graphics.DrawRectangle(pen, deviceBounds.X, deviceBounds.Y, deviceBounds.Width, deviceBounds.Height);
						deviceBounds.Inflate(-pen.Width / 2, -pen.Width / 2);
					}
					else
					{
						// Insetting by half the pen width keeps the stroke inside the bounds, and
						// the second half-inset moves the image area clear of the line.
						deviceBounds.Inflate(-pen.Width / 2, -pen.Width / 2);
						// Maps LineStyle value n to DashStyle n - 1.
						pen.DashStyle = (DashStyle)((int)_lineStyle - 1);
						graphics.DrawRectangle(pen, deviceBounds.X, deviceBounds.Y, deviceBounds.Width, deviceBounds.Height);
						deviceBounds.Inflate(-pen.Width / 2, -pen.Width / 2);
					}
				}
			}

			_image.Reload();
			// An empty image or bounds shrunk to nothing by a thick border skip image drawing.
			if (_image.Value != null && deviceBounds.Width > 0 && deviceBounds.Height > 0)
			{
				// The clip is saved and later restored so that limiting the image to the control
				// does not affect drawing that comes after it.
				var oldClip = graphics.Clip.Clone();
				graphics.IntersectClip(deviceBounds);
				switch (SizeMode)
				{
					case SizeModes.Clip:
						{
							// Natural size in device pixels: pixels divided by image dpi times
							// surface dpi, so 200 px at 72 dpi on a 96 dpi surface is about 267
							// px.
							float imageWidth = _image.Width / _image.HorizontalResolution * graphics.DpiX;
							float imageHeight = _image.Height / _image.VerticalResolution * graphics.DpiY;
							// For WMF the wrapper's Width and Height are used directly as pixels.
							if (_image.SupportedImageType == Controls.Image.SupportedImageFormat.Wmf)
							{
								imageWidth = _image.Width;
								imageHeight = _image.Height;
							}
							float x, y;
							switch (PictureAlignment)
							{
								case PictureAlignment.TopRight:
									y = deviceBounds.Top;
									x = deviceBounds.Right - imageWidth;
									break;
								// Centering splits the spare room equally, so a 100 px image in
								// 300 px bounds starts 100 px in; a larger image gets a negative
								// margin and is trimmed by the clip.
								case PictureAlignment.Center:
									x = deviceBounds.Left + (deviceBounds.Width - imageWidth) / 2;
									y = deviceBounds.Top + (deviceBounds.Height - imageHeight) / 2;
									break;
								case PictureAlignment.BottomLeft:
									x = deviceBounds.Left;
									y = deviceBounds.Bottom - imageHeight;
									break;
								case PictureAlignment.BottomRight:
									x = deviceBounds.Right - imageWidth;
									y = deviceBounds.Bottom - imageHeight;
									break;
								// TopLeft and any other alignment anchor the image at the top-left
								// corner.
								default:
									x = deviceBounds.Left;
									y = deviceBounds.Top;
									break;
							}
							if (Image != null)
							{
								graphics.DrawImage(Image, (int)x, (int)y, imageWidth, imageHeight);
							}
						}
						break;
					case SizeModes.Zoom:
						{
							RectangleF imgBound;
							// Compares the scale factors for width and height; the smaller one
							// wins. With 200x100 bounds and a 100x100 image, 2 > 1, so the height
							// sets the scale, workingWidth becomes 100, and Center moves X right
							// by 50.
							if (deviceBounds.Width / _image.Width > deviceBounds.Height / _image.Height)
							{
								// Width is the constraint
								float workingWidth = deviceBounds.Height / (_image.Height) * (_image.Width);
								imgBound = deviceBounds;
								// Only horizontal alignment matters here, because the image fills
								// the full height.
								switch (PictureAlignment)
								{
									case PictureAlignment.Center:
										imgBound.X = imgBound.X + (imgBound.Width - workingWidth) / 2;
										break;
									case PictureAlignment.TopRight:
									case PictureAlignment.BottomRight:
										imgBound.X = imgBound.X + imgBound.Width - workingWidth;
										break;
								}
								imgBound.Width = workingWidth;
							}
							else
							{
								// Height is the constraint
								float workingHeight = deviceBounds.Width / (_image.Width) * (_image.Height);
								imgBound = deviceBounds;
								// Only vertical alignment matters here, because the image fills
								// the full width.
								switch (PictureAlignment)
								{
									case PictureAlignment.Center:
										imgBound.Y = imgBound.Y + (imgBound.Height - workingHeight) / 2;
										break;
									case PictureAlignment.BottomLeft:
									case PictureAlignment.BottomRight:
										imgBound.Y = imgBound.Y + imgBound.Height - workingHeight;
										break;
								}
								imgBound.Height = workingHeight;
							}
							if (Image != null)
							{
								graphics.DrawImage(Image, imgBound);
							}
						}
						break;
					// Any other size mode stretches the image over the whole area inside the
					// border.
					default:
						if (Image != null)
						{
							graphics.DrawImage(Image, deviceBounds);
						}
						break;
				}
				graphics.Clip = oldClip;
				oldClip.Dispose();
			}
        }

        /// <summary>
        /// Emits the control to the output page in report units for the part between startPos and
        /// endPos, which can be less than its full height when the control spans pages. Background
        /// and border use the full bounds; the image uses bounds inset by the full border width.
        /// </summary>
        void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
        {
            var	bounds = new RectangleF(m_location, m_size);
            bounds.Offset(pageOffset);
            // Opens the control's entry on the page with its name and bounds before any drawing
            // output is written.
            page.ControlInfoBegin(ControlType.Picture, Name, bounds);
	        if (BackColor != Color.Transparent && BackColor != Color.Empty)
	        {
				page.BackColor = BackColor;
				page.FillRect(bounds);
	        }
			if (LineStyle != LineStyle.Transparent && LineColor != Color.Transparent && LineColor != Color.Empty && LineWeight > 0)
			{
				// Half of LineWeight / 144, used to inset the border so the stroke falls inside
				// the bounds.
				var penWidth = LineWeight / 144f / 2;
				page.ForeColor = _lineColor;
				page.BackColor = Color.Transparent;
				if (_lineStyle == LineStyle.Double)
				{
					// Double lines use a third of the weight each; the two rectangles are inset by
					// a third and then by four thirds of the half width.
					page.PenWidth = (short)(_lineWeight / 3);
					page.PenStyle = PenStyles.Solid;
					bounds.Inflate(-penWidth / 3, -penWidth / 3);
					page.DrawRect(bounds);
					bounds.Inflate(-penWidth / 3 * 4, -penWidth / 3 * 4);
					page.DrawRect(bounds);
				}
				else
				{
					page.PenWidth = (short)_lineWeight;
					bounds.Inflate(-penWidth, -penWidth);
					// Casts the line style value directly to the page pen style.
					page.PenStyle = (PenStyles)(byte)_lineStyle;
					page.DrawRect(bounds);
				}
			}

            // Bounds are rebuilt from location and size because the border code above has already
            // shrunk them.
            bounds = new RectangleF(m_location, m_size);
            bounds.Offset(pageOffset);
			
            _image.Reload();
            if (_image.Value != null && bounds.Height > 0 && bounds.Width > 0)
			{
				// SyncImage and the lock on the image keep concurrent renders from using the same
				// image object at the same time.
				using (new SyncImage(_image.Value))
				{
					var penWidth = 0.0f;
					if (LineStyle != LineStyle.Transparent && LineColor != Color.Transparent && LineColor != Color.Empty && LineWeight > 0)
					{
						// The image area is inset by the full border width so the picture does not
						// cover the lines.
						penWidth = _lineWeight / 144f;
						bounds.Inflate(-penWidth, -penWidth);
					}
					lock (_image.Value)
					{
						var rect = bounds;
						rect.Offset(0, startPos);
						// The slice for this page starts at startPos and ends at endPos, less the
						// border width at each end; e.g. startPos 0, endPos 2 and a border of 0.02
						// give a height of 1.96.
						rect.Height = endPos - penWidth - (startPos + penWidth);
						bool testClip = false;
						// Clipping to the slice is needed only when part of the control falls
						// outside this call's range.
						if (startPos > 0 || endPos < Size.Height)
						{
							page.SaveClip();
							page.IntersectClip(rect);
							testClip = true;
						}
						switch (SizeMode)
						{
							case SizeModes.Clip:
								{
									float x;
									float y;
									// Natural size in report units is pixels divided by dpi, so
									// 300 px at 150 dpi gives 2.
									float imageWidth = _image.Width / _image.HorizontalResolution;
									float imageHeight = _image.Height / _image.VerticalResolution;
									if (_image.SupportedImageType == Controls.Image.SupportedImageFormat.Wmf)
									{
										// WMF size uses the screen dpi of the cache's Graphics
										// instead of the image's own resolution.
										imageWidth = _image.Width / cache.Graphics.DpiX;
										imageHeight = _image.Height / cache.Graphics.DpiY;
									}
									switch (PictureAlignment)
									{
										case PictureAlignment.TopRight:
											y = bounds.Top;
											x = bounds.Right - imageWidth;
											break;
										case PictureAlignment.Center:
											// Same as top plus half of the spare height, written
											// as the average of the two edges minus half the
											// image.
											y = (bounds.Top + bounds.Bottom - imageHeight) / 2;
											x = (bounds.Left + bounds.Right - imageWidth) / 2;
											break;
										case PictureAlignment.BottomLeft:
											x = bounds.Left;
											y = bounds.Bottom - imageHeight;
											break;
										case PictureAlignment.BottomRight:
											x = bounds.Right - imageWidth;
											y = bounds.Bottom - imageHeight;
											break;
										default:
											x = bounds.Left;
											y = bounds.Top;
											break;
									}
									// Clip mode always clips, since a natural-size image may be
									// larger than the control.
									if (!testClip)
									{
										page.SaveClip();
										page.IntersectClip(rect.X, rect.Y, rect.Width, rect.Height);
										testClip = true;
									}
									// The overload taking a link is used only when a hyperlink is
									// set; both pass title and description along.
									if (!string.IsNullOrEmpty(_hyperLink))
									{
										page.DrawImage(_image.Value, x, y, imageWidth, imageHeight, _hyperLink, _title, _description);
									}
									else
									{
										page.DrawImage(_image.Value, x, y, imageWidth, imageHeight, _title, _description);
									}
								}
								break;
							case SizeModes.Zoom:
								{
									RectangleF imgBound;
									// Same scale choice as in Draw, applied in report units.
									if (bounds.Width / _image.Width > bounds.Height / _image.Height)
									{
										// Width is the constraint
										float workingWidth = bounds.Height / (_image.Height) * (_image.Width);
										imgBound = bounds;
										switch (PictureAlignment)
										{
											case PictureAlignment.Center:
												imgBound.X = imgBound.X + (imgBound.Width - workingWidth) / 2;
												break;
											case PictureAlignment.TopRight:
											case PictureAlignment.BottomRight:
												imgBound.X = imgBound.X + imgBound.Width - workingWidth;
												break;
										}
										imgBound.Width = workingWidth;
									}
									else
									{
										// Height is the constraint
										float workingHeight = bounds.Width / (_image.Width) * (_image.Height);
										imgBound = bounds;
										switch (_pictureAlignment)
										{
											case PictureAlignment.Center:
												imgBound.Y = imgBound.Y + (imgBound.Height - workingHeight) / 2;
												break;
											case PictureAlignment.BottomLeft:
											case PictureAlignment.BottomRight:
												imgBound.Y = imgBound.Y + imgBound.Height - workingHeight;
												break;
										}
										imgBound.Height = workingHeight;
									}
									if (!string.IsNullOrEmpty(_hyperLink))
									{
										page.DrawImage(Image, imgBound.X, imgBound.Y, imgBound.Width, imgBound.Height, _hyperLink, Title, Description);
									}
									else
									{
										page.DrawImage(Image, imgBound.X, imgBound.Y, imgBound.Width, imgBound.Height, Title, Description);
									}
								}
								break;
							default:
								if (!string.IsNullOrEmpty(_hyperLink))
								{
									page.DrawImage(Image, bounds.X, bounds.Y, bounds.Width, bounds.Height, _hyperLink, Title, Description);
								}
								else
								{
									page.DrawImage(Image, bounds.X, bounds.Y, bounds.Width, bounds.Height, Title, Description);
								}
								break;
						}
						// The clip is restored only if this call saved one, keeping SaveClip and
						// RestoreClip paired.
						if (testClip)
						{
							page.RestoreClip();
						}
					}
				}
			}
        }

        /// <summary>
        /// Sets the image from a bound data value: a byte array is read as an image stream, falling
        /// back to OLE picture data, and a System.Drawing image is wrapped directly. Any other
        /// value, or bytes that neither path can read, leaves an empty image.
        /// </summary>
        void IControlInternal.SetDefaultBoundValue(object val)
        {
            ResetImage();
            
            if (val is Array)
            {
                try
                {
                    _image = new GAC.Image(new MemoryStream((byte[]) val));
                    // Reload forces decoding now, so bytes that are not a readable image throw
                    // here and reach the fallback.
                    _image.Reload();
                }
                catch (Exception ex1)
                {
                    // try catch for unknown image streams. Generally, OleDb
                    try
                    {
                        // Failures in the fallback are swallowed, so a bad value never stops
                        // report processing.
                        _image = new GAC.Image(ImageFromIPictureStream((byte[]) val));
                    }
                    catch (Exception ex2)
                    {
                        ex2.ToString(); // to avoid cs warning
                    }
                    if (Image == null)
                    {
                        ex1.ToString(); // to avoid cs warning
                    }
                }
            }
            else if (val is System.Drawing.Image)
            {
                _image = new GAC.Image((System.Drawing.Image)val);
            }
        }

        /// <summary>
        /// BeginInit and EndInit only toggle _initialized; EndInit does nothing if BeginInit was
        /// not called first.
        /// </summary>
        void ISupportInitialize.BeginInit()
	    {
		    _initialized = true;
	    }

		void ISupportInitialize.EndInit()
	    {
		    if (!_initialized) return;

		    _initialized = false;
        }
        #endregion IControlInternal

        /// <summary>
        /// Restores this object to its default state.
        /// </summary>
	    [DescriptionRes("Desc_Picture_ResetImage")]
	    public void ResetImage()
        {
			// The previous wrapper is not disposed here, so copies kept in _imagesMap stay usable.
			_image = new GAC.Image();
        }

        #region Save/Load

        /// <summary>
        /// Writes a 22-byte placeable metafile header at the stream's position: the key, a handle,
        /// a bounding box from (0,0) to the given size, units per inch, a reserved field, and a
        /// checksum that is the XOR of the ten 16-bit words before it.
        /// </summary>
        internal static void WriteAldusWMFHeader(Stream stream, int twipsWidth, int twipsHeight)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			long start = stream.Position;

			byte[] aldusKey = { 0xD7, 0xCD, 0xC6, 0x9A };
			stream.Write(aldusKey, 0, aldusKey.Length);

			writer.Write((short)0); //usHandle
			writer.Write((short)0);
			writer.Write((short)0);

			// Sizes are stored as 16-bit values, so only the low 16 bits of larger twip values are
			// kept.
			writer.Write((ushort)twipsWidth);
			writer.Write((ushort)twipsHeight);

			// 1440 units per inch, matching the twips-based box.
			writer.Write((short)1440);
			writer.Write((short)0); // reserved
			writer.Write((short)0);

			// Rereads the ten words just written to compute the checksum; after the reads the
			// position is at the checksum slot, so the final write lands there.
			stream.Seek(start, SeekOrigin.Begin);
			BinaryReader reader = new BinaryReader(stream);
			short checksum = reader.ReadInt16();
			for (int i = 0; i < 9; i++)
			{
				checksum ^= reader.ReadInt16();
			}
			writer.Write((ushort)checksum);
		}

		internal bool WriteXmlForTests(XmlElement controlNode)
		{
			return WriteXml(controlNode);
		}

        /// <summary>
        /// Writes the characteristic node and its child controls (if any) for a Section object.
        /// </summary>
        /// <param name="controlNode">Section or section band XML node where the details of this object should be written.</param>
        /// <returns></returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// The type attribute is written before the base attributes so the control kind is
			// recorded even if the base write fails.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.Image");
			if (!base.WriteXml(controlNode)) return false;

			// Each attribute is written only when it differs from the value ReadXml assumes when
			// the attribute is missing.
			if (BackColor != Color.Transparent)
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(BackColor));
			// BackStyle 1 goes with any non-transparent BackColor, so ReadXml takes the color
			// instead of treating the background as transparent.
			if (BackColor != Color.Transparent)
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
			if (LineColor != Color.Transparent)
				ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(LineColor));
			if (LineStyle != LineStyle.Transparent)
				ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)LineStyle);
			if (LineWeight != 1.0f)
				ARUtils.WriteSingleAttr(controlNode, "LineWeight", LineWeight);
			if (!string.IsNullOrEmpty(HyperLink))
				ARUtils.WriteStringAttr(controlNode, "HyperLink", HyperLink);
			if (SizeMode != SizeModes.Clip)
				ARUtils.WriteI4Attr(controlNode, "SizeMode", (int)SizeMode);
			if (PictureAlignment != PictureAlignment.Center)
				ARUtils.WriteI4Attr(controlNode, "PictureAlignment", (int)PictureAlignment);
			if (!string.IsNullOrEmpty(Description))
				ARUtils.WriteStringAttr(controlNode, "Description", Description);
			if (!string.IsNullOrEmpty(Title))
				ARUtils.WriteStringAttr(controlNode, "Title", Title);

			// When an image is present it is serialized by the wrapper and stored as hex text in
			// the element body.
			_image.Reload();
			if (_image.Value != null)
			{
				using (var stream = new MemoryStream())
				{
					_image.Save(stream);
					stream.Flush();
					stream.Position = 0;

					controlNode.InnerText = ARUtils.HexReader.Encode(stream, -1L);
				}
            }



			return true;
		}


		internal bool ReadXmlForTests(XmlNode controlNode)
		{
			return ReadXml(controlNode);
		}

		/// <summary>
		/// Reads the characteristic node and its child controls (if any) for a Section object.
		/// </summary>
		/// <param name="controlNode">Section or band XML node where the object details are recorded.</param>
		/// <returns></returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			int i = 0;
			// With BackStyle present, 0 means transparent and any other value uses BackColor, or
			// white when BackColor is missing; without BackStyle the background is transparent
			// unless BackColor is given.
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref i))
			{
				if (i == 0)
					BackColor = Color.Transparent;
				else if (XmlNames.ReadInt32(controlNode, "BackColor", ref i))
					BackColor = ARUtils.RGBIntToColor(i);
				else
					BackColor = Color.White;
			}
			else
			{
				BackColor = Color.Transparent;
				if (XmlNames.ReadInt32(controlNode, "BackColor", ref i))
					BackColor = ARUtils.RGBIntToColor(i);
			}

			LineColor = Color.Transparent;
			if (XmlNames.ReadInt32(controlNode, "LineColor", ref i))
				LineColor = ARUtils.RGBIntToColor(i);

			LineStyle = LineStyle.Transparent;
			if (XmlNames.ReadInt32(controlNode, "LineStyle", ref i))
				LineStyle = (LineStyle)i;

			LineWeight = 1.0f;
			// These readers write the field by reference and leave it as is when the attribute is
			// missing, so the preceding reset acts as the default.
			XmlNames.ReadSingle(controlNode, "LineWeight", ref _lineWeight);

			Description = string.Empty;
			XmlNames.ReadString(controlNode, "Description", ref _description);

			Title = string.Empty;
			XmlNames.ReadString(controlNode, "Title", ref _title);

			HyperLink = null;
			XmlNames.ReadString(controlNode, "HyperLink", ref _hyperLink);

			SizeMode = SizeModes.Clip;
            if (XmlNames.ReadInt32(controlNode, "SizeMode", ref i))
                SizeMode = (SizeModes)i;

			PictureAlignment = PictureAlignment.Center;
			if (XmlNames.ReadInt32(controlNode, "PictureAlignment", ref i))
				PictureAlignment = (PictureAlignment)i;

            ResetImage();
			string content = controlNode.InnerText;

			Controls.Image image = null;
			// Content shorter than eight characters is treated as having no image.
			if (content != null && content.Length >= 8)
			{
				var stream = ARUtils.HexReader.ConvertToStream(content, 8);
				var reader = new BinaryReader(stream);

				if (stream.Length != 0)
				{
					// The second hex character of the content selects how the remaining bytes are
					// decoded.
					var dataType = content[1] - '0';

					if (dataType == 1) // enumPictures.enumIPictureData = 1
					{
						image = new GAC.Image(ImageFromIPictureStream(reader.ReadBytes((int)(stream.Length - stream.Position))));
					}
					else if (dataType == 2) // enumPictures.enumWMFHandle = 2
					{
						// Skips a 32-bit field; the metafile records start after it.
						reader.ReadInt32();
						var metafileStream = new MemoryStream();

						int metafileSize = (int)(stream.Length - stream.Position);
						byte[] metafileBytes = new byte[metafileSize];
						stream.Read(metafileBytes, 0, metafileSize);

						// Adds a header sized from the control, the size times 1440, so a 2 by 1
						// control gives 2880 by 1440, and then the records follow it.
						WriteAldusWMFHeader(metafileStream, (int)(m_size.Width * 1440d), (int)(m_size.Height * 1440d));

						metafileStream.Write(metafileBytes, 0, metafileSize);
						metafileStream.Seek(0, SeekOrigin.Begin);

						image = new GAC.Image(metafileStream);
					}
					else if (dataType == 3) // enumPictures.enumDIBFile = 3
					{
						image = GAC.Image.FromStream(stream);
					}
					else if (dataType != 0 && (content.StartsWith("0D0D0004")))
					{
						try
						{
							image = GAC.Image.LoadFrom(stream, false);
						}
						catch
						{
							// Ok, we don't have to do anything here. It was just a test :)
						}
					}
				}
            }
            _image = image ?? new GAC.Image();
			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Turns OLE picture bytes into an image: first through OleLoadPicture on a COM stream over
		/// the bytes, and if that fails, by locating embedded bitmap data by hand. Returns null
		/// when neither works.
		/// </summary>
		internal static Image ImageFromIPictureStream(byte[] data)
		{
			Stream stream = new MemoryStream(data);
			try
			{
				var oleStream = new UnsafeNativeMethods.ComStreamFromDataStream(stream);

				try
				{
					var iid = typeof(SafeNativeMethods.IPicture).GUID;
					var Pic = UnsafeNativeMethods.OleLoadPicture(oleStream, 0, false, ref iid);
					var picType = Pic.GetPictureType();
					var hPic = Pic.GetHandle();
					switch (picType)
					{
						case 1: // bitmap
						case 3: // icon
                            return Image.FromHbitmap(hPic);
						case 2: // metafile
						case 4: // enhanced metafile
                            return Image.FromHbitmap(hPic);
					}
				}
				catch (Exception ex)
				{
					// Load errors are only written to the console, so the manual search below
					// still runs.
					Console.WriteLine(ex.Message);
				}

				// For data starting with these two bytes, the 16-bit little-endian value at offset
				// 2 plus 12 gives the data start; e.g. bytes 0x20, 0x00 give 44.
				if (data[0] == 0x15 && data[1] == 0x1C)
				{
					int count = (short)(data[2] + data[3] * 256) + 12;
					// After the six-character PBrush marker the code scans forward for the BMP
					// signature.
					if (Encoding.ASCII.GetString(data, count, 6) == "PBrush")
					{
						count += 6;
						for (; count < data.Length - count; count++)
						{
							if (data[count] == 0x42 && data[count+1] == 0x4D) // Valid BMP marker "BM"
								break;
						}
					}
					// The image is built from the bytes from count to the end, only when count is
					// still inside the array.
					if (count < data.Length)
					{
						var size = data.Length - count;
						return Image.FromStream(new MemoryStream(data, count, size));
					}
				}
			}
			finally
			{
				// Closing in finally releases the memory stream on every path, including the early
				// returns.
				stream.Close();
			}
			return null;
		}

		/// <summary>
		/// Writes the data of dynamic properties using the System.Runtime.Serialization.BinaryWriter class.
		/// </summary>
		/// <param name="binWriter">An object BinaryWriter of classes System.Runtime.Serialization</param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			// Writes a flag word marking non-default properties, then only those values, then the
			// current identity. E.g. a red background and Zoom mode give k = 0x0101, followed by
			// the ARGB color and the SizeMode int.
			base.QuickSave(binWriter);

			uint k = 0;
			if (BackColor != Color.Transparent)
				k |= (uint)QuickSaveFlags.BackColor;
			if (!string.IsNullOrEmpty(_hyperLink))
				k |= (uint)QuickSaveFlags.Hyperlink;
			if (LineColor != Color.Transparent)
				k |= (uint)QuickSaveFlags.LineColor;
			if (LineStyle != LineStyle.Transparent)
				k |= (uint)QuickSaveFlags.LineStyle;
			if (LineWeight != 0.0F)
				k |= (uint)QuickSaveFlags.LineWeight;
			if (PictureAlignment != PictureAlignment.Center)
				k |= (uint)QuickSaveFlags.PictAlign;
			if (SizeMode != SizeModes.Clip)
				k |= (uint)QuickSaveFlags.SizeMode;
			binWriter.Write(k);

			if ((k & (uint)QuickSaveFlags.BackColor) != 0)
				binWriter.Write(BackColor.ToArgb());
			if ((k & (uint)QuickSaveFlags.Hyperlink) != 0)
				binWriter.Write(HyperLink);
			if ((k & (uint)QuickSaveFlags.LineColor) != 0)
				binWriter.Write(LineColor.ToArgb());
			if ((k & (uint)QuickSaveFlags.LineStyle) != 0)
				binWriter.Write((int)LineStyle);
			if ((k & (uint)QuickSaveFlags.LineWeight) != 0)
				binWriter.Write(LineWeight);
			if ((k & (uint)QuickSaveFlags.PictAlign) != 0)
				binWriter.Write((int)PictureAlignment);
            if ((k & (uint)QuickSaveFlags.SizeMode) != 0)
                binWriter.Write((int)SizeMode);

			// The identity is always written so QuickLoad can find the matching image in
			// _imagesMap.
			binWriter.Write(_currentIdentity);
			// Stores the image for a new identity, or again when the identity changed since the
			// last load, so a snapshot maps to the image that was current when it was taken.
			if (!_imagesMap.ContainsKey(_currentIdentity) || _currentIdentity != _previousIdentity)
				_imagesMap[_currentIdentity] = _image;
		}

		/// <summary>
		/// Reads the data of dynamic properties using the System.IO.BinaryReader class.
		/// </summary>
		/// <param name="binReader">The object BinaryWriter of classes System.IO</param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			// Mirrors QuickSave: reads the flag word, resets each property to its default, reads
			// only the flagged values in the same order, then restores the image for the saved
			// identity.
			base.QuickLoad(binReader);

			uint k = binReader.ReadUInt32();
			BackColor = Color.Transparent;
			if ((k & (uint)QuickSaveFlags.BackColor) != 0)
				BackColor = ReadColor(binReader);
			HyperLink = string.Empty;
			if ((k & (uint)QuickSaveFlags.Hyperlink) != 0)
				HyperLink = binReader.ReadString();
			LineColor = Color.Transparent;
			if ((k & (uint)QuickSaveFlags.LineColor) != 0)
				_lineColor = ReadColor(binReader);
			LineStyle = LineStyle.Transparent;
			if ((k & (uint)QuickSaveFlags.LineStyle) != 0)
				LineStyle = (LineStyle)binReader.ReadInt32();
			LineWeight = 0;
			if ((k & (uint)QuickSaveFlags.LineWeight) != 0)
				LineWeight = binReader.ReadSingle();
			PictureAlignment = PictureAlignment.Center;
			if ((k & (uint)QuickSaveFlags.PictAlign) != 0)
				PictureAlignment = (PictureAlignment)binReader.ReadInt32();
			SizeMode = SizeModes.Clip;
			if ((k & (uint)QuickSaveFlags.SizeMode) != 0)
				SizeMode = (SizeModes)binReader.ReadInt32();

			// Keeps the old identity so the next QuickSave can tell whether the identity changed.
			_previousIdentity = _currentIdentity;
			_currentIdentity = binReader.ReadInt32();
			GAC.Image buffImage;
			// With no stored image for this identity, the current image is kept.
			if (_imagesMap.TryGetValue(_currentIdentity, out buffImage))
			{
				_image = buffImage;
			}
		}

		/// <summary>
		/// Saves the image to given stream.
		/// </summary>
		/// <param name="memStream">the target stream</param>
		internal void SaveWithMagic(Stream memStream)
		{
			// Saves the current image through the wrapper's own format after a Reload.
			_image.Reload();
			_image.Save(memStream);
		}

		/// <summary>
		/// Loads image from given stream saving its format
		/// </summary>
		/// <param name="memStream">the source stream</param>
		internal void LoadWithMagic(Stream memStream)
		{
			ResetImage();
			// Replaces the image with one read from the stream in the wrapper's format.
			_image = GAC.Image.LoadFrom(memStream, true);
		}

		/// <summary>
		/// Loads and saves images from the specified location.
        /// This metod could be useful if you don't want to rely on the report loading the file from the local disk during the report execution.
		/// </summary>
		/// <param name="path">the location</param>
		/// <returns>the stream</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Can be dropped in future versions.")]
		public static Stream LoadFrom(string path)
		{
			GAC.Image img;
			// Opens the file read-only with shared reading; the returned stream is separate from
			// the file, which is closed before returning.
			using (var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				var fileFormat = GetImageFormat(path);
				// Files with a known extension keep their bytes as they are with that format;
				// others are decoded by the wrapper.
				if (fileFormat == GAC.Image.SupportedImageFormat.NotSet)
				{
					img = GAC.Image.FromStream(file);
					img.Reload();
				}
				else
				{
					var data = new byte[file.Length];
					new BinaryReader(file).Read(data, 0, data.Length);
					img = new GAC.Image(new MemoryStream(data), fileFormat);
				}
			}
			var sourceStream = new MemoryStream();
			// The wrapper is serialized into a new memory stream and then disposed; the stream is
			// rewound, and the caller owns it.
			img.Save(new BinaryWriter(sourceStream), false);
			img.Dispose();
			sourceStream.Position = 0;
			return sourceStream;
		}

		/// <summary>
		/// Chooses a format from the extension, ignoring case: "logo.PNG" gives Png, ".jpeg" and
		/// ".jpg" both give Jpg, and a missing or unknown extension gives NotSet.
		/// </summary>
		private static GAC.Image.SupportedImageFormat GetImageFormat(string path)
		{
			if (string.IsNullOrEmpty(path))
				return GAC.Image.SupportedImageFormat.NotSet;

			var extension = System.IO.Path.GetExtension(path);

			if (string.IsNullOrEmpty(extension))
				return GAC.Image.SupportedImageFormat.NotSet;

			switch (extension.ToLowerInvariant())
			{
				case ".png":
					return GAC.Image.SupportedImageFormat.Png;
				case ".jpeg":
				case ".jpg":
					return GAC.Image.SupportedImageFormat.Jpg;
				case ".wmf":
					return GAC.Image.SupportedImageFormat.Wmf;
				case ".emf":
					return GAC.Image.SupportedImageFormat.Emf;
				default:
					return GAC.Image.SupportedImageFormat.NotSet;
			}
		}

		/// <summary>
		/// Shared pool of byte buffers for pixel comparison; all callers use it under a lock on the
		/// pool.
		/// </summary>
		private static readonly BufferManager _buffers = BufferManager.CreateBufferManager(Int32.MaxValue / 2, Int32.MaxValue / 4);

		/// <summary>
		/// Tests whether two images match: nulls and the same reference are handled first, then
		/// only bitmaps with equal format, size and resolution get a byte-by-byte pixel comparison.
		/// </summary>
		private bool ImageEquals(Image image1, Image image2)
		{
			if (image1 == null)
				return image2 == null;
			if (image2 == null)
				return false;

			if (ReferenceEquals(image1, image2))
				return true;
			if (!(image1 is Bitmap) || !(image2 is Bitmap))
				return false;
			if (image1.RawFormat.Guid != image2.RawFormat.Guid || image1.Width != image2.Width ||
				image1.Height != image2.Height || image1.VerticalResolution != image2.VerticalResolution ||
				image1.HorizontalResolution != image2.HorizontalResolution)
				return false;

			var bm1 = (Bitmap)image1;
			var bm2 = (Bitmap)image2;
			// Locking both in the same 32-bit pixel format gives equal strides, so one byte count
			// covers both buffers.
			var bmData1 = bm1.LockBits(new Rectangle(Point.Empty, bm1.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
			var bmData2 = bm2.LockBits(new Rectangle(Point.Empty, bm2.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
			try
			{
				// Byte count is stride times height; e.g. a 10 px wide bitmap at 4 bytes per pixel
				// has stride 40, so 20 rows compare 800 bytes.
				var byteCount = Math.Abs(bmData1.Stride) * bm1.Height;
				lock (_buffers)
				{
					var data1 = _buffers.TakeBuffer(byteCount);
					var data2 = _buffers.TakeBuffer(byteCount);
					Marshal.Copy(bmData1.Scan0, data1, 0, byteCount);
					Marshal.Copy(bmData2.Scan0, data2, 0, byteCount);
					for (var i = 0; i < byteCount; i++)
					{
						if (data1[i] != data2[i])
							return false;
					}
					_buffers.ReturnBuffer(data1);
					_buffers.ReturnBuffer(data2);
				}
			}
			finally
			{
				// Unlocking in finally frees both bitmaps, even when a mismatch returns early.
				bm1.UnlockBits(bmData1);
				bm2.UnlockBits(bmData2);
			}

			return true;
		}

		/// <summary>
		/// Treats wrapped images as equal when their ImageHash arrays have the same length and the
		/// same bytes; null matches only null.
		/// </summary>
		internal bool ImageEquals(GAC.Image image1, GAC.Image image2)
		{
			if (image1 == null)
				return image2 == null;
			if (image2 == null)
				return false;

			if (ReferenceEquals(image1, image2))
				return true;

			if (image1.ImageHash.Length != image2.ImageHash.Length)
				return false;

			for (var i = 0; i < image1.ImageHash.Length; i++)
				if (image1.ImageHash[i] != image2.ImageHash[i])
					return false;

			return true;
		}
		#endregion Save/Load

		/// <summary>
		/// Clears the shared buffer pool and the identity map; base disposal runs only on the first
		/// call, and _isdisposed records that it has happened.
		/// </summary>
		protected override void Dispose(bool bdisposing)
		{
			lock (_buffers)
			{
				_buffers.Clear();
			}
			_imagesMap.Clear();
			if (!_isdisposed)
				base.Dispose(bdisposing);

			_isdisposed = true;
		}
	}
}
