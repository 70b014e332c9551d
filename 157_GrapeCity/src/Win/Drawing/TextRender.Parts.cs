using System.Drawing;

namespace GrapeCity.Win.Drawing
{
    using q = GrapeCity.Win.Calendar.Private.NativeMethods.GDI32;

    // The rest of TextRender's partial classes, written from their callers: the members their interfaces and base class
    // require, done as their siblings in TextRender.cs do them.
    internal partial class TextRender
    {
        internal partial class HotkeyEffect
        {
            private partial class HotkeyEffectPainter
            {
                /// <summary>
                /// Draws the hotkey text through the default painter in the effect's colour (an empty colour keeps the
                /// current text colour), then puts the device context's text colour back.
                /// </summary>
                public void Draw(object context, Rectangle bounds, object paintingTarget)
                {
                    if (paintingTarget == null || !(context is IDeviceContext)) return;

                    if (_effect.Color.IsEmpty)
                    {
                        _sit.DefaultPainter.Draw(context, bounds, paintingTarget);
                        return;
                    }
                    System.IntPtr hdc = (context as IDeviceContext).Handle;
                    int color = q.GetTextColor(hdc);
                    q.SetTextColor(hdc, ColorTranslator.ToWin32(_effect.Color));
                    _sit.DefaultPainter.Draw(context, bounds, paintingTarget);
                    q.SetTextColor(hdc, color);
                }
            }
        }

        internal partial class ImageGlyph
        {
            /// <summary>Draws the image at the top left of the bounds in its glyph size, as IconGlyph draws its icon.</summary>
            public void Draw(object context, Rectangle bounds)
            {
                if (context is IDeviceContext && _image != null)
                {
                    using (Graphics graphics = Graphics.FromHdc((context as IDeviceContext).Handle))
                    {
                        graphics.DrawImage(_image, new Rectangle(bounds.Location, _size));
                    }
                }
            }
        }

        internal partial class SimpleTools
        {
            internal partial class PureTextWordParser
            {
                /// <summary>The segment that starts at offset (its length is not needed by this caller).</summary>
                public override object Parse(string s, int offset)
                {
                    int usedLength;
                    return Parse(s, offset, out usedLength);
                }
            }
        }
    }
}
