/*
 * A window that shows the web license data read once at startup: the masked serial, the raw
 * license data, and an appSettings snippet that holds it. Two buttons copy the data or the snippet
 * to the clipboard. All text is set in the constructor, after InitializeComponent has created the
 * controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Licensing
{
	partial class MainForm : Form
	{
		/// <summary>
		/// Format template: {0} becomes the appSettings key and {1} the license data.
		/// </summary>
		const string Configuration =
			"<configuration>\r\n" +
			"\t<appSettings>\r\n" +
			"\t\t<add key=\"{0}\" value=\"{1}\" />\r\n" +
			"\t</appSettings>\r\n" +
			"</configuration>";

		public MainForm()
		{
			InitializeComponent();

			Icon = GrapeCity.Licenses.Properties.Resources.App;

			string licenseKey, licenseData;
			LicenseDataReader.GetLicenseData(out licenseKey, out licenseData);

			// If either value is missing, all three boxes show the not-licensed message and both
			// copy buttons are disabled, so that message is never copied.
			if (string.IsNullOrEmpty(licenseData) || string.IsNullOrEmpty(licenseKey))
			{
                txtWebKey.Text =
                txtWebConfig.Text =
                txtSerial.Text =
				GrapeCity.Licenses.Properties.Resources.MachineIsNotLicensed;

				btnCopyWebKey.Enabled = btnCopyWebConfig.Enabled = false;
			}
			else
			{
				txtSerial.Text = licenseKey;
				txtWebKey.Text = licenseData;
				txtWebConfig.Text = string.Format(Configuration, "QuaveRen 13 License", licenseData);

				btnCopyWebKey.Enabled = btnCopyWebConfig.Enabled = true;
			}
		}

		private void btnCopyWebKey_Click(object sender, EventArgs e)
		{
			try
			{
				Clipboard.SetText(txtWebKey.Text);
			}
			catch (System.Runtime.InteropServices.ExternalException exception)
			{
				// SetText throws ExternalException when the clipboard can't be opened; the message
				// is shown instead.
				MessageBox.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void btnCopyWebConfig_Click(object sender, EventArgs e)
		{
			try
			{
				Clipboard.SetText(txtWebConfig.Text);
			}
			catch (System.Runtime.InteropServices.ExternalException exception)
			{
				MessageBox.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
