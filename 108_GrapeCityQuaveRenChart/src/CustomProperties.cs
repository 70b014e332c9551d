/*
 * Keeps a set of named, typed values that a property grid can show and edit, and builds cached
 * color palettes. CustomProperties exposes each value through ICustomTypeDescriptor as a
 * CustomPropertyDescriptor, and the value is stored inside that descriptor, not in the owner.
 * Every lookup first passes the name through PatchPropertyName, and adding, setting, cloning and
 * XML reading or writing all work on the descriptor collection. Setting a value checks its type
 * and an optional validator, then marks the descriptor's parent dirty. PaletteManager parses color
 * lists from resources once per palette, under a lock, and PaletteColorer cycles through them by
 * index.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Text;
using System.Linq;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	//----------------------------------------
	[Serializable]
	internal sealed class PaletteColorer
	{
		/// <summary>
		/// The parameterless constructor is private, so other code must supply a color array.
		/// </summary>
		PaletteColorer(){}

		public PaletteColorer(Color[] a)
		{
			colors = a;
		}

		/// <summary>
		/// The index wraps with modulo, so index 7 on a 5-color palette returns colors[2]; a
		/// negative index leaves a negative remainder and throws, and an empty array throws
		/// DivideByZeroException.
		/// </summary>
		public Color GetColor(int a)
		{
			return colors[a%colors.Length];
		}

		/// <summary>
		/// Holds the caller's array reference as given, so later changes to that array show up in
		/// returned colors.
		/// </summary>
		Color[] colors;
	}

	//----------------------------------------
	internal sealed class PaletteManager
	{
		/// <summary>
		/// Returns null for ColorPalette.None; any other palette is parsed on first request and the
		/// same colorer is returned afterwards. The lock on the type guards both the shared cache
		/// and the lazy ResourceManager.
		/// </summary>
		public static PaletteColorer GetColorer(ColorPalette colorPalette)
		{
			lock(typeof(PaletteManager))
			{
				if (colorPalette == ColorPalette.None)
					return null;

				// A Hashtable indexer returns null for a missing key, so a miss falls through to
				// building the colorer.
				PaletteColorer c = colorers[colorPalette] as PaletteColorer;
				
				if (c == null)
				{					
					// The ResourceManager is created on the first cache miss and reused for every
					// later palette.
					if (rm == null)
					{						
						string ns = typeof(PaletteManager).Namespace;
						System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
						rm = new System.Resources.ResourceManager(ns + ResourceStrings.dwz(29806),asm);						
					}
					// The resource text is split on ';' into entries of three comma-separated
					// integers, read as red, green and blue with the invariant culture; for
					// example "255,0,0;0,128,0" gives two colors. An entry with fewer than three
					// parts, an empty entry from a trailing ';', or a value outside 0 to 255
					// throws.
					String[] s = rm.GetString(ResourceStrings.dwz(29700) + colorPalette.ToString(), System.Globalization.CultureInfo.CurrentCulture).Split(new char[] { ';' });
			
					Color[] col = new Color[s.Length];
					for (int i=0;i < s.Length;++i) 
					{
						String[] sa = s[i].Split(new char[] { ',' });
						Color cc = Color.FromArgb(
							Int32.Parse(sa[0],System.Globalization.CultureInfo.InvariantCulture),
							Int32.Parse(sa[1],System.Globalization.CultureInfo.InvariantCulture),
							Int32.Parse(sa[2],System.Globalization.CultureInfo.InvariantCulture));
						col[i] = cc;						
					}
					c = new PaletteColorer(col);
					// The colorer is cached only after every entry parsed, so a failed parse
					// caches nothing and the next call tries again.
					colorers.Add(colorPalette,c);
				}
				return c;
			}
		}
		
		/// <summary>
		/// Shared by all callers and touched only inside the lock in GetColorer.
		/// </summary>
		private static System.Collections.Hashtable colorers = new System.Collections.Hashtable();
		private static System.Resources.ResourceManager rm = null;
	}
}

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// A collection of dynamic properties that is accessible to the property grid tool.
	/// </summary>
	[Serializable]	
	[TypeConverter(typeof(CustomPropertiesConverter))]
	public sealed class CustomProperties : Item, ICustomTypeDescriptor
	{
		/// <summary>
		/// Collects, once per process, the public instance properties that lack
		/// GraphXmlNonSerializableAttribute.
		/// </summary>
		static CustomProperties()
		{
			AllProperties = (from p in typeof(CustomProperties).GetProperties(BindingFlags.Instance | BindingFlags.Public)
							where Attribute.GetCustomAttribute(p, typeof(GraphXmlNonSerializableAttribute)) == null
							select p).ToArray();
		}

		/// <summary>
		/// Returns the array built by the static constructor; every call returns that same array
		/// instance.
		/// </summary>
		internal override PropertyInfo[] __n7251274eafa01bbf49e54d46(GraphXmlSerializationContext c)
		{
			return AllProperties;
		}

		private static readonly PropertyInfo[] AllProperties;

		internal const string NullValue = "(null)";

		//#########################################	
		//#	Clone()
		//#########################################	
		public override object Clone()
		{
			// The clone gets its own descriptor collection, so adding or removing properties on
			// one copy leaves the other alone. Each descriptor is cloned, which clones an
			// ICloneable value, and is then attached to the new owner.
			CustomProperties clone = (CustomProperties)base.Clone();
			
			clone._properties = new PropertyDescriptorCollection(new PropertyDescriptor[]{});
			foreach (PropertyDescriptor pr in GetProperties())
			{
				CustomPropertyDescriptor cpr = (CustomPropertyDescriptor)((CustomPropertyDescriptor) pr).Clone();
				clone._properties.Add(cpr);
				// Descriptor cloning clears the parent, so without this call the clone's
				// descriptors would report clean and pass no dirtiness upward.
				cpr.AttachParent(clone);
			}

			return clone;
		}

		//#########################################	
//#	Constructor doing initialization with an array of key-value pairs
//#########################################	
		public CustomProperties(KeyValuePair[] initialValues) : this()
		{
			// Each property is typed by the runtime type of its value, so a null Value throws at
			// GetType. A repeated key with the same type only replaces the validator before the
			// value is overwritten.
			foreach (KeyValuePair p in initialValues)
			{
				AddProperty(p.Key,p.Value.GetType(), p.Validator);
				this[p.Key] = p.Value;
			}
		}


		/// <summary>
		/// Always reports clean, whatever the descriptors set on their parent.
		/// </summary>
		protected override bool IsDirty 
		{
			get 
			{
				return false;
			}
		}
		//#########################################	
		//#	Constructor
		//#########################################	
		public CustomProperties() : base()
		{
			ResetDescriptors();
		}

		//#########################################	
		//#	Constructors reading an XML string
		//#########################################	
		public CustomProperties(string xml) : this(xml, null)
		{
		}

		/// <summary>
		/// With XmlResolver set to null, external references in the text are not fetched. Without a
		/// context, one for the FromXml direction is built over the loaded document.
		/// </summary>
		public CustomProperties(string xml, GraphXmlSerializationContext context) : this()
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(new StringReader(xml));
			// The root element is expected to be the properties element; a leading declaration
			// or comment node is skipped.
			ReadProperties(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		//#########################################	
//#	
		/// <summary>
		/// Creates property collection.
		/// </summary>
//#	
//#########################################	
		internal void ResetDescriptors()
		{
			// Values live inside the descriptors, so dropping the collection drops every value
			// with it.
			_properties = new PropertyDescriptorCollection(new PropertyDescriptor[]{});
		}

		//#########################################	
		//#	AddProperty()
		//#########################################	
		internal void AddProperty(string name, Type type, ICustomPropertyValueValidator validator)
		{
			if (_properties == null)
				ResetDescriptors();

			// For a known name with the same type, only the validator changes and the current
			// value stays. For a new name, a fresh descriptor is appended and attached.
			PatchPropertyName(ref name);
			CustomPropertyDescriptor p = new CustomPropertyDescriptor(name, type, validator);
			CustomPropertyDescriptor ept =	(CustomPropertyDescriptor)_properties[name];
			if (ept != null)
			{				
				if (ept.PropertyType == type)
				{
					ept.Validator = validator;
					return;
				}
				else
				{
					// A type change swaps the old descriptor for a new one and carries the value
					// over. A value that cannot be converted is dropped, leaving the new property
					// null. A validator rejection still propagates, and the old descriptor then
					// stays in place.
					PropertyDescriptorCollection col = new PropertyDescriptorCollection(new PropertyDescriptor[]{});
					// Builds the replacement collection without the old descriptor, so the retyped
					// property moves to the end of the order.
					foreach(PropertyDescriptor ppp in _properties)
					{
						if (ppp != ept)
							col.Add(ppp);
					}
					object val = ept.GetValue(this);

					if (val == null)
					{
						p.SetValue(this, null);

					}					
					else if (type.IsAssignableFrom(val.GetType()))
					{
						p.SetValue(this, val);
					}
					else
					{
						try
						{
							// For example, an int 5 retyped to double becomes 5.0, while the
							// string "abc" retyped to int raises FormatException, which is
							// swallowed and leaves the property null.
							p.SetValue(this, Convert.ChangeType(val, type,System.Globalization.CultureInfo.InvariantCulture));
						}
						catch (InvalidCastException)
						{
							//ignore
						}
						catch (FormatException)
						{
							//ignore
						}
						catch (OverflowException)
						{
							//ignore
						}
					}
					_properties = col;
				}
			}
			// The descriptor is attached only after it is in the collection; in the type-change
			// path the carried value was set while it had no parent, so that set marked nothing
			// dirty.
			_properties.Add(p);
			p.AttachParent(this);
		}

		//#########################################	
		//#	CountNotNullProperties()
		//#########################################	
		public int CountNotNullProperties()
		{
			if (_properties == null)
				return 0;

			int count = 0;
			foreach(PropertyDescriptor p in _properties)
			{
				// Counts values, not descriptors: a declared property holding null is not counted.
				if (p.GetValue(this) != null)
					count ++;
			}
			return count;
		}

		//#########################################	
		//#	RemoveNullProperties()
		//#########################################	
		internal void RemoveNullProperties()
		{
			if (_properties == null)
				ResetDescriptors();
			
			ArrayList properties = new ArrayList();
			// Keeps the non-null descriptors in their existing order and drops the rest, removing
			// those property names entirely.
			foreach(PropertyDescriptor p in _properties)
				if (p.GetValue(this) != null)
					properties.Add(p);
			_properties = new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
		}

		//#########################################	
		//#	HasProperty()
		//#########################################	
		internal bool HasProperty(string name)
		{
			PatchPropertyName(ref name);
			// True for a declared property even when its value is null.
			return _properties != null && _properties[name] != null;
		}

		//##################################################
		//#	PatchPropertyName()
		//##################################################
		private static void PatchPropertyName(ref string propertyName)
		{
			// Maps one specific name to another with a case-sensitive comparison, so both
			// spellings reach the same descriptor.
			if ( propertyName.Equals(ResourceStrings.dwz(29917)) ) 
				propertyName = ResourceStrings.dwz(29898);
		}
		//#########################################	
		//#	this[string] accessor
		//#########################################	
		public object this[string propertyName]
		{
			get
			{
				// An unknown name and a declared property holding null both return null here;
				// HasProperty tells them apart.
				if (_properties == null)
					return null;

				PatchPropertyName(ref propertyName);				
				PropertyDescriptor pd = _properties[propertyName];
				if (pd == null)
					return null;
				return pd.GetValue(this);

			}
			set
			{
				if (_properties == null)
					ResetDescriptors();

				PatchPropertyName(ref propertyName);
				PropertyDescriptor pd = _properties[propertyName];
				// An unknown name creates a property typed by the value's runtime type; null
				// cannot give a type, so it throws ArgumentException instead.
				if (pd == null)
				{
					if (value == null)
						throw new ArgumentException(ResourceStrings.dwz(29951),ResourceStrings.dwz(29880));
					AddProperty(propertyName, value.GetType(),null);
					pd = _properties[propertyName];
				}
				// For a declared property, the descriptor enforces its type and validator, so
				// writing a string into an int property throws InvalidCastException, while null
				// always clears it.
				pd.SetValue(this, value);
			}
		}
		
		//#########################################
		//#	ICustomTypeDescriptor Implementation
		//#########################################
		public String GetClassName() 
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public AttributeCollection GetAttributes() 
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public String GetComponentName() 
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter() 
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent() 
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}


		public PropertyDescriptor GetDefaultProperty() 
		{
			// The first descriptor in collection order, or null when there are none.
			PropertyDescriptorCollection pc = GetProperties();

			if(pc.Count > 0) 
				return pc[0];
			else
				return null;
		}

		public Object GetEditor(Type editorBaseType) 
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes) 
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents() 
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
		{
			// The attribute filter is ignored; every descriptor is returned.
			return GetProperties();
		}

		public PropertyDescriptorCollection GetProperties() 
		{
			if (_properties == null)
				ResetDescriptors();

			return _properties;
		}

		public Object GetPropertyOwner(PropertyDescriptor pd) 
		{
			// Descriptors ignore the component argument anyway, since each stores its own value.
			return this;
		}
		//#########################################
		//#	End ICustomTypeDescriptor
		//#########################################

		/// <summary>
		/// Gets the number of properties in collection.
		/// </summary>
		/// <returns></returns>
		public int GetPropertiesCount()
		{
			return this.GetProperties().Count;
		}


		/// <summary>
		/// Not serialized, so after binary deserialization it is null; that is why members check
		/// for null and call ResetDescriptors before use.
		/// </summary>
		[NonSerialized] PropertyDescriptorCollection _properties = null;
		PaletteColorer _paletteColorer = null;
		ColorPaletteHandler _colorPaletteHandler = null;

		internal PaletteColorer Colorer
		{
			get
			{
				return _paletteColorer;
			}
			set
			{
				_paletteColorer = value;
			}
		}
		//#########################################	
		internal ColorPaletteHandler PaletteHandler
		{
			get
			{
				return _colorPaletteHandler;
			}
			set
			{
				_colorPaletteHandler = value;
			}
		}

		internal PropertyDescriptorCollection PropertyDescriptors
		{
			get
			{
				if (_properties == null)
					ResetDescriptors();
				return _properties;
			}
		}

		//#########################################	
		//#	Equals()
		//#########################################	
		public override bool Equals(object obj)
		{
			CustomProperties p = obj as CustomProperties;
			if (p != null)
			{
				// Two sets compare equal only when both are empty of non-null values; any set with
				// a value is equal only to itself.
				if (this.CountNotNullProperties() == 0)
					return p.CountNotNullProperties() == 0;
				return ReferenceEquals(this, p);
			}

			// Objects that are not CustomProperties fall back to the base comparison.
			return base.Equals(obj);
		}

		//#########################################	
		//#	ToXml()
		//#########################################	
		internal override XmlNode ToXml( string nodeName, GraphXmlSerializationContext c )
		{
			// Writes one child per non-null value in collection order and tags each with the short
			// name of the value's runtime type. Null values are left out, so their property names
			// do not come back on reading.
			XmlElement ret = c.Doc.CreateElement(nodeName);
			if (_properties != null)
			{
				foreach(PropertyDescriptor cpr in _properties)
				{
					string name = cpr.Name;

					{
						object val = this[name];
						if (val != null)
						{						
							XmlNode child = XmlValueSerializer.dtp(val, name, c);
							((XmlElement)child).SetAttribute(ResourceStrings.dwz(29879), val.GetType().Name);
							ret.AppendChild(child);
						}
					}
				}
			}
			return ret;
		}

		//#########################################	
		//#	FromXml()
		//#########################################	
		internal override void FromXml( XmlNode propertiesNode, GraphXmlSerializationContext c )
		{			
			ReadProperties(propertiesNode, c);
        }

		//#########################################	
		//#	ReadProperties()
		//#########################################	
		private void ReadProperties( XmlNode propertiesNode, GraphXmlSerializationContext c )
		{
			// Child nodes are read in document order, and each name is patched first, so both
			// spellings reach the same descriptor.
			foreach (XmlNode node in propertiesNode.ChildNodes)
			{
				string name = node.Name;
				PatchPropertyName(ref name);
				PropertyDescriptor pd = _properties != null ? _properties[name] : null;
				if (pd != null)
				{
					object val = this[name];
					// The current value goes in by reference, so the reader may fill an existing
					// object in place rather than make a new one.
					XmlValueSerializer.dtq(ref val, node, pd.PropertyType, c);
					// The setter, with its type check, validator and parent attachment, is skipped
					// only when the result is the same non-array list instance that was filled in
					// place.
					if (!(val is IList) || val.GetType().IsArray || !ReferenceEquals(val, this[name]))
						this[name] = val;
				}
				else
				{
					object val = null;
					XmlAttribute typeAttribute = node.Attributes[ResourceStrings.dwz(29866)];
					// An unknown name must carry a type attribute; without it, reading stops with
					// InvalidOperationException naming the element.
					if (typeAttribute == null)
						throw new InvalidOperationException(ResourceStrings.dwz(29857) + name);
					Type type = XmlValueSerializer.dts(typeAttribute.Value);
					XmlValueSerializer.dtq(ref val, node, type, c);
					// The property is declared with the type named in the attribute before the
					// value is set, so the setter checks the value against that type.
					AddProperty(name, type, null);
					this[name] = val;
				}
			}
		}

		//#########################################	
		internal sealed class CustomPropertiesConverter : ExpandableObjectConverter
		{
			//#########################################	
			//#	CanConvertTo()
			//#########################################	
			public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType) 
			{
				// InstanceDescriptor support lets design-time serializers turn the object into
				// construction code.
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
					return true;
				return base.CanConvertTo(context, destinationType);
			}//	end CanConvertTo()
			
			//#########################################	
			//#	ConvertTo()
			//#########################################	
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) 
			{
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) 
				{
					return InstanceDescriptorFactory.afy(value, typeof(CustomProperties));
				}
				else if (destinationType == typeof(string))
				{
					// Both methods are looked up by name on the runtime type and called with no
					// arguments; their results fill the format string in the given culture.
					MethodInfo nameAccessor = value.GetType().GetMethod(ResourceStrings.dwz(30005));
					MethodInfo nameMutator = value.GetType().GetMethod(ResourceStrings.dwz(30170));

					return string.Format(culture, ResourceStrings.dwz(30159),
						nameAccessor.Invoke(value,new object[0]), nameMutator.Invoke(value,new object[0]));
				}

				return base.ConvertTo(context, culture, value, destinationType);

			}//	end ConvertTo()
			
			//#########################################	
			//#	CanConvertFrom()
			//#########################################	
			public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType) 
			{
				if (sourceType == typeof(string)) 
				{
					return true;
				}

				return base.CanConvertFrom(context, sourceType);
			}	//	end CanConvertFrom()

			//#########################################	
			//#	ConvertFrom()
			//#########################################	
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) 
			{
				String stringValue = value as String;
				if (stringValue != null)
				{
					// Only the empty string converts here, to a new empty set; any other string
					// goes to the base converter, which throws NotSupportedException.
					if (stringValue.Length == 0)
						return new CustomProperties();
				}
				return base.ConvertFrom(context, culture, value);

			}	//	end ConvertFrom()
		}//	end class CustomPropertiesConverter
		//#####################################################################
	}
}

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	//#########################################	
	//#	class CustomPropertyDescriptor
	//#########################################	
	internal sealed class CustomPropertyDescriptor : PropertyDescriptor, IGraphItem, ICloneable
	{
		/// <summary>
		/// Each descriptor holds the single value of its property itself; GetValue and SetValue
		/// never read or write the component they are given.
		/// </summary>
		private readonly Type _type;
		private object _value=null;
		private ICustomPropertyValueValidator _validator;
		private IGraphItem _parent;

		//#########################################	
		//#	CustomPropertyDescriptor()
		//#########################################	
		public CustomPropertyDescriptor( string name, Type type, ICustomPropertyValueValidator validator )
			: base(name, new Attribute[]{
			new TypeConverterAttribute(typeof(CustomPropertyDescriptor.DescriptorConverter)),
			new DefaultValueAttribute((string)null),
			new RefreshPropertiesAttribute(RefreshProperties.All)})
		{
			_type = type;
			_validator = validator;			
		}

		//#########################################	
		//#	PropertyType
		//#########################################	
		public override Type PropertyType 
		{
			get 
			{
				return _type;
			}
		}

		//#########################################	
		//#	IsReadOnly
		//#########################################	
		public override bool IsReadOnly 
		{
			get 
			{
				return false;
			}
		}

		//#########################################	
		//#	ComponentType
		//#########################################	
		public override Type ComponentType 
		{
			get 
			{
				return typeof(CustomProperties);
			}
		}
        
		public override string Category
		{
			get
			{
				// Every custom property is grouped under the same resource-defined category.
				return ResourceStrings.dwz(30064);
			}
		}

		//#########################################	
		//#	Description
		//#########################################	
		public override string Description 
		{
			get 
			{
				return string.Empty;
			}
		}

		//#########################################	
		//#	Validator
		//#########################################	
		public ICustomPropertyValueValidator Validator
		{
			get
			{
				return _validator;
			}
			set
			{
				_validator = value;
			}
		}

		//#########################################	
		//#	CanResetValue()
		//#########################################	
		public override bool CanResetValue(object component) 
		{
			// Reset is always allowed and simply clears the value, with no validator call and no
			// dirty marking.
			return true;
		}

		//#########################################	
		//#	GetValue()
		//#########################################	
		public override object GetValue(object component) 
		{
			return _value;			
		}

		//#########################################	
		//#	ResetValue()
		//#########################################	
		public override void ResetValue(object component) 
		{
			_value = null;
		}

		//#########################################	
		//#	SetValue()
		//#########################################	
		public override void SetValue(object component, object val) 
		{
			// Null skips both the type check and the validator. A non-null value must be
			// assignable to the declared type with no conversion, so an int into an object
			// property passes but an int into a double property throws.
			if (val != null)
			{
				if (!_type.IsAssignableFrom( val.GetType() ))
					throw new InvalidCastException(string.Format(System.Globalization.CultureInfo.CurrentCulture, ResourceStrings.dwz(30071),
						_type.ToString(), val.GetType().ToString()));
			}
			// The validator runs after the type check and before storing, so a rejection leaves
			// the old value in place.
			if (_validator != null && val != null)
				_validator.Validate(val);
			_value = val;
			// A value that is itself an IGraphItem is attached to this descriptor; any other value
			// marks this descriptor dirty, which reaches the parent only once one is attached.
			IGraphItem gi = val as IGraphItem;
			if (gi != null)
				gi.AttachParent(this);
			else
				((IGraphItem)this).IsDirty = true;
		}

		//#########################################	
		//#	ShouldSerializeValue()
		//#########################################	
		public override bool ShouldSerializeValue(object component) 
		{
			return true;
		}
        
		//#########################################	
		//#	Clone()
		//#########################################	
		public object Clone()
		{
			// The memberwise copy shares the type, the validator and the attachable flag; the
			// parent is cleared so the copy belongs to nobody until attached.
			CustomPropertyDescriptor clone = (CustomPropertyDescriptor)this.MemberwiseClone();
			clone._parent = null;

			object val = null;
			// ICloneable values are copied through their own Clone; any other value is shared by
			// reference between original and clone.
			ICloneable cloneable = _value as ICloneable;
			if (cloneable != null)
			{
				val = cloneable.Clone();
			}
			else
			{
				val = _value;
			}

			// The component is ignored, so null is fine; the type check and validator run again,
			// and with no parent the dirty marking goes nowhere.
			clone.SetValue(null, val);
			return clone;
		}

		#region IGraphItem implementation
		//#########################################	
		//#	IsDirty
		//#########################################	
		public bool IsDirty
		{
			get
			{ 
				// With no parent the descriptor always reports clean; otherwise it reports the
				// parent's state.
				return _parent != null && _parent.IsDirty;
			}
			set
			{	
				// Only true is passed upward; setting false changes nothing.
				if (value && _parent != null)
				{
					_parent.IsDirty = true;
				}
			}
		}
		bool _isAttachable = true;
		public bool IsAttachable
		{
			get
			{
				return _isAttachable;
			}
			set
			{
				_isAttachable = value;
			}
		}
		//#########################################	
		//#	AttachParent()
		//#########################################	
		public void AttachParent(IGraphItem parent)
		{
			// When attaching is turned off, the current parent stays; otherwise the new parent is
			// stored and immediately marked dirty.
			if (!_isAttachable)
				return;
			_parent = parent;
			((IGraphItem)this).IsDirty = true;
		}

		//#########################################	
		//#	Parent
		//#########################################	
		public IGraphItem Parent
		{
			get
			{
				return _parent;
			}
		}
		#endregion

		//#########################################	
		//#	class DescriptorConverter
		//#########################################	
		public sealed class DescriptorConverter : TypeConverter 
		{
			public DescriptorConverter()
			{}
			//#########################################	
			//#	ConvertTo()
			//#########################################	
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) 
			{
				// Without a context the property type is unknown, so the base converter handles
				// the value.
				if (context == null)
					return base.ConvertTo(context, culture, value, destinationType);

				// Null and the placeholder text both show as the placeholder; anything else uses
				// the converter of the property's declared type.
				if (destinationType == typeof(String) && value == null )
				{
					return ResourceStrings.dwz(30206);
				}
				else if (destinationType == typeof(String) && ResourceStrings.dwz(30206) == value as String)
				{
					return ResourceStrings.dwz(30206);
				}

				return TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType).ConvertTo(context, culture, value, destinationType);

			}	//	end ConvertTo()

			//#########################################	
			//#	CanConvertFrom()
			//#########################################	
			public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType) 
			{
				if (sourceType == typeof(String))
					return true;
				return base.CanConvertFrom(context, sourceType);

			}	//	end CanConvertFrom()

			//#########################################	
			//#	ConvertFrom()
			//#########################################	
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) 
			{				
				PropertyDescriptor pd = context.PropertyDescriptor;
				// The type match is exact, so an instance of a subclass still goes through the
				// type's converter.
				if (value != null && value.GetType() == pd.PropertyType)
					return value;

				// A string equal to this resource text becomes null, which clears the property.
				if (value as string == ResourceStrings.dwz(30185))
					return null;

				return TypeDescriptor.GetConverter(pd.PropertyType).ConvertFrom(context, culture, value);

			}	//	end ConvertFrom()

			//#########################################	
			//#	GetStandardValues()
			//#########################################
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
			{
				PropertyDescriptor pr = context.PropertyDescriptor;

				TypeConverter conv = TypeDescriptor.GetConverter((pr).PropertyType);
				ArrayList vv = new ArrayList();
				// Null always comes first, so the drop-down always offers clearing the value.
				vv.Add(null);
				if (conv.GetStandardValuesSupported(context))
				{					
					// Types whose converter lists values, such as enums or bool, add their full
					// list after null.
					vv.AddRange(conv.GetStandardValues(context));
				}	
				else
				{
					CustomPropertyDescriptor p = (CustomPropertyDescriptor)pr;
					if (p._validator == null)
					{
						// Without a validator, types other than string, int, float and double get
						// one default instance; a reference type needs a public parameterless
						// constructor for this.
						if (!(pr.PropertyType == typeof(String) || pr.PropertyType == typeof(int) || pr.PropertyType == typeof(float) || pr.PropertyType == typeof(double)))
							vv.Add(Activator.CreateInstance(pr.PropertyType));						
					}
					else
						vv.Add(Convert.ChangeType(p._validator.GetAnyValidValue(), pr.PropertyType,System.Globalization.CultureInfo.InvariantCulture));
				}
				return new TypeConverter.StandardValuesCollection(vv.ToArray());
			}

			//#########################################	
			//#	GetStandardValuesExclusive() 
			//#########################################	
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
			{
				// Not exclusive, so the user may type values that are not in the list.
				return false;
			}

			//#########################################	
			//#	GetStandardValuesSupported()
			//#########################################	
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
			{
				// Always supported, so the grid always shows a drop-down for custom properties.
				return true;
			}

			//#########################################	
			//#	GetProperties()
			//#########################################	
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
			{
				// A null value has nothing to expand; otherwise expansion follows the converter of
				// the declared type.
				if (value == null)
					return null;
				return TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType).GetProperties(context,value,attributes);
			}	//	end GetProperties()

			//#########################################	
			//#	GetPropertiesSupported()
			//#########################################	
			public override bool GetPropertiesSupported(ITypeDescriptorContext context) 
			{
				return TypeDescriptor.GetConverter(context.PropertyDescriptor.PropertyType).GetPropertiesSupported(context);
			}
		}//	end class DescriptorConverter
	}
//#####################################################################
}
