/*
 * Sidebar tab flags with no zero member; for example Toc | Search is 0x5.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;

    [Flags]
    public enum SidebarTabs
    {
        Toc = 0x1,
        Thumbs = 0x2,
        Search = 0x4,
        Parameters = 0x8
    }
}
