using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls
{
    /// <summary>
    /// Kept apart from the editor interfaces, so adding can be offered without delete or move
    /// support.
    /// </summary>
    internal interface ICollectionWithAddEditor
    {
        /// <summary>
        /// Add a member of the collection
        /// </summary>
        void AddItem();
    }

    /// <summary>
    /// Because Delete only marks a member, code that counts GetEntries must allow for marked
    /// members still being there.
    /// </summary>
    internal interface INonSortableCollectionEditor
    {
        /// <summary>
        /// Delete the current member of the collection.  The member will
        /// still be in the collection, but will be marked for destruction. 
        /// </summary>
        void Delete();

        /// <summary>
        /// Read-only. Test if it's possible to delete the current member of the collection
        /// </summary>
        bool CanDelete { get; }

        /// <summary>
        /// Returns the actual collection (or DesignerActionItemCollection)
        /// </summary>
        ICollection GetEntries();

        event System.EventHandler ItemChanged;
    }

    /// <summary>
    /// Check CanMoveUp and CanMoveDown before calling the move methods; the first member has
    /// nowhere to move up, the last nowhere to move down.
    /// </summary>
    internal interface ISortableCollectionEditor : INonSortableCollectionEditor
    {
        /// <summary>
        /// Move the current member of the collection up one.  
        /// </summary>
        void MoveUp();

        /// <summary>
        /// Move the current member of the collection down one.  
        /// </summary>
        void MoveDown();

        /// <summary>
        /// Read-only. Test if it's possible to move the current member of the collection up one. 
        /// </summary>
        bool CanMoveUp { get; }

        /// <summary>
        /// Read-only. Test if it's possible to move the current member of the collection down one. 
        /// </summary>
        bool CanMoveDown { get; }
    }
}
