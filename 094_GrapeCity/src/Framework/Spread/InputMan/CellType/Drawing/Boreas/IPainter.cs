using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
	/// <summary>
	/// Defines interfaces for painting an target object.
	/// </summary>
	internal interface IPainter
	{
		/// <summary>
		/// Draw the target object.
		/// </summary>
		/// <param name="context">A context of painter for painted.</param>
		/// <param name="bounds">A Rectangle structure that specify the region to paint.</param>
		/// <param name="obj">An arbitrary object to specify the target.</param>
		void Draw(object context, Rectangle bounds, object obj);
	}

	/// <summary>
	/// Defines interfaces for Paint chain.
	/// </summary>
	internal interface IPainterChain
	{
		/// <summary>
		/// Returns the painter that comes before the one registered under this id.
		/// </summary>
		IPainter PreviousPainter(int id);
		/// <summary>
		/// A painter is placed by layer first and then by order within that layer. The returned id
		/// is used to remove it later.
		/// </summary>
		int Add(DisplayLayer layer, ChainOrder order, IPainter painter);
		void Remove(int id);
		int Count { get; }
	}
}
