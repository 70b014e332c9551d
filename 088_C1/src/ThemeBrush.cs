/*
 * Base for theme brushes that can be copied, compared and round-tripped through text.
 * ToThemeString writes the registered name of the concrete type as the first line, followed by the
 * subclass's SaveState lines. TryParse reads that name, finds a factory, creates an empty brush
 * and lets LoadState read the remaining lines in the same order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class ThemeBrush : ICloneable
{
	protected abstract void SaveState(LineBuffer buffer);

	protected abstract bool LoadState(LineBuffer buffer);

	public abstract void CopyFrom(ThemeBrush source);

	public abstract Brush CreateBrush(Rectangle bounds);

	public abstract bool IsGradient();

	/// <summary>
	/// Dictionary.Add throws on a repeated type or name, so a duplicate registration fails.
	/// </summary>
	private static void Register(Type type, string name, ThemeBrush.ThemeBrushFactory factory)
	{
		ThemeBrush.typeNames.Add(type, name);
		ThemeBrush.factories.Add(name, factory);
	}

	public ThemeBrush CreateCopy()
	{
		// Needs a public parameterless constructor on the concrete type. CopyFrom then fills the
		// new instance from this one.
		ThemeBrush copy = (ThemeBrush)Activator.CreateInstance(base.GetType());
		copy.CopyFrom(this);
		return copy;
	}

	public string ToThemeString()
	{
		LineBuffer buffer = new LineBuffer();
		// The indexer throws KeyNotFoundException for a subclass that was never registered.
		buffer.AppendLine(ThemeBrush.typeNames[base.GetType()]);
		this.SaveState(buffer);
		return buffer.GetText();
	}

	public static bool AreEqual(ThemeBrush first, ThemeBrush second)
	{
		if (first == null && second == null)
		{
			return true;
		}
		if ((first == null && second != null) || (first != null && second == null))
		{
			return false;
		}
		return first.Equals(second);
	}

	public static bool TryParse(string text, out ThemeBrush brush)
	{
		brush = null;
		LineBuffer buffer = new LineBuffer(text);
		if (!buffer.ReadLine())
		{
			return false;
		}
		ThemeBrush.ThemeBrushFactory factory;
		if (!ThemeBrush.factories.TryGetValue(buffer.CurrentLine, out factory))
		{
			return false;
		}
		ThemeBrush created = factory();
		// If LoadState fails, brush stays null even though the first line matched a registered
		// name.
		if (!created.LoadState(buffer))
		{
			return false;
		}
		brush = created;
		return true;
	}

	object ICloneable.Clone()
	{
		return this.CreateCopy();
	}

	protected ThemeBrush()
	{
	}

	/// <summary>
	/// The field initializers for typeNames and factories run before this body, so both
	/// dictionaries exist when Register is called. The registered names, not the class names,
	/// appear in the text; for example, ThemeSolidBrush2 is written as ThemeSolidBrush.
	/// </summary>
	static ThemeBrush()
	{
		ThemeBrush.Register(typeof(ThemeSolidBrush2), "ThemeSolidBrush", delegate()
		{
			return new ThemeSolidBrush2();
		});
		ThemeBrush.Register(typeof(ThemeTwoColorLinearBrush2), "ThemeTwoColorLinearBrush", delegate()
		{
			return new ThemeTwoColorLinearBrush2();
		});
		ThemeBrush.Register(typeof(ThemeMultiColorLinearBrush2), "ThemeMultiColorLinearBrush", delegate()
		{
			return new ThemeMultiColorLinearBrush2();
		});
		ThemeBrush.Register(typeof(RadialGradientSettings), "ThemeTwoColorRadialBrush", delegate()
		{
			return new RadialGradientSettings();
		});
		ThemeBrush.Register(typeof(InterpolatedRadialGradientSettings), "ThemeMultiColorRadialBrush", delegate()
		{
			return new InterpolatedRadialGradientSettings();
		});
	}

	private static Dictionary<Type, string> typeNames = new Dictionary<Type, string>();

	private static Dictionary<string, ThemeBrush.ThemeBrushFactory> factories = new Dictionary<string, ThemeBrush.ThemeBrushFactory>();

	private delegate ThemeBrush ThemeBrushFactory();
}
