/*
 * Keeps formatting runs, each a Start and Len over character positions with an optional modifier
 * list, and the searches assume they are sorted by Start. FindTextRun binary-searches for the run
 * holding a position. Format applies a modifier list over a range by splitting, merging or
 * inserting runs, and when runs are exhausted it returns false with an index for FormatEx.
 * InsertData, AppendData and DeleteData grow, trim, drop and shift runs as text changes.
 * GetCachedChp hands back one shared CharFormat that each call overwrites, and after CleanupItems
 * the list is null, so no other member can be used.
 */
using System.Collections.Generic;namespace DataDynamics.EvviRio{sealed class WPTextRunList:System.ICloneable{List<WpTextRun>_list;private readonly
CharFormat m_cache=new CharFormat();public WPTextRunList(){_list=new List<WpTextRun>();}public void CleanupItems(){_list.Clear();_list=null;}public CharFormat
GetCachedChp(CharFormat paraChp,WpTextRun textRun){paraChp.CopyTo(m_cache);if(textRun.m_mods!=null)textRun.m_mods.ApplyCharFormat(m_cache);return
m_cache;}public WpTextRun FindTextRun(int charPos){WpTextRun run;int count=_list.Count;int left=0;int right=count-1;while(true){int middle=(left+right)>>1;
// On an empty list right starts at -1, so middle is -1 and null is returned. Otherwise the search
// narrows to one run and tests it after the loop. With runs 0..5, 5..10 and 10..20 and charPos 12,
// middle 1 is too low, so left becomes 2 and run 10..20 is found.
if(middle==-1)return null;run=_list[middle];if(left>=right){break;}if(charPos>=run.Start){if(charPos<(run.Start+run.Len))return run;if(middle!=(count-1))
left=middle+1;else left=middle;}else{if(middle!=0)right=middle-1;else right=0;}}if(charPos>=run.Start&&charPos<(run.Start+run.Len))return run;return null;
}public WpTextRun FindNextRun(int charPos){WpTextRun run=null;int count=_list.Count;int i;for(i=(count-1);i>=0;i--){run=_list[i];if(charPos>=run.Start)
break;}i++;if(i==count)return null;return _list[i];}public bool Format(int cp,int formatLen,WPModifierList modList,out int exIndex){exIndex=-1;int i;WpTextRun
run=null;int count=_list.Count;for(i=0;i<count;i++){run=_list[i];if(cp<(run.Start+run.Len))break;}if(i!=count){if(cp>=run.Start){if(cp==run.Start)
{if((cp+formatLen)<=(run.Start+run.Len)){if(run.IsSameFormat(modList))return true;if((cp+formatLen)==(run.Start+run.Len)){if(run.m_mods==null)run.m_mods=
new WPModifierList();run.m_mods.Merge(modList);return true;}run.Len-=formatLen;run.Start=cp+formatLen;WpTextRun nextRun=new WpTextRun(cp,formatLen);
// When the range starts at the run's start and ends inside it, the run keeps its tail and a new
// head run goes in before it, carrying the old modifiers merged with modList. Run 10..20 formatted
// at cp 10 for 4 becomes 10..14 and 14..20.
if(run.m_mods!=null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(run.m_mods);}if(nextRun.m_mods==null)nextRun.m_mods=new WPModifierList();
// When the range starts at the run's start and passes its end, the whole run takes modList, and cp
// and formatLen move to the run's end for the loop further down.
nextRun.m_mods.Merge(modList);_list.Insert(i,nextRun);return true;}else{if(!run.IsSameFormat(modList)){if(run.m_mods==null)run.m_mods=new WPModifierList();
// A range strictly inside a run splits it in three. Run 10..20 with cp 12 and length 3 becomes
// 10..12 and 15..20, which keep the old modifiers, and 12..15, which adds modList.
run.m_mods.Merge(modList);}formatLen-=run.Len;cp=run.Start+run.Len;i++;}}else{if((cp+formatLen)<(run.Start+run.Len)){if(run.IsSameFormat(modList))
return true;WpTextRun nextRun=new WpTextRun(cp,formatLen);if(run.m_mods!=null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(run.m_mods);
}if(nextRun.m_mods==null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(modList);}else nextRun.m_mods.Merge(modList);_list.Insert(i+1,
nextRun);nextRun=new WpTextRun(cp+formatLen,(run.Start+run.Len)-(cp+formatLen));if(run.m_mods!=null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(run.m_mods);
}_list.Insert(i+2,nextRun);run.Len=cp-run.Start;return true;}else if((cp+formatLen)==(run.Start+run.Len)){if(run.IsSameFormat(modList))return
true;WpTextRun nextRun=new WpTextRun(cp,formatLen);if(run.m_mods!=null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(run.m_mods);}if
(nextRun.m_mods==null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(modList);}else nextRun.m_mods.Merge(modList);_list.Insert(i+1,nextRun);
// A range starting inside the run and passing its end only moves cp when the format already
// matches. Otherwise the tail is split off with merged modifiers, so run 10..20 with cp 15 and
// length 10 becomes 10..15 and 15..20, leaving cp 20 and 5 characters for the loop.
run.Len=cp-run.Start;return true;}else{if(run.IsSameFormat(modList)){formatLen=((cp+formatLen)-(run.Start+run.Len));cp=run.Start+run.Len;i++;}
else{WpTextRun nextRun=new WpTextRun(cp,(run.Start+run.Len)-cp);if(run.m_mods!=null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(run.m_mods);
}if(nextRun.m_mods==null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(modList);}else nextRun.m_mods.Merge(modList);_list.Insert(i+1,
nextRun);i++;run.Len=cp-run.Start;formatLen-=nextRun.Len;cp=nextRun.Start+nextRun.Len;i++;}}}}count=_list.Count;for(;i<count;i++){run=GetAt(i);
// A run starting beyond the range end leaves the rest of the range in a gap, which a new run
// holding a copy of modList fills. A gap before a run of the same format is absorbed instead by
// moving that run's Start back to cp.
if(run.Start>(cp+formatLen)){WpTextRun nextRun=new WpTextRun(cp,formatLen);if(modList!=null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(modList);
}_list.Insert(i,nextRun);return true;}bool same=run.IsSameFormat(modList);if(run.Start>cp){if(same){run.Len+=(run.Start-cp);run.Start=cp;}else{WpTextRun
nextRun=new WpTextRun(cp,run.Start-cp);if(modList!=null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(modList);}_list.Insert(i,nextRun);
// A run covered to its end takes modList and cp moves past it, and the method returns once
// formatLen reaches 0. A range ending inside the run splits off a new head run instead.
formatLen-=run.Start-nextRun.Start;cp=run.Start;count++;i++;if(formatLen==0)return true;}}if((cp+formatLen)>=(run.Start+run.Len)){if(same){formatLen
-=run.Len;cp=run.Start+run.Len;}else{if(run.m_mods==null)run.m_mods=new WPModifierList();run.m_mods.Merge(modList);formatLen-=run.Len;cp=run.Start+run.Len;}if((cp+formatLen)==(run.Start+run.Len))return
 true;continue;}else{if(same)return true;WpTextRun nextRun=new WpTextRun(cp,formatLen);if(run.m_mods!=null){nextRun.m_mods=new WPModifierList();nextRun.
m_mods.CopyFrom(run.m_mods);}if(nextRun.m_mods==null){nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(modList);}else nextRun.m_mods.Merge(modList);
// When the runs are used up with characters still left, Format returns false and exIndex holds the
// index reached. FormatEx inserts a run at that index with a copy of modList and does not check
// the neighbouring runs.
_list.Insert(i,nextRun);run.Len-=formatLen;run.Start=cp+formatLen;return true;}}}exIndex=i;return false;}public void FormatEx(int cp,int formatLen,WPModifierList
 modList,int exIndex){WpTextRun nextRun=new WpTextRun(cp,formatLen);nextRun.m_mods=new WPModifierList();nextRun.m_mods.CopyFrom(modList);_list.Insert
(exIndex,nextRun);}public void InsertData(long pos,int size){int middle;WpTextRun run;if(_list.Count==0){run=new WpTextRun(0,size);_list.Add(run);
// An empty list gets a first run from 0 of length size, whatever pos is. Otherwise the same binary
// search as in FindTextRun looks for the run containing pos.
return;}int count=_list.Count;int left=0;int right=count-1;do{middle=(left+right)>>1;run=_list[middle];if(pos>=run.Start)
{if(pos<(run.Start+run.Len)){break;}if(middle!=(count-1))left=middle+1;else left=middle;}else{if(middle!=0)right=middle-1;else right=middle;}}while(left<right);
// If pos lies in no run, for example at the end of the last run, nothing changes. Otherwise the
// containing run grows and every later run shifts, so runs 0..5 and 5..10 with InsertData(3, 2)
// become 0..7 and 7..12.
if(left>=right){middle=-1;run=_list[left];if(pos>=run.Start&&pos<(run.Start+run.Len))middle=left;}if(middle==-1)return;if(run.Start>pos)run.Start+=
size;else run.Len+=size;middle++;for(;middle<count;middle++){run=GetAt(middle);run.Start+=size;}}public void AppendData(int len){WpTextRun run=_list
[_list.Count-1];run.Len+=len;}public void DeleteData(int pos,int size){int i;WpTextRun run=null;if(size==0)return;int count=_list.Count;for(i=0;i<count;i++)
{run=GetAt(i);if(pos<=(run.Start+run.Len-1)){break;}}if(i==count)return;if((pos+size-1)<run.Start){}else if(pos>=run.Start){if((pos+size)>(run.Start+
run.Len))run.Len=pos-run.Start;else run.Len-=size;if(run.Len==0){_list.RemoveAt(i);count--;}else i++;}else{run.Len
-=(pos+size)-run.Start;run.Start=pos;if(run.Len<=0){_list.RemoveAt(i);count--;}else i++;}while(i<count){run=GetAt(i);if((run.Start+run.Len)<=(pos+
size)){_list.RemoveAt(i);count--;i--;}else break;i++;}if(i!=count&&((pos+size-1)>=run.Start)&&((pos+size-1)<=(run.Start+run.Len-1))){run.Len=(run.Start+
run.Len)-(pos+size);run.Start=pos;i++;}while(i<count){run=GetAt(i);run.Start-=size;i++;}}private  WpTextRun GetAt(int index){return _list[index];
}public int Count{get{return _list.Count;}}public WpTextRun this[int index]{get{return _list[index];}}public object Clone(){List<WpTextRun> runs=new 
List<WpTextRun>();foreach(WpTextRun o in _list)runs.Add((WpTextRun)o.Clone());WPTextRunList runList=new WPTextRunList();runList._list=runs;return runList;
}}}
