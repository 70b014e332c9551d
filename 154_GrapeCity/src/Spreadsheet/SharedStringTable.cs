/*
 * Holds shared strings in two stores, one for plain strings and one for rich text, behind one int
 * id: ids of zero or more index the plain store, and negative ids are the bitwise complement of a
 * rich text index. GetText, GetValue and Remove read the sign to pick the store. Import copies ids
 * from another table into this one and records each source id's new id in caller-owned arrays.
 */
namespace GrapeCity.Spreadsheet;

using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto)]
internal struct SharedStringTable
{
	internal GenericStorage<string> _stringStorage;
	internal GenericStorage<RichText> _richTextStorage;

	public SharedStringTable(GenericStorage<string> stringStorage, GenericStorage<RichText> richStringStorage)
	{
		_stringStorage = stringStorage;
		_richTextStorage = richStringStorage;
	}
	internal static SharedStringTable CreateInstance()
    {
        return new SharedStringTable(new GenericStorage<string>(256, StringComparer.Ordinal, true), new GenericStorage<RichText>(256, null, true));
    }

    public int PlainTextCount
    {
        get { return _stringStorage.Count; }
    }

    public int RichTextCount
    {
        get { return _richTextStorage.Count; }
    }

    public int UniqueCount
    {
        get { return _stringStorage.Count + _richTextStorage.Count; }
    }

    /// <summary>
    /// For sid -3 this reads rich text entry 2 (~-3 is 2) and returns only its plain text, without
    /// runs; sid 2 reads plain entry 2.
    /// </summary>
    public string GetText(int sid)
    {
        if (sid < 0)
        {
            return _richTextStorage.Get(~sid).Text;
        }
        return _stringStorage.Get(sid);
    }

    /// <summary>
    /// Returns a string for ids of zero or more and the RichText object itself for negative ids.
    /// </summary>
    public object GetValue(int sid)
    {
        if (sid >= 0)
        {
            return _stringStorage.Get(sid);
        }
        return _richTextStorage.Get(~sid);
    }

    public void Remove(int sid)
    {
        if (sid >= 0)
        {
            _stringStorage.Remove(sid, 1L);
            return;
        }
        _richTextStorage.Remove(~sid, 1L);
    }

    /// <summary>
    /// The map arrays are passed by ref so they can grow and be reused across calls; int.MinValue
    /// marks a source id not yet mapped, so each one is interned only once.
    /// </summary>
    internal void Import(SharedStringTable sourceSharedStrings, int[] stringIDs, int index, int length, ref int[] mapStringIDs, ref int[] mapRichTextIDs)
    {
        int mapStringIDsLen = mapStringIDs == null ? 0 : mapStringIDs.Length;
        int mapRichTextIDsLen = mapRichTextIDs == null ? 0 : mapRichTextIDs.Length;

        var srcStrings = sourceSharedStrings._stringStorage._valueLookup;
        GenericStorage<string> thisStringStorage = _stringStorage;

        for(int end = index + length; index != end; ++index)
        {
            int id = stringIDs[index];
            if( id >= 0 ) 
            {
                if( id >= mapStringIDsLen ) 
                {
                    // Grows to the larger of id + 1 and double the length: with length 4 and id 10
                    // the new length is 11, and slots 4 to 10 start as int.MinValue.
                    int newLen = Math.Max(id + 1, mapStringIDsLen << 1);
                    Array.Resize(ref mapStringIDs, newLen);
				    for( int k = mapStringIDsLen; k != newLen; ++k)
				    {
					    mapStringIDs[k] = int.MinValue;
				    }
                    mapStringIDsLen = newLen;
                    mapStringIDs[id] = thisStringStorage.Intern(srcStrings[id], 0L);
                }
                else if( mapStringIDs[id] == int.MinValue ) 
				{
					mapStringIDs[id] = thisStringStorage.Intern(srcStrings[id], 0L);
				}
            }
            else
            {
                id = ~id;
                if( id >= mapRichTextIDsLen ) 
				{
					int newLen = Math.Max(id + 1, mapRichTextIDsLen << 1);
					Array.Resize(ref mapRichTextIDs, newLen);
					for (int k = mapRichTextIDsLen; k != newLen; ++k)
					{
						mapRichTextIDs[k] = int.MinValue;
					}
					mapRichTextIDsLen = newLen;
					// Stores the complement so mapped rich text ids stay negative, matching the id
					// scheme.
					mapRichTextIDs[id] = ~_richTextStorage.Intern(sourceSharedStrings._richTextStorage._valueLookup[id], 0L);
				}
				else if( mapRichTextIDs[id] == int.MinValue ) 
				{
                    mapRichTextIDs[id] = ~_richTextStorage.Intern(sourceSharedStrings._richTextStorage._valueLookup[id], 0L);
				}
            }
        }
    }
}
