/*
 * Walks a list of canvas items by index and lets a caller look further ahead with PeekNext without
 * moving Current. Each MoveNext or Reset clears the look-ahead count, so peeking starts again just
 * past the current item. Disposing calls Clear on the supplied list and drops the reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.QuaveRen.Export.InternalC
{
	internal class CanvasEnumerator : IPeekableCanvasItemEnumerator
	{
		private System.Collections.IList m_list;
		private int m_index;
		private int m_peakCount;

		public CanvasEnumerator(System.Collections.IList al)
		{
			m_index = -1;
			m_list = al;
		}

		public CanvasItem Current
		{
			get
			{
				if (m_index < m_list.Count && m_index >= 0)
				{
					return (CanvasItem)m_list[m_index];
				}
				else
				{
					throw new System.InvalidOperationException(
						"You must call MoveNext() before using Current.  And the last call to MoveNext() must return true.");
				}
			}
		}

		object System.Collections.IEnumerator.Current
		{
			get { return Current; }
		}

		
		public bool MoveNext()
		{
			m_index++;
			m_peakCount = 0;
			if (m_index < m_list.Count)
				return true;
			return false;
		}

		public void Reset()
		{
			m_index = -1;
			m_peakCount = 0;
		}

		/// <summary>
		/// Each call returns the item one further past Current. For example, at index 2 in a 5-item
		/// list, successive peeks return items 3 and 4 and then null. Before the first MoveNext the
		/// index is -1, so the first peek returns item 0.
		/// </summary>
		public CanvasItem PeekNext()
		{
			if (m_index + m_peakCount < m_list.Count - 1)
			{
				m_peakCount++;
				return (CanvasItem)m_list[m_index + m_peakCount];
			}
			return null;
		}

		void IDisposable.Dispose() {
			if (m_list != null) {
				m_list.Clear();
				m_list = null;
			}
		}
	}
}
