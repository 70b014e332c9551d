namespace GrapeCity.QuaveRen.Licensing.Tools
{
	using System;
	using System.Collections.Concurrent;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;
	using System.Resources;
	using System.Threading;

	/// <summary>
	/// The <see cref="LicenseResourceManager"/> is a specialization of <see cref="ResourceManager"/>
	/// that looks up culture-specific resources embedded in the main assembly and caches
	/// the resource managers found for each requested culture.
	/// </summary>
	/// <remarks>
	/// Use <see cref="InjectTo"/> to replace the resource manager of a generated resource class.
	/// </remarks>
	internal sealed class LicenseResourceManager : ResourceManager
	{
		/// <summary>
		/// Swaps a generated resource class's cached manager for this one through reflection, so
		/// its string properties look up resources here. Does nothing if the swap has already been
		/// done.
		/// </summary>
		public static void InjectTo(Type resourceDesignerType)
		{
			var bindingFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			var resourceManagerProperty = resourceDesignerType.GetProperty("ResourceManager", bindingFlags)
				?? resourceDesignerType.GetProperties(bindingFlags).FirstOrDefault(x => x.PropertyType == typeof(ResourceManager));
			if (resourceManagerProperty == null)
				throw new ArgumentOutOfRangeException(
					"resourceDesignerType", "Specified type '" + resourceDesignerType.Name + "' does not contain ResourceManager property.");

			// The field name "resourceMan" matches what the resource class generator emits; the
			// manager is replaced through this field because the property has no setter.
			var resourceManagerField = resourceDesignerType.GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic);
			if (resourceManagerField == null)
				throw new ArgumentOutOfRangeException(
					"resourceDesignerType", "Specified type '" + resourceDesignerType.Name + "' does not contain resourceMan private field");

			var resourceManager = (ResourceManager)resourceManagerProperty.GetValue(null);
			if (resourceManager is LicenseResourceManager)
				return;
			var lrm = new LicenseResourceManager(resourceManager.BaseName, resourceDesignerType.Assembly);
			resourceManagerField.SetValue(null, lrm);
		}

		private LicenseResourceManager(string baseName, Assembly assembly)
			: base(baseName, assembly)
		{
		}

		private readonly ConcurrentDictionary<string, ResourceManager> _localizedManagers = new ConcurrentDictionary<string, ResourceManager>();

		/// <summary>
		/// Culture-specific resources are tried first; the base ResourceManager lookup is used when
		/// none is found or the key is missing.
		/// </summary>
		public override string GetString(string name, CultureInfo culture)
		{
			var rm = GetResourceManager(ref culture);
			return rm?.GetString(name) ?? base.GetString(name, culture);
		}

		public override object GetObject(string name, CultureInfo culture)
		{
			var rm = GetResourceManager(ref culture);
			return rm?.GetObject(name) ?? base.GetObject(name, culture);
		}

		/// <summary>
		/// Gets the resource manager.
		/// Utilizes the <see cref="ResourceManager"/> specific to the <paramref name="culture"/>, falling back to its parent culture.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <returns>Resource manager or null</returns>
		private ResourceManager GetResourceManager(ref CultureInfo culture)
		{
			if (culture == null)
				culture = Thread.CurrentThread.CurrentUICulture;

			ResourceManager rm;
			if (!_localizedManagers.TryGetValue(GetCultureName(culture), out rm))
			{
				// .NET uses "culture-specific fallback", i.e. EN_US culture leads to standard EN resources
				// http://support.microsoft.com/kb/824429

				// apply culture-specific fallback
				if (FindResourceManager(culture, BaseName + "." + GetCultureName(culture), out rm))
				{
					// found for exact culture
					return rm;
				}
				else if (!culture.IsNeutralCulture)
				{
					// try the parent culture
					FindResourceManager(culture, BaseName + "." + GetCultureName(culture.Parent), out rm);
					return rm;
				}
			}
			return rm;
		}

		/// <summary>
		/// Maps "zh-Hans" to "zh-CN" to match the resource names.
		/// </summary>
		private static string GetCultureName(CultureInfo culture)
		{
			var cyrillic = culture.Name;
			if (cyrillic.Equals("zh-Hans", StringComparison.InvariantCultureIgnoreCase))
				return "zh-CN";
			return cyrillic;
		}

		/// <summary>
		/// Finds the resource manager for a given culture.
		/// Stores found results in the cache.
		/// </summary>
		/// <param name="culture">The culture.</param>
		/// <param name="localBaseName">Base name of the resource for the given culture</param>
		/// <param name="resourceManager">Resource manager or null</param>
		/// <returns><see langword="true"/> when the resource for the given culture exist, <see langword="false"/> otherwise</returns>
		private bool FindResourceManager(CultureInfo culture, string localBaseName, out ResourceManager resourceManager)
		{
			// Matching is by prefix, so a base name ending in "de" would also accept resources for
			// "de-AT"; the first match in manifest order wins.
			string strFound = MainAssembly.GetManifestResourceNames()
				.FirstOrDefault(x => x.StartsWith(localBaseName, StringComparison.InvariantCultureIgnoreCase) && x.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase));
			if (strFound != null)
			{
				// remove ".resources" ending:
				string baseResourcesName = strFound.Remove(strFound.Length - ".resources".Length);
				resourceManager = new ResourceManager(baseResourcesName, MainAssembly);
				_localizedManagers.TryAdd(GetCultureName(culture), resourceManager);   // found, store in cache
				return true;
			}
			else
			{
				resourceManager = null;
				return false;
			}
		}
	}
}
