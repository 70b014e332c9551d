/*
 * Creates native GDI pen handles for solid and dashed lines and draws shapes with them on a
 * DrawTarget. GdiPenBase supplies the drawing methods, and SolidPen and DashedPen hold the pen
 * settings in fields. Each pen builds its handle through ExtCreatePen in the constructor, and
 * again whenever a setter receives a different value. A zero handle raises an exception. Clone
 * builds a new pen from the same settings, so the copy gets its own handle.
 */
using System;
using System.Drawing;
using CombineMode = System.Drawing.Drawing2D.CombineMode;
using CoordinateSpace = System.Drawing.Drawing2D.CoordinateSpace;
using DashCap = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DashCap;
using DashStyle = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DashStyle;
using LineJoin = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.LineJoin;
using Fraction = GrapeCity.Framework.Spread.InputMan.CellType.Mathematics.Fraction<int>;
using FloatMatrix = GrapeCity.Framework.Spread.InputMan.CellType.Mathematics.Matrix<float>;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;
using RangeValidator = GrapeCity.Framework.Spread.InputMan.CellType.EnumHelper;

/// <summary>
/// A GdiObject subclass whose only member is a Clone override, and that override always throws.
/// </summary>
internal sealed class NotImplementedStyle : GdiObject
{
	public override object Clone()
	{
		throw new Exception("The method or operation is not implemented.");
	}
}

/// <summary>
/// Every drawing method selects Handle into the target, draws, then selects back the object it
/// displaced, so the target's selection is left as it was found.
/// </summary>
internal abstract class GdiPenBase : GdiObject
{
	internal virtual void DrawLine(DrawTarget target, Point start, Point end)
	{
		nint oldPen = target.SelectObject(Handle);
		target.DrawLine(start, end);
		target.SelectObject(oldPen);
	}

	internal virtual void DrawBezier(DrawTarget target, Point start, Point control1, Point control2, Point end)
	{
		// Four points make one cubic segment: start, the two control points, then end.
		DrawBeziers(target, new Point[] { start, control1, control2, end });
	}

	internal virtual void DrawRectangle(DrawTarget target, Rectangle rect)
	{
		nint oldPen = target.SelectObject(Handle);
		// A NullBrush is held selected while painting so the shape is outlined by this pen and not
		// filled by the target's current brush. The previous brush is selected back before the
		// using block disposes the NullBrush.
		using (BrushBase brush = new NullBrush())
		{
			nint oldBrush = target.SelectObject(brush.Handle);
			target.PaintRectangle(rect);
			target.SelectObject(oldBrush);
		}
		target.SelectObject(oldPen);
	}

	internal virtual void DrawEllipse(DrawTarget target, Rectangle rect)
	{
		nint oldPen = target.SelectObject(Handle);
		using (BrushBase brush = new NullBrush())
		{
			nint oldBrush = target.SelectObject(brush.Handle);
			target.PaintEllipse(rect);
			target.SelectObject(oldBrush);
		}
		target.SelectObject(oldPen);
	}

	internal virtual void DrawArc(DrawTarget target, Rectangle rect, float startAngle, float sweepAngle)
	{
		nint oldPen = target.SelectObject(Handle);
		// Integer division floors the halves: rect (10, 20, 31, 40) gives center (25, 40) and
		// radius max(31, 40) / 2 = 20.
		Point center = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
		// Half the larger side of rect is passed as the radius, so the arc's extent can differ
		// from rect when it is not square.
		uint radius = (uint)((rect.Width > rect.Height ? rect.Width : rect.Height) / 2);
		target.DrawArc(center, radius, startAngle, sweepAngle);
		target.SelectObject(oldPen);
	}

	internal virtual void DrawLines(DrawTarget target, Point[] points)
	{
		nint oldPen = target.SelectObject(Handle);
		target.DrawPolyLine(points);
		target.SelectObject(oldPen);
	}

	internal virtual void DrawBeziers(DrawTarget target, Point[] points)
	{
		nint oldPen = target.SelectObject(Handle);
		target.DrawPolyBezier(points);
		target.SelectObject(oldPen);
	}
}

internal sealed class SolidPen : GdiPenBase
{
	/// <summary>
	/// Style flags ORed into the ExtCreatePen style argument. Cap and join values sit in separate
	/// bit ranges, and the Round values are 0, so they add no bits.
	/// </summary>
	private const int GeometricStyle = 0x10000;
	private const int EndCapRound = 0x0;
	private const int EndCapSquare = 0x100;
	private const int EndCapFlat = 0x200;
	private const int JoinRound = 0x0;
	private const int JoinBevel = 0x1000;
	private const int JoinMiter = 0x2000;

	private Color color;
	private int width;
	private DashCap cap;
	private LineJoin join;

	/// <summary>
	/// Defaults are black, width 0, a flat cap and a bevel join.
	/// </summary>
	public SolidPen() : this(Color.Black, 0, DashCap.Flat, LineJoin.Bevel)
	{
	}

	public SolidPen(Color color) : this(color, 0, DashCap.Flat, LineJoin.Bevel)
	{
	}

	public SolidPen(Color color, int width) : this(color, width, DashCap.Flat, LineJoin.Bevel)
	{
	}

	public SolidPen(Color color, int width, DashCap cap, LineJoin join)
	{
		this.color = color;
		this.width = width;
		this.cap = cap;
		this.join = join;
		// The handle exists as soon as the constructor returns, and CreatePen throws if it cannot
		// be made.
		Handle = CreatePen();
	}

	public Color Color
	{
		get
		{
			return color;
		}
		set
		{
			// Only a real change rebuilds the handle, so assigning the current value costs
			// nothing.
			if (color != value)
			{
				color = value;
				Handle = CreatePen();
			}
		}
	}

	public int Width
	{
		get
		{
			return width;
		}
		set
		{
			if (width != value)
			{
				width = value;
				Handle = CreatePen();
			}
		}
	}

	public DashCap Cap
	{
		get
		{
			return cap;
		}
		set
		{
			// Values outside 0..2 throw ArgumentException before any field changes, so the pen
			// keeps its previous cap and handle.
			if (!RangeValidator.IsValid((int)value, 0, 2))
			{
				throw new ArgumentException();
			}
			if (cap != value)
			{
				cap = value;
				Handle = CreatePen();
			}
		}
	}

	public LineJoin Join
	{
		get
		{
			return join;
		}
		set
		{
			if (!RangeValidator.IsValid((int)value, 0, 2))
			{
				throw new ArgumentException();
			}
			if (join != value)
			{
				join = value;
				Handle = CreatePen();
			}
		}
	}

	private nint CreatePen()
	{
		nint pen;
		// A flat cap with join value 0 (bevel) takes its own path with the flat cap and bevel join
		// bits.
		if (Cap == DashCap.Flat && Join == 0)
		{
			// Only Color is set on the LogBrush; its other fields keep their default values.
			NativeTypes.LogBrush brush = default(NativeTypes.LogBrush);
			brush.Color = ColorTranslator.ToWin32(Color);
			// The trailing 0 and null pass no custom style entries.
			pen = NativeMethods.ExtCreatePen(GeometricStyle | EndCapFlat | JoinBevel, Width, ref brush, 0, null);
		}
		else
		{
			// Any Cap other than Round or Square keeps the flat default, and any Join other than
			// Miter or Round keeps bevel. For example, Square with Miter gives 0x10000 | 0x100 |
			// 0x2000 = 0x12100.
			int capStyle = EndCapFlat;
			switch (Cap)
			{
				case DashCap.Round:
					capStyle = EndCapRound;
					break;
				case DashCap.Square:
					capStyle = EndCapSquare;
					break;
			}
			int joinStyle = JoinBevel;
			switch (Join)
			{
				case LineJoin.Miter:
					joinStyle = JoinMiter;
					break;
				case LineJoin.Round:
					joinStyle = JoinRound;
					break;
			}
			NativeTypes.LogBrush brush = default(NativeTypes.LogBrush);
			brush.Color = ColorTranslator.ToWin32(Color);
			pen = NativeMethods.ExtCreatePen(GeometricStyle | capStyle | joinStyle, Width, ref brush, 0, null);
		}
		// A failed ExtCreatePen returns zero, which is raised as an exception instead of being
		// stored in Handle.
		if (pen == IntPtr.Zero)
		{
			throw new BrushCreationException();
		}
		return pen;
	}

	public override object Clone()
	{
		// The clone gets its own handle, built by the constructor.
		return new SolidPen(Color, Width, Cap, Join);
	}
}

/// <summary>
/// Same shape as SolidPen, plus a dash style whose integer value goes straight into the style
/// flags. Its shorter constructors default the width to 1, not 0.
/// </summary>
internal sealed class DashedPen : GdiPenBase
{
	private const int GeometricStyle = 0x10000;
	private const int EndCapRound = 0x0;
	private const int EndCapSquare = 0x100;
	private const int EndCapFlat = 0x200;
	private const int JoinRound = 0x0;
	private const int JoinBevel = 0x1000;
	private const int JoinMiter = 0x2000;

	private Color color;
	private int width;
	private DashCap cap;
	private LineJoin join;
	private DashStyle dashStyle;

	public DashedPen(DashStyle dashStyle, Color color) : this(dashStyle, color, 1, DashCap.Flat, LineJoin.Bevel)
	{
	}

	public DashedPen(DashStyle dashStyle, Color color, int width) : this(dashStyle, color, width, DashCap.Flat, LineJoin.Bevel)
	{
	}

	public DashedPen(DashStyle dashStyle, Color color, int width, DashCap cap, LineJoin join)
	{
		this.dashStyle = dashStyle;
		this.color = color;
		this.width = width;
		this.cap = cap;
		this.join = join;
		Handle = CreatePen();
	}

	public Color Color
	{
		get
		{
			return color;
		}
		set
		{
			if (color != value)
			{
				color = value;
				Handle = CreatePen();
			}
		}
	}

	public int Width
	{
		get
		{
			return width;
		}
		set
		{
			if (width != value)
			{
				width = value;
				Handle = CreatePen();
			}
		}
	}

	public DashCap Cap
	{
		get
		{
			return cap;
		}
		set
		{
			if (!RangeValidator.IsValid((int)value, 0, 2))
			{
				throw new ArgumentException();
			}
			if (cap != value)
			{
				cap = value;
				Handle = CreatePen();
			}
		}
	}

	public LineJoin Join
	{
		get
		{
			return join;
		}
		set
		{
			if (!RangeValidator.IsValid((int)value, 0, 2))
			{
				throw new ArgumentException();
			}
			if (join != value)
			{
				join = value;
				Handle = CreatePen();
			}
		}
	}

	public DashStyle DashStyle
	{
		get
		{
			return dashStyle;
		}
		set
		{
			// The dash style must lie in 0..7 because its raw value is ORed into the flags passed
			// to ExtCreatePen.
			if (!RangeValidator.IsValid((int)value, 0, 7))
			{
				throw new ArgumentException();
			}
			if (dashStyle != value)
			{
				dashStyle = value;
				Handle = CreatePen();
			}
		}
	}

	private nint CreatePen()
	{
		NativeTypes.LogBrush brush = default(NativeTypes.LogBrush);
		brush.Color = ColorTranslator.ToWin32(Color);
		// Unlike SolidPen, there is no separate flat-and-bevel branch; every combination passes
		// through the same mapping.
		int capStyle = EndCapFlat;
		switch (Cap)
		{
			case DashCap.Round:
				capStyle = EndCapRound;
				break;
			case DashCap.Square:
				capStyle = EndCapSquare;
				break;
		}
		int joinStyle = JoinBevel;
		switch (Join)
		{
			case LineJoin.Miter:
				joinStyle = JoinMiter;
				break;
			case LineJoin.Round:
				joinStyle = JoinRound;
				break;
		}
		// For example, a dash style of 1 with a flat cap and bevel join gives 0x10000 | 1 | 0x200
		// | 0x1000 = 0x11201.
		nint pen = NativeMethods.ExtCreatePen(GeometricStyle | (int)DashStyle | capStyle | joinStyle, Width, ref brush, 0, null);
		if (pen == IntPtr.Zero)
		{
			throw new BrushCreationException();
		}
		return pen;
	}

	public override object Clone()
	{
		// The dash style comes first here, matching the constructor's parameter order.
		return new DashedPen(DashStyle, Color, Width, Cap, Join);
	}
}
