/*
 * Character-by-character substring search that treats every newline in the source as absent, plus
 * whole-word checks on a found match. Each MatchWholeWord method takes the sourceOffset its search
 * partner returned: after ForwardSearch this is the index just past the match, after
 * BackwardSearch the index just before it. Spaces, commas, colons, semicolons and the string ends
 * count as boundaries.
 */
using System;

namespace DataDynamics.QuaveRen
{
	internal class StringSearch
	{
		/// <summary>
		/// Tries each start index from sourceOffset (which must not be negative), stepping over
		/// newlines in the source without advancing in strSearch. Example: "ab" in "x a\nb" from 0
		/// matches at 2, setting sourceBeginningOffset to 2 and sourceOffset to 5. When there is no
		/// match, sourceOffset is left as it was.
		/// </summary>
		public static bool ForwardSearch(string strSearch, String strSource,ref int sourceBeginningOffset,ref int sourceOffset)
		{
			int searchLength = strSearch.Length;
			int sourceLength = strSource.Length;
			int index;
			for (index = sourceOffset;index < sourceLength; index++)
			{
				int i;
				int j;
				char searchChar,sourceChar;
				i = 0;
				j = index;
				sourceBeginningOffset = -1;
				while (i < searchLength && j < sourceLength)
				{
					try
					{
						sourceChar = strSource[j];
						searchChar = strSearch[i];
						if (sourceChar == '\n')
						{
							j++;
							continue;
						}
						if (sourceChar != searchChar)
							break;
						if (-1 == sourceBeginningOffset)
							sourceBeginningOffset = j;
						j++;
					}
					catch (System.ArgumentOutOfRangeException)
					{
					}
					i++;
				}
				if (searchLength == i)
				{
					sourceOffset = j;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Matches strSearch from its last character backwards at each start index from
		/// sourceOffset down to 0. sourceBeginningOffset ends on the match's last character and
		/// sourceOffset on the index before its first character; for example, "ab" in "ab" from 1
		/// gives 1 and -1.
		/// </summary>
		public static bool BackwardSearch(string strSearch, String strSource,ref int sourceBeginningOffset,ref int sourceOffset)
		{
			int searchLength = strSearch.Length;
			int sourceLength = strSource.Length;
			int index;
			for (index = sourceOffset; index >= 0; index--)
			{
				int i;
				int j;
				char searchChar,sourceChar;
				i = searchLength - 1;
				j = index;
				sourceBeginningOffset = -1;
				while (i >= 0 && -1 != j)
				{
					try
					{
						sourceChar = strSource[j];
						searchChar = strSearch[i];
						if (sourceChar == '\n')
						{
							j--;
							continue;
						}
						if (sourceChar != searchChar)
							break;
						if (-1 == sourceBeginningOffset)
							sourceBeginningOffset = j;
						j--;
					}
					catch (System.ArgumentOutOfRangeException)
					{
					
					}
					i--;
				}
				if (-1 == i)
				{
					sourceOffset = j;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// hasLeft tests the character at searchOffset and hasRight the one at searchOffset minus
		/// the search length minus one. Example: "ab" in "x ab;" at offset 4 checks ';' and ' ' and
		/// returns true.
		/// </summary>
		public static bool ForwardMatchWholeWord(string strSearch, string strSource,int searchOffset)
		{
			int strSourceOffset = searchOffset;
			int strSourceBackOffset = searchOffset - strSearch.Length - 1;
			bool hasLeft = false;
			bool hasRight = false;

			if (strSourceOffset < strSource.Length)
			{
				hasLeft = (strSource[strSourceOffset] == ' ' || strSource[strSourceOffset] == ',' || 
					strSource[strSourceOffset] == ':' || strSource[strSourceOffset] == ';');
			}
			else if (strSourceOffset == strSource.Length)
			{
				hasLeft = true;
			}
			if (strSourceBackOffset >= 0)
			{
				hasRight = (strSource[strSourceBackOffset] == ' ' || strSource[strSourceBackOffset] == ',' || 
					strSource[strSourceBackOffset] == ':' || strSource[strSourceBackOffset] == ';');
			}
			else if (strSourceBackOffset < 0)
			{
				hasRight = true;
			}
			if (hasLeft & hasRight)
			{
				return true;
			}	
			return false;
		}

		/// <summary>
		/// Checks the character at searchOffset and the one at searchOffset plus the search length
		/// plus one. Example: "ab" in " ab," at offset 0 checks ' ' and ',' and returns true.
		/// </summary>
		public static bool BackwardMatchWholeWord(string strSearch, string strSource,int searchOffset)
		{
			bool hasLeft = false;
			int strSourceOffset = searchOffset + strSearch.Length + 1;
			bool hasRight = false;
			int strSourceForwardOffset = searchOffset;
			if (strSourceForwardOffset < 0)
			{
				hasRight = true;
			}
			else
			{
				hasRight = (strSource[strSourceForwardOffset] == ' ' || strSource[strSourceForwardOffset] == ',' || 
					strSource[strSourceForwardOffset] == ':' || strSource[strSourceForwardOffset] == ';');
			}

			if (strSourceOffset >= strSource.Length)
			{
				hasLeft = true;
			}
			else
			{
				hasLeft = strSource[strSourceOffset] == ' ' || strSource[strSourceOffset] == ','
					|| strSource[strSourceOffset] == ':' || strSource[strSourceOffset] == ';';
			}
			if (hasLeft & hasRight)
			{
				return true;
			}
			return false;
		}
	}
}
