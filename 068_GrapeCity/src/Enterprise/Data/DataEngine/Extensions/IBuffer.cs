using GrapeCity.Enterprise.Data.DataEngine.Collections;
using System;

namespace GrapeCity.Enterprise.Data.DataEngine.Extensions {
    /// <summary>
    /// Contains the subset of the original list that can be accessed using the data engine.
    /// </summary>
    /// <typeparam name="T">The type of buffer values.</typeparam>
    public interface IBuffer<T> : IReadOnlyList<T>, IDisposable
    {
        /// <summary>
        /// Saves a list instance in the buffer.
        /// </summary>
        void BufferizeAll();
    }
}
