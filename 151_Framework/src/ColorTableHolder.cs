/*
 * Supplies Windows Forms theme colours from a ProfessionalColorTable subclass, with one instance
 * per thread handed out by ColorTableHolder. Two of its colours come from the base table's
 * non-public colour lookup. KnownColorInvoker finds that lookup by reflection once, in its static
 * constructor, and calls it with a key converted by name. The other colours are fixed system
 * colours or the inherited ToolStripBorder.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework;

internal class OfficeBlackColorTable : ProfessionalColorTable
{
	public System.Drawing.Color DropDownButtonMouseDownForeColor
	{
		get
		{
			return KnownColorInvoker.FromKnownColor(this, ColorTableKey.q);
		}
	}
	public System.Drawing.Color DropDownButtonForeColor
	{
		get
		{
			return KnownColorInvoker.FromKnownColor(this, ColorTableKey.r);
		}
	}
	public System.Drawing.Color ButtonDisabledForeColor
	{
		get
		{
			return System.Drawing.SystemColors.ControlDark;
		}
	}
	public System.Drawing.Color ButtonDisabledBackColor
	{
		get
		{
			return System.Drawing.SystemColors.Control;
		}
	}
	public System.Drawing.Color NormalBorderColor
	{
		get
		{
			return ToolStripBorder;
		}
	}
	public System.Drawing.Color NormalBorderDisabledColor
	{
		get
		{
			return System.Drawing.SystemColors.ControlDark;
		}
	}
}

internal static class ColorTableHolder
{
	/// <summary>
	/// [ThreadStatic] gives each thread its own field, starting as null, so the getter below builds
	/// one table per thread on that thread's first read.
	/// </summary>
	[ThreadStatic]
	private static OfficeBlackColorTable _colorTable = null;

	public static OfficeBlackColorTable ColorTable
	{
		get
		{
			if (_colorTable == null)
			{
				_colorTable = new OfficeBlackColorTable();
			}
			return _colorTable;
		}
	}
}

internal static class KnownColorInvoker
{
	static System.Reflection.MethodInfo _fromKnownColorMethod;

	static KnownColorInvoker()
	{
		_fromKnownColorMethod = typeof(ProfessionalColorTable).GetMethod(ReflectionHelper.GetNewName(ReflectionType.Method, typeof(ProfessionalColorTable), "FromKnownColor"), System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
	}

	public static System.Drawing.Color FromKnownColor(ProfessionalColorTable colorTable, ColorTableKey color)
	{
		System.Type keyType = _fromKnownColorMethod.GetParameters()[0].ParameterType;
		// Enum.Parse looks up the ColorTableKey member's name in the parameter's enum type, so the
		// two enums must share member names; a name missing there makes Enum.Parse throw.
		return (System.Drawing.Color)_fromKnownColorMethod.Invoke(colorTable, new object[] { System.Enum.Parse(keyType, color.ToString()) });
	}
}
