/*
 * Decides the license state of TProduct from a signed string of the form "payload;signature".
 * Parse verifies the signature, ParseCore decodes eleven comma-separated Base64 fields into
 * LicenseData, and InnerData keeps that result only when its product code equals TProduct's Guid.
 * Nothing is cached: every property re-parses and re-verifies NativeData on each read.
 * VerifyLicense checks the machine binding at design time, then uses GetLeftDays to choose an
 * activated or expired state and its text. IsRuntime picks both the day count and the base date
 * used for that countdown.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    using System;
    using System.Globalization;
    using System.Text;
    using GrapeCity.Common;

    internal class LicenseValidator<TProduct> : LicenseBase<TProduct>
        where TProduct : GrapeCity.Common.Product, new()
    {
        /// <summary>
        /// Field order matches the indexes 0 to 10 used in ParseCore.
        /// </summary>
        private class LicenseData
        {
            public Guid ProductCode;
            public string SerialKey;
            public string MachineName;
            public bool Unlimited;
            /// <summary>
            /// A day count that ConvertDate turns into a date by adding it to its fixed starting
            /// day.
            /// </summary>
            public int ActivationDate;
            public bool Trial;
            /// <summary>
            /// In GetLeftDays, a positive value is an absolute end day, a negative value is a
            /// number of days counted from a base date, and zero means no limit.
            /// </summary>
            public int DesignTimeLeft;
            public int RunTimeLeft;
            public string Edition;
            public string Features;
            public string Domains;
        }

        /// <summary>
        /// Each read runs the full verification, including the signature check.
        /// </summary>
        public ActivationState State
        {
            get
            {
                ActivationState state;
                string licenseText;
                VerifyLicense(out state, out licenseText);
                return state;
            }
        }

        public bool IsValid => State == ActivationState.ProductActivated;

        public string LicenseText
        {
            get
            {
                ActivationState state;
                string licenseText;
                VerifyLicense(out state, out licenseText);
                return licenseText;
            }
        }

        public bool Trial => InnerData != null && InnerData.Trial;

        public string Edition => InnerData != null ? InnerData.Edition : string.Empty;

        public string Features => InnerData != null ? InnerData.Features : string.Empty;

        public string Domains => InnerData != null ? InnerData.Domains : string.Empty;

        public string SerialKey => InnerData != null ? InnerData.SerialKey : string.Empty;

        public string MachineName
        {
            get
            {
                var data = InnerData;
                if (data == null)
                    return string.Empty;
                // Unlimited licenses are not bound to a machine, so they report the current
                // machine's name.
                return InnerData.Unlimited ? Environment.MachineName : InnerData.MachineName;
            }
        }

        public LicenseValidator(string nativeData, bool isRuntime, DateTime baseDate)
        {
            NativeData = nativeData;
            IsRuntime = isRuntime;
            BaseDate = baseDate;
        }

        public string NativeData { get; private set; }

        /// <summary>
        /// Indicates whether IsRuntime is true, which applies license algorithm of runtime otherwise the license algorithm of design time.
        /// </summary>
        public bool IsRuntime { get; private set; }

        /// <summary>
        /// BaseDate is the basis of evaluating remain days.
        /// </summary>
        public DateTime BaseDate { get; private set; }

        /// <summary>
        /// Gets InnerData which has been verified its sign with serial.
        /// </summary>
        private LicenseData InnerData
        {
            get
            {
                var data = Parse(NativeData);
                // A null parse result also yields null here, because null never equals the product
                // Guid.
                return data?.ProductCode == Product.Guid ? data : null;
            }
        }

        public TProduct Product => new TProduct();

        private static LicenseData Parse(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
                return null;

            // Exactly one ';' is allowed. With none or with more than one, the license is
            // rejected.
            var dataWithSign = licenseData.Split(';');
            if (dataWithSign.Length != 2)
                return null;

            // The signature covers the raw payload text before any field is decoded. Format errors
            // in the fields, such as a bad Guid, bool or int, are caught and turned into null.
            if (LicenseSignature.VerifySign(dataWithSign[0], dataWithSign[1]))
            {
                try
                {
                    return ParseCore(dataWithSign[0]);
                }
                catch
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        private static LicenseData ParseCore(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
                return null;

            var data = licenseData.Split(',');
            // Exactly eleven fields are required, so no field may itself contain a comma.
            if (data.Length != 11)
                return null;

            return new LicenseData()
            {
                ProductCode = Guid.Parse(ConvertValue(data[0])),
                SerialKey = ConvertValue(data[1]),
                MachineName = ConvertValue(data[2]),
                Unlimited = bool.Parse(ConvertValue(data[3])),
                ActivationDate = int.Parse(ConvertValue(data[4]), CultureInfo.InvariantCulture),
                Trial = bool.Parse(ConvertValue(data[5])),
                DesignTimeLeft = int.Parse(ConvertValue(data[6]), CultureInfo.InvariantCulture),
                RunTimeLeft = int.Parse(ConvertValue(data[7]), CultureInfo.InvariantCulture),
                Edition = ConvertValue(data[8]),
                Features = ConvertValue(data[9]),
                Domains = ConvertValue(data[10])
            };
        }

        private static string ConvertValue(string value)
        {
            // An empty field becomes an empty string. For the product code that makes Guid.Parse
            // throw, which Parse turns into null.
            return string.IsNullOrEmpty(value) ? string.Empty : Encoding.UTF8.GetString(LicenseSignature.FromBase64(value));
        }

        private static int GetLeftDays(DateTime baseDate, int offsetDate)
        {
            // Default to never expire which won't remind customers
            if (offsetDate == 0)
                return int.MaxValue;

            // A base date more than one day after today counts as expired (-1).
            if (baseDate > DateTime.Today.AddDays(1))
                return -1;

            if (offsetDate > 0)
            {
                // The countdown runs to an absolute day. If that day has already passed, the
                // result is negative and the license is treated as expired.
                var timeSpan = ConvertDate(offsetDate) - DateTime.Today;
                return timeSpan.Days;
            }
            else
            {
                var days = -offsetDate;
                // For example, -30 with a base date of today gives 30. Days truncates toward zero,
                // so any time of day on the base date does not count as a full day.
                var timeSpan = baseDate + TimeSpan.FromDays(days) - DateTime.Today;
                return timeSpan.Days;
            }
        }

        private static DateTime ConvertDate(int day)
        {
            return new DateTime(2000, 1, 1) + TimeSpan.FromDays(day);
        }

        /// <summary>
        /// It returns int.MaxValue by default if it didn't specify deadline; It returns the remain days if customer specified.
        /// </summary>
        public int GetLeftDays()
        {
            var data = InnerData;
            if (data == null)
                return -1;

            // Runtime pairs RunTimeLeft with the runtime base date; design time pairs
            // DesignTimeLeft with the design-time base date.
            var baseDate = IsRuntime
                ? GetRunTimeBaseDate(data)
                : GetDesignTimeBaseDate(data);

            return GetLeftDays(baseDate, IsRuntime ? data.RunTimeLeft : data.DesignTimeLeft);
        }

        private DateTime GetRunTimeBaseDate(LicenseData innerData)
        {
            var dt = BaseDate;
            // The end of the design-time period: no end for Unlimited or zero, an absolute day
            // when positive, and the activation day plus that many days when negative.
            var endDay = innerData.Unlimited
                ? DateTime.MaxValue
                : (innerData.DesignTimeLeft > 0
                    ? ConvertDate(innerData.DesignTimeLeft)
                    : (innerData.DesignTimeLeft < 0
                        ? ConvertDate(innerData.ActivationDate) + TimeSpan.FromDays(-innerData.DesignTimeLeft)
                        : DateTime.MaxValue));
            // The earlier of BaseDate and that end is returned, so a runtime countdown never
            // starts after the design-time period has ended.
            return endDay > dt ? dt : endDay;
        }

        private DateTime GetDesignTimeBaseDate(LicenseData innerData)
        {
            var offsetDay = innerData.ActivationDate;
            var offsetDate = ConvertDate(offsetDay);
            // Design time counts from the activation day. The one exception is an Unlimited
            // license whose BaseDate is after activation and before 2050, which counts from
            // BaseDate instead.
            return innerData.Unlimited && BaseDate > offsetDate && BaseDate.Year < 2050 ? BaseDate : offsetDate;
        }

        public void VerifyLicense(out ActivationState state, out string licenseText)
        {
            var product = new TProduct();
            // Empty NativeData falls through to NoLicense. Anything non-empty is at least
            // InvalidLicense.
            if (!string.IsNullOrEmpty(NativeData))
            {
                // Defaults are set first, so every early return below leaves InvalidLicense.
                state = ActivationState.InvalidLicense;
                licenseText = "Invalid License";
                LicenseData innerData = InnerData;
                if (innerData != null && innerData.ProductCode == product.Guid)
                {
                    // The machine binding is checked only at design time, and only for licenses
                    // that are not Unlimited.
                    if (!IsRuntime)
                    {
                        if (innerData.Unlimited == false)
                        {
                            // A "**" prefix means the license is bound to a hash of the machine
                            // name. The hash is 0 to 15, so it is compared as one hex digit, for
                            // example "**A" for 10.
                            if (innerData.MachineName.StartsWith("**"))
                            {
                                if (!innerData.MachineName.StartsWith("**" + GetMachineNameHash().ToString("X")))
                                {
                                    // The verify machine name of hash is incorrect
                                    return;
                                }
                                // A name ending in "-build" is accepted only when the entry
                                // assembly passes IsLicenseCompiling.
                                if (innerData.MachineName.EndsWith("-build") && !IsLicenseCompiling())
                                {
                                    // The -build license only working for build
                                    return;
                                }
                            }
                            else
                            {
                                // Otherwise the names must match exactly, including case.
                                if (innerData.MachineName != Environment.MachineName)
                                {
                                    // The verify machine name is not current machine name
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    return;
                }

                int leftDays = GetLeftDays();
                // The -1 from GetLeftDays, for a missing license or a future base date, also
                // counts as expired.
                bool expired = leftDays < 0;
                // Licenses with no limit get no suffix; 12 days gives "Product License, Activated
                // (12 days left)".
                var leftDaysInfo = leftDays == int.MaxValue
                    ? ""
                    : string.Format(CultureInfo.InvariantCulture, " ({0} days left)", leftDays);
                if (innerData.Trial)
                {
                    state = expired ? ActivationState.TrialExpired : ActivationState.TrialActivated;
                    licenseText = expired ? "Trial License, Expired" : "Trial License, Activated" + leftDaysInfo;
                }
                else
                {
                    // An expired product license reports NotActivated, so IsValid becomes false.
                    state = expired ? ActivationState.NotActivated : ActivationState.ProductActivated;
                    licenseText = expired ? "Product License, Expired" : "Product License, Activated" + leftDaysInfo;
                }
                return;
            }

            state = ActivationState.NoLicense;
            licenseText = "No License";
        }

        private static int GetMachineNameHash()
        {
            short hash = 0;
            var machineName = Environment.MachineName;
            for (int i = 0; i < machineName.Length; i++)
            {
                short ch = (short)machineName[i];
                // Each character is shifted by its position and folded into a 16-bit running XOR.
                hash ^= (short)(ch << i | ch >> 16 - i);
            }
            // The upper bits are folded into the low ones, and only the low four bits are kept,
            // giving 0 to 15.
            hash = (short)((hash >> 4 ^ hash) & 15);
            return hash;
        }

        private static bool IsLicenseCompiling()
        {
            var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                string name = entryAssembly.FullName;
                // Both tests ignore case: the full name must start with "lc" and end with this
                // exact public key token.
                if (name != null &&
                    name.StartsWith("lc", StringComparison.OrdinalIgnoreCase) &&
                    name.EndsWith("PublicKeyToken=b03f5f7f11d50a3a", StringComparison.OrdinalIgnoreCase)
                )
                {
                    return true;
                }
            }
            return false;
        }
    }
}
