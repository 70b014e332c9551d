/*
 * Shows a border's line style, line weight, line color, shadow weight and shadow color on a tool
 * strip, with an optional style picker, and writes the user's edits back into the attached Border.
 * AttachObject, or the DisplayedObject setter, stores the border in currentData. It then pushes
 * the border's values into the controls through redisplayObject, which re-runs the change handlers
 * so that dependent controls refresh. Each handler writes into currentData only while
 * suppressUpdateData is false, and AttachObject sets it true for the whole refresh. Choosing a
 * template in the style picker copies the template's values into currentData through
 * copyStyleFrom.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using GrapeCity.QuaveRen.Chart.Win.Support;
using LineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
    internal partial class ToolBarBorderStyle : System.Windows.Forms.UserControl, IObjectDisplay
    {
        public ToolBarBorderStyle()
            : this(false)
        {
        }

        /// <summary>
        /// Field initializers run before this body, so the four drop-down panels already exist
        /// here. InitializeComponent must run first, because the wiring below uses the items it
        /// creates.
        /// </summary>
        public ToolBarBorderStyle(bool isStyleAvailable)
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            tbarBorderStyle.Renderer = new ToolStripBorderRenderer();
            LocalizeComponent();
            this.dropDownChooseStyle.StyleChanged += new ObjectEventHandler(this.chooseStyle_StyleChanged);
            this.chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
            this.Height = this.tbarBorderStyle.Height;

            // Only true changes visibility; with false, the style button and label keep whatever
            // the resources set.
            if (isStyleAvailable)
            {
                this.IsStyleAvailable = true;
            }

            ImageList imgList = new ImageList();
            imgList.ImageSize = new Size(1, 16);
            this.tbarBorderStyle.ImageList = imgList;
            // The color pickers report through Picked and the shadow weight list through
            // SelectedIndexChanged. Each event reaches a handler below that updates currentData.
            this.dropDownChooseColor.Control.Picked += new ItemActionHandler(this.Color_Picked);
            this.dropDownChooseShadowColor.Control.Picked += new ItemActionHandler(this.ShadowColor_Picked);
            this.dropDownChooseShadowWeight.Control.SelectedIndexChanged += new EventHandler(this.ShadowWeight_SelectedIndexChanged);
            this.chooseColorDropDownButton.DropDown = dropDownChooseColor;
            this.chooseShadowWeightDropDownButton.DropDown = dropDownChooseShadowWeight;
            this.chooseShadowColorDropDownButton.DropDown = dropDownChooseShadowColor;
        }

        private void LocalizeComponent()
        {
            this.chooseColorDropDownButton.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bbma;
            this.chooseLineStyle.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bbmb;
            this.chooseLineWeight.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bbmc;
            this.chooseShadowColorDropDownButton.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bbmd;
            this.chooseShadowWeightDropDownButton.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bbme;
            this.chooseStyleDropDownButton.ToolTipText = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.bbmf;
        }

        /// <summary>
        /// The getter reads only the button. The setter shows or hides the label together with it,
        /// so the two stay in step.
        /// </summary>
        public bool IsStyleAvailable
        {
            get
            {
                return this.chooseStyleDropDownButton.Visible;
            }
            set
            {
                this.chooseStyleDropDownButton.Visible = this.labelStyle.Visible = value;
            }
        }

        /// <summary>
        /// suppressUpdateData stays true while the controls are loaded. Otherwise the handlers
        /// fired during redisplayObject would write control values back into the border being
        /// shown. A null border disables the strip and leaves the controls showing their previous
        /// values.
        /// </summary>
        public void AttachObject( Border border )
        {
            suppressUpdateData = true;
            {
                currentData = border;
                tbarBorderStyle.Enabled = ( currentData != null );
                if ( currentData != null )
                {
                    // The picker receives the type and the instance before the refresh, so the
                    // OnObjectChanged calls made by the handlers refer to this border.
                    dropDownChooseStyle.ObjectType = border.GetType();
                    dropDownChooseStyle.ObjectValue = currentData;
                    redisplayObject();
                    dropDownChooseStyle.OnObjectChanged();
                }
            }
            tbarBorderStyle.Invalidate();

            suppressUpdateData = false;
        }

        [Browsable( false )]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object  DisplayedObject
        {
            get
            {
                return currentData;
            }
            set
            {
                // The as cast turns any value that is not a Border into null, which detaches the
                // border and disables the strip.
                this.AttachObject( value as Border );
            }
        }

        /// <summary>
        /// Starts with a fresh Border, so handlers that fire before any attach still have an object
        /// to write to.
        /// </summary>
        private Border currentData = new Border();

        private void redisplayObject()
        {
            if ( currentData != null )
            {
                // When Line is null, the line style, weight and color controls keep their previous
                // values, but the handlers below still run.
                if ( currentData.Line != null )
                {
                    this.chooseLineStyle.LineStyle = currentData.Line.Style;
                    this.chooseLineWeight.Weight = currentData.Line.Weight;
                    this.dropDownChooseColor.Color = currentData.Line.Color;
                }
                
                this.dropDownChooseShadowColor.Color = currentData.ShadowColor;
                this.dropDownChooseShadowWeight.ShadowWeight = currentData.ShadowWeight;
            }
            // The handlers are called directly because setting values in code may not raise their
            // events. Only four items are listed; the shadow weight button is not among them, so
            // its handler is not re-run here.
            ToolStripItem[] buttons = new ToolStripItem[4] { chooseLineStyle, chooseLineWeight, chooseColorDropDownButton, chooseShadowColorDropDownButton };
            int index;
            for (index = 0; index < buttons.Length; index++)
            {
                ToolStripItem button = buttons[index];
                this.handleNewButtonValue(button);
            }
        }

        /// <summary>
        /// Copies the template's values into the existing currentData and currentData.Line instead
        /// of replacing them. A null template only refreshes the display. Here suppressUpdateData
        /// is false, so the re-run handlers write the freshly loaded control values back into
        /// currentData.
        /// </summary>
        private void copyStyleFrom( Border border )
        {
            if ( border != null )
            {
                if ( border.Line != null )
                {
                    this.currentData.Line.Style = border.Line.Style;
                    this.currentData.Line.Weight = border.Line.Weight;
                    this.currentData.Line.Color = border.Line.Color;
                }
                this.currentData.ShadowColor = border.ShadowColor;
                this.currentData.ShadowWeight = border.ShadowWeight;
            }
            this.redisplayObject();
            // The true argument also repaints the strip's child controls.
            this.tbarBorderStyle.Invalidate( true );
        }

        #region Event Handling

        private StylePickerToolBtn  dropDownChooseStyle = new StylePickerToolBtn();
        private ChooseColorToolBtn  dropDownChooseColor = new ChooseColorToolBtn();
        private ChooseShadowWeightToolBtn dropDownChooseShadowWeight = new ChooseShadowWeightToolBtn();
        private ChooseColorToolBtn dropDownChooseShadowColor = new ChooseColorToolBtn();
        private bool suppressUpdateData;

        /// <summary>
        /// Reacts only to the style picker. A template that is not a Border becomes null, and
        /// copyStyleFrom then only refreshes the display.
        /// </summary>
        private void chooseStyle_StyleChanged( object sender, object templateObject )
        {
            if ( sender == this.dropDownChooseStyle )
            {
                this.copyStyleFrom( templateObject as Border );
            }
        }

        /// <summary>
        /// Sends an item to its change handler with null sender and args; the handlers read only
        /// control state. Items that are not listed are ignored.
        /// </summary>
        private void handleNewButtonValue( ToolStripItem button )
        {
            if ( button == this.chooseLineStyle )
                this.chooseLineStyle_SelectedIndexChanged( null, null );
            else if ( button == this.chooseColorDropDownButton )
                this.Color_Picked( null, null );
            else if ( button == this.chooseShadowColorDropDownButton )
                this.ShadowColor_Picked( null, null );
            else if ( button == this.chooseLineWeight )
                this.chooseLineWeight_SelectedIndexChanged( null, null );
            else if ( button == this.chooseShadowWeightDropDownButton )
                this.ShadowWeight_SelectedIndexChanged( null, null );
        }

        private void chooseLineStyle_SelectedIndexChanged( object sender, System.EventArgs e )
        {
            // With LineStyle.None there is no line to size or color, so the weight and color
            // buttons are disabled.
            this.chooseLineWeight.Enabled = ( this.chooseLineStyle.LineStyle != LineStyle.None );
            this.chooseColorDropDownButton.Enabled = (this.chooseLineStyle.LineStyle != LineStyle.None );
            // The weight list draws its samples with the dash pattern of the chosen line style.
            this.chooseLineWeight.GdiDashStyle = this.chooseLineStyle.GdiDashStyle;
            if ( !suppressUpdateData )
                this.currentData.Line.Style = this.chooseLineStyle.LineStyle;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        private void chooseLineWeight_SelectedIndexChanged( object sender, System.EventArgs e )
        {
            // The shadow weight drop-down previews its shadows around a sample drawn with the
            // current line weight. Color_Picked and ShadowColor_Picked feed the same preview its
            // line and shadow colors.
            this.dropDownChooseShadowWeight.SampleLineWeight = chooseLineWeight.Weight;

            if ( !suppressUpdateData )
                this.currentData.Line.Weight = this.chooseLineWeight.Weight;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        private void Color_Picked( object sender, PickedColorEventArgs e )
        {
            this.dropDownChooseShadowWeight.SampleRectColor = dropDownChooseColor.Color;

            if ( !suppressUpdateData )
                this.currentData.Line.Color = this.dropDownChooseColor.Color;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        private void ShadowColor_Picked( object sender, PickedColorEventArgs e )
        {
            this.dropDownChooseShadowWeight.SampleShadowColor = dropDownChooseShadowColor.Color;

            if ( !suppressUpdateData )
                this.currentData.ShadowColor = this.dropDownChooseShadowColor.Color;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        private void ShadowWeight_SelectedIndexChanged( object sender, System.EventArgs e )
        {
            if ( !suppressUpdateData )
                this.currentData.ShadowWeight = this.dropDownChooseShadowWeight.ShadowWeight;
            this.dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        #endregion
    }
}
