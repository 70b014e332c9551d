/*
 * Base behavior event arguments with a Handled flag that, once set true, ignores later false
 * assignments.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal class BehaviorEventArgs : EventArgs
	{
		private bool _isHandled;
		/// <summary>
		/// Empty is one shared instance, so a Handled set on it stays set for everyone using Empty.
		/// </summary>
		private static readonly BehaviorEventArgs _empty = new BehaviorEventArgs();

		public static BehaviorEventArgs Empty => _empty;

		public bool Handled
		{
			get => _isHandled;
			set => _isHandled |= value;
		}
	}
}
