namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Represents an object which can store in a undo stack. This interface use to help the caretaker,
    /// gets a backup and revert to a previous state,without knowing the current content of the object.
    /// </summary>
    internal interface ISnapable
    {
        /// <summary>
        /// Gets a snap for the object (maintain the object's internal state).
        /// </summary>
        object Snap();

        /// <summary>
        /// Revert to a previous state of the object.
        /// </summary>
        /// <param name="snapPackage">The previous state of the object.</param>
        void Revert(object snapPackage);
    }
}
