/*
 * Extends the expandable converter so that child properties shown in the grid are wrapped in
 * ShadowProperty objects. They are ordered by a name list that derived converters pass to the
 * four-argument GetProperties. Each child's attributes come from the same-named shadow property of
 * the designer that owns the expanded value, when one is found; otherwise they are rebuilt with
 * localized descriptions. Designer lookup starts from the grid context's instance and caches the
 * last component whose ReportComponentDesigner was resolved.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// This is a base class which extends ExpandableObjectConverter
	/// by implementing expansion shadow properties from sub containers.
	/// </summary>
	public abstract class BaseExpandableConverter : ExpandableObjectConverter
	{
        /// <summary>
        /// Cache key for _designer, compared by reference.
        /// </summary>
        private object _lastEvaluatedObject;
        private ReportComponentDesigner _designer;

        /// <summary>
        /// Splits a list of values separated by the culture's list separator,
        /// keeping parenthesized groups together.
        /// </summary>
        internal static string[] GetValuesFromList(string valuesList, CultureInfo culture)
        {
            // A null culture falls back to the UI culture, and the first character of its list
            // separator delimits the items.
            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }

            // Each match is one item that starts at the beginning of the text or right after a
            // separator. Parenthesized groups, with nesting balanced by the pnths group, may
            // contain separators without splitting. With a comma separator, "a, f(b, c), d" gives
            // "a", "f(b, c)" and "d" after trimming.
            Regex regex = new Regex(
                string.Format(@"(?<=({0}|^))(?>[^(){0}]+ |\((?> [^()]+ | \( (?<pnths>) | \) (?<-pnths>) )* (?(pnths)(?!))\))*", culture.TextInfo.ListSeparator[0]),
                RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

            // Null or empty input yields an empty array.
            if (string.IsNullOrEmpty(valuesList))
            {
                return new string[0];
            }

            MatchCollection matches = regex.Matches(valuesList);
            string[] values = new string[matches.Count];
            for (int i = 0; i < matches.Count; i++)
            {
                values[i] = matches[i].Value.Trim();
            }
            return values;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// String input is accepted so that a value can be typed into the grid.
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

        /// <summary>
        /// Gets a value indicating whether this object supports properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) => true;

        /// <summary>
        /// Gets a value indicating whether changing a value on this object 
        /// should require a call to CreateInstance to create a new value.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) => true;

        /// <summary>
        /// Gets the collection of properties for this type, using the specified context and attributes. 
        /// </summary>
        /// <returns>A collection of properties with specified context ans attributes.</returns>
		public PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, 
            Attribute[] attributes, string[] propertySortOrder)
        {
            // A null or empty base collection is returned unwrapped and unsorted.
            var properties = base.GetProperties(context, value, attributes);
            if ((properties == null) || (properties.Count <= 0))
            {
                return properties;
            }

            string rootPropertyName = string.Empty;
            // The root name is the property being expanded, such as Visibility. It stays empty
            // when the context has no descriptor.
            if ((context != null) && (context.PropertyDescriptor != null))
            {
                rootPropertyName = context.PropertyDescriptor.Name;
            }

            var newProperties = new ArrayList(properties.Count);
            foreach (PropertyDescriptor prop in properties)
            {
                // Without a context there is no owner to search, so the attributes are rebuilt
                // from the property itself.
                Attribute[] attrs = context == null ? null :
                    GetShadowPropertyAttributes(context.Instance, rootPropertyName, prop.Name);

                if (null == attrs)
                {
                    var buffer = new System.Collections.Generic.List<Attribute>();
                    // Provider attributes come before the property's own. Each description text is
                    // used as a CommonResources key to get the localized text.
                    foreach (Attribute attr in PropertyDescriptorAttributesProvider.CreateAttributes(prop.ComponentType, prop.Name).Concat(prop.Attributes.Cast<Attribute>()).ToArray())
                    {
                        if (attr is DescriptionAttribute)
                        {
                            string description = ((DescriptionAttribute)attr).Description;
                            string localizedDescription = CommonResources.ResourceManager.GetString(description);
                            buffer.Add(new DescriptionAttribute(localizedDescription));
                        }
                        else
                        {
                            buffer.Add(attr);
                        }
                    }
                    newProperties.Add(new ShadowProperty(
                        prop, prop.Name, prop.Name, buffer.ToArray(), false));
                }
                else
                {
                    // A shadow property found on the owner supplies its attributes unchanged.
                    newProperties.Add(new ShadowProperty(
                        prop, prop.Name, prop.Name, attrs, false));
                }
            }

            properties = new PropertyDescriptorCollection(
                (PropertyDescriptor[])newProperties.ToArray(typeof(PropertyDescriptor)));
            // Listed names come first in the given order, and the rest follow alphabetically.
            return properties.Sort(propertySortOrder);
		}

        private ReportComponentDesigner GetDesigner(object instance)
        {
            // A new instance is resolved through the designer host of its site, while the same
            // instance reuses _designer.
            if (_lastEvaluatedObject != instance)
            {
                IComponent component = instance as IComponent;
                if ((component == null) || (component.Site == null))
                {
                    return null;
                }
                IDesignerHost host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (host == null)
                {
                    return null;
                }
                _designer = host.GetDesigner(component) as ReportComponentDesigner;
                // The instance becomes the cache key only when a ReportComponentDesigner was
                // found.
                if (_designer != null) _lastEvaluatedObject = component;
            }
            return _designer;
        }

        private void GetShadowProperty(object instance, string propertyName, out ShadowProperty property, out object propertyOwner)
        {
            property = null;
            propertyOwner = null;

            if (instance == null) return;
            if (string.IsNullOrEmpty(propertyName)) return;
            // An item designer serves its own shadow properties and reports the owner to read them
            // from.
            if (instance is ItemDesignerBase itemDesigner)
            {
                var rootProperties = itemDesigner.GetProperties();
                property = rootProperties[propertyName] as ShadowProperty;
                propertyOwner = itemDesigner.GetPropertyOwner(property);
                return;
            }

            // Other instances are looked up by name in their component designer's
            // ShadowProperties, with the designer as owner.
            var designer = GetDesigner(instance);
            if (designer == null) return;
            property = designer.ShadowProperties[propertyName] as ShadowProperty;
            propertyOwner = designer;
        }

        private ShadowProperty GetShadowProperty(object instance, string propertyName)
        {
            object propertyOwner;
            ShadowProperty property;
            GetShadowProperty(instance, propertyName, out property, out propertyOwner);
            return property;
        }

        private object GetInstance(object instance, string propertyName)
        {
            object propertyOwner;
            ShadowProperty property;
            GetShadowProperty(instance, propertyName, out property, out propertyOwner);
            // Both a property and an owner are needed to read a value.
            if (null == property || propertyOwner == null)
                return null;
            return property.GetValue(propertyOwner);
        }

        private Attribute[] GetShadowPropertyAttributes(object instance, string rootPropertyName, string propertyName)
        {
            bool rootPropertyNameIsEmpty = string.IsNullOrEmpty(rootPropertyName);

            if (rootPropertyNameIsEmpty == false)
            {
                // For a child, the search moves to the root property's value. For root Visibility
                // and child Hidden, Visibility is read from its owner, and that value is then
                // searched for Hidden.
                instance = GetInstance(instance, rootPropertyName);
            }
            ShadowProperty childProperty = GetShadowProperty(instance, propertyName);
            if (childProperty != null)
            {
                return childProperty.Attributes.Cast<Attribute>().ToArray();
            }
            // Null makes GetProperties rebuild the attributes itself.
            return null;
        }
    }
}
