/*
 * Builds layout results of type IResult<TR>, each holding a size, a body slice, an optional tail
 * function for the rest, and an end-section marker. The factories cover a finished slice, a split
 * slice with a remainder, a shared failure value, a page break before any content, and a page
 * break after a head. ResultImpl sets these values once in its constructor and derives its state
 * flags from them, so the flags depend on which factory built the result.
 */
using System;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class LResult
	{
		public static IResult<TR> Complete<TR>(int size, TR slice, EndSection endSection = EndSection.None)
		{
			return new ResultImpl<TR>(size, slice, null, endSection);
		}

		public static IResult<TR> Split<TR>(int size, TR slice, LFunc<TR> reminder, EndSection endSection = EndSection.None)
		{
			if (reminder == null)
				throw new ArgumentNullException("reminder");
			return new ResultImpl<TR>(size, slice, reminder, endSection);
		}

		public static IResult<TR> Fail<TR>()
		{
			return ResultImpl<TR>.FailInstance;
		}

		/// <summary>
		/// Picks the result kind from the tail: null gives Complete, anything else gives Split, so
		/// callers need not branch themselves.
		/// </summary>
		public static IResult<TR> SplitOrComplete<TR>(int size, TR slice, LFunc<TR> reminder, EndSection endSection = EndSection.None)
		{
			if (reminder == null)
				return Complete(size, slice, endSection);
			return Split(size, slice, reminder, endSection);
		}

		/// <summary>
		/// Carries size 0 and a default body; IsPageBreak is then true because EndSection defaults
		/// to PageBreak.
		/// </summary>
		public static IResult<TR> PageBreak<TR>(LFunc<TR> tail, EndSection endSection = EndSection.PageBreak)
		{
			return new ResultImpl<TR>(0, (TR)default, tail, endSection);
		}

		/// <summary>
		/// Keeps the head and its size and uses L.Zero as the tail, which is what IsPageBreakAfter
		/// checks for.
		/// </summary>
		public static IResult<TR> PageBreakAfter<TR>(int size, TR head, EndSection endSection = EndSection.PageBreak)
		{
			return new ResultImpl<TR>(size, head, L.Zero<TR>(), endSection);
		}

        sealed class ResultImpl<TR> : IResult<TR>
        {
            internal ResultImpl(int size, TR body, LFunc<TR> tail, EndSection endSection = EndSection.None)
            {
                this.Size = size;
                Body = body;
                Tail = tail;

                this.EndSection = endSection;
            }
            public readonly static ResultImpl<TR> FailInstance = new ResultImpl<TR>(0, (TR)default, null, EndSection.None);

            public int Size { get; private set; }

            public TR Body { get; private set; }

            public LFunc<TR> Tail { get; private set; }

            public EndSection EndSection { get; }

            public bool IsFailed
            {
                get
                {
                    if (this.Size == 0)
                        if (object.Equals(Body, default(TR)))
                            if (L.IsZero(Tail))
                                return true;
                    return false;
                }
            }

            public bool IsSplit
            {
                get { return !L.IsZero(Tail); }
            }

            public bool IsCompleted
            {
                get { return !IsFailed && L.IsZero(Tail); }
            }

            public bool IsPageBreak
			{
                get
				{
                    // Any result with an end section and a default body counts, whatever its size;
                    // for example, PageBreakAfter with a non-default head is not a page break but
                    // is a page break after.
                    if (EndSection != EndSection.None)
                        if (object.Equals(Body, default(TR)))
                            return true;
                    return false;
				}
			}

            public bool IsPageBreakAfter => this.EndSection != EndSection.None && this.Tail == L.Zero<TR>();
		}
    }
}
