/*
 * Finds and caches, per thread, the design-time and runtime licenses for product type T. The
 * design-time license comes from a .license file and a .data file under a per-product GrapeCity
 * folder. The runtime license comes first from the current LicenseContext's saved key, then from
 * .gclicx resources embedded in loaded assemblies. WriteLicenseContext stores the design-time
 * native data with today's date, in the three-part form that ReadLicenseFromContext parses.
 * Signature and expiry checks happen later in ProductLicense, not here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	/// <summary>
	/// Provides thread-static methods that enable you to verify a product's license.
	/// </summary>
	internal static class LicenseProvider<T>
		where T: LicensedProduct, new()
	{
		[ThreadStatic]
		private static ProductLicense<T> reportsLicense;
		[ThreadStatic]
		private static ProductLicense<T> runtimeLicense;

		/// <summary>
		/// Gets the design-time license.
		/// </summary>
		public static ProductLicense<T> DesignTimeLicense
		{
			get
			{
				// The field is thread-static, so each thread reads the license files on its first
				// access and reuses the result afterwards.
				if (reportsLicense == null)
				{
					reportsLicense = GetDesignTimeLicense(new T());
				}

				return reportsLicense;
			}
		}

		/// <summary>
		/// Gets the runtime license.
		/// </summary>
		public static ProductLicense<T> RunTimeLicense
		{
			get
			{
				if (runtimeLicense == null)
				{
					ProductLicense<T> licenseFromInternal = null;
					try
					{
						// Any failure here is swallowed, such as a non-numeric date chunk making
						// long.Parse throw. The embedded-resource search then runs instead.
						licenseFromInternal = ReadLicenseFromContext(LicenseManager.CurrentContext);
					}
					catch { }

					ProductLicense<T> licenseFromExternal = licenseFromInternal ?? GetInternalRuntimeLicense(new T());

					// The last fallback has no native data, which ProductLicense reports as
					// NoLicense. Being non-null, it is cached, so the search is not repeated on
					// this thread.
					runtimeLicense = licenseFromExternal
						?? new ProductLicense<T>(null, true, DateTime.MinValue);
				}

				return runtimeLicense;
			}
		}

		/// <summary>
		/// Write the design-time license data to the context.
		/// </summary>
		/// <param name="context">The license context.</param>
		public static void WriteLicenseContext(LicenseContext context)
		{
			var native = LicenseProvider<T>.DesignTimeLicense.NativeData;
			if (string.IsNullOrEmpty(native))
			{
				return;
			}

			var chunks = new List<string>();

			chunks.Add(DateTime.Today.ToBinary().ToString());
			chunks.Add(native);

			// Native data itself holds one ';', so the result is "date;payload;signature". Those
			// are exactly the three chunks ReadLicenseFromContext requires.
			var sign = string.Join(";", chunks);

			// Writing and reading use the same proxy type, so both resolve the same saved key.
			context.SetSavedLicenseKey(new LicenseTypeProxy(), sign);
		}

		private static ProductLicense<T> ReadLicenseFromContext(LicenseContext context)
		{
			var data = context.GetSavedLicenseKey(new LicenseTypeProxy(), null);
			if (string.IsNullOrEmpty(data))
			{
				return null;
			}

			var chunks = data.Split(';');
			// The binary date comes first, then the two halves of the native data, which are
			// rejoined below. Any other chunk count means no license.
			if (chunks.Length != 3)
			{
				return null;
			}

			var baseDate = DateTime.FromBinary(long.Parse(chunks[0]));

			var nativeData = chunks[1] + ";" + chunks[2];

			return new ProductLicense<T>(nativeData, true, baseDate);
		}

		/// <summary>
		/// Gets the design-time license.
		/// </summary>
		private static ProductLicense<T> GetDesignTimeLicense(T product)
		{
			var platform = Environment.OSVersion.Platform;
			var isWindows = true;

			// Unix and MacOSX select the per-user local application data folder. Every other
			// value, except the numeric 128 tested below, selects the machine-wide common
			// application data folder.
			switch (platform)
			{
				case PlatformID.Unix:
				case PlatformID.MacOSX:
					isWindows = false;
					break;
				default:
					isWindows = (int)platform != 128;
					break;
			}

			var folder = Environment.GetFolderPath(
				isWindows
					? Environment.SpecialFolder.CommonApplicationData
					: Environment.SpecialFolder.LocalApplicationData);

			// The path is <folder>/GrapeCity/<product GUID>/.license. The file's trimmed text
			// becomes the native data, which stays null when the file is missing.
			var key = Path.Combine(
				folder,
				"GrapeCity",
				product.Guid.ToString(),
				".license");

			string native = null;

			if (File.Exists(key))
			{
				native = File.ReadAllText(key);

				if (string.IsNullOrEmpty(native) == false)
				{
					native = native.Trim();
				}
			}

			// The .data file in the same folder holds a GUID string, from which the trial base
			// date is derived.
			var data = Path.Combine(
				folder,
				"GrapeCity",
				product.Guid.ToString(),
				".data");

			var dateToTodayString = (
					File.Exists(data)
						? File.ReadAllText(data)
						: null);

			if (string.IsNullOrEmpty(dateToTodayString) == false)
			{
				dateToTodayString = dateToTodayString.Trim();
			}

			var date = GetDesignTimeBaseDate(product.Guid, dateToTodayString);

			// Built with isRuntime false, so ProductLicense also checks the machine name unless
			// the license is unlimited.
			return new ProductLicense<T>(native, false, date);
		}

		private static DateTime GetDesignTimeBaseDate(Guid guid, string data)
		{
			// Missing data gives DateTime.MinValue, as does any parse or conversion failure caught
			// below.
			if (string.IsNullOrEmpty(data))
			{
				return DateTime.MinValue;
			}

			var date = DateTime.MinValue;
			try
			{
				var guidBytes = guid.ToByteArray();
				var dataBytes = Guid.Parse(data).ToByteArray();
				var binary = 0L;

				// Each of the 8 bytes comes from one pair of positions. Bytes 2i and 2i+1 of both
				// GUIDs are XORed, and if the two XORs agree, that value becomes byte i, least
				// significant first; otherwise the byte is 0xFF. For example, XORs of 0x3C and
				// 0x3C at i = 1 put 0x3C in bits 8 to 15.
				for (var i = 0; i < 8; i++)
				{
					var xorValue = 0xFFL;

					if ((guidBytes[i * 2 + 0] ^ dataBytes[i * 2 + 0]) == (guidBytes[i * 2 + 1] ^ dataBytes[i * 2 + 1]))
					{
						xorValue = (byte)(guidBytes[i * 2 + 0] ^ dataBytes[i * 2 + 0]);
					}

					binary |= (xorValue & 0xFF) << (8 * i);
				}

				date = DateTime.FromBinary(binary);
			}
			catch { }

			return date;
		}

#pragma warning disable CS0612 // Type or member is obsolete
		private class LicenseTypeProxy : TypeDelegator
#pragma warning restore CS0612 // Type or member is obsolete
		{
			/// <summary>
			/// Wraps T but reports the product GUID as its assembly-qualified name. This keeps the
			/// context key tied to the GUID rather than the type's real name.
			/// </summary>
			public LicenseTypeProxy()
				: base(typeof(T))
			{ }

			public override string AssemblyQualifiedName
			{
#pragma warning disable CS0612 // Type or member is obsolete
				get
				{
					var product = new T();

					return product.Guid.ToString();
				}
#pragma warning restore CS0612 // Type or member is obsolete
			}
		}

#pragma warning disable CS0612 // Type or member is obsolete
		private static ProductLicense<T> GetInternalRuntimeLicense(T product)
#pragma warning restore CS0612 // Type or member is obsolete
		{
			var entry = Assembly.GetEntryAssembly();

			if (entry != null)
			{
				// The entry assembly is searched first, with no prefix, so the module name must
				// match exactly.
				var result = ScanAssembly(product, entry, null);
				if (result != null)
				{
					return result;
				}

				// Next comes any loaded assembly whose license names a module prefixed by the
				// entry assembly's name and a dot.
				result = CheckLibraries(product, entry.GetName().Name + ".");
				if (result != null)
				{
					return result;
				}

				result = CheckLibraries(product, null);
				if (result != null)
				{
					// A match with no prefix counts only if the product allows licenses in
					// libraries, or the verified features contain "[plugin-lic]". Features is
					// empty when the signature fails.
					if (product.AllowLicenseInLibrary == false)
					{
						var features = result.Features;
						if (string.IsNullOrEmpty(features) == false)
						{
							if (features.Contains("[plugin-lic]"))
							{
								return result;
							}
						}
					}
					else
					{
						return result;
					}
				}

				return null;
			}
			else
			{
				// Without an entry assembly, the first unprefixed match is returned with no
				// features check.
				return CheckLibraries(product, null);
			}
		}

#pragma warning disable CS0612 // Type or member is obsolete
		private static ProductLicense<T> CheckLibraries(T product, string targetPrefix)
#pragma warning restore CS0612 // Type or member is obsolete
		{
			// Assemblies are tried in the order the AppDomain lists them, and the first license
			// found wins.
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();

			foreach (var target in assemblies)
			{
				var check = ScanAssembly(product, target, targetPrefix);
				if (check != null)
				{
					return check;
				}
			}

			return null;
		}
#pragma warning disable CS0612 // Type or member is obsolete
		private static ProductLicense<T> ScanAssembly(T product, Assembly target, string targetPrefix)
#pragma warning restore CS0612 // Type or member is obsolete
		{
			ProductLicense<T> result = null;

			if (target.IsDynamic == false)
			{
				var names = target.GetManifestResourceNames();

				// Resources ending in .gclicx are read, in any letter case. An exception on one is
				// swallowed and the next is tried.
				foreach (var name in names)
				{
					if (name.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
					{
						try
						{
							var stream = target.GetManifestResourceStream(name);
							result = ScanAssembly(product, target, targetPrefix, stream);
						}
						catch { }

						if (result != null)
						{
							break;
						}
					}
				}
			}

			return result;
		}

#pragma warning disable CS0612 // Type or member is obsolete
		private static ProductLicense<T> ScanAssembly(T product, Assembly target, string targetPrefix, Stream stream)
#pragma warning restore CS0612 // Type or member is obsolete
		{
			var lines = new List<string>();

			using (var reader = new StreamReader(stream))
			{
				while (reader.EndOfStream == false)
				{
					lines.Add(reader.ReadLine());
				}
			}

			// The GUID's default lowercase hyphenated text is compared case-insensitively. Only
			// the first matching line is used, even if it later fails to parse.
			string guid = product.Guid.ToString();

			string mainData = null;

			foreach (var line in lines)
			{
				if (string.IsNullOrEmpty(line))
				{
					continue;
				}

				// GUID must be first word of the line.
				if (line.StartsWith(guid, StringComparison.OrdinalIgnoreCase))
				{
					mainData = line;
					break;
				}
			}

			return !string.IsNullOrEmpty(mainData)
				? ReadGeneralLicense(target, targetPrefix, mainData)
				: null;
		}

		private static ProductLicense<T> ReadGeneralLicense(Assembly target, string targetPrefix, string licenseLine)
		{
			var chunks = licenseLine.Split(';');

			// A valid line has five chunks: product GUID, binary base date, Base64 module name,
			// then the signed payload and its signature. The last two are rejoined as native data.
			switch (chunks.Length)
			{
				case 5:
					break;
				default:
					return null;
			}

			var baseDate = DateTime.FromBinary(long.Parse(chunks[1]));
			var liscense = Encoding.UTF8.GetString(Convert.FromBase64String(chunks[2]));
			var native = chunks[3] + ";" + chunks[4];

			// With a prefix, the decoded name must begin with it and is compared without it; for
			// example, prefix "Host." and name "Host.Lib.dll" leave "Lib.dll".
			if (string.IsNullOrEmpty(targetPrefix) == false)
			{
				if (liscense.StartsWith(targetPrefix, StringComparison.OrdinalIgnoreCase))
				{
					liscense = liscense.Substring(targetPrefix.Length);
				}
				else
				{
					return null;
				}
			}

			var isValid = false;

			// The license binds to this assembly only if one of its loaded modules has exactly
			// that name, compared case-sensitively.
			var modules = target.GetLoadedModules();

			for (var i = 0; i < modules.Length; i++)
			{
				if (modules[i].Name == liscense)
				{
					isValid = true;
					break;
				}
			}

			if (isValid == false)
			{
				return null;
			}

			return new ProductLicense<T>(native, true, baseDate);
		}
	}
}
