/*
 * Reads and writes the XML for map fields, map data regions and nested map members, together with
 * the read and write helpers the map serializer uses for them. Reading goes one element at a time:
 * each TryRead method checks the current element's local name, fills the matching property and
 * returns false for names it doesn't know, so the caller can warn and skip them. Nested members
 * recurse through ReadObject with TryReadMember. ReadCollection walks a wrapper of item elements
 * and passes each item's inner elements to a field reader. The writing helpers leave out elements
 * whose values are null, empty, zero or equal to a default. They take element names from property
 * names or type arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed partial class MapSerializer
                 : ReportItemSurrogate<GrapeCity.QuaveRen.PageReportModel.Map>
    {
        /// <summary>
        /// Called once for each child element of a field. It sets Name or Value from the element
        /// text and returns false for any other element name, so the caller can report it. A later
        /// duplicate element overwrites the earlier value.
        /// </summary>
        private bool TryReadField(XmlElementReader reader, MapField mapField)
        {
            var localName = reader.LocalName;
            switch (localName)
            {
                case MapFieldFields.Name:
                    mapField.Name = reader.ReadString();
                    break;
                case MapFieldFields.Value:
                    mapField.Value = reader.ReadString();
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Unlike the WriteElement helper, WriteElementString emits an element even when the string
        /// is null or empty, so both elements are always present.
        /// </summary>
        private void WriteField(XmlWriter writer, MapField mapField)
        {
            writer.WriteElementString(MapFieldFields.Name, mapField.Name);
            writer.WriteElementString(MapFieldFields.Value, mapField.Value);
        }

        /// <summary>
        /// Filters are appended with AddRange. A second Filters element therefore adds to the first
        /// list rather than replacing it.
        /// </summary>
        private bool TryReadDataRegion(XmlElementReader reader, MapDataRegion mapDataRegion)
        {
            var localName = reader.LocalName;
            switch (localName)
            {
                case MapDataRegionFields.DataSetName:
                    mapDataRegion.DataSetName = reader.ReadString();
                    break;
                case MapMemberFields.MapMember:
                    mapDataRegion.MapMember = ReadObject<MapMember>(reader, TryReadMember);
                    break;
                case MapDataRegionFields.Filters:
                    mapDataRegion.Filters.AddRange(ReadElement<IList<Filter>>(MapDataRegionFields.Filters, reader));
                    break;
                default:
                    return false;
            }

            return true;
        }
        /// <summary>
        /// The Name attribute has to come before any child element, because XmlWriter rejects
        /// attributes once element content has started.
        /// </summary>
        private void WriteDataRegion(XmlWriter writer, MapDataRegion mapDataRegion)
        {
            writer.WriteAttributeString(MapDataRegionFields.Name, mapDataRegion.Name);
            WriteNameElement(writer, mapDataRegion, m => m.DataSetName);
            WriteObjectElement(writer, mapDataRegion.MapMember, WriteMember);
            if (mapDataRegion.Filters.Count > 0)
            {
                WriteCollection(mapDataRegion.Filters, MapDataRegionFields.Filters, writer);
            }
        }

        private bool TryReadMember(XmlElementReader reader, MapMember mapMember)
        {
            var localName = reader.LocalName;
            switch (localName)
            {
                // Both element names are read as a Grouping, so a member accepts either spelling
                // for its group.
                case GroupingFields.Grouping:
                case MapMemberFields.Group:
                    mapMember.Group = ReadElement<Grouping>(GroupingFields.Grouping, reader);
                    break;
                case MapMemberFields.MapMember:
                    // A nested MapMember recurses through ReadObject, which builds a chain with at
                    // most one child per member.
                    mapMember.ChildMember = ReadObject<MapMember>(reader, TryReadMember);
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Writes the member chain depth first; each child member is written in its own member
        /// element after its parent's group.
        /// </summary>
        private void WriteMember(XmlWriter writer, MapMember mapMember)
        {
            WriteElement(writer, mapMember.Group);
            if (mapMember.ChildMember != null)
            {
                WriteObjectElement(writer, mapMember.ChildMember, WriteMember);
            }
        }

        #region ReadCollection
        /// <summary>
        /// Makes one new T for each child element of the wrapper. It takes the item's Name
        /// attribute only when nameSetter is given and hands each inner element to fieldReader. The
        /// outer loop ends at the wrapper's own end tag, which it finds by the local name saved on
        /// entry.
        /// </summary>
        private IEnumerable<T> ReadCollection<T>(XmlElementReader reader, string elementName, Action<T, string> nameSetter, Func<XmlElementReader, T, bool> fieldReader) where T : new()
        {
            Context.RegisterVerbose($"Begin Read Collection of {elementName}");
            string localName = reader.LocalName;
            var items = new List<T>();

            // A self-closing wrapper has no end tag, so reading further would consume the elements
            // that follow it; the method returns an empty list instead.
            if (reader.IsEmptyElement)
            {
                Context.RegisterVerbose($"End Read Collection of {elementName}");
                return items;
            }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var item = new T();
                    if (nameSetter != null)
                    {
                        ReadNameAttribute(reader, name => nameSetter(item, name));
                    }
                    // A self-closing item has no fields; it is still added with only its name set.
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // fieldReader returns false for element names it doesn't handle;
                                // the node is then logged and its whole subtree skipped.
                                if (!fieldReader(reader, item))
                                {
                                    ReportUnexpectedNode(elementName, reader);
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                            {
                                break;
                            }
                        }
                    }
                    items.Add(item);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                {
                    break;
                }
            }

            Context.RegisterVerbose($"End Read Collection of {elementName}");
            return items;
        }

        private void ReadNameAttribute(XmlElementReader reader, Action<string> setter)
        {
            // With no attributes the reader is left where it is. If attributes exist but Name is
            // not among them, GetAttribute gives null and the setter receives null.
            if (0 >= reader.AttributeCount)
            {
                return;
            }
            setter(reader.GetAttribute("Name"));

            // as Name is the only attribute that is expected, moving back to the element is enough
            reader.MoveToElement();
        }

        private void ReportUnexpectedNode(string elementName, XmlElementReader reader)
        {
            // The reader is moved to the end of the whole unexpected subtree, so its children are
            // not read as fields.
            Context.RegisterWarning($"Unexpected node for {elementName}: {reader.LocalName},");
            if (reader.IsEmptyElement)
                return;
            // Trace for <X><Y><Z/></Y></X> with the reader on X: Y raises depth to 1, the empty Z
            // leaves it unchanged, </Y> lowers it to 0, and </X> finds 0 and stops with the reader
            // on X's end tag.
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

        #region Helpers

        /// <summary>
        /// "Silently" ignores empty <paramref name="value"/> string skipping of element from output.
        /// Required to compensate missing means to avoid seriazlizing null and empty elements,
        /// such as appears with ExpressionInfo type and could appear for number serializations
        /// in designer when user enables settings with no values set.
        /// </summary>
        public void WriteElement(XmlWriter writer, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            writer.WriteElementString(name, value);
        }

        /// <summary>
        /// A null element writes nothing at all. Otherwise fieldsWriter runs between the start and
        /// end tags, so it may add attributes first and then children.
        /// </summary>
        private void WriteObject<T>(XmlWriter writer, string name, T element, Action<XmlWriter, T> fieldsWriter) where T : class
        {
            Context.RegisterVerbose($@"Begin Write {name}");

            if (element == null)
            {
                Context.RegisterVerbose($@"{name} object passed in is null or empty");
                return;
            }

            writer.WriteStartElement(name);
            fieldsWriter(writer, element);
            writer.WriteEndElement();

            Context.RegisterVerbose($@"End Write {name}");
        }
        private void WriteNameElement<T>(XmlWriter writer, T item, Expression<Func<T, string>> expr)
        {
            // The expression is compiled on every call to read the property value. The element
            // name is the accessed member's name: m => m.DataSetName writes a DataSetName element.
            // A lambda whose body is not a plain member access fails the cast with
            // InvalidCastException.
            string value = expr.Compile()(item);
            string elementName = ((MemberExpression)expr.Body).Member.Name;
            WriteElement(writer, elementName, value);
        }
        private void WriteExpression<T>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr, bool force = false)
        {
            // No default is passed, so any non-empty expression is written. force only adds an
            // empty element when the expression is null or empty.
            WriteExpressionInfo(writer, item, expr, force, null);
        }

        /// <summary>
        /// Allows to not write default expressions (elements like EvaluatePeriodOptions with the "Auto" default value)
        /// </summary>
        private void WriteExpressionWithDefault<T, T1>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr,
            T1 defaultValue) where T1 : IConvertible
        {
            // The default is turned into text with the invariant culture. For example, a default
            // whose text is Auto suppresses an expression reading Auto or auto, because the later
            // comparison ignores case.
            WriteExpressionInfo(writer, item, expr, false, defaultValue.ToString(CultureInfo.InvariantCulture));
        }

        private void WriteExpressionInfo<T>(XmlWriter writer, T item, Expression<Func<T, ExpressionInfo>> expr, bool force, string defaultValue)
        {
            ExpressionInfo expressionInfo = expr.Compile()(item);
            string elementName = ((MemberExpression)expr.Body).Member.Name;
            WriteExpressionInfoValue(writer, elementName, expressionInfo, force, defaultValue);
        }

        /// <summary>
        /// Writes an expression value unless it is empty or equals the default value
        /// </summary>
        private static void WriteExpressionInfoValue(XmlWriter writer, string elementName, ExpressionInfo expressionInfo, bool force, string defaultValue)
        {
            // When defaultValue is null, comparing it with a non-null expression's text gives
            // false, so the expression is written. Trace: the text "Auto" against the default
            // "AUTO" counts as equal, so nothing is written unless force is set.
            bool isNotEmpty = expressionInfo != ExpressionInfo.EmptyString;
            bool isNotNull = expressionInfo != null;
            if (isNotEmpty && isNotNull && !StringComparer.InvariantCultureIgnoreCase.Equals(expressionInfo.ToString(), defaultValue))
            {
                writer.WriteElementString(elementName, expressionInfo);
                return;
            }

            if (force)
            {
                // With a null value WriteElementString writes an empty element, so the element is
                // present but has no text.
                writer.WriteElementString(elementName, null);
            }
        }

        private void WriteObjectElement<T>(XmlWriter writer, T element, Action<XmlWriter, T> fieldsWriter) where T : class
        {
            // The name comes from the static type argument, not the runtime type, so a MapMember
            // argument always produces a MapMember element.
            string name = typeof(T).Name;
            WriteObject(writer, name, element, fieldsWriter);
        }

        private void WriteCollection<T>(XmlWriter writer, string itemElementName, ICollection<T> items, Action<XmlWriter, T> fieldsWriter) where T : class
        {
            // The wrapper name is the item name plus "s"; for example, item name Filter gives a
            // Filters wrapper.
            string elementName = itemElementName + "s";
            WriteCollectionItems(writer, elementName, itemElementName, items, fieldsWriter);
        }
        private void WriteCollectionItems<T>(XmlWriter writer, string collectionElementName, string itemElementName, ICollection<T> items, Action<XmlWriter, T> fieldsWriter) where T : class
        {
            // A null or empty collection produces no wrapper element at all.
            if (items == null || items.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(collectionElementName);
            foreach (var item in items)
            {
                WriteObject(writer, itemElementName, item, fieldsWriter);
            }
            writer.WriteEndElement();
        }

        private void WriteExpressionCollection(XmlWriter writer, string collectionElementName, string itemElementName, ICollection<ExpressionInfo> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(collectionElementName);
            foreach (var item in items)
            {
                // Null and empty items are skipped, but the wrapper is still written. A list that
                // holds only empty expressions therefore produces an empty wrapper element.
                if (item != null && item != ExpressionInfo.EmptyString)
                {
                    writer.WriteElementString(itemElementName, item);
                }
            }
            writer.WriteEndElement();
        }

        private void WriteLength(ReportItem owner, Length value, string elementName, XmlWriter writer)
        {
            WriteLengthValue(owner, value, elementName, writer, false);
        }
        private void WriteLengthValue(ReportItem owner, Length value, string elementName, XmlWriter writer, bool writeNull)
        {
            // Lengths owned by a table cell are not written by this method.
            if (ElementSerializerBase.IsTableCell(owner))
            {
                return;
            }
            // Undefined or invalid lengths are skipped. A length whose twip count casts to 0 is
            // also skipped unless writeNull is set, so WriteLength drops zero lengths.
            if (!value.IsUndefined && value.IsValid && (writeNull || (int)value.ToTwips() != 0))
            {
                writer.WriteElementString(elementName, value);
            }
        }

        private static bool IsExpressionEqual(ExpressionInfo expr, string value)
        {
            // A null expression matches no value, including null.
            if (null == expr)
            {
                return false;
            }
            // The comparison uses invariant culture and ignores case, so the texts "Auto" and
            // "AUTO" count as equal.
            return StringComparer.InvariantCultureIgnoreCase.Equals(expr.ToString(), value);
        }
        #endregion

        private T ReadObject<T>(XmlElementReader reader, Func<XmlElementReader, T, bool> func) where T : new()
        {
            // Adapts the two-argument field reader to ReadElement's callback by dropping the
            // serializer argument. The new T is filled in place.
            return ReadElement<T>(reader, new T(),
                (T item, XmlElementReader elementReader, ElementSerializer<GrapeCity.QuaveRen.PageReportModel.Map> serializer) => func(elementReader, item),
                null);
        }
    }
}
