/*
 * Exposes the page layout settings of a report's printer as typed read-only properties, built by
 * AccessReport.OpenPrinter from the report's printer property. Each getter reads the named
 * property from the wrapped object again on every access, so no value is cached.
 */
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    internal class AccessPrinter : AccessObjectBase
    {
        internal AccessPrinter(object unmanagedPrinterObject) : base(unmanagedPrinterObject)
        {
        }

        internal int TopMargin => Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "TopMargin"), CultureInfo.InvariantCulture);
        internal int BottomMargin => Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "BottomMargin"), CultureInfo.InvariantCulture);
        internal int LeftMargin => Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "LeftMargin"), CultureInfo.InvariantCulture);
        internal int RightMargin => Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "RightMargin"), CultureInfo.InvariantCulture);
        internal int ColumnSpacing => Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "ColumnSpacing"), CultureInfo.InvariantCulture);
        internal int ColumnCount => Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "ItemsAcross"), CultureInfo.InvariantCulture);
        internal int ColumnWidth => Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "ItemSizeWidth"), CultureInfo.InvariantCulture);
        /// <summary>
        /// These two unbox directly, so the wrapped value must be boxed as exactly bool or int. The
        /// Convert-based properties above accept any numeric type and map null to 0.
        /// </summary>
        internal bool IsDefaultSize => (bool) AccessHelper.GetProperty(UnmanagedObject, "DefaultSize");
        internal int PaperSize => (int)AccessHelper.GetProperty(UnmanagedObject, "PaperSize");
    }
}
