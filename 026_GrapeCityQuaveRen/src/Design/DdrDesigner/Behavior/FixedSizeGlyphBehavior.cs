/*
 * Declares a drag-drop event handler delegate and two fixed-size glyph modes: height only, or
 * width and height.
 */
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	public delegate void BehaviorDragDropEventHandler(object sender, BehaviorDragDropEventArgs e);

	public enum FixedSizeGlyphBehavior
	{
		AdjustOnlyHeight,
		AdjustWidthAndHeight
	}
}
