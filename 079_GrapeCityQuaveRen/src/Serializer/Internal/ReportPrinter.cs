using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Printer wrapper class.
    /// </summary>
    internal class ReportPrinter : UnmanagedWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPrinter" /> class.
        /// </summary>
        /// <param name="unmanagedPrinterObject">The unmanaged printer object.</param>
        internal ReportPrinter(object unmanagedPrinterObject)
            : base(unmanagedPrinterObject)
        {
        }

        #region Property Wrappers

        /// <summary>
        /// Gets top margin property.
        /// </summary>
        internal int TopMargin
        {
            get
            {
                // The margin is converted from whatever numeric variant the printer object
                // returns; no unit conversion is applied here.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "TopMargin"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets bottom margin property.
        /// </summary>
        internal int BottomMargin
        {
            get
            {
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "BottomMargin"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets left margin property.
        /// </summary>
        internal int LeftMargin
        {
            get
            {
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "LeftMargin"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets right margin property.
        /// </summary>
        internal int RightMargin
        {
            get
            {
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "RightMargin"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets column spacing in TWIPS.
        /// </summary>
        /// <value>The column spacing.</value>
        internal int ColumnSpacing
        {
            get
            {
                // The value is passed on in the host's own units; any conversion happens in the
                // caller.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "ColumnSpacing"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets a number of Columns in report.
        /// </summary>
        /// <value>The column count.</value>
        internal int ColumnCount
        {
            get
            {
                // The column count comes from the printer's "ItemsAcross" property; the name of
                // this wrapper member differs from the COM name.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "ItemsAcross"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets a width of Columns in report.
        /// </summary>
        /// <value>The column width.</value>
        internal int ColumnWidth
        {
            get
            {
                // The column width comes from "ItemSizeWidth"; when IsDefaultSize is true it may
                // not reflect a width the user set.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "ItemSizeWidth"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets a value indicating whether column width matches the width in report page setup.
        /// </summary>
        /// <value>true when column width matches the width in report page setup, false otherwise.</value>
        internal bool IsDefaultSize
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "DefaultSize");
            }
        }
        #endregion
        internal int PaperSize
        {
            get
            {
                // This is a direct unbox, not a Convert call, so a short or other non-int variant
                // throws here, unlike the margin properties above.
                return (int)AccessHelper.GetProperty(UnmanagedObject, "PaperSize");
            }
        }
    }
}
