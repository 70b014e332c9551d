/*
 * Serializes drawing color models into JSON objects through a JsonStreamWriter2, with one static
 * method per color kind in this part of DrawingXmlWriter. WriteSysColor and WriteSrgbColor check
 * the same sequence of optional modifier lists on their container and emit each non-empty list as
 * a named array. They then write a numeric "val" property, and WriteSysColor also appends
 * "lastClr". List elements are written either by per-element helper writers on this class or by
 * projecting each setting's Value into an int array. WriteSchemeColor and WritePlaceholderColor
 * emit an empty object without reading their argument, and every method closes the one object it
 * opened.
 */
using System.Linq;
namespace GrapeCity.Documents.Excel {
	internal partial class DrawingXmlWriter {
		/// <summary>
		/// Writes one JSON object for a DrawingContainer, with properties in the fixed order of the
		/// checks below. The keys come from the string literals, not from the collection names:
		/// RootItems becomes tint, Items becomes shade, Markers becomes comp, Outlines becomes
		/// alpha, and so on. A null list and an empty list give the same output, because both skip
		/// the key entirely rather than writing an empty array.
		/// </summary>
		public static void WriteSysColor(JsonStreamWriter2 stylist, GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainer color)
		{
			// The object is opened before the null check, so a null color still produces exactly
			// one value, an empty object, and the caller's surrounding structure stays well
			// formed.
			stylist.StartObject();
			if (color != null) {
				// Each block keeps the same call order: WritePropertyName, then the value
				// (StartArray through EndArray, or a single WriteArray), then EndProperty. Keeping
				// this pairing in every block means each later key starts from the same nesting
				// level.
				if (color.RootItems != null && color.RootItems.Count > 0) {
					stylist.WritePropertyName(@"tint");
					stylist.StartArray();
					// Each tint entry is handed to WriteFractionValue in list order. For example,
					// two RootItems produce tint as a two-element array with one helper call per
					// element.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupC tint in color.RootItems) {
						WriteFractionValue(stylist, tint);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Items != null && color.Items.Count > 0) {
					stylist.WritePropertyName(@"shade");
					stylist.StartArray();
					// Shade uses the same element type and helper as tint and alpha, so all three
					// arrays share one entry format.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupC shade in color.Items) {
						WriteFractionValue(stylist, shade);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Markers != null && color.Markers.Count > 0) {
					stylist.WritePropertyName(@"comp");
					stylist.StartArray();
					// Markers hold OoEmptyModelA entries, each written by WriteComplement. The
					// comp array length equals Markers.Count.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelA complement in color.Markers) {
						WriteComplement(stylist, complement);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Labels != null && color.Labels.Count > 0) {
					stylist.WritePropertyName(@"inv");
					stylist.StartArray();
					// Labels entries are OoEmptyModelB and go through WriteInverse, one array
					// element per entry.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelB inverse in color.Labels) {
						WriteInverse(stylist, inverse);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Groups != null && color.Groups.Count > 0) {
					stylist.WritePropertyName(@"gray");
					stylist.StartArray();
					// Groups entries are OoEmptyModelC and go through WriteGray.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelC gray in color.Groups) {
						WriteGray(stylist, gray);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Outlines != null && color.Outlines.Count > 0) {
					stylist.WritePropertyName(@"alpha");
					stylist.StartArray();
					// Alpha reuses WriteFractionValue with OoSettingGroupC entries, the same
					// pairing as tint and shade.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupC alpha in color.Outlines) {
						WriteFractionValue(stylist, alpha);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Fills != null && color.Fills.Count > 0) {
					stylist.WritePropertyName(@"alphaMod");
					stylist.StartArray();
					// Fills and Effects both hold OoSettingGroupA and both use
					// WriteModulatedValue, for alphaMod here and hueMod below.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupA alphaMod in color.Fills) {
						WriteModulatedValue(stylist, alphaMod);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Strokes != null && color.Strokes.Count > 0) {
					stylist.WritePropertyName(@"alphaOff");
					stylist.StartArray();
					// Strokes hold OoSettingGroupB, the only list here written by
					// WriteOffsetValue.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupB alphaOff in color.Strokes) {
						WriteOffsetValue(stylist, alphaOff);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Shadows != null && color.Shadows.Count > 0) {
					stylist.WritePropertyName(@"hue");
					stylist.StartArray();
					// Hue takes OoIntSettingB through WriteHue, while hueOff below takes
					// OoIntSettingA through WriteHueOffset. The element type must stay matched to
					// its helper when either list changes.
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoIntSettingB hue in color.Shadows) {
						WriteHue(stylist, hue);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Effects != null && color.Effects.Count > 0) {
					stylist.WritePropertyName(@"hueMod");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupA hueMod in color.Effects) {
						WriteModulatedValue(stylist, hueMod);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Connectors != null && color.Connectors.Count > 0) {
					stylist.WritePropertyName(@"hueOff");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoIntSettingA hueOff in color.Connectors) {
						WriteHueOffset(stylist, hueOff);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.LeftShapes != null && color.LeftShapes.Count > 0) {
					stylist.WritePropertyName(@"sat");
					// From sat through blueOff, fifteen lists skip per-element helpers. Each
					// setting's int Value is projected, materialized with ToArray and written in
					// one WriteArray call. For example, LeftShapes with Values 50000 and 25000
					// writes sat as [50000, 25000].
					int[] satValues = (color.LeftShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(satValues);
					stylist.EndProperty();
				}
				if (color.RightShapes != null && color.RightShapes.Count > 0) {
					stylist.WritePropertyName(@"satMod");
					int[] satModValues = (color.RightShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(satModValues);
					stylist.EndProperty();
				}
				if (color.TopShapes != null && color.TopShapes.Count > 0) {
					stylist.WritePropertyName(@"satOff");
					int[] satOffValues = (color.TopShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(satOffValues);
					stylist.EndProperty();
				}
				if (color.BottomShapes != null && color.BottomShapes.Count > 0) {
					stylist.WritePropertyName(@"lum");
					int[] lumValues = (color.BottomShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(lumValues);
					stylist.EndProperty();
				}
				if (color.FrontShapes != null && color.FrontShapes.Count > 0) {
					stylist.WritePropertyName(@"lumMod");
					int[] lumModValues = (color.FrontShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(lumModValues);
					stylist.EndProperty();
				}
				if (color.BackShapes != null && color.BackShapes.Count > 0) {
					stylist.WritePropertyName(@"lumOff");
					int[] lumOffValues = (color.BackShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(lumOffValues);
					stylist.EndProperty();
				}
				if (color.InnerShapes != null && color.InnerShapes.Count > 0) {
					// The red, green and blue groups each come as plain, Mod and Off keys. They
					// read InnerShapes/OuterShapes/HeaderShapes,
					// FooterShapes/MarkerShapes/TextShapes and ImageShapes/LineShapes/AreaShapes
					// respectively.
					stylist.WritePropertyName(@"red");
					int[] redValues = (color.InnerShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(redValues);
					stylist.EndProperty();
				}
				if (color.OuterShapes != null && color.OuterShapes.Count > 0) {
					stylist.WritePropertyName(@"redMod");
					int[] redModValues = (color.OuterShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(redModValues);
					stylist.EndProperty();
				}
				if (color.HeaderShapes != null && color.HeaderShapes.Count > 0) {
					stylist.WritePropertyName(@"redOff");
					int[] redOffValues = (color.HeaderShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(redOffValues);
					stylist.EndProperty();
				}
				if (color.FooterShapes != null && color.FooterShapes.Count > 0) {
					stylist.WritePropertyName(@"green");
					int[] greenValues = (color.FooterShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(greenValues);
					stylist.EndProperty();
				}
				if (color.MarkerShapes != null && color.MarkerShapes.Count > 0) {
					stylist.WritePropertyName(@"greenMod");
					int[] greenModValues = (color.MarkerShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(greenModValues);
					stylist.EndProperty();
				}
				if (color.TextShapes != null && color.TextShapes.Count > 0) {
					stylist.WritePropertyName(@"greenOff");
					int[] greenOffValues = (color.TextShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(greenOffValues);
					stylist.EndProperty();
				}
				if (color.ImageShapes != null && color.ImageShapes.Count > 0) {
					stylist.WritePropertyName(@"blue");
					int[] blueValues = (color.ImageShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(blueValues);
					stylist.EndProperty();
				}
				if (color.LineShapes != null && color.LineShapes.Count > 0) {
					stylist.WritePropertyName(@"blueMod");
					int[] blueModValues = (color.LineShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(blueModValues);
					stylist.EndProperty();
				}
				if (color.AreaShapes != null && color.AreaShapes.Count > 0) {
					stylist.WritePropertyName(@"blueOff");
					int[] blueOffValues = (color.AreaShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(blueOffValues);
					stylist.EndProperty();
				}
				if (color.Notes != null && color.Notes.Count > 0) {
					// Gamma and invGamma return to per-element helpers: Notes entries go through
					// WriteGamma and Annotations entries through WriteInverseGamma.
					stylist.WritePropertyName(@"gamma");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelD gamma in color.Notes) {
						WriteGamma(stylist, gamma);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Annotations != null && color.Annotations.Count > 0) {
					stylist.WritePropertyName(@"invGamma");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelE invGamma in color.Annotations) {
						WriteInverseGamma(stylist, invGamma);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				// Val is written for every non-null container, even when all the lists above were
				// skipped, so the smallest non-empty output is an object holding only val. Theme
				// is cast to int, so the numeric value is emitted, not a name.
				stylist.WriteProperty("val", (int)(color.Theme));
				if (color.Payload != null) {
					// Only null is tested here, so an empty Payload still writes lastClr as an
					// empty array. Otherwise each element is cast to int and kept in order, so a
					// three-element Payload yields three numbers. ToArray runs before the key is
					// written, so Payload is fully enumerated before the writer state changes.
					int[] lastColor = (color.Payload.Select((channel) => (int)(channel))).ToArray();
					stylist.WritePropertyName(@"lastClr");
					stylist.WriteArray(lastColor);
					stylist.EndProperty();
				}
			}
			// Both the null path and the non-null path reach this close, matching the StartObject
			// at the top.
			stylist.EndObject();
		}
		/// <summary>
		/// Writes an empty JSON object for any ColorSchemeKind value. The argument is never read,
		/// so every scheme color serializes identically.
		/// </summary>
		public static void WriteSchemeColor(JsonStreamWriter2 stylist, GrapeCity.Documents.Excel.Drawing.OOModels.ColorSchemeKind color)
		{
			stylist.StartObject();
			stylist.EndObject();
		}
		/// <summary>
		/// Applies the same key order and per-list rules as WriteSysColor to a
		/// DrawingContainerLite, with the same collection-to-key mapping. It writes val but no
		/// lastClr, so its output never carries that key. A null color again yields an empty
		/// object.
		/// </summary>
		public static void WriteSrgbColor(JsonStreamWriter2 stylist, GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainerLite color)
		{
			stylist.StartObject();
			if (color != null) {
				// As in WriteSysColor, a list that is null or has zero items leaves no key behind.
				if (color.RootItems != null && color.RootItems.Count > 0) {
					stylist.WritePropertyName(@"tint");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupC tint in color.RootItems) {
						WriteFractionValue(stylist, tint);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Items != null && color.Items.Count > 0) {
					stylist.WritePropertyName(@"shade");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupC shade in color.Items) {
						WriteFractionValue(stylist, shade);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				// Complement, inverse and gray entries each keep their own element type and
				// helper, mirroring the system color path.
				if (color.Markers != null && color.Markers.Count > 0) {
					stylist.WritePropertyName(@"comp");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelA complement in color.Markers) {
						WriteComplement(stylist, complement);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Labels != null && color.Labels.Count > 0) {
					stylist.WritePropertyName(@"inv");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelB inverse in color.Labels) {
						WriteInverse(stylist, inverse);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Groups != null && color.Groups.Count > 0) {
					stylist.WritePropertyName(@"gray");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelC gray in color.Groups) {
						WriteGray(stylist, gray);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Outlines != null && color.Outlines.Count > 0) {
					stylist.WritePropertyName(@"alpha");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupC alpha in color.Outlines) {
						WriteFractionValue(stylist, alpha);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				// AlphaMod and hueMod again share WriteModulatedValue, and alphaOff uses
				// WriteOffsetValue.
				if (color.Fills != null && color.Fills.Count > 0) {
					stylist.WritePropertyName(@"alphaMod");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupA alphaMod in color.Fills) {
						WriteModulatedValue(stylist, alphaMod);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Strokes != null && color.Strokes.Count > 0) {
					stylist.WritePropertyName(@"alphaOff");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupB alphaOff in color.Strokes) {
						WriteOffsetValue(stylist, alphaOff);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Shadows != null && color.Shadows.Count > 0) {
					stylist.WritePropertyName(@"hue");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoIntSettingB hue in color.Shadows) {
						WriteHue(stylist, hue);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Effects != null && color.Effects.Count > 0) {
					stylist.WritePropertyName(@"hueMod");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoSettingGroupA hueMod in color.Effects) {
						WriteModulatedValue(stylist, hueMod);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Connectors != null && color.Connectors.Count > 0) {
					stylist.WritePropertyName(@"hueOff");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoIntSettingA hueOff in color.Connectors) {
						WriteHueOffset(stylist, hueOff);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				// This uses the same Value projection as in WriteSysColor, and each of the fifteen
				// channel lists becomes one int array through WriteArray.
				if (color.LeftShapes != null && color.LeftShapes.Count > 0) {
					stylist.WritePropertyName(@"sat");
					int[] satValues = (color.LeftShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(satValues);
					stylist.EndProperty();
				}
				if (color.RightShapes != null && color.RightShapes.Count > 0) {
					stylist.WritePropertyName(@"satMod");
					int[] satModValues = (color.RightShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(satModValues);
					stylist.EndProperty();
				}
				if (color.TopShapes != null && color.TopShapes.Count > 0) {
					stylist.WritePropertyName(@"satOff");
					int[] satOffValues = (color.TopShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(satOffValues);
					stylist.EndProperty();
				}
				if (color.BottomShapes != null && color.BottomShapes.Count > 0) {
					stylist.WritePropertyName(@"lum");
					int[] lumValues = (color.BottomShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(lumValues);
					stylist.EndProperty();
				}
				if (color.FrontShapes != null && color.FrontShapes.Count > 0) {
					stylist.WritePropertyName(@"lumMod");
					int[] lumModValues = (color.FrontShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(lumModValues);
					stylist.EndProperty();
				}
				if (color.BackShapes != null && color.BackShapes.Count > 0) {
					stylist.WritePropertyName(@"lumOff");
					int[] lumOffValues = (color.BackShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(lumOffValues);
					stylist.EndProperty();
				}
				if (color.InnerShapes != null && color.InnerShapes.Count > 0) {
					stylist.WritePropertyName(@"red");
					int[] redValues = (color.InnerShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(redValues);
					stylist.EndProperty();
				}
				if (color.OuterShapes != null && color.OuterShapes.Count > 0) {
					stylist.WritePropertyName(@"redMod");
					int[] redModValues = (color.OuterShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(redModValues);
					stylist.EndProperty();
				}
				if (color.HeaderShapes != null && color.HeaderShapes.Count > 0) {
					stylist.WritePropertyName(@"redOff");
					int[] redOffValues = (color.HeaderShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(redOffValues);
					stylist.EndProperty();
				}
				if (color.FooterShapes != null && color.FooterShapes.Count > 0) {
					stylist.WritePropertyName(@"green");
					int[] greenValues = (color.FooterShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(greenValues);
					stylist.EndProperty();
				}
				if (color.MarkerShapes != null && color.MarkerShapes.Count > 0) {
					stylist.WritePropertyName(@"greenMod");
					int[] greenModValues = (color.MarkerShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(greenModValues);
					stylist.EndProperty();
				}
				if (color.TextShapes != null && color.TextShapes.Count > 0) {
					stylist.WritePropertyName(@"greenOff");
					int[] greenOffValues = (color.TextShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(greenOffValues);
					stylist.EndProperty();
				}
				if (color.ImageShapes != null && color.ImageShapes.Count > 0) {
					stylist.WritePropertyName(@"blue");
					int[] blueValues = (color.ImageShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(blueValues);
					stylist.EndProperty();
				}
				if (color.LineShapes != null && color.LineShapes.Count > 0) {
					stylist.WritePropertyName(@"blueMod");
					int[] blueModValues = (color.LineShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(blueModValues);
					stylist.EndProperty();
				}
				if (color.AreaShapes != null && color.AreaShapes.Count > 0) {
					stylist.WritePropertyName(@"blueOff");
					int[] blueOffValues = (color.AreaShapes.Select((setting) => setting.Value)).ToArray();
					stylist.WriteArray(blueOffValues);
					stylist.EndProperty();
				}
				// Gamma and invGamma are the last list-backed keys before val.
				if (color.Notes != null && color.Notes.Count > 0) {
					stylist.WritePropertyName(@"gamma");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelD gamma in color.Notes) {
						WriteGamma(stylist, gamma);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				if (color.Annotations != null && color.Annotations.Count > 0) {
					stylist.WritePropertyName(@"invGamma");
					stylist.StartArray();
					foreach (GrapeCity.Documents.Excel.Drawing.OOModels.OoEmptyModelE invGamma in color.Annotations) {
						WriteInverseGamma(stylist, invGamma);
					}
					stylist.EndArray();
					stylist.EndProperty();
				}
				// Val is the final property here, because this path reads no Payload. It is
				// written even when every list is absent.
				stylist.WriteProperty("val", (int)(color.Theme));
			}
			stylist.EndObject();
		}
		/// <summary>
		/// Writes an empty object whatever NamedColor is passed, including null. The caller gets a
		/// value in place but no properties from the color.
		/// </summary>
		public static void WritePlaceholderColor(JsonStreamWriter2 stylist, GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor color)
		{
			stylist.StartObject();
			stylist.EndObject();
		}
	}
}
