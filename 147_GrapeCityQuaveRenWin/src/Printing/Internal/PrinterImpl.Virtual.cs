/*
 * SystemPrinter reports paper size from a PrintDocument's default page settings, caching that
 * value and converting it to inches. PaperWidth and PaperHeight first check printer validity, then
 * recompute inches only when the paper size has changed. If the settings are invalid, the preset
 * 11 by 8.5 inches is returned.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Win.Printing.Internal
{
	internal class SystemPrinter : PrinterImpl
	{
		private readonly PrintDocument _printDocument;

		public SystemPrinter(PrintDocument printDocument)
		{
			_printDocument = printDocument;
		}

		public override PaperSize DefaultPaperSize => _defaultPaperSize ?? (_defaultPaperSize = _printDocument.DefaultPageSettings.PaperSize);

		public override PrinterSettings.PaperSizeCollection PaperSizes => _printDocument.PrinterSettings.PaperSizes;

		#region UNITS

		/// <summary>
		/// The dirty flags start true, so the first width or height read checks validity and the
		/// first conversion computes inches.
		/// </summary>
		private bool _printerSettingsDirty = true;
		private bool _paperSizeDirty = true;
		private bool _isPrinterSettingsValid;
		private SizeF _paperSizeInch = new SizeF(11f, 8.5f);

		/// <summary>
		/// Converts hundredths of an inch to inches, for example Letter at 850 by 1100 gives 8.5 by
		/// 11. It does nothing while the settings are invalid or the size is unchanged.
		/// </summary>
		private void CalcPaperSizeInInch()
		{
			if (!_isPrinterSettingsValid || !_paperSizeDirty)
			{
				return;
			}

			_paperSizeInch = new SizeF(DefaultPaperSize.Width / 100f, DefaultPaperSize.Height / 100f);
			_paperSizeDirty = false;
		}

		public override float PaperWidth
		{
			get
			{
				EnsurePrinterSettingsValid();
				CalcPaperSizeInInch();
				return _paperSizeInch.Width;
			}
		}

		public override float PaperHeight
		{
			get
			{
				EnsurePrinterSettingsValid();
				CalcPaperSizeInInch();
				return _paperSizeInch.Height;
			}
		}

		public override PaperSize PaperSize
		{
			get
			{
				CalcPaperSizeInInch();
				return DefaultPaperSize;
			}
			set
			{
				// Marking the size dirty and clearing the cached default makes the next read
				// reload the new size and convert it again.
				_paperSizeDirty = true;
				_printDocument.DefaultPageSettings.PaperSize = value;
				_defaultPaperSize = null;
			}
		}

		private void EnsurePrinterSettingsValid()
		{
			if (!_printerSettingsDirty)
			{
				return;
			}

			// The IsValid result is read once and then kept, because the dirty flag stays false
			// after this.
			_isPrinterSettingsValid = _printDocument.PrinterSettings.IsValid;
			_printerSettingsDirty = false;
		}

		#endregion
	}
}
