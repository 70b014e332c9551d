/*
 * A user control that edits a Graphics.Line through a toolstrip with a line style combo, a weight
 * combo, a colour dropdown and a style template dropdown. AttachObject stores the line and pushes
 * its values into the controls, with suppressUpdateData set so that the handlers this triggers do
 * not write back into the line. Each handler writes one property to currentLine unless suppressed,
 * then calls dropDownChooseStyle.OnObjectChanged and invalidates the toolbar. Choosing a template
 * copies its style, weight and colour into currentLine. The line is held by reference, so edits
 * change the attached object itself.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer
{	
	internal partial class ToolBarLineStyle : UserControl, IDisplayedObjectEditor
	{
    private ChooseLineStyleToolBtn dropDownLineStyle;
    private ChooseLineWeightToolBtn dropDownLineWeight;
    private System.Windows.Forms.ToolStripSeparator tb1Sep1;
    private System.Windows.Forms.ToolStripSeparator tb1Sep2;
    private System.Windows.Forms.ToolStripSeparator tb1Sep3;
    private System.Windows.Forms.ToolStripSeparator tb1Sep4;
    private System.Windows.Forms.ToolStrip tbarLineStyle;
    private System.Windows.Forms.ToolStripDropDownButton chooseStyleDropDownButton;
    private System.Windows.Forms.ToolStripDropDownButton lineColorDropDownButton;
    private Label labelStyle;
    private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();
    private ChooseColorToolBtn dropDownLineColor = new ChooseColorToolBtn();
    private Graphics.Line currentLine = new Graphics.Line();
    /// <summary>
    /// While true, the change handlers still refresh the controls but do not write to currentLine.
    /// </summary>
    private bool suppressUpdateData = false;

    public ToolBarLineStyle() : this(false) { }
    public ToolBarLineStyle(bool isStyleAvailable)
    {
      InitializeComponent();
      LocalizeComponent();
      tbarLineStyle.Renderer = new VisualStudioToolStripExtender.VsToolStripRenderer();
      dropDownChooseStyle.StyleChanged += new ObjectValueChangedEventHandler(chooseStyle_StyleChanged);
      chooseStyleDropDownButton.DropDown = dropDownChooseStyle;
      lineColorDropDownButton.DropDown = dropDownLineColor;
      // The colour is applied when its dropdown closes, not when a colour is picked.
      lineColorDropDownButton.DropDownClosed += new EventHandler(LineColor_Picked);
      ImageList chooseStyleButtonImages = new ImageList();
      chooseStyleButtonImages.ImageSize = new Size(1, 16);
      tbarLineStyle.ImageList = chooseStyleButtonImages;
      // Only true changes visibility; false leaves the resource defaults in place.
      if (isStyleAvailable)
      {
        IsStyleAvailable = true;
      }
    }

    private void LocalizeComponent()
    {
      this.chooseStyleDropDownButton.Text = strings.ToolBarLineStyle_chooseStyleText;
      this.chooseStyleDropDownButton.ToolTipText = strings.ToolBarLineStyle_chooseStyleToolTipText;
      this.labelStyle.Text = strings.ToolBarLineStyle_labelStyleText;
      this.lineColorDropDownButton.Text = strings.ToolBarLineStyle_tbLineColorText;
      this.lineColorDropDownButton.ToolTipText = strings.ToolBarLineStyle_tbLineColorToolTipText;
      this.dropDownLineStyle.Text = strings.ToolBarLineStyle_tbLineStyleText;
      this.dropDownLineStyle.ToolTipText = strings.ToolBarLineStyle_tbLineStyleToolTipText;
      this.dropDownLineWeight.Text = strings.ToolBarLineStyle_tbLineWeightText;
      this.dropDownLineWeight.ToolTipText = strings.ToolBarLineStyle_tbLineWeightToolTipText;
    }

    public bool IsStyleAvailable
    {
      get { return chooseStyleDropDownButton.Visible; }
      // The label and the button always share one visibility, and the getter reads only the
      // button.
      set { chooseStyleDropDownButton.Visible = labelStyle.Visible = value; }		
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public object DisplayedObject
    {
      get { return currentLine; }
      // A value that is not a Line becomes null, which detaches the line and disables the toolbar.
      set { AttachObject(value as Graphics.Line); }
    }

    public void AttachObject(Graphics.Line line)
    {
      // Suppression covers redisplayObject, so loading values into the controls cannot overwrite
      // the line with them.
      suppressUpdateData = true;
      currentLine = line;
      // With no line the toolbar is disabled, and the rest of this method is skipped.
      tbarLineStyle.Enabled = currentLine != null;
      if (currentLine != null)
      {
        dropDownChooseStyle.ObjectType = line.GetType();
        dropDownChooseStyle.ObjectValue = currentLine;
        redisplayObject();
        dropDownChooseStyle.OnObjectChanged();
      }
      tbarLineStyle.Invalidate();
      suppressUpdateData = false;
    }

    private void redisplayObject()
    {
      dropDownLineStyle.LineStyle = currentLine.Style;
      dropDownLineWeight.Weight = currentLine.Weight;
      dropDownLineColor.Color = currentLine.Color;
      // Calling each handler directly recomputes the state that depends on it, such as enabling
      // weight and colour only for a visible style, and notifies the template picker from the
      // loaded values.
      foreach (ToolStripItem button in new ToolStripItem[] 
      {
        dropDownLineStyle, 
        dropDownLineWeight, 
        lineColorDropDownButton
      })
        handleNewButtonValue(button);
    }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void chooseStyle_StyleChanged(object sender, object templateObject)
    {
      // Only events from this control's own template dropdown are applied.
      if (sender == dropDownChooseStyle)
        copyStyleFrom(templateObject as Graphics.Line);
    }

    private void handleNewButtonValue(ToolStripItem button)
    {
      if (button == dropDownLineStyle)
        dropDownLineStyle_SelectedIndexChanged(null, null);
      else if (button == dropDownLineWeight)
        dropDownLineWeight_SelectedIndexChanged(null, null);
      else if (button == lineColorDropDownButton)
        LineColor_Picked(null, null);
    }

    /// <summary>
    /// currentLine must be non-null. A null template skips the copy but still redisplays, and the
    /// redisplay is not suppressed, so the handlers write the current values back and notify.
    /// </summary>
    private void copyStyleFrom(Graphics.Line line)
    {
      if (line != null)
      {
        currentLine.Style = line.Style;
        currentLine.Weight = line.Weight;
        currentLine.Color = line.Color;
      }
      redisplayObject();
      tbarLineStyle.Invalidate(true);
    }

    private void dropDownLineStyle_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Weight and colour mean nothing for LineStyle.None, so choosing None disables both.
      dropDownLineWeight.Enabled = lineColorDropDownButton.Enabled = 
        dropDownLineStyle.LineStyle != Graphics.LineStyle.None;
      // The weight combo previews its weights using the dash pattern of the chosen style.
      dropDownLineWeight.GdiDashStyle = dropDownLineStyle.GdiDashStyle;
      tbarLineStyle.Invalidate();
      if (!suppressUpdateData)
        currentLine.Style = dropDownLineStyle.LineStyle;

      // The notification and repaint happen even while suppressed, so the template picker tracks
      // what is shown.
      dropDownChooseStyle.OnObjectChanged();
      tbarLineStyle.Invalidate();
    }

    private void dropDownLineWeight_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!suppressUpdateData)
        currentLine.Weight = dropDownLineWeight.Weight;

      dropDownChooseStyle.OnObjectChanged();
      tbarLineStyle.Invalidate();
    }

    /// <summary>
    /// This also runs on a close with no new pick and then rewrites the unchanged colour.
    /// </summary>
    private void LineColor_Picked(object sender, EventArgs e)
    {
      if (!suppressUpdateData)
        currentLine.Color = dropDownLineColor.Color;

      dropDownChooseStyle.OnObjectChanged();
      tbarLineStyle.Invalidate();
    }
  }
}
