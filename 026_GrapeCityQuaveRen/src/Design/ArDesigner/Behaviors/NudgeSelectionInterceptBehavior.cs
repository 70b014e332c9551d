/*
 * Lets outside code observe mouse presses on the surface: once the base handling has run,
 * MouseDown is raised with the same event arguments.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class NudgeSelectionInterceptBehavior : BehaviorBase
	{
	    public event EventHandler MouseDown;

		public NudgeSelectionInterceptBehavior(BehaviorsGroup group)
			: base(group)
		{
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
		    base.OnMouseDown(glyph, e);
            MouseDown?.Invoke(this,e);
		}
	}
}
