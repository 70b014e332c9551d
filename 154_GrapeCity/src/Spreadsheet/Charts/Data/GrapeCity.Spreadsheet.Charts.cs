/*
 * Holds the text and numeric data that chart parts read either from stored content or from
 * worksheet cells. ChartText keeps literal rich text in a TextDocument, or a cell formula handled
 * by its CombinedStringDataSource base. Its Text property, GetFormula, SetFormula and SetText
 * switch between these two modes, and they delete the formula binding whenever literal text is
 * set. CombinedStringDataSource evaluates a formula result and flattens the referenced cells into
 * StringValue entries, joining each line into one string when JoinLine is true, and records the
 * shape for its two-dimensional indexer. NumberData is a separate sparse numeric point cache that
 * is read from and written to chart XML, with a lazily computed absolute sum and sort order that
 * Cache resets.
 */
namespace GrapeCity.Spreadsheet.Charts.Data {
    /// <summary>
    /// Chart text is in one of two modes: literal rich text kept in _rich, or a formula kept by the
    /// base class. IsAttachedToCalcEngine decides which mode the getters report.
    /// </summary>
    internal class ChartText : CombinedStringDataSource
    {

        /// <summary>
        /// Run text that marks a field bound to a cell reference. GetBindingFields and
        /// HasBindingFields compare against the literal "CELLREF" rather than this constant, so
        /// changing this value alone does not change what they match.
        /// </summary>
        internal const string FIELD_CELL_REFERENCE = "CELLREF";

        /// <summary>
        /// Literal text and its formatting; null until text is set, a rich element is imported or a
        /// style is applied. Clone, Export and the styling methods also use it while a formula is
        /// attached.
        /// </summary>
        GrapeCity.Drawing.TextDocument _rich;

        public ChartText() { }

        /// <summary>
        /// Only stores the formula text; SetFormula follows this constructor with
        /// LoadFormulaBindings to connect the formula to the workbook.
        /// </summary>
        public ChartText(string refersTo)
        {
            this._refersTo = refersTo;
        }

        /// <summary>
        /// Returns an empty ChartText, so instances made through the base factory keep this type.
        /// </summary>
        private protected override GrapeCity.Spreadsheet.Data.CellRangeDataSource<StringValue> CreateInstance()
        {
            return new ChartText();
        }

        internal override GrapeCity.Spreadsheet.Data.CellRangeDataSource<StringValue> Clone(bool cloneFormula)
        {
            // The rich document is copied through CloneDocument, with cloneFormula passed on for
            // any fields inside it; a null document stays null.
            ChartText chartText = (ChartText)base.Clone(cloneFormula);
            chartText._rich = this._rich?.CloneDocument(true, cloneFormula);
            return chartText;
        }

        /// <summary>
        /// In literal mode the getter returns the plain text of _rich, which is null when there is
        /// no document. In formula mode it returns the first evaluated value, so a bound title
        /// reads the text of its cell. Setting a value always leaves the object in literal mode.
        /// </summary>
        internal virtual string Text
        {
            get
            {
                // No formula attached, so the text comes from the stored document.
                if (!this.IsAttachedToCalcEngine())
                {
                    return this._rich?.Text;
                }
                return this.CombinedValue.Text;
            }
            set
            {
                // The formula binding is deleted first so that later reads take the literal
                // branch; otherwise the getter would keep returning the cell value.
                if (this.IsAttachedToCalcEngine())
                {
                    this.DeleteInternal(false);
                }
                // A document is created only when none exists; otherwise the existing document
                // object is reused, and only its Text is replaced.
                if (this._rich == null)
                {
                    this._rich = new GrapeCity.Drawing.TextDocument(value, false);
                    return;
                }
                this._rich.Text = value;
            }
        }

        /// <summary>
        /// Direct access to the stored document; unlike the Text setter, assigning here does not
        /// delete a formula binding.
        /// </summary>
        internal GrapeCity.Drawing.TextDocument TextDocument
        {
            get
            {
                return this._rich;
            }
            set
            {
                this._rich = value;
            }
        }

        /// <summary>
        /// Reads the children of the current text element. A rich child becomes a new document,
        /// strRef goes to the base formula importer, and any other child is skipped. The method
        /// returns at the parent's end element.
        /// </summary>
        internal override void Import(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, bool isFilterred = false)
        {
            // An empty element has no children and no end tag, so reading on would move into the
            // parent's siblings.
            if (reader.IsEmptyElement)
            {
                return;
            }
            // The first EndElement seen is taken as the parent's end; this relies on each child
            // handler consuming its whole element.
            while (reader.Read())
            {
                System.Xml.XmlNodeType nodeType = reader.NodeType;
                if (nodeType != System.Xml.XmlNodeType.Element)
                {
                    if (nodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        return;
                    }
                }
                else
                {
                    string localName = reader.LocalName;
                    if (!(localName == "rich"))
                    {
                        if (!(localName == "strRef"))
                        {
                            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
                        }
                        else
                        {
                            base.Import(reader, packagePart, context, isFilterred);
                        }
                    }
                    else
                    {
                        // Each rich element replaces any earlier document, so when several rich
                        // elements appear the last one wins.
                        this._rich = new GrapeCity.Drawing.TextDocument(true);
                        this._rich.ReadBody(reader, packagePart, context, context.Worksheet, true);
                    }
                }
            }
        }

        /// <summary>
        /// Hands an extension node straight to the base importer, without the rich/strRef dispatch
        /// that Import performs.
        /// </summary>
        internal void ImportExtensionNode(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context)
        {
            base.Import(reader, packagePart, context);
        }

        /// <summary>
        /// Writes one text element that holds the formula reference and cache from the base export,
        /// followed by the rich body if a document exists; both are written when both are present.
        /// rImageId is passed by reference so image numbering continues across the caller's parts.
        /// </summary>
        internal virtual void Export(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, ref int rImageId, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "tx", null);
            this.Export(writer, packagePart, context, parent, prefix, "strRef", "strCache");
            GrapeCity.Drawing.TextDocument rich = this._rich;
            if (rich != null)
            {
                rich.WriteBody(writer, packagePart, context, false, ref rImageId, "rich", prefix, false);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A null chartText gives null. In formula mode the result is the formula, in R1C1 or A1
        /// style, made relative to row 0 and column 0. In literal mode it is the plain text, so the
        /// caller gets a string in either case.
        /// </summary>
        internal static string GetFormula(ChartText chartText, bool isA1)
        {
            if (chartText != null)
            {
                if (chartText.IsAttachedToCalcEngine())
                {
                    if (!isA1)
                    {
                        return chartText.RefersToR1C1;
                    }
                    return chartText.GetRefersTo(0, 0);
                }
                else
                {
                    return chartText.Text;
                }
            }
            return null;
        }

        /// <summary>
        /// A null or empty formula leaves chartText untouched. Input that fails to parse, or that
        /// parses to a primitive value, is stored whole as literal text. A constant expression
        /// stores its constant value. A reference with exactly one area replaces chartText with a
        /// new bound instance. Any other expression, such as a function call or a two-area
        /// reference like A1,B1, leaves chartText unchanged.
        /// </summary>
        internal static void SetFormula(ref ChartText chartText, bool isA1, string formula, ChartObject chartObject)
        {
            if (!string.IsNullOrEmpty(formula))
            {
                GrapeCity.CalcEngine.PrimitiveValue primitiveValue = null;
                Worksheet worksheet = chartObject.Worksheet;
                GrapeCity.CalcEngine.Expression expression;
                int num;
                // The input is parsed relative to cell 0,0 in single-reference-or-expression mode;
                // isA1 selects the reference style.
                if (GrapeCity.Spreadsheet.UI.UIHelper.ParseInput(worksheet, formula, new bool?(isA1), 0, 0, ref primitiveValue, out expression, out num, GrapeCity.Spreadsheet.UI.ParseInputMode.SingleReferenceOrExpression, true, '\0', '\0', false))
                {
                    if (primitiveValue != null)
                    {
                        // The raw input, not a converted value, becomes the text.
                        ChartText.SetText(ref chartText, formula, null);
                        return;
                    }
                    if (expression != null)
                    {
                        if (expression._exprType == GrapeCity.CalcEngine.ExpressionTypes.Constant)
                        {
                            ChartText.SetText(ref chartText, ((GrapeCity.CalcEngine.ConstantExpression<string>)expression).ConstantValue, null);
                            return;
                        }
                        if (expression._exprType == GrapeCity.CalcEngine.ExpressionTypes.Reference)
                        {
                            WorksheetReference[] array;
                            // Only a reference that resolves to exactly one worksheet reference is
                            // bound; other reference counts fall through and leave chartText as it
                            // was.
                            if (GrapeCity.Spreadsheet.UI.UIHelper.TryGetReferences(worksheet, 0, 0, expression, out array) && array.Length == 1)
                            {
                                // The old instance's binding is deleted before the variable is
                                // pointed at a new object, and any rich formatting on the old
                                // instance is not carried over.
                                chartText?.DeleteInternal(false);
                                chartText = new ChartText(formula);
                                chartText.LoadFormulaBindings(worksheet.Workbook, chartObject, isA1, null);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    ChartText.SetText(ref chartText, formula, null);
                }
            }
        }

        /// <summary>
        /// Sets literal text and creates the ChartText when it is null. A null value with a null
        /// chartText does nothing. txPr formatting is copied only into a newly created document, so
        /// an existing document keeps its own formatting. Example: chartText null, value "Title"
        /// and txPr given produce a new instance whose empty document takes txPr's format and then
        /// gets the text "Title".
        /// </summary>
        internal static void SetText(ref ChartText chartText, string value, GrapeCity.Drawing.TextDocument txPr = null)
        {
            if (chartText == null)
            {
                if (value == null)
                {
                    return;
                }
                chartText = new ChartText();
                chartText._rich = new GrapeCity.Drawing.TextDocument(string.Empty, false, false, false);
                if (txPr != null)
                {
                    chartText.TextDocument.CopyFrom(txPr);
                }
            }
            else
            {
                // Deleting the formula binding makes the Text getter read the literal document
                // from now on.
                chartText.DeleteInternal(false);
                if (chartText._rich == null)
                {
                    chartText._rich = new GrapeCity.Drawing.TextDocument(string.Empty, false, false, false);
                    if (txPr != null)
                    {
                        chartText.TextDocument.CopyFrom(txPr);
                    }
                }
            }
            // Runs for both new and existing instances; when chartText already existed, value may
            // be null here.
            chartText._rich.SetPlainText(value);
        }

        /// <summary>
        /// Does nothing when there is no document and the chart is a ChartObjectEx. Without data
        /// labels, _rich is replaced by the element's styled document built on the current _rich,
        /// which may be null. With data labels, a change is made only when both _rich and the
        /// labels' document exist: a styled copy of the labels' document is composited with _rich.
        /// </summary>
        internal void ApplyChartStyle(ChartObject chartObject, ChartElement element, BaseDataLabels dataLabels = null)
        {
            if (this._rich != null || !(chartObject is ChartObjectEx))
            {
                if (dataLabels == null)
                {
                    this._rich = chartObject.GetChartElementTextDocument(element, null, this._rich, false, null);
                    return;
                }
                if (this._rich != null)
                {
                    GrapeCity.Drawing.TextDocument textDocument = dataLabels.TextDocument;
                    if (textDocument != null)
                    {
                        // The labels' document is cloned so that styling works on the copy and not
                        // on dataLabels.TextDocument itself.
                        GrapeCity.Drawing.TextDocument textDocument2 = textDocument.CloneDocument(false, true);
                        textDocument2 = chartObject.GetChartElementTextDocument(element, null, textDocument2, false, null);
                        this._rich = chartObject.CompositeTextDocument(textDocument2, this._rich);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens without a document. When only custom settings are kept, the current
        /// document is merged against the element's default style. Otherwise non-empty text keeps
        /// its document, which takes the default's properties and the first default paragraph
        /// format, and empty text is replaced by the default document outright.
        /// </summary>
        internal void ClearToMatchStyle(ChartObject chartObject, ChartElement element, bool keepCustomSettingsOnly)
        {
            GrapeCity.Drawing.TextDocument rich = this._rich;
            if (rich != null)
            {
                if (keepCustomSettingsOnly)
                {
                    GrapeCity.Drawing.TextDocument chartElementTextDocument = chartObject.GetChartElementTextDocument(element, null, null, false, null);
                    this._rich = rich.MergeWith(chartObject, chartElementTextDocument, keepCustomSettingsOnly);
                    return;
                }
                GrapeCity.Drawing.TextDocument chartElementTextDocument2 = chartObject.GetChartElementTextDocument(element, null, null, false, null);
                // The default document gets body properties before it is copied into, or installed
                // as, _rich.
                if (chartElementTextDocument2.BodyProperties == null)
                {
                    chartElementTextDocument2.BodyProperties = new GrapeCity.Drawing.TextBodyProperties();
                }
                // When the text is empty this branch is skipped and the default style document
                // replaces _rich entirely.
                if (!string.IsNullOrEmpty(rich.Text))
                {
                    rich.CopyFrom(chartElementTextDocument2);
                    if (chartElementTextDocument2.ParagraphCount > 0)
                    {
                        rich = rich.ApplyFormat(chartElementTextDocument2[0].DefaultFormat);
                        // Turned off on the document that ApplyFormat returned, which is the one
                        // stored in _rich.
                        rich.EditInPlace = false;
                    }
                    chartElementTextDocument2 = rich;
                }
                this._rich = chartElementTextDocument2;
            }
        }

        /// <summary>
        /// Scans every run of every paragraph and collects, in paragraph then run order, those
        /// whose text is "CELLREF". The result is null rather than an empty list when there is no
        /// document or no such run.
        /// </summary>
        internal System.Collections.Generic.List<TextField2> GetBindingFields()
        {
            System.Collections.Generic.List<TextField2> list = null;
            GrapeCity.Drawing.TextDocument rich = this._rich;
            if (rich != null)
            {
                int i = 0;
                int paragraphCount = rich.ParagraphCount;
                while (i < paragraphCount)
                {
                    GrapeCity.Drawing.TextParagraph textParagraph = rich[i];
                    int j = 0;
                    while (j < textParagraph.TextRunCount)
                    {
                        int num;
                        int num2;
                        GrapeCity.Drawing.TextFormat run = textParagraph.GetRun(j, out num, out num2);
                        if (run.Text == "CELLREF")
                        {
                            if (list == null)
                            {
                                list = new System.Collections.Generic.List<TextField2>();
                            }
                            list.Add((TextField2)run);
                        }
                        j++;
                    }
                    i++;
                }
            }
            return list;
        }

        /// <summary>
        /// Clears one visibility flag for each field kind found. VALUE or YVALUE clear Value,
        /// CATEGORYNAME or XVALUE clear CategoryName, SERIESNAME clears SeriesName, and BUBBLESIZE
        /// clears BubbleSize. It returns true as soon as no flags remain. Example: Value|SeriesName
        /// with runs "VALUE" then "SERIESNAME" leaves SeriesName after the first run and None after
        /// the second, so the result is true. Flags other than these four are never cleared, so
        /// they make the result false.
        /// </summary>
        internal bool HasBindingFields(DataLabelVisibilities visibilities)
        {
            GrapeCity.Drawing.TextDocument rich = this._rich;
            if (rich != null)
            {
                int i = 0;
                int paragraphCount = rich.ParagraphCount;
                while (i < paragraphCount)
                {
                    GrapeCity.Drawing.TextParagraph textParagraph = rich[i];
                    int j = 0;
                    while (j < textParagraph.TextRunCount)
                    {
                        int num;
                        int num2;
                        GrapeCity.Drawing.TextFormat run = textParagraph.GetRun(j, out num, out num2);
                        if (run.Text != null)
                        {
                            switch (run.Text)
                            {
                                case "VALUE":
                                case "YVALUE":
                                    visibilities &= ~DataLabelVisibilities.Value;
                                    break;
                                case "CATEGORYNAME":
                                case "XVALUE":
                                    visibilities &= ~DataLabelVisibilities.CategoryName;
                                    break;
                                case "SERIESNAME":
                                    visibilities &= ~DataLabelVisibilities.SeriesName;
                                    break;
                                case "BUBBLESIZE":
                                    visibilities &= ~DataLabelVisibilities.BubbleSize;
                                    break;
                                // An unknown run text advances to the next run and skips the None
                                // check below.
                                default:
                                    j++;
                                    continue;
                            }
                            // The check runs only after a known field, so input that is already
                            // None still needs one known field to return true.
                            if (visibilities == DataLabelVisibilities.None)
                            {
                                return true;
                            }
                        }
                        j++;
                    }
                    i++;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any run is a "CELLREF" field; the same scan as GetBindingFields, but without
        /// building a list.
        /// </summary>
        internal bool HasBindingFields()
        {
            GrapeCity.Drawing.TextDocument rich = this._rich;
            if (rich != null)
            {
                int i = 0;
                int paragraphCount = rich.ParagraphCount;
                while (i < paragraphCount)
                {
                    GrapeCity.Drawing.TextParagraph textParagraph = rich[i];
                    int j = 0;
                    while (j < textParagraph.TextRunCount)
                    {
                        int num;
                        int num2;
                        GrapeCity.Drawing.TextFormat run = textParagraph.GetRun(j, out num, out num2);
                        if (run.Text == "CELLREF")
                        {
                            return true;
                        }
                        j++;
                    }
                    i++;
                }
            }
            return false;
        }

        /// <summary>
        /// Detaches the data source of each TextField2 run before detaching this object's own
        /// formula through the base. Other run types, and fields without a data source, are
        /// skipped.
        /// </summary>
        internal override void DetachFromCalcEngine()
        {
            GrapeCity.Drawing.TextDocument rich = this._rich;
            if (rich != null)
            {
                int i = 0;
                int paragraphCount = rich.ParagraphCount;
                while (i < paragraphCount)
                {
                    GrapeCity.Drawing.TextParagraph textParagraph = rich[i];
                    int j = 0;
                    while (j < textParagraph.TextRunCount)
                    {
                        int num;
                        int num2;
                        TextField2 field = textParagraph.GetRun(j, out num, out num2) as TextField2;
                        if (field != null)
                        {
                            field.DataSource?.DetachFromCalcEngine();
                        }
                        j++;
                    }
                    i++;
                }
            }
            base.DetachFromCalcEngine();
        }

        /// <summary>
        /// The cell references of fields inside the rich text are loaded first. Only the base
        /// binding result is returned; the rich text's loading gives no result.
        /// </summary>
        internal override bool LoadFormulaBindings(Workbook workbook, ChartObject chartObj, bool isA1, GrapeCity.Spreadsheet.Data.ICellRangeDataSourceOwner<StringValue> owner = null)
        {
            GrapeCity.Drawing.TextDocument rich = this._rich;
            if (rich != null)
            {
                rich.LoadCellReferences(workbook, chartObj, isA1);
            }
            return base.LoadFormulaBindings(workbook, chartObj, isA1, owner);
        }
    }
}
namespace GrapeCity.Spreadsheet.Charts.Data {
    /// <summary>
    /// String data source that turns a formula result into chart labels. It accepts vectors only,
    /// counts hidden cells as displayed, and accepts a structured reference only when its object is
    /// a Table.
    /// </summary>
    internal class CombinedStringDataSource : StringDataSource
    {
        /// <summary>
        /// Layout chosen by GetDataDirection during collection; the indexer uses it to decide
        /// whether values are stored by column or by row.
        /// </summary>
        private FormulaDirection _direction;

        /// <summary>
        /// True when a non-joined collection produces more than one row per column in row
        /// direction, or more than one column per row otherwise. DumpData copies it.
        /// </summary>
        internal bool IsMultipleLevels { get; private protected set; }

        private protected string _text;

        public CombinedStringDataSource()
        { }

        public CombinedStringDataSource(string formula) : base(formula)
        {
        }

        private protected override bool DisplayHidden
        {
            get
            {
                return true;
            }
        }

        private protected override bool AcceptVectorOnly
        {
            get
            {
                return true;
            }
        }

        private protected override bool AcceptStructuredReferenceExpression(GrapeCity.CalcEngine.StructuredReferenceExpression expression)
        {
            return expression.StructuredObject is Table;
        }

        /// <summary>
        /// The first collected value, or StringValue(-1, null) when there are none. ChartText.Text
        /// reads its Text, so a formula with no result gives null text.
        /// </summary>
        internal StringValue CombinedValue
        {
            get
            {
                StringValue[] values = this.Values;
                if (values == null || values.Length == 0)
                {
                    return new StringValue(-1, null);
                }
                return values[0];
            }
        }

        /// <summary>
        /// A single-row range gives Column, a single-column range gives Row, and a single cell
        /// gives Column because the row test runs first. A block such as A1:B2 gives null, which
        /// makes OnCollectValues use the base collection. Example: A1:D1 gives Column and A1:A4
        /// gives Row.
        /// </summary>
        private protected virtual FormulaDirection? GetDataDirection(Reference range)
        {
            if (range.Row == range.Row2)
            {
                return new FormulaDirection?(FormulaDirection.Column);
            }
            if (range.Column == range.Column2)
            {
                return new FormulaDirection?(FormulaDirection.Row);
            }
            return null;
        }

        /// <summary>
        /// Shape of the last collection: the counts from CollectValuesMulti, -1 after a
        /// multi-reference result, or 0 after some base fallbacks.
        /// </summary>
        internal int RowCount { get; set; }

        internal int ColumnCount { get; set; }

        /// <summary>
        /// In Row direction values are stored column by column, so the index is
        /// column*RowCount+row; otherwise it is row*ColumnCount+column. Example: with RowCount 3 in
        /// Row direction, [1,2] reads entry 7; with ColumnCount 4 in the other layout, [1,2] reads
        /// entry 6. The index is only meaningful while the counts are positive.
        /// </summary>
        internal virtual StringValue this[int row, int column]
        {
            get
            {
                if (this._direction == FormulaDirection.Row)
                {
                    return this.Values[column * this.RowCount + row];
                }
                return this.Values[row * this.ColumnCount + column];
            }
        }

        /// <summary>
        /// Besides the base data, only IsMultipleLevels is copied; direction and counts are not.
        /// other must be a CombinedStringDataSource for the cast to succeed.
        /// </summary>
        internal override void DumpData(GrapeCity.Spreadsheet.Data.CellRangeDataSource<StringValue> other)
        {
            base.DumpData(other);
            ((CombinedStringDataSource)other).IsMultipleLevels = this.IsMultipleLevels;
        }

        /// <summary>
        /// Passed to CollectValuesMulti: when true, each line of cells is merged into one string;
        /// an override returning false keeps the cells as separate entries.
        /// </summary>
        private protected virtual bool JoinLine
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Points one reused Value at each area of a multi-reference result in turn, collects that
        /// area through OnCollectValues and concatenates the arrays, skipping null ones. Each pass
        /// overwrites the counts, so they are set to -1 afterwards because the areas need not share
        /// a shape.
        /// </summary>
        private protected virtual StringValue[] CollectMultiReferenceValues(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value result, StringValue emptyValue, bool skipHiddenCells)
        {
            System.Collections.Generic.List<StringValue> list = new System.Collections.Generic.List<StringValue>();
            // The reference source is taken once, from the first reference, and used for every
            // area.
            GrapeCity.CalcEngine.IReferenceSource referenceSource = result.GetReferenceSource(context, 0);
            // Allocated once for the loop and released after it, so AllocValue and DeallocValue
            // stay paired.
            GrapeCity.CalcEngine.Value value = context.AllocValue();
            int i = 0;
            int referenceCount = result.ReferenceCount;
            while (i < referenceCount)
            {
                GrapeCity.CalcEngine.RangeReference reference = result.GetReference(context, i);
                value.SetReference(reference, referenceSource);
                StringValue[] array = this.OnCollectValues(context, value, emptyValue, skipHiddenCells);
                if (array != null)
                {
                    list.AddRange(array);
                }
                i++;
            }
            context.DeallocValue();
            this.RowCount = (this.ColumnCount = -1);
            return list.ToArray();
        }

        /// <summary>
        /// After the filter update, a null result gives null. A one-row or one-column reference is
        /// read through CollectValuesMulti and returned when non-null. A block range, or a source
        /// that is not a worksheet, falls through to the base collection. A multi-reference is
        /// handled area by area.
        /// </summary>
        private protected override StringValue[] OnCollectValues(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value result, StringValue emptyValue, bool skipHiddenCells)
        {
            result = base.UpdateFilterredValue(result);
            if (result == null)
            {
                return null;
            }
            StringValue[] array;
            switch (result._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Reference:
                case GrapeCity.CalcEngine.ValueType.ReferenceList:
                    {
                        Reference reference = (Reference)result.GetAccessibleReference(context);
                        int rowCount = reference.RowCount;
                        int columnCount = reference.ColumnCount;
                        FormulaDirection? dataDirection = this.GetDataDirection(reference);
                        if (dataDirection != null)
                        {
                            // The direction is recorded even when CollectValuesMulti then returns
                            // null and the base collection is used.
                            this._direction = dataDirection.Value;
                            bool isMO;
                            // rowCount and columnCount start as the reference size and come back
                            // as the output shape after hidden lines are removed or lines are
                            // joined.
                            array = CombinedStringDataSource.CollectValuesMulti(context, result, reference, skipHiddenCells, ref rowCount, ref columnCount, this.JoinLine, dataDirection.Value == FormulaDirection.Row, out isMO, ' ');
                            this.RowCount = rowCount;
                            this.ColumnCount = columnCount;
                            this.IsMultipleLevels = isMO;
                            if (array != null)
                            {
                                return array;
                            }
                        }
                        break;
                    }
                case GrapeCity.CalcEngine.ValueType.MultiReference:
                    {
                        array = this.CollectMultiReferenceValues(context, result, emptyValue, skipHiddenCells);
                        return array;
                    }
            }
            // Fallback: several base values are joined with single spaces into one entry at index
            // 0; for example, "North" and "East" become "North East". That return leaves RowCount
            // and ColumnCount unchanged; they are set to 0 only for a null result or one with at
            // most one value.
            array = base.OnCollectValues(context, result, emptyValue, skipHiddenCells);
            if (array != null)
            {
                int num;
                if ((num = array.Length) > 1)
                {
                    System.Text.StringBuilder stringBuilder = GrapeCity.StringBuilderCache.Acquire(16);
                    stringBuilder.Append(array[0].Text);
                    for (int i = 1; i < num; i++)
                    {
                        stringBuilder.Append(" ");
                        stringBuilder.Append(array[i].Text);
                    }
                    return new StringValue[]
                    {
                        new StringValue(0, GrapeCity.StringBuilderCache.GetStringAndRelease(stringBuilder))
                    };
                }
            }
            this.RowCount = (this.ColumnCount = 0);
            return array;
        }

        /// <summary>
        /// Reads the range cell by cell through ColumnDataJumper. In row direction each column
        /// becomes one output entry, or one entry per row when not joining. Otherwise each row does
        /// the same. Joined entries use the separator, and an empty cell may be filled from the
        /// nearest earlier non-empty cell in its line. The method returns null when the reference
        /// source is not a WorksheetBase, and an empty array when there is no column data.
        /// </summary>
        internal static StringValue[] CollectValuesMulti(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value result, Reference range, bool skipHiddenCells, ref int rowCount, ref int columnCount, bool joinLine, bool isRowDirection, out bool isMultipleLevels, char separator)
        {
            isMultipleLevels = false;
            // Without its own source, the result uses the evaluation context's source.
            GrapeCity.CalcEngine.IReferenceSource referenceSource = result.ReferenceSource ?? context._contextRefSource;
            WorksheetBase worksheetBase = referenceSource as WorksheetBase;
            if (worksheetBase == null)
            {
                return null;
            }
            int num = range.Row;
            int num2 = range.Row2;
            int num3 = range.Column;
            int column = range.Column2;
            // Calculation is ensured for the whole range before any text is read, so formula cells
            // have current values.
            referenceSource.EnsureCalculated(context, num, num3, num2, column);
            ColumnDataJumper columnDataJumper = default(ColumnDataJumper);
            ColumnData columnData = columnDataJumper.Init(worksheetBase, num3, column, num, num2, false, true);
            // No column data in the range means nothing to read.
            if (columnData == null)
            {
                return System.Array.Empty<StringValue>();
            }
            IndexBitmap indexBitmap;
            IndexBitmap indexBitmap2;
            // Skipping needs a layout manager; without one, skipping is turned off and every cell
            // is read. A set bit in these bitmaps marks a row or column to skip.
            if (skipHiddenCells)
            {
                LayoutManager layoutManager = worksheetBase._layoutManager;
                if (layoutManager == null)
                {
                    indexBitmap2 = null;
                    indexBitmap = null;
                    skipHiddenCells = false;
                }
                else
                {
                    indexBitmap = layoutManager.GetRowAxisVisibility();
                    indexBitmap2 = layoutManager.GetColumnAxisVisibility();
                }
            }
            else
            {
                indexBitmap2 = null;
                indexBitmap = null;
            }
            // Running output position; it is also the index stored in each StringValue.
            int num4 = 0;
            System.Text.StringBuilder stringBuilder = joinLine ? GrapeCity.StringBuilderCache.Acquire(16) : null;
            // The first column whose bit is clear; gap counting starts just before it.
            int num5 = num3;
            if (skipHiddenCells)
            {
                for (int i = num3; i <= column; i++)
                {
                    if (!indexBitmap2.Get(i))
                    {
                        num5 = i;
                        break;
                    }
                }
            }
            if (isRowDirection)
            {
                // Row direction produces one entry per column. Joining collapses each column to
                // one row; otherwise hidden rows are removed from rowCount.
                if (joinLine)
                {
                    rowCount = 1;
                }
                else
                {
                    if (skipHiddenCells)
                    {
                        rowCount -= indexBitmap.GetItemCount(num, num2);
                    }
                    isMultipleLevels = (rowCount > 1);
                }
                // Example: A1:C2 without joining gives 3*2 = 6 slots. Every slot starts as
                // StringValue(0, null), so columns the jumper skips keep null text.
                int num6 = joinLine ? columnCount : (columnCount * rowCount);
                // Earliest column the back-fill may reach. A single-row range starts it at the
                // range's first column; a taller range starts it at 0.
                int num7 = (num != num2) ? 0 : num3;
                StringValue[] array = new StringValue[num6];
                GrapeCity.CalcEngine.ArrayHelper.Fill<StringValue>(array, new StringValue(0, null), 0, num6);
                int num8 = num5 - 1;
                do
                {
                    bool flag = false;
                    int columnIndex = columnDataJumper.ColumnData.ColumnIndex;
                    // Columns skipped by the jumper advance the position by their width times the
                    // row count, so non-joined values stay in column-major slots. Example: rows 1
                    // to 3, previous column 2, current column 5 give (5-2-1)*3 = 6 skipped slots.
                    if (num8 < columnIndex - 1)
                    {
                        num4 += (columnIndex - num8 - 1) * (num2 - num + 1);
                    }
                    // A column marked to skip adds nothing and reduces columnCount.
                    if (!skipHiddenCells || !indexBitmap2.Get(columnIndex))
                    {
                        if (stringBuilder != null)
                        {
                            stringBuilder.Clear();
                        }
                        while (columnDataJumper.MoveNext())
                        {
                            int rowIndex = columnDataJumper.RowIndex;
                            if (!skipHiddenCells || !indexBitmap.Get(rowIndex))
                            {
                                if (joinLine)
                                {
                                    // Cells of the Empty data type are ignored. A cell with empty
                                    // text takes the nearest non-empty cell to its left in the
                                    // same row, at or after num7, and num7 then moves to that
                                    // column.
                                    if (columnDataJumper.DataType != ColumnData.DataType.Empty)
                                    {
                                        string textCore = worksheetBase.GetTextCore(rowIndex, columnIndex);
                                        if (!string.IsNullOrEmpty(textCore))
                                        {
                                            if (flag)
                                            {
                                                stringBuilder.Append(separator);
                                            }
                                            stringBuilder.Append(textCore);
                                            flag = true;
                                            num7 = columnIndex;
                                        }
                                        else if (num7 < columnIndex)
                                        {
                                            int num9 = worksheetBase._dataStorage.PreviousNonEmptyColumn(rowIndex, columnIndex, num7);
                                            if (num9 >= 0 && num9 >= num7)
                                            {
                                                textCore = worksheetBase.GetTextCore(rowIndex, num9);
                                                if (flag)
                                                {
                                                    stringBuilder.Append(separator);
                                                }
                                                stringBuilder.Append(textCore);
                                                flag = true;
                                                num7 = num9;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-joined values fill consecutive slots, and each slot
                                    // records its own position.
                                    string textCore = worksheetBase.GetTextCore(rowIndex, columnIndex);
                                    array[num4] = new StringValue(num4++, textCore);
                                }
                            }
                        }
                    }
                    else
                    {
                        columnCount--;
                    }
                    if (flag)
                    {
                        // The joined text of a column is stored at the column's offset from the
                        // range start.
                        array[columnIndex - num3] = new StringValue(num4++, stringBuilder.ToString());
                    }
                    num8 = columnIndex;
                    // The loop ends when the jumper has no further non-empty column.
                    columnData = columnDataJumper.MoveNextNonEmptyColumn();
                }
                while (columnData != null);
                if (joinLine)
                {
                    GrapeCity.StringBuilderCache.Release(stringBuilder);
                }
                return array;
            }
            // Column direction produces one entry per row: joining collapses each row to one
            // column; otherwise hidden columns are removed from columnCount.
            if (joinLine)
            {
                columnCount = 1;
            }
            else
            {
                if (skipHiddenCells)
                {
                    columnCount -= indexBitmap2.GetItemCount(num3, column);
                }
                isMultipleLevels = (columnCount > 1);
            }
            int num10 = joinLine ? rowCount : (rowCount * columnCount);
            // Earliest row the back-fill may reach. A single-column range starts it at the range's
            // first row; a wider range starts it at 0.
            int num11 = (num3 != column) ? 0 : num;
            StringValue[] array2 = new StringValue[num10];
            GrapeCity.CalcEngine.ArrayHelper.Fill<StringValue>(array2, new StringValue(0, null), 0, num10);
            for (int j = num; j <= num2; j++)
            {
                bool flag2 = false;
                // A row marked to skip produces nothing and reduces rowCount; every other row
                // reinitializes the jumper on that row only.
                if (skipHiddenCells && indexBitmap.Get(j))
                {
                    rowCount--;
                }
                else
                {
                    columnData = columnDataJumper.Init(worksheetBase, num3, column, j, j, false, true);
                    if (stringBuilder != null)
                    {
                        stringBuilder.Clear();
                    }
                    int num12 = num5 - 1;
                    do
                    {
                        int columnIndex2 = columnData.ColumnIndex;
                        // Empty columns skipped by the jumper advance the position, less any of
                        // them marked to skip. Example: previous column 1 and current column 4
                        // skip 2 columns; if one is hidden, the position moves by 1.
                        if (num12 < columnIndex2 - 1)
                        {
                            num4 += columnIndex2 - num12 - 1;
                            if (skipHiddenCells)
                            {
                                num4 -= indexBitmap2.GetItemCount(num12 + 1, columnIndex2 - 1);
                            }
                        }
                        if (!skipHiddenCells || !indexBitmap2.Get(columnIndex2))
                        {
                            string textCore = worksheetBase.GetTextCore(j, columnIndex2);
                            if (joinLine)
                            {
                                if (!string.IsNullOrEmpty(textCore))
                                {
                                    if (flag2)
                                    {
                                        stringBuilder.Append(separator);
                                    }
                                    stringBuilder.Append(textCore);
                                    flag2 = true;
                                    num11 = j;
                                }
                                else if (num11 < j)
                                {
                                    int num13 = worksheetBase._dataStorage.PreviousNonEmptyRow(columnIndex2, columnIndex2, j, num11);
                                    if (num13 >= 0 && num13 >= num11)
                                    {
                                        textCore = worksheetBase.GetTextCore(num13, columnIndex2);
                                        num11 = num13;
                                        if (flag2)
                                        {
                                            stringBuilder.Append(separator);
                                        }
                                        stringBuilder.Append(textCore);
                                        flag2 = true;
                                    }
                                }
                            }
                            else
                            {
                                array2[num4] = new StringValue(num4++, textCore);
                            }
                        }
                        num12 = columnIndex2;
                        columnData = columnDataJumper.MoveNextNonEmptyColumn();
                        // Columns after this row's last data column still advance the position, so
                        // the next row starts at its own slot.
                        if (columnData == null && columnIndex2 != column)
                        {
                            num4 += column - columnIndex2;
                            if (skipHiddenCells)
                            {
                                num4 -= indexBitmap2.GetItemCount(columnIndex2 + 1, column);
                            }
                        }
                    }
                    while (columnData != null);
                }
                if (flag2)
                {
                    // The joined text of a row is stored at the row's offset from the range start.
                    array2[j - num] = new StringValue(j - num, stringBuilder.ToString());
                }
            }
            if (joinLine)
            {
                GrapeCity.StringBuilderCache.Release(stringBuilder);
            }
            return array2;
        }

        private protected override GrapeCity.Spreadsheet.Data.CellRangeDataSource<StringValue> CreateInstance()
        {
            return new CombinedStringDataSource();
        }
    }
}
namespace GrapeCity.Spreadsheet.Charts.Data {
    /// <summary>
    /// Sparse cache of numeric chart points, each of which may carry its own format. Count spans up
    /// to the highest stored point index, so indexes without a stored point read as NaN or Null.
    /// Cache installs a new array, clears the derived values and increments CacheVersion.
    /// </summary>
    internal class NumberData : INumericValues, INumberFormats
    {
        /// <summary>
        /// Built on first use by GetSortedIndex and cleared by Cache.
        /// </summary>
        int[] _sortedIndexes;

        /// <summary>
        /// NaN means not yet computed; CalculateAbsSum fills it, and Cache resets it.
        /// </summary>
        double _sum;

        /// <summary>
        /// Incremented each time Cache installs a different array, so a holder can tell when the
        /// values have changed.
        /// </summary>
        internal int CacheVersion { get; private set; }

        /// <summary>
        /// Series-level format that GetValue gives to points without a format of their own.
        /// </summary>
        private protected NumberFormat _numFmt;

        /// <summary>
        /// Count treats the last entry's _idx as the highest index, and lookups use BinarySearch
        /// with the requested index, so entries are expected in ascending index order.
        /// </summary>
        private GrapeCity.CalcEngine.DynamicArray<NumberValue> _points;

        public NumberData(double sum = double.NaN)
        {
            this._sum = sum;
        }

        /// <summary>
        /// The comparison is by array reference: passing the same array again returns false and
        /// changes nothing, even if its contents were edited.
        /// </summary>
        public bool Cache(NumberValue[] values)
        {
            if (this._points._innerArray != values)
            {
                this._points = new GrapeCity.CalcEngine.DynamicArray<NumberValue>(values);
                this._sum = double.NaN;
                this._sortedIndexes = null;
                int cacheVersion = this.CacheVersion;
                this.CacheVersion = cacheVersion + 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// NaN when no value qualifies. Negatives are skipped unless includeNegative is set;
        /// useAbsoluteValue then negates them. Example: for [-5, 3], (false, any) and (true, false)
        /// both give 3, and (true, true) gives 5.
        /// </summary>
        internal double Max(bool includeNegative, bool useAbsoluteValue)
        {
            double num = double.NaN;
            NumberValue[] innerArray = this._points._innerArray;
            int size = this._points._size;
            for (int i = 0; i < size; i++)
            {
                double num2 = innerArray[i]._value;
                if (num2 < 0.0)
                {
                    if (!includeNegative)
                    {
                        continue;
                    }
                    if (useAbsoluteValue)
                    {
                        num2 = -num2;
                    }
                }
                if (double.IsNaN(num) || num2 > num)
                {
                    num = num2;
                }
            }
            return num;
        }

        /// <summary>
        /// Identity mapping here; overrides can map a point to a different source position.
        /// </summary>
        internal virtual int GetSourceDataPointIndex(int index)
        {
            return index;
        }

        internal virtual int GetSourceValueCount()
        {
            return this.Count;
        }

        /// <summary>
        /// Empty only when there is neither a format nor any point index.
        /// </summary>
        internal bool IsEmpty()
        {
            return this._numFmt.IsEmpty() && this.Count == 0;
        }

        /// <summary>
        /// Walks indexes 0 to Count-1 through the virtual getter, so gaps read as NaN and are not
        /// counted.
        /// </summary>
        internal virtual bool ContainsNumericValue()
        {
            int i = 0;
            int count = this.Count;
            while (i < count)
            {
                if (!double.IsNaN(this.GetDoubleValue(i)))
                {
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Computed once and reused until Cache resets it, or until a NaN sum was passed to the
        /// constructor.
        /// </summary>
        internal double CalculateAbsSum()
        {
            if (double.IsNaN(this._sum))
            {
                return this._sum = this.CalculateAbsSumCore();
            }
            return this._sum;
        }

        /// <summary>
        /// Infinite and NaN values are left out. Example: [2, -3, NaN] gives 5, and an empty cache
        /// gives 0.
        /// </summary>
        private protected virtual double CalculateAbsSumCore()
        {
            double num = 0.0;
            int size = this._points._size;
            NumberValue[] innerArray = this._points._innerArray;
            for (int i = 0; i < size; i++)
            {
                double value = innerArray[i]._value;
                if (!CoreRT.IsInfinityOrNaN(value))
                {
                    num += System.Math.Abs(value);
                }
            }
            return num;
        }

        /// <summary>
        /// Counts stored entries, not the index span: points at indexes 0 and 4 give 2 here but a
        /// Count of 5.
        /// </summary>
        internal int GetStoredValueCount()
        {
            return this._points._size;
        }

        internal NumberValue GetStoredValue(int index)
        {
            return this._points._innerArray[index];
        }

        /// <summary>
        /// Highest stored point index plus one, or 0 when nothing is stored.
        /// </summary>
        public virtual int Count
        {
            get
            {
                int size = this._points._size;
                if (size > 0)
                {
                    return this._points._innerArray[size - 1]._idx + 1;
                }
                return 0;
            }
        }

        double INumericValues.GetDoubleValue(int index)
        {
            return this.GetDoubleValue(index);
        }

        public virtual double GetDoubleValue(int index)
        {
            // A negative search result means no point is stored at that index, which reads as NaN.
            index = this._points.BinarySearch<int>(index);
            if (index < 0)
            {
                return double.NaN;
            }
            return this._points._innerArray[index]._value;
        }

        /// <summary>
        /// A stored point without its own format is returned with the series format; a missing
        /// point gives NumberValue.Null.
        /// </summary>
        public virtual NumberValue GetValue(int index)
        {
            index = this._points.BinarySearch<int>(index);
            if (index >= 0)
            {
                NumberValue result = this._points._innerArray[index];
                if (result._numFmt.IsEmpty())
                {
                    return new NumberValue(result._value, this._numFmt, result._idx);
                }
                return result;
            }
            return GrapeCity.Spreadsheet.Charts.NumberValue.Null;
        }

        public NumberFormat GetNumberFormat(int index)
        {
            return this.GetValue(index)._numFmt;
        }

        /// <summary>
        /// formatCode sets the series format, ptCount starts a new array sized from its attribute,
        /// and each pt appends a value. Order therefore matters: points read before ptCount are
        /// discarded when ptCount arrives.
        /// </summary>
        internal void Import(System.Xml.XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                return;
            }
            while (reader.Read())
            {
                System.Xml.XmlNodeType nodeType = reader.NodeType;
                if (nodeType != System.Xml.XmlNodeType.Element)
                {
                    if (nodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        return;
                    }
                }
                else
                {
                    switch (reader.LocalName)
                    {
                        case "formatCode":
                            this._numFmt = new NumberFormat(GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadContentText(reader));
                            break;
                        case "ptCount":
                            this._points = new GrapeCity.CalcEngine.DynamicArray<NumberValue>(reader.GetValAttributeAsInt());
                            break;
                        case "pt":
                            this._points.Add(reader.ReadNumberValue());
                            break;
                        default:
                            GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes nothing when there is neither a format nor any point; otherwise the format code
        /// comes before the points.
        /// </summary>
        internal void Export(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, string prefix = "c", string elementName = "numCache")
        {
            bool flag = this._numFmt.IsEmpty();
            int size = this._points._size;
            if (!flag || size > 0)
            {
                writer.WriteStartElement(prefix, elementName, null);
                if (!flag)
                {
                    writer.WriteStartElement(prefix, "formatCode", null);
                    writer.WriteString(this._numFmt.FormatCode);
                    writer.WriteEndElement();
                }
                if (size > 0)
                {
                    GrapeCity.Spreadsheet.IO.OpenXml.Writers.ChartWriter.WriteArrayValue(writer, this._points._innerArray, size, prefix);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The sort is computed once over the stored entries. index is a position in that sorted
        /// order, not a point index, and the result is only valid while Cache has not replaced the
        /// points.
        /// </summary>
        public int GetSortedIndex(int index)
        {
            if (this._sortedIndexes == null)
            {
                this._sortedIndexes = GrapeCity.CalcEngine.ArrayHelper.GetSortedIndexes<NumberValue>(this._points._innerArray, this._points._size, true, false);
            }
            return this._sortedIndexes[index];
        }

        /// <summary>
        /// The format is reused and the points are cloned. The sum and sort order are left to be
        /// recomputed, and CacheVersion starts again at 0.
        /// </summary>
        internal NumberData Clone()
        {
            return new NumberData(double.NaN)
            {
                _numFmt = this._numFmt,
                _points = this._points.Clone()
            };
        }

    }
}
