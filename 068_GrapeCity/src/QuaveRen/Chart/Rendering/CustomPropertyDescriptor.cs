/*
 * Represents one named, typed property whose value is stored inside the descriptor itself, not in
 * the component, so a CustomProperties collection of these descriptors is the real storage and
 * must be cloned descriptor by descriptor. SetValue checks the value's type against the declared
 * type, runs the validator on non-null values, stores the value, then either attaches an
 * IGraphItem value to this descriptor or marks the parent dirty. Dirtiness flows upward only: the
 * descriptor forwards true to its parent and reads dirtiness from it. The nested converter serves
 * the property grid, delegating to the converter of the declared type and adding a null choice.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// This class represents custom property with regard to parent item recv notifications.
    /// </summary>
    internal sealed class CustomPropertyDescriptor : PropertyDescriptor, IGraphItem, ICloneable
    {
        private readonly Type _PropertyType;
        private object _value;
        private ICustomPropertyValueValidator _validator; // allows to fill default allowed constants
        private IGraphItem _parent;
        private bool _isAttachable = true;

        /// <summary>
        /// The attributes bind the nested converter to every instance, declare null as the default,
        /// and ask the grid to refresh all properties after an edit.
        /// </summary>
        public CustomPropertyDescriptor(string name, Type propertyType, ICustomPropertyValueValidator  validator)
            : base(name, new Attribute[]
                                   {new TypeConverterAttribute(typeof (CustomPropertyDescriptorConverter)), new DefaultValueAttribute((string)null), new RefreshPropertiesAttribute(RefreshProperties.All)})
        {
            _PropertyType = propertyType;
            _validator = validator;
        }

        #region PropertyDescriptor overrides

        public override Type PropertyType
        {
            get { return _PropertyType; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type ComponentType
        {
            get { return typeof(CustomProperties); }
        }

        public override string Category
        {
            get { return StringTable.GetString(34709); }

        }

        public override string Description
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets or sets the Validator associated with this property
        /// </summary>
        public ICustomPropertyValueValidator Validator
        {
            get { return _validator; }
            set { _validator = value; }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        /// <summary>
        /// The component argument is ignored, because the value lives in this descriptor.
        /// </summary>
        public override object GetValue(object component)
        {
            return _value;
        }

        /// <summary>
        /// Resetting sets the value to null directly, bypassing the validator and the dirty mark.
        /// </summary>
        public override void ResetValue(object component)
        {
            _value = null;
        }

        /// <summary>
        /// This method marks parent as dirty object if value has been changed
        /// </summary>
        /// <param name="component"></param>
        /// <param name="value"></param>
        public override void SetValue(object component, object value)
        {
            // Check we can pass assign value
            while (value != null)
            {
                // Assignability, not conversion: with declared type int, a long value of 5 throws
                // InvalidCastException, while declared type object accepts anything.
                if (!_PropertyType.IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                            StringTable.GetString(34712), _PropertyType.ToString(), value.GetType().ToString()));
                }
                break;
            }

            // Do this only if we need to validate the value
            while (_validator != null)
            {
                // Null is never validated, so assigning null always succeeds and clears the
                // property.
                if (value != null)
                    _validator.Validate(value);
                break;
            }

            _value = value;

            // An IGraphItem value gets this descriptor as its parent, so its own changes can reach
            // the owner through IsDirty; any other value marks the owner dirty right away.
            if (value is IGraphItem)
            {
                ((IGraphItem)value).AttachParent(this);
            }
            else
            {
                ((IGraphItem)this).IsDirty = true;
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public object Clone()
        {
            CustomPropertyDescriptor nV = (CustomPropertyDescriptor)this.MemberwiseClone();
            // The clone starts detached, so the caller must call AttachParent to link it to the
            // new owner.
            nV._parent = null;
            object v = null;
            // Cloneable values are copied so the two descriptors do not share mutable state; other
            // values are shared by reference.
            ICloneable itemClone = _value as ICloneable;
            if (itemClone != null)
            {
                v = itemClone.Clone();
            } else
            {
                v = _value;
            }
            // Going through SetValue re-runs the type check and validator and attaches an
            // IGraphItem copy to the clone instead of the original.
            nV.SetValue(null, v);
            return nV;
        }

        #endregion

        #region IGraphItem members

        public bool IsDirty
        {
            // A detached descriptor always reports clean.
            get { return _parent != null && _parent.IsDirty; }
            set
            {
                // Only true is forwarded; assigning false clears nothing.
                while (value)
                {
                    if (_parent != null)
                        _parent.IsDirty = true;
                    break;
                }
            }
        }

        public bool IsAttachable
        {
            get { return _isAttachable; ; }
            set { _isAttachable = value; }
        }

        public void AttachParent(IGraphItem parent)
        {
            // A non-attachable descriptor keeps its current parent and is not marked dirty.
            while (!_isAttachable)
                return;

            _parent = parent;
            ((IGraphItem)this).IsDirty = true;
        }

        public IGraphItem Parent
        {
            get { return _parent; }
        }

        #endregion

        public sealed class CustomPropertyDescriptorConverter : TypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // Without a context there is no property descriptor from which to find the
                // declared type.
                if (context == null)
                    return base.ConvertTo(context, culture, value, destinationType);

                while (destinationType == typeof(string))
                {
                    // Null is shown as a fixed placeholder text rather than passed to the type's
                    // converter.
                    while (value == null)
                    {
                        return StringTable.GetString(34778);
                    }

                    while (destinationType == typeof(string))
                    {
                        // Text already equal to the placeholder is returned as is instead of being
                        // converted again.
                        while (StringTable.GetString(34778) == value as string)
                        {
                            return StringTable.GetString(34778);
                        }
                        break;
                    }
                    break;
                }
                // All other values and destination types go to the declared type's own converter.
                return TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType).ConvertTo(context, culture, value, destinationType);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                    return true;
                return base.CanConvertFrom(context, sourceType);
            }
            
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                PropertyDescriptor pd = context.PropertyDescriptor;
                while (value != null)
                {
                    // A value already of the declared type needs no conversion.
                    if (value.GetType() == pd.PropertyType)
                        return value;
                    break;
                }
                // One fixed table string maps back to null, which clears the property.
                while (value as string == StringTable.GetString(34787))
                {
                    return null;
                }
                return TypeDescriptor.GetConverter(pd.PropertyType).ConvertFrom(context, culture, value);
            }

            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                PropertyDescriptor pd = context.PropertyDescriptor;
                TypeConverter tc = TypeDescriptor.GetConverter(pd.PropertyType);
                System.Collections.ArrayList a = new System.Collections.ArrayList();
                // Null is always the first entry, so the grid can offer clearing the property.
                int d = a.Add(null);

                if (tc.GetStandardValuesSupported(context))
                {
                    // For example, a bool property yields null, true, false.
                    a.AddRange(tc.GetStandardValues(context));
                }
                else
                {
                    CustomPropertyDescriptor ipd = (CustomPropertyDescriptor)pd;
                    if (ipd.Validator != null)
                    {
                        // With a validator the list gets one sample value converted to the
                        // declared type with the invariant culture.
                        a.Add(Convert.ChangeType(ipd.Validator.GetAnyValidValue(), pd.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else if (pd.PropertyType != typeof(string) && pd.PropertyType != typeof(int)
                        && pd.PropertyType != typeof(float) && pd.PropertyType != typeof(double))
                    {
                        // Types outside string, int, float and double get a freshly created
                        // default instance as the single sample.
                        a.Add(Activator.CreateInstance(pd.PropertyType));
                    }
                }
                return new StandardValuesCollection(a.ToArray());
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Not exclusive, so the user may type values outside the list.
                return false;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // A null value has no sub-properties to expand.
                if (value == null)
                    return null;
                return TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType).GetProperties(context, value, attributes);
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType).GetPropertiesSupported(context);
            }
        }
    }
}
