/*
 * Reads and writes the RDL DataSet element for a DataSet model object. On read, ReadContent hands
 * each child element to ReadDataSetElement, which dispatches by local name to helpers for fields,
 * the query, the shared data set, filters and the sensitivity and collation settings. Query
 * children are routed through the QuerySetters table, and query parameters are read by
 * ReadQueryParameterElement under both Query and SharedDataSet. On write, the overriding write
 * method emits the DataSet element with its Name attribute and children in a fixed order, leaving
 * out settings equal to the manager's defaults and delegating fields, query, shared data set and
 * query parameters to the Write helpers, while filters and parameter default values go through
 * surrogates looked up on the manager.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class DataSetSurrogate : ElementSurrogate<DataSet>
    {
        /// <summary>
        /// Maps each Query child element name to a setter that reads that element's content into
        /// the Query. Only the QueryParameters entry casts the surrogate argument to
        /// DataSetSurrogate, so it needs this surrogate type. Timeout text must be an integer from
        /// 0 to int.MaxValue, checked by ValueValidator with the reader's line and position;
        /// CommandType passes the Query's current value to ReadEnum.
        /// </summary>
        private static readonly Dictionary<XName, Action<Query, ReportXmlReader, ElementSurrogate<DataSet>>> QuerySetters = new Dictionary<XName, Action<Query, ReportXmlReader, ElementSurrogate<DataSet>>>
        {
            { QueryNames.QueryCommandText, (q, r, s) => q.CommandText = ExpressionInfo.Parse(r.ReadString()) },
            { QueryNames.QueryCommandType, (q, r, s) => q.CommandType = ReaderExtensions.ReadEnum<QueryCommandType>(r, q.CommandType, false) },
            { QueryNames.QueryDataSourceName, (q, r, s) => q.DataSourceName = r.ReadString() },
            { QueryNames.QueryParameters, (q, r, s) => q.QueryParameters.AddRange(((DataSetSurrogate)s).ReadQueryParameters(r)) },
            { QueryNames.QueryTimeout, (q, r, s) => q.Timeout = ValueValidator.ValidateInteger(r.ReadString(), "Timeout", 0, int.MaxValue, r.LineNumber, r.LinePosition) }
        };

        /// <summary>
        /// Passes the element name DataSet to the base surrogate.
        /// </summary>
        public DataSetSurrogate(RdlManager manager)
          : base(manager, "DataSet")
        {
        }

        /// <summary>
        /// The lambda takes the DataSet's Name from its attribute, and each child element is passed
        /// to ReadDataSetElement through alqa.
        /// </summary>
        protected override void ReadContent(ReportXmlReader reader, DataSet dataSet) => this.alqa<DataSet>(reader, dataSet, ReadDataSetElement, (d, r) => d.Name = r.GetAttribute("Name"));

        /// <summary>
        /// Handles one child element of DataSet and returns true when it consumed it; it returns
        /// false when the element's namespace is not an RDL namespace or its local name is not one
        /// of the cases below.
        /// </summary>
        private static bool ReadDataSetElement(DataSet dataSet, ReportXmlReader reader, ElementSurrogate<DataSet> surr)
        {
            if (!surr.Manager.IsRdlNamespace(reader.NamespaceURI))
                return false;
            switch (reader.LocalName)
            {
                // The DataSet's own Fields collection is passed as the destination, so fields are
                // read directly into it.
                case "Fields":
                    ((DataSetSurrogate)surr).ReadFields(reader, dataSet.Fields);
                    break;
                case "SharedDataSet":
                    dataSet.SharedDataSet = ((DataSetSurrogate)surr).ReadSharedDataSet(reader);
                    break;
                case "Filters":
                    // If the Filters surrogate returns null, an empty sequence is added instead,
                    // so AddRange never receives null.
                    dataSet.Filters.AddRange(surr.ReadSurrogate<IList<GrapeCity.QuaveRen.PageReportModel.Filter>>("Filters", reader) ?? Enumerable.Empty<GrapeCity.QuaveRen.PageReportModel.Filter>());
                    break;
                case "CaseSensitivity":
                    // Each sensitivity enum passes the DataSet's current value to ReadEnum along
                    // with false.
                    dataSet.CaseSensitivity = ReaderExtensions.ReadEnum<CaseSensitivity>(reader, dataSet.CaseSensitivity, false);
                    break;
                case "Query":
                    // ReadQuery builds a new Query every time, so a second Query element replaces
                    // the first rather than merging into it.
                    dataSet.Query = ((DataSetSurrogate)surr).ReadQuery(reader);
                    break;
                case "KanatypeSensitivity":
                    dataSet.KanatypeSensitivity = ReaderExtensions.ReadEnum<KanatypeSensitivity>(reader, dataSet.KanatypeSensitivity, false);
                    break;
                case "Collation":
                    dataSet.Collation = reader.ReadString();
                    break;
                case "AccentSensitivity":
                    dataSet.AccentSensitivity = ReaderExtensions.ReadEnum<AccentSensitivity>(reader, dataSet.AccentSensitivity, false);
                    break;
                case "WidthSensitivity":
                    dataSet.WidthSensitivity = ReaderExtensions.ReadEnum<WidthSensitivity>(reader, dataSet.WidthSensitivity, false);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a Fields element into destinationCollection, taking each Field's Name from its
        /// attribute and handing its children to ReadFieldElement.
        /// </summary>
        private void ReadFields(ReportXmlReader reader, FieldCollection destinationCollection) => this.alqg<Field>(reader, destinationCollection, (XName)"Field", ReadFieldElement, (field, r) => field.Name = r.GetAttribute("Name"), false);

        /// <summary>
        /// Accepts DataField as plain text and Value through alpx, and returns false for any other
        /// child; unlike ReadDataSetElement it does not check the namespace.
        /// </summary>
        private bool ReadFieldElement(Field field, ReportXmlReader reader, ElementSurrogate<DataSet> surr)
        {
            string localName = reader.LocalName;
            if (localName == "DataField")
                field.DataField = reader.ReadString();
            else if (localName == "Value")
                field.Value = ElementSurrogate<DataSet>.alpx(reader);
            else
                return false;
            return true;
        }

        /// <summary>
        /// The element name passed is the current local name, and children are dispatched through
        /// the QuerySetters table.
        /// </summary>
        private Query ReadQuery(ReportXmlReader reader) => this.alqc<Query>(new Query(), reader, (XName)reader.LocalName, QuerySetters, null);

        /// <summary>
        /// Builds a new SharedDataSet whose children go to ReadSharedDataSetElement; null is passed
        /// where ReadContent passes its Name lambda.
        /// </summary>
        private SharedDataSet ReadSharedDataSet(ReportXmlReader reader) => this.alqa<SharedDataSet>(reader, new SharedDataSet(), ReadSharedDataSetElement, null);

        /// <summary>
        /// Accepts SharedDataSetReference and QueryParameters in any namespace; parameters are read
        /// with the same helper that Query uses.
        /// </summary>
        private static bool ReadSharedDataSetElement(SharedDataSet dataSet, ReportXmlReader reader, ElementSurrogate<DataSet> surrogate)
        {
            switch (reader.LocalName)
            {
                case "SharedDataSetReference":
                    dataSet.SharedDataSetReference = reader.ReadString();
                    return true;
                case "QueryParameters":
                    dataSet.QueryParameters.AddRange(((DataSetSurrogate)surrogate).ReadQueryParameters(reader));
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Collects QueryParameter children into a new list, taking each Name from its attribute;
        /// callers append the returned list to their own QueryParameters.
        /// </summary>
        private ICollection<QueryParameter> ReadQueryParameters(ReportXmlReader reader) => this.alqg<QueryParameter>(reader, new List<QueryParameter>(), (XName)"QueryParameter", ReadQueryParameterElement, (parameter, r) => parameter.Name = r.GetAttribute("Name"), false);

        private static bool ReadQueryParameterElement(QueryParameter parameter, ReportXmlReader reader, ElementSurrogate<DataSet> surrogate)
        {
            // Extension-namespace elements allow only IsMultiline and IsHidden. Any other
            // extension element returns false instead of falling through to the standard names
            // below, so an extension element named, for example, Caption is not read as the
            // caption.
            if (surrogate.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
            {
                switch (reader.LocalName)
                {
                    case "IsMultiline":
                        parameter.IsMultiline = reader.ReadBool();
                        return true;
                    case "IsHidden":
                        parameter.IsHidden = reader.ReadBool();
                        return true;
                    default:
                        return false;
                }
            }
            switch (reader.LocalName)
            {
                case "AllowBlank":
                    parameter.AllowBlank = reader.ReadBool();
                    return true;
                case "Caption":
                    parameter.Caption = reader.ReadString();
                    return true;
                case "DbType":
                    // DbType uses the two-argument ReadEnum, unlike the other enum reads in this
                    // file, which pass false as a third argument.
                    parameter.DbType = ReaderExtensions.ReadEnum<ReportParameterDataType>(reader, parameter.DbType);
                    return true;
                case "DefaultValue":
                    // DefaultValue is read through the DefaultValue surrogate, with the
                    // parameter's current value passed along.
                    parameter.DefaultValue = surrogate.ReadSurrogateOrDefault<DefaultValue>(reader, parameter.DefaultValue);
                    return true;
                case "IsMultiValued":
                    parameter.IsMultiValued = reader.ReadBool();
                    return true;
                case "IsNullable":
                    parameter.IsNullable = reader.ReadBool();
                    return true;
                case "Value":
                    // Value is parsed as an expression, the same way as CommandText.
                    parameter.Value = ExpressionInfo.Parse(reader.ReadString());
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes the DataSet element in the manager's RDL namespace. Children are written in a
        /// fixed order: AccentSensitivity, CaseSensitivity, Collation, Fields, Filters,
        /// KanatypeSensitivity, Query, SharedDataSet, WidthSensitivity.
        /// </summary>
        protected override void __n1add800a5124b47273590edf(XmlWriter writer, DataSet dataSet)
        {
            writer.WriteStartElement("DataSet", Manager.NamespaceUri);
            writer.WriteAttributeString("Name", dataSet.Name);
            // Sensitivity settings equal to Manager.Defaults are omitted.
            if (dataSet.AccentSensitivity != Manager.Defaults.AccentSensitivityDefault)
                writer.WriteElementString("AccentSensitivity", dataSet.AccentSensitivity.ToString());
            if (dataSet.CaseSensitivity != Manager.Defaults.CaseSensitivityDefault)
                writer.WriteElementString("CaseSensitivity", dataSet.CaseSensitivity.ToString());
            // Collation must not be null because Length is read; an empty collation is omitted.
            if (dataSet.Collation.Length > 0)
                writer.WriteElementString("Collation", dataSet.Collation);
            if (dataSet.Fields != null && dataSet.Fields.Count > 0)
                WriteFields(dataSet.Fields, writer);
            // Filters are written whenever the list exists, even when it is empty; the output for
            // an empty list is left to the Filters surrogate.
            if (dataSet.Filters != null)
                Manager.Surrogates.GetSurrogate("Filters", NamespaceURI).Write(dataSet.Filters, writer);
            if (dataSet.KanatypeSensitivity != Manager.Defaults.KanatypeSensitivityDefault)
                writer.WriteElementString("KanatypeSensitivity", dataSet.KanatypeSensitivity.ToString());
            // Query is written unconditionally, so dataSet.Query must not be null because
            // WriteQuery reads its members directly.
            WriteQuery(dataSet.Query, writer);
            if (dataSet.SharedDataSet != null)
                WriteSharedDataSet(dataSet.SharedDataSet, writer);
            if (dataSet.WidthSensitivity != Manager.Defaults.WidthSensitivityDefault)
                writer.WriteElementString("WidthSensitivity", dataSet.WidthSensitivity.ToString());
            writer.WriteEndElement();
            Manager.RegisterVerbose("End DataSet Surrogate OnWrite");
        }

        /// <summary>
        /// Writes a Fields element with one Field per entry, each carrying its Name attribute. It
        /// returns without writing anything when the collection is empty, a case the DataSet writer
        /// already checks before calling.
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
            foreach (Field field in fields)
            {
                writer.WriteStartElement("Field");
                writer.WriteAttributeString("Name", field.Name);
                // DataField must be non-null; an empty DataField is omitted.
                if (field.DataField.Length > 0)
                    writer.WriteElementString("DataField", field.DataField);
                // Value is written only when it is neither ExpressionInfo.EmptyString nor null.
                if (field.Value != ExpressionInfo.EmptyString && field.Value != null)
                    writer.WriteElementString("Value", field.Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteFields");
        }

        /// <summary>
        /// CommandText and DataSourceName are always written, with CommandText as an empty element
        /// when it equals ExpressionInfo.EmptyString. CommandType and Timeout are written only when
        /// they differ from the manager's defaults.
        /// </summary>
        private void WriteQuery(Query query, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteQuery");
            writer.WriteStartElement("Query");
            if (query.CommandText != ExpressionInfo.EmptyString)
                writer.WriteElementString("CommandText", (string)query.CommandText);
            else
                writer.WriteElementString("CommandText", "");
            writer.WriteElementString("DataSourceName", query.DataSourceName);
            if (query.CommandType != Manager.Defaults.QueryCommandTypeDefault)
                writer.WriteElementString("CommandType", query.CommandType.ToString());
            if (query.QueryParameters != null && query.QueryParameters.Count > 0)
                WriteQueryParameters(query.QueryParameters, writer);
            // XmlConvert gives culture-independent integer text, so 30 is written as 30 under any
            // culture.
            if (query.Timeout != Manager.Defaults.TimeoutDefault)
                writer.WriteElementString("Timeout", XmlConvert.ToString(query.Timeout));
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteQuery");
        }

        private void WriteSharedDataSet(SharedDataSet sharedDataSet, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteSharedDataSet");
            writer.WriteStartElement("SharedDataSet");
            // SharedDataSetReference is always written, and parameters follow only when there is
            // at least one.
            writer.WriteElementString("SharedDataSetReference", sharedDataSet.SharedDataSetReference);
            if (sharedDataSet.QueryParameters != null && sharedDataSet.QueryParameters.Count > 0)
                WriteQueryParameters(sharedDataSet.QueryParameters, writer);
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteSharedDataSet");
        }

        /// <summary>
        /// Writes a QueryParameters element with one QueryParameter per entry. Nullable flags and
        /// DbType are written only when they have a value, so an unset flag stays absent rather
        /// than being written as false.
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
            foreach (QueryParameter parameter in queryParameters)
            {
                writer.WriteStartElement("QueryParameter");
                writer.WriteAttributeString("Name", parameter.Name);
                // Booleans go through XmlConvert, which writes lowercase true or false.
                if (parameter.AllowBlank.HasValue)
                    writer.WriteElementString("AllowBlank", XmlConvert.ToString(parameter.AllowBlank.Value));
                if (!string.IsNullOrEmpty(parameter.Caption))
                    writer.WriteElementString("Caption", parameter.Caption);
                // ToString on the nullable gives the enum name of the value it holds.
                if (parameter.DbType.HasValue)
                    writer.WriteElementString("DbType", parameter.DbType.ToString());
                if (parameter.DefaultValue != null)
                    Manager.Surrogates.GetSurrogate(typeof(DefaultValue)).Write(parameter.DefaultValue, writer);
                if (parameter.IsMultiValued.HasValue)
                    writer.WriteElementString("IsMultiValued", XmlConvert.ToString(parameter.IsMultiValued.Value));
                if (parameter.IsNullable.HasValue)
                    writer.WriteElementString("IsNullable", XmlConvert.ToString(parameter.IsNullable.Value));
                // IsMultiline and IsHidden are written with the prefix dd in the RdlExtension
                // namespace from Manager.GetNamespaceUri, not the default RDL namespace; the
                // reader handles these two names only in its extension-namespace branch.
                if (parameter.IsMultiline.HasValue)
                    writer.WriteElementString("dd", "IsMultiline", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(parameter.IsMultiline.Value));
                if (parameter.IsHidden.HasValue)
                    writer.WriteElementString("dd", "IsHidden", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(parameter.IsHidden.Value));
                // Value is always written: ExpressionInfo.EmptyString becomes an empty element,
                // and any other value is written as the expression's string conversion.
                if (parameter.Value != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Value", (string)parameter.Value);
                else
                    writer.WriteElementString("Value", "");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteQueryParameters");
        }

        /// <summary>
        /// XName keys for the Query children in QuerySetters; they are created from plain strings
        /// and so carry no namespace.
        /// </summary>
        private static class QueryNames
        {
            private static readonly XNamespace ExtensionNamespace = XNamespace.Get(RdlSchemas.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));
            public static readonly XName QueryCommandText = "CommandText";
            public static readonly XName QueryCommandType = "CommandType";
            public static readonly XName QueryDataSourceName = "DataSourceName";
            public static readonly XName QueryParameters = "QueryParameters";
            public static readonly XName QueryTimeout = "Timeout";
        }
    }
}
