/*
 * Holds the caller's print options and converts them to and from the native print dialog
 * structure. CreatePrintDlgSettings fills the structure from PrinterSettings and the active page
 * settings, and sets flags from the Allow and Show options. It also creates PrinterSettingsTemp as
 * the dialog's working clone and caches the default paper source of every installed printer.
 * UpdatePrinterSettings runs after the user confirms and writes devmode, device names, range,
 * print-to-file, copies and collation back. CustomPrintDialog reads and updates the PaperSources
 * cache while the dialog is open.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing.Printing;
using System.Linq;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal class PrintDialogSettings
	{
		private const int PrintRangeMask = 0x400003;
		private const int PD_ALLPAGES = 0x0;
		private const int PD_PAGENUMS = 0x2;
		private const int PD_NOSELECTION = 0x4;
		private const int PD_NOPAGENUMS = 0x8;
		private const int PD_COLLATE = 0x10;
		private const int PD_PRINTTOFILE = 0x20;
		private const int PD_USEDEVMODECOPIESANDCOLLATE = 0x40000;
		private const int PD_DISABLEPRINTTOFILE = 0x80000;
		private const int PD_NONETWORKBUTTON = 0x200000;

		private PrintDocument _document;
		private PrinterSettings _printerSettings;
		/// <summary>
		/// A working copy edited by the dialog hook; each CreatePrintDlgSettings call replaces it.
		/// </summary>
		public PrinterSettings PrinterSettingsTemp { get; set; }

		public bool AllowSomePages { get; set; }
		public bool AllowSelection { get; set; }
		public bool ShrinkOutputToFitOnOnePage { get; set; }
		public bool AllowPrintToFile { get; set; }
		public bool ShowNetwork { get; set; }
		public bool PrintToFile { get; set; }

		/// <summary>
		/// A concurrent dictionary because Parallel.ForEach fills it from several threads; keys are
		/// printer names.
		/// </summary>
		internal readonly ConcurrentDictionary<string, PaperSource> PaperSources = new ConcurrentDictionary<string, PaperSource>();

		public PrinterSettings PrinterSettings
		{
			get => _printerSettings ?? (_printerSettings = new PrinterSettings());
			set
			{
				// Assigning the current instance does nothing; a different instance detaches the
				// Document, so PageSettings falls back to the printer defaults.
				if (value == PrinterSettings) return;
				_printerSettings = value;
				_document = null;
			}
		}

		public PrintDocument Document
		{
			get => _document;
			set
			{
				_document = value;
				// The document's own printer settings are adopted, and null yields a fresh default
				// instance.
				_printerSettings = _document == null ? new PrinterSettings() : _document.PrinterSettings;
			}
		}

		private PageSettings PageSettings => Document != null ? Document.DefaultPageSettings : PrinterSettings.DefaultPageSettings;

		internal NativePrintApi.PrintDlgStruct CreatePrintDlgSettings()
		{
			var dlgSettings = NativePrintApi.CreatePrintDlgSettings();
			dlgSettings.DevMode = PageSettings != null
				? PrinterSettings.GetHdevmode(PageSettings)
				: PrinterSettings.GetHdevmode();
			dlgSettings.DevNames = PrinterSettings.GetHdevnames();
			dlgSettings.MinPage = (short) PrinterSettings.MinimumPage;
			dlgSettings.MaxPage = (short) PrinterSettings.MaximumPage;
			// Coerce clamps a page into [MinPage, MaxPage]; for example, with 1..10 a FromPage of
			// 15 becomes 10.
			Func<short, short> Coerce = page => (short)Math.Min(dlgSettings.MaxPage, Math.Max(page, dlgSettings.MinPage));
			if (PrinterSettings.PrintRange == PrintRange.AllPages)
			{
				dlgSettings.FromPage = dlgSettings.MinPage;
				dlgSettings.ToPage = dlgSettings.MaxPage;
			}
			else if (PrinterSettings.PrintRange == PrintRange.SomePages)
			{
				// A page value of 0 counts as unset and maps to the end of the allowed range
				// instead of being clamped.
				dlgSettings.FromPage = (short) PrinterSettings.FromPage == 0 ? dlgSettings.MinPage : Coerce((short) PrinterSettings.FromPage);
				dlgSettings.ToPage = (short) PrinterSettings.ToPage == 0 ? dlgSettings.MaxPage : Coerce((short) PrinterSettings.ToPage);
			}
			dlgSettings.Copies = PrinterSettings.Copies;
			if (PrinterSettings.Collate)
				dlgSettings.Flags |= PD_COLLATE;
			// PD_ALLPAGES is zero, so OR-ing it leaves the flags unchanged.
			if (PrinterSettings.PrintRange == PrintRange.AllPages)
				dlgSettings.Flags |= PD_ALLPAGES;
			else if (PrinterSettings.PrintRange == PrintRange.SomePages)
				dlgSettings.Flags |= PD_PAGENUMS;
			if (!AllowSelection)
				dlgSettings.Flags |= PD_NOSELECTION;
			if (!AllowSomePages)
				dlgSettings.Flags |= PD_NOPAGENUMS;
			if (!AllowPrintToFile)
				dlgSettings.Flags |= PD_DISABLEPRINTTOFILE;
			if (!ShowNetwork)
				dlgSettings.Flags |= PD_NONETWORKBUTTON;
			if (PrintToFile)
				dlgSettings.Flags |= PD_PRINTTOFILE;

			// The clone's page settings are repointed at the clone so edits reach the copy rather
			// than the caller's settings; the devmode just built is then applied to it.
			PrinterSettingsTemp = (PrinterSettings) PrinterSettings.Clone();
			PrinterSettingsTemp.DefaultPageSettings.PrinterSettings = PrinterSettingsTemp;
			PrinterSettingsTemp.SetHdevmode(dlgSettings.DevMode);
			PaperSources.Clear();
			// Printers that are not valid are skipped, and TryAdd keeps the first entry for any
			// name.
			Parallel.ForEach(PrinterSettings.InstalledPrinters.Cast<string>().ToList(), printerName =>
			{
				var settings = new PrinterSettings();
				settings.PrinterName = printerName;
				if (!settings.IsValid) return;
				PaperSources.TryAdd(printerName, settings.DefaultPageSettings.PaperSource);
			});
			// The current printer's entry is overwritten with the source from the prepared devmode
			// rather than the printer default.
			PaperSources[PrinterSettingsTemp.PrinterName] = PrinterSettingsTemp.DefaultPageSettings.PaperSource;

			return dlgSettings;
		}

		internal void UpdatePrinterSettings(NativePrintApi.PrintDlgStruct pdlg)
		{
			var hDevMode = pdlg.DevMode;
			var hDevNames = pdlg.DevNames;

			PrinterSettings.SetHdevmode(hDevMode);
			PrinterSettings.SetHdevnames(hDevNames);
			if (PageSettings != null)
			{
				PageSettings.SetHdevmode(hDevMode);
				// The paper size comes from PrinterSettingsTemp, the copy the Properties dialog
				// edited, and the source comes from the cache entry for the finally chosen
				// printer.
				PageSettings.PaperSize = PrinterSettingsTemp.DefaultPageSettings.PaperSize;
				if (PaperSources.ContainsKey(PrinterSettings.PrinterName))
					PageSettings.PaperSource = PaperSources[PrinterSettings.PrinterName];
			}
			// Only the range bits of the returned flags are kept and cast directly to PrintRange.
			PrinterSettings.PrintRange = (PrintRange)(pdlg.Flags & PrintRangeMask);
			PrintToFile = (pdlg.Flags & PD_PRINTTOFILE) != 0;
			PrinterSettings.PrintToFile = PrintToFile;
			if (AllowSomePages)
			{
				PrinterSettings.FromPage = pdlg.FromPage;
				PrinterSettings.ToPage = pdlg.ToPage;
			}
			// When this flag is returned, copies and collation are in the devmode already applied
			// by SetHdevmode above, so nothing more is copied.
			var useDevModeCopiesAndCollate = (pdlg.Flags & PD_USEDEVMODECOPIESANDCOLLATE) != 0;
			if (useDevModeCopiesAndCollate)
				return;

			var vistaOrLater = Environment.OSVersion.Version.Major >= 6;
			if (vistaOrLater)
			{
				PrinterSettings.Copies = pdlg.Copies;
				PrinterSettings.Collate = (pdlg.Flags & PD_COLLATE) == PD_COLLATE;
				return;
			}

			// Otherwise the copies are read from a devmode-built PrinterSettings and the larger
			// count is kept; for example, 1 from the dialog and 3 from the devmode gives 3.
			// Collation is not updated on this path.
			var settings = new PrinterSettings();
			settings.SetHdevmode(hDevMode);
			settings.SetHdevnames(hDevNames);
			PrinterSettings.Copies = Math.Max(pdlg.Copies, settings.Copies);
		}
	}
}
