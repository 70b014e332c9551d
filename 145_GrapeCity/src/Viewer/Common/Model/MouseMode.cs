/*
 * Mouse modes, hidden from editors; referencing Default is a compile error, and Pan replaces it.
 */
using System;

namespace GrapeCity.Viewer.Common.Model
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum MouseMode
    {
        [Obsolete("Use Pan instead", true)]
        Default,
        Pan,
        Snapshot,
        CopySelect
    }

}
