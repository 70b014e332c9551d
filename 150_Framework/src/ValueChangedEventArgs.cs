/// <summary>
/// Event data for a value change, carrying an active flag and an index.
/// </summary>
class ValueChangedEventArgs : System.EventArgs
{
    public bool IsActive;
    public readonly int Index;

    public ValueChangedEventArgs(bool isActive, int index)
    {
        this.IsActive = isActive;
        this.Index = index;
    }
}
