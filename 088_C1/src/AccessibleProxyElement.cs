/*
 * Resolves license objects for a product type T and caches one design-time and one run-time result
 * per thread. The design-time path reads a key file and an encoded expiry file from a per-machine
 * folder. The run-time path scans manifest resources ending in ".gclicx", first in the entry
 * assembly and then in every loaded assembly. A resource line is accepted only when it starts with
 * T's product id and its encoded module name matches the inspected assembly by public key token or
 * module name. Parsing and I/O failures are swallowed, so a missing or malformed license gives a
 * default object rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GrapeCity.Common;

/// <summary>
/// ライセンス対象の型をアクティベートする
/// </summary>
internal static class AccessibleProxyElement<T> where T : ProductInfo2, new()
{
    // ThreadStatic属性がついているフィールドは最低限必要。
    // スレッドごとに別々のライセンス情報を保持するため。
    [ThreadStatic]
    private static CalendarGrid<T> designTimeLicense;

    /// <summary>
    /// Filled by RunTimeLicense from embedded resources; once non-null on a thread, the same object
    /// is returned to that thread's later calls.
    /// </summary>
    [ThreadStatic]
    private static CalendarGrid<T> runTimeLicense;

    /// <summary>
    /// アセンブリまたはクラスの設計ライセンスを取得します。
    /// </summary>
    /// <remarks>
    /// 型 <typeparamref name="T"/> のアセンブリまたはクラスの設計ライセンスを無条件で取得します。
    /// </remarks>
    /// <returns>取得したライセンスを参照する <see cref="CalendarGrid{T}"/> オブジェクト。</returns>
    public static CalendarGrid<T> DesignTimeLicense
    {
        // The first access on each thread builds a fresh T and reads the files; later accesses on
        // that thread return the cached object even if the files have changed.
        get
        {
            if (designTimeLicense == null)
            {
                var instance = new T();
                designTimeLicense = LoadLicense(instance);
            }
            return designTimeLicense;
        }
    }

    /// <summary>
    /// アセンブリまたはクラスのランタイムライセンスを取得します。
    /// </summary>
    /// <remarks>
    /// 型 <typeparamref name="T"/> のアセンブリまたはクラスのランタイムライセンスを検証条件付きで取得します。
    /// </remarks>
    /// <returns>取得したライセンスを参照する <see cref="CalendarGrid{T}"/> オブジェクト。</returns>
    public static CalendarGrid<T> RunTimeLicense
    {
        // Never returns null: when no resource matches, a license with no key, the run-time flag
        // true and DateTime.MinValue as its date is cached instead.
        get
        {
            if (runTimeLicense == null)
            {
                CalendarGrid<T> license = null;
                if (license == null || license.State == ActivationState.TrialExpired)
                {
                    var instance = new T();
                    var lic = FindLicense(instance);
                    if (license == null || (lic != null && lic.IsExpired))
                        license = lic;
                }

                if (license == null)
                    license = new CalendarGrid<T>(null, true, DateTime.MinValue);

                // Diagnostics are best effort: any exception from setting the data directory or
                // writing the log is discarded, so the license is still cached and returned.
                try
                {
                    // The folder is assigned only when nothing has set it yet, so an earlier value
                    // is kept.
                    if (LicenseDiagnostics.DataDirectory == null)
                        LicenseDiagnostics.DataDirectory = GetLicenseFolder();
                    if (LicenseDiagnostics.HasLogDirectory())
                        LicenseDiagnostics.WriteLog(new T());
                }
                catch
                {
                }
                runTimeLicense = license;
            }
            return runTimeLicense;
        }
    }

    /// <summary>
    /// ライセンス情報保存用のディレクトリのパスを取得
    /// </summary>
    internal static string GetLicenseFolder()
    {
        // Unix, MacOSX and the raw platform value 128 select the per-user local application data
        // folder; every other platform uses the machine-wide common application data folder.
        bool isWindows = true;
        int platform = (int)Environment.OSVersion.Platform;
        if (platform == (int)PlatformID.Unix || platform == (int)PlatformID.MacOSX || platform == 128)
            isWindows = false;
        string basePath = Environment.GetFolderPath(isWindows ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData);
        return System.IO.Path.Combine(basePath, "GrapeCity");
    }

    /// <summary>
    /// Both files are optional: a missing license file leaves the key null, and a missing or empty
    /// data file makes the date DateTime.MinValue. The result is built with the run-time flag
    /// false.
    /// </summary>
    private static CalendarGrid<T> LoadLicense(T instance)
    {
        string key = null;
        string data = null;
        string path = GetLicenseFolder();

        // Combine puts the file inside a subfolder named after the product Guid, giving a path of
        // the form folder/<guid>/.license.
        var licensePath = System.IO.Path.Combine(path, instance.ProductId.ToString(), ".license");
        if (System.IO.File.Exists(licensePath))
        {
            key = System.IO.File.ReadAllText(licensePath);
            if (!string.IsNullOrEmpty(key))
            {
                key = key.Trim();
            }
        }

        var dataPath = System.IO.Path.Combine(path, instance.ProductId.ToString(), ".data");
        if (System.IO.File.Exists(dataPath))
        {
            data = System.IO.File.ReadAllText(dataPath);
            if (!string.IsNullOrEmpty(data))
            {
                data = data.Trim();
            }
        }

        DateTime baseDate = ParseExpirationDate(instance.ProductId, data);

        return new CalendarGrid<T>(key, false, baseDate);
    }

    /// <summary>
    /// Recovers a DateTime by XOR-ing the data Guid's bytes with the product id's bytes. Output
    /// byte i comes from bytes 2i and 2i+1: if both XORs agree that value is used, otherwise 0xFF.
    /// For example, id bytes 0x12,0x34 with data bytes 0x13,0x35 both XOR to 0x01, so byte 0
    /// becomes 0x01. The eight bytes are packed lowest first into a long for DateTime.FromBinary.
    /// </summary>
    private static DateTime ParseExpirationDate(Guid productId, string data)
    {
        if (string.IsNullOrEmpty(data))
            return DateTime.MinValue;

        var baseDate = DateTime.MinValue;

        // Data that is not a Guid, or a packed value that FromBinary rejects, lands in the catch
        // and leaves the result at DateTime.MinValue.
        try
        {
            var idDecode = productId;
            var dataDecode = Guid.Parse(data);

            var idDecodeBytes = idDecode.ToByteArray();
            var dataDecodeBytes = dataDecode.ToByteArray();

            long expire = 0;
            for (int i = 0; i < 8; i++)
            {
                // 配列isDecodeBytesの1要素は8bitの値を持つため
                // 変数expire(long型 8byte)へ8要素づつ流し込む
                // そのとき8要素づつずらしながら(i*8)格納することに注意!

                long elem = 0xFF;
                if ((idDecodeBytes[i * 2] ^ dataDecodeBytes[i * 2]) == (idDecodeBytes[(i * 2) + 1] ^ dataDecodeBytes[(i*2) + 1]))
                    elem = (idDecodeBytes[i * 2] ^ dataDecodeBytes[i * 2]);

                // Bitの最大値は0xFF
                // (DataBytesにマスキングしないとDecodeBytesの上位4byteが
                // 0xFF(逆転敵に値0)の場合補数反転されて上位の値が0x00に
                // なってしまう)
                expire = expire | ((elem & 0xFF) << 8 * i);
            }
            baseDate = DateTime.FromBinary(expire);
        }
        catch
        {
        }

        return baseDate;
    }

    /// <summary>
    /// With an entry assembly, the search order is its own resources, then every loaded assembly
    /// checked against the entry assembly, then every loaded assembly with no second assembly. That
    /// last, looser match is kept only for runtime-only products or when the license channel
    /// contains "[plugin-lic]"; otherwise null is returned. Without an entry assembly only the
    /// looser scan runs.
    /// </summary>
    private static CalendarGrid<T> FindLicense(T instance)
    {
        var assembly = Assembly.GetEntryAssembly();
        if (assembly != null)
        {
            var license = FindLicenseResource(instance, assembly, null);
            if (license != null)
                return license;
            license = FindLicenseInLoadedAssemblies(instance, assembly);
            if (license != null)
                return license;
            license = FindLicenseInLoadedAssemblies(instance, null);
            if (license != null)
            {
                if (instance.IsRuntimeOnly)
                    return license;
                // 以後の処理がName-Only、Public-Key-Tokenの判定をしている場合はプラグインライセンスなのでreturn
                string data2 = license.Channel;
                if (!string.IsNullOrEmpty(data2))
                {
                    if (data2.Contains("[plugin-lic]"))
                        return license;
                }
            }
            return null;
        }
        return FindLicenseInLoadedAssemblies(instance, null);
    }

    /// <summary>
    /// Assemblies are visited in the order GetAssemblies returns them and the first match wins;
    /// targetAssembly is passed on as the licensed-object assembly.
    /// </summary>
    private static CalendarGrid<T> FindLicenseInLoadedAssemblies(T instance, Assembly targetAssembly)
    {
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            CalendarGrid<T> license = FindLicenseResource(instance, asm, targetAssembly);
            if (license != null)
                return license;
        }

        return null;
    }

    private static CalendarGrid<T> FindLicenseResource(T instance, Assembly licenseTargetAssembly, Assembly licensedObjectAssembly)
    {
        CalendarGrid<T> license = null;
        // Dynamic assemblies are skipped before their resource names are requested.
        if (licenseTargetAssembly.IsDynamic)
            return license;
        foreach (string resource in licenseTargetAssembly.GetManifestResourceNames())
        {
            if (resource.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
            {
                // An unreadable stream or a malformed line in one resource is ignored, and the
                // search moves on to the next resource name.
                try
                {
                    Stream resourceStream = licenseTargetAssembly.GetManifestResourceStream(resource);
                    license = FindLicenseInStream(instance, licenseTargetAssembly, licensedObjectAssembly, resourceStream);
                }
                catch { }

                if (license != null)
                {
                    break;
                }
            }
        }

        return license;
    }

    /// <summary>
    /// Disposing the reader after all lines are read also closes the resource stream. Only the
    /// first non-empty line that starts with the product Guid's string form, ignoring case, is
    /// parsed; later lines for the same id are not considered.
    /// </summary>
    private static CalendarGrid<T> FindLicenseInStream(T instance, Assembly licenseTargetAssembly, Assembly licensedObjectAssembly, Stream file)
    {
        List<string> productList = new List<string>();

        using (StreamReader reader = new StreamReader(file))
        {
            while (!reader.EndOfStream)
            {
                productList.Add(reader.ReadLine());
            }
        }

        string idStr = instance.ProductId.ToString();
        string productInfo = null;
        foreach (string productWithInfo in productList)
        {
            if (!string.IsNullOrEmpty(productWithInfo) && productWithInfo.StartsWith(idStr, StringComparison.OrdinalIgnoreCase))
            {
                productInfo = productWithInfo;
                break;
            }
        }

        if (!string.IsNullOrEmpty(productInfo))
        {
            return ParseLicenseLine(licenseTargetAssembly, licensedObjectAssembly, productInfo);
        }
        return null;
    }

    /// <summary>
    /// Expects exactly five ';'-separated fields: product id, a long for DateTime.FromBinary, a
    /// Base64 UTF-8 module name, and two key parts that are rejoined with ';' as the key string.
    /// Any other field count returns null; a bad number or bad Base64 throws to the caller's catch.
    /// </summary>
    private static CalendarGrid<T> ParseLicenseLine(Assembly licenseTargetAssembly, Assembly licensedObjectAssembly, string productInfo)
    {
        string[] values = productInfo.Split(';');
        if (values.Length != 5)
            return null;
        DateTime expireDate = DateTime.FromBinary(long.Parse(values[1], CultureInfo.InvariantCulture));
        string licensedModuleName = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(values[2]));
        string keyString = values[3] + ";" + values[4];

        if (IsLicenseMatch(licenseTargetAssembly, licensedObjectAssembly, licensedModuleName))
            return new CalendarGrid<T>(keyString, true, expireDate);

        // Fallback match: the module name is checked against the target assembly alone, and the
        // two assemblies must then share a non-empty public key token.
        if (licensedObjectAssembly != null && IsLicenseMatch(licenseTargetAssembly, null, licensedModuleName) && HasSamePublicKey(licenseTargetAssembly, licensedObjectAssembly))
        {
            return new CalendarGrid<T>(keyString, true, expireDate);
        }

        return null;
    }

    /// <summary>
    /// With a licensed-object assembly, the module name must start with that assembly's public key
    /// token hex or its simple name followed by a dot, and that prefix is removed. For example,
    /// "App.Lib.dll" with simple name "App" becomes "Lib.dll". The rest must then equal the
    /// target's token hex or one of its module names.
    /// </summary>
    private static bool IsLicenseMatch(Assembly licenseTargetAssembly, Assembly licensedObjectAssembly, string licensedModuleName)
    {
        if (licensedObjectAssembly != null)
        {
            bool ret = false;
            string assemblyDataifInfo = GetPublicKeyTokenHex(licensedObjectAssembly);
            if (!string.IsNullOrEmpty(assemblyDataifInfo))
            {
                // Public Key Token
                ret = TryConsumePrefix(ref licensedModuleName, assemblyDataifInfo);
            }
            if (!ret)
            {
                // Simple Name
                string licensedObjectModuleName = licensedObjectAssembly.GetName().Name;
                if (!string.IsNullOrEmpty(licensedObjectModuleName))
                {
                    ret = TryConsumePrefix(ref licensedModuleName, licensedObjectModuleName);
                }
            }

            if (!ret)
                return false;
        }

        string assemblyInfo = GetPublicKeyTokenHex(licenseTargetAssembly);
        if (!string.IsNullOrEmpty(assemblyInfo) && licensedModuleName.Equals(assemblyInfo, StringComparison.OrdinalIgnoreCase))
            return true;

        return IsAssemblyNamed(licenseTargetAssembly, licensedModuleName);
    }


    private static bool IsAssemblyNamed(Assembly licenseTargetAssembly, string licensedModuleName)
    {
        licensedModuleName = StripExtension(licensedModuleName);

        // An entry assembly with an empty Location is compared by the file name of the first
        // command-line argument instead.
        if (string.IsNullOrEmpty(licenseTargetAssembly.Location) && licenseTargetAssembly == Assembly.GetEntryAssembly())
        {
            var commandLineArgs = Environment.GetCommandLineArgs();
            if (commandLineArgs != null && commandLineArgs.Length > 0 && string.Compare(StripExtension(new System.IO.FileInfo(commandLineArgs[0]).Name), licensedModuleName, StringComparison.OrdinalIgnoreCase) == 0)
                return true;
        }
        foreach (var m in licenseTargetAssembly.GetLoadedModules())
        {
            string moduleName = StripExtension(m.Name);
            // Module names wrapped in angle brackets are replaced by the module's ScopeName before
            // comparing.
            if (moduleName.StartsWith("<") && moduleName.EndsWith(">"))
            {
                moduleName = StripExtension(m.ScopeName);
            }
            if (string.Compare(moduleName, licensedModuleName, StringComparison.OrdinalIgnoreCase) == 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the token as upper-case hex without dashes, so bytes 0xAB,0x01 give "AB01"; unsigned
    /// assemblies and any exception give an empty string.
    /// </summary>
    private static string GetPublicKeyTokenHex(Assembly assemblyToInspect)
    {
        try
        {
            byte[] keyToken = assemblyToInspect.GetName().GetPublicKeyToken();
            if (keyToken != null && keyToken.Length > 0)
            {
                return BitConverter.ToString(keyToken).Replace("-", string.Empty);
            }
        }
        catch { }

        return string.Empty;
    }

    private static bool HasSamePublicKey(Assembly licenseTargetAssembly, Assembly licensedObjectAssembly)
    {
        string info1 = GetPublicKeyTokenHex(licenseTargetAssembly);
        if (!string.IsNullOrEmpty(info1))
        {
            string info2 = GetPublicKeyTokenHex(licensedObjectAssembly);
            if (string.Compare(info1, info2, StringComparison.OrdinalIgnoreCase) == 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// An empty prefix counts as matched and leaves the name unchanged. Otherwise the prefix plus a
    /// dot must start the name, ignoring case, and is cut off through the ref parameter.
    /// </summary>
    private static bool TryConsumePrefix(ref string licensedModuleName, string currentDataifInfo)
    {
        if (string.IsNullOrEmpty(currentDataifInfo))
            return true;
        string word = currentDataifInfo + ".";
        if (licensedModuleName.StartsWith(word, StringComparison.OrdinalIgnoreCase))
        {
            licensedModuleName = licensedModuleName.Substring(word.Length);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a trailing ".exe" or ".dll", in any letter case, is removed; other names are returned
    /// as given.
    /// </summary>
    static string StripExtension(string moduleName)
    {
        if (moduleName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ||
            moduleName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            moduleName = moduleName.Substring(0, moduleName.Length - 4);

        return moduleName;
    }
}
