/*
 * Defines the option objects for an Excel rendering extension, along with attributes that fetch
 * property descriptions and display names from a resource manager. ExcelRenderingExtensionSettings
 * holds the top-level options and owns one security object and one page-settings object, both
 * created in its constructor before defaults are applied. Settings travel as a
 * NameValueCollection: GetSettings flattens the main, security and page objects into one
 * collection, and ApplySettings writes a collection back onto the main object. The constructor
 * that takes a collection also picks a sheet mode when the obsolete MultiSheet flag is off and no
 * SheetMode key was supplied.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelRe;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    /// <summary>
    /// Looks up the description text each time Description is read, using ExcelREResources.Culture,
    /// so the text follows whatever culture is set at the time of reading rather than at
    /// construction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class DescriptionResourceAttribute : System.ComponentModel.DescriptionAttribute
    {
        public DescriptionResourceAttribute(string resourceKey)
        {
            _resourceKey = resourceKey;
        }
        public override string Description
        {
            get { return ExcelREResources.ResourceManager.GetString(_resourceKey, ExcelREResources.Culture); }
        }
        private readonly string _resourceKey;
    }

    /// <summary>
    /// Same lookup as DescriptionResourceAttribute but for the display name; the resource key is
    /// resolved on every read of DisplayName.
    /// </summary>
    internal sealed class DisplayNameResourceAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameResourceAttribute(string resourceKey)
        {
            _resourceKey = resourceKey;
        }
        public override string DisplayName
        {
            get { return ExcelREResources.ResourceManager.GetString(_resourceKey, ExcelREResources.Culture); }
        }
        private readonly string _resourceKey;
    }
}

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand this object into its own properties,
    /// and the empty ToString keeps the collapsed row blank.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class ExcelRenderingExtensionSecurity
    {
        private string _writePassword;
        private string _protectedBy;

        /// <summary>
        /// Internal, so outside code gets an instance only through
        /// ExcelRenderingExtensionSettings.Security.
        /// </summary>
        internal ExcelRenderingExtensionSecurity()
        {
        }

        [System.ComponentModel.DefaultValue(null)]
        [DescriptionResource("Desc_ProtectedBy")]
        [DisplayNameResource("ProtectedByName")]
        public string ProtectedBy
        {
            // The getter turns a stored null into an empty string, so readers never see null even
            // though the setter accepts and stores null.
            get { return _protectedBy ?? ""; }
            set {
                // Null is allowed, and the limit is 52 characters. For example, a 53-character
                // value throws ArgumentOutOfRangeException and leaves the previous value in place.
                if (value != null && value.Length > 52)
                {
                    throw new ArgumentOutOfRangeException(nameof(ProtectedBy), string.Format(ExcelREResources.ExcelRE_PropertyLessThanOrEqual, nameof(ProtectedBy), 52));
                }
                _protectedBy = value;
            }
        }

        [System.ComponentModel.PasswordPropertyText(true)]
        [System.ComponentModel.DefaultValue(null)]
        [DescriptionResource("Desc_WritePassword")]
        [DisplayNameResource("WritePasswordName")]
        public string WritePassword
        {
            get { return _writePassword; }
            set {
                // Same pattern with a limit of 15 characters, but unlike ProtectedBy the getter
                // returns null unchanged.
                if (value != null && value.Length > 15)
                {
                    throw new ArgumentOutOfRangeException(nameof(WritePassword), string.Format(ExcelREResources.ExcelRE_PropertyLessThanOrEqual, nameof(WritePassword), 15));
                }
                _writePassword = value;
            }
        }

        /// <summary>
        /// Has no length check, unlike WritePassword.
        /// </summary>
        [System.ComponentModel.PasswordPropertyText(true)]
        [System.ComponentModel.DefaultValue(null)]
        [DescriptionResource("Desc_Password")]
        [DisplayNameResource("PasswordName")]
        public string Password { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        [DescriptionResource("Desc_ReadOnlyRecommended")]
        [DisplayNameResource("ReadOnlyRecommendedName")]
        public bool ReadOnlyRecommended { get; set; }

        public override string ToString()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The sheets' page setup: written from the extension's reads (orientation and paper size);
    /// Default leaves each to the report's page.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public sealed class ExcelRenderingExtensionPageSettings
    {
        internal ExcelRenderingExtensionPageSettings()
        {
        }

        /// <summary>
        /// DefaultValue marks the value that a property grid treats as the default and can reset
        /// to.
        /// </summary>
        [System.ComponentModel.DefaultValue(PageOrientation.Default)]
        [DescriptionResource("Desc_PageOrientation")]
        [DisplayNameResource("PageOrientationName")]
        public PageOrientation Orientation { get; set; }

        [System.ComponentModel.DefaultValue(PaperSizes.Default)]
        [DescriptionResource("Desc_PaperSize")]
        [DisplayNameResource("PaperSizeName")]
        public PaperSizes PaperSize { get; set; }

        public override string ToString()
        {
            return string.Empty;
        }
    }

    [System.ComponentModel.TypeConverter(typeof(ExcelSettingsConverter))]
    public sealed class ExcelRenderingExtensionSettings : ISettings
    {
        /// <summary>
        /// Internal and without display attributes, so it is not described to property-grid users.
        /// </summary>
        [System.ComponentModel.DefaultValue(TargetDeviceKind.Export)]
        internal TargetDeviceKind Target { get; set; }

        /// <summary>
        /// The nested objects are created here, and their setters are private, so each instance
        /// keeps the same Security and PageSettings objects for its whole lifetime.
        /// </summary>
        public ExcelRenderingExtensionSettings()
        {
            Security = new ExcelRenderingExtensionSecurity();
            PageSettings = new ExcelRenderingExtensionPageSettings();
            this.ApplyDefaults();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so defaults are in place before the
        /// collection's values are applied.
        /// </summary>
        public ExcelRenderingExtensionSettings(NameValueCollection settings) : this()
        {
            ApplySettings(settings);
            // Example: {MultiSheet=false} yields SheetMode.SingleSheet, while {MultiSheet=false,
            // SheetMode=PagePerSheet} keeps PagePerSheet because the explicit key wins.
            if (!MultiSheet && !settings.AllKeys.Contains(nameof(SheetMode)))
                SheetMode = SheetMode.SingleSheet;
        }

        /// <summary>
        /// RefreshProperties.All makes a property grid re-read every property after this one
        /// changes.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [DescriptionResource("Desc_Pagination")]
        [DisplayNameResource("PaginationName")]
        [CplOnly]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        public bool Pagination { get; set; }

        /// <summary>
        /// Hidden from browsing, but still read by the collection constructor to decide the sheet
        /// mode.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [DescriptionResource("Desc_MultiSheet")]
        [DisplayNameResource("MultiSheetName")]
        [Obsolete("Use SheetMode instead.")]
        [System.ComponentModel.Browsable(false)]
        public bool MultiSheet { get; set; }

        [System.ComponentModel.DefaultValue(SheetMode.PagePerSheet)]
        [DescriptionResource("Desc_SheetMode")]
        [DisplayNameResource("SheetModeName")]
        public SheetMode SheetMode { get; set; }

        [System.ComponentModel.DefaultValue("Sheet")]
        [DescriptionResource("Desc_SheetName")]
        [DisplayNameResource("SheetNameName")]
        public string SheetName { get; set; }

        [System.ComponentModel.DefaultValue(FileFormat.Xlsx)]
        [DescriptionResource("Desc_FileFormat")]
        [DisplayNameResource("FileFormatName")]
        public FileFormat FileFormat { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        [DescriptionResource("Desc_UseDefaultPalette")]
        [DisplayNameResource("UseDefaultPaletteName")]
        public bool UseDefaultPalette { get; set; }

        [System.ComponentModel.DefaultValue(OpenXmlStandard.Transitional)]
        [DescriptionResource("Desc_OpenXmlStandard")]
        [DisplayNameResource("OpenXmlStandardName")]
        public OpenXmlStandard OpenXmlStandard { get; set; }

        [System.ComponentModel.DefaultValue(true)]
        [DescriptionResource("Desc_UseCompression")]
        [DisplayNameResource("UseCompressionName")]
        public bool UseCompression { get; set; }

        /// <summary>
        /// Author, Title and Categories carry no DefaultValue attribute.
        /// </summary>
        [DescriptionResource("Desc_Author")]
        [DisplayNameResource("AuthorName")]
        public string Author { get; set; }

        [DescriptionResource("Desc_Title")]
        [DisplayNameResource("TitleName")]
        public string Title { get; set; }

        [DescriptionResource("Desc_Categories")]
        [DisplayNameResource("CategoriesName")]
        public string Categories { get; set; }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [DescriptionResource("Desc_Security")]
        [DisplayNameResource("SecurityName")]
        public ExcelRenderingExtensionSecurity Security { get; private set; }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [DescriptionResource("Desc_PageSettings")]
        [DisplayNameResource("PageSettingsName")]
        public ExcelRenderingExtensionPageSettings PageSettings { get; private set; }

        [System.ComponentModel.DefaultValue(false)]
        [DescriptionResource("Desc_EnableToggles")]
        [DisplayNameResource("EnableTogglesName")]
        public bool EnableToggles { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        [DescriptionResource("Desc_RightToLeft")]
        [DisplayNameResource("RightToLeftName")]
        public bool RightToLeft { get; set; }

        /// <summary>
        /// All three objects are written into one collection, so nested property names share a
        /// single key space with the top-level ones.
        /// </summary>
        public NameValueCollection GetSettings()
        {
            NameValueCollection col = new NameValueCollection();
            col.UpdateSettings(this);
            col.UpdateSettings(Security);
            col.UpdateSettings(PageSettings);
            return col;
        }

        /// <summary>
        /// Delegates to GetSettings, so converting a null reference throws NullReferenceException.
        /// </summary>
        public static implicit operator NameValueCollection(ExcelRenderingExtensionSettings settings)
        {
            return settings.GetSettings();
        }

        public void ApplySettings(NameValueCollection settings)
        {
            // A null collection is treated as empty, and ApplyTo is called on this object only.
            settings = settings ?? new NameValueCollection();
            settings.ApplyTo(this, true, true);
        }
    }
}
