/// <summary>
/// Hands an element message's payload and route to the target's own Dispatch, trying
/// InteractiveVisual first and then ContainerMessageTarget, and ignores every other kind of target.
/// </summary>
internal class ElementMessageRouter : MessageHandler
{
	public void Route(ElementMessageEventArgs args, object target)
	{
		InteractiveVisual visual = target as InteractiveVisual;
		if (visual != null)
		{
			visual.Dispatch(args.Payload as ElementEventArgs, args.Route);
			return;
		}

		ContainerMessageTarget container = target as ContainerMessageTarget;
		if (container != null)
			container.Dispatch(args.Payload as ElementEventArgs, args.Route);
	}
}
