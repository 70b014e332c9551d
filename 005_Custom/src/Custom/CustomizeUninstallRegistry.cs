/*
 * Redirects a product's Windows uninstall entry to a copied setup executable and later undoes part
 * of that change. CustomizeUninstall copies the setup exe into the install folder as Uninstall.exe
 * and points the product's Uninstall registry values at it. CleanupCustomizedUninstall deletes
 * that copy and the DisplayIcon value. Both actions read PRODUCT_CODE and INSTALL_LOCATION from
 * CustomActionData, and the install locations must match for the cleanup to delete the copied
 * file.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Custom
{
    public static class CustomizeUninstallRegistry
    {
        private const string LocalInstallerFileName = "Uninstall.exe";

        /// <summary>
        /// This method changes the arguments sent when modifying or uninstalling a product to get around windows installer's refusal to allow any UI on uninstall
        /// </summary>
        [CustomAction]
        public static ActionResult CustomizeUninstall(Session session)
        {
            // A null value yields Failure before any file or registry change is made.
            var productCode = session.CustomActionData["PRODUCT_CODE"];
            if (productCode == null)
            {
                session.Log("No product code was specified");
                return ActionResult.Failure;
            }

            var setupExePath = session.CustomActionData["SETUP_EXE_PATH"];
            if (setupExePath == null)
            {
                session.Log("No setup exe path was specified");
                return ActionResult.Failure;
            }

            var installLocation = session.CustomActionData["INSTALL_LOCATION"];
            if (installLocation == null)
            {
                session.Log("No install location was specified");
                return ActionResult.Failure;
            }

            // A setup path that is not found as given is tried again relative to the current
            // directory.
            var from = File.Exists(setupExePath) ? new FileInfo(setupExePath) : new FileInfo(Path.Combine(Directory.GetCurrentDirectory(), setupExePath));
            var localInstallerPath = Path.Combine(installLocation, LocalInstallerFileName);
            try
            {
                session.Log("Copying installer from {0} to {1}", from.FullName, localInstallerPath);
                File.Copy(from.FullName, localInstallerPath, true);
            }
            catch (Exception e)
            {
                session.Log("Failed to copy setup exe to local dir: {0}", e);
                // A failed copy returns NotExecuted rather than Failure, and it leaves the
                // registry untouched.
                return ActionResult.NotExecuted;
            }

            // The key is the product code under HKLM Uninstall, for example
            // ...\Uninstall\{product-guid}, and it is opened writable.
            using (var uninstallKey = Registry.LocalMachine.OpenSubKey(string.Format("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{0}", productCode), true))
            {
                if (uninstallKey == null)
                {
                    session.Log("Failed to open uninstall registry key");
                    return ActionResult.NotExecuted;
                }

                // Paths are quoted so that a location with spaces stays one token. For example,
                // UninstallString becomes '"C:\Program Files\App\Uninstall.exe" /x'.
                uninstallKey.SetValue("ModifyPath", String.Format("\"{0}\"", localInstallerPath), RegistryValueKind.String);
                uninstallKey.SetValue("DisplayIcon", String.Format("\"{0}\"", localInstallerPath), RegistryValueKind.String);
                uninstallKey.SetValue("UninstallString", String.Format("\"{0}\" /x", localInstallerPath), RegistryValueKind.String);
                // A value of 0 makes Programs and Features run UninstallString and ModifyPath
                // instead of calling Windows Installer with the product code.
                uninstallKey.SetValue("WindowsInstaller", 0, RegistryValueKind.DWord);
            }

            return ActionResult.Success;
        }
        
        [CustomAction]
        public static ActionResult CleanupCustomizedUninstall(Session session)
        {
            var productCode = session.CustomActionData["PRODUCT_CODE"];
            if (productCode == null)
            {
                session.Log("No product code was specified");
                return ActionResult.Failure;
            }

            var installLocation = session.CustomActionData["INSTALL_LOCATION"];
            if (installLocation == null)
            {
                session.Log("No install location was specified");
                return ActionResult.Failure;
            }

            var localInstallerPath = Path.Combine(installLocation, LocalInstallerFileName);
            try
            {
                // File.Delete does not throw for an absent file. Any other error is only logged,
                // so cleanup still reaches the registry step.
                File.Delete(localInstallerPath);
            }
            catch (Exception e)
            {
                session.Log("Failed to delete local installer: {0}", e);
            }

            using (var uninstallKey = Registry.LocalMachine.OpenSubKey(string.Format("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{0}", productCode), true))
            {
                if (uninstallKey == null)
                {
                    session.Log("Failed to open uninstall registry key");
                }
                else
                {
                    // Passing false makes an absent value harmless. ModifyPath, UninstallString
                    // and WindowsInstaller keep the values written by CustomizeUninstall.
                    uninstallKey.DeleteValue("DisplayIcon", false);
                }
            }

            // Returns Success even when the key could not be opened or the file could not be
            // deleted.
            return ActionResult.Success;
        }
    }
}
