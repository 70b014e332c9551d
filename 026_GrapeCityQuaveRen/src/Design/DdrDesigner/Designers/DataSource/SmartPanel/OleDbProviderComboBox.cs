/*
 * Fills a combo box with the ProgIDs of OLE DB providers registered on the local machine. The
 * constructor calls GetProviderList once. That method walks every subkey under HKLM
 * Software\Classes\CLSID and keeps the ones that have an "OLE DB Provider" subkey. For each of
 * those it reads the default value of the ProgID subkey. A missing CLSID key gives an empty list,
 * and empty or repeated ProgIDs are skipped.
 */
using System;
using Microsoft.Win32;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	#region class OleDbProviderComboBox
	internal sealed class OleDbProviderComboBox : ComboBoxEx
	{
		private const string CLSIDRegistryName = @"Software\Classes\CLSID";
		private const string OLEDBProviderName = @"\OLE DB Provider";
		private const string ProgIDName = @"\ProgID";

		public OleDbProviderComboBox(IServiceProvider serviceProvider)
			:base(serviceProvider, null)
		{
			// The list is read once here, so providers registered later appear only in a newly
			// created combo box.
			Items.AddRange(GetProviderList());
		}

		private string[] GetProviderList()
		{
			RegistryKey clsidProgIDKey = Registry.LocalMachine.OpenSubKey(CLSIDRegistryName, false);
			if (null == clsidProgIDKey)
			{
				return new string[] {};
			}

			System.Collections.Generic.List<string> linuxList = new System.Collections.Generic.List<string>();
			
			string[] clsidKeys = clsidProgIDKey.GetSubKeyNames();

			foreach (string canidate in clsidKeys)
			{
				// OpenSubKey returns null when the subkey is absent, so CLSIDs that are not OLE DB
				// providers are passed over.
				if (null != clsidProgIDKey.OpenSubKey(canidate + OLEDBProviderName))
				{
					RegistryKey providerProgIDKey = clsidProgIDKey.OpenSubKey(canidate + ProgIDName);

					if (null != providerProgIDKey)
					{
						// An empty name reads the key's default value, and "as string" turns a
						// non-string value into null, which the next check skips.
						string defaultProgIDValue = providerProgIDKey.GetValue(string.Empty) as string;
						if (!string.IsNullOrEmpty(defaultProgIDValue) && !linuxList.Contains(defaultProgIDValue))
							linuxList.Add(defaultProgIDValue);
					}
				}
			}

			return linuxList.ToArray();
		}
	}
	#endregion
}
