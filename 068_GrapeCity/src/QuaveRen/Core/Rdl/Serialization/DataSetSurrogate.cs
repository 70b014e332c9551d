/*
 * Reads and writes the RDL DataSet element and its nested Fields, Query, SharedDataSet and
 * QueryParameters children. Reading goes through the base helpers ReadChildren, ReadCollection and
 * ReadChildElements. Each child element is handed to a lambda that returns true when it consumed
 * the element and false otherwise. Query children are dispatched through a static table of element
 * names and actions instead of a switch. Writing emits the children in a fixed alphabetical order
 * and skips most properties that equal the defaults held by the serialization context, so after a
 * read and a write an element that only restated a default is no longer present. The Query and
 * SharedDataSet paths share ReadQueryParameters and WriteQueryParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Surrogate implementation for the DataSet type.
    /// </summary>
    internal sealed class DataSetSurrogate : ElementSerializer<DataSet>
    {
        /// <summary>
        /// Maps each Query child element name to an action that sets the matching Query property.
        /// The third argument is the serializer instance. Because the table is static, the
        /// QueryParameters entry casts it back to DataSetSurrogate to reach the instance method
        /// ReadQueryParameters. Timeout must lie between 0 and int.MaxValue, and the reader's line
        /// number and position are passed so a rejected value can be located in the source.
        /// </summary>
        static readonly Dictionary<XName, Action<Query, XmlElementReader, ElementSerializer<DataSet>>> QueryPropertyReaders =
            new Dictionary<XName, Action<Query, XmlElementReader, ElementSerializer<DataSet>>>()
            {
                { QueryElementNames.QueryCommandText, (q, r, a) => q.CommandText = ExpressionInfo.Parse(r.ReadString()) },
                { QueryElementNames.QueryCommandType, (q, r, a) => q.CommandType = EnumReader.ReadEnum(r, q.CommandType, false) },
                { QueryElementNames.QueryDataSourceName, (q, r, a) => q.DataSourceName = r.ReadString() },
                { QueryElementNames.QueryParameters, (q, r, s) => q.QueryParameters.AddRange(((DataSetSurrogate)s).ReadQueryParameters(r)) },
                { QueryElementNames.QueryTimeout, (q, r, a) => q.Timeout = ValueValidator.ValidateInteger(r.ReadString(), "Timeout", 0, int.MaxValue, r.LineNumber, r.LinePosition) },
            };

        /// <summary>
        /// The implicit string-to-XName conversion gives these names an empty namespace part.
        /// </summary>
        static class QueryElementNames
        {
            public static readonly XName QueryCommandText = "CommandText";
            public static readonly XName QueryCommandType = "CommandType";
            public static readonly XName QueryDataSourceName = "DataSourceName";
            public static readonly XName QueryParameters = "QueryParameters";
            public static readonly XName QueryTimeout = "Timeout";
        }

        public DataSetSurrogate(SerializationContext manager) : base(manager, "DataSet")
        {
        }

        protected override void ReadProperties(XmlElementReader reader, DataSet dataSet)
        {
            ReadChildren(reader, dataSet,
                (dataSet1, reader1, surrogate) =>
                {
                    // A child outside the RDL namespace is reported as not consumed and is left to
                    // the base helper. Only the DataSet level makes this check; the nested Field,
                    // Query and SharedDataSet readers switch on the local name alone.
                    if (!surrogate.Manager.IsRdlNamespace(reader1.NamespaceURI))
                        return false;

                    var propertyName = reader1.LocalName;
                    switch (propertyName)
                    {
                        case "AccentSensitivity":
                            dataSet1.AccentSensitivity = EnumReader.ReadEnum(reader1, dataSet1.AccentSensitivity, false);
                            break;
                        case "CaseSensitivity":
                            dataSet1.CaseSensitivity = EnumReader.ReadEnum(reader1, dataSet1.CaseSensitivity, false);
                            break;
                        case "Collation":
                            dataSet1.Collation = reader1.ReadString();
                            break;
                        case "Fields":
                            ReadFields(reader1, dataSet.Fields);
                            break;
                        case "Filters":
                            // ReadList may give null, and the empty sequence keeps AddRange from
                            // receiving it. Filters read here are appended to the collection's
                            // current contents rather than replacing them.
                            dataSet1.Filters.AddRange(surrogate.ReadList<IList<Filter>>("Filters", reader1) ??
                                Enumerable.Empty<Filter>());
                            break;
                        case "KanatypeSensitivity":
                            dataSet1.KanatypeSensitivity = EnumReader.ReadEnum(reader1, dataSet1.KanatypeSensitivity, false);
                            break;
                        case "Query":
                            dataSet1.Query = ReadQuery(reader1);
                            break;
                        case "SharedDataSet":
                            dataSet1.SharedDataSet = ReadSharedDataSet(reader1);
                            break;
                        case "WidthSensitivity":
                            dataSet1.WidthSensitivity = EnumReader.ReadEnum(reader1, dataSet1.WidthSensitivity, false);
                            break;
                        default:
                            return false;
                    }

                    return true;
                },
                (d, r) => d.Name = r.GetAttribute("Name"));
        }

        /// <summary>
        /// Each Field child becomes an entry in destinationCollection, named from its Name
        /// attribute. DataField is stored as raw text, while Value goes through ReadExpression. Any
        /// other child returns false.
        /// </summary>
        private void ReadFields(XmlElementReader reader, FieldCollection destinationCollection)
        {
            ReadCollection(reader, destinationCollection, "Field",
                (field, childReader, surrogate) =>
                {
                    var propertyName = childReader.LocalName;
                    switch (propertyName)
                    {
                        case "DataField":
                            field.DataField = childReader.ReadString();
                            break;
                        case "Value":
                            field.Value = ReadExpression(childReader);
                            break;
                        default:
                            return false;
                    }
                    return true;
                }, (field, reader1) => field.Name = reader1.GetAttribute("Name"), false);
        }

        /// <summary>
        /// Builds a fresh Query and reads it under the current element's own local name. Every
        /// child is dispatched through QueryPropertyReaders.
        /// </summary>
        private Query ReadQuery(XmlElementReader reader)
        {
            return ReadChildElements(new Query(), reader, reader.LocalName, QueryPropertyReaders, null);
        }

        /// <summary>
        /// A SharedDataSet keeps only a reference string and its own parameter list. Its parameters
        /// are read by the same ReadQueryParameters used for Query.
        /// </summary>
        private SharedDataSet ReadSharedDataSet(XmlElementReader reader)
        {
            return ReadChildren(reader, new SharedDataSet(),
                (dataSet, reader1, surrogate) =>
                {
                    var propertyName = reader1.LocalName;
                    switch (propertyName)
                    {
                        case "SharedDataSetReference":
                            dataSet.SharedDataSetReference = reader1.ReadString();
                            break;
                        case "QueryParameters":
                            dataSet.QueryParameters.AddRange(ReadQueryParameters(reader1));
                            break;
                        default:
                            return false;
                    }
                    return true;
                }, null);
        }

        /// <summary>
        /// Returns a new list instead of filling a target, so both callers AddRange the result onto
        /// their existing parameter collections. Only a Value child is recognised, and it is parsed
        /// with ExpressionInfo.Parse.
        /// </summary>
        private ICollection<QueryParameter> ReadQueryParameters(XmlElementReader reader)
        {
            return ReadCollection(reader, new List<QueryParameter>(), "QueryParameter",
                (parameter, reader1, surrogate) =>
                {
                    if (reader1.LocalName == "Value")
                        parameter.Value = ExpressionInfo.Parse(reader1.ReadString());
                    else
                        return false;
                    return true;
                },
            (parameter, reader1) => parameter.Name = reader1.GetAttribute("Name"), false);
        }

        /// <summary>
        /// Query is written unconditionally, so dataSet.Query has to be set before writing. Every
        /// other child is optional.
        /// </summary>
        protected override void WriteProperties(XmlWriter writer, DataSet dataSet)
        {
            writer.WriteStartElement("DataSet", Manager.NamespaceUri);
            writer.WriteAttributeString("Name", dataSet.Name);

            if (dataSet.AccentSensitivity != Manager.Defaults.AccentSensitivityDefault)
                writer.WriteElementString("AccentSensitivity", dataSet.AccentSensitivity.ToString());
            if (dataSet.CaseSensitivity != Manager.Defaults.CaseSensitivityDefault)
                writer.WriteElementString("CaseSensitivity", dataSet.CaseSensitivity.ToString());
            if (dataSet.Collation.Length > 0)
                writer.WriteElementString("Collation", dataSet.Collation);
            if (dataSet.Fields != null && dataSet.Fields.Count > 0)
                WriteFields(dataSet.Fields, writer);
            // Filters are delegated to the surrogate registered under "Filters" in this
            // serializer's namespace. Unlike Fields, they are written whenever the collection is
            // non-null, even when it is empty.
            if (dataSet.Filters != null)
                Manager.Surrogates.GetSurrogate("Filters", NamespaceURI).Write(dataSet.Filters, writer);
            if (dataSet.KanatypeSensitivity != Manager.Defaults.KanatypeSensitivityDefault)
                writer.WriteElementString("KanatypeSensitivity", dataSet.KanatypeSensitivity.ToString());
            WriteQuery(dataSet.Query, writer);
            if (dataSet.SharedDataSet != null)
                WriteSharedDataSet(dataSet.SharedDataSet, writer);
            if (dataSet.WidthSensitivity != Manager.Defaults.WidthSensitivityDefault)
                writer.WriteElementString("WidthSensitivity", dataSet.WidthSensitivity.ToString());
            writer.WriteEndElement();

            Manager.RegisterVerbose("End DataSet Surrogate OnWrite");
        }

        /// <summary>
        /// The empty check repeats the caller's guard. Each field always gets a Name attribute.
        /// DataField is written only when non-empty. Value is written only when it is neither null
        /// nor EmptyString.
        /// </summary>
        private void WriteFields(FieldCollection fields, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteFields");

            if (fields.Count == 0)
            {
                Manager.RegisterVerbose("Fields passed in is empty");
                return;
            }

            writer.WriteStartElement("Fields");
            foreach (var field in fields)
            {
                writer.WriteStartElement("Field");
                writer.WriteAttributeString("Name", field.Name);
                if(field.DataField.Length > 0)
                    writer.WriteElementString("DataField", field.DataField);
                if (field.Value != ExpressionInfo.EmptyString && field.Value != null)
                    writer.WriteElementString("Value", field.Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteFields");
        }

        /// <summary>
        /// CommandText and DataSourceName are always written, so every Query element carries both
        /// even when they are empty. CommandType and Timeout appear only when they differ from the
        /// context defaults.
        /// </summary>
        private void WriteQuery(Query query, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteQuery");

            writer.WriteStartElement("Query");
            // When CommandText equals EmptyString, an empty CommandText element is still written
            // instead of being omitted. Otherwise the expression is converted with its explicit
            // string cast.
            if (query.CommandText != ExpressionInfo.EmptyString)
                writer.WriteElementString("CommandText", (string)query.CommandText);
            else
            {
                writer.WriteElementString("CommandText", "");
            }

            writer.WriteElementString("DataSourceName", query.DataSourceName);

            if (query.CommandType != Manager.Defaults.QueryCommandTypeDefault)
                writer.WriteElementString("CommandType", query.CommandType.ToString());
            if (query.QueryParameters != null && query.QueryParameters.Count > 0)
                WriteQueryParameters(query.QueryParameters, writer);
            if (query.Timeout != Manager.Defaults.TimeoutDefault)
                writer.WriteElementString("Timeout", XmlConvert.ToString(query.Timeout));

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteQuery");
        }

        /// <summary>
        /// SharedDataSetReference is always written, even when empty. Parameters are written only
        /// when present.
        /// </summary>
        private void WriteSharedDataSet(SharedDataSet sharedDataSet, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteSharedDataSet");

            writer.WriteStartElement("SharedDataSet");
            writer.WriteElementString("SharedDataSetReference", sharedDataSet.SharedDataSetReference);
            if (sharedDataSet.QueryParameters != null && sharedDataSet.QueryParameters.Count > 0)
                WriteQueryParameters(sharedDataSet.QueryParameters, writer);

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteSharedDataSet");
        }

        /// <summary>
        /// Every parameter always gets a Value element, written empty for EmptyString. This differs
        /// from fields, which leave Value out entirely when it is empty.
        /// </summary>
        private void WriteQueryParameters(QueryParameterCollection queryParameters, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteQueryParameters");
            if (queryParameters == null || queryParameters.Count == 0)
            {
                Manager.RegisterVerbose("QueryParameters passed in is null");
                return;
            }

            writer.WriteStartElement("QueryParameters");
            foreach (var queryParameter in queryParameters)
            {
                writer.WriteStartElement("QueryParameter");
                writer.WriteAttributeString("Name", queryParameter.Name);

                if (queryParameter.Value != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Value", (string)queryParameter.Value);
                else
                    writer.WriteElementString("Value", "");

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteQueryParameters");
        }
    }
}
