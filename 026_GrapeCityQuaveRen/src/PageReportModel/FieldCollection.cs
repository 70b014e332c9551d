namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Strongly typed field collection.
    /// </summary>
    [System.Serializable]
    public sealed class FieldCollection : Collection<Field>
    {
        /// <summary>
        /// Internal constructor: only this assembly can create the collection, so callers receive
        /// it from its owner rather than building one.
        /// </summary>
        internal FieldCollection()
        {
        }
    }
}
