/*
 * Marks a span of characters as Start plus Len, with an optional modifier list. The constructor
 * rejects negative values, and Clone also clones the modifiers.
 */
using System;namespace DataDynamics.EvviRio{internal sealed class WpTextRun:ICloneable{private int _start,_len;public WPModifierList m_mods;public int Start{get{return _start;}set{_start=value;}}public int Len{get{return _len;}set{_len=value;}}internal WpTextRun(int start,int len){if(start<0)throw new ArgumentException("Positive value expected","start");
if(len<0)throw new ArgumentException("Positive value expected","len");_start=start;_len=len;}public object Clone(){WpTextRun run=new WpTextRun(_start,_len);
// A null or empty own list matches only an empty modList. Otherwise the two lists' data are
// compared with object.Equals.
if(m_mods!=null)run.m_mods=(WPModifierList)m_mods.Clone();return run;}public bool IsSameFormat(WPModifierList modList){if(modList==null)throw new
ArgumentNullException("modList");if(m_mods==null||m_mods.Length==0)return modList.Length==0;return object.Equals(modList.GetData(),m_mods.GetData());}}}
