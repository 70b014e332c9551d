namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Adds a possiblity for querying transaction for multidataset support.
    /// </summary>
    public interface IDbTransactionExtension : IDbTransaction
    {
        /// <summary>
        /// Returns True when the same transaction can be used for opening a second connection.
        /// </summary>
        bool AllowMultiConnection { get; }
    }
}
