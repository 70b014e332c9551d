/*
 * Provides assembly metadata helpers and a ResourceManager that can be swapped into a generated
 * resource designer class. Once the manager is injected, lookups on Windows for cultures other
 * than en-US first try a zh-CN or ja resource set embedded in the same assembly. One manager is
 * cached per culture name, and lookups fall back to the normal path when no set or no entry is
 * found.
 */
namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;
	using System.Resources;
	using System.Security;
	using System.Text;
	using System.Threading;
	using System.Collections.Concurrent;

	static class AssemblyExtensions
	{
		/// <summary>
		/// Prefers the file version attribute, then the assembly version. Returns an empty string
		/// for a null assembly or when reading the name throws SecurityException.
		/// </summary>
		internal static string GetAssemblyFileVersion(this Assembly assembly)
		{
			if (assembly != null)
			{
				var fileVersionAttrs = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
				if (fileVersionAttrs.Length > 0)
				{
					var fileVersionAttr = fileVersionAttrs[0] as AssemblyFileVersionAttribute;
					if (fileVersionAttr != null)
						return fileVersionAttr.Version;
				}

				try
				{
					return assembly.GetName().Version.ToString();
				}
				catch (SecurityException)
				{
					// ignore
				}
			}

			return string.Empty;
		}
		internal static string GetAssemblyName(this Assembly assembly)
		{
			return assembly.FullName.Split(new[] { ',' })[0];
		}
		public static string GetPublicKeyToken(this Assembly assembly)
		{
			byte[] token = assembly.GetName().GetPublicKeyToken();
			// Any token that is not exactly 8 bytes, including a missing or empty one, yields an
			// empty string. Otherwise each byte becomes two lowercase hex digits, 16 characters in
			// all.
			if (token == null || token.Length != 8)
				return string.Empty;
			StringBuilder builder = new System.Text.StringBuilder(16);
			foreach (var @byte in token)
			{
				builder.AppendFormat("{0:x2}", @byte);
			}
			return builder.ToString();
		}
	}
	internal sealed class LocalizedResourceManager : ResourceManager
	{
		private readonly ConcurrentDictionary<string, ResourceManager> _localizedManagers =
			new ConcurrentDictionary<string, ResourceManager>();

		private static readonly bool IsWindows;

		static LocalizedResourceManager()
		{
			IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException if the static ResourceManager property or the private
		/// resourceMan field is missing. The property's current value supplies BaseName, and if
		/// that value is already a LocalizedResourceManager nothing is changed.
		/// </summary>
		public static void InjectTo(Type resourceDesignerType)
		{
			const BindingFlags StaticFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

			var resourceManagerProperty = resourceDesignerType.GetProperty("ResourceManager", StaticFlags)
				?? resourceDesignerType.GetProperties(StaticFlags).FirstOrDefault(x => x.PropertyType == typeof(ResourceManager));

			if (resourceManagerProperty == null)
				throw new ArgumentOutOfRangeException(nameof(resourceDesignerType), "Specified type '" + resourceDesignerType.Name + "' does not contain ResourceManager property.");

			var resourceManField = resourceDesignerType.GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic);
			if (resourceManField == null)
				throw new ArgumentOutOfRangeException(nameof(resourceDesignerType), "Specified type '" + resourceDesignerType.Name + "' does not contain resourceMan private field");

			var originalResourceManager = (ResourceManager)resourceManagerProperty.GetValue(null);
			if (originalResourceManager is LocalizedResourceManager)
				return;

			LocalizedResourceManager newResourceManager = new LocalizedResourceManager(originalResourceManager.BaseName, resourceDesignerType.Assembly);
			resourceManField.SetValue(null, newResourceManager);
		}

		private LocalizedResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
		{
		}

		public override string GetString(string name, CultureInfo culture)
		{
			// May replace a null culture with the current UI culture, which the base fallback then
			// also uses.
			var manager = GetResourceManager(ref culture);

			var result = manager?.GetString(name);
			if (result == null)
				result = base.GetString(name, culture);

			return result;
		}

		public override object GetObject(string name, CultureInfo culture)
		{
			var manager = GetResourceManager(ref culture);

			var result = manager?.GetObject(name);
			if (result == null)
				result = base.GetObject(name, culture);

			return result;
		}

		private ResourceManager GetResourceManager(ref CultureInfo culture)
		{
			if (!IsWindows)
				return null;

			// en-US, and every culture on a non-Windows platform, is served by the base lookup
			// alone.
			culture = culture ?? Thread.CurrentThread.CurrentUICulture ?? new CultureInfo("en-US");
			if (culture.Name == "en-US")
				return null;

			var cultureName = GetCultureName(culture);
			ResourceManager resourceManager;

			if (_localizedManagers.TryGetValue(cultureName, out resourceManager))
				return resourceManager;

			// For ja-JP, the first two searches are rejected because the name is neither zh-CN nor
			// ja. The last search looks for BaseName.ja and caches the result under ja.
			if (FindResourceManager(cultureName, BaseName + "." + cultureName, out resourceManager))
				return resourceManager;

			if (culture.IsNeutralCulture)
				// Neutral culture has a null parent, terminate here
				return resourceManager;

			if (FindResourceManager(cultureName, BaseName + "." + GetCultureName(culture.Parent), out resourceManager))
				return resourceManager;

			FindResourceManager(GetCultureName(culture.Parent), BaseName + "." + GetCultureName(culture.Parent), out resourceManager);
			return resourceManager;
		}

		private static string GetCultureName(CultureInfo culture)
		{
			// Maps zh-Hans to zh-CN so that both names share one resource set.
			return culture.Name.Equals("zh-Hans", StringComparison.InvariantCultureIgnoreCase)
				? "zh-CN"
				: culture.Name;
		}

		private bool FindResourceManager(string cultureName, string localBaseName, out ResourceManager resourceManager)
		{
			if (cultureName != "zh-CN" && cultureName != "ja")
			{
				resourceManager = null;
				return false;
			}

			// Takes the first embedded name with this prefix and a .resources suffix, ignoring
			// case. The suffix is stripped because a ResourceManager base name excludes it, so
			// "App.Strings.ja.resources" becomes "App.Strings.ja".
			var localManagerBaseName = MainAssembly.GetManifestResourceNames()
				.FirstOrDefault(x => x.StartsWith(localBaseName, StringComparison.InvariantCultureIgnoreCase)
									 && x.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase));
			if (localManagerBaseName == null)
			{
				resourceManager = null;
				return false;
			}
			localManagerBaseName = localManagerBaseName.Remove(localManagerBaseName.Length - ".resources".Length);

			resourceManager = new ResourceManager(localManagerBaseName, MainAssembly);
			// TryAdd keeps an entry that another thread added first, but this call still returns
			// its own new manager.
			_localizedManagers.TryAdd(cultureName, resourceManager);

			return true;
		}
	}
}
