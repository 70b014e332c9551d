/*
 * Edits a bound FontInfo from a toolbar: face, size, bold, italic, underline, color and angle,
 * plus, when an owning text object and its alignment PropertyInfo are supplied, that object's
 * alignment through reflection. InitFrom stores the FontInfo and optional alignment target, shows
 * or hides the alignment button, and pushes the values into the controls through redisplayObject.
 * Each control's handler builds a new System.Drawing.Font from the current one with one attribute
 * replaced and assigns it back; if that throws, it shows a message and restores the old font.
 * Every successful edit then calls dropDownChooseStyle.OnObjectChanged and repaints the strip.
 * Picking a style copies color, angle and font from a template FontInfo, and every handler that
 * edits the font does nothing while no font is bound.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Win.Support;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
    internal class ToolBarFont :
        UserControl,
        IObjectDisplay
    {
        private System.Windows.Forms.ToolStrip toolBarFontStyle;
        private System.Windows.Forms.ToolStripSeparator tb4Sep1;
        private GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.FontNameToolBtn tbFontFace;
        private System.Windows.Forms.ToolStripSeparator tb4Sep2;
        private GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.FontSizeToolBtn tbFontSize;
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

        //this Text Font belongs to
        private FontInfo font = null;
        /// <summary>
        /// True only while redisplayObject sets the size box, so TbFontSize_SelectedIndexChanged
        /// ignores the selection change that assignment raises instead of writing a truncated size
        /// back into the font.
        /// </summary>
        private bool isRedisplaying;

        /// <summary>
        /// Set together with textAlignmentProperty in InitFrom, so both are null or both are
        /// non-null; TextAlign_Picked checks only this one and relies on that pairing.
        /// </summary>
        private object textObject = null;
        private PropertyInfo textAlignmentProperty = null;

        public ToolBarFont()
            : this( false )
        { }

        /// <summary>
        /// The four pickers are created at field initialization, before the constructor body runs,
        /// so the constructor can hook their Picked events and attach them as the DropDown of the
        /// matching buttons.
        /// </summary>
        private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();
        private TextAlignToolBtn dropDownTextAlign = new TextAlignToolBtn();
        private AngleToolBtn dropDownChooseAngle = new AngleToolBtn();
        private ChooseColorToolBtn dropDownChooseTextColor = new ChooseColorToolBtn();

        /// <summary>
        /// InitializeComponent must run first because the steps below use the toolbar items it
        /// creates; passing true shows the style picker and its label, false leaves them as the
        /// resources set them.
        /// </summary>
        public ToolBarFont( bool isStyleAvailable )
        {
            InitializeComponent();
            toolBarFontStyle.Renderer = new ToolStripBorderRenderer();
            LocalizeComponent();

            dropDownChooseStyle.ObjectType = typeof(FontInfo);
            dropDownChooseStyle.StyleChanged += new ObjectEventHandler(chooseStyle_StyleChanged);

            // The control is sized to the toolstrip's height after the resources have applied its
            // layout.
            this.Height = toolBarFontStyle.Height;

            if ( isStyleAvailable )
                IsStyleAvailable = true;

            dropDownChooseTextColor.Control.Picked += new ItemActionHandler(TextColor_Picked);
            dropDownChooseAngle.Control.Picked += new EventHandler(Angle_Picked);
            dropDownTextAlign.Control.Picked += new EventHandler( TextAlign_Picked );
            tbFontFace.SelectedIndexChanged += new System.EventHandler(this.TbFontFace_SelectedIndexChanged);
            tbFontSize.SelectedIndexChanged += new System.EventHandler(this.TbFontSize_SelectedIndexChanged);

            chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
            textAlignDropDownButton.DropDown = dropDownTextAlign;
            chooseAngleDropDownButton.DropDown = dropDownChooseAngle;
            chooseTextColorDropDownButton.DropDown = dropDownChooseTextColor;
        }

        private void LocalizeComponent()
        {
            this.chooseAngleDropDownButton.ToolTipText = Globalization.strings.ChooseTextAngle; //tooltip
            this.chooseStyleDropDownButton.ToolTipText = Globalization.strings.ChooseStyle; //tooltip
            this.chooseTextColorDropDownButton.ToolTipText = Globalization.strings.ChooseTextColor; //tooltip
            this.tbFontBold.ToolTipText = Globalization.strings.SetBold; //tooltip
            this.tbFontItalic.ToolTipText = Globalization.strings.SetItalic; //tooltip
            this.tbFontSize.ToolTipText = Globalization.strings.SetFontSize; //tooltip
            this.tbFontFace.ToolTipText = Globalization.strings.SetFontFamily; //tooltip
            this.tbFontUnderline.ToolTipText = Globalization.strings.SetUnderline; //tooltip
            this.textAlignDropDownButton.ToolTipText = Globalization.strings.SetTextAlignment; //tooltip
        }

        /// <summary>
        /// The setter shows or hides the style label and the style button together.
        /// </summary>
        public bool IsStyleAvailable
        {
            get { return chooseStyleDropDownButton.Visible; }
            set { labelStyle.Visible = chooseStyleDropDownButton.Visible = value; }
        }

        public void InitFrom( FontInfo font )
        {
            InitFrom( font, null, null );
        }

        /// <summary>
        /// Passes the Title's Alignment property found by reflection, so the alignment button
        /// appears for titles; a null title binds no font and hides that button.
        /// </summary>
        public void InitFrom( Title title )
        {
            if ( title != null )
                InitFrom( title.Font, title, typeof( Title ).GetProperty( "Alignment" ) );
            else
                InitFrom( (FontInfo)null );
        }

        /// <summary>
        /// textObject and textAlignProperty must both be non-null to enable alignment editing; the
        /// property's value must be an Alignment or the cast below throws.
        /// </summary>
        public void InitFrom( FontInfo font, object textObject, PropertyInfo textAlignProperty )
        {
            this.font = font;
            bool show = textObject != null && textAlignProperty != null;
            // Available reflects the item's own visibility setting, so layout is suspended and
            // redone only when the button's state actually changes.
            if ( textAlignDropDownButton.Available != show )
            {
                SuspendLayout();
                textAlignDropDownButton.Visible = show;
                ResumeLayout( true );
            }
            if ( show )
            {
                this.textObject = textObject;
                textAlignmentProperty = textAlignProperty;
                dropDownTextAlign.Alignment = (Alignment)textAlignProperty.GetValue( textObject, null );
            }
            else
            {
                this.textObject = null;
                textAlignmentProperty = null;
            }
            
            // With a null font the controls keep whatever values the previous font left in them;
            // the edit handlers then do nothing until a font is bound.
            if ( font != null )
            {
                // The picker gets the new font before redisplayObject fills the controls, and is
                // notified only after they show its values.
                this.dropDownChooseStyle.ObjectValue = this.font;
                redisplayObject();
                this.dropDownChooseStyle.OnObjectChanged();
            }
        }

        [ Browsable( false )
        , DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public object DisplayedObject
        {
            get
            {
                return font;
            }
            // Any value that is not a FontInfo becomes null through the as cast, which unbinds the
            // font and hides the alignment button.
            set
            {
                InitFrom( value as FontInfo );
            }
        }

        /// <summary>
        /// Setting the controls here can raise their change events; those handlers write the same
        /// values back into the font, except the size handler, which is skipped through
        /// isRedisplaying.
        /// </summary>
        private void redisplayObject()
        {
            if ( font == null )
                return;

            dropDownChooseTextColor.Color = font.Color;
            // The angle is cast to int for the angle picker.
            dropDownChooseAngle.Angle = (int)font.Angle;
            tbFontFace.FontName = font.Font.Name;
            // Sizes are shown as whole points; a 9.75 pt font selects 9 in the size box. The size
            // handler skips this change, so the bound font keeps its size.
            isRedisplaying = true;
            tbFontSize.FontSize = (int)font.Font.Size;
            isRedisplaying = false;
            tbFontBold.Checked = font.Font.Bold;
            tbFontItalic.Checked = font.Font.Italic;
            tbFontUnderline.Checked = font.Font.Underline;

            toolBarFontStyle.Invalidate();
        }

        /// <summary>
        /// Builds a new Font from the template's name, size, style, unit, charset and vertical
        /// flag, so the bound FontInfo never shares the template's Font instance. If construction
        /// throws, only the Font is restored; the color and angle already copied stay.
        /// </summary>
        private void copyStyleFrom( FontInfo template )
        {
            if ( template != null && this.font != null )
            {
                font.Color = template.Color;
                font.Angle = template.Angle;

                Font oldFont = font.Font;

                try
                {
                    font.Font = new System.Drawing.Font( template.Font.Name, template.Font.Size, template.Font.Style, template.Font.Unit, template.Font.GdiCharSet, template.Font.GdiVerticalFont );
                }
                catch
                {
                    MessageBox.Show( this, ResourceLookup.LookupValue( 71749 ) ); //ErrorMessage
                    font.Font = oldFont;
                }
            }

            // Runs even when template or font is null, so the controls are refreshed from the
            // current font either way.
            redisplayObject();
            toolBarFontStyle.Invalidate( true );
        }

        /// <summary>
        /// components owns imageList1, so disposing the container releases the toolbar images.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Creates the toolbar items, applies their localized resources and adds them to the strip
        /// in display order; the bold, italic and underline toggles use CheckOnClick and are wired
        /// here, while the other handlers are wired in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof (ToolBarFont) );
            this.toolBarFontStyle = new System.Windows.Forms.ToolStrip();
            this.imageList1 = new System.Windows.Forms.ImageList( this.components );
            this.chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tb4Sep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbFontFace = new GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.FontNameToolBtn();
            this.tb4Sep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbFontSize = new GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.FontSizeToolBtn();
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
            resources.ApplyResources( this.toolBarFontStyle, "toolBarFontStyle" );
            this.toolBarFontStyle.ImageList = this.imageList1;
            this.toolBarFontStyle.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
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
            this.chooseAngleDropDownButton} );
            this.toolBarFontStyle.Name = "toolBarFontStyle";
            this.imageList1.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "imageList1.ImageStream" ) ) );
            this.imageList1.TransparentColor = System.Drawing.Color.Lime;
            this.imageList1.Images.SetKeyName( 0, "" );
            this.imageList1.Images.SetKeyName( 1, "" );
            this.imageList1.Images.SetKeyName( 2, "" );
            resources.ApplyResources( this.chooseStyleDropDownButton, "chooseStyleDropDownButton" );
            this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
            resources.ApplyResources( this.tb4Sep1, "tb4Sep1" );
            this.tb4Sep1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tb4Sep1.Name = "tb4Sep1";
            resources.ApplyResources( this.tbFontFace, "tbFontFace" );
            this.tbFontFace.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tbFontFace.DropDownWidth = 126;
            this.tbFontFace.FontName = "Microsoft Sans Serif";
            this.tbFontFace.Name = "tbFontFace";
            resources.ApplyResources( this.tb4Sep2, "tb4Sep2" );
            this.tb4Sep2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tb4Sep2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tb4Sep2.Name = "tb4Sep2";
            resources.ApplyResources( this.tbFontSize, "tbFontSize" );
            this.tbFontSize.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tbFontSize.FontSize = 8;
            this.tbFontSize.Name = "tbFontSize";
            resources.ApplyResources( this.tb4Sep3, "tb4Sep3" );
            this.tb4Sep3.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tb4Sep3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tb4Sep3.Name = "tb4Sep3";
            this.tbFontBold.CheckOnClick = true;
            resources.ApplyResources( this.tbFontBold, "tbFontBold" );
            this.tbFontBold.Name = "tbFontBold";
            this.tbFontBold.CheckedChanged += new System.EventHandler(this.TbFontBold_CheckedChanged);
            this.tbFontItalic.CheckOnClick = true;
            resources.ApplyResources( this.tbFontItalic, "tbFontItalic" );
            this.tbFontItalic.Name = "tbFontItalic";
            this.tbFontItalic.CheckedChanged += new System.EventHandler(this.TbFontItalic_CheckedChanged);
            this.tbFontUnderline.CheckOnClick = true;
            resources.ApplyResources( this.tbFontUnderline, "tbFontUnderline" );
            this.tbFontUnderline.Name = "tbFontUnderline";
            this.tbFontUnderline.CheckedChanged += new System.EventHandler(this.TbFontUnderline_CheckedChanged);
            resources.ApplyResources( this.textAlignDropDownButton, "textAlignDropDownButton" );
            this.textAlignDropDownButton.Name = "textAlignDropDownButton";
            resources.ApplyResources( this.tb4Sep4, "tb4Sep4" );
            this.tb4Sep4.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tb4Sep4.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tb4Sep4.Name = "tb4Sep4";
            resources.ApplyResources( this.chooseTextColorDropDownButton, "chooseTextColorDropDownButton" );
            this.chooseTextColorDropDownButton.Name = "chooseTextColorDropDownButton";
            resources.ApplyResources( this.tbSep5, "tbSep5" );
            this.tbSep5.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tbSep5.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.tbSep5.Name = "tbSep5";
            resources.ApplyResources( this.chooseAngleDropDownButton, "chooseAngleDropDownButton" );
            this.chooseAngleDropDownButton.Name = "chooseAngleDropDownButton";
            this.chooseAngleDropDownButton.ShowDropDownArrow = false;
            resources.ApplyResources( this.labelStyle, "labelStyle" );
            this.labelStyle.Name = "labelStyle";
            this.Controls.Add( this.toolBarFontStyle );
            this.Controls.Add( this.labelStyle );
            this.Name = "ToolBarFont";
            resources.ApplyResources( this, "$this" );
            this.toolBarFontStyle.ResumeLayout( false );
            this.toolBarFontStyle.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        /// <summary>
        /// Rebuilds the style flags from the current font and takes the size from the box; unit,
        /// charset and vertical flag carry over. Example: a 10 pt bold italic font with 12 selected
        /// becomes 12 pt bold italic with the same face.
        /// </summary>
        private void TbFontSize_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( this.font == null || isRedisplaying )
                return;
            Font font = this.font.Font;
            try
            {
                this.font.Font = new Font(
                   font.Name
                 , this.tbFontSize.FontSize
                 , ( font.Bold ? FontStyle.Bold : FontStyle.Regular )
                   | ( font.Italic ? FontStyle.Italic : FontStyle.Regular )
                   | ( font.Underline ? FontStyle.Underline : FontStyle.Regular )
                 , font.Unit
                 , font.GdiCharSet
                 , font.GdiVerticalFont
                );
            }
            catch
            {
                MessageBox.Show( this, ResourceLookup.LookupValue( 71441 ) ); //ErrorMessage
                this.font.Font = font;
            }
            dropDownChooseStyle.OnObjectChanged();
            toolBarFontStyle.Invalidate();
        }

        /// <summary>
        /// Replaces only the face name; size, the three style flags, unit, charset and vertical
        /// flag come from the current font. If the Font constructor throws, the previous font is
        /// put back.
        /// </summary>
        private void TbFontFace_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( this.font == null )
                return;
            Font font = this.font.Font;
            try
            {
                this.font.Font = new Font(
                   this.tbFontFace.FontName
                 , font.Size
                 , ( font.Bold ? FontStyle.Bold : FontStyle.Regular )
                   | ( font.Italic ? FontStyle.Italic : FontStyle.Regular )
                   | ( font.Underline ? FontStyle.Underline : FontStyle.Regular )
                 , font.Unit
                 , font.GdiCharSet
                 , font.GdiVerticalFont
                );
            }
            catch
            {
                MessageBox.Show( this, ResourceLookup.LookupValue( 71455 ) ); //ErrorMessage
                this.font.Font = font;
            }
            dropDownChooseStyle.OnObjectChanged();
            toolBarFontStyle.Invalidate();
        }

        /// <summary>
        /// Only the underline flag comes from the button; bold and italic are read from the current
        /// font, so toggling underline on a bold font keeps it bold.
        /// </summary>
        private void TbFontUnderline_CheckedChanged(object sender, System.EventArgs e)
        {
            if ( this.font == null )
                return;
            Font font = this.font.Font;
            try
            {
                this.font.Font = new Font(
                   font.Name
                 , font.Size
                 , ( font.Bold ? FontStyle.Bold : FontStyle.Regular )
                   | ( font.Italic ? FontStyle.Italic : FontStyle.Regular )
                   | ( this.tbFontUnderline.Checked ? FontStyle.Underline : FontStyle.Regular )
                 , font.Unit
                 , font.GdiCharSet
                 , font.GdiVerticalFont
                );
            }
            catch
            {
                MessageBox.Show( this, ResourceLookup.LookupValue( 71437 ) );  //ErrorMessage
                this.font.Font = font;
            }
            dropDownChooseStyle.OnObjectChanged();
            toolBarFontStyle.Invalidate();
        }

        /// <summary>
        /// Only the italic flag comes from the button; bold and underline are read from the current
        /// font.
        /// </summary>
        private void TbFontItalic_CheckedChanged(object sender, System.EventArgs e)
        {
            if ( this.font == null )
                return;
            Font font = this.font.Font;
            try
            {
                this.font.Font = new Font(
                   font.Name
                 , font.Size
                 , ( font.Bold ? FontStyle.Bold : FontStyle.Regular )
                   | ( this.tbFontItalic.Checked ? FontStyle.Italic : FontStyle.Regular )
                   | ( font.Underline ? FontStyle.Underline : FontStyle.Regular )
                 , font.Unit
                 , font.GdiCharSet
                 , font.GdiVerticalFont
                );
            }
            catch
            {
                MessageBox.Show( this, ResourceLookup.LookupValue( 71483 ) );  //ErrorMessage
                this.font.Font = font;
            }
            dropDownChooseStyle.OnObjectChanged();
            toolBarFontStyle.Invalidate();
        }

        /// <summary>
        /// Only the bold flag comes from the button; italic and underline are read from the current
        /// font.
        /// </summary>
        private void TbFontBold_CheckedChanged(object sender, System.EventArgs e)
        {
            if ( this.font == null )
                return;
            Font font = this.font.Font;
            try
            {
                this.font.Font = new Font(
                   font.Name
                 , font.Size
                 , ( this.tbFontBold.Checked ? FontStyle.Bold : FontStyle.Regular )
                   | ( font.Italic ? FontStyle.Italic : FontStyle.Regular )
                   | ( font.Underline ? FontStyle.Underline : FontStyle.Regular )
                 , font.Unit
                 , font.GdiCharSet
                 , font.GdiVerticalFont
                );
            }
            catch
            {
                MessageBox.Show( this, ResourceLookup.LookupValue( 71465 ) );  //ErrorMessage
                this.font.Font = font;
            }
            dropDownChooseStyle.OnObjectChanged();
            toolBarFontStyle.Invalidate();
        }

        #region Choose Style
        /// <summary>
        /// Acts only on events raised by this toolbar's own style picker, passing the template on
        /// as a FontInfo; any other template type arrives as null, and copyStyleFrom then only
        /// redisplays.
        /// </summary>
        private void chooseStyle_StyleChanged( object sender, object templateObject )
        {
            if ( sender == dropDownChooseStyle )
            {
                copyStyleFrom( templateObject as FontInfo );
            }
        }

        /// <summary>
        /// Applies a drop-down button's current picker value by calling its Picked handler with
        /// null arguments; this works because those handlers read the value from the picker, not
        /// from the event arguments.
        /// </summary>
        private void handleNewButtonValue( ToolStripDropDownButton button )
        {
            if ( button == this.chooseTextColorDropDownButton )
                TextColor_Picked( null, null );
            else if ( button == this.chooseAngleDropDownButton )
                Angle_Picked( null, null );
            else if ( button == this.textAlignDropDownButton )
                TextAlign_Picked( null, null );
        }

        /// <summary>
        /// Reads the color from the picker itself rather than from the event arguments, so calls
        /// with null arguments still apply it.
        /// </summary>
        private void TextColor_Picked( object sender, PickedColorEventArgs e )
        {
            if ( this.font == null )
                return;
            this.font.Color = this.dropDownChooseTextColor.Color;
            dropDownChooseStyle.OnObjectChanged();
            toolBarFontStyle.Invalidate();
        }

        /// <summary>
        /// The angle comes from the picker, so null arguments are accepted here too.
        /// </summary>
        private void Angle_Picked( object sender, EventArgs e )
        {
            if ( this.font == null )
                return;
            this.font.Angle = dropDownChooseAngle.Angle;
            dropDownChooseStyle.OnObjectChanged();
            toolBarFontStyle.Invalidate();
        }

        /// <summary>
        /// Writes the alignment through reflection to the bound text object, not to the font, so it
        /// does not need a bound font; the picker's Alignment must be assignable to that property.
        /// </summary>
        private void TextAlign_Picked( object sender, EventArgs e )
        {
            if ( textObject != null ) 
            {
                textAlignmentProperty.SetValue( textObject, dropDownTextAlign.Alignment, null );
                dropDownChooseStyle.OnObjectChanged();
                toolBarFontStyle.Invalidate();
            }
        }

	    #endregion // Choose Style
    }
}
