/*
 * Reads and writes the XML properties shared by every data region, as helpers for surrogates of
 * report items that derive from DataRegion. On reading, each child element goes first to the
 * general report item reader, then to the data-region cases. A false result means the element was
 * not consumed, so the calling surrogate can try its own properties. On writing, the data set
 * name, page name and data set parameters are emitted. Each parameter is a Parameter node with a
 * Name attribute and a Value child.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal abstract class DataRegionSurrogate<TElement> : ReportItemSurrogate<TElement> where TElement : ReportItem, new()
	{
		public DataRegionSurrogate(Manager manager, string name) : base(manager, name)
		{
		}

		/// <summary>
		/// Returns true when the current element was consumed. ReadReportItemProp runs first, so a
		/// name it accepts never reaches the switch below.
		/// </summary>
		internal static bool ReadDataRegionProperty(DataRegion dataRegion, ManagedXmlReader reader, SurrogateBase<TElement> surr)
		{
			if (ReadReportItemProp(reader, dataRegion, surr))
				return true;

			// Matching is by local name only, so the namespace of the element is not checked here.
			switch (reader.LocalName)
			{
				case "DataSetParameters":
					// Each Parameter child becomes one entry through ReadParameter, and it is
					// added to the existing DataSetParameters collection.
					surr.ReadCollection(reader, dataRegion.DataSetParameters, Property.Parameter, (r, s) => ReadParameter(r, surr));
					break;
				case "NewSection":
					dataRegion.NewSection = reader.ReadBool();
					break;
				case "DataSetName":
					dataRegion.DataSetName = reader.ReadString();
					break;
				case "Filters":
					// Filters read by the registered Filters surrogate are appended to the
					// region's existing list rather than replacing it.
					dataRegion.Filters.AddRange(surr.ReadUsingSurrogate<IList<Filter>>("Filters", reader));
					break;
				case "NoRows":
					dataRegion.NoRows = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "PageName":
					dataRegion.PageName = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// The Name comes from the attribute, and the Value child is converted from its string form
		/// to an ExpressionInfo. Any other child returns false and is left to ReadNode.
		/// </summary>
		private static Parameter ReadParameter(ManagedXmlReader reader, SurrogateBase<TElement> s)
		{
			return s.ReadNode(reader, new Parameter(), (p, r, surr) =>
			{
				if (r.LocalName == Property.ParameterValue)
				{
					p.Value = (ExpressionInfo)surr.Read<string>(r);
					return true;
				}

				return false;
			}, (p, r) => p.Name = r.GetAttribute("Name"));
		}

		/// <summary>
		/// Only DataSetParameters is qualified with the extension namespace, so it is written there
		/// while the other names stay unqualified.
		/// </summary>
		private static class Property
		{
			private static readonly XNamespace Ext = XNamespace.Get(RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			public static readonly XName DataSetName = "DataSetName";
			public static readonly XName DataSetParameters = Ext + "DataSetParameters";
			public static readonly XName Parameter = "Parameter";
			public static readonly XName ParameterName = "Name";
			public static readonly XName ParameterValue = "Value";
			public static readonly XName PageName = "PageName";
		}

		/// <summary>
		/// Name and page name are written only when IsNotEmpty accepts them.
		/// </summary>
		protected void WriteDataRegionProperties(XmlWriter writer, DataRegion dataRegion)
		{
			WriteIf(writer, Property.DataSetName, dataRegion.DataSetName, IsNotEmpty);
			WriteIf(writer, Property.PageName, dataRegion.PageName, IsNotEmpty);
			WriteCollection(writer, Property.DataSetParameters, dataRegion.DataSetParameters, l => WriteParameter(writer, Property.Parameter, l));
		}

		private void WriteParameter(XmlWriter writer, XName nodeName, Parameter parameter)
		{
			WriteNode(writer, nodeName, parameter, (w, p, s) =>
			{
				WriteAttr(w, Property.ParameterName, p.Name, IsNotEmpty);
				WriteIf(w, Property.ParameterValue, p.Value, IsNotEmpty);
			});
		}
	}
}
