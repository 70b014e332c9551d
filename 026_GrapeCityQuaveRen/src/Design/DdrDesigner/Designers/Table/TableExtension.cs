/*
 * Counts a table's default row collections and answers whether there is at least one or more than
 * one. The header, the details and the footer each count once when they contain rows. Details may
 * be null and then counts as zero. Header and Footer must be non-null.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    using GrapeCity.QuaveRen.PageReportModel;

    internal static class TableExtension
    {
        public static bool HasMultipleDefaultCollections(this Table table)
        {
            return table.GetNumberOfDefaultCollections() > 1;
        }

        public static bool HasDefaultCollection(this Table table)
        {
            return table.GetNumberOfDefaultCollections() > 0;
        }

        private static int GetNumberOfDefaultCollections(this Table table)
        {
            // Example: a header with one row, no details and a footer with two rows gives 1 + 0 +
            // 1 = 2, so HasMultipleDefaultCollections returns true.
            return (table.Header.TableRows.Count > 0 ? 1 : 0)
                   + ((table.Details != null && table.Details.TableRows.Count > 0) ? 1 : 0)
                   + (table.Footer.TableRows.Count > 0 ? 1 : 0);
        }
    }
}
