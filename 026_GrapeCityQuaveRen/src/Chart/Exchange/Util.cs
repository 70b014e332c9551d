/*
 * Holds the rendering entry points plus the recursive XML writer and reader that Persistence uses
 * for each chart property. RenderBitmap wraps a GDI+ Graphics in a Device2d and calls Render,
 * which hands the chart to a new Engine. ToXml and FromXml branch on the kind of value.
 * Self-serializing objects handle themselves; lists, arrays and dictionaries recurse over their
 * items; bitmaps travel as base64 PNG; null is marked explicitly; anything else goes through an
 * invariant-culture TypeConverter. A named component is written in full once with an id and
 * afterwards as a reference-id stub, and FromXml restores that id registry while loading.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;

namespace GrapeCity.QuaveRen.Chart.Exchange
{
	/// <summary>
	/// Contains rendering and XML serialization helpers for charts
	/// </summary>
    internal sealed class Util
	{
        private Util() { }

        /// <summary>
        /// Renders sharpGraph to Bitmap of width and height
        /// </summary>
        public static Bitmap RenderBitmap(SharpGraph sharpGraphControl, int width, int height)
        {
            // The caller owns the returned bitmap; the Graphics used to draw on it is disposed
            // before return.
            Bitmap bm = new Bitmap(
                width, 
                height,
                PixelFormat.Format32bppArgb);

            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bm))
            {
                Device2d d = new Device2d(new CanvasGdi(g));

                Render(sharpGraphControl, d, width, height);
            }

            return bm;
        }

        /// <summary>
        /// Renders sharpGraph using given Device
        /// </summary>
        public static void Render(SharpGraph sharpGraphControl, Device sgd, int width, int height)
        {
            Engine engine = new Engine();

            engine.Device = sgd;

            // The input region is a Bar sized from the pixel dimensions, and the output region is
            // the matching pixel rectangle at the origin.
            sgd.InputRegion = new Bar(width, height, 100);
            sgd.OutputRegion = new Rectangle(0, 0, width, height);

            // Chart settings are transferred into the fresh engine before it draws the full pixel
            // rectangle.
            sharpGraphControl.transferToCore(engine);
            engine.Draw(new RectangleF(0, 0, width, height));
        }

		#region XML processing

        /// <summary>
        /// Namespaces SearchType tries in this order; the first one that yields a type wins.
        /// </summary>
        private static readonly string[] __typePrefixes = new string[] { "GrapeCity.QuaveRen.Chart",
            "GrapeCity.QuaveRen.Chart.Graphics", "System", "System.Collections" };

        public static XmlNode ToXml(object obj, string nodeName, GraphXmlSerializationContext context)
        {
            XmlNode currentNode = null;

            bool isNamedComponent = obj is INamedComponent;
            // A named component already written during this save becomes an empty element holding
            // only reference-id, so its full content appears once per document.
            if (isNamedComponent && context.RegisteredComponents != null)
            {
                // search for reference
                object existingNodeId = context.RegisteredComponents[obj];
                if (existingNodeId != null)
                {
                    string nodeId = (string)existingNodeId;

                    XmlElement referenceNode = context.Doc.CreateElement(nodeName);
                    XmlAttribute referenceId = context.Doc.CreateAttribute("reference-id");

                    referenceId.Value = nodeId;
                    referenceNode.Attributes.Append(referenceId);

                    return referenceNode;
                }
            }

            // write our object
            IGraphXmlSerializable ogrs = obj as IGraphXmlSerializable;
            if (ogrs != null)
            {
                currentNode = ogrs.ToXml(nodeName, context);
            }
            else
            {
                // write list
                IList list = obj as IList;
                if (list != null)
                {
                    XmlElement listXmlWriter = context.Doc.CreateElement(nodeName);

                    // write each item of list
                    foreach (object listItem in list)
                    {
                        // Each item element is named after the item's runtime type so FromXml can
                        // recover a derived type through SearchType.
                        XmlNode itemNode = ToXml(listItem, listItem.GetType().Name, context);
                        listXmlWriter.AppendChild(itemNode);
                    }

                    currentNode = listXmlWriter;
                }
                else if (obj is IDictionary)
                {
                    IDictionary ht = (IDictionary)obj;
                    XmlElement hashTableWriter = context.Doc.CreateElement(nodeName);

                    foreach (object key in ht.Keys)
                    {
                        object value = ht[key];

                        // Values are named by type like list items; the key is stored as its
                        // ToString text, so keys come back as strings on load.
                        XmlNode itemNode = ToXml(value, value.GetType().Name, context);
                        hashTableWriter.AppendChild(itemNode);

                        XmlAttribute keyAttribute = context.Doc.CreateAttribute("key");
                        keyAttribute.Value = key.ToString();
                        itemNode.Attributes.Append(keyAttribute);
                    }

                    currentNode = hashTableWriter;
                }
				else if (obj is Bitmap)
				{
					Bitmap img = (Bitmap)obj;
					using(MemoryStream ms = new MemoryStream())
					{
						// Images are stored as PNG bytes in base64 inside a CDATA section, which
						// FromXml decodes when the target type is Image.
						img.Save(ms, ImageFormat.Png);
						string imgStr = Convert.ToBase64String(ms.ToArray());
						XmlElement imgXmlWriter = context.Doc.CreateElement(nodeName);
						imgXmlWriter.AppendChild(context.Doc.CreateCDataSection(imgStr));
						currentNode = imgXmlWriter;
					}
				}
                else if (obj == null)
                {
                    // we need to serialize NULL - it's special value

                    XmlElement nullNode = context.Doc.CreateElement(nodeName);
                    // The special-value attribute lets FromXml tell an explicit null apart from an
                    // element that is merely empty.
                    nullNode.SetAttribute("special-value", "null");

                    currentNode = nullNode;
                }
                else
                {
                    // Any other value becomes its converter string in invariant culture; a null
                    // string throws, and Persistence.ToXml catches that and drops the property.
                    TypeConverter converter = TypeDescriptor.GetConverter(obj.GetType());
                    string stringValue = converter.ConvertToString(null,
                        CultureInfo.InvariantCulture, obj);
                    if (stringValue == null)
                        throw new NotImplementedException(
                            "Serialization to XML is not supported by " +
                            obj.GetType().FullName);

                    XmlElement valueXmlWriter = context.Doc.CreateElement(nodeName);
                    XmlText textNode = context.Doc.CreateTextNode(stringValue);
                    valueXmlWriter.AppendChild(textNode);

                    currentNode = valueXmlWriter;
                }
            }

            // The component is registered only after its own subtree is written. Its id is reused
            // from the SharpGraph registry when present, so repeated saves keep the same id;
            // otherwise a new GUID is created and stored there.
            if (isNamedComponent && context.RegisteredComponents != null
                && context.SharpGraph != null)
            {
                string id = context.SharpGraph.RegisteredComponents.ContainsKey(obj) ?
                    (string)context.SharpGraph.RegisteredComponents[obj] : null;
                if (id == null)
                {
                    id = Guid.NewGuid().ToString();
                    context.SharpGraph.RegisteredComponents.Add(obj, id);
                }

                // Adding it to the per-save registry sends every later occurrence down the
                // reference branch above.
                context.RegisteredComponents.Add(obj, id);

                // write serialized node id for future reference
                XmlAttribute nodeId = context.Doc.CreateAttribute("id");
                nodeId.Value = id;
                currentNode.Attributes.Append(nodeId);
            }

            return currentNode;
        }

        public static void FromXml(ref object obj, XmlNode node, Type objType, GraphXmlSerializationContext context)
        {
            // allowNull true lets an element with no children read as null; collection items are
            // read with false.
            FromXml(ref obj, node, objType, context, true);
        }

        public static void FromXml(ref object obj, XmlNode node, Type objType, GraphXmlSerializationContext context, bool allowNull)
        {
            // A reference-id is matched case-insensitively against ids registered earlier in this
            // load, so the referenced component must come first in document order.
            XmlAttribute reference = node.Attributes["reference-id"];
            if (reference != null && context.RegisteredComponents != null)
            {
                foreach (DictionaryEntry entry in context.RegisteredComponents)
                {
                    if (entry.Value.ToString(). Equals(reference.Value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        object obj1 = entry.Key;
                        if (obj1 == null)
                            throw new InvalidOperationException("Can't resolve reference to " +
                                reference.Value + " for " + node.Name);

                        obj = obj1;
                        return;
                    }
                }
            }

            bool isNull = false;

            XmlAttribute specialValue = node.Attributes["special-value"];
            if (specialValue != null && specialValue.Value == "null")
            {
                isNull = true;
            }

            // create new component
            // isNull check here prevents us from creating partially-initialized instances
            // (which can take place in e.g. arrays)
            if (obj == null && !isNull)
            {
                // Only IGraphXmlSerializable types and Hashtable are constructed here, through a
                // public parameterless constructor; without one the method returns and obj stays
                // null.
                if (objType.GetInterface(typeof(IGraphXmlSerializable).FullName) != null
                    || objType == typeof(Hashtable))
                {
                    // try to create instance using default constructor
                    ConstructorInfo constructor =
                        objType.GetConstructor(new Type[] { });

                    if (constructor == null)
                        return; // we can't do a thing without instance..

                    obj = constructor.Invoke(new object[] { });
                }
            }

            // load values from node
            IGraphXmlSerializable igrsObj = obj as IGraphXmlSerializable;
            if (igrsObj != null)
            {
                igrsObj.FromXml(node, context);
            }
            else
            {
                IList list = obj as IList;
                if (list != null || objType.IsArray)
                {
                    // we are of some collection type
                    MethodInfo addMethod;
                    Type itemsType;

                    if (objType.IsArray)
                    {
                        // we can't add elements to arrays, so we create some ArrayList object
                        // and convert it to Array object later in this function.
                        ArrayList aList = new ArrayList();

                        addMethod = aList.GetType().GetMethod("Add");
                        itemsType = objType.GetElementType();

                        list = aList;
                    }
                    else
                    {
                        // Existing contents are replaced: an IComponentsList through its own
                        // Clear, any other list through IList.Clear.
                        IComponentsList chk = list as IComponentsList;
                        if (chk != null) chk.Clear();
                        else list.Clear();

                        addMethod = list.GetType().GetMethod("Add");
                        // For lists, the item type is the parameter type of the public Add method
                        // found by name.
                        itemsType = addMethod.GetParameters()[0].ParameterType;
                    }

                    // fill collection
                    foreach (XmlNode node1 in node)
                    {
                        object objItem = null;

                        // A child named after the item type is read as that type. Any other name
                        // is resolved with SearchType and must be a subclass of the item type, or
                        // an exception is thrown.
                        if (node1.Name == itemsType.Name)
                        {
                            FromXml(ref objItem, node1, itemsType, context, false);
                        }
                        else
                        {
                            // ok, some inheritanced? may be?
                            FromXml(ref objItem, node1, SearchType(node1.Name), context, false);

                            if (!objItem.GetType().IsSubclassOf(itemsType))
                                throw new Exception("Wrong collection item " + node1.Name);
                        }

                        addMethod.Invoke(list, new object[] { objItem });
                    }

                    if (objType.IsArray)
                    {
                        // The gathered items become a typed array of the element type, which
                        // replaces obj.
                        obj = ((ArrayList)list).ToArray(itemsType);
                    }
                }
				else if (objType == typeof(Image))
				{
					XmlCDataSection cdata = node.FirstChild as XmlCDataSection;
					if (cdata != null)
					{
						// The stream stays open because GDI+ needs the stream behind a Bitmap for
						// the bitmap's lifetime; without a CDATA child the image becomes null.
						Bitmap bmp = new Bitmap(new MemoryStream(Convert.FromBase64String(cdata.Value)));
						obj = bmp;
					}
					else
						obj = null;
				}
                else if (obj is IDictionary)
                {
                    // Only a dictionary that already exists, such as a Hashtable created above, is
                    // filled. Its contents are replaced, each child needs a key attribute, the
                    // value type comes from the element name, and the key is stored as a string.
                    IDictionary ht = (IDictionary)obj;
                    ht.Clear();

                    foreach (XmlNode node1 in node.ChildNodes)
                    {
                        XmlAttribute keyNode = node1.Attributes["key"];
                        if (keyNode == null)
                            throw new InvalidOperationException(
                                "Subnode of Hastable doesn't contain key attribute");

                        Type type = SearchType(node1.Name);

                        object objValue = null;
                        FromXml(ref objValue, node1, type, context, false);

                        ht.Add(keyNode.Value, objValue);
                    }
                }
                else if (isNull || (allowNull && node.FirstChild == null))
                {
                    // set object reference to null
                    obj = null;
                }
                else
                {
                    string valueString;
                    // Only the first child's value is read as the text.
                    if (node.FirstChild != null)
                        valueString = node.FirstChild.Value;
                    else
                        valueString = objType == typeof(string) ? string.Empty : null;

                    // A target typed as object keeps the raw text.
                    if (objType == typeof(object))
                    {
                        // leave everything it was
                        obj = valueString;
                    }
                        // workaround for double.NaN and float.NaN
                        // they aren't serialized in other ways for a reason
                    else if (objType == typeof(double) && valueString == double.NaN.ToString())
                    {
                        obj = double.NaN;
                    }
                    else if (objType == typeof(float) && valueString == float.NaN.ToString())
                    {
                        obj = float.NaN;
                    }
                    else if (string.IsNullOrEmpty(valueString) && objType != typeof(string))
                    {
                        obj = null;
                    }
                    else
                    {
                        // A type with a (string, GraphXmlSerializationContext) constructor
                        // receives the node's outer XML wrapped in an element named by the type's
                        // ToString text.
                        ConstructorInfo ci =
                            objType.GetConstructor(new Type[] { typeof(string), typeof(GraphXmlSerializationContext) });
                        if (ci != null)
                        {
                            obj = ci.Invoke(new object[] { "<" + objType + ">" +
                                node.OuterXml + "</" + objType + ">" , context});
                        }
                        else
                        {
                            try
                            {
                                TypeConverter c = TypeDescriptor.GetConverter(objType);
                                obj = c.ConvertFromString(null,
                                    CultureInfo.InvariantCulture, valueString);
                            }
                            catch (Exception)
                            {
                                // On a failed conversion, non-strict mode sets null; in strict
                                // mode the exception is also swallowed and obj keeps the value it
                                // came in with.
                                if (!context.StrictImport)
                                    obj = null;
                            }
                        }
                    }
                }
            }

            // save reference to this node and this object
            XmlAttribute newNodeId = node.Attributes["id"];
            // Any non-null result from a node with an id goes into both registries, so later
            // reference-id nodes resolve to it and a later save reuses the id.
            if (obj != null && newNodeId != null && context.RegisteredComponents != null)
            {
                context.RegisteredComponents.Add(obj, newNodeId.Value);
                context.SharpGraph.RegisteredComponents.Add(obj, newNodeId.Value);
            }
        }

        /// <summary>
        /// Search's type with <paramref name="typeName"/>. Types to search from are set in prefix array.
        /// </summary>
        internal static Type SearchType(string typeName)
        {
            // Type.GetType with a bare namespace-qualified name searches only the calling assembly
            // and mscorlib. For "Hashtable" this returns System.Collections.Hashtable unless an
            // earlier namespace holds that name; a name no prefix resolves throws.
            foreach (string prefix in __typePrefixes)
            {
                Type type = Type.GetType(prefix + "." + typeName);
                if (type != null)
                    return type;
            }

            throw new InvalidOperationException("Can't find Type for " + typeName);
        }

		#endregion
	}

	#region Win32 interop class

	/// <summary>
	/// P/Invoke declarations for the Win32 clipboard functions in user32.dll; the clipboard has to
	/// be opened before it is emptied or given data, and closed afterwards.
	/// </summary>
	internal sealed class Win32
	{
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern bool OpenClipboard(IntPtr h);

		[DllImport("user32.dll", CharSet= CharSet.Auto)]
		public static extern bool EmptyClipboard();

		[DllImport("user32.dll", CharSet= CharSet.Auto)]
		public static extern bool SetClipboardData(int type, IntPtr h);

		[DllImport("user32.dll", CharSet= CharSet.Auto)]
		public static extern bool CloseClipboard();

        private Win32() { }
	}

	#endregion
}
