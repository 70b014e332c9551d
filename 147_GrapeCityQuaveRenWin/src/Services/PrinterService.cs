/*
 * Maps report page settings onto a Windows printer: paper size or custom form, paper source,
 * duplex, collate, and orientation. Init must run before ApplyPrinterSettings, since every step
 * reads the Printer stored there. A virtual printer takes a separate branch that uses DDPaperSize
 * kinds and skips paper source, duplex, and collate. The method returns the orientation and paper
 * size the printer ends up with, and throws ReportException when a standard paper kind is not
 * available.
 */
using System;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Win.Internal;
using GrapeCity.QuaveRen.Win.Printing;

namespace GrapeCity.QuaveRen.Win.Services
{
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class PrinterService : IWinPrinterService
	{

		private Printer _printer;

		public PrinterService()
		{
            var dummy1 = typeof(Metafile).AssemblyQualifiedName;
		}

		public void Init(IWinPrinter winPrinter)
		{
			// A printer of any other type leaves _printer null.
			_printer = winPrinter as Printer;
		}

		public PrinterPageSettings ApplyPrinterSettings(PageSettings pageSettings)
		{
            var _ddEPSCustom = _printer.IsVirtual;

			if (!pageSettings.DefaultPaperSize)
			{
				if (pageSettings.PaperKind == PaperKind.Custom)
				{
					DDPaperSize customSize = null;

					// An empty name, the localized custom-paper name compared case-insensitively,
					// or "ARCustomForm" are all normalized to "ARCustomForm", and a size is built
					// for them. For a virtual printer the size is in hundredths of an inch, so 8.5
					// inches becomes 850.
					if (pageSettings.PaperName != null &&
						(pageSettings.PaperName.Length == 0 ||
						String.Compare(pageSettings.PaperName, PrintingResources.CUSTOMPAPER, true, System.Globalization.CultureInfo.InvariantCulture) == 0 ||
						pageSettings.PaperName == "ARCustomForm"))
					{
						pageSettings.PaperName = "ARCustomForm";

						if (_ddEPSCustom)
							customSize = new DDPaperSize(System.Drawing.Printing.PaperKind.Custom, "ARCustomForm",
								(int)(pageSettings.PaperWidth * 100f + 0.5f), (int)(pageSettings.PaperHeight * 100f + 0.5f));
						else
							customSize = new DDPaperSize(_printer.PrinterName, "ARCustomForm", pageSettings.PaperWidth, pageSettings.PaperHeight);
					}

					bool found = false;

					// Custom paper sizes are matched by name. When no custom size was built, the
					// page settings instead take the matched paper's dimensions, converted from
					// hundredths of an inch to inches.
					foreach (System.Drawing.Printing.PaperSize paperSize in _printer.PaperSizes)
					{
						if (paperSize.Kind == System.Drawing.Printing.PaperKind.Custom)
						{
							if (String.Compare(paperSize.PaperName, pageSettings.PaperName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
							{
								found = true;
								if (_ddEPSCustom)
								{
									if (customSize != null)
									{
										paperSize.Width = customSize.Width;
										paperSize.Height = customSize.Height;
									}
									_printer.PaperKind = ((DDPaperSize)paperSize).Kind;
								}
								else
								{
									_printer.PaperSize = paperSize;
								}

								if (customSize != null)
									break;

								pageSettings.PaperWidth = paperSize.Width / 100f;
								pageSettings.PaperHeight = paperSize.Height / 100f;
								break;
							}
						}
					}

					// An unmatched custom form is applied directly, as a kind on virtual printers
					// or as a paper size otherwise.
					if (!found && customSize != null)
					{
						if (_ddEPSCustom)
						{
							_printer.PaperKind = customSize.Kind;
						}
						else
						{
							_printer.PaperSize = customSize;
						}

					}
				}
				else
				{
					var paperSizes = _printer.PaperSizes;
					int paperSizesCount = paperSizes.Count;
					int i;

					// A linear search for the requested kind; if the loop ends with i equal to the
					// count, no match was found and ReportException is thrown.
					for (i = 0; i < paperSizesCount; ++i)
					{
						var paperSize = paperSizes[i];

						if (_ddEPSCustom)
						{
							if (((DDPaperSize)paperSize).Kind != pageSettings.PaperKind.ToGdi())
								continue;
						}
						else
						{
							if (paperSize.Kind.ToCommon() != pageSettings.PaperKind)
								continue;
						}

						break;
					}

					if (i != paperSizesCount)
					{
						try
						{
							if (_ddEPSCustom)
							{
								_printer.PaperKind = ((DDPaperSize)paperSizes[i]).Kind;
							}
							else
							{
								_printer.PaperKind = paperSizes[i].Kind;
							}
						}
						catch (Exception)
						{
							throw new ReportException(
								string.Format(PrintingResources.PrinterNotSupportException,
									pageSettings.PaperKind.ToString()))
							{ ErrorCode = ReportProcessingError.PrinterNotSupported };
						}
					}
					else
					{
						throw new ReportException(
							string.Format(PrintingResources.PrinterNotSupportException,
								pageSettings.PaperKind.ToString())) {ErrorCode = ReportProcessingError.PrinterNotSupported};
					}
				}

			}

			if (!pageSettings.DefaultPaperSource && !_ddEPSCustom)
			{
				var paperSources = _printer.PrinterSettings.PaperSources;
				int paperSourcesCount = paperSources.Count;
				int i;

				for (i = 0; i < paperSourcesCount; ++i)
				{
					// For source value 257 the source name must match as well; every other value
					// matches on kind alone.
					if ((paperSources[i].Kind.ToCommon() == pageSettings.PaperSource) &&
						((257 != (int)pageSettings.PaperSource) || (paperSources[i].SourceName == pageSettings.PaperSourceName)))
						break;
				}

				if (i != paperSourcesCount)
				{
					_printer.DefaultPageSettings.PaperSource = paperSources[i];
				}
			}

			if (!_ddEPSCustom)
			{
				// Duplex is applied only when its value is not -1, and collate only when it is
				// set.
				if ((int)pageSettings.Duplex != -1)
				{
					_printer.DefaultPageSettings.PrinterSettings.Duplex = pageSettings.Duplex.ToGdi();
				}

				if (pageSettings.Collate != PageSettings.PrinterCollate.NotSet)
				{
					_printer.DefaultPageSettings.PrinterSettings.Collate = pageSettings.Collate == PageSettings.PrinterCollate.True;
				}
			}

			// With no explicit orientation, a non-virtual printer takes the landscape flag of its
			// default page settings.
			if ((int)pageSettings.Orientation != -1)
			{
				_printer.Landscape = pageSettings.Orientation == Document.Section.PageOrientation.Landscape;
			}
			else if (!_ddEPSCustom)
			{
				_printer.Landscape = _printer.DefaultPageSettings.Landscape;
			}
            
            return new PrinterPageSettings(_printer.Landscape,_printer.PaperWidth, _printer.PaperHeight);
		}

        public bool IsLandscape(PageSettings pageSettings)
	    {
	        // Returns the printer's current orientation regardless of the page settings passed in.
	        return (_printer.Landscape);
	    }
	}
}
