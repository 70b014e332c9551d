using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Custom
{
    /// <summary>
    /// Windows Installer Custom Actions
    /// </summary>
    public class Custom
    {
        /// <summary>
        /// A helper method for safely executing custom actions.  All exceptions are captured and
        /// logged to prevent unexpected errors from crashing the installer.
        /// </summary>
        /// <param name="session">The current installation.</param>
        /// <param name="actionName">The name of the custom action.</param>
        /// <param name="action">The custom action to execute.</param>
        /// <returns>ActionResult.Success if the action executed without exceptions; otherwise, ActionResult.Failure.</returns>
        protected static ActionResult Execute(Session session, string actionName, Action<Session, string> action)
        {
            // The raw CustomActionData string is passed as the second argument. The "started" and
            // "finished" lines are logged even when the action throws.
            session.Log("Action {0} started.", actionName);
            try
            {
                action(session, session["CustomActionData"]);
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                session.Log("Action {0} failed to execute. {1}", actionName, ex);
                return ActionResult.Failure;
            }
            finally
            {
                session.Log("Action {0} finished.", actionName);
            }
        }
        /// <summary>
        /// Reports only whether the action threw. Every exception, with its details, is discarded
        /// and becomes false.
        /// </summary>
        protected static bool Try(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch 
            {
                return false;
            }
        }
    }
}
