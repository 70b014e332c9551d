/*
 * Tracks asynchronous cell calculations and runs them on a background task. Add puts each task in
 * a slot of the tasks list and records that slot's index per sheet cell in notifyMap, so a second
 * task for the same cell replaces the first. ScheduleRun starts RunWorker only when no worker is
 * running and no batch is open. RunWorker repeatedly scans the slots under the engine's SyncRoot,
 * runs ready tasks, writes finished outputs into their formula cells and frees the slots, then
 * queues cells still awaiting a result. A one-count semaphore is held while work is pending, so
 * WaitIdle blocks until a worker ends with every slot empty and nothing queued.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GrapeCity.Documents.Excel
{
	internal class CalculationScheduler
	{
		/// <summary>
		/// Freed slots are set to null rather than removed, so indexes stored in notifyMap stay
		/// valid for the other tasks.
		/// </summary>
		private readonly List<ICalcTask> tasks = new System.Collections.Generic.List<ICalcTask>(); // not null
		private readonly FormulaEngine engine; // not null
		/// <summary>
		/// Per sheet, maps a cell (row, column) to the index of its task in tasks; -1 means the
		/// cell has no task.
		/// </summary>
		private Dictionary<IWorksheet3, RunList<int>> notifyMap = new System.Collections.Generic.Dictionary<IWorksheet3, RunList<int>>();
		/// <summary>
		/// Set by OnCompleted; keeps RunWorker looping, or makes it schedule another run after it
		/// has stopped.
		/// </summary>
		private bool rerunRequested;
		private bool isRunning = false;
		/// <summary>
		/// Set by BeginBatch(true); RunWorker then drops every task and the whole map.
		/// </summary>
		private bool clearPending;
		/// <summary>
		/// Nesting depth of BeginBatch; while it is above zero ScheduleRun does nothing and the
		/// worker skips its processing loop.
		/// </summary>
		private int batchDepth;
		/// <summary>
		/// Volatile because other threads set it while the worker reads it; a set during task.Run
		/// cuts the current scan short.
		/// </summary>
		private volatile bool dirty;
		private volatile Thread workerThread;
		/// <summary>
		/// True while this scheduler owns the semaphore's single count, taken in ScheduleRun and
		/// given back at the end of RunWorker.
		/// </summary>
		private bool holdsSemaphore;
		/// <summary>
		/// Initial and maximum count of 1: an available count means the scheduler is idle.
		/// </summary>
		private Semaphore idleSemaphore = new System.Threading.Semaphore(1, 1);

		/// <summary>
		/// Run worker 线程。
		/// </summary>
		public Thread WorkerThread
		{
			get
			{
				return workerThread;
			}
			set
			{
				workerThread = value;
			}
		}

		/// <summary>
		/// 多线程打断信号是否已发信。
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return dirty;
			}
			set
			{
				dirty = value;
			}
		}

		public CalculationScheduler(FormulaEngine engine) 
		{
			this.engine = engine;
		}

		/// <summary>
		/// Clear requests accumulate with |=, so a true in any nested call still clears at the next
		/// run; setting dirty makes a running worker stop its current pass early.
		/// </summary>
		public void BeginBatch(bool clear) 
		{
			clearPending |= clear;
			dirty = true;
			batchDepth++;
		}

		/// <summary>
		/// Only the outermost EndBatch schedules a run: Begin, Begin, End leaves depth 1 and
		/// nothing starts.
		/// </summary>
		public void EndBatch() 
		{
			batchDepth--;

			if (batchDepth == 0)
			{
				ScheduleRun();
			}
		}

		public void MarkDirty() 
		{
			dirty = true;
		}

		public void RunWorker() 
		{
			WorkerThread = Thread.CurrentThread;
			bool enqueued;
			try
			{
				do
				{
					rerunRequested = false;

					if (clearPending)
					{
						clearPending = false;
						foreach (ICalcTask task in tasks)
						{
							if (task != null)
							{
								task.Completed = null;
							}
						}
						tasks.Clear();
						notifyMap.Clear();
					}

					bool done = false;

					// With a batch open nothing is processed; the skipped pass is picked up later
					// through the outer loop or the final EndBatch.
					while (batchDepth <= 0 && !done)
					{
						lock (engine.SyncRoot)
						{
							dirty = false;

							bool progressed = true;

							// Scans again as long as the last scan found any Ready or Completed
							// task, because writing one result can make other tasks ready.
							while (progressed)
							{
								progressed = false;

								for (int i = 0; i < tasks.Count; i++)
								{
									var task = tasks[i];

									if (task == null || (task.State != CalcTaskState.Ready && task.State != CalcTaskState.Completed))
									{
										continue;
									}

									progressed = true;

									SheetRange range = task.Result;

									// A task whose cell no longer holds a formula reports a
									// SheetRange with no sheet; its slot is freed without writing
									// anything.
									if (range.Sheet == null)
									{
										ReleaseSlot(i);
										continue;
									}

									CellValue4 cell = range.Sheet.GetFormulaAt(range.Column, range.FormulaIndex);
									// Only a cell still waiting for its async result takes the
									// output; any other state just frees the slot.
									if (cell.State != CalcState.AsyncWait)
									{
										ReleaseSlot(i);
										continue;
									}

									if (task.State == CalcTaskState.Ready)
									{
										task.Run();

										// Another thread marked the scheduler dirty while Run was
										// working; this scan ends here, and because progressed is
										// true the while loop scans again, then the outer do loop
										// repeats while dirty stays set.
										if (IsDirty)
										{
											break;
										}

										// The task is still running or waiting; its slot is kept
										// so the Completed callback can trigger a later pass.
										if (task.State != CalcTaskState.Completed)
										{
											continue;
										}
									}

									// A CalcValue is written as a single cell value, a CellMatrix
									// as a dynamic formula result; any other output leaves the
									// cell unchanged, but the slot is still freed.
									object output = tasks[i].GetOutput();

									if (output is CalcValue)
									{
										((CalcValue)output).WriteToCellWithContext(ref cell, range.Sheet.Workbook.StringTable, range.Sheet.Workbook.ObjectTable);
										cell.State = CalcState.Valid;
										range.Sheet.SetFormulaAt(range.Column, range.FormulaIndex, cell);
									}
									else
									{
										var matrix = output as CellMatrix;
										if (matrix != null)
										{
											cell.State = CalcState.Valid;
											range.Sheet.SetDynamicFormula(range.Row, range.Column, range.FormulaIndex, cell, matrix);
										}
									}

									ReleaseSlot(i);

									// Tells the engine that only this one cell (a 1×1 region)
									// changed, so the cells depending on it are recalculated.
									var changed = new Dictionary<IWorksheet3, IntervalList>();
									var region = new IntervalList();
									region.AddRegion(new CellRange4(range.Row, range.Column, 1, 1));
									changed.Add(range.Sheet, region);
									engine.ApplyCalcResults(changed, null, true);
								}
							}

							done = true;
						}
					}

					// Catches BeginBatch(true) calls made while the pass above was running.
					if (clearPending)
					{
						clearPending = false;
						foreach (ICalcTask task in tasks)
						{
							if (task != null)
							{
								task.Completed = null;
							}
						}
						tasks.Clear();
						notifyMap.Clear();
					}

					// The returned flag decides below whether the semaphore can be released.
					enqueued = this.EnqueueDirtyCells();
				}
				while (rerunRequested || dirty);
			}
			finally
			{
				WorkerThread = null;
				isRunning = false;
			}
			// Runs after isRunning is cleared; the idle count is returned only when every slot is
			// empty and nothing new was queued.
			if (this.AllSlotsEmpty() && !enqueued && holdsSemaphore)
			{
				idleSemaphore.Release();
				holdsSemaphore = false;
			}
			// A completion that arrived after the loop's last check still gets a run.
			if (rerunRequested)
			{
				this.ScheduleRun();
			}
		}

		/// <summary>
		/// Also true for an empty list.
		/// </summary>
		private bool AllSlotsEmpty() 
		{
			foreach (ICalcTask task in tasks)
			{
				if (task != null)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// For every sheet's awaiting cells, the outer span index i is used as the column and the
		/// inner index k as the row, matching SetCell(Row, Column) in Add; each cell with no task
		/// recorded in notifyMap is recalculated under SyncRoot. Returns true if any cell was sent
		/// to the engine.
		/// </summary>
		public bool EnqueueDirtyCells()
		{
			bool enqueued = false;
			foreach (IWorksheet3 sheet in engine.Workbook3.Sheets)
			{
				IntervalList awaiting = sheet.GetAwaitingCells();
				if (awaiting == null || awaiting.IsEmpty)
				{
					continue;
				}
				foreach (TextSpan span in awaiting)
				{
					for (int i = span.Start; i < span.End; i++)
					{
						foreach (IndexSpan segment in (IEnumerable<IndexSpan>)span.Formats)
						{
							for (int k = segment.Start; k < segment.End; k++)
							{
								RunList<int> slots;
								if (!notifyMap.TryGetValue(sheet, out slots) || slots.GetValue(k, i) < 0)
								{
									lock (engine.SyncRoot)
									{
										enqueued = true;
										engine.CalculateCell(sheet.GetCellReference(k, i));
									}
								}
							}
						}
					}
				}
			}
			return enqueued;
		}

		/// <summary>
		/// Clears the map entry for the task's cell, drops the sheet's map once it holds no
		/// entries, detaches the callback and nulls the slot.
		/// </summary>
		private void ReleaseSlot(int index)
		{
			SheetRange jdData = tasks[index].Result;
			RunList<int> notifyQueue;
			if (notifyMap.TryGetValue(jdData.Sheet, out notifyQueue))
			{
				notifyQueue.ClearRegion(new CellRange4(jdData.Row, jdData.Column, 1, 1));
				if (notifyQueue.IsEmpty)
				{
					//当侦听信息队列中所有的条目数都置为-1时，从列表中删除。
					notifyMap.Remove(jdData.Sheet);
				}
			}

			tasks[index].Completed = null;
			tasks[index] = null;
		}

		/// <summary>
		/// If the cell already has a task, that slot is reused in place with the old callback
		/// detached, and the map stays as it is. Otherwise the first null slot is taken, or a new
		/// slot is appended: with tasks [A, null, B], the new task goes to index 1 and the map
		/// records 1 for its cell.
		/// </summary>
		public void Add(ICalcTask calculation) 
		{
			calculation.Completed = new Action(this.OnCompleted);

			int i = -1; // 写到 notifyQueue 的索引。若小于 0 则以后需要重新设置或创建新的。

			RunList<int> notifyQueue;
			if (notifyMap.TryGetValue(calculation.Result.Sheet, out notifyQueue))
			{
				i = notifyQueue.GetValue(calculation.Result.Row, calculation.Result.Column);
				if (i >= 0)
				{
					tasks[i].Completed = null;
					tasks[i] = calculation; // 直接覆盖同地址的侦听行为。这样简单。
					this.ScheduleRun();
					return;
				}
			}

			for (int j = 0; j < tasks.Count; j++)
			{
				if (tasks[j] == null)
				{
					tasks[j] = calculation;
					i = j;
					break;
				}
			}

			if (i < 0)
			{
				tasks.Add(calculation);
				i = tasks.Count - 1;
			}

			if (!notifyMap.TryGetValue(calculation.Result.Sheet, out notifyQueue))
			{
				notifyQueue = new RunList<int>(-1, true);
				notifyMap.Add(calculation.Result.Sheet, notifyQueue);
			}

			notifyQueue.SetCell(calculation.Result.Row, calculation.Result.Column, i);

			this.ScheduleRun();
		}

		/// <summary>
		/// Called through the task's Completed action, possibly from another thread.
		/// </summary>
		private void OnCompleted()
		{
			rerunRequested=true;
			this.ScheduleRun();
		}

		/// <summary>
		/// 多线程异步触发运行 chain calc。
		/// </summary>
		public void ScheduleRun() 
		{
			// The unlocked test skips the lock in the common case, and the locked recheck lets
			// only one worker start; the semaphore is taken once and kept across later starts
			// until RunWorker gives it back.
			if (!isRunning && batchDepth <= 0)
			{
				lock (tasks)
				{
					if (isRunning)
					{
						return;
					}
					else
					{
						isRunning = true;
						if (!holdsSemaphore)
						{
							idleSemaphore.WaitOne();
							holdsSemaphore = true;
						}
						Task.Factory.StartNew(new Action(this.RunWorker));
					}
				}
			}
		}

		/// <summary>
		/// Blocks until the scheduler is idle, then returns the count at once so it stays available
		/// to the next caller.
		/// </summary>
		public void WaitIdle()
		{
			idleSemaphore.WaitOne();
			idleSemaphore.Release();
		}
	}
}
