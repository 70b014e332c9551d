/*
 * Immutable event data pairing a corner with an on/off flag, both set once in the constructor and
 * exposed read-only.
 */
using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	internal sealed class CornerRoundingHandlerEventArgs : EventArgs
	{
		private readonly CornerType _cornerType;
		private readonly bool _enabled;

		/// <summary>
		/// Stores the arguments without checking them, so any CornerType value, even one outside
		/// the enum's named members, is kept as given.
		/// </summary>
		public CornerRoundingHandlerEventArgs(CornerType cornerType, bool enabled)
		{
			_cornerType = cornerType;
			_enabled = enabled;
		}

		public CornerType CornerType { get { return _cornerType; } }

		public bool Enabled { get { return _enabled; } }
	}
}
