/*
 * Reads a mapping from one theme item to another out of serialized properties and applies it to a
 * theme. ReadProp stores each known string and passes unknown names to the base class, while Reset
 * clears them all. ApplyTheme finds the target and source items from the Old and New paths and
 * checks that the target still holds the expected default value or reference. It then writes
 * either a parsed replacement value or a replacement reference.
 */
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Themes.Serialization;
using C1.Win.C1Themes.Serialization;
using C1.Win.Themes.Utils;
using C1.Win.C1Themes.Utils;
using System;
using System.Windows.Forms;

internal class IElementHost : SerializedPropertyBase
{
	private const string OldKey = "Old";
	private const string NewKey = "New";
	private const string DefaultValueKey = "DefaultValue";
	/// <summary>
	/// The replacement value is read from the "NewValue" key, not from NewKey.
	/// </summary>
	private const string ReplacementValueKey = "NewValue";
	private const string DefaultReferenceKey = "DefaultReference";
	private const string ReplacementReferenceKey = "NewReference";

	protected string OldValue { get; private set; }
	protected string NewValue { get; private set; }
	protected string DefaultValue { get; private set; }
	protected string ReplacementValue { get; private set; }
	protected string DefaultReference { get; private set; }
	protected string ReplacementReference { get; private set; }

	public override void Reset()
	{
		OldValue = null;
		NewValue = null;
		DefaultValue = null;
		ReplacementValue = null;
		DefaultReference = null;
		ReplacementReference = null;
	}

	public override void ReadProp(Serializer serializer, string name, Type pt, string index)
	{
		switch (name)
		{
			case OldKey:
				OldValue = serializer.ReadString();
				break;

			case NewKey:
				NewValue = serializer.ReadString();
				break;

			case DefaultValueKey:
				DefaultValue = serializer.ReadString();
				break;

			case ReplacementValueKey:
				ReplacementValue = serializer.ReadString();
				break;

			case DefaultReferenceKey:
				DefaultReference = serializer.ReadString();
				break;

			case ReplacementReferenceKey:
				ReplacementReference = serializer.ReadString();
				break;

			default:
				base.ReadProp(serializer, name, pt, index);
				break;
		}
	}

	private object ParseValue(string s, Type type)
	{
		if (s == null)
			return null;

		// Only ThicknessProp values are parsed: "5" gives Padding(5), and "1,2,3,4" gives left,
		// top, right and bottom; other counts or types return null, and int.Parse throws on
		// non-numeric parts.
		if (type == typeof(ThicknessProp))
		{
			string[] values = s.Split(',');
			if (values.Length == 1)
				return new Padding(int.Parse(values[0]));

			if (values.Length == 4)
				return new Padding(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]));

			return null;
		}

		return null;
	}

	public override void ApplyTheme(C1Theme targetThemeCopy, C1Theme b1Theme, SelectionPanel callback)
	{
		ThemeItem ti, ti2;
		if (!GetTargetItemAndB1Item(targetThemeCopy, OldValue, b1Theme, NewValue, out ti, out ti2))
			return;

		// An empty target item skips the default check.
		if (!ti.IsEmpty)
		{
			object oldValue = ParseValue(DefaultValue, ti.GetType());
			ThemePropBase tp = ti as ThemePropBase;
			// An item that is not a ThemePropBase matches as soon as the default parses; otherwise
			// the parsed value must equal the current one.
			bool matchesDefault = oldValue != null && (tp == null || Equals(oldValue, tp.Value));
			if (!matchesDefault)
			{
				if (DefaultReference == null)
					return;

				ThemeItem refItem = targetThemeCopy.Children.GetItemByPath(DefaultReference);
				if (ti.Ref != refItem)
					return;
			}
		}

		if (ReplacementValue != null)
		{
			ThemePropBase tpc = ti2 as ThemePropBase;
			if (tpc != null)
			{
				// The item is emptied before the new value is set, and a successful set skips
				// ReplacementReference.
				tpc.MakeEmpty();
				tpc.Value = ParseValue(ReplacementValue, ti2.GetType());
				return;
			}
		}

		if (ReplacementReference != null)
			ApplyReference(b1Theme, ti2, ReplacementReference);
	}
}
