namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Text;

    /// <summary>
    /// The choice-list field of the address box that holds one level of the address (prefecture, city, town, area): its
    /// items are the region names of the level, kept by an <see cref="AddressBoxRegionInfoSegment"/>, which filters them
    /// by the reading typed and can be made read-only.
    /// </summary>
    internal class AddressBoxRegionInfoField : MaskEnumerationField
    {
        public AddressBoxRegionInfoField()
        {
        }

        protected override EnumSegment CreateSegment(string[] items)
        {
            return new AddressBoxRegionInfoSegment(items);
        }

        internal AddressBoxRegionInfoSegment RegionInfoSegment
        {
            get { return (AddressBoxRegionInfoSegment)Segment; }
        }

        /// <summary>Whether the region can't be typed or chosen, only shown.</summary>
        public bool ReadOnly
        {
            get { return RegionInfoSegment.ReadOnly; }
            set { RegionInfoSegment.ReadOnly = value; }
        }
    }
}
