// Stand-in for the report server's document types (QuaveRen.Server.Documents), the JSON documents
// that it keeps in the TeslaDb store: only the members the REST API uses.
namespace QuaveRen.Server.Documents
{
    public abstract class Document
    {
        public string Name { get; set; }
    }
}
