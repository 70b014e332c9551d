/*
 * Edits a LabelInfo's alignment and format string. AttachObject stores the label, enables the
 * panel only for a non-null label and fills both combo boxes through redisplayObject.
 * redisplayObject sets isSelectionChanging so the format handlers skip those updates made by code.
 * After that, user edits write straight back: alignment on selection, and format on selection or
 * when typed text is validated. Exceptions from the format setter are shown through the error
 * provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Chart.Designer.PropertyEditors;
using GrapeCity.QuaveRen.Chart.Design.Utilities;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.Enterprise.Data.Report.Design.Controls;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[global::System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class ToolBarLabelInfo : UserControl, IPropertyEditor
	{
		private System.Windows.Forms.Panel panel1;
		private FlatComboBox comboBoxAlignment;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private FlatComboBox fcbLabelFormat;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		bool isSelectionChanging;
		private LabelInfo currentObject;

		public ToolBarLabelInfo()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			LocalizeComponent();

			comboBoxAlignment.Items.Clear();
			// The nine alignments are listed row by row as a 3 by 3 grid, top row first. Each is
			// wrapped in a LocalizableListItem for its displayed text.
			Alignment[] alignment = new Alignment[]{ 
									Alignment.TopLeft, Alignment.Top, Alignment.TopRight,
									Alignment.Left, Alignment.Center, Alignment.Right,
									Alignment.BottomLeft, Alignment.Bottom, Alignment.BottomRight };
			foreach(Alignment al in alignment)
				comboBoxAlignment.Items.Add( new UiUtil.LocalizableListItem (al,typeof(Alignment)));

			fcbLabelFormat.Items.Clear();
			fcbLabelFormat.Items.AddRange(UiUtil.GetStdLabelFormats());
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

		public void AttachObject(LabelInfo label)
		{
			currentObject = label;
			// A null label disables the whole panel and skips redisplayObject, which dereferences
			// currentObject.
			Enabled = (currentObject != null);
			if (currentObject != null)
				redisplayObject();
		}

		/// <summary>
		/// object to edit
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DisplayedObject
		{
			get { return currentObject; }
			set { AttachObject( value as LabelInfo ); }
		}

		private void redisplayObject()
		{
			isSelectionChanging = true;
			// A new item is assigned, so the combo finds a match only if LocalizableListItem
			// equality compares the wrapped value. The alignment handler has no guard and writes
			// the same value back.
			comboBoxAlignment.SelectedItem = new UiUtil.LocalizableListItem(currentObject.Alignment, typeof(Alignment));
			fcbLabelFormat.Text = currentObject.Format;
			isSelectionChanging = false;
		}
		private void comboBoxAlignment_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (currentObject != null)
			{
				UiUtil.LocalizableListItem item = (UiUtil.LocalizableListItem)comboBoxAlignment.SelectedItem;
				currentObject.Alignment = (Alignment)item.Item;
			}
		}
		private void fcbLabelFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (isSelectionChanging) return;
			try 
			{
				// A picked standard format is applied at once. A setter exception is shown beside
				// the box instead of propagating.
				currentObject.Format = fcbLabelFormat.SelectedItem.ToString();
			} 
			catch(Exception ex)
			{
				errorProvider1.SetError( sender as Control, ex.Message );
			}
		}
		private void fcbLabelFormat_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (isSelectionChanging) return;
			try 
			{
				// Typed text is applied on validation. On failure, e.Cancel keeps focus in the box
				// until the text is accepted.
				currentObject.Format = fcbLabelFormat.Text;
			} 
			catch(Exception ex)
			{
				errorProvider1.SetError( sender as Control, ex.Message );
				e.Cancel = true;
			}
		}
		private void fcbLabelFormat_Validated(object sender, System.EventArgs e)
		{
			// Runs only after validation succeeded, so any earlier error marker is cleared.
			errorProvider1.SetError(sender as Control, string.Empty);
		}
	}
}
