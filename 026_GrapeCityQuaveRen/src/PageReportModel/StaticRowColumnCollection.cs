namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Member of <see cref="StaticRowColumn"/> collection.
    /// </summary>
    [System.Serializable]
    public sealed class StaticRowColumnCollection : ItemCollection<StaticRowColumn>
    {
        /// <summary>
        /// The constructor is internal, so only this assembly can create instances.
        /// </summary>
        internal StaticRowColumnCollection() : base()
        {
        }
    }
}
