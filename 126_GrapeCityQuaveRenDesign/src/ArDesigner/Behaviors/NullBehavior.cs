/*
 * Supplies one shared behavior that overrides nothing from BehaviorBase. It is created on first
 * access, in a group built from null.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	internal sealed class NullBehavior : BehaviorBase
	{
		private static IBehavior __instance;
		public static IBehavior Instance
		{
			get
			{
				if (__instance == null)
				{
					__instance = new NullBehavior(new BehaviorsGroup(null!)); //the behavior is forced to be without driver
				}
				return __instance;
			}
		}

		private NullBehavior(BehaviorsGroup group) : base(group) { }
	}
}
