/*
 * Shows a bitmap icon. The picture is the icon's own image or, when it has none, one taken from an
 * image list. Rendering can tint the picture with the foreground color and can scale it to the
 * content box. OnIconChanged copies the icon's settings into fields. The Source, ShowAsMonochrome
 * and Stretch setters mark the icon dirty, so the base RenderIcon drops the cached picture and
 * asks GetImage for a new one. GetImage's return value tells the base whether it now owns, and
 * must later dispose, the picture it got.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace C1.Framework
{
    internal class BitmapIconElement : IconElement
    {
        public BitmapIconElement()
        {
        }

        public BitmapIconElement(string key)
            : base(key)
        {
        }

        public BitmapIconElement(C1BitmapIcon icon)
            : base(icon)
        {
        }

        public BitmapIconElement(C1BitmapIcon icon, Style style)
            : base(icon, style)
        {
        }

        protected override void OnIconChanged(C1Icon icon, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnIconChanged(icon, e);
            var bitmapIcon = icon as C1BitmapIcon;
            // An image set directly on the icon takes precedence, and the image list is consulted
            // only when it is null.
            source = bitmapIcon.Source;
            if (source == null)
            {
                // For a WinForms ImageList, a non-negative ImageIndex wins over ImageKey.
                var ilist = bitmapIcon.ImageList as System.Windows.Forms.ImageList;
                if (ilist != null)
                {
                    if (bitmapIcon.ImageIndex >= 0)
                    {
                        source = ilist.Images[bitmapIcon.ImageIndex];
                    }
                    else
                    {
                        source = ilist.Images[bitmapIcon.ImageKey];
                    }
                }
                else
                {
                    // Any other list source is accepted either as an IList or through an
                    // IListSource's list. The entry at ImageIndex is then read.
                    var l = bitmapIcon.ImageList as IList;
                    if (l == null && bitmapIcon.ImageList is System.ComponentModel.IListSource)
                    {
                        l = ((System.ComponentModel.IListSource)bitmapIcon.ImageList).GetList();
                    }
                    // The as cast turns an entry that is not an Image into null, so Source ends up
                    // null and nothing is drawn.
                    source = (l != null ? l[bitmapIcon.ImageIndex] : null) as Image;
                }
            }
            // Only ShowAsMonochrome.Always enables tinting; every other value turns it off. These
            // fields are written directly, so no dirty mark is set here. The listener that calls
            // OnIconChanged marks the icon dirty right after.
            showAsMonochrome = bitmapIcon.ShowAsMonochrome == Framework.ShowAsMonochrome.Always;
            stretch = bitmapIcon.Stretch;
        }

        protected override void InitializeUI()
        {
        }

        private Image source;
        public Image Source
        {
            get
            {
                return source;
            }
            set
            {
                if (source != value)
                {
                    source = value;
                    SetIconDirty(true);
                }
            }
        }

        private bool showAsMonochrome = true;
        public bool ShowAsMonochrome
        {
            get
            {
                return showAsMonochrome;
            }
            set
            {
                if (showAsMonochrome != value)
                {
                    showAsMonochrome = value;
                    SetIconDirty(true);
                }
            }
        }

        private Stretch stretch = Stretch.None;
        public Stretch Stretch
        {
            get
            {
                return stretch;
            }
            set
            {
                if (stretch != value)
                {
                    stretch = value;
                    SetIconDirty(true);
                }
            }
        }

        /// <summary>
        /// A change of content bounds only matters when the picture is stretched; with Stretch.None
        /// the source keeps its own size.
        /// </summary>
        protected override bool ShouldResize { get { return Stretch != Stretch.None; } }

        protected override bool GetImage(ref Image image, int width, int height)
        {
            if (height <= 0 || width <= 0)
            {
                return false;
            }
            if (Source != null)
            {
                if (ShowAsMonochrome)
                {
                    // The tint is applied to the full-size source before scaling.
                    image = ScaleImage(ImageExtensions.ApplyTint(Source, GetForeColor(this, false), 0, 0), width, height, Stretch);
                }
                else
                {
                    image = ScaleImage(Source, width, height, Stretch);
                }
                // This returns true only when the result is a new object. With Stretch.None and no
                // tint, ScaleImage hands back Source itself, and false keeps the base from
                // disposing that shared image.
                return image != null && !image.Equals(Source);
            }
            return false;
        }

        /// <summary>
        /// Fill stretches to exactly width by height and ignores the aspect ratio. Uniform keeps
        /// the aspect ratio inside the box. Any other mode returns the input unchanged.
        /// </summary>
        internal Image ScaleImage(Image image, int width, int height, Stretch stretch)
        {
            if (image == null)
            {
                return null;
            }
            switch (stretch)
            {
                case Stretch.Fill:
                    if (width <= 0 || height <= 0)
                    {
                        return null;
                    }
                    return new Bitmap(image, width, height);
                case Stretch.Uniform:
                    int imageWidth = image.Width;
                    int imageHeight = image.Height;
                    // The smaller ratio is taken so that both sides fit. For example, a 100x50
                    // image in a 40x40 box gives ratios 0.4 and 0.8, so the factor is 0.4 and the
                    // result is 40x20.
                    float scaleFactor = Math.Min((float)width / imageWidth, (float)height / imageHeight);
                    width = (int)(imageWidth * scaleFactor);
                    height = (int)(imageHeight * scaleFactor);
                    // Truncation can reach zero for extreme shapes. A 1000x1 image in a 40x40 box
                    // scales its height to 0.04, which becomes 0, so null is returned.
                    if (width <= 0 || height <= 0)
                    {
                        return null;
                    }
                    return new Bitmap(image, width, height);
                default:
                    return image;
            }
        }
    }
}
