namespace GrapeCity.Win.Views
{
    /// <summary>UI or method operation type.</summary>
    internal enum UIOrMethodOperationType
    {
        /// <summary>
        /// Names the edit that caused a change.
        /// </summary>
        AppendText,         // Append operation
        BackSpace,          // BackSpace operation
        Delete,             // Delete operation
        Copy,               // Copy operation
        Cut,                // Cut operation
        Paste,              // Paste operation
        Char,               // Single character editting
        Clear,              // Clear operation
        SelectedText,       // Set SelectedText property
        UnDo,               // Undo operation
        AutoCompleteInput,  // The input of Auto Complete
        None,               // Undefined operation
    }

}
