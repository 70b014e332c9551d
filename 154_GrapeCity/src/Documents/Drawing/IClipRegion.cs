using System;

namespace GrapeCity.Documents.Drawing
{
    /// <summary>
    /// A clip area made by a graphics object (CreateClipRegion) and handed back to it to push and
    /// pop; each graphics kind holds its own shape behind it.
    /// </summary>
    public interface IClipRegion : IDisposable
    {
    }
}
