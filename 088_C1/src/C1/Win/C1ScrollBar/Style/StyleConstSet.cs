/*
 * Stores one integer per StyleConst value in an array indexed by the enum, raising the owner's
 * StyleChanged only when a stored value really changes. Slot 0 is never written by the setter.
 */
namespace C1.Win.C1ScrollBar.Style
{
using System;

internal class StyleConstSet
{
	static private string[] constNames;
	static private int constArraySize;

	static StyleConstSet()
	{
		constNames = Enum.GetNames(typeof(StyleConst));
		constArraySize = constNames.Length;
	}

	/// <summary>
	/// Case-insensitive lookup from index 1; false with index 0 for null, empty or unknown names.
	/// </summary>
	static private bool TryParseName(string name, out int index)
	{
		if (!String.IsNullOrEmpty(name))
			for (int i = 1; i < constArraySize; ++i)
				if (name.Equals(constNames[i], StringComparison.OrdinalIgnoreCase))
				{
					index = i;
					return true;
				}
		index = 0;
		return false;
	}

	private ScrollBarStyle styleSheet;
	private int[] constSet;

	internal StyleConstSet(ScrollBarStyle styleSheet)
	{
		this.styleSheet = styleSheet;
		constSet = new int[constArraySize];
	}

	public int this[StyleConst styleConst]
	{
		get { return constSet[(int)styleConst]; }

		set
		{
			// negative values are clamped to 0
			int index = (int)styleConst;
			if (value < 0)
				value = 0;
			if (constSet[index] != value && index > 0)
			{
				constSet[index] = value;
				styleSheet.RaiseStyleChanged();
			}
		}
	}

	/// <summary>
	/// Zeroes every slot, slot 0 included, without notifying the owner.
	/// </summary>
	internal void Clear()
	{
		Array.Clear(constSet, 0, constArraySize);
	}
}

} // end of namespace C1.Win.C1ScrollBar.Style
