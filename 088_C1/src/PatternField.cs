/*
 * Base for mask fields. IsEditable returns true unless a subclass overrides it.
 */
using C1.Win.Input.GrapeCity.Editors.Fields;

internal abstract class PatternField : Field
{
    protected PatternField()
    {
    }

    internal virtual bool IsEditable
    {
        get { return true; }
    }
}
