/*
 * A generic base holds the shared read and write logic for data-region elements of a report
 * definition. Reading is driven one child element at a time: TryReadDataRegionElement consumes an
 * element it recognises and returns false otherwise, so the caller can try other handlers.
 * Parameters are built through the ReadParameter and ReadParameterValue callbacks. Writing goes
 * through WriteDataRegionProperties, which puts DataSetParameters in the extension namespace and
 * the other names in no namespace.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal abstract class DataRegionReader<T> : ReportItemSerializer<T> where T : ReportItem, new()
	{
		public DataRegionReader(SerializationContext manager, string name)
			: base(manager, name)
		{
		}

		/// <summary>
		/// Generic report-item attributes get the first chance at the element. A true result means
		/// the element was consumed.
		/// </summary>
		internal static bool TryReadDataRegionElement(DataRegion item, NamespaceMappingXmlReader reader, ReportElementSerializer<T> surr)
		{
			if (ReportItemSerializer<T>.ReadItemAttribute(reader, item, surr))
			{
				return true;
			}
			switch (reader.LocalName)
			{
			case "DataSetParameters":
				{
					// Each Parameter child is turned into a model object by ReadParameter and
					// added to item.DataSetParameters.
					surr.ReadCollectionItems(reader, item.DataSetParameters, "Parameter", (NamespaceMappingXmlReader r, ReportElementSerializer<T> s) => ReadParameter(r, surr), false);
					break;
				}
			case "NewSection":
				item.NewSection = reader.ReadBool();
				break;
			case "DataSetName":
				item.DataSetName = reader.ReadString();
				break;
			case "Filters":
				// Filters are parsed by the surrogate registered under "Filters" and appended to
				// the existing list rather than replacing it.
				item.Filters.AddRange(surr.ReadSurrogateNamed<IList<Filter>>("Filters", reader));
				break;
			case "NoRows":
				item.NoRows = ExpressionInfo.Parse(reader.ReadString());
				break;
			case "PageName":
				item.PageName = ExpressionInfo.Parse(reader.ReadString());
				break;
			default:
				return false;
			}
			return true;
		}

		private static Parameter ReadParameter(NamespaceMappingXmlReader reader, ReportElementSerializer<T> surr)
		{
			// The Name attribute sets the parameter name. Child elements go to ReadParameterValue,
			// which accepts only Value.
			return surr.ReadAttributesAndChildren(reader, new Parameter(), (Parameter item, NamespaceMappingXmlReader r, ReportElementSerializer<T> s) => ReadParameterValue(item, r, s), (Parameter item, NamespaceMappingXmlReader r) => item.Name = r.GetAttribute("Name"));
		}

		private static bool ReadParameterValue(Parameter item, NamespaceMappingXmlReader reader, ReportElementSerializer<T> surr)
		{
			if (reader.LocalName == ElementNames.ParameterValue)
			{
				// The string or enum result is cast straight to ExpressionInfo.
				item.Value = (ExpressionInfo)surr.ReadEnumOrValue<string>(reader);
				return true;
			}
			return false;
		}

		protected void WriteDataRegionProperties(XmlWriter writer, DataRegion obj)
		{
			// The predicates suppress output, so an empty DataSetName or PageName writes no
			// element.
			WriteValue(writer, ElementNames.DataSetName, obj.DataSetName, new Predicate<string>[] { IsNotEmptyString });
			WriteValue(writer, ElementNames.PageName, obj.PageName, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteCollectionItems(writer, ElementNames.DataSetParameters, obj.DataSetParameters, delegate(Parameter item)
			{
				WriteParameter(writer, ElementNames.Parameter, item);
			});
		}

		/// <summary>
		/// Resolved once per closed generic type from the schema registry. Only
		/// ElementNames.DataSetParameters is qualified with it.
		/// </summary>
		private static readonly XNamespace Ext = XNamespace.Get(RdlSchemaRegistry.GetRdlNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension));

		private sealed class ElementNames
		{
			public static readonly XName DataSetName = "DataSetName";

			public static readonly XName DataSetParameters = Ext + "DataSetParameters";

			public static readonly XName Parameter = "Parameter";

			public static readonly XName ParameterName = "Name";

			public static readonly XName ParameterValue = "Value";

			public static readonly XName PageName = "PageName";
		}

		private void WriteParameter(XmlWriter writer, XName name, Parameter obj)
		{
			WriteNode(writer, name, obj, delegate(XmlWriter wr, Parameter item, ReportElementSerializer<T> surr)
			{
				// Name goes out as an attribute and only when it is non-empty. Value is skipped
				// when its expression is empty.
				WriteAttributeIf(wr, ElementNames.ParameterName, item.Name, new Predicate<string>[] { IsNotEmptyString });
				WriteValue(wr, ElementNames.ParameterValue, item.Value, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			});
		}
	}
}
