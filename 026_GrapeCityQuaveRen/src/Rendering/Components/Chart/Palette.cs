using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// The colour palette of a chart: one entry a colour, in the order the palette helper made them
	/// (written from its callers, Chart.Palette and DesignTimeChart.Palette).
	/// </summary>
	internal sealed class Palette : IPalette
	{
		private readonly PaletteEntry[] _entries;

		public Palette(Color[] colors)
		{
			_entries = (colors ?? new Color[0]).Select(c => new PaletteEntry(ColorEx.FromArgb(c.A, c.R, c.G, c.B))).ToArray();
		}

		public int Count => _entries.Length;

		public PaletteEntry this[int index] => _entries[index];

		public IEnumerator<PaletteEntry> GetEnumerator() => ((IEnumerable<PaletteEntry>)_entries).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
