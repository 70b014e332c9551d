/*
 * Windows Installer custom actions that make the product's Add/Remove Programs entry run a copy of
 * the setup executable instead of going through the product code. CustomizeUninstall copies the
 * setup executable into the install folder as Uninstall.exe and then rewrites values under the
 * product's Uninstall registry key. CleanupCustomizedUninstall deletes that copy and the
 * DisplayIcon value. Both read their inputs from CustomActionData and build the copy's path the
 * same way, so both must receive the same INSTALL_LOCATION.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Custom
{
    public static class CustomizeUninstallRegistry
    {
        /// <summary>
        /// File name of the copied installer. Both actions combine it with INSTALL_LOCATION, so
        /// changing it moves the file that is written and the one that is deleted.
        /// </summary>
        private const string LocalInstallerFileName = "Uninstall.exe";

        [CustomAction]
        public static ActionResult CustomizeUninstall(Session session)
        {
            // Each of the three values is required. A null one ends the action with Failure before
            // any file is copied or any registry value is written.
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

            var installLocationPath = session.CustomActionData["INSTALL_LOCATION"];
            if (installLocationPath == null)
            {
                session.Log("No install location was specified");
                return ActionResult.Failure;
            }

            // When no file exists at setupExePath as given, the path is combined with the current
            // working directory. If that also names nothing, File.Copy below throws and the action
            // returns FileNotFound.
            var setupExe = File.Exists(setupExePath) ? new FileInfo(setupExePath) : new FileInfo(Path.Combine(Directory.GetCurrentDirectory(), setupExePath));
            var localSetupExe = Path.Combine(installLocationPath, LocalInstallerFileName);

            try
            {
                session.Log("Copying installer from {0} to {1}", setupExe.FullName, localSetupExe);
                // Overwrite is true, so an existing Uninstall.exe is replaced instead of raising
                // an exception.
                File.Copy(setupExe.FullName, localSetupExe, true);
            }
            catch (Exception ex)
            {
                session.Log("Failed to copy setup exe to local dir: {0}", ex);
                return ActionResult.FileNotFound;
            }

            // The key is opened writable under HKLM. If the product's key is absent, nothing is
            // written and FileNotFound is returned, while the copied file stays in place.
            using (var uninstallKey = Registry.LocalMachine.OpenSubKey(string.Format(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{0}", productCode), true))
            {
                if (uninstallKey == null)
                {
                    session.Log("Failed to open uninstall registry key");
                    return ActionResult.FileNotFound;
                }

                // Paths are quoted so that a folder with spaces stays one token. For example,
                // C:\Program Files\App gives the UninstallString "C:\Program
                // Files\App\Uninstall.exe" /x. WindowsInstaller set to 0 makes the entry use these
                // strings.
                uninstallKey.SetValue("ModifyPath", string.Format("\"{0}\"", localSetupExe), RegistryValueKind.String);
                uninstallKey.SetValue("DisplayIcon", string.Format("\"{0}\"", localSetupExe), RegistryValueKind.String);
                uninstallKey.SetValue("UninstallString", string.Format("\"{0}\" /x", localSetupExe), RegistryValueKind.String);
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

            var installLocationPath = session.CustomActionData["INSTALL_LOCATION"];
            if (installLocationPath == null)
            {
                session.Log("No install location was specified");
                return ActionResult.Failure;
            }

            // The path is derived exactly as in CustomizeUninstall. A failed delete is only
            // logged, so cleanup still reaches the registry, and File.Delete does not treat a
            // missing file as an error.
            var localSetupExe = Path.Combine(installLocationPath, LocalInstallerFileName);
            try
            {
                File.Delete(localSetupExe);
            }
            catch (Exception ex)
            {
                session.Log("Failed to delete local installer: {0}", ex);
            }

            using (var uninstallKey = Registry.LocalMachine.OpenSubKey(string.Format(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{0}", productCode), true))
            {
                // A missing key counts as Success, because there is nothing left to clean up.
                // DeleteValue with false also ignores an absent DisplayIcon value, and the other
                // values written during install are left as they are.
                if (uninstallKey == null)
                {
                    session.Log("Failed to open uninstall registry key");
                    return ActionResult.Success;
                }

                uninstallKey.DeleteValue("DisplayIcon", false);
            }

            return ActionResult.Success;
        }
    }
}
