/*
 * A toolbar that edits a Line's style, weight and color, plus an optional picker that copies all
 * three from a template line. AttachObject stores the line, enables the strip only for a non-null
 * line and loads its values into the three buttons. It holds suppressUpdateData true during that
 * load, so the change handlers that redisplayObject calls directly refresh enabled states and the
 * picker preview without writing anything back. Outside a load, each handler writes its button's
 * value into the current line and then calls OnObjectChanged on the picker. Choosing a template in
 * the picker goes through copyStyleFrom, which sets all three properties and then redisplays.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using Strings = GrapeCity.QuaveRen.Chart.Win.Globalization.strings;
namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
internal class ToolBarLineStyle : UserControl, IDisplayedObjectEditor
{
	private ChooseLineStyleToolBtn dropDownLineStyle;

	private ChooseLineWeightToolBtn dropDownLineWeight;

	private ToolStripSeparator tb1Sep1;

	private ToolStripSeparator tb1Sep2;

	private ToolStripSeparator tb1Sep3;

	private ToolStripSeparator tb1Sep4;

	private ToolStrip tbarLineStyle;

	private ToolStripDropDownButton chooseStyleDropDownButton;

	private ToolStripDropDownButton lineColorDropDownButton;

	private Container components;

	private Label labelStyle;

	/// <summary>
	/// True only while AttachObject runs; it makes the value handlers update the display but skip
	/// writing into currentLine.
	/// </summary>
	private bool suppressUpdateData = false;

	public ToolBarLineStyle()
		: this(isStyleAvailable: false)
	{
	}

	private StylePickerToolBtn dropDownChooseStyle = new StylePickerToolBtn();

	private ChooseColorToolBtn dropDownLineColor = new ChooseColorToolBtn();

	/// <summary>
	/// Until AttachObject is called, the handlers write into this placeholder Line.
	/// </summary>
	private Line currentLine = new Line();

	public ToolBarLineStyle(bool isStyleAvailable)
	{
		InitializeComponent();
		LocalizeComponent();
		tbarLineStyle.Renderer = new ToolBarRenderer();
		dropDownChooseStyle.StyleChanged += chooseStyle_StyleChanged;
		((ToolStripDropDownItem)chooseStyleDropDownButton).DropDown = dropDownChooseStyle;
		dropDownLineColor.Control.Picked += LineColor_Picked;
		((ToolStripDropDownItem)lineColorDropDownButton).DropDown = dropDownLineColor;
		ImageList imageList = new ImageList();
		imageList.ImageSize = new Size(1, 16);
		tbarLineStyle.ImageList = imageList;
		// The parameterless constructor passes false, which leaves the style button and its label
		// as the resources set them.
		if (isStyleAvailable)
		{
			IsStyleAvailable = true;
		}
	}

	private void LocalizeComponent()
	{
		((ToolStripItem)chooseStyleDropDownButton).ToolTipText = Strings.byb;
		((ToolStripItem)chooseStyleDropDownButton).Font = DefaultFontFactory.DefaultWinFormsFont;
		((Control)labelStyle).Font = DefaultFontFactory.DefaultWinFormsFont;
		((Control)labelStyle).Text = Strings.byc;
		((ToolStripItem)lineColorDropDownButton).Text = Strings.byd;
		((ToolStripItem)lineColorDropDownButton).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)lineColorDropDownButton).ToolTipText = Strings.bye;
		((ToolStripItem)dropDownLineStyle).Text = Strings.byf;
		((ToolStripItem)dropDownLineStyle).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)dropDownLineStyle).ToolTipText = Strings.byg;
		((ToolStripItem)dropDownLineStyle).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)dropDownLineWeight).Text = Strings.byh;
		((ToolStripItem)dropDownLineWeight).Font = DefaultFontFactory.DefaultWinFormsFont;
		((ToolStripItem)dropDownLineWeight).ToolTipText = Strings.byi;
		((ToolStripItem)dropDownLineWeight).Font = DefaultFontFactory.DefaultWinFormsFont;
	}

	public bool IsStyleAvailable
	{
		get
		{
			return ((ToolStripItem)chooseStyleDropDownButton).Visible;
		}
		set
		{
			((ToolStripItem)chooseStyleDropDownButton).Visible = (((Control)labelStyle).Visible = value);
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public object DisplayedObject
	{
		get
		{
			return currentLine;
		}
		set
		{
			// A non-null object clears the style button's caption before the line is attached.
			if (value != null)
			{
				((ToolStripItem)chooseStyleDropDownButton).Text = string.Empty;
			}
			AttachObject(value as Line);
		}
	}

	public void AttachObject(Line line)
	{
		suppressUpdateData = true;
		currentLine = line;
		((Control)tbarLineStyle).Enabled = currentLine != null;
		if (currentLine != null)
		{
			dropDownChooseStyle.ObjectType = line.GetType();
			dropDownChooseStyle.ObjectValue = currentLine;
			redisplayObject();
			dropDownChooseStyle.OnObjectChanged();
		}
		((Control)tbarLineStyle).Invalidate();
		suppressUpdateData = false;
	}

	private void redisplayObject()
	{
		dropDownLineStyle.LineStyle = currentLine.Style;
		dropDownLineWeight.Weight = currentLine.Weight;
		dropDownLineColor.Color = currentLine.Color;
		// Each handler is run directly, so enabled states, the weight preview and the picker are
		// refreshed whether or not setting a value raised the button's own event.
		ToolStripItem[] array = new ToolStripItem[3] { dropDownLineStyle, dropDownLineWeight, lineColorDropDownButton };
		foreach (ToolStripItem button in array)
		{
			handleNewButtonValue(button);
		}
	}

	private void copyStyleFrom(Line line)
	{
		// A null template leaves the line unchanged but still refreshes the buttons.
		if (line != null)
		{
			currentLine.Style = line.Style;
			currentLine.Weight = line.Weight;
			currentLine.Color = line.Color;
		}
		// Because suppressUpdateData is false here, the handlers called by redisplayObject write
		// the copied values into currentLine a second time.
		redisplayObject();
		((Control)tbarLineStyle).Invalidate(invalidateChildren: true);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ToolBarLineStyle));
		tbarLineStyle = new ToolStrip();
		chooseStyleDropDownButton = new ToolStripDropDownButton();
		tb1Sep1 = new ToolStripSeparator();
		dropDownLineStyle = new ChooseLineStyleToolBtn();
		tb1Sep2 = new ToolStripSeparator();
		dropDownLineWeight = new ChooseLineWeightToolBtn();
		tb1Sep3 = new ToolStripSeparator();
		lineColorDropDownButton = new ToolStripDropDownButton();
		tb1Sep4 = new ToolStripSeparator();
		labelStyle = new Label();
		((Control)tbarLineStyle).SuspendLayout();
		((Control)this).SuspendLayout();
		componentResourceManager.ApplyResources(tbarLineStyle, ResourceKeys.atk(60063));
		tbarLineStyle.Items.AddRange(new ToolStripItem[8]
		{
			chooseStyleDropDownButton,
			tb1Sep1,
			dropDownLineStyle,
			tb1Sep2,
			dropDownLineWeight,
			tb1Sep3,
			lineColorDropDownButton,
			tb1Sep4
		});
		((Control)tbarLineStyle).Name = ResourceKeys.atk(60063);
		componentResourceManager.ApplyResources(chooseStyleDropDownButton, ResourceKeys.atk(60018));
		((ToolStripItem)chooseStyleDropDownButton).Name = ResourceKeys.atk(60018);
		((ToolStripItem)chooseStyleDropDownButton).Size = ScaleHelper.gc(((ToolStripItem)chooseStyleDropDownButton).Size);
		chooseStyleDropDownButton.ShowDropDownArrow = false;
		componentResourceManager.ApplyResources(tb1Sep1, ResourceKeys.atk(59992));
		((ToolStripItem)tb1Sep1).Name = ResourceKeys.atk(59992);
		dropDownLineStyle.DropDownStyle = ComboBoxStyle.DropDownList;
		dropDownLineStyle.LineStyle = LineStyle.None;
		((ToolStripItem)dropDownLineStyle).Name = ResourceKeys.atk(59948);
		componentResourceManager.ApplyResources(dropDownLineStyle, ResourceKeys.atk(59948));
		dropDownLineStyle.SelectedIndexChanged += new EventHandler(dropDownLineStyle_SelectedIndexChanged);
		((ToolStripItem)dropDownLineStyle).Size = ScaleHelper.gc(((ToolStripItem)dropDownLineStyle).Size);
		componentResourceManager.ApplyResources(tb1Sep2, ResourceKeys.atk(59954));
		((ToolStripItem)tb1Sep2).Name = ResourceKeys.atk(59954);
		componentResourceManager.ApplyResources(dropDownLineWeight, ResourceKeys.atk(59922));
		dropDownLineWeight.DropDownStyle = ComboBoxStyle.DropDownList;
		dropDownLineWeight.DropDownWidth = 70;
		dropDownLineWeight.GdiDashStyle = DashStyle.Solid;
		((ToolStripItem)dropDownLineWeight).Name = ResourceKeys.atk(59922);
		dropDownLineWeight.SelectedIndexChanged += new EventHandler(dropDownLineWeight_SelectedIndexChanged);
		((ToolStripItem)dropDownLineWeight).Size = ScaleHelper.gc(((ToolStripItem)dropDownLineWeight).Size);
		((ToolStripItem)tb1Sep3).Name = ResourceKeys.atk(60897);
		componentResourceManager.ApplyResources(tb1Sep3, ResourceKeys.atk(60897));
		componentResourceManager.ApplyResources(lineColorDropDownButton, ResourceKeys.atk(60878));
		((ToolStripItem)lineColorDropDownButton).Name = ResourceKeys.atk(60878);
		((ToolStripItem)tb1Sep4).Name = ResourceKeys.atk(60886);
		componentResourceManager.ApplyResources(tb1Sep4, ResourceKeys.atk(60886));
		componentResourceManager.ApplyResources(labelStyle, ResourceKeys.atk(60851));
		((Control)labelStyle).Name = ResourceKeys.atk(60851);
		((Control)this).Controls.Add((Control)(object)tbarLineStyle);
		((Control)this).Controls.Add((Control)(object)labelStyle);
		((Control)this).Name = ResourceKeys.atk(60814);
		componentResourceManager.ApplyResources(this, ResourceKeys.atk(60780));
		((ContainerControl)this).AutoScaleMode = AutoScaleMode.Dpi;
		((Control)tbarLineStyle).ResumeLayout(false);
		((Control)tbarLineStyle).PerformLayout();
		((Control)this).ResumeLayout(false);
		((Control)this).PerformLayout();
	}

	private void chooseStyle_StyleChanged(object sender, object templateObject)
	{
		// Only events from this toolbar's own picker are applied.
		if (sender == dropDownChooseStyle)
		{
			copyStyleFrom(templateObject as Line);
		}
	}

	private void handleNewButtonValue(ToolStripItem button)
	{
		if (button == dropDownLineStyle)
		{
			dropDownLineStyle_SelectedIndexChanged(null, null);
		}
		else if (button == dropDownLineWeight)
		{
			dropDownLineWeight_SelectedIndexChanged(null, null);
		}
		else if (button == lineColorDropDownButton)
		{
			LineColor_Picked(null, null);
		}
	}

	/// <summary>
	/// With style None, the weight and color buttons are disabled. For example, picking None greys
	/// out both, and picking any other style enables them again. The weight button takes the
	/// style's dash pattern, so its list previews lines drawn in that dash.
	/// </summary>
	private void dropDownLineStyle_SelectedIndexChanged(object sender, EventArgs e)
	{
		((ToolStripItem)dropDownLineWeight).Enabled = (((ToolStripItem)lineColorDropDownButton).Enabled = dropDownLineStyle.LineStyle != LineStyle.None);
		dropDownLineWeight.GdiDashStyle = dropDownLineStyle.GdiDashStyle;
		((Control)tbarLineStyle).Invalidate();
		if (!suppressUpdateData)
		{
			currentLine.Style = dropDownLineStyle.LineStyle;
		}
		dropDownChooseStyle.OnObjectChanged();
		((Control)tbarLineStyle).Invalidate();
	}

	private void dropDownLineWeight_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (!suppressUpdateData)
		{
			currentLine.Weight = dropDownLineWeight.Weight;
		}
		dropDownChooseStyle.OnObjectChanged();
		((Control)tbarLineStyle).Invalidate();
	}

	/// <summary>
	/// Also called with null arguments from handleNewButtonValue; the color is read from the
	/// drop-down, not from the event args.
	/// </summary>
	private void LineColor_Picked(object sender, ColorEventArgs e)
	{
		if (!suppressUpdateData)
		{
			currentLine.Color = dropDownLineColor.Color;
		}
		dropDownChooseStyle.OnObjectChanged();
		((Control)tbarLineStyle).Invalidate();
	}
}
