/*
 * Scans a StringReader: one helper collects characters up to a terminator, and the other consumes
 * whitespace, returning one space per whitespace character read.
 */
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support { 
internal static class StringReaderExtensions { 
	public static string ReadUntilChar(this System.IO.StringReader reader, char terminator, bool includeTerminator = false) { 
		StringBuilder builder = new StringBuilder(); 
		while (reader.Peek() >= 0) { 
			if ((ushort)reader.Peek() == terminator) { 
				// This loop runs at most once, so the terminator is read and appended only when
				// includeTerminator is true; otherwise it stays unread in the reader.
				while (reader.Peek() >= 0 & includeTerminator) { 
					builder.Append((char)reader.Read()); 
					break; 
				} 
				break; 
			} 
			builder.Append((char)reader.Read()); 
		} 
		return builder.ToString(); 
	} 
	public static string SkipWhitespace(this System.IO.StringReader reader) { 
		StringBuilder builder = new StringBuilder(); 
		int i; 
		while ((i = reader.Peek()) >= 0) { 
			if (char.IsWhiteSpace((char)i)) { 
				reader.Read(); 
				builder.Append(' '); 
				continue; 
			} 
			break; 
		} 
		return builder.ToString(); 
	} 
} 

} 
