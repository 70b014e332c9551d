/*
 * After the default drag-enter handling, a drag that DragDropInfo reports as non-surface makes the
 * container glyph's component the logical selection.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	public class LogicalSelectionBehavior : DefaultControlBehavior
	{
		public override void OnDragEnter(Glyph g, DragEventArgs e)
		{
			base.OnDragEnter(g, e);
			var input = new DragDropInfo(this, g, e, false);
			if (input.IsNonSurfaceDragDrop)
				input.NotificationService.SetLogicalSelection(input.ContainerGlyph.Component);
		}
	}
}
