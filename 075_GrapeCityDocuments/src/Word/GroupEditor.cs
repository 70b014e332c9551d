
namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a group that can edit an EditableRange or a row in a table.
    /// </summary>
    public class GroupEditor : RangeEditor
    {
        private readonly EditorGroup _group;

        /// <summary>
        /// Initializes a new instance of the GroupEditor class.
        /// </summary>
        /// <param name="group">The editor group.</param>
        public GroupEditor(EditorGroup group)
        {
            _group = group;
        }

        /// <summary>
        /// Gets the editor group.
        /// </summary>
        public EditorGroup Group
        {
            get
            {
                return _group;
            }
        }

        /// <summary>
        /// Returns a hash code corresponding to this group.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashing and equality both delegate to the group, so editors with the same group are
            // equal and hash alike.
            return Group.GetHashCode();
        }

        /// <summary>
        /// Determines whether two GroupEditor instances are equal.
        /// </summary>
        /// <param name="obj">he other GroupEditor instance to test for equality.</param>
        public override bool Equals(object obj)
        {
            GroupEditor editor = obj as GroupEditor;
            if (editor == null)
                return false;
            // The groups are compared with ==.
            return this.Group == editor.Group;
        }

        internal override RangeEditor Duplicate()
        {
            return new GroupEditor(Group);
        }
    }
}
