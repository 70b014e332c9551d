namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
	/// <summary>
	/// Содержит параметры инициализации хранилища ресурсов
	/// </summary>
	internal struct ResourceStorageOptions
	{
		/// <summary>
		/// 1024 * 1024 bytes; multiplied into the long pool sizes below, so 100 * MegaBytes is
		/// 104857600 bytes.
		/// </summary>
		private const long MegaBytes = 1048576L;
		/// <summary>
		/// 1024 * 1024 * 1024 bytes; 3L * GigaBytes gives 3221225472, which only fits because
		/// MemoryPoolCapacity is a long.
		/// </summary>
		private const long GigaBytes = 1073741824L;

		/// <summary>
		/// Параметры инициализации хранилища ресурсов по умолчанию, которые обозначают 
		/// <para>Максиммальное число GDI-объектов в кэше: 500</para>
		/// <para>Максимальный объем памяти для хранения GDI-объектов: 100MB</para>
		/// <para>Процент заполненности пула GDI-объектов при котором запускается механизм удаления: 75%</para>
		/// <para>Максиммальный объем памяти для хранения бинарных данных ресурсов: 100MB</para>
		/// <para>Процент заполненности памяти для бинарных ресурсов при котором запускается механизм удаления и кэширования на диск: 75%</para>
		/// <para>Кэшировать на диск при заполнении кэша бинарных ресурсов: true</para>
		/// </summary>
		public static readonly ResourceStorageOptions DefaultOptions = new ResourceStorageOptions(500, 100 * MegaBytes, 0.75, 100 * MegaBytes, 0.75, true, "", false);

		/// <summary>
		/// Differs from DefaultOptions in a memory capacity of 3 GB, a memory fill factor of 0, no
		/// disk caching and the no-storage disk stub switched on.
		/// </summary>
		public static readonly ResourceStorageOptions DefaultOptionsNoCache = new ResourceStorageOptions(
			gdiPoolCapacity: 500,                    // Макс. кол-во Gdi ресурсов в кэше
			gdiPoolSize: 100L * MegaBytes,           // Макс. объем памяти для Gdi ресурсов
			linePoolFillFactor: 0.75,
			memoryHashPoolCapacity: 3L * GigaBytes,
			memoryHashPoolFillFactor: 0d,
			cacheToDisk: false,
			cacheDirectory: "",
			useNullDiskCache: true);

		/// <summary>
		/// Same as DefaultOptionsNoCache except that the memory fill factor is 0.75 and cacheToDisk
		/// is true, while useNullDiskCache stays true.
		/// </summary>
		public static readonly ResourceStorageOptions DefaultOptionsNullCache = new ResourceStorageOptions(
			gdiPoolCapacity: 500,                    // Макс. кол-во Gdi ресурсов в кэше
			gdiPoolSize: 100L * MegaBytes,           // Макс. объем памяти для Gdi ресурсов
			linePoolFillFactor: 0.75,
			memoryHashPoolCapacity: 3L * GigaBytes,
			memoryHashPoolFillFactor: 0.75,
			cacheToDisk: true,
			cacheDirectory: "",
			useNullDiskCache: true);

		/// <summary>
		/// Создает новый экземпляр структуры с параметрами инициализации хранилища ресурсов
		/// </summary>
		/// <param name="gdiPoolCapacity">Max кол-во объектов в хэш-пуле GDI-объектов</param>
		/// <param name="gdiPoolSize">Максимальное кол-во выделяемой памяти для хэш-пула GDI-объектов</param>
		/// <param name="linePoolFillFactor">Коэффициент (0,0 - 0,99999) заполненности пула <see cref="GdiResourceStorage"/>, при достижении которой старые GDI объекты будут удаляться для освобождения памяти</param>
		/// <param name="memoryHashPoolCapacity">Max кол-во объектов в памяти</param>
		/// <param name="memoryHashPoolFillFactor">Коэффициент (0,0 - 0,99999) заполненности пула <see cref="BinaryDataStorage"/>, при достижении которой старше бинарные данные будут удаляться из памяти для освобождения памяти (в <see cref="ResourceStorageOptions.CacheToDisk"/> - true, будут кэшироваться на диск)</param>
		/// <param name="cacheToDisk">Кэшировать старые файлы бинарных данных диск для освобождения памяти</param>
		/// <param name="cacheDirectory">Директория для кэширования на диск. Если задано значение null или пустая строка, то будет создана директория в %Temp%</param>
		public ResourceStorageOptions(int gdiPoolCapacity, int gdiPoolSize, double linePoolFillFactor, long memoryHashPoolCapacity, double memoryHashPoolFillFactor, bool cacheToDisk, string cacheDirectory)
			: this(gdiPoolCapacity, (long)(gdiPoolSize), linePoolFillFactor, memoryHashPoolCapacity, memoryHashPoolFillFactor, cacheToDisk, cacheDirectory, false)
		{
		}
		/// <summary>
		/// Создает новый экземпляр структуры с параметрами инициализации хранилища ресурсов
		/// </summary>
		/// <param name="gdiPoolCapacity">Max кол-во объектов в хэш-пуле GDI-объектов</param>
		/// <param name="linePoolFillFactor">Коэффициент (0,0 - 0,99999) заполненности пула <see cref="GdiResourceStorage"/>, при достижении которой старые GDI объекты будут удаляться для освобождения памяти</param>
		/// <param name="memoryHashPoolCapacity">Max кол-во объектов в памяти</param>
		/// <param name="memoryHashPoolFillFactor">Коэффициент (0,0 - 0,99999) заполненности пула <see cref="BinaryDataStorage"/>, при достижении которой старше бинарные данные будут удаляться из памяти для освобождения памяти (в <see cref="ResourceStorageOptions.CacheToDisk"/> - true, будут кэшироваться на диск)</param>
		/// <param name="cacheToDisk">Кэшировать старые файлы бинарных данных диск для освобождения памяти</param>
		/// <param name="cacheDirectory">Директория для кэширования на диск. Если задано значение null или пустая строка, то будет создана директория в %Temp%</param>
		public ResourceStorageOptions(int gdiPoolCapacity, double linePoolFillFactor, long memoryHashPoolCapacity, double memoryHashPoolFillFactor, bool cacheToDisk, string cacheDirectory)
			: this(gdiPoolCapacity, 100L * MegaBytes, linePoolFillFactor, memoryHashPoolCapacity, memoryHashPoolFillFactor, cacheToDisk, cacheDirectory, false)
		{
		}

		/// <summary>
		/// Создает новый экземпляр структуры с параметрами инициализации хранилища ресурсов
		/// </summary>
		/// <param name="gdiPoolCapacity">Max кол-во объектов в хэш-пуле GDI-объектов</param>
		/// <param name="gdiPoolSize">Максимальное кол-во выделяемой памяти для хэш-пула GDI-объектов</param>
		/// <param name="linePoolFillFactor">Коэффициент (0,0 - 0,99999) заполненности пула <see cref="GdiResourceStorage"/>, при достижении которой старые GDI объекты будут удаляться для освобождения памяти</param>
		/// <param name="memoryHashPoolCapacity">Max кол-во объектов в памяти</param>
		/// <param name="memoryHashPoolFillFactor">Коэффициент (0,0 - 0,99999) заполненности пула <see cref="BinaryDataStorage"/>, при достижении которой старше бинарные данные будут удаляться из памяти для освобождения памяти (в <see cref="ResourceStorageOptions.CacheToDisk"/> - true, будут кэшироваться на диск)</param>
		/// <param name="cacheToDisk">Кэшировать старые файлы бинарных данных диск для освобождения памяти</param>
		/// <param name="cacheDirectory">Директория для кэширования на диск. Если задано значение null или пустая строка, то будет создана директория в %Temp%</param>
		/// <param name="useNullDiskCache">Вместо дискового кэширования будет использоваться заглушка без сохранения</param>
		public ResourceStorageOptions(int gdiPoolCapacity, long gdiPoolSize, double linePoolFillFactor, long memoryHashPoolCapacity, double memoryHashPoolFillFactor, bool cacheToDisk, string cacheDirectory, bool useNullDiskCache)
		{
			// Each field is copied as given; no range check is made, so a fill factor outside 0..1
			// or a negative capacity reaches the storage unchanged.
			this.GdiPoolCapacity = gdiPoolCapacity;
			// The int overload widens gdiPoolSize to long before it gets here, so an int size can
			// never exceed about 2 GB, while this overload can.
			this.GdiPoolSizeCapacity = gdiPoolSize;
			// The linePoolFillFactor argument is the one stored as GdiPoolFillFactor.
			this.GdiPoolFillFactor = linePoolFillFactor;
			// The memory pool's CacheToDisk flag and the UseNullDiskCache flag are stored
			// independently; both shipped no-cache presets set UseNullDiskCache to true.
			this.CacheToDisk = cacheToDisk;
			// Stored as a long, so the 3 GB presets keep their full value.
			this.MemoryPoolCapacity = memoryHashPoolCapacity;
			this.MemoryPoolFillFactor = memoryHashPoolFillFactor;
			// Null and an empty string are both accepted here; the doc comment says either leads
			// to a directory under %Temp%.
			this.CacheDirectory = cacheDirectory;
			// The seven-argument and six-argument overloads always pass false here.
			this.UseNullDiskCache = useNullDiskCache;
		}

		/// <summary>
		/// Кол-во объектов в кэше <see cref="GDIResourceStorage"/>
		/// </summary>
		public int GdiPoolCapacity;

		/// <summary>
		/// Макс. кол-во выделяемой памяти для хэширования Gdi объектов
		/// </summary>
		public long GdiPoolSizeCapacity;


		/// <summary>
		/// Процент (0,0 - 99999,0) заполненности пула при достижении которого запускается механизм освобождения памяти
		/// </summary>
		public double GdiPoolFillFactor;
		
		/// <summary>
		/// Должен ли кэш бинарных данных, запускать механизм освобождения памяти кэшированием на диск
		/// </summary>
		public bool CacheToDisk;
		
		/// <summary>
		/// Кол-во объектов в кэше <see cref="BinaryDataStorage"/>
		/// </summary>
		public long MemoryPoolCapacity;
		
		/// <summary>
		/// Процент (0,0 - 99999,0) заполненности пула при достижении которого запускается механизм освобождения памяти
		/// </summary>
		public double MemoryPoolFillFactor;
		
		/// <summary>
		/// Директория для кэширования на диск. Если задано значение null или пустая строка, то будет создана директория в %Temp%
		/// </summary>
		public string CacheDirectory;
		
		/// <summary>
		/// Вместо дискового кэширования будет использоваться заглушка без сохранения
		/// </summary>
		public bool UseNullDiskCache;

	}
}
