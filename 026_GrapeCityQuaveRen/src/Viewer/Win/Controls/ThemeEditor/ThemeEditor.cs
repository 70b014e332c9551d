/*
 * Edits one theme in four tabs (colors, fonts, images and constants), each handled by a child
 * editor bound to parts of the same Theme object. The control starts on a default theme that
 * includes the default image. Assigning Theme rebinds every child editor and clears all dirty
 * flags. Reading Theme first writes pending constants from the grid back into the theme. The
 * images editor changes the theme's own collection directly, so those edits need no copy back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.QuaveRen.PageReportModel;
using Themes = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Viewer.Win.Properties;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	[ToolboxItem(false)]
	public class ThemeEditor : UserControl
	{
		private Themes.Theme _theme;
		/// <summary>
		/// Passed to the constants editor inside InitializeComponent, so it must be assigned before
		/// that call.
		/// </summary>
		private readonly IServiceProvider _serviceProvider;

		public ThemeEditor(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
			InitializeComponent();
			// Runs after InitializeComponent because it sets text on controls created there,
			// replacing the designer's literal tab and font titles.
			Localize();
			this._theme = Utils.GetDefaultTheme(addDefaultImage:true);
			InitializeEditors(this._theme);
			this.ResetEditorsIsDirtyState();
		}

		private void Localize()
		{
			tabPageImages.Text = ThemeEditorResources.Images;
			tabPageFonts.Text = ThemeEditorResources.Fonts;
			tabPageConstants.Text = ThemeEditorResources.Constants;
			tabPageColors.Text = ThemeEditorResources.Colors;
			this._majorFontEditor.FontTitle = ThemeEditorResources.MajorFont;
			this._minorFontEditor.FontTitle = ThemeEditorResources.MinorFont;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Themes.Theme Theme
		{
            get
            {
				if (this._constantsEditor.IsDirty)
				{
					// Constants are copied into the theme's dictionary only while that editor is
					// dirty, so repeated reads without edits do not rewrite them.
					this._constantsEditor.StoreDataGridValues(this._theme.ConstantsDictionary);
				}

				return this._theme; 
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("theme");

				// The colors tab is selected even when the same theme is assigned again and
				// nothing else changes.
				this.tabs.SelectTab(this.tabPageColors);
				
				// An equal theme skips rebinding, so unsaved edits and dirty flags survive the
				// assignment.
				if (this._theme.Equals(value))
					return;//make sure that we do use the same theme..

				this._theme = value;
                InitializeEditors(this._theme);
				// Clearing the flags after binding keeps a freshly loaded theme from counting as
				// edited.
				this.ResetEditorsIsDirtyState();
			}
		}

        private void InitializeEditors(Themes.Theme theme)
        {
			this._majorFontEditor.EditedFont = theme.Fonts.MajorFont;
			this._minorFontEditor.EditedFont = theme.Fonts.MinorFont;
			this._imagesEditor.Images = theme.Images;
			this._colorsEditor.Colors = theme.Colors;
			this._constantsEditor.SetDataGridValues(theme.ConstantsDictionary);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDirty
		{
			get 
			{ 
				// True as soon as any of the five child editors has unsaved changes.
				return this._colorsEditor.IsDirty || 
					   this._minorFontEditor.IsDirty || 
					   this._majorFontEditor.IsDirty || 
					   this._constantsEditor.IsDirty || 
					   this._imagesEditor.IsDirty; 
			}
		}

		public void ResetEditorsIsDirtyState()
		{
			this._colorsEditor.ResetIsDirtyState();
			this._majorFontEditor.ResetIsDirtyState();
			this._minorFontEditor.ResetIsDirtyState();
			this._imagesEditor.ResetIsDirtyState();
			this._constantsEditor.ResetIsDirtyState();
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabs = new System.Windows.Forms.TabControl();
			this.tabPageColors = new System.Windows.Forms.TabPage();
			this._colorsEditor = new GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor.ColorsEditor();
			this.tabPageFonts = new System.Windows.Forms.TabPage();
			this._minorFontEditor = new GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor.FontEditor();
			this._majorFontEditor = new GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor.FontEditor();
			this.tabPageImages = new System.Windows.Forms.TabPage();
			this._imagesEditor = new GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor.ImagesEditor();
			this.tabPageConstants = new System.Windows.Forms.TabPage();
            _constantsEditor = new GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor.ConstantsEditor(this._serviceProvider);
			this.tabs.SuspendLayout();
			this.tabPageColors.SuspendLayout();
			this.tabPageFonts.SuspendLayout();
			this.tabPageImages.SuspendLayout();
			this.tabPageConstants.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			this.tabs.Controls.Add(this.tabPageColors);
			this.tabs.Controls.Add(this.tabPageFonts);
			this.tabs.Controls.Add(this.tabPageImages);
			this.tabs.Controls.Add(this.tabPageConstants);
			this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabs.Location = new System.Drawing.Point(0, 0);
			this.tabs.Name = "tabs";
			this.tabs.SelectedIndex = 0;
			this.tabs.Size = new System.Drawing.Size(596, 496);
			this.tabs.TabIndex = 2;
			// 
			// tabPageColors
			// 
			this.tabPageColors.BackColor = Color.Transparent;
			this.tabPageColors.Controls.Add(this._colorsEditor);
			this.tabPageColors.Location = new System.Drawing.Point(4, 22);
			this.tabPageColors.Name = "tabPageColors";
			this.tabPageColors.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageColors.Size = new System.Drawing.Size(588, 470);
			this.tabPageColors.TabIndex = 0;
			this.tabPageColors.Text = "Colors";
			this.tabPageColors.UseVisualStyleBackColor = true;
			// 
			// _colorsEditor
			// 
			this._colorsEditor.BackColor = System.Drawing.Color.Transparent;
			this._colorsEditor.Location = new System.Drawing.Point(19, 7);
			this._colorsEditor.Margin = new System.Windows.Forms.Padding(4);
			this._colorsEditor.Name = "_colorsEditor";
			this._colorsEditor.Size = new System.Drawing.Size(550, 445);
			this._colorsEditor.TabIndex = 0;
			// 
			// tabPageFonts
			// 
			this.tabPageFonts.BackColor = Color.Transparent;
			this.tabPageFonts.Controls.Add(this._minorFontEditor);
			this.tabPageFonts.Controls.Add(this._majorFontEditor);
			this.tabPageFonts.Location = new System.Drawing.Point(4, 22);
			this.tabPageFonts.Name = "tabPageFonts";
			this.tabPageFonts.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageFonts.Size = new System.Drawing.Size(588, 470);
			this.tabPageFonts.TabIndex = 1;
			this.tabPageFonts.Text = "Fonts";
			this.tabPageFonts.UseVisualStyleBackColor = true;
			// 
			// _minorFontEditor
			// 
			this._minorFontEditor.BackColor = System.Drawing.Color.Transparent;
			this._minorFontEditor.FontTitle = "Minor Font";
            this._minorFontEditor.Location = new System.Drawing.Point(9, 234);
            this._minorFontEditor.Margin = new System.Windows.Forms.Padding(4);
			this._minorFontEditor.Name = "_minorFontEditor";
			this._minorFontEditor.Size = new System.Drawing.Size(580, 230);
			this._minorFontEditor.TabIndex = 1;
			// 
			// _majorFontEditor
			// 
			this._majorFontEditor.BackColor = System.Drawing.Color.Transparent;
			this._majorFontEditor.FontTitle = "Major Font";
            this._majorFontEditor.Location = new System.Drawing.Point(9, 7);
            this._majorFontEditor.Margin = new System.Windows.Forms.Padding(4);
			this._majorFontEditor.Name = "_majorFontEditor";
			this._majorFontEditor.Size = new System.Drawing.Size(580, 230);
			this._majorFontEditor.TabIndex = 0;
			// 
			// tabPageImages
			// 
			this.tabPageImages.BackColor = Color.Transparent;
			this.tabPageImages.Controls.Add(this._imagesEditor);
			this.tabPageImages.Location = new System.Drawing.Point(4, 22);
			this.tabPageImages.Name = "tabPageImages";
			this.tabPageImages.Size = new System.Drawing.Size(588, 470);
			this.tabPageImages.TabIndex = 2;
			this.tabPageImages.Text = "Images";
			this.tabPageImages.UseVisualStyleBackColor = true;
			// 
			// _imagesEditor
			// 
			this._imagesEditor.BackColor = System.Drawing.Color.Transparent;
			this._imagesEditor.Location = new System.Drawing.Point(9, 0);
			this._imagesEditor.Margin = new System.Windows.Forms.Padding(4);
			this._imagesEditor.Name = "_imagesEditor";
			this._imagesEditor.Size = new System.Drawing.Size(571, 460);
			this._imagesEditor.TabIndex = 0;
			// 
			// tabPageConstants
			// 
			this.tabPageConstants.Controls.Add(this._constantsEditor);
			this.tabPageConstants.Location = new System.Drawing.Point(4, 22);
			this.tabPageConstants.Name = "tabPageConstants";
			this.tabPageConstants.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageConstants.Size = new System.Drawing.Size(588, 470);
			this.tabPageConstants.TabIndex = 3;
			this.tabPageConstants.Text = "Constants";
            this.tabPageConstants.UseVisualStyleBackColor = true;
			// 
			// _constantsEditor
			// 
			this._constantsEditor.Location = new System.Drawing.Point(9, 0);
			this._constantsEditor.Margin = new System.Windows.Forms.Padding(4);
			this._constantsEditor.Name = "_constantsEditor";
			this._constantsEditor.Size = new System.Drawing.Size(571, 460);
			this._constantsEditor.TabIndex = 0;
			// 
			// MainControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabs);
			this.Name = "MainControl";
			this.Size = new System.Drawing.Size(596, 496);
			this.tabs.ResumeLayout(false);
			this.tabPageColors.ResumeLayout(false);
			this.tabPageFonts.ResumeLayout(false);
			this.tabPageImages.ResumeLayout(false);
			this.tabPageConstants.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion Component Designer generated code

		#region UI Components

		private IContainer components;
		private System.Windows.Forms.TabControl tabs;
		private TabPage tabPageColors;
		private GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor.ColorsEditor _colorsEditor;
		private TabPage tabPageFonts;
		FontEditor _minorFontEditor;
		FontEditor _majorFontEditor;
		private TabPage tabPageImages;
		private ImagesEditor _imagesEditor;
		private TabPage tabPageConstants;
		private ConstantsEditor _constantsEditor;
		#endregion
	}

	
}
