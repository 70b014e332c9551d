/*
 * Base for commands run against an element, plus the two message ids for the preview and execute
 * passes, both carrying CommandEventArgs and handled by ElementCommandHandler.
 */
using GrapeCity.Framework.Views;

internal abstract class ElementCommand
{
    public abstract void Execute(IElement target, Command command, object argument);

    public static CommandId PreviewExecuteMessage = VisualRegistry.Registry.RegisterWithHandler("PreviewExecuteElementCommand", typeof(CommandEventArgs), new ElementCommandHandler());
    public static CommandId ExecuteMessage = VisualRegistry.Registry.RegisterWithHandler("ExecuteElementCommand", typeof(CommandEventArgs), new ElementCommandHandler());
}
