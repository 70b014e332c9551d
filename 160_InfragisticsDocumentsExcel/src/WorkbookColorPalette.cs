using System;
using System.Drawing;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The colours a workbook gives by index (the indexed colours of its files): 0 to 7 stand
	/// fixed, 8 to 63 are the palette's 56 colours that a workbook may change.
	/// </summary>
	public sealed class WorkbookColorPalette
	{
		internal const int FixedColorCount = 8;

		// The colours of the indexes 0 to 63 that a workbook's palette starts with.
		private static readonly int[] DefaultColors =
		{
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
			0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
			0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
			0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
			0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
			0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
		};

		private readonly Color[] colors = new Color[DefaultColors.Length - FixedColorCount];

		internal WorkbookColorPalette()
		{
			this.Reset();
		}

		/// <summary>The palette's colour of the index (0 to 55, the indexed colours 8 to 63).</summary>
		public Color this[int index]
		{
			get { return this.colors[index]; }
			set
			{
				if (index < 0 || index >= this.colors.Length)
					throw new ArgumentOutOfRangeException("index");
				this.colors[index] = Color.FromArgb(255, value);
			}
		}

		/// <summary>True where a colour differs from the default palette.</summary>
		public bool IsCustom
		{
			get
			{
				for (int i = 0; i < this.colors.Length; i++)
				{
					if (this.colors[i].ToArgb() != DefaultColor(i + FixedColorCount).ToArgb())
						return true;
				}
				return false;
			}
		}

		/// <summary>Sets the default colours again.</summary>
		public void Reset()
		{
			for (int i = 0; i < this.colors.Length; i++)
				this.colors[i] = DefaultColor(i + FixedColorCount);
		}

		/// <summary>The colour of an indexed colour (0 to 63).</summary>
		internal Color GetColorAtAbsoluteIndex(int index)
		{
			return index < FixedColorCount ? DefaultColor(index) : this.colors[index - FixedColorCount];
		}

		private static Color DefaultColor(int index)
		{
			return Color.FromArgb(unchecked((int)0xFF000000) | DefaultColors[index]);
		}
	}
}
