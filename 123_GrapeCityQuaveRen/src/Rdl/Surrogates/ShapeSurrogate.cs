/*
 * Persists a Shape element on top of the rectangle surrogate base. Reading goes through ReadNode
 * with ReadShapeProp and a name taken from an attribute, and OnWriteInternal adds the
 * shape-specific children.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class ShapeSurrogate : RectangleSurrogateBase<Shape>
	{
		public ShapeSurrogate(Manager manager) : base(manager, "Shape")
		{
		}

		protected override void OnWriteInternal(XmlWriter writer, Shape shape)
		{
			// ShapeStyle is written unconditionally, even when empty, while AccessibleDescription
			// is written only when IsNotEmpty accepts it.
			writer.WriteDDStartElement("ShapeStyle", Manager);
			writer.WriteString(shape.ShapeStyle);
			writer.WriteEndElement();
			WriteIf(writer, "AccessibleDescription", shape.AccessibleDescription, IsNotEmpty);
		}

		protected override void ReadElement(ManagedXmlReader reader, Shape element)
		{
			ReadNode(reader, element, ReadShapeProp, ReadNameFromAttr);
		}

		private static bool ReadShapeProp(Shape shape, ManagedXmlReader reader, SurrogateBase<Shape> surrogate)
		{
			// Rectangle properties are tried first, so a name shared with the rectangle set is
			// handled there and never reaches the switch below.
			if (ReadRectangleProp(shape, reader, surrogate))
				return true;

			switch (reader.LocalName)
			{
				case "ShapeStyle":
					shape.ShapeStyle = ReadStringExpr(reader);
					return true;
				case "AccessibleDescription":
					shape.AccessibleDescription = ReadStringExpr(reader);
					return true;
			}
			// False reports that neither the rectangle properties nor the shape properties handled
			// this element.
			return false;
		}
	}
}
