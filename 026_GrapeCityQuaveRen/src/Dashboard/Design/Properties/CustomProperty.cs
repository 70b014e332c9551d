/*
 * A PropertyDescriptor that maps a designer-facing property name onto a named entry in a
 * CustomReportItem's custom property definitions, storing each value as an ExpressionInfo.
 * GetValue and SetValue accept either the report item or a CompoundType that wraps one. A missing
 * entry reads as the default taken from the DefaultValueAttribute, and writing the default deletes
 * the entry, so the item keeps only values that differ. Converter and editor types are resolved by
 * type name from the descriptor's attributes and created on demand. CustomPropertyCollection keeps
 * descriptors by designer name for CompoundType and its converters.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Dashboard.Design.Properties
{
    internal class CustomProperty : PropertyDescriptor
    {
        /// <summary>
        /// This is the key of the entry in the report item's custom property collection. It can
        /// differ from the designer name shown in the grid.
        /// </summary>
        private readonly string _customPropertyName;

        private readonly Type _propertyType;

        /// <summary>
        /// The cached default, converted from the DefaultValueAttribute. It stays null, and is
        /// looked up again on every read, when there is no attribute or its value cannot be
        /// converted.
        /// </summary>
        private object _defaultValue = null;

        /// <summary>
        /// The converter is built on the first read of Converter and reused afterwards.
        /// </summary>
        private TypeConverter _customConverter = null;

        protected CustomProperty(
            string designerPropertyName,
            Attribute[] attributes,
            Type propertyType)
            : base(designerPropertyName, attributes)
        {
            if (propertyType == null)
                throw new ArgumentNullException("propertyType");

            _propertyType = propertyType;
        }

        protected CustomProperty(
            string designerPropertyName,
            Attribute[] attributes,
            string customPropertyName,
            Type propertyType)
            : this(designerPropertyName, attributes, propertyType)
        {
            if (customPropertyName == null)
                throw new ArgumentNullException("customPropertyName");

            _customPropertyName = customPropertyName;
        }

        /// <summary>
        /// The only public way to build a descriptor. It always supplies the custom property name
        /// that GetValue and SetValue use to find the entry.
        /// </summary>
        public static CustomProperty Create(
            string designerPropertyName,
            string customPropertyName,
            Type propertyType,
            params Attribute[] attributes)
        {
            return new CustomProperty(
                designerPropertyName,
                attributes,
                customPropertyName,
                propertyType);
        }

        #region PropertyDescriptor members

        public object DefaultValue
        {
            get
            {
                // The attribute value goes through this descriptor's own converter. For
                // ExpressionInfo properties, a default string such as "Black" therefore becomes an
                // expression.
                if (_defaultValue == null)
                {
                    DefaultValueAttribute attribute = this.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                    if (attribute != null &&
                        (attribute.Value == null || Converter.CanConvertFrom(attribute.Value.GetType())))
                    {
                        _defaultValue = Converter.ConvertFrom(attribute.Value);
                    }
                }
                return _defaultValue;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                AttributeCollection attributes = Attributes;
                if (_customConverter == null)
                {
                    // AttributeCollection's indexer returns the attribute's default instance when
                    // none is attached. A missing TypeConverterAttribute therefore reaches the
                    // fallback through an empty type name.
                    TypeConverterAttribute attr = (TypeConverterAttribute)attributes[typeof(TypeConverterAttribute)];
                    if (!string.IsNullOrEmpty(attr.ConverterTypeName))
                    {
                        // The name is resolved with Type.GetType. A name that does not resolve, or
                        // that names a type which is not a TypeConverter, falls through to the
                        // converter registered for the property type.
                        Type converterType = Type.GetType(attr.ConverterTypeName);
                        if (converterType != null && typeof(TypeConverter).IsAssignableFrom(converterType))
                        {
                            _customConverter = (TypeConverter)CreateInstance(converterType);
                        }
                    }
                    if (_customConverter == null)
                    {
                        _customConverter = TypeDescriptor.GetConverter(this.PropertyType);
                    }
                }
                return _customConverter;
            }
        }

        public override object GetEditor(Type editorBaseType)
        {
            object editor = null;

            AttributeCollection attributes = Attributes;
            // Takes the first EditorAttribute whose base type name resolves to the requested base
            // type and whose editor type also resolves. If none qualifies, the base class lookup
            // decides.
            for (int i = 0; i < attributes.Count; ++i)
            {
                EditorAttribute attribute = attributes[i] as EditorAttribute;
                if (attribute != null)
                {
                    Type attributeEditorBaseType = Type.GetType(attribute.EditorBaseTypeName);

                    if (editorBaseType == attributeEditorBaseType)
                    {
                        Type editorType = Type.GetType(attribute.EditorTypeName);

                        if (editorType != null)
                        {
                            editor = CreateInstance(editorType);
                            break;
                        }
                    }
                }
            }

            return editor ?? base.GetEditor(editorBaseType);
        }

        public override bool CanResetValue(object component)
        {
            // Reset is offered only when a default exists.
            return (this.DefaultValue != null);
        }

        public override void ResetValue(object component)
        {
            SetValue(component, this.DefaultValue);
        }

        public override object GetValue(object component)
        {
            // If the component is a CompoundType, its report item is used. Any other component
            // type throws.
            CustomReportItem ri = component as CustomReportItem;
            if (ri == null)
            {
                CompoundType ct = component as CompoundType;
                if (ct != null)
                {
                    ri = ct.CustomReportItem;
                }
            }
            if (ri == null)
            {
                throw new ArgumentException("Invalid component type expected CustomReportItem!");
            }
            CustomPropertyDefinitionCollection customProps = ri.CustomProperties;
            if (customProps == null)
            {
                throw new ArgumentException("Custom property collection is null!");
            }
            // The lookup uses the custom name, not the designer name.
            CustomPropertyDefinition customProp = customProps[this._customPropertyName];
            if (customProp == null)
            {
                // An absent entry reads as the default, so an unset property and one reset to its
                // default look the same.
                return this.DefaultValue;
            }
            // ExpressionInfo properties return the stored expression as is. Other property types
            // parse its expression text with the converter.
            if (this.PropertyType == typeof(ExpressionInfo))
            {
                return customProp.Value;
            }
            return this.Converter.ConvertFromString(customProp.Value.Expression);
        }

        public override void SetValue(object component, object value)
        {
            CustomReportItem ri = component as CustomReportItem;
            if (ri == null)
            {
                CompoundType ct = component as CompoundType;
                if (ct != null)
                {
                    ri = ct.CustomReportItem;
                }
            }
            if (ri == null)
            {
                throw new ArgumentException("Invalid component type expected CustomReportItem!");
            }

            CustomPropertyDefinitionCollection customProps = ri.CustomProperties;
            if (customProps == null)
            {
                throw new ArgumentException("Custom property collection is null!");
            }

            // When the item is sited in a designer, its component change service is told before
            // and after the edit, so the host learns of the change.
            System.ComponentModel.ISite site = MemberDescriptor.GetSite(ri);
            System.ComponentModel.Design.IComponentChangeService changeService = null;
            if (site != null)
            {
                changeService = (System.ComponentModel.Design.IComponentChangeService)
                    site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
            }
            if (changeService != null)
            {
                changeService.OnComponentChanging(ri, this);
            }

            // find custom property
            CustomPropertyDefinition customProp = customProps[_customPropertyName];

            // The old value is read before the entry changes, so OnComponentChanged can report it.
            object oldValue = GetValue(component);
            // Values that are not already expressions are turned to text by the converter and
            // wrapped as an expression.
            ExpressionInfo expressionInfoValue = value as ExpressionInfo;
            if (expressionInfoValue == null)
            {
                expressionInfoValue = ExpressionInfo.FromString(this.Converter.ConvertToString(value));
            }
            // The incoming value is compared with the default. Writing the default removes the
            // entry; any other value creates the entry or updates it in place.
            if (object.Equals(value, this.DefaultValue))
            {
                if (customProp != null)
                {
                    customProps.Remove(customProp);
                }
            }
            else if (customProp == null)
            {
                customProps.Add(
                    new CustomPropertyDefinition(
                        this._customPropertyName,
                        expressionInfoValue));
            }
            else
            {
                customProp.Value = expressionInfoValue;
            }
            // ValueChanged listeners for the item are raised before the change service hears that
            // the change is complete.
            this.OnValueChanged(ri, EventArgs.Empty);
            if (changeService != null)
            {
                changeService.OnComponentChanged(ri, this, oldValue, value);
            }
        }

        public override bool ShouldSerializeValue(object component)
        {
            // True when there is no default to compare with, or when the current value differs
            // from it. CompoundType.Serialize writes only these.
            return ((this.DefaultValue == null) ||
                    (!object.Equals(this.DefaultValue, this.GetValue(component))));
        }

        #endregion

        #region PropertyDescriptor properties

        public override Type ComponentType
        {
            // Reports CustomReportItem, although GetValue and SetValue also accept CompoundType
            // instances.
            get { return typeof(CustomReportItem); }
        }

        public override Type PropertyType
        {
            get { return _propertyType; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }
        #endregion
    }

    /// <summary>
    /// Descriptors are keyed by their designer name. Adding a descriptor whose name already exists
    /// replaces the earlier one.
    /// </summary>
    internal sealed class CustomPropertyCollection
    {
        private readonly Hashtable _nameDictionary;

        public CustomPropertyCollection()
        {
            _nameDictionary = new Hashtable();
        }

        public void Add(CustomProperty property)
        {
            _nameDictionary[property.Name] = property;
        }

        public CustomProperty this[string propertyName]
        {
            get { return _nameDictionary[propertyName] as CustomProperty; }
        }

        /// <summary>
        /// Hashtable values come in no set order. Callers that need a fixed order sort them, as the
        /// fill and text style converters do.
        /// </summary>
        public ICollection PropertyDescriptors
        {
            get { return _nameDictionary.Values; }
        }
    }
}
