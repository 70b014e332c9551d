/*
 * Draws a chart model either onto a new bitmap or through a caller-supplied renderer, and converts
 * chart objects to and from XML. SerializeToXml picks a form from the runtime type.
 * Self-serializing objects write themselves, lists and dictionaries recurse into child elements
 * named after each item's type, bitmaps become base64 PNG in a CDATA section, and null becomes an
 * element marked Type="null". Anything else is written as invariant-culture TypeConverter text.
 * The shared context's RegisteredComponents map ties named components to ids, so a component gets
 * an Id on its first write and a Ref element after that. DeserializeObject resolves Ref and
 * registers Id through the same map, and ResolveType turns element names back into types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class ChartSerializer
    {
        private ChartSerializer()
        { }

        /// <summary>
        /// The Graphics is disposed before returning, but the returned bitmap belongs to the
        /// caller, who must dispose it.
        /// </summary>
        public static Bitmap RenderToBitmap(ISharpGraph self, int width, int height)
        {
            var preview = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            using (System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(preview))
            {
                var renderer = new ProjectedRenderer(new GdiCanvas(graph));
                RenderChart(self, renderer, width, height);
            }
            return preview;
        }
        /// <summary>
        /// A fresh DataSeries2 is built on each call and given the renderer, a bar and a clip
        /// covering the full width-by-height area. The chart then copies its state in through
        /// TransferToCore, and the series renders into the same rectangle at the origin.
        /// </summary>
        public static void RenderChart(ISharpGraph self, ChartRendererBase renderer, int width, int height)
        {
            var se = new DataSeries2();
            se.PaintGraphics = renderer;
            renderer.CurrentBar = new Bar(width, height, 100);
            renderer.ClipBounds = new System.Drawing.Rectangle(0, 0, width, height);
            self.TransferToCore(se);

            se.Render(new System.Drawing.RectangleF(0, 0, width, height));
        }

        public static XmlNode SerializeToXml(object obj, string name, GraphXmlSerializationContext ctx)
        {
            XmlNode result = null;

            // A component already written in this context is emitted only as a Ref element
            // carrying its id. Shared components are therefore written in full once per document,
            // and deserialization can map every Ref back to the same instance.
            if (obj is INamedComponent && ctx.RegisteredComponents != null)
            {
                object refname = ctx.RegisteredComponents[obj];
                if (refname != null)
                {
                    string id = (string)refname;
                    XmlElement xel = ctx.Doc.CreateElement(name);
                    XmlAttribute reffer = ctx.Doc.CreateAttribute("Ref");
                    reffer.Value = id;
                    xel.Attributes.Append(reffer);
                    return xel;
                }
            }
            // Recorded before the branches so the finished node, whatever form it takes, can
            // receive the Id attribute at the end.
            bool needIdenitifierAttribute = obj is INamedComponent;
            if (obj is IGraphXmlSerializable xmlizable)
            {
                result = xmlizable.ToXml(name, ctx);
            }
            else if (obj is IList list)
            {
                XmlElement xel = ctx.Doc.CreateElement(name);
                foreach (var e in list)
                {
                    // Each item's element is named after its runtime type's short name. On
                    // reading, that name is matched against the collection's element type or
                    // resolved with ResolveType.
                    XmlNode xchild = SerializeToXml(e, e.GetType().Name, ctx);
                    xel.AppendChild(xchild);
                }
                result = xel;
            }
            else if (obj is IDictionary dict)
            {
                XmlElement xel = ctx.Doc.CreateElement(name);
                foreach (object key in dict.Keys)
                {
                    object value = dict[key];
                    // The key is stored as its ToString text in a Key attribute, so keys come back
                    // as strings. For example, an int key 5 becomes Key="5" and is read back as
                    // the string "5".
                    XmlNode xchild = SerializeToXml(value, value.GetType().Name, ctx);
                    xel.AppendChild(xchild);
                    XmlAttribute keyattr = ctx.Doc.CreateAttribute("Key");
                    keyattr.Value = key.ToString();
                    xchild.Attributes.Append(keyattr);
                }
                result = xel;
            }
            else if (obj is Bitmap)
            {
                Bitmap bmp = (Bitmap)obj;
                using (var ms = new MemoryStream())
                {
                    // Matches the Image branch of DeserializeObject, which decodes the CDATA
                    // base64 back into a Bitmap.
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    string data = Convert.ToBase64String(ms.ToArray());
                    XmlElement el = ctx.Doc.CreateElement(name);
                    el.AppendChild(ctx.Doc.CreateCDataSection(data));
                    result = el;
                }
            }
            else if (obj == null)
            {
                XmlElement el = ctx.Doc.CreateElement(name);
                el.SetAttribute("Type", "null");
                result = el;
            }
            else
            {
                // The invariant culture keeps the text stable across machines; for example, a
                // double 1.5 is written as "1.5" even where the current culture uses a comma.
                var converter = TypeDescriptor.GetConverter(obj.GetType());
                var data = converter.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, obj);
                if (data == null)
                    throw new NotImplementedException("Unknown type of serialized value: " + obj.GetType().FullName);
                XmlElement el = ctx.Doc.CreateElement(name);
                XmlText textNode = ctx.Doc.CreateTextNode(data);
                el.AppendChild(textNode);
                result = el;
            }

            // The graph-wide registry keeps a component's id stable across separate
            // serializations, and a new GUID is made only the first time. Adding to the context
            // map cannot collide, because a component already present there took the Ref path
            // above.
            if (needIdenitifierAttribute && ctx.RegisteredComponents != null && ctx.Graph != null)
            {
                string id = ctx.Graph.RegisteredComponents.ContainsKey(obj) ? ctx.Graph.RegisteredComponents[obj] : null;
                if (id == null)
                {
                    id = Guid.NewGuid().ToString();
                    ctx.Graph.RegisteredComponents.Add(obj, id);
                }
                ctx.RegisteredComponents.Add(obj, id);
                XmlAttribute idattr = ctx.Doc.CreateAttribute("Id");
                idattr.Value = id;
                result.Attributes.Append(idattr);
            }
            return result;
        }

        /// <summary>
        /// Passes failOnBadValue as true, so an element with no content at the top level yields
        /// null rather than being converted.
        /// </summary>
        public static void DeserializeFromXml(ref object obj, XmlNode node, Type type, GraphXmlSerializationContext ctx)
        {
            DeserializeObject(ref obj, node, type, ctx, true);
        }

        /// <summary>
        /// Recursive worker that fills obj from node, creating obj when it is null and the type
        /// allows. Nested calls pass failOnBadValue as false.
        /// </summary>
        public static void DeserializeObject(ref object obj, XmlNode node, Type type, GraphXmlSerializationContext ctx, bool failOnBadValue)
        {
            // A Ref is matched case-insensitively against the ids stored in the context, scanning
            // linearly. A match returns the instance already read; with no match, the node is read
            // as ordinary content.
            var refAttr = node.Attributes["Ref"];
            if (refAttr != null)
            {
                if (ctx.RegisteredComponents != null)
                {
                    foreach (DictionaryEntry de in ctx.RegisteredComponents)
                    {
                        if (de.Value.ToString().Equals(refAttr.Value, StringComparison.InvariantCultureIgnoreCase))
                        {
                            object val = de.Key;
                            if (val == null)
                                throw new InvalidOperationException("Cannot resolve reference to a component: " + refAttr.Value + ", type " + node.Name);
                            obj = val;
                            return;
                        }
                    }
                }
            }

            bool nullFlag = false;
            var nullNode = node.Attributes["Type"];
            if (nullNode != null && nullNode.Value == "null")
                nullFlag = true;

            // create instance of type
            if (obj == null && !nullFlag)
            {
                // look for xml serializable interface 
                if (type.GetInterface(typeof(IGraphXmlSerializable).FullName) != null
                     || type == typeof(Hashtable))
                {
                    // Only IGraphXmlSerializable types and Hashtable are created here, using a
                    // public parameterless constructor. Without one, the method returns with obj
                    // still null. Other objects come from the caller or are built from text below.
                    ConstructorInfo ci = type.GetConstructor(new Type[0]);
                    if (ci == null)
                        return;
                    obj = ci.Invoke(new Object[0]);
                }
            }

            // Self-deserializing objects read their own node and return before the Id registration
            // at the end of this method.
            if (obj is IGraphXmlSerializable ser)
            {
                ser.FromXml(node, ctx);
                return;
            }

            IList list = obj as IList;
            // Arrays are collected in a temporary ArrayList and converted at the end. An existing
            // list is cleared and then filled through its own Add method.
            if (list != null || type.IsArray)
            {
                //collection method to add items to IList
                MethodInfo meth;
                Type collType;
                if (type.IsArray)
                {
                    list = new ArrayList();
                    meth = typeof(ArrayList).GetMethod("Add");
                    collType = type.GetElementType();
                }
                else
                {
                    IComponentsList componentsList = list as IComponentsList;
                    if (componentsList != null)
                        componentsList.Clear();
                    else
                        list.Clear();
                    meth = list.GetType().GetMethod("Add");
                    // The element type is taken from Add's first parameter; for example, Add(Foo)
                    // makes Foo the expected type.
                    collType = meth.GetParameters()[0].ParameterType;
                }
                foreach (XmlNode child in node)
                {
                    object o = null;
                    // Child Elements of node should have the same names as the types themselves
                    if (child.Name == collType.Name)
                    {
                        // With failOnBadValue false, an empty child falls through to the text
                        // path. An empty string element therefore reads as "" rather than null.
                        DeserializeObject(ref o, child, collType, ctx, false);
                    }
                    else
                    {
                        // A child under any other name is resolved through ResolveType, and the
                        // result must be a strict subclass of the element type.
                        DeserializeObject(ref o, child, ResolveType(child.Name), ctx, false);
                        if (!o.GetType().IsSubclassOf(collType))
                            throw new Exception("Object type mismatch - casting to a base class is not supported.      Node name " + child.Name);
                    }

                    meth.Invoke(list, new object[] { o });
                }
                if (type.IsArray)
                {
                    // ToArray(collType) produces an array typed as the declared element type
                    // rather than object[].
                    obj = ((ArrayList)list).ToArray(collType);
                }
            }
            else if (type == typeof(Image))
            {
                // A node without a CDATA first child yields a null image.
                XmlCDataSection cd = node.FirstChild as System.Xml.XmlCDataSection;
                if (cd != null)
                {
                    var bmp = new Bitmap(new MemoryStream(Convert.FromBase64String(cd.Value)));
                    obj = bmp;
                }
                else
                {
                    obj = null;
                }
            }
            else if (obj is IDictionary dict)
            {
                // The dictionary is cleared first, and keys come back as the Key attribute strings
                // written by SerializeToXml.
                dict.Clear();
                foreach (XmlNode child in node.ChildNodes)
                {
                    var keyAttr = child.Attributes["Key"];
                    if (keyAttr == null)
                        throw new InvalidOperationException("Dictionary keys not serialized properly");
                    Type t = ResolveType(child.Name);
                    object o = null;
                    DeserializeObject(ref o, child, t, ctx, false);
                    dict.Add(keyAttr.Value, o);
                }
            }
            else
            {
                // A Type="null" marker, or an empty element in strict mode, yields null.
                if (nullFlag || (failOnBadValue && node.FirstChild == null))
                {
                    obj = null;
                }
                else
                {
                    // A missing text child gives "" for string targets and null otherwise.
                    string text = (node.FirstChild != null) ? node.FirstChild.Value :
                       (type == typeof(string) ? string.Empty : null);

                    if (type == typeof(object))
                    {
                        // no idea what this contains... 
                        obj = text;
                    }
                    else
                    {
                        // NaN is checked against the current culture's NaN text before any
                        // conversion is tried.
                        if (type == typeof(double) && text == Double.NaN.ToString())
                        {
                            obj = Double.NaN;
                        }
                        else if (type == typeof(float) && text == Single.NaN.ToString())
                        {
                            obj = Single.NaN;
                        }
                        else if (string.IsNullOrEmpty(text) && type != typeof(string))
                        {
                            obj = null;
                        }
                        else
                        {
                            //look for an constructor that takes a string as a param
                            ConstructorInfo ci = type.GetConstructor(new Type[] { typeof(string), typeof(GraphXmlSerializationContext) });
                            // The constructor receives the node's outer XML wrapped in markers
                            // built from the type's full name, for example "<From:
                            // T><T>1</T></From: T>" for type T.
                            if (ci != null)
                            {
                                obj = ci.Invoke(new Object[] { "<From: " + type + ">" + node.OuterXml + "</From: " + type + ">", ctx });
                            }
                            else
                            {
                                //otherwise use a type converter
                                try
                                {
                                    // The exception is swallowed either way. Without StrictImport
                                    // the value becomes null, and with it obj keeps the value it
                                    // had before this call.
                                    TypeConverter converter = TypeDescriptor.GetConverter(type);
                                    obj = converter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, text);
                                }
                                catch (Exception)
                                {
                                    if (!ctx.StrictImport)
                                    {
                                        obj = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //now if we have one of those 'named' attributes, register it
            var attr = node.Attributes["Id"];
            // Registering in both maps lets later Ref nodes in this document resolve to this
            // instance, and lets a later serialization reuse the same id.
            if (obj != null && attr != null && ctx.RegisteredComponents != null)
            {
                ctx.RegisteredComponents.Add(obj, attr.Value);
                ctx.Graph.RegisteredComponents.Add(obj, attr.Value);
            }
        }

        /// <summary>
        /// Each namespace is tried in array order and the first match wins; for example, name X is
        /// tried as GrapeCity.QuaveRen.Chart.X before GrapeCity.QuaveRen.Chart.Data.X. Type.GetType
        /// with a name that is not assembly-qualified searches only the calling assembly and
        /// mscorlib.
        /// </summary>
        internal static Type ResolveType(string inName)
        {
            foreach (string nspace in namespaces)
            {
                Type result = Type.GetType(nspace + "." + inName);
                if (result != null)
                    return result;
            }
            throw new InvalidOperationException("Unknown type of serialized value: " + inName);
        }

        /// <summary>
        /// The order matters because a short name present in several namespaces resolves to the
        /// earliest one.
        /// </summary>
        private static readonly string[] namespaces = new string[] { "GrapeCity.QuaveRen.Chart", "GrapeCity.QuaveRen.Chart.Data", "GrapeCity.QuaveRen.Chart.Labels", "GrapeCity.QuaveRen.Chart.Axes" };
    }
}
