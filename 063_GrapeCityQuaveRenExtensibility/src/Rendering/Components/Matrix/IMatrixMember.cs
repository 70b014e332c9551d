namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
    using Definition.Components;

    /// <summary>
    /// Represents a matrix row or column member.
    /// </summary>
    public interface IMatrixMember : IGroup, IDocumentMapItem, ISectionRegion
    {
        /// <summary>
        /// Gets the member width.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Width { get; }

        /// <summary>
        /// Gets the member height.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length Height { get; }

        /// <summary>
        /// Gets the parent member.
        /// </summary>
        IMatrixMember Parent { get; }

        /// <summary>
        /// Gets the child members.
        /// </summary>
        IItemCollection<IMatrixMember> Children { get; }

        /// <summary>
        /// Gets a value indicating whether the member is static.
        /// </summary>
        bool IsStatic { get; }

        /// <summary>
        /// Gets a value indicating whether the member is a total.
        /// </summary>
        bool IsTotal { get; }

        /// <summary>
        /// Gets the cell index of the member.
        /// </summary>
        int MemberCellIndex { get; }

        /// <summary>
        /// Gets the number of spanned rows.
        /// </summary>
        int RowSpan { get; }

        /// <summary>
        /// Gets the number of spanned columns.
        /// </summary>
        int ColumnSpan { get; }

        /// <summary>
        /// Gets the report item of the member.
        /// </summary>
        IReportItem ReportItem { get; }

        /// <summary>
        /// Gets the static index.
        /// </summary>
        int StaticIndex { get; }

        /// <summary>
        /// Gets the grouping index.
        /// </summary>
        int GroupingIndex { get; }

        /// <summary>
        /// Gets all child members.
        /// </summary>
        IItemCollection<IMatrixMember> AllChildren { get; }

        /// <summary>
        /// Gets the data member identifier.
        /// </summary>
        int DataMemberId { get; }
    }
}
