/*
 * Wraps a GDI font handle together with the LOGFONT it was created from, so a font can be built
 * from a System.Drawing.Font, a name and size, an existing HFONT or a LOGFONT, and converted back
 * to a System.Drawing.Font. Every constructor follows the same path: obtain a LOGFONT, create a
 * new handle from it with CreateFontIndirect, pass that handle to SetNative and keep the LOGFONT
 * in _logFont. The read-only properties then decode _logFont. Zoom and ToBold read the LOGFONT
 * back from the native handle, change it and build a new instance. Serialization stores and
 * restores only the LOGFONT.
 */
namespace GrapeCity.Win.Drawing {

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Runtime.Serialization;

	
	[Serializable]
	[TypeConverter(typeof(Font32Converter))]
	internal sealed class Font32: GdiBase, ISerializable, Core.ICoreObject, IDisposable, ICloneable{
		/// <summary>
		/// Cached instance returned by ControlDefault, created on first access and shared by every
		/// later caller.
		/// </summary>
		private static Font32 _default = null;
		/// <summary>
		/// -1 means the screen value has not been queried yet; DPIs fills it once and reuses it
		/// afterwards.
		/// </summary>
		private static int _Dpis = -1;

		private GraphicsUnit _unit = GraphicsUnit.Point;
		private WindowMessageHelper.LOGFONT _logFont = new WindowMessageHelper.LOGFONT();
		/// <summary>
		/// Base style that Style combines with the flags derived from the LOGFONT.
		/// </summary>
		private FontStyle _fontStyle = FontStyle.Regular;

		/// ----------------------------------------------------------------------------------------
		private Font32(SerializationInfo info, StreamingContext context) {
			// Rebuilds the native font from the LOGFONT that GetObjectData stored under the same
			// key, so a deserialized instance owns a fresh handle.
			WindowMessageHelper.LOGFONT newvalue = (WindowMessageHelper.LOGFONT)info.GetValue("font32data",typeof(WindowMessageHelper.LOGFONT));
			this.SetNative(Gdi32.CreateFontIndirect(ref newvalue));
			this._logFont = newvalue;
		}
		
		/// ----------------------------------------------------------------------------------------
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			if(this.Handle == (IntPtr)0)
				info.AddValue("font32data","null");
			else
				info.AddValue("font32data", this._logFont, typeof(WindowMessageHelper.LOGFONT));
		}

		#region ICoreObject

		/// ----------------------------------------------------------------------------------------
		bool Core.ICoreObject.EqualsToValue(object value) {
			// Only an exact Font32 can match, and equality is the field-by-field value comparison
			// of the two LOGFONT structs, not a comparison of handles.
			if(value == null || value.GetType() != typeof(Font32))
				return false;
			return this._logFont.Equals(((Font32)value)._logFont);
		}

		#endregion


		#region public
		
		public static Font32 ControlDefault {
			get {
				if(_default == null)
					_default = new Font32(System.Windows.Forms.Control.DefaultFont);
				return _default;
			}
		}

		#endregion

		#region private

		/// ----------------------------------------------------------------------------------------
		private static int DPIs {
			get {
				if(_Dpis == -1) {
					// Queries index 88 of the whole-screen DC and releases the DC at once; the
					// result is the divisor used by Size and ToFont.
					IntPtr hdc = Gdi32.GetDC((IntPtr)0);
					Font32._Dpis = Gdi32.GetDeviceCaps(hdc, 88);
					Gdi32.ReleaseDC((IntPtr)0, hdc);
				}
				return _Dpis;
			}
		}
		
		/// ----------------------------------------------------------------------------------------
		private WindowMessageHelper.LOGFONT LogFont {
			get {
				return this._logFont;
			}
		}
		
		#endregion


		#region constructors

		public Font32(IntPtr hFont) {
			WindowMessageHelper.LOGFONT lf = new WindowMessageHelper.LOGFONT();
			// Copies the description of the given handle and creates a separate handle from it, so
			// this instance does not share the caller's handle.
			Gdi32.GetObject(hFont, Marshal.SizeOf(typeof(WindowMessageHelper.LOGFONT)), ref lf);
			this.SetNative(Gdi32.CreateFontIndirect(ref lf));
			this._logFont = lf;
		}


		/// ----------------------------------------------------------------------------------------
		public Font32(Font font) {
			// A null font falls back to the control default font; ToHfont yields a temporary
			// handle that is used only to read the LOGFONT and is deleted at the end.
			IntPtr hFont = (font != null ? font.ToHfont() : System.Windows.Forms.Control.DefaultFont.ToHfont());
			this._unit = (font != null ? font.Unit : System.Windows.Forms.Control.DefaultFont.Unit);
			
			WindowMessageHelper.LOGFONT lf = new WindowMessageHelper.LOGFONT();
			Gdi32.GetObject(hFont, Marshal.SizeOf(typeof(WindowMessageHelper.LOGFONT)), ref lf);
			this.SetNative(Gdi32.CreateFontIndirect(ref lf));
			this._logFont = lf;
			Gdi32.DeleteObject(hFont);
		}

		
		/// ----------------------------------------------------------------------------------------
		public Font32(WindowMessageHelper.LOGFONT lf) {
			this.SetNative(Gdi32.CreateFontIndirect(ref lf));
			this._logFont = lf;
		}
		

		/// ----------------------------------------------------------------------------------------
		public Font32(string name, float size): this(name, size, FontStyle.Regular, 0)  {}


		/// ----------------------------------------------------------------------------------------
		public Font32(string name, float size, FontStyle fontStyle, byte charSet) {
			// The size is always taken in points; the temporary Font and its HFONT are both
			// released once the LOGFONT has been copied.
			Font font = new Font(name, size, fontStyle, GraphicsUnit.Point, charSet);
			
			WindowMessageHelper.LOGFONT lf = new WindowMessageHelper.LOGFONT();
			IntPtr hFont = (font != null ? font.ToHfont() : System.Windows.Forms.Control.DefaultFont.ToHfont());
			Gdi32.GetObject(hFont, Marshal.SizeOf(typeof(WindowMessageHelper.LOGFONT)), ref lf);
			Gdi32.DeleteObject(hFont);
			this.SetNative(Gdi32.CreateFontIndirect(ref lf));
			this._logFont = lf;
			font.Dispose();
		}

		#endregion

		#region public properties

		/// ----------------------------------------------------------------------------------------
		public override object Clone() {
			return new Font32(this.Handle);
		}

		public String Name {
			get {
				return (this._logFont.lfFaceName);
			}
		}


		public FontStyle Style {
			get {
				FontStyle style = this._fontStyle;
				// A weight of 700 or heavier counts as bold, and each nonzero italic, underline or
				// strike-out byte adds the matching style.
				if(this._logFont.lfWeight >= 700)
					style |= FontStyle.Bold;
				if(this._logFont.lfItalic != 0)
					style |= FontStyle.Italic;
				if(this._logFont.lfUnderline != 0)
					style |= FontStyle.Underline;
				if(this._logFont.lfStrikeOut != 0)
					style |= FontStyle.Strikeout;
				return style;
			}
		}

		public Boolean Bold {
			get {
				return ( (this.Style & FontStyle.Bold) != 0);
			}
		}

		public Boolean Italic {
			get {
				return ( (this.Style & FontStyle.Italic) != 0);
			}
		}

		public Boolean Underline {
			get {
				return ( (this.Style & FontStyle.Underline) != 0);
			}
		}

		public Boolean Strikeout {
			get {
				return ( (this.Style & FontStyle.Strikeout) != 0);
			}
		}

		public Byte CharSet {
			get {
				return (this._logFont.lfCharSet);
			}
		}

		public Int32 Height {
			get {
				return (this._logFont.lfHeight);
			}
		}

		public Single Size {
			get {
				// Converts the absolute height to points: with DPIs at 96, an lfHeight of -16
				// gives 16*72/96 = 12.
				return ( (float)((int)Math.Abs(this._logFont.lfHeight) * 72) / (float)Font32.DPIs);
			}
		}


		public static System.Drawing.Font ToFont(Font32 font32) {
			float sizeInPoints = 0;	
			// Starts from the height in inches (absolute height over DPIs) and then scales it by a
			// per-unit factor; a unit absent from the switch, such as Inch, keeps the inch value.
			sizeInPoints = (float)Math.Abs(font32.LogFont.lfHeight) / (float)Font32.DPIs;

			switch(font32._unit) {
				case GraphicsUnit.Display:
					sizeInPoints *= (75f);
					break;
				case GraphicsUnit.Document:
					sizeInPoints *= (264f);
					break;
				case GraphicsUnit.Point:
					// Point example: an lfHeight of -16 with DPIs at 96 gives 16/96*72 = 12.
					sizeInPoints *= (72f);
					break;
				case GraphicsUnit.Millimeter:
					sizeInPoints *= (25.548388f);
					break;
				case GraphicsUnit.Pixel:
					sizeInPoints *= (99f);
					break;
				case GraphicsUnit.World:
					sizeInPoints *= (99f);
					break;
			}
			return new System.Drawing.Font(font32.LogFont.lfFaceName, sizeInPoints, font32.Style, font32._unit, font32.CharSet);
		}

		#endregion

		#region public

		/// ----------------------------------------------------------------------------------------
		public void ToLogFont(out WindowMessageHelper.LOGFONT lf) {
			lf = new WindowMessageHelper.LOGFONT();
			// Reads the LOGFONT back from the native handle rather than returning the cached
			// _logFont.
			Gdi32.GetObject(this.Handle, Marshal.SizeOf(typeof(WindowMessageHelper.LOGFONT)), ref lf);
		}
		
		/// ----------------------------------------------------------------------------------------
		public static Font32 ToBold(Font32 font) {
			// A font that is already bold is cloned, so the caller always receives a new instance.
			if(font.Bold)
				return (Font32)font.Clone();
			
			WindowMessageHelper.LOGFONT lf;
			font.ToLogFont(out lf);
			lf.lfWeight = 700;
			return Font32.FromLogFont(lf);
		}

		/// ----------------------------------------------------------------------------------------
		public static Font32 FromLogFont(WindowMessageHelper.LOGFONT lf) {
			return new Font32(lf);
		}


		/// ----------------------------------------------------------------------------------------
		public Font32 Zoom(float scale) {
			WindowMessageHelper.LOGFONT newlf;
			this.ToLogFont(out newlf);
			// The cast truncates toward zero and keeps the sign: -16 at scale 1.5 gives -24, and
			// at 1.1 gives -17.6, which becomes -17.
			newlf.lfHeight = (int)(newlf.lfHeight * scale);
			return Font32.FromLogFont(newlf);
		}

		/// ----------------------------------------------------------------------------------------
		public static implicit operator Font32(IntPtr hFont) {
			// Each implicit conversion builds a new instance with its own native handle.
			return new Font32(hFont);
		}

		/// ----------------------------------------------------------------------------------------
		public static implicit operator Font32(System.Drawing.Font font) {
			return new Font32(font);
		}
		
		#endregion
	}
}
