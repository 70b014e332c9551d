namespace GrapeCity.Win.Text
{
    // Rule class, use to determine two object is fit or not. The determine is implement on Match.
    internal interface IArbiter
    {
        /// <summary>
        /// Determine two object is fit or not
        /// </summary>
        /// <returns>Return true if two object is fit to the arbiter. </returns>
        bool Arbitrate(object a, object b);
    }
}
