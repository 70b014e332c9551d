using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity
{
    public interface ISortingController
    {
        // determines whether sorting is applicable at the moment
        bool CanSort { get; }

        // state to which the targeted item will get to when sorting is performed
        SortState SortTargetState { get; }

        // action key which is used for rendering report object
        string ActionKey { get; }
    }

    /// <summary>
    /// DoSort is internal only. Through the public interface a caller can read the sort state but
    /// cannot start a sort.
    /// </summary>
    internal interface ISortingControllerInternal : ISortingController
    {
        void DoSort();
    }

    /// <summary>
    /// None is zero and therefore the default.
    /// </summary>
    public enum SortState
    {
        None,
        Ascending,
        Descending
    }
}
