/*
 * Parses a signed license text into fields and turns them into an activation state for TProduct2.
 * The text is a payload and a signature separated by ';'. Fields verifies the signature, decodes
 * the eleven Base64 fields and drops them if their product id differs from TProduct2, and it does
 * this again on every access. GetLicenseDetails then checks the machine binding and uses GetStatus
 * to decide between activated and expired. The dates are day counts from 2000-01-01, set against
 * BaseDate.
 */
using System;
using System.Globalization;
using System.Text;

using GrapeCity.Common;

#region NativeLicense

class NativeLicense<TProduct2> : ILicenseState<TProduct2> where TProduct2 : LicensedProduct3, new()
{
    bool _isRegistered;
    bool _isEvaluation;

    /// <summary>
    /// Activation and LicenseKey both run the full GetLicenseDetails check and keep one of its two
    /// outputs.
    /// </summary>
    public ActivationState2 Activation
    {
        get
        {
            ActivationState2 state;
            string message;
            GetLicenseDetails(out state, out message);
            return state;
        }
    }

    public string LicenseKey
    {
        get
        {
            ActivationState2 state;
            string message;
            GetLicenseDetails(out state, out message);
            return message;
        }
    }

    public bool IsLicensed {
        get
        {
            var d = Fields;
            return d != null && d.IsTrial;
        }
    }

    #region Information

    /// <summary>
    /// These information properties map the decoded fields as follows: LicenseType is Edition,
    /// ProductName is Channel, ProductVersion is Tier and ProductCode is Customer; each is empty
    /// when decoding fails.
    /// </summary>
    public string LicenseType {
        get {
            if (Fields != null) {
                return Fields.Edition;
            }
            return string.Empty;
        }
    }

    public string ProductName {
        get {
            if (Fields != null) {
                return Fields.Channel;
            }
            return string.Empty;
        }
    }

    public string ProductVersion
    {
        get
        {
            if (Fields != null) {
                return Fields.Tier;
            }
            return string.Empty;
        }
    }

    public string ProductCode
    {
        get
        {
            if (Fields != null) {
                return Fields.Customer;
            }
            return string.Empty;
        }
    }

    public bool IsRegistered
    {
        get {
            return _isRegistered;
        }
        set {
            _isRegistered = value;
        }
    }

    /// <summary>
    /// An any-machine license reports the current machine name; otherwise the stored Machine field
    /// is returned.
    /// </summary>
    public string CompanyName
    {
        get
        {
            if (Fields == null) {
                return string.Empty;
            }
            if (Fields.IsAnyMachine) {
                return Environment.MachineName;
            }
            return Fields.Machine;
        }
    }

    public NativeLicense(string nativeData, bool isEvaluation, DateTime baseDate)
    {
        NativeData = nativeData;
        IsEvaluation = isEvaluation;
        BaseDate = baseDate;
    }

    public string NativeData {
        get;
        private set;
    }

    public bool IsEvaluation {
        get {
            return _isEvaluation;
        }
        private set {
            _isEvaluation = value;
        }
    }

    public bool IsExpired {
        get {
            return Activation == ActivationState2.ProductActivated;
        }
    }

    public DateTime BaseDate {
        get;
        private set;
    }

    #endregion Information

    #region LicenseData

    /// <summary>
    /// Decodes and verifies NativeData on every access and returns null when it fails or when the
    /// decoded ProductId differs from TProduct2's.
    /// </summary>
    LicenseFields Fields {
        get {
            LicenseFields o = Decode(NativeData);
            if (null == o) {
                return null;
            }
            if (o.ProductId != Product.ProductId) {
                return null; // 製品が異なる場合は対象外
            }
            return o;
        }
    }

    public TProduct2 Product
    {
        get { return new TProduct2(); }
    }

    #region License format

    /// <summary>
    /// Requires exactly one ';'; the payload is parsed only after its signature verifies, and any
    /// parse exception becomes null.
    /// </summary>
    static LicenseFields Decode(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return null;
        }

        string[] licenseSigningPair = data.Split(';');
        if (licenseSigningPair.Length != 2)
        {
            return null; // 論理エラー
        }

        if (!LicenseSignature2.VerifySignature(licenseSigningPair[0], licenseSigningPair[1]))
        {
            return null; // 署名の不一致
        }

        try
        {
            return DecodeFields(licenseSigningPair[0]);
        }
        catch
        {
            return null; // デコードに失敗
        }
    }

    // カンマ区切りで以下の順番に格納されている。文字コードはUTF8。
    static LicenseFields DecodeFields(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return null;
        }

        // Expects exactly eleven Base64 fields in the order of the initializer below; an empty
        // field decodes to "", which makes the Guid, bool and int parses throw into Decode's
        // catch.
        string[] sss = data.Split(',');
        if (sss.Length != 11)
        {
            return null; // 論理エラー
        }

        return new LicenseFields
        {
            ProductId = Guid.Parse(DecodeString(sss[0])), // 製品ID
            Customer = DecodeString(sss[1]),
            Machine = DecodeString(sss[2]),
            IsAnyMachine = Boolean.Parse(DecodeString(sss[3])),
            BaseDay = Int32.Parse(DecodeString(sss[4]), CultureInfo.InvariantCulture),
            IsTrial = Boolean.Parse(DecodeString(sss[5])),
            ExpiryDay = Int32.Parse(DecodeString(sss[6]), CultureInfo.InvariantCulture),
            ValidDays = Int32.Parse(DecodeString(sss[7]), CultureInfo.InvariantCulture),
            Edition = DecodeString(sss[8]),
            Channel = DecodeString(sss[9]),
            Tier = DecodeString(sss[10])
        };
    }

    static string DecodeString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        return Encoding.UTF8.GetString(LicenseSignature2.DecodeBase64(text));
    }

    /// <summary>
    /// A limit of 0 means no limit (int.MaxValue), and a baseDate more than a day ahead counts as
    /// expired (-1). A positive limit is an absolute day number: 366 is 2001-01-01, which leaves 2
    /// on 2000-12-30. A negative limit counts days from baseDate: -30 with baseDate ten days ago
    /// leaves 20.
    /// </summary>
    private static int CalculateLimitInDays(DateTime baseDate, int limit)
    {
        if (limit == 0)
        {
            return int.MaxValue;
        }

        if (baseDate > DateTime.Today.AddDays(1))
        {
            return -1;
        }

        if (limit > 0)
        {
            return (LimitToDate(limit) - DateTime.Today).Days;
        }

        return (baseDate + TimeSpan.FromDays(-limit) - DateTime.Today).Days;
    }

    // 2000/1/1始まりの日数
    static DateTime LimitToDate(int days)
    {
        // Day 0 is 2000-01-01.
        return new DateTime(2000, 1, 1) + TimeSpan.FromDays(days);
    }
    #endregion ユーティリティ

    /// <summary>
    /// -1 when the fields don't decode. Evaluation licenses use ValidDays from the earlier of
    /// BaseDate and the expiry; other licenses use ExpiryDay from the issue date.
    /// </summary>
    public int GetStatus()
    {
        var d = Fields;
        if (d == null) {
            return -1;
        }

        return CalculateLimitInDays(IsEvaluation ? GetExpirationDate(d) : GetExpireDate(d),
                                    IsEvaluation ? d.ValidDays : d.ExpiryDay);
    }


    /// <summary>
    /// Returns the earlier of BaseDate and the certificate's expiry. Any-machine licenses and an
    /// ExpiryDay of 0 leave the expiry at MaxValue, so BaseDate is returned.
    /// </summary>
    private DateTime GetExpirationDate(LicenseFields d)
    {
        var res = BaseDate;
        var exp = DateTime.MaxValue;

        if (!d.IsAnyMachine)
        {
            // 従来証明書
            if (d.ExpiryDay > 0)
            {
                // 日付指定
                exp = LimitToDate(d.ExpiryDay);
            }
            else if (d.ExpiryDay < 0)
            {
                // 利用日数
                // 交付年月日 + 利用日数
                exp = LimitToDate(d.BaseDay) + TimeSpan.FromDays(-d.ExpiryDay);
            }
        }

        return (exp > res ? res : exp);
    }
    

    /// <summary>
    /// Starts from the issue day; only an any-machine license whose BaseDate is later moves the
    /// base forward to BaseDate.
    /// </summary>
    private DateTime GetExpireDate(LicenseFields d)
    {
        var exp = LimitToDate(d.BaseDay);
        if (d.IsAnyMachine && BaseDate > exp)
        {
            // 期限なしを許可するために、" (BaseDate.Year < 2050)" を追加.
            if (BaseDate.Year < 2050)
            {
                return BaseDate;
            }
        }

        return exp;
    }

    /// <summary>
    /// The state starts as NoLicense for empty data and InvalidLicense otherwise, and each early
    /// return keeps InvalidLicense. Only after the product and machine checks pass does the
    /// remaining day count choose between activated and expired, and IsTrial chooses between trial
    /// and product.
    /// </summary>
    public void GetLicenseDetails(out ActivationState2 state, out string errorMessage)
    {
        LicensedProduct3 p = new TProduct2();

        if (string.IsNullOrEmpty(NativeData))
        {
            state = ActivationState2.NoLicense;
            errorMessage = "No License";
            return;
        }
        else
        {
            state = ActivationState2.InvalidLicense;
            errorMessage = "Invalid License";
        }

        // 製品の検査
        var info = Fields;
        if (info == null || info.ProductId != p.ProductId)
        {
            return;
        }

        // ライセンスが該当製品に適用可能か
        if (!IsEvaluation && !info.IsAnyMachine)
        {
            // A machine value starting with "**" must be followed by this machine's OEM key digit,
            // and one ending in "-build" also needs IsFacadeEx; any other value must equal the
            // machine name exactly.
            if (info.Machine.StartsWith("**"))
            {
                // OEM (のペア)
                if (info.Machine.StartsWith(String.Format("**{0:X}", CreateOemKey())) == false)
                {
                    return;
                }
                // OEM(Build)   
                if (info.Machine.EndsWith("-build") == true && IsFacadeEx() == false)
                {
                    return;
                }
            }
            else
            {
                // 通常
                if (info.Machine != Environment.MachineName)
                {
                    return;
                }
            }
        }

        int limitDays = GetStatus();
        bool isExpired = limitDays < 0;
        // With 12 days left the text becomes "Product License, Activated (12 days left)"; an
        // unlimited license gets no suffix.
        string days = limitDays == int.MaxValue ?
            "" : string.Format((IFormatProvider)CultureInfo.InvariantCulture, " ({0} days left)", (object)limitDays);

        if (info.IsTrial)
        {
            state = isExpired ? ActivationState2.TrialExpired : ActivationState2.TrialActivated;
            errorMessage = isExpired ? "Trial License, Expired" : "Trial License, Activated" + days;
        }
        else
        {
            state = isExpired ? ActivationState2.ProductExpired : ActivationState2.ProductActivated;
            errorMessage = isExpired ? "Product License, Expired" : "Product License, Activated" + days;
        }
    }

    /// <summary>
    /// XORs each character of the machine name, shifted by its index, into a 16-bit key, then folds
    /// it to 0-15, which is formatted as one hex digit. For the name "A" (0x41) the key is 0x41,
    /// and ((0x41 &gt;&gt; 4) ^ 0x41) &amp; 0xF = 5, so the machine value must start "**5".
    /// </summary>
    private static int CreateOemKey()
    {
        string machineName = System.Environment.MachineName;
        short key = 0;

        for (int index = 0; index < machineName.Length; index++)
        {
            short val = (short)machineName[index];
            key ^= (short)((val << index) | (val >> (0x10 - index)));
        }

        key = (short)(((key >> 4) ^ key) & 0xF);

        return key;
    }

    /// <summary>
    /// True only when the entry assembly's full name starts with "lc" and ends with that public key
    /// token.
    /// </summary>
    private static bool IsFacadeEx()
    {
        var asm = System.Reflection.Assembly.GetEntryAssembly();
        if (asm != null)
        {
            var fullName = asm.FullName;

            if (fullName != null && fullName.StartsWith("lc", StringComparison.OrdinalIgnoreCase) &&
                fullName.EndsWith("PublicKeyToken=b03f5f7f11d50a3a", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Holds one decoded payload; BaseDay and ExpiryDay are the day counts that LimitToDate reads.
    /// </summary>
    private class LicenseFields
    {
        public Guid ProductId;
        public string Customer;
        public string Machine;
        public bool IsAnyMachine;
        public int BaseDay;
        public bool IsTrial;
        public int ExpiryDay;
        public int ValidDays;
        public string Edition;
        public string Channel;
        public string Tier;
    }

    #endregion // LicenseData
}

#endregion NativeLicense
