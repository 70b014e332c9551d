/*
 * A WinForms panel for editing a theme's twelve colors, stored as HTML color strings on a shared
 * Colors object. Assigning Colors pushes each string into its picker through SetColors. Each
 * picker's ColorChanged handler then repaints the four preview controls and writes the picker's
 * HTML text back into the same Colors instance. It sets the dirty flag only when that text
 * differs, ignoring case, from the stored string. Callers read IsDirty to see whether anything
 * changed and clear it with ResetIsDirtyState.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
	internal sealed class ColorsEditor : UserControl
	{
		/// <summary>
		/// Becomes true only in a ColorChanged handler that writes a new value. Assigning Colors
		/// does not clear it; only ResetIsDirtyState does.
		/// </summary>
		private bool _isDirty;

        /// <summary>
        /// The setter keeps a reference, not a copy, so the handlers edit the caller's object in
        /// place. A null value makes SetColors throw a NullReferenceException on its first read.
        /// </summary>
        internal Colors Colors {
            get => _colors;
            set {
                _colors = value;
                SetColors();
            }
        }
        public bool IsDirty => _isDirty;

        public void ResetIsDirtyState()
        {
            _isDirty = false;
        }

        /// <summary>
        /// Gives the handlers a non-null target before any Colors is assigned. SetColors is not
        /// called for it, so the pickers keep their Color.Empty designer value until the property
        /// is set.
        /// </summary>
        private Colors _colors = new Colors();

        /// <summary>
        /// InitializeComponent must run before the Colors setter is used, because SetColors
        /// dereferences the picker fields it creates.
        /// </summary>
        public ColorsEditor()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Maps model slots to pickers in order: Dark1, Light1, Dark2 and Light2 go to pickers 1 to
        /// 4, Accent1 to Accent6 to the matching accent pickers, and Hyperlink and
        /// HyperlinkFollowed to accent pickers 7 and 8.
        /// </summary>
        private void SetColors()
        {
            colorPicker1.Color = ColorTranslator.FromHtml(_colors.Dark1);
            colorPicker2.Color = ColorTranslator.FromHtml(_colors.Light1);
            colorPicker3.Color = ColorTranslator.FromHtml(_colors.Dark2);
            colorPicker4.Color = ColorTranslator.FromHtml(_colors.Light2);
            colorPickerAccent1.Color = ColorTranslator.FromHtml(_colors.Accent1);
            colorPickerAccent2.Color = ColorTranslator.FromHtml(_colors.Accent2);
            colorPickerAccent3.Color = ColorTranslator.FromHtml(_colors.Accent3);
            colorPickerAccent4.Color = ColorTranslator.FromHtml(_colors.Accent4);
            colorPickerAccent5.Color = ColorTranslator.FromHtml(_colors.Accent5);
            colorPickerAccent6.Color = ColorTranslator.FromHtml(_colors.Accent6);
            colorPickerAccent7.Color = ColorTranslator.FromHtml(_colors.Hyperlink);
            colorPickerAccent8.Color = ColorTranslator.FromHtml(_colors.HyperlinkFollowed);
        }

        /// <summary>
        /// Dark1 is the text color of preview 1 and the background of preview 2, so the two
        /// previews show the pair in both roles. The case-insensitive compare treats "#ff0000" and
        /// "#FF0000" as equal, so no write happens and IsDirty stays unchanged.
        /// </summary>
        private void ColorPicker1ColorChanged(object sender, EventArgs e)
        {
            colorsPreview1.TextColor = colorPicker1.Color;
            colorsPreview2.BackgroundControl = colorPicker1.Color;
            string htmlText = ColorTranslator.ToHtml(colorPicker1.Color);
            if (string.Compare(htmlText, Colors.Dark1, true) != 0)
            {
                Colors.Dark1 = htmlText;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Light1 is the mirror of Dark1: it is the background of preview 1 and the text of preview
        /// 2.
        /// </summary>
        private void ColorPicker2ColorChanged(object sender, EventArgs e)
        {
            colorsPreview1.BackgroundControl = colorPicker2.Color;
            colorsPreview2.TextColor = colorPicker2.Color;
            string htmlText = ColorTranslator.ToHtml(colorPicker2.Color);
            if (string.Compare(htmlText, Colors.Light1, true) != 0)
            {
                Colors.Light1 = htmlText;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Dark2 and Light2 are paired the same way on previews 3 and 4. Here Dark2 is the text
        /// color of preview 3 and the background of preview 4.
        /// </summary>
        private void ColorPicker3ColorChanged(object sender, EventArgs e)
        {
            colorsPreview3.TextColor = colorPicker3.Color;
            colorsPreview4.BackgroundControl = colorPicker3.Color;
            string htmlText = ColorTranslator.ToHtml(colorPicker3.Color);
            if (string.Compare(htmlText, Colors.Dark2, true) != 0)
            {
                Colors.Dark2 = htmlText;
                _isDirty = true;
            }
        }

        /// <summary>
        /// Light2 is the text color of preview 4 and the background of preview 3.
        /// </summary>
        private void ColorPicker4ColorChanged(object sender, EventArgs e)
        {
            colorsPreview4.TextColor = colorPicker4.Color;
            colorsPreview3.BackgroundControl = colorPicker4.Color;
            string htmlText = ColorTranslator.ToHtml(colorPicker4.Color);
            if (string.Compare(htmlText, Colors.Light2, true) != 0)
            {
                Colors.Light2 = htmlText;
                _isDirty = true;
            }
        }

		/// <summary>
		/// Accent colors are not tied to a light/dark pair, so each one is copied into all four
		/// previews through a chained assignment.
		/// </summary>
		private void ColorPickerAccent1ColorChanged(object sender, EventArgs e)
        {
            colorsPreview1.Accent1 = colorsPreview2.Accent1 = colorsPreview3.Accent1 = colorsPreview4.Accent1 = colorPickerAccent1.Color;
			string htmlText = ColorTranslator.ToHtml(colorPickerAccent1.Color);
            if (string.Compare(htmlText, Colors.Accent1, true) != 0)
            {
                Colors.Accent1 = htmlText;
                _isDirty = true;
            }

        }
		
		private void ColorPickerAccent2ColorChanged(object sender, EventArgs e)
        {
            colorsPreview1.Accent2 = colorsPreview2.Accent2 = colorsPreview3.Accent2 = colorsPreview4.Accent2 = colorPickerAccent2.Color;
			string htmlText = ColorTranslator.ToHtml(colorPickerAccent2.Color);
            if (string.Compare(htmlText, Colors.Accent2, true) != 0)
            {
                Colors.Accent2 = htmlText;
                _isDirty = true;
            }

        }
		
		private void ColorPickerAccent3ColorChanged(object sender, EventArgs e)
		{
            colorsPreview1.Accent3 = colorsPreview2.Accent3 = colorsPreview3.Accent3 = colorsPreview4.Accent3 = colorPickerAccent3.Color;
			string htmlText = ColorTranslator.ToHtml(colorPickerAccent3.Color);
            if (string.Compare(htmlText, Colors.Accent3, true) != 0)
            {
                Colors.Accent3 = htmlText;
                _isDirty = true;
            }
        }
		
		private void ColorPickerAccent4ColorChanged(object sender, EventArgs e)
		{
            colorsPreview1.Accent4 = colorsPreview2.Accent4 = colorsPreview3.Accent4 = colorsPreview4.Accent4 = colorPickerAccent4.Color;
			string htmlText = ColorTranslator.ToHtml(colorPickerAccent4.Color);
            if (string.Compare(htmlText, Colors.Accent4, true) != 0)
            {
                Colors.Accent4 = htmlText;
                _isDirty = true;
            }
        }
		
		private void ColorPickerAccent5ColorChanged(object sender, EventArgs e)
		{
            colorsPreview1.Accent5 = colorsPreview2.Accent5 = colorsPreview3.Accent5 = colorsPreview4.Accent5 = colorPickerAccent5.Color;
			string htmlText = ColorTranslator.ToHtml(colorPickerAccent5.Color);
            if (string.Compare(htmlText, Colors.Accent5, true) != 0)
            {
                Colors.Accent5 = htmlText;
                _isDirty = true;
            }
        }
		
		private void ColorPickerAccent6ColorChanged(object sender, EventArgs e)
		{
            colorsPreview1.Accent6 = colorsPreview2.Accent6 = colorsPreview3.Accent6 = colorsPreview4.Accent6 = colorPickerAccent6.Color;
			string htmlText = ColorTranslator.ToHtml(colorPickerAccent6.Color);
            if (string.Compare(htmlText, Colors.Accent6, true) != 0)
            {
                Colors.Accent6 = htmlText;
                _isDirty = true;
            }
        }
		
		/// <summary>
		/// The Hyperlink slot is shown through the previews' Accent7 property.
		/// </summary>
		private void ColorPickerAccent7ColorChanged(object sender, EventArgs e)
		{
            colorsPreview1.Accent7 = colorsPreview2.Accent7 = colorsPreview3.Accent7 = colorsPreview4.Accent7 = colorPickerAccent7.Color;
			string htmlText = ColorTranslator.ToHtml(colorPickerAccent7.Color);
            if (string.Compare(htmlText, Colors.Hyperlink, true) != 0)
            {
                Colors.Hyperlink = htmlText;
                _isDirty = true;
            }

        }
		
		/// <summary>
		/// HyperlinkFollowed is shown through the previews' Accent8 property.
		/// </summary>
		private void ColorPickerAccent8ColorChanged(object sender, EventArgs e)
		{
            colorsPreview1.Accent8 = colorsPreview2.Accent8 = colorsPreview3.Accent8 = colorsPreview4.Accent8 = colorPickerAccent8.Color;
			string htmlText = ColorTranslator.ToHtml(colorPickerAccent8.Color);
            if (string.Compare(htmlText, Colors.HyperlinkFollowed, true) != 0)
            {
                Colors.HyperlinkFollowed = htmlText;
                _isDirty = true;
            }
        }

		/// <summary>
		/// Disposes the designer container when it exists, then lets UserControl dispose the child
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// The layout and label text come from the class's resource file through ApplyResources.
        /// Each picker starts as Color.Empty and is wired to its own handler. The previews start
        /// with fixed placeholder colors that are replaced only when a handler runs. Controls are
        /// added between SuspendLayout and ResumeLayout so the layout is computed once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorsEditor));
            this.lblColor1 = new System.Windows.Forms.Label();
            this.lblColor2 = new System.Windows.Forms.Label();
            this.lblColor4 = new System.Windows.Forms.Label();
            this.lblColor3 = new System.Windows.Forms.Label();
            this.lblAccent1 = new System.Windows.Forms.Label();
            this.lblAccent2 = new System.Windows.Forms.Label();
            this.lblAccent4 = new System.Windows.Forms.Label();
            this.lblAccent3 = new System.Windows.Forms.Label();
            this.lblAccent8 = new System.Windows.Forms.Label();
            this.lblAccent7 = new System.Windows.Forms.Label();
            this.lbkAccent6 = new System.Windows.Forms.Label();
            this.lblAccent5 = new System.Windows.Forms.Label();
            this.colorPickerAccent8 = new ColorPickerButton();
            this.colorPickerAccent7 = new ColorPickerButton();
            this.colorPickerAccent6 = new ColorPickerButton();
            this.colorPickerAccent5 = new ColorPickerButton();
            this.colorPickerAccent4 = new ColorPickerButton();
            this.colorPickerAccent3 = new ColorPickerButton();
            this.colorPickerAccent2 = new ColorPickerButton();
            this.colorPickerAccent1 = new ColorPickerButton();
            this.colorPicker4 = new ColorPickerButton();
            this.colorPicker3 = new ColorPickerButton();
            this.colorPicker2 = new ColorPickerButton();
            this.colorPicker1 = new ColorPickerButton();
            this.colorsPreview4 = new ColorsPreview();
            this.colorsPreview3 = new ColorsPreview();
            this.colorsPreview2 = new ColorsPreview();
            this.colorsPreview1 = new ColorsPreview();
            this.SuspendLayout();
            // 
            // lblColor1
            // 
            resources.ApplyResources(this.lblColor1, "lblColor1");
            this.lblColor1.Name = "lblColor1";
            // 
            // lblColor2
            // 
            resources.ApplyResources(this.lblColor2, "lblColor2");
            this.lblColor2.Name = "lblColor2";
            // 
            // lblColor4
            // 
            resources.ApplyResources(this.lblColor4, "lblColor4");
            this.lblColor4.Name = "lblColor4";
            // 
            // lblColor3
            // 
            resources.ApplyResources(this.lblColor3, "lblColor3");
            this.lblColor3.Name = "lblColor3";
            // 
            // lblAccent1
            // 
            resources.ApplyResources(this.lblAccent1, "lblAccent1");
            this.lblAccent1.Name = "lblAccent1";
            // 
            // lblAccent2
            // 
            resources.ApplyResources(this.lblAccent2, "lblAccent2");
            this.lblAccent2.Name = "lblAccent2";
            // 
            // lblAccent4
            // 
            resources.ApplyResources(this.lblAccent4, "lblAccent4");
            this.lblAccent4.Name = "lblAccent4";
            // 
            // lblAccent3
            // 
            resources.ApplyResources(this.lblAccent3, "lblAccent3");
            this.lblAccent3.Name = "lblAccent3";
            // 
            // lblAccent8
            // 
            resources.ApplyResources(this.lblAccent8, "lblAccent8");
            this.lblAccent8.Name = "lblAccent8";
            // 
            // lblAccent7
            // 
            resources.ApplyResources(this.lblAccent7, "lblAccent7");
            this.lblAccent7.Name = "lblAccent7";
            // 
            // lbkAccent6
            // 
            resources.ApplyResources(this.lbkAccent6, "lbkAccent6");
            this.lbkAccent6.Name = "lbkAccent6";
            // 
            // lblAccent5
            // 
            resources.ApplyResources(this.lblAccent5, "lblAccent5");
            this.lblAccent5.Name = "lblAccent5";
            // 
            // colorPickerAccent8
            // 
            this.colorPickerAccent8.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPickerAccent8, "colorPickerAccent8");
            this.colorPickerAccent8.Name = "colorPickerAccent8";
            this.colorPickerAccent8.ColorChanged += new System.EventHandler(this.ColorPickerAccent8ColorChanged);
            // 
            // colorPickerAccent7
            // 
            this.colorPickerAccent7.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPickerAccent7, "colorPickerAccent7");
            this.colorPickerAccent7.Name = "colorPickerAccent7";
            this.colorPickerAccent7.ColorChanged += new System.EventHandler(this.ColorPickerAccent7ColorChanged);
            // 
            // colorPickerAccent6
            // 
            this.colorPickerAccent6.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPickerAccent6, "colorPickerAccent6");
            this.colorPickerAccent6.Name = "colorPickerAccent6";
            this.colorPickerAccent6.ColorChanged += new System.EventHandler(this.ColorPickerAccent6ColorChanged);
            // 
            // colorPickerAccent5
            // 
            this.colorPickerAccent5.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPickerAccent5, "colorPickerAccent5");
            this.colorPickerAccent5.Name = "colorPickerAccent5";
            this.colorPickerAccent5.ColorChanged += new System.EventHandler(this.ColorPickerAccent5ColorChanged);
            // 
            // colorPickerAccent4
            // 
            this.colorPickerAccent4.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPickerAccent4, "colorPickerAccent4");
            this.colorPickerAccent4.Name = "colorPickerAccent4";
            this.colorPickerAccent4.ColorChanged += new System.EventHandler(this.ColorPickerAccent4ColorChanged);
            // 
            // colorPickerAccent3
            // 
            this.colorPickerAccent3.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPickerAccent3, "colorPickerAccent3");
            this.colorPickerAccent3.Name = "colorPickerAccent3";
            this.colorPickerAccent3.ColorChanged += new System.EventHandler(this.ColorPickerAccent3ColorChanged);
            // 
            // colorPickerAccent2
            // 
            this.colorPickerAccent2.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPickerAccent2, "colorPickerAccent2");
            this.colorPickerAccent2.Name = "colorPickerAccent2";
            this.colorPickerAccent2.ColorChanged += new System.EventHandler(this.ColorPickerAccent2ColorChanged);
            // 
            // colorPickerAccent1
            // 
            this.colorPickerAccent1.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPickerAccent1, "colorPickerAccent1");
            this.colorPickerAccent1.Name = "colorPickerAccent1";
            this.colorPickerAccent1.ColorChanged += new System.EventHandler(this.ColorPickerAccent1ColorChanged);
            // 
            // colorPicker4
            // 
            this.colorPicker4.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPicker4, "colorPicker4");
            this.colorPicker4.Name = "colorPicker4";
            this.colorPicker4.ColorChanged += new System.EventHandler(this.ColorPicker4ColorChanged);
            // 
            // colorPicker3
            // 
            this.colorPicker3.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPicker3, "colorPicker3");
            this.colorPicker3.Name = "colorPicker3";
            this.colorPicker3.ColorChanged += new System.EventHandler(this.ColorPicker3ColorChanged);
            // 
            // colorPicker2
            // 
            this.colorPicker2.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPicker2, "colorPicker2");
            this.colorPicker2.Name = "colorPicker2";
            this.colorPicker2.ColorChanged += new System.EventHandler(this.ColorPicker2ColorChanged);
            // 
            // colorPicker1
            // 
            this.colorPicker1.Color = System.Drawing.Color.Empty;
            resources.ApplyResources(this.colorPicker1, "colorPicker1");
            this.colorPicker1.Name = "colorPicker1";
            this.colorPicker1.ColorChanged += new System.EventHandler(this.ColorPicker1ColorChanged);
            // 
            // colorsPreview4
            // 
            this.colorsPreview4.Accent1 = System.Drawing.Color.Red;
            this.colorsPreview4.Accent2 = System.Drawing.Color.Fuchsia;
            this.colorsPreview4.Accent3 = System.Drawing.Color.SlateBlue;
            this.colorsPreview4.Accent4 = System.Drawing.Color.Lime;
            this.colorsPreview4.Accent5 = System.Drawing.Color.LightSlateGray;
            this.colorsPreview4.Accent6 = System.Drawing.SystemColors.MenuHighlight;
            this.colorsPreview4.Accent7 = System.Drawing.Color.Yellow;
            this.colorsPreview4.Accent8 = System.Drawing.Color.Pink;
            this.colorsPreview4.BackColor = System.Drawing.Color.Black;
            this.colorsPreview4.BackgroundControl = System.Drawing.Color.Black;
            resources.ApplyResources(this.colorsPreview4, "colorsPreview4");
            this.colorsPreview4.Name = "colorsPreview4";
            this.colorsPreview4.TabStop = false;
            this.colorsPreview4.TextColor = System.Drawing.Color.White;
            // 
            // colorsPreview3
            // 
            this.colorsPreview3.Accent1 = System.Drawing.Color.Red;
            this.colorsPreview3.Accent2 = System.Drawing.Color.Fuchsia;
            this.colorsPreview3.Accent3 = System.Drawing.Color.SlateBlue;
            this.colorsPreview3.Accent4 = System.Drawing.Color.Lime;
            this.colorsPreview3.Accent5 = System.Drawing.Color.LightSlateGray;
            this.colorsPreview3.Accent6 = System.Drawing.SystemColors.MenuHighlight;
            this.colorsPreview3.Accent7 = System.Drawing.Color.Yellow;
            this.colorsPreview3.Accent8 = System.Drawing.Color.Pink;
            this.colorsPreview3.BackColor = System.Drawing.Color.Black;
            this.colorsPreview3.BackgroundControl = System.Drawing.Color.Black;
            resources.ApplyResources(this.colorsPreview3, "colorsPreview3");
            this.colorsPreview3.Name = "colorsPreview3";
            this.colorsPreview3.TabStop = false;
            this.colorsPreview3.TextColor = System.Drawing.Color.White;
            // 
            // colorsPreview2
            // 
            this.colorsPreview2.Accent1 = System.Drawing.Color.Red;
            this.colorsPreview2.Accent2 = System.Drawing.Color.Fuchsia;
            this.colorsPreview2.Accent3 = System.Drawing.Color.SlateBlue;
            this.colorsPreview2.Accent4 = System.Drawing.Color.Lime;
            this.colorsPreview2.Accent5 = System.Drawing.Color.LightSlateGray;
            this.colorsPreview2.Accent6 = System.Drawing.SystemColors.MenuHighlight;
            this.colorsPreview2.Accent7 = System.Drawing.Color.Yellow;
            this.colorsPreview2.Accent8 = System.Drawing.Color.Pink;
            this.colorsPreview2.BackColor = System.Drawing.Color.Black;
            this.colorsPreview2.BackgroundControl = System.Drawing.Color.Black;
            resources.ApplyResources(this.colorsPreview2, "colorsPreview2");
            this.colorsPreview2.Name = "colorsPreview2";
            this.colorsPreview2.TabStop = false;
            this.colorsPreview2.TextColor = System.Drawing.Color.White;
            // 
            // colorsPreview1
            // 
            this.colorsPreview1.Accent1 = System.Drawing.Color.Red;
            this.colorsPreview1.Accent2 = System.Drawing.Color.Fuchsia;
            this.colorsPreview1.Accent3 = System.Drawing.Color.SlateBlue;
            this.colorsPreview1.Accent4 = System.Drawing.Color.Lime;
            this.colorsPreview1.Accent5 = System.Drawing.Color.LightSlateGray;
            this.colorsPreview1.Accent6 = System.Drawing.SystemColors.MenuHighlight;
            this.colorsPreview1.Accent7 = System.Drawing.Color.Yellow;
            this.colorsPreview1.Accent8 = System.Drawing.Color.Pink;
            this.colorsPreview1.BackColor = System.Drawing.Color.Black;
            this.colorsPreview1.BackgroundControl = System.Drawing.Color.Black;
            resources.ApplyResources(this.colorsPreview1, "colorsPreview1");
            this.colorsPreview1.Name = "colorsPreview1";
            this.colorsPreview1.TabStop = false;
            this.colorsPreview1.TextColor = System.Drawing.Color.White;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.colorPickerAccent8);
            this.Controls.Add(this.lblAccent8);
            this.Controls.Add(this.colorPickerAccent7);
            this.Controls.Add(this.lblAccent7);
            this.Controls.Add(this.colorPickerAccent6);
            this.Controls.Add(this.lbkAccent6);
            this.Controls.Add(this.colorPickerAccent5);
            this.Controls.Add(this.lblAccent5);
            this.Controls.Add(this.colorPickerAccent4);
            this.Controls.Add(this.lblAccent4);
            this.Controls.Add(this.colorPickerAccent3);
            this.Controls.Add(this.lblAccent3);
            this.Controls.Add(this.colorPickerAccent2);
            this.Controls.Add(this.lblAccent2);
            this.Controls.Add(this.colorPickerAccent1);
            this.Controls.Add(this.lblAccent1);
            this.Controls.Add(this.colorPicker4);
            this.Controls.Add(this.lblColor4);
            this.Controls.Add(this.colorPicker3);
            this.Controls.Add(this.lblColor3);
            this.Controls.Add(this.colorPicker2);
            this.Controls.Add(this.lblColor2);
            this.Controls.Add(this.colorPicker1);
            this.Controls.Add(this.lblColor1);
            this.Controls.Add(this.colorsPreview4);
            this.Controls.Add(this.colorsPreview3);
            this.Controls.Add(this.colorsPreview2);
            this.Controls.Add(this.colorsPreview1);
            this.Name = "ColorsEditor";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each picker below is paired with the label added just after it in InitializeComponent.
        /// Accent pickers 7 and 8 hold the hyperlink colors rather than extra accents.
        /// </summary>
        private ColorPickerButton colorPicker1;
        private System.Windows.Forms.Label lblColor1;
        /// <summary>
        /// The four previews are display-only (TabStop is false). They are never read back and are
        /// written only by the ColorChanged handlers.
        /// </summary>
        private ColorsPreview colorsPreview4;
        private ColorsPreview colorsPreview3;
        private ColorsPreview colorsPreview2;
        private ColorsPreview colorsPreview1;
        private ColorPickerButton colorPicker2;
        private System.Windows.Forms.Label lblColor2;
        private ColorPickerButton colorPicker4;
        private System.Windows.Forms.Label lblColor4;
        private ColorPickerButton colorPicker3;
        private System.Windows.Forms.Label lblColor3;
        private ColorPickerButton colorPickerAccent1;
        private System.Windows.Forms.Label lblAccent1;
        private ColorPickerButton colorPickerAccent2;
        private System.Windows.Forms.Label lblAccent2;
        private ColorPickerButton colorPickerAccent4;
        private System.Windows.Forms.Label lblAccent4;
        private ColorPickerButton colorPickerAccent3;
        private System.Windows.Forms.Label lblAccent3;
        private ColorPickerButton colorPickerAccent8;
        private System.Windows.Forms.Label lblAccent8;
        private ColorPickerButton colorPickerAccent7;
        private System.Windows.Forms.Label lblAccent7;
        private ColorPickerButton colorPickerAccent6;
        private System.Windows.Forms.Label lbkAccent6;
        private ColorPickerButton colorPickerAccent5;
        private System.Windows.Forms.Label lblAccent5;
    }
}
