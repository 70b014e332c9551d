/*
 * Is the abstract base of elements that display a C1Icon, and a factory that picks the subclass
 * for an icon. OnIconChanged copies the icon's settings. A WeakIconListener reruns it on every
 * icon property change while holding the element only weakly. Two flags drive updates. SetDirty
 * requests layout. IsIconDirty means the cached image must be rebuilt. Layout turns changes of
 * color or bounds into icon dirtiness and calls InitializeUI. RenderIcon drops a stale image, asks
 * GetImage for one the size of the render box, and draws it. ShouldDispose records whether that
 * image is owned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Util;

namespace C1.Framework
{
    internal abstract class IconElement : Element
    {
        protected const double DEFAULT_WIDTH = 40d;
        protected const double DEFAULT_HEIGHT = 40d;

        /// <summary>
        /// Matching is on the runtime type's simple name. Only these exact types are recognized,
        /// and any other type, including a subclass of one of them, yields null.
        /// </summary>
        public static IconElement CreateElement(C1Icon icon)
        {
            switch (icon.GetType().Name)
            {
                case nameof(C1FontIcon):
                    return new FontIconElement((C1FontIcon)icon);
                case nameof(C1BitmapIcon):
                    return new BitmapIconElement((C1BitmapIcon)icon);
                case nameof(C1PolygonIcon):
                    return new PolygonIconElement((C1PolygonIcon)icon);
                case nameof(C1PathIcon):
                    return new PathIconElement((C1PathIcon)icon);
                case nameof(C1CompositeIcon):
                    return new CompositeIconElement((C1CompositeIcon)icon);
                default:
                    return null;
            }
        }

        /// <summary>
        /// This overload maps types the same way but passes the given style to the new element.
        /// </summary>
        public static IconElement CreateElement(C1Icon icon, Style style)
        {
            switch (icon.GetType().Name)
            {
                case nameof(C1FontIcon):
                    return new FontIconElement((C1FontIcon)icon, style);
                case nameof(C1BitmapIcon):
                    return new BitmapIconElement((C1BitmapIcon)icon, style);
                case nameof(C1PolygonIcon):
                    return new PolygonIconElement((C1PolygonIcon)icon, style);
                case nameof(C1PathIcon):
                    return new PathIconElement((C1PathIcon)icon, style);
                case nameof(C1CompositeIcon):
                    return new CompositeIconElement((C1CompositeIcon)icon, style);
                default:
                    return null;
            }
        }

        public IconElement()
            : base(new Style())
        {
        }

        public IconElement(string key)
            : base(new Style())
        {
            Key = key;
        }

        public IconElement(C1Icon icon)
            : this(icon, new Style())
        {
        }

        /// <summary>
        /// OnIconChanged is virtual and runs here, before any derived constructor body, so
        /// overrides must not depend on state those bodies set. Its e argument is null on this
        /// first call.
        /// </summary>
        public IconElement(C1Icon icon, Style style)
            : base(style)
        {
            OnIconChanged(icon, null);
            // The listener is not stored here; it stays reachable through the icon's
            // PropertyChanged subscription, and the element itself is held only by a weak
            // reference.
            new WeakIconListener(icon, this);
        }

        protected virtual void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
        {
            // The remembered colors are reset so that the next Layout or RenderContent compares
            // against fresh values.
            baseSize = Size.Empty;
            colorOld = Color.Transparent;
            backColorOld = Color.Transparent;
            Key = icon.Key;
            Padding = icon.Padding;
            // A given icon size is scaled to device DPI, and its 96-DPI value is kept as baseSize
            // for later rescaling. An empty size sets width and height to -1 and leaves baseSize
            // empty, so DPI changes leave the size alone.
            if (!icon.Size.IsEmpty)
            {
                Size = ScaleToDeviceDPI(icon.Size);
                baseSize = icon.Size;
            }
            else
            {
                Width = -1;
                Height = -1;
            }
            Color = icon.Color;
            BackColor = icon.BackColor;
        }

        protected abstract void InitializeUI();

        private Color colorOld = Color.Transparent;
        private Color backColorOld = Color.Transparent;

        private Color backColor = Color.Transparent;

        private Rectangle boundsLast;

        protected override void FinalizeUI()
        {
            a();
        }
        /// <summary>
        /// The image is disposed only when it is owned, but the reference is always dropped and
        /// ownership cleared.
        /// </summary>
        private void a()
        {
            if (ShouldDispose)
            {
                image?.Dispose();
            }
            image = null;
            ShouldDispose = false;
        }

        /// <summary>
        /// Passing false clears the flag without touching layout dirtiness. Passing true also marks
        /// the element dirty so that Layout runs.
        /// </summary>
        protected void SetIconDirty(bool dirty = true)
        {
            IsIconDirty = dirty;
            if (dirty)
            {
                SetDirty();
            }
        }

        public Color Color
        {
            get
            {
                return Style.ForeColor;
            }
            set
            {
                if (Style.ForeColor != value)
                {
                    // An empty color clears the style's fore brush instead of storing Color.Empty
                    // as ForeColor.
                    if (value.IsEmpty)
                    {
                        Style.ForeBrush = null;
                    }
                    else
                    {
                        Style.ForeColor = value;
                    }
                    SetIconDirty(true);
                }
            }
        }

        public Color BackColor
        {
            get
            {
                // When the style has a back brush provider, the color is read from the style;
                // otherwise from the field. The setter compares against the field and always
                // updates it, and it writes the style only when a provider exists.
                return Style.BackBrushProvider != null ? Style.BackColor : backColor;
            }
            set
            {
                if (backColor == value)
                {
                    return;
                }
                backColor = value;
                if (Style.BackBrushProvider != null)
                {
                    Style.BackColor = value;
                }
                SetIconDirty(true);
            }
        }

        public Thickness Padding
        {
            get
            {
                return Style.Padding;
            }
            set
            {
                if (Style.Padding != value)
                {
                    Style.Padding = value;
                    SetIconDirty(true);
                }
            }
        }

        protected virtual bool ShouldRasterize { get { return true; } }

        protected virtual bool ShouldResize { get { return true; } }

        protected virtual RectangleF RenderBox
        {
            get
            {
                Style r = RenderStyle;
                return ContentBounds;
            }
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // Only a size that still equals the base scaled to the old DPI is rescaled. A size changed since then
            // is left alone. For example, base 16x16 at 144 dpi becomes 24x24.
            if (!baseSize.IsEmpty && Size == DpiHelper.ScaleToDPI(baseSize, deviceDpiOld))
            {
                // The icon is marked dirty only when rescaling actually changed the size.
                Size oldSize = Size;
                Size = DpiHelper.ScaleToDPI(baseSize, deviceDpiNew);
                if (Size != oldSize)
                {
                    SetIconDirty(true);
                }
            }
        }

        public override void RenderContent(Graphics g, Rectangle r)
        {
            Style style = RenderStyle;
            Color colorCurrent = GetForeColor(this, true);
            Color backColorCurrent = BackColor;
            // A change in either color since the last render drops the cached image, so RenderIcon
            // rebuilds it with the new colors.
            if (colorOld != colorCurrent || backColorOld != backColorCurrent)
            {
                a();
                colorOld = colorCurrent;
                backColorOld = backColorCurrent;
            }
            // RenderBox is relative to the element and is moved to the target rectangle's
            // position. An empty box draws nothing.
            Rectangle box = Rectangle.Truncate(RenderBox);
            box.Offset(r.Location);
            if (box.Width > 0 && box.Height > 0)
            {
                RenderIcon(style, g, box);
            }
        }

        public override void Layout(Graphics g)
        {
            Color colorNew = GetForeColor(this, false);
            // Colors are compared only when the icon is not already dirty, but they are remembered
            // in both cases.
            if (!IsIconDirty)
            {
                if (colorNew != colorOld || BackColor != backColorOld)
                {
                    SetIconDirty(true);
                }
            }
            colorOld = colorNew;
            backColorOld = BackColor;
            if (IsDirty)
            {
                // A change in content bounds forces a rebuild only for subclasses whose picture
                // depends on the box size.
                if (boundsLast != ContentBounds)
                {
                    if (ShouldResize)
                    {
                        SetIconDirty();
                    }
                    boundsLast = ContentBounds;
                }
                // Subclass preparation runs only for a dirty icon, and the layout flag is cleared
                // in either case.
                if (IsIconDirty)
                {
                    InitializeUI();
                }
                SetDirty(false);
            }
        }

        public override string ToString()
        {
            return string.Format("{0}: [{1}]", GetType(), Key);
        }

        /// <summary>
        /// By default no image is produced. A true result tells RenderIcon that the caller owns the
        /// returned image and must dispose it.
        /// </summary>
        protected virtual bool GetImage(ref Image image, int width, int height)
        {
            return false;
        }

        protected bool IsIconDirty { get; private set; }

        protected bool ShouldDispose { get; set; }

        protected virtual void RenderIcon(Style s, Graphics g, Rectangle r)
        {
            // An image built before the icon became dirty is released first, so the rasterization
            // below makes a new one.
            if (image != null && IsIconDirty)
            {
                FinalizeUI();
            }
            if (ShouldRasterize && (image == null))
            {
                // The bitmap size comes from RenderBox, not from the rectangle passed in.
                Rectangle box = Rectangle.Truncate(RenderBox);
                if (box.Height <= 0 || box.Width <= 0)
                {
                    return;
                }
                // The icon-dirty flag is cleared after a successful rasterization, but not after
                // an empty box returns early.
                ShouldDispose = GetImage(ref image, box.Width, box.Height);
                SetIconDirty(false);
            }
            if (image != null)
            {
                // The disabled state is passed on, together with the style's scaling, alignment
                // and flip settings.
                RenderImage(g, image, r, s.ImageScaling, s.ImageAlignment,
                    !IsEnabled, s.RightToLeft, s.ImageAllowFlip);
            }
        }

        private Image image;

        private Size baseSize = Size.Empty; // size pixel width/height under device 96 dpi

        private string key;

        public string Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
            }
        }

        /// <summary>
        /// Forwards an icon's PropertyChanged to its element through a WeakReference, so the icon's
        /// event alone does not keep the element alive.
        /// </summary>
        private sealed class WeakIconListener
        {
            private readonly C1Icon icon;

            private readonly WeakReference weakReference;

            public WeakIconListener(C1Icon icon, IconElement iconElement)
            {
                this.icon = icon;
                weakReference = new WeakReference(iconElement);
                icon.PropertyChanged += OnIcon_PropertyChanged;
            }

            private void OnIcon_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                var i = sender as C1Icon;
                if (i != null)
                {
                    // Once the element has been collected, the first later notification
                    // unsubscribes this listener from the icon.
                    var iconElement = weakReference.Target as IconElement;
                    if (iconElement != null)
                    {
                        iconElement.OnIconChanged(i, e);
                        // The icon is marked dirty after the copy, so the image is rebuilt even
                        // when no setter saw a change.
                        iconElement.SetIconDirty();
                    }
                    else
                    {
                        Detach();
                    }
                }
            }

            public void Detach()
            {
                icon.PropertyChanged -= OnIcon_PropertyChanged;
            }
        }
    }
}
