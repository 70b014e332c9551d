/*
 * Bundles the default service implementations that an Excel workbook needs, creating each one
 * lazily on first access and keeping it for the life of the ExcelServices instance. The services
 * open zip packages and their entries, choose a calendar, turn a color index into a packed ARGB
 * value, encrypt and decrypt streams, and open files for reading, alongside the print writer,
 * workbook exporter and formula writer. The IExcelServices interface sees each service only as
 * object, through explicit members that forward to the typed properties, so both routes reach the
 * same cached instance. ExcelServicesFactory hands out a fresh ExcelServices per call, so two
 * service sets share nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using GrapeCity.Documents.Excel.Encryption;

namespace GrapeCity.Documents.Excel
{
    internal class ExcelServices : IExcelServices
    {
        /// <summary>
        /// Backing fields for the lazily built services; a null field means that service has not
        /// been created yet.
        /// </summary>
        private IStreamOpener _packageFactory;
        private ICalendarProvider _calendars;
        private IChangeNotifier _colorMap;
        private IStreamConverter _encryptor;
        private ActiveHost _fileStreams;
        private IWorkbookExporter _partSource;
        private IFormulaWriter _partHandler;
        private IPrintWriter _styles;

        /// <summary>
        /// Every property below follows one pattern: the field stays null until the first get
        /// builds the default implementation, and later gets return that same object.
        /// </summary>
        public IPrintWriter Styles
        {
            get
            {
                if (_styles == null)
                {
                    _styles = new PrintPdfRenderer();
                }

                return _styles;
            }
        }

        public IStreamOpener PackageFactory
        {
            get
            {
                if (_packageFactory == null)
                {
                    _packageFactory = new ZipPackageFactory();
                }

                return _packageFactory;
            }
        }

        public ICalendarProvider Calendars
        {
            get
            {
                if (_calendars == null)
                {
                    _calendars = new CalendarProvider();
                }

                return _calendars;
            }
        }

        public IChangeNotifier ColorMap
        {
            get
            {
                if (_colorMap == null)
                {
                    _colorMap = new IndexedColorMap();
                }

                return _colorMap;
            }
        }

        public IStreamConverter Encryptor
        {
            get
            {
                if (_encryptor == null)
                {
                    _encryptor = new EncryptionHandler();
                }

                return _encryptor;
            }
        }

        public ActiveHost FileStreams
        {
            get
            {
                if (_fileStreams == null)
                {
                    _fileStreams = new FileStreamProvider();
                }

                return _fileStreams;
            }
        }

        public IWorkbookExporter PartSource
        {
            get
            {
                if (_partSource == null)
                {
                    _partSource = new WorkbookPdfExporter();
                }

                return _partSource;
            }
        }

        public IFormulaWriter PartHandler
        {
            get
            {
                if (_partHandler == null)
                {
                    _partHandler = new FormulaTextProvider();
                }

                return _partHandler;
            }
        }

        /// <summary>
        /// These explicit members return the typed properties as object, so a caller going through
        /// IExcelServices triggers the same lazy creation and gets the same cached instance.
        /// </summary>
        object IExcelServices.PackageFactory => PackageFactory;

        object IExcelServices.Calendars => Calendars;

        object IExcelServices.ColorMap => ColorMap;

        object IExcelServices.Encryptor => Encryptor;

        object IExcelServices.FileStreams => FileStreams;

        object IExcelServices.PartSource => PartSource;

        object IExcelServices.PartHandler => PartHandler;

        object IExcelServices.Styles => Styles;

        /// <summary>
        /// Maps a ColorIndex to a packed ARGB int in two lookups: the index goes through
        /// TextFormatGdi2WpfDict to a key, then the key goes through My92Colors to a value with red
        /// in its low byte. Both tables are built on first use.
        /// </summary>
        internal class IndexedColorMap : IChangeNotifier
        {
            private Dictionary<int, int> _TextFormatGdi2WpfDict;
            private Dictionary<int, int> _my92Colors;

            public event EventHandler Changed;

            private Dictionary<int, int> TextFormatGdi2WpfDict
            {
                get
                {
                    if (_TextFormatGdi2WpfDict == null)
                    {
                        _TextFormatGdi2WpfDict = CreateTextFormatGdi2WpfDict();
                    }

                    return _TextFormatGdi2WpfDict;
                }
            }

            private Dictionary<int, int> My92Colors
            {
                get
                {
                    if (_my92Colors == null)
                    {
                        _my92Colors = InitMy92Colors();
                    }

                    return _my92Colors;
                }
            }

            /// <summary>
            /// Only indices 1 to 26 and 168 to 174 are accepted, and several indices share a key;
            /// for example, 5 and 168 both lead to 15.
            /// </summary>
            private Dictionary<int, int> CreateTextFormatGdi2WpfDict()
            {
                return new Dictionary<int, int>
                {
                    { 1, 10 },
                    { 2, 2 },
                    { 3, 9 },
                    { 4, 12 },
                    { 5, 15 },
                    { 6, 16 },
                    { 7, 21 },
                    { 8, 22 },
                    { 9, 20 },
                    { 10, 18 },
                    { 11, 1 },
                    { 12, 17 },
                    { 13, 13 },
                    { 14, 14 },
                    { 15, 26 },
                    { 16, 11 },
                    { 17, 3 },
                    { 18, 19 },
                    { 19, 24 },
                    { 20, 23 },
                    { 21, 4 },
                    { 22, 7 },
                    { 23, 0 },
                    { 24, 5 },
                    { 25, 6 },
                    { 26, 8 },
                    { 168, 15 },
                    { 169, 20 },
                    { 170, 16 },
                    { 171, 27 },
                    { 172, 28 },
                    { 173, 30 },
                    { 174, 29 }
                };
            }

            /// <summary>
            /// Every key that the first table can produce appears here, so the TryGetValue default
            /// of 0 in ResolveChange is never reached with these tables.
            /// </summary>
            private Dictionary<int, int> InitMy92Colors()
            {
                return new Dictionary<int, int>
                {
                    {
                        2,
                        13743257
                    },
                    {
                        9,
                        0
                    },
                    {
                        12,
                        11250603
                    },
                    {
                        15,
                        15790320
                    },
                    {
                        10,
                        11842740
                    },
                    {
                        16,
                        10526880
                    },
                    {
                        21,
                        6908265
                    },
                    {
                        22,
                        14935011
                    },
                    {
                        20,
                        16777215
                    },
                    {
                        18,
                        0
                    },
                    {
                        1,
                        0
                    },
                    {
                        17,
                        7171437
                    },
                    {
                        13,
                        16750899
                    },
                    {
                        14,
                        16777215
                    },
                    {
                        26,
                        13395456
                    },
                    {
                        11,
                        16578548
                    },
                    {
                        3,
                        14405055
                    },
                    {
                        19,
                        0
                    },
                    {
                        24,
                        14811135
                    },
                    {
                        23,
                        0
                    },
                    {
                        4,
                        15790320
                    },
                    {
                        7,
                        0
                    },
                    {
                        0,
                        13158600
                    },
                    {
                        5,
                        16777215
                    },
                    {
                        6,
                        6579300
                    },
                    {
                        8,
                        0
                    },
                    {
                        27,
                        15389113
                    },
                    {
                        28,
                        15918295
                    },
                    {
                        30,
                        15790320
                    },
                    {
                        29,
                        16750899
                    }
                };
            }

            public int ResolveChange(ColorIndex index)
            {
                // The indexer throws KeyNotFoundException for an index outside the first table,
                // such as 0 or 27, rather than returning a default color.
                int key = TextFormatGdi2WpfDict[(int)index];
                int value = 0;
                My92Colors.TryGetValue(key, out value);
                return ToArgb(value);
            }

            /// <summary>
            /// Swaps the low and high bytes of a value laid out as 0x00BBGGRR and forces full
            /// opacity. For example, 0x0000FF gives red 0xFF, green 0 and blue 0, and returns
            /// 0xFFFF0000.
            /// </summary>
            private static int ToArgb(int bgr)
            {
                return MakeArgb(255, bgr & 0xFF, (bgr >> 8) & 0xFF, (bgr >> 16) & 0xFF);
            }

            private static int MakeArgb(int alpha, int red, int green, int blue)
            {
                // Shifting 255 left by 24 sets the sign bit, so each result from ToArgb is
                // negative as an int; shifts never throw on overflow.
                return (red << 16) | (green << 8) | blue | (alpha << 24);
            }
        }

        /// <summary>
        /// Adapts System.IO.Compression.ZipArchive to the package interfaces. Each Open wraps the
        /// caller's stream in a new archive, and leaveOpen decides whether disposing that archive
        /// also closes the stream.
        /// </summary>
        private class ZipPackageFactory : IStreamOpener
        {
            IPackageArchive IStreamOpener.Open(Stream stream, StreamAccessMode mode, bool leaveOpen)
            {
                return new ZipPackageArchive(stream, mode, leaveOpen);
            }

            private class ZipPackageArchive : IPackageArchive, IDisposable
            {
                private ZipArchive _archive;

                public ZipPackageArchive(Stream stream, StreamAccessMode mode = StreamAccessMode.Read, bool leaveOpen = false)
                {
                    try
                    {
                        // StreamAccessMode is cast by numeric value, so its members must line up
                        // with ZipArchiveMode's Read, Create and Update. Any failure here is
                        // replaced by an InvalidDataException with a fixed message and no inner
                        // exception.
                        _archive = new ZipArchive(stream, (ZipArchiveMode)mode, leaveOpen);
                    }
                    catch (Exception)
                    {
                        throw new InvalidDataException("Invalid zip file format.");
                    }
                }

                public IEnumerable<IPackageEntry> GetEntries()
                {
                    // As an iterator, this reads Entries only when enumeration starts, not when
                    // GetEntries is called, and wraps each entry as it is reached.
                    foreach (ZipArchiveEntry entry in _archive.Entries)
                    {
                        yield return new ZipEntryItem(entry);
                    }
                }

                /// <summary>
                /// Tries up to three names and returns the first match, or null if none matches:
                /// first the name as given, then with forward slashes turned into backslashes for
                /// entries stored that way, then with the extension lower-cased. For example,
                /// "xl/Styles.XML" is finally looked up as "xl/Styles.xml", because the third try
                /// starts from the original name, not the backslash form.
                /// </summary>
                IPackageEntry IPackageArchive.OpenEntry(string name)
                {
                    ZipArchiveEntry entry;
                    if ((entry = _archive.GetEntry(name)) != null)
                    {
                        return new ZipEntryItem(entry);
                    }

                    if ((entry = _archive.GetEntry(name.Replace("/", "\\"))) != null)
                    {
                        return new ZipEntryItem(entry);
                    }

                    // Only the text after the last dot is lower-cased; a name with no dot is not
                    // changed, so the third lookup repeats the first.
                    int dotIndex = name.LastIndexOf('.');
                    if (dotIndex >= 0)
                    {
                        string baseName = name.Substring(0, dotIndex);
                        string extension = name.Substring(dotIndex + 1).ToLower();
                        name = baseName + "." + extension;
                    }

                    if ((entry = _archive.GetEntry(name)) != null)
                    {
                        return new ZipEntryItem(entry);
                    }

                    return null;
                }

                /// <summary>
                /// Always adds a new entry through CreateEntry, which ZipArchive allows only in
                /// Create or Update mode; calling it twice with one name adds two entries.
                /// </summary>
                public IPackageEntry GetEntry(string name)
                {
                    return new ZipEntryItem(_archive.CreateEntry(name));
                }

                /// <summary>
                /// Disposing the ZipArchive also closes the underlying stream unless leaveOpen was
                /// true.
                /// </summary>
                void IDisposable.Dispose()
                {
                    _archive.Dispose();
                    _archive = null;
                }
            }

            /// <summary>
            /// Thin wrapper that reports the entry's full path inside the archive as Name and its
            /// uncompressed length as Size.
            /// </summary>
            private class ZipEntryItem : IPackageEntry
            {
                private readonly ZipArchiveEntry _entry;

                public ZipEntryItem(ZipArchiveEntry entry)
                {
                    _entry = entry;
                }

                Stream IPackageEntry.OpenStream()
                {
                    return _entry.Open();
                }

                string IPackageEntry.Name => _entry.FullName;

                long IPackageEntry.Size => _entry.Length;
            }
        }

        private class CalendarProvider : ICalendarProvider
        {
            /// <summary>
            /// Builds a new Calendar object on each call rather than reusing one.
            /// </summary>
            public Calendar GetCalendar(CalendarType type)
            {
                if (type == CalendarType.Gregorian)
                {
                    return new GregorianCalendar();
                }

                if (type == CalendarType.Japan)
                {
                    return new System.Globalization.JapaneseCalendar();
                }

                // Calendar types other than Gregorian and Japan yield null, and callers must
                // handle it.
                return null;
            }
        }

        /// <summary>
        /// Forwards to EncryptionUtil; each method reports success through its return value and
        /// leaves the output in result. ConvertToStream decrypts (Workbook's open), ConvertToMemory
        /// encrypts (Workbook.TryEncrypt on save).
        /// </summary>
        private class EncryptionHandler : IStreamConverter
        {
            public bool ConvertToStream(Stream source, out Stream result, string password)
            {
                return EncryptionUtil.TryDecrypt(source, out result, password);
            }

            public bool ConvertToMemory(Stream source, out MemoryStream result, string password)
            {
                return EncryptionUtil.TryEncrypt(source, out result, password);
            }

            /// <summary>
            /// Here "supported" means that EncryptionUtil recognises the stream as encrypted.
            /// </summary>
            public bool IsSupported(Stream source)
            {
                return EncryptionUtil.IsEncrypted(source);
            }
        }

        private class FileStreamProvider : ActiveHost
        {
            /// <summary>
            /// Opens an existing file read-only, and a missing file throws FileNotFoundException.
            /// FileShare.ReadWrite lets the open succeed while another process holds the file open
            /// for writing, and the caller owns and must dispose the returned stream.
            /// </summary>
            public Stream OpenFile(string path)
            {
                return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
        }
    }

    internal class ExcelServicesFactory : IExcelServicesFactory
    {
        /// <summary>
        /// Each call builds a fresh ExcelServices, so its lazily created services are not shared
        /// with earlier results.
        /// </summary>
        public IExcelServices CreateServices()
        {
            return new ExcelServices();
        }
    }
}
