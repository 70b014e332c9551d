/*
 * Measures and draws text, tab runs and glyphs directly on a GDI device context, and supplies
 * styles and text effects that change how that text looks. The text measurer and painter, the two
 * styles and the icon glyph's drawing use native GDI calls on the Handle of an IDeviceContext, and
 * do nothing or return Size.Empty for any other context. The two effects do not draw by
 * themselves. Apply inserts a painter into the context's painter chain through a PainterSit, and
 * that painter draws the text one or more times through the sit's DefaultPainter. Restore takes
 * the painter out of the chain again.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    /// <summary>
    /// Measures obj.ToString() in the font currently selected into the device context; a null
    /// object or a context that is not an IDeviceContext gives Size.Empty.
    /// </summary>
    internal class NormalTextMeasurer : IMeasurer
    {
        public Size Measure(
            object context,
            object obj)
        {
            if (obj == null)
            {
                return Size.Empty;
            }
            string text = obj.ToString();

            if (context is IDeviceContext)
            {
                NativeMethods.SIZE sz = new NativeMethods.SIZE();
                // GetTextExtentPoint32 fills sz with the width and height of the string in the
                // current font; if the call fails, sz keeps its zero values and a 0 by 0 size is
                // returned.
                UnsafeNativeMethods.GetTextExtentPoint32((context as IDeviceContext).Handle, text, text.Length, ref sz);
                return new Size(sz.cx, sz.cy);
            }
            return Size.Empty;
        }
    }

    /// <summary>
    /// Writes obj.ToString() at the point (bounds.Left, bounds.Top) with the device context's
    /// current font and text color; the width and height of bounds are not used.
    /// </summary>
    internal class NormalTextPainter : IPainter
    {
        public void Draw(
            object context,
            System.Drawing.Rectangle bounds,
            object obj)
        {
            if (obj == null)
            {
                return;
            }
            string text = obj.ToString();

            if (context is IDeviceContext)
            {
                UnsafeNativeMethods.TextOut(
                    (context as IDeviceContext).Handle,
                    bounds.Left,
                    bounds.Top,
                    text,
                    text.Length);
            }
        }
    }

    /// <summary>
    /// Draws nothing for any input.
    /// </summary>
    internal class EmptyPainter : IPainter
    {
        public void Draw(
            object context,
            System.Drawing.Rectangle bounds,
            object obj)
        {
        }
    }

    /// <summary>
    /// Measures the horizontal distance covered by a run of tabs that starts at CurrentWidth, where
    /// tab stops repeat in a cycle whose step widths come from the tabSize array.
    /// </summary>
    internal class TabMeasurer : IMeasurer
    {
        /// <summary>
        /// The position where the tab run starts; Measure reads it on every call, and it can be
        /// changed through CurrentWidth between calls.
        /// </summary>
        private int _currentWidth;

        /// <summary>
        /// Gets tab size.
        /// </summary>		
        private int[] _tabSize;

        public TabMeasurer(
            int currentWidth,
            int[] tabSize)
        {
            _currentWidth = currentWidth;
            _tabSize = tabSize;
        }

        public int CurrentWidth
        {
            set
            {
                _currentWidth = value;
            }
            get
            {
                return _currentWidth;
            }
        }

        public Size Measure(
            object context,
            object obj)
        {
            if (obj == null)
            {
                return Size.Empty;
            }
            // Every character of the string counts as one tab, whatever it is; an empty string
            // gives Size.Empty.
            int tabCount = obj.ToString().Length;
            
            if (tabCount == 0)
            {
                return Size.Empty;
            }

            // Only the height is taken from measuring one space in the current font, and the width
            // is replaced below; with a context that is not a device context the height is 0.
            Size size = new NormalTextMeasurer().Measure(context, " ");

            // The total is the length of one cycle; tabSize must sum to a positive total because
            // the modulo below divides by it.
            int total = 0;

            for (int i = 0; i < _tabSize.Length; i++)
            {
                total += _tabSize[i];
            }

            // n becomes the offset of the start position past the last stop it has passed, and k
            // the index of the step that contains it. Example: tabSize {4, 8} gives stops at 4,
            // 12, 16, 24, and so on; CurrentWidth 14 gives n = 14 % 12 = 2, and since 4 > 2, k = 0
            // with n = 2.
            int n = _currentWidth % total;
            int k = 0;
            for (int i = 0; i < _tabSize.Length; i++)
            {
                if (_tabSize[i] > n)
                {
                    k = i;
                    break;
                }
                n -= _tabSize[i];
            }
            // Starting at -n makes the first tab cover only the rest of step k. In the example,
            // width goes -2, then +4, then +8, reaching 10 after two tabs and ending with k = 2.
            int width = -n;
            int j;
            for (j = 0; k < _tabSize.Length && j < tabCount; j++, k++)
            {
                width += _tabSize[k];
            }
            // When tabs remain after the end of the cycle is reached, whole cycles are added in
            // one step and tabCount is cut so the last loop adds only the leftover tabs from step
            // 0. In the example one tab remains: 1 / 2 = 0 whole cycles, tabCount stays 3, and the
            // loop below adds 4, so the width is 14 and the position moves from 14 to the stop at
            // 28.
            if (j < tabCount)
            {
                width += (total * ((tabCount - j) / _tabSize.Length));
                tabCount = (j + ((tabCount - j) % _tabSize.Length));
            }

            for (k = 0; k < _tabSize.Length && j < tabCount; j++, k++)
            {
                width += _tabSize[k];
            }

            size.Width = width;
            return size;
        }
    }

    /// <summary>
    /// Selects the wrapped font's handle into the device context so later text calls use it; the
    /// font selected before is discarded, not returned.
    /// </summary>
    internal class FontStyle : IStyle
    {
        private Gdi.Font _font;

        public FontStyle(
            Gdi.Font font)
        {
            _font = font;
        }

        public void Apply(
            object context)
        {
            if (context is IDeviceContext)
            {
                UnsafeNativeMethods.SelectObject((context as IDeviceContext).Handle, _font.Handle);
            }
        }
    }

    /// <summary>
    /// Sets the device context's text color to the wrapped color, converted to a Win32 color value;
    /// the previous color is not kept.
    /// </summary>
    internal class ColorStyle : IStyle
    {
        private Color _color;

        public ColorStyle(
            Color color)
        {
            _color = color;
        }

        public void Apply(
            object context)
        {
            if (context is IDeviceContext)
            {
                UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_color));
            }
        }
    }

    /// <summary>
    /// Draws text flat, inset or raised by painting offset copies in ShadowColor and LightColor
    /// before the normal pass. The public offsets and colors are read on every draw, so changing
    /// them also affects painters already applied.
    /// </summary>
    internal class EmpaisticEffect : IEffect
    {
        public TextEffect TextEffect;
        public int XOffset = 1;
        public int YOffset = 1;
        public Color LightColor = Color.White;
        public Color ShadowColor = Color.Gray;

        public EmpaisticEffect(
            TextEffect textEffect)
        {
            this.TextEffect = textEffect;
        }

        /// <summary>
        /// Returns a painter that is already inserted into the context's painter chain on the
        /// Effect layer at ChainOrder.High; calling Restore on it removes it. If the context is not
        /// an IPainterChain, nothing is inserted.
        /// </summary>
        public IRestorable Apply(
            object context)
        {
            return new EmpaisticEffectPainter(this, context);
        }

        private class EmpaisticEffectPainter : IPainter, IRestorable
        {
            private PainterSit _sit;
            private EmpaisticEffect _effect;

            public EmpaisticEffectPainter(
                EmpaisticEffect effect,
                object context)
            {
                _effect = effect;
                // Pointing the sit's Painter at this object makes the chain call Draw here, while
                // _sit.DefaultPainter reaches the element below this one in the chain.
                _sit = new PainterSit(context, DisplayLayer.Effect, ChainOrder.High);
                _sit.Painter = this;
            }

            #region IPainter Members
            public void Draw(
                object context,
                System.Drawing.Rectangle bounds,
                object obj)
            {
                if (obj == null || (!(context is IDeviceContext)))
                {
                    return;
                }

                // A TextEffect value outside the five cases draws nothing, not even the plain
                // text.
                switch (_effect.TextEffect)
                {
                    case TextEffect.Flat:
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        break;
                    case TextEffect.Inset:
                        // Inset saves the current text color, draws the shadow copy one offset up
                        // and left, draws the light copy one offset down and right, then draws the
                        // text in its own color. With the default offsets of 1 the copies land at
                        // (-1,-1) and (+1,+1), and the three Offset calls add up to zero, so the
                        // last pass uses the original bounds.
                        int color = UnsafeNativeMethods.GetTextColor((context as IDeviceContext).Handle);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_effect.ShadowColor));
                        bounds.Offset(-_effect.XOffset, -_effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_effect.LightColor));
                        bounds.Offset(_effect.XOffset + _effect.XOffset, _effect.YOffset + _effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, color);
                        bounds.Offset(-_effect.XOffset, -_effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        break;
                    case TextEffect.Raised:
                        // Raised mirrors Inset: the shadow goes down and right, the light goes up
                        // and left, and then the text is drawn in its saved color at its original
                        // place.
                        int color2 = UnsafeNativeMethods.GetTextColor((context as IDeviceContext).Handle);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_effect.ShadowColor));
                        bounds.Offset(_effect.XOffset, _effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_effect.LightColor));
                        bounds.Offset(-_effect.XOffset - _effect.XOffset, -_effect.YOffset - _effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, color2);
                        bounds.Offset(_effect.XOffset, _effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        break;
                    case TextEffect.InsetLite:
                        // The Lite variants draw only the light copy before the final pass at the
                        // original bounds: down and right for InsetLite, up and left for
                        // RaisedLite.
                        int color3 = UnsafeNativeMethods.GetTextColor((context as IDeviceContext).Handle);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_effect.LightColor));
                        bounds.Offset(_effect.XOffset, _effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, color3);
                        bounds.Offset(-_effect.XOffset, -_effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        break;
                    case TextEffect.RaisedLite:
                        int color4 = UnsafeNativeMethods.GetTextColor((context as IDeviceContext).Handle);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_effect.LightColor));
                        bounds.Offset(-_effect.XOffset, -_effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, color4);
                        bounds.Offset(_effect.XOffset, _effect.YOffset);
                        _sit.DefaultPainter.Draw(context, bounds, obj);
                        break;
                }
            }

            /// <summary>
            /// Removes this painter from the chain it joined; after that the sit forwards to no
            /// element.
            /// </summary>
            public void Restore()
            {
                _sit.Dispose();
            }
            #endregion
        }
    }

    /// <summary>
    /// Draws text underlined and, when Color is not empty, in that color, by inserting a painter on
    /// the Fore layer at ChainOrder.High.
    /// </summary>
    internal class HotkeyEffect : IEffect
    {
        public Color Color = Color.Empty;

        public HotkeyEffect(
            Color color)
        {
            this.Color = color;
        }

        public IRestorable Apply(
            object context)
        {
            return new HotkeyEffectPainter(this, context);
        }

        private class HotkeyEffectPainter : IPainter, IRestorable
        {
            private PainterSit _sit;
            private HotkeyEffect _effect;

            public HotkeyEffectPainter(
                HotkeyEffect effect,
                object context)
            {
                _effect = effect;
                _sit = new PainterSit(context, DisplayLayer.Fore, ChainOrder.High);
                _sit.Painter = this;
            }

            #region IPainter Members
            public void Draw(
                object context,
                System.Drawing.Rectangle bounds,
                object obj)
            {
                if (obj == null || (!(context is IDeviceContext)))    
                {
                    return;
                }

                NativeMethods.LOGFONT lf = new NativeMethods.LOGFONT();
                // The font currently selected into the device context is read back into a LOGFONT
                // so that an underlined copy can be made; if no font is selected, nothing is
                // drawn.
                IntPtr oldFont = UnsafeNativeMethods.GetCurrentObject((context as IDeviceContext).Handle,
                                                             NativeMethods.OBJ_FONT);
                if (oldFont == IntPtr.Zero)
                {
                    return;
                }
                UnsafeNativeMethods.GetObject(oldFont, Marshal.SizeOf(typeof(NativeMethods.LOGFONT)), ref lf);
                IntPtr newFont = IntPtr.Zero;
                // A new font is created and selected only when the current font is not already
                // underlined; oldFont then holds the font it replaced, so that font can be put
                // back.
                if (lf.lfUnderline == 0)
                {
                    lf.lfUnderline = 1;
                    newFont = UnsafeNativeMethods.CreateFontIndirect(ref lf);
                    oldFont = UnsafeNativeMethods.SelectObject((context as IDeviceContext).Handle, newFont);
                }

                // SetTextColor returns the previous color, which is kept and restored after
                // drawing; an empty Color leaves the text color alone.
                int color = 0;
                if (!_effect.Color.IsEmpty)
                {
                    color = UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, ColorTranslator.ToWin32(_effect.Color));
                }

                _sit.DefaultPainter.Draw(context, bounds, obj);

                // The temporary font is deselected before DeleteObject, because a GDI object
                // should not be deleted while it is still selected into a device context.
                if (newFont != IntPtr.Zero)
                {
                    UnsafeNativeMethods.SelectObject((context as IDeviceContext).Handle, oldFont);
                    UnsafeNativeMethods.DeleteObject(newFont);
                }
                if (!_effect.Color.IsEmpty)
                {
                    UnsafeNativeMethods.SetTextColor((context as IDeviceContext).Handle, color);
                }
            }

            public void Restore()
            {
                _sit.Dispose();
            }
            #endregion
        }
    }

    /// <summary>
    /// Measure returns the size given at construction, which defaults to the image's own size.
    /// </summary>
    internal class ImageGlyph : IGlyph
    {
        private Image _image;
        private Size _size;

        public ImageGlyph(
            Image image)
            : this(image, image.Size)
        {
        }

        public ImageGlyph(
            Image image,
            Size size)
        {
            _image = image;
            _size = size;
        }

        public Size Measure(
            object context)
        {
            return _size;
        }

        public void Draw(
            object context,
            Rectangle bounds)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Measures as the icon's size and draws the icon with its top-left corner at (bounds.Left,
    /// bounds.Top) when the context is an IDeviceContext.
    /// </summary>
    internal class IconGlyph : IGlyph
    {
        private Icon _icon;

        public IconGlyph(
            Icon icon)
        {
            _icon = icon;
        }

        public Size Measure(
            object context)
        {
            return _icon.Size;
        }

        public void Draw(
            object context,
            Rectangle bounds)
        {
            if (context is IDeviceContext)
            {
                UnsafeNativeMethods.DrawIcon((context as IDeviceContext).Handle, bounds.Left, bounds.Top, _icon.Handle);
            }
        }
    }
}
