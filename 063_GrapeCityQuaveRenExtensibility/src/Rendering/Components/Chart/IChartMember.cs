using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a ChartMember
    /// </summary>
    public interface IChartMember : IGroup, IDocumentMapItem
    {
        #region public
        #region properties
        /// <summary>
        /// Children
        /// </summary>
        IItemCollection<IChartMember> Children { get; }
        /// <summary>
        /// IsInnerMostMember
        /// </summary>
        bool IsInnerMostMember { get; }
        /// <summary>
        /// IsStatic
        /// </summary>
        bool IsStatic { get; }
        /// <summary>
        /// Index of MemeberDataPoint (Series)
        /// </summary>
        int MemberDataPointIndex { get; }
        /// <summary>
        /// Parent Member
        /// </summary>
        IChartMember Parent { get; }
        #endregion
        #endregion

        #region internal

        #region methods

        /// <summary>
        /// Gets the data element output setting for the given static heading member.
        /// </summary>
        DataElementOutput DataElementOutputForStatic(IChartMember staticHeading);

        #endregion
        #region properties
        /// <summary>
        /// IsToggleChild
        /// </summary>
        bool IsToggleChild { get; }
        /// <summary>
        /// ToggleParent
        /// </summary>
        ITextBox ToggleParent { get; }
        /// <summary>
        /// MemberHeadingSpan
        /// </summary>
        int MemberHeadingSpan { get; }
        /// <summary>
        /// SortOrder
        /// </summary>
        SortOrder SortOrder { get; }
        #endregion
        #endregion
    }
}
