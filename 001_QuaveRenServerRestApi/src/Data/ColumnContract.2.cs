namespace QuaveRen.Server.RestApi.Data
{
    /// <summary>
    /// Describes column.
    /// </summary>
    public class ColumnContract
    {
        /// <summary>
        /// Column name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Column DB name.
        /// </summary>
        public string DbName { get; set; }

        /// <summary>
        /// Represents whether column is expression or not.
        /// </summary>
        public bool IsExpression { get; internal set; }
    }
}
