namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Declaration of a structure containing options for the StoreUpdate
	/// mechanism storing resource overflow in pools based on memory usage of a
	/// given resource manager.
	/// </summary>
	internal struct ResourceStorageOptions
	{
		/// <summary>
		/// Sets the Gdi Pool Capacity. 
		/// </summary>
		public int GdiPoolCapacity;
		/// <summary>
		/// Gdi Pool Size Capacity determines the size of the Gdi pool.
		/// </summary>
		public long GdiPoolSizeCapacity;
		/// <summary>
		/// Gdi Pool Fill Factor is a value from 0 through 1 which specifies
		/// how much of a pool should be empty before it is expanded. 
		/// </summary>
		public double GdiPoolFillFactor;
		/// <summary>
		/// important for report publisher to allow caching of e.g. pictures!
		/// </summary>
		public bool CacheToDisk;
		/// <summary>
		/// Sets the size of the memory pool. 
		/// </summary>
		public long MemoryPoolCapacity;
		/// <summary>
		/// Sets the fill factor to the Memory pool.
		/// </summary>
		public double MemoryPoolFillFactor;
		/// <summary>
		/// Sets the cache data folder.
		/// </summary>
		public string CacheDirectory;
		/// <summary>
		/// Sets the object of ResourceManager.
		/// With disable (true) CacheToDisk, DiskHashPool will not be allocated.
		/// </summary>
		public bool UseNullDiskCache;

		/// <summary>
		/// 1,048,576 bytes; 100 × this is 104,857,600.
		/// </summary>
		private const long MegaBytes = 1024 * 1024;
		/// <summary>
		/// 1,073,741,824 still fits in an int before it becomes long. Multiplying by 3 is done in
		/// long, which gives 3,221,225,472 without overflow.
		/// </summary>
		private const long GigaBytes = 1024 * 1024 * 1024;

		/// <summary>
		/// Declaration of a structure containing options for the StoreUpdate
		/// mechanism storing resource overflow in pools based on memory usage
		/// of a given resource manager.
		/// </summary>
		/// <param name="gdiPoolCapacity">gdiPool or LinePool capacity.</param>
		/// <param name="gdiPoolSize">Sets the gdiPool Capacity.</param>
		/// <param name="linePoolFillFactor">Sets the fill factor to the LinePool.
		/// This value specifies how much of a pool should be empty when it is expanded.
		/// A value of 0 means that every buffer will be used (reused) before the pool is expanded,
		/// a value of 1 means that the pool is expanded when a buffer is added.</param>
		/// <param name="memoryHashPoolCapacity">Sets the memoryHashPool size.</param>
		/// <param name="memoryHashPoolFillFactor">Sets the fill factor to the MemoryHashPool.</param>
		/// <param name="cacheToDisk">Sets to cache to disk. It is important for report publisher
		/// to allow caching e.g. of pictures!</param>
		/// <param name="cacheDirectory">Sets the cache data folder.</param>
		public ResourceStorageOptions(int gdiPoolCapacity, int gdiPoolSize, 
			double linePoolFillFactor, long memoryHashPoolCapacity, 
			double memoryHashPoolFillFactor, 
			bool cacheToDisk, string cacheDirectory)
			:this(
				gdiPoolCapacity,
				gdiPoolSize,
				linePoolFillFactor,
				memoryHashPoolCapacity,
				memoryHashPoolFillFactor,
				cacheToDisk,
				cacheDirectory,
				false)
		{}

		/// <summary>
		/// Declaration of a structure containing options for the StoreUpdate
		/// mechanism storing resource overflow in pools based on memory usage
		/// of a given resource manager.
		/// </summary>
		/// <param name="gdiPoolCapacity">gdiPool or LinePool capacity.</param>
		/// <param name="linePoolFillFactor">Sets the fill factor to the LinePool.
		/// This value specifies how much of a pool should be empty when it is expanded.
		/// A value of 0 means that every buffer will be used (reused) before the pool is expanded,
		/// a value of 1 means that the pool is expanded when a buffer is added.</param>
		/// <param name="memoryHashPoolCapacity">Sets the memory hashPool size.</param>
		/// <param name="memoryHashPoolFillFactor">Sets the fill factor to the MemoryHashPool.</param>
		/// <param name="cacheToDisk">Sets to cache to disk. It is important for report publisher
		/// to allow caching e.g. of pictures!</param>
		/// <param name="cacheDirectory">Sets the cache data folder.</param>
		public ResourceStorageOptions(int gdiPoolCapacity,
			double linePoolFillFactor,
			long memoryHashPoolCapacity,
			double memoryHashPoolFillFactor, bool cacheToDisk, string cacheDirectory)
			:this(
				gdiPoolCapacity,
				100 * MegaBytes,
				linePoolFillFactor,
				memoryHashPoolCapacity,
				memoryHashPoolFillFactor,
				cacheToDisk,
				cacheDirectory,
				false)
		{}

		/// <summary>
		/// Declaration of a structure containing options for the StoreUpdate
		/// mechanism storing resource overflow in pools based on memory usage
		/// of a given resource manager.
		/// </summary>
		/// <param name="gdiPoolCapacity">gdiPool or LinePool capacity.</param>
		/// <param name="gdiPoolSize">Sets the gdiPool Capacity.</param>
		/// <param name="linePoolFillFactor">Sets the fill factor to the LinePool.
		/// This value specifies how much of a pool should be empty when it is expanded.
		/// A value of 0 means that every buffer will be used (reused) before the pool is expanded,
		/// a value of 1 means that the pool is expanded when a buffer is added.</param>
		/// <param name="memoryHashPoolCapacity">Sets the memoryHashPool size.</param>
		/// <param name="memoryHashPoolFillFactor">Sets the fill factor to the MemoryHashPool.</param>
		/// <param name="cacheToDisk">Sets to cache to disk. It is important for report publisher
		/// to allow caching e.g. of pictures!</param>
		/// <param name="cacheDirectory">Sets the cache data folder.</param>
		/// <param name="useNullDiskCache">With disable (true) CacheToDisk, DiskHashPool will not be allocated.</param>
		public ResourceStorageOptions(int gdiPoolCapacity, long gdiPoolSize, 
			double linePoolFillFactor, long memoryHashPoolCapacity, 
			double memoryHashPoolFillFactor, bool cacheToDisk, 
			string cacheDirectory, bool useNullDiskCache)
		{
			// All constructors end here. The two shorter ones always pass useNullDiskCache =
			// false.
			this.GdiPoolCapacity = gdiPoolCapacity;
			// gdiPoolSize is a byte size, not an entry count; the entry count is GdiPoolCapacity.
			this.GdiPoolSizeCapacity = gdiPoolSize;
			// Expected range is 0 to 1: 0 reuses every buffer before the pool grows, and 1 grows
			// it on every add.
			this.GdiPoolFillFactor = linePoolFillFactor;
			this.CacheToDisk = cacheToDisk;
			this.MemoryPoolCapacity = memoryHashPoolCapacity;
			this.MemoryPoolFillFactor = memoryHashPoolFillFactor;
			// An empty string is passed by all three defaults below.
			this.CacheDirectory = cacheDirectory;
			// True skips allocating the disk pool entirely.
			this.UseNullDiskCache = useNullDiskCache;
		}

		/// <summary>
		/// Sets the default structure of the required options for StoreUpdate
		/// mechanizm storing resource overflow in pools based on memory usage of
		/// a given resource manager.
		/// </summary>
		public static readonly ResourceStorageOptions DefaultOptions = 
			new ResourceStorageOptions(
				500,
				100 *  MegaBytes, 
				0.75,
				100 * MegaBytes, 
				0.75,
				true, 
				"",
                false);        

		/// <summary>
		/// Sets the default structure of the required options for StoreUpdate
		/// without cache for the Memory pool.
		/// </summary>
		public static readonly ResourceStorageOptions DefaultOptionsNoCache = 
			new ResourceStorageOptions(
				500,
				100 *  MegaBytes,
				0.75,
				3 * GigaBytes, 
				0,
				false,
				"",
                true);

		/// <summary>
		/// Sets the structure default options for StoreUpdate with cache an null cache.
		/// </summary> 
		public static readonly ResourceStorageOptions DefaultOptionsNullCache =
			new ResourceStorageOptions(
				500,
				100 * MegaBytes,
				0.75,
				3 * GigaBytes, 
				0.75,
				true,					
				"",
                true);					

	}
}
