/*
 * Select is 0, so HasFlag(Select) is always true; test it with equality instead.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    [Flags]
    public enum MouseMode
    {
        Select = 0,
        Pan = 1
    }
}
