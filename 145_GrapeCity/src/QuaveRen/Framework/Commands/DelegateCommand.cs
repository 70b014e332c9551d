/*
 * Non-generic command that adapts parameterless execute and can-execute delegates onto the
 * object-typed base command, so the command parameter is ignored.
 */
using System;

namespace GrapeCity.QuaveRen.Framework.Commands
{
    internal class DelegateCommand : DelegateCommand<object>
    {
        /// <summary>
        /// Without a predicate, the command always reports that it can execute.
        /// </summary>
        public DelegateCommand(Action executeAction) : this(executeAction, () => true)
        { }

        public DelegateCommand(Action executeAction, Func<bool> canExecute)
        {
            if (executeAction == null) throw new ArgumentNullException("executeAction");
            if (canExecute == null) throw new ArgumentNullException("canExecute");

            Init(o => executeAction(), o => canExecute());
        }
    }
}
