/*
 * Presents the PrintingSettings flags as four separate boolean properties with resource-based
 * display names, so each flag can be edited individually. Implicit conversions go both ways: flags
 * to object by testing each flag, and object to flags by combining the set properties.
 */
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
	public class DesignPrintingSettings
	{
		/// <summary>
		/// Built through the implicit conversion, so UseStandardDialog is false, matching the
		/// DefaultValue attributes below.
		/// </summary>
		public static DesignPrintingSettings Default = PrintingSettings.ShowPrintDialog | PrintingSettings.ShowPrintProgressDialog | PrintingSettings.UsePrintingThread;

		[System.ComponentModel.DefaultValue(true)]
		[DisplayNameFromResourceAttribute("Desc_PrintingSettings_ShowPrintDialog")]
		public bool ShowPrintDialog { get; set; }

		[System.ComponentModel.DefaultValue(true)]
		[DisplayNameFromResourceAttribute("Desc_PrintingSettings_ShowPrintProgressDialog")]
		public bool ShowPrintProgressDialog { get; set; }

		[System.ComponentModel.DefaultValue(true)]
		[DisplayNameFromResourceAttribute("Desc_PrintingSettings_UsePrintingThread")]
		public bool UsePrintingThread { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		[DisplayNameFromResourceAttribute("Desc_PrintingSettings_UseStandardDialog")]
		public bool UseStandardDialog { get; set; }

		/// <summary>
		/// Only these four flags are read, so any other bits in the source are lost when converting
		/// back.
		/// </summary>
		public static implicit operator DesignPrintingSettings(PrintingSettings printingSettings)
		{
			return new DesignPrintingSettings
					   {
						   ShowPrintDialog = printingSettings.HasFlag(PrintingSettings.ShowPrintDialog),
						   ShowPrintProgressDialog = printingSettings.HasFlag(PrintingSettings.ShowPrintProgressDialog),
						   UsePrintingThread = printingSettings.HasFlag(PrintingSettings.UsePrintingThread),
						   UseStandardDialog = printingSettings.HasFlag(PrintingSettings.UseStandardDialog)
					   };
		}

		public static implicit operator PrintingSettings(DesignPrintingSettings designPrintingSettings)
		{
			// Starts from None, so a settings object with every property false converts to None.
			var printingSettings = PrintingSettings.None;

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

			return printingSettings;
		}
	}
}
