/*
 * Keeps one GDI geometric pen with a built-in dash style, width, end cap and join, and rebuilds it
 * whenever one of those settings changes. The constructor and each setter store the new value,
 * then call CreateDashPen, which reads the settings back through the properties and hands the
 * result to the base Handle. A setter that gets the value already held does nothing.
 */
using System;
using System.Drawing;
using C1.Framework.Drawing.Gdi.DeviceContexts;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Represents a dash pen based on Gdi32.dll methods.
	/// </summary>
	internal sealed class DashPen : C1.Framework.Drawing.Gdi.Pen
	{
		#region Fields

		private Color m_color;
		private int m_width;
		private DashCap m_cap;
		private LineJoin m_join;
		private DashStyle m_dashStyle;

		#endregion

		#region Ctors

		/// <summary>
		/// The shorter constructors default to a width of 1, flat caps and bevel joins.
		/// </summary>
		public DashPen(DashStyle dashStyle, Color color) : this(dashStyle, color, 1, DashCap.Flat, LineJoin.Bevel)
		{
		}

		public DashPen(DashStyle dashStyle, Color color, int width) : this(dashStyle, color, width, DashCap.Flat, LineJoin.Bevel)
		{
		}

		public DashPen(DashStyle dashStyle, Color color, int width, DashCap cap, LineJoin join)
		{
			m_dashStyle = dashStyle;
			m_color = color;
			m_width = width;
			m_cap = cap;
			m_join = join;
			base.Handle = CreateDashPen();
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
					base.Handle = CreateDashPen();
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
					base.Handle = CreateDashPen();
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
				// The value must lie in the range from Flat to Square. Color and Width take any
				// value, and the constructor checks none of its arguments.
				if (!EnumHelper.IsValid((int)value, (int)DashCap.Flat, (int)DashCap.Square))
				{
					throw new ArgumentException();
				}
				if (m_cap != value)
				{
					m_cap = value;
					base.Handle = CreateDashPen();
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
					base.Handle = CreateDashPen();
				}
			}
		}

		public DashStyle DashStyle
		{
			get
			{
				return m_dashStyle;
			}
			set
			{
				if (!EnumHelper.IsValid((int)value, (int)DashStyle.Solid, (int)DashStyle.DashDot1))
				{
					throw new ArgumentException();
				}
				if (m_dashStyle != value)
				{
					m_dashStyle = value;
					base.Handle = CreateDashPen();
				}
			}
		}

		#endregion

		#region Helper Methods

		private IntPtr CreateDashPen()
		{
			NativeTypes.LOGBRUSH logbrush = new NativeTypes.LOGBRUSH();
			logbrush.lbColor = ColorTranslator.ToWin32(this.Color);

			// A cap other than Round or Square falls back to flat, and a join other than Miter or
			// Round falls back to bevel.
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
			// DashStyle is OR-ed in unchanged, so its numeric values have to be GDI pen-style
			// codes. A style count of zero with a null array means no user-defined dash pattern.
			IntPtr handle = NativeMethods.ExtCreatePen((int)PenStyle.PS_GEOMETRIC | (int)this.DashStyle | lineCap | lineJoin, this.Width, ref logbrush, 0, null);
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
			// The copy gets its own native pen rather than sharing this one's handle.
			return new DashPen(this.DashStyle, this.Color, this.Width, this.Cap, this.Join);
		}
	}
}
