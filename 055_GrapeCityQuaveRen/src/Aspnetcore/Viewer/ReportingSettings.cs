using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Rendering;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
    /// <summary>
    /// Holds the report source and the temporary-document buffer factory; each Use* or Store* call
    /// replaces the previous choice, so the last call wins.
    /// </summary>
    public class ReportingSettings
    {
        /// <summary>
        /// Sets the reports service. Defaults to file system.
        /// </summary>
        private IReportsService _reportsService;

        /// <summary>
        /// Creates default settings.
        /// </summary>
        /// <returns>Default settings.</returns>
        public static ReportingSettings CreateDefault()
        {
            // Defaults: templates from the current working directory, temporary documents in
            // memory, compression on.
            var settings = new ReportingSettings();
            settings.UseFileStore(new DirectoryInfo(Directory.GetCurrentDirectory()));
            settings.StoreTemporaryFilesInMemory();
            settings.UseCompression = true;
            return settings;
        }

        /// <summary>
        /// Use file system as reports storage.
        /// </summary>
        /// <param name="rootPath">The reports root directory.</param>
        public void UseFileStore(DirectoryInfo rootPath)
        {
            _reportsService = new FileSystemReports(rootPath);
        }

        /// <summary>
        /// Use embedded resources as reports storage.
        /// </summary>
        /// <param name="prefix">The prefix of resources names.</param>
        /// <param name="asm">The assembly containing resources.</param>
        public void UseEmbeddedTemplates(string prefix, Assembly asm)
        {
            _reportsService = new EmbeddedReportsService(prefix, asm);
        }

        /// <summary>
        /// Use user-defined function to load reports as reports storage.
        /// </summary>
        /// <param name="getReportFn">The function used to load report.</param>
        public void UseCustomStore(Func<string, object> getReportFn)
        {
            _reportsService = new CustomReportsService(getReportFn);
        }

        /// <summary>
        /// Stores temporary rendered documents on disk. Files are stored in a folder with name matching the document Id.
        /// If document is stored in flv file, it is read from the file as needed, otherwise, it is removed from memory until it is needed.
        /// Never use together with <see cref="StoreTemporaryFilesInMemory"/>.
        /// </summary>
        /// <param name="path">The path to the directory where the reports are saved</param>
        public void StoreTemporaryFilesOnDisk(DirectoryInfo path)
        {
            // One subdirectory per document Id; CreateSubdirectory does not fail if it already
            // exists, so a repeated Id reuses the same folder.
            SetStreamBuffer(id => new FilesStreamBuffer(path.CreateSubdirectory(id)));
        }

        /// <summary>
        /// Stores temporary rendered documents in memory. Files are stored in memory and no disk acces is performed.
        /// Memory accessed may cause instability. Use with caution. Never use together with <see cref="StoreTemporaryFilesOnDisk"/>.
        /// </summary>
        public void StoreTemporaryFilesInMemory()
        {
            SetStreamBuffer(_ => new MemoryStreamBuffer());
        }

        /// <summary>
        /// Path prefix. Js/Css viewer must be configured to use the same prefix. By default <c>/api/reporting</c> is used.
        /// </summary>
        public string Prefix { get; set; } = "/api/reporting";

        /// <summary>
        /// Enable compression of temporary data. Greatly reduces memory usage at slight cost of compression/decompression time.
        /// </summary>
        public bool UseCompression { get; set; }

        /// <summary>
        /// See <see cref="GrapeCity.QuaveRen.Rendering.LocateDataSourceHandler"/>.
        /// </summary>
        public Func<LocateDataSourceArgs, object> LocateDataSource { get; set; }

        /// <summary>
        /// See <see cref="GrapeCity.QuaveRen.Rendering.ResolveCredentials"/>.
        /// </summary>
        public ResolveCredentials ResolveCredentials { get; set; }

        /// <summary>
        /// Takes the compression flag and a document Id; the flag is read only when a buffer is
        /// created, so changing UseCompression later affects only new documents.
        /// </summary>
        private Func<bool, string, IStreamBuffer> _createStreamBuffer;

        private void SetStreamBuffer(Func<string, IStreamBuffer> buffer)
        {
            if (buffer == null) throw new ArgumentNullException(nameof(buffer));
            // Compression wraps whatever buffer the chosen store produces, so disk and memory
            // storage both work with or without it.
            _createStreamBuffer = (compression, id) =>
            {
                if (!compression)
                    return buffer(id);
                var res = new DeflateStreamBuffer(buffer(id));
                return res;
            };
        }

        /// <summary>
        /// Fails here, not on first request, when no report source was chosen; CreateDefault always
        /// sets one, a bare constructor does not.
        /// </summary>
        internal ReportingConfiguration CreateConfiguration(IRenderingService renderings, DocumentsStore documentsStore)
        {
            return new ReportingConfiguration(
                _reportsService ?? throw new Exception("Reports service is not properly configured"),
                id => _createStreamBuffer(UseCompression, id),
                renderings ?? throw new ArgumentNullException(nameof(renderings)),
                documentsStore ?? throw new ArgumentNullException(nameof(documentsStore))
            );
        }
    }
}
