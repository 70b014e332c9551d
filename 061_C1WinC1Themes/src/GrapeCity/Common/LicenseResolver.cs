/*
 * Finds the stored license for product type T and caches one design-time and one runtime result on
 * each thread. At design time it reads a key file and a data file from a per-product folder under
 * application data. At run time it first asks a LicenseContext for a saved key, then falls back to
 * .gclicx resources embedded in the loaded assemblies, whose entries must name the entry assembly
 * or the assembly holding them. SaveLicenseKey writes the design-time key into a context in the
 * same three-part form that GetRuntimelicenseFromContext later splits. Every lookup returns null
 * on a miss, and the runtime property turns a final miss into a placeholder license.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace GrapeCity.Common {
  internal static class LicenseResolver<T> where T : ProductBase, new() {
    /// <summary>
    /// Being ThreadStatic, each thread starts with null and resolves its own copy, so a license
    /// found on one thread is not seen by another.
    /// </summary>
    [ThreadStatic]
    private static StoredLicense<T> designLicense_;
    [ThreadStatic]
    private static StoredLicense<T> runtimeLicense_;

    public static StoredLicense<T> DesignTimeLicense {
      get {
        if (LicenseResolver<T>.designLicense_ == null)
          LicenseResolver<T>.designLicense_ = LicenseResolver<T>.GetDesignlicense(Activator.CreateInstance<T>());
        return LicenseResolver<T>.designLicense_;
      }
    }

    public static StoredLicense<T> RunTimeLicense {
      get {
        // Lookup order: saved context key, then embedded resources, then an empty placeholder; the
        // result is cached even when it is only the placeholder.
        if (LicenseResolver<T>.runtimeLicense_ == null) {
          StoredLicense<T> licenseManager = (StoredLicense<T>) null;
          try {
            LicenseContext currentContext = System.ComponentModel.LicenseManager.CurrentContext;
            // Reading CurrentContext right after setting it to null gives the manager's default
            // context, so the saved key is looked up there rather than in whatever context was in
            // effect.
            System.ComponentModel.LicenseManager.CurrentContext = (LicenseContext) null;
            licenseManager = LicenseResolver<T>.GetRuntimelicenseFromContext(System.ComponentModel.LicenseManager.CurrentContext);
            System.ComponentModel.LicenseManager.CurrentContext = currentContext;
          }
          catch {
          }
          // A context license that reads as Failed is replaced only when resources give one whose
          // IsDirty is true; a missing context license takes whatever the resources return.
          if (licenseManager == null || licenseManager.State() == ItemState2.Failed) {
            StoredLicense<T> runtimelicense = LicenseResolver<T>.GetRuntimelicense(Activator.CreateInstance<T>());
            if (licenseManager == null || runtimelicense != null && runtimelicense.IsDirty())
              licenseManager = runtimelicense;
          }
          if (licenseManager == null)
            licenseManager = new StoredLicense<T>((string) null, true, DateTime.MinValue);
          try {
            // Diagnostics default to the license folder, a report is written only if that
            // directory already exists, and any logging error is dropped so it cannot block
            // license resolution.
            if (DiagnosticsLog.LogRoot == null)
              DiagnosticsLog.LogRoot = LicenseResolver<T>.GetLicenseFolder();
            if (DiagnosticsLog.LogDirectoryExists())
              DiagnosticsLog.WriteReport(Activator.CreateInstance<T>());
          }
          catch {
          }
          LicenseResolver<T>.runtimeLicense_ = licenseManager;
        }
        return LicenseResolver<T>.runtimeLicense_;
      }
    }

    internal static string GetLicenseFolder() {
      bool flag = true;
      // Unix, MacOSX and the third listed platform value use the per-user local folder; all other
      // platforms use the shared application-data folder.
      switch (Environment.OSVersion.Platform) {
        case PlatformID.Unix:
        case PlatformID.MacOSX:
        case (PlatformID) 128:
          flag = false;
          break;
      }
      return Path.Combine(Environment.GetFolderPath(flag ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData), "GrapeCity");
    }

    private static StoredLicense<T> GetDesignlicense(T product) {
      string path = (string) null;
      string s = (string) null;
      string licenseFolder = LicenseResolver<T>.GetLicenseFolder();
      // Path.Combine treats ".license" as a last segment, so the file is named .license inside a
      // folder named after the product id GUID.
      string str1 = Path.Combine(licenseFolder, product.GetProductId().ToString(), ".license");
      if (File.Exists(str1)) {
        path = File.ReadAllText(str1);
        if (!string.IsNullOrEmpty(path))
          path = path.Trim();
      }
      string str2 = Path.Combine(licenseFolder, product.GetProductId().ToString(), ".data");
      if (File.Exists(str2)) {
        s = File.ReadAllText(str2);
        if (!string.IsNullOrEmpty(s))
          s = s.Trim();
      }
      DateTime timestamp = LicenseResolver<T>.GetTimestamp(product.GetProductId(), s);
      return new StoredLicense<T>(path, false, timestamp);
    }

    /// <summary>
    /// Rebuilds a DateTime from the XOR of the product id with the GUID read from the data file.
    /// Each of the 8 byte pairs gives one byte of a 64-bit value, lowest first: if both XORs in the
    /// pair agree, that value is used, otherwise 0xFF. For example, id bytes 0x10,0x20 against
    /// 0x15,0x25 give 0x05 twice, so byte 0 becomes 0x05. Empty input, text that is not a GUID, or
    /// a value FromBinary rejects all give DateTime.MinValue.
    /// </summary>
    private static DateTime GetTimestamp(Guid guid, string license) {
      if (string.IsNullOrEmpty(license))
        return DateTime.MinValue;
      DateTime dateTime = DateTime.MinValue;
      try {
        byte[] numArray1 = guid.ToByteArray();
        byte[] numArray2 = Guid.Parse(license).ToByteArray();
        long num = 0;
        for (int index = 0; index < 8; ++index) {
          long int64 = 255;
          if ((numArray1[index * 2] ^ numArray2[index * 2]) == (numArray1[index * 2 + 1] ^ numArray2[index * 2 + 1]))
            int64 = (byte) (numArray1[index * 2] ^ numArray2[index * 2]);
          num |= (int64 & (long) byte.MaxValue) << 8 * index;
        }
        dateTime = DateTime.FromBinary(num);
      }
      catch {
      }
      return dateTime;
    }

    public static LicenseContext WriteLicenseContextProp {
      set {
        LicenseResolver<T>.SaveLicenseKey(value);
      }
    }

    /// <summary>
    /// Stores "&lt;binary date&gt;;&lt;key&gt;" under the product's key type. The date is today, or
    /// MinValue when the design-time license reads as Failed. The reader expects three
    /// ';'-separated parts, so the key itself must contain exactly one ';'.
    /// </summary>
    public static void SaveLicenseKey(LicenseContext context) {
      StoredLicense<T> designTimeLicense = LicenseResolver<T>.DesignTimeLicense;
      string str = designTimeLicense?.GetLicenseKey();
      if (string.IsNullOrEmpty(str))
        return;
      DateTime dateTime = designTimeLicense.State() == ItemState2.Failed ? DateTime.MinValue : DateTime.Today;
      context.SetSavedLicenseKey((Type) new LicenseResolver<T>.LicenseKeyType(), dateTime.ToBinary().ToString((IFormatProvider) CultureInfo.InvariantCulture) + ";" + str);
    }

    /// <summary>
    /// A key found only through another loaded assembly counts as a plugin key unless that assembly
    /// shares its public key token with the entry assembly. When there is no entry assembly the
    /// token compare fails, so the key is always treated as a plugin key.
    /// </summary>
    private static StoredLicense<T> GetRuntimelicenseFromContext(LicenseContext context) {
      bool isPlugin = false;
      LicenseResolver<T>.LicenseKeyType licenulsType = new LicenseResolver<T>.LicenseKeyType();
      string savedLicenseKey = context.GetSavedLicenseKey((Type) licenulsType, (Assembly) null);
      if (string.IsNullOrEmpty(savedLicenseKey)) {
        Assembly assembly1 = Assembly.GetEntryAssembly();
        foreach (Assembly assembly2 in AppDomain.CurrentDomain.GetAssemblies()) {
          savedLicenseKey = context.GetSavedLicenseKey((Type) licenulsType, assembly2);
          if (!string.IsNullOrEmpty(savedLicenseKey)) {
            if (LicenseResolver<T>.IsRefFromAssembly(assembly2, assembly1))
              break;
            isPlugin = true;
            break;
          }
        }
      }
      if (string.IsNullOrEmpty(savedLicenseKey))
        return (StoredLicense<T>) null;
      // For example, "t;a;b" yields a timestamp parsed from t and the license text "a;b". A
      // malformed number throws here and is caught by RunTimeLicense.
      string[] strArray = savedLicenseKey.Split(';');
      if (strArray.Length != 3)
        return (StoredLicense<T>) null;
      DateTime timestamp = DateTime.FromBinary(long.Parse(strArray[0], (IFormatProvider) CultureInfo.InvariantCulture));
      string license = strArray[1] + ";" + strArray[2];
      StoredLicense<T> runtimeLicense = new StoredLicense<T>(license, true, timestamp);
      // A plugin key is accepted only if the product allows trials or the license description
      // carries the "[plugin-lic]" marker.
      if (isPlugin) {
        if (Activator.CreateInstance<T>().IsTrialAllowed())
          return runtimeLicense;
        string productName = runtimeLicense.Description();
        if (!string.IsNullOrEmpty(productName) && productName.Contains("[plugin-lic]"))
          return runtimeLicense;
        return (StoredLicense<T>) null;
      }
      return runtimeLicense;
    }

    private static StoredLicense<T> GetRuntimelicense(T product) {
      // With an entry assembly, the search runs in three passes: its own untargeted resources,
      // then any assembly's resources aimed at it, then any assembly's untargeted resources, which
      // must pass the same plugin check as context keys. Without one, the first untargeted match
      // is taken with no plugin check.
      Assembly entryAssembly = Assembly.GetEntryAssembly();
      if (entryAssembly != (Assembly) null) {
        StoredLicense<T> license1 = LicenseResolver<T>.GetLicense(product, entryAssembly, (Assembly) null);
        if (license1 != null)
          return license1;
        StoredLicense<T> license2 = LicenseResolver<T>.GetLicense(product, entryAssembly);
        if (license2 != null)
          return license2;
        StoredLicense<T> license3 = LicenseResolver<T>.GetLicense(product, (Assembly) null);
        if (license3 != null) {
          if (product.IsTrialAllowed())
            return license3;
          string releaseNotes = license3.Description();
          if (!string.IsNullOrEmpty(releaseNotes) && releaseNotes.Contains("[plugin-lic]"))
            return license3;
        }
        return (StoredLicense<T>) null;
      }
      return LicenseResolver<T>.GetLicense(product, (Assembly) null);
    }

    /// <summary>
    /// Returns the first match in the order AppDomain.GetAssemblies lists the assemblies.
    /// </summary>
    private static StoredLicense<T> GetLicense(T product, Assembly target) {
      foreach (Assembly domainAssembly in AppDomain.CurrentDomain.GetAssemblies()) {
        StoredLicense<T> license = LicenseResolver<T>.GetLicense(product, domainAssembly, target);
        if (license != null)
          return license;
      }
      return (StoredLicense<T>) null;
    }

    private static StoredLicense<T> GetLicense(T product, Assembly assembly, Assembly target) {
      StoredLicense<T> info = (StoredLicense<T>) null;
      // Dynamic assemblies are skipped because they do not support listing manifest resources.
      if (assembly.IsDynamic)
        return info;
      foreach (string manifestResourceName in assembly.GetManifestResourceNames()) {
        if (manifestResourceName.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase)) {
          // A resource that fails to read or parse is ignored and the search moves on to the next
          // .gclicx resource.
          try {
            info = LicenseResolver<T>.GetLicense(product, assembly, target, assembly.GetManifestResourceStream(manifestResourceName));
          }
          catch {
          }
          if (info != null)
            break;
        }
      }
      return info;
    }

    private static StoredLicense<T> GetLicense(
      T product,
      Assembly assembly,
      Assembly target,
      Stream resource) {
      System.Collections.Generic.List<string> stringList = new System.Collections.Generic.List<string>();
      using (StreamReader streamReader = new StreamReader(resource)) {
        while (!streamReader.EndOfStream)
          stringList.Add(streamReader.ReadLine());
      }
      // Only the first non-empty line that starts with the product id, compared
      // case-insensitively, is used.
      string str = product.GetProductId().ToString();
      string license = (string) null;
      foreach (string target1 in stringList) {
        if (!string.IsNullOrEmpty(target1) && target1.StartsWith(str, StringComparison.OrdinalIgnoreCase)) {
          license = target1;
          break;
        }
      }
      if (!string.IsNullOrEmpty(license))
        return LicenseResolver<T>.GetLicense(assembly, target, license);
      return (StoredLicense<T>) null;
    }

    /// <summary>
    /// A line must have five ';'-separated parts: the product id, a binary timestamp, a Base64
    /// UTF-8 list of allowed names, and two parts rejoined as the license text. Wrong field counts
    /// return null, while bad numbers or Base64 throw and are caught by the caller.
    /// </summary>
    private static StoredLicense<T> GetLicense(Assembly src, Assembly target, string license) {
      string[] strArray = license.Split(';');
      if (strArray.Length != 5)
        return (StoredLicense<T>) null;
      DateTime timestamp = DateTime.FromBinary(long.Parse(strArray[1], (IFormatProvider) CultureInfo.InvariantCulture));
      string allowed = Encoding.UTF8.GetString(Convert.FromBase64String(strArray[2]));
      string license1 = strArray[3] + ";" + strArray[4];
      if (LicenseResolver<T>.IsValidApp(src, target, allowed))
        return new StoredLicense<T>(license1, true, timestamp);
      // Fallback: a line that names only its own assembly is still accepted when that assembly and
      // the target have the same public key token.
      if (target != (Assembly) null && LicenseResolver<T>.IsValidApp(src, (Assembly) null, allowed) && LicenseResolver<T>.IsRefFromAssembly(src, target))
        return new StoredLicense<T>(license1, true, timestamp);
      return (StoredLicense<T>) null;
    }

    /// <summary>
    /// With a target, the allowed text must start with the target's token or name plus "." and that
    /// prefix is removed; for example, "App.Lib" with target App leaves "Lib". The rest must then
    /// equal the source's public key token or match one of its module names.
    /// </summary>
    private static bool IsValidApp(Assembly src, Assembly target, string allowed) {
      if (target != (Assembly) null) {
        bool flag = false;
        string publicKeyToken = LicenseResolver<T>.GetPublicKeyToken(target);
        if (!string.IsNullOrEmpty(publicKeyToken))
          flag = LicenseResolver<T>.TrimAssemblyName(ref allowed, publicKeyToken);
        if (!flag) {
          string name = target.GetName().Name;
          if (!string.IsNullOrEmpty(name))
            flag = LicenseResolver<T>.TrimAssemblyName(ref allowed, name);
        }
        if (!flag)
          return false;
      }
      string publicKeyToken1 = LicenseResolver<T>.GetPublicKeyToken(src);
      if (!string.IsNullOrEmpty(publicKeyToken1) && allowed.Equals(publicKeyToken1, StringComparison.OrdinalIgnoreCase))
        return true;
      return LicenseResolver<T>.IsSourceAssemblyEqualOrRefFromTarget(src, allowed);
    }

    private static bool IsSourceAssemblyEqualOrRefFromTarget(Assembly src, string name) {
      name = LicenseResolver<T>.TrimAssemblyExtension(name);
      // An entry assembly with no CodeBase is matched by the file name of the first command-line
      // argument instead.
      if (string.IsNullOrEmpty(src.GetName().CodeBase) && src == Assembly.GetEntryAssembly()) {
        string[] commandLineArgs = Environment.GetCommandLineArgs();
        if (commandLineArgs != null && commandLineArgs.Length != 0 && string.Compare(LicenseResolver<T>.TrimAssemblyExtension(new FileInfo(commandLineArgs[0]).Name), name, StringComparison.OrdinalIgnoreCase) == 0)
          return true;
      }
      foreach (Module loadedModule in src.GetLoadedModules()) {
        string target = LicenseResolver<T>.TrimAssemblyExtension(loadedModule.Name);
        // Modules whose names are in angle brackets are compared by ScopeName.
        if (target.StartsWith("<") && target.EndsWith(">"))
          target = LicenseResolver<T>.TrimAssemblyExtension(loadedModule.ScopeName);
        if (string.Compare(target, name, StringComparison.OrdinalIgnoreCase) == 0)
          return true;
      }
      return false;
    }

    private static string GetPublicKeyToken(Assembly src) {
      try {
        byte[] publicKeyToken = src.GetName().GetPublicKeyToken();
        // Bytes {0xAB, 0x01} become "AB01". Unsigned assemblies, a null assembly or any error give
        // an empty string.
        if (publicKeyToken != null && publicKeyToken.Length != 0)
          return BitConverter.ToString(publicKeyToken).Replace("-", string.Empty);
      }
      catch {
      }
      return string.Empty;
    }

    /// <summary>
    /// Compares only public key tokens; an unsigned source is never a match.
    /// </summary>
    private static bool IsRefFromAssembly(Assembly src, Assembly target) {
      string publicKeyToken = LicenseResolver<T>.GetPublicKeyToken(src);
      if (!string.IsNullOrEmpty(publicKeyToken)) {
        string targetToken = LicenseResolver<T>.GetPublicKeyToken(target);
        if (string.Compare(publicKeyToken, targetToken, StringComparison.OrdinalIgnoreCase) == 0)
          return true;
      }
      return false;
    }

    private static bool TrimAssemblyName(ref string src, string main) {
      // An empty prefix counts as a match and leaves src unchanged.
      if (string.IsNullOrEmpty(main))
        return true;
      string str = main + ".";
      if (src.StartsWith(str, StringComparison.OrdinalIgnoreCase)) {
        src = src.Substring(str.Length);
        return true;
      }
      return false;
    }

    private static string TrimAssemblyExtension(string src) {
      // "Lib.DLL" becomes "Lib"; other extensions are kept.
      if (src.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || src.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
        src = src.Substring(0, src.Length - 4);
      return src;
    }

    /// <summary>
    /// Stands in for T but reports the product id string as its AssemblyQualifiedName, so a
    /// LicenseContext files and finds the saved key under the product id.
    /// </summary>
    private class LicenseKeyType : TypeDelegator {
      public override string AssemblyQualifiedName {
        get {
          return Activator.CreateInstance<T>().GetProductId().ToString();
        }
      }

      public LicenseKeyType()
        : base(typeof (T)) {
      }
    }
  }
}
