namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
#pragma warning disable 1587
    /// <summary>
    ///   Provides the base functionality for numeric display fields.
    /// </summary>
	#pragma warning restore 1587
    public abstract class NumberDisplayField : DisplayField
    {
        /// <summary>
        /// Creates <see cref="NumberDisplayField"/> class .
        /// </summary>
        protected NumberDisplayField()
        {

        }
    }
}
