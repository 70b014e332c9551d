/*
 * Holds a single picture for a report section and paints it with an optional background fill and
 * border, either onto a GDI+ Graphics in device pixels (DrawContent) or onto a DrawCanvas page in
 * control units (Render). All image state sits in one wrapper held in _image; the Image, ImageData
 * and ImageBytes setters, bound values, and the XML, quick and magic loaders each call ResetImage
 * and then install a fresh wrapper. Both draw paths use the same order: fill, then stroke the
 * border and shrink the rectangle inside it, then place the image by SizeMode and PictureAlignment
 * under a clip. QuickSave and QuickLoad write flag-gated property values followed by an identity
 * number that keys a cache of wrappers, and that cache is what restores the image on load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Image = GrapeCity.QuaveRen.Controls.Image;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <export />
    [DefaultSize(1, 1)]
    [DefaultProperty("ImageData")]
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(Resources), "Resources.Picture.bmp")]
    [DescriptionRes("Desc_Picture")]
    [DisplayNameFromResource("PictureDisplayName")]
    public sealed class Picture : ARControl, IControlInternal, ISupportInitialize
    {
        /// <summary>
        /// Bit flags that QuickSave writes as one uint; each set bit means the matching value
        /// follows in the stream, in the order the flags are tested, and QuickLoad must read them
        /// in that same order. No flags are defined for the values 4 or 8.
        /// </summary>
        private enum QuickSaveFlags : uint
        {
            /// <summary>
            /// Indicates BackColor presence in serialized data.
            /// </summary>
            BackColor = 1u,
            /// <summary>
            /// Indicates Hyperlink presence in serialized data.
            /// </summary>
            Hyperlink = 2u,
            /// <summary>
            /// Indicates LineColor presence in serialized data.
            /// </summary>
            LineColor = 16u,
            /// <summary>
            /// Indicates LineStyle presence in serialized data.
            /// </summary>
            LineStyle = 32u,
            /// <summary>
            /// Indicates LineWeight presence in serialized data.
            /// </summary>
            LineWeight = 64u,
            /// <summary>
            /// Indicates Alignment presence in serialized data.
            /// </summary>
            PictAlign = 128u,
            /// <summary>
            /// Indicates SizeMode presence in serialized data.
            /// </summary>
            SizeMode = 256u
        }

        /// <summary>
        /// Transparent (or Empty) suppresses the background fill in both DrawContent and Render,
        /// and omits the colour from both serialized forms.
        /// </summary>
        private Color _backColor = Color.Transparent;
        private string _description = string.Empty;
        /// <summary>
        /// Render passes the link to the page only when it is non-empty, choosing the DrawImage
        /// overload that has no link otherwise.
        /// </summary>
        private string _hyperLink = string.Empty;
        /// <summary>
        /// Current image wrapper. It is replaced, never mutated, by every setter and loader; most
        /// of those paths go through ResetImage first, so an empty wrapper stands in when there is
        /// no picture.
        /// </summary>
        private Image _image;

        /// <summary>
        /// Cache of image wrappers keyed by quick-save identity. The constructor seeds key 0,
        /// QuickSave adds or refreshes the entry for the current identity, QuickLoad swaps _image
        /// from it, and Dispose clears it.
        /// </summary>
        private readonly IDictionary<int, Image> _imagesMap = new Dictionary<int, Image>();

        /// <summary>
        /// Identity written by QuickSave. It is changed only by NewIdentity and by QuickLoad.
        /// </summary>
        private int _currentIdentity;
        /// <summary>
        /// Identity that was current before the last QuickLoad. QuickSave compares it with
        /// _currentIdentity to decide whether to overwrite the cache entry.
        /// </summary>
        private int _previousIdentity;
        /// <summary>
        /// Counter behind NewIdentity. It only grows and starts at 0, the key the constructor
        /// seeds, so the first NewIdentity yields 1.
        /// </summary>
        private int _identityCounter;
        /// <summary>
        /// True between BeginInit and EndInit.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Ensures that base.Dispose runs only once, even if Dispose is called repeatedly.
        /// </summary>
        private bool _isdisposed;
        private Color _lineColor = Color.Transparent;
        /// <summary>
        /// Transparent disables the border in both draw paths and drops the value from both
        /// serialized forms.
        /// </summary>
        private GrapeCity.QuaveRen.SectionReportModel.LineStyle _lineStyle;
        /// <summary>
        /// Border thickness; zero or less disables the border. DrawContent converts it to pixels as
        /// weight / 144 × DpiY, and Render uses weight / 144 as the full inset.
        /// </summary>
        private float _lineWeight;
        /// <summary>
        /// Center is the default that both the XML and the quick format omit.
        /// </summary>
        private PictureAlignment _pictureAlignment = GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center;
        /// <summary>
        /// Clip is the default that both the XML and the quick format omit.
        /// </summary>
        private SizeModes _sizeMode;
        private string _title = string.Empty;

        /// <summary>
        /// Creates a <see cref="Picture">Picture</see> control.
        /// </summary>
        public Picture()
        {
            // Matches the 1 by 1 DefaultSize attribute on the class.
            m_size = new SizeF(1f, 1f);
            // Creates an empty wrapper with no persistence service and stores the same object as
            // the current image and as the cache entry for identity 0. A QuickLoad of identity 0
            // therefore finds it.
            _imagesMap[_currentIdentity] =
            _image = new Image((IImagePersistenceService)null);
        }

        /// <summary>
        /// Background for this <see cref="Picture">Picture</see> control.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [DescriptionRes("Desc_Picture_BackColor")]
        [Category("Appearance")]
        [Editor(
             "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, " +
             "GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
             "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, " +
             "Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter," +
                       "GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        /// <summary>
        /// Indicates line style for this <see cref="Picture">Picture</see> control.
        /// </summary>
        [DefaultValue(typeof(GrapeCity.QuaveRen.SectionReportModel.LineStyle), "Transparent")]
        [DescriptionRes("Desc_Picture_LineStyle")]
        [Category("Appearance")]
        public GrapeCity.QuaveRen.SectionReportModel.LineStyle LineStyle
        {
            get { return _lineStyle; }
            set { _lineStyle = value; }
        }
        /// <summary>
        /// Line color for this <see cref="Picture">Picture</see> control.
        /// </summary>
        [DefaultValue(typeof(Color), "Transparent")]
        [DescriptionRes("Desc_Picture_LineColor")]
        [Category("Appearance")]
        [Editor(
            "GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, " +
            "GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, " +
            "Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter," +
                       "GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }
        }

        /// <summary>
        /// Line weight for this <see cref="Picture">Picture</see> control.
        /// </summary>
        [DefaultValue(0f)]
        [DescriptionRes("Desc_Picture_LineWeight")]
        [Category("Appearance")]
        public float LineWeight
        {
            get { return _lineWeight; }
            set { _lineWeight = value; }
        }

        /// <summary>
        /// Title property
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_Picture_Title")]
        [Category("Data")]
        [Localizable(true)]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Description property
        /// </summary>
        [DefaultValue("")]
        [DescriptionRes("Desc_Picture_Description")]
        [Category("Data")]
        [Localizable(true)]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Hyper link for this <see cref="Picture">Picture</see> control.
        /// </summary>
        /// <remarks>
        /// Property <b>Hyperlink</b> contains link for navigating to other url address.
        /// </remarks>
        [DefaultValue("")]
        [DescriptionRes("Desc_Picture_HyperLink")]
        [Category("Data")]
        [Localizable(true)]
        public string HyperLink
        {
            get { return _hyperLink; }
            set { _hyperLink = value; }
        }

        /// <summary>
        /// Size mode for this <see cref="Picture">Picture</see> control.
        /// </summary>
        /// <remarks>
        /// This mode controls in which way the picture must be drawn on canvas, if its size is not equal to width and height of control. 
        /// Default mode is <b>Clip</b>. Modes are described in a documentation on <see cref="SizeModes">SizeModes</see>.
        /// </remarks>
        [DefaultValue(typeof(SizeModes), "Clip")]
        [DescriptionRes("Desc_Picture_SizeMode")]
        [Category("Layout")]
        public SizeModes SizeMode
        {
            get { return _sizeMode; }
            set { _sizeMode = value; }
        }

        /// <summary>
        /// Image alignment for <see cref="Picture">Picture</see> control.
        /// </summary>
        /// <remarks>
        /// If <b>SizeMode</b> is set to <b>Clip</b> or <b>Zoom</b> then the picture is aligned by this mode if there is a free space in control. 
        /// Default mode is <b>Picture.PictureAlignment.Center</b>.
        /// </remarks>
        [DefaultValue(typeof(PictureAlignment), "Center")]
        [DescriptionRes("Desc_Picture_PictureAlignment")]
        [Category("Appearance")]
        public PictureAlignment PictureAlignment
        {
            get { return _pictureAlignment; }
            set { _pictureAlignment = value; }
        }

        /// <summary>
        /// The picture to be drawn as a <see cref="System.Drawing.Image">System.Drawing.Image</see> object.
        /// </summary>
        /// <remarks>
        /// Property <b>Image</b> contains a <see cref="System.Drawing.Image">System.Drawing.Image</see> object. 
        /// It can be set to another <see cref="System.Drawing.Image">System.Drawing.Image</see> object or this property can be set to null 
        /// in the case when <see cref="ResetImage">ResetImage</see> is used.
        /// </remarks>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Image Image
        {
            get
            {
                // Reload is called on every read before Value is returned, so a wrapper built from
                // a stream yields a decoded image. DrawContent and Render read this property
                // several times per draw.
                _image.Reload();
                return _image.Value;
            }
            set
            {
                // Assigning null removes the picture by installing an empty wrapper.
                if (value == null)
                {
                    ResetImage();
                    return;
                }

                // Assigning the same object, or one the comparison service reports as equal, keeps
                // the current wrapper and with it any original stream and format. Because of the
                // short-circuit, the service is consulted only when the references differ.
                if (_image.Value == value ||
                    (ImageComparisonService != null && ImageComparisonService.ImageEquals(_image.Value, value)))
                {
                    return;
                }

                // The new wrapper is built from the in-memory image with the current ImageService,
                // so any stream the previous wrapper held is dropped.
                ResetImage();
                _image = new Image(ImageService, value);
            }
        }

        /// <summary>
        /// Can be used to load an image from a stream, or get compressed image data.
        /// </summary>
        [ObsoleteAttribute("Use ImageBytes instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Stream ImageData
        {
            get
            {
                // When the wrapper holds the original bytes, the result is a 5-byte prefix
                // followed by those bytes. Byte 0 is the format enum value, and bytes 1-4 are the
                // first four bytes of BitConverter's encoding of the long length. For example, a
                // 1000-byte stream yields a 1005-byte stream.
                if (_image.Stream != null)
                {
                    byte[] data = new byte[_image.Stream.Length + 5];
                    data[0] = (byte)_image.SupportedImageType; //save type of image into first byte
                    Array.Copy(BitConverter.GetBytes(_image.Stream.Length), 0, data, 1, 4); //save length into 1-4 bytes
                    Array.Copy(_image.Stream.ToArray(), 0, data, 5, _image.Stream.Length); //save the image in next bytes
                    return new MemoryStream(data);
                }
                // With only a decoded image and no stored bytes, the wrapper writes its own
                // encoding into a fresh stream, which is rewound to 0 before being returned.
                if (_image.Value != null)
                {
                    MemoryStream mStream = new MemoryStream();
                    _image.Save(new BinaryWriter(mStream), false);
                    mStream.Position = 0;
                    return mStream;
                }
                // Null is returned only when the wrapper holds neither bytes nor an image.
                return null;
            }
            set
            {
                // The reset comes first, so a null or unreadable stream leaves the control with no
                // picture.
                ResetImage();

                if (value == null || !value.CanRead)
                {
                    return;
                }

                // Disposing the BinaryReader also closes the caller's stream once loading
                // finishes.
                using (var reader = new BinaryReader(value))
                {
                    _image = GrapeCity.QuaveRen.Controls.Image.LoadFrom(ImageService, (BinaryReader)reader);
                }
            }
        }

        /// <summary>
        /// Can be used to load an image from a byte[], or get the current image as a byte[] in its original format.
        /// </summary>
        [DescriptionRes("Desc_Picture_Image")]
        [Category("Data")]
        [Editor(
            "GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.PictureUIEditor, " +
            "GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, " +
            "Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DisplayName("Image")]
        [EditorBrowsable(EditorBrowsableState.Never)]

        public byte[] ImageBytes
        {
            get
            {
                // The originally loaded bytes are returned unchanged when the wrapper kept them.
                if (_image.Stream != null)
                {
                    return _image.Stream.ToArray();
                }
                if (_image.Value == null)
                {
                    return null;
                }

                // Otherwise the decoded image is re-encoded in its own RawFormat into a new array.
                var mStream = new MemoryStream();
                _image.Value.Save(mStream, _image.Value.RawFormat);
                return mStream.ToArray();
            }
            set
            {
                // A null or zero-length array leaves the control empty; any other array becomes a
                // stream-backed wrapper.
                ResetImage();

                if (value != null && value.Length != 0)
                {
                    _image = new Image(ImageService, new MemoryStream(value));
                }
            }
        }

        /// <summary>
        /// Moves to a fresh identity for the next QuickSave. The cookie is not used, and the
        /// counter only grows, so identities given out by one instance do not repeat.
        /// </summary>
        void IControlInternal.NewIdentity(int cookie)
        {
            _identityCounter++;
            _currentIdentity = _identityCounter;
        }

        /// <summary>
        /// Draws the background color and picture for XML serialized sections or for rendering to raster outputs
        /// </summary>
        /// <param name="graphics">The graphics to draw on</param>
        /// <param name="devRect">The control's boundaries</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DrawContent(Graphics graphics, RectangleF devRect)
        {
            // The fill covers the whole device rectangle before the border and image are drawn
            // over it.
            if (BackColor != Color.Empty && BackColor != Color.Transparent)
            {
                using (SolidBrush bkBrush = new SolidBrush(BackColor))
                {
                    graphics.FillRectangle(bkBrush, devRect);
                }
            }
            // The border is drawn only when the style is not Transparent, the colour is visible
            // and the weight is positive; the same test appears in Render.
            if (LineStyle != GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent
                && LineColor != Color.Transparent
                && LineColor != Color.Empty
                && LineWeight > 0)
            {
                // Pen width in pixels is the weight divided by 144, times the vertical DPI. For
                // example, weight 2 at 96 DPI gives about 1.33 px, and weight 1 at 96 DPI gives
                // 0.67 px, which the next check raises to 1.
                float szPen = LineWeight / 144 * graphics.DpiY;
                // Very thin borders are raised to one pixel so they still show.
                if (szPen < 1 && _lineWeight != 0)
                {
                    szPen = 1;
                }
                using (Pen pn = new Pen(LineColor, szPen))
                {
                    // Double draws two solid strokes, each a third of the width. The rectangle is
                    // inset by half a stroke before the outer line, two more strokes before the
                    // inner line, and half a stroke after it. For width 3, the strokes are 1 and
                    // the insets per side are 0.5, 2 and 0.5, so the image area ends 3 in.
                    if (_lineStyle == GrapeCity.QuaveRen.SectionReportModel.LineStyle.Double)
                    {
                        pn.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                        pn.Width /= 3;
                        devRect.Inflate(-pn.Width / 2, -pn.Width / 2);
                        graphics.DrawRectangle(pn, devRect.X, devRect.Y, devRect.Width, devRect.Height);
                        devRect.Inflate(-pn.Width * 2, -pn.Width * 2);
                        graphics.DrawRectangle(pn, devRect.X, devRect.Y, devRect.Width, devRect.Height);
                        devRect.Inflate(-pn.Width / 2, -pn.Width / 2);
                    }
                    else
                    {
                        // The half-width inset before drawing keeps the stroke inside the bounds;
                        // the second half-width inset afterwards starts the image area inside the
                        // stroke, so the total inset equals the pen width.
                        devRect.Inflate(-pn.Width / 2, -pn.Width / 2);
                        // DashStyle is the LineStyle value minus one, so the order of the two
                        // enums must stay aligned.
                        pn.DashStyle = (System.Drawing.Drawing2D.DashStyle)(_lineStyle - 1);
                        graphics.DrawRectangle(pn, devRect.X, devRect.Y, devRect.Width, devRect.Height);
                        devRect.Inflate(-pn.Width / 2, -pn.Width / 2);
                    }
                }
            }
            // Reload runs before Value is tested, so a stream-backed wrapper is decoded before the
            // empty check.
            _image.Reload();
            // Nothing is drawn when there is no image, or when the border insets have shrunk the
            // rectangle to zero or below.
            if (_image.Value != null && devRect.Width > 0 && devRect.Height > 0)
            {
                // The current clip is cloned so it can be restored after IntersectClip confines
                // the image to devRect.
                Region oldClip = graphics.Clip.Clone();

                graphics.IntersectClip(devRect);

                switch (SizeMode)
                {
                    case SizeModes.Clip:
                        {
                            float xPos, yPos;
                            // Natural size in device pixels is the pixel count divided by the
                            // image's own DPI, times the surface DPI. For example, 300 px at 150
                            // DPI on a 96 DPI surface draws 192 px wide.
                            float szWidth = _image.Width / _image.HorizontalResolution * graphics.DpiX, szHeight = _image.Height / _image.VerticalResolution * graphics.DpiY;

                            // WMF images skip the DPI conversion and use their Width and Height
                            // directly.
                            if (_image.SupportedImageType == GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.Wmf)
                            {
                                szWidth = _image.Width;
                                szHeight = _image.Height;
                            }

                            // Alignments not listed fall to the default branch, which uses the
                            // top-left corner. When the image is larger than devRect, Center
                            // yields a negative offset, so the clip crops both sides equally.
                            switch (PictureAlignment)
                            {
                                case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.TopRight:
                                    {
                                        yPos = devRect.Top;
                                        xPos = devRect.Right - szWidth;
                                        break;
                                    }
                                case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomRight:
                                    {
                                        xPos = devRect.Right - szWidth;
                                        yPos = devRect.Bottom - szHeight;
                                        break;
                                    }
                                case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomLeft:
                                    {
                                        xPos = devRect.Left;
                                        yPos = devRect.Bottom - szHeight;
                                        break;
                                    }
                                case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center:
                                    {
                                        xPos = devRect.Left + (devRect.Width - szWidth) / 2;
                                        yPos = devRect.Top + (devRect.Height - szHeight) / 2;
                                        break;
                                    }
                                default:
                                    {
                                        xPos = devRect.Left; yPos = devRect.Top;
                                        break;
                                    }
                            }

                            // The image is drawn through the Image property, which reloads it
                            // again. The position is truncated to whole pixels, while the size
                            // stays fractional.
                            if (Image != null)
                            {
                                graphics.DrawImage(Image, (int)xPos, (int)yPos, szWidth, szHeight);
                            }
                        }
                        break;
                    case SizeModes.Zoom:
                        {
                            // Zoom keeps the aspect ratio: the smaller of the two scale ratios
                            // fills its whole axis, and the other axis is shortened and aligned.
                            // For a 200×100 rect and a 50×50 image, 4 > 2, so the image is drawn
                            // 100 wide, and Center shifts it right by 50.
                            RectangleF imRdr;

                            // Enlarge until fits one side or another
                            if (devRect.Width / _image.Width > devRect.Height / _image.Height)
                            {
                                // width is the driving point
                                float szWidth = devRect.Height / _image.Height * _image.Width;
                                imRdr = devRect;
                                // Center takes half the free width; the two right alignments take
                                // all of it; every other alignment stays at the left edge.
                                switch (PictureAlignment)
                                {
                                    case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center:
                                        imRdr.X += (imRdr.Width - szWidth) / 2;
                                        break;
                                    case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.TopRight:
                                    case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomRight:
                                        imRdr.X += imRdr.Width - szWidth;
                                        break;
                                }
                                // Narrowing the width afterwards keeps the X shift computed from
                                // the full width.
                                imRdr.Width = szWidth;
                            }
                            else
                            {
                                // height is the driving point
                                float szHeight = devRect.Width / _image.Width * _image.Height;
                                // The width ratio is smaller or equal here, so the image fills the
                                // full width. For a 100×200 rect and a 50×50 image, the height
                                // becomes 100, and Center shifts it down by 50.
                                imRdr = devRect;
                                // Center takes half the free height; the two bottom alignments
                                // take all of it; every other alignment keeps the top edge.
                                switch (_pictureAlignment)
                                {

                                    case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center:
                                        imRdr.Y += (imRdr.Height - szHeight) / 2;
                                        break;
                                    case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomRight:
                                    case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomLeft:
                                        imRdr.Y += imRdr.Height - szHeight;
                                        break;
                                }
                                imRdr.Height = szHeight;
                            }
                            if (Image != null)
                            {
                                graphics.DrawImage(Image, imRdr);
                            }
                        }
                        break;
                    // Any other size mode stretches the image to the full remaining rectangle,
                    // ignoring its aspect ratio.
                    default:
                        {
                            if (Image != null)
                            {
                                graphics.DrawImage(Image, devRect);
                            }
                        }
                        break;
                }
                // Restores the saved clip and then releases the cloned region.
                graphics.Clip = oldClip;
                oldClip.Dispose();
            }
        }

        /// <summary>
        /// Implement to get the correct ControlType
        /// </summary>
        protected override ControlType ControlType
        {
            get { return ControlType.Picture; }
        }

        /// <summary>
        /// Draws the control onto a page canvas in control units, offset by pageOffset. startPos
        /// and endPos give the vertical slice of the control that belongs on this page, and that
        /// slice is used to build a clip when only part of the control fits.
        /// </summary>
        void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
        {
            // The rectangle starts at the control's own location and size, shifted by the page
            // offset.
            RectangleF fromRectF = new RectangleF(m_location, m_size);
            //If BackColor is specified, fill the rect. Else, don't draw the color.
            fromRectF.Offset(pageOffset);
            // The fill colour is set on the page before FillRect uses it.
            if (BackColor != Color.Transparent && BackColor != Color.Empty)
            {
                page.BackColor = BackColor;
                page.FillRect(fromRectF);
            }

            //draw border
            if (LineStyle != GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent
                && LineColor != Color.Transparent
                && LineColor != Color.Empty
                && LineWeight > 0)
            {
                // Half the border thickness in control units: the weight divided by 144, then
                // halved. Weight 3 gives about 0.0104.
                float borderOffset = LineWeight / 144F / 2;
                page.ForeColor = _lineColor;
                page.BackColor = Color.Transparent;
                if (_lineStyle == GrapeCity.QuaveRen.SectionReportModel.LineStyle.Double)
                {
                    // PenWidth is a short, so a third of the weight is truncated; weight 6 gives 2
                    // and weight 4 gives 1.
                    page.PenWidth = (short)(_lineWeight / 3);
                    page.PenStyle = PenStyles.Solid;
                    // The outer rectangle is inset by a third of borderOffset and the inner one by
                    // four thirds more, so the inner rectangle ends five thirds of borderOffset in
                    // from each side.
                    fromRectF.Inflate(-borderOffset / 3, -borderOffset / 3);
                    page.DrawRect(fromRectF);
                    fromRectF.Inflate(-borderOffset / 3 * 4, -borderOffset / 3 * 4);
                    page.DrawRect(fromRectF);
                }
                else
                {
                    // The pen width is the weight truncated to a short. The rectangle is inset by
                    // half the thickness, and PenStyles is cast straight from LineStyle's byte
                    // value, so those two enums must match value for value.
                    page.PenWidth = (short)_lineWeight;
                    fromRectF.Inflate(-borderOffset, -borderOffset);
                    page.PenStyle = (PenStyles)(byte)LineStyle;
                    page.DrawRect(fromRectF);
                }
            }
            // The rectangle is rebuilt because the border code has already inset it; the image
            // inset is applied separately below.
            fromRectF = new RectangleF(m_location, m_size);
            fromRectF.Offset(pageOffset);

            _image.Reload();

            // Protect against control being too small...
            if (_image.Value != null && fromRectF.Height > 0 && fromRectF.Width > 0)
            {
                using (new SyncImage(_image.Value))
                {
                    // When a border is shown, offset is the full thickness (weight / 144, twice
                    // borderOffset), so the image sits inside the whole border; weight 72 gives
                    // 0.5 per side.
                    float offset = 0;
                    if (LineStyle != GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent
                        && LineColor != Color.Transparent
                        && LineColor != Color.Empty
                        && LineWeight > 0)
                    {
                        offset = _lineWeight / 144;
                        fromRectF.Inflate(-offset, -offset);
                    }
                    // Locking on the image object makes other code that locks the same image wait
                    // until drawing is done.
                    lock (_image.Value)
                    {
                        // The slice clip has the image rectangle's X and width, is moved down by
                        // startPos, and has a height of endPos minus startPos minus twice the
                        // offset. For start 0, end 2 and offset 0.1, the height is 1.8.
                        RectangleF newCliprect = fromRectF;
                        newCliprect.Offset(0, startPos);
                        newCliprect.Height = endPos - offset - (startPos + offset);
                        bool bIntersected = false;
                        // Determine if clip is needed
                        if (startPos > 0 || endPos < Size.Height)
                        {
                            // push twips Clip rectangle
                            page.SaveClip();
                            // The clip is pushed only when the page shows part of the control,
                            // that is, when startPos is above 0 or endPos is short of the full
                            // height. bIntersected records the push so that RestoreClip later
                            // pairs with SaveClip.
                            page.IntersectClip(newCliprect);
                            bIntersected = true;
                        }
                        switch (SizeMode)
                        {
                            case SizeModes.Clip:
                                {
                                    float xPos, yPos;
                                    // Natural size in control units is the pixel count over the
                                    // image's DPI; 300 px at 150 DPI gives 2.
                                    float szWidth = _image.Width / _image.HorizontalResolution,
                                        szHeight = _image.Height / _image.VerticalResolution;

                                    if (_image.SupportedImageType == GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.Wmf)
                                    {
                                        // WMF images are divided by the device DPI from DeviceInfo
                                        // instead of their own resolution.
                                        szWidth = _image.Width / DeviceInfo.DpiX;
                                        szHeight = _image.Height / DeviceInfo.DpiY;
                                    }

                                    switch (PictureAlignment)
                                    {
                                        case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.TopRight:
                                            {
                                                yPos = fromRectF.Top;
                                                xPos = fromRectF.Right - szWidth;
                                                break;
                                            }
                                        case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomRight:
                                            {
                                                xPos = fromRectF.Right - szWidth;
                                                yPos = fromRectF.Bottom - szHeight;
                                                break;
                                            }
                                        case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomLeft:
                                            {
                                                xPos = fromRectF.Left;
                                                yPos = fromRectF.Bottom - szHeight;
                                                break;
                                            }
                                        case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center:
                                            {
                                                // (top + bottom − h) / 2 equals top + (height − h) /
                                                // 2, the same centring used in DrawContent.
                                                yPos = (fromRectF.Top + fromRectF.Bottom - szHeight) / 2;
                                                xPos = (fromRectF.Left + fromRectF.Right - szWidth) / 2;
                                                break;
                                            }
                                        default:
                                            {
                                                xPos = fromRectF.Left;
                                                yPos = fromRectF.Top;
                                                break;
                                            }
                                    }

                                    // Clip mode always needs a clip so that an oversized image
                                    // cannot spill outside the control, so the slice rectangle is
                                    // pushed here if the partial-page check did not push it
                                    // already.
                                    if (!bIntersected)
                                    {
                                        page.SaveClip();
                                        page.IntersectClip(newCliprect.X, newCliprect.Y, newCliprect.Width,
                                                           newCliprect.Height);
                                        bIntersected = true;
                                    }
                                    // Title and description go with the image in both overloads;
                                    // the link is added only when it is non-empty.
                                    if (!string.IsNullOrEmpty(_hyperLink))
                                    {
                                        page.DrawImage(_image.Value, xPos, yPos, szWidth, szHeight, _hyperLink,
                                            _title, _description);
                                    }
                                    else
                                    {
                                        page.DrawImage(_image.Value, xPos, yPos, szWidth, szHeight, _title, _description);
                                    }
                                }
                                break;
                            case SizeModes.Zoom:
                                {
                                    RectangleF imRdr;

                                    // Enlarge until fits one side or another
                                    if (fromRectF.Width / _image.Width > fromRectF.Height / _image.Height)
                                    {
                                        // width is the driving point
                                        float szWidth = fromRectF.Height / _image.Height * _image.Width;
                                        imRdr = fromRectF;
                                        switch (PictureAlignment)
                                        {
                                            case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center:
                                                imRdr.X += (imRdr.Width - szWidth) / 2;
                                                break;
                                            case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.TopRight:
                                            case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomRight:
                                                imRdr.X += imRdr.Width - szWidth;
                                                break;
                                        }
                                        imRdr.Width = szWidth;
                                    }
                                    else
                                    {
                                        // height is the driving point
                                        float szHeight = fromRectF.Width / _image.Width * _image.Height;
                                        imRdr = fromRectF;
                                        switch (_pictureAlignment)
                                        {
                                            case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center:
                                                imRdr.Y += (imRdr.Height - szHeight) / 2;
                                                break;
                                            case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomLeft:
                                            case GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.BottomRight:
                                                imRdr.Y += imRdr.Height - szHeight;
                                                break;
                                        }
                                        imRdr.Height = szHeight;
                                    }
                                    // Zoom and the stretch default pass the Image property, which
                                    // reloads the wrapper, whereas Clip passes _image.Value
                                    // directly.
                                    if (!string.IsNullOrEmpty(_hyperLink))
                                        page.DrawImage(Image, imRdr.X, imRdr.Y, imRdr.Width, imRdr.Height, _hyperLink,
                                          Title, Description);
                                    else
                                        page.DrawImage(Image, imRdr.X, imRdr.Y, imRdr.Width, imRdr.Height,
                                            Title, Description);
                                }
                                break;
                            default:
                                {
                                    if (!string.IsNullOrEmpty(_hyperLink))
                                        page.DrawImage(Image, fromRectF.X, fromRectF.Y, fromRectF.Width,
                                          fromRectF.Height, _hyperLink,
                                          Title, Description);
                                    else
                                        page.DrawImage(Image, fromRectF.X, fromRectF.Y, fromRectF.Width,
                                            fromRectF.Height, Title, Description);
                                }
                                break;

                        }
                        // The clip is restored exactly once if either the partial-page check or
                        // Clip mode pushed it.
                        if (bIntersected)
                        {
                            page.RestoreClip();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a bound field value. Byte arrays are decoded, System.Drawing.Image values are
        /// wrapped, and anything else, including null, leaves the empty wrapper installed by
        /// ResetImage.
        /// </summary>
        void IControlInternal.SetDefaultBoundValue(object val)
        {
            ResetImage();
            if (val is Array)
            {
                try
                {
                    // Reload is called inside the try, so any exception it raises is handled by
                    // the fallback below, as is a failed byte[] cast for a non-byte array.
                    _image = new Image(ImageService, new MemoryStream((byte[])val));
                    _image.Reload();
                }
                catch (Exception exception)
                {
                    try
                    {
                        // The fallback treats the bytes as an IPicture stream through ImageService
                        // and installs a wrapper only when a non-null image comes back.
                        var image = ImageService.ImageFromIPictureStream((byte[])val);
                        if (image != null)
                        {
                            _image = new Image(ImageService, image);
                        }
                    }
                    catch (Exception exc)
                    {
                        // An error in the fallback is traced with its own message and does not
                        // escape.
                        Trace.TraceError(exc.Message);
                    }

                    // The original decode error is traced only when the fallback has left no
                    // usable image.
                    if (Image == null)
                    {
                        Trace.TraceError(exception.Message);
                    }
                }
            }
            else if (val is System.Drawing.Image)
            {
                _image = new Image(ImageService, (System.Drawing.Image)val);
            }
        }

        void ISupportInitialize.BeginInit()
        {
            // Marks the control as being inside an initialization batch; EndInit clears the flag.
            _initialized = true;
        }

        void ISupportInitialize.EndInit()
        {
            if (_initialized)
            {
                _initialized = false;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Picture">Picture</see> control and optionally releases the managed resources.
        /// </summary>
        /// <param name="bdisposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
        protected override void Dispose(bool bdisposing)
        {
            // The cache is cleared on every call, while base disposal is guarded so it runs only
            // on the first call.
            _imagesMap.Clear();
            if (!_isdisposed)
            {
                base.Dispose(bdisposing);
            }
            _isdisposed = true;
        }

        /// <summary>
        /// Removes the image from this <see cref="Picture">Picture</see> control.
        /// </summary>
        [DescriptionRes("Desc_Picture_ResetImage")]
        public void ResetImage()
        {
            // Installs an empty wrapper bound to the current ImageService. Every image setter and
            // loader in this class calls this first.
            _image = new Image(ImageService);
        }

        ///<summary>
        /// Write Aldus Placable Header of WMF file
        ///</summary>
        ///<param name="stream"></param>
        ///<param name="twipsWidth"></param>
        ///<param name="twipsHeight"></param>
        internal static void WriteAldusWMFHeader(Stream stream, int twipsWidth, int twipsHeight)
        {
            // Writes the 22-byte placeable header at the current position: signature, version,
            // bounds, 1440 units per inch, reserved and checksum.
            var writer = new BinaryWriter(stream);
            // The start position is kept so the checksum can re-read the ten 16-bit words written
            // below.
            long pos = stream.Position;

            var placeableHeader = new byte[] { 0xD7, 0xCD, 0xC6, 0x9A }; //magic key; this is identification signature  0x9AC6CDD7
            stream.Write(placeableHeader, 0, placeableHeader.Length);

            writer.Write((short)(0)); //handle whatever (bVersion) ; normally 0x0000
            writer.Write((short)(0)); //bLeft ; normally 0x0000
            writer.Write((short)(0)); //bTop ; normally 0x0000
            // Both bounds are cast to ushort, so values above 65535 wrap; for example, 72000 is
            // written as 6464.
            writer.Write((ushort)(twipsWidth)); //bRight
            writer.Write((ushort)(twipsHeight)); //bBottom

            writer.Write((short)(1440)); //Inch ; Number of metafile TWIPS per inch. 0x05A0 = 1440 twips
            writer.Write((short)(0)); //Reserved ; must be zero.
            // A zero placeholder that the final write overwrites.
            writer.Write((short)(0)); //Checksum ; 

            // Rewinds and XORs the first ten 16-bit words, the signature through the reserved
            // word. Reading leaves the position at byte 20, exactly where the checksum word sits,
            // so the last write replaces the placeholder.
            stream.Seek(pos, SeekOrigin.Begin);
            var reader = new BinaryReader(stream);

            short checkSum = reader.ReadInt16();
            // The loop runs nine times after the first read, which covers ten words in total.
            for (int i = 0; i < 9; ++i)
            {
                checkSum = (short)(checkSum ^ reader.ReadInt16());
            }

            writer.Write((ushort)(checkSum));
        }
        #region Serialization

        #region Xml format

        /// <summary>
        /// Exposes the protected WriteXml to tests.
        /// </summary>
        internal bool WriteXmlForTests(XmlElement controlNode)
        {
            return WriteXml(controlNode);
        }

        /// <summary>
        /// Writes this control into the given xml element.
        /// </summary>
        /// <param name="controlNode">The node to which the control is serialized.</param>
        /// <returns></returns>
        protected override bool WriteXml(XmlElement controlNode)
        {
            // The Type attribute is written before the base data and regardless of whether the
            // base write succeeds.
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.Image");
            if (!base.WriteXml(controlNode))
                return false;
            // A non-transparent BackColor writes both the colour and BackStyle 1; ReadXml uses
            // BackStyle to decide whether the colour applies.
            if (BackColor != Color.Transparent)
                ARUtils.WriteI4Attr(controlNode, "BackColor",
                                    ARUtils.ColorToRGBInt(BackColor));
            if (BackColor != Color.Transparent)
                ARUtils.WriteI4Attr(controlNode, "BackStyle", (int)1);
            if (LineColor != Color.Transparent)
                ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(LineColor));
            if (LineStyle != GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent)
                ARUtils.WriteI4Attr(controlNode, "LineStyle", (int)LineStyle);
            // The weight is omitted only when it is exactly 1, which matches the default that
            // ReadXml assumes when the attribute is missing.
            if (LineWeight != 1f)
                ARUtils.WriteSingleAttr(controlNode, "LineWeight", LineWeight);
            // The remaining attributes are omitted at the same defaults that ReadXml resets to
            // before reading.
            if (!string.IsNullOrEmpty(HyperLink))
                ARUtils.WriteStringAttr(controlNode, "HyperLink", HyperLink);
            if (SizeMode != SizeModes.Clip)
                ARUtils.WriteI4Attr(controlNode, "SizeMode", (int)SizeMode);
            if (PictureAlignment != GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center)
                ARUtils.WriteI4Attr(controlNode, "PictureAlignment", (int)PictureAlignment);
            if (!string.IsNullOrEmpty(Description))
                ARUtils.WriteStringAttr(controlNode, "Description", Description);
            if (!string.IsNullOrEmpty(Title))
                ARUtils.WriteStringAttr(controlNode, "Title", Title);
            // The image is reloaded and written by the wrapper's Save, then hex-encoded into the
            // element's inner text; without an image the text is left untouched.
            _image.Reload();
            if (_image.Value != null)
            {
                using (var memStream = new MemoryStream())
                {
                    _image.Save(memStream);
                    memStream.Flush();
                    memStream.Position = 0;
                    controlNode.InnerText = ARUtils.HexReader.Encode(memStream, -1);
                }
            }
            return true;
        }

        /// <summary>
        /// Exposes the protected ReadXml to tests.
        /// </summary>
        internal bool ReadXmlForTests(XmlNode controlNode)
        {
            return ReadXml(controlNode);
        }

        /// <summary>
        /// Resore ourselves using the given xml data
        /// </summary>
        /// <param name="controlNode">The node from which deserialize the control.</param>
        /// <returns></returns>
        protected override bool ReadXml(XmlNode controlNode)
        {
            // If the base read fails, a change notice is still raised, and false is returned
            // without touching any of this control's properties.
            if (!base.ReadXml(controlNode))
            {
                RaiseOnComponentChanged();
                return false;
            }
            int val = 0;
            // When BackStyle is present, 0 means no fill, and a non-zero value takes the BackColor
            // attribute or falls back to White. When BackStyle is absent, the BackColor attribute
            // alone decides. For example, BackStyle 1 with no BackColor gives White.
            if (XmlNames.ReadInt32(controlNode, "BackStyle", ref val))
            {
                if (val == 0)
                    BackColor = Color.Transparent;
                else if (XmlNames.ReadInt32(controlNode, "BackColor", ref val))
                    BackColor = ARUtils.RGBIntToColor(val);
                else BackColor = Color.White;
            }
            else
            {
                BackColor = Color.Transparent;
                if (XmlNames.ReadInt32(controlNode, "BackColor", ref val))
                    BackColor = ARUtils.RGBIntToColor(val);
            }
            // Each property is reset to its default before its optional attribute is read, so a
            // missing attribute never keeps the value from a previous load.
            LineColor = Color.Transparent;
            if (XmlNames.ReadInt32(controlNode, "LineColor", ref val))
                LineColor = ARUtils.RGBIntToColor(val);

            LineStyle = GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent;
            if (XmlNames.ReadInt32(controlNode, "LineStyle", ref val))
                LineStyle = (GrapeCity.QuaveRen.SectionReportModel.LineStyle)val;

            LineWeight = 1f;
            // ReadSingle writes straight into the field through ref, so a missing attribute leaves
            // the default 1 in place.
            XmlNames.ReadSingle(controlNode, "LineWeight", ref _lineWeight);

            Description = String.Empty;
            XmlNames.ReadString(controlNode, "Description", ref _description);

            Title = String.Empty;
            XmlNames.ReadString(controlNode, "Title", ref _title);

            // With no HyperLink attribute the value stays null; Render and QuickSave both test it
            // with IsNullOrEmpty.
            HyperLink = null;
            XmlNames.ReadString(controlNode, "HyperLink", ref _hyperLink);

            SizeMode = SizeModes.Clip;
            if (XmlNames.ReadInt32(controlNode, "SizeMode", ref val))
                SizeMode = (SizeModes)val;

            PictureAlignment = GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center;
            if (XmlNames.ReadInt32(controlNode, "PictureAlignment", ref val))
                PictureAlignment = (GrapeCity.QuaveRen.SectionReportModel.PictureAlignment)val;
            // The image is reset before parsing, so a failed or missing picture leaves the control
            // empty.
            ResetImage();
            string pictData = controlNode.InnerText;
            GrapeCity.QuaveRen.Controls.Image image = null;
            // The text must have at least 8 characters, and the digit at index 1 picks the format;
            // for example, a '2' there selects the WMF branch. A value of 0 loads nothing.
            if (pictData != null && pictData.Length >= 8)
            {
                Stream mStream = ARUtils.HexReader.ConvertToStream(pictData, 8);
                BinaryReader memReader = new BinaryReader(mStream);
                if (mStream.Length != 0)
                {
                    int typeIm = pictData[1] - '0';
                    if (typeIm == 1)
                    {
                        var buffer0 = memReader.ReadBytes((int)(mStream.Length - mStream.Position));
                        var newImage = ImageService.ImageFromIPictureStream(buffer0);
                        if (newImage != null)
                        {
                            image = new Image(ImageService, newImage);
                        }
                    }
                    else if (typeIm == 2) // WMF
                    {
                        // WMF data has four leading bytes skipped. The rest is copied after a new
                        // placeable header whose bounds are the control size times 1440, so a 2×1
                        // control gives 2880×1440. The stream is then rewound and wrapped.
                        memReader.ReadInt32(); // found unused 4 bytes (for non-placeable wmf)
                        MemoryStream memory = new MemoryStream();
                        int length = (int)(mStream.Length - mStream.Position);
                        var packet = new byte[length];
                        mStream.Read(packet, 0, length);
                        WriteAldusWMFHeader(memory, (int)(m_size.Width * 1440), (int)(m_size.Height * 1440));
                        memory.Write(packet, 0, length);
                        memory.Seek(0, SeekOrigin.Begin);
                        image = new Image(ImageService, memory);
                    }
                    else if (typeIm == 3) // EMF
                    {
                        // EMF data is read by the wrapper's FromStream from the current stream
                        // position.
                        image = GrapeCity.QuaveRen.Controls.Image.FromStream(ImageService, mStream);
                    }
                    // other non-raw types are loaded only when they carry the saved image signature
                    else if (typeIm != 0 && pictData.StartsWith("0D0D0004"))
                    {
                        // Any failure while loading is swallowed and leaves no image, so the empty
                        // wrapper below takes over.
                        try
                        {
                            image = GrapeCity.QuaveRen.Controls.Image.LoadFrom(ImageService, mStream, false);
                        }
                        catch { }
                    }
                }
            }

            // The empty-wrapper fallback keeps _image non-null after a load, and the change notice
            // follows every successful read.
            _image = image ?? new Image(ImageService);
            RaiseOnComponentChanged();
            return true;
        }

        #endregion Xml format

        #region Quick format
        /// <summary>
        /// Quick save for the report do the serialization job for us.
        /// </summary>
        /// <param name="binWriter">BinaryWriter to write to.</param>
        protected override void QuickSave(BinaryWriter binWriter)
        {
            // The base data is written first; QuickLoad reads in the same order.
            base.QuickSave(binWriter);

            // For example, a visible BackColor with a non-Clip size mode gives flags 1 | 256 =
            // 257, followed by the ARGB int and then the SizeMode int.
            UInt32 qsFlags = 0;
            if (BackColor != Color.Transparent)
                qsFlags |= (UInt32)QuickSaveFlags.BackColor;
            if (!string.IsNullOrEmpty(_hyperLink))
                qsFlags |= (UInt32)QuickSaveFlags.Hyperlink;
            if (LineColor != Color.Transparent)
                qsFlags |= (UInt32)QuickSaveFlags.LineColor;
            if (LineStyle != GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent)
                qsFlags |= (UInt32)QuickSaveFlags.LineStyle;
            // The weight is flagged whenever it is non-zero; here the default is 0, unlike the XML
            // format's 1.
            if (LineWeight != 0)
                qsFlags |= (UInt32)QuickSaveFlags.LineWeight;
            if (PictureAlignment != GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center)
                qsFlags |= (UInt32)QuickSaveFlags.PictAlign;
            if (SizeMode != SizeModes.Clip)
                qsFlags |= (UInt32)QuickSaveFlags.SizeMode;
            binWriter.Write(qsFlags);
            if ((qsFlags & (UInt32)QuickSaveFlags.BackColor) != 0)
                binWriter.Write(BackColor.ToArgb());
            if ((qsFlags & (UInt32)QuickSaveFlags.Hyperlink) != 0)
                binWriter.Write(HyperLink);
            if ((qsFlags & (UInt32)QuickSaveFlags.LineColor) != 0)
                binWriter.Write(LineColor.ToArgb());
            if ((qsFlags & (UInt32)QuickSaveFlags.LineStyle) != 0)
                binWriter.Write((int)LineStyle);
            if ((qsFlags & (UInt32)QuickSaveFlags.LineWeight) != 0)
                binWriter.Write(LineWeight);
            if ((qsFlags & (UInt32)QuickSaveFlags.PictAlign) != 0)
                binWriter.Write((int)PictureAlignment);
            if ((qsFlags & (UInt32)QuickSaveFlags.SizeMode) != 0)
                binWriter.Write((int)SizeMode);
            // The identity is always the last value written, and the image bytes are not written
            // here at all. On load, the picture comes back only from this instance's _imagesMap.
            binWriter.Write(_currentIdentity);
            // The cache entry is written when the identity is new, or when it differs from the one
            // that was current before the last QuickLoad. When the two match and an entry exists,
            // the existing entry is kept.
            if (!_imagesMap.ContainsKey(_currentIdentity) || _currentIdentity != _previousIdentity)
            {
                _imagesMap[_currentIdentity] = _image;
            }
        }

        /// <summary>
        /// Quick load for the report do the deserialization for us.
        /// </summary>
        /// <param name="binReader">BinaryReader with which to read data.</param>
        protected override void QuickLoad(BinaryReader binReader)
        {
            base.QuickLoad(binReader);
            // Each value is read only if its flag is set, in the same order QuickSave wrote them,
            // and properties without flags fall back to their defaults.
            UInt32 qsFlags = binReader.ReadUInt32();

            BackColor = Color.Transparent;
            if ((qsFlags & (UInt32)QuickSaveFlags.BackColor) != 0)
                BackColor = ReadColor(binReader);
            HyperLink = string.Empty;
            if ((qsFlags & (UInt32)QuickSaveFlags.Hyperlink) != 0)
                HyperLink = binReader.ReadString();
            LineColor = Color.Transparent;
            if ((qsFlags & (UInt32)QuickSaveFlags.LineColor) != 0)
                _lineColor = ReadColor(binReader);

            LineStyle = GrapeCity.QuaveRen.SectionReportModel.LineStyle.Transparent;
            if ((qsFlags & (UInt32)QuickSaveFlags.LineStyle) != 0)
                LineStyle = (GrapeCity.QuaveRen.SectionReportModel.LineStyle)binReader.ReadInt32();

            LineWeight = 0;
            if ((qsFlags & (UInt32)QuickSaveFlags.LineWeight) != 0)
                LineWeight = binReader.ReadSingle();
            PictureAlignment = GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center;
            if ((qsFlags & (UInt32)QuickSaveFlags.PictAlign) != 0)
                PictureAlignment = (GrapeCity.QuaveRen.SectionReportModel.PictureAlignment)binReader.ReadInt32();
            SizeMode = SizeModes.Clip;
            if ((qsFlags & (UInt32)QuickSaveFlags.SizeMode) != 0)
                SizeMode = (SizeModes)binReader.ReadInt32();

            // The previous identity is recorded before the new one is read; QuickSave compares the
            // two.
            _previousIdentity = _currentIdentity;
            _currentIdentity = binReader.ReadInt32();

            // An identity missing from the cache leaves the current _image in place.
            if (_imagesMap.TryGetValue(_currentIdentity, out var img))
            {
                _image = img;
            }
        }
        #endregion Quick format

        #region Magic save
        /// <summary>
        /// Pairs with LoadWithMagic: the wrapper is reloaded and written in its own format, which
        /// LoadWithMagic reads back with the flag set to true.
        /// </summary>
        internal void SaveWithMagic(Stream memStream)
        {
            _image.Reload();
            _image.Save(memStream);
        }

        internal void LoadWithMagic(Stream memStream)
        {
            // The reset is followed at once by replacing the wrapper with whatever the stream
            // yields.
            ResetImage();
            _image = GrapeCity.QuaveRen.Controls.Image.LoadFrom(ImageService, memStream, true);
        }
        #endregion Magic save

        #region Obsolete save/load methods
        //To keep support for previous versions we have to keep these methods ..

        /// <summary>
        /// Loads from the given path name.
        /// </summary>
        /// <param name="path">Path name of the file to open.</param>
        /// <param name="imagePersistenceService"></param>
        /// <returns>The newly loaded Stream.</returns>
        [ObsoleteAttribute("Can be dropped in future versions.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Stream LoadFrom(string path, IImagePersistenceService imagePersistenceService)
        {
            // Reads a file and returns a new stream in the wrapper's own save format, the same
            // encoding the ImageData getter falls back to.
            Image image;

            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // For a known extension the raw file bytes are kept with an explicit format;
                // otherwise FromStream inspects the file content.
                var imageFormat = GetImageFormat(path);

                if (imageFormat == GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.NotSet)
                {
                    image = GrapeCity.QuaveRen.Controls.Image.FromStream(imagePersistenceService, fileStream);
                    // Reload runs while the file is still open, before the using block closes it.
                    image.Reload();
                }
                else
                {
                    var buffer = new byte[fileStream.Length];
                    var reader = new BinaryReader(fileStream);
                    reader.Read(buffer, 0, buffer.Length);
                    reader.Close();
                    image = new Image(imagePersistenceService, new MemoryStream(buffer), imageFormat);
                }
            }

            var mStream = new MemoryStream();
            // The temporary wrapper is encoded, disposed, and the result stream rewound so the
            // caller reads it from the start.
            image.Save(new BinaryWriter(mStream), false);
            image.Dispose();
            mStream.Position = 0;
            return mStream;
        }

        /// <summary>
        /// Maps a file extension to a format, ignoring case; for example, "logo.JPEG" gives Jpg. A
        /// null or empty path, a missing extension or an unlisted extension gives NotSet.
        /// </summary>
        private static Image.SupportedImageFormat GetImageFormat(string path)
        {
            if (string.IsNullOrEmpty(path)) { return GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.NotSet; }

            string extension = System.IO.Path.GetExtension(path);

            if (string.IsNullOrEmpty(extension)) { return GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.NotSet; }

            switch (extension.ToLowerInvariant())
            {
                case ".png":
                    return GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.Png;
                case ".jpg":
                case ".jpeg":
                    return GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.Jpg;
                case ".wmf":
                    return GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.Wmf;
                case ".emf":
                    return GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.Emf;
                default:
                    return GrapeCity.QuaveRen.Controls.Image.SupportedImageFormat.NotSet;
            }
        }

        #endregion Obsolete save/load methods

        #endregion Serialization

        /// <summary>
        /// Null-aware comparison. Two nulls are equal and a single null is not; the same reference
        /// is equal. Otherwise the ImageHash arrays are compared, first by length and then element
        /// by element, stopping at the first difference.
        /// </summary>
        internal bool ImageEquals(Image image1, Image image2)
        {
            if (image1 == null)
            {
                return image2 == null;
            }
            if (image2 == null)
            {
                return false;
            }

            if (ReferenceEquals(image1, image2))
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
