/*
 * Holds sizing and caching settings for resource storage: a GDI pool bounded by item count and
 * byte size, a memory pool, fill factors and disk-cache switches. Three preset instances cover the
 * common combinations.
 */
namespace GrapeCity.QuaveRen.Core.Document.ResourceStorage
{
	internal struct ResourceStorageOptions
	{
		private const long MegaBytes = 1048576L;

		private const long GigaBytes = 1073741824L;

		/// <summary>
		/// Defaults: 500 GDI items, a 100 MB GDI size (104857600 = 100 × MegaBytes), 0.75 fill, a
		/// 100 MB memory pool at 0.75, disk caching on, an empty directory and no null disk cache.
		/// </summary>
		public static readonly ResourceStorageOptions DefaultOptions = new ResourceStorageOptions(500, 104857600, 0.75, 104857600L, 0.75, cacheToDisk: true, string.Empty, useNullDiskCache: false);

		/// <summary>
		/// No caching: a 3 GB memory pool (3221225472 = 3 × GigaBytes) with fill factor 0, disk
		/// caching off and the null disk cache on.
		/// </summary>
		public static readonly ResourceStorageOptions DefaultOptionsNoCache = new ResourceStorageOptions(500, 104857600, 0.75, 3221225472L, 0.0, cacheToDisk: false, string.Empty, useNullDiskCache: true);

		/// <summary>
		/// Like DefaultOptionsNoCache but with a 0.75 memory fill factor and disk caching left on,
		/// still backed by the null disk cache.
		/// </summary>
		public static readonly ResourceStorageOptions DefaultOptionsNullCache = new ResourceStorageOptions(500, 104857600, 0.75, 3221225472L, 0.75, cacheToDisk: true, string.Empty, useNullDiskCache: true);

		public int GdiPoolCapacity;

		public long GdiPoolSizeCapacity;

		public double GdiPoolFillFactor;

		public bool CacheToDisk;

		public long MemoryPoolCapacity;

		public double MemoryPoolFillFactor;

		public string CacheDirectory;

		public bool UseNullDiskCache;

		/// <summary>
		/// The int size is widened to long, and useNullDiskCache is fixed to false.
		/// </summary>
		public ResourceStorageOptions(int gdiPoolCapacity, int gdiPoolSize, double linePoolFillFactor, long memoryHashPoolCapacity, double memoryHashPoolFillFactor, bool cacheToDisk, string cacheDirectory)
			: this(gdiPoolCapacity, gdiPoolSize, linePoolFillFactor, memoryHashPoolCapacity, memoryHashPoolFillFactor, cacheToDisk, cacheDirectory, useNullDiskCache: false)
		{
		}

		/// <summary>
		/// Without a GDI size argument, the size cap defaults to 104857600 bytes (100 MB), and the
		/// null disk cache is off.
		/// </summary>
		public ResourceStorageOptions(int gdiPoolCapacity, double linePoolFillFactor, long memoryHashPoolCapacity, double memoryHashPoolFillFactor, bool cacheToDisk, string cacheDirectory)
			: this(gdiPoolCapacity, 104857600L, linePoolFillFactor, memoryHashPoolCapacity, memoryHashPoolFillFactor, cacheToDisk, cacheDirectory, useNullDiskCache: false)
		{
		}

		public ResourceStorageOptions(int gdiPoolCapacity, long gdiPoolSize, double linePoolFillFactor, long memoryHashPoolCapacity, double memoryHashPoolFillFactor, bool cacheToDisk, string cacheDirectory, bool useNullDiskCache)
		{
			GdiPoolCapacity = gdiPoolCapacity;
			GdiPoolSizeCapacity = gdiPoolSize;
			// The linePoolFillFactor argument is stored as the GDI pool fill factor.
			GdiPoolFillFactor = linePoolFillFactor;
			CacheToDisk = cacheToDisk;
			MemoryPoolCapacity = memoryHashPoolCapacity;
			MemoryPoolFillFactor = memoryHashPoolFillFactor;
			CacheDirectory = cacheDirectory;
			UseNullDiskCache = useNullDiskCache;
		}
	}
}
