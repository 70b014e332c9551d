using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.ResourceStorage;

namespace GrapeCity.QuaveRen.Core.Document.ResourceStorage
{
	/// <summary>
	/// The purpose of this class is to manage images found in reports (RDLX and RDF). The primary
	/// function being the storage of these images for as long as they are needed and otherwise disposed
	/// of when no longer needed or to over-use of memory.
	/// 
	/// Reports contain an image list for images that the <see cref="GrapeCity.QuaveRen.Document.Section.Report"/>
	/// will need to render. The image list exist for: <see cref="GrapeCity.QuaveRen.Document.Section.ReportLink.Image"/> (when the URL has been found to reference an image),
	/// <see cref="GrapeCity.QuaveRen.Document.Section.Barcode.Image"/>, <see cref="GrapeCity.QuaveRen.Document.Section.GraphicalObject"/> (such as image and database image),
	/// <see cref="GrapeCity.QuaveRen.Document.Section.Shape"/> (such as pie & line ends) and <see cref="GrapeCity.QuaveRen.Document.Section.SparkLine"/>.
	/// 
	/// These objects are persisted in several different formats:
	/// 
	/// 1) As raw image data (i.e. potentially quite large)
	/// 2) With a unique unit-id that points to an image
	/// 3) With a unique key that maps to a unique unit-id
	/// 
	/// The unique unit-id's for images are managed by a <see cref="GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceManager"/> found in the
	/// <see cref="GrapeCity.QuaveRen.Document.Section.ReportDocument"/>. The unit-id keys are untyped i.e. the intended type is not known.
	/// Original images are persisted with an <see cref="GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceKey"/> also found in the
	/// <see cref="GrapeCity.QuaveRen.Document.Section.ReportDocument"/> rather than by key directly as the original key values are in a
	/// different format and the <see cref="GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceKey"/> class is used to validate the types.
	/// 
	/// Because images can consume a large amount of memory, it is necessary to be able to manage them in a fashion that avoids out-of-memory
	/// conditions for either the Mono Runtime or the .NET Framework. Both have different restrictions, Mono has a restriction on the image
	/// memory size, whereas Microsoft have restrictions on the number of unmanaged graphics handles available. If an image is disposed and
	/// needed later, the <see cref="GrapeCity.QuaveRen.Core.Document.ResourceStorage.ResourceManager"/> is quite capable of recreating it. However, there was a recurring
	/// problem where the disposal happened prior to the usage. This would result in exceptions being raised if the image had already
	/// been disposed. Because of this this class will increment and decrement the reference count to assist with the accurate disposal of images.
	/// 
	/// Images, when persisted in large numbers are persisted as raw image blocks, however, the persistence of the
	/// RDLX and RDF files moved from being a monolith to a presence of many files rather than a single file for each format. Within
	/// these files there remained the common usage of the image within the entire report. This means that an image must be inflated
	/// on demand if the image has not already been inflated and therefore has no unique unit-id, i.e. it would be wasteful to inflate
	/// the image so that we know if it has been inflated already. This could mean that unique unit-id's contain many redundancies, i.e.
	/// the image only needs to be inflated once. Therefore, a 'refcount' is incremented to establish how many pointers to that image still
	/// exists. This avoids inflating images that already exist whilst accepting that a new image will be created with a different unit-id.
	/// </summary>
	internal sealed class ResourceManager : IDisposable
	{
		private ResourceStorageOptions _storageOptions;
		private readonly object _tempImageServiceLock = new object();
		private readonly object _readlock = new object();

		#region Constructor

		internal ResourceManager(int gdiPoolCapacity, long memoryPoolCapacity)
			: this(CreateOptions(gdiPoolCapacity, memoryPoolCapacity))
		{
		}

		private static ResourceStorageOptions CreateOptions(int gdiPoolCapacity, long memoryPoolCapacity)
			=> new ResourceStorageOptions(gdiPoolCapacity, DefaultPoolFillFactor, memoryPoolCapacity, DefaultPoolFillFactor, false, null);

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

		#endregion

		#region Public API for adding and managing resources

		public ResourceKey Add(Image image, ResourceStorageType storageType, IImagePersistenceService imageService)
		{
			var resource = _resourceFactory.Wrap(image, storageType, imageService);
			return Add(resource);
		}

		private ResourceKey Add(ImageResource resource)
		{
			return Add(resource, CreateNewKey());
		}

		/// <summary>
		/// An External image that is already known reuses its existing inner key, and so does a
		/// pooled non-External image. Adding the same image with the other storage type throws, so
		/// one image object never lives in both stores. A new image gets a fresh inner key, and the
		/// resource key is then mapped to it, which raises that key's reference count.
		/// </summary>
		private ResourceKey Add(ImageResource resource, ResourceKey key)
		{
			var storageType = resource.StorageType;
			InnerKey innerKey = LocateResource<IResource>(resource, _unmanagedItems);

			if (!innerKey.IsEmpty)
			{
				if (storageType != ResourceStorageType.External)
					throw new InvalidOperationException(ResourceStrings.GetString(33552));
			}
			else
			{
				innerKey = LocateResource(resource, _gdiImagePool);
				if (!innerKey.IsEmpty)
				{
					if (storageType == ResourceStorageType.External)
						throw new InvalidOperationException(ResourceStrings.GetString(33723));
				}
				else
				{
					// Inner keys only grow, so an id is never reused while the manager lives.
					// Clear resets the counter to 0.
					innerKey = new InnerKey((int)Interlocked.Increment(ref _lastInnerKey));
					if (storageType == ResourceStorageType.External)
						_unmanagedItems.Add(innerKey, resource);
					else
						_gdiImagePool.Add(innerKey, resource);
				}
			}

			_resourceMap.Add(key, innerKey);
			return key;
		}

		private ResourceKey CreateNewKey()
		{
			return ResourceKey.Create((int)Interlocked.Increment(ref _lastKeyId));
		}

		public SyncImage Get(ResourceKey resourceKey, IImagePersistenceService imageService)
		{
			lock (_readlock)
				return new SyncImage(Locate(resourceKey, imageService).Image);
		}

		/// <summary>
		/// Forces the byte form first, so the memory pool indexer can return it. It returns null
		/// only when the inner key is empty.
		/// </summary>
		[Obsolete("Use the Get method")]
		public MemorizedResource GetBinary(ResourceKey resourceKey)
		{
			lock (_readlock)
			{
				PrepareToSave(resourceKey);
				var innerKey = LocateInnerKey(resourceKey);
				return innerKey.IsEmpty ? null : _memoryPool[innerKey];
			}
		}

		public bool IsEmpty
		{
			get { return _resourceMap.Count == 0; }
		}

		private ImageResource Locate(ResourceKey resourceKey, IImagePersistenceService imageService)
		{
			var innerKey = LocateInnerKey(resourceKey);
			if (innerKey.IsEmpty)
				throw new ArgumentException(ResourceStrings.GetString(33774), ResourceStrings.GetString(33730));

			IResource resource;
			if (!_unmanagedItems.TryGetValue(innerKey, out resource))
			{
				// The shared _tempImageService field carries the caller's service into the fetch
				// handler. The outer lock serialises callers so one caller's service is never used
				// by another fetch, and the finally block clears it so it does not outlive the
				// call.
				lock (_tempImageServiceLock)
				{
					try
					{
						_tempImageService = imageService;
						lock (_tempImageService)
							resource = _gdiImagePool[innerKey];
					}
					finally
					{
						_tempImageService = null;
					}
				}
			}

			if (!(resource is ImageResource imageResource))
				throw new InvalidOperationException(ResourceStrings.GetString(32830));

			return imageResource;
		}

		/// <summary>
		/// The map entry goes first so that the reference count reflects the remaining keys. The
		/// stored image is dropped only when no other resource key still points at this inner key.
		/// </summary>
		public void Remove(ResourceKey resource)
		{
			var innerKey = LocateInnerKey(resource);
			_resourceMap.Remove(resource);
			if (GetRefCount(innerKey) > 0)
				return; //Keep the resource alive if pointed by any other keys

			if (_unmanagedItems.ContainsKey(innerKey))
				_unmanagedItems.Remove(innerKey);
			else if (_gdiImagePool.ContainsKey(innerKey))
				_gdiImagePool.Remove(innerKey);
			else if (_memoryPool.ContainsKey(innerKey))
				_memoryPool.Remove(innerKey);
			else if (_diskCache != null && _diskCache.Contains(innerKey))
				_diskCache.Remove(innerKey);
		}

		public void Replace(ResourceKey key, Image image, ResourceStorageType storageType, IImagePersistenceService imageService)
		{
			Remove(key);
			var resource = _resourceFactory.Wrap(image, storageType, imageService);
			// assumes that the image key has already been created.
			Add(resource, key);
		}

		internal void Replace(ResourceKey key, InnerKey innerKey)
		{
			_resourceMap[key] = innerKey;
		}

		public Stats FetchStats()
		{
			var diskCacheSize = _diskCache?.Size ?? 0;
			var diskCacheItemsCount = _diskCache?.Count ?? 0;
			return new Stats(
				_gdiImagePool.FetchStats(),
				_memoryPool.FetchStats(),
				(int) diskCacheSize,
				diskCacheItemsCount
			);
		}

		/// <remarks>
		/// Gets the number of managed resources.
		/// </remarks>
		internal int Size
		{
			get
			{
				var size = 0;
				size += _gdiImagePool.Count;
				size += _memoryPool.Count;
				if (_diskCache != null)
					size += _diskCache.Count;
				return size;
			}
		}

		internal int GetRefCount_ForTests(InnerKey innerKey)
		{
			return GetRefCount(innerKey);
		}

		/// <summary>
		/// The disk cache is disposed and then dropped, so the next spill creates a new one. The
		/// key counters restart at 0.
		/// </summary>
		public void Clear()
		{
			if (_diskCache != null)
			{
				_diskCache.Dispose();
				_diskCache = null;
			}
			_gdiImagePool.Clear();
			_memoryPool.Clear();
			_unmanagedItems.Clear();
			_resourceMap.Clear();
			_lastKeyId = _lastInnerKey = 0;
		}

		#endregion

		#region Resource writers and readers (for RDLX(-v1) and RDF)

		/// <summary>
		/// Nothing is written for file versions below 4. The record is the marker 40, the inner key
		/// id, the reference count and the image bytes, and reading the memory pool entry may bring
		/// it back from disk.
		/// </summary>
		public void WriteResourceData(BinaryWriter writer, short fileVersion, InnerKey resource)
		{
			if (fileVersion < 4) return;

			if (resource.IsEmpty)
				throw new InvalidOperationException(ResourceStrings.GetString(32788));

			var refCount = GetRefCount(resource);
			writer.Write((short)40);
			writer.Write(resource.Id);
			writer.Write(refCount);
			writer.Write(_memoryPool[resource].ToByteArray());
		}

		/// <summary>
		/// The stored reference count is read only to advance the stream. The counts are rebuilt
		/// from the keys mapped by ReadResourceKey.
		/// </summary>
		public void ReadResourceData(BinaryReader reader, short fileVersion)
		{
			var innerKeyId = reader.ReadInt32();
			var refCount = reader.ReadInt32();
			var innerKey = new InnerKey(innerKeyId);
			// The inner key counter is raised past every loaded id, so later added images do not
			// collide with ids read from the file.
			if (innerKeyId > _lastInnerKey)
				_lastInnerKey = innerKeyId;
			_memoryPool.Add(innerKey, _resourceFactory.CreateWithReader(reader));
		}

		/// <summary>
		/// A fresh resource key is created, but the inner key id is taken from the file, so several
		/// loaded keys can share one stored image.
		/// </summary>
		public ResourceKey ReadResourceKey(BinaryReader reader)
		{
			var resourceKeyId = reader.ReadInt32();
			var resourceKey = CreateNewKey();
			var innerKey = new InnerKey(resourceKeyId);
			if (resourceKeyId > _lastInnerKey)
				_lastInnerKey = resourceKeyId;

			_resourceMap.Add(resourceKey, innerKey);
			return resourceKey;
		}

		public void WriteResourceKey(BinaryWriter writer, ResourceKey key)
		{
			var localInnerKey = LocateInnerKey(key);
			writer.Write(localInnerKey.Id);
		}

		#endregion

		#region Saving, disposing and lifecycle management methods

		/// <summary>
		/// Moving the image out of the GDI pool forces it into byte form, which is what the writers
		/// read from the memory pool.
		/// </summary>
		public void PrepareToSave(ResourceKey resource)
		{
			var innerKey = LocateInnerKey(resource);

			if (innerKey.IsEmpty)
				return;

			if (_gdiImagePool.ContainsKey(innerKey))
				_gdiImagePool.Purge(innerKey);
		}

		public void PurgeGdiCache()
		{
			_gdiImagePool.PurgeAll();
		}

		public void PurgeToDisk()
		{
			_gdiImagePool.PurgeAll();
			_memoryPool.PurgeAll();
		}

		public void Dispose()
		{
			Clear();
		}

		/// <summary>
		/// Clones the specified resource image resource. Each resulting key therefore points to a unique image.
		/// </summary>
		/// <param name="key">The original images resource key.</param>
		/// <param name="targetStorage">The <see cref="ResourceManager"/> that is to store the cloned image.</param>
		/// <param name="imageService">The <see cref="IImagePersistenceService"/> used to save the <see cref="Image"/> within the <see cref="ImageResource"/>.</param>
		public ResourceKey CloneResource(ResourceKey key, ResourceManager targetStorage, IImagePersistenceService imageService)
		{
			if (targetStorage == null)
				throw new ArgumentNullException(ResourceStrings.GetString(32862));
			// Cloning into the same manager is rejected, because the clone must land in a separate
			// store.
			if (targetStorage == this)
				throw new ArgumentException(ResourceStrings.GetString(32844), ResourceStrings.GetString(32862));

			lock (_readlock)
				return targetStorage.Add((ImageResource)Locate(key, imageService).Clone());
		}

		#endregion

		#region Helper methods
		internal sealed class GdiPoolNode : CacheNode<InnerKey, ImageResource>
		{
			internal GdiPoolNode(InnerKey key, ImageResource value)
				: base(key, value)
			{
			}

			public override long SpaceUsed => Value.ImageSize;
		}

		internal sealed class GdiPoolNodeFactory : CacheNodeFactory<InnerKey, ImageResource>
		{
			public static readonly CacheNodeFactory<InnerKey, ImageResource> Instance = new GdiPoolNodeFactory();
			private GdiPoolNodeFactory()
			{
			}

			public override CacheNode<InnerKey, ImageResource> CreateNew(InnerKey key, ImageResource node)
			{
				return new GdiPoolNode(key, node);
			}
		}

		internal sealed class GdiCachePolicy : GenericCache<InnerKey, ImageResource>.CachePolicy<CacheNode<InnerKey, ImageResource>>
		{
			private readonly int _maxItemsCount;
			/// <summary>
			/// Purging a GDI image first turns it into bytes. If an identical byte image already
			/// sits in the memory pool, every resource key that pointed at the purged inner key is
			/// re-pointed to that existing inner key, so duplicates collapse into one entry and
			/// reference counts merge.
			/// </summary>
			private readonly int _itemsCountThreshold;

			public GdiCachePolicy(long maxCapacity, int maxItemsCount)
				: base(maxCapacity, maxCapacity * 2 / 3)
			{
				_maxItemsCount = maxItemsCount;
				_itemsCountThreshold = maxItemsCount * 2 / 3;
			}

			/// <summary>
			/// The pool counts as over the limit when either the byte size exceeds capacity or the
			/// item count reaches the maximum, since image count and image bytes are bounded
			/// separately.
			/// </summary>
			public override bool IsAboveLimit => SpaceUsed > Capacity || ItemCount >= _maxItemsCount;
			/// <summary>
			/// A purge frees space down to two thirds of both limits, so the pool does not purge
			/// again on the very next add. For example, with capacity 900 and 30 items, a new image
			/// fits only if the bytes then stay at or under 600 and at most 20 items are held.
			/// </summary>
			public override bool FitsInCache(long requiredSpace) => SpaceUsed + requiredSpace <= TargetCapacityOnPurge && ItemCount <= _itemsCountThreshold;
		}

		internal sealed class ImageResource : IResource, IEquatable<IResource>, ICloneable, IEquatable<ImageResource>
		{
			private Image _image;
			private ResourceStorageType _storageType;

			public IImagePersistenceService ImageService { get; }

			private ImageResource(byte[] data, IImagePersistenceService imagePersistenceService)
			{
				if (data == null)
					throw new ArgumentNullException(ResourceStrings.GetString(33068));

				ImageService = imagePersistenceService;
				using (var bufferStream = new MemoryStream(data))
				{
					using (var reader = new BinaryReader(bufferStream, System.Text.Encoding.Unicode))
						Load(reader, out _image, imagePersistenceService);
				}
				_storageType = ResourceStorageType.Managed;
				ImageSize = CalculateImageSize(_image);
			}

			private ImageResource(BinaryReader reader, IImagePersistenceService imageService)
			{
				ImageService = imageService;
				Load(reader, out _image, imageService);
				_storageType = ResourceStorageType.Managed;
				ImageSize = CalculateImageSize(_image);
			}

			private ImageResource(Image image, ResourceStorageType storageType, IImagePersistenceService imageService)
			{
				if (image == null)
					throw new ArgumentNullException(ResourceStrings.GetString(33059));

				ImageService = imageService;
				_image = image;
				_storageType = storageType;
				ImageSize = CalculateImageSize(image);
			}

			public Image Image => _image;

			public long ImageSize { get; private set; }

			public ResourceStorageType StorageType => _storageType;
			public byte[] ToByteArray()
			{
				using (new SyncImage(_image))
				{
					using (var bufferStream = new MemoryStream())
					{
						using (var writer = new BinaryWriter(bufferStream, System.Text.Encoding.Unicode))
							Save(_image, writer, ImageService);
						return bufferStream.ToArray();
					}
				}
			}

			/// <summary>
			/// ManagedNoDispose images are not disposed here because another resource may share
			/// them. The reference is dropped in every case.
			/// </summary>
			public void Release()
			{
				switch (_storageType)
				{
					case ResourceStorageType.External:
					case ResourceStorageType.Managed:
						_image.Dispose();
						break;
				}
				_image = null;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as ImageResource);
			}

			/// <summary>
			/// Equality compares image object references, not pixel content. Duplicate detection in
			/// the GDI pool therefore matches only the very same Image instance.
			/// </summary>
			public bool Equals(IResource other)
			{
				var otherImage = other as ImageResource;
				return otherImage != null && _image == otherImage._image;
			}

			public bool Equals(ImageResource otherImage)
			{
				return otherImage != null && _image == otherImage._image;
			}

			/// <summary>
			/// Clones this <see cref="ImageResource"/>. The resulting ImageResource can be safely disposed by the caller
			/// without impacted this instance.
			/// </summary>
			public object Clone()
			{
				// A Managed image is shared rather than copied. Both this instance and the clone
				// become ManagedNoDispose, so neither Release disposes the image the other still
				// uses. Any other storage type gets an independent copy made by a serialize and
				// reload round trip.
				switch (_storageType)
				{
					case ResourceStorageType.Managed:
						_storageType = ResourceStorageType.ManagedNoDispose;
						return new ImageResource(_image, ResourceStorageType.ManagedNoDispose, ImageService);
				}

				return new ImageResource(CloneImage(_image, ImageService), ResourceStorageType.Managed, ImageService);
			}
			private static Image CloneImage(Image image, IImagePersistenceService imageService)
			{
				Image result;
				using (var memStream = new MemoryStream())
				{
					using (var writer = new BinaryWriter(memStream))
					{
						Save(image, writer, imageService);
						writer.Flush();
						memStream.Position = 0;

						using (var reader = new BinaryReader(memStream))
							Load(reader, out result, imageService);
					}
				}
				return result;
			}

			/// <summary>
			/// Calculates the size of the images. This is crude as the physical memory may have already purged information, however, it is usefull as a way of managing limits.
			/// </summary>
			private long CalculateImageSize(Image image)
			{
				using (var item = new SyncImage(image))
				{
					// Metafiles have no meaningful pixel buffer, so their size is taken as the
					// length of their serialized data.
					if (item.Image.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Wmf.Guid
						 || item.Image.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Emf.Guid)
						return RawImageResourceData.FromImage(image, ImageService).Data.Length;

					// Bits per pixel are taken from bits 8 to 15 of the PixelFormat value. For
					// example, a 100x50 image at 32 bpp counts as 100*50*4 = 20000 bytes. Formats
					// below 8 bpp round down to 0 bytes.
					int bpp = ((int)item.Image.PixelFormat >> 8) & 0xFF;
					return item.Image.Width * item.Image.Height * (bpp / 8);
				}
			}

			private static void Load(BinaryReader reader, out Image image, IImagePersistenceService imageService)
			{
				image = RawImageResourceData.FromStream(reader).CreateImage(imageService);
			}

			private static void Save(Image image, BinaryWriter writer, IImagePersistenceService imageService)
			{
				RawImageResourceData.FromImage(image, imageService).Write(writer);
			}

			internal sealed class Factory : IResourceFactory<ImageResource>
			{
				public ImageResource Wrap(Image image, ResourceStorageType storageType, IImagePersistenceService imageService)
				{
					return new ImageResource(image, storageType, imageService);
				}

				public ImageResource CreateFromRdf(BinaryReader reader, IImagePersistenceService imageService)
				{
					return new ImageResource(reader, imageService);
				}

				public MemorizedResource CreateWithReader(BinaryReader reader)
				{
					return new MemorizedResource(RawImageResourceData.FromStream(reader).ToBytes());
				}

				public ImageResource CreateFromBuffer(byte[] data, IImagePersistenceService imagePersistenceService)
				{
					if (data == null)
						throw new ArgumentNullException(ResourceStrings.GetString(33049));
					return new ImageResource(data, imagePersistenceService);
				}
			}
		}

		internal sealed class MemorizedResource : IEquatable<MemorizedResource>, IResource, IEquatable<IResource>
		{
			/// <summary>
			/// Used by the <see cref="ResourceManager"/> to manage items moved from or added to the cache.
			/// They cannot be managed
			/// </summary>
			private byte[] _data;
			private byte[] _uniqueIdentifier;
			private bool _released;

			public static MemorizedResource CreateFor(IResource resource)
			{
				return new MemorizedResource(resource.ToByteArray());
			}

			private MemorizedResource(byte[] buffer, byte[] uniqueIdentifier)
			{
				if (buffer == null)
					throw new ArgumentNullException(ResourceStrings.GetString(33052));
				_data = buffer;
				_uniqueIdentifier = uniqueIdentifier;
			}

			public MemorizedResource(byte[] buffer) : this(buffer, null)
			{
			}

			public byte[] UniqueIdentifier
			{
				get
				{
					CheckIsNotReleased();
					if (_uniqueIdentifier == null)
						_uniqueIdentifier = HashDigest.ComputeHashAlternate(_data);
					return _uniqueIdentifier;
				}
			}

			private void CheckIsNotReleased()
			{
				if (_released)
					throw new InvalidOperationException(ResourceStrings.GetString(33045));
			}

			public byte[] ToByteArray()
			{
				CheckIsNotReleased();
				return _data;
			}

			/// <summary>
			/// Counts the data and the cached hash, if present, toward the memory pool size.
			/// </summary>
			public int SpaceUsed
			{
				get
				{
					int result = _data != null ? _data.Length : 0;
					if (_uniqueIdentifier != null)
						result += _uniqueIdentifier.Length;
					return result;
				}
			}

			public void Release()
			{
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

			/// <summary>
			/// Equality compares content hashes. The hash is computed once and cached, and a
			/// released resource throws when compared.
			/// </summary>
			private bool EqualsImpl(MemorizedResource other)
			{
				if (other == null)
					return false;

				var buf1 = UniqueIdentifier;
				var buf2 = other.UniqueIdentifier;

				if (buf1.Length != buf2.Length)
					return false;

				for (int i = 0; i < buf1.Length; i++)
					if (buf1[i] != buf2[i])
						return false;

				return true;
			}

			private sealed class CacheSerializer : IBinaryPersist<MemorizedResource>
			{
				public void Save(MemorizedResource item, BinaryWriter writer)
				{
					if (item == null)
						throw new ArgumentNullException(ResourceStrings.GetString(33105));
					if (writer == null)
						throw new ArgumentNullException(ResourceStrings.GetString(33108));

					// The hash length is written as a single byte, with 0 meaning no hash. Load
					// reads it back the same way, so the two methods must keep this layout in
					// step.
					if (item._uniqueIdentifier != null)
					{
						writer.Write((byte) item._uniqueIdentifier.Length);
						writer.Write(item._uniqueIdentifier);
					}
					else
						writer.Write((byte) 0);

					var data = item.ToByteArray();
					writer.Write(data.Length);
					writer.Write(data);
				}

				public MemorizedResource Load(BinaryReader reader)
				{
					var uniqueIdLength = (int) reader.ReadByte();
					byte[] uniqueIdentifier = null;
					if (uniqueIdLength > 0)
						uniqueIdentifier = reader.ReadBytes(uniqueIdLength);

					var dataLength = reader.ReadInt32();
					return new MemorizedResource(reader.ReadBytes(dataLength), uniqueIdentifier);
				}
			}

			public static readonly IBinaryPersist<MemorizedResource> Serializer = new CacheSerializer();
		}

		private class MemoryPoolNode : CacheNode<InnerKey, MemorizedResource>
		{
			public MemoryPoolNode(InnerKey key, MemorizedResource value) : base(key, value)
			{
			}

			public override long SpaceUsed => Value.SpaceUsed;
		}

		internal sealed class MemoryPoolNodeFactory : CacheNodeFactory<InnerKey, MemorizedResource>
		{
			public static readonly CacheNodeFactory<InnerKey, MemorizedResource> Instance = new MemoryPoolNodeFactory();
			private MemoryPoolNodeFactory()
			{
			}

			public override CacheNode<InnerKey, MemorizedResource> CreateNew(InnerKey key, MemorizedResource node)
			{
				return new MemoryPoolNode(key, node);
			}
		}
		#endregion

		internal struct Stats
		{
			public readonly GenericCache<InnerKey, ImageResource>.PoolStats Gdi;
			public readonly GenericCache<InnerKey, MemorizedResource>.PoolStats Memory;
			public readonly int DiskCacheSize;
			public readonly int DiskCacheItemsCount;

			internal Stats(
				GenericCache<InnerKey, ImageResource>.PoolStats gdiPoolStats,
				GenericCache<InnerKey, MemorizedResource>.PoolStats memoryStats,
				int diskCacheSize,
				int diskCacheItemsCount
			)
			{
				Gdi = gdiPoolStats;
				Memory = memoryStats;
				DiskCacheSize = diskCacheSize;
				DiskCacheItemsCount = diskCacheItemsCount;
			}

			public override string ToString()
			{
				var totalGdiRequests = Gdi.HitCount;
				// With no hits the miss ratio is reported as 100 percent instead of dividing by
				// zero.
				var gdiMiss = totalGdiRequests != 0 ? (float) Gdi.MissedHitsCount / Gdi.HitCount : 1.0f;

				var totalMemoryRequests = Memory.HitCount;
				var memoryMiss = totalMemoryRequests != 0 ? (float)Memory.MissedHitsCount / Memory.HitCount : 1.0f;

				return string.Format(ResourceStrings.GetString(33101),
					Gdi.ItemsCount,
					Memory.Size / 1024,
					DiskCacheSize / 1024,
					Memory.ItemsCount,
					DiskCacheItemsCount,
					Gdi.HitCount, gdiMiss * 100,
					Memory.HitCount, memoryMiss * 100);
			}
		}

		#region Implementation of the private managed and unmanaged resource pools

		private const double DefaultPoolFillFactor = 0.7;
		private readonly GenericCache<InnerKey, ImageResource> _gdiImagePool;
		private readonly GenericCache<InnerKey, MemorizedResource> _memoryPool;
		private ICache<InnerKey, MemorizedResource> _diskCache;
		private readonly Dictionary<InnerKey, IResource> _unmanagedItems;
		private readonly Dictionary<ResourceKey, InnerKey> _resourceMap;
		private readonly ImageResource.Factory _resourceFactory;
		private IImagePersistenceService _tempImageService;
		private long _lastKeyId;
		private long _lastInnerKey;

		/// <summary>
		/// The GDI pool missed, so the image is rebuilt from the memory pool bytes and then removed
		/// from that pool, which keeps each inner key in exactly one pool. The persistence service
		/// comes from Locate through _tempImageService, so a fetch triggered outside Locate gets no
		/// service.
		/// </summary>
		private void _gdiImagePool_FetchItem(object sender, GenericCache<InnerKey, ImageResource>.FetchItemEventArgs e)
		{
			var item = _memoryPool[e.Key];
			if (item != null)
			{
				e.Value = _resourceFactory.CreateFromBuffer(item.ToByteArray(), _tempImageService);
				_memoryPool.Remove(e.Key);
			}
		}

		private void _gdiImagePool_PurgeItem(object sender, GenericCache<InnerKey, ImageResource>.PurgeItemEventArgs e)
		{
			var key = e.Node.Key;
			var resource = e.Node.Value;

			// The memory pool must not already hold this inner key. GDI and memory pool entries
			// for one inner key are kept mutually exclusive.
			if (_memoryPool.ContainsKey(key))
				throw new InvalidOperationException(ResourceStrings.GetString(32943));

			var resourceClone = MemorizedResource.CreateFor(resource);
			var existingKey = LocateResource(resourceClone, _memoryPool);
			if (!existingKey.IsEmpty)
			{
				var innerKeysPointingTo = new List<ResourceKey>();
				foreach (var kvp in _resourceMap)
					if (kvp.Value.Equals(key))
						innerKeysPointingTo.Add(kvp.Key);

				//replacing innerkey to existingkey for the keys pointed to key
				foreach (var resourceKey in innerKeysPointingTo)
					_resourceMap[resourceKey] = existingKey;
			}
			else
			{
				_memoryPool.Add(key, resourceClone);
			}
			// Released only after the byte form has been stored or matched, so the image data is
			// never lost between the two pools.
			resource.Release();
		}

		/// <summary>
		/// A memory pool purge spills the bytes to the disk cache. The cache is created lazily on
		/// the first spill, and when disk caching is off a spill is an error rather than a silent
		/// loss.
		/// </summary>
		private void _memoryPool_PurgeItem(object sender, GenericCache<InnerKey, MemorizedResource>.PurgeItemEventArgs e)
		{
			if (_diskCache == null)
			{
				if (!_storageOptions.CacheToDisk)
					throw new InvalidOperationException(Resources.bbwd);
				_diskCache = CreateDiskCache();
			}

			var key = e.Node.Key;
			var resource = e.Node.Value;

			// An entry already on disk is not written again. The in-memory copy is released either
			// way.
			if (!_diskCache.Contains(key))
				_diskCache.Add(key, resource);

			resource.Release();
		}

		private ICache<InnerKey, MemorizedResource> CreateDiskCache()
		{
			return !_storageOptions.UseNullDiskCache
				? (ICache<InnerKey, MemorizedResource>) new DiskCache<InnerKey, MemorizedResource>(_storageOptions.CacheDirectory, MemorizedResource.Serializer)
				: new NullCache<InnerKey, MemorizedResource>();
		}

		/// <summary>
		/// A memory pool miss can only be served from disk. Reaching this with no disk cache means
		/// the key was never spilled.
		/// </summary>
		private void _memoryPool_FetchItem(object sender, GenericCache<InnerKey, MemorizedResource>.FetchItemEventArgs e)
		{
			if (_diskCache == null)
				throw new InvalidOperationException(ResourceStrings.GetString(32896));

			e.Value = _diskCache.Get(e.Key);
		}

		#endregion

		internal InnerKey LocateInnerKey(ResourceKey key)
		{
			InnerKey innerKey;
			if (_resourceMap.TryGetValue(key, out innerKey))
				return innerKey;

			throw new ArgumentException(ResourceStrings.GetString(32968), ResourceStrings.GetString(33064));
		}

		/// <summary>
		/// This is a linear search by equality. It returns InnerKey.Empty when no entry matches.
		/// </summary>
		private static InnerKey LocateResource<T>(T resource, IEnumerable<KeyValuePair<InnerKey, T>> list)
			where T : IEquatable<T>
		{
			foreach (var kv in list)
			{
				if (resource.Equals(kv.Value))
					return kv.Key;
			}
			return InnerKey.Empty;
		}

		/// <summary>
		/// This is a linear scan over all mappings, so the cost grows with the number of resource
		/// keys.
		/// </summary>
		private int GetRefCount(InnerKey resource)
		{
			return _resourceMap.Values.Count(resource.Equals);
		}
	}
}
