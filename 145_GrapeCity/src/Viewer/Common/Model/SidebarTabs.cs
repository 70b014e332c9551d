/*
 * Sidebar tabs as bit flags that combine with bitwise OR, for example Toc | Search = 5.
 */
using System;

namespace GrapeCity.Viewer.Common.Model
{
	[Flags]
	public enum SidebarTabs
	{
		Toc = 0x1,
		Thumbs = 0x2,
		Search = 0x4,
		Parameters = 0x8,
	}
}
