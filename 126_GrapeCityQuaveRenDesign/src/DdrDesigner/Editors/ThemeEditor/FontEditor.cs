using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Themes;
using Font = GrapeCity.QuaveRen.Rdl.Themes.Font;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
	internal sealed class FontEditor : UserControl
	{
		// the width of the area that contains the 'ab' text string, before scaling
		private const int ABTextWidth = 30;

		// default font values
		private const string DefaultFontFamily = "Arial";
		private const string DefaultFontStyle = "Italic";
		private const string DefaultFontSize = "10pt";
		private const string DefaultFontWeight = "Thin";

		private static readonly int[] DefaultSizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

		private Font _font = new Font();
		private string _fontTitle = null;

		// the width of the area that contains the 'ab' text string
		// we do not want the whole area to be underlined on selection
		private int _abTextWidth = ABTextWidth.ScaleToCurrentDpiX();

		// indicates that the user has changed the value of any of the font properties 
		private bool _isDirty = false;

		private IContainer components;
		private ListBox listFontSizes;
		private TextBox txtFontSize;
		private Label lblFontSize;
		private ListBox listFontStyles;
		private TextBox txtFontStyle;
		private Label lblFontStyle;
		private ListBox listFontFamilies;
		private TextBox txtFontName;
		private Label lblFontName;
		private Label lblFontTitle;
		private ErrorProvider errorProvider;
		private Label txtFontPreview;

		/// <summary>
		/// Gets or sets the font title.
		/// </summary>
		/// <value>
		/// The font title.
		/// </value>
		public string FontTitle 
		{ 
			get
			{
				return _fontTitle; 
			}
			set
			{
				_fontTitle = value;
				// The title labels the preview and is also used as the sample text drawn in it.
				lblFontTitle.Text = string.Format("{0}:", _fontTitle);
				txtFontPreview.Text = _fontTitle;
			}
		}

		/// <summary>
		/// Gets or sets the edited font.
		/// </summary>
		/// <value>
		/// The edited font.
		/// </value>
		[Browsable(false)]
		internal Font EditedFont
		{
			get 
			{
				return _font; 
			}
			// Empty properties of the incoming font are filled with defaults before the lists are
			// synced, so the lists and preview never see a missing family, style, size or weight.
			set
			{
				_font = value;
				if (string.IsNullOrEmpty(_font.Family))
				{
					_font.Family = DefaultFontFamily;
				}
				if (string.IsNullOrEmpty(_font.Style))
				{
					_font.Style = DefaultFontStyle;
				}
				if (_font.Size.IsUndefined)
				{
					_font.Size = DefaultFontSize;
				}
				if (string.IsNullOrEmpty(_font.Weight))
				{
					_font.Weight = DefaultFontWeight;
				}
				UpdateLists();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the user has changed any of the font properties.
		/// </summary>
		/// <value>
		/// true if any of the font properties was changed; otherwise, false.
		/// </value>
		public bool IsDirty
		{
			get { return _isDirty; }
		}

		/// <summary>
		/// Resets the dirty flag to state 'no changes'.
		/// </summary>
		public void ResetIsDirtyState()
		{
			_isDirty = false;
		}

		/// <summary>
		/// Creates a new instance of the FontEditor class.
		/// </summary>
		public FontEditor()
		{
			InitializeComponent();
			// Lists are filled after InitializeComponent because the list boxes do not exist
			// before it runs.
			InitializeLists();
		}

		/// <summary>
		/// Initializes the content of all the lists in this editor.
		/// </summary>
		private void InitializeLists()
		{
			foreach (FontFamily family in FontFamily.Families)
			{
				listFontFamilies.Items.Add(new FontFamilyWrapper(family));
			}
			foreach (var size in DefaultSizes)
			{
				listFontSizes.Items.Add(new Length(size.ToString() + "pt"));
			}
			listFontStyles.Items.Add(FontStyle.Regular);
			listFontStyles.Items.Add(FontStyle.Bold);
			listFontStyles.Items.Add(FontStyle.Italic);
			listFontStyles.Items.Add(FontStyle.Italic | FontStyle.Bold);
		}

		/// <summary>
		/// Updates the content of all the controls according to the data in the edited font.
		/// </summary>
		private void UpdateLists()
		{
			UpdateFamiliesList();
			UpdateSizesList();
			UpdateStylesList();
		}

		/// <summary>
		/// Updates the content of the styles list according to the data in the edited font.
		/// </summary>
		private void UpdateStylesList()
		{
			FontStyle currentStyle = ResolveFontStyle(EditedFont);
			FontStyle selectedStyle = FontStyle.Regular;
			foreach (FontStyle fontStyle in listFontStyles.Items)
			{
				if (fontStyle == currentStyle)
				{
					selectedStyle = fontStyle;
				}
			}
			listFontStyles.SelectedItem = selectedStyle;
		}

		/// <summary>
		/// Updates the content of the sizes list according to the data in the edited font.
		/// </summary>
		private void UpdateSizesList()
		{
			// Stays empty when the size is invalid or matches no preset; that clears the list
			// selection rather than leaving a stale one.
			Length selectedSize = (string)null;
			Length edited = EditedFont.Size;
			if (edited.IsValid)
			{
				foreach (Length listSize in listFontSizes.Items)
				{
					// Sizes are compared in points, so the same size written in another unit still
					// selects the matching preset.
					if (listSize.ToPoints() == edited.ToPoints())
					{
						selectedSize = listSize;
					}
				}
			}
			listFontSizes.SelectedItem = selectedSize;
		}

		/// <summary>
		/// Updates the content of the families list according to the data in the edited font.
		/// </summary>
		private void UpdateFamiliesList()
		{
			FontFamilyWrapper selectedFontFamily = null;
			foreach (FontFamilyWrapper listFontFamily in listFontFamilies.Items)
			{
				if (string.Equals(listFontFamily.ToString(), EditedFont.Family, StringComparison.InvariantCultureIgnoreCase))
				{
					selectedFontFamily = listFontFamily;
				}
			}
			// A family not installed on this machine leaves the current list selection untouched
			// rather than clearing it.
			if (selectedFontFamily == null)
			{
				return;
			}
			listFontFamilies.SelectedItem = selectedFontFamily;
		}

		/// <summary>
		/// Resolves the font style for the specified font.
		/// </summary>
		/// <param name="font">The font to resolve style for.</param>
		private static FontStyle ResolveFontStyle(Font font)
		{
			FontStyle fontStyle = FontStyle.Regular;
			// Style is compared against DefaultFontStyle, so only "Italic" (any case) yields
			// italic; any other style string resolves to upright.
			if (string.Equals(font.Style, DefaultFontStyle, StringComparison.InvariantCultureIgnoreCase))
			{
				fontStyle |= FontStyle.Italic;
			}

			FontWeight fontWeight = FontWeight.Normal;
			string fontWeightAsString = font.Weight;
			if (!string.IsNullOrEmpty(fontWeightAsString))
			{
				try
				{
					// Weight names are parsed case-insensitively against the FontWeight enum; an
					// unknown name falls back to Normal and is drawn as not bold.
					fontWeight = (FontWeight)Enum.Parse(typeof(FontWeight), fontWeightAsString, true);
				}
				catch (ArgumentException)
				{
					fontWeight = FontWeight.Normal;
				}
			}
			// SemiBold and every heavier weight map to Bold; Medium and every lighter weight map
			// to Regular, since the list offers only four combinations.
			switch (fontWeight)
			{
				case FontWeight.SemiBold:
				case FontWeight.Bold:
				case FontWeight.ExtraBold:
				case FontWeight.Heavy:
				case FontWeight.Bolder:
					fontStyle |= FontStyle.Bold;
					break;
			}
			return fontStyle;
		}

		#region The font family list event handlers.

		/// <summary>
		/// The drawing of a font family item.
		/// </summary>
		/// <param name="context">The target of this event.</param>
		/// <param name="arguments">The parameters of the event.</param>
		private void OnDrawFontFamily(object context, DrawItemEventArgs arguments)
		{
			ListBox sender = context as ListBox;

			// indicates whether the item is selected or not
			bool isSelected = (arguments.State & DrawItemState.Selected) != 0;
			if (isSelected)
			{
				Rectangle r = arguments.Bounds;
				using (Brush backBrush = new SolidBrush(SystemColors.Highlight))
				{
					arguments.Graphics.FillRectangle(backBrush, r);
				}
			}
			else
			{
				arguments.DrawBackground();
			}

			// DrawItem can be raised with Index -1 for an empty list, so the item is read only
			// when the index is in range.
			if (arguments.Index >= 0 && arguments.Index < sender.Items.Count)
			{
				var fontFamily = sender.Items[arguments.Index] as FontFamilyWrapper;
				if (fontFamily != null)
				{
					string fontName = fontFamily.ToString();

					Color foreColor = !isSelected ? SystemColors.ControlText : SystemColors.HighlightText;
					using (Brush foreBrush = new SolidBrush(foreColor))
					{
						// Each item shows a sample "ab" in its own typeface in a fixed-width left
						// strip, then the family name in the list's own font to the right.
						arguments.Graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
						RectangleF b1 = new RectangleF(arguments.Bounds.X, arguments.Bounds.Y, _abTextWidth, arguments.Bounds.Height);
						DrawText(fontName, arguments, "ab", foreBrush, b1, 10f);
					}
					using (Brush foreBrush = new SolidBrush(foreColor))
					{
						// The name strip starts after the sample strip so the selection highlight
						// stays aligned with the text and not under the sample.
						RectangleF b2 = new RectangleF(_abTextWidth, arguments.Bounds.Y,
							arguments.Bounds.Width - _abTextWidth, arguments.Bounds.Height);
						DrawText(listFontFamilies.Font.Name, arguments, fontName, foreBrush, b2, listFontFamilies.Font.Size);
					}
				}
			}

			arguments.DrawFocusRectangle();
		}

		private void OnMeasureFontFamily(object sender, MeasureItemEventArgs e)
		{
			// The row height is scaled for the current DPI so the larger sample text is not
			// clipped on high-DPI displays.
			e.ItemHeight = e.ItemHeight.ScaleToCurrentDpiY();
		}

		/// <summary>
		/// Draws text in a given font.
		/// </summary>
		/// <param name="fontName">The name of a font.</param>
		/// <param name="arguments">Parameters of a drawing operation.</param>
		/// <param name="text">The text to draw.</param>
		/// <param name="brush">The brush for the text.</param>
		/// <param name="bounds">The bounds for the text.</param>
		/// <param name="fontSize">The size for the font.</param>
		private void DrawText(string fontName, DrawItemEventArgs arguments,
			string text, Brush brush, RectangleF bounds, float fontSize = 10f)
		{
			using (var format = new StringFormat())
			{
				format.LineAlignment = StringAlignment.Center;
				format.Alignment = StringAlignment.Center;
				format.FormatFlags = StringFormatFlags.NoWrap;
				if (this.RightToLeft == RightToLeft.Yes)
				{
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
				FontStyle fontStyle = ValidateStyle(fontName, FontStyle.Regular);
				using (System.Drawing.Font font = new System.Drawing.Font(fontName, fontSize, fontStyle))
				{
					arguments.Graphics.DrawString(text, font, brush, bounds, format);
				}
			}
		}


		#endregion

		/// <summary>
		/// Validates a given font style to be usable in a given font.
		/// </summary>
		/// <param name="fontName">The name of a font.</param>
		/// <param name="fontStyle">The font style to test.</param>
		/// <returns>The font style to use with the font.</returns>
		private static FontStyle ValidateStyle(string fontName, FontStyle fontStyle)
		{
			FontFamily ff;
			// A family name not installed leaves the style unchanged; building the System.Drawing
			// font then decides the face.
			try
			{
				ff = new FontFamily(fontName);
			}
			catch (ArgumentException)
			{
				return fontStyle;
			}
			// When the requested style is missing, the first available of Regular, Bold, Italic
			// and Bold Italic replaces it; underline and strikeout are then put back, since they
			// do not depend on the face.
			if (!ff.IsStyleAvailable(fontStyle))
			{
				bool wasUnderline = (fontStyle & FontStyle.Underline) != 0;
				bool wasStrikeout = (fontStyle & FontStyle.Strikeout) != 0;
				if (ff.IsStyleAvailable(FontStyle.Regular))
				{
					fontStyle = FontStyle.Regular;
				}
				else if (ff.IsStyleAvailable(FontStyle.Bold))
				{
					fontStyle = FontStyle.Bold;
				}
				else if (ff.IsStyleAvailable(FontStyle.Italic))
				{
					fontStyle = FontStyle.Italic;
				}
				else if (ff.IsStyleAvailable(FontStyle.Italic | FontStyle.Bold))
				{
					fontStyle = FontStyle.Italic | FontStyle.Bold;
				}
				if (wasUnderline)
				{
					fontStyle |= FontStyle.Underline;
				}
				if (wasStrikeout)
				{
					fontStyle |= FontStyle.Strikeout;
				}
			}
			return fontStyle;
		}

		/// <summary>
		/// Updates the preview control according to the properties of the font.
		/// </summary>
		internal void UpdatePreview()
		{
			string previewFamily = EditedFont.Family;
			Length previewSize = EditedFont.Size;
			float pointSize = previewSize.ToPoints();
			FontStyle previewStyle = ResolveFontStyle(EditedFont);
			previewStyle = ValidateStyle(previewFamily, previewStyle);
			txtFontPreview.Font = new System.Drawing.Font(previewFamily, pointSize, previewStyle);
		}

		/// <summary>
		/// Sets the current font family.
		/// </summary>
		/// <param name="context">The target of the event.</param>
		/// <param name="e">Event parameters.</param>
		private void OnFontFamilyChanged(object context, EventArgs e)
		{
			// SelectedItem is a FontFamilyWrapper, whose ToString gives the family name stored in
			// the font.
			string family = listFontFamilies.SelectedItem.ToString();
			if (string.Compare(EditedFont.Family, family, true) != 0)
			{
				_isDirty = true;
			}
			EditedFont.Family = family;
			txtFontName.Text = EditedFont.Family;
			UpdatePreview();
		}

		/// <summary>
		/// Sets the current font style.
		/// </summary>
		/// <param name="context">The target of the event.</param>
		/// <param name="e">Event parameters.</param>
		private void OnFontStyleChanged(object context, EventArgs e)
		{
			// The styles list holds only the four values added in InitializeLists, so one of these
			// cases always matches and the strings are never left empty.
			FontStyle newStyle = (FontStyle)listFontStyles.SelectedItem;
			string newFontStyle = string.Empty;
			string newFontWeight = string.Empty;
			switch (newStyle)
			{
				case FontStyle.Regular:
					newFontStyle = "Normal";
					newFontWeight = "Normal";
					break;
				case FontStyle.Italic:
					newFontStyle = DefaultFontStyle;
					newFontWeight = "Normal";
					break;
				case FontStyle.Bold:
					newFontStyle = "Normal";
					newFontWeight = "Bold";
					break;
				case FontStyle.Italic | FontStyle.Bold:
					newFontStyle = DefaultFontStyle;
					newFontWeight = "Bold";
					break;
			}
			// Style and weight are compared case-insensitively, so "bold" against "Bold" does not
			// mark the font as changed.
			if (string.Compare(EditedFont.Style, newFontStyle, true) != 0 || string.Compare(EditedFont.Weight, newFontWeight, true) != 0)
			{
				_isDirty = true;
			}
			EditedFont.Style = newFontStyle;
			EditedFont.Weight = newFontWeight;

			txtFontStyle.Text = newStyle.ToString();
			UpdatePreview();
		}

		/// <summary>
		/// Sets the current font size.
		/// </summary>
		/// <param name="context">The target of the event.</param>
		/// <param name="e">Event parameters.</param>
		private void OnFontSizeChanged(object context, EventArgs e)
		{
			object selected = listFontSizes.SelectedItem;
			{
				Length newSize = Length.Empty;
				if (selected != null)
				{
					newSize = (Length)listFontSizes.SelectedItem;
				}
				// Clearing the selection sets the size to Length.Empty, which also marks the font
				// dirty if a size was set before.
				if (newSize != EditedFont.Size)
				{
					_isDirty = true;
				}
				EditedFont.Size = newSize;
			}
			txtFontSize.Text = EditedFont.Size.ToString();
			UpdatePreview();
		}

		/// <summary>
		/// Validates the font size entered.
		/// </summary>
		/// <param name="context">The target of the event.</param>
		/// <param name="e">Event parameters.</param>
		private void OnFontSizeValidating(object context, CancelEventArgs e)
		{
			string selectedSize = txtFontSize.Text.Trim();
			{
				// A bare number is taken as points: "12" becomes "12pt" before parsing, so the
				// text box and the stored size carry the same unit.
				if (!selectedSize.EndsWith("pt"))
				{
					selectedSize = selectedSize + "pt";
				}
				Length parsed;
				try
				{
					parsed = new Length(selectedSize);
				}
				catch (ArgumentException)
				{
					e.Cancel = true;
					errorProvider.SetError(txtFontSize, Design.Resources.ThemeEditorResources.InvalidFontSize);
					return;
				}
				catch (OverflowException)
				{
					e.Cancel = true;
					errorProvider.SetError(txtFontSize, Design.Resources.ThemeEditorResources.InvalidFontSize);
					return;
				}
				catch (FormatException)
				{
					e.Cancel = true;
					errorProvider.SetError(txtFontSize, Design.Resources.ThemeEditorResources.InvalidFontSize);
					return;
				}
				// Sizes outside 1 to 200 points are rejected even when they parse, e.g. "0.5" or
				// "250pt"; Cancel keeps focus in the box until a valid size is typed.
				if (!parsed.IsValid || parsed.ToPoints() < 1f || parsed.ToPoints() > 200f)
				{
					e.Cancel = true;
					errorProvider.SetError(txtFontSize, Design.Resources.ThemeEditorResources.InvalidFontSize);
					return;
				}
				e.Cancel = false;
				errorProvider.SetError(txtFontSize, string.Empty);
				txtFontSize.Text = selectedSize;
				// The stored size is normalised through Length, then the list is re-synced so a
				// typed value matching a preset (e.g. "12pt") selects it, and one that does not
				// (e.g. "13pt") clears the selection.
				EditedFont.Size = parsed.ToString();
				UpdateSizesList();
				UpdatePreview();
			}
			// Only a successful validation reaches this line; every failed parse returns above
			// without setting the dirty flag.
			_isDirty = true;
		}

		private void FontEditor_Load(object context, EventArgs e)
		{
			this.ResetLayout();
		}

		internal void ResetLayout()
		{
			// Moves each label to its left position and shifts its controls by the overlap,
			// narrowing them by the same amount so their right edges stay put.
			Action<Label, Control[], int> reLayout = (label, reLayoutControls, labelLeftPosition) =>
			{
				label.Left = labelLeftPosition;
				var shrink = label.Right - reLayoutControls[0].Left;
				// Nothing to move when the label already ends where the controls begin.
				if (shrink == 0)
					return;
				Array.ForEach(reLayoutControls, control =>
				{
					control.Left += shrink;
					control.Width -= shrink;
				});
			};
			reLayout(lblFontName, new Control[] { txtFontName, txtFontPreview, listFontFamilies }, 0);

			const int spaceBetween = 10;
			// Columns are laid out left to right, each starting 10 pixels past the previous
			// column's text box, so the order of these calls matters.
			reLayout(lblFontStyle, new Control[] { txtFontStyle, listFontStyles }, txtFontName.Right + spaceBetween);
			reLayout(lblFontSize, new Control[] { txtFontSize, listFontSizes }, txtFontStyle.Right + spaceBetween);

			lblFontTitle.Left = lblFontName.Left;
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FontEditor));
			this.listFontSizes = new ListBox();
			this.txtFontSize = new TextBox();
			this.lblFontSize = new Label();
			this.listFontStyles = new ListBox();
			this.txtFontStyle = new TextBox();
			this.lblFontStyle = new Label();
			this.listFontFamilies = new ListBox();
			this.txtFontName = new TextBox();
			this.lblFontName = new Label();
			this.lblFontTitle = new Label();
			this.errorProvider = new ErrorProvider(this.components);
			this.txtFontPreview = new Label();
			((ISupportInitialize)this.errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// listFontSizes
			// 
			this.listFontSizes.FormattingEnabled = true;
			resources.ApplyResources(this.listFontSizes, "listFontSizes");
			this.listFontSizes.Name = "listFontSizes";
			this.listFontSizes.SelectedValueChanged += new EventHandler(this.OnFontSizeChanged);
			// 
			// txtFontSize
			// 
			resources.ApplyResources(this.txtFontSize, "txtFontSize");
			this.txtFontSize.Name = "txtFontSize";
			this.txtFontSize.TabStop = false;
			this.txtFontSize.Validating += new CancelEventHandler(this.OnFontSizeValidating);
			// 
			// lblFontSize
			// 
			resources.ApplyResources(this.lblFontSize, "lblFontSize");
			this.lblFontSize.FlatStyle = FlatStyle.Flat;
			this.lblFontSize.Name = "lblFontSize";
			// 
			// listFontStyles
			// 
			this.listFontStyles.FormattingEnabled = true;
			resources.ApplyResources(this.listFontStyles, "listFontStyles");
			this.listFontStyles.Name = "listFontStyles";
			this.listFontStyles.SelectedValueChanged += new EventHandler(this.OnFontStyleChanged);
			// 
			// txtFontStyle
			// 
			resources.ApplyResources(this.txtFontStyle, "txtFontStyle");
			this.txtFontStyle.Name = "txtFontStyle";
			this.txtFontStyle.ReadOnly = true;
			this.txtFontStyle.TabStop = false;
			// 
			// lblFontStyle
			// 
			resources.ApplyResources(this.lblFontStyle, "lblFontStyle");
			this.lblFontStyle.FlatStyle = FlatStyle.Flat;
			this.lblFontStyle.Name = "lblFontStyle";
			// 
			// listFontFamilies
			// 
			this.listFontFamilies.DrawMode = DrawMode.OwnerDrawVariable;
			this.listFontFamilies.FormattingEnabled = true;
			resources.ApplyResources(this.listFontFamilies, "listFontFamilies");
			this.listFontFamilies.Name = "listFontFamilies";
			this.listFontFamilies.DrawItem += new DrawItemEventHandler(this.OnDrawFontFamily);
			this.listFontFamilies.MeasureItem += new MeasureItemEventHandler(this.OnMeasureFontFamily);
			this.listFontFamilies.SelectedIndexChanged += new EventHandler(this.OnFontFamilyChanged);
			// 
			// txtFontName
			// 
			resources.ApplyResources(this.txtFontName, "txtFontName");
			this.txtFontName.Name = "txtFontName";
			this.txtFontName.ReadOnly = true;
			this.txtFontName.TabStop = false;
			// 
			// lblFontName
			// 
			resources.ApplyResources(this.lblFontName, "lblFontName");
			this.lblFontName.FlatStyle = FlatStyle.Flat;
			this.lblFontName.Name = "lblFontName";
			// 
			// lblFontTitle
			// 
			resources.ApplyResources(this.lblFontTitle, "lblFontTitle");
			this.lblFontTitle.FlatStyle = FlatStyle.Flat;
			this.lblFontTitle.Name = "lblFontTitle";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// txtFontPreview
			// 
			this.txtFontPreview.BorderStyle = BorderStyle.FixedSingle;
			this.txtFontPreview.FlatStyle = FlatStyle.Flat;
			resources.ApplyResources(this.txtFontPreview, "txtFontPreview");
			this.txtFontPreview.Name = "txtFontPreview";
			// 
			// FontEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Transparent;
			this.Controls.Add(this.txtFontPreview);
			this.Controls.Add(this.listFontSizes);
			this.Controls.Add(this.txtFontSize);
			this.Controls.Add(this.lblFontSize);
			this.Controls.Add(this.listFontStyles);
			this.Controls.Add(this.txtFontStyle);
			this.Controls.Add(this.lblFontStyle);
			this.Controls.Add(this.listFontFamilies);
			this.Controls.Add(this.txtFontName);
			this.Controls.Add(this.lblFontName);
			this.Controls.Add(this.lblFontTitle);
			this.Name = "FontEditor";
			this.Load += new EventHandler(this.FontEditor_Load);
			((ISupportInitialize)this.errorProvider).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Wraps a font family so that the list shows its name.
		/// </summary>
		private sealed class FontFamilyWrapper
		{
			private readonly FontFamily _fontFamily;

			public FontFamilyWrapper(FontFamily fontFamily)
			{
				_fontFamily = fontFamily;
			}

			public FontFamily WrappedObject
			{
				get { return _fontFamily; }
			}

			public override string ToString()
			{
				return _fontFamily.Name;
			}
		}

		/// <summary>
		/// The weights a font can have.
		/// </summary>
		private enum FontWeight
		{
			Lighter = 0,
			Thin = 1,
			ExtraLight = 2,
			Light = 3,
			Normal = 4,
			Medium = 5,
			SemiBold = 6,
			Bold = 7,
			ExtraBold = 8,
			Heavy = 9,
			Bolder = 10,
		}
	}
}
