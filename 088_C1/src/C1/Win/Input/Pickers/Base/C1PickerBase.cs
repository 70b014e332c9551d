using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using C1.Win.Themes;
using C1CategoryAttribute = C1.Win.Input.Pickers.Localization.C1CategoryAttribute;
using C1DescriptionAttribute = C1.Win.Input.Pickers.Localization.C1DescriptionAttribute;

namespace C1.Win.Input.Pickers.Base
{
	/// <summary>
	/// The base of the font and colour pickers: a drop-down control whose view is a text box view (its text box
	/// becomes the hosted control), with the text alignment, read-only state and validation the pickers read.
	/// Written from its callers (FontPickerControl, C1ColorPicker); it holds no data binding of its own.
	/// </summary>
	internal abstract class C1PickerBase : C1DropDownControlBase, ISpinnableText
	{
		private ITextBoxBaseView _view;
		private string _dataMember = string.Empty;
		private object _dataSource;

		protected C1PickerBase(BaseThemeProvider themeProvider)
			: base(themeProvider)
		{
		}

		internal TextBox HostedTextBox
		{
			get { return HostedControl as TextBox; }
		}

		/// <summary>
		/// The view must be a text box view; its text box becomes the hosted control.
		/// </summary>
		protected override void InitilizeView(IDropDownControlViewBase view)
		{
			base.InitilizeView(view);
			_view = (ITextBoxBaseView)view;
			HostedControl = _view.GetTextBox();
		}

		protected override void SetHostedControl(Control control)
		{
			base.SetHostedControl(control);
			HostedTextBox.TextAlignChanged += OnInnerTextBoxTextAlignChanged;
			HostedTextBox.Validating += OnInnerTextBoxValidating;
		}

		protected override void DisposeHostedControl()
		{
			if (HostedTextBox != null && !HostedTextBox.IsDisposed)
			{
				HostedTextBox.TextAlignChanged -= OnInnerTextBoxTextAlignChanged;
				HostedTextBox.Validating -= OnInnerTextBoxValidating;
			}
			base.DisposeHostedControl();
		}

		private void OnInnerTextBoxTextAlignChanged(object sender, EventArgs e)
		{
			OnTextAlignChanged(e);
		}

		private void OnInnerTextBoxValidating(object sender, CancelEventArgs e)
		{
			if (!IsEditorValid)
			{
				e.Cancel = true;
			}
		}

		[C1Category("Behavior")]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign
		{
			get { return _view.HorizontalAlignment; }
			set { _view.HorizontalAlignment = value; }
		}

		[C1Category("Property Changed")]
		public event EventHandler TextAlignChanged;

		protected virtual void OnTextAlignChanged(EventArgs e)
		{
			TextAlignChanged?.Invoke(this, e);
		}

		[C1Category("Behavior")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _view.ReadOnly; }
			set { _view.ReadOnly = value; }
		}

		/// <summary>
		/// With ErrorMessage, the pickers' IsEditorValid warns about text that names no item.
		/// </summary>
		[C1Category("Behavior")]
		[DefaultValue(ValidationBehavior.None)]
		public ValidationBehavior ValidationBehavior { get; set; }

		/// <summary>
		/// Read once each time the inner text box validates; false cancels it, so the focus stays in the control.
		/// </summary>
		protected virtual bool IsEditorValid
		{
			get { return true; }
		}

		public abstract void SpinUp();

		public abstract void SpinDown();

		public override string DataMember
		{
			get { return _dataMember; }
			set { _dataMember = value ?? string.Empty; }
		}

		public override object DataSource
		{
			get { return _dataSource; }
			set { _dataSource = value; }
		}
	}
}
