/*
 * Lists keep-with-group choices None, Before and After, with explicit values 0 to 2.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public enum KeepWithGroup
    {
        None = 0,
        Before = 1,
        After = 2,
    }
}
