/*
 * Report data sets, their field lists, queries, shared-data-set links and parameter references are
 * converted between RDL XML and model objects. Reading hands callbacks to
 * ReadAttributesAndChildren or ReadCollection: one sets properties from attributes, and one
 * consumes child elements by local name and returns false for names it does not handle. Query
 * children are dispatched through a static table keyed by element name, not through a switch.
 * Writing emits elements directly and leaves out values that are empty or equal to the context's
 * defaults. The collection serializer adds only the "DataSets" element name to the base collection
 * handling.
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
	internal sealed class DataSetReferenceSerializer : ReportElementSerializer<DataSetReference>
	{
		public DataSetReferenceSerializer(SerializationContext manager)
			: base(manager, "DataSetReference")
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, DataSetReference obj)
		{
			// The attribute callback is null, so DataSetReference attributes are ignored. All
			// three children are read as plain strings.
			ReadAttributesAndChildren(reader, obj, delegate(DataSetReference item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSetReference> surr)
			{
				switch (r.LocalName)
				{
				case "DataSetName":
					item.DataSetName = r.ReadString();
					break;
				case "ValueField":
					item.ValueField = r.ReadString();
					break;
				case "LabelField":
					item.LabelField = r.ReadString();
					break;
				default:
					return false;
				}
				return true;
			}, null);
		}

		protected override void WriteItemContent2(XmlWriter writer, DataSetReference obj)
		{
			// Without a ValueField nothing is written at all, not even the wrapper, even when
			// DataSetName or LabelField is set.
			if (obj.ValueField.Length == 0)
			{
				return;
			}
			writer.WriteStartElement("DataSetReference");
			// Children are emitted in the order DataSetName, LabelField, ValueField. Empty values
			// are skipped.
			if (obj.DataSetName.Length > 0)
			{
				writer.WriteElementString("DataSetName", obj.DataSetName);
			}
			if (obj.LabelField.Length > 0)
			{
				writer.WriteElementString("LabelField", obj.LabelField);
			}
			if (obj.ValueField.Length > 0)
			{
				writer.WriteElementString("ValueField", obj.ValueField);
			}
			writer.WriteEndElement();
		}
	}

	internal sealed class DataSetSerializer : ReportElementSerializer<DataSet>
	{
		public DataSetSerializer(SerializationContext manager)
			: base(manager, "DataSet")
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, DataSet obj)
		{
			ReadAttributesAndChildren(reader, obj, delegate(DataSet item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> _surr)
			{
				// Only elements in an RDL namespace are matched. Elements from any other namespace
				// return false and are left for the caller.
				if (_surr.Manager2.IsRdlNamespace(r.NamespaceURI))
				{
					switch (r.LocalName)
					{
					case "Fields":
						ReadFields(r, item.Fields);
						break;
					case "Query":
						item.Query = ReadQuery(r);
						break;
					case "SharedDataSet":
						item.SharedDataSet = ReadSharedDataSet(r);
						break;
					case "CaseSensitivity":
						// The current value is passed in, which lets the generic ReadEnum infer
						// the enum type.
						item.CaseSensitivity = RdlReaderExtensions.ReadEnum(r, item.CaseSensitivity, false);
						break;
					case "Collation":
						item.Collation = r.ReadString();
						break;
					case "AccentSensitivity":
						item.AccentSensitivity = RdlReaderExtensions.ReadEnum(r, item.AccentSensitivity, false);
						break;
					case "KanatypeSensitivity":
						item.KanatypeSensitivity = RdlReaderExtensions.ReadEnum(r, item.KanatypeSensitivity, false);
						break;
					case "WidthSensitivity":
						item.WidthSensitivity = RdlReaderExtensions.ReadEnum(r, item.WidthSensitivity, false);
						break;
					case "Filters":
						// A null result from the surrogate becomes an empty sequence, so AddRange
						// never receives null.
						item.Filters.AddRange(_surr.ReadSurrogateNamed<IList<Filter>>("Filters", r) ?? Enumerable.Empty<Filter>());
						break;
					default:
						return false;
					}
					return true;
				}
				return false;
			}, delegate(DataSet item, NamespaceMappingXmlReader r)
			{
				// The attribute callback supplies the data set's Name from its Name attribute.
				item.Name = r.GetAttribute("Name");
			});
		}

		private void ReadFields(NamespaceMappingXmlReader reader, FieldCollection obj)
		{
			ReadCollection(reader, obj, "Field", (Field item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> _) => TryReadFieldsProp(item, r), delegate(Field item, NamespaceMappingXmlReader r)
			{
				item.Name = r.GetAttribute("Name");
			}, false);
		}

		private bool TryReadFieldsProp(Field item, NamespaceMappingXmlReader reader)
		{
			string localName = reader.LocalName;
			// DataField is kept as a raw string, while Value goes through ReadExpression. Any
			// other child returns false.
			if (!(localName == "DataField"))
			{
				if (localName == "Value")
				{
					item.Value = ReadExpression(reader);
					return true;
				}
				return false;
			}
			item.DataField = reader.ReadString();
			return true;
		}

		private Query ReadQuery(NamespaceMappingXmlReader reader)
		{
			// The element's own local name is passed as its name, and each child is looked up in
			// _readQueryProps.
			return ReadItemWithHandlers(new Query(), reader, (XName)reader.LocalName, _readQueryProps, null);
		}

		private SharedDataSet ReadSharedDataSet(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren(reader, new SharedDataSet(), (SharedDataSet item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> surr) => TryReadSharedDataSetProp(item, r, surr), null);
		}

		private static bool TryReadSharedDataSetProp(SharedDataSet item, NamespaceMappingXmlReader reader, ReportElementSerializer<DataSet> surr)
		{
			string localName = reader.LocalName;
			if (!(localName == "SharedDataSetReference"))
			{
				if (localName == "QueryParameters")
				{
					// The static callback gets the base serializer type, so it casts back to reach
					// ReadQueryParameters. The cast throws InvalidCastException if surr is another
					// serializer type.
					item.QueryParameters.AddRange(((DataSetSerializer)surr).ReadQueryParameters(reader));
					return true;
				}
				return false;
			}
			item.SharedDataSetReference = reader.ReadString();
			return true;
		}

		private ICollection<QueryParameter> ReadQueryParameters(NamespaceMappingXmlReader reader)
		{
			// A fresh list collects the parameters, and the caller appends them to its own
			// collection. Each name comes from the Name attribute.
			return ReadCollection(reader, new List<QueryParameter>(), "QueryParameter", (QueryParameter item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> surr) => TryReadQueryParametersProp(item, r), delegate(QueryParameter item, NamespaceMappingXmlReader r)
			{
				item.Name = r.GetAttribute("Name");
			}, false);
		}

		private static bool TryReadQueryParametersProp(QueryParameter item, NamespaceMappingXmlReader reader)
		{
			if (reader.LocalName == "Value")
			{
				// The Value text is parsed as an expression. For example, an empty element gives
				// whatever ExpressionInfo.Parse returns for "".
				item.Value = ExpressionInfo.Parse(reader.ReadString());
				return true;
			}
			return false;
		}

		/// <summary>
		/// Table lookup replaces a switch for Query children. Keys are XNames in no namespace,
		/// built from QueryElementNames.
		/// </summary>
		private static readonly Dictionary<XName, Action<Query, NamespaceMappingXmlReader, ReportElementSerializer<DataSet>>> _readQueryProps = new Dictionary<XName, Action<Query, NamespaceMappingXmlReader, ReportElementSerializer<DataSet>>>
		{
			{
				QueryElementNames.QueryCommandText,
				delegate(Query item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> _)
				{
					item.CommandText = ExpressionInfo.Parse(r.ReadString());
				}
			},
			{
				QueryElementNames.QueryCommandType,
				delegate(Query item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> surr)
				{
					item.CommandType = RdlReaderExtensions.ReadEnum(r, item.CommandType, false);
				}
			},
			{
				QueryElementNames.QueryDataSourceName,
				delegate(Query item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> _)
				{
					item.DataSourceName = r.ReadString();
				}
			},
			{
				QueryElementNames.QueryParameters,
				delegate(Query item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> surr)
				{
					item.QueryParameters.AddRange(((DataSetSerializer)surr).ReadQueryParameters(r));
				}
			},
			{
				QueryElementNames.QueryTimeout,
				delegate(Query item, NamespaceMappingXmlReader r, ReportElementSerializer<DataSet> _)
				{
					// The timeout text is checked against the range 0 to int.MaxValue. The
					// reader's line number and position are passed along for the validator's use.
					item.Timeout = ValueValidator.ValidateInteger(r.ReadString(), "Timeout", 0, int.MaxValue, r.LineNumber, r.LinePosition);
				}
			}
		};

		private static class QueryElementNames
		{
			public static readonly XName QueryCommandText = "CommandText";

			public static readonly XName QueryCommandType = "CommandType";

			public static readonly XName QueryDataSourceName = "DataSourceName";

			public static readonly XName QueryParameters = "QueryParameters";

			public static readonly XName QueryTimeout = "Timeout";
		}

		protected override void WriteItemContent2(XmlWriter writer, DataSet obj)
		{
			// The DataSet element uses the context's namespace URI. Children follow in
			// alphabetical order, from AccentSensitivity to WidthSensitivity.
			writer.WriteStartElement("DataSet", Manager2.NamespaceUri);
			// Name is written unconditionally, unlike every optional child below it.
			writer.WriteAttributeString("Name", obj.Name);
			if (obj.AccentSensitivity != Manager2.Defaults.AccentSensitivityDefault)
			{
				writer.WriteElementString("AccentSensitivity", obj.AccentSensitivity.ToString());
			}
			if (obj.CaseSensitivity != Manager2.Defaults.CaseSensitivityDefault)
			{
				writer.WriteElementString("CaseSensitivity", obj.CaseSensitivity.ToString());
			}
			if (obj.Collation.Length > 0)
			{
				writer.WriteElementString("Collation", obj.Collation);
			}
			if (obj.Fields != null && obj.Fields.Count > 0)
			{
				WriteFields(obj.Fields, writer);
			}
			// Only a null list skips filters. An empty list is still handed to the surrogate.
			if (obj.Filters != null)
			{
				Manager2.Surrogates.GetSurrogate("Filters", NamespaceURI).Write(obj.Filters, writer);
			}
			if (obj.KanatypeSensitivity != Manager2.Defaults.KanatypeSensitivityDefault)
			{
				writer.WriteElementString("KanatypeSensitivity", obj.KanatypeSensitivity.ToString());
			}
			// Query is always written, unlike SharedDataSet, which is emitted only when present.
			WriteQuery(obj.Query, writer);
			if (obj.SharedDataSet != null)
			{
				WriteSharedDataSet(obj.SharedDataSet, writer);
			}
			if (obj.WidthSensitivity != Manager2.Defaults.WidthSensitivityDefault)
			{
				writer.WriteElementString("WidthSensitivity", obj.WidthSensitivity.ToString());
			}
			writer.WriteEndElement();
		}

		private void WriteFields(FieldCollection obj, XmlWriter writer)
		{
			if (obj.Count == 0)
			{
				return;
			}
			writer.WriteStartElement("Fields");
			foreach (Field item in obj)
			{
				writer.WriteStartElement("Field");
				writer.WriteAttributeString("Name", item.Name);
				if (item.DataField.Length > 0)
				{
					writer.WriteElementString("DataField", item.DataField);
				}
				// Value is omitted both when it is null and when it equals
				// ExpressionInfo.EmptyString.
				if (item.Value != ExpressionInfo.EmptyString && item.Value != null)
				{
					writer.WriteElementString("Value", item.Value.ToString());
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		private void WriteQuery(Query obj, XmlWriter writer)
		{
			writer.WriteStartElement("Query");
			// CommandText always appears: an empty expression is written as an empty element
			// rather than omitted.
			if (obj.CommandText != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("CommandText", (string)obj.CommandText);
			}
			else
			{
				writer.WriteElementString("CommandText", "");
			}
			// DataSourceName is written even when empty, so every Query carries it.
			writer.WriteElementString("DataSourceName", obj.DataSourceName);
			if (obj.CommandType != Manager2.Defaults.QueryCommandTypeDefault)
			{
				writer.WriteElementString("CommandType", obj.CommandType.ToString());
			}
			if (obj.QueryParameters != null && obj.QueryParameters.Count > 0)
			{
				WriteQueryParameters(obj.QueryParameters, writer);
			}
			if (obj.Timeout != Manager2.Defaults.TimeoutDefault)
			{
				// XmlConvert formats the integer independently of culture, so it round-trips with
				// the reader's integer validation.
				writer.WriteElementString("Timeout", XmlConvert.ToString(obj.Timeout));
			}
			writer.WriteEndElement();
		}

		private void WriteSharedDataSet(SharedDataSet obj, XmlWriter writer)
		{
			writer.WriteStartElement("SharedDataSet");
			// The reference element is always written, even when its value is empty.
			writer.WriteElementString("SharedDataSetReference", obj.SharedDataSetReference);
			if (obj.QueryParameters != null && obj.QueryParameters.Count > 0)
			{
				WriteQueryParameters(obj.QueryParameters, writer);
			}
			writer.WriteEndElement();
		}

		private void WriteQueryParameters(QueryParameterCollection obj, XmlWriter writer)
		{
			if (obj == null || obj.Count == 0)
			{
				return;
			}
			writer.WriteStartElement("QueryParameters");
			foreach (QueryParameter item in obj)
			{
				writer.WriteStartElement("QueryParameter");
				writer.WriteAttributeString("Name", item.Name);
				// Every parameter gets a Value element, and an empty expression becomes an empty
				// string.
				if (item.Value != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString("Value", (string)item.Value);
				}
				else
				{
					writer.WriteElementString("Value", "");
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	internal sealed class DataSetsSerializer : CollectionSerializer<List<DataSet>, DataSet>
	{
		public DataSetsSerializer(SerializationContext manager)
			: base(manager)
		{
		}

		/// <summary>
		/// Supplies the wrapper element name. Reading and writing of the items is left to the base
		/// collection serializer.
		/// </summary>
		public override string ElementName => "DataSets";
	}
}
