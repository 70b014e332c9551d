/*
 * Value type holding settings for a start and an end: has-start and has-end flags, plus a style,
 * width and length for each side. The setters check ranges. Styles accept 0 through 7, and widths
 * and lengths accept 0 through 3. A larger value throws ArgumentOutOfRangeException. A default
 * instance has every value at 0, which passes all checks. Because it is a struct, each copy is
 * independent.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder.Imaging
{
	#region Struct : AHendstyles
	internal struct AHendstyles
	{
		public bool hasstart;
		public bool hasend;
		byte m_startstyle;
		byte m_endstyle;
		byte m_startwidth;
		byte m_startlength;
		byte m_endwidth;
		byte m_endlength;

		public byte startstyle
		{
			get { return this.m_startstyle; }
			set
			{
				// Accepts 0 through 7; 8 or more throws, with a resource message as the error
				// text.
				if ( value < 0 || 7 < value )
					throw new ArgumentOutOfRangeException("startStyle", 
						value, Resources.VALUEMUSTFIT3);
				this.m_startstyle = value;
			}
		}
		public byte endstyle
		{
			get { return this.m_endstyle; }
			set
			{
				if ( value < 0 || 7 < value )
					throw new ArgumentOutOfRangeException("endstyle", 
						value, Resources.VALUEMUSTFIT3);
				this.m_endstyle = value;
			}
		}
		public byte startwidth
		{
			get { return this.m_startwidth; }
			set
			{
				// Accepts 0 through 3; 4 or more throws. The width and length setters below use
				// the same limit and message.
				if ( value < 0 || 3 < value )
					throw new ArgumentOutOfRangeException("startwidth", 
						value, Resources.VALUEMUSTFIT2);
				this.m_startwidth = value;
			}
		}
		public byte startlength
		{
			get { return this.m_startlength; }
			set
			{
				if ( value < 0 || 3 < value )
					throw new ArgumentOutOfRangeException("startlength", 
						value, Resources.VALUEMUSTFIT2);
				this.m_startlength = value;
			}
		}
		public byte endwidth
		{
			get { return this.m_endwidth; }
			set
			{
				if ( value < 0 || 3 < value )
					throw new ArgumentOutOfRangeException("endwidth", 
						value, Resources.VALUEMUSTFIT2);
				this.m_endwidth = value;
			}
		}
		public byte endlength
		{
			get { return this.m_endlength; }
			set
			{
				if ( value < 0 || 3 < value )
					throw new ArgumentOutOfRangeException( 
						"endlength", value, Resources.VALUEMUSTFIT2);
				this.m_endlength = value;
			}
		}
	}
	#endregion

}
