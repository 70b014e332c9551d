using System;
using System.IO;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// An editor control on a property page that checks its own input: it reports a value it can't take
    /// (<see cref="ErrorRaised"/>, shown by the page's error provider) and when the input is right again
    /// (<see cref="ErrorDisappered"/>).
    /// </summary>
    internal interface IInnerError
    {
        event EventHandler<ErrorEventArgs> ErrorRaised;

        event EventHandler ErrorDisappered;
    }
}
