/*
 * Hosts one tab for each part of a Theme (colors, major and minor fonts, images and constants) and
 * gives each editor the matching part of a single Theme object. The constructor loads a default
 * theme. Assigning Theme re-targets every editor and clears their dirty flags. Constants are
 * copied into a grid and are written back into ConstantsDictionary only when Theme is read while
 * that editor is dirty.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	using GrapeCity.QuaveRen.Rdl.Themes;
	using Properties;
	using System;

	[ToolboxItem(false)]
	public class ThemeEditor : UserControl
	{

		Theme _theme;
		/// <summary>
		/// Must be stored before InitializeComponent, which constructs ConstantsEditor with it.
		/// </summary>
		readonly IServiceProvider _serviceProvider;

		private IContainer components;
		private TabControl tabs;
		private TabPage tabPageColors;
		private ColorsEditor _colorsEditor;
		private TabPage tabPageFonts;
		private FontEditor _minorFontEditor;
		private FontEditor _majorFontEditor;
		private TabPage tabPageImages;
		private ImagesEditor _imagesEditor;
		private TabPage tabPageConstants;
		private ConstantsEditor _constantsEditor;

		public ThemeEditor(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
			InitializeComponent();

			// Runs after InitializeComponent so that resource strings replace the designer's fixed
			// tab and font titles.
			Localize();

			_theme = Utils.GetDefaultTheme(true);
			InitializeEditors(_theme);
			// Loading the default theme is not a user edit, so every dirty flag starts cleared.
			ResetEditorsIsDirtyState();
		}

		private void Localize()
		{
			tabPageImages.Text = ThemeEditorResources.Images;
			tabPageFonts.Text = ThemeEditorResources.Fonts;
			tabPageConstants.Text = ThemeEditorResources.Constants;
			tabPageColors.Text = ThemeEditorResources.Colors;
			_majorFontEditor.FontTitle = ThemeEditorResources.MajorFont;
			_minorFontEditor.FontTitle = ThemeEditorResources.MinorFont;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Theme Theme
		{
			get
			{
				// Reading this property writes pending constant edits into the theme, so it has a
				// side effect.
				if (_constantsEditor.IsDirty)
				{
					_constantsEditor.StoreDataGridValues(_theme.ConstantsDictionary);
				}
				return _theme;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("theme");

				// The Colors tab is selected even when the same theme is assigned again.
				tabs.SelectTab(tabPageColors);

				// Re-assigning an equal theme returns early, so the editors and their dirty flags
				// stay as they were.
				if (_theme.Equals(value))
					return;

				_theme = value;

				InitializeEditors(_theme);
				ResetEditorsIsDirtyState();
			}
		}

		private void InitializeEditors(Theme theme)
		{
			_majorFontEditor.EditedFont = theme.Fonts.MajorFont;
			_minorFontEditor.EditedFont = theme.Fonts.MinorFont;
			_imagesEditor.Images = theme.Images;
			_colorsEditor.Colors = theme.Colors;
			_constantsEditor.SetDataGridValues(theme.ConstantsDictionary);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDirty
		{
			get
			{
				// True when at least one of the five editors has unsaved changes.
				return
					_colorsEditor.IsDirty ||
					_minorFontEditor.IsDirty ||
					_majorFontEditor.IsDirty ||
					_constantsEditor.IsDirty ||
					_imagesEditor.IsDirty;
			}
		}

		public void ResetEditorsIsDirtyState()
		{
			_colorsEditor.ResetIsDirtyState();
			_majorFontEditor.ResetIsDirtyState();
			_minorFontEditor.ResetIsDirtyState();
			_imagesEditor.ResetIsDirtyState();
			_constantsEditor.ResetIsDirtyState();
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
			tabs = new TabControl();
			tabPageColors = new TabPage();
			_colorsEditor = new ColorsEditor();
			tabPageFonts = new TabPage();
			_minorFontEditor = new FontEditor();
			_majorFontEditor = new FontEditor();
			tabPageImages = new TabPage();
			_imagesEditor = new ImagesEditor();
			tabPageConstants = new TabPage();
			_constantsEditor = new ConstantsEditor(_serviceProvider);
			tabs.SuspendLayout();
			tabPageColors.SuspendLayout();
			tabPageFonts.SuspendLayout();
			tabPageImages.SuspendLayout();
			tabPageConstants.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabs
			// 
			tabs.Controls.Add(tabPageColors);
			tabs.Controls.Add(tabPageFonts);
			tabs.Controls.Add(tabPageImages);
			tabs.Controls.Add(tabPageConstants);
			tabs.Dock = DockStyle.Fill;
			tabs.Location = new System.Drawing.Point(0, 0);
			tabs.Name = "tabs";
			tabs.SelectedIndex = 0;
			tabs.Size = new System.Drawing.Size(596, 496);
			tabs.TabIndex = 2;
			// 
			// tabPageColors
			// 
			tabPageColors.BackColor = System.Drawing.Color.Transparent;
			tabPageColors.Controls.Add(_colorsEditor);
			tabPageColors.Location = new System.Drawing.Point(4, 22);
			tabPageColors.Name = "tabPageColors";
			tabPageColors.Padding = new Padding(3, 3, 3, 3);
			tabPageColors.Size = new System.Drawing.Size(588, 470);
			tabPageColors.TabIndex = 0;
			tabPageColors.Text = "Colors";
			tabPageColors.UseVisualStyleBackColor = true;
			// 
			// _colorsEditor
			// 
			_colorsEditor.BackColor = System.Drawing.Color.Transparent;
			_colorsEditor.Location = new System.Drawing.Point(19, 7);
			_colorsEditor.Margin = new Padding(4, 4, 4, 4);
			_colorsEditor.Name = "_colorsEditor";
			_colorsEditor.Size = new System.Drawing.Size(550, 445);
			_colorsEditor.TabIndex = 0;
			// 
			// tabPageFonts
			// 
			tabPageFonts.BackColor = System.Drawing.Color.Transparent;
			tabPageFonts.Controls.Add(_minorFontEditor);
			tabPageFonts.Controls.Add(_majorFontEditor);
			tabPageFonts.Location = new System.Drawing.Point(4, 22);
			tabPageFonts.Name = "tabPageFonts";
			tabPageFonts.Padding = new Padding(3, 3, 3, 3);
			tabPageFonts.Size = new System.Drawing.Size(588, 470);
			tabPageFonts.TabIndex = 1;
			tabPageFonts.Text = "Fonts";
			tabPageFonts.UseVisualStyleBackColor = true;
			// 
			// _minorFontEditor
			// 
			_minorFontEditor.BackColor = System.Drawing.Color.Transparent;
			_minorFontEditor.FontTitle = "Minor Font";
			_minorFontEditor.Location = new System.Drawing.Point(9, 234);
			_minorFontEditor.Margin = new Padding(4, 4, 4, 4);
			_minorFontEditor.Name = "_minorFontEditor";
			_minorFontEditor.Size = new System.Drawing.Size(580, 230);
			_minorFontEditor.TabIndex = 1;
			// 
			// _majorFontEditor
			// 
			_majorFontEditor.BackColor = System.Drawing.Color.Transparent;
			_majorFontEditor.FontTitle = "Major Font";
			_majorFontEditor.Location = new System.Drawing.Point(9, 7);
			_majorFontEditor.Margin = new Padding(4, 4, 4, 4);
			_majorFontEditor.Name = "_majorFontEditor";
			_majorFontEditor.Size = new System.Drawing.Size(580, 230);
			_majorFontEditor.TabIndex = 0;
			// 
			// tabPageImages
			// 
			tabPageImages.BackColor = System.Drawing.Color.Transparent;
			tabPageImages.Controls.Add(_imagesEditor);
			tabPageImages.Location = new System.Drawing.Point(4, 22);
			tabPageImages.Name = "tabPageImages";
			tabPageImages.Size = new System.Drawing.Size(588, 470);
			tabPageImages.TabIndex = 2;
			tabPageImages.Text = "Images";
			tabPageImages.UseVisualStyleBackColor = true;
			// 
			// _imagesEditor
			// 
			_imagesEditor.BackColor = System.Drawing.Color.Transparent;
			_imagesEditor.Location = new System.Drawing.Point(9, 0);
			_imagesEditor.Margin = new Padding(4, 4, 4, 4);
			_imagesEditor.Name = "_imagesEditor";
			_imagesEditor.Size = new System.Drawing.Size(571, 460);
			_imagesEditor.TabIndex = 0;
			// 
			// tabPageConstants
			// 
			tabPageConstants.Controls.Add(_constantsEditor);
			tabPageConstants.Location = new System.Drawing.Point(4, 22);
			tabPageConstants.Name = "tabPageConstants";
			tabPageConstants.Padding = new Padding(3, 3, 3, 3);
			tabPageConstants.Size = new System.Drawing.Size(588, 470);
			tabPageConstants.TabIndex = 3;
			tabPageConstants.Text = "Constants";
			tabPageConstants.UseVisualStyleBackColor = true;
			// 
			// _constantsEditor
			// 
			_constantsEditor.Location = new System.Drawing.Point(9, 0);
			_constantsEditor.Margin = new Padding(4, 4, 4, 4);
			_constantsEditor.Name = "_constantsEditor";
			_constantsEditor.Size = new System.Drawing.Size(571, 460);
			_constantsEditor.TabIndex = 0;
			// 
			// ThemeEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(tabs);
			this.Name = "MainControl";
			this.Size = new System.Drawing.Size(596, 496);
			tabs.ResumeLayout(false);
			tabPageColors.ResumeLayout(false);
			tabPageFonts.ResumeLayout(false);
			tabPageImages.ResumeLayout(false);
			tabPageConstants.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
