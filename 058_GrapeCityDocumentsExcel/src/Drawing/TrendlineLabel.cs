/*
 * Builds and stores the text box that shows a trendline's fitted equation and R² value, and
 * converts it to and from a LabelBox model. HasFlag returns either text set by the user or text
 * made by RgoGenerator. RgoGenerator takes the owning series' y values and x positions, fits the
 * curve for the trendline type and formats each coefficient with FormatNumber. Linear fits are
 * solved directly in code. Polynomial, logarithmic, exponential and power fits are written as
 * spreadsheet LINEST formulas over array literals from FormatValues and evaluated by the
 * worksheet, which yields empty text when workbook calculation is off. Apply loads number format,
 * shape and font settings, and Create writes them back, reusing the loaded model when present.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class TrendlineLabel : ChartFormatHolder<TrendlineLabelProperty>, IConverter<LabelBox>
    {
        protected Trendline trendline;

        /// <summary>
        /// Text body holding the label text and font. ResetTextFrame replaces it, so other code
        /// should reach it through TextFormat instead of keeping a reference.
        /// </summary>
        protected ShapeTextFrame textFrame;

        /// <summary>
        /// Becomes null once NumberFormatLinked is set true; the NumberFormat getter then reports
        /// "General".
        /// </summary>
        protected string numberFormat;

        protected bool numberFormatLinked;

        protected bool autoText;

        protected bool? linkedOverride;

        /// <summary>
        /// The chart's own format; its font seeds every text frame this label creates.
        /// </summary>
        protected ChartElementFormat defaultStyle;

        private readonly NumberFormatFactory formatFactory;

        /// <summary>
        /// The LabelBox last given to Apply; Create starts from it so that properties this class
        /// does not touch are carried over.
        /// </summary>
        protected LabelBox? model;

        public TrendlineLabel(Trendline trendline): base(null)
        {
            // A new label shows automatic text in the General format, linked to the source data,
            // with a 9-point font.
            numberFormat = "General";
            numberFormatLinked = true;
            autoText = true;
            formatFactory = new NumberFormatFactory();
            this.trendline = trendline;
            defaultStyle = this.trendline.Owner.Chart.ChartFormat;
            textFrame = new ShapeTextFrame(HostChart.Owner, defaultStyle.Font as FontFormat, null);
            textFrame.TextRange.Font.Size = 9.0;
        }

        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(HostChart, null, null, null, null);
        }

        public virtual bool AutoText { get => autoText; set => autoText = value; }

        public int Rotation { get => EffectiveFormat.Angle; set => EffectiveFormat.Angle = value; }

        public TextDirection Direction { get => EffectiveFormat.Direction; set => EffectiveFormat.Direction = value; }

        public IFontFormat Font => TextFormat.TextFormat.Font;

        public IChartFormat Format5 => base.Format;

        public virtual string NumberFormat
        {
            get
            {
                // Null and empty both read as "General", which FormatNumber treats as the default
                // formatter.
                if (!string.IsNullOrEmpty(numberFormat))
                {
                    return numberFormat;
                }
                return "General";
            }
            set
            {
                // Any assignment unlinks the format from the source. An empty value removes the
                // stored NumberFormat key, so only the linked flag stays recorded.
                numberFormat = value;
                if (string.IsNullOrEmpty(value))
                {
                    this.Remove(TrendlineLabelProperty.NumberFormat);
                }
                else
                {
                    Dirty(TrendlineLabelProperty.NumberFormat);
                }
                numberFormatLinked = false;
                Dirty(TrendlineLabelProperty.NumberFormatLinked);
            }
        }

        public virtual bool NumberFormatLinked
        {
            get => numberFormatLinked;
            set
            {
                numberFormatLinked = value;
                Dirty(TrendlineLabelProperty.NumberFormatLinked);
                // Linking clears the explicit format, so NumberFormat then reads "General" and
                // FormatNumber uses the default formatter.
                if (value)
                {
                    numberFormat = null;
                    this.Remove(TrendlineLabelProperty.NumberFormat);
                }
            }
        }

        public Trendline Trendline => trendline;

        public string HasFlag(WorkbookContext3 size)
        {
            // Generated text is returned while AutoText is on; once SetText turns it off, the
            // stored text is returned instead.
            if (AutoText)
            {
                return RgoGenerator(size);
            }
            return TextFormat.Text2;
        }

        /// <summary>
        /// Builds a formula array literal: [1.5, -2, 3] becomes "{1.5,-2,3}". The invariant culture
        /// keeps the decimal point from clashing with the comma used between elements, and the
        /// trailing comma is removed after the loop.
        /// </summary>
        public string FormatValues(List<double> list)
        {
            StringBuilder str = new StringBuilder("{");
            if (list != null)
            {
                foreach (double num in list)
                {
                    str.Append(num.ToString(CultureInfo.InvariantCulture));
                    str.Append(",");
                }
            }
            str = str.Remove(str.Length - 1, 1);
            str.Append("}");
            return str.ToString();
        }

        /// <summary>
        /// X inputs for the fit. Scatter charts use the real x values; other chart types use the
        /// positions 1 to n, so three categories give 1, 2, 3.
        /// </summary>
        private List<double> _initTrendlineValues(ChartSeries series)
        {
            List<double> list = new List<double>();
            if (ChartTypeHelper.IsScatterType(series.ChartType))
            {
                foreach (object obj in series.XValues)
                {
                    list.Add(Convert.ToDouble(obj));
                }
                return list;
            }
            for (int i = 0; i < series.XValues.Length; i++)
            {
                list.Add(i + 1);
            }
            return list;
        }

        /// <summary>
        /// Y inputs for the fit. Each missing value counts as 0.0, so 4, null, 6 gives 4, 0, 6;
        /// with no values at all the list is empty.
        /// </summary>
        private List<double> _initSeriesValues(ChartSeries series)
        {
            List<double> list = new List<double>();
            if (series.Values == null)
            {
                return list;
            }
            foreach (double? arg in series.Values)
            {
                if (arg == null)
                {
                    list.Add(0.0);
                }
                else
                {
                    list.Add(Convert.ToDouble(arg));
                }
            }
            return list;
        }

        private string RgoGenerator(WorkbookContext3 size)
        {
            ChartSeries series = trendline.Owner;
            // list holds y and series2 holds x, and str and str2 are the same values as array
            // literals for the LINEST formulas. num and num2 carry the fitted coefficients from
            // the equation part to the R² part.
            List<double> list = _initSeriesValues(series);
            List<double> series2 = _initTrendlineValues(series);
            List<double> list2 = new List<double>();
            string str = FormatValues(list);
            string str2 = FormatValues(series2);
            StringBuilder stringBuilder = new StringBuilder();
            double num = 0.0;
            double num2 = 0.0;
            string text = "";
            string arg = "";
            // Each fit that returns the wrong number of coefficients ends the method with an empty
            // string. Types with no case here, such as moving average, produce an empty string as
            // well.
            switch (trendline.Type)
            {
                case TrendlineType.Linear:
                    if (trendline.DisplayEquation)
                    {
                        // Coefficients come back slope first, then intercept. For x 1,2,3 and y
                        // 2,4,6 the slope is 2 and the intercept 0, so the text is "y = 2x"
                        // because a zero intercept is left out.
                        List<double> list3 = _linestAlogo(series2, list);
                        if (list3.Count != 2)
                        {
                            return "";
                        }
                        num2 = list3[0];
                        num = list3[1];
                        stringBuilder.Append("y = ");
                        stringBuilder.Append(FormatNumber(num2));
                        stringBuilder.Append("x");
                        if (num != 0.0)
                        {
                            text = FormatNumber(num);
                            // A negative coefficient is written as a subtraction: an intercept of
                            // -1.5 gives "y = 2x - 1.5" rather than "+ -1.5".
                            if (text.StartsWith("-"))
                            {
                                stringBuilder.Append(" - ");
                                stringBuilder.Append(text.Substring(1));
                            }
                            else
                            {
                                stringBuilder.Append(" + ");
                                stringBuilder.Append(text);
                            }
                        }
                    }
                    if (trendline.DisplayRSquared)
                    {
                        // If the equation was built, its coefficients are already in num and num2,
                        // so only a vertical-tab separator is added; otherwise the fit is run
                        // here.
                        if (trendline.DisplayEquation)
                        {
                            stringBuilder.Append("\v");
                        }
                        else
                        {
                            List<double> list4 = _linestAlogo(series2, list);
                            if (list4.Count != 2)
                            {
                                return "";
                            }
                            num2 = list4[0];
                            num = list4[1];
                        }
                        foreach (double num3 in series2)
                        {
                            // Fitted y for each x; _linearEvolve takes the intercept before the
                            // slope.
                            list2.Add(_linearEvolve(num, num2, Convert.ToDouble(num3)));
                        }
                        string str3 = FormatNumber(_rsq(list, list2));
                        stringBuilder.Append("R² = ");
                        stringBuilder.Append(str3);
                    }
                    break;
                case TrendlineType.Polynomial:
                    {
                        int order = trendline.Order;
                        List<double> list5 = new List<double>();
                        if (trendline.DisplayEquation)
                        {
                            // Returns the order coefficients from the highest power down, followed
                            // by the intercept, so order 2 must yield three values.
                            List<double> list6 = _linestBlogo(series.Worksheet, str, str2, order);
                            if (list6.Count != order + 1)
                            {
                                return "";
                            }
                            stringBuilder.Append("y = ");
                            for (int i = 0; i < order; i++)
                            {
                                num2 = list6[i];
                                list5.Add(num2);
                                text = FormatNumber(num2);
                                if (i == 0)
                                {
                                    stringBuilder.Append(text);
                                }
                                else if (text.StartsWith("-"))
                                {
                                    stringBuilder.Append(" - ");
                                    stringBuilder.Append(text.Substring(1));
                                }
                                else
                                {
                                    stringBuilder.Append(" + ");
                                    stringBuilder.Append(text);
                                }
                                stringBuilder.Append("x");
                                // The exponent is appended as plain digits, and only when it is
                                // above 1. Order 2 with coefficients 0.5 and -3 and intercept 7
                                // reads "y = 0.5x2 - 3x + 7".
                                if (order - i > 1)
                                {
                                    stringBuilder.Append(order - i);
                                }
                            }
                            // Unlike the linear case, the constant term is always written, even
                            // when it is zero.
                            num = list6[order];
                            text = FormatNumber(num);
                            if (text.StartsWith("-"))
                            {
                                stringBuilder.Append(" - ");
                                stringBuilder.Append(text.Substring(1));
                            }
                            else
                            {
                                stringBuilder.Append(" + ");
                                stringBuilder.Append(text);
                            }
                        }
                        if (trendline.DisplayRSquared)
                        {
                            if (trendline.DisplayEquation)
                            {
                                stringBuilder.Append("\v");
                            }
                            else
                            {
                                List<double> list7 = _linestBlogo(series.Worksheet, str, str2, order);
                                if (list7.Count != order + 1)
                                {
                                    return "";
                                }
                                for (int j = 0; j < order; j++)
                                {
                                    // list5 keeps the same highest-power-first order that
                                    // _polyEvolve expects.
                                    list5.Add(list7[j]);
                                }
                                num = list7[order];
                            }
                            list2 = new List<double>();
                            foreach (double num4 in series2)
                            {
                                list2.Add(_polyEvolve(num, list5, Convert.ToDouble(num4)));
                            }
                            string str5 = FormatNumber(_rsq(list, list2));
                            stringBuilder.Append("R² = ");
                            stringBuilder.Append(str5);
                        }
                        break;
                    }
                case TrendlineType.Logarithmic:
                    if (trendline.DisplayEquation)
                    {
                        // Gives the coefficient of ln(x) and then the constant, producing text
                        // such as "y = 2ln(x) + 1".
                        List<double> list8 = _linestClogo(series.Worksheet, str, str2);
                        if (list8.Count != 2)
                        {
                            return "";
                        }
                        num = list8[0];
                        num2 = list8[1];
                        stringBuilder.Append("y = ");
                        stringBuilder.Append(FormatNumber(num));
                        stringBuilder.Append("ln(x)");
                        arg = FormatNumber(num2);
                        if (arg.StartsWith("-"))
                        {
                            stringBuilder.Append(" - ");
                            stringBuilder.Append(arg.Substring(1));
                        }
                        else
                        {
                            stringBuilder.Append(" + ");
                            stringBuilder.Append(arg);
                        }
                    }
                    if (trendline.DisplayRSquared)
                    {
                        if (trendline.DisplayEquation)
                        {
                            stringBuilder.Append("\v");
                        }
                        else
                        {
                            List<double> list9 = _linestClogo(series.Worksheet, str, str2);
                            if (list9.Count != 2)
                            {
                                return "";
                            }
                            num = list9[0];
                            num2 = list9[1];
                        }
                        foreach (double num5 in series2)
                        {
                            list2.Add(_logEvolve(num, num2, Convert.ToDouble(num5)));
                        }
                        string str6 = FormatNumber(_rsq(list, list2));
                        stringBuilder.Append("R² = ");
                        stringBuilder.Append(str6);
                    }
                    break;
                case TrendlineType.Exponential:
                    if (trendline.DisplayEquation)
                    {
                        List<double> list10 = _linestElogo(series.Worksheet, str, str2);
                        if (list10.Count != 2)
                        {
                            return "";
                        }
                        // num is the multiplier and num2 the rate, so a = 3 and b = 0.5 read "y =
                        // 3e0.5x" with the exponent inline.
                        num = list10[0];
                        num2 = list10[1];
                        stringBuilder.Append("y = ");
                        stringBuilder.Append(FormatNumber(num));
                        stringBuilder.Append("e");
                        stringBuilder.Append(FormatNumber(num2));
                        stringBuilder.Append("x");
                    }
                    if (trendline.DisplayRSquared)
                    {
                        if (trendline.DisplayEquation)
                        {
                            stringBuilder.Append("\v");
                        }
                        else
                        {
                            List<double> list11 = _linestElogo(series.Worksheet, str, str2);
                            if (list11.Count != 2)
                            {
                                return "";
                            }
                            num = list11[0];
                            num2 = list11[1];
                        }
                        list2 = new List<double>();
                        foreach (double num6 in series2)
                        {
                            list2.Add(_expEvolve(num, num2, Convert.ToDouble(num6)));
                        }
                        string str7 = FormatNumber(_rsq(list, list2));
                        stringBuilder.Append("R² = ");
                        stringBuilder.Append(str7);
                    }
                    break;
                case TrendlineType.Power:
                    if (trendline.DisplayEquation)
                    {
                        List<double> list12 = _linestDlogo(series.Worksheet, str, str2);
                        if (list12.Count != 2)
                        {
                            return "";
                        }
                        // num is the multiplier and num2 the exponent, so a = 2 and b = 1.5 read
                        // "y = 2x1.5".
                        num = list12[0];
                        num2 = list12[1];
                        stringBuilder.Append("y = ");
                        stringBuilder.Append(FormatNumber(num));
                        stringBuilder.Append("x");
                        stringBuilder.Append(FormatNumber(num2));
                    }
                    if (trendline.DisplayRSquared)
                    {
                        if (trendline.DisplayEquation)
                        {
                            stringBuilder.Append("\v");
                        }
                        else
                        {
                            List<double> list13 = _linestDlogo(series.Worksheet, str, str2);
                            if (list13.Count != 2)
                            {
                                return "";
                            }
                            num = list13[0];
                            num2 = list13[1];
                        }
                        foreach (double num7 in series2)
                        {
                            list2.Add(_powerEvolve(num, num2, Convert.ToDouble(num7)));
                        }
                        string str8 = FormatNumber(_rsq(list, list2));
                        stringBuilder.Append("R² = ");
                        stringBuilder.Append(str8);
                    }
                    break;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Least-squares line built from the sums Σx, Σy, Σx² and Σxy. It returns slope then
        /// intercept, or an empty list when a result is NaN.
        /// </summary>
        private List<double> _linestAlogo(List<double> x, List<double> y)
        {
            List<double> list = new List<double>();
            int count = x.Count;
            double num = 0.0;
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            for (int i = 0; i < count; i++)
            {
                num += x[i];
                num2 += y[i];
                num3 += x[i] * x[i];
                num4 += x[i] * y[i];
            }
            if (!trendline.InterceptIsAuto)
            {
                // With a fixed intercept c, the best slope for a line through (0, c) is (Σxy −
                // c·Σx)/Σx².
                double num5 = (num4 - trendline.Intercept * num) / num3;
                if (double.IsNaN(num5))
                {
                    return list;
                }
                list.Add(num5);
                list.Add(trendline.Intercept);
            }
            else
            {
                // Closed-form normal equations. Example: for x 1,2,3 and y 2,4,6, Σx = 6, Σy = 12,
                // Σx² = 14 and Σxy = 28. The denominator is 3·14 − 36 = 6, the intercept (168 −
                // 168)/6 = 0 and the slope (84 − 72)/6 = 2.
                double num6 = (num3 * num2 - num * num4) / (count * num3 - num * num);
                double num7 = (count * num4 - num * num2) / (count * num3 - num * num);
                // 0/0 cases give NaN and so an empty list. Examples are an empty series and a
                // single point, where the denominator is 1·1 − 1 = 0 and both numerators are zero.
                if (double.IsNaN(num6) || double.IsNaN(num7))
                {
                    return list;
                }
                list.Add(num7);
                list.Add(num6);
            }
            return list;
        }

        /// <summary>
        /// Fits y = a·e^(bx) by a linear fit of ln y against x. EXP of LINEST's intercept (row 1,
        /// column 2) gives a, and the first entry gives b; each value needs its own evaluation.
        /// </summary>
        private List<double> _linestElogo(DrawingContext engine, string seriesValuesAlgo, string xValuesAlgo)
        {
            List<double> list = new List<double>();
            // With calculation disabled, the list stays empty and the caller returns empty text.
            if (!engine.Workbook.EnableCalculation)
            {
                return list;
            }
            string algoText = "EXP(INDEX(LINEST(LN(" + seriesValuesAlgo + ")," + xValuesAlgo + "),1,2))";
            double value = Convert.ToDouble(engine.Evaluate(algoText, true));
            list.Add(value);
            algoText = "INDEX(LINEST(LN(" + seriesValuesAlgo + ")," + xValuesAlgo + "),1)";
            double value2 = Convert.ToDouble(engine.Evaluate(algoText, true));
            list.Add(value2);
            return list;
        }

        /// <summary>
        /// Polynomial fit made by running LINEST on y against the columns x^1 to x^n.
        /// </summary>
        private List<double> _linestBlogo(DrawingContext engine, string seriesValuesAlgo, string xValuesAlgo, int n)
        {
            List<double> list = new List<double>();
            if (!engine.Workbook.EnableCalculation)
            {
                return list;
            }
            // Builds the exponent row, for example "{1,2,3}" for n = 3.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("{");
            for (int i = 0; i < n; i++)
            {
                if (i > 0)
                {
                    stringBuilder.Append(",");
                }
                stringBuilder.Append(i + 1);
            }
            stringBuilder.Append("}");
            string text = stringBuilder.ToString();
            // Semicolons turn the value literals into columns, so POWER of a column by the
            // exponent row gives one column per power. For example, "{1,2}" becomes "{1;2}", and
            // with exponents {1,2} the rows are (1,1) and (2,4).
            seriesValuesAlgo = seriesValuesAlgo.Replace(",", ";");
            xValuesAlgo = xValuesAlgo.Replace(",", ";");
            string algoText = "";
            // LINEST returns coefficients in reverse order of the x columns, so column 1 holds the
            // x^n coefficient and column n+1 the intercept. This makes n+1 formula evaluations in
            // all.
            for (int j = 0; j < n; j++)
            {
                algoText = string.Concat(new string[]
                {
                    "INDEX(LINEST(",
                    seriesValuesAlgo,
                    ",POWER(",
                    xValuesAlgo,
                    ",",
                    text,
                    ")),1,",
                    (j + 1).ToString(),
                    ")"
                });
                double value = Convert.ToDouble(engine.Evaluate(algoText, true));
                list.Add(value);
            }
            algoText = string.Concat(new string[]
            {
                "INDEX(LINEST(",
                seriesValuesAlgo,
                ",POWER(",
                xValuesAlgo,
                ",",
                text,
                ")),1,",
                (n + 1).ToString(),
                ")"
            });
            double value2 = Convert.ToDouble(engine.Evaluate(algoText, true));
            list.Add(value2);
            return list;
        }

        /// <summary>
        /// Fits y = a·ln x + b by a linear fit of y against LN(x): the first entry is the slope a
        /// and column 2 is the intercept b.
        /// </summary>
        private List<double> _linestClogo(DrawingContext engine, string seriesValuesAlgo, string xValuesAlgo)
        {
            List<double> list = new List<double>();
            if (!engine.Workbook.EnableCalculation)
            {
                return list;
            }
            string algoText = "INDEX(LINEST(" + seriesValuesAlgo + ",LN(" + xValuesAlgo + ")),1)";
            double value = Convert.ToDouble(engine.Evaluate(algoText, true));
            list.Add(value);
            algoText = "INDEX(LINEST(" + seriesValuesAlgo + ",LN(" + xValuesAlgo + ")),1,2)";
            double value2 = Convert.ToDouble(engine.Evaluate(algoText, true));
            list.Add(value2);
            return list;
        }

        /// <summary>
        /// Fits y = a·x^b by a linear fit of LN(y) against LN(x). EXP of the intercept gives a and
        /// the slope gives b; the empty const and stats arguments leave LINEST's defaults.
        /// </summary>
        private List<double> _linestDlogo(DrawingContext engine, string seriesValuesAlgo, string xValuesAlgo)
        {
            List<double> list = new List<double>();
            if (!engine.Workbook.EnableCalculation)
            {
                return list;
            }
            string algoText = string.Concat(new string[] { "EXP(INDEX(LINEST(LN(", seriesValuesAlgo, "),LN(", xValuesAlgo, "),,),1,2))" });
            double value = Convert.ToDouble(engine.Evaluate(algoText, true));
            list.Add(value);
            algoText = string.Concat(new string[]{ "INDEX(LINEST(LN(", seriesValuesAlgo, "),LN(", xValuesAlgo, "),,),1)" });
            double value2 = Convert.ToDouble(engine.Evaluate(algoText, true));
            list.Add(value2);
            return list;
        }

        /// <summary>
        /// This and the following helpers evaluate the fitted curve at one x. Their parameter order
        /// matches how RgoGenerator stores num and num2 for each type.
        /// </summary>
        private double _linearEvolve(double b, double m, double x)
        {
            return m * x + b;
        }

        private double _expEvolve(double a, double b, double x)
        {
            return a * Math.Exp(b * x);
        }

        private double _logEvolve(double a, double b, double x)
        {
            return a * Math.Log(x) + b;
        }

        /// <summary>
        /// Coefficient i multiplies x^(Count − i). For [0.5, -3] with b = 7 at x = 2, the result is
        /// 0.5·4 − 3·2 + 7 = 3.
        /// </summary>
        private double _polyEvolve(double b, List<double> polyList, double x)
        {
            double num = 0.0;
            for (int i = 0; i < polyList.Count; i++)
            {
                double num2 = polyList[i];
                num += num2 * Math.Pow(x, polyList.Count - i);
            }
            return num + b;
        }

        private double _powerEvolve(double a, double b, double x)
        {
            return a * Math.Pow(x, b);
        }

        /// <summary>
        /// Squared correlation between the actual and fitted values: (Σ(y−ȳ)(yf−ȳf))² /
        /// (Σ(y−ȳ)²·Σ(yf−ȳf)²). The loop runs over y.Count, so yf needs at least as many entries;
        /// an exact fit gives 1.
        /// </summary>
        private double _rsq(List<double> y, List<double> yf)
        {
            double num = 0.0;
            double num2 = 0.0;
            foreach (double num3 in y)
            {
                num += num3;
            }
            num2 = num / y.Count;
            double num4 = 0.0;
            double num5 = 0.0;
            foreach (double num6 in yf)
            {
                num4 += num6;
            }
            num5 = num4 / yf.Count;
            double num7 = 0.0;
            double num8 = 0.0;
            double num9 = 0.0;
            for (int i = 0; i < y.Count; i++)
            {
                num7 += (y[i] - num2) * (yf[i] - num5);
                num8 += (y[i] - num2) * (y[i] - num2);
                num9 += (yf[i] - num5) * (yf[i] - num5);
            }
            return num7 * num7 / (num8 * num9);
        }

        private string FormatNumber(double value)
        {
            // "General" goes to the default formatter. Any other format string is rendered by a
            // formatter built for the series' number-format culture.
            if (!string.IsNullOrEmpty(NumberFormat))
            {
                if ("General".Equals(NumberFormat))
                {
                    return _defaultFormatter(value);
                }
                return formatFactory.CreateFormatter(NumberFormat, trendline.Owner.GetNumberFormatCulture(), false).FormatText(value);
            }
            return _defaultFormatter(value);
        }

        private string _defaultFormatter(double value)
        {
            // Values whose plain text is in exponential form are shown with a one-digit mantissa,
            // so 1.23E-07 becomes "1E-07".
            if (value.ToString().Contains("e") || value.ToString().Contains("E"))
            {
                return value.ToString("0E+00");
            }
            // Digits in the integer part, ignoring the sign. The cast truncates, so -0.5 counts
            // the single digit of "0".
            int num = ((long)value).ToString().Replace("-", "").Length;
            int num2 = 5 - num;
            // Keeps five digits across the integer and fraction parts and trims trailing zeros:
            // 3.14159265 gives "3.1416", 1234.5678 gives "1234.6", and 2.0 gives "2". Beyond five
            // integer digits the value is rounded, so 123456.7 gives "123457".
            return (num2 > 0) ? value.ToString("0." + new string('0', num2)).TrimEnd('0').TrimEnd('.') : ((long)Math.Round(value)).ToString();
        }

        public ITextFrame TextFrame => textFrame;

        public void SetText(string text)
        {
            // Stores fixed text and turns AutoText off so HasFlag returns it instead of a
            // generated equation. Both keys are marked for Create.
            TextFormat.Text2 = text;
            Dirty(TrendlineLabelProperty.Text);
            autoText = false;
            Dirty(TrendlineLabelProperty.AutoText);
        }

        public override void Delete()
        {
            // Hides the label by clearing both display flags, after which Trendline.Label returns
            // null.
            trendline.DisplayEquation = false;
            trendline.DisplayRSquared = false;
        }

        public virtual bool Validate(bool considerChildrenOnly = false)
        {
            // Returns true as soon as the font, and then the shape format, reports true. Only
            // otherwise does the check fall through to the base with considerChildrenOnly.
            if ((textFrame.TextBody.TextFormat.Font as IHierarchyNode<FontPropertyKind>).Validate(false))
            {
                return true;
            }
            if (format != null && format.Validate(false))
            {
                return true;
            }
            return base.Validate(considerChildrenOnly);
        }

        public void Apply(LabelBox trendlabel, WorkbookContext3 size)
        {
            model = trendlabel;
            if (trendlabel.Text != null)
            {
                // The model text's Name is the number format, and its Visible flag, when it is
                // set, gives the linked state.
                numberFormat = trendlabel.Text.Name;
                Dirty(TrendlineLabelProperty.NumberFormat);
                if (trendlabel.Text.VisibleSet)
                {
                    numberFormatLinked = trendlabel.Text.Visible;
                    Dirty(TrendlineLabelProperty.NumberFormatLinked);
                }
            }
            ApplyFormat(trendlabel.Transform, size);
            // If the model has a soft-edge format and the line has a non-default colour type but
            // its weight is still -1.0, the weight is set to 0.75.
            if (trendlabel.Transform != null && trendlabel.Transform.SoftEdgeFormat != null && Format5.Line.Color.ColorType != default && Format5.Line.Weight == -1.0)
            {
                Format5.Line.Weight = 0.75;
            }
            // The text frame is replaced before font settings are applied, so fonts from an
            // earlier Apply do not carry over.
            ResetTextFrame();
            if (trendlabel.Outline != null)
            {
                GroupedExtension groupedExtension = new GroupedExtension();
                groupedExtension.Font = trendlabel.Outline;
                // A font given by the model is applied, and the method ends without reaching the
                // hierarchical and funnel handling below.
                EffectiveFormat.Apply(groupedExtension, size);
                return;
            }
            // Only hierarchical and funnel chart kinds without a model font get this step: a line
            // format built from a fixed three-byte payload is applied to the label font.
            if (ChartTypeHelper.IsHierarchical(HostChart.ChartKind) || ChartTypeHelper.IsFunnel(HostChart.ChartKind))
            {
                DrawingObjectOptions options = new DrawingObjectOptions();
                ChartFloor floor = new ChartFloor();
                SheetDrawingModel drawing = new SheetDrawingModel();
                drawing.Payload = new byte[]
                {
                    byte.MaxValue,
                    byte.MaxValue,
                    byte.MaxValue
                };
                floor.Line = drawing;
                options.LineFormat = floor;
                ((FontFormat)EffectiveFormat.TextFormat.Font).Apply(options, size);
            }
        }

        public void ResetTextFrame()
        {
            // The new frame takes its font from the chart's default style. Unlike the constructor,
            // no 9-point size is set here.
            ShapeTextFrame newTextFrame = new ShapeTextFrame(defaultStyle.Context.Owner, defaultStyle.Font as FontFormat, null);
            if (textFrame != null)
            {
                ((FontFormat)textFrame.TextBody.TextFormat.Font).Parent = null;
            }
            textFrame = newTextFrame;
        }

        public LabelBox? Create(WorkbookContext3 size, bool intact = true)
        {
            LabelBox? trendlabel = null;
            if (model != null)
            {
                // With intact true, the loaded model is updated in place; otherwise a clone is
                // filled so the stored model stays as loaded.
                trendlabel = intact ? model : model.Clone();
            }
            else
            {
                trendlabel = CreateModel();
            }
            // The number format and its linked flag are written together whenever either key has
            // been recorded.
            if (this.TryAdd(TrendlineLabelProperty.NumberFormat, false) || this.TryAdd(TrendlineLabelProperty.NumberFormatLinked, false))
            {
                trendlabel.Text = new FlaggedText();
                trendlabel.Text.Name = NumberFormat;
                trendlabel.Text.Visible = NumberFormatLinked;
            }
            trendlabel.Transform = ExtractFormat(size, intact);
            if ((textFrame.TextBody.TextFormat.Font as IHierarchyNode<FontPropertyKind>).Validate(false) || Validate(false))
            {
                trendlabel.Outline = textFrame.TextBody.Create(size, intact).Font;
            }
            else
            {
                trendlabel.Outline = null;
            }
            // Auto text keeps only the font in Outline and clears Position. With manual text bound
            // to a cell range, Position gets only the group; otherwise the whole text extension
            // goes into Position and Outline is cleared.
            if (AutoText)
            {
                trendlabel.Outline = TextFormat.Create(size, intact).Font;
                trendlabel.Position = null;
            }
            else
            {
                GroupedExtension extension = TextFormat.Create(size, intact);
                if (TextFormat.CellRangeRef.HasValue)
                {
                    trendlabel.Position = new GroupedExtension();
                    trendlabel.Position.Group = extension.Group;
                    trendlabel.Outline = extension.Font;
                }
                else
                {
                    trendlabel.Position = extension;
                    trendlabel.Outline = null;
                }
            }
            return trendlabel;
        }

        public LabelBox CreateModel()
        {
            // Used when nothing was loaded; the new model starts with empty LegendOptions.
            return new LabelBox
            {
                Legend = new LegendOptions()
            };
        }

        internal ChartObject HostChart => trendline.Owner.Chart;

        internal ChartTextBox TextFormat => textFrame.TextBody;

        internal ChartTextBox EffectiveFormat
        {
            get
            {
                // The fallback is a new object on every call, so values written through it while
                // TextFormat is null are not kept.
                if (TextFormat == null)
                {
                    return new ChartTextBox(HostChart.Owner, HostChart.ChartFormat.Font as FontFormat, null, null);
                }
                return TextFormat;
            }
        }

        internal Trendline OwnerTrendline => trendline;

    }
}
