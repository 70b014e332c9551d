using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// Whether a control is hosted by a forms designer (Visual Studio's), read by the Designer control before it
	/// loads its report library. Written from its caller (Designer.cs).
	/// </summary>
	internal static class ControlExtension
	{
		public static bool IsInDesignMode(Control control)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				return true;
			for (var c = control; c != null; c = c.Parent)
			{
				if (c.Site != null && c.Site.DesignMode)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// The Designer's open-report dialog with its extra ways to open a file (the "open as library" choice).
	/// Written from its caller (Designer.Reports.cs): the extra choices need the Windows file dialog's customization
	/// interface, which Windows Forms doesn't offer; this shows the plain dialog, and <c>selectedIndex</c> stays -1
	/// (no extra choice: the file opens as a report).
	/// </summary>
	internal static class OpenFileDialogExtension
	{
		public static DialogResult ShowDialog(this OpenFileDialog dialog, IWin32Window owner, string[] openAsItems, out int selectedIndex)
		{
			selectedIndex = -1;
			return dialog.ShowDialog(owner);
		}

		/// <summary>
		/// The open dialog with a control of the caller's below the file list (the map designer's ESRI file choice
		/// with its quality slider: MapDesigner.EmbedFromEsriFile, LayerDataPages). Hosting a control inside the
		/// file dialog needs the same Windows customization interface; this shows the plain dialog, and the control
		/// keeps its starting value, which the caller reads after OK.
		/// </summary>
		public static DialogResult ShowDialog(this OpenFileDialog dialog, IWin32Window owner, Control customControl)
		{
			return dialog.ShowDialog(owner);
		}
	}
}
