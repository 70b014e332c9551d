/*
 * Holds the fixed text of a mask segment. InputMaskParser builds one for each run of plain tokens.
 */
using System.ComponentModel;

internal class LiteralField : PatternField
{
    public LiteralField()
    {
    }

    public LiteralField(string text)
    {
        Text = text;
    }

    [Browsable(true)]
    [DefaultValue(" ")]
    public virtual string Text { get; set; }
}
