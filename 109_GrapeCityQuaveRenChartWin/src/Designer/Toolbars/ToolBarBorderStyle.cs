/*
 * Edits a chart Border through a toolbar of pickers for line style, line weight, line color,
 * shadow weight and shadow color. AttachObject stores the border and fills the pickers through
 * redisplayObject, with suppressUpdateData set so the handler calls this triggers do not write
 * back. When not suppressed, each picker handler writes its value into currentData; every handler
 * then tells the style picker through OnObjectChanged and repaints the toolbar. Choosing a
 * template in the style drop-down raises StyleChanged, and copyStyleFrom copies that template's
 * values into the attached border.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using RENLABEXLineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
    internal partial class ToolBarBorderStyle : UserControl, IDisplayedObjectEditor
    {
        #region Constructor

        /// <summary>
        /// Passes false, which leaves the style button and its label at the visibility set by
        /// InitializeComponent and the resources.
        /// </summary>
        public ToolBarBorderStyle() : this(false) { }
        
        public ToolBarBorderStyle(bool isStyleAvailable)
        {
            // Must run first: every following line uses the toolbar and buttons it creates.
            InitializeComponent();
            Font = DefaultFontFactory.DefaultWinFormsFont;
            tbarBorderStyle.Renderer = new ToolBarRenderer();
            #region --- Setup to localization ---
            // Runs after InitializeComponent, so these texts replace the ones applied from
            // resources.
            LocalizeComponent();
            dropDownChooseStyle.StyleChanged += chooseStyle_StyleChanged;
            // The style picker becomes the style button's drop-down, so picking a template there
            // reaches chooseStyle_StyleChanged.
            chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
            // Sizes the control to the toolbar so no empty band is left below it.
            Height = tbarBorderStyle.Height;
            
            // Only true changes visibility; the setter then shows the button and label together.
            if (isStyleAvailable)
            {
                IsStyleAvailable = true;
            }
            
            ImageList imageList = new ImageList();
            imageList.ImageSize = new System.Drawing.Size(1, 16);
            tbarBorderStyle.ImageList = imageList;

            // The handlers read the pickers' current values rather than the event args, which lets
            // handleNewButtonValue call them with null arguments.
            dropDownChooseColor.Control.Picked += Color_Picked;
            dropDownChooseShadowColor.Control.Picked += ShadowColor_Picked;
            dropDownChooseShadowWeight.Control.SelectedIndexChanged += ShadowWeight_SelectedIndexChanged;

            chooseColorDropDownButton.DropDown = dropDownChooseColor;
            chooseShadowWeightDropDownButton.DropDown = dropDownChooseShadowWeight;
            chooseShadowColorDropDownButton.DropDown = dropDownChooseShadowColor;

            #endregion
        }
        #endregion

        #region Localization
        private void LocalizeComponent()
        {
            this.chooseStyleDropDownButton.ToolTipText = Globalization.strings.bwx;
            this.labelStyle.Text = Globalization.strings.bwy;
            this.chooseLineStyle.ToolTipText = Globalization.strings.bwt;
            this.chooseLineWeight.ToolTipText = Globalization.strings.bwu;
            this.chooseColorDropDownButton.ToolTipText = Globalization.strings.bws;
            this.chooseShadowColorDropDownButton.ToolTipText = Globalization.strings.bwv;
            this.chooseShadowWeightDropDownButton.ToolTipText = Globalization.strings.bww;
        }
        #endregion

        #region ToolBarBorderStyle properties
        /// <summary>
        /// Reads only the button's visibility; setting it shows or hides the label as well.
        /// </summary>
        public bool IsStyleAvailable
        {
            get { return chooseStyleDropDownButton.Visible; }
            set { labelStyle.Visible = chooseStyleDropDownButton.Visible = value; }
        }
        #endregion

        #region Show and handle data stuff
        public void AttachObject(Border border)
        {
            // Stays true for the whole attach, so the handlers run by redisplayObject only refresh
            // samples and enabled states and do not write the same values back into the border.
            suppressUpdateData = true;
            currentData = border;
            // Attaching null disables the toolbar and leaves the pickers showing the previous
            // border's values.
            tbarBorderStyle.Enabled = currentData != null;
            if (currentData != null)
            {
                // Gives the style picker the object's type and instance; OnObjectChanged runs
                // after redisplayObject so it sees the freshly shown values.
                dropDownChooseStyle.ObjectType = border.GetType();
                dropDownChooseStyle.ObjectValue = currentData;
                redisplayObject();
                dropDownChooseStyle.OnObjectChanged();
            }
            tbarBorderStyle.Invalidate();
            suppressUpdateData = false;
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public object DisplayedObject
        {
            get { return currentData; }
            // A value that is not a Border becomes null through as, which disables the toolbar
            // exactly as null does.
            set { AttachObject(value as Border); }
        }

        private void redisplayObject()
        {
            if (currentData != null)
            {
                // When Line is null the three line pickers keep whatever values they showed
                // before.
                if (currentData.Line != null)
                {
                    chooseLineStyle.LineStyle = currentData.Line.Style;
                    chooseLineWeight.Weight = currentData.Line.Weight;
                    dropDownChooseColor.Color = currentData.Line.Color;
                }
                if (currentData != null)
                {
                    dropDownChooseShadowColor.Color = currentData.ShadowColor;
                    dropDownChooseShadowWeight.ShadowWeight = currentData.ShadowWeight;
                }
            }
            // Runs the handlers so dependent state follows the new values; for example, a
            // Transparent line style disables the weight and color buttons.
            foreach (ToolStripItem button in new ToolStripItem[] {
                                                        chooseLineStyle,
                                                        chooseLineWeight,
                                                        chooseColorDropDownButton,
                                                        chooseShadowColorDropDownButton
                                                          })
            {
                handleNewButtonValue(button);
            }
        }
        #endregion

        #region Copy style helper      
        /// <summary>
        /// Precondition: when the template has a Line, currentData and its Line must be non-null. A
        /// null template copies nothing but still redisplays.
        /// </summary>
        private void copyStyleFrom(Border border)
        {
            if (border != null)
            {
                if (border.Line != null)
                {
                    currentData.Line.Style = border.Line.Style;
                    currentData.Line.Weight = border.Line.Weight;
                    currentData.Line.Color = border.Line.Color;
                }
                if (border != null)
                {
                    currentData.ShadowColor = border.ShadowColor;
                }
                // Copied for every non-null template, whether or not it has a Line.
                currentData.ShadowWeight = border.ShadowWeight;
            }
            // suppressUpdateData is false here, so the handlers run by redisplayObject write the
            // just-displayed values back into currentData.
            redisplayObject();
            tbarBorderStyle.Invalidate(true);
        }
        #endregion

        #region Style handler
        void chooseStyle_StyleChanged(object sender, object templateObject)
        {
            // Only events from this control's own style picker are acted on; a template that is
            // not a Border arrives as null.
            if (sender == dropDownChooseStyle)
            {
                copyStyleFrom(templateObject as Border);
            }
        }
        #endregion

        #region Event handling(LineWeight LineColor LineStyle)
        /// <summary>
        /// Matches by reference; any other item does nothing. The handlers get null sender and
        /// args.
        /// </summary>
        private void handleNewButtonValue(ToolStripItem button)
        {
            if (button == chooseLineStyle)
            {
                this.chooseLineStyle_SelectedIndexChanged(null, null);
            }
            else if (button == chooseColorDropDownButton)
            {
                Color_Picked(null, null);
            }
            else if (button == chooseShadowColorDropDownButton)
                ShadowColor_Picked(null, null);
            else if (button == chooseLineWeight)
                this.chooseLineWeight_SelectedIndexChanged(null, null);
            else if (button == chooseShadowWeightDropDownButton)
                ShadowWeight_SelectedIndexChanged(null, null);
        }

        private void chooseLineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A Transparent line draws nothing, so its weight and color cannot be edited.
            chooseLineWeight.Enabled = chooseLineStyle.LineStyle != RENLABEXLineStyle.Transparent;
            chooseColorDropDownButton.Enabled = chooseLineStyle.LineStyle != RENLABEXLineStyle.Transparent;
            // The weight picker takes the chosen dash style so its samples draw with that dash.
            chooseLineWeight.GdiDashStyle = chooseLineStyle.GdiDashStyle;
            // Needs currentData and its Line to be non-null whenever updates are not suppressed.
            if(!suppressUpdateData)
                currentData.Line.Style = chooseLineStyle.LineStyle;
            dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        private void chooseLineWeight_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The shadow-weight picker draws its samples at the current line thickness.
            dropDownChooseShadowWeight.SampleLineWeight = chooseLineWeight.Weight;
            if(!suppressUpdateData)
                 currentData.Line.Weight = chooseLineWeight.Weight;
            dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        void Color_Picked(object sender, ColorEventArgs e)
        {
            // The line color becomes the sample rectangle color in the shadow-weight picker.
            dropDownChooseShadowWeight.SampleRectColor = dropDownChooseColor.Color;
            if (!suppressUpdateData)
                currentData.Line.Color = dropDownChooseColor.Color;
            dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        void ShadowColor_Picked(object sender, ColorEventArgs e)
        {
            // Keeps the shadow-weight samples drawn in the chosen shadow color.
            dropDownChooseShadowWeight.SampleShadowColor = dropDownChooseShadowColor.Color;
            if (!suppressUpdateData)
                currentData.ShadowColor = dropDownChooseShadowColor.Color;
            dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        void ShadowWeight_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers, this one updates no sample before writing.
            if (!suppressUpdateData)
                currentData.ShadowWeight = dropDownChooseShadowWeight.ShadowWeight;
            dropDownChooseStyle.OnObjectChanged();
            tbarBorderStyle.Invalidate();
        }

        #endregion

        #region --- Private fields
        /// <summary>
        /// True only inside AttachObject; while set, the handlers skip writing into currentData.
        /// </summary>
        bool suppressUpdateData;
        /// <summary>
        /// The border being edited; handlers write straight into this instance, and it becomes null
        /// after null is attached.
        /// </summary>
        private Border currentData = new Border();

        /// <summary>
        /// The drop-downs live as long as the control, so the event subscriptions made in the
        /// constructor stay tied to these same instances.
        /// </summary>
        private readonly Win.Designer.ToolBtns.StylePickerToolBtn dropDownChooseStyle =
            new Win.Designer.ToolBtns.StylePickerToolBtn();

        private readonly Win.Designer.ToolBtns.ChooseColorToolBtn dropDownChooseColor =
            new Win.Designer.ToolBtns.ChooseColorToolBtn();

        private readonly Win.Designer.ToolBtns.ChooseShadowWeightToolBtn dropDownChooseShadowWeight =
            new Win.Designer.ToolBtns.ChooseShadowWeightToolBtn();

        private readonly Win.Designer.ToolBtns.ChooseColorToolBtn dropDownChooseShadowColor =
            new Win.Designer.ToolBtns.ChooseColorToolBtn();
        #endregion
    }
}
