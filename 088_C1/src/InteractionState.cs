/// <summary>
/// What the user is in the middle of, which decides what the ribbon offers: nothing special
/// (Normal, also named Empty by the ribbon's modeless check, which treats them as one state),
/// a read-only view, a text editor that allows only text commands (Restricted), a modeless range
/// selection or form, or the ribbon shown as an overlay or collapsed.
/// </summary>
public enum InteractionState
{
    Normal = 0,
    Empty = Normal,
    ReadOnly = 1,
    Restricted = 2,
    Overlay = 3,
    Collapsed = 4,
    ModelessSelectingRange = 5,
    ModelessFormShowing = 6
}
