/*
 * Fills a combo box with OLE DB provider ProgIDs that it reads from the local machine registry
 * when the control is constructed. A CLSID subkey adds an entry only when it has both an "OLE DB
 * Provider" subkey and a ProgID subkey. The entry is the ProgID key's default value, and empty
 * names, duplicates and names starting with "msdasql." in any letter case are skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal sealed class OleDbProviderComboBox : ComboBoxEx
    {
        private const string CLSIDRegistryName = @"Software\Classes\CLSID";
        private const string OLEDBProviderName = @"\OLE DB Provider";
        private const string ProgIDName = @"\ProgID";

        public OleDbProviderComboBox(IServiceProvider serviceProvider) : base(serviceProvider, null)
        {
            Items.AddRange(GetProviderList());
        }

        private string[] GetProviderList()
        {
            RegistryKey clsIdKey = Registry.LocalMachine.OpenSubKey(CLSIDRegistryName);
            // If the CLSID key cannot be opened, the combo box starts with no items instead of
            // failing.
            if (clsIdKey is null)
                return new string[0];

            List<string> providers = new List<string>();
            foreach (string key in clsIdKey.GetSubKeyNames())
            {
                // Only the presence of this marker subkey is tested; its contents are not read.
                if (clsIdKey.OpenSubKey($@"{key}{OLEDBProviderName}") is null)
                    continue;

                RegistryKey providerIdKey = clsIdKey.OpenSubKey($@"{key}{ProgIDName}");
                if (providerIdKey is null)
                    continue;

                // An empty value name reads the key's default value, which holds the ProgID text.
                string providerName = (string)providerIdKey.GetValue("");
                if (string.IsNullOrEmpty((string)providerName) ||
                    providers.Contains(providerName) ||
                    providerName.StartsWith("msdasql.", StringComparison.InvariantCultureIgnoreCase))
                    continue;

                providers.Add(providerName);
            }
            return providers.ToArray();
        }
    }
}
