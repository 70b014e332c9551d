namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Specifies how a command string is interpreted. 
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// An SQL text command. (Default.)
        /// </summary>
        Text = 1,
        /// <summary>
        /// The name of a stored procedure.
        /// </summary>
        StoredProcedure = 4,
        /// <summary>
        /// The name of a table or data object to read directly.
        /// </summary>
        TableDirect = 0x200
    };

}
