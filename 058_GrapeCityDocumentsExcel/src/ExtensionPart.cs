/*
 * Writes an ext element whose attributes come from a fixed int array and whose single child
 * element is filled by a caller-supplied handler. The handler receives the writer inside that open
 * element, together with the state object stored at construction.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ExtensionPart : XmlPart
    {
		public ExtensionPart(int[] types, ObjectEventHandler writeHandler, object handlerState) : base("ext")
		{
			extensionTypes = types;
			handler = writeHandler;
			state = handlerState;
		}

		public override void WriteAttributes(XmlWriterBase writer)
		{
			writer.WriteStartPart(PivotTableConstants.RelationIdPrefix);
			writer.WriteArray(extensionTypes);
		}

		public override void WriteChildren(XmlWriterBase writer)
		{
			writer.WriteStartPart(XmlNames.ColorPrefix);
			writer.WriteStartChildren();
			writer.WriteStartElement();
			handler.Invoke(writer, state);
			writer.WriteEndElement();
			writer.WriteEndChildren();
		}

		private readonly int[] extensionTypes;
		private readonly ObjectEventHandler handler;
		private readonly object state;
	}
}
