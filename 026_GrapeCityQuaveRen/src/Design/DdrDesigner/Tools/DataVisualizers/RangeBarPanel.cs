/*
 * Edits the arguments of a RangeBar or RangeBarProgress expression and shows a live preview of the
 * bar. SetExpression fills seven editors from a parsed call, and GetExpression writes the call
 * text back from them. Every editor change or checkbox toggle calls UpdateRangeBarImage. That
 * method builds a preview expression from the editors, with the numbers made consistent and the
 * picture box size added, evaluates it, and displays the image. The checkbox chooses between the
 * five-argument and seven-argument forms and enables the two progress editors.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
    internal class RangeBarPanel : DataVisualizerBasePanel
    {
        private TypedValueEditor _rangeBarMinimum;
        private TypedValueEditor _rangeBarMaximum;
        private TypedValueEditor _rangeBarStartingValue;
        private TypedValueEditor _rangeBarLength;
        private TypedValueEditor _rangeBarColor;
        private TypedValueEditor _rangeBarProgressLength;
        private TypedValueEditor _rangeBarProgressColor;
        private CheckBoxEx chkRangeBarProgress;
        private PictureBox pbRangeBar;

        public RangeBarPanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator) : base(provider, expressionEvaluator)
        {
            // The editors must exist before the first preview, so layout setup runs before
            // UpdateRangeBarImage.
            InitializeComponent();
            UpdateRangeBarImage();
        }

        public override string GetExpression()
        {
            // Argument order is minimum, maximum, color, start, length, then progress color and
            // progress length for the progress form.
            return chkRangeBarProgress.Checked
                ? string.Format(CultureInfo.InvariantCulture, "=RangeBarProgress({0},{1},{2},{3},{4},{5},{6})",
                    ConvertToExpression(_rangeBarMinimum.ValueAsExpression),
                    ConvertToExpression(_rangeBarMaximum.ValueAsExpression),
                    ConvertToExpression(_rangeBarColor.ValueAsExpression),
                    ConvertToExpression(_rangeBarStartingValue.ValueAsExpression),
                    ConvertToExpression(_rangeBarLength.ValueAsExpression),
                    ConvertToExpression(_rangeBarProgressColor.ValueAsExpression),
                    ConvertToExpression(_rangeBarProgressLength.ValueAsExpression))
                : string.Format(CultureInfo.InvariantCulture, "=RangeBar({0},{1},{2},{3},{4})",
                    ConvertToExpression(_rangeBarMinimum.ValueAsExpression),
                    ConvertToExpression(_rangeBarMaximum.ValueAsExpression),
                    ConvertToExpression(_rangeBarColor.ValueAsExpression),
                    ConvertToExpression(_rangeBarStartingValue.ValueAsExpression),
                    ConvertToExpression(_rangeBarLength.ValueAsExpression));
        }

        /// <summary>
        /// The arguments are indexed without bounds checks, so at least five are needed, and for
        /// the progress form enough to reach the progress indices.
        /// </summary>
        public override void SetExpression(ExpressionInfo[] arguments, string functionName)
        {
            var isRangeBarProgress = IsRangeBarProgress(functionName);

            _rangeBarMinimum.Value = _rangeBarMinimum.ConvertFromSafely((arguments[0]), out _);
            _rangeBarMaximum.Value = _rangeBarMaximum.ConvertFromSafely(arguments[1], out _);
            // A constant color is evaluated to its value before conversion; other arguments go to
            // the editor as expressions.
            _rangeBarColor.Value = _rangeBarColor.ConvertFromSafely((arguments[2].IsConstant ? arguments[2].EvalConst(false) : arguments[2]), out _);
            // Worked example: RangeBar with 7 arguments is the full form with height and width at
            // 3 and 4, so start is read at 5; RangeBarProgress with 7 arguments is the short form,
            // so start is read at 3.
            _rangeBarStartingValue.Value = _rangeBarStartingValue.ConvertFromSafely(GetFloatParameterValue(isRangeBarProgress, arguments, 5, 3), out _);
            _rangeBarLength.Value = _rangeBarLength.ConvertFromSafely(GetFloatParameterValue(isRangeBarProgress, arguments, 6, 4), out _);
            // For the plain form the progress editors are left unchanged and only disabled by the
            // checkbox.
            if (isRangeBarProgress)
            {
                _rangeBarProgressColor.Value =
                    _rangeBarProgressColor.ConvertFromSafely(
                        GetProgressParameterValue(
                            isRangeBarProgress,
                            arguments.Select(arg => arg.IsConstant ? arg.EvalConst(false) : arg).ToArray(),
                            7,
                            5),
                            out _);
                _rangeBarProgressLength.Value =
                    _rangeBarProgressLength.ConvertFromSafely(
                        GetProgressParameterValue(
                            isRangeBarProgress,
                            arguments,
                            8,
                            6),
                            out _);
            }

            chkRangeBarProgress.Checked = isRangeBarProgress;
            UpdateRangeBarImage();
        }

        private void UpdateRangeBarImage()
        {
            _rangeBarProgressColor.Enabled = chkRangeBarProgress.Checked;
            _rangeBarProgressLength.Enabled = chkRangeBarProgress.Checked;
            float start;
            // These numbers feed only the preview; the editors' text is not modified.
            if (!float.TryParse(_rangeBarMinimum.ValueAsExpression, out var min))
            {
                min = 0f;
            }

            if (!float.TryParse(_rangeBarMaximum.ValueAsExpression, out var max))
            {
                // A missing maximum makes a range of 100 above the minimum, for example min 20
                // gives max 120.
                max = min + 100f;
            }

            // Reversed bounds are swapped, for example min 50 and max 10 become 10 and 50.
            if (min > max)
            {
                var newMax = min;
                min = max;
                max = newMax;
            }

            if (!float.TryParse(_rangeBarStartingValue.ValueAsExpression, out start))
            {
                // Start defaults to 30% into the range: min 0, max 100 gives start 30. An
                // out-of-range start gets the same value below.
                start = ((max - min) * 0.3f) + min;
            }

            if (start < min || start > max)
            {
                start = ((max - min) * 0.3f) + min;
            }

            if (!float.TryParse(_rangeBarLength.ValueAsExpression, out var length))
            {
                // Length defaults to 30% of the range, then is clipped to end at max: start 80,
                // length 30, max 100 gives length 20.
                length = (max - min) * 0.3f;
            }

            if (start + length > max)
            {
                length = max - start;
            }

            string expression;
            if (chkRangeBarProgress.Checked)
            {
                if (!float.TryParse(_rangeBarProgressLength.ValueAsExpression, out var progressLength))
                {
                    // Without a valid progress length, the progress covers the whole bar length.
                    progressLength = length;
                }

                // This preview uses the nine-argument full form. Height and width are converted
                // from pixels at 96 per inch, for example a 192-pixel width gives "2in".
                expression = string.Format(CultureInfo.InvariantCulture, "=RangeBarProgress(\"{0}\",\"{1}\",\"{2}\",\"{3}in\",\"{4}in\",\"{5}\",\"{6}\",\"{7}\",\"{8}\")", min, max, _rangeBarColor.ValueAsExpression, pbRangeBar.Height / 96f, pbRangeBar.Width / 96f, start, length, _rangeBarProgressColor.ValueAsExpression, progressLength);
            }
            else
            {
                expression = string.Format(CultureInfo.InvariantCulture, "=RangeBar(\"{0}\",\"{1}\",\"{2}\",\"{3}in\",\"{4}in\",\"{5}\",\"{6}\")", min, max, _rangeBarColor.ValueAsExpression, pbRangeBar.Height / 96f, pbRangeBar.Width / 96f, start, length);
            }

            // A DataVisualizerInfo result is rendered at the box size and 96 dpi, and any other
            // non-null result is read as image bytes. A null result keeps the previous image.
            var evaluate = _expressionEvaluator.Evaluate(ExpressionInfo.FromString(expression));

            if (evaluate is Rendering.GraphicalRenderers.DataVisualizerInfo info)
            {
                pbRangeBar.Image = System.Drawing.Image.FromStream(info.GetImage(pbRangeBar.Width, pbRangeBar.Height, 96f, 96f, null).Stream);
            }
            else if (evaluate != null)
            {
                pbRangeBar.Image = System.Drawing.Image.FromStream(new System.IO.MemoryStream((byte[])evaluate));
            }
        }

        private static object GetFloatParameterValue(bool rangeBarProgress, object[] arguments, int fullFormIndex, int simpleFormIndex)
        {
            var count = arguments.Length;
            object value = null;
            // Nine arguments, or seven with the plain form, mean the full form that includes
            // height and width, so the later index applies.
            if (count == 9 || (count == 7 && !rangeBarProgress))
            {
                value = arguments[fullFormIndex];
            }
            else
            {
                value = arguments[simpleFormIndex];
            }

            return value;
        }

        private static bool IsRangeBarProgress(string name) => string.Compare(name, "rangebarprogress", true, CultureInfo.InvariantCulture) == 0;

        /// <summary>
        /// Any other argument count returns null, which is then handed to the editor's conversion.
        /// </summary>
        private static object GetProgressParameterValue(bool rangeBarProgress, object[] arguments, int fullFormIndex, int simpleFormIndex)
        {
            if (arguments.Length == 9)
            {
                return arguments[fullFormIndex];
            }

            if (arguments.Length == 7 && rangeBarProgress)
            {
                return arguments[simpleFormIndex];
            }

            return null;
        }
        
        private void chkRangeBarProgress_CheckedChanged(object sender, EventArgs e)
        {
            UpdateRangeBarImage();
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            UpdateRangeBarImage();
        }

        /// <summary>
        /// Places the picture box and editors in rows 0 to 8 of the panel and wires every editor's
        /// ValueChanged to the preview refresh. The checkbox starts checked, so the constructor's
        /// first preview uses the progress form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataVisualizerForm));
            this.chkRangeBarProgress = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.CheckBoxEx(this._serviceProvider);
            var rangeBarWrapper = new RangeBarWrapper();

            _rangeBarMinimum = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormRangeBarMinimumLabel, rangeBarWrapper, "Minimum");
            _rangeBarMaximum = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormRangeBarMaximumLabel, rangeBarWrapper, "Maximum");
            _rangeBarStartingValue = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormRangeBarStartingValueLabel, rangeBarWrapper, "StartingValue");
            _rangeBarLength = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormRangeBarLengthLabel, rangeBarWrapper, "Length");
            _rangeBarColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormRangeBarColorLabel, rangeBarWrapper, "Color");
            _rangeBarProgressLength = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormRangeBarProgressLengthLabel, rangeBarWrapper, "ProgressLength");
            _rangeBarProgressColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormRangeBarProgressColorLabel, rangeBarWrapper, "ProgressColor");
            this.pbRangeBar = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRangeBar)).BeginInit();

            // tlpRangeBar
            resources.ApplyResources(this, "tlpRangeBar");
            this.Controls.Add(this.pbRangeBar, 0, 0);
            this.Controls.Add(this._rangeBarMinimum, 0, 1);
            this.Controls.Add(this._rangeBarMaximum, 0, 2);
            this.Controls.Add(this._rangeBarStartingValue, 0, 3);
            this.Controls.Add(this._rangeBarLength, 0, 4);
            this.Controls.Add(this._rangeBarColor, 0, 5);
            this.Controls.Add(this.chkRangeBarProgress, 0, 6);
            this.Controls.Add(this._rangeBarProgressLength, 0, 7);
            this.Controls.Add(this._rangeBarProgressColor, 0, 8);
            this.Name = "tlpRangeBar";
            // 
            // pbRangeBar
            // 
            this.pbRangeBar.BackColor = System.Drawing.Color.White;
            this.pbRangeBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pbRangeBar, "pbRangeBar");
            this.pbRangeBar.Name = "_pbRangeBar";
            this.pbRangeBar.TabStop = false;
            // 
            // chkRangeBarProgress
            // 
            resources.ApplyResources(this.chkRangeBarProgress, "chkRangeBarProgress");
            this.chkRangeBarProgress.Checked = true;
            this.chkRangeBarProgress.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRangeBarProgress.Indentions = 0;
            this.chkRangeBarProgress.Name = "_chkRangeBarProgress";
            this.chkRangeBarProgress.Text = CommonResources.DataVisualizerFormUseProgressLabel;
            this.chkRangeBarProgress.UseVisualStyleBackColor = true;
            this.chkRangeBarProgress.CheckedChanged += new System.EventHandler(this.chkRangeBarProgress_CheckedChanged);
            //
            // _rangeBarMinimum
            //
            this._rangeBarMinimum.Indentions = 0;
            resources.ApplyResources(this._rangeBarMinimum, "_rangeBarMinimum");
            this._rangeBarMinimum.Name = "_rangeBarMinimum";
            this._rangeBarMinimum.ValueChanged += new EventHandler(this.ValueChanged);
            //
            // _rangeBarMaximum
            //
            this._rangeBarMaximum.Indentions = 0;
            resources.ApplyResources(this._rangeBarMaximum, "_rangeBarMaximum");
            this._rangeBarMaximum.Name = "_rangeBarMaximum";
            this._rangeBarMaximum.ValueChanged += new EventHandler(this.ValueChanged);
            //
            // _rangeBarStartingValue
            //
            this._rangeBarStartingValue.Indentions = 0;
            resources.ApplyResources(this._rangeBarStartingValue, "_rangeBarStartingValue");
            this._rangeBarStartingValue.Name = "_rangeBarStartingValue";
            this._rangeBarStartingValue.ValueChanged += new EventHandler(this.ValueChanged);
            //
            // _rangeBarLength
            //
            this._rangeBarLength.Indentions = 0;
            resources.ApplyResources(this._rangeBarLength, "_rangeBarLength");
            this._rangeBarLength.Name = "_rangeBarLength";
            this._rangeBarLength.ValueChanged += new EventHandler(this.ValueChanged);
            //
            // _rangeBarColor
            //
            this._rangeBarColor.Indentions = 0;
            resources.ApplyResources(this._rangeBarColor, "_rangeBarColor");
            this._rangeBarColor.Name = "_rangeBarColor";
            this._rangeBarColor.ValueChanged += new EventHandler(this.ValueChanged);
            //
            // _rangeBarProgressLength
            //
            this._rangeBarProgressLength.Indentions = 0;
            resources.ApplyResources(this._rangeBarProgressLength, "_rangeBarProgressLength");
            this._rangeBarProgressLength.Name = "_rangeBarProgressLength";
            this._rangeBarProgressLength.ValueChanged += new EventHandler(this.ValueChanged);
            //
            // _rangeBarProgressColor
            //
            this._rangeBarProgressColor.Indentions = 0;
            resources.ApplyResources(this._rangeBarProgressColor, "_rangeBarProgressColor");
            this._rangeBarProgressColor.Name = "_rangeBarProgressColor";
            this._rangeBarProgressColor.ValueChanged += new EventHandler(this.ValueChanged);

            this.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbRangeBar)).EndInit();
        }
    }
}
