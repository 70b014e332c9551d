/*
 * Finds and caches a license for product type T, separately on each thread. The design-time
 * license comes from files under an application-data folder named by the product GUID. The
 * run-time license is tried first from the LicenseManager context key, then from .gclicx resources
 * embedded in assemblies, and otherwise falls back to a license with no data. WriteLicenseContext
 * saves the design-time data into a license context in the same form that LoadFromLicenseContext
 * reads back.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class LicenseProvider<T> where T : LicensedProduct, new()
	{
		/// <summary>
		/// Reports the product GUID as its assembly-qualified name, so the license context stores
		/// and looks up the key under that GUID.
		/// </summary>
		private class LicenseTypeProxy : TypeDelegator
		{
			public override string AssemblyQualifiedName => new T().Guid.ToString();

			public LicenseTypeProxy()
				: base(typeof(T))
			{
			}
		}

		/// <summary>
		/// Because both caches are ThreadStatic, each thread loads its own copy, and a non-null
		/// value is never reloaded.
		/// </summary>
		[ThreadStatic]
		private static ProductLicense<T> designTimeLicense;

		[ThreadStatic]
		private static ProductLicense<T> runTimeLicense;

		public static ProductLicense<T> DesignTimeLicense
		{
			get
			{
				if (designTimeLicense == null)
				{
					designTimeLicense = LoadDesignTimeLicense(new T());
				}
				return designTimeLicense;
			}
		}

		public static ProductLicense<T> RunTimeLicense
		{
			get
			{
				if (runTimeLicense == null)
				{
					ProductLicense<T> license = null;
					try
					{
						// Any exception here, for example from long.Parse on a malformed key, is
						// swallowed so the search falls through to embedded resources.
						license = LoadFromLicenseContext(global::System.ComponentModel.LicenseManager.CurrentContext);
					}
					catch
					{
					}
					license = license ?? FindEmbeddedLicense(new T());
					// The result is never null. If nothing is found, NativeData is null, and
					// ProductLicense reports that as "No License".
					runTimeLicense = license ?? new ProductLicense<T>(null, isRuntime: true, DateTime.MinValue);
				}
				return runTimeLicense;
			}
		}

		private static ProductLicense<T> LoadDesignTimeLicense(T product)
		{
			string text = null;
			string text2 = null;
			PlatformID platform = Environment.OSVersion.Platform;
			// The machine-wide folder is used except on Unix, MacOSX or platform value 128, which
			// use the per-user local folder.
			bool flag = platform switch
			{
				PlatformID.Unix => false, 
				PlatformID.MacOSX => false, 
				_ => (int)platform != 128, 
			};
			string folderPath = Environment.GetFolderPath(flag ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData);
			// The file is read from <folder>/GrapeCity/<product guid>/.license. The .data file
			// beside it holds the activation date.
			string path = Path.Combine(folderPath, "GrapeCity", product.Guid.ToString(), ".license");
			if (File.Exists(path))
			{
				text = File.ReadAllText(path);
				if (!string.IsNullOrEmpty(text))
				{
					text = text.Trim();
				}
			}
			string path2 = Path.Combine(folderPath, "GrapeCity", product.Guid.ToString(), ".data");
			if (File.Exists(path2))
			{
				text2 = File.ReadAllText(path2);
				if (!string.IsNullOrEmpty(text2))
				{
					text2 = text2.Trim();
				}
			}
			DateTime activatingDate = DecodeActivationDate(product.Guid, text2);
			return new ProductLicense<T>(text, isRuntime: false, activatingDate);
		}

		/// <summary>
		/// Both GUIDs are turned into 16 bytes and XORed byte by byte. For each of the 8 byte
		/// pairs, matching XOR results give one byte of a 64-bit value, and a mismatch gives 0xFF.
		/// The bytes are placed low-order first, so pair 0 fills bits 0 to 7, and the value is read
		/// as a DateTime binary. Any parse or conversion failure yields MinValue.
		/// </summary>
		private static DateTime DecodeActivationDate(Guid guid, string data)
		{
			if (string.IsNullOrEmpty(data))
			{
				return DateTime.MinValue;
			}
			DateTime result = DateTime.MinValue;
			try
			{
				Guid guid2 = guid;
				Guid guid3 = Guid.Parse(data);
				byte[] array = guid2.ToByteArray();
				byte[] array2 = guid3.ToByteArray();
				long num = 0L;
				int num2 = 0;
				while (num2 < 8)
				{
					long num3 = 255L;
					if ((array[num2 * 2] ^ array2[num2 * 2]) == (array[num2 * 2 + 1] ^ array2[num2 * 2 + 1]))
					{
						num3 = (byte)(array[num2 * 2] ^ array2[num2 * 2]);
					}
					num |= (num3 & 0xFF) << 8 * num2;
					num2++;
				}
				result = DateTime.FromBinary(num);
			}
			catch
			{
			}
			return result;
		}

		public static void WriteLicenseContext(LicenseContext context)
		{
			string nativeData = DesignTimeLicense.NativeData;
			if (string.IsNullOrEmpty(nativeData))
			{
				return;
			}
			List<string> list = new List<string>();
			// The saved key has the form "<today as binary>;<native data>". The native data is
			// itself "body;signature", so the key has the three parts that LoadFromLicenseContext
			// requires.
			list.Add(DateTime.Today.ToBinary().ToString());
			list.Add(nativeData);
			string text = string.Join(";", list);
			context.SetSavedLicenseKey(new LicenseTypeProxy(), text);
		}

		private static ProductLicense<T> LoadFromLicenseContext(LicenseContext context)
		{
			string savedLicenseKey = context.GetSavedLicenseKey(new LicenseTypeProxy(), null);
			if (string.IsNullOrEmpty(savedLicenseKey))
			{
				return null;
			}
			string[] array = savedLicenseKey.Split(new char[1]
			{
				';'
			});
			if (array.Length != 3)
			{
				return null;
			}
			// Part 0 is the date. Parts 1 and 2 are joined back into the native data.
			DateTime date = DateTime.FromBinary(long.Parse(array[0]));
			return new ProductLicense<T>(array[1] + ";" + array[2], isRuntime: true, date);
		}

		/// <summary>
		/// The entry assembly's own resources are searched first, with no module-name prefix. Next
		/// come loaded assemblies whose license names a module prefixed with the entry assembly
		/// name plus ".". Last comes any loaded assembly, accepted only when the product allows
		/// library licenses or the features contain "[plugin-lic]".
		/// </summary>
		private static ProductLicense<T> FindEmbeddedLicense(T product)
		{
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			// Without an entry assembly, the first license found in any loaded assembly is
			// returned with no feature check.
			if (!(entryAssembly != null))
			{
				return FindInLoadedAssemblies(product, null);
			}
			ProductLicense<T> license = FindInAssembly(product, entryAssembly, null);
			if (license != null)
			{
				return license;
			}
			license = FindInLoadedAssemblies(product, entryAssembly.GetName().Name + ".");
			if (license != null)
			{
				return license;
			}
			license = FindInLoadedAssemblies(product, null);
			if (license == null)
			{
				return null;
			}
			if (product.AllowLicenseInLibrary)
			{
				return license;
			}
			string features = license.Features;
			if (!string.IsNullOrEmpty(features) && features.Contains("[plugin-lic]"))
			{
				return license;
			}
			return null;
		}

		private static ProductLicense<T> FindInLoadedAssemblies(T product, string targetPrefix)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int i = 0; i < assemblies.Length; i++)
			{
				Assembly target = assemblies[i];
				ProductLicense<T> license = FindInAssembly(product, target, targetPrefix);
				if (license != null)
				{
					return license;
				}
			}
			return null;
		}

		private static ProductLicense<T> FindInAssembly(T product, Assembly target, string targetPrefix)
		{
			ProductLicense<T> license = null;
			// Dynamic assemblies are skipped because reading their manifest resources is not
			// supported.
			if (target.IsDynamic)
			{
				return license;
			}
			string[] manifestResourceNames = target.GetManifestResourceNames();
			string[] array = manifestResourceNames;
			foreach (string text in array)
			{
				if (!text.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				// A resource that fails to read or parse is ignored and the next .gclicx resource
				// is tried. The first license that parses wins.
				try
				{
					Stream stream = target.GetManifestResourceStream(text);
					license = ReadLicenseResource(product, target, targetPrefix, stream);
				}
				catch
				{
				}
				if (license != null)
				{
					break;
				}
			}
			return license;
		}

		private static ProductLicense<T> ReadLicenseResource(T product, Assembly target, string targetPrefix, Stream stream)
		{
			List<string> list = new List<string>();
			using (StreamReader streamReader = new StreamReader(stream))
			{
				while (!streamReader.EndOfStream)
				{
					list.Add(streamReader.ReadLine());
				}
			}
			// The first line that starts with the product GUID, compared case-insensitively, is
			// taken.
			string expect = product.Guid.ToString();
			string text = null;
			foreach (string item in list)
			{
				if (!string.IsNullOrEmpty(item) && item.StartsWith(expect, StringComparison.OrdinalIgnoreCase))
				{
					text = item;
					break;
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				return ParseLicenseLine(target, targetPrefix, text);
			}
			return null;
		}

		/// <summary>
		/// The line has five ';' fields: GUID, date as binary, base64 UTF-8 module name, and the
		/// two parts of the native data. It is accepted only if a loaded module of the assembly has
		/// that exact name once the prefix is removed. Example: prefix "App." and name
		/// "App.Lib.dll" must match a module named "Lib.dll". Parse exceptions propagate to the
		/// catch in FindInAssembly.
		/// </summary>
		private static ProductLicense<T> ParseLicenseLine(Assembly target, string targetPrefix, string licenseLine)
		{
			string[] array = licenseLine.Split(new char[1]
			{
				';'
			});
			if (array.Length != 5)
			{
				return null;
			}
			DateTime date = DateTime.FromBinary(long.Parse(array[1]));
			string @string = Encoding.UTF8.GetString(Convert.FromBase64String(array[2]));
			string text = array[3] + ";" + array[4];
			if (!string.IsNullOrEmpty(targetPrefix))
			{
				if (!@string.StartsWith(targetPrefix, StringComparison.OrdinalIgnoreCase))
				{
					return null;
				}
				@string = @string.Substring(targetPrefix.Length);
			}
			bool flag = false;
			Module[] loadedModules = target.GetLoadedModules();
			for (int i = 0; i < loadedModules.Length; i++)
			{
				if (loadedModules[i].Name == @string)
				{
					flag = true;
					break;
				}
			}
			return flag ? new ProductLicense<T>(text, isRuntime: true, date) : null;
		}
	}
}
