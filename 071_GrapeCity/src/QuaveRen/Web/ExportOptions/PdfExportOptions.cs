using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Pdf;
using System.Web.UI;
using GrapeCity.QuaveRen.Export.Pdf.Section;

namespace GrapeCity.QuaveRen.Web.ExportOptions
{
    /// <summary>
    /// Represents PDF-specific export options of the WebReport export methods.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PdfExportOptions
    {
        /// <summary>
        /// These constants also feed the DefaultValue attributes, so the constructor and the
        /// designer agree on the defaults.
        /// </summary>
        private const ImageQuality ImageQualityDefault = ImageQuality.Medium;
        private const string NeverEmbedFontsDefault = "Arial;Courier New;Times New Roman";
        private const string FontFallbackDefault = "";
        /// <summary>
        /// Every listed permission is granted by default, so an encrypted document without changes
        /// restricts nothing.
        /// </summary>
        private const PdfPermissions PdfPermDefault =
            PdfPermissions.AllowPrint | PdfPermissions.AllowModifyContents | PdfPermissions.AllowCopy |
            PdfPermissions.AllowModifyAnnotations | PdfPermissions.AllowFillIn |
            PdfPermissions.AllowAccessibleReaders | PdfPermissions.AllowAssembly;

        internal PdfExportOptions()
        {
            FileName = string.Empty;
            // Zero is the designer default for the resolution.
            ImageResolution = 0;
            ExportBookmarks = true;
            ImageQuality = ImageQualityDefault;
            NeverEmbedFonts = NeverEmbedFontsDefault;
            DisplayMode = DisplayMode.Bookmarks;
            // Assigned right to left, so Subject, Keywords, Author and Title all start as the
            // empty string.
            Subject = Keywords = string.Empty;
            Author = Title = Keywords;
            // The application name comes from localized resources, so the default depends on the
            // culture.
            Application = DescResources.PropertiesPdfExportOptionsApplicationName;
            Permissions = PdfPermDefault;
            OwnerPassword = UserPassword = string.Empty;
            Use128Bit = true;
            Version = PdfVersion.Ver15;
            OnlyForPrint = false;
            // PrintPresets must be non-null because AsDictionary reads its members directly.
            PrintPresets = new PrintPresets{PrintPageRange = string.Empty, NumberOfCopies = Export.Pdf.Enums.NumberOfCopies.Default};
        }

        /// <summary>
        /// Flattens the options into string pairs; enums are written as integers with the invariant
        /// culture, for example Medium quality as its numeric value, but Version is written by
        /// name.
        /// </summary>
        internal IDictionary<string,string> AsDictionary()
        {
            return new Dictionary<string, string>()
            {
                {"Application", Application},
                {"Author", Author},
                {"CenterWindow", CenterWindow.ToString(CultureInfo.InvariantCulture)},
                {"ConvertMetaToPng", ConvertMetaToPng.ToString(CultureInfo.InvariantCulture)},
                {"DisplayMode", ((int)DisplayMode).ToString(CultureInfo.InvariantCulture)},
                {"DisplayTitle", DisplayTitle.ToString(CultureInfo.InvariantCulture)},
                {"Encrypt", Encrypt.ToString(CultureInfo.InvariantCulture)},
                {"ExportBookmarks", ExportBookmarks.ToString(CultureInfo.InvariantCulture)},
                {"FitWindow", FitWindow.ToString(CultureInfo.InvariantCulture)},
                {"FileName", FileName},
                {"FontFallback", FontFallback},
                {"HideMenubar", HideMenubar.ToString(CultureInfo.InvariantCulture)},
                {"HideToolbar", HideToolbar.ToString(CultureInfo.InvariantCulture)},
                {"HideWindowUI", HideWindowUI.ToString(CultureInfo.InvariantCulture)},
                {"ImageQuality", ((int)ImageQuality).ToString(CultureInfo.InvariantCulture)},
                {"ImageResolution", ImageResolution.ToString(CultureInfo.InvariantCulture)},
                {"Keywords", Keywords},
                {"NeverEmbedFonts", NeverEmbedFonts},
                {"OwnerPassword", OwnerPassword},
                {"Permissions", ((int)Permissions).ToString(CultureInfo.InvariantCulture)},
                {"OnlyForPrint", OnlyForPrint.ToString(CultureInfo.InvariantCulture)},
                {"Subject", Subject},
                {"Title", Title},
                {"Use128Bit", Use128Bit.ToString(CultureInfo.InvariantCulture)},
                {"UserPassword", UserPassword},
                {"Version", Version.ToString()},
                {"DuplexMode", ((int) PrintPresets.DuplexMode).ToString(CultureInfo.InvariantCulture)},
                {"NumberOfCopies", ((int) PrintPresets.NumberOfCopies).ToString(CultureInfo.InvariantCulture)},
                {"PageScaling", ((int) PrintPresets.PageScaling).ToString(CultureInfo.InvariantCulture)},
                {"PaperSourceByPageSize", PrintPresets.PaperSourceByPageSize.ToString(CultureInfo.InvariantCulture)},
                {"PrintPageRange", PrintPresets.PrintPageRange},
            };
        }

        /// <summary>
        /// Gets or sets a value specifying whether the PDF document will be only used for printing or can be a source for other PDF documents.
        /// </summary>
        [NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue(false)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_OnlyForPrint")]
        public bool OnlyForPrint { get; set; }

        /// <summary>
        /// Gets or sets a value that determines whether to convert metafiles to the PNG image format.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_ConvertMetaToPng")]
        [System.ComponentModel.DefaultValue(false)]
        public bool ConvertMetaToPng { get; set; }

        /// <summary>
        /// Gets or sets a value that determines whether to export file bookmarks.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_ExportBookmarks")]
        [System.ComponentModel.DefaultValue(true)]
        public bool ExportBookmarks { get; set; }
        
        /// <summary>
        /// Gets or sets the file name. If the file name is not specified, the GUID is used instead.
        /// </summary>
        [NotifyParentProperty(true)]
        [System.ComponentModel.DefaultValue("")]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the image quality. High quality gives larger size, and vice versa.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_ImageQuality")]
        [System.ComponentModel.DefaultValue(ImageQualityDefault)]
        public ImageQuality ImageQuality { get; set; }

        /// <summary>
        /// Gets or sets the image resolution that defines the quality of printing. High resolution gives larger size, and vice versa.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_ImageResolution")]
        [System.ComponentModel.DefaultValue(0)]
        public int ImageResolution { get; set; }

        /// <summary>
        /// Serialized as an inner element of the control markup, with its members stored rather
        /// than the object reference.
        /// </summary>
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_PrintPresets")]
        [NotifyParentProperty(true)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public PrintPresets PrintPresets { get; set; }

        /// <summary>
        /// Gets or sets a semi-column delimited list of font names to never embed in exported document.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_NeverEmbedFonts")]
        [System.ComponentModel.DefaultValue(NeverEmbedFontsDefault)]
        public string NeverEmbedFonts { get; set; }

        /// <summary>
        /// Gets or sets a semi-column delimited list of font names which used as fallback fonts in exported document.
        /// </summary>
        [System.ComponentModel.DefaultValue(FontFallbackDefault)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_FontFallback")]
        public string FontFallback { get; set; }

        /// <summary>
        /// Gets or sets the name of the PDF creation application.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Application")]
        [System.ComponentModel.DefaultValue("Properties_PdfExportOptions_ApplicationName")]
        public string Application { get; set; }

        /// <summary>
        /// Gets or sets the document author.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Author")]
        [System.ComponentModel.DefaultValue("")]
        public string Author { get; set; }

        /// <summary>
        /// Gets or sets a value determining whether to show the document window in the center of the screen.
        /// The value of the PDF viewer preferences element CenterWindow.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_CenterWindow")]
        [System.ComponentModel.DefaultValue(false)]
        public bool CenterWindow { get; set; }

        /// <summary>
        /// Gets or sets how to display the document.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_DisplayMode")]
        [System.ComponentModel.DefaultValue(DisplayMode.Bookmarks)]
        public DisplayMode DisplayMode { get; set; }

        /// <summary>
        /// Gets or sets a value determining whether to display the document title (as specified in the title of the document properties) in the title bar.
        /// The value of the PDF viewer preferences element DisplayDocTitle.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_DisplayTitle")]
        [System.ComponentModel.DefaultValue(false)]
        public bool DisplayTitle { get; set; }

        /// <summary>
        /// Gets a value determining whether to resize the document window to fit the size of the first displayed page.
        /// The value of the PDF viewer preferences element FitWindow.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_FitWindow")]
        [System.ComponentModel.DefaultValue(false)]
        public bool FitWindow { get; set; }

        /// <summary>
        /// Gets or sets a value determining whether to hide the menu bar when the document is active.
        /// The value of the PDF viewer preferences element HideMenubar.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_HideMenubar")]
        [System.ComponentModel.DefaultValue(false)]
        public bool HideMenubar { get; set; }

        /// <summary>
        /// Gets or sets a value determining whether to hide the toolbars when the document is active.
        /// The value of the PDF viewer preferences element HideToolbar.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_HideToolbar")]
        [System.ComponentModel.DefaultValue(false)]
        public bool HideToolbar { get; set; }

        /// <summary>
        /// Gets or sets a value determining whether to hide user interface elements in the document’s window.
        /// The value of the PDF viewer preferences element HideWindowUI.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_HideWindowUI")]
        [System.ComponentModel.DefaultValue(false)]
        public bool HideWindowUI { get; set; }

        /// <summary>
        /// Gets or sets the document keywords.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Keywords")]
        [System.ComponentModel.DefaultValue("")]
        public string Keywords { get; set; }

        /// <summary>
        /// Gets or sets the document subject.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Subject")]
        [System.ComponentModel.DefaultValue("")]
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the document title.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Title")]
        [System.ComponentModel.DefaultValue("")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets a value determining whether to encrypt the PDF document.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Encrypt")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Encrypt { get; set; }

        /// <summary>
        /// Gets or sets the document owner password.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_OwnerPassword")]
        [System.ComponentModel.DefaultValue("")]
        public string OwnerPassword { get; set; }

        /// <summary>
        /// Gets or sets the document permissions applied as recommendations.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Permissions")]
        [System.ComponentModel.DefaultValue(PdfPermDefault)]
        public PdfPermissions Permissions { get; set; }

        /// <summary>
        /// Gets or sets a value that determines whether to use the 128-bit algorithm RC4 encryption.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Use128Bit")]
        [System.ComponentModel.DefaultValue(true)]
        public bool Use128Bit { get; set; }

        /// <summary>
        /// Gets or sets the document user password.
        /// </summary>        
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_UserPassword")]
        [System.ComponentModel.DefaultValue("")]
        public string UserPassword { get; set; }


        /// <summary>
        /// Gets or sets a value that determines the PDF version of exported documents. Except for PDF 1.0, each higher version includes all functionality of lower versions.
        /// </summary>
        [NotifyParentProperty(true)]
        [QuaveRen.Web.Internal.ResourceDescription("Properties_PdfExportOptions_Version")]
        [System.ComponentModel.DefaultValue(PdfVersion.Ver15)]
        public PdfVersion Version { get; set; }

        /// <summary>
        /// Returns an empty string so the property grid shows no summary text for the expandable
        /// options.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
