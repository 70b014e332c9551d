using GrapeCity.Framework.Views;

/// <summary>
/// Delivers the ContextMenuPopup message to the element on the route: an input handler or a
/// context menu container (asked for through IChaos first).
/// </summary>
internal sealed class ContextMenuMessageTranslator : MessageTranslator
{
    public void Translate(MessageEventArgs m, object target)
    {
        ContextMenuEventArgs args = m.Arguments as ContextMenuEventArgs;
        ElementInputHandler handler = target is IChaos ? ((IChaos)target).Query<ElementInputHandler>() : target as ElementInputHandler;
        if (handler != null)
        {
            handler.ContextMenuPopup(args, m.Context);
            return;
        }
        ContextMenuContainer container = target as ContextMenuContainer;
        if (container != null)
            container.ContextMenuPopup(args, m.Context);
    }
}
