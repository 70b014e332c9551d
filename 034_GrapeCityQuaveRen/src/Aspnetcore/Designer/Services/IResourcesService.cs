using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Services
{
    /// <summary>
    /// Represents a resources service interface.
    /// </summary>
    /// <remarks>
    /// This service handles with Reports, Images and Themes.
    /// </remarks>
    public interface IResourcesService
    {
        /// <summary>
        /// Gets the report.
        /// </summary>
        /// <param name="id">The identifier of the report.</param>
        /// <returns><see cref="GrapeCity.QuaveRen.PageReportModel.Report"/> object.</returns>
        Report GetReport(string id);

        /// <summary>
        /// Gets the list of reports.
        /// </summary>
        /// <returns>Array of <see cref="IReportInfo"/> objects.</returns>
        IReportInfo[] GetReportsList();

        /// <summary>
        /// Saves the report to storage.
        /// </summary>
        /// <param name="name">The report name.</param>
        /// <param name="report">The report.</param>
        /// <param name="isTemporary">Using for temporary storage.</param>
        /// <returns>Report identifier.</returns>
        string SaveReport(string name, PageReportModel.Report report, bool isTemporary = false);

        /// <summary>
        /// Update the report into storage.
        /// </summary>
        /// <param name="id">The report identifier.</param>
        /// <param name="report">The report.</param>
        /// <returns>Report identifier.</returns>
        string UpdateReport(string id, PageReportModel.Report report);

        /// <summary>
        /// Deletes the report from storage.
        /// </summary>
        /// <param name="id">The report identifier.</param>
        void DeleteReport(string id);

        /// <summary>
        /// Gets the base URI.
        /// </summary>
        /// <returns><see cref="Uri"/> object.</returns>
        Uri GetBaseUri();

        /// <summary>
        /// Gets the theme.
        /// </summary>
        /// <param name="id">The theme identifier.</param>
        /// <returns><see cref="Theme"/> object.</returns>
        Theme GetTheme(string id);

        /// <summary>
        /// Gets the list of themes.
        /// </summary>
        /// <returns>Array of <see cref="IThemeInfo"/> objects.</returns>
        IThemeInfo[] GetThemesList();

        /// <summary>
        /// Gets the image bytes array.
        /// </summary>
        /// <param name="id">The image identifier.</param>
        /// <param name="mimeType">Type of the mime.</param>
        /// <returns>Byte array.</returns>
        byte[] GetImage(string id, out string mimeType);

        /// <summary>
        /// Gets the list of images.
        /// </summary>
        /// <returns>Array of <see cref="IImageInfo"/> objects.</returns>
        IImageInfo[] GetImagesList();
    }
}
