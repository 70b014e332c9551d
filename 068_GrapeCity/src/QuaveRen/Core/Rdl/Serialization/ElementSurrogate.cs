/*
 * Base class for data region surrogates. Its shared read routine first offers an element to the
 * generic report item reader, then checks data region elements in the RDL extension namespace,
 * then the standard data region elements. Its write helpers emit the data set name, page name and
 * data set parameters, with element names taken from a nested table.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal abstract class ElementSurrogate<T0> : ReportItemSurrogate<T0> where T0 : PageReportModel.ReportItem, new()
	{
		public ElementSurrogate(SerializationContext manager, string name) : base(manager, name)
		{
		}
		/// <summary>
		/// Returns true once the element has been consumed and false so the caller can handle it.
		/// </summary>
		internal static bool TryReadDataRegionElement(PageReportModel.DataRegion dataRegion, XmlElementReader reader, ElementSerializer<T0> surr)
		{
			if (ReportItemSurrogate<T0>.TryReadReportItemElement(reader, dataRegion, surr))
				return true;
			// Inside the extension namespace only DataSetParameters and NewSection are recognised;
			// any other name there returns false, even one such as DataSetName.
			if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "DataSetParameters":
						surr.ReadList(reader, dataRegion.DataSetParameters, "Parameter", (r, s) => ReadParameter(r, surr), false);
						return true;
					case "NewSection":
						dataRegion.NewSection = reader.ReadBool();
						return true;
					default:
						return false;
				}
			}

			switch (reader.LocalName)
			{
				case "DataSetName":
					dataRegion.DataSetName = reader.ReadString();
					return true;
				case "Filters":
					// Filters are appended rather than replaced, so repeated Filters elements
					// accumulate.
					dataRegion.Filters.AddRange(surr.ReadChild<IList<PageReportModel.Filter>>("Filters", reader));
					return true;
				case "NoRows":
					dataRegion.NoRows = ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "PageName":
					dataRegion.PageName = ExpressionInfo.Parse(reader.ReadString());
					return true;
				default:
					return false;
			}
		}

		private static PageReportModel.Parameter ReadParameter(XmlElementReader reader, ElementSerializer<T0> s)
		{
			// Name comes from the Name attribute and the Value child is converted to an
			// expression; any other child returns false.
			return s.ReadElement<PageReportModel.Parameter>(reader, new PageReportModel.Parameter(),
				(p, r, surr) =>
				{
					if (r.LocalName == ElementNames.ParameterValue)
					{
						p.Value = (ExpressionInfo)surr.ReadValue<string>(r);
						return true;
					}

					return false;
				},
				(p, r) => p.Name = r.GetAttribute("Name"));
		}

		/// <summary>
		/// CheckForEmptyString and CheckForEmptyExpression let the helpers omit empty values.
		/// </summary>
		protected void WriteDataRegionElements(System.Xml.XmlWriter writer, PageReportModel.DataRegion dataRegion)
		{
			WriteElement(writer, ElementNames.DataSetName, dataRegion.DataSetName, CheckForEmptyString);
			WriteElement(writer, ElementNames.PageName, dataRegion.PageName, CheckForEmptyExpression);
			WriteList(writer, ElementNames.DataSetParameters, dataRegion.DataSetParameters, l => WriteParameter(writer, ElementNames.Parameter, l));
		}

		private void WriteParameter(System.Xml.XmlWriter writer, XName nodeName, PageReportModel.Parameter parameter)
		{
			WriteObject(writer, nodeName, parameter, (w, p, s) =>
			{
				WriteAttribute(w, ElementNames.ParameterName, p.Name, CheckForEmptyString);
				WriteElement(w, ElementNames.ParameterValue, p.Value, CheckForEmptyExpression);
			});
		}
		private class ElementNames
		{
			/// <summary>
			/// Only DataSetParameters is qualified with the extension namespace, matching the
			/// reader, which accepts that element only there.
			/// </summary>
			private static readonly XNamespace RdlExtensionNamespace = RdlNamespaces.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension);
			public static readonly XName DataSetName = "DataSetName";
			public static readonly XName DataSetParameters = RdlExtensionNamespace + "DataSetParameters";
			public static readonly XName Parameter = "Parameter";
			public static readonly XName ParameterName = "Name";
			public static readonly XName ParameterValue = "Value";
			public static readonly XName PageName = "PageName";
		}  
	}
}
