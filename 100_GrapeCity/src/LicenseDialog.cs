using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.Licenses;

/// <summary>
/// The licence dialog the licence providers show: no part holds it in the form they call, so it is
/// written from its callers (WebLicenseProvider, WinFormLicenseProvider) and LicenseResource's texts.
/// At design time it offers the about box; at run time it shows the licence details.
/// </summary>
internal class LicenseDialog : Form
{
	readonly PowerToolsLicenseProvider _provider;
	readonly Type _componentType;

	public LicenseDialog(PowerToolsLicenseProvider provider, Type componentType, ProductInfo product, PowerToolsLicense license, Assembly licenseLocation, object instance)
	{
		_provider = provider;
		_componentType = componentType;
		Text = LicenseResource.GetDialogTitle(license);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = MinimizeBox = false;
		StartPosition = FormStartPosition.CenterScreen;
		AutoSize = true;
		AutoSizeMode = AutoSizeMode.GrowAndShrink;

		var layout = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(12) };
		layout.Controls.Add(new Label { AutoSize = true, MaximumSize = new Size(420, 0), Font = new Font(DefaultFont.FontFamily, DefaultFont.Size * 1.25f), Text = LicenseResource.GetDialogHeaderText(componentType, license) });
		LicenseDialogWebLinkTarget webLinkTarget;
		layout.Controls.Add(new Label { AutoSize = true, MaximumSize = new Size(420, 0), Text = LicenseResource.GetDialogBodyText(componentType, license, out webLinkTarget) });

		var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Width = 420 };
		var okButton = new Button { Text = LicenseResource.GetDialogOKButtonText(), DialogResult = DialogResult.OK };
		buttons.Controls.Add(okButton);
		if (license.UsageMode == LicenseUsageMode.Designtime)
		{
			var aboutButton = new Button { AutoSize = true, Text = LicenseResource.GetDialogAboutButtonText() };
			aboutButton.Click += (sender, e) => _provider.ShowAboutBox(_componentType);
			buttons.Controls.Add(aboutButton);
		}
		else
		{
			layout.Controls.Add(new Label { AutoSize = true, Text = LicenseResource.GetDialogDetailHeaderText() });
			layout.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Size = new Size(420, 100), Text = LicenseResource.GetDialogDetailInfo(componentType, license, licenseLocation, instance) });
		}
		layout.Controls.Add(buttons);
		Controls.Add(layout);
		AcceptButton = okButton;
	}
}
