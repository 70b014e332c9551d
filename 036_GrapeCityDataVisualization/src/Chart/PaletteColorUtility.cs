/*
 * Looks up a palette name and returns a new list of '#'-prefixed colour strings for it. A single
 * static method compares the incoming name, one test after another, against the names of
 * PredefinedPalettes members. It returns the colours of the first palette that matches, and any
 * other name yields an empty list. No state is shared between calls, so the order of calls does
 * not matter. Each call builds a fresh list, which callers may change without affecting later
 * results. Palettes range from five to nine entries.
 */
namespace GrapeCity.DataVisualization.Chart
{
	using System.Collections.Generic;

	/// <summary>
	/// Has no fields, and its only member is static, so it is used through the class name and an
	/// instance adds nothing.
	/// </summary>
	public class PaletteColorUtility
	{
		/// <summary>
		/// The default for a string parameter is null, and null equals none of the nameof strings,
		/// so calling with no argument falls through to the empty list. The == comparison on
		/// strings is ordinal and case-sensitive, so "additive" or "Additive " also return an empty
		/// list.
		/// </summary>
		public static List<string> getPaletteColors(string paletteName = default)
		{
			// nameof is evaluated at compile time to the member's simple name, here "Additive", so
			// matching is by the text of the member name rather than by any value of
			// PredefinedPalettes. Renaming a member changes the string expected here, and a
			// previously stored name would then stop matching. The names are distinct, so the
			// order of these tests affects only how many comparisons run, not which palette is
			// returned.
			if (paletteName == nameof(PredefinedPalettes.Additive))
			{
				// The list order is the order callers receive, so index 0 is the first colour.
				// Example: for "Additive" the result has Count 9 and result[0] is "#5770be". The
				// ten palettes from Additive through Clarity each hold nine colours.
				return new System.Collections.Generic.List<string>() { "#5770be", "#75c8ae", "#a0eac4", "#fbe29b", "#ee8473", "#fcacae", "#f2aa56", "#efc94d", "#7a4e48" };
			}
			if (paletteName == nameof(PredefinedPalettes.Agate))
			{
				return new System.Collections.Generic.List<string>() { "#00568b", "#a40360", "#82a903", "#ba0417", "#9b0996", "#034393", "#038b65", "#9d9b08", "#4a5e93" };
			}
			if (paletteName == nameof(PredefinedPalettes.Apex))
			{
				return new System.Collections.Generic.List<string>() { "#4b97e8", "#90c74a", "#ea803b", "#5fcde5", "#ba64cd", "#4c43e3", "#7ff683", "#ecdf58", "#269cff" };
			}
			if (paletteName == nameof(PredefinedPalettes.Arbor))
			{
				return new System.Collections.Generic.List<string>() { "#584fd6", "#40989b", "#d5bd64","#63ab5f", "#99b240", "#00c0ec", "#f43499", "#e491ff", "#e4c0ff" };
			}
			if (paletteName == nameof(PredefinedPalettes.Aspect))
			{
				return new System.Collections.Generic.List<string>() { "#ec7202", "#2cac91", "#e20163", "#6db939", "#35b126", "#1de4fd", "#8f43d5", "#f4e216", "#f4acce" };
			}
			if (paletteName == nameof(PredefinedPalettes.Camel))
			{
				return new System.Collections.Generic.List<string>() { "#3cbefa", "#e47cf8", "#52c4f7", "#ff99ff", "#45dfec", "#ac9fff", "#8f8be7", "#a5cfff", "#d3bdfa" };
			}
			if (paletteName == nameof(PredefinedPalettes.Carbon))
			{
				return new System.Collections.Generic.List<string>() { "#70675e", "#99967f", "#6c625b", "#7c7472", "#9b917b", "#c9b96f", "#cec44b", "#7e632e", "#a7975f" };
			}
			if (paletteName == nameof(PredefinedPalettes.Centric))
			{
				return new System.Collections.Generic.List<string>() { "#af8150", "#a82a2c", "#4e5296", "#ae5576", "#ad7c50", "#386e9f", "#454500", "#af842f", "#b79883" };
			}
			if (paletteName == nameof(PredefinedPalettes.Circus))
			{
				return new System.Collections.Generic.List<string>() { "#f34f31", "#66c5cf", "#22a4d2", "#d77e82", "#f1b42e", "#c2c029", "#0e71cf", "#459a91", "#588742" };
			}
			if (paletteName == nameof(PredefinedPalettes.Clarity))
			{
				return new System.Collections.Generic.List<string>() { "#a54143", "#ce8c8e", "#aa4a76", "#a55f86", "#6ac1ad", "#cee5b5", "#ffffcd", "#f5c834", "#d9ac3f" };
			}
			// From Cocoa onward the lists are shorter. Cocoa holds six entries, Cody holds eight,
			// and every later palette holds six except Monotone.
			if (paletteName == nameof(PredefinedPalettes.Cocoa))
			{
				return new System.Collections.Generic.List<string>() { "#ad7820", "#efb24a", "#da4924", "#a5a831", "#a95ae7", "#ad43c2" };
			}
			if (paletteName == nameof(PredefinedPalettes.Cody))
			{
				return new System.Collections.Generic.List<string>() { "#88a2c1", "#72a6a6", "#e3ae7d", "#005680", "#004f5b", "#905b22", "#7b6e4e", "#ebb8c4" };
			}
			if (paletteName == nameof(PredefinedPalettes.Contemporary))
			{
				return new System.Collections.Generic.List<string>() { "#f53a4d", "#ed912c", "#03b2e4", "#00707e", "#61539a", "#8ccb41" };
			}
			if (paletteName == nameof(PredefinedPalettes.Droplet))
			{
				return new System.Collections.Generic.List<string>() { "#4a9fac", "#7cc6be", "#adb1a8", "#fdcc9d", "#fbac7e", "#ce9658" };
			}
			if (paletteName == nameof(PredefinedPalettes.Dub))
			{
				return new System.Collections.Generic.List<string>() { "#ac5c8d", "#f37f51", "#f5ac4c", "#e6906f", "#ad752f", "#575f18" };
			}
			if (paletteName == nameof(PredefinedPalettes.Dusk))
			{
				return new System.Collections.Generic.List<string>() { "#d27a74", "#f19d9c", "#cdbdc9", "#f9e6e0", "#97829c", "#7fb1a4" };
			}
			if (paletteName == nameof(PredefinedPalettes.Elemental))
			{
				return new System.Collections.Generic.List<string>() { "#cf3e89", "#ce578e", "#cc7191", "#f23864", "#f16984", "#ff9c79" };
			}
			if (paletteName == nameof(PredefinedPalettes.Essos))
			{
				return new System.Collections.Generic.List<string>() { "#00a3c5", "#58c1dc", "#cb5b9e", "#e995c2", "#63959a", "#8dd5d9" };
			}
			if (paletteName == nameof(PredefinedPalettes.Founder))
			{
				return new System.Collections.Generic.List<string>() { "#726eb6", "#7b87c5", "#84a8c1", "#6d8793", "#aebe99", "#998b55" };
			}
			if (paletteName == nameof(PredefinedPalettes.Frost))
			{
				return new System.Collections.Generic.List<string>() { "#4191c0", "#89b8e6", "#cVL557e", "#b9c772", "#a4c352", "#e9e9e9" };
			}
			if (paletteName == nameof(PredefinedPalettes.Geothermal))
			{
				return new System.Collections.Generic.List<string>() { "#fd8641", "#81caa2", "#499089", "#cea050", "#bf8334", "#875e21" };
			}
			if (paletteName == nameof(PredefinedPalettes.Gray))
			{
				return new System.Collections.Generic.List<string>() { "#676767", "#a9a9a9", "#5f5f5f", "#7a7a7a", "#a2a2a2", "#d4d4d4" };
			}
			if (paletteName == nameof(PredefinedPalettes.Heatwave))
			{
				return new System.Collections.Generic.List<string>() { "#fb3640", "#fa6a43", "#fc9249", "#ff4e51", "#ff6052", "#ff716c" };
			}
			if (paletteName == nameof(PredefinedPalettes.Horizon))
			{
				return new System.Collections.Generic.List<string>() { "#61bdda", "#95ebfb", "#50cbf8", "#f1eccb", "#c6c1b0", "#8e8a78" };
			}
			if (paletteName == nameof(PredefinedPalettes.Humanistic))
			{
				return new System.Collections.Generic.List<string>() { "#8d756c", "#85aabe", "#6a5d55", "#464646", "#9a96bb", "#b9b2a6" };
			}
			if (paletteName == nameof(PredefinedPalettes.Lavender))
			{
				return new System.Collections.Generic.List<string>() { "#8930fd", "#c34eeb", "#df75cf", "#d4aef9", "#a462fe", "#7438e2" };
			}
			if (paletteName == nameof(PredefinedPalettes.Lightning))
			{
				return new System.Collections.Generic.List<string>() { "#4200e2", "#0287cc", "#0bb4ff", "#04c2ab", "#ff4378", "#ffe53f" };
			}
			if (paletteName == nameof(PredefinedPalettes.Materia))
			{
				return new System.Collections.Generic.List<string>() { "#74c33f", "#3490c0", "#3c7aa2", "#358343", "#0b6e4b", "#00695c" };
			}
			if (paletteName == nameof(PredefinedPalettes.Metro))
			{
				return new System.Collections.Generic.List<string>() { "#005fad", "#a119a3", "#7ab510", "#de1206", "#8d3291", "#3b85d2" };
			}
			if (paletteName == nameof(PredefinedPalettes.Minimal))
			{
				return new System.Collections.Generic.List<string>() { "#7c746b", "#665c54", "#918980", "#c1bab1", "#b28c37", "#8d763d" };
			}
			if (paletteName == nameof(PredefinedPalettes.MissionControl))
			{
				return new System.Collections.Generic.List<string>() { "#f5943a", "#d05440", "#95bf4c", "#fde96f", "#5bc3f0", "#365762" };
			}
			// Monotone is the shortest palette, at five entries. Code that assumes six colours and
			// reads index 5 from this list would get an ArgumentOutOfRangeException from the List
			// indexer.
			if (paletteName == nameof(PredefinedPalettes.Monotone))
			{
				return new System.Collections.Generic.List<string>() { "#9c9e9f", "#6e6e6e", "#676767", "#a9a9a9", "#e1e1e1" };
			}
			if (paletteName == nameof(PredefinedPalettes.Neptune))
			{
				return new System.Collections.Generic.List<string>() { "#007cff", "#004e9d", "#caca00", "#f3f303", "#940000", "#df0000" };
			}
			if (paletteName == nameof(PredefinedPalettes.Nova))
			{
				return new System.Collections.Generic.List<string>() { "#b34aee", "#d19100", "#f20cd6", "#ff54c0", "#de1d61", "#7200e1" };
			}
			if (paletteName == nameof(PredefinedPalettes.Oblivion))
			{
				return new System.Collections.Generic.List<string>() { "#b0c20e", "#e6bc39", "#ff8e3b", "#f55a58", "#ff726d", "#ff8b84" };
			}
			if (paletteName == nameof(PredefinedPalettes.Observatory))
			{
				// Entries are returned exactly as written, and letter case is not normalized.
				// "#6D45A5" therefore stays uppercase while the neighbouring entries are
				// lowercase, so string comparisons against these values must allow for both cases.
				return new System.Collections.Generic.List<string>() { "#ffc800", "#ff9a03", "#ff0707", "#9c0000", "#6D45A5", "#ae03a1" };
			}
			if (paletteName == nameof(PredefinedPalettes.Office))
			{
				return new System.Collections.Generic.List<string>() { "#be5000", "#32325a", "#c3cd00", "#bd9600", "#840404", "#93916c" };
			}
			if (paletteName == nameof(PredefinedPalettes.Olympic))
			{
				return new System.Collections.Generic.List<string>() { "#4b9fa6", "#577ed6", "#ffffff", "#fcfa49", "#ef3b3c", "#318addM" };
			}
			if (paletteName == nameof(PredefinedPalettes.OpalFalls))
			{
				return new System.Collections.Generic.List<string>() { "#ff8d35", "#ff0000", "#ffc500", "#f2a01d", "#ff5008", "#ff3e00" };
			}
			// Reached for a null, empty, misspelled or differently cased name once all 39
			// comparisons have failed. An empty list is returned rather than null, so callers can
			// test Count == 0 and need no null check before enumerating.
			return (new System.Collections.Generic.List<string>());
		}
	}
}
