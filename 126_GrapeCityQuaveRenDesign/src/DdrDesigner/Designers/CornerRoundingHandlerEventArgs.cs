using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Contains information about rounding corner handler event's arguments 
	/// </summary>
	internal sealed class CornerRoundingHandlerEventArgs : EventArgs
	{
		/// <summary>
		/// Fields are readonly, so a handler cannot change the corner or enabled state seen by
		/// later handlers of the same event.
		/// </summary>
		private readonly CornerType _cornerType;
		private readonly bool _enabled;

		/// <summary>
		/// Initializes a new instance of the <see cref="CornerRoundingHandlerEventArgs"/> class,
		/// </summary>
		/// <param name="cornerType">Rounding handler's corner type</param>
		/// <param name="enabled">Is handler enabled</param>
		public CornerRoundingHandlerEventArgs(CornerType cornerType, bool enabled)
		{
			_cornerType = cornerType;
			// Only the flag is stored, and the handle itself is not touched here.
			_enabled = enabled;
		}

		/// <summary>
		/// Gets rounding handler's corner type
		/// </summary>
		public CornerType CornerType => _cornerType;

		/// <summary>
		/// Gets rounding handler is enabled
		/// </summary>
		public bool Enabled => _enabled;
	}
}
