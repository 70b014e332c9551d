using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Describes a text item that may carry a hyperlink.
	/// </summary>
	internal interface IHyperLinkItem
	{
		/// <summary>
		/// Gets whether the item carries a link; Link is meaningful only when this is true.
		/// </summary>
		bool IsHyperLink { get; }
		/// <summary>
		/// Gets the link target.
		/// </summary>
		string Link { get; }
		/// <summary>
		/// Gets the area the item occupies, used for hit testing.
		/// </summary>
		Rect Bounds { get; }
		/// <summary>
		/// Gets the displayed text of the item.
		/// </summary>
		string Text { get; }
	}
}

namespace GrapeCity.QuaveRen.Viewer.Win
{
	/// <summary>
	/// Handles hyperlink events.
	/// </summary>
	public delegate void HyperLinkEventHandler(object sender, HyperLinkEventArgs e);
}
