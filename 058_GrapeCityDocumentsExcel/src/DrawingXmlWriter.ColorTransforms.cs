/*
 * Serializes two drawing models to JSON through a JsonStreamWriter2, one object per call, where
 * each populated collection becomes a named array property. The first two writers emit the same
 * keys in the same fixed order, reading collections with the same names. The second writer also
 * appends three scalar properties, and the third ignores its argument and emits an empty object.
 * Eleven of the leading kinds and the last two go through per-element writer calls between
 * StartArray and EndArray; the fifteen middle kinds are reduced to each element's Value and
 * written with one WriteArray call. Each property is closed with EndProperty before the next name,
 * and the writer is neither created nor flushed here.
 */
using System;
using System.Linq;

using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter
	{
		/// <summary>
		/// Writes exactly one JSON object at the writer's current position, so it must be called
		/// where a value may start, such as right after a property name. A null b still yields an
		/// empty object rather than nothing, which keeps the surrounding JSON well formed.
		/// </summary>
		public static void WriteColorTransforms(JsonStreamWriter2 a, SheetDrawingModel b)
		{
			a.StartObject();
			if (b != null)
			{
				// Each collection is checked for both null and Count > 0, so an absent or empty
				// list adds no key and these keys never carry an empty array. The key order set
				// here is fixed and matches WriteHslColorTransforms.
				if (b.Anchors != null && b.Anchors.Count > 0)
				{
					a.WritePropertyName("tint");
					a.StartArray();
					foreach (var x in b.Anchors)
					{
						// The element goes to a per-kind writer that emits its value inside the
						// open array. Anchors, Guides and Notes share WriteFractionValue but land
						// under different keys: tint, shade and alpha.
						WriteFractionValue(a, x);
					}
					a.EndArray();
					// Every property block ends with EndProperty after its value, whether that
					// value came from StartArray/EndArray or from a single WriteArray call; all
					// later blocks keep this pairing.
					a.EndProperty();
				}
				if (b.Guides != null && b.Guides.Count > 0)
				{
					a.WritePropertyName("shade");
					a.StartArray();
					foreach (var x in b.Guides)
					{
						WriteFractionValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				// Connectors, Groups and Legends each use their own element writer instead of
				// WriteFractionValue.
				if (b.Connectors != null && b.Connectors.Count > 0)
				{
					a.WritePropertyName("comp");
					a.StartArray();
					foreach (var x in b.Connectors)
					{
						WriteComplement(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Groups != null && b.Groups.Count > 0)
				{
					a.WritePropertyName("inv");
					a.StartArray();
					foreach (var x in b.Groups)
					{
						WriteInverse(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Legends != null && b.Legends.Count > 0)
				{
					a.WritePropertyName("gray");
					a.StartArray();
					foreach (var x in b.Legends)
					{
						WriteGray(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Notes != null && b.Notes.Count > 0)
				{
					a.WritePropertyName("alpha");
					a.StartArray();
					foreach (var x in b.Notes)
					{
						WriteFractionValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				// Fills here and Shadows under hueMod share WriteModulatedValue, so one element
				// writer can feed several keys.
				if (b.Fills != null && b.Fills.Count > 0)
				{
					a.WritePropertyName("alphaMod");
					a.StartArray();
					foreach (var x in b.Fills)
					{
						WriteModulatedValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				// Borders uses WriteOffsetValue, while the hue offset under hueOff has its own
				// writer.
				if (b.Borders != null && b.Borders.Count > 0)
				{
					a.WritePropertyName("alphaOff");
					a.StartArray();
					foreach (var x in b.Borders)
					{
						WriteOffsetValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Lines != null && b.Lines.Count > 0)
				{
					a.WritePropertyName("hue");
					a.StartArray();
					foreach (var x in b.Lines)
					{
						WriteHue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Shadows != null && b.Shadows.Count > 0)
				{
					a.WritePropertyName("hueMod");
					a.StartArray();
					foreach (var x in b.Shadows)
					{
						WriteModulatedValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Textures != null && b.Textures.Count > 0)
				{
					a.WritePropertyName("hueOff");
					a.StartArray();
					foreach (var x in b.Textures)
					{
						WriteHueOffset(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Paths != null && b.Paths.Count > 0)
				{
					a.WritePropertyName("sat");
					// From sat through blueOff only each element's Value is kept. The list is
					// projected to an int[] in list order and written in one WriteArray call, with
					// no per-element writer. For example, Paths holding Values 50000 and 75000
					// becomes a sat array of 50000, 75000.
					int[] val = b.Paths.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Markers != null && b.Markers.Count > 0)
				{
					a.WritePropertyName("satMod");
					int[] val = b.Markers.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Labels != null && b.Labels.Count > 0)
				{
					a.WritePropertyName("satOff");
					int[] val = b.Labels.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Images != null && b.Images.Count > 0)
				{
					a.WritePropertyName("lum");
					int[] val = b.Images.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Tables != null && b.Tables.Count > 0)
				{
					a.WritePropertyName("lumMod");
					int[] val = b.Tables.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Charts != null && b.Charts.Count > 0)
				{
					a.WritePropertyName("lumOff");
					int[] val = b.Charts.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				// The red, green and blue groups repeat the plain, Mod and Off pattern of sat and
				// lum. They read Bars/Arrows/Callouts, Frames/Hyperlinks/Comments and
				// Cells/Fonts/Effects respectively.
				if (b.Bars != null && b.Bars.Count > 0)
				{
					a.WritePropertyName("red");
					int[] val = b.Bars.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Arrows != null && b.Arrows.Count > 0)
				{
					a.WritePropertyName("redMod");
					int[] val = b.Arrows.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Callouts != null && b.Callouts.Count > 0)
				{
					a.WritePropertyName("redOff");
					int[] val = b.Callouts.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Frames != null && b.Frames.Count > 0)
				{
					a.WritePropertyName("green");
					int[] val = b.Frames.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Hyperlinks != null && b.Hyperlinks.Count > 0)
				{
					a.WritePropertyName("greenMod");
					int[] val = b.Hyperlinks.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Comments != null && b.Comments.Count > 0)
				{
					a.WritePropertyName("greenOff");
					int[] val = b.Comments.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Cells != null && b.Cells.Count > 0)
				{
					a.WritePropertyName("blue");
					int[] val = b.Cells.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Fonts != null && b.Fonts.Count > 0)
				{
					a.WritePropertyName("blueMod");
					int[] val = b.Fonts.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Effects != null && b.Effects.Count > 0)
				{
					a.WritePropertyName("blueOff");
					int[] val = b.Effects.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				// Pictures and Embeds switch back to per-element writers, WriteGamma and
				// WriteInverseGamma, inside an explicit array.
				if (b.Pictures != null && b.Pictures.Count > 0)
				{
					a.WritePropertyName("gamma");
					a.StartArray();
					foreach (var x in b.Pictures)
					{
						WriteGamma(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Embeds != null && b.Embeds.Count > 0)
				{
					a.WritePropertyName("invGamma");
					a.StartArray();
					foreach (var x in b.Embeds)
					{
						WriteInverseGamma(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				// Payload is tested only for null, unlike the collections above, so a non-null but
				// empty Payload still writes val as an empty array. It is also the one key that
				// WriteHslColorTransforms does not produce.
				if (b.Payload != null)
				{
					// Each element is converted with an explicit int cast, so WriteArray receives
					// the same int[] form as the projected lists above.
					int[] val = b.Payload.Select(__x => (int)__x).ToArray();
					a.WritePropertyName("val");
					a.WriteArray(val);
					a.EndProperty();
				}
			}
			// Closes the object opened at the start on both the null and non-null paths.
			a.EndObject();
		}
		/// <summary>
		/// Emits tint through invGamma exactly as WriteColorTransforms does, reading the same
		/// collection names in the same order, but from a SheetDrawingInfo. It writes no val and
		/// appends hue1, sat1 and lum1, so keeping the two outputs aligned means editing both
		/// methods together.
		/// </summary>
		public static void WriteHslColorTransforms(JsonStreamWriter2 a, SheetDrawingInfo b)
		{
			a.StartObject();
			if (b != null)
			{
				// As in WriteColorTransforms, a null or empty collection produces no key.
				if (b.Anchors != null && b.Anchors.Count > 0)
				{
					a.WritePropertyName("tint");
					a.StartArray();
					foreach (var x in b.Anchors)
					{
						WriteFractionValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Guides != null && b.Guides.Count > 0)
				{
					a.WritePropertyName("shade");
					a.StartArray();
					foreach (var x in b.Guides)
					{
						WriteFractionValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Connectors != null && b.Connectors.Count > 0)
				{
					a.WritePropertyName("comp");
					a.StartArray();
					foreach (var x in b.Connectors)
					{
						WriteComplement(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Groups != null && b.Groups.Count > 0)
				{
					a.WritePropertyName("inv");
					a.StartArray();
					foreach (var x in b.Groups)
					{
						WriteInverse(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Legends != null && b.Legends.Count > 0)
				{
					a.WritePropertyName("gray");
					a.StartArray();
					foreach (var x in b.Legends)
					{
						WriteGray(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Notes != null && b.Notes.Count > 0)
				{
					a.WritePropertyName("alpha");
					a.StartArray();
					foreach (var x in b.Notes)
					{
						WriteFractionValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Fills != null && b.Fills.Count > 0)
				{
					a.WritePropertyName("alphaMod");
					a.StartArray();
					foreach (var x in b.Fills)
					{
						WriteModulatedValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Borders != null && b.Borders.Count > 0)
				{
					a.WritePropertyName("alphaOff");
					a.StartArray();
					foreach (var x in b.Borders)
					{
						WriteOffsetValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Lines != null && b.Lines.Count > 0)
				{
					a.WritePropertyName("hue");
					a.StartArray();
					foreach (var x in b.Lines)
					{
						WriteHue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Shadows != null && b.Shadows.Count > 0)
				{
					a.WritePropertyName("hueMod");
					a.StartArray();
					foreach (var x in b.Shadows)
					{
						WriteModulatedValue(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Textures != null && b.Textures.Count > 0)
				{
					a.WritePropertyName("hueOff");
					a.StartArray();
					foreach (var x in b.Textures)
					{
						WriteHueOffset(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				// The same Value-to-int[] projection as in WriteColorTransforms applies to sat
				// through blueOff.
				if (b.Paths != null && b.Paths.Count > 0)
				{
					a.WritePropertyName("sat");
					int[] val = b.Paths.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Markers != null && b.Markers.Count > 0)
				{
					a.WritePropertyName("satMod");
					int[] val = b.Markers.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Labels != null && b.Labels.Count > 0)
				{
					a.WritePropertyName("satOff");
					int[] val = b.Labels.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Images != null && b.Images.Count > 0)
				{
					a.WritePropertyName("lum");
					int[] val = b.Images.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Tables != null && b.Tables.Count > 0)
				{
					a.WritePropertyName("lumMod");
					int[] val = b.Tables.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Charts != null && b.Charts.Count > 0)
				{
					a.WritePropertyName("lumOff");
					int[] val = b.Charts.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Bars != null && b.Bars.Count > 0)
				{
					a.WritePropertyName("red");
					int[] val = b.Bars.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Arrows != null && b.Arrows.Count > 0)
				{
					a.WritePropertyName("redMod");
					int[] val = b.Arrows.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Callouts != null && b.Callouts.Count > 0)
				{
					a.WritePropertyName("redOff");
					int[] val = b.Callouts.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Frames != null && b.Frames.Count > 0)
				{
					a.WritePropertyName("green");
					int[] val = b.Frames.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Hyperlinks != null && b.Hyperlinks.Count > 0)
				{
					a.WritePropertyName("greenMod");
					int[] val = b.Hyperlinks.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Comments != null && b.Comments.Count > 0)
				{
					a.WritePropertyName("greenOff");
					int[] val = b.Comments.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Cells != null && b.Cells.Count > 0)
				{
					a.WritePropertyName("blue");
					int[] val = b.Cells.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Fonts != null && b.Fonts.Count > 0)
				{
					a.WritePropertyName("blueMod");
					int[] val = b.Fonts.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				if (b.Effects != null && b.Effects.Count > 0)
				{
					a.WritePropertyName("blueOff");
					int[] val = b.Effects.Select(__x => __x.Value).ToArray();
					a.WriteArray(val);
					a.EndProperty();
				}
				// Gamma and inverse-gamma lists are again written element by element, in the same
				// position as in WriteColorTransforms.
				if (b.Pictures != null && b.Pictures.Count > 0)
				{
					a.WritePropertyName("gamma");
					a.StartArray();
					foreach (var x in b.Pictures)
					{
						WriteGamma(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				if (b.Embeds != null && b.Embeds.Count > 0)
				{
					a.WritePropertyName("invGamma");
					a.StartArray();
					foreach (var x in b.Embeds)
					{
						WriteInverseGamma(a, x);
					}
					a.EndArray();
					a.EndProperty();
				}
				// hue1, sat1 and lum1 are written unconditionally once b is non-null, even when
				// every collection was skipped. A non-null b therefore always yields at least
				// these three keys, placed after invGamma.
				a.WriteProperty("hue1", b.Flags);
				// StartMarker and EndMarker are dereferenced for their Value with no null check,
				// so this step relies on both being set whenever b is non-null.
				a.WriteProperty("sat1", b.StartMarker.Value);
				a.WriteProperty("lum1", b.EndMarker.Value);
			}
			// Closes the object on both the null and non-null paths, mirroring the StartObject
			// above.
			a.EndObject();
		}
		/// <summary>
		/// Always writes an empty object and never reads b, giving the same output as passing null
		/// to the other two writers. SystemColor callers thus get the same object shape with no
		/// keys.
		/// </summary>
		public static void WriteEmptyColorTransforms(JsonStreamWriter2 a, SystemColor b)
		{
			a.StartObject();
			a.EndObject();
		}
	}
}
