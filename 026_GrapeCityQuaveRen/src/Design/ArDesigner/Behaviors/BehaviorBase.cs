/*
 * Base for designer behaviors: stores the BehaviorsGroup, rejecting null, and implements every
 * IBehavior callback as an empty virtual method. A subclass overrides only the mouse, drag,
 * keyboard or command events it handles and ignores the rest.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal abstract class BehaviorBase : IBehavior
	{
		private readonly BehaviorsGroup _group;

		protected BehaviorBase(BehaviorsGroup group)
		{
			if (group == null)
				throw new ArgumentNullException("group");

			_group = group;
		}

		/// <summary>
		/// Fixed at construction and never null.
		/// </summary>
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

		public virtual void OnKeyDown(KeyEventArgs e)
		{
		}

		public virtual void OnKeyUp(KeyEventArgs e)
		{
		}
	}
}
