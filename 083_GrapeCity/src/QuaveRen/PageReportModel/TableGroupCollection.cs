namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;

	/// <summary>
	/// Represents a collection of <see cref="TableGroup"/>.
	/// </summary>
    [Serializable]
    public sealed class TableGroupCollection : ItemCollection<TableGroup>
    {
        /// <summary>
        /// Internal constructor, so only code inside this assembly can create a group collection.
        /// </summary>
        internal TableGroupCollection()
        {
        }
    }
}
