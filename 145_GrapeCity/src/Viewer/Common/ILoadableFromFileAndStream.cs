using System;
using System.IO;
using System.Linq;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// An abstraction for classes loadable from file and from stream.
    /// </summary>
    public interface ILoadableFromFileAndStream
    {
        /// <summary>
        /// Loads object from a file.
        /// </summary>
        void LoadFromFile(FileInfo f);

        /// <summary>
        /// Loads object from a stream.
        /// </summary>
        void LoadFromStream(Stream s);

        /// <summary>
        /// Loads object from a stream.
        /// </summary>
        void LoadFromStream(Stream s, Uri baseUri);
    }
}
