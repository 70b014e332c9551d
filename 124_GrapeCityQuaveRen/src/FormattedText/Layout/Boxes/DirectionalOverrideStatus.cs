namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    /// <summary>
    /// Status of the Directional Override for a scanned character.
    /// </summary>
    internal enum DirectionalOverrideStatus
    {
        /// <summary>
        /// Neutral means no override applies and characters keep their own class.
        /// </summary>
        Neutral,
        LeftToRight,
        RightToLeft
    }
}
