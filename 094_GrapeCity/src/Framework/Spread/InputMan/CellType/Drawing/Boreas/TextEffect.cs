/*
 * Lists text rendering styles: flat, inset, raised, and lighter inset and raised.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    [Serializable]
    internal enum TextEffect
    {
        Flat,
        Inset,
        Raised,
        InsetLite,
        RaisedLite
    }
}
