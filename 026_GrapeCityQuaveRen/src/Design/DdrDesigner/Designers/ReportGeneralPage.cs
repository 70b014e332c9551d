/*
 * Builds the General page of the report properties panel. It holds the author and description,
 * grid options, page header/footer repeat (only for non-FPL reports), auto-refresh, ruler units,
 * preview pages and start page number, plus a consume-whitespace option when the body has no
 * FixedPage. Each nested editor is a ReportPageBase that implements ILayoutElement, whose
 * GetDesiredSize runs DoLayout to place its child controls and report its height. Edits go back
 * through SetShadowProperty or ComponentProperty.SetValue. Every constructor builds its controls
 * and loads initial values before setting _isInitialized, so change handlers fired during setup do
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using CommonResources = GrapeCity.QuaveRen.Design.Resources.CommonResources;
using CommonSmartPanel = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;
using ReportSmartPanel = GrapeCity.QuaveRen.Design.Resources.ReportSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class ReportGeneralPage : ReportPageBase
	{
		public ReportGeneralPage(ReportDesigner reportDesigner) : base(reportDesigner)
		{
			InitializeComponent();

			// The description text is loaded while _isInitialized is still false, so the
			// TextChanged it raises is ignored and no Description shadow property is written just
			// for loading.
			SetInitalValues();

			_isInitialized = true;
		}

		/// <summary>
		/// Lays out the DrawGrid and SnapToGrid editors in an indented left column, with the
		/// GridSpacing editor to the right of SnapToGrid and its bottom lined up with it.
		/// </summary>
		private sealed class GridEditor : ReportPageBase, ILayoutElement
		{
			public GridEditor(ReportDesigner reportDesigner) : base(reportDesigner)
			{
				InitializeComponent();

				_isInitialized = true;
			}

			private void InitializeComponent()
			{
				_editorLabel = new ControlGroupHeadingLabel(ServiceProvider);
				_typedValueDrawGrid = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ReportSmartPanel.DrawGrid, Report, nameof(ReportDesigner.DrawGrid));
				_typedValueSnapToGrid = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ReportSmartPanel.SnapToGrid, Report, nameof(ReportDesigner.SnapToGrid));
				_typedValueGridSpacing = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ReportSmartPanel.GridSpacing, Report, nameof(ReportDesigner.GridSpacing));

				using (SuspendLayoutTransaction.Create(this))
				{
					_editorLabel.Dock = DockStyle.Top;
					_editorLabel.Text = ReportSmartPanel.Grid;

					_typedValueDrawGrid.Indentions = 1;
					_typedValueSnapToGrid.Indentions = 1;

					Controls.Add(_editorLabel);
					Controls.Add(_typedValueDrawGrid);
					Controls.Add(_typedValueSnapToGrid);
					Controls.Add(_typedValueGridSpacing);

					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}

			protected override void OnLayout(LayoutEventArgs levent)
			{
				base.OnLayout(levent);

				// Clearing the cached size forces DoLayout to recompute. Otherwise a resize would
				// keep the old bounds and the old desired height.
				_cachedLayoutSize = Size.Empty;
				DoLayout();
			}

			private Size DoLayout()
			{
				if (_isInitialized && _cachedLayoutSize.IsEmpty)
				{
					using (new SuspendLayoutTransaction(this, true))
					{
						var gap = LayoutUtils.GetGap(ControlRendering, null, _editorLabel);
						var top = _editorLabel.Bottom + gap;

						var indention = LayoutUtils.GetIndention(ControlRendering, _typedValueDrawGrid);
						var gutter = LayoutUtils.GetGutter(ControlRendering, _typedValueDrawGrid, _typedValueGridSpacing);
						// The indented client width is split into two columns with half a gutter
						// taken from each. For example, width 300, indention 20 and gutter 10 give
						// 280 / 2 - 5 = 135.
						var width = (ClientSize.Width - indention) / 2 - gutter / 2;

						// BoundsSpecified leaves out Height, so the 0 is ignored and the editor
						// keeps its own height.
						_typedValueDrawGrid.SetBounds(indention, top, width, 0,
							BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						gap = LayoutUtils.GetGap(ControlRendering, _typedValueDrawGrid, _typedValueSnapToGrid);
						top = _typedValueDrawGrid.Bottom + gap;

						indention = LayoutUtils.GetIndention(ControlRendering, _typedValueSnapToGrid);
						gutter = LayoutUtils.GetGutter(ControlRendering, _typedValueSnapToGrid, _typedValueGridSpacing);
						width = (ClientSize.Width - indention) / 2 - gutter / 2;

						_typedValueSnapToGrid.SetBounds(indention, top, width, 0,
							BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						// GridSpacing has its label above the value. Its top is pulled up by its
						// desired height so its bottom matches SnapToGrid's bottom, and its label
						// sits beside DrawGrid.
						top = _typedValueSnapToGrid.Bottom - _typedValueGridSpacing.GetDesiredSize(Size).Height;
						_typedValueGridSpacing.SetBounds(_typedValueSnapToGrid.Right + gutter, top, width, 0,
							BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						// The desired height is whichever column ends lower.
						top = Math.Max(_typedValueSnapToGrid.Bottom, _typedValueGridSpacing.Bottom);

						// Until the next OnLayout clears this cache, repeated GetDesiredSize calls
						// return this size without moving any control.
						_cachedLayoutSize = new Size(Width, top);
					}
				}

				return _cachedLayoutSize;
			}

			Size ILayoutElement.GetDesiredSize(Size availableSize) => DoLayout();

			private ControlGroupHeadingLabel _editorLabel;
			private TypedValueEditor _typedValueDrawGrid;
			private TypedValueEditor _typedValueSnapToGrid;
			private TypedValueEditor _typedValueGridSpacing;
			private readonly bool _isInitialized;
			private Size _cachedLayoutSize = Size.Empty;
		}

		/// <summary>
		/// A checkbox enables a seconds counter and its label. The counter's value is written to
		/// the AutoRefresh shadow property.
		/// </summary>
		private sealed class AutoRefreshEditor : ReportPageBase, ILayoutElement
		{
			public AutoRefreshEditor(ReportDesigner reportDesigner) : base(reportDesigner)
			{
				InitializeComponent();

				SetInitialValues();

				_isInitialized = true;
			}

			private void InitializeComponent()
			{
				_checkboxAutoRefresh = new CheckBoxEx(ServiceProvider);
				_numericSeconds = new NumericUpDownEx(ServiceProvider);
				_labelSeconds = new LabelEx(ServiceProvider);

				_userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;

				using (SuspendLayoutTransaction.Create(this))
				{
					_checkboxAutoRefresh.CheckedChanged += OnUIControlChangedCallback;
					_checkboxAutoRefresh.Text = ReportSmartPanel.AutoRefresh;

					_numericSeconds.TextChanged += OnUIControlChangedCallback;
					_numericSeconds.Value = 1;
					_numericSeconds.Enabled = false;
					_numericSeconds.Increment = 1;
					_numericSeconds.Maximum = int.MaxValue;
					_numericSeconds.Minimum = 0;
					_numericSeconds.Validating += NumericSecondsValidating;

					_labelSeconds.Text = ReportSmartPanel.Seconds;
					_labelSeconds.TextAlign = ContentAlignment.MiddleLeft;
					_labelSeconds.Height = _numericSeconds.Height;
					_labelSeconds.Enabled = false;

					_controlGroup = new AssociatedControlGroup(
						_checkboxAutoRefresh,
						_numericSeconds,
						ServiceProvider
					);
					Controls.Add(_controlGroup);
					Controls.Add(_labelSeconds);

					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}

			/// <summary>
			/// The checkbox branch runs even before initialization, so the enabled state stays in
			/// step during SetInitialValues. Because it resets the counter to 0, SetInitialValues
			/// assigns the seconds only after checking the box.
			/// </summary>
			private void OnUIControlChangedCallback(object sender, EventArgs e)
			{
				if (sender == _checkboxAutoRefresh)
				{
					var enabled = _checkboxAutoRefresh.Checked;
					_numericSeconds.Enabled = enabled;
					_labelSeconds.Enabled = enabled;
					_numericSeconds.Value = 0;
					return;
				}

				if (!_isInitialized)
					return;

				if (sender == _numericSeconds)
				{
					// The counter value is clamped to Minimum 0 and Maximum int.MaxValue before it
					// is stored.
					SetShadowProperty("AutoRefresh", GetSafeSeconds(_numericSeconds.Value));
					return;
				}
			}

			private void SetInitialValues()
			{
				// A missing AutoRefresh value leaves the checkbox unchecked. A present value must
				// be a boxed int for the cast.
				var autoRefresh = Properties["AutoRefresh"];
				if (autoRefresh != null)
				{
					var seconds = GetSafeSeconds((int)autoRefresh);
					// A stored 0 leaves the box unchecked, so the counter stays disabled and shows
					// 0.
					if (seconds > 0)
						_checkboxAutoRefresh.Checked = true;
					_numericSeconds.Value = seconds;
				}
				else
				{
					_checkboxAutoRefresh.Checked = false;
				}
			}

			/// <summary>
			/// This clamps to the counter's range. For example, -5 becomes 0 and any value above
			/// int.MaxValue is impossible for an int, so only the lower bound can change it in
			/// practice.
			/// </summary>
			private int GetSafeSeconds(int seconds)
			{
				if (seconds > _numericSeconds.Maximum)
					return _numericSeconds.Maximum;
				if (seconds < _numericSeconds.Minimum)
					return _numericSeconds.Minimum;
				return seconds;
			}

			protected override void OnLayout(LayoutEventArgs levent)
			{
				base.OnLayout(levent);

				_cachedLayoutSize = Size.Empty;
				DoLayout();
			}

			private Size DoLayout()
			{
				if (_isInitialized && _cachedLayoutSize.IsEmpty)
				{
					using (new SuspendLayoutTransaction(this, true))
					{
						var top = 0;

						var indention = LayoutUtils.GetIndention(ControlRendering, _controlGroup);
						var gutter = LayoutUtils.GetGutter(ControlRendering, _controlGroup, _labelSeconds);
						var width = (ClientSize.Width - indention) / 2 - gutter / 2;

						_controlGroup.SetBounds(
							indention,
							top,
							width,
							0,
							BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						// The label's top is set so its bottom lines up with the group's bottom,
						// next to the counter.
						top = _controlGroup.Bottom - _labelSeconds.Height;

						_labelSeconds.SetBounds(
							_controlGroup.Right + gutter,
							top,
							width,
							0,
							BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						top = Math.Max(_controlGroup.Bottom, _labelSeconds.Bottom);

						_cachedLayoutSize = new Size(Width, top);
					}
				}

				return _cachedLayoutSize;
			}

			Size ILayoutElement.GetDesiredSize(Size availableSize) => DoLayout();

			/// <summary>
			/// The text must be an optional minus followed by digits, must parse as an int, and
			/// must lie within range. "12a" fails the pattern, "99999999999" fails TryParse, and
			/// "-1" fails the minimum of 0. Setting Cancel keeps the focus in the counter.
			/// </summary>
			private void NumericSecondsValidating(object sender, System.ComponentModel.CancelEventArgs e)
			{
				if (!_isInitialized)
					return;

				var valid = MatchValidValue.IsMatch(_numericSeconds.Text);
				if (valid)
				{
					int value;
					if (valid = int.TryParse(_numericSeconds.Text, out value))
						valid = (value >= _numericSeconds.Minimum) && (value <= _numericSeconds.Maximum);
				}

				e.Cancel = !valid;

				if (_userMessageProvider == null)
					return;

				if (valid)
				{
					// A None message with empty text replaces any earlier range error for this
					// editor.
					_userMessageProvider.SetMessage(new UserMessage(MessageKind.None, "", this, true));
				}
				else
				{
					_userMessageProvider.SetMessage(new UserMessage(
						MessageKind.Error,
						string.Format(CommonSmartPanel.NumericUpDownOutOfRangeMessageFormat,
							_numericSeconds.Minimum,
							_numericSeconds.Maximum),
						this, true));
				}
			}

			private CheckBoxEx _checkboxAutoRefresh;
			private NumericUpDownEx _numericSeconds;
			private LabelEx _labelSeconds;
			private readonly bool _isInitialized;
			private AssociatedControlGroup _controlGroup;
			private IUserMessageProvider _userMessageProvider;
			private Size _cachedLayoutSize = Size.Empty;
		}

		/// <summary>
		/// A label paired with a numeric counter, bound to a named report property through
		/// ComponentProperty, with a caller-supplied range. It is used for PreviewPages and
		/// StartPageNumber.
		/// </summary>
		private sealed class NumericUpDownEditor : ReportPageBase, ILayoutElement
		{
			public NumericUpDownEditor(ReportDesigner reportDesigner, string caption, string propertyName,
				int minValue, int maxValue)
				: base(reportDesigner)
			{
				InitializeComponent(caption, propertyName, minValue, maxValue);

				SetInitialValues();

				_isInitialized = true;
			}

			private void InitializeComponent(string label, string propertyName, int minValue, int maxValue)
			{
				_label = new LabelEx(ServiceProvider);
				_upDown = new NumericUpDownEx(ServiceProvider);

				_userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;

				_componentProperty = ComponentProperty.Create(Report, propertyName);

				using (SuspendLayoutTransaction.Create(this))
				{
					_label.Text = label;
					_label.TextAlign = ContentAlignment.MiddleLeft;

					_upDown.Increment = 1;
					_upDown.Maximum = maxValue;
					_upDown.Minimum = minValue;

					_upDown.Validating += OnValueValidating;

					_controlGroup = new AssociatedControlGroup(_label, _upDown, ServiceProvider);
					Controls.Add(_controlGroup);

					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}

			private void SetInitialValues()
			{
				// The property value is cast straight to int and clamped into the counter's range
				// before it is shown.
				_upDown.Value = GetSafeValue((int)_componentProperty.GetValue());
			}

			private int GetSafeValue(int pages)
			{
				var safeValue = pages;
				if (safeValue > _upDown.Maximum)
					safeValue = _upDown.Maximum;
				else if (safeValue < _upDown.Minimum)
					safeValue = _upDown.Minimum;
				return safeValue;
			}

			protected override void OnLayout(LayoutEventArgs levent)
			{
				base.OnLayout(levent);

				_cachedLayoutSize = Size.Empty;
				DoLayout();
			}

			private Size DoLayout()
			{
				if (_isInitialized && _cachedLayoutSize.IsEmpty)
				{
					using (new SuspendLayoutTransaction(this, true))
					{
						// The group takes half the client width less a fixed 6 pixels. With width
						// 300 that is 144.
						var width = (ClientSize.Width / 2) - 6;
						_controlGroup.SetBounds(0, 0, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

						_cachedLayoutSize = new Size(Width, _controlGroup.Bottom);
					}
				}

				return _cachedLayoutSize;
			}

			Size ILayoutElement.GetDesiredSize(Size availableSize) => DoLayout();

			/// <summary>
			/// The report property is written only here, after validation passes. The write sits
			/// inside the message-provider check, so without an IUserMessageProvider a valid value
			/// is not stored.
			/// </summary>
			private void OnValueValidating(object sender, System.ComponentModel.CancelEventArgs e)
			{
				if (_isInitialized)
				{
					var message = string.Format(CommonSmartPanel.NumericUpDownOutOfRangeMessageFormat, _upDown.Minimum, _upDown.Maximum);
					var valid = MatchValidValue.IsMatch(_upDown.Text);
					if (valid)
					{
						int val = 0;
						if (valid = int.TryParse(_upDown.Text, out val))
						{
							valid = (val >= _upDown.Minimum) && (val <= _upDown.Maximum);
						}
					}

					e.Cancel = !valid;

					if (_userMessageProvider != null)
					{
						if (valid)
						{
							_userMessageProvider.SetMessage(new UserMessage(MessageKind.None, "", this, true));
							_componentProperty.SetValue(GetSafeValue(_upDown.Value));
						}
						else
						{
							_userMessageProvider.SetMessage(new UserMessage(MessageKind.Error, message, this, true));
						}
					}
				}
			}

			private LabelEx _label;
			private NumericUpDownEx _upDown;
			private AssociatedControlGroup _controlGroup;
			private readonly bool _isInitialized;
			private IUserMessageProvider _userMessageProvider;
			private ComponentProperty _componentProperty;
			private Size _cachedLayoutSize = Size.Empty;
		}

		/// <summary>
		/// Offers two ruler units in a drop-down list: index 0 is inches and index 1 is
		/// centimeters, which maps to MeasurementUnits.Metric.
		/// </summary>
		private sealed class RulerUnitsEditor : ReportPageBase, ILayoutElement
		{
			public RulerUnitsEditor(ReportDesigner reportDesigner)
				: base(reportDesigner)
			{
				InitializeComponent();

				SetInitialValues();

				_isInitialized = true;
			}

			private void InitializeComponent()
			{
				_labelRulerUnits = new LabelEx(ServiceProvider);
				_comboRulerUnits = new ComboBoxEx(ServiceProvider);

				_componentProperty = ComponentProperty.Create(Report, nameof(ReportDesigner.RulerUnits));

				using (SuspendLayoutTransaction.Create(this))
				{
					_labelRulerUnits.Text = ReportSmartPanel.RulerUnits;
					_labelRulerUnits.TextAlign = ContentAlignment.MiddleLeft;

					_comboRulerUnits.Items.Add(ReportSmartPanel.InchesUnit);
					_comboRulerUnits.Items.Add(ReportSmartPanel.CentimetersUnit);
					_comboRulerUnits.DropDownStyle = ComboBoxStyle.DropDownList;
					_comboRulerUnits.SelectedIndexChanged += OnUIControlChangedCallback;

					_controlGroup = new AssociatedControlGroup(_labelRulerUnits, _comboRulerUnits, ServiceProvider);
					Controls.Add(_controlGroup);
					ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
				}
			}

			private void OnUIControlChangedCallback(object sender, EventArgs e)
			{
				if (_isInitialized)
				{
					// Any index other than 0, including -1, is stored as Metric.
					var units = _comboRulerUnits.SelectedIndex == 0 ? MeasurementUnits.Inches : MeasurementUnits.Metric;
					SetShadowProperty("RulerUnits", units);
				}
			}

			private void SetInitialValues()
			{
				var units = (MeasurementUnits)_componentProperty.GetValue();
				// Any unit other than Metric shows as inches. The SelectedIndexChanged this raises
				// is ignored because _isInitialized is still false.
				_comboRulerUnits.SelectedIndex = units == MeasurementUnits.Metric ? 1 : 0;
			}

			/// <summary>
			/// This editor keeps no size cache, so every DoLayout call sets the group's bounds
			/// again.
			/// </summary>
			protected override void OnLayout(LayoutEventArgs levent)
			{
				base.OnLayout(levent);
				DoLayout();
			}

			private Size DoLayout()
			{
				if (_isInitialized)
				{
					using (new SuspendLayoutTransaction(this, true))
					{
						var editorWidth = ClientSize.Width / 2 - 6;

						var groupSize = _controlGroup.GetDesiredSize(Size);
						var groupHeight = groupSize.Height;

						_controlGroup.SetBounds(0, 0, editorWidth, groupHeight, BoundsSpecified.All);

						return new Size(Width, _controlGroup.Bottom);
					}
				}
				// Before initialization the current size is reported unchanged.
				return Size;
			}

			Size ILayoutElement.GetDesiredSize(Size availableSize) => DoLayout();

			private LabelEx _labelRulerUnits;
			private ComboBoxEx _comboRulerUnits;
			private AssociatedControlGroup _controlGroup;
			private readonly bool _isInitialized;
			private ComponentProperty _componentProperty;
		}

		/// <summary>
		/// Controls are cleared first, then added in a fixed order. The header/footer editor is
		/// skipped for FPL reports. The whitespace option is added only when the body is null or
		/// holds no FixedPage.
		/// </summary>
		private void InitializeComponent()
		{
			_typedValueAuthor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ReportSmartPanel.Author, Report, "Author");

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_labelDescription = new LabelEx(ServiceProvider);
				_labelDescription.Text = ReportSmartPanel.Description;
				_labelDescription.AutoSize = true;
				_labelDescription.TabIndex = 0;

				_textboxDescription = new TextBoxEx(ServiceProvider);
				_textboxDescription.Multiline = true;
				_textboxDescription.Height *= 2;
				_textboxDescription.ScrollBars = ScrollBars.Vertical;
				_textboxDescription.WordWrap = true;
				_textboxDescription.TabIndex = 2;
				_textboxDescription.TextChanged += OnUIControlChangedCallback;

				_gridEditor = new GridEditor(ReportDesigner);

				_pageHeaderFooterRepeatEditor = !Utils.IsFplReport(ReportDesigner.Report) ? new PageHeaderFooterRepeatEditor(ReportDesigner) : null;

				_autoRefreshEditor = new AutoRefreshEditor(ReportDesigner);

				_rulerUnitsEditor = new RulerUnitsEditor(ReportDesigner);

				_descriptionControlGroup = new AssociatedControlGroup(_labelDescription, _textboxDescription, ServiceProvider);

				Controls.Add(_typedValueAuthor);
				Controls.Add(_descriptionControlGroup);
				Controls.Add(_gridEditor);
				if (_pageHeaderFooterRepeatEditor != null)
				{
					Controls.Add(_pageHeaderFooterRepeatEditor);
				}
				Controls.Add(_autoRefreshEditor);
				Controls.Add(_rulerUnitsEditor);
				Controls.Add(new NumericUpDownEditor(ReportDesigner,
					ReportSmartPanel.PreviewPages,
					"PreviewPages",
					CommonResources.PropertyPreviewPagesMinValue,
					CommonResources.PropertyPreviewPagesMaxValue));
				Controls.Add(new NumericUpDownEditor(ReportDesigner,
					ReportSmartPanel.StartPageNumber, "StartPageNumber", Int32.MinValue, Int32.MaxValue));

				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));

				if (Report.Body == null || !Report.Body.ReportItems.Any(x => x is PageReportModel.FixedPage))
				{
					var walkInOverFlowPanel = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
						ReportSmartPanel.ConsumeWhiteSpace, Report, nameof(Report.ConsumeContainerWhitespace));
					Controls.Add(walkInOverFlowPanel);
				}
			}
		}

		/// <summary>
		/// Only the description box reports here. The author and grid values are bound to the
		/// report directly by their TypedValueEditor.
		/// </summary>
		private void OnUIControlChangedCallback(object sender, EventArgs e)
		{
			if (!_isInitialized)
				return;

			if (sender == _textboxDescription)
			{
				SetShadowProperty("Description", _textboxDescription.Text);
				return;
			}
		}

		private void SetInitalValues()
		{
			// When Description is absent, the text box stays empty.
			var description = Properties["Description"];
			if (description != null)
				_textboxDescription.Text = description.ToString();
		}

		/// <summary>
		/// Identifies the help context shown for this page.
		/// </summary>
		public override Guid UserContext => SmartPanelHelpConstants.ReportPropertiesSPGeneralContext;

		private LabelEx _labelDescription;
		private TypedValueEditor _typedValueAuthor;
		private TextBoxEx _textboxDescription;
		private GridEditor _gridEditor;
		private PageHeaderFooterRepeatEditor _pageHeaderFooterRepeatEditor;
		private AutoRefreshEditor _autoRefreshEditor;
		private RulerUnitsEditor _rulerUnitsEditor;
		private readonly bool _isInitialized;
		private AssociatedControlGroup _descriptionControlGroup;

		/// <summary>
		/// The nested editors share this pattern: the whole text must be an optional leading minus
		/// and at least one digit, so blanks, signs alone, spaces and decimals all fail.
		/// </summary>
		private static readonly Regex MatchValidValue =
			new Regex("^[-]?[0-9]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

	}
}
