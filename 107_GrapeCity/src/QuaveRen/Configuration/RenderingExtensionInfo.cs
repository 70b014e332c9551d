/*
 * Holds the settings for one rendering extension: an assembly name, a type name, a menu name and a
 * list of property settings. Each setting is a PropertyElement, a property, value and type triple.
 * Values are fixed at construction and exposed only through getters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// The constructor stores its three strings as given without checks, so any of them may be null
    /// or empty.
    /// </summary>
    public class PropertyElement
    {
        private readonly string _property;
        private readonly string _value;
        private readonly string _type;

        public PropertyElement(string property, string value, string type)
        {
            _property = property;
            _value = value;
            _type = type;
        }

        public string Property { get { return _property; } }
        public string Value { get { return _value; } }
        public string Type { get { return _type; } }
    }

    public class RenderingExtensionInfo
    {
        private readonly string _assemblyName;
        private readonly string _menuName;
        private readonly string _extensionTypeName;
        private readonly ReadOnlyCollection<PropertyElement> _settings;


        public string MenuName
        {
            get { return _menuName; }
        }

        public string AssemblyName
        {
            get { return _assemblyName; }
        }

        public string TypeName
        {
            get { return _extensionTypeName; }
        }

        public ReadOnlyCollection<PropertyElement> Settings
        {
            get { return _settings; }
        }

        public RenderingExtensionInfo(string assemblyName, string extensionTypeName, string menuName, IEnumerable<PropertyElement> settings)
        {
            // An empty string is rejected just like null, and both throw ArgumentNullException.
            if (assemblyName == null || assemblyName.Length == 0)
                throw new ArgumentNullException("assemblyName");
            if (extensionTypeName == null || extensionTypeName.Length == 0)
                throw new ArgumentNullException("extensionTypeName");
            if (menuName == null || menuName.Length == 0)
                throw new ArgumentNullException("menuName");

            _menuName = menuName;
            _assemblyName = assemblyName;
            _extensionTypeName = extensionTypeName;
            // ToList copies the sequence once, so later changes to the caller's source do not show
            // in Settings; an empty sequence gives an empty collection.
            _settings = settings.ToList().AsReadOnly();
        }
    }
}
