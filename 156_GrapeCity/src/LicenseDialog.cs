/*
 * Decides whether to show a license dialog and whether to end the process. CheckLicense takes the
 * design-time license when the host process is a designer and the run-time license otherwise, then
 * evaluates it into an activation state. When IsLicenseValid returns true, it shows the shared
 * dialog. Outside the designer, any state other than product or trial activation then exits the
 * process. The dialog is kept in a static field, so once it exists later calls show nothing.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

internal class LicenseProduct : ProductInfo2
{
	public override Guid ProductId => new Guid("f0c04887-3dea-4022-be6a-3612543cf709");

	public override string ProductName => "InputManPlus for Windows Forms 12.0J";

	public override Version ProductVersion => new Version(1, 0);
}

internal class LicenseGuard
{
	private static LicenseDialog2<LicenseProduct> _dialog;

	internal static void CheckLicense(Type type)
	{
		// Stays NoLicense when licenseData is null, because Evaluate is then skipped.
		ActivationState activationState = ActivationState.NoLicense;
		CalendarGrid<LicenseProduct> licenseData = IsDesigner() ? GcLicenseManager<LicenseProduct>.DesignTimeLicense : GcLicenseManager<LicenseProduct>.RunTimeLicense;
		string errmsg = "";
		licenseData?.Evaluate(out activationState, out errmsg);
		if (IsLicenseValid(activationState, licenseData))
		{
			string entryAssemblyName = GcLicenseManager<LicenseProduct>.GetEntryAssemblyName(licenseData.Product);
			ShowDialog(type, new LicenseProduct(), licenseData, entryAssemblyName);
			// Outside the designer the dialog is modeless, so Exit runs right after Show returns.
			if (IsClosed(activationState))
			{
				CloseApplication();
			}
		}
	}

	public static void ShowAboutBox()
	{
		using AboutDialog aboutDialog = new AboutDialog();
		aboutDialog.ShowDialog();
	}

	private static void ShowDialog(Type type, LicenseProduct product, CalendarGrid<LicenseProduct> licenseData, string entryAssemblyName)
	{
		if (_dialog == null)
		{
			// Created once per process, with ShowAboutBox passed as its callback.
			_dialog = new LicenseDialog2<LicenseProduct>(product, licenseData, ShowAboutBox);
		}
		if (IsDesigner())
		{
			// Modal in the designer, so the call blocks until the dialog closes.
			_dialog.ShowDialog();
			return;
		}
		_dialog.StartPosition = FormStartPosition.CenterScreen;
		_dialog.Show();
		_dialog.Activate();
	}

	private static bool IsLicenseValid(ActivationState act, ILicenseStatus<LicenseProduct> licenseData)
	{
		// Once the dialog exists this returns false, so it shows at most once per process.
		if (act == ActivationState.ProductActivated || _dialog != null)
		{
			return false;
		}
		// For a trial whose base date is today, a non-empty machine name that differs from
		// LicenseType, ignoring case, suppresses the dialog. For example, "PC1" and "pc1" count as
		// equal.
		if (licenseData.IsTrial && act == ActivationState.TrialActivated && licenseData.BaseDate == DateTime.Today)
		{
			string machineName = LicenseResource.GetMachineName();
			if (!string.IsNullOrEmpty(machineName) && StringComparer.OrdinalIgnoreCase.Compare(machineName, licenseData.LicenseType) != 0)
			{
				return false;
			}
		}
		return true;
	}

	private static bool IsClosed(ActivationState act)
	{
		// Only ProductActivated and TrialActivated keep the application running.
		if (act != ActivationState.ProductActivated && act != ActivationState.TrialActivated)
		{
			return !IsDesigner();
		}
		return false;
	}

	private static void CloseApplication()
	{
		Environment.Exit(0);
	}

	private static bool IsDesigner()
	{
		// The names "devenv" and "DesignToolsServer" count as the designer; the comparison is
		// ordinal and case-sensitive.
		if (string.CompareOrdinal(System.Diagnostics.Process.GetCurrentProcess().ProcessName, "devenv") == 0)
		{
			return true;
		}
		return string.CompareOrdinal(System.Diagnostics.Process.GetCurrentProcess().ProcessName, "DesignToolsServer") == 0;
	}
}
