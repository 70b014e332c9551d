using System;
using System.Collections.Generic;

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

		protected void SetWork(Action work)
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



		/// <summary>Work that is done already and gives the result.</summary>
		internal static WorkItem<T> FromResult<T>(T result)
		{
			WorkItem<T> workItem = new WorkItem<T>(() => result);
			workItem.Run();
			return workItem;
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

	/// <summary>A piece of work that gives a result once it has run.</summary>
	internal class WorkItem<T> : WorkItem
	{
		private T result;

		internal WorkItem(Func<T> work)
			: base(null)
		{
			this.SetWork(() => this.result = work());
		}

		/// <summary>The result; the work runs first where it has not run yet.</summary>
		internal T GetResult()
		{
			this.Run();
			return this.result;
		}
	}

	/// <summary>
	/// The chaining of work items: the next work runs after the first, where there is one (the
	/// helpers of Async give none where there is nothing to do).
	/// </summary>
	internal static class WorkItemExtensions
	{
		internal static WorkItem Then(this WorkItem first, Action next)
		{
			return new WorkItem(() =>
			{
				if (first != null)
					first.Run();
				next();
			});
		}

		internal static WorkItem Then(this WorkItem first, Func<WorkItem> next)
		{
			return new WorkItem(() =>
			{
				if (first != null)
					first.Run();
				WorkItem nextWork = next();
				if (nextWork != null)
					nextWork.Run();
			});
		}

		internal static WorkItem Then<T>(this WorkItem<T> first, Action<WorkItem<T>> next)
		{
			return new WorkItem(() =>
			{
				first.Run();
				next(first);
			});
		}

		/// <summary>The work of each item, one after the other.</summary>
		internal static WorkItem ForEach<T>(this IEnumerable<T> items, Func<T, WorkItem> body)
		{
			return Async.ForEach(items, body);
		}

		/// <summary>
		/// The body for each item, one after the other, in slices: a body that gives false ends its
		/// slice, and each slice after the first runs as the work item of the one before.
		/// </summary>
		internal static WorkItem ForEachSlice<T>(this IEnumerable<T> items, Func<T, bool> body)
		{
			IEnumerator<T> enumerator = items.GetEnumerator();
			Func<WorkItem> slice = null;
			slice = () =>
			{
				while (enumerator.MoveNext())
				{
					if (body(enumerator.Current) == false)
						return new WorkItem(() => slice().Run());
				}
				enumerator.Dispose();
				return WorkItem.Completed;
			};
			return new WorkItem(() => slice().Run());
		}
	}

	/// <summary>Chooses between pieces of work and repeats them; a piece may give no work (null).</summary>
	internal static class Async
	{
		/// <summary>The work where the condition holds, else none.</summary>
		internal static WorkItem If(bool condition, Func<WorkItem> whenTrue)
		{
			return condition ? whenTrue() : null;
		}

		/// <summary>The work of each index from start up to (not including) end, one after the other.</summary>
		internal static WorkItem For(int start, int end, int step, Func<int, WorkItem> body)
		{
			return new WorkItem(() =>
			{
				for (int i = start; i < end; i += step)
				{
					WorkItem workItem = body(i);
					if (workItem != null)
						workItem.Run();
				}
			});
		}

		/// <summary>The work of each item, one after the other.</summary>
		internal static WorkItem ForEach<T>(IEnumerable<T> items, Func<T, WorkItem> body)
		{
			return new WorkItem(() =>
			{
				foreach (T item in items)
				{
					WorkItem workItem = body(item);
					if (workItem != null)
						workItem.Run();
				}
			});
		}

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
