/*
 * Lets a property grid reset and serialize the sub-properties of an expanded property against a
 * default object, and decides whether create-instance support should be reported.
 * SupportDefaultValue looks on the owning instance for a method named GetDefaultValueOf plus the
 * property name. When that method returns an object, each sub-property descriptor is wrapped in a
 * ResetablePropertyDescriptor that compares values against that object. CustomerPropertyDescriptor
 * forwards its members to the wrapped descriptor and reaches protected members by reflection.
 * CanGetCreateInstanceSupported walks nested converters recursively to decide whether the parent
 * should report create-instance support.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Collections;
namespace GrapeCity.Win.Calendar
{
    class CalendarTypeConverter : TypeConverter
    {
        #region Property descriptors
        /// <summary>
        /// Wraps another descriptor and forwards every overridden member to it, so subclasses can
        /// override only the members whose behaviour they change.
        /// </summary>
        internal class CustomerPropertyDescriptor : PropertyDescriptor
        {
            private PropertyDescriptor _originalPropertyDescriptor = null;
            public CustomerPropertyDescriptor(PropertyDescriptor originalPropertyDescriptor)
                : base(originalPropertyDescriptor)
            {
                // Null is rejected because every forwarded member dereferences the wrapped
                // descriptor.
                if (originalPropertyDescriptor == null)
                {
                    throw new ArgumentNullException("The orignalPropertyDescriptor parameter should not be null in the constructor of the CustomerPropertyDescriptor.");
                }
                this._originalPropertyDescriptor = originalPropertyDescriptor;
            }
            private PropertyDescriptor OriginalPropertyDescriptor
            {
                get
                {
                    return this._originalPropertyDescriptor;
                }
            }
            /// <summary>
            /// Reads a protected PropertyDescriptor property on the wrapped descriptor by
            /// reflection, because C# does not allow protected members to be called through another
            /// instance; returns null when no such property is found.
            /// </summary>
            private object GetOriginalPropertyDescriptorNonPublicPropertyValue(string propertyName)
            {
                PropertyInfo property = typeof(PropertyDescriptor).GetProperty(propertyName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty);
                return property == null ? null : property.GetValue(this._originalPropertyDescriptor, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, null, CultureInfo.CurrentCulture);
            }
            /// <summary>
            /// Writes a protected property on the wrapped descriptor by reflection, and does
            /// nothing if the property is not found.
            /// </summary>
            private void SetOriginalPropertyDescriptorNonPublicPropertyValue(string propertyName, object value)
            {
                PropertyInfo property = typeof(PropertyDescriptor).GetProperty(propertyName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty);
                if (property != null)
                {
                    property.SetValue(this._originalPropertyDescriptor, value, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty, null, null, CultureInfo.CurrentCulture);
                }
            }
            /// <summary>
            /// Invokes a protected PropertyDescriptor method on the wrapped descriptor; returns
            /// null when the method is not found, otherwise the method's result, which is null for
            /// void methods.
            /// </summary>
            private object InvokeOriginalPropertyDescriptorNonPublicMethod(string methodName, object[] arguments)
            {
                MethodInfo method = typeof(PropertyDescriptor).GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
                return method == null ? null : method.Invoke(this._originalPropertyDescriptor, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, arguments, CultureInfo.CurrentCulture);
            }
            public override void AddValueChanged(object component, EventHandler handler)
            {
                OriginalPropertyDescriptor.AddValueChanged(component, handler);
            }
            protected override Attribute[] AttributeArray
            {
                get
                {
                    // Reads and writes go to the wrapped descriptor's attribute array rather than
                    // to this wrapper's own.
                    return this.GetOriginalPropertyDescriptorNonPublicPropertyValue("AttributeArray") as Attribute[];
                }
                set
                {
                    this.SetOriginalPropertyDescriptorNonPublicPropertyValue("AttributeArray", value);
                }
            }
            public override string Category
            {
                get
                {
                    return OriginalPropertyDescriptor.Category;
                }
            }
            public override Type ComponentType
            {
                get
                {
                    return OriginalPropertyDescriptor.ComponentType;
                }
            }
            public override TypeConverter Converter
            {
                get
                {
                    return OriginalPropertyDescriptor.Converter;
                }
            }
            protected override AttributeCollection CreateAttributeCollection()
            {
                // Building the attribute collection also runs on the wrapped descriptor through
                // reflection, with no arguments.
                return this.InvokeOriginalPropertyDescriptorNonPublicMethod("CreateAttributeCollection", new object[] { }) as AttributeCollection;
            }
            public override string Description
            {
                get
                {
                    return OriginalPropertyDescriptor.Description;
                }
            }
            public override bool DesignTimeOnly
            {
                get
                {
                    return OriginalPropertyDescriptor.DesignTimeOnly;
                }
            }
            public override string DisplayName
            {
                get
                {
                    return OriginalPropertyDescriptor.DisplayName;
                }
            }
            /// <summary>
            /// Equality and hash code both come from the wrapped descriptor, so the wrapper hashes
            /// the same way as the descriptor it wraps.
            /// </summary>
            public override bool Equals(object obj)
            {
                return OriginalPropertyDescriptor.Equals(obj);
            }
            protected override void FillAttributes(IList attributeList)
            {
                this.InvokeOriginalPropertyDescriptorNonPublicMethod("FillAttributes", new object[] { attributeList });
            }
            public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
            {
                return OriginalPropertyDescriptor.GetChildProperties(instance, filter);
            }
            public override object GetEditor(Type editorBaseType)
            {
                return OriginalPropertyDescriptor.GetEditor(editorBaseType);
            }
            public override int GetHashCode()
            {
                return OriginalPropertyDescriptor.GetHashCode();
            }
            public override object GetValue(object component)
            {
                return OriginalPropertyDescriptor.GetValue(component);
            }
            public override bool IsBrowsable
            {
                get
                {
                    return OriginalPropertyDescriptor.IsBrowsable;
                }
            }
            public override bool IsLocalizable
            {
                get
                {
                    return OriginalPropertyDescriptor.IsLocalizable;
                }
            }
            public override bool IsReadOnly
            {
                get
                {
                    return OriginalPropertyDescriptor.IsReadOnly;
                }
            }
            public override string Name
            {
                get
                {
                    return OriginalPropertyDescriptor.Name;
                }
            }
            protected override int NameHashCode
            {
                get
                {
                    // The reflected value is unboxed to int, so if the property is not found the
                    // null result throws NullReferenceException.
                    return (int)this.GetOriginalPropertyDescriptorNonPublicPropertyValue("NameHashCode");
                }
            }
            protected override void OnValueChanged(object component, EventArgs e)
            {
                // Raises the change notification on the wrapped descriptor, which is where
                // AddValueChanged registered the handlers.
                this.InvokeOriginalPropertyDescriptorNonPublicMethod("OnValueChanged", new object[] { component, e });
            }
            public override Type PropertyType
            {
                get
                {
                    return OriginalPropertyDescriptor.PropertyType;
                }
            }
            public override void RemoveValueChanged(object component, EventHandler handler)
            {
                OriginalPropertyDescriptor.RemoveValueChanged(component, handler);
            }
            public override string ToString()
            {
                return OriginalPropertyDescriptor.ToString();
            }
            public override void SetValue(object component, object value)
            {
                OriginalPropertyDescriptor.SetValue(component, value);
            }
            public override AttributeCollection Attributes
            {
                get
                {
                    return OriginalPropertyDescriptor.Attributes;
                }
            }
            public override bool CanResetValue(object component)
            {
                return OriginalPropertyDescriptor.CanResetValue(component);
            }
            public override void ResetValue(object component)
            {
                OriginalPropertyDescriptor.ResetValue(component);
            }
            public override bool ShouldSerializeValue(object component)
            {
                return OriginalPropertyDescriptor.ShouldSerializeValue(component);
            }
        }
        /// <summary>
        /// Gives default-value behaviour based on a separate default object: reset, reset
        /// availability and serialization all compare the component's value for this property with
        /// the same property read from that object.
        /// </summary>
        internal sealed class ResetablePropertyDescriptor : CustomerPropertyDescriptor
        {
            /// <summary>
            /// Object whose value for this property counts as the default; when it is null, the
            /// checks fall back to the wrapped descriptor.
            /// </summary>
            private object _defaultInstance = null;
            public ResetablePropertyDescriptor(PropertyDescriptor originalPropertyDescriptor, object defaultInstance)
                : base(originalPropertyDescriptor)
            {
                this._defaultInstance = defaultInstance;
            }
            public override AttributeCollection Attributes
            {
                get
                {
                    AttributeCollection attributes = base.Attributes;
                    // Attributes stay unchanged for reference-type properties or when there is no
                    // default object; only value-type properties get a computed
                    // DefaultValueAttribute.
                    if (!this.PropertyType.IsValueType || this._defaultInstance == null)
                        return attributes;
                    // Any existing DefaultValueAttribute is dropped first, so the result holds
                    // exactly one default, taken from the default object.
                    ArrayList actualAttributes = new ArrayList();
                    for (int i = 0; i < attributes.Count; i++)
                    {
                        if (!typeof(DefaultValueAttribute).IsInstanceOfType(attributes[i]))
                        {
                            actualAttributes.Add(attributes[i]);
                        }
                    }
                    // For example, if the default object's value for this property is 0, the
                    // collection gains DefaultValue(0).
                    actualAttributes.Add(new DefaultValueAttribute(this.GetValue(this._defaultInstance)));
                    return new AttributeCollection((Attribute[])actualAttributes.ToArray(typeof(Attribute)));
                }
            }
            public override bool CanResetValue(object component)
            {
                // With no component or no default object, or for a read-only property, the wrapped
                // descriptor decides.
                if (component == null || this._defaultInstance == null || this.IsReadOnly)
                    return base.CanResetValue(component);
                try
                {
                    // Reset is offered only when the current value differs from the default, and
                    // object.Equals treats two nulls as equal; any exception while reading either
                    // value turns reset off.
                    return !object.Equals(this.GetValue(component), this.GetValue(this._defaultInstance));
                }
                catch
                {
                    return false;
                }
            }
            public override void ResetValue(object component)
            {
                if (component == null || this._defaultInstance == null || this.IsReadOnly)
                {
                    base.ResetValue(component);
                }
                try
                {
                    // Copies the default object's value for this property into the component;
                    // exceptions from reading or writing are swallowed.
                    this.SetValue(component, this.GetValue(this._defaultInstance));
                }
                catch { }
            }
            public override bool ShouldSerializeValue(object component)
            {
                // With no component or no default object, the wrapped descriptor decides.
                if (component == null || this._defaultInstance == null)
                    return base.ShouldSerializeValue(component);
                try
                {
                    // The value is serialized only when it differs from the default; an exception
                    // while reading either value counts as a difference, so the value is
                    // serialized.
                    return !object.Equals(this.GetValue(component), this.GetValue(this._defaultInstance));
                }
                catch
                {
                    return true;
                }
            }
        }
        #endregion
        /// <summary>
        /// With no context the result is true, and with no property descriptor it is false. A
        /// converter without sub-property support, or a value-type property, also gives true.
        /// Otherwise the result is true only when no nested converter under the property's current
        /// value reports create-instance support.
        /// </summary>
        protected bool CanGetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            if (context == null) return true;
            if (context.PropertyDescriptor == null) return false;
            if (!GetPropertiesSupported(context)) return true;
            if (context.PropertyDescriptor.PropertyType.IsValueType) return true;

            return !this.SubPropertyGetCreateInstanceSupported(this, context.PropertyDescriptor.GetValue(context.Instance), context.PropertyDescriptor.PropertyType);
        }
        /// <summary>
        /// Recursively searches the properties of value for a sub-property whose
        /// TypeConverterAttribute names a converter that supports CreateInstance. A null converter,
        /// or one without sub-property support, ends the branch with false, and a null value gives
        /// true only for value types.
        /// </summary>
        private bool SubPropertyGetCreateInstanceSupported(TypeConverter converter, object value, Type objectType)
        {
            if (converter == null) return false;
            bool propertySupported = converter.GetPropertiesSupported();
            if (!propertySupported) return false;

            if (value == null) return objectType.IsValueType;

            PropertyDescriptorCollection innerProperties = converter.GetProperties(value);
            for (int i = 0; i < innerProperties.Count; i++)
            {
                // An error while resolving or creating a child converter, or while reading a
                // sub-value, skips that sub-property instead of stopping the search; for example,
                // an unresolvable type name makes Activator.CreateInstance throw.
                try
                {

                    TypeConverterAttribute attribute = innerProperties[i].Attributes[typeof(TypeConverterAttribute)] as TypeConverterAttribute;
                    // Only converters named by a TypeConverterAttribute are considered; a
                    // sub-property without one recurses with a null converter, which returns false
                    // at once.
                    TypeConverter childcoverter = (attribute != null && attribute.ConverterTypeName != null && attribute.ConverterTypeName.Length > 0) ? Activator.CreateInstance(Type.GetType(attribute.ConverterTypeName)) as TypeConverter : null;
                    if (childcoverter != null && childcoverter.GetCreateInstanceSupported())
                    {
                        return true;
                    }
                    // Descends into the sub-property's current value with the child converter, so
                    // converters deeper than one level are also checked.
                    if (this.SubPropertyGetCreateInstanceSupported(childcoverter, value == null ? null : innerProperties[i].GetValue(value), innerProperties[i].PropertyType))
                    {
                        return true;
                    }
                }
                catch
                {
                }
            }
            return false;
        }
        /// <summary>
        /// Wraps each descriptor in ResetablePropertyDescriptor when the owning instance can supply
        /// a default object; otherwise it returns the input collection as it is.
        /// </summary>
        protected PropertyDescriptorCollection SupportDefaultValue(ITypeDescriptorContext context, PropertyDescriptorCollection propertyDescriptors)
        {
            if (propertyDescriptors == null || propertyDescriptors.Count == 0
                || context == null || context.Instance == null || context.PropertyDescriptor == null) return propertyDescriptors;
            object defaultInstance = null;
            // Looks for a parameterless method, public or not, named GetDefaultValueOf followed by
            // the property name on the instance's runtime type; for a property named Style that is
            // GetDefaultValueOfStyle.
            MethodInfo mi = context.Instance.GetType().GetMethod("GetDefaultValueOf" + context.PropertyDescriptor.Name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, new Type[] { }, null);
            if (mi != null)
            {
                defaultInstance = mi.Invoke(context.Instance, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, null, new object[] { }, System.Globalization.CultureInfo.CurrentCulture);
            }
            // A missing method or a null return leaves the descriptors unwrapped.
            if (defaultInstance == null) return propertyDescriptors;

            // A new array is filled and a new collection built, so the caller's collection is not
            // changed.
            PropertyDescriptor[] result = new PropertyDescriptor[propertyDescriptors.Count];
            for (int i = 0; i < propertyDescriptors.Count; i++)
            {
                result[i] = new ResetablePropertyDescriptor(propertyDescriptors[i], defaultInstance);
            }
            return new PropertyDescriptorCollection(result);
        }
    }
}
