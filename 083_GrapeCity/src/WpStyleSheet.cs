using System.Collections.Generic;namespace DataDynamics.EvviRio{internal sealed class
 WpStyleSheet:System.ICloneable{private readonly IList<FontItem>_fontTable;private readonly IList<WpStyle>_styles;public WpStyleSheet(){_fontTable=
new List<FontItem>();_styles=new List<WpStyle>();}private WpStyleSheet(IList<FontItem>fontTable,IList<WpStyle>styles){_fontTable=fontTable;_styles
=styles;}public int Count{get{return _styles.Count;}}public WpStyle this[int index]{get{return _styles[index];}}public object Clone(){IList<FontItem>t=
new List<FontItem>(_fontTable);IList<WpStyle>sx=new List<WpStyle>(_styles.Count);foreach(WpStyle s in _styles)sx.Add((WpStyle)s.Clone());return 
new WpStyleSheet(t,sx);}private static WpStyle CreateDefaultStyleObject(){WpStyle normalStyle=new WpStyle();normalStyle.m_id=0;normalStyle.m_baseID
=WpStyle.stiNil;normalStyle.m_nextStyleID=0;normalStyle.m_name="Normal";normalStyle.m_type=WpStyle.StyleKind.ParaStyle;normalStyle.m_pap.dxaRight=
0;normalStyle.m_pap.dxaLeft=0;normalStyle.m_pap.dxaFirst=0;normalStyle.m_pap.dyaBefore=0;normalStyle.m_pap.dyaAfter=0;normalStyle.m_pap.jc=0;normalStyle.m_pap.nowordbreak
=false;normalStyle.m_pap.nowordwrap=false;normalStyle.m_pap.overflowpunc=false;normalStyle.m_pap.dxTab=null;normalStyle.m_pap.tabDesc=null;normalStyle.m_pap.lineSpacing.SetMulti
(1f);normalStyle.m_pap.m_chp.bBold=false;normalStyle.m_pap.m_chp.bItalic=false;normalStyle.m_pap.m_chp.bStrike=false;normalStyle.m_pap.m_chp.bHidden=
false;normalStyle.m_pap.m_chp.bRMarkDel=false;normalStyle.m_pap.m_chp.bProtect=false;normalStyle.m_pap.m_chp.underlineStyle=0;normalStyle.m_pap.m_chp.supersubscript=
0;normalStyle.m_pap.m_chp.bCaps=false;normalStyle.m_pap.m_chp.fontSizeH=20;normalStyle.m_pap.m_chp.textColor=0;normalStyle.m_pap.m_chp.backColor=
0;normalStyle.m_pap.m_chp.iFontIndex=0;normalStyle.m_pap.m_chp.fSpec=0;normalStyle.m_pap.m_chp.pict=null;normalStyle.m_pap.m_chp.table=null;normalStyle.
m_pap.m_chp.vPosition=0;return normalStyle;}public void BuildStandardStyleTable(){Clear();WpStyle normalStyle=CreateDefaultStyleObject();AddFontItem
("Times New Roman",10);_styles.Add(normalStyle);}public void Clear(){_styles.Clear();_fontTable.Clear();}public int FindStyle(string styleName){int
 count=_styles.Count;for(int i=0;i<count;i++){if(this[i].m_name==styleName)return i;}return-1;}public WpStyle GetParentStyle(WpStyle style){if(style.HasParent()
&&style.m_baseID>=0&&style.m_baseID<_styles.Count){return _styles[style.m_baseID];}return null;}public int CreateStyle(string name,int id){WpStyle style
=new WpStyle();style.m_name=name;if(id==-1)id=WpStyle.stiUser;style.m_id=id;int index=_styles.Count;_styles.Add(style);return index;}public void
 AddFontItem(string name,float size){_fontTable.Add(new FontItem(name,size));}internal struct
 FontItem{public readonly string Name;public readonly float Size;public FontItem(string name,float size){Name=name;Size=size;}}}}
