/*
 * Declares a public delegate type taking the raising object and a NameChangedEventArgs.
 */
using System.ComponentModel;

namespace GrapeCity.SharpCells.Implementation {
    /// <summary>
    /// Hides the type from editor completion lists; code can still use it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public delegate void NameChangedEventHandler(object source, NameChangedEventArgs e);
}
