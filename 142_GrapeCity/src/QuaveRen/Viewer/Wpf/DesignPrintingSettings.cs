using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
	/// <summary>
	/// Describes printing settings in Designer.
	/// </summary>
	public class DesignPrintingSettings
	{
		/// <summary>Gets the default settings.</summary>
		public static DesignPrintingSettings Default = PrintingSettings.ShowPrintDialog | PrintingSettings.ShowPrintProgressDialog | PrintingSettings.UsePrintingThread;

		/// <summary>
		/// Gets or sets a value indicating whether to show the Print dialog.
		/// </summary>
		[DefaultValue(true)]
		[DescriptionKey("Desc_PrintingSettings_ShowPrintDialog")]
		public bool ShowPrintDialog { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to show the Printing Progress dialog.
		/// </summary>
		[DefaultValue(true)]
		[DescriptionKey("Desc_PrintingSettings_ShowPrintProgressDialog")]
		public bool ShowPrintProgressDialog { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to use a separate thread for printing.
		/// </summary>
		[DefaultValue(true)]
		[DescriptionKey("Desc_PrintingSettings_UsePrintingThread")]
		public bool UsePrintingThread { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether print dialogs from standard print model should be used instead of QuaveRen print dialog.
		/// </summary>
		[DefaultValue(false)]
		[DescriptionKey("Desc_PrintingSettings_UseStandardDialog")]
		public bool UseStandardDialog { get; set; }

		/// <summary>
		/// The implicit operator of type <see cref="PrintingSettings"/>. 
		/// </summary>
		public static implicit operator DesignPrintingSettings(PrintingSettings printingSettings)
		{
			// Each property is true only when its own bit is set in the flag value, so bits
			// outside these four flags are dropped on conversion and do not survive a round trip
			// back to PrintingSettings.
			return new DesignPrintingSettings
			{
				ShowPrintDialog = (printingSettings & PrintingSettings.ShowPrintDialog) != 0,
				ShowPrintProgressDialog = (printingSettings & PrintingSettings.ShowPrintProgressDialog) != 0,
				UsePrintingThread = (printingSettings & PrintingSettings.UsePrintingThread) != 0,
				UseStandardDialog = (printingSettings & PrintingSettings.UseStandardDialog) != 0
			};
		}

		/// <summary>
		/// The implicit operator of type <see cref="PrintingSettings"/>. 
		/// </summary>
		public static implicit operator PrintingSettings(DesignPrintingSettings designPrintingSettings)
		{
			// Starts with no flags set, so a settings object with all four properties false
			// converts to zero rather than to the defaults.
			PrintingSettings printingSettings = 0;
			if (designPrintingSettings.ShowPrintDialog)
			{
				printingSettings |= PrintingSettings.ShowPrintDialog;
			}
			if (designPrintingSettings.ShowPrintProgressDialog)
			{
				printingSettings |= PrintingSettings.ShowPrintProgressDialog;
			}
			if (designPrintingSettings.UsePrintingThread)
			{
				printingSettings |= PrintingSettings.UsePrintingThread;
			}
			if (designPrintingSettings.UseStandardDialog)
			{
				printingSettings |= PrintingSettings.UseStandardDialog;
			}
			// For example, the Default settings convert back to ShowPrintDialog,
			// ShowPrintProgressDialog and UsePrintingThread combined, with UseStandardDialog left
			// clear. A null argument fails when its first property is read.
			return printingSettings;
		}
	}
}
