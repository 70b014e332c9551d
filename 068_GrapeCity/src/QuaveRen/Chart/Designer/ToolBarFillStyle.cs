/*
 * A toolbar control that edits the fill of a chart Backdrop: its style, two colors, gradient type,
 * hatch pattern, picture, picture alignment and alpha. AttachObject, or the DisplayedObject
 * setter, stores the backdrop and enables the strip. It then calls redisplayObject, which loads
 * the backdrop's values into the drop-down pickers and re-runs the handlers that set which buttons
 * are shown and what the samples show. Each picker handler writes its value back into
 * currentBackdrop and calls dropDownChooseStyle.OnObjectChanged so the style picker sees the
 * change. Picking a whole style copies it field by field into the backdrop through copyStyleFrom.
 * The handlers write to currentBackdrop directly, so they need a backdrop to be attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Summary description for ToolBarFillStyle.
	/// </summary>
	internal class ToolBarFillStyle : UserControl, IAttachableObjectEx
	{
		#region Constructor
		/// <summary>
		/// General constructor without style support.
		/// </summary>
		public ToolBarFillStyle() : this(false)
		{
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Items alternate between a drop-down button and a separator, and the separator loop in
		/// FillStyle_SelectedIndexChanged depends on that order.
		/// </summary>
		private System.Windows.Forms.ToolStrip tbarFillStyle;
		private System.Windows.Forms.ToolStripSeparator tb2Sep0;
		private System.Windows.Forms.ToolStripSeparator tb2Sep4;
		private System.Windows.Forms.ToolStripSeparator tb2Sep3;
		private System.Windows.Forms.ToolStripSeparator tb2Sep1;
		private System.Windows.Forms.ToolStripSeparator tb2Sep2;
		private System.Windows.Forms.ToolStripSeparator tb2Sep5;
		private System.Windows.Forms.ToolStripSeparator tb2Sep6;
        private System.Windows.Forms.ToolStripSeparator tb2Sep7;
		/// <summary>
		/// Each button gets its DropDown from the matching picker field in the constructor.
		/// FillStyle_SelectedIndexChanged shows or hides these buttons to suit the fill style.
		/// </summary>
		private System.Windows.Forms.ToolStripDropDownButton chooseStyleDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseFillStyleDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseGradientTypeDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton choosePatternToolBtnDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseColor1ToolBtnDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseColor2ToolBtnDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton choosePictureDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton choosePicturePutDropDownButton;
		private System.Windows.Forms.ToolStripDropDownButton chooseAlphaLevelDropDownButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Other declarations
		/// <summary>
		/// Shown and hidden together with chooseStyleDropDownButton through IsStyleAvailable.
		/// </summary>
		private System.Windows.Forms.Label labelStyle;

        /// <summary>
        /// These pickers are the drop-down panels of the buttons. Their inner controls raise the
        /// events the constructor subscribes to, and their properties are the values the handlers
        /// copy into the backdrop.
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
        /// The backdrop being edited, or null when none is attached. The handlers change it in
        /// place rather than working on a copy.
        /// </summary>
        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop currentBackdrop = null;
        #endregion

        /// <summary>
        /// Specific constructor that defines if style choice would be available.
        /// </summary>
        /// <param name="isStyleAvailable">If true, style selector is offered when attaching a <see cref="Backdrop"/>.</param>
        public ToolBarFillStyle(bool isStyleAvailable)
        {
            // This must run before LocalizeComponent, because localization sets text on the
            // buttons and label that InitializeComponent creates.
            InitializeComponent();
            LocalizeComponent();
            tbarFillStyle.Renderer = new CommonToolStripRenderer();

            // The style picker reports a chosen template through StyleChanged, and
            // chooseStyle_StyleChanged copies that template into the current backdrop.
            dropDownChooseStyle.StyleChanged += new ToolBarStyleChangedHandler(chooseStyle_StyleChanged);

            this.Height = tbarFillStyle.Height;

            ImageList texture = new ImageList();
            texture.ImageSize = new Size(1, 16);
            tbarFillStyle.ImageList = texture;

            // When false, the style button and label keep whatever visibility the resources
            // applied in InitializeComponent.
            if (isStyleAvailable)
                IsStyleAvailable = true;

            // subsriptions to tool buttons event handlers
            dropDownChooseFillStyle.Control.SelectedIndexChanged +=new EventHandler(FillStyle_SelectedIndexChanged);
            dropDownChooseColor1ToolBtn.Control.Picked +=new ColorPickedEventHandler(Color1_Picked);
            dropDownChooseColor2ToolBtn.Control.Picked +=new ColorPickedEventHandler(Color2_Picked);
            dropDownChoosePatternToolBtn.Control.SelectedIndexChanged +=new EventHandler(Pattern_SelectedIndexChanged);
            dropDownChooseGradientType.Control.SelectedIndexChanged +=new EventHandler(Gradient_SelectedIndexChanged);
            choosePictureDropDownButton.DropDownClosed +=new EventHandler(PictureDropDownButton_DropDownClosed);
            choosePicturePutDropDownButton.DropDownClosed +=new EventHandler(PicturePutDropDownButton_DropDownClosed);
            chooseAlphaLevelDropDownButton.DropDownClosed +=new EventHandler(AlphaLevelDropDownButton_DropDownClosed);

            // These are the picker values shown until a backdrop is attached. redisplayObject
            // replaces them.
            dropDownChooseGradientType.GradientType = GrapeCity.QuaveRen.Chart.Graphics.GradientType.Vertical;
            dropDownChooseFillStyle.FillStyle = GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle.Transparent;

            // The buttons open the picker instances held in the fields, so the handlers read from
            // the same objects the user interacts with.
            this.chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
            this.chooseFillStyleDropDownButton.DropDown = dropDownChooseFillStyle;
            this.chooseGradientTypeDropDownButton.DropDown = dropDownChooseGradientType;
            this.choosePatternToolBtnDropDownButton.DropDown = dropDownChoosePatternToolBtn;
            this.chooseColor1ToolBtnDropDownButton.DropDown = dropDownChooseColor1ToolBtn;
            this.chooseColor2ToolBtnDropDownButton.DropDown = dropDownChooseColor2ToolBtn;
            this.choosePictureDropDownButton.DropDown = dropDownChoosePicture;
            this.choosePicturePutDropDownButton.DropDown = dropDownChoosePicturePut;
            this.chooseAlphaLevelDropDownButton.DropDown = dropDownChooseAlphaLevel;
        }

        /// <summary>
        /// Replaces the resource-applied tooltips and label text with the strings from the
        /// localization resources.
        /// </summary>
        private void LocalizeComponent()
        {
            this.chooseStyleDropDownButton.ToolTipText = strings.ToolBarFillStyle_chooseStyleToolTipText;
            this.chooseFillStyleDropDownButton.ToolTipText = strings.ToolBarFillStyle_chooseFillStyleToolTipText;
            this.chooseGradientTypeDropDownButton.ToolTipText = strings.ToolBarFillStyle_chooseGradientTypeToolTipText;
            this.choosePatternToolBtnDropDownButton.ToolTipText = strings.ToolBarFillStyle_choosePatternToolBtnToolTipText;
            this.chooseColor1ToolBtnDropDownButton.ToolTipText = strings.ToolBarFillStyle_chooseColor1ToolBtnToolTipText;
            this.chooseColor2ToolBtnDropDownButton.ToolTipText = strings.ToolBarFillStyle_chooseColor2ToolBtnToolTipText;
            this.choosePictureDropDownButton.ToolTipText = strings.ToolBarFillStyle_choosePictureToolTipText;
            this.choosePicturePutDropDownButton.ToolTipText = strings.ToolBarFillStyle_choosePicturePutToolTipText;
            this.chooseAlphaLevelDropDownButton.ToolTipText = strings.ToolBarFillStyle_chooseAlphaLevelToolTipText;
            labelStyle.Text = strings.ToolBarFillStyle_labelStyleText;
        }

        /// <summary>
        /// Specifies if style choice would be available when attaching a <see cref="Backdrop"/>.
        /// </summary>
        /// <value>true, if style selector is available.</value>
        public bool IsStyleAvailable
        {
            // A ToolStripItem's Visible getter also depends on the strip being shown, so this can
            // read false before the control is displayed even after true was set.
            get { return chooseStyleDropDownButton.Visible; }
            set { chooseStyleDropDownButton.Visible = labelStyle.Visible = value; }
        }

        /// <summary>
        /// Attaches <see cref="Backdrop"/> to be controlled by designer toolbar.
        /// </summary>
        /// <param name="backdrop">Backdrop to attach.</param>
        public void AttachObject(Graphics.Backdrop backdrop)
        {
            // A null value is stored too, and this detaches the previous backdrop.
            this.currentBackdrop = backdrop;

            // With no backdrop the strip is disabled, so the user cannot reach handlers that would
            // write to a null backdrop.
            this.tbarFillStyle.Enabled = (backdrop != null);

            if (backdrop != null)
            {
                // The style picker gets the backdrop's runtime type and the instance itself, so it
                // works with the object being edited.
                this.dropDownChooseStyle.ObjectType = backdrop.GetType();
                this.dropDownChooseStyle.ObjectValue = currentBackdrop;

                // redisplayObject already notifies the style picker through the handlers it
                // re-runs. This final call notifies it once more after every value has been
                // loaded.
                redisplayObject();
                dropDownChooseStyle.OnObjectChanged();
            }

            tbarFillStyle.Invalidate();
        }

        /// <summary>
		/// Attaches <see cref="Backdrop"/> to be controlled by designer toolbar.
		/// </summary>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DisplayedObject {
            get { return currentBackdrop; }
            set
            {
                // The as cast turns any value that is not a Backdrop into null, which detaches the
                // current backdrop and disables the strip.
                Graphics.Backdrop backdrop = value as Graphics.Backdrop;

                AttachObject(backdrop);
            }
        }

        /// <summary>
        /// Loads every backdrop property into its picker, then re-runs three handlers so that
        /// button visibility and color samples match.
        /// </summary>
        private void redisplayObject()
        {
            if (currentBackdrop == null)
                return;

            dropDownChooseFillStyle.FillStyle = currentBackdrop.Style;
            dropDownChooseColor1ToolBtn.Color = currentBackdrop.Color;
            dropDownChooseColor2ToolBtn.Color = currentBackdrop.Color2;
            dropDownChoosePatternToolBtn.HatchStyle = currentBackdrop.Pattern;
            dropDownChooseGradientType.GradientType = currentBackdrop.Gradient;
            dropDownChoosePicture.Image = currentBackdrop.Picture;
            dropDownChoosePicturePut.PictureAlign = currentBackdrop.PictureAlignment;
            dropDownChooseAlphaLevel.AlphaLevel = currentBackdrop.Alpha;

            // Only these three handlers are re-run. The fill-style handler rebuilds button and
            // separator visibility and writes Style back unchanged. The color handlers push the
            // colors into the pattern and gradient samples. The other handlers would only write
            // their picker's value back to the backdrop.
            handleNewButtonValue(chooseFillStyleDropDownButton);
            handleNewButtonValue(chooseColor1ToolBtnDropDownButton);
            handleNewButtonValue(chooseColor2ToolBtnDropDownButton);
        }

        /// <summary>
        /// A null template leaves the backdrop unchanged but still redisplays. A non-null template
        /// needs currentBackdrop to be attached.
        /// </summary>
        private void copyStyleFrom(GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop)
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

            redisplayObject();

            // Passing true invalidates the child controls as well, so every button repaints with
            // the copied values.
            tbarFillStyle.Invalidate(true);
        }

        #region Protected
        /// <summary>
        ///Clean up any resources being used.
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
        #endregion
		#region Component Designer generated code

		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarFillStyle));
			this.tbarFillStyle = new System.Windows.Forms.ToolStrip();
			this.chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb2Sep0 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseFillStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb2Sep4 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseGradientTypeDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb2Sep3 = new System.Windows.Forms.ToolStripSeparator();
			this.choosePatternToolBtnDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb2Sep1 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseColor1ToolBtnDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb2Sep2 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseColor2ToolBtnDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb2Sep5 = new System.Windows.Forms.ToolStripSeparator();
			this.choosePictureDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb2Sep6 = new System.Windows.Forms.ToolStripSeparator();
			this.choosePicturePutDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.tb2Sep7 = new System.Windows.Forms.ToolStripSeparator();
			this.chooseAlphaLevelDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.labelStyle = new System.Windows.Forms.Label();
			this.tbarFillStyle.SuspendLayout();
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
			// 
			// chooseStyleDropDownButton
			// 
			resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
			this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
			// 
			// tb2Sep0
			// 
			resources.ApplyResources(this.tb2Sep0, "tb2Sep0");
			this.tb2Sep0.Name = "tb2Sep0";
			// 
			// chooseFillStyleDropDownButton
			// 
			resources.ApplyResources(this.chooseFillStyleDropDownButton, "chooseFillStyleDropDownButton");
			this.chooseFillStyleDropDownButton.Name = "chooseFillStyleDropDownButton";
			// 
			// tb2Sep4
			// 
			resources.ApplyResources(this.tb2Sep4, "tb2Sep4");
			this.tb2Sep4.Name = "tb2Sep4";
			// 
			// chooseGradientTypeDropDownButton
			// 
			resources.ApplyResources(this.chooseGradientTypeDropDownButton, "chooseGradientTypeDropDownButton");
			this.chooseGradientTypeDropDownButton.Name = "chooseGradientTypeDropDownButton";
			// 
			// tb2Sep3
			// 
			resources.ApplyResources(this.tb2Sep3, "tb2Sep3");
			this.tb2Sep3.Name = "tb2Sep3";
			// 
			// choosePatternToolBtnDropDownButton
			// 
			resources.ApplyResources(this.choosePatternToolBtnDropDownButton, "choosePatternToolBtnDropDownButton");
			this.choosePatternToolBtnDropDownButton.Name = "choosePatternToolBtnDropDownButton";
			// 
			// tb2Sep1
			// 
			resources.ApplyResources(this.tb2Sep1, "tb2Sep1");
			this.tb2Sep1.Name = "tb2Sep1";
			// 
			// chooseColor1ToolBtnDropDownButton
			// 
			resources.ApplyResources(this.chooseColor1ToolBtnDropDownButton, "chooseColor1ToolBtnDropDownButton");
			this.chooseColor1ToolBtnDropDownButton.Name = "chooseColor1ToolBtnDropDownButton";
			// 
			// tb2Sep2
			// 
			resources.ApplyResources(this.tb2Sep2, "tb2Sep2");
			this.tb2Sep2.Name = "tb2Sep2";
			// 
			// chooseColor2ToolBtnDropDownButton
			// 
			resources.ApplyResources(this.chooseColor2ToolBtnDropDownButton, "chooseColor2ToolBtnDropDownButton");
			this.chooseColor2ToolBtnDropDownButton.Name = "chooseColor2ToolBtnDropDownButton";
			// 
			// tb2Sep5
			// 
			resources.ApplyResources(this.tb2Sep5, "tb2Sep5");
			this.tb2Sep5.Name = "tb2Sep5";
			// 
			// choosePictureDropDownButton
			// 
			resources.ApplyResources(this.choosePictureDropDownButton, "choosePictureDropDownButton");
			this.choosePictureDropDownButton.Name = "choosePictureDropDownButton";
			// 
			// tb2Sep6
			// 
			resources.ApplyResources(this.tb2Sep6, "tb2Sep6");
			this.tb2Sep6.Name = "tb2Sep6";
			// 
			// choosePicturePutDropDownButton
			// 
			resources.ApplyResources(this.choosePicturePutDropDownButton, "choosePicturePutDropDownButton");
			this.choosePicturePutDropDownButton.Name = "choosePicturePutDropDownButton";
			// 
			// tb2Sep7
			// 
			this.tb2Sep7.Name = "tb2Sep7";
			resources.ApplyResources(this.tb2Sep7, "tb2Sep7");
			// 
			// chooseAlphaLevelDropDownButton
			// 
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

        #region Handlers
        /// <summary>
        /// A StyleChanged from any sender other than this control's style picker is ignored. A
        /// template that is not a Backdrop becomes null, so the call only redisplays.
        /// </summary>
        private void chooseStyle_StyleChanged(object sender, object templateObject)
        {
            if (sender == dropDownChooseStyle)
                copyStyleFrom (templateObject as Graphics.Backdrop);
        }

        /// <summary>
        /// Runs the handler tied to a button with null arguments, which the handlers never read. A
        /// button not listed here does nothing.
        /// </summary>
        private void handleNewButtonValue(ToolStripDropDownButton button)
        {
            if (button == chooseFillStyleDropDownButton)
            {
                FillStyle_SelectedIndexChanged(null, null);
            }
            else if (button == chooseColor1ToolBtnDropDownButton)
            {
                Color1_Picked(null, null);
            }
            else if (button == chooseColor2ToolBtnDropDownButton)
            {
                Color2_Picked(null, null);
            }
            else if (button == choosePatternToolBtnDropDownButton)
            {
                Pattern_SelectedIndexChanged(null, null);
            }
            else if (button == chooseGradientTypeDropDownButton)
            {
                Gradient_SelectedIndexChanged(null, null);
            }
            else if (button == choosePictureDropDownButton)
            {
                PictureDropDownButton_DropDownClosed(null, null);
            }
            else if (button == choosePicturePutDropDownButton)
            {
                PicturePutDropDownButton_DropDownClosed(null, null);
            }
            else if (button == chooseAlphaLevelDropDownButton)
            {
                this.AlphaLevelDropDownButton_DropDownClosed(null, null);
            }
        }

        /// <summary>
        /// Sets which buttons and separators are visible for the chosen fill style, then stores
        /// that style in the backdrop.
        /// </summary>
        private void FillStyle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Layout is suspended so the many visibility changes below trigger a single layout
            // pass at ResumeLayout.
            tbarFillStyle.SuspendLayout();

            GrapeCity.QuaveRen.Chart.Graphics.BackdropStyle fillStyle = this.dropDownChooseFillStyle.FillStyle;

            dropDownChooseFillStyle.Text = FunctionsLibrary.GetLocalizedEnumName(fillStyle, typeof(Graphics.BackdropStyle));

            // Visibility by style: Solid shows color 1 only. Gradient shows both colors and the
            // gradient type. Pattern shows both colors and the pattern. Picture shows only the
            // picture and its alignment. Transparent shows none of these.
            chooseColor1ToolBtnDropDownButton.Visible =
                fillStyle == Graphics.BackdropStyle.Solid ||
                fillStyle == Graphics.BackdropStyle.Gradient||
                fillStyle == Graphics.BackdropStyle.Pattern;
            chooseColor2ToolBtnDropDownButton.Visible =
                fillStyle == Graphics.BackdropStyle.Gradient ||
                fillStyle == Graphics.BackdropStyle.Pattern;
            chooseGradientTypeDropDownButton.Visible =
                fillStyle == Graphics.BackdropStyle.Gradient;
            choosePatternToolBtnDropDownButton.Visible =
                fillStyle == Graphics.BackdropStyle.Pattern;
            // Alpha follows color 1. Available is read rather than Visible because Available holds
            // the value just set even while the strip is not on screen.
            chooseAlphaLevelDropDownButton.Visible = chooseColor1ToolBtnDropDownButton.Available;
            choosePictureDropDownButton.Visible = choosePicturePutDropDownButton.Visible =
                fillStyle == Graphics.BackdropStyle.Picture;
            // Starts at 1 because each separator is compared with the item just before it. For
            // Solid, tb2Sep2 after color 1 stays visible, tb2Sep5 after the hidden color 2 is
            // hidden, and tb2Sep7 after the hidden alignment button is hidden.
            for (int btn = 1; btn < tbarFillStyle.Items.Count; btn++)
            {
                ToolStripSeparator currSep = tbarFillStyle.Items[btn] as ToolStripSeparator;
                if(currSep != null)
                    currSep.Visible = tbarFillStyle.Items[btn - 1].Available;
            }

            dropDownChooseStyle.OnObjectChanged();

            tbarFillStyle.ResumeLayout(true);

            // Style is written last, after visibility is settled. This line requires an attached
            // backdrop.
            this.currentBackdrop.Style = fillStyle;
        }

        /// <summary>
        /// The chained assignment stores color 1 in the backdrop, the gradient sample and the
        /// pattern foreground, so both previews match the chosen color.
        /// </summary>
        private void Color1_Picked(object sender, ColorPickedEventArgs e)
        {
            dropDownChoosePatternToolBtn.ForeColor = dropDownChooseGradientType.SampleColor1 = 
                this.currentBackdrop.Color = dropDownChooseColor1ToolBtn.Color;
            dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }

        /// <summary>
        /// Color 2 goes to the backdrop, the second gradient sample and the pattern background.
        /// </summary>
        private void Color2_Picked(object sender, ColorPickedEventArgs e)
        {
            dropDownChoosePatternToolBtn.BackColor = dropDownChooseGradientType.SampleColor2 = 
                this.currentBackdrop.Color2 = dropDownChooseColor2ToolBtn.Color;
            dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }

        /// <summary>
        /// Stores the hatch style and repaints. Because the button is only visible for the Pattern
        /// style, the value normally changes only then.
        /// </summary>
        private void Pattern_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.currentBackdrop.Pattern = dropDownChoosePatternToolBtn.HatchStyle;
            dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }
        private void Gradient_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.currentBackdrop.Gradient = dropDownChooseGradientType.GradientType;
            dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }
        /// <summary>
        /// The picture is read when the drop-down closes, so changes made while it is open are
        /// committed together. Closing without a change writes the same image back.
        /// </summary>
        private void PictureDropDownButton_DropDownClosed(object sender, System.EventArgs e)
        {
            this.currentBackdrop.Picture = dropDownChoosePicture.Image;
            dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }

        /// <summary>
        /// Commits the alignment on close, in the same way as the picture.
        /// </summary>
        private void PicturePutDropDownButton_DropDownClosed(object sender, System.EventArgs e)
        {
            this.currentBackdrop.PictureAlignment = dropDownChoosePicturePut.PictureAlign;
            dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }

        /// <summary>
        /// The alpha level is committed on close. Its button shares the visibility of the color 1
        /// button.
        /// </summary>
        private void AlphaLevelDropDownButton_DropDownClosed(object sender, System.EventArgs e)
        {
            this.currentBackdrop.Alpha = dropDownChooseAlphaLevel.AlphaLevel;
            dropDownChooseStyle.OnObjectChanged();
            tbarFillStyle.Invalidate();
        }
        #endregion
    }
}
