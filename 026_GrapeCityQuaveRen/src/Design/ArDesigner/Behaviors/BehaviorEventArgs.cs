/*
 * Base arguments for behavior events, with a Handled flag that later handlers can read once an
 * earlier one claims the event.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorEventArgs : EventArgs
	{
		bool _isHandled;
		private static readonly BehaviorEventArgs _empty = new BehaviorEventArgs();

		public BehaviorEventArgs()
		{
		}

		public bool Handled
		{
			get { return this._isHandled; }
			// OR-assignment makes Handled one-way: false cannot undo a true.
			set { _isHandled |= value; }
		}

		/// <summary>
		/// One shared instance; because Handled is sticky, setting it here affects every later
		/// user.
		/// </summary>
		public static BehaviorEventArgs Empty
		{
			get { return _empty; }
		}
	}
}
