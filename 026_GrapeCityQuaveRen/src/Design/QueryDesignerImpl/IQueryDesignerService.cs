using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    /// <summary>
    /// SaveQuery returns the dialog result as an int, so compare it with DialogResult values cast
    /// to int.
    /// </summary>
    internal interface IQueryDesignerService
    {
        // Return queried database schema.
        object GetSchema();

        // Return optimized view models for the query.
        QueryViewModel GetViewModel();

        // Saves query and returns the DialogResult.
        int SaveQuery();

        // Execute currently changed query
        DataTable Execute();

        // Validates the current query
        string Validate();

        // Cancels any changes made (restores the result of GetViewModel()).
        QueryViewModel Cancel();

        // Clear the Query
        QueryViewModel Clear();

        // QD Engine requests to close dialog (w/o applying saving changes)
        event Action<DialogResult> CloseDialogRequested;
    }

    // Determines whether the relationship has specified type.
    internal interface IRelation
    {
        RelationType RelationType { get; }
    }

    // Join type of the join relationship.
    internal enum JoinType
    {
        Inner,
        Left,
        Right,
        Full,
        /// <summary>
        /// A cross join pairs every row of both sides, so it takes no join condition.
        /// </summary>
        Cross
    }

    // Order by direction for sort criterion.
    internal enum OrderByDirection
    {
        /// <summary>
        /// None is 0, so a default OrderByDirection sets no sort order.
        /// </summary>
        None,
        Ascending,
        Descending
    }

    // Determines relationship type.
    internal enum RelationType
    {
        Query,
        Table,
        Join
    }
}
