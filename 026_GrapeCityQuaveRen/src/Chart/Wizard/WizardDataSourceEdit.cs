/*
 * Implements a Chart Wizard page that picks the component used as the chart preview's data source
 * and exposes its data members. The WizardForm setter must run first, because the selection and
 * button handlers dereference wizardForm. Choosing one of the first three combo entries makes a
 * new data adapter through the designer host and keeps it only if its select command ends up with
 * text. Choosing any other entry looks up a container component by name. After a change, series
 * value members are cleared, the preview is rebound and the wizard is notified.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Chart.Designer;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	/// <summary>
	/// WizardDataSourceEdit page on the Chart Wizard Dialog
	/// </summary>
	[Obfuscation(Feature="renaming", Exclude=true)]
	internal class WizardDataSourceEdit : UserControl
	{
		/// <summary>
		/// Item selected when a freshly created adapter is discarded.
		/// </summary>
		private const string CDATASOURCE_NONE = "(none)";
		private FlatComboBox comboBoxDataSource;
		private System.ComponentModel.IContainer components;
		private FlatButton buttonEditDataSource;
		//WizardForm object
		private WizardForm wizardForm;
		//current datasource
		private IComponent currentDataSource;
		private ToolTip toolTip;

		/// <summary>
		/// Set while the WizardForm setter adds combo items, so that SelectedIndexChanged raised
		/// during that fill is ignored.
		/// </summary>
		private bool isFillingDataSourceCombo = false;

		public WizardDataSourceEdit()
		{
			InitializeComponent();
			buttonEditDataSource.Text = strings.WizardDataSourceEdit_buttonEditDataSourceText;
			toolTip.SetToolTip(buttonEditDataSource, strings.WizardDataSourceEdit_buttonEditDataSourceToolTip);
		}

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardDataSourceEdit));
            this.comboBoxDataSource = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
            this.buttonEditDataSource = new GrapeCity.QuaveRen.Chart.Designer.FlatButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // comboBoxDataSource
            // 
            resources.ApplyResources(this.comboBoxDataSource, "comboBoxDataSource");
            this.comboBoxDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDataSource.Name = "comboBoxDataSource";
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
            this.Controls.Add(this.comboBoxDataSource);
            this.Controls.Add(this.buttonEditDataSource);
            this.Name = "WizardDataSourceEdit";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// List of available data member
		/// </summary>
		public ArrayList Members
		{
			get
			{
				// Both member lists are null rather than empty while no data source is chosen;
				// NumericMembers differs only in passing true to BindingUtil.GetDataMembers.
				if (currentDataSource == null)
					return null;
				return BindingUtil.GetDataMembers(currentDataSource, false);
			}
		}

		/// <summary>
		/// List of available numeric data member
		/// </summary>
		public ArrayList NumericMembers
		{
			get
			{
				if (currentDataSource == null)
					return null;
				return BindingUtil.GetDataMembers(currentDataSource, true);
			}
		}

		/// <summary>
		/// Edit current data source button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonEditDataSource_Click(object sender, EventArgs e)
		{
			// Invokes the sixth designer verb, and only when the designer exposes more than five;
			// the wizard is notified afterwards because the verb may change the adapter's members.
			System.ComponentModel.Design.IDesigner d = wizardForm.DesignerHost.GetDesigner(currentDataSource);
			if (d!=null && d.Verbs.Count>5)
			{
				d.Verbs[5].Invoke();
				wizardForm.OnDataSourceChanged(this);
			}
		}

		/// <summary>
		/// Datasource combo selectionIndexChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBoxDataSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Also returns when there is no designer host, since components can then be neither
			// created nor looked up.
			if (isFillingDataSourceCombo || wizardForm.DesignerHost==null)
				return;
			// Indexes 0, 1 and 2 create a new adapter: for example, index 2 gives a
			// SqlDataAdapter, 1 an OdbcDataAdapter and 0 an OleDbDataAdapter.
			if (comboBoxDataSource.SelectedIndex==0 ||
				comboBoxDataSource.SelectedIndex==1 ||
				comboBoxDataSource.SelectedIndex==2)
			{
				bool dataSelected = false;
				IComponent dataAdapter = DataUtil.CreateComponent(
					comboBoxDataSource.SelectedIndex==2 ? "System.Data.SqlClient.SqlDataAdapter": 
					comboBoxDataSource.SelectedIndex==1 ? "System.Data.Odbc.OdbcDataAdapter" :
					"System.Data.OleDb.OleDbDataAdapter",
					wizardForm.DesignerHost);
				if (dataAdapter!=null)
				{
					System.ComponentModel.Design.IDesigner d = wizardForm.DesignerHost.GetDesigner(dataAdapter);
					if (d!=null)
					{
						if (d.Verbs.Count>0)
						{
							// The first designer verb is run on the new adapter; whether it leaves
							// select command text decides whether the adapter is kept.
							d.Verbs[0].Invoke();
						}
					}
					if (dataAdapter is System.Data.OleDb.OleDbDataAdapter)
					{
						System.Data.OleDb.OleDbDataAdapter adapter = dataAdapter as System.Data.OleDb.OleDbDataAdapter;
						if (adapter.SelectCommand!=null && adapter.SelectCommand.CommandText.Length>0)
							dataSelected = true;
					}
                    if (dataAdapter is System.Data.Odbc.OdbcDataAdapter)
					{
						System.Data.Odbc.OdbcDataAdapter adapter = dataAdapter as System.Data.Odbc.OdbcDataAdapter;
						if (adapter.SelectCommand!=null && adapter.SelectCommand.CommandText.Length>0)
							dataSelected = true;
					}
					else if (dataAdapter is System.Data.SqlClient.SqlDataAdapter)
					{
						System.Data.SqlClient.SqlDataAdapter adapter = dataAdapter as System.Data.SqlClient.SqlDataAdapter;
						if (adapter.SelectCommand!=null && adapter.SelectCommand.CommandText.Length>0)
							dataSelected = true;
					}
				}
				// A kept adapter is added to the combo under its site name and selected, which
				// re-enters this handler; there currentDataSource already equals that component,
				// so the handler returns early.
				if (dataSelected)
				{
					currentDataSource = dataAdapter;
					comboBoxDataSource.Items.Add(dataAdapter.Site.Name);
					comboBoxDataSource.SelectedItem = dataAdapter.Site.Name;
				}
				else 
				{
					// Without select text the adapter is destroyed in the designer host so that no
					// unused component remains.
					currentDataSource = null;
					if (dataAdapter!=null)
						wizardForm.DesignerHost.DestroyComponent(dataAdapter);
					comboBoxDataSource.SelectedItem = CDATASOURCE_NONE;
				}
			}
			else if (currentDataSource != wizardForm.DesignerHost.Container.Components[(string)comboBoxDataSource.SelectedItem])
			{
				// Any other entry is resolved by name among the designer container's components.
				currentDataSource = wizardForm.DesignerHost.Container.Components[(string)comboBoxDataSource.SelectedItem];
			}
			else
			{
				return;
			}
			// Editing is possible only for the three adapter types.
			buttonEditDataSource.Enabled = currentDataSource is System.Data.OleDb.OleDbDataAdapter ||
				currentDataSource is System.Data.Odbc.OdbcDataAdapter ||
				currentDataSource is System.Data.SqlClient.SqlDataAdapter;
			// reset series source values
			foreach(Series s in wizardForm.PreviewControl.Series)
			{
				// Members of the previous source may not exist on the new one, so every series' X
				// and Y members are cleared before rebinding.
				s.ValueMemberX = string.Empty;
				s.ValueMembersY = string.Empty;
			}
			// A DataSource the preview rejects makes the assignment throw; the error text is shown
			// in a message box and the wizard is not notified.
			try
			{
				wizardForm.PreviewControl.DataSource = currentDataSource;
				wizardForm.OnDataSourceChanged(this);
			}
			catch(Exception ex)
			{
				MessageBox.Show(wizardForm, SR.GetString("Message_DataSource_NotSupportedType", ex.Message), wizardForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// WizardForm object setter
		/// </summary>
		public WizardForm WizardForm
		{
			set
			{
				wizardForm = value;
				// Guards the combo fill below; the combo is left disabled.
				isFillingDataSourceCombo = true;
				comboBoxDataSource.Enabled = false;
				comboBoxDataSource.Items.Add("SectionReport DataSource");
				// The preview's parent host becomes the initial source when it is an IComponent,
				// and the edit button is enabled only if that source exists.
				currentDataSource = wizardForm.PreviewControl.ParentHost as IComponent;
				buttonEditDataSource.Enabled = currentDataSource != null;
				isFillingDataSourceCombo = false;
			}
		}
	}
}
