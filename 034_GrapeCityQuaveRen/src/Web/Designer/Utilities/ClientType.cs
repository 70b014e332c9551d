namespace GrapeCity.QuaveRen.Web.Designer.Utilities
{
    /// <summary>
    /// This enumeration defines what type of data with.
    /// </summary>
    internal enum ClientType
    {
        /// <summary>
        /// String type data.
        /// </summary>
        String,
        /// <summary>
        /// Integer type data.
        /// </summary>
        Integer,
        /// <summary>
        /// Boolean type data.
        /// </summary>
        Boolean,
        /// <summary>
        /// DateTime type data.
        /// </summary>
        DateTime,
        /// <summary>
        /// Float type data.
        /// </summary>
        Float
    }
}
