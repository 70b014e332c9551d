/*
 * Reads and writes the data region and member parts of a map as RDL XML, and provides the generic
 * read and write helpers those parts use. On the read side, ReadElement creates a new object and
 * passes each child element to a field-reader delegate until the element's end tag. A delegate
 * that returns false makes UnexpectedNode log a warning and skip that element. On the write side,
 * Write overloads wrap a fields writer in a start and end element, named either explicitly or
 * after the type. The expression-based overloads take the element name from the property in a
 * lambda and leave out null, empty or default values. MapMember nests recursively, both when read
 * and when written.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System.Xml;
using ExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;
using Color = GrapeCity.QuaveRen.Graphics.Color;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Definition;
using GrapeCity.Enterprise.Data.QueryModel.Model;
using Length = GrapeCity.QuaveRen.Extensibility.Definition.Components.Length;
using GrapeCity.QuaveRen.Drawing.Patterns;
using System.Collections.Concurrent;
using GrapeCity.QuaveRen.Chart.Definition.Legend;
using System.Linq;
using System.Globalization;
using MapField = GrapeCity.QuaveRen.PageReportModel.MapField;
using MapLegend = GrapeCity.QuaveRen.PageReportModel.MapLegend;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed partial class MapSurrogate : SurrogateBase
    {

        #region Read methods

        /// <summary>
        /// Returns true when the current element is handled; false tells ReadElement to log and
        /// skip it, so adding a new child element needs a case here.
        /// </summary>
        private bool ReadMapDataRegion(ManagedXmlReader reader, MapDataRegion mapDataRegion)
        {
            switch (reader.LocalName)
            {
                case "DataSetName":
                    mapDataRegion.DataSetName = reader.ReadString();
                    break;
                case "Filters":
                    // Filters are appended with AddRange rather than replacing the list, so any
                    // filters already on the region are kept.
                    mapDataRegion.Filters.AddRange(ReadUsingSurrogate<IList<Filter>>("Filters", reader));
                    break;
                case "MapMember":
                    // Nested MapMember elements recurse through ReadElement, which consumes up to
                    // the matching end tag and returns the reader there for the outer loop.
                    mapDataRegion.MapMember = ReadElement(reader, new Func<ManagedXmlReader, MapMember, bool>(ReadMapMember));
                    break;
                default:
                    return false;
            }
            return true;
        }

        #endregion

        #region Write methods 

        private void WriteMapDataRegion(XmlWriter writer, MapDataRegion mapDataRegion)
        {
            // The Name attribute must come before any child element, because XmlWriter only
            // accepts attributes directly after the start tag.
            writer.WriteAttributeString("Name", mapDataRegion.Name);
            // The element is named after the property, DataSetName, and is left out when the value
            // is null or empty.
            Write(writer, mapDataRegion, m => m.DataSetName);
            Write(writer, mapDataRegion.MapMember, WriteMapMember);
            // No Filters element is written when the list is empty.
            if (mapDataRegion.Filters.Count > 0)
                WriteUsingSurrogate(mapDataRegion.Filters, "Filters", writer);
        }

        #endregion

        #region Read methods
        private bool ReadMapMember(ManagedXmlReader reader, MapMember mapMember)
        {
            switch (reader.LocalName)
            {
                case "Grouping":
                    mapMember.Group = ReadUsingSurrogate<Grouping>("Grouping", reader);
                    break;
                // A Group element is read exactly like a Grouping element, so both spellings fill
                // the same property.
                case "Group":
                    mapMember.Group = ReadUsingSurrogate<Grouping>("Grouping", reader);
                    break;
                case "MapMember":
                    mapMember.ChildMember = ReadElement(reader, new Func<ManagedXmlReader, MapMember, bool>(ReadMapMember));
                    break;
                default:
                    return false;
            }
            return true;
        }
        #endregion

        #region Write methods
        private void WriteMapMember(XmlWriter writer, MapMember mapMember)
        {
            // The group is written before the child member, and the child is written in its own
            // MapMember element; the chain ends at the first null child.
            Write(writer, mapMember.Group);
            if (mapMember.ChildMember != null)
                Write(writer, mapMember.ChildMember, WriteMapMember);
        }

        #endregion

        #region Read methods
        /// <summary>
        /// The reader must be on the collection element. Each child element becomes a new T and is
        /// read until an end tag named elementName; non-element nodes such as whitespace are
        /// skipped. For example, &lt;Xs&gt;&lt;X Name="a"&gt;&lt;F/&gt;&lt;/X&gt;&lt;/Xs&gt; with
        /// elementName "X" yields one item named "a".
        /// </summary>
        private IEnumerable<T> ReadCollection<T>(ManagedXmlReader reader, string elementName, Action<T, string> nameSetter, Func<ManagedXmlReader, T, bool> fieldReader) where T : new()
        {
            Manager.RegisterVerbose("Begin Read Collection of " + elementName);

            // The collection name is captured now because the reader's position moves during the
            // loop.
            var collectionElementName = reader.LocalName;
            var items = new List<T>();
            if (reader.IsEmptyElement)
            {
                Manager.RegisterVerbose("End Read Collection of " + elementName);
                return items;
            }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == collectionElementName)
                    break;
                if (reader.NodeType != XmlNodeType.Element)
                    continue;

                var item = new T();
                if (nameSetter != null)
                    ReadNameAttribute(reader, name => nameSetter(item, name));

                // An empty item element has no children, so it is added with only its name set.
                if (!reader.IsEmptyElement)
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                            break;
                        if (reader.NodeType == XmlNodeType.Element && !fieldReader(reader, item))
                            UnexpectedNode(elementName, reader);
                    }

                items.Add(item);
            }

            Manager.RegisterVerbose("End Read Collection of " + elementName);
            return items;
        }

        /// <summary>
        /// The name is captured before reading, since the end tag is later matched against it. An
        /// empty element returns a default-constructed T without the closing verbose message.
        /// </summary>
        private T ReadElement<T>(ManagedXmlReader reader, Func<ManagedXmlReader, T, bool> fieldReader) where T : new()
        {
            var name = reader.LocalName;
            Manager.RegisterVerbose("Begin Read " + name);

            var element = new T();
            if (reader.IsEmptyElement)
                return element;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
                    break;
                if (reader.NodeType == XmlNodeType.Element && !fieldReader(reader, element))
                    UnexpectedNode(name, reader);
            }

            Manager.RegisterVerbose("End Read " + name);
            return element;
        }

        /// <summary>
        /// The setter is called whenever the element has any attribute, with whatever GetAttribute
        /// returns for "Name". MoveToElement then puts the reader back on the element before its
        /// children are read.
        /// </summary>
        private void ReadNameAttribute(ManagedXmlReader reader, Action<string> setter)
        {
            if (reader.AttributeCount <= 0)
                return;
            setter(reader.GetAttribute("Name"));
            reader.MoveToElement();
        }

        /// <summary>
        /// The reader is moved to the end of the whole unexpected subtree, so its children are never
        /// fed to a field reader.
        /// </summary>
        private void UnexpectedNode(string elementName, ManagedXmlReader reader)
        {
            Manager.RegisterWarning("Unexpected node for " + elementName + ": " + reader.LocalName + ",");
            if (reader.IsEmptyElement)
                return;
            // Depth counts open non-empty descendants. For <A><B>..</B></A> starting on A, <B>
            // raises depth to 1, </B> lowers it to 0, and </A> finds depth 0 and stops, leaving
            // the reader on A's end tag. Empty child elements never change depth.
            var depth = 0;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
                    depth++;
                else if (reader.NodeType == XmlNodeType.EndElement && depth-- == 0)
                    break;
            }
        }

        #endregion

        #region Write methods
        /// <summary>
        /// Null or empty values produce no element at all.
        /// </summary>
        public void WriteElement(XmlWriter writer, string name, string value)
        {
            if (!String.IsNullOrEmpty(value))
                writer.WriteElementString(name, value);
        }

        /// <summary>
        /// A null element writes nothing, not even an empty start and end tag.
        /// </summary>
        private void Write<T>(XmlWriter writer, string name, T element, Action<XmlWriter, T> fieldsWriter) where T : class
        {
            Manager.RegisterVerbose("Begin Write " + name);
            if (element == null)
            {
                Manager.RegisterVerbose(name + " object passed in is null or empty");
                return;
            }
            writer.WriteStartElement(name);
            fieldsWriter(writer, element);
            writer.WriteEndElement();
            Manager.RegisterVerbose("End Write " + name);
        }

        /// <summary>
        /// The lambda body must be a plain member access such as m =&gt; m.DataSetName; any other
        /// shape makes the cast throw. The expression is compiled on every call.
        /// </summary>
        private void Write<T>(XmlWriter writer, T item, Expression<Func<T, string>> expr)
        {
            var f = expr.Compile();
            var value = f(item);
            var name = ((MemberExpression)expr.Body).Member.Name;
            WriteElement(writer, name, value);
        }

        private void Write<T>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr, bool force = false)
        {
            Write(writer, item, expr, force, null);
        }

        /// <summary>
        /// The default is formatted with the invariant culture, so 0.5 becomes "0.5" regardless of
        /// the current culture before it is compared with the value's text.
        /// </summary>
        private void Write<T, TValue>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr, TValue defaultValue) where TValue : IConvertible
        {
            Write(writer, item, expr, false, defaultValue.ToString(CultureInfo.InvariantCulture));
        }

        private void Write<T>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr, bool force, string defaultValue)
        {
            var f = expr.Compile();
            var value = f(item);
            var name = ((MemberExpression)expr.Body).Member.Name;
            Write(writer, name, value, force, defaultValue);
        }

        private static void Write(XmlWriter writer, string elementName, ExpressionInfo expressionInfo, bool force, string defaultValue)
        {
            // A value is written only when it is non-null, not EmptyString, and differs from
            // defaultValue ignoring case. For example, default "True" and value "true" gives no
            // element. With force set, an empty element is written in that case instead.
            if (expressionInfo != ExpressionInfo.EmptyString
                && expressionInfo != null
                && !StringComparer.InvariantCultureIgnoreCase.Equals(expressionInfo.ToString(), defaultValue)
                )
                writer.WriteElementString(elementName, expressionInfo);
            else if (force)
                writer.WriteElementString(elementName, null);
        }

        private void Write<T>(XmlWriter writer, T element, Action<XmlWriter, T> fieldsWriter) where T : class
        {
            // The name comes from the compile-time type argument, so a MapMember argument produces
            // a MapMember element.
            var name = typeof(T).Name;
            Write(writer, name, element, fieldsWriter);
        }

        private void WriteCollection<T>(XmlWriter writer, string itemElementName, ICollection<T> items, Action<XmlWriter, T> fieldsWriter) where T: class
        {
            // The collection element name is the item name plus "s", for example "Layer" becomes
            // "Layers".
            var collectionElementName = itemElementName + "s";
            WriteCollection(writer, collectionElementName, itemElementName, items, fieldsWriter);
        }

        private void WriteCollection<T>(XmlWriter writer, string collectionElementName, string itemElementName, ICollection<T> items, Action<XmlWriter, T> fieldsWriter) where T : class
        {
            // A null or empty collection writes no wrapper element.
            if (items == null || items.Count == 0)
                return;
            writer.WriteStartElement(collectionElementName);
            foreach (var item in items)
                Write(writer, itemElementName, item, fieldsWriter);
            writer.WriteEndElement();
        }

        private void WriteExpressionCollection(XmlWriter writer, string collectionElementName, string itemElementName,
            ICollection<ExpressionInfo> items)
        {
            if (items == null || items.Count == 0)
                return;
            writer.WriteStartElement(collectionElementName);
            // Null and EmptyString items are skipped, yet the wrapper is still written even if
            // every item is skipped.
            foreach (var item in items)
                if (item != null && item != ExpressionInfo.EmptyString) 
                    writer.WriteElementString(itemElementName, item);
            writer.WriteEndElement();
        }

        private void WriteLength(ReportItem owner, Length value, string elementName, XmlWriter writer)
        {
            WriteLength(owner, value, elementName, writer, false);
        }

        private void WriteLength(ReportItem owner, Length value, string elementName, XmlWriter writer, bool writeNull)
        {
            // Nothing is written when the owner is cell-located or the length is undefined or
            // invalid. Without writeNull, a length whose twips truncate to 0, such as 0.5 twips,
            // is left out too.
            if (!IsCellLocated(owner) && !value.IsUndefined && value.IsValid)
                if (writeNull || (int)value.ToTwips() != 0)
                    writer.WriteElementString(elementName, value);

        }

        #endregion

        /// <summary>
        /// A null expression never matches. Otherwise its text is compared with value ignoring
        /// case, using the invariant culture.
        /// </summary>
        private static bool ExprEqualTo(ExpressionInfo expr, string value)
        {
            if (null == expr)
                return false;
            return StringComparer.InvariantCultureIgnoreCase.Equals(expr.ToString(), value);
        }    
    }
}
