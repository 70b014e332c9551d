using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Holds methods and properties to support serializing and deserializing objects of
	/// type <see cref="List{Parameter}"/>.
	/// </summary>
	internal sealed class DatasetParametersSerializer : ReportElementSerializer<List<Parameter>>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DatasetParametersSerializer"/> class.
		/// </summary>
		public DatasetParametersSerializer(SerializationContext manager)
			: base(manager, "DatasetParameters")
		{
		}

		/// <summary>
		/// Serializes an instance of <see cref="List{Parameter}"/>.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> used to write the RDL file.
		/// </param>
		/// <param name="parameters">
		/// The <see cref="List{Parameter}"/> object to be serialized.
		/// </param>
		protected override void WriteItemContent2(XmlWriter writer, List<Parameter> parameters)
		{
			// A null or empty list writes nothing, not even an empty wrapper element. The message
			// says "null" in both cases.
			if (parameters == null || parameters.Count == 0)
			{
				Manager2.RegisterVerbose("DatasetParameters object passing in is null.", Array.Empty<object>());
				return;
			}

			// Each parameter is written as a Parameter child inside a single DatasetParameters
			// element.
			WriteCollection(writer, ElementName, "Parameter", parameters, (w, parameter) =>
			{
				w.WriteElementString("Name", parameter.Name);
				// An empty value is left out, while the name is always written.
				if (!parameter.Value.IsEmptyString)
				{
					w.WriteElementString("Value", parameter.Value);
				}
			});
		}

		/// <summary>
		/// Reads and deserializes an object of type <see cref="List{Parameter}"/>.
		/// </summary>
		/// <param name="reader">
		/// The <see cref="NamespaceMappingXmlReader"/> object that contains the RDL definition.
		/// </param>
		/// <param name="parameters">
		/// An instance of <see cref="List{Parameter}"/> to hold the deserialized state.
		/// </param>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, List<Parameter> parameters)
		{
			// Each Parameter child becomes one entry added to the list. The reading callback
			// matches on the outer reader's LocalName, which is the same position as r.
			ReadCollection(reader, parameters, "Parameter", (parameter, r, s) =>
			{
				switch (reader.LocalName)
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
			}, null, false);
		}
	}
}
