using System;

namespace GrapeCity.Viewer.Common.Model
{
	public enum MouseMode
	{
		/// <summary>
		/// Marked obsolete as an error, so any use fails to compile; it still holds 0, so an unset
		/// value equals Default and Pan is 1.
		/// </summary>
		[Obsolete("Use Pan instead", true)]
        Default,
		/// <summary>
		/// Mouse works in pan mode
		/// </summary>
        Pan,
        /// <summary>
        /// Mouse works in copy selection taking an "snapshots"
        /// </summary>
		Snapshot,
		/// <summary>
		/// Mouse works in copy selection mode
		/// </summary>
        CopySelect
    }
}
