namespace GrapeCity.Framework.Views.Controls.Documents
{
    /// <summary>
    /// What an undo step changed in an editor's text. Undo's merging reads the members by their
    /// declaration letters (a = None, b = Insert, c = Delete, d = Modify, e = FormulaReference):
    /// adjacent inserts or deletes merge, an insert followed by a delete becomes a Modify.
    /// </summary>
    internal enum ChangeKind
    {
        None,
        Insert,
        Delete,
        Modify,
        FormulaReference,
        a = None,
        b = Insert,
        c = Delete,
        d = Modify,
        e = FormulaReference,
    }
}
