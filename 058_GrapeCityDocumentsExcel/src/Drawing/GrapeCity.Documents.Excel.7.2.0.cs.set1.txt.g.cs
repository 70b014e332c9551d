namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
    using GrapeCity.Documents.Excel.Drawing;
    internal class ErrorBarModel : ChartFormatHolder<enk>, IConverter<SeriesRoot>
    {
        private readonly ChartSeries series;
        private ErrorBarDirection direction;
        private ErrorBarInclude include;
        private ErrorBarType errorType;
        private EndStyleCap endStyle;
        private double amount;
        private string plusFormula;
        private Nullable<double>[] plusValues;
        private string minusFormula;
        private Nullable<double>[] minusValues;
        private List<CellReference> plusReferences;
        private ITableBinding plusBinding;
        private List<CellReference> minusReferences;
        private ITableBinding minusBinding;
        private SeriesRoot model;

        public ErrorBarModel(ChartSeries series, ErrorBarDirection direction) : base(null)
        {
            this.plusReferences = new List<CellReference>();
            this.minusReferences = new List<CellReference>();
            this.series = series;
            this.Direction = direction;
            this.Include = ErrorBarInclude.Both;
            this.ErrorType = ErrorBarType.StError;
            this.EndStyle = EndStyleCap.Cap;
        }

        public ErrorBarDirection Direction
        {
            get
            {
                return this.direction;
            }

            set
            {
                this.direction = value;
                this.Insert(enk.Direction, true);
            }
        }

        public ErrorBarInclude Include
        {
            get
            {
                return this.include;
            }

            set
            {
                this.include = value;
                this.Insert(enk.Type, true);
            }
        }

        public IChartFormat Format6
        {
            get
            {
                return base.Format;
            }
        }

        public ErrorBarType ErrorType
        {
            get
            {
                return this.errorType;
            }

            set
            {
                this.errorType = value;
                this.Insert(enk.ValueType, true);
            }
        }

        public EndStyleCap EndStyle
        {
            get
            {
                return this.endStyle;
            }

            set
            {
                this.endStyle = value;
                this.Insert(enk.EndStyle, true);
            }
        }

        public double Amount
        {
            get
            {
                return this.amount;
            }

            set
            {
                this.amount = value;
                this.Insert(enk.Amount, true);
            }
        }

        public string PlusFormula
        {
            get
            {
                return this.plusFormula;
            }

            set
            {
                this.plusFormula = value;
                this.SetPlusFormula(this.plusFormula);
                this.Insert(enk.Plus, true);
            }
        }

        public string MinusFormula
        {
            get
            {
                return this.minusFormula;
            }

            set
            {
                this.minusFormula = value;
                this.SetMinusFormula(this.minusFormula);
                this.Insert(enk.Minus, true);
            }
        }

        public Nullable<double>[] PlusValues
        {
            get
            {
                return this.plusValues;
            }
        }

        public Nullable<double>[] MinusValues
        {
            get
            {
                return this.minusValues;
            }
        }

        public ChartSeries Context
        {
            get
            {
                return this.series;
            }
        }

        public void ResetFormat()
        {
            base.Format = this.CreateDefaultFormat();
        }

        public override void Delete()
        {
            this.include = ErrorBarInclude.None;
        }

        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(this.series.Chart, null, () => this.CreateAccentColor(), null, null);
        }

        protected override ShapeFormat CreateDefaultFormat()
        {
            ShapeFormat shapeFormat = base.CreateDefaultFormat();
            shapeFormat.Line.Weight = FormulaUtil.EmuToPoints(9525);
            shapeFormat.Line.DashStyle = LineDashStyle.Solid;
            return shapeFormat;
        }

        internal SolidColorFormat CreateAccentColor()
        {
            return new SolidColorFormat(this.series.SplitSettings.ParentChart, null) { ObjectThemeColor = (ThemeColor)Enum.Parse(typeof(ThemeColor), "Accent" + (this.series.ExplicitIndex % 6 + 1).ToString(), false) };
        }

        public void Apply(SeriesRoot source, WorkbookContext3 context)
        {
            this.model = source;
            if (source.SymbolHolder != null)
            {
                this.Direction = ChartTypeHelper.FromModelErrorBarDirection(source.SymbolHolder.Symbol);
            }

            if (source.Resize != null)
            {
                this.Include = ChartTypeHelper.FromModelErrorBarInclude(source.Resize.Mode);
            }

            if (source.Size != null)
            {
                this.ErrorType = ChartTypeHelper.FromModelErrorBarType(source.Size.Mode);
            }

            if (source.Geometry != null)
            {
                this.EndStyle = source.Geometry.Value ? EndStyleCap.NoCap : EndStyleCap.Cap;
            }

            if (source.Brush != null)
            {
                this.Amount = source.Brush.Number;
            }

            if (this.ErrorType == ErrorBarType.Custom)
            {
                if (source.Shadow != null)
                {
                    this.Insert(enk.Plus, true);
                    this.ReadCustomValues(source.Shadow, true);
                }

                if (source.Shadow2 != null)
                {
                    this.Insert(enk.Minus, true);
                    this.ReadCustomValues(source.Shadow2, false);
                }
            }

            if (source.Transform != null)
            {
                if (this.format == null)
                {
                    this.format = new ShapeFormat(this.series.Chart, null, null, null, null);
                }

                this.format.Apply(source.Transform, context);
            }
            else
            {
                this.format = null;
            }
        }

        private void ReadCustomValues(ExtensionContainer container, bool isPlus)
        {
            string formula;
            List<Nullable<double>> values;
            this.series.ExtractValues(container, out formula, out values);
            if (isPlus)
            {
                if (!string.IsNullOrEmpty(formula))
                {
                    this.plusFormula = formula;
                    if (this.series.Worksheet != null && this.series.Worksheet.Workbook != null && this.series.Worksheet.Workbook.EnableCalculation)
                    {
                        this.SetPlusFormula(formula);
                    }
                    else if (values != null)
                    {
                        this.plusValues = values.ToArray();
                    }
                }
                else if (values != null)
                {
                    this.plusFormula = "={" + string.Join(",", values) + "}";
                    this.plusValues = values.ToArray();
                }
            }
            else if (!string.IsNullOrEmpty(formula))
            {
                this.minusFormula = formula;
                if (this.series.Worksheet != null && this.series.Worksheet.Workbook != null && this.series.Worksheet.Workbook.EnableCalculation)
                {
                    this.SetMinusFormula(formula);
                }
                else if (values != null)
                {
                    this.minusValues = values.ToArray();
                }
            }
            else if (values != null)
            {
                this.minusFormula = "={" + string.Join(",", values) + "}";
                this.minusValues = values.ToArray();
            }
        }

        private void SetMinusFormula(string formula)
        {
            formula = this.series.StripFormulaPrefix(formula);
            if (string.IsNullOrEmpty(formula))
            {
                this.minusReferences = null;
                return;
            }

            try
            {
                this.minusBinding = this.series.ReplaceFormulaReference(this.minusBinding, formula, this.OnMinusFormulaChanged, this.OnMinusFormulaUpdated);
            }
            catch (InvalidFormulaException exception)
            {
                throw exception;
            }

            if (this.minusBinding != null && this.minusBinding.Spec != null)
            {
                FormulaBody body = (FormulaBody)this.minusBinding.Spec;
                this.minusValues = this.EvaluateOperand(body.Parsed.Root, false);
            }
        }

        private void SetPlusFormula(string formula)
        {
            formula = this.series.StripFormulaPrefix(formula);
            if (string.IsNullOrEmpty(formula))
            {
                this.plusReferences = null;
                this.plusFormula = null;
                return;
            }

            try
            {
                this.plusBinding = this.series.ReplaceFormulaReference(this.plusBinding, formula, this.OnPlusFormulaChanged, this.OnPlusFormulaUpdated);
            }
            catch (InvalidFormulaException exception)
            {
                throw exception;
            }

            if (this.plusBinding != null && this.plusBinding.Spec != null)
            {
                FormulaBody body = (FormulaBody)this.plusBinding.Spec;
                this.plusValues = this.EvaluateOperand(body.Parsed.Root, true);
            }
        }

        public SeriesRoot Create(WorkbookContext3 context, bool reuse)
        {
            SeriesRoot result = null;
            if (this.model != null)
            {
                result = reuse ? this.model : this.model.Clone();
            }
            else
            {
                result = new SeriesRoot();
            }

            if (this.TryAdd(enk.Direction, false))
            {
                if (ChartTypeHelper.IsScatterType(this.series.ChartType) || ChartTypeHelper.IsBubbleType(this.series.ChartType))
                {
                    result.SymbolHolder = (SymbolHolder)ChartTypeHelper.ToModelErrorBarDirection(this.Direction);
                }
            }

            if (this.TryAdd(enk.Type, false))
            {
                result.Resize = (ResizeModeOption)ChartTypeHelper.ToModelErrorBarInclude(this.Include);
            }

            if (this.TryAdd(enk.ValueType, false))
            {
                result.Size = (SizeModeOption)ChartTypeHelper.ToModelErrorBarType(this.ErrorType);
            }

            if (this.TryAdd(enk.EndStyle, false))
            {
                result.Geometry = this.EndStyle == EndStyleCap.NoCap;
            }

            if (this.TryAdd(enk.Amount, false) && this.ErrorType != ErrorBarType.Custom && this.ErrorType != ErrorBarType.StError)
            {
                result.Brush = this.Amount;
            }
            else
            {
                result.Brush = null;
            }

            if (this.TryAdd(enk.Plus, false) && this.ErrorType == ErrorBarType.Custom)
            {
                result.Shadow = this.CreateValueSource(true);
            }
            else
            {
                result.Shadow = null;
            }

            if (this.TryAdd(enk.Minus, false) && this.ErrorType == ErrorBarType.Custom)
            {
                result.Shadow2 = this.CreateValueSource(false);
            }
            else
            {
                result.Shadow2 = null;
            }

            if (this.format != null)
            {
                result.Transform = this.format.Create(context, reuse);
            }

            return result;
        }

        private ExtensionContainer CreateValueSource(bool isPlus)
        {
            ExtensionContainer container = new ExtensionContainer();
            string formula = null;
            ExtensionPart part;
            if (isPlus)
            {
                if (this.plusBinding != null)
                {
                    formula = this.series.GetFormulaText(this.plusBinding.Spec, false, true);
                }

                part = this.series.CreateNumericData(formula, this.plusReferences, this.plusValues);
            }
            else
            {
                if (this.minusBinding != null)
                {
                    formula = this.series.GetFormulaText(this.minusBinding.Spec, false, true);
                }

                part = this.series.CreateNumericData(formula, this.minusReferences, this.minusValues);
            }

            if (string.IsNullOrEmpty(formula))
            {
                container.Extension = part;
            }
            else
            {
                ExtensionContent content = new ExtensionContent();
                content.Identifier = formula;
                content.ExtensionPart = part;
                container.Content = content;
            }

            return container;
        }

        internal void RefreshValues(List<CellRange4> ranges)
        {
            if (this.series.IntersectsRanges(this.plusReferences, ranges) && this.plusReferences != null && this.plusReferences.Count > 0)
            {
                List<object> plusCells = this.ReadReferenceValues(this.plusReferences);
                this.plusValues = this.ToNumbers(plusCells.ToArray());
            }

            if (this.series.IntersectsRanges(this.minusReferences, ranges) && this.minusReferences != null && this.minusReferences.Count > 0)
            {
                List<object> minusCells = this.ReadReferenceValues(this.minusReferences);
                this.minusValues = this.ToNumbers(minusCells.ToArray());
            }
        }

        private List<object> ReadReferenceValues(List<CellReference> references)
        {
            List<object> result = new List<object>();
            List<object[,]> grids = new List<object[,]>();
            if (this.series.PlotVisibleOnly)
            {
                if (!this.series.HasHiddenValues)
                {
                    grids = ChartTypeHelper.ReadValueGrids(this.series.Worksheet, references, true);
                }
            }
            else
            {
                grids = ChartTypeHelper.ReadValueGrids(this.series.Worksheet, references, false);
            }

            foreach (object[,] grid in grids)
            {
                if (grid != null)
                {
                    object[,] cells = grid;
                    int lastRow = cells.GetUpperBound(0);
                    int lastColumn = cells.GetUpperBound(1);
                    for (int row = cells.GetLowerBound(0); row <= lastRow; row++)
                    {
                        for (int column = cells.GetLowerBound(1); column <= lastColumn; column++)
                        {
                            object value = cells[row, column];
                            result.Add(value);
                        }
                    }
                }
            }

            return result;
        }

        private Nullable<double>[] ToNumbers(object[] values)
        {
            List<Nullable<double>> numbers = new List<Nullable<double>>();
            foreach (object value in values)
            {
                Nullable<double> number;
                if (ChartTypeHelper.TryConvertToNumber(value, out number))
                {
                    numbers.Add(number);
                }
                else
                {
                    numbers.Add(new Nullable<double>(0));
                }
            }

            return numbers.ToArray();
        }

        private void OnPlusFormulaChanged(object sender, EventArgs e)
        {
            FormulaBody body = (FormulaBody)this.plusBinding.Spec;
            this.plusValues = this.EvaluateOperand(body.Parsed.Root, true);
        }

        private void OnPlusFormulaUpdated(object sender, EventArgs e)
        {
            FormulaBody body = (FormulaBody)this.plusBinding.Spec;
            this.plusValues = this.EvaluateOperand(body.Parsed.Root, true);
        }

        private void OnMinusFormulaChanged(object sender, EventArgs e)
        {
            FormulaBody body = (FormulaBody)this.minusBinding.Spec;
            this.minusValues = this.EvaluateOperand(body.Parsed.Root, false);
        }

        private void OnMinusFormulaUpdated(object sender, EventArgs e)
        {
            FormulaBody body = (FormulaBody)this.minusBinding.Spec;
            this.minusValues = this.EvaluateOperand(body.Parsed.Root, false);
        }

        private Nullable<double>[] EvaluateOperand(FormulaToken2 token, bool isPlus)
        {
            NumberToken number = token as NumberToken;
            if (number != null && number.Value % 1 != 0)
            {
                throw new ArgumentException(Resources.ResourceStrings.ExceptionDrawingNotInteger2);
            }

            if (number != null)
            {
                return new Nullable<double>[] { number.Value };
            }

            if (token is NameToken)
            {
                return this.EvaluateName(token as NameToken, isPlus);
            }

            if (token is ArrayToken)
            {
                CellMatrix matrix = ((ArrayToken)token).Values;
                object[] values = new object[matrix.GetDimension(1)];
                for (int index = 0; index < values.Length; index++)
                {
                    values[index] = matrix[0, index].NumberValue;
                }

                return this.ToNumbers(values);
            }

            List<CellReference> references = ChartTypeHelper.FlattenReferences(token, false);
            if (references != null && references.Count > 0)
            {
                if (isPlus)
                {
                    this.plusReferences = references;
                }
                else
                {
                    this.minusReferences = references;
                }

                List<object> cells = this.ReadReferenceValues(references);
                return this.ToNumbers(cells.ToArray());
            }

            return null;
        }

        private Nullable<double>[] EvaluateName(NameToken nameToken, bool isPlus)
        {
            if (!this.series.Worksheet.Workbook.EnableCalculation)
            {
                return null;
            }

            object result = this.series.Worksheet.Evaluate(nameToken.Name, true);
            if (result is List<CellReference>)
            {
                List<CellReference> references = result as List<CellReference>;
                if (references != null && references.Count > 0)
                {
                    if (isPlus)
                    {
                        this.plusReferences = references;
                    }
                    else
                    {
                        this.minusReferences = references;
                    }

                    List<object> cells = this.ReadReferenceValues(references);
                    return this.ToNumbers(cells.ToArray());
                }

                return null;
            }
            else if (result is Array)
            {
                Array array = result as Array;
                List<object> items = new List<object>();
                foreach (object item in array)
                {
                    items.Add(item);
                }

                return this.ToNumbers(items.ToArray());
            }

            return null;
        }
    }
}
