using System.Windows.Forms;

/// <summary>
/// Step button of a ribbon element (the spin buttons of the numeric and format boxes, the minus
/// and plus buttons of the track bar): a repeat button created for its owning element under a
/// name, which also reports the release of a mouse button to the owner.
/// </summary>
internal class RepeatButton : C1.Framework.RepeatButtonElement
{
    private readonly C1.Framework.Element owner;
    private readonly string name;

    internal RepeatButton(C1.Framework.Element owner, string name)
    {
        this.owner = owner;
        this.name = name;
    }

    /// <summary>Raised after a mouse button is released over the button.</summary>
    internal event MouseEventHandler a;

    public override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        a?.Invoke(this, e);
    }
}
