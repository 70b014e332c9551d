/*
 * Turns a ChartOptions2 object graph into a nested JSON object and hands the finished text to a
 * JsonStreamWriter2 as raw content. Serialize buffers the whole object in a StringWriter through a
 * Newtonsoft JsonTextWriter, and WriteControl walks the graph by calling one private writer per
 * nested type: props, anchor info with two anchor points, and style with fill, gradient stops and
 * line. Each writer writes a property only when its source value is non-null or has a value, so
 * absent data is left out of the object rather than written as null. Each writer emits its keys in
 * a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel {
	internal class ControlWriter {
		/// <summary>
		/// Builds the JSON text in memory first because JsonStreamWriter2 receives it as one raw
		/// string. A null control becomes the literal null.
		/// </summary>
		public static void Serialize(JsonStreamWriter2 writer, ChartOptions2 control) {
			using (StringWriter stringWriter = new StringWriter()) {
				using (JsonTextWriter jsonWriter = new JsonTextWriter(stringWriter)) {
					// The inner using block ends before ToString is called, so all of the
					// JsonTextWriter's output has reached the StringWriter by the time the text is
					// read.
					ControlWriter.WriteControl(jsonWriter, control);
				}

				writer.WriteRawContent(stringWriter.ToString());
			}
		}

		/// <summary>
		/// Writes a null control as JSON null. Otherwise it opens one object and adds up to four
		/// members: Layout under "props", Scales under "anchorInfo", Series under "style", and
		/// IsVisible under "disabled". Any member that is null is left out entirely, so an options
		/// object with nothing set produces {}.
		/// </summary>
		public static void WriteControl(JsonWriter writer, ChartOptions2 control) {
			if (control == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			if (control.Layout != null) {
				writer.WritePropertyName("props");
				WriteProps(writer, control.Layout);
			}

			if (control.Scales != null) {
				writer.WritePropertyName("anchorInfo");
				WriteAnchorInfo(writer, control.Scales);
			}

			if (control.Series != null) {
				writer.WritePropertyName("style");
				WriteStyle(writer, control.Series);
			}

			// The nullable bool is written as its boolean value under the key "disabled", and the
			// key is present only when HasValue is true.
			if (control.IsVisible.HasValue) {
				writer.WritePropertyName("disabled");
				writer.WriteValue(control.IsVisible);
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Copies the nineteen string slots Text01 to Text19 onto their fixed JSON keys in numeric
		/// order. For example, a StringHolder with only Text04 and Text14 set yields
		/// {"fmlaLink":…,"val":…}.
		/// </summary>
		private static void WriteProps(JsonWriter writer, StringHolder props) {
			if (props == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			if (props.Text01 != null) {
				writer.WritePropertyName("objectType");
				writer.WriteValue(props.Text01);
			}

			if (props.Text02 != null) {
				writer.WritePropertyName("seltype");
				writer.WriteValue(props.Text02);
			}

			if (props.Text03 != null) {
				writer.WritePropertyName("dx");
				writer.WriteValue(props.Text03);
			}

			if (props.Text04 != null) {
				writer.WritePropertyName("fmlaLink");
				writer.WriteValue(props.Text04);
			}

			if (props.Text05 != null) {
				writer.WritePropertyName("fmlaRange");
				writer.WriteValue(props.Text05);
			}

			if (props.Text06 != null) {
				writer.WritePropertyName("min");
				writer.WriteValue(props.Text06);
			}

			if (props.Text07 != null) {
				writer.WritePropertyName("max");
				writer.WriteValue(props.Text07);
			}

			if (props.Text08 != null) {
				writer.WritePropertyName("inc");
				writer.WriteValue(props.Text08);
			}

			if (props.Text09 != null) {
				writer.WritePropertyName("sel");
				writer.WriteValue(props.Text09);
			}

			if (props.Text10 != null) {
				writer.WritePropertyName("multiSel");
				writer.WriteValue(props.Text10);
			}

			if (props.Text11 != null) {
				writer.WritePropertyName("page");
				writer.WriteValue(props.Text11);
			}

			if (props.Text12 != null) {
				writer.WritePropertyName("dropLines");
				writer.WriteValue(props.Text12);
			}

			if (props.Text13 != null) {
				writer.WritePropertyName("dropStyle");
				writer.WriteValue(props.Text13);
			}

			if (props.Text14 != null) {
				writer.WritePropertyName("val");
				writer.WriteValue(props.Text14);
			}

			if (props.Text15 != null) {
				writer.WritePropertyName("firstButton");
				writer.WriteValue(props.Text15);
			}

			if (props.Text16 != null) {
				writer.WritePropertyName("checked");
				writer.WriteValue(props.Text16);
			}

			if (props.Text17 != null) {
				writer.WritePropertyName("lockText");
				writer.WriteValue(props.Text17);
			}

			if (props.Text18 != null) {
				writer.WritePropertyName("noThreeD");
				writer.WriteValue(props.Text18);
			}

			if (props.Text19 != null) {
				writer.WritePropertyName("horiz");
				writer.WriteValue(props.Text19);
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Primary becomes "startPoint" and Secondary becomes "endPoint". Both go through
		/// WriteAnchorPoint, so they share one shape.
		/// </summary>
		private static void WriteAnchorInfo(JsonWriter writer, AxisScalePair anchor) {
			if (anchor == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			if (anchor.Primary != null) {
				writer.WritePropertyName("startPoint");
				WriteAnchorPoint(writer, anchor.Primary);
			}

			if (anchor.Secondary != null) {
				writer.WritePropertyName("endPoint");
				WriteAnchorPoint(writer, anchor.Secondary);
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Maps the four nullable numbers onto anchor coordinates: Minimum to "col", Maximum to
		/// "colOffset", MajorUnit to "row" and MinorUnit to "rowOffset". A point with only Minimum
		/// = 2 writes {"col":2}.
		/// </summary>
		private static void WriteAnchorPoint(JsonWriter writer, AxisScale point) {
			if (point == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			if (point.Minimum.HasValue) {
				writer.WritePropertyName("col");
				writer.WriteValue(point.Minimum);
			}

			if (point.Maximum.HasValue) {
				writer.WritePropertyName("colOffset");
				writer.WriteValue(point.Maximum);
			}

			if (point.MajorUnit.HasValue) {
				writer.WritePropertyName("row");
				writer.WriteValue(point.MajorUnit);
			}

			if (point.MinorUnit.HasValue) {
				writer.WritePropertyName("rowOffset");
				writer.WriteValue(point.MinorUnit);
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Writes the Series member as "fill" and the Axis member as "line". Both are nested
		/// objects.
		/// </summary>
		private static void WriteStyle(JsonWriter writer, SeriesOptions style) {
			if (style == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			if (style.Series != null) {
				writer.WritePropertyName("fill");
				WriteFill(writer, style.Series);
			}

			if (style.Axis != null) {
				writer.WritePropertyName("line");
				WriteLine(writer, style.Axis);
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Writes the fill's scalar keys first. The gradient "stops" array comes last and is
		/// written only when Points is non-null.
		/// </summary>
		private static void WriteFill(JsonWriter writer, SeriesSpec fill) {
			if (fill == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			if (fill.Name != null) {
				writer.WritePropertyName("color");
				writer.WriteValue(fill.Name);
			}

			if (fill.Size.HasValue) {
				writer.WritePropertyName("transparency");
				writer.WriteValue(fill.Size);
			}

			if (fill.Format != null) {
				writer.WritePropertyName("src");
				writer.WriteValue(fill.Format);
			}

			if (fill.Enabled.HasValue) {
				writer.WritePropertyName("tilePictureAsTexture");
				writer.WriteValue(fill.Enabled);
			}

			if (fill.Order.HasValue) {
				writer.WritePropertyName("type");
				writer.WriteValue(fill.Order);
			}

			if (fill.Count.HasValue) {
				writer.WritePropertyName("direction");
				writer.WriteValue(fill.Count);
			}

			if (fill.Ratio.HasValue) {
				writer.WritePropertyName("angle");
				writer.WriteValue(fill.Ratio);
			}

			if (fill.Points != null) {
				writer.WritePropertyName("stops");
				WriteStops(writer, fill.Points);
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Writes one gradient stop: Label as "color", Low as "transparency" and High as
		/// "position", leaving out any that are unset.
		/// </summary>
		private static void WriteGradientStop(JsonWriter writer, DataPoint stop) {
			if (stop == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			if (stop.Label != null) {
				writer.WritePropertyName("color");
				writer.WriteValue(stop.Label);
			}

			if (stop.Low.HasValue) {
				writer.WritePropertyName("transparency");
				writer.WriteValue(stop.Low);
			}

			if (stop.High.HasValue) {
				writer.WritePropertyName("position");
				writer.WriteValue(stop.High);
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Gap becomes "width", Title becomes "color", Minimum becomes "transparency" and Maximum
		/// becomes "capType". The three strings Format, Prefix and Suffix become the dash, line and
		/// join style keys.
		/// </summary>
		private static void WriteLine(JsonWriter writer, AxisOptions line) {
			if (line == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();
			if (line.Gap.HasValue) {
				writer.WritePropertyName("width");
				writer.WriteValue(line.Gap);
			}

			if (line.Title != null) {
				writer.WritePropertyName("color");
				writer.WriteValue(line.Title);
			}

			if (line.Minimum.HasValue) {
				writer.WritePropertyName("transparency");
				writer.WriteValue(line.Minimum);
			}

			if (line.Maximum.HasValue) {
				writer.WritePropertyName("capType");
				writer.WriteValue(line.Maximum);
			}

			if (line.Format != null) {
				writer.WritePropertyName("dashStyle");
				writer.WriteValue(line.Format);
			}

			if (line.Prefix != null) {
				writer.WritePropertyName("lineStyle");
				writer.WriteValue(line.Prefix);
			}

			if (line.Suffix != null) {
				writer.WritePropertyName("joinStyle");
				writer.WriteValue(line.Suffix);
			}

			writer.WriteEndObject();
		}

		/// <summary>
		/// Writes the stops as a JSON array in list order. A null entry in the list becomes a null
		/// element, so positions are kept, and an empty list gives [].
		/// </summary>
		private static void WriteStops(JsonWriter writer, IReadOnlyList<DataPoint> stops) {
			if (stops == null) {
				writer.WriteNull();
				return;
			}

			writer.WriteStartArray();
			foreach (DataPoint stop in stops)
				WriteGradientStop(writer, stop);

			writer.WriteEndArray();
		}
	}
}
