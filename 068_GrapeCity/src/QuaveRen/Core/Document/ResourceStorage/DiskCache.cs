/*
 * Keeps items on disk in a single temporary file that only grows, and maps each key to the byte
 * offset where its serialized form starts. Add writes an item at the end of the stream through the
 * persistence implementation and records its offset. Get seeks back to that offset and loads the
 * item. Reads and writes share one stream position, so a per-instance lock serializes them, and a
 * static lock serializes file creation. An empty or uncreatable path sends the file to
 * machine-level isolated storage, and Dispose closes and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
    internal sealed class DiskCache<TKey, TItem> : IDiskCache<TKey, TItem>, IDisposable
        where TKey : IEquatable<TKey>
    {
        /// <summary>
        /// An empty path is allowed and selects isolated storage. A path whose directory cannot be
        /// created falls back to isolated storage in the same way.
        /// </summary>
        public DiskCache(string initialPath, IBinaryPersist<TItem> persistImpl)
        {
            if(initialPath == null)
            {
                throw new ArgumentNullException("initialPath");
            }

            if(persistImpl == null)
            {
                throw new ArgumentNullException("persistImpl");
            }

            // The static lock serializes creation across instances, so two caches probing the same
            // timestamped name cannot race each other.
            lock(__createFileLock)
            {
                if(!string.IsNullOrEmpty(initialPath))
                {
                    try
                    {
                        if(!Directory.Exists(initialPath))
                        {
                            Directory.CreateDirectory(initialPath);
                        }
                    }
                    catch(Exception)
                    {
                        initialPath = "";
                    }
                }
                // For example, "cache" becomes "cache\".
                if( initialPath.Length > 0 && !initialPath.EndsWith(@"\"))
                    initialPath += @"\";

                CreateFile(initialPath);
            }
            _id2PosHash = new Dictionary<TKey, PosInfo>();
            _persistImpl = persistImpl;
        }

        public void Add(TKey id, TItem objectToCache)
        {
            CheckStreamInitialized();
            // Keys must be unique. This check runs outside the lock.
            if (_id2PosHash.ContainsKey(id))
            {
                throw new ArgumentException("An element with this id already exists in the DumbStore.");            
            }

            bool lockTaken = false;
            try
            {
                Monitor.Enter(__readWriteLock, ref lockTaken);
                // The seek is needed because Get may have left the position in the middle of the
                // file. If the file is 120 bytes long, this item starts at offset 120.
                var objStart = _stream.Seek(0, SeekOrigin.End);
                // The writer is not disposed, because disposing a BinaryWriter closes the stream
                // it wraps.
                var writer = new BinaryWriter(_stream);
                _persistImpl.Save(objectToCache, writer);
                // The offset is recorded only after Save returns. If Save throws, the key stays
                // absent even though some bytes may already have been written.
                _id2PosHash[id] = new PosInfo(objStart);
                _stream.Flush();
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(__readWriteLock);
            }
        }

        public void Get(TKey id, out TItem objectToCache) => objectToCache = Get(id);

        public TItem Get(TKey id)
        {
            CheckStreamInitialized();
            // This check runs outside the lock. A missing key throws instead of returning a
            // default value.
            if (!_id2PosHash.ContainsKey(id))
            {
                throw new ArgumentException("There is no entry in DiskCache with the specified key");
            }

            bool lockTaken = false;
            try
            {
                Monitor.Enter(__readWriteLock, ref lockTaken);
                var posInfo = _id2PosHash[id];

                // The shared position must be reset before every read.
                _stream.Seek(posInfo.Pos, SeekOrigin.Begin);

                var binaryReader = new BinaryReader(_stream);

                // Load must consume exactly the layout that Save wrote, starting at this offset.
                // The entry stays in the cache after it is read.
                return _persistImpl.Load(binaryReader);
            }
            finally
            {
                if(lockTaken)
                    Monitor.Exit(__readWriteLock);
            }
        }

        public bool Contains(TKey id)
        {
            return _id2PosHash.ContainsKey(id);
        }

        /// <summary>
        /// A missing key is ignored. The item's bytes stay in the file, so Size does not shrink.
        /// </summary>
        public void Remove(TKey key)
        {
            lock (__readWriteLock)
            {
                if (_id2PosHash.ContainsKey(key))
                {
                    _id2PosHash.Remove(key);
                }
            }
        }

        public int Count
        {
            get
            {
                return _id2PosHash.Count;
            }
        }

        public long Size
        {
            get
            {
                // Returns 0 after disposal, because Dispose sets the stream to null.
                if (_stream == null || !_stream.CanSeek)
                {
                    return 0;
                }

                // Length returns the file length without moving the shared position.
                return _stream.Length;
            }
        }

        /// <summary>
        /// The base name is the local time to the second, followed by base_1.tmp, base_2.tmp and so
        /// on. It retries only on access or IO errors and rethrows once salt reaches 1000, after
        /// 1001 attempts. Any other exception propagates at once.
        /// </summary>
        private static void CreateStream<T>(Func<string, T> createStream, out string newFileName, out T stream)
        {
            var now = DateTime.Now;
            var baseName = now.ToString("yyyyMMdd_HHmmss");
            int salt = 0;
            while (true)
            {
                try
                {
                    newFileName = baseName + (salt == 0 ? "" : string.Format("_{0}", salt)) + @".tmp";
                    stream = createStream(newFileName);
                    return;
                }
                catch (UnauthorizedAccessException)
                {
                    if (salt >= 1000)
                    {
                        throw;
                    }
                }
                catch (IOException)
                {
                    if (salt >= 1000)
                    {
                        throw;
                    }
                }
                salt++;
            }
        }

        private static readonly object __createFileLock = new object();

        /// <summary>
        /// Gets the <see cref="IsolatedStorageFile"/> instance for current assembly.
        /// </summary>
        private static IsolatedStorageFile GetIsf()
        {
            // The Assert is reverted in the finally block, so the elevated permission covers only
            // the store lookup.
            try
            {
                new IsolatedStorageFilePermission(PermissionState.Unrestricted).Assert();
                // The IsolatedStorageFile instance returned may throw ObjectDisposedException on some operations.
                // (See usage of _isf in RemoveCacheFile.)
                return IsolatedStorageFile.GetMachineStoreForAssembly();
            }
            finally
            {
                CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// An isolated storage file is created with FileMode.Create. A disk file uses a 1000-byte
        /// buffer and DeleteOnClose, so the system removes it when the stream closes. In the disk
        /// case, _fileName holds the full combined path.
        /// </summary>
        private void CreateFile(string initialPath)
        {
            if (string.IsNullOrEmpty(initialPath))
            {
                _isf = GetIsf();
                CreateStream(filename => new IsolatedStorageFileStream(filename, FileMode.Create, _isf), out _fileName, out _stream);
                return;
            }
            string name;
            CreateStream(fileName => File.Create(Path.Combine(initialPath, fileName), 1000, FileOptions.DeleteOnClose), out name, out _stream);
            _fileName = Path.Combine(initialPath, name);
        }

        /// <summary>
        /// If the store instance was already disposed, a fresh machine store is opened just to
        /// delete the file. IO errors from File.Delete are swallowed.
        /// </summary>
        private void RemoveCacheFile()
        {
            if (_isf != null)
            {
                try
                {
                    _isf.DeleteFile(_fileName);
                    _isf.Close();
                }
                catch (ObjectDisposedException)
                {
                    using (var isf = IsolatedStorageFile.GetMachineStoreForAssembly())
                    {
                        isf.DeleteFile(_fileName);
                    }
                }
                _isf = null;
            }
            if (!string.IsNullOrEmpty(_fileName))
            {
                try
                {
                    File.Delete(_fileName);
                }
                catch (IOException) // in case of stream closing delay
                {
                }
            }
            _fileName = string.Empty;
        }

        /// <summary>
        /// Disposes instance.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Repeated calls do nothing. On the finalizer path (disposing false), the map is not
            // touched.
            if (_disposed)
                return;

            if (disposing)
            {
                _id2PosHash.Clear();
            }

            if (_stream != null)
            {
                var tmpStream = _stream;
                // The field is cleared before Close, so any later Add or Get fails in
                // CheckStreamInitialized.
                _stream = null;
                tmpStream.Close();

                try
                {
                    RemoveCacheFile();
                }
                catch (Exception ex)
                {
                    // Deletion failures are only traced, so disposal itself never throws here.
                    Trace.WriteLine(string.Format("Failed to delete cache file {0}. Reason: {1}", _fileName, ex));
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Throws after disposal, or if the stream was never assigned.
        /// </summary>
        private void CheckStreamInitialized()
        {
            if (null == _stream)
            {
                throw new InvalidOperationException("Stream was not properly initialized");
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Repeat calls return early because of the _disposed flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Runs only when Dispose was never called. It still closes the stream and removes the
        /// file.
        /// </summary>
        ~DiskCache()
        {
            Dispose(false);
        }

        /// <summary>
        /// Stores only the start offset and not the length, so the persistence format itself must
        /// mark where an item ends.
        /// </summary>
        private struct PosInfo
        {
            public readonly long Pos;

            public PosInfo(long pos)
            {
                Pos = pos;
            }
        }

        private readonly IBinaryPersist<TItem> _persistImpl;
        private readonly IDictionary<TKey, PosInfo> _id2PosHash;
        private FileStream _stream;
        private IsolatedStorageFile _isf;
        /// <summary>
        /// A per-instance lock guards the shared stream position and the key map in Add, Get and
        /// Remove.
        /// </summary>
        private readonly object __readWriteLock = new object();
        private bool _disposed;
        /// <summary>
        /// Reset to empty after the file is removed.
        /// </summary>
        private string _fileName = "";
    }

}
