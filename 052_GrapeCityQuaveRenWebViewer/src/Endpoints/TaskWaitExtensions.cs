/*
 * Blocks on one task or on the first of several to finish. Inner exceptions of an
 * AggregateException go to the predicate, and AggregateException.Handle rethrows those it rejects.
 * Other exception types propagate unchanged.
 */
using System;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class TaskWaitExtensions
	{
		/// <summary>
		/// Holds the array so that WaitAny can be passed as an Action.
		/// </summary>
		private sealed class TaskWaitState
		{
			public Task[] tasks;

			internal void WaitAnyTasks()
			{
				Task.WaitAny(tasks);
			}
		}

		public static void WaitAndHandle(this Task task, Func<Exception, bool> predicate)
		{
			InvokeAndHandle(new Action(task.Wait), predicate);
		}

		public static void WaitAnyAndHandle(this Task[] tasks, Func<Exception, bool> predicate)
		{
			InvokeAndHandle(new TaskWaitState
			{
				tasks = tasks
			}.WaitAnyTasks, predicate);
		}

		private static void InvokeAndHandle(Action action, Func<Exception, bool> predicate)
		{
			try
			{
				action();
			}
			catch (AggregateException ex)
			{
				ex.Handle(predicate);
			}
		}
	}
}
