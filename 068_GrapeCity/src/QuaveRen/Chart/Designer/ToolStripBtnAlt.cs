/*
 * Provides toolbar items for a chart designer: four combo boxes for font name, font size, line
 * weight and line style, and three drop-downs for color, shadow weight and gradient type. The
 * combo boxes fill their lists only outside design time, and their value properties fall back to a
 * stored default or field when nothing is selected. The drop-downs each hold one
 * ToolStripControlHost wrapping a picker control and paint their own button face through
 * IToolBtnPainter.Draw. The shadow and gradient drop-downs pass themselves to a DropDownListBox
 * and implement IDropDownListPicker, whose Picked copies the list selection into ShadowWeight or
 * GradientType. Each combo box hands focus back to its Parent when its list closes.
 */
namespace GrapeCity.QuaveRen.Chart.Designer
{
	#region Using

	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Forms;

	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Globalization;

	#endregion

	#region FontName ToolStripItem

	// This class represent a ComboBox contol to be hostted in ToolStripControlHost
	internal class FontNameToolBtn : ToolStripComboBox
	{
		#region Parameters and initialization

		/// <summary>
		/// Fallback name returned by FontName while nothing is selected; it is the first entry of
		/// the installed font families.
		/// </summary>
		string defaultName = System.Drawing.FontFamily.Families.First().Name;
		/// <summary>
		/// At design time the constructor returns early, so the list stays empty there and FontName
		/// keeps returning defaultName.
		/// </summary>
		public FontNameToolBtn()
		{
			AutoSize = true;

            // Initialize only when running VS (not when in Designer)
            if (this.DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                DropDownStyle = ComboBoxStyle.DropDownList;
                return;
            }

		    // Items are plain family-name strings, so SelectedItem.ToString() in FontName yields
		    // the family name directly.
		    ComboBox.Items.AddRange(
		        FontFamily.Families
		            .Select(f => f.Name)
		            .ToArray()
		    );

            DropDownStyle = ComboBoxStyle.DropDownList;
		}

		#endregion

		#region Properties

		public string FontName
		{
			// Returns the selected family name, or defaultName while SelectedItem is null (design
			// time, or before any selection).
			get { return SelectedItem == null ? defaultName : SelectedItem.ToString(); }
			set { SelectedItem = value.ToString(); }
		}

		#endregion

		#region Add event handling

		protected override void OnDropDownClosed(EventArgs e)
		{
			// We need this because drop down gets focus and returns
			// it to our Chart designer control on close
			Parent.Focus();
		}

		#endregion
	}

	#endregion

	#region FontSize ToolStripItem

	// This class represent a ComboBox contol to be hostted in ToolStrip
	// and is optimized to work with font sizes
	internal class FontSizeToolBtn : ToolStripComboBox
	{
		#region Parameters and initialization

		/// <summary>
		/// Fallback returned by FontSize while nothing is selected.
		/// </summary>
		int defaultSize = 8;
		public FontSizeToolBtn()
		{
            // Fixed 40 x 20 size instead of auto-sizing, which is enough width for the two-digit
            // sizes listed below.
            AutoSize = false;
			Size = new Size(40, 20);

            // Initialize only when running VS (not when in Designer)
			if (this.DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime) 
			{
				DropDownStyle = ComboBoxStyle.DropDownList;
				return;
			}

			// Sizes are stored as strings, which is why FontSize parses SelectedItem and its
			// setter assigns value.ToString().
			ComboBox.Items.AddRange(
                new object[] {
                                 "8",  "9", "10", "11", "12", "14", "16", 
                                 "18", "20", "22", "24", "26", "28", "36", 
                                 "48", "72"
			    });

            DropDownStyle = ComboBoxStyle.DropDownList;
		}

		#endregion

		#region Properties

		public int FontSize
		{
			// Parses the selected string, for example "14" gives 14; with no selection it returns
			// defaultSize, which is 8.
			get { return SelectedItem == null ? defaultSize : int.Parse(SelectedItem.ToString()); }
			set { SelectedItem = value.ToString(); }
		}

		#endregion

		#region Add event handling

		protected override void OnDropDownClosed(EventArgs e)
		{
			// We need this because drop down gets focus and returns
			// it to our Chart designer control on close
			Parent.Focus();
		}

		#endregion
	}

	#endregion

    #region Chose Color ToolStripItem

    // This class represent a button that is optimized to work with colors
    // DropDown list shown is ColorPicker control
    // I use ToolStripDropDown to be able to give the look I need
    // Button has it's own painting because ToolBarButton style didn't 
    // provide the right means
    internal class ChooseColorToolBtn : ToolStripDropDown, IToolBtnPainter
    {
        #region Parameters and initialization

        /// <summary>
        /// Public field holding the current swatch color; colorPicker_Picked overwrites it and Draw
        /// fills the button face with it.
        /// </summary>
        public Color Color;

        ColorPicker control = new ColorPicker();
        public ChooseColorToolBtn()
        {
            // The host below copies this size, so the picker must be sized before the host is
            // created.
            control.Size = new Size(208, 228);
            control.Picked += new ColorPickedEventHandler(colorPicker_Picked);
            // The host is added hidden; Draw sets it visible, so the picker shows in the drop-down
            // only after the button has been painted once.
            Items.Add(
                new ToolStripControlHost(control)
                {
                    AutoSize = false,
                    Size = control.Size, 
                    Visible = false
                }
            );
        }

        #endregion

        #region Event handling

        // Select the new color programatically
        void colorPicker_Picked(object sender, ColorPickedEventArgs e)
        {
            Color = e.NewColor;
        }

        #endregion

        #region This control painting

        /// <summary>
        /// Paints a swatch inset 6 px left, 4 px top, 12 px right and 4 px bottom; for bounds 40 x
        /// 22 the swatch is 22 x 14 at offset (6, 4). When disabled, the helper's disabled overlay
        /// is drawn on top.
        /// </summary>
        void IToolBtnPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
        {
            ToolStripItem item0 = Items[0];
            item0.Visible = true;
            using (Brush brush = new SolidBrush(Color))
            {
                g.FillRectangle(brush, new Rectangle(bounds.X + 6, bounds.Y + 4, bounds.Width - 18, bounds.Height - 8));
            }
            if (!enabled)
                ToolBtnPaintHelper.DrawDisabled(g, bounds);
        }

        #endregion

        #region Properties

        internal ColorPicker Control
        {
            get { return control; }
        }

        #endregion
    }

	#endregion

	#region Chose Line Weight ToolStripItem

    internal sealed class ChooseLineWeightToolBtn : ToolStripComboBox
    {
        #region Parameters and initialization

        /// <summary>
        /// Upper limit of the weight list, also used to size the label column in ComboBox_DrawItem
        /// and to clamp ChooseLineStyleToolBtn.LineWeight.
        /// </summary>
        public const int MAX_WEIGHT = 7;
        private DashStyle gdiDashStyle;

        /// <summary>
        /// Weight returned while nothing is selected, and the value last assigned through the
        /// Weight setter.
        /// </summary>
        private int _weight = 1;

        public ChooseLineWeightToolBtn()
        {
			// Owner-draw mode makes ComboBox_DrawItem paint every row, including the edit portion.
			ComboBox.DrawMode = DrawMode.OwnerDrawFixed;

            // Initialize only when running VS (not when in Designer)
			if (!(this.DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime)) 
			{
				// Items are the ints 1 to 7, so item index i holds weight i + 1; Weight and
				// ComboBox_DrawItem both rely on that mapping.
				ComboBox.Items.AddRange(new object[]{1, 2, 3, 4, 5, 6, 7});
				SelectedIndex = 0;
			}

			ComboBox.DrawItem +=
				new System.Windows.Forms.DrawItemEventHandler(this.ComboBox_DrawItem);

			DropDownStyle = ComboBoxStyle.DropDownList;
        }

		/// <summary>
		/// Draws each row as a sample line of weight index + 1 in the current GdiDashStyle,
		/// followed by a right-aligned "N px" label.
		/// </summary>
		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle bounds = e.Bounds;
			Graphics g = e.Graphics;
			e.DrawBackground();
			if (e.Index >= 0)
			{
				// Width of the widest label ("7 px  -") is used for every row, so the sample lines
				// end at the same x and the labels line up.
				int textWidth = (int)g.MeasureString((MAX_WEIGHT).ToString() + " px  -", SystemInformation.MenuFont).Width;
				// Half the row height serves both as the left and right margin of the sample line
				// and as its vertical center.
				int top = bounds.Height / 2;
                string value = string.Concat((e.Index + 1).ToString(), " px");
                using (Pen pen = new Pen(SystemBrushes.ControlText,e.Index+1))
                {
                    pen.DashStyle = GdiDashStyle;
                    g.DrawLine(pen, bounds.Left + top, bounds.Top + top, bounds.Right - top - textWidth, bounds.Top + top);
                }
                g.DrawString(value, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Right - textWidth + 4, bounds.Top));

			    e.DrawFocusRectangle();
			}
			else
			{
                // A negative index means no item is being drawn, such as the edit portion with no
                // selection, so the none text is shown instead.
                g.DrawString(SR.GetString("DropDownList_NoneListItem"), SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Left + 2, bounds.Top));
			}
		}

	    /// <summary>
	    /// Dash pattern for the sample lines; it is only read when rows are drawn, so changing it
	    /// affects rows painted afterwards.
	    /// </summary>
	    public DashStyle  GdiDashStyle
	    {
	        get { return gdiDashStyle; }
            set { gdiDashStyle = value; }
        }

        #endregion

        #region Properties

        public int Weight
        {
            // Returns the selected int, or _weight when SelectedItem is null.
            get { return SelectedItem == null ? _weight : int.Parse(SelectedItem.ToString()); }
            set
            {
                // Weight 3 selects index 2, which holds 3. Weight 0 sets index -1, clearing the
                // selection, so the getter then returns the stored 0. ComboBox throws
                // ArgumentOutOfRangeException for indexes outside -1 to 6, and then _weight is not
                // updated.
                SelectedIndex = value - 1;
                _weight = value;
            }
        }

        #endregion

        #region Event handling

        protected override void OnDropDownClosed(EventArgs e)
        {
            // We need this because drop down gets focus and returns
            // it to our Chart designer control on close
            Parent.Focus();
        }

        #endregion
    }

	#endregion

	#region Chose Line Style ToolStripItem

	// This class represent a ComboBox contol to be hostted in ToolStrip
	// and is optimized to work with Line styles
	internal class ChooseLineStyleToolBtn : ToolStripComboBox
	{
		#region Parameters and initialization

		/// <summary>
		/// Default pen width for the sample lines until LineWeight is set.
		/// </summary>
		const int LINE_WEIGHT = 2;
		private LineStyle lineStyle;
		private int lineWeight = LINE_WEIGHT;

		// conversion hash betwen LineStyle to DashStyle
		private static Hashtable styleToDashStyleMap;

		/// <summary>
		/// Outside design time this fills the static map and binds the style list;
		/// ComboBox_DrawItem and GdiDashStyle both read the map.
		/// </summary>
		public ChooseLineStyleToolBtn()
		{
			ComboBox.DrawMode = DrawMode.OwnerDrawFixed;

            // Initialize only when running VS (not when in Designer)
			if (!(this.DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime)) 
			{
				// Initiaize hash
				styleToDashStyleMap = new Hashtable();
				// LineStyle.None maps to Solid, so GdiDashStyle yields Solid when None is
				// selected.
				styleToDashStyleMap[LineStyle.None] = DashStyle.Solid;
				styleToDashStyleMap[LineStyle.Solid] = DashStyle.Solid;
				styleToDashStyleMap[LineStyle.Dot] = DashStyle.Dot;
				styleToDashStyleMap[LineStyle.Dash] = DashStyle.Dash;
				styleToDashStyleMap[LineStyle.DashDot] = DashStyle.DashDot;
				styleToDashStyleMap[LineStyle.DashDotDot] = DashStyle.DashDotDot;

				// The list order is None, Solid, Dash, DashDot, DashDotDot, Dot; index 0 is None,
				// which ComboBox_DrawItem renders as text instead of a line.
				ComboBox.DataSource = new LineStyle[] {LineStyle.None, LineStyle.Solid, LineStyle.Dash, 
														 LineStyle.DashDot, LineStyle.DashDotDot, LineStyle.Dot};
			}

			ComboBox.DrawItem +=
				new System.Windows.Forms.DrawItemEventHandler(this.ComboBox_DrawItem);

			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		#endregion
		
		#region Painting

		/// <summary>
		/// Row 0 shows the none text; every other row draws a horizontal line using the current
		/// lineWeight and that row's style converted through the map.
		/// </summary>
		private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			Rectangle bounds = e.Bounds;
			if (e.Index != -1)
			{
				Graphics g = e.Graphics;
				e.DrawBackground();
				if (e.Index > 0) // skip eNone style
				{
					// Half the row height gives both the vertical center of the line and the inset
					// at each end.
					int top = bounds.Height / 2;
					using (Pen pen = new Pen(SystemBrushes.ControlText, this.lineWeight))
					{
						pen.DashStyle = (DashStyle)styleToDashStyleMap[this.lineStyleFromIndex(e.Index)];
						g.DrawLine(pen, bounds.Left + top, bounds.Top + top, bounds.Right - top, bounds.Top + top);
					}
				}
				else
				{
					// Put a string there
                    string strNone = SR.GetString("DropDownList_NoneListItem");
                    g.DrawString(strNone, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Left + 2, bounds.Top));
				}
				e.DrawFocusRectangle();
			}
		}

		#endregion

		#region Properties

		public LineStyle LineStyle
		{
			// Items are LineStyle values bound through DataSource, so SelectedItem casts directly;
			// with no selection (for example at design time) the stored lineStyle is returned.
			get { return SelectedItem == null ? this.lineStyle : (LineStyle)SelectedItem; }
			set 
			{ 
				SelectedItem = value; 
				this.lineStyle = value; 
			}
		}

		/// <summary>
		/// Clamps to 1..MAX_WEIGHT, so 0 becomes 1 and 10 becomes 7; existing rows change only when
		/// they are redrawn.
		/// </summary>
		public int LineWeight
		{
			set { this.lineWeight = Math.Min(ChooseLineWeightToolBtn.MAX_WEIGHT, Math.Max(1, value)); }
		}

		public DashStyle GdiDashStyle
		{
			// This needs the map, which is filled only outside design time.
			get { return (DashStyle)styleToDashStyleMap[LineStyle]; }
		}


		#endregion

		#region Helpers

		/// <summary>
		/// Returns the bound LineStyle at the given index, and None for index 0 or below or when
		/// there is no ComboBox.
		/// </summary>
		LineStyle lineStyleFromIndex(int index)
		{
			if ((ComboBox == null) || (index <= 0) || (index > this.ComboBox.Items.Count))
				return LineStyle.None;
			else
				return (LineStyle)(this.ComboBox.Items[index]);
		}

		#endregion

		#region Add event handling

		protected override void OnDropDownClosed(EventArgs e)
		{
			// We need this because drop down gets focus and returns
			// it to our Chart designer control on close
			Parent.Focus();
		}

		#endregion
	}

	#endregion

	#region Chose Shadow Weight ToolStripItem

	/// <summary>
	/// Drop-down button for a shadow weight from 0 to MAX_WEIGHT px, where list index i means i px.
	/// </summary>
	internal class ChooseShadowWeightToolBtn : ToolStripDropDown, IDropDownListPicker, IToolBtnPainter
	{
		#region Parameters and initialization

		DropDownListBox control;
		/// <summary>
		/// Nominal height of the sample rectangle drawn in each list row.
		/// </summary>
		public const int RECT_SIZE = 14;
		public const int MAX_WEIGHT = 7;
		/// <summary>
		/// Current shadow weight in px; Picked sets it from the list, and Draw paints nothing when
		/// it is negative.
		/// </summary>
		public int ShadowWeight;

		int sampleLineWeight = 1;
		Color sampleRectColor = Color.Black;
		Color sampleShadowColor = Color.DarkGray;
		Color sampleBackColor = Color.White;

		/// <summary>
		/// The list box is created with this picker, so its rows are drawn by
		/// IDropDownListPicker.DrawItem and selection is reported through Picked.
		/// </summary>
		public ChooseShadowWeightToolBtn()
		{
			control = new DropDownListBox(this);
			control.Visible = false;
			control.IntegralHeight = false;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			control.ItemHeight = 23;
			control.Items.Clear();

			// Adds eight entries "0" through "7", so the index equals the weight.
			for (int i=0;i<=MAX_WEIGHT;++i)
				control.Items.Add(i.ToString());

            // The height fits all rows with no scrolling: 8 rows x 23 px + 4 = 188 px; the host
            // below repeats the same size.
            control.Size = new Size(130, control.Items.Count*control.ItemHeight + 4);

			Items.Add(
				new ToolStripControlHost(control)
				{
					AutoSize = false,
					Size = new Size(130, control.Items.Count * control.ItemHeight + 4)
				}
			);
		}

		/// <summary>
		/// Write-only inputs for the sample's border width and colors; they take effect on the next
		/// paint of the button or the list rows.
		/// </summary>
		public int SampleLineWeight { set { sampleLineWeight = value; } }
		public Color SampleShadowColor { set { sampleShadowColor = value; } }
		public Color SampleRectColor { set { sampleRectColor = value; } }

		internal DropDownListBox Control { get { return control; } }

		#endregion

		#region This control painting

		void IToolBtnPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			// Reserves 12 px at the right edge of the button before the sample box is laid out.
			bounds.Width -= 12;
			// A negative weight returns before anything is painted, including the disabled
			// overlay.
			if (this.ShadowWeight < 0)
				return;
			int shWeight = this.ShadowWeight;
			// The box is shrunk in height by the shadow weight so the shadow below it still fits.
			// For bounds 28 x 22 and weight 3 this gives a 17 x 15 box at offset (2, 2).
			Rectangle rectBox = new Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 7 - 4, bounds.Height - shWeight - 4);
			using (Pen r = new Pen(this.sampleRectColor, 1))
			{
				if (hot)
				{
					using (Brush b = new SolidBrush(this.sampleBackColor))
					{
						g.FillRectangle(b, rectBox);
					}
				}
				g.DrawRectangle(r, rectBox);
			}
			// Weight 0 draws only the box; with no shadow lines it reads as no shadow.
			if (shWeight > 0)
			{
				using (Pen pen = new Pen(this.sampleShadowColor, shWeight))
				{
					// Both strokes are centered on Bottom or Right plus weight/2 + 1, so a 3 px
					// pen sits just outside the box: the bottom stroke runs from Left+3 to Right+3
					// at Bottom+2, and the right stroke runs from Top+3 down at Right+2.
					g.DrawLine(pen, rectBox.Left + shWeight, rectBox.Bottom + shWeight / 2 + 1, rectBox.Right + shWeight, rectBox.Bottom + shWeight / 2 + 1);
					g.DrawLine(pen, rectBox.Right + shWeight / 2 + 1, rectBox.Top + shWeight, rectBox.Right + shWeight / 2 + 1, rectBox.Bottom + shWeight + (shWeight <= 1 ? 0 : 1));
				}
			}
			if (!enabled)
				ToolBtnPaintHelper.DrawDisabled(g, bounds);
		} 

		#endregion

		#region Implementation of Picker interface
        /// <summary>
        /// Fills the row background, highlighted when selected. Row 0 shows the none text; other
        /// rows draw a sample box with an index-px shadow and an "N px" label.
        /// </summary>
        void IDropDownListPicker.DrawItem(Graphics g, Rectangle bounds, int index, bool selected)
        {
            if (index == -1)
                return;
            if (this.control != null)
            {
                Color brushColor = selected ? SystemColors.Highlight : control.BackColor;
                using (Brush b = new SolidBrush(brushColor))
                {
                    g.FillRectangle(b, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
                }
                if (index > 0)
                {
                    // Widest label width, so the sample box leaves the same label column in every
                    // row.
                    int textWidth = (int)g.MeasureString((MAX_WEIGHT).ToString() + " px  -", SystemInformation.MenuFont).Width;
                    int curWeight = index;
                    // The box height shrinks by half the border width, for example 14 - 1 = 13
                    // with a 2 px border, so the thicker border and shadow stay inside the 23 px
                    // row.
                    Rectangle r = new Rectangle(bounds.Left + 4, bounds.Top + 2, bounds.Width - 7 - textWidth - 4, RECT_SIZE - this.sampleLineWeight / 2);
                    using (Pen rectPen = new Pen(this.sampleRectColor, this.sampleLineWeight))
                    {
                        g.FillRectangle(new SolidBrush(this.sampleBackColor), r);
                        g.DrawRectangle(rectPen, r);
                    }
                    using (Pen pen = new Pen(this.sampleShadowColor, curWeight))
                    {
                        // The (sampleLineWeight + 1) / 2 terms push the shadow strokes past half
                        // the border width, so they start outside the border whatever its
                        // thickness.
                        g.DrawLine(pen, r.Left + curWeight                          , r.Bottom + curWeight/2 + (this.sampleLineWeight + 1) / 2, r.Right + curWeight + (this.sampleLineWeight - 1) / 2     , r.Bottom + curWeight/2 + (this.sampleLineWeight + 1) / 2);
                        g.DrawLine(pen, r.Right + curWeight/2 + (1 + this.sampleLineWeight)/2, r.Top + curWeight                               , r.Right + curWeight/2 + (1 + this.sampleLineWeight)/2     , r.Bottom + curWeight + (this.sampleLineWeight + 1) / 2 + (curWeight > 1 ? 0 : -1));
                    }
                    g.DrawString(string.Concat(curWeight.ToString(), " px"), SystemInformation.MenuFont, SystemBrushes.ControlText, bounds.Right - textWidth + 4, bounds.Top + this.sampleLineWeight);
                }
                else
                {
                    // Put a string there
                    string strNone = SR.GetString("DropDownList_NoneListItem");
                    g.DrawString(strNone, SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Left + 2, bounds.Top));
                }
            }
        }

        void IDropDownListPicker.Picked()
        {
            if (this.control != null)
            {
                // Index i selects weight i; a cleared selection (-1) is stored as 0.
                this.ShadowWeight = Math.Max(0, control.SelectedIndex);
            }
        }

		#endregion
	}

	#endregion

	#region Chooce Gradient Type ToolStripItem

    /// <summary>
    /// Drop-down button for choosing a gradient type; its face and list rows show the gradient
    /// painted from sampleColor1 to sampleColor2.
    /// </summary>
    internal class ChooseGradientTypeToolBtn : ToolStripDropDown, IToolBtnPainter, IDropDownListPicker
	{
		#region Parameters and initialization

		DropDownListBox control;

		/// <summary>
		/// Current gradient type, painted on the button face and updated by Picked.
		/// </summary>
		GradientType gradientType = GradientType.Vertical;

		Color sampleColor1 = Color.Black;
		Color sampleColor2 = Color.White;

		public ChooseGradientTypeToolBtn()
		{
			control = new DropDownListBox(this);
			control.Visible = false;
			control.IntegralHeight = false;
			control.DrawMode = DrawMode.OwnerDrawFixed;
			// Rows are one menu-font line tall plus 2 px.
			control.ItemHeight = SystemInformation.MenuFont.Height + 2;
			control.Items.Clear();

			// One row per GradientType value, in Enum.GetValues order; gradientTypeFromIndex and
			// DrawItem read the enum back out of each EnumListItem.
			foreach (GradientType gt in Enum.GetValues(typeof(GradientType)))
			{
				control.Items.Add(new EnumListHelper.EnumListItem(gt, typeof(GradientType)));
			}

			// The height fits every enum row plus 4 px; the host below repeats the same size.
			control.Size = new Size(130, control.Items.Count*control.ItemHeight + 4);

			Items.Add(
				new ToolStripControlHost(control)
				{
					AutoSize = false,
					Size = new Size(130, control.Items.Count * control.ItemHeight + 4)
				}
			);
		}

        #endregion

        #region Properties

		public Color SampleColor1 { set { sampleColor1 = value; } }
		public Color SampleColor2 { set { sampleColor2 = value; } }

		public GradientType GradientType { get { return gradientType; } set { gradientType = value; } }

        internal DropDownListBox Control { get { return control; } }

        #endregion

		#region This control painting

        /// <summary>
        /// Reserves 12 px on the right, then shrinks the rectangle by 3 px on every side; for
        /// bounds 40 x 22 that fills a 22 x 16 rectangle at offset (3, 3).
        /// </summary>
        void IToolBtnPainter.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
        {
            Rectangle rect = bounds;
            rect.Width -= 12;
            int rectInflateWidth = -3;
            int rectInflateHeight = -3;
            rect.Inflate(rectInflateWidth, rectInflateHeight);
            using (Brush b = this.createGradientBrush(rect, this.gradientType))
            {
                // createGradientBrush returns null for types it has no case for, and then the face
                // is left unpainted.
                if (b != null)
                {
                    g.FillRectangle(b, rect);
                    g.DrawRectangle(SystemPens.ControlText, rect);
                }
            }
            if (!enabled)
                ToolBtnPaintHelper.DrawDisabled(g, bounds);
        }

        #endregion

		#region Implementation of Picker interface
        /// <summary>
        /// Fills the row background, then draws a swatch 1.5 times the row height wide. For height
        /// 17 that is 25 px, inset by 2 px to 21 x 13. The item's text is drawn after the swatch.
        /// </summary>
        void IDropDownListPicker.DrawItem(Graphics g, Rectangle bounds, int index, bool selected)
        {
            if (index < 0)
                return;
            if (this.control != null)
            {
                Color brushColor = selected ? SystemColors.Highlight : control.BackColor;
                using (Brush b = new SolidBrush(brushColor))
                {
                    g.FillRectangle(b, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
                }
                EnumListHelper.EnumListItem item = (EnumListHelper.EnumListItem)this.control.Items[index];
                GradientType gt = (GradientType)item.Item;
                Rectangle r = bounds;
                r.Width = r.Height * 3 / 2;
                r.Inflate(-2, -2);
                using (Brush b = this.createGradientBrush(r, gt))
                {
                    if (b != null)
                    {
                        g.FillRectangle(b, r);
                        g.DrawRectangle(SystemPens.ControlText, r);
                    }
                }
                g.DrawString(item.ToString(), SystemInformation.MenuFont, SystemBrushes.ControlText, new Point(bounds.Left + r.Width + 4, bounds.Top));
            }
        }

        void IDropDownListPicker.Picked()
        {
            if (this.control != null)
            {
                // The selected index is turned into its enum value; a cleared selection gives
                // Vertical.
                this.gradientType = this.gradientTypeFromIndex(this.control.SelectedIndex);
            }
        }

		#endregion

		#region Helpers

		/// <summary>
		/// Maps a list index to its GradientType, and gives Vertical for a negative index or when
		/// there is no list.
		/// </summary>
		private GradientType gradientTypeFromIndex(int index)
		{
			if ((this.control == null) || (index < 0) || (index > this.control.Items.Count))
				return GradientType.Vertical;
			else
				return (GradientType)((EnumListHelper.EnumListItem)control.Items[index]).Item;
		}

		/// <summary>
		/// Builds a brush filling rect from sampleColor1 to sampleColor2 in the pattern of the
		/// given type. The caller disposes the brush, and it is null for types with no case here.
		/// </summary>
		private Brush createGradientBrush(Rectangle rect, GradientType dt)
		{
			Brush b = null;
			switch (dt)
			{
				// BackwardDiagonal runs the blend from the upper-right corner to the lower-left.
				case GradientType.DiagonalUp:
					b = new LinearGradientBrush(rect,
						sampleColor1,
						sampleColor2,
						LinearGradientMode.BackwardDiagonal);
					break;
				// ForwardDiagonal runs the blend from the upper-left corner to the lower-right.
				case GradientType.DiagonalDown:
					b = new LinearGradientBrush(rect,
						sampleColor1,
						sampleColor2,
						LinearGradientMode.ForwardDiagonal);
					break;
				case GradientType.FromCenter:
				case GradientType.FromCorner:
					// The diameter is the rectangle's diagonal, so a circle centered on the
					// rectangle covers every corner. A 20 x 15 rectangle gives 25, and the circle
					// spans 12.5 px each way from the center.
					float hl = (float)Math.Sqrt(rect.Width * rect.Width + rect.Height * rect.Height);
					PointF pf = new PointF(
						rect.Left + rect.Width / 2,
						rect.Top + rect.Height / 2);
					GraphicsPath gp = new GraphicsPath();
					gp.AddEllipse(pf.X - hl/2, 
							      pf.Y - hl/2, 
								  hl, 
								  hl);
					PathGradientBrush pgb = new PathGradientBrush(gp);
					pgb.CenterPoint = pf;
					// FromCenter blends from sampleColor1 at the center to sampleColor2 at the
					// circle edge; FromCorner swaps the two colors around the same center.
					pgb.CenterColor = GradientType.FromCenter == dt ? sampleColor1 : sampleColor2;
					pgb.SurroundColors = new Color[] { (GradientType.FromCenter == dt) ? sampleColor2 : sampleColor1 };
					b = pgb;
					break;
				case GradientType.Horizontal:
					b = new LinearGradientBrush(rect,
						sampleColor1,
						sampleColor2,
						LinearGradientMode.Horizontal);
					break;
				case GradientType.Vertical:
					b = new LinearGradientBrush(rect,
						sampleColor1,
						sampleColor2,
						LinearGradientMode.Vertical);
					break;
			}
			return b;
		}

		#endregion

	}

	#endregion

}
