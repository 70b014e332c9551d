/*
 * Provides a property-grid drop-down for choosing a .NET format string (a numeric, date/time or
 * custom format) for an expression-valued property. EditValue seeds a FormatDropDown with the
 * current value as text and shows it through the editor service. It then parses the resulting
 * string back into an ExpressionInfo. The drop-down keeps a Formats list of Format objects;
 * setting its Value finds the matching Format and selects it in the combo, and the combo handler
 * rebuilds the rows and preview. A shared _skipSelection flag keeps the combo, spinner and
 * custom-text handlers and the Value setter from re-entering one another.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FormatUITypeEditor : UITypeEditor, IDisposable
	{
		/// <summary>
		/// When true, the drop-down lists only date/time and custom formats and gives the
		/// expression button zero width; the public constructor leaves it false.
		/// </summary>
		private readonly bool _dateOnly;

		private IWindowsFormsEditorService _winFormsEditorService;
		private ExpressionForm _expressionForm;

		public FormatUITypeEditor()
		{
		}

		internal FormatUITypeEditor(bool dateOnly)
		{
			this._dateOnly = dateOnly;
		}
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context or provider there is no property descriptor or editor service to
			// work with, so the base editor's behaviour is used.
			if (context == null || provider == null)
				return base.EditValue(context, provider, value);

			if (!(provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService wfes))
				return base.EditValue(context, provider, value);

			_winFormsEditorService = wfes;

			FormatDropDown dropDown = new FormatDropDown(context, provider, _winFormsEditorService, _dateOnly);

			// An ExpressionInfo becomes text through the property's converter when there is one,
			// else through its raw Expression. Empty text makes Formats.Find pick Default, or
			// Custom in date-only mode. Any other value type leaves Value null, so nothing is
			// preselected.
			if (value is ExpressionInfo)
			{
				TypeConverter converter = context.PropertyDescriptor.Converter;
				var ssds = converter == null ? ((ExpressionInfo) value).Expression : converter.ConvertToString(context, value);
				dropDown.Value = ssds;
			}
			else if (value == null)
			{
				dropDown.Value = string.Empty;
			}

			_winFormsEditorService.DropDownControl(dropDown);

			// A property that started empty and was not touched by the user is read back as it is,
			// rather than turned into a parsed empty expression.
			if (value == null && !dropDown.InitialValueChanged) return context.PropertyDescriptor.GetValue(context.Instance);

			// The string is read before the panel is disposed, then parsed into the expression
			// that becomes the new property value.
			string stringValue = dropDown.Value;
			dropDown.Dispose();
			return ExpressionInfo.Parse(stringValue);
		}
		#region Ds.Classes
		/// <summary>
		/// Panel laid out in rows: the format combo is always shown, and the digits, custom-text
		/// and preview rows appear depending on the kind of Format selected.
		/// </summary>
		private sealed class FormatDropDown : Panel
		{
			private readonly IServiceProvider _serviceProvider;
			private readonly ITypeDescriptorContext _context;
			private readonly IWindowsFormsEditorService _editorService;
			private readonly Formats _formats;
			private readonly bool _dateOnly;

			private readonly ComboBoxEx _formatCombo;
			private readonly NumericUpDownEx _decimalPlaces;
			private readonly TextBoxEx _customFormat;
			private readonly ButtonEx _expressions;
			private readonly TextBoxEx _preview;
			private readonly LabelEx _decimalLabel;
			private readonly LabelEx _formatLabel;
			private readonly LabelEx _customLabel;
			private readonly LabelEx _previewLabel;
			private ExpressionForm _expressionForm;

			/// <summary>
			/// Current format string; it stays null until EditValue or a handler sets it.
			/// </summary>
			private string _value;
			/// <summary>
			/// Re-entrancy guard. While it is set, the Value setter only stores the string, and the
			/// combo handler neither marks a change nor writes Value back.
			/// </summary>
			private bool _skipSelection;
			private const int space = 3;
			/// <summary>
			/// Set only along user-driven paths; EditValue reads it through InitialValueChanged.
			/// </summary>
			private bool _valueChanged;

			public bool InitialValueChanged
			{
				get { return _valueChanged; }
			}

			public FormatDropDown(ITypeDescriptorContext context, IServiceProvider serviceProvider, IWindowsFormsEditorService editorService, bool dateOnly = false)
			{
				// A theme manager is looked up only when the host is the system property grid;
				// otherwise every themed control gets null.
				var themeManager = PropertyGridHelper.IsSystemPropertyGridView(editorService)
					? (serviceProvider.GetService(typeof(IPackageService)) as IPackageService)?.ThemeManager
					: null;

				_formats = new Formats(dateOnly);
				this._dateOnly = dateOnly;

				_context = context;
				_serviceProvider = serviceProvider;
				_editorService = editorService;

				_formatLabel = new LabelEx(_serviceProvider, themeManager);
				_formatLabel.AutoSize = true;
				_formatLabel.TextAlign = ContentAlignment.MiddleLeft;
				_formatLabel.Text = CommonSmartPanel.FormatLabel;

				_formatCombo = new ComboBoxEx(_serviceProvider, themeManager);
				_formatCombo.SelectedIndexChanged += OnSelectedIndexChanged;
				_formatCombo.DropDownStyle = ComboBoxStyle.DropDownList;
				_formatCombo.AutoDropDownWidth = false;

				_decimalPlaces = new NumericUpDownEx(_serviceProvider, null);
				_decimalPlaces.TextChanged += OnTextChanged;
				_decimalPlaces.Minimum = 0;
				// A precision can be 0 to 99.
				_decimalPlaces.Maximum = 99;

				_customFormat = new TextBoxEx(_serviceProvider, themeManager);
				_customFormat.TextChanged += OnCustomTextChanged;

				_expressions = new ButtonEx(_serviceProvider, themeManager);
				_expressions.Image = ImageHelper.MakeTransparentCopy(CommonResources.expressionEditor);
				_expressions.Click += OnClick;

				_preview = new TextBoxEx(_serviceProvider, themeManager);
				_preview.ReadOnly = true;

				_decimalLabel = new LabelEx(_serviceProvider, themeManager);
				_decimalLabel.AutoSize = true;
				_decimalLabel.TextAlign = ContentAlignment.MiddleLeft;
				_decimalLabel.Text = CommonSmartPanel.FormatNumberOfDecimalPlaces;

				_customLabel = new LabelEx(_serviceProvider, themeManager);
				_customLabel.AutoSize = true;
				_customLabel.TextAlign = ContentAlignment.MiddleLeft;
				_customLabel.Text = CommonSmartPanel.FormatCustomLabel;

				_previewLabel = new LabelEx(_serviceProvider, themeManager);
				_previewLabel.AutoSize = true;
				_previewLabel.TextAlign = ContentAlignment.MiddleLeft;
				_previewLabel.Text = CommonSmartPanel.FormatPreviewLabel;

				// The Format objects themselves are the combo items; their ToString supplies the
				// displayed name.
				foreach (Format item in _formats)
				{
					_formatCombo.Items.Add(item);
				}

				SetControlSizes();
			}
			/// <summary>
			/// Labels are added for a moment so AutoSize measures them. The panel width becomes the
			/// widest row: with a 60-pixel custom label that row is 60+130+25+3*4=227. Inputs are
			/// placed at the right with a 3-pixel margin, and the controls are cleared again for
			/// InitializeComponent to add.
			/// </summary>
			private void SetControlSizes()
			{
				//fake init to set right sizes to design controls
				Controls.Add(_formatLabel);
				Controls.Add(_decimalLabel);
				Controls.Add(_previewLabel);
				Controls.Add(_customLabel);

				int controlsHeight = _formatCombo.PreferredHeight;

				_decimalPlaces.Height = controlsHeight;
				_preview.Height = controlsHeight;
				_expressions.Height = controlsHeight;
				_customFormat.Height = controlsHeight;

				_formatCombo.Width = DefaultControlWithoutButtonWidth;
				_decimalPlaces.Width = DefaultNumericUpDownWidth;
				_preview.Width = DefaultControlWithoutButtonWidth;
				// With zero width in date-only mode, the custom text box sits flush against the
				// right margin.
				_expressions.Width = _dateOnly ? 0 : DefaultButtonWidth;
				_customFormat.Width = DefaultControlWithButtonWidth;

				int width = _formatLabel.Width + _formatCombo.Width + space * 3;

				width = Math.Max(width, _decimalLabel.Width + _decimalPlaces.Width + space * 3);
				width = Math.Max(width, _previewLabel.Width + _preview.Width + space * 3);
				width = Math.Max(width, _customLabel.Width + _customFormat.Width + _expressions.Width + space * 4);

				base.Width = width;

				_formatLabel.Left = space;
				_formatCombo.Left = Right - space - _formatCombo.Width;

				_decimalLabel.Left = space;
				_decimalPlaces.Left = Right - space - _decimalPlaces.Width;

				_previewLabel.Left = space;
				_preview.Left = Right - space - _preview.Width;

				_customLabel.Left = space;
				_expressions.Left = Right - space - _expressions.Width;
				_customFormat.Left = _expressions.Left - space - _customFormat.Width;

				Controls.Clear();
			}
			/// <summary>
			/// Rebuilds the panel: format row first, then the digits, custom and preview rows in
			/// that order, each placed 3 pixels below the last, with labels centred on their
			/// inputs. With a 21-pixel combo, the combo spans 3 to 24 and the panel is 30 high. The
			/// digits label reads "minimum digits" for d/x and "total digits" for g. The new height
			/// is pushed to the parent host, and the guard is restored afterwards.
			/// </summary>
			private void InitializeComponent(bool showPreview, bool showDecimal, bool showCustom)
			{
				bool prev = _skipSelection;

				_skipSelection = true;

				try
				{
					Controls.Clear();
					SuspendLayout();

					Controls.Add(_formatLabel);
					Controls.Add(_formatCombo);

					_formatCombo.Top = space;
					_formatLabel.Top = _formatCombo.Top + (_formatCombo.Height - _formatLabel.Height) / 2;


					int max = Math.Max(_formatLabel.Bottom, _formatCombo.Bottom) + space;
					int height = max + space;
					if (showDecimal)
					{
						_decimalLabel.Text = CommonSmartPanel.FormatNumberOfDecimalPlaces;
						var currentFormat = (Format)_formatCombo.SelectedItem;
						if (currentFormat.FormatString == "d" || currentFormat.FormatString == "x")
						{
							_decimalLabel.Text = CommonSmartPanel.FormatMinimumNumberOfDigit;
						}
						else if (currentFormat.FormatString == "g")
						{
							_decimalLabel.Text = CommonSmartPanel.FormatTotalNumberOfDigits;
						}

						_decimalLabel.MinimumSize = TextRenderer.MeasureText(_decimalLabel.Text, _decimalLabel.Font);

						_decimalPlaces.Top = max;
						_decimalLabel.Top = _decimalPlaces.Top + (_decimalPlaces.Height - _decimalLabel.Height) / 2;
						max = Math.Max(_decimalLabel.Bottom, _decimalPlaces.Bottom) + space;
						height = max + space;

						Controls.Add(_decimalLabel);
						Controls.Add(_decimalPlaces);
					}

					if (showCustom)
					{
						_customFormat.Top = max;
						_customLabel.Top = _customFormat.Top + (_customFormat.Height - _customLabel.Height) / 2 - 2;
						_expressions.Top = max;
						max = Math.Max(Math.Max(_customLabel.Bottom, _customFormat.Bottom), _expressions.Bottom) + space;
						height = max + space;

						Controls.Add(_customLabel);
						Controls.Add(_customFormat);
						Controls.Add(_expressions);
					}

					if (showPreview)
					{
						_preview.Top = max;
						_previewLabel.Top = _preview.Top + (_preview.Height - _previewLabel.Height) / 2 - 2;
						max = Math.Max(_previewLabel.Bottom, _preview.Bottom) + space;
						height = max + space;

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
					_skipSelection = prev;
				}
			}
			/// <summary>
			/// Runs both for user picks and for selections made by the Value setter. In the latter
			/// case the guard is set, so only layout, preview, custom text and spinner are
			/// refreshed.
			/// </summary>
			private void OnSelectedIndexChanged(object sender, EventArgs e)
			{
				if (!_skipSelection)
				{
					_valueChanged = true;
				}

				var currentFormat = (Format)_formatCombo.SelectedItem;
				ChangePartialVisibility(currentFormat);
				SetUpPreview(currentFormat);
				if (currentFormat is FormatCustom)
				{
					_customFormat.Text = currentFormat.FormatString;
				}

				if (currentFormat is FormatDigits currentDigitsFormat)
				{
					_decimalPlaces.Value = currentDigitsFormat.Precision;
				}

				if (_skipSelection) return;
				try
				{
					_skipSelection = true;

					// With the guard set, the setter just stores the string instead of reselecting
					// the item it came from.
					Value = currentFormat.FormatString;
				}
				finally
				{
					_skipSelection = false;
				}
			}

			/// <summary>
			/// Copies the spinner into the selected digits format. Precision rewrites FormatString,
			/// so Number with a culture default of 2 and a spinner value of 3 yields "n3", which is
			/// then previewed and stored.
			/// </summary>
			private void OnTextChanged(object sender, EventArgs e)
			{
				var currentDigitsFormat = (FormatDigits)_formatCombo.SelectedItem;

				if (currentDigitsFormat == null)
					return;

				_valueChanged = true;

				currentDigitsFormat.Precision = _decimalPlaces.Value;
				SetUpPreview(currentDigitsFormat);

				if (_skipSelection) return;
				try
				{
					_skipSelection = true;

					Value = currentDigitsFormat.FormatString;
				}
				finally
				{
					_skipSelection = false;
				}
			}
			/// <summary>
			/// FormatStringIsValid always accepts FormatCustom items, so whatever the user types is
			/// stored and becomes Value directly.
			/// </summary>
			private void OnCustomTextChanged(object sender, EventArgs e)
			{
				var format = (FormatCustom)_formatCombo.SelectedItem;
				if (format == null || _skipSelection) return;
				_valueChanged = true;
				try
				{
					if (FormatStringIsValid(format, _customFormat.Text))
					{
						_skipSelection = true;
						format.FormatString = _customFormat.Text;
						Value = format.FormatString;
						SetUpPreview(format);
					}
				}
				finally
				{
					_skipSelection = false;
				}
			}

			/// <summary>
			/// Formats the item's InitSample with the candidate string; a FormatException means the
			/// string is rejected. Date/time items have a null sample, which formats to empty text
			/// without throwing, so they always pass.
			/// </summary>
			private static bool FormatStringIsValid(Format item, string formatString)
			{
				if (item is FormatCustom) return true;
				try
				{
					var res = string.Format(CultureInfo.CurrentUICulture, "{0:" + formatString + "}", item.InitSample);
					return true;
				}
				catch (FormatException)
				{
					return false;
				}

			}

			/// <summary>
			/// Default and Custom items leave the preview text untouched; their layouts hide the
			/// preview row anyway.
			/// </summary>
			private void SetUpPreview(Format item)
			{
				if(item is FormatCustom)
					return;

				if (item is FormatDefault)
				{
					return;
				}

				_preview.Text = item.Sample;
			}
			/// <summary>
			/// Resolution takes the first match in list order. Outside date-only mode, "d"
			/// therefore selects Decimal rather than Short date. Strings that no specific item
			/// matches, such as "#,##0", land on Custom, which matches anything.
			/// </summary>
			public string Value
			{
				get
				{
					return this._value;
				}

				set
				{
					this._value = value;
					if (this._value == null || this._skipSelection) return;
					try
					{
						_skipSelection = true;

						// Setting SelectedItem raises OnSelectedIndexChanged, which lays out rows
						// for the new item while the guard keeps it from writing back.
						this._formatCombo.SelectedItem = this._formats.Find(this._value);

						// A string the chosen item cannot format is dropped to empty, which
						// reselects Default (Custom in date-only mode).
						if (!FormatStringIsValid((Format)this._formatCombo.SelectedItem, this._value))
						{
							this._value = string.Empty;
							_formatCombo.SelectedItem = _formats.Find(this._value);
						}

						if (this._formatCombo.SelectedItem is FormatCustom)
						{
							((Format)this._formatCombo.SelectedItem).FormatString = this._value;
							this._customFormat.Text = this._value;
						}

						// A bare specifier such as "f" returns here, leaving Precision and the
						// spinner as they were.
						if (!(this._formatCombo.SelectedItem is FormatDigits) || this._value.Length < 2) return;

						var digitsFormat = (FormatDigits)this._formatCombo.SelectedItem;

						// The digits after the specifier become the precision: "p1" gives Percent
						// with precision 1.
						if (int.TryParse(this._value.Substring(digitsFormat.Specifier.Length), out var precision))
						{
							digitsFormat.Precision = precision;
						}

						this._decimalPlaces.Value = digitsFormat.Precision;
					}
					finally
					{
						_skipSelection = false;
					}
				}
			}
			/// <summary>
			/// Closes the drop-down and opens the expression dialog, seeded with the current Value
			/// converted through the property's converter. On OK the expression text is stored
			/// under the guard, so it is kept without any combo reselection.
			/// </summary>
			private void OnClick(object sender, EventArgs e)
			{
				if (_expressionForm == null)
				{
					_expressionForm = new ExpressionForm(this._context, this._serviceProvider);
				}

				_expressionForm.Expression = this.Value == null ? string.Empty : _context.PropertyDescriptor.Converter.ConvertToString(_context, this.Value);

				var uiService = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IUIService), _context) as IUIService;
				_editorService.CloseDropDown();

				if (uiService.ShowDialog(_expressionForm) == DialogResult.Cancel)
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
			/// Digits formats show the spinner and preview, Custom shows only the text row, and
			/// Default shows the combo alone. Every other kind, which here means date/time, shows
			/// the preview.
			/// </summary>
			private void ChangePartialVisibility(Format item)
			{
				if (item is FormatDigits)
				{
					InitializeComponent(true, true, false);
				}
				else if (item is FormatCustom)
				{
					InitializeComponent(false, false, true);
				}
				else if (item is FormatDefault)
				{
					InitializeComponent(false, false, false);
				}
				else
				{
					InitializeComponent(true, false, false);
				}
			}

			/// <summary>
			/// Pixel widths used by SetControlSizes.
			/// </summary>
			private const int DefaultControlWithoutButtonWidth = 158;
			private const int DefaultControlWithButtonWidth = 130;
			private const int DefaultButtonWidth = 25;
			private const int DefaultNumericUpDownWidth = 40;


		}
		/// <summary>
		/// Ordered catalogue of formats. Order matters because Find returns the first match, and
		/// Custom, added last in both branches, matches any string.
		/// </summary>
		private sealed class Formats : IEnumerable
		{
			private readonly List<Format> _items = new List<Format>();

			public Formats(bool dateOnly = false)
			{
				var format = CultureInfo.CurrentCulture.NumberFormat;

				if (!dateOnly)
				{
					_items.Add(new FormatDefault("Default", string.Empty, 1234.56f));
					// Default digit counts come from the current culture. If currency has 2
					// digits, a precision of 2 keeps "c" and 3 gives "c3".
					_items.Add(new FormatDigits("Currency", "c", 1234.56f, format.CurrencyDecimalDigits));
					_items.Add(new FormatDigits("Decimal", "d", 1234, 0));
					_items.Add(new FormatDigits("Scientific", "e", 1234.56f, 6));
					_items.Add(new FormatDigits("Fixed-point", "f", 1234.56f, format.NumberDecimalDigits));
					_items.Add(new FormatDigits("General", "g", 1234.56f, 15));
					_items.Add(new FormatDigits("Number", "n", 1234.56f, format.NumberDecimalDigits));
					_items.Add(new FormatDigits("Percent", "p", .1234f, format.PercentDecimalDigits));
					_items.Add(new FormatDigits("Hexadecimal", "x", 1234, 0));
				}

				_items.Add(new FormatDateTime("Short date", "d"));
				_items.Add(new FormatDateTime("Long date", "D"));
				_items.Add(new FormatDateTime("Full date/short time", "f"));
				_items.Add(new FormatDateTime("General date/short time", "g"));
				_items.Add(new FormatDateTime("General date/long time", "G"));
				_items.Add(new FormatDateTime("Short time", "t"));
				_items.Add(new FormatDateTime("Long time", "T"));
				_items.Add(new FormatDateTime("Month day", "m"));
				_items.Add(new FormatDateTime("Year month", "y"));

				if (!dateOnly)
				{
					_items.Add(new FormatCustom("Custom", "(###) ###-####", 1234567890));
				}
				else
				{
					_items.Add(new FormatCustom("Custom", "", string.Empty));
				}
			}
			public IEnumerator GetEnumerator()
			{
				return _items.GetEnumerator();
			}
			/// <summary>
			/// Since Custom always matches and is always added, a non-null code always finds an
			/// item.
			/// </summary>
			public Format Find(string code)
			{
				foreach (var item in _items)
				{
					if (item.Match(code)) return item;
				}
				return null;
			}

		}
		/// <summary>
		/// Holds a display name, a base specifier and a sample. FormatString is the full current
		/// string and starts out equal to the specifier.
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

			public override string ToString() => Name;

			private string Name => _name;
			public string Specifier => _specifier;
			public string FormatString
			{
				get { return _formatString; }
				set
				{
					// Null and empty are both stored as empty, so FormatString is never null.
					if (string.IsNullOrEmpty(value))
					{
						_formatString = string.Empty;
						return;
					}

					_formatString = value;
				}
			}
			/// <summary>
			/// Empty text or "\"\"" matches only an item with an empty specifier. Otherwise the
			/// code must equal the specifier or be the specifier followed only by digits: "n2"
			/// matches Number, but "nx" and "N2" do not, because the comparison is case-sensitive.
			/// </summary>
			public virtual bool Match(string cpecifier)
			{
				if (cpecifier == string.Empty || cpecifier == "\"\"")
				{
					if (this.Specifier == string.Empty)
					{
						return true;
					}
				}

				if (cpecifier == Specifier)
				{
					return true;
				}
				else if (Specifier == string.Empty)
				{
					return false;
				}
				else if (!cpecifier.StartsWith(Specifier))
				{
					return false;
				}

				var value = cpecifier.Substring(Specifier.Length);
				for (int i = 0; i < value.Length; i++)
				{
					if (!char.IsDigit(value[i])) return false;
				}
				return true;
			}
			/// <summary>
			/// Raw sample, used by FormatStringIsValid.
			/// </summary>
			public object InitSample => _sample;

			/// <summary>
			/// Applies FormatString to the sample in the current UI culture; an empty FormatString
			/// gives empty text.
			/// </summary>
			public virtual string Sample
			{
				get
				{
					if (string.IsNullOrEmpty(FormatString))
					{
						return string.Empty;
					}

					var resultFormat = string.Format(CultureInfo.CurrentUICulture, "{0:" + FormatString + "}", _sample);
					return resultFormat;
				}
			}
		}
		/// <summary>
		/// Its preview is the sample's plain ToString, because its format string is empty.
		/// </summary>
		private sealed class FormatDefault : Format
		{
			public FormatDefault(string name, string cpecifier, object sample)
				: base(name, cpecifier, sample)
			{
			}

			public override string Sample
			{
				get
				{
					return _sample.ToString();
				}
			}
		}
		/// <summary>
		/// Setting Precision rewrites FormatString: the default count gives the bare specifier, and
		/// any other count is appended. For Scientific, 6 gives "e" and 3 gives "e3".
		/// </summary>
		private sealed class FormatDigits : Format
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

			public int Precision
			{
				get { return _precision; }
				set
				{
					_precision = value;
					if (_precision == _defaultDigits)
						FormatString = Specifier;
					else
						FormatString = Specifier + _precision;
				}
			}
		}
		/// <summary>
		/// Matches only its exact FormatString, case-sensitive, so "d" and "D" stay distinct. The
		/// preview formats the current time.
		/// </summary>
		private sealed class FormatDateTime : Format
		{
			public FormatDateTime(string name, string cpecifier)
				: base(name, cpecifier, null)
			{
			}

			public override bool Match(string cpecifier)
			{
				return cpecifier.Equals(FormatString);
			}

			public override string Sample
			{
				get
				{
					return DateTime.Now.ToString(FormatString, CultureInfo.CurrentUICulture);
				}
			}
		}
		/// <summary>
		/// Accepts any string, so as the last entry it is the fallback for unrecognised format
		/// strings.
		/// </summary>
		private sealed class FormatCustom : Format
		{
			public FormatCustom(string name, string cpecifier, object sample)
				: base(name, cpecifier, sample)
			{
			}

			public override bool Match(string cpecifier)
			{
				return true;
			}
		}
		#endregion

		#region Implementation of IDisposable
		public void Dispose()
		{
			if (_expressionForm != null)
			{
				_expressionForm.Dispose();
			}
		}
		#endregion
	}
}
