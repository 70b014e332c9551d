namespace Custom
{
    /// <summary>
    /// Describes possible configuration sections.
    /// </summary>
    internal enum ConfigSection
    {
        /// <summary>
        /// WebExtensions section.
        /// </summary>
        WebExtensions,
        
        /// <summary>
        /// ServiceModel section.
        /// </summary>
        ServiceModel,
    }
}
