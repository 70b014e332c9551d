/*
 * Copies a report's page settings onto a printer and reports the resulting orientation and paper
 * size. Init must store the printer before ApplyPrinterSettings runs. A virtual printer, flagged
 * by IsVirtual, takes only the paper kind, a custom size and an explicit orientation. A real
 * printer also gets paper source, duplex, collate and its default orientation. Paper is chosen
 * before orientation, and the returned PrinterPageSettings reads the printer's state after all
 * changes.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Printing;
using PaperSource = System.Drawing.Printing.PaperSource;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Settings of the paper page.
    /// </summary>
    internal struct PrinterPageSettings
    {
        /// <summary>
        /// Gets a value indicating whether the paper width exceeds the paper height.
        /// </summary>
        public bool IsLandscape { get; private set; }

        /// <summary>
        /// Gets the width of the paper in hundredths of an inch.
        /// </summary>
        public float PaperWidth { get; private set; }

        /// <summary>
        /// Gets the height of the paper, in hundredths of an inch.
        /// </summary>
        public float PaperHeight { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterPageSettings"/> struct.
        /// </summary>
        /// <param name="landscape">A value indicating paper width exceeds paper height.</param>
        /// <param name="width">The width of the paper in hundredths of an inch.</param>
        /// <param name="height">The height of the paper, in hundredths of an inch.</param>
        public PrinterPageSettings(bool landscape, float width, float height)
        {
            IsLandscape = landscape;
            PaperWidth = width;
            PaperHeight = height;
        }
    }

    /// <summary>
    /// Implements <see cref="IPrinterService"/>.
    /// </summary>
    internal sealed class PrinterService : IPrinterService
    {
        /// <summary>
        /// Printer representation.
        /// </summary>
        private Printer _printer = null!;

        /// <inheritdoc />
        public void Init(Printer printer)
        {
            // ApplyPrinterSettings dereferences this field without a null check, so Init has to
            // come first.
            _printer = printer;
        }

        /// <inheritdoc />
        public PrinterPageSettings ApplyPrinterSettings(PageSettings pageSettings)
        {
            // When true, paper kinds are read through DDPaperSize, and paper source, duplex and
            // collate are left untouched.
            bool noDrawing = _printer.IsVirtual;
            // With a default paper size, the printer's paper is left as it is.
            if (!pageSettings.DefaultPaperSize)
            {
                if (pageSettings.PaperKind == System.Drawing.Printing.PaperKind.Custom)
                {
                    DDPaperSize? user = null;
                    // An empty name, the CUSTOMPAPER resource text (compared case-insensitively)
                    // or the fixed form name are all normalized to "ARCustomForm" and produce a
                    // requested size. A null name or any other name leaves user null, so only an
                    // existing custom form of that name can be chosen.
                    if (pageSettings.PaperName != null &&
                        (pageSettings.PaperName.Length == 0 ||
                        string.Compare(pageSettings.PaperName, Resources.CUSTOMPAPER, true, CultureInfo.InvariantCulture) == 0 ||
                        pageSettings.PaperName == "ARCustomForm"))
                    {
                        pageSettings.PaperName = "ARCustomForm";
                        if (noDrawing)
                        {
                            // Sizes are multiplied by 100 and rounded to the nearest integer: a
                            // width of 8.5 gives (int)(850 + 0.5) = 850, and 8.506 gives
                            // (int)(851.1) = 851.
                            user = new DDPaperSize(System.Drawing.Printing.PaperKind.Custom, "ARCustomForm", (int)(pageSettings.PaperWidth * 100.0f + 0.5f), (int)(pageSettings.PaperHeight * 100.0f + 0.5f));
                        }
                        else
                        {
                            user = new DDPaperSize(_printer.PrinterName, "ARCustomForm", pageSettings.PaperWidth, pageSettings.PaperHeight);
                        }
                    }
                    bool found = false;
                    // The first custom size whose name matches case-insensitively wins; later
                    // matches are ignored.
                    foreach (System.Drawing.Printing.PaperSize size in _printer.PaperSizes)
                    {
                        if (size.Kind == System.Drawing.Printing.PaperKind.Custom && string.Compare(size.PaperName, pageSettings.PaperName, true, CultureInfo.InvariantCulture) == 0)
                        {
                            found = true;
                            if (noDrawing)
                            {
                                if (user != null)
                                {
                                    // On the virtual path, the matched size object takes the
                                    // requested dimensions before its kind is applied.
                                    size.Width = user.Width;
                                    size.Height = user.Height;
                                }
                                _printer.PaperKind = ((DDPaperSize)size).Kind;
                            }
                            else
                            {
                                _printer.PaperSize = size;
                            }
                            // With a requested size, pageSettings already holds the right
                            // dimensions. Otherwise the stored form's size is copied back divided
                            // by 100, so 1100 becomes 11.
                            if (user != null)
                                break;
                            pageSettings.PaperWidth = size.Width / 100.0f;
                            pageSettings.PaperHeight = size.Height / 100.0f;
                            break;
                        }
                    }

                    // No stored form matched, so the requested size is applied directly; when user
                    // is null as well, the printer keeps its paper.
                    if (!found && user != null)
                    {
                        if (noDrawing)
                        {
                            _printer.PaperKind = user.Kind;
                        }
                        else
                        {
                            _printer.PaperSize = user;
                        }
                    }
                }
                else
                {
                    System.Drawing.Printing.PrinterSettings.PaperSizeCollection sizes = _printer.PaperSizes;
                    int i, count = sizes.Count;
                    // The loop stops at the first size whose kind equals the requested one,
                    // leaving i at its index; if nothing matches, i ends equal to count.
                    for (i = 0; i < count; ++i)
                    {
                        var size = sizes[i];
                        if (noDrawing)
                        {
                            if (((DDPaperSize)size).Kind != pageSettings.PaperKind)
                                continue;
                            break;
                        }
                        if (size.Kind == pageSettings.PaperKind)
                            break;
                    }
                    if (i == count)
                    {
                        // The requested kind's name is formatted into the resource message, and
                        // the error is flagged as an invalid report.
                        throw new ReportException(string.Format(Resources.ARException6, pageSettings.PaperKind.ToString())) { ErrorCode = ReportProcessingError.InvalidReport };
                    }
                    // Any exception from the printer while setting the kind is rethrown as the
                    // same report error, and the original exception is not kept.
                    try
                    {
                        if (noDrawing)
                        {
                            _printer.PaperKind = ((DDPaperSize)sizes[i]).Kind;
                        }
                        else
                        {
                            _printer.PaperKind = sizes[i].Kind;
                        }
                    }
                    catch (Exception)
                    {
                        throw new ReportException(string.Format(Resources.ARException6, pageSettings.PaperKind.ToString())) { ErrorCode = ReportProcessingError.InvalidReport };
                    }
                }
            }
            // Paper source is matched only on real printers; if no source matches, the printer's
            // current default source stays.
            if (!pageSettings.DefaultPaperSource && !noDrawing)
            {
                System.Drawing.Printing.PrinterSettings.PaperSourceCollection sources = _printer.PrinterSettings.PaperSources;
                int i, count = sources.Count;
                for (i = 0; i < count; ++i)
                {
                    if (sources[i].Kind == pageSettings.PaperSource)
                    {
                        // For custom sources the kind alone is not enough, so the source name must
                        // also match, compared with case sensitivity.
                        if (PaperSourceKind.Custom == pageSettings.PaperSource && sources[i].SourceName != pageSettings.PaperSourceName)
                            continue;
                     
                        break;
                    }
                }
                if (i != count)
                {
                    _printer.DefaultPageSettings.PaperSource = sources[i];
                }
            }
            if (!noDrawing)
            {
                // Default values leave the printer's own duplex and collate settings alone.
                if (pageSettings.Duplex != Duplex.Default)
                {
                    _printer.DefaultPageSettings.PrinterSettings.Duplex = pageSettings.Duplex;
                }
                if (pageSettings.Collate != PageSettings.PrinterCollate.Default)
                {
                    _printer.DefaultPageSettings.PrinterSettings.Collate = (pageSettings.Collate == PageSettings.PrinterCollate.Collate);
                }
            }
            // An explicit orientation applies to every printer. Otherwise a real printer takes its
            // default page's landscape setting, and a virtual one keeps its current value.
            if (pageSettings.Orientation != PageOrientation.Default)
            {
                _printer.Landscape = (pageSettings.Orientation == PageOrientation.Landscape);
            }
            else if (!noDrawing)
            {
                _printer.Landscape = _printer.DefaultPageSettings.Landscape;
            }
            // Width and height are read back from the printer, so they reflect the paper and
            // orientation set above rather than the values in pageSettings.
            return new PrinterPageSettings(_printer.Landscape, _printer.PaperWidth, _printer.PaperHeight);
        }
    }
}
