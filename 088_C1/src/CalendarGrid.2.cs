using System;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Represents the base license data.
/// </summary>
internal class CalendarGrid<T0> : ILicenseStatus<T0> where T0 : ProductInfo2, new()
{
    private bool isOverridden;
    private bool skipMachineCheck;

    /// <summary>
    /// Gets the activation state of the current license.
    /// </summary>
    public GrapeCity.Common.ActivationState State
    {
        get
        {
            GrapeCity.Common.ActivationState state;
            string message;
            this.Evaluate(out state, out message);

            return state;
        }
    }

    /// <summary>
    /// Gets the license error message for a specified license.
    /// </summary>
    public string Message
    {
        get
        {
            GrapeCity.Common.ActivationState state;
            string message;
            this.Evaluate(out state, out message);

            return message;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the given license is a trial license.
    /// </summary>
    public bool IsTrial2
    {
        get
        {
            return this.Record.IsTrial;
        }
    }

    /// <summary>
    /// Gets product code registered in license.
    /// If the license is not valid for this class, this property returns empty string.
    /// </summary>
    public string Edition
    {
        get
        {
            if (this.Record != null)
            {
                return this.Record.Edition;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Gets user name registered in license.
    /// If the license is not valid for this class, this property returns empty string.
    /// </summary>
    public string Channel
    {
        get
        {
            if (this.Record != null)
            {
                return this.Record.Channel;
            }

            return string.Empty;
        }
    }

    /// <summary>
    ///  Gets organization name registered in license.
    /// If the license is not valid for this class, this property returns empty string.
    /// </summary>
    public string LicenseKey
    {
        get
        {
            if (this.Record != null)
            {
                return this.Record.Region;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Gets serial number of license.
    /// If the license is not valid for this class, this property returns empty string.
    /// </summary>
    public string CustomerName
    {
        get
        {
            if (this.Record != null)
            {
                return this.Record.CustomerName;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Gets the customer name registered in license, which the licence dialog shows as the owner.
    /// </summary>
    public string LicenseOwner
    {
        get
        {
            return this.CustomerName;
        }
    }

    public bool IsActivated
    {
        get
        {
            return this.isOverridden;
        }

        set
        {
            this.isOverridden = value;
        }
    }

    /// <summary>
    /// Gets machine name registered in license.
    /// If the license is not valid for this class or haven't registerd machine name yet, this property returns empty string.
    /// </summary>
    public string LicenseType
    {
        get
        {
            if (this.Record == null)
            {
                return string.Empty;
            }

            if (this.Record.UsesBuildDate)
            {
                return System.Environment.MachineName;
            }

            return this.Record.MachineName;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CalendarGrid{T0}" /> class.
    /// </summary>
    public CalendarGrid(string nativeData, bool isDesignTime, System.DateTime baseDate)
    {
        this.NativeData = nativeData;
        this.IsTrial = isDesignTime;
        this.BaseDate = baseDate;
    }

    /// <summary>
    /// Gets the Native Licence Data.
    /// </summary>
    public string NativeData { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the license check setting is for DesignTime or RunTime.
    /// </summary>
    public bool IsTrial
    {
        get
        {
            return this.skipMachineCheck;
        }

        private set
        {
            this.skipMachineCheck = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the product is arctivated.
    /// </summary>
    public bool IsExpired
    {
        get
        {
            return this.State == GrapeCity.Common.ActivationState.ProductActivated;
        }
    }

    /// <summary>
    /// Gets the Base Data when the license Data is generated.
    /// This value is set only when the data is licensed from applied License Data.
    /// </summary>
    public System.DateTime BaseDate { get; private set; }

    private LicenseRecord Record
    {
        get
        {
            var LicenseData = CalendarGrid<T0>.ParseSigned(this.NativeData);

            if (LicenseData == null)
            {
                return null;
            }

            if (LicenseData.ProductGuid != Product.ProductId)
            {
                return null;
            }

            return LicenseData;
        }
    }

    public T0 Product
    {
        get
        {
            return Activator.CreateInstance<T0>();
        }
    }

    private static LicenseRecord ParseSigned(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return null;
        }

        string[] arr = data.Split(';');
        if (arr.Length != 2)
        {
            return null;
        }

        if (!LicenseSignature.VerifySignature(arr[0], arr[1]))
        {
            return null;
        }

        try
        {
            return CalendarGrid<T0>.ParseRecord(arr[0]);
        }
        catch
        {
            return null;
        }
    }

    private static LicenseRecord ParseRecord(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return null;
        }

        string[] arr = data.Split(',');
        if (arr.Length != 11)
        {
            return null;
        }

        return new LicenseRecord()
        {
            ProductGuid = Guid.Parse(CalendarGrid<T0>.DecodeField(arr[0])),
            CustomerName = CalendarGrid<T0>.DecodeField(arr[1]),
            MachineName = CalendarGrid<T0>.DecodeField(arr[2]),
            UsesBuildDate = bool.Parse(CalendarGrid<T0>.DecodeField(arr[3])),
            BaseDays = int.Parse(CalendarGrid<T0>.DecodeField(arr[4]), CultureInfo.InvariantCulture),
            IsTrial = bool.Parse(CalendarGrid<T0>.DecodeField(arr[5])),
            ValidDays = int.Parse(CalendarGrid<T0>.DecodeField(arr[6]), CultureInfo.InvariantCulture),
            TrialDays = int.Parse(CalendarGrid<T0>.DecodeField(arr[7]), CultureInfo.InvariantCulture),
            Edition = CalendarGrid<T0>.DecodeField(arr[8]),
            Channel = CalendarGrid<T0>.DecodeField(arr[9]),
            Region = CalendarGrid<T0>.DecodeField(arr[10])
        };
    }

    private static string DecodeField(string field)
    {
        if (string.IsNullOrEmpty(field))
        {
            return string.Empty;
        }

        return System.Text.Encoding.UTF8.GetString(LicenseSignature.DecodeBase64Url(field));
    }

    private static int CalculateDaysLeft(System.DateTime date, int days)
    {
        if (days == 0)
        {
            return int.MaxValue;
        }

        if (date > System.DateTime.Today.AddDays(1))
        {
            return -1;
        }

        if (days > 0)
        {
            return (CalendarGrid<T0>.DateFromDays(days) - System.DateTime.Today).Days;
        }

        return (date + System.TimeSpan.FromDays(-days) - System.DateTime.Today).Days;
    }

    private static System.DateTime DateFromDays(int days)
    {
        var baseDate = new System.DateTime(2000, 1, 1);

        return baseDate + TimeSpan.FromDays(days);
    }

    /// <summary>
    /// Returns the number of days till the license expiration date.
    /// </summary>
    /// <remarks>
    /// Returns int.MaxValue for no-expire license.
    /// Returns negative value if the license is invalid.
    /// </remarks>
    public int EnsureTabSelection()
    {
        LicenseRecord record = this.Record;

        if (record == null)
        {
            return -1;
        }

        return CalendarGrid<T0>.CalculateDaysLeft(this.IsTrial ? this.GetRelativeExpiry(record) : this.GetAbsoluteExpiry(record), this.IsTrial ? record.TrialDays : record.ValidDays);
    }

    /// <summary>
    /// Returns this product expire time.
    /// </summary>
    private System.DateTime GetRelativeExpiry(LicenseRecord record)
    {
        var runDate = this.BaseDate;

        var expireDate = System.DateTime.MaxValue;
        if (!record.UsesBuildDate)
        {
            if (record.ValidDays > 0)
            {
                expireDate = CalendarGrid<T0>.DateFromDays(record.ValidDays);
            }
            else if (record.ValidDays < 0)
            {
                expireDate = CalendarGrid<T0>.DateFromDays(record.BaseDays) + TimeSpan.FromDays(-record.ValidDays);
            }
        }

        // min
        if (expireDate > runDate)
        {
            return runDate;
        }

        return expireDate;
    }

    /// <summary>
    /// Returns this product expire time.
    /// </summary>
    private System.DateTime GetAbsoluteExpiry(LicenseRecord record)
    {
        var termdate = CalendarGrid<T0>.DateFromDays(record.BaseDays);

        if (record.UsesBuildDate && this.BaseDate > termdate)
        {
            if (this.BaseDate.Year < 2050)
            {
                return this.BaseDate;
            }
        }

        return termdate;
    }

    /// <summary>
    /// Obtains the current license state, and error message if the state is ActivationState.InvalidLicense
    /// </summary>
    public void Evaluate(out GrapeCity.Common.ActivationState state, out string message)
    {
        ProductInfo2 product = Activator.CreateInstance<T0>();

        if (string.IsNullOrEmpty(this.NativeData))
        {
            state = GrapeCity.Common.ActivationState.NoLicense;
            message = "No License";
            return;
        }

        state = GrapeCity.Common.ActivationState.InvalidLicense;
        message = "Invalid License";

        LicenseRecord record = this.Record;

        if (record == null || record.ProductGuid != product.ProductId)
        {
            return;
        }

        if (!this.IsTrial && !record.UsesBuildDate)
        {
            if (record.MachineName.StartsWith("**"))
            {
                if (!record.MachineName.StartsWith(string.Format("**{0:X}", CalendarGrid<T0>.ComputeMachineHash())))
                {
                    return;
                }
                if (record.MachineName.EndsWith("-build") && !CalendarGrid<T0>.IsVendorAssembly())
                {
                    return;
                }
            }
            else if (record.MachineName != Environment.MachineName)
            {
                return;
            }
        }

        var daysLeft = this.EnsureTabSelection();
        var expired = daysLeft < 0;
        var left = daysLeft == int.MaxValue ? "" : string.Format(CultureInfo.InvariantCulture, " ({0} days left)", daysLeft);

        if (record.IsTrial)
        {
            state = expired ? GrapeCity.Common.ActivationState.TrialExpired : GrapeCity.Common.ActivationState.TrialActivated;
            message = expired ? "Trial License, Expired" : $"Trial License, Activated{left}";
        }
        else
        {
            state = expired ? GrapeCity.Common.ActivationState.ProductExpired : GrapeCity.Common.ActivationState.ProductActivated;
            message = expired ? "Product License, Expired" : $"Product License, Activated{left}";
        }
    }

    private static int ComputeMachineHash()
    {
        var machineName = Environment.MachineName;

        short hashCode = 0;
        for (int charOrd = 0; charOrd < machineName.Length; charOrd++)
        {
            var nameOrd = (short)machineName[charOrd];

            hashCode ^= (short)((nameOrd << charOrd) | (nameOrd >> (16 - charOrd)));
        }

        hashCode = (short)((hashCode >> 4 ^ hashCode) & 0xF);

        return hashCode;
    }

    private static bool IsVendorAssembly()
    {
        var execAsm = Assembly.GetEntryAssembly();
        if (execAsm != null)
        {
            var asmName = execAsm.FullName;
            if (asmName != null)
            {
                if (asmName.StartsWith("lc", StringComparison.OrdinalIgnoreCase) &&
                    asmName.EndsWith("PublicKeyToken=b03f5f7f11d50a3a", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private class LicenseRecord
    {
        public System.Guid ProductGuid;

        public string CustomerName;

        public string MachineName;

        public bool UsesBuildDate;

        public int BaseDays;

        public bool IsTrial;

        public int ValidDays;

        public int TrialDays;

        public string Edition;

        public string Channel;

        public string Region;
    }
}
