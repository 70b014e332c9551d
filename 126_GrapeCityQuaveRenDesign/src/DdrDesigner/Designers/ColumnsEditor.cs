/*
 * Provides a smart panel page that edits a report's column count and column spacing. Spacing is
 * handled by a typed value editor bound to ColumnSpacing. The column count uses a numeric up-down
 * limited to 1–100: text changes write the clamped value to the Columns shadow property, and
 * validation rejects non-digit or out-of-range text and reports an error message. The
 * _isInitialized flag mutes these handlers while the controls are being built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class ColumnsEditor : ReportPageBase
	{
		private ControlGroupHeadingLabel _editorLabel;
		private LabelEx _labelNumberOfColumns;
		private NumericUpDownEx _numericNumberOfColumns;
		private AssociatedControlGroup _numberOfColumnsControlGroup;

		private TypedValueEditor _typedValueSpacing;

		/// <summary>
		/// Stays false during InitializeComponent, so setting Value to 1 there does not write
		/// Columns. SetInitialValues runs after the flag is set, so loading the stored count can
		/// write the clamped value back.
		/// </summary>
		private bool _isInitialized;
		private IUserMessageProvider _userMessageProvider;
		private Control _layout;

		/// <summary>
		/// Only digits are accepted, so inputs such as "-1", "2.5" or " 3" are rejected before
		/// the text is parsed.
		/// </summary>
		private static readonly Regex MatchValidValue = new Regex(@"^[0-9]+$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

		public ColumnsEditor(ReportDesigner reportDesigner)
			: base(reportDesigner, false)
		{
			InitializeComponent();
			SetInitialValues();
		}

		private void InitializeComponent()
		{
			_isInitialized = false;
			_userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
			_labelNumberOfColumns = new LabelEx(ServiceProvider) { Text = ReportSmartPanel.NumberOfColumns };
			_numericNumberOfColumns = new NumericUpDownEx(ServiceProvider);
			_numericNumberOfColumns.TextChanged += OnUIControlChangedCallback;
			_numericNumberOfColumns.Value = 1;
			_numericNumberOfColumns.Maximum = 100;
			_numericNumberOfColumns.Minimum = 1;
			_numericNumberOfColumns.Increment = 1;
			_numericNumberOfColumns.Validating += NumberOfColumnsValidating;
			_numberOfColumnsControlGroup = new AssociatedControlGroup(_labelNumberOfColumns, _numericNumberOfColumns, ServiceProvider);

			_typedValueSpacing = new TypedValueEditor(ServiceProvider, GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.LayoutStyle.LabelAbove, ReportSmartPanel.Spacing, Report, "ColumnSpacing");

			_layout = Category(ReportSmartPanel.Columns, Grid(new Control[,]
			{
				{
					_numberOfColumnsControlGroup,
					_typedValueSpacing
				}
			}));

			using (new SuspendLayoutTransaction(this))
				Controls.Add(_layout);
			_isInitialized = true;
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return _layout.GetPreferredSize(proposedSize);
		}

		/// <summary>
		/// Detaches the handlers only when disposing and only if the control was created.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _numericNumberOfColumns != null)
			{
				_numericNumberOfColumns.TextChanged -= OnUIControlChangedCallback;
				_numericNumberOfColumns.Validating -= NumberOfColumnsValidating;
			}
			base.Dispose(disposing);
		}

		private void OnUIControlChangedCallback(object sender, EventArgs e)
		{
			if (!_isInitialized)
				return;

			if (sender == _numericNumberOfColumns)
				SetShadowProperty("Columns", GetSafeNumberOfColumns(_numericNumberOfColumns.Value));
		}

		private void SetInitialValues()
		{
			// A missing value leaves the default of 1. A stored value that is not an int makes the
			// cast throw.
			if (Properties["Columns"] is var columns && columns != null)
			{
				_numericNumberOfColumns.Value = GetSafeNumberOfColumns((int)columns);
			}
		}

		/// <summary>
		/// Clamps to the control's range: 0 gives 1, 150 gives 100, and 7 stays 7.
		/// </summary>
		private int GetSafeNumberOfColumns(int columns)
		{
			var maxValue = _numericNumberOfColumns.Maximum;
			if (columns > maxValue)
				return _numericNumberOfColumns.Maximum;

			if (columns < _numericNumberOfColumns.Minimum)
				return _numericNumberOfColumns.Minimum;

			return columns;
		}

		private void NumberOfColumnsValidating(object sender, CancelEventArgs e)
		{
			if (!_isInitialized) return;

			// "12" passes both checks. "0" passes the pattern but fails the range check, and "abc"
			// fails the pattern.
			bool isValid = MatchValidValue.IsMatch(_numericNumberOfColumns.Text);
			if (!isValid)
			{
				e.Cancel = true;
			}
			else
			{
				isValid = int.TryParse(_numericNumberOfColumns.Text, out int value)
					&& value >= _numericNumberOfColumns.Minimum && value <= _numericNumberOfColumns.Maximum;
				e.Cancel = !isValid;
			}

			// e.Cancel is already set at this point, so a missing provider only skips the message.
			if (_userMessageProvider == null)
				return;

			if (isValid)
			{
				// Clears any earlier error once the text is valid again.
				_userMessageProvider.SetMessage(new UserMessage(MessageKind.None, string.Empty, this));
				return;
			}

			// The message is formatted with the current limits, for example 1 and 100.
			_userMessageProvider.SetMessage(new UserMessage(MessageKind.Error, string.Format(CommonSmartPanel.NumericUpDownOutOfRangeMessageFormat, _numericNumberOfColumns.Minimum, _numericNumberOfColumns.Maximum), this));
		}
	}
}
