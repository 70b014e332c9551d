namespace GrapeCity.QuaveRen.ImageRenderers.PageControl
{
	/// <summary>
	/// How many logical pages a physical page holds when pages are printed or drawn (the page
	/// controller's layouts), or booklet order.
	/// </summary>
	public enum PrintLayoutMode
	{
		OneLogicalPageOnSinglePhysicalPage,
		TwoLogicalPagesOnSinglePhysicalPage,
		FourLogicalPagesOnSinglePhysicalPage,
		EightLogicalPagesOnSinglePhysicalPage,
		BookletMode
	}

	/// <summary>
	/// How a logical page is sized on the physical page.
	/// </summary>
	public enum PageSizing
	{
		DoNothing,
		Fit,
		FitProportional
	}
}
