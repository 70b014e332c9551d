/*
 * Delivers preview and execute command messages to a target's IElementCommandListener and ignores
 * every other message. Preview calls OnPreviewExecuted and execute calls OnExecuted, each getting
 * the payload as CommandEventArgs and the message's route.
 */
using GrapeCity.Framework.Views;

internal sealed class ElementCommandHandler : MessageHandler
{
    public void HandleMessage(ElementMessageEventArgs message, object target)
    {
        if (message.Message == ElementCommand.PreviewExecuteMessage
            || message.Message == ElementCommand.ExecuteMessage)
        {
            // IChaos targets are searched with Query, so an attached listener counts; other
            // targets must implement the listener themselves.
            IElementCommandListener ce = target is IChaos
                ? (target as IChaos).Query<IElementCommandListener>()
                : target as IElementCommandListener;
            if (ce != null)
            {
                if (message.Message == ElementCommand.PreviewExecuteMessage)
                {
                    ce.OnPreviewExecuted(message.Payload as CommandEventArgs, message.Route);
                }
                else
                {
                    ce.OnExecuted(message.Payload as CommandEventArgs, message.Route);
                }
            }
        }
    }
}
