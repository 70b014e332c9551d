namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a user that can edit an EditableRange or a row in a table.
    /// </summary>
    public class UserEditor : RangeEditor
    {
        private readonly string _user;

        /// <summary>
        /// Initializes a new instance of the UserEditor class.
        /// </summary>
        /// <param name="user">The name of a user.</param>
        public UserEditor(string user)
        {
            _user = user;
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        public string Name
        {
            get
            {
                return _user;
            }
        }

        /// <summary>
        /// Returns a hash code corresponding to this editor.
        /// </summary>
        public override int GetHashCode()
        {
            // Throws for a null name; equality is ordinal and case-sensitive, which differs from
            // the case-insensitive check in RangeEditorManager.AddEditor.
            return Name.GetHashCode();
        }

        /// <summary>
        /// Determines whether two UserEditor instances are equal.
        /// </summary>
        /// <param name="obj">The other UserEditor instance to test for equality.</param>
        public override bool Equals(object obj)
        {
            UserEditor editor = obj as UserEditor;
            if (editor == null)
                return false;
            return this.Name == editor.Name;
        }

        /// <summary>
        /// The name is copied into a new editor, so the duplicate is equal to this one but is a
        /// separate instance.
        /// </summary>
        internal override RangeEditor Duplicate()
        {
            return new UserEditor(Name);
        }
    }
}
