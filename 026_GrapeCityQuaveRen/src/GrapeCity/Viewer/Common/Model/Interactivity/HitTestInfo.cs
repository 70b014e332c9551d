/*
 * Defines result types for hit tests and changes, each with a shared Empty instance that callers
 * can use in place of null.
 */
namespace GrapeCity.Viewer.Common.Model.Interactivity
{
    public class ChangeResult
    {
        public ChangeResult(ChangeType changeType, IAction action)
        {
            ChangeType = changeType;
            Action = action;
        }

        public ChangeType ChangeType { get; private set; }
        public IAction Action { get; private set; }
        /// <summary>
        /// Empty's action is none of the types DefaultActionHandler recognizes, so that handler
        /// returns false for it.
        /// </summary>
        public static readonly ChangeResult Empty = new ChangeResult(ChangeType.None, new NullAction());

        private class NullAction : IAction
        {
        }
    }

    public abstract class HitTestInfoBase
    {
        public bool AcceptsEvents { get; protected set; }
        public bool ShowTooltip { get; protected set; }
        public static readonly HitTestInfoBase Empty = new NullHitTestInfo();

        private class NullHitTestInfo : HitTestInfoBase
        {
        }
    }
}
