/*
 * Numbers theme effect schemes with 0 reserved for a shared default and added schemes counted from
 * 1. AddScheme returns 0 for a scheme matching the default, and otherwise appends it and returns
 * its 1-based position. GetScheme and RemoveSchemeAt subtract one to reach the list.
 */
using System.Collections.Generic;
using GrapeCity.Core;

internal class ThemeEffectSchemeList
{
	private List<ThemeEffectScheme> schemes;

	private static ThemeEffectScheme defaultScheme;

	public static ThemeEffectScheme DefaultScheme
	{
		get
		{
			if (defaultScheme == null)
			{
				defaultScheme = ThemeEffectScheme.p_a;
			}
			return defaultScheme;
		}
	}

	public ThemeEffectScheme GetScheme(int index)
	{
		if (index == 0)
		{
			return DefaultScheme;
		}
		return schemes[index - 1];
	}

	public int AddScheme(ThemeEffectScheme scheme)
	{
		if (!IsDefaultScheme(scheme))
		{
			if (schemes == null)
			{
				schemes = new List<ThemeEffectScheme>();
			}
			schemes.Add(scheme);
			return schemes.Count;
		}
		return 0;
	}

	private bool IsDefaultScheme(ThemeEffectScheme scheme)
	{
		bool result = false;
		// A scheme counts as the default only if it is named "Office" and equals the value
		// DefaultScheme is built from.
		if (scheme.Name == "Office" && scheme.Equals(ThemeEffectScheme.p_a))
		{
			result = true;
		}
		return result;
	}

	public void RemoveSchemeAt(int index)
	{
		schemes.RemoveAt(index - 1);
	}
}
