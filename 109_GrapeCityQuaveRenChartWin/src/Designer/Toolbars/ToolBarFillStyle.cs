/*
 * Implements a fill-style toolbar that edits one attached Backdrop in place through a row of
 * drop-down pickers. AttachObject stores the backdrop, enables the strip and copies its values
 * into the pickers. Each picker's change or close event writes one property back to the stored
 * backdrop and then notifies the style picker. The fill-style handler also chooses which buttons
 * and separators are shown. The style picker's StyleChanged copies a whole template backdrop over
 * the attached one and then redisplays it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using Backdrop = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using BackdropStyle = GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle;
using LocalizedStrings = GrapeCity.QuaveRen.Chart.Win.Globalization.strings;
#nullable disable
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
    internal class ToolBarFillStyle : UserControl, IDisplayedObjectEditor
    {

        /// <summary>
        /// The separators are not numbered in strip order. InitializeComponent puts each one
        /// directly after the button it follows, and FillStyle_SelectedIndexChanged depends on that
        /// order.
        /// </summary>
        ToolStrip tbarFillStyle;
        ToolStripSeparator tb2Sep0;
        ToolStripSeparator tb2Sep4;
        ToolStripSeparator tb2Sep3;
        ToolStripSeparator tb2Sep1;
        ToolStripSeparator tb2Sep2;
        ToolStripSeparator tb2Sep5;
        ToolStripSeparator tb2Sep6;
        ToolStripSeparator tb2Sep7;
        ToolStripDropDownButton chooseStyleDropDownButton;
        ToolStripDropDownButton chooseFillStyleDropDownButton;
        ToolStripDropDownButton chooseGradientTypeDropDownButton;
        ToolStripDropDownButton choosePatternToolBtnDropDownButton;
        ToolStripDropDownButton chooseColor1ToolBtnDropDownButton;
        ToolStripDropDownButton chooseColor2ToolBtnDropDownButton;
        ToolStripDropDownButton choosePictureDropDownButton;
        ToolStripDropDownButton choosePicturePutDropDownButton;
        ToolStripDropDownButton chooseAlphaLevelDropDownButton;
        private IContainer components;
        private Label labelStyle;
        public ToolBarFillStyle()
            : this(false)
        {
        }
        /// <summary>
        /// Each drop-down panel is created once and attached as the DropDown of its strip button in
        /// the constructor. The handlers read the chosen values back from these panels, not from
        /// the buttons.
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
        /// <summary>
        /// When isStyleAvailable is false, the style button and its label keep whatever visibility
        /// InitializeComponent and the resources gave them.
        /// </summary>
        public ToolBarFillStyle(bool isStyleAvailable)
        {
            // InitializeComponent must run first because every control field used below is created
            // there.
            this.InitializeComponent();
            this.Font = DefaultFontFactory.DefaultWinFormsFont;
            this.LocalizeComponent();
            this.tbarFillStyle.Renderer = new ToolBarRenderer();
            dropDownChooseStyle.StyleChanged += chooseStyle_StyleChanged;
            // The control's height is taken from the strip after InitializeComponent has applied
            // its resource size.
            this.Height = tbarFillStyle.Height;
            ImageList imageList = new ImageList();
            imageList.ImageSize = new System.Drawing.Size(1, 16);
            tbarFillStyle.ImageList = imageList;
            if (isStyleAvailable ) IsStyleAvailable = true;

            // Fill style, colors, pattern and gradient are committed when their panel raises its
            // own event. Picture, alignment and alpha are committed only when their button's
            // drop-down closes.
            dropDownChooseFillStyle.Control.SelectedIndexChanged += FillStyle_SelectedIndexChanged;
            dropDownChooseColor1ToolBtn.Control.Picked += Color1_Picked;
            dropDownChooseColor2ToolBtn.Control.Picked += Color2_Picked;
            dropDownChoosePatternToolBtn.Control.SelectedIndexChanged += Pattern_SelectedIndexChanged;
            dropDownChooseGradientType.Control.SelectedIndexChanged += Gradient_SelectedIndexChanged;
            choosePictureDropDownButton.DropDownClosed += PictureDropDownButton_DropDownClosed;
            choosePicturePutDropDownButton.DropDownClosed += PicturePutDropDownButton_DropDownClosed;
            chooseAlphaLevelDropDownButton.DropDownClosed += AlphaLevelDropDownButton_DropDownClosed;

            // These starting values are shown only until AttachObject overwrites them through
            // redisplayObject.
            dropDownChooseGradientType.GradientType = Chart.Graphics.GradientType.DiagonalLeft;
            dropDownChooseFillStyle.FillStyle = Chart.Graphics.BackdropStyle.None;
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
        private void LocalizeComponent()
        {
            chooseAlphaLevelDropDownButton.ToolTipText = LocalizedStrings.bxf;
            chooseAlphaLevelDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            chooseColor1ToolBtnDropDownButton.ToolTipText = LocalizedStrings.bxg;
            chooseColor1ToolBtnDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            chooseColor2ToolBtnDropDownButton.ToolTipText = LocalizedStrings.bxh;
            chooseColor2ToolBtnDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            chooseFillStyleDropDownButton.ToolTipText = LocalizedStrings.bxi;
            chooseFillStyleDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            chooseGradientTypeDropDownButton.ToolTipText = LocalizedStrings.bxj;
            chooseGradientTypeDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            choosePatternToolBtnDropDownButton.ToolTipText = LocalizedStrings.bxk;
            choosePatternToolBtnDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            choosePicturePutDropDownButton.ToolTipText = LocalizedStrings.bxl;
            choosePicturePutDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            choosePictureDropDownButton.ToolTipText = LocalizedStrings.bxm;
            choosePictureDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            chooseStyleDropDownButton.ToolTipText = LocalizedStrings.bxn;
            chooseStyleDropDownButton.Font = DefaultFontFactory.DefaultWinFormsFont;
            labelStyle.Text = LocalizedStrings.bxo;
            labelStyle.Font = DefaultFontFactory.DefaultWinFormsFont;
        }
        /// <summary>
        /// The setter shows or hides the style button and its label together. The getter reads only
        /// the button.
        /// </summary>
        public bool IsStyleAvailable
        {
            get => chooseStyleDropDownButton.Visible;
            set => chooseStyleDropDownButton.Visible = labelStyle.Visible = value;
        }
        /// <summary>
        /// Passing null disables the whole strip and skips the refresh, but the strip is still
        /// invalidated. Every value handler writes to currentBackdrop, so they run only while a
        /// backdrop is attached. A disabled strip cannot raise them.
        /// </summary>
        public void AttachObject(Backdrop backdrop)
        {
            this.currentBackdrop = backdrop;
            tbarFillStyle.Enabled = backdrop != null;
            if (backdrop != null)
            {
                // The style picker is given the backdrop's type and instance before the fields are
                // refreshed. It is notified only after the pickers hold the new values.
                dropDownChooseStyle.ObjectType = backdrop.GetType();
                dropDownChooseStyle.ObjectValue = currentBackdrop;
                this.redisplayObject();
                dropDownChooseStyle.OnObjectChanged();
            }
            tbarFillStyle.Invalidate();
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization. Any value that is not a
        /// Backdrop becomes null through the as cast, which detaches the toolbar.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DisplayedObject
        {
            get => this.currentBackdrop;
            set => this.AttachObject(value as Backdrop);
        }
        private Backdrop currentBackdrop;
        /// <summary>
        /// Loads every picker from the backdrop. It then replays only the fill-style and two color
        /// handlers. The fill-style handler recomputes which buttons are visible. The color
        /// handlers push the colors into the gradient and pattern previews. Each of these handlers
        /// also writes its own value back to the backdrop, so the writes are no-ops here.
        /// </summary>
        private void redisplayObject()
        {
            if (currentBackdrop == null) return;
            dropDownChooseFillStyle.FillStyle = currentBackdrop.Style;
            dropDownChooseColor1ToolBtn.Color = currentBackdrop.Color;
            dropDownChooseColor2ToolBtn.Color = currentBackdrop.Color2;
            dropDownChoosePatternToolBtn.HatchStyle = currentBackdrop.Pattern;
            dropDownChooseGradientType.GradientType = currentBackdrop.Gradient;
            dropDownChoosePicture.Image = currentBackdrop.Picture != null ? ImageConverter.dn(currentBackdrop.Picture) : null;
            dropDownChoosePicturePut.PictureAlign = currentBackdrop.PictureAlignment;
            dropDownChooseAlphaLevel.AlphaLevel = currentBackdrop.Alpha;
            handleNewButtonValue(chooseFillStyleDropDownButton);
            handleNewButtonValue(chooseColor1ToolBtnDropDownButton);
            handleNewButtonValue(chooseColor2ToolBtnDropDownButton);
        }
        /// <summary>
        /// The eight copied properties are the same ones redisplayObject reads. A null template
        /// copies nothing but still refreshes the pickers and repaints. Invalidate(true) also
        /// repaints child controls.
        /// </summary>
        private void copyStyleFrom(Backdrop backdrop)
        {
            if (backdrop != null)
            {
                currentBackdrop.Style = backdrop.Style;
                currentBackdrop.Color = backdrop.Color;
                currentBackdrop.Color2 = backdrop.Color2;
                currentBackdrop.Pattern = backdrop.Pattern;
                currentBackdrop.Gradient = backdrop.Gradient;
                currentBackdrop.Picture = backdrop.Picture;
                currentBackdrop.PictureAlignment = backdrop.PictureAlignment;
                currentBackdrop.Alpha = backdrop.Alpha;
            }
            this.redisplayObject();
            tbarFillStyle.Invalidate(true);
        }
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((this.components != null))
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// The order of Items.AddRange matters. Each separator's visibility is taken from the item
        /// just before it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolBarFillStyle));
            tbarFillStyle = new ToolStrip();
            chooseStyleDropDownButton = new ToolStripDropDownButton();
            tb2Sep0 = new ToolStripSeparator();
            chooseFillStyleDropDownButton = new ToolStripDropDownButton();
            tb2Sep4 = new ToolStripSeparator();
            chooseGradientTypeDropDownButton = new ToolStripDropDownButton();
            tb2Sep3 = new ToolStripSeparator();
            choosePatternToolBtnDropDownButton = new ToolStripDropDownButton();
            tb2Sep1 = new ToolStripSeparator();
            chooseColor1ToolBtnDropDownButton = new ToolStripDropDownButton();
            tb2Sep2 = new ToolStripSeparator();
            chooseColor2ToolBtnDropDownButton = new ToolStripDropDownButton();
            tb2Sep5 = new ToolStripSeparator();
            choosePictureDropDownButton = new ToolStripDropDownButton();
            tb2Sep6 = new ToolStripSeparator();
            choosePicturePutDropDownButton = new ToolStripDropDownButton();
            tb2Sep7 = new ToolStripSeparator();
            chooseAlphaLevelDropDownButton = new ToolStripDropDownButton();
            labelStyle = new Label();
            tbarFillStyle.SuspendLayout();
            this.SuspendLayout();
            //tbarFillStyle
            tbarFillStyle.Items.AddRange(new ToolStripItem[] { chooseStyleDropDownButton, tb2Sep0, chooseFillStyleDropDownButton, tb2Sep4, chooseGradientTypeDropDownButton, tb2Sep3, choosePatternToolBtnDropDownButton, tb2Sep1, chooseColor1ToolBtnDropDownButton, tb2Sep2, chooseColor2ToolBtnDropDownButton, tb2Sep5, choosePictureDropDownButton, tb2Sep6, choosePicturePutDropDownButton, tb2Sep7, chooseAlphaLevelDropDownButton });
            resources.ApplyResources(tbarFillStyle, ResourceKeys.atk(58283));
            tbarFillStyle.Name = ResourceKeys.atk(58283);
            //chooseStyleDropDownButton
            resources.ApplyResources(chooseStyleDropDownButton, ResourceKeys.atk(58251));
            chooseStyleDropDownButton.Name = ResourceKeys.atk(58251);
            chooseStyleDropDownButton.Size = ScaleHelper.gc(chooseStyleDropDownButton.Size);
            chooseStyleDropDownButton.ShowDropDownArrow = false;
            //tb2Sep0
            resources.ApplyResources(tb2Sep0, ResourceKeys.atk(58212));
            tb2Sep0.Name = ResourceKeys.atk(58212);
            //chooseFillStyleDropDownButton
            resources.ApplyResources(chooseFillStyleDropDownButton, ResourceKeys.atk(58186));
            chooseFillStyleDropDownButton.Name = ResourceKeys.atk(58186);
            chooseFillStyleDropDownButton.Size = ScaleHelper.gc(chooseFillStyleDropDownButton.Size);
            chooseFillStyleDropDownButton.ShowDropDownArrow = false;
            //tb2Sep4
            resources.ApplyResources(tb2Sep4, ResourceKeys.atk(58174));
            tb2Sep4.Name = ResourceKeys.atk(58174);
            //chooseGradientTypeDropDownButton
            resources.ApplyResources(chooseGradientTypeDropDownButton, ResourceKeys.atk(58113));
            chooseGradientTypeDropDownButton.Name = ResourceKeys.atk(58113);
            chooseGradientTypeDropDownButton.Size = ScaleHelper.gc(chooseGradientTypeDropDownButton.Size);
            chooseGradientTypeDropDownButton.ShowDropDownArrow = false;
            //tb2Sep3
            resources.ApplyResources(tb2Sep3, ResourceKeys.atk(58101));
            tb2Sep3.Name = ResourceKeys.atk(58101);
            //choosePatternToolBtnDropDownButton
            resources.ApplyResources(choosePatternToolBtnDropDownButton, ResourceKeys.atk(58076));
            choosePatternToolBtnDropDownButton.Name = ResourceKeys.atk(58076);
            choosePatternToolBtnDropDownButton.Size = ScaleHelper.gc(choosePatternToolBtnDropDownButton.Size);
            choosePatternToolBtnDropDownButton.ShowDropDownArrow = false;
            //tb2Sep1
            resources.ApplyResources(tb2Sep1, ResourceKeys.atk(57991));
            tb2Sep1.Name = ResourceKeys.atk(57991);
            //chooseColor1ToolBtnDropDownButton
            resources.ApplyResources(chooseColor1ToolBtnDropDownButton, ResourceKeys.atk(57965));
            chooseColor1ToolBtnDropDownButton.Name = ResourceKeys.atk(57965);
            chooseColor1ToolBtnDropDownButton.Size = ScaleHelper.gc(chooseColor1ToolBtnDropDownButton.Size);
            chooseColor1ToolBtnDropDownButton.ShowDropDownArrow = false;
            //tb2Sep2
            resources.ApplyResources(tb2Sep2, ResourceKeys.atk(57937));
            tb2Sep2.Name = ResourceKeys.atk(57937);
            //chooseColor2ToolBtnDropDownButton
            resources.ApplyResources(chooseColor2ToolBtnDropDownButton, ResourceKeys.atk(57858));
            chooseColor2ToolBtnDropDownButton.Name = ResourceKeys.atk(57858);
            chooseColor2ToolBtnDropDownButton.Size = ScaleHelper.gc(chooseColor2ToolBtnDropDownButton.Size);
            chooseColor2ToolBtnDropDownButton.ShowDropDownArrow = false;
            //tb2Sep5
            resources.ApplyResources(tb2Sep5, ResourceKeys.atk(58818));
            tb2Sep5.Name = ResourceKeys.atk(58818);
            //choosePictureDropDownButton
            resources.ApplyResources(choosePictureDropDownButton, ResourceKeys.atk(58796));
            choosePictureDropDownButton.Name = ResourceKeys.atk(58796);
            choosePictureDropDownButton.Size = ScaleHelper.gc(choosePictureDropDownButton.Size);
            choosePictureDropDownButton.ShowDropDownArrow = false;
            //tb2Sep6
            resources.ApplyResources(tb2Sep6, ResourceKeys.atk(58731));
            tb2Sep6.Name = ResourceKeys.atk(58731);
            //choosePicturePutDropDownButton
            resources.ApplyResources(choosePicturePutDropDownButton, ResourceKeys.atk(58743));
            choosePicturePutDropDownButton.Name = ResourceKeys.atk(58743);
            choosePicturePutDropDownButton.Size = ScaleHelper.gc(choosePicturePutDropDownButton.Size);
            choosePicturePutDropDownButton.ShowDropDownArrow = false;
            //tb2Sep7
            tb2Sep7.Name = ResourceKeys.atk(58681);
            resources.ApplyResources(tb2Sep7, ResourceKeys.atk(58681));
            //chooseAlphaLevelDropDownButton
            resources.ApplyResources(chooseAlphaLevelDropDownButton, ResourceKeys.atk(58654));
            chooseAlphaLevelDropDownButton.Name = ResourceKeys.atk(58654);
            chooseAlphaLevelDropDownButton.Size = ScaleHelper.gc(chooseAlphaLevelDropDownButton.Size);
            chooseAlphaLevelDropDownButton.ShowDropDownArrow = false;
            //labelStyle
            resources.ApplyResources(labelStyle, ResourceKeys.atk(58573));
            labelStyle.Name = ResourceKeys.atk(58573);
            //ToolBarFillStyle
            this.Controls.Add(tbarFillStyle);
            this.Controls.Add(labelStyle);
            this.Name = ResourceKeys.atk(58541);
            resources.ApplyResources(this, ResourceKeys.atk(58546));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            tbarFillStyle.Size = ((System.Drawing.Size)(resources.GetObject(ResourceKeys.atk(58514))));
            this.Size = ((System.Drawing.Size)(resources.GetObject(ResourceKeys.atk(58447))));
            tbarFillStyle.ResumeLayout(false);
            tbarFillStyle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion


        /// <summary>
        /// The handler acts only on events raised by this toolbar's own style picker. It ignores
        /// any other sender.
        /// </summary>
        private void chooseStyle_StyleChanged(object sender, object templateObject)
        {
            if (sender == this.dropDownChooseStyle)
                this.copyStyleFrom(templateObject as Backdrop);
        }
        /// <summary>
        /// Routes a button to the handler that commits its picker's value. The handlers ignore
        /// their sender and event arguments, so passing null for both is enough. A button that
        /// matches no branch does nothing.
        /// </summary>
        private void handleNewButtonValue(ToolStripDropDownButton button)
        {
            if (button == chooseFillStyleDropDownButton)
            {
                this.FillStyle_SelectedIndexChanged(null, null);
                return;
            }
            else if (button == chooseColor1ToolBtnDropDownButton)
            {
                this.Color1_Picked(null, null);
            }
            else if (button == chooseColor2ToolBtnDropDownButton)
            {
                this.Color2_Picked(null, null);
                return;
            }
            else if (button == choosePatternToolBtnDropDownButton)
            {
                this.Pattern_SelectedIndexChanged(null, null);
                return;
            }
            else if (button == chooseGradientTypeDropDownButton)
            {
                this.Gradient_SelectedIndexChanged(null, null); return;
            }
            else if (button == choosePictureDropDownButton)
            {
                this.PictureDropDownButton_DropDownClosed(null, null);
                return;
            }
            else if (button == choosePicturePutDropDownButton)
            {
                this.PicturePutDropDownButton_DropDownClosed(null, null);
                return;
            }
            else if (button == chooseAlphaLevelDropDownButton)
                this.AlphaLevelDropDownButton_DropDownClosed(null, null);
        }

        /// <summary>
        /// SuspendLayout and ResumeLayout(true) batch the visibility changes below into one layout
        /// pass.
        /// </summary>
        private void FillStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            tbarFillStyle.SuspendLayout();
            BackdropStyle newStyle = this.dropDownChooseFillStyle.FillStyle;
            dropDownChooseFillStyle.Text = ChartUtilities.EnumItem.ResolveDisplayText(newStyle, typeof(BackdropStyle));
            // test which controls have to be shown...
            this.chooseColor1ToolBtnDropDownButton.Visible =
                (newStyle == Chart.Graphics.BackdropStyle.SolidColor ||
                newStyle == Chart.Graphics.BackdropStyle.HorizontalGradient ||
                newStyle == Chart.Graphics.BackdropStyle.Pattern);
            // Color2 and the gradient and pattern buttons appear only for the styles that use
            // them. Picture and picture alignment appear only for Picture.
            this.chooseColor2ToolBtnDropDownButton.Visible = newStyle == Chart.Graphics.BackdropStyle.HorizontalGradient ||
                newStyle == Chart.Graphics.BackdropStyle.Pattern;
            this.chooseGradientTypeDropDownButton.Visible = newStyle == Chart.Graphics.BackdropStyle.HorizontalGradient;
            this.choosePatternToolBtnDropDownButton.Visible = newStyle == Chart.Graphics.BackdropStyle.Pattern;
            // Available returns the visibility just assigned to the color1 button, whether or not
            // the strip is shown. So alpha is visible exactly for SolidColor, HorizontalGradient
            // and Pattern.
            this.chooseAlphaLevelDropDownButton.Visible = this.chooseColor1ToolBtnDropDownButton.Available;

            this.choosePictureDropDownButton.Visible = this.choosePicturePutDropDownButton.Visible = newStyle == Chart.Graphics.BackdropStyle.Picture;
            // The loop starts at index 1 because each separator is matched against the item before
            // it. For SolidColor, the gradient, pattern, color2, picture and alignment buttons are
            // hidden. That hides sep3, sep1, sep5, sep6 and sep7, while sep2 stays visible after
            // color1. sep0 follows the style button, so it is hidden when IsStyleAvailable is
            // false.
            for (int i = 1; i < tbarFillStyle.Items.Count; i++)
            {
                ToolStripSeparator sep = tbarFillStyle.Items[i] as ToolStripSeparator;
                if (sep != null)
                    sep.Visible = this.tbarFillStyle.Items[i - 1].Available;
            }
            this.dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.ResumeLayout(true);
            // The style is written back only after the layout is updated. During redisplayObject
            // this writes back the value the picker was just loaded with.
            this.currentBackdrop.Style = newStyle;
        }

        /// <summary>
        /// Besides updating the backdrop, the new color becomes the gradient preview's first color
        /// and the pattern preview's foreground. The previews then match the fill being edited.
        /// </summary>
        private void Color1_Picked(object sender, ColorEventArgs e)
        {
            Backdrop currentBackdrop = this.currentBackdrop;
            System.Drawing.Color newColor = dropDownChooseColor1ToolBtn.Color;
            currentBackdrop.Color = newColor;
            this.dropDownChooseGradientType.SampleColor1 = newColor;
            this.dropDownChoosePatternToolBtn.ForeColor = newColor;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }

        /// <summary>
        /// The second color feeds the gradient preview's second color and the pattern preview's
        /// background.
        /// </summary>
        private void Color2_Picked(object sender, ColorEventArgs e)
        {
            Chart.Graphics.Backdrop currentBackdrop = this.currentBackdrop;
            System.Drawing.Color newColor = dropDownChooseColor2ToolBtn.Color;
            currentBackdrop.Color2 = newColor;
            this.dropDownChooseGradientType.SampleColor2 = newColor;
            this.dropDownChoosePatternToolBtn.BackColor = newColor;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }

        /// <summary>
        /// Commits the selected hatch pattern. Like every value handler, it then notifies the style
        /// picker and repaints the strip.
        /// </summary>
        private void Pattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.currentBackdrop.Pattern = this.dropDownChoosePatternToolBtn.HatchStyle;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }
        private void Gradient_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.currentBackdrop.Gradient = this.dropDownChooseGradientType.GradientType;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }
        /// <summary>
        /// The image is read when the drop-down closes. A null image clears the backdrop picture.
        /// Otherwise the image passes through ImageConverter.dp before it is stored.
        /// </summary>
        private void PictureDropDownButton_DropDownClosed(object sender, EventArgs e)
        {
            System.Drawing.Image imagem = this.dropDownChoosePicture.Image;
            this.currentBackdrop.Picture = imagem != null ? ImageConverter.dp(imagem) : null;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }
        /// <summary>
        /// Commits the picture alignment when its drop-down closes.
        /// </summary>
        private void PicturePutDropDownButton_DropDownClosed(object sender, EventArgs e)
        {
            this.currentBackdrop.PictureAlignment = this.dropDownChoosePicturePut.PictureAlign;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }
        /// <summary>
        /// Commits the alpha level when its drop-down closes. The alpha button is visible only for
        /// fill styles that show the first color.
        /// </summary>
        private void AlphaLevelDropDownButton_DropDownClosed(object sender, EventArgs e)
        {
            this.currentBackdrop.Alpha = this.dropDownChooseAlphaLevel.AlphaLevel;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }
    }
}
