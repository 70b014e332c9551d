/*
 * Holds the immutable result of one license check. GcLicenseProvider builds it, and other code
 * reads it to decide on dialogs, ending the application and feature checks. The full constructor
 * sets every flag from values the provider has already derived. The short constructor records only
 * the usage mode and is used when no license data could be obtained.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace GrapeCity.Licenses
{
    internal sealed partial class GcLicenseInfo 
    {
        public readonly string LicenseText;

        /// <summary>
        /// Every other property keeps its default: false, 0, MinValue or null. So Exist and Valid
        /// read false, and ShouldEndApplication returns true for this record.
        /// </summary>
        internal GcLicenseInfo(LicenseUsageMode usageMode)
        {
            this.UsageMode = usageMode;
        }

        internal GcLicenseInfo(
            LicenseUsageMode usageMode,
            bool exist,
            bool valid,
            bool isTrial,
            bool expired,
            int daysLeft,
            DateTime compiledDate,
            string computerName,
            Features features,
            string licenseText)
        {
            this.UsageMode = usageMode;
            this.Exist = exist;
            this.Valid = valid;
            this.IsTrial = isTrial;
            this.Expired = expired;
            this.DaysLeft = daysLeft;
            this.CompiledDate = compiledDate;
            this.ComputerName = computerName;
            // HasFlag is true only when every bit of Professional is set in features, so a partial
            // match does not count as PRO.
            this.IsPRO = features.HasFlag(Features.Professional);
            this.Features = features;
            this.LicenseText = licenseText;
        }
    }

    internal partial class GcLicenseInfo 
    {
        /// <summary>
        /// These properties are hidden from debugger windows. Features is the only one left
        /// visible.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public LicenseUsageMode UsageMode { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool Exist { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool Valid { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsTrial { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool Expired { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int DaysLeft { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DateTime CompiledDate { get; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string ComputerName { get; }

        /// <summary>
        /// True only for a record that is marked as trial and has nothing else set.
        /// GetEndApplicationMessage tests this before the other cases.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsEmpty => !Exist && !Valid && IsTrial && !Expired && DaysLeft == 0 && CompiledDate == DateTime.MinValue && string.IsNullOrEmpty(ComputerName);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPRO { get; }

        public Features Features { get; }
    }
}
