using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// The PropertyElement class provides property information defined in the extension configuration.
    /// </summary>
    public class PropertyElement
    {
        private readonly string _property;
        private readonly string _value;
        private readonly string _type;

        /// <summary>
        /// The PropertyElement class provides property information defined in the extension configuration.
        /// </summary>
        /// <param name="property">The name of the property being initialized.</param>
        /// <param name="value">The value of the property being initialized.</param>
        /// <param name="type">The type of the value being set.</param>
        public PropertyElement(string property, string value, string type)
        {
            _property = property;
            _value = value;
            _type = type;
        }
        /// <summary>
        /// The name of the property being initialized.
        /// </summary>
        public string Property
        {
            get { return _property; }
        }
        /// <summary>
        /// The value of the property being initialized.
        /// </summary>
        public string Value
        {
            get { return _value; }
        }
        /// <summary>
        /// The type of the value being set.
        /// </summary>
        public string Type
        {
            get { return _type; }
        }
    }
    /// <summary>
    /// The RenderingExtensionInfo class contains name and type information for rendering extensions.
    /// </summary>
    public class RenderingExtensionInfo
    {
        private readonly string _assemblyName;
        private readonly string _menuName;
        private readonly string _extensionTypeName;
        private readonly ReadOnlyCollection<PropertyElement> _settings;

        /// <summary>
        /// Gets the Name of the rendering extension.
        /// </summary>
        public string MenuName
        {
            get { return _menuName; }
        }

        /// <summary>
        /// Assembly location of the extension type.
        /// </summary>
        public string AssemblyName
        {
            get { return _assemblyName; }
        }

        /// <summary>
        /// Fully qualified type name of the extension.
        /// </summary>
        public string TypeName
        {
            get { return _extensionTypeName; }
        }

        /// <summary>
        /// Gets the settings of the rendering settings.
        /// </summary>
        public ReadOnlyCollection<PropertyElement> Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Creates a new RenderingExtensionInfo.
        /// </summary>
        /// <param name="assemblyName">Assembly location of the extension type.</param>
        /// <param name="extensionTypeName">Fully qualified type name of the extension.</param>
        /// <param name="menuName">Extension name displayed in export menus.</param>
        /// <param name="settings">Collection of settings for rendering.</param>
        public RenderingExtensionInfo(string assemblyName, string extensionTypeName, string menuName, IEnumerable<PropertyElement> settings)
        {
            // Empty strings are rejected as well as null, both with ArgumentNullException.
            if (assemblyName == null || assemblyName.Length == 0)
                throw new System.ArgumentNullException("assemblyName");
            if (extensionTypeName == null || extensionTypeName.Length == 0)
                throw new System.ArgumentNullException("extensionTypeName");
            if (menuName == null || menuName.Length == 0)
                throw new System.ArgumentNullException("menuName");

            _menuName = menuName;
            _assemblyName = assemblyName;
            _extensionTypeName = extensionTypeName;
            // Copied into a new list, so later changes to the source sequence do not show through
            // Settings. A null settings argument throws ArgumentNullException here.
            _settings = settings.ToList().AsReadOnly();
        }
    }
}
