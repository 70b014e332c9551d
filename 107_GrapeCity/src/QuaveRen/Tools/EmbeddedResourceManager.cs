/*
 * On Windows, swaps the resource manager held in a resource designer class's static resourceMan
 * field for an instance of this class, reusing the original base name and the designer's assembly.
 * Each lookup first checks whether a satellite assembly for the culture carries resources under
 * the base name, and if so the normal ResourceManager lookup runs. Otherwise, for zh-CN and ja
 * only, it searches the main assembly for embedded resources named after the base name plus the
 * culture. It falls back to the normal lookup when none is found or the entry is missing. Both
 * probes are cached per culture name.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace GrapeCity.QuaveRen.Tools
{
	/// <summary>
	/// <see cref="ResourceManager"/>, which injects itself instead of original <see cref="ResourceManager"/>
	/// and correctly resolves localized string in retargeting scenarios.
	/// </summary>
	public sealed class EmbeddedResourceManager : ResourceManager
	{
		private static readonly bool IsWindows;

		/// <summary>
		/// Checked once. Off Windows, injection does nothing and both probes report nothing found,
		/// so lookups behave like a plain ResourceManager.
		/// </summary>
		static EmbeddedResourceManager()
		{
			IsWindows = Environment.OSVersion.Platform is PlatformID.Win32NT;
		}

		/// <summary>
		/// Injects <see cref="EmbeddedResourceManager"/> into a type, which contains ResourceManager in <paramref name="resourceDesignerType"/> parameter.
		/// </summary>
		/// <param name="resourceDesignerType">Type, which contanis public or internal ResourceManager instance.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="resourceDesignerType"/> does not hold ResourceManager inside.</exception>
		public static void InjectTo(Type resourceDesignerType)
		{
			if (!IsWindows)
				return;

			var privateStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			// Prefers a static property literally named ResourceManager, then any static property
			// of that type.
			var resourceManagerProperty
				= resourceDesignerType.GetProperty("ResourceManager", privateStatic)
				  ?? resourceDesignerType.GetProperties(privateStatic).FirstOrDefault(x => x.PropertyType == typeof(ResourceManager));
			if (resourceManagerProperty == null)
				throw new ArgumentOutOfRangeException(nameof(resourceDesignerType),
					$"Specified type '{resourceDesignerType.Name}' does not contain ResourceManager property.");

			var resourceManField = resourceDesignerType.GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic);
			if (resourceManField == null)
				throw new ArgumentOutOfRangeException(nameof(resourceDesignerType),
					$"Specified type '{resourceDesignerType.Name}' does not contain resourceMan private field");

			// The current manager is read through the property and the replacement is written to
			// the backing field. If the manager is already this class, the call returns, so
			// repeated injection is harmless.
			var oldValue = (ResourceManager) resourceManagerProperty.GetValue(null);
			if (oldValue is EmbeddedResourceManager)
				return;

			var newValue = new EmbeddedResourceManager(oldValue.BaseName, resourceDesignerType.Assembly);
			resourceManField.SetValue(null, newValue);
		}

		/// <summary>
		/// Injects <see cref="EmbeddedResourceManager"/> to every type in <paramref name="types"/> array.
		/// </summary>
		/// <param name="types">Types, which contain ResourceManager instance.</param>
		/// <exception cref="ArgumentOutOfRangeException">One of the types in <paramref name="types"/> array does not hold ResourceManager inside.</exception>
		public static void InjectTo(params Type[] types)
		{
			// Types are injected in order; a type that throws stops the loop, and earlier types
			// stay injected.
			foreach (var type in types)
				InjectTo(type);
		}

		private readonly ConcurrentDictionary<string, bool> _customSatellitesPresence = new ConcurrentDictionary<string, bool>();
		private readonly ConcurrentDictionary<string, ResourceManager> _localizedManagers = new ConcurrentDictionary<string, ResourceManager>();
		internal EmbeddedResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
		{
		}

		/// <inheritdoc/>
		public override string GetString(string name, CultureInfo culture)
			=> (SatelliteAssemblyExists(culture) ? null : GetResourceManager(ref culture)?.GetString(name)) ?? base.GetString(name, culture);

		/// <inheritdoc/>
		public override object GetObject(string name, CultureInfo culture)
			=> (SatelliteAssemblyExists(culture) ? null : GetResourceManager(ref culture)?.GetObject(name)) ?? base.GetObject(name, culture);

		/// <summary>
		/// The culture is passed by reference, so a null culture from the caller becomes the
		/// current UI culture for the base fallback too. For example, with ja-JP the name is
		/// neither zh-CN nor ja, so the first two searches fail at once, and the last search finds
		/// BaseName.ja under the name ja.
		/// </summary>
		private ResourceManager GetResourceManager(ref CultureInfo culture)
		{
			if (!IsWindows)
				return null;

			culture ??= Thread.CurrentThread.CurrentUICulture ?? new CultureInfo("en-US");
			// en-US always uses the normal lookup.
			if (culture.Name is "en-US")
				return null;

			var cultureName = GetCultureName(culture);
			if (_localizedManagers.TryGetValue(cultureName, out var foundManager))
				return foundManager;
			var localBaseName = BaseName + "." + cultureName;
			if (FindResourceManager(cultureName, localBaseName, out foundManager))
				return foundManager;
			// A neutral culture stops here with the null from the failed search.
			if (culture.IsNeutralCulture)
				return foundManager;
			if (FindResourceManager(cultureName, BaseName + "." + GetCultureName(culture.Parent), out foundManager))
				return foundManager;
			FindResourceManager(GetCultureName(culture.Parent), BaseName + "." + GetCultureName(culture.Parent),
				out foundManager);
			return foundManager;
		}

		/// <summary>
		/// zh-Hans is treated as zh-CN, ignoring case, so both share cache entries and resource
		/// names.
		/// </summary>
		private static string GetCultureName(CultureInfo culture)
			=> culture.Name switch
			{
				var name when name.Equals("zh-Hans", StringComparison.InvariantCultureIgnoreCase) => "zh-CN",
				var name => name
			};

		private bool SatelliteAssemblyExists(CultureInfo cultureInfo)
		{
			if (!IsWindows)
				return false;
			cultureInfo ??= Thread.CurrentThread.CurrentUICulture ?? new CultureInfo("en-US");

			if (cultureInfo.Name is "en-US" || cultureInfo == CultureInfo.InvariantCulture)
				return false;
			var customCultureSatelliteName = GetCultureName(cultureInfo);

			if (_customSatellitesPresence.TryGetValue(customCultureSatelliteName, out var shouldLocalize))
				return shouldLocalize;

			try
			{
				// GetSatelliteAssembly throws when no satellite exists. The catch then retries
				// with the parent culture, so ja-JP falls back to ja. The recursion ends at a
				// neutral culture or at the invariant culture, both of which yield false.
				shouldLocalize = MainAssembly.GetSatelliteAssembly(cultureInfo)
					.GetManifestResourceNames()
					.Any(x => x.EndsWith(".resources") && x.StartsWith(BaseName));
			}
			catch
			{
				shouldLocalize = !cultureInfo.IsNeutralCulture && SatelliteAssemblyExists(cultureInfo.Parent);
			}
			// TryAdd keeps whichever result was stored first if two threads probe the same
			// culture.
			_customSatellitesPresence.TryAdd(customCultureSatelliteName, shouldLocalize);
			return shouldLocalize;
		}

		private bool FindResourceManager(string cultureName, string localBaseName, out ResourceManager resourceManager)
		{
			// Only these two culture names are searched for embedded resources.
			if (cultureName is not "zh-CN" && cultureName is not "ja")
			{
				resourceManager = null;
				return false;
			}

			var foundBaseName = MainAssembly.GetManifestResourceNames()
				.FirstOrDefault(x => x.StartsWith(localBaseName, StringComparison.InvariantCultureIgnoreCase)
						&& x.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase));
			if (foundBaseName is not null)
			{
				// Strips the .resources suffix to get the base name a ResourceManager expects, so
				// BaseName.ja.resources becomes BaseName.ja.
				var parentResource = foundBaseName[..^".resources".Length];
				resourceManager = new ResourceManager(parentResource, MainAssembly);
				_localizedManagers.TryAdd(cultureName, resourceManager);
				return true;
			}

			resourceManager = null;
			return false;
		}
	}
}
