/*
 * Holds a license key string and derives everything else from it on demand. Data splits the key at
 * ';' into a payload and a signature and verifies the signature with LicenseCrypto. It then
 * decodes eleven comma-separated Base64 fields and discards the result unless its id equals
 * TProduct's product id. ReadState maps that data to an ItemState2 value and a status title by
 * checking, in order, that a key exists, that it parses for this product, the machine binding, and
 * the days left from Count. Nothing is cached, so each key-based property re-verifies the
 * signature. A key failing any check yields empty owner text, Count -1 and state Pending.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace GrapeCity.Common
{
    /// <summary>
    /// ライセンス(キー)
    /// </summary>
    internal class StoredLicense<TProduct> : IProvider<TProduct>
        where TProduct : ProductBase, new()
    {
        #region fields

        /// <summary>
        /// Set only through SetEnabled and read only by IsOverridden.
        /// </summary>
        private bool _overridden;

        private string _licenseKey;

        #endregion fields

        #region constructors

        /// <summary>
        /// isReadOnly makes Count use evaluation days and makes ReadState skip the machine check.
        /// lastModified feeds GetEvaluationStart and GetBaseDate.
        /// </summary>
        public StoredLicense(string licenseKey, bool isReadOnly, DateTime lastModified)
        {
            SetLicenseKey(licenseKey);
            IsReadOnly = isReadOnly;
            LastModified = lastModified;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Each read calls ReadState, so the key is parsed and verified again every time.
        /// </summary>
        public ItemState2 State
        {
            get
            {
                ReadState(out var state, out var key);
                return state;
            }
        }

        public string Title
        {
            get
            {
                ReadState(out var state, out var key);
                return key;
            }
        }

        /// <summary>
        /// True for a valid trial key, false for a non-trial or invalid key.
        /// </summary>
        public bool IsEnabled => Data?.IsTrial ?? false;

        public string DisplayName => Data != null ? Data.OwnerName : string.Empty;

        public string Description => Data != null ? Data.OwnerEmail : string.Empty;

        public string Key => Data != null ? Data.OwnerCompany : string.Empty;

        public string Prefix => Data != null ? Data.ProductName : string.Empty;

        public bool IsOverridden => _overridden;

        /// <summary>
        /// For any-machine keys this is the current machine's name; otherwise it is the name stored
        /// in the key.
        /// </summary>
        public string Suffix
        {
            get
            {
                if (Data == null)
                {
                    return string.Empty;
                }
                if (Data.IsAnyMachine)
                {
                    return Environment.MachineName;
                }
                return Data.MachineName;
            }
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// True only for an unexpired, non-trial key that passed the machine check.
        /// </summary>
        public bool IsDirty => State == ItemState2.Active;

        public DateTime LastModified { get; private set; }

        /// <summary>
        /// Each access creates a new TProduct through its parameterless constructor.
        /// </summary>
        public TProduct Value => Activator.CreateInstance<TProduct>();

        private LicenseData Data
        {
            get
            {
                var data = ParseLicenseKey(GetLicenseKey());
                if (data == null)
                {
                    return null;
                }
                // A key signed for another product counts as invalid.
                if (data.LicenseId != Value.GetProductId())
                {
                    return null;
                }
                return data;
            }
        }

        #endregion properties

        #region methods

        public void SetEnabled(bool value)
        {
            _overridden = value;
        }

        public string GetLicenseKey()
        {
            return _licenseKey;
        }

        private void SetLicenseKey(string value)
        {
            _licenseKey = value;
        }

        /// <summary>
        /// Read-only licenses count EvaluationDays from the evaluation start; others count
        /// ExpiryDays from the base date. For example, with ExpiryDays -30 and a base date ten days
        /// ago, GetDaysLeft gives 30 - 10 = 20.
        /// </summary>
        public int Count()
        {
            var data = Data;
            if (data == null)
            {
                return -1;
            }
            return GetDaysLeft(IsReadOnly ? GetEvaluationStart(data) : GetBaseDate(data),
                IsReadOnly ? data.EvaluationDays : data.ExpiryDays);
        }

        public void ReadState(out ItemState2 state, out string title)
        {
            ProductBase product = Activator.CreateInstance<TProduct>();
            if (string.IsNullOrEmpty(GetLicenseKey()))
            {
                state = ItemState2.Unset;
                title = "No License";
                return;
            }
            state = ItemState2.Pending;
            title = "Invalid License";
            var data = Data;
            if (data == null || data.LicenseId != product.GetProductId())
            {
                return;
            }
            // Read-only and any-machine keys skip machine binding. A stored name starting with
            // "**" must start with "**" plus the machine hash in uppercase hex; hash 11, for
            // example, needs "**B". Such a name ending in "-build" also requires
            // IsLicenseCompiler. Any other stored name must equal the current machine name
            // exactly.
            if (!IsReadOnly && !data.IsAnyMachine)
            {
                if (data.MachineName.StartsWith("**"))
                {
                    if (!data.MachineName.StartsWith(string.Format("**{0:X}", GetMachineHash())))
                    {
                        return;
                    }
                    if (data.MachineName.EndsWith("-build") && !IsLicenseCompiler())
                    {
                        return;
                    }
                }
                else if (data.MachineName != Environment.MachineName)
                {
                    return;
                }
            }
            // int.MaxValue means no limit, so no day count is appended to the title. A negative
            // count means expired. Trials become Closed or Failed, and other keys become Active or
            // Paused.
            var daysLeft = Count();
            var expired = daysLeft < 0;
            var remaining = daysLeft == int.MaxValue
                ? ""
                : string.Format(CultureInfo.InvariantCulture, " ({0} days left)", daysLeft);
            if (data.IsTrial)
            {
                state = expired ? ItemState2.Failed : ItemState2.Closed;
                title = expired ? "Trial License, Expired" : "Trial License, Activated" + remaining;
                return;
            }
            state = expired ? ItemState2.Paused : ItemState2.Active;
            title = expired ? "Product License, Expired" : "Product License, Activated" + remaining;
        }

        private static LicenseData ParseLicenseKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            // Exactly one ';' is allowed, and the signature covers the payload text before it.
            var parts = key.Split(';');
            if (parts.Length != 2)
            {
                return null;
            }
            if (!LicenseCrypto.VerifySignature(parts[0], parts[1]))
            {
                return null;
            }
            try
            {
                // A bad Guid, bool or int in any field makes the whole key invalid instead of
                // throwing.
                return ParseData(parts[0]);
            }
            catch
            {
                return null;
            }
        }

        private static LicenseData ParseData(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            var fields = text.Split(',');
            // Field order: id, product name, machine name, any-machine flag, base day, trial flag,
            // expiry days, evaluation days, owner name, owner email, owner company.
            if (fields.Length != 11)
            {
                return null;
            }
            return new LicenseData
            {
                LicenseId = Guid.Parse(DecodeField(fields[0])),
                ProductName = DecodeField(fields[1]),
                MachineName = DecodeField(fields[2]),
                IsAnyMachine = bool.Parse(DecodeField(fields[3])),
                BaseDays = int.Parse(DecodeField(fields[4]), CultureInfo.InvariantCulture),
                IsTrial = bool.Parse(DecodeField(fields[5])),
                ExpiryDays = int.Parse(DecodeField(fields[6]), CultureInfo.InvariantCulture),
                EvaluationDays = int.Parse(DecodeField(fields[7]), CultureInfo.InvariantCulture),
                OwnerName = DecodeField(fields[8]),
                OwnerEmail = DecodeField(fields[9]),
                OwnerCompany = DecodeField(fields[10])
            };
        }

        private static string DecodeField(string field)
        {
            // An empty field decodes to an empty string. Parsing that as a Guid, bool or int
            // throws, and ParseLicenseKey catches the exception.
            if (string.IsNullOrEmpty(field))
            {
                return string.Empty;
            }
            return Encoding.UTF8.GetString(LicenseCrypto.DecodeBase64(field));
        }

        /// <summary>
        /// days 0 means unlimited. A start more than a day in the future returns -1. Positive days
        /// is an absolute day number, where start only matters for the future check. Negative days
        /// is a length counted from start. For example, days -7 with a start two days ago gives 5.
        /// </summary>
        private static int GetDaysLeft(DateTime start, int days)
        {
            if (days == 0)
            {
                return int.MaxValue;
            }
            if (start > DateTime.Today.AddDays(1d))
            {
                return -1;
            }
            if (days > 0)
            {
                return (FromDayNumber(days) - DateTime.Today).Days;
            }
            return (start + TimeSpan.FromDays(-days) - DateTime.Today).Days;
        }

        private static DateTime FromDayNumber(int days)
        {
            // Turns a day number into a date by adding that many days to a fixed epoch.
            return new DateTime(2000, 1, 1) + TimeSpan.FromDays(days);
        }

        /// <summary>
        /// Starts from LastModified but caps it for machine-bound keys. A positive ExpiryDays caps
        /// it at that day; a negative one caps it at the base day plus that many days. For example,
        /// ExpiryDays -30 caps it at the base date plus 30 days. ExpiryDays 0 or an any-machine key
        /// leaves the cap at DateTime.MaxValue, so LastModified is used.
        /// </summary>
        private DateTime GetEvaluationStart(LicenseData data)
        {
            var lastModified = LastModified;
            var limit = DateTime.MaxValue;
            if (!data.IsAnyMachine)
            {
                if (data.ExpiryDays > 0)
                {
                    limit = FromDayNumber(data.ExpiryDays);
                }
                else if (data.ExpiryDays < 0)
                {
                    limit = FromDayNumber(data.BaseDays) + TimeSpan.FromDays(-data.ExpiryDays);
                }
            }
            if (!(limit > lastModified))
            {
                return limit;
            }
            return lastModified;
        }

        /// <summary>
        /// Any-machine keys use LastModified when it is later than the base date and its year is
        /// below the cutoff; otherwise the key's base day is used.
        /// </summary>
        private DateTime GetBaseDate(LicenseData data)
        {
            var baseDate = FromDayNumber(data.BaseDays);
            if (data.IsAnyMachine && LastModified > baseDate)
            {
                if (LastModified.Year < 2050)
                {
                    return LastModified;
                }
            }
            return baseDate;
        }

        /// <summary>
        /// XOR-combines each character, shifted by its position, into a 16-bit value. It then XORs
        /// that value with itself shifted right four bits and keeps the low four bits, so the
        /// result is 0 to 15: one hex digit in ReadState's format.
        /// </summary>
        private static int GetMachineHash()
        {
            var name = Environment.MachineName;
            short hash = 0;
            for (var k = 0; k < name.Length; k++)
            {
                var c = (short)name[k];
                hash ^= (short)((c << k) | (c >> (16 - k)));
            }
            hash = (short)(((short)((hash >> 4) ^ hash)) & 15);
            return hash;
        }

        /// <summary>
        /// True when the entry assembly's full name starts with "lc" and ends with the given public
        /// key token, both ignoring case. False when there is no entry assembly.
        /// </summary>
        private static bool IsLicenseCompiler()
        {
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                var fullName = entry.FullName;
                if (fullName != null
                    && fullName.StartsWith("lc", StringComparison.OrdinalIgnoreCase)
                    && fullName.EndsWith("PublicKeyToken=b03f5f7f11d50a3a", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion methods

        /// <summary>
        /// The decoded key payload. Day-valued fields follow GetDaysLeft's convention: 0 means
        /// unlimited, a positive value is a day number for FromDayNumber, and a negative value is a
        /// length in days.
        /// </summary>
        private class LicenseData
        {
            public Guid LicenseId;
            public string ProductName;
            public string MachineName;
            public bool IsAnyMachine;
            public int BaseDays;
            public bool IsTrial;
            public int ExpiryDays;
            public int EvaluationDays;
            public string OwnerName;
            public string OwnerEmail;
            public string OwnerCompany;
        }
    }
}
