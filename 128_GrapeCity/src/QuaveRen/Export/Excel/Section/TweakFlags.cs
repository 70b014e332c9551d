using System;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
	/// <summary>
	/// Layout tweaks of the section Excel export (<see cref="Internal.SheetLayoutOptions"/>); each bit switches one
	/// off. Written from its callers.
	/// </summary>
	[Flags]
	internal enum TweakFlags
	{
		None = 0,
		IgnoreColors = 1,
	}
}
