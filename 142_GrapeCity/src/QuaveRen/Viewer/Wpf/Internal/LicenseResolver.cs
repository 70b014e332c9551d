/*
 * Finds the license key for a product type and caches one result per thread for design time and
 * for runtime. Design time reads a key and a data file from a per-product folder under the
 * application data directory. Runtime first asks the LicenseManager's license context for a saved
 * key, then scans embedded ".gclicx" resources of loaded assemblies, matching a line that starts
 * with the product GUID and checking that it names the running assembly, and finally falls back to
 * an empty validator. WriteLicenseContext stores the design-time data into a license context in
 * the same "date;key" shape ReadLicenseContext parses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal static class LicenseResolver<T> where T : GrapeCity.Common.Product, new()
    {
        /// <summary>
        /// Thread-static, so each thread resolves and caches its own validator.
        /// </summary>
        [ThreadStatic]
        private static LicenseValidator<T> _designTimeLicense = null;
        [ThreadStatic]
        private static LicenseValidator<T> _runTimeLicense = null;

        public static LicenseValidator<T> DesignTimeLicense
        {
            get
            {
                // Resolved lazily on first access per thread and never refreshed afterwards.
                if (_designTimeLicense == null)
                {
                    _designTimeLicense = GetDesignTimeLicenseNative(Activator.CreateInstance<T>());
                }
                return _designTimeLicense;
            }
        }

        public static LicenseValidator<T> RunTimeLicense
        {
            get
            {
                // Sources are tried in order: saved license context, embedded resources, then a
                // validator with a null key; the result is therefore never null.
                if (_runTimeLicense == null)
                {
                    LicenseValidator<T> result = null;

                    try
                    {
                        // The context is set to null and read back so the lookup runs against the
                        // default context the LicenseManager supplies when none is set; any
                        // exception, including a malformed saved key, is swallowed and leads to
                        // the resource scan.
                        var ctx = LicenseManager.CurrentContext;
                        LicenseManager.CurrentContext = null;
                        result = ReadLicenseContext(LicenseManager.CurrentContext);
                        LicenseManager.CurrentContext = ctx;
                    }
                    catch
                    {
                    }

                    if (result == null)
                    {
                        result = GetRunTimeLicenseNative(Activator.CreateInstance<T>());
                    }

                    if (result == null)
                    {
                        result = new LicenseValidator<T>(null, true, DateTime.MinValue);
                    }

                    try
                    {
                        // Diagnostic logging failures are swallowed so they cannot change the
                        // resolved license.
                        if (DiagnosticLog.GCFolder == null)
                        {
                            DiagnosticLog.GCFolder = GetGrapeCityFolder();
                        }
                        if (DiagnosticLog.IsEnabled())
                        {
                            DiagnosticLog.Write(Activator.CreateInstance<T>());
                        }
                    }
                    catch
                    {
                    }

                    _runTimeLicense = result;
                }
                return _runTimeLicense;
            }
        }

        /// <summary>
        /// Unix, MacOSX and the cast platform value use the per-user local application data folder;
        /// every other platform uses the machine-wide common application data folder. Either way
        /// the result ends in a "GrapeCity" subfolder.
        /// </summary>
        internal static string GetGrapeCityFolder()
        {
            bool isLinux = true;
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Unix:
                case (PlatformID)128:
                case PlatformID.MacOSX:
                    isLinux = true;
                    break;
                default:
                    isLinux = false;
                    break;
            }
            return Path.Combine(Environment.GetFolderPath(isLinux ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData), "GrapeCity");
        }

        /// <summary>
        /// Reads files named ".license" and ".data" from a subfolder named after the product GUID;
        /// either may be missing, in which case the key or data stays null.
        /// </summary>
        private static LicenseValidator<T> GetDesignTimeLicenseNative(T product)
        {
            var key = (string)null;
            var data = (string)null;
            // The do/while(false) lets a missing or empty data file break out without affecting
            // the key already read.
            do
            {
                var folder = GetGrapeCityFolder();
                {
                    var path = Path.Combine(folder, product.Guid.ToString(), ".license");
                    if (File.Exists(path))
                    {
                        key = File.ReadAllText(path);
                        if (!string.IsNullOrEmpty(key))
                            key = key.Trim();
                    }
                }
                {
                    var path = Path.Combine(folder, product.Guid.ToString(), ".data");
                    if (!File.Exists(path))
                        break;
                    data = File.ReadAllText(path);
                    if (string.IsNullOrEmpty(data))
                        break;
                    data = data.Trim();
                }
            } while (false);

            // With no data the compiled date is DateTime.MinValue.
            var compiledDate = ParseProductData(product.Guid, data);
            return new LicenseValidator<T>(key, false, compiledDate);
        }

        /// <summary>
        /// Parses data as a GUID and XORs it byte-wise with the product GUID to rebuild a 64-bit
        /// value for DateTime.FromBinary; any parse or conversion failure yields DateTime.MinValue.
        /// </summary>
        private static DateTime ParseProductData(Guid guid, string data)
        {
            if (string.IsNullOrEmpty(data))
                return DateTime.MinValue;
            var compiledDate = DateTime.MinValue;
            try
            {
                var productGuid = guid;
                var fileGuid = Guid.Parse(data);
                var pg = productGuid.ToByteArray();
                var fg = fileGuid.ToByteArray();
                long numData = 0;
                // Bytes are taken in pairs: for pair i, if the XOR of byte 2i equals the XOR of
                // byte 2i+1, that value becomes byte i of the result, otherwise 0xff does; for
                // example equal XORs of 0x12 give byte 0x12, and unequal ones give 0xff. Byte i is
                // shifted 8*i bits, so pair 0 lands in the lowest byte.
                for (int i = 0; i < 8; i++)
                {
                    long x = 0xff;
                    if ((pg[i * 2] ^ fg[i * 2]) == (pg[(i * 2) + 1] ^ fg[(i * 2) + 1]))
                        x = (byte)(pg[i * 2] ^ fg[i * 2]);
                    numData |= (x & 0xff) << (8 * i);
                }
                compiledDate = DateTime.FromBinary(numData);
            }
            catch
            {
            }
            return compiledDate;
        }

        /// <summary>
        /// Does nothing when there is no design-time native data to save.
        /// </summary>
        public static void WriteLicenseContext(LicenseContext context)
        {
            var nativeData = DesignTimeLicense.NativeData;
            if (string.IsNullOrEmpty(nativeData))
                return;

            var values = new List<string>();
            // The saved key is "<today as DateTime binary>;<native data>", for example "n;A;B" for
            // native data "A;B"; ReadLicenseContext accepts it only if it splits into exactly
            // three parts, so the native data must contain exactly one ';'.
            values.Add(DateTime.Today.ToBinary().ToString(CultureInfo.InvariantCulture));
            values.Add(nativeData);
            var key = String.Join(";", values);
            // The proxy type makes the key stored under the product GUID rather than the real type
            // name.
            context.SetSavedLicenseKey(new ProductTypeProxy(), key);
        }

        private static LicenseValidator<T> ReadLicenseContext(LicenseContext context)
        {
            var foundInLibrary = false;
            var type = new ProductTypeProxy();
            // Tries the context without an assembly first, then each loaded assembly until one
            // returns a key.
            string key = context.GetSavedLicenseKey(type, null);
            if (string.IsNullOrEmpty(key))
            {
                var entry = Assembly.GetEntryAssembly();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    key = context.GetSavedLicenseKey(type, asm);
                    if (!string.IsNullOrEmpty(key))
                    {
                        // A key from an assembly whose public key token differs from the entry
                        // assembly's is treated as coming from a library; an unsigned assembly or
                        // a missing entry assembly counts as a mismatch too.
                        if (!HasSamePublicKeyToken(asm, entry))
                            foundInLibrary = true;
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(key))
                return null;
            var data = key.Split(';');
            if (data.Length != 3)
                return null;
            // long.Parse throws on a malformed date part; the exception reaches RunTimeLicense,
            // which ignores it and moves on to the resource scan.
            var compiledDate = DateTime.FromBinary(long.Parse(data[0]));
            var info = new LicenseValidator<T>($"{data[1]};{data[2]}", true, compiledDate);
            // A library-supplied key is kept only if the product allows that or the validator's
            // features contain "[plugin-lic]".
            if (foundInLibrary)
            {
                if (Activator.CreateInstance<T>().AllowLicenseInLibrary)
                    return info;

                var features = info.Features;
                if (string.IsNullOrEmpty(features) || !features.Contains("[plugin-lic]"))
                    return null;

                return info;
            }
            return info;
        }

        /// <summary>
        /// With an entry assembly the search runs in three passes: the entry's own resources with
        /// no prefix rule, then every assembly whose target name must be prefixed by the entry's
        /// token or name, then every assembly with no prefix rule, accepted only under the library
        /// rule.
        /// </summary>
        private static LicenseValidator<T> GetRunTimeLicenseNative(T product)
        {
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
            {
                var info = GetRunTimeLicenseNativeCore(product, entry, null);
                if (info != null)
                    return info;

                info = GetRunTimeLicenseNativeFromDomain(product, entry);
                if (info != null)
                    return info;

                info = GetRunTimeLicenseNativeFromDomain(product, null);
                if (info != null)
                {
                    if (product.AllowLicenseInLibrary)
                        return info;

                    var features = info.Features;
                    if (string.IsNullOrEmpty(features) || !features.Contains("[plugin-lic]"))
                        return null;

                    return info;
                }

                return null;
            }

            // Without an entry assembly every loaded assembly is scanned with no prefix rule and
            // no library restriction.
            return GetRunTimeLicenseNativeFromDomain(product, null);
        }

        private static LicenseValidator<T> GetRunTimeLicenseNativeFromDomain(T product, Assembly entry)
        {
            // Returns the first match in the order the domain lists its assemblies.
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var info = GetRunTimeLicenseNativeCore(product, asm, entry);
                if (info != null)
                    return info;
            }
            return null;
        }

        private static LicenseValidator<T> GetRunTimeLicenseNativeCore(T product, Assembly target, Assembly entry)
        {
            // Dynamic assemblies are skipped because their manifest resources cannot be
            // enumerated.
            if (target.IsDynamic)
                return null;

            foreach (var name in target.GetManifestResourceNames())
            {
                if (!name.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
                    continue;

                LicenseValidator<T> info = null;
                try
                {
                    var stream = target.GetManifestResourceStream(name);
                    info = GetRunTimeLicenseNativeFromStream(product, target, entry, stream);
                }
                catch { }
                if (info != null)
                    return info;
            }

            return null;
        }

        private static LicenseValidator<T> GetRunTimeLicenseNativeFromStream(T product, Assembly target, Assembly entry, Stream stream)
        {
            var lines = new List<string>();
            using (var reader = new StreamReader(stream))
            {
                while (!reader.EndOfStream)
                {
                    lines.Add(reader.ReadLine());
                }
            }
            var productId = product.Guid.ToString();
            string keyData = null;
            // Only the first non-empty line starting with the product GUID (compared ignoring
            // case) is used; later lines for the same product are never tried.
            foreach (var lic in lines)
            {
                if (string.IsNullOrEmpty(lic))
                    continue;

                if (lic.StartsWith(productId, StringComparison.OrdinalIgnoreCase))
                {
                    keyData = lic;
                    break;
                }
            }
            if (!string.IsNullOrEmpty(keyData))
                return ParseNativeLicenseData(target, entry, keyData);
            return null;
        }

        /// <summary>
        /// Expects five ';'-separated fields: GUID, compiled date as DateTime binary, Base64 of the
        /// UTF-8 target name, and two key parts that are rejoined as "part3;part4".
        /// </summary>
        private static LicenseValidator<T> ParseNativeLicenseData(Assembly target, Assembly entry, string licenseLine)
        {
            var data = licenseLine.Split(';');
            if (data.Length != 5)
                return null;

            var compiledDate = DateTime.FromBinary(long.Parse(data[1]));
            var targetName = Encoding.UTF8.GetString(Convert.FromBase64String(data[2]));
            var newKey = $"{data[3]};{data[4]}";
            if (VerifyTargetName(target, entry, targetName))
                return new LicenseValidator<T>(newKey, true, compiledDate);
            else if (entry != null)
            {
                if (VerifyTargetName(target, null, targetName))
                {
                    if (HasSamePublicKeyToken(target, entry))
                    {
                        return new LicenseValidator<T>(newKey, true, compiledDate);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// With an entry, the target name must begin with "&lt;entry token&gt;." or, failing that,
        /// "&lt;entry name&gt;."; that prefix is stripped, so "TOKEN.Lib" becomes "Lib". The
        /// remainder must then equal the target's public key token ignoring case, or else match by
        /// file name.
        /// </summary>
        private static bool VerifyTargetName(Assembly target, Assembly entry, string targetName)
        {
            if (entry != null)
            {
                var matched = false;
                do
                {
                    var entryPublicKey = GetAssemblyPublicKeyToken(entry);
                    if (!string.IsNullOrEmpty(entryPublicKey))
                    {
                        matched = RemoveTargetPrefix(ref targetName, entryPublicKey);
                    }
                    if (!matched)
                    {
                        var entryName = entry.GetName().Name;
                        if (!string.IsNullOrEmpty(entryName))
                        {
                            matched = RemoveTargetPrefix(ref targetName, entryName);
                        }
                    }
                } while (false);
                if (!matched)
                    return false;
            }

            do
            {
                var name = GetAssemblyPublicKeyToken(target);
                if (string.IsNullOrEmpty(name))
                    break;
                if (targetName.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return true;
            } while (false);

            return VerifyTargetNameByFileName(target, targetName);
        }

        /// <summary>
        /// Requires a non-empty CodeBase; otherwise no file-name match is possible.
        /// </summary>
        private static bool VerifyTargetNameByFileName(Assembly target, string targetName)
        {
            targetName = RemoveFileSuffix(targetName);
            var assemblyName = target.GetName();
            if (!string.IsNullOrEmpty(assemblyName.CodeBase))
            {
                if (target == Assembly.GetEntryAssembly())
                {
                    // For the entry assembly, the executable name from the first command-line
                    // argument is compared without its suffix.
                    if (string.Compare(
                        RemoveFileSuffix(new FileInfo(Environment.GetCommandLineArgs()[0]).Name),
                        targetName,
                        StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                }
                foreach (var module in target.GetLoadedModules())
                {
                    var name = RemoveFileSuffix(module.Name);
                    // Modules whose name is wrapped in angle brackets are compared by ScopeName
                    // instead.
                    if (name.StartsWith("<") && name.EndsWith(">"))
                    {
                        name = RemoveFileSuffix(module.ScopeName);
                    }
                    if (string.Compare(name, targetName, StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the token as uppercase hex without dashes, or an empty string for an unsigned
        /// assembly or when reading it throws, which covers a null assembly as well.
        /// </summary>
        private static string GetAssemblyPublicKeyToken(Assembly asm)
        {
            try
            {
                var token = asm.GetName().GetPublicKeyToken();
                if (token != null && token.Length > 0)
                {
                    return BitConverter.ToString(token).Replace("-", string.Empty);
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// An unsigned first assembly never matches, even when the second is unsigned too.
        /// </summary>
        private static bool HasSamePublicKeyToken(Assembly asm1, Assembly asm2)
        {
            var p1 = GetAssemblyPublicKeyToken(asm1);
            if (!string.IsNullOrEmpty(p1))
            {
                var p2 = GetAssemblyPublicKeyToken(asm2);
                if (string.Compare(p1, p2, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty prefix counts as a match without changing the name; otherwise "prefix." is
        /// removed ignoring case, so "App.Lib" with prefix "App" becomes "Lib".
        /// </summary>
        private static bool RemoveTargetPrefix(ref string targetName, string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
                return true;
            var tag = $"{prefix}.";
            if (targetName.StartsWith(tag, StringComparison.OrdinalIgnoreCase))
            {
                targetName = targetName.Substring(tag.Length);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Strips one trailing ".exe" or ".dll" ignoring case, so "App.DLL" becomes "App"; other
        /// names are returned unchanged.
        /// </summary>
        private static string RemoveFileSuffix(string filename)
        {
            if (filename.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ||
                filename.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                filename = filename.Substring(0, filename.Length - 4);
            }
            return filename;
        }

        /// <summary>
        /// The standard license contexts look saved keys up by the type's AssemblyQualifiedName, so
        /// this proxy makes both reading and writing use the product GUID string as that key.
        /// </summary>
        private class ProductTypeProxy : TypeDelegator
        {
            public ProductTypeProxy() : base(typeof(T))
            {
            }

            public override String AssemblyQualifiedName
            {
                get { return Activator.CreateInstance<T>().Guid.ToString(); }
            }
        }
    }
}
