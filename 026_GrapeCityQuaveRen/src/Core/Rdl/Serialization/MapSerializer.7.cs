/*
 * Converts a map's polygon template and polygon color rules between RDL XML and the page report
 * model. Each read method acts on the current element: it checks reader.LocalName, sets the
 * matching property and returns true, or returns false so its caller can handle the element.
 * Derived readers pass the element to their base reader first, along chains such as range rule to
 * color rule to appearance rule. Writers run the other way, writing their own elements and calling
 * base writers in a fixed sequence, and most properties are handed over together with a default
 * value.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed partial class MapSerializer : ElementSerializer<Map>
	{
		/// <summary>
		/// Shared spatial-element names such as Style or Label are tried first, and the
		/// polygon-specific names are checked only when the base reader returns false.
		/// </summary>
		private bool ReadMapPolygonTemplate(ReportXmlReader reader, MapPolygonTemplate mapPolygonTemplate)
		{
			if (ReadMapSpatialElementTemplate(reader, mapPolygonTemplate))
			{
				return true;
			}
			switch (reader.LocalName)
			{
			case "CenterPointOffsetX":
				// The three numeric offsets and the scale factor are parsed with a Float result
				// type, while ShowLabel and LabelPlacement are parsed without one.
				mapPolygonTemplate.CenterPointOffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "CenterPointOffsetY":
				mapPolygonTemplate.CenterPointOffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "ScaleFactor":
				mapPolygonTemplate.ScaleFactor = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "ShowLabel":
				mapPolygonTemplate.ShowLabel = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "LabelPlacement":
				mapPolygonTemplate.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Holds the properties shared by every MapSpatialElementTemplate, and the polygon template
		/// reader relies on it. Matching is by element name only, so the elements may arrive in any
		/// order, including an order different from the one the writer produces.
		/// </summary>
		private bool ReadMapSpatialElementTemplate(ReportXmlReader reader, MapSpatialElementTemplate mapSpatialElementTemplate)
		{
			switch (reader.LocalName)
			{
			case "Style":
				// Style and ActionInfo are nested objects, so they are read through ReadSurrogate
				// with their element name rather than parsed from a string.
				mapSpatialElementTemplate.Style = ReadSurrogate<Style>("Style", reader);
				return true;
			case "ActionInfo":
				mapSpatialElementTemplate.ActionInfo = ReadSurrogate<ActionInfo>("ActionInfo", reader);
				return true;
			case "Label":
				mapSpatialElementTemplate.Label = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "ToolTip":
				mapSpatialElementTemplate.ToolTip = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "OffsetX":
				mapSpatialElementTemplate.OffsetX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "OffsetY":
				mapSpatialElementTemplate.OffsetY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
				return true;
			case "Hidden":
				mapSpatialElementTemplate.Hidden = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "DataElementName":
				// DataElementName is kept as a plain string, not an expression, which matches the
				// WriteStringProperty call used to write it.
				mapSpatialElementTemplate.DataElementName = reader.ReadString();
				return true;
			case "DataElementLabel":
				mapSpatialElementTemplate.DataElementLabel = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "DataElementOutput":
				mapSpatialElementTemplate.DataElementOutput = ReaderExtensions.ReadEnum<DataElementOutput>(reader, mapSpatialElementTemplate.DataElementOutput, false);
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Writes the elements in this sequence: Style, ActionInfo, Hidden, OffsetX, OffsetY,
		/// Label, ToolTip, DataElementName, DataElementOutput, DataElementLabel. Reading is
		/// name-driven, so changing this sequence affects only how the XML looks.
		/// </summary>
		private void WriteMapSpatialElementTemplate(XmlWriter writer, MapSpatialElementTemplate mapSpatialElementTemplate)
		{
			WriteIfNotEmpty(writer, mapSpatialElementTemplate.Style);
			WriteIfNotEmpty(writer, mapSpatialElementTemplate.ActionInfo);
			WriteExpression(writer, mapSpatialElementTemplate, (Expression<Func<MapSpatialElementTemplate, ExpressionInfo>>)(m => m.Hidden), false);
			WriteExpressionWithDefault(writer, mapSpatialElementTemplate, (Expression<Func<MapSpatialElementTemplate, ExpressionInfo>>)(m => m.OffsetX), 0.0);
			WriteExpressionWithDefault(writer, mapSpatialElementTemplate, (Expression<Func<MapSpatialElementTemplate, ExpressionInfo>>)(m => m.OffsetY), 0.0);
			WriteExpression(writer, mapSpatialElementTemplate, (Expression<Func<MapSpatialElementTemplate, ExpressionInfo>>)(m => m.Label), false);
			WriteExpression(writer, mapSpatialElementTemplate, (Expression<Func<MapSpatialElementTemplate, ExpressionInfo>>)(m => m.ToolTip), false);
			WriteStringProperty(writer, mapSpatialElementTemplate, (Expression<Func<MapSpatialElementTemplate, string>>)(m => m.DataElementName));
			// The value Output is never written. For example, NoOutput produces an element whose
			// text is "NoOutput", while Output produces nothing, so a later read leaves the
			// property at whatever value the object already holds.
			if (mapSpatialElementTemplate.DataElementOutput != DataElementOutput.Output)
			{
				writer.WriteElementString("DataElementOutput", mapSpatialElementTemplate.DataElementOutput.ToString());
			}
			WriteExpression(writer, mapSpatialElementTemplate, (Expression<Func<MapSpatialElementTemplate, ExpressionInfo>>)(m => m.DataElementLabel), false);
		}

		/// <summary>
		/// Writes no enclosing element of its own. The polygon-specific elements come before the
		/// shared spatial-element ones because the base writer is called last.
		/// </summary>
		private void WriteMapPolygonTemplate(XmlWriter writer, MapPolygonTemplate mapPolygonTemplate)
		{
			WriteExpressionWithDefault(writer, mapPolygonTemplate, (Expression<Func<MapPolygonTemplate, ExpressionInfo>>)(m => m.ScaleFactor), 1.0);
			WriteExpressionWithDefault(writer, mapPolygonTemplate, (Expression<Func<MapPolygonTemplate, ExpressionInfo>>)(m => m.CenterPointOffsetX), 0.0);
			WriteExpressionWithDefault(writer, mapPolygonTemplate, (Expression<Func<MapPolygonTemplate, ExpressionInfo>>)(m => m.CenterPointOffsetY), 0.0);
			// ShowLabel and LabelPlacement take enum values as defaults, whereas the offsets above
			// use 0.0 and ScaleFactor uses 1.0.
			WriteExpressionWithDefault(writer, mapPolygonTemplate, (Expression<Func<MapPolygonTemplate, ExpressionInfo>>)(m => m.ShowLabel), MapPolygonTemplate.PolygonShowLabel.Auto);
			WriteExpressionWithDefault(writer, mapPolygonTemplate, (Expression<Func<MapPolygonTemplate, ExpressionInfo>>)(m => m.LabelPlacement), MapPolygonTemplate.PolygonLabelPlacement.MiddleCenter);
			WriteMapSpatialElementTemplate(writer, mapPolygonTemplate);
		}

		/// <summary>
		/// All three element names are stored in the single MapColorRule property. If more than one
		/// appears, the one read last replaces the earlier ones.
		/// </summary>
		private bool ReadMapPolygonRules(ReportXmlReader reader, MapPolygonRules mapPolygonRules)
		{
			switch (reader.LocalName)
			{
			case "MapColorRangeRule":
				mapPolygonRules.MapColorRule = ReadObject<MapColorRangeRule>(reader, ReadMapColorRangeRule);
				return true;
			case "MapColorPaletteRule":
				mapPolygonRules.MapColorRule = ReadObject<MapColorPaletteRule>(reader, ReadMapColorPaletteRule);
				return true;
			case "MapCustomColorRule":
				mapPolygonRules.MapColorRule = ReadObject<MapCustomColorRule>(reader, ReadMapCustomColorRule);
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// A null argument is logged and produces no output, not even an empty MapPolygonRules
		/// element.
		/// </summary>
		private void WriteMapPolygonRules(MapPolygonRules mapPolygonRules, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteMapPolygonRules", Array.Empty<object>());
			if (mapPolygonRules == null)
			{
				Manager.RegisterVerbose("MapPolygonLayer pass in is null or empty", Array.Empty<object>());
				return;
			}
			writer.WriteStartElement("MapPolygonRules");
			// Each as cast yields null unless the stored rule has that runtime type, so the rule's
			// type decides which of these three calls receives an object.
			WriteNamedObject(writer, mapPolygonRules.MapColorRule as MapColorRangeRule, WriteMapColorRangeRule);
			WriteNamedObject(writer, mapPolygonRules.MapColorRule as MapCustomColorRule, WriteMapCustomColorRule);
			WriteNamedObject(writer, mapPolygonRules.MapColorRule as MapColorPaletteRule, WriteMapColorPaletteRule);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteMapPolygonRules", Array.Empty<object>());
		}

		/// <summary>
		/// Range rules resolve names in three steps: appearance-rule elements first, then
		/// ShowInColorScale, then the three colour elements.
		/// </summary>
		private bool ReadMapColorRangeRule(ReportXmlReader reader, MapColorRangeRule mapColorRule)
		{
			if (ReadMapColorRule(reader, mapColorRule))
			{
				return true;
			}
			switch (reader.LocalName)
			{
			case "StartColor":
				mapColorRule.StartColor = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "MiddleColor":
				mapColorRule.MiddleColor = ExpressionInfo.Parse(reader.ReadString());
				return true;
			case "EndColor":
				mapColorRule.EndColor = ExpressionInfo.Parse(reader.ReadString());
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Appearance-rule elements are written in this sequence: DataValue, DistributionType,
		/// BucketCount, StartValue, EndValue, LegendName, LegendText, DataElementName, the
		/// MapBuckets collection, DataElementOutput. BucketCount has a default of 5 and
		/// DistributionType a default of Optimal.
		/// </summary>
		private void WriteMapAppearanceRule(XmlWriter writer, MapAppearanceRule mapAppearanceRule)
		{
			WriteExpression(writer, mapAppearanceRule, (Expression<Func<MapAppearanceRule, ExpressionInfo>>)(m => m.DataValue), false);
			WriteExpressionWithDefault(writer, mapAppearanceRule, (Expression<Func<MapAppearanceRule, ExpressionInfo>>)(m => m.DistributionType), MapRuleDistributionType.Optimal);
			WriteExpressionWithDefault(writer, mapAppearanceRule, (Expression<Func<MapAppearanceRule, ExpressionInfo>>)(m => m.BucketCount), 5);
			WriteExpression(writer, mapAppearanceRule, (Expression<Func<MapAppearanceRule, ExpressionInfo>>)(m => m.StartValue), true);
			WriteExpression(writer, mapAppearanceRule, (Expression<Func<MapAppearanceRule, ExpressionInfo>>)(m => m.EndValue), true);
			WriteStringProperty(writer, mapAppearanceRule, (Expression<Func<MapAppearanceRule, string>>)(m => m.LegendName));
			WriteExpression(writer, mapAppearanceRule, (Expression<Func<MapAppearanceRule, ExpressionInfo>>)(m => m.LegendText), false);
			WriteStringProperty(writer, mapAppearanceRule, (Expression<Func<MapAppearanceRule, string>>)(m => m.DataElementName));
			// Each bucket goes inside a MapBuckets wrapper element as a MapBucket child, written
			// by WriteMapBucket.
			WriteItemCollection(writer, "MapBuckets", "MapBucket", mapAppearanceRule.MapBuckets, WriteMapBucket);
			// As in the spatial-element writer, Output is never written, but here
			// DataElementOutput comes last, after the buckets.
			if (mapAppearanceRule.DataElementOutput != DataElementOutput.Output)
			{
				writer.WriteElementString("DataElementOutput", mapAppearanceRule.DataElementOutput.ToString());
			}
		}

		/// <summary>
		/// ShowInColorScale is written before every appearance-rule element.
		/// </summary>
		private void WriteMapColorRule(XmlWriter writer, MapColorRule mapColorRule)
		{
			WriteExpression(writer, mapColorRule, (Expression<Func<MapColorRule, ExpressionInfo>>)(m => m.ShowInColorScale), false);
			WriteMapAppearanceRule(writer, mapColorRule);
		}

		/// <summary>
		/// The colour defaults are the strings "Green", "Yellow" and "Red". The colour elements are
		/// written before the shared colour-rule elements.
		/// </summary>
		private void WriteMapColorRangeRule(XmlWriter writer, MapColorRangeRule mapColorRangeRule)
		{
			WriteExpressionWithDefault(writer, mapColorRangeRule, (Expression<Func<MapColorRangeRule, ExpressionInfo>>)(m => m.StartColor), "Green");
			WriteExpressionWithDefault(writer, mapColorRangeRule, (Expression<Func<MapColorRangeRule, ExpressionInfo>>)(m => m.MiddleColor), "Yellow");
			WriteExpressionWithDefault(writer, mapColorRangeRule, (Expression<Func<MapColorRangeRule, ExpressionInfo>>)(m => m.EndColor), "Red");
			WriteMapColorRule(writer, mapColorRangeRule);
		}

		/// <summary>
		/// The appearance-rule reader gets the first chance at each element, and only
		/// ShowInColorScale is handled at this level.
		/// </summary>
		private bool ReadMapColorRule(ReportXmlReader reader, MapColorRule mapColorRule)
		{
			if (ReadAppearanceRuleElement(reader, mapColorRule))
			{
				return true;
			}
			string localName = reader.LocalName;
			if (localName == "ShowInColorScale")
			{
				mapColorRule.ShowInColorScale = ExpressionInfo.Parse(reader.ReadString());
				return true;
			}
			return false;
		}

		private bool ReadMapColorPaletteRule(ReportXmlReader reader, MapColorPaletteRule mapColorRule)
		{
			if (ReadMapColorRule(reader, mapColorRule))
			{
				return true;
			}
			string localName = reader.LocalName;
			// Palette is the only name specific to the palette rule, and it is reached only after
			// every inherited name has failed to match.
			if (localName == "Palette")
			{
				mapColorRule.Palette = ExpressionInfo.Parse(reader.ReadString());
				return true;
			}
			return false;
		}

		private void WriteMapColorPaletteRule(XmlWriter writer, MapColorPaletteRule mapColorPaletteRule)
		{
			// "Random" is passed as the default for Palette.
			WriteExpressionWithDefault(writer, mapColorPaletteRule, (Expression<Func<MapColorPaletteRule, ExpressionInfo>>)(m => m.Palette), "Random");
			WriteMapColorRule(writer, mapColorPaletteRule);
		}

		private bool ReadMapCustomColorRule(ReportXmlReader reader, MapCustomColorRule mapColorRule)
		{
			if (ReadMapColorRule(reader, mapColorRule))
			{
				return true;
			}
			string localName = reader.LocalName;
			if (localName == "MapCustomColors")
			{
				// Entries read from the element are appended to the existing collection rather
				// than replacing it. Two MapCustomColors elements therefore add up, and any
				// entries already present remain.
				CollectionExtensions.AddRange(mapColorRule.MapCustomColors, ReadMapCustomColorRules(reader));
				return true;
			}
			return false;
		}

		/// <summary>
		/// This writer calls the base writer before its own collection, unlike the range and
		/// palette writers, so MapCustomColors ends up after all colour-rule and appearance-rule
		/// elements.
		/// </summary>
		private void WriteMapCustomColorRule(XmlWriter writer, MapCustomColorRule mapCustomColorRule)
		{
			WriteMapColorRule(writer, mapCustomColorRule);
			// Each custom colour is written as a MapCustomColor expression element inside a
			// MapCustomColors wrapper.
			WriteExpressionCollection(writer, "MapCustomColors", "MapCustomColor", mapCustomColorRule.MapCustomColors);
		}
	}
}
