/*
 * Holds an immutable snapshot of a license's state (existence, validity, trial, expiry, days left,
 * compiled date, machine name, feature flags and key text), and ProductLicense wraps one as a
 * License whose key is that text. The license helpers in the other files read Info for their trial
 * and feature checks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal sealed class LicenseInfo
    {
        public readonly string LicenseText;

        /// <summary>
        /// Sets only the usage mode; every other member keeps its default, so Features is empty and
        /// IsTrial is false.
        /// </summary>
        internal LicenseInfo(LicenseUsageMode usageMode)
        {
            UsageMode = usageMode;
        }

        internal LicenseInfo(LicenseUsageMode usageMode,
            bool exist,
            bool valid,
            bool isTrial,
            bool expired,
            int daysLeft,
            DateTime compiledDate,
            string computerName, GrapeCity.Licenses.Features features, string licenseText)
        {
            UsageMode = usageMode;
            Exist = exist;
            Valid = valid;
            IsTrial = isTrial;
            Expired = expired;
            DaysLeft = daysLeft;
            CompiledDate = compiledDate;
            ComputerName = computerName;
            // Derived once from the flags, so IsPRO always agrees with the Professional bit of
            // Features.
            IsPRO = features.HasFlag(GrapeCity.Licenses.Features.Professional);
            Features = features;
            LicenseText = licenseText;
        }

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
        /// True only when the info is absent, invalid, a trial that has not expired, with zero days
        /// left, no compiled date and no computer name; the usage-mode-only constructor leaves
        /// IsTrial false, so it yields false here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsEmpty
        {
            get
            {
                if (Exist)
                    return false;
                if (Valid)
                    return false;
                if (!IsTrial || Expired)
                    return false;
                if (DaysLeft != 0)
                    return false;
                if (CompiledDate != DateTime.MinValue)
                    return false;
                return string.IsNullOrEmpty(ComputerName);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPRO { get; }
        public GrapeCity.Licenses.Features Features { get; }
    }

    internal class ProductLicense : License
    {
        public ProductLicense(LicenseInfo licenseInfoInfo)
        {
            Info = licenseInfoInfo;
        }

        /// <summary>
        /// The key is the license text passed in through the info, which the one-argument
        /// constructor leaves null.
        /// </summary>
        public override string LicenseKey => Info.LicenseText;

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public override void Dispose()
        {
        }

        public LicenseInfo Info { get; }
    }
}
