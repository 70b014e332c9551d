namespace GrapeCity.Documents.Excel.AutoIo
{
    using System.Collections.Generic;
    using DataPoint = GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint; // two imported namespaces hold this name: the one this file means
    using GrapeCity.Documents.Excel.AutoIo.ChartEx;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
	partial class ChartExJsonWriter
	{
		/// <summary>
		/// Writes one fill choice as a JSON object, with each present member under its own key;
		/// members that are null are left out, not written as null.
		/// </summary>
		static void WriteFillEffects(JsonWriter w, ValueAxisFormat value)
		{
			// A null value becomes a JSON null, not an empty object, so a reader can tell an
			// absent part from a present part with no members. Every writer in this class follows
			// the same rule.
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Name != null)
			{
				w.WritePropertyName("blend");
				// Text values go through ConvertBack of the XmlEntityEscaper converter before they
				// are written, so the JSON holds the converted form rather than the stored string.
				// Every text property in this class follows the same rule.
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Data != null)
			{
				w.WritePropertyName("noFill");
				// Each fill kind gets its own key, and nothing here stops more than one of them
				// from being written, so a reader has to handle several fill keys in one object.
				WriteNoFill(w, value.Data);
			}
			if (value.Categories != null)
			{
				w.WritePropertyName("solidFill");
				WriteColorChoice(w, value.Categories);
			}
			if (value.Markers != null)
			{
				w.WritePropertyName("pattFill");
				WritePatternFill(w, value.Markers);
			}
			if (value.Interval != null)
			{
				w.WritePropertyName("gradFill");
				WriteGradientFill(w, value.Interval);
			}
			if (value.Offset != null)
			{
				w.WritePropertyName("blipFill");
				DrawingJsonWriter.WriteBlipFill(w, value.Offset);
			}
			if (value.Orientation != null)
			{
				w.WritePropertyName("grpFill");
				WriteGroupFill(w, value.Orientation);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the soft-edge effect, which has only the radius; an object with a null Source
		/// comes out as an empty JSON object.
		/// </summary>
		static void WriteSoftEdge(JsonWriter w, ImageFormat value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Source != null)
			{
				w.WritePropertyName("rad");
				WriteOptionalNumberOrText(w, value.Source);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Property names do not follow the member names (Fill goes to "blurRad", Outline to
		/// "stA"), so the key chosen at each step, not the member name, sets the JSON shape.
		/// </summary>
		static void WriteReflectionEffect(JsonWriter w, ShapeAppearance value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Fill != null)
			{
				w.WritePropertyName("blurRad");
				WriteOptionalNumberOrText(w, value.Fill);
			}
			if (value.Outline != null)
			{
				w.WritePropertyName("stA");
				// The alpha, position and scale keys go through WriteOptionalNumberOrTextB, while
				// distances, angles and skews go through WriteOptionalNumberOrText. Changing which
				// helper a key uses changes how that value is written.
				WriteOptionalNumberOrTextB(w, value.Outline);
			}
			if (value.Shadow != null)
			{
				w.WritePropertyName("stPos");
				WriteOptionalNumberOrTextB(w, value.Shadow);
			}
			if (value.Glow != null)
			{
				w.WritePropertyName("endA");
				WriteOptionalNumberOrTextB(w, value.Glow);
			}
			if (value.SoftEdge != null)
			{
				w.WritePropertyName("endPos");
				WriteOptionalNumberOrTextB(w, value.SoftEdge);
			}
			if (value.Reflection != null)
			{
				w.WritePropertyName("dist");
				WriteOptionalNumberOrText(w, value.Reflection);
			}
			if (value.Bevel != null)
			{
				w.WritePropertyName("dir");
				WriteOptionalNumberOrText(w, value.Bevel);
			}
			if (value.Scene != null)
			{
				w.WritePropertyName("fadeDir");
				WriteOptionalNumberOrText(w, value.Scene);
			}
			if (value.Texture != null)
			{
				w.WritePropertyName("sx");
				WriteOptionalNumberOrTextB(w, value.Texture);
			}
			if (value.Pattern != null)
			{
				w.WritePropertyName("sy");
				WriteOptionalNumberOrTextB(w, value.Pattern);
			}
			if (value.Effect != null)
			{
				w.WritePropertyName("kx");
				WriteOptionalNumberOrText(w, value.Effect);
			}
			if (value.Highlight != null)
			{
				w.WritePropertyName("ky");
				WriteOptionalNumberOrText(w, value.Highlight);
			}
			if (value.Title != null)
			{
				w.WritePropertyName("algn");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
			}
			if (value.Description != null)
			{
				w.WritePropertyName("rotWithShape");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the same keys in the same order as the reflection writer's shared part, from
		/// blurRad onward, so objects from both writers share one layout for those keys.
		/// </summary>
		static void WriteOuterShadow(JsonWriter w, ShapeAppearanceData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.PrimaryFill != null)
			{
				w.WritePropertyName("blurRad");
				WriteOptionalNumberOrText(w, value.PrimaryFill);
			}
			if (value.SecondaryFill != null)
			{
				w.WritePropertyName("dist");
				WriteOptionalNumberOrText(w, value.SecondaryFill);
			}
			if (value.TertiaryFill != null)
			{
				w.WritePropertyName("dir");
				WriteOptionalNumberOrText(w, value.TertiaryFill);
			}
			if (value.LineStyle != null)
			{
				w.WritePropertyName("sx");
				WriteOptionalNumberOrTextB(w, value.LineStyle);
			}
			if (value.DashStyle != null)
			{
				w.WritePropertyName("sy");
				WriteOptionalNumberOrTextB(w, value.DashStyle);
			}
			if (value.ShadowColor != null)
			{
				w.WritePropertyName("kx");
				WriteOptionalNumberOrText(w, value.ShadowColor);
			}
			if (value.GlowColor != null)
			{
				w.WritePropertyName("ky");
				WriteOptionalNumberOrText(w, value.GlowColor);
			}
			if (value.AltTitle != null)
			{
				w.WritePropertyName("algn");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltTitle));
			}
			if (value.AltDescription != null)
			{
				w.WritePropertyName("rotWithShape");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltDescription));
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the outer-shadow keys and then one key per colour kind. The colour keys come
		/// after the geometry keys, so the geometry keys always lead the object.
		/// </summary>
		static void WriteInnerShadow(JsonWriter w, ShapeAppearanceWrapper value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.PrimaryFill != null)
			{
				w.WritePropertyName("blurRad");
				WriteOptionalNumberOrText(w, value.PrimaryFill);
			}
			if (value.SecondaryFill != null)
			{
				w.WritePropertyName("dist");
				WriteOptionalNumberOrText(w, value.SecondaryFill);
			}
			if (value.TertiaryFill != null)
			{
				w.WritePropertyName("dir");
				WriteOptionalNumberOrText(w, value.TertiaryFill);
			}
			if (value.LineStyle != null)
			{
				w.WritePropertyName("sx");
				WriteOptionalNumberOrTextB(w, value.LineStyle);
			}
			if (value.DashStyle != null)
			{
				w.WritePropertyName("sy");
				WriteOptionalNumberOrTextB(w, value.DashStyle);
			}
			if (value.ShadowColor != null)
			{
				w.WritePropertyName("kx");
				WriteOptionalNumberOrText(w, value.ShadowColor);
			}
			if (value.GlowColor != null)
			{
				w.WritePropertyName("ky");
				WriteOptionalNumberOrText(w, value.GlowColor);
			}
			if (value.AltTitle != null)
			{
				w.WritePropertyName("algn");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltTitle));
			}
			if (value.AltDescription != null)
			{
				w.WritePropertyName("rotWithShape");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltDescription));
			}
			// Each colour kind has its own key and helper, and several may be written at once when
			// more than one member is set.
			if (value.Layout != null)
			{
				w.WritePropertyName("scrgbClr");
				WriteScRgbColor(w, value.Layout);
			}
			if (value.Transform != null)
			{
				w.WritePropertyName("srgbClr");
				WriteSrgbColor(w, value.Transform);
			}
			if (value.Connector != null)
			{
				w.WritePropertyName("hslClr");
				WriteHslColorModifiers(w, value.Connector);
			}
			if (value.Anchor != null)
			{
				w.WritePropertyName("sysClr");
				WriteSysColor(w, value.Anchor);
			}
			if (value.Guide != null)
			{
				w.WritePropertyName("schemeClr");
				WriteSchemeColor(w, value.Guide);
			}
			if (value.Hyperlink != null)
			{
				w.WritePropertyName("prstClr");
				WritePresetColor(w, value.Hyperlink);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes a preset shadow as the preset name plus distance and direction.
		/// </summary>
		static void WritePresetShadow(JsonWriter w, TextBodyData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Caption != null)
			{
				w.WritePropertyName("prst");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
			}
			if (value.Padding != null)
			{
				w.WritePropertyName("dist");
				WriteOptionalNumberOrText(w, value.Padding);
			}
			if (value.Spacing != null)
			{
				w.WritePropertyName("dir");
				WriteOptionalNumberOrText(w, value.Spacing);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the same three keys as WritePresetShadow, followed by the same six colour keys
		/// that WriteInnerShadow uses.
		/// </summary>
		static void WritePresetColoredShadow(JsonWriter w, TextBodyWrapper2 value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Caption != null)
			{
				w.WritePropertyName("prst");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
			}
			if (value.Padding != null)
			{
				w.WritePropertyName("dist");
				WriteOptionalNumberOrText(w, value.Padding);
			}
			if (value.Spacing != null)
			{
				w.WritePropertyName("dir");
				WriteOptionalNumberOrText(w, value.Spacing);
			}
			if (value.Layout != null)
			{
				w.WritePropertyName("scrgbClr");
				WriteScRgbColor(w, value.Layout);
			}
			if (value.Transform != null)
			{
				w.WritePropertyName("srgbClr");
				WriteSrgbColor(w, value.Transform);
			}
			if (value.Connector != null)
			{
				w.WritePropertyName("hslClr");
				WriteHslColorModifiers(w, value.Connector);
			}
			if (value.Anchor != null)
			{
				w.WritePropertyName("sysClr");
				WriteSysColor(w, value.Anchor);
			}
			if (value.Guide != null)
			{
				w.WritePropertyName("schemeClr");
				WriteSchemeColor(w, value.Guide);
			}
			if (value.Hyperlink != null)
			{
				w.WritePropertyName("prstClr");
				WritePresetColor(w, value.Hyperlink);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// custGeom and prstGeom are written independently, so an object that carries both is
		/// written with both keys.
		/// </summary>
		static void WriteShapeGeometry(JsonWriter w, ChartElementWrapper value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Element != null)
			{
				w.WritePropertyName("custGeom");
				WriteCustomGeometry(w, value.Element);
			}
			if (value.ElementExtension != null)
			{
				w.WritePropertyName("prstGeom");
				WritePresetGeometry(w, value.ElementExtension);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Both avLst and gdLst are written by WriteAdjustValueList, so the two keys share one
		/// element format.
		/// </summary>
		static void WriteCustomGeometry(JsonWriter w, ChartElementData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.PrimaryAxis != null)
			{
				w.WritePropertyName("avLst");
				DrawingJsonWriter.WriteGuideList(w, value.PrimaryAxis);
			}
			if (value.SecondaryAxis != null)
			{
				w.WritePropertyName("gdLst");
				DrawingJsonWriter.WriteGuideList(w, value.SecondaryAxis);
			}
			if (value.Effects != null)
			{
				w.WritePropertyName("ahLst");
				WriteAdjustHandleList(w, value.Effects);
			}
			if (value.DataLabels != null)
			{
				w.WritePropertyName("cxnLst");
				WriteConnectionList(w, value.DataLabels);
			}
			if (value.LabelStyle != null)
			{
				w.WritePropertyName("rect");
				WriteGeometryRect(w, value.LabelStyle);
			}
			if (value.SeriesList != null)
			{
				w.WritePropertyName("pathLst");
				WritePathList(w, value.SeriesList);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the path list as an object whose "path" key holds the array from
		/// WriteDrawingBoxList, not as a bare array.
		/// </summary>
		static void WritePathList(JsonWriter w, ChartSeriesList value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Series != null)
			{
				w.WritePropertyName("path");
				WriteDrawingBoxList(w, value.Series);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the path attributes width, height, fill, stroke and extrusionOk. WriteCustomPath
		/// writes these same five keys and then adds the drawing commands.
		/// </summary>
		static void WritePathElement(JsonWriter w, ParagraphData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Color != null)
			{
				w.WritePropertyName("w");
				WriteOptionalNumberOrText(w, value.Color);
			}
			if (value.Background != null)
			{
				w.WritePropertyName("h");
				WriteOptionalNumberOrText(w, value.Background);
			}
			if (value.Font != null)
			{
				w.WritePropertyName("fill");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
			}
			if (value.Language != null)
			{
				w.WritePropertyName("stroke");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Language));
			}
			if (value.Alignment != null)
			{
				w.WritePropertyName("extrusionOk");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alignment));
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// The single-command wrappers below each write one command key, matching the keys that
		/// WriteCustomPath writes for a whole path.
		/// </summary>
		static void WriteClosePathElement(JsonWriter w, AxisHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Axis != null)
			{
				w.WritePropertyName("close");
				WriteCloseMarker(w, value.Axis);
			}
			w.WriteEndObject();
		}
		static void WriteMoveToElement(JsonWriter w, LegendHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Legend != null)
			{
				w.WritePropertyName("moveTo");
				WriteMoveToPoint(w, value.Legend);
			}
			w.WriteEndObject();
		}
		static void WriteLineToElement(JsonWriter w, TitleHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Title != null)
			{
				w.WritePropertyName("lnTo");
				WriteLineToPoint(w, value.Title);
			}
			w.WriteEndObject();
		}
		static void WriteArcToElement(JsonWriter w, MarkerHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Marker != null)
			{
				w.WritePropertyName("arcTo");
				WriteArcGeometry(w, value.Marker);
			}
			w.WriteEndObject();
		}
		static void WriteQuadBezierElement(JsonWriter w, ErrorBarHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.ErrorBar != null)
			{
				w.WritePropertyName("quadBezTo");
				WriteQuadBezierPoint(w, value.ErrorBar);
			}
			w.WriteEndObject();
		}
		static void WriteCubicBezierElement(JsonWriter w, TrendlineHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Trendline != null)
			{
				w.WritePropertyName("cubicBezTo");
				WriteCubicBezierPoint(w, value.Trendline);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes path attributes first and then one key per command type. JSON object keys cannot
		/// repeat, so each command type appears at most once here.
		/// </summary>
		static void WriteCustomPath(JsonWriter w, ChartSeriesEntry value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Color != null)
			{
				w.WritePropertyName("w");
				WriteOptionalNumberOrText(w, value.Color);
			}
			if (value.Background != null)
			{
				w.WritePropertyName("h");
				WriteOptionalNumberOrText(w, value.Background);
			}
			if (value.Font != null)
			{
				w.WritePropertyName("fill");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
			}
			if (value.Language != null)
			{
				w.WritePropertyName("stroke");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Language));
			}
			if (value.Alignment != null)
			{
				w.WritePropertyName("extrusionOk");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alignment));
			}
			if (value.Axis != null)
			{
				w.WritePropertyName("close");
				WriteCloseMarker(w, value.Axis);
			}
			if (value.Legend != null)
			{
				w.WritePropertyName("moveTo");
				WriteMoveToPoint(w, value.Legend);
			}
			if (value.Title != null)
			{
				w.WritePropertyName("lnTo");
				WriteLineToPoint(w, value.Title);
			}
			if (value.Marker != null)
			{
				w.WritePropertyName("arcTo");
				WriteArcGeometry(w, value.Marker);
			}
			if (value.ErrorBar != null)
			{
				w.WritePropertyName("quadBezTo");
				WriteQuadBezierPoint(w, value.ErrorBar);
			}
			if (value.Trendline != null)
			{
				w.WritePropertyName("cubicBezTo");
				WriteCubicBezierPoint(w, value.Trendline);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// A close command has no members, so a present value is always written as {} and only a
		/// null value gives a JSON null.
		/// </summary>
		static void WriteCloseMarker(JsonWriter w, AxisData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			w.WriteEndObject();
		}
		/// <summary>
		/// Quadratic and cubic Bézier segments share one form: a "pt" array written by
		/// WriteDrawingCellList.
		/// </summary>
		static void WriteQuadBezierPoint(JsonWriter w, ErrorBarData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Points != null)
			{
				w.WritePropertyName("pt");
				WriteDrawingCellList(w, value.Points);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes one point as x and y. Either one can be left out if its member is null, so a
		/// reader should not assume both are there.
		/// </summary>
		static void WriteGeometryPoint(JsonWriter w, DataPoint2 value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.XValue != null)
			{
				w.WritePropertyName("x");
				WriteOptionalNumberOrText(w, value.XValue);
			}
			if (value.YValue != null)
			{
				w.WritePropertyName("y");
				WriteOptionalNumberOrText(w, value.YValue);
			}
			w.WriteEndObject();
		}
		static void WriteCubicBezierPoint(JsonWriter w, TrendlineData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Points != null)
			{
				w.WritePropertyName("pt");
				WriteDrawingCellList(w, value.Points);
			}
			w.WriteEndObject();
		}
		static void WriteMoveToPoint(JsonWriter w, LegendData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Anchor != null)
			{
				w.WritePropertyName("pt");
				WriteGeometryPoint(w, value.Anchor);
			}
			w.WriteEndObject();
		}
		static void WriteLineToPoint(JsonWriter w, TitleData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Anchor != null)
			{
				w.WritePropertyName("pt");
				WriteGeometryPoint(w, value.Anchor);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the arc as width radius, height radius, start angle and sweep angle, under the
		/// keys wR, hR, stAng and swAng.
		/// </summary>
		static void WriteArcGeometry(JsonWriter w, MarkerData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Symbol != null)
			{
				w.WritePropertyName("wR");
				WriteOptionalNumberOrText(w, value.Symbol);
			}
			if (value.Size != null)
			{
				w.WritePropertyName("hR");
				WriteOptionalNumberOrText(w, value.Size);
			}
			if (value.FillColor != null)
			{
				w.WritePropertyName("stAng");
				WriteOptionalNumberOrText(w, value.FillColor);
			}
			if (value.BorderColor != null)
			{
				w.WritePropertyName("swAng");
				WriteOptionalNumberOrText(w, value.BorderColor);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the rectangle edges under l, t, r and b in that order.
		/// </summary>
		static void WriteGeometryRect(JsonWriter w, LabelData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Font != null)
			{
				w.WritePropertyName("l");
				WriteOptionalNumberOrText(w, value.Font);
			}
			if (value.Background != null)
			{
				w.WritePropertyName("t");
				WriteOptionalNumberOrText(w, value.Background);
			}
			if (value.Border != null)
			{
				w.WritePropertyName("r");
				WriteOptionalNumberOrText(w, value.Border);
			}
			if (value.Padding != null)
			{
				w.WritePropertyName("b");
				WriteOptionalNumberOrText(w, value.Padding);
			}
			w.WriteEndObject();
		}
		static void WriteConnectionList(JsonWriter w, DataLabelList value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Labels != null)
			{
				w.WritePropertyName("cxn");
				WriteDrawingShapeRefList(w, value.Labels);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes a connection site as an angle plus a position point, which goes through
		/// WriteGeometryPoint.
		/// </summary>
		static void WriteConnectionSite(JsonWriter w, DataLabel value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Text != null)
			{
				w.WritePropertyName("ang");
				WriteOptionalNumberOrText(w, value.Text);
			}
			if (value.Point != null)
			{
				w.WritePropertyName("pos");
				WriteGeometryPoint(w, value.Point);
			}
			w.WriteEndObject();
		}
		static void WriteAdjustHandle(JsonWriter w, ShadowHolder2 value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Shadow != null)
			{
				w.WritePropertyName("ahXY");
				WriteXYAdjustHandleValues(w, value.Shadow);
			}
			w.WriteEndObject();
		}
		static void WriteAdjustPolarHandle(JsonWriter w, GlowHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Glow != null)
			{
				w.WritePropertyName("ahPolar");
				WritePolarAdjustHandleValues(w, value.Glow);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Combines the XY and polar handle keys in one object, with each written only when its
		/// member is set.
		/// </summary>
		static void WriteAdjustHandleList(JsonWriter w, EffectWrapper value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Shadow != null)
			{
				w.WritePropertyName("ahXY");
				WriteXYAdjustHandleValues(w, value.Shadow);
			}
			if (value.Glow != null)
			{
				w.WritePropertyName("ahPolar");
				WritePolarAdjustHandleValues(w, value.Glow);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Gives the polar handle's guide references as text, and gives the min and max limits and
		/// the position as values or a point.
		/// </summary>
		static void WritePolarAdjustHandleValues(JsonWriter w, GlowData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Name != null)
			{
				w.WritePropertyName("gdRefR");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Color != null)
			{
				w.WritePropertyName("minR");
				WriteOptionalNumberOrText(w, value.Color);
			}
			if (value.Size != null)
			{
				w.WritePropertyName("maxR");
				WriteOptionalNumberOrText(w, value.Size);
			}
			if (value.Style != null)
			{
				w.WritePropertyName("gdRefAng");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
			}
			if (value.Fill != null)
			{
				w.WritePropertyName("minAng");
				WriteOptionalNumberOrText(w, value.Fill);
			}
			if (value.Opacity != null)
			{
				w.WritePropertyName("maxAng");
				WriteOptionalNumberOrText(w, value.Opacity);
			}
			if (value.Anchor != null)
			{
				w.WritePropertyName("pos");
				WriteGeometryPoint(w, value.Anchor);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the same layout as the polar writer, with X and Y in place of radius and angle.
		/// </summary>
		static void WriteXYAdjustHandleValues(JsonWriter w, ShadowData value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Name != null)
			{
				w.WritePropertyName("gdRefX");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Color != null)
			{
				w.WritePropertyName("minX");
				WriteOptionalNumberOrText(w, value.Color);
			}
			if (value.Size != null)
			{
				w.WritePropertyName("maxX");
				WriteOptionalNumberOrText(w, value.Size);
			}
			if (value.Style != null)
			{
				w.WritePropertyName("gdRefY");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
			}
			if (value.Fill != null)
			{
				w.WritePropertyName("minY");
				WriteOptionalNumberOrText(w, value.Fill);
			}
			if (value.Opacity != null)
			{
				w.WritePropertyName("maxY");
				WriteOptionalNumberOrText(w, value.Opacity);
			}
			if (value.Anchor != null)
			{
				w.WritePropertyName("pos");
				WriteGeometryPoint(w, value.Anchor);
			}
			w.WriteEndObject();
		}
		static void WriteBlendEffect(JsonWriter w, AltText value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Value != null)
			{
				w.WritePropertyName("blend");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Every channel is written through the B helper, in the same way as the alpha and scale
		/// values above.
		/// </summary>
		static void WriteRgbColor(JsonWriter w, ShapeAnchorSet value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.TopLeft != null)
			{
				w.WritePropertyName("r");
				WriteOptionalNumberOrTextB(w, value.TopLeft);
			}
			if (value.BottomRight != null)
			{
				w.WritePropertyName("g");
				WriteOptionalNumberOrTextB(w, value.BottomRight);
			}
			if (value.Offset != null)
			{
				w.WritePropertyName("b");
				WriteOptionalNumberOrTextB(w, value.Offset);
			}
			w.WriteEndObject();
		}
		static void WriteValueElement(JsonWriter w, ShapeName2 value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Name != null)
			{
				w.WritePropertyName("val");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Hue goes through the plain helper, while saturation and luminance use the B helper.
		/// </summary>
		static void WriteHslColor(JsonWriter w, ShapeFormatting value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Fill != null)
			{
				w.WritePropertyName("hue");
				WriteOptionalNumberOrText(w, value.Fill);
			}
			if (value.Outline != null)
			{
				w.WritePropertyName("sat");
				WriteOptionalNumberOrTextB(w, value.Outline);
			}
			if (value.Geometry != null)
			{
				w.WritePropertyName("lum");
				WriteOptionalNumberOrTextB(w, value.Geometry);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// Writes the system colour name under "val" and the last computed colour under "lastClr",
		/// both as converted text.
		/// </summary>
		static void WriteSystemColor(JsonWriter w, ShapeHyperlink2 value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Address != null)
			{
				w.WritePropertyName("val");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Address));
			}
			if (value.Location != null)
			{
				w.WritePropertyName("lastClr");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Location));
			}
			w.WriteEndObject();
		}
		static void WriteSchemeColorValue(JsonWriter w, ShapeText value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Text != null)
			{
				w.WritePropertyName("val");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
			}
			w.WriteEndObject();
		}
		static void WritePresetColorValue(JsonWriter w, ShapeDescription value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Description != null)
			{
				w.WritePropertyName("val");
				w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// The following plot-area, axis and shape-property writers each wrap one key.
		/// WriteChartExSeries writes all three of those keys together and adds extLst.
		/// </summary>
		static void WriteChartExPlotArea(JsonWriter w, ChartExAxisHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Axis != null)
			{
				w.WritePropertyName("plotAreaRegion");
				WritePlotAreaRegion(w, value.Axis);
			}
			w.WriteEndObject();
		}
		static void WriteChartExAxis(JsonWriter w, ChartExTextHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Text != null)
			{
				w.WritePropertyName("axis");
				WriteAxisWithScaling(w, value.Text);
			}
			w.WriteEndObject();
		}
		static void WriteChartExShapeProperties(JsonWriter w, ChartExLayoutHolder value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Layout != null)
			{
				w.WritePropertyName("spPr");
				WriteShapeProperties(w, value.Layout);
			}
			w.WriteEndObject();
		}
		static void WriteChartExSeries(JsonWriter w, ChartExPropertyBag value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartObject();
			if (value.Axis != null)
			{
				w.WritePropertyName("plotAreaRegion");
				WritePlotAreaRegion(w, value.Axis);
			}
			if (value.Text != null)
			{
				w.WritePropertyName("axis");
				WriteAxisWithScaling(w, value.Text);
			}
			if (value.Layout != null)
			{
				w.WritePropertyName("spPr");
				WriteShapeProperties(w, value.Layout);
			}
			if (value.Meta != null)
			{
				w.WritePropertyName("extLst");
				WriteExtensionItem(w, value.Meta);
			}
			w.WriteEndObject();
		}
		/// <summary>
		/// The list writers emit a JSON array with one element per item, in list order. An empty
		/// list gives [] and a null list gives a JSON null.
		/// </summary>
		static void WriteChartExDataRefList(JsonWriter w, IReadOnlyList<TextItem> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				// A null item is passed to the element writer, which writes null in its place, so
				// the array length stays equal to the list count.
				WriteUriElement(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteChartExLabelList(JsonWriter w, IReadOnlyList<DataPoint> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WriteIndexedValue(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteChartExAxisItemList(JsonWriter w, IReadOnlyList<DataLevel> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WritePointCache(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteChartExSubtotalList(JsonWriter w, IReadOnlyList<DataItem> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WriteIndexedLevelValue(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteChartExDataPointSeqList(JsonWriter w, IReadOnlyList<ValueData> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WriteNumericCache(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteChartExDataDimensionList(JsonWriter w, IReadOnlyList<ValueSeriesSet> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WriteStringDimension(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteChartExSeriesRefList(JsonWriter w, IReadOnlyList<CategoryDataSet> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WriteDimensionReference(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteChartExFormatList(JsonWriter w, IReadOnlyList<ChartDataSet> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WriteDimensionDataSet(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteDrawingItemList(JsonWriter w, IReadOnlyList<FillSettings> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WriteParagraph(w, item);
			}
			w.WriteEndArray();
		}
		static void WriteDrawingBlockList(JsonWriter w, IReadOnlyList<StyleGroup> value)
		{
			if (value == null)
			{
				w.WriteNull();
				return;
			}
			w.WriteStartArray();
			foreach (var item in value)
			{
				WriteNamedComponent(w, item);
			}
			w.WriteEndArray();
		}
	}
}
