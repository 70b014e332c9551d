namespace GrapeCity.QuaveRen.ArsClient
{
    /// <summary>
    /// Represents the method that handles the ARS ConnectedEventHandler event.
    /// </summary>
    public delegate void ArsConnectedEventHandler(object sender, ArsConnectedEventArgs arg);

    /// <summary>
    /// Error type names are compared as strings, so they must match the type name the server
    /// reports.
    /// </summary>
    public static class ArsErrorTypes
    {
        public const string DocumentNotFound = "DocumentNotFoundException";
    }

    /// <summary>
    /// Stored as a byte. Unknown is 0, so a default or zeroed value reads as Unknown.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    public enum ArsReportType : byte
    { 
        Unknown,
        /// <summary>
        /// Semantic report.
        /// </summary>
        SemanticReport, 
        
        /// <summary>
        /// Section report using Document Definition Report layout (ax).
        /// </summary>
        SectionReport,

        /// <summary>
        /// Page report using XML based layout (rdlx).
        /// </summary>
        PageReport,

        /// <summary>
        /// Section report created in code.
        /// </summary>
        CodeBasedSectionReport
    }
}
