using System.IO;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export
{
    /// <summary>
    /// Document related functions that are not supported on <see cref="IDocumentExport"/> interface.
    /// </summary>
    public interface IDocumentExportEx : IDocumentExport
    {
        /// <summary>
        /// Exports the provided <paramref name="document"/> to a file specified by a <paramref name="filePath"/>. The document is being exported partially
        /// if <paramref name="pageRange"/> is specified.
        /// </summary>
        /// <param name="document">The <see cref="PageDocument"/> to export.</param>
        /// <param name="filePath">Where to write the document (with file name and extension).</param>
        /// <param name="pageRange">A list of page number and/or page ranges, each separated by commas.</param>
        void Export(PageDocument document, string filePath, string pageRange);

        /// <summary>
        /// Exports the provided <paramref name="document"/> to a file specified by a <paramref name="filePath"/>.
        /// </summary>
        /// <param name="document">The <see cref="PageDocument"/> to export.</param>
        /// <param name="filePath">Where to write the document (with file name and extension).</param>
        void Export(PageDocument document, string filePath);

        /// <summary>
        /// Exports the provided <paramref name="document"/> to the specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="document">The <see cref="PageDocument"/> to export.</param>
        /// <param name="outputStream">The <see cref="Stream"/> to output document.</param>
        void Export(PageDocument document, Stream outputStream);

        /// <summary>
        /// Exports the provided <paramref name="document"/> to the specified <see cref="Stream"/>. The document is being exported partially
        /// if <paramref name="pageRange"/> is specified.
        /// </summary>
        /// <param name="document">The <see cref="PageDocument"/> to export.</param>
        /// <param name="outputStream">The <see cref="Stream"/> to output document.</param>
        /// <param name="pageRange">A list of page number and/or page ranges, each separated by commas.</param>
        void Export(PageDocument document, Stream outputStream, string pageRange);

        /// <summary>
        /// Exports the provided <paramref name="report"/> to a file specified by a <paramref name="filePath"/>. The report is being exported partially
        /// if <paramref name="pageRange"/> is specified.
        /// </summary>
        /// <param name="report">The <see cref="IReport"/> to export.</param>
        /// <param name="filePath">Where to write the report (with file name and extension).</param>
        /// <param name="pageRange">A list of page number and/or page ranges, each separated by commas.</param>
        void Export(IReport report, string filePath, string pageRange);

        /// <summary>
        /// Exports the provided <paramref name="report"/> to a file specified by a <paramref name="filePath"/>.
        /// </summary>
        /// <param name="report">The <see cref="IReport"/> to export.</param>
        /// <param name="filePath">Where to write the report (with file name and extension).</param>
        void Export(IReport report, string filePath);

        /// <summary>
        /// Exports the provided <paramref name="report"/> to the specified <see cref="Stream"/>.
        /// </summary>
        /// <param name="report">The <see cref="IReport"/> to export.</param>
        /// <param name="outputStream">The <see cref="Stream"/> to output report.</param>
        void Export(IReport report, Stream outputStream);

        /// <summary>
        /// Exports the provided <paramref name="report"/> to the specified <see cref="Stream"/>. The report is being exported partially
        /// if <paramref name="pageRange"/> is specified.
        /// </summary>
        /// <param name="report">The <see cref="IReport"/> to export.</param>
        /// <param name="outputStream">The <see cref="Stream"/> to output report.</param>
        /// <param name="pageRange">A list of page number and/or page ranges, each separated by commas.</param>
        void Export(IReport report, Stream outputStream, string pageRange);
    }
}
