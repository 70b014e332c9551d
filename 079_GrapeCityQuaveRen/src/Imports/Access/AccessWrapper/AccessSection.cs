/*
 * Wraps one report section, as returned by AccessReport.OpenSection, exposing its paging and
 * sizing flags. Each call to OpenControlCollection yields a fresh control collection wrapper, and
 * every property reads the wrapped section anew.
 */
using System.Globalization;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    internal class AccessSection : AccessCommonBase
    {
        public AccessSection(object unmanagedSectionObject) : base(unmanagedSectionObject)
        {
        }

        public byte ForceNewPage => (byte) AccessHelper.GetProperty(UnmanagedObject, "ForceNewPage");
        public bool RepeatSection => (bool)AccessHelper.GetProperty(UnmanagedObject, "RepeatSection");
        /// <summary>
        /// Height and BackColor go through Convert, so any numeric boxed type works and null yields
        /// 0. The other flags unbox and need exact bool or byte values.
        /// </summary>
        public int Height => System.Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "Height"), CultureInfo.InvariantCulture);
        public int BackColor => System.Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "BackColor"), CultureInfo.InvariantCulture);
        public bool KeepTogether => (bool) AccessHelper.GetProperty(UnmanagedObject, "KeepTogether");
        public bool CanShrink => (bool) AccessHelper.GetProperty(UnmanagedObject, "CanShrink");
            
        public AccessControlCollection OpenControlCollection()
        {
            return new AccessControlCollection(AccessHelper.GetProperty(UnmanagedObject, "Controls"));
        }
    }
} 
