/*
 * Lets a behavior capture input, optionally the mouse too, release that capture and test whether
 * it holds it.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal interface IBehaviorsHost
    {
        void Capture(IBehavior behavior, bool captureMouse);

        void Release(IBehavior behavior);

        bool IsCaptured(IBehavior behavior);
    }   
}
