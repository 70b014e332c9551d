namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
    /// <summary>
    /// Represents a tablix row or column hierarchy.
    /// </summary>
    public interface ITablixHierarchy
    {
        /// <summary>
        /// Gets the members.
        /// </summary>
        IItemCollection<ITablixMember> MemberCollection { get; }

        /// <summary>
        /// Gets the level sizes.
        /// </summary>
        IItemCollection<int> LevelSizes { get; }
    }
}
