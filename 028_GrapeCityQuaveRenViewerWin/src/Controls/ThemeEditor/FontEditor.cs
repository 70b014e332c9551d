/*
 * A Windows Forms control that edits a theme font's family, style/weight and size through three
 * list boxes, with text boxes echoing each choice and a label showing a preview. Assigning
 * EditedFont fills empty values with defaults and calls UpdateLists, which selects matching list
 * entries; the selection-change handlers then write the chosen values back into that same font
 * object, update the text boxes, rebuild the preview and set the dirty flag when a value differs.
 * ResolveFontStyle maps style and weight strings to a FontStyle, OnFontStyleChanged maps them
 * back, and ValidateStyle falls back to a style the family supports before a preview Font is
 * built. Callers read IsDirty and clear it with ResetIsDirtyState.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Properties;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	internal sealed class FontEditor : UserControl
	{
		/// <summary>
		/// Point sizes offered in the size list; each becomes a Length such as "8pt".
		/// </summary>
		private static readonly int[] DefaultSizes = new int[]
			{ 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

		/// <summary>
		/// Holds a FontFamily so the list box shows only the family name through ToString, and the
		/// draw and selection handlers can recover that name.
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
				get
				{
					return _fontFamily;
				}
			}

			public override string ToString()
			{
				return _fontFamily.Name;
			}
		}

		/// <summary>
		/// Declaration order matters: ResolveFontStyle treats every value from SemiBold upward,
		/// including Bolder, as bold.
		/// </summary>
		private enum FontWeight
		{
			Lighter,
			Thin,
			ExtraLight,
			Light,
			Normal,
			Medium,
			SemiBold,
			Bold,
			ExtraBold,
			Heavy,
			Bolder
		}

		private string _fontTitle;
		private GrapeCity.QuaveRen.Rdl.Themes.Font _font = new GrapeCity.QuaveRen.Rdl.Themes.Font();
		/// <summary>
		/// Pixel width of the "ab" sample column at the left of each family item; the family name
		/// is drawn after it.
		/// </summary>
		private const int ABTextWidth = 30;
		private const string DefaultFontFamily = "Arial";
		private const string DefaultFontStyle = "Italic";
		private const string DefaultFontSize = "10pt";
		private const string DefaultFontWeight = "Thin";
		/// <summary>
		/// Set by the change handlers and by a valid typed size; only ResetIsDirtyState clears it.
		/// </summary>
		private bool _isDirty;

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

		public FontEditor()
		{
			InitializeComponent();
			InitializeLists();
		}

		private void InitializeLists()
		{
			foreach (FontFamily family in FontFamily.Families)
				listFontFamilies.Items.Add(new FontFamilyWrapper(family));

			foreach (int size in DefaultSizes)
				listFontSizes.Items.Add(new GrapeCity.QuaveRen.PageReportModel.Length(size + "pt"));

			listFontStyles.Items.Add(FontStyle.Regular);
			listFontStyles.Items.Add(FontStyle.Bold);
			listFontStyles.Items.Add(FontStyle.Italic);
			listFontStyles.Items.Add(FontStyle.Bold | FontStyle.Italic);
		}

		private void UpdateLists()
		{
			UpdateFamiliesList();
			UpdateSizesList();
			UpdateStylesList();
		}

		/// <summary>
		/// ResolveFontStyle only yields Regular, Bold, Italic or Bold|Italic, all four of which are
		/// list entries, so the Regular fallback only matters if the list contents change.
		/// </summary>
		private void UpdateStylesList()
		{
			FontStyle fontStyle = ResolveFontStyle(EditedFont);
			FontStyle newInputForListFontStyles = FontStyle.Regular;
			foreach (FontStyle item in listFontStyles.Items)
				if (item == fontStyle)
					newInputForListFontStyles = item;
			listFontStyles.SelectedItem = newInputForListFontStyles;
		}

		/// <summary>
		/// Matches by points rather than by text, so a size stored in another unit selects the list
		/// entry with the same point value; when nothing matches, the placeholder built from a null
		/// string is assigned instead.
		/// </summary>
		private void UpdateSizesList()
		{
			GrapeCity.QuaveRen.PageReportModel.Length newInputForListFontSizes =
				(GrapeCity.QuaveRen.PageReportModel.Length)(string)null;
			var editedFontSize = EditedFont.Size;
			if (editedFontSize.IsValid)
			{
				foreach (GrapeCity.QuaveRen.PageReportModel.Length item in listFontSizes.Items)
				{
					if (item.ToPoints() == editedFontSize.ToPoints())
					{
						newInputForListFontSizes = item;
					}
				}
			}
			listFontSizes.SelectedItem = newInputForListFontSizes;
		}

		/// <summary>
		/// Compares names case-insensitively; when no installed family matches, the current
		/// selection is left as it is, so the family handler does not run.
		/// </summary>
		private void UpdateFamiliesList()
		{
			FontFamilyWrapper newInputForListFontFamilies = null;
			foreach (FontFamilyWrapper item in listFontFamilies.Items)
				if (string.Equals(item.ToString(), EditedFont.Family, StringComparison.InvariantCultureIgnoreCase))
					newInputForListFontFamilies = item;
			if (newInputForListFontFamilies is not null)
			{
				listFontFamilies.SelectedItem = newInputForListFontFamilies;
			}
		}

		/// <summary>
		/// Example: Style "italic" with Weight "Bold" gives Italic|Bold; Weight "Thin" or an
		/// unparsable weight such as "heavyish" leaves only the italic bit, because the parse
		/// failure falls back to Normal.
		/// </summary>
		private static FontStyle ResolveFontStyle(GrapeCity.QuaveRen.Rdl.Themes.Font font)
		{
			FontStyle fontStyle = FontStyle.Regular;
			if (string.Equals(font.Style, DefaultFontStyle, StringComparison.InvariantCultureIgnoreCase))
				fontStyle = FontStyle.Italic;
			FontWeight fontWeight = FontWeight.Normal;
			string value = font.Weight;
			if (!string.IsNullOrEmpty(value))
			{
				try
				{
					fontWeight = (FontWeight)Enum.Parse(typeof(FontWeight), value, true);
				}
				catch (ArgumentException)
				{
					fontWeight = FontWeight.Normal;
				}
			}
			if (fontWeight >= FontWeight.SemiBold)
				fontStyle |= FontStyle.Bold;
			return fontStyle;
		}

		/// <summary>
		/// Selected items are filled with the highlight colour by hand; other items use the default
		/// background.
		/// </summary>
		private void OnDrawFontFamily(object sender, DrawItemEventArgs e)
		{
			ListBox listBox = sender as ListBox;

			// Draw the background.
			bool selected = (e.State & DrawItemState.Selected) != 0;
			if (!selected)
				e.DrawBackground();
			else
			{
				Rectangle bounds = e.Bounds;
				using (Brush background = new SolidBrush(SystemColors.Highlight))
					e.Graphics.FillRectangle(background, bounds);
			}

			if (e.Index >= 0 && e.Index < listBox.Items.Count)
			{
				FontFamilyWrapper fontFamilyWrapper = listBox.Items[e.Index] as FontFamilyWrapper;
				if (fontFamilyWrapper != null)
				{
					string itemName = fontFamilyWrapper.ToString();
					Color textColor = selected ? SystemColors.HighlightText : SystemColors.ControlText;
					using (Brush textBrush = new SolidBrush(textColor))
					{
						e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

						// Draw the "ab" sample text in the item's font.
						RectangleF abBounds = new RectangleF(
							e.Bounds.X, e.Bounds.Y, ABTextWidth, e.Bounds.Height);
						// Renders "ab" in the item's own family so each entry previews its face,
						// while the name beside it uses the list's font.
						DrawSampleText(itemName, e, "ab", textBrush, abBounds);
					}

					using (Brush textBrush = new SolidBrush(textColor))
					{
						// Draw the item name.
						RectangleF fontNameBounds = new RectangleF(
							ABTextWidth, e.Bounds.Y, e.Bounds.Width - ABTextWidth, e.Bounds.Height);
						e.Graphics.DrawString(itemName,
							e.Font,
							textBrush, fontNameBounds);
					}
				}
			}

			// Indicate keyboard focus
			e.DrawFocusRectangle();
		}

		/// <summary>
		/// The sample is drawn at 10 points and centred in abBounds without wrapping; its style
		/// goes through ValidateStyle first, because building a Font in a style the family lacks
		/// throws.
		/// </summary>
		private void DrawSampleText(string name, DrawItemEventArgs e, string sampleText, Brush abBrush, RectangleF abBounds)
		{
			using (StringFormat stringFormat = new StringFormat())
			{
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				if (RightToLeft == RightToLeft.Yes)
				{
					stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
				FontStyle fontStyle = ValidateStyle(name, FontStyle.Regular);

				using (Font validFont = new Font(name, 10, fontStyle))
				{
					e.Graphics.DrawString(sampleText, validFont, abBrush, abBounds, stringFormat);
				}
			}
		}

		/// <summary>
		/// If the family name cannot be resolved, the requested style is returned unchanged.
		/// Otherwise an unsupported style is replaced by the first available of Regular, Bold,
		/// Italic and Bold|Italic, and any underline or strikeout bits are added back. Example:
		/// Italic on a family that only has Bold becomes Bold.
		/// </summary>
		private static FontStyle ValidateStyle(string fontName, FontStyle fontStyle)
		{
			FontFamily fontFamily;
			try
			{
				fontFamily = new FontFamily(fontName);
			}
			catch (ArgumentException)
			{
				return fontStyle;
			}
			if (!fontFamily.IsStyleAvailable(fontStyle))
			{
				bool underline = (fontStyle & FontStyle.Underline) != 0;
				bool strikeout = (fontStyle & FontStyle.Strikeout) != 0;
				if (fontFamily.IsStyleAvailable(FontStyle.Regular))
				{
					fontStyle = FontStyle.Regular;
				}
				else if (fontFamily.IsStyleAvailable(FontStyle.Bold))
				{
					fontStyle = FontStyle.Bold;
				}
				else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
				{
					fontStyle = FontStyle.Italic;
				}
				else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
				{
					fontStyle = FontStyle.Bold | FontStyle.Italic;
				}

				if (underline)
				{
					fontStyle |= FontStyle.Underline;
				}
				if (strikeout)
				{
					fontStyle |= FontStyle.Strikeout;
				}

			}
			return fontStyle;
		}

		/// <summary>
		/// Builds a new Font from the edited family, point size and resolved style on every call
		/// and assigns it to the preview label.
		/// </summary>
		internal void UpdatePreview()
		{
			string fontName = EditedFont.Family;
			float fontSize = EditedFont.Size.ToPoints();
			FontStyle fontStyle = ResolveFontStyle(EditedFont);
			fontStyle = ValidateStyle(fontName, fontStyle);
			txtFontPreview.Font = new Font(fontName, fontSize, fontStyle);
		}

		#region Events handling
		/// <summary>
		/// Dirty is set only when the name differs case-insensitively; the family is still
		/// reassigned so the echoed text uses the list's spelling.
		/// </summary>
		private void OnFontFamilyChanged(object sender, EventArgs e)
		{
			string fontName = listFontFamilies.SelectedItem.ToString();
			if (string.Compare(EditedFont.Family, fontName, true) != 0)
			{
				_isDirty = true;
			}
			EditedFont.Family = fontName;
			txtFontName.Text = EditedFont.Family;
			UpdatePreview();
		}

		/// <summary>
		/// Each of the four list entries maps to a style and weight pair that ResolveFontStyle
		/// reads back to the same entry: Bold|Italic becomes "Italic" with "Bold".
		/// </summary>
		private void OnFontStyleChanged(object sender, EventArgs e)
		{
			FontStyle fontStyle = (FontStyle)listFontStyles.SelectedItem;
			string styleValue = string.Empty;
			string weightValue = string.Empty;
			switch (fontStyle)
			{
				case FontStyle.Regular:
					styleValue = "Normal";
					weightValue = "Normal";
					break;
				case FontStyle.Italic:
					styleValue = FontEditor.DefaultFontStyle;
					weightValue = "Normal";
					break;
				case FontStyle.Bold:
					styleValue = "Normal";
					weightValue = "Bold";
					break;
				case FontStyle.Bold | FontStyle.Italic:
					styleValue = FontEditor.DefaultFontStyle;
					weightValue = "Bold";
					break;
			}
			if (string.Compare(EditedFont.Style, styleValue, true) != 0 ||
				string.Compare(EditedFont.Weight, weightValue, true) != 0)
			{
				_isDirty = true;
			}
			EditedFont.Style = styleValue;
			EditedFont.Weight = weightValue;
			txtFontStyle.Text = fontStyle.ToString();
			UpdatePreview();
		}

		private void OnFontSizeChanged(object sender, EventArgs e)
		{
			// Nothing selected, as after UpdateSizesList finds no match, keeps the current size.
			GrapeCity.QuaveRen.PageReportModel.Length fontSize = listFontSizes.SelectedItem != null
				? (GrapeCity.QuaveRen.PageReportModel.Length)listFontSizes.SelectedItem
				: EditedFont.Size;
			// A list pick sets dirty only when the size really differs.
			if (fontSize != EditedFont.Size)
			{
				_isDirty = true;
			}
			EditedFont.Size = fontSize;
			txtFontSize.Text = EditedFont.Size.ToString();
			UpdatePreview();
		}

		/// <summary>
		/// Text without a "pt" suffix is treated as points, so "12" becomes "12pt". Parse errors
		/// and values outside 1 to 200 points cancel validation and show the error; "300" gives
		/// 300pt and is rejected.
		/// </summary>
		private void OnFontSizeValidating(object sender, CancelEventArgs e)
		{
			string fontSizeString = txtFontSize.Text.Trim();
			if (!fontSizeString.EndsWith("pt"))
			{
				fontSizeString = fontSizeString + "pt";
			}

			GrapeCity.QuaveRen.PageReportModel.Length fontSize;
			try
			{
				fontSize = new(fontSizeString);
			}
			catch (ArgumentException)
			{
				e.Cancel = true;
				errorProvider.SetError(txtFontSize, ThemeEditorResources.InvalidFontSize);
				return;
			}
			catch (OverflowException)
			{
				e.Cancel = true;
				errorProvider.SetError(txtFontSize, ThemeEditorResources.InvalidFontSize);
				return;
			}
			catch (FormatException)
			{
				e.Cancel = true;
				errorProvider.SetError(txtFontSize, ThemeEditorResources.InvalidFontSize);
				return;
			}
			// A valid size is stored, and UpdateSizesList then selects the list entry with the
			// same point value, or none, which runs OnFontSizeChanged.
			if (fontSize.IsValid && fontSize.ToPoints() >= 1 && fontSize.ToPoints() <= 200)
			{
				e.Cancel = false;
				errorProvider.SetError(txtFontSize, string.Empty);
				txtFontSize.Text = fontSizeString;
				EditedFont.Size = (GrapeCity.QuaveRen.PageReportModel.Length)fontSize.ToString();
				UpdateSizesList();
				UpdatePreview();
				// Marked dirty even when the typed size equals the current one.
				_isDirty = true;
				return;
			}
			e.Cancel = true;
			errorProvider.SetError(txtFontSize, ThemeEditorResources.InvalidFontSize);
		}

		private void FontEditor_Load(object sender, EventArgs e)
		{
			ResetLayout();
		}

		/// <summary>
		/// Places each label at the given left edge and shifts its controls by how far the label's
		/// right edge passes the first control's left edge, narrowing them by the same amount so
		/// their right edges stay put. Example: label right at 60 and text box left at 50 gives a
		/// shift of 10. A negative overlap moves them left and widens them instead.
		/// </summary>
		internal void ResetLayout()
		{
			Action<Label, Control[], int> layoutReviewer = (label, reLayoutControls, labelLeftPosition) => {
				label.Left = labelLeftPosition;
				var shrink = label.Right - reLayoutControls[0].Left;
				if (shrink is 0) return;
				Array.ForEach(reLayoutControls, control => {
					control.Left += shrink;
					control.Width -= shrink;
				});
			};

			layoutReviewer(lblFontName, new Control[] { txtFontName, txtFontPreview, listFontFamilies }, 0);
			// Each later column starts 10 pixels after the previous column's text box, so the
			// calls must run in this order.
			layoutReviewer(lblFontStyle, new Control[] { txtFontStyle, listFontStyles }, (txtFontName.Right + 10));
			layoutReviewer(lblFontSize, new Control[] { txtFontSize, listFontSizes }, (txtFontStyle.Right + 10));
			lblFontTitle.Left = lblFontName.Left;
		}

		#endregion

		[Browsable(false)]
		internal GrapeCity.QuaveRen.Rdl.Themes.Font EditedFont
		{
			set
			{
				// The given object is kept and changed in place, and the handlers below write into
				// it as well.
				_font = value;
				if (string.IsNullOrEmpty(_font.Family))
					_font.Family = FontEditor.DefaultFontFamily;
				if (string.IsNullOrEmpty(_font.Style))
					_font.Style = FontEditor.DefaultFontStyle;
				if (_font.Size.IsUndefined)
					_font.Size = (GrapeCity.QuaveRen.PageReportModel.Length)FontEditor.DefaultFontSize;
				if (string.IsNullOrEmpty(_font.Weight))
					_font.Weight = FontEditor.DefaultFontWeight;
				// The selection changes made here can run the change handlers and set the dirty
				// flag, so callers may need ResetIsDirtyState after assigning.
				UpdateLists();
			}
			get { return _font; }
		}

		/// <summary>
		/// The title labels the control with a trailing colon and is also the preview's sample
		/// text.
		/// </summary>
		public string FontTitle
		{
			get
			{
				return _fontTitle;
			}
			set
			{
				_fontTitle = value;
				lblFontTitle.Text = string.Format("{0}:", _fontTitle);
				txtFontPreview.Text = _fontTitle;
			}
		}

		public bool IsDirty
		{
			get { return _isDirty; }
		}

		public void ResetIsDirtyState()
		{
			_isDirty = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires the selection handlers of all three lists and size validation; the family list is
		/// owner-drawn for the "ab" samples, and the name and style text boxes are read-only, so
		/// only the size can be typed.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FontEditor));
			listFontSizes = new ListBox();
			txtFontSize = new TextBox();
			lblFontSize = new Label();
			listFontStyles = new ListBox();
			txtFontStyle = new TextBox();
			lblFontStyle = new Label();
			listFontFamilies = new ListBox();
			txtFontName = new TextBox();
			lblFontName = new Label();
			lblFontTitle = new Label();
			errorProvider = new ErrorProvider(components);
			txtFontPreview = new Label();
			((ISupportInitialize)errorProvider).BeginInit();
			SuspendLayout();
			// 
			// listFontSizes
			// 
			listFontSizes.FormattingEnabled = true;
			resources.ApplyResources(listFontSizes, "listFontSizes");
			listFontSizes.Name = "listFontSizes";
			listFontSizes.SelectedValueChanged += new EventHandler(OnFontSizeChanged);
			// 
			// txtFontSize
			// 
			resources.ApplyResources(txtFontSize, "txtFontSize");
			txtFontSize.Name = "txtFontSize";
			txtFontSize.TabStop = false;
			txtFontSize.Validating += new CancelEventHandler(OnFontSizeValidating);
			// 
			// lblFontSize
			// 
			resources.ApplyResources(lblFontSize, "lblFontSize");
			lblFontSize.FlatStyle = FlatStyle.Flat;
			lblFontSize.Name = "lblFontSize";
			// 
			// listFontStyles
			// 
			listFontStyles.FormattingEnabled = true;
			resources.ApplyResources(listFontStyles, "listFontStyles");
			listFontStyles.Name = "listFontStyles";
			listFontStyles.SelectedValueChanged += new EventHandler(OnFontStyleChanged);
			// 
			// txtFontStyle
			// 
			resources.ApplyResources(txtFontStyle, "txtFontStyle");
			txtFontStyle.Name = "txtFontStyle";
			txtFontStyle.ReadOnly = true;
			txtFontStyle.TabStop = false;
			// 
			// lblFontStyle
			// 
			resources.ApplyResources(lblFontStyle, "lblFontStyle");
			lblFontStyle.FlatStyle = FlatStyle.Flat;
			lblFontStyle.Name = "lblFontStyle";
			// 
			// listFontFamilies
			// 
			listFontFamilies.DrawMode = DrawMode.OwnerDrawVariable;
			listFontFamilies.FormattingEnabled = true;
			resources.ApplyResources(listFontFamilies, "listFontFamilies");
			listFontFamilies.Name = "listFontFamilies";
			listFontFamilies.DrawItem += new DrawItemEventHandler(OnDrawFontFamily);
			listFontFamilies.SelectedIndexChanged += new EventHandler(OnFontFamilyChanged);
			// 
			// txtFontName
			// 
			resources.ApplyResources(txtFontName, "txtFontName");
			txtFontName.Name = "txtFontName";
			txtFontName.ReadOnly = true;
			txtFontName.TabStop = false;
			// 
			// lblFontName
			// 
			resources.ApplyResources(lblFontName, "lblFontName");
			lblFontName.FlatStyle = FlatStyle.Flat;
			lblFontName.Name = "lblFontName";
			// 
			// lblFontTitle
			// 
			resources.ApplyResources(lblFontTitle, "lblFontTitle");
			lblFontTitle.FlatStyle = FlatStyle.Flat;
			lblFontTitle.Name = "lblFontTitle";
			// 
			// errorProvider
			// 
			errorProvider.ContainerControl = this;
			// 
			// txtFontPreview
			// 
			txtFontPreview.BorderStyle = BorderStyle.FixedSingle;
			txtFontPreview.FlatStyle = FlatStyle.Flat;
			resources.ApplyResources(txtFontPreview, "txtFontPreview");
			txtFontPreview.Name = "txtFontPreview";
			// 
			// FontEditor
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Transparent;
			Controls.Add(txtFontPreview);
			Controls.Add(listFontSizes);
			Controls.Add(txtFontSize);
			Controls.Add(lblFontSize);
			Controls.Add(listFontStyles);
			Controls.Add(txtFontStyle);
			Controls.Add(lblFontStyle);
			Controls.Add(listFontFamilies);
			Controls.Add(txtFontName);
			Controls.Add(lblFontName);
			Controls.Add(lblFontTitle);
			Name = "FontEditor";
			Load += new EventHandler(FontEditor_Load);
			((ISupportInitialize)errorProvider).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
