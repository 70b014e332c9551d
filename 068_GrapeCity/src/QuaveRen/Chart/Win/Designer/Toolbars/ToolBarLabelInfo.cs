/*
 * Edits the Alignment and Format of one attached LabelInfo through two combo boxes. The
 * constructor fills the alignment box with nine wrapped Alignment values and the format box with
 * preset names. AttachObject, or the DisplayedObject setter, then stores the label, enables the
 * control only for a non-null label and copies the label's values into the boxes. Changes flow
 * back from the box handlers into the label, and the isSelectionChanging flag stops the format
 * handlers from writing while that copy runs. Errors raised by setting Format are shown beside the
 * box through the error provider.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
	internal class ToolBarLabelInfo : System.Windows.Forms.UserControl, IObjectDisplay
	{
		private System.Windows.Forms.Panel panel1;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox comboBoxAlignment;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox fcbLabelFormat;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public ToolBarLabelInfo():
			base()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			this.LocalizeComponent();
			// Each entry wraps the value together with its type, so
			// comboBoxAlignment_SelectedIndexChanged can cast the selected item's Value back to
			// Alignment.
			comboBoxAlignment.Items.Clear();
			foreach(Alignment item in new Alignment[] { Alignment.TopLeft, Alignment.Top, Alignment.TopRight, 
						  Alignment.Left, Alignment.Center, Alignment.Right, 
						  Alignment.BottomLeft, Alignment.Bottom, Alignment.BottomRight}) 
			
				comboBoxAlignment.Items.Add(new UiHelpers.TypedValueWrapper(item, typeof(Alignment)));

			fcbLabelFormat.Items.Clear();
			fcbLabelFormat.Items.AddRange(UiHelpers.GetPresetNames());
		}

		#region Localizing Code

		private void LocalizeComponent()
		{
            label1.Text = Globalization.strings.Alignment;
			label2.Text = Globalization.strings.Format;
		}
		#endregion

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
			this.fcbLabelFormat = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxAlignment = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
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

		public void AttachObject(LabelInfo label)
		{
			currentObject = label;
			this.Enabled = currentObject != null;
			if(currentObject != null) redisplayObject();
		}
		[
		System.ComponentModel.Browsable(false),
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public object DisplayedObject
		{
			get
			{
				return currentObject;
			}
			set
			{
				// A value that is not a LabelInfo becomes null, which disables the control.
				AttachObject(value as LabelInfo);
			}
		}

		private void redisplayObject()
		{
			isSelectionChanging = true;
			// The alignment handler does not check isSelectionChanging, so if this selection
			// raises SelectedIndexChanged, the handler writes the shown alignment back to the
			// label.
			comboBoxAlignment.SelectedItem = new UiHelpers.TypedValueWrapper(currentObject.Alignment, typeof(Alignment));
			fcbLabelFormat.Text = currentObject.Format;
			isSelectionChanging = false;
		}
		private bool isSelectionChanging = false;
		private LabelInfo currentObject = null;

		private void comboBoxAlignment_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(currentObject == null) return;
			UiHelpers.TypedValueWrapper obj = (UiHelpers.TypedValueWrapper) comboBoxAlignment.SelectedItem;
			currentObject.Alignment = (Alignment)obj.Value;
		}

		private void fcbLabelFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(isSelectionChanging) return;
			try
			{
				// Picking a preset writes its name into Format; if the Format setter throws, the
				// message is shown as an error on the box.
				currentObject.Format = fcbLabelFormat.SelectedItem.ToString();
			}
			catch(Exception ex)
			{
				errorProvider1.SetError(sender as Control, ex.Message);
			}
		}

		private void fcbLabelFormat_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(isSelectionChanging) return;
			try
			{
				currentObject.Format = fcbLabelFormat.Text;
			}
			catch(Exception ex)
			{
				errorProvider1.SetError(sender as Control, ex.Message);
				// Cancelling keeps focus on the box while the typed text is rejected;
				// fcbLabelFormat_Validated clears the error once validation succeeds.
				e.Cancel = true;
			}
		}

		private void fcbLabelFormat_Validated(object sender, System.EventArgs e)
		{
			errorProvider1.SetError(sender as Control, String.Empty);
		}
	}
}
