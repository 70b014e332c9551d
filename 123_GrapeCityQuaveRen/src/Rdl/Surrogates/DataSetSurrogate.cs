/*
 * Converts a report DataSet between its XML form and the model: name, fields, query or shared data
 * set, filters and sensitivity settings. ReadNode walks the children and calls ReadDataSetProp for
 * each, and that method hands nested elements to the private readers. The Query element is read
 * through a dispatch table keyed by XName. Writing emits the children alphabetically, and optional
 * settings are omitted when they equal the Manager's defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using DataSetNode = GrapeCity.QuaveRen.PageReportModel.DataSet;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class DataSetSurrogate : SurrogateBase<DataSetNode>
	{
		public DataSetSurrogate(Manager manager) : base(manager, "DataSet") { }

		protected override void ReadElement(ManagedXmlReader reader, DataSetNode dataSet)
		{
			ReadNode(reader, dataSet, ReadDataSetProp, (d, r) => d.Name = r.GetAttribute("Name"));
		}

		/// <summary>
		/// Children outside the RDL namespace are rejected up front, so extension elements fall
		/// through to whatever handles a false result.
		/// </summary>
		private static bool ReadDataSetProp(DataSetNode dataSet, ManagedXmlReader reader, SurrogateBase<DataSetNode> surr)
		{
			if (!surr.Manager.IsRdlNamespace(reader.NamespaceURI))
				return false;

			switch (reader.LocalName)
			{
				// These casts assume the surrogate handed in is a DataSetSurrogate, since the
				// nested readers are instance methods.
				case "Fields":
					((DataSetSurrogate)surr).ReadFields(reader, dataSet.Fields);
					break;
				case "Query":
					dataSet.Query = ((DataSetSurrogate)surr).ReadQuery(reader);
					break;
				case "SharedDataSet":
					dataSet.SharedDataSet = ((DataSetSurrogate)surr).ReadSharedDataSet(reader);
					break;
				case "CaseSensitivity":
					dataSet.CaseSensitivity = reader.ReadEnum(dataSet.CaseSensitivity);
					break;
				case "Collation":
					dataSet.Collation = reader.ReadString();
					break;
				case "AccentSensitivity":
					dataSet.AccentSensitivity = reader.ReadEnum(dataSet.AccentSensitivity);
					break;
				case "KanatypeSensitivity":
					dataSet.KanatypeSensitivity = reader.ReadEnum(dataSet.KanatypeSensitivity);
					break;
				case "WidthSensitivity":
					dataSet.WidthSensitivity = reader.ReadEnum(dataSet.WidthSensitivity);
					break;
				case "Filters":
					// A null result from the Filters surrogate is replaced with an empty array so
					// AddRange always receives a collection.
					dataSet.Filters.AddRange(surr.ReadUsingSurrogate<IList<Filter>>("Filters", reader) ?? new Filter[] { });
					break;
				default:
					return false;
			}

			return true;
		}

		private void ReadFields(ManagedXmlReader reader, FieldCollection destinationCollection)
		{
			// Each Field takes its Name from the attribute, and its children go through
			// ReadFieldProp.
			ReadCollection(reader, destinationCollection, "Field", ReadFieldProp, (f, r) => { f.Name = r.GetAttribute("Name"); });
		}

		private bool ReadFieldProp(Field field, ManagedXmlReader reader, SurrogateBase<DataSetNode> surr)
		{
			switch (reader.LocalName)
			{
				case "DataField":
					field.DataField = reader.ReadString();
					break;
				case "Value":
					field.Value = ReadStringExpr(reader);
					break;
				default:
					return false;
			}
			return true;
		}


		/// <summary>
		/// Maps each Query child name to its setter, and ReadQuery passes this table to ReadNode.
		/// Timeout must parse as an integer from 0 to int.MaxValue, and the reader's line and
		/// position go to the validator for error reporting. QueryParameters are appended, not
		/// replaced.
		/// </summary>
		private static readonly Dictionary<XName, Action<Query, ManagedXmlReader, SurrogateBase<DataSetNode>>> _readQueryProps = new Dictionary<XName, Action<Query, ManagedXmlReader, SurrogateBase<DataSetNode>>>()
		{
			{
				Property.QueryCommandText,
				(q, r, _) => q.CommandText = ExpressionInfo.Parse(r.ReadString())
			},
			{
				Property.QueryCommandType,
				(q, r, _) => q.CommandType = r.ReadEnum(q.CommandType)
			},
			{
				Property.QueryDataSourceName,
				(q, r, _) => q.DataSourceName = r.ReadString()
			},
			{
				Property.QueryParameters,
				(q, r, s) => q.QueryParameters.AddRange(((DataSetSurrogate)s).ReadQueryParameters(r))
			},
			{
				Property.QueryTimeout,
				(q, r, _) => q.Timeout = SurrogateCommon.ValidateInteger(r.ReadString(), "Timeout", 0, int.MaxValue, r.LineNumber, r.LinePosition)
			},
		};
		private Query ReadQuery(ManagedXmlReader reader)
		{
			// The current element's local name is passed as the node name, so the Query element is
			// consumed where it stands.
			return this.ReadNode(new Query(), reader, reader.LocalName, _readQueryProps);
		}

		private SharedDataSet ReadSharedDataSet(ManagedXmlReader reader)
		{
			return ReadNode(reader, new SharedDataSet(), ReadSharedDataSetProp);
		}

		/// <summary>
		/// A shared data set carries only the reference string and its own query parameters. Other
		/// children return false.
		/// </summary>
		private static bool ReadSharedDataSetProp(SharedDataSet dataSet, ManagedXmlReader reader, SurrogateBase<DataSetNode> surrogate)
		{
			switch (reader.LocalName)
			{
				case "SharedDataSetReference":
					dataSet.SharedDataSetReference = reader.ReadString();
					break;
				case "QueryParameters":
					dataSet.QueryParameters.AddRange(((DataSetSurrogate)surrogate).ReadQueryParameters(reader));
					break;
				default:
					return false;
			}
			return true;
		}

		private ICollection<QueryParameter> ReadQueryParameters(ManagedXmlReader reader)
		{
			return ReadCollection(reader, new List<QueryParameter>(),
				"QueryParameter", ReadQueryParameterProp, (p, r) => p.Name = r.GetAttribute("Name"));
		}

		/// <summary>
		/// Only a Value child is recognised, and it is parsed as an expression. The parameter's
		/// name comes from its attribute in ReadQueryParameters.
		/// </summary>
		private static bool ReadQueryParameterProp(QueryParameter parameter, ManagedXmlReader reader, SurrogateBase<DataSetNode> surrogate)
		{
			if (reader.LocalName == "Value")
			{
				parameter.Value = ExpressionInfo.Parse(reader.ReadString());
				return true;
			}
			return false;
		}

		/// <summary>
		/// Name is always written. The sensitivity settings are written only when they differ from
		/// Manager.Defaults, so default values are absent from the output and read back as the
		/// model's initial values.
		/// </summary>
		protected override void WriteElement(XmlWriter writer, DataSetNode dataSet)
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

			// Filters are written by the surrogate registered under "Filters" for this namespace,
			// whenever the list is non-null.
			if (dataSet.Filters != null)
				Manager.Surrogates.GetSurrogate("Filters", NamespaceURI).Write(dataSet.Filters, writer);

			if (dataSet.KanatypeSensitivity != Manager.Defaults.KanatypeSensitivityDefault)
				writer.WriteElementString("KanatypeSensitivity", dataSet.KanatypeSensitivity.ToString());

			// Query has no null check, so the writer expects every DataSet to hold a Query.
			WriteQuery(dataSet.Query, writer);

			if (dataSet.SharedDataSet != null)
				WriteSharedDataSet(dataSet.SharedDataSet, writer);

			if (dataSet.WidthSensitivity != Manager.Defaults.WidthSensitivityDefault)
				writer.WriteElementString("WidthSensitivity", dataSet.WidthSensitivity.ToString());

			writer.WriteEndElement();
		}

		private void WriteFields(FieldCollection fields, XmlWriter writer)
		{
			if (fields.Count == 0)
				return;
			writer.WriteStartElement("Fields");
			foreach (Field field in fields)
			{
				writer.WriteStartElement("Field");
				writer.WriteAttributeString("Name", field.Name);
				if (field.DataField.Length > 0)
					writer.WriteElementString("DataField", field.DataField);

				// Value is skipped when it is null or EmptyString, so a field with only a
				// DataField writes just that child.
				if (field.Value != ExpressionInfo.EmptyString && field.Value != null)
					writer.WriteElementString("Value", field.Value.ToString());

				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void WriteQuery(Query query, XmlWriter writer)
		{
			writer.WriteStartElement("Query");
			// CommandText is always emitted, as an empty element when the expression is
			// EmptyString. DataSourceName is also written unconditionally.
			if (query.CommandText != ExpressionInfo.EmptyString)
				writer.WriteElementString("CommandText", (string)query.CommandText);
			else
				writer.WriteElementString("CommandText", "");
			writer.WriteElementString("DataSourceName", query.DataSourceName);
			if (query.CommandType != Manager.Defaults.QueryCommandTypeDefault)
				writer.WriteElementString("CommandType", query.CommandType.ToString());
			if (query.QueryParameters != null && query.QueryParameters.Count > 0)
				WriteQueryParameters(query.QueryParameters, writer);
			// XmlConvert formats the timeout culture-independently. For example, 30 becomes "30"
			// whatever the thread culture.
			if (query.Timeout != Manager.Defaults.TimeoutDefault)
				writer.WriteElementString("Timeout", XmlConvert.ToString(query.Timeout));
			writer.WriteEndElement();
		}

		private void WriteSharedDataSet(SharedDataSet sharedDataSet, XmlWriter writer)
		{
			writer.WriteStartElement("SharedDataSet");
			// SharedDataSetReference is always written, even when empty.
			writer.WriteElementString("SharedDataSetReference", sharedDataSet.SharedDataSetReference);
			if (sharedDataSet.QueryParameters != null && sharedDataSet.QueryParameters.Count > 0)
				WriteQueryParameters(sharedDataSet.QueryParameters, writer);
			writer.WriteEndElement();
		}

		private void WriteQueryParameters(QueryParameterCollection queryParameters, XmlWriter writer)
		{
			if (queryParameters == null || queryParameters.Count == 0)
				return;
			writer.WriteStartElement("QueryParameters");
			foreach (QueryParameter parameter in queryParameters)
			{
				writer.WriteStartElement("QueryParameter");
				writer.WriteAttributeString("Name", parameter.Name);
				// Every parameter gets a Value element, which is empty when the expression is
				// EmptyString.
				if (parameter.Value != ExpressionInfo.EmptyString)
					writer.WriteElementString("Value", (string)parameter.Value);
				else
					writer.WriteElementString("Value", "");
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Unqualified XNames used as keys in the Query dispatch table.
		/// </summary>
		private static class Property
		{
			private static readonly XNamespace Ext = XNamespace.Get(RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			public static readonly XName QueryCommandText = "CommandText";
			public static readonly XName QueryCommandType = "CommandType";
			public static readonly XName QueryDataSourceName = "DataSourceName";
			public static readonly XName QueryParameters = "QueryParameters";
			public static readonly XName QueryTimeout = "Timeout";
		}
	}
}
