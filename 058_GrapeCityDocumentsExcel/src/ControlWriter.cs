using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace GrapeCity.Documents.Excel {
	internal class ControlWriter {
		/// <summary>
		/// Writes the control into a separate string buffer first and then copies that text into
		/// the outer writer as raw content, so the control JSON is inserted in one piece.
		/// </summary>
		public static void Serialize(JsonStreamWriter2 writer, ChartOptions2 control) {
			using (StringWriter stringWriter = new StringWriter()) {
				using (JsonTextWriter2 jsonWriter = new JsonTextWriter2(stringWriter)) {
					ControlWriter.WriteControl(jsonWriter, control);
				}

				writer.WriteRawContent(stringWriter.ToString());
			}
		}

		/// <summary>
		/// Emits only the members that are set. A null control becomes a JSON null rather than an
		/// empty object.
		/// </summary>
		public static void WriteControl(IJsonWriter writer, ChartOptions2 control) {
			if (control == null) {
				writer.aac();
				return;
			}

			writer.zs();
			if (control.Layout != null) {
				writer.zw("props");
				WriteProps(writer, control.Layout);
			}

			if (control.Scales != null) {
				writer.zw("anchorInfo");
				WriteAnchorInfo(writer, control.Scales);
			}

			if (control.Series != null) {
				writer.zw("style");
				WriteStyle(writer, control.Series);
			}

			// The value is written under the "disabled" key. It is written only when the nullable
			// holds a value, so an unset flag leaves the key out.
			if (control.IsVisible.HasValue) {
				writer.zw("disabled");
				writer.aab(control.IsVisible);
			}

			writer.aag();
		}

		/// <summary>
		/// Every field is written only when it is not null. An object whose fields are all null
		/// still serializes as "{}", not null.
		/// </summary>
		private static void WriteProps(IJsonWriter writer, StringHolder props) {
			if (props == null) {
				writer.aac();
				return;
			}

			writer.zs();
			if (props.Text01 != null) {
				writer.zw("objectType");
				writer.aab(props.Text01);
			}

			if (props.Text02 != null) {
				writer.zw("seltype");
				writer.aab(props.Text02);
			}

			if (props.Text03 != null) {
				writer.zw("dx");
				writer.aab(props.Text03);
			}

			if (props.Text04 != null) {
				writer.zw("fmlaLink");
				writer.aab(props.Text04);
			}

			if (props.Text05 != null) {
				writer.zw("fmlaRange");
				writer.aab(props.Text05);
			}

			if (props.Text06 != null) {
				writer.zw("min");
				writer.aab(props.Text06);
			}

			if (props.Text07 != null) {
				writer.zw("max");
				writer.aab(props.Text07);
			}

			if (props.Text08 != null) {
				writer.zw("inc");
				writer.aab(props.Text08);
			}

			if (props.Text09 != null) {
				writer.zw("sel");
				writer.aab(props.Text09);
			}

			if (props.Text10 != null) {
				writer.zw("multiSel");
				writer.aab(props.Text10);
			}

			if (props.Text11 != null) {
				writer.zw("page");
				writer.aab(props.Text11);
			}

			if (props.Text12 != null) {
				writer.zw("dropLines");
				writer.aab(props.Text12);
			}

			if (props.Text13 != null) {
				writer.zw("dropStyle");
				writer.aab(props.Text13);
			}

			if (props.Text14 != null) {
				writer.zw("val");
				writer.aab(props.Text14);
			}

			if (props.Text15 != null) {
				writer.zw("firstButton");
				writer.aab(props.Text15);
			}

			if (props.Text16 != null) {
				writer.zw("checked");
				writer.aab(props.Text16);
			}

			if (props.Text17 != null) {
				writer.zw("lockText");
				writer.aab(props.Text17);
			}

			if (props.Text18 != null) {
				writer.zw("noThreeD");
				writer.aab(props.Text18);
			}

			if (props.Text19 != null) {
				writer.zw("horiz");
				writer.aab(props.Text19);
			}

			writer.aag();
		}

		/// <summary>
		/// Primary maps to "startPoint" and Secondary maps to "endPoint". Either one may be left
		/// out on its own.
		/// </summary>
		private static void WriteAnchorInfo(IJsonWriter writer, AxisScalePair anchor) {
			if (anchor == null) {
				writer.aac();
				return;
			}

			writer.zs();
			if (anchor.Primary != null) {
				writer.zw("startPoint");
				WriteAnchorPoint(writer, anchor.Primary);
			}

			if (anchor.Secondary != null) {
				writer.zw("endPoint");
				WriteAnchorPoint(writer, anchor.Secondary);
			}

			writer.aag();
		}

		/// <summary>
		/// The four nullable numbers map in order to col, colOffset, row and rowOffset. Unset
		/// values are left out, not written as zero.
		/// </summary>
		private static void WriteAnchorPoint(IJsonWriter writer, AxisScale point) {
			if (point == null) {
				writer.aac();
				return;
			}

			writer.zs();
			if (point.Minimum.HasValue) {
				writer.zw("col");
				writer.aab(point.Minimum);
			}

			if (point.Maximum.HasValue) {
				writer.zw("colOffset");
				writer.aab(point.Maximum);
			}

			if (point.MajorUnit.HasValue) {
				writer.zw("row");
				writer.aab(point.MajorUnit);
			}

			if (point.MinorUnit.HasValue) {
				writer.zw("rowOffset");
				writer.aab(point.MinorUnit);
			}

			writer.aag();
		}

		private static void WriteStyle(IJsonWriter writer, SeriesOptions style) {
			if (style == null) {
				writer.aac();
				return;
			}

			writer.zs();
			if (style.Series != null) {
				writer.zw("fill");
				WriteFill(writer, style.Series);
			}

			if (style.Axis != null) {
				writer.zw("line");
				WriteLine(writer, style.Axis);
			}

			writer.aag();
		}

		/// <summary>
		/// Gradient stops are written last as a nested array, after the scalar fill properties.
		/// </summary>
		private static void WriteFill(IJsonWriter writer, SeriesSpec fill) {
			if (fill == null) {
				writer.aac();
				return;
			}

			writer.zs();
			if (fill.Name != null) {
				writer.zw("color");
				writer.aab(fill.Name);
			}

			if (fill.Size.HasValue) {
				writer.zw("transparency");
				writer.aab(fill.Size);
			}

			if (fill.Format != null) {
				writer.zw("src");
				writer.aab(fill.Format);
			}

			if (fill.Enabled.HasValue) {
				writer.zw("tilePictureAsTexture");
				writer.aab(fill.Enabled);
			}

			if (fill.Order.HasValue) {
				writer.zw("type");
				writer.aab(fill.Order);
			}

			if (fill.Count.HasValue) {
				writer.zw("direction");
				writer.aab(fill.Count);
			}

			if (fill.Ratio.HasValue) {
				writer.zw("angle");
				writer.aab(fill.Ratio);
			}

			if (fill.Points != null) {
				writer.zw("stops");
				WriteStops(writer, fill.Points);
			}

			writer.aag();
		}

		private static void WriteGradientStop(IJsonWriter writer, DataPoint stop) {
			if (stop == null) {
				writer.aac();
				return;
			}

			writer.zs();
			if (stop.Label != null) {
				writer.zw("color");
				writer.aab(stop.Label);
			}

			if (stop.Low.HasValue) {
				writer.zw("transparency");
				writer.aab(stop.Low);
			}

			if (stop.High.HasValue) {
				writer.zw("position");
				writer.aab(stop.High);
			}

			writer.aag();
		}

		private static void WriteLine(IJsonWriter writer, AxisOptions line) {
			if (line == null) {
				writer.aac();
				return;
			}

			writer.zs();
			if (line.Gap.HasValue) {
				writer.zw("width");
				writer.aab(line.Gap);
			}

			if (line.Title != null) {
				writer.zw("color");
				writer.aab(line.Title);
			}

			if (line.Minimum.HasValue) {
				writer.zw("transparency");
				writer.aab(line.Minimum);
			}

			if (line.Maximum.HasValue) {
				writer.zw("capType");
				writer.aab(line.Maximum);
			}

			if (line.Format != null) {
				writer.zw("dashStyle");
				writer.aab(line.Format);
			}

			if (line.Prefix != null) {
				writer.zw("lineStyle");
				writer.aab(line.Prefix);
			}

			if (line.Suffix != null) {
				writer.zw("joinStyle");
				writer.aab(line.Suffix);
			}

			writer.aag();
		}

		/// <summary>
		/// A null list becomes a JSON null, while an empty list becomes "[]". A null entry inside
		/// the list is written as a null element.
		/// </summary>
		private static void WriteStops(IJsonWriter writer, IReadOnlyList<DataPoint> stops) {
			if (stops == null) {
				writer.aac();
				return;
			}

			writer.zt();
			foreach (DataPoint stop in stops)
				WriteGradientStop(writer, stop);

			writer.aah();
		}
	}
}
