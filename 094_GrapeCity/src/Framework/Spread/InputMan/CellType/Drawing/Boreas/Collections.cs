/*
 * Declares enumerators whose Expand returns another enumerator of the same kind; the extended one
 * also reports its integer index and can move to one.
 */
using System.Collections;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal interface ITreeEnumerator : System.Collections.IEnumerator
    {
        ITreeEnumerator Expand();
    }

    internal interface IExtendedTreeEnumerator : System.Collections.IEnumerator
    {
        int CurrentIndex { get; }
        bool MoveTo(int index);

        IExtendedTreeEnumerator Expand();
    }
}
