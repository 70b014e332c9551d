/*
 * Finds and caches, per thread, the design-time and run-time license objects for product type T.
 * The design-time license comes from a license file and a data file in a per-product folder under
 * the machine-wide application data folder, or the per-user folder on some platforms. The run-time
 * license is looked up in embedded .gclicx resources. The search tries the entry assembly first,
 * then any loaded assembly permitted for the entry assembly, then any loaded assembly at all, and
 * falls back to a license with no key. Permission compares a name field in the resource line
 * against public key tokens, module names or the launched file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using GrapeCity.Common;

static class LicenseManager3<T>
	where T : LicensedProduct3, new()
{
	[ThreadStatic]
	static NativeLicense<T> _designLicense;
	[ThreadStatic]
	static NativeLicense<T> _runLicense;

	//Public
	/// <summary>
	/// <br/>디자인 라이센스에 대한 클래스 인스턴스를 검색합니다.
	/// </summary>
	public static NativeLicense<T> DesignTimeLicense
	{
		get
		{
			if (_designLicense == null)
			{
				_designLicense = _MakeDevLicense(new T());
			}
			return _designLicense;
		}
	}

	/// <summary>
	/// <br/>실행 라이센스에 대한 클래스 인스턴스를 검색합니다.
	/// </summary>
	public static NativeLicense<T> RunTimeLicense
	{
		get
		{
			if (_runLicense == null)
			{
				NativeLicense<T> lic = null;

				// lic starts as null, so this branch always runs and lic takes whatever
				// _MakeRunLicense returns, null included.
				if (lic == null || lic.Activation == ActivationState2.TrialExpired)
				{
					NativeLicense<T> runInfo = _MakeRunLicense(new T());
					if (lic == null || (runInfo != null && runInfo.IsExpired))
					{
						lic = runInfo;
					}
				}

				if (lic == null)
				{
					// When no license is found, this uses a null key, a flag value of true (the
					// same value used for embedded licenses) and DateTime.MinValue.
					lic = new NativeLicense<T>(null, true, DateTime.MinValue);
				}

				// Logging is best effort: failures in finding the folder or writing the log are
				// swallowed so they cannot stop the license from being cached.
				try
				{
					if (LicenseLog.DataFolder == null)
					{
						LicenseLog.DataFolder = GetLicenseFolder();
					}

					if (LicenseLog.LogFolderExists())
					{
						LicenseLog.WriteLog(new T());
					}
				}
				catch { }

				_runLicense = lic;
			}
			return _runLicense;
		}
	}

	//Internal
	internal static string GetLicenseFolder()
	{
		bool useCommonAppData = true;
		// Unix, MacOSX and the raw value 128 use the per-user LocalApplicationData, and every
		// other platform uses CommonApplicationData.
		switch ((int)Environment.OSVersion.Platform)
		{
			case (int)PlatformID.Unix:
			case (int)PlatformID.MacOSX:
			case 128:
				useCommonAppData = false;
				break;
		}
		var folder = Path.Combine(Environment.GetFolderPath(useCommonAppData ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData), "GrapeCity");
		return folder;
	}

	//Private
	static NativeLicense<T> _MakeDevLicense(T prodInfo)
	{
		string license = null;
		string data = null;

		// license key
		var appDataFolder = GetLicenseFolder();
		// Path.Combine treats ".license" as a final segment, so this is a file named .license
		// inside a folder named after the product Guid.
		var licenseFile = Path.Combine(appDataFolder, prodInfo.ProductId.ToString(), ".license");
		if (File.Exists(licenseFile))
		{
			license = File.ReadAllText(licenseFile);
			if (!string.IsNullOrEmpty(license))
			{
				license = license.Trim();
			}
		}

		// data
		var dataFile = Path.Combine(appDataFolder, prodInfo.ProductId.ToString(), ".data");
		if (File.Exists(dataFile))
		{
			data = File.ReadAllText(dataFile);
			if (!string.IsNullOrEmpty(data))
			{
				data = data.Trim();
			}
		}

		// A missing or empty data file leaves data null, and _GetBaseTime then returns
		// DateTime.MinValue.
		var baseTime = _GetBaseTime(prodInfo.ProductId, data);
		return new NativeLicense<T>(license, false, baseTime);
	}

	static DateTime _GetBaseTime(Guid productId, string licEnc)
	{
		if (string.IsNullOrEmpty(licEnc))
		{
			return DateTime.MinValue;
		}

		var baseTime = DateTime.MinValue;
		try
		{
			// The data text must parse as a Guid. Its 16 bytes are XORed with the product id's
			// bytes two at a time. For pair i, when both XORs give the same value, that value
			// becomes byte i of a 64-bit number; otherwise 0xFF is used, with byte 0 the lowest.
			// For example, XORs of 0x12 and 0x12 give a low byte of 0x12, while 0x12 and 0x34 give
			// 0xFF.
			var idA = productId;
			var idB = Guid.Parse(licEnc);

			var bytesA = idA.ToByteArray();
			var bytesB = idB.ToByteArray();

			long val = 0;
			for (int i = 0; i < 8; i++)
			{
				byte b = 0xFF;
				if ((bytesA[i * 2] ^ bytesB[i * 2]) == (bytesA[i * 2 + 1] ^ bytesB[i * 2 + 1]))
				{
					b = (byte)(bytesA[i * 2] ^ bytesB[i * 2]);
				}
				val |= (long)(b & 0xFF) << (8 * i);
			}

			// An unparsable Guid or a value that FromBinary rejects throws, and the catch leaves
			// the result at DateTime.MinValue.
			baseTime = DateTime.FromBinary(val);
		}
		catch
		{
		}

		return baseTime;
	}

	static NativeLicense<T> _MakeRunLicense(T prodInfo)
	{
		var assembly = Assembly.GetEntryAssembly();
		// Without an entry assembly, only the unrestricted search over all loaded assemblies runs.
		if (assembly == null)
		{
			return _MakeRunLicenseFromCache(prodInfo, null);
		}
		else
		{
			var runInfo = _MakeRunLicenseFromEmbed(prodInfo, assembly, null);
			if (runInfo != null) return runInfo;

			runInfo = _MakeRunLicenseFromCache(prodInfo, assembly);
			if (runInfo != null) return runInfo;

			runInfo = _MakeRunLicenseFromCache(prodInfo, null);
			// This last search ignores which assembly may use the key. Its result is kept only for
			// evaluation products or when the license's product name contains [plugin-lic];
			// otherwise null is returned.
			if (runInfo != null)
			{
				if (prodInfo.IsEvaluation)
					return runInfo;

				var cacheInfo = runInfo.ProductName;
				if (!string.IsNullOrEmpty(cacheInfo) && cacheInfo.Contains("[plugin-lic]"))
					return runInfo;
			}

			return null;
		}
	}

	static NativeLicense<T> _MakeRunLicenseFromCache(T prodInfo, Assembly subAssembly)
	{
		// Returns the first loaded assembly's permitted license, in whatever order GetAssemblies
		// lists the assemblies.
		foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
		{
			var runInfo = _MakeRunLicenseFromEmbed(prodInfo, asm, subAssembly);
			if (runInfo != null) return runInfo;
		}

		return null;
	}

	static NativeLicense<T> _MakeRunLicenseFromEmbed(T prodInfo, Assembly licenseAssembly, Assembly subAssembly)
	{
		NativeLicense<T> rtvObj = null;

		if (licenseAssembly.IsDynamic)
		{
			return rtvObj;
		}

		foreach (string resName in licenseAssembly.GetManifestResourceNames())
		{
			if (resName.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					var instream = licenseAssembly.GetManifestResourceStream(resName);
					rtvObj = _MakeRunLicenseFromEmbed(prodInfo, licenseAssembly, subAssembly, instream);
				}
				catch { }
				if (rtvObj != null) break;
			}
		}
		return rtvObj;
	}

	static NativeLicense<T> _MakeRunLicenseFromEmbed(T prodInfo, Assembly licenseAssembly, Assembly subAssembly, Stream gclicx)
	{
		var lines = new List<string>();
		using (var reader = new StreamReader(gclicx))
		{
			while (!reader.EndOfStream)
			{
				lines.Add(reader.ReadLine());
			}
		}

		// The first non-empty line that starts with the product Guid text, ignoring case, is used,
		// and later matching lines are ignored.
		var prefix = prodInfo.ProductId.ToString();
		string foundLine = null;
		foreach (var line in lines)
		{
			if (!string.IsNullOrEmpty(line) && line.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				foundLine = line;
				break;
			}
		}

		if (!string.IsNullOrEmpty(foundLine))
		{
			return _MakeDevLicense(licenseAssembly, subAssembly, foundLine);
		}

		return null;
	}

	static NativeLicense<T> _MakeDevLicense(Assembly licenseAssembly, Assembly subAssembly, string veriInfo)
	{
		// A line has five ';'-separated fields. Field 1 is a long in invariant culture for
		// DateTime.FromBinary, field 2 is base64 UTF-8 of the permitted name, and fields 3 and 4
		// are rejoined as the key. Any other field count gives null, and a malformed number or
		// malformed base64 throws to the caller's catch.
		var parts = veriInfo.Split(';');
		if (parts.Length != 5) return null;

		var foDate = DateTime.FromBinary(long.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
		var prw = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
		var lic = parts[3] + ";" + parts[4];

		if (_IsPermitted(licenseAssembly, subAssembly, prw))
		{
			return new NativeLicense<T>(lic, true, foDate);
		}

		// As a second chance, the name need only match the license assembly, provided both
		// assemblies share a non-empty public key token.
		if (subAssembly != null)
		{
			if (_IsPermitted(licenseAssembly, null, prw) && _MatchPublicKeyToken(licenseAssembly, subAssembly))
			{
				return new NativeLicense<T>(lic, true, foDate);
			}
		}

		return null;
	}

	static bool _IsPermitted(Assembly licenseAssembly, Assembly subAssembly, string prw)
	{
		string pkt;

		// With a sub assembly, the permitted name must start with that assembly's token or,
		// failing that, its simple name followed by a dot, and the prefix is stripped. For
		// example, with a sub assembly named App that has no token, App.Lib becomes Lib, which is
		// then checked against the license assembly.
		if (subAssembly != null)
		{
			bool ok = false;
			var pktSub = _GetPublicKeyToken(subAssembly);
			if (!string.IsNullOrEmpty(pktSub)) ok = _SubPRW(ref prw, pktSub);

			if (!ok)
			{
				var nameSub = subAssembly.GetName().Name;
				if (!string.IsNullOrEmpty(nameSub)) ok = _SubPRW(ref prw, nameSub);
			}

			if (!ok) return false;
		}

		pkt = _GetPublicKeyToken(licenseAssembly);
		// The remaining text matches if it equals the license assembly's token in hex, ignoring
		// case.
		if (!string.IsNullOrEmpty(pkt) && prw.Equals(pkt, StringComparison.OrdinalIgnoreCase)) { return true; }

		return _IsAssemblyNamePermitted(licenseAssembly, prw);
	}

	static bool _IsAssemblyNamePermitted(Assembly licenseAssembly, string prw)
	{
		prw = _RemoveExtensionIfNeeded(prw);

		// An entry assembly with an empty Location, such as one loaded from a byte array, is
		// matched by the file name of the first command-line argument.
		if (string.IsNullOrEmpty(licenseAssembly.Location) &&
			licenseAssembly == Assembly.GetEntryAssembly())
		{
			var args = Environment.GetCommandLineArgs();
			if (args != null && args.Length > 0)
			{
				if (string.Compare(_RemoveExtensionIfNeeded(new FileInfo(args[0]).Name), prw, StringComparison.OrdinalIgnoreCase) == 0) { return true; }
			}
		}

		foreach (var mod in licenseAssembly.GetLoadedModules())
		{
			var modName = _RemoveExtensionIfNeeded(mod.Name);
			// Module names wrapped in angle brackets are replaced by the module's ScopeName before
			// the comparison.
			if (modName.StartsWith("<") && modName.EndsWith(">"))
			{
				modName = _RemoveExtensionIfNeeded(mod.ScopeName);
			}
			if (string.Compare(modName, prw, StringComparison.OrdinalIgnoreCase) == 0) { return true; }
		}

		return false;
	}

	static string _GetPublicKeyToken(Assembly asm)
	{
		try
		{
			var token = asm.GetName().GetPublicKeyToken();
			if (token != null && token.Length > 0)
			{
				// This produces uppercase hex without separators, so the bytes 0xB7 and 0x7A
				// become B77A.
				return BitConverter.ToString(token).Replace("-", string.Empty);
			}
		}
		catch { }

		return string.Empty;
	}

	static bool _MatchPublicKeyToken(Assembly licenseAssembly, Assembly subAssembly)
	{
		var pktLicAsm = _GetPublicKeyToken(licenseAssembly);
		if (!string.IsNullOrEmpty(pktLicAsm))
		{
			var pktSubAsm = _GetPublicKeyToken(subAssembly);
			if (string.Compare(pktLicAsm, pktSubAsm, StringComparison.OrdinalIgnoreCase) == 0)
			{
				return true;
			}
		}

		return false;
	}

	static bool _SubPRW(ref string prw, string subPRW)
	{
		// An empty prefix counts as a match and leaves prw unchanged.
		if (string.IsNullOrEmpty(subPRW)) return true;

		var prefix = subPRW + (".");
		if (prw.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
		{
			prw = prw.Substring(prefix.Length);
			return true;
		}

		return false;
	}

	static string _RemoveExtensionIfNeeded(string name)
	{
		// Only a trailing .exe or .dll is stripped, ignoring case, so Foo.DLL becomes Foo but
		// Foo.Bar stays as it is.
		if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ||
			name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
		{
			name = name.Substring(0, name.Length - 4);
		}

		return name;
	}
}
