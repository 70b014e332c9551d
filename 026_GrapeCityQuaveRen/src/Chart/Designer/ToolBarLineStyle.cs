/*
 * A user control that edits a Line's dash style, weight and colour from a toolbar, with an
 * optional style picker that copies all three from a template Line. AttachObject stores the given
 * Line by reference and pushes its values into the buttons while suppressUpdateData is set. During
 * that load the change handlers recompute enabled state and previews without writing back.
 * Otherwise each handler writes the chosen value straight into currentLine, notifies the style
 * picker through OnObjectChanged and repaints the toolbar.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Globalization; 

namespace GrapeCity.QuaveRen.Chart.Designer
{
    using System.Reflection;

    /// <summary>
    /// A toolbar for selecting a style (dash type, width and color) for a line.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal class ToolBarLineStyle : UserControl, PropertyEditors.IPropertyEditor
    {
        #region Data

        ChooseLineStyleToolBtn dropDownLineStyle;
        ChooseLineWeightToolBtn dropDownLineWeight;
        ToolStripSeparator tb1Sep1;
        ToolStripSeparator tb1Sep2;
        ToolStripSeparator tb1Sep3;
        ToolStripSeparator tb1Sep4;
        ToolStrip tbarLineStyle;
        ToolStripDropDownButton chooseStyleDropDownButton;
        ToolStripDropDownButton lineColorDropDownButton;

        #endregion

        #region Code

        #region Construction

        /// <summary>
        /// The parameterless constructor leaves the style picker unavailable.
        /// </summary>
        public ToolBarLineStyle()
            : this(false)
        {
        }

        private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();
        private ChooseColorToolBtn dropDownLineColor = new ChooseColorToolBtn();
        private System.ComponentModel.Container components;
        private Label labelStyle;
        /// <summary>
        /// True only inside AttachObject, so handlers run while loading a line refresh the UI but
        /// do not write the line's values back into it.
        /// </summary>
        private bool suppressUpdateData;
        /// <summary>
        /// Starts as a fresh Line, so the handlers have a target before any AttachObject call.
        /// </summary>
        private GrapeCity.QuaveRen.Chart.Graphics.Line currentLine = new GrapeCity.QuaveRen.Chart.Graphics.Line();

        public ToolBarLineStyle(bool isStyleAvailable)
        {            
            InitializeComponent();
            LocalizeComponent();

            tbarLineStyle.Renderer = new CustomToolStripRenderer();

            // The style picker reports a template object; its colour picker reports through its
            // inner control's Picked event.
            dropDownChooseStyle.StyleChanged += new StyleChangeEvent(chooseStyle_StyleChanged);
            chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
            dropDownLineColor.Control.Picked += new ColorChangeEventHandler(LineColor_Picked);
            lineColorDropDownButton.DropDown = dropDownLineColor;

            ImageList il = new ImageList();
            il.ImageSize = new Size(1, 16);
            tbarLineStyle.ImageList = il;

            // When false, the button and label keep whatever visibility the resources applied.
            if (isStyleAvailable)
                IsStyleAvailable = true;
        }

        private void LocalizeComponent()
        {
            chooseStyleDropDownButton.Text = strings.ToolBarLineStyle_chooseStyleText;
            chooseStyleDropDownButton.ToolTipText = strings.ToolBarLineStyle_chooseStyleToolTipText;
            labelStyle.Text = strings.ToolBarLineStyle_labelStyleText;
            lineColorDropDownButton.Text = strings.ToolBarLineStyle_tbLineColorText;
            lineColorDropDownButton.ToolTipText = strings.ToolBarLineStyle_tbLineColorToolTipText;
            dropDownLineStyle.Text = strings.ToolBarLineStyle_tbLineStyleText;
            dropDownLineStyle.ToolTipText = strings.ToolBarLineStyle_tbLineStyleToolTipText;
            dropDownLineWeight.Text = strings.ToolBarLineStyle_tbLineWeightText;
            dropDownLineWeight.ToolTipText = strings.ToolBarLineStyle_tbLineWeightToolTipText;
        }
        
        #endregion

        #region Dynamic Properties

        /// <summary>
        /// Gets or sets whether the style picker button and its label are shown.
        /// </summary>
        public bool IsStyleAvailable
        {
            get
            {                
                return chooseStyleDropDownButton.Visible;
            }
            set
            {
                // Both the button and its label are given the same visibility.
                chooseStyleDropDownButton.Visible = labelStyle.Visible = value;
            }
        }

        #endregion

        #region IPropertyEditor Members

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DisplayedObject
        {
            get { return currentLine; }
            // A value that is not a Line becomes null, which disables the toolbar.
            set { AttachObject(value as GrapeCity.QuaveRen.Chart.Graphics.Line); }
        }
        
        #endregion

        #region Functionality

        /// <summary>
	    /// Attach to a particular Line object.
	    /// </summary>
	    /// <param name="line">The object to attach to.</param>
        public void AttachObject(GrapeCity.QuaveRen.Chart.Graphics.Line line)
        {
            suppressUpdateData = true;

            currentLine = line;
            // A null line disables the whole toolbar and skips loading.
            tbarLineStyle.Enabled = currentLine != null;

            if (currentLine != null)
            {
                // The picker receives the type, then the value, then OnObjectChanged once the
                // buttons show the line's values.
                dropDownChooseStyle.ObjectType = line.GetType();
                dropDownChooseStyle.ObjectValue = currentLine;
                redisplayObject();

                dropDownChooseStyle.OnObjectChanged();
            }

            tbarLineStyle.Invalidate();

            // Cleared here, so later user edits write through to the attached line.
            suppressUpdateData = false;
        }

        private void redisplayObject()
        {            
            // Loads each control from the line before its handler runs below.
            dropDownLineStyle.LineStyle = currentLine.Style;
            dropDownLineWeight.Weight = currentLine.Weight;
            dropDownLineColor.Color = currentLine.Color;            

            ToolStripItem[] buttons = new ToolStripItem[]
			{
				dropDownLineStyle,
				dropDownLineWeight,
				lineColorDropDownButton,
            };
            // Each handler is called explicitly, so enabled state and the weight's dash preview
            // are recomputed even if setting a property raised no event.
            foreach (ToolStripItem button in buttons)
                handleNewButtonValue(button);
        }

        #endregion

        #region Design

        private void copyStyleFrom(GrapeCity.QuaveRen.Chart.Graphics.Line line)
        {
            // A null template leaves the values unchanged but still refreshes the display.
            if (line != null)
            {
                currentLine.Style = line.Style;
                currentLine.Weight = line.Weight;
                currentLine.Color = line.Color;
            }

            // suppressUpdateData is false here, so the handlers write the copied values back and
            // notify the picker.
            redisplayObject();
            tbarLineStyle.Invalidate(true);
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

        // NOTE: The following procedure is required by the Windows Form
        // Designer. It can be modified using the Windows Form Designer.
        // Do not modify this component using the code editor.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(GrapeCity.QuaveRen.Chart.Designer.ToolBarLineStyle));
            this.tbarLineStyle = new System.Windows.Forms.ToolStrip();
            this.chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tb1Sep1 = new System.Windows.Forms.ToolStripSeparator();
            this.dropDownLineStyle = new GrapeCity.QuaveRen.Chart.Designer.ChooseLineStyleToolBtn();
            this.tb1Sep2 = new System.Windows.Forms.ToolStripSeparator();
            this.dropDownLineWeight = new GrapeCity.QuaveRen.Chart.Designer.ChooseLineWeightToolBtn();
            this.tb1Sep3 = new System.Windows.Forms.ToolStripSeparator();
            this.lineColorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tb1Sep4 = new System.Windows.Forms.ToolStripSeparator();
            this.labelStyle = new System.Windows.Forms.Label();
            this.tbarLineStyle.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbarLineStyle
            // 
            resources.ApplyResources(this.tbarLineStyle, "tbarLineStyle");
            this.tbarLineStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chooseStyleDropDownButton,
            this.tb1Sep1,
            this.dropDownLineStyle,
            this.tb1Sep2,
            this.dropDownLineWeight,
            this.tb1Sep3,
            this.lineColorDropDownButton,
            this.tb1Sep4});
            this.tbarLineStyle.Name = "tbarLineStyle";
            // 
            // chooseStyleDropDownButton
            // 
            resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
            this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
            // 
            // tb1Sep1
            // 
            resources.ApplyResources(this.tb1Sep1, "tb1Sep1");
            this.tb1Sep1.Name = "tb1Sep1";
            // 
            // dropDownLineStyle
            // 
            this.dropDownLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dropDownLineStyle.LineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
            this.dropDownLineStyle.Name = "dropDownLineStyle";
            resources.ApplyResources(this.dropDownLineStyle, "dropDownLineStyle");
            this.dropDownLineStyle.SelectedIndexChanged += new System.EventHandler(this.dropDownLineStyle_SelectedIndexChanged);
            // 
            // tb1Sep2
            // 
            resources.ApplyResources(this.tb1Sep2, "tb1Sep2");
            this.tb1Sep2.Name = "tb1Sep2";
            // 
            // dropDownLineWeight
            // 
            resources.ApplyResources(this.dropDownLineWeight, "dropDownLineWeight");
            this.dropDownLineWeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dropDownLineWeight.DropDownWidth = 70;
            this.dropDownLineWeight.GdiDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.dropDownLineWeight.Name = "dropDownLineWeight";
            this.dropDownLineWeight.Weight = 1;
            this.dropDownLineWeight.SelectedIndexChanged += new System.EventHandler(this.dropDownLineWeight_SelectedIndexChanged);
            // 
            // tb1Sep3
            // 
            this.tb1Sep3.Name = "tb1Sep3";
            resources.ApplyResources(this.tb1Sep3, "tb1Sep3");
            // 
            // lineColorDropDownButton
            // 
            resources.ApplyResources(this.lineColorDropDownButton, "lineColorDropDownButton");
            this.lineColorDropDownButton.Name = "lineColorDropDownButton";
            // 
            // tb1Sep4
            // 
            this.tb1Sep4.Name = "tb1Sep4";
            resources.ApplyResources(this.tb1Sep4, "tb1Sep4");
            // 
            // labelStyle
            // 
            resources.ApplyResources(this.labelStyle, "labelStyle");
            this.labelStyle.Name = "labelStyle";
            // 
            // ToolBarLineStyle
            // 
            this.Controls.Add(this.tbarLineStyle);
            this.Controls.Add(this.labelStyle);
            this.Name = "ToolBarLineStyle";
            resources.ApplyResources(this, "$this");
            this.tbarLineStyle.ResumeLayout(false);
            this.tbarLineStyle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Handlers
        
        void chooseStyle_StyleChanged(object sender, object templateObject)
        {
            // Ignores StyleChanged from any sender other than this toolbar's own picker.
            if ((object)sender == (object)dropDownChooseStyle)
            {
                copyStyleFrom(templateObject as GrapeCity.QuaveRen.Chart.Graphics.Line);
            }
        }

        /// <summary>
        /// Maps a toolbar item to its change handler, passing null arguments; items not listed here
        /// are ignored.
        /// </summary>
        void handleNewButtonValue(ToolStripItem button)
        {
            if ((object)button == (object)dropDownLineStyle)
            {
                dropDownLineStyle_SelectedIndexChanged(null, null);
            }
            else if ((object)button == (object)dropDownLineWeight)
            {
                dropDownLineWeight_SelectedIndexChanged(null, null);
            }
            else if ((object)button == (object)lineColorDropDownButton)
            {
                LineColor_Picked(null, null);
            }
        }

        void dropDownLineStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A None style disables the weight and colour buttons, because there is no visible
            // line to size or colour.
            dropDownLineWeight.Enabled = lineColorDropDownButton.Enabled =
                (dropDownLineStyle.LineStyle != GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None);
            // The weight list draws its samples with the currently chosen dash pattern.
            dropDownLineWeight.GdiDashStyle = dropDownLineStyle.GdiDashStyle;
                        
            tbarLineStyle.Invalidate();

            if (!suppressUpdateData)
                currentLine.Style = dropDownLineStyle.LineStyle;
            dropDownChooseStyle.OnObjectChanged();

            tbarLineStyle.Invalidate();
        }

        void dropDownLineWeight_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!suppressUpdateData)
                currentLine.Weight = dropDownLineWeight.Weight;
            dropDownChooseStyle.OnObjectChanged();

            tbarLineStyle.Invalidate();
        }

        /// <summary>
        /// The sender and arguments may be null when called from handleNewButtonValue, so the
        /// colour is read from the drop-down instead.
        /// </summary>
        void LineColor_Picked(object sender, ColorChangeArgs e)
        {
            if (!suppressUpdateData)
                currentLine.Color = dropDownLineColor.Color;
            dropDownChooseStyle.OnObjectChanged();

            tbarLineStyle.Invalidate();
        }
        
        #endregion

        #endregion
    }
}
