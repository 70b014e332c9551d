namespace GrapeCity.QuaveRen.FormattedText
{
    /// <summary>
    /// The values are ordered by progress from 0 to 3. Code may compare them numerically, for
    /// example status &gt;= All meaning all content is committed.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum BoxLayoutStatus
    {
        None = 0,      // the box is currently staged at the cutoff
        Some = 1,      // only some of the box has been committed
        All = 2,       // all content is committed, but box is still open
        Complete = 3,  // all content is committed, and the box is closed
        // States the 026 box layout marks outside that progress (negative, so no progress
        // comparison counts them): nothing of the box on this page, a box passed over, content
        // beyond the available room, and a status not yet determined.
        Empty = -1,
        Skipped = -2,
        Overflow = -3,
        Unknown = -4,
        
    }
}

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum BoxType
    {
        /// <summary>
        /// Block-level box.
        /// </summary>
        Block,
        /// <summary>
        /// Inline-level box.
        /// </summary>
        Inline
    }

    /// <summary>
    /// None is the last value, not 0, so a default FloatLocation is Left.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum FloatLocation
    {
        /// <summary>Float left.</summary>
        Left,
        /// <summary>Float right.</summary>
        Right,
        /// <summary>Do not float.</summary>
        None
    }


    /// <summary>
    /// Both means the box must clear floats on both sides.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum Clearance
    {
        None,
        Left,
        Right,
        Both
    }
}
