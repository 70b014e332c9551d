/*
 * Parses a whole string into an enumerator, or one position of it into a single object.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal interface ITextParser
    {
        IEnumerator Parse(string text);
        object Parse(string text, int position);
    }
}
