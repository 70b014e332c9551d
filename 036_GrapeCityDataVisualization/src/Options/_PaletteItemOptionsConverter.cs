/*
 * Turns a palette JSON value into a list of palette item options. A value that converts to a
 * predefined Palette enum member becomes one color item for each CSS color of that palette. Any
 * other value, single or array, is handed element by element to _fromJsonElement, which accepts
 * strings and objects. Elements that convert to null are left out of the list, so bad entries
 * shrink the result instead of ending the conversion.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _PaletteItemOptionsConverter : _JsonDeserializerConverter<List<IPaletteItemOption>>
	{
		public _PaletteItemOptionsConverter(bool strictMode) : base(strictMode)
		{
		}
		public override List<IPaletteItemOption> _fromJson(JsonElement json, _JsonDeserializerSettings settings)
		{
			var jsonAsList = new List<JsonElement>();
			// Null input yields null rather than an empty list.
			if (json.IsNull())
			{
				return null;
			}
			// The palette-name check runs before the array check, so a string matching a Palette
			// member becomes a whole palette rather than one color.
			var predefinedPalette = GrapeCity.DataVisualization.Chart._AnyTypeExtension._toEnumValueOrNull(json, typeof(Palette));
			if (predefinedPalette != null)
			{
				// The enum value is turned back into its name to look up the palette's CSS colors;
				// each color becomes a color item with no data type.
				return PaletteColorUtility.getPaletteColors(predefinedPalette.Value._enumValueToString(typeof(Palette))).map(css =>
				{
					var option = new _PaletteItemOption(null, settings.strictMode) { @type = PaletteItemType.PALETTE_COLOR_ITEM };
					var colorOption = _ColorOptionFactory._buildCssColorOptionFromCss(css);
					option.color = colorOption;
					return (IPaletteItemOption)option;
				});
			}
			if (json.IsArray())
			{
				jsonAsList = json.AsList();
			}
			else
			{
				// A lone value is wrapped in a one-element list so single values and arrays share
				// the loop below.
				jsonAsList = new List<JsonElement>() { json };
			}
			var result = new List<IPaletteItemOption>();
			foreach (var jelement in jsonAsList)
			{
				var option = this._fromJsonElement(jelement, settings);
				// Null elements and failed conversions are skipped, so the result can be shorter
				// than the input or empty.
				if (option != null)
				{
					result.push(option);
				}
			}
			return result;
		}

		/// <summary>
		/// Checks the forms in this order: string color, object with a non-null "type", object with
		/// "data" plus "color", then object with "color" alone.
		/// </summary>
		IPaletteItemOption _fromJsonElement(JsonElement json, _JsonDeserializerSettings settings)
		{
			if (json.IsNull())
			{
				return null;
			}
			//Palette Color Item (e.g. "magenta")
			if (json.IsString())
			{
				// A string is read as a single color; if it does not parse, the error is reported
				// and no item is made.
				var value = new _ColorOptionConverter(this._strictMode)._fromJson(json, settings);
				if (value != null)
				{
					return new _PaletteItemOption(null, settings.strictMode) { type = PaletteItemType.PALETTE_COLOR_ITEM, color = value };
				}
				this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
				return null;
			}
			//Palette Color List Item Object. (e.g. { data?:'int'|'datetime'|'string', color:'magenta' })
			if (json.IsObject())
			{
				if (json.Has("type"))
				{
					// A null "type" is treated as absent and falls through to key-based inference
					// below.
					if (!json.Get("type").IsNull())
					{
						var typeRaw = GrapeCity.DataVisualization.Chart._AnyTypeExtension._toEnumValueOrNull(json.Get("type"), typeof(PaletteItemType)); ;
						// A type name that is not a PaletteItemType member becomes null and
						// matches neither case.
						var type = typeRaw != null ? typeRaw.Value._enumValueToEnum<PaletteItemType>(typeof(PaletteItemType)) : (PaletteItemType?)null;
						switch (type)
						{
							case PaletteItemType.PALETTE_COLOR_LIST_ITEM:
								{
									// A list item needs both "data" and "color"; "data" without
									// "color" breaks out to the fallback.
									if (json.Has("data"))
									{
										if (json.Has("color"))
										{
											// The color is converted once to check it and again to
											// assign it.
											if (new _ColorOptionConverter(_strictMode)._fromJson(json.Get("color"), settings) != null)
											{
												return new _PaletteItemOption(null, settings.strictMode)
												{
													type = PaletteItemType.PALETTE_COLOR_LIST_ITEM,
													data = new _DataValueTypeConverter(false)._fromJson(json.Get("data"), settings),
													color = new _ColorOptionConverter(_strictMode)._fromJson(json.Get("color"), settings)
												};
											}
											this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
											return null;
										}
									}
									break;
								}
							case PaletteItemType.PALETTE_COLOR_ITEM:
								{
									if (json.Has("color"))
									{
										if (new _ColorOptionConverter(_strictMode)._fromJson(json.Get("color"), settings) != null)
										{
											return new _PaletteItemOption(null, settings.strictMode)
											{
												type = PaletteItemType.PALETTE_COLOR_ITEM,
												color = new _ColorOptionConverter(_strictMode)._fromJson(json.Get("color"), settings)
											};
										}
										this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
										return null;
									}
									break;
								}
						}
						// Fallback for a typed object the switch did not finish, such as a
						// list-item type with "data" but no "color": the whole object is tried as
						// a color, and failure returns null without calling _processError.
						var colorValue = new _ColorOptionConverter(_strictMode)._fromJson(json, settings);
						if (colorValue != null)
						{
							return new _PaletteItemOption(null, settings.strictMode) { type = PaletteItemType.PALETTE_COLOR_ITEM, color = colorValue };
						}
						return null;
					}
				}
				// Without a type, "data" together with "color" means a list item.
				if (json.Has("data"))
				{
					if (json.Has("color"))
					{
						if (new _ColorOptionConverter(_strictMode)._fromJson(json.Get("color"), settings) != null)
						{
							return new _PaletteItemOption(null, settings.strictMode)
							{
								type = PaletteItemType.PALETTE_COLOR_LIST_ITEM,
								data = new _DataValueTypeConverter(false)._fromJson(json.Get("data"), settings),
								color = new _ColorOptionConverter(_strictMode)._fromJson(json.Get("color"), settings)
							};
						}
						this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
						return null;
					}
				}
				if (json.Has("color"))
				{
					if (new _ColorOptionConverter(_strictMode)._fromJson(json.Get("color"), settings) != null)
					{
						return new _PaletteItemOption(null, settings.strictMode)
						{
							type = PaletteItemType.PALETTE_COLOR_ITEM,
							color = new _ColorOptionConverter(_strictMode)._fromJson(json.Get("color"), settings),
						};
					}
					this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
					return null;
				}
				// An object with none of the known keys is an error unless it is empty, which
				// returns null quietly.
				if (!json.IsEmptyObject())
				{
					this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
					return null;
				}
				return null;
			}
			// Numbers, booleans and nested arrays are not valid palette items.
			this._processError(json, settings, GrapeCity.DataVisualization.Chart.ErrorCode.GENERIC_OPTION_CONVERT_ERROR);
			return null;
		}
	}
}
