using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using C1.Win.Input;
using C1.Win.Input.Base;
using C1.Win.Input.Localization;
using C1.Util.Licensing;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;

/// <summary>
/// Represents a button control.
/// </summary>
[C1Description("C1Button", "Represents a button control.")]
[EditorBrowsable(EditorBrowsableState.Always)]
[ToolboxItem(true)]
[ToolboxBitmap(typeof(C1Button), "C1Button.png")]
[Designer("C1.Win.Input.Design.C1ButtonDesigner")]
class C1Button : C1ButtonControl
{
	#region class/static members and constructors

	#endregion class/static members and constructors

	#region ** fields

	IButtonElement _style;

	#endregion ** fields

	#region ** constructor


	/// <summary>
	/// Initializes a new instance of the <see cref="C1Button"/> class.
	/// </summary>
	public C1Button()
		: base(new ButtonThemeProvider())
	{
		ProviderInfo2.RequestLicense(typeof(C1Button), this);
	}

	#endregion

	#region ** properties

	/// <summary>
	/// Gets or sets the button style type value.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Button.ButtonType", "The button style type value.")]
	[DefaultValue(ButtonType.Default)]
	public ButtonType ButtonType
	{
		// Reads and writes go through the style element created lazily by Visual, so this
		// property relies on Visual having been read earlier.
		get { return _style.ButtonKind; }
		set
		{
			if (_style.ButtonKind != value)
			{
				_style.ButtonKind = value;
				// Restyling happens only when the kind really changes, so setting the same value
				// twice costs nothing.
				ApplyStyle();
			}
		}
	}


	/// <summary>
	/// The element is created lazily on first access, which lets the base constructor reach it
	/// before this class's own field initialisers could run.
	/// </summary>
	internal override StyledInputPanel Visual
	{
		get
		{
			if (_style == null)
			{
				_style = new ButtonElement2();
			}
			return (StyledInputPanel)_style;
		}
	}

	#region Styles

	/// <summary>
	/// Provides access to the <see cref="C1Button"/> style classes.
	/// </summary>
	/// <remarks>
	/// This property is a convenience accessor to the <see cref="ThemeProvider.CurrentTheme"/>
	/// Using this object you can modify the style properties of the entire C1Button control.
	/// </remarks>
	[C1Description("C1Button.Styles", "The C1Button styles.")]
	[C1Category("Appearance")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public ButtonStyles Styles
	{
		get
		{
			return ThemeProvider.CurrentTheme as ButtonStyles;
		}
		set
		{
			if (ThemeProvider.CurrentTheme != value)
			{
				// The new styles are copied into the current theme object rather than replacing
				// it, so the provider keeps its own instance.
				ThemeProvider.CurrentTheme.Copy(value);
			}
		}
	}

	#endregion

	#endregion ** properties

	#region ** UIAutomation

	/// <summary>
	/// Creates an instance of UiaControl.
	/// </summary>
	/// <returns>A new UiaControl.</returns>
	protected override UiaControl CreateUiaControl()
	{
		// Accessibility clients see the button through a fragment view provider.
		return new FragmentViewProvider(this);
	}
	#endregion
}
