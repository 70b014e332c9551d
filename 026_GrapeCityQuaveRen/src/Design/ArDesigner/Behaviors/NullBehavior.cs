/*
 * Supplies one shared behavior that overrides nothing from BehaviorBase, created on the first read
 * of Instance with its own group, for callers that need an IBehavior.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
    internal sealed class NullBehavior : BehaviorBase
    {
        private static IBehavior __instance;

        private NullBehavior(BehaviorsGroup group)
            : base(group)
        {
        }

        public static IBehavior Instance
        {
            get { return __instance ?? (__instance = new NullBehavior(new BehaviorsGroup(null))); }
        }
    }
}
