using System;
using System.Drawing;
using GrapeCity.Win.Views.Documents;
using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The editor's painting: the background and text colours by state (disabled, active, read-only, as the editor's
    /// colour settings say), and the document's lines drawn inside the padding at the scroll point, the selection
    /// highlighted while focused (or always when HideSelection is off); an unfocused text too long for the box shows its
    /// ellipsis instead.
    /// </summary>
    internal partial class EditorView
    {
        protected override Color GetRenderedBackColor()
        {
            if (!Enabled)
                return DisabledBackColor;
            if (ContainsFocus && !ActiveBackColor.IsEmpty)
                return ActiveBackColor;
            if (ReadOnly && !ReadOnlyBackColor.IsEmpty)
                return ReadOnlyBackColor;
            return base.GetRenderedBackColor();
        }

        protected override Color GetRenderedForeColor()
        {
            if (!Enabled)
                return DisabledForeColor;
            if (ContainsFocus && !ActiveForeColor.IsEmpty)
                return ActiveForeColor;
            if (ReadOnly && !ReadOnlyForeColor.IsEmpty)
                return ReadOnlyForeColor;
            return base.GetRenderedForeColor();
        }

        /// <summary>Whether a text too long for the box shows its ellipsis: not while it is being edited (focused).</summary>
        protected virtual bool CanShowEllipsis()
        {
            return !Focused;
        }

        protected override void OnPaintControl(PaintEventArgs e)
        {
            base.OnPaintControl(e);
            Rectangle bounds = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            TextEditorDocument document = InnerDocument;
            document.ForeColor = GetRenderedForeColor();
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics graphics = e.Context.GdiGraphics;
            if (document.DrawEllipsis(graphics, !CanShowEllipsis(), bounds))
                return;
            var state = graphics.DeviceContext.Save();
            graphics.IntersectClip(bounds);
            graphics.TranslateTransform(bounds.Left - _viewPortLocation.X, bounds.Top - _viewPortLocation.Y);
            document.Draw(graphics, new Rectangle(_viewPortLocation, bounds.Size), Focused || !HideSelection, !Enabled);
            graphics.DeviceContext.Restore(state);
        }
    }
}
