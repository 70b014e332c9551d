using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using System.Xml;
using System.Xml.Serialization;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Surrogate for serializing an instance of type <see cref="Shape" />.
	/// </summary>
	sealed class ShapeSurrogate : ShapeSurrogateBase<Shape>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ShapeSurrogate" /> class.
		/// </summary>
		public ShapeSurrogate(RdlManager manager)
			: base(manager, "Shape")
		{
		}

		/// <summary>Writes the shape specific attributes.</summary>
		/// <param name="writer">The <see cref="XmlWriter" /> that this surrogate will be emitting properties' and properties' values into.</param>
		/// <param name="shape">The object that will be serialized.</param>
		protected override void WriteExtendedAttributes(XmlWriter writer, Shape shape)
		{
			// ShapeStyle is written on every shape, even when it is unset or at its default.
			writer.WriteStartElement("dd", "ShapeStyle", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			writer.WriteString(shape.ShapeStyle);
			writer.WriteEndElement();
		}

		/// <summary>Reads the content of the element.</summary>
		/// <param name="reader">The <see cref="ReportXmlReader" /> that this surrogate will be extracting its properties' values from.</param>
		/// <param name="element">The object instance being deserialized.</param>
		protected override void ReadContent(ReportXmlReader reader, Shape element)
		{
			ReadProperties<Shape>(reader, element, SetDeserializedProperty, HandleUnknownElement);
		}

		private static bool SetDeserializedProperty(Shape shape, ReportXmlReader reader, ElementSurrogate<Shape> surrogate)
		{
			// Rectangle elements shared with the base shape are tried first; only what they leave
			// is matched here.
			if (ShapeSurrogateBase<Shape>.TryReadRectangleElement(shape, reader, surrogate))
				return true;
			switch (reader.LocalName)
			{
				case "ShapeStyle":
					shape.ShapeStyle = ReadExpression(reader);
					return true;
			}
			// Returning false hands the element to HandleUnknownElement.
			return false;
		}
	}
}
