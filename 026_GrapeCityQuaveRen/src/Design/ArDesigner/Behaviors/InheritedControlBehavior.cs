using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	/// <summary>
	/// Prevents removed controls from edit
	/// </summary>
	internal sealed class InheritedControlBehavior : SectionBehaviorBase
	{
		private bool _captured;

		public InheritedControlBehavior(SurfaceItems.SectionSurface surface)
			: base(surface)
		{
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			// A disabled item swallows the press and holds capture until mouse up, so it cannot be
			// selected.
			if (SurfaceItem.IsDisabled)
			{
				// capture click to prevent this control selection
				Group.Capture(this, true);
				_captured = true;
				e.Handled = true;
			}
		}

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			// Moves are consumed while captured so no drag-select or move starts from a disabled
			// item.
			if (_captured || SurfaceItem.IsDisabled)
				e.Handled = true;
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (_captured)
			{
				Group.Release(this);
				_captured = false;
				e.Handled = true;
			}
		}

		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			// No dragging for removed control
			if (SurfaceItem.IsDisabled)
			{
				e.Effect = DragDropEffects.None;
				e.Handled = true;
			}
		}

		public override void OnDragOver(BehaviorDragEventArgs drgevent)
		{
			// We do not need to set effect to None, because OnDragEnter sets this
			// do nothing for inherited control
			if (SurfaceItem.IsInherited)
				drgevent.Handled = true;
		}
	}
}
