/*
 * A Windows Forms control that edits a chart Backdrop's fill through a strip of drop-down buttons,
 * each hosting a picker. AttachObject, or the DisplayedObject setter, stores the backdrop in
 * currentBackdrop and pushes its properties into the pickers through redisplayObject. Picker
 * events then write the chosen value back into that same shared backdrop and call OnObjectChanged
 * on the style picker. Picking a style template copies all of the template's fill properties into
 * the current backdrop. The fill style decides which buttons, and which separators, are shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using GrapeCity.QuaveRen.Chart.Graphics;
using HatchStyle = System.Drawing.Drawing2D.HatchStyle;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
	using Strings = GrapeCity.QuaveRen.Chart.Win.Globalization.strings;
  class ToolBarFillStyle : System.Windows.Forms.UserControl, IObjectDisplay
  {
    /// <summary>
    /// The single strip holding every button and separator; the item order matters because each
    /// separator's visibility is taken from the item just before it.
    /// </summary>
    private ToolStrip tbarFillStyle;
    /// <summary>
    /// Separator visibility is recomputed in FillStyle_SelectedIndexChanged and never set directly
    /// elsewhere.
    /// </summary>
    private ToolStripSeparator tb2Sep0;
    private ToolStripSeparator tb2Sep4;
    private ToolStripSeparator tb2Sep3;
    private ToolStripSeparator tb2Sep1;
    private ToolStripSeparator tb2Sep2;
    private ToolStripSeparator tb2Sep5;
    private ToolStripSeparator tb2Sep6;
    private ToolStripSeparator tb2Sep7;
    private ToolStripDropDownButton chooseStyleDropDownButton;
    private ToolStripDropDownButton chooseFillStyleDropDownButton;
    private ToolStripDropDownButton chooseGradientTypeDropDownButton;
    private ToolStripDropDownButton choosePatternToolBtnDropDownButton;
    private ToolStripDropDownButton chooseColor1ToolBtnDropDownButton;
    private ToolStripDropDownButton chooseColor2ToolBtnDropDownButton;
    private ToolStripDropDownButton choosePictureDropDownButton;
    private ToolStripDropDownButton choosePicturePutDropDownButton; 
    private ToolStripDropDownButton chooseAlphaLevelDropDownButton;
    /// <summary>
    /// Pickers are created with the field initializers and assigned as the drop-downs of their
    /// matching buttons at the end of the constructor.
    /// </summary>
    private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();
    private ChooseFillStyleToolBtn dropDownChooseFillStyle = new ChooseFillStyleToolBtn();
    private ChooseGradientTypeToolBtn dropDownChooseGradientType = new ChooseGradientTypeToolBtn();
    private PatternStyleToolBtn dropDownChoosePatternToolBtn = new PatternStyleToolBtn();
    private ChooseColorToolBtn dropDownChooseColor1ToolBtn = new ChooseColorToolBtn();
    private ChooseColorToolBtn dropDownChooseColor2ToolBtn = new ChooseColorToolBtn();
    private ChoosePictureToolBtn dropDownChoosePicture = new ChoosePictureToolBtn();
    private PictureAlignToolBtn dropDownChoosePicturePut = new PictureAlignToolBtn();
    private AlphaToolBtn dropDownChooseAlphaLevel = new AlphaToolBtn();
    private System.ComponentModel.Container components = null;
    private Label labelStyle;
    /// <summary>
    /// The backdrop being edited; handlers mutate it in place and it is null until a backdrop is
    /// attached.
    /// </summary>
    private Backdrop currentBackdrop;

    /// <summary>
    /// Leaves the style button and its label as the designer resources set them.
    /// </summary>
    public ToolBarFillStyle()
      : this(false)
    {
    }

    /// <summary>
    /// InitializeComponent must run first, since localization, the renderer and every event hookup
    /// below use the fields it creates.
    /// </summary>
    public ToolBarFillStyle(bool isStyleAvailable)
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      LocalizeComponent();

      tbarFillStyle.Renderer = new ToolStripBorderRenderer();
      
      dropDownChooseStyle.StyleChanged += new ObjectEventHandler(chooseStyle_StyleChanged);

      this.Height = tbarFillStyle.Height;
      ImageList imageList = new ImageList();
      imageList.ImageSize = new Size(1, 16);
      tbarFillStyle.ImageList = imageList;

      // Only a true value is applied; with false the visibility stays as the resources set it.
      if ( isStyleAvailable ) {
        IsStyleAvailable = true;
      }

      // Lists and colors commit on each change, while picture, alignment and alpha commit only
      // when their drop-down closes.
      dropDownChooseFillStyle.Control.SelectedIndexChanged += new EventHandler(FillStyle_SelectedIndexChanged);
      dropDownChooseColor1ToolBtn.Control.Picked += new ItemActionHandler(Color1_Picked);
      dropDownChooseColor2ToolBtn.Control.Picked += new ItemActionHandler(Color2_Picked);
      dropDownChoosePatternToolBtn.Control.SelectedIndexChanged += new EventHandler(Pattern_SelectedIndexChanged);
      dropDownChooseGradientType.Control.SelectedIndexChanged += new EventHandler(Gradient_SelectedIndexChanged);
      choosePictureDropDownButton.DropDownClosed += new EventHandler(PictureDropDownButton_DropDownClosed);
      choosePicturePutDropDownButton.DropDownClosed += new EventHandler(PicturePutDropDownButton_DropDownClosed);
      chooseAlphaLevelDropDownButton.DropDownClosed += new EventHandler(AlphaLevelDropDownButton_DropDownClosed);
      // Initial picker values, used until a backdrop is attached.
      dropDownChooseGradientType.GradientType = GradientType.Vertical;
      dropDownChooseFillStyle.FillStyle = BackdropStyle.Transparent;

      chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
      chooseFillStyleDropDownButton.DropDown = dropDownChooseFillStyle;
      chooseGradientTypeDropDownButton.DropDown = dropDownChooseGradientType;
      choosePatternToolBtnDropDownButton.DropDown = dropDownChoosePatternToolBtn;
      chooseColor1ToolBtnDropDownButton.DropDown = dropDownChooseColor1ToolBtn;
      chooseColor2ToolBtnDropDownButton.DropDown = dropDownChooseColor2ToolBtn;
      choosePictureDropDownButton.DropDown = dropDownChoosePicture;
      choosePicturePutDropDownButton.DropDown = dropDownChoosePicturePut;
      chooseAlphaLevelDropDownButton.DropDown = dropDownChooseAlphaLevel;
    }

    /// <summary>
    /// Tooltips and the label text come from the localized resource strings.
    /// </summary>
    void LocalizeComponent()
    {
      chooseStyleDropDownButton.ToolTipText = Strings.bbmv;
      chooseFillStyleDropDownButton.ToolTipText = Strings.bbmq;
      chooseGradientTypeDropDownButton.ToolTipText = Strings.bbmr;
      choosePatternToolBtnDropDownButton.ToolTipText = Strings.bbms;
      chooseColor1ToolBtnDropDownButton.ToolTipText = Strings.bbmo;
      chooseColor2ToolBtnDropDownButton.ToolTipText = Strings.bbmp;
      choosePictureDropDownButton.ToolTipText = Strings.bbmu;
      choosePicturePutDropDownButton.ToolTipText = Strings.bbmt;
      chooseAlphaLevelDropDownButton.ToolTipText = Strings.bbmn;
      
      labelStyle.Text = Strings.bbmw;
    }

    /// <summary>
    /// Reads Visible, which for a ToolStripItem is also false while the strip itself is not shown,
    /// so this can read false even after being set true.
    /// </summary>
    public bool IsStyleAvailable 
    {
      get 
      {
        return chooseStyleDropDownButton.Visible;
      }
      set 
      {
        // The button and its label are always shown or hidden together.
        chooseStyleDropDownButton.Visible = labelStyle.Visible  = value;
      }
    }

    /// <summary>
    /// A null backdrop disables the strip and leaves the pickers showing their previous values.
    /// Otherwise the style picker gets the type and object first, so the redisplay and the final
    /// OnObjectChanged refresh against the new backdrop.
    /// </summary>
    public void AttachObject( Backdrop backdrop )
    {
      currentBackdrop = backdrop;
      tbarFillStyle.Enabled = backdrop != null;
      if (backdrop != null) {
        dropDownChooseStyle.ObjectType = backdrop.GetType();
        dropDownChooseStyle.ObjectValue = currentBackdrop;
        redisplayObject();
        dropDownChooseStyle.OnObjectChanged();
      }
      tbarFillStyle.Invalidate();
    }

    /// <summary>
    /// The setter casts with as, so any value that is not a Backdrop attaches null and disables the
    /// strip.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public object DisplayedObject 
    {
      get 
      {
        return (object) currentBackdrop;
      }
      set 
      {
        AttachObject( value as Backdrop);
      }
    }

    /// <summary>
    /// Pushes all eight backdrop properties into the pickers, then reruns three handlers to update
    /// visibility and the gradient and pattern sample colors. Those handlers write the same values
    /// back into the backdrop. For example, a Gradient backdrop ends with the color 1, color 2,
    /// gradient type and alpha buttons visible.
    /// </summary>
    void redisplayObject()
    {
      if (currentBackdrop != null) {
        dropDownChooseFillStyle.FillStyle = currentBackdrop.Style;
        dropDownChooseColor1ToolBtn.Color = currentBackdrop.Color;
        dropDownChooseColor2ToolBtn.Color = currentBackdrop.Color2;
        dropDownChoosePatternToolBtn.HatchStyle = currentBackdrop.Pattern;
        dropDownChooseGradientType.GradientType = currentBackdrop.Gradient;
        dropDownChoosePicture.Image = currentBackdrop.Picture;
        dropDownChoosePicturePut.PictureAlign = currentBackdrop.PictureAlignment;
        dropDownChooseAlphaLevel.AlphaLevel = currentBackdrop.Alpha;
          
        // Fill style goes first so visibility is settled before the color handlers refresh the
        // samples.
        handleNewButtonValue( chooseFillStyleDropDownButton );
        handleNewButtonValue( chooseColor1ToolBtnDropDownButton );
        handleNewButtonValue( chooseColor2ToolBtnDropDownButton );
      }
    }

    /// <summary>
    /// Overwrites the eight fill properties of currentBackdrop rather than replacing the reference.
    /// A null template skips the copy but still redisplays; Invalidate(true) also repaints child
    /// controls.
    /// </summary>
    void copyStyleFrom( Backdrop backdrop )
    {
      if (backdrop != null) {
        currentBackdrop.Style = backdrop.Style;
        currentBackdrop.Color = backdrop.Color;
        currentBackdrop.Color2 = backdrop.Color2;
        currentBackdrop.Pattern = backdrop.Pattern;
        currentBackdrop.Gradient = backdrop.Gradient;
        currentBackdrop.Picture = backdrop.Picture;
        currentBackdrop.PictureAlignment = backdrop.PictureAlignment;
        currentBackdrop.Alpha = backdrop.Alpha;
      }
      redisplayObject();
      tbarFillStyle.Invalidate(true);
    }

    /// <summary> 
    /// Clean up any resources being used.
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

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarFillStyle));
      tbarFillStyle = new System.Windows.Forms.ToolStrip();
      chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      tb2Sep0 = new System.Windows.Forms.ToolStripSeparator();
      chooseFillStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      tb2Sep4 = new System.Windows.Forms.ToolStripSeparator();
      chooseGradientTypeDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      tb2Sep3 = new System.Windows.Forms.ToolStripSeparator();
      choosePatternToolBtnDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      tb2Sep1 = new System.Windows.Forms.ToolStripSeparator();
      chooseColor1ToolBtnDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      tb2Sep2 = new System.Windows.Forms.ToolStripSeparator();
      chooseColor2ToolBtnDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      tb2Sep5 = new System.Windows.Forms.ToolStripSeparator();
      choosePictureDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      tb2Sep6 = new System.Windows.Forms.ToolStripSeparator();
      choosePicturePutDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      tb2Sep7 = new System.Windows.Forms.ToolStripSeparator();
      chooseAlphaLevelDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      labelStyle = new System.Windows.Forms.Label();
      tbarFillStyle.SuspendLayout();
      this.SuspendLayout();
      // 
      // tbarFillStyle
      // 
      resources.ApplyResources(this.tbarFillStyle, "tbarFillStyle");
      this.tbarFillStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chooseStyleDropDownButton,
            this.tb2Sep0,
            this.chooseFillStyleDropDownButton,
            this.tb2Sep4,
            this.chooseGradientTypeDropDownButton,
            this.tb2Sep3,
            this.choosePatternToolBtnDropDownButton,
            this.tb2Sep1,
            this.chooseColor1ToolBtnDropDownButton,
            this.tb2Sep2,
            this.chooseColor2ToolBtnDropDownButton,
            this.tb2Sep5,
            this.choosePictureDropDownButton,
            this.tb2Sep6,
            this.choosePicturePutDropDownButton,
            this.tb2Sep7,
            this.chooseAlphaLevelDropDownButton});
      this.tbarFillStyle.Name = "tbarFillStyle";
      resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
      this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
      resources.ApplyResources(this.tb2Sep0, "tb2Sep0");
      this.tb2Sep0.Name = "tb2Sep0";
      resources.ApplyResources(this.chooseFillStyleDropDownButton, "chooseFillStyleDropDownButton");
      this.chooseFillStyleDropDownButton.Name = "chooseFillStyleDropDownButton";
      resources.ApplyResources(this.tb2Sep4, "tb2Sep4");
      this.tb2Sep4.Name = "tb2Sep4";
      resources.ApplyResources(this.chooseGradientTypeDropDownButton, "chooseGradientTypeDropDownButton");
      this.chooseGradientTypeDropDownButton.Name = "chooseGradientTypeDropDownButton";
      resources.ApplyResources(this.tb2Sep3, "tb2Sep3");
      this.tb2Sep3.Name = "tb2Sep3";
      resources.ApplyResources(this.choosePatternToolBtnDropDownButton, "choosePatternToolBtnDropDownButton");
      this.choosePatternToolBtnDropDownButton.Name = "choosePatternToolBtnDropDownButton";
      resources.ApplyResources(this.tb2Sep1, "tb2Sep1");
      this.tb2Sep1.Name = "tb2Sep1";
      resources.ApplyResources(this.chooseColor1ToolBtnDropDownButton, "chooseColor1ToolBtnDropDownButton");
      this.chooseColor1ToolBtnDropDownButton.Name = "chooseColor1ToolBtnDropDownButton";
      resources.ApplyResources(this.tb2Sep2, "tb2Sep2");
      this.tb2Sep2.Name = "tb2Sep2";
      resources.ApplyResources(this.chooseColor2ToolBtnDropDownButton, "chooseColor2ToolBtnDropDownButton");
      this.chooseColor2ToolBtnDropDownButton.Name = "chooseColor2ToolBtnDropDownButton";
      resources.ApplyResources(this.tb2Sep5, "tb2Sep5");
      this.tb2Sep5.Name = "tb2Sep5";
      resources.ApplyResources(this.choosePictureDropDownButton, "choosePictureDropDownButton");
      this.choosePictureDropDownButton.Name = "choosePictureDropDownButton";
      resources.ApplyResources(this.tb2Sep6, "tb2Sep6");
      this.tb2Sep6.Name = "tb2Sep6";
      resources.ApplyResources(this.choosePicturePutDropDownButton, "choosePicturePutDropDownButton");
      this.choosePicturePutDropDownButton.Name = "choosePicturePutDropDownButton";
      this.tb2Sep7.Name = "tb2Sep7";
      resources.ApplyResources(this.tb2Sep7, "tb2Sep7");
      resources.ApplyResources(this.chooseAlphaLevelDropDownButton, "chooseAlphaLevelDropDownButton");
      this.chooseAlphaLevelDropDownButton.Name = "chooseAlphaLevelDropDownButton";
      // 
      // labelStyle
      // 
      resources.ApplyResources(this.labelStyle, "labelStyle");
      this.labelStyle.Name = "labelStyle";
      // 
      // ToolBarFillStyle
      // 
      this.Controls.Add(this.tbarFillStyle);
      this.Controls.Add(this.labelStyle);
      this.Name = "ToolBarFillStyle";
      resources.ApplyResources(this, "$this");
      this.tbarFillStyle.ResumeLayout(false);
      this.tbarFillStyle.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Reacts only to the style picker; a template that is not a Backdrop arrives as null and only
    /// triggers a redisplay.
    /// </summary>
    void chooseStyle_StyleChanged(object sender, object templateObject)
    {
      if (sender == dropDownChooseStyle) 
      {
        copyStyleFrom(templateObject as Backdrop);
      }
    }

    /// <summary>
    /// Maps a button to its handler and calls it with null arguments, which the handlers do not
    /// read. A button not listed does nothing.
    /// </summary>
    void handleNewButtonValue( ToolStripDropDownButton button )
    {
      if (button == chooseFillStyleDropDownButton)
        FillStyle_SelectedIndexChanged(null, null);
      if (button == chooseColor1ToolBtnDropDownButton)
        Color1_Picked(null, null);
      if (button == chooseColor2ToolBtnDropDownButton)
        Color2_Picked(null, null);
      if (button == choosePatternToolBtnDropDownButton)
        Pattern_SelectedIndexChanged(null, null);
      if (button == chooseGradientTypeDropDownButton)
        Gradient_SelectedIndexChanged(null, null);
      if (button == choosePictureDropDownButton)
        PictureDropDownButton_DropDownClosed(null, null);
      if (button == choosePicturePutDropDownButton)
        PicturePutDropDownButton_DropDownClosed(null, null);
      if (button == chooseAlphaLevelDropDownButton)
        AlphaLevelDropDownButton_DropDownClosed(null, null);
    }

    /// <summary>
    /// Recomputes which buttons and separators are visible for the chosen style, then stores the
    /// style.
    /// </summary>
    void FillStyle_SelectedIndexChanged(object sender, EventArgs e)
    {
      tbarFillStyle.SuspendLayout();

      BackdropStyle style = dropDownChooseFillStyle.FillStyle;
      // The picker's text shows the formatted enum value.
      dropDownChooseFillStyle.Text = UiHelpers.TypedValueWrapper.FormatValue(style, typeof(BackdropStyle));
      // Solid, Gradient and Pattern show color 1; only Gradient and Pattern show color 2. Any
      // other style, such as Transparent, hides every color, gradient, pattern and alpha button.
      chooseColor1ToolBtnDropDownButton.Visible = (style == BackdropStyle.Solid || style == BackdropStyle.Gradient
        || style == BackdropStyle.Pattern);
      chooseColor2ToolBtnDropDownButton.Visible = (style == BackdropStyle.Gradient || style == BackdropStyle.Pattern);
      chooseGradientTypeDropDownButton.Visible = (style == BackdropStyle.Gradient);
      choosePatternToolBtnDropDownButton.Visible = (style == BackdropStyle.Pattern);
      // Available is the item's own setting, unlike Visible, which also needs the strip to be
      // shown, so alpha follows color 1 even before display.
      chooseAlphaLevelDropDownButton.Visible = chooseColor1ToolBtnDropDownButton.Available;
      choosePictureDropDownButton.Visible = choosePicturePutDropDownButton.Visible = (style == BackdropStyle.Picture);
      
      // Starts at 1 because item 0 has no predecessor. With Picture, the separators after the fill
      // style, picture and alignment buttons stay visible, and the ones after hidden buttons are
      // hidden.
      for (int i = 1; i < tbarFillStyle.Items.Count; ++i)
      {
        ToolStripSeparator sep = tbarFillStyle.Items[i] as ToolStripSeparator;
        if (sep != null)
          sep.Visible = tbarFillStyle.Items[i - 1].Available;
      }

      dropDownChooseStyle.OnObjectChanged();
      tbarFillStyle.ResumeLayout(true);
      
      // The backdrop's style is written last, after layout resumes.
      currentBackdrop.Style = style;
    }

    /// <summary>
    /// One chained assignment sends the picked color to the backdrop's Color and the gradient
    /// sample; the pattern picker uses it as its foreground.
    /// </summary>
    void Color1_Picked(object sender, PickedColorEventArgs e)
    {
      Color color;
      dropDownChooseGradientType.SampleColor1 = color = currentBackdrop.Color = dropDownChooseColor1ToolBtn.Color;
      dropDownChoosePatternToolBtn.ForeColor = color;
      dropDownChooseStyle.OnObjectChanged();
      tbarFillStyle.Invalidate();
    }

    /// <summary>
    /// Color 2 feeds the backdrop's Color2, the second gradient sample and the pattern picker's
    /// background.
    /// </summary>
    void Color2_Picked(object sender, PickedColorEventArgs e)
    {
      Color color;
      dropDownChooseGradientType.SampleColor2 = color = currentBackdrop.Color2 = dropDownChooseColor2ToolBtn.Color;

      dropDownChoosePatternToolBtn.BackColor = color;
      dropDownChooseStyle.OnObjectChanged();
      tbarFillStyle.Invalidate();
    }
   
    /// <summary>
    /// Each remaining handler writes one picker value into the backdrop, refreshes the style
    /// picker's view of the object and repaints the strip.
    /// </summary>
    void Pattern_SelectedIndexChanged(object sender, EventArgs e)
    {
      currentBackdrop.Pattern = dropDownChoosePatternToolBtn.HatchStyle;
      dropDownChooseStyle.OnObjectChanged();
      tbarFillStyle.Invalidate();
    }

    void Gradient_SelectedIndexChanged(object sender, EventArgs e)
    {
      currentBackdrop.Gradient = dropDownChooseGradientType.GradientType;
      dropDownChooseStyle.OnObjectChanged();
      tbarFillStyle.Invalidate();
    }

    /// <summary>
    /// Runs when the picture drop-down closes, so the image is committed once per close.
    /// </summary>
    void PictureDropDownButton_DropDownClosed(object sender, EventArgs e)
    {
      currentBackdrop.Picture = dropDownChoosePicture.Image;
      dropDownChooseStyle.OnObjectChanged();
      tbarFillStyle.Invalidate();
    }

    void PicturePutDropDownButton_DropDownClosed(object sender, EventArgs e)
    {
      currentBackdrop.PictureAlignment = dropDownChoosePicturePut.PictureAlign;
      dropDownChooseStyle.OnObjectChanged();
      tbarFillStyle.Invalidate();
    }

    /// <summary>
    /// Alpha is committed only when its drop-down closes, so changes made while it is open are not
    /// applied until then.
    /// </summary>
    void AlphaLevelDropDownButton_DropDownClosed(object sender, EventArgs e)
    {
      currentBackdrop.Alpha = dropDownChooseAlphaLevel.AlphaLevel;
      dropDownChooseStyle.OnObjectChanged();
      tbarFillStyle.Invalidate();
    }

  }
}
