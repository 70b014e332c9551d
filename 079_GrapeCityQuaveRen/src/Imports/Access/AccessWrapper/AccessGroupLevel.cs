/*
 * Wraps one Access group-level COM object and exposes its grouping and sorting settings as
 * read-only properties, each a fresh COM read with no caching. GroupOn and GroupInterval go
 * through Convert.ToInt32 and accept any numeric value. The other getters unbox directly and throw
 * InvalidCastException unless the COM value has exactly the cast type.
 */
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    internal class AccessGroupLevel : AccessObjectBase
    {
        internal AccessGroupLevel(object unmanagedGroupObject)
            : base(unmanagedGroupObject)
        {}

        internal bool SortOrder
        {
            get { return (bool)AccessHelper.GetProperty(UnmanagedObject, "SortOrder"); }
        }

        internal string ControlSource
        {
            get { return (string)AccessHelper.GetProperty(UnmanagedObject, "ControlSource"); }
        }

        internal int GroupOn
        {
            get { return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "GroupOn"), CultureInfo.InvariantCulture); }
        }

        internal int GroupInterval
        {
            get { return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "GroupInterval"), CultureInfo.InvariantCulture); }
        }

        internal byte KeepTogether
        {
            get { return (byte)AccessHelper.GetProperty(UnmanagedObject, "KeepTogether"); }
        }

        internal bool GroupHeader
        {
            get { return (bool)AccessHelper.GetProperty(UnmanagedObject, "GroupHeader"); }
        }

        internal bool GroupFooter
        {
            get { return (bool)AccessHelper.GetProperty(UnmanagedObject, "GroupFooter"); }
        }
    }
}
