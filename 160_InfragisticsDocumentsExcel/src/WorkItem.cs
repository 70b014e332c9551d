using System;

namespace Infragistics.Documents.Core
{
	/// <summary>
	/// A piece of work that runs when a scheduler executes it, and is done afterwards. Work that
	/// is finished when it is created is made with <see cref="Completed"/>.
	/// </summary>
	internal class WorkItem
	{
		private Action work;
		private bool isCompleted;

		internal WorkItem(Action work)
		{
			this.work = work;
		}

		/// <summary>A work item with nothing left to do.</summary>
		internal static WorkItem Completed
		{
			get
			{
				WorkItem workItem = new WorkItem(null);
				workItem.isCompleted = true;
				return workItem;
			}
		}

		internal bool IsCompleted { get { return this.isCompleted; } }

		/// <summary>Work that runs this work, then the next.</summary>
		internal WorkItem Then(Action next)
		{
			WorkItem first = this;
			return new WorkItem(() =>
			{
				first.Run();
				next();
			});
		}

		/// <summary>Runs the work once; later calls do nothing.</summary>
		internal void Run()
		{
			if (this.isCompleted)
				return;

			Action pending = this.work;
			this.work = null;
			if (pending != null)
				pending();

			this.isCompleted = true;
		}
	}

	/// <summary>Chooses between pieces of work; a piece may give no work (null).</summary>
	internal static class Async
	{
		internal static WorkItem If(bool condition, Func<WorkItem> whenTrue, Func<WorkItem> whenFalse)
		{
			return condition ? whenTrue() : whenFalse();
		}
	}

	/// <summary>Decides where and when work items run.</summary>
	internal abstract class WorkItemScheduler
	{
		private static readonly WorkItemScheduler SynchronousScheduler = new SynchronousWorkItemScheduler();

		/// <summary>A scheduler that runs the work on the calling thread before returning.</summary>
		internal static WorkItemScheduler Synchronous()
		{
			return SynchronousScheduler;
		}

		internal abstract void Execute(WorkItem workItem);

		private sealed class SynchronousWorkItemScheduler : WorkItemScheduler
		{
			internal override void Execute(WorkItem workItem)
			{
				if (workItem != null)
					workItem.Run();
			}
		}
	}
}
