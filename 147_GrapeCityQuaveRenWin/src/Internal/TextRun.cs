/*
 * Marks a span of characters, Len characters long from Start, with an optional property list of
 * formatting changes; null or empty means the run changes nothing.
 */
using System;

namespace GrapeCity.QuaveRen.Win.Internal
{
	internal sealed class TextRun : ICloneable
	{
		private int _start;
		private int _len;

		public int Start
		{
			get
			{
				return _start;
			}
			set
			{
				_start = value;
			}
		}

		public int Len
		{
			get
			{
				return _len;
			}
			set
			{
				_len = value;
			}
		}

		public PropertyList m_mods;

		/// <summary>
		/// Only the constructor rejects negative values; the setters accept any.
		/// </summary>
		internal TextRun(int start, int len)
		{
			if (start < 0)
			{
				throw new ArgumentException("Positive value expected", "start");
			}
			if (len < 0)
			{
				throw new ArgumentException("Positive value expected", "len");
			}
			_start = start;
			_len = len;
		}

		public object Clone()
		{
			TextRun run = new TextRun(_start, _len);
			if (m_mods != null)
			{
				run.m_mods = (PropertyList)m_mods.Clone();
			}
			return run;
		}

		/// <summary>
		/// A run with no changes matches only an empty list; otherwise the GetData results of both
		/// lists are compared with object.Equals.
		/// </summary>
		public bool IsSameFormat(PropertyList modList)
		{
			if (modList == null)
			{
				throw new ArgumentNullException("modList");
			}
			if (m_mods == null || m_mods.Length == 0)
			{
				return modList.Length == 0;
			}
			return object.Equals(modList.GetData(), m_mods.GetData());
		}
	}
}
