/*
 * Passes every validation and segment call straight through to an inner ISymbolValidator, but
 * filters text by parse mode. AppendChar is dropped when the Extended flag is set, and
 * AppendSeparator is dropped when the Strict flag is set.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.DataMatrix
{
	internal class FilteredPatternSink : ISymbolValidator
	{
		public FilteredPatternSink(ISymbolValidator buffer, ParseMode mode)
		{
			// A null inner validator is rejected here, so every forwarding method can call it
			// without checks.
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			this.buffer = buffer;
			this.mode = mode;
		}

		#region Methods
		public bool IsSupported(string num)
		{
			return this.buffer.IsSupported(num);
		}

		public bool IsKnownSymbol(string num)
		{
			return this.buffer.IsKnownSymbol(num);
		}

		public void SetChecksum(bool canDrawEndMark)
		{
			this.buffer.SetChecksum(canDrawEndMark);
		}

		public bool IsNumeric(string num)
		{
			return this.buffer.IsNumeric(num);
		}

		public bool IsAlphanumeric(string num)
		{
			return this.buffer.IsAlphanumeric(num);
		}

		public bool IsBinary(string num)
		{
			return this.buffer.IsBinary(num);
		}

		public bool IsPrintable(string num)
		{
			return this.buffer.IsPrintable(num);
		}

		public IEnumerable<BarPatternEncoder.PatternElement> Segments
		{
			get { return this.buffer.Segments; }
		}

		public void AppendChar(char c)
		{
			// ParseMode is tested as bit flags: with both flags set, all text is dropped, and with
			// neither set, all text is forwarded.
			if ((this.mode & ParseMode.Extended) == 0)
				this.buffer.AppendChar(c);
		}

		public void AppendSeparator(char c)
		{
			if ((this.mode & ParseMode.Strict) == 0)
				this.buffer.AppendSeparator(c);
		}
		#endregion Methods

		#region Fields
		private readonly ISymbolValidator buffer;
		private readonly ParseMode mode;
		#endregion Fields
	}
}
