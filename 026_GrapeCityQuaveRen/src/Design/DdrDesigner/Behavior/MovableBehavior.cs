/*
 * Behavior bound to one report item designer that shows the SizeAll cursor only when that
 * designer's glyph can be moved and is on the active layer, and the base cursor otherwise.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	internal class MovableBehavior : DefaultControlBehavior
	{
		private readonly ReportItemDesigner _designer;

		public MovableBehavior(ReportItemDesigner designer)
		{
			_designer = designer;
		}

		public override Cursor Cursor
		{
			get
			{
				if (!CanMoveGlyph(_designer.ControlGlyph) || !Utils.IsActiveLayerItem(_designer.ControlGlyph))
					return base.Cursor;
				return Cursors.SizeAll;
			}
		}

	}
}
