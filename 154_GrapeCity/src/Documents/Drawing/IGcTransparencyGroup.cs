using System.ComponentModel;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// A separate drawing surface that can be cleared and drawn into again.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IGcTransparencyGroup
    {
        /// <summary>
        /// Gets the <see cref="GcGraphics"/> object that provides drawing capabilities.
        /// </summary>
        GcGraphics Graphics { get; }

        /// <summary>
        /// Clears the current graphics on this GcTransparencyGroup image.
        /// </summary>
        void Clear();
    }
}
