/*
 * Consumes mouse and drag input aimed at a section surface item that is disabled or inherited, so
 * the designer does not act on it. A press on a disabled item captures the behavior group, and the
 * next release frees it. The _captured flag carries that state between the two calls, and moves
 * are consumed while the capture holds.
 */
using GrapeCity.QuaveRen.Core.Drawing;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class InheritedControlBehavior : SectionBehaviorBase
	{
		public InheritedControlBehavior(SectionSurface surface) : base(surface)
		{
		}

		private bool _captured;

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (SurfaceItem.IsDisabled)
			{
				Group.Capture(this, true);
				_captured = true;
				e.Handled = true;
			}
		}

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			// Moves stay handled while captured, even if the item is no longer disabled partway
			// through the press.
			if (_captured || SurfaceItem.IsDisabled)
				e.Handled = true;
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			// A release without an earlier capturing press passes through unhandled.
			if (_captured)
			{
				Group.Release(this);
				_captured = false;
				e.Handled = true;
			}
		}

		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			if (SurfaceItem.IsDisabled)
			{
				e.Effect = DragDropEffects.None;
				e.Handled = true;
			}
		}

		public override void OnDragOver(BehaviorDragEventArgs drgevent)
		{
			if (SurfaceItem.IsInherited)
				drgevent.Handled = true;
		}
	}
}
