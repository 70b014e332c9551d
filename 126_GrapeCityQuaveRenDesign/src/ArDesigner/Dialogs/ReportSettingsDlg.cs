/*
 * Shows a settings dialog for a SectionReport. A shortcut bar chooses one of four sheets: page,
 * printer, styles or grid. Each sheet is created the first time it is shown and then docked into a
 * fill panel. ActivateSheet hides the sheet recorded in m_curSheet and shows the chosen one. On
 * OK, each sheet that was ever created applies its changes inside one designer transaction, and
 * SettingsChanged reports whether any Apply returned true. ResHelper wraps
 * ComponentResourceManager.ApplyResources so the configured item is returned.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win;
using DpiHelper = GrapeCity.QuaveRen.Viewer.Win.Internal.u;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal class ReportSettingsDlg : Form
	{
		#region ctor

		public ReportSettingsDlg(SectionReport report)
		{
			InitializeComponent();

			// Runs after InitializeComponent so it overrides the designer font; LocalizeComponent
			// then replaces the button and title text.
			this.Font = DefaultFontFactory.DefaultWinFormsFont;
			LocalizeComponent();

			// The designer sets the button height to 80; this replaces it with the
			// ScaleToCurrentDpiY result.
			shortCutBar.ButtonHeight = DpiHelper.ScaleToCurrentDpiY(shortCutBar.ButtonHeight);

			// The order of these buttons fixes their indexes: 0 is page, 1 printer, 2 styles, 3
			// grid. ActivateSheet's switches rely on this, so reordering the buttons mismatches
			// the sheets.
			shortCutBar.Buttons.Add(
				new ShortCutButton(CommonResources.PageSetup, CommonResources.PageSettings)
			);
			shortCutBar.Buttons.Add(
				new ShortCutButton(CommonResources.PrinterSettings, CommonResources.PrinterSettings_image)
			);
			shortCutBar.Buttons.Add(
				new ShortCutButton(CommonResources.Styles, CommonResources.StyleSettings)
			);

			shortCutBar.Buttons.Add(
				new ShortCutButton(CommonResources.GlobalSettings, CommonResources.GridSettings)
			);

			// The lazy sheet getters read this field, so it must be set before Load calls
			// ActivateSheet(0).
			this.report = report;
		}

		private readonly SectionReport report;
		#endregion

		#region l10zn
		private void LocalizeComponent()
		{
			btnOK.Text = Resources.ReportSettingsDlg_btnOkText;
			btnCancel.Text = Resources.ReportSettingsDlg_btnCancelText;
			this.Text = Resources.ReportSettingsDlg_Text;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportSettingsDlg));
			this.shortCutBar = new GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.ShortCutBar();
			this.bnPanel = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.fillPanel = new System.Windows.Forms.Panel();
			this.bnPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// shortCutBar
			//
			resources.ApplyResources(this.shortCutBar, "shortCutBar");
			this.shortCutBar.ButtonHeight = 80;
			this.shortCutBar.Name = "shortCutBar";
			this.shortCutBar.SelectedIndex = 0;
			this.shortCutBar.SelectionChanged += new System.EventHandler(this.OnSheetChanged);
			//
			// bnPanel
			//
			resources.ApplyResources(this.bnPanel, "bnPanel");
			this.bnPanel.Controls.Add(this.btnCancel);
			this.bnPanel.Controls.Add(this.btnOK);
			this.bnPanel.Name = "bnPanel";
			//
			// btnCancel
			//
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			//
			// btnOK
			//
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// fillPanel
			//
			resources.ApplyResources(this.fillPanel, "fillPanel");
			this.fillPanel.Name = "fillPanel";
			//
			// ReportSettingsDlg
			//
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.fillPanel);
			this.Controls.Add(this.bnPanel);
			this.Controls.Add(this.shortCutBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReportSettingsDlg";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.ReportSettingsDlg_Load);
			this.bnPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void ReportSettingsDlg_Load(object sender, EventArgs e)
		{
			// m_curSheet is still -1 here, so the hide switch matches no case and only page
			// settings is shown.
			ActivateSheet(0);
		}

		#endregion

		#endregion

		#region Sheet activation

		PageSettingsSheet m_pageSettingsSheet;
		GridSettingsSheet m_gridSettingsSheet;
		StyleSettingsSheet m_styleSettingsSheet;
		PrinterSettingsSheet m_printerSettingsSheet;
		/// <summary>
		/// Get the Page settings sheet. Create the sheet if necessary
		/// </summary>
		internal PageSettingsSheet PageSettingsSheet
		{
			get
			{
				// A sheet is only built when first requested, starting hidden and docked to fill
				// the panel. Sheets never requested stay null and are skipped when OK applies
				// changes.
				if (m_pageSettingsSheet == null)
				{
					m_pageSettingsSheet = new PageSettingsSheet(report);
					m_pageSettingsSheet.Location = new Point(0, 0);
					m_pageSettingsSheet.Dock = DockStyle.Fill;
					m_pageSettingsSheet.TabIndex = 0;
					m_pageSettingsSheet.Visible = false;
					fillPanel.Controls.Add(m_pageSettingsSheet);
				}
				return m_pageSettingsSheet;
			}
		}

		/// <summary>
		/// Get the Grid settings sheet. Create the sheet if necessary
		/// </summary>
		internal GridSettingsSheet GridSettingsSheet
		{
			get
			{
				if (m_gridSettingsSheet == null)
				{
					// Unlike the other sheets, the grid sheet is built without the report.
					m_gridSettingsSheet = new GridSettingsSheet();
					m_gridSettingsSheet.Location = new Point(0, 0);
					m_gridSettingsSheet.Dock = DockStyle.Fill;
					m_gridSettingsSheet.TabIndex = 0;
					m_gridSettingsSheet.Visible = false;
					fillPanel.Controls.Add(m_gridSettingsSheet);
				}
				return m_gridSettingsSheet;
			}
		}

		/// <summary>
		/// Get the Style settings sheet. Create the sheet if necessary
		/// </summary>
		internal StyleSettingsSheet StyleSettingsSheet
		{
			get
			{
				if (m_styleSettingsSheet == null)
				{
					m_styleSettingsSheet = new StyleSettingsSheet(report);
					m_styleSettingsSheet.Location = new Point(0, 0);
					m_styleSettingsSheet.Dock = DockStyle.Fill;
					m_styleSettingsSheet.TabIndex = 0;
					m_styleSettingsSheet.Visible = false;
					fillPanel.Controls.Add(m_styleSettingsSheet);
				}
				return m_styleSettingsSheet;
			}
		}

		/// <summary>
		/// Get the Printer settings sheet. Create the sheet if necessary
		/// </summary>
		internal PrinterSettingsSheet PrinterSettingsSheet
		{
			get
			{
				if (m_printerSettingsSheet == null)
				{
					m_printerSettingsSheet = new PrinterSettingsSheet(report);
					m_printerSettingsSheet.Location = new Point(0, 0);
					m_printerSettingsSheet.Dock = DockStyle.Fill;
					m_printerSettingsSheet.TabIndex = 0;
					m_printerSettingsSheet.Visible = false;
					fillPanel.Controls.Add(m_printerSettingsSheet);
				}
				return m_printerSettingsSheet;
			}
		}

		/// <summary>
		/// -1 means no sheet has been shown yet.
		/// </summary>
		private int m_curSheet = -1;

		private void OnSheetChanged(object sender, EventArgs e)
		{
			ActivateSheet(shortCutBar.SelectedIndex);
		}

		private void ActivateSheet(int sheet)
		{
			// Hide the old sheet
			switch (m_curSheet)
			{
				case 0:
					// The null checks matter for index 1: if creating the printer sheet threw,
					// m_curSheet is already 1 while the field is still null.
					if (m_pageSettingsSheet != null)
						m_pageSettingsSheet.Visible = false;
					break;
				case 1:
					if (m_printerSettingsSheet != null)
						m_printerSettingsSheet.Visible = false;
					break;
				case 2:
					if (m_styleSettingsSheet != null)
						m_styleSettingsSheet.Visible = false;
					break;
				case 3:
					if (m_gridSettingsSheet != null)
						m_gridSettingsSheet.Visible = false;
					break;

			}
			// Set before showing, so it records the requested index even if showing fails.
			m_curSheet = sheet;
			// Show the new sheet
			switch (sheet)
			{
				case 0:
					PageSettingsSheet.Visible = true;
					break;
				case 1:
					// Any exception from creating or showing the printer sheet is swallowed. The
					// dialog stays usable, with nothing visible in the fill panel.
					try
					{
						PrinterSettingsSheet.Visible = true;
					}
					catch (Exception)
					{
					}
					break;
				case 3:
					GridSettingsSheet.Visible = true;
					break;
				case 2:
					StyleSettingsSheet.Visible = true;
					break;
			}
			// Makes the fill panel lay out a sheet that was just added or made visible.
			fillPanel.PerformLayout();
		}
		#endregion

		#region OK and cancel

		bool _areSettingsChanged = false;

		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "OK")]
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Reset on each OK click, so the result reflects only this apply.
			_areSettingsChanged = false;
			// If the report has no site or its container is not an IDesignerHost, undo stays null
			// and the sheets apply without a transaction.
			var container = ((System.ComponentModel.IComponent)report)?.Site?.Container;
			var designerHost = container as IDesignerHost;
			var dth = new DesignTimeHelper2(report);
			var undo = designerHost?.CreateTransaction(CommonResources.UndoApplyReportSettings);
			try
			{
				if (m_pageSettingsSheet != null)
					_areSettingsChanged |= m_pageSettingsSheet.Apply(dth);

				if (m_gridSettingsSheet != null)
					_areSettingsChanged |= m_gridSettingsSheet.Apply();

				if (m_printerSettingsSheet != null)
					_areSettingsChanged |= m_printerSettingsSheet.Apply();

				if (m_styleSettingsSheet != null)
					_areSettingsChanged |= m_styleSettingsSheet.Apply(dth);

				// Commit is reached only if every Apply returns without throwing; otherwise
				// finally disposes the uncommitted transaction.
				undo?.Commit();
			}
			finally
			{
				((IDisposable)undo)?.Dispose();
			}
		}

		/// <summary>
		/// Stays false if the dialog was cancelled or OK was never clicked.
		/// </summary>
		public bool SettingsChanged => _areSettingsChanged;
		#endregion

		#region Constants

		private const int SCBAR_WIDTH = 120;
		private const int SCBAR_BORDER = 4;
		private const int SHEET_OFFSETX = 128;

		#endregion

		#region Controls


		private ShortCutBar shortCutBar;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Panel bnPanel;
		private System.Windows.Forms.Panel fillPanel;

		#endregion
	}

	internal static class ResHelper
	{
		/// <summary>
		/// Applies resources to specified component
		/// </summary>
		/// <param name="resourceKey">Resource key</param>
		public static T ApplyResources<T>(System.ComponentModel.ComponentResourceManager resManager, T item, string resourceKey)
		{
			// Returning the item lets callers configure and use a control in one expression.
			resManager.ApplyResources(item, resourceKey);
			return item;
		}
		public static T CreateL10NControl<T>(System.ComponentModel.ComponentResourceManager resManager, string resKey) where T : Control, new()
		{
			var result = ApplyResources(resManager, new T(), resKey);
			// Set after the resources are applied, so AutoSize ends up true whatever the resource
			// key holds.
			result.AutoSize = true;

			return result;
		}

	}
}
