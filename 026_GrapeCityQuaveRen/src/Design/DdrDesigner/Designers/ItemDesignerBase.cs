using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
  /// <summary>
  /// Base class for every SectionDesignerBase item class.
  /// </summary>
  internal abstract class ItemDesignerBase : ICustomTypeDescriptor, IComponent, IComponentInternal
  {
    /// <summary>
    /// Only these descriptors are visible to the grid, one per name. Adding a second descriptor
    /// under an existing name replaces the first.
    /// </summary>
    protected readonly Dictionary<string, PropertyDescriptor> _shadowProperties = new Dictionary<string, PropertyDescriptor>();
    /// <summary>
    /// A descriptor missing from this map resolves to this designer in GetPropertyOwner.
    /// </summary>
    protected readonly Dictionary<PropertyDescriptor, object> _shadowPropertyOwners = new Dictionary<PropertyDescriptor, object>();
    private ISite _site;

    /// <summary>
    /// Fires when the Site property value changes.
    /// </summary>
    public event Action<ISite> SiteChanged;

    /// <summary>
    /// Fires SiteChanged event.
    /// </summary>
    protected virtual void OnSiteChanged()
    {
      if (SiteChanged != null)
      {
        SiteChanged(Site);
      }
    }

    /// <summary>
    /// Evaluates the expression and returns the string result
    /// using the expression evaluator service.
    /// </summary>
    /// <param name="expression">Expression to evaluate.</param>
    internal string EvaluateAsString(ExpressionInfo expression)
    {
      if (Site == null)
      {
        Trace.TraceError("IExpressionEvaluatorService is not available.");
        // Without a site, the expression is returned through its own string conversion,
        // unevaluated.
        return (string) expression;
      }

      var service = Site.GetService(typeof (IExpressionEvaluatorService)) as IExpressionEvaluatorService;
      if (service == null)
      {
        Trace.TraceError("IExpressionEvaluatorService is not available.");
        return (string) expression;
      }

      // Convert.ToString turns a null evaluation result into an empty string.
      return Convert.ToString(service.Evaluate(expression));
    }

    /// <summary>
    /// Gets the owner object to which the specified property belongs.
    /// </summary>
    public virtual object GetPropertyOwner(PropertyDescriptor pd)
    {
      object owner;
      return pd != null && _shadowPropertyOwners.TryGetValue(pd, out owner) ? owner : this;
    }

    /// <summary>
    /// Gets the attributes for this object.
    /// </summary>
    public virtual AttributeCollection GetAttributes()
    {
      return TypeDescriptor.GetAttributes(this, true);
    }

    /// <summary>
    /// Returns the class name of this object, or null if the class name cannot be found.
    /// </summary>
    public virtual string GetClassName()
    {
      return TypeDescriptor.GetClassName(this, true);
    }

    /// <summary>
    /// Returns the name for this object, or null if the object does not have a name.
    /// </summary>
    public virtual string GetComponentName()
    {
      return TypeDescriptor.GetComponentName(this, true);
    }

    /// <summary>
    /// Returns a TypeConverter for this object, or null if the object does not have a TypeConverter.
    /// </summary>
    public virtual TypeConverter GetConverter()
    {
      return TypeDescriptor.GetConverter(this, true);
    }

    /// <summary>
    /// Returns the default event for this object, or null if this object does not have events.
    /// </summary>
    public virtual EventDescriptor GetDefaultEvent()
    {
      return TypeDescriptor.GetDefaultEvent(this, true);
    }

    /// <summary>
    /// Returns the default property for this object, or null if this object does not have properties.
    /// </summary>
    public virtual PropertyDescriptor GetDefaultProperty()
    {
      return TypeDescriptor.GetDefaultProperty(this, true);
    }

    /// <summary>
    /// Returns an object of the specified type that is the editor for this object, or null if there is no editor.
    /// </summary>
    /// <param name="editorBaseType">The base type of editor that is to be returned by this method if one exists.</param>
    public virtual object GetEditor(Type editorBaseType)
    {
      return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    /// <summary>
    /// Returns the events for this instance of a component.
    /// </summary>
    /// <param name="attributes">An array of type Attribute that can be used as a filter to return only specific events.</param>
    public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
    {
      return TypeDescriptor.GetEvents(this, attributes, true);
    }

    /// <summary>
    /// Returns the events of this instance of a component.
    /// </summary>
    public virtual EventDescriptorCollection GetEvents()
    {
      return TypeDescriptor.GetEvents(this, true);
    }

    /// <summary>
    /// Returns the properties for this instance of a component.
    /// </summary>
    public virtual PropertyDescriptorCollection GetProperties()
    {
      return GetProperties(null);
    }

    /// <summary>
    /// Returns the properties for this instance of a component using the attribute array as a filter.
    /// </summary>
    /// <param name="attributes">An array of type Attribute that is used as a filter.</param>
    public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      var properties = _shadowProperties.Values.AsEnumerable();
      if (attributes != null && attributes.Length > 0)
      {
        // AttributeCollection.Contains(Attribute[]) requires every filter attribute to match. A
        // null or empty filter returns all properties.
        properties = properties.Where(d => d.Attributes.Contains(attributes));
      }
      // A new collection is built on each call, so later registrations do not change one already
      // returned.
      return new PropertyDescriptorCollection(properties.ToArray());
    }

    /// <summary>
    /// Renames property with newName.
    /// </summary>
    /// <param name="property">PropertyDescriptor to rename.</param>
    /// <param name="newName">New name of the property.</param>
    protected void RenameProperty(PropertyDescriptor property, string newName)
    {
      // An ObservableShadowProperty carries its own name, so renaming builds a new descriptor. Any
      // other descriptor is only re-keyed, and its Name then differs from its dictionary key.
      if (property is ObservableShadowProperty)
      {
        var owner = GetPropertyOwner(property);
        // The new descriptor must exist before re-siting, so the component's ItemSite refers to
        // the renamed descriptor.
        var newProperty = new ObservableShadowProperty(this, ((ObservableShadowProperty) property).Descriptor, newName, property.DisplayName);
        var component = property.GetValue(owner) as IComponentInternal;
        if (component != null)
        {
          component.Site = new ItemSite(this, component as IComponent, newProperty);
        }
        _shadowProperties.Remove(property.Name);
        _shadowProperties[newName] = newProperty;
        // The owner moves to the new descriptor. Without this, GetPropertyOwner on the new
        // descriptor would fall back to this designer.
        _shadowPropertyOwners.Remove(property);
        _shadowPropertyOwners[newProperty] = owner;
      }
      else
      {
        _shadowProperties.Remove(property.Name);
        _shadowProperties[newName] = property;
      }
    }

    /// <summary>
    /// Removes property for specified propertyName.
    /// </summary>
    /// <param name="propertyName">Name of the property to remove.</param>
    protected void RemoveProperty(string propertyName)
    {
      PropertyDescriptor propertyDescriptor;
      // An unknown name is a no-op.
      if (!_shadowProperties.TryGetValue(propertyName, out propertyDescriptor))
      {
        return;
      }

      _shadowPropertyOwners.Remove(propertyDescriptor);
      _shadowProperties.Remove(propertyName);
    }

    /// <summary>
    /// Grabs the specified properties from the owner of this item
    /// and adds them to the set of properties that property grid uses.
    /// </summary>
    /// <typeparam name="T">Type which contains the corresponding properties.</typeparam>
    /// <param name="owner">The owner object.</param>
    /// <param name="category">CategoryAttribute to apply to all properties.</param>
    /// <param name="properties">Expressions which define the properties of type T to be added for editing.</param>
    protected void AddPropertiesInternal<T>(T owner, CategoryAttribute category, Expression<Func<T, object>>[] properties)
    {
      if (properties == null || properties.Length == 0)
      {
        throw new ArgumentException("action");
      }

      // A null category adds nothing, so each property keeps whatever category
      // CreateShadowProperty derives.
      var attributes = category != null ? new Attribute[] {category} : new Attribute[0];

      // Null entries are skipped, but a null or empty array throws.
      foreach (Expression<Func<T, object>> propertyWithName in properties.Where(a => a != null))
      {
        AddProperty(owner, propertyWithName, attributes);
      }
    }

    /// <summary>
    /// Adds the specified properties to the set of properties that property grid uses.
    /// </summary>
    /// <typeparam name="T">Type which contains the corresponding properties.</typeparam>
    /// <param name="owner">The owner object.</param>
    /// <param name="category">CategoryAttribute to apply to all properties.</param>
    /// <param name="properties">Expressions which define the properties of type T to be added for editing.</param>
    protected void AddProperties<T>(T owner, CategoryAttribute category, params Expression<Func<T, object>>[] properties)
    {
      AddPropertiesInternal(owner, category, properties);
    }

    /// <summary>
    /// Adds the specified properties to the set of properties that property grid uses.
    /// </summary>
    /// <typeparam name="T">Type which contains the corresponding properties.</typeparam>
    /// <param name="owner">The owner object.</param>
    /// <param name="properties">Expressions which define the properties of type T to be added for editing.</param>
    protected void AddProperties<T>(T owner, params Expression<Func<T, object>>[] properties)
    {
      AddPropertiesInternal(owner, null, properties);
    }

    /// <summary>
    /// Retrieves shadow property and changes its attributes.
    /// </summary>
    /// <param name="property">Shadow property to retrieve.</param>
    /// <param name="newAttributes">Attributes to set.</param>
    /// <returns>A new instance of ShadowProperty.</returns>
    protected ShadowProperty ChangePropertyAttributes(ObservableShadowProperty property, params Attribute[] newAttributes)
    {
      // Attributes are replaced by exact runtime type: any existing attribute whose GetType()
      // equals a new one's is dropped, then all new ones are appended. For example, an existing
      // BrowsableAttribute(true) plus a new BrowsableAttribute(false) leaves only the false one.
      // Subclasses of a given attribute type are not matched.
      var attributes = property.Attributes.Cast<Attribute>().ToList();
      foreach (Attribute newAttribute in newAttributes)
      {
        var type = newAttribute.GetType();
        foreach (Attribute attrWithType in attributes.Where(a => a.GetType() == type).ToArray())
        {
          attributes.Remove(attrWithType);
        }
      }
      attributes.AddRange(newAttributes);

      var owner = GetPropertyOwner(property);
      // A null prefix makes CreateShadowProperty use the owner type name for resource lookups. The
      // passed attributes override derived ones of the same type.
      var shadowProperty = CreateShadowProperty(owner, null, property.Name, attributes.ToArray());
      // The current value is read through the old descriptor and re-sited under the new one. The
      // type check still uses the old descriptor's property type.
      SetSite(property, () => property.GetValue(owner) as IComponentInternal, shadowProperty);

      // The old descriptor leaves both maps before its replacement is added under the same name,
      // so the entry is swapped in place.
      _shadowProperties.Remove(property.Name);
      _shadowPropertyOwners.Remove(property);

      _shadowProperties[shadowProperty.Name] = shadowProperty;
      _shadowPropertyOwners[shadowProperty] = owner;

      return shadowProperty;
    }

    internal ShadowProperty AddProperty<T>(T owner, Expression<Func<T, object>> propertyExpression, params Attribute[] attributes)
    {
      return AddProperty(owner, propertyExpression, null, attributes);
    }

    /// <summary>
    /// Adds property to the set of properties to be used by PropertyGrid.
    /// </summary>
    /// <typeparam name="T">Type which contains the corresponding property.</typeparam>
    /// <param name="owner">The owner object.</param>
    /// <param name="propertyExpression">Expression which define the property of type T to be added for editing.</param>
    /// <param name="propertyPrefix">Prefix string for string resources.</param>
    /// <param name="attributes">Additional attributes for the shadow property.</param>
    protected ShadowProperty AddProperty<T>(T owner, Expression<Func<T, object>> propertyExpression, string propertyPrefix, params Attribute[] attributes)
    {
      // Only the member name is used; the value is later read through the cached compiled getter.
      var propName = GetMemberInfo(propertyExpression).Member.Name;
      var shadow = AddShadowProperty(owner, propertyPrefix, propName, attributes);
      // Registering the owner makes the grid read and write the value on the owner, not on this
      // designer.
      _shadowPropertyOwners[shadow] = owner;
      // The getter is compiled once per owner type and expression text, and SetSite invokes it
      // only for component-typed properties.
      SetSite(shadow, () => Getters.Resolve(owner.GetType(), propertyExpression)(owner) as IComponentInternal);
      return shadow;
    }

    /// <summary>
    /// Adds property to the set of properties to be used by PropertyGrid.
    /// </summary>
    /// <typeparam name="T">Type which contains the owner object.</typeparam>
    /// <param name="owner">The owner object.</param>
    /// <param name="propertyName">The property name to add.</param>
    /// <param name="propertyValue">The property value to be added.</param>
    /// <param name="propertyPrefix">Prefix string for string resources.</param>
    /// <param name="attributes">Additional attributes for the shadow property.</param>
    protected ShadowProperty AddProperty<T>(T owner, string propertyName, object propertyValue, string propertyPrefix, params Attribute[] attributes)
    {
      var shadow = AddShadowProperty(owner, propertyPrefix, propertyName, attributes);
      _shadowPropertyOwners[shadow] = owner;
      // The value captured at registration is sited, not whatever the owner property holds later.
      SetSite(shadow, () => propertyValue as IComponentInternal);
      return shadow;
    }

    /// <summary>
    /// Updates property value.
    /// </summary>
    /// <typeparam name="T">Type which contains the owner object.</typeparam>
    /// <param name="owner">The owner object.</param>
    /// <param name="property">The property name to add.</param>
    /// <param name="propertyValue">The property value to be added.</param>
    protected ShadowProperty UpdateProperty<T>(T owner, ShadowProperty property, object propertyValue)
    {
      // The property must already be registered under its Name, otherwise the indexer throws
      // KeyNotFoundException. The site uses the registered descriptor, which may be a different
      // instance from the one passed in.
      var propertyDescriptor = _shadowProperties[property.Name];
      property.SetValue(owner, propertyValue);
      SetSite(propertyDescriptor, () => propertyValue as IComponentInternal);
      return property;
    }

    /// <summary>
    /// Sets site for given object instance.
    /// </summary>
    /// <param name="shadowProperty">Shadow property for which site is set.</param>
    /// <param name="getComponent">Component for which site is created.</param>
    /// <param name="newProperty">Override existing property descriptor used for site creation.</param>
    protected void SetSite(PropertyDescriptor shadowProperty, Func<IComponentInternal> getComponent, PropertyDescriptor newProperty = null)
    {
      // Only component-typed properties get a site. IsSubclassOf is false for
      // ExpandableStyleDesigner itself, so only types derived from it are excluded.
      if (typeof (IComponentInternal).IsAssignableFrom(shadowProperty.PropertyType) &&
          !shadowProperty.PropertyType.IsSubclassOf(typeof (ExpandableStyleDesigner)))
      {
        // The getter runs only after the type check passes, so values of non-component properties
        // are never read here.
        var component = getComponent();
        if (component != null)
        {
          // newProperty lets a caller site the value under a replacement descriptor while the type
          // check uses the existing one.
          component.Site = new ItemSite(this, component as IComponent, newProperty ?? shadowProperty);
        }
      }
    }

    /// <summary>
    /// Gets a property expression (like "obj => obj.Property") and returns corresponding property.
    /// </summary>
    /// <param name="method">PropertyExpression (e.g. "obj => obj.Property").</param>
    protected static MemberExpression GetMemberInfo(Expression method)
    {
      var lambda = method as LambdaExpression;
      if (lambda == null)
      {
        // Any argument that is not a lambda, including null, ends up here.
        throw new ArgumentNullException("method");
      }

      MemberExpression memberExpr = null;

      // A value-typed member boxed to object shows up as a Convert node around the member access,
      // e.g. x => x.Visible. A chained access like x => x.Style.Color yields the last member,
      // Color.
      if (lambda.Body.NodeType == ExpressionType.Convert)
      {
        memberExpr = ((UnaryExpression)lambda.Body).Operand as MemberExpression;
      }
      else if (lambda.Body.NodeType == ExpressionType.MemberAccess)
      {
        memberExpr = lambda.Body as MemberExpression;
      }

      if (memberExpr == null)
      {
        throw new ArgumentException("method");
      }

      return memberExpr;
    }

    protected static class Getters
    {
      private static readonly object LockObject = new object();
      private static readonly Dictionary<GetterKey, object> GettersCache = new Dictionary<GetterKey, object>();

      public static Func<T, object> Resolve<T>(Type ownerType, Expression<Func<T, object>> propertyExpression)
      {
        // The key is the owner's runtime type, the delegate type and the expression text. Lambdas
        // with identical text share one compiled delegate, while "x => x.Width" and "y => y.Width"
        // are separate entries because the parameter name is part of the text.
        var key = new GetterKey(ownerType, typeof (Func<T, object>), propertyExpression.ToString());
        if (GettersCache.ContainsKey(key))
        {
          return GettersCache[key] as Func<T, object>;
        }

        // The key is checked again under the lock, so concurrent callers compile a key at most
        // once and never Add a duplicate.
        lock (LockObject)
        {
          if (GettersCache.ContainsKey(key))
          {
            return GettersCache[key] as Func<T, object>;
          }

          var getter = propertyExpression.Compile();

          GettersCache.Add(key, getter);

          return getter;
        }
      }

      private class GetterKey
      {
        private readonly Type _ownerType;
        private readonly Type _funcType;
        private readonly string _expression;

        public GetterKey(Type ownerType, Type funcType, string expression)
        { 
          _ownerType = ownerType;
          _funcType = funcType;
          _expression = expression;
        }

        public override bool Equals(object obj)
        {
          var other = obj as GetterKey;
          return other != null && 
            _ownerType == other._ownerType &&
            _funcType == other._funcType &&
            _expression.Equals(other._expression);
        }

        public override int GetHashCode()
        {
          return _ownerType.GetHashCode() ^ _funcType.GetHashCode() ^ _expression.GetHashCode();
        }
      }
    }

    protected static class Attributes
    {
      /// <summary>
      /// Caches are keyed by the closed AttributeCacheBase type, i.e. by the pair (key type,
      /// attribute type). DefaultValueAttribute appears twice: keyed by a plain value it builds a
      /// new attribute, keyed by a PropertyInfo it reads the one declared on the property.
      /// </summary>
      private static readonly Dictionary<Type, object> CacheItems = new Dictionary<Type, object>
      {
        {
          typeof (AttributeCacheBase<Type, EditorAttribute>),
          new AttributeCache<Type, EditorAttribute>(x => new EditorAttribute(x, typeof (UITypeEditor)))
        }, {
          typeof (AttributeCacheBase<Type, TypeConverterAttribute>),
          new AttributeCache<Type, TypeConverterAttribute>(x => new TypeConverterAttribute(x))
        }, {
          typeof (AttributeCacheBase<Type, ExpressionBaseTypeAttribute>),
          new AttributeCache<Type, ExpressionBaseTypeAttribute>(x => new ExpressionBaseTypeAttribute(x))
        }, {
          typeof (AttributeCacheBase<object, DefaultValueAttribute>),
          new AttributeCache<object, DefaultValueAttribute>(x => new DefaultValueAttribute(x))
        }, {
          typeof (AttributeCacheBase<IDictionary<string, ExpressionInfo>, StandardExpressionsAttribute>),
          new AttributeCache<IDictionary<string, ExpressionInfo>, StandardExpressionsAttribute>(x => new StandardExpressionsAttribute(x))
        }, {
          typeof (AttributeCacheBase<bool, BrowsableAttribute>),
          new AttributeCache<bool, BrowsableAttribute>(x => new BrowsableAttribute(x))
        }, {
          typeof (AttributeCacheBase<bool, ExpressionEditorAttribute>),
          new AttributeCache<bool, ExpressionEditorAttribute>(x => new ExpressionEditorAttribute(x))
        }, {
          typeof (AttributeCacheBase<bool[], ExpressionEditorAttribute>),
          new MultiKeyAttributeCache<bool[], ExpressionEditorAttribute>(x => new ExpressionEditorAttribute(x[0], x[1]))
        }, {
          typeof (AttributeCacheBase<RefreshProperties, RefreshPropertiesAttribute>),
          new AttributeCache<RefreshProperties, RefreshPropertiesAttribute>(x => new RefreshPropertiesAttribute(x))
        }, {
          typeof (AttributeCacheBase<Type[], ImageVisualizerAttribute>),
          new MultiKeyAttributeCache<Type[], ImageVisualizerAttribute>(x => new ImageVisualizerAttribute(x))
        }, {
          typeof (AttributeCacheBase<Type[], ColorVisualizerAttribute>),
          new MultiKeyAttributeCache<Type[], ColorVisualizerAttribute>(x => new ColorVisualizerAttribute(x))
        }, {
          typeof (AttributeCacheBase<string, DefaultLengthUnitAttribute>),
          new AttributeCache<string, DefaultLengthUnitAttribute>(x => new DefaultLengthUnitAttribute(x))
        }, {
          typeof (AttributeCacheBase<int[], ValidatorAttribute>),
          new MultiKeyAttributeCache<int[], ValidatorAttribute>(x => ValidatorAttribute.Int(x[0], x[1]))
        }, {
          typeof (AttributeCacheBase<string, DescriptionAttribute>),
          new AttributeCache<string, DescriptionAttribute>(x => new DescriptionAttribute(x))
        }, {
          typeof (AttributeCacheBase<PropertyInfo, DefaultValueAttribute>),
          new AttributeCache<PropertyInfo, DefaultValueAttribute>(x => x.GetCustomAttributes(typeof (DefaultValueAttribute), false).Cast<DefaultValueAttribute>().FirstOrDefault())
        }, {
          typeof (AttributeCacheBase<PropertyInfo, ExpressionBaseTypeAttribute>),
          new AttributeCache<PropertyInfo, ExpressionBaseTypeAttribute>(x => x.GetCustomAttributes(typeof (ExpressionBaseTypeAttribute), false).Cast<ExpressionBaseTypeAttribute>().FirstOrDefault())
        }
      };
      
      private abstract class AttributeCacheBase<TKey, TAttribute>
        where TAttribute : Attribute
      {
        public abstract TAttribute GetAttribute(TKey key);
      }

      private class AttributeCache<TKey, TAttribute> : AttributeCacheBase<TKey, TAttribute>
        where TAttribute : Attribute
      {
        private readonly Func<TKey, TAttribute> _attributeCtr;
        private readonly object _lockObject = new object();
        private readonly Dictionary<TKey, TAttribute> _attributes = new Dictionary<TKey, TAttribute>();

        public AttributeCache(Func<TKey, TAttribute> attributeCtr)
        {
          _attributeCtr = attributeCtr;
        }

        public override TAttribute GetAttribute(TKey key)
        {
          if (_attributes.ContainsKey(key))
          {
            return _attributes[key];
          }

          lock (_lockObject)
          {
            if (_attributes.ContainsKey(key))
            {
              return _attributes[key];
            }

            var attr = _attributeCtr(key);
            _attributes.Add(key, attr);
            return attr;
          }
        }
      }

      /// <summary>
      /// Arrays compare by reference, so array keys are wrapped to compare element by element. Two
      /// separate new bool[] {true, false} therefore hit the same cached attribute.
      /// </summary>
      private class MultiKeyAttributeCache<TKey, TAttribute> : AttributeCacheBase<TKey, TAttribute>
        where TKey : class
        where TAttribute : Attribute
      {                                            
        private readonly AttributeCache<ArrayKey, TAttribute> _attributeCache;

        public MultiKeyAttributeCache(Func<TKey, TAttribute> attributeCtr)
        {
          _attributeCache = new AttributeCache<ArrayKey, TAttribute>(x => attributeCtr(x.Array));
        }

        public override TAttribute GetAttribute(TKey key)
        {
          return _attributeCache.GetAttribute(new ArrayKey(key));
        }

        private class ArrayKey
        {
          private readonly Array _array;

          public TKey Array
          {
            get { return _array as TKey; }
          }

          public ArrayKey(TKey key) 
          {
            _array = key as Array;
            if (_array == null)
            {
              throw new ArgumentNullException("key");
            }
          }

          public override bool Equals(object obj)
          {
            var other = obj as ArrayKey;
            Array otherArr = other != null ? other.Array as Array : null;

            if (otherArr == null || otherArr.Length != _array.Length)
            {
              return false;
            }
            for (int i = 0; i < _array.Length; i++)
            {
              if (!_array.GetValue(i).Equals(otherArr.GetValue(i)))
              {
                return false;
              }
            }
            return true;
          }
          public override int GetHashCode()
          {
            // The hash is the XOR of the element hashes, so element order is ignored: {true,
            // false} and {false, true} share a hash and only Equals tells them apart. Two equal
            // ints cancel out, so {5, 5} hashes to 0.
            var result = 0;
            foreach (var o in _array)
            {
              result = result ^ o.GetHashCode();
            }
            return result;
          }
        }
      }

      public static TAttribute Get<TKey, TAttribute>(TKey key)
        where TAttribute : Attribute
      {
        // A (key type, attribute type) pair that is not listed above yields null instead of
        // throwing.
        if (!CacheItems.ContainsKey(typeof (AttributeCacheBase<TKey, TAttribute>)))
        {
          return null;
        }

        var cache = CacheItems[typeof (AttributeCacheBase<TKey, TAttribute>)] as AttributeCacheBase<TKey, TAttribute>;
        if (cache == null)
        {
          return null;
        }

        return cache.GetAttribute(key);
      }

      public static TAttribute Get<TAttribute>(Type key = null)
        where TAttribute : Attribute
      {
        // With no key, the attribute type itself is the key. Callers usually pass the converter or
        // editor type, e.g. Get<EditorAttribute>(typeof(X)) gives EditorAttribute(X,
        // UITypeEditor).
        return Get<Type, TAttribute>(key ?? typeof(TAttribute));
      }
    }

    protected ShadowProperty AddShadowProperty<T>(T owner, string propertyPrefix, string propertyName, params Attribute[] customAttributes)
    {
      // An existing name is overwritten. The owner map is left to the callers.
      var shadow = CreateShadowProperty(owner, propertyPrefix, propertyName, customAttributes);
      _shadowProperties[propertyName] = shadow;
      return shadow;
    }

    protected ShadowProperty CreateShadowProperty<T>(T owner, string propertyPrefix, string propertyName, Attribute[] customAttributes)
    {
      // The runtime type is preferred so properties declared on a derived owner are found; a null
      // owner falls back to T. The property must be public on that type, otherwise GetProperty
      // returns null and the next member access throws.
      var ownerType = !Equals(owner, default(T)) ? owner.GetType() : typeof (T);
      var propertyType = ownerType.GetProperty(propertyName).PropertyType;

      if (string.IsNullOrEmpty(propertyPrefix))
      {
        // With owner type TextBox, the lookups become "TextBox_Value_Description" and
        // "TextBox_Value_DisplayName".
        propertyPrefix = ownerType.Name.Replace(".", "_");
      }

      // typeof(T) is passed as the creator, so the creator-specific rules below match on the
      // static type argument, not on the runtime owner type.
      var attributes = GetPropertyAttributes(ownerType, typeof (T), propertyPrefix, propertyName, customAttributes);
      // Custom attributes win over derived ones of the same exact type.
      foreach (var customAttributesAttribute in customAttributes)
      {
        var type = customAttributesAttribute.GetType();
        foreach (var attribute in attributes.Where(a => a.GetType() == type).ToArray())
        {
          attributes.Remove(attribute);
        }
      }
      attributes.AddRange(customAttributes);

      var displayName = ResolveDisplayName(propertyPrefix, propertyName, customAttributes);
      var shadowProperty = TypeDescriptor.CreateProperty(ownerType, propertyName, propertyType, attributes.ToArray());
      
      return new ObservableShadowProperty(this, shadowProperty, propertyName, displayName);
    }

    private static string ResolveDescription(string propertyPrefix, string propertyName)
    {
      //Checks if there is a resource for a description like: Image_Sizing_Description
      string searchId = propertyPrefix + "_" + propertyName + "_Description";
      // A lookup that returns its own id is treated as missing. The fallback id is e.g.
      // "PropertySizingDescription"; an empty result means no DescriptionAttribute is added.
      string description = Resources.Ddr.Resources.GetString(searchId);
      if (!string.IsNullOrEmpty(description) && description != searchId)
      {
        return description;
      }

      //If there's no resource, then check for default resource id like: Property[PropertyName]Description" 
      //For example: PropertySizingDescription
      searchId = "Property" + propertyName + "Description";
      description = Resources.Ddr.Resources.GetString(searchId);
      if (!string.IsNullOrEmpty(description) && description != searchId)
      {
        return description;
      }

      return string.Empty;
    }

    private static string ResolveDisplayName(string propertyPrefix, string propertyName, Attribute[] attributes)
    {
      //To check if there's a DisplayNameAttribute specified.
      //If it's not the dynamically added one, then use its value as PropertyGrid's display name.
      var setAttribute = attributes.OfType<DisplayNameAttribute>().FirstOrDefault();
      // A non-empty DisplayNameAttribute beats the resources. The fallback chain ends with the raw
      // property name.
      if (setAttribute != null && !string.IsNullOrEmpty(setAttribute.DisplayName))
      {
        return setAttribute.DisplayName;
      }

      //Check if there is a resource for a display name like: Image_Sizing_DisplayName
      string searchId = propertyPrefix + "_" + propertyName + "_DisplayName";
      string resource = Resources.Ddr.Resources.GetString(searchId);
      if (!string.IsNullOrEmpty(resource) && resource != searchId)
      {
        return resource;
      }

      //Check if there's default resource id like: Property[PropertyName]
      //For example: PropertySizing
      searchId = "Property" + propertyName;
      resource = Resources.Ddr.Resources.GetString(searchId);
      if (!string.IsNullOrEmpty(resource) && resource != searchId)
      {
        return resource;
      }

      return propertyName;
    }

    private static bool IsDesignCollection(Type type)
    {
      while (type != null)
      {
        // Base types are walked, so classes derived from a closed DesignCollection<,> also get the
        // collection editor.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof (DesignCollection<,>))
        {
          return true;
        }
        type = type.BaseType;
      }

      return false;
    }

    private static List<Attribute> GetPropertyAttributes(Type ownerType, Type creatorType, string propertyPrefix, string propertyName, Attribute[] customAttributes)
    {
      var propertyInfo = ownerType.GetProperty(propertyName);
      var propertyType = propertyInfo.PropertyType;

      var attributes = new List<Attribute>();
      // The declared default is looked up once per PropertyInfo and cached.
      object defaultValue = Attributes.Get<PropertyInfo, DefaultValueAttribute>(propertyInfo)?.Value; 
      Type typeConverter = null;

      // For style-like creators, ExpressionInfo properties get a default (falling back to
      // "Inherit") and no type converter from here. ImageSource on BackgroundImageDesigner without
      // a declared default gets Inherited. All other properties get a converter.
      if (creatorType == typeof(Style) || creatorType == typeof(StyleDesigner) || creatorType == typeof(BackgroundImageDesigner) ||
        creatorType == typeof (PaddingDesigner) || creatorType == typeof(FontDesigner) || creatorType == typeof(BorderColorDesigner) ||
        creatorType == typeof(BorderStyleDesigner) || creatorType == typeof(BorderWidthDesigner))
      {
        if (propertyType == typeof(ExpressionInfo))
        {
          if (defaultValue == null)
          {
            defaultValue = "Inherit";
          }
          if (!(defaultValue is ExpressionInfo))
          {
            // Non-ExpressionInfo defaults are converted through their text, e.g. an enum default
            // becomes its member name.
            defaultValue = ExpressionInfo.FromString(defaultValue.ToString());
          }
        }
        else
        if (defaultValue == null && creatorType == typeof(BackgroundImageDesigner) && propertyType == typeof(ImageSource))
        {
          defaultValue = ImageSource.Inherited;
        }
        else
        {
          typeConverter = GetPropertyTypeConverter(propertyInfo, customAttributes);
        }
      }
      else
      {
        typeConverter = GetPropertyTypeConverter(propertyInfo, customAttributes);
      }

      // The editor is chosen regardless of the style branch above.
      var editorType = GetPropertyEditorType(creatorType, propertyInfo, customAttributes);

      if (typeConverter != null)
      {
        attributes.Add(Attributes.Get<TypeConverterAttribute>(typeConverter));
      }

      if (editorType != null)
      {
        attributes.Add(Attributes.Get<EditorAttribute>(editorType));
      }

      if (defaultValue != null)
      {
        attributes.Add(Attributes.Get<object, DefaultValueAttribute>(defaultValue));
      }

      var description = ResolveDescription(propertyPrefix, propertyName);
      if (!string.IsNullOrEmpty(description))
      {
        attributes.Add(Attributes.Get<string, DescriptionAttribute>(description));
      }

      return attributes;
    }

    private static Type GetPropertyTypeConverter(PropertyInfo propertyInfo, Attribute[] customAttributes)
    {
      var type = propertyInfo.PropertyType;

      if (type == typeof(ExpressionInfo))
      {
        // An ExpressionBaseTypeAttribute declared on the property wins over one passed in. With
        // neither, the base type is string.
        var attr = Attributes.Get<PropertyInfo, ExpressionBaseTypeAttribute>(propertyInfo) ?? customAttributes.OfType<ExpressionBaseTypeAttribute>().FirstOrDefault();
        var baseType =  attr != null ? attr.BaseType : typeof(string);

        if (baseType == typeof(Color))
        {
          return typeof(ColorTransparentExpressionInfoConverter);
        }

        if (baseType.IsEnum)
        {
          return typeof(EnumExpressionInfoConverter);
        }

        if (baseType == typeof(bool))
        {
          return typeof(BooleanExpressionInfoConverter);
        }

        if (baseType == typeof(Length))
        {
          return typeof(LengthExpressionInfoConverter);
        }

        if (baseType == typeof(int))
        {
          return typeof(IntegerExpressionInfoConverter);
        }

        if (baseType == typeof(double))
        {
          return typeof(DoubleExpressionInfoConverter);
        }

        // Any base type not listed above, including string, gets the string converter.
        return typeof(StringExpressionInfoConverter);
      }

      if (type == typeof (Length))
      {
        return typeof (LengthConverter);
      }

      // Nested designers are shown as expandable rows.
      if (typeof (ItemDesignerBase).IsAssignableFrom(type))
      {
        return typeof (ExpandableObjectConverter);
      }

      return null;
    }

    private static Type GetPropertyEditorType(Type creatorType, PropertyInfo propertyInfo, Attribute[] customAttributes)
    {
      var type = propertyInfo.PropertyType;

      if (type == typeof(ExpressionInfo))
      {
        var attr = Attributes.Get<PropertyInfo, ExpressionBaseTypeAttribute>(propertyInfo) ?? customAttributes.OfType<ExpressionBaseTypeAttribute>().FirstOrDefault();
        var baseType = attr != null ? attr.BaseType : typeof(string);
        // This creator list differs from the one in GetPropertyAttributes: StyleSheetDesigner is
        // included here, and the Background, Padding, Font and Border designers are not.
        if (creatorType == typeof(Style) || creatorType == typeof(StyleDesigner) || creatorType == typeof(StyleSheetDesigner))
        {
          return baseType == typeof(Color) ? typeof(StyleColorTypeEditor) : typeof(StyleExpressionInfoTypeEditor);
        }
        return baseType == typeof(Color) ? typeof(Editors.ColorEditor.ColorTypeEditor) : typeof(ExpressionInfoUITypeEditor);
      }

      if (IsDesignCollection(type))
      {
        return typeof(CollectionTypeEditor);
      }

      if (typeof(IWizardProvider).IsAssignableFrom(type))
      {
        return typeof(SmartPanelUITypeEditor);
      }

      return null;
    }

    private void AddForeignProperties<T>(T item, IEnumerable<PropertyDescriptor> properties)
      where T : ItemDesignerBase
    {
      foreach (var propertyDescriptor in properties)
      {
        var observableProperty = propertyDescriptor as ObservableShadowProperty;
        if (observableProperty != null)
        {
          // The descriptor instance is shared with the source item, so from here on its
          // NotifyTarget is this designer for both of them.
          observableProperty.NotifyTarget = this;
        }

        _shadowProperties[propertyDescriptor.Name] = propertyDescriptor;
        var typeDescriptor = (ICustomTypeDescriptor)item;
        // The owner is resolved through the source item, so grabbed values are still read and
        // written on the item's underlying objects, not on this designer.
        _shadowPropertyOwners[propertyDescriptor] = typeDescriptor != null ? typeDescriptor.GetPropertyOwner(propertyDescriptor) : item;
      }
    }

    /// <summary>
    /// Grabs all properties from specified item.
    /// </summary>
    /// <typeparam name="T">Type of the specified ItemDesignerBase object.</typeparam>
    /// <param name="item">ItemDesignerBase object to grab properties from.</param>
    protected void GrabProperties<T>(T item)
      where T : ItemDesignerBase
    {
      // An existing site is kept. Otherwise the item gets a site that resolves lazily to this
      // designer's current Site.
      item.Site = item.Site ?? new ItemSite(() => Site, this, item.GetComponentName());
      var properties = item.GetProperties().OfType<PropertyDescriptor>();
      AddForeignProperties(item, properties);
    }

    /// <summary>
    /// Grabs all properties from specified item with propertyNames.
    /// </summary>
    /// <typeparam name="T">Type of the specified ItemDesignerBase object.</typeparam>
    /// <param name="item">The ItemDesignerBase object to grab properties from.</param>
    /// <param name="propertyNames">Names of properties to grab.</param>
    protected void GrabProperties<T>(T item, params string[] propertyNames)
      where T : ItemDesignerBase
    {
      // Names with no matching property are ignored. Unlike the overload above, this one does not
      // give the item a site.
      var properties = item.GetProperties().OfType<PropertyDescriptor>().Where(d => propertyNames.Contains(d.Name));

      AddForeignProperties(item, properties);
    }

    /// <summary>
    /// Grabs all properties defined by lambda parameters from the specified item.
    /// </summary>
    /// <typeparam name="T">Type of the specified ItemDesignerBase object.</typeparam>
    /// <param name="item">The ItemDesignerBase object to grab properties from.</param>
    /// <param name="properties">List of lambda expressions defines name of the properties to grab.</param>
    protected void GrabProperties<T>(T item, params Expression<Func<T, object>>[] properties)
      where T : ItemDesignerBase
    {
      string[] propertyNames = properties.Select(m => GetMemberInfo(m).Member.Name).ToArray();
      GrabProperties(item, propertyNames);
    }

    /// <summary>
    /// Registers a default Style and adds styles to the shadow properties collection.
    /// </summary>
    /// <param name="owner">IComponent owner of the StyleDesigner.</param>
    /// <param name="style">Style object to create the StyleDesigner with.</param>
    /// <param name="styles">A list of styles to be added to shadow properties.</param>
    protected void RegisterStyles(IComponent owner, Style style, params Styles[] styles)
    {
      RegisterStyles(owner, new StyleDesigner(style), styles);
    }

    /// <summary>
    /// Registers a custom StyleDesigner and adds styles to the shadow properties collection.
    /// </summary>
    /// <param name="owner">IComponent owner of the StyleDesigner.</param>
    /// <param name="styleDesigner">Custom designer object to register.</param>
    /// <param name="styles">A list of styles to be added to shadow properties.</param>
    protected void RegisterStyles(IComponent owner, StyleDesigner styleDesigner, params Styles[] styles)
    {
      // Each Styles value's name must match a StyleDesigner property name to be grabbed.
      GrabProperties(styleDesigner, styles.Select(s => s.ToString()).ToArray());
      // The style designer is sited under the given owner with an empty name once its properties
      // are grabbed.
      styleDesigner.Site = new ItemSite(owner, styleDesigner, string.Empty);
    }

    /// <summary>
    /// Fires when this component is disposed.
    /// </summary>
    public event EventHandler Disposed;

    /// <summary>
    /// Gets or sets the System.ComponentModel.ISite for this component.
    /// </summary>
    public ISite Site
    {
      get { return _site; }
      set
      {
        _site = value;
        // SiteChanged is raised on every assignment, including null or the same site.
        OnSiteChanged();
      }

    }

    /// <summary>
    /// Determines whether SectionDesignerHost.OnComponentChanged is preformed.
    /// </summary>
    public virtual bool SkipComponentChanged { get { return false; } }

    /// <summary>
    /// Performs object clean up.
    /// </summary>
    public virtual void Dispose()
    {
      // Disposing only raises Disposed; nothing else is released here.
      if (Disposed != null)
      {
        Disposed(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Gets string representation of current instance.
    /// </summary>
    public override string ToString()
    {
      // Every instance renders as empty text wherever ToString is used for display.
      return String.Empty;
    }
  }
  /// <summary>
  /// Adds properties of the designer itself (the designer is their owner), as the map designers call them.
  /// </summary>
  internal static class ItemDesignerBaseExtensions
  {
    internal static ShadowProperty AddProperty<T>(this T designer, Expression<Func<T, object>> propertyExpression, params Attribute[] attributes) where T : ItemDesignerBase
    {
      return designer.AddProperty(designer, propertyExpression, attributes);
    }

    internal static void AddProperties<T>(this T designer, params Expression<Func<T, object>>[] properties) where T : ItemDesignerBase
    {
      foreach (var property in properties.Where(p => p != null))
      {
        designer.AddProperty(designer, property);
      }
    }
  }
}
