/*
 * A WinForms user control edits a bound FontInfo from one tool strip. It offers face and size
 * lists, bold, italic and underline toggles, and drop-down panels for a style template, text
 * color, angle and text alignment. InitFrom binds the FontInfo, and optionally an object whose
 * alignment is read and written through a reflected property, and then pushes the current values
 * into the controls through redisplayObject. Each handler writes its control's value back and then
 * calls dropDownChooseStyle.OnObjectChanged. Every Font rebuild keeps the previous Font and
 * restores it if construction throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;

/// <summary>
/// Implements IDisplayedObjectEditor through DisplayedObject, which returns the bound FontInfo and
/// rebinds on set.
/// </summary>
internal class ToolBarFont : UserControl, IDisplayedObjectEditor
{
	private ToolStrip toolBarFontStyle;
	private ToolStripSeparator tb4Sep1;
	private FontNameToolBtn tbFontFace;
	private ToolStripSeparator tb4Sep2;
	private FontSizeToolBtn tbFontSize;
	private ToolStripSeparator tb4Sep3;
	private ToolStripButton tbFontBold;
	private ToolStripButton tbFontItalic;
	private ToolStripButton tbFontUnderline;
	private ToolStripSeparator tb4Sep4;
	private ImageList imageList1;
	private ToolStripSeparator tbSep5;

	private Label labelStyle;

	private IContainer components;

	/// <summary>
	/// The FontInfo being edited. While it is null, every font handler returns at once, so the
	/// controls change nothing.
	/// </summary>
	private FontInfo font;

	/// <summary>
	/// True only around the size assignment in redisplayObject.
	/// </summary>
	private bool isRedisplaying;

	/// <summary>
	/// The object whose alignment is edited. InitFrom sets it and textAlignmentProperty together,
	/// so both are null or both are set.
	/// </summary>
	private object textObject;

	private PropertyInfo textAlignmentProperty;

	/// <summary>
	/// The drop-down panels are created by field initializers and attached to their buttons at the
	/// end of the constructor.
	/// </summary>
	private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();

	private ToolStripDropDownButton chooseStyleDropDownButton;

	private TextAlignToolBtn dropDownTextAlign = new TextAlignToolBtn();

	private ToolStripDropDownButton textAlignDropDownButton;

	private AngleToolBtn dropDownChooseAngle = new AngleToolBtn();

	private ToolStripDropDownButton chooseAngleDropDownButton;

	private ChooseColorToolBtn dropDownChooseTextColor = new ChooseColorToolBtn();

	private ToolStripDropDownButton chooseTextColorDropDownButton;

	public ToolBarFont()
		: this(isStyleAvailable: false)
	{
	}

	/// <summary>
	/// InitializeComponent must run first, because every later step uses the items it creates. The
	/// face and size handlers are subscribed only after InitializeComponent assigns their starting
	/// values. No font is bound at that point in any case.
	/// </summary>
	public ToolBarFont(bool isStyleAvailable)
	{
		InitializeComponent();
		Font = DefaultFontFactory.DefaultWinFormsFont;
		((Control)(object)toolBarFontStyle).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStrip)(object)toolBarFontStyle).Renderer = (ToolStripRenderer)new ToolBarRenderer();
		LocalizeComponent();
		// Tells the style picker which object type it serves. chooseStyle_StyleChanged expects its
		// templates to be FontInfo.
		dropDownChooseStyle.ObjectType = typeof(FontInfo);
		dropDownChooseStyle.StyleChanged += chooseStyle_StyleChanged;
		((Control)(object)this).Height = ((Control)(object)toolBarFontStyle).Height;
		// When false, the property is left alone, so the style button and label keep whatever
		// visibility InitializeComponent gave them.
		if (isStyleAvailable)
		{
			IsStyleAvailable = true;
		}
		dropDownChooseTextColor.Control.Picked += TextColor_Picked;
		dropDownChooseAngle.Control.Picked += Angle_Picked;
		dropDownTextAlign.Control.Picked += TextAlign_Picked;
		tbFontFace.SelectedIndexChanged += TbFontFace_SelectedIndexChanged;
		tbFontSize.SelectedIndexChanged += TbFontSize_SelectedIndexChanged;
		((ToolStripDropDownItem)(object)chooseStyleDropDownButton).DropDown = (ToolStripDropDown)(object)dropDownChooseStyle;
		((ToolStripDropDownItem)(object)textAlignDropDownButton).DropDown = (ToolStripDropDown)(object)dropDownTextAlign;
		((ToolStripDropDownItem)(object)chooseAngleDropDownButton).DropDown = (ToolStripDropDown)(object)dropDownChooseAngle;
		((ToolStripDropDownItem)(object)chooseTextColorDropDownButton).DropDown = (ToolStripDropDown)(object)dropDownChooseTextColor;
	}

	private void LocalizeComponent()
	{
		((ToolStripItem)(object)chooseAngleDropDownButton).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipChooseAngle;
		((ToolStripItem)(object)chooseAngleDropDownButton).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)(object)chooseStyleDropDownButton).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipStyle;
		((ToolStripItem)(object)chooseStyleDropDownButton).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)(object)chooseTextColorDropDownButton).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipTextColor;
		((ToolStripItem)(object)chooseTextColorDropDownButton).Font = DefaultFontFactory.DefaultWinFormsFont;
		((Control)labelStyle).Text = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.labelStyle;
		((Control)labelStyle).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)(object)tbFontBold).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipFontBold;
		((ToolStripItem)(object)tbFontBold).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)(object)tbFontItalic).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipFontItalic;
		((ToolStripItem)(object)tbFontItalic).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)(object)tbFontUnderline).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipFontUnderline;
		((ToolStripItem)(object)tbFontUnderline).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)(object)tbFontSize).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipFontSize;
		((ToolStripItem)(object)tbFontSize).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)(object)tbFontFace).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipFontFace;
		((ToolStripItem)(object)tbFontFace).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)(object)textAlignDropDownButton).ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.tooltipTextAlignment;
		((ToolStripItem)(object)textAlignDropDownButton).Font = DefaultFontFactory.DefaultWinFormsFont;
	}

	/// <summary>
	/// The getter reads only the button, and the setter shows or hides the button and its label
	/// together.
	/// </summary>
	public bool IsStyleAvailable
	{
		get
		{
			return ((ToolStripItem)(object)chooseStyleDropDownButton).Visible;
		}
		set
		{
			((ToolStripItem)(object)chooseStyleDropDownButton).Visible = ((Control)labelStyle).Visible = value;
		}
	}

	public void InitFrom(FontInfo font)
	{
		InitFrom(font, null, null);
	}

	/// <summary>
	/// Binds the title's font and uses the title itself as the alignment target, with the property
	/// looked up by name. If GetProperty finds nothing, it returns null, and the alignment button
	/// is hidden. A null title clears the binding.
	/// </summary>
	public void InitFrom(Title title)
	{
		if (title != null)
		{
			InitFrom(title.Font, title, typeof(Title).GetProperty(ResourceKeys.GetString(59383)));
		}
		else
		{
			InitFrom((FontInfo)null);
		}
	}

	/// <summary>
	/// The alignment button is shown only when both the object and the property are given. Its
	/// visibility is changed only when it differs, inside a layout suspension, so a rebind does not
	/// re-lay out the strip needlessly. A null font clears the binding but does not redisplay, so
	/// the controls keep their previous values.
	/// </summary>
	public void InitFrom(FontInfo font, object textObject, PropertyInfo textAlignProperty)
	{
		this.font = font;
		bool flag;
		if (textAlignProperty != null)
		{
			flag = textObject != null;
		}
		else
		{
			flag = false;
		}
		if (((ToolStripItem)(object)textAlignDropDownButton).Available != flag)
		{
			((Control)(object)this).SuspendLayout();
			((ToolStripItem)(object)textAlignDropDownButton).Visible = flag;
			((Control)(object)this).ResumeLayout(performLayout: true);
		}
		if (flag)
		{
			this.textObject = textObject;
			textAlignmentProperty = textAlignProperty;
			// The property must return an Alignment value, or this cast throws.
			dropDownTextAlign.Alignment = (Alignment)textAlignProperty.GetValue(textObject, null);
		}
		else
		{
			this.textObject = null;
			textAlignmentProperty = null;
		}
		if ((object)font != null)
		{
			// The picker gets the new value before the controls are refreshed, and it is notified
			// only afterwards.
			dropDownChooseStyle.ObjectValue = this.font;
			redisplayObject();
			dropDownChooseStyle.OnObjectChanged();
		}
	}

	/// <summary>
	/// Hidden from the property grid and from designer serialization. Setting a value that is not a
	/// FontInfo binds null.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public object DisplayedObject
	{
		get
		{
			return font;
		}
		set
		{
			InitFrom(value as FontInfo);
		}
	}

	/// <summary>
	/// Copies the bound values into the controls. Setting Checked on a toggle raises CheckedChanged
	/// when the state changes, so the toggle handlers then rebuild Font from values equal to the
	/// current ones.
	/// </summary>
	private void redisplayObject()
	{
		if ((object)font == null)
		{
			return;
		}
		dropDownChooseTextColor.Color = font.Color;
		dropDownChooseAngle.Angle = (int)font.Angle;
		tbFontFace.FontName = font.Font.Name;
		// The size is cast to int, so a size such as 10.5 is displayed as 10; the size handler
		// skips this change, so the bound font keeps its size.
		isRedisplaying = true;
		tbFontSize.FontSize = (int)font.Font.Size;
		isRedisplaying = false;
		tbFontBold.Checked = font.Font.Bold;
		tbFontItalic.Checked = font.Font.Italic;
		tbFontUnderline.Checked = font.Font.Underline;
		((Control)toolBarFontStyle).Invalidate();
	}

	/// <summary>
	/// Applies a template's color, angle and font to the bound FontInfo. Only Font is rolled back
	/// on failure; the Color and Angle already copied stay. The controls are redisplayed even when
	/// the template or the bound font is null.
	/// </summary>
	private void copyStyleFrom(FontInfo template)
	{
		if ((object)template != null && (object)this.font != null)
		{
			font.Color = template.Color;
			font.Angle = template.Angle;
			GrapeCity.QuaveRen.Chart.Drawing.Font font = this.font.Font;
			try
			{
				// Builds a new Font from every field of the template's font rather than sharing
				// the template's instance.
				this.font.Font = new GrapeCity.QuaveRen.Chart.Drawing.Font(template.Font.Name, template.Font.Size, template.Font.Style, template.Font.Unit, template.Font.GdiCharSet, template.Font.GdiVerticalFont);
			}
			catch
			{
				MessageBox.Show(this, ResourceKeys.GetString(59321));
				this.font.Font = font;
			}
		}
		redisplayObject();
		((Control)toolBarFontStyle).Invalidate(invalidateChildren: true);
	}

	/// <summary>
	/// components owns imageList1, so disposing it releases the images.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			IContainer obj = components;
			if (obj != null)
			{
				((IDisposable)obj).Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the strip with 14 items in a fixed order: style, face, size, three toggles,
	/// alignment, color and angle, with separators between groups. Names, resources and sizes come
	/// from resource keys. The four drop-down buttons have their sizes scaled by ScaleHelper and
	/// their arrows hidden. Layout stays suspended until every item is configured.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ToolBarFont));
		toolBarFontStyle = new ToolStrip();
		imageList1 = new ImageList(components);
		chooseStyleDropDownButton = new ToolStripDropDownButton();
		tb4Sep1 = new ToolStripSeparator();
		tbFontFace = new FontNameToolBtn();
		tb4Sep2 = new ToolStripSeparator();
		tbFontSize = new FontSizeToolBtn();
		tb4Sep3 = new ToolStripSeparator();
		tbFontBold = new ToolStripButton();
		tbFontItalic = new ToolStripButton();
		tbFontUnderline = new ToolStripButton();
		textAlignDropDownButton = new ToolStripDropDownButton();
		tb4Sep4 = new ToolStripSeparator();
		chooseTextColorDropDownButton = new ToolStripDropDownButton();
		tbSep5 = new ToolStripSeparator();
		chooseAngleDropDownButton = new ToolStripDropDownButton();
		labelStyle = new Label();
		((Control)(object)toolBarFontStyle).SuspendLayout();
		((Control)this).SuspendLayout();
		((ToolStrip)(object)toolBarFontStyle).ImageList = imageList1;
		toolBarFontStyle.Items.AddRange(new ToolStripItem[14]
		{
			(ToolStripItem)(object)chooseStyleDropDownButton, (ToolStripItem)(object)tb4Sep1, (ToolStripItem)(object)tbFontFace, (ToolStripItem)(object)tb4Sep2, (ToolStripItem)(object)tbFontSize, (ToolStripItem)(object)tb4Sep3, (ToolStripItem)(object)tbFontBold, (ToolStripItem)(object)tbFontItalic, (ToolStripItem)(object)tbFontUnderline, (ToolStripItem)(object)textAlignDropDownButton,
			(ToolStripItem)(object)tb4Sep4, (ToolStripItem)(object)chooseTextColorDropDownButton, (ToolStripItem)(object)tbSep5, (ToolStripItem)(object)chooseAngleDropDownButton
		});
		componentResourceManager.ApplyResources(toolBarFontStyle, ResourceKeys.GetString(59202));
		((Control)(object)toolBarFontStyle).Name = ResourceKeys.GetString(59202);
		imageList1.ImageStream = (ImageListStreamer)componentResourceManager.GetObject(ResourceKeys.GetString(59219));
		imageList1.TransparentColor = Color.Lime;
		imageList1.Images.SetKeyName(0, "");
		imageList1.Images.SetKeyName(1, "");
		imageList1.Images.SetKeyName(2, "");
		componentResourceManager.ApplyResources(chooseStyleDropDownButton, ResourceKeys.GetString(59166));
		((ToolStripItem)(object)chooseStyleDropDownButton).Name = ResourceKeys.GetString(59166);
		((ToolStripItem)(object)chooseStyleDropDownButton).Size = ScaleHelper.ScaleSize(((ToolStripItem)(object)chooseStyleDropDownButton).Size);
		chooseStyleDropDownButton.ShowDropDownArrow = false;
		componentResourceManager.ApplyResources(tb4Sep1, ResourceKeys.GetString(59108));
		((ToolStripItem)(object)tb4Sep1).ForeColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tb4Sep1).Name = ResourceKeys.GetString(59108);
		componentResourceManager.ApplyResources(tbFontFace, ResourceKeys.GetString(59097));
		tbFontFace.DropDownStyle = ComboBoxStyle.DropDownList;
		tbFontFace.FontName = ResourceKeys.GetString(59092);
		((ToolStripItem)(object)tbFontFace).Name = ResourceKeys.GetString(59097);
		componentResourceManager.ApplyResources(tb4Sep2, ResourceKeys.GetString(59063));
		((ToolStripItem)(object)tb4Sep2).BackColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tb4Sep2).ForeColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tb4Sep2).Name = ResourceKeys.GetString(59063);
		componentResourceManager.ApplyResources(tbFontSize, ResourceKeys.GetString(58985));
		tbFontSize.DropDownStyle = ComboBoxStyle.DropDownList;
		tbFontSize.FontSize = 8;
		((ToolStripItem)(object)tbFontSize).Name = ResourceKeys.GetString(58985);
		componentResourceManager.ApplyResources(tb4Sep3, ResourceKeys.GetString(58955));
		((ToolStripItem)(object)tb4Sep3).BackColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tb4Sep3).ForeColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tb4Sep3).Name = ResourceKeys.GetString(58955);
		tbFontBold.CheckOnClick = true;
		componentResourceManager.ApplyResources(tbFontBold, ResourceKeys.GetString(58965));
		((ToolStripItem)(object)tbFontBold).Name = ResourceKeys.GetString(58965);
		tbFontBold.CheckedChanged += TbFontBold_CheckedChanged;
		tbFontItalic.CheckOnClick = true;
		componentResourceManager.ApplyResources(tbFontItalic, ResourceKeys.GetString(58888));
		((ToolStripItem)(object)tbFontItalic).Name = ResourceKeys.GetString(58888);
		tbFontItalic.CheckedChanged += TbFontItalic_CheckedChanged;
		tbFontUnderline.CheckOnClick = true;
		componentResourceManager.ApplyResources(tbFontUnderline, ResourceKeys.GetString(59880));
		((ToolStripItem)(object)tbFontUnderline).Name = ResourceKeys.GetString(59880);
		tbFontUnderline.CheckedChanged += TbFontUnderline_CheckedChanged;
		componentResourceManager.ApplyResources(textAlignDropDownButton, ResourceKeys.GetString(59852));
		((ToolStripItem)(object)textAlignDropDownButton).Name = ResourceKeys.GetString(59852);
		((ToolStripItem)(object)textAlignDropDownButton).Size = ScaleHelper.ScaleSize(((ToolStripItem)(object)textAlignDropDownButton).Size);
		textAlignDropDownButton.ShowDropDownArrow = false;
		componentResourceManager.ApplyResources(tb4Sep4, ResourceKeys.GetString(59837));
		((ToolStripItem)(object)tb4Sep4).BackColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tb4Sep4).ForeColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tb4Sep4).Name = ResourceKeys.GetString(59837);
		componentResourceManager.ApplyResources(chooseTextColorDropDownButton, ResourceKeys.GetString(59794));
		((ToolStripItem)(object)chooseTextColorDropDownButton).Name = ResourceKeys.GetString(59794);
		((ToolStripItem)(object)chooseTextColorDropDownButton).Size = ScaleHelper.ScaleSize(((ToolStripItem)(object)chooseTextColorDropDownButton).Size);
		chooseTextColorDropDownButton.ShowDropDownArrow = false;
		componentResourceManager.ApplyResources(tbSep5, ResourceKeys.GetString(59718));
		((ToolStripItem)(object)tbSep5).BackColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tbSep5).ForeColor = SystemColors.ControlDarkDark;
		((ToolStripItem)(object)tbSep5).Name = ResourceKeys.GetString(59718);
		componentResourceManager.ApplyResources(chooseAngleDropDownButton, ResourceKeys.GetString(59737));
		((ToolStripItem)(object)chooseAngleDropDownButton).Name = ResourceKeys.GetString(59737);
		((ToolStripItem)(object)chooseAngleDropDownButton).Size = ScaleHelper.ScaleSize(((ToolStripItem)(object)chooseAngleDropDownButton).Size);
		chooseAngleDropDownButton.ShowDropDownArrow = false;
		componentResourceManager.ApplyResources(labelStyle, ResourceKeys.GetString(59687));
		((Control)labelStyle).Name = ResourceKeys.GetString(59687);
		((Control)this).Controls.Add((Control)(object)toolBarFontStyle);
		((Control)this).Controls.Add((Control)(object)labelStyle);
		((Control)this).Name = ResourceKeys.GetString(59653);
		componentResourceManager.ApplyResources(this, ResourceKeys.GetString(59619));
		((UserControl)this).AutoScaleMode = AutoScaleMode.Font;
		((Control)(object)toolBarFontStyle).Size = (Size)componentResourceManager.GetObject(ResourceKeys.GetString(59621));
		((Control)this).Size = (Size)componentResourceManager.GetObject(ResourceKeys.GetString(59605));
		((Control)(object)toolBarFontStyle).ResumeLayout(performLayout: false);
		((Control)(object)toolBarFontStyle).PerformLayout();
		((Control)this).ResumeLayout(performLayout: false);
		((Control)(object)this).PerformLayout();
	}

	/// <summary>
	/// Rebuilds Font with the size from the list and keeps the name, unit, character set, vertical
	/// flag and style. The style is packed as bold 1, italic 2, underline 4, so a bold underlined
	/// font gives 1|4 = 5.
	/// </summary>
	private void TbFontSize_SelectedIndexChanged(object sender, EventArgs e)
	{
		if ((object)this.font == null || isRedisplaying)
		{
			return;
		}
		GrapeCity.QuaveRen.Chart.Drawing.Font font = this.font.Font;
		try
		{
			this.font.Font = new GrapeCity.QuaveRen.Chart.Drawing.Font(font.Name, tbFontSize.FontSize, (GrapeCity.QuaveRen.Chart.Drawing.FontStyle)((font.Bold ? 1 : 0) | (font.Italic ? 2 : 0) | (font.Underline ? 4 : 0)), font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		catch
		{
			MessageBox.Show(this, ResourceKeys.GetString(59501));
			this.font.Font = font;
		}
		dropDownChooseStyle.OnObjectChanged();
		((Control)(object)toolBarFontStyle).Invalidate();
	}

	/// <summary>
	/// Rebuilds Font with the chosen face name and keeps the size, style bits, unit, character set
	/// and vertical flag.
	/// </summary>
	private void TbFontFace_SelectedIndexChanged(object sender, EventArgs e)
	{
		if ((object)this.font == null)
		{
			return;
		}
		GrapeCity.QuaveRen.Chart.Drawing.Font font = this.font.Font;
		try
		{
			this.font.Font = new GrapeCity.QuaveRen.Chart.Drawing.Font(tbFontFace.FontName, font.Size, (GrapeCity.QuaveRen.Chart.Drawing.FontStyle)((font.Bold ? 1 : 0) | (font.Italic ? 2 : 0) | (font.Underline ? 4 : 0)), font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		catch
		{
			MessageBox.Show(this, ResourceKeys.GetString(59463));
			this.font.Font = font;
		}
		dropDownChooseStyle.OnObjectChanged();
		((Control)(object)toolBarFontStyle).Invalidate();
	}

	/// <summary>
	/// Replaces only the underline bit with the toggle state. For example, bold with underline
	/// newly checked gives 1|0|4 = 5.
	/// </summary>
	private void TbFontUnderline_CheckedChanged(object sender, EventArgs e)
	{
		if ((object)this.font == null)
		{
			return;
		}
		GrapeCity.QuaveRen.Chart.Drawing.Font font = this.font.Font;
		try
		{
			this.font.Font = new GrapeCity.QuaveRen.Chart.Drawing.Font(font.Name, font.Size, (GrapeCity.QuaveRen.Chart.Drawing.FontStyle)((font.Bold ? 1 : 0) | (font.Italic ? 2 : 0) | (tbFontUnderline.Checked ? 4 : 0)), font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		catch
		{
			MessageBox.Show(this, ResourceKeys.GetString(59451));
			this.font.Font = font;
		}
		dropDownChooseStyle.OnObjectChanged();
		((Control)(object)toolBarFontStyle).Invalidate();
	}

	/// <summary>
	/// Replaces only the italic bit. For example, a bold font with italic newly checked gives 1|2|0
	/// = 3.
	/// </summary>
	private void TbFontItalic_CheckedChanged(object sender, EventArgs e)
	{
		if ((object)this.font == null)
		{
			return;
		}
		GrapeCity.QuaveRen.Chart.Drawing.Font font = this.font.Font;
		try
		{
			this.font.Font = new GrapeCity.QuaveRen.Chart.Drawing.Font(font.Name, font.Size, (GrapeCity.QuaveRen.Chart.Drawing.FontStyle)((font.Bold ? 1 : 0) | (tbFontItalic.Checked ? 2 : 0) | (font.Underline ? 4 : 0)), font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		catch
		{
			MessageBox.Show(this, ResourceKeys.GetString(59423));
			this.font.Font = font;
		}
		dropDownChooseStyle.OnObjectChanged();
		((Control)(object)toolBarFontStyle).Invalidate();
	}

	/// <summary>
	/// Replaces only the bold bit. For example, an italic font with bold newly checked gives 1|2|0
	/// = 3.
	/// </summary>
	private void TbFontBold_CheckedChanged(object sender, EventArgs e)
	{
		if ((object)this.font == null)
		{
			return;
		}
		GrapeCity.QuaveRen.Chart.Drawing.Font font = this.font.Font;
		try
		{
			this.font.Font = new GrapeCity.QuaveRen.Chart.Drawing.Font(font.Name, font.Size, (GrapeCity.QuaveRen.Chart.Drawing.FontStyle)((tbFontBold.Checked ? 1 : 0) | (font.Italic ? 2 : 0) | (font.Underline ? 4 : 0)), font.Unit, font.GdiCharSet, font.GdiVerticalFont);
		}
		catch
		{
			MessageBox.Show(this, ResourceKeys.GetString(60367));
			this.font.Font = font;
		}
		dropDownChooseStyle.OnObjectChanged();
		((Control)(object)toolBarFontStyle).Invalidate();
	}

	/// <summary>
	/// Reacts only to this control's own picker. A template that is not a FontInfo becomes null, so
	/// copyStyleFrom only redisplays.
	/// </summary>
	private void chooseStyle_StyleChanged(object sender, object templateObject)
	{
		if (sender == dropDownChooseStyle)
		{
			copyStyleFrom(templateObject as FontInfo);
		}
	}

	/// <summary>
	/// Dispatches by button identity to the matching picked handler, passing null arguments, which
	/// those handlers never read. Any other button does nothing.
	/// </summary>
	private void handleNewButtonValue(ToolStripDropDownButton button)
	{
		if ((object)button == chooseTextColorDropDownButton)
		{
			TextColor_Picked(null, null);
		}
		else if ((object)button == chooseAngleDropDownButton)
		{
			Angle_Picked(null, null);
		}
		else if ((object)button == textAlignDropDownButton)
		{
			TextAlign_Picked(null, null);
		}
	}

	/// <summary>
	/// Takes the color from the panel rather than from the event arguments.
	/// </summary>
	private void TextColor_Picked(object sender, ColorEventArgs e)
	{
		if ((object)this.font == null)
		{
			return;
		}
		font.Color = dropDownChooseTextColor.Color;
		dropDownChooseStyle.OnObjectChanged();
		((Control)(object)toolBarFontStyle).Invalidate();
	}

	private void Angle_Picked(object sender, EventArgs e)
	{
		if ((object)this.font == null)
		{
			return;
		}
		font.Angle = dropDownChooseAngle.Angle;
		dropDownChooseStyle.OnObjectChanged();
		((Control)(object)toolBarFontStyle).Invalidate();
	}

	/// <summary>
	/// Guards on textObject alone, because InitFrom sets textAlignmentProperty whenever textObject
	/// is set. The Alignment value is boxed and written back through reflection.
	/// </summary>
	private void TextAlign_Picked(object sender, EventArgs e)
	{
		if (textObject != null)
		{
			textAlignmentProperty.SetValue(textObject, dropDownTextAlign.Alignment, null);
			dropDownChooseStyle.OnObjectChanged();
			((Control)(object)toolBarFontStyle).Invalidate();
		}
	}
}
