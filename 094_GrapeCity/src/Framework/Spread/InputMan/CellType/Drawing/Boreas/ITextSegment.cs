/*
 * Describes a span of text by its TextRange and an integer attribute.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal interface ITextSegment
    {
        TextRange Range { get; }
        int Attribute { get; }
    }
}
