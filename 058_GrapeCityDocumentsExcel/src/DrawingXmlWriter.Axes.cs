/*
 * Serializes chart drawing models (axes, scaling, display units, extended-chart series, the plot
 * area, pivot formats, legends and data ranges) into JSON through a JsonStreamWriter2. Writers
 * nest: WritePlotArea emits chart groups, sends each axis to one of four axis writers, and hands
 * the region's series to WriteSeries, which in turn reaches data labels, data points and layout
 * properties. Object writers share one pattern: open an object, and for each non-null model member
 * write a property name, delegate the value to a smaller writer, and close the property, so absent
 * members are omitted rather than written as null. Scalar helpers write a bare value with no
 * enclosing object, so they belong right after a WritePropertyName call. Most scalar codes are
 * integer casts, except where explicit switch tables (crosses, legend position, layout id) remap
 * them.
 */
using System;

using DrawingModels = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter
	{
		/// <summary>
		/// Maps the crosses setting to a small integer code: autoZero gives 1, max gives 2 and min
		/// gives 3. Any other value returns before writing, so this method emits nothing in that
		/// case.
		/// </summary>
		public static void WriteCrossesKind(JsonStreamWriter2 w, DrawingModels.CrossesValue eh)
		{
			switch (eh.Crosses)
			{
				case DrawingModels.CrossesType.autoZero:
					w.WriteValue(1);
					break;
				case DrawingModels.CrossesType.max:
					w.WriteValue(2);
					break;
				case DrawingModels.CrossesType.min:
					w.WriteValue(3);
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Emits an empty object whatever the argument holds; the other WriteEmptyFormat methods
		/// below have the same shape.
		/// </summary>
		public static void WriteEmptyFormatA(JsonStreamWriter2 w, DrawingModels.AxisPositionType eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Writes the alignment as its integer cast, a bare value with no enclosing object, so it
		/// must follow a WritePropertyName call, as it does for crossBetween in WriteValueAxis.
		/// </summary>
		public static void WriteIntValueA(JsonStreamWriter2 w, DrawingModels.AlignmentHolder eh)
		{
			w.WriteValue((int)eh.Alignment);
		}

		public static void WriteEmptyFormatB(JsonStreamWriter2 w, DrawingModels.TickMarkType eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Bare integer for a tick mark setting; each axis writer uses it for both majorTickMark
		/// and minorTickMark.
		/// </summary>
		public static void WriteIntValueB(JsonStreamWriter2 w, DrawingModels.TickMarkValue eh)
		{
			w.WriteValue((int)eh.TickMark);
		}

		public static void WriteEmptyFormatC(JsonStreamWriter2 w, DrawingModels.TickLabelPosition2 eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Bare integer for the tick label position, written under tickLblPos by each axis writer.
		/// </summary>
		public static void WriteIntValueC(JsonStreamWriter2 w, DrawingModels.LabelPositionValue eh)
		{
			w.WriteValue((int)eh.LabelPosition);
		}

		/// <summary>
		/// Casts Value to int before writing; the category and series axis writers use it for
		/// tickLblSkip and tickMarkSkip.
		/// </summary>
		public static void WriteIntValueD(JsonStreamWriter2 w, DrawingModels.UShortValue eh)
		{
			w.WriteValue((int)eh.Value);
		}

		public static void WriteEmptyFormatD(JsonStreamWriter2 w, DrawingModels.TimeUnit2 eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Integer cast of the time unit; WriteDateAxis uses it for baseTimeUnit, majorTimeUnit and
		/// minorTimeUnit.
		/// </summary>
		public static void WriteIntValueE(JsonStreamWriter2 w, DrawingModels.TimeUnitValue eh)
		{
			w.WriteValue((int)eh.Unit);
		}

		/// <summary>
		/// Writes Amount as is, with no cast; used for majorUnit and minorUnit on date and value
		/// axes, and for idx in pivot formats and legend entries.
		/// </summary>
		public static void WriteDoubleValue(JsonStreamWriter2 w, DrawingModels.ScaleValue eh)
		{
			w.WriteValue(eh.Amount);
		}

		public static void WriteEmptyFormatE(JsonStreamWriter2 w, DrawingModels.BuiltInUnitType eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Integer cast of the built-in unit; WriteDisplayUnits calls it only when Unit reports
		/// IsSet.
		/// </summary>
		public static void WriteBuiltInUnit(JsonStreamWriter2 w, DrawingModels.UnitValue eh)
		{
			w.WriteValue((int)eh.Unit);
		}

		public static void WriteEmptyFormatF(JsonStreamWriter2 w, DrawingModels.PictureStackMode eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Integer cast of Pattern, written as pictureFormat by WriteShape3D.
		/// </summary>
		public static void WriteIntValueF(JsonStreamWriter2 w, DrawingModels.PatternValue eh)
		{
			w.WriteValue((int)eh.Pattern);
		}

		/// <summary>
		/// Writes Ratio unconverted, as pictureStackUnit in WriteShape3D.
		/// </summary>
		public static void WriteDoubleValueA(JsonStreamWriter2 w, DrawingModels.RatioValue eh)
		{
			w.WriteValue(eh.Ratio);
		}

		/// <summary>
		/// Builds an object from the gradient geometry: Origin, Start and End become the
		/// applyToFront, applyToSides and applyToEnd flags, Pattern becomes pictureFormat and Ratio
		/// becomes pictureStackUnit. A null argument still yields an empty object, and each null
		/// member is left out.
		/// </summary>
		public static void WriteShape3D(JsonStreamWriter2 w, DrawingModels.GradientGeometry eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Origin != null)
				{
					// The three flags go through WriteBoolElementValue; the order of these blocks
					// fixes the order of properties in the output.
					w.WritePropertyName("applyToFront");
					WriteBoolElementValue(w, eh.Origin);
					w.EndProperty();
				}
				if (eh.Start != null)
				{
					w.WritePropertyName("applyToSides");
					WriteBoolElementValue(w, eh.Start);
					w.EndProperty();
				}
				if (eh.End != null)
				{
					w.WritePropertyName("applyToEnd");
					WriteBoolElementValue(w, eh.End);
					w.EndProperty();
				}
				if (eh.Pattern != null)
				{
					w.WritePropertyName("pictureFormat");
					WriteIntValueF(w, eh.Pattern);
					w.EndProperty();
				}
				if (eh.Ratio != null)
				{
					w.WritePropertyName("pictureStackUnit");
					WriteDoubleValueA(w, eh.Ratio);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Display-units label object: Tags goes to layout, Marker to tx, Style to spPr and Shadow
		/// to txPr, each only when non-null; a null argument gives an empty object. Here it is
		/// called only from WriteDisplayUnits.
		/// </summary>
		public static void WriteDisplayUnitsLabel(JsonStreamWriter2 w, DrawingModels.MarkerFormat eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Tags != null)
				{
					w.WritePropertyName("layout");
					WriteLayout(w, eh.Tags);
					w.EndProperty();
				}
				if (eh.Marker != null)
				{
					w.WritePropertyName("tx");
					WriteSeriesText(w, eh.Marker);
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("spPr");
					WriteShapeProperties(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Shadow != null)
				{
					w.WritePropertyName("txPr");
					WriteTextBody(w, eh.Shadow);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Display units of a value axis. custUnit and builtInUnit are tested independently, so
		/// both are emitted when both members are present; this method does not choose between
		/// them.
		/// </summary>
		public static void WriteDisplayUnits(JsonStreamWriter2 w, DrawingModels.FormatSet eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Appearance != null)
				{
					w.WritePropertyName("custUnit");
					WriteStringValue(w, eh.Appearance);
					w.EndProperty();
				}
				// Unit needs both a non-null holder and IsSet true; a present but unset unit is
				// omitted, while every other member here is written whenever it is non-null.
				if (eh.Unit != null && eh.Unit.IsSet)
				{
					w.WritePropertyName("builtInUnit");
					WriteBuiltInUnit(w, eh.Unit);
					w.EndProperty();
				}
				if (eh.Format != null)
				{
					w.WritePropertyName("dispUnitsLbl");
					WriteDisplayUnitsLabel(w, eh.Format);
					w.EndProperty();
				}
				if (eh.Effects != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Effects);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		public static void WriteEmptyFormatG(JsonStreamWriter2 w, DrawingModels.AxisOrientation eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Integer cast of BoundsMode, written as the scaling orientation.
		/// </summary>
		public static void WriteIntValueG(JsonStreamWriter2 w, DrawingModels.BoundsModeValue eh)
		{
			w.WriteValue((int)eh.BoundsMode);
		}

		/// <summary>
		/// Writes Amount unconverted, as logBase in WriteScaling.
		/// </summary>
		public static void WriteDoubleValueB(JsonStreamWriter2 w, DrawingModels.AmountValue eh)
		{
			w.WriteValue(eh.Amount);
		}

		/// <summary>
		/// Scaling object shared by all four axis writers. Amount goes to logBase, BoundsMode to
		/// orientation, and Appearance and Shape become max and min through WriteStringValue;
		/// properties appear in that order and null members are skipped.
		/// </summary>
		public static void WriteScaling(JsonStreamWriter2 w, DrawingModels.BoundsFormat eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Amount != null)
				{
					w.WritePropertyName("logBase");
					WriteDoubleValueB(w, eh.Amount);
					w.EndProperty();
				}
				if (eh.BoundsMode != null)
				{
					w.WritePropertyName("orientation");
					WriteIntValueG(w, eh.BoundsMode);
					w.EndProperty();
				}
				if (eh.Appearance != null)
				{
					w.WritePropertyName("max");
					WriteStringValue(w, eh.Appearance);
					w.EndProperty();
				}
				if (eh.Shape != null)
				{
					w.WritePropertyName("min");
					WriteStringValue(w, eh.Shape);
					w.EndProperty();
				}
				if (eh.Effects != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Effects);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Integer cast of Size, written as lblOffset by the category and date axis writers.
		/// </summary>
		public static void WriteIntValueH(JsonStreamWriter2 w, DrawingModels.SizeValue eh)
		{
			w.WriteValue((int)eh.Size);
		}

		public static void WriteEmptyFormatH(JsonStreamWriter2 w, DrawingModels.AxisGroup2 eh)
		{
			w.StartObject();
			w.EndObject();
		}

		public static void WriteEmptyFormatI(JsonStreamWriter2 w, DrawingModels.AxisType2 eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Dispatches an axis model to the writer for its runtime type. The four type tests are
		/// separate if statements, each writing its own object when it matches; a null argument, or
		/// an object of none of the four types, writes nothing at all, not even an empty object.
		/// </summary>
		public static void WriteAxisByType(JsonStreamWriter2 w, DrawingModels.SeriesFormatDetail eh)
		{
			if (eh != null)
			{
				if (eh is DrawingModels.SeriesDetailExtended)
				{
					WriteCategoryAxis(w, eh as DrawingModels.SeriesDetailExtended);
				}
				if (eh is DrawingModels.ShapeBinding)
				{
					WriteDateAxis(w, eh as DrawingModels.ShapeBinding);
				}
				if (eh is DrawingModels.ConnectorBinding)
				{
					WriteSeriesAxis(w, eh as DrawingModels.ConnectorBinding);
				}
				if (eh is DrawingModels.ChartBinding)
				{
					WriteValueAxis(w, eh as DrawingModels.ChartBinding);
				}
			}
		}

		/// <summary>
		/// Category axis: writes its own properties first (auto, lblAlgn, lblOffset, the two tick
		/// skips, noMultiLvlLbl), then the block common to all axis writers, tagged with axisType
		/// 0. A null argument yields an empty object.
		/// </summary>
		public static void WriteCategoryAxis(JsonStreamWriter2 w, DrawingModels.SeriesDetailExtended eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Caption != null)
				{
					w.WritePropertyName("auto");
					WriteBoolElementValue(w, eh.Caption);
					w.EndProperty();
				}
				if (eh.Font != null)
				{
					w.WritePropertyName("lblAlgn");
					WriteLevel(w, eh.Font);
					w.EndProperty();
				}
				if (eh.Size != null)
				{
					w.WritePropertyName("lblOffset");
					WriteIntValueH(w, eh.Size);
					w.EndProperty();
				}
				if (eh.Width != null)
				{
					w.WritePropertyName("tickLblSkip");
					WriteIntValueD(w, eh.Width);
					w.EndProperty();
				}
				if (eh.Height != null)
				{
					w.WritePropertyName("tickMarkSkip");
					WriteIntValueD(w, eh.Height);
					w.EndProperty();
				}
				if (eh.Rotation != null)
				{
					w.WritePropertyName("noMultiLvlLbl");
					WriteBoolElementValue(w, eh.Rotation);
					w.EndProperty();
				}
				// AxisGroup and AxisType come from Lock and Visibility cast to int and are written
				// unconditionally, before axId. The axisType discriminator 0 marks a category
				// axis, against 1 for date, 2 for series and 3 for value axes.
				w.WriteProperty("AxisGroup", (int)eh.Lock);
				w.WriteProperty("AxisType", (int)eh.Visibility);
				w.WriteProperty("axisType", 0);
				// From here to the end, the sequence axId, crossAx, scaling, delete, axPos, both
				// gridlines, title, numFmt, both tick marks, tickLblPos, spPr, txPr, crosses,
				// crossesAt and extLst is the same in all four axis writers, so a change to one
				// shared property has to be repeated in each of them.
				if (eh.BaseExtensions != null)
				{
					w.WritePropertyName("axId");
					WriteIntValue(w, eh.BaseExtensions);
					w.EndProperty();
				}
				if (eh.Extensions != null)
				{
					w.WritePropertyName("crossAx");
					WriteIntValue(w, eh.Extensions);
					w.EndProperty();
				}
				if (eh.Bounds != null)
				{
					w.WritePropertyName("scaling");
					WriteScaling(w, eh.Bounds);
					w.EndProperty();
				}
				if (eh.Text != null)
				{
					w.WritePropertyName("delete");
					WriteBoolElementValue(w, eh.Text);
					w.EndProperty();
				}
				if (eh.AxisPosition != null)
				{
					w.WritePropertyName("axPos");
					WriteChartTypeValue(w, eh.AxisPosition);
					w.EndProperty();
				}
				if (eh.Entries != null)
				{
					// Major and minor gridlines share WriteDropLines; only the source member and
					// the property name differ.
					w.WritePropertyName("majorGridlines");
					WriteDropLines(w, eh.Entries);
					w.EndProperty();
				}
				if (eh.Options != null)
				{
					w.WritePropertyName("minorGridlines");
					WriteDropLines(w, eh.Options);
					w.EndProperty();
				}
				if (eh.Effect != null)
				{
					w.WritePropertyName("title");
					WriteTitle(w, eh.Effect);
					w.EndProperty();
				}
				if (eh.Fill != null)
				{
					w.WritePropertyName("numFmt");
					WriteNumberFormat(w, eh.Fill);
					w.EndProperty();
				}
				if (eh.TickMark != null)
				{
					w.WritePropertyName("majorTickMark");
					WriteIntValueB(w, eh.TickMark);
					w.EndProperty();
				}
				if (eh.MinorTickMark != null)
				{
					w.WritePropertyName("minorTickMark");
					WriteIntValueB(w, eh.MinorTickMark);
					w.EndProperty();
				}
				if (eh.LabelPosition != null)
				{
					w.WritePropertyName("tickLblPos");
					WriteIntValueC(w, eh.LabelPosition);
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("spPr");
					WriteShapeProperties(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Shadow != null)
				{
					w.WritePropertyName("txPr");
					WriteTextBody(w, eh.Shadow);
					w.EndProperty();
				}
				// WriteCrossesKind writes a value only for autoZero, max or min.
				if (eh.Crosses != null)
				{
					w.WritePropertyName("crosses");
					WriteCrossesKind(w, eh.Crosses);
					w.EndProperty();
				}
				// crossesAt comes from Appearance through WriteStringValue and always follows
				// crosses.
				if (eh.Appearance != null)
				{
					w.WritePropertyName("crossesAt");
					WriteStringValue(w, eh.Appearance);
					w.EndProperty();
				}
				if (eh.Effects != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Effects);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Date axis: adds auto, lblOffset, the base, major and minor time units and the major and
		/// minor unit amounts, then the common axis block with axisType 1. A null argument yields
		/// an empty object.
		/// </summary>
		public static void WriteDateAxis(JsonStreamWriter2 w, DrawingModels.ShapeBinding eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Owner != null)
				{
					w.WritePropertyName("auto");
					WriteBoolElementValue(w, eh.Owner);
					w.EndProperty();
				}
				if (eh.Geometry != null)
				{
					w.WritePropertyName("lblOffset");
					WriteIntValueH(w, eh.Geometry);
					w.EndProperty();
				}
				// Time units and amounts interleave: baseTimeUnit, then majorUnit and
				// majorTimeUnit, then minorUnit and minorTimeUnit, each read from a differently
				// named member of ShapeBinding.
				if (eh.StartPoint != null)
				{
					w.WritePropertyName("baseTimeUnit");
					WriteIntValueE(w, eh.StartPoint);
					w.EndProperty();
				}
				if (eh.StartMarker != null)
				{
					w.WritePropertyName("majorUnit");
					WriteDoubleValue(w, eh.StartMarker);
					w.EndProperty();
				}
				if (eh.EndPoint != null)
				{
					w.WritePropertyName("majorTimeUnit");
					WriteIntValueE(w, eh.EndPoint);
					w.EndProperty();
				}
				if (eh.EndMarker != null)
				{
					w.WritePropertyName("minorUnit");
					WriteDoubleValue(w, eh.EndMarker);
					w.EndProperty();
				}
				if (eh.Anchor != null)
				{
					w.WritePropertyName("minorTimeUnit");
					WriteIntValueE(w, eh.Anchor);
					w.EndProperty();
				}
				// The common block begins here; axisType 1 tags a date axis.
				w.WriteProperty("AxisGroup", (int)eh.Lock);
				w.WriteProperty("AxisType", (int)eh.Visibility);
				w.WriteProperty("axisType", 1);
				if (eh.BaseExtensions != null)
				{
					w.WritePropertyName("axId");
					WriteIntValue(w, eh.BaseExtensions);
					w.EndProperty();
				}
				if (eh.Extensions != null)
				{
					w.WritePropertyName("crossAx");
					WriteIntValue(w, eh.Extensions);
					w.EndProperty();
				}
				if (eh.Bounds != null)
				{
					w.WritePropertyName("scaling");
					WriteScaling(w, eh.Bounds);
					w.EndProperty();
				}
				if (eh.Text != null)
				{
					w.WritePropertyName("delete");
					WriteBoolElementValue(w, eh.Text);
					w.EndProperty();
				}
				if (eh.AxisPosition != null)
				{
					w.WritePropertyName("axPos");
					WriteChartTypeValue(w, eh.AxisPosition);
					w.EndProperty();
				}
				if (eh.Entries != null)
				{
					w.WritePropertyName("majorGridlines");
					WriteDropLines(w, eh.Entries);
					w.EndProperty();
				}
				if (eh.Options != null)
				{
					w.WritePropertyName("minorGridlines");
					WriteDropLines(w, eh.Options);
					w.EndProperty();
				}
				if (eh.Effect != null)
				{
					w.WritePropertyName("title");
					WriteTitle(w, eh.Effect);
					w.EndProperty();
				}
				if (eh.Fill != null)
				{
					w.WritePropertyName("numFmt");
					WriteNumberFormat(w, eh.Fill);
					w.EndProperty();
				}
				if (eh.TickMark != null)
				{
					w.WritePropertyName("majorTickMark");
					WriteIntValueB(w, eh.TickMark);
					w.EndProperty();
				}
				if (eh.MinorTickMark != null)
				{
					w.WritePropertyName("minorTickMark");
					WriteIntValueB(w, eh.MinorTickMark);
					w.EndProperty();
				}
				if (eh.LabelPosition != null)
				{
					w.WritePropertyName("tickLblPos");
					WriteIntValueC(w, eh.LabelPosition);
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("spPr");
					WriteShapeProperties(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Shadow != null)
				{
					w.WritePropertyName("txPr");
					WriteTextBody(w, eh.Shadow);
					w.EndProperty();
				}
				if (eh.Crosses != null)
				{
					w.WritePropertyName("crosses");
					WriteCrossesKind(w, eh.Crosses);
					w.EndProperty();
				}
				if (eh.Appearance != null)
				{
					w.WritePropertyName("crossesAt");
					WriteStringValue(w, eh.Appearance);
					w.EndProperty();
				}
				if (eh.Effects != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Effects);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Series axis: only tickLblSkip and tickMarkSkip are specific to it, both through
		/// WriteIntValueD, followed by the common block with axisType 2.
		/// </summary>
		public static void WriteSeriesAxis(JsonStreamWriter2 w, DrawingModels.ConnectorBinding eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Source != null)
				{
					w.WritePropertyName("tickLblSkip");
					WriteIntValueD(w, eh.Source);
					w.EndProperty();
				}
				if (eh.Target != null)
				{
					w.WritePropertyName("tickMarkSkip");
					WriteIntValueD(w, eh.Target);
					w.EndProperty();
				}
				w.WriteProperty("AxisGroup", (int)eh.Lock);
				w.WriteProperty("AxisType", (int)eh.Visibility);
				w.WriteProperty("axisType", 2);
				if (eh.BaseExtensions != null)
				{
					w.WritePropertyName("axId");
					WriteIntValue(w, eh.BaseExtensions);
					w.EndProperty();
				}
				if (eh.Extensions != null)
				{
					w.WritePropertyName("crossAx");
					WriteIntValue(w, eh.Extensions);
					w.EndProperty();
				}
				if (eh.Bounds != null)
				{
					w.WritePropertyName("scaling");
					WriteScaling(w, eh.Bounds);
					w.EndProperty();
				}
				if (eh.Text != null)
				{
					w.WritePropertyName("delete");
					WriteBoolElementValue(w, eh.Text);
					w.EndProperty();
				}
				if (eh.AxisPosition != null)
				{
					w.WritePropertyName("axPos");
					WriteChartTypeValue(w, eh.AxisPosition);
					w.EndProperty();
				}
				if (eh.Entries != null)
				{
					w.WritePropertyName("majorGridlines");
					WriteDropLines(w, eh.Entries);
					w.EndProperty();
				}
				if (eh.Options != null)
				{
					w.WritePropertyName("minorGridlines");
					WriteDropLines(w, eh.Options);
					w.EndProperty();
				}
				if (eh.Effect != null)
				{
					w.WritePropertyName("title");
					WriteTitle(w, eh.Effect);
					w.EndProperty();
				}
				if (eh.Fill != null)
				{
					w.WritePropertyName("numFmt");
					WriteNumberFormat(w, eh.Fill);
					w.EndProperty();
				}
				if (eh.TickMark != null)
				{
					w.WritePropertyName("majorTickMark");
					WriteIntValueB(w, eh.TickMark);
					w.EndProperty();
				}
				if (eh.MinorTickMark != null)
				{
					w.WritePropertyName("minorTickMark");
					WriteIntValueB(w, eh.MinorTickMark);
					w.EndProperty();
				}
				if (eh.LabelPosition != null)
				{
					w.WritePropertyName("tickLblPos");
					WriteIntValueC(w, eh.LabelPosition);
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("spPr");
					WriteShapeProperties(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Shadow != null)
				{
					w.WritePropertyName("txPr");
					WriteTextBody(w, eh.Shadow);
					w.EndProperty();
				}
				if (eh.Crosses != null)
				{
					w.WritePropertyName("crosses");
					WriteCrossesKind(w, eh.Crosses);
					w.EndProperty();
				}
				if (eh.Appearance != null)
				{
					w.WritePropertyName("crossesAt");
					WriteStringValue(w, eh.Appearance);
					w.EndProperty();
				}
				if (eh.Effects != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Effects);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Value axis: crossBetween, majorUnit, minorUnit and dispUnits come first, then the common
		/// block with axisType 3.
		/// </summary>
		public static void WriteValueAxis(JsonStreamWriter2 w, DrawingModels.ChartBinding eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Series != null)
				{
					w.WritePropertyName("crossBetween");
					WriteIntValueA(w, eh.Series);
					w.EndProperty();
				}
				if (eh.Label != null)
				{
					w.WritePropertyName("majorUnit");
					WriteDoubleValue(w, eh.Label);
					w.EndProperty();
				}
				if (eh.Marker != null)
				{
					w.WritePropertyName("minorUnit");
					WriteDoubleValue(w, eh.Marker);
					w.EndProperty();
				}
				// Display units nest a further object that can hold its own label object, through
				// WriteDisplayUnits and WriteDisplayUnitsLabel.
				if (eh.Format != null)
				{
					w.WritePropertyName("dispUnits");
					WriteDisplayUnits(w, eh.Format);
					w.EndProperty();
				}
				w.WriteProperty("AxisGroup", (int)eh.Lock);
				w.WriteProperty("AxisType", (int)eh.Visibility);
				w.WriteProperty("axisType", 3);
				if (eh.BaseExtensions != null)
				{
					w.WritePropertyName("axId");
					WriteIntValue(w, eh.BaseExtensions);
					w.EndProperty();
				}
				if (eh.Extensions != null)
				{
					w.WritePropertyName("crossAx");
					WriteIntValue(w, eh.Extensions);
					w.EndProperty();
				}
				if (eh.Bounds != null)
				{
					w.WritePropertyName("scaling");
					WriteScaling(w, eh.Bounds);
					w.EndProperty();
				}
				if (eh.Text != null)
				{
					w.WritePropertyName("delete");
					WriteBoolElementValue(w, eh.Text);
					w.EndProperty();
				}
				if (eh.AxisPosition != null)
				{
					w.WritePropertyName("axPos");
					WriteChartTypeValue(w, eh.AxisPosition);
					w.EndProperty();
				}
				if (eh.Entries != null)
				{
					w.WritePropertyName("majorGridlines");
					WriteDropLines(w, eh.Entries);
					w.EndProperty();
				}
				if (eh.Options != null)
				{
					w.WritePropertyName("minorGridlines");
					WriteDropLines(w, eh.Options);
					w.EndProperty();
				}
				if (eh.Effect != null)
				{
					w.WritePropertyName("title");
					WriteTitle(w, eh.Effect);
					w.EndProperty();
				}
				if (eh.Fill != null)
				{
					w.WritePropertyName("numFmt");
					WriteNumberFormat(w, eh.Fill);
					w.EndProperty();
				}
				if (eh.TickMark != null)
				{
					w.WritePropertyName("majorTickMark");
					WriteIntValueB(w, eh.TickMark);
					w.EndProperty();
				}
				if (eh.MinorTickMark != null)
				{
					w.WritePropertyName("minorTickMark");
					WriteIntValueB(w, eh.MinorTickMark);
					w.EndProperty();
				}
				if (eh.LabelPosition != null)
				{
					w.WritePropertyName("tickLblPos");
					WriteIntValueC(w, eh.LabelPosition);
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("spPr");
					WriteShapeProperties(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Shadow != null)
				{
					w.WritePropertyName("txPr");
					WriteTextBody(w, eh.Shadow);
					w.EndProperty();
				}
				if (eh.Crosses != null)
				{
					w.WritePropertyName("crosses");
					WriteCrossesKind(w, eh.Crosses);
					w.EndProperty();
				}
				if (eh.Appearance != null)
				{
					w.WritePropertyName("crossesAt");
					WriteStringValue(w, eh.Appearance);
					w.EndProperty();
				}
				if (eh.Effects != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Effects);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Writes an object whose only property val holds Count converted to double; for example a
		/// Count of 7 writes val 7. WriteSeries uses it for dataId.
		/// </summary>
		public static void WriteDoubleVal(JsonStreamWriter2 w, DrawingModels.Counter eh)
		{
			w.StartObject();
			w.WriteProperty("val", (double)eh.Count);
			w.EndObject();
		}

		/// <summary>
		/// Writes numDim from Description and strDim from Title, each only when the string is
		/// neither null nor empty, so two empty strings give an empty object. The argument itself
		/// is not null-checked; WriteSeries checks it before calling.
		/// </summary>
		public static void WriteFormulaObject(JsonStreamWriter2 w, DrawingModels.AltTextInfo eh)
		{
			w.StartObject();
			if (!string.IsNullOrEmpty(eh.Description))
			{
				w.WriteProperty("numDim", eh.Description);
			}
			if (!string.IsNullOrEmpty(eh.Title))
			{
				w.WriteProperty("strDim", eh.Title);
			}
			w.EndObject();
		}

		/// <summary>
		/// Always writes all three properties, Wrapped as seriesName, Vertical as categoryName and
		/// Locked as value. The argument is dereferenced without a null check.
		/// </summary>
		public static void WriteSeriesNames(JsonStreamWriter2 w, DrawingModels.TextFlags eh)
		{
			w.StartObject();
			w.WriteProperty("seriesName", eh.Wrapped);
			w.WriteProperty("categoryName", eh.Vertical);
			w.WriteProperty("value", eh.Locked);
			w.EndObject();
		}

		/// <summary>
		/// Data labels object for an extended-chart series. Unlike the axis writers it has no null
		/// guard on the argument; WriteSeries checks before calling. pos is read two levels deep,
		/// eh.Marker.Marker, and cast to int.
		/// </summary>
		public static void WriteDataLabels2(JsonStreamWriter2 w, DrawingModels.ChartGroup eh)
		{
			w.StartObject();
			if (eh.Reflection != null)
			{
				w.WritePropertyName("extLst");
				WriteDataLabelsContainer(w, eh.Reflection);
				w.EndProperty();
			}
			if (eh.Marker != null)
			{
				w.WriteProperty("pos", (int)eh.Marker.Marker);
			}
			if (eh.AltText != null)
			{
				w.WritePropertyName("visibility");
				WriteSeriesNames(w, eh.AltText);
				w.EndProperty();
			}
			if (eh.Transform != null)
			{
				w.WritePropertyName("spPr");
				WriteShapeProperties(w, eh.Transform);
				w.EndProperty();
			}
			if (eh.Outline != null)
			{
				w.WritePropertyName("txPr");
				WriteTextBody(w, eh.Outline);
				w.EndProperty();
			}
			w.EndObject();
		}

		/// <summary>
		/// Writes idx from Paragraph.Index as a double, then spPr if Transform is set. Paragraph is
		/// dereferenced without a check, so it must be non-null. WriteSeries calls this only for
		/// points whose Transform is non-null, so on that path spPr is always present.
		/// </summary>
		public static void WriteDataPoint2(JsonStreamWriter2 w, DrawingModels.ComplexShape eh)
		{
			w.StartObject();
			w.WriteProperty("idx", (double)eh.Paragraph.Index);
			if (eh.Transform != null)
			{
				w.WritePropertyName("spPr");
				WriteShapeProperties(w, eh.Transform);
				w.EndProperty();
			}
			w.EndObject();
		}

		/// <summary>
		/// Series of an extended chart, called for each element by WritePlotAreaRegion; the
		/// argument must be non-null. Writes optional dataId, uniqueId and formatIdx, then always
		/// layoutId and hidden, then optional text, formula, data points, shape properties, data
		/// labels and layout properties.
		/// </summary>
		public static void WriteSeries(JsonStreamWriter2 w, DrawingModels.ShapeData eh)
		{
			w.StartObject();
			if (eh.Frame != null)
			{
				w.WritePropertyName("dataId");
				WriteDoubleVal(w, eh.Frame);
				w.EndProperty();
			}
			if (!string.IsNullOrEmpty(eh.Drawings))
			{
				w.WriteProperty("uniqueId", eh.Drawings);
			}
			// Labels is nullable; when it has a value, that value is written as a double.
			if (eh.Labels.HasValue)
			{
				w.WriteProperty("formatIdx", (double)eh.Labels.Value);
			}
			// The default 20 applies to any chart type not listed below, and sunburst maps to 20
			// as well. For example funnel yields 17, boxWhisker 18 and waterfall 22.
			int layoutId = 20;
			switch (eh.Locks)
			{
				case DrawingModels.ExtendedChartType.clusteredColumn:
					layoutId = 19;
					break;
				
				case DrawingModels.ExtendedChartType.boxWhisker:
					layoutId = 18;
					break;
				case DrawingModels.ExtendedChartType.funnel:
					layoutId = 17;
					break;
				case DrawingModels.ExtendedChartType.sunburst:
					layoutId = 20;
					break;
				case DrawingModels.ExtendedChartType.treemap:
					layoutId = 21;
					break;
				case DrawingModels.ExtendedChartType.waterfall:
					layoutId = 22;
					break;
			}
			w.WriteProperty("layoutId", layoutId);
			w.WriteProperty("hidden", eh.IsHidden);
			if (eh.PrimaryAxis != null)
			{
				w.WritePropertyName("tx");
				WriteSeriesText(w, eh.PrimaryAxis);
				w.EndProperty();
			}
			if (eh.AltText != null)
			{
				w.WritePropertyName("formulaObj");
				WriteFormulaObject(w, eh.AltText);
				w.EndProperty();
			}
			// A null or empty list skips dataPt entirely. Points whose Transform is null are left
			// out of the array, so if every point lacks one the array is written empty.
			if (eh.Layout != null && eh.Layout.Count > 0)
			{
				w.WritePropertyName("dataPt");
				w.StartArray();
				foreach (var item in eh.Layout)
				{
					if (item.Transform != null)
					{
						WriteDataPoint2(w, item);
					}
				}
				w.EndArray();
				w.EndProperty();
			}
			if (eh.SecondaryAxis != null)
			{
				w.WritePropertyName("spPr");
				WriteShapeProperties(w, eh.SecondaryAxis);
				w.EndProperty();
			}
			// Frame read through the PlotAreaModel-typed variable is a different member from
			// eh.Frame above: that one goes to WriteDoubleVal as a Counter, this one goes to
			// WriteDataLabels2 as a ChartGroup.
			DrawingModels.PlotAreaModel plotArea = eh;
			if (plotArea.Frame != null)
			{
				w.WritePropertyName("dataLabels");
				WriteDataLabels2(w, plotArea.Frame);
				w.EndProperty();
			}
			if (eh.Picture != null)
			{
				w.WritePropertyName("layoutPr");
				WriteLayoutPr(w, eh.Picture);
				w.EndProperty();
			}
			w.EndObject();
		}

		/// <summary>
		/// Wraps parentLabelLayout when Style is set; otherwise writes an empty object. The
		/// argument must be non-null.
		/// </summary>
		public static void WriteLayoutPr(JsonStreamWriter2 w, DrawingModels.ShapeSpec eh)
		{
			w.StartObject();
			if (eh.Style != null)
			{
				w.WritePropertyName("parentLabelLayout");
				WriteParentLabelLayout(w, eh.Style);
				w.EndProperty();
			}
			w.EndObject();
		}

		/// <summary>
		/// val is the string form of Style obtained through ToString, not an integer code as most
		/// values in this file are.
		/// </summary>
		public static void WriteParentLabelLayout(JsonStreamWriter2 w, DrawingModels.StyleContainer eh)
		{
			w.StartObject();
			w.WriteProperty("val", eh.Style.ToString());
			w.EndObject();
		}

		/// <summary>
		/// Writes the series array only when Shapes is non-null and non-empty; otherwise an empty
		/// object. Each shape goes through WriteSeries in list order.
		/// </summary>
		public static void WritePlotAreaRegion(JsonStreamWriter2 w, DrawingModels.DrawingContainer2 eh)
		{
			w.StartObject();
			if (eh.Shapes != null && eh.Shapes.Count > 0)
			{
				w.WritePropertyName("series");
				w.StartArray();
				foreach (var item in eh.Shapes)
				{
					WriteSeries(w, item);
				}
				w.EndArray();
				w.EndProperty();
			}
			w.EndObject();
		}

		/// <summary>
		/// Plot area object: layout, chart groups through WriteChart, axes, data table, the
		/// extended-chart plot region, shape properties and extensions, each only when present. A
		/// null argument yields an empty object.
		/// </summary>
		public static void WritePlotArea(JsonStreamWriter2 w, DrawingModels.ObjectContainer eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Root != null)
				{
					w.WritePropertyName("layout");
					WriteLayout(w, eh.Root);
					w.EndProperty();
				}
				if (eh.Items != null && eh.Items.Count > 0)
				{
					w.WritePropertyName("chartGroups");
					w.StartArray();
					foreach (var item in eh.Items)
					{
						WriteChart(w, item);
					}
					w.EndArray();
					w.EndProperty();
				}
				// Each link is tested against the four axis types in order and the first match
				// wins; a link of none of these types adds nothing, so the axes array can hold
				// fewer elements than Links.
				if (eh.Links != null && eh.Links.Count > 0)
				{
					w.WritePropertyName("axes");
					w.StartArray();
					foreach (var item in eh.Links)
					{
						if (item is DrawingModels.SeriesDetailExtended)
						{
							WriteCategoryAxis(w, item as DrawingModels.SeriesDetailExtended);
						}
						else if (item is DrawingModels.ShapeBinding)
						{
							WriteDateAxis(w, item as DrawingModels.ShapeBinding);
						}
						else if (item is DrawingModels.ConnectorBinding)
						{
							WriteSeriesAxis(w, item as DrawingModels.ConnectorBinding);
						}
						else if (item is DrawingModels.ChartBinding)
						{
							WriteValueAxis(w, item as DrawingModels.ChartBinding);
						}
					}
					w.EndArray();
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("dTable");
					WriteDataTable(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Palette != null)
				{
					w.WritePropertyName("plotAreaRegion");
					WritePlotAreaRegion(w, eh.Palette);
					w.EndProperty();
				}
				if (eh.Theme != null)
				{
					w.WritePropertyName("spPr");
					WriteShapeProperties(w, eh.Theme);
					w.EndProperty();
				}
				if (eh.Format != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Format);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// One pivot format entry: idx, spPr, txPr, marker, dLbl and extLst, each left out when its
		/// member is null.
		/// </summary>
		public static void WritePivotFormat(JsonStreamWriter2 w, DrawingModels.ShapeEntry eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Model != null)
				{
					w.WritePropertyName("idx");
					WriteDoubleValue(w, eh.Model);
					w.EndProperty();
				}
				if (eh.Frame != null)
				{
					w.WritePropertyName("spPr");
					WriteShapeProperties(w, eh.Frame);
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("txPr");
					WriteTextBody(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Transform != null)
				{
					w.WritePropertyName("marker");
					WriteMarker(w, eh.Transform);
					w.EndProperty();
				}
				if (eh.Effect != null)
				{
					w.WritePropertyName("dLbl");
					WriteDataLabel(w, eh.Effect);
					w.EndProperty();
				}
				if (eh.Fill != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Fill);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Wraps the entries in a pivotFmt array, which is omitted when the list is null or empty;
		/// each entry goes through WritePivotFormat.
		/// </summary>
		public static void WritePivotFormats(JsonStreamWriter2 w, DrawingModels.ShapeList eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Entries != null && eh.Entries.Count > 0)
				{
					w.WritePropertyName("pivotFmt");
					w.StartArray();
					foreach (var item in eh.Entries)
					{
						WritePivotFormat(w, item);
					}
					w.EndArray();
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Maps the legend position to an integer code: t gives 1, r 2, l 3, b 4 and tr 5. Any
		/// other value returns without writing.
		/// </summary>
		public static void WriteLegendPosKind(JsonStreamWriter2 w, DrawingModels.LegendLayoutPosition eh)
		{
			switch (eh)
			{
				case DrawingModels.LegendLayoutPosition.b:
					w.WriteValue(4);
					break;
				case DrawingModels.LegendLayoutPosition.tr:
					w.WriteValue(5);
					break;
				case DrawingModels.LegendLayoutPosition.l:
					w.WriteValue(3);
					break;
				case DrawingModels.LegendLayoutPosition.r:
					w.WriteValue(2);
					break;
				case DrawingModels.LegendLayoutPosition.t:
					w.WriteValue(1);
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Unwraps Value and defers to WriteLegendPosKind; eh must be non-null.
		/// </summary>
		public static void WriteLegendPos(JsonStreamWriter2 w, DrawingModels.FormatRef eh)
		{
			WriteLegendPosKind(w, eh.Value);
		}

		/// <summary>
		/// Legend entry object: idx, delete, txPr and extLst come from Model, Owner, Style and Fill
		/// respectively.
		/// </summary>
		public static void WriteLegendEntry(JsonStreamWriter2 w, DrawingModels.ShapeLink eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Model != null)
				{
					w.WritePropertyName("idx");
					WriteDoubleValue(w, eh.Model);
					w.EndProperty();
				}
				if (eh.Owner != null)
				{
					w.WritePropertyName("delete");
					WriteBoolElementValue(w, eh.Owner);
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("txPr");
					WriteTextBody(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Fill != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Fill);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		/// <summary>
		/// Legend object: legendPos, the legendEntry array (only when non-empty), layout, overlay,
		/// spPr, txPr and extLst, in that order.
		/// </summary>
		public static void WriteLegend(JsonStreamWriter2 w, DrawingModels.ShapeOptions eh)
		{
			w.StartObject();
			if (eh != null)
			{
				if (eh.Size != null)
				{
					w.WritePropertyName("legendPos");
					WriteLegendPos(w, eh.Size);
					w.EndProperty();
				}
				if (eh.Links != null && eh.Links.Count > 0)
				{
					w.WritePropertyName("legendEntry");
					w.StartArray();
					foreach (var item in eh.Links)
					{
						WriteLegendEntry(w, item);
					}
					w.EndArray();
					w.EndProperty();
				}
				if (eh.Font != null)
				{
					w.WritePropertyName("layout");
					WriteLayout(w, eh.Font);
					w.EndProperty();
				}
				if (eh.Owner != null)
				{
					w.WritePropertyName("overlay");
					WriteBoolElementValue(w, eh.Owner);
					w.EndProperty();
				}
				if (eh.Frame != null)
				{
					w.WritePropertyName("spPr");
					WriteShapeProperties(w, eh.Frame);
					w.EndProperty();
				}
				if (eh.Style != null)
				{
					w.WritePropertyName("txPr");
					WriteTextBody(w, eh.Style);
					w.EndProperty();
				}
				if (eh.Fill != null)
				{
					w.WritePropertyName("extLst");
					WriteExtensionListHolder(w, eh.Fill);
					w.EndProperty();
				}
			}
			w.EndObject();
		}

		public static void WriteEmptyFormatJ(JsonStreamWriter2 w, DrawingModels.BlankCellsDisplay eh)
		{
			w.StartObject();
			w.EndObject();
		}

		/// <summary>
		/// Integer cast of Value, written as a bare value.
		/// </summary>
		public static void WriteIntValueI(JsonStreamWriter2 w, DrawingModels.SizeOption eh)
		{
			w.WriteValue((int)eh.Value);
		}

		/// <summary>
		/// dir is written only when Id has a value and is cast to int; formula is always written
		/// from Value, whatever Value holds.
		/// </summary>
		public static void WriteFormulaRef(JsonStreamWriter2 w, DrawingModels.IdValuePair eh)
		{
			w.StartObject();
			if (eh.Id.HasValue)
			{
				w.WriteProperty("dir", (int)eh.Id.Value);
			}
			w.WriteProperty("formula", eh.Value);
			w.EndObject();
		}

		public static void WriteLevelEmpty(JsonStreamWriter2 w, DrawingModels.NumericSeriesData eh)
		{
		}

		/// <summary>
		/// Data range object: type is always written as the integer cast of Options, then f and nf
		/// come from Start and End through WriteFormulaRef, with the lvl array between them when
		/// Series is non-empty.
		/// </summary>
		public static void WriteFieldA(JsonStreamWriter2 w, DrawingModels.DataSourceRange eh)
		{
			w.StartObject();
			w.WriteProperty("type", (int)eh.Options);
			if (eh.Start != null)
			{
				w.WritePropertyName("f");
				WriteFormulaRef(w, eh.Start);
				w.EndProperty();
			}
			if (eh.Series != null && eh.Series.Count > 0)
			{
				w.WritePropertyName("lvl");
				w.StartArray();
				foreach (var item in eh.Series)
				{
					WriteLevelEmpty(w, item);
				}
				w.EndArray();
				w.EndProperty();
			}
			if (eh.End != null)
			{
				w.WritePropertyName("nf");
				WriteFormulaRef(w, eh.End);
				w.EndProperty();
			}
			w.EndObject();
		}

		public static void WriteLevelEmptyB(JsonStreamWriter2 w, DrawingModels.CategoryLevel eh)
		{
		}

		/// <summary>
		/// Category counterpart of WriteFieldA: type comes from Settings and lvl from Levels,
		/// otherwise the same f, lvl, nf order.
		/// </summary>
		public static void WriteFieldB(JsonStreamWriter2 w, DrawingModels.CategoryAxisRange eh)
		{
			w.StartObject();
			w.WriteProperty("type", (int)eh.Settings);
			if (eh.Start != null)
			{
				w.WritePropertyName("f");
				WriteFormulaRef(w, eh.Start);
				w.EndProperty();
			}
			if (eh.Levels != null && eh.Levels.Count > 0)
			{
				w.WritePropertyName("lvl");
				w.StartArray();
				foreach (var item in eh.Levels)
				{
					WriteLevelEmptyB(w, item);
				}
				w.EndArray();
				w.EndProperty();
			}
			if (eh.End != null)
			{
				w.WritePropertyName("nf");
				WriteFormulaRef(w, eh.End);
				w.EndProperty();
			}
			w.EndObject();
		}
	}
}
