using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Group wrapper class.
    /// </summary>
    internal class GroupLevel : UnmanagedWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupLevel" /> class.
        /// </summary>
        /// <param name="unmanagedGroupObject">The unmanaged group object.</param>
        internal GroupLevel(object unmanagedGroupObject)
            : base(unmanagedGroupObject)
        {
        }

        #region Property Wrappers

        /// <summary>
        /// Gets a value indicating group sort order.
        /// </summary>
        /// <value>true - ascending, false descending.</value>
        internal bool SortOrder
        {
            get
            {
                // The COM value is unboxed straight to bool, so this throws InvalidCastException
                // if the property comes back as any other type.
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "SortOrder");
            }
        }


        /// <summary>
        /// Gets the sort expression for the group.
        /// </summary>
        /// <value>sort expression string.</value>
        internal string ControlSource
        {
            get
            {
                // A direct string cast: a null property value passes through as null, while a
                // non-string value throws.
                return (string)AccessHelper.GetProperty(UnmanagedObject, "ControlSource");
            }
        }


        /// <summary>
        /// Gets the group on option for the group.
        /// </summary>
        /// <value>group interval.</value>
        internal int GroupOn
        {
            get
            {
                // Convert.ToInt32 accepts any numeric COM variant (short, byte, int), unlike a
                // direct unbox, and uses the invariant culture if the value arrives as a string.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "GroupOn"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets group interval for the group.
        /// </summary>
        /// <value>group interval.</value>
        internal int GroupInterval
        {
            get
            {
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "GroupInterval"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets a value indicating whether group can be split across pages.
        /// </summary>
        /// <value>keep together value.</value>
        internal byte KeepTogether
        {
            get
            {
                // Unboxed as byte, so the property must come back exactly as a byte; a short or
                // int value throws here.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "KeepTogether");
            }
        }


        /// <summary>
        /// Gets a value indicating whether group has group header.
        /// </summary>
        /// <value>true - has group header, false - no group header.</value>
        internal bool GroupHeader
        {
            get
            {
                // Unboxed directly; the property must be a bool or the read throws.
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "GroupHeader");
            }
        }


        /// <summary>
        /// Gets a value indicating whether group has group footer
        /// </summary>
        /// <value>true - has group footer, false - no group footer.</value>
        internal bool GroupFooter
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "GroupFooter");
            }
        }
        #endregion
    }
}
