namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// RdfFormat Enumeration defines the format of the *.rdf file.
    /// </summary>
    public enum RdfFormat : int
    {
        /// <summary>
        /// Defines the format saving all the document structure and images.
        /// </summary>
        AR20 = 0,

        /// <summary>
        /// Defines the format optimized for sending *.rdf via XmlWebServices. 
        /// </summary>
        ARNet = 1
    }
}
