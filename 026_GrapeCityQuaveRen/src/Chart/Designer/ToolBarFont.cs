/*
 * Edits a FontInfo in place from a toolbar: face, size, bold, italic, underline, text color and
 * angle, plus an optional text alignment written through reflection onto a separate object.
 * InitFrom stores the target and pushes its values into the controls through redisplayObject. Each
 * control's handler then writes one change back to the stored FontInfo, calls OnObjectChanged on
 * the style drop-down and repaints the strip. Font edits build a new Font from the current one and
 * put the old Font back if the constructor throws. Picking a style template copies color, angle
 * and the whole font at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Designer.PropertyEditors;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.Enterprise.Data.Report.Design.Controls;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[global::System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class ToolBarFont : UserControl, IPropertyEditor
	{
		#region Controls
		private System.Windows.Forms.ToolStrip toolBarFontStyle;
		private System.Windows.Forms.ToolStripSeparator tb4Sep1;
		private FontNameToolBtn tbFontFace;
		private System.Windows.Forms.ToolStripSeparator tb4Sep2;
		private FontSizeToolBtn tbFontSize;
		private System.Windows.Forms.ToolStripSeparator tb4Sep3;
		private System.Windows.Forms.ToolStripButton tbFontBold;
		private System.Windows.Forms.ToolStripButton tbFontItalic;
		private System.Windows.Forms.ToolStripButton tbFontUnderline;
		private System.Windows.Forms.ToolStripSeparator tb4Sep4;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolStripSeparator tbSep5;
		private System.Windows.Forms.Label labelStyle;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStripDropDownButton chooseStyleDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton textAlignDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseAngleDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseTextColorDropDownButton;
		#endregion

		public ToolBarFont() : this(false) { }
		/// <summary>
		/// The four drop-down panels are built at field initialisation, before the constructor body
		/// runs. The constructor attaches each one as the DropDown of its toolbar button at its
		/// end.
		/// </summary>
		private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();
		private TextAlignToolBtn dropDownTextAlign = new TextAlignToolBtn();
		private AngleToolBtn dropDownChooseAngle = new AngleToolBtn();
		private ChooseColorToolBtn dropDownChooseTextColor = new ChooseColorToolBtn();
		/// <summary>
		/// InitializeComponent runs first because every later step touches the controls it creates.
		/// A false flag leaves the style button and label as the resources set them; only true
		/// forces them visible.
		/// </summary>
		public ToolBarFont(bool isStyleAvailable)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			toolBarFontStyle.Renderer = new CustomToolStripRenderer();

			LocalizeComponent();

			dropDownChooseStyle.ObjectType = typeof(FontInfo);
			dropDownChooseStyle.StyleChanged += new StyleChangeEvent(chooseStyle_StyleChanged);
			// The control takes exactly the height of the toolbar strip.
			this.Height = toolBarFontStyle.Height;
			if (isStyleAvailable)
				IsStyleAvailable = true;

			// The picked handlers read the new value back from their drop-down, not from the event
			// arguments.
			dropDownChooseTextColor.Control.Picked += new ColorChangeEventHandler(TextColor_Picked);
			dropDownChooseAngle.Control.Picked     += new EventHandler(Angle_Picked);
			dropDownTextAlign.Control.Picked       += new EventHandler(TextAlign_Picked);

			tbFontFace.SelectedIndexChanged  += new EventHandler(TbFontFace_SelectedIndexChanged);
			tbFontSize.SelectedIndexChanged  += new EventHandler(TbFontSize_SelectedIndexChanged);

			chooseStyleDropDownButton.DropDown     = dropDownChooseStyle;
			textAlignDropDownButton.DropDown       = dropDownTextAlign;
			chooseAngleDropDownButton.DropDown     = dropDownChooseAngle;
			chooseTextColorDropDownButton.DropDown = dropDownChooseTextColor;
		}		
		private void LocalizeComponent()
		{
			chooseAngleDropDownButton.ToolTipText     = strings.ToolBarFont_chooseAngleTooltipText;
			chooseStyleDropDownButton.ToolTipText     = strings.ToolBarFont_chooseStyleTooltipText;
			chooseTextColorDropDownButton.ToolTipText = strings.ToolBarFont_chooseTextColorTooltipText;
			tbFontBold.ToolTipText                    = strings.ToolBarFont_BoldTooltipText;
			tbFontItalic.ToolTipText                  = strings.ToolBarFont_ItalicTooltipText;
			tbFontUnderline.ToolTipText               = strings.ToolBarFont_UnderlineTooltipText;
			tbFontSize.ToolTipText                    = strings.ToolBarFont_tbFontSizeTooltipText;
			tbFontFace.ToolTipText                    = strings.ToolBarFont_tbFontFaceTooltipText;
			textAlignDropDownButton.ToolTipText       = strings.ToolBarFont_tbTextAlignTooltipText;
		}

		/// <summary>
		/// Shows or hides the style drop-down and its label together; the getter reports the button
		/// alone.
		/// </summary>
		public bool IsStyleAvailable
		{
			get { return chooseStyleDropDownButton.Visible; }
			set { chooseStyleDropDownButton.Visible = labelStyle.Visible = value; }
		}

		/// <summary>
		/// The FontInfo being edited. While it is null, the font, color and angle handlers return
		/// without changing anything.
		/// </summary>
		FontInfo font;
		/// <summary>
		/// True only while redisplayObject sets tbFontSize, so TbFontSize_SelectedIndexChanged
		/// ignores that change.
		/// </summary>
		bool isRedisplaying;
		/// <summary>
		/// Receiver of the text alignment. InitFrom sets or clears it together with
		/// textAlignmentProperty, so a non-null textObject implies a usable property.
		/// </summary>
		object textObject;
		PropertyInfo textAlignmentProperty;


		/// <summary>
		/// Edits only the font; the alignment button is hidden because no text object is given.
		/// </summary>
		public void InitFrom(FontInfo font)
		{
			InitFrom(font, null, null);
		}

		/// <summary>
		/// A Title supplies its font and, through its Alignment property, the alignment target. A
		/// null title clears the editor in the same way as InitFrom(null).
		/// </summary>
		public void InitFrom(Title title)
		{
			if (title != null)
				InitFrom(title.Font, title, typeof(Title).GetProperty("Alignment"));
			else
				this.InitFrom((FontInfo)null);
		}
		/// <summary>
		/// The font is stored even when null, and redisplay is then skipped, so the controls keep
		/// showing the previous values.
		/// </summary>
		public void InitFrom(FontInfo font, object textObject, PropertyInfo textAlignProperty)
		{
			this.font = font;
			bool tbVisible = (textAlignProperty != null && textObject != null);
			// Available reflects the button's own setting even while the strip is hidden, unlike
			// Visible. The strip is laid out again only when that setting really changes.
			if (textAlignDropDownButton.Available != tbVisible)
			{
				SuspendLayout();
				textAlignDropDownButton.Visible = tbVisible;
				ResumeLayout(true);
			}
			if (tbVisible)
			{
				this.textObject = textObject;
				textAlignmentProperty = textAlignProperty;
				// The value is unboxed to Alignment, so the property must be of exactly that type
				// or the cast throws.
				dropDownTextAlign.Alignment = (Alignment)textAlignmentProperty.GetValue(textObject, null);
			}
			else
			{
				this.textObject = null;
				textAlignmentProperty = null;
			}
			if (font != null)
			{
				// The style picker gets the object first, then the controls are refreshed, and
				// only then is the picker told that the object changed.
				dropDownChooseStyle.ObjectValue = this.font;
				redisplayObject();
				dropDownChooseStyle.OnObjectChanged();
			}
		}
		/// <summary>
		/// object to edit
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object DisplayedObject
		{
			get { return this.font; }
			set { InitFrom( value as FontInfo ); }
		}
		private void redisplayObject()
		{
			if (font == null) return;
			
			// Values flow only from the font into the controls here. The angle is cast to int, so
			// an angle of 30.6 shows as 30.
			dropDownChooseTextColor.Color = font.Color;
			dropDownChooseAngle.Angle = (int)font.Angle;
			tbFontFace.FontName = font.Font.Name;
			// The size handler skips this change, so a size such as 10.5 is not cut to 10.
			isRedisplaying = true;
			tbFontSize.FontSize = (int)font.Font.Size;
			isRedisplaying = false;
			// Setting Checked raises the bold, italic or underline handler when the state differs.
			// That handler rebuilds the font with the flag the font already has, so the values
			// stay the same.
			tbFontBold.Checked = font.Font.Bold;
			tbFontItalic.Checked = font.Font.Italic;
			tbFontUnderline.Checked = font.Font.Underline;

			toolBarFontStyle.Invalidate();
		}
		/// <summary>
		/// Copies color, angle and the full font (name, size, style, unit, charset and vertical
		/// flag) from a template. A null template or a null target skips the copy but still
		/// redisplays. If the Font constructor throws, the old Font is restored, while the color
		/// and angle already copied stay.
		/// </summary>
		private void copyStyleFrom(FontInfo template)
		{
			if (template != null && font != null)
			{
				font.Color = template.Color;
				font.Angle = template.Angle;
				Font f = font.Font;
				try
				{
					font.Font = new Font(template.Font.Name, template.Font.Size, template.Font.Style,
						template.Font.Unit, template.Font.GdiCharSet, template.Font.GdiVerticalFont);
				}
				catch
				{
					MessageBox.Show(this, "invalid font!");
					font.Font = f;
				}
			}
			redisplayObject();
			// Invalidate(true) also repaints the strip's child controls.
			toolBarFontStyle.Invalidate(true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarFont));
			this.toolBarFontStyle = new System.Windows.Forms.ToolStrip();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb4Sep1 = new System.Windows.Forms.ToolStripSeparator();
			this.tbFontFace = new FontNameToolBtn();
			this.tb4Sep2 = new System.Windows.Forms.ToolStripSeparator();
			this.tbFontSize = new FontSizeToolBtn();
			this.tb4Sep3 = new System.Windows.Forms.ToolStripSeparator();
			this.tbFontBold = new System.Windows.Forms.ToolStripButton();
			this.tbFontItalic = new System.Windows.Forms.ToolStripButton();
			this.tbFontUnderline = new System.Windows.Forms.ToolStripButton();
			this.textAlignDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb4Sep4 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseTextColorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tbSep5 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseAngleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.labelStyle = new System.Windows.Forms.Label();
			this.toolBarFontStyle.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBarFontStyle
			// 
			resources.ApplyResources(this.toolBarFontStyle, "toolBarFontStyle");
			this.toolBarFontStyle.ImageList = this.imageList1;
			this.toolBarFontStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chooseStyleDropDownButton,
            this.tb4Sep1,
            this.tbFontFace,
            this.tb4Sep2,
            this.tbFontSize,
            this.tb4Sep3,
            this.tbFontBold,
            this.tbFontItalic,
            this.tbFontUnderline,
            this.textAlignDropDownButton,
            this.tb4Sep4,
            this.chooseTextColorDropDownButton,
            this.tbSep5,
            this.chooseAngleDropDownButton});
			this.toolBarFontStyle.Name = "toolBarFontStyle";
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Lime;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			// 
			// chooseStyleDropDownButton
			// 
			resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
			this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
			// 
			// tb4Sep1
			// 
			resources.ApplyResources(this.tb4Sep1, "tb4Sep1");
			this.tb4Sep1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tb4Sep1.Name = "tb4Sep1";
			// 
			// tbFontFace
			// 
			resources.ApplyResources(this.tbFontFace, "tbFontFace");
			this.tbFontFace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tbFontFace.DropDownWidth = 126;
			this.tbFontFace.FontName = "Agency FB";
			this.tbFontFace.Name = "tbFontFace";
			// 
			// tb4Sep2
			// 
			resources.ApplyResources(this.tb4Sep2, "tb4Sep2");
			this.tb4Sep2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tb4Sep2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tb4Sep2.Name = "tb4Sep2";
			// 
			// tbFontSize
			// 
			resources.ApplyResources(this.tbFontSize, "tbFontSize");
			this.tbFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tbFontSize.FontSize = 8;
			this.tbFontSize.Name = "tbFontSize";
			// 
			// tb4Sep3
			// 
			resources.ApplyResources(this.tb4Sep3, "tb4Sep3");
			this.tb4Sep3.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tb4Sep3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tb4Sep3.Name = "tb4Sep3";
			// 
			// tbFontBold
			// 
			this.tbFontBold.CheckOnClick = true;
			resources.ApplyResources(this.tbFontBold, "tbFontBold");
			this.tbFontBold.Name = "tbFontBold";
			this.tbFontBold.CheckedChanged += new System.EventHandler(this.TbFontBold_CheckedChanged);
			// 
			// tbFontItalic
			// 
			this.tbFontItalic.CheckOnClick = true;
			resources.ApplyResources(this.tbFontItalic, "tbFontItalic");
			this.tbFontItalic.Name = "tbFontItalic";
			this.tbFontItalic.CheckedChanged += new System.EventHandler(this.TbFontItalic_CheckedChanged);
			// 
			// tbFontUnderline
			// 
			this.tbFontUnderline.CheckOnClick = true;
			resources.ApplyResources(this.tbFontUnderline, "tbFontUnderline");
			this.tbFontUnderline.Name = "tbFontUnderline";
			this.tbFontUnderline.CheckedChanged += new System.EventHandler(this.TbFontUnderline_CheckedChanged);
			// 
			// textAlignDropDownButton
			// 
			resources.ApplyResources(this.textAlignDropDownButton, "textAlignDropDownButton");
			this.textAlignDropDownButton.Name = "textAlignDropDownButton";
			// 
			// tb4Sep4
			// 
			resources.ApplyResources(this.tb4Sep4, "tb4Sep4");
			this.tb4Sep4.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tb4Sep4.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tb4Sep4.Name = "tb4Sep4";
			// 
			// chooseTextColorDropDownButton
			// 
			resources.ApplyResources(this.chooseTextColorDropDownButton, "chooseTextColorDropDownButton");
			this.chooseTextColorDropDownButton.Name = "chooseTextColorDropDownButton";
			// 
			// tbSep5
			// 
			resources.ApplyResources(this.tbSep5, "tbSep5");
			this.tbSep5.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tbSep5.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.tbSep5.Name = "tbSep5";
			// 
			// chooseAngleDropDownButton
			// 
			resources.ApplyResources(this.chooseAngleDropDownButton, "chooseAngleDropDownButton");
			this.chooseAngleDropDownButton.Name = "chooseAngleDropDownButton";
			this.chooseAngleDropDownButton.ShowDropDownArrow = false;
			// 
			// labelStyle
			// 
			resources.ApplyResources(this.labelStyle, "labelStyle");
			this.labelStyle.Name = "labelStyle";
			// 
			// ToolBarFont
			// 
			this.Controls.Add(this.toolBarFontStyle);
			this.Controls.Add(this.labelStyle);
			this.Name = "ToolBarFont";
			resources.ApplyResources(this, "$this");
			this.toolBarFontStyle.ResumeLayout(false);
			this.toolBarFontStyle.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Builds a Font with the chosen size and the current name, unit, charset and vertical
		/// flag. The style is rebuilt from the Bold, Italic and Underline flags. For example, Arial
		/// 10.5 bold with 12 picked becomes Arial 12 bold. On failure the old Font is put back
		/// after the message.
		/// </summary>
		private void TbFontSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (font == null || isRedisplaying)
				return;
			Font f = font.Font;
			try
			{
				font.Font = new Font(f.Name, tbFontSize.FontSize,
					(f.Bold ? FontStyle.Bold : FontStyle.Regular) | (f.Italic ? FontStyle.Italic : FontStyle.Regular) | (f.Underline ? FontStyle.Underline : FontStyle.Regular),
					f.Unit, f.GdiCharSet, f.GdiVerticalFont);
			}
			catch
			{
				MessageBox.Show(this, "invalid font!");
				font.Font = f;
			}
			dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}

		/// <summary>
		/// Same rebuild as the size handler, with the name taken from tbFontFace. The current float
		/// size is reused, so a redisplay that reaches this handler keeps a size such as 10.5
		/// intact.
		/// </summary>
		private void TbFontFace_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (font == null)
				return;
			Font f = font.Font;
			try
			{
				font.Font = new Font(tbFontFace.FontName, f.Size,
					(f.Bold ? FontStyle.Bold : FontStyle.Regular) | (f.Italic ? FontStyle.Italic : FontStyle.Regular) | (f.Underline ? FontStyle.Underline : FontStyle.Regular),
					f.Unit, f.GdiCharSet, f.GdiVerticalFont);
			}
			catch
			{
				MessageBox.Show(this, "invalid font!");
				font.Font = f;
			}
			dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}
		/// <summary>
		/// CheckOnClick has already toggled the button, so underline comes from the button and bold
		/// and italic come from the current font.
		/// </summary>
		private void TbFontUnderline_CheckedChanged(object sender, System.EventArgs e)
		{
			if (font == null)
				return;
			Font f = font.Font;
			try
			{
				font.Font = new Font(f.Name, f.Size,
					(f.Bold ? FontStyle.Bold : FontStyle.Regular) | (f.Italic ? FontStyle.Italic : FontStyle.Regular) | (tbFontUnderline.Checked ? FontStyle.Underline : FontStyle.Regular),
					f.Unit, f.GdiCharSet, f.GdiVerticalFont);
			}
			catch
			{
				MessageBox.Show(this, "invalid font!");
				font.Font = f;
			}
			dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}
		/// <summary>
		/// Takes italic from the button and the other two flags from the current font, with the
		/// same rollback on failure.
		/// </summary>
		private void TbFontItalic_CheckedChanged(object sender, System.EventArgs e)
		{
			if (font == null)
				return;
			Font f = font.Font;
			try
			{
				font.Font = new Font(f.Name, f.Size,
					(f.Bold ? FontStyle.Bold : FontStyle.Regular) | (tbFontItalic.Checked ? FontStyle.Italic : FontStyle.Regular) | (f.Underline ? FontStyle.Underline : FontStyle.Regular),
					f.Unit, f.GdiCharSet, f.GdiVerticalFont);
			}
			catch
			{
				MessageBox.Show(this, "invalid font!");
				font.Font = f;
			}
			dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}
		/// <summary>
		/// Takes bold from the button and italic and underline from the current font.
		/// </summary>
		private void TbFontBold_CheckedChanged(object sender, System.EventArgs e)
		{
			if (font == null)
				return;
			Font f = font.Font;
			try
			{
				font.Font = new Font(f.Name, f.Size,
					(tbFontBold.Checked ? FontStyle.Bold : FontStyle.Regular) | (f.Italic ? FontStyle.Italic : FontStyle.Regular) | (f.Underline ? FontStyle.Underline : FontStyle.Regular),
					f.Unit, f.GdiCharSet, f.GdiVerticalFont);
			}
			catch
			{
				MessageBox.Show(this, "invalid font!");
				font.Font = f;
			}
			dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}

		/// <summary>
		/// Templates from any other sender are ignored. A template that is not a FontInfo arrives
		/// as null, so only a redisplay happens.
		/// </summary>
		private void chooseStyle_StyleChanged(object sender, object templateObject)
		{
			if (sender == dropDownChooseStyle)
				copyStyleFrom(templateObject as FontInfo);
		}
		/// <summary>
		/// Passing null arguments works because these handlers read their values from the
		/// drop-downs.
		/// </summary>
		private void handleNewButtonValue(ToolStripDropDownButton button)
		{
			if (button == chooseTextColorDropDownButton)
				TextColor_Picked(null, null);
			else if (button == chooseAngleDropDownButton)
				Angle_Picked(null, null);
			else if (button == textAlignDropDownButton)
				TextAlign_Picked(null, null);
		}
		/// <summary>
		/// Writes the drop-down's color into the font, not the color carried by the event.
		/// </summary>
		private void TextColor_Picked(object sender, ColorChangeArgs e)
		{
			if (font == null)
				return;
			font.Color = dropDownChooseTextColor.Color;
			dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}
		private void Angle_Picked(object sender, EventArgs e)
		{
			if (font == null)
				return;
			font.Angle = dropDownChooseAngle.Angle;
			dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}
		/// <summary>
		/// Needs no font, only the alignment target set by InitFrom. The value is written through
		/// reflection onto textObject.
		/// </summary>
		private void TextAlign_Picked(object sender, EventArgs e)
		{
			if (textObject != null)
			{
				textAlignmentProperty.SetValue(textObject, dropDownTextAlign.Alignment, null);
				dropDownChooseStyle.OnObjectChanged();
				toolBarFontStyle.Invalidate();
			}
		}
	}
}
