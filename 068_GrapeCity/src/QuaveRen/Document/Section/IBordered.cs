using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// <para>Represents an object with a location.
    /// </para>
    /// </summary>
    public interface IBordered
    {
        /// <summary>
        /// Hidden from IntelliSense, though the interface itself is not.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        RectangleF Bounds { get; }
    }
}
