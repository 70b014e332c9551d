/*
 * A designer toolbar that edits one FontInfo in place: its face, size, bold, italic and underline,
 * its color and angle, and, when given a text object and an alignment property, that object's
 * alignment. InitFrom binds the font and the optional alignment target, then redisplayObject
 * copies the font's values into the toolbar controls. Each control handler writes one change back
 * to the bound font, usually by building a new System.Drawing.Font from the current one with one
 * attribute replaced, then calls OnObjectChanged on the style picker and repaints the strip.
 * Picking a style copies color, angle and font from a template FontInfo. The font-editing handlers
 * change nothing while no font is bound.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Security;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer {
	using System.Runtime.CompilerServices;
	using System.ComponentModel;

	
	internal class ToolBarFont : UserControl, IToolWindowObject
	{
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

		/// <summary>
		/// Drop-down contents built here and hung on the designer-created drop-down buttons in the
		/// constructor; their Picked and StyleChanged events drive the handlers below.
		/// </summary>
		private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();
		private TextAlignToolBtn dropDownTextAlign = new TextAlignToolBtn();
		private AngleToolBtn dropDownChooseAngle = new AngleToolBtn();
		private ChooseColorToolBtn dropDownChooseTextColor = new ChooseColorToolBtn();
		/// <summary>
		/// The FontInfo being edited, changed in place by every handler; null means nothing is
		/// bound.
		/// </summary>
		private FontInfo font = null;
		/// <summary>
		/// True only while redisplayObject sets the size box, so TbFontSize_SelectedIndexChanged
		/// ignores that change.
		/// </summary>
		private bool isRedisplaying;

		/// <summary>
		/// Target object and reflected property for the alignment drop-down; InitFrom sets both
		/// together or clears both.
		/// </summary>
		private object textObject = null;
		private PropertyInfo textAlignmentProperty = null;
		
		public ToolBarFont() : this(false) {}
		
		
		public ToolBarFont(bool isStyleAvailable)
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
			toolBarFontStyle.Renderer = new CustomToolStripProfessionalRenderer();
			LocalizeComponent();
			dropDownChooseStyle.ObjectType = typeof(FontInfo);
			dropDownChooseStyle.StyleChanged += new StyleChangedEventHandler( chooseStyle_StyleChanged);
			
			this.Height = toolBarFontStyle.Height; // fix height problem for high dpi display
			if(isStyleAvailable)
			{
				IsStyleAvailable = true;
			}

			// Color, angle and alignment picks arrive through the hosted controls' Picked events,
			// not through the drop-down buttons.
			dropDownChooseTextColor.Control.Picked += new ColorPickedEventHandler(TextColor_Picked);
			dropDownChooseAngle.Control.Picked += new EventHandler(Angle_Picked);
			dropDownTextAlign.Control.Picked += new EventHandler(TextAlign_Picked);

			// Face and size are wired here, while bold, italic and underline are wired in
			// InitializeComponent.
			this.tbFontFace.SelectedIndexChanged += new EventHandler(this.TbFontFace_SelectedIndexChanged);
			this.tbFontSize.SelectedIndexChanged += new EventHandler(this.TbFontSize_SelectedIndexChanged);

			this.chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
			this.textAlignDropDownButton.DropDown = dropDownTextAlign;
			this.chooseAngleDropDownButton.DropDown = dropDownChooseAngle;
			this.chooseTextColorDropDownButton.DropDown = dropDownChooseTextColor;
		}

		private void LocalizeComponent()
		{
			this.chooseAngleDropDownButton.ToolTipText = strings.ToolBarFont_chooseAngleTooltipText;
			this.chooseStyleDropDownButton.ToolTipText = strings.ToolBarFont_chooseStyleTooltipText;
			this.chooseTextColorDropDownButton.ToolTipText = strings.ToolBarFont_chooseTextColorTooltipText;
			this.tbFontBold.ToolTipText = strings.ToolBarFont_BoldTooltipText;
			this.tbFontItalic.ToolTipText = strings.ToolBarFont_ItalicTooltipText;
			this.tbFontUnderline.ToolTipText = strings.ToolBarFont_UnderlineTooltipText;
			this.tbFontSize.ToolTipText = strings.ToolBarFont_tbFontSizeTooltipText;
			this.tbFontFace.ToolTipText = strings.ToolBarFont_tbFontFaceTooltipText;
			this.textAlignDropDownButton.ToolTipText = strings.ToolBarFont_tbTextAlignTooltipText;
		}

		/// <summary>
		/// Shows or hides the style button and its label together; the getter reads only the
		/// button.
		/// </summary>
		public bool IsStyleAvailable
		{
			get { return  chooseStyleDropDownButton.Visible;	}		
			set 
			{				
				chooseStyleDropDownButton.Visible = labelStyle.Visible = value;	
			}
		}

		public void InitFrom(FontInfo font)
		{
			InitFrom(font, null, null);
		}

		/// <summary>
		/// Uses Title.Alignment through reflection as the alignment target; a null title binds no
		/// font and hides the alignment button.
		/// </summary>
		public void InitFrom(Title title)
		{
			if(title != null)
			{
				InitFrom(title.Font, title, typeof(Title).GetProperty("Alignment" ));
			}
			else
			{
				InitFrom((FontInfo)null);
			}
		}

		/// <summary>
		/// Rebinds the toolbar. The alignment button shows only when both textObject and
		/// textAlignProperty are given, and the property's value is cast to Alignment, so it must
		/// hold that type. With a null font the controls keep whatever they last showed.
		/// </summary>
		public void InitFrom(FontInfo font, object textObject, 
			PropertyInfo textAlignProperty)
		{			
			this.font = font;

			bool isEnabled = (textAlignProperty != null) && (textObject != null);
			// Visibility and relayout happen only on a real change, so rebinding an object of the
			// same kind skips the layout pass.
			if(textAlignDropDownButton.Available != isEnabled)
			{
				this.SuspendLayout();
				textAlignDropDownButton.Visible = isEnabled; 
				this.ResumeLayout(true);
			}
			if(isEnabled)
			{
				this.textObject = textObject;
				this.textAlignmentProperty = textAlignProperty;
				dropDownTextAlign.Alignment = (Alignment)textAlignProperty.GetValue( textObject, null);
			}
			else
			{
				this.textObject = null;
				this.textAlignmentProperty = null;
			}

			if(font != null)
			{
				// The style picker gets the font object itself, so later in-place edits reach it
				// when OnObjectChanged is raised.
				this.dropDownChooseStyle.ObjectValue = font;
				redisplayObject();
				dropDownChooseStyle.OnObjectChanged();
			}
		}


		/// <summary>
		/// Setting a value that is not a FontInfo binds null, which hides the alignment button and
		/// leaves no font to edit.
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
		/// Copies the bound font's values into the controls. When a bold, italic or underline
		/// button flips its state it raises CheckedChanged, and that handler rebuilds the font from
		/// values that already match it.
		/// </summary>
		private void redisplayObject()
		{
			if(font == null ){return;}
			this.dropDownChooseTextColor.Color = font.Color;
			// The angle is cut to a whole number for the picker, e.g. 45.5 shows as 45; the font
			// keeps 45.5 until an angle is picked.
			this.dropDownChooseAngle.Angle =  (int)font.Angle;
			this.tbFontFace.FontName = font.Font.Name;
			// The size box takes whole points, e.g. 9.75 pt shows as 9. The size handler skips this
			// change, so the bound font keeps its size.
			isRedisplaying = true;
			this.tbFontSize.FontSize = (int)font.Font.Size;
			isRedisplaying = false;
			this.tbFontBold.Checked = font.Font.Bold;
			this.tbFontItalic.Checked = font.Font.Italic;
			this.tbFontUnderline.Checked = font.Font.Underline;
			toolBarFontStyle.Invalidate();
		}


		/// <summary>
		/// Applies a template's color, angle and font to the bound font. A new Font is built from
		/// the template's properties, so the bound font does not share the template's Font
		/// instance. If construction throws, a message box shows and the previous font is restored.
		/// The toolbar is redisplayed even when nothing was copied.
		/// </summary>
		private void copyStyleFrom(FontInfo template)
		{
			if(template != null && font != null)
			{
				font.Color = template.Color;
				font.Angle = template.Angle;
				System.Drawing.Font oldFont = font.Font;
				try
				{
					font.Font = new System.Drawing.Font(template.Font.Name,template.Font.Size,
						template.Font.Style, template.Font.Unit, template.Font.GdiCharSet,
						template.Font.GdiVerticalFont);
				}
				catch{MessageBox.Show(this, "invalid font!"); font.Font = oldFont; }
			}
			redisplayObject();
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
		/// Rebuilds the font at the size box's whole-point value and keeps name, unit, charset,
		/// vertical flag and the bold, italic and underline bits, e.g. a bold 9.75 pt font with 12
		/// picked becomes a bold 12 pt font. Only those three style bits are carried over.
		/// </summary>
		private void TbFontSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(font == null || isRedisplaying){return;}
			System.Drawing.Font oldFont = font.Font;
					try
					{
						font.Font = new System.Drawing.Font(	font.Font.Name,
							tbFontSize.FontSize,		
							(font.Font.Bold ? System.Drawing.FontStyle.Bold : 0)  | 
							(font.Font.Italic ? System.Drawing.FontStyle.Italic : 0) |
							(font.Font.Underline ? System.Drawing.FontStyle.Underline : 0),
							font.Font.Unit, 
							font.Font.GdiCharSet,
							font.Font.GdiVerticalFont);
					}
					catch{MessageBox.Show(this, "invalid font!"); font.Font = oldFont; }
					// The style picker is notified after every edit, including one that failed and
					// restored the old font.
					dropDownChooseStyle.OnObjectChanged();
					toolBarFontStyle.Invalidate();
		}

		/// <summary>
		/// Replaces only the family name and keeps the exact size, so a 9.75 pt font stays 9.75 pt
		/// rather than taking the whole-point value shown in the size box.
		/// </summary>
		private void TbFontFace_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(font == null){return;}
			System.Drawing.Font oldFont = font.Font;
					try
					{
						font.Font =	new System.Drawing.Font(
							this.tbFontFace.FontName, 	
							font.Font.Size, 		
							(font.Font.Bold ? System.Drawing.FontStyle.Bold : 0)  | 
							(font.Font.Italic ? System.Drawing.FontStyle.Italic : 0) |
							(font.Font.Underline ? System.Drawing.FontStyle.Underline : 0),
							font.Font.Unit, 
							font.Font.GdiCharSet,
							font.Font.GdiVerticalFont);
					}
					catch{MessageBox.Show(this, "invalid font!"); font.Font = oldFont; }
					dropDownChooseStyle.OnObjectChanged();
					toolBarFontStyle.Invalidate();
		}

		/// <summary>
		/// Takes underline from the button and the other two bits from the current font, so each
		/// toggle changes exactly one style bit.
		/// </summary>
		private void TbFontUnderline_CheckedChanged(object sender, EventArgs e)
		{
			if(font == null){return;}
			System.Drawing.Font oldFont = font.Font;
					try
					{
						font.Font = new System.Drawing.Font(	font.Font.Name,
							font.Font.Size,		
							(font.Font.Bold ? System.Drawing.FontStyle.Bold : 0)  | 
							(font.Font.Italic ? System.Drawing.FontStyle.Italic : 0) |
							(this.tbFontUnderline.Checked ? System.Drawing.FontStyle.Underline : 0),
							font.Font.Unit, 
							font.Font.GdiCharSet,
							font.Font.GdiVerticalFont);
					}
					catch{MessageBox.Show(this, "invalid font!"); font.Font = oldFont; }
					dropDownChooseStyle.OnObjectChanged();
					toolBarFontStyle.Invalidate();
		}

		/// <summary>
		/// Same pattern as underline, with italic taken from the button.
		/// </summary>
		private void TbFontItalic_CheckedChanged(object sender, EventArgs e)
		{
			if(font == null){return;}
			System.Drawing.Font oldFont = font.Font;
					try
					{
						font.Font = new System.Drawing.Font(	font.Font.Name, font.Font.Size,
							(font.Font.Bold ? System.Drawing.FontStyle.Bold : 0)  | 
							(this.tbFontItalic.Checked ? System.Drawing.FontStyle.Italic : 0) |
							(font.Font.Underline ? System.Drawing.FontStyle.Underline  : 0),
							font.Font.Unit, 
							font.Font.GdiCharSet,
							font.Font.GdiVerticalFont);
					}
					catch{MessageBox.Show(this, "invalid font!"); font.Font = oldFont; }
					dropDownChooseStyle.OnObjectChanged();
					toolBarFontStyle.Invalidate();
		}

		/// <summary>
		/// Same pattern as underline, with bold taken from the button.
		/// </summary>
		private void TbFontBold_CheckedChanged(object sender, EventArgs e)
		{
			if(font == null){return;}
			System.Drawing.Font oldFont = font.Font;
					try
					{
						font.Font = new System.Drawing.Font(	font.Font.Name, font.Font.Size,
							(this.tbFontBold.Checked ? System.Drawing.FontStyle.Bold : 0)  | 
							(font.Font.Italic ? System.Drawing.FontStyle.Italic : 0) |
							(font.Font.Underline ? System.Drawing.FontStyle.Underline : 0),
							font.Font.Unit, 
							font.Font.GdiCharSet,
							font.Font.GdiVerticalFont);
					}
					catch{MessageBox.Show(this, "invalid font!"); font.Font = oldFont; }
					dropDownChooseStyle.OnObjectChanged();
					toolBarFontStyle.Invalidate();
		}

		/// <summary>
		/// Only events from this toolbar's own style picker are applied; a template that is not a
		/// FontInfo copies nothing but still redisplays.
		/// </summary>
		private void chooseStyle_StyleChanged(Object sender, Object templateObject)
		{
			if( sender == dropDownChooseStyle)
			{
				copyStyleFrom(templateObject as FontInfo);
			}
		}

		/// <summary>
		/// Routes a drop-down button to its pick handler as if a value had just been picked; null
		/// sender and args suffice because each handler reads its drop-down's current value.
		/// </summary>
		private void handleNewButtonValue(ToolStripDropDownButton button)
		{
			if(button == this.chooseTextColorDropDownButton)
			{
				TextColor_Picked(null, null);
				return;
			}
			if(button == chooseAngleDropDownButton)
			{
				Angle_Picked(null, null);
				return;
			}
			if(button == textAlignDropDownButton)
			{
				TextAlign_Picked(null, null);
			}
		}		

		/// <summary>
		/// The color is read from the drop-down's Color property, not from the event args.
		/// </summary>
		private void TextColor_Picked(object sender, ColorPickedEventArgs e)
		{
			if(font == null){return;}
			font.Color = dropDownChooseTextColor.Color;
			this.dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}

		private void Angle_Picked(object sender, EventArgs e)
		{
			if(font == null){return;}
			font.Angle = dropDownChooseAngle.Angle;
			this.dropDownChooseStyle.OnObjectChanged();
			toolBarFontStyle.Invalidate();
		}

		/// <summary>
		/// Guarded by textObject rather than font, because alignment belongs to the bound text
		/// object; InitFrom sets textAlignmentProperty whenever textObject is non-null.
		/// </summary>
		private void TextAlign_Picked(object sender, EventArgs e)
		{
			if(textObject != null)
			{
				textAlignmentProperty.SetValue(textObject, dropDownTextAlign.Alignment, null);
				this.dropDownChooseStyle.OnObjectChanged();
				toolBarFontStyle.Invalidate();
			}
		}
	}
}
