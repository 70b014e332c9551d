/*
 * Wraps a license check result (the licensed type, a LicenseStatus and an optional ProductLicense)
 * and adds trial bookkeeping. EvaluationDaysElapsed stores the first-use date in a per-type value
 * under a current-user registry subkey and measures days since then, and EvaluationDaysLeft
 * subtracts that from the trial length. A Valid status bypasses the registry entirely. ShouldNag
 * and IsLocalHost are plain flags that callers set after construction.
 */
namespace C1.Util.Licensing
{
    using System;
    using Microsoft.Win32;

    internal class LicenseInfo : System.ComponentModel.License
    {
        /// <summary>
        /// Trial length in days; EvaluationDaysLeft is this minus EvaluationDaysElapsed.
        /// </summary>
        private const int EVAL_DURATION = 30;

        private LicenseStatus _licStatus;
        private ProductLicense _license;
        private Type _type;
        private bool _nagOnExit;
        private bool _loc;

        public override void Dispose()
        {
        }

        public override string LicenseKey
        {
            get
            {
                // Null when no ProductLicense was given, as with the two-argument constructor.
                return License != null ? License.Key : null;
            }
        }

        internal LicenseInfo(Type type, LicenseStatus licenseStatus, ProductLicense license)
        {
            Type = type;
            LicenseStatus = licenseStatus;
            License = license;
        }

        internal LicenseInfo(Type type, LicenseStatus licenseStatus)
            : this(type, licenseStatus, null) { }

        internal LicenseStatus LicenseStatus
        {
            get { return _licStatus; }
            set { _licStatus = value; }
        }

        internal ProductLicense License
        {
            get { return _license; }
            set { _license = value; }
        }

        internal Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        // evaluation management
        internal int EvaluationDaysElapsed
        {
            get
            {
                // paid license have no trial
                if (LicenseStatus == LicenseStatus.Valid) return -1;

                // Defaults to today, so elapsed days come out as 0 on first use or whenever the
                // registry cannot be read or parsed, since the empty catch swallows those errors.
                DateTime dtLastRun = DateTime.Today;
                try
                {
                    RegistryKey key = Registry.CurrentUser.CreateSubKey(
                        "Software\\VelteNor" + "\\" + "UsageData");
                    if (key != null)
                    {
                        string valueName = Type.ToString().GetHashCode().ToString();
                        object o = key.GetValue(valueName);
                        if (o == null)
                        {
                            // First use for this type: stores today as the string form of
                            // DateTime.ToBinary, and this call still returns 0.
                            key.SetValue(valueName, DateTime.Today.ToBinary().ToString());
                        }
                        else if (o is string)
                        {
                            // Later calls read that stored date back; a value that is not a string
                            // leaves the default of today.
                            dtLastRun = DateTime.FromBinary(long.Parse((string)o));
                        }
                    }
                }
                catch
                {
                }
                // Whole days only, e.g. a date stored 10 days ago gives 10.
                return (int)DateTime.Today.Subtract(dtLastRun).TotalDays;
            }
        }
        internal int EvaluationDaysLeft
        {
            get
            {
                // Example: 10 days elapsed gives 20; past day 30 the result goes negative; a Valid
                // license gives 30 - (-1) = 31.
                return EVAL_DURATION - EvaluationDaysElapsed;
            }
        }

        internal bool ShouldNag
        {
            get { return _nagOnExit; }
            set
            {
                _nagOnExit = value;
            }
        }
        internal bool IsValid
        {
            get { return LicenseStatus == LicenseStatus.Valid; }
        }
        internal bool IsExpired
        {
            get { return LicenseStatus == LicenseStatus.Expired; }
        }
        internal bool IsLocalHost
        {
            get { return _loc; }
            set { _loc = value; }
        }
    }
}
