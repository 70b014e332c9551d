namespace GrapeCity.Documents.Pdf
{
    public partial class EldeRaDocument
    {
        /// <summary>
        /// Whether destination names the document refers to by name are written as strings
        /// (false: as names). Read when the references are written.
        /// </summary>
        public bool WriteDestRefStringObjects { get; set; }
    }
}
