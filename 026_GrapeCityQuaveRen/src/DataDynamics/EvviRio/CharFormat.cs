/*
 * Holds one run's character formatting as public fields that callers set directly: flags, colors,
 * sizes, a font index, a hyperlink index, and picture and table references. Reset restores the
 * field-initializer defaults. CopyTo and Clone carry the scalar settings over to another instance.
 * Compare reports whether two runs carry the same scalar settings.
 */
namespace DataDynamics.EvviRio
{
	using System;

	internal sealed class CharFormat : ICloneable
	{
		public bool bBold;
		public bool bItalic;
		public bool bCaps;
		public bool bHidden;
		public bool bRMarkDel;
		public bool bProtect;
		public bool bStrike;
		public short underlineStyle;
		public short textColor			= 0;//wdAuto
		public short backColor			= 0;//wdAuto
		public short supersubscript;
		public int vPosition;

		public short fontSizeH			= 20;
		public short iFontIndex;

		public short fSpec;
		/// <summary>
		/// Defaults to -1, unlike the other indexes, and Reset sets it back to -1.
		/// </summary>
		public short hrefIndex			= -1;
		public WPPicture pict;
		public WPTable table;

		/// <summary>
		/// Puts every field back to its initializer value, including fontSizeH 20, hrefIndex -1 and
		/// zero colors, and drops the picture and table references.
		/// </summary>
		public void Reset()
		{
			bBold = false;
			bItalic = false;
			bCaps = false;
			textColor = 0;//wdAuto
			backColor = 0;//wdAuto
			bHidden = false;
			bRMarkDel = false;
			bProtect = false;
			bStrike = false;
			supersubscript = 0;
			vPosition = 0;
			underlineStyle = 0;
			fontSizeH = 20;
			iFontIndex = 0;
			fSpec = 0;
			pict = null;
			table = null;
			hrefIndex = -1;
		}

		public void CopyTo(CharFormat target)
		{
			target.bBold = this.bBold;
			target.bItalic = this.bItalic;
			target.bCaps = this.bCaps;
			target.textColor = this.textColor;
			target.backColor = this.backColor;
			target.bHidden = this.bHidden;
			target.bRMarkDel = this.bRMarkDel;
			target.bProtect = this.bProtect;
			target.bStrike = this.bStrike;
			target.supersubscript = this.supersubscript;
			target.vPosition = this.vPosition;
			target.underlineStyle = this.underlineStyle;
			target.fontSizeH = this.fontSizeH;
			target.iFontIndex = this.iFontIndex;
			target.hrefIndex = this.hrefIndex;
			target.fSpec = this.fSpec;
			if (this.pict == null)
				target.pict = null;
			if (this.table == null)
				target.table = null;
		}

		/// <summary>
		/// Works as an equality test, not an ordering. It returns -1 at the first differing scalar
		/// field, whichever side is larger, and 0 when all match. pict and table are not compared,
		/// so two runs that differ only in them compare equal.
		/// </summary>
		public int Compare(CharFormat target)
		{
			if (target.bBold != this.bBold)
				return -1;
			if (target.bItalic != this.bItalic)
				return -1;
			if (target.bCaps != this.bCaps)
				return -1;
			if (target.textColor != this.textColor)
				return -1;
			if (target.backColor != this.backColor)
				return -1;
			if (target.bHidden != this.bHidden)
				return -1;
			if (target.bRMarkDel != this.bRMarkDel)
				return -1;
			if (target.bProtect != this.bProtect)
				return -1;
			if (target.bStrike != this.bStrike)
				return -1;
			if (target.supersubscript != this.supersubscript)
				return -1;
			if (target.vPosition != this.vPosition)
				return -1;
			if (target.underlineStyle != this.underlineStyle)
				return -1;
			if (target.fontSizeH != this.fontSizeH)
				return -1;
			if (target.iFontIndex != this.iFontIndex)
				return -1;
			if (target.fSpec != this.fSpec)
				return -1;
			if (target.hrefIndex != this.hrefIndex)
				return -1;
			return 0;
		}

		/// <summary>
		/// Builds a fresh instance and fills it through CopyTo, so the clone starts with this
		/// instance's scalar settings.
		/// </summary>
		public object Clone()
		{
			CharFormat format1 = new CharFormat();
			this.CopyTo(format1);
			return format1;
		}
	}
}
