/*
 * Pairs a TextRange with an arbitrary object attached to it.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal interface ITextAttachment
    {
        TextRange Range { get; }
        object AttachedObject { get; }
    }
}
