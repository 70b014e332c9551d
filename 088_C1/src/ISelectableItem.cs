/*
 * Finds and parses license data for product type T. DesignTimeLicense loads the license text and
 * an encoded expiry date from files in a per-product folder under a platform-dependent application
 * data directory, then caches the result per thread. A separate path reads lines from a stream,
 * takes the first one that starts with the product id, and splits it into five fields. It accepts
 * the entry only if its encoded assembly spec matches the requiring assembly, optionally after a
 * prefix naming the context assembly. Matching uses public key tokens, the entry executable's file
 * name and loaded module names, all case-insensitive and with .exe or .dll removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

internal static class ISelectableItem<T> where T : LicensedProduct, new()
{
    /// <summary>
    /// Because the field is ThreadStatic, each thread has its own cache, so the first access on
    /// every thread reads the files again.
    /// </summary>
    [ThreadStatic]
    private static IPopupLocator<T> cachedLicense;
    [ThreadStatic]
    private static IPopupLocator<T> fallbackLicense;

    /// <summary>
    /// The signature must parse as a Guid. For each of 8 byte pairs, bytes 2i and 2i+1 are XORed
    /// with the same bytes of the key; if the two results agree, that value becomes byte i of a
    /// little-endian long, and if not, byte i is 0xFF. For example, key bytes 0x10,0x20 against
    /// signature bytes 0x15,0x25 both give 0x05, so bits 0 to 7 become 0x05. Empty input or any
    /// exception returns DateTime.MinValue.
    /// </summary>
    private static DateTime ParseExpiryDate(Guid key, string dataSignature)
    {
        if (string.IsNullOrEmpty(dataSignature))
        {
            return DateTime.MinValue;
        }
        DateTime minValue = DateTime.MinValue;
        try
        {
            Guid keyGuid = key;
            Guid signatureGuid = Guid.Parse(dataSignature);
            byte[] keyBytes = keyGuid.ToByteArray();
            byte[] signatureBytes = signatureGuid.ToByteArray();
            long binaryDate = 0L;
            for (int i = 0; i < 8; i++)
            {
                long part = 0xffL;
                if ((keyBytes[i * 2] ^ signatureBytes[i * 2]) == (keyBytes[(i * 2) + 1] ^ signatureBytes[(i * 2) + 1]))
                {
                    part = (byte)(keyBytes[i * 2] ^ signatureBytes[i * 2]);
                }
                // The shift places byte i at bits 8i to 8i+7, so i = 2 fills bits 16 to 23.
                binaryDate |= (part & 0xffL) << (8 * i);
            }
            return DateTime.FromBinary(binaryDate);
        }
        catch
        {
        }
        return minValue;
    }

    internal static string GetLicenseFolder()
    {
        bool isWindows = true;
        // Unix, MacOSX and the value 128 use the per-user local application data folder, and every
        // other platform uses the machine-wide common application data folder. A fixed subfolder
        // name is appended in both cases.
        switch (Environment.OSVersion.Platform)
        {
            case PlatformID.Unix:
            case PlatformID.MacOSX:
            case (PlatformID)128:
                isWindows = false;
                break;
        }
        string folder = Path.Combine(Environment.GetFolderPath(isWindows ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData), "GrapeCity");
        return folder;
    }

    private static IPopupLocator<T> LoadLicense(T product)
    {
        string licenseText = null;
        string contents = null;
        string licenseFolder = GetLicenseFolder();
        // ".license" is passed as its own path segment, so this is a file named ".license" inside
        // a folder named after the product id.
        string path = Path.Combine(licenseFolder, product.ProductId.ToString(), ".license");
        if (File.Exists(path))
        {
            licenseText = File.ReadAllText(path);
            if (!string.IsNullOrEmpty(licenseText))
            {
                licenseText = licenseText.Trim();
            }
        }
        string dataPath = Path.Combine(licenseFolder, product.ProductId.ToString(), ".data");
        if (File.Exists(dataPath))
        {
            contents = File.ReadAllText(dataPath);
            if (!string.IsNullOrEmpty(contents))
            {
                contents = contents.Trim();
            }
        }
        // If the .data file is missing, contents stays null and the expiry date comes back as
        // DateTime.MinValue.
        DateTime designTimeLimitDate = ParseExpiryDate(product.ProductId, contents);
        // licenseText is null when the file is absent. The false flag marks a file-loaded license,
        // while entries read from a stream pass true.
        return new IPopupLocator<T>(licenseText, false, designTimeLimitDate);
    }

    private static IPopupLocator<T> FindMatchingLicense(T product, Assembly licenseRequiredAssembly, Assembly licenseProviderContextAssembly, Stream stream)
    {
        List<string> list = new List<string>();
        // Disposing the StreamReader also closes the stream passed in, so callers cannot read from
        // it afterwards.
        using (StreamReader reader = new StreamReader(stream))
        {
            while (!reader.EndOfStream)
            {
                list.Add(reader.ReadLine());
            }
        }
        string prefix = product.ProductId.ToString();
        string licKey = null;
        foreach (string line in list)
        {
            // Only the first non-empty line whose start matches the product id, ignoring case, is
            // used, and later matches are ignored.
            if (!(string.IsNullOrEmpty(line) || (!line.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))))
            {
                licKey = line;
                break;
            }
        }
        if (!string.IsNullOrEmpty(licKey))
        {
            return ParseLicenseEntry(licenseRequiredAssembly, licenseProviderContextAssembly, licKey);
        }
        return null;
    }

    private static IPopupLocator<T> ParseLicenseEntry(Assembly licenseRequiredAssembly, Assembly licenseProviderContextAssembly, string licKey)
    {
        // An entry has exactly five semicolon-separated fields. Field 1 is an invariant-culture
        // long for DateTime.FromBinary, field 2 is Base64 UTF-8 text naming the assemblies, and
        // fields 3 and 4 are rejoined as the license string. Any other field count returns null,
        // while a malformed number or Base64 text throws FormatException out of this method.
        string[] parts = licKey.Split(new char[] { ';' });
        if (parts.Length != 5)
        {
            return null;
        }
        DateTime designTimeLimitDate = DateTime.FromBinary(long.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
        string assemblyNames = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
        string licenseString = $"{parts[3]};{parts[4]}";
        if (MatchesAssembly(licenseRequiredAssembly, licenseProviderContextAssembly, assemblyNames))
        {
            return new IPopupLocator<T>(licenseString, true, designTimeLimitDate);
        }
        // This is the second attempt. If the context-prefixed match fails, the entry is still
        // accepted when the spec names the required assembly alone and both assemblies have the
        // same public key token.
        if (((licenseProviderContextAssembly != null) && MatchesAssembly(licenseRequiredAssembly, null, assemblyNames)) && HasSamePublicKey(licenseRequiredAssembly, licenseProviderContextAssembly))
        {
            return new IPopupLocator<T>(licenseString, true, designTimeLimitDate);
        }
        return null;
    }

    /// <summary>
    /// With a context assembly, the spec must start with "token." or else "name." for that
    /// assembly, and the prefix is removed. The remainder must then equal the required assembly's
    /// token or name. For example, "ABCDEF0123456789.MyApp" with a context token ABCDEF0123456789
    /// leaves "MyApp" to compare.
    /// </summary>
    private static bool MatchesAssembly(Assembly licenseRequiredAssembly, Assembly licenseProviderContextAssembly, string assemblyNames)
    {
        if (licenseProviderContextAssembly != null)
        {
            bool consumed = false;
            string publicKeyToken = GetPublicKeyTokenHex(licenseProviderContextAssembly);
            if (!string.IsNullOrEmpty(publicKeyToken))
            {
                consumed = ConsumePrefix(ref assemblyNames, publicKeyToken);
            }
            if (!consumed)
            {
                string name = licenseProviderContextAssembly.GetName().Name;
                if (!string.IsNullOrEmpty(name))
                {
                    consumed = ConsumePrefix(ref assemblyNames, name);
                }
            }
            if (!consumed)
            {
                return false;
            }
        }
        string requiredToken = GetPublicKeyTokenHex(licenseRequiredAssembly);
        if (!string.IsNullOrEmpty(requiredToken) && assemblyNames.Equals(requiredToken, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        return IsAssemblyNamed(licenseRequiredAssembly, assemblyNames);
    }

    private static bool IsAssemblyNamed(Assembly licenseRequiredAssembly, string assemblyName)
    {
        assemblyName = StripExtension(assemblyName);
        // An entry assembly with no file location is matched by the file name in the first
        // command-line argument.
        if (string.IsNullOrEmpty(licenseRequiredAssembly.Location) && (licenseRequiredAssembly == Assembly.GetEntryAssembly()))
        {
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            if ((commandLineArgs != null) && (commandLineArgs.Length > 0))
            {
                string executableName = StripExtension(new FileInfo(commandLineArgs[0]).Name);
                if (string.Compare(executableName, assemblyName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
        }
        foreach (Module module in licenseRequiredAssembly.GetLoadedModules())
        {
            string moduleName = StripExtension(module.Name);
            // Module names wrapped in angle brackets are not file names, so the module's ScopeName
            // is compared instead.
            if (moduleName.StartsWith("<") && moduleName.EndsWith(">"))
            {
                moduleName = StripExtension(module.ScopeName);
            }
            if (string.Compare(moduleName, assemblyName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the token bytes as uppercase hex with no dashes, so 0xB7,0x7A becomes "B77A". An
    /// unsigned assembly or any exception gives an empty string.
    /// </summary>
    private static string GetPublicKeyTokenHex(Assembly assembly)
    {
        try
        {
            byte[] publicKeyToken = assembly.GetName().GetPublicKeyToken();
            if ((publicKeyToken != null) && (publicKeyToken.Length > 0))
            {
                return BitConverter.ToString(publicKeyToken).Replace("-", string.Empty);
            }
        }
        catch
        {
        }
        return string.Empty;
    }

    /// <summary>
    /// An unsigned left assembly always gives false, even when the right one is also unsigned.
    /// </summary>
    private static bool HasSamePublicKey(Assembly left, Assembly right)
    {
        string publicKeyToken = GetPublicKeyTokenHex(left);
        if (!string.IsNullOrEmpty(publicKeyToken))
        {
            string otherToken = GetPublicKeyTokenHex(right);
            if (string.Compare(publicKeyToken, otherToken, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An empty prefix counts as consumed and leaves the string unchanged. Otherwise "prefix." is
    /// removed ignoring case, so "Foo.Bar" with "foo" leaves "Bar".
    /// </summary>
    private static bool ConsumePrefix(ref string assemblyNames, string assemblyPublicKeyToken)
    {
        if (string.IsNullOrEmpty(assemblyPublicKeyToken))
        {
            return true;
        }
        string prefix = assemblyPublicKeyToken + ".";
        if (assemblyNames.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
        {
            assemblyNames = assemblyNames.Substring(prefix.Length);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a trailing .exe or .dll, in any case, is removed: "App.DLL" becomes "App" and
    /// "App.config" is unchanged.
    /// </summary>
    private static string StripExtension(string assembly)
    {
        if (assembly.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || 
            assembly.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
        {
            assembly = assembly.Substring(0, assembly.Length - 4);
        }
        return assembly;
    }

    /// <summary>
    /// A new T built through the parameterless-constructor constraint supplies the product id.
    /// LoadLicense always returns an object, so the files are read once per thread.
    /// </summary>
    public static IPopupLocator<T> DesignTimeLicense
    {
        get 
        {
            if (cachedLicense == null)
            {
                cachedLicense = LoadLicense(new T());
            }
            return cachedLicense;
        }
    }
}
