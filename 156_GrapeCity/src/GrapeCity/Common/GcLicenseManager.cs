/*
 * Finds and caches, per thread, a product's design-time and run-time license data. Design-time
 * data comes from a `.license` file and a `.data` file under a per-product folder in a machine or
 * user data directory. Run-time data is looked up in order: first the license key saved in the
 * current LicenseContext, then `.gclicx` manifest resources in loaded assemblies, then an empty
 * fallback. Embedded resource entries are accepted only when their scope text matches the entry
 * assembly (and a native assembly, when given) by public key token, assembly name or module name.
 * WriteLicenseContext writes a key in the semicolon format that ReadRuntimeLicense parses.
 */
#nullable enable
namespace GrapeCity.Common
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Reflection.Emit;
	using System.Text;

	/// <summary>
	/// Reads the design-time and run-time licenses of a product.
	/// </summary>
	internal static class GcLicenseManager<T> where T : ProductInfo2, new()
	{
		/// <summary>
		/// Thread-static, so each thread starts with null and reads the license files itself on
		/// first access.
		/// </summary>
		[ThreadStatic]
		private static CalendarGrid<T>? _designTimeLicense;
		/// <summary>
		/// Thread-static like the design-time cache; once set, even to the fallback value, it is
		/// not re-read on that thread.
		/// </summary>
		[ThreadStatic]
		private static CalendarGrid<T>? _runTimeLicense;

		public static CalendarGrid<T> DesignTimeLicense
		{
            get
            {
				if (_designTimeLicense == null)
				{
					_designTimeLicense = ReadDesignTimeLicense(new T());
				}
				return _designTimeLicense;
            }
		}

		public static CalendarGrid<T> RunTimeLicense
		{
			get
			{
				if (_runTimeLicense == null)
				{
					// Any exception from the context lookup, including a failed long.Parse of a
					// malformed saved key, leaves data null and falls through to the embedded
					// resources.
					CalendarGrid<T>? data = null;
					try
					{
						LicenseContext context = LicenseManager.CurrentContext;
						// The previous context is put back only after the read completes.
						LicenseManager.CurrentContext = null;
						data = ReadRuntimeLicense(LicenseManager.CurrentContext);
						LicenseManager.CurrentContext = context;
					}
					catch
					{ }
					if (data == null)
					{
						data = ReadEntryAssemblyLicense(new T());
					}
					if (data == null)
					{
						// The fallback keeps the property from ever returning null.
						data = new(null, true, DateTime.MinValue);
					}

					// Diagnostics run only once per thread, and failures in them are swallowed so
					// they cannot stop the license from being cached.
					try
					{
						if (LicenseDiagnostics.DataDirectory == null)
						{
							LicenseDiagnostics.DataDirectory = GetLicenseDirectory();
						}
						if (LicenseDiagnostics.HasLogDirectory())
						{
							LicenseDiagnostics.WriteLog(new T());
						}
					}
					catch
					{ }

					_runTimeLicense = data;
				}
				return _runTimeLicense;
			}
		}

		internal static string GetLicenseDirectory()
		{
			PlatformID platform = Environment.OSVersion.Platform;
			// Unix, MacOSX or the raw platform value 128 select the per-user folder; every other
			// platform uses the machine-wide folder.
			bool flag = platform == PlatformID.Unix || platform == PlatformID.MacOSX || (int)platform == 128;
			return Path.Combine(Environment.GetFolderPath(flag ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData), "GrapeCity");
		}

		private static CalendarGrid<T>? ReadDesignTimeLicense(T product)
		{
			string? licenseFile = null;
			string? dataFile = null;

			string configDir = GetLicenseDirectory();

			// Path.Combine puts a file literally named `.license` inside a folder named after the
			// product id.
			string file = Path.Combine(configDir, product.ProductId.ToString(), ".license");
			if (File.Exists(file))
			{
				licenseFile = File.ReadAllText(file);
				if (!string.IsNullOrEmpty(licenseFile))
				{
					licenseFile = licenseFile.Trim();
				}
			}

			file = Path.Combine(configDir, product.ProductId.ToString(), ".data");
			if (File.Exists(file))
			{
				dataFile = File.ReadAllText(file);
				if (!string.IsNullOrEmpty(dataFile))
				{
					dataFile = dataFile.Trim();
				}
			}

			DateTime date = DateTime.MinValue;
			if (!string.IsNullOrEmpty(dataFile))
			{
				// The trimmed `.data` text is turned into a date; an empty or absent file leaves
				// DateTime.MinValue.
				date = Get2ndDecodeDate(product.ProductId, dataFile);
			}

			// Passes false where the run-time paths pass true.
			return new(licenseFile, false, date);
		}

		private static DateTime Get2ndDecodeDate(Guid key, string str)
		{
			if (string.IsNullOrEmpty(str))
				return DateTime.MinValue;
			DateTime result = DateTime.MinValue;
			try
			{
				Guid guidKey = key;
				Guid guidStr = Guid.Parse(str);
				byte[] arrayKey = guidKey.ToByteArray();
				byte[] arrayStr = guidStr.ToByteArray();
				long timeCount = 0l;
				for (int i = 0; i < 8; i++)
				{
					// Bytes are taken in pairs: if the two XOR results of a pair disagree the
					// output byte is 255, otherwise it is their shared value. For example, key
					// bytes 0x10, 0x20 with text bytes 0x15, 0x25 give 0x05 twice, so the output
					// byte is 0x05.
					long b = ((arrayKey[2 * i] ^ arrayStr[2 * i]) != (arrayKey[2 * i + 1] ^ arrayStr[2 * i + 1])) ? 255 : (byte)(arrayKey[2 * i] ^ arrayStr[2 * i]);
					// Output byte i fills bits 8*i to 8*i+7, so the eight pairs build a 64-bit
					// value, lowest byte first.
					timeCount |= (b & 0xFF) << (8 * i);
				}
				// A text that is not a GUID, or a value FromBinary rejects, is caught and yields
				// DateTime.MinValue.
				result = DateTime.FromBinary(timeCount);
			}
			catch { }
			return result;
		}

		public static void WriteLicenseContext(LicenseContext context)
		{
			string licenseFile = DesignTimeLicense.NativeData;

			if (string.IsNullOrEmpty(licenseFile))
			{
				return;
			}

			List<string> data = new();

			// The key is "date;license"; the reader splits on semicolons and expects exactly three
			// parts, so it only accepts license text that contains exactly one semicolon.
			data.Add(DateTime.Today.ToBinary().ToString(CultureInfo.InvariantCulture));
			data.Add(licenseFile);

			string str = string.Join(";", data);
			context.SetSavedLicenseKey(new ProductType(), str);
		}

		private static CalendarGrid<T>? ReadRuntimeLicense(LicenseContext? context)
		{
			var type = new ProductType();
			bool foreign = false;

			// The first lookup passes no assembly; if that finds nothing, each loaded assembly is
			// tried in turn and the first non-empty key wins.
			string? str = context!.GetSavedLicenseKey(type, null);
			if (string.IsNullOrEmpty(str))
			{
				Assembly? entryAssemby = Assembly.GetEntryAssembly();
				AppDomain domain = AppDomain.CurrentDomain;
				var assemblies = domain.GetAssemblies();
				for (int i = 0; i < assemblies.Length; i++)
				{
					var assembly = assemblies[i];
					str = context.GetSavedLicenseKey(type, assembly);
                    if (!string.IsNullOrEmpty(str))
                    {
						// A key found in an assembly whose public key token differs from the entry
						// assembly's, or that has no token, is marked foreign.
						if (!CheckPublicKey(assembly, entryAssemby))
						{
							foreign = true;
						}
						break;
					}
                }
			}

			if (string.IsNullOrEmpty(str))
			{
				return null;
			}
			var values = str.Split(';');
			if (values.Length != 3)
			{
				return null;
			}
			DateTime dateTime = DateTime.FromBinary(long.Parse(values[0], CultureInfo.InvariantCulture));
			// The last two parts are rejoined because the license text itself contains the
			// separator.
			CalendarGrid<T> license = new(values[1] + ";" + values[2], true, dateTime);
			if (!foreign)
			{
				return license;
			}
			// A foreign key is accepted only for runtime-only products or when its Channel
			// contains "[plugin-lic]".
			var allowLib = new T().IsRuntimeOnly;
			if (allowLib)
			{
				return license;
			}
			string features = license.Channel;
			if (!string.IsNullOrEmpty(features))
			{
				if (features.Contains("[plugin-lic]"))
				{
					return license;
				}
			}
			return null;
		}

		private static CalendarGrid<T>? ReadEntryAssemblyLicense(T product)
        {
			var entryAssemby = Assembly.GetEntryAssembly();
			if (entryAssemby != null)
			{
				// Order: the entry assembly's own resources with no scope prefix, then any
				// assembly's resources scoped to the entry assembly, then any assembly with no
				// prefix, which passes only under the runtime-only or plugin rule.
				var license = TryPersistenceLicense(product, entryAssemby, null);
				if (license != null)
				{
					return license;
				}
				license = FindAssemblyLicense(product, entryAssemby);
				if (license != null)
				{
					return license;
				}
				license = FindAssemblyLicense(product, null);
				if (license != null)
				{
					var allowLib = product.IsRuntimeOnly;
					if (allowLib)
					{
						return license;
					}
					string features = license.Channel;
					if (!string.IsNullOrEmpty(features))
					{
						if (features.Contains("[plugin-lic]"))
						{
							return license;
						}
					}
				}
				return null;
			}

			// With no entry assembly, the first unscoped resource license in any loaded assembly
			// is returned without the plugin check.
			return FindAssemblyLicense(product, null);
		}

		public static string? GetEntryAssemblyName(T product)
		{
			Assembly? assembly = Assembly.GetEntryAssembly();
			if (assembly != null)
			{
				// Dynamic entry assemblies and names starting with "UserControlTestContainer" are
				// skipped in favour of the first loaded assembly that carries a matching license
				// resource.
				if (assembly is not AssemblyBuilder)
				{
					if (!assembly.FullName.StartsWith("UserControlTestContainer", StringComparison.OrdinalIgnoreCase))
					{
						// Keeps only the simple name before the first comma of the full name.
						return assembly.FullName.Split(',')[0];
					}
				}
			}
			AppDomain domain = AppDomain.CurrentDomain;
			var assemblies = domain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; i++)
			{
				var assemblie = assemblies[i];
				if (TryPersistenceLicense(product, assemblie, assembly) != null)
				{
					return assemblie.FullName.Split(',')[0];
				}
			}
			return null;
		}

		private static CalendarGrid<T>? FindAssemblyLicense(T product, Assembly? nativeAssembly)
		{
			AppDomain domain = AppDomain.CurrentDomain;
			var assemblies = domain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; i++)
			{
				var assembly = assemblies[i];
				var license = TryPersistenceLicense(product, assembly, nativeAssembly);
				if (license != null)
				{
					return license;
				}
			}
			return null;
		}

		private static CalendarGrid<T>? TryPersistenceLicense(T product, Assembly binAssembly, Assembly? nativeAssembly)
		{
			CalendarGrid<T>? license = null;
			// Dynamic assemblies are skipped, since reading manifest resources from them is not
			// supported.
			if (binAssembly.IsDynamic)
            {
				return license;
            }
			var manifestResourceNamesT = binAssembly.GetManifestResourceNames();
			for (int i = 0; i < manifestResourceNamesT.Length; i++)
			{
				var name = manifestResourceNamesT[i];
				if (!name.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				try
				{
					var stream = binAssembly.GetManifestResourceStream(name);
					// A missing stream or unreadable resource throws here and is swallowed, so the
					// next `.gclicx` resource is tried.
					license = TryResourceLicense(product, binAssembly, nativeAssembly, stream);
				}
				catch { }
				if (license != null)
				{
					break;
				}
			}
			return license;
		}

		private static CalendarGrid<T>? TryResourceLicense(T product, Assembly entryAssembly, Assembly? nativeAssembly, Stream? stream)
		{
			List<string> licList = new();
			using (StreamReader reader = new(stream))
			{
				while (!reader.EndOfStream)
				{
					licList.Add(reader.ReadLine());
				}
			}
			Guid key = product.ProductId;
			var guid = key.ToString();
			string? content = null;
			foreach (var value in licList)
			{
				if (string.IsNullOrEmpty(value))
				{
					continue;
				}
				// Picks the first line that starts with the product id in Guid's default
				// hyphenated form, compared case-insensitively.
				if (value.StartsWith(guid, StringComparison.OrdinalIgnoreCase) == false)
				{
					continue;
				}
				content = value;
				break;
			}
			if (string.IsNullOrEmpty(content) == false)
			{
				return GetResourceData(entryAssembly, nativeAssembly, content);
			}

			return null;
		}

		private static CalendarGrid<T>? GetResourceData(Assembly entryAssembly, Assembly? nativeAssembly, string str)
		{
			var values = str.Split(';');
			// A valid line has five fields: the id, a binary date, Base64 UTF-8 scope text, and a
			// license split across the last two.
			if (values.Length != 5)
			{
				return null;
			}
			DateTime dateTime = DateTime.FromBinary(long.Parse(values[1], CultureInfo.InvariantCulture));
			string formulatedText = Encoding.UTF8.GetString(Convert.FromBase64String(values[2]));
			string licenseFile = values[3] + ";" + values[4];
			if (CheckFormulatedText(entryAssembly, nativeAssembly, formulatedText))
			{
				return new(licenseFile, true, dateTime);
			}
			else if (nativeAssembly != null)
			{
				if (CheckFormulatedText(entryAssembly, null, formulatedText))
				{
					if (CheckPublicKey(entryAssembly, nativeAssembly))
					{
						return new(licenseFile, true, dateTime);
					}
				}
			}
			return null;
		}

		private static bool CheckFormulatedText(Assembly assembly, Assembly? nativeAssembly, string text)
		{
			bool result = false;
			// With a native assembly, the text must begin with that assembly's token or simple
			// name followed by a dot; CheckText strips the prefix, so "ABCD1234.MyApp" leaves
			// "MyApp" for the checks below.
			if (nativeAssembly != null)
            {
				string? token = GetPublicKeyToken(nativeAssembly);
				if (string.IsNullOrEmpty(token) == false)
				{
					result = CheckText(ref text, token);
				}
				if (result == false)
                {
					var name = nativeAssembly.GetName().Name;
					if (string.IsNullOrEmpty(name) == false)
                    {
						result = CheckText(ref text, name);
					}
                }
				if (result == false)
                {
					return false;
				}
			}
			// The remaining text matches either the assembly's public key token or, failing that,
			// one of its scope names.
			string? key = GetPublicKeyToken(assembly);
			if (string.IsNullOrEmpty(key) == false)
			{
				if (string.Compare(text, key, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return true;
				}
			}
			return CheckScope(assembly, text);
		}

		private static bool CheckScope(Assembly assembly, string scope)
		{
			scope = FixScopeName(scope);
			var name = assembly.GetName();
			// With no CodeBase, the entry assembly is also matched by the file name of the
			// process's first command-line argument.
			if (string.IsNullOrEmpty(name.CodeBase))
			{
				if (assembly == Assembly.GetEntryAssembly())
				{
					if (string.Compare(FixScopeName(new FileInfo(Environment.GetCommandLineArgs()[0]).Name), scope, StringComparison.OrdinalIgnoreCase) == 0)
					{
						return true;
					}
				}
			}
			Module[] modules = assembly.GetLoadedModules();
			for (int i = 0; i < modules.Length; i++)
			{
				var module = modules[i];
				var moduleName = FixScopeName(module.Name);
				// Module names wrapped in angle brackets are replaced by the module's ScopeName
				// before comparing.
				if (moduleName.StartsWith("<"))
				{
					if (moduleName.EndsWith(">"))
					{
						moduleName = FixScopeName(module.ScopeName);
					}
				}
				if (string.Compare(moduleName, scope, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return true;
				}
			}
			return false;
		}

		private static string? GetPublicKeyToken(Assembly? assembly)
		{
			try
			{
				var key = assembly!.GetName().GetPublicKeyToken();
				if (key != null)
				{
					if (key.Length != 0)
					{
						// BitConverter gives uppercase hex pairs joined by hyphens, such as
						// "B7-7A-5C"; removing the hyphens gives "B77A5C".
						return BitConverter.ToString(key).Replace("-", string.Empty);
					}
				}
			}
			catch
			{ }
			// No token, a null assembly or any failure all yield an empty string rather than null.
			return string.Empty;
		}

		private static bool CheckPublicKey(Assembly? assembly, Assembly? nativeAssembly)
		{
			var key1=GetPublicKeyToken(assembly);
			// An assembly without a token never matches, even when the other also lacks one.
			if (string.IsNullOrEmpty(key1) == false)
            {
				var key2 = GetPublicKeyToken(nativeAssembly);
				if(string.Compare(key1, key2, StringComparison.OrdinalIgnoreCase) == 0)
                {
					return true;
                } 
            }
			return false;
		}

		private static bool CheckText(ref string temp, string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				// An empty prefix counts as matched and leaves the text unchanged.
				return true;
			}
			var key = text + ".";
			if (temp.StartsWith(key, StringComparison.OrdinalIgnoreCase))
			{
				temp = temp.Substring(key.Length);
				return true;
			}
			return false;
		}

		private static string FixScopeName(string value)
        {
			if (value.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
				|| value.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
				// Strips one trailing `.exe` or `.dll` in any case, so "Lib.DLL" becomes "Lib".
				value = value.Substring(0, value.Length - 4);
			}
			return value;
        }

		/// <summary>
		/// Wraps T so that, for license contexts that key saved licenses by assembly-qualified
		/// name, the key is stored and read under the product id.
		/// </summary>
		private class ProductType : TypeDelegator
		{
			public ProductType() : base(typeof(T))
			{
			}

			public override string AssemblyQualifiedName => new T().ProductId.ToString();
		}
	}
}
