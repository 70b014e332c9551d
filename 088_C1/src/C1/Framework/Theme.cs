namespace C1.Framework
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Xml;
	using C1.Win;
	using C1.Win.Util;

	/// <summary>
	/// Represents a collection of <see cref="Style" /> objects, and an associated name.
	/// </summary>
	internal class Theme : KeyedCollection<string, Style>
	{
		#region Fields

		/// <summary>
		/// Filled once on first use and shared by every theme; the fill is not locked, so
		/// concurrent first calls may each build the array.
		/// </summary>
		private static PropertyInfo[] _styleProperties;

		private string _name = string.Empty;
		/// <summary>
		/// Images already seen during one read or write, so a repeated image is stored once and
		/// later uses point back to it by position.
		/// </summary>
		private List<Image> _images = new List<Image>();

		#endregion

		#region Constructors and initializers

		/// <summary>
		/// Creates a new instance of the <see cref="Theme" /> class with the specified name.
		/// </summary>
		/// <param name="name">The name of the theme.</param>
		public Theme(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Theme" /> class with an empty name.
		/// </summary>
		public Theme() : this(string.Empty)
		{
		}

		#endregion

		#region Instance members

		/// <summary>
		/// Gets or sets the name of the theme.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}


		/// <summary>
		/// Writes an array of themes to an xml file. 
		/// </summary>
		/// <param name="themes">The array of themes.</param>
		/// <param name="fileName">The xml file.</param>
		public static void SaveThemes(Theme[] themes, string fileName)
		{
			// The outer "Theme" element only wraps the list; LoadThemes reads its "Theme"
			// children, one per theme.
			using (XmlTextWriter tw = new XmlTextWriter(fileName, System.Text.Encoding.UTF8))
			{
				tw.Formatting = Formatting.Indented;
				tw.WriteStartElement("Theme");
				foreach (Theme theme in themes)
				{
					theme.WriteXml(tw);
				}
				tw.WriteEndElement();
			}
		}

		/// <summary>
		/// Loads an array of themes from an xml file.
		/// </summary>
		/// <param name="fileName">The xml file.</param>
		/// <returns>An array of themes.</returns>
		public static Theme[] LoadThemes(string fileName)
		{
			XmlDocument dom = new XmlDocument();
			// With no resolver, external entities and DTDs named in the file are not fetched while
			// loading.
			dom.XmlResolver = null;
			dom.Load(fileName);
			// Only direct children of the root are read; an empty root gives an empty array, not
			// an error.
			XmlNodeList themes = dom.DocumentElement.SelectNodes("Theme");
			List<Theme> result = new List<Theme>();
			foreach (XmlNode node in themes)
			{
				Theme theme = new Theme();
				theme.ReadXml(new XmlNodeReader(node));
				result.Add(theme);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Called when the theme is serialized.
		/// </summary>
		public virtual void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Theme");
            if (!string.IsNullOrEmpty(Name))
			{
				writer.WriteAttributeString("name", Name);
			}

            if (!string.IsNullOrEmpty(ComponentType))
			{
				writer.WriteAttributeString("componentType", ComponentType);
			}

			// Cleared before and after so image indexes restart at zero for each written theme and
			// no images stay referenced after the call.
			_images.Clear();
			// write styles
			if (this.Count > 0)
			{
				writer.WriteStartElement("Styles");
				foreach (Style style in this)
				{
					writer.WriteStartElement("Style");
					writer.WriteAttributeString("name", style.Name);
					// A null parent means a top-level style, so each property is compared with its
					// DefaultValue and only changed values are written.
					WriteStyle(writer, style, _images, null);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			// write custom data
			WriteCustomData(writer);

			writer.WriteEndElement();
			_images.Clear();
		}

		/// <summary>
		/// Called when theme is deserialized.
		/// </summary>
		public virtual void ReadXml(XmlReader reader)
		{
			XmlDocument dom = new XmlDocument();
			XmlNode root = dom.ReadNode(reader);
			// ReadNode returns null at end of input, so an empty or finished reader fails here as
			// well as a wrong root element.
			if (root == null || root.Name != "Theme")
			{
				throw new IOException("Cannot find Theme node.");
			}
			// The collection and name are reset only after the root is accepted, so a bad root
			// leaves the current contents unchanged.
			this.Clear();
			Name = string.Empty;

			XmlAttribute attrib = root.Attributes["name"];
			if (attrib != null)
			{
				Name = attrib.Value;
			}

			attrib = root.Attributes["componentType"];
            // A mismatch is rejected only when this theme names a component type; a base theme
            // accepts any stored type.
            if (attrib != null && attrib.Value != ComponentType && !String.IsNullOrEmpty(ComponentType))
			{
				throw new IOException(string.Format("Component type mismatch: persisted info is for '{0}' and this theme is for '{1}'.", attrib.Value, ComponentType));
			}

			// read styles
			_images.Clear();
			foreach (XmlNode styleNode in root.SelectNodes("Styles/Style"))
			{
				// Styles keep document order; Add throws on a second style with the same name,
				// because the name is the collection key.
				this.Add(ReadStyle(styleNode, _images, null));
			}
			// read custom data
			ReadCustomData(root);
			// Indexes refer only to images met earlier in this same read, so a file must list each
			// image in full before any index to it.
			_images.Clear();
		}

		/// <summary>
		/// Serializes the theme to the specified file.
		/// </summary>
		public void WriteXml(string fileName)
		{
			using (XmlTextWriter v = new XmlTextWriter(fileName, System.Text.Encoding.UTF8))
			{
				v.Formatting = Formatting.Indented;
				WriteXml(v);
			}
		}

		/// <summary>
		/// Serializes the theme to the specified stream.
		/// </summary>
		public void WriteXml(Stream stream)
		{
			using (XmlTextWriter v = new XmlTextWriter(stream, System.Text.Encoding.UTF8))
			{
				v.Formatting = Formatting.Indented;
				WriteXml(v);
			}
		}

		/// <summary>
		/// Deserializes the theme from the specified file.
		/// </summary>
		public void ReadXml(string fileName)
		{
			using (XmlReader v = new XmlTextReader(fileName) { XmlResolver = null })
			{
				ReadXml(v);
			}
		}

		/// <summary>
		/// Deserializes the theme from the specified stream.
		/// </summary>
		public void ReadXml(Stream stream)
		{
			using (XmlReader v = new XmlTextReader(stream) { XmlResolver = null })
			{
				ReadXml(v);
			}
		}

		/// <summary>
		/// Deserializes the theme from the specified node.
		/// </summary>
		public void ReadXml(XmlNode node)
		{
			using (XmlReader v = new XmlNodeReader(node))
			{
				ReadXml(v);
			}
		}

		/// <summary>
		/// Deserializes the theme from an XML string.
		/// </summary>
		/// <param name="xmlString">The XML string containing theme data.</param>
		public void ReadXmlString(string xmlString)
		{
			using (TextReader v = new StringReader(xmlString))
			{
				using (XmlReader v2 = new XmlTextReader(v) { XmlResolver = null })
				{
					ReadXml(v2);
				}
			}
		}

		/// <summary>
		/// Gets a string that identifies the component type this theme is for.
		/// </summary>
		protected virtual string ComponentType
		{
			get
			{
                return string.Empty;
			}
		}

		/// <summary>
		/// Serializes custom data to XML.
		/// </summary>
		protected virtual void WriteCustomData(XmlWriter writer)
		{
		}

		/// <summary>
		/// Deserializes custom data from XML.
		/// </summary>
		protected virtual void ReadCustomData(XmlNode node)
		{
		}

		/// <summary>
		/// Serializes an image into the image collection.
		/// </summary>
		protected virtual void SaveImage(XmlWriter writer, string propertyName, Image image)
		{
			// IndexOf uses reference equality for images, so two equal bitmaps held as different
			// objects are each stored in full.
			int index = _images.IndexOf(image);
			if (index > -1)
			{
				writer.WriteStartElement(propertyName);
				// The index is the image's position in _images, which LoadImage rebuilds in the
				// same order on read.
				writer.WriteAttributeString("index", index.ToString());
				writer.WriteEndElement();
			}
			else
			{
				_images.Add(image);
				writer.WriteStartElement(propertyName);
				C1.Win.Util.BinarySerializer.SaveImage(writer, image);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Deserializes an image from the image collection.
		/// </summary>
		/// <returns></returns>
		protected virtual Image LoadImage(XmlNode node)
		{
			int index;
			XmlAttribute attrib = node.Attributes["index"];
			if (attrib != null && int.TryParse(attrib.Value, out index))
			{
				// An index beyond the images read so far throws ArgumentOutOfRangeException.
				return _images[index];
			}
			else
			{
				Image image = C1.Win.Util.BinarySerializer.LoadImage(node);
				_images.Add(image);
				return image;
			}
		}

		#endregion

		#region KeyedCollection<string,Style> members

		/// <summary>
		/// Gets the key for the specified item.
		/// </summary>
		protected override string GetKeyForItem(Style style)
		{
			return style.Name;
		}

		#endregion

		#region Implementation

		private void WriteStyle(XmlWriter writer, Style style, List<Image> images, Style parentStyle)
		{
			PropertyInfo[] properties = GetStyleProperties();
			// Sub-styles are written after the owner's other values, the order ReadStyle reads them in.
			for (int pass = 0; pass < 2; pass++)
			foreach (PropertyInfo pi in properties)
			{
				if ((pi.PropertyType == typeof(Style)) != (pass == 1))
				{
					continue;
				}
				// Null values are never written, so on read those properties keep the value that a
				// new or cloned style already has.
				object value = pi.GetValue(style, _noIndex);
				if (value != null)
				{
					object parentValue = null;
					if (parentStyle != null)
					{
						parentValue = pi.GetValue(parentStyle, _noIndex);
					}
					else
					{
						object[] attribs = pi.GetCustomAttributes(typeof(DefaultValueAttribute), true);
						if (attribs.Length > 0)
						{
							parentValue = ((DefaultValueAttribute)attribs[0]).Value;
						}
					}
					if (!object.Equals(value, parentValue))
					{
						if (pi.PropertyType == typeof(Image))
						{
							SaveImage(writer, pi.Name, (Image)value);
						}
						else if (pi.PropertyType == typeof(Style))
						{
							// Sub-styles are written one level deep only; a style nested inside a
							// sub-style is skipped.
							if (parentStyle == null)
							{
								writer.WriteStartElement(pi.Name);
								// The owner is passed as parent so the sub-style writes only
								// values that differ from its owner.
								WriteStyle(writer, (Style)value, images, style);
								writer.WriteEndElement();
							}
						}
						else
						{
							string str = GetTypeConverter(pi).ConvertToInvariantString(value);
							writer.WriteElementString(pi.Name, str);
						}
					}
				}
			}
		}

		private Style ReadStyle(XmlNode node, List<Image> images, Style parentStyle)
		{
			// A sub-style starts as a clone of its owner, so values missing from the file inherit
			// the owner's values.
			Style result = (parentStyle == null) ? new Style() : parentStyle.Clone();
			// Unlocked while properties are set; the stored Locked value is kept aside and applied
			// only at the end.
			result.Locked = false;
			result.Name = string.Empty;
			bool locked = false;

			XmlAttribute attrib = node.Attributes["name"];
			if (attrib != null && parentStyle == null)
			{
				result.Name = attrib.Value;
			}

			PropertyInfo[] properties = GetStyleProperties();
			// Apply the style values - its important this is done first before sub-styles
			foreach (PropertyInfo pi in properties)
			{
				// The element name must match the property name exactly; unknown elements are
				// ignored.
				XmlNode propertyNode = node.SelectSingleNode(pi.Name);
				if (propertyNode != null)
				{
					if (pi.PropertyType == typeof(Image))
					{
						Image image = LoadImage(propertyNode);
						pi.SetValue(result, image, _noIndex);
					}
					else 
					{
						if (pi.PropertyType != typeof(Style))
						{
						    if (pi.Name == "Locked")
						    {
						        locked = (bool) (TypeDescriptor.GetConverter(typeof (bool)).ConvertFromInvariantString(propertyNode.InnerText));
						    }
						    else
						    {
						        TypeConverter converter = GetTypeConverter(pi);
						        pi.SetValue(result, converter.ConvertFromInvariantString(propertyNode.InnerText), _noIndex);
						    }
						}
					}
				}
			}

			// Apply the sub-styles
			if (parentStyle == null)
			{
				foreach (PropertyInfo pi in properties)
				{
					if (pi.PropertyType == typeof(Style))
					{
						XmlNode propertyNode = node.SelectSingleNode(pi.Name);
						if (propertyNode != null)
						{
							Style style = ReadStyle(propertyNode, images, result);
							pi.SetValue(result, style, _noIndex);
						}
					}
				}
				// Locked is applied last so it cannot block the sub-style assignments above;
				// sub-styles never get their stored Locked value.
				result.Locked = locked;
			}
			return result;
		}

		// Returns styles properties that should be serialized.
		private static PropertyInfo[] GetStyleProperties()
		{
			// The filter keeps public read/write properties of Style that are not marked Hidden
			// for designer serialization.
			if (_styleProperties == null)
			{
				List<PropertyInfo> result = new List<PropertyInfo>();
				foreach (PropertyInfo pi in typeof(Style).GetProperties())
				{
					if (IsSerializable(pi))
					{
						result.Add(pi);
					}
				}
				_styleProperties = result.ToArray();
			}
			return _styleProperties;
		}

		// Checks if a property should be serialized.
		private static bool IsSerializable(PropertyInfo pi)
		{
			// check if the property is read/write
			if (!pi.CanRead || !pi.CanWrite)
			{
				return false;
			}

			// check if serialization is enabled
			object[] attribs = pi.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), true);
			if (attribs.Length > 0 && ((DesignerSerializationVisibilityAttribute)attribs[0]).Visibility == DesignerSerializationVisibility.Hidden)
			{
				return false;
			}

			return true;
		}

		// Gets the type converter for a property.
		private static TypeConverter GetTypeConverter(PropertyInfo pi)
		{
			// Thickness and Corners use fixed converters so the text form never depends on
			// attributes found through reflection.
			if (pi.PropertyType == typeof(Thickness))
			{
				return new ThicknessConverter();
			}

			if (pi.PropertyType == typeof(Corners))
			{
				return new CornersConverter();
			}

			object[] attribs = pi.GetCustomAttributes(typeof(TypeConverterAttribute), true);
			if (attribs.Length > 0)
			{
				// Type.GetType returns null for a converter type name it cannot resolve, and then
				// CreateInstance throws.
				return (TypeConverter)Activator.CreateInstance(System.Type.GetType(((TypeConverterAttribute)attribs[0]).ConverterTypeName));
			}

			return TypeDescriptor.GetConverter(pi.PropertyType);
		}

		// Input argument for PropertyInfo.Get/Set methods
		private static object[] _noIndex = new object[0];

		#endregion
	}
}
