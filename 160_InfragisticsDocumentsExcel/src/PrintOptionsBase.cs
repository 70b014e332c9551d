using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Documents.Core;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Implements <see cref="T:PrintOptions"/> class.
    /// </summary>
	public abstract class PrintOptionsBase : IChangeInfoContext, IWorkbookProvider, ISheetProvider,
        INotifyPropertyChanged, IRaisePropChangeEvent

    {
        #region Methods

        #region Constructors

        /// <summary>
        /// The owning sheet is required. NumberOfCopies reads its IsLoading flag, and the provider
        /// interfaces return it or its workbook.
        /// </summary>
        internal PrintOptionsBase(Sheet associatedSheet, bool isOwnedByCustomView)
        {
            this.associatedSheet = associatedSheet;

            // The auto-properties are given their defaults here because they have no field
            // initializers. Other settings start from the initializers in the member-variable
            // section.
            this.AlignHeadersAndFootersWithMargins =
                PrintOptionsBase.defaultAlignHeadersAndFootersWithMargins;

            this.ScaleHeadersAndFootersWithDocument =
                PrintOptionsBase.defaultScaleHeadersAndFootersWithDocument;

            // This flag is fixed for the object's lifetime. It decides, in every tracked setter,
            // whether a change skips the change-record path.
            _isOwnedByCustomView = isOwnedByCustomView;

        } // ctor

        #endregion Constructors

        #region Internal methods

        /// <summary>
        /// This copies backing fields rather than calling the setters. No validation runs, no
        /// change record is created, and no PropertyChanged event is raised. The source is assumed
        /// to hold values that are already valid.
        /// </summary>
        internal virtual void InitializeFrom(PrintOptionsBase printOptions)
        {
            this.bottomMargin = printOptions.bottomMargin;
            this.draftQuality = printOptions.draftQuality;
            this.footer = printOptions.footer;
            this.footerMargin = printOptions.footerMargin;
            this.header = printOptions.header;
            this.headerMargin = printOptions.headerMargin;
            this.leftMargin = printOptions.leftMargin;
            this.numberOfCopies = printOptions.numberOfCopies;
            this.orientation = printOptions.orientation;
            this.pageNumbering = printOptions.pageNumbering;
            this.paperSize = printOptions.paperSize;
            this.printErrors = printOptions.printErrors;
            this.printInBlackAndWhite = printOptions.printInBlackAndWhite;
            this.printNotes = printOptions.printNotes;
            this.resolution = printOptions.resolution;
            this.rightMargin = printOptions.rightMargin;
            this.startPageNumber = printOptions.startPageNumber;
            this.topMargin = printOptions.topMargin;
            this.verticalResolution = printOptions.verticalResolution;
            // These two are auto-properties with no backing field, so they are copied through
            // their setters. Those setters only store the value.
            this.AlignHeadersAndFootersWithMargins = printOptions.AlignHeadersAndFootersWithMargins;
            this.ScaleHeadersAndFootersWithDocument = printOptions.ScaleHeadersAndFootersWithDocument;
            // PrinterSettings is assigned from the source as-is. Whether the data is shared with
            // the source depends on the BinaryData type.
            this.PrinterSettings = printOptions.PrinterSettings;
        } // InitializeFrom


        internal virtual bool ShouldSerializePageSetupInfo()
        {
            // This returns true when any page-setup value differs from its default or when printer
            // settings are present. Margins, header, footer and the two header/footer flags are
            // not considered here. Orientation is compared with Orientation.Default, not with a
            // named constant, because the field starts and resets to that value.
            return this.paperSize != PrintOptionsBase.defaultPaperSize ||
                this.startPageNumber != PrintOptionsBase.defaultStartPageNumber ||
                this.orientation != Orientation.Default ||
                this.printInBlackAndWhite != PrintOptionsBase.defaultPrintInBlackAndWhite ||
                this.draftQuality != PrintOptionsBase.defaultDraftQuality ||
                this.printNotes != PrintOptionsBase.defaultPrintNotes ||
                this.pageNumbering != PrintOptionsBase.defaultPageNumbering ||
                this.printErrors != PrintOptionsBase.defaultPrintErrors ||
                this.resolution != PrintOptionsBase.defaultResolution ||
                this.verticalResolution != PrintOptionsBase.defaultVerticalResolution ||
                this.numberOfCopies != PrintOptionsBase.defaultNumberOfCopies ||
                this.PrinterSettings != null;
        }


        #endregion Internal methods

        #region Public methods

        /// <summary>
        /// Resets the settings on this object back to its default values.
        /// </summary>
        /// <remarks>
        /// <p class="body">After calling this method the following properties will be restored to their default values.</p>
        /// <ul>
        /// <li><see cref="BottomMargin"/></li>
        /// <li><see cref="DraftQuality"/></li>
        /// <li><see cref="Footer"/></li>
        /// <li><see cref="FooterMargin"/></li>
        /// <li><see cref="Header"/></li>
        /// <li><see cref="HeaderMargin"/></li>
        /// <li><see cref="LeftMargin"/></li>
        /// <li><see cref="NumberOfCopies"/></li>
        /// <li><see cref="Orientation"/></li>
        /// <li><see cref="Excel.PageNumbering"/></li>
        /// <li><see cref="PaperSize"/></li>
        /// <li><see cref="PrintErrors"/></li>
        /// <li><see cref="PrintInBlackAndWhite"/></li>
        /// <li><see cref="PrintNotes"/></li>
        /// <li><see cref="Resolution"/></li>
        /// <li><see cref="RightMargin"/></li>
        /// <li><see cref="StartPageNumber"/></li>
        /// <li><see cref="TopMargin"/></li>
        /// <li><see cref="VerticalResolution"/></li>
        /// </ul>
        /// </remarks>
        public virtual void Reset()
        {
            // Reset writes the backing fields directly instead of going through the property
            // setters. No change record is created, so a reset cannot be undone, and no range or
            // enum checks run, because the defaults are known to be valid.
            this.bottomMargin = PrintOptionsBase.defaultBottomMargin;
            this.draftQuality = PrintOptionsBase.defaultDraftQuality;
            this.footer = string.Empty;
            this.footerMargin = PrintOptionsBase.defaultFooterMargin;
            this.header = string.Empty;
            this.headerMargin = PrintOptionsBase.defaultHeaderMargin;
            this.leftMargin = PrintOptionsBase.defaultLeftMargin;
            this.numberOfCopies = PrintOptionsBase.defaultNumberOfCopies;
            this.orientation = Orientation.Default;
            this.pageNumbering = PrintOptionsBase.defaultPageNumbering;
            this.paperSize = PrintOptionsBase.defaultPaperSize;
            this.printErrors = PrintOptionsBase.defaultPrintErrors;
            this.printInBlackAndWhite = PrintOptionsBase.defaultPrintInBlackAndWhite;
            this.printNotes = PrintOptionsBase.defaultPrintNotes;
            this.resolution = PrintOptionsBase.defaultResolution;
            this.rightMargin = PrintOptionsBase.defaultRightMargin;
            this.startPageNumber = PrintOptionsBase.defaultStartPageNumber;
            this.topMargin = PrintOptionsBase.defaultTopMargin;
            this.verticalResolution = PrintOptionsBase.defaultVerticalResolution;

            this.AlignHeadersAndFootersWithMargins = PrintOptionsBase.defaultAlignHeadersAndFootersWithMargins;
            this.ScaleHeadersAndFootersWithDocument = PrintOptionsBase.defaultScaleHeadersAndFootersWithDocument;

            // An empty property name tells INotifyPropertyChanged listeners that every property
            // may have changed. One event replaces the per-property notifications that the direct
            // field writes above skip.
            this.RaisePropertyChanged("");
        } // Reset

        #endregion Public methods

        #region Private Methods

        /// <summary>
        /// The base class has no format limits to check. Derived options override this to report
        /// values that the target workbook format cannot hold.
        /// </summary>
        internal virtual void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat) { }

        #region Undo/Redo Helper methods

        /// <summary>
        /// Records made here default to not undoable, not transactional and needing no worksheet
        /// permissions. All properties below use those defaults, because only the name, getter and
        /// setter are passed.
        /// </summary>
        static ChangeInfo CreateChangeInfo<TValue>(string name, System.Func<PrintOptionsBase, TValue> getter,
            System.Action<PrintOptionsBase, TValue> setter, System.Action<PrintOptionsBase, TValue> setterCore = null,
            bool isUndoable = false,
            bool isTransactional = false,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
        {
            return new ChangeInfo<PrintOptionsBase, TValue>(
                name, ExcelChangeAction.PrintOptions, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
        } // CreateChangeInfo

        /// <summary>
        /// Builds one change record per tracked property. Each record uses the public getter and
        /// setter, so anything replaying a record goes through the same validation as user code.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            // The array is sized by NextID, so every ID must stay below NextID. A new property
            // needs a new ID, NextID moved past it, and a matching PopulateArray call.
            ChangeInfo[] ret = new ChangeInfo[PrintOptionsBase.NextID];

            // Initialize the ChangeInfo objects for each property

            ChangeInfo.PopulateArray(ret, BottomMarginID,
                CreateChangeInfo<double>("BottomMargin",
                    d => d.BottomMargin,
                    (d, v) => d.BottomMargin = v));

            ChangeInfo.PopulateArray(ret, DraftQualityID,
                CreateChangeInfo<bool>("DraftQuality",
                    d => d.DraftQuality,
                    (d, v) => d.DraftQuality = v));

            ChangeInfo.PopulateArray(ret, FooterID,
                CreateChangeInfo<string>("Footer",
                    d => d.Footer,
                    (d, v) => d.Footer = v));

            ChangeInfo.PopulateArray(ret, FooterMarginID,
                CreateChangeInfo<double>("FooterMargin",
                    d => d.FooterMargin,
                    (d, v) => d.FooterMargin = v));

            ChangeInfo.PopulateArray(ret, HeaderID,
                CreateChangeInfo<string>("Header",
                    d => d.Header,
                    (d, v) => d.Header = v));

            ChangeInfo.PopulateArray(ret, HeaderMarginID,
                CreateChangeInfo<double>("HeaderMargin",
                    d => d.HeaderMargin,
                    (d, v) => d.HeaderMargin = v));

            ChangeInfo.PopulateArray(ret, LeftMarginID,
                CreateChangeInfo<double>("LeftMargin",
                    d => d.LeftMargin,
                    (d, v) => d.LeftMargin = v));

            ChangeInfo.PopulateArray(ret, NumberOfCopiesID,
                CreateChangeInfo<int>("NumberOfCopies",
                    d => d.NumberOfCopies,
                    (d, v) => d.NumberOfCopies = v));

            ChangeInfo.PopulateArray(ret, OrientationID,
                CreateChangeInfo<Orientation>("Orientation",
                    d => d.Orientation,
                    (d, v) => d.Orientation = v));

            ChangeInfo.PopulateArray(ret, PageNumberingID,
                CreateChangeInfo<PageNumbering>("PageNumbering",
                    d => d.PageNumbering,
                    (d, v) => d.PageNumbering = v));

            ChangeInfo.PopulateArray(ret, PaperSizeID,
                CreateChangeInfo<PaperSize>("PaperSize",
                    d => d.PaperSize,
                    (d, v) => d.PaperSize = v));

            ChangeInfo.PopulateArray(ret, PrintErrorsID,
                CreateChangeInfo<PrintErrors>("PrintErrors",
                    d => d.PrintErrors,
                    (d, v) => d.PrintErrors = v));

            ChangeInfo.PopulateArray(ret, PrintInBlackAndWhiteID,
                CreateChangeInfo<bool>("PrintInBlackAndWhite",
                    d => d.PrintInBlackAndWhite,
                    (d, v) => d.PrintInBlackAndWhite = v));

            ChangeInfo.PopulateArray(ret, PrintNotesID,
                CreateChangeInfo<PrintNotes>("PrintNotes",
                    d => d.PrintNotes,
                    (d, v) => d.PrintNotes = v));

            ChangeInfo.PopulateArray(ret, ResolutionID,
                CreateChangeInfo<int>("Resolution",
                    d => d.Resolution,
                    (d, v) => d.Resolution = v));

            ChangeInfo.PopulateArray(ret, RightMarginID,
                CreateChangeInfo<double>("RightMargin",
                    d => d.RightMargin,
                    (d, v) => d.RightMargin = v));

            ChangeInfo.PopulateArray(ret, StartPageNumberID,
                CreateChangeInfo<int>("StartPageNumber",
                    d => d.StartPageNumber,
                    (d, v) => d.StartPageNumber = v));

            ChangeInfo.PopulateArray(ret, TopMarginID,
                CreateChangeInfo<double>("TopMargin",
                    d => d.TopMargin,
                    (d, v) => d.TopMargin = v));

            ChangeInfo.PopulateArray(ret, VerticalResolutionID,
                CreateChangeInfo<int>("VerticalResolution",
                    d => d.VerticalResolution,
                    (d, v) => d.VerticalResolution = v));
            return ret;
        } // CreateChangeInfos

        #endregion Undo/Redo Helper methods

        /// <summary>
        /// Raised only when at least one handler is attached. An empty name means all properties.
        /// </summary>
        internal void RaisePropertyChanged(string propname)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propname));
        }

        #endregion Private Methods

        #endregion Methods

        #region Properties
        internal readonly bool _isOwnedByCustomView;

        #region Public Properties

        /// <summary>
        /// Indicates whether to align headers and footers with margins when printing the worksheet.
        /// </summary>
        /// <value>
        /// <b>true</b> if <see cref="Header">headers</see> and 
        /// <see cref="Footer">footers</see> should be aligned with margins when printing the worksheet
        /// </value>
        /// <remarks>
        /// <p class="body">When dealing with headers and footers the Excel usage is somewhat confusing. Setting this
        /// property to true does not mean that headers and footers are being aligned with margins when a
        /// heeader/footer is specified by the user in the <see cref="Header"/> or <see cref="Footer"/> properties. 
        /// Instead it effectively means that some default headers and/or footers are being used by Excel that contain 
        /// some information about the worksheet.  On the opposite, setting this property to false means that Excel 
        /// does not use any default headers or footers.</p>
        /// </remarks>
        public bool AlignHeadersAndFootersWithMargins
        {
            // This auto-property has no change record or range check. Assigning it is not undoable
            // and raises no PropertyChanged event.
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the size of the <see cref="Sheet">Worksheet's</see> bottom margin for printing.
        /// </summary>
        /// <value>
        /// The size of the worksheet's bottom margin in inches when the <see cref="Worksheet"/> is printed.
        /// The value must be at least zero but less than or equal to 100.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to a negative number or to a number greater than 100.</p>
        /// </exception>>
        /// <remarks>
        /// <p class="body">
        /// The default value is 0.75 (inches). This property can be also used with the <see cref="D:Print"/> dialog.
        /// </p>
        /// </remarks>
        public double BottomMargin
        {
            get
            {
                return this.bottomMargin;
            }
            set
            {
                if (bottomMargin != value)
                {
                    // The margin range is 0 to 100 inches inclusive. For example, 0 and 100 are
                    // accepted, while -0.01 and 100.5 throw. The check runs only when the value
                    // differs from the stored one.
                    if (value < 0 || 100 < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_Margins"));

                    // Options owned by a custom view are stored directly, with no change record.
                    // Their edits are not undoable and raise no PropertyChanged event from here.
                    // The range check above still applies.
                    if (_isOwnedByCustomView)
                    {
                        bottomMargin = value;
                        return;
                    }
                    // The shared change record for this property assigns the field. Undo and
                    // change notification follow from that record; the setter itself does not
                    // raise PropertyChanged.
                    _ChangeInfos[BottomMarginID].UpdateField<PrintOptionsBase, double>(this,
                        ref bottomMargin, value);
                } // if
            }
        }


        /// <summary>
        /// Determines if draft quality is used to print the worksheet contents.
        /// </summary>
        /// <value>
        /// <b>true</b> to print the <see cref="Sheet">Worksheet</see> using draft quality ; otherwise, <b>false</b>.
        /// </value>
        public bool DraftQuality
        {
            get
            {
                return draftQuality;
            }
            set
            {
                if (value != draftQuality)
                {
                    if (_isOwnedByCustomView)
                    {
                        draftQuality = value;
                        return;
                    }
                    _ChangeInfos[DraftQualityID].UpdateField<PrintOptionsBase, bool>(this,
                        ref draftQuality, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the footer to use when the <see cref="Sheet">Worksheet</see> is printed.
        /// </summary>
        /// <value>
        /// The value of this property can be a string or null. Passing a null will cause
        /// <see cref="Footer"/> to return an empty string.
        /// </value>
        /// <remarks>
        /// <p class="body">
        /// If both <see cref="Header"/> and <see cref="Footer"/> properties return an empty string, 
        /// then no <see cref="Worksheet">Worksheet's</see> header and footer will be printed.
        /// </p>
        /// <p class="body">
        /// Formatting codes may be used in the string.  Any string that is not a recognized 
        /// formatting code will be printed as is. Following are the formatting codes that can 
        /// be used:
        /// </p>
        /// <p class="body">
        /// </p>
        /// <ul>
        /// <li>
        /// <pre class="syntax">&amp;L</pre>
        /// Indicates the subsequent text is left-aligned.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;C</pre>
        /// Indicates the subsequent text is centered on the page.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;R</pre>
        /// Indicates the subsequent text is right-aligned.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;E</pre>
        /// Indicates all subsequent text is to be double-struck.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;X</pre>
        /// Indicates all subsequent text is to be superscripted.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;Y</pre>
        /// Indicates all subsequent text is to be subscripted.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;B</pre>
        /// Indicates all subsequent text is to be boldfaced.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;I</pre>
        /// Indicates all subsequent text is to be italicized.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;U</pre>
        /// Indicates all subsequent text is to be underlined.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;S</pre>
        /// Indicates all subsequent text is to be struck.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;"fontname"</pre>
        /// Indicates the subsequent text formatting is to change to a font with the specified name, 
        /// eg: &amp;"Arial". All text between double quote will be treated as the font name.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;nn</pre>
        /// Indicates the subsequent text formatting is to change to a font with the specified size, 
        /// eg: &amp;20 (20 point font). The font size can be a one or two digit number.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;G</pre>
        /// Indicates that a picture is to be printed in this location. This is valid only for 
        /// headers. A picture cannot be specified for the footer.
        /// <pre class="note">
        /// Note that the word &quot;drawing&quot; may be used in the dialog box that is 
        /// displayed when &quot;picture&quot; is selected from the Insert menu (eg, "Drawing...").
        /// </pre>
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;F</pre>
        /// Inserts the name of the file in this location.</li>
        /// <li>
        /// <pre class="syntax">&amp;D</pre>
        /// Inserts date in this location.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;P</pre>
        /// Inserts page number in this location.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;P+number</pre>
        /// Inserts page number plus the values of the number in this location.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;P-number</pre>
        /// Inserts page number minus the value of the number in this location.
        /// </li>
        /// </ul>
        /// </remarks>
        public string Footer
        {
            get
            {
                return this.footer;
            }
            set
            {
                // Null is normalized before the comparison. Null and the empty string are
                // therefore the same value: setting null on an empty footer does nothing, and the
                // getter never returns null.
                if (value == null)
                    value = string.Empty;

                // Equal text makes no change record. The comparison is ordinal string equality.
                if (value != this.footer)
                {
                    if (_isOwnedByCustomView)
                    {
                        footer = value;
                        return;
                    }
                    _ChangeInfos[FooterID].UpdateField<PrintOptionsBase, string>(this,
                        ref this.footer, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the worksheet's footer margin for printing.
        /// </summary>
        /// <value>
        /// The size of the <see cref="Sheet">Worksheet's</see> footer margin in inches when the worksheet 
        /// is printed.
        /// The value must be at least zero but less than or equal to 100.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to a negative number or to a number greater than 100.</p>
        /// </exception>>
        /// <remarks>
        /// <p class="body">
        /// The default value is 0.3 (inches). This property can be also used with the <see cref="D:Print"/> dialog.
        /// </p>
        /// </remarks>
        public double FooterMargin
        {
            get
            {
                return footerMargin;
            }
            set
            {
                if (footerMargin != value)
                {
                    // Like the other margins, this one accepts 0 through 100 inclusive.
                    if (value < 0 || 100 < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_Margins"));

                    if (_isOwnedByCustomView)
                    {
                        footerMargin = value;
                        return;
                    }
                    _ChangeInfos[FooterMarginID].UpdateField<PrintOptionsBase, double>(this,
                        ref footerMargin, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the header to use when the <see cref="Sheet">Worksheet</see> is printed
        /// </summary>
        /// <value>
        /// The value of this property can be a string or null. Passing a null will cause
        /// <see cref="Header"/> to return an empty string.
        /// </value>
        /// <remarks>
        /// <p class="body">
        /// If both <see cref="Header"/> and <see cref="Footer"/> properties return an empty string, 
        /// then no <see cref="Worksheet">Worksheet's</see> header and footer will be printed.
        /// </p>
        /// <p class="body">
        /// Formatting codes may be used in the string.  Any string that is not a recognized 
        /// formatting code will be printed as is. Following are the formatting codes that can 
        /// be used:
        /// </p>
        /// <p class="body">
        /// </p>
        /// <ul>
        /// <li>
        /// <pre class="syntax">&amp;L</pre>
        /// Indicates the subsequent text is left-aligned.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;C</pre>
        /// Indicates the subsequent text is centered on the page.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;R</pre>
        /// Indicates the subsequent text is right-aligned.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;E</pre>
        /// Indicates all subsequent text is to be double-struck.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;X</pre>
        /// Indicates all subsequent text is to be superscripted.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;Y</pre>
        /// Indicates all subsequent text is to be subscripted.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;B</pre>
        /// Indicates all subsequent text is to be boldfaced.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;I</pre>
        /// Indicates all subsequent text is to be italicized.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;U</pre>
        /// Indicates all subsequent text is to be underlined.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;S</pre>
        /// Indicates all subsequent text is to be struck.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;"fontname"</pre>
        /// Indicates the subsequent text formatting is to change to a font with the specified name, 
        /// eg: &amp;"Arial". All text between double quote will be treated as the font name.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;nn</pre>
        /// Indicates the subsequent text formatting is to change to a font with the specified size, 
        /// eg: &amp;20 (20 point font). The font size can be a one or two digit number.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;G</pre>
        /// Indicates that a picture is to be printed in this location. This is valid only for 
        /// headers. A picture cannot be specified for the footer.
        /// <pre class="note">
        /// Note that the word &quot;drawing&quot; may be used in the dialog box that is 
        /// displayed when &quot;picture&quot; is selected from the Insert menu (eg, "Drawing...").
        /// </pre>
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;F</pre>
        /// Inserts the name of the file in this location.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;D</pre>
        /// Inserts date in this location.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;P</pre>
        /// Inserts page number in this location.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;P+number</pre>
        /// Inserts page number plus the values of the number in this location.
        /// </li>
        /// <li>
        /// <pre class="syntax">&amp;P-number</pre>
        /// Inserts page number minus the value of the number in this location.
        /// </li>
        /// </ul>
        /// </remarks>
        public string Header
        {
            get
            {
                return this.header;
            }
            set
            {
                // Null becomes the empty string before the comparison, so Header is never null and
                // setting null on an empty header makes no change.
                if (value == null)
                    value = string.Empty;

                if (value != this.header)
                {
                    if (_isOwnedByCustomView)
                    {
                        header = value;
                        return;
                    }
                    _ChangeInfos[HeaderID].UpdateField<PrintOptionsBase, string>(this,
                        ref this.header, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the worksheet's header margin for printing.
        /// </summary>
        /// <value>
        /// the size of the <see cref="Sheet">Worksheet's</see> header margin in inches when the worksheet 
        /// is printed.
        /// The value must be at least zero but less than or equal to 100.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to a negative number or to a number greater than 100.</p>
        /// </exception>>
        /// <remarks>
        /// <p class="body">
        /// The default value is 0.3 (inches). This property can be also used with the <see cref="D:Print"/> dialog.
        /// </p>
        /// </remarks>
        public double HeaderMargin
        {
            get
            {
                return headerMargin;
            }
            set
            {
                if (headerMargin != value)
                {
                    if (value < 0 || 100 < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_Margins"));

                    if (_isOwnedByCustomView)
                    {
                        headerMargin = value;
                        return;
                    }
                    _ChangeInfos[HeaderMarginID].UpdateField<PrintOptionsBase, double>(this,
                        ref this.headerMargin, value);
                } // if
            }
        }

        /// <summary>
        /// Gets or sets the size of the <see cref="Sheet">Worksheet's</see> left margin for printing.
        /// </summary>
        /// <value>
        /// The size of the worksheet's left margin in inches when the worksheet is printed.
        /// The value must be at least zero but less than or equal to 100.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to a negative number or to a number greater than 100.</p>
        /// </exception>>
        /// <remarks>
        /// <p class="body">
        /// The default value is 0.7 (inches). This property can be also used with the <see cref="D:Print"/> dialog.
        /// </p>
        /// </remarks>
        public double LeftMargin
        {
            get
            {
                return this.leftMargin;
            }
            set
            {
                if (leftMargin != value)
                {
                    if (value < 0 || 100 < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_Margins"));

                    if (_isOwnedByCustomView)
                    {
                        leftMargin = value;
                        return;
                    }
                    _ChangeInfos[LeftMarginID].UpdateField<PrintOptionsBase, double>(this,
                        ref this.leftMargin, value);
                } // if
            }
        }

        /// <summary>
        /// Obtains or sets the <see cref="Sheet">Worksheet</see> property which specifies the number of
        /// copies of the <see cref="Sheet">Worksheet</see> which are printed by default.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to zero or negative.</p>
        /// </exception>
        /// <remarks>
        /// <p class="body">
        /// The default value is 1.
        /// </p>
        /// <p class="note">
        /// This property has any effect only when the specified printed devices supports printing of multiple copies simultaneously without
        /// the need to repeat the printing operation.
        /// </p>
        /// </remarks>
        public int NumberOfCopies
        {
            get
            {
                return numberOfCopies;
            }
            set
            {
                // The valid range is 1 through ushort.MaxValue (65535). This check runs before the
                // equality test, unlike the other setters, so an invalid value is rejected or
                // coerced even if it matched the stored count.
                if (value < 1 || ushort.MaxValue < value)
                {
                    // Files being loaded may hold a copy count outside 1..65535. While the sheet
                    // is loading, such a value is replaced by 1 so that opening the file still
                    // succeeds. Outside loading, the same value throws. For example, 0 read from a
                    // file becomes 1, but 0 set by user code raises ArgumentOutOfRangeException.
                    if (!this.associatedSheet.IsLoading)
                        throw Utilities.CreateArgumentOutOfRangeException(
                        "value",
                        value,
                        Utilities.GetString("LE_ArgumentOutOfRangeException_NumberOfCopies"));
                    else
                        value = 1;
                }

                // The comparison uses the value after coercion. A bad value read during loading
                // therefore compares as 1 and makes no change when the count is already 1.
                if (numberOfCopies != value)
                {
                    if (_isOwnedByCustomView)
                    {
                        numberOfCopies = value;
                        return;
                    }
                    _ChangeInfos[NumberOfCopiesID].UpdateField<PrintOptionsBase, int>(this,
                        ref this.numberOfCopies, value);
                } // if
            }
        } // NumberOfCopies


        /// <summary>
        /// Gets or sets the <see cref="Sheet">Worksheet</see> property which specifies the print orientation.
        /// </summary>
        /// <value>
        /// Can be set to one of the constants defined by the <see cref="Orientation"/> enumeration.  
        /// </value>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
        /// <p class="body">
        /// Thrown if value is not a member of the <see cref="Orientation"/> enumeration.
        /// </p>
        /// </exception>
        /// <seealso cref="OrientationResolved"/>
        public Orientation Orientation
        {
            get
            {
                return orientation;
            }
            set
            {
                if (orientation != value)
                {
                    // An undefined enum value, such as a cast integer outside the members, throws.
                    // Orientation.Default is a defined member and is accepted.
                    if (!Enum.IsDefined(typeof(Orientation), value))
                        throw new System.ComponentModel.InvalidEnumArgumentException(
                            "value",
                            (int)value,
                            typeof(Orientation));

                    if (_isOwnedByCustomView)
                    {
                        orientation = value;
                        return;
                    }
                    _ChangeInfos[OrientationID].UpdateField<PrintOptionsBase, Orientation>(this,
                        ref orientation, value);
                } // if
            }
        }


        /// <summary>
        /// Gets the <see cref="Orientation"/> value which would be used if the <see cref="Sheet">Worksheet</see>
        /// is printed using the default settings.
        /// </summary>
        public Orientation OrientationResolved
        {
            get
            {
                // Default is reported as Portrait; any explicit value passes through. For example,
                // Default gives Portrait and Landscape gives Landscape.
                return orientation == Orientation.Default ? Orientation.Portrait : orientation;
            }
        }

        /// <summary>
        /// Gets or sets the page numbering to use when the <see cref="Sheet">Worksheet</see> 
        /// is printed.
        /// </summary>
        /// <value>
        /// Value of this property should be one of the <see cref="PageNumbering"/> enum values.
        /// </value>
        public PageNumbering PageNumbering
        {
            get
            {
                return this.pageNumbering;
            }
            set
            {
                if (pageNumbering != value)
                {
                    // The value must be a declared PageNumbering member. Cast integers that are
                    // not members throw.
                    if (!Enum.IsDefined(typeof(PageNumbering), value))
                        throw new System.ComponentModel.InvalidEnumArgumentException(
                            "value",
                            (int)value,
                            typeof(PageNumbering));

                    if (_isOwnedByCustomView)
                    {
                        pageNumbering = value;
                        return;
                    }
                    _ChangeInfos[PageNumberingID].UpdateField<PrintOptionsBase, PageNumbering>(this,
                        ref this.pageNumbering, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="Sheet">Worksheet</see> property that specifies the paper size
        /// for printing.
        /// </summary>
        /// <value>
        /// Can be set to one of the constants defined by the <see cref="PaperSize"/> enumeration.  The default
        /// setting is <see cref="PaperSize.Letter"/>.
        /// </value>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
        /// <p class="body">
        /// Thrown if value is not a member of the <see cref="PaperSize"/> enumeration.
        /// </p>
        /// </exception>>
        public PaperSize PaperSize
        {
            get
            {
                return this.paperSize;
            }
            set
            {
                if (paperSize != value)
                {
                    // The value must be a declared PaperSize member.
                    if (!Enum.IsDefined(typeof(PaperSize), value))
                        throw new System.ComponentModel.InvalidEnumArgumentException(
                            "value",
                            (int)value,
                            typeof(PaperSize));

                    if (_isOwnedByCustomView)
                    {
                        paperSize = value;
                        return;
                    }
                    _ChangeInfos[PaperSizeID].UpdateField<PrintOptionsBase, PaperSize>(this,
                        ref this.paperSize, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the print error setting.
        /// </summary>
        /// <value>
        /// Value of this property should be one of the <see cref="PrintErrors"/> enum values.
        /// </value>
        public PrintErrors PrintErrors
        {
            get
            {
                return printErrors;
            }
            set
            {
                if (printErrors != value)
                {
                    // The value must be a declared PrintErrors member.
                    if (!Enum.IsDefined(typeof(PrintErrors), value))
                        throw new System.ComponentModel.InvalidEnumArgumentException(
                            "value",
                            (int)value,
                            typeof(PrintErrors));

                    if (_isOwnedByCustomView)
                    {
                        printErrors = value;
                        return;
                    }
                    _ChangeInfos[PrintErrorsID].UpdateField<PrintOptionsBase, PrintErrors>(this,
                        ref this.printErrors, value);
                } // if
            }
        }

        /// <summary>
        /// Determines whether to print the worksheet plot area in black and white.
        /// </summary>
        /// <value>
        /// <b>true</b> to print worksheet plot area in black and white; otherwise, <b>false</b>.
        /// </value>
        public bool PrintInBlackAndWhite
        {
            get
            {
                return printInBlackAndWhite;
            }
            set
            {
                if (printInBlackAndWhite != value)
                {
                    if (_isOwnedByCustomView)
                    {
                        printInBlackAndWhite = value;
                        return;
                    }
                    _ChangeInfos[PrintInBlackAndWhiteID].UpdateField<PrintOptionsBase, bool>(this,
                        ref this.printInBlackAndWhite, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the print notes setting.
        /// </summary>
        /// <value>
        /// Value of this property should be one of the <see cref="PrintNotes"/> enum values.
        /// </value>
        public PrintNotes PrintNotes
        {
            get
            {
                return printNotes;
            }
            set
            {
                if (printNotes != value)
                {
                    // The value must be a declared PrintNotes member.
                    if (!Enum.IsDefined(typeof(PrintNotes), value))
                        throw new System.ComponentModel.InvalidEnumArgumentException(
                            "value",
                            (int)value,
                            typeof(PrintNotes));

                    if (_isOwnedByCustomView)
                    {
                        printNotes = value;
                        return;
                    }
                    _ChangeInfos[PrintNotesID].UpdateField<PrintOptionsBase, PrintNotes>(this,
                        ref this.printNotes, value);
                } // if
            }
        }

        /// <summary>
        /// Gets or sets the resolution at which the printing is done.
        /// </summary>
        /// <value>
        /// The resolution at which the printing is done. The value must be at least zero but less than or equal to 65535.
        /// </value>
        /// <remarks>
        /// <p class="body">
        /// The default value is 600. 
        /// </p>
        /// <p class="note">
        /// <b>Note: </b> In some printers this property can end up reverting to some specific vertical resolution setting 
        /// value like 180 regardless of the value passed to this property. In such scenarios, try setting the 
        /// <see cref="VerticalResolution" qualifyHint="false"/> property as well.
        /// </p>
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to a negative number or to a number greater than 65535.</p>
        /// </exception>
        /// <seealso cref="VerticalResolution" qualifyHint="false"/>
        public int Resolution
        {
            get
            {
                return resolution;
            }
            set
            {
                if (resolution != value)
                {
                    // The resolution range is 0 through 65535 (ushort.MaxValue). For example,
                    // 65536 throws and 0 is accepted.
                    if (value < 0 || ushort.MaxValue < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_Resolution"));

                    if (_isOwnedByCustomView)
                    {
                        resolution = value;
                        return;
                    }
                    _ChangeInfos[ResolutionID].UpdateField<PrintOptionsBase, int>(this,
                        ref this.resolution, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the size of the <see cref="Sheet">Worksheet's</see> right margin for printing.
        /// </summary>
        /// <value>
        /// The size of the worksheet's right margin in inches when the worksheet is printed.
        /// The value must be at least zero but less than or equal to 100.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to a negative number or to a number greater than 100.</p>
        /// </exception>>
        /// <remarks>
        /// <p class="body">
        /// The default value is 0.7 (inches). This property can be also used with the <see cref="D:Print"/> dialog.
        /// </p>
        /// </remarks>
        public double RightMargin
        {
            get
            {
                return rightMargin;
            }
            set
            {
                if (rightMargin != value)
                {
                    if (value < 0 || 100 < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_Margins"));

                    if (_isOwnedByCustomView)
                    {
                        rightMargin = value;
                        return;
                    }
                    _ChangeInfos[RightMarginID].UpdateField<PrintOptionsBase, double>(this,
                        ref this.rightMargin, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets whether the header and footer string in the <see cref="Header"/> or <see cref="Footer"/>
        /// property should be scaled with the worksheet when the worksheet is printed.
        /// </summary>
        /// <value>
        /// <b>true</b> if the header and footer string should be scaled with the worksheet when it is printed ; 
        /// otherwise, <b>false</b>.
        /// </value>
        public bool ScaleHeadersAndFootersWithDocument
        {
            // Like AlignHeadersAndFootersWithMargins, this is stored without a change record or
            // notification.
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the starting page number of the worksheet when it is printed.
        /// </summary>
        /// <value>
        /// Starting page number for the worksheet when it is printed. The value must be at least -32765 but less
        /// than or equal to 32767. If the starting page number is 0 then the page number will automatically 
        /// reflect the correct page number for each page printed.
        /// </value>
        public int StartPageNumber
        {
            get
            {
                return startPageNumber;
            }
            set
            {
                if (startPageNumber != value)
                {
                    // The accepted range is -32765 through 32767 inclusive. For example, -32766
                    // throws and 0 is accepted.
                    if (value < -32765 || 32767 < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_StartPageNumber"));

                    if (_isOwnedByCustomView)
                    {
                        startPageNumber = value;
                        return;
                    }
                    _ChangeInfos[StartPageNumberID].UpdateField<PrintOptionsBase, int>(this,
                        ref this.startPageNumber, value);
                } // if
            }
        }


        /// <summary>
        /// Gets or sets the size of the <see cref="Sheet">Worksheet's</see> top margin for printing.
        /// </summary>
        /// <value>
        /// The size of the worksheet's top margin in inches when the worksheet is printed.
        /// The value must be at least zero but less than or equal to 100.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to a negative number or to a number greater than 100.</p>
        /// </exception>>
        /// <remarks>
        /// <p class="body">
        /// The default value is 0.75 (inches). This property can be also used with the <see cref="D:Print"/> dialog.
        /// </p>
        /// </remarks>
        public double TopMargin
        {
            get
            {
                return topMargin;
            }
            set
            {
                if (topMargin != value)
                {
                    if (value < 0 || 100 < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_Margins"));

                    if (_isOwnedByCustomView)
                    {
                        topMargin = value;
                        return;
                    }
                    _ChangeInfos[TopMarginID].UpdateField<PrintOptionsBase, double>(this,
                        ref this.topMargin, value);
                } // if
            }
        }

        /// <summary>
        /// Gets or sets the vertical resolution at which the printing is done.
        /// </summary>
        /// <value>
        /// The vertical resolution at which the printing is done. The value must be at least zero but less than or
        /// equal to 65535.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <p class="body">Thrown if value is set to a negative number or to a number greater than 65535.</p>
        /// </exception>
        /// <remarks>
        /// <p class="body">
        /// The default value is 600. 
        /// </p>
        /// </remarks>
        public int VerticalResolution
        {
            get
            {
                return this.verticalResolution;
            }
            set
            {
                if (verticalResolution != value)
                {
                    // This uses the same 0..65535 range and message resource as Resolution.
                    if (value < 0 || ushort.MaxValue < value)
                        throw Utilities.CreateArgumentOutOfRangeException(
                            "value",
                            value,
                            Utilities.GetString("LE_ArgumentOutOfRangeException_Resolution"));

                    if (_isOwnedByCustomView)
                    {
                        verticalResolution = value;
                        return;
                    }
                    _ChangeInfos[VerticalResolutionID].UpdateField<PrintOptionsBase, int>(this,
                        ref this.verticalResolution, value);
                } // if
            }
        }

        internal Sheet AssociatedSheet
        {
            get
            {
                return this.associatedSheet;
            }
        }

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// ShouldSerializePageSetupInfo treats any non-null value here as a non-default setting.
        /// Reset does not clear it.
        /// </summary>
        internal Core.BinaryData PrinterSettings
        {
            get;
            set;
        }

        /// <summary>
        /// The workbook comes from the associated sheet, so it reflects whichever workbook the
        /// sheet belongs to when it is read.
        /// </summary>
        Workbook IWorkbookProvider.Workbook
        {
            get { return this.associatedSheet.Workbook; }
        }

        Sheet ISheetProvider.Sheet
        {
            get { return this.associatedSheet; }
        }

        /// <summary>
        /// Change records use the sheet as their source, not this options object.
        /// </summary>
        object IChangeInfoContext.Source
        {
            get { return this.associatedSheet; }
        }

        #endregion Private Properties

        #endregion Properties

        #region Data Members

        #region Constants

        /// <summary>
        /// The margin defaults are in inches and must stay within the setters' 0..100 range.
        /// </summary>
        internal const double defaultLeftMargin = 0.7;
        internal const double defaultTopMargin = 0.75;
        internal const double defaultRightMargin = 0.7;
        internal const double defaultBottomMargin = 0.75;
        internal const double defaultHeaderMargin = 0.3;
        internal const double defaultFooterMargin = 0.3;
        internal const PaperSize defaultPaperSize = PaperSize.Letter;
        /// <summary>
        /// This must stay within -32765..32767, the range StartPageNumber accepts.
        /// </summary>
        internal const int defaultStartPageNumber = 1;
        internal const bool defaultPrintInBlackAndWhite = false;
        internal const bool defaultDraftQuality = false;
        internal const PrintNotes defaultPrintNotes = PrintNotes.DontPrint;
        internal const PageNumbering defaultPageNumbering = PageNumbering.Automatic;
        internal const PrintErrors defaultPrintErrors = PrintErrors.PrintAsDisplayed;
        /// <summary>
        /// The resolution defaults must stay within 0..65535 to match the Resolution and
        /// VerticalResolution setters.
        /// </summary>
        internal const int defaultResolution = 600;
        internal const int defaultVerticalResolution = 600;
        /// <summary>
        /// This must stay within 1..65535, the range NumberOfCopies accepts.
        /// </summary>
        internal const int defaultNumberOfCopies = 1;

        /// <summary>
        /// Both header/footer flags default to true. The constructor and Reset assign them because
        /// the auto-properties would otherwise start false.
        /// </summary>
        internal const bool defaultAlignHeadersAndFootersWithMargins = true;
        internal const bool defaultScaleHeadersAndFootersWithDocument = true;

        #region IDs

        /// <summary>
        /// Each ID indexes the shared change-record array. IDs must be unique and lie in
        /// 0..NextID-1. AlignHeadersAndFootersWithMargins, ScaleHeadersAndFootersWithDocument and
        /// PrinterSettings have no ID, so changes to them are not recorded.
        /// </summary>
        private const int BottomMarginID = 0;
        private const int DraftQualityID = 1;
        private const int FooterID = 2;
        private const int FooterMarginID = 3;
        private const int HeaderID = 4;
        private const int HeaderMarginID = 5;
        private const int LeftMarginID = 6;
        private const int NumberOfCopiesID = 7;
        private const int OrientationID = 8;
        private const int PageNumberingID = 9;
        private const int PaperSizeID = 10;
        private const int PrintErrorsID = 11;
        private const int PrintInBlackAndWhiteID = 12;
        private const int PrintNotesID = 13;
        private const int ResolutionID = 14;
        private const int RightMarginID = 15;
        private const int StartPageNumberID = 16;
        private const int TopMarginID = 17;
        private const int VerticalResolutionID = 18;
        /// <summary>
        /// This is one past the last ID and gives the length of the change-record array. It must
        /// stay greater than every ID above.
        /// </summary>
        private const int NextID = 19;


        #endregion IDs
        #endregion Constants

        #region Static Data Members

        /// <summary>
        /// The change records are built once per type and shared by every instance. Each property's
        /// record is looked up by its ID constant. An ID with no PopulateArray call in
        /// CreateChangeInfos would leave a null slot.
        /// </summary>
        static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

        #endregion Static Data Members

        #region Member variables

        double leftMargin = defaultLeftMargin;
        double topMargin = defaultTopMargin;
        double rightMargin = defaultRightMargin;
        double bottomMargin = defaultBottomMargin;
        double headerMargin = defaultHeaderMargin;
        double footerMargin = defaultFooterMargin;
        string footer = string.Empty;
        string header = string.Empty;
        int numberOfCopies = defaultNumberOfCopies;
        /// <summary>
        /// Orientation.Default, not Portrait, is the stored starting value. OrientationResolved
        /// maps it to Portrait for callers that need a concrete orientation.
        /// </summary>
        Orientation orientation = Orientation.Default;
        PaperSize paperSize = defaultPaperSize;
        int resolution = defaultResolution;
        int startPageNumber = defaultStartPageNumber;
        int verticalResolution = defaultVerticalResolution;
        /// <summary>
        /// These fields have no initializer, so they start at their type's zero value. The default
        /// constants are assigned only by Reset, or copied by InitializeFrom.
        /// </summary>
        bool draftQuality;
        PageNumbering pageNumbering;
        PrintErrors printErrors;
        bool printInBlackAndWhite;
        PrintNotes printNotes;
        Sheet associatedSheet;

        #endregion Member variables

        #endregion Data Members

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IRaisePropChangeEvent Members

        /// <summary>
        /// This explicit implementation lets change-record code raise the event through the
        /// interface, reusing the internal method.
        /// </summary>
        void IRaisePropChangeEvent.RaisePropertyChanged(string property)
        {
            RaisePropertyChanged(property);
        }

        #endregion
    } // End of PrintOptionsBase class
}
