/*
 * Ties printer, page, layout and watermark settings to the document being printed, and keeps a
 * current page index valid for that document. The constructor subscribes to the document's page
 * count, so the index becomes 0 when pages appear with no index chosen or when the index runs past
 * the end. Assigning a new PrinterSettings runs OnChangePrinter, which keeps the current paper
 * size if the printer lists it and otherwise picks the closest listed size that still holds it.
 * PaperSize, declared alongside, supplies the equality and two-dimensional comparison that this
 * choice relies on.
 */
using System;
using System.Linq;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model.PageSetup
{
    public sealed class PageSetupModel : ActiveModel
    {
        /// <summary>
        /// Starts as the null document so that Document.PageCount can be read in the constructor
        /// before any real document is assigned.
        /// </summary>
        private DocumentModel _document = DocumentModel.NullInstance;
        private readonly LayoutSettingsModel _layoutSettings;
        private PageSettingsModel _printerPageSettings;
        private readonly WatermarkSettingsModel _watermark;
        private PrinterSettings _printerSettings;
        private int? _currentPageIndex;

        /// <summary>
        /// Calls the internal settings constructors directly, so the page settings keep their field
        /// defaults instead of the A4 portrait values that CreateDefault fills in.
        /// </summary>
        public PageSetupModel() : this(new VirtualPrinterSettings(), new PageSettingsModel(), new LayoutSettingsModel(), new WatermarkSettingsModel())
        {
        }

        public static PageSetupModel CreateDefault()
        {
            return new PageSetupModel(new VirtualPrinterSettings(), PageSettingsModel.CreateDefault(),
                                      LayoutSettingsModel.CreateDefault(), WatermarkSettingsModel.CreateDefault());
        }

        private PageSetupModel(PrinterSettings printerSettings, PageSettingsModel pageSettings, LayoutSettingsModel layoutSettings,
                              WatermarkSettingsModel watermarkSettings)
        {
            _printerSettings = printerSettings;
            _printerPageSettings = pageSettings;
            _layoutSettings = layoutSettings;
            _watermark = watermarkSettings;

            // Example: with an index of 7, a page-count drop to 3 resets the index to 0. A null
            // page count leaves a set index alone, because comparisons with a null int? are false.
            Action action = () =>
                                {
                                    if (Document.PageCount > 0 && CurrentPageIndex == null)
                                    {
                                        CurrentPageIndex = 0; // this null-check need for usability. if index was not setted in viewer, use first page
                                    }
                                    if (CurrentPageIndex != null && CurrentPageIndex >= Document.PageCount)
                                    {
                                        CurrentPageIndex = 0;
                                    }
                                };

            // Listen gets the path Document then PageCount, together with the action. The action
            // also runs once right away, so the index is consistent from construction onward.
            this.Listen((PageSetupModel m) => m.Document, d => d.PageCount, action);

            action();
        }

        public DocumentModel Document
        {
            get { return _document; }
            set
            {
                if (value == null) 
                    throw new ArgumentNullException("value");
                SetProperty(()=>Document, ref _document, value);
            }
        }

        public int? CurrentPageIndex
        {
            get { return _currentPageIndex; }
            set
            {
                // A null index is always accepted. A non-null index needs a known page count, and
                // anything outside 0..PageCount-1 (for example -1, or 5 when there are 5 pages) is
                // silently replaced by 0.
                if (value != null)
                {
                    if (Document.PageCount == null)
                        throw new ArgumentOutOfRangeException("Invalid page index: " + value);
                    if (value < 0 || value >= Document.PageCount)
                    {
                        value = 0;
                    }
                }
                SetProperty(()=>CurrentPageIndex, ref _currentPageIndex, value);
            }
        }

        public LayoutSettingsModel LayoutSettings
        {
            get { return _layoutSettings; }
        }

        public WatermarkSettingsModel Watermark
        {
            get { return _watermark; }
        }

        public PageSettingsModel PageSettings
        {
            get { return _printerPageSettings; }
            set
            {
                if (value == null) 
                    throw new ArgumentNullException("value");
                SetProperty(() => PageSettings, ref _printerPageSettings, value);
            }
        }

        public PrinterSettings PrinterSettings
        {
            get { return _printerSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                SetProperty(() => PrinterSettings, ref _printerSettings, value, OnChangePrinter);
            }
        }

        /// <summary>
        /// Create a clone of the current instance.
        /// </summary>
        /// <returns></returns>
        public PageSetupModel Clone()
        {
            // The copy shares this printer settings object, while the page, layout and watermark
            // settings are cloned. Document and CurrentPageIndex are not carried over, so the copy
            // starts with the null document and no index.
            return new PageSetupModel(
                _printerSettings,
                _printerPageSettings.Clone(),
                _layoutSettings.Clone(),
                _watermark.Clone()
                );
        }

        private void OnChangePrinter(PrinterSettings newPrinter)
        {
            PaperSize oldPaperSize = PageSettings.PaperSize;

            // A printer with no paper sizes is rejected with ArgumentException.
            if (newPrinter.PaperSizes.Count == 0)
            {
                throw new ArgumentException("Printer does not contain paper sizes defined");
            }

            // Contains uses PaperSize.Equals, so the old size is kept only when its name, units
            // and dimensions all match one entry.
            if (newPrinter.PaperSizes.Contains(oldPaperSize))
            {
                return;
            }

            // Keeps the sizes that are at least as large in both dimensions and takes the one with
            // the smallest width plus height. Example: old size 210×297, with entries 216×279 and
            // 297×420 in the same units. The first entry is shorter and drops out, so 297×420 is
            // chosen.
            var nearestSizeByDimensions = newPrinter.PaperSizes.Where(size => size.CompareTo(oldPaperSize) >= 0).OrderBy(size => size.Size.Width + size.Size.Height).FirstOrDefault();
            // With no candidate, FirstOrDefault yields default(PaperSize), whose Name is null.
            // IsEmpty is the test used to tell that case from a real match.
            if (!nearestSizeByDimensions.IsEmpty)
            {
                PageSettings.PaperSize = nearestSizeByDimensions;
                return;
            }

            // No size fits, so the size with the largest width plus height is taken; the printer
            // list is known not to be empty here.
            var biggestSize = newPrinter.PaperSizes.OrderByDescending(size => size.Size.Width + size.Size.Height).FirstOrDefault();
            PageSettings.PaperSize = biggestSize;
        }
    }
    /// <summary>
    /// Its properties have private setters, and only the constructor assigns them.
    /// </summary>
    public struct PaperSize : IComparable<PaperSize>
    {
        public PaperSize(string name, PaperSizeUnit unit, Size size)
            : this()
        {
            Name = name;
            Units = unit;
            Size = size;
        }

        public string Name { get; private set; }
        public PaperSizeUnit Units { get; private set; }
        public Size Size { get; private set; }

        /// <summary>
        /// True only when the name is null or empty and the size equals Size.Empty, which is how an
        /// unset default value is meant to be recognised.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Name) && Size == Size.Empty;

        public Size GetSizeIn()
        {
            // A Metric size is multiplied by 0.03937007874015748, which is 1/25.4. A size in any
            // other unit is returned unchanged.
            if (Units == PaperSizeUnit.Metric)
                return Size*0.03937007874015748;
            return Size;
        }

        public int CompareTo(PaperSize other)
        {
            // The other size is first put into this size's units: multiplied by 1/25.4 when it is
            // Metric, and by 25.4 otherwise.
            var otherSize = Units == other.Units
                                ? other.Size
                                : other.Units == PaperSizeUnit.Metric
                                      ? other.Size*0.03937007874015748
                                      : other.Size*25.4;
            int widthSign = Size.Width.CompareTo(otherSize.Width);
            int heightSign = Size.Height.CompareTo(otherSize.Height);
            // Returns -1 as soon as either dimension is smaller. It returns 1 when neither is
            // smaller and at least one is larger. Example: 210×297 against 216×279 gives -1, and
            // so does the reverse comparison, so neither size fits the other.
            if (heightSign != 0 || widthSign != 0)
            {
                if (heightSign < 0 || widthSign < 0)
                    return -1;
                return 1;
            }
            return 0;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (obj.GetType() != typeof (PaperSize)) return false;
            return Equals((PaperSize) obj);
        }

        public bool Equals(PaperSize other)
        {
            // Name, units and size must all match, so the same dimensions under another name or
            // unit count as unequal.
            return Equals(other.Name, Name) && Equals(other.Units, Units) && other.Size.Equals(Size);
        }

        public override int GetHashCode()
        {
            // Combines the same three fields that Equals uses, so equal sizes hash alike.
            // unchecked lets the multiplications by 397 wrap instead of throwing.
            unchecked
            {
                int result = (Name != null ? Name.GetHashCode() : 0);
                result = (result*397) ^ Units.GetHashCode();
                result = (result*397) ^ Size.GetHashCode();
                return result;
            }
        }

        public override string ToString()
        {
            // A default PaperSize returns null here.
            return Name;
        }
    }
}
