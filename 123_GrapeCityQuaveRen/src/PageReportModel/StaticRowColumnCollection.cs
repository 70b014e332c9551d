/*
 * Holds StaticRowColumn items in a serializable collection that adds nothing to ItemCollection.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents <see cref="PageReportModel.StaticRowColumn"/> collection.
    /// </summary>
    [Serializable]
    public sealed class StaticRowColumnCollection : ItemCollection<StaticRowColumn>
    {
        /// <summary>
        /// Being internal, this constructor lets only code in the same assembly create instances.
        /// </summary>
        internal StaticRowColumnCollection() { }
    }
}
