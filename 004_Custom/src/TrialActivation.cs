/*
 * Installer custom action that records a trial license in three places, in a fixed order: an
 * encoded install date under the product's uninstall registry key, a license blob under a
 * per-product key in the 64-bit classes root with a keyed hash of it in a file under common
 * application data, and a default trial row in the Controller.db SQLite database in the data
 * folder. Each step first checks for earlier data, so a rerun keeps an existing date, license or
 * qualifying key. Any step that fails makes the whole action fail.
 */
namespace Custom
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;

    using QuaveRen.Server.Controller.Licensing.Activation;

    using Microsoft.Deployment.WindowsInstaller;
    using Microsoft.Win32;

    using GrapeCity.License.WixAction;

    using Directory = System.IO.Directory;
    using Environment = System.Environment;
    using File = System.IO.File;
    using Path = System.IO.Path;
    using Registry = Microsoft.Win32.Registry;
    using RegistryKey = Microsoft.Win32.RegistryKey;

    public class TrialActivation
    {
        [CustomAction]
        public static ActionResult SaveTrialKey(Session session)
        {
            // The || chain short-circuits, so the steps run in this order and the first one that
            // returns false stops the rest; for example, a failed install-date write means neither
            // the registry license nor the database row is written.
            return (!SaveInstallDate(ProductInfo.Guid)
                    || !SaveTrialToRegistry() || !SaveTrialToDb(session))
                ? ActionResult.Failure : ActionResult.Success;
        }

        private static bool SaveTrialToDb(Session session)
        {
            try
            {
                // DATA is read from CustomActionData, so this runs as a deferred action whose data
                // carries a DATA entry; an empty value, or any exception on the way, fails the
                // step and is logged.
                var dataPath = session.CustomActionData["DATA"];
                if (string.IsNullOrEmpty(dataPath))
                {
                    session.Log($"Path to Data folder required for this action");
                    return false;
                }
                // Trailing backslashes and spaces are trimmed so the file name joins cleanly, e.g.
                // "C:\Data\ " becomes "C:\Data" and the file used is C:\Data\Controller.db.
                dataPath = dataPath.TrimEnd('\\', ' ');
                session.Log($"Saving trial key to {dataPath}\\Controller.db");
                SaveTrialToDbInternal(dataPath);
                return true;
            }
            catch (Exception ex)
            {
                session.Log($"Failed to write trial key to db: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Adds the default trial key, activation number and license key to the License table
        /// unless some existing row already holds a key whose extracted product id is one of the
        /// three editions listed; rows whose id cannot be extracted are skipped.
        /// </summary>
        private static void SaveTrialToDbInternal(string dataPath)
        {
            using (var connection = new SQLiteConnection($"Data Source={dataPath}\\Controller.db;"))
            {
                connection.Open();
                using (var command = new SQLiteCommand("SELECT ProductKey FROM License", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var key = reader.GetString(0);
                        var product = LicenseHelper.ExtractProductId(key);
                        if (product.HasValue)
                        {
                            switch ((ProductId)product.Value)
                            {
                                case ProductId.ServerCoreEdition:
                                case ProductId.DesignerAddon:
                                case ProductId.TrialEdition:
                                    // Returning here skips the insert, while the using blocks
                                    // still dispose the reader, command and connection.
                                    return;
                            }
                        }
                        
                    }
                }
                // The insert runs only after the reader's using block has closed it, and its
                // values are bound as parameters rather than spliced into the SQL.
                using (var insertCommand = new SQLiteCommand(
                    "INSERT INTO License (ProductKey, ActivationNumber, LicenseKey) VALUES (@productKey, @authNumber, @licenseKey)",
                    connection))
                {
                    insertCommand.Parameters.AddWithValue("@productKey", ProductInfo.DEFAULTTRIALKEY);
                    insertCommand.Parameters.AddWithValue("@authNumber", ProductInfo.DEFAULTAUTHNUMBER);
                    insertCommand.Parameters.AddWithValue("@licenseKey", ProductInfo.DEFAULTLICENSEKEY);
                    insertCommand.ExecuteNonQuery();
                }
            }
        }
        
        /// <summary>
        /// Writes the trial license as the default value of Licenses\{guid} under HKEY_CLASSES_ROOT
        /// in the 64-bit view, whatever the bitness of the installer process; any exception returns
        /// false.
        /// </summary>
        private static bool SaveTrialToRegistry()
        {
            try
            {
                var licenceSubKey = $@"Licenses\{ProductInfo.Guid}";

                using (var root = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64))
                {
                    using (var registryKey = root.OpenSubKey(licenceSubKey))
                    {
                        // Only a binary default value counts as a saved license; a string value or
                        // an empty key falls through and is replaced below.
                        if (registryKey != null)
                        {
                            // If a valid license was already saved
                            if (registryKey.GetValue(string.Empty) is byte[])
                                return true;
                        }
                    }

                    // CreateSubKey also opens an existing key, so this reaches a key that exists
                    // but has no binary value.
                    using (var registryKey = root.CreateSubKey(licenceSubKey))
                    {
                        if (registryKey == null)
                            return false;
                        var licenseBytes = LicenseHelper.GenerateProductLicenseBytes(ProductInfo.DEFAULTTRIALKEY, ProductInfo.DEFAULTAUTHNUMBER, ProductInfo.DEFAULTLICENSEKEY)
                            .ToArray();
                        // The companion file is written first and the registry value only when
                        // that succeeds, so a failed file write leaves the key without a value and
                        // a later run tries again.
                        if (SaveLicense(ProductInfo.Guid, licenseBytes))
                        {
                            registryKey.SetValue(string.Empty, licenseBytes);
                            return true;
                        }
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the encoded install date as the default value of the product's uninstall key in
        /// HKLM (64-bit view) and fills standard uninstall entries; the doubled braces in the
        /// interpolated string yield one literal pair, so the key name is {guid}.
        /// </summary>
        private static bool SaveInstallDate(string productGuid)
        {
            // Construct full "uninstall" key path
            var subkey = $@"Software\Microsoft\Windows\CurrentVersion\Uninstall\{{{productGuid}}}";

            // Get todays date in yyyyMMdd format
            var installdate = DateTime.Today.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);

            // Any registry error, such as missing rights to HKLM, makes this return false, which
            // fails SaveTrialKey.
            try
            {
                using (var root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    // CreateSubKey opens or creates the key with write access, which the SetValue
                    // calls below need.
                    using (var uninstallKey = root.CreateSubKey(subkey))
                    {
                        // Set install date only it does not exist(first time installation)
                        if (uninstallKey.GetValue(string.Empty) == null)
                        {
                            var encodedData = EncodeInstallDate(installdate, productGuid);
                            uninstallKey.SetValue(string.Empty, encodedData);
                        }

                        // Set Additional Information.
                        SetAdditionalInfo(uninstallKey, installdate, $@"{{{productGuid}}}");
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the stored bytes: each ASCII date byte is folded into an XOR checksum and then
        /// bit-inverted, an HMAC-SHA1 keyed by the GUID's ASCII bytes is taken over the inverted
        /// bytes, and checksum, hash and inverted bytes are joined and passed through an external
        /// Encrypt.
        /// </summary>
        private static byte[] EncodeInstallDate(string installdate, string productGuid)
        {
            // Convert given installdate to array of bytes.
            var converteddate = System.Text.Encoding.ASCII.GetBytes(installdate);

            // Do some kind of encryption.
            byte checksum = 0;

            // Example: for the digits '2' (0x32) and '0' (0x30) the checksum goes 0x00, 0x32,
            // 0x02, and the stored bytes become 0xCD and 0xCF; the checksum is taken over the
            // original bytes, before inversion.
            for (var i = 0; i < converteddate.Length; i++)
            {
                checksum ^= converteddate[i];
                converteddate[i] = (byte)(~converteddate[i]);
            }

            // Generate combined data
            using (var hmac = new HMACSHA1(System.Text.Encoding.ASCII.GetBytes(productGuid)))
            {
                var temp = hmac.ComputeHash(converteddate);
                var content = new List<byte>();
                // Layout: one checksum byte, the 20 hash bytes, then the 8 inverted date bytes, 29
                // bytes in all for a yyyyMMdd date.
                content.Add(checksum);
                content.AddRange(temp);
                content.AddRange(converteddate);

                var reformBytes = content.ToArray();

                // Do another kind of encryption.
                var tempBuffer = new byte[1024];
                var reformBytesSize = (uint)reformBytes.Length;
                Array.Copy(reformBytes, 0, tempBuffer, 0, reformBytes.Length);
                // Encrypt works on the 1024-byte buffer in place and takes the data length by ref;
                // its value after the call decides how many bytes are copied into the result.
                QuaveRen.Server.Controller.Licensing.TrialActivation.SoftwareActivationClient.Encrypt(tempBuffer, productGuid + "-ENCRYPTION-KEY-PLACEHOLDER", ref reformBytesSize, (uint)tempBuffer.Length);

                // Create result installDate
                var resultBytes = new byte[reformBytesSize];
                Array.Copy(tempBuffer, 0, resultBytes, 0, reformBytesSize);
                return resultBytes;
            }
        }

        /// <summary>
        /// Each entry is written only when missing, so values already under the key are kept. The
        /// GUID argument arrives in braces, so both command lines read MsiExec.exe /X{guid}.
        /// </summary>
        private static void SetAdditionalInfo(RegistryKey uninstallKey, string installdate, string productGuid)
        {
            // Set the additiional keys that might be needed by the system.
            if (uninstallKey.GetValue("AuthorizedCDFPrefix") == null) { uninstallKey.SetValue("AuthorizedCDFPrefix", string.Empty); }
            if (uninstallKey.GetValue("Comments") == null) { uninstallKey.SetValue("Comments", string.Empty); }
            if (uninstallKey.GetValue("Contact") == null) { uninstallKey.SetValue("Contact", string.Empty); }
            if (uninstallKey.GetValue("DisplayName") == null) { uninstallKey.SetValue("DisplayName", "GrapeCity License"); }
            if (uninstallKey.GetValue("DisplayVersion") == null) { uninstallKey.SetValue("DisplayVersion", "1.0.0.0"); }
            if (uninstallKey.GetValue("EstimatedSize") == null) { uninstallKey.SetValue("EstimatedSize", 100, RegistryValueKind.DWord); }
            if (uninstallKey.GetValue("HelpLink") == null) { uninstallKey.SetValue("HelpLink", string.Empty); }
            if (uninstallKey.GetValue("HelpTelephone") == null) { uninstallKey.SetValue("HelpTelephone", string.Empty); }
            if (uninstallKey.GetValue("InstallDate") == null) { uninstallKey.SetValue("InstallDate", installdate); }
            if (uninstallKey.GetValue("InstallLocation") == null) { uninstallKey.SetValue("InstallLocation", string.Empty); }
            if (uninstallKey.GetValue("InstallSource") == null) { uninstallKey.SetValue("InstallSource", "c:\\"); }
            if (uninstallKey.GetValue("Language") == null) { uninstallKey.SetValue("Language", 1033, RegistryValueKind.DWord); }
            if (uninstallKey.GetValue("ModifyPath") == null) { uninstallKey.SetValue("ModifyPath", $@"MsiExec.exe /X{productGuid}", RegistryValueKind.ExpandString); }
            if (uninstallKey.GetValue("NoModify") == null) { uninstallKey.SetValue("NoModify", 1, RegistryValueKind.DWord); }
            if (uninstallKey.GetValue("Publisher") == null) { uninstallKey.SetValue("Publisher", "GrapeCity Inc."); }
            if (uninstallKey.GetValue("Readme") == null) { uninstallKey.SetValue("Readme", string.Empty); }
            if (uninstallKey.GetValue("Size") == null) { uninstallKey.SetValue("Size", string.Empty); }
            if (uninstallKey.GetValue("UninstallString") == null) { uninstallKey.SetValue("UninstallString", $@"MsiExec.exe /X{productGuid}", RegistryValueKind.ExpandString); }
            if (uninstallKey.GetValue("URLInfoAbout") == null) { uninstallKey.SetValue("URLInfoAbout", "http://www.product-site.example"); }
            if (uninstallKey.GetValue("URLUpdateInfo") == null) { uninstallKey.SetValue("URLUpdateInfo", string.Empty); }
            if (uninstallKey.GetValue("Version") == null) { uninstallKey.SetValue("Version", 16797349, RegistryValueKind.DWord); }
            if (uninstallKey.GetValue("VersionMajor") == null) { uninstallKey.SetValue("VersionMajor", 1, RegistryValueKind.DWord); }
            if (uninstallKey.GetValue("VersionMinor") == null) { uninstallKey.SetValue("VersionMinor", 0, RegistryValueKind.DWord); }
            if (uninstallKey.GetValue("WindowsInstaller") == null) { uninstallKey.SetValue("WindowsInstaller", 1, RegistryValueKind.DWord); }
        }
        
        /// <summary>
        /// Writes an HMAC-SHA1 of the license bytes, keyed by the GUID's ASCII bytes, to
        /// identity.dat in a folder under common application data named by the hex form of the same
        /// HMAC over the GUID itself; File.Create replaces an existing file, and any exception
        /// returns false.
        /// </summary>
        private static bool SaveLicense(string productGuid, byte[] licenseData)
        {
            try
            {
                var guidBytes = System.Text.Encoding.ASCII.GetBytes(productGuid);
                var hmac = new HMACSHA1(guidBytes);
                // Hashing the GUID with itself gives a folder name that is fixed for a product and
                // differs from the GUID text.
                var hesh = hmac.ComputeHash(guidBytes);
                var folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IsolatedIdentities");
                folderPath = Path.Combine(folderPath, LicenseHelper.GetHexString(hesh));
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                var filePath = Path.Combine(folderPath, "identity.dat");
                using (var tfile = File.Create(filePath))
                {
                    // The same keyed instance is reused, and the file holds only the 20-byte hash,
                    // not the license bytes.
                    var tbytes = hmac.ComputeHash(licenseData);
                    tfile.Write(tbytes, 0, tbytes.Length);
                    tfile.Flush();
                }

                return true;
            }
            catch { return false; }
        }
    }
}
