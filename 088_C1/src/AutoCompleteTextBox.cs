/*
 * Tagged text editor that resets its autocomplete mode to Append whenever its parent changes,
 * after the base handling runs.
 */
using System.Windows.Forms;

internal class AutoCompleteTextBox : TaggedTextEditor
{
    protected override void OnParentChanged(System.EventArgs e)
    {
        base.OnParentChanged(e);
        if (base.AutoCompleteMode != AutoCompleteMode.Append)
        {
            base.AutoCompleteMode = AutoCompleteMode.Append;
        }
    }

    public AutoCompleteTextBox()
    {
    }
}
