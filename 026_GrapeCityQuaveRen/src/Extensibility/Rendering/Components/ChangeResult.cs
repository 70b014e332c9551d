/*
 * Immutable pairing of a change type with an optional action. The one-argument constructor, and so
 * None, leaves Action null, so readers of Action must allow for null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    [SuppressMessage(
        "Microsoft.Performance",
        "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    public struct ChangeResult
    {
        readonly ChangeType changeType;

        readonly IAction action;

        public ChangeResult(ChangeType changeType)
            : this(null, changeType)
        {
        }

        public ChangeResult(IAction action, ChangeType changeType)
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

        public static ChangeResult None
        {
            get { return new ChangeResult(ChangeType.None); }
        }
    }
}
