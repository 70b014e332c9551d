using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Drawing;
using SystemImage = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
    /// <summary>
    /// Handles storages of images.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Images are added using <see cref="ResourceManager.Add(SystemImage,ResourceStorageType)"/>, which returns an instance of
    /// <see cref="ResourceKey"/>. The image is retrieved later using <see cref="ResourceManager.Get(ResourceKey)"/>.
    /// </para>
    /// <para>
    /// Internally every <see cref="ResourceKey"/> is bound to an <see cref="InnerKey"/> that identifies the stored resource.
    /// The same image can be added many times, so several resource keys can be bound to the same inner key. A resource is
    /// released only when no resource key refers to its inner key any more.
    /// </para>
    /// <para>
    /// Unmanaged resources are kept for the lifetime of the manager. Managed resources live in the GDI+ pool; when that pool
    /// is purged, they are serialized into the memory pool, and when the memory pool is purged, they are written to a disk cache.
    /// On request, they are restored back into the GDI+ pool.
    /// </para>
    /// <para>
    /// On save, <see cref="ResourceManager.WriteResourceKey"/> writes the inner key bound to a resource key and
    /// <see cref="ResourceManager.WriteResourceData"/> writes the serialized resource. On restore,
    /// <see cref="ResourceManager.ReadResourceKey"/> allocates a new resource key bound to the stored inner key and
    /// <see cref="ResourceManager.ReadResourceData"/> puts the serialized resource into the memory pool.
    /// </para>
    /// </remarks>
    internal sealed class ResourceManager : IDisposable
    {
        ResourceStorageOptions _storageOptions;
        
        const double DefaultPoolFillFactor = 0.7;
        const short ResourceRecordType = 40;

        readonly GenericCache<InnerKey, ImageResource> _gdiImagePool;
        readonly GenericCache<InnerKey, MemorizedResource> _memoryPool;
        IDiskCache<InnerKey, MemorizedResource> _diskCache;

        readonly Dictionary<InnerKey, IResource> _unmanagedItems;
        readonly Dictionary<ResourceKey, InnerKey> _resourceMap;

        readonly ImageResource.Factory _resourceFactory;

        long _lastKeyId;
        long _lastInnerKey;

        internal ResourceManager(int gdiPoolCapacity, long memoryPoolCapacity)
            : this(CreateOptions(gdiPoolCapacity, memoryPoolCapacity))
        {
        }

        static ResourceStorageOptions CreateOptions(int gdiPoolCapacity, long memoryPoolCapacity)
        {
            return new ResourceStorageOptions(gdiPoolCapacity, DefaultPoolFillFactor, memoryPoolCapacity,
                DefaultPoolFillFactor, false, null);
        }

        readonly object _readlock = new object();

        public ResourceManager(ResourceStorageOptions options)
        {
            _storageOptions = options;
            _gdiImagePool = new GenericCache<InnerKey, ImageResource>(
                new GdiCachePolicy(options.GdiPoolSizeCapacity, options.GdiPoolCapacity),
                GdiPoolNodeFactory.Instance);
            _memoryPool = new GenericCache<InnerKey, MemorizedResource>(options.MemoryPoolFillFactor, options.MemoryPoolCapacity, MemoryPoolNodeFactory.Instance);
            _unmanagedItems = new Dictionary<InnerKey, IResource>();
            _resourceMap = new Dictionary<ResourceKey, InnerKey>();
            _resourceFactory = new ImageResource.Factory();
            _gdiImagePool.PurgeItem += _gdiImagePool_PurgeItem;
            _gdiImagePool.FetchItem += _gdiImagePool_FetchItem;
            _memoryPool.PurgeItem += _memoryPool_PurgeItem;
            _memoryPool.FetchItem += _memoryPool_FetchItem;
        }

        /// <summary>
        /// Registers an image in the cache and returns its unique identifier.
        /// </summary>
        /// <param name="image">An image object to be stored in the cache.</param>
        /// <param name="storageType">A value of <see cref="T:ResourceStorageType"/> defining what will happen on "release" of a resource by the cache.</param>
        /// <returns>An instance of <see cref="T:ResourceKey"/> that uniquely identifies the image object registered in the cache.</returns>
        /// <remarks>
        /// <para>
        /// An image assigned to the cache can be stored in the managed pool (see <see cref="ResourceStorageType.Managed"/>) or unmanaged pool
        /// (see <see cref="ResourceStorageType.None"/>). The unmanaged pool holds all resources for the lifetime of an instance of ResourceManager.
        /// The managed pool keeps images in GDI memory while its limits allow and moves them to the memory and disk pools otherwise.
        /// </para>
        /// <para>
        /// Returned resource key (ResourceKey) provides a way to retrieve the image using <see cref="ResourceManager.Get(ResourceKey)"/> or
        /// <see cref="ResourceManager.GetBinary(ResourceKey)"/> methods.
        /// </para>
        /// <para>
        /// The same image can be added many times using this method (each call will produce a new instance of ResourceKey).
        /// Keys produced for the same image instance share the same stored resource.
        /// </para>
        /// </remarks>
        public ResourceKey Add(SystemImage image, ResourceStorageType storageType)
        {
            var resource = _resourceFactory.Wrap(image, storageType);
            return Add(resource);
        }

        ResourceKey Add(ImageResource resource)
        {
            return Add(resource, CreateNewKey());
        }

        /// <summary>
        /// Binds an existing caller-chosen key to a resource, reusing the inner key of an equal
        /// image so one stored copy serves every key; throws when the same image is already held in
        /// the other pool type.
        /// </summary>
        ResourceKey Add(ImageResource resource, ResourceKey key)
        {
            var storageType = resource.StorageType;
            // Lookup order matters: unmanaged items are checked first, so an image held there is
            // never also placed in the GDI+ pool.
            InnerKey innerKey = LocateResource(resource, _unmanagedItems);
            if (!innerKey.IsEmpty)
            {
                if (storageType != ResourceStorageType.None)
                    throw new InvalidOperationException("Image already exists in unmanaged pool while attempt to add it as unmanaged is performed");
            }
            else
            {
                // Only the GDI+ pool is searched, so an equal image that has already spilled to
                // the memory pool or disk gets a new inner key and is stored a second time.
                innerKey = LocateResource(resource, _gdiImagePool);
                if (!innerKey.IsEmpty)
                {
                    if (storageType == ResourceStorageType.None)
                        throw new InvalidOperationException("Image already exists in managed pool while attempt to add it as managed is performed");
                }
                else
                {
                    // Inner keys come from their own counter, separate from resource keys, so
                    // several resource keys can share one inner key.
                    innerKey = new InnerKey((int)Interlocked.Increment(ref _lastInnerKey));
                    if (storageType == ResourceStorageType.None)
                    {
                        _unmanagedItems.Add(innerKey, resource);
                    }
                    else
                    {
                        _gdiImagePool.Add(innerKey, resource);
                    }
                }
            }
            // Dictionary.Add throws on a duplicate key, so a resource key can be bound only once
            // until it is removed.
            _resourceMap.Add(key, innerKey);
            return key;
        }

        ResourceKey CreateNewKey()
        {
            return ResourceKey.Create((int)Interlocked.Increment(ref _lastKeyId));
        }

        /// <summary>
        /// Returns an instance of image using a <paramref name="resourceKey"/>.
        /// </summary>
        /// <param name="resourceKey">Key of resource obtained using <see cref="ResourceManager.Add(SystemImage,ResourceStorageType)"/>.</param>
        /// <returns>An instance of <see cref="SyncImage"/> wrapping the image.</returns>
        /// <exception cref="T:ArgumentException"><paramref name="resourceKey"/> provided is invalid (not found).</exception>
        public SyncImage Get(ResourceKey resourceKey)
        {
            lock (_readlock)
            {
                return new SyncImage(Locate(resourceKey).Image);
            }
        }

        /// <summary>
        /// Returns an instance of binary resource using a <paramref name="resourceKey"/>.
        /// </summary>
        /// <param name="resourceKey">Key of resource obtained using <see cref="ResourceManager.Add(SystemImage,ResourceStorageType)"/>.</param>
        /// <returns>An instance of <see cref="MemorizedResource"/> class.</returns>
        /// <exception cref="T:ArgumentException"><paramref name="resourceKey"/> provided is invalid (not found).</exception>
        [Obsolete("Use the Get method")]
        public MemorizedResource GetBinary(ResourceKey resourceKey)
        {
            lock (_readlock)
            {
                // Purging the GDI+ copy first forces the image into serialized form, so the memory
                // pool lookup below finds it.
                PrepareToSave(resourceKey);
                var innerKey = LocateInnerKey(resourceKey);
                // Reading the memory pool indexer can fetch the item back from the disk cache when
                // it was purged there.
                return innerKey.IsEmpty ? null : _memoryPool[innerKey];
            }
        }

        public bool IsEmpty
        {
            get { return _resourceMap.Count == 0; }
        }

        ImageResource Locate(ResourceKey resourceKey)
        {
            InnerKey innerKey = LocateInnerKey(resourceKey);
            if (innerKey.IsEmpty)
                throw new ArgumentException("Failed to locate image by given key", "resourceKey");
            IResource resource;
            // Managed items are read through the GDI+ pool indexer, which restores a purged image
            // from the memory pool (and from disk) through the fetch handlers.
            if (!_unmanagedItems.TryGetValue(innerKey, out resource)) resource = _gdiImagePool[innerKey];
            var ard = resource as ImageResource;
            if (ard == null)
                throw new InvalidOperationException("Resource is not found or not an image");
            return ard;
        }

        public void Remove(ResourceKey resource)
        {
            // Throws for an unknown key before anything is changed, so a second Remove of the same
            // key fails.
            var innerKey = LocateInnerKey(resource);
            _resourceMap.Remove(resource);
            // Storage is released only when the last resource key bound to this inner key is gone.
            if (GetRefCount(innerKey) > 0) // there are still some instances in the map
                return;
            // A resource lives in exactly one tier at a time, so only the first tier that holds it
            // is cleared.
            if (_unmanagedItems.ContainsKey(innerKey))
                _unmanagedItems.Remove(innerKey);
            else if (_gdiImagePool.ContainsKey(innerKey))
                _gdiImagePool.Remove(innerKey);
            else if (_memoryPool.ContainsKey(innerKey))
                _memoryPool.Remove(innerKey);
            else if (_diskCache.Contains(innerKey))
                _diskCache.Remove(innerKey);
        }

        /// <summary>
        /// Keeps the same resource key, so pages that refer to it pick up the new image; the old
        /// storage is freed only when no other key still shares it.
        /// </summary>
        public void Replace(ResourceKey key, SystemImage image, ResourceStorageType storageType)
        {
            Remove(key);
            var resource = _resourceFactory.Wrap(image, storageType);
            Add(resource, key);
        }

        /// <summary>
        /// Rebinds a key to an inner key that already exists, with no reference counting or storage
        /// check.
        /// </summary>
        internal void Replace(ResourceKey key, InnerKey innerKey)
        {
            _resourceMap[key] = innerKey;
        }
        
        public Stats FetchStats()
        {
            int diskCacheSize = 0;
            int diskCacheItems = 0;
            if (_diskCache != null)
            {
                diskCacheItems = _diskCache.Count;
                // Disk cache size is narrowed to int, so totals above about 2 GB do not fit.
                diskCacheSize = (int) _diskCache.Size;
            }
            return new Stats(_gdiImagePool.FetchStats(), _memoryPool.FetchStats(), diskCacheSize, diskCacheItems);
        }

        internal int Size
        {
            get
            {
                int result = 0;

                result += _gdiImagePool.Count;
                result += _memoryPool.Count;
                if (_diskCache != null)
                    result += _diskCache.Count;
                return result;
            }    
        }

        internal struct Stats
        {
            public readonly GenericCache<InnerKey, ImageResource>.PoolStats Gdi;
            public readonly GenericCache<InnerKey, MemorizedResource>.PoolStats Memory;
            public readonly int DiskCacheSize;
            public readonly int DiskCacheItemsCount;

            internal Stats(GenericCache<InnerKey, ImageResource>.PoolStats gdiPoolStats,
                GenericCache<InnerKey, MemorizedResource>.PoolStats memoryStats,
                int diskCacheSize, int diskCacheItemsCount)
            {
                Gdi = gdiPoolStats;
                Memory = memoryStats;
                DiskCacheSize = diskCacheSize;
                DiskCacheItemsCount = diskCacheItemsCount;
            }

            public override string ToString()
            {
                // Hit count zero yields 1, shown as 100%; otherwise the value is misses divided by
                // hits, for example 5 misses over 20 hits gives 25%.
                var hitRatioGdi = Gdi.HitCount == 0 ? 1f : ((float) Gdi.MissedHitsCount / (float) Gdi.HitCount);
                var hitRatioMemory = Memory.HitCount == 0 ? 1f : ((float)Memory.MissedHitsCount / (float)Memory.HitCount);
                return string.Format(
"Gdi pool size: {0}\nMemory pool count: {3}\nMemory pool: {1}Kb\nGdi hit count: {5} ({6:0#.##}%)\nMemory hit count: {7} ({8:0#.##}%)\nDiskCache count: {4}\nDisk cache: {2}Kb\n",
                                     Gdi.ItemsCount, Memory.Size / 1024, DiskCacheSize / 1024,
                                     Memory.ItemsCount, DiskCacheItemsCount,
                                     Gdi.HitCount, hitRatioGdi * 100f, Memory.HitCount, hitRatioMemory * 100f);
            }
        }

        /// <summary>
        /// Restores a resource data from a stream.
        /// </summary>
        /// <param name="reader">Input stream.</param>
        /// <param name="fileVersion">Version of the pf format (file).</param>
        public void ReadResourceData(BinaryReader reader, short fileVersion)
        {
            // Record layout: inner key id, then reference count (read and ignored), then the image
            // data, matching WriteResourceData after its record type.
            int id = reader.ReadInt32();
            reader.ReadInt32();
            var key = new InnerKey(id);
            // Raising the counter past loaded ids keeps new inner keys from colliding; for example
            // loading id 7 while the counter is 3 makes the next key 8.
            if (id > _lastInnerKey)
                _lastInnerKey = id; // so the allocated keys will not conflict
            // Loaded data goes straight into the memory pool and is turned into an image on first
            // Get through the GDI+ fetch handler.
            _memoryPool.Add(key, _resourceFactory.CreateWithReader(reader));
        }

        public ResourceKey ReadResourceKey(BinaryReader reader)
        {
            int id = reader.ReadInt32();
            var innerKey = new InnerKey(id);
            // A fresh resource key is allocated because stored resource keys are not persisted,
            // only the inner key they pointed to.
            ResourceKey key = CreateNewKey();
            if (id > _lastInnerKey)
                _lastInnerKey = id; // so the allocated keys will not conflict
            _resourceMap.Add(key, innerKey);
            return key;
        }

        public void WriteResourceKey(BinaryWriter writer, ResourceKey key)
        {
            var innerKey = LocateInnerKey(key);
            // Only the inner key id is written; several resource keys sharing an image therefore
            // write the same id and share one data record.
            writer.Write(innerKey.Id);
        }

        /// <summary>
        /// Prepares a resource to be saved on disk.
        /// </summary>
        /// <param name="resource">A resource key (bound to an instance of a resource) to be saved.</param>
        /// <remarks>
        /// <para>
        /// The method purges the resource from the GDI+ memory cache, so then it will be available using
        /// <see cref="ResourceManager.GetBinary(ResourceKey)"/> call for saving the resource to disk.
        /// </para>
        /// </remarks>
        public void PrepareToSave(ResourceKey resource)
        {
            InnerKey innerKey = LocateInnerKey(resource);
            if (innerKey.IsEmpty)
                return;
            if (_gdiImagePool.ContainsKey(innerKey))
                _gdiImagePool.Purge(innerKey);
        }

        public void PurgeGdiCache()
        {
            // Moves every GDI+ image into the memory pool as serialized bytes; this may cascade to
            // disk if the memory pool overflows.
            _gdiImagePool.PurgeAll();
        }

        public void PurgeToDisk()
        {
            _gdiImagePool.PurgeAll();
            _memoryPool.PurgeAll();
        }

        /// <summary>
        /// Clears this resource manager and frees the resources allocated with it.
        /// </summary>
        public void Clear()
        {
            // The disk cache is disposed and recreated lazily on the next memory pool overflow.
            if (_diskCache != null)
            {
                _diskCache.Dispose();
                _diskCache = null;
            }
            _gdiImagePool.Clear();
            _memoryPool.Clear();
            _unmanagedItems.Clear();
            _resourceMap.Clear();
            // Counters reset so the next key ids start again at 1.
            _lastKeyId = _lastInnerKey = 0;
        }

        internal int GetRefCount_ForTests(InnerKey innerKey)
        {
            return GetRefCount(innerKey);
        }

        /// <summary>
        /// Writes resource data to a stream.
        /// </summary>
        /// <param name="writer">Output stream.</param>
        /// <param name="fileVersion">Version of the pf format (file).</param>
        /// <param name="resource">An inner key of the resource which data is to be written out.</param>
        /// <remarks>
        /// <para>This method retrieves the resource using the "memory" (serialized) store.</para>
        /// </remarks>
        public void WriteResourceData(BinaryWriter writer, short fileVersion, InnerKey resource)
        {
            // Formats below version 4 carry no resource records, so nothing is written.
            if (fileVersion < 4)
                return;
            if (resource.IsEmpty)
                throw new InvalidOperationException("Incorrect resource key, failed to save resource to stream");
            int refCount = GetRefCount(resource);
            writer.Write(ResourceRecordType);
            writer.Write(resource.Id);
            writer.Write(refCount);
            // Unmanaged items are serialized directly; for managed items the memory pool indexer is
            // expected to hold the serialized data, and PrepareToSave must have purged the GDI+ copy first.
            IResource unmanaged;
            if (_unmanagedItems.TryGetValue(resource, out unmanaged))
            {
                writer.Write(unmanaged.ToByteArray());
                return;
            }
            var resource1 = _memoryPool[resource];
            writer.Write(resource1.ToByteArray());
        }

        /// <summary>
        /// Copies a resource into another resource manager.
        /// </summary>
        /// <returns>A resource key of the copy in <paramref name="targetStorage"/>.</returns>
        /// <exception cref="T:ArgumentNullException"><paramref name="targetStorage"/> is <see langword="null"/>.</exception>
        /// <exception cref="T:ArgumentException">Cannot clone a resource to the same storage.</exception>
        public ResourceKey CloneResource(ResourceKey key, ResourceManager targetStorage)
        {
            if (targetStorage == null)
                throw new ArgumentNullException("targetStorage");
            // Adding a clone to the same manager would wrap the same image instance and only share
            // the existing entry.
            if (ReferenceEquals(targetStorage, this))
                throw new ArgumentException("Cannot copy resource onto itself", "targetStorage");

            lock (_readlock)
            {
                var image = Locate(key);
                // Clone marks a managed source as ManagedNoDispose, so neither manager disposes
                // the shared image on release.
                return targetStorage.Add((ImageResource)image.Clone());
            }
        }
        public void Dispose()
        {
            Clear();
        }

        #region Helper classes
        internal sealed class GdiPoolNode : CacheNode<InnerKey, ImageResource>
        {
            internal GdiPoolNode(InnerKey key, ImageResource value)
                : base(key, value)
            {
            }

            public override long SpaceUsed
            {
                // Size is the estimate taken once at construction, not a live measure of the
                // image.
                get { return Value.ImageSize; }
            }
        }

        internal sealed class GdiPoolNodeFactory : CacheNodeFactory<InnerKey, ImageResource>
        {
            public static readonly CacheNodeFactory<InnerKey, ImageResource> Instance = new GdiPoolNodeFactory();
            GdiPoolNodeFactory() {}

            public override CacheNode<InnerKey, ImageResource> CreateNew(InnerKey key, ImageResource node)
            {
                return new GdiPoolNode(key, node);
            }
        }

        /// <remarks>
        /// Policy that reports cache as invalid (if it is above the limits) but don't force it to be purged
        /// if there is at least one item there (even if the size of the item is larger than the maximum size of the cache).
        /// </remarks>
        internal sealed class GdiCachePolicy : GenericCache<InnerKey, ImageResource>.CachePolicy<CacheNode<InnerKey, ImageResource>>
        {
            readonly int _maxItemsCount;
            readonly int _itemsCountThreshold;

            public GdiCachePolicy(long maxCapacity, int maxItemsCount)
                : base(maxCapacity, maxCapacity * 2 / 3)
            {
                _maxItemsCount = maxItemsCount;
                // Same two-thirds rule for the item count; for example a limit of 30 items purges
                // to 20.
                _itemsCountThreshold = maxItemsCount * 2 / 3;
            }

            public override bool IsAboveLimit
            {
                // Count reaching the maximum counts as over the limit, while size must strictly
                // exceed capacity.
                get { return SpaceUsed > Capacity || ItemCount >= _maxItemsCount; }
            }

            public override bool FitsInCache(long requiredSpace)
            {
                return SpaceUsed + requiredSpace <= TargetCapacityOnPurge && ItemCount <= _itemsCountThreshold;
            }
        }

        internal sealed class ImageResource : IResource, IEquatable<IResource>, ICloneable, IEquatable<ImageResource>
        {
            #region Private fields

            SystemImage _image;
            ResourceStorageType _storageType;

            #endregion

            #region Constructors

            private ImageResource(byte[] data)
            {
                if (data == null) throw new ArgumentNullException("data");
                using (var ms = new MemoryStream(data))
                using (var reader = new BinaryReader(ms, System.Text.Encoding.Unicode))
                    Load(reader, out _image);
                // Images rebuilt from bytes are always managed, whatever type they were added
                // with.
                _storageType = ResourceStorageType.Managed;
                ImageSize = CalculateImageSize(_image);
            }

            private ImageResource(BinaryReader reader)
            {
                Load(reader, out _image);
                _storageType = ResourceStorageType.Managed;
                ImageSize = CalculateImageSize(_image);
            }

            /// <summary>
            /// Constructor for managing an image. May be called only by <see cref="ResourceManager"/>.
            /// </summary>
            private ImageResource(SystemImage image, ResourceStorageType storageType)
            {
                if (image == null) throw new ArgumentNullException("image");
                _image = image;
                _storageType = storageType;
                ImageSize = CalculateImageSize(image);
            }

            #endregion

            #region Public members

            /// <summary>
            /// Gets a bitmap.
            /// </summary>
            public SystemImage Image
            {
                get { return _image; }
            }

            /// <summary>
            /// Gets image size.
            /// </summary>
            public long ImageSize { get; private set; }

            /// <summary>
            /// Gets storage type.
            /// </summary>
            public ResourceStorageType StorageType
            {
                get { return _storageType; }
            }

            /// <summary>
            /// Converts the object to serialized form.
            /// </summary>
            /// <returns>Serialized form of this object.</returns>
            public byte[] ToByteArray()
            {
                // The SyncImage is held around serialization so the image is not used concurrently
                // while it is saved.
                using (new SyncImage(Image))
                using (var ms = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(ms, System.Text.Encoding.Unicode))
                    {
                        Save(_image, writer);
                    }
                    return ms.ToArray();
                }
            }

            /// <summary>
            /// Releases all resources held by this object.
            /// </summary>
            public void Release()
            {
                // A ManagedNoDispose image is shared with another resource, so only the reference
                // is dropped.
                if (_storageType != ResourceStorageType.ManagedNoDispose)
                    _image.Dispose();
                _image = null;
            }

            /// <summary>
            /// Checks if this image is equals to the one provided.
            /// </summary>
            public bool Equals(IResource other)
            {
                var otherArd = other as ImageResource;
                // Equality is reference identity of the image, so two identical-looking bitmaps
                // are different resources.
                return otherArd != null && ReferenceEquals(_image, otherArd._image);
            }

            public bool Equals(ImageResource otherImage)
            {
                return otherImage != null && ReferenceEquals(_image, otherImage._image);
            }

            public override bool Equals(object obj)
            {
                var otherImage = obj as ImageResource;
                return otherImage != null && ReferenceEquals(_image, otherImage._image);
            }

            public object Clone()
            {
                // Non-managed sources get an independent deep copy; the clone owns and may dispose
                // it.
                if (_storageType != ResourceStorageType.Managed)
                    return new ImageResource(CloneImage(_image), ResourceStorageType.Managed);
                // Both the source and the clone stop disposing the shared image, so neither
                // invalidates the other; it is never disposed by either.
                _storageType = ResourceStorageType.ManagedNoDispose;
                return new ImageResource(_image, ResourceStorageType.ManagedNoDispose);
            }
            #endregion

            #region Private members
            /// <summary>
            /// Clones the provided <see cref="SystemImage"/> using a straightforward method based on save/load
            /// to a <see cref="MemoryStream"/>.
            /// </summary>
            static SystemImage CloneImage(SystemImage image)
            {
                SystemImage result;
                using (var ms = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(ms))
                    {
                        Save(image, writer);
                        writer.Flush();
                        ms.Position = 0;
                        using (var reader = new BinaryReader(ms))
                        {
                            Load(reader, out result);
                        }
                    }
                }
                return result;
            }

            /// <remarks>
            /// Estimates the byte size of the image.
            /// </remarks>
            long CalculateImageSize(SystemImage image)
            {
                using (var s = new SyncImage(image))
                {
                    // Metafiles have no pixel format size, so their serialized byte length is used
                    // instead.
                    if (s.Image is System.Drawing.Imaging.Metafile)
                        return ((byte[])RawImageResourceData.FromImage(image).Data).Length;
                    // Bits per pixel sit in the second byte of the PixelFormat value; for example
                    // 32 bpp on a 100x50 image gives 100*50*4 = 20000 bytes. Formats under 8 bpp
                    // yield 0.
                    var bppCount = ((int)s.Image.PixelFormat & 0xff00) >> 8;
                    
                        return s.Image.Width*s.Image.Height*(bppCount / 8);
                }
            }

            static void Load(BinaryReader reader, out SystemImage image)
            {
                var rawData = RawImageResourceData.FromStream(reader);
                image = rawData.CreateImage();
            }

            static void Save(SystemImage image, BinaryWriter writer)
            {
                RawImageResourceData.FromImage(image).Write(writer);
            }
            #endregion

            #region Inner classes

            /// <summary>
            /// Factory for instances.
            /// </summary>
            internal sealed class Factory : IResourceFactory<ImageResource>
            {
                public ImageResource Wrap(SystemImage image, ResourceStorageType storageType)
                {
                    return new ImageResource(image, storageType);
                }

                public ImageResource CreateFromRdf(BinaryReader reader)
                {
                    return new ImageResource(reader);
                }

                public MemorizedResource CreateWithReader(BinaryReader reader)
                {
                    return new MemorizedResource(RawImageResourceData.FromStream(reader).ToBytes());
                }

                public ImageResource CreateFromBuffer(byte[] data)
                {
                    if (data == null)
                        throw new ArgumentNullException("data");
                    return new ImageResource(data);
                }
            }
            #endregion
        }
        internal sealed class MemorizedResource : IEquatable<MemorizedResource>, IResource, IEquatable<IResource>
        {
            byte[] _data;
            byte[] _uniqueIdentifier;
            bool _released;

            public static MemorizedResource CreateFor(IResource resource)
            {
                return new MemorizedResource(resource.ToByteArray());
            }

            private MemorizedResource(byte[] buffer, byte[] uniqueIdentifier)
            {
                if (buffer == null) throw new ArgumentNullException("buffer");
                _data = buffer;
                _uniqueIdentifier = uniqueIdentifier;
            }

            public MemorizedResource(byte[] buffer)
                : this(buffer, null)
            {
            }

            public byte[] UniqueIdentifier
            {
                get
                {
                    CheckIsNotReleased();
                    if (_uniqueIdentifier == null)
                    {
                        // The hash is computed lazily and cached; it is also counted in SpaceUsed
                        // once computed.
                        _uniqueIdentifier = HashCalculator.ComputeSimpleHash(_data);
                    }
                    return _uniqueIdentifier;
                }
            }

            void CheckIsNotReleased()
            {
                if (_released)
                    throw new InvalidOperationException("Operation is not valid in current resource state (released)");
            }

            public byte[] ToByteArray()
            {
                CheckIsNotReleased();
                return _data;
            }

            public int SpaceUsed
            {
                get { return (_data == null ? 0 : _data.Length) + (_uniqueIdentifier == null ? 0 : _uniqueIdentifier.Length); }
            }

            public void Release()
            {
                // After release the data is gone and any access through ToByteArray or
                // UniqueIdentifier throws.
                _data = null;
                _released = true;
            }

            public bool Equals(MemorizedResource other)
            {
                return EqualsImpl(other);
            }

            public bool Equals(IResource other)
            {
                return EqualsImpl(other as MemorizedResource);
            }

            bool EqualsImpl(MemorizedResource other)
            {
                // Equality compares content hashes, so equal bytes from different images match.
                if (other == null)
                    return false;
                var identifier1 = UniqueIdentifier;
                var identifier2 = other.UniqueIdentifier;
                if (identifier1.Length != identifier2.Length)
                    return false;
                for (int i = 0; i < identifier1.Length; i++)
                {
                    if (identifier1[i] != identifier2[i])
                        return false;
                }
                return true;
            }

            public static readonly IBinaryPersist<MemorizedResource> Serializer = new CacheSerializer();

            sealed class CacheSerializer : IBinaryPersist<MemorizedResource>
            {
                public void Save(MemorizedResource item, BinaryWriter writer)
                {
                    if (item == null) throw new ArgumentNullException("item");
                    if (writer == null) throw new ArgumentNullException("writer");
                    if (item._uniqueIdentifier != null)
                    {
                        // The hash length is stored in one byte, so hashes longer than 255 bytes
                        // would be truncated in the length field.
                        writer.Write((byte)item._uniqueIdentifier.Length);
                        writer.Write(item._uniqueIdentifier);
                    }
                    else
                    {
                        writer.Write((byte)0);
                    }
                    var buffer = item.ToByteArray();
                    writer.Write(buffer.Length);
                    writer.Write(buffer);
                }

                public MemorizedResource Load(BinaryReader reader)
                {
                    byte uniqueIdentifierLen = reader.ReadByte();
                    // A zero length means no hash was stored; it is recomputed on demand after
                    // loading.
                    byte[] uniqueIdentifier = uniqueIdentifierLen > 0 ? reader.ReadBytes(uniqueIdentifierLen) : null;
                    int len = reader.ReadInt32();
                    byte[] buffer = reader.ReadBytes(len);
                    return new MemorizedResource(buffer, uniqueIdentifier);
                }
            }
        }

        private class MemoryPoolNode : CacheNode<InnerKey, MemorizedResource>
        {
            public MemoryPoolNode(InnerKey key, MemorizedResource value)
                : base(key, value)
            {
            }

            public override long SpaceUsed
            {
                get { return Value.SpaceUsed; }
            }
        }

        internal sealed class MemoryPoolNodeFactory : CacheNodeFactory<InnerKey, MemorizedResource>
        {
            public static readonly CacheNodeFactory<InnerKey, MemorizedResource> Instance = new MemoryPoolNodeFactory();
            private MemoryPoolNodeFactory()
            {
            }

            public override CacheNode<InnerKey, MemorizedResource> CreateNew(
                InnerKey key,
                MemorizedResource node)
            {
                return new MemoryPoolNode(key, node);
            }
            
        }

        #endregion

        #region implementation

        void _gdiImagePool_FetchItem(Object sender, GenericCache<InnerKey, ImageResource>.FetchItemEventArgs e)
        {
            // The memory pool indexer may itself fetch from disk first, so a restore can pass
            // through all three tiers.
            var memRepresentation = _memoryPool[e.Key];
            if (memRepresentation != null)
            {
                e.Value = _resourceFactory.CreateFromBuffer(memRepresentation.ToByteArray());
                // Removed from the memory pool so the resource lives in only one tier.
                _memoryPool.Remove(e.Key);
            }
        }

        void _gdiImagePool_PurgeItem(Object sender, GenericCache<InnerKey, ImageResource>.PurgeItemEventArgs e)
        {
            var innerKey = e.Node.Key;
            ImageResource resource = e.Node.Value;
            // A resource must never be held in both pools under the same inner key.
            if (_memoryPool.ContainsKey(innerKey))
                throw new InvalidOperationException("Resource is already in memory pool");
            var memory = MemorizedResource.CreateFor(resource);
            // If identical bytes are already in memory under another inner key, every resource key
            // is redirected there instead of storing a duplicate.
            var memoryKey = LocateResource(memory, _memoryPool);
            if (!memoryKey.IsEmpty)
            {
                var outerKeysForInnerKey = new List<ResourceKey>();
                foreach (var pair in _resourceMap)
                {
                    if (pair.Value.Equals(innerKey))
                        outerKeysForInnerKey.Add(pair.Key);
                }
                foreach (var outerKey in outerKeysForInnerKey)
                {
                    _resourceMap[outerKey] = memoryKey;
                }
            }
            else
            {
                _memoryPool.Add(innerKey, memory);
            }
            // Released in both branches; the GDI+ image is dropped once its bytes exist in the
            // memory pool.
            resource.Release();
        }

        void _memoryPool_PurgeItem(Object sender, GenericCache<InnerKey, MemorizedResource>.PurgeItemEventArgs e)
        {
            if (_diskCache == null) 
            {
                // Without disk caching enabled, an overflowing memory pool is a hard error.
                if (!_storageOptions.CacheToDisk)
                    throw new InvalidOperationException(Resources.Exception_ResMgr_MemoryFull);
                _diskCache = this.CreateDiskCache();
            }

            InnerKey innerKey = e.Node.Key;
            MemorizedResource resource = e.Node.Value;
            // Data already on disk under this key is not written again.
            if (!_diskCache.Contains(innerKey))
                _diskCache.Add(innerKey, resource);
            resource.Release();
        }

        private IDiskCache<InnerKey, MemorizedResource> CreateDiskCache()
        {
            if (!_storageOptions.UseNullDiskCache)
                return new DiskCache<InnerKey, MemorizedResource>(_storageOptions.CacheDirectory, MemorizedResource.Serializer);
            return new NullDiskCache<InnerKey, MemorizedResource>();
        }

        void _memoryPool_FetchItem(Object sender, GenericCache<InnerKey, MemorizedResource>.FetchItemEventArgs e)
        {
            if (_diskCache == null)
            {
                throw new InvalidOperationException("Disk cache is not initialized yet (nothing was written)");
            }
            MemorizedResource value;
            _diskCache.Get(e.Key, out value);
            e.Value = value;
        }

        internal InnerKey LocateInnerKey(ResourceKey key)
        {
            InnerKey innerKey;
            if (_resourceMap.TryGetValue(key, out innerKey))
                return innerKey;
            throw new ArgumentException("Specified resource is not found", "key");
        }

        static InnerKey LocateResource<T>(T resource, IEnumerable<KeyValuePair<InnerKey, T>> items)
            where T : IEquatable<T>
        {
            foreach (var it in items)
            {
                if (resource.Equals(it.Value))
                    return it.Key;
            }
            return InnerKey.Empty;
        }

        int GetRefCount(InnerKey resource)
        {
            // Linear scan of all bindings; cost grows with the number of resource keys.
            return _resourceMap.Values.Count(resource.Equals);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        void CheckIsNotDuplicate(InnerKey key)
        {
            foreach (var resourceKey in _resourceMap.Keys)
            {
            }
        }

        #endregion
    }
}
