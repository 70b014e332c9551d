/*
 * Draws a composite icon into one bitmap by painting each layer's renderer at the origin, in
 * collection order, so later layers cover earlier ones. One renderer per layer is created from the
 * icon's collection. They are recreated, and the cached bitmap reset, whenever that collection
 * changes. Size is either the explicitly set size or the largest width and height among the
 * layers. Dispose unhooks the collection handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;

namespace C1.Framework
{
    internal class CompositeIconRenderer : IconRenderer
    {
        public CompositeIconRenderer(C1CompositeIcon icon, int deviceDpi = 96)
            : base(icon, deviceDpi)
        {
            // Renderers exist before the subscription, so a change notification always finds a
            // list to replace.
            CreateIconRenderers();
            CompositeIcon.Icons.CollectionChanged += OnIconsCollectionChanged;
        }
        private void OnIconsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The cache is reset first so that the next GetImage redraws with the new layer
            // renderers.
            ResetCache();
            CreateIconRenderers();
        }

        private bool disposed;

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (disposed)
            {
                return;
            }
            base.Dispose(disposing);
            if (disposing)
            {
                var icons = CompositeIcon?.Icons;
                if (icons != null)
                {
                    icons.CollectionChanged -= OnIconsCollectionChanged;
                }
            }
            disposed = true;
        }

        private C1CompositeIcon CompositeIcon
        {
            get
            {
                return Icon as C1CompositeIcon;
            }
        }

        public override Size Size
        {
            get
            {
                // An explicit size wins. Otherwise the result is the per-axis maximum; for
                // example, layers of 16x24 and 20x10 give 20x24.
                Size size = base.Size;
                if (!size.IsEmpty)
                {
                    return size;
                }
                foreach (IconRenderer iconRenderer in IconRenderers)
                {
                    size = new Size(Math.Max(size.Width, iconRenderer.Size.Width),
                        Math.Max(size.Height, iconRenderer.Size.Height));
                }
                return size;
            }
            set
            {
                // The value goes only to the layer renderers, not to base.Size, so the getter
                // keeps deriving the size from them.
                foreach (IconRenderer iconRenderer in IconRenderers)
                {
                    iconRenderer.Size = value;
                }
            }
        }

        public List<IconRenderer> IconRenderers { get; } = new List<IconRenderer>();

        public override Image GetImage()
        {
            Size size = ScaledSize;
            Image cachedImage = CachedImage;
            // The cached bitmap is reused until ResetCache clears it.
            if (cachedImage != null)
            {
                return cachedImage;
            }
            int width = size.Width;
            int height = size.Height;
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            cachedImage = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(cachedImage))
            {
                // After the background fill, each layer is drawn unscaled at (0,0). A layer larger
                // than the bitmap is clipped, and a smaller one sits in the top-left corner.
                g.Clear(BackColor);
                foreach (IconRenderer iconRenderer in IconRenderers)
                {
                    Image image = iconRenderer.GetImage();
                    if (image != null)
                    {
                        g.DrawImage(image, 0, 0);
                    }
                }
            }
            // The finished composite is mirrored horizontally for right-to-left display.
            if (RightToLeft)
            {
                cachedImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            CachedImage = cachedImage;
            return cachedImage;
        }

        private void CreateIconRenderers()
        {
            IconRenderers.Clear();
            foreach (C1Icon item in CompositeIcon.Icons)
            {
                // Each layer renderer gets this renderer's DeviceDpi, so all layers scale alike.
                IconRenderers.Add(CreateRenderer(item, DeviceDpi));
            }
        }
    }
}
