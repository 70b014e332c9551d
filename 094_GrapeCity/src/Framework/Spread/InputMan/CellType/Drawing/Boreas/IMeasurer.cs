using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
	/// <summary>
	/// Defines interfaces for measure size of an target object.
	/// </summary>
	internal interface IMeasurer
	{
		/// <summary>
		/// Determine the target object's size required.
		/// </summary>
		/// <param name="context">A context of painter for painted.</param>
		/// <param name="obj">An arbitrary object to specify the target.</param>
		/// <returns>The display size if necessary.</returns>
		Size Measure(object context, object obj);
	}

    /// <summary>
    /// Define interfaces for Measure chain.
    /// </summary>
    internal interface IMeasurerChain
    {

        /// <summary>
        /// Returns the measurer that comes before the one registered under this id, so a measurer
        /// can hand work on to it.
        /// </summary>
        IMeasurer PreviousMeasurer(int id);
		/// <summary>
		/// The returned id is the only handle for Remove and PreviousMeasurer later on.
		/// </summary>
		int Add(ChainOrder order, IMeasurer measurer);
		void Remove(int id);
		int Count { get; }
	}
}
