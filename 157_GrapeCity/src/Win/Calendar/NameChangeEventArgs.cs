using System;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// The name a note style is being renamed to, for the BeforeNameChange/AfterNameChanged handlers of
    /// CalendarNoteStyleCollection (which keep its name register in step); written from that caller.
    /// </summary>
    internal class NameChangeEventArgs : EventArgs
    {
        public NameChangeEventArgs(string newName)
        {
            NewName = newName;
        }

        public string NewName { get; }
    }
}
