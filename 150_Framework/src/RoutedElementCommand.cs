/*
 * Runs a command along the target's ancestor chain in two passes. The preview pass goes from the
 * top ancestor down to the target. Unless the route was marked handled, the execute pass then goes
 * from the target up. Each element handles the message through an IElementMessageProcessor that
 * Query finds, or else through the handler registered for the preview message. One
 * CommandEventArgs and one RoutingInfo are shared by every step.
 */
using System.Collections.Generic;
using GrapeCity.Framework.Views;

internal sealed class RoutedElementCommand : ElementCommand
{
    public override void Execute(IElement target, Command command, object argument)
    {
        // Index 0 is the target and the last index is the topmost ancestor.
        List<IElement> ancestors = new List<IElement>();
        IElement p = target;
        while (p != null)
        {
            ancestors.Add(p);
            p = p.Parent;
        }
        CommandEventArgs args = new CommandEventArgs(command, argument);
        RoutingInfo route = new RoutingInfo();
        route.TargetElement = target;
        route.SourceElement = target;
        for (int i = ancestors.Count - 1; i >= 0; i--)
        {
            p = ancestors[i];
            IElementMessageProcessor processor = (p as IChaos).Query<IElementMessageProcessor>();
            if (processor != null)
            {
                processor.Process(ElementCommand.PreviewExecuteMessage, args, route);
            }
            else
            {
                ElementCommand.PreviewExecuteMessage.Handler.HandleMessage(new ElementMessageEventArgs(ElementCommand.PreviewExecuteMessage, args, route), p);
            }
        }
        // IsHandled is checked only between the two passes, so marking the route during the
        // execute pass does not stop the remaining ancestors.
        if (!route.IsHandled)
        {
            for (int i = 0; i < ancestors.Count; i++)
            {
                p = ancestors[i];
                IElementMessageProcessor processor = (p as IChaos).Query<IElementMessageProcessor>();
                if (processor != null)
                {
                    processor.Process(ElementCommand.ExecuteMessage, args, route);
                }
                else
                {
                    ElementCommand.PreviewExecuteMessage.Handler.HandleMessage(new ElementMessageEventArgs(ElementCommand.ExecuteMessage, args, route), p);
                }
            }
        }
    }
}
