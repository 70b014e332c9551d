namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Base of the engine's action implementations handed to the link and interactivity renderers
    /// (written from its implementations and callers).
    /// </summary>
    public abstract class ActionBase
    {
        /// <summary>
        /// True when the action has no target, so renderers treat it as no action.
        /// </summary>
        internal abstract bool IsEmpty { get; }
    }
}
