using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    /// <summary>
    /// Behavior for overlay glyphs that must never act as drop targets and keep the default cursor.
    /// </summary>
    public class TransparentBehavior : Behavior
    {
        /// <summary>Gets default Cursor for current behavior.</summary>
        /// <value>default Cursor.</value>
        public override Cursor Cursor
        {
            get { return Cursors.Default; }
        }

        /// <summary>Notifies that a drag operation moves over the glyph.</summary>
        /// <param name="glyph"><see cref="Glyph"/> that is currently being dragged over.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> of the drag over event.</param>
        public override void OnDragOver(Glyph glyph, DragEventArgs e)
        {
            if (e == null)
                return;
            // Refusing the drop so dragging across the overlay shows the no-drop effect.
            e.Effect = DragDropEffects.None;
        }
    }
}
