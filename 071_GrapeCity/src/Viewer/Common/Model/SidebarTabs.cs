/*
 * Flag bits, so tabs combine: Toc|Search equals 5.
 */
using System;

namespace GrapeCity.Viewer.Common.Model
{
	[Flags]
	public enum SidebarTabs
	{
		Toc = 1,
		Thumbs = 2,
		Search = 4,
		Parameters = 8
	}
}
