/*
 * Reads a property through its descriptor and returns it as T. A value that is already T is
 * returned directly. Otherwise the descriptor's TypeConverter is used, if it can convert to T,
 * with the current culture and a minimal context.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class PropertyDescriptorExtension
    {
        public static T GetConvertedValue<T>(this PropertyDescriptor descriptor, object component)
        {
            var value = descriptor.GetValue(component);
            if (value is T)
            {
                return (T)value;
            }

            var converter = descriptor.Converter;
            if (converter != null && converter.CanConvertTo(typeof(T)))
            {
                return (T)converter.ConvertTo(new Ctx(component, descriptor), System.Globalization.CultureInfo.CurrentCulture, value, typeof(T));
            }

            // When no converter applies, the plain cast throws for an incompatible value. A null
            // value becomes null for a reference-type T but throws for a value-type T.
            return (T)value;
        }

        /// <summary>
        /// Gives a converter only the component and the descriptor. There are no services,
        /// Container is null, change notifications do nothing, and changes are always allowed.
        /// </summary>
        private class Ctx : ITypeDescriptorContext
        {
            public Ctx(object inst, PropertyDescriptor prop)
            {
                Instance = inst;
                PropertyDescriptor = prop;
            }
            public object GetService(Type serviceType)
            {
                return null;
            }

            public void OnComponentChanged()
            { }

            public bool OnComponentChanging()
            {
                return true;
            }

            public IContainer Container
            {
                get;
            }

            public object Instance
            {
                get;
                
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get;
            }
        }
    }

}
