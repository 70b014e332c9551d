using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Data.Odbc;
using Microsoft.Data.SqlClient;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Designer;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardDataSourceEdit : UserControl
	{
		private const string CDATASOURCE_NONE = "(none)";

		private Designer.Controls.FlatComboBox comboBoxDataSource;
		private System.ComponentModel.IContainer components;
		private Designer.Controls.FlatButton buttonEditDataSource;
		/// <summary>
		/// Reference to the parent WizardForm 
		/// </summary>
		private WizardForm wizardForm;
		/// <summary>
		/// Ref to the current datasource
		/// </summary>
		private IComponent currentDataSource;
		private ToolTip toolTip;
		private bool isFillingDataSourceCombo;

		/// <summary>
		/// Gets the IList of collections of primitive types and all simple treated as null
		/// </summary>
		public ArrayList Members
		{
			get
			{
				// Null when no data source is selected.
				if (currentDataSource != null)
					return BindingUtil.GetDataMembers(currentDataSource, false);
				return null;
			}
		}

		/// <summary>
		/// Gets the IList of collections of primitive types and all simple treated as null
		/// </summary>
		public ArrayList NumericMembers
		{
			get
			{
				if (currentDataSource != null)
					return BindingUtil.GetDataMembers(currentDataSource, true);
				return null;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public WizardDataSourceEdit()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Font = DefaultFontFactory.DefaultWinFormsFont;
			buttonEditDataSource.Text = strings.EditDataSource;
			toolTip.SetToolTip(buttonEditDataSource, strings.EditDataSourceTip);
		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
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
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardDataSourceEdit));
			this.comboBoxDataSource = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.buttonEditDataSource = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// comboBoxDataSource
			// 
			resources.ApplyResources(this.comboBoxDataSource, "comboBoxDataSource");
			this.comboBoxDataSource.Name = "comboBoxDataSource";
			this.comboBoxDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.toolTip.SetToolTip(this.comboBoxDataSource, resources.GetString("comboBoxDataSource.ToolTip"));
			this.comboBoxDataSource.SelectedIndexChanged += new System.EventHandler(this.comboBoxDataSource_SelectedIndexChanged);
			// 
			// buttonEditDataSource
			// 
			resources.ApplyResources(this.buttonEditDataSource, "buttonEditDataSource");
			this.buttonEditDataSource.Name = "buttonEditDataSource";
			this.toolTip.SetToolTip(this.buttonEditDataSource, resources.GetString("buttonEditDataSource.ToolTip"));
			this.buttonEditDataSource.Click += new System.EventHandler(this.buttonEditDataSource_Click);
			// 
			// WizardDataSourceEdit
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.comboBoxDataSource);
			this.Controls.Add(this.buttonEditDataSource);
			this.Name = "WizardDataSourceEdit";
			this.ResumeLayout(false);

		}
		#endregion

		#region Control Events

		/// <summary>
		/// This is the event handler to open the editor to edit the database Connection,DataAdapter,DataSet
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonEditDataSource_Click(object sender, System.EventArgs e)
		{   // we need to invoke the 5th verb as to be able to show only the dialog
			System.ComponentModel.Design.IDesigner designer = wizardForm.DesignerHost.GetDesigner(currentDataSource);
			if ((designer != null) && designer.Verbs.Count > 5)
			{
				designer.Verbs[5].Invoke();
				wizardForm.OnDataSourceChanged(this);
			}
		}

		/// <summary>
		/// Handles three cases: indices 0 to 2 create a new adapter, a changed name switches to
		/// that component, and an unchanged name returns without touching the series or the
		/// preview.
		/// </summary>
		private void comboBoxDataSource_SelectedIndexChanged(object sender, System.EventArgs e)
		{		
			// Ignores selection changes raised while the WizardForm setter fills the combo.
			if (isFillingDataSourceCombo)return;
			if (wizardForm.DesignerHost == null) return;
			
			// 1) Create a new component of the selected item type
			// 2) Create a new designer for this intance of the component and register it
			// 3) If the new component is not valid we destroy it
			// 4) Change the current datasource and text on the combo
			if (comboBoxDataSource.SelectedIndex == 0 || comboBoxDataSource.SelectedIndex == 1 || comboBoxDataSource.SelectedIndex == 2)
			{
				bool isValid = false;
                // Index 2 creates a SqlDataAdapter, 1 an OdbcDataAdapter and 0 an
                // OleDbDataAdapter.
                System.ComponentModel.IComponent component = BindingHelper.CreateInstance(comboBoxDataSource.SelectedIndex == 2 ? typeof(SqlDataAdapter).FullName : comboBoxDataSource.SelectedIndex == 1 ? typeof(OdbcDataAdapter).FullName : typeof(OleDbDataAdapter).FullName, wizardForm.DesignerHost);
				if (component != null) 
				{
                    IDesigner designer = wizardForm.DesignerHost.GetDesigner(component);
                    // Runs the new adapter's first designer verb; validity is judged only after it
                    // returns.
                    if ((designer != null) && designer.Verbs.Count > 0)
                        designer.Verbs[0].Invoke();

					if (component is System.Data.Common.DbDataAdapter)
					{
						System.Data.Common.DbDataAdapter adapter = (System.Data.Common.DbDataAdapter)component;
						// The adapter counts as valid only with a select command whose text is
						// non-empty; otherwise it is destroyed so no unused component stays in the
						// designer container.
						if ((adapter.SelectCommand != null) && (adapter.SelectCommand.CommandText.Length > 0))
							isValid = true;
					}
				}

				if (isValid)
				{
					currentDataSource = component;
					// Selecting the new name re-enters this handler; the name then maps to
					// currentDataSource, so that call returns early and this one finishes the
					// binding.
					comboBoxDataSource.Items.Add(component.Site.Name);
					comboBoxDataSource.SelectedItem = component.Site.Name;					
				}
				else
				{
					currentDataSource = null;
					if (component != null)
						wizardForm.DesignerHost.DestroyComponent(component);
					// This also re-enters the handler; with currentDataSource already null, that
					// call is expected to return early.
					comboBoxDataSource.SelectedItem = CDATASOURCE_NONE;					
				}
			}
			else
				if (currentDataSource != wizardForm.DesignerHost.Container.Components[(string)comboBoxDataSource.SelectedItem])
					currentDataSource = wizardForm.DesignerHost.Container.Components[(string)comboBoxDataSource.SelectedItem];
				else
					return;

			// Only the three adapter types have an editor to open.
			buttonEditDataSource.Enabled = (currentDataSource is OleDbDataAdapter) || (currentDataSource is OdbcDataAdapter) || (currentDataSource is SqlDataAdapter);

            #region NOTE fix bug 26216
            // Get referance of all series
		    foreach (Series series in wizardForm.PreviewControl.Series)
		    {
                // Initialize ValueMemberX/ValueMembersY properties to null(empty string)
		        series.ValueMemberX = string.Empty;
                series.ValueMembersY = string.Empty;
		    }
            #endregion

            // Series value members are cleared before this so bindings from the previous source
            // are not carried over. Any failure is shown in a message box and does not propagate.
            try
			{  
				// Set the datasource to the chart // Series collection would be binded automatically
				wizardForm.PreviewControl.DataSource = currentDataSource;
				wizardForm.OnDataSourceChanged(this);							
			}
			catch(Exception ex)
			{
                System.Windows.Forms.MessageBox.Show(wizardForm, string.Format(strings.ErrorSettingDataSource, ex.Message), ((System.Windows.Forms.Form)wizardForm).Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}
		#endregion

		/// <summary>
		/// We need to Populate the combo and create the current datasource if any
		/// </summary>
		public WizardForm WizardForm
		{
			set
			{
                // First we need a reference to the wizardform
                wizardForm = value;
                // Keeps the selection handler inactive while the combo is filled.
                isFillingDataSourceCombo = true;

                comboBoxDataSource.Enabled = false;
                comboBoxDataSource.Items.Add(CDATASOURCE_NONE);

                // Null when the preview's ParentHost is not a component.
                currentDataSource = wizardForm.PreviewControl.ParentHost as IComponent;

                buttonEditDataSource.Enabled = currentDataSource != null;

                isFillingDataSourceCombo = false;
            }
		}
	}

}
