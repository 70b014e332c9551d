/*
 * Loads license data for one product type and caches it on each thread. Design-time data comes
 * from a ".license" file and a ".data" file in a folder named after the product guid. Run-time
 * data comes first from the key saved in the current LicenseContext, and then from ".gclicx"
 * resources embedded in loaded assemblies. WriteLicenseContext saves today's date and the
 * design-time native data as text joined with ";", and ReadLicenseContext reads that same
 * three-field layout back at run time. The resource search looks in the entry assembly first, then
 * in assemblies whose licensed file name starts with the entry assembly's name, and last in any
 * loaded assembly, which the product must allow.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace GrapeCity.Common
{
    /// <summary>
    /// Reads design-time and run-time license data on behalf of <see cref="GcLicenseProvider{TProduct}"/>.
    /// </summary>
    /// <typeparam name="T">product whose license data is read</typeparam>
    internal static class GcLicenseManager<T> where T : Product, new()
    {
        /// <summary>
        /// Each thread keeps its own cached copy, so the license files are read once for each
        /// thread that asks for this property.
        /// </summary>
        [ThreadStatic]
        private static LicenseData<T> _designTimeLicense;

        /// <summary>
        /// Thread-static like the design-time cache. Once the getter has run, this is never null
        /// again, because the getter stores an empty run-time record when every source fails.
        /// </summary>
        [ThreadStatic]
        private static LicenseData<T> _runTimeLicense;

        /// <summary>Design-time license data read from the license files of the product.</summary>
        public static LicenseData<T> DesignTimeLicense
        {
            get
            {
                // No lock is needed because the field is thread-static, so no other thread can see
                // this value half-built.
                if (_designTimeLicense == null)
                {
                    _designTimeLicense = GetDesignTimeLicenseNative(new T());
                }
                return _designTimeLicense;
            }
        }

        /// <summary>Run-time license data of product <typeparamref name="T"/>, read from the license context or from embedded .gclicx resources.</summary>
        public static LicenseData<T> RunTimeLicense
        {
            get
            {
                if (_runTimeLicense == null)
                {
                    // Sources are tried in order: the saved context key, then the embedded
                    // resources, then an empty record. The first non-null result wins.
                    LicenseData<T> rtLicense = null;
                    // Any exception is swallowed, such as a missing current context or a bad
                    // number in the saved key that makes long.Parse throw. The embedded resources
                    // are then tried instead.
                    try
                    {
                        rtLicense = ReadLicenseContext(LicenseManager.CurrentContext);
                    }
                    catch { }

                    if (rtLicense == null)
                    {
                        //get license key from the embedded gclicx resources
                        rtLicense = GetRunTimeLicenseNative(new T());
                    }
                    if (rtLicense == null)
                    {
                        // Fallback record: null native data, marked as run-time, with a MinValue
                        // base date. Because of this, callers of RunTimeLicense get a non-null
                        // object.
                        rtLicense = new LicenseData<T>(null, true, DateTime.MinValue);
                    }
                    _runTimeLicense = rtLicense;
                }
                return _runTimeLicense;
            }
        }

        /// <summary>
        /// Reads the license and data files stored in the folder named after the product guid.
        /// </summary>
        /// <param name="product">product whose files are read</param>
        /// <returns>design-time license data of the product</returns>
        private static LicenseData<T> GetDesignTimeLicenseNative(T product)
        {
            // Both stay null when their file is missing or empty. A null trial goes to LicenseData
            // as is, and null data makes ParseProductData return MinValue.
            string trial = null, fileSystemTime = null;
            bool isWindowsBasedOS = true;
            // Only Unix, MacOSX and the cast value count as non-Windows. Any other platform value
            // takes the Windows folder.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Unix:
                case PlatformID.MacOSX:
                case (PlatformID)128:
                    isWindowsBasedOS = false;
                    break;
            }
            // On Windows, the machine-wide common application data folder is used. Elsewhere the
            // per-user local folder is used, so on those systems each user has their own license
            // files.
            string dataDir = Environment.GetFolderPath(isWindowsBasedOS ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData);
            // The path is the data folder, then a fixed vendor folder, then the guid in its
            // default hyphenated lowercase form, then a file named ".license".
            string fileLPath = Path.Combine(dataDir, "GrapeCity", product.Guid.ToString(), ".license");
            if (File.Exists(fileLPath))
            {
                trial = File.ReadAllText(fileLPath);
                if (!string.IsNullOrEmpty(trial))
                {
                    // Trimming keeps a trailing newline or spaces in the file out of the license
                    // text.
                    trial = trial.Trim();
                }
            }

            string dataFilePath = Path.Combine(dataDir, "GrapeCity", product.Guid.ToString(), ".data");
            if (File.Exists(dataFilePath))
            {
                fileSystemTime = File.ReadAllText(dataFilePath);
                if (!string.IsNullOrEmpty(fileSystemTime))
                {
                    // Trimmed so that Guid.Parse in ParseProductData sees only the guid text.
                    fileSystemTime = fileSystemTime.Trim();
                }
            }
            var date = ParseProductData(product.Guid, fileSystemTime);

            return new LicenseData<T>(trial, false, date);
        }

        /// <summary>
        /// Decodes the date stored in the .data file of the product.
        /// </summary>
        /// <param name="guid">the product guid</param>
        /// <param name="data">content of the .data file</param>
        /// <returns>the decoded date, or DateTime.MinValue</returns>
        private static DateTime ParseProductData(Guid guid, string data)
        {
            // A missing or empty .data file means there is no stored date, so MinValue is
            // returned.
            if (string.IsNullOrEmpty(data))
            {
                return DateTime.MinValue;
            }

            var result = DateTime.MinValue;
            try
            {
                var guidBytes = guid.ToByteArray();
                // The file content must parse as a Guid. Otherwise Guid.Parse throws, the catch
                // below keeps MinValue, and nothing is reported.
                var dataBytes = Guid.Parse(data).ToByteArray();

                long boardValue = 0;

                // Each of the 8 output bytes comes from one pair of positions, (0,1), (2,3) and so
                // on up to (14,15). In each pair, the product guid byte is XORed with the data
                // byte.
                for (int i = 0; i < 8; i++)
                {
                    long unitValue = 0xFF;
                    // Both XOR results in a pair must agree for their value to be used. For
                    // example, if they are 0x12 and 0x12, the byte becomes 0x12; if they are 0x12
                    // and 0x34, it becomes 0xFF.
                    if ((guidBytes[i * 2] ^ dataBytes[i * 2]) == (guidBytes[i * 2 + 1] ^ dataBytes[i * 2 + 1]))
                    {
                        unitValue = ((byte)(guidBytes[i * 2] ^ dataBytes[i * 2]));
                    }
                    // Pair i fills byte i counting from the lowest, so the bytes are assembled
                    // little-endian. For example, pair 3 is shifted left by 24 bits.
                    boardValue |= ((unitValue & 0xFF) << ((i) * 8));
                }
                // If the assembled value is not a valid binary DateTime, FromBinary throws and
                // MinValue is returned.
                result = DateTime.FromBinary(boardValue);
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Saves the current date and the design-time license data into the license context.
        /// </summary>
        /// <param name="context"></param>
        public static void WriteLicenseContext(LicenseContext context)
        {
            List<string> content = new List<string>();
            // The first field is today's date in ToBinary form. ReadLicenseContext turns it back
            // into the base date with DateTime.FromBinary.
            content.Add(DateTime.Today.ToBinary().ToString());
            content.Add(DesignTimeLicense.NativeData);
            // ReadLicenseContext only accepts exactly three fields. So this round-trips only when
            // NativeData itself contains exactly one ';'.
            var contextData = string.Join(";", content);
            // ProductType reports the product guid as its assembly-qualified name, so the saved
            // key is stored under the guid rather than under the real type name.
            context.SetSavedLicenseKey(new ProductType(), contextData);
        }

        /// <summary>
        /// Reads the license data saved in the license context for the product.
        /// </summary>
        /// <param name="context">license context holding the saved key</param>
        /// <returns></returns>
        private static LicenseData<T> ReadLicenseContext(LicenseContext context)
        {
            var contextData = context.GetSavedLicenseKey(new ProductType(), null);
            if (string.IsNullOrEmpty(contextData))
            {
                // A missing or empty saved key returns null, and RunTimeLicense then falls back to
                // the embedded resources.
                return null;
            }
            var values = contextData.Split(new char[] { ';' });
            // The expected layout is date;half;half. For example, "123;abc;def" gives the date
            // from 123 and the native data "abc;def". Any other field count is rejected.
            if (values.Length != 3)
            {
                return null;
            }
            // long.Parse throws on text that is not a number. The exception is not caught here;
            // the try block in RunTimeLicense catches it.
            var baseDate = DateTime.FromBinary(long.Parse(values[0]));
            return new LicenseData<T>(values[1] + ";" + values[2], true, baseDate);
        }

        /// <summary>
        /// Tries three searches in turn. The first is the entry assembly's own resources with no
        /// name filter. The second covers all loaded assemblies whose licensed file name starts
        /// with the entry assembly's name and a dot. The third accepts any loaded assembly, but its
        /// result is kept only if the product allows licenses in libraries or the features contain
        /// "[plugin-lic]".
        /// </summary>
        private static LicenseData<T> GetRunTimeLicenseNative(T product)
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                var result = GetRunTimeLicenseNativeCore(product, entryAssembly, null);
                if (result != null)
                {
                    return result;
                }

                // GetAssemblies also returns the entry assembly, but the prefix filter now applies
                // to its lines as well.
                result = GetRunTimeLicenseNativeFromDomain(product, entryAssembly.GetName().Name + ".");
                if (result != null)
                {
                    return result;
                }
                result = GetRunTimeLicenseNativeFromDomain(product, null);
                if (result != null)
                {
                    if (product.AllowLicenseInLibrary) return result;

                    var features = result.Features;
                    if (!string.IsNullOrEmpty(features) && features.Contains("[plugin-lic]"))
                        return result;
                }
                return null;
            }

            // With no entry assembly, for example when the process is hosted by native code, the
            // unrestricted scan is returned without the library check.
            return GetRunTimeLicenseNativeFromDomain(product, null);
        }

        /// <summary>
        /// Searches all assemblies of the current appdomain for the run-time license.
        /// </summary>
        /// <param name="product">product requesting the run-time license</param>
        /// <param name="targetPrefix">prefix the licensed file name must start with</param>
        /// <returns></returns>
        private static LicenseData<T> GetRunTimeLicenseNativeFromDomain(T product, string targetPrefix)
        {
            // The first assembly that yields a license wins, in the order GetAssemblies returns
            // them.
            foreach (Assembly appDomainAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var result = GetRunTimeLicenseNativeCore(product, appDomainAssembly, targetPrefix);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the run-time license from the .gclicx resources of an assembly.
        /// </summary>
        /// <param name="product">product requesting the run-time license</param>
        /// <param name="target"></param>
        /// <param name="targetPrefix"></param>
        /// <returns>license data, or null</returns>
        private static LicenseData<T> GetRunTimeLicenseNativeCore(T product, Assembly target, string targetPrefix)
        {
            LicenseData<T> result = null;
            // Dynamic assemblies are skipped because GetManifestResourceNames throws
            // NotSupportedException for them.
            if (target.IsDynamic)
            {
                return result;
            }

            foreach (var resourceName in target.GetManifestResourceNames())
            {
                // The ".gclicx" suffix is matched case-insensitively. All other resources are
                // ignored.
                if (resourceName.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        Stream manifestResourceStream = target.GetManifestResourceStream(resourceName);
                        result = GetRunTimeLicenseNativeFromStream(product, target, targetPrefix, manifestResourceStream);
                    }
                    catch
                    {
                        // A resource that fails to open or parse is skipped and the next one is
                        // tried. This covers bad Base64 text and bad numbers.
                        continue;
                    }

                    // The first resource that yields a license stops the loop.
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the license line of the product from a .gclicx stream.
        /// </summary>
        /// <param name="product"></param>
        /// <param name="target"></param>
        /// <param name="targetPrefix"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        private static LicenseData<T> GetRunTimeLicenseNativeFromStream(T product, Assembly target, string targetPrefix, Stream stream)
        {
            List<string> lines = new List<string>();
            // The reader is disposed at the end of the block, which also closes the resource
            // stream.
            using (var reader = new StreamReader(stream))
            {
                while (!reader.EndOfStream)
                {
                    lines.Add(reader.ReadLine());
                }
            }

            var id = product.Guid.ToString();
            string line = null;
            foreach (var item in lines)
            {
                if (String.IsNullOrEmpty(item))
                {
                    continue;
                }
                // Takes the first line that starts with this product's guid, compared
                // case-insensitively. Later lines for the same guid are ignored.
                if (item.StartsWith(id, StringComparison.OrdinalIgnoreCase))
                {
                    line = item;
                    break;
                }
            }

            if (!String.IsNullOrEmpty(line))
            {
                return ParseNativeLicenseData(target, targetPrefix, line);
            }

            return null;
        }

        private static LicenseData<T> ParseNativeLicenseData(Assembly target, string targetPrefix, string licenseLine)
        {
            string[] values = licenseLine.Split(new char[] { ';' });
            // The expected layout is guid;date;Base64 file name;half;half. For example,
            // "g;1;QQ==;A;B" gives file "A" and native data "A;B".
            if (values.Length != 5)
            {
                return null;
            }
            // Bad numbers or bad Base64 text throw here. The catch in GetRunTimeLicenseNativeCore
            // then skips the resource.
            var date = DateTime.FromBinary(long.Parse(values[1]));
            var file = Encoding.UTF8.GetString(Convert.FromBase64String(values[2]));
            var nativeData = values[3] + ";" + values[4];
            if (!String.IsNullOrEmpty(targetPrefix))
            {
                // The prefix is matched case-insensitively and then stripped. For example, with
                // prefix "App." the file "App.Lib.dll" becomes "Lib.dll". A file without the
                // prefix rejects the line.
                if (file.StartsWith(targetPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    file = file.Substring(targetPrefix.Length);
                }
                else
                {
                    return null;
                }
            }
            var isFileFounded = false;
            // The license counts only if one of the target assembly's loaded modules has exactly
            // this name. This comparison is case-sensitive.
            foreach (var module in target.GetLoadedModules())
            {
                if (module.Name == file)
                {
                    isFileFounded = true;
                    break;
                }
            }
            if (!isFileFounded)
            {
                return null;
            }
            return new LicenseData<T>(nativeData, true, date);
        }

        /// <summary>
        /// Wraps T but reports the product guid as its assembly-qualified name. WriteLicenseContext
        /// and ReadLicenseContext both use it, so saving and reading use the same key.
        /// </summary>
        private class ProductType : TypeDelegator
        {
            public ProductType() : base(typeof(T)) { }
            public override string AssemblyQualifiedName => new T().Guid.ToString();
        }
    }
}
