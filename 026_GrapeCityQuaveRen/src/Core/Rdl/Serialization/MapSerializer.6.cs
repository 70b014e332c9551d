/*
 * Reads and writes the map's appearance rules, buckets, markers, marker images, size and line
 * rules, spatial data sets and regions, and shapefiles as XML child elements. Each Read method
 * handles one child element: it switches on reader.LocalName, stores the parsed value on the
 * target object, and returns true, or returns false for a name it does not know so the caller can
 * deal with it. The marker and size rule readers first offer each element to the shared
 * appearance-rule handler and only then check their own names. Each Write method emits the
 * matching elements through the shared write helpers. ReadMapFieldNames differs from the others
 * because it advances the reader itself until the end of its element.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System.Xml;
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.PageReportModel;
	using System.Linq;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.QuaveRen.Rdl.Tools;

	internal sealed partial class MapSerializer : ElementSerializer<Map>
	{
		/// <summary>
		/// Handles the child elements that every appearance rule shares. A false result lets
		/// ReadMarkerRule and ReadSizeRule go on to test their own element names.
		/// </summary>
		private bool ReadAppearanceRuleElement(ReportXmlReader reader, MapAppearanceRule mapAppearanceRule)
		{
			switch (reader.LocalName)
			{
				case "BucketCount":
					// BucketCount is the only value here parsed with an explicit Integer result
					// type; the other expressions use the default parse.
					mapAppearanceRule.BucketCount = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
					break;
				case "DataValue":
					mapAppearanceRule.DataValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DistributionType":
					mapAppearanceRule.DistributionType = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "StartValue":
					mapAppearanceRule.StartValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndValue":
					mapAppearanceRule.EndValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapBuckets":
					mapAppearanceRule.MapBuckets.AddRange(this.ReadCollection<MapBucket>(reader, "MapBucket", null, this.ReadMapBucket));
					break;
				case "LegendName":
					// LegendName is parsed like the other values but then cast to a plain string
					// before it is stored.
					mapAppearanceRule.LegendName = (string)ExpressionInfo.Parse(reader.ReadString());
					break;
				case "LegendText":
					mapAppearanceRule.LegendText = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "DataElementName":
					// DataElementName is stored as raw text and is not parsed as an expression.
					mapAppearanceRule.DataElementName = reader.ReadString();
					break;
				case "DataElementOutput":
					mapAppearanceRule.DataElementOutput = ReaderExtensions.ReadEnum(reader, mapAppearanceRule.DataElementOutput);
					break;
				default:
					return false;
			}

			return true;
		}

		private bool ReadMarkerRule(ReportXmlReader reader, MapMarkerRule markerRule)
		{
			// A name the shared handler accepts returns here, so only the names it rejects reach
			// the marker switch below.
			if (this.ReadAppearanceRuleElement(reader, markerRule))
			{
				return true;
			}

			switch (reader.LocalName)
			{
				case "MapMarkers":
					markerRule.MapMarkers.AddRange(this.ReadCollection<MapMarker>(reader, "MapMarker", null, this.ReadMapMarker));
					break;
				default:
					return false;
			}

			return true;
		}

		private void WriteMarkerRule(XmlWriter writer, MapMarkerRule markerRule)
		{
			// The shared appearance elements are written before the markers, and each marker is
			// written as a "MapMarker" item.
			this.WriteMapAppearanceRule(writer, markerRule);

			this.WriteItems(writer, "MapMarker", markerRule.MapMarkers, this.WriteMapMarker);
		}

		private bool ReadMapBucket(ReportXmlReader reader, MapBucket mapBucket)
		{
			switch (reader.LocalName)
			{
				case "StartValue":
					mapBucket.StartValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndValue":
					mapBucket.EndValue = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}

			return true;
		}

		private void WriteMapBucket(XmlWriter writer, MapBucket mapBucket)
		{
			this.WriteExpression(writer, mapBucket, m => m.StartValue);
			this.WriteExpression(writer, mapBucket, m => m.EndValue);
		}
		
		private bool ReadMapMarker(ReportXmlReader reader, MapMarker mapMarker)
		{
			switch (reader.LocalName)
			{
				case "MapMarkerStyle":
					mapMarker.MapMarkerStyle = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapMarkerImage":
					mapMarker.MapMarkerImage = this.ReadObject<MapMarkerImage>(reader, this.ReadMapMarkerImage);
					break;
				default:
					return false;
			}

			return true;
		}

		private void WriteMapMarker(XmlWriter writer, MapMarker mapMarker)
		{
			// MarkerStyle.None is passed as the default for MapMarkerStyle.
			this.WriteExpressionWithDefault(writer, mapMarker, m => m.MapMarkerStyle, MapMarker.MarkerStyle.None);
			this.WriteNamedObject(writer, mapMarker.MapMarkerImage, this.WriteMapMarkerImage);
		}

		private bool ReadMapMarkerImage(ReportXmlReader reader, MapMarkerImage mapMarkerImage)
		{
			switch (reader.LocalName)
			{
				case "Source":
					mapMarkerImage.Source = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "Value":
					mapMarkerImage.Value = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MIMEType":
					mapMarkerImage.MIMEType = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "TransparentColor":
					mapMarkerImage.TransparentColor = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "ResizeMode":
					mapMarkerImage.ResizeMode = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}

			return true;
		}

		private void WriteMapMarkerImage(XmlWriter writer, MapMarkerImage mapMarkerImage)
		{
			// Source, TransparentColor and ResizeMode are given the defaults Embedded, "White" and
			// AutoFit; Value and MIMEType are written with no default.
			this.WriteExpressionWithDefault(writer, mapMarkerImage, m => m.Source, ImageSource.Embedded);
			this.WriteExpression(writer, mapMarkerImage, m => m.Value);
			this.WriteExpression(writer, mapMarkerImage, m => m.MIMEType);
			this.WriteExpressionWithDefault(writer, mapMarkerImage, m => m.TransparentColor, "White");
			this.WriteExpressionWithDefault(writer, mapMarkerImage, m => m.ResizeMode, ResizeModes.AutoFit);
		}

		private bool ReadSizeRule(ReportXmlReader reader, MapSizeRule mapSizeRule)
		{
			if (this.ReadAppearanceRuleElement(reader, mapSizeRule))
			{
				return true;
			}

			switch (reader.LocalName)
			{
				case "StartSize":
					mapSizeRule.StartSize = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "EndSize":
					mapSizeRule.EndSize = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					return false;
			}

			return true;
		}

		private void WriteSizeRule(XmlWriter writer, MapSizeRule mapSizeRule)
		{
			// StartSize and EndSize are written before the appearance elements, which is the
			// reverse of WriteMarkerRule's order. Reading matches elements by name, so both orders
			// load the same way.
			this.WriteExpression(writer, mapSizeRule, m => m.StartSize);
			this.WriteExpression(writer, mapSizeRule, m => m.EndSize);

			this.WriteMapAppearanceRule(writer, mapSizeRule);
		}

		private bool ReadLineRules(ReportXmlReader reader, MapLineRules mapLineRules)
		{
			switch (reader.LocalName)
			{
				// All three color-rule element names assign the single MapColorRule property, so
				// if more than one appears, the last one read is kept.
				case "MapColorRangeRule":
					mapLineRules.MapColorRule = this.ReadObject<MapColorRangeRule>(reader, this.ReadMapColorRangeRule);
					break;
				case "MapColorPaletteRule":
					mapLineRules.MapColorRule = this.ReadObject<MapColorPaletteRule>(reader, this.ReadMapColorPaletteRule);
					break;
				case "MapCustomColorRule":
					mapLineRules.MapColorRule = this.ReadObject<MapCustomColorRule>(reader, this.ReadMapCustomColorRule);
					break;
				case "MapSizeRule":
					mapLineRules.MapSizeRule = this.ReadObject<MapSizeRule>(reader, this.ReadSizeRule);
					break;
				default:
					return false;
			}

			return true;
		}

		private void WriteLineRules(XmlWriter writer, MapLineRules mapLineRules)
		{
			// Each "as" cast yields a non-null object only when MapColorRule has that runtime
			// type, so for a given rule the other two calls receive null.
			this.WriteNamedObject(writer, mapLineRules.MapColorRule as MapColorRangeRule, this.WriteMapColorRangeRule);
			this.WriteNamedObject(writer, mapLineRules.MapColorRule as MapCustomColorRule, this.WriteMapCustomColorRule);
			this.WriteNamedObject(writer, mapLineRules.MapColorRule as MapColorPaletteRule, this.WriteMapColorPaletteRule);
			this.WriteNamedObject(writer, mapLineRules.MapSizeRule, this.WriteSizeRule);
		}

		private bool ReadSpatialDataSet(ReportXmlReader reader, MapSpatialDataSet mapSpatialDataSet)
		{
			switch (reader.LocalName)
			{
				case "DataSetName":
					mapSpatialDataSet.DataSetName = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "SpatialField":
					mapSpatialDataSet.SpatialField = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "MapFieldNames":
					mapSpatialDataSet.MapFieldNames.AddRange(this.ReadMapFieldNames(reader));
					break;
				default:
					return false;
			}

			return true;
		}

		private bool ReadSpatialDataRegion(ReportXmlReader reader, MapSpatialDataRegion mapSpatialDataRegion)
		{
			switch (reader.LocalName)
			{
				case "VectorData":
					// VectorData is kept as raw text and not parsed, but WriteSpatialDataRegion
					// emits it through WriteExpression.
					mapSpatialDataRegion.VectorData = reader.ReadString();
					break;
				default:
					return false;
			}

			return true;
		}

		private void WriteSpatialDataRegion(XmlWriter writer, MapSpatialDataRegion mapSpatialDataSet)
		{
			this.WriteExpression(writer, mapSpatialDataSet, m => m.VectorData);
		}

		private bool ReadShapefile(ReportXmlReader reader, MapShapefile mapShapefile)
		{
			switch (reader.LocalName)
			{
				case "Source":
					// A shapefile's Source is stored as raw text, while a marker image's Source is
					// parsed as an expression.
					mapShapefile.Source = reader.ReadString();
					break;
				case "MapFieldNames":
					mapShapefile.MapFieldNames.AddRange(this.ReadMapFieldNames(reader));
					break;
				default:
					return false;
			}

			return true;
		}

		private void WriteShapefile(
			XmlWriter writer, MapShapefile mapShapefile)
		{
			this.WriteExpression(writer, mapShapefile, m => m.Source);
			// MapFieldNames is written only when the list is non-null and holds at least one item,
			// so an empty list produces no wrapper element.
			if (mapShapefile.MapFieldNames != null && mapShapefile.MapFieldNames.Any())
			{
				this.WriteExpressionCollection(writer, "MapFieldNames", "MapFieldName", mapShapefile.MapFieldNames);
			}
		}

		/// <summary>
		/// The local name of the start element is saved before reading begins. The loop then stops
		/// at the end tag with that same name, and each child element's text is parsed as one
		/// expression.
		/// </summary>
		private IEnumerable<ExpressionInfo> ReadMapFieldNames(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadMapFieldNames");

			var end = reader.LocalName;
			var mapFieldNames = new List<ExpressionInfo>();
			// A self-closing <MapFieldNames/> has no end tag. Returning the empty list here keeps
			// the loop from reading past it into the elements that follow.
			if (reader.IsEmptyElement)
			{
				return mapFieldNames;
			}

			// Every child element is added whatever its name, and text or whitespace nodes are
			// skipped. If the input ends before the matching end tag, the names collected so far
			// are returned.
			while (reader.Read())
			{
				var nodeType = reader.NodeType;
				if (nodeType == XmlNodeType.Element)
				{
					// ReadString reads the child element's text content, so
					// <MapFieldName>Name</MapFieldName> adds one expression parsed from "Name".
					mapFieldNames.Add(ExpressionInfo.Parse(reader.ReadString()));
				}
				else if (nodeType == XmlNodeType.EndElement && reader.LocalName == end)
				{
					break;
				}
			}

			Manager.RegisterVerbose("End ReadMapFieldNames");

			return mapFieldNames;
		}

		private void WriteSpatialDataSet(
			XmlWriter writer, MapSpatialDataSet mapSpatialDataSet)
		{
			this.WriteExpression(writer, mapSpatialDataSet, m => m.DataSetName);
			this.WriteExpression(writer, mapSpatialDataSet, m => m.SpatialField);
			// As in WriteShapefile, the field-name collection is written only when it is non-null
			// and non-empty.
			if (mapSpatialDataSet.MapFieldNames != null && mapSpatialDataSet.MapFieldNames.Any())
			{
				this.WriteExpressionCollection(writer, "MapFieldNames", "MapFieldName", mapSpatialDataSet.MapFieldNames);
			}
		}
	}
}
