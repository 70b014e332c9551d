/*
 * Decodes a signed license string for product type T and reports its activation state, display
 * text and remaining days. The native string has the form payload;signature, and the signature
 * must verify against the payload before the payload is split into eleven comma-separated Base64
 * fields. Nothing is cached: every read of InnerData re-parses and re-verifies NativeData, and
 * Product builds a fresh T each time. VerifyLicense combines the product match, a machine-name
 * check for design-time use and the day count from GetLeftDays into an ActivationState and a text.
 */
namespace GrapeCity.Common;

using System;
using System.Text;

/// <summary>
/// Two products are equal when their Guid matches, whatever their Name or Version; GetHashCode uses
/// the same Guid so the two stay consistent.
/// </summary>
internal abstract class Product {
    public abstract Guid Guid {
        get;
    }

    public abstract string Name {
        get;
    }

    public abstract Version Version {
        get;
    }

    public virtual bool AllowLicenseInLibrary => false;

    public override bool Equals(object obj) {
        Product other = obj as Product;
        return
            other is not null &&
            this.Guid == other.Guid;
    }

    public override int GetHashCode() {
        return Guid.GetHashCode();
    }
}

internal class LicenseData<T> where T : Product, new() {
    /// <summary>
    /// State and LicenseText each run the full VerifyLicense, so reading both verifies the
    /// signature twice.
    /// </summary>
    public ActivationState State {
        get {
            this.VerifyLicense(out var state, out var _);
            return state;
        }
    }

    public string LicenseText {
        get {
            this.VerifyLicense(out var _, out var licenseText);
            return licenseText!;
        }
    }

    public bool Trial {
        // Unlike the other accessors, this one has no null guard: it may only be read when the
        // license parses and matches T's Guid, otherwise the dereference throws
        // NullReferenceException.
        get => this.InnerData!.Trial;
    }

    public string Edition {
        get => this.InnerData?.Edition ?? string.Empty;
    }

    public string Features {
        get => this.InnerData?.Features ?? string.Empty;
    }

    public string Domains {
        get => this.InnerData?.Domains ?? string.Empty;
    }

    public string SerialKey {
        get => this.InnerData?.SerialKey ?? string.Empty;
    }

    public string MachineName {
        get {
            if (this.InnerData is null) {
                return string.Empty;
            }

            // For unlimited licenses the stored machine name is ignored and the current machine's
            // name is reported instead.
            if (this.InnerData.Unlimited) {
                return Environment.MachineName;
            }
            else {
                return this.InnerData.MachineName;
            }
        }
    }

    /// <summary>
    /// baseDate drives the expiry arithmetic: at design time it can replace the activation date of
    /// an unlimited license, and at run time it caps the date derived from the design-time fields.
    /// </summary>
    public LicenseData(string native, bool isRuntime, DateTime baseDate) {
        this.NativeData = native;
        this.IsRuntime = isRuntime;
        this.BaseDate = baseDate;
    }

    public string NativeData { get; private set; }
    public bool IsRuntime { get; private set; }
    public DateTime BaseDate { get; private set; }

    /// <summary>
    /// Null when the string is empty, malformed, fails signature verification, or carries a product
    /// code other than T's Guid.
    /// </summary>
    private LicenseDataInner? InnerData {
        get {
            LicenseDataInner? data = LicenseData<T>.Parse(this.NativeData);
            if (data is null) {
                return null;
            }

            if (data.ProductCode != this.Product.Guid) {
                return null;
            }

            return data;
        }
    }

    private T Product {
        get => new();
    }

    private static LicenseDataInner? Parse(string licenseData) {
        if (string.IsNullOrEmpty(licenseData)) {
            return null;
        }

        var parts = licenseData.Split(';');
        // Exactly two parts are required, so any extra ';' rejects the whole string.
        if (parts.Length != 2) {
            return null;
        }

        if (!Crypto.VerifySign(parts[0], parts[1])) {
            return null;
        }

        // Any exception from Guid.Parse, bool.Parse, int.Parse or Base64 decoding of a field makes
        // the license count as absent.
        try {
            return LicenseData<T>.ParseCore(parts[0]);
        }
        catch {
            return null;
        }
    }

    private static LicenseDataInner? ParseCore(string licenseData) {
        if (string.IsNullOrEmpty(licenseData)) {
            return null;
        }

        // Field order: product code, serial key, machine name, unlimited flag, activation day,
        // trial flag, design-time days, run-time days, edition, features, domains; each is Base64
        // of UTF-8 text.
        var parts = licenseData.Split(',');
        if (parts.Length != 11) {
            return null;
        }

        return new LicenseDataInner {
            ProductCode = Guid.Parse(ConvertValue(parts[0])),
            SerialKey = ConvertValue(parts[1]),
            MachineName = ConvertValue(parts[2]),
            Unlimited = bool.Parse(ConvertValue(parts[3])),
            ActivationDate = int.Parse(ConvertValue(parts[4])),
            Trial = bool.Parse(ConvertValue(parts[5])),
            DesignTimeLeft = int.Parse(ConvertValue(parts[6])),
            RunTimeLeft = int.Parse(ConvertValue(parts[7])),
            Edition = ConvertValue(parts[8]),
            Features = ConvertValue(parts[9]),
            Domains = ConvertValue(parts[10]),
        };
    }

    private static string ConvertValue(string value) {
        // An empty field becomes an empty string, which then makes the Guid, bool and int parses
        // above throw for typed fields.
        if (string.IsNullOrEmpty(value)) {
            return string.Empty;
        }
        byte[] data = Crypto.FromBase64(value);
        return Encoding.UTF8.GetString(data);

    }

    private class LicenseDataInner {
        public Guid ProductCode;
        public string SerialKey = default!;
        public string MachineName = default!;
        public bool Unlimited;
        public int ActivationDate;

        public bool Trial;
        /// <summary>
        /// For both day fields, 0 means no expiry, a positive value is an absolute expiry day
        /// counted from 1 January 2000, and a negative value is a duration counted from a base
        /// date.
        /// </summary>
        public int DesignTimeLeft;
        public int RunTimeLeft;

        public string Edition = default!;
        public string Features = default!;
        public string Domains = default!;
    }

    private static int GetLeftDays(DateTime baseDate, int offsetDate) {
        // Returns -1 when baseDate lies more than one day in the future.
        if (baseDate > DateTime.Today.AddDays(1)) {
            return -1;
        }

        if (offsetDate == 0) {
            // int.MaxValue marks "no expiry"; VerifyLicense omits the day count for it.
            return int.MaxValue;
        }
        if (offsetDate > 0) {
            return (ConvertDate(offsetDate) - DateTime.Today).Days;
        }
        // Example: offsetDate -30 with baseDate ten days ago gives 30 - 10 = 20 days left.
        return (baseDate + TimeSpan.FromDays(-offsetDate) - DateTime.Today).Days;
    }

    private static DateTime ConvertDate(int day) {
        // Example: day 366 gives 1 January 2001, since 2000 is a leap year.
        return new DateTime(2000, 1, 1) + TimeSpan.FromDays(day);
    }

    public int GetLeftDays() {
        var data = this.InnerData;
        if (data is null) {
            return -1;
        }

        // Run-time use pairs the run-time base date with RunTimeLeft, design-time use pairs the
        // design-time base date with DesignTimeLeft.
        return GetLeftDays(this.IsRuntime ? this.GetRunTimeBaseDate(data): this.GetDesignTimeBaseDate(data), this.IsRuntime? data.RunTimeLeft : data.DesignTimeLeft);
    }

    /// <summary>
    /// Returns the earlier of BaseDate and the design-time expiry; for unlimited licenses or
    /// DesignTimeLeft 0 the date stays DateTime.MaxValue, so BaseDate wins.
    /// </summary>
    private DateTime GetRunTimeBaseDate(LicenseDataInner innerData) {
        DateTime licenseDate = this.BaseDate;
        DateTime date = DateTime.MaxValue;
        if (!innerData.Unlimited) {
            if (innerData.DesignTimeLeft > 0) {
                date = ConvertDate(innerData.DesignTimeLeft);
            }
            else if (innerData.DesignTimeLeft < 0) {
                // Example: activation day 100 and DesignTimeLeft -30 give day 130 counted from 1
                // January 2000.
                date = ConvertDate(innerData.ActivationDate) + TimeSpan.FromDays(-innerData.DesignTimeLeft);
            }
        }
        return date > licenseDate ? licenseDate : date;
    }


    /// <summary>
    /// Uses the activation date, except for an unlimited license whose BaseDate is later and before
    /// year 2050, where BaseDate is used.
    /// </summary>
    private DateTime GetDesignTimeBaseDate(LicenseDataInner innerData) {
        var date = ConvertDate(innerData.ActivationDate);
        if (innerData.Unlimited) {
            if (BaseDate > date) {
                if (BaseDate.Year < 2050) {
                    return BaseDate;
                }
            }
        }

        return date;
    }

    /// <summary>
    /// Checks run in order: empty NativeData, parse or product mismatch, machine name, then expiry;
    /// the first failure sets both outputs and returns.
    /// </summary>
    public void VerifyLicense(out ActivationState state, out string licenseText) {
        Product product = new T();
        if (string.IsNullOrEmpty(NativeData)) {
            state = ActivationState.NoLicense;
            licenseText = "No License";
            return;
        }

        LicenseDataInner? innerData = InnerData;
        if (innerData is null || innerData.ProductCode != product.Guid) {
            state = ActivationState.InvalidLicense;
            licenseText = "Invalid License";
            return;
        }

        // Run-time checks and unlimited licenses skip the machine-name comparison.
        if (!this.IsRuntime && !innerData.Unlimited && innerData.MachineName != Environment.MachineName) {
            state = ActivationState.InvalidLicense;
            licenseText = "Invalid License";
            return;
        }

        int daysLeft = this.GetLeftDays();
        // Zero days left still counts as active; only negative values mean expired.
        bool expired = daysLeft < 0;

        // Example: 12 gives " (12 days left)".
        var leftDaysText = daysLeft == int.MaxValue?"": $" ({daysLeft} days left)";


        if (innerData.Trial) {
            state = expired ? ActivationState.TrialExpired : ActivationState.TrialActivated;
            // Because + binds tighter than ?:, the days suffix is appended only to the activated
            // text.
            licenseText = expired ? "Trial License, Expired" : "Trial License, Activated" + leftDaysText;
        }
        else {
            state = expired ? ActivationState.DeploymentExpired : ActivationState.DeploymentActivated;
            licenseText = expired ? "Product License, Expired" : "Product License, Activated" + leftDaysText;
        }

    }
}
