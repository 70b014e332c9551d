/*
 * Immutable value that pairs a ChangeType with an optional IAction; callers can only read both
 * back through the getters.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    public struct ChangeResult
    {
        private readonly ChangeType changeType;
        private readonly IAction action;

        public ChangeResult (ChangeType changeType)
        {
            // Struct constructors must assign every field, so the action is set to null explicitly
            // here.
            this.action = null;
            this.changeType = changeType;
        }

        public ChangeResult (IAction action, ChangeType changeType)
        {
            this.action = action;
            this.changeType = changeType;
        }

        public ChangeType ChangeType
        {
            get { return changeType; }
        }

        public IAction Action
        {
            get { return action; }
        }

        /// <summary>
        /// A new result is built on each read rather than cached, and its Action is null.
        /// </summary>
        public static ChangeResult None
        {
            get { return new ChangeResult(ChangeType.None); }   
        }
    }
}
