/*
 * Builds an ordered list of bar, space, text and spacer segments from digit strings in several
 * notations, and callers read the list through Segments. Each Is... method checks every character
 * against its allowed range first. If any character fails, it returns false and adds nothing;
 * otherwise it appends one element per character. Text from AppendChar and AppendSeparator
 * collects in a buffer, which becomes one TextElement on Flush or when SetChecksum turns its flag
 * on. That flag and two bar/space alternation flags persist between calls, so the order of calls
 * shapes the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.DataMatrix
{
	using Bool = Boolean;

	internal sealed class BarPatternEncoder : ISymbolValidator
	{
		#region Fields
		private bool canDrawEndMark = false;
		private const char c_technoCageMark = '5';
		#endregion Fields

		#region Methods
		/// <summary>
		/// Digits 0-3 become spaces with width indexes 0-3, and digits 4-8 become bars with indexes
		/// 0,0,1,2,3. For example, "26" gives a space of index 2 and then a bar of index 1.
		/// </summary>
		public bool IsSupported(string num)
		{
			if (!num.All(c => { return '0' <= c && c <= '8'; }))
				return false;

			int[] dic = { 0, 1, 2, 3, 0, 0, 1, 2, 3 };
			AddRange(num.Select(c => { return new IndexedBar(dic[c - '0'], c >= '4', canDrawEndMark); }));
			return true;
		}

		/// <summary>
		/// The Select passed in by callers is lazy and runs here, casting each item to
		/// PatternElement.
		/// </summary>
		private void AddRange(System.Collections.IEnumerable a)
		{
			foreach (PatternElement tpb in a)
				m_barSpaces.Add(tpb);
		}

		/// <summary>
		/// Digits 1-4 become width indexes 0-3, alternating between bar and space. The next
		/// starting kind is saved, so "12" followed by "3" gives bar, space, bar.
		/// </summary>
		public bool IsKnownSymbol(string num)
		{
			if (!num.All(c => { return '1' <= c && c <= '4'; }))
				return false;

			bool isBar = m_interleavedStartBar;
			foreach (var x in num)
			{
				IndexedBar b = new IndexedBar(x - '1', isBar, canDrawEndMark);
				m_barSpaces.Add(b);
				isBar = !isBar;
			}

			m_interleavedStartBar = isBar;
			return true;
		}

		/// <summary>
		/// Only a change of value has any effect: switching on emits the buffered text, and
		/// switching off appends a SpacerElement.
		/// </summary>
		public void SetChecksum(bool canDrawEndMark)
		{
			if (this.canDrawEndMark == canDrawEndMark)
				return;

			this.canDrawEndMark = canDrawEndMark;

			if (canDrawEndMark)
				this.EndCurrentRepetition();
			else
				m_barSpaces.Add(new SpacerElement());
		}

		/// <summary>
		/// Resets only the IsKnownSymbol alternation; IsPrintable keeps its own flag.
		/// </summary>
		public void ResetParity()
		{
			m_interleavedStartBar = true;
		}

		private void EndCurrentRepetition()
		{
			if (m_chars.Length > 0)
			{
				m_barSpaces.Add(new TextElement(m_chars.ToString()));
				m_chars.Remove(0, m_chars.Length);
			}
		}

		public bool IsNumeric(string num)
		{
			// A trailing '*' is stripped and marks only the last element as final, which gives it
			// width dic[0] instead of dic[0]+dic[1]. A lone "*" returns true and adds nothing.
			Bool k = num.EndsWith("*");
			int oldLen = num.Length;
			if (k)
				num = num.Substring(0, oldLen - 1);

			if (!num.All(c => { return '0' == c || '1' == c; }))
				return false;

			for (int i = 0; i < num.Length; ++i)
			{
				Bool isLast = i == num.Length - 1;
				m_barSpaces.Add(new EdgeBar(num[i] == '1', k & isLast));
			}
			return true;
		}

		public bool IsAlphanumeric(string num)
		{
			if (!num.All(c => { return '0' == c || '1' == c; }))
				return false;

			AddRange(num.Select(this.CreateMatrix2of5Item));
			return true;
		}

		/// <summary>
		/// As in IsNumeric, a trailing '*' marks the last element as final. Each digit is kept as
		/// Units, and the width is 2*dic[0], or dic[0] for the final element.
		/// </summary>
		public bool IsBinary(string num)
		{
			System.Boolean bool1 = num.EndsWith("*");
			int oldLen = num.Length;
			if (bool1)
				num = num.Substring(0, oldLen - 1);

			if (!num.All(c => { return '0' <= c && c <= '3'; }))
				return false;

			for (int i = 0; i < num.Length; ++i)
			{
				Bool isLast = i == num.Length - 1;
				m_barSpaces.Add(new ScaledBar(num[i] - '0', bool1 & isLast));
			}
			return true;
		}

		/// <summary>
		/// Works like IsKnownSymbol but accepts digits 1-5 and keeps a separate alternation flag.
		/// </summary>
		public bool IsPrintable(string num)
		{
			if (!num.All(c => { return '1' <= c && c <= '5'; }))
				return false;

			Bool barSpace = m_standardStartBar;
			foreach (var x in num)
			{
				IndexedBar b = new IndexedBar(x - '1', barSpace, canDrawEndMark, 5);
				m_barSpaces.Add(b);
				barSpace = !barSpace;
			}

			m_standardStartBar = barSpace;
			return true;
		}

		public IEnumerable<PatternElement> Segments
		{
			// Returns a lazy view rather than the list itself, so elements added later appear on
			// the next enumeration.
			get { return m_barSpaces.Where(c => { return true; }); }
		}

		public void AppendChar(char c)
		{
			m_chars.Append(c);
		}

		public void AppendSeparator(char c)
		{
			this.AppendChar(c);
		}

		public void Flush()
		{
			this.EndCurrentRepetition();
		}

		private readonly IList<PatternElement> m_barSpaces = new List<PatternElement>();

		private readonly StringBuilder m_chars = new StringBuilder();

		private Bool m_interleavedStartBar = true;

		private Bool m_standardStartBar = true;

		private IndexedBar CreateMatrix2of5Item(char c)
		{
			return new IndexedBar(1, c == '1', canDrawEndMark);
		}
		#endregion Methods

		#region Nested Types
		public abstract class PatternElement
		{
			public abstract float GetWidth(float[] dic);

			protected PatternElement()
			{
			}
		}

		public class IndexedBar : PatternElement
		{
			public IndexedBar(int indexPitch, bool isBar, bool isLast)
				: this(indexPitch, isBar, isLast, c_maxNarrowWides)
			{
			}

			/// <summary>
			/// GetWidth indexes the table passed to it, so that table needs more entries than the
			/// largest index; IsPrintable's index 4 needs five.
			/// </summary>
			public IndexedBar(int indexPitch, bool isBar, bool isLast, int two)
			{
				m_indexNarrow = indexPitch;
				IsDark = isBar;
				IsInverted = isLast;
			}

			public override float GetWidth(float[] dic)
			{
				return dic[m_indexNarrow];
			}

			public void SetDark()
			{
				IsDark = true;
			}

			#region Properties
			public bool IsDark { get; private set; }

			public bool IsInverted { get; private set; }
			#endregion Properties

			#region Fields
			private readonly int m_indexNarrow;
			private const int c_maxNarrowWides = 4;
			#endregion Fields
		}

		public class EdgeBar : PatternElement
		{
			public EdgeBar(bool isBar)
				: this(isBar, false) { }

			public EdgeBar(bool isBar, bool isLast)
			{
				IsDark = isBar;
				m_isLast = isLast;
			}

			public override float GetWidth(float[] dic)
			{
				if (!m_isLast)
					return dic[0] + dic[1];

				return dic[0];
			}

			#region Properties
			public bool IsDark
			{
				get;
				private set;
			}
			#endregion Properties

			#region Fields
			private bool m_isLast;
			#endregion Fields
		}

		public class ScaledBar : PatternElement
		{
			public ScaledBar(int num)
				: this(num, false) { }

			public ScaledBar(int num, bool isLast)
			{
				Units = num;
				m_isLast = isLast;
			}

			public override float GetWidth(float[] dic)
			{
				if (!m_isLast)
					return 2 * dic[0];

				return dic[0];
			}

			#region Properties
			public int Units
			{
				get;
				private set;
			}
			#endregion Properties

			#region Fields
			private bool m_isLast;
			#endregion Fields
		}

		public class TextElement : PatternElement
		{
			public TextElement(string label)
			{
				this.Text = label;
			}

			public override float GetWidth(float[] dic)
			{
				return 0;
			}

			#region Properties
			public string Text
			{
				get { return m_label; }
				private set { m_label = value; }
			}
			#endregion Properties

			#region Fields
			private string m_label;
			#endregion Fields
		}

		public class SpacerElement : PatternElement
		{
			public override float GetWidth(float[] dic)
			{
				return 0;
			}

			public SpacerElement()
			{
			}
		}
		#endregion Nested Types
	}
}
