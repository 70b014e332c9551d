/*
 * Keeps a name-to-descriptor map of shadow properties and fills it by reflecting over a type.
 * InferShadowProperties scans a type's instance properties, public and non-public, and passes each
 * one marked with ShadowPropertyAttribute to Add. Add builds a descriptor from the property's own
 * attributes and wraps it with the attribute's display name and transaction flag. Lookups go
 * through the indexer, Contains or the exposed views, and a later entry under the same name
 * replaces the earlier one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class ShadowPropertyCollection
    {
        private readonly IDictionary<string, PropertyDescriptor> _dictionary;

        public ShadowPropertyCollection()
        {
            // Ordinal comparison makes names case-sensitive, so "Width" and "width" are separate
            // entries.
            _dictionary = new Dictionary<string, PropertyDescriptor>(System.StringComparer.Ordinal);
        }

        public PropertyDescriptor this[string propertyName]
        {
            get
            {
                PropertyDescriptor result;
                // A missing name returns null instead of throwing, so callers must check the
                // result.
                if (_dictionary.TryGetValue(propertyName, out result))
                {
                    return result;
                }

                return null;
            }

            set
            {
                _dictionary[propertyName] = value;
            }
        }

        public bool Contains(string propertyName)
        {
            return _dictionary.ContainsKey(propertyName);
        }

        /// <summary>
        /// Keys, Values and the dictionary itself are returned directly, so these views reflect
        /// later Add, Remove and Clear calls.
        /// </summary>
        public ICollection<string> PropertyNames
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public ICollection<PropertyDescriptor> PropertyDescriptors
        {
            get
            {
                return _dictionary.Values;
            }
        }

        public IEnumerable<KeyValuePair<string, PropertyDescriptor>> Properties
        {
            get
            {
                return _dictionary;
            }
        }

        public void Add(System.Type owner, PropertyInfo propertyInfo, ShadowPropertyAttribute shadowAttribute)
        {
            if (owner == null)
            {
                throw new System.ArgumentNullException(nameof(owner));
            }

            if (propertyInfo == null)
            {
                throw new System.ArgumentNullException(nameof(propertyInfo));
            }

            if (shadowAttribute == null)
            {
                throw new System.ArgumentNullException(nameof(shadowAttribute));
            }

            // This starts from the property's own attributes so its existing converters and
            // editors carry over to the new descriptor.
            var attributes = propertyInfo.GetCustomAttributes(false).Cast<System.Attribute>().ToList();
            // A Description the property already declares wins. For example, [Description("x")]
            // stays "x", and only a property without one gets shadowAttribute.Description.
            if (!attributes.Any(attribute => attribute is DescriptionAttribute))
            {
                attributes.Add(new DescriptionAttribute(shadowAttribute.Description));
            }

            // The indexer-style assignment overwrites any entry with the same name instead of
            // throwing on a duplicate.
            _dictionary[propertyInfo.Name] = new ShadowProperty(TypeDescriptor.CreateProperty(owner, propertyInfo.Name, propertyInfo.PropertyType, attributes.ToArray()), shadowAttribute.DisplayName, shadowAttribute.UseTransaction);
        }

        public void Remove(string propertyName)
        {
            // A null or empty name is ignored, whereas the indexer would pass null on to the
            // dictionary.
            if (string.IsNullOrEmpty(propertyName) == false)
            {
                _dictionary.Remove(propertyName);
            }
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        public void InferShadowProperties(System.Type owner)
        {
            if (owner == null)
            {
                throw new System.ArgumentNullException(nameof(owner));
            }

            var publicProperties = owner.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var publicProperty in publicProperties)
            {
                // The `as` cast can yield null, which the `?? Enumerable.Empty` handles. When
                // several attributes are present, only the first one is used.
                var shadowPropertyAttributes = publicProperty.GetCustomAttributes(typeof(ShadowPropertyAttribute), false) as ShadowPropertyAttribute[];
                var shadowPropertyAttribute = (shadowPropertyAttributes ?? Enumerable.Empty<ShadowPropertyAttribute>()).FirstOrDefault();
                if (shadowPropertyAttribute != null)
                {
                    Add(owner, publicProperty, shadowPropertyAttribute);
                }
            }
        }
    }
}
