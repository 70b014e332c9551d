namespace GrapeCity.QuaveRen.Chart.Win
{
    /// <summary>
    /// Represents the hit test information of a chart element located
    /// on a determined position.
    /// </summary>
    public sealed class HitTest
    {
        private Item item;
        private int itemCount;

        /// <summary>
        /// Private parameterless constructor keeps code outside the assembly from creating
        /// instances.
        /// </summary>
        private HitTest() { }

        /// <summary>
        /// Values are stored as given and never reassigned, so each result stays fixed after
        /// creation.
        /// </summary>
        internal HitTest(Item item, int itemCount)
        {
            this.item = item;
            this.itemCount = itemCount;
        }

        /// <summary>
        /// Gets the chart element for the item being tested.
        /// <seealso cref="Item"/>
        /// </summary>
        public Item Item
        {
            get { return this.item; }
        }

        /// <summary>
        /// Gets the point index of the chart data item that is being tested.
        /// </summary>
        public int ItemCount
        {
            get { return this.itemCount; }
        }
    }
}
