/*
 * Edits a format string in a property-grid drop-down. The user picks a standard numeric or
 * date/time format, adjusts its decimal places or types a custom pattern, and sees a sample
 * preview. The chosen text is then parsed into a string-typed ExpressionInfo. Inside the panel,
 * the Value setter maps a string to an entry of the Formats list through Find, and the combo,
 * spinner and text-box handlers write the entry's format string back to Value. The shared
 * _skipSelection flag keeps the setter and these handlers from re-entering each other.
 * _valueChanged records user edits so EditValue can tell whether anything was touched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    public class FormatUITypeEditor : UITypeEditor, IDisposable
    {
		private IWindowsFormsEditorService _winFormsEditorService;
		private ExpressionForm _expressionForm;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || provider == null)
				return base.EditValue(context, provider, value);

			_winFormsEditorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (_winFormsEditorService == null)
				return base.EditValue(context, provider, value);

			var dropDown = new FormatDropDown(context, provider, _winFormsEditorService);
			var expressionInfo = value as ExpressionInfo;

			// A non-null value that is not an ExpressionInfo leaves the panel's Value at null,
			// which the setter ignores, so no format is preselected.
			if (value != null && expressionInfo != null)
			{
				var converter = context.PropertyDescriptor.Converter;
				var text = converter == null ? expressionInfo.Expression : converter.ConvertToString(context, value);
				dropDown.Value = text;
			}
			else if (value == null)
			{
				dropDown.Value = string.Empty;
			}

			// DropDownControl returns only after the drop-down closes, so the lines below read the
			// panel's final state.
			_winFormsEditorService.DropDownControl(dropDown);

			// With no initial value and no user change, the current property value is read back
			// instead of parsing an empty string.
			if (value == null && !dropDown.InitialValueChanged)
			{
				return context.PropertyDescriptor.GetValue(context.Instance);
			}

			var result = dropDown.Value;
			dropDown.Dispose();

			return ExpressionInfo.Parse(result, ExpressionResultType.String);
		}

		public void Dispose()
		{
			if (_expressionForm != null)
			{
				_expressionForm.Dispose();
			}
		}

        #region FormatDropDown

		/// <summary>
		/// Hosts the format row plus optional decimal, custom and preview rows, and rebuilds which
		/// rows are visible whenever the selected format changes.
		/// </summary>
		private sealed class FormatDropDown : Panel
		{
			private readonly IServiceProvider _serviceProvider;
			private readonly ITypeDescriptorContext _context;
			private readonly IWindowsFormsEditorService _editorService;
			private readonly ComboBoxEx _formatCombo;
			private readonly NumericUpDownEx _decimalPlaces;
			private readonly TextBoxEx _customFormat;
			private readonly ButtonEx _expressions;
			private readonly TextBoxEx _preview;
			private readonly LabelEx _decimalLabel;
			private readonly LabelEx _formatLabel;
			private readonly LabelEx _customLabel;
			private readonly LabelEx _previewLabel;
			private readonly FormatUITypeEditor.Formats _formats = new FormatUITypeEditor.Formats();
			private ExpressionForm _expressionForm;
			private string _value;
			/// <summary>
			/// Re-entrancy guard. While it is true, handlers treat control changes as programmatic
			/// and the Value setter only stores the string.
			/// </summary>
			private bool _skipSelection;
			/// <summary>
			/// Gap in pixels between rows, between controls, and at the panel edges.
			/// </summary>
			private const int space = 3;
			/// <summary>
			/// Set only by user-driven changes and exposed through InitialValueChanged.
			/// </summary>
			private bool _valueChanged;

			private Control _parent;
			private const int DefaultControlWithoutButtonWidth = 158;
			private const int DefaultControlWithButtonWidth = 130;
			private const int DefaultButtonWidth = 25;
			private const int DefaultNumericUpDownWidth = 40;

			public FormatDropDown(
				ITypeDescriptorContext context, IServiceProvider serviceProvider,
				IWindowsFormsEditorService editorService)
			{
				// A theme manager is looked up only when the editor service belongs to the system
				// property grid view; otherwise the controls receive null.
				var themeManager = UiTypeEditorHelper.IsSystemPropertyGridView(editorService)
					? (serviceProvider.GetService(typeof(ArDesigner.IPackageService)) as ArDesigner.IPackageService)?.ThemeManager
					: null;

				this._context = context;
				this._serviceProvider = serviceProvider;
				this._editorService = editorService;
				
				_formatLabel = new LabelEx(_serviceProvider, themeManager);
				_formatLabel.AutoSize = true;
				_formatLabel.TextAlign = ContentAlignment.MiddleLeft;
				_formatLabel.Text = Resources.CommonSmartPanel.FormatLabel;

				_formatCombo = new ComboBoxEx(_serviceProvider, themeManager);
				_formatCombo.SelectedIndexChanged += OnSelectedIndexChanged;
				_formatCombo.DropDownStyle = ComboBoxStyle.DropDownList;
				_formatCombo.AutoDropDownWidth = false;

				_decimalPlaces = new NumericUpDownEx(_serviceProvider, null);
				_decimalPlaces.TextChanged += OnTextChanged; 
				// Decimal places are limited to 0 through 99.
				_decimalPlaces.Minimum = 0;
				_decimalPlaces.Maximum = 99;

				_customFormat = new TextBoxEx(_serviceProvider, themeManager);
				_customFormat.TextChanged += OnCustomTextChanged;

				_expressions = new ButtonEx(_serviceProvider, themeManager);
				_expressions.Image = Resources.Ddr.Resources.MakeTransparent(Resources.CommonResources.expressionEditor);
				_expressions.Click += OnClick;

				_preview = new TextBoxEx(_serviceProvider, themeManager);
				_preview.ReadOnly = true;

				_decimalLabel = new LabelEx(_serviceProvider, themeManager);
				_decimalLabel.AutoSize = true;
				_decimalLabel.TextAlign = ContentAlignment.MiddleLeft;
				_decimalLabel.Text = Resources.CommonSmartPanel.FormatNumberOfDecimalPlaces;

				_customLabel = new LabelEx(_serviceProvider, themeManager);
				_customLabel.AutoSize = true;
				_customLabel.TextAlign = ContentAlignment.MiddleLeft;
				_customLabel.Text = Resources.CommonSmartPanel.FormatCustomLabel;

				_previewLabel = new LabelEx(_serviceProvider, themeManager);
				_previewLabel.AutoSize = true;
				_previewLabel.TextAlign = ContentAlignment.MiddleLeft;
				_previewLabel.Text = Resources.CommonSmartPanel.FormatPreviewLabel;

				// The combo lists formats in the Formats order and has no selection until the
				// Value setter or the user picks one.
				foreach (FormatUITypeEditor.Format item in _formats)
				{
					_formatCombo.Items.Add(item);
				}

				SetControlSizes();
			}

			/// <summary>
			/// Best width for controls 
			/// (max width of all controls)
			/// </summary>
			private void SetControlSizes()
			{
				// The labels are attached only while widths are measured; Controls.Clear at the
				// end detaches them again, so InitializeComponent decides which rows appear.
				Controls.Add(_formatLabel);
				Controls.Add(_decimalLabel);
				Controls.Add(_previewLabel);
				Controls.Add(_customLabel);

				var bestHeight = _formatCombo.PreferredHeight;

				_decimalPlaces.Height = bestHeight;
				_preview.Height = bestHeight;
				_expressions.Height = bestHeight;
				_customFormat.Height = bestHeight;

				_formatCombo.Width = DefaultControlWithoutButtonWidth;
				_decimalPlaces.Width = DefaultNumericUpDownWidth;
				_preview.Width = DefaultControlWithoutButtonWidth;
				_expressions.Width = DefaultButtonWidth;
				_customFormat.Width = DefaultControlWithButtonWidth;

				// The panel is as wide as its widest row: label plus control plus three gaps, or
				// four gaps on the custom row, which also holds the button. For example, a 60 px
				// label gives 60 + 158 + 9 = 227.
				var width = _formatLabel.Width + _formatCombo.Width + space * 3;

				width = Math.Max(width, _decimalLabel.Width + _decimalPlaces.Width + space * 3);
				width = Math.Max(width, _previewLabel.Width + _preview.Width + space * 3);
				width = Math.Max(width, _customLabel.Width + _customFormat.Width + _expressions.Width + space * 4);

				Width = width;

				_formatLabel.Left = space;
				// Controls are right-aligned to Right minus one gap; with a width of 227 the
				// combo's Left is 227 - 3 - 158 = 66.
				_formatCombo.Left = Right - space - _formatCombo.Width;

				_decimalLabel.Left = space;
				_decimalPlaces.Left = Right - space - _decimalPlaces.Width;

				_previewLabel.Left = space;
				_preview.Left = Right - space - _preview.Width;

				_customLabel.Left = space;
				_expressions.Left = Right - space - _expressions.Width;
				// The custom text box sits left of the expression button, separated by one gap.
				_customFormat.Left = _expressions.Left - space - _customFormat.Width;

				Controls.Clear();
			}

			/// <summary>
			/// Lays out rows top to bottom in the fixed order format, decimals, custom, preview,
			/// centering each label against its control. The custom and preview labels are raised 2
			/// px. The height ends at the last row's bottom plus two gaps, and the parent is
			/// resized to match. _skipSelection is forced true during the rebuild and restored in
			/// finally, so events raised meanwhile are treated as programmatic.
			/// </summary>
			private void InitializeComponent(bool showPreview, bool showDecimal, bool showCustom)
			{
				var skipSelection = this._skipSelection;
				this._skipSelection = true;

				try
				{
					Controls.Clear();
					SuspendLayout();

					Controls.Add(_formatLabel);
					Controls.Add(_formatCombo);

					_formatCombo.Top = space;
					_formatLabel.Top = _formatCombo.Top + (_formatCombo.Height - _formatLabel.Height) / 2;

					var verticalPosition = Math.Max(_formatLabel.Bottom, _formatCombo.Bottom) + space;
					var height = verticalPosition + space;


					if (showDecimal)
					{
						_decimalPlaces.Top = verticalPosition;
						_decimalLabel.Top = _decimalPlaces.Top + (_decimalPlaces.Height - _decimalLabel.Height) / 2;
						verticalPosition = Math.Max(_decimalLabel.Bottom, _decimalPlaces.Bottom) + space;
						height = verticalPosition + space;

						Controls.Add(_decimalLabel);
						Controls.Add(_decimalPlaces);
					}

					if (showCustom)
					{
						_customFormat.Top = verticalPosition;
						_customLabel.Top = _customFormat.Top + (_customFormat.Height - _customLabel.Height) / 2 - 2;
						_expressions.Top = verticalPosition;
						verticalPosition = Math.Max(Math.Max(_customLabel.Bottom, _customFormat.Bottom), _expressions.Bottom) + space;
						height = verticalPosition + space;

						Controls.Add(_customLabel);
						Controls.Add(_customFormat);
						Controls.Add(_expressions);
					}

					if (showPreview)
					{
						_preview.Top = verticalPosition;
						_previewLabel.Top = _preview.Top + (_preview.Height - _previewLabel.Height) / 2 - 2;
						verticalPosition = Math.Max(_previewLabel.Bottom, _preview.Bottom) + space;
						height = verticalPosition + space;

						Controls.Add(_previewLabel);
						Controls.Add(_preview);
					}

					ResumeLayout();
					Height = height;

					if (Parent != null)
						Parent.Height = Height;
				}
				finally
				{
					this._skipSelection = skipSelection;
				}
			}

			public bool InitialValueChanged => _valueChanged;

			/// <summary>
			/// A user selection marks the value changed and stores the item's format string under
			/// the guard, so the setter does not reselect. A programmatic selection only updates
			/// visibility, preview, custom text and spinner.
			/// </summary>
			private void OnSelectedIndexChanged(object sender, EventArgs e)
			{
				if (!_skipSelection)
				{
					_valueChanged = true;
				}

				var item = (FormatUITypeEditor.Format)_formatCombo.SelectedItem;
				ChangePartialVisibility(item);
				SetUpPreview(item);

				if (item is FormatUITypeEditor.FormatCustom)
				{
					_customFormat.Text = item.FormatString;
				}

				if (item is FormatUITypeEditor.FormatDigits)
				{
					_decimalPlaces.Value = (item as FormatUITypeEditor.FormatDigits).Precision;
				}

				if (_skipSelection)
				{
					return;
				}

				try
				{
					_skipSelection = true;
					Value = item.FormatString;
				}
				finally
				{
					_skipSelection = false;
				}
			}

			private void OnTextChanged(object sender, EventArgs e)
			{
			    var item = (FormatUITypeEditor.FormatDigits)_formatCombo.SelectedItem;
			    if (item == null)
			        return;
				_valueChanged = true;

				// Changing the precision rebuilds FormatString. For Currency with a culture
				// default of 2 digits, entering 3 gives "c3", and returning to 2 gives plain "c".
				item.Precision = _decimalPlaces.Value;
				SetUpPreview(item);

				if (_skipSelection)
				{
					return;
				}

				try
				{
				    _skipSelection = true;
				    Value = item.FormatString;
				}
				finally
				{
					_skipSelection = false;
				}
			}

            private void OnCustomTextChanged(object sender, EventArgs e)
            {
                // Programmatic text updates are ignored. Because FormatStringIsValid always
                // accepts the custom entry, every user edit becomes the new Value.
                var item = (FormatUITypeEditor.FormatCustom)_formatCombo.SelectedItem;
                if (item == null || _skipSelection)
                    return;

                _valueChanged = true;

                try
                {
                   if (FormatStringIsValid(item, _customFormat.Text))
                   {
                        _skipSelection = true;
                        item.FormatString = _customFormat.Text;
                        Value = item.FormatString;
                        SetUpPreview(item);
                   }
                }
                finally
                {
                    _skipSelection = false;
                }
            }

			/// <summary>
			/// Custom patterns are always accepted. Any other entry is tested by formatting its
			/// initial sample with "{0:" + formatString + "}" under the current UI culture, and a
			/// FormatException makes it invalid.
			/// </summary>
			private static bool FormatStringIsValid(FormatUITypeEditor.Format item, string formatString)
			{
				if (item is FormatUITypeEditor.FormatCustom)
				{
					return true;
				}

				try
				{
					String.Format(CultureInfo.CurrentUICulture, @"{0:" + formatString + "}", item.InitSample);
					return true;
				}
				catch (FormatException)
				{
					return false;
				}
			}

		    private void SetUpPreview(FormatUITypeEditor.Format item)
			{
				if (!(item is FormatUITypeEditor.FormatCustom) && !(item is FormatUITypeEditor.FormatDefault))
				{
					_preview.Text = item.Sample;
				}
			}

			public string Value
			{
				get => _value;
			    // Find picks the first matching entry; if that entry rejects the string, Value
			    // becomes empty and Default is selected. Custom entries copy the pattern into the
			    // item and text box. For a digits entry, any trailing number after the specifier
			    // becomes the precision: "n3" selects Number and sets the spinner to 3. Setting
			    // SelectedItem here raises OnSelectedIndexChanged while the guard is on, which
			    // refreshes only the layout and preview.
			    set
				{
					_value = value;

					if (_value == null || _skipSelection)
					{
						return;
					}

					try
					{
						_skipSelection = true;
						_formatCombo.SelectedItem = _formats.Find(_value);

						if (!FormatStringIsValid((FormatUITypeEditor.Format)_formatCombo.SelectedItem, _value))
						{
							_value = string.Empty;
							_formatCombo.SelectedItem = _formats.Find(_value);
						}

						if (_formatCombo.SelectedItem is FormatUITypeEditor.FormatCustom)
						{
							((FormatUITypeEditor.Format)_formatCombo.SelectedItem).FormatString = _value;
							_customFormat.Text = _value;
						}

						if (!(_formatCombo.SelectedItem is FormatUITypeEditor.FormatDigits) || _value.Length < 2)
						{
							return;
						}

						var item = (FormatUITypeEditor.FormatDigits)_formatCombo.SelectedItem;

						if (int.TryParse(_value.Substring(item.Specifier.Length), out var precision))
						{
							item.Precision = precision;
							_decimalPlaces.Value = item.Precision;
						}
					}
					finally
					{
						_skipSelection = false;
					}
				}
			}

			/// <summary>
			/// The expression dialog is created once and reused, seeded with the current Value
			/// converted to text. The drop-down is closed before the modal dialog opens; Cancel
			/// leaves Value untouched, and otherwise the expression text is stored under the guard,
			/// so no entry is reselected.
			/// </summary>
			private void OnClick(object sender, EventArgs e)
			{
				if (_expressionForm == null)
				{
					_expressionForm = new ExpressionForm(_context, _serviceProvider);
				}

				_expressionForm.Expression = Value == null
					? string.Empty
					: _context.PropertyDescriptor.Converter.ConvertToString(_context, Value);

				var uiSvc = Utils.GetServiceFromTypeDescriptorContext(typeof(IUIService), _context) as IUIService;
				_editorService.CloseDropDown();

				if (uiSvc.ShowDialog(_expressionForm) == DialogResult.Cancel)
				{
					return;
				}

				_context.PropertyDescriptor.Converter.ConvertFromString(_context, _expressionForm.Expression);

				try
				{
					_skipSelection = true;
					Value = _expressionForm.Expression;
				}
				finally
				{
					_skipSelection = false;
				}
			}

			/// <summary>
			/// Digits formats show decimals and preview, Custom shows only its pattern row, Default
			/// shows only the format row, and date/time formats show only the preview.
			/// </summary>
			private void ChangePartialVisibility(FormatUITypeEditor.Format item)
			{
				if (item is FormatUITypeEditor.FormatDigits)
				{
					InitializeComponent(true, true, false);
				}
				else if (item is FormatUITypeEditor.FormatCustom)
				{
					InitializeComponent(false, false, true);
				}
				else if (item is FormatUITypeEditor.FormatDefault)
				{
					InitializeComponent(false, false, false);
				}
				else
				{
					InitializeComponent(true, false, false);
				}
			}
		}
		#endregion

        #region Helper classes

		/// <summary>
		/// Find returns the first entry whose Match succeeds, so order settles collisions. "d", "f"
		/// and "g" resolve to the numeric entries before the date ones. Custom is last and matches
		/// anything, so Find returns an entry for any non-null code: "dd/MM/yyyy" fails Decimal
		/// because "d/MM/yyyy" is not all digits, fails every exact date specifier, and lands on
		/// Custom.
		/// </summary>
		private sealed class Formats : System.Collections.IEnumerable
		{
			private readonly System.Collections.Generic.List<FormatUITypeEditor.Format> _items = 
				new System.Collections.Generic.List<FormatUITypeEditor.Format>();

			
			public Formats()
			{
				// Default digit counts come from the current culture, so the plain specifier means
				// the culture default and Precision appends digits only when they differ.
				var numberFormat = CultureInfo.CurrentCulture.NumberFormat;

				_items.Add(new FormatDefault("Default", "", 1234.56f));

				_items.Add(new FormatDigits("Currency", "c", 1234.56f, numberFormat.CurrencyDecimalDigits));
				_items.Add(new FormatDigits("Decimal", "d", 1234, 0));
				_items.Add(new FormatDigits("Scientific", "e", 1234.56f, 6));
				_items.Add(new FormatDigits("Fixed-point", "f", 1234.56f, numberFormat.NumberDecimalDigits));
				_items.Add(new FormatDigits("General", "g", 1234.56f, 15));
				_items.Add(new FormatDigits("Number", "n", 1234.56f, numberFormat.NumberDecimalDigits));
				_items.Add(new FormatDigits("Percent", "p", 0.1234f, numberFormat.PercentDecimalDigits));
				_items.Add(new FormatDigits("Hexadecimal", "x", 1234, 0));

				_items.Add(new FormatDateTime("Short date", "d"));
				_items.Add(new FormatDateTime("Long date", "D"));
				_items.Add(new FormatDateTime("Full date/short time", "f"));
				_items.Add(new FormatDateTime("General date/short time", "g"));
				_items.Add(new FormatDateTime("General date/long time", "G"));
				_items.Add(new FormatDateTime("Short time", "t"));
				_items.Add(new FormatDateTime("Long time", "T"));
				_items.Add(new FormatDateTime("Month day", "m"));
				_items.Add(new FormatDateTime("Year month", "y"));
				
				_items.Add(new FormatCustom("Custom", "(###) ###-####", 1234567890));
			}

			public System.Collections.IEnumerator GetEnumerator()
			{
				return _items.GetEnumerator();
			}

			public FormatUITypeEditor.Format Find(string code)
			{
				foreach (var item in _items)
				{
					if (item.Match(code))
					{
						return item;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Base format entry whose FormatString starts equal to its specifier; the setter turns
		/// null into an empty string.
		/// </summary>
		private class Format
		{
			private string _formatString;
			private readonly string _name;
			private readonly string _specifier;
			protected readonly object _sample;

			protected Format(string name, string cpecifier, object sample)
			{
				_name = name;
				_specifier = cpecifier;
				FormatString = _specifier;
				_sample = sample;
			}

			public override string ToString()
			{
				return Name;
			}

			string Name => _name;

		    public string Specifier => _specifier;

		    public string FormatString
			{
				get => _formatString;
                set
				{
					if (string.IsNullOrEmpty(value))
					{
						_formatString = string.Empty;
						return;
					}

					_formatString = value;
				}
			}

			/// <summary>
			/// The empty string, or a pair of double quotes, matches only an entry with an empty
			/// specifier. Otherwise the code must start with the specifier, and the rest must be
			/// digits only. For "n": "n" and "n12" match, while "n1a" does not.
			/// </summary>
			public virtual bool Match(string cpecifier)
			{
				if ((cpecifier == string.Empty || cpecifier == @"""""") && Specifier == string.Empty || cpecifier == Specifier)
				{
					return true;
				}

				if (Specifier == string.Empty)
				{
					return false;
				}

				if (!cpecifier.StartsWith(Specifier))
				{
					return false;
				}

				var fper = cpecifier.Substring(Specifier.Length);

				for (var i = 0; i < fper.Length; i++)
				{
					if (!Char.IsDigit(fper[i]))
					{
						return false;
					}
				}

				return true;
			}

            public object InitSample => _sample;

		    /// <summary>
		    /// Formats the stored sample with the current FormatString under the current UI culture
		    /// and yields an empty string when no format is set. For example, "f1" on 1234.56 gives
		    /// 1234.6 in a culture that uses a period as the decimal separator.
		    /// </summary>
		    public virtual string Sample
			{
				get
				{
					if (String.IsNullOrEmpty(FormatString))
					{
						return string.Empty;
					}

					return String.Format(CultureInfo.CurrentUICulture, @"{0:" + FormatString + "}", _sample);
				}
			}
		}

		private sealed class FormatDefault : FormatUITypeEditor.Format
		{
		    public FormatDefault(string name, string cpecifier, object sample)
		        : base(name, cpecifier, sample)
		    {
		    }

		    /// <summary>
		    /// Uses the sample's own ToString and ignores FormatString.
		    /// </summary>
		    public override string Sample => _sample.ToString();
        }

		private sealed class FormatDigits : FormatUITypeEditor.Format
		{
			private readonly int _defaultDigits;
			private int _precision;

			public FormatDigits(string name, string cpecifier, object sample, int numDigits) 
                : base(name, cpecifier, sample)
			{
				_defaultDigits = numDigits;
				_precision = numDigits;
				FormatString = cpecifier;
			}

			/// <summary>
			/// Stores the plain specifier when the precision equals the default, otherwise the
			/// specifier followed by the digit count.
			/// </summary>
			public int Precision
			{
				get => _precision;
			    set
				{
					_precision = value;

					if (_precision == _defaultDigits)
					{
						FormatString = Specifier;
					}
					else
					{
						FormatString = Specifier + _precision;
					}
				}
			}
		}

		private sealed class FormatDateTime : FormatUITypeEditor.Format
		{
		    public FormatDateTime(string name, string cpecifier)
		        : base(name, cpecifier, null)
		    {
		    }

		    /// <summary>
		    /// Date formats match only an exact, case-sensitive equal string, with no digit suffix,
		    /// so "D" reaches Long date while "d" is taken earlier by Decimal.
		    /// </summary>
		    public override bool Match(string cpecifier)
			{
				return cpecifier.Equals(FormatString);
			}

			/// <summary>
			/// Formats the current time on every read, so the preview shows the moment it was
			/// refreshed.
			/// </summary>
			public override string Sample => DateTime.Now.ToString(FormatString, CultureInfo.CurrentUICulture);
        }
		
		private sealed class FormatCustom : FormatUITypeEditor.Format
		{
		    public FormatCustom(string name, string cpecifier, object sample)
		        : base(name, cpecifier, sample)
		    {
		    }

		    /// <summary>
		    /// Catch-all entry; it has to stay last in Formats or it would hide every entry after
		    /// it.
		    /// </summary>
		    public override bool Match(string cpecifier)
			{
				return true;
			}
		}

        #endregion
    }
}
