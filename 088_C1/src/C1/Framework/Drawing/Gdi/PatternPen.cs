/*
 * Keeps one GDI geometric pen whose dashes follow a caller-given array of lengths, with its own
 * color, width, end cap and join. The constructor, and every setter that receives a new value,
 * rebuild the native pen through CreatePatternPen and store it in the base Handle. The static
 * properties supply ready-made pattern arrays to pass in.
 */
using System;
using System.Drawing;
using C1.Framework.Drawing.Gdi.DeviceContexts;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Represents a pattern pen based on Gdi32.dll methods.
	/// </summary>
	internal sealed class PatternPen : C1.Framework.Drawing.Gdi.Pen
	{
		#region Fields

		private Color m_color;
		private int m_width;
		private DashCap m_cap;
		private LineJoin m_join;
		/// <summary>
		/// Held by reference, not copied. A caller that changes the array's elements after handing
		/// it in changes what the next rebuild uses.
		/// </summary>
		private int[] m_pattern;

		#endregion

		#region Predefined Pattern

		/// <summary>
		/// Entries alternate dash and gap lengths, so {3, 1, 1, 1} draws a dash of 3, a gap of 1, a
		/// dot of 1 and a gap of 1, then repeats. Each getter returns a new array, so a caller may
		/// change it without affecting later reads.
		/// </summary>
		public static int[] SolidPattern
		{
			get
			{
				return new int[] {1, 0};
			}
		}

		public static int[] DashPattern
		{
			get
			{
				return new int[] {3, 1};
			}
		}

		public static int[] DotPattern
		{
			get
			{
				return new int[] {1, 1};
			}
		}

		public static int[] DashDotPattern
		{
			get
			{
				return new int[] {3, 1, 1, 1};
			}
		}

		public static int[] DashDotDotPattern
		{
			get
			{
				return new int[] {3, 1, 1, 1, 1, 1};
			}
		}

		public static int[] DashD9S3Pattern
		{
			get
			{
				return new int[] {9, 3};
			}
		}

		/// <summary>
		/// Holds the same values as DashPattern.
		/// </summary>
		public static int[] DashD3S1Pattern
		{
			get
			{
				return new int[] {3, 1};
			}
		}

		public static int[] DashD9S3D3S3Pattern
		{
			get
			{
				return new int[] {9, 3, 3, 3};
			}
		}

		public static int[] DashD3S3D3S3D9S3Pattern
		{
			get
			{
				return new int[] {3, 3, 3, 3, 9, 3};
			}
		}

		#endregion

		#region Ctors

		/// <summary>
		/// Unlike DashPen, this shorter constructor defaults the width to 0.
		/// </summary>
		public PatternPen(int[] pattern, Color color) : this(pattern, color, 0, DashCap.Flat, LineJoin.Bevel)
		{
		}

		public PatternPen(int[] pattern, Color color, int width) : this(pattern, color, width, DashCap.Flat, LineJoin.Bevel)
		{
		}

		public PatternPen(int[] pattern, Color color, int width, DashCap cap, LineJoin join)
		{
			m_pattern = pattern;
			m_color = color;
			m_width = width;
			m_cap = cap;
			m_join = join;
			base.Handle = CreatePatternPen();
		}

		#endregion

		#region Public Methods

		public Color Color
		{
			get
			{
				return m_color;
			}
			set 
			{
				if (m_color != value)
				{
					m_color = value;
					base.Handle = CreatePatternPen();
				}
			}
		}

		public int Width
		{
			get
			{
				return m_width;
			}
			set
			{
				if (m_width != value)
				{
					m_width = value;
					base.Handle = CreatePatternPen();
				}
			}
		}

		public DashCap Cap
		{
			get
			{
				return m_cap;
			}
			set
			{
				if (!EnumHelper.IsValid((int)value, (int)DashCap.Flat, (int)DashCap.Square))
				{
					throw new ArgumentException();
				}
				if (m_cap != value)
				{
					m_cap = value;
					base.Handle = CreatePatternPen();
				}
			}
		}

		public LineJoin Join
		{
			get
			{
				return m_join;
			}
			set
			{
				if (!EnumHelper.IsValid((int)value, (int)LineJoin.Miter, (int)LineJoin.Round))
				{
					throw new ArgumentException();
				}
				if (m_join != value)
				{
					m_join = value;
					base.Handle = CreatePatternPen();
				}
			}
		}

		public int[] Pattern
		{
			get
			{
				return m_pattern;
			}
			set
			{
				// Only the array reference is compared. Reassigning the same array after editing
				// it keeps the old native pen, while a new array with equal values still triggers
				// a rebuild.
				if (m_pattern != value)
				{
					m_pattern = value;
					base.Handle = CreatePatternPen();
				}
			}
		}

		#endregion

		#region Helper Methods

		private IntPtr CreatePatternPen()
		{
			int lineCap = (int)PenStyle.PS_ENDCAP_FLAT;
			switch (this.Cap)
			{
				case DashCap.Round:
					lineCap = (int)PenStyle.PS_ENDCAP_ROUND;
					break;
				case DashCap.Square:
					lineCap = (int)PenStyle.PS_ENDCAP_SQUARE;
					break;
			}

			int lineJoin = (int)PenStyle.PS_JOIN_BEVEL;
			switch (this.Join)
			{
				case LineJoin.Miter:
					lineJoin = (int)PenStyle.PS_JOIN_MITER;
					break;
				case LineJoin.Round:
					lineJoin = (int)PenStyle.PS_JOIN_ROUND;
					break;
			}
			NativeTypes.LOGBRUSH logbrush = new NativeTypes.LOGBRUSH();
			logbrush.lbColor = ColorTranslator.ToWin32(this.Color);
			// A null pattern is passed with a count of 0.
			IntPtr handle = NativeMethods.ExtCreatePen((int)PenStyle.PS_GEOMETRIC | (int)PenStyle.PS_USERSTYLE | lineCap | lineJoin, this.Width, ref logbrush, m_pattern == null ? 0 : m_pattern.Length, m_pattern);
			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}
			return handle;
		}
		#endregion

		/// <summary>
		/// Clone the current pen
		/// </summary>
		/// <returns>a copy of the current pen</returns>
		public override Object Clone()
		{
			// The clone gets its own native pen but shares the same pattern array with this pen.
			return new PatternPen(this.Pattern, this.Color, this.Width, this.Cap, this.Join);
		}
	}
}
