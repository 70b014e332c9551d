/*
 * Renders context menu item text with its height taken from the strip's first item, minus the
 * text's top offset counted twice; with no items the original height is kept.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.Win.Core
{
    /// <summary>
    /// Class for ContextMenu setting helper
    /// </summary>
    static class ContextMenuHelper
    {
        /// <summary>
        /// custom size renderer for context menu strip
        /// </summary>
        internal class CustomSizeToolStripProfessionalRenderer : ToolStripProfessionalRenderer
        {
            private ContextMenuStrip _strip;
            public CustomSizeToolStripProfessionalRenderer(ContextMenuStrip strip)
            {
                _strip = strip;
            }

            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                int textHeight = e.TextRectangle.Height;
                if(_strip.Items.Count > 0)
                {
                    // For example, a 22-pixel first item with text at Y 3 gives 22 - 6 = 16;
                    // Math.Max turns a negative result into 0.
                    textHeight = Math.Max(0, _strip.Items[0].Size.Height - 2 * e.TextRectangle.Y);
                }
                e.TextRectangle = new Rectangle(e.TextRectangle.Location, new Size(e.TextRectangle.Width, textHeight));
                base.OnRenderItemText(e);
            }
        }
    }
}
