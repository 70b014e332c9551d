/*
 * Keeps paragraph formatting entries in a list ordered by character position (cp) and looks them
 * up by binary search. GetPapIndex and GetPap find the first entry whose cp is at or after a
 * position, or the last entry when the position is past them all. SetFormat, MergeFormat,
 * InsertParagraph and SetTabChange all build on that lookup. InsertData and DeleteData keep stored
 * positions in step with text edits by shifting or dropping entries. SetTabChange encodes tab
 * differences into a byte buffer that it stores on one entry's modifier list.
 */
using System;
using System.Collections.Generic;

namespace DataDynamics.EvviRio;

internal sealed class WPParaList : ICloneable
{
    /// <summary>
    /// Both binary searches assume this list is in ascending cp order; InsertParagraph keeps that
    /// order when it adds entries.
    /// </summary>
    readonly List<WPPapEntry> _list;

    public WPParaList() { _list = new List<WPPapEntry>(); }

    /// <summary>
    /// Used by Clone, which passes in an already-copied list; the list is adopted without being
    /// copied again.
    /// </summary>
    WPParaList(List<WPPapEntry> listItems) { _list = listItems; }

    int Count => _list.Count;

    //	Cleanup() -- empties out the para list
    public void Cleanup() { _list.Clear(); }

    /// <summary>
    /// Returns the first entry with cp &gt;= the given cp, or the last entry if cp is past them
    /// all, or null when empty. For example, with cps [0,10,20], cp=5 gives 10, cp=15 gives 20 and
    /// cp=25 gives 20.
    /// </summary>
    public WPPapEntry GetPap(int cp)
    {
        int count = Count;
        if (count == 0) return null;

        int low = 0,
            high = count - 1;

        WPPapEntry pap;
        for (;;)
        {
            // Addition binds tighter than the shift, so this is (low+high)/2.
            int mid = low + high >> 1;
            pap = _list[mid];
            // The entry is read before this test, so pap already holds the converged entry when
            // the loop ends.
            if (low == high) break;
            if (cp > pap.cp)
            {
                if (mid != count - 1)
                    low = mid + 1;
                else
                    low = mid; // No need to split, end of array is largest
            }
            else
            {
                if (cp == pap.cp) break;
                high = mid;
            }
        }

        return pap;
    }


    // Binary search on the list to find item <= cp
    public int GetPapIndex(int cp)
    {
        // Uses the same search as GetPap but returns the position in the list instead of the
        // entry. Returns 0 when the list is empty, so callers' loops from this index simply don't
        // run.
        int count = Count;
        if (count == 0) return 0;

        int low = 0,
            high = count - 1;

        WPPapEntry spap;
        int mid;
        for (;;)
        {
            mid = low + high >> 1;
            spap = _list[mid];
            if (low == high) break;
            if (cp > spap.cp)
            {
                if (mid != count - 1)
                    low = mid + 1;
                else
                    low = mid; // No need to split, end of array is largest
            }
            else
            {
                if (cp == spap.cp) break;
                high = mid;
            }
        }

        return mid;
    }

    /// <summary>
    /// Scans linearly to the first entry with cp &gt;= cp, then merges pList into each entry up to
    /// and including the first one whose cp exceeds cp+len.
    /// </summary>
    void Format(int cp, int len, WPModifierList pList)
    {
        int count = Count,
            i;
        WPPapEntry pap;
        for (i = 0; i < count; i++)
        {
            pap = _list[i];
            if (cp <= pap.cp)
                break;
        }

        if (i == count) return;

        for (;;)
        {
            pap = _list[i];
            pap.m_papmod.Merge(pList);
            if (cp + len < pap.cp) return;
            i++;
            if (i >= count) return;
        }
    }

    /// <summary>
    /// Overwrites formatting from the looked-up entry onward, including the first entry past
    /// cp+len. For example, with cps [0,10,20], cp=5 and len=3, only the entry at 10 is changed,
    /// since 8 &lt; 10 stops the loop.
    /// </summary>
    public void SetFormat(int cp, int len, WPModifierList pList)
    {
        int count = Count,
            i;
        WPPapEntry pap;
        for (i = GetPapIndex(cp); i < count; i++)
        {
            pap = _list[i];
            if (pap.m_papmod == null)
                pap.m_papmod = new WPModifierList();
            pap.m_papmod.CopyFrom(pList);
            if (cp + len < pap.cp) return;
        }
    }

    /// <summary>
    /// Walks the same range as SetFormat, but combines pList into existing modifiers; an entry with
    /// no modifiers gets a fresh copy instead.
    /// </summary>
    public void MergeFormat(int cp, int len, WPModifierList pList)
    {
        int count = Count,
            i;
        WPPapEntry pap;
        for (i = GetPapIndex(cp); i < count; i++)
        {
            pap = _list[i];
            if (pap.m_papmod == null)
            {
                pap.m_papmod = new WPModifierList();
                pap.m_papmod.CopyFrom(pList);
            }
            else
                pap.m_papmod.Merge(pList);

            if (cp + len < pap.cp) return;
        }
    }

    //	InsertParagraph() -- Insert paragraph information into the list
    public void InsertParagraph(int cp, int styleIndex, WPModifierList pInitList)
    {
        var item = new WPPapEntry(cp, styleIndex, pInitList);
        //	find index to insert it at
        int index = GetPapIndex(cp);
        // The looked-up entry has a smaller cp only when cp lies beyond every entry; stepping past
        // it appends at the end. Otherwise the new entry goes before the entry found, which has cp
        // >= cp.
        if (Count > 0 && _list[index].cp < cp) index++;
        _list.Insert(index, item);
    }


    /// <summary>
    /// Linear scan that removes only the first entry with exactly this cp; nothing happens if none
    /// matches.
    /// </summary>
    public void DeleteParagraph(int cp)
    {
        int count = Count;
        for (int i = 0; i < count; i++)
            if (cp == GetItem(i).cp)
            {
                _list.RemoveAt(i);
                return;
            }
    }


    /// <summary>
    /// Shifts every entry with cp &gt;= cp by nChars. With cps [0,10,20], InsertData(10,5) gives
    /// [0,15,25]; the entry exactly at cp moves too.
    /// </summary>
    public void InsertData(int cp, int nChars)
    {
        int i,
            count = Count;

        for (i = count - 1; i >= 0; i--)
            if (cp > GetItem(i).cp)
                break;
        i++;
        for (; i < count; i++)
        {
            WPPapEntry item = GetItem(i);
            item.cp += nChars;
        }
    }

    /// <summary>
    /// Drops entries in [cp, cp+nChars) and pulls later ones back. With [0,10,20,30],
    /// DeleteData(8,12) removes 10 and yields [0,8,18].
    /// </summary>
    public void DeleteData(int cp, int nChars)
    {
        int i,
            count = Count;

        for (i = 0; i < count; i++)
            if (cp <= GetItem(i).cp)
                break;

        while (i < count)
        {
            WPPapEntry item = GetItem(i);

            if (item.cp >= cp + nChars)
                break;

            // Removal slides the next entry into slot i, so i stays put while count shrinks.
            _list.RemoveAt(i);
            i--;
            count--;
            i++;
        }

        // adjust for difference
        while (i < count)
        {
            WPPapEntry item = GetItem(i);
            item.cp -= nChars;
            i++;
        }
    }

    /// <summary>
    /// Despite their names, dest_count counts pBase tabs and base_count counts destTabPos. A tab
    /// matches only when both its position and descriptor agree; each list is de-duplicated by
    /// position.
    /// </summary>
    public void SetTabChange(ParaFormat pBase, int cp, IList<int> destTabPos, IList<byte> destTabDesc)
    {
        WPPapEntry entry = GetPap(cp);
        int i,
            j;
        var ndelChgs = (byte)0;
        var delChgs = new short[64]; // arbitrary large number
        var delPrevDesc = new short[64]; // arbitrary large number

        var naddSpnsors = (byte)0;
        var addPos = new short[64]; // arbitrary large number
        var addDesc = new byte[64]; // arbitrary large number

        bool fFound;
        int base_count = destTabPos == null ? 0 : destTabPos.Count;
        int dest_count = pBase.dxTab == null ? 0 : pBase.dxTab.Count;

        //generate delete tab char
        for (i = 0; i < dest_count; i++)
        {
            fFound = false;
            for (j = 0; j < base_count; j++)
            {
                if ((short)destTabPos[j] == (short)pBase.dxTab[i] &&
                    destTabDesc[j] == pBase.tabDesc[i])
                {
                    fFound = true;
                    break;
                }
            }

            if (fFound == false)
            {
                int index = Array.IndexOf(delChgs, (short)pBase.dxTab[i], 0, ndelChgs);
                if (index == -1)
                {
                    delChgs[ndelChgs] = (short)pBase.dxTab[i];
                    delPrevDesc[ndelChgs] = 0; //delete
                    ndelChgs++;
                }
            }
        }

        //generate add tab spec
        for (i = 0; i < base_count; i++)
        {
            fFound = false;
            for (j = 0; j < dest_count; j++)
            {
                if ((short)destTabPos[i] == (short)pBase.dxTab[j] &&
                    destTabDesc[i] == pBase.tabDesc[j])
                {
                    fFound = true;
                    break;
                }
            }

            if (fFound == false)
            {
                int index = Array.IndexOf(addPos, (short)((short)destTabPos[i] & 0xffff), 0, naddSpnsors);
                if (index == -1)
                {
                    addPos[naddSpnsors] = (short)((short)destTabPos[i] & 0xffff);
                    addDesc[naddSpnsors] = (byte)(destTabDesc[i] & 0xffff);
                    naddSpnsors++;
                }
            }
        }

        if (naddSpnsors == 0 && ndelChgs == 0) return;

        // Layout: a length byte, the delete count, the delete positions as shorts, zero shorts for
        // the deleted descriptors, the add count, the add positions as shorts, then one descriptor
        // byte per add. With 1 delete and 2 adds, len is 13.
        int len = 2 + ndelChgs * 4 + 1 + naddSpnsors * 3;
        var sprmBuf = new byte[len];

        // The length byte holds len-1, which fits a byte only when len is at most 256; larger
        // buffers are flagged with 0xFF.
        if (len > 256)
            sprmBuf[0] = 0xFF;
        else
            sprmBuf[0] = (byte)(len - 1);

        sprmBuf[1] = ndelChgs;

        if (ndelChgs != 0)
        {
            for (i = 0; i < ndelChgs; i++) BitConverter.GetBytes(delChgs[i]).CopyTo(sprmBuf, 2 + i * 2);

            for (i = 0; i < ndelChgs; i++)
                BitConverter.GetBytes(delPrevDesc[i]).CopyTo(sprmBuf, 2 + ndelChgs*2 + i*2);
        }

        // The add section starts right after the delete positions and their descriptor shorts.
        int index1 = 2 + ndelChgs*4;
        sprmBuf[index1] = naddSpnsors;

        if (naddSpnsors != 0)
        {
            for (j = 0; j < naddSpnsors; j++) BitConverter.GetBytes(addPos[j]).CopyTo(sprmBuf, index1 + 1 + j*2);
            Array.Copy(addDesc, 0, sprmBuf, index1 + 1 + naddSpnsors*2, naddSpnsors);
        }

        // With an empty list GetPap returns null, so the built buffer is not stored anywhere.
        if (entry == null) return;
        if (entry.m_papmod == null)
            entry.m_papmod = new WPModifierList();
        entry.m_papmod.SetTabChanges(sprmBuf);
    }

    public int GetParaCount() { return _list.Count; }

    public WPPapEntry GetParagraphEntry(int index) { return _list[index]; }

    private WPPapEntry GetItem(int index) { return _list[index]; }

    // ICloneable Members
    public object Clone()
    {
        var list = new List<WPPapEntry>();

        // Each entry is cloned, so the copy's entries can be edited without touching this list's
        // entries.
        foreach (object o in _list) list.Add((WPPapEntry)((WPPapEntry)o).Clone());

        return new WPParaList(list);
    }

    internal sealed class WPPapEntry : ICloneable
    {
        public int cp;
        public WPModifierList m_papmod;
        public int m_styleIndex;

        internal WPPapEntry(int cp, int styleIndex, WPModifierList popMod)
        {
            this.cp = cp;
            m_styleIndex = styleIndex;

            // Stores the result of Clone rather than the caller's instance, so later changes to
            // the caller's list object don't reach this entry.
            if (popMod != null)
                m_papmod = (WPModifierList)popMod.Clone();
            else
                m_papmod = null;
        }

        // ICloneable Members
        public object Clone() { return new WPPapEntry(cp, m_styleIndex, m_papmod); }
    }
}
