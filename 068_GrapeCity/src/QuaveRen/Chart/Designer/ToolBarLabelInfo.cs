/*
 * A designer panel that edits a LabelInfo's Alignment and Format through two combo boxes.
 * AttachObject binds the label, disables the panel when it is null, and otherwise loads its values
 * through redisplayObject, with isSelectionChanging set so the format handlers skip that load.
 * Alignment is written on each selection. Format is written when a list entry is picked and again
 * when typed text is validated; an exception from the setter is shown through the error provider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms; 
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer {
	using System.Runtime.CompilerServices;
	

	/// <summary>
	/// Summary description for ToolBarLabelInfo.
	/// </summary>
	internal class ToolBarLabelInfo : System.Windows.Forms.UserControl, IToolWindowObject
	{
		private System.Windows.Forms.Panel panel1;
		private FlatComboBox comboBoxAlignment;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
			private System.Windows.Forms.ErrorProvider errorProvider1;
			private FlatComboBox fcbLabelFormat;
			private System.ComponentModel.IContainer components;

		public ToolBarLabelInfo()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			LocalizeComponent();
			comboBoxAlignment.Items.Clear();
			
		
			// The nine alignments are listed row by row from top-left to bottom-right, each
			// wrapped together with its type for display.
			Alignment[] alignItems = new Alignment[]
			{
				Alignment.TopLeft,		Alignment.Top,		Alignment.TopRight, 
				Alignment.Left,			Alignment.Center,	Alignment.Right,    
				Alignment.BottomLeft,	Alignment.Bottom,   Alignment.BottomRight
			};
			
			foreach(var alignItem in alignItems)
			{
				comboBoxAlignment.Items.Add(new DisplayObjectWrapper.ObjectItem(alignItem, typeof(Alignment)));						
			}

			fcbLabelFormat.Items.Clear();
			// The format box lists the standard formats but still accepts typed text, which is
			// committed on validation.
			fcbLabelFormat.Items.AddRange(
				DisplayObjectWrapper.GetStdLabelFormats());



		}

		private void LocalizeComponent()
		{
			label1.Text = strings.ToolBarLabelInfo_label1Text;
			label2.Text = strings.ToolBarLabelInfo_label2Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarLabelInfo));
            this.panel1 = new System.Windows.Forms.Panel();
            this.fcbLabelFormat = new FlatComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxAlignment = new FlatComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.fcbLabelFormat);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboBoxAlignment);
            this.panel1.Controls.Add(this.label2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // fcbLabelFormat
            // 
            resources.ApplyResources(this.fcbLabelFormat, "fcbLabelFormat");
            this.fcbLabelFormat.Name = "fcbLabelFormat";
            this.fcbLabelFormat.Validating += new System.ComponentModel.CancelEventHandler(this.fcbLabelFormat_Validating);
            this.fcbLabelFormat.SelectedIndexChanged += new System.EventHandler(this.fcbLabelFormat_SelectedIndexChanged);
            this.fcbLabelFormat.Validated += new System.EventHandler(this.fcbLabelFormat_Validated);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxAlignment
            // 
            this.comboBoxAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAlignment, "comboBoxAlignment");
            this.comboBoxAlignment.Name = "comboBoxAlignment";
            this.comboBoxAlignment.SelectedIndexChanged += new System.EventHandler(this.comboBoxAlignment_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");
            // 
            // ToolBarLabelInfo
            // 
            this.Controls.Add(this.panel1);
            this.Name = "ToolBarLabelInfo";
            resources.ApplyResources(this, "$this");
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A null label disables the whole panel, while the combos keep their previous content.
		/// </summary>
		public void AttachObject(LabelInfo label)
		{
			currentObject = label;
			this.Enabled = currentObject != null;
			if(currentObject == null)
				return;				
			redisplayObject();
		}

		/// <summary>
		/// True while redisplayObject writes into the combos, so the format handlers do not write
		/// those values back.
		/// </summary>
		private bool isSelectionChanging = false;
		private LabelInfo currentObject = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public object DisplayedObject
		{
			get
			{
				return currentObject;				
			}
			set
			{
				AttachObject(value as LabelInfo);
			}
		}

		private void redisplayObject()
		{
			isSelectionChanging = true;
			// A new wrapper is assigned, so the combo finds the listed entry through ObjectItem's
			// equality with the items added in the constructor.
			comboBoxAlignment.SelectedItem = new DisplayObjectWrapper.ObjectItem(currentObject.Alignment, typeof(Alignment));
			fcbLabelFormat.Text = currentObject.Format;
			isSelectionChanging = false;

		}

		/// <summary>
		/// This handler has no isSelectionChanging check, so the selection made in redisplayObject
		/// writes the same alignment back to the label.
		/// </summary>
		private void comboBoxAlignment_SelectedIndexChanged(object sender, EventArgs e)
		{		
			if(currentObject == null)
				return;
			DisplayObjectWrapper.ObjectItem item = (DisplayObjectWrapper.ObjectItem)comboBoxAlignment.SelectedItem;
			currentObject.Alignment = (Alignment)item.Item;
		}
 
		

		/// <summary>
		/// Commits a picked list entry; an exception from the Format setter marks the combo but
		/// leaves focus free to move.
		/// </summary>
		private void fcbLabelFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging) { return; }
			try
			{
				currentObject.Format = this.fcbLabelFormat.SelectedItem.ToString();
			}
			catch(Exception te)
			{
				errorProvider1.SetError(sender as Control, te.Message);
			}
		}

		/// <summary>
		/// Commits typed text when focus leaves; cancelling on an exception keeps focus in the box
		/// until an accepted format is entered.
		/// </summary>
		private void fcbLabelFormat_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(isSelectionChanging) { return; }
			try
			{
				currentObject.Format = this.fcbLabelFormat.Text;
			}
			catch(Exception te)
			{
				errorProvider1.SetError(sender as Control, te.Message);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Clears the error mark once validation has succeeded.
		/// </summary>
		private void fcbLabelFormat_Validated(object sender, System.EventArgs e)
		{
			errorProvider1.SetError(sender as Control, string.Empty);
		}
	}
}
