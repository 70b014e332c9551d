using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

#if !GC_ONLY
using FarPoint.Win;
#endif

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// uses to display text and an image.
    /// </summary>
    internal class Label : Caption
    {
        private bool _classic = true;
        private Image _image;
        private int _imageIndex;
        [NonSerialized]
        private ImageList _imageList;

        private ContentAlignment _imageAlignment = ContentAlignment.MiddleCenter;
        private ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleCenter;
        private AttachAlignment _textAttachAlignment = AttachAlignment.Bottom;
        private int _imageTextSpace = 2;

        #region feature
        #region property
        /// <summary>
        /// gets or sets image
        /// </summary>
        /// <remarks>
        /// use custom image first.  
        /// </remarks>
        public Image Image
        {
            get
            {
                if (_image == null && _imageList != null && ImageIndex != -1)
                {
                    return _imageList.Images[ImageIndex];
                }
                return _image;
            }
            set
            {
                //firstly, this is a more common property for setting
                //then, we use this property as the first way because of [NonSerialzed]，we can not use the image list by default
                if (_image != value)
                {
                    _image = value;
                    if (_image != null)
                    {
                        this.ImageList = null;
                        this.ImageIndex = -1;
                    }
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }

        /// <summary>
        /// gets or sets the image index
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
            set
            {
                if (value <= -1)
                {
                    _imageIndex = -1;
                    return;
                }
                if (_imageIndex != value)
                {
                    if (_imageList != null)
                    {
                        if (_imageList.Images.Count == 0)
                        {
                            _imageIndex = -1;
                            return;
                        }

                        if (value >= _imageList.Images.Count)
                        {
                            _imageIndex = _imageList.Images.Count - 1;
                        }
                        else
                        {
                            _imageIndex = value;
                        }
                        OnPreferredSizeChanged(EventArgs.Empty);
                        Refresh();
                    }
                    else
                    {
                        _imageIndex = value;
                    }
                }
            }
        }

        /// <summary>
        /// gets or sets the image list
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                return _imageList;
            }
            set
            {
                if (_imageList != value)
                {
                    _imageList = value;
                    if (_imageList == null)
                    {
                        _imageIndex = 0;
                    }
                    else if (_imageIndex >= _imageList.Images.Count)
                    {
                        _imageIndex = _imageList.Images.Count - 1;
                    }
                    if (_imageList != null)
                    {
                        _image = null;
                    }
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }

        /// <summary>
        /// gets or sets whether to use the clasic layout 
        /// </summary>
        public virtual bool Classic
        {
            get
            {
                return _classic;
            }
            set
            {
                if (_classic != value)
                {
                    _classic = value;
                    OnPreferredSizeChanged(EventArgs.Empty);
                    Refresh();
                }
            }
        }

        /// <summary>
        /// gets or sets the alignment of the image
        /// </summary>
        public virtual ContentAlignment ImageAlignment
        {
            get
            {
                return _imageAlignment;
            }
            set
            {
                if (_imageAlignment != value)
                {
                    _imageAlignment = value;
                    if (!Classic)
                    {
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets text alignment of the label
        /// </summary>
        public override ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set
            {
                if (_textAlignment != value)
                {
                    _textAlignment = value;
                    if (!Classic)
                    {
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// gets the alignment of tech and image as a whole
        /// </summary>
        public virtual ContentAlignment ContentAlignment
        {
            get
            {
                return _contentAlignment;
            }
            set
            {
                if (_contentAlignment != value)
                {
                    _contentAlignment = value;
                    if (Classic)
                    {
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets text alignment with respect to image.
        /// </summary>
        /// <remarks>
        /// only for cassic layout
        /// </remarks>
        public virtual AttachAlignment TextAttachAlignment
        {
            get
            {
                return _textAttachAlignment;
            }
            set
            {
                if (_textAttachAlignment != value)
                {
                    _textAttachAlignment = value;
                    if (Classic)
                    {
                        OnPreferredSizeChanged(EventArgs.Empty);
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets space between text and image.
        /// </summary>
        /// <remarks>
        /// only for classic layout
        /// </remarks>
        public virtual int ImageTextSpace
        {
            get
            {
                return _imageTextSpace;
            }
            set
            {
                if (_imageTextSpace != value)
                {
                    _imageTextSpace = value;
                    if (Classic)
                    {
                        OnPreferredSizeChanged(EventArgs.Empty);
                        Refresh();
                    }
                }
            }
        }
        #endregion
        #endregion

        #region event

        #endregion

        #region method
        #region public method

        #endregion
        #endregion

        #region event handler

        #endregion

        #region override
        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            Rectangle bounds = this.ClientRectangle;

            #region background fill and image draw
            ComponentRender.FillRectangle(e.Context.GdiplusGraphics, this.GetRenderedBackColor(), bounds);
            ImageRender.Draw(e.Context.GdiplusGraphics, BackgroundImage, bounds, BackgroundImageLayout);
            #endregion

            bounds = Alignmentor.DeflateRectangle(bounds, this.Padding);
            if (!ComponentRender.IsValidBounds(bounds))
            {
                return;
            }

            #region draw label
            Image image = this.Image;
            if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
            {
                image = this.ImageList.Images[this.ImageIndex];
            }

            if (!this.Enabled && image != null)
            {
                image = ImageRender.GrayImage(image);
            }

            TextFormat format = CreateTextFormat();

            if (this.Classic)
            {
                ImageTextRender.Draw(e.Context.GdiplusGraphics, bounds, image, this.Text, this.Font, format,
                    GetRenderedForeColor(), this.ContentAlignment, this.TextAttachAlignment, this.ImageTextSpace);
            }
            else
            {
                ImageRender.Draw(e.Context.GdiplusGraphics, image, bounds, this.ImageAlignment,
                    ImageSizeMode.Normal);
                TextRender.Draw(e.Context.GdiplusGraphics, this.Text, this.Font, bounds, this.TextAlignment, format,
                    GetRenderedForeColor());
            }
            #endregion
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            Size preferredSize = new Size(int.MaxValue, int.MaxValue);

            Image image = this.Image;
            if (this.ImageList != null && this.ImageIndex >= 0 && this.ImageIndex < this.ImageList.Images.Count)
            {
                image = this.ImageList.Images[this.ImageIndex];
            }

            TextFormat format = TextFormat.Default;
            format.AutoEllipsis = this.AutoEllipsis;
            format.HotkeyPrefix = this.UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
            format.Multiline = true;
            format.WordWrap = true;
            format.Effect = TextEffect;

            if (this.Classic)
            {
                preferredSize = ImageTextRender.Measure(preferredSize, image, this.Text, this.Font, format,
                    this.TextAttachAlignment, this.ImageTextSpace);
            }
            else
            {
                Size imageSize = image != null ? image.Size : Size.Empty;
                Size textSize = TextRender.Measure(this.Text, this.Font, format);

                preferredSize.Width = textSize.Width > imageSize.Width ? textSize.Width : imageSize.Width;
                preferredSize.Height = textSize.Height > imageSize.Height ? textSize.Height : imageSize.Height;
            }

            return new Size(preferredSize.Width + Padding.Horizontal, preferredSize.Height + Padding.Vertical);
        }
        #endregion
    }
}
