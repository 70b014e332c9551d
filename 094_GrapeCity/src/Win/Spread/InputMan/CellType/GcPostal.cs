/*
 * Implements a Japanese postal-code input box on top of GcMask: four mask fields hold the prefix,
 * the three digits, the separator and the four digits, and changing the text looks up matching
 * addresses. Reading Addresses runs DoSearching, which normalises the value to half width and
 * strips trailing content. It asks the address provider only when the three-digit prefix changes
 * or NeedSearch is set, then filters the cached results by the full entered code. On each
 * TextChanged outside design mode, the first candidate is formatted into an address and kana
 * string, offered to AddressOutputting handlers, and written to the AddressOutput and
 * AddressKanaOutput controls. Spin members are hidden or throw NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Security;
using System.Security.Authentication;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Collections.Generic;

using GrapeCity.Win.Core;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Framework.Spread.InputMan.CellType;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Provides a input control that handles full and half width Japanese postal code (potal code) input.
    /// </summary>
    [ToolboxBitmap(typeof(GcPostal), "GcPostal.png"),
    DefaultEvent("AddressOutputting"),
    Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcPostalDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457"),
    ToolboxItem(true),
    Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.PostalControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(ComponentEditor)),
    SRDescription("ToolboxItemDescription.GcPostal")]
    internal class GcPostal : GcMask
    {

        #region "Fileds"

        /// <summary>
        /// Backing store for Fields; it is created on the first read of Fields, so code inside the
        /// class should go through the property rather than read this field directly.
        /// </summary>
        internal PostalFields _fileds;

        /// <summary>
        /// Represents the zip code control
        /// </summary>
        /// <remarks>
        /// Zip code consists of three or four digits, hyphen between them. You can specify whether to treat a hyphen as an input character.
        /// This class represents the data in that zip code.
        /// </remarks>
        /// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.Fields.PostalFields"/>
        [
        SRCategory("Category.Field"),
        SRDescription("GcPostal.Fields"),
        Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcPostalFieldsEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        MergableProperty(false)
        ]
        public PostalFields Fields
        {
            // Creates the PostalFields on first access, so InitializeComponents and
            // ZipCodeCharType can use Fields without any earlier setup.
            get
            {
                // バージョン 6.2.20062.0 No.116335 で初期化方法を変更
                if (_fileds == null)
                {
                    this._fileds = new PostalFields();
                }

                return this._fileds;
            }
        }

        /// <summary>
        /// Builds the mask from the postal fields after the base mask has initialised its own
        /// components.
        /// </summary>
        internal override void InitializeComponents()
        {
            base.InitializeComponents();
            // The order of these four Add calls sets their order in the base field collection:
            // prefix, three digits, separator, then four digits.
            base.Fields.Add(this.Fields.ZipCodePrefix);
            base.Fields.Add(this.Fields.ZipCode3Digits);
            base.Fields.Add(this.Fields.ZipCodeSeparator);
            base.Fields.Add(this.Fields.ZipCode4Digits);
        }
        #endregion

        #region "Splitmode"

        /// <summary>
        /// Defaults to true and is passed to the address provider as its split flag on each lookup.
        /// </summary>
        internal bool _splitAreaDetails = true;

        /// <summary>
        /// Specifies whether to split the assortment result.
        /// </summary>
        /// <remarks>
        /// Specifies whether to split the result with the assortment processing to zip code.
        /// </remarks>
        [
        SRCategory("Category.Behavior"),
        SRDescription("GcPostal.SplitAreaDetails"),
        DefaultValue(true)
        ]
        public bool SplitAreaDetails
        {
            get
            {
                return _splitAreaDetails;
            }
            set
            {
                // Only a real change marks the cached lookup stale; setting the same value keeps
                // the cache.
                if (_splitAreaDetails != value)
                {
                    NeedSearch = true;
                }

                _splitAreaDetails = value;
            }
        }
        #endregion

        #region "Company Address Kana"

        /// <summary>
        /// Defaults to false; it is passed to the address provider with every lookup, and changing
        /// it forces a new lookup.
        /// </summary>
        internal bool _generateCompanyAddressKana = false;

        /// <summary>
        /// Specifies whether the company name will be added to the address that will be output.
        /// </summary>
        /// <remarks>
        /// This setting is adopted when GcPostal.QueryMode is QueryMode.CompanyKanzip or QueryMode.Both.
        /// The company name kana is added immediately behind the address when this property is true.
        /// </remarks>
        [
        SRCategory("Category.Behavior"),
        SRDescription("GcPostal.GenerateCompanyAddressKana"),
        DefaultValue(false)
        ]
        public bool GenerateCompanyAddressKana
        {
            get
            {
                return _generateCompanyAddressKana;
            }
            set
            {
                if (_generateCompanyAddressKana != value)
                {
                    NeedSearch = true;
                }

                _generateCompanyAddressKana = value;
            }
        }
        #endregion

        #region QueryMode

        /// <summary>
        /// Defaults to GeneralZipCode; it is passed to the provider and also decides in
        /// OutputAddressInfoToBuddyControls whether a company name is appended.
        /// </summary>
        internal ZipCodeQueryMode _queryMode = ZipCodeQueryMode.GeneralZipCode;

        /// <summary>
        /// Specifies the search method.
        /// </summary>
        /// <remarsk>
        /// QueryMode Specify the search method.
        /// </remarsk>
        [
        SRCategory("Category.Behavior"),
        SRDescription("GcPostal.QueryMode"),
        DefaultValue(ZipCodeQueryMode.GeneralZipCode)
        ]
        public ZipCodeQueryMode QueryMode
        {
            get
            {
                return _queryMode;
            }
            set
            {
                // Rejects integer casts that are not named members of ZipCodeQueryMode before any
                // state changes.
                if (!Enum.IsDefined(typeof(ZipCodeQueryMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ZipCodeQueryMode));
                }

                // A different mode changes what the provider returns, so the next read of
                // Addresses must query again even if the code text is unchanged.
                if (_queryMode != value)
                {
                    NeedSearch = true;
                }

                _queryMode = value;
            }
        }
        #endregion

        #region Addresses

        /// <summary>
        /// Only an assembly that passes CodeAccessAuthorization.IsAuthorizationAssembly may use
        /// this constructor, judged by the immediate calling assembly. Unlike the public
        /// constructors, it does not subscribe to TextChanged, so an instance built this way never
        /// pushes addresses to the output controls.
        /// </summary>
        internal GcPostal(object dummy1, object dummy2) : base(dummy1, dummy1)
        {
            // バージョン 6.0.20051.0 期間雇用者が拡張メソッドを実装できなかった不具合の修正
            // 外部アセンブリではこのクラスのインスタンスを作ることを禁止
            //
            bool isAuthorized = CodeAccessAuthorization.IsAuthorizationAssembly(System.Reflection.Assembly.GetCallingAssembly());
            // An unauthorised caller gets an AuthenticationException after the base constructor
            // has already run.
            if (!isAuthorized)
            {
                throw new AuthenticationException();
            }
        }

        /// <summary>
        /// Retrieves a list of address candidates.
        /// </summary>
        [
        Browsable(false)
        ]
        public AddressInfo[] Addresses
        {
            // Every read triggers DoSearching, so the result always reflects the current Value. It
            // is null when fewer than three leading characters are available before a space.
            get
            {
                DoSearching();
                return _addresses;
            }
        }

        /// <summary>
        /// Result of the last filtering in SearchAddress; only DoSearching and SearchAddress write
        /// it.
        /// </summary>
        internal AddressInfo[] _addresses = null;

        #endregion

        #region readonly Mask
        /// <summary>
        /// This property has been removed in this control.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public new PasswordRevelationMode PasswordRevelationMode
        {
            // Forwards to GcMask unchanged; this declaration only hides the member from the
            // designer and IntelliSense.
            get
            {
                return base.PasswordRevelationMode;
            }
            set
            {
                base.PasswordRevelationMode = value;
            }
        }
        #endregion

        #region AddressKanaOutput

        /// <summary>
        /// Optional control that receives the kana address text; it is written only when its handle
        /// has been created.
        /// </summary>
        private System.Windows.Forms.Control _addressKanaOutput = null;

        /// <summary>
        /// Specify the output destination for the address matches in furigana.
        /// </summary>
        /// <remarks>
        /// When the zip code is changed after processing the addresses, the address determined in furigana is output.
        /// Specify this property the control to output.
        ///  </remarks>
        [
        SRCategory("Category.Behavior"),
        SRDescription("GcPostal.AddressKanaOutput"),
        MergableProperty(false),
        DefaultValue(null),
        TypeConverter(typeof(ExcludeMeReferenceConverter))
        ]
        public Control AddressKanaOutput
        {
            get
            {
                return (this._addressKanaOutput);
            }
            set
            {
                this._addressKanaOutput = value;
            }
        }
        #endregion

        #region AddressOutput
        /// <summary>
        /// Optional control that receives the address text; as with the kana target, a control
        /// without a created handle is skipped.
        /// </summary>
        private System.Windows.Forms.Control _addressOutput = null;

        /// <summary>
        /// Specify the output destination for the address matches.
        /// </summary>
        /// <remarks>
        /// When the zip code is changed after processing the addresses, the address determined is output.
        /// Specify this property the control to output.
        ///  </remarks>
        [
        SRCategory("Category.Behavior"),
        SRDescription("GcPostal.AddressOutput"),
        MergableProperty(false),
        DefaultValue(null),
        TypeConverter(typeof(ExcludeMeReferenceConverter))
        ]
        public Control AddressOutput
        {
            get
            {
                return (this._addressOutput);
            }
            set
            {
                this._addressOutput = value;
            }
        }
        #endregion

        #region "BindingValue"

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GrapeCity.Win.CellType.GcPostal class.
        /// </summary>
        public GcPostal()
            : base()
        {
            // Wires address output to text changes; both public constructors must do this, or
            // output controls would never be updated.
            base.TextChanged += new EventHandler(OnGcPostal_TextChanged);
        }

        /// <summary>
        /// Initializes a new instance of the GrapeCity.Win.CellType.GcPostal class with the specified container.
        /// </summary>
        /// <param name="container">A System.ComponentModel.IContainer container that contains this GrapeCity.Win.CellType.GcPostal,</param>
        /// <overloads>
        /// <summary>
        /// Initializes a new instance of the GrapeCity.Win.CellType.GcPostal class.
        /// </summary>
        /// <param name="container">A System.ComponentModel.IContainer container that contains this GrapeCity.Win.CellType.GcPostal,</param>
        /// </overloads>
        public GcPostal(IContainer container)
            : base(container)
        {
            // Same subscription as the parameterless constructor, for instances created inside a
            // component container.
            base.TextChanged += new EventHandler(OnGcPostal_TextChanged);
        }

        #endregion
        #endregion

        #region ZipCodeCharType

        /// <summary>
        /// Defaults to half-width digits; DoSearching reads it to decide whether Value must be
        /// converted to half width before the lookup.
        /// </summary>
        internal ZipCodeCharType _charType = ZipCodeCharType.HalfWidthDigit;

        /// <summary>
        /// Specifies whether a half-width or a full-width character should be entered in Japanese postal code.
        /// </summary>
        [
        SRCategory("Category.Behavior"),
        SRDescription("GcPostal.ZipCodeCharType"),
        DefaultValue(ZipCodeCharType.HalfWidthDigit)
        ]
        public ZipCodeCharType ZipCodeCharType
        {
            get
            {
                return _charType;
            }
            set
            {
                if (!Enum.IsDefined(typeof(ZipCodeCharType), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ZipCodeCharType));
                }

                // Patterns are reassigned only on a real change, so setting the current value
                // leaves any custom field patterns untouched.
                if (_charType != value)
                {
                    _charType = value;

                    // Both digit fields always receive the same pattern string, one for half-width
                    // input and one for full-width input.
                    if (_charType == ZipCodeCharType.HalfWidthDigit)
                    {
                        this.Fields.ZipCode3Digits.Pattern = "\\D";
                        this.Fields.ZipCode4Digits.Pattern = "\\D";
                    }
                    else if (_charType == ZipCodeCharType.FullWidthDigit)
                    {
                        this.Fields.ZipCode3Digits.Pattern = "\\Ｄ";
                        this.Fields.ZipCode4Digits.Pattern = "\\Ｄ";
                    }
                }
            }
        }

        #endregion

        #region Spin
        /// <summary>
        /// This property has been removed in this control.
        /// </summary>
        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public new Spin Spin
        {
            // Exposes the base Spin object read-only and hidden, so it can still be read from code
            // but not set.
            get
            {
                return base.Spin;
            }
        }
        #endregion

        #region SpinRelated
        #region SpinDown [SpinButton down arrow] event

        /// <summary>
        /// Occurs when the user clicks the down spin button.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public new event EventHandler SpinDown
        {
            // The event is still forwarded to GcMask so existing handlers keep working; it is only
            // hidden from designers.
            add
            {
                base.SpinDown += value;
            }
            remove
            {
                base.SpinDown -= value;
            }
        }

        /// <summary>
        /// Raises the SpinDown event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data. </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnSpinDown(EventArgs e)
        {
            // Pure pass-through, kept so the override can carry the EditorBrowsable attribute.
            base.OnSpinDown(e);
        }
        #endregion

        #region SpinUp [SpinButton up arrow] event

        /// <summary>
        /// Occurs when the user clicks the up spin button.
        /// </summary>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public new event EventHandler SpinUp
        {
            add
            {
                base.SpinUp += value;
            }
            remove
            {
                base.SpinUp -= value;
            }
        }

        /// <summary>
        /// Raises the SpinUp event.
        /// </summary>
        /// <param name="e">An System.Eventrgs that contains the event data. </param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnSpinUp(EventArgs e)
        {
            base.OnSpinUp(e);
        }
        #endregion

        #region DoSpinDown

        /// <summary>
        /// This method has been removed in this control.
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// This method has been removed in this control.
        /// NotSupportedException is called when trying to call this method.
        /// </exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new void DoSpinDown()
        {
            // Calling this always fails with a localized NotSupportedException message; spinning
            // has no meaning for a postal code.
            throw new NotSupportedException(SR.GetString("GcPostal.NotSupportDoSpinDown"));
        }
        #endregion
        #endregion

        #region ShortcutSpinUp, ShortcutSpinDown

        /// <summary>
        /// This method has been removed in this control.
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// This method has been removed in this control.
        /// NotSupportedException is called when trying to call this method.
        /// </exception>
        [ShortcutAction(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new void ShortcutSpinDown()
        {
            // Marked ShortcutAction(false) and always throws, so it cannot be used as a keyboard
            // shortcut action for this control.
            throw new NotSupportedException(SR.GetString("GcPostal.NotSupportShortcutSpinDown"));
        }

        /// <summary>
        /// This method has been removed in this control.
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// This method has been removed in this control.
        /// NotSupportedException is called when trying to call this method.
        /// </exception>
        [ShortcutAction(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new void ShortcutSpinUp()
        {
            throw new NotSupportedException(SR.GetString("GcPostal.NotSupportShortcutSpinUp"));
        }

        #endregion

        #region DoSpinUp
        /// <summary>
        /// This method has been removed in this control.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new void DoSpinUp()
        {
            // Like DoSpinDown, this always throws NotSupportedException with its own resource
            // message.
            throw new NotSupportedException(SR.GetString("GcPostal.NotSupportDoSpinUp"));
        }
        #endregion

        #region "private method"

        /// <summary>
        /// Set by the QueryMode, SplitAreaDetails and GenerateCompanyAddressKana setters.
        /// DoSearching clears it only after it decides to query the provider.
        /// </summary>
        private bool _needSearch = false;

        internal bool NeedSearch
        {
            get
            {
                return _needSearch;
            }
            set
            {
                _needSearch = value;
            }
        }

        /// <summary>
        /// Half-width Value seen by the last DoSearching run; if Value is unchanged and no requery
        /// is pending, DoSearching returns at once.
        /// </summary>
        private string _searchedValue = string.Empty;
        /// <summary>
        /// Three-digit prefix of the last provider query; the provider is called again only when
        /// the prefix differs from this.
        /// </summary>
        private string _searchedZipCode = string.Empty;
        /// <summary>
        /// Full provider result for _searchedZipCode, kept so that typing further digits filters
        /// locally instead of querying again.
        /// </summary>
        private AddressInfo[] _searchedAddresses;
        /// <summary>
        /// Address lookup source; its GetAddress is called with the three-digit prefix plus the
        /// split, query-mode and company-kana settings.
        /// </summary>
        private GcAddress objAddressProvider = new GcAddress(null, null);
        /// <summary>
        /// Starts true so that an empty result on the first text change raises no AddressOutputting
        /// event.
        /// </summary>
        private bool _lastAddressOutputIsEmpty = true;

        /// <summary>
        /// ゴミある値からの郵便番号を取得
        /// </summary>
        private string GetZipCode(string oldZipCode)
        {
            // Trims the value at its first space. For example, "1234567" has no space and is
            // returned whole, "123 " gives "123", and "12  " gives an empty string.
            for (int i = 0; i < oldZipCode.Length; i++)
            {
                if (oldZipCode.Substring(i, 1) == " ")
                {
                    // A space inside the first three characters means the three-digit prefix is
                    // incomplete, so no code is returned at all.
                    if (i < 3)
                    {
                        return (string.Empty);
                    }
                    // Keeps everything before the first space, which can be anywhere from three
                    // characters upward.
                    return oldZipCode.Substring(0, i);
                }
            }
            // No space was found, so the whole string is the code.
            return (oldZipCode);
        }

        private void DoSearching()
        {
            // Works on Value, not Text, so the mask's literal prefix and separator characters are
            // not part of the lookup string.
            string codeString = this.Value;
            // Cached prefixes and provider lookups use half-width digits, so full-width input is
            // converted first to make the two modes compare alike.
            if (_charType == ZipCodeCharType.FullWidthDigit)
            {
                codeString = ConvertToHalfWidth(codeString);
            }
            // Fast path: when the same value was already searched and no setting has changed,
            // _addresses is still valid.
            if (_searchedValue.Equals(codeString) && !this.NeedSearch)
            {
                return;
            }

            // Recorded before any lookup, so a failed query is not repeated for the same value
            // unless a setting forces it.
            this._searchedValue = codeString;

            // For example, Value "1234567" yields "1234567" and "123" yields "123"; both are long
            // enough to query on prefix "123".
            string oldString = GetZipCode(codeString);

            // Too short to form a prefix: all cached results are dropped, and SearchAddress then
            // returns at once because _searchedAddresses is null.
            if (oldString.Length < 3)
            {
                _searchedZipCode = string.Empty;
                _searchedAddresses = null;
                _addresses = null;
            }
            else
            {
                // The provider is queried by prefix only; the remaining digits are applied later
                // by SearchAddress.
                string code = oldString.Substring(0, 3);
                // The provider is skipped while the prefix is unchanged. For example, typing
                // "1234" after "123" reuses the cached list unless NeedSearch is set.
                if ((!string.IsNullOrEmpty(code) && !_searchedZipCode.Equals(code))
                 || this.NeedSearch)
                {
                    this.NeedSearch = false;
                    // The prefix is recorded before the query, so a failure that is swallowed
                    // below still counts as a search for this prefix.
                    _searchedZipCode = code;

                    try
                    {
                        // The result is first copied into a new List only to count it; the cast
                        // that follows expects the provider to return a List.
                        IEnumerable<AddressInfo> addresslist = objAddressProvider.GetAddress(code, this.SplitAreaDetails, this.QueryMode, this.GenerateCompanyAddressKana);
                        // An empty result leaves _searchedAddresses as it was.
                        if (new List<AddressInfo>(addresslist).Count != 0)
                        {
                            _searchedAddresses = ((List<AddressInfo>)addresslist).ToArray();
                        }

                    }
                    catch
                    {
                        // Provider failures are rethrown only outside design mode and only while
                        // DisableQueryException has not been called; otherwise they are ignored.
                        if (ThrowQueryExceptions)
                        {
                            throw;
                        }
                    }
                }
            }

            // The filter runs on every search, even when the provider was not called, so changing
            // the trailing digits narrows or widens the cached list.
            SearchAddress(oldString);

        }

        /// <summary>
        /// Builds the result by appending CharHelper.ToHalfWidth of each character in turn; an
        /// empty input gives an empty string.
        /// </summary>
        internal static string ConvertToHalfWidth(string fullWidthString)
        {
            string retString = string.Empty;
            char[] Chars = fullWidthString.ToCharArray();
            for (int i = 0; i < Chars.Length; i++)
            {
                retString += CharHelper.ToHalfWidth(Chars[i]);
            }
            return retString;
        }

        private void SearchAddress(string zipCode)
        {
            // With no cached results _addresses is left unchanged; the short-code branch in
            // DoSearching has already set it to null when needed.
            if (_searchedAddresses == null || _searchedAddresses.Length == 0)
            {
                return;
            }

            List<AddressInfo> results = new List<AddressInfo>();
            // Keeps the candidates whose ZipCode starts with the entered code. For example, "1234"
            // keeps "1234567" but drops "1240001", and the cache order is preserved.
            for (int i = 0; i < _searchedAddresses.Length; i++)
            {
                if (_searchedAddresses[i].ZipCode.StartsWith(zipCode))
                {
                    results.Add(_searchedAddresses[i]);
                }
            }

            _addresses = results.ToArray();
        }

        /// <summary>
        /// Runs on each text change; in design mode nothing is looked up or written.
        /// </summary>
        private void OnGcPostal_TextChanged(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }
            OutputAddressInfoToBuddyControls();
        }

        /// <summary>
        /// Formats the first address candidate and raises AddressOutputting when there is something
        /// new to show or an earlier output to clear. It then writes the possibly edited strings to
        /// the two output controls unless a handler cancelled.
        /// </summary>
        private void OutputAddressInfoToBuddyControls()
        {
            string outputAddress = string.Empty;
            string outputAddressKana = string.Empty;

            bool addressIsEmpty = true;
            // Reading Addresses runs DoSearching for the current text; the second read inside the
            // if returns early because nothing has changed in between.
            AddressInfo[] addresses = this.Addresses;
            if (addresses != null && addresses.Length > 0)
            {
                addressIsEmpty = false;
                AddressInfo info = this.Addresses[0];
                CompanyAddressInfo companyInfo = info as CompanyAddressInfo;
                bool isCompanyAddress = false;

                // CompanyZipCode always appends the company; Both appends it only when the first
                // candidate is actually a CompanyAddressInfo.
                if (this.QueryMode == ZipCodeQueryMode.CompanyZipCode)
                {
                    isCompanyAddress = true;
                }
                else if (this.QueryMode == ZipCodeQueryMode.Both && companyInfo != null)
                {
                    isCompanyAddress = true;
                }

                // Address text is prefecture, city, town and area joined with no separators, and
                // the kana text is built the same way.
                outputAddress = info.Prefecture + info.City + info.Town + info.Area;
                outputAddressKana = info.PrefectureKana + info.CityKana + info.TownKana + info.AreaKana;

                if (isCompanyAddress)
                {
                    outputAddress += companyInfo.CompanyName;
                    outputAddressKana += companyInfo.CompanyKana;
                }
            }

            // The event is raised if this or the previous output had an address. So the first
            // empty result after an address is sent once, with empty strings that clear the
            // targets, and later empty results are skipped.
            bool outputEvent = !addressIsEmpty || !_lastAddressOutputIsEmpty;
            // Updated before handlers run, so cancelling does not change the rule for the next
            // call.
            _lastAddressOutputIsEmpty = addressIsEmpty;
            PostalAddressOutputtingEventArgs postalArgs
            = new PostalAddressOutputtingEventArgs(outputAddress, outputAddressKana);

            // Handlers get the formatted strings and may replace them or set Cancel before
            // anything is written.
            if (outputEvent)
            {
                OnAddressOutputting(postalArgs);
            }

            // Nothing is written when the event was skipped or cancelled.
            if (!outputEvent || postalArgs.Cancel)
            {
                return;
            }

            // The text assignments are wrapped so that an exception thrown by an output control
            // while setting its Text is ignored and does not reach the text-change path.
            try
            {
                if (this.AddressOutput != null && this.AddressOutput.IsHandleCreated)
                {
                    this.AddressOutput.Text = postalArgs.OutputAddress;
                }
                if (this.AddressKanaOutput != null && this.AddressKanaOutput.IsHandleCreated)
                {
                    this.AddressKanaOutput.Text = postalArgs.OutputAddressKana;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises the Leave event.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            // Runs the normal Leave handling first, then has the PostalView top-level element do
            // its own leave processing; this assumes CreateTopLevelElement produced a PostalView.
            base.OnLeave(e);
            (this.TopLevelElement as Win.Views.PostalView).ProcessControlLeaveEvent();//Bug 137443
        }
        #endregion
        #region AddressOutputting
        /// <summary>
        /// Static key for the Events handler list, shared by all instances but looked up per
        /// control.
        /// </summary>
        private static readonly object AddressOutputtingHandlerKey = new object();

        /// <summary>
        /// Handlers are stored in the component's Events list under AddressOutputtingHandlerKey
        /// rather than in a delegate field.
        /// </summary>
        public event EventHandler<PostalAddressOutputtingEventArgs> AddressOutputting
        {
            add
            {
                Events.AddHandler(AddressOutputtingHandlerKey, value);
            }
            remove
            {
                Events.RemoveHandler(AddressOutputtingHandlerKey, value);
            }
        }

        /// <summary>
        /// Override to change how the event is raised; OutputAddressInfoToBuddyControls calls it
        /// before it writes to the output controls.
        /// </summary>
        protected virtual void OnAddressOutputting(PostalAddressOutputtingEventArgs e)
        {
            // A missing handler gives null here, and the event is then silently skipped.
            EventHandler<PostalAddressOutputtingEventArgs> eh = Events[AddressOutputtingHandlerKey] as EventHandler<PostalAddressOutputtingEventArgs>;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        #endregion

        #region "CreateTopLevelElement"
        /// <summary>
        /// Supplies the PostalView that the AutoComplete, AutoCompleteMode and OnLeave members cast
        /// TopLevelElement to.
        /// </summary>
        internal override GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement CreateTopLevelElement()
        {
            GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement retElement = new Win.Views.PostalView();
            return retElement;
        }
        #endregion

        #region "AutoComplete"

        /// <summary>
        /// Gets the Spread.AutoComplete property.
        /// </summary>
        [
        SRDescription("GcPostal.AutoComplete"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))
        ]
        public PostalAutoComplete AutoComplete
        {
            // Settings come from the PostalView's auto-complete assistant, so this object is read
            // live from the view and is not stored on the control.
            get
            {
                return (TopLevelElement as Win.Views.PostalView).AutoCompleteAssistant.AutoCompleteSettings as PostalAutoComplete;
            }
        }

        /// <summary>
        /// Designer serialization hook: AutoComplete is written only if the candidate list font or
        /// highlight style is not the default, or HighlightMatchedText is true.
        /// </summary>
        private bool ShouldSerializeAutoComplete()
        {
            return this.AutoComplete.ShouldSerializeCandidateListItemFont() || this.AutoComplete.ShouldSerializeHighlightStyle() ||
                this.AutoComplete.HighlightMatchedText;
        }

        /// <summary>
        /// Gets or sets the AutoCompleteMode property.
        /// </summary>
        [
        SRDescription("GcPostal.AutoCompleteMode"),
        DefaultValue(AutoCompleteMode.None)
        ]
        public System.Windows.Forms.AutoCompleteMode AutoCompleteMode
        {
            // Stored on the PostalView's auto-complete assistant; the default is
            // AutoCompleteMode.None, as the attribute declares.
            get
            {
                return (TopLevelElement as Win.Views.PostalView).AutoCompleteAssistant.AutoCompleteMode;
            }
            set
            {
                // Undefined enum values are rejected before the view is touched.
                if (!Enum.IsDefined(typeof(AutoCompleteMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(AutoCompleteMode));
                }
                // The assistant can refuse some modes with NotSupportedException; that error is
                // replaced by one carrying a localized message.
                try
                {
                    (TopLevelElement as Win.Views.PostalView).AutoCompleteAssistant.AutoCompleteMode = value;
                }
                catch (NotSupportedException)
                {
                    throw new NotSupportedException(SR.GetString("Edit.MatchAllOnlySupportSuggestMode"));
                }
            }
        }
        #endregion

        #region "GetZipCodeList"

        /// <summary>
        /// Returns the ZipCode of each current candidate in filter order, or an empty list, never
        /// null, when there are no candidates.
        /// </summary>
        internal List<string> GetZipCodeList()
        {
            List<string> results = new List<string>();
            // Each read of Addresses reruns DoSearching, but the read inside the loop returns
            // early because the value has not changed.
            if (this.Addresses != null)
            {
                foreach (AddressInfo info in this.Addresses)
                {
                    results.Add(info.ZipCode);
                }
            }
            return results;
        }

        #endregion

        #region DisableQueryException
        private bool _disableQueryException;

        /// <summary>
        /// One-way switch: once called, provider errors during lookup are ignored for the rest of
        /// the control's life.
        /// </summary>
        internal void DisableQueryException()
        {
            _disableQueryException = true;
        }

        /// <summary>
        /// True only at run time while DisableQueryException has not been called.
        /// </summary>
        private bool ThrowQueryExceptions { get { return !DesignMode && !_disableQueryException; } }
        #endregion
    }

    #region PostalAddressOutputtingEventArgs
    /// <summary>
    /// Carries the formatted address and kana text to AddressOutputting handlers; Cancel, inherited
    /// from CancelEventArgs, stops the write to the output controls.
    /// </summary>
    internal class PostalAddressOutputtingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Takes the strings built from the first candidate, or empty strings when there is none.
        /// </summary>
        internal PostalAddressOutputtingEventArgs(string outputAddress, string outputAddressKana)
        {
            this._outputAddress = outputAddress;
            this._outputAddressKana = outputAddressKana;
        }

        private string _outputAddress;

        /// <summary>
        /// Handlers may replace this value; the replacement is what AddressOutput receives.
        /// </summary>
        public string OutputAddress
        {
            get
            {
                return _outputAddress;
            }
            set
            {
                _outputAddress = value;
            }
        }

        private string _outputAddressKana;

        /// <summary>
        /// Handlers may replace this value; the replacement is what AddressKanaOutput receives.
        /// </summary>
        public string OutputAddressKana
        {
            get
            {
                return _outputAddressKana;
            }
            set
            {
                _outputAddressKana = value;
            }
        }
    }

    #endregion
}
