namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Predicate used to pick matching items from a collection.
    /// </summary>
    internal interface ISelector
    {
        /// <summary>
        /// Choose proper object on collection using the rules specified. This rule declare in 
        /// Match.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>A suitable object.</returns>
        bool Select(object value);
    }
}
