/*
 * Describes theme brushes that can be written to a line-based text record, parsed back from it,
 * and turned into GDI+ brushes for a rectangle. A static registry maps each concrete brush type to
 * the name written as the record's first line, and maps that name back to a factory. TryParse
 * reads the name, builds an empty instance, and lets that instance read its remaining lines in the
 * same order WriteTo wrote them. Duplicate and Clone create a fresh instance of the runtime type
 * and fill it through CopyFrom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DrawingRect = System.Drawing.Rectangle;
using System.Drawing.Drawing2D;

internal abstract class ThemeBrush3 : ICloneable
{
	/// <summary>
	/// The runtime type needs a public parameterless constructor, since Activator.CreateInstance
	/// builds the copy before CopyFrom fills it.
	/// </summary>
	public ThemeBrush3 Duplicate()
	{
		var cloned = (ThemeBrush3)Activator.CreateInstance(this.GetType());
		cloned.CopyFrom(this);
		return cloned;
	}

	/// <summary>
	/// Registers five brush types. Map uses Dictionary.Add, so a repeated type or name would throw
	/// during type initialization.
	/// </summary>
	static ThemeBrush3()
	{
		Map(typeof(ThemeSolidBrush4), "ThemeSolidBrush", () => new ThemeSolidBrush4());
		Map(typeof(LinearGradientStyle), "ThemeTwoColorLinearBrush", () => new LinearGradientStyle());
		Map(typeof(ThemeMultiColorLinearBrush3), "ThemeMultiColorLinearBrush", () => new ThemeMultiColorLinearBrush3());
		Map(typeof(TwoColorGradientBrush), "ThemeTwoColorRadialBrush", () => new TwoColorGradientBrush());
		Map(typeof(InterpolatedGradientBrush), "ThemeMultiColorRadialBrush", () => new InterpolatedGradientBrush());
	}

	/// <summary>
	/// The indexer throws KeyNotFoundException for a subclass that is not registered in the static
	/// constructor.
	/// </summary>
	public string Serialize()
	{
		var record = new LineBuffer2();
		record.AppendLine(mReflector[this.GetType()]);
		this.WriteTo(record);
		return record.ToText();
	}

	/// <summary>
	/// Two nulls are equal and one null is not; otherwise the runtime type's Equals decides.
	/// </summary>
	public static bool AreEqual(ThemeBrush3 brush, ThemeBrush3 other)
	{
		if (brush == null && other == null)
			return true;
		if ((brush == null && other != null)
			|| (brush != null && other == null))
			return false;
		return brush.Equals(other);
	}

	/// <summary>
	/// result stays null on every failure: an empty record, a name with no factory, or a
	/// type-specific ReadFrom that rejects its lines.
	/// </summary>
	public static bool TryParse(string repr, out ThemeBrush3 result)
	{
		result = null;

		var record = new LineBuffer2(repr);
		if (!record.ReadNextLine())
			// syntax error
			return false;

		BrushFactory mapped;
		if (!mFactory.TryGetValue(record.Value, out mapped))
			// unknown record type
			return false;

		var brush = mapped();

		if (!brush.ReadFrom(record))
			return false;
		result = brush;
		return true;
	}

	protected abstract void WriteTo(LineBuffer2 record);
	protected abstract bool ReadFrom(LineBuffer2 record);
	public abstract void CopyFrom(ThemeBrush3 other);
	public abstract System.Drawing.Brush CreateBrush(DrawingRect rect);
	public abstract bool IsGradient();

	private delegate ThemeBrush3 BrushFactory();
	private static Dictionary<Type, string> mReflector = new Dictionary<Type, string>();
	private static Dictionary<string, BrushFactory> mFactory = new Dictionary<string, BrushFactory>();
	private static void Map(Type type, string name, BrushFactory ctor)
	{
		mReflector.Add(type, name);
		mFactory.Add(name, ctor);
	}

	object ICloneable.Clone()
	{
		return Duplicate();
	}
}

internal class ThemeSolidBrush4 : ThemeBrush3
{
	/// <summary>
	/// Transparent by default, so a new solid brush paints nothing.
	/// </summary>
	private static readonly Color DefaultSolidColor = Color.Transparent;
	private Color m_Color = DefaultSolidColor;

	public ThemeSolidBrush4() : base()
	{
	}

	public ThemeSolidBrush4(Color color)
	{
		m_Color = color;
	}

	protected override void WriteTo(LineBuffer2 record)
	{
		record.AppendLine(GradientFormatter.ColorToString(m_Color));
	}

	protected override bool ReadFrom(LineBuffer2 record)
	{
		if (!record.ReadNextLine() || !GradientFormatter.TryParseColor(record.Value, out m_Color))
			return false;
		return true;
	}

	/// <summary>
	/// A source of another type is ignored and the colour stays unchanged.
	/// </summary>
	public override void CopyFrom(ThemeBrush3 other)
	{
		var src = other as ThemeSolidBrush4;
		if (src == null)
			return;
		m_Color = src.m_Color;
	}

	/// <summary>
	/// Returns null for an empty or transparent colour, so callers must allow a null brush. The
	/// rectangle is not used.
	/// </summary>
	public override System.Drawing.Brush CreateBrush(DrawingRect rect)
	{
		if (m_Color.IsEmpty || m_Color == Color.Transparent)
			return null;
		return new SolidBrush(Color);
	}

	public override bool IsGradient()
	{
		return false;
	}

	/// <summary>
	/// Hash and Equals both use the ARGB value, so two colours with the same ARGB but different
	/// names compare equal.
	/// </summary>
	public override int GetHashCode()
	{
		return m_Color.ToArgb();
	}

	public override bool Equals(object obj)
	{
		var other = obj as ThemeSolidBrush4;
		return other != null
			&& m_Color.ToArgb() == other.m_Color.ToArgb();
	}

	public Color Color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}
}

internal abstract class ThemeGradientBase2 : ThemeBrush3
{
	public override bool IsGradient()
	{
		return true;
	}
}

internal class ThemeMultiColorLinearBrush3 : GradientStyleBase
{
	private ColorBlend mColorBlend;

	public ThemeMultiColorLinearBrush3() : base()
	{
	}

	protected override void WriteTo(LineBuffer2 record)
	{
		base.WriteTo(record);
		record.AppendLine(GradientFormatter.ColorBlendToString(mColorBlend));
	}

	/// <summary>
	/// Reads the base lines first, then one line for the blend, matching the order in which WriteTo
	/// appends them.
	/// </summary>
	protected override bool ReadFrom(LineBuffer2 record)
	{
		if (!base.ReadFrom(record))
			return false;
		if (!record.ReadNextLine() || !GradientFormatter.TryParseColorBlend(record.Value, out mColorBlend))
			return false;
		return true;
	}

	/// <summary>
	/// The blend reference is shared, not copied, so both brushes then hold the same ColorBlend
	/// object.
	/// </summary>
	public override void CopyFrom(ThemeBrush3 other)
	{
		base.CopyFrom(other);
		var src = other as ThemeMultiColorLinearBrush3;
		if (src != null)
			mColorBlend = src.mColorBlend;
	}

	/// <summary>
	/// A zero-width or zero-height rectangle returns null, since LinearGradientBrush rejects such a
	/// rectangle. When a blend is set, its InterpolationColors take over from the White-to-Black
	/// endpoint pair.
	/// </summary>
	public override System.Drawing.Brush CreateBrush(DrawingRect rect)
	{
		if (rect.Width == 0 || rect.Height == 0)
			return null;
		var brush = new LinearGradientBrush(rect, Color.White, Color.Black, Angle)
		{
			GammaCorrection = base.GammaCorrection
		};
		if (mColorBlend != null)
			brush.InterpolationColors = mColorBlend;
		return brush;
	}

	/// <summary>
	/// The angle is truncated to int, so angles that differ only in their fraction share a hash,
	/// which is consistent with Equals. The colour blend is left out because Equals compares its
	/// contents.
	/// </summary>
	public override int GetHashCode()
	{
		return (base.GammaCorrection ? 1 : 0)
			^ (int)Angle;
	}

	public override bool Equals(object obj)
	{
		// The cast to GradientStyleBase reads the base GammaCorrection rather than the
		// ColorBlend-typed property declared below. Blends are compared by content.
		var other = obj as ThemeMultiColorLinearBrush3;
		return other != null
			&& base.GammaCorrection == ((GradientStyleBase)other).GammaCorrection
			&& Angle == other.Angle
			&& GradientFormatter.ColorBlendsEqual(mColorBlend, other.mColorBlend)
			;
	}

	public new ColorBlend GammaCorrection
	{
		get { return mColorBlend; }
		set { mColorBlend = value; }
	}
}
