/*
 * Binds one property of an object to the designer action UI. It resolves the property descriptor,
 * picks a UITypeEditor and a type converter from an explicit type or from attributes, and reads
 * and writes the value. If the property is read-only but its parent property's converter can
 * create instances, a write rebuilds the parent's value instead. Extra components registered for
 * notification get a ComponentUpdate built before each write and committed after it.
 * PropertyDescriptorEx wraps the resolved descriptor with the merged attribute set and an optional
 * replacement converter, and passes every value operation through to the wrapped descriptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class ComponentProperty
    {
        readonly PropertyDescriptorEx _property;
        readonly UITypeEditor _editor;
        /// <summary>
        /// Not readonly because SetValue replaces it with the parent's rebuilt value when it writes
        /// through the parent property.
        /// </summary>
        object _component;
        #region Vars

        /// <summary>
        /// Holds ComponentProperty wrappers added by AddComponentUpdateNotification. It stays null
        /// until the first one is added, and BeginComponentUpdateNotifications reads null as having
        /// no extra components to notify.
        /// </summary>
        private ArrayList _additionalComponentsToNotify;
        #endregion

        ComponentProperty(PropertyDescriptor property, object component, Type editorType, ComponentProperty parentProperty)
        {
            _property = null;
            _component = component;
            // Editor choice runs in this order: the explicit editorType, if it derives from
            // UITypeEditor; then the descriptor's own editor; then an EditorAttribute from the
            // merged attributes below.
            if (editorType != null && editorType.IsSubclassOf(typeof(UITypeEditor)))
            {
                _editor = (UITypeEditor) Activator.CreateInstance(editorType);
            }
            else
            {
                _editor = property.GetEditor(typeof (UITypeEditor)) as UITypeEditor;
            }
            _additionalComponentsToNotify = null;
            // Factory attributes come before the descriptor's own attributes. The FirstOrDefault
            // lookups below therefore prefer a factory-supplied EditorAttribute or
            // ForceConvertAttribute.
            var customAttributes = PropertyAttributeFactory.CreateAttributes(component.GetType(), property.Name)
                .Concat(property.Attributes.Cast<Attribute>()).ToArray();
            var editorAttribute = customAttributes.OfType<EditorAttribute>().FirstOrDefault();
            // The EditorAttribute is consulted only when neither the explicit type nor the
            // descriptor gave an editor.
            if (_editor == null && editorAttribute != null)
            {
                _editor = (UITypeEditor)Activator.CreateInstance(Type.GetType(editorAttribute.EditorTypeName));
            }
            var forceConvertAttribute = customAttributes.OfType<ForceConvertAttribute>().FirstOrDefault();
            if (forceConvertAttribute != null)
            {
                ForceConvert = forceConvertAttribute.ForceConvert;
            }
            // Wrapping gives one descriptor that carries the merged attributes and any converter
            // override.
            _property = new PropertyDescriptorEx(property, customAttributes);
            _parentProperty = parentProperty;
        }

        /// <summary>
        /// Set only through the four-argument Create. When it is non-null, SetValue can rebuild the
        /// parent's value for a read-only property.
        /// </summary>
        private readonly ComponentProperty _parentProperty;

        public static ComponentProperty Create(object component, string propertyName, Type editorType, ComponentProperty parentProperty)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            // Properties reported for this particular instance (for example through
            // ICustomTypeDescriptor) are tried first. If the name is missing there, the type's own
            // properties are tried, and an ArgumentException is thrown only when neither has it.
            var props = TypeDescriptor.GetProperties(component);
            var names = new List<string>();
            foreach (var pdObject in props)
            {
                var pd = pdObject as PropertyDescriptor;
                names.Add(pd.Name);
            }

            var property = props[propertyName];
            if (property == null)
            {
                props = TypeDescriptor.GetProperties(component.GetType());
                property = props[propertyName];
                if (property == null)
                {
                    throw new ArgumentException("Property '" + propertyName + "' does not exist.");
                }
            }

            return new ComponentProperty(property, component, editorType, parentProperty);
        }

        public static ComponentProperty Create(object component, string propertyName, Type editorType)
        {
            return Create(component, propertyName, editorType, null);
        }

        public static ComponentProperty Create(object component, string propertyName)
        {
            return Create(component, propertyName, null, null);
        }

        /// <summary>
        /// Skips the argument checks and the name lookup, and uses the given descriptor as is, with
        /// no explicit editor and no parent.
        /// </summary>
        public static ComponentProperty Create(PropertyDescriptor property, object component)
        {
            return new ComponentProperty(property, component, null, null);
        }

        [Obsolete("Use SetValue or GetValue instead of accessing the property descriptor directly. Alternatively, encapsulate the required property of the PropertyDescriptor on this class.")]
        public PropertyDescriptorEx Property 
        { 
            get 
            { 
               return _property;
            } 
        }

        public Type PropertyType
        {
            get
            {
                return _property.PropertyType;
            }
        }

        public object Component
        {
            get
            {
                return _component;
            }
        }

        public TypeConverter TypeConverter
        {
            get
            {
                return _property.Converter;
            }
        } 

        public UITypeEditor UITypeEditor
        {
            get
            {
                return _editor;
            }
        } 

        /// <summary>
        /// True only when a ForceConvertAttribute in the merged attributes sets it; false when no
        /// such attribute is present.
        /// </summary>
        public bool ForceConvert { get; private set; }
        public void SetValue(object value)
        {
            // Update objects for all registered extra components are created before the value
            // changes, so that they exist before the write and can be committed after it.
            var notifications = BeginComponentUpdateNotifications();
            // A read-only property is written by rebuilding its parent's value. For example, if
            // the parent value has Width=10 and Height=20 and Height is set to 30, the table
            // becomes {Width:10, Height:30}, and the parent converter's CreateInstance builds the
            // new object from it.
            if (_property.IsReadOnly && _parentProperty != null && _parentProperty.TypeConverter.GetCreateInstanceSupported())
            {
                // Takes the parent's current value as the starting point. From here on, Component
                // refers to that value, so the reflection reads below come from it.
                _component = _parentProperty.GetValue();
                // Reflection lists the public properties of the parent's declared type, which is
                // not necessarily the runtime type of its value.
                var properties = _parentProperty.PropertyType. GetProperties();
                Hashtable propertyValues = new Hashtable();
                foreach (var p in properties)
                {
                    propertyValues[p.Name] = p.GetValue(Component, null);
                }
                // The new value overwrites the copied entry under this property's name.
                propertyValues[_property.Name] = value;
                var result = _parentProperty.TypeConverter.CreateInstance(propertyValues);
                // Writing to the parent can itself go through the parent's own parent. Reading the
                // value back afterwards keeps _component pointing at the object that now holds the
                // new value.
                _parentProperty.SetValue(result);
                _component = _parentProperty.GetValue();
            }
            else
            {
                // All other cases write directly to the current component through the wrapped
                // descriptor.
                _property.SetValue(Component, value);
            }
                // Commits run after the write, in the order the components were registered.
                foreach (ComponentUpdate notification in notifications)
                {
                    notification.Commit();
                }
            
        } 

        /// <summary>
        /// Returns null when there is no descriptor; otherwise reads the current value from
        /// Component.
        /// </summary>
        public object GetValue()
        {
            if (_property == null)
            {
                return null;
            }
            return _property.GetValue(Component);
        }

        /// <summary>
        ///This method allows you to add another component that will be notified when anything changes with this property editor's component.
        /// </summary>
        /// <param name="component">The additional component that will be notified</param>
        /// <param name="propertyDescriptor">The related <see cref="PropertyDescriptor" /> for this single component</param>
        public void AddComponentUpdateNotification(IComponent component, 
            PropertyDescriptor propertyDescriptor)
        {
            // The wrapper has no parent and no explicit editor; later, CreateComponentUpdater uses
            // only its component and descriptor.
            ComponentProperty newProperty = new ComponentProperty(propertyDescriptor, component, null, null);
            if (_additionalComponentsToNotify == null)
            {
                _additionalComponentsToNotify = new ArrayList();
            }

            _additionalComponentsToNotify.Add(newProperty);
        }

        /// <summary>
        /// Returns an empty array when nothing was registered, so the commit loop in SetValue does
        /// nothing. Otherwise it returns one ComponentUpdate per registered entry, in registration
        /// order.
        /// </summary>
        private IEnumerable<ComponentUpdate> BeginComponentUpdateNotifications()
        {
            if (_additionalComponentsToNotify == null)
            {
                return new ComponentUpdate[0];
            }
            int count = _additionalComponentsToNotify.Count;
            var notifications = new ComponentUpdate[count];
            for (int i = 0; i < count; i++)
            {
                ComponentProperty notification = (ComponentProperty)_additionalComponentsToNotify[i];
                notifications[i] = notification.CreateComponentUpdater();
            }
            return notifications;
        }

        /// <summary>
        /// Throws InvalidOperationException when the wrapped component does not implement
        /// IComponent.
        /// </summary>
        private ComponentUpdate CreateComponentUpdater()
        {
            IComponent component = this.Component as IComponent;
            if (component == null)
            {
                throw new InvalidOperationException("ComponentUpdate can only be used with IComponent objects.");
            }
            
            return new ComponentUpdate(component, _property);
        }
    }

    /// <summary>
    /// Property descriptor that reports the attributes passed to its constructor and may use a
    /// different converter. Reads, writes, resets, serialization checks, read-only status and types
    /// all come from the wrapped descriptor.
    /// </summary>
    internal sealed class PropertyDescriptorEx : PropertyDescriptor
    {
        private readonly PropertyDescriptor _propertyDescriptor;
        private readonly TypeConverter _converter;

        /// <summary>
        /// The base constructor stores the merged attributes, so Attributes reflects them rather
        /// than the wrapped descriptor's attributes.
        /// </summary>
        public PropertyDescriptorEx(PropertyDescriptor property, Attribute[] attributes)
            : base(property.Name, attributes)
        {
            var converter = property.Converter;

            var converterInfo = attributes.OfType<TypeConverterAttribute>().FirstOrDefault();

            if (converterInfo != null)
            {
                // A converter is built from the TypeConverterAttribute when there is no converter
                // or when the current converter's simple type name differs from the attribute's
                // type name.
                if (converter == null || converter.GetType().Name != converterInfo.ConverterTypeName)
                {
                    // A public parameterless constructor is preferred; otherwise the constructor
                    // taking the property type is used. Any failure, including a type name that
                    // cannot be resolved, keeps the wrapped descriptor's converter.
                    try
                    {
                        var type = Type.GetType(converterInfo.ConverterTypeName);
                        if (type.GetConstructor(Type.EmptyTypes) != null)
                        {
                            converter = (TypeConverter)Activator.CreateInstance(type);
                        }
                        else
                        {
                            converter = (TypeConverter)Activator.CreateInstance(type, property.PropertyType);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            _propertyDescriptor = property;
            _converter = converter;
        }

        public override bool CanResetValue(object component)
        {
            return _propertyDescriptor.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return _propertyDescriptor.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            _propertyDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            _propertyDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return _propertyDescriptor.ShouldSerializeValue(component);
        }

        public override Type ComponentType
        {
            get
            {
                return _propertyDescriptor.ComponentType;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return _propertyDescriptor.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return _propertyDescriptor.PropertyType;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                return _converter;
            }
        }

        /// <summary>
        /// True when the wrapped descriptor is an ObservableShadowProperty.
        /// </summary>
        public bool IsObservable
        {
            get { return _propertyDescriptor is ObservableShadowProperty; }

        }

        /// <summary>
        /// Exposes the wrapped descriptor itself, not this wrapper.
        /// </summary>
        public MemberDescriptor Member
        {
            get { return _propertyDescriptor; }
        }
    }
}
