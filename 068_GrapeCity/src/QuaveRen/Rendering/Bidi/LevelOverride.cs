namespace GrapeCity.QuaveRen.Rendering.Bidi
{
    /// <summary>
    ///     A structure representing both the embedded level and the directional override status of the embedding.
    /// </summary>
    public struct LevelOverride
    {
        /// <summary>
        ///     The embedded level for a character.
        /// </summary>
        public int Level;

        /// <summary>
        ///     The directional override status of the embedding for a character.
        /// </summary>
        public DirectionalOverrideStatus OverrideStatus;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LevelOverride" /> struct.
        /// </summary>
        /// <param name="level">The embedded level for a character.</param>
        /// <param name="overrideStatus">The directional override status of the embedding for a character.</param>
        public LevelOverride(int level, DirectionalOverrideStatus overrideStatus)
        {
            // The level's parity decides direction: even levels are left-to-right and odd levels
            // right-to-left, as LevelRun.OrderingType reads it.
            this.Level = level;
            this.OverrideStatus = overrideStatus;
        }
    }
}
