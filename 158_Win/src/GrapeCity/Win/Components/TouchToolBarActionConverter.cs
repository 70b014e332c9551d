  using GrapeCity.Win.Resources;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Win.Components
{
    /// <summary>
    /// Converts ITouchBarAction values for the designer. Built-in actions read as
    /// "TouchToolBarActions.&lt;property&gt;", project actions as their full type name, and null as
    /// the localized none text. ConvertFrom maps each of these forms back.
    /// </summary>
    internal class TouchToolBarActionConverter : System.ComponentModel.TypeConverter
    {
        /// <summary>
        /// Determines whether this converter can convert an object of the given source type to the native type of the converter.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="sourceType">The sourceType.</param>
        /// <returns>
        /// true if this converter can convert from the given source type to the native type 
        /// of the converter using the context; otherwise, false.
        /// </returns>
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given value to the converter's native type.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="culture">culture info.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// An Object that represents the converted value.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is String)
            {
                string text = ((string)value).Trim();

                // This mirrors ConvertTo, which writes null as the same localized none text, so
                // the none entry round-trips to null. Blank input also means no action.
                if (string.IsNullOrEmpty(text)
                    || text == GrapeCity.Framework.SR<GrapeCity.Win.Resources.Resources>.GetString("TouchToolBar.Action.NoneAction"))
                {
                    return null;
                }
                // Built-in text has the form "TouchToolBarActions.<property>". Splitting on '.'
                // puts the class name at index 0 and the static property name at index 1, and that
                // property's current value is returned.
                if (text.StartsWith(typeof(TouchToolBarActions).Name))
                {
                    var anames = text.Split('.');
                    return typeof(TouchToolBarActions).GetProperty(anames[1],
                        System.Reflection.BindingFlags.Public
                        | System.Reflection.BindingFlags.Static
                        | System.Reflection.BindingFlags.GetProperty)
                        .GetValue(null, null);
                }
                // Project actions can only be resolved when the designer supplies a type discovery
                // service. Without a context, their names fall through to the base conversion and
                // fail there.
                var ser = context?.GetService(typeof(System.ComponentModel.Design.ITypeDiscoveryService))
                    as System.ComponentModel.Design.ITypeDiscoveryService;
                if (ser != null)
                {
                    var types = ser.GetTypes(typeof(ITouchBarAction), false);
                    foreach (Type type in types)
                    {
                        // Matching is by full type name, the same form ConvertTo writes for types
                        // outside the toolkit assembly.
                        if (type.FullName == text)
                        {
                            // A type without a public parameterless constructor, or one whose
                            // constructor throws, is skipped. The text then falls through to the
                            // base conversion.
                            try
                            {
                                var constructor = type.GetConstructor(new Type[0]);
                                if (constructor != null)
                                {
                                    return constructor.Invoke(null);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            try
            {
                // The base converter does not parse strings. Any text not matched above therefore
                // ends in the localized parse-failure message that quotes the input, while other
                // failing source values yield null.
                return base.ConvertFrom(context, culture, value);
            }
            catch
            {
                if (value is String)
                {
                    throw new NotSupportedException(GrapeCity.Framework.SR<GrapeCity.Win.Common.Resources.CommonResources>.GetString("Common.Exception:TextParseFailedFormat", new object[] { value.ToString() }));
                }
                return null;
            }
        }

        /// <summary>
        /// Determines whether this converter can convert the object to the specified type.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(String))
            {
                return true;
            }
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="culture">Culture Info.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>
        /// An Object that represents the converted value.
        /// </returns>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null) { throw new ArgumentNullException(); }
            // Null becomes the none text that GetStandardValues shows for its leading null entry.
            if (value == null) { return GrapeCity.Framework.SR<GrapeCity.Win.Resources.Resources>.GetString("TouchToolBar.Action.NoneAction"); }
            var valueType = value.GetType();
            if (destinationType == typeof(String))
            {

                if (value is ITouchBarAction)
                {
                    if (culture == null) { culture = System.Globalization.CultureInfo.CurrentCulture; }

                    // Built-ins are matched by comparing their type with each static property's
                    // value. Any instance of the same type maps to that property name, not only
                    // the shared instance.
                    if (valueType.Assembly == typeof(ITouchBarAction).Assembly)
                    {
                        foreach (var item in typeof(TouchToolBarActions).GetProperties())
                        {
                            if (item.PropertyType == typeof(ITouchBarAction))
                            {
                                var action = item.GetValue(null,
                                    System.Reflection.BindingFlags.Public
                                    | System.Reflection.BindingFlags.Static, null, null, null);
                                if (valueType == action.GetType())
                                {
                                    return typeof(TouchToolBarActions).Name + "." + item.Name;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The full type name is what ConvertFrom looks up through the type
                        // discovery service.
                        return valueType.FullName;
                    }
                }
            }
            // For built-ins, the generated code references the static property. For anything else,
            // it calls a public parameterless constructor, so state set on the instance is not
            // serialized.
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                if (value is ITouchBarAction)
                {
                    try
                    {
                        if (valueType.Assembly == typeof(ITouchBarAction).Assembly)
                        {
                            foreach (var item in typeof(TouchToolBarActions).GetProperties())
                            {
                                if (item.PropertyType == typeof(ITouchBarAction))
                                {
                                    var action = item.GetValue(null,
                                        System.Reflection.BindingFlags.Public
                                        | System.Reflection.BindingFlags.Static, null, null, null);
                                    if (valueType == action.GetType())
                                    {
                                        return new System.ComponentModel.Design.Serialization.InstanceDescriptor(item, null);
                                    }
                                }
                            }
                        }
                        // Toolkit types with no matching property also reach this step.
                        var ci = value.GetType().GetConstructor(new Type[0]);
                        if (ci != null)
                        {
                            return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ci, new object[0]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Gets a value indicating whether this object supports a standard set of values 
        /// that can be picked from a list, using the specified context.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns>
        /// true if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues" /> should be called to find a common 
        /// set of values the object supports; otherwise, false.
        /// </returns>
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the list of standard values returned from  
        /// is an exclusive list, using the specified context. 
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns>
        /// true if the <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> returned from 
        /// is an exhaustive list of possible values; false 
        /// if other values are possible.
        /// </returns>
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Only listed values are accepted, so the property grid offers a drop-down list with
            // no free text.
            return true;
        }

        /// <summary>
        /// Gets a collection of standard values for the data type this type converter is designed 
        /// for when provided with a format context.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> that holds a standard set of valid values, 
        /// or null if the data type does not support a standard set of values.
        /// </returns>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            List<ITouchBarAction> list = new List<ITouchBarAction>();
            // Null comes first, so the list starts with the none entry.
            list.Add(null);
            foreach (var item in typeof(TouchToolBarActions).GetProperties())
            {
                if (item.PropertyType == typeof(ITouchBarAction) && item.CanRead)
                {
                    list.Add(item.GetValue(null, System.Reflection.BindingFlags.Public
                                        | System.Reflection.BindingFlags.Static, null, null, null)
                        as ITouchBarAction);
                }
            }

            System.ComponentModel.Design.ITypeDiscoveryService ser
                = context?.GetService(typeof(System.ComponentModel.Design.ITypeDiscoveryService))
                as System.ComponentModel.Design.ITypeDiscoveryService;
            if (ser != null)
            {
                // Passing false includes global types in the search as well as project types.
                var types = ser.GetTypes(typeof(ITouchBarAction), false);
                if (types != null && types.Count != 0)
                {
                    foreach (Type type in types)
                    {
                        // Toolkit types are skipped because the static properties above already
                        // list them. Interfaces and abstract types cannot be instantiated.
                        if (type.Assembly != typeof(ITouchBarAction).Assembly
                                && type.IsInterface == false
                                && type.IsAbstract == false)
                        {
                            try
                            {
                                var constructor = type.GetConstructor(new Type[0]);
                                if (constructor != null)
                                {
                                    // Each listing creates new instances. Types without a public
                                    // parameterless constructor, or whose constructor throws, are
                                    // silently left out.
                                    list.Add((ITouchBarAction)constructor.Invoke(null));
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(list);
        }
    }
}
