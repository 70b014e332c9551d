/*
 * Describes one code page: its web and ISO names, the largest number of bytes a single char may
 * need, and delegates converting between its bytes and Unicode chars. Either constructor rejects a
 * null or empty web name; the first requires an encoder and leaves the decoder null, the second
 * requires a decoder and stores the encoder unchecked.
 */
using System;

namespace DataDynamics.Globalization
{
	/// <summary>
	/// Both delegates read a count of items from a source array starting at an index and write into
	/// a target array starting at another index, returning an int.
	/// </summary>
	internal delegate int CodePageToUnicodeHandler(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex);
	internal delegate int UnicodeToCodePageHandler(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex);
	/// <summary>
	/// Information about a code page.
	/// </summary>
	internal class CodePageInfo
	{
		public UnicodeToCodePageHandler encoderFunction;
		private string webName;
		private string isoName;
		private int maxBytesPerChar;
		public CodePageToUnicodeHandler decoderFunction;


		public CodePageInfo(string webName, string isoName, UnicodeToCodePageHandler encoderFunc, int maxBytesPerChar)
		{
			if (webName == null) throw new ArgumentNullException("webName");
			if (webName == String.Empty) throw new ArgumentException("encodingName must not be empty.");
			if (encoderFunc == null) throw new ArgumentNullException("encoderFunc");

			this.webName = webName;
			this.isoName = isoName;
			this.encoderFunction = encoderFunc;
			this.maxBytesPerChar = maxBytesPerChar;
			// An explicit null marks an encode-only code page.
			this.decoderFunction = null;
		}

		public CodePageInfo(string webName, string isoName, CodePageToUnicodeHandler decoderFunc, UnicodeToCodePageHandler encoderFunc, int maxBytesPerChar)
		{
			if (webName == null) throw new ArgumentNullException("webName");
			if (webName == String.Empty) throw new ArgumentException("decodingName must not be empty.");
			if (decoderFunc == null) throw new ArgumentNullException("decoderFunc");

			this.webName = webName;
			this.isoName = isoName;
			this.decoderFunction = decoderFunc;
			this.encoderFunction = encoderFunc;
			this.maxBytesPerChar = maxBytesPerChar;
		}

		public string WebName
		{
			get { return webName; }
		}

		public string IsoName
		{
			get { return isoName; }
		}

		public int MaxBytesPerChar
		{
			get { return maxBytesPerChar; }
		}
	}
}
