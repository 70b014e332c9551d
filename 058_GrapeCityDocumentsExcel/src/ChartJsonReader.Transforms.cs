/*
 * Builds a DrawingContainerLite from a JSON object of color transforms by streaming tokens from a
 * Json.NET reader. ReadTransforms walks the object's properties. For each recognized key it reads
 * the array that follows, passes the elements to a per-kind helper elsewhere in this partial
 * class, and stores the list in its own property of the container. The scalar key "val" becomes a
 * ColorSchemeKind. Both methods record the reader's depth on entry and stop at the first closing
 * token back at that depth, so the caller's reader is left on the consumed value's closing brace.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	// The spreadsheet engine's NamedColor stands in the global namespace, which outranks this file's usings.
	using NamedColor = GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor;

	internal partial class ChartJsonReader
	{
		/// <summary>
		/// Expects the reader to sit on the opening brace of the transforms object, because the
		/// depth of that token becomes the stopping level. Keys not listed in the switch change
		/// nothing. A key given twice keeps only its last array, since each case assigns a new list
		/// instead of appending to the old one.
		/// </summary>
		public static DrawingContainerLite ReadTransforms(Newtonsoft.Json.JsonTextReader a)
		{
			// Created before the loop so every exit path returns a container, including end of
			// input. Properties for keys that never appear keep the container's own initial
			// values.
			DrawingContainerLite result = new DrawingContainerLite();
			// Worked example: with the opening brace at depth 0, "tint" is at depth 1, its '[' at
			// depth 1 and its elements at depth 2, and the object's closing brace returns to depth
			// 0.
			int objectDepth = a.Depth;
			while (a.Read())
			{
				// Only an EndObject back at the entry depth ends the walk. Closing braces of
				// nested objects are deeper and are passed over. If Read returns false first, the
				// loop also ends.
				if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectDepth >= a.Depth)
				{
					break;
				}
				// Values are handled only through the property name that precedes them; every
				// other token reaching this point is read and ignored.
				if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (a.Value as string)
					{
					case "tint":
						{
							List<OoSettingGroupC> tints = new List<OoSettingGroupC>();
							// Moves from the property name onto the array's opening bracket, so
							// arrayDepth records the bracket's own level and the inner loop can
							// stop at the matching bracket.
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								// An empty array breaks out at once, and the empty list is still
								// assigned, replacing the property's earlier value.
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								// Every token inside the array other than its closing bracket goes
								// to the helper, whatever its token type, so the helper decides
								// how a single element is read.
								tints.Add(ReadPercentValue(a, false));
							}
							result.RootItems = tints;
							break;
						}
					case "shade":
						{
							List<OoSettingGroupC> shades = new List<OoSettingGroupC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								shades.Add(ReadPercentValue(a, false));
							}
							result.Items = shades;
							break;
						}
					case "comp":
						{
							List<OoEmptyModelA> complements = new List<OoEmptyModelA>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								// Unlike the percent-based kinds, these object-valued kinds pass
								// only StartObject tokens to their helper, and any other token at
								// this level is skipped.
								if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
								{
									complements.Add(ReadComplementColor(a));
								}
							}
							result.Markers = complements;
							break;
						}
					case "inv":
						{
							List<OoEmptyModelB> inverses = new List<OoEmptyModelB>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
								{
									inverses.Add(ReadInverseColor(a));
								}
							}
							result.Labels = inverses;
							break;
						}
					case "gray":
						{
							List<OoEmptyModelC> grays = new List<OoEmptyModelC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
								{
									grays.Add(ReadGrayscaleColor(a));
								}
							}
							result.Groups = grays;
							break;
						}
					// alpha reuses the same helper and element type as tint and shade, but fills
					// its own property.
					case "alpha":
						{
							List<OoSettingGroupC> alphas = new List<OoSettingGroupC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								alphas.Add(ReadPercentValue(a, false));
							}
							result.Outlines = alphas;
							break;
						}
					case "alphaMod":
						{
							List<OoSettingGroupA> alphaMods = new List<OoSettingGroupA>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								// alphaMod and hueMod share the percent-modifier helper and
								// element type, while alphaOff uses the offset variant with its
								// own type.
								alphaMods.Add(ReadPercentModifier(a, false));
							}
							result.Fills = alphaMods;
							break;
						}
					case "alphaOff":
						{
							List<OoSettingGroupB> alphaOffsets = new List<OoSettingGroupB>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								alphaOffsets.Add(ReadPercentOffsetModifier(a, false));
							}
							result.Strokes = alphaOffsets;
							break;
						}
					// Hue values and hue offsets each have a dedicated helper and element type,
					// separate from the percent readers above.
					case "hue":
						{
							List<OoIntSettingB> hues = new List<OoIntSettingB>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								hues.Add(ReadHueValue(a, false));
							}
							result.Shadows = hues;
							break;
						}
					case "hueMod":
						{
							List<OoSettingGroupA> hueMods = new List<OoSettingGroupA>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								hueMods.Add(ReadPercentModifier(a, false));
							}
							result.Effects = hueMods;
							break;
						}
					case "hueOff":
						{
							List<OoIntSettingA> hueOffsets = new List<OoIntSettingA>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								hueOffsets.Add(ReadHueOffsetValue(a, false));
							}
							result.Connectors = hueOffsets;
							break;
						}
					// All fifteen keys from sat through blueOff read their elements with
					// ReadColorModifier into OoIntSettingC lists. Only the target property
					// differs, so editing one case leaves the others unchanged.
					case "sat":
						{
							List<OoIntSettingC> sats = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								sats.Add(ReadColorModifier(a, false));
							}
							result.LeftShapes = sats;
							break;
						}
					case "satMod":
						{
							List<OoIntSettingC> satMods = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								satMods.Add(ReadColorModifier(a, false));
							}
							result.RightShapes = satMods;
							break;
						}
					case "satOff":
						{
							List<OoIntSettingC> satOffsets = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								satOffsets.Add(ReadColorModifier(a, false));
							}
							result.TopShapes = satOffsets;
							break;
						}
					case "lum":
						{
							List<OoIntSettingC> lums = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								lums.Add(ReadColorModifier(a, false));
							}
							result.BottomShapes = lums;
							break;
						}
					case "lumMod":
						{
							List<OoIntSettingC> lumMods = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								lumMods.Add(ReadColorModifier(a, false));
							}
							result.FrontShapes = lumMods;
							break;
						}
					case "lumOff":
						{
							List<OoIntSettingC> lumOffsets = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								lumOffsets.Add(ReadColorModifier(a, false));
							}
							result.BackShapes = lumOffsets;
							break;
						}
					case "red":
						{
							List<OoIntSettingC> reds = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								reds.Add(ReadColorModifier(a, false));
							}
							result.InnerShapes = reds;
							break;
						}
					case "redMod":
						{
							List<OoIntSettingC> redMods = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								redMods.Add(ReadColorModifier(a, false));
							}
							result.OuterShapes = redMods;
							break;
						}
					case "redOff":
						{
							List<OoIntSettingC> redOffsets = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								redOffsets.Add(ReadColorModifier(a, false));
							}
							result.HeaderShapes = redOffsets;
							break;
						}
					case "green":
						{
							List<OoIntSettingC> greens = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								greens.Add(ReadColorModifier(a, false));
							}
							result.FooterShapes = greens;
							break;
						}
					case "greenMod":
						{
							List<OoIntSettingC> greenMods = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								greenMods.Add(ReadColorModifier(a, false));
							}
							result.MarkerShapes = greenMods;
							break;
						}
					case "greenOff":
						{
							List<OoIntSettingC> greenOffsets = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								greenOffsets.Add(ReadColorModifier(a, false));
							}
							result.TextShapes = greenOffsets;
							break;
						}
					case "blue":
						{
							List<OoIntSettingC> blues = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								blues.Add(ReadColorModifier(a, false));
							}
							result.ImageShapes = blues;
							break;
						}
					case "blueMod":
						{
							List<OoIntSettingC> blueMods = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								blueMods.Add(ReadColorModifier(a, false));
							}
							result.LineShapes = blueMods;
							break;
						}
					case "blueOff":
						{
							List<OoIntSettingC> blueOffsets = new List<OoIntSettingC>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								blueOffsets.Add(ReadColorModifier(a, false));
							}
							result.AreaShapes = blueOffsets;
							break;
						}
					// gamma and invGamma follow the same rule as comp, inv and gray: only
					// StartObject tokens are passed to the helper.
					case "gamma":
						{
							List<OoEmptyModelD> gammas = new List<OoEmptyModelD>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
								{
									gammas.Add(ReadGammaColor(a));
								}
							}
							result.Notes = gammas;
							break;
						}
					case "invGamma":
						{
							List<OoEmptyModelE> invGammas = new List<OoEmptyModelE>();
							a.Read();
							int arrayDepth = a.Depth;
							while (a.Read())
							{
								if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && arrayDepth >= a.Depth)
								{
									break;
								}
								if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
								{
									invGammas.Add(ReadInvGammaColor(a));
								}
							}
							result.Annotations = invGammas;
							break;
						}
					case "val":
						// Steps onto the value token itself, because "val" holds a single scalar
						// rather than an array.
						a.Read();
						// Json.NET gives JSON integers as Int64, and Convert narrows them with a
						// check, so a number outside the int range throws OverflowException. A
						// float such as 2.5 rounds to the even 2, a numeric string is parsed, and
						// a JSON null gives 0. The enum cast keeps whatever integer results, named
						// member or not.
						result.Theme = (ColorSchemeKind)Convert.ToInt32(a.Value);
						break;
					}
				}
			}
			// Reached either at the object's closing brace or at end of input. In the second case
			// the container holds whatever was read up to that point.
			return result;
		}

		/// <summary>
		/// Consumes one preset-color object from the reader and stops at the closing brace at the
		/// entry depth, so the caller continues after the object. It returns the value set before
		/// the loop.
		/// </summary>
		public static NamedColor ReadPresetColor(Newtonsoft.Json.JsonTextReader a)
		{
			NamedColor result = NamedColor.aliceBlue;
			// Same stopping rule as ReadTransforms: record the depth of the opening token, and
			// treat only an EndObject at that depth as the end of this object.
			int objectDepth = a.Depth;
			while (a.Read())
			{
				// Closing braces of nested objects sit deeper and do not end the loop. If the
				// input runs out first, Read returns false and the loop ends there.
				if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && objectDepth >= a.Depth)
				{
					break;
				}
				if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string propertyName = a.Value as string;
				}
			}
			return result;
		}
	}
}
