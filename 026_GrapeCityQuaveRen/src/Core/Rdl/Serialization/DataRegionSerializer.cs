/*
 * Handles the data region elements shared by region serializers: a static reader consumes one
 * child element if it belongs to a data region and reports whether it did, and a writer emits the
 * dataset name, page name and dataset parameters. Parameters are read and written through the base
 * serializer's generic object and array helpers.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using Expression = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal abstract class DataRegionSerializer<T> : ElementSerializer<T> where T : ReportItem, new()
	{
		public DataRegionSerializer(RdlManager manager, string name)
			: base(manager, name) { }

		#region Reader
		internal static bool ReadDataRegionElement(DataRegion dataRegion, ReportXmlReader reader, ElementSurrogate<T> surr)
		{
			// Report item elements are tried first; extension-namespace elements are then matched
			// only against DataSetParameters and NewSection, so an unrecognized extension element
			// returns false without checking the plain names below.
			if (IsReportItemElement(reader, dataRegion, surr))
				return true;
			if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "DataSetParameters":
						surr.ReadArray<Parameter>(reader, dataRegion.DataSetParameters,
							(XName)"Parameter",
							(r, s) => ReadDataSetParameter(r, surr), false);
						return true;
					case "NewSection":
						dataRegion.NewSection = reader.ReadBool();
						return true;
				}
				return false;
			}
			switch (reader.LocalName)
			{
				case "DataSetName":
					dataRegion.DataSetName = reader.ReadString();
					return true;
				case "Filters":
					dataRegion.Filters.AddRange(
						surr.ReadSurrogate<IList<Filter>>("Filters", reader));
					return true;
				case "NoRows":
					// NoRows and PageName text is parsed into expressions, while DataSetName stays
					// a plain string.
					dataRegion.NoRows = Expression.Parse(reader.ReadString());
					return true;
				case "PageName":
					dataRegion.PageName = Expression.Parse(reader.ReadString());
					return true;
			}

			return false;
		}

		private static Parameter ReadDataSetParameter(ReportXmlReader reader, ElementSurrogate<T> s)
		{
			// A parameter takes its Name from the attribute and its Value from the Value child,
			// read as a string and converted to an expression; other children return false to
			// ReadObject.
			return s.ReadObject(reader, new Parameter(), (p, r, surr) =>
			{
				if ((XName)r.LocalName == DataRegionNames.ParameterValue)
				{
					p.Value = (Expression)surr.ReadValue<string>(r);
					return true;
				}
				return false;
			}, (p, r) => p.Name = r.GetAttribute("Name"));
		}

		#endregion

		#region Write
		protected void WriteDataRegion(XmlWriter writer, DataRegion dataRegion)
		{
			// Each value is written only when its validity check passes, and the parameters array
			// goes under the extension-namespace name from DataRegionNames.
			WriteIfValid(writer, DataRegionNames.DataSetName, dataRegion.DataSetName, IsValidString);

			WriteIfValid(writer, DataRegionNames.PageName, dataRegion.PageName, IsValidExpression);
			WriteArray(writer, DataRegionNames.DataSetParameters, dataRegion.DataSetParameters,
					(l) => WriteDataSetParameter(writer, DataRegionNames.Parameter, l));
		}

		private void WriteDataSetParameter(XmlWriter writer, XName nodeName, Parameter parameter)
		{
			WriteObject(writer, nodeName, parameter, (w, p, s) =>
				{
					WriteAttributeIfValid(w, DataRegionNames.ParameterName, p.Name, IsValidString);
					WriteIfValid(w, DataRegionNames.ParameterValue, p.Value, IsValidExpression);
				});
		}
		#endregion

		private class DataRegionNames
		{
			/// <summary>
			/// Only DataSetParameters is qualified with the RDL extension namespace; the other
			/// names carry no namespace.
			/// </summary>
			private static readonly XNamespace RdlNamespace = XNamespace.Get(RdlSchemas.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			public static readonly XName DataSetName = (XName)"DataSetName";
			public static readonly XName DataSetParameters = RdlNamespace + "DataSetParameters";
			public static readonly XName Parameter = (XName)"Parameter";
			public static readonly XName ParameterName = (XName)"Name";
			public static readonly XName ParameterValue = (XName)"Value";
			public static readonly XName PageName = (XName)"PageName";
		}
	}
}
