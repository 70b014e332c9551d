/*
 * Writes the trial license into three places, in order: an encoded install date under a product
 * uninstall registry entry, a license blob in the registry with a matching file on disk, and a
 * trial key row in the database. Each store first checks for existing data and leaves it in place.
 * SaveTrialKey runs the three steps in sequence and stops at the first one that returns false.
 * Each step catches its own exceptions and reports them as false, so the installer only ever sees
 * Success or Failure.
 */
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.License.WixAction;
using QuaveRen.Server.Controller.Licensing;
using QuaveRen.Server.Controller.Licensing.Activation;

namespace Custom
{
    public class TrialActivation
    {
        /// <summary>
        /// Each step runs only if the previous one returned true. The first failure returns Failure
        /// and leaves the later stores untouched, so a failed registry step means no database row
        /// is added.
        /// </summary>
        [CustomAction]
        public static ActionResult SaveTrialKey(Session session)
        {
            if (!SaveInstallDate(GrapeCity.License.WixAction.ProductInfo.Guid))
                return ActionResult.Failure;

            if (!SaveTrialToRegistry())
                return ActionResult.Failure;

            if (!SaveTrialToDb(session))
                return ActionResult.Failure;

            return ActionResult.Success;
        }

        private static bool SaveTrialToDb(Session session)
        {
            try
            {
                // Reads the deferred-action data under the DATA key. A missing or empty value ends
                // this step with false, which makes SaveTrialKey fail.
                string dataPath = session.CustomActionData["DATA"];
                if (string.IsNullOrEmpty(dataPath))
                {
                    session.Log("Path to Data folder required for this action");
                    return false;
                }

                // Ensure a proper path is provided
                dataPath = dataPath.TrimEnd(Path.DirectorySeparatorChar, ' ');

                // The path was trimmed of trailing separators and spaces so the appended
                // \Controller.db does not produce a doubled separator. For example, a value ending
                // in a backslash and a space loses both characters.
                session.Log("Saving trial key to {0}\\Controller.db", dataPath);
                SaveTrialToDbInternal(dataPath);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, from opening the database through the insert, is logged and
                // turned into false rather than propagated.
                session.Log("Failed to write trial key to db: {0}", ex.Message);
                return false;
            }
        }

        private static void SaveTrialToDbInternal(string dataPath)
        {
            // The database file must already hold a License table with ProductKey,
            // ActivationNumber and LicenseKey columns. The using block disposes the connection on
            // every path, including the early return.
            using (var conn = new SQLiteConnection(string.Format("Data Source={0}\\Controller.db;", dataPath)))
            {
                conn.Open();

                var selectCommand = new SQLiteCommand("SELECT ProductKey FROM License", conn);

                using (var reader = selectCommand.ExecuteReader())
                {
                    // Every stored key is examined. The first one whose extracted product id is
                    // one of the three listed editions ends the method without inserting, and keys
                    // whose id cannot be extracted are skipped.
                    while (reader.Read())
                    {
                        var productKey = reader.GetString(0);
                        var productId = LicenseHelper.ExtractProductId(productKey);

                        if (productId.HasValue)
                        {
                            var pid = (ProductId) productId.Value;

                            if (pid == ProductId.ServerCoreEdition ||
                                pid == ProductId.DesignerAddon ||
                                pid == ProductId.TrialEdition)
                            {
                                return; // no need to save the license
                            }
                        }
                    }
                }

                // no license - add a trial key
                var insertCommand = new SQLiteCommand(
                    "INSERT INTO License (ProductKey, ActivationNumber, LicenseKey) VALUES (@productKey, @authNumber, @licenseKey)",
                    conn);
                // Reached only when no row matched, including when the table is empty. The three
                // default values are bound as parameters.
                insertCommand.Parameters.AddWithValue("@productKey", ProductInfo.DEFAULTTRIALKEY);
                insertCommand.Parameters.AddWithValue("@authNumber", ProductInfo.DEFAULTAUTHNUMBER);
                insertCommand.Parameters.AddWithValue("@licenseKey", ProductInfo.DEFAULTLICENSEKEY);
                insertCommand.ExecuteNonQuery();
            }
        }

        private static bool SaveTrialToRegistry()
        {
            try
            {
                // The license lives in the default value of a subkey named after the product GUID
                // under the classes root.
                var productKey = "Licenses\\" + ProductInfo.Guid;

                // Registry64 is requested explicitly so the 64-bit view is used whatever the
                // bitness of the process running the action.
                using (var HKCR = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64))
                {
                    using (var licenseKey = HKCR.OpenSubKey(productKey))
                    {
                        // Only a binary default value counts as an existing license. A missing
                        // key, or a value of any other type, falls through and is overwritten
                        // below.
                        if (licenseKey != null && licenseKey.GetValue(string.Empty) is byte[])
                        {
                            // license already exists in the registry - done here
                            return true;
                        }
                    }

                    using (var trialKey = HKCR.CreateSubKey(productKey))
                    {
                        if (trialKey == null)
                            return false; // cannot create key

                        // The license bytes are built from the same three default values that
                        // SaveTrialToDbInternal inserts into the database.
                        var licenseData = LicenseHelper.GenerateProductLicenseBytes(ProductInfo.DEFAULTTRIALKEY,
                                ProductInfo.DEFAULTAUTHNUMBER, ProductInfo.DEFAULTLICENSEKEY).ToArray();

                        // The file is written first, and the registry value is set only after
                        // SaveLicense succeeds. A failed file write therefore leaves no registry
                        // license.
                        if (SaveLicense(ProductInfo.Guid, licenseData))
                        {
                            trialKey.SetValue(string.Empty, licenseData);
                            return true; // license is written successfully
                        }

                        return false; // unable to save license to file system
                    }
                }
            }
            catch
            {
                // Any registry or generation exception becomes false, which stops SaveTrialKey
                // before the database step.
                return false; // unable to save license to registry
            }
        }

        private static bool SaveInstallDate(string productGuid)
        {
            // The date is kept under an uninstall entry named after the braced product GUID in the
            // 64-bit local machine hive. CreateSubKey opens the key if it already exists.
            var uninstallKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{" + productGuid + "}";
            // The invariant culture fixes the format to eight ASCII digits regardless of the
            // user's regional settings.
            var installdate = DateTime.Today.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
            try
            {
                using (var HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (var key = HKLM.CreateSubKey(uninstallKeyPath))
                    {
                        // The encoded date is written only when the default value is absent, so a
                        // later run keeps the first recorded date. SetAdditionalInfo likewise
                        // fills only missing values.
                        if (key.GetValue(string.Empty) == null)
                        {
                            var installDateInfo = EncodeInstallDate(installdate, productGuid);
                            key.SetValue(string.Empty, installDateInfo);
                        }
                        SetAdditionalInfo(key, installdate, "{" + productGuid + "}");
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private static byte[] EncodeInstallDate(string installdate, string productGuid)
        {
            // Each ASCII byte of the eight-character date is XORed into a one-byte checksum and
            // then replaced by its bitwise complement. For example, the digit '2' (0x32) is stored
            // as 0xCD.
            var bytes = Encoding.ASCII.GetBytes(installdate);
            var checksum = (byte)0;
            for (var i = 0; i < bytes.Length; i++)
            {
                checksum ^= bytes[i];
                bytes[i] = (byte)~bytes[i];
            }

            // The HMAC-SHA1 is keyed with the ASCII product GUID and computed over the
            // complemented bytes, giving 20 bytes. The token is checksum, hash, then complemented
            // date: 1 + 20 + 8 = 29 bytes.
            var sha1 = new HMACSHA1(Encoding.ASCII.GetBytes(productGuid));
            var hash = sha1.ComputeHash(bytes);
            var installdateinfo = new List<byte>();
            installdateinfo.Add(checksum);
            installdateinfo.AddRange(hash);
            installdateinfo.AddRange(bytes);
            var installtoken = installdateinfo.ToArray();

            // The token is copied into a 1024-byte buffer that Encrypt changes in place. uLen goes
            // in as 29 and comes back as the length Encrypt reports, and only that many bytes are
            // returned.
            var input = new byte[1024];
            var uLen = (UInt32)installtoken.Length;
            Array.Copy(installtoken, 0, input, 0, installtoken.Length);
            QuaveRen.Server.Controller.Licensing.TrialActivation.SoftwareActivationClient.Encrypt(input, productGuid + "-ENCRYPTION_KEY_SUFFIX", ref uLen, (UInt32)input.Length);
            var encrypted = new byte[uLen];
            Array.Copy(input, 0, encrypted, 0, uLen);
            return encrypted;
        }

        private static void SetAdditionalInfo(RegistryKey uninstallKey, string installdate, string productGuid)
        {
            // Each value is written only if it is missing, so values already present on the key
            // are never replaced. The GUID passed in here already carries braces, and ModifyPath
            // and UninstallString get the same command.
            if (uninstallKey.GetValue(@"AuthorizedCDFPrefix") == null) uninstallKey.SetValue(@"AuthorizedCDFPrefix", string.Empty);
            if (uninstallKey.GetValue(@"Comments") == null) uninstallKey.SetValue(@"Comments", string.Empty);
            if (uninstallKey.GetValue(@"Contact") == null) uninstallKey.SetValue(@"Contact", string.Empty);
            if (uninstallKey.GetValue(@"DisplayName") == null) uninstallKey.SetValue(@"DisplayName", @"GrapeCity License");
            if (uninstallKey.GetValue(@"DisplayVersion") == null) uninstallKey.SetValue(@"DisplayVersion", @"1.0.0.0");
            if (uninstallKey.GetValue(@"EstimatedSize") == null) uninstallKey.SetValue(@"EstimatedSize", 100, RegistryValueKind.DWord);
            if (uninstallKey.GetValue(@"HelpLink") == null) uninstallKey.SetValue(@"HelpLink", string.Empty);
            if (uninstallKey.GetValue(@"HelpTelephone") == null) uninstallKey.SetValue(@"HelpTelephone", string.Empty);
            if (uninstallKey.GetValue(@"InstallDate") == null) uninstallKey.SetValue(@"InstallDate", installdate);
            if (uninstallKey.GetValue(@"InstallLocation") == null) uninstallKey.SetValue(@"InstallLocation", string.Empty);
            if (uninstallKey.GetValue(@"InstallSource") == null) uninstallKey.SetValue(@"InstallSource", @"c:\");
            if (uninstallKey.GetValue(@"Language") == null) uninstallKey.SetValue(@"Language", 1033, RegistryValueKind.DWord);
            if (uninstallKey.GetValue(@"ModifyPath") == null) uninstallKey.SetValue(@"ModifyPath", string.Format("MsiExec.exe /X{0}", productGuid), RegistryValueKind.ExpandString);
            if (uninstallKey.GetValue(@"NoModify") == null) uninstallKey.SetValue(@"NoModify", 1, RegistryValueKind.DWord);
            if (uninstallKey.GetValue(@"Publisher") == null) uninstallKey.SetValue(@"Publisher", @"GrapeCity Inc.");
            if (uninstallKey.GetValue(@"Readme") == null) uninstallKey.SetValue(@"Readme", string.Empty);
            if (uninstallKey.GetValue(@"Size") == null) uninstallKey.SetValue(@"Size", string.Empty);
            if (uninstallKey.GetValue(@"UninstallString") == null) uninstallKey.SetValue(@"UninstallString", string.Format("MsiExec.exe /X{0}", productGuid), RegistryValueKind.ExpandString);
            if (uninstallKey.GetValue(@"URLInfoAbout") == null) uninstallKey.SetValue(@"URLInfoAbout", @"http://product-info.example");
            if (uninstallKey.GetValue(@"URLUpdateInfo") == null) uninstallKey.SetValue(@"URLUpdateInfo", string.Empty);
            if (uninstallKey.GetValue(@"Version") == null) uninstallKey.SetValue(@"Version", 16797349, RegistryValueKind.DWord);
            if (uninstallKey.GetValue(@"VersionMajor") == null) uninstallKey.SetValue(@"VersionMajor", 1, RegistryValueKind.DWord);
            if (uninstallKey.GetValue(@"VersionMinor") == null) uninstallKey.SetValue(@"VersionMinor", 0, RegistryValueKind.DWord);
            if (uninstallKey.GetValue(@"WindowsInstaller") == null) uninstallKey.SetValue(@"WindowsInstaller", 1, RegistryValueKind.DWord);
        }

        private static bool SaveLicense(string productGuid, byte[] licenseData)
        {
            try
            {
                // The directory name is the hex form of an HMAC-SHA1 of the ASCII GUID keyed with
                // those same bytes. The same GUID therefore always maps to the same folder under
                // the common application data folder.
                var bytes = Encoding.ASCII.GetBytes(productGuid);
                var hasher = new HMACSHA1(bytes);
                var hash = hasher.ComputeHash(bytes);

                var directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                directory = Path.Combine(directory, "IsolatedIdentities");
                directory = Path.Combine(directory, LicenseHelper.GetHexString(hash));

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                var fileName = Path.Combine(directory, "identity.dat");

                // File.Create replaces any existing identity.dat. The file holds only the 20-byte
                // HMAC of the license bytes under the same key, not the license itself.
                using (var stream = File.Create(fileName))
                {
                    var authCode = hasher.ComputeHash(licenseData);
                    stream.Write(authCode, 0, authCode.Length);
                    stream.Flush();
                }
                return true;
            }
            catch
            {
                // Any file system failure yields false, so SaveTrialToRegistry does not write the
                // registry value.
                return false;
            }
        }
    }
}
