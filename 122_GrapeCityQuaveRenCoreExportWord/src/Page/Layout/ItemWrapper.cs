namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	/// <summary>
	/// Wraps a report item, taking its fixed size when one is set.
	/// Items other than table of contents items get a zero text indent.
	/// </summary>
	internal class ItemWrapper : ReportItemBase
	{
		public ItemWrapper( GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item )
			: base( item )
		{
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedSizeItem fixedSize = item as GrapeCity.QuaveRen.Extensibility.Rendering.Components.IFixedSizeItem;
			// The fixed size is used only when both dimensions are nonzero once truncated to whole
			// twips. It then replaces the border-widened width from the base constructor.
			if ( fixedSize != null )
			{
				if ( (int)fixedSize.FixedHeight.ToTwips() != 0 && (int)fixedSize.FixedWidth.ToTwips() != 0 )
				{
					this.Width = fixedSize.FixedWidth;
					this.Height = fixedSize.FixedHeight;
				}
			}

			// Setting TextIndent creates the override style, so Style returns the MutableStyle for
			// these items from here on.
			if ( !(item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITocItem) )
				this.OverrideStyle().TextIndent = "0pt";

		}
	}
}
