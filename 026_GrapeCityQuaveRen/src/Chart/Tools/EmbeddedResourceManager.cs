/*
 * Replaces the cached ResourceManager of a generated resource class with an
 * EmbeddedResourceManager, so lookups can also reach localized .resources embedded directly in the
 * main assembly. InjectTo swaps the instance once per designer type. Afterwards, GetString and
 * GetObject first ask SatelliteAssemblyExists whether a satellite assembly holds this manager's
 * resources for the culture. Only if none does do they call GetResourceManager, which uses
 * FindResourceManager to locate an embedded resource by culture name. Both lookups are cached per
 * culture name in concurrent dictionaries, and any null result falls back to the base
 * ResourceManager lookup.
 */
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Collections.Concurrent;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Tools
{
    internal sealed class EmbeddedResourceManager : ResourceManager
    {
        public static void InjectTo(System.Type resourceDesignerType)
    	 {
            // Accepts a static property named ResourceManager of any visibility or, failing that,
            // the first static property whose declared type is exactly ResourceManager.
            const BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            var propertyInfo = resourceDesignerType.GetProperty("ResourceManager", bindingFlags)
                ?? resourceDesignerType.GetProperties(bindingFlags).FirstOrDefault(x => x.PropertyType == typeof(ResourceManager));

            if (propertyInfo == null)
                throw new System.ArgumentOutOfRangeException("resourceDesignerType", "Specified type '" + resourceDesignerType.Name + "' does not contain ResourceManager property.");

            // The replacement is written to this private static field rather than through the
            // property, so the type must have both; if either is missing, an
            // ArgumentOutOfRangeException is thrown.
            var resourceManField = resourceDesignerType.GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);
            if (resourceManField == null)
                throw new System.ArgumentOutOfRangeException("resourceDesignerType", "Specified type '" + resourceDesignerType.Name + "' does not contain resourceMan private field");            

            // The current manager supplies the BaseName to reuse; if it is already an
            // EmbeddedResourceManager the method returns, so repeated injection changes nothing.
            var baseResourceManager = (ResourceManager)propertyInfo.GetValue(null);
            if (baseResourceManager is EmbeddedResourceManager)
                return;

            var newResourceManager = new EmbeddedResourceManager(baseResourceManager.BaseName, resourceDesignerType.Assembly);

            resourceManField.SetValue(null, newResourceManager);
        }        
        
        public static void InjectTo(params System.Type[] types)
        {
            foreach (var type in types)            
                InjectTo(type);            
        }

        /// <summary>
        /// Records, per culture name, whether a satellite assembly supplies this manager's
        /// resources; both true and false results are cached.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _customSatellitesPresence =
                new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Holds, per culture name, managers for resources embedded in the main assembly; only
        /// successful finds are stored.
        /// </summary>
        private readonly ConcurrentDictionary<string, ResourceManager> _localizedManagers =
            new ConcurrentDictionary<string, ResourceManager>();

        internal EmbeddedResourceManager( string baseName, Assembly assembly )
            : base( baseName, assembly )
        {
        }

        public override string GetString( string name, CultureInfo culture )
        {
            // Satellite resources take precedence, and the embedded lookup runs only when there
            // are none. GetResourceManager may replace a null culture with the current UI culture,
            // and that updated culture is then passed to the base call.
            var localResourceManager = SatelliteAssemblyExists( culture ) ? null : GetResourceManager( ref culture );
            return localResourceManager?.GetString( name ) ?? base.GetString( name, culture );
        }

        public override object GetObject( string name, CultureInfo culture )
        {
            var localResourceManager = SatelliteAssemblyExists( culture ) ? null : GetResourceManager( ref culture );
            return localResourceManager?.GetObject( name ) ?? base.GetObject( name, culture );
        }

        /// <summary>
        /// Locates manually embedded localized resources in assembly
        /// </summary>
        /// <param name="culture">Target culture</param>
        /// <returns>Resource manager or null if no resource manager for requested cultures</returns>
        private ResourceManager GetResourceManager( ref CultureInfo culture )
        {
            // On a cache miss it tries the exact culture name and then, for a specific culture,
            // its parent. A parent match is still cached under the child's name, so a 'de-AT'
            // request served by 'Base.de' is stored under 'de-AT'.
            if ( culture == null )
                culture = Thread.CurrentThread.CurrentUICulture;

            ResourceManager resourceManager;
            if ( !_localizedManagers.TryGetValue( GetCultureName( culture ), out resourceManager ) )
                if ( FindResourceManager( culture, BaseName + '.' + GetCultureName( culture ), out resourceManager ) )
                    return resourceManager;
                else if ( !culture.IsNeutralCulture )
                    FindResourceManager( culture, BaseName + '.' + GetCultureName( culture.Parent ), out resourceManager );

            return resourceManager;
        }

        private static string GetCultureName( CultureInfo culture )
        {
            var cultureName = culture.Name;
            // Maps 'zh-Hans' (in any case) to 'zh-CN', so both names share cache entries and
            // resource names; every other culture name is used unchanged.
            return cultureName.Equals( "zh-Hans", System.StringComparison.InvariantCultureIgnoreCase ) ? "zh-CN" : cultureName;
        }

        private bool SatelliteAssemblyExists(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
                cultureInfo = Thread.CurrentThread.CurrentUICulture;

            bool exists;
            if (!_customSatellitesPresence.TryGetValue(GetCultureName(cultureInfo), out exists))
            {
                try
                {
                    // GetSatelliteAssembly throws when no satellite exists for the culture. A
                    // satellite that is found counts only if one of its resource names starts with
                    // BaseName and ends with .resources.
                    exists = MainAssembly.GetSatelliteAssembly(cultureInfo).GetManifestResourceNames()
                        .Any(x => x.EndsWith(".resources") && x.StartsWith(BaseName));
                }
                catch
                {
                    // Without a satellite, the check falls back through parents, e.g. 'fr-CA' then
                    // 'fr', and stops with false at a neutral or the invariant culture.
                    exists = !cultureInfo.IsNeutralCulture && !Equals(cultureInfo, CultureInfo.InvariantCulture) && SatelliteAssemblyExists(cultureInfo.Parent);
                }
                _customSatellitesPresence.TryAdd(GetCultureName(cultureInfo), exists);
            }
            return exists;
        }

        private bool FindResourceManager( CultureInfo culture, string localBaseName, out ResourceManager resourceManager )
        {
            const string resourceExtension = ".resources";
            // Matching is a case-insensitive prefix and suffix test, so the first manifest name in
            // the order returned wins.
            var resourceName = MainAssembly.GetManifestResourceNames().FirstOrDefault( x => x.StartsWith( localBaseName, System.StringComparison.InvariantCultureIgnoreCase ) && x.EndsWith( resourceExtension, System.StringComparison.InvariantCultureIgnoreCase ) );
            if ( resourceName != null )
            {
                // Stripping the extension gives the base name the new manager expects; for
                // example, 'Base.zh-CN.resources' becomes 'Base.zh-CN'.
                var actualBaseName = resourceName.Remove( resourceName.Length - resourceExtension.Length );
                resourceManager = new ResourceManager( actualBaseName, MainAssembly );
                _localizedManagers.TryAdd( GetCultureName( culture ), resourceManager );
                return true;
            }
            resourceManager = null;
            return false;
        }
    }
}
