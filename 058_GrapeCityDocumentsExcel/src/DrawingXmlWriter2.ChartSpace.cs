/*
 * Turns an in-memory chart model into the XML of a chart part, and into the chart drawing that
 * holds its anchored user shapes. WriteChartSpace writes the chartSpace root and then calls the
 * other writers. Most of those writers open an element under the prefix, name and namespace their
 * caller chooses, write attributes and children only for non-null fields, and close with a
 * matching WriteEndElement, so the nesting stays balanced. The XmlWriter is the only state passed
 * between methods, and the order of the calls inside each method fixes the order of the elements
 * in the output. Collections are walked in list order, with null entries skipped. WriteDrawing is
 * a separate root that writes relative anchors and then absolute anchors.
 */
using System.Xml;
using DataLabel = GrapeCity.Documents.Excel.Drawing.OOModels.DataLabel; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using Series = GrapeCity.Documents.Excel.Drawing.OOModels.Series; // two imported namespaces hold this name: the one this file means
using SeriesCollection = GrapeCity.Documents.Excel.Drawing.OOModels.SeriesCollection; // two imported namespaces hold this name: the one this file means
using ShapeOptions = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter2
	{
		/// <summary>
		/// Writes one pivot format entry: idx, spPr, txPr, marker, dLbl and extLst, in that fixed
		/// order, each only when its source field is non-null. Go by the calls, not the field
		/// names, when mapping the model to XML: Model feeds idx, Transform feeds marker, Effect
		/// feeds dLbl and Fill feeds extLst. An entry whose fields are all null still produces an
		/// empty element.
		/// </summary>
		public static void WritePivotFormat(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ShapeEntry toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Model != null)
			{
				WriteSignedIntValue(sw, "c", "idx", ChartNamespace, toWrite.Model);
			}
			if (toWrite.Frame != null)
			{
				WriteShapeProperties(sw, "c", "spPr", ChartNamespace, toWrite.Frame, null, false);
			}
			if (toWrite.Style != null)
			{
				WriteTextBody(sw, "c", "txPr", ChartNamespace, toWrite.Style, null);
			}
			if (toWrite.Transform != null)
			{
				WriteMarker(sw, "c", "marker", ChartNamespace, toWrite.Transform);
			}
			if (toWrite.Effect != null)
			{
				WriteDataLabel(sw, "c", "dLbl", ChartNamespace, toWrite.Effect);
			}
			if (toWrite.Fill != null)
			{
				WriteExtensionList(sw, "c", "extLst", ChartNamespace, toWrite.Fill);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 資料數列的樞紐格式，包含有 1. 資料數列中文字格式，2. 資料標籤格式。
		/// </summary>
		public static void WritePivotFormats(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ShapeList toWrite)
		{
			// The wrapper is always written, even when Entries is empty. Null entries are skipped
			// without leaving a gap, so entries [a, null, b] give two pivotFmt children. Each
			// child always takes prefix c in the chart namespace, whatever prefix the wrapper was
			// given.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			for (int i = 0; i < toWrite.Entries.Count; i++)
			{
				if (toWrite.Entries[i] != null)
				{
					WritePivotFormat(sw, "c", "pivotFmt", ChartNamespace, toWrite.Entries[i]);
				}
			}
			sw.WriteEndElement();
		}

		public static void WriteLegendPosition(System.Xml.XmlWriter sw, string prefix, string localName, string ns, FormatRef toWrite)
		{
			// val is always written, from ToString on Value. If Value is an enum, this yields the
			// member name, so the member names must match the attribute text the file format
			// expects.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			sw.WriteAttributeString("val", toWrite.Value.ToString());
			sw.WriteEndElement();
		}

		/// <summary>
		/// 圖例條目資料。
		/// </summary>
		public static void WriteLegendEntry(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ShapeLink toWrite)
		{
			// The children come out as idx, delete, txPr and extLst, each optional. An entry with
			// every field null still yields an empty legendEntry element.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Model != null)
			{
				WriteSignedIntValue(sw, "c", "idx", ChartNamespace, toWrite.Model);
			}
			if (toWrite.Owner != null)
			{
				WriteBoolValue(sw, "c", "delete", ChartNamespace, toWrite.Owner);
			}
			if (toWrite.Style != null)
			{
				WriteTextBody(sw, "c", "txPr", ChartNamespace, toWrite.Style, null);
			}
			if (toWrite.Fill != null)
			{
				WriteExtensionList(sw, "c", "extLst", ChartNamespace, toWrite.Fill);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 包含統一格式化選項，適用於一般圖圖例。
		/// </summary>
		public static void WriteLegend(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ShapeOptions toWrite)
		{
			// legendPos comes first, then one legendEntry for each non-null item in Links in list
			// order, then layout, overlay, spPr, txPr and extLst. The chart schema defines these
			// children as a sequence, so keep the blocks in this order when adding or moving one.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Size != null)
			{
				WriteLegendPosition(sw, "c", "legendPos", ChartNamespace, toWrite.Size);
			}
			for (int i = 0; i < toWrite.Links.Count; i++)
			{
				if (toWrite.Links[i] != null)
				{
					WriteLegendEntry(sw, "c", "legendEntry", ChartNamespace, toWrite.Links[i]);
				}
			}
			if (toWrite.Font != null)
			{
				WriteLayout(sw, "c", "layout", ChartNamespace, toWrite.Font);
			}
			if (toWrite.Owner != null)
			{
				WriteBoolValue(sw, "c", "overlay", ChartNamespace, toWrite.Owner);
			}
			if (toWrite.Frame != null)
			{
				WriteShapeProperties(sw, "c", "spPr", ChartNamespace, toWrite.Frame, null, false);
			}
			if (toWrite.Style != null)
			{
				WriteTextBody(sw, "c", "txPr", ChartNamespace, toWrite.Style, null);
			}
			if (toWrite.Fill != null)
			{
				WriteExtensionList(sw, "c", "extLst", ChartNamespace, toWrite.Fill);
			}
			sw.WriteEndElement();
		}

		public static void WriteDisplayBlanksAs(System.Xml.XmlWriter sw, string prefix, string localName, string ns, SizeOption toWrite)
		{
			// val is left out when it equals BlankCellsDisplay.zero, because zero is the schema
			// default and a reader treats an empty dispBlanksAs the same as val="zero". Any other
			// value, such as gap, is written under its enum member name.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Value != BlankCellsDisplay.zero)
			{
				sw.WriteAttributeString("val", toWrite.Value.ToString());
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 圖表。
		/// </summary>
		public static void WriteChart(System.Xml.XmlWriter sw, string prefix, string localName, string ns, DrawingModel toWrite)
		{
			// The title, autoTitleDeleted, pivot formats, 3-D view, floor, side wall, back wall,
			// plot area, legend, plotVisOnly, dispBlanksAs, showDLblsOverMax and extLst are
			// written in this sequence, each skipped when its field is null. floor, sideWall and
			// backWall share one writer and differ only in element name and source field (Fill,
			// Line, Shadow).
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Layout != null)
			{
				WriteTitle(sw, "c", "title", ChartNamespace, toWrite.Layout);
			}
			if (toWrite.Owner != null)
			{
				WriteBoolValue(sw, "c", "autoTitleDeleted", ChartNamespace, toWrite.Owner);
			}
			// Unlike WritePivotFormats, this leaves the pivotFmts wrapper out entirely when Shapes
			// is empty. A list that holds only null entries still yields an empty wrapper.
			if (toWrite.Shapes.Count > 0)
			{
				// A null namespace with prefix c makes the writer look the prefix up among the
				// namespaces in scope. This relies on c already being bound by an enclosing
				// element, such as the chartSpace root.
				sw.WriteStartElement("c", "pivotFmts", null);
				for (int i = 0; i < toWrite.Shapes.Count; i++)
				{
					if (toWrite.Shapes[i] != null)
					{
						WritePivotFormat(sw, "c", "pivotFmt", ChartNamespace, toWrite.Shapes[i]);
					}
				}
				sw.WriteEndElement();
			}
			if (toWrite.Border != null)
			{
				WriteView3D(sw, "c", "view3D", ChartNamespace, toWrite.Border);
			}
			if (toWrite.Fill != null)
			{
				WriteSurfaceSeriesFormat(sw, "c", "floor", ChartNamespace, toWrite.Fill);
			}
			if (toWrite.Line != null)
			{
				WriteSurfaceSeriesFormat(sw, "c", "sideWall", ChartNamespace, toWrite.Line);
			}
			if (toWrite.Shadow != null)
			{
				WriteSurfaceSeriesFormat(sw, "c", "backWall", ChartNamespace, toWrite.Shadow);
			}
			if (toWrite.Container != null)
			{
				WritePlotArea(sw, "c", "plotArea", ChartNamespace, toWrite.Container);
			}
			if (toWrite.Options != null)
			{
				WriteLegend(sw, "c", "legend", ChartNamespace, toWrite.Options);
			}
			if (toWrite.Theme != null)
			{
				WriteBoolValue(sw, "c", "plotVisOnly", ChartNamespace, toWrite.Theme);
			}
			if (toWrite.Size != null)
			{
				WriteDisplayBlanksAs(sw, "c", "dispBlanksAs", ChartNamespace, toWrite.Size);
			}
			if (toWrite.Background != null)
			{
				WriteBoolValue(sw, "c", "showDLblsOverMax", ChartNamespace, toWrite.Background);
			}
			if (toWrite.Effects != null)
			{
				WriteExtensionList(sw, "c", "extLst", ChartNamespace, toWrite.Effects);
			}
			sw.WriteEndElement();
		}

		public static void WriteChartStyle(System.Xml.XmlWriter sw, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions toWrite)
		{
			// val is always written from Flags. There is no default check, so every call emits the
			// attribute.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			sw.WriteAttributeString("val", toWrite.Flags.ToString(InvariantFormats.e));
			sw.WriteEndElement();
		}

		/// <summary>
		/// 包含有與連線至這份圖表有關的資料。
		/// </summary>
		public static void WritePivotSource(System.Xml.XmlWriter sw, string prefix, string localName, string ns, TextModel toWrite)
		{
			// name comes first, then fmtId, then one extLst for each non-null item in Runs. Each
			// item produces its own extLst element, so a list with two entries writes two extLst
			// siblings.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Text != null)
			{
				sw.WriteElementString("name", ChartNamespace, toWrite.Text);
			}
			if (toWrite.Font != null)
			{
				WriteSignedIntValue(sw, "c", "fmtId", ChartNamespace, toWrite.Font);
			}
			for (int i = 0; i < toWrite.Runs.Count; i++)
			{
				if (toWrite.Runs[i] != null)
				{
					WriteExtensionList(sw, "c", "extLst", ChartNamespace, toWrite.Runs[i]);
				}
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 保護圖表。  1.禁止修改圖表檔(chartObject)  2.禁止修改內嵌的資料(data)  3.禁止修改圖表格式(formatting)
		/// </summary>
		public static void WriteProtection(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ColorSet toWrite)
		{
			// Each of the five flags (chartObject, data, formatting, selection and userInterface)
			// is written only when present. With all five null, the element is written empty.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Primary != null)
			{
				WriteBoolValue(sw, "c", "chartObject", ChartNamespace, toWrite.Primary);
			}
			if (toWrite.Secondary != null)
			{
				WriteBoolValue(sw, "c", "data", ChartNamespace, toWrite.Secondary);
			}
			if (toWrite.Tertiary != null)
			{
				WriteBoolValue(sw, "c", "formatting", ChartNamespace, toWrite.Tertiary);
			}
			if (toWrite.Quaternary != null)
			{
				WriteBoolValue(sw, "c", "selection", ChartNamespace, toWrite.Quaternary);
			}
			if (toWrite.Background != null)
			{
				WriteBoolValue(sw, "c", "userInterface", ChartNamespace, toWrite.Background);
			}
			sw.WriteEndElement();
		}

		public static void WriteHeaderFooter(System.Xml.XmlWriter sw, string prefix, string localName, string ns, PrintSettings toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			// alignWithMargins defaults to true, so it is written only when ShowGridlines is
			// false, and the ternary then always yields "0". The next two flags default to false
			// and are written only as "1". For example, ShowGridlines false, ShowHeaders true and
			// ShowFormulas false give alignWithMargins="0" differentOddEven="1".
			if (toWrite.ShowGridlines == false)
			{
				sw.WriteAttributeString("alignWithMargins", toWrite.ShowGridlines ? "1" : "0");
			}
			if (toWrite.ShowHeaders != false)
			{
				sw.WriteAttributeString("differentOddEven", toWrite.ShowHeaders ? "1" : "0");
			}
			if (toWrite.ShowFormulas != false)
			{
				sw.WriteAttributeString("differentFirst", toWrite.ShowFormulas ? "1" : "0");
			}
			// The attributes above must stay ahead of these child strings, because XmlWriter
			// cannot add attributes once content has started. The six strings follow the schema
			// order: odd, even, then first-page header and footer. A null field leaves its element
			// out.
			if (toWrite.Header != null)
			{
				sw.WriteElementString("oddHeader", ChartNamespace, toWrite.Header);
			}
			if (toWrite.Footer != null)
			{
				sw.WriteElementString("oddFooter", ChartNamespace, toWrite.Footer);
			}
			if (toWrite.Prefix != null)
			{
				sw.WriteElementString("evenHeader", ChartNamespace, toWrite.Prefix);
			}
			if (toWrite.Suffix != null)
			{
				sw.WriteElementString("evenFooter", ChartNamespace, toWrite.Suffix);
			}
			if (toWrite.Label != null)
			{
				sw.WriteElementString("firstHeader", ChartNamespace, toWrite.Label);
			}
			if (toWrite.Caption != null)
			{
				sw.WriteElementString("firstFooter", ChartNamespace, toWrite.Caption);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 包含圖表頁面的邊界設定。
		/// </summary>
		public static void WritePageMargins(System.Xml.XmlWriter sw, string prefix, string localName, string ns, Margins2 toWrite)
		{
			// All six attributes are always written with no default check, so a zero margin still
			// appears as an explicit value.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			sw.WriteAttributeString("l", toWrite.Top.ToString(InvariantFormats.e));
			sw.WriteAttributeString("r", toWrite.Bottom.ToString(InvariantFormats.e));
			sw.WriteAttributeString("t", toWrite.Left.ToString(InvariantFormats.e));
			sw.WriteAttributeString("b", toWrite.Right.ToString(InvariantFormats.e));
			sw.WriteAttributeString("header", toWrite.HeaderMargin.ToString(InvariantFormats.e));
			sw.WriteAttributeString("footer", toWrite.FooterMargin.ToString(InvariantFormats.e));
			sw.WriteEndElement();
		}

		/// <summary>
		/// 連結圖表到儲存在另一個檔案中的圖表資料。 如果自動更新為true建立文件的應用程式可以自動做更新動作。
		/// </summary>
		public static void WriteExternalData(System.Xml.XmlWriter sw, string prefix, string localName, string ns, DataLabel toWrite)
		{
			// The id attribute goes out before the autoUpdate child, because XmlWriter cannot
			// write an attribute after an element's content has begun.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Text != null)
			{
				sw.WriteAttributeString("id", toWrite.Text);
			}
			if (toWrite.Owner != null)
			{
				WriteBoolValue(sw, "c", "autoUpdate", ChartNamespace, toWrite.Owner);
			}
			sw.WriteEndElement();
		}

		public static void WritePageSetup(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ViewSettings toWrite)
		{
			// Each attribute is compared with its schema default and left out when equal: 1 for
			// paperSize, firstPageNumber and copies, 600 for both DPI values, false for the three
			// flags, and zero for orientation. For example, PageWidth 300 and PageHeight 600 write
			// horizontalDpi="300" and no verticalDpi.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Scale != 1U)	// uint
			{
				sw.WriteAttributeString("paperSize", toWrite.Scale.ToString(InvariantFormats.e));
			}

			if (toWrite.Zoom != 1U)
			{
				sw.WriteAttributeString("firstPageNumber", toWrite.Zoom.ToString(InvariantFormats.e));
			}

			// Casting to int compares the enum's underlying value, so only the member whose value
			// is 0 is skipped.
			if ((int)toWrite.ViewMode != 0)
			{
				sw.WriteAttributeString("orientation", toWrite.ViewMode.ToString());// 不是原數字
			}

			if (toWrite.ShowGrid != false)
			{
				sw.WriteAttributeString("blackAndWhite", toWrite.ShowGrid ? "1" : "0");
			}

			if (toWrite.ShowRuler != false)
			{
				sw.WriteAttributeString("draft", toWrite.ShowRuler ? "1" : "0");
			}

			if (toWrite.ShowHeadings != false)
			{
				sw.WriteAttributeString("useFirstPageNumber", toWrite.ShowHeadings ? "1" : "0");
			}

			if (toWrite.PageWidth != 600)
			{
				sw.WriteAttributeString("horizontalDpi", toWrite.PageWidth.ToString(InvariantFormats.e));
			}

			if (toWrite.PageHeight != 600)
			{
				sw.WriteAttributeString("verticalDpi", toWrite.PageHeight.ToString(InvariantFormats.e));
			}

			if (toWrite.PrintScale != 1U)
			{
				sw.WriteAttributeString("copies", toWrite.PrintScale.ToString(InvariantFormats.e));
			}

			sw.WriteEndElement();
		}

		/// <summary>
		/// 用來做為圖表列印。
		/// </summary>
		public static void WritePrintSettings(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ExportOptions toWrite)
		{
			// All four children reuse the prefix and namespace passed in, not a fixed c prefix, so
			// they land in whatever namespace the caller gives printSettings. legacyDrawingHF is
			// written through WriteIdElement from Stroke.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);

			if (toWrite.Print != null)
			{
				WriteHeaderFooter(sw, prefix, "headerFooter", ns, toWrite.Print);
			}

			if (toWrite.Margins != null)
			{
				WritePageMargins(sw, prefix, "pageMargins", ns, toWrite.Margins);
			}

			if (toWrite.View != null)
			{
				WritePageSetup(sw, prefix, "pageSetup", ns, toWrite.View);
			}

			if (toWrite.Stroke != null)
			{
				WriteIdElement(sw, prefix, "legacyDrawingHF", ns, toWrite.Stroke);
			}

			sw.WriteEndElement();
		}

		public static void WriteChartSpace(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ChartPartModel toWrite)
		{
			// The c prefix is bound by this start element itself, and the prefix and namespace
			// parameters are ignored here. The a and r prefixes are always declared on the root.
			// Later helpers that pass a null namespace depend on these bindings.
			sw.WriteStartElement("c", localName, ChartNamespace);
			sw.WriteAttributeString("xmlns", "a", null, DrawingMlNamespace);
			sw.WriteAttributeString("xmlns", "r", null, RelationshipNamespace);

			// mc and c14 are declared only when Label holds raw markup. WriteRaw copies that text
			// without parsing it, so the writer binds none of the prefixes it uses. They must
			// therefore be declared on the root, before any child element, so that they resolve.
			if (toWrite.Label != null)
			{
				sw.WriteAttributeString("xmlns", "mc", null, MarkupCompatibilityNamespace);
				sw.WriteAttributeString("xmlns", "c14", null, Chart14Namespace);
			}

			if (toWrite.TitleModel != null)
			{
				WriteBoolValue(sw, "c", "date1904", ChartNamespace, toWrite.TitleModel);
			}

			if (toWrite.Legend != null)
			{
				WriteStringValue(sw, "c", "lang", ChartNamespace, toWrite.Legend);
			}

			if (toWrite.Caption != null)
			{
				WriteBoolValue(sw, "c", "roundedCorners", ChartNamespace, toWrite.Caption);
			}

			if (toWrite.ChartArea != null)
			{
				WriteChartStyle(sw, "c", "style", ChartNamespace, toWrite.ChartArea);
			}

			if (toWrite.Label != null)
			{
				// Label is inserted as is between style and clrMapOvr. The writer neither escapes
				// nor checks it, so it must be well-formed XML by itself.
				sw.WriteRaw(toWrite.Label);
			}

			if (toWrite.AxisSet != null)
			{
				// clrMapOvr is written with prefix a in the DrawingML namespace. It is the only
				// writer-built child of chartSpace that is not in the chart namespace.
				WriteColorMapOverride(sw, "a", "clrMapOvr", DrawingMlNamespace, toWrite.AxisSet);
			}

			if (toWrite.DataTable != null)
			{
				WritePivotSource(sw, "c", "pivotSource", ChartNamespace, toWrite.DataTable);
			}

			if (toWrite.GridlineSet != null)
			{
				WriteProtection(sw, "c", "protection", ChartNamespace, toWrite.GridlineSet);
			}

			// The remaining children follow the chart schema sequence: chart, spPr, txPr,
			// externalData, printSettings, userShapes, extLst. Moving a block changes the element
			// order in the output.
			if (toWrite.Background != null)
			{
				WriteChart(sw, "c", "chart", ChartNamespace, toWrite.Background);
			}

			if (toWrite.Fill != null)
			{
				WriteShapeProperties(sw, "c", "spPr", ChartNamespace, toWrite.Fill, null, false);
			}

			if (toWrite.Effects != null)
			{
				WriteTextBody(sw, "c", "txPr", ChartNamespace, toWrite.Effects, null);
			}

			if (toWrite.Layout != null)
			{
				WriteExternalData(sw, "c", "externalData", ChartNamespace, toWrite.Layout);
			}

			if (toWrite.Theme != null)
			{
				WritePrintSettings(sw, "c", "printSettings", ChartNamespace, toWrite.Theme);
			}

			if (toWrite.Text != null)
			{
				WriteUserShapes(sw, "c", "userShapes", ChartNamespace, toWrite.Text);
			}

			if (toWrite.Transform != null)
			{
				WriteExtensionList(sw, "c", "extLst", ChartNamespace, toWrite.Transform);
			}

			sw.WriteEndElement();
		}

		/// <summary>
		/// 圖表額外功能屬性
		/// </summary>
		public static void WriteExtensionList(System.Xml.XmlWriter sw, string prefix, string localName, string ns, SeriesCollection toWrite)
		{
			// Writes one ext element for each non-null entry in Series, in list order. An empty
			// list yields an empty extLst.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			for (int i = 0; i < toWrite.Series.Count; i++)
			{
				if (toWrite.Series[i] != null)
				{
					WriteExtension(sw, "c", "ext", ChartNamespace, toWrite.Series[i]);
				}
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 圖表額外功能屬性
		/// </summary>
		public static void WriteExtension(System.Xml.XmlWriter sw, string prefix, string localName, string ns, Series toWrite)
		{
			// The null namespace takes c from scope. c15 is declared on each ext element, so its
			// c15 children resolve without a declaration on the root. uri has to be written before
			// the first child, because attributes cannot follow content.
			sw.WriteStartElement("c", localName, null);
			sw.WriteAttributeString("xmlns", "c15", null, Chart15Namespace);
			if (toWrite.Name != null)
			{
				sw.WriteAttributeString("uri", toWrite.Name);
			}
			if (toWrite.Identity != null)
			{
				WriteLayout(sw, "c15", "layout", Chart15Namespace, toWrite.Identity);
			}
			if (toWrite.Points != null)
			{
				WriteDataLabelFieldTable(sw, "c15", "dlblFieldTable", Chart15Namespace, toWrite.Points);
			}
			if (toWrite.Format != null)
			{
				WriteBoolValue(sw, "c15", "showDataLabelsRange", Chart15Namespace, toWrite.Format);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 圖表額外功能屬性
		/// </summary>
		public static void WriteDataLabelExtensionList(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ExtensionList2 toWrite)
		{
			// Same shape as WriteExtensionList, but it walks ExtensionItem entries and writes each
			// through WriteDataLabelExtension.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			for (int i = 0; i < toWrite.Extensions.Count; i++)
			{
				if (toWrite.Extensions[i] != null)
				{
					WriteDataLabelExtension(sw, "c", "ext", ChartNamespace, toWrite.Extensions[i]);
				}
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 圖表額外功能屬性
		/// </summary>
		public static void WriteDataLabelExtension(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ExtensionItem toWrite)
		{
			// Like WriteExtension, this binds c15 locally. The children come out as layout,
			// showLeaderLines, showDataLabelsRange, leaderLines and spPr, each optional.
			sw.WriteStartElement("c", localName, null);
			sw.WriteAttributeString("xmlns", "c15", null, Chart15Namespace);
			if (toWrite.Uri != null)
			{
				sw.WriteAttributeString("uri", toWrite.Uri);
			}
			if (toWrite.Reference != null)
			{
				WriteLayout(sw, "c15", "layout", Chart15Namespace, toWrite.Reference);
			}
			if (toWrite.Content != null)
			{
				WriteBoolValue(sw, "c15", "showLeaderLines", Chart15Namespace, toWrite.Content);
			}
			if (toWrite.Body != null)
			{
				WriteBoolValue(sw, "c15", "showDataLabelsRange", Chart15Namespace, toWrite.Body);
			}
			if (toWrite.Options != null)
			{
				WriteChartLines(sw, "c15", "leaderLines", Chart15Namespace, toWrite.Options);
			}
			if (toWrite.ItemFill != null)
			{
				WriteShapeProperties(sw, "c15", "spPr", Chart15Namespace, toWrite.ItemFill, null, false);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 將檔案用戶化。包含一個參考和，圖表檔與檔案本身的相對關係。
		/// </summary>
		public static void WriteUserShapes(System.Xml.XmlWriter sw, string prefix, string localName, string ns, RichText toWrite)
		{
			// Only the id attribute is written, and only when Text is non-null. A null Text gives
			// an empty userShapes element.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Text != null)
			{
				sw.WriteAttributeString("id", toWrite.Text);
			}
			sw.WriteEndElement();
		}

		public static void WriteChart14ShapeProperties(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ReferenceHolder toWrite)
		{
			// The wrapper takes the caller's prefix and namespace. The single optional child is
			// always a c14 spPr.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Reference != null)
			{
				WriteShapeProperties(sw, "c14", "spPr", Chart14Namespace, toWrite.Reference, null, false);
			}
			sw.WriteEndElement();
		}

		public static void WriteColorMapOverride(System.Xml.XmlWriter sw, string prefix, string localName, string ns, AxisSet toWrite)
		{
			// All twelve slots are always written, each from ToString on its matching field, with
			// no default check. The optional extLst uses the five-argument overload with a
			// trailing null, under prefix a in the DrawingML namespace.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			sw.WriteAttributeString("bg1", toWrite.XAxis.ToString());
			sw.WriteAttributeString("tx1", toWrite.YAxis.ToString());
			sw.WriteAttributeString("bg2", toWrite.ZAxis.ToString());
			sw.WriteAttributeString("tx2", toWrite.SecondaryXAxis.ToString());
			sw.WriteAttributeString("accent1", toWrite.SecondaryYAxis.ToString());
			sw.WriteAttributeString("accent2", toWrite.CategoryAxis.ToString());
			sw.WriteAttributeString("accent3", toWrite.ValueAxis.ToString());
			sw.WriteAttributeString("accent4", toWrite.SeriesAxis.ToString());
			sw.WriteAttributeString("accent5", toWrite.MajorGridlines.ToString());
			sw.WriteAttributeString("accent6", toWrite.MinorGridlines.ToString());
			sw.WriteAttributeString("hlink", toWrite.TitleAxis.ToString());
			sw.WriteAttributeString("folHlink", toWrite.DisplayUnits.ToString());
			if (toWrite.Scaling != null)
			{
				WriteExtensionList(sw, "a", "extLst", DrawingMlNamespace, toWrite.Scaling, null);
			}
			sw.WriteEndElement();
		}

		public static void WriteDataPointSqref(System.Xml.XmlWriter sw, string prefix, string localName, string ns, AxisTitleText toWrite)
		{
			// The three sqref writers differ only in the model type they accept. Each writes one
			// c15 sqref child from Text.ToString() when Text is set, and otherwise an empty
			// element.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Text != null)
			{
				sw.WriteElementString("sqref", Chart15Namespace, toWrite.Text.ToString());
			}
			sw.WriteEndElement();
		}

		public static void WriteSeriesSqref(System.Xml.XmlWriter sw, string prefix, string localName, string ns, LegendEntryText toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Text != null)
			{
				sw.WriteElementString("sqref", Chart15Namespace, toWrite.Text.ToString());
			}
			sw.WriteEndElement();
		}

		public static void WriteRangeSqref(System.Xml.XmlWriter sw, string prefix, string localName, string ns, DataLabelText toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Text != null)
			{
				sw.WriteElementString("sqref", Chart15Namespace, toWrite.Text.ToString());
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 內含每個數列文字數列。
		/// </summary>
		public static void WriteTitleText(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ShapeReference toWrite)
		{
			// Wraps at most one tx child built by WriteSeriesText. A null Target leaves the
			// wrapper empty.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Target != null)
			{
				WriteSeriesText(sw, "c", "tx", ChartNamespace, toWrite.Target);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 內含每個數列的 Category 數列。
		/// </summary>
		public static void WriteCategories(System.Xml.XmlWriter sw, string prefix, string localName, string ns, OptionsWrapper toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Options != null)
			{
				WriteCategorySource(sw, "c", "cat", ChartNamespace, toWrite.Options);
			}
			sw.WriteEndElement();
		}

		public static void WriteBarChartSeries(System.Xml.XmlWriter sw, string prefix, string localName, string ns, AxisBinding toWrite)
		{
			// Each chart-series wrapper from here through WriteBubbleChartSeries opens the
			// caller's element and writes at most one ser child, through the series writer it
			// calls. Check that called writer to see which series model is serialized. A null
			// inner field yields an empty wrapper.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Binding != null)
			{
				WriteBarSeries(sw, "c", "ser", ChartNamespace, toWrite.Binding);
			}
			sw.WriteEndElement();
		}

		public static void WriteLineChartSeries(System.Xml.XmlWriter sw, string prefix, string localName, string ns, MarkerOptions toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Marker != null)
			{
				WriteLineSeries(sw, "c", "ser", ChartNamespace, toWrite.Marker);
			}
			sw.WriteEndElement();
		}

		public static void WriteAreaChartSeries(System.Xml.XmlWriter sw, string prefix, string localName, string ns, DataPointOptions toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Point != null)
			{
				WriteScatterSeries(sw, "c", "ser", ChartNamespace, toWrite.Point);
			}
			sw.WriteEndElement();
		}

		public static void WritePieChartSeries(System.Xml.XmlWriter sw, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.LabelOptions toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Label != null)
			{
				WriteAreaSeries(sw, "c", "ser", ChartNamespace, toWrite.Label);
			}
			sw.WriteEndElement();
		}

		public static void WriteDoughnutChartSeries(System.Xml.XmlWriter sw, string prefix, string localName, string ns, TrendlineOptions toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Trendline != null)
			{
				WritePieSeries(sw, "c", "ser", ChartNamespace, toWrite.Trendline);
			}
			sw.WriteEndElement();
		}

		public static void WriteRadarChartSeries(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ErrorBarOptions toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.ErrorBar != null)
			{
				WriteBubbleSeries(sw, "c", "ser", ChartNamespace, toWrite.ErrorBar);
			}
			sw.WriteEndElement();
		}

		public static void WriteScatterChartSeries(System.Xml.XmlWriter sw, string prefix, string localName, string ns, DropLineOptions toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.DropLine != null)
			{
				WriteRadarSeries(sw, "c", "ser", ChartNamespace, toWrite.DropLine);
			}
			sw.WriteEndElement();
		}

		public static void WriteBubbleChartSeries(System.Xml.XmlWriter sw, string prefix, string localName, string ns, SeriesLinesOptions toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.SeriesLines != null)
			{
				WriteSurfaceSeries(sw, "c", "ser", ChartNamespace, toWrite.SeriesLines);
			}
			sw.WriteEndElement();
		}

		public static void WriteDataLabelRange(System.Xml.XmlWriter sw, string prefix, string localName, string ns, FormulaHolder toWrite)
		{
			// f comes before dlblRangeCache, and both sit in the c15 namespace.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Formula != null)
			{
				sw.WriteElementString("f", Chart15Namespace, toWrite.Formula);
			}
			if (toWrite.FormulaSettings != null)
			{
				WriteStringCache(sw, "c15", "dlblRangeCache", Chart15Namespace, toWrite.FormulaSettings);
			}
			sw.WriteEndElement();
		}

		public static void WriteCategoryFilterException(System.Xml.XmlWriter sw, string prefix, string localName, string ns, SeriesStyle toWrite, FormatEntry auxDataHandler)
		{
			// auxDataHandler is forwarded only to WriteShapeProperties. spPr takes prefix a in the
			// DrawingML namespace, sqref uses c15, and the other children use c. The children come
			// out as sqref, spPr, explosion, invertIfNegative, bubble3D, marker, dLbl.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Name != null)
			{
				sw.WriteElementString("sqref", Chart15Namespace, toWrite.Name.ToString());
			}
			if (toWrite.Fill != null)
			{
				WriteShapeProperties(sw, "a", "spPr", DrawingMlNamespace, toWrite.Fill, auxDataHandler, false);
			}
			if (toWrite.Axis != null)
			{
				WriteSignedIntValue(sw, "c", "explosion", ChartNamespace, toWrite.Axis);
			}
			if (toWrite.Format != null)
			{
				WriteBoolValue(sw, "c", "invertIfNegative", ChartNamespace, toWrite.Format);
			}
			if (toWrite.Outline != null)
			{
				WriteBoolValue(sw, "c", "bubble3D", ChartNamespace, toWrite.Outline);
			}
			if (toWrite.StyleLayout != null)
			{
				WriteMarker(sw, "c", "marker", ChartNamespace, toWrite.StyleLayout);
			}
			if (toWrite.StyleEffects != null)
			{
				WriteDataLabel(sw, "c", "dLbl", ChartNamespace, toWrite.StyleEffects);
			}
			sw.WriteEndElement();
		}

		public static void WriteCategoryFilterExceptions(System.Xml.XmlWriter sw, string prefix, string localName, string ns, SeriesStyleList toWrite, FormatEntry auxDataHandler)
		{
			// Each non-null SeriesStyle becomes one c15 categoryFilterException, and all of them
			// share the same auxDataHandler.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			for (int i = 0; i < toWrite.SeriesStyles.Count; i++)
			{
				if (toWrite.SeriesStyles[i] != null)
				{
					WriteCategoryFilterException(sw, "c15", "categoryFilterException", Chart15Namespace, toWrite.SeriesStyles[i], auxDataHandler);
				}
			}
			sw.WriteEndElement();
		}

		public static void WriteDataLabelFieldEntry(System.Xml.XmlWriter sw, string prefix, string localName, string ns, DataPointReference toWrite)
		{
			// txfldGUID, f and the cache are written in that order. txfldGUID takes its text from
			// SheetName, and f takes its text from Address.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.SheetName != null)
			{
				sw.WriteElementString("txfldGUID", Chart15Namespace, toWrite.SheetName);
			}
			if (toWrite.Address != null)
			{
				sw.WriteElementString("f", Chart15Namespace, toWrite.Address);
			}
			if (toWrite.Cache != null)
			{
				WriteStringCache(sw, "c15", "dlblFieldTableCache", Chart15Namespace, toWrite.Cache);
			}
			sw.WriteEndElement();
		}

		public static void WriteDataLabelFieldTable(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ReferenceList toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			// Writes one dlblFTEntry for each non-null reference, in list order.
			for (int i = 0; i < toWrite.References.Count; i++)
			{
				if (toWrite.References[i] != null)
				{
					WriteDataLabelFieldEntry(sw, "c15", "dlblFTEntry", Chart15Namespace, toWrite.References[i]);
				}
			}
			sw.WriteEndElement();
		}

		public static void WriteGraphicFrame(System.Xml.XmlWriter sw, string prefix, string localName, string ns, ChartSeriesOptions toWrite, FormatEntry auxDataHandler)
		{
			// macro and fPublished are attributes, so they must come before nvGraphicFramePr and
			// xfrm. fPublished is written only when IsHidden is true, so it always appears as "1".
			// A false IsHidden leaves the reader's default in effect.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Name != null)
			{
				sw.WriteAttributeString("macro", toWrite.Name);
			}
			if (toWrite.IsHidden != false)
			{
				sw.WriteAttributeString("fPublished", toWrite.IsHidden ? "1" : "0");
			}
			if (toWrite.Title != null)
			{
				WriteNonVisualGraphicFrameProperties(sw, "cdr", "nvGraphicFramePr", ChartDrawingNamespace, toWrite.Title, auxDataHandler);
			}
			if (toWrite.Fill != null)
			{
				WriteTransform2D(sw, "a", "xfrm", DrawingMlNamespace, toWrite.Fill);
			}
			sw.WriteEndElement();
		}

		public static void WriteNonVisualGraphicFrameProperties(System.Xml.XmlWriter sw, string prefix, string localName, string ns, StrokeFormat toWrite, FormatEntry auxDataHandler)
		{
			// auxDataHandler is forwarded to both children, and cNvPr also receives a trailing
			// null.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Stroke != null)
			{
				WriteNonVisualDrawingProps(sw, "a", "cNvPr", DrawingMlNamespace, toWrite.Stroke, auxDataHandler, null);
			}
			if (toWrite.Shadow != null)
			{
				WriteGraphicFrameProps(sw, "a", "cNvGraphicFramePr", DrawingMlNamespace, toWrite.Shadow, auxDataHandler);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 包含有錨定圖表在大小與位置上的資訊。
		/// </summary>
		public static void WriteOffset(System.Xml.XmlWriter sw, string prefix, string localName, string ns, Dimensions toWrite)
		{
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			// Both coordinates are always written as child elements, not attributes, in the chart
			// drawing namespace.
			sw.WriteElementString("x", ChartDrawingNamespace, toWrite.Width.ToString(InvariantFormats.e));
			sw.WriteElementString("y", ChartDrawingNamespace, toWrite.Height.ToString(InvariantFormats.e));
			sw.WriteEndElement();
		}

		/// <summary>
		/// 包含有錨定圖表在大小比例與位置上的資訊。
		/// </summary>
		public static void WriteRelSizeAnchor(System.Xml.XmlWriter sw, string prefix, string localName, string ns, RangeSegment toWrite)
		{
			// from and to come first, then each shape kind that is set (sp, grpSp, graphicFrame,
			// cxnSp, pic), in that order. Each check is independent, so more than one shape can be
			// written into the same anchor.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Geometry != null)
			{
				WriteOffset(sw, "cdr", "from", ChartDrawingNamespace, toWrite.Geometry);
			}
			if (toWrite.Connector != null)
			{
				WriteOffset(sw, "cdr", "to", ChartDrawingNamespace, toWrite.Connector);
			}
			if (toWrite.Definition != null)
			{
				WriteChartDrawingShape(sw, "cdr", "sp", ChartDrawingNamespace, toWrite.Definition, null);
			}
			if (toWrite.Group != null)
			{
				WriteGroup(sw, "cdr", "grpSp", ChartDrawingNamespace, toWrite.Group, null);
			}
			// These checks read Geometry and Connector through the AnchoredShape type, apart from
			// the from and to checks above, and pass them to the graphic frame and connector
			// writers.
			if (((AnchoredShape)toWrite).Geometry != null)
			{
				WriteChartDrawingGraphicFrame(sw, "cdr", "graphicFrame", ChartDrawingNamespace, ((AnchoredShape)toWrite).Geometry, null);
			}
			if (((AnchoredShape)toWrite).Connector != null)
			{
				WriteChartDrawingConnector(sw, "cdr", "cxnSp", ChartDrawingNamespace, ((AnchoredShape)toWrite).Connector, null);
			}
			if (toWrite.Chart != null)
			{
				WriteChartDrawingPicture(sw, "cdr", "pic", ChartDrawingNamespace, toWrite.Chart, null);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 包含有錨定圖表在大小以及位置上的資訊。
		/// </summary>
		public static void WriteAbsSizeAnchor(System.Xml.XmlWriter sw, string prefix, string localName, string ns, SizedSegment toWrite)
		{
			// Same layout as WriteRelSizeAnchor, except that the size is an a:ext extent instead
			// of a to offset. Most shapes go through spreadsheet drawing writers under xdr, while
			// graphicFrame keeps the cdr prefix.
			WriteStartElementWithNamespace(sw, prefix, localName, ns);
			if (toWrite.Group != null)
			{
				WriteOffset(sw, "cdr", "from", ChartDrawingNamespace, toWrite.Group);
			}
			if (toWrite.Connector != null)
			{
				WriteExtent(sw, "a", "ext", DrawingMlNamespace, toWrite.Connector);
			}
			if (toWrite.Definition != null)
			{
				WriteShape(sw, "xdr", "sp", SpreadsheetDrawingNamespace, toWrite.Definition, null, false);
			}
			if (((AnchoredShape)toWrite).Group != null)
			{
				WriteGroup(sw, "xdr", "grpSp", SpreadsheetDrawingNamespace, ((AnchoredShape)toWrite).Group, null);
			}
			if (toWrite.Geometry != null)
			{
				WriteSpreadsheetGraphicFrame(sw, "cdr", "graphicFrame", ChartDrawingNamespace, toWrite.Geometry, null, false);
			}
			if (((AnchoredShape)toWrite).Connector != null)
			{
				WriteSpreadsheetConnector(sw, "xdr", "cxnSp", SpreadsheetDrawingNamespace, ((AnchoredShape)toWrite).Connector, null);
			}
			if (toWrite.Chart != null)
			{
				WriteSpreadsheetPicture(sw, "xdr", "pic", SpreadsheetDrawingNamespace, toWrite.Chart, null);
			}
			sw.WriteEndElement();
		}

		/// <summary>
		/// 包含有錨定圖表在大小比例，以及大小以及位置上的資訊。
		/// </summary>
		public static void WriteDrawing(System.Xml.XmlWriter sw, string prefix, string localName, string ns, SegmentCollection toWrite)
		{
			// The root opens with prefix c in the chart namespace and ignores the prefix and
			// namespace passed in. Every relSizeAnchor is written before any absSizeAnchor, so the
			// two kinds are never interleaved in the output.
			sw.WriteStartElement("c", localName, ChartNamespace);
			for (int i = 0; i < toWrite.RangeSegments.Count; i++)
			{
				if (toWrite.RangeSegments[i] != null)
				{
					WriteRelSizeAnchor(sw, "cdr", "relSizeAnchor", ChartDrawingNamespace, toWrite.RangeSegments[i]);
				}
			}
			for (int i = 0; i < toWrite.SizedSegments.Count; i++)
			{
				if (toWrite.SizedSegments[i] != null)
				{
					WriteAbsSizeAnchor(sw, "cdr", "absSizeAnchor", ChartDrawingNamespace, toWrite.SizedSegments[i]);
				}
			}
			sw.WriteEndElement();
		}
	}
}
