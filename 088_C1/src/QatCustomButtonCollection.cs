using C1.Win.Ribbon;

/// <summary>
/// The buttons a program adds to the quick access toolbar's menu (RibbonQat2.CustomMenuButtons): the QAT's right pane list.
/// </summary>
public class QatCustomButtonCollection : RibbonItemCollection2
{
	internal QatCustomButtonCollection(RibbonQat2 qat)
		: base(qat, ItemListType.RightPaneItems)
	{
	}
}
