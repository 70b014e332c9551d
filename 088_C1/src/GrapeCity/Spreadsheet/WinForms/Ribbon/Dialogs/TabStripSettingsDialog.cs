/*
 * Lets the user edit a RalraNo's sheet-tab strip in a modal form. The constructor builds the
 * controls. InitWidgets then copies the target's placement, policies, ratio, colors, fonts and tab
 * sizes into the inputs and into a preview spread of at most two sheets. Each change handler
 * writes only to the preview, or to a swatch label, and enables Apply. SavePreferences reads the
 * combos, check box, ratio and general swatch, plus the preview's tab colors, fonts and sizes,
 * back onto the target and raises a settings state change. Swatch labels keep the opening color in
 * Tag so a shared context menu can revert them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.UI;


namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
	// inside the namespace: GrapeCity.Spreadsheet's own Color would hide the GDI+ one the controls take
	using Color = System.Drawing.Color;
	/// <summary>
	/// Modal editor for an RalraNo's sheet-tab strip. Edits go to a small preview spread first and
	/// reach the target spread only through SavePreferences, on OK or Apply. Cancel leaves the
	/// target untouched.
	/// </summary>
	internal class TabStripSettingsDialog : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.Button applyButton;
		internal System.Windows.Forms.Button cancelButton;
		internal System.Windows.Forms.Button okButton;
		internal System.Windows.Forms.TabControl tabControl;
		internal System.Windows.Forms.TabPage generalTab;
		internal System.Windows.Forms.TabPage defaultTab;
		internal System.Windows.Forms.TabPage activeTab;
		internal System.Windows.Forms.GroupBox defaultFontGroup;
		internal System.Windows.Forms.Label defaultTabSizeCaption;
		internal System.Windows.Forms.TextBox defaultTabSizeInput;
		internal System.Windows.Forms.Button defaultForeColorButton;
		internal System.Windows.Forms.Label defaultForeColorSwatch;
		internal System.Windows.Forms.Label defaultForeColorCaption;
		internal System.Windows.Forms.Button defaultBackColorButton;
		internal System.Windows.Forms.Label defaultBackColorSwatch;
		internal System.Windows.Forms.Label defaultBackColorCaption;
		internal System.Windows.Forms.GroupBox activeFontGroup;
		internal System.Windows.Forms.TextBox activeTabSizeInput;
		internal System.Windows.Forms.Label activeTabSizeCaption;
		internal System.Windows.Forms.Button activeForeColorButton;
		internal System.Windows.Forms.Label activeForeColorSwatch;
		internal System.Windows.Forms.Label activeForeColorCaption;
		internal System.Windows.Forms.Button activeBackColorButton;
		internal System.Windows.Forms.Label activeBackColorSwatch;
		internal System.Windows.Forms.Label activeBackColorCaption;
		internal System.Windows.Forms.Label tabStripPlacementLabel;
		internal System.Windows.Forms.ComboBox placementCombo;
		internal System.Windows.Forms.ComboBox policyCombo;
		internal System.Windows.Forms.Label tabStripPolicyLabel;
		internal System.Windows.Forms.Label buttonPolicyLabel;
		internal System.Windows.Forms.ComboBox buttonPolicyCombo;
		internal System.Windows.Forms.CheckBox editableCheck;
		internal System.Windows.Forms.Button backColorSelectButton;
		/// <summary>
		/// Each swatch label shows a chosen color as its BackColor; when no color is set its Text
		/// holds the not-set string instead. Tag keeps the color read from the target when the
		/// dialog opened.
		/// </summary>
		internal System.Windows.Forms.Label backColorSwatch;
		internal System.Windows.Forms.Label backColorCaption;
		internal System.Windows.Forms.GroupBox previewGroup;
		internal FarPoint.Win.Spread.RalraNo previewSpread;
		internal FarPoint.Win.Spread.SheetView previewSheet;
		internal System.Windows.Forms.Label ratioLabel;
		internal System.Windows.Forms.NumericUpDown ratioInput;
		internal System.Windows.Forms.Label ratioPercentLabel;
		internal System.Windows.Forms.Label previewInfoLabel;
		/// <summary>
		/// One menu is shared by all five swatch labels; its SourceControl tells the revert handler
		/// which label was right-clicked.
		/// </summary>
		internal System.Windows.Forms.ContextMenuStrip swatchContextMenu;
		internal System.Windows.Forms.ToolStripMenuItem revertMenuItem;

		internal FontPicker activeFontPicker;
		internal FontPicker defaultFontPicker;
		private IContainer components;
		private ControlResourceManager resAppStr;
		private RalraNo m_ts;
		/// <summary>
		/// SavePreferences compares the general swatch's Text with this string to decide on
		/// Color.Empty, so it must match the text put on the label. InitWidgets replaces the
		/// default with the localized value.
		/// </summary>
		private string sColorNotSet = "Not Set";
		/// <summary>
		/// These hold the form height and preview group height with no extra tab-strip room.
		/// AdjustSize adds its offset to these base values rather than to the current sizes, so
		/// repeated calls do not accumulate.
		/// </summary>
		private int m_SheetHeight;
		private int m_GBPreviewHeight;

		/// <summary>
		/// sheet may be null. InitWidgets then stops after filling the combo lists, and
		/// SavePreferences does nothing.
		/// </summary>
		internal TabStripSettingsDialog(RalraNo sheet)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_ts = sheet;
			resAppStr = new ControlResourceManager(typeof(TabStripSettingsDialog));
			resAppStr.ApplyFormResources(this, null);
			Load += new System.EventHandler(TabStripSettingsDialog_Load);
			// These are captured after InitializeComponent and the form resources, so they are the
			// base sizes; ScaleCore refreshes them if the form is rescaled.
			m_SheetHeight = Size.Height;
			m_GBPreviewHeight = previewGroup.Height;
			// This must come after resAppStr is created, because InitWidgets reads localized
			// strings from it.
			InitWidgets();
		}

		protected override void OnShown(EventArgs e)
		{
			// Sizing waits for Shown so that the preview's skin and tab-strip policy, set in
			// InitWidgets, are final.
			this.AdjustSize();
			base.OnShown(e);
		}

		/// <summary>
		/// Grows the preview group and the form when the preview shows a tab strip and has no skin.
		/// Example: with policy Always, no skin and placement WithScrollBar, addHeight is 10; with
		/// any other placement it is 10 - 7 = 3. With a skin, with policy Never, or with policy
		/// AsNeeded and one sheet, addHeight is 0 and the base heights are restored.
		/// </summary>
		void AdjustSize()
		{
			int addHeight = 0;
			bool showSheetTab = previewSpread.TabStripPolicy == TabStripPolicy.Always || (previewSpread.TabStripPolicy == TabStripPolicy.AsNeeded && previewSpread.Sheets.Count > 1);
			if (previewSpread.Skin == null && showSheetTab)
				addHeight = 10 - (previewSpread.TabStripPlacement == TabStripPlacement.WithScrollBar ? 0 : 7);

			previewGroup.Size = new Size(previewGroup.Size.Width, m_GBPreviewHeight + addHeight);
			this.Height = m_SheetHeight + addHeight;
		}

		/// <summary>
		/// After scaling, the stored base heights are stale, so they are re-read from the scaled
		/// form and preview group. AdjustSize then adds its offset to the scaled values.
		/// </summary>
		protected override void ScaleCore(float dx, float dy)
		{
			base.ScaleCore(dx, dy);

			m_SheetHeight = this.Height;
			m_GBPreviewHeight = previewGroup.Height;
		}

		private void TabStripSettingsDialog_ContextMenu_Popup(System.Object sender, System.EventArgs e)
		{
			revertMenuItem.Text = resAppStr.GetString("Context_Revert");
		}

		private void InitWidgets()
		{
			// This is read before any swatch text is set, so every "not set" label uses the
			// localized string.
			sColorNotSet = Convert.ToString(resAppStr.GetString("Color_NotSet"));

			activeFontPicker = new FontPicker(false, true);
			activeFontPicker.Location = new Point(18, 18);
			activeFontPicker.Name = "activeFontPicker";
			activeFontPicker.Size = new Size(300, 80);
			activeFontPicker.TabIndex = 10;
			activeFontPicker.TabStop = true;
			activeFontPicker.Visible = true;
			FontPicker activeFontPicker2 = activeFontPicker;
			activeFontPicker2.Dock = DockStyle.Fill;
			activeFontPicker2.FontSelected += new System.EventHandler(activeFontPicker_FontSelected);

			activeFontGroup.Controls.Add(this.activeFontPicker);

			defaultFontPicker = new FontPicker(false, true);
			defaultFontPicker.Location = new Point(18, 18);
			defaultFontPicker.Name = "defaultFontPicker";
			defaultFontPicker.Size = new Size(300, 80);
			defaultFontPicker.TabIndex = 10;
			defaultFontPicker.TabStop = true;
			defaultFontPicker.Visible = true;			this.defaultFontPicker.FontSelected += new System.EventHandler(this.defaultFontPicker_FontSelected);
			FontPicker defaultFontPicker2 = defaultFontPicker;
			defaultFontPicker2.Dock = DockStyle.Fill;
			defaultFontGroup.Controls.Add(defaultFontPicker2);

			// Tab and Shift+Tab are mapped to no action in the preview, so the preview does not
			// act on these keys while it has focus.
			InputMap keyMap = this.previewSpread.GetInputMap(InputMapMode.WhenFocused, OperationMode.Normal);
			keyMap.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, 0), SpreadActions.None);
			keyMap.Put(new FarPoint.Win.Spread.Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);


			// Item order must match the enum values. The selected index is cast straight to
			// TabStripPlacement, TabStripPolicy and TabStripButtonPolicy, both here and in
			// SavePreferences.
			placementCombo.Items.Clear();
			placementCombo.Items.AddRange(new object[]
					{
						resAppStr.GetString("TabStrip_Placement1"),
						resAppStr.GetString("TabStrip_Placement2"),
						resAppStr.GetString("TabStrip_Placement3")});
			policyCombo.Items.Clear();
			policyCombo.Items.AddRange(new object[]
					{
						resAppStr.GetString("TabStrip_TabStripPolicy1"),
						resAppStr.GetString("TabStrip_TabStripPolicy2"),
						resAppStr.GetString("TabStrip_TabStripPolicy3")});
			buttonPolicyCombo.Items.Clear();
			buttonPolicyCombo.Items.AddRange(new object[]
					{
						resAppStr.GetString("TabStrip_ButtonPolicy1"),
						resAppStr.GetString("TabStrip_ButtonPolicy2"),
						resAppStr.GetString("TabStrip_ButtonPolicy3")});
			if (m_ts == null)
			{
				return;
			}
			// Setting SelectedIndex raises the SelectedIndexChanged handlers. These already push
			// the value into the preview and enable Apply, which is why Apply is disabled again at
			// the end.
			placementCombo.SelectedIndex = (Int32)m_ts.TabStripPlacement;
			policyCombo.SelectedIndex = (Int32)m_ts.TabStripPolicy;
			buttonPolicyCombo.SelectedIndex = (Int32)m_ts.TabStrip.ButtonPolicy;
			editableCheck.Checked = m_ts.TabStrip.Editable;
			// The ratio is stored as a fraction and shown as a percent, so 0.5 becomes 50. The
			// NumericUpDown keeps its default range of 0 to 100 here.
			ratioInput.Value = (int)(this.m_ts.TabStripRatio * 100);
			if (m_ts.TabStrip.BackColor.IsEmpty)
				backColorSwatch.Text = sColorNotSet;
			else
				backColorSwatch.BackColor = m_ts.TabStrip.BackColor;

            // Control.DefaultFont is a fallback for the pickers only when the target font is null.
            // The preview still receives the target's raw value below.
            activeFontPicker.SelectedFont = m_ts.TabStrip.ActiveSheetTab.Font == null
                ? Control.DefaultFont
                : m_ts.TabStrip.ActiveSheetTab.Font;
            defaultFontPicker.SelectedFont = m_ts.TabStrip.DefaultSheetTab.Font == null ? Control.DefaultFont : m_ts.TabStrip.DefaultSheetTab.Font;

            if (m_ts.Skin != null && previewSpread.Skin != m_ts.Skin)
				previewSpread.Skin = m_ts.Skin;

			previewSpread.TabStripInsertTab = false;
			previewSpread.InterfaceRenderer = this.m_ts.InterfaceRenderer;
			previewSpread.ActiveSheet.VisualStyles = this.m_ts.ActiveSheet.VisualStyles;

			// The preview never has more than two sheets. With one tab and policy AsNeeded, the
			// strip is hidden, which AdjustSize takes into account.
			previewSpread.Sheets.Count = Math.Min(2, this.m_ts.TabStrip.Count);
			previewSpread.TabStrip.BackColor = this.m_ts.TabStrip.BackColor;
			previewSpread.TabStrip.Editable = this.m_ts.TabStrip.Editable;
			previewSpread.TabStrip.ButtonPolicy = this.m_ts.TabStrip.ButtonPolicy;
			previewSpread.TabStripPolicy = this.m_ts.TabStripPolicy;
			previewSpread.TabStripPlacement = this.m_ts.TabStripPlacement;
			previewSpread.TabStripRatio = m_ts.TabStripRatio;

            SheetView sheetView = null;
			// Headers are hidden on every preview sheet, including any sheet added by raising
			// Count above.
			foreach (SheetView sv in previewSpread.Sheets)
			{
				sheetView = sv;
				sheetView.ColumnHeaderVisible = false;
				sheetView.RowHeaderVisible = false;
			}

			defaultBackColorSwatch.ContextMenuStrip = swatchContextMenu;
			defaultForeColorSwatch.ContextMenuStrip = swatchContextMenu;
			activeBackColorSwatch.ContextMenuStrip = swatchContextMenu;
			activeForeColorSwatch.ContextMenuStrip = swatchContextMenu;
			backColorSwatch.ContextMenuStrip = swatchContextMenu;

			// An empty color shows the not-set text and leaves the label's own BackColor. Any
			// other color is shown as the label's BackColor.
			if (m_ts.TabStrip.ActiveSheetTab.ForeColor.IsEmpty)
				activeForeColorSwatch.Text = sColorNotSet;
			else
				activeForeColorSwatch.BackColor = m_ts.TabStrip.ActiveSheetTab.ForeColor;
			if (m_ts.TabStrip.ActiveSheetTab.BackColor.IsEmpty)
				activeBackColorSwatch.Text = sColorNotSet;
			else
				activeBackColorSwatch.BackColor = m_ts.TabStrip.ActiveSheetTab.BackColor;

			if (m_ts.TabStrip.DefaultSheetTab.ForeColor.IsEmpty)
				defaultForeColorSwatch.Text = sColorNotSet;
			else
				defaultForeColorSwatch.BackColor = m_ts.TabStrip.DefaultSheetTab.ForeColor;
			if (m_ts.TabStrip.DefaultSheetTab.BackColor.IsEmpty)
				defaultBackColorSwatch.Text = sColorNotSet;
			else
				defaultBackColorSwatch.BackColor = m_ts.TabStrip.DefaultSheetTab.BackColor;

			// The Tag values, including empty colors, are what the Revert menu item restores.
			activeForeColorSwatch.Tag = m_ts.TabStrip.ActiveSheetTab.ForeColor;
			activeBackColorSwatch.Tag = m_ts.TabStrip.ActiveSheetTab.BackColor;
			defaultForeColorSwatch.Tag = m_ts.TabStrip.DefaultSheetTab.ForeColor;
			defaultBackColorSwatch.Tag = m_ts.TabStrip.DefaultSheetTab.BackColor;
			backColorSwatch.Tag = m_ts.TabStrip.BackColor;

			// The preview receives the target's tab appearance, so SavePreferences writes back the
			// same values for anything the user did not touch.
			previewSpread.TabStrip.ActiveSheetTab.BackColor = m_ts.TabStrip.ActiveSheetTab.BackColor;
			previewSpread.TabStrip.ActiveSheetTab.ForeColor = m_ts.TabStrip.ActiveSheetTab.ForeColor;
			previewSpread.TabStrip.ActiveSheetTab.Font = m_ts.TabStrip.ActiveSheetTab.Font;
			previewSpread.TabStrip.ActiveSheetTab.Size = m_ts.TabStrip.ActiveSheetTab.Size;
			previewSpread.TabStrip.DefaultSheetTab.BackColor = m_ts.TabStrip.DefaultSheetTab.BackColor;
			previewSpread.TabStrip.DefaultSheetTab.ForeColor = m_ts.TabStrip.DefaultSheetTab.ForeColor;
			previewSpread.TabStrip.DefaultSheetTab.Font = m_ts.TabStrip.DefaultSheetTab.Font;
			previewSpread.TabStrip.DefaultSheetTab.Size = m_ts.TabStrip.DefaultSheetTab.Size;

			previewSpread.RightToLeft = m_ts.RightToLeft;

			// Setting Text raises the size TextChanged handlers, which parse the value and write
			// it to the preview.
			defaultTabSizeInput.Text = previewSpread.TabStrip.DefaultSheetTab.Size.ToString();
			activeTabSizeInput.Text = previewSpread.TabStrip.ActiveSheetTab.Size.ToString();

			// The active index is copied only when the preview has that sheet. For example, a
			// target on index 2 leaves the preview's own active sheet, because the preview holds
			// at most two sheets.
			if (m_ts.ActiveSheetIndex < previewSpread.Sheets.Count)
				previewSpread.ActiveSheetIndex = m_ts.ActiveSheetIndex;
			previewSpread.VisualStyles = m_ts.VisualStyles;
			// Apply is disabled last, because the initializations above raised handlers that
			// enable it.
			applyButton.Enabled = false;
		}

		/// <summary>
		/// Controls supply the placement, the policies, Editable, the ratio and the general back
		/// color. The preview supplies the active and default tab colors, fonts and sizes, which
		/// the change handlers keep current.
		/// </summary>
		private void SavePreferences()
		{
			if (m_ts == null) return;
			m_ts.TabStripPlacement = (TabStripPlacement)placementCombo.SelectedIndex;
			m_ts.TabStripPolicy = (TabStripPolicy)policyCombo.SelectedIndex;
			m_ts.TabStrip.ButtonPolicy = (TabStripButtonPolicy)buttonPolicyCombo.SelectedIndex;
			m_ts.TabStrip.Editable = editableCheck.Checked;
			// The percent is turned back into a fraction, so 50 becomes 0.5.
			m_ts.TabStripRatio = (double)ratioInput.Value / 100.0;
			if (backColorSwatch.Text == sColorNotSet)
				m_ts.TabStrip.BackColor = Color.Empty;
			else
				m_ts.TabStrip.BackColor = backColorSwatch.BackColor;
			m_ts.TabStrip.ActiveSheetTab.BackColor = previewSpread.TabStrip.ActiveSheetTab.BackColor;
			m_ts.TabStrip.ActiveSheetTab.ForeColor = previewSpread.TabStrip.ActiveSheetTab.ForeColor;
			m_ts.TabStrip.ActiveSheetTab.Font = previewSpread.TabStrip.ActiveSheetTab.Font;
			m_ts.TabStrip.ActiveSheetTab.Size = previewSpread.TabStrip.ActiveSheetTab.Size;
			m_ts.TabStrip.DefaultSheetTab.BackColor = previewSpread.TabStrip.DefaultSheetTab.BackColor;
			m_ts.TabStrip.DefaultSheetTab.ForeColor = previewSpread.TabStrip.DefaultSheetTab.ForeColor;
			m_ts.TabStrip.DefaultSheetTab.Font = previewSpread.TabStrip.DefaultSheetTab.Font;
			m_ts.TabStrip.DefaultSheetTab.Size = previewSpread.TabStrip.DefaultSheetTab.Size;

			// The workbook's UI manager, when present, is told that settings changed. When it is
			// null, only the target's properties change.
			var uiManager = this.m_ts.AsWorkbook().WorkbookSet.UIManager;
            if (uiManager != null)
            {
				var stateEventArgs = new WorkbookStateEventArgs();
                stateEventArgs.Settings = true;
				uiManager.OnStateChanged(stateEventArgs);
			}
			
		}
		
		/// <summary>
		/// okButton's DialogResult closes the form; this handler saves the values first.
		/// </summary>
		private void TabStrip_OKButton_Click(object sender, System.EventArgs e)
		{
			SavePreferences();
		}


		/// <summary>
		/// Apply stays disabled until the next change handler enables it again.
		/// </summary>
		private void TabStrip_ApplyButton_Click(object sender, System.EventArgs e)
		{
			SavePreferences();
			applyButton.Enabled = false;
		}

		private void TabStrip_TabStripPlacement_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A bottom strip leaves room for the horizontal scroll bar as needed. Other placements
			// turn it off. Placement changes the extra height, so the form is resized.
			previewSpread.TabStripPlacement = (TabStripPlacement)placementCombo.SelectedIndex;
			if (previewSpread.TabStripPlacement == TabStripPlacement.Bottom)
				previewSpread.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
			else
				previewSpread.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
			applyButton.Enabled = true;
			AdjustSize();
		}

		private void TabStrip_TabStripPolicy_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The policy decides whether the strip is shown, which changes the height AdjustSize
			// adds.
			previewSpread.TabStripPolicy = (TabStripPolicy)policyCombo.SelectedIndex;
			applyButton.Enabled = true;
			AdjustSize();
		}

		private void TabStrip_TabStripButtonPolicy_SelectedIndexChanged(object sender, EventArgs e)
		{
			previewSpread.TabStrip.ButtonPolicy = (TabStripButtonPolicy)buttonPolicyCombo.SelectedIndex;
			applyButton.Enabled = true;
		}


		/// <summary>
		/// Any exception is caught and ignored, so the preview keeps its last ratio and Apply is
		/// not enabled.
		/// </summary>
		private void TabStrip_Ratio_TextChanged(object sender, EventArgs e)
		{
			try
			{
				previewSpread.TabStripRatio = (double)ratioInput.Value / 100.0;
				applyButton.Enabled = true;
			}
			catch (Exception)
			{
			}
		}

		private void TabStrip_Editable_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			previewSpread.TabStrip.Editable = editableCheck.Checked;
			applyButton.Enabled = true;
		}

		/// <summary>
		/// The target swatch is chosen by comparing the button's Name with the names set in
		/// InitializeComponent, so renaming a button detaches it from its swatch. The dialog opens
		/// with the swatch's current BackColor.
		/// </summary>
		private void TabStrip_ColorSelect_Click(System.Object sender, System.EventArgs e)
		{
			ColorDialog TabStripColorDialog = new ColorDialog();
			TabStripColorDialog.AllowFullOpen = true;
			TabStripColorDialog.SolidColorOnly = true;
			TabStripColorDialog.FullOpen = true;

			if (((Button)sender).Name == "TabStrip_BackColorSelect")
				TabStripColorDialog.Color = backColorSwatch.BackColor;
			else if (((Button)sender).Name == "TabStrip_ActiveForeColorSelect")
				TabStripColorDialog.Color = activeForeColorSwatch.BackColor;
			else if (((Button)sender).Name == "TabStrip_ActiveBackColorSelect")
				TabStripColorDialog.Color = activeBackColorSwatch.BackColor;
			else if (((Button)sender).Name == "TabStrip_DefaultForeColorSelect")
				TabStripColorDialog.Color = defaultForeColorSwatch.BackColor;
			else if (((Button)sender).Name == "TabStrip_DefaultBackColorSelect")
				TabStripColorDialog.Color = defaultBackColorSwatch.BackColor;

			// Cancelling the color dialog leaves the swatch and the preview unchanged.
			if (TabStripColorDialog.ShowDialog(this) != DialogResult.OK)
				return;

			if (((Button)sender).Name == "TabStrip_BackColorSelect")
			{
				backColorSwatch.BackColor = TabStripColorDialog.Color;
				// Clearing Text marks the swatch as set; for the general swatch, SavePreferences
				// relies on this to save the color instead of Color.Empty.
				backColorSwatch.Text = null;
				previewSpread.TabStrip.BackColor = backColorSwatch.BackColor;
			}
			else if (((Button)sender).Name == "TabStrip_ActiveForeColorSelect")
			{
				activeForeColorSwatch.BackColor = TabStripColorDialog.Color;
				activeForeColorSwatch.Text = null;
				previewSpread.TabStrip.ActiveSheetTab.ForeColor = activeForeColorSwatch.BackColor;
			}
			else if (((Button)sender).Name == "TabStrip_ActiveBackColorSelect")
			{
				activeBackColorSwatch.BackColor = TabStripColorDialog.Color;
				activeBackColorSwatch.Text = null;
				previewSpread.TabStrip.ActiveSheetTab.BackColor = activeBackColorSwatch.BackColor;
			}
			else if (((Button)sender).Name == "TabStrip_DefaultForeColorSelect")
			{
				defaultForeColorSwatch.BackColor = TabStripColorDialog.Color;
				defaultForeColorSwatch.Text = null;
				previewSpread.TabStrip.DefaultSheetTab.ForeColor = defaultForeColorSwatch.BackColor;
			}
			else if (((Button)sender).Name == "TabStrip_DefaultBackColorSelect")
			{
				defaultBackColorSwatch.BackColor = TabStripColorDialog.Color;
				defaultBackColorSwatch.Text = null;
				previewSpread.TabStrip.DefaultSheetTab.BackColor = defaultBackColorSwatch.BackColor;
			}
			applyButton.Enabled = true;
		}

		/// <summary>
		/// Restores the right-clicked swatch to its opening color from Tag. With a non-empty Tag,
		/// the label shows that color and the matching preview property gets it. With an empty or
		/// null Tag, the label shows the not-set text on the system Control color and the preview
		/// property becomes Color.Empty.
		/// </summary>
		private void TabStrip_RevertColor_Click(System.Object sender, System.EventArgs e)
		{
			// Tag is null only on a swatch that InitWidgets never filled, which happens when the
			// target is null.
			if (((Label)swatchContextMenu.SourceControl).Tag != null)
			{
				if (!((Color)(((Label)swatchContextMenu.SourceControl).Tag)).IsEmpty)
				{
					((Label)swatchContextMenu.SourceControl).Text = null;
					((Label)swatchContextMenu.SourceControl).BackColor = (Color)(((Label)swatchContextMenu.SourceControl).Tag);
					if (activeForeColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.ActiveSheetTab.ForeColor = activeForeColorSwatch.BackColor;
					else if (activeBackColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.ActiveSheetTab.BackColor = activeBackColorSwatch.BackColor;
					else if (defaultForeColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.DefaultSheetTab.ForeColor = defaultForeColorSwatch.BackColor;
					else if (defaultBackColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.DefaultSheetTab.BackColor = defaultBackColorSwatch.BackColor;
					else if (backColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.BackColor = backColorSwatch.BackColor;
				}
				else
				{
					((Label)swatchContextMenu.SourceControl).Text = resAppStr.GetString("Color_NotSet");
					((Label)swatchContextMenu.SourceControl).BackColor = System.Drawing.SystemColors.Control;
					if (activeForeColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.ActiveSheetTab.ForeColor = Color.Empty;
					else if (activeBackColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.ActiveSheetTab.BackColor = Color.Empty;
					else if (defaultForeColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.DefaultSheetTab.ForeColor = Color.Empty;
					else if (defaultBackColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.DefaultSheetTab.BackColor = Color.Empty;
					else if (backColorSwatch == (Label)swatchContextMenu.SourceControl)
						previewSpread.TabStrip.BackColor = Color.Empty;
				}
			}
			else
			{
				((Label)swatchContextMenu.SourceControl).Text = resAppStr.GetString("Color_NotSet");
				((Label)swatchContextMenu.SourceControl).BackColor = System.Drawing.SystemColors.Control;
				if (activeForeColorSwatch == (Label)swatchContextMenu.SourceControl)
					previewSpread.TabStrip.ActiveSheetTab.ForeColor = Color.Empty;
				else if (activeBackColorSwatch == (Label)swatchContextMenu.SourceControl)
					previewSpread.TabStrip.ActiveSheetTab.BackColor = Color.Empty;
				else if (defaultForeColorSwatch == (Label)swatchContextMenu.SourceControl)
					previewSpread.TabStrip.DefaultSheetTab.ForeColor = Color.Empty;
				else if (defaultBackColorSwatch == (Label)swatchContextMenu.SourceControl)
					previewSpread.TabStrip.DefaultSheetTab.BackColor = Color.Empty;
				else if (backColorSwatch == (Label)swatchContextMenu.SourceControl)
					previewSpread.TabStrip.BackColor = Color.Empty;
			}
			applyButton.Enabled = true;
		}
		private void TabStrip_CMenu_Popup(System.Object sender, EventArgs e)
		{
			revertMenuItem.Text = resAppStr.GetString("Context_Revert");
		}
		/// <summary>
		/// The chosen font reaches only the preview; SavePreferences copies it from there.
		/// </summary>
		private void activeFontPicker_FontSelected(System.Object sender, EventArgs e)
		{
			previewSpread.TabStrip.ActiveSheetTab.Font = activeFontPicker.SelectedFont;
			applyButton.Enabled = true;
		}

		private void defaultFontPicker_FontSelected(System.Object sender, EventArgs e)
		{
			previewSpread.TabStrip.DefaultSheetTab.Font = defaultFontPicker.SelectedFont;
			applyButton.Enabled = true;
		}

		/// <summary>
		/// Empty text or a lone minus sign is skipped so the user can keep typing a negative
		/// number. Otherwise the text is parsed and written to the preview, then the preview's size
		/// is written back to the box. If parsing fails, for example on "12a" or a number beyond
		/// the Int32 range, or if the setter throws, the box shows the preview's size again with
		/// the text selected and a message appears.
		/// </summary>
		private void TabStrip_ActiveTabSize_TextChanged(System.Object sender, System.EventArgs e)
		{
			try
			{
				if (activeTabSizeInput.Text.Length > 0 & activeTabSizeInput.Text != "-")
				{
					previewSpread.TabStrip.ActiveSheetTab.Size = Convert.ToInt32(activeTabSizeInput.Text);
					activeTabSizeInput.Text = previewSpread.TabStrip.ActiveSheetTab.Size.ToString();
				}
			}
			catch
			{
				activeTabSizeInput.Text = previewSpread.TabStrip.ActiveSheetTab.Size.ToString();
				activeTabSizeInput.SelectAll();
				MessageBox.Show(resAppStr.GetString("TabStrip_Size_Error"), m_ts.MessageBoxCaption);
			}
			// Apply is enabled even when the text was skipped or rejected.
			applyButton.Enabled = true;
		}

		/// <summary>
		/// This works the same as the active tab size handler, but for the default sheet tab.
		/// </summary>
		private void TabStrip_DefaultTabSize_TextChanged(System.Object sender, System.EventArgs e)
		{
			try
			{
				if (defaultTabSizeInput.Text.Length > 0 & defaultTabSizeInput.Text != "-")
				{
					previewSpread.TabStrip.DefaultSheetTab.Size = Convert.ToInt32(defaultTabSizeInput.Text);
					defaultTabSizeInput.Text = previewSpread.TabStrip.DefaultSheetTab.Size.ToString();
				}
			}
			catch
			{
				defaultTabSizeInput.Text = previewSpread.TabStrip.DefaultSheetTab.Size.ToString();
				defaultTabSizeInput.SelectAll();
				MessageBox.Show(resAppStr.GetString("TabStrip_Size_Error"), m_ts.MessageBoxCaption);
			}
			applyButton.Enabled = true;
		}

		/// <summary>
		/// The dialog takes the owner's icon when shown with an owner, replacing the resource icon.
		/// </summary>
		private void TabStripSettingsDialog_Load(object sender, EventArgs e)
		{
			if (Owner != null)
				Icon = Owner.Icon;
		}

		#region "dispose"

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region "UI designer generated code"
		/// <summary>
		/// Handlers are attached right after each control is created. The combo, check box, ratio
		/// and size handlers are therefore live when InitWidgets later sets their values.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new FarPoint.MultilingualResourcesManager(typeof(TabStripSettingsDialog));
			this.applyButton = new System.Windows.Forms.Button();
			this.applyButton.Click += new System.EventHandler(this.TabStrip_ApplyButton_Click);
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.okButton.Click += new System.EventHandler(this.TabStrip_OKButton_Click);
			this.tabControl = new System.Windows.Forms.TabControl();
			this.generalTab = new System.Windows.Forms.TabPage();
			this.ratioPercentLabel = new System.Windows.Forms.Label();
			this.editableCheck = new System.Windows.Forms.CheckBox();
			this.editableCheck.CheckedChanged += new System.EventHandler(this.TabStrip_Editable_CheckedChanged);
			this.ratioLabel = new System.Windows.Forms.Label();
			this.ratioInput = new System.Windows.Forms.NumericUpDown();
			this.ratioInput.TextChanged += new System.EventHandler(this.TabStrip_Ratio_TextChanged);
			this.backColorSelectButton = new System.Windows.Forms.Button();
			this.backColorSelectButton.Click += new System.EventHandler(this.TabStrip_ColorSelect_Click);
			this.backColorSwatch = new System.Windows.Forms.Label();
			this.backColorCaption = new System.Windows.Forms.Label();
			this.buttonPolicyCombo = new System.Windows.Forms.ComboBox();
			this.buttonPolicyCombo.SelectedIndexChanged += new System.EventHandler(this.TabStrip_TabStripButtonPolicy_SelectedIndexChanged);
			this.buttonPolicyLabel = new System.Windows.Forms.Label();
			this.policyCombo = new System.Windows.Forms.ComboBox();
			this.policyCombo.SelectedIndexChanged += new System.EventHandler(this.TabStrip_TabStripPolicy_SelectedIndexChanged);
			this.tabStripPolicyLabel = new System.Windows.Forms.Label();
			this.placementCombo = new System.Windows.Forms.ComboBox();
			this.placementCombo.SelectedIndexChanged += new System.EventHandler(this.TabStrip_TabStripPlacement_SelectedIndexChanged);
			this.tabStripPlacementLabel = new System.Windows.Forms.Label();
			this.defaultTab = new System.Windows.Forms.TabPage();
			this.defaultFontGroup = new System.Windows.Forms.GroupBox();
			this.defaultTabSizeInput = new System.Windows.Forms.TextBox();
			this.defaultTabSizeInput.TextChanged += new System.EventHandler(this.TabStrip_DefaultTabSize_TextChanged);
			this.defaultTabSizeCaption = new System.Windows.Forms.Label();
			this.defaultForeColorButton = new System.Windows.Forms.Button();
			this.defaultForeColorButton.Click += new System.EventHandler(this.TabStrip_ColorSelect_Click);
			this.defaultForeColorSwatch = new System.Windows.Forms.Label();
			this.defaultForeColorCaption = new System.Windows.Forms.Label();
			this.defaultBackColorButton = new System.Windows.Forms.Button();
			this.defaultBackColorButton.Click += new System.EventHandler(this.TabStrip_ColorSelect_Click);
			this.defaultBackColorSwatch = new System.Windows.Forms.Label();
			this.defaultBackColorCaption = new System.Windows.Forms.Label();
			this.activeTab = new System.Windows.Forms.TabPage();
			this.activeFontGroup = new System.Windows.Forms.GroupBox();
			this.activeTabSizeInput = new System.Windows.Forms.TextBox();
			this.activeTabSizeInput.TextChanged += new System.EventHandler(this.TabStrip_ActiveTabSize_TextChanged);
			this.activeTabSizeCaption = new System.Windows.Forms.Label();
			this.activeForeColorButton = new System.Windows.Forms.Button();
			this.activeForeColorButton.Click += new System.EventHandler(this.TabStrip_ColorSelect_Click);
			this.activeForeColorSwatch = new System.Windows.Forms.Label();
			this.activeForeColorCaption = new System.Windows.Forms.Label();
			this.activeBackColorButton = new System.Windows.Forms.Button();
			this.activeBackColorButton.Click += new System.EventHandler(this.TabStrip_ColorSelect_Click);
			this.activeBackColorSwatch = new System.Windows.Forms.Label();
			this.activeBackColorCaption = new System.Windows.Forms.Label();
			this.previewGroup = new System.Windows.Forms.GroupBox();
			this.previewSpread = new FarPoint.Win.Spread.RalraNo();
			this.previewSheet = new FarPoint.Win.Spread.SheetView();
			this.previewInfoLabel = new System.Windows.Forms.Label();
			this.swatchContextMenu = new System.Windows.Forms.ContextMenuStrip();
			this.swatchContextMenu.Opened += new System.EventHandler(this.TabStripSettingsDialog_ContextMenu_Popup);
			this.revertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.revertMenuItem.Click += new System.EventHandler(this.TabStrip_RevertColor_Click);
			this.tabControl.SuspendLayout();
			this.generalTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.ratioInput).BeginInit();
			this.defaultTab.SuspendLayout();
			this.activeTab.SuspendLayout();
			this.previewGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.previewSpread).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.previewSheet).BeginInit();
			this.SuspendLayout();
			this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.applyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.applyButton.Location = new System.Drawing.Point(408, 389);
			this.applyButton.Name = "TabStripApplyBtn";
			this.applyButton.Size = new System.Drawing.Size(80, 24);
			this.applyButton.TabIndex = 17;
			this.applyButton.Text = "Apply";
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cancelButton.Location = new System.Drawing.Point(324, 389);
			this.cancelButton.Name = "TabStripCancelBtn";
			this.cancelButton.Size = new System.Drawing.Size(80, 24);
			this.cancelButton.TabIndex = 16;
			this.cancelButton.Text = "Cancel";
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.okButton.Location = new System.Drawing.Point(238, 389);
			this.okButton.Name = "TabStripOKBtn";
			this.okButton.Size = new System.Drawing.Size(80, 24);
			this.okButton.TabIndex = 15;
			this.okButton.Text = "OK";
			this.tabControl.Controls.Add(this.generalTab);
			this.tabControl.Controls.Add(this.defaultTab);
			this.tabControl.Controls.Add(this.activeTab);
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "TabStrip_TabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(480, 288);
			this.tabControl.TabIndex = 0;
			this.generalTab.BackColor = System.Drawing.Color.WhiteSmoke;
			this.generalTab.Controls.Add(this.ratioPercentLabel);
			this.generalTab.Controls.Add(this.editableCheck);
			this.generalTab.Controls.Add(this.ratioLabel);
			this.generalTab.Controls.Add(this.ratioInput);
			this.generalTab.Controls.Add(this.backColorSelectButton);
			this.generalTab.Controls.Add(this.backColorSwatch);
			this.generalTab.Controls.Add(this.backColorCaption);
			this.generalTab.Controls.Add(this.buttonPolicyCombo);
			this.generalTab.Controls.Add(this.buttonPolicyLabel);
			this.generalTab.Controls.Add(this.policyCombo);
			this.generalTab.Controls.Add(this.tabStripPolicyLabel);
			this.generalTab.Controls.Add(this.placementCombo);
			this.generalTab.Controls.Add(this.tabStripPlacementLabel);
			this.generalTab.Location = new System.Drawing.Point(4, 22);
			this.generalTab.Name = "TabStrip_TabsGeneral";
			this.generalTab.Size = new System.Drawing.Size(472, 262);
			this.generalTab.TabIndex = 0;
			this.generalTab.Text = "General";
			this.ratioPercentLabel.Location = new System.Drawing.Point(315, 177);
			this.ratioPercentLabel.Name = "TabStrip_RatioPercentLabel";
			this.ratioPercentLabel.Size = new System.Drawing.Size(32, 18);
			this.ratioPercentLabel.AutoSize = true;
			this.ratioPercentLabel.TabIndex = 13;
			this.ratioPercentLabel.Text = "%";
			this.editableCheck.Location = new System.Drawing.Point(21, 216);
			this.editableCheck.Name = "TabStrip_Editable";
			this.editableCheck.Size = new System.Drawing.Size(160, 24);
			this.editableCheck.TabIndex = 11;
			this.editableCheck.Text = "&Editable";
			this.ratioLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ratioLabel.Location = new System.Drawing.Point(19, 176);
			this.ratioLabel.Name = "TabStrip_RatioLabel";
			this.ratioLabel.Size = new System.Drawing.Size(184, 20);
			this.ratioLabel.AutoSize = true;
			this.ratioLabel.TabIndex = 12;
			this.ratioLabel.Text = "TabStripRatio (as percentage):";
			this.ratioInput.Location = new System.Drawing.Point(213, 176);
			this.ratioInput.Name = "TabStrip_Ratio";
			this.ratioInput.Size = new System.Drawing.Size(99, 20);
			this.ratioInput.TabIndex = 10;
			this.ratioInput.Value = new decimal(new int[] { 50, 0, 0, 0});
			this.backColorSelectButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.backColorSelectButton.Location = new System.Drawing.Point(312, 121);
			this.backColorSelectButton.Name = "TabStrip_BackColorSelect";
			this.backColorSelectButton.Size = new System.Drawing.Size(30, 30);
			this.backColorSelectButton.TabIndex = 8;
			this.backColorSelectButton.Text = "...";
			this.backColorSelectButton.AutoSize = true;
			this.backColorSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.backColorSwatch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.backColorSwatch.Location = new System.Drawing.Point(213, 121);
			this.backColorSwatch.Name = "TabStrip_BackColor";
			this.backColorSwatch.Size = new System.Drawing.Size(96, 32);
			this.backColorSwatch.TabIndex = 7;
			this.backColorSwatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.backColorCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.backColorCaption.Location = new System.Drawing.Point(19, 129);
			this.backColorCaption.Name = "TabStrip_BackColorLabel";
			this.backColorCaption.Size = new System.Drawing.Size(184, 20);
			this.backColorCaption.AutoSize = true;
			this.backColorCaption.TabIndex = 6;
			this.backColorCaption.Text = "Back&Color:";
			this.buttonPolicyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.buttonPolicyCombo.Location = new System.Drawing.Point(211, 84);
			this.buttonPolicyCombo.Name = "TabStrip_TabStripButtonPolicy";
			this.buttonPolicyCombo.Size = new System.Drawing.Size(232, 21);
			this.buttonPolicyCombo.TabIndex = 5;
			this.buttonPolicyLabel.Location = new System.Drawing.Point(19, 84);
			this.buttonPolicyLabel.Name = "TabStrip_TabStripButtonPolicyLabel";
			this.buttonPolicyLabel.Size = new System.Drawing.Size(184, 16);
			this.buttonPolicyLabel.AutoSize = true;
			this.buttonPolicyLabel.TabIndex = 4;
			this.buttonPolicyLabel.Text = "&ButtonPolicy:";
			this.policyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.policyCombo.Location = new System.Drawing.Point(211, 51);
			this.policyCombo.Name = "TabStrip_TabStripPolicy";
			this.policyCombo.Size = new System.Drawing.Size(232, 21);
			this.policyCombo.TabIndex = 3;
			this.tabStripPolicyLabel.Location = new System.Drawing.Point(19, 52);
			this.tabStripPolicyLabel.Name = "TabStrip_TabStripPolicyLabel";
			this.tabStripPolicyLabel.Size = new System.Drawing.Size(184, 16);
			this.tabStripPolicyLabel.AutoSize = true;
			this.tabStripPolicyLabel.TabIndex = 2;
			this.tabStripPolicyLabel.Text = "TabStrip&Policy:";
			this.placementCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.placementCombo.Location = new System.Drawing.Point(211, 18);
			this.placementCombo.Name = "TabStrip_TabStripPlacement";
			this.placementCombo.Size = new System.Drawing.Size(232, 21);
			this.placementCombo.TabIndex = 1;
			this.tabStripPlacementLabel.Location = new System.Drawing.Point(19, 20);
			this.tabStripPlacementLabel.Name = "TabStrip_TabStripPlacementLabel";
			this.tabStripPlacementLabel.Size = new System.Drawing.Size(184, 16);
			this.tabStripPlacementLabel.AutoSize = true;
			this.tabStripPlacementLabel.TabIndex = 0;
			this.tabStripPlacementLabel.Text = "Tab&StripPlacement:";
			this.defaultTab.BackColor = System.Drawing.Color.WhiteSmoke;
			this.defaultTab.Controls.Add(this.defaultFontGroup);
			this.defaultTab.Controls.Add(this.defaultTabSizeInput);
			this.defaultTab.Controls.Add(this.defaultTabSizeCaption);
			this.defaultTab.Controls.Add(this.defaultForeColorButton);
			this.defaultTab.Controls.Add(this.defaultForeColorSwatch);
			this.defaultTab.Controls.Add(this.defaultForeColorCaption);
			this.defaultTab.Controls.Add(this.defaultBackColorButton);
			this.defaultTab.Controls.Add(this.defaultBackColorSwatch);
			this.defaultTab.Controls.Add(this.defaultBackColorCaption);
			this.defaultTab.Location = new System.Drawing.Point(4, 22);
			this.defaultTab.Name = "TabStrip_TabsDefault";
			this.defaultTab.Size = new System.Drawing.Size(472, 262);
			this.defaultTab.TabIndex = 1;
			this.defaultTab.Text = "Default Tab";
			this.defaultFontGroup.Location = new System.Drawing.Point(16, 128);
			this.defaultFontGroup.Name = "TabStrip_DefaultGBFont";
			this.defaultFontGroup.Size = new System.Drawing.Size(450, 120);
			this.defaultFontGroup.TabIndex = 8;
			this.defaultFontGroup.TabStop = false;
			this.defaultFontGroup.Text = "Font";
			this.defaultFontGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.defaultTabSizeInput.Location = new System.Drawing.Point(213, 91);
			this.defaultTabSizeInput.Name = "TabStrip_DefaultTabSize";
			this.defaultTabSizeInput.Size = new System.Drawing.Size(96, 20);
			this.defaultTabSizeInput.TabIndex = 7;
			this.defaultTabSizeInput.Text = "";
			this.defaultTabSizeCaption.Location = new System.Drawing.Point(19, 93);
			this.defaultTabSizeCaption.Name = "TabStrip_DefaultTabSizeLabel";
			this.defaultTabSizeCaption.Size = new System.Drawing.Size(184, 16);
			this.defaultTabSizeCaption.AutoSize = true;
			this.defaultTabSizeCaption.TabIndex = 6;
			this.defaultTabSizeCaption.Text = "&Tab Size:";
			this.defaultForeColorButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.defaultForeColorButton.Location = new System.Drawing.Point(312, 52);
			this.defaultForeColorButton.Name = "TabStrip_DefaultForeColorSelect";
			this.defaultForeColorButton.Size = new System.Drawing.Size(30, 30);
			this.defaultForeColorButton.TabIndex = 5;
			this.defaultForeColorButton.Text = "...";
			this.defaultForeColorButton.AutoSize = true;
			this.defaultForeColorSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.defaultForeColorSwatch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.defaultForeColorSwatch.Location = new System.Drawing.Point(213, 52);
			this.defaultForeColorSwatch.Name = "TabStrip_DefaultForeColor";
			this.defaultForeColorSwatch.Size = new System.Drawing.Size(96, 32);
			this.defaultForeColorSwatch.TabIndex = 4;
			this.defaultForeColorSwatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.defaultForeColorCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.defaultForeColorCaption.Location = new System.Drawing.Point(19, 60);
			this.defaultForeColorCaption.Name = "TabStrip_DefaultForeColorLabel";
			this.defaultForeColorCaption.Size = new System.Drawing.Size(184, 20);
			this.defaultForeColorCaption.AutoSize = true;
			this.defaultForeColorCaption.TabIndex = 3;
			this.defaultForeColorCaption.Text = "&ForeColor:";
			this.defaultBackColorButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.defaultBackColorButton.Location = new System.Drawing.Point(312, 18);
			this.defaultBackColorButton.Name = "TabStrip_DefaultBackColorSelect";
			this.defaultBackColorButton.Size = new System.Drawing.Size(30, 30);
			this.defaultBackColorButton.TabIndex = 2;
			this.defaultBackColorButton.Text = "...";
			this.defaultBackColorButton.AutoSize = true;
			this.defaultBackColorSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.defaultBackColorSwatch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.defaultBackColorSwatch.Location = new System.Drawing.Point(213, 18);
			this.defaultBackColorSwatch.Name = "TabStrip_DefaultBackColor";
			this.defaultBackColorSwatch.Size = new System.Drawing.Size(96, 32);
			this.defaultBackColorSwatch.TabIndex = 1;
			this.defaultBackColorSwatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.defaultBackColorCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.defaultBackColorCaption.Location = new System.Drawing.Point(19, 26);
			this.defaultBackColorCaption.Name = "TabStrip_DefaultBackColorLabel";
			this.defaultBackColorCaption.Size = new System.Drawing.Size(184, 20);
			this.defaultBackColorCaption.AutoSize = true;
			this.defaultBackColorCaption.TabIndex = 0;
			this.defaultBackColorCaption.Text = "&BackColor:";
			this.activeTab.BackColor = System.Drawing.Color.WhiteSmoke;
			this.activeTab.Controls.Add(this.activeFontGroup);
			this.activeTab.Controls.Add(this.activeTabSizeInput);
			this.activeTab.Controls.Add(this.activeTabSizeCaption);
			this.activeTab.Controls.Add(this.activeForeColorButton);
			this.activeTab.Controls.Add(this.activeForeColorSwatch);
			this.activeTab.Controls.Add(this.activeForeColorCaption);
			this.activeTab.Controls.Add(this.activeBackColorButton);
			this.activeTab.Controls.Add(this.activeBackColorSwatch);
			this.activeTab.Controls.Add(this.activeBackColorCaption);
			this.activeTab.Location = new System.Drawing.Point(4, 22);
			this.activeTab.Name = "TabStrip_TabsActive";
			this.activeTab.Size = new System.Drawing.Size(472, 262);
			this.activeTab.TabIndex = 2;
			this.activeTab.Text = "Active Tab";
			this.activeFontGroup.Location = new System.Drawing.Point(16, 128);
			this.activeFontGroup.Name = "TabStrip_ActiveGBFont";
			this.activeFontGroup.Size = new System.Drawing.Size(450, 120);
			this.activeFontGroup.TabIndex = 9;
			this.activeFontGroup.TabStop = false;
			this.activeFontGroup.Text = "Font";
			this.activeFontGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.activeTabSizeInput.Location = new System.Drawing.Point(213, 91);
			this.activeTabSizeInput.Name = "TabStrip_ActiveTabSize";
			this.activeTabSizeInput.Size = new System.Drawing.Size(96, 20);
			this.activeTabSizeInput.TabIndex = 7;
			this.activeTabSizeInput.Text = "";
			this.activeTabSizeCaption.Location = new System.Drawing.Point(19, 93);
			this.activeTabSizeCaption.Name = "TabStrip_ActiveTabSizeLabel";
			this.activeTabSizeCaption.Size = new System.Drawing.Size(184, 16);
			this.activeTabSizeCaption.AutoSize = true;
			this.activeTabSizeCaption.TabIndex = 6;
			this.activeTabSizeCaption.Text = "&Tab Size:";
			this.activeForeColorButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.activeForeColorButton.Location = new System.Drawing.Point(312, 52);
			this.activeForeColorButton.Name = "TabStrip_ActiveForeColorSelect";
			this.activeForeColorButton.Size = new System.Drawing.Size(30, 30);
			this.activeForeColorButton.TabIndex = 5;
			this.activeForeColorButton.Text = "...";
			this.activeForeColorButton.AutoSize = true;
			this.activeForeColorSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.activeForeColorSwatch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.activeForeColorSwatch.Location = new System.Drawing.Point(213, 52);
			this.activeForeColorSwatch.Name = "TabStrip_ActiveForeColor";
			this.activeForeColorSwatch.Size = new System.Drawing.Size(96, 32);
			this.activeForeColorSwatch.TabIndex = 4;
			this.activeForeColorSwatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.activeForeColorCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.activeForeColorCaption.Location = new System.Drawing.Point(19, 60);
			this.activeForeColorCaption.Name = "TabStrip_ActiveForeColorLabel";
			this.activeForeColorCaption.Size = new System.Drawing.Size(184, 20);
			this.activeForeColorCaption.AutoSize = true;
			this.activeForeColorCaption.TabIndex = 3;
			this.activeForeColorCaption.Text = "&ForeColor:";
			this.activeBackColorButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.activeBackColorButton.Location = new System.Drawing.Point(312, 18);
			this.activeBackColorButton.Name = "TabStrip_ActiveBackColorSelect";
			this.activeBackColorButton.Size = new System.Drawing.Size(30, 30);
			this.activeBackColorButton.TabIndex = 2;
			this.activeBackColorButton.Text = "...";
			this.activeBackColorButton.AutoSize = true;
			this.activeBackColorSwatch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.activeBackColorSwatch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.activeBackColorSwatch.Location = new System.Drawing.Point(213, 18);
			this.activeBackColorSwatch.Name = "TabStrip_ActiveBackColor";
			this.activeBackColorSwatch.Size = new System.Drawing.Size(96, 32);
			this.activeBackColorSwatch.TabIndex = 1;
			this.activeBackColorSwatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.activeBackColorCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.activeBackColorCaption.Location = new System.Drawing.Point(19, 26);
			this.activeBackColorCaption.Name = "TabStrip_ActiveBackColorLabel";
			this.activeBackColorCaption.Size = new System.Drawing.Size(184, 20);
			this.activeBackColorCaption.AutoSize = true;
			this.activeBackColorCaption.TabIndex = 0;
			this.activeBackColorCaption.Text = "&BackColor:";
			this.previewGroup.BackColor = System.Drawing.Color.WhiteSmoke;
			this.previewGroup.Controls.Add(this.previewSpread);
			this.previewGroup.Location = new System.Drawing.Point(8, 308);
			this.previewGroup.Name = "TabStrip_GBPreview";
			this.previewGroup.Size = new System.Drawing.Size(480, 58);
			this.previewGroup.TabIndex = 14;
			this.previewGroup.TabStop = false;
			this.previewGroup.Text = "Preview";
			this.previewGroup.Padding = new System.Windows.Forms.Padding(6);
			this.previewSpread.About = "3.0.1005.2002";
			this.previewSpread.AccessibleDescription = "";
			this.previewSpread.AutoClipboard = false;
			this.previewSpread.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.previewSpread.Location = new System.Drawing.Point(16, 18);
			this.previewSpread.Name = "RalraNo1";
			this.previewSpread.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.previewSpread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {previewSheet});
			this.previewSpread.Size = new System.Drawing.Size(448, 20);
			this.previewSpread.TabIndex = 0;
			this.previewSpread.TabStripPolicy = FarPoint.Win.Spread.TabStripPolicy.Always;
			this.previewSpread.TabStripRatio = 1d;
			this.previewSpread.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.previewSpread.Dock = DockStyle.Fill;
			previewSheet.Reset();
			previewSheet.SheetName = "Sheet1";
			previewSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			previewSheet.ColumnHeader.Visible = false;
			previewSheet.PrintInfo.ZoomFactor = 1f;
			previewSheet.RowHeader.Visible = false;
			previewSheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			this.previewInfoLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.previewInfoLabel.Location = new System.Drawing.Point(8, 366);
			this.previewInfoLabel.Name = "TabStrip_Preview_Info";
			this.previewInfoLabel.Size = new System.Drawing.Size(480, 24);
			this.previewInfoLabel.AutoSize = true;
			this.previewInfoLabel.TabIndex = 25;
			this.previewInfoLabel.Text = "Preview Only - Interactions will not be saved.";
			this.previewInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.swatchContextMenu.Items.Add(this.revertMenuItem);
			this.revertMenuItem.Text = "Revert";
			this.AcceptButton = this.okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			System.Drawing.SizeF autoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleDimensions = autoScaleDimensions;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(496, 430);
			this.Controls.Add(this.previewInfoLabel);
			this.Controls.Add(this.previewGroup);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.applyButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.Name = "TabStripSettingsDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TabStrip Editor";
			this.tabControl.ResumeLayout(false);
			this.generalTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.ratioInput).EndInit();
			this.defaultTab.ResumeLayout(false);
			this.activeTab.ResumeLayout(false);
			this.previewGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.previewSpread).EndInit();
			((System.ComponentModel.ISupportInitialize)this.previewSheet).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

	}
}
