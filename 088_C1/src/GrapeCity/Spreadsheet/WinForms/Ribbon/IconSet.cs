using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using FarPoint.Win.DPISupporting;


namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using Color = System.Drawing.Color;

    /// <summary>
    /// Represents a collection of icons that have the same content, but different sizes, colors, or other attributes.
    /// </summary>
    public sealed class IconSet
    {
        private List<Icon> _icons;
        private C1.Framework.IconSet _nativeSet;

        internal IconSet(C1.Framework.IconSet set)
        {
            var l = new List<Icon>();
            // A null set gives an empty wrapper with no NativeSet. Remove and Clear then throw,
            // while Add still works.
            if (set != null)
            {
                NativeSet = set;
                for (int n = 0, c = set.Count; n < c; n++)
                {
                    l.Add(new Icon(set[n]));
                }
            }
            this._icons = l;
        }

        /// <summary>
        /// Add the icon.
        /// </summary>
        /// <param name="icon">The icon.</param>
        public void Add(Icon icon)
        {
            // Adds to the native set first, so both lists stay in the same order.
            this.NativeSet?.Add(icon.NativeIcon);
            this._icons.Add(icon);
        }

        /// <summary>
        /// Add a collection of icons.
        /// </summary>
        /// <param name="icons">The icons to add.</param>
        internal void AddAll(IconSet icons)
        {
            for (int n = 0, c = icons.Count; n < c; n++)
                this.Add(icons[n]);
        }

        internal void AddScaled(IconSet icons)
        {
            var d = DPIUtils.ScaleFactor;
            // At scale 1 the icons are copied unchanged.
            if (d == 1f)
            {
                AddAll(icons);
                return;
            }
            for (int n = 0, c = icons.Count; n < c; n++)
            {
                var i = icons[n];
                if (i.NativeIcon is C1.Framework.C1BitmapIcon b)
                {
                    var s0 = b.Size;
                    // Bitmap icons are shrunk by the DPI factor. At 1.5, 48 becomes 32. Other icon
                    // kinds are added as they are.
                    var s1 = new Size((int)Math.Round(s0.Width / d, MidpointRounding.AwayFromZero),
                        (int)Math.Round(s0.Height / d, MidpointRounding.AwayFromZero));
                    var A = new C1.Framework.C1BitmapIcon(b.Key, s1, b.Color, b.Source);
                    i = new Icon(A);
                }
                Add(i);
            }
        }

        internal void AddBySize(IconSet icons, int fromSize_)
        {
            for (int n = 0, c = icons.Count; n < c; n++)
            {
                var icon = icons[n];
                var size = icon.NativeIcon.Size;
                if (size.Width == fromSize_)
                {
                    // Only the first icon with a matching width is added; if none matches, nothing
                    // is added.
                    Add(icon); return;
                }
            }
        }


        internal void AddPresetIcons(string key, int colorNum_, Size[] sizes_ = null, bool isOriginSize_ = false)
        {
            var dpiscale = DPIUtils.ScaleFactor;
            if (sizes_ == null)
            {
                sizes_ = new Size[1] { new Size(32, 32) };
            }

            if (dpiscale != 1)
            {
                foreach (var s in sizes_)
                {
                    // Widths below 32 take images from the small preset strip.
                    var use = s.Width < 32 ? "Preset_SmallImages" : "Preset_LargeImages";

                    var n = new Size((int)Math.Round(s.Width * dpiscale, MidpointRounding.AwayFromZero),
                        (int)Math.Round(s.Height * dpiscale, MidpointRounding.AwayFromZero));

                    Add(new Icon(
                        new C1.Framework.C1BitmapIcon(
                        key, isOriginSize_ ? s : n, Color.Transparent, use, colorNum_)));
                }
                return;
            }

            foreach (var s in sizes_)
            {
                // No change size
                var use = s.Width < 32 ? "Preset_SmallImages" : "Preset_LargeImages";
                Add(new Icon(
                    new C1.Framework.C1BitmapIcon(
                    key, s, Color.Transparent, use, colorNum_)));
            }
        }


        /// <summary>
        /// Remove the icon.
        /// </summary>
        /// <param name="icon">The icon.</param>
        public void Remove(Icon icon)
        {
            // The wrapper is only removed when the native set actually held the icon, so the two
            // stay in step.
            if (this.NativeSet.Remove(icon.NativeIcon))
                this._icons.Remove(icon);
        }

        /// <summary>
        /// Clear all icons.
        /// </summary>
        public void Clear()
        {
            NativeSet.Clear();
            this._icons.Clear();
        }

        /// <summary>
        /// Replace the icons with those of another set.
        /// </summary>
        internal void SetIcon(IconSet icons)
        {
            Clear();
            AddAll(icons);
        }

        /// <summary>
        /// Replace the icons with the other set's first icon of the given width.
        /// </summary>
        internal void SetIcon(IconSet icons, int size)
        {
            Clear();
            AddBySize(icons, size);
        }

        /// <summary>
        /// Replace the icons with the other set's large icon.
        /// </summary>
        internal void SetLargeIcon(IconSet icons)
        {
            SetIcon(icons, RibbonIconItem.LargeIconSize);
        }

        /// <summary>
        /// Replace the icons with the other set's first icon of each given width (the widths scaled by DPI, as the
        /// loaded icons are).
        /// </summary>
        internal void CopyImages(IconSet icons, Size[] sizes)
        {
            Clear();
            foreach (var size in sizes)
                AddBySize(icons, (int)Math.Round(size.Width * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Replace the icons with a preset image (its index in the preset strips) in the given sizes.
        /// </summary>
        internal void SetIcon(string key, int imageIndex, object sizes, bool isOriginSize)
        {
            Clear();
            AddPresetIcons(key, imageIndex, sizes as Size[], isOriginSize);
        }

        /// <summary>
        /// Get a number of icons.
        /// </summary>
        public int Count => this._icons.Count;

        /// <summary>
        /// Get the icon.
        /// </summary>
        /// <param name="index">The icon index to get.</param>
        public Icon this[int index] => this._icons[index];

        internal C1.Framework.IconSet NativeSet
        {
            get { return this._nativeSet; }
            private set { this._nativeSet = value; }
        }


        /// <summary>
        /// Add the icons.
        /// </summary>
        /// <param name="resPath">Resource path.</param>
        /// <param name="sizes">The sizes of icons to add.</param>
        /// <param name="useOriginSize">Whether the icons keep the unscaled sizes.</param>
        internal void AddFromResources(string resPath, Size[] sizes, bool useOriginSize = false)
        {
            var dpiscale = DPIUtils.ScaleFactor;
            var asm = typeof(RibbonBar).Assembly;

            if (dpiscale != 1)
            {
                foreach (var sz in sizes)
                {
                    var size_ = new Size((int)Math.Round(sz.Width * dpiscale, MidpointRounding.AwayFromZero),
                        (int)Math.Round(sz.Height * dpiscale, MidpointRounding.AwayFromZero));
                    // The icon is loaded at the device size so it is not stretched afterwards. The
                    // recorded size can stay logical when useOriginSize is set.
                    var image = DPIUtils.GetIcon(asm, resPath, size_.Width, size_.Height).ToBitmap();
                    Add(Icon.FromImage(useOriginSize ? sz : size_, Color.Empty, image));
                }
                return;
            }

            foreach (var sz in sizes)
            {
                var image = DPIUtils.GetIcon(asm, resPath, sz.Width, sz.Height).ToBitmap();
                Add(Icon.FromImage(sz, Color.Empty, image));
            }
        }
    }// IconSet
}
