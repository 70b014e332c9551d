/*
 * Flags for interactive states, each one a separate bit; no member is defined for zero.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    [System.Flags]
    public enum InteractivityStates
    {
        StateNormal = 1,
        StateRollover = 2,
        StateDown = 4,
    }
}
