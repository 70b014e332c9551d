using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win;
using C1.Win.Input;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Formating;
using C1.Win.Input.Styles;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;

/// <summary>
/// Represents a Windows textbox control with a mask
/// to distinguish between proper and improper user input.
/// </summary>
[C1Description("C1MaskedTextBox", "Represents a Windows textbox control with a mask to distinguish between proper and improper user input.")]
[Designer("C1.Win.Input.Design.C1MaskedTextBoxDesigner")]
[ToolboxBitmap(typeof(MaskedTextBoxControl), "C1MaskedTextBox.png")]
[ToolboxItem(true)]
internal class MaskedTextBoxControl : C1TextBoxBase, ITextEditor, IMaskedInputOptions, IInputEditor, IEmbeddedEditor
{
	private readonly IMaskHost _maskedtexboxview;
	private readonly ITextBoxBaseView _view;

	/// <summary>
	/// Initializes a new instance of the <see cref="MaskedTextBoxControl"/> class.
	/// </summary>
	public MaskedTextBoxControl()
		: base(new TextBoxThemeProvider())
	{
		ProviderInfo2.RequestLicense(typeof(MaskedTextBoxControl), this);
		// MaskInfo is created before the view, because the view and OnDataTypeChanged may read it.
		MaskInfo = new MaskInfo(this, false);

		_view = new ButtonlessEditorElement();
		SetView(_view);
		// This cast works only after SetView has created the inner text box. If the inner box is
		// not an IMaskHost, the field stays null and EditMask and the ITextEditor calls will fail.
		_maskedtexboxview = HostedTextBox as IMaskHost;

		ApplyStyle();
	}

	#region Styles

	/// <summary>
	/// Gets or sets the masked text box styles.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1MaskedTextBox.Styles", "The C1MaskedTextBox styles.")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public TextBoxStyles Styles
	{
		get
		{
			return ThemeProvider.CurrentTheme as TextBoxStyles;
		}

		set
		{
			if (ThemeProvider.CurrentTheme != value)
			{
				ThemeProvider.CurrentTheme.Copy(value);
			}
		}
	}
	#endregion

	#region Formating

	/// <summary>
	/// Gets the settings of edit mask.
	/// </summary>
	/// <value>The mask info.</value>
	[C1Category("Format")]
	[C1Description("C1MaskedTextBox.MaskInfo", "The settings of edit mask.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public MaskInfo MaskInfo { get; private set; }

	/// <summary>
	/// Determines if the MaskInfo property should be serialized
	/// </summary>
	/// <returns>False if MaskInfo contains only default settings, otherwise true.</returns>
	/// <seealso cref="ResetMaskInfo"/>
	protected bool ShouldSerializeMaskInfo()
	{
		return ObjectExtensions.ShouldSerializeAny(MaskInfo);
	}

	/// <summary>
	/// Resets the settings of MaskInfo property.
	/// </summary>
	/// <seealso cref="ShouldSerializeMaskInfo"/>
	protected void ResetMaskInfo()
	{
		MaskInfo.Reset();
	}

	/// <summary>
	/// Gets or sets a value indicating whether the next control in the tab order
	/// receives the focus as soon as the control is filled at the last character.
	/// </summary>
	/// <value>
	/// Determines if the next control in the tab order receives the focus as soon as
	/// the control is filled at the last character. The default is <see langword="False"/>.
	/// </value>
	[C1Category("Behavior")]
	[C1Description("C1MaskedTextBox.ExitOnLastChar", "Determines if the next control in the tab order receives the focus as soon as the control is filled at the last character.")]
	[DefaultValue(false)]
	public bool ExitOnLastChar
	{
		get { return MaskInfo.AutoTabWhenFilled; }
		set { MaskInfo.AutoTabWhenFilled = value; }
	}

	/// <summary>
	/// Gets or sets the edit mask string restricting user input.
	/// </summary>
	/// <value>
	/// The edit mask string.
	/// </value>
	[C1Category("Format")]
	[C1Description("C1MaskedTextBox.EditMask", "The edit mask string restricting user input.")]
	[DefaultValue(null)]
	public string EditMask
	{
		get { return MaskInfo.EditMask; }
		set 
		{ 
			MaskInfo.EditMask = value;
			// The displayed text is rebuilt so that it matches the new mask at once.
			_maskedtexboxview.UpdateText();
		}
	}

	protected override void OnDataTypeChanged(EventArgs e)
	{
		base.OnDataTypeChanged(e);
		// The base constructor can raise this before MaskInfo is assigned, so it has to be checked
		// for null.
		if (MaskInfo != null)
		{
			MaskInfo.ReapplyEditMask();
		}
	}
	#endregion // Formating

	#region ITextEditor Members

	int ITextEditor.GetCaretPosition()
	{
		// A MaxLength of zero or less means no limit, and int.MaxValue is returned for it.
		if (MaxLength <= 0) return int.MaxValue;
		return MaxLength;
	}

	void ITextEditor.Select(int start, int end)
	{
		Select(start, end);
		ScrollToCaret();
	}

	string ITextEditor.GetPattern()
	{
		return ErrorInfo.ErrorMessage;
	}

	void ITextEditor.SetTextValue(string value)
	{
		_maskedtexboxview.SetTextSuppressingChange(value);
	}

	bool ITextEditor.HasSelection()
	{
		// Always true, so callers always treat the text as selected.
		return true;
	}

	void ITextEditor.ClearSelection()
	{
		Invalidate();
	}

	void ITextEditor.InsertText(string value)
	{
		_maskedtexboxview.SetTextInternal(value);
	}

	void ITextEditor.DeleteSelection()
	{
		Modified = true;
		OnValueChanged(EventArgs.Empty);
	}

	void ITextEditor.SetEditState(bool forward, bool dontSelect)
	{
		_maskedtexboxview.TabToNextControl(forward, dontSelect);
	}

	void ITextEditor.Update()
	{
		base.Update();
	}

	#endregion

	/// <summary>
	/// Initializes an editor to the defined settings.
	/// </summary>
	/// <param name="value">Initial content of the editor.</param>
	/// <param name="attrs">A dictionary of name value pairs. It contains the style and edit mask properties in the following format:
	/// "BackColor";"ForeColor";"DataType";"EditMask";"Font".</param>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override void Initialize(object value, IDictionary attrs)
	{
		// The embedded editor is drawn without a border, inside its host's cell.
		Styles.Border = Thickness.Empty;

		// Each attribute is optional and is cast directly, so a wrongly typed value throws
		// InvalidCastException.
		if (attrs.Contains("BackColor")) Styles.Default.BackColor = (Color)attrs["BackColor"];
		if (attrs.Contains("ForeColor")) Styles.Default.ForeColor = (Color)attrs["ForeColor"];
		if (attrs.Contains("Font")) Styles.Font = (Font)attrs["Font"];

		base.Initialize(value, attrs);
	}

	BaseStyle IInputEditor.GetStyles()
	{
		return Styles;
	}
}
