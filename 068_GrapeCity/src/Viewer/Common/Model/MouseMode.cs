/*
 * Mouse modes; Obsolete with true makes any use of Default a compile error.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;

    public enum MouseMode
    {
        [Obsolete("Use Pan instead", true)]
        Default,
        Pan,
        Snapshot,
        CopySelect
    }
}
