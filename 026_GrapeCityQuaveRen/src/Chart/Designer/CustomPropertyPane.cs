/*
 * Shows one chart property value inside a titled gradient panel, with an editor control that fills
 * the panel. The last Init overload called decides where the value is read and written: a
 * CustomProperties entry by key, a reflected property on a holder object, or a locally stored
 * value. A use-default check box appears only for the CustomProperties case. It switches the value
 * between null and a custom value, seeding it from a template when the editor holds nothing, and a
 * drill-down label raises DrillDown. The file also holds Win32 message constants and user32
 * imports, which FlatComboBox and FlatTextBox use to paint flat borders on the window DC after the
 * base control paints.
 */
using GrapeCity.QuaveRen.Chart.Designer.PropertyEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class CustomPropertyPane : UserControl
	{
		/// <summary>
		/// Hosts the check box, the drill-down label and the one attached editor; its title comes
		/// from the property name.
		/// </summary>
		private YaPanel panelControl;
		private System.Windows.Forms.CheckBox checkBoxUseDefault;
		private System.Windows.Forms.Label labelDrillDown;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Seeds the value when the user leaves the default and the editor shows null; a non-null
		/// template also keeps the pane enabled when no custom value exists.
		/// </summary>
		private object newObjectTemplate;
		private object propertyHolderObject;
		private PropertyInfo propertyInfo;
		private CustomProperties customProperties;
		/// <summary>
		/// Used together with customProperties; DisplayedObjectValue takes this path only when both
		/// are non-null.
		/// </summary>
		private KeyValuePair propertyKey;
		private object objectValue;
		private Control attachedControl;
		/// <summary>
		/// True while internalInit sets the check box, so the CheckedChanged handler ignores that
		/// change and does not write the value back.
		/// </summary>
		private bool isSelectionChanging = false;
		private bool isDrillDownAvailable;

		public CustomPropertyPane()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			LocalizeComponent();
		}

		private void LocalizeComponent()
		{
			this.checkBoxUseDefault.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.CustomPropertyPane_checkBoxUseDefaultText;
			this.labelDrillDown.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.CustomPropertyPane_labelDrillDownText;
			this.panelControl.Text = GrapeCity.QuaveRen.Chart.Globalization.strings.CustomPropertyPane_panelControlText;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPropertyPane));
			this.panelControl = new YaPanel();
			this.checkBoxUseDefault = new System.Windows.Forms.CheckBox();
			this.labelDrillDown = new System.Windows.Forms.Label();
			this.panelControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelControl
			// 
			this.panelControl.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelControl.BorderWidth = 1;
			this.panelControl.Controls.Add(this.checkBoxUseDefault);
			this.panelControl.Controls.Add(this.labelDrillDown);
			resources.ApplyResources(this.panelControl, "panelControl");
			this.panelControl.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.panelControl.Expandable = false;
			this.panelControl.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelControl.Name = "panelControl";
			this.panelControl.PanelState = PanelState.Expanded;
			this.panelControl.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelControl.TabStop = false;
			this.panelControl.TitleColor = System.Drawing.Color.White;
			this.panelControl.TitleFont = new System.Drawing.Font("Tahoma", 8F);
			// 
			// checkBoxUseDefault
			// 
			resources.ApplyResources(this.checkBoxUseDefault, "checkBoxUseDefault");
			this.checkBoxUseDefault.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxUseDefault.Checked = true;
			this.checkBoxUseDefault.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxUseDefault.ForeColor = System.Drawing.Color.White;
			this.checkBoxUseDefault.Name = "checkBoxUseDefault";
			this.checkBoxUseDefault.UseVisualStyleBackColor = false;
			this.checkBoxUseDefault.CheckedChanged += new System.EventHandler(this.checkBoxUseDefault_CheckedChanged);
			// 
			// labelDrillDown
			// 
			resources.ApplyResources(this.labelDrillDown, "labelDrillDown");
			this.labelDrillDown.BackColor = System.Drawing.Color.Transparent;
			this.labelDrillDown.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelDrillDown.ForeColor = System.Drawing.Color.LightCyan;
			this.labelDrillDown.Name = "labelDrillDown";
			this.labelDrillDown.Click += new System.EventHandler(this.labelDrillDown_Click);
			// 
			// CustomPropertyPane
			// 
			this.Controls.Add(this.panelControl);
			this.Name = "CustomPropertyPane";
			resources.ApplyResources(this, "$this");
			this.panelControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public event PropertyPaneDrillDownEventHandler DrillDown;

		/// <summary>
		/// The setter updates the label at once: it is visible only when drill-down is available
		/// and the check box is unchecked, meaning a custom value is in use.
		/// </summary>
		public bool DrillDownAvailable
		{
			set
			{
				isDrillDownAvailable = value;
				labelDrillDown.Visible = isDrillDownAvailable && !checkBoxUseDefault.Checked;
			}
			get { return isDrillDownAvailable; }
		}

		/// <summary>
		/// newObjectTemplate is stored before the argument checks, so it stays set even when one of
		/// them throws.
		/// </summary>
		public void Init(object newObjectTemplate, Control control, object propertyHolderObject, PropertyInfo propertyInfo)
		{
			this.newObjectTemplate = newObjectTemplate;

			if (control == null) throw new ArgumentNullException("control");
			if (propertyHolderObject == null) throw new ArgumentNullException("propertyHolderObject");
			if (propertyInfo == null) throw new ArgumentNullException("propertyInfo");

			// Clearing these is required because DisplayedObjectValue checks the CustomProperties
			// path first; values left over from an earlier Init would otherwise win over the
			// reflected property.
			customProperties = null;
			propertyKey = null;

			this.propertyHolderObject = propertyHolderObject;
			this.propertyInfo = propertyInfo;
			this.objectValue = null;

			internalInit(propertyInfo.Name, control, DisplayedObjectValue);
		}

		/// <summary>
		/// This is the only overload that leaves customProperties set, so only here does
		/// internalInit show the use-default check box.
		/// </summary>
		public void Init(object newObjectTemplate, Control control, CustomProperties customProperties, KeyValuePair propertyKey)
		{
			this.newObjectTemplate = newObjectTemplate;

			if (control == null) throw new ArgumentNullException("control");
			if (customProperties == null) throw new ArgumentNullException("customProperties");
			if (propertyKey == null) throw new ArgumentNullException("propertyKey");

			this.customProperties = customProperties;
			this.propertyKey = propertyKey;
			propertyHolderObject = null;
			propertyInfo = null;
			objectValue = null;

			internalInit(propertyKey.Key, control, DisplayedObjectValue);
		}

		/// <summary>
		/// There is no template here, so the pane starts enabled only if the editor keeps the given
		/// value as non-null; objectTypeName becomes the title.
		/// </summary>
		public void Init(Control control, object objectValue, string objectTypeName)
		{
			newObjectTemplate = null;

			if (control == null) throw new ArgumentNullException("control");
			if (objectValue == null) throw new ArgumentNullException("objectValue");

			customProperties = null;
			propertyKey = null;
			propertyHolderObject = null;
			propertyInfo = null;
			this.objectValue = objectValue;

			internalInit(objectTypeName, control, DisplayedObjectValue);
		}
		public void Init(string propertyName, System.Windows.Forms.Control control)
		{
		}

		/// <summary>
		/// The back end is chosen in a fixed order: CustomProperties entry, then reflected
		/// property, then the local field. Writing null is how the check box restores the default.
		/// </summary>
		public object DisplayedObjectValue
		{
			set
			{
				if (customProperties != null && propertyKey != null)
				{
					customProperties[propertyKey.Key] = value;
				}
				else if (propertyInfo != null && propertyHolderObject != null)
				{
					propertyInfo.SetValue(propertyHolderObject, value, null);
				}
				else
				{
					objectValue = value;
				}
			}
			get
			{
				if (customProperties != null && propertyKey != null)
				{
					return customProperties[propertyKey.Key];
				}
				else if (propertyInfo != null && propertyHolderObject != null)
				{
					return propertyInfo.GetValue(propertyHolderObject, null);
				}
				else
				{
					return objectValue;
				}
			}
		}

		/// <summary>
		/// A value counts as custom when the editor still reports a non-null DisplayedObject after
		/// assignment. Example: null given, so useCustomValue is false; the box is checked, the
		/// label hidden, and the pane is disabled and collapsed unless a template exists.
		/// </summary>
		private void internalInit(string propertyName, Control control, object displayedObject)
		{
			isSelectionChanging = true;

			attachedControl = control;

			panelControl.Text = UiUtil.GetTitleFromName(propertyName);

			IPropertyEditor ipe = control as IPropertyEditor;
			bool useCustomValue = false;
			if (ipe != null)
			{
				ipe.DisplayedObject = displayedObject;
				useCustomValue = ipe.DisplayedObject != null;
			}

			checkBoxUseDefault.Visible = customProperties != null;
			checkBoxUseDefault.Checked = !useCustomValue;

			labelDrillDown.Visible = isDrillDownAvailable && useCustomValue;
			Enabled = useCustomValue || (newObjectTemplate != null);

			// suspend layout because the control being updated can contain inner ctrls with docking/anchoring
			panelControl.SuspendLayout();

			//Initialize attached control
			foreach (Control ctrl in panelControl.Controls)
			{
				// Keeps the two fixed children and removes the previously attached editor, so the
				// panel hosts one editor at a time.
				if (ctrl != checkBoxUseDefault && ctrl != labelDrillDown)
					panelControl.Controls.Remove(ctrl);
			}
			// Height is the panel chrome (panel height minus its display area) plus the editor
			// height plus dock padding. Example: panel 100, display area 80, editor 50, padding 2
			// and 2 gives 74.
			this.Height = panelControl.Height - panelControl.DisplayRectangle.Height + control.Height + DockPadding.Top + DockPadding.Bottom;
			if (control != null)
			{
				panelControl.Controls.Add(control);
				control.Dock = DockStyle.Fill;
			}

			// Set the state
			PanelState ps = Enabled ? PanelState.Expanded : PanelState.Collapsed;
			// On a state change, height is recomputed from the panel's own height after the
			// change, so a collapsed pane shrinks to the collapsed panel.
			if (panelControl.PanelState != ps)
			{
				SuspendLayout();
				panelControl.PanelState = ps;
				this.Height = panelControl.Height + DockPadding.Top + DockPadding.Bottom;
				ResumeLayout(true);
			}
			panelControl.ResumeLayout(true);

			isSelectionChanging = false;
		}

		/// <summary>
		/// Unchecking switches to a custom value: the editor's current object is kept, or else a
		/// template (an Item is cloned so the template itself is not shared). It is written through
		/// DisplayedObjectValue. If no editor is attached, null is written.
		/// </summary>
		private void checkBoxUseDefault_CheckedChanged(object sender, EventArgs e)
		{
			if (isSelectionChanging) return;

			bool useCustomValue = !((CheckBox)sender).Checked;
			object oldDisplayedObject = DisplayedObjectValue;

			//Update property value
			if (useCustomValue)
			{
				object displayedObject = null;
				IPropertyEditor ipe = attachedControl as IPropertyEditor;
				if (ipe != null)
				{
					displayedObject = ipe.DisplayedObject;
					if (displayedObject == null)
					{
						displayedObject = (newObjectTemplate is Item) ? ((Item)newObjectTemplate).Clone() : newObjectTemplate;
						ipe.DisplayedObject = displayedObject;
					}
				}
				DisplayedObjectValue = displayedObject;
			}
			else if (oldDisplayedObject != null)
			{
				// Checking restores the default by writing null, but only when a value is present.
				DisplayedObjectValue = null;
			}

			// The editor accepts input only while a custom value is in use.
			attachedControl.Enabled = useCustomValue;

			labelDrillDown.Visible = isDrillDownAvailable && useCustomValue;
		}

		/// <summary>
		/// Raises DrillDown with this pane only when there are subscribers and drill-down is
		/// available.
		/// </summary>
		private void labelDrillDown_Click(object sender, EventArgs e)
		{
			if (DrillDown != null && DrillDownAvailable)
			{
				DrillDown(this);
			}
		}
	}

	/// <summary>
	/// Window message ids and user32 imports let the flat controls draw on the whole window DC,
	/// including the non-client border; the private constructor prevents instances.
	/// </summary>
	internal class Win
	{
		public const int WM_ERASEBKGND = 0x14;
		public const int WM_PAINT = 0xF;
		public const int WM_NC_PAINT = 0x85;
		public const int WM_PRINTCLIENT = 792;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_MOUSELEAVE = 0x02A3;

		[System.Runtime.InteropServices.DllImport("user32.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "SendMessageA", ExactSpelling = false, SetLastError = true)]
		public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

		[System.Runtime.InteropServices.DllImport("user32")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[System.Runtime.InteropServices.DllImport("user32")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		private Win()
		{
		}
	}

	[System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.ComboBox))]
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class FlatComboBox : ComboBox
	{
		private bool isHovering;
		/// <summary>
		/// Shared by all instances and computed once from the DPI of the first Graphics painted.
		/// </summary>
		private static int dropDownWidth = -1;

		public FlatComboBox()
		{
			SetStyle(ControlStyles.DoubleBuffer, true);
		}

		protected override void OnSelectedValueChanged(EventArgs e)
		{
			base.OnSelectedValueChanged(e);
			Invalidate();
		}

		/// <summary>
		/// Simple style is left to the base class. For non-client paint, the background is erased
		/// and the flat border drawn without calling base, and 1 is returned. For client paint,
		/// base draws first and then the overlay is drawn. The DC is released after every message.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (this.DropDownStyle == ComboBoxStyle.Simple)
			{
				base.WndProc(ref m);
				return;
			}
			IntPtr DC = Win.GetWindowDC(this.Handle);
			Graphics g = Graphics.FromHdc(DC);

			switch (m.Msg)
			{
				case Win.WM_NC_PAINT:
					Win.SendMessage(this.Handle, Win.WM_ERASEBKGND, DC, IntPtr.Zero);
					PaintFlatControlBorder(this, g);
					m.Result = new IntPtr(1);
					break;
				case Win.WM_PAINT:
					base.WndProc(ref m);

					// A 2-pixel rectangle in the back colour covers the inner edge of the native
					// border.
					using (Pen pen = new Pen(this.Enabled ? this.BackColor : SystemColors.Control, 2))
						g.DrawRectangle(pen, new Rectangle(2, 2, this.Width - 3, this.Height - 3));
					PaintFlatDropDown(this, g, isHovering);
					PaintFlatControlBorder(this, g);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
			g.Dispose();
			Win.ReleaseDC(m.HWnd, DC);
		}

		private void PaintFlatControlBorder(Control ctrl, Graphics g)
		{
			Rectangle rect = new Rectangle(0, 0, ctrl.Width, ctrl.Height);
			// The highlight colour is used only when the control is both focused and enabled.
			if (!ctrl.Focused || !ctrl.Enabled)
			{ //regular border
				ControlPaint.DrawBorder(g, rect, OfficeColors.NormalStartColor, ButtonBorderStyle.Solid);
			}
			else
			{ //highlighted border
				ControlPaint.DrawBorder(g, rect, OfficeColors.BorderColor, ButtonBorderStyle.Solid);
			}
		}

		public static void PaintFlatDropDown(Control ctrl, Graphics g, bool isHot)
		{
			if (dropDownWidth < 0)
				dropDownWidth = 1 + (int)(g.DpiX / 96f * 18);

			// The button fills the rightmost dropDownWidth pixels at full height.
			Rectangle rect = new Rectangle(ctrl.Width - dropDownWidth, 0, dropDownWidth, ctrl.Height);

			DrawBackground(g,
				ctrl.Enabled ? (isHot ? new ColorUtil.GradientColors(OfficeColors.HotStartColor, OfficeColors.HotEndColor) : new ColorUtil.GradientColors(OfficeColors.NormalStartColor, OfficeColors.NormalEndColor))
				: new ColorUtil.GradientColors(SystemColors.ControlLight),
				rect);

			Rectangle arrowRect = Rectangle.Inflate(rect, -2, 0);
			DrawArrow(g, arrowRect, ctrl.Enabled);
		}

		private static void DrawBackground(Graphics g, ColorUtil.GradientColors colors, Rectangle rect)
		{
			// Skips empty rectangles, since a gradient brush cannot be built on one.
			if (rect.Width <= 0 || rect.Height <= 0) return;

			System.Drawing.Brush brush;
			// When both colours are equal, as in the single disabled colour, a solid brush is
			// used.
			if (colors.Start != colors.End)
				brush = new LinearGradientBrush(rect, colors.Start, colors.End, LinearGradientMode.Vertical);
			else
				brush = new SolidBrush(colors.Start);
			using (brush)
				g.FillRectangle(brush, rect);
		}

		private static void DrawArrow(Graphics g, Rectangle rect, bool enabled)
		{
			// Arrow width is the rect width minus 6, made odd so the tip lands on a whole pixel.
			// Example: width 16 gives 10, then 11; the tip is 5 pixels right of p1 and 6 pixels
			// below it.
			int width = rect.Width - 6;
			if (width % 2 == 0)
				width++;

			Point p1 = new Point(rect.X + 3, rect.Y + rect.Height / 2 - 2);
			using (Brush brush = new SolidBrush(enabled ? SystemColors.ControlText : SystemColors.ControlDark))
				g.FillPolygon(brush, new Point[] {
					p1,
					new Point(p1.X + width, p1.Y),
					new Point(p1.X + (width - 1) / 2, p1.Y + (width + 1) / 2)
				});
		}

		private bool isOverButton(int x, int y)
		{
			// Returns false until the first paint has set dropDownWidth; after that it tests the
			// point against the whole control bounds.
			if (dropDownWidth < 0)
				return false;
			Rectangle rect = new Rectangle(Point.Empty, this.Size);
			return rect.Contains(x, y);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			bool hover = isOverButton(e.X, e.Y);

			// Repaints only when the hover state flips, not on every mouse move.
			if (isHovering != hover)
			{
				isHovering = hover;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (isHovering)
			{
				isHovering = false;
				Invalidate();
			}
		}

	}
}

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    [System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
	internal class FlatTextBox : System.Windows.Forms.TextBox
	{
		#region Constructors

		public FlatTextBox()
		{
			SetStyle(ControlStyles.DoubleBuffer, true);

			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Hidden from the property grid, and the setter ignores the value, so the FixedSingle
		/// style set in the constructor stays.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public new System.Windows.Forms.BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set { }
		}
		#endregion

		#region Base Methods

		/// <summary>
		/// Unlike the combo box, base runs before the flat border on non-client paint, and the
		/// border is then drawn over it.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			IntPtr DC = Win.GetWindowDC(this.Handle);
			Graphics g = Graphics.FromHdc(DC);
			switch (m.Msg)
			{
				case Win.WM_NC_PAINT:
					base.WndProc(ref m);
					PaintFlatControlBorder(this, g);
					m.Result = new IntPtr(1);
					break;
				case Win.WM_PAINT:
					base.WndProc(ref m);

					// A 1-pixel rectangle in the back colour at offset 1 hides the native inner
					// edge before the flat border is drawn.
					using (Pen pen = new Pen(this.Enabled ? this.BackColor : SystemColors.Control))
						g.DrawRectangle(pen, new Rectangle(1, 1, this.Width - 3, this.Height - 3));
					PaintFlatControlBorder(this, g);
					break;
				default:
					base.WndProc(ref m);
					break;
			}
			g.Dispose();
			Win.ReleaseDC(m.HWnd, DC);
		}

		private void PaintFlatControlBorder(Control ctrl, Graphics g)
		{
			Rectangle rect = new Rectangle(Point.Empty, ctrl.Size);
			ControlPaint.DrawBorder(g, rect, ctrl.Focused && ctrl.Enabled ? OfficeColors.BorderColor : OfficeColors.NormalStartColor, ButtonBorderStyle.Solid);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}
		#endregion
	}
}
