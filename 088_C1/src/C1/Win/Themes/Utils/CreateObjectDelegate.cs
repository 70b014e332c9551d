/*
 * A parameterless delegate that returns a newly made object, hidden from the editor's member
 * lists.
 */
using System.ComponentModel;

namespace C1.Win.Themes.Utils
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal delegate object CreateObjectDelegate();
}
