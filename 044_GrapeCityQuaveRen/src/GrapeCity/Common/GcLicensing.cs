/*
 * Verifies signed license strings for a product type and reports activation state, display text
 * and days left. GcLicenseManager<T> finds the raw license. At design time it reads .license and
 * .data files from a per-product application-data folder. At run time it tries the LicenseContext
 * saved key first, then .gclicx manifest resources in loaded assemblies, and caches each result
 * per thread. LicenseData<T> re-parses its NativeData on every read: Parse checks an RSA SHA-256
 * signature through Crypto, ParseCore decodes eleven Base64 fields, and the decoded product GUID
 * must match new T(). Expiry is worked out from day numbers counted from 1 January 2000, together
 * with a BaseDate supplied by whichever loader built the LicenseData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace GrapeCity.Common
{
    /// <summary>
    /// Identity of a licensed product; equality and hashing use only Guid, so two Product instances
    /// with the same Guid compare equal whatever their concrete type.
    /// </summary>
    abstract class Product
    {
        public abstract Guid Guid { get; }

        public abstract string Name { get; }

        public abstract Version Version { get; }

        /// <summary>
        /// When true, GetRunTimeLicenseNative accepts a license found by its final unprefixed
        /// search over all loaded assemblies; the default false accepts that case only when the
        /// license features contain "[plugin-lic]".
        /// </summary>
        public virtual bool AllowLicenseInLibrary
        {
            get
            {
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            var product = obj as Product;
            return product != null && Guid == product.Guid;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }
    }

    /// <summary>
    /// Wraps one raw license string of the form payload;signature, whether it is checked as a
    /// run-time license, and the base date used for relative expiry. Nothing parsed is cached, so
    /// every property below repeats the signature check and parse through InnerData.
    /// </summary>
    class LicenseData<T>
        where T : Product, new()
    {
        /// <summary>
        /// State and LicenseText each run the full VerifyLicense, so code needing both should call
        /// VerifyLicense once instead.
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

        public bool Trial
        {
            get
            {
                var innerData = InnerData;
                return innerData != null && innerData.Trial;
            }
        }

        /// <summary>
        /// An empty string is returned when the data is missing, fails the signature or parse, or
        /// belongs to another product; Features, Domains and SerialKey follow the same rule.
        /// </summary>
        public string Edition
        {
            get
            {
                if (InnerData != null)
                    return InnerData.Edition;
                return string.Empty;
            }
        }

        public string Features
        {
            get
            {
                if (InnerData != null)
                    return InnerData.Features;
                return string.Empty;
            }
        }

        public string Domains
        {
            get
            {
                if (InnerData != null)
                    return InnerData.Domains;
                return string.Empty;
            }
        }

        public string SerialKey
        {
            get
            {
                if (InnerData != null)
                    return InnerData.SerialKey;
                return string.Empty;
            }
        }

        /// <summary>
        /// An unlimited license reports the current machine name, since VerifyLicense does not tie
        /// such licenses to a machine.
        /// </summary>
        public string MachineName
        {
            get
            {
                if (InnerData == null)
                    return string.Empty;
                if (InnerData.Unlimited)
                    return Environment.MachineName;
                return InnerData.MachineName;
            }
        }

        /// <summary>
        /// native may be null or empty, in which case VerifyLicense reports NoLicense; isRuntime
        /// selects which day offset and base date GetLeftDays uses.
        /// </summary>
        public LicenseData(string native, bool isRuntime, DateTime baseDate)
        {
            NativeData = native;
            IsRuntime = isRuntime;
            BaseDate = baseDate;
        }

        public string NativeData
        {
            get;
            private set;
        }

        public bool IsRuntime
        {
            get;
            private set;
        }

        public DateTime BaseDate
        {
            get;
            private set;
        }

        /// <summary>
        /// Null here means the signature check or parse failed or the signed product code is not
        /// T's Guid; every caller treats null as no valid data.
        /// </summary>
        private LicenseDataInner InnerData
        {
            get
            {
                var parsedData = Parse(NativeData);
                if (parsedData == null)
                    return null;
                if (parsedData.ProductCode != this.Product.Guid)
                    return null;
                return parsedData;
            }
        }

        /// <summary>
        /// A new T is built on each access and only its Guid is read.
        /// </summary>
        private T Product
        {
            get { return new T(); }
        }

        /// <summary>
        /// ActivationDate is a day count from 1 January 2000. DesignTimeLeft and RunTimeLeft follow
        /// the GetLeftDays convention: zero means no expiry, a positive value is an absolute day
        /// number from 2000, and a negative value is a number of days after a base date.
        /// </summary>
        class LicenseDataInner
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

        /// <summary>
        /// Exactly one ';' must separate payload and signature. Any other part count, a failed
        /// signature, or an exception while decoding fields gives null. A signature that is not
        /// valid Base64 makes Convert throw inside VerifySign, outside the try.
        /// </summary>
        private static LicenseDataInner Parse(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
                return null;
            var fs = licenseData.Split(';');
            if (fs.Length != 2)
                return null;
            if (!Crypto.VerifySign(fs[0], fs[1]))
                return null;
            try
            {
                return ParseCore(fs[0]);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The payload must be exactly 11 comma-separated fields in the order assigned below; a
        /// Guid, bool or int parse failure throws and Parse turns it into null.
        /// </summary>
        private static LicenseDataInner ParseCore(string licenseData)
        {
            if (string.IsNullOrEmpty(licenseData))
                return null;
            var fs = licenseData.Split(',');
            if (fs.Length != 11)
                return null;
            
            return new LicenseDataInner
            {
                ProductCode = Guid.Parse(ConvertValue(fs[0])),
                SerialKey = ConvertValue(fs[1]),
                MachineName = ConvertValue(fs[2]),
                Unlimited = bool.Parse(ConvertValue(fs[3])),
                ActivationDate = int.Parse(ConvertValue(fs[4])),
                Trial = bool.Parse(ConvertValue(fs[5])),
                DesignTimeLeft = int.Parse(ConvertValue(fs[6])),
                RunTimeLeft = int.Parse(ConvertValue(fs[7])),
                Edition = ConvertValue(fs[8]),
                Features = ConvertValue(fs[9]),
                Domains = ConvertValue(fs[10])
            };
        }

        /// <summary>
        /// Each field is unpadded Base64 of UTF-8 text; an empty field decodes to an empty string.
        /// </summary>
        private static string ConvertValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            return Encoding.UTF8.GetString(Crypto.FromBase64(value));
        }

        /// <summary>
        /// Returns days remaining from today, negative once expired. A base date later than
        /// tomorrow gives -1 whatever the offset; DateTime.MinValue always passes that check.
        /// </summary>
        private static int GetLeftDays(DateTime baseDate, int offsetDate)
        {
            if (baseDate > DateTime.Today.AddDays(1))
                return -1;
            // Zero offset means no expiry; int.MaxValue is the value VerifyLicense recognises to
            // omit the day count.
            if (offsetDate == 0)
                return int.MaxValue;
            // A positive offset is an absolute expiry date, e.g. 366 gives 1 January 2001.
            if (offsetDate > 0)
                return (ConvertDate(offsetDate) - DateTime.Today).Days;
            else
                return (baseDate + TimeSpan.FromDays(-offsetDate) - DateTime.Today).Days;
        }

        /// <summary>
        /// Day numbers count from 1 January 2000; 366 gives 1 January 2001 because 2000 is a leap
        /// year.
        /// </summary>
        private static DateTime ConvertDate(int day)
        {
            return new DateTime(2000, 1, 1) + TimeSpan.FromDays(day);
        }

        /// <summary>
        /// IsRuntime picks both the base date and the offset field. Missing or invalid data gives
        /// -1, which VerifyLicense never reaches because it rejects such data first.
        /// </summary>
        public int GetLeftDays()
        {
            var innerData = InnerData;
            if (innerData == null)
                return -1;
            return GetLeftDays(IsRuntime ? GetRunTimeBaseDate(innerData) : GetDesignTimeBaseDate(innerData), IsRuntime ? innerData.RunTimeLeft : innerData.DesignTimeLeft);
        }

        /// <summary>
        /// Returns the earlier of BaseDate and the design-time expiry date, so a relative run-time
        /// period starts no later than the design-time license ran out. An unlimited license, or a
        /// DesignTimeLeft of zero, leaves cachedTime at MaxValue, so BaseDate is used.
        /// </summary>
        private DateTime GetRunTimeBaseDate(LicenseDataInner innerData)
        {
            var runTimeBaseDate = BaseDate;
            var cachedTime = DateTime.MaxValue;
            if (!innerData.Unlimited)
            {
                if (innerData.DesignTimeLeft > 0)
                    cachedTime = ConvertDate(innerData.DesignTimeLeft);
                else if (innerData.DesignTimeLeft < 0)
                    cachedTime = ConvertDate(innerData.ActivationDate) + TimeSpan.FromDays(-innerData.DesignTimeLeft);
            }
            if (cachedTime > runTimeBaseDate)
                return runTimeBaseDate;
            return cachedTime;
        }

        /// <summary>
        /// The base is normally the activation date. An unlimited license instead uses the loader's
        /// BaseDate when that is later than activation and its year is below 2050.
        /// </summary>
        private DateTime GetDesignTimeBaseDate(LicenseDataInner innerData)
        {
            var activationDate = ConvertDate(innerData.ActivationDate);
            if (innerData.Unlimited && BaseDate > activationDate)
            {
                if (BaseDate.Year < 2050)
                    return BaseDate;
            }
            return activationDate;
        }


        /// <summary>
        /// Checks run in this order: empty data gives NoLicense, and data that is unparseable or
        /// for another product gives InvalidLicense. Otherwise the state follows the trial flag and
        /// whether GetLeftDays is negative.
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
            var parsedData = InnerData;
            if (parsedData == null || parsedData.ProductCode != product.Guid)
            {
                state = ActivationState.InvalidLicense;
                licenseText = "Invalid License";
                return;
            }
            if (!IsRuntime && !parsedData.Unlimited && parsedData.MachineName != Environment.MachineName)
            {
                state = ActivationState.InvalidLicense;
                licenseText = "Invalid License";
            }

            var leftDays = this.GetLeftDays();
            var expired = leftDays < 0;
            // For example 12 days gives " (12 days left)"; the suffix is added only to the
            // activated messages.
            var leftText = leftDays == int.MaxValue ? "" : string.Format(" ({0} days left)", leftDays);
            if (parsedData.Trial)
            {
                state = expired ? ActivationState.TrialExpired : ActivationState.TrialActived;
                licenseText = expired ? "Trial License, Expired" : "Trial License, Activated" + leftText;
            }
            else
            {
                state = expired ? ActivationState.ActivedExpired : ActivationState.Actived;
                licenseText = expired ? "Product License, Expired" : "Product License, Activated" + leftText;
            }
        }
    }

    /// <summary>
    /// Signature verification and unpadded Base64 helpers used by license parsing.
    /// </summary>
    static class Crypto
    {
        /// <summary>
        /// Verifies the UTF-8 bytes of data against the Base64 signature with RSA, SHA-256 and
        /// PKCS#1 v1.5 padding, using the embedded public key. A mismatch returns false.
        /// </summary>
        public static bool VerifySign(string data, string sign)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(publicKey);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(data), FromBase64(sign), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        /// <summary>
        /// Drops '=' padding; FromBase64 restores it before decoding.
        /// </summary>
        public static string ToBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=');
        }

        public static byte[] FromBase64(string data)
        {
            if (string.IsNullOrEmpty(data))
                return new byte[0];
            // Pads to a multiple of four, e.g. length 6 gets two '='. A length of 4n+1 can't be
            // valid Base64, and Convert then throws.
            if (data.Length % 4 != 0)
            {
                var paddingCount = 4 - (data.Length % 4);
                data += new string('=', paddingCount);
            }
            return Convert.FromBase64String(data);
        }

        private static SHA256 sha256 = SHA256.Create();

        /// <summary>
        /// Public key for every VerifySign call; the license payloads are checked against it.
        /// </summary>
        private static RSAParameters publicKey = new RSAParameters()
        {
            Modulus = FromBase64("+US+f7+816LsJEa/Gd0daNSWKehDM7uF72OpCHfSECbjX9WlrrOxIq8kOgIVxkDfJeWmP6OwZw9Xn+VJa8Sxze7jKUopRH1awfK1p+RiQnOcmqUpi4GTUHK+6F9nSc/Y0T5H7pgDNSk8CkB/LwfaaCj0FmrEXns8fguG2l3VrCU="),
            Exponent = FromBase64("AQAB")
        };

    }

    /// <summary>
    /// Finds and caches the design-time and run-time license for T. Because both caches are
    /// ThreadStatic, each thread repeats the file or resource lookup on its first access.
    /// </summary>
    static class GcLicenseManager<T>
        where T : Product, new()
    {
        [ThreadStatic]
        private static LicenseData<T> _designTimeLicense = null;
        [ThreadStatic]
        private static LicenseData<T> _runTimeLicense = null;

        /// <summary>
        /// Built once per thread from files and never null, though it may wrap null data that
        /// reports NoLicense.
        /// </summary>
        public static LicenseData<T> DesignTimeLicense
        {
            get
            {
                if (_designTimeLicense == null)
                    _designTimeLicense = GetDesignTimeLicenseNative(new T());
                return _designTimeLicense;
            }
        }

        /// <summary>
        /// Lookup order is the saved key in LicenseManager.CurrentContext, then embedded .gclicx
        /// resources, then an empty run-time license that reports NoLicense. Exceptions while
        /// reading the context are swallowed so that resources are still tried.
        /// </summary>
        public static LicenseData<T> RunTimeLicense
        {
            get
            {
                if (_runTimeLicense == null)
                {
                    LicenseData<T> runtimeLicense = null;
                    try
                    {
                        runtimeLicense = ReadLicenseContext(LicenseManager.CurrentContext);
                    }
                    catch
                    {
                    }
                    if (runtimeLicense == null)
                        runtimeLicense = GetRunTimeLicenseNative(new T());
                    if (runtimeLicense == null)
                        runtimeLicense = new LicenseData<T>(null, true, DateTime.MinValue);
                    _runTimeLicense = runtimeLicense;
                }
                return _runTimeLicense;
            }
        }

        /// <summary>
        /// Uses CommonApplicationData on Windows and LocalApplicationData for Unix, macOS and
        /// platform value 128. Both files are optional: a missing .license gives null data, and a
        /// missing .data gives a MinValue base date.
        /// </summary>
        private static LicenseData<T> GetDesignTimeLicenseNative(T product)
        {
            string licenseData = null;
            string productData = null;
            var isWin32Platform = true;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Unix:
                case PlatformID.MacOSX:
                case (PlatformID)128:
                    isWin32Platform = false;
                    break;
            }
            var folder = Environment.GetFolderPath(isWin32Platform ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData);
            // Path.Combine treats ".license" as a file name inside the product-GUID folder.
            var licensePath = Path.Combine(folder, "GrapeCity", product.Guid.ToString(), ".license");

            if (File.Exists(licensePath))
            {
                licenseData = File.ReadAllText(licensePath);
                if (!string.IsNullOrEmpty(licenseData))
                    licenseData = licenseData.Trim();
            }

            var productPath = Path.Combine(folder, "GrapeCity", product.Guid.ToString(), ".data");

            if (File.Exists(productPath))
            {
                productData = File.ReadAllText(productPath);
                if (!string.IsNullOrEmpty(productData))
                    productData = productData.Trim();
            }
            var baseDate = ParseProductData(product.Guid, productData);
            return new LicenseData<T>(licenseData, false, baseDate);
        }

        /// <summary>
        /// The .data file holds a GUID string that is XORed byte by byte with the product GUID to
        /// rebuild a 64-bit DateTime binary value. For each of the 8 byte pairs, both XOR results
        /// must match to give that byte; otherwise the byte is 255. Byte i goes to bits 8i to 8i+7,
        /// and any parse failure leaves MinValue.
        /// </summary>
        private static DateTime ParseProductData(Guid guid, string data)
        {
            if (string.IsNullOrEmpty(data))
                return DateTime.MinValue;
            var date = DateTime.MinValue;
            try
            {
                var bytes1 = guid.ToByteArray();
                var bytes2 = Guid.Parse(data).ToByteArray();
                long value = 0;
                for (int i = 0; i < 8; i++)
                {
                    long val = 255;
                    var t1 = bytes1[i * 2] ^ bytes2[i * 2];
                    var t2 = bytes1[i * 2 + 1] ^ bytes2[i * 2 + 1];
                    if (t1 == t2)
                        val = (byte)t1;

                    value |= ((val & 255) << (8 * i));
                }
                date = DateTime.FromBinary(value);
            }
            catch
            {
            }
            return date;
        }

        /// <summary>
        /// Saves "&lt;today as DateTime binary&gt;;&lt;design-time native data&gt;". Native data
        /// holds one ';' itself, so ReadLicenseContext expects three parts. Null native data gives
        /// two parts, which it rejects.
        /// </summary>
        public static void WriteLicenseContext(LicenseContext context)
        {
            var ds = new List<string>();
            ds.Add(DateTime.Today.ToBinary().ToString());
            ds.Add(DesignTimeLicense.NativeData);
            var data = string.Join(";", ds);
            context.SetSavedLicenseKey(new ProductType(), data);
        }

        /// <summary>
        /// Reassembles payload;signature from the last two parts and uses the saved date as the
        /// run-time base date; a malformed date throws, which RunTimeLicense catches.
        /// </summary>
        private static LicenseData<T> ReadLicenseContext(LicenseContext context)
        {
            var data = context.GetSavedLicenseKey(new ProductType(), null);
            if (string.IsNullOrEmpty(data))
                return null;
            var fs = data.Split(';');
            if (fs.Length != 3)
                return null;
            var baseDate = DateTime.FromBinary(long.Parse(fs[0]));
            return new LicenseData<T>(fs[1] + ";" + fs[2], true, baseDate);
        }

        /// <summary>
        /// Wraps T but reports the product GUID string as AssemblyQualifiedName; the write and read
        /// paths both pass a new instance, so they present the same name to the context.
        /// </summary>
        private class ProductType : TypeDelegator
        {
            public ProductType()
                : base(typeof(T))
            {
            }

            public override string AssemblyQualifiedName
            {
                get
                {
                    return new T().Guid.ToString();
                }
            }
        }

        /// <summary>
        /// With an entry assembly, the search order is: its own resources; then any assembly whose
        /// license names a module prefixed "&lt;entry name&gt;."; then an unprefixed search,
        /// accepted only under the conditions below. Without an entry assembly, the first license
        /// in any loaded assembly is accepted.
        /// </summary>
        private static LicenseData<T> GetRunTimeLicenseNative(T product)
        {
            var entryAsm = Assembly.GetEntryAssembly();
            if (entryAsm != null)
            {
                var runTimeLicense = GetRunTimeLicenseNativeCore(product, entryAsm, null);
                if (runTimeLicense != null)
                    return runTimeLicense;
                runTimeLicense = GetRunTimeLicenseNativeFromDomain(product, entryAsm.GetName().Name + ".");
                if (runTimeLicense != null)
                    return runTimeLicense;
                runTimeLicense = GetRunTimeLicenseNativeFromDomain(product, null);
                if (runTimeLicense != null)
                {
                    if (product.AllowLicenseInLibrary)
                        return runTimeLicense;
                    var features = runTimeLicense.Features;
                    if (!string.IsNullOrEmpty(features) && features.Contains("[plugin-lic]"))
                        return runTimeLicense;
                }

                return null;
            }

            return GetRunTimeLicenseNativeFromDomain(product, null);
        }

        /// <summary>
        /// Returns the first match in GetAssemblies order, or null.
        /// </summary>
        private static LicenseData<T> GetRunTimeLicenseNativeFromDomain(T product, string targetPrefix)
        {
            foreach (var targetAsm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var license = GetRunTimeLicenseNativeCore(product, targetAsm, targetPrefix);
                if (license != null)
                    return license;
            }

            return null;
        }

        private static LicenseData<T> GetRunTimeLicenseNativeCore(T product, Assembly target, string targetPrefix)
        {
            LicenseData<T> license = null;
            // Dynamic assemblies are skipped, since reading their manifest resources is not
            // supported.
            if (target.IsDynamic)
                return license;

            // The first .gclicx resource that yields a license wins; exceptions from one resource
            // are ignored so the next can be tried.
            foreach (var res in target.GetManifestResourceNames())
            {
                if (res.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        var strm = target.GetManifestResourceStream(res);
                        license = GetRunTimeLicenseNativeFromStream(product, target, targetPrefix, strm);
                    }
                    catch
                    {
                    }
                    if (license != null)
                        break;
                }
            }

            return license;
        }

        /// <summary>
        /// Takes the first line that starts with the product GUID, compared case-insensitively.
        /// </summary>
        private static LicenseData<T> GetRunTimeLicenseNativeFromStream(T product, Assembly target, string targetPrefix, System.IO.Stream stream)
        {
            var lines = new List<string>();
            using (var sr = new StreamReader(stream))
            {
                while (!sr.EndOfStream)
                {
                    lines.Add(sr.ReadLine());
                }
            }
            var productId = product.Guid.ToString();
            string licenseData = null;
            foreach (var line in lines)
            {
                if (!string.IsNullOrEmpty(line) && line.StartsWith(productId, StringComparison.OrdinalIgnoreCase))
                {
                    licenseData = line;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(licenseData))
                return ParseNativeLicenseData(target, targetPrefix, licenseData);
            return null;
        }

        /// <summary>
        /// A line has five ';' parts: GUID, base date as DateTime binary, Base64 UTF-8 module name,
        /// payload and signature. The signature is not checked here but later, when LicenseData
        /// parses it.
        /// </summary>
        private static LicenseData<T> ParseNativeLicenseData(Assembly target, string targetPrefix, string licenseLine)
        {
            var fs = licenseLine.Split(';');
            if (fs.Length != 5)
                return null;
            var baseDate = DateTime.FromBinary(long.Parse(fs[1]));
            var location = Encoding.UTF8.GetString(Convert.FromBase64String(fs[2]));
            var sign = fs[3] + ";" + fs[4];
            // With a prefix the module name must start with it and the prefix is removed, e.g.
            // prefix "App." and "App.Lib.dll" leave "Lib.dll".
            if (!string.IsNullOrEmpty(targetPrefix))
            {
                if (location.StartsWith(targetPrefix, StringComparison.OrdinalIgnoreCase))
                    location = location.Substring(targetPrefix.Length);
                else
                    return null;
            }
            // The line is accepted only when the target assembly has a loaded module with exactly
            // that name.
            var doVerify = false;
            foreach (var module in target.GetLoadedModules())
            {
                if (module.Name == location)
                {
                    doVerify = true;
                    break;
                }
            }
            if (!doVerify)
                return null;

            return new LicenseData<T>(sign, true, baseDate);
        }
    }
}
