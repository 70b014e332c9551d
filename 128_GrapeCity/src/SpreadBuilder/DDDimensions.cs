namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// Summary description for DDDimensions.
    /// 
    /// The Dimensions record gives information about a sheet ranges on that sheet.
    /// If ranges are added after this record is processed, results are unpredictable.
    /// See Also: DBCell, Row Block
    /// </summary>
    internal struct DDDimensions
    {
        /// <summary>
        /// As a struct, each copy is independent, so setting a property on a copy leaves the
        /// original unchanged.
        /// </summary>
        internal int FirstRow
        {
            get;
            set;
        }

        internal int LastRow
        {
            get;
            set;
        }

        internal int FirstColumn
        {
            get;
            set;
        }

        internal int LastColumn
        {
            get;
            set;
        }
    }
}
