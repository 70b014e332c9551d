namespace C1.Win.Ribbon
{
	/// <summary>
	/// The caption below a ribbon group's items. It belongs to its group (XRibbonGroup sets its text and style) and takes no
	/// hits of its own, so that a click on the caption reaches the group.
	/// </summary>
	internal class GroupLabelElement : RibbonTextElement
	{
		internal GroupLabelElement(XRibbonGroup group) : base(null)
		{
			Group = group;
			HitTestable = false;
		}

		internal XRibbonGroup Group { get; }
	}
}
