using System;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
    public class ViewerPreferences : PdfDictWrapper
    {
        private const bool HideToolbarDefault = false;
        private const bool HideMenubarDefault = false;
        private const bool FitWindowDefault = false;
        private const bool CenterWindowDefault = false;
        private const bool HideWindowUIDefault = false;
        private const bool DisplayDocTitleDefault = false;
        private const NonFullScreenPageMode NonFullScreenPageModeDefault = NonFullScreenPageMode.UseNone;
        private const ReadingDirection DirectionDefault = ReadingDirection.L2R;
        private const PageBoundary ViewAreaDefault = PageBoundary.CropBox;
        private const PageBoundary ViewClipDefault = PageBoundary.CropBox;
        private const PageBoundary PrintAreaDefault = PageBoundary.CropBox;
        private const PageBoundary PrintClipDefault = PageBoundary.CropBox;
        private const PrintScaling PrintScalingDefault = PrintScaling.AppDefault;
        internal readonly DocumentCore Context;

        private ViewerPreferences(DocumentCore doc, IPdfDict value) : base(value)
        {
            Context = doc;
        }

        internal ViewerPreferences(DocumentCore doc) : this(doc, new PdfDictObject())
        {
            // Type is written silently so that a freshly created dictionary still reports Empty
            // until a real preference is set.
            m_PdfObject.SetSilent(PdfName.Std.Type, PdfName.Std.ViewerPreferences);
        }

        internal static ViewerPreferences Wrap(EldeRaDocument doc, IPdfDict value)
        {
            return new ViewerPreferences(doc.Core, value);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData merge_data)
        {
            // Viewer preferences cannot be copied through document merging; any merge attempt
            // throws.
            throw new InvalidOperationException();
        }


        internal override bool Empty
        {
            get
            {
                var cnt = m_PdfObject.Count();
                // A dictionary holding only its Type entry carries no preferences, so it counts as
                // empty just like one with no entries.
                return cnt == 0 || cnt == 1 && m_PdfObject.ContainsKey(PdfName.Std.Type);
            }
        }

        /// <summary>
        /// Resets all the viewer preferences to their default values.
        /// </summary>
        public void Reset()
        {
            // Clear also removes the Type entry, which still leaves the object reporting Empty.
            m_PdfObject.Clear();
        }

        /// <summary>
        /// The document to which this <see cref="ViewerPreferences"/> object belongs.
        /// </summary>
        public EldeRaDocument Doc => Context?.ekh;

        /// <summary>
        /// Gets or sets how the document shall be displayed when opened. See also <see cref="EldeRaDocument.PageMode"/>.
        /// </summary>
        [Obsolete("Use EldeRaDocument.PageMode instead")]
        public PageMode PageMode
        {
            // Forwards to the owning document; this throws if the object has no document.
            get => Doc.PageMode;
            set => Doc.PageMode = value;
        }

        /// <summary>
        /// Gets or sets the page layout to be used when the document is opened.
        /// See also <see cref="EldeRaDocument.PageLayout"/>.
        /// </summary>
        [Obsolete("Use EldeRaDocument.PageLayout instead")]
        public PageLayout? PageLayout
        {
            get => Doc.PageLayout;
            set => Doc.PageLayout = value;
        }

        /// <summary>
        /// Indicates whether to hide the viewer application’s tool bars when the document is
        /// is active.
        /// </summary>
        public bool HideToolbar
        {
            get => m_PdfObject.GetBool(PdfName.Std.HideToolbar, HideToolbarDefault);
            set
            {
                // Assigning the current value returns early, so no entry is written and the
                // document version is not touched.
                if (HideToolbar == value)
                    return;
                // The default value is passed along with the new value so the stored entry can
                // reflect the default.
                m_PdfObject.SetBool(PdfName.Std.HideToolbar, value, HideToolbarDefault);
            }
        }

        /// <summary>
        /// Indicates whether to hide the viewer application’s menu bar when the document is
        /// is active.
        /// </summary>
        public bool HideMenubar
        {
            get => m_PdfObject.GetBool(PdfName.Std.HideMenubar, HideMenubarDefault);
            set
            {
                if (HideMenubar == value)
                    return;
                m_PdfObject.SetBool(PdfName.Std.HideMenubar, value, HideMenubarDefault);
            }
        }

        /// <summary>
        /// Indicates whether to resize the document’s window to fit the size of the first displayed page.
        /// </summary>
        public bool FitWindow
        {
            get => m_PdfObject.GetBool(PdfName.Std.FitWindow, FitWindowDefault);
            set
            {
                if (FitWindow == value)
                    return;
                m_PdfObject.SetBool(PdfName.Std.FitWindow, value, FitWindowDefault);
            }
        }

        /// <summary>
        /// Indicates whether to position the document’s window in the center of the screen.
        /// </summary>
        public bool CenterWindow
        {
            get => m_PdfObject.GetBool(PdfName.Std.CenterWindow, CenterWindowDefault);
            set
            {
                if (CenterWindow == value)
                    return;
                m_PdfObject.SetBool(PdfName.Std.CenterWindow, value, CenterWindowDefault);
            }
        }

        /// <summary>
        /// Indicates whether to hide the viewer application’s user interface elements — such as:
        /// scroll bars and navigation controls — which are called "window controls", leaving only the
        /// page contents displayed.
        /// </summary>
        public bool HideWindowUI
        {
            get => m_PdfObject.GetBool(PdfName.Std.HideWindowUI, HideWindowUIDefault);
            set
            {
                if (HideWindowUI == value)
                    return;
                m_PdfObject.SetBool(PdfName.Std.HideWindowUI, value, HideWindowUIDefault);
            }
        }

        /// <summary>
        /// Indicates whether the window’s title is to display the document’s title taken from the
        /// Title entry of the metadata contained in the document or a title obtained from other means, 
        /// if any; otherwise, it displays the name of the PDF file containing the document.
        /// </summary>
        public bool DisplayDocTitle
        {
            get => m_PdfObject.GetBool(PdfName.Std.DisplayDocTitle, DisplayDocTitleDefault);
            set
            {
                if (DisplayDocTitle == value)
                    return;
                m_PdfObject.SetBool(PdfName.Std.DisplayDocTitle, value, DisplayDocTitleDefault);
                // Setting this preference asks the document for at least PDF 1.4; the call happens
                // only when the value actually changes.
                Doc.SetVersionFromString("1.4");
            }
        }

        /// <summary>
        /// Gets or sets the page mode to use when exiting a full-screen mode (see <see cref="PageMode.FullScreen"/>).
        /// </summary>
        public NonFullScreenPageMode NonFullScreenPageMode
        {
            get => m_PdfObject.GetEnum(PdfName.Std.NonFullScreenPageMode, NonFullScreenPageModeDefault);
            set
            {
                if (NonFullScreenPageMode == value)
                    return;
                m_PdfObject.SetEnumName<NonFullScreenPageMode>(PdfName.Std.NonFullScreenPageMode, value, NonFullScreenPageModeDefault);
            }
        }

        /// <summary>
        /// Gets or sets the predominant reading order for text.
        /// </summary>
        public ReadingDirection Direction
        {
            get => m_PdfObject.GetEnum(PdfName.Std.Direction, DirectionDefault);
            set
            {
                if (Direction == value)
                    return;
                m_PdfObject.SetEnumName<ReadingDirection>(PdfName.Std.Direction, value, DirectionDefault);
                // Reading direction asks for at least PDF 1.3.
                Doc.SetVersionFromString("1.3");
            }
        }

        /// <summary>
        /// Gets or sets the page boundary representing the area of a page that shall be displayed when
        /// viewing the document on the screen.
        /// </summary>
        public PageBoundary ViewArea
        {
            get => m_PdfObject.GetEnum(PdfName.Std.ViewArea, ViewAreaDefault);
            set
            {
                if (ViewArea == value)
                    return;
                m_PdfObject.SetEnumName<PageBoundary>(PdfName.Std.ViewArea, value, ViewAreaDefault);
                // Each of the four page-boundary preferences (view and print area and clip) asks
                // for at least PDF 1.4.
                Doc.SetVersionFromString("1.4");
            }
        }

        /// <summary>
        /// Gets or sets the page boundary representing the area of a page that shall be clipped
        /// when viewing the document on the screen.
        /// </summary>
        public PageBoundary ViewClip
        {
            get => m_PdfObject.GetEnum(PdfName.Std.ViewClip, ViewClipDefault);
            set
            {
                if (ViewClip == value)
                    return;
                m_PdfObject.SetEnumName<PageBoundary>(PdfName.Std.ViewClip, value, ViewClipDefault);
                Doc.SetVersionFromString("1.4");
            }
        }

        /// <summary>
        /// Gets or sets the page boundary representing the area of a page that shall be rendered
        /// when printing the document.
        /// </summary>
        public PageBoundary PrintArea
        {
            get => m_PdfObject.GetEnum(PdfName.Std.PrintArea, PrintAreaDefault);
            set
            {
                if (PrintArea == value)
                    return;
                m_PdfObject.SetEnumName<PageBoundary>(PdfName.Std.PrintArea, value, PrintAreaDefault);
                Doc.SetVersionFromString("1.4");
            }
        }

        /// <summary>
        /// Gets or sets the page boundary representing the area of a page that shall be clipped
        /// when printing the document.
        /// </summary>
        public PageBoundary PrintClip
        {
            get => m_PdfObject.GetEnum(PdfName.Std.PrintClip, PrintClipDefault);
            set
            {
                if (PrintClip == value)
                    return;
                m_PdfObject.SetEnumName<PageBoundary>(PdfName.Std.PrintClip, value, PrintClipDefault);
                Doc.SetVersionFromString("1.4");
            }
        }

        /// <summary>
        /// Gets or sets the page scaling option to be selected by default when a print dialog is displayed for this document..
        /// </summary>
        public PrintScaling PrintScaling
        {
            get => m_PdfObject.GetEnum(PdfName.Std.PrintScaling, PrintScalingDefault);
            set
            {
                if (PrintScaling == value)
                    return;
                m_PdfObject.SetEnumName<PrintScaling>(PdfName.Std.PrintScaling, value, PrintScalingDefault);
                // Print scaling asks for at least PDF 1.6.
                Doc.SetVersionFromString("1.6");
            }
        }

        /// <summary>
        /// Null default means no duplex entry is assumed when the key is absent.
        /// </summary>
        private static readonly Duplex? DuplexDefault = default;
        /// <summary>
        /// Maps each Duplex value to the PDF name written for it.
        /// </summary>
        internal static readonly EnumNameMap<Duplex> DuplexNameMap =
            new EnumNameMap<Duplex>(DuplexDefault,
                new[]
                {
                    new Tuple<Duplex, IPdfObject>(Pdf.Duplex.Simplex, PdfName.Std.Simplex),
                    new Tuple<Duplex, IPdfObject>(Pdf.Duplex.DuplexFlipShortEdge, PdfName.Std.DuplexFlipShortEdge),
                    new Tuple<Duplex, IPdfObject>(Pdf.Duplex.DuplexFlipLongEdge, PdfName.Std.DuplexFlipLongEdge)
                });

        /// <summary>
        /// Gets or sets the paper handling option to use when printing the file 
        /// from the print dialog.
        /// </summary>
        public Duplex? Duplex
        {
            get => m_PdfObject.GetNullableStruct(PdfName.Std.Duplex, DuplexNameMap, DuplexDefault);
            set
            {
                if (Duplex == value)
                    return;
                m_PdfObject.SetNullableStruct(PdfName.Std.Duplex, value, DuplexNameMap, DuplexDefault);
                // Duplex, PickTrayByPDFSize, NumCopies and PrintPageRange each ask for at least
                // PDF 1.7.
                Doc.SetVersionFromString("1.7");
            }
        }

        /// <summary>
        /// Null default lets the property tell an absent entry apart from an explicit false.
        /// </summary>
        private static readonly bool? PickTrayByPDFSizeDefault = default;

        /// <summary>
        /// Gets or sets the flag specifying whether the page size and orientation of the document must
        /// match those of the pages to be printed.
        /// </summary>
        public bool? PickTrayByPDFSize
        {
            get => m_PdfObject.GetBool(PdfName.Std.PickTrayByPDFSize, PickTrayByPDFSizeDefault);
            set
            {
                if (PickTrayByPDFSize == value)
                    return;
                m_PdfObject.SetBool(PdfName.Std.PickTrayByPDFSize, value, PickTrayByPDFSizeDefault);
                Doc.SetVersionFromString("1.7");
            }
        }

        /// <summary>
        /// Null default means no copy count is reported when the key is absent.
        /// </summary>
        private static readonly int? NumCopiesDefault = default;

        /// <summary>
        /// Gets or sets the number of copies to be printed when the print dialog is displayed
        /// for this document.
        /// </summary>
        public int? NumCopies
        {
            get => m_PdfObject.GetInt(PdfName.Std.NumCopies, NumCopiesDefault);
            set
            {
                if (NumCopies == value)
                    return;
                m_PdfObject.SetInt(PdfName.Std.NumCopies, value, NumCopiesDefault);
                Doc.SetVersionFromString("1.7");
            }
        }

        /// <summary>
        /// Gets or sets the page ranges to be printed when the print dialog is displayed.
        /// </summary>
        public OutputRange PrintPageRange
        {
            get
            {
                // The PDF array stores zero-based page indices in pairs (first, last); an
                // odd-length array is treated as malformed and yields no range. Example: [0 2 4 4]
                // becomes one-based spans 1-3 and 5-5.
                if (m_PdfObject.TryGetIntArray(PdfName.Std.PrintPageRange, out var ps, false)
                    && ps.Length % 2 == 0)
                {
                    var rs = new OutputRange.PageSpan[ps.Length / 2];
                    for (var i = 0; i < rs.Length; i++)
                    {
                        rs[i] = new OutputRange.PageSpan(ps[i * 2] + 1, ps[i * 2 + 1] + 1);
                    }

                    return new OutputRange(rs);
                }

                // Returns null when the key is absent, is not an integer array, or has an odd
                // number of entries.
                return default;
            }
            set
            {
                // A null value or an empty span list leaves the array null, which is passed to Set
                // for the PrintPageRange key.
                PdfArray array = null;
                if (value != null)
                {
                    var rs = value.c;
                    if (rs.Length > 0)
                    {
                        array = new PdfArray(rs.Length * 2);
                        foreach (var r in rs)
                        {
                            // One-based page numbers are stored zero-based, so span 1-3 is written
                            // as 0 2.
                            array.Add(new PdfNumber(r.koy - 1));
                            array.Add(new PdfNumber(r.koz - 1));
                        }
                    }
                }

                m_PdfObject.Set(PdfName.Std.PrintPageRange, array);
                // The version is raised on every assignment, including a null or empty range.
                Doc.SetVersionFromString("1.7");
            }
        }
    }
}
