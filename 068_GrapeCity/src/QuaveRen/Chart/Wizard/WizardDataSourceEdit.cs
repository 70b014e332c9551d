/*
 * Lets the chart wizard choose the chart's data source and exposes the fields of that source. The
 * WizardForm setter must run before either handler fires, because both use wizardForm without a
 * null check. The setter points currentDataSource at the preview control's ParentHost and disables
 * the combo. The combo handler builds an OleDb, Odbc or Sql data adapter through the designer host
 * for the first three entries, or looks a component up by name. It then clears series bindings,
 * hands the source to the preview control and notifies the wizard. The edit button runs a designer
 * verb on the current source and notifies the wizard as well.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Designer;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	/// <summary>
	/// Tab for selecting the chart data source.
	/// </summary>
	internal class WizardDataSourceEdit : UserControl
	{
		#region Controls

		private FlatComboBox comboBoxDataSource;
		private System.ComponentModel.IContainer components;
		private FlatButton buttonEditDataSource;

		#endregion

		#region Private data

		// Parent wizard form.
		private WizardForm						wizardForm;
		// Current data source.
		private System.ComponentModel.IComponent currentDataSource;
		/// <summary>
		/// Entry the combo is switched to when a newly built adapter is rejected and destroyed.
		/// </summary>
		const string							CDATASOURCE_NONE = "(none)";

		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Set while the WizardForm setter adds combo items, so the SelectedIndexChanged handler
		/// ignores those changes.
		/// </summary>
		private bool							isFillingDataSourceCombo = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates new WizardDataSourceEdit.
		/// </summary>
		public WizardDataSourceEdit()
		{
			InitializeComponent();
			this.buttonEditDataSource.Text = Chart.Globalization.strings.WizardDataSourceEdit_buttonEditDataSourceText;
			this.toolTip.SetToolTip(this.buttonEditDataSource, Chart.Globalization.strings.WizardDataSourceEdit_buttonEditDataSourceToolTip);
		}
		#endregion

		#region Main methods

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
		#endregion

		#region Public properties/Indexers

		/// <summary>
		/// Gets the current data members.
		/// </summary>
		public ArrayList Members
		{
			get 
			{
				// Returns null rather than an empty list when no source is set, so callers must
				// check for null.
				if (currentDataSource == null)
					return null;
				return BindingUtil.GetDataMembers(currentDataSource, false); 
			}
		}

		/// <summary>
		/// Gets the current numeric data members.
		/// </summary>
		public ArrayList NumericMembers
		{
			get 
			{
				if (currentDataSource == null)
					return null;
				// The true argument asks BindingUtil for the numeric subset of the members that
				// Members returns.
				return BindingUtil.GetDataMembers(currentDataSource, true);
			}
		}

		#endregion

		#region UI Event handlers

		// Button Edit command text is clicked
		private void buttonEditDataSource_Click(object sender, System.EventArgs e)
		{
			// Invoke custom editor
			IDesigner designer = wizardForm.DesignerHost.GetDesigner( currentDataSource);
			if( designer == null)
				return;
			// Fewer than six verbs return here, since the sixth verb is read next.
			if( designer.Verbs.Count <= 5)
				return;

			// Runs only after the designer has been found to offer at least six verbs.
			designer.Verbs[5].Invoke();	// Show ADO.NET properties window
			// Raise event
			wizardForm.OnDataSourceChanged(this);
		}

		#endregion

		private void comboBoxDataSource_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Skips changes caused by the setter filling the combo, before the host or preview are
			// ready.
			if (isFillingDataSourceCombo) return;
			if(wizardForm.DesignerHost == null) return;
			
			// Entries 0, 1 and 2 mean "create a new adapter"; any other entry is the site name of
			// an existing component.
			if (this.comboBoxDataSource.SelectedIndex == 0 || this.comboBoxDataSource.SelectedIndex == 1 || this.comboBoxDataSource.SelectedIndex == 2)
			{
				bool dataAdapterSelected = false;
				System.ComponentModel.IComponent dataAdapterComponent;
				// The index picks the type: 2 gives SqlDataAdapter, 1 gives OdbcDataAdapter, 0
				// gives OleDbDataAdapter.
				dataAdapterComponent = DesignerHelper.CreateComponent(this.comboBoxDataSource.SelectedIndex == 2 
					? "System.Data.SqlClient.SqlDataAdapter" 
					: this.comboBoxDataSource.SelectedIndex == 1 
					? "System.Data.Odbc.OdbcDataAdapter" 
					: "System.Data.OleDb.OleDbDataAdapter", 
					wizardForm.DesignerHost);
				if( dataAdapterComponent != null)
				{
					IDesigner designer;
					designer = wizardForm.DesignerHost.GetDesigner(dataAdapterComponent);
					if( designer != null)
					{
						// Verb 0 lets the user configure the new adapter before its select command
						// is checked below.
						if( designer.Verbs.Count > 0)
							designer.Verbs[0].Invoke();	// Show ADO.NET properties window
					}
					if( dataAdapterComponent is System.Data.OleDb.OleDbDataAdapter)
					{
						System.Data.OleDb.OleDbDataAdapter dataAdapter = dataAdapterComponent as System.Data.OleDb.OleDbDataAdapter;
						// An adapter counts as chosen only if it ended up with a non-empty select
						// command text.
						if( dataAdapter.SelectCommand != null && dataAdapter.SelectCommand.CommandText.Length > 0)
							dataAdapterSelected = true;
					}
					if( dataAdapterComponent is System.Data.Odbc.OdbcDataAdapter)
					{
						System.Data.Odbc.OdbcDataAdapter dataAdapter = dataAdapterComponent as System.Data.Odbc.OdbcDataAdapter;
						if( dataAdapter.SelectCommand != null && dataAdapter.SelectCommand.CommandText.Length > 0)
							dataAdapterSelected = true;
					}
					else if( dataAdapterComponent is System.Data.SqlClient.SqlDataAdapter)
					{
						System.Data.SqlClient.SqlDataAdapter dataAdapter = dataAdapterComponent as System.Data.SqlClient.SqlDataAdapter;
						if( dataAdapter.SelectCommand != null && dataAdapter.SelectCommand.CommandText.Length > 0)
							dataAdapterSelected = true;
					}
				}
				if( dataAdapterSelected)
				{
					this.currentDataSource = dataAdapterComponent;
					// Setting SelectedItem raises this handler again. When the appended name lies
					// past the first three entries, that call finds the same component already
					// current and returns early.
					this.comboBoxDataSource.Items.Add( dataAdapterComponent.Site.Name);
					this.comboBoxDataSource.SelectedItem = dataAdapterComponent.Site.Name;
				}
				else 
				{
					this.currentDataSource = null;
					// Removes the unconfigured adapter from the designer host so it is not left
					// behind in the container.
					if (dataAdapterComponent != null)
						wizardForm.DesignerHost.DestroyComponent( dataAdapterComponent);
					this.comboBoxDataSource.SelectedItem = CDATASOURCE_NONE;
				}
			}
			else if (this.currentDataSource == wizardForm.DesignerHost.Container.Components[(string)this.comboBoxDataSource.SelectedItem])
				return;	// The same item is selected as last time
			else
				this.currentDataSource = wizardForm.DesignerHost.Container.Components[(string)this.comboBoxDataSource.SelectedItem];
			// The edit button is enabled only for the three adapter types, whose designers supply
			// the verb it invokes.
			buttonEditDataSource.Enabled = (this.currentDataSource is System.Data.OleDb.OleDbDataAdapter) 
				|| (this.currentDataSource is System.Data.Odbc.OdbcDataAdapter)
				|| (this.currentDataSource is System.Data.SqlClient.SqlDataAdapter);
			// Clears the X and Y member names on every series, since they may not exist in the new
			// source.
			foreach (Series i in wizardForm.PreviewControl.Series)
			{
				i.ValueMemberX = string.Empty;
				i.ValueMembersY = string.Empty;
			}
			// If the preview control throws while taking the new source, a localized error box
			// shows the exception message, and the wizard is not notified.
			try
			{
				wizardForm.PreviewControl.DataSource = currentDataSource;
				wizardForm.OnDataSourceChanged(this);
			}
			catch (Exception err)
			{
				MessageBox.Show(wizardForm, Chart.Globalization.SR.GetString("Message_DataSource_NotSupportedType", err.Message), wizardForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public WizardForm WizardForm
		{
			set
			{
				wizardForm = value;
				// Guards the handler while the single placeholder item is added.
				isFillingDataSourceCombo = true;
				this.comboBoxDataSource.Items.Add("SectionReport DataSource");
				this.comboBoxDataSource.Enabled = false;
				// The source defaults to the preview control's ParentHost cast to IComponent, or
				// null if that cast fails.
				currentDataSource = wizardForm.PreviewControl.ParentHost as System.ComponentModel.IComponent;
				// Editing is offered only when a ParentHost component exists.
				buttonEditDataSource.Enabled = currentDataSource != null;
				isFillingDataSourceCombo = false;
			}
		}
	}
}
