/*
 * Turns drawing and chart model objects into a tree of JSON objects written through
 * JsonStreamWriter2, mapping model members onto short property names such as spPr, xfrm,
 * graphicFrame, bevelT or blurRad. Every method opens one object, writes only the members that are
 * set, and closes it, so null input still yields an object with no properties. The methods call
 * each other to build nested content: an anchor list holds anchors, an anchor can hold a graphic
 * frame, the frame holds graphic data, and that holds a chart reference. The only shared state is
 * the writer, whose open objects, arrays and property names must be closed in the order they were
 * opened.
 */
using System;
using TextFormat2 = GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2; // two imported namespaces hold this name: the one this file means
using ShapeFormat = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeFormat; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter
	{
		/// <summary>
		/// Writes an object with at most one property, ser, filled by WriteAreaSeries from
		/// options.Label; if options or its Label is null the object stays empty.
		/// </summary>
		public static void WriteAreaChartSeries(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.LabelOptions options)
		{
			// The object is opened before the null check, so a caller that has already written a
			// property name always gets a value for it, and EndObject closes it on every path.
			writer.StartObject();
			if (options != null && options.Label != null)
			{
				writer.WritePropertyName("ser");
				DrawingXmlWriter.WriteAreaSeries(writer, options.Label);
				// Each WritePropertyName in this file is paired with an EndProperty around exactly
				// one nested write; dropping either one leaves the writer's nesting unbalanced for
				// everything written after it.
				writer.EndProperty();
			}
			writer.EndObject();
		}

		/// <summary>
		/// Same shape as WriteAreaChartSeries: ser is written only when options.Trendline is set,
		/// and its content comes from WritePieSeries.
		/// </summary>
		public static void WriteBarChartSeries(JsonStreamWriter2 writer, TrendlineOptions options)
		{
			writer.StartObject();
			if (options != null && options.Trendline != null)
			{
				writer.WritePropertyName("ser");
				DrawingXmlWriter.WritePieSeries(writer, options.Trendline);
				writer.EndProperty();
			}
			writer.EndObject();
		}

		/// <summary>
		/// Same shape again: ser holds the output of WriteBubbleSeries for options.ErrorBar, and is
		/// left out when either is null.
		/// </summary>
		public static void WriteLineChartSeries(JsonStreamWriter2 writer, ErrorBarOptions options)
		{
			writer.StartObject();
			if (options != null && options.ErrorBar != null)
			{
				writer.WritePropertyName("ser");
				DrawingXmlWriter.WriteBubbleSeries(writer, options.ErrorBar);
				writer.EndProperty();
			}
			writer.EndObject();
		}

		/// <summary>
		/// ser is filled by WriteBarSeries from options.DropLine, only when both options and
		/// DropLine are non-null.
		/// </summary>
		public static void WritePieChartSeries(JsonStreamWriter2 writer, DropLineOptions options)
		{
			writer.StartObject();
			if (options != null && options.DropLine != null)
			{
				writer.WritePropertyName("ser");
				DrawingXmlWriter.WriteBarSeries(writer, options.DropLine);
				writer.EndProperty();
			}
			writer.EndObject();
		}

		/// <summary>
		/// ser is filled by WriteSurfaceSeries from options.SeriesLines, only when both options and
		/// SeriesLines are non-null.
		/// </summary>
		public static void WriteScatterChartSeries(JsonStreamWriter2 writer, SeriesLinesOptions options)
		{
			writer.StartObject();
			if (options != null && options.SeriesLines != null)
			{
				writer.WritePropertyName("ser");
				DrawingXmlWriter.WriteSurfaceSeries(writer, options.SeriesLines);
				writer.EndProperty();
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes an extension object tagged with extDataType 1, then the formula as f and a string
		/// cache as dlblRangeCache, each only when present.
		/// </summary>
		public static void WriteDataLabelRangeExtension(JsonStreamWriter2 writer, FormulaHolder holder)
		{
			writer.StartObject();
			if (holder != null)
			{
				// The tag is written whenever holder is non-null, so a holder with neither Formula
				// nor FormulaSettings still gives {"extDataType": 1}.
				writer.WriteProperty("extDataType", 1);
				if (holder.Formula != null)
				{
					writer.WriteProperty("f", holder.Formula);
				}
				if (holder.FormulaSettings != null)
				{
					writer.WritePropertyName("dlblRangeCache");
					// Both string caches in this file, here and in WriteDataLabelFieldEntry, pass
					// true as the third argument of WriteStringDataSet.
					DrawingXmlWriter.WriteStringDataSet(writer, holder.FormulaSettings, true);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes an extension object tagged with extDataType 2 holding one flag, dispNaAsBlank.
		/// </summary>
		public static void WriteDisplayBlanksExtension(JsonStreamWriter2 writer, FlagHolder holder)
		{
			writer.StartObject();
			if (holder != null)
			{
				writer.WriteProperty("extDataType", 2);
				// The flag goes out as the string "1" or "0", not as a JSON boolean: a true Flag
				// gives dispNaAsBlank "1", false gives "0".
				if (holder.Flag.Value)
				{
					writer.WriteProperty("dispNaAsBlank", "1");
				}
				else
				{
					writer.WriteProperty("dispNaAsBlank", "0");
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes one data point: Name as sqref, Fill as spPr, Axis as explosion, Format as
		/// invertIfNegative, Outline as bubble3D, StyleLayout as marker and StyleEffects as dLbl,
		/// each skipped when null and always in this order.
		/// </summary>
		public static void WriteDataPoint(JsonStreamWriter2 writer, SeriesStyle style)
		{
			writer.StartObject();
			if (style != null)
			{
				if (style.Name != null)
				{
					writer.WriteProperty("sqref", style.Name);
				}
				if (style.Fill != null)
				{
					writer.WritePropertyName("spPr");
					DrawingXmlWriter.WriteShapeProperties(writer, style.Fill);
					writer.EndProperty();
				}
				if (style.Axis != null)
				{
					writer.WritePropertyName("explosion");
					// explosion goes through WriteDoubleValue, while invertIfNegative and bubble3D
					// below go through WriteBoolElementValue.
					DrawingXmlWriter.WriteDoubleValue(writer, style.Axis);
					writer.EndProperty();
				}
				if (style.Format != null)
				{
					writer.WritePropertyName("invertIfNegative");
					DrawingXmlWriter.WriteBoolElementValue(writer, style.Format);
					writer.EndProperty();
				}
				if (style.Outline != null)
				{
					writer.WritePropertyName("bubble3D");
					DrawingXmlWriter.WriteBoolElementValue(writer, style.Outline);
					writer.EndProperty();
				}
				if (style.StyleLayout != null)
				{
					writer.WritePropertyName("marker");
					DrawingXmlWriter.WriteMarker(writer, style.StyleLayout);
					writer.EndProperty();
				}
				if (style.StyleEffects != null)
				{
					writer.WritePropertyName("dLbl");
					DrawingXmlWriter.WriteDataLabel(writer, style.StyleEffects);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes the styles of the list as an array named categoryFilterException, one
		/// WriteDataPoint object per entry in list order.
		/// </summary>
		public static void WriteCategoryFilterExceptions(JsonStreamWriter2 writer, SeriesStyleList list)
		{
			writer.StartObject();
			// A null list, a null SeriesStyles or a count of zero all give an object with no
			// properties rather than an empty array; a null entry inside a non-empty list becomes
			// an empty object through WriteDataPoint.
			if (list != null && list.SeriesStyles != null && list.SeriesStyles.Count > 0)
			{
				writer.WritePropertyName("categoryFilterException");
				writer.StartArray();
				foreach (SeriesStyle style in list.SeriesStyles)
				{
					DrawingXmlWriter.WriteDataPoint(writer, style);
				}
				writer.EndArray();
				writer.EndProperty();
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes one field-table entry: SheetName as txfldGUID, Address as f and Cache as
		/// dlblFieldTableCache, each only when non-null.
		/// </summary>
		public static void WriteDataLabelFieldEntry(JsonStreamWriter2 writer, DataPointReference entry)
		{
			writer.StartObject();
			if (entry != null)
			{
				if (entry.SheetName != null)
				{
					writer.WriteProperty("txfldGUID", entry.SheetName);
				}
				if (entry.Address != null)
				{
					writer.WriteProperty("f", entry.Address);
				}
				if (entry.Cache != null)
				{
					writer.WritePropertyName("dlblFieldTableCache");
					DrawingXmlWriter.WriteStringDataSet(writer, entry.Cache, true);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes the table's references as a dlblFTEntry array, one WriteDataLabelFieldEntry
		/// object per reference, followed by the dumy flag.
		/// </summary>
		public static void WriteDataLabelFieldTable(JsonStreamWriter2 writer, ReferenceList table)
		{
			writer.StartObject();
			if (table != null)
			{
				// The array is written only when there is at least one reference, so an empty
				// table yields no dlblFTEntry at all.
				if (table.References != null && table.References.Count > 0)
				{
					writer.WritePropertyName("dlblFTEntry");
					writer.StartArray();
					foreach (DataPointReference entry in table.References)
					{
						DrawingXmlWriter.WriteDataLabelFieldEntry(writer, entry);
					}
					writer.EndArray();
					writer.EndProperty();
				}
				// Written whenever table is non-null, even with no entries, so a table with zero
				// references still gives an object holding just dumy.
				writer.WriteProperty("dumy", table.IsCached);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a graphic frame: Title as nvGraphicFramePr, Fill as xfrm through
		/// WriteTransform2D, Marker as graphic through WriteGraphicData, Name as macro, then
		/// fPublished.
		/// </summary>
		public static void WriteGraphicFrame(JsonStreamWriter2 writer, ChartSeriesOptions frame)
		{
			writer.StartObject();
			if (frame != null)
			{
				if (frame.Title != null)
				{
					writer.WritePropertyName("nvGraphicFramePr");
					DrawingXmlWriter.WriteGraphicFrameNonVisual(writer, frame.Title);
					writer.EndProperty();
				}
				if (frame.Fill != null)
				{
					writer.WritePropertyName("xfrm");
					DrawingXmlWriter.WriteTransform2D(writer, frame.Fill);
					writer.EndProperty();
				}
				if (frame.Marker != null)
				{
					writer.WritePropertyName("graphic");
					DrawingXmlWriter.WriteGraphicData(writer, frame.Marker);
					writer.EndProperty();
				}
				if (frame.Name != null)
				{
					writer.WriteProperty("macro", frame.Name);
				}
				// fPublished comes from IsHidden and is written for every non-null frame, unlike
				// the four members above which are skipped when null.
				writer.WriteProperty("fPublished", frame.IsHidden);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes the non-visual part of a frame: Stroke through WriteNonVisualDrawingProps, and
		/// Shadow as cNvGraphicFramePr through WriteGraphicFrameNonVisualProps.
		/// </summary>
		public static void WriteGraphicFrameNonVisual(JsonStreamWriter2 writer, StrokeFormat props)
		{
			writer.StartObject();
			if (props != null)
			{
				if (props.Stroke != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteNonVisualDrawingProps(writer, props.Stroke);
					writer.EndProperty();
				}
				if (props.Shadow != null)
				{
					writer.WritePropertyName("cNvGraphicFramePr");
					DrawingXmlWriter.WriteGraphicFrameNonVisualProps(writer, props.Shadow);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a point as x and y taken from Width and Height; both are written whenever point
		/// is non-null, so there is no partial point.
		/// </summary>
		public static void WriteOffsetPoint(JsonStreamWriter2 writer, Dimensions point)
		{
			writer.StartObject();
			if (point != null)
			{
				writer.WriteProperty("x", point.Width);
				writer.WriteProperty("y", point.Height);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes one relative-size anchor: from and to points, then whichever shape kinds are set,
		/// then pic, AlternateContent and clientData, each only when non-null.
		/// </summary>
		public static void WriteRelativeSizeAnchor(JsonStreamWriter2 writer, RangeSegment anchor)
		{
			writer.StartObject();
			if (anchor != null)
			{
				// anchor.Geometry and anchor.Connector here are the RangeSegment members that
				// WriteOffsetPoint takes, so they produce the from and to points.
				if (anchor.Geometry != null)
				{
					writer.WritePropertyName("from");
					DrawingXmlWriter.WriteOffsetPoint(writer, anchor.Geometry);
					writer.EndProperty();
				}
				if (anchor.Connector != null)
				{
					writer.WritePropertyName("to");
					DrawingXmlWriter.WriteOffsetPoint(writer, anchor.Connector);
					writer.EndProperty();
				}
				// The AnchoredShape view is read separately: its Geometry goes to
				// WriteGraphicFrame and its Connector to WriteConnectorShape, types
				// WriteOffsetPoint does not take, so these are different members from the from and
				// to sources above and an anchor can carry both.
				if (((AnchoredShape)anchor).Definition != null)
				{
					writer.WritePropertyName("sp");
					DrawingXmlWriter.WriteShape(writer, ((AnchoredShape)anchor).Definition);
					writer.EndProperty();
				}
				if (anchor.Group != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteGroupShape(writer, anchor.Group);
					writer.EndProperty();
				}
				if (((AnchoredShape)anchor).Geometry != null)
				{
					writer.WritePropertyName("graphicFrame");
					DrawingXmlWriter.WriteGraphicFrame(writer, ((AnchoredShape)anchor).Geometry);
					writer.EndProperty();
				}
				if (((AnchoredShape)anchor).Connector != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteConnectorShape(writer, ((AnchoredShape)anchor).Connector);
					writer.EndProperty();
				}
				if (anchor.Chart != null)
				{
					writer.WritePropertyName("pic");
					DrawingXmlWriter.WritePicture(writer, anchor.Chart);
					writer.EndProperty();
				}
				if (anchor.Grouping != null)
				{
					writer.WritePropertyName("AlternateContent");
					DrawingXmlWriter.WriteAlternateContent(writer, anchor.Grouping);
					writer.EndProperty();
				}
				if (anchor.Visibility != null)
				{
					// clientData is produced by WriteShapeProperties2 from Visibility.
					writer.WritePropertyName("clientData");
					DrawingXmlWriter.WriteShapeProperties2(writer, anchor.Visibility);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes one absolute-size anchor with the same shape branches as WriteRelativeSizeAnchor,
		/// but with a starting point and a size in place of two points.
		/// </summary>
		public static void WriteAbsoluteSizeAnchor(JsonStreamWriter2 writer, SizedSegment anchor)
		{
			writer.StartObject();
			if (anchor != null)
			{
				// Here the starting point comes from anchor.Group and the size from
				// anchor.Connector, written as ext through WriteExtentSize; there is no to
				// property.
				if (anchor.Group != null)
				{
					writer.WritePropertyName("from");
					DrawingXmlWriter.WriteOffsetPoint(writer, anchor.Group);
					writer.EndProperty();
				}
				if (anchor.Connector != null)
				{
					writer.WritePropertyName("ext");
					DrawingXmlWriter.WriteExtentSize(writer, anchor.Connector);
					writer.EndProperty();
				}
				if (((AnchoredShape)anchor).Definition != null)
				{
					writer.WritePropertyName("sp");
					DrawingXmlWriter.WriteShape(writer, ((AnchoredShape)anchor).Definition);
					writer.EndProperty();
				}
				// The group shape and connector shape are read through the AnchoredShape view,
				// since anchor.Group and anchor.Connector on this type already feed from and ext
				// above.
				if (((AnchoredShape)anchor).Group != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteGroupShape(writer, ((AnchoredShape)anchor).Group);
					writer.EndProperty();
				}
				// Unlike the relative anchor, the graphic frame is read straight from
				// anchor.Geometry without the AnchoredShape view.
				if (anchor.Geometry != null)
				{
					writer.WritePropertyName("graphicFrame");
					DrawingXmlWriter.WriteGraphicFrame(writer, anchor.Geometry);
					writer.EndProperty();
				}
				if (((AnchoredShape)anchor).Connector != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteConnectorShape(writer, ((AnchoredShape)anchor).Connector);
					writer.EndProperty();
				}
				if (anchor.Chart != null)
				{
					writer.WritePropertyName("pic");
					DrawingXmlWriter.WritePicture(writer, anchor.Chart);
					writer.EndProperty();
				}
				if (anchor.Grouping != null)
				{
					writer.WritePropertyName("AlternateContent");
					DrawingXmlWriter.WriteAlternateContent(writer, anchor.Grouping);
					writer.EndProperty();
				}
				if (anchor.Visibility != null)
				{
					writer.WritePropertyName("clientData");
					DrawingXmlWriter.WriteShapeProperties2(writer, anchor.Visibility);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes the drawing's anchors as two arrays, relSizeAnchor then absSizeAnchor, each only
		/// when its list has at least one entry.
		/// </summary>
		public static void WriteAnchorList(JsonStreamWriter2 writer, SegmentCollection anchors)
		{
			writer.StartObject();
			if (anchors != null)
			{
				if (anchors.RangeSegments != null && anchors.RangeSegments.Count > 0)
				{
					// All relative anchors are written before any absolute one, so in the output
					// the two kinds are grouped by kind, not interleaved.
					writer.WritePropertyName("relSizeAnchor");
					writer.StartArray();
					foreach (RangeSegment anchor in anchors.RangeSegments)
					{
						DrawingXmlWriter.WriteRelativeSizeAnchor(writer, anchor);
					}
					writer.EndArray();
					writer.EndProperty();
				}
				if (anchors.SizedSegments != null && anchors.SizedSegments.Count > 0)
				{
					writer.WritePropertyName("absSizeAnchor");
					writer.StartArray();
					foreach (SizedSegment anchor in anchors.SizedSegments)
					{
						DrawingXmlWriter.WriteAbsoluteSizeAnchor(writer, anchor);
					}
					writer.EndArray();
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes connector locks: extLst first when Color is set, then ten lock flags taken from
		/// the model's differently named members, for example Locked as noGrp and Scaled as
		/// noChangeShapeType.
		/// </summary>
		public static void WriteConnectorShapeLocks(JsonStreamWriter2 writer, ShapeFlagsA locks)
		{
			writer.StartObject();
			if (locks != null)
			{
				if (locks.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, locks.Color);
					writer.EndProperty();
				}
				// Every flag is written whenever locks is non-null, whatever its value, so the
				// object always holds all ten lock names.
				writer.WriteProperty("noGrp", locks.Locked);
				writer.WriteProperty("noSelect", locks.Hidden);
				writer.WriteProperty("noRot", locks.Printable);
				writer.WriteProperty("noChangeAspect", locks.AutoSize);
				writer.WriteProperty("noMove", locks.Wrap);
				writer.WriteProperty("noResize", locks.Anchored);
				writer.WriteProperty("noEditPoints", locks.Rotated);
				writer.WriteProperty("noAdjustHandles", locks.Flipped);
				writer.WriteProperty("noChangeArrowheads", locks.Aligned);
				writer.WriteProperty("noChangeShapeType", locks.Scaled);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Same mapping as WriteConnectorShapeLocks with one more flag, noTextEdit, taken from
		/// Bordered.
		/// </summary>
		public static void WriteShapeLocks(JsonStreamWriter2 writer, ShapeFlagsB locks)
		{
			writer.StartObject();
			if (locks != null)
			{
				if (locks.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, locks.Color);
					writer.EndProperty();
				}
				writer.WriteProperty("noGrp", locks.Locked);
				writer.WriteProperty("noSelect", locks.Hidden);
				writer.WriteProperty("noRot", locks.Printable);
				writer.WriteProperty("noChangeAspect", locks.AutoSize);
				writer.WriteProperty("noMove", locks.Wrap);
				writer.WriteProperty("noResize", locks.Anchored);
				writer.WriteProperty("noEditPoints", locks.Rotated);
				writer.WriteProperty("noAdjustHandles", locks.Flipped);
				writer.WriteProperty("noChangeArrowheads", locks.Aligned);
				writer.WriteProperty("noChangeShapeType", locks.Scaled);
				writer.WriteProperty("noTextEdit", locks.Bordered);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Picture locks use another model type, so the same ten lock names come from different
		/// members, Enabled through Linked, plus noCrop from Embedded.
		/// </summary>
		public static void WritePictureLocks(JsonStreamWriter2 writer, ShapeFlagsC locks)
		{
			writer.StartObject();
			if (locks != null)
			{
				if (locks.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, locks.Color);
					writer.EndProperty();
				}
				writer.WriteProperty("noGrp", locks.Enabled);
				writer.WriteProperty("noSelect", locks.Visible);
				writer.WriteProperty("noRot", locks.Editable);
				writer.WriteProperty("noChangeAspect", locks.Focusable);
				writer.WriteProperty("noMove", locks.Selectable);
				writer.WriteProperty("noResize", locks.Draggable);
				writer.WriteProperty("noEditPoints", locks.Resizable);
				writer.WriteProperty("noAdjustHandles", locks.Snappable);
				writer.WriteProperty("noChangeArrowheads", locks.Groupable);
				writer.WriteProperty("noChangeShapeType", locks.Linked);
				writer.WriteProperty("noCrop", locks.Embedded);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Group locks hold seven flags: noUngrp sits second, and there are no noEditPoints,
		/// noAdjustHandles, noChangeArrowheads or noChangeShapeType entries.
		/// </summary>
		public static void WriteGroupShapeLocks(JsonStreamWriter2 writer, ShapeFlagsD locks)
		{
			writer.StartObject();
			if (locks != null)
			{
				if (locks.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, locks.Color);
					writer.EndProperty();
				}
				writer.WriteProperty("noGrp", locks.Bold);
				writer.WriteProperty("noUngrp", locks.Italic);
				writer.WriteProperty("noSelect", locks.Underline);
				writer.WriteProperty("noRot", locks.Strikethrough);
				writer.WriteProperty("noChangeAspect", locks.AllCaps);
				writer.WriteProperty("noMove", locks.Shadowed);
				writer.WriteProperty("noResize", locks.Outlined);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Graphic frame locks hold six flags, including noDrilldown and no noRot.
		/// </summary>
		public static void WriteGraphicFrameLocks(JsonStreamWriter2 writer, ShapeFlagsE locks)
		{
			writer.StartObject();
			if (locks != null)
			{
				if (locks.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, locks.Color);
					writer.EndProperty();
				}
				writer.WriteProperty("noGrp", locks.Subscript);
				writer.WriteProperty("noDrilldown", locks.Superscript);
				writer.WriteProperty("noSelect", locks.Kerning);
				writer.WriteProperty("noChangeAspect", locks.Spacing);
				writer.WriteProperty("noMove", locks.Ligatures);
				writer.WriteProperty("noResize", locks.Numbered);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes non-visual drawing properties: hlinkHover from Border, extLst from Color, id from
		/// Dpi, then name, title and descr when set, and hidden last.
		/// </summary>
		public static void WriteNonVisualDrawingProps(JsonStreamWriter2 writer, ImageOptions props)
		{
			writer.StartObject();
			if (props != null)
			{
				if (props.Border != null)
				{
					writer.WritePropertyName("hlinkHover");
					DrawingXmlWriter.WriteHyperlinkSettings(writer, props.Border);
					writer.EndProperty();
				}
				if (props.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, props.Color);
					writer.EndProperty();
				}
				// id is written for every non-null props, even when the optional strings after it
				// are all null.
				writer.WriteProperty("id", props.Dpi);
				if (props.Caption != null)
				{
					writer.WriteProperty("name", props.Caption);
				}
				if (props.SourceUrl != null)
				{
					writer.WriteProperty("title", props.SourceUrl);
				}
				if (props.LinkTarget != null)
				{
					// Only descr goes through StyleWriter.EscapeXmlString; name and title are
					// written as they stand.
					writer.WriteProperty("descr", StyleWriter.EscapeXmlString(props.LinkTarget));
				}
				// hidden takes IsVisible's value when it has one and falls back to IsLinked
				// otherwise, so IsVisible null with IsLinked true writes hidden true.
				if (props.IsVisible != null)
				{
					writer.WriteProperty("hidden", props.IsVisible.Value);
				}
				else
				{
					writer.WriteProperty("hidden", props.IsLinked);
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes non-visual shape properties: spLocks through WriteShapeLocks, extLst, and txBox
		/// from IsDecorative, which is always written when props is non-null.
		/// </summary>
		public static void WriteNonVisualShapeProps(JsonStreamWriter2 writer, ShapeAltText props)
		{
			writer.StartObject();
			if (props != null)
			{
				if (props.Flags != null)
				{
					writer.WritePropertyName("spLocks");
					DrawingXmlWriter.WriteShapeLocks(writer, props.Flags);
					writer.EndProperty();
				}
				if (props.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, props.Color);
					writer.EndProperty();
				}
				writer.WriteProperty("txBox", props.IsDecorative);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes connector non-visual properties: cxnSpLocks, then two connection references both
		/// written by WriteConnectionReference, Secondary under endCxn, then extLst.
		/// </summary>
		public static void WriteConnectorNonVisualProps(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2 props)
		{
			writer.StartObject();
			if (props != null)
			{
				if (props.Flags != null)
				{
					writer.WritePropertyName("cxnSpLocks");
					DrawingXmlWriter.WriteConnectorShapeLocks(writer, props.Flags);
					writer.EndProperty();
				}
				if (props.Primary != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteConnectionReference(writer, props.Primary);
					writer.EndProperty();
				}
				if (props.Secondary != null)
				{
					writer.WritePropertyName("endCxn");
					DrawingXmlWriter.WriteConnectionReference(writer, props.Secondary);
					writer.EndProperty();
				}
				if (props.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, props.Color);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes picture non-visual properties: picLocks, extLst and preferRelativeResize from
		/// IsVisible, the last always present when props is non-null.
		/// </summary>
		public static void WritePictureNonVisualProps(JsonStreamWriter2 writer, ChartAxisOptions props)
		{
			writer.StartObject();
			if (props != null)
			{
				if (props.Flags != null)
				{
					writer.WritePropertyName("picLocks");
					DrawingXmlWriter.WritePictureLocks(writer, props.Flags);
					writer.EndProperty();
				}
				if (props.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, props.Color);
					writer.EndProperty();
				}
				writer.WriteProperty("preferRelativeResize", props.IsVisible);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes group non-visual properties: grpSpLocks through WriteGroupShapeLocks and extLst,
		/// each only when set.
		/// </summary>
		public static void WriteGroupNonVisualProps(JsonStreamWriter2 writer, ChartLegendOptions props)
		{
			writer.StartObject();
			if (props != null)
			{
				if (props.Flags != null)
				{
					writer.WritePropertyName("grpSpLocks");
					DrawingXmlWriter.WriteGroupShapeLocks(writer, props.Flags);
					writer.EndProperty();
				}
				if (props.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, props.Color);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes graphic-frame non-visual properties: graphicFrameLocks through
		/// WriteGraphicFrameLocks and extLst, each only when set.
		/// </summary>
		public static void WriteGraphicFrameNonVisualProps(JsonStreamWriter2 writer, ChartTitleOptions props)
		{
			writer.StartObject();
			if (props != null)
			{
				if (props.Flags != null)
				{
					writer.WritePropertyName("graphicFrameLocks");
					DrawingXmlWriter.WriteGraphicFrameLocks(writer, props.Flags);
					writer.EndProperty();
				}
				if (props.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, props.Color);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a chart reference: the chart part as chartSpace, Label as id, and whatever
		/// WriteAnimation emits for Source.
		/// </summary>
		public static void WriteChartReference(JsonStreamWriter2 writer, ChartDataBinding binding)
		{
			writer.StartObject();
			if (binding != null)
			{
				// chartSpace is written only when Value is a ChartPartModel; a Value of any other
				// type is passed over without error and leaves no chartSpace.
				if (binding.Value != null && binding.Value is ChartPartModel)
				{
					writer.WritePropertyName("chartSpace");
					// The chart space is written with both scale arguments at 1.0.
					DrawingXmlWriter.WriteChartSpace(writer, binding.Value as ChartPartModel, 1.0, 1.0);
					writer.EndProperty();
				}
				if (binding.Label != null)
				{
					writer.WriteProperty("id", binding.Label);
				}
				if (binding != null && binding.Source != null)
				{
					// WriteAnimation is called with no property name opened here, so what it
					// writes lands directly in this object next to chartSpace and id.
					DrawingXmlWriter.WriteAnimation(writer, binding.Source);
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes graphic data content: Binding as chart through WriteChartReference, Name as uri
		/// and Reference as slicer, each only when set.
		/// </summary>
		public static void WriteGraphicDataContent(JsonStreamWriter2 writer, ChartSeriesBinding binding)
		{
			writer.StartObject();
			if (binding != null)
			{
				if (binding.Binding != null)
				{
					writer.WritePropertyName("chart");
					DrawingXmlWriter.WriteChartReference(writer, binding.Binding);
					writer.EndProperty();
				}
				if (binding.Name != null)
				{
					writer.WriteProperty("uri", binding.Name);
				}
				if (binding.Reference != null)
				{
					writer.WritePropertyName("slicer");
					DrawingXmlWriter.WriteSlicerReference(writer, binding.Reference);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a slicer reference holding one property, Name, from the Formula of the reference,
		/// or an empty object when either is null.
		/// </summary>
		public static void WriteSlicerReference(JsonStreamWriter2 writer, ChartFormulaRef reference)
		{
			writer.StartObject();
			if (reference != null && reference.Formula != null)
			{
				writer.WriteProperty("Name", reference.Formula);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Adds one level of nesting: the frame's graphic property becomes an object whose only
		/// member, graphicData, holds the content from WriteGraphicDataContent.
		/// </summary>
		public static void WriteGraphicData(JsonStreamWriter2 writer, ChartSeriesSet data)
		{
			writer.StartObject();
			if (data != null && data.Series != null)
			{
				writer.WritePropertyName("graphicData");
				DrawingXmlWriter.WriteGraphicDataContent(writer, data.Series);
				writer.EndProperty();
			}
			writer.EndObject();
		}

		public static void WriteEmptyBlipEffect(JsonStreamWriter2 writer, CameraPreset preset)
		{
			writer.StartObject();
			writer.EndObject();
		}

		/// <summary>
		/// Writes camera settings: rot through WriteGeoLocation, prst as the integer value of the
		/// ErrorBars enum, fov from Count, and zoom when it differs from 100000.
		/// </summary>
		public static void WriteCamera(JsonStreamWriter2 writer, ChartDisplayOptions camera)
		{
			writer.StartObject();
			if (camera != null)
			{
				if (camera.LabelFormat != null)
				{
					writer.WritePropertyName("rot");
					DrawingXmlWriter.WriteGeoLocation(writer, camera.LabelFormat);
					writer.EndProperty();
				}
				writer.WriteProperty("prst", (int)camera.ErrorBars);
				writer.WriteProperty("fov", camera.Count);
				// zoom is the only optional scalar here: a Limits.Value of 100000 is left out, any
				// other value such as 50000 is written as zoom 50000.
				if (camera.Limits.Value != 100000)
				{
					writer.WriteProperty("zoom", camera.Limits.Value);
				}
			}
			writer.EndObject();
		}

		public static void WriteEmptyFlatProps(JsonStreamWriter2 writer, LightRigDirection direction)
		{
			writer.StartObject();
			writer.EndObject();
		}

		public static void WriteEmptyPresetProps(JsonStreamWriter2 writer, LightingPreset preset)
		{
			writer.StartObject();
			writer.EndObject();
		}

		/// <summary>
		/// Writes a light rig: rot through WriteGeoLocation when set, then rig and dir as the
		/// integer values of the Label and Marker enums.
		/// </summary>
		public static void WriteLightRig(JsonStreamWriter2 writer, ChartLabelOptions rig)
		{
			writer.StartObject();
			if (rig != null)
			{
				if (rig.Format != null)
				{
					writer.WritePropertyName("rot");
					DrawingXmlWriter.WriteGeoLocation(writer, rig.Format);
					writer.EndProperty();
				}
				writer.WriteProperty("rig", (int)rig.Label);
				writer.WriteProperty("dir", (int)rig.Marker);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a 3D scene as camera, lightRig, backdrop and extLst, each only when its model
		/// member is set.
		/// </summary>
		public static void WriteScene3D(JsonStreamWriter2 writer, ChartSeriesOptions2 scene)
		{
			writer.StartObject();
			if (scene != null)
			{
				if (scene.Display != null)
				{
					writer.WritePropertyName("camera");
					DrawingXmlWriter.WriteCamera(writer, scene.Display);
					writer.EndProperty();
				}
				if (scene.Labels != null)
				{
					writer.WritePropertyName("lightRig");
					DrawingXmlWriter.WriteLightRig(writer, scene.Labels);
					writer.EndProperty();
				}
				if (scene.Trend != null)
				{
					writer.WritePropertyName("backdrop");
					DrawingXmlWriter.WriteBackdrop(writer, scene.Trend);
					writer.EndProperty();
				}
				if (scene.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, scene.Color);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a backdrop: Axis as anchor through WritePoint3D, Marker as norm and Secondary as
		/// up, both through WriteVector3D, then extLst.
		/// </summary>
		public static void WriteBackdrop(JsonStreamWriter2 writer, ChartTrendOptions backdrop)
		{
			writer.StartObject();
			if (backdrop != null)
			{
				if (backdrop.Axis != null)
				{
					writer.WritePropertyName("anchor");
					DrawingXmlWriter.WritePoint3D(writer, backdrop.Axis);
					writer.EndProperty();
				}
				if (backdrop.Marker != null)
				{
					writer.WritePropertyName("norm");
					DrawingXmlWriter.WriteVector3D(writer, backdrop.Marker);
					writer.EndProperty();
				}
				if (backdrop.Secondary != null)
				{
					writer.WritePropertyName("up");
					DrawingXmlWriter.WriteVector3D(writer, backdrop.Secondary);
					writer.EndProperty();
				}
				if (backdrop.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, backdrop.Color);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		public static void WriteEmptyBackdropProps(JsonStreamWriter2 writer, BevelPreset preset)
		{
			writer.StartObject();
			writer.EndObject();
		}

		/// <summary>
		/// Writes a bevel: w and h from Horizontal and Vertical cast to double, and prst as the
		/// integer value of ShapeType, all three always when bevel is non-null.
		/// </summary>
		public static void WriteBevel(JsonStreamWriter2 writer, ShapeOffset bevel)
		{
			writer.StartObject();
			if (bevel != null)
			{
				writer.WriteProperty("w", (double)bevel.Horizontal);
				writer.WriteProperty("h", (double)bevel.Vertical);
				writer.WriteProperty("prst", (int)bevel.ShapeType);
			}
			writer.EndObject();
		}

		public static void WriteEmptyShape3DProps(JsonStreamWriter2 writer, MaterialPreset preset)
		{
			writer.StartObject();
			writer.EndObject();
		}

		/// <summary>
		/// Writes 3D shape settings: bevelT and bevelB through WriteBevel, extrusionClr and
		/// contourClr through WriteColorChoice, extLst, then three converted lengths and the
		/// material.
		/// </summary>
		public static void WriteShape3D(JsonStreamWriter2 writer, ShapeEffectOptions shape)
		{
			writer.StartObject();
			if (shape != null)
			{
				if (shape.Offset != null)
				{
					writer.WritePropertyName("bevelT");
					DrawingXmlWriter.WriteBevel(writer, shape.Offset);
					writer.EndProperty();
				}
				if (shape.SecondaryOffset != null)
				{
					writer.WritePropertyName("bevelB");
					DrawingXmlWriter.WriteBevel(writer, shape.SecondaryOffset);
					writer.EndProperty();
				}
				if (shape.Start != null)
				{
					writer.WritePropertyName("extrusionClr");
					DrawingXmlWriter.WriteColorChoice(writer, shape.Start);
					writer.EndProperty();
				}
				if (shape.End != null)
				{
					writer.WritePropertyName("contourClr");
					DrawingXmlWriter.WriteColorChoice(writer, shape.End);
					writer.EndProperty();
				}
				if (shape.Color != null)
				{
					writer.WritePropertyName("extLst");
					DrawingXmlWriter.WriteExtensionList(writer, shape.Color);
					writer.EndProperty();
				}
				// Each of these three lengths is passed through FormulaUtil.EmuToPoints and that
				// result through FormulaUtil.PixelsToPoints, in that order, so unlike the bevel
				// sizes they are not written as stored.
				writer.WriteProperty("z", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(shape.BlurRadius)));
				writer.WriteProperty("extrusionH", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(shape.Distance)));
				writer.WriteProperty("contourW", FormulaUtil.PixelsToPoints(FormulaUtil.EmuToPoints(shape.Angle)));
				// prstMaterial is the integer value of the Matte enum.
				writer.WriteProperty("prstMaterial", (int)shape.Matte);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a depth as z, the Amount cast to double.
		/// </summary>
		public static void WriteShapeDepth(JsonStreamWriter2 writer, ShapeZOffset depth)
		{
			writer.StartObject();
			if (depth != null)
			{
				writer.WriteProperty("z", (double)depth.Amount);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a threshold as thresh from Limits.Value, which is read whenever threshold is
		/// non-null.
		/// </summary>
		public static void WriteThresholdModel(JsonStreamWriter2 writer, ShapeSizeLimit threshold)
		{
			writer.StartObject();
			if (threshold != null)
			{
				writer.WriteProperty("thresh", threshold.Limits.Value);
			}
			writer.EndObject();
		}

		public static void WriteEmptyEffectA(JsonStreamWriter2 writer, ShapeSnapshot effect)
		{
			writer.StartObject();
			writer.EndObject();
		}

		public static void WriteEmptyEffectB(JsonStreamWriter2 writer, ShapeBookmark effect)
		{
			writer.StartObject();
			writer.EndObject();
		}

		/// <summary>
		/// Writes a color choice: up to six color forms, with Glow as sysClr through WriteSysColor
		/// and Effect as schemeClr through WriteSrgbColor.
		/// </summary>
		public static void WriteColorChoice(JsonStreamWriter2 writer, ShapeEffectSet color)
		{
			writer.StartObject();
			if (color != null)
			{
				// Nothing here makes the forms exclusive: each non-null member is written, so a
				// model with several set yields several color properties in this fixed order.
				if (color.Fill != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Fill);
					writer.EndProperty();
				}
				if (color.Line != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Line);
					writer.EndProperty();
				}
				if (color.Shadow != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteHslColorTransforms(writer, color.Shadow);
					writer.EndProperty();
				}
				if (color.Glow != null)
				{
					writer.WritePropertyName("sysClr");
					DrawingXmlWriter.WriteSysColor(writer, color.Glow);
					writer.EndProperty();
				}
				if (color.Effect != null)
				{
					writer.WritePropertyName("schemeClr");
					DrawingXmlWriter.WriteSrgbColor(writer, color.Effect);
					writer.EndProperty();
				}
				if (color.Reflection != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Reflection);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes an alpha modulation amount as amt from Limits.Value.
		/// </summary>
		public static void WriteAlphaModulationEffect(JsonStreamWriter2 writer, ShapeRenderOptions effect)
		{
			writer.StartObject();
			if (effect != null)
			{
				writer.WriteProperty("amt", effect.Limits.Value);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a radius as rad, the Duration cast to double.
		/// </summary>
		public static void WriteRadiusEffect(JsonStreamWriter2 writer, ShapeTimeOffset effect)
		{
			writer.StartObject();
			if (effect != null)
			{
				writer.WriteProperty("rad", (double)effect.Duration);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes an alpha value as a from Index.
		/// </summary>
		public static void WriteAlphaValueEffect(JsonStreamWriter2 writer, ShapeIndex effect)
		{
			writer.StartObject();
			if (effect != null)
			{
				writer.WriteProperty("a", effect.Index);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a threshold effect as thresh from Limits.Value, like WriteThresholdModel but for
		/// another model type.
		/// </summary>
		public static void WriteThresholdEffect(JsonStreamWriter2 writer, ShapeGroupData effect)
		{
			writer.StartObject();
			if (effect != null)
			{
				writer.WriteProperty("thresh", effect.Limits.Value);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a grow-radius effect: rad from Offset cast to double, and grow from Visible.
		/// </summary>
		public static void WriteGrowRadiusEffect(JsonStreamWriter2 writer, ScaleOptions2 effect)
		{
			writer.StartObject();
			if (effect != null)
			{
				writer.WriteProperty("rad", (double)effect.Offset);
				writer.WriteProperty("grow", effect.Visible);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a color change: Outline as clrFrom through WriteColorChoice, Shadow through the
		/// same method, and useA from Enabled.
		/// </summary>
		public static void WriteColorChangeEffect(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet effect)
		{
			writer.StartObject();
			if (effect != null)
			{
				if (effect.Outline != null)
				{
					writer.WritePropertyName("clrFrom");
					DrawingXmlWriter.WriteColorChoice(writer, effect.Outline);
					writer.EndProperty();
				}
				if (effect.Shadow != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorChoice(writer, effect.Shadow);
					writer.EndProperty();
				}
				writer.WriteProperty("useA", effect.Enabled);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Same six-branch color layout as WriteColorChoice for another model type; here Shadow
		/// goes to sysClr and Effects to schemeClr.
		/// </summary>
		public static void WriteFillColorChoice(JsonStreamWriter2 writer, ChartAreaFormat color)
		{
			writer.StartObject();
			if (color != null)
			{
				if (color.Fill != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Fill);
					writer.EndProperty();
				}
				if (color.Line != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Line);
					writer.EndProperty();
				}
				if (color.Glow != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteHslColorTransforms(writer, color.Glow);
					writer.EndProperty();
				}
				if (color.Shadow != null)
				{
					writer.WritePropertyName("sysClr");
					DrawingXmlWriter.WriteSysColor(writer, color.Shadow);
					writer.EndProperty();
				}
				if (color.Effects != null)
				{
					writer.WritePropertyName("schemeClr");
					DrawingXmlWriter.WriteSrgbColor(writer, color.Effects);
					writer.EndProperty();
				}
				if (color.Reflection != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Reflection);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// The same layout again for ShapeFormat; a change to how one color form is mapped has to
		/// be repeated in each of these copies and in the glow and shadow writers below.
		/// </summary>
		public static void WriteOutlineColorChoice(JsonStreamWriter2 writer, ShapeFormat color)
		{
			writer.StartObject();
			if (color != null)
			{
				if (color.Fill != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Fill);
					writer.EndProperty();
				}
				if (color.Line != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Line);
					writer.EndProperty();
				}
				if (color.Glow != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteHslColorTransforms(writer, color.Glow);
					writer.EndProperty();
				}
				if (color.Shadow != null)
				{
					writer.WritePropertyName("sysClr");
					DrawingXmlWriter.WriteSysColor(writer, color.Shadow);
					writer.EndProperty();
				}
				if (color.Effects != null)
				{
					writer.WritePropertyName("schemeClr");
					DrawingXmlWriter.WriteSrgbColor(writer, color.Effects);
					writer.EndProperty();
				}
				if (color.Reflection != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, color.Reflection);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes a glow: the six color branches, then rad from Angle cast to double, written
		/// whenever glow is non-null.
		/// </summary>
		public static void WriteGlowEffect(JsonStreamWriter2 writer, TextFormat2 glow)
		{
			writer.StartObject();
			if (glow != null)
			{
				if (glow.Fill != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, glow.Fill);
					writer.EndProperty();
				}
				if (glow.Line != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, glow.Line);
					writer.EndProperty();
				}
				if (glow.Glow != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteHslColorTransforms(writer, glow.Glow);
					writer.EndProperty();
				}
				if (glow.Shadow != null)
				{
					writer.WritePropertyName("sysClr");
					DrawingXmlWriter.WriteSysColor(writer, glow.Shadow);
					writer.EndProperty();
				}
				if (glow.Effects != null)
				{
					writer.WritePropertyName("schemeClr");
					DrawingXmlWriter.WriteSrgbColor(writer, glow.Effects);
					writer.EndProperty();
				}
				if (glow.Reflection != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, glow.Reflection);
					writer.EndProperty();
				}
				writer.WriteProperty("rad", (double)glow.Angle);
			}
			writer.EndObject();
		}

		public static void WriteEmptyEffectC(JsonStreamWriter2 writer, PlaceholderOptions effect)
		{
			writer.StartObject();
			writer.EndObject();
		}

		/// <summary>
		/// Writes hue, saturation and luminance from Gap, Left.Value and Right.Value; all three are
		/// written when effect is non-null.
		/// </summary>
		public static void WriteHslEffect(JsonStreamWriter2 writer, ErrorBarOptions2 effect)
		{
			writer.StartObject();
			if (effect != null)
			{
				writer.WriteProperty("hue", effect.Gap);
				writer.WriteProperty("sat", effect.Left.Value);
				writer.WriteProperty("lum", effect.Right.Value);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes an inner shadow: the tag shadowEffectType 1, the six color branches, then blurRad
		/// from Width, dist from Height and dir from Depth.
		/// </summary>
		public static void WriteInnerShadowEffect(JsonStreamWriter2 writer, ChartSeriesFormat shadow)
		{
			writer.StartObject();
			if (shadow != null)
			{
				// The tag is 1 here, 0 in WriteOuterShadowEffect and 2 in WritePresetShadowEffect,
				// and each writes it before its colors, so all three shadow kinds share the color
				// part and differ by this tag and their trailing fields.
				writer.WriteProperty("shadowEffectType", 1);
				if (shadow.Fill != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Fill);
					writer.EndProperty();
				}
				if (shadow.Line != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Line);
					writer.EndProperty();
				}
				if (shadow.Glow != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteHslColorTransforms(writer, shadow.Glow);
					writer.EndProperty();
				}
				if (shadow.Shadow != null)
				{
					writer.WritePropertyName("sysClr");
					DrawingXmlWriter.WriteSysColor(writer, shadow.Shadow);
					writer.EndProperty();
				}
				if (shadow.Effects != null)
				{
					writer.WritePropertyName("schemeClr");
					DrawingXmlWriter.WriteSrgbColor(writer, shadow.Effects);
					writer.EndProperty();
				}
				if (shadow.Reflection != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Reflection);
					writer.EndProperty();
				}
				writer.WriteProperty("blurRad", (double)shadow.Width);
				writer.WriteProperty("dist", (double)shadow.Height);
				writer.WriteProperty("dir", shadow.Depth);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes bright and contrast from Top.Value and Bottom.Value.
		/// </summary>
		public static void WriteBrightnessContrastEffect(JsonStreamWriter2 writer, GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions effect)
		{
			writer.StartObject();
			if (effect != null)
			{
				writer.WriteProperty("bright", effect.Top.Value);
				writer.WriteProperty("contrast", effect.Bottom.Value);
			}
			writer.EndObject();
		}

		/// <summary>
		/// Writes an outer shadow: tag 0, the six color branches, then nine scalars taken from
		/// members with unrelated names.
		/// </summary>
		public static void WriteOuterShadowEffect(JsonStreamWriter2 writer, ChartPlotOptions shadow)
		{
			writer.StartObject();
			if (shadow != null)
			{
				writer.WriteProperty("shadowEffectType", 0);
				if (shadow.Fill != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Fill);
					writer.EndProperty();
				}
				if (shadow.Line != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Line);
					writer.EndProperty();
				}
				if (shadow.Glow != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteHslColorTransforms(writer, shadow.Glow);
					writer.EndProperty();
				}
				if (shadow.Shadow != null)
				{
					writer.WritePropertyName("sysClr");
					DrawingXmlWriter.WriteSysColor(writer, shadow.Shadow);
					writer.EndProperty();
				}
				if (shadow.Effects != null)
				{
					writer.WritePropertyName("schemeClr");
					DrawingXmlWriter.WriteSrgbColor(writer, shadow.Effects);
					writer.EndProperty();
				}
				if (shadow.Reflection != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Reflection);
					writer.EndProperty();
				}
				// blurRad and dist are cast to double; sx and sy read MinBound.Value and
				// MaxBound.Value, kx and ky come from Spacing and Order, algn is the integer value
				// of Kind and rotWithShape comes from Visible.
				writer.WriteProperty("blurRad", (double)shadow.Opacity);
				writer.WriteProperty("dist", (double)shadow.Scale);
				writer.WriteProperty("dir", shadow.Rank);
				writer.WriteProperty("sx", shadow.MinBound.Value);
				writer.WriteProperty("sy", shadow.MaxBound.Value);
				writer.WriteProperty("kx", shadow.Spacing);
				writer.WriteProperty("ky", shadow.Order);
				writer.WriteProperty("algn", (int)shadow.Kind);
				writer.WriteProperty("rotWithShape", shadow.Visible);
			}
			writer.EndObject();
		}

		public static void WriteEmptyEffectD(JsonStreamWriter2 writer, ShadowPreset effect)
		{
			writer.StartObject();
			writer.EndObject();
		}

		public static void WriteEmptyEffectE(JsonStreamWriter2 writer, ICopyable effect)
		{
			writer.StartObject();
			writer.EndObject();
		}

		/// <summary>
		/// Writes a preset shadow: tag 2, the six color branches, then prst as the integer value of
		/// Layout, dist from Offset cast to double and dir from Position.
		/// </summary>
		public static void WritePresetShadowEffect(JsonStreamWriter2 writer, ChartLegendOptions2 shadow)
		{
			writer.StartObject();
			if (shadow != null)
			{
				writer.WriteProperty("shadowEffectType", 2);
				if (shadow.Fill != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Fill);
					writer.EndProperty();
				}
				if (shadow.Line != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Line);
					writer.EndProperty();
				}
				if (shadow.Glow != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteHslColorTransforms(writer, shadow.Glow);
					writer.EndProperty();
				}
				if (shadow.Shadow != null)
				{
					writer.WritePropertyName("sysClr");
					DrawingXmlWriter.WriteSysColor(writer, shadow.Shadow);
					writer.EndProperty();
				}
				if (shadow.Effects != null)
				{
					writer.WritePropertyName("schemeClr");
					DrawingXmlWriter.WriteSrgbColor(writer, shadow.Effects);
					writer.EndProperty();
				}
				if (shadow.Reflection != null)
				{
					writer.WritePropertyName("");
					DrawingXmlWriter.WriteColorTransforms(writer, shadow.Reflection);
					writer.EndProperty();
				}
				writer.WriteProperty("prst", (int)shadow.Layout);
				writer.WriteProperty("dist", (double)shadow.Offset);
				writer.WriteProperty("dir", shadow.Position);
			}
			writer.EndObject();
		}
	}
}
