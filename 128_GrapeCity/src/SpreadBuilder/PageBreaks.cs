/*
 * Collects page breaks, each a primary position with a secondary start and end, in one list.
 * Callers fill it with AddPageBreak, order it with Sort and read it back by index, by count or as
 * the whole list.
 */
using System;
using System.Collections.Generic;
using AR = GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
	internal class PageBreaks
	{
		internal struct PageBreak : IComparable
		{
			internal PageBreak(UInt16 pri, ushort secStart, ushort secEnd)
			{
				this.pri = pri;
				this.secStart = secStart;
				this.secEnd = secEnd;
			}


			#region IComparable Members

			/// <summary>
			/// Orders by pri first, so a smaller pri sorts earlier and a larger one later; a null
			/// argument counts as smaller than any break.
			/// </summary>
			int IComparable.CompareTo(object obj)
			{
				if (obj == null) return 1;

				PageBreak another;

				try
				{
					// An argument that is not a PageBreak fails this unboxing cast and is rethrown
					// as ArgumentException.
					another = (PageBreak)obj;
				}
				catch (Exception)
				{
					throw new ArgumentException(AR.Resources.PARMMUSTBESAVETYPE, "obj");
				}

				if (pri < another.pri) return -1;
				if (pri == another.pri)
				{
					if (secStart < another.secStart)
					{
						return -1;
					}
					else
					{
						if (secEnd < another.secEnd)
							return -1;
						else if (secEnd == another.secEnd)
							return 0;
						else
							return 1;
					}
				}

				return 1;
			}

			#endregion

			internal UInt16 pri;
			internal UInt16 secStart;
			internal UInt16 secEnd;
		}

		List<PageBreak> m_breaks = new List<PageBreak>(10);

		public PageBreaks() { }

		public void Clear()
		{
			m_breaks.Clear();
		}

		internal void Sort()
		{
			// List.Sort uses PageBreak's IComparable ordering, so breaks with equal pri end up
			// next to each other.
			m_breaks.Sort();
		}

		internal void AddPageBreak(UInt16 pri, ushort secStart, ushort secEnd)
		{
			m_breaks.Add(new PageBreak(pri, secStart, secEnd));
		}

		public int Count => m_breaks.Count;

		public PageBreak this[int index] => m_breaks[index];

		/// <summary>
		/// Returns the live list, so changes made through it show in Count and the indexer.
		/// </summary>
		public List<PageBreak> Items => m_breaks;
	}
}
