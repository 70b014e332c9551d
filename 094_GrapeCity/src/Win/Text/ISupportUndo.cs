namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Undo support that keeps its state as an IMemento.
    /// </summary>
    internal interface ISupportUndo
    {
        /// <summary>
        /// The memento that Undo returns to.
        /// </summary>
        IMemento CurrentMemento { get; set; }

        /// <summary>
        /// Try to cancel recently edit operation.
        /// </summary>
        void Undo();

        /// <summary>
        /// Remove all undo information.
        /// </summary>
        void ClearUndo();

        /// <summary>
        /// Check this before calling Undo.
        /// </summary>
        bool CanUndo { get; }
    }
}
