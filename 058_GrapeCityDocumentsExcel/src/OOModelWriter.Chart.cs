/*
 * Turns an in-memory chart model into Office Open XML chart markup on an XmlWriter. Each Write
 * method opens one element with the prefix, name and namespace its caller passes. It then writes
 * the children that are present, always under the "c" prefix and ChartNamespace, in a fixed order,
 * and closes the element. WritePlotArea is the widest entry point: it hands each chart group to
 * the matching chart-type writer, then writes the axes, and each axis writer calls the scaling,
 * tick, unit and display-unit writers, ending in leaf writers that emit a single val attribute.
 * Optional members that are null are skipped, as are null entries inside collections, but the
 * collections themselves are read without a null check. No state is shared beyond the writer's
 * position, so each call must happen while its parent element is open.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Xml;
using Auto = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class DrawingXmlWriter2
    {
        #region elements

        #region OOModelWriterChartCore

        /// <summary>
        /// Writes one chart group from a SeriesNoteElement: optional varyColors, each non-null
        /// series as ser, group-wide data labels, then firstSliceAng, holeSize and extLst.
        /// WritePlotArea reaches it for the doughnutChart and pie3DChart element names, and the
        /// caller's name decides which one is written.
        /// </summary>
        public static void WriteDoughnutChart(XmlWriter writer, string prefix, string name, string ns , SeriesNoteElement at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            // The cast names the base class's Items explicitly; at.Items without the cast is a
            // different member that feeds holeSize further down, so removing the cast would change
            // which value becomes varyColors.
            if(((ChartSeriesElement)at).Items != null)
            {
                WriteBoolValue(writer, "c", "varyColors", ChartNamespace,  ((ChartSeriesElement)at).Items);
            }
            // Items7 itself must be non-null because Count is read directly. Null entries are
            // skipped, so an empty or all-null list produces no ser element. Series are written in
            // list order.
            for (int i = 0; i < at.Items7.Count; i++)
            {
                if (at.Items7[i] != null)
                {
                    WritePieSeries(writer, "c", "ser", ChartNamespace,  at.Items7[i]);
                }
            }
            // The group's shared data labels follow all series, keeping the child sequence the
            // chart schema defines. Reordering these blocks could yield markup that validating
            // readers reject.
            if(at.Insets7 != null)
            {
                WriteDataLabels(writer, "c", "dLbls", ChartNamespace,  at.Insets7);
            }
            if(at.Legend != null)
            {
                // firstSliceAng is taken from Legend and holeSize from Items; each is omitted when
                // null, leaving the reader's default.
                WriteGrouping(writer, "c", "firstSliceAng", ChartNamespace,  at.Legend);
            }
            if(at.Items != null)
            {
                WriteLegendPosition(writer, "c", "holeSize", ChartNamespace,  at.Items);
            }
            // extLst is always the last child, after every standard element, in every writer in
            // this file.
            if(at.Insets != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Insets);
            }
            // Pairs with the opening call so the writer returns to the parent's level; a missing
            // end call would nest every later sibling inside this element.
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartFg

        /// <summary>
        /// Leaf writer: an element with only a val attribute holding at.Value's ToString() text,
        /// used for ofPieType.
        /// </summary>
        public static void WriteOfPieType(XmlWriter writer, string prefix, string name, string ns , TintValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            // Plain ToString() is used here, while the numeric leaves further down pass
            // InvariantFormats.e; whatever text Value's type produces is written unchanged.
            writer.WriteAttributeString("val", at.Value.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartFk

        /// <summary>
        /// Writes a split-pie chart group: ofPieType first, then the content it shares with other
        /// pie groups (varyColors, series, data labels), then gapWidth, the split settings,
        /// secondPieSize, series lines and extLst.
        /// </summary>
        public static void WriteOfPieChart(XmlWriter writer, string prefix, string name, string ns , SeriesDetailElement at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Items != null)
            {
                WriteOfPieType(writer, "c", "ofPieType", ChartNamespace,  at.Items);
            }
            // Members reached through the ChartSeriesElement cast are the series-level ones; the
            // uncast Items, Items7, Insets and Insets7 of SeriesDetailElement hold the
            // split-specific values written later.
            if(((ChartSeriesElement)at).Items != null)
            {
                WriteBoolValue(writer, "c", "varyColors", ChartNamespace,  ((ChartSeriesElement)at).Items);
            }
            // The series list comes from the base Items7; the derived Items7 is something else and
            // is written as custSplit below.
            for (int i = 0; i < ((ChartSeriesElement)at).Items7.Count; i++)
            {
                if (((ChartSeriesElement)at).Items7[i] != null)
                {
                    WritePieSeries(writer, "c", "ser", ChartNamespace,  ((ChartSeriesElement)at).Items7[i]);
                }
            }
            if(((ChartSeriesElement)at).Insets7 != null)
            {
                WriteDataLabels(writer, "c", "dLbls", ChartNamespace,  ((ChartSeriesElement)at).Insets7);
            }
            // gapWidth is read from the derived Insets; the extension list comes from the
            // ChartGroupBase Insets at the end, so the two casts must stay distinct.
            if(at.Insets != null)
            {
                WriteGapWidth(writer, "c", "gapWidth", ChartNamespace,  at.Insets);
            }
            // splitType is written through WriteCrossesType, splitPos as an unsigned integer, and
            // each is omitted when null.
            if(at.Scale != null)
            {
                WriteCrossesType(writer, "c", "splitType", ChartNamespace,  at.Scale);
            }
            if(at.Alignment != null)
            {
                WriteUnsignedIntValue(writer, "c", "splitPos", ChartNamespace,  at.Alignment);
            }
            // custSplit is written whenever Items7 is set; nothing here checks that splitType asks
            // for a custom split.
            if(at.Items7 != null)
            {
                WriteSecondPiePoints(writer, "c", "custSplit", ChartNamespace,  at.Items7);
            }
            if(at.Insets7 != null)
            {
                WriteSecondPieSize(writer, "c", "secondPieSize", ChartNamespace,  at.Insets7);
            }
            // Legend holds the series-line settings; it must be non-null, and each non-null entry
            // becomes its own serLines element in list order.
            for (int i = 0; i < at.Legend.Count; i++)
            {
                if (at.Legend[i] != null)
                {
                    WriteChartLines(writer, "c", "serLines", ChartNamespace,  at.Legend[i]);
                }
            }
            // The ChartGroupBase cast selects the group's extension list rather than the gap-width
            // value held in the derived Insets.
            if(((ChartGroupBase)at).Insets != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  ((ChartGroupBase)at).Insets);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartFl

        /// <summary>
        /// Writes a bubble chart group: varyColors, each non-null series, data labels, bubble3D,
        /// bubbleScale, showNegBubbles, sizeRepresents, the axis ids and extLst, in that order.
        /// </summary>
        public static void WriteBubbleChart(XmlWriter writer, string prefix, string name, string ns , AxisElement at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Items != null)
            {
                WriteBoolValue(writer, "c", "varyColors", ChartNamespace,  at.Items);
            }
            // Items8 must be non-null; null entries are skipped and the rest are written as ser in
            // list order.
            for (int i = 0; i < at.Items8.Count; i++)
            {
                if (at.Items8[i] != null)
                {
                    WriteBubbleSeries(writer, "c", "ser", ChartNamespace,  at.Items8[i]);
                }
            }
            if(at.Insets8 != null)
            {
                WriteDataLabels(writer, "c", "dLbls", ChartNamespace,  at.Insets8);
            }
            if(at.Frame != null)
            {
                WriteBoolValue(writer, "c", "bubble3D", ChartNamespace,  at.Frame);
            }
            // bubbleScale is written through WriteHoleSize, so it is formatted as that writer
            // formats a hole size.
            if(at.Gradient != null)
            {
                WriteHoleSize(writer, "c", "bubbleScale", ChartNamespace,  at.Gradient);
            }
            if(at.Offset != null)
            {
                WriteBoolValue(writer, "c", "showNegBubbles", ChartNamespace,  at.Offset);
            }
            // sizeRepresents goes through WriteTickMark, so a value equal to TickMarkType.cross is
            // written without a val attribute.
            if(at.Bounds != null)
            {
                WriteTickMark(writer, "c", "sizeRepresents", ChartNamespace,  at.Bounds);
            }
            // Each non-null id becomes one axId element. These ids are what the axis elements
            // written later in WritePlotArea carry in their own axId, so a group listing ids 1 and
            // 2 is bound to the two axes whose axId is 1 and 2.
            for (int i = 0; i < ((ChartGroupBase)at).Items.Count; i++)
            {
                if (((ChartGroupBase)at).Items[i] != null)
                {
                    WriteDoubleValue(writer, "c", "axId", ChartNamespace,  ((ChartGroupBase)at).Items[i]);
                }
            }
            if(at.Insets != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Insets);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartFm

        /// <summary>
        /// Writes one band format: an optional idx (signed integer) then optional spPr shape
        /// properties, with nothing else inside.
        /// </summary>
        public static void WriteBandFormat(XmlWriter writer, string prefix, string name, string ns , LinkStyleItem at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Hyperlink != null)
            {
                WriteSignedIntValue(writer, "c", "idx", ChartNamespace,  at.Hyperlink);
            }
            if(at.Style != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace,  at.Style, null, false);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartFn

        /// <summary>
        /// Wraps the band formats of a surface chart; Items must be non-null, and an empty or
        /// all-null list still yields an empty bandFmts element.
        /// </summary>
        public static void WriteBandFormats(XmlWriter writer, string prefix, string name, string ns , LinkStyleList at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            for (int i = 0; i < at.Items.Count; i++)
            {
                if (at.Items[i] != null)
                {
                    WriteBandFormat(writer, "c", "bandFmt", ChartNamespace,  at.Items[i]);
                }
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartFp

        /// <summary>
        /// Writes a 2-D surface chart group: wireframe, each non-null series, bandFmts, the axis
        /// ids and extLst.
        /// </summary>
        public static void WriteSurfaceChart(XmlWriter writer, string prefix, string name, string ns , TickLabelHeader at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Items != null)
            {
                WriteBoolValue(writer, "c", "wireframe", ChartNamespace,  at.Items);
            }
            // In this type Insets is the series list; the extension list is reached through the
            // ChartGroupBase cast below, and both lists must be non-null because Count is read.
            for (int i = 0; i < at.Insets.Count; i++)
            {
                if (at.Insets[i] != null)
                {
                    WriteSurfaceSeries(writer, "c", "ser", ChartNamespace,  at.Insets[i]);
                }
            }
            if(at.Layout != null)
            {
                WriteBandFormats(writer, "c", "bandFmts", ChartNamespace,  at.Layout);
            }
            // Axis ids come from ChartGroupBase.Items, distinct from the derived Items written
            // above as wireframe.
            for (int i = 0; i < ((ChartGroupBase)at).Items.Count; i++)
            {
                if (((ChartGroupBase)at).Items[i] != null)
                {
                    WriteDoubleValue(writer, "c", "axId", ChartNamespace,  ((ChartGroupBase)at).Items[i]);
                }
            }
            if(((ChartGroupBase)at).Insets != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  ((ChartGroupBase)at).Insets);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartFs

        /// <summary>
        /// Same child sequence as WriteSurfaceChart; it exists separately because the model type is
        /// TickLabelFooter rather than TickLabelHeader, and WritePlotArea uses it for
        /// surface3DChart.
        /// </summary>
        public static void WriteSurface3DChart(XmlWriter writer, string prefix, string name, string ns , TickLabelFooter at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Items != null)
            {
                WriteBoolValue(writer, "c", "wireframe", ChartNamespace,  at.Items);
            }
            for (int i = 0; i < at.Insets.Count; i++)
            {
                if (at.Insets[i] != null)
                {
                    WriteSurfaceSeries(writer, "c", "ser", ChartNamespace,  at.Insets[i]);
                }
            }
            if(at.Layout != null)
            {
                WriteBandFormats(writer, "c", "bandFmts", ChartNamespace,  at.Layout);
            }
            for (int i = 0; i < ((ChartGroupBase)at).Items.Count; i++)
            {
                if (((ChartGroupBase)at).Items[i] != null)
                {
                    WriteDoubleValue(writer, "c", "axId", ChartNamespace,  ((ChartGroupBase)at).Items[i]);
                }
            }
            if(((ChartGroupBase)at).Insets != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  ((ChartGroupBase)at).Insets);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartG

        /// <summary>
        /// Leaf writer whose val is AxisPosition's ToString() text; when that is an enum, the
        /// member name is written, so names must match the schema tokens. It also serves lblAlgn in
        /// WriteCategoryAxis.
        /// </summary>
        public static void WriteAxisPosition(XmlWriter writer, string prefix, string name, string ns , AxisPositionValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.AxisPosition.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartH

        /// <summary>
        /// Leaf writer for the crosses setting; the val text is Crosses's ToString() result written
        /// unchanged.
        /// </summary>
        public static void WriteCrosses(XmlWriter writer, string prefix, string name, string ns , CrossesValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Crosses.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartI

        /// <summary>
        /// Leaf writer used for crossBetween; the val text comes from the holder's Alignment
        /// member.
        /// </summary>
        public static void WriteCrossBetween(XmlWriter writer, string prefix, string name, string ns , AlignmentHolder at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Alignment.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartJ

        /// <summary>
        /// Writes a tick-mark element, used for majorTickMark and minorTickMark and for
        /// sizeRepresents in bubble charts.
        /// </summary>
        public static void WriteTickMark(XmlWriter writer, string prefix, string name, string ns , TickMarkValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            // The schema default for this val is cross, so that value is left out:
            // TickMarkType.cross gives an empty element, and any other member writes its name, for
            // example val="none" when the member is named none.
            if(at.TickMark != TickMarkType.cross)
            {
                writer.WriteAttributeString("val", at.TickMark.ToString());
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartK

        /// <summary>
        /// Leaf writer for tickLblPos; the val text is LabelPosition's ToString() result.
        /// </summary>
        public static void WriteTickLabelPosition(XmlWriter writer, string prefix, string name, string ns , LabelPositionValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.LabelPosition.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartL

        /// <summary>
        /// Writes tickLblSkip or tickMarkSkip from an unsigned short; formatting goes through
        /// InvariantFormats.e rather than the current culture's defaults.
        /// </summary>
        public static void WriteTickLabelSkip(XmlWriter writer, string prefix, string name, string ns , UShortValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Value.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartM

        /// <summary>
        /// Leaf writer used for baseTimeUnit, majorTimeUnit and minorTimeUnit on date axes; the val
        /// text is Unit's ToString() result.
        /// </summary>
        public static void WriteTimeUnit(XmlWriter writer, string prefix, string name, string ns , TimeUnitValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Unit.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartN

        /// <summary>
        /// Writes majorUnit or minorUnit; the Amount value is formatted with InvariantFormats.e.
        /// </summary>
        public static void WriteAxisUnit(XmlWriter writer, string prefix, string name, string ns , ScaleValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Amount.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartO

        /// <summary>
        /// Leaf writer for builtInUnit inside dispUnits; the val text is Unit's ToString() result.
        /// </summary>
        public static void WriteBuiltInUnit(XmlWriter writer, string prefix, string name, string ns , UnitValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Unit.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartP

        /// <summary>
        /// Leaf writer for pictureFormat inside pictureOptions; the val text is Pattern's
        /// ToString() result.
        /// </summary>
        public static void WritePictureFormat(XmlWriter writer, string prefix, string name, string ns , PatternValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Pattern.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartQ

        /// <summary>
        /// Writes pictureStackUnit, formatting Ratio with InvariantFormats.e.
        /// </summary>
        public static void WritePictureStackUnit(XmlWriter writer, string prefix, string name, string ns , RatioValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Ratio.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartR

        /// <summary>
        /// Writes picture options in schema order: applyToFront, applyToSides, applyToEnd,
        /// pictureFormat, pictureStackUnit. Each is optional, so a model with every member null
        /// gives an empty pictureOptions element.
        /// </summary>
        public static void WritePictureOptions(XmlWriter writer, string prefix, string name, string ns , GradientGeometry at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Origin != null)
            {
                WriteBoolValue(writer, "c", "applyToFront", ChartNamespace,  at.Origin);
            }
            if(at.Start != null)
            {
                WriteBoolValue(writer, "c", "applyToSides", ChartNamespace,  at.Start);
            }
            if(at.End != null)
            {
                WriteBoolValue(writer, "c", "applyToEnd", ChartNamespace,  at.End);
            }
            if(at.Pattern != null)
            {
                WritePictureFormat(writer, "c", "pictureFormat", ChartNamespace,  at.Pattern);
            }
            if(at.Ratio != null)
            {
                WritePictureStackUnit(writer, "c", "pictureStackUnit", ChartNamespace,  at.Ratio);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartS

        /// <summary>
        /// Writes the display-units label: layout, tx text, spPr and txPr, each optional and in
        /// this order.
        /// </summary>
        public static void WriteDisplayUnitsLabel(XmlWriter writer, string prefix, string name, string ns , MarkerFormat at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Tags != null)
            {
                WriteLayout(writer, "c", "layout", ChartNamespace,  at.Tags);
            }
            if(at.Marker != null)
            {
                WriteSeriesText(writer, "c", "tx", ChartNamespace,  at.Marker);
            }
            if(at.Style != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace,  at.Style, null, false);
            }
            // WriteTextBody receives null as its last argument here, as at every txPr call in this
            // file.
            if(at.Shadow != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace,  at.Shadow, null);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartT

        /// <summary>
        /// Writes dispUnits: custUnit and builtInUnit are both written if both are set, then the
        /// label and extLst.
        /// </summary>
        public static void WriteDisplayUnits(XmlWriter writer, string prefix, string name, string ns , FormatSet at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Appearance != null)
            {
                WriteUnsignedIntValue(writer, "c", "custUnit", ChartNamespace,  at.Appearance);
            }
            if(at.Unit != null)
            {
                WriteBuiltInUnit(writer, "c", "builtInUnit", ChartNamespace,  at.Unit);
            }
            if(at.Format != null)
            {
                WriteDisplayUnitsLabel(writer, "c", "dispUnitsLbl", ChartNamespace,  at.Format);
            }
            if(at.Effects != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Effects);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartU

        /// <summary>
        /// Leaf writer used for the scaling orientation; the val text is BoundsMode's ToString()
        /// result.
        /// </summary>
        public static void WriteOrientation(XmlWriter writer, string prefix, string name, string ns , BoundsModeValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.BoundsMode.ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartV

        /// <summary>
        /// Writes logBase, formatting Amount with InvariantFormats.e; only called from
        /// WriteScaling.
        /// </summary>
        public static void WriteLogBase(XmlWriter writer, string prefix, string name, string ns , AmountValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            writer.WriteAttributeString("val", at.Amount.ToString(InvariantFormats.e));
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartW

        /// <summary>
        /// Writes an axis's scaling block in schema order: logBase, orientation, max, min, extLst.
        /// max and min go through WriteUnsignedIntValue.
        /// </summary>
        public static void WriteScaling(XmlWriter writer, string prefix, string name, string ns , BoundsFormat at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Amount != null)
            {
                WriteLogBase(writer, "c", "logBase", ChartNamespace,  at.Amount);
            }
            if(at.BoundsMode != null)
            {
                WriteOrientation(writer, "c", "orientation", ChartNamespace,  at.BoundsMode);
            }
            if(at.Appearance != null)
            {
                WriteUnsignedIntValue(writer, "c", "max", ChartNamespace,  at.Appearance);
            }
            if(at.Shape != null)
            {
                WriteUnsignedIntValue(writer, "c", "min", ChartNamespace,  at.Shape);
            }
            if(at.Effects != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Effects);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartX

        /// <summary>
        /// Writes lblOffset for category and date axes.
        /// </summary>
        public static void WriteLabelOffset(XmlWriter writer, string prefix, string name, string ns , SizeValue at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            // 100 is the schema default, so it is left out: Size 100 gives an empty lblOffset
            // element, while Size 250 writes a val attribute holding 250.
            if(at.Size != 100)
            {
                writer.WriteAttributeString("val", at.Size.ToString(InvariantFormats.e));
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartY

        /// <summary>
        /// Writes a category axis. The run from axId to crossesAt is shared with the date, series
        /// and value axis writers and must stay in this order. After it come the category-only
        /// members: auto, lblAlgn, lblOffset, tickLblSkip, tickMarkSkip and noMultiLvlLbl, then
        /// extLst.
        /// </summary>
        public static void WriteCategoryAxis(XmlWriter writer, string prefix, string name, string ns , SeriesDetailExtended at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            // axId is this axis's own id; the crossAx written further down names the id of the
            // axis it crosses, and both must match ids listed by a chart group.
            if(at.BaseExtensions != null)
            {
                WriteDoubleValue(writer, "c", "axId", ChartNamespace,  at.BaseExtensions);
            }
            if(at.Bounds != null)
            {
                WriteScaling(writer, "c", "scaling", ChartNamespace,  at.Bounds);
            }
            if(at.Text != null)
            {
                WriteBoolValue(writer, "c", "delete", ChartNamespace,  at.Text);
            }
            if(at.AxisPosition != null)
            {
                WriteAxisPosition(writer, "c", "axPos", ChartNamespace,  at.AxisPosition);
            }
            // Entries and Options both use WriteChartLines, giving majorGridlines and
            // minorGridlines from the same writer.
            if(at.Entries != null)
            {
                WriteChartLines(writer, "c", "majorGridlines", ChartNamespace,  at.Entries);
            }
            if(at.Options != null)
            {
                WriteChartLines(writer, "c", "minorGridlines", ChartNamespace,  at.Options);
            }
            if(at.Effect != null)
            {
                WriteTitle(writer, "c", "title", ChartNamespace,  at.Effect);
            }
            if(at.Fill != null)
            {
                WriteNumberFormat(writer, "c", "numFmt", ChartNamespace,  at.Fill);
            }
            if(at.TickMark != null)
            {
                WriteTickMark(writer, "c", "majorTickMark", ChartNamespace,  at.TickMark);
            }
            if(at.MinorTickMark != null)
            {
                WriteTickMark(writer, "c", "minorTickMark", ChartNamespace,  at.MinorTickMark);
            }
            if(at.LabelPosition != null)
            {
                WriteTickLabelPosition(writer, "c", "tickLblPos", ChartNamespace,  at.LabelPosition);
            }
            if(at.Style != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace,  at.Style, null, false);
            }
            if(at.Shadow != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace,  at.Shadow, null);
            }
            if(at.Extensions != null)
            {
                WriteDoubleValue(writer, "c", "crossAx", ChartNamespace,  at.Extensions);
            }
            if(at.Crosses != null)
            {
                WriteCrosses(writer, "c", "crosses", ChartNamespace,  at.Crosses);
            }
            if(at.Appearance != null)
            {
                WriteUnsignedIntValue(writer, "c", "crossesAt", ChartNamespace,  at.Appearance);
            }
            if(at.Caption != null)
            {
                WriteBoolValue(writer, "c", "auto", ChartNamespace,  at.Caption);
            }
            // lblAlgn reuses WriteAxisPosition, so Font's value is written as its ToString() text.
            if(at.Font != null)
            {
                WriteAxisPosition(writer, "c", "lblAlgn", ChartNamespace,  at.Font);
            }
            if(at.Size != null)
            {
                WriteLabelOffset(writer, "c", "lblOffset", ChartNamespace,  at.Size);
            }
            if(at.Width != null)
            {
                WriteTickLabelSkip(writer, "c", "tickLblSkip", ChartNamespace,  at.Width);
            }
            if(at.Height != null)
            {
                WriteTickLabelSkip(writer, "c", "tickMarkSkip", ChartNamespace,  at.Height);
            }
            if(at.Rotation != null)
            {
                WriteBoolValue(writer, "c", "noMultiLvlLbl", ChartNamespace,  at.Rotation);
            }
            if(at.Effects != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Effects);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartZ

        /// <summary>
        /// Writes a date axis: the shared axis prefix, then auto, lblOffset and the time settings,
        /// which alternate as baseTimeUnit, majorUnit, majorTimeUnit, minorUnit and minorTimeUnit.
        /// </summary>
        public static void WriteDateAxis(XmlWriter writer, string prefix, string name, string ns , ShapeBinding at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.BaseExtensions != null)
            {
                WriteDoubleValue(writer, "c", "axId", ChartNamespace,  at.BaseExtensions);
            }
            if(at.Bounds != null)
            {
                WriteScaling(writer, "c", "scaling", ChartNamespace,  at.Bounds);
            }
            if(at.Text != null)
            {
                WriteBoolValue(writer, "c", "delete", ChartNamespace,  at.Text);
            }
            if(at.AxisPosition != null)
            {
                WriteAxisPosition(writer, "c", "axPos", ChartNamespace,  at.AxisPosition);
            }
            if(at.Entries != null)
            {
                WriteChartLines(writer, "c", "majorGridlines", ChartNamespace,  at.Entries);
            }
            if(at.Options != null)
            {
                WriteChartLines(writer, "c", "minorGridlines", ChartNamespace,  at.Options);
            }
            if(at.Effect != null)
            {
                WriteTitle(writer, "c", "title", ChartNamespace,  at.Effect);
            }
            if(at.Fill != null)
            {
                WriteNumberFormat(writer, "c", "numFmt", ChartNamespace,  at.Fill);
            }
            if(at.TickMark != null)
            {
                WriteTickMark(writer, "c", "majorTickMark", ChartNamespace,  at.TickMark);
            }
            if(at.MinorTickMark != null)
            {
                WriteTickMark(writer, "c", "minorTickMark", ChartNamespace,  at.MinorTickMark);
            }
            if(at.LabelPosition != null)
            {
                WriteTickLabelPosition(writer, "c", "tickLblPos", ChartNamespace,  at.LabelPosition);
            }
            if(at.Style != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace,  at.Style, null, false);
            }
            if(at.Shadow != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace,  at.Shadow, null);
            }
            if(at.Extensions != null)
            {
                WriteDoubleValue(writer, "c", "crossAx", ChartNamespace,  at.Extensions);
            }
            if(at.Crosses != null)
            {
                WriteCrosses(writer, "c", "crosses", ChartNamespace,  at.Crosses);
            }
            if(at.Appearance != null)
            {
                WriteUnsignedIntValue(writer, "c", "crossesAt", ChartNamespace,  at.Appearance);
            }
            if(at.Owner != null)
            {
                WriteBoolValue(writer, "c", "auto", ChartNamespace,  at.Owner);
            }
            if(at.Geometry != null)
            {
                WriteLabelOffset(writer, "c", "lblOffset", ChartNamespace,  at.Geometry);
            }
            // Each unit value is paired with a time-unit element; the pairs are written in the
            // fixed sequence shown, and any member may be absent independently.
            if(at.StartPoint != null)
            {
                WriteTimeUnit(writer, "c", "baseTimeUnit", ChartNamespace,  at.StartPoint);
            }
            if(at.StartMarker != null)
            {
                WriteAxisUnit(writer, "c", "majorUnit", ChartNamespace,  at.StartMarker);
            }
            if(at.EndPoint != null)
            {
                WriteTimeUnit(writer, "c", "majorTimeUnit", ChartNamespace,  at.EndPoint);
            }
            if(at.EndMarker != null)
            {
                WriteAxisUnit(writer, "c", "minorUnit", ChartNamespace,  at.EndMarker);
            }
            if(at.Anchor != null)
            {
                WriteTimeUnit(writer, "c", "minorTimeUnit", ChartNamespace,  at.Anchor);
            }
            if(at.Effects != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Effects);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartAa

        /// <summary>
        /// Writes a series (depth) axis: the shared axis prefix, then only tickLblSkip and
        /// tickMarkSkip before extLst.
        /// </summary>
        public static void WriteSeriesAxis(XmlWriter writer, string prefix, string name, string ns , ConnectorBinding at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.BaseExtensions != null)
            {
                WriteDoubleValue(writer, "c", "axId", ChartNamespace,  at.BaseExtensions);
            }
            if(at.Bounds != null)
            {
                WriteScaling(writer, "c", "scaling", ChartNamespace,  at.Bounds);
            }
            if(at.Text != null)
            {
                WriteBoolValue(writer, "c", "delete", ChartNamespace,  at.Text);
            }
            if(at.AxisPosition != null)
            {
                WriteAxisPosition(writer, "c", "axPos", ChartNamespace,  at.AxisPosition);
            }
            if(at.Entries != null)
            {
                WriteChartLines(writer, "c", "majorGridlines", ChartNamespace,  at.Entries);
            }
            if(at.Options != null)
            {
                WriteChartLines(writer, "c", "minorGridlines", ChartNamespace,  at.Options);
            }
            if(at.Effect != null)
            {
                WriteTitle(writer, "c", "title", ChartNamespace,  at.Effect);
            }
            if(at.Fill != null)
            {
                WriteNumberFormat(writer, "c", "numFmt", ChartNamespace,  at.Fill);
            }
            if(at.TickMark != null)
            {
                WriteTickMark(writer, "c", "majorTickMark", ChartNamespace,  at.TickMark);
            }
            if(at.MinorTickMark != null)
            {
                WriteTickMark(writer, "c", "minorTickMark", ChartNamespace,  at.MinorTickMark);
            }
            if(at.LabelPosition != null)
            {
                WriteTickLabelPosition(writer, "c", "tickLblPos", ChartNamespace,  at.LabelPosition);
            }
            if(at.Style != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace,  at.Style, null, false);
            }
            if(at.Shadow != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace,  at.Shadow, null);
            }
            if(at.Extensions != null)
            {
                WriteDoubleValue(writer, "c", "crossAx", ChartNamespace,  at.Extensions);
            }
            if(at.Crosses != null)
            {
                WriteCrosses(writer, "c", "crosses", ChartNamespace,  at.Crosses);
            }
            if(at.Appearance != null)
            {
                WriteUnsignedIntValue(writer, "c", "crossesAt", ChartNamespace,  at.Appearance);
            }
            if(at.Source != null)
            {
                WriteTickLabelSkip(writer, "c", "tickLblSkip", ChartNamespace,  at.Source);
            }
            if(at.Target != null)
            {
                WriteTickLabelSkip(writer, "c", "tickMarkSkip", ChartNamespace,  at.Target);
            }
            if(at.Effects != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Effects);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartAb

        /// <summary>
        /// Writes a value axis: the shared axis prefix, then crossBetween, majorUnit, minorUnit and
        /// dispUnits before extLst. WritePlotArea uses it for primary and secondary value axes, and
        /// for a category slot holding a ChartBinding.
        /// </summary>
        public static void WriteValueAxis(XmlWriter writer, string prefix, string name, string ns , ChartBinding at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.BaseExtensions != null)
            {
                WriteDoubleValue(writer, "c", "axId", ChartNamespace,  at.BaseExtensions);
            }
            if(at.Bounds != null)
            {
                WriteScaling(writer, "c", "scaling", ChartNamespace,  at.Bounds);
            }
            if(at.Text != null)
            {
                WriteBoolValue(writer, "c", "delete", ChartNamespace,  at.Text);
            }
            if(at.AxisPosition != null)
            {
                WriteAxisPosition(writer, "c", "axPos", ChartNamespace,  at.AxisPosition);
            }
            if(at.Entries != null)
            {
                WriteChartLines(writer, "c", "majorGridlines", ChartNamespace,  at.Entries);
            }
            if(at.Options != null)
            {
                WriteChartLines(writer, "c", "minorGridlines", ChartNamespace,  at.Options);
            }
            if(at.Effect != null)
            {
                WriteTitle(writer, "c", "title", ChartNamespace,  at.Effect);
            }
            if(at.Fill != null)
            {
                WriteNumberFormat(writer, "c", "numFmt", ChartNamespace,  at.Fill);
            }
            if(at.TickMark != null)
            {
                WriteTickMark(writer, "c", "majorTickMark", ChartNamespace,  at.TickMark);
            }
            if(at.MinorTickMark != null)
            {
                WriteTickMark(writer, "c", "minorTickMark", ChartNamespace,  at.MinorTickMark);
            }
            if(at.LabelPosition != null)
            {
                WriteTickLabelPosition(writer, "c", "tickLblPos", ChartNamespace,  at.LabelPosition);
            }
            if(at.Style != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace,  at.Style, null, false);
            }
            if(at.Shadow != null)
            {
                WriteTextBody(writer, "c", "txPr", ChartNamespace,  at.Shadow, null);
            }
            if(at.Extensions != null)
            {
                WriteDoubleValue(writer, "c", "crossAx", ChartNamespace,  at.Extensions);
            }
            if(at.Crosses != null)
            {
                WriteCrosses(writer, "c", "crosses", ChartNamespace,  at.Crosses);
            }
            if(at.Appearance != null)
            {
                WriteUnsignedIntValue(writer, "c", "crossesAt", ChartNamespace,  at.Appearance);
            }
            if(at.Series != null)
            {
                WriteCrossBetween(writer, "c", "crossBetween", ChartNamespace,  at.Series);
            }
            if(at.Label != null)
            {
                WriteAxisUnit(writer, "c", "majorUnit", ChartNamespace,  at.Label);
            }
            if(at.Marker != null)
            {
                WriteAxisUnit(writer, "c", "minorUnit", ChartNamespace,  at.Marker);
            }
            // Display units may add a custom or built-in unit and a label; see WriteDisplayUnits.
            if(at.Format != null)
            {
                WriteDisplayUnits(writer, "c", "dispUnits", ChartNamespace,  at.Format);
            }
            if(at.Effects != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Effects);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region OOModelWriterChartAc

        /// <summary>
        /// Writes the plot area: optional layout, every chart group, the axes in a fixed role
        /// order, series axes, data table, shape properties and extLst.
        /// </summary>
        public static void WritePlotArea(XmlWriter writer, string prefix, string name, string ns , ObjectContainer at) {
            WriteStartElementWithNamespace(writer, prefix, name, ns);
            if(at.Root != null)
            {
                WriteLayout(writer, "c", "layout", ChartNamespace,  at.Root);
            }
            // value is assigned only after all chart groups are written; it holds whatever link
            // the primary-category predicate finds.
            SeriesFormatDetail value;
            // at.Items must be non-null; null groups are skipped and the others are written in
            // list order.
            for (int i = 0; i < at.Items.Count; i++)
            {
                Auto::ChartGroupBase obj = at.Items[i];
                if (obj != null)
                {
                    // Type tests run top to bottom and each match ends with continue, so each
                    // group is written at most once by the first branch that accepts it. A group
                    // matching no test writes nothing. Because an object also passes the test for
                    // any base type, a subtype has to be tested before its base to reach its own
                    // branch.
                    if (obj is Auto::ShapeGroupWide)
                    {
                        WriteAreaChart(writer, "c", "areaChart", ChartNamespace,  obj as Auto::ShapeGroupWide);
                        continue;
                    }
                    if (obj is Auto::ShapeGroupCaption)
                    {
                        WriteArea3DChart(writer, "c", "area3DChart", ChartNamespace,  obj as Auto::ShapeGroupCaption);
                        continue;
                    }
                    if (obj is Auto::PlotAreaElement)
                    {
                        WriteBarChart(writer, "c", "barChart", ChartNamespace,  obj as Auto::PlotAreaElement);
                        continue;
                    }
                    if (obj is Auto::ValueAxisElement)
                    {
                        WriteBar3DChart(writer, "c", "bar3DChart", ChartNamespace,  obj as Auto::ValueAxisElement);
                        continue;
                    }
                    if (obj is Auto::ChartAxisElement)
                    {
                        WriteLineChart(writer, "c", "lineChart", ChartNamespace,  obj as Auto::ChartAxisElement);
                        continue;
                    }
                    if (obj is Auto::ChartTitleElement)
                    {
                        WriteLine3DChart(writer, "c", "line3DChart", ChartNamespace,  obj as Auto::ChartTitleElement);
                        continue;
                    }
                    if (obj is Auto::LegendElement)
                    {
                        WriteStockChart(writer, "c", "stockChart", ChartNamespace,  obj as Auto::LegendElement);
                        continue;
                    }
                    if (obj is Auto::LineSeriesElement)
                    {
                        WriteRadarChart(writer, "c", "radarChart", ChartNamespace,  obj as Auto::LineSeriesElement);
                        continue;
                    }
                    if (obj is Auto::DataPointElement)
                    {
                        WriteScatterChart(writer, "c", "scatterChart", ChartNamespace,  obj as Auto::DataPointElement);
                        continue;
                    }
                    if (obj is Auto::SeriesLineElement)
                    {
                        WritePieChart(writer, "c", "pieChart", ChartNamespace,  obj as Auto::SeriesLineElement);
                        continue;
                    }
                    if (obj is Auto::SeriesDetailElement)
                    {
                        WriteOfPieChart(writer, "c", "ofPieChart", ChartNamespace,  obj as Auto::SeriesDetailElement);
                        continue;
                    }
                    if (obj is Auto::SeriesNoteElement)
                    {
                        WriteDoughnutChart(writer, "c", "doughnutChart", ChartNamespace,  obj as Auto::SeriesNoteElement);
                        continue;
                    }
                    if (obj is Auto::SeriesBarElement)
                    {
                        WriteDoughnutChart(writer, "c", "pie3DChart", ChartNamespace,  obj as Auto::SeriesBarElement);
                        continue;
                    }
                    if (obj is Auto::TickLabelHeader)
                    {
                        WriteSurfaceChart(writer, "c", "surfaceChart", ChartNamespace,  obj as Auto::TickLabelHeader);
                        continue;
                    }
                    if (obj is Auto::TickLabelFooter)
                    {
                        WriteSurface3DChart(writer, "c", "surface3DChart", ChartNamespace,  obj as Auto::TickLabelFooter);
                        continue;
                    }
                    if (obj is Auto::AxisElement)
                    {
                        WriteBubbleChart(writer, "c", "bubbleChart", ChartNamespace,  obj as Auto::AxisElement);
                        continue;
                    }
                }
            }
            // Axes follow all groups. Each role is looked up with one AxisPredicates test, and the
            // runtime type of the result picks catAx, dateAx or valAx; a null result or any other
            // type writes nothing for that role.
            value = at.Links.Find(AxisPredicates.Instance.IsPrimaryCategory);
            if (value is Auto::SeriesDetailExtended)
            {
                WriteCategoryAxis(writer, "c", "catAx", ChartNamespace,  value as Auto::SeriesDetailExtended);
            }
            else if (value is Auto::ShapeBinding)
            {
                WriteDateAxis(writer, "c", "dateAx", ChartNamespace,  value as Auto::ShapeBinding);
            }
            else if (value is Auto::ChartBinding)
            {
                WriteValueAxis(writer, "c", "valAx", ChartNamespace,  value as Auto::ChartBinding);
            }
            // The primary value slot is written only when the link is a ChartBinding; as gives
            // null for any other type, so such a link is skipped.
            Auto::ChartBinding primaryValueAxis = at.Links.Find(AxisPredicates.Instance.IsPrimaryValue) as Auto::ChartBinding;
            if (primaryValueAxis != null)
            {
                WriteValueAxis(writer, "c", "valAx", ChartNamespace,  primaryValueAxis);
            }
            // The resulting order is primary category, primary value, secondary value, secondary
            // category; a chart with all four writes catAx, valAx, valAx, catAx.
            Auto::ChartBinding secondaryValueAxis = at.Links.Find(AxisPredicates.Instance.IsSecondaryValue) as Auto::ChartBinding;
            if (secondaryValueAxis != null)
            {
                WriteValueAxis(writer, "c", "valAx", ChartNamespace,  secondaryValueAxis);
            }
            SeriesFormatDetail value2 = at.Links.Find(AxisPredicates.Instance.IsSecondaryCategory);
            if (value2 is Auto::SeriesDetailExtended)
            {
                WriteCategoryAxis(writer, "c", "catAx", ChartNamespace,  value2 as Auto::SeriesDetailExtended);
            }
            else if (value2 is Auto::ShapeBinding)
            {
                WriteDateAxis(writer, "c", "dateAx", ChartNamespace,  value2 as Auto::ShapeBinding);
            }
            else if (value2 is Auto::ChartBinding)
            {
                WriteValueAxis(writer, "c", "valAx", ChartNamespace,  value2 as Auto::ChartBinding);
            }
            // ConnectorBindings is an array and must be non-null; each non-null slot becomes one
            // serAx after every other axis.
            for (int i = 0; i < at.ConnectorBindings.Length; i++)
            {
                if (at.ConnectorBindings[i] != null)
                {
                    WriteSeriesAxis(writer, "c", "serAx", ChartNamespace,  at.ConnectorBindings[i]);
                }
            }
            // The data table comes from Style and the plot-area shape properties from Theme,
            // written after all axes as the schema sequence places them.
            if(at.Style != null)
            {
                WriteDataTable(writer, "c", "dTable", ChartNamespace,  at.Style);
            }
            if(at.Theme != null)
            {
                WriteShapeProperties(writer, "c", "spPr", ChartNamespace,  at.Theme, null, false);
            }
            if(at.Format != null)
            {
                WriteExtensionList(writer, "c", "extLst", ChartNamespace,  at.Format);
            }
            writer.WriteEndElement();
        }

        #endregion

        #endregion
    }
}
