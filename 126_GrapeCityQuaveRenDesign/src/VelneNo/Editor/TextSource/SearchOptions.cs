/*
 * Search flags, one bit each, combined with OR and tested by mask, e.g.
 * CaseSensitive|WholeWordsOnly|BackwardSearch = 0x000B.
 */
using System;

namespace VelneNo.Editor.TextSource
{
	[Flags]
	internal enum SearchOptions
	{
		None = 0,
		CaseSensitive = 0x0001,
		WholeWordsOnly = 0x0002,
		RegularExpressions = 0x0004,
		BackwardSearch = 0x0008,
		SelectionOnly = 0x0010,
		EntireScope = 0x0020,
		SearchHiddenText = 0x0040,
		FindTextAtCursor = 0x0080,
		PromptOnReplace = 0x0100,
		FindSelectedText = 0x0200,
		CycledSearch = 0x0400,
		SilentSearch = 0x0800
	}
}
