/*
 * A designer page that edits one legend item at a time. OnSelectionChange passes the selection to
 * attach, which fills the name and text boxes, the marker combo and three style toolbars from the
 * item, or disables the whole page when the selection is not a LegendItem. Edits flow back through
 * the Validated and SelectedIndexChanged handlers, which write straight into the item; name and
 * text edits also call the collection editor's UpdateItemName. The _isSelectionChanging flag,
 * shared by these methods, keeps attach's own control updates from being written back. CollMgr has
 * to be set before the first edit, because the handlers call _collectionMgr directly.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using GrapeCity.QuaveRen.Chart.Common;
using GrapeCity.QuaveRen.Chart.Drawing;
using GrapeCity.QuaveRen.Chart.ChartElements;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer {
   /// <summary>
   /// Summary description for LegendItemEditor.
   /// </summary>
   [System.Reflection.Obfuscation( Feature="renaming",Exclude=true )]
   internal class LegendItemEditor : System.Windows.Forms.UserControl, IDesignerPage
   {		
		private GrapeCity.QuaveRen.Chart.Designer.ToolBarLineStyle toolBarCustomItemBorder;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label9;
		private GrapeCity.QuaveRen.Chart.Designer.ToolBarFillStyle toolBarFillStyleLegendItem;
		private GrapeCity.QuaveRen.Chart.Designer.ToolBarLineStyle toolBarLineStyleLegendItem;
		private System.Windows.Forms.Label label8;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxLegendItemShapeStyle;
		private System.Windows.Forms.Label labelLegentItemText;
		private GrapeCity.QuaveRen.Chart.Designer.FlatTextBox textBoxLegendItemText;
		private GrapeCity.QuaveRen.Chart.Designer.FlatTextBox textBoxLegendItemName;
		private System.Windows.Forms.Label labelLegendItemName;
		private System.Windows.Forms.Label label10;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// The item being edited; it is null after a non-LegendItem selection, and attach then
		/// disables the page.
		/// </summary>
		private LegendItem 		_currentItem = null;
		private CollectionEditor _collectionMgr = null;
		
		/// <summary>
		/// True only while attach fills the controls, so the change handlers ignore the events that
		/// filling raises.
		/// </summary>
		private bool 			_isSelectionChanging = false;

		public LegendItemEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Runs after InitializeComponent so that these localized strings replace the label
			// texts loaded from resources.
			this.LocalizeComponent();
			// Need to set this up to reflect the changed localization
			this.comboBoxLegendItemShapeStyle.Items.Clear() ;
			foreach (StdLegendMarker val in new object[]	{
															StdLegendMarker.None, 
															StdLegendMarker.Area, 
															StdLegendMarker.Bar, 
															StdLegendMarker.Line
													} 
				)
				{
					this.comboBoxLegendItemShapeStyle.Items.Add(
						new UiUtil.LocalizableListItem( val, typeof(StdLegendMarker))	) ;
				}

		}
		
		private void LocalizeComponent() 
		{
			this.label7.Text = strings.LegendItemEditor_label7Text;
			this.label9.Text = strings.LegendItemEditor_label9Text;
			this.label8.Text = strings.LegendItemEditor_label8Text;
			this.labelLegendItemName.Text = strings.LegendItemEditor_labelLegendItemNameText;
			this.labelLegentItemText.Text = strings.LegendItemEditor_labelLegendItemTextText;
			this.label10.Text = strings.LegendItemEditor_label10Text;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( LegendItemEditor ) );
            this.toolBarCustomItemBorder = new ToolBarLineStyle();
			this.label7 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.toolBarFillStyleLegendItem = new ToolBarFillStyle();
			this.toolBarLineStyleLegendItem = new ToolBarLineStyle();
			this.label8 = new System.Windows.Forms.Label();
			this.comboBoxLegendItemShapeStyle = new FlatComboBox();
			this.labelLegentItemText = new System.Windows.Forms.Label();
			this.textBoxLegendItemText = new FlatTextBox();
			this.textBoxLegendItemName = new FlatTextBox();
			this.labelLegendItemName = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();

			this.SuspendLayout();

            this.toolBarCustomItemBorder.AccessibleDescription = resources.GetString( "toolBarCustomItemBorder.AccessibleDescription" );
            this.toolBarCustomItemBorder.AccessibleName = resources.GetString( "toolBarCustomItemBorder.AccessibleName" );
            this.toolBarCustomItemBorder.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "toolBarCustomItemBorder.Anchor" ) ) );
            this.toolBarCustomItemBorder.AutoScroll = ( ( bool )( resources.GetObject( "toolBarCustomItemBorder.AutoScroll" ) ) );
            this.toolBarCustomItemBorder.AutoScrollMargin = ( ( System.Drawing.Size )( resources.GetObject( "toolBarCustomItemBorder.AutoScrollMargin" ) ) );
            this.toolBarCustomItemBorder.AutoScrollMinSize = ( ( System.Drawing.Size )( resources.GetObject( "toolBarCustomItemBorder.AutoScrollMinSize" ) ) );
            this.toolBarCustomItemBorder.BackgroundImage = ( ( System.Drawing.Image )( resources.GetObject( "toolBarCustomItemBorder.BackgroundImage" ) ) );
            this.toolBarCustomItemBorder.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "toolBarCustomItemBorder.Dock" ) ) );
            this.toolBarCustomItemBorder.Enabled = ( ( bool )( resources.GetObject( "toolBarCustomItemBorder.Enabled" ) ) );
            this.toolBarCustomItemBorder.Font = ( ( System.Drawing.Font )( resources.GetObject( "toolBarCustomItemBorder.Font" ) ) );
            this.toolBarCustomItemBorder.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "toolBarCustomItemBorder.ImeMode" ) ) );
            this.toolBarCustomItemBorder.IsStyleAvailable = true;
            this.toolBarCustomItemBorder.Location = ( ( System.Drawing.Point )( resources.GetObject( "toolBarCustomItemBorder.Location" ) ) );
            this.toolBarCustomItemBorder.Name = "toolBarCustomItemBorder";
            this.toolBarCustomItemBorder.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "toolBarCustomItemBorder.RightToLeft" ) ) );
            this.toolBarCustomItemBorder.Size = ( ( System.Drawing.Size )( resources.GetObject( "toolBarCustomItemBorder.Size" ) ) );
            this.toolBarCustomItemBorder.TabIndex = ( ( int )( resources.GetObject( "toolBarCustomItemBorder.TabIndex" ) ) );
            this.toolBarCustomItemBorder.Visible = ( ( bool )( resources.GetObject( "toolBarCustomItemBorder.Visible" ) ) );

            this.label7.AccessibleDescription = resources.GetString( "label7.AccessibleDescription" );
            this.label7.AccessibleName = resources.GetString( "label7.AccessibleName" );
            this.label7.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "label7.Anchor" ) ) );
            this.label7.AutoSize = ( ( bool )( resources.GetObject( "label7.AutoSize" ) ) );
            this.label7.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "label7.Dock" ) ) );
            this.label7.Enabled = ( ( bool )( resources.GetObject( "label7.Enabled" ) ) );
            this.label7.Font = ( ( System.Drawing.Font )( resources.GetObject( "label7.Font" ) ) );
            this.label7.Image = ( ( System.Drawing.Image )( resources.GetObject( "label7.Image" ) ) );
            this.label7.ImageAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "label7.ImageAlign" ) ) );
            this.label7.ImageIndex = ( ( int )( resources.GetObject( "label7.ImageIndex" ) ) );
            this.label7.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "label7.ImeMode" ) ) );
            this.label7.Location = ( ( System.Drawing.Point )( resources.GetObject( "label7.Location" ) ) );
            this.label7.Name = "label7";
            this.label7.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "label7.RightToLeft" ) ) );
            this.label7.Size = ( ( System.Drawing.Size )( resources.GetObject( "label7.Size" ) ) );
            this.label7.TabIndex = ( ( int )( resources.GetObject( "label7.TabIndex" ) ) );
            this.label7.Text = resources.GetString( "label7.Text" );
            this.label7.TextAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "label7.TextAlign" ) ) );
            this.label7.Visible = ( ( bool )( resources.GetObject( "label7.Visible" ) ) );

            this.label9.AccessibleDescription = resources.GetString( "label9.AccessibleDescription" );
            this.label9.AccessibleName = resources.GetString( "label9.AccessibleName" );
            this.label9.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "label9.Anchor" ) ) );
            this.label9.AutoSize = ( ( bool )( resources.GetObject( "label9.AutoSize" ) ) );
            this.label9.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "label9.Dock" ) ) );
            this.label9.Enabled = ( ( bool )( resources.GetObject( "label9.Enabled" ) ) );
            this.label9.Font = ( ( System.Drawing.Font )( resources.GetObject( "label9.Font" ) ) );
            this.label9.Image = ( ( System.Drawing.Image )( resources.GetObject( "label9.Image" ) ) );
            this.label9.ImageAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "label9.ImageAlign" ) ) );
            this.label9.ImageIndex = ( ( int )( resources.GetObject( "label9.ImageIndex" ) ) );
            this.label9.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "label9.ImeMode" ) ) );
            this.label9.Location = ( ( System.Drawing.Point )( resources.GetObject( "label9.Location" ) ) );
            this.label9.Name = "label9";
            this.label9.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "label9.RightToLeft" ) ) );
            this.label9.Size = ( ( System.Drawing.Size )( resources.GetObject( "label9.Size" ) ) );
            this.label9.TabIndex = ( ( int )( resources.GetObject( "label9.TabIndex" ) ) );
            this.label9.Text = resources.GetString( "label9.Text" );
            this.label9.TextAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "label9.TextAlign" ) ) );
            this.label9.Visible = ( ( bool )( resources.GetObject( "label9.Visible" ) ) );

            this.toolBarFillStyleLegendItem.AccessibleDescription = resources.GetString( "toolBarFillStyleLegendItem.AccessibleDescription" );
            this.toolBarFillStyleLegendItem.AccessibleName = resources.GetString( "toolBarFillStyleLegendItem.AccessibleName" );
            this.toolBarFillStyleLegendItem.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "toolBarFillStyleLegendItem.Anchor" ) ) );
            this.toolBarFillStyleLegendItem.AutoScroll = ( ( bool )( resources.GetObject( "toolBarFillStyleLegendItem.AutoScroll" ) ) );
            this.toolBarFillStyleLegendItem.AutoScrollMargin = ( ( System.Drawing.Size )( resources.GetObject( "toolBarFillStyleLegendItem.AutoScrollMargin" ) ) );
            this.toolBarFillStyleLegendItem.AutoScrollMinSize = ( ( System.Drawing.Size )( resources.GetObject( "toolBarFillStyleLegendItem.AutoScrollMinSize" ) ) );
            this.toolBarFillStyleLegendItem.BackgroundImage = ( ( System.Drawing.Image )( resources.GetObject( "toolBarFillStyleLegendItem.BackgroundImage" ) ) );
            this.toolBarFillStyleLegendItem.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "toolBarFillStyleLegendItem.Dock" ) ) );
            this.toolBarFillStyleLegendItem.Enabled = ( ( bool )( resources.GetObject( "toolBarFillStyleLegendItem.Enabled" ) ) );
            this.toolBarFillStyleLegendItem.Font = ( ( System.Drawing.Font )( resources.GetObject( "toolBarFillStyleLegendItem.Font" ) ) );
            this.toolBarFillStyleLegendItem.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "toolBarFillStyleLegendItem.ImeMode" ) ) );
            this.toolBarFillStyleLegendItem.IsStyleAvailable = true;
            this.toolBarFillStyleLegendItem.Location = ( ( System.Drawing.Point )( resources.GetObject( "toolBarFillStyleLegendItem.Location" ) ) );
            this.toolBarFillStyleLegendItem.Name = "toolBarFillStyleLegendItem";
            this.toolBarFillStyleLegendItem.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "toolBarFillStyleLegendItem.RightToLeft" ) ) );
            this.toolBarFillStyleLegendItem.Size = ( ( System.Drawing.Size )( resources.GetObject( "toolBarFillStyleLegendItem.Size" ) ) );
            this.toolBarFillStyleLegendItem.TabIndex = ( ( int )( resources.GetObject( "toolBarFillStyleLegendItem.TabIndex" ) ) );
            this.toolBarFillStyleLegendItem.Visible = ( ( bool )( resources.GetObject( "toolBarFillStyleLegendItem.Visible" ) ) );

            this.toolBarLineStyleLegendItem.AccessibleDescription = resources.GetString( "toolBarLineStyleLegendItem.AccessibleDescription" );
            this.toolBarLineStyleLegendItem.AccessibleName = resources.GetString( "toolBarLineStyleLegendItem.AccessibleName" );
            this.toolBarLineStyleLegendItem.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "toolBarLineStyleLegendItem.Anchor" ) ) );
            this.toolBarLineStyleLegendItem.AutoScroll = ( ( bool )( resources.GetObject( "toolBarLineStyleLegendItem.AutoScroll" ) ) );
            this.toolBarLineStyleLegendItem.AutoScrollMargin = ( ( System.Drawing.Size )( resources.GetObject( "toolBarLineStyleLegendItem.AutoScrollMargin" ) ) );
            this.toolBarLineStyleLegendItem.AutoScrollMinSize = ( ( System.Drawing.Size )( resources.GetObject( "toolBarLineStyleLegendItem.AutoScrollMinSize" ) ) );
            this.toolBarLineStyleLegendItem.BackgroundImage = ( ( System.Drawing.Image )( resources.GetObject( "toolBarLineStyleLegendItem.BackgroundImage" ) ) );
            this.toolBarLineStyleLegendItem.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "toolBarLineStyleLegendItem.Dock" ) ) );
            this.toolBarLineStyleLegendItem.Enabled = ( ( bool )( resources.GetObject( "toolBarLineStyleLegendItem.Enabled" ) ) );
            this.toolBarLineStyleLegendItem.Font = ( ( System.Drawing.Font )( resources.GetObject( "toolBarLineStyleLegendItem.Font" ) ) );
            this.toolBarLineStyleLegendItem.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "toolBarLineStyleLegendItem.ImeMode" ) ) );
            this.toolBarLineStyleLegendItem.IsStyleAvailable = true;
            this.toolBarLineStyleLegendItem.Location = ( ( System.Drawing.Point )( resources.GetObject( "toolBarLineStyleLegendItem.Location" ) ) );
            this.toolBarLineStyleLegendItem.Name = "toolBarLineStyleLegendItem";
            this.toolBarLineStyleLegendItem.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "toolBarLineStyleLegendItem.RightToLeft" ) ) );
            this.toolBarLineStyleLegendItem.Size = ( ( System.Drawing.Size )( resources.GetObject( "toolBarLineStyleLegendItem.Size" ) ) );
            this.toolBarLineStyleLegendItem.TabIndex = ( ( int )( resources.GetObject( "toolBarLineStyleLegendItem.TabIndex" ) ) );
            this.toolBarLineStyleLegendItem.Visible = ( ( bool )( resources.GetObject( "toolBarLineStyleLegendItem.Visible" ) ) );

            this.label8.AccessibleDescription = resources.GetString( "label8.AccessibleDescription" );
            this.label8.AccessibleName = resources.GetString( "label8.AccessibleName" );
            this.label8.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "label8.Anchor" ) ) );
            this.label8.AutoSize = ( ( bool )( resources.GetObject( "label8.AutoSize" ) ) );
            this.label8.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "label8.Dock" ) ) );
            this.label8.Enabled = ( ( bool )( resources.GetObject( "label8.Enabled" ) ) );
            this.label8.Font = ( ( System.Drawing.Font )( resources.GetObject( "label8.Font" ) ) );
            this.label8.Image = ( ( System.Drawing.Image )( resources.GetObject( "label8.Image" ) ) );
            this.label8.ImageAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "label8.ImageAlign" ) ) );
            this.label8.ImageIndex = ( ( int )( resources.GetObject( "label8.ImageIndex" ) ) );
            this.label8.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "label8.ImeMode" ) ) );
            this.label8.Location = ( ( System.Drawing.Point )( resources.GetObject( "label8.Location" ) ) );
            this.label8.Name = "label8";
            this.label8.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "label8.RightToLeft" ) ) );
            this.label8.Size = ( ( System.Drawing.Size )( resources.GetObject( "label8.Size" ) ) );
            this.label8.TabIndex = ( ( int )( resources.GetObject( "label8.TabIndex" ) ) );
            this.label8.Text = resources.GetString( "label8.Text" );
            this.label8.TextAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "label8.TextAlign" ) ) );
            this.label8.Visible = ( ( bool )( resources.GetObject( "label8.Visible" ) ) );

            this.comboBoxLegendItemShapeStyle.AccessibleDescription = resources.GetString( "comboBoxLegendItemShapeStyle.AccessibleDescription" );
            this.comboBoxLegendItemShapeStyle.AccessibleName = resources.GetString( "comboBoxLegendItemShapeStyle.AccessibleName" );
            this.comboBoxLegendItemShapeStyle.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "comboBoxLegendItemShapeStyle.Anchor" ) ) );
            this.comboBoxLegendItemShapeStyle.BackgroundImage = ( ( System.Drawing.Image )( resources.GetObject( "comboBoxLegendItemShapeStyle.BackgroundImage" ) ) );
            this.comboBoxLegendItemShapeStyle.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "comboBoxLegendItemShapeStyle.Dock" ) ) );
            this.comboBoxLegendItemShapeStyle.Enabled = ( ( bool )( resources.GetObject( "comboBoxLegendItemShapeStyle.Enabled" ) ) );
            this.comboBoxLegendItemShapeStyle.Font = ( ( System.Drawing.Font )( resources.GetObject( "comboBoxLegendItemShapeStyle.Font" ) ) );
            this.comboBoxLegendItemShapeStyle.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "comboBoxLegendItemShapeStyle.ImeMode" ) ) );
            this.comboBoxLegendItemShapeStyle.IntegralHeight = ( ( bool )( resources.GetObject( "comboBoxLegendItemShapeStyle.IntegralHeight" ) ) );
            this.comboBoxLegendItemShapeStyle.ItemHeight = ( ( int )( resources.GetObject( "comboBoxLegendItemShapeStyle.ItemHeight" ) ) );
            this.comboBoxLegendItemShapeStyle.Location = ( ( System.Drawing.Point )( resources.GetObject( "comboBoxLegendItemShapeStyle.Location" ) ) );
            this.comboBoxLegendItemShapeStyle.MaxDropDownItems = ( ( int )( resources.GetObject( "comboBoxLegendItemShapeStyle.MaxDropDownItems" ) ) );
            this.comboBoxLegendItemShapeStyle.MaxLength = ( ( int )( resources.GetObject( "comboBoxLegendItemShapeStyle.MaxLength" ) ) );
            this.comboBoxLegendItemShapeStyle.Name = "comboBoxLegendItemShapeStyle";
            this.comboBoxLegendItemShapeStyle.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "comboBoxLegendItemShapeStyle.RightToLeft" ) ) );
            this.comboBoxLegendItemShapeStyle.Size = ( ( System.Drawing.Size )( resources.GetObject( "comboBoxLegendItemShapeStyle.Size" ) ) );
            this.comboBoxLegendItemShapeStyle.TabIndex = ( ( int )( resources.GetObject( "comboBoxLegendItemShapeStyle.TabIndex" ) ) );
            this.comboBoxLegendItemShapeStyle.Text = resources.GetString( "comboBoxLegendItemShapeStyle.Text" );
            this.comboBoxLegendItemShapeStyle.Visible = ( ( bool )( resources.GetObject( "comboBoxLegendItemShapeStyle.Visible" ) ) );

            this.comboBoxLegendItemShapeStyle.SelectedIndexChanged += new System.EventHandler( this.comboBoxLegendItemShapeStyle_SelectedIndexChanged );
            this.labelLegentItemText.AccessibleDescription = resources.GetString( "labelLegentItemText.AccessibleDescription" );
            this.labelLegentItemText.AccessibleName = resources.GetString( "labelLegentItemText.AccessibleName" );
            this.labelLegentItemText.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "labelLegentItemText.Anchor" ) ) );
            this.labelLegentItemText.AutoSize = ( ( bool )( resources.GetObject( "labelLegentItemText.AutoSize" ) ) );
            this.labelLegentItemText.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "labelLegentItemText.Dock" ) ) );
            this.labelLegentItemText.Enabled = ( ( bool )( resources.GetObject( "labelLegentItemText.Enabled" ) ) );
            this.labelLegentItemText.Font = ( ( System.Drawing.Font )( resources.GetObject( "labelLegentItemText.Font" ) ) );
            this.labelLegentItemText.Image = ( ( System.Drawing.Image )( resources.GetObject( "labelLegentItemText.Image" ) ) );
            this.labelLegentItemText.ImageAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "labelLegentItemText.ImageAlign" ) ) );
            this.labelLegentItemText.ImageIndex = ( ( int )( resources.GetObject( "labelLegentItemText.ImageIndex" ) ) );
            this.labelLegentItemText.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "labelLegentItemText.ImeMode" ) ) );
            this.labelLegentItemText.Location = ( ( System.Drawing.Point )( resources.GetObject( "labelLegentItemText.Location" ) ) );
            this.labelLegentItemText.Name = "labelLegentItemText";
            this.labelLegentItemText.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "labelLegentItemText.RightToLeft" ) ) );
            this.labelLegentItemText.Size = ( ( System.Drawing.Size )( resources.GetObject( "labelLegentItemText.Size" ) ) );
            this.labelLegentItemText.TabIndex = ( ( int )( resources.GetObject( "labelLegentItemText.TabIndex" ) ) );
            this.labelLegentItemText.Text = resources.GetString( "labelLegentItemText.Text" );
            this.labelLegentItemText.TextAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "labelLegentItemText.TextAlign" ) ) );
            this.labelLegentItemText.Visible = ( ( bool )( resources.GetObject( "labelLegentItemText.Visible" ) ) );
            this.textBoxLegendItemText.AccessibleDescription = resources.GetString( "textBoxLegendItemText.AccessibleDescription" );
            this.textBoxLegendItemText.AccessibleName = resources.GetString( "textBoxLegendItemText.AccessibleName" );
            this.textBoxLegendItemText.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "textBoxLegendItemText.Anchor" ) ) );
            this.textBoxLegendItemText.AutoSize = ( ( bool )( resources.GetObject( "textBoxLegendItemText.AutoSize" ) ) );
            this.textBoxLegendItemText.BackgroundImage = ( ( System.Drawing.Image )( resources.GetObject( "textBoxLegendItemText.BackgroundImage" ) ) );
            this.textBoxLegendItemText.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "textBoxLegendItemText.Dock" ) ) );
            this.textBoxLegendItemText.Enabled = ( ( bool )( resources.GetObject( "textBoxLegendItemText.Enabled" ) ) );
            this.textBoxLegendItemText.Font = ( ( System.Drawing.Font )( resources.GetObject( "textBoxLegendItemText.Font" ) ) );
            this.textBoxLegendItemText.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "textBoxLegendItemText.ImeMode" ) ) );
            this.textBoxLegendItemText.Location = ( ( System.Drawing.Point )( resources.GetObject( "textBoxLegendItemText.Location" ) ) );
            this.textBoxLegendItemText.MaxLength = ( ( int )( resources.GetObject( "textBoxLegendItemText.MaxLength" ) ) );
            this.textBoxLegendItemText.Multiline = ( ( bool )( resources.GetObject( "textBoxLegendItemText.Multiline" ) ) );
            this.textBoxLegendItemText.Name = "textBoxLegendItemText";
            this.textBoxLegendItemText.PasswordChar = ( ( char )( resources.GetObject( "textBoxLegendItemText.PasswordChar" ) ) );
            this.textBoxLegendItemText.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "textBoxLegendItemText.RightToLeft" ) ) );
            this.textBoxLegendItemText.ScrollBars = ( ( System.Windows.Forms.ScrollBars )( resources.GetObject( "textBoxLegendItemText.ScrollBars" ) ) );
            this.textBoxLegendItemText.Size = ( ( System.Drawing.Size )( resources.GetObject( "textBoxLegendItemText.Size" ) ) );
            this.textBoxLegendItemText.TabIndex = ( ( int )( resources.GetObject( "textBoxLegendItemText.TabIndex" ) ) );
            this.textBoxLegendItemText.Text = resources.GetString( "textBoxLegendItemText.Text" );
            this.textBoxLegendItemText.TextAlign = ( ( System.Windows.Forms.HorizontalAlignment )( resources.GetObject( "textBoxLegendItemText.TextAlign" ) ) );
            this.textBoxLegendItemText.Visible = ( ( bool )( resources.GetObject( "textBoxLegendItemText.Visible" ) ) );
            this.textBoxLegendItemText.WordWrap = ( ( bool )( resources.GetObject( "textBoxLegendItemText.WordWrap" ) ) );

            this.textBoxLegendItemText.Validated += new System.EventHandler( this.textBoxLegendItemText_Validated );
            this.textBoxLegendItemName.AccessibleDescription = resources.GetString( "textBoxLegendItemName.AccessibleDescription" );
            this.textBoxLegendItemName.AccessibleName = resources.GetString( "textBoxLegendItemName.AccessibleName" );
            this.textBoxLegendItemName.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "textBoxLegendItemName.Anchor" ) ) );
            this.textBoxLegendItemName.AutoSize = ( ( bool )( resources.GetObject( "textBoxLegendItemName.AutoSize" ) ) );
            this.textBoxLegendItemName.BackgroundImage = ( ( System.Drawing.Image )( resources.GetObject( "textBoxLegendItemName.BackgroundImage" ) ) );
            this.textBoxLegendItemName.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "textBoxLegendItemName.Dock" ) ) );
            this.textBoxLegendItemName.Enabled = ( ( bool )( resources.GetObject( "textBoxLegendItemName.Enabled" ) ) );
            this.textBoxLegendItemName.Font = ( ( System.Drawing.Font )( resources.GetObject( "textBoxLegendItemName.Font" ) ) );
            this.textBoxLegendItemName.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "textBoxLegendItemName.ImeMode" ) ) );
            this.textBoxLegendItemName.Location = ( ( System.Drawing.Point )( resources.GetObject( "textBoxLegendItemName.Location" ) ) );
            this.textBoxLegendItemName.MaxLength = ( ( int )( resources.GetObject( "textBoxLegendItemName.MaxLength" ) ) );
            this.textBoxLegendItemName.Multiline = ( ( bool )( resources.GetObject( "textBoxLegendItemName.Multiline" ) ) );
            this.textBoxLegendItemName.Name = "textBoxLegendItemName";
            this.textBoxLegendItemName.PasswordChar = ( ( char )( resources.GetObject( "textBoxLegendItemName.PasswordChar" ) ) );
            this.textBoxLegendItemName.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "textBoxLegendItemName.RightToLeft" ) ) );
            this.textBoxLegendItemName.ScrollBars = ( ( System.Windows.Forms.ScrollBars )( resources.GetObject( "textBoxLegendItemName.ScrollBars" ) ) );
            this.textBoxLegendItemName.Size = ( ( System.Drawing.Size )( resources.GetObject( "textBoxLegendItemName.Size" ) ) );
            this.textBoxLegendItemName.TabIndex = ( ( int )( resources.GetObject( "textBoxLegendItemName.TabIndex" ) ) );
            this.textBoxLegendItemName.Text = resources.GetString( "textBoxLegendItemName.Text" );
            this.textBoxLegendItemName.TextAlign = ( ( System.Windows.Forms.HorizontalAlignment )( resources.GetObject( "textBoxLegendItemName.TextAlign" ) ) );
            this.textBoxLegendItemName.Visible = ( ( bool )( resources.GetObject( "textBoxLegendItemName.Visible" ) ) );
            this.textBoxLegendItemName.WordWrap = ( ( bool )( resources.GetObject( "textBoxLegendItemName.WordWrap" ) ) );

            this.textBoxLegendItemName.Validated += new System.EventHandler( this.textBoxLegendItemName_Validated );
            this.labelLegendItemName.AccessibleDescription = resources.GetString( "labelLegendItemName.AccessibleDescription" );
            this.labelLegendItemName.AccessibleName = resources.GetString( "labelLegendItemName.AccessibleName" );
            this.labelLegendItemName.Anchor = ( ( System.Windows.Forms.AnchorStyles )( resources.GetObject( "labelLegendItemName.Anchor" ) ) );
            this.labelLegendItemName.AutoSize = ( ( bool )( resources.GetObject( "labelLegendItemName.AutoSize" ) ) );
            this.labelLegendItemName.Dock = ( ( System.Windows.Forms.DockStyle )( resources.GetObject( "labelLegendItemName.Dock" ) ) );
            this.labelLegendItemName.Enabled = ( ( bool )( resources.GetObject( "labelLegendItemName.Enabled" ) ) );
            this.labelLegendItemName.Font = ( ( System.Drawing.Font )( resources.GetObject( "labelLegendItemName.Font" ) ) );
            this.labelLegendItemName.Image = ( ( System.Drawing.Image )( resources.GetObject( "labelLegendItemName.Image" ) ) );
            this.labelLegendItemName.ImageAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "labelLegendItemName.ImageAlign" ) ) );
            this.labelLegendItemName.ImageIndex = ( ( int )( resources.GetObject( "labelLegendItemName.ImageIndex" ) ) );
            this.labelLegendItemName.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "labelLegendItemName.ImeMode" ) ) );
            this.labelLegendItemName.Location = ( ( System.Drawing.Point )( resources.GetObject( "labelLegendItemName.Location" ) ) );
            this.labelLegendItemName.Name = "labelLegendItemName";
            this.labelLegendItemName.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "labelLegendItemName.RightToLeft" ) ) );
            this.labelLegendItemName.Size = ( ( System.Drawing.Size )( resources.GetObject( "labelLegendItemName.Size" ) ) );
            this.labelLegendItemName.TabIndex = ( ( int )( resources.GetObject( "labelLegendItemName.TabIndex" ) ) );
            this.labelLegendItemName.Text = resources.GetString( "labelLegendItemName.Text" );
            this.labelLegendItemName.TextAlign = ( ( System.Drawing.ContentAlignment )( resources.GetObject( "labelLegendItemName.TextAlign" ) ) );
            this.labelLegendItemName.Visible = ( ( bool )( resources.GetObject( "labelLegendItemName.Visible" ) ) );

                  this.label10.AccessibleDescription = resources.GetString("label10.AccessibleDescription");
            this.label10.AccessibleName = resources.GetString("label10.AccessibleName");
            this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label10.Anchor")));
            this.label10.AutoSize = ((bool)(resources.GetObject("label10.AutoSize")));
            this.label10.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label10.Dock")));
            this.label10.Enabled = ((bool)(resources.GetObject("label10.Enabled")));
            this.label10.Font = ((System.Drawing.Font)(resources.GetObject("label10.Font")));
            this.label10.Image = ((System.Drawing.Image)(resources.GetObject("label10.Image")));
            this.label10.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label10.ImageAlign")));
            this.label10.ImageIndex = ((int)(resources.GetObject("label10.ImageIndex")));
            this.label10.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label10.ImeMode")));
            this.label10.Location = ((System.Drawing.Point)(resources.GetObject("label10.Location")));
            this.label10.Name = "label10";
            this.label10.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label10.RightToLeft")));
            this.label10.Size = ((System.Drawing.Size)(resources.GetObject("label10.Size")));
            this.label10.TabIndex = ((int)(resources.GetObject("label10.TabIndex")));
            this.label10.Text = resources.GetString("label10.Text");
            this.label10.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label10.TextAlign")));
            this.label10.Visible = ((bool)(resources.GetObject("label10.Visible")));
            this.AccessibleDescription = resources.GetString( "$this.AccessibleDescription" );
            this.AccessibleName = resources.GetString( "$this.AccessibleName" );
            this.AutoScroll = ( ( bool )( resources.GetObject( "$this.AutoScroll" ) ) );
            this.AutoScrollMargin = ( ( System.Drawing.Size )( resources.GetObject( "$this.AutoScrollMargin" ) ) );
            this.AutoScrollMinSize = ( ( System.Drawing.Size )( resources.GetObject( "$this.AutoScrollMinSize" ) ) );
            this.BackgroundImage = ( ( System.Drawing.Image )( resources.GetObject( "$this.BackgroundImage" ) ) );
            this.Controls.Add( this.label9 );
            this.Controls.Add( this.toolBarFillStyleLegendItem );
            this.Controls.Add( this.toolBarLineStyleLegendItem );
            this.Controls.Add( this.label8 );
            this.Controls.Add( this.labelLegendItemName );
            this.Controls.Add(this.label10);
            this.Controls.Add( this.textBoxLegendItemName );
            this.Controls.Add( this.labelLegentItemText );
            this.Controls.Add( this.textBoxLegendItemText );
            this.Controls.Add( this.toolBarCustomItemBorder );
            this.Controls.Add( this.label7 );
            this.Controls.Add( this.comboBoxLegendItemShapeStyle );
            this.Enabled = ( ( bool )( resources.GetObject( "$this.Enabled" ) ) );
            this.Font = ( ( System.Drawing.Font )( resources.GetObject( "$this.Font" ) ) );
            this.ImeMode = ( ( System.Windows.Forms.ImeMode )( resources.GetObject( "$this.ImeMode" ) ) );
            this.Location = ( ( System.Drawing.Point )( resources.GetObject( "$this.Location" ) ) );
            this.Name = "LegendItemEditor";
            this.RightToLeft = ( ( System.Windows.Forms.RightToLeft )( resources.GetObject( "$this.RightToLeft" ) ) );
            this.Size = ( ( System.Drawing.Size )( resources.GetObject( "$this.Size" ) ) );
            this.ResumeLayout( false );
		}
		#endregion

		private void attach(LegendItem selectedItem) {
			
			// Reselecting the same item returns at once, leaving every control as it is.
			if (_currentItem == selectedItem) return;

			_isSelectionChanging = true;
			
			_currentItem = selectedItem;
			
			this.Enabled = ( _currentItem != null );

			if (_currentItem != null)
			{
				this.textBoxLegendItemName.Text = _currentItem.Name;
				this.textBoxLegendItemText.Text = _currentItem.Text;
				// ComboBox matches SelectedItem against its list with Equals, so this new wrapper
				// selects an entry only if LocalizableListItem compares equal by the wrapped
				// marker.
				this.comboBoxLegendItemShapeStyle.SelectedItem = 
					new UiUtil.LocalizableListItem(_currentItem.Style, typeof(StdLegendMarker));
				this.toolBarFillStyleLegendItem.AttachObject(_currentItem.Backdrop);
				this.toolBarLineStyleLegendItem.AttachObject(_currentItem.Line);
						this.toolBarCustomItemBorder.AttachObject(_currentItem.Border.Line);
			}
			// Cleared only after every control is filled, so later user edits are written back to
			// the item.
			_isSelectionChanging = false;
		}

		private void textBoxLegendItemName_Validated(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;
			_currentItem.Name = textBoxLegendItemName.Text ;
			// Tells the collection editor about the change to this item.
			_collectionMgr.UpdateItemName(_currentItem);
		}

		private void textBoxLegendItemText_Validated(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;
			_currentItem.Text = textBoxLegendItemText.Text ;
			// A text edit calls the same UpdateItemName as a name edit.
			_collectionMgr.UpdateItemName(_currentItem);
		}

		private void comboBoxLegendItemShapeStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_isSelectionChanging) return;

			UiUtil.LocalizableListItem item1 = 
				(UiUtil.LocalizableListItem)comboBoxLegendItemShapeStyle.SelectedItem;
			// Unwraps the selected list item and casts it back to the marker enum before storing
			// it on the item.
			_currentItem.Style = (StdLegendMarker)item1.Item;
		}


		#region IDesignerPage Members
	
		/// <summary>
		/// The setters for Form and Control discard their values; this page keeps only the
		/// collection editor.
		/// </summary>
		public ChartDesignerForm Form { set {} }

		public SharpGraph Control { set {} }

		public CollectionEditor CollMgr { set { _collectionMgr = value; } }

		public void OnCollectionChange(CollectionType type) {}

		/// <summary>
		/// Always returns false.
		/// </summary>
		public bool ActivateItem(ArrayList parentCollection) { return false; }

		public void OnSelectionChange(object selectedItem) 
		{ attach(selectedItem as LegendItem); }
		

		/// <summary>
		/// Always hands back null.
		/// </summary>
		public void OnItemAddEvent(out object newItem) 
		{ newItem = null; }
		
		#endregion

   }
}
