/*
 * Copies a DragEventArgs and keeps the original, so an effect set by a behavior reaches the
 * original args. Handled stays true once set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorDragEventArgs : DragEventArgs
	{
		private bool _isHandled;
		private readonly DragEventArgs _base;

		public BehaviorDragEventArgs(DragEventArgs args)
			: base(args.Data, args.KeyState, args.X, args.Y, args.AllowedEffect, args.Effect)
		{
			_base = args;
		}

		public new DragDropEffects Effect
		{
			get => base.Effect;
			// Writes both the copy and the original args, so the caller of the behavior sees the
			// chosen effect.
			set => _base.Effect = base.Effect = value;
		}

		public bool Handled
		{
			get => _isHandled;
			// OR-assignment makes Handled sticky: setting false after true leaves it true.
			set => _isHandled |= value;
		}

		public Point Location => new Point(X, Y);
	}
}
