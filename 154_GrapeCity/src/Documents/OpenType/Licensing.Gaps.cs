using System;
using System.Reflection;
using System.Text;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A licence as the library checks it: the product it is for, the key and the host name the
    /// key is checked against. Written from its callers.
    /// </summary>
    internal class LicenseInfo
    {
        private string licenseKey;

        public LicenseInfo(string productName)
        {
            ProductName = productName;
        }

        public string ProductName { get; }

        public string HostName { get; set; }

        public string LicenseKey
        {
            get => licenseKey;
            set
            {
                licenseKey = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Raised when the key changes, so a validator checks it again.</summary>
        public event EventHandler Changed;
    }

    /// <summary>
    /// The state of a licence key: unverified until checked, then licensed, evaluation or
    /// unlicensed; <see cref="IsExpired"/> for an expired evaluation.
    /// </summary>
    internal class LicenseState : LicenseInfo
    {
        public LicenseState(string productCode) : base(productCode)
        {
        }

        /// <summary>The key; setting one leaves the state unverified until it is checked.</summary>
        public string Key
        {
            get => LicenseKey;
            set
            {
                Status = value == null ? LicenseStatus.Unlicensed : LicenseStatus.Unverified;
                LicenseKey = value;
            }
        }

        public LicenseStatus Status { get; set; } = LicenseStatus.Unlicensed;

        public bool IsExpired { get; set; }
    }

    /// <summary>The result of checking a key.</summary>
    internal interface LicenseDetails
    {
        string Product { get; }
        string[] Features { get; }
        LicenseStatus Status { get; }
        bool IsExpired { get; }
        int? DaysRemaining { get; }
        string Name { get; }
        bool? IsTrial { get; }
    }

    /// <summary>
    /// Verifies the signature of a licence key. The maker's verification key is not part of this
    /// code base, so no signature verifies: every key is refused and the library runs unlicensed.
    /// </summary>
    internal class SignatureVerifier
    {
        public bool Verify(string data, string signature) => false;
    }

    /// <summary>The text form of a key's payload: base64 of its UTF-8 text.</summary>
    internal static class KeyCodec
    {
        public static string Encode(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));

        public static string Decode(string text)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text ?? string.Empty));
            }
            catch (FormatException)
            {
                throw new LicenseException(LicenseMessages.InvalidKeyMessage);
            }
        }
    }

    /// <summary>Checks licence keys given to the libraries.</summary>
    internal static class LicenseValidator2
    {
        /// <summary>True when the caller is this library itself (its own internal calls).</summary>
        public static bool IsGrapeCityAssembly(Assembly assembly, bool includeRelated)
            => assembly != null && assembly == typeof(LicenseValidator2).Assembly;

        /// <summary>Refuses an empty key; other keys are checked when a licence is made from them.</summary>
        public static void ValidateLicense(bool isInternal, string key, bool throwOnError)
        {
            if (key != null && key.Trim().Length == 0 && throwOnError)
            {
                throw new LicenseException(LicenseMessages.InvalidKeyMessage);
            }
        }

        /// <summary>Keys of the maker's own products can't be recognised here: none is internal.</summary>
        public static bool IsInternalLicenseKey(string key) => false;

        /// <summary>
        /// Checks the key against the product's entries through the licence validator; the state
        /// becomes licensed only when its signature verifies (it never does here, see
        /// <see cref="SignatureVerifier"/>).
        /// </summary>
        public static bool TryValidateEntries(string productName, LicenseState state, string key, (string, string)[] entries, bool compatible)
        {
            bool valid = false;
            var info = new LicenseInfo(productName);
            var validator = new LicenseValidator(info, c => new KeyTransform("", c.ToString()), c => new SignatureVerifier(),
                (ok, details) =>
                {
                    valid = ok;
                    if (ok)
                    {
                        var d = details();
                        state.Status = LicenseStatus.Licensed;
                        state.IsExpired = d.IsExpired;
                    }
                });
            try
            {
                info.LicenseKey = key;
            }
            catch (LicenseException)
            {
                return false;
            }
            if (!valid)
            {
                state.Status = LicenseStatus.Unlicensed;
            }
            return valid;
        }
    }

    /// <summary>
    /// Base of a product's licence check: the state of the given key (<see cref="LicenseData"/>)
    /// and the product's own limits.
    /// </summary>
    internal abstract class LicenseCheckBase
    {
        protected LicenseCheckBase(string productCode, string licenseKey, bool internalCaller)
        {
            var state = new LicenseState(productCode) { Key = licenseKey };
            if (state.Status == LicenseStatus.Unverified)
            {
                LicenseValidator2.TryValidateEntries(ProductName, state, licenseKey, ProductEntries, internalCaller);
            }
            LicenseData = new LicenseDataInfo(state);
        }

        protected abstract string ProductName { get; }

        protected abstract (string, string)[] ProductEntries { get; }

        /// <summary>The notice to show and whether the state lifts the limits.</summary>
        public abstract string ResolveLicenseKey(out bool isValid);

        public LicenseDataInfo LicenseData { get; }

        /// <summary>Whether the state lifts the product's limits (no notice to show).</summary>
        public bool IsValid
        {
            get
            {
                ResolveLicenseKey(out bool valid);
                return valid;
            }
        }

        /// <summary>The state of the key.</summary>
        internal sealed class LicenseDataInfo
        {
            private readonly LicenseState state;

            public LicenseDataInfo(LicenseState state)
            {
                this.state = state;
            }

            public LicenseStatus State => state.Status;

            public bool Expired => state.IsExpired;
        }
    }
}
