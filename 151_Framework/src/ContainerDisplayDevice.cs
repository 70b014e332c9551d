/*
 * Lets a nested container draw through its parent. Invalidate and Validate shift the rectangle
 * with RectangleElementToContainer and pass it to the owner's container display, Update is passed
 * on unchanged, and Scroll does nothing.
 */
using System.Drawing;
using GrapeCity.Framework.Views;

internal class ContainerDisplayDevice : DisplayDevice
{
	public ContainerDisplayDevice(IElementContainer a) : base(a)
	{
	}
	public override void Invalidate(Rectangle a)
	{
		// With no parent container, or a parent that has no display, there is nowhere to forward,
		// so the call is dropped.
		if ((Owner.Container == null) || (Owner.Container.Display == null)) return;

		Owner.Container.Display.Invalidate(RectangleElementToContainer(Owner, a));
	}

	public override void Validate(Rectangle a)
	{
		if ((Owner.Container == null) || (Owner.Container.Display == null)) return;

		Owner.Container.Display.Validate(RectangleElementToContainer(Owner, a));
	}
	public override void Update()
	{
		if ((Owner.Container == null) || (Owner.Container.Display == null)) return;

		Owner.Container.Display.Update();
	}
	public override void Scroll(int a, int b, Rectangle c, Rectangle d)
	{ }
}
