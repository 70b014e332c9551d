/*
 * Replaces the ResourceManager cached by a resource designer class with one that, on Windows,
 * looks for zh-CN or ja resource sets embedded in the same assembly and otherwise falls back to
 * normal lookup. InjectTo swaps the designer's private resourceMan field. GetString and GetObject
 * then ask GetResourceManager, which resolves the culture, searches manifest names through
 * FindResourceManager and caches each manager it finds by culture name.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GrapeCity.QuaveRen.Licensing.Tools
{
  internal sealed class LicenseResourceManager : ResourceManager
  {
    private static readonly bool IsWindows;

    private readonly ConcurrentDictionary<string, ResourceManager> _localizedManagers =
      new ConcurrentDictionary<string, ResourceManager>();

    static LicenseResourceManager()
    {
      IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
    }

    /// <summary>
    /// Reading the property first makes the designer build its own manager, whose BaseName the
    /// replacement reuses; a second call after injection returns without change.
    /// </summary>
    public static void InjectTo(Type resourceDesignerType)
    {
      var bindingFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
      var property =
        resourceDesignerType.GetProperty("ResourceManager", bindingFlags) ??
        resourceDesignerType
          .GetProperties(bindingFlags)
          .FirstOrDefault(x => x.PropertyType == typeof(ResourceManager));
      if (property == null)
      {
        throw new ArgumentOutOfRangeException("resourceDesignerType",
          "Specified type '" + resourceDesignerType.Name + "' does not contain ResourceManager property." );
      }

      var field = resourceDesignerType.GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic);
      if (field == null)
      {
        throw new ArgumentOutOfRangeException("resourceDesignerType",
          "Specified type '" + resourceDesignerType.Name + "' does not contain resourceMan private field" );
      }

      var currentManager = (ResourceManager)property.GetValue(null); // get property
      if (currentManager is LicenseResourceManager)
      {
        return;
      }

      var newManager = new LicenseResourceManager(currentManager.BaseName, resourceDesignerType.Assembly);
      field.SetValue(null, newManager);
    }

    private LicenseResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
    {
    }

    public override string GetString(string name, CultureInfo culture)
    {
      // A null manager or a null result from it both fall through to the base lookup for the same
      // name and culture.
      return GetResourceManager(ref culture)?.GetString(name) ?? base.GetString(name, culture);
    }
    public override object GetObject(string name, CultureInfo culture)
    {
      return GetResourceManager(ref culture)?.GetObject(name) ?? base.GetObject(name, culture);
    }

    /// <summary>
    /// Example for ja-JP: the two searches under ja-JP fail because FindResourceManager accepts
    /// only zh-CN and ja; the third searches resources prefixed BaseName.ja and caches the result
    /// under ja, not ja-JP.
    /// </summary>
    private ResourceManager GetResourceManager(ref CultureInfo culture)
    {
      if (!IsWindows)
      {
        return null;
      }

      if (culture == null)
      {
        // culture is passed by ref so the base fallback in GetString and GetObject uses this
        // resolved culture.
        culture = Thread.CurrentThread.CurrentUICulture ?? new CultureInfo("en-US");
      }
      // en-US always uses the base manager.
      if (string.Equals(culture.Name, "en-US"))
      {
        return null;
      }

      var cultureName = GetCultureName(culture);

      ResourceManager resourceManager;
      if (_localizedManagers.TryGetValue(cultureName, out resourceManager))
      {
        return resourceManager;
      }

      if (FindResourceManager(cultureName, BaseName + "." + cultureName, out resourceManager))
      {
        return resourceManager;
      }
      if (!culture.IsNeutralCulture &&
          FindResourceManager(cultureName, BaseName + "." + GetCultureName(culture.Parent), out resourceManager))
      {
        return resourceManager;
      }

      if (!culture.IsNeutralCulture)
      {
        FindResourceManager(
          GetCultureName(culture.Parent),
          BaseName + "." + GetCultureName(culture.Parent),
          out resourceManager);
        return resourceManager;
      }

      return resourceManager;
    }

    /// <summary>
    /// Maps the neutral zh-Hans to zh-CN, the only Chinese name FindResourceManager accepts.
    /// </summary>
    private static string GetCultureName(CultureInfo culture)
    {
      var name = culture.Name;
      if (name.Equals("zh-Hans", StringComparison.InvariantCultureIgnoreCase))
      {
        return "zh-CN";
      }

      return name;
    }

    private bool FindResourceManager(string cultureName, string localBaseName, out ResourceManager resourceManager)
    {
      if (!string.Equals(cultureName, "zh-CN") && !string.Equals(cultureName, "ja"))
      {
        resourceManager = null;
        return false;
      }

      // Takes the first manifest name that starts with the localized base name and ends with
      // .resources, then strips that suffix to get the base name for a new ResourceManager.
      var name = MainAssembly.GetManifestResourceNames().FirstOrDefault(x =>
        x.StartsWith(localBaseName, StringComparison.InvariantCultureIgnoreCase) &&
        x.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase));
      if (name != null)
      {
        var localizedResourceName = name.Remove(name.Length - ".resources".Length);
        resourceManager = new ResourceManager(localizedResourceName, MainAssembly);
        _localizedManagers.TryAdd(cultureName, resourceManager);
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
