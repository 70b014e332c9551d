/*
 * Holds the writers that turn workbook data into writer calls, along with the abstract writer they
 * all use. CellStringWriter walks the indices of FormulaTable. For each index it looks up
 * rich-text runs in CellFormats and an entry in DataTable, and writes plain text only when neither
 * exists. StylesheetWriter.WriteTo works in a fixed order: it registers number formats into
 * context.Extras, loads sheets, sets context.RootContext, and builds the table and slicer style
 * data from the maps in context.Extras. It then passes the stream to the map. WriterFactory always
 * creates a JsonStreamWriter, and XmlWriterBase is the abstract writer every method here calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


using GrapeCity.Documents.Excel.AutoIo;


using System.Web;



namespace GrapeCity.Documents.Excel
{
    internal class CellStringWriter : XmlPart
    {
        /// <summary>
        /// Source of every table this writer reads: FormulaTable for strings, CellFormats for runs
        /// and DataTable for phonetic entries. All three are indexed by the same position.
        /// </summary>
        WorkbookDocument document;

        /// <summary>
        /// The base gets a null name because WriteXml is overridden and writes only children, with
        /// no named element of its own.
        /// </summary>
        public CellStringWriter(WorkbookDocument a)
            : base((string)null)
        {
            document = a;
        }

        /// <summary>
        /// Each index can produce a rich-text element, a phonetic text value, or both. A plain text
        /// value is written only when neither was written. Example: an index with runs and no
        /// DataTable entry gives one element whose value and text are the string and whose richText
        /// part holds the runs. An index with neither gives one WriteValue6 call.
        /// </summary>
        public override void WriteXml(XmlWriterBase writer)
        {
            // IsInline is set to false before any children are opened, so every string entry is
            // written with the writer in that mode.
            writer.IsInline = false;
            writer.WriteStartChildren();

            for (var i = 0; i < document.FormulaTable.Count; i++)
            {
                // Reset for each index. Either richer form clears it and suppresses the plain
                // fallback.
                var needValue = true;
                var v = document.FormulaTable.GetString(i);
                var richTextList = document.CellFormats.GetRuns(i);

                //handle richText items
                if (richTextList != null)
                {
                    needValue = false;
                    writer.WriteStartElement();
                    // The same string v goes into both value and text, one before the richText
                    // part and one after it.
                    writer.WriteAttribute("value", v);
                    WriteRichText(writer, richTextList);
                    writer.WriteAttribute("text", v);
                    writer.WriteEndElement();
                }

                // Uses the same index i as FormulaTable. A non-null entry counts as written even
                // if its text is empty and so produces no output, which leaves that index with
                // nothing written at all.
                var style = this.document.DataTable.Get(i);
                if (style != null)
                {
                    needValue = false;
                    WritePhoneticRun(writer, style);
                }

                if (needValue)
                    WriteText(writer, v);
            }
            writer.WriteEndChildren();
        } 

        /// <summary>
        /// Opens a richText part and writes every run. WriteRun calls back here for nested
        /// children, so the output depth follows the depth of the run tree.
        /// </summary>
        void WriteRichText(XmlWriterBase writer, List<RichTextRun> richTextList)
        {
            writer.WriteStartPart("richText");
            writer.WriteStartChildren();

            foreach (var rt in richTextList)
            {
                this.WriteRun(writer, rt, document);
            }

            writer.WriteEndChildren();
        }

        public static void WriteText(XmlWriterBase writer, string v)
        {
            writer.WriteValue6(v);
        }

        /// <summary>
        /// Empty runs return before WriteStartElement, so they leave no element. Otherwise the
        /// style goes first, then text, then level and type, which are written only when their
        /// nullable values are set, then nested runs.
        /// </summary>
        void WriteRun(XmlWriterBase writer, RichTextRun r, WorkbookDocument c)
        {
            if (r.IsEmpty())
                return;

            writer.WriteStartElement();
            WriteRunStyle(writer, r.Font, c);
            if (!string.IsNullOrEmpty(r.Text))
                writer.WriteAttribute("text", r.Text);
            if (r.FontSize != null)
                writer.WriteProperty("level", (int)r.FontSize);
            if (r.ColorIndex != null)
                writer.WriteProperty("type", (int)r.ColorIndex);
            // A null or empty Children list adds no nested richText part. This keeps leaf runs
            // flat.
            if (r.Children != null && r.Children.Count > 0)
                this.WriteRichText(writer, r.Children);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Skips null and empty text. WriteComment below skips only null, so an empty string still
        /// gets written there.
        /// </summary>
        public static void WritePhoneticRun(XmlWriterBase writer, PhoneticEntry m)
        {
            if (!string.IsNullOrEmpty(m.Text))
                WriteText(writer, m.Text);
        }

        /// <summary>
        /// Returns without opening the style part when the font is null or has no flags, so a run
        /// with no style has no style element. foreColor, isOutlineStyle and isShadowStyle depend
        /// on their flags, but vertAlign is written every time the guard passes, including when it
        /// is 0.
        /// </summary>
        public static void WriteRunStyle(XmlWriterBase writer, FontStyle2 m, WorkbookDocument c)
        {
            if (m == null || m.Flags == FontParts.None)
                return;

            writer.WriteStartPart("style");
            writer.WriteStartElement();
            if ((m.Flags & FontParts.Color) == FontParts.Color)
                writer.WriteAttribute("foreColor", ColorWriter.GetColorValue(c, m.Color, false, true, true));
            // The last argument tells WriteFont whether a vertical alignment is set, which it is
            // whenever VertAlign is not 0.
            XmlWriterHelpers.WriteFont(c.RenderContext.Layout, m, writer, false, false, null, false, m.VertAlign != 0);
            if (m.Scheme != ThemeFont.None)
                writer.WriteAttribute("themeFont", m.Scheme == ThemeFont.Major ? "Headings" : "Body");
            writer.WriteProperty("vertAlign", (int)m.VertAlign);
            if (m.Flags.HasFlag(FontParts.Outline))
                writer.WriteProperty("isOutlineStyle", m.Outline ? 1 : 0);
            if (m.Flags.HasFlag(FontParts.Shadow))
                writer.WriteProperty("isShadowStyle", m.Shadow ? 1 : 0);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Only a null Text is skipped. An empty string still produces a WriteValue6 call.
        /// </summary>
        public static void WriteComment(XmlWriterBase writer, PhoneticSegment c)
        {
            if (c.Text != null)
                WriteText(writer, c.Text);
        }
    }

    internal class StylesheetWriter : XmlPart
    {
        /// <summary>
        /// Source workbook whose render layout provides the style sheet and named table styles.
        /// </summary>
        WorkbookDocument document;
        /// <summary>
        /// Shared write context. WriteTo fills Extras.ColorMap and sets RootContext here, and the
        /// builders read FillMap and BorderMap from Extras.
        /// </summary>
        WriteContext context;

        public StylesheetWriter(WorkbookDocument a, WriteContext b)
            : base((string)null)
        {
            document = a;
            context = b;
        }

        public override bool IsBinary => true;

        /// <summary>
        /// The order of steps matters. RegisterNumberFormats must run before LoadSheets so the
        /// number-format map exists first. RootContext is set before the map is built. Build()
        /// creates the style sheet before Theme and Settings are assigned to it, because both are
        /// set on that result.
        /// </summary>
        public override void WriteTo(Stream stream)
        {
            ProjectWorkbookStyles f = new ProjectWorkbookStyles(this.document);
            this.RegisterNumberFormats(context.Extras, document.RenderContext.Layout as StyleSheet, f.Converters);

            f.LoadSheets(context);
            context.RootContext = f;

            var sf = new GrapeCity.Documents.Excel.AutoIo.StyleSerializationMap();
            sf.StyleSheet = f.Converters.Build();
            sf.StyleSheet.Theme = BuildTableStyles();
            sf.StyleSheet.Settings = this.BuildStyleSheet(f.Book.RenderContext.Layout as StyleSheet, f.Converters);

            sf.Read(stream);
        }

        /// <summary>
        /// Copies the fallback theme, font names and tags. Empty font and tag lists become null, so
        /// an empty list and a missing one end up the same. It then adds one style group for each
        /// qualifying slicer style.
        /// </summary>
        GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheet BuildStyleSheet(StyleSheet db, StyleTables ps)
        {
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheet ss = new GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheet();
            ss.Theme = ps.Fallback.CreateStyleSheet() as GrapeCity.Documents.Excel.AutoIo.Styles.StyleLists;
            ss.Fonts = ps.Fallback.GetNames();
            ss.Names = ps.Fallback.GetTags();
            if (ss.Fonts != null && ss.Fonts.Count == 0) ss.Fonts = null;
            if (ss.Names != null && ss.Names.Count == 0) ss.Names = null;

            List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup> spd = new List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup>();

            // With no style context, no slicer groups are built and Groups stays unset.
            if (db.NameStyleTable.DefaultStyleTable.Context != null)
            {
                // The eight slicer item states this builder keeps. Elements of any other type are
                // dropped from each group.
                TableStyleElementType[] j = new TableStyleElementType[] {
                    TableStyleElementType.UnselectedItemWithData,
                    TableStyleElementType.UnselectedItemWithNoData,
                    TableStyleElementType.SelectedItemWithData,
                    TableStyleElementType.SelectedItemWithNoData,
                    TableStyleElementType.HoveredUnselectedItemWithData,
                    TableStyleElementType.HoveredSelectedItemWithData,
                    TableStyleElementType.HoveredUnselectedItemWithNoData,
                    TableStyleElementType.HoveredSelectedItemWithNoData
                };
                foreach (TableStyleDefinition style in db.NameStyleTable.DefaultStyleTable.Context.GetByCategory()["Slicer"])
                {
                    // Only slicer styles that are not visible and show column stripes become
                    // groups. Any other style in the category is skipped.
                    if(!style.IsVisible && style.ShowColumnStripes)
                    {
                    GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup group = new
                       GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup();
                    group.Name = style.Name;
                    System.Collections.Generic.List<TableStyleElement2> elements = new System.Collections.Generic.List<TableStyleElement2>();
                        System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry> entries;

                        // The outer loop runs over the style's own elements, so entries keep the
                        // order of style.Elements, not the order of the list above. The break ends
                        // the type check at the first match.
                        foreach (TableStyleElement2 i in style.Elements)
                    {
                        foreach (TableStyleElementType i2 in j)
                        {
                            if (i.ElementType == i2)
                            {
                                elements.Add(i);
                                break;
                            }
                        }
                    }
                    entries = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry>();
                        foreach (TableStyleElement2 i in elements)
                    {
                        // Each entry pairs the mapped element name with the index that BorderMap
                        // gives for the element's DxfIndex.
                        GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry entry = new
                           GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry
                        { Key = "slicerStyleElement", Value = TableStyleElementMapper.FromTableStyleElementType(i.ElementType).ToString(), Extension = new
                           GrapeCity.Documents.Excel.AutoIo.IntegerValue
                           { LongValue = (long)context.Extras.BorderMap[i.DxfIndex] } };
                        entries.Add(entry);
                    }
                    group.Entries = entries;
                    spd.Add(group);
                    }
                }
            }
            // Groups is assigned only when at least one slicer style qualified, so it is otherwise
            // left unset rather than set to an empty list.
            if (spd.Count > 0)
                ss.Groups = spd;

            return ss;
        }

        /// <summary>
        /// The flag g is inverted before it is passed on as the fourth argument to GetColorValue.
        /// </summary>
        public static string GetColorText(ExcelColor f, bool g, WorkbookDocument c)
        {
            return ColorWriter.GetColorValue(c, f, false, !g, false);
        }

        /// <summary>
        /// Builds a font key in which g overrides f field by field. Bold and italic are true only
        /// when g has both the flag and the value. Size and name fall back to f when g lacks the
        /// flag. Example: g.Flags = Bold|Size, g.Bold = true, g.Size = 14, f.Size = 11 gives Bold
        /// true, Italic false, Size 14 and f's name.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.Styles.FontKey CreateFontStyle(FontStyle2 f, FontStyle2 g)
        {
            GrapeCity.Documents.Excel.AutoIo.Styles.FontKey rf = new GrapeCity.Documents.Excel.AutoIo.Styles.FontKey();
            rf.Bold = g.Flags.HasFlag(FontParts.Bold) && g.Bold;
            rf.Italic = g.Flags.HasFlag(FontParts.Italic) && g.Italic;
            rf.Size = g.Flags.HasFlag(FontParts.Size) ? g.Size : f.Size;
            rf.FontNames = new string[1] { g.Flags.HasFlag(FontParts.Name) ? g.Name : f.Name };
            return rf;
        }

        /// <summary>
        /// Replaces Extras.ColorMap with a new map from source number-format position to the index
        /// returned by AddCellFormat. General is added first and position 0 maps to 0. After that,
        /// only formats whose IsSet is false are added. Example: with four formats where positions
        /// 1 and 3 are not set, the map holds 0, 1 and 3, and position 2 is absent.
        /// </summary>
        void RegisterNumberFormats(IdMaps cpa, StyleSheet a, StyleTables b)
        {
            b.Plain.AddCellFormat(new NumberFormatInfo2 { FormatCode = "General", IsStandard = true });
            cpa.ColorMap = new Dictionary<int, int>();
            cpa.ColorMap.Add(0, 0);

            // Starts at 1 because position 0 was already mapped to the General entry above.
            for (int i = 1; i < a.NumberFormatCount; i++)
            {
                var c = a.NumberFormats[i];
                if (!c.IsSet)
                {
                    var j = b.Plain.AddCellFormat(new NumberFormatInfo2 { FormatCode = c.FormatCode, IsStandard = true });
                    cpa.ColorMap.Add(i, j);
                }
            }
        }

        /// <summary>
        /// Builds the tableStyles definition with one series per table style from the default style
        /// table. Subtitle and Title come from the default table and pivot style names. It returns
        /// null only when there are no style definitions at all. A style whose elements are all
        /// filtered out still counts and gets an empty series.
        /// </summary>
        GrapeCity.Documents.Excel.AutoIo.Styles.ChartDefinition BuildTableStyles()
        {
            // FillMap can be missing. In that case every element fails the lookup below and each
            // series ends up empty.
            var js = context?.Extras?.FillMap;

            var jj = new GrapeCity.Documents.Excel.AutoIo.Styles.ChartDefinition();
            jj.Name = "tableStyles";

            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Styles.SeriesDefinition> cp = new
               System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Styles.SeriesDefinition>();
            TableStyleOptions a = (document.RenderContext.Layout.NameStyleTable as CustomStyleManager).DefaultStyleTable;
            jj.Subtitle = a.TableStyle;
            jj.Title = a.PivotStyle;
            foreach (TableStyleDefinition i in a.Context.GetAll())
            {
                GrapeCity.Documents.Excel.AutoIo.Styles.SeriesDefinition cs = new
                   GrapeCity.Documents.Excel.AutoIo.Styles.SeriesDefinition();
                cs.Name = "tableStyle";
                cs.Title = i.Name;
                // Hidden is set to false only for non-pivot styles, and Enabled is set to false
                // only when row stripes are off. Otherwise both stay unset.
                if (!i.IsPivot)
                    cs.Hidden = new System.Nullable<bool>(false);
                if (!i.ShowRowStripes)
                    cs.Enabled = new System.Nullable<bool>(false);
                System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Styles.SeriesItem> ct = new
                   System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.Styles.SeriesItem>();
                for (int l = 0; l < i.Elements.Count; l++)
                {
                    if (i.Elements[l] != null)
                    {
                        int m = -1;
                        // Only elements whose DxfIndex is found in FillMap are considered. The
                        // mapped value becomes Row, replacing the -1 start value.
                        if (js != null && js.TryGetValue(i.Elements[l].DxfIndex, out m))
                        {
                            GrapeCity.Documents.Excel.AutoIo.Styles.SeriesItem cv = new
                               GrapeCity.Documents.Excel.AutoIo.Styles.SeriesItem();
                            cv.Name = "tableStyleElement";
                            cv.Row = new
                               System.Nullable<int>(m);
                            // With column stripes on, only WholeTable and HeaderRow get a Column
                            // and Formula, and the check further down keeps only those two types.
                            // With only row stripes on, elements whose type value is at most 14
                            // get a Column and Formula, and all found elements are kept. With
                            // neither, every found element gets both.
                            if (i.ShowColumnStripes == true)
                            {
                                if ((i.Elements[l].ElementType == TableStyleElementType.WholeTable) || (i.Elements[l].ElementType == TableStyleElementType.HeaderRow))
                                {
                                    cv.Column = new
                                       System.Nullable<int>((int)i.Elements[l].Size);
                                    cv.Formula = TableStyleElementMapper.FromTableStyleElementType(i.Elements[l].ElementType).ToString();
                                }
                            }
                            else if (i.ShowRowStripes == true)
                            {
                                if ((int)i.Elements[l].ElementType <= 14)
                                {
                                    cv.Column = new
                                       System.Nullable<int>((int)i.Elements[l].Size);
                                    cv.Formula = TableStyleElementMapper.FromTableStyleElementType(i.Elements[l].ElementType).ToString();
                                }
                            }
                            else
                            {
                                cv.Column = new
                                   System.Nullable<int>((int)i.Elements[l].Size);
                                cv.Formula = TableStyleElementMapper.FromTableStyleElementType(i.Elements[l].ElementType).ToString();
                            }
                            if (i.ShowColumnStripes == true)
                            {
                                if ((i.Elements[l].ElementType == TableStyleElementType.WholeTable) || (i.Elements[l].ElementType == TableStyleElementType.HeaderRow))
                                    ct.Add(cv);
                            }
                            else
                                ct.Add(cv);
                        }
                    }
                }
                cs.Entries = ct;
                // Position records the number of kept entries. For example, a style with three
                // elements where two are found in FillMap has Position 2.
                cs.Position = new
                   System.Nullable<int>(ct.Count);
                cp.Add(cs);
            }
            // Position is the number of series, and a count of 0 is what triggers the null return.
            jj.Position = new System.Nullable<int>(cp.Count);
            jj.Series = cp;
            if (jj.Position == 0)
                return null;
            return jj;
        }
    }

    /// <summary>
    /// Create always wraps the given stream in a JsonStreamWriter, so every writer obtained here
    /// has that type.
    /// </summary>
    internal class WriterFactory
    {
        public static XmlWriterBase Create(Stream b)
        {
            return new JsonStreamWriter(b);
        }
    }

    /// <summary>
    /// Abstract writer used by every writer in this code. WriteStartElement and WriteEndElement
    /// bracket an element, and WriteStartChildren and WriteEndChildren bracket a child collection.
    /// Callers keep these pairs matched within a method. WriteStartPart names the part that
    /// follows.
    /// </summary>
    internal abstract class XmlWriterBase : IDisposable
    {
        public abstract void WriteValue6(string text);
        public abstract void WriteValue5(int value);
        public abstract void WriteValue4(long value);
        public abstract void WriteValue3(double value);
        public abstract void WriteValue2(bool value);


        public abstract void WriteRawValue2(string text);

        #region | attributes |
        public abstract void WriteAttribute(string a, string b);
        public abstract void WriteProperty(string a, int b);
        public abstract void WriteProperty(string a, long b);
        public abstract void WriteProperty(string a, double b);
        public abstract void WriteProperty(string a, bool b);
        #endregion

        public abstract void WriteStartElement();
        public abstract void WriteEndElement();
        public abstract void WriteNull2();

        public abstract void WriteStartChildren();
        public abstract void WriteEndChildren();

        public abstract void WriteArray(int[] arr);
        public abstract void WriteArray(string[] arr);
        public abstract void WriteArray(bool[] arr);

        #region | prefix |
        public abstract void WriteStartPart(string prefix);
        #endregion

        public abstract void WriteProperty(string n, byte[] v);

        /// <summary>
        /// Does nothing by default, so subclasses override it only if they hold resources.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #region | properties |
        /// <summary>
        /// CellStringWriter sets this to false before writing strings.
        /// </summary>
        public abstract bool IsInline { get; set; }
        #endregion
    }
}
