/*
 * Wraps a native monochrome pattern brush built from a table of bytes, with optional foreground
 * and background colours, and supplies a set of named tables as static properties. The constructor
 * and the Pattern, ForegroundColor and BackgroundColor setters all rebuild the native bitmap and
 * brush through UpdateHandle, and replacing Handle frees the previous bitmap. FillRectangle and
 * the private Fill helper paint with the device context's colours temporarily changed. When one
 * colour is Color.Transparent they draw in two passes (PatAnd then PatOr), otherwise in one pass,
 * and they restore the device context state afterwards. Ellipse, pie, polygon and region fills run
 * the base-class drawing inside Fill.
 */
using System;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	internal sealed class PatternBrush : Brush
	{
		#region Static Fields

		/// <summary>
		/// Each pattern property creates a new array on every get, so a caller can change the
		/// returned array without affecting other brushes or later reads. Every table here has 8
		/// rows of one byte each.
		/// </summary>
		public static byte[,] HorizontalPattern
		{
			get
			{
				return new byte[,]
				{
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 0 }
				};
			}
		}

		public static byte[,] VerticalPattern
		{
			get
			{
				return new byte[,]
				{
					{ 254 },
					{ 254 },
					{ 254 },
					{ 254 },
					{ 254 },
					{ 254 },
					{ 254 },
					{ 254 }
				};
			}
		}

		public static byte[,] ForwordDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 191 },
					{ 223 },
					{ 239 },
					{ 247 },
					{ 251 },
					{ 253 },
					{ 254 }
				};
			}
		}

		public static byte[,] BackwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 254 },
					{ 253 },
					{ 251 },
					{ 247 },
					{ 239 },
					{ 223 },
					{ 191 },
					{ 127 }
				};
			}
		}

		public static byte[,] LargeGridPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 0 },
					{ 247 },
					{ 247 },
					{ 247 },
					{ 247 },
					{ 247 },
					{ 247 },
					{ 247 }
				};
			}
		}

		public static byte[,] DiagonalCrossPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 63 },
					{ 63 },
					{ 222 },
					{ 237 },
					{ 243 },
					{ 243 },
					{ 237 },
					{ 222 }
				};
			}
		}

		public static byte[,] Percent5Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 247 },
					{ 255 },
					{ 255 },
					{ 255 }
				};
			}
		}

		public static byte[,] Percent10Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 255 },
					{ 247 },
					{ 255 },
					{ 127 },
					{ 255 },
					{ 247 },
					{ 255 }
				};
			}
		}

		public static byte[,] Percent20Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 119 },
					{ 255 },
					{ 221 },
					{ 255 },
					{ 119 },
					{ 255 },
					{ 221 },
					{ 255 }
				};
			}
		}

		public static byte[,] Percent25Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 119 },
					{ 221 },
					{ 119 },
					{ 221 },
					{ 119 },
					{ 221 },
					{ 119 },
					{ 221 }
				};
			}
		}

		public static byte[,] Percent30Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 119 },
					{ 170 },
					{ 221 },
					{ 170 },
					{ 119 },
					{ 170 },
					{ 221 },
					{ 170 }
				};
			}
		}

		public static byte[,] Percent40Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 85 },
					{ 171 },
					{ 85 },
					{ 170 },
					{ 85 },
					{ 186 },
					{ 85 },
					{ 170 }
				};
			}
		}

		public static byte[,] Percent50Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 85 },
					{ 170 },
					{ 85 },
					{ 170 },
					{ 85 },
					{ 170 },
					{ 85 },
					{ 170 }
				};
			}
		}

		public static byte[,] Percent60Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 85 },
					{ 68 },
					{ 85 },
					{ 136 },
					{ 85 },
					{ 68 },
					{ 85 },
					{ 136 }
				};
			}
		}

		public static byte[,] Percent70Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 17 },
					{ 68 },
					{ 17 },
					{ 68 },
					{ 17 },
					{ 68 },
					{ 17 },
					{ 68 }
				};
			}
		}

		public static byte[,] Percent75Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 17 },
					{ 0 },
					{ 68 },
					{ 0 },
					{ 17 },
					{ 0 },
					{ 68 },
					{ 0 }
				};
			}
		}

		public static byte[,] Percent80Pattern
		{
			get
			{
				return new byte[,] 
				{
					{ 16 },
					{ 0 },
					{ 1 },
					{ 0 },
					{ 16 },
					{ 0 },
					{ 1 },
					{ 0 }
				};
			}
		}

		public static byte[,] Percent90Pattern
		{
			get
			{
				// Only two rows are set here. The other entries stay zero from array creation.
				byte[,] pattern = new byte[8, 1];
				pattern[0, 0] = 16;
				pattern[4, 0] = 1;

				return pattern;
			}
		}

		public static byte[,] LightDownwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 119 },
					{ 187 },
					{ 221 },
					{ 238 },
					{ 119 },
					{ 187 },
					{ 221 },
					{ 238 }
				};
			}
		}

		public static byte[,] LightUpwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 119 },
					{ 238 },
					{ 221 },
					{ 187 },
					{ 119 },
					{ 238 },
					{ 221 },
					{ 187 }
				};
			}
		}

		public static byte[,] DarkDownwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 51 },
					{ 153 },
					{ 204 },
					{ 102 },
					{ 51 },
					{ 153 },
					{ 204 },
					{ 102 }
				};
			}
		}

		public static byte[,] DarkUpwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 51 },
					{ 102 },
					{ 204 },
					{ 153 },
					{ 51 },
					{ 102 },
					{ 204 },
					{ 153 }
				};
			}
		}

		public static byte[,] WideDownwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 31 },
					{ 143 },
					{ 199 },
					{ 227 },
					{ 241 },
					{ 248 },
					{ 124 },
					{ 62 }
				};
			}
		}

		public static byte[,] WideUpwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 31 },
					{ 62 },
					{ 124 },
					{ 248 },
					{ 241 },
					{ 227 },
					{ 199 },
					{ 143 }
				};
			}
		}

		public static byte[,] LightVerticalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 119 },
					{ 119 },
					{ 119 },
					{ 119 },
					{ 119 },
					{ 119 },
					{ 119 },
					{ 119 }
				};
			}
		}

		public static byte[,] LightHorizontalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 0 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 0 },
					{ 255 },
					{ 255 },
					{ 255 }
				};
			}
		}

		public static byte[,] NarrowVerticalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 85 },
					{ 85 },
					{ 85 },
					{ 85 },
					{ 85 },
					{ 85 },
					{ 85 },
					{ 85 }
				};
			}
		}

		public static byte[,] NarrowHorizontalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 0 },
					{ 255 },
					{ 0 },
					{ 255 },
					{ 0 },
					{ 255 },
					{ 0 },
					{ 255 }
				};
			}
		}

		public static byte[,] DarkVerticalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 51 },
					{ 51 },
					{ 51 },
					{ 51 },
					{ 51 },
					{ 51 },
					{ 51 },
					{ 51 }
				};
			}
		}

		public static byte[,] DarkHorizontalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 0 },
					{ 0 },
					{ 255 },
					{ 255 },
					{ 0 },
					{ 0 },
					{ 255 },
					{ 255 }
				};
			}
		}

		public static byte[,] DashedDownwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 119 },
					{ 187 },
					{ 221 },
					{ 238 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 }
				};
			}
		}

		public static byte[,] DashedUpwardDiagonalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 238 },
					{ 221 },
					{ 187 },
					{ 119 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 }
				};
			}
		}

		public static byte[,] DashedHorizontalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 15 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 240 },
					{ 255 },
					{ 255 },
					{ 255 }
				};
			}
		}

		public static byte[,] DashedVerticalPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 127 },
					{ 127 },
					{ 127 },
					{ 247 },
					{ 247 },
					{ 247 },
					{ 247 }
				};
			}
		}

		public static byte[,] SmallConfettiPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 239 },
					{ 253 },
					{ 191 },
					{ 251 },
					{ 223 },
					{ 254 },
					{ 247 }
				};
			}
		}

		public static byte[,] LargeConfettiPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 63 },
					{ 39 },
					{ 228 },
					{ 252 },
					{ 207 },
					{ 78 },
					{ 114 },
					{ 243 }
				};
			}
		}

		public static byte[,] ZigZagPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 123 },
					{ 183 },
					{ 207 },
					{ 252 },
					{ 123 },
					{ 183 },
					{ 207 },
					{ 252 }
				};
			}
		}

		public static byte[,] WavePattern
		{
			get
			{
				return new byte[,] 
				{
					{ 109 },
					{ 159 },
					{ 255 },
					{ 243 },
					{ 109 },
					{ 159 },
					{ 255 },
					{ 243 }
				};
			}
		}

		public static byte[,] DiagonalBrickPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 63 },
					{ 127 },
					{ 254 },
					{ 253 },
					{ 251 },
					{ 243 },
					{ 237 },
					{ 222 }
				};
			}
		}

		public static byte[,] HorizontalBrickPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 0 },
					{ 247 },
					{ 247 },
					{ 247 },
					{ 0 },
					{ 127 },
					{ 127 },
					{ 127 }
				};
			}
		}

		public static byte[,] WeavePattern
		{
			get
			{
				return new byte[,] 
				{
					{ 119 },
					{ 235 },
					{ 221 },
					{ 174 },
					{ 119 },
					{ 171 },
					{ 221 },
					{ 186 }
				};
			}
		}

		public static byte[,] PlaidPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 127 },
					{ 127 },
					{ 127 },
					{ 85 },
					{ 85 },
					{ 85 },
					{ 85 }
				};
			}
		}

		public static byte[,] DivotPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 191 },
					{ 127 },
					{ 191 },
					{ 255 },
					{ 247 },
					{ 251 },
					{ 247 },
					{ 255 }
				};
			}
		}

		public static byte[,] DottedGridPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 85 },
					{ 255 },
					{ 127 },
					{ 255 },
					{ 127 },
					{ 255 },
					{ 127 },
					{ 255 }
				};
			}
		}

		public static byte[,] DottedDiamondPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 255 },
					{ 221 },
					{ 255 },
					{ 247 },
					{ 255 },
					{ 221 },
					{ 255 }
				};
			}
		}

		public static byte[,] ShinglePattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 127 },
					{ 126 },
					{ 189 },
					{ 219 },
					{ 231 },
					{ 153 },
					{ 254 }
				};
			}
		}

		public static byte[,] TrellisPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 0 },
					{ 51 },
					{ 0 },
					{ 204 },
					{ 0 },
					{ 51 },
					{ 0 },
					{ 204 }
				};
			}
		}

		public static byte[,] SpherePattern
		{
			get
			{
				return new byte[,] 
				{
					{ 136 },
					{ 103 },
					{ 7 },
					{ 7 },
					{ 136 },
					{ 118 },
					{ 112 },
					{ 112 }
				};
			}
		}

		public static byte[,] SmallGridPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 0 },
					{ 119 },
					{ 119 },
					{ 119 },
					{ 0 },
					{ 119 },
					{ 119 },
					{ 119 }
				};
			}
		}

		public static byte[,] SmallCheckerBoardPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 51 },
					{ 51 },
					{ 204 },
					{ 204 },
					{ 51 },
					{ 51 },
					{ 204 },
					{ 204 }
				};
			}
		}

		public static byte[,] LargeCheckerBoardPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 15 },
					{ 15 },
					{ 15 },
					{ 15 },
					{ 240 },
					{ 240 },
					{ 240 },
					{ 240 }
				};
			}
		}

		public static byte[,] OutlinedDiamondPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 190 },
					{ 221 },
					{ 235 },
					{ 247 },
					{ 235 },
					{ 221 },
					{ 190 }
				};
			}
		}

		public static byte[,] SolidDiamondPattern
		{
			get
			{
				return new byte[,] 
				{
					{ 127 },
					{ 227 },
					{ 28 },
					{ 8 },
					{ 28 },
					{ 62 },
					{ 127 },
					{ 255 }
				};
			}
		}

		/// <summary>
		/// Used by CreateHandle in place of a null or empty pattern.
		/// </summary>
		internal static byte[,] HollowPattern
		{
			get
			{
				return new byte[,]
				{
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 },
					{ 255 }
				};
			}
		}

		#endregion

		/// <summary>
		/// Indexed [row, byte within row], with eight pixels to each byte.
		/// </summary>
		byte[,] _pattern;
		Color _backgroundColor;
		Color _foregroundColor;
		/// <summary>
		/// The native bitmap behind the current brush handle. This object owns it and deletes it
		/// when Handle is replaced or on Dispose.
		/// </summary>
		IntPtr _patternBitmapHandle = IntPtr.Zero;

		/// <summary>
		/// Color.Empty for either colour means the fill code leaves the device context's current
		/// colour in use.
		/// </summary>
		public PatternBrush(byte[,] pattern)
			: this(pattern, Color.Empty)
		{
		}

		public PatternBrush(byte[,] pattern, Color foregroundColor)
			: this(pattern, foregroundColor, Color.Empty)
		{
		}

		/// <summary>
		/// The native brush is created right away, so construction throws SystemErrorException if
		/// the bitmap or brush cannot be made.
		/// </summary>
		public PatternBrush(byte[,] pattern, Color foregroundColor, Color backgroundColor)
		{
			_pattern = pattern;
			_foregroundColor = foregroundColor;
			_backgroundColor = backgroundColor;

			UpdateHandle();
		}

		public Color BackgroundColor
		{
			get
			{
				return _backgroundColor;
			}
			set
			{
				// Setting an equal value skips rebuilding the native objects.
				if (_backgroundColor == value)
					return;

				_backgroundColor = value;
				UpdateHandle();
			}
		}

		public Color ForegroundColor
		{
			get
			{
				return _foregroundColor;
			}
			set
			{
				if (_foregroundColor == value)
					return;

				_foregroundColor = value;
				UpdateHandle();
			}
		}

		public byte[,] Pattern
		{
			get
			{
				return _pattern;
			}
			set
			{
				// Patterns are compared by reference. Assigning the same array again after
				// changing it in place does not rebuild the brush.
				if (_pattern == value)
					return;

				_pattern = value;
				UpdateHandle();
			}
		}

		public override IntPtr Handle
		{
			get
			{
				return base.Handle;
			}
			// The base handle is replaced first, and then the bitmap that backed the previous
			// brush is deleted.
			protected set
			{
				base.Handle = value;

				if (_patternBitmapHandle != IntPtr.Zero)
				{
					UnsafeNativeMethods.DeleteObject(_patternBitmapHandle);
					_patternBitmapHandle = IntPtr.Zero;
				}
			}
		}

		private void UpdateHandle()
		{
			IntPtr patternBitmapHandle;
			// The order matters. The Handle setter deletes whatever _patternBitmapHandle holds,
			// which at that point is still the old bitmap. Storing the new bitmap before this line
			// would make the setter delete it and leak the old one.
			Handle = CreateHandle(out patternBitmapHandle);

			_patternBitmapHandle = patternBitmapHandle;
		}

		private IntPtr CreateHandle(out IntPtr patternBitmapHandle)
		{
			// A null or empty pattern falls back to HollowPattern, so a brush always exists.
			byte[,] pattern = (_pattern == null || _pattern.Length == 0 ? HollowPattern : _pattern);

			// Width is counted in bytes per row, and height in rows.
			int width = pattern.GetLength(1);
			int height = pattern.GetLength(0);
			// CreateBitmap expects each monochrome scan line to be padded to a multiple of 16
			// bits. A row with an odd number of bytes therefore gets one extra zero byte.
			bool requirePaddingByte = ((width % 2) != 0);

			// For example, an 8-by-1 table is odd in width, so it gets 8 + 8 = 16 bytes, with each
			// row taking two bytes.
			byte[] data = new byte[pattern.Length + (requirePaddingByte ? height : 0)];

			for (int i = 0, j = 0; i < height; i++)
			{
				for (int k = 0; k < width; k++)
					data[j + k] = pattern[i, k];

				// Moves to the next row's start, skipping the padding byte when there is one.
				j += width + (requirePaddingByte ? 1 : 0);
			}

			// One plane at one bit per pixel gives a monochrome bitmap that is width*8 pixels
			// wide. For the 8-by-1 tables this is 8 by 8 pixels.
			patternBitmapHandle = UnsafeNativeMethods.CreateBitmap(width * 8, height, 1, 1, data);

			if (patternBitmapHandle == IntPtr.Zero)
				throw new SystemErrorException();

			IntPtr brushHandle = UnsafeNativeMethods.CreatePatternBrush(patternBitmapHandle);

			if (brushHandle == IntPtr.Zero)
				throw new SystemErrorException();

			return brushHandle;
		}

		protected override void Dispose(bool disposing)
		{
			// The base class is disposed first, and then the pattern bitmap, which this class
			// owns, is deleted.
			base.Dispose(disposing);

			if (_patternBitmapHandle != IntPtr.Zero)
			{
				UnsafeNativeMethods.DeleteObject(_patternBitmapHandle);
				_patternBitmapHandle = IntPtr.Zero;
			}
		}

		public override object Clone()
		{
			// The clone gets its own native bitmap and brush but shares the same pattern array.
			return new PatternBrush(_pattern, _foregroundColor, _backgroundColor);
		}

		internal override void FillRectangle(DeviceContext deviceContext, Rectangle rectangle)
		{
			// Only Color.Transparent itself matches here, because System.Drawing colour equality
			// also compares the known-colour identity. When both colours are transparent, nothing
			// is drawn.
			if (ForegroundColor == Color.Transparent && BackgroundColor == Color.Transparent)
				return;

			IntPtr oldBrush;
			Color oldForeColor;
			Color oldBackColor;

			// With a transparent foreground, only the background pixels should change. In the
			// PatAnd pass, white on foreground pixels leaves the destination as it was, and black
			// clears the background pixels. The PatOr pass below then uses black on foreground
			// pixels, which again leaves them as they were, and ORs the background colour into the
			// cleared pixels.
			if (ForegroundColor == Color.Transparent)
			{
				oldBrush = deviceContext.SelectObject(Handle);
				oldForeColor = deviceContext.SetForegroundColor(Color.White);
				oldBackColor = deviceContext.SetBackgroundColor(Color.Black);
				deviceContext.FillRectangle(rectangle, RasterOperationCode.PatAnd);
				deviceContext.SetForegroundColor(Color.Black);

				// With an Empty background, the device context's previous background colour is
				// used for the painted pixels.
				if (BackgroundColor != Color.Empty)
					deviceContext.SetBackgroundColor(BackgroundColor);
				else
					deviceContext.SetBackgroundColor(oldBackColor);

				deviceContext.FillRectangle(rectangle, RasterOperationCode.PatOr);
				deviceContext.ForegroundColor = oldForeColor;

				// When BackgroundColor is Empty, the line above already put the saved colour back,
				// so an explicit restore is only needed otherwise.
				if (BackgroundColor != Color.Empty)
					deviceContext.BackgroundColor = oldBackColor;

				deviceContext.SelectObject(oldBrush);
			}
			else if (BackgroundColor == Color.Transparent)
			{
				// This is the mirror case with a transparent background. The PatAnd pass clears
				// the foreground pixels to black and leaves the background pixels alone. The PatOr
				// pass then ORs the foreground colour into them, while black leaves the background
				// pixels unchanged.
				oldBrush = deviceContext.SelectObject(Handle);
				oldForeColor = deviceContext.SetForegroundColor(Color.Black);
				oldBackColor = deviceContext.SetBackgroundColor(Color.White);
				deviceContext.FillRectangle(rectangle, RasterOperationCode.PatAnd);

				if (ForegroundColor != Color.Empty)
					deviceContext.SetForegroundColor(ForegroundColor);
				else
					deviceContext.SetForegroundColor(oldForeColor);

				// Black ORed into the background pixels keeps the destination visible there.
				deviceContext.SetBackgroundColor(Color.Black);
				deviceContext.FillRectangle(rectangle, RasterOperationCode.PatOr);

				// When ForegroundColor is Empty, the saved colour was already set back above.
				if (ForegroundColor != Color.Empty)
					deviceContext.ForegroundColor = oldForeColor;

				deviceContext.BackgroundColor = oldBackColor;
				deviceContext.SelectObject(oldBrush);
			}
			else
			{
				// Despite their names, these hold the values returned by the setters, and those
				// values are written back after drawing. A colour left Empty is not touched before
				// or after.
				Color newForeColor = Color.Empty;
				Color newBackColor = Color.Empty;

				if (ForegroundColor != Color.Empty)
					newForeColor = deviceContext.SetForegroundColor(ForegroundColor);

				if (BackgroundColor != Color.Empty)
					newBackColor = deviceContext.SetBackgroundColor(BackgroundColor);

				oldBrush = deviceContext.SelectObject(Handle);
				// A single PatCopy pass paints both foreground and background pixels over the
				// destination.
				deviceContext.FillRectangle(rectangle, RasterOperationCode.PatCopy);
				deviceContext.SelectObject(oldBrush);

				if (ForegroundColor != Color.Empty)
					deviceContext.ForegroundColor = newForeColor;

				if (BackgroundColor != Color.Empty)
					deviceContext.BackgroundColor = newBackColor;
			}
		}

		/// <summary>
		/// Follows the same colour logic as FillRectangle for shapes whose drawing routine takes no
		/// raster operation argument. The operation is set as the device context's mode around each
		/// pass, and the action is run twice in the transparent cases.
		/// </summary>
		private void Fill(DeviceContext deviceContext, FillAction action)
		{
			if (ForegroundColor == Color.Transparent && BackgroundColor == Color.Transparent)
				return;

			if (ForegroundColor == Color.Transparent)
			{
				Color oldForeColor = deviceContext.SetForegroundColor(Color.White);
				Color oldBackColor = deviceContext.SetBackgroundColor(Color.Black);
				// The previous mode is kept so it can be restored once both passes are done.
				RasterOperationCode oldROP = deviceContext.SetRasterOperationCode(RasterOperationCode.PatAnd);
				action();
				deviceContext.SetForegroundColor(Color.Black);

				if (BackgroundColor != Color.Empty)
					deviceContext.SetBackgroundColor(BackgroundColor);
				else
					deviceContext.SetBackgroundColor(oldBackColor);

				deviceContext.SetRasterOperationCode(RasterOperationCode.PatOr);
				action();

				deviceContext.ForegroundColor = oldForeColor;

				if (BackgroundColor != Color.Empty)
					deviceContext.BackgroundColor = oldBackColor;

				// The raster operation mode is restored last, after the colours.
				deviceContext.RasterOperationCode = oldROP;
			}
			else if (BackgroundColor == Color.Transparent)
			{
				// As in FillRectangle, the foreground is set to black in this AND pass. With an
				// Empty foreground, the value saved here is still the previous colour, so
				// restoring it later stays consistent.
				Color oldForeColor = deviceContext.SetForegroundColor(Color.Black);
				Color oldBackColor = deviceContext.SetBackgroundColor(Color.White);
				RasterOperationCode oldROP = deviceContext.SetRasterOperationCode(RasterOperationCode.PatAnd);
				action();

				if (ForegroundColor != Color.Empty)
					deviceContext.SetForegroundColor(ForegroundColor);
				else
					deviceContext.SetForegroundColor(oldForeColor);

				deviceContext.SetBackgroundColor(Color.Black);
				deviceContext.SetRasterOperationCode(RasterOperationCode.PatOr);
				action();

				if (ForegroundColor != Color.Empty)
					deviceContext.ForegroundColor = oldForeColor;

				deviceContext.BackgroundColor = oldBackColor;
				deviceContext.RasterOperationCode = oldROP;
			}
			else
			{
				Color newForeColor = Color.Empty;
				Color newBackColor = Color.Empty;

				if (ForegroundColor != Color.Empty)
					newForeColor = deviceContext.SetForegroundColor(ForegroundColor);

				if (BackgroundColor != Color.Empty)
					newBackColor = deviceContext.SetBackgroundColor(BackgroundColor);

				// With no transparent colour, the shape is drawn once under whatever raster
				// operation the device context already has.
				action();

				if (ForegroundColor != Color.Empty)
					deviceContext.ForegroundColor = newForeColor;

				if (BackgroundColor != Color.Empty)
					deviceContext.BackgroundColor = newBackColor;
			}
		}

		internal override void FillEllipse(DeviceContext deviceContext, Rectangle rectangle)
		{
			// Each shape fill hands Fill a delegate around the base-class drawing, so the colour
			// and mode setup stays in one place.
			Fill(deviceContext, delegate() { BaseFillEllipseWrappper(deviceContext, rectangle); });
		}

		internal override void FillPie(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle)
		{
			Fill(deviceContext, delegate() { BaseFillPieWrapper(deviceContext, rectangle, startAngle, sweepAngle); });
		}

		internal override void FillPolygon(DeviceContext deviceContext, Point[] points)
		{
			Fill(deviceContext, delegate() { BaseFillPolygonWrapper(deviceContext, points); });
		}

		internal override void FillRegion(DeviceContext deviceContext, Region region)
		{
			Fill(deviceContext, delegate() { BaseFillRegionWrapper(deviceContext, region); });
		}

		/// <summary>
		/// The delegate takes no parameters. Each call site captures its own arguments in the
		/// anonymous method.
		/// </summary>
		private delegate void FillAction();

		/// <summary>
		/// These private wrappers give the anonymous delegates a way to reach the base-class fills.
		/// </summary>
		private void BaseFillRegionWrapper(DeviceContext deviceContext, Region region)
		{
			base.FillRegion(deviceContext, region);
		}

		private void BaseFillEllipseWrappper(DeviceContext deviceContext, Rectangle rectangle)
		{
			base.FillEllipse(deviceContext, rectangle);
		}

		private void BaseFillPolygonWrapper(DeviceContext deviceContext, Point[] points)
		{
			base.FillPolygon(deviceContext, points);
		}

		private void BaseFillPieWrapper(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle)
		{
			base.FillPie(deviceContext, rectangle, startAngle, sweepAngle);
		}
	}
}
