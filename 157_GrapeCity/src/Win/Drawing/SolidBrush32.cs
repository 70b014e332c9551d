/*
 * Wraps a GDI solid brush for a Color. Color.Transparent maps to stock object 5 instead of a
 * created brush, and any other color gets a new brush built from its Win32 color value. The Color
 * setter replaces the native handle only when the color actually changes, and Clone always throws.
 */
namespace GrapeCity.Win.Drawing {

	using System;
	using System.Drawing;
	using System.ComponentModel;

	
	internal sealed class SolidBrush32: GdiBase{
		/// ----------------------------------------------------------------------------------------
		Color _color;
		
		/// ----------------------------------------------------------------------------------------
		public SolidBrush32():  this(Color.Black) {}
		
		/// ----------------------------------------------------------------------------------------
		public SolidBrush32(Color color) {
			this._color = color;
			if (color == Color.Transparent)
				this.SetNative(Gdi32.GetStockObject(5));
			else
				this.SetNative(Gdi32.CreateSolidBrush(ColorTranslator.ToWin32(color)));
		}
		
		/// ----------------------------------------------------------------------------------------
		public Color Color {
			get {
				return this._color;
			}
			set {
				// Assigning the current color again keeps the existing handle instead of creating
				// another brush.
				if (this._color != value) {
					this._color = value;
					if (value == Color.Transparent)
						this.SetNative(Gdi32.GetStockObject(5));
					else
						this.SetNative(Gdi32.CreateSolidBrush(ColorTranslator.ToWin32(value)));
				}
			}
		}

		/// ----------------------------------------------------------------------------------------
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override object Clone() {
			// Hidden from the editor and always throws, so a copy has to be made by passing Color
			// to the constructor.
			throw new NotSupportedException();
		}
	}
}
