/*
 * Wraps a WinForms drag event for behaviors by copying its data into a new instance and keeping
 * the original. Drop-effect changes are written back to the original, and a sticky Handled flag is
 * added.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorDragEventArgs : DragEventArgs
	{
		bool _isHandled;
		readonly DragEventArgs _base;

		/// <summary>
		/// The base constructor takes a copy of the original values, while _base keeps the original
		/// so later changes can reach the WinForms event.
		/// </summary>
		public BehaviorDragEventArgs(DragEventArgs args)
			: base(args.Data, args.KeyState, args.X, args.Y, args.AllowedEffect, args.Effect)
		{
			this._base = args;
		}

		public bool Handled
		{
			get { return this._isHandled; }
			// Sticky flag: once any handler sets true it stays true, and assigning false has no
			// effect.
			set { _isHandled |= value; }
		}

		public new DragDropEffects Effect
		{
			get { return base.Effect; }
			// Sets both the copy and the original, so the effect chosen by a behavior reaches the
			// original drag event.
			set { _base.Effect = base.Effect = value; }
		}

		public Point Location
		{
			get { return new Point(this.X, this.Y); }
		}
	}
}
