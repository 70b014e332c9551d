using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    /// <summary>
    /// Extensions for GrapeCity.QuaveRen.PageReportModel.Table.
    /// </summary>
    internal static class TableExtension
    {
        /// <summary>
        /// Gets value indicating whether more than one collection has default.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static bool HasMultipleDefaultCollections(this PageReportModel.Table table) => table.GetNumberOfDefaultCollections() > 1;

        /// <summary>
        /// Gets value indicating whether one or more collections has default.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static bool HasDefaultCollection(this PageReportModel.Table table) => table.GetNumberOfDefaultCollections() > 0;

        /// <summary>
        /// Gets the number of collections that are default.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private static int GetNumberOfDefaultCollections(this PageReportModel.Table table)
        {
            // Header and Footer are dereferenced without a null check, so a table missing either
            // one throws here; only Details is guarded.
            var hasHeader = table.Header.TableRows.Count > 0;
            // A null Details makes the lifted comparison false, so it counts as 0 rather than
            // throwing. Example: header 2 rows, no details, footer 1 row gives 1 + 0 + 1 = 2.
            var hasDetails = table.Details?.TableRows.Count > 0 ? 1 : 0;
            var hasFooter = table.Footer.TableRows.Count > 0;
            return (hasHeader ? 1 : 0) + hasDetails + (hasFooter ? 1 : 0);
        }
    }
}
