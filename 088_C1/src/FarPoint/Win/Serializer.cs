using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace FarPoint.Win
{
    /// <summary>
    /// Writes values to the grid's XML and reads them back: colours and fonts as their invariant
    /// text, images as base64 PNG, objects that serialize themselves (ISerializeSupport) as an
    /// element with their class, and other serializable objects as base64 of their binary form.
    /// </summary>
    public static class Serializer
    {
        public static void SerializeColor(Color color, string name, XmlTextWriter w)
        {
            w.WriteStartElement(name);
            w.WriteString(TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color));
            w.WriteEndElement();
        }

        public static Color DeserializeColorValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Color.Empty;
            return (Color)TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(value);
        }

        public static void SerializeFont(Font font, string name, XmlTextWriter w)
        {
            w.WriteStartElement(name);
            if (font != null)
                w.WriteString(TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(font));
            w.WriteEndElement();
        }

        /// <summary>The font written by <see cref="SerializeFont"/>; an empty element is no font.</summary>
        public static Font DeserializeFont(XmlNode node)
        {
            string text = DeserializeString(node);
            if (string.IsNullOrEmpty(text))
                return null;
            return (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(text);
        }

        public static void SerializeImage(Image image, string name, XmlTextWriter w)
        {
            w.WriteStartElement(name);
            w.WriteAttributeString("type", "Image");
            if (image != null)
                w.WriteString(EncodeImage(image));
            w.WriteEndElement();
        }

        public static Image DeserializeImage(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            byte[] data = Convert.FromBase64String(value.Trim());
            using (MemoryStream stream = new MemoryStream(data))
                return new Bitmap(Image.FromStream(stream));
        }

        /// <summary>
        /// Writes an object: one that serializes itself writes its own content under an element
        /// naming its class; any other serializable object is written as base64 of its binary form.
        /// </summary>
        public static void SerializeObject(object value, string name, XmlTextWriter w)
        {
            w.WriteStartElement(name);
            if (value != null)
            {
                Type type = value.GetType();
                w.WriteAttributeString("class", type.FullName);
                w.WriteAttributeString("assembly", type.Assembly.FullName);
                if (value is ISerializeSupport support)
                {
                    support.Serialize(w);
                }
                else if (CanSerializeObject(value))
                {
                    w.WriteAttributeString("encoded", "True");
                    w.WriteString(EncodeObject(value));
                }
                else
                {
                    w.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            w.WriteEndElement();
        }

        public static bool CanSerializeObject(object value)
        {
            return value != null && value.GetType().IsSerializable;
        }

        /// <summary>Base64 of the object's binary serialization.</summary>
        public static string EncodeObject(object value)
        {
            if (value == null)
                return string.Empty;
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>The object encoded by <see cref="EncodeObject"/>; null when it is not of the expected type.</summary>
        public static object DecodeObject(string value, Type expectedType)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(value.Trim())))
            {
                object result = new BinaryFormatter().Deserialize(stream);
                if (expectedType != null && result != null && !expectedType.IsInstanceOfType(result))
                    return null;
                return result;
            }
        }

        /// <summary>Reads the reader's current element as a node; the reader moves past it.</summary>
        public static XmlNode ExtractNode(XmlNodeReader r)
        {
            XmlDocument document = new XmlDocument();
            return document.ReadNode(r);
        }

        /// <summary>The text of a string element; an element holding only blanks keeps them in its whitespace attribute.</summary>
        public static string DeserializeString(XmlNode node)
        {
            if (node == null)
                return null;
            XmlAttribute whitespace = node.Attributes?["whitespace"];
            if (whitespace != null)
                return whitespace.Value;
            return node.InnerText;
        }

        /// <summary>
        /// Reads the element written by <see cref="SerializeObject"/> or <see cref="SerializeImage"/>
        /// and makes the object again; the reader moves past the element.
        /// </summary>
        public static object CreateObjectInstanceAndDeserialize(XmlNodeReader r, Type type)
        {
            XmlNode node = ExtractNode(r);
            if (node == null)
                return null;
            XmlElement element = node as XmlElement;
            if (element != null && element.GetAttribute("type") == "Image")
                return DeserializeImage(element.InnerText);
            string className = element?.GetAttribute("class");
            if (string.IsNullOrEmpty(className))
                return type == typeof(Image) ? DeserializeImage(node.InnerText) : null;
            if (element.GetAttribute("encoded") == "True")
                return DecodeObject(element.InnerText, type);

            string assemblyName = element.GetAttribute("assembly");
            Type objectType = string.IsNullOrEmpty(assemblyName)
                ? Type.GetType(className, false) ?? typeof(Serializer).Assembly.GetType(className, false)
                : Assembly.Load(assemblyName).GetType(className, false);
            if (objectType == null || (type != null && !type.IsAssignableFrom(objectType)))
                return null;
            object instance = Activator.CreateInstance(objectType, true);
            if (instance is ISerializeSupport support)
            {
                using (XmlNodeReader inner = new XmlNodeReader(node))
                {
                    inner.Read();
                    support.Deserialize(inner);
                }
            }
            return instance;
        }

        private static string EncodeImage(Image image)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }

    /// <summary>A picture drawn in a cell or a background: its image.</summary>
    [Serializable]
    public class Picture : ISerializeSupport
    {
        public Picture()
        {
        }

        public Picture(Image image)
        {
            Image = image;
        }

        public Image Image { get; set; }

        public bool Serialize(XmlTextWriter w)
        {
            Serializer.SerializeImage(Image, "Image", w);
            return true;
        }

        public bool Deserialize(XmlNodeReader r)
        {
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element && r.Name == "Image")
                {
                    Image = (Image)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Image));
                    return true;
                }
            }
            return true;
        }
    }
}
