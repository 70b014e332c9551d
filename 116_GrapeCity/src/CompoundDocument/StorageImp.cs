using System;
using System.IO;

namespace GrapeCity.CompoundDocument
{
    /// <summary>
    /// Interface for managed/unmanaged storages
    /// </summary>
    internal abstract class StorageImp
    {
        /// <summary>
        /// Creates new compound storage. 
        /// </summary>
        /// <param name="filename">File name of new storage.</param>
        /// <returns>Object that represents new root storage</returns>
        public abstract IStorage CreateStorage(string filename);

        /// <summary>
        /// Creates new compound storage. 
        /// </summary>
        /// <returns>Object that represents new root storage</returns>
        public abstract IStorage CreateStorage();

        /// <summary>
        /// Retrieves object that represents root storage from existing file.
        /// You must call <see cref="IStorage.Close">Close</see>/<see cref="IStorage.Dispose">Dispose</see> when complete.
        /// </summary>
        /// <param name="filename">Storage file name</param>
        /// <returns>Object that represents root storage</returns>
        public abstract IStorage OpenStorage(string filename);

        /// <summary>
        /// Retrieves object that represents root storage from existing stream. 
        /// You must call <see cref="IStorage.Close">Close</see>/<see cref="IStorage.Dispose">Dispose</see> when complete.
        /// </summary>
        /// <remarks>
        /// Stream must support seeking functionality
        /// </remarks>
        /// <param name="inputStream">Storage stream</param>
        /// <returns>Object that represents root storage</returns>
        public abstract IStorage OpenStorage(Stream inputStream);

        /// <summary>
        /// Retrieves object that represents root storage from existing file.
        /// You must call <see cref="IStorage.Close">Close</see>/<see cref="IStorage.Dispose">Dispose</see> when complete.
        /// </summary>
        /// <remarks>
        /// Is guaranteed that if stream isn't flushed (i.e. user changes something in stream), and
        /// neverthelss storage will be closed with exception.
        /// In such a situation no changes to stream are committed 
        /// and all open streams are closed.
        /// </remarks>
        /// <param name="filename">Storage file name</param>
        /// <param name="readOnly">Тrue for read only files</param>
        /// <returns>Object that represents root storage</returns>
        public abstract IStorage OpenStorage(string filename, bool readOnly);
    }
}
