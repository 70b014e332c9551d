using System;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
	/// <summary>
	/// Information for building divider.
	/// </summary>
	internal class QrCodeDividerCapacity
	{
		/// <summary>
		/// Bits quantity in code.
		/// </summary>
		internal int DataBits { get; set; } 
		/// <summary>
		/// Quantity of digital values in code.
		/// </summary>
		internal int DigitalQuantity { get; set; }
		/// <summary>
		/// Quantity of symbols.
		/// </summary>
		internal int SymbolsQuantity { get; set; }
		/// <summary>
		/// Quantity of binary.
		/// </summary>
		internal int BinaryQuantity { get; set; }
		/// <summary>
		/// Quantity of kanji.
		/// </summary>
		internal int KanjiQuantity { get; set; }
	}
	/// <summary>
	/// General settings of QR code divider .
	/// </summary>
	internal class QrCodeDividerSettings
	{
		/// <summary>
		/// Creates new instance of QrCodeDividerGeneralSettings class.
		/// </summary>
		internal QrCodeDividerSettings()
		{

		}
		/// <summary>
		/// Copies settings from the parameter.
		/// </summary>
		/// <param name="sourceItem">Settings for copying.</param>
		internal QrCodeDividerSettings(QrCodeDividerSettings sourceItem)
		{
			// A null source throws. Capacity is copied into a new object so later edits do not
			// reach the source, which must have a non-null Capacity.
			if (sourceItem == null)
			{
				throw new Exception("Argument do not correct!");
			}
			Level = sourceItem.Level;
			Version = sourceItem.Version;
			Capacity = new QrCodeDividerCapacity
			{
				DataBits = sourceItem.Capacity.DataBits,
				DigitalQuantity = sourceItem.Capacity.DigitalQuantity,
				KanjiQuantity = sourceItem.Capacity.KanjiQuantity,
				SymbolsQuantity = sourceItem.Capacity.SymbolsQuantity,
				BinaryQuantity = sourceItem.Capacity.BinaryQuantity
			};
		}
		/// <summary>
		/// Error level.
		/// </summary>
		internal QRCodeErrorLevel Level { get; set; }
		/// <summary>
		/// Version.
		/// </summary>
		internal QrCodeVersion Version { get; set; }
		/// <summary>
		/// Code capacity.
		/// </summary>
		internal QrCodeDividerCapacity Capacity { get; set; }
		/// <summary>
		/// Checks if settings is not empty.
		/// </summary>
		/// <returns>Settings is not empty.</returns>
		internal bool IsFilled()
		{
			// Returns false only when all four quantities are positive; any zero or negative
			// quantity gives true.
			if (Capacity.BinaryQuantity > 0 && Capacity.DigitalQuantity > 0 && Capacity.KanjiQuantity > 0 && Capacity.SymbolsQuantity > 0)
			{
				return false;
			}
			return true;
		}
	}
}
