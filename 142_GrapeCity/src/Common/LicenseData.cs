/*
 * Decodes a signed license string and reports its activation state, remaining days and fields for
 * product type T. The native string is a Base64 payload and a signature joined by ';'. InnerData
 * parses and verifies it again on every access, and yields null on a bad signature, a bad shape or
 * a foreign product Guid. VerifyLicense checks the data, product and machine. It then calls
 * GetLeftDays, which chooses a base date and day value by runtime or design-time mode, to choose
 * between the trial, product and expired states. Stored dates are day counts from the start of
 * 2000.
 */
using System;
using System.Text;

namespace GrapeCity.Common
{
    internal class LicenseData<T> : ILicenseData<T> where T : Product, new()
    {
        public ActivationState State
        {
            get
            {
                // Each read runs a full VerifyLicense, signature check included.
                VerifyLicense(out var state, out var _);
                return state;
            }
        }

        public string LicenseText
        {
            get
            {
                VerifyLicense(out var _, out var licenseText);
                return licenseText;
            }
        }

        public bool Trial
        {
            get { return InnerData.Trial; }
        }

        public string Edition
        {
            get { return (InnerData != null) ? InnerData.Edition : string.Empty; }
        }

        public string Features
        {
            get { return (InnerData != null) ? InnerData.Features : string.Empty; }
        }

        public string Domains
        {
            get { return (InnerData != null) ? InnerData.Domains : string.Empty; }
        }

        public string SerialKey
        {
            get { return (InnerData != null) ? InnerData.SerialKey : string.Empty; }
        }

        public string MachineName
        {
            get
            {
                if (InnerData == null)
                    return string.Empty;
                // Unlimited licenses report the current machine's name instead of a stored one.
                if (InnerData.Unlimited)
                    return Environment.MachineName;

                return InnerData.MachineName;
            }
        }

        public string NativeData { get; private set; }

        public bool IsRuntime { get; private set; }

        public DateTime BaseDate { get; private set; }

        private LicenseDataInner InnerData
        {
            get
            {
                // Nothing is cached, so every property that reads InnerData repeats parsing and
                // signature verification.
                var innerData = Parse(NativeData);
                if (innerData == null)
                    return null;
                if (innerData.ProductCode != Product.Guid)
                    return null;

                return innerData;
            }
        }

        public T Product
        {
            get { return new T(); }
        }

        public LicenseData(string native, bool isRuntime, DateTime baseDate)
        {
            NativeData = native;
            IsRuntime = isRuntime;
            BaseDate = baseDate;
        }

        /// <summary>
        /// The signature is checked against the raw payload text before any field is decoded. A
        /// parse exception, such as a bad Guid, bool or int, becomes null.
        /// </summary>
        private static LicenseDataInner Parse(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
                return null;

            string[] tokens = licenseData.Split(';');
            if (tokens.Length != 2)
                return null;

            if (!Crypto.VerifySign(tokens[0], tokens[1]))
                return null;

            try
            {
                return ParseCore(tokens[0]);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Requires exactly 11 comma-separated fields, each Base64-encoded UTF-8, in
        /// LicenseDataInner's field order. An empty Guid, bool or int field makes its parse throw.
        /// </summary>
        private static LicenseDataInner ParseCore(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
                return null;

            string[] tokens = licenseData.Split(',');
            if (tokens.Length != 11)
                return null;

            LicenseDataInner ret = new LicenseDataInner()
            {
                ProductCode = Guid.Parse(ConvertValue(tokens[0])),
                SerialKey = ConvertValue(tokens[1]),
                MachineName = ConvertValue(tokens[2]),
                Unlimited = bool.Parse(ConvertValue(tokens[3])),
                ActivationDate = int.Parse(ConvertValue(tokens[4])),
                Trial = bool.Parse(ConvertValue(tokens[5])),
                DesignTimeLeft = int.Parse(ConvertValue(tokens[6])),
                RunTimeLeft = int.Parse(ConvertValue(tokens[7])),
                Edition = ConvertValue(tokens[8]),
                Features = ConvertValue(tokens[9]),
                Domains = ConvertValue(tokens[10])
            };

            return ret;
        }

        private static string ConvertValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            return Encoding.UTF8.GetString(Crypto.FromBase64(value));
        }

        /// <summary>
        /// An offset of 0 means no limit and returns int.MaxValue. A positive offset is an absolute
        /// expiry day from the start of 2000. A negative offset is a span added to baseDate. A base
        /// date after tomorrow counts as expired (-1). Example: offset -30 with today ten days
        /// after baseDate gives 30 - 10 = 20.
        /// </summary>
        private static int GetLeftDays(DateTime baseDate, int offsetDate)
        {
            if (offsetDate == 0)
                return int.MaxValue;
            if (baseDate > DateTime.Today.AddDays(1.0))
                return -1;

            if (offsetDate > 0)
            {
                return (ConvertDate(offsetDate) - DateTime.Today).Days;
            }
            else
            {
                return (baseDate + TimeSpan.FromDays(-offsetDate) - DateTime.Today).Days;
            }
        }

        private static DateTime ConvertDate(int day)
        {
            return new DateTime(2000, 1, 1) + TimeSpan.FromDays(day);
        }

        public int GetLeftDays()
        {
            var innerData = InnerData;
            if (innerData == null)
                return -1;

            // Runtime mode counts RunTimeLeft. Design-time mode counts DesignTimeLeft, each from
            // its own base date.
            DateTime baseDate = (IsRuntime)
                ? GetRunTimeBaseDate(innerData) : GetDesignTimeBaseDate(innerData);
            int totalDays = (IsRuntime) ? innerData.RunTimeLeft : innerData.DesignTimeLeft;

            return GetLeftDays(baseDate, totalDays);
        }

        /// <summary>
        /// Takes the earlier of BaseDate and the end of design-time use. Unlimited licenses, or
        /// DesignTimeLeft 0, keep DateTime.MaxValue, so BaseDate wins. Example: ActivationDate 100
        /// and DesignTimeLeft -30 give day 130.
        /// </summary>
        private DateTime GetRunTimeBaseDate(LicenseDataInner innerData)
        {
            var found = BaseDate;

            DateTime firstRunDate = DateTime.MaxValue;
            if (!innerData.Unlimited)
            {
                if (innerData.DesignTimeLeft > 0)
                {
                    firstRunDate = ConvertDate(innerData.DesignTimeLeft);
                }
                else if (innerData.DesignTimeLeft < 0)
                {
                    firstRunDate = ConvertDate(innerData.ActivationDate) + TimeSpan.FromDays(-innerData.DesignTimeLeft);
                }
            }

            return (firstRunDate > found) ? found : firstRunDate;
        }

        /// <summary>
        /// An unlimited license uses BaseDate when it falls after activation and before year 2050.
        /// Otherwise the activation date is used.
        /// </summary>
        private DateTime GetDesignTimeBaseDate(LicenseDataInner innerData)
        {
            var minDate = ConvertDate(innerData.ActivationDate);
            if (innerData.Unlimited)
            {
                if (BaseDate > minDate)
                {
                    if (BaseDate.Year < 2050)
                    {
                        return BaseDate;
                    }
                }
            }

            return minDate;
        }

        /// <summary>
        /// The first failing check decides: empty data gives NoLicense; no valid parse or a product
        /// mismatch gives InvalidLicense. At design time, a license that isn't unlimited must name
        /// this machine. Fewer than zero days left then marks the trial or product license expired.
        /// </summary>
        public void VerifyLicense(out ActivationState state, out string licenseText)
        {
            var product = new T();

            if (string.IsNullOrEmpty(NativeData))
            {
                state = ActivationState.NoLicense;
                licenseText = "No License";
                return;
            }

            var innerData = InnerData;
            if ((innerData == null) || innerData.ProductCode != ((Product)product).Guid)
            {
                state = ActivationState.InvalidLicense;
                licenseText = "Invalid License";
                return;
            }

            if (innerData.ProductCode != ((Product)product).Guid)
            {
                state = ActivationState.InvalidLicense;
                licenseText = "Invalid License";
            }

            if (!IsRuntime && !innerData.Unlimited && innerData.MachineName != Environment.MachineName)
            {
                state = ActivationState.InvalidLicense;
                licenseText = "Invalid License";
                return;
            }

            var daysLeft = GetLeftDays();
            bool expired = (daysLeft < 0);
            // No day count is shown for an unlimited span. For example, 12 days gives " (12 days
            // left)".
            string daysLeftText = (daysLeft == int.MaxValue) ? "" : string.Format(" ({0} days left)", daysLeft);

            state = (innerData.Trial)
                ? ((expired) ? ActivationState.TrialExpired : ActivationState.Trial)
                : ((expired) ? ActivationState.ProductExpired : ActivationState.Product);

            licenseText = (innerData.Trial)
                ? ((expired) ? "Trial License, Expired" : "Trial License, Activated" + daysLeftText)
                : ((expired) ? "Product License, Expired" : "Product License, Activated" + daysLeftText);
        }

        /// <summary>
        /// Holds the 11 payload tokens in order. ActivationDate, DesignTimeLeft and RunTimeLeft are
        /// day values read by ConvertDate and GetLeftDays.
        /// </summary>
        private class LicenseDataInner
        {
            public Guid ProductCode;
            public string SerialKey;
            public string MachineName;
            public bool Unlimited;
            public int ActivationDate;
            public bool Trial;
            public int DesignTimeLeft;
            public int RunTimeLeft;
            public string Edition;
            public string Features;
            public string Domains;
        }
    }
}
