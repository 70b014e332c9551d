using System.Xml;
using System.Xml.Serialization;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Surrogate for serializing an instance of type <see cref="SortByCollection" />.
	/// </summary>
	sealed class SortingSurrogate : ElementSurrogate<SortByCollection>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SortingSurrogate" /> class.
		/// </summary>
		public SortingSurrogate(RdlManager manager)
			: base(manager, "Sorting")
		{
		}

		/// <summary>Reads the content of the element.</summary>
		/// <param name="reader">The <see cref="ReportXmlReader" /> that this surrogate will be extracting its properties' values from.</param>
		/// <param name="element">The object instance being deserialized.</param>
		protected override void ReadContent(ReportXmlReader reader, SortByCollection element)
		{
			// Each SortBy child becomes one item of element, built from the properties matched
			// below.
			ReadChildren<SortBy>(reader, element, "SortBy", SetDeserializedProperty, null, false);
		}

		private static bool SetDeserializedProperty(SortBy sortBy, ReportXmlReader reader, ElementSurrogate<SortByCollection> surr)
		{
			switch (reader.LocalName)
			{
				case "Direction":
					// Direction is parsed against the current direction value; false is passed as
					// the last argument of ReadEnum.
					sortBy.Direction = ReaderExtensions.ReadEnum(reader, sortBy.Direction, false);
					return true;
				case "SortExpression":
					sortBy.SortExpression = ReadExpression(reader);
					return true;
			}
			return false;
		}

		/// <summary>Writes the properties of the element.</summary>
		/// <param name="writer">The <see cref="XmlWriter" /> that this surrogate will be emitting properties' and properties' values into.</param>
		/// <param name="sorting">The object that will be serialized.</param>
		protected override void WriteProperties(XmlWriter writer, SortByCollection sorting)
		{
			// An empty collection writes no Sorting element.
			if (sorting.Count == 0)
			{
				Manager.RegisterVerbose("Sorting object passing in is empty.");
				return;
			}

			writer.WriteStartElement("Sorting");
			foreach (SortBy sortBy in sorting)
			{
				writer.WriteStartElement("SortBy");
				writer.WriteElementString("Direction", sortBy.Direction.ToString());
				// Unlike SortExpressions, this format names the expression child SortExpression
				// instead of Value.
				writer.WriteElementString("SortExpression", sortBy.SortExpression);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End Sorting surrogate OnWrite");
		}
	}
}
