namespace GrapeCity.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.ComponentModel;
    using System.Security;
    using System.Text;
    using System.Diagnostics;
    using GrapeCity.Common.Resources;

    #region License

    /// <summary>
    /// Product activation state.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ActivationState
    {
        /// <summary>
        /// No active product.
        /// </summary>
        NoLicense,

        /// <summary>
        /// Key given was invalid.
        /// </summary>
        InvalidLicense,

        /// <summary>
        /// Product activated.
        /// </summary>
        ProductActivated,

        /// <summary>
        /// Product activated but expired.
        /// </summary>
        ProductExpired,

        /// <summary>
        /// Evaluation license activated.
        /// </summary>
        TrialActivated,

        /// <summary>
        /// Evaluation license activated but expired.
        /// </summary>
        TrialExpired,
    }

    /// <summary>
    /// Represents a product.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class Product
    {
        /// <summary>
        /// Gets the GUID of the product.
        /// </summary>
        public abstract Guid Guid { get; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Gets the version of the product.
        /// </summary>
        public abstract Version Version { get; }

        /// <summary>
        /// Gets a value indicating whether to allow attaching a license to the application executable file.
        /// </summary>
        public virtual bool AllowLicenseInLibrary
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns><see langword="true"/> if the specified object is equal to the current object; otherwise, <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            Product product = obj as Product;
            // Products are equal when their Guid matches, whatever their concrete type.
            return product != null && this.Guid == product.Guid;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current Object.</returns>
        public override int GetHashCode()
        {
            return this.Guid.GetHashCode();
        }
    }

    /// <summary>
    /// Represents a based product.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BasedProduct : Product
    {
        /// <summary>
        /// Gets the GUID of the based product.
        /// </summary>
        public override Guid Guid
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets the name of the based product.
        /// </summary>
        public override string Name
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets the version of the based product.
        /// </summary>
        public override Version Version
        {
            get { throw new NotImplementedException(); }
        }
    }

    /// <summary>
    /// License data interface.
    /// </summary>
    /// <typeparam name="T">The type of product.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ILicenseData<out T> where T : Product, new()
    {
        /// <summary>
        /// Gets the product instance.
        /// </summary>
        T Product { get; }

        /// <summary>
        /// Gets the product activation state.
        /// </summary>
        ActivationState State { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Gets the license text.
        /// </summary>
        string LicenseText { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is trial.
        /// </summary>
        bool Trial { get; }

        /// <summary>
        /// Gets the edition name.
        /// </summary>
        string Edition { get; }

        /// <summary>
        /// Gets the license features.
        /// </summary>
        string Features { get; }

        /// <summary>
        /// Gets the restricted domains for web applications.
        /// </summary>
        string Domains { get; }

        /// <summary>
        /// Gets the serial key.
        /// </summary>
        string SerialKey { get; }

        /// <summary>
        /// Gets the machine name to check.
        /// </summary>
        string MachineName { get; }

        /// <summary>
        /// Gets a value indicating whether this is a runtime license.
        /// </summary>
        bool IsRuntime { get; }

        /// <summary>
        /// Gets the release base date.
        /// </summary>
        DateTime BaseDate { get; }

        /// <summary>
        /// Gets the left days for evaluation.
        /// </summary>
        /// <returns>The left days.</returns>
        int GetLeftDays();

        /// <summary>
        /// Verifies the license.
        /// </summary>
        /// <param name="state">
        /// Returns the activation state.
        /// </param>
        /// <param name="licenseText">
        /// Returns the description text of the license.
        /// </param>
        void VerifyLicense(out ActivationState state, out string licenseText);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class GclmInfo
    {
        private static bool? m_isTestMode;

        public static bool IsTestMode
        {
            get
            {
                if (m_isTestMode == null)
                {
                    string s = Environment.GetEnvironmentVariable("GCLMTEST");

                    // A missing or unparsable variable means false. The result is cached after the
                    // first read.
                    if (!bool.TryParse(s, out bool value))
                    {
                        value = false;
                    }

                    m_isTestMode = value;
                }

                return m_isTestMode.Value;
            }
        }
    }

    /// <summary>
    /// License data.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LicenseData<T> : ILicenseData<T> where T : Product, new()
    {
        private class LicenseInfoData
        {
            public Guid Guid;
            public string SerialKey;
            public string MachineName;
            public bool Trial;
            public int StartDay;
            public bool FixedDay;
            public int ExpireDay;
            public int Days;
            public string Edition;
            public string Features;
            public string Domains;
        }

        private string m_nativeData;
        private bool m_isRuntime;
        private DateTime m_baseDate;

        /// <summary>
        /// Gets the product activation state.
        /// </summary>
        public ActivationState State
        {
            // Runs the full verification on every read; the text is discarded.
            get
            {
                ActivationState state;
                string text;

                this.VerifyLicense(out state, out text);

                return state;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Only a paid, unexpired license is valid. An active trial is not.
                return this.State == ActivationState.ProductActivated;
            }
        }

        /// <summary>
        /// Gets the license text.
        /// </summary>
        public string LicenseText
        {
            get
            {
                ActivationState state;
                string text;

                this.VerifyLicense(out state, out text);

                return text;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is trial.
        /// </summary>
        public bool Trial
        {
            get
            {
                return this.LicenseInfo != null && this.LicenseInfo.Trial;
            }
        }

        /// <summary>
        /// Gets the edition name.
        /// </summary>
        public string Edition
        {
            get
            {
                if (this.LicenseInfo != null)
                {
                    return this.LicenseInfo.Edition;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the license features.
        /// </summary>
        public string Features
        {
            get
            {
                if (this.LicenseInfo != null)
                {
                    return this.LicenseInfo.Features;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the restricted domains for web applications.
        /// </summary>
        public string Domains
        {
            get
            {
                if (this.LicenseInfo != null)
                {
                    return this.LicenseInfo.Domains;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the serial key.
        /// </summary>
        public string SerialKey
        {
            get
            {
                if (this.LicenseInfo != null)
                {
                    return this.LicenseInfo.SerialKey;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the machine name to check.
        /// </summary>
        public string MachineName
        {
            get
            {
                var info = this.LicenseInfo;
                if (info == null)
                {
                    return string.Empty;
                }

                // With FixedDay set, the license carries no machine binding, so the current
                // machine name is reported.
                if (this.LicenseInfo.FixedDay)
                {
                    return Environment.MachineName;
                }

                return this.LicenseInfo.MachineName;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseData{T}"/> class.
        /// </summary>
        /// <param name="native">
        /// Product license data.
        /// </param>
        /// <param name="isRuntime">
        /// A value indicating whether the data is runtime license. 
        /// </param>
        /// <param name="baseDate">
        /// Specifies the release date of a product. 
        /// </param>
        public LicenseData(string native, bool isRuntime, DateTime baseDate)
        {
            this.NativeData = native;
            this.IsRuntime = isRuntime;
            this.BaseDate = baseDate;
        }

        /// <summary>
        /// Gets the product license data.
        /// </summary>
        public string NativeData
        {
            get
            {
                return this.m_nativeData;
            }
            private set
            {
                this.m_nativeData = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether license is runtime license.
        /// </summary>
        public bool IsRuntime
        {
            get
            {
                return this.m_isRuntime;
            }
            private set
            {
                this.m_isRuntime = value;
            }
        }

        /// <summary>
        /// Gets the release date of a product.
        /// </summary>
        public DateTime BaseDate
        {
            get
            {
                return this.m_baseDate;
            }
            private set
            {
                this.m_baseDate = value;
            }
        }

        /// <summary>
        /// Parses and verifies NativeData on every access, with no caching. Data for a different
        /// product Guid gives null.
        /// </summary>
        private LicenseInfoData LicenseInfo
        {
            get
            {
                LicenseInfoData info = GetLicenseData(this.NativeData);
                if (info == null)
                {
                    return null;
                }
                if (info.Guid != this.Product.Guid)
                {
                    return null;
                }
                return info;
            }
        }

        /// <summary>
        /// Gets the product instance.
        /// </summary>
        public T Product
        {
            // Returns a new T on every call; Product equality goes by Guid.
            get
            {
                return new T();
            }
        }

        private static LicenseInfoData GetLicenseData(string native)
        {
            if (string.IsNullOrEmpty(native))
            {
                return null;
            }

            // Stored data is "payload;signature". Any other number of ';' parts, or a failed
            // signature check, gives null before any decoding.
            string[] segs = native.Split(new char[] { ';' });
            if (segs.Length != 2)
            {
                return null;
            }
            if (!LicenseDataConverter.VerifySignature(segs[0], segs[1]))
            {
                return null;
            }

            // Parse errors in the payload become null, so malformed data reads the same as a
            // missing license.
            try
            {
                return DecodeLicenseData(segs[0]);
            }
            catch
            {
                return null;
            }
        }

        private static LicenseInfoData DecodeLicenseData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            // The payload holds exactly 11 comma-separated hex fields in a fixed order. Any other
            // count is rejected.
            string[] segs = data.Split(new Char[] { ',' });
            if (segs.Length != 11)
            {
                return null;
            }

            return new LicenseInfoData
            {
                Guid = Guid.Parse(Decode(segs[0])),
                SerialKey = Decode(segs[1]),
                MachineName = Decode(segs[2]),
                FixedDay = bool.Parse(Decode(segs[3])),
                StartDay = int.Parse(Decode(segs[4]), CultureInfo.InvariantCulture),
                Trial = bool.Parse(Decode(segs[5])),
                ExpireDay = int.Parse(Decode(segs[6]), CultureInfo.InvariantCulture),
                Days = int.Parse(Decode(segs[7]), CultureInfo.InvariantCulture),
                Edition = Decode(segs[8]),
                Features = Decode(segs[9]),
                Domains = Decode(segs[10]),
            };
        }

        private static string Decode(string s)
        {
            // An empty field decodes to an empty string, not to a parse error.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            return Encoding.UTF8.GetString(LicenseDataConverter.FromHexString(s));
        }

        /// <summary>
        /// expireDay 0 means no expiry, so the result is int.MaxValue, which VerifyLicense treats
        /// as "no days text". A positive expireDay is an absolute day count from 2000-01-01. A
        /// negative one is a span added to baseDate, so -30 with base 2024-03-01 expires on
        /// 2024-03-31.
        /// </summary>
        private static int GetLeftDays(DateTime baseDate, int expireDay)
        {
            if (expireDay == 0)
            {
                return int.MaxValue;
            }
            // A base date more than one day in the future gives -1, which counts as expired.
            if (baseDate > DateTime.Today.AddDays(1))
            {
                return -1;
            }

            if (expireDay > 0)
            {
                DateTime expire = ToDateTime(expireDay);
                return (expire - DateTime.Today).Days;
            }
            else
            {
                DateTime expire = baseDate + TimeSpan.FromDays(-expireDay);
                return (expire - DateTime.Today).Days;
            }
        }

        private static DateTime ToDateTime(int day)
        {
            // Day numbers are offsets from 2000-01-01, so day 366 is 2001-01-01.
            return new DateTime(2000, 1, 1) + TimeSpan.FromDays(day);
        }

        /// <summary>
        /// Gets the left days for evaluation.
        /// </summary>
        /// <returns>
        /// The left days.
        /// </returns>
        public int GetLeftDays()
        {
            var info = this.LicenseInfo;
            if (info == null)
            {
                return -1;
            }

            // Runtime data counts from the product date and uses ExpireDay. Design-time data
            // counts from the binary date and uses Days.
            DateTime baseDate = this.IsRuntime ? GetBaseDate(info) : GetBinaryDate(info);
            return GetLeftDays(baseDate, this.IsRuntime ? info.ExpireDay : info.Days);
        }

        /// <summary>
        /// Returns the earlier of BaseDate and the date implied by Days. Days &gt; 0 is an absolute
        /// day. Days &lt; 0 is that many days after StartDay. With FixedDay set, or Days equal to
        /// 0, BaseDate is used as is.
        /// </summary>
        private DateTime GetBaseDate(LicenseInfoData info)
        {
            DateTime date0 = this.BaseDate;
            DateTime date1 = DateTime.MaxValue;

            if (!info.FixedDay)
            {
                if (info.Days > 0)
                {
                    date1 = ToDateTime(info.Days);
                }
                else if (info.Days < 0)
                {
                    DateTime begin = ToDateTime(info.StartDay);
                    date1 = begin + TimeSpan.FromDays(-info.Days);
                }
            }

            return date1 > date0 ? date0 : date1;
        }

        private DateTime GetBinaryDate(LicenseInfoData info)
        {
            DateTime begin = ToDateTime(info.StartDay);
            // BaseDate replaces the start day only for fixed-day data, only when it is later than
            // the start day, and only when its year is before 2050.
            if (info.FixedDay && this.BaseDate > begin && this.BaseDate.Year < 2050)
            {
                return this.BaseDate;
            }
            return begin;
        }

        /// <summary>
        /// Verifies the license.
        /// </summary>
        /// <param name="state">
        /// Returns the activation state.
        /// </param>
        /// <param name="licenseText">
        /// Returns the description text of the license.
        /// </param>
        public void VerifyLicense(out ActivationState state, out string licenseText)
        {
            T product = new T();

            // A null or empty NativeData is reported as NoLicense. Data that is present but fails
            // to decode, or belongs to another product, is reported as InvalidLicense.
            if (string.IsNullOrEmpty(this.NativeData))
            {
                state = ActivationState.NoLicense;
                licenseText = "No License";
                return;
            }

            // Defaults to InvalidLicense so that every early return below reports an invalid
            // license.
            state = ActivationState.InvalidLicense;
            licenseText = "Invalid License";

            LicenseInfoData info = this.LicenseInfo;
            if (info == null || info.Guid != product.Guid)
            {
                return;
            }

            // Machine binding applies only to design-time data that has no fixed day. Runtime
            // licenses and fixed-day licenses skip it.
            if (!this.IsRuntime && !info.FixedDay)
            {
                if (info.MachineName.StartsWith("**"))
                {
                    // A name starting with "**" binds to the hardware key of this machine, not the
                    // literal name. Any other text must equal Environment.MachineName exactly.
                    if (!info.MachineName.StartsWith(string.Format("**{0:X}", GetThisHardwareKey())))
                    {
                        return;
                    }

                    // A "**" name that also ends in "-build" passes only when the entry assembly
                    // is recognized as the build server assembly.
                    if (info.MachineName.EndsWith("-build") && !IsBuildServerAssembly())
                    {
                        return;
                    }
                }
                else if (info.MachineName != Environment.MachineName)
                {
                    return;
                }
            }

            int leftDays = this.GetLeftDays();

            // A negative day count means expired; 0 days left still counts as active.
            bool expired = leftDays < 0;
            string remainText = leftDays == int.MaxValue
                ? string.Empty
                : string.Format(CultureInfo.InvariantCulture, " ({0} days left)", leftDays);

            if (info.Trial)
            {
                state = expired ? ActivationState.TrialExpired : ActivationState.TrialActivated;
                licenseText = expired ? "Trial License, Expired" : "Trial License, Activated" + remainText;
            }
            else
            {
                state = expired ? ActivationState.ProductExpired : ActivationState.ProductActivated;
                licenseText = expired ? "Product License, Expired" : "Product License, Activated" + remainText;
            }
        }

        private static int GetThisHardwareKey()
        {
            string name = Environment.MachineName;
            short key = 0;

            for (int i = 0; i < name.Length; i++)
            {
                short c = (short)name[i];
                // Each character is rotated left by its index within 16 bits and folded in with
                // XOR. From index 16 on, the right shift is by zero or a negative amount, so the
                // result follows C# shift-count masking.
                key ^= (short)((c << i) | (c >> (16 - i)));
            }

            // Folds the two low nibbles together and keeps 4 bits, so the key is always between 0
            // and 15. It is shown as one hex digit after "**".
            key = (short)(((key >> 4) ^ key) & 15);
            return key;
        }

        private static bool IsBuildServerAssembly()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                string name = entryAssembly.FullName;
                // Only an entry assembly whose full name starts with "lc" and ends with the given
                // public key token counts; every other entry assembly, or none at all, gives
                // false.
                if (name != null
                    && name.StartsWith("lc", StringComparison.OrdinalIgnoreCase)
                    && name.EndsWith("PublicKeyToken=b03f5f7f11d50a3a", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// License manager.
    /// </summary>
    /// <typeparam name="T">The type of product.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class GcLicenseManager<T> where T : Product, new()
    {
        /// <summary>
        /// Product design time license.
        /// </summary>
        [ThreadStatic]
        private static LicenseData<T> m_designTimeLicense;

        /// <summary>
        /// Product runtime license.
        /// </summary>
        [ThreadStatic]
        private static LicenseData<T> m_runtimeLicense;

        /// <summary>
        /// Gets the design time license data.
        /// </summary>
        public static LicenseData<T> DesignTimeLicense
        {
            get
            {
                // The cache is per thread because the field is ThreadStatic, so each thread reads
                // the store once.
                if (m_designTimeLicense == null)
                {
                    m_designTimeLicense = ReadLicenseFromNativeStore(new T());
                }

                return m_designTimeLicense;
            }
        }

        /// <summary>
        /// Gets the runtime development license data.
        /// </summary>
        public static LicenseData<T> RunTimeLicense
        {
            get
            {
                // Lookup order: saved LicenseContext key, then assembly resources, then an empty
                // runtime license. The result is cached per thread.
                if (m_runtimeLicense == null)
                {
                    LicenseData<T> lic = null;

                    try
                    {
                        // disable LM temporarily
                        var context = LicenseManager.CurrentContext;
                        // Setting CurrentContext to null makes LicenseManager create its default
                        // runtime context. That context is the one read here.
                        LicenseManager.CurrentContext = null;

                        lic = GetLicenseFromLicenseContext(LicenseManager.CurrentContext);

                        // restore LM
                        LicenseManager.CurrentContext = context;
                    }
                    catch
                    {
                    }

                    if (lic == null)
                    {
                        lic = ReadLicenseFromApplicationAssembly(new T());
                    }

                    if (lic == null)
                    {
                        lic = new LicenseData<T>(null, true, DateTime.MinValue);
                    }

                    // Failures while updating ProductDate are ignored so they cannot block
                    // licensing.
                    try
                    {
                        if (ProductDate.DataPath == null)
                        {
                            ProductDate.DataPath = GetCommonDataPath();
                        }
                        if (ProductDate.IsDate1970())
                        {
                            ProductDate.SetDateTime(new T());
                        }
                    }
                    catch
                    {
                    }

                    m_runtimeLicense = lic;
                }

                return m_runtimeLicense;
            }
        }

        internal static string GetCommonDataPath()
        {
            bool allUsers = true;

            // On Unix, macOS and platform value 128, the per-user local folder is used in place of
            // the shared application data folder.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Unix:
                case PlatformID.MacOSX:
                case (PlatformID)128:
                    allUsers = false;
                    break;
            }

            Environment.SpecialFolder specialFolder = allUsers ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData;
            string commonDataFolder = Environment.GetFolderPath(specialFolder);

            return Path.Combine(commonDataFolder, "GrapeCity");
        }

        private static LicenseData<T> ReadLicenseFromNativeStore(T product)
        {
            string nativeData = null;
            string dateData = null;

            string licenseRootDir = GetCommonDataPath();

            string licenseFile = Path.Combine(licenseRootDir, product.Guid.ToString(), ".license");
            if (File.Exists(licenseFile))
            {
                nativeData = File.ReadAllText(licenseFile);
                if (!string.IsNullOrEmpty(nativeData))
                {
                    nativeData = nativeData.Trim();
                }
            }

            string dateFile = Path.Combine(licenseRootDir, product.Guid.ToString(), ".data");
            if (File.Exists(dateFile))
            {
                dateData = File.ReadAllText(dateFile);
                if (!string.IsNullOrEmpty(dateData))
                {
                    dateData = dateData.Trim();
                }
            }

            DateTime baseDate = GetBaseDateTime(product.Guid, dateData);

            return new LicenseData<T>(nativeData, false, baseDate);
        }

        private static DateTime GetBaseDateTime(Guid guid, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return DateTime.MinValue;
            }

            DateTime baseDate = DateTime.MinValue;

            // Any parse or range error leaves DateTime.MinValue.
            try
            {
                Guid orgGuid = guid;
                Guid encGuid = Guid.Parse(str);

                byte[] orgBytes = orgGuid.ToByteArray();
                byte[] encBytes = encGuid.ToByteArray();

                // Each of the 8 date bytes is taken from a pair of Guid bytes XORed with the
                // product Guid. When the two bytes of a pair disagree, 0xFF is used for that byte.
                long value = 0;

                for (int i = 0; i < 8; i++)
                {
                    long v = 0xff;

                    if ((orgBytes[i * 2] ^ encBytes[i * 2]) == (orgBytes[i * 2 + 1] ^ encBytes[i * 2 + 1]))
                    {
                        v = (byte)(orgBytes[i * 2] ^ encBytes[i * 2]);
                    }

                    value |= (v & 0xff) << (8 * i);
                }

                baseDate = DateTime.FromBinary(value);
            }
            catch
            {
            }

            return baseDate;
        }

        /// <summary>
        /// Write informations into LicenseContext.
        /// </summary>
        /// <param name="context">LicenseContext.</param>
        public static void WriteLicenseContext(LicenseContext context)
        {
            string licenseData = DesignTimeLicense.NativeData;
            if (string.IsNullOrEmpty(licenseData))
            {
                return;
            }

            // data1: DateTime.Today
            // data2: DesignTimeLicense.NativeData
            var datas = new List<string>();
            // The saved key has the form "date;payload;signature", where the date is the binary
            // form of today's date. GetLicenseFromLicenseContext splits it back into these 3
            // parts.
            datas.Add(DateTime.Today.ToBinary().ToString(CultureInfo.InvariantCulture));
            datas.Add(licenseData);

            context.SetSavedLicenseKey(new ProxyType(), string.Join(";", datas));
        }

        // type proxy
        private class ProxyType : TypeDelegator
        {
            public ProxyType()
                : base(typeof(T))
            {
            }

            /// <summary>
            /// The saved key is indexed by the product Guid, not by the real type name, so every
            /// type of one product shares a single key.
            /// </summary>
            public override string AssemblyQualifiedName
            {
                get
                {
                    return new T().Guid.ToString();
                }
            }
        }

        private static LicenseData<T> GetLicenseFromLicenseContext(LicenseContext context)
        {
            bool isLibraryFile = false;

            var proxy = new ProxyType();

            // Tries the key with no resource assembly first, then every loaded assembly. A key
            // found in an assembly other than the entry assembly is flagged as a library license.
            string lc = context.GetSavedLicenseKey(proxy, null);
            if (string.IsNullOrEmpty(lc))
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    lc = context.GetSavedLicenseKey(proxy, asm);
                    if (!string.IsNullOrEmpty(lc))
                    {
                        // Runtime license.
                        if (IsSameAssembly(asm, entryAssembly))
                        {
                            break;
                        }
                        else
                        {
                            isLibraryFile = true;

                            break;
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(lc))
            {
                return null;
            }

            var segs = lc.Split(new char[] { ';' });

            // Anything other than exactly 3 parts is rejected.
            if (segs.Length != 3)
            {
                return null;
            }

            DateTime productDate = DateTime.FromBinary(long.Parse(segs[0]));

            string licenseData = segs[1] + ";" + segs[2];

            var lic = new LicenseData<T>(licenseData, true, productDate);

            // A license embedded in a library is accepted only when the product allows it or the
            // features contain "[plugin-lic]".
            if (isLibraryFile)
            {
                var t = new T();
                if (t.AllowLicenseInLibrary)
                {
                    return lic;
                }

                var f = lic.Features;
                if (!string.IsNullOrEmpty(f) && f.Contains("[plugin-lic]"))
                {
                    return lic;
                }

                return null;
            }

            return lic;
        }

        private static LicenseData<T> ReadLicenseFromApplicationAssembly(T product)
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                LicenseData<T> lic;

                // Entry assembly resources are searched first, then every assembly bound to the
                // entry assembly, then every assembly with no binding. The last step carries the
                // library restriction.
                lic = ScanRuntimeLicense(product, entryAssembly, null);
                if (lic != null)
                {
                    return lic;
                }

                lic = ScanAssemblyLicense(product, entryAssembly);
                if (lic != null)
                {
                    return lic;
                }

                lic = ScanAssemblyLicense(product, null);
                if (lic != null)
                {
                    if (product.AllowLicenseInLibrary)
                    {
                        return lic;
                    }

                    var f = lic.Features;
                    if (!string.IsNullOrEmpty(f) && f.Contains("[plugin-lic]"))
                    {
                        return lic;
                    }
                }

                return null;
            }

            return ScanAssemblyLicense(product, null);
        }

        private static LicenseData<T> ScanAssemblyLicense(T product, Assembly entryAssembly)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var lic = ScanRuntimeLicense(product, a, entryAssembly);
                if (lic != null)
                {
                    return lic;
                }
            }
            return null;
        }

        private static LicenseData<T> ScanRuntimeLicense(T product, Assembly checkingAssembly, Assembly entryAssembly)
        {
            LicenseData<T> license = null;

            // Dynamic assemblies have no manifest resources to read, so they are skipped.
            if (checkingAssembly.IsDynamic)
            {
                return license;
            }

            string[] licenseFiles = checkingAssembly.GetManifestResourceNames();
            foreach (string file in licenseFiles)
            {
                // Only resources ending in ".gclicx" are read; the first one that yields a license
                // wins.
                if (file.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        Stream reader = checkingAssembly.GetManifestResourceStream(file);
                        license = ReadLicenseData(product, checkingAssembly, entryAssembly, reader);
                    }
                    catch
                    {
                    }

                    if (license != null)
                    {
                        break;
                    }
                }
            }

            return license;
        }

        private static LicenseData<T> ReadLicenseData(T product, Assembly usageAssembly, Assembly entryAssembly, Stream sr)
        {
            var lines = new List<string>();
            using (var reader = new StreamReader(sr))
            {
                while (reader.EndOfStream != true)
                {
                    lines.Add(reader.ReadLine());
                }
            }

            string guid = product.Guid.ToString();

            string value = null;
            foreach (string s in lines)
            {
                // Uses the first line that starts with the product Guid, compared without regard
                // to case.
                if (!string.IsNullOrEmpty(s) && s.StartsWith(guid, StringComparison.OrdinalIgnoreCase))
                {
                    value = s;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(value))
            {
                return ReadProductLicense(usageAssembly, entryAssembly, value);
            }
            return null;
        }

        private static LicenseData<T> ReadProductLicense(Assembly callingAssembly, Assembly entryAssembly, string value)
        {
            // A resource line holds 5 ';' parts: Guid, binary date, Base64 assembly key, payload
            // and signature.
            string[] segs = value.Split(new char[] { ';' });
            if (segs.Length != 5)
            {
                return null;
            }

            DateTime productDate = DateTime.FromBinary(long.Parse(segs[1]));

            string licKey = Encoding.UTF8.GetString(Convert.FromBase64String(segs[2]));
            string licData = segs[3] + ";" + segs[4];

            if (AssemblyMatches(callingAssembly, entryAssembly, licKey))
            {
                // Runtime license.
                return new LicenseData<T>(licData, true, productDate);
            }
            // Also accepts a key with no library prefix when the calling assembly has the same
            // public key token as the entry assembly.
            if (entryAssembly != null && AssemblyMatches(callingAssembly, null, licKey) && IsSameAssembly(callingAssembly, entryAssembly))
            {
                return new LicenseData<T>(licData, true, productDate);
            }
            return null;
        }

        private static bool AssemblyMatches(Assembly checkingAssembly, Assembly includedAssembly, string licKey)
        {
            // When a library is given, the key must start with its public key token or its name,
            // followed by '.'. That prefix is stripped before the rest is matched.
            if (includedAssembly != null)
            {
                // The license is valid only for the specified library.
                bool matched = false;

                var pk = GetAssemblyPublicKeyToken(includedAssembly);
                if (!string.IsNullOrEmpty(pk))
                {
                    matched = RemovePrefix(ref licKey, pk);
                }

                // If the public key check is failed, then try in the name.
                if (!matched)
                {
                    var an = includedAssembly.GetName().Name;
                    if (!string.IsNullOrEmpty(an))
                    {
                        matched = RemovePrefix(ref licKey, an);
                    }
                }

                if (!matched)
                {
                    return false;
                }
            }

            var token = GetAssemblyPublicKeyToken(checkingAssembly);
            if (!string.IsNullOrEmpty(token) && licKey.Equals(token, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // Falls back to matching the key against module file names, without any .exe or .dll
            // suffix.
            return AssemblyModuleMatches(checkingAssembly, licKey);
        }

        private static bool AssemblyModuleMatches(Assembly checkingAssembly, string licKey)
        {
            licKey = RemoveExeSuffix(licKey);

            // With no CodeBase, the entry assembly is matched against the file name of the process
            // executable.
            if (string.IsNullOrEmpty(checkingAssembly.GetName().CodeBase))
            {
                if (checkingAssembly == Assembly.GetEntryAssembly())
                {
                    string processExe = Environment.GetCommandLineArgs()[0];

                    var info = new FileInfo(processExe);

                    if (string.Compare(RemoveExeSuffix(info.Name), licKey, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }

            foreach (var entry in checkingAssembly.GetLoadedModules())
            {
                var file = RemoveExeSuffix(entry.Name);

                // Names in angle brackets are not real file names, so the module scope name is
                // used.
                if (file.StartsWith("<") && file.EndsWith(">"))
                {
                    file = RemoveExeSuffix(entry.ScopeName);
                }

                if (string.Compare(file, licKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private static string GetAssemblyPublicKeyToken(Assembly assembly)
        {
            try
            {
                var token = assembly.GetName().GetPublicKeyToken();
                if (token != null && token.Length != 0)
                {
                    var str = BitConverter.ToString(token).Replace("-", string.Empty);
                    return str;
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        private static bool IsSameAssembly(Assembly assembly1, Assembly assembly2)
        {
            // License file is only used with the strong namned executables and libraries,
            // So if the assembly is not strong named, just return false.

            string token1 = GetAssemblyPublicKeyToken(assembly1);
            // Assemblies without a strong name never match, even against themselves.
            if (!string.IsNullOrEmpty(token1))
            {
                // Assembly is strong namned.
                string token2 = GetAssemblyPublicKeyToken(assembly2);
                if (string.Compare(token1, token2, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool RemovePrefix(ref string str, string prefix)
        {
            // An empty prefix counts as a match and leaves the string unchanged.
            if (string.IsNullOrEmpty(prefix))
            {
                // Just proceed.
                return true;
            }

            // The prefix must be followed by '.'; for example, "Lib.App" with prefix "Lib" leaves
            // "App".
            prefix = prefix + ".";

            if (str.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                str = str.Substring(prefix.Length);

                return true;
            }

            return false;
        }

        private static string RemoveExeSuffix(string file)
        {
            // Strips only one trailing ".exe" or ".dll", without regard to case.
            if (file.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                file = file.Substring(0, file.Length - 4);
            }
            return file;
        }
    }

    /// <summary>
    /// NetFx license.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GarveNiaFxLicense : License
    {
        private string m_key;

        /// <summary>
        /// Initializes a new instance of the <see cref="GarveNiaFxLicense"/> class.
        /// </summary>
        /// <param name="licenseKey">Display license text.</param>
        public GarveNiaFxLicense(string licenseKey)
        {
            this.m_key = licenseKey;
        }

        /// <summary>
        /// Gets a unique key for a licensed component.
        /// </summary>
        /// <value>A unique key for a licensed component.</value>
        public override string LicenseKey
        {
            get
            {
                return this.m_key;
            }
        }

        /// <summary>
        /// Releases all resources used by the NetFxLicense.
        /// </summary>
        public override void Dispose()
        {
        }
    }

    /// <summary>
    /// NetFx license provider.
    /// </summary>
    /// <typeparam name="T">The type of product.</typeparam>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GarveNiaFxLicenseProvider<T> : LicenseProvider where T : Product, new()
    {
        private static LicenseDialogInvoker m_dialogInvoker;

        #region LicenseProvider overrides

        /// <summary>
        /// Gets a license for the instance if one is available.
        /// </summary>
        /// <param name="context">A <see cref="LicenseContext"/> that specifies where you can use the licensed object.</param>
        /// <param name="type">The object that requests the license.</param>
        /// <param name="instance">An instance of the object if available, or <see langword="null"/> if the object is not creatable.</param>
        /// <param name="allowExceptions"><see langword="true"/> if a <see cref="LicenseException"/> should be thrown when the component cannot be granted a license; otherwise, <see langword="false"/>.</param>
        /// <returns>
        /// A <see cref="License"/> that represents a valid license for the instance, or <see langword="null"/> if the <see cref="LicenseProvider"/> does not yet have a valid license.
        /// </returns>
        public sealed override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            ILicenseData<T> lic = null;
            try
            {
                lic = this.GetLicenseCore(context, type, instance);
            }
            catch (Exception ex)
            {
                // When exceptions are not allowed, any failure is treated as having no license and
                // gives null.
                if (allowExceptions)
                {
                    if (ex is IOException)
                    {
                        throw new IOException();
                    }
                    else if (ex is UnauthorizedAccessException)
                    {
                        throw new UnauthorizedAccessException();
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            if (lic == null)
            {
                if (allowExceptions)
                {
                    throw new LicenseException(type);
                }
                return null;
            }

            var product = lic.Product;

            ActivationState activationState;
            string licenseText;

            lic.VerifyLicense(out activationState, out licenseText);

            // A design-time use that verifies as active saves the key into the context, so the
            // compiled application can find it at runtime.
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                // write informations for executable file
                if (activationState == ActivationState.ProductActivated || activationState == ActivationState.TrialActivated)
                {
                    this.WriteLicenseContext(context);
                }
            }

            if (allowExceptions)
            {
                if (this.ShouldShowLicenseDialog(product, activationState, lic, instance))
                {
                    this.ShowLicenseDialog(type, product, activationState, lic, instance);
                }

                // At runtime an inactive license ends the process. At design time it raises a
                // LicenseException carrying the license text.
                if (this.ShouldEndApplication(product, activationState, lic, instance))
                {
                    if (lic.IsRuntime)
                    {
                        this.EndApplication(product, activationState, lic, instance);
                    }
                    else
                    {
                        throw new LicenseException(type, instance, licenseText);
                    }
                }
            }

            return new GarveNiaFxLicense(licenseText);
        }

        /// <summary>
        /// Gets a license for the instance if one is available.
        /// </summary>
        /// <param name="context">A <see cref="LicenseContext"/> that specifies where you can use the licensed object.</param>
        /// <param name="type">The object that requests the license.</param>
        /// <param name="instance">An instance of the object if available, or <see langword="null"/> if the object is not creatable.</param>
        /// <returns>A <see cref="ILicenseData{T}"/> that represents a valid license for the instance, or <see langword="null"/> if the object could not be licensed.</returns>
        protected virtual ILicenseData<T> GetLicenseCore(LicenseContext context, Type type, object instance)
        {
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                return this.GetDesignTimeLicenseCore();
            }

            var lic = this.GetRuntimeLicenseCore();
            // When the runtime lookup finds nothing, the design-time store is used only if a
            // full-trust demand succeeds and the design-time environment is verified.
            if (lic == null || lic.State == ActivationState.NoLicense)
            {
                // Version 7.1J's DesignerFramework does not call SetSavedLicenseKey  method.
                // so the runtime license provider, GetLicenseCore retrieves null.
                // and design time license provider, GetLicenseCore retrieves trial license incorrectly.
                try
                {
                    new PermissionSet(System.Security.Permissions.PermissionState.Unrestricted).Demand();
                    if (this.VerifyDesignTimeEnvironment())
                    {
                        return this.GetDesignTimeLicenseCore();
                    }
                }
                catch
                {
                }
            }

            return lic;
        }

        /// <summary>
        /// Gets a license data for the instance if one is available.
        /// </summary>
        /// <returns>A <see cref="ILicenseData{T}"/> that represents a valid license for the instance, or <see langword="null"/> if the object could not be licensed.</returns>
        protected virtual ILicenseData<T> GetDesignTimeLicenseCore()
        {
            return GcLicenseManager<T>.DesignTimeLicense;
        }

        /// <summary>
        /// Gets a license data for the instance if one is available.
        /// </summary>
        /// <returns>A <see cref="ILicenseData{T}"/> that represents a valid license for the instance, or <see langword="null"/> if the object could not be licensed.</returns>
        protected virtual ILicenseData<T> GetRuntimeLicenseCore()
        {
            return GcLicenseManager<T>.RunTimeLicense;
        }

        /// <summary>
        /// Write informations of a product for executable file.
        /// </summary>
        /// <param name="context">The <see cref="LicenseContext"/></param>
        protected virtual void WriteLicenseContext(LicenseContext context)
        {
            GcLicenseManager<T>.WriteLicenseContext(context);
        }

        /// <summary>
        /// Show license description dialog.
        /// </summary>
        /// <param name="type">The object that requests the license.</param>
        /// <param name="product">The <see cref="Product"/> instance.</param>
        /// <param name="state">The <see cref="ActivationState"/></param>
        /// <param name="licenseData">The <see cref="ILicenseData{T}"/></param>
        /// <param name="instance">control instance if available.</param>
        public virtual void ShowLicenseDialog(Type type, T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
            // call ShowLicenseDialogCore function only once
            if (m_dialogInvoker == null)
            {
                m_dialogInvoker = new LicenseDialogInvoker(this, type, product, state, licenseData, instance);
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show license description dialog.
        /// </summary>
        /// <param name="product">The <see cref="Product"/> instance.</param>
        /// <param name="state">The <see cref="ActivationState"/></param>
        /// <param name="licenseData">The <see cref="ILicenseData{T}"/></param>
        /// <param name="instance">control instance if available.</param>
        protected virtual bool ShouldShowLicenseDialog(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
            // Every state except an active product license shows the notice, active trials
            // included.
            return state != ActivationState.ProductActivated;
        }

        /// <summary>
        /// Show license description dialog.
        /// </summary>
        /// <param name="componentType">The object that requests the license.</param>
        /// <param name="product">The <see cref="Product"/> instance.</param>
        /// <param name="licenseData">The <see cref="ILicenseData{T}"/></param>
        /// <param name="instance">control instance if available.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ShowLicenseDialogCore(Type componentType, T product, ILicenseData<T> licenseData, object instance)
        {
        }

        /// <summary>
        /// Build dialog original dialog contents.
        /// </summary>
        /// <param name="product">product instance</param>
        /// <param name="state">activation state.</param>
        /// <param name="licenseData">license data.</param>
        protected Tuple<string, LicenseDialogKind, string> BuildDialogContents(T product, ActivationState state, ILicenseData<T> licenseData)
        {
            var runtime = licenseData.IsRuntime;
            int left = licenseData.GetLeftDays();

            // title
            string title = LicenseResource.GetDialogTitle();
            // message
            LicenseDialogKind kind = LicenseResource.GetDialogKind(state);
            // 1st text
            string desc1 = LicenseResource.GetDialogHeaderText(product, runtime, state, left);
            // 2nd text
            string desc2 = LicenseResource.GetDialogBodyText(product, runtime, state, left, out var buttonWebLink);
            // 4th text
            string detailHeaderText = LicenseResource.GetDialogDetailHeaderText();
            // Information
            string detailInfoText = LicenseResource.GetDialogDetailInfo(product, runtime, state, licenseData.BaseDate, licenseData.MachineName, licenseData.SerialKey);

            // Layout: header, blank line, body, blank line, detail header, a dashed rule, then the
            // detail information.
            var content = string.Format(CultureInfo.InvariantCulture, "{0}{4}{4}{1}{4}{4}{2}{4}--------------------------------------------------------------{4}{3}",
                desc1, desc2, detailHeaderText, detailInfoText, Environment.NewLine);

            return new Tuple<string, LicenseDialogKind, string>(title, kind, content);
        }

        /// <summary>
        /// Gets a value indicating whether the IDE should exit when the object is used.
        /// </summary>
        /// <param name="product">The <see cref="Product"/> instance.</param>
        /// <param name="state">The <see cref="ActivationState"/></param>
        /// <param name="licenseData">The <see cref="ILicenseData{T}"/></param>
        /// <param name="instance">control instance if available.</param>
        protected virtual bool ShouldEndApplication(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
            // Only expired, invalid or missing licenses end the application; active trials
            // continue.
            return state != ActivationState.ProductActivated && state != ActivationState.TrialActivated;
        }

        /// <summary>
        /// Ends the execution of the application.
        /// </summary>
        /// <param name="product">The <see cref="Product"/> instance.</param>
        /// <param name="state">The <see cref="ActivationState"/></param>
        /// <param name="licenseData">The <see cref="ILicenseData{T}"/></param>
        /// <param name="instance">control instance if available.</param>
        protected virtual void EndApplication(T product, ActivationState state, ILicenseData<T> licenseData, object instance)
        {
            // Exits with code 0.
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Gets a value indicating whether is design time environment actually.
        /// </summary>
        protected virtual bool VerifyDesignTimeEnvironment()
        {
            return false;
        }

        /// <summary>
        /// Executes the GclmActivationTool.
        /// </summary>
        public static bool RunActivateTool()
        {
            // Returns false when the tool is not installed; otherwise starts it without waiting.
            string gclm = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GrapeCity", "gclm", "gclm.exe");

            if (File.Exists(gclm))
            {
                var psi = new ProcessStartInfo()
                {
                    FileName = gclm,
                    UseShellExecute = true,
                };
                Process.Start(psi);

                return true;
            }

            return false;
        }

        #endregion

        private class LicenseDialogInvoker
        {
            public LicenseDialogInvoker(GarveNiaFxLicenseProvider<T> provider, Type type, T product, ActivationState state, ILicenseData<T> licenseData, object instance)
            {
                provider.ShowLicenseDialogCore(type, product, licenseData, instance);
            }
        }
    }

    #endregion
}
