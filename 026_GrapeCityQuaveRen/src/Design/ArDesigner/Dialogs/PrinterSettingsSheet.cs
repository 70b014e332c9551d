/*
 * Edits a section report's printer page settings: paper size, custom width and height,
 * orientation, collate, duplex and paper source. The constructor copies the report's PageSettings
 * into private pending fields and a MiniPagePreview. Load fills the combo boxes, with the paper
 * lists built lazily from the report's printer, and selects the entries matching those settings.
 * The event handlers then keep the pending fields, the preview and the width/height boxes in step,
 * using m_bSelectGuard so they don't re-enter each other. Apply builds a fresh PageSettings from
 * the pending fields and assigns it to the report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Document.Section;
using DataDynamics.Globalization;
using Globals = DataDynamics.Globalization.Globals;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal class PrinterSettingsSheet : UserControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox m_gbPreview;
		private System.Windows.Forms.ComboBox m_cbPaperSize;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown m_nudWidth;
		private System.Windows.Forms.NumericUpDown m_nudHeight;
		private System.Windows.Forms.GroupBox m_gbOrientation;
		private System.Windows.Forms.RadioButton m_rbnDefault;
		private System.Windows.Forms.RadioButton m_rbnPortrait;
		private System.Windows.Forms.RadioButton m_rbnLandscape;
		private System.Windows.Forms.PictureBox m_picPrinter;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private ComboBox m_cbCollate;
		private System.Windows.Forms.ComboBox m_cbDuplex;
		private System.Windows.Forms.ComboBox m_cbPaperSource;
		/// <summary>
		/// Scale between the preview's float page size and PaperSize's integer hundredths. For
		/// example, 8.5 * 100 + 0.5 = 850.5, which truncates to 850.
		/// </summary>
		private const float OneHundred = 100.0f;
		bool m_bSwitchingOrientation = false;
		/// <summary>
		/// The cur* fields below hold the pending choices that Apply writes back. They change only
		/// through the constructor and the selection handlers.
		/// </summary>
		private string curPaperName = null;
		private PaperKind curPaperKind = PaperKind.Custom;
		private PageSettings.PrinterCollate m_curCollate = 0;
		private Duplex m_curDuplex = Duplex.Default;
		private PaperSourceKind m_curPaperSource = PaperSourceKind.Upper;
		private string m_curPaperSourceName = null;
		private bool curDefaultPaperSize = true;
		private bool m_curDefaultPaperSource = true;
		/// <summary>
		/// Set while a paper-size selection or a width/height edit is pushing values into the other
		/// controls. It makes the handlers that this triggers return at once.
		/// </summary>
		private bool m_bSelectGuard = false;
		/// <summary>
		/// Both lists are filled at most once, on first need: at Load, on drop-down, or on a
		/// width/height edit.
		/// </summary>
		private bool m_bPaperSizeInitialized = false;
		private bool m_bPaperSourceInitialized = false;
		private PageOrientation m_curPageOrientation = PageOrientation.Default;
		private readonly SectionReport report;
		/// <summary>
		/// The preview always stores the page in portrait order, in the same units as PaperSize
		/// divided by OneHundred. Orientation only changes its Landscape flag and which box shows
		/// which side.
		/// </summary>
		readonly MiniPagePreview m_pagePreview;
		public PrinterSettingsSheet(SectionReport report)
		{
			InitializeComponent();	// this is from windows forms designer
			LocalizeComponent();

			this.report = report;

			GrapeCity.QuaveRen.PageSettings settings = this.report.PageSettings;

			// preview
			m_pagePreview = new MiniPagePreview();
			m_pagePreview.Location = new System.Drawing.Point(8, 16);
			m_pagePreview.MirrorMargins = settings.MirrorMargins;
			m_pagePreview.Name = "m_pagePreview";
			m_pagePreview.Size = new System.Drawing.Size(144, 138);
			m_pagePreview.TabIndex = 12;
			m_pagePreview.TabStop = false;
			m_pagePreview.Landscape = settings.Orientation == PageOrientation.Landscape;
			m_gbPreview.Controls.Add(m_pagePreview);

			float gutter = settings.Gutter;
			// The gutter is copied only when it is positive and smaller than the preview's
			// MaxGutter. Otherwise the preview keeps its own gutter.
			if(gutter > 0 && (m_pagePreview.MaxGutter - gutter) > 0)
			{
				m_pagePreview.Gutter = gutter;
			}

			// orientation
			m_curPageOrientation = settings.Orientation;

			// paper size
			curDefaultPaperSize = settings.DefaultPaperSize;
			curPaperKind = settings.PaperKind;
			m_pagePreview.PageWidth = settings.PaperWidth;
			m_pagePreview.PageHeight = settings.PaperHeight;
			// The orientation has already been copied, so a landscape report shows its boxes with
			// width and height swapped.
			UpdateWidthHeight();
			curPaperName = settings.PaperName;

			// collate
			m_curCollate = settings.Collate;

			// duplex
			m_curDuplex = settings.Duplex;

			// paper source
			m_curDefaultPaperSource = settings.DefaultPaperSource;
			// The source kind and custom name are read only for a non-default source. A custom
			// name is kept only when the kind is Custom.
			if(!m_curDefaultPaperSource)
			{
				m_curPaperSource = settings.PaperSource;
				if(m_curPaperSource == PaperSourceKind.Custom)
				{
					m_curPaperSourceName = settings.PaperSourceName;
				}
			}
		}


		/// <summary>
		/// The collate and duplex items are replaced in a fixed order. Load and the two
		/// SelectedIndexChanged handlers map indexes to enum values by that same order.
		/// </summary>
		void LocalizeComponent()
		{
			this.label1.Text = Resources.PrinterSettingsSheet_label1Text;
			this.label2.Text = Resources.PrinterSettingsSheet_label2Text;
			this.label3.Text = Resources.PrinterSettingsSheet_label3Text;
			this.label4.Text = Resources.PrinterSettingsSheet_label4Text;
			this.label5.Text = Resources.PrinterSettingsSheet_label5Text;
			this.label6.Text = Resources.PrinterSettingsSheet_label6Text;
			this.m_gbPreview.Text = Resources.PrinterSettingsSheet_m_gbPreviewText;
			this.m_rbnLandscape.Text = Resources.PrinterSettingsSheet_m_rbnLandscapeText;
			this.m_rbnPortrait.Text = Resources.PrinterSettingsSheet_m_rbnPortraitText;
			this.m_rbnDefault.Text = Resources.PrinterSettingsSheet_m_rbnDefaultText;
			this.m_gbOrientation.Text = Resources.PrinterSettingsSheet_m_gbOrientationText;
			this.m_cbCollate.Items.Clear();
			this.m_cbCollate.Items.AddRange(new object[] {
														 Resources.m_cbCollate_Items,
														 Resources.m_cbCollate_Items1,
														 Resources.m_cbCollate_Items2});
			this.m_cbDuplex.Items.Clear();
			this.m_cbDuplex.Items.AddRange(new object[] {
														Resources.m_cbDuplex_Items,
														Resources.m_cbDuplex_Items1,
														Resources.m_cbDuplex_Items2,
														Resources.m_cbDuplex_Items3});
		}

		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrinterSettingsSheet));
			this.label1 = new System.Windows.Forms.Label();
			this.m_gbPreview = new System.Windows.Forms.GroupBox();
			this.m_cbPaperSize = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.m_nudWidth = new System.Windows.Forms.NumericUpDown();
			this.m_nudHeight = new System.Windows.Forms.NumericUpDown();
			this.m_gbOrientation = new System.Windows.Forms.GroupBox();
			this.m_picPrinter = new System.Windows.Forms.PictureBox();
			this.m_rbnLandscape = new System.Windows.Forms.RadioButton();
			this.m_rbnPortrait = new System.Windows.Forms.RadioButton();
			this.m_rbnDefault = new System.Windows.Forms.RadioButton();
			this.m_cbCollate = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.m_cbDuplex = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.m_cbPaperSource = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_nudWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_nudHeight)).BeginInit();
			this.m_gbOrientation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_picPrinter)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_gbPreview
			// 
			resources.ApplyResources(this.m_gbPreview, "m_gbPreview");
			this.m_gbPreview.Name = "m_gbPreview";
			this.m_gbPreview.TabStop = false;
			// 
			// m_cbPaperSize
			// 
			resources.ApplyResources(this.m_cbPaperSize, "m_cbPaperSize");
			this.m_cbPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbPaperSize.Items.AddRange(new object[] {
															   resources.GetString("m_cbPaperSize.Items")});
			this.m_cbPaperSize.Name = "m_cbPaperSize";
			this.m_cbPaperSize.SelectedIndexChanged += new System.EventHandler(this.m_cbPaperSize_SelectedIndexChanged);
			this.m_cbPaperSize.DropDown += new System.EventHandler(this.m_cbPaperSize_DropDown);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// m_nudWidth
			// 
			resources.ApplyResources(this.m_nudWidth, "m_nudWidth");
			this.m_nudWidth.DecimalPlaces = 2;
			this.m_nudWidth.Increment = new System.Decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 131072});
			this.m_nudWidth.Maximum = new System.Decimal(new int[] {
																	   10000,
																	   0,
																	   0,
																	   0});
			this.m_nudWidth.Name = "m_nudWidth";
			this.m_nudWidth.Value = new System.Decimal(new int[] {
																	 85,
																	 0,
																	 0,
																	 65536});
			this.m_nudWidth.ValueChanged += new EventHandler(this.m_nudWidth_ValueChanged);
			this.m_nudWidth.Leave += new EventHandler(this.m_nudWidth_ValueChanged);
            // 
            // m_nudHeight
            // 
            resources.ApplyResources(this.m_nudHeight, "m_nudHeight");
			this.m_nudHeight.DecimalPlaces = 2;
			this.m_nudHeight.Increment = new System.Decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  131072});
			this.m_nudHeight.Maximum = new System.Decimal(new int[] {
																		10000,
																		0,
																		0,
																		0});
			this.m_nudHeight.Name = "m_nudHeight";
			this.m_nudHeight.Value = new System.Decimal(new int[] {
																	  11,
																	  0,
																	  0,
																	  0});
			this.m_nudHeight.ValueChanged += new EventHandler(this.m_nudHeight_ValueChanged);
			this.m_nudHeight.Leave += new EventHandler(this.m_nudHeight_ValueChanged);
            // 
            // m_gbOrientation
            // 
            resources.ApplyResources(this.m_gbOrientation, "m_gbOrientation");
            this.m_gbOrientation.Controls.Add(this.m_picPrinter);
			this.m_gbOrientation.Controls.Add(this.m_rbnLandscape);
			this.m_gbOrientation.Controls.Add(this.m_rbnPortrait);
			this.m_gbOrientation.Controls.Add(this.m_rbnDefault);
			this.m_gbOrientation.Name = "m_gbOrientation";
			this.m_gbOrientation.TabStop = false;
            // 
            // m_picPrinter
            // 
            resources.ApplyResources(this.m_picPrinter, "m_picPrinter");
            this.m_picPrinter.Name = "m_picPrinter";
			this.m_picPrinter.TabStop = false;
            // 
            // m_rbnLandscape
            // 
            resources.ApplyResources(this.m_rbnLandscape, "m_rbnLandscape");
            this.m_rbnLandscape.Name = "m_rbnLandscape";
			this.m_rbnLandscape.CheckedChanged += new System.EventHandler(this.m_rbnLandscape_CheckedChanged);
            // 
            // m_rbnPortrait
            // 
            resources.ApplyResources(this.m_rbnPortrait, "m_rbnPortrait");
            this.m_rbnPortrait.Name = "m_rbnPortrait";
			this.m_rbnPortrait.CheckedChanged += new EventHandler(this.m_rbnPortrait_CheckedChanged);
            // 
            // m_rbnDefault
            // 
            resources.ApplyResources(this.m_rbnDefault, "m_rbnDefault");
            this.m_rbnDefault.Checked = true;
            this.m_rbnDefault.Name = "m_rbnDefault";
			this.m_rbnDefault.TabStop = true;
			this.m_rbnDefault.CheckedChanged += new System.EventHandler(this.m_rbnDefault_CheckedChanged);
            // 
            // m_cbCollate
            // 
            resources.ApplyResources(this.m_cbCollate, "m_cbCollate");
            this.m_cbCollate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbCollate.Items.AddRange(new object[] {
                        resources.GetString("m_cbCollate.Items"),
                        resources.GetString("m_cbCollate.Items1"),
                        resources.GetString("m_cbCollate.Items2")});
            this.m_cbCollate.Name = "m_cbCollate";
            this.m_cbCollate.SelectedIndexChanged += new System.EventHandler(this.m_cbCollate_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_cbDuplex
            // 
            resources.ApplyResources(this.m_cbDuplex, "m_cbDuplex");
            this.m_cbDuplex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbDuplex.Items.AddRange(new object[] {
                        resources.GetString("m_cbDuplex.Items"),
                        resources.GetString("m_cbDuplex.Items1"),
                        resources.GetString("m_cbDuplex.Items2"),
                        resources.GetString("m_cbDuplex.Items3")});
            this.m_cbDuplex.Name = "m_cbDuplex";
            this.m_cbDuplex.SelectedIndexChanged += new System.EventHandler(this.m_cbDuplex_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_cbPaperSource
            // 
            resources.ApplyResources(this.m_cbPaperSource, "m_cbPaperSource");
            this.m_cbPaperSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbPaperSource.Items.AddRange(new object[] {
                        resources.GetString("m_cbPaperSource.Items")});
            this.m_cbPaperSource.Name = "m_cbPaperSource";
            this.m_cbPaperSource.SelectedIndexChanged += new System.EventHandler(this.m_cbPaperSource_SelectedIndexChanged);
            this.m_cbPaperSource.DropDown += new System.EventHandler(this.m_cbPaperSource_DropDown);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // PrinterSettingsSheet
            // 
            this.Controls.Add(this.m_cbPaperSource);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_cbDuplex);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_cbCollate);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_gbOrientation);
            this.Controls.Add(this.m_nudHeight);
            this.Controls.Add(this.m_nudWidth);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cbPaperSize);
            this.Controls.Add(this.m_gbPreview);
            this.Controls.Add(this.label1);
            this.Name = "PrinterSettingsSheet";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.PrinterSettingsSheet_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_nudWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudHeight)).EndInit();
            this.m_gbOrientation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_picPrinter)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Each selection made here fires the matching SelectedIndexChanged handler. That handler
		/// rewrites the pending fields from what is actually chosen.
		/// </summary>
		private void PrinterSettingsSheet_Load(object sender, EventArgs e)
		{
			if(!m_bPaperSizeInitialized)
			{
				InitializePaperSize();
			}

			if(this.report.PageSettings.DefaultPaperSize)
			{
				m_cbPaperSize.SelectedIndex = 0;
			}
			else
			{
				PaperSize ps = null;
				int itemCount = m_cbPaperSize.Items.Count;
				int i;
				// Finds the first PaperSize whose Kind matches. For Custom kinds the PaperName
				// must match as well, since several custom entries can share a kind.
				for(i = 0; i < itemCount; i++)
				{
					ps = m_cbPaperSize.Items[i] as PaperSize;
					if(ps != null && ps.Kind == this.report.PageSettings.PaperKind)
					{
						if(ps.Kind == PaperKind.Custom)
						{
							if(ps.PaperName == this.report.PageSettings.PaperName)
							{
								break;
							}
						}
						else
						{
							break;
						}
					}
				}

				// i equals itemCount when the loop found no match.
				if(i != itemCount && ps != null)
				{
					// For the custom paper entry, the stored preview size is written into the list
					// item. For example, a 5.25 page width gives (int)(525.5) = 525 hundredths.
					// The handler fired by the selection below then reads back the same size.
					if(this.report.PageSettings.PaperKind == PaperKind.Custom &&
						GrapeCity.QuaveRen.Design.Resources.CommonResources.CUSTOMPAPER == curPaperName)
					{
						ps.Width = (int)(m_pagePreview.PageWidth * OneHundred + 0.5f);
						ps.Height = (int)(m_pagePreview.PageHeight * OneHundred + 0.5f);
					}
					else
					{
						curPaperName = ps.PaperName;
					}

					m_cbPaperSize.SelectedIndex = i;
				}
				else
				{
					// No match falls back to the printer default. The flag is reset on the report
					// itself, not only on the pending field.
					m_cbPaperSize.SelectedIndex = 0;
					this.report.PageSettings.DefaultPaperSize = true;
				}
			}

			// The duplex combo order is Default, Simplex, Horizontal, Vertical. Horizontal is
			// therefore index 2.
			int index = 0;
			switch(this.report.PageSettings.Duplex)
			{
				case Duplex.Default:
					index = 0;
					break;
				case Duplex.Horizontal:
					index = 2;
					break;
				case Duplex.Simplex:
					index = 1;
					break;
				case Duplex.Vertical:
					index = 3;
					break;
			}
			m_cbDuplex.SelectedIndex = index;

			// The enum's numeric value is used directly as the combo index.
			m_cbCollate.SelectedIndex = (int)this.report.PageSettings.Collate;	

			try
			{				
				// InitializePaperSource selects index 0, and its handler sets
				// m_curDefaultPaperSource to true. A stored non-default source is then reselected
				// below, which sets it back to false. Any exception leaves the source at whatever
				// was already selected.
				m_cbPaperSource.SelectedIndex = 0;
				InitializePaperSource();
				if(!this.report.PageSettings.DefaultPaperSource)
				{					
					// Matches the printer tray by Kind. A Custom kind must also match SourceName.
					foreach(object curPaperSource in m_cbPaperSource.Items)
						if(curPaperSource is PaperSource)
							if(this.report.PageSettings.PaperSource == ((PaperSource)curPaperSource).Kind)
							{
								if(this.report.PageSettings.PaperSource != PaperSourceKind.Custom)
								{
									m_cbPaperSource.SelectedItem = curPaperSource;
									break;
								}
								else if(this.report.PageSettings.PaperSourceName == ((PaperSource)curPaperSource).SourceName)
								{
									m_cbPaperSource.SelectedItem = curPaperSource;
									break;
								}
							}						
				}
			}
			catch(Exception){}
		
			// The handlers fired here recalculate only if the orientation differs from
			// m_curPageOrientation. That field was already set in the constructor.
			switch(this.report.PageSettings.Orientation)
			{
				case PageOrientation.Default:
					m_rbnDefault.Checked = true;
					break;
				case PageOrientation.Portrait:
					m_rbnPortrait.Checked = true;
					break;
				case PageOrientation.Landscape:
					m_rbnLandscape.Checked = true;
					break;
			}
		}

		/// <summary>
		/// Skips work when this orientation is already pending. A radio that is being unchecked
		/// also fires CheckedChanged and is ignored.
		/// </summary>
		private void m_rbnDefault_CheckedChanged(object sender, EventArgs e)
		{
			if(m_curPageOrientation != PageOrientation.Default && m_rbnDefault.Checked)
			{
				m_curPageOrientation = PageOrientation.Default;
				UpdateWidthHeight();
			}
		}

		private void m_rbnPortrait_CheckedChanged(object sender, EventArgs e)
		{
			if(m_curPageOrientation != PageOrientation.Portrait && m_rbnPortrait.Checked)
			{
				m_curPageOrientation = PageOrientation.Portrait;
				UpdateWidthHeight();
			}
		}

		private void m_rbnLandscape_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if(m_curPageOrientation != PageOrientation.Landscape && m_rbnLandscape.Checked)
				{
					m_curPageOrientation = PageOrientation.Landscape;
					UpdateWidthHeight();
				}
			}
            catch (Exception)
            {
            }
		}

		/// <summary>
		/// Shows the preview's page size in the boxes in design units, swapping the sides for
		/// landscape. For example, 8.5 x 11 in landscape shows width 11 and height 8.5.
		/// </summary>
		private void UpdateWidthHeight()
		{
			float pageWidth = m_pagePreview.PageWidth;
			float pageHeight = m_pagePreview.PageHeight;

			// Under metric units the value is multiplied by Globals.CmToInch for display. The
			// NumericUpDown handlers divide by it again.
			if(Globals.DesignUnits == MeasurementUnits.Metric)
			{
				pageWidth *= Globals.CmToInch;
				pageHeight *= Globals.CmToInch;
			}

			if(m_curPageOrientation == PageOrientation.Landscape)
			{
				m_pagePreview.Landscape = true;
			}
			else
			{
				m_pagePreview.Landscape = false;
			}			

			// Setting Value fires the boxes' ValueChanged handlers unless m_bSelectGuard is set. A
			// value outside the boxes' Minimum or Maximum throws, is swallowed, and leaves that
			// box unchanged.
			try
			{
				if(m_curPageOrientation == PageOrientation.Landscape)
				{
					m_nudWidth.Value = (decimal)pageHeight;
					m_nudHeight.Value = (decimal)pageWidth;
				}
				else
				{
					m_nudWidth.Value = (decimal)pageWidth;
					m_nudHeight.Value = (decimal)pageHeight;
				}
			}
			catch(Exception)
			{
			}
		}

		private void m_cbPaperSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Returns during a width/height edit, so the box handlers' own changes don't reselect
			// the paper size.
			if(m_bSelectGuard) return;
			try
			{
				PaperSize ps = m_cbPaperSize.SelectedItem as PaperSize;
				if(ps != null)
				{
					m_bSelectGuard = true;
					try
					{
						// PaperSize dimensions are hundredths, so 850 x 1100 becomes 8.5 x 11 in
						// the preview.
						m_pagePreview.PageWidth = ps.Width / OneHundred;
						m_pagePreview.PageHeight = ps.Height / OneHundred;
						UpdateWidthHeight();
					}
					catch(Exception er)
					{
						MessageBox.Show(er.ToString());
					}
					finally
					{
						m_bSelectGuard = false;
					}

					// Index 0 stands for the printer default paper size.
					if(m_cbPaperSize.SelectedIndex == 0)
					{
						curDefaultPaperSize = true;
					}
					else
					{
						PaperSize paperSize = (PaperSize)m_cbPaperSize.SelectedItem;
						if(paperSize != null)
						{
							curDefaultPaperSize = false;
							curPaperKind = paperSize.Kind;
							curPaperName = paperSize.PaperName;
							
						}
						else 
						{
							curDefaultPaperSize = true;
						}
					}
				}
				else
				{
					curDefaultPaperSize = true;
				}

				// The boxes are editable only for a non-default paper that IsCustomPaperSize
				// recognises. For any other paper the size comes from the list item.
				bool bCustomPaperSize =  !curDefaultPaperSize && IsCustomPaperSize;
				m_nudWidth.Enabled = bCustomPaperSize;
				m_nudHeight.Enabled = bCustomPaperSize;
			}
			catch(Exception er)
			{
				MessageBox.Show(er.ToString());
			}
		}

		private void m_cbCollate_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index order follows the collate items: Default, Collate, DontCollate.
			switch(m_cbCollate.SelectedIndex)
			{
				case 0:
					m_curCollate = PageSettings.PrinterCollate.Default;
					break;
				case 1:
					m_curCollate = PageSettings.PrinterCollate.Collate;
					break;
				case 2:
					m_curCollate = PageSettings.PrinterCollate.DontCollate;
					break;
			}
		}

		private void m_cbDuplex_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch(m_cbDuplex.SelectedIndex)
			{
				case 0:
					m_curDuplex = Duplex.Default;
					break;
				case 1:
					m_curDuplex = Duplex.Simplex;
					break;
				case 2:
					m_curDuplex = Duplex.Horizontal;
					break;
				case 3:
					m_curDuplex = Duplex.Vertical;
					break;
			}
		}

		private void m_cbPaperSource_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is PaperSizesProvider.PrinterDefaultString. Any other entry that isn't a
			// PaperSource also counts as the default.
			if(m_cbPaperSource.SelectedIndex == 0)
			{
				m_curDefaultPaperSource = true;
				return;
			}
			if(m_cbPaperSource.Items[m_cbPaperSource.SelectedIndex] is PaperSource)
			{
				m_curDefaultPaperSource = false;
				m_curPaperSource = ((PaperSource)m_cbPaperSource.Items[m_cbPaperSource.SelectedIndex]).Kind;
				if(m_curPaperSource == PaperSourceKind.Custom)
				{
					m_curPaperSourceName = ((PaperSource)m_cbPaperSource.Items[m_cbPaperSource.SelectedIndex]).SourceName;
				}
				else
				{
					// A non-custom source clears the name, so a previous custom name is not
					// carried over.
					m_curPaperSourceName = "";
				}

				return;
			}

			m_curDefaultPaperSource = true;
		}

		/// <summary>
		/// Also wired to Leave, so the value is pushed again when focus leaves the box. Under
		/// landscape the width box holds the preview's PageHeight.
		/// </summary>
		private void m_nudWidth_ValueChanged(object sender, System.EventArgs e)
		{									
			if(m_bSelectGuard) return;
			m_bSelectGuard = true;

			if(!m_bPaperSizeInitialized)
			{
				this.InitializePaperSize();
			}

			// True whenever the paper list has at least one entry.
			if(m_cbPaperSize.Items.Count-1 > -1)
			{
				PaperSize paperSize = m_cbPaperSize.SelectedItem as PaperSize;
				float pageWidth = (float)m_nudWidth.Value;

				if(Globals.DesignUnits == MeasurementUnits.Metric)
					pageWidth /= Globals.CmToInch; 				

				if(m_pagePreview.Landscape)
				{
					m_pagePreview.PageHeight = pageWidth;
					// Only the custom paper entry takes the typed size, rounded to hundredths.
					// Catalogue sizes keep their own dimensions.
					if(paperSize != null && IsCustomPaperSize)
						paperSize.Height = (int)(pageWidth * OneHundred + 0.5f);
				}
				else
				{
					m_pagePreview.PageWidth = pageWidth;
					if(paperSize != null && IsCustomPaperSize)
						paperSize.Width = (int)(pageWidth * OneHundred + 0.5f);
				}
			}

			m_bSelectGuard = false;
		}

		/// <summary>
		/// Mirrors the width handler: under landscape the height box holds the preview's PageWidth.
		/// </summary>
		private void m_nudHeight_ValueChanged(object sender, System.EventArgs e)
		{
			if(m_bSelectGuard) return;
			m_bSelectGuard = true;

			if(!m_bPaperSizeInitialized)
			{
				this.InitializePaperSize();
			}

			if(this.m_cbPaperSize.Items.Count-1 > -1)
			{
				PaperSize paperSize = (PaperSize)m_cbPaperSize.SelectedItem;
				
				float pageHeight = (float)m_nudHeight.Value;

				if(Globals.DesignUnits == MeasurementUnits.Metric)
					pageHeight /= Globals.CmToInch; 
				
				if(m_pagePreview.Landscape)
				{
					m_pagePreview.PageWidth = pageHeight;
					if(paperSize != null && IsCustomPaperSize)
						paperSize.Width = (int)(pageHeight * OneHundred + 0.5f);
				}
				else
				{
					m_pagePreview.PageHeight = pageHeight;
					if(paperSize != null && IsCustomPaperSize)
						paperSize.Height = (int)(pageHeight * OneHundred + 0.5f);
				}
			}	
	
			m_bSelectGuard = false;
		}

		internal MiniPagePreview PagePreview
		{
			get { return m_pagePreview; }
		}

		private void InitializePaperSize()
		{
			// Runs once per sheet. A null report leaves the combo with only the items set up in
			// InitializeComponent.
			if(m_bPaperSizeInitialized || report == null)
				return;
		
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			this.m_cbPaperSize.Items.Clear();
			this.m_cbPaperSize.DisplayMember = "PaperName";
			// DisplayMember makes the combo show each PaperSize's PaperName.
			List<PaperSize> paperSizes = PaperSizesProvider.GetPaperSizes(report.Document.Printer, true);
			this.m_cbPaperSize.Items.AddRange(paperSizes.ToArray());
			m_bPaperSizeInitialized = true;

			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Index 0 is always the printer-default string, followed by the printer's trays. If
		/// enumerating the trays throws, only the entries added before the exception remain.
		/// </summary>
		private void InitializePaperSource()
		{
			if(m_bPaperSourceInitialized || report == null)
				return;
		
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			
			m_cbPaperSource.Items.Clear();

			m_cbPaperSource.Items.Add(PaperSizesProvider.PrinterDefaultString);

			try
			{
				foreach(PaperSource paperSourceTray in report.Document.Printer.PrinterSettings.PaperSources)
				{				
					m_cbPaperSource.Items.Add(paperSourceTray);
				}
			}
			catch (System.Exception)
			{
			}


			m_cbPaperSource.DisplayMember = "SourceName";
			m_bPaperSourceInitialized = true;
			// Fires m_cbPaperSource_SelectedIndexChanged, which marks the pending source as
			// default.
			m_cbPaperSource.SelectedIndex = 0;

			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}
		
		private void m_cbPaperSize_DropDown(object sender, System.EventArgs e)
		{
			InitializePaperSize();
		}

		private void m_cbPaperSource_DropDown(object sender, System.EventArgs e)
		{
			InitializePaperSource();
		}
		
		/// <summary>
		/// Margins, mirror margins and gutter are copied unchanged from the report's current
		/// settings. The printer fields come from the pending values. The new object is assigned
		/// through the PageSettings property descriptor rather than by modifying the existing
		/// object. Always returns true.
		/// </summary>
		public bool Apply()
		{
			GrapeCity.QuaveRen.PageSettings s = this.report.PageSettings;
			PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(SectionReport))["PageSettings"];
			if(prop != null)
			{
				GrapeCity.QuaveRen.PageSettings ps =
					new GrapeCity.QuaveRen.PageSettings();
				ps.Margins = this.report.PageSettings.Margins;
				ps.MirrorMargins = this.report.PageSettings.MirrorMargins;
				ps.Gutter = this.report.PageSettings.Gutter;
                // printer settings
				ps.Collate = m_curCollate;

				ps.Duplex = this.m_curDuplex;
				ps.DefaultPaperSource = m_curDefaultPaperSource;
				ps.Orientation = m_curPageOrientation;
				if(!m_curDefaultPaperSource)
				{
					ps.PaperSource = m_curPaperSource;
					if(m_curPaperSource == PaperSourceKind.Custom)
					{
						ps.PaperSourceName = m_curPaperSourceName;
					}
				}

				// paper size
				ps.DefaultPaperSize = curDefaultPaperSize;
				// Explicit width, height and name are stored only for a Custom kind, taken from
				// the portrait-ordered preview. Other kinds carry only PaperKind.
				if(!curDefaultPaperSize)
				{
					ps.PaperKind = curPaperKind;
					if(curPaperKind == PaperKind.Custom)
					{
						ps.PaperWidth = m_pagePreview.PageWidth;
						ps.PaperHeight = m_pagePreview.PageHeight;
						ps.PaperName = curPaperName;
					}
				}
				prop.SetValue(this.report, ps);
			}
			
			return true;           
		}

		internal bool IsCustomPaperSize
		{
			// Both the provider's custom name and PaperKind.Custom are required. A null
			// curPaperName compares unequal to a non-null custom string.
			get { return string.Compare(curPaperName, PaperSizesProvider.CustomPaperString) ==0 && curPaperKind == PaperKind.Custom; }
		}
		internal bool PaperWidthEnabled
		{
			get { return m_nudWidth.Enabled; }
		}

		/// <summary>
		/// Returned in design units and already swapped for landscape, so it is the box value, not
		/// the preview's PageWidth.
		/// </summary>
		internal float PaperWidth
		{			
			get { return (float)m_nudWidth.Value; }
		}

		internal bool PaperHeightEnabled
		{
			get { return m_nudHeight.Enabled; }
		}

		internal float PaperHeight
		{			
			get { return (float)m_nudHeight.Value; }
		}
		internal PageOrientation PageOrientation
		{
			// Reads the radio buttons, not m_curPageOrientation. Throws if none of the three is
			// checked.
			get
			{
				if(m_rbnDefault.Checked)
					return PageOrientation.Default;
				if(m_rbnLandscape.Checked)
					return PageOrientation.Landscape;
				if(m_rbnPortrait.Checked)
					return PageOrientation.Portrait;
				throw new ApplicationException("Orientation is not initialized");
			}
			// Checking a radio fires its CheckedChanged handler, which updates the pending
			// orientation and the boxes.
			set
			{
				switch(value)
				{
					case PageOrientation.Default:
						m_rbnDefault.Checked = true;
						break;
					case PageOrientation.Portrait:
						m_rbnPortrait.Checked = true;
						break;
					case PageOrientation.Landscape:
						m_rbnLandscape.Checked = true;
						break;
				}
			}
		}

		/// <summary>
		/// CopyTo into a PaperSize array requires every item to be a PaperSize. This holds after
		/// InitializePaperSize has replaced the items.
		/// </summary>
		internal PrinterSettings.PaperSizeCollection PaperSizes
		{
			get
			{
				PaperSize[] array = new PaperSize[m_cbPaperSize.Items.Count];
				m_cbPaperSize.Items.CopyTo(array, 0);
				return new PrinterSettings.PaperSizeCollection(array);
			}
		}

		internal PaperSize PaperSize
		{
			get
			{
				return (PaperSize)m_cbPaperSize.SelectedItem;
			}
			set
			{
				m_cbPaperSize.SelectedItem = value;
			}
		}

		internal PaperSize DefaultPaperSize
		{
			get
			{
				// Item 0 is the entry that the sheet treats as the printer default paper size.
				return (PaperSize)m_cbPaperSize.Items[0];
			}
		}

	}
}
