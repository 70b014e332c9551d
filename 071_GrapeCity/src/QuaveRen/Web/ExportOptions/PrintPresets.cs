using GrapeCity.QuaveRen.Export.Pdf.Enums;
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Localization;
using GrapeCity.QuaveRen.Localization.Designers;

namespace GrapeCity.QuaveRen.Web.ExportOptions
{
    /// <summary>
    /// Represents a set of PDF Export options which can be set to PDF document as print presets
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExportOptionsTypeConverter))]
    public class PrintPresets
    {
        /// <summary>
        /// Single source for the defaults. Each value must match the DefaultValue attribute on its
        /// property, or the designer will serialize values it treats as changed.
        /// </summary>
        internal static class DefaultValues
        {
            public const PageScaling PageScaling = PageScaling.None;
            public const DuplexMode DuplexMode = DuplexMode.Simplex;
            public const bool PaperSourceByPageSize = false;
            /// <summary>
            /// An empty range means all pages.
            /// </summary>
            public const string PrintPageRange = "";
            public const NumberOfCopies NumberOfCopies = NumberOfCopies.One;
        }

        /// <summary>
        /// Sets PageScaling to a document. Specification: please see section 12.1.1 below
        /// </summary>
        /// <remarks>
        /// Pdf Specifications
        ///  http://partners.adobe.com/public/developer/en/pdf/PDFReference.pdf
        /// </remarks>
        [DefaultValue(PageScaling.None)]
        [LocDescription(nameof(Messages.Description_PdfExportOptions_PrintPresets_PageScaling))]
        [NotifyParentProperty(true)]
        public PageScaling PageScaling { get; set; }

        /// <summary>
        /// Sets DuplexMode to a document. Specification: please see section 12.1.1 below
        /// </summary>
        /// <remarks>
        /// Pdf Specifications
        ///  http://partners.adobe.com/public/developer/en/pdf/PDFReference.pdf
        /// </remarks>
        [DefaultValue(DuplexMode.Simplex)]
        [LocDescription(nameof(Messages.Description_PdfExportOptions_PrintPresets_DuplexMode))]
        [NotifyParentProperty(true)]
        public DuplexMode DuplexMode { get; set; }

        /// <summary>
        /// Sets PaperSourceByPageSize to a document. Specification: please see section 12.1.1 below
        /// </summary>
        /// <remarks>
        /// Pdf Specifications
        ///  http://partners.adobe.com/public/developer/en/pdf/PDFReference.pdf
        /// </remarks>
        [DefaultValue(false)]
        [LocDescription(nameof(Messages.Description_PdfExportOptions_PrintPresets_PaperSourceByPageSize))]
        [NotifyParentProperty(true)]
        public bool PaperSourceByPageSize { get; set; }


        /// <summary>
        /// Gets and sets PDF print range
        /// </summary>
        /// <remarks>
        /// Pdf Specifications
        ///  http://partners.adobe.com/public/developer/en/pdf/PDFReference.pdf
        /// 
        /// See also how to set this option in IE
        /// http://support.microsoft.com/kb/289940
        /// </remarks>
        /// <example>
        /// Below "Pages" refer to Pdf pages that were exported and "Sections" to QuaveRen Pages
        /// - All the pages: PrintPageRange = ""; or does not set the property;
        /// - Section 1: PrintPageRange = "1"
        /// - Sections 1 and 3: PrintPageRange = "1;3"
        /// - Pages 1 and 3 (if iReport has 1 section): PrintPageRange = "1;3"
        /// - Pages 1 to 5 (if iReport has 1 section): PrintPageRange = "1-5"
        /// - Pages 1,3 (From Section1), 7, 8 (From Section2), page 10 (From Section 2) : PrintPageRange = "1;3;1,2;2,10"
        /// </example>
        [DefaultValue("")]
        [LocDescription(nameof(Messages.Description_PdfExportOptions_PrintPresets_PrintPageRange))]
        [NotifyParentProperty(true)]
        public string PrintPageRange { get; set; }

        /// <summary>
        /// Sets the number of copies to a document
        /// </summary>
        /// <remarks>
        /// Pdf Specifications
        ///  http://partners.adobe.com/public/developer/en/pdf/PDFReference.pdf
        /// 
        /// See because this option may be ignore by a printing dialog.
        /// http://www.adobeforums.com/webx?128@@.2cc2dd14
        /// </remarks>
        [DefaultValue(NumberOfCopies.One)]
        [LocDescription(nameof(Messages.Description_PdfExportOptions_PrintPresets_NumberOfCopies))]
        [NotifyParentProperty(true)]
        public NumberOfCopies NumberOfCopies { get; set; }

        /// <summary>
        /// Initialize a new instance of <see cref="PrintPresets"/>
        /// </summary>
        public PrintPresets()
        {
            // Sets every default explicitly so that a new instance matches the DefaultValue
            // attributes and nothing gets serialized for it.
            PageScaling = DefaultValues.PageScaling;
            DuplexMode = DefaultValues.DuplexMode;
            NumberOfCopies = DefaultValues.NumberOfCopies;
            PrintPageRange = DefaultValues.PrintPageRange;
            PaperSourceByPageSize = DefaultValues.PaperSourceByPageSize;
        }
    }
}
