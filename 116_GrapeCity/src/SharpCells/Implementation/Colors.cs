using System;
using System.Drawing;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// The workbook's colour palette: 56 colours addressed by colour index 1 to 56; colour index 0
	/// is the automatic colour (no fill, no border colour, the window text colour). In a file the
	/// same colours are entries 8 to 63, so a file index is the colour index plus 7; entries 0 to
	/// 7 repeat the first eight colours and 64 and above mean the system (automatic) colour.
	/// </summary>
	internal sealed class Colors
	{
		/// <summary>The colour index of the automatic colour.</summary>
		public const int Automatic = 0;

		private const int BiffOffset = 7;
		private const int BiffAutomatic = 0x40;

		private static readonly int[] defaultPalette = {
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
			0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
			0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
			0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
			0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
			0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
		};

		private readonly Color[] palette = new Color[defaultPalette.Length];

		private int customSlots;

		/// <summary>Whether colours the palette lacks are added to it rather than matched to the nearest entry.</summary>
		public bool UseCustomPalette { get; set; }

		public Colors()
		{
			for (int i = 0; i < palette.Length; i++)
			{
				palette[i] = Color.FromArgb(0xFF, Color.FromArgb(defaultPalette[i]));
			}
		}

		public int Count
		{
			get { return palette.Length; }
		}

		/// <summary>
		/// The colour of a colour index from 1 to 56; any other index gives the automatic colour,
		/// black.
		/// </summary>
		public Color this[int colorIndex]
		{
			get
			{
				if (colorIndex < 1 || colorIndex > palette.Length)
					return Color.Black;
				return palette[colorIndex - 1];
			}
			set
			{
				if (colorIndex < 1 || colorIndex > palette.Length)
					throw new ArgumentOutOfRangeException(nameof(colorIndex));
				palette[colorIndex - 1] = value;
			}
		}

		/// <summary>
		/// The index of the palette colour equal to, or else nearest to, the colour; an empty or
		/// transparent colour is the automatic one.
		/// </summary>
		public int GetColorIndex(Color color)
		{
			if (color.IsEmpty || color.A == 0)
				return Automatic;
			int best = 0;
			int bestDistance = int.MaxValue;
			for (int i = 0; i < palette.Length; i++)
			{
				int dr = palette[i].R - color.R, dg = palette[i].G - color.G, db = palette[i].B - color.B;
				int distance = dr * dr + dg * dg + db * db;
				if (distance < bestDistance)
				{
					best = i;
					bestDistance = distance;
					if (distance == 0)
						break;
				}
			}
			if (UseCustomPalette && bestDistance > 0 && customSlots < palette.Length)
			{
				// A colour the palette lacks takes a slot of its own, from the last one backwards
				// (the file's custom palette), until the slots run out.
				customSlots++;
				palette[palette.Length - customSlots] = Color.FromArgb(0xFF, color);
				return palette.Length - customSlots + 1;
			}
			return best + 1;
		}

		/// <summary>The file index of a colour index, as the 16-bit field of a record holds it.</summary>
		public static short TransformIndexToBiff(int colorIndex)
		{
			if (colorIndex < 1 || colorIndex > defaultPalette.Length)
				return BiffAutomatic;
			return (short)(colorIndex + BiffOffset);
		}

		public static int TransformIndexFromBiff(int biffIndex)
		{
			if (biffIndex >= 0 && biffIndex < 8)
				return biffIndex + 1;
			if (biffIndex >= 8 && biffIndex < 8 + defaultPalette.Length)
				return biffIndex - BiffOffset;
			return Automatic;
		}

		/// <summary>
		/// The file index of a border colour; a side without a border has colour 0.
		/// </summary>
		public static short ExtendedTransformIndexToBiff(int colorIndex, bool hasBorder)
		{
			return hasBorder ? TransformIndexToBiff(colorIndex) : (short)0;
		}
	}
}
