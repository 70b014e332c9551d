/*
 * Presents a System.Drawing PrinterSettings through the library's IPrinterSettings interface. Most
 * members read or write the wrapped object directly, so changes made through the adapter show up
 * in the wrapped PrinterSettings. Enum properties are converted by numeric cast, so each value
 * maps to the member with the same number. Paper sizes and paper sources are converted into new
 * library objects on every get. Page settings are wrapped once and cached.
 */
using System;
using System.Linq;
using System.Drawing.Printing;
using GrapeCity.QuaveRen.Printing;
using PaperSize = GrapeCity.QuaveRen.Printing.PaperSize;
using PaperSource = GrapeCity.QuaveRen.Printing.PaperSource;
using PaperSourceKind = GrapeCity.QuaveRen.Printing.PaperSourceKind;
using PrintRange = GrapeCity.QuaveRen.Printing.PrintRange;
using Duplex = GrapeCity.QuaveRen.Printing.Duplex;

namespace GrapeCity.QuaveRen.Win.Internal
{
	class PrinterSettingsAdapter : IPrinterSettings
	{
		/// <summary>
		/// Holds the caller's instance as given, not a copy. Every setter below writes straight
		/// into it.
		/// </summary>
		private readonly PrinterSettings _printerSettings;
		/// <summary>
		/// Stays null until DefaultPageSettings is first read. After that the same adapter is
		/// returned each time.
		/// </summary>
		private PageSettingsAdapter _pageSettings;

		/// <summary>
		/// Printer settings.
		/// </summary>
		internal PrinterSettings InternalPrinterSettings => _printerSettings;

		public PrinterSettingsAdapter(PrinterSettings printerSettings)
		{
			_printerSettings = printerSettings;
		}

		/// <inheritdoc />
		public bool CanDuplex => _printerSettings.CanDuplex;

		/// <inheritdoc />
		public bool Collate { get => _printerSettings.Collate; set => _printerSettings.Collate = value; }

		/// <inheritdoc />
		public short Copies { get => _printerSettings.Copies; set => _printerSettings.Copies = value; }

		/// <inheritdoc />
		public IPageSettings DefaultPageSettings => _pageSettings ?? (_pageSettings = new PageSettingsAdapter(_printerSettings.DefaultPageSettings));

		/// <inheritdoc />
		public Duplex Duplex { get => (Duplex)_printerSettings.Duplex; set => _printerSettings.Duplex = (System.Drawing.Printing.Duplex)value; }

		/// <inheritdoc />
		public bool IsDefaultPrinter => _printerSettings.IsDefaultPrinter;

		/// <inheritdoc />
		public bool IsPlotter => _printerSettings.IsPlotter;

		/// <inheritdoc />
		public bool IsValid => _printerSettings.IsValid;

		/// <inheritdoc />
		public int LandscapeAngle => _printerSettings.LandscapeAngle;

		/// <inheritdoc />
		public int MaximumCopies => _printerSettings.MaximumCopies;

		/// <inheritdoc />
		public int MaximumPage { get => _printerSettings.MaximumPage; set => _printerSettings.MaximumPage = value; }

		/// <inheritdoc />
		public int MinimumPage { get => _printerSettings.MinimumPage; set => _printerSettings.MinimumPage = value; }

		/// <inheritdoc />
		public PaperSize[] PaperSizes
		{
			get
			{
				// Builds a new array on each read. For example, a printer that reports 3 sizes
				// gives 3 entries, each converted by GdiConverter.ToCommon in the same order.
				var sizes = _printerSettings.PaperSizes;
				var commonSizes = new PaperSize[sizes.Count];
				for (int i = 0; i < sizes.Count; i++)
					commonSizes[i] = GdiConverter.ToCommon(sizes[i]);
				return commonSizes;
			}
		}

		/// <inheritdoc />
		public PrintRange PrintRange { get => (PrintRange)_printerSettings.PrintRange; set => _printerSettings.PrintRange = (System.Drawing.Printing.PrintRange)value; }

		/// <inheritdoc />
		public int FromPage { get => _printerSettings.FromPage; set => _printerSettings.FromPage = value; }
		/// <inheritdoc />
		public int ToPage { get => _printerSettings.ToPage; set => _printerSettings.ToPage = value; }
		/// <inheritdoc />
		public bool PrintToFile { get => _printerSettings.PrintToFile; set => _printerSettings.PrintToFile = value; }
		/// <inheritdoc />
		public string PrintFileName { get => _printerSettings.PrintFileName; set => _printerSettings.PrintFileName = value; }

		/// <inheritdoc />
		public string PrinterName { get => _printerSettings.PrinterName; set => _printerSettings.PrinterName = value; }

		/// <inheritdoc />
		public PaperSourceCollection PaperSources => new PaperSourceCollection(_printerSettings.PaperSources
			.Cast<System.Drawing.Printing.PaperSource>().Select(ps => new PaperSource((PaperSourceKind)ps.RawKind, ps.SourceName)).ToArray());

		/// <inheritdoc />
		public bool SupportsColor => _printerSettings.SupportsColor;

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Returning a constant gives every instance the same hash, so objects that Equals
			// calls equal also have equal hash codes.
			return 0;
		}

		/// <inheritdoc />
		public override bool Equals(Object obj)
		{
			// When obj is a raw PrinterSettings, the wrapped settings are compared with it. Any
			// other object, including another adapter, falls back to reference equality in
			// base.Equals.
			PrinterSettings settings = obj as PrinterSettings;
			if (settings != null)
				return _printerSettings.Equals(settings);
			return base.Equals(obj);
		}
	}
}
