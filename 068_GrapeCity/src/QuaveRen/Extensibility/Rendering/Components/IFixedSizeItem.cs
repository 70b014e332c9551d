using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Provides access to the <see cref="FixedHeight"/> and <see cref="FixedWidth"/>
	/// properties of the report items that have fixed size if at least one of them is defined.
	/// </summary>
	public interface IFixedSizeItem
	{
		/// <summary>
		/// Gets the element &lt;FixedWidth&gt; of the report item.
		/// </summary>
		Length FixedWidth { get; }

		/// <summary>
		/// Gets the value or expression that identifies the element &lt;FixedHeight&gt; of the report item.
		/// </summary>
		Length FixedHeight { get; }
	}
}
