/*
 * Base IBehavior whose event handlers all do nothing, so a subclass overrides only the events it
 * reacts to. Every behavior belongs to the BehaviorsGroup given at construction.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Win;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal abstract class BehaviorBase : IBehavior
	{
		private readonly BehaviorsGroup _group;

		protected BehaviorBase(BehaviorsGroup group)
		{
			// A null group throws here, so Group is never null on a built instance.
			if (group == null)
				throw new System.ArgumentNullException(nameof(group));
			_group = group;
		}

		public BehaviorsGroup Group => _group;

		public virtual void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
		}
		public virtual void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
		}
		public virtual void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{

		}
		public virtual void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
		}
		public virtual void OnDragEnter(BehaviorDragEventArgs e)
		{
		}
		public virtual void OnDragOver(BehaviorDragEventArgs drgevent)
		{
		}
		public virtual void OnGiveFeedback(BehaviorGiveFeedbackEventArgs e)
		{
		}
		public virtual void OnDragLeave(BehaviorEventArgs e)
		{
		}
		public virtual void OnDragDrop(BehaviorDragEventArgs drgevent)
		{
		}
		public virtual void OnCommandKey(BehaviorCommandKeyArgs e)
		{
		}
		public virtual void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
		}
		public virtual void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
		}
	}
}
