/*
 * Builds page layouts out of smaller ones. Each PageRemainder is called with the space available
 * and returns a LayoutResult2 that is completed, split with a tail for the next space, a page
 * break with a tail, a page break after, or failed. The combinators wrap such functions to stack
 * items, place them side by side, clip, repeat headers and footers, keep content together, prevent
 * orphans and fill leftover space. Each one returns a new PageRemainder whose tail is built
 * recursively from its parts' tails. No layout runs until a returned function is called with a
 * space; TRACE keeps the Trace calls in PreventOrphans compiled in.
 */
#define TRACE
using System;
using GrapeCity.QuaveRen.Layout;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	// The data engine's IfNotNull (a selector that returns a value) before GrapeCity.QuaveRen's Action overload.
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;
	internal static class LayoutCombinators
	{
		/// <summary>
		/// Holds one zero layout per T, so IsZero can recognize it by reference; it completes with
		/// size 0 and a default body whatever space it is given.
		/// </summary>
		private static class ZeroLayoutHolder<T>
		{
			public static readonly PageRemainder<T> Instance = size => ResultFactory.Complete(0, default(T));
		}
		public static PageRemainder<T> Zero<T>() => ZeroLayoutHolder<T>.Instance;
		/// <summary>
		/// Null also counts as zero. A different delegate that behaves like the zero layout is not
		/// recognized, because the comparison is by reference.
		/// </summary>
		public static bool IsZero<T>(this PageRemainder<T> layout) => layout == null || layout == ZeroLayoutHolder<T>.Instance;

		#region Stack
		/// <summary>
		/// Arranges layout by stacking together items one after another.
		/// </summary>
		/// <returns>Arranged job</returns>
		/// <param name="items">Items lazy list.</param>
		/// <param name="makeResult">Result constructor - takes total size of arranged items and list of arranged items.</param>
		/// <typeparam name="TI">Input item type.</typeparam>
		/// <typeparam name="TR">Output item type.</typeparam>
		public static PageRemainder<TR> Stack<TI, TR>(LazyList<PageRemainder<TI>> items, Func<int, LazyList<LayoutResult2<TI>>, TR> makeResult) => ParallelStack(items, 1, makeResult);
		#endregion

		/// <summary>
		/// Lays out items in order, giving each item the space left after the earlier ones. Slices
		/// are prepended to list and reversed at the end. The walk stops at the first item that
		/// fails, splits or asks for a page break after, and the unplaced items become the
		/// remainder. With parallelismDegree above 1, up to that many items are measured at once
		/// through ParallelMap; a degree of 0 or 1 stays sequential.
		/// </summary>
		public static PageRemainder<TR> ParallelStack<TI, TR>(LazyList<PageRemainder<TI>> items, int parallelismDegree, Func<int, LazyList<LayoutResult2<TI>>, TR> makeResult)
		{
			return new PageRemainder<TR>(space =>
			{
				// Non-positive space fails before the empty check, so even an empty item list
				// fails at space 0.
				if (space <= 0) return ResultFactory.Fail<TR>();
				var totalSize = 0;
				var list = LazyListExtensions.Nil<LayoutResult2<TI>>();
				LazyList<PageRemainder<TI>> reminders = LazyListExtensions.Nil<PageRemainder<TI>>();
				var pageBreak = false;
				if (items.IsEmpty())
					return ResultFactory.Complete(0, makeResult(0, list));

				// Applying ~ to e gives the rest of the lazy list, and the walk ends when that is
				// null.
				for (var e = items; e != null; e = ~e)
				{
					// Zero layouts are skipped. They take no space and add nothing to the list.
					if (e.Head.IsZero()) continue;
					if (parallelismDegree > 1)
					{
						// Every item in the batch is measured against the same spaceForAll rather
						// than the space left after its neighbours, so the loop below checks the
						// running total again. Example: space 100, totalSize 20, batch sizes 30,
						// 30, 50. The first two are accepted (total 80), and 130 would exceed 100.
						// That leaves e on the third item, which is laid out again below with 20
						// left.
						var taken = e.Take(parallelismDegree);
						var spaceForAll = space - totalSize;
						var layouts = ParallelMap(taken.ToArray(), a => a(spaceForAll))
							.ToLazyList();
						// prev tracks the last accepted batch item for the step back below.
						var prev = e;
						while (layouts != null && layouts.Head.IsCompleted && totalSize + layouts.Head.Size <= space)
						{
							list = layouts.Head | list;
							totalSize += layouts.Head.Size;
							prev = e;
							e = ~e;
							layouts = ~layouts;
						}
						// The whole batch was accepted. e is set back to its last item, so that
						// continuing advances e to the first item after the batch.
						if (layouts == null) { e = prev; continue; }
					}
					// A null result means the item produced nothing for this space, and the walk
					// moves on without recording it.
					var l = e.Head(space - totalSize);
					if (l == null) continue;
					// A failed item contributes nothing, and it and everything after it become the
					// remainder for the next space.
					if (l.IsFailed)
					{
						reminders = e;
						break;
					}
					// Only non-empty slices take space. A page break met before anything was
					// placed turns the whole stack into a page break, resuming at the item's tail
					// followed by the other items.
					if (l.IsNotEmpty())
					{
						list = l | list;
						totalSize += l.Size;
					}
					else if (l.IsPageBreak && list.IsEmpty())
						return ResultFactory.PageBreak(ParallelStack(l.Tail | e.Tail, parallelismDegree, makeResult));
					// A split puts the item's tail ahead of the untouched items, so the item
					// resumes first in the next space.
					if (l.IsSplit)
					{
						reminders = l.Tail | ~e;
						break;
					}
					// The remainder starts after this item. A page break after is reported only
					// when this item was the last one; otherwise the result is a plain split.
					if (l.IsPageBreakAfter)
					{
						pageBreak = true;
						reminders = ~e;
						break;
					}
				}
				// If nothing was placed, the result is null when no remainder is left and a
				// failure otherwise. If something was placed, the result splits when a remainder
				// exists, and otherwise it is a page break after or a completion, with the summed
				// size.
				return
					list.IsEmpty()
						? reminders.IsEmpty() ? null : ResultFactory.Fail<TR>()
						: !reminders.IsEmpty()
							? ResultFactory.Split(totalSize, makeResult(totalSize, list.Reverse()), ParallelStack(reminders, parallelismDegree, makeResult))
							: pageBreak
								? ResultFactory.PageBreakAfter(totalSize, makeResult(totalSize, list.Reverse()))
								: ResultFactory.Complete(totalSize, makeResult(totalSize, list.Reverse()));
			});
		}

		/// <summary>
		/// Runs map for each element on the thread pool and blocks until all have finished. Each
		/// worker writes only its own index, so results keep the input order. WaitHandle.WaitAll
		/// accepts at most 64 handles.
		/// </summary>
		internal static T1[] ParallelMap<T0, T1>(T0[] data, Func<T0, T1> map)
		{
			var results = new T1[data.Length];

			var waitHandles = new System.Threading.ManualResetEvent[data.Length];
			for (var i = 0; i < data.Length; i++)
			{
				// A copy of i is taken because a C# for loop shares one variable across
				// iterations, and the closure would otherwise read a later value.
				var index = i;
				var currentHandle = waitHandles[index] = new System.Threading.ManualResetEvent(false);
				var wrappedAction = new System.Action(() =>
				{
					try
					{
						results[index] = map(data[index]);
					}
					finally
					{
						// Setting the handle in finally releases WaitAll even when map throws.
						currentHandle.Set();
					}
				});
				System.Threading.ThreadPool.QueueUserWorkItem(x => wrappedAction());
			}
			System.Threading.WaitHandle.WaitAll(waitHandles);
			return results;
		}

		#region Chop
		/// <summary>
		/// Arranges items side by side in the same space, for example cells of a table row.
		/// The size of the arrangement is the largest size of the items; items that have not completed continue in the following slices.
		/// </summary>
		/// <returns>Arranged job</returns>
		/// <param name="items">Items.</param>
		/// <param name="makeResult">Result constructor - takes total size of arranged items and list of arranged items.</param>
		/// <typeparam name="TI">Input item type.</typeparam>
		/// <typeparam name="TR">Output item type.</typeparam>
		public static PageRemainder<TR> Chop<TI, TR>(
			LazyList<PageRemainder<TI>> items,
			Func<int, LazyList<LayoutResult2<TI>>, TR> makeResult)
		{
			// By default only split items continue, from their tails. Completed items map to null
			// and are filtered out before the next slice.
			return Chop(items, s => s.Select(x => x.IsSplit ? x.Tail : null),
						makeResult);
		}

		/// <summary>
		/// Arranges items side by side in the same space; items that have not completed continue through the reminders produced by <paramref name="getReminders"/>.
		/// </summary>
		/// <returns>Arranged job</returns>
		/// <param name="items">Items.</param>
		/// <param name="getReminders">Function providing splits for items that haven't fit.</param>
		/// <param name="makeResult">Result constructor - takes total size of arranged items and list of arranged items.</param>
		/// <typeparam name="TI">Input item type.</typeparam>
		/// <typeparam name="TR">Output item type.</typeparam>
		public static PageRemainder<TR> Chop<TI, TR> (
			LazyList<PageRemainder<TI>> items,
			Func<LazyList<LayoutResult2<TI>>, LazyList<PageRemainder<TI>>> getReminders,
			Func<int, LazyList<LayoutResult2<TI>>, TR> makeResult)
		{
			// Every item is laid out against the full space, not the space left after the others.
			// One failed item fails the whole row, and a null item result makes the whole call
			// return null.
			return new PageRemainder<TR> (
				space =>
				{
					if (space <= 0) return ResultFactory.Fail<TR>();
					var list = LazyListExtensions.Nil<LayoutResult2<TI>> ();
					if (items.IsEmpty())
					{
						return ResultFactory.Complete (0, makeResult(0, list));
					}
					var complete = true;
					var pageBreak = false;
					var pageBreakAfter = false;
					for (var e = items; e != null; e = ~e)
					{
						var l = e.Head (space);
						if (l == null) return null;
						if (l.IsFailed) return ResultFactory.Fail<TR> ();
						pageBreak |= l.IsPageBreak;
						pageBreakAfter |= l.IsPageBreakAfter;
						complete &= l.IsCompleted;
						list = l | list;
					}

					if (list == null) return ResultFactory.Fail<TR>();
					// The order is restored so that positions line up with items in the Zip below.
					list = list.Reverse ();
					// If any item breaks the page, the whole row breaks. Broken items resume from
					// their tails, and the others start over from their original layouts, so their
					// slices from this call are discarded.
					if (pageBreak)
					{
						return ResultFactory.PageBreak (
							Chop (
								items.Zip (list, (i, t) => t.IsPageBreak ? t.Tail : i),
								getReminders,
								makeResult));
					}
					// The row size is the tallest slice. Example: slices of 30, 50 and 20 give 50.
					var totalSize = list.Max (x => x.Size);
					var result = makeResult (totalSize, list);
					// The row completes only when every item completed. A page break after by any
					// item marks the whole row.
					if (complete)
						return pageBreakAfter
							? ResultFactory.PageBreakAfter (totalSize, result)
							: ResultFactory.Complete (totalSize, result);
					// getReminders receives the slices in item order, and the next slice is a Chop
					// over the continuing items only.
					return ResultFactory.Split (
						totalSize,
						result,
						Chop (getReminders(list).Where(r => r != null), getReminders, makeResult));
				});
		}
		#endregion

		#region Division layouts
		/// <summary>
		/// Creates a layout of the specified size that is split into slices when it does not fit into the available space.
		/// </summary>
		/// <returns>Arranged job</returns>
		/// <param name="size">Target size of result</param>
		/// <param name="limitSplitSize">If not null - sizes up to this value are not split; such layout fails instead.</param>
		/// <param name="offset">Offset of the whole result.</param>
		/// <param name="makeResult">Result constructor - takes arrangement of the slice, its size and offset.</param>
		/// <typeparam name="TR">Result type.</typeparam>
		public static PageRemainder<TR> Static<TR> (
			int size,
			int? limitSplitSize,
			int offset,
			Func<Arrangement, int, int, TR> makeResult)
			=> Static (size, limitSplitSize, null, offset, makeResult);

		///<inheritdoc cref="Static{TR}(int, int?, int, Func{Arrangement, int, int, TR})"/>
		public static PageRemainder<TR> Static<TR> (
			int size,
			int? limitSplitSize,
			int? padStart,
			int offset,
			Func<Arrangement, int, int, TR> makeResult,
			bool firstPass = true)
		{
			// The first slice reserves padStart inside the space but advances the offset only by
			// delta. Example: size 250, space 100, padStart 20: split of 100 at offset 0, tail of
			// 170 at offset 80. The next space of 100 splits again at offset 80, leaving 70 at
			// offset 180, which then completes. A size at or below limitSplitSize fails instead of
			// splitting.
			return new PageRemainder<TR> (space =>
			{
				var padding = firstPass && padStart.HasValue ? padStart.Value : 0;
				var delta = space - padding;
				return
					size <= space
						? ResultFactory.Complete (size, makeResult (ArrangementHelpers.CreateArrangement (firstPass, true), size, offset))
						: limitSplitSize != null && size <= limitSplitSize.Value
							? ResultFactory.Fail<TR>()
							: ResultFactory.Split (
								space, 
								makeResult (ArrangementHelpers.CreateArrangement (firstPass, false), space, offset),
								Static (size - delta, limitSplitSize, padStart, offset + delta, makeResult, false));
			});
		}
		#endregion

		#region Layout with fixed size
		/// <summary>
		/// Creates a layout with specified fixed size, does not depend on space.
		/// </summary>
		/// <param name="size">Fixed size of returned result.</param>
		/// <param name="result">Result constructor.</param>
		/// <typeparam name="TR">Result type.</typeparam>
		public static PageRemainder<TR> Fixed<TR> (
			int size,
			Func<int, TR> result)
		{
			// The layout fails when space is smaller than size, and otherwise always reports
			// exactly size even when more space is available.
			return new PageRemainder<TR> (s => s < size ? ResultFactory.Fail<TR>() : ResultFactory.Complete (size, result (size)));
		}
		#endregion

		#region Divisible layout
		/// <summary>
		/// Creates a layout of the specified size that is divided into slices filling the available space.
		/// </summary>
		/// <param name="size">Total size of the layout.</param>
		/// <param name="makeResult">Result constructor - takes size of the slice.</param>
		/// <typeparam name="TResult">Result type.</typeparam>
		public static PageRemainder<TResult> Divisible<TResult>(
			int size,
			Func<int, TResult> makeResult)
		{
			// Example: size 250 with space 100 splits at 100 and then at 100 again, leaving a tail
			// of 50 that completes. Negative space fails.
			return new PageRemainder<TResult>(space =>
			{
				if (space < 0)
					return ResultFactory.Fail<TResult>();
				if (space < size)
					return ResultFactory.Split(space, makeResult(space), Divisible(size - space, makeResult));
				return ResultFactory.Complete(size, makeResult(size));
			});
		}

		#endregion

		/// <summary>
		/// Completes at size 0 for any space, even a negative one. Unlike Zero, it is not
		/// recognized by IsZero.
		/// </summary>
		public static PageRemainder<TR> Empty<TR>(TR result) => new PageRemainder<TR>(b => ResultFactory.Complete(0, result));

		#region Layout fit to it's size
		/// <summary>
		/// Clips source layout to the specified size.
		/// </summary>
		/// <param name="size">Maximum size that is allowed to be returned by layout even if it would in fact take more space.</param>
		/// <param name="layout">Source layout for transformation</param>
		/// <param name="makeResult">Transformation constructor - takes resulting size, flag indicating whether the content was clipped and the source result.</param>
		/// <typeparam name="TR">Transformation target item type.</typeparam>
		/// <typeparam name="TI">Source item type.</typeparam>
		public static PageRemainder<TR> Clip<TI, TR> (
			int size,
			PageRemainder<TI> layout,
			Func<int, bool, TI, TR> makeResult)
		{
			// When space is below size, the content passes through unclipped, and the tail's
			// budget shrinks by the slice size so that size caps the total across slices.
			// Otherwise any content past size is cut and the result completes with the clipped
			// flag.
			return new PageRemainder<TR>(space =>
			{
				if (space < size)
				{
					var x = layout (space);
					if (x.IsFailed) return ResultFactory.Fail<TR>();
					if (x.IsPageBreak) return ResultFactory.PageBreak (Clip (size, x.Tail, makeResult));
					if (x.IsCompleted)
						return x.IsPageBreakAfter 
							? ResultFactory.PageBreakAfter (x.Size, makeResult (x.Size, false, x.Body))
							: ResultFactory.Complete (x.Size, makeResult (x.Size, false, x.Body));
					return ResultFactory.Split (x.Size, makeResult (x.Size, false, x.Body), Clip (size - x.Size, x.Tail, makeResult));
				}
				// The space is at least size here, so a slice larger than size is clipped to size.
				var ex = layout (space);
				if (ex.IsPageBreakAfter)
				{
					return
						ex.Size > size 
							? ResultFactory.PageBreakAfter (size, makeResult (size, true, ex.Body)) 
							: ResultFactory.PageBreakAfter (ex.Size, makeResult (ex.Size, false, ex.Body));
				}
				if (ex.IsCompleted)
					return
						ex.Size > size 
							? ResultFactory.Complete (size, makeResult (size, true, ex.Body)) 
							: ResultFactory.Complete (ex.Size, makeResult (ex.Size, false, ex.Body));
				
				if (ex.IsPageBreak) return ResultFactory.PageBreak (Clip (size, ex.Tail, makeResult));
				// A split that already exceeds size completes clipped, and its tail is dropped.
				if (ex.IsSplit && ex.Size > size) return ResultFactory.Complete (size, makeResult (size, true, ex.Body));

				// Lays the content out with unlimited space to learn its full size when the split
				// slice stayed within size.
				var x2 = layout(Int32.MaxValue);
				if (x2.IsFailed) return ResultFactory.Fail<TR>();
				// Content that would complete within size, yet split in a space of at least size,
				// makes the clip fail.
				if (x2.IsPageBreakAfter)
					return
						x2.Size <= size 
							? ResultFactory.Fail<TR>() 
							: ResultFactory.PageBreakAfter (size, makeResult (size, true, x2.Body));
				if (x2.IsCompleted)
					return
						x2.Size <= size
							? ResultFactory.Fail<TR>()
							: ResultFactory.Complete (size, makeResult (size, true, x2.Body));
				if (x2.IsPageBreak) return ResultFactory.PageBreak (Clip (size, x2.Tail, makeResult));
				// Otherwise content that exceeds size completes clipped with the unlimited body. A
				// split within size passes through with the budget reduced.
				return
					x2.Size > size
						? ResultFactory.Complete (size, makeResult (size, true, x2.Body))
						: ResultFactory.Split (x2.Size, makeResult (x2.Size, false, x2.Body), Clip (size - x2.Size, x2.Tail, makeResult));
			});
		}
		#endregion

		#region Protected layout
		/// <summary>
		/// Wraps a layout so that a failed result is reported as an infinite pages error.
		/// </summary>
		public static PageRemainder<TI> EndlessLoopPreventer<TI>(PageRemainder<TI> layout)
		{
			// Only this first call is guarded. The tails inside the returned result are passed on
			// unwrapped.
			return new PageRemainder<TI>(space =>
			{
				var result = layout (space);
				if (result.IsFailed)
					throw LayoutException.InfinitePages();
				return result;
			});
		}
		#endregion


		#region KeepTogether

		public static PageRemainder<TR> KeepTogether<TI, TR>(
			PageRemainder<TI> content,
			Func<LayoutResult2<TI>, TR> makeResult) =>
			KeepTogether (content, 0, makeResult);

		/// <summary>
		/// Content that fits passes through. When it does not fit, the content is either moved
		/// whole to the next page (restarted from its original layout) or split normally.
		/// </summary>
		public static PageRemainder<TR> KeepTogether<TI, TR> (
			PageRemainder<TI> content,
			int pageSize,
			Func<LayoutResult2<TI>, TR> makeResult)
			=> new 
				PageRemainder<TR> (space =>
				{
					var result = content (space);
					switch (result)
					{
						case var x when x.IsFailed:
							return ResultFactory.Fail<TR>();
						case var x when x.IsCompleted: // has fit
							return
								x.IsPageBreakAfter
									? ResultFactory.PageBreakAfter (x.Size, makeResult (x))
									: ResultFactory.Complete (x.Size, makeResult (x));
						// The && binds tighter than the ||. A pageSize of 0, used by the short
						// overload, always moves the content. Example: pageSize 500, space 200,
						// content 300: it completes in 500 and is moved. With content of 700, it
						// splits at 200.
						case var x when x.IsPageBreak || pageSize <= 0 || pageSize >= space && content (pageSize).IsCompleted:
							return ResultFactory.PageBreak (content.Convert (makeResult));
						default:
							return ResultFactory.Split (result.Size, makeResult (result), result.Tail.Convert (makeResult));
					}
				});
		#endregion

		#region Conversion methods

		public static PageRemainder<TR> Convert<TR, TI>(this PageRemainder<TI> layout, Func<TI, TR> cnv)
		{
			// Only the body is mapped. The kind of result, its size and its tail structure are
			// kept by the result-level Convert.
			return new PageRemainder<TR>(size => layout (size).Convert (cnv));
		}


		/// <summary>
		/// The converter sees the whole slice, including its size and kind, not just the body.
		/// Tails are converted recursively and lazily.
		/// </summary>
		public static PageRemainder<TR> Convert<TR, TI>(this PageRemainder<TI> layout, Func<LayoutResult2<TI>, TR> cnv)
		{
			return new PageRemainder<TR>(space =>
			{
				var x = layout (space);
				switch (x)
				{
					case var t when t.IsFailed: return ResultFactory.Fail<TR>();
					case var t when t.IsPageBreak: return ResultFactory.PageBreak (t.Tail.Convert (cnv));
					case var t when t.IsPageBreakAfter: return ResultFactory.PageBreakAfter (t.Size, cnv (t));
					case var t when !t.IsCompleted: return ResultFactory.Split (t.Size, cnv (t), t.Tail.Convert (cnv));
					default: return ResultFactory.Complete (x.Size, cnv (x));
				}
			});
		}

		/// <summary>
		/// These Select overloads let query syntax such as from r in layout select ... map a
		/// layout.
		/// </summary>
		public static PageRemainder<TR> Select<TR, TI>(this PageRemainder<TI> layout, Func<LayoutResult2<TI>, TR> cnv) => layout.Convert (cnv);
		public static PageRemainder<TR> Select<TR, TI> (this PageRemainder<TI> layout, Func<TI, TR> cnv) => layout.Convert (cnv);
		/// <summary>
		/// The tail is wrapped rather than evaluated, so converting a result does not lay out the
		/// following slices.
		/// </summary>
		public static LayoutResult2<TR> Convert<TR, TI>(this LayoutResult2<TI> result, Func<TI, TR> cnv)
		{
			if (result.IsFailed) return ResultFactory.Fail<TR> ();
			if (result.IsPageBreak) return ResultFactory.PageBreak (result.Tail.Convert (cnv));
			if (result.IsPageBreakAfter) return ResultFactory.PageBreakAfter (result.Size, cnv (result.Body));
			if (result.IsCompleted) return ResultFactory.Complete (result.Size, cnv (result.Body));
			return ResultFactory.Split (result.Size, cnv (result.Body), result.Tail.Convert (cnv));
		}

		#endregion

		#region Page break {before, after}

		/// <summary>
		/// Always breaks the page, whatever the space. The tail is the unwrapped layout, so only
		/// one break is inserted.
		/// </summary>
		public static PageRemainder<TI> PageBreakBefore<TI>(this PageRemainder<TI> layout) => new PageRemainder<TI>(_ => ResultFactory.PageBreak(layout));

		/// <summary>
		/// Splits keep their wrapped tail, so the page break after is attached to the final slice
		/// only. Failed results are returned unchanged.
		/// </summary>
		public static PageRemainder<TI> PageBreakAfter<TI>(this PageRemainder<TI> layout) =>
			new PageRemainder<TI>(size =>
			{
				var result = layout (size);
				if (result.IsFailed) return result;
				if (result.IsCompleted || result.IsPageBreakAfter)
					return ResultFactory.PageBreakAfter (result.Size, result.Body);
				return ResultFactory.Split (result.Size, result.Body, PageBreakAfter (result.Tail));
			});
		#endregion

		#region Fill

		/// <summary>
		/// The layout always consumes all of the space it is given, and fillSpace receives that
		/// size.
		/// </summary>
		public static PageRemainder<T> Fill<T> (Func<int, T> fillSpace) => new PageRemainder<T>(size => ResultFactory.Complete(size, fillSpace(size)));
		#endregion

		#region Group
		/// <summary>
		/// Each field holds that part's slice and is null when the part has nothing on the slice.
		/// </summary>
		public struct GroupResult<TH, TB, TF>
		{
			public LayoutResult2<TH> Header;
			public LayoutResult2<TB> Body;
			public LayoutResult2<TF> Footer;
		}

		/// <summary>
		/// Arranges header, body and footer into a group.
		/// </summary>
		/// <returns>Arranged job.</returns>
		/// <param name="header">Header.</param>
		/// <param name="body">Body.</param>
		/// <param name="footer">Footer.</param>
		/// <param name="makeResult">Result constructor.</param>
		/// <typeparam name="TH">Header type.</typeparam>
		/// <typeparam name="TB">Body type.</typeparam>
		/// <typeparam name="TF">Footer type.</typeparam>
		/// <typeparam name="TR">Result type.</typeparam>
		public static PageRemainder<TR> Group<TH, TB, TF, TR> (
			PageRemainder<TH> header, PageRemainder<TB> body, PageRemainder<TF> footer,
			Func<int, GroupResult<TH, TB, TF>, TR> makeResult)
		{
			// The footer repeats around the body, and the header repeats around that pair. The
			// anonymous object carries the body and footer slices up to the outer makeResult.
			return
				Repeat (
					header,
					RepeatFooter (
						body,
						footer,
						(size1, bs, fs) => new { bs, fs }),
					(size2, hs, bfs) => makeResult (
						size2,
						new GroupResult<TH, TB, TF>
						{
							Header = hs,
							Body = bfs != null ? bfs.Body.bs : null,
							Footer = bfs != null ? bfs.Body.fs : null
						}));
		}
		#endregion

		#region Group version 2
		/// <summary>
		/// Used when GroupOptions.PreventOrphanStepback is 0.
		/// </summary>
		private const int DefaultOrphanStepback = 5;

		public static PageRemainder<T> Group<T>(
			PageRemainder<T> header,
			PageRemainder<T> body,
			PageRemainder<T> footer,
			PageRemainder<T> filler,
			GroupOptions options,
			Func<int, LayoutResult2<T>, LayoutResult2<T>, LayoutResult2<T>, T> combine,
			Func<bool> showFooter = null)
		{
			if (combine == null)
				throw new ArgumentNullException(nameof(combine));
			// These adapters let the two-part combinators fill combine's slots, passing null for
			// the absent part.
			Func<int, LayoutResult2<T>, LayoutResult2<T>, T> combineHeaderBody = (sz, h, b) => combine(sz, h, b, null);
			Func<int, LayoutResult2<T>, LayoutResult2<T>, T> combineBodyFooter = (sz, b, f) => combine(sz, null, b, f);
			Func<int, LayoutResult2<T>, LayoutResult2<T>, T> combineHeaderFooter = (sz, h, f) => combine(sz, h, null, f);
			// Without a body, the header and footer are simply stacked. Without all three parts,
			// the method throws.
			if (body == null)
			{
				if (header == null && footer == null)
					throw new ArgumentNullException(nameof(body));
				else
					return ParallelStack(header, footer, 1, combineHeaderFooter);
			}
			if (header == null && footer == null)
				return body;

			// Repeating both parts with the footer placed right after the body uses the nested
			// Repeat form; other option mixes build the wrapper step by step below.
			if (options.RepeatHeader && options.RepeatFooter && !options.PrintFooterAtBottom)
				return Repeat(header, RepeatFooter(body, footer, combineBodyFooter), combineHeaderBody);
			var orphanStepback = options.PreventOrphanStepback;
			if (orphanStepback == 0)
				orphanStepback = DefaultOrphanStepback;
			if (header != null)
			{
				// RepeatHeader takes precedence over PreventOrphanedHeader.
				if (options.PreventOrphanedHeader || options.RepeatHeader)
					body = options.RepeatHeader
						? Repeat(header, body, combineHeaderBody)
						: PreventOrphans(header, body, orphanStepback, combineHeaderBody);
				else
					body = ParallelStack(header, body, options.ParallelismDegree, combineHeaderBody);
			}
			if (footer != null)
			{
				// The footer options are checked in this order: bottom placement, orphan
				// prevention or repetition, moving to the next page, then plain placement.
				if (options.PrintFooterAtBottom)
				{
					if (options.PreventOrphanedFooter && (!options.RepeatFooter && !options.RepeatHeader))
						body = PreventOrphans(body, filler, orphanStepback, combineBodyFooter);
					body = Stretch(body, filler, footer, options, combine);
				}
				else if (options.PreventOrphanedFooter || options.RepeatFooter)
				{
					body = options.RepeatFooter ? RepeatFooter(body, footer, combineBodyFooter) : PreventOrphans(body, footer, orphanStepback, combineBodyFooter);
				}
				else if (options.MoveFooterToNextPage)
				{
					// A degree of 0 keeps the stack sequential. A footer that fails in the
					// leftover space becomes the remainder and is laid out in the next space.
					body = ParallelStack(body, footer, 0, combineBodyFooter);
				}
				else
				{
					body = PlaceNewFooter(body, footer, combineBodyFooter, showFooter);
				}
			}
			return body;
		}

		/// <summary>
		/// The body is laid out first, and its splits and page breaks pass through with the footer
		/// deferred. Once the body completes, the footer gets the leftover space. If the footer
		/// fails there, the body slice is emitted alone and the footer is laid out on its own in
		/// the next space.
		/// </summary>
		private static PageRemainder<T0> PlaceNewFooter<T0>(
			PageRemainder<T0> body,
			PageRemainder<T0> footer,
			Func<int, LayoutResult2<T0>, LayoutResult2<T0>, T0> combine,
			Func<bool> showFooter)
		{
			// With no body, the helper's list holds only the footer in its head, so the lambda
			// moves it into combine's footer position.
			if (body == null) return ParallelStack (null, footer, 0, (sz, f, b) => combine (sz, null, f));
			return new PageRemainder<T0>(space =>
			{
				var b = body(space);
				if (b.IsFailed) return ResultFactory.Fail<T0> ();
				if (b.IsSplit)
				{
					var next = PlaceNewFooter(b.Tail, footer, combine, showFooter);
					return
						b.IsPageBreak
							? ResultFactory.PageBreak(next)
							: ResultFactory.Split(b.Size, combine(b.Size, b, null), next);
				}
				var f = footer (space - b.Size);
				if (f.IsFailed)
				{
					var newFooter = PlaceNewFooter(null, footer, combine, showFooter);
					return ResultFactory.Split(b.Size, combine(b.Size, b, null), newFooter);
				}
				var size = b.Size + f.Size;
				if (f.IsSplit)
				{
					var newFooter = PlaceNewFooter(null, f.Tail, combine, showFooter);
					// A page-break footer slice is left out of this slice, and only its tail
					// continues.
					return ResultFactory.Split(size, combine(size, b, f.IsPageBreak ? null : f), newFooter);
				}
				return ResultFactory.Complete(size, combine(size, b, f));
			});
		}

		/// <summary>
		/// Null parts are dropped before stacking. The first present part goes to combine's first
		/// slice argument, and a second part, if any, goes to the third argument.
		/// </summary>
		private static PageRemainder<T0> ParallelStack<T0>(
			PageRemainder<T0> head, PageRemainder<T0> tail, int parallelismDegree,
			Func<int, LayoutResult2<T0>, LayoutResult2<T0>, T0> combine) =>
			ParallelStack(
				new[] { head, tail }
					.Where(x => x != null)
					.ToLazyList(),
				parallelismDegree,
				(sz, list) => !list.IsEmpty()
					? combine(sz, list.Head, list.Tail.IfNotNull(t => t.Head))
					: combine(sz, null, null));

		/// <summary>
		/// The first completed result is stored in the captured memo and shared by every call of
		/// the returned delegate. Results that did not complete are not stored, so the layout is
		/// retried. Example: a first call with 30 completes at 20; a call with 15 then fails, and a
		/// call with 100 returns the same size-20 result.
		/// </summary>
		public static PageRemainder<T> Memoize<T>(this PageRemainder<T> layout)
		{
			if (layout == null)
				throw new ArgumentNullException(nameof(layout));
			LayoutResult2<T> memo = null;
			return new PageRemainder<T>(size =>
			{
				if (memo == null)
				{
					var r = layout(size);
					return r.IsCompleted ? (memo = r) : r;
				}
				else
				{
					return size < memo.Size ? ResultFactory.Fail<T>() : memo;
				}
			});
		}

		public static PageRemainder<TR> Repeat<TH, TB, TR>(
			PageRemainder<TH> header,
			PageRemainder<TB> body,
			Func<int, LayoutResult2<TH>, LayoutResult2<TB>, TR> makeResult,
			bool takeAllSpace = false,
			int attempts = 0)
		{
			if (body == null) throw new ArgumentNullException(nameof(body));
			// Without a header, makeResult receives null for the header slice.
			if (header == null) return Convert<TR, TB> (body, result2 => makeResult (result2.Size, null, result2));
			return RepeatWithHeader (header, body, makeResult, takeAllSpace, attempts);
		}

		private static PageRemainder<TR> RepeatWithHeader<TH, TB, TR>(
			PageRemainder<TH> header,
			PageRemainder<TB> body,
			Func<int, LayoutResult2<TH>, LayoutResult2<TB>, TR> makeResult,
			bool takeAllSpace = false,
			int attempts = 0)
		{
			if (body == null) throw new ArgumentNullException(nameof(body));
			if (header == null) throw new ArgumentNullException(nameof(header));
			// Memoizing keeps the header from being laid out again on each page it repeats on.
			header = Memoize(header);
			return new PageRemainder<TR>(space =>
			{
				var totalSize = 0;
				var result = header (space);
				if (result.IsFailed) return ResultFactory.Fail<TR> ();
				if (result.IsPageBreak) return ResultFactory.PageBreak (Repeat (result.Tail, body, makeResult, takeAllSpace, attempts));
				totalSize += result.Size;
				// The body is laid out only when the header completed and some space remains;
				// otherwise it is treated as failed.
				var rs2 =
					result.IsSplit || space <= totalSize
						? ResultFactory.Fail<TB> ()
						: body (space - totalSize);

				var flag = rs2.IsFailed || rs2.IsPageBreak;
				// On the first attempt, a body that cannot be placed moves the header and body to
				// the next page, counting the attempt unless it was a page break. On later
				// attempts, the header is emitted without the body instead.
				if (flag && attempts == 0)
					return ResultFactory.PageBreak (
						Repeat (
							header,
							rs2.Tail ?? body,
							makeResult,
							takeAllSpace,
							rs2.IsPageBreak ? attempts : attempts + 1));

				totalSize += flag ? 0 : rs2.Size;
				if (takeAllSpace) totalSize = space;

				var a = makeResult (totalSize, result, flag ? null : rs2);
				var isComplete = result.IsCompleted && !flag;
				// The & is a non-short-circuit bool AND. The count resets to 0 only when attempts
				// is at most 1 and both parts completed; otherwise it grows.
				var nextAttempts = attempts <= 1 & isComplete ? 0 : attempts + 1;

				// The header repeats in the next slice only while the count is 0 and the header
				// has no tail; with a count above 0, a finished header is dropped. Example: header
				// 20, body split at 80 of 100: split of 100, and the tail repeats the header.
				if (!result.IsCompleted || !rs2.IsCompleted)
					return ResultFactory.Split (
						totalSize,
						a,
						Repeat (
							result.Tail ?? (nextAttempts == 0 ? header : null),
							rs2.Tail ?? body,
							makeResult,
							takeAllSpace,
							nextAttempts));
				return rs2.IsPageBreakAfter ? ResultFactory.PageBreakAfter (totalSize, a) : ResultFactory.Complete (totalSize, a);
			});
		}

		public static PageRemainder<TR> RepeatFooter<TB, TF, TR> (
			PageRemainder<TB> body, PageRemainder<TF> footer,
			Func<int, LayoutResult2<TB>, LayoutResult2<TF>, TR> makeResult, bool takeAllSpace = false)
		{
			// The footer takes the header's role, so it is measured first and the body gets the
			// rest. makeResult still receives the body slice before the footer slice.
			return Repeat (footer, body, (size, footerSlice, bodySlice) => makeResult (size, bodySlice, footerSlice), takeAllSpace);
		}

		#endregion

		#region Header/footer combinators

		/// <summary>
		/// Places l1 and then l2 in the same space. When l2 gets nothing after l1, part of l1 is
		/// pushed to the next page so that l2 is not left alone.
		/// </summary>
		public static PageRemainder<TR> PreventOrphans<T, TR>(
			PageRemainder<T> l1,
			PageRemainder<T> l2,
			int stepback,
			Func<int, LayoutResult2<T>, LayoutResult2<T>, TR> makeResult)
		{
			if (l1 == null) throw new ArgumentNullException(nameof(l1));
			if (l2 == null) throw new ArgumentNullException(nameof(l2));
	
			return new PageRemainder<TR>(space =>
			{
				if (space <= 0) return ResultFactory.Fail<TR> ();
				var rc = l1 (space);
				if (rc.IsFailed) return ResultFactory.Fail<TR> ();
				if (rc.IsPageBreak) return ResultFactory.PageBreak (PreventOrphans (rc.Tail, l2, stepback, makeResult));
				// A page break after from l1 is only traced. Layout then continues as if l1 had
				// completed.
				if (rc.IsPageBreakAfter)
				    System.Diagnostics.Trace.TraceError("PageBreakAfter detected, ignoring");
				if (rc.IsSplit) return ResultFactory.Split (rc.Size, makeResult (rc.Size, rc, null), PreventOrphans (rc.Tail, l2, stepback, makeResult));
				var rn = l2 (space - rc.Size);
				PageRemainder<TR> t;
				if (rn.IsNotEmpty())
				{
					// After l2's page break after, the continuation is the zero layout. After a
					// split, l2's tail continues alone, with its slices passed in the first
					// position.
					if (rn.IsPageBreakAfter)
						t = Zero<TR>();
					else
						t = rn.IsCompleted ? null : rn.Tail.Select (r => makeResult (r.Size, r, null));
					return ResultFactory.SplitOrComplete(rc.Size + rn.Size, makeResult (rc.Size + rn.Size, rc, rn), t);
				}

				// attempt orphan to go to a new page
				if (rc.Size > stepback)
				{
					var rc2 = l1(rc.Size - stepback);
					if (rc2.IsCompleted)
					{
						System.Diagnostics.Trace.TraceWarning("Flexible content is not supported");
					}

					if (!rc2.IsFailed)
					{
						if (rc2.IsPageBreak) return ResultFactory.PageBreak (PreventOrphans (rc2.Tail, l2, stepback, makeResult));
						var tr2 = makeResult(rc2.Size, rc2, null);
						// If l1 still does not split in the smaller space, l2 alone follows in the
						// next slice.
						if (!rc2.IsSplit)
							return
								ResultFactory.SplitOrComplete (
									rc2.Size,
									tr2,
									l2.Select (r => makeResult (r.Size, r, null)));
						return ResultFactory.Split (rc2.Size, tr2, PreventOrphans (rc2.Tail, l2, stepback, makeResult));
					}
				} // end of orphan stepback;
				System.Diagnostics.Trace.TraceError("Slice of the first part is too small after first attempt");
				// When the stepback is not possible or fails, both parts restart stacked in the
				// next space.
				return ResultFactory.PageBreak(Stack(l1 | LazyListExtensions.Cons(l2), (size, list) => makeResult(size, list.Head, list.Tail == null ? null : list.Tail.Head)));
			});
		}

		#endregion

		#region PlaceAtEnd

		/// <summary>
		/// A completed result is shifted by the unused space so that it sits at the end. Example:
		/// space 100 and content 30 give a shift of 70. The slice reports the full space, or 0 when
		/// isSliced is set. Other results are only converted.
		/// </summary>
		public static PageRemainder<TR> PlaceAtEnd<TI, TR>(
			PageRemainder<TI> layout,
			bool isSliced,
			Func<int, TI, TR> shiftResult, Func<TI, TR> makeResult)
		{
			return
				new PageRemainder<TR>(space =>
				{
					var result = layout (space);
					if (result.IsCompleted)
						return ResultFactory.Complete (!isSliced ? space : 0, shiftResult (space - result.Size, result.Body));
					return result.Convert (makeResult);
				});
		}
		#endregion

		#region Fill space

		public static PageRemainder<TR> FillSpace<TI, TF, TR> (
			PageRemainder<TI> layout,
			Func<int, bool> isLast,
			PageRemainder<TF> fill, PageRemainder<TF> fillEmpty,
			Func<int, TI, TF, TR> makeResult
		)
		{
			// Page numbering starts at 0, and fillEmpty also serves as the filler for the last
			// empty page.
			return FillSpace (layout, 0, isLast, fill, fillEmpty, fillEmpty, makeResult);
		}

		/// <summary>
		/// The layout is laid out one page per call, and the filler takes the space it leaves. A
		/// page whose layout is the zero layout counts as empty.
		/// </summary>
		public static PageRemainder<TR> FillSpace<TI, TF, TR> (
			PageRemainder<TI> layout,
			int pageNumber,
			Func<int, bool> isLast,
			PageRemainder<TF> fill, PageRemainder<TF> fillEmpty, PageRemainder<TF> fillEmptyLast,
			Func<int, TI, TF, TR> makeResult
		)
		{
			return
				new PageRemainder<TR>(space =>
				{
					var last = isLast (pageNumber);
					var isEmptyPage = layout.IsZero ();
					var result = layout (space);
					// A failure on an empty page is ignored, and that page is filled anyway.
					if (result.IsFailed && !isEmptyPage) return ResultFactory.Fail<TR>();

					var size = result.Size;
					// fill is the fallback when the empty-page filler is null.
					var f = isEmptyPage ? (last ? fillEmptyLast : fillEmpty) ?? fill : fill;
					var ff = f (space - result.Size);
					var tf = ff.Body;
					size += ff.Size;

					TR trr;
					if (!isEmptyPage && result.IsPageBreakAfter)
						trr = makeResult (size, result.Body, result.IsCompleted ? tf : default (TF));
					else
						trr = makeResult (size, result.Body, ff.Body);
					// The layout completes only on the page isLast accepts. Otherwise the next
					// page follows with the tail, or the zero layout once content ran out.
					// Example: content completes on page 0 and isLast accepts only page 2, so
					// pages 1 and 2 become empty filled pages.
					if ((isEmptyPage || result.IsCompleted) && last)
						return ResultFactory.Complete (size, trr);
					var newTail = result.Tail ?? Zero<TI>();
					var tail = FillSpace (newTail, pageNumber + 1, isLast, fill, fillEmpty, fillEmptyLast, makeResult);
					return ResultFactory.Split (size, trr, tail);
				});
		}


		#endregion

		#region Replicate

		public static PageRemainder<TR> Replicate<T, TR>(
			Func<int, PageRemainder<T>> makeLayout,
			Func<int, LazyList<T>, TR> makeResult)
		{
			// index is captured outside the per-space function, so numbering continues across
			// calls of the same layout.
			var index = 0;
			return new PageRemainder<TR>(space =>
			{
				var list = LazyListExtensions.Nil<T>();
				var totalSize = 0;
				// Copies are added while space remains and each copy completes. The first copy
				// that does not complete ends the slice.
				while (space > 0)
				{
					var result = makeLayout(index)(space);
					if (!result.IsCompleted) break;
					list = result.Body | list;
					space -= result.Size;
					totalSize += result.Size;
					index++;
				}
				list = list.Reverse();
				// The result always completes. With no copies placed, makeResult is skipped and
				// the body is default.
				var tr = !list.IsEmpty() ? makeResult(totalSize, list) : default(TR);
				return ResultFactory.Complete(totalSize, tr);
			});
		}
		#endregion

		#region WithFooter
		/// <summary>
		/// Arranges head content followed by a footer.
		/// </summary>
		/// <remarks>
		/// When the head does not fit together with the footer, the head takes the whole space and the footer follows in the next slices.
		/// </remarks>
		public static PageRemainder<TR> WithFooter<TH, TB, TR>(
			PageRemainder<TH> head,
			PageRemainder<TB> footer,
			Func<int, LayoutResult2<TH>, LayoutResult2<TB>, TR> makeResult)
		{
			if (head == null) throw new ArgumentNullException(nameof(head));
			if (footer == null) throw new ArgumentNullException(nameof(footer));
			return new PageRemainder<TR> (space =>
			{
				// The footer is measured first in the full space and must complete, or the whole
				// layout fails.
				var rf = footer(space);
				if (!rf.IsCompleted) return ResultFactory.Fail<TR>();
				var rh = head(space - rf.Size);
				// Leading page breaks are consumed in the same space by taking tails, so no page
				// is emitted for them.
				while (rh.IsPageBreak)
					rh = rh.Tail(space - rf.Size);
				if (rh.IsCompleted)
				{
					var t = rh.Size + rf.Size;
					return ResultFactory.Complete(t, makeResult(t, rh, rf));
				}
				// force take all
				rh = head(space);
				while (rh.IsPageBreak)
					rh = rh.Tail(space);

				return
					ResultFactory.Split(
						rh.Size,
						makeResult(rh.Size, rh, null),
						rh.IsSplit
							? WithFooter(rh.Tail, footer, makeResult)
							: footer.Select (tr => makeResult (tr.Size, null, tr)));
			});
		}
		#endregion

		#region other
		public static PageRemainder<TR> Arrange<TI, TR> (PageRemainder<TI> layout, Func<Arrangement, TI, TR> makeResult, bool firstPass = false)
		{
			if (layout == null) throw new ArgumentNullException(nameof(layout));
			return
				new PageRemainder<TR>(space =>
				{
					var rr1 = layout (space);
					if (rr1.IsFailed) return ResultFactory.Fail<TR>();
					// A page break keeps firstPass because nothing was emitted yet. Split tails
					// get false, so only the first slice can be marked first.
					if (rr1.IsPageBreak) return ResultFactory.PageBreak (Arrange (rr1.Tail, makeResult, firstPass));
					var isComplete = rr1.IsCompleted;
					var trLayout = makeResult (ArrangementHelpers.CreateArrangement (firstPass, isComplete), rr1.Body);
					if (isComplete)
					{
						if (rr1.IsPageBreakAfter)
							return ResultFactory.PageBreakAfter (rr1.Size, trLayout);
						return ResultFactory.Complete (rr1.Size, trLayout);
					}
					return ResultFactory.Split (rr1.Size, trLayout, Arrange (rr1.Tail, makeResult, false));
				});
		}
		#endregion

		#region SuppressPageBreaks

		public static PageRemainder<T> SuppressPageBreaks<T> (this PageRemainder<T> layout, bool suppressLeading = false)
		{
			if (layout == null) throw new ArgumentNullException(nameof(layout));
			return
				new PageRemainder<T>(space =>
				{
					var rX = layout (space);
					// every leading page break should be consumed but no extra pages should be added.
					if (suppressLeading)
						while (rX.IsPageBreak)
							rX = rX.Tail (space);
					// Tails are wrapped with suppressLeading set. After the first slice, breaks at
					// the start of a slice are consumed in the same space, while a break at the
					// very start of the first call is still returned.
					if (rX.IsPageBreak) return ResultFactory.PageBreak(SuppressPageBreaks (rX.Tail, true));
					if (rX.IsSplit) return ResultFactory.Split (rX.Size, rX.Body, SuppressPageBreaks(rX.Tail, true));
					return rX;
				});
		}
		#endregion

		#region TakeAtLeast

		public static PageRemainder<TR> TakeAtLeast<TI, TR>(this PageRemainder<TI> layout, int size, Func<int?, TI, TR> updateResult)
		{
			if (layout == null) throw new ArgumentNullException(nameof(layout));
			return new PageRemainder<TR>(space =>
			{
				var resX = layout(space);
				if (resX.IsFailed) return ResultFactory.Fail<TR>();
				// Content that already reaches size passes through, and updateResult receives
				// null.
				if (resX.Size >= size) return resX.Convert(d => updateResult(null, d));
				if (resX.IsPageBreak) return ResultFactory.PageBreak(TakeAtLeast(resX.Tail, size, updateResult));
				// A short slice is stretched to size, capped at space. Example: size 50, space 40,
				// content splitting at 30: the slice reports 40, and the tail must take at least
				// 10 more.
				var sliceSize = Math.Min(space, size);
				var resXX = updateResult(sliceSize, resX.Body);
				var tailX = resX.Tail.IfNotNull(t => TakeAtLeast(t, size - sliceSize, updateResult));
				return ResultFactory.SplitOrComplete(sliceSize, resXX, tailX);
			});
		}
		#endregion

		#region Stretch

		private static PageRemainder<T0> Stretch<T0>(
			PageRemainder<T0> body,
			PageRemainder<T0> filler,
			PageRemainder<T0> footer,
			GroupOptions options,
			Func<int, LayoutResult2<T0>, LayoutResult2<T0>, LayoutResult2<T0>, T0> combine)
		{
			if (filler == null) throw new ArgumentNullException(nameof(filler));
			if (footer == null) throw new ArgumentNullException(nameof(footer));
			return new PageRemainder<T0>(space =>
			{
				// The footer is measured first so that the body and filler get only what is left.
				// Example: space 100, footer 20, body 50: the filler gets 30, and the footer ends
				// at the bottom.
				var remaining = space;
				var rf = footer(remaining);
				if (rf.IsFailed) return ResultFactory.Fail<T0>();
				remaining -= rf.Size;
				var rb = body(remaining);
				remaining -= rb.Size;
				// The break restarts Stretch from the body's tail, or from the zero layout when
				// there is no tail.
				if (rb.IsPageBreak)
					return ResultFactory.PageBreak(Stretch(rb.Tail ?? Zero<T0>(), filler, footer, options, combine));
				// A body that does not complete without a repeated footer is laid out again in the
				// full space. That slice carries no filler or footer, and the footer waits for a
				// later slice.
				if (!rb.IsCompleted && !body.IsZero() && !options.RepeatFooter)
				{
					rb = body(space);
					return ResultFactory.Split(
						rb.Size,
						combine(rb.Size, rb.Body == null ? null : rb, null, null),
						Stretch(rb.Tail ?? Zero<T0>(), filler, footer, options, combine));
				}
				if (rb.IsFailed && !body.IsZero())
					return ResultFactory.Fail<T0>();
				var rfl = filler(remaining);
				// A failed filler is dropped, and its size counts as 0 in the total.
				if (rfl.IsFailed)
					rfl = null;
				var total = rb.Size + (rfl != null ? rfl.Size : 0) + rf.Size;
				// When the body split, the following slices stretch the body's tail with the same
				// filler and footer again.
				return ResultFactory.SplitOrComplete(
					total,
					combine(total, rb.Body == null ? null : rb, rfl, rf),
					rb.IsSplit ? Stretch(rb.Tail, filler, footer, options, combine) : null);
			});
		}
		#endregion
	}
}
