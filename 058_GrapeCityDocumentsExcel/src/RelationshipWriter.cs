/*
 * Static helper that writes one Relationship element with Id, Type and Target, adding TargetMode
 * only when the caller supplies it.
 */
namespace GrapeCity.Documents.Excel
{
    internal class RelationshipWriter
    {
        public static void WriteRelationship(XmlWriterBase writer, string id, string type, string target, string targetMode = null)
        {
            writer.WriteStartElement();
            writer.WriteAttribute(XmlNames.NumberPrefix, "Relationship");
            writer.WriteAttribute("Id", id);
            writer.WriteAttribute("Type", type);
            writer.WriteAttribute("Target", target);
            // Only null leaves TargetMode out; an empty string is still written as an attribute.
            if (targetMode != null)
            {
                writer.WriteAttribute("TargetMode", targetMode);
            }
            writer.WriteEndElement();
        }
    }
}
