namespace Custom
{
    /// <summary>
    /// Describes methods of cross-domain provider existence.
    /// </summary>
    internal enum CrossDomainState
    {
        /// <summary>
        /// Cross domains registration is not found
        /// in registry. It means that it is the first
        /// installation or it were removed.
        /// </summary>
        NotFound,
        
        /// <summary>
        /// Cross-domain registration is found in
        /// registry with different timestamp.
        /// </summary>
        NotSuitable,

        /// <summary>
        /// Cross-domain registration is found in
        /// registry with same timestamp.
        /// </summary>
        Suitable,
    }
}
