/*
 * Exposes the PrintingSettings flag enum as four boolean properties, with display names read from
 * resources, so each flag can be edited on its own. Implicit conversions run in both directions.
 * Each property corresponds to exactly one flag, so a round trip keeps those four flags and drops
 * any other bits.
 */
using System.ComponentModel;
using GrapeCity.Viewer.Common;
namespace GrapeCity.QuaveRen.Viewer.Wpf
{
  /// <summary>
  /// Represents printing settings of the <see cref="ReportViewer"/>.
  /// </summary>
  public class DesignPrintingSettings
  {
    /// <summary>
    /// Default printing settings of the <see cref="ReportViewer"/>.
    /// </summary>
    public static DesignPrintingSettings Default = PrintingSettings.ShowPrintDialog | PrintingSettings.ShowPrintProgressDialog | PrintingSettings.UsePrintingThread;
    /// <summary>
    /// Show print dialog.
    /// </summary>
    [DisplayNameFromResource(nameof(WpfResources.Desc_PrintingSettings_ShowPrintDialog))]
    [DefaultValue(true)]
    public bool ShowPrintDialog
    {
      get;
      set;
    }
    /// <summary>
    /// Show print progress dialog.
    /// </summary>
    [DefaultValue(true)]
    [DisplayNameFromResource(nameof(WpfResources.Desc_PrintingSettings_ShowPrintProgressDialog))]
    public bool ShowPrintProgressDialog
    {
      get;
      set;
    }
    /// <summary>
    /// Use separate thread for printing.
    /// </summary>
    [DisplayNameFromResource(nameof(WpfResources.Desc_PrintingSettings_UsePrintingThread))]
    [DefaultValue(true)]
    public bool UsePrintingThread
    {
      get;
      set;
    }
    /// <summary>
    /// Use standard print dialog.
    /// </summary>
    [DisplayNameFromResource(nameof(WpfResources.Desc_PrintingSettings_UseStandardDialog))]
    [DefaultValue(false)]
    public bool UseStandardDialog
    {
      get;
      set;
    }
    /// <summary>
    /// Each property is true when its bit is set, e.g. ShowPrintDialog | UsePrintingThread yields
    /// true, false, true, false for the four properties in declaration order.
    /// </summary>
    public static implicit operator DesignPrintingSettings(PrintingSettings printingSettings)
    {
      return new DesignPrintingSettings
      {
        ShowPrintDialog = (printingSettings & PrintingSettings.ShowPrintDialog) != 0,
        ShowPrintProgressDialog = (printingSettings & PrintingSettings.ShowPrintProgressDialog) != 0,
        UsePrintingThread = (printingSettings & PrintingSettings.UsePrintingThread) != 0,
        UseStandardDialog = (printingSettings & PrintingSettings.UseStandardDialog) != 0
      };
    }
    public static implicit operator PrintingSettings(DesignPrintingSettings designPrintingSettings)
    {
      // Starts from None and ORs in one flag per true property, so an instance with all four false
      // converts to None.
      var ret = PrintingSettings.None;
      if (designPrintingSettings.ShowPrintDialog)
      {
        ret |= PrintingSettings.ShowPrintDialog;
      }
      if (designPrintingSettings.ShowPrintProgressDialog)
      {
        ret |= PrintingSettings.ShowPrintProgressDialog;
      }
      if (designPrintingSettings.UsePrintingThread)
      {
        ret |= PrintingSettings.UsePrintingThread;
      }
      if (designPrintingSettings.UseStandardDialog)
      {
        ret |= PrintingSettings.UseStandardDialog;
      }
      return ret;
    }
  }
}
