/*
 * Builds the in-memory list of installed component licenses from disk and saves product info and
 * serial keys back. LoadComponentLicense collects product folder names from both roots, then
 * builds an SA3ComponentInfo for each name from its .info XML, its masked serial key and its
 * .license files. Each license file is parsed against this machine's identity from GetMyInfo. A
 * license that fails to parse, or doesn't match its file's base key and this instance, is still
 * kept but with no data, so it reports Invalid. Each component's licenses are sorted with
 * SA3ComponentLicense.Compare, and the component list is sorted by code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace GrapeCity.Common.SA3
{
    internal static class SA3LicenseLoader
    {
        /// <summary>
        /// Machine identity cached for the process after the first GetMyInfo call.
        /// </summary>
        private static SA3MachineInfo? _myInfo;

        public static List<SA3ComponentInfo> ComponentLicenses { get; private set; } = new List<SA3ComponentInfo>();

        public static void LoadComponentLicense()
        {
            // The list is replaced rather than cleared, so a caller still holding the previous
            // list keeps its old contents.
            ComponentLicenses = new List<SA3ComponentInfo>();

            var stringComparer = StringComparer.OrdinalIgnoreCase;
            // A case-insensitive set, so a folder present in both roots, even with different
            // casing, is loaded only once.
            var hashSet = new HashSet<string>(stringComparer);

            var path = Path.Combine(Paths.LocalRoot, Paths.ProductsFolder);
            if (Directory.Exists(path))
            {
                var dirs = Directory.GetDirectories(path);
                foreach (var dir in dirs)
                {
                    hashSet.Add(Path.GetFileName(dir));
                }
            }
            var path2 = Path.Combine(Paths.SharedRoot, Paths.ProductsFolder);
            // Skipped when both roots are the same folder, as happens outside Windows without the
            // override variable.
            if (path2 != path && Directory.Exists(path2))
            {
                var dirs = Directory.GetDirectories(path2);
                foreach (var dir in dirs)
                {
                    hashSet.Add(Path.GetFileName(dir));
                }
            }

            var myInfo = GetMyInfo();

            foreach (var file in hashSet)
            {
                var lic = LoadComponentLicense(file, myInfo);
                if (lic != null)
                {
                    ComponentLicenses.Add(lic);
                }
            }

            ComponentLicenses.Sort(static (a, b) => string.CompareOrdinal(a.Code, b.Code));
        }

        /// <summary>
        /// Loads one component named by the last segment of the path; returns null if loading
        /// throws.
        /// </summary>
        public static SA3ComponentInfo? LoadComponentLicense(string path)
        {
            var code = Path.GetFileName(path);
            var myInfo = GetMyInfo();
            var lic = LoadComponentLicense(code, myInfo);

            return lic;
        }

        /// <summary>
        /// The machine id comes from the user key file under .config; when that file is missing or
        /// isn't a 32-digit hex GUID (format N), TryParseExact leaves Guid.Empty. The result is
        /// cached, so later changes to the file are not seen.
        /// </summary>
        public static SA3MachineInfo GetMyInfo()
        {
            if (_myInfo != null)
            {
                return _myInfo;
            }

            var userKeyString = Paths.ReadAllText(Paths.ConfigFolder, Paths.UserKeyFileName);
            _ = Guid.TryParseExact(userKeyString, "N", out var guid);

            _myInfo = new SA3MachineInfo(
                Environment.MachineName,
                guid,
                Environment.UserName,
                Environment.UserDomainName,
                Environment.OSVersion.ToString(),
                "");
            return _myInfo;
        }

        /// <summary>
        /// Any exception while reading the info, the serial key or the licenses drops the whole
        /// component and writes the message to the console.
        /// </summary>
        private static SA3ComponentInfo? LoadComponentLicense(string code, SA3MachineInfo myInfo)
        {
            try
            {
                var compInfo = new SA3ComponentInfo(code);
                LoadProductInfo(compInfo);
                LoadSerialKeyEh(compInfo);

                LoadLicenseData(compInfo, myInfo);

                return compInfo;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Code, name and GUID are set only when the Product element's Code equals the component
        /// code ignoring case. Unreadable XML or a missing Product element leaves ProductInfo
        /// unchanged, and a bad Guid leaves code and name set but the GUID unchanged.
        /// </summary>
        private static void LoadProductInfo(SA3ComponentInfo compInfo)
        {
            var info = Paths.ReadAllText(compInfo.CompName, Paths.InfoFileName);
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            try
            {
                var d = XDocument.Parse(info);
                var product = d.Element("Product");
                if (product == null)
                {
                    return;
                }

                var code = (product.Attribute("Code")?.Value ?? string.Empty).Trim();
                var name = (product.Attribute("Name")?.Value ?? string.Empty).Trim();
                var guid = (product.Attribute("Guid")?.Value ?? string.Empty).Trim();
                if (string.Compare(code, compInfo.Code, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    compInfo.ProductInfo.Code = code;
                    compInfo.ProductInfo.Name = name;
                    compInfo.ProductInfo.Guid = Guid.Parse(guid);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A missing or empty serial key file leaves MaskedSerialKey unchanged.
        /// </summary>
        private static void LoadSerialKeyEh(SA3ComponentInfo compInfo)
        {
            var serialKey = Paths.ReadAllText(compInfo.CompName, Paths.SerialKeyFileName);
            if (string.IsNullOrEmpty(serialKey))
            {
                return;
            }

            compInfo.SerialKeyInfo.MaskedSerialKey = serialKey;
        }

        private static void LoadLicenseData(SA3ComponentInfo compInfo, SA3MachineInfo myInfo)
        {
            // Keys are file names without the extension; the default comparer is case-sensitive,
            // unlike the folder set in LoadComponentLicense.
            var licenseFiles = new HashSet<string>();

            var dir1 = Path.Combine(Paths.LocalRoot, compInfo.CompName);
            if (Directory.Exists(dir1))
            {
                var files1 = Directory.GetFiles(dir1, "*" + Paths.LicenseExtension);
                if (files1 != null && files1.Length != 0)
                {
                    foreach (var file1 in files1)
                    {
                        var keyStr = Path.GetFileNameWithoutExtension(file1);
                        licenseFiles.Add(keyStr);
                    }
                }
            }

            var dir2 = Path.Combine(Paths.SharedRoot, compInfo.CompName);
            if (dir2 != dir1 && Directory.Exists(dir2))
            {
                var files2 = Directory.GetFiles(dir2, "*" + Paths.LicenseExtension);
                if (files2 != null && files2.Length != 0)
                {
                    foreach (var file1 in files2)
                    {
                        var keyStr = Path.GetFileNameWithoutExtension(file1);
                        licenseFiles.Add(keyStr);
                    }
                }
            }

            // Each key is read through Paths.ReadAllText, so a file present in both roots uses the
            // shared copy; an exception skips only that file.
            foreach (var keyStr in licenseFiles)
            {
                try
                {
                    var nativeData = Paths.ReadAllText(compInfo.CompName, keyStr + Paths.LicenseExtension);
                    var licData = SA3NativeHelper.ParseLicense(nativeData, myInfo.MachineId, myInfo.MachineName, compInfo.Code);
                    // A failed parse or a mismatch still adds an entry, with null data, so it is
                    // listed under its display name with Invalid state.
                    if (licData == null || !IsMatched(keyStr, myInfo, licData))
                    {
                        compInfo.Licenses.Add(new SA3NonNativeLicense(compInfo, keyStr, null, null));
                    }
                    else
                    {
                        compInfo.Licenses.Add(new SA3NonNativeLicense(compInfo, keyStr, licData, nativeData));
                    }
                }
                catch
                {
                }
            }

            compInfo.Licenses.Sort(SA3ComponentLicense.Compare);
        }

        /// <summary>
        /// The base key, or the masked serial key when there is no base key, is unmasked and its
        /// asterisks are replaced with '0'. The result must equal the license file name ignoring
        /// case, and then the instance must also match.
        /// </summary>
        private static bool IsMatched(string baseKey, SA3MachineInfo myInfo, LicenseData licData)
        {
            var key = SA3ComponentLicense.GetBaseKey(licData);
            if (string.IsNullOrEmpty(key))
            {
                key = licData.MaskedSerialKey;
            }

            SA3Mask.UnmaskString(ref key, false, true, "");
            key = key.Replace('*', '0');
            if (string.Compare(baseKey, key, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            if (!IsInstanceMatched(myInfo, licData))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts a license bound to this machine's id and name. It also accepts one carrying the
        /// user-license unique id: with the unique name only when SkipInstanceCheck is set, or with
        /// '*' followed by this instance's name.
        /// </summary>
        private static bool IsInstanceMatched(SA3MachineInfo myInfo, LicenseData licData)
        {
            if (licData.InstanceId == myInfo.MachineId &&
                string.Compare(licData.InstanceName, myInfo.MachineName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
            if (licData.InstanceId == SA3NativeHelper.UserLicense.UniqueId)
            {
                if (string.Compare(licData.InstanceName, SA3NativeHelper.UserLicense.UniqueName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return licData.ActivationParameters.SkipInstanceCheck;
                }
                else if (string.Compare(licData.InstanceName, $"*{SA3LicenseInspector.GetInstanceName(myInfo)}", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the .info XML from ProductInfo, with the GUID in N format, and reloads the
        /// stored serial key when one exists. It then normalizes that key, applies the activation
        /// code when license data is given, and writes the masked key back to the shared root.
        /// </summary>
        public static void SaveComponentLicense(SA3ComponentInfo compInfo, LicenseData? licenseData)
        {
            Paths.WriteAllText(compInfo.CompName, Paths.InfoFileName, $"<?xml version=\"1.0\" encoding=\"utf-8\"?><Product Name=\"{compInfo.ProductInfo.Name}\" Code=\"{compInfo.ProductInfo.Code}\" Guid=\"{compInfo.ProductInfo.Guid:N}\" />");
            if (Paths.Exists(compInfo.CompName, Paths.SerialKeyFileName))
            {
                compInfo.SerialKeyInfo.MaskedSerialKey = Paths.ReadAllText(compInfo.CompName, Paths.SerialKeyFileName);
            }
            compInfo.SerialKeyInfo.Normalize();
            if (licenseData != null)
            {
                compInfo.SerialKeyInfo.SetIdentificationKey(licenseData.ActivationCode);
            }
            Paths.WriteAllText(compInfo.CompName, Paths.SerialKeyFileName, compInfo.SerialKeyInfo.MaskedSerialKey ?? "");
        }
    }
}
