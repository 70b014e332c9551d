/*
 * Builds an ordered list of buffer items that describe a barcode, using pattern strings, label
 * characters and guard-bar toggles. Each Append method first checks every character against its
 * alphabet. If any character is outside it, the method returns false and adds nothing; otherwise
 * it adds one item per character to the shared _bits list. Label characters collect in textBuffer
 * and become a CaptionItem only when guard-bar mode starts or RenderComplete runs, so callers
 * finish with RenderComplete before reading Items.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts {
	internal sealed class BarPatternEncoder : FourStateCalculator {
		private bool isGuardbarMode;
		private const char MaxDigit412 = '5';

		/// <summary>
		/// Characters '4' to '8' make black bars and '0' to '3' make white ones, so colour does not
		/// alternate here. For example, "07" adds a white bar with width index 0 and then a black
		/// bar with width index 2.
		/// </summary>
		public bool AppendPattern505(string data505) {
			if (!data505.All(c => c >= '0' && c <= '8'))
				return false;

			// Indexed by digit value, so both '4' and '5' map to width index 0.
			int[] widths = {
				0,
				1,
				2,
				3,
				0,
				0,
				1,
				2,
				3
			};

			AppendBarItems(from ch in data505 select new BarItem(widths[ch - '0'], (ch >= '4'), this.isGuardbarMode));
			return true;
		}

		private void AppendBarItems(System.Collections.IEnumerable items) {
			foreach (BufferItem bufferItem in items)
				_bits.Add(bufferItem);
		}

		/// <summary>
		/// Digits '1' to '4' become width indices 0 to 3, alternating colour from isBlack1, which
		/// is saved so the next call continues the alternation. For example, "213" starting black
		/// yields black 1, white 0, black 2, and the next call starts white.
		/// </summary>
		public bool AppendPattern93(string data93) {
			if (!data93.All(c => c >= '1' && c <= '4'))
				return false;

			bool _isBlack = isBlack1;
			{
				for (var idx = 0; idx < data93.Length; ++idx) {
					var ch = data93[idx];
					var item = new BarItem(ch - '1', _isBlack, this.isGuardbarMode);
					_bits.Add(item);
					_isBlack = !_isBlack;
				}
			}

			isBlack1 = _isBlack;
			return true;
		}

		/// <summary>
		/// Same alternation as AppendPattern93, but for digits '1' to '5' and with its own colour
		/// state isBlack2, so the two pattern kinds never shift each other's colours.
		/// </summary>
		public bool AppendPattern412(string data412) {
			if (!data412.All(c => c >= '1' && c <= '5'))
				return false;

			bool _isBlack = isBlack2;
			for (var idx = 0; idx < data412.Length; ++idx) {
				var ch = data412[idx];
				var item = new BarItem(ch - '1', _isBlack, this.isGuardbarMode, 5);
				_bits.Add(item);
				_isBlack = !_isBlack;
			}

			isBlack2 = _isBlack;
			return true;
		}

		/// <summary>
		/// Each '1' becomes a black bar and each '0' a white bar, all at width index 1.
		/// </summary>
		public bool AppendPatternS(string dataS) {
			if (!dataS.All(c => c == '0' || c == '1'))
				return false;

			AppendBarItems(
				from c in dataS
				select Selector505(c));

			return true;
		}

		/// <summary>
		/// A call with the current mode returns early, so repeated calls add no duplicate items.
		/// Entering guard mode first emits pending label text as a caption ahead of the guard bars;
		/// leaving it adds a CaptionStartItem marker.
		/// </summary>
		public void GuardBar(bool startEnd) {
			if (this.isGuardbarMode == startEnd)
				return;

			this.isGuardbarMode = startEnd;
			if (startEnd)
				FlushText();
			else
				_bits.Add(new CaptionStartItem());
		}

		/// <summary>
		/// Clears the buffer after emitting so the same text is never captioned twice; an empty
		/// buffer adds nothing.
		/// </summary>
		private void FlushText() {
			if (this.textBuffer.Length > 0) {
				this._bits.Add(new CaptionItem(this.textBuffer.ToString()));
				this.textBuffer.Remove(0, this.textBuffer.Length);
			}
		}

		/// <summary>
		/// Each character becomes a BarItemS2, tall for '1' and short for '0'.
		/// </summary>
		public bool AppendPatternS2(string dataS2) {
			if (!dataS2.All(c => c == '0' || c == '1'))
				return false;

			AppendBarItems(from c in dataS2 select new BarItemS2(c == '1'));

			return true;
		}

		public bool AppendPatternS4(string dataS4) {
			if (!dataS4.All(c => c >= '0' && c <= '3'))
				return false;

			AppendBarItems(from c in dataS4 select new BarItemS4(c - '0'));
			return true;
		}

		/// <summary>
		/// The query is deferred, so enumerating it after further appends includes those items.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BufferItem> Items {
			get { return from b in this._bits where true == true select b; }
		}

		private readonly System.Collections.Generic.IList<BufferItem> _bits = new System.Collections.Generic.List<BufferItem>();
		private readonly System.Text.StringBuilder textBuffer = new System.Text.StringBuilder();
		private bool isBlack1 = true, isBlack2 = true;

		private BarItem Selector505(char ch) {
			return new BarItem(1, ch == '1', this.isGuardbarMode);
		}

		/// <summary>
		/// Returns an item's width from the caller's width table; caption items report zero.
		/// </summary>
		public abstract class BufferItem {
			public abstract float GetWidth(float[] widths);
		}

		public class BarItem : BufferItem {
			public bool Black { get; private set; }
			public bool IsGuardbar { get; private set; }

			private readonly int _widthIndex;
			private const int DEFAULT_MAX_WIDTH = 4;

			public BarItem(int widthIndex, bool isBlack, bool guardBar)
				: this(widthIndex, isBlack, guardBar, DEFAULT_MAX_WIDTH) {
			}

			public BarItem(int widthIndex, bool isBlack, bool guardBar, int maxWidth) {
				this._widthIndex = widthIndex;
				this.Black = isBlack;
				this.IsGuardbar = guardBar;
			}

			/// <summary>
			/// The stored index must lie within the caller's widths array.
			/// </summary>
			public override float GetWidth(float[] widths) {
				return widths[this._widthIndex];
			}
		}

		public class BarItemS2 : BufferItem {
			public bool Tall { get; private set; }

			public BarItemS2(bool tall) {
				this.Tall = tall;
			}

			public override float GetWidth(float[] widths) {
				return widths[0] + widths[1];
			}
		}

		public class BarItemS4 : BufferItem {
			public int Code { get; private set; }

			public BarItemS4(int code) {
				this.Code = code;
			}

			public override float GetWidth(float[] widths) {
				return 2 * widths[0];
			}
		}

		public class CaptionItem : BufferItem {
			public string Caption { get; private set; }

			public CaptionItem(string caption) {
				this.Caption = caption;
			}

			public override float GetWidth(float[] widths) {
				return 0;
			}
		}

		public class CaptionStartItem : BufferItem {
			public override float GetWidth(float[] widths) {
				return 0;
			}
		}

		public void AppendLabel(char ch) {
			this.textBuffer.Append(ch);
		}

		public void AppendChecksumLabel(char ch) {
			this.AppendLabel(ch);
		}

		/// <summary>
		/// Emits any label text still buffered; without this call, trailing label characters never
		/// reach Items.
		/// </summary>
		public void RenderComplete() {
			this.FlushText();
		}

	}
}
