/*
 * A designer action control that edits an integer property with a track bar. It shows a caption
 * above the track bar and a formatted value label to its right. Moving the bar writes the value
 * through ComponentProperty, with an optional conversion, and reports a component change on the
 * owner. UpdateUI loads the property into the bar while an initialization flag blocks the
 * write-back. TrackBarEditorExpression stores the value as a length expression instead, and
 * TrackBarInfo carries the range, default, step and display format.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal class TrackBarEditor : DesignerActionContainer
    {
        private LabelEx _controlLabel;
        protected readonly ComponentProperty _componentProperty;
        protected TrackBarEx _trackBar;
        private LabelEx _valueLabel;
        protected readonly TrackBarInfo _trackBarInfo;
        private bool _isInitialized;
        private readonly IComponent _owner;
        /// <summary>
        /// Optional mappings: _convertTo maps the property value to the bar position, and
        /// _convertFrom maps the bar position back to the property value.
        /// </summary>
        private Func<int, int> _convertTo;
        private Func<int, int> _convertFrom;

        public TrackBarEditor(
            IServiceProvider serviceProvider,
            IComponent owner,
            string labelText,
            ComponentProperty componentProperty,
            TrackBarInfo trackBarInfo)
            : base(serviceProvider, false)
        {
            _owner = owner;
            _componentProperty = componentProperty;
            _trackBarInfo = trackBarInfo;
            InitializeComponent(labelText);
            UpdateUI();
        }

        public TrackBarEditor(
            IServiceProvider serviceProvider,
            IComponent owner,
            string labelText,
            ComponentProperty componentProperty,
            TrackBarInfo trackBarInfo,
            Func<int, int> convertTo,
            Func<int, int> convertFrom)
            : base(serviceProvider, false)
        {
            _owner = owner;
            _componentProperty = componentProperty;
            _trackBarInfo = trackBarInfo;
            _convertTo = convertTo;
            _convertFrom = convertFrom;
            InitializeComponent(labelText);
            UpdateUI();
        }

        /// <summary>
        /// _isInitialized stays false while the bar's range and default are set. Any ValueChanged
        /// raised by those assignments therefore returns without writing to the property.
        /// </summary>
        private void InitializeComponent(string labelText)
        {
            _isInitialized = false;
            _controlLabel = new LabelEx(ServiceProvider, null);
            _trackBar = new TrackBarEx(ServiceProvider);
            _valueLabel = new LabelEx(ServiceProvider, null);

            using (new Design.Controls.SuspendLayoutTransaction(this))
            {
                Controls.Clear();

                _controlLabel.Text = labelText;
                _controlLabel.TabStop = false;
                _trackBar.Minimum = _trackBarInfo.Min;
                _trackBar.Maximum = _trackBarInfo.Max;
                _trackBar.Value = _trackBarInfo.DefaultValue;
                _trackBar.SmallChange = _trackBarInfo.smallChange;
                _trackBar.TabIndex = 0;
                _trackBar.TickFrequency = 10;
                _trackBar.ValueChanged += OnTrackBarValueChanged;

                _valueLabel.Text = string.Format(CultureInfo.InvariantCulture, _trackBarInfo.Format, _trackBarInfo.DefaultValue);
                _valueLabel.Width = 50;

                Controls.Add(_controlLabel);
                Controls.Add(_trackBar);
                Controls.Add(_valueLabel);
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Runs only after initialization. It writes the property first, then refreshes the label,
        /// then notifies the change service.
        /// </summary>
        private void OnTrackBarValueChanged(object sender, EventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
                

            SetValue();

            _valueLabel.Text = string.Format(CultureInfo.InvariantCulture, _trackBarInfo.Format, _trackBar.Value);

            RaiseComponentChanged();
        }

        protected virtual void SetValue()
        {
            if (_convertFrom != null)
            {
                _componentProperty.SetValue(_convertFrom(_trackBar.Value));
            }
            else
            {
                _componentProperty.SetValue(_trackBar.Value);
            }
        }

        /// <summary>
        /// Does nothing if the owner is not sited or the site has no IComponentChangeService. The
        /// notification passes no member and no old or new values.
        /// </summary>
        private void RaiseComponentChanged()
        {
            if (_owner != null && _owner.Site != null)
            {
                if (!(_owner.Site.GetService(typeof(IComponentChangeService)) is IComponentChangeService changeService))
                {
                    return;
                }

                changeService.OnComponentChanged(_owner, null, null, null);
            }
        }

        /// <summary>
        /// Returns null when the value is not an int, and UpdateUI then leaves the bar unchanged.
        /// </summary>
        protected virtual int? GetValue()
        {
            return _componentProperty.GetValue() as int?;
        }

        /// <summary>
        /// Clears the flag while setting the bar and then restores its previous value. This keeps
        /// the ValueChanged handler from writing the loaded value back to the property.
        /// </summary>
        protected void UpdateUI()
        {
            var value = GetValue();
            if (value.HasValue)
            {
                var wasInitialized = _isInitialized;
                _isInitialized = false;
                if (_convertTo != null)
                {
                    _trackBar.Value = _convertTo(value.Value);
                }
                else
                {
                    _trackBar.Value = value.Value;
                }
                _isInitialized = wasInitialized;
                _valueLabel.Text = string.Format(CultureInfo.InvariantCulture, _trackBarInfo.Format, _trackBar.Value);
            }
        }

        /// <summary>
        /// Setting the bar raises ValueChanged, so after initialization this also writes the
        /// default to the property.
        /// </summary>
        public void SetToDefaultValue()
        {
            _trackBar.Value = _trackBarInfo.DefaultValue;
        }

        private Size _cachedSize = Size.Empty;

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            _cachedSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// For example, with a client width of 300 and a 50-pixel value label, the caption spans
        /// 300, the bar spans 250, and the label starts at the bar's right edge plus the gutter.
        /// </summary>
        private Size DoLayout()
        {
            if (_isInitialized && _cachedSize.IsEmpty)
            {
                using (new Design.Controls.SuspendLayoutTransaction(this, true))
                {
                    int left = 0;
                    int top = 0;
                    int clientWidth = ClientSize.Width;

                    var trackBarSpacing = (TrackBarControlSpacingInfo)_trackBar.ControlInfo.ControlSpacingInfo;

                    _controlLabel.SetBounds(left, top, clientWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    top = _controlLabel.Bottom + trackBarSpacing.BetweenCaption;

                    int valueLabelWidth = _valueLabel.Width;
                    int trackBarWidth = clientWidth - valueLabelWidth;
                    _trackBar.SetBounds(left, top, trackBarWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                    left = _trackBar.Right + trackBarSpacing.ValueLabelGutter;
                    _valueLabel.SetBounds(left, top, valueLabelWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                    top = _trackBar.Bottom;

                    _cachedSize = new Size(clientWidth, top);
                }

                // The control's height is fitted to the content, ending at the bar's bottom edge.
                Height = _cachedSize.Height;
            }

            return _cachedSize;
        }

        /// <summary>
        /// Sets the width to the available width minus this control's indentation, then returns the
        /// cached layout or computes a new one.
        /// </summary>
        public override Size GetDesiredSize(Size availableSize)
        {
            using (new Design.Controls.SuspendLayoutTransaction(this))
            {
                Width = availableSize.Width - Design.Controls.LayoutUtils.GetIndention(ControlRendering, this);
            }
            return DoLayout();
        }

        /// <summary>
        /// Exposes the caption as the top control and the track bar as the bottom one; the value
        /// label is neither.
        /// </summary>
        public override Control TopControl
        {
            get { return _controlLabel; }
        }

        public override Control BottomControl
        {
            get { return _trackBar; }
        }
    }

    /// <summary>
    /// Stores the bar position as a length expression. The position divided by the denominator
    /// gives a length in the given measure system, and the expression is written in centimeters or
    /// inches depending on the culture service.
    /// </summary>
    internal sealed class TrackBarEditorExpression : TrackBarEditor
    {
        private readonly string _measureSystem;
        private IExpressionEvaluatorService _expressionEvaluator;
        private readonly float _denominator;
        private DesignerCultureService _cultureService;

        public TrackBarEditorExpression(
            IServiceProvider serviceProvider,
            ReportItem owner,
            string labelText,
            ComponentProperty componentProperty,
            TrackBarInfo trackBarInfo,
            string measureSystem,
            float denomenator)
            : base(serviceProvider, owner, labelText, componentProperty, trackBarInfo)
        {
            // The base constructor already called UpdateUI before these fields were assigned. This
            // second call loads the bar using the real denominator and measure system.
            _measureSystem = measureSystem;
            _denominator = denomenator;
            UpdateUI();
        }

        protected override void SetValue()
        {
            // int divided by float keeps the fraction. For example, position 50, denominator 100
            // and measure system "in" give the string "0.5in".
            var length = new Length(string.Format(CultureInfo.InvariantCulture, "{0}{1}", _trackBar.Value / _denominator, _measureSystem));

            var valueString = CultureService.IsMetric
                ? string.Format(CultureInfo.InvariantCulture, "{0}cm", length.ToCentimeters())
                : string.Format(CultureInfo.InvariantCulture, "{0}in", length.ToInches());

            valueString = string.Format(CultureInfo.InvariantCulture, "{0}", valueString);

            // The length string is converted into an ExpressionInfo before it is written.
            var expressionInfo = (ExpressionInfo)new StringExpressionInfoConverter().ConvertFromString(valueString);

            _componentProperty.SetValue(expressionInfo);
        }

        protected override int? GetValue()
        {
            // A missing expression or an empty evaluated result yields the default position.
            var expressionInfo = _componentProperty.GetValue() as ExpressionInfo;

            if (expressionInfo == null)
            {
                return _trackBarInfo.DefaultValue;
            }

            // The evaluated result is turned into a string with the current culture and then
            // parsed as a Length.
            var value = Convert.ToString(ExpressionEvaluator.Evaluate(expressionInfo), CultureInfo.CurrentCulture);
            if (string.IsNullOrEmpty(value))
            {
                return _trackBarInfo.DefaultValue;
            }

            var length = new Length(value);

            // Inches times the denominator, clamped to [Min, Max] and truncated to an int. For
            // example, 1.5 inches with denominator 10 gives position 15.
            var trackerValue = length.ToInches() * _denominator;

            if (trackerValue < _trackBarInfo.Min)
            {
                return _trackBarInfo.Min;
            }

            if (trackerValue > _trackBarInfo.Max)
            {
                return _trackBarInfo.Max;
            }

            return (int)trackerValue;
        }

        /// <summary>
        /// Resolved from GlobalServices on first use, only once ServiceProvider is non-null, and
        /// cached once it is found.
        /// </summary>
        private DesignerCultureService CultureService
        {
            get
            {
                if (_cultureService == null && ServiceProvider != null)
                {
                    _cultureService =
                        GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
                }

                return _cultureService;
            }
        }

        /// <summary>
        /// Taken from ServiceProvider on first use and cached once it is found.
        /// </summary>
        private IExpressionEvaluatorService ExpressionEvaluator
        {
            get
            {
                if (_expressionEvaluator == null && ServiceProvider != null)
                {
                    _expressionEvaluator =
                        (IExpressionEvaluatorService)ServiceProvider.GetService(typeof(IExpressionEvaluatorService));
                }

                return _expressionEvaluator;
            }
        }
    }

    /// <summary>
    /// Immutable settings for a track bar: range, default position, small step and a value format.
    /// </summary>
    internal struct TrackBarInfo
    {
        private readonly int _min;
        private readonly int _max;
        private readonly int _defaultValue;
        private readonly string _format;
        private readonly int _smallChange;

        public TrackBarInfo(int min, int max, int defaultValue, int smallChange, string format)
        {
            _min = min;
            _max = max;
            _defaultValue = defaultValue;
            _smallChange = smallChange;
            _format = format;
        }

        public int Min 
        { 
            get 
            { 
               return _min;
            } 
        }

        public int Max 
        { 
            get 
            { 
               return _max;
            } 
        }

        public int DefaultValue 
        { 
            get 
            { 
               return _defaultValue;
            } 
        }

        /// <summary>
        /// Composite format string applied with the invariant culture; the bar position is argument
        /// 0.
        /// </summary>
        public string Format 
        { 
            get 
            { 
               return _format;
            } 
        }

        public int smallChange
        {
            get
            {
                return _smallChange;
            }
        }
    }
}
