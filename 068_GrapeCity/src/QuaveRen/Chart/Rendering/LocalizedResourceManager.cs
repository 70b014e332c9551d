/*
 * A ResourceManager that finds translations either in satellite assemblies through the standard
 * lookup or in resources embedded in the main assembly under BaseName + ".Resources." + culture
 * name. InitializeResourceManager puts an instance into the static resourceMan field of a resource
 * class. On each lookup, HasSatelliteResources decides, with a result cached per culture name,
 * whether a satellite holds matching resources; if not, GetResourceManager supplies an embedded
 * manager for the culture or its parent, and the base lookup is the fallback. Both caches are
 * concurrent dictionaries, so lookups on several threads can share them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class LocalizedResourceManager : ResourceManager
    {
        #region Статический код

        // Поиск сателлитных сборок выполняется только на платформе Win32NT.
        private static readonly bool m_LocalizationAvailable = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Подменяет ResourceManager, закэшированный в поле resourceMan указанного типа,
        /// экземпляром LocalizedResourceManager.
        /// </summary>
        /// <param name="type">Тип, ресурсы которого подлежат подмене.</param>
        public static void InitializeResourceManager(Type type)
        {
            // Static members of either visibility are searched.
            const BindingFlags binding = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            // When no property is named Strings, the first static property typed exactly
            // ResourceManager is used.
            var stringsProperty = type.GetProperty("Strings", binding) ??
                type.GetProperties(binding).FirstOrDefault(q => q.PropertyType == typeof(ResourceManager));

            if (stringsProperty == null)
                throw new ArgumentOutOfRangeException(nameof(type), $"Type of {type.Name} class resources not found.");

            var resourceManagerField = type.GetField(@"resourceMan",
                BindingFlags.NonPublic | BindingFlags.Static);

            if (resourceManagerField == null)
                throw new ArgumentOutOfRangeException(nameof(type),
                    $"Type of {type.Name} class does not have resourceMan field.");

            // Reuses the base name of the manager the property returns and the type's own
            // assembly, so the replacement looks up the same resource names.
            var rm = new LocalizedResourceManager(
                ((ResourceManager) stringsProperty.GetValue(null)).BaseName,
                type.Assembly
            );

            // The field is static, so no target instance is given.
            resourceManagerField.SetValue(null, rm);
        }

        public static void InitializeResourceManagers(params Type[] types)
        {
            foreach (var type in types)
                InitializeResourceManager(type);
        }
        #endregion Статический код

        #region Поля
        // ReSharper disable InconsistentNaming

        /// <summary>
        /// Запоминаем, есть ли для культуры ресурсы в сателлитной сборке.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> m_HasResourceSet = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Caches embedded managers by culture name; a culture for which none was found gets no
        /// entry, so its search repeats on later calls.
        /// </summary>
        private readonly ConcurrentDictionary<string, ResourceManager> m_LocalizedResourceManager =
            new ConcurrentDictionary<string, ResourceManager>();
        // ReSharper restore InconsistentNaming
        #endregion Поля

        #region Конструкторы и деструкторы

        /// <inheritdoc />
        public LocalizedResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }

        #endregion Конструкторы и деструкторы

        #region Открытые методы
        /// <inheritdoc />
        public override string GetString(string name, CultureInfo culture)
        {
            try
            {
                // The culture is passed by ref, so a null culture replaced with the current UI
                // culture is also used by the base.GetString fallback in the same expression.
                if (!HasSatelliteResources(culture))
                    return GetResourceManager(ref culture)?.GetString(name) ?? base.GetString(name, culture);

                return base.GetString(name, culture);
            }
            catch (MissingManifestResourceException)
            {
                // The table is not part of the sources, so a text is given back as its key.
                return name;
            }
        }

        /// <inheritdoc />
        public override object GetObject(string name, CultureInfo culture)
        {
            // Same routing as GetString, but a MissingManifestResourceException is not caught here
            // and reaches the caller.
            if (!HasSatelliteResources(culture))
                return GetResourceManager(ref culture)?.GetObject(name) ?? base.GetObject(name, culture);

            return base.GetObject(name, culture);
        }

        #endregion Открытые методы

        #region Закрытые методы

        /// <summary>
        /// Подбирает ResourceManager для указанной культуры
        /// и перецепляет на неё переданную ссылку.
        /// </summary>
        private ResourceManager GetResourceManager(ref CultureInfo culture)
        {
            if (culture == null)
                culture = Thread.CurrentThread.CurrentUICulture;

            if (m_LocalizedResourceManager.TryGetValue(culture.Name, out var rm))
                return rm;

            // Example: with BaseName "A.B" and culture de-DE, it searches for an embedded resource
            // starting with "A.B.Resources.de-DE.resources".
            if (TryAddResourceManager(culture, BaseName + ".Resources." + culture.Name, out rm))
                return rm;

            // A neutral culture such as de has no parent searched, so rm is null here.
            if (culture.IsNeutralCulture)
                return rm;

            // A specific culture falls back to its parent, de-DE to de, and a hit is cached under
            // the specific name de-DE.
            TryAddResourceManager(culture, BaseName + ".Resources." + culture.Parent.Name, out rm);
            return rm;
        }

        /// <summary>
        /// Возвращает True, если для указанной культуры есть ресурсы в сателлитной сборке.
        /// </summary>
        private bool HasSatelliteResources(CultureInfo culture)
        {
            // Off Win32NT no satellite is ever used, so every lookup takes the embedded route.
            if (!m_LocalizationAvailable)
                return false;

            if (culture == null)
                culture = Thread.CurrentThread.CurrentUICulture;

            // Only the exact name en is excluded; en-US still checks for a satellite, and on
            // failure its parent en returns false.
            if (culture.Name == "en")
                return false;

            if (m_HasResourceSet.TryGetValue(culture.Name, out bool result))
                return result;

            try
            {
                // GetSatelliteAssembly throws when no satellite exists; the catch then tries the
                // parent of a specific culture, so fr-CA without a satellite gives fr's answer,
                // while neutral and invariant cultures give false.
                result = MainAssembly.GetSatelliteAssembly(culture).GetManifestResourceNames().Any(m_ResourcesMatcher);
            }
            catch
            {
                result = !culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture) &&
                    HasSatelliteResources(culture.Parent);
            }

            // Two threads may compute the same culture at once; the first stored value is kept and
            // each thread returns its own result.
            m_HasResourceSet.TryAdd(culture.Name, result);
            return result;
        }

        private bool TryAddResourceManager(CultureInfo culture, string namePattern, out ResourceManager resourceManager)
        {
            namePattern = namePattern + ".resources";
            // Matching is a case-insensitive prefix, so the first manifest name that begins with
            // the pattern and ends with .resources is taken.
            var existentResourceName = MainAssembly.GetManifestResourceNames().FirstOrDefault(n =>
                n.StartsWith(namePattern, StringComparison.InvariantCultureIgnoreCase) &&
                n.EndsWith(".resources", StringComparison.InvariantCultureIgnoreCase));
            if (existentResourceName != null)
            {
                // The .resources suffix is stripped because ResourceManager expects a base name
                // without it.
                var baseResourceName = existentResourceName.Remove(existentResourceName.Length - ".resources".Length);
                resourceManager = new ResourceManager(baseResourceName, MainAssembly);
                m_LocalizedResourceManager.TryAdd(culture.Name, resourceManager);
                return true;
            }

            resourceManager = null;
            return false;
        }

        /// <summary>
        /// Unlike TryAddResourceManager, this match is case-sensitive.
        /// </summary>
        private bool m_ResourcesMatcher(string q) => q.EndsWith(".resources") && q.StartsWith(BaseName);

        #endregion Закрытые методы
    }
}
