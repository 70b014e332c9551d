/*
 * Draws and measures a stack of text lines inside a rectangle. Subclasses override _lines, the
 * alignments, wrapping and _applyStyle. Measuring and rendering both apply the style inside a
 * beginTransform/restoreTransform pair before measuring, so sizes are taken with the same style
 * the text is drawn in. Null or empty lines take no space and are not drawn.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    internal class _TextView : _RectangleView
    {
        private List<string> ___lines;

        public _TextView(List<string> lines)
        {
            this.___lines = lines;
        }

        protected virtual HAlign _hAlign()
        {
            return HAlign.Center;
        }
        protected virtual VAlign _vAlign()
        {
            return VAlign.Middle;
        }
        protected virtual bool _wrap()
        {
            return false;
        }
        protected virtual List<string> _lines()
        {
            return this.___lines;
        }

        protected override void _layoutInnerContent(IRender engine, RectangleF rectangle)
        {
        }

        protected override void _renderInnerContent(_RenderContext context, RectangleF rectangle)
        {
            IRender engine = context._render();
            engine.beginTransform();
            this._applyStyle(engine);
            // When true, text wraps at the rectangle width for both measuring and drawing.
            bool typeOfLines = this._wrap();

            rectangle = rectangle.clone();

            SizeF size = new SizeF(0, 0);

            // The first pass totals the height of all lines so the block can be placed vertically
            // as a whole.
            foreach (string it in this._lines())
            {
                if (it != null && it.Length > 0)
                {
                    var size0 = engine.measureMultipleStrings(it, rectangle.Width, typeOfLines ? "Wrap" : "None");
                    size.Height += size0.Height;
                }
            }

            // Moves the block's top edge. Top keeps it where it is, Bottom puts the block's bottom
            // on the rectangle's bottom, and Middle or any other value centers the block. For
            // example, a rectangle at Y=10 with height 100 and text 40 tall gives Y=40 when
            // centered and Y=70 at the bottom.
            switch (this._vAlign())
            {
                case VAlign.Top:
                    break;
                case VAlign.Bottom:
                    {
                        rectangle.Y = rectangle.Bottom - size.Height;
                    }
                    break;
                case VAlign.Middle:
                default:
                    {
                        rectangle.Y = rectangle.Top + (rectangle.Height - size.Height) / 2;
                    }
                    break;
            }
            // The second pass draws each line at the current top, then moves down by that line's
            // measured height, so lines stack one below the other.
            foreach (string it in this._lines())
            {
                if (it != null && it.Length > 0)
                {

                    var size0 = engine.measureMultipleStrings(it, rectangle.Width, typeOfLines ? "Wrap" : "None");
                    switch (this._hAlign())
                    {
                        case HAlign.Left:
                            {
                                engine.drawMultipleStrings(it, rectangle, "Left", typeOfLines ? "Wrap" : "None");
                            }
                            break;
                        case HAlign.Right:
                            {
                                engine.drawMultipleStrings(it, rectangle, "Right", typeOfLines ? "Wrap" : "None");
                            }
                            break;
                        case HAlign.Center:
                        default:
                            {
                                engine.drawMultipleStrings(it, rectangle, "Center", typeOfLines ? "Wrap" : "None");
                            }
                            break;
                    }
                    rectangle.Y += size0.Height;

                }
            }

            engine.restoreTransform();
        }


        /// <summary>
        /// Reports the widest line as the width and the summed line heights as the height; for
        /// example, lines of 20x10 and 30x12 give 30x22.
        /// </summary>
        protected override SizeF _measureInnerContent(IRender engine, SizeF suggestedSize)
        {
            engine.beginTransform();
            this._applyStyle(engine);
            bool wrap = _wrap();

            var size = new SizeF(0, 0);

            foreach (var it in this._lines())
            {
                if (it != null && it.Length > 0)
                {

                    var size0 = engine.measureMultipleStrings(it, suggestedSize.Width, wrap ? "Wrap" : "None");
                    size.Height += size0.Height;

                    if (size.Width < size0.Width)
                    {
                        size.Width = size0.Width;
                    }
                }
            }
            engine.restoreTransform();
            return size;
        }
        protected virtual void _applyStyle(IRender engine)
        {
        }
    }
}
