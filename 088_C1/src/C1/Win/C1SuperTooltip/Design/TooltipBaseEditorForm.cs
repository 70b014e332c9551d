/*
 * Provides the shared editor dialog for a tooltip's text. It has a tab control on the left with
 * Office, Html and Properties pages, a splitter, and a scrollable preview label that renders the
 * edited text. A derived form sets OwnerTip, Context and Images, then calls InitializeTooltipForm,
 * which wires the preview and the three pages to this form and applies the tooltip's style. Size,
 * position, tab width and property-grid layout are kept in static fields, so they carry over from
 * one closed dialog to the next one opened in the same process.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using C1.Design;
using C1.Win.SuperTooltip;

namespace C1.Win.C1SuperTooltip.Design
{
	/// <summary>
	/// Base dialog form
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract class TooltipBaseEditorForm : Form, ITooltipEditor
	{
		private IContainer components;
		private Button btnCancel;
		private Button btnOK;
		private GroupBox groupBox1;
		private C1SuperLabelBase previewLabel;
		private TabControl tabControl1;
		private TabPage htmlTabPage;
		private TabPage officeTabPage;
		private TabPage propsTabPage;
		private PlainHtmlTemplate htmlTemplate;
		private OfficeTemplate officeTemplate;
		private TooltipPropertiesPanel propsTemplate;
		private Panel ownerPanel;
		private Splitter splitter;
		private Panel scrollPanel;

		#region constructors
		public TooltipBaseEditorForm()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Must run after the derived constructor has set OwnerTip and Images, since it reads both;
		/// the constructor alone only builds the controls.
		/// </summary>
		protected void InitializeTooltipForm()
		{
			Font = SystemFonts.MessageBoxFont;
			Localization.StringsManager.LocalizeControl(typeof(DesignStrings), this, typeof(TooltipBaseEditorForm));

			previewLabel.AutoSize = true;
			previewLabel.UseMnemonic = false;
			previewLabel.SizeChanged += label_SizeChanged;
			previewLabel.RightToLeft = OwnerTip.Rtl ? RightToLeft.Yes : RightToLeft.No;
			previewLabel.Images = Images;
			// This subscription is removed in OnClosed.
			previewLabel.Images.CollectionChanged += Images_CollectionChanged;

			htmlTemplate.InitTemplate(this);
			officeTemplate.InitTemplate(this);
			propsTemplate.BindEditor(this);
            UpdateLabelStyle();

			// Restores the layout left by the last closed dialog, but only once some dialog has
			// closed and saved it.
			if (_hasSavedSettings)
				LoadFormSettings();
		}
		#endregion constructors

		/// <summary>
		/// Returns a new image entry.
		/// </summary>
		public abstract ImageEntry GetNewImage();

		#region properties
		/// <summary>
		/// Returns C1SuperTooltip being edited.
		/// </summary>
		public C1SuperTooltipBase OwnerTip { get; protected set; }
		/// <summary>
		/// Returns context for the property being edited.
		/// </summary>
		public ITypeDescriptorContext Context { get; protected set; }
		/// <summary>
		/// Returns collection of images associated with the tooltip.
		/// </summary>
		public ImageCollection Images { get; protected set; }
		/// <summary>
		/// Returns preview label.
		/// </summary>
		public C1SuperLabelBase PreviewLabel { get { return previewLabel; } }
		/// <summary>
		/// Returns edited text.
		/// </summary>
		public object EditValue
		{
			get { return previewLabel.Text; }
			set
			{
				// Null becomes an empty string; any other non-string value fails the cast.
				if (value == null)
					value = string.Empty;
				previewLabel.Text = (string)value;
			}
		}
        #endregion properties
        #region implementation
        /// <summary>
        /// Copies the tooltip's font, colours, border and background onto the preview. An explicit
        /// background image wins; otherwise a gradient image, if one is produced, is
        /// tile-stretched; otherwise the background is cleared.
        /// </summary>
        internal void UpdateLabelStyle()
        {
            C1SuperTooltipBase ownerTip = OwnerTip;
            previewLabel.Font = ownerTip.Font;
            previewLabel.ForeColor = ownerTip.ForeColor;
            previewLabel.BackColor = ownerTip.BackColor;
            if (ownerTip.BackgroundImage != null)
            {
                previewLabel.BackgroundImage = ownerTip.BackgroundImage;
                previewLabel.BackgroundImageLayout = ownerTip.BackgroundImageLayout;
            }
            else
            {
                Image image = C1SuperTooltipBase.GetGradientImage(ownerTip.BackgroundGradient);
                if (image != null)
                {
                    previewLabel.BackgroundImage = image;
                    previewLabel.BackgroundImageLayout = C1.Win.SuperTooltip.BackgroundImageLayout.TileStretch;
                }
                else
                {
                    previewLabel.BackgroundImage = null;
                }
            }
            previewLabel.BorderStyle = ownerTip.Border ? BorderStyle.FixedSingle : BorderStyle.None;
            // A zero maximum height leaves the height unbounded, so MaximumWidth 300 gives
            // MaximumSize (300, 0); the label is laid out again only when the width actually
            // changes.
            if (previewLabel.MaximumSize.Width != ownerTip.MaximumWidth)
            {
                previewLabel.MaximumSize = new Size(ownerTip.MaximumWidth, 0);
                previewLabel.UpdateControlSize();
            }
        }

        /// <summary>
        /// Override to save tooltip settings.
        /// </summary>
		protected internal virtual void SaveTooltipSettings() {}
        /// <summary>
        /// Override to restore tooltip settings.
        /// </summary>
		protected internal virtual void LoadTooltipSettings() {}

		/// <summary>
		/// Updates images for the preview. 
		/// </summary>
		protected virtual void UpdateImages()
		{
			// Re-renders the preview text, the same step the image-collection handler takes.
			previewLabel.UpdateText();
		}

		/// <summary>
		/// These are static, so the saved layout is shared by every instance of the dialog.
		/// </summary>
		static private Size _formSize;
		static private Point _formLocation;
		static private int _tabWidth;
		static private PropertySort _propertySort;
		static private bool _helpVisible;
		static private bool _hasSavedSettings;

		private void SaveFormSettings()
		{
			_formSize = Size;
			_formLocation = Location;
			_tabWidth = tabControl1.Width;
			_propertySort = propsTemplate.propertyGrid.PropertySort;
			_helpVisible = propsTemplate.propertyGrid.HelpVisible;
			_hasSavedSettings = true;
		}

		private void LoadFormSettings()
		{
			Size = _formSize;
			StartPosition = FormStartPosition.Manual;
			Location = _formLocation;
			tabControl1.Width = _tabWidth;
			propsTemplate.propertyGrid.PropertySort = _propertySort;
			propsTemplate.propertyGrid.HelpVisible = _helpVisible;
		}

		protected override void OnLoad(EventArgs e)
		{
			string text = previewLabel.Text;
			// Empty text, or text containing the parameter tag, opens on the Office page; anything
			// else opens on Html.
			if (text.Length == 0 || text.IndexOf("<parm>") >= 0)
			{
				tabControl1.SelectedTab = officeTabPage;
				officeTemplate.TabSelected();
			}
			else
			{
				tabControl1.SelectedTab = htmlTabPage;
				htmlTemplate.TabSelected();
			}
			// Attached only after the initial selection, so that selection does not call
			// TabSelected a second time.
			tabControl1.Selected += tab_Selected;
			base.OnLoad(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			SaveFormSettings();
			base.OnClosed(e);
			// Cancelling reloads the property panel's settings; an OK close keeps them.
			if (DialogResult != DialogResult.OK)
				propsTemplate.ReloadSettings();

			// Detaches from the image collection so it no longer calls into this closed form's
			// label.
			previewLabel.Images.CollectionChanged -= Images_CollectionChanged;
			previewLabel.Images = null;
		}

		private void tab_Selected(object sender, TabControlEventArgs e)
		{
			if (e.Action == TabControlAction.Selected)
			{
				TabPage page = tabControl1.SelectedTab;
				if (page == officeTabPage)
				{
					officeTemplate.TabSelected();
				}
				else if (page == htmlTabPage)
				{
					htmlTemplate.TabSelected();
				}
			}
		}

		private void label_SizeChanged(object sender, EventArgs e)
		{
			// Keeps the scroll area equal to the label, so a preview larger than the panel can be
			// scrolled.
			scrollPanel.AutoScrollMinSize = previewLabel.Size;
		}

		private void Images_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			previewLabel.UpdateText();
		}
		#endregion implementation

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			btnCancel = new Button();
			btnOK = new Button();
			groupBox1 = new GroupBox();
			scrollPanel = new Panel();
			previewLabel = new C1SuperLabelBase();
			tabControl1 = new TabControl();
			officeTabPage = new TabPage();
			officeTemplate = new OfficeTemplate();
			htmlTabPage = new TabPage();
			htmlTemplate = new PlainHtmlTemplate();
			propsTabPage = new TabPage();
			propsTemplate = new TooltipPropertiesPanel();
			ownerPanel = new Panel();
			splitter = new Splitter();
			groupBox1.SuspendLayout();
			scrollPanel.SuspendLayout();
			tabControl1.SuspendLayout();
			officeTabPage.SuspendLayout();
			htmlTabPage.SuspendLayout();
			propsTabPage.SuspendLayout();
			ownerPanel.SuspendLayout();
			SuspendLayout();
			// 
			// btnCancel
			// 
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(517, 309);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(84, 24);
			btnCancel.TabIndex = 3;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(427, 309);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(84, 24);
			btnOK.TabIndex = 2;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(scrollPanel);
			groupBox1.Dock = DockStyle.Fill;
			groupBox1.Location = new Point(0, 0);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(313, 273);
			groupBox1.TabIndex = 2;
			groupBox1.TabStop = false;
			groupBox1.Text = "Preview";
			// 
			// scrollPanel
			// 
			scrollPanel.AutoScroll = true;
			scrollPanel.Controls.Add(previewLabel);
			scrollPanel.Dock = DockStyle.Fill;
			scrollPanel.Location = new Point(3, 16);
			scrollPanel.Name = "scrollPanel";
			scrollPanel.Size = new Size(307, 254);
			scrollPanel.TabIndex = 1;
			// 
			// previewLabel
			// 
			previewLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			previewLabel.AutoSize = true;
			previewLabel.BackColor = Color.White;
			previewLabel.Location = new Point(0, 0);
			previewLabel.Name = "previewLabel";
			previewLabel.Size = new Size(47, 19);
			previewLabel.TabIndex = 0;
			previewLabel.Text = "Preview ";
			// 
			// tabControl1
			// 
			tabControl1.Controls.Add(officeTabPage);
			tabControl1.Controls.Add(htmlTabPage);
			tabControl1.Controls.Add(propsTabPage);
			tabControl1.Dock = DockStyle.Left;
			tabControl1.Location = new Point(0, 0);
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			tabControl1.Size = new Size(302, 273);
			tabControl1.TabIndex = 0;
			// 
			// officeTabPage
			// 
			officeTabPage.Controls.Add(officeTemplate);
			officeTabPage.Location = new Point(4, 22);
			officeTabPage.Name = "officeTabPage";
			officeTabPage.Padding = new Padding(5, 3, 1, 0);
			officeTabPage.Size = new Size(294, 244);
			officeTabPage.TabIndex = 1;
			officeTabPage.Text = "Office";
			// 
			// officeTemplate
			// 
			officeTemplate.Dock = DockStyle.Fill;
			officeTemplate.Location = new Point(3, 3);
			officeTemplate.Name = "officeTemplate";
			officeTemplate.Size = new Size(288, 238);
			officeTemplate.TabIndex = 0;
			// 
			// htmlTabPage
			// 
			htmlTabPage.Controls.Add(htmlTemplate);
			htmlTabPage.Location = new Point(4, 22);
			htmlTabPage.Name = "htmlTabPage";
			htmlTabPage.Padding = new Padding(5, 3, 1, 0);
			htmlTabPage.Size = new Size(294, 244);
			htmlTabPage.TabIndex = 0;
			htmlTabPage.Text = "Html";
			// 
			// htmlTemplate
			// 
			htmlTemplate.Dock = DockStyle.Fill;
			htmlTemplate.Location = new Point(3, 3);
			htmlTemplate.Name = "htmlTemplate";
			htmlTemplate.Size = new Size(288, 238);
			htmlTemplate.TabIndex = 0;
			// 
			// propsTabPage
			// 
			propsTabPage.Controls.Add(propsTemplate);
			propsTabPage.Location = new Point(4, 22);
			propsTabPage.Name = "propsTabPage";
			propsTabPage.Padding = new Padding(1, 2, 3, 2);
			propsTabPage.Size = new Size(294, 244);
			propsTabPage.TabIndex = 0;
			propsTabPage.Text = "Properties";
			// 
			// propsTemplate
			// 
			propsTemplate.Dock = DockStyle.Fill;
			propsTemplate.Location = new Point(3, 3);
			propsTemplate.Name = "propsTemplate";
			propsTemplate.Size = new Size(288, 238);
			propsTemplate.TabIndex = 0;
			// 
			// splitter
			// 
			splitter.Location = new Point(302, 0);
			splitter.Name = "splitter";
			splitter.Size = new Size(4, 273);
			splitter.TabIndex = 1;
			splitter.TabStop = false;
			// 
			// ownerPanel
			// 
			ownerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			ownerPanel.Controls.Add(groupBox1);
			ownerPanel.Controls.Add(splitter);
			ownerPanel.Controls.Add(tabControl1);
			ownerPanel.Location = new Point(12, 12);
			ownerPanel.Name = "ownerPanel";
			ownerPanel.Size = new Size(589, 289);
			ownerPanel.TabIndex = 4;
			// 
			// TooltipBaseEditorForm
			// 
			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			CancelButton = btnCancel;
			ClientSize = new Size(613, 343);
			Controls.Add(ownerPanel);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			MinimumSize = new Size(560, 356);
			Name = "C1SuperTooltipWizard";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "C1SuperTooltip Editor";
			groupBox1.ResumeLayout(false);
			scrollPanel.ResumeLayout(false);
			scrollPanel.PerformLayout();
			tabControl1.ResumeLayout(false);
			officeTabPage.ResumeLayout(false);
			htmlTabPage.ResumeLayout(false);
			propsTabPage.ResumeLayout(false);
			ownerPanel.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
