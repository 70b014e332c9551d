/*
 * Holds the nested helper types RichText hands out to readers of its formatting. ParaFormatDiff
 * and CharFormatDiff pair an effective format, a style's base format with modifiers applied, with
 * flags telling which properties those modifiers override. TextRunDiff carries the parallel
 * per-segment arrays GetTextRunDiff builds and resolves segment text, pictures and tables through
 * the owning document. RtfField records where a "[!name]" marker sits and how long it is, which
 * SyncFields and ReplaceField keep current as the text changes.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.EvviRio
{
	partial class RichText
	{

		#region Internal WObj

		internal sealed class ParaFormatDiff
		{
			public readonly ParaFormat ParaFormat;

			readonly WPModifierList.OverrideFlag overrideFlags1;
			readonly WPModifierList.FormatOverrideFlag overrideFlags2;

			/// <summary>
			/// Copies the style's paragraph format, applies the modifiers and reads their override
			/// flags. With a null list only overrideFlags1 is assigned; overrideFlags2 keeps its
			/// default of zero, so every check on it reads false. styleIndex is set after the
			/// modifiers are applied, so the result always carries the index given.
			/// </summary>
			public ParaFormatDiff( RichText doc,int styleIndex,WPModifierList list)
			{
				this.ParaFormat=new ParaFormat();
				doc.m_styleSheet[styleIndex].m_pap.CopyTo(this.ParaFormat);

				if(list!=null)
				{
					list.ApplyParaFormat( this.ParaFormat );
					list.GetOverrideFlags(ref overrideFlags1,ref overrideFlags2);
				}
				else
				{
					overrideFlags1 = WPModifierList.OverrideFlag.None;
				}

				this.ParaFormat.styleIndex=styleIndex;
			}

			/// <summary>
			/// Each of these tests one bit of overrideFlags2, read from the paragraph's modifier
			/// list.
			/// </summary>
			public bool OverridesLeftIndent()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.LeftIndent) != 0;
			}

			public bool OverridesRightIndent()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.RightIndent) != 0;
			}

			public bool OverrideHangingIndent()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.HangIndent) != 0;
			}

			public bool OverridesJustify()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.Justify) != 0;
			}

			public bool OverridesSpaceBefore()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.SpaceBefore) != 0;
			}

			public bool OverridesSpaceAfter()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.SpaceAfter) != 0;
			}

			public bool OverridesLineSpacing()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.LineSpacing) != 0;
			}

			public bool OverridesOverflowPunc()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.Overflow) != 0;
			}

			public bool OverridesRightToLeft()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.RightToLeft) != 0;
			}

			public bool OverridesTabs()
			{
				return (overrideFlags2 & WPModifierList.FormatOverrideFlag.Tabs) != 0;
			}

			/// <summary>
			/// This and the checks below up to OverridesWordWrap return false whatever the
			/// modifiers hold.
			/// </summary>
			public bool OverridesParaFontAlignment()
			{
				return false;
			}

			public bool OverridesLanguage()
			{
				return false;
			}

			public bool OverridesKeepTogether()
			{
				return false;
			}

			public bool OverridesAutoSpaceAlpha()
			{
				return false;
			}

			public bool OverridesAutoSpaceNum()
			{
				return false;
			}

			public bool OverridesWordBreak()
			{
				return false;
			}

			public bool OverridesWordWrap()
			{
				return false;
			}

			//overrides for bullets
			public bool OverridePnTxta()
			{
				// The bullet checks test overrideFlags1 instead.
				return (overrideFlags1 & WPModifierList.OverrideFlag.PnTxta)!=0;
			}

			public bool OverridePnTxtb()
			{
				return (overrideFlags1 & WPModifierList.OverrideFlag.PnTxtb)!=0;
			}
			public bool OverridePnText()
			{
				return (overrideFlags1 & WPModifierList.OverrideFlag.PnText)!=0;
			}

			public bool OverridePnStart()
			{
				return (overrideFlags1 & WPModifierList.OverrideFlag.PnStart)!=0;
			}
		}

		/// <summary>
		/// One segment's effective character format with its run's override flags; both flag sets
		/// are None for a run without modifiers or when no run was found. FSpec alone is read from
		/// FormatOverrideFlags.
		/// </summary>
		internal sealed class CharFormatDiff
		{
			public CharFormat CharFormat;
			public WPModifierList.OverrideFlag OverrideFlags;
			public WPModifierList.FormatOverrideFlag FormatOverrideFlags;

			public bool OverridesBold()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Bold) != 0;
			}
			public bool OverridesItalic()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Italic) != 0;
			}
			public bool OverridesCaps()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Caps) != 0;
			}
			public bool OverridesTextColor()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.TextColor) != 0;
			}
			public bool OverridesBackColor()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.BackColor) != 0;
			}
			public bool OverridesHidden()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Hidden) != 0;
			}
			public bool OverridesRevisionMarkDel()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.RevisionMarkDel) != 0;
			}
			public bool OverridesProtected()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Protected) != 0;
			}
			public bool OverridesStrike()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Strike)!= 0;
			}
			public bool OverridesSuperSubScript()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.SuperSubScript)!= 0;
			}
			public bool OverridesVPosition()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.VPosition)!= 0;
			}
			public bool OverridesUnderline()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.Underline)!= 0;
			}
			public bool OverridesFontSize()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.FontSize)!= 0;
			}
			public bool OverridesFontIndex()
			{
				return (OverrideFlags & WPModifierList.OverrideFlag.FontIndex)!= 0;
			}

			public bool OverridesFSpec()
			{
				return (FormatOverrideFlags & WPModifierList.FormatOverrideFlag.FSpec) != 0;
			}
		}

		/// <summary>
		/// Parallel arrays with one entry per segment: format, start and length share an index, and
		/// Count is taken from the format array.
		/// </summary>
		internal sealed class TextRunDiff
		{
			public CharFormatDiff[] m_charFormatDiff;
			public int[] m_startPos;
			public int[] m_length;

			public RichText m_doc;

			public int Count
			{
				get
				{
					return m_charFormatDiff.Length;
				}
			}

			public CharFormatDiff GetFormatDiff(int textRunIndex)
			{
				return m_charFormatDiff[textRunIndex];
			}

			/// <summary>
			/// Reads the owning document's buffer at call time, not a copy taken when the diff was
			/// built.
			/// </summary>
			public String GetText(int textRunIndex)
			{
				return m_doc.m_text.GetChars( m_startPos[textRunIndex], m_length[textRunIndex] );
			}

			  /// <summary>
			  /// Returns null with an empty size for an index past the arrays or when no picture
			  /// sits at the segment start; otherwise the size is scaled by 1440, so 2 inches gives
			  /// 2880.
			  /// </summary>
			  public PictureTable.PictItem GetPictureItem(int textRunIndex, out Size pictSize)
            {
                pictSize = Size.Empty;
                
                if (m_startPos.Length <= textRunIndex)
                {
                    return null;
                }

                var startPos = m_startPos[textRunIndex];
                var pictIndex = m_doc.m_pictureTable.GetPictureIndex(startPos);
                if (pictIndex == -1)
                {
                    return null;
                }

                var pictSizeF = m_doc.m_pictureTable.GetPictureSize(startPos);
                pictSize.Height = (int)(pictSizeF.Height * 1440);
                pictSize.Width = (int)(pictSizeF.Width * 1440);

			    return m_doc.m_pictureTable.GetItem(pictIndex);
			}

			/// <summary>
			/// Looks up the table at the first segment's start position; -1 there yields null.
			/// </summary>
			public WPTable GetTable(int tablePos)
			{
				int pos = this.m_startPos[0];
				if (pos == -1)
				{
					return null;
				}

				return m_doc.m_TableList.GetTableAtPos( pos );
			}
		}

		/// <summary>
		/// Position and length cover the whole marker, "[!" and "]" included. Clone copies only
		/// name, position, length and parent, so replaceValue, currentLen and alreadyReplaced start
		/// at their defaults in the copy.
		/// </summary>
		internal sealed class RtfField:ICloneable
		{
			internal RtfField(string name,long cp,int len,object parent)
			{
				this.Name = name;
				this.cp = cp;
				this.len = len;
				this.Parent = parent;
			}

			public readonly string Name;
			public long cp;
			public int len;
			internal readonly object Parent;
			internal int currentLen;
			internal bool alreadyReplaced;
			internal string replaceValue;

			public object Clone()
			{
				return new RtfField(Name,cp,len,Parent);
			}
		}


		#endregion
	}
}
