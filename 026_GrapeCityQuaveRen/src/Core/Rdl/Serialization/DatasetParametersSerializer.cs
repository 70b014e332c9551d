/*
 * Maps a list of Parameter objects to and from a DatasetParameters XML element, with one Parameter
 * child per item that holds a Name and an optional Value. Writing passes each item to alqi through
 * a lambda. Reading passes alqg a lambda that fills each Parameter from its child elements.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// XML serialization for the list of DatasetParameters
	/// </summary>
	internal sealed class DatasetParametersSerializer : ElementSurrogate<System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.Parameter>>
	{

		public DatasetParametersSerializer(RdlManager manager) : base(manager, "DatasetParameters") { }

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.Parameter> parameters)
		{
			// An empty list is handled the same as null: a verbose note is logged and nothing is
			// written.
			if (parameters == null || parameters.Count == 0)
			{
				Manager.RegisterVerbose("DatasetParameters object passing in is null.");
				return;
			}

			alqi(writer, "DatasetParameters", "Parameter", parameters,
				(XmlWriter w, Parameter parameter) => {
						// Name is written for every item, even when it is null or empty. Value is
						// left out when it is an empty string.
						w.WriteElementString("Name", parameter.Name);

					if (!parameter.Value.IsEmptyString)
					{
						w.WriteElementString("Value", parameter.Value);
					}
				});
		}

		protected override void ReadContent(ReportXmlReader reader, System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.Parameter> list)
		{
			alqg(reader, list, "Parameter",
				(Parameter parameter, ReportXmlReader r, ElementSurrogate<List<Parameter>> s) =>
				{
					// Name and Value are read as plain strings and return true. Any other child
					// name returns false, leaving it to alqg.
					switch (r.LocalName)
					{
						case "Name":
							parameter.Name = r.ReadString();
							break;

						case "Value":
							parameter.Value = r.ReadString();
							break;

						default:
							return false;
					}

					return true;
				});
		}
	}
}
