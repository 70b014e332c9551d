/*
 * Holds one text run's character attributes, with defaults of size 20, font index 0 and link index
 * -1. Reset restores those defaults. CopyTo writes the flag and number fields onto an existing
 * instance, Compare reports whether those fields match, and Clone builds a new instance through
 * CopyTo.
 */
using System;

namespace DataDynamics.EvviRio
{
	internal sealed class CharFormat: ICloneable
	{
		/// <summary>
		/// Reset sets this back to 20. BulletFormat overrides it to 0 after it constructs or resets
		/// its own CharFormat.
		/// </summary>
		public short fontSizeH = 20;
		public bool bBold;
		public bool bItalic;
		public bool bCaps;
		public short textColor;
		public short backColor;
		public bool bHidden;
		public bool bRMarkDel;
		public bool bProtect;
		public bool bStrike;
		public short supersubscript;
		public int vPosition;
		public short underlineStyle;
		public short iFontIndex;
		public short hrefIndex = -1;
		public short fSpec; // is set to 1 if this object contains a PICT.
		public WPPicture pict;
		public WPTable table;

		public void Reset()
		{
			this.bBold = false;
			this.bItalic = false;
			this.bCaps = false;
			this.textColor = 0;
			this.backColor = 0;
			this.bHidden = false;
			this.bRMarkDel = false;
			this.bProtect = false;
			this.bStrike = false;
			this.supersubscript = 0;
			this.vPosition = 0;
			this.underlineStyle = 0;
			this.fontSizeH = 20;
			this.iFontIndex = 0;
			this.hrefIndex = -1;
			this.fSpec = 0;
			this.pict = null;
			this.table = null;
		}

		/// <summary>
		/// Writes onto an existing target instead of returning a new one, so holders of a readonly
		/// CharFormat, such as ParaFormat and BulletFormat, keep the same object.
		/// </summary>
		public void CopyTo(CharFormat target)
		{
			target.bBold = bBold;
			target.bItalic = bItalic;
			target.bCaps = bCaps;
			target.textColor = textColor;
			target.backColor = backColor;
			target.bHidden = bHidden;
			target.bRMarkDel = bRMarkDel;
			target.bProtect = bProtect;
			target.bStrike = bStrike;
			target.supersubscript = supersubscript;
			target.vPosition = vPosition;
			target.underlineStyle = underlineStyle;
			target.fontSizeH = fontSizeH;
			target.iFontIndex = iFontIndex;
			target.hrefIndex = hrefIndex;
			target.fSpec = fSpec;
			if(pict == null)
				target.pict = null;
			if(table == null)
				target.table = null;
		}

		// Compare 2 char formats, pict and table are not compared.
		public int Compare(CharFormat target)
		{
			// Returns 0 only when every compared field is equal and -1 at the first difference.
			// The result gives no ordering, so only a test against 0 is meaningful.
			if(target.bBold != bBold) 
				return -1;
			if(target.bItalic != bItalic)
				return -1;
			if(target.bCaps != bCaps)
				return -1;
			if(target.textColor != textColor)
				return -1;
			if(target.backColor != backColor)
				return -1;
			if(target.bHidden != bHidden)
				return -1;
			if(target.bRMarkDel != bRMarkDel)
				return -1;
			if(target.bProtect != bProtect)
				return -1;
			if(target.bStrike != bStrike)
				return -1;
			if(target.supersubscript != supersubscript)
				return -1;
			if(target.vPosition != vPosition)
				return -1;
			if(target.underlineStyle != underlineStyle)
				return -1;
			if(target.fontSizeH != fontSizeH)
				return -1;
			if(target.iFontIndex != iFontIndex)
				return -1;
			if(target.fSpec != fSpec)
				return -1;
            if (target.hrefIndex != hrefIndex)
				return -1;

			return 0;
		}

		/// <summary>
		/// This class implements the ICloneable interface.
		/// </summary>
		/// <returns></returns>				
		public Object Clone()
		{
			// The new instance starts from the field defaults and then takes this object's values
			// through CopyTo.
			CharFormat charFormat = new CharFormat();
			CopyTo(charFormat);
			return charFormat;
		}
	}
}
