/*
 * Reads and writes string settings under CurrentUser\Software\VB and VBA Program
 * Settings\FarPoint.Win.Spread.Design\Startup, creating each missing key on the way.
 * GetDesignerKey walks that chain and hands back only the writable Startup key. Each public method
 * closes that key after a single read or write. Errors are swallowed, so a failure means nothing
 * is written, or the default value is returned.
 */
using System;
using Microsoft.Win32;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    internal static class RegistryKeyHelper
    {
        /// <summary>
        /// Returns null when any step throws, for example when the registry cannot be opened for
        /// writing.
        /// </summary>
        static RegistryKey GetDesignerKey()
        {
            RegistryKey basekey = null;
            RegistryKey vbkey = null;
            RegistryKey formKey = null;
            RegistryKey designKey = null;
            RegistryKey result = null;
            try {
                basekey = Registry.CurrentUser.OpenSubKey("Software", true);

                vbkey = basekey.OpenSubKey("VB and VBA Program Settings", true);
                if (vbkey == null)
                {
                    // The key returned by CreateSubKey is discarded and the key is reopened
                    // writable on the next line.
                    basekey.CreateSubKey("VB and VBA Program Settings");
                    vbkey = basekey.OpenSubKey("VB and VBA Program Settings", true);
                }

                formKey = vbkey.OpenSubKey("FarPoint.Win.Spread.Design", true);
                if (formKey == null)
                {
                    vbkey.CreateSubKey("FarPoint.Win.Spread.Design");
                    formKey = vbkey.OpenSubKey("FarPoint.Win.Spread.Design", true);
                }

                designKey = formKey.OpenSubKey("Startup", true);

                if (designKey == null)
                {
                    formKey.CreateSubKey("Startup");
                    designKey = formKey.OpenSubKey("Startup", true);
                }
                result = designKey;
            }
            catch
            {}
            finally {
                // Intermediate keys are closed here, but designKey stays open because it is the
                // result the caller must close.
                if(vbkey!=null)
                    vbkey.Close();
                if (formKey != null)
                    formKey.Close();
            }
            return result;
        }

        public static void WriteDesignerSetting(string name, string value)
        {
            RegistryKey designKey = GetDesignerKey();
            try 
            {
                // If GetDesignerKey returned null, the resulting exception is caught, so nothing
                // is written.
                designKey.SetValue(name, value, RegistryValueKind.String);
            }
            catch { }
            finally
            {
                if(designKey!=null)
                    designKey.Close();
            }
        }

        public static string ReadDesignerSettingFromRegistry(string name, string defaultValue = "")
        {
            RegistryKey designKey = GetDesignerKey();
            object o = null;
            try { 
                // GetValue yields defaultValue when the name is absent from the key.
                o = designKey.GetValue(name, defaultValue);      
            }
            catch { }
            finally
            {
                if(designKey!=null)
                    designKey.Close();
            }
            // o stays null when the key could not be opened, so reading "X" without registry
            // access returns "".
            if (o != null) {
                return o.ToString();
            }
            return defaultValue;
        }
    }
}
