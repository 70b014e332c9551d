/*
 * Lets the user pick or create a chart data source in the wizard and passes that choice to the
 * wizard's preview chart. The WizardForm setter must run first: it seeds the combo box and takes
 * the preview's host as the starting data source, and both event handlers use the form it stores.
 * Choosing one of the first three combo entries creates a new component through the designer host.
 * Later entries name components that already exist in the host container. Each accepted change
 * clears the series member bindings, sets the preview's data source and notifies the wizard form,
 * which can then read Members or NumericMembers.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.ComponentModel.Design;
	using System.Data;
	using System.Data.Odbc;
	using System.Data.OleDb;
	using System.Data.SqlClient;
	using Designer;
	using Designer.Controls;
	using Support;

	/// <summary>
	/// Summary description for DataSourceEdit.
	/// </summary>
	internal class WizardDataSourceEdit : System.Windows.Forms.UserControl
	{
		#region Controls
		private Designer.Controls.FlatComboBox comboBoxDataSource;
		private System.ComponentModel.IContainer components;
		private Designer.Controls.FlatButton buttonEditDataSource;
		#endregion
		#region Fields
		private WizardForm wizardForm;
		/// <summary>
		/// The component currently bound to the preview; null means no data source, so Members and
		/// NumericMembers then return null.
		/// </summary>
		private IComponent currentDataSource;
		private ToolTip toolTip;
		/// <summary>
		/// True while the WizardForm setter fills the combo box, so SelectedIndexChanged ignores
		/// the changes that filling raises.
		/// </summary>
		private bool isFillingDataSourceCombo;
		private const string CDATASOURCE_NONE = "(none)";
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="WizardDataSourceEdit"/> class.
		/// </summary>
		public WizardDataSourceEdit()
		{
			InitializeComponent();
			buttonEditDataSource.Text = Chart.Win.Globalization.strings.bbpn;
			toolTip.SetToolTip(buttonEditDataSource, Chart.Win.Globalization.strings.bbpo);
		}
		#endregion

		#region Methods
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardDataSourceEdit));
			this.comboBoxDataSource = new Designer.Controls.FlatComboBox();
			this.buttonEditDataSource = new Designer.Controls.FlatButton();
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

		/// <summary>
		/// Gets the members.
		/// </summary>
		/// <value>The members.</value>
		public ArrayList Members
		{
			get
			{
				if(currentDataSource == null)
				{
					return null;
				}
				// NumericMembers makes the same call with true instead of false.
				return BindingUtil.GetDataMembers(currentDataSource, false);
			}
		}

		/// <summary>
		/// Gets the numeric members.
		/// </summary>
		/// <value>The numeric members.</value>
		public ArrayList NumericMembers
		{
			get
			{
				if(currentDataSource == null)
				{
					return null;
				}

				return BindingUtil.GetDataMembers(currentDataSource, true);
			}
		}

		/// <summary>
		/// Buttons the edit data source_ click.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void buttonEditDataSource_Click(object sender, System.EventArgs e)
		{
			// Invokes the designer verb at index 5, and does nothing when the designer has fewer
			// than six verbs, then tells the wizard form the source may have changed.
			IDesigner designer = wizardForm.DesignerHost.GetDesigner(currentDataSource);
			if(designer != null && designer.Verbs.Count > 5)
			{
				designer.Verbs[5].Invoke();
				wizardForm.OnDataSourceChanged(this);
			}
		}

		/// <summary>
		/// Comboboxes the data source_ selected index changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
		private void comboBoxDataSource_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
			if(isFillingDataSourceCombo)
			{
				return;
			}

			if(wizardForm.DesignerHost == null)
			{
				return;
			}

			// Indexes 0, 1 and 2 each create a new component from a looked-up name, so the first
			// three combo entries are creation choices rather than existing components.
			switch (comboBoxDataSource.SelectedIndex)
			{
				case 0:
				case 1:
				case 2:
					bool createDS = false;
					IComponent component = DataBindingHelper.CreateNamedComponent(
						comboBoxDataSource.SelectedIndex == 2 ? ResourceLookup.LookupValue(28192) : 
						comboBoxDataSource.SelectedIndex == 1 ? ResourceLookup.LookupValue(28191) : ResourceLookup.LookupValue(28284)
						, wizardForm.DesignerHost);

					if(component != null)
					{
						IDesigner designer = wizardForm.DesignerHost.GetDesigner(component);
						if(designer != null && designer.Verbs.Count > 0)
						{
							// Verb 0 runs before the select-command check, so that check sees
							// whatever SelectCommand holds after the verb.
							designer.Verbs[0].Invoke();
						}

						if(component is OleDbDataAdapter)
						{
							OleDbDataAdapter ada = component as OleDbDataAdapter;
							if(ada.SelectCommand != null && ada.SelectCommand.CommandText.Length > 0)
							{createDS = true;}
						}
						if(component is OdbcDataAdapter)
						{
							OdbcDataAdapter ada = component as OdbcDataAdapter;
							if(ada.SelectCommand != null && ada.SelectCommand.CommandText.Length > 0)
							{createDS = true;}
						}
						else if(component is SqlDataAdapter)
						{
							SqlDataAdapter ada = component as SqlDataAdapter;
							if(ada.SelectCommand != null && ada.SelectCommand.CommandText.Length > 0)
							{createDS = true;}
						}
					}
					
					// Only an adapter whose SelectCommand has text is kept; any other created
					// component is destroyed so it does not stay in the designer host.
					if(createDS == true)
					{
						currentDataSource = component as IComponent;
						comboBoxDataSource.Items.Add(component.Site.Name);
						// Selecting the new name raises SelectedIndexChanged again; that nested
						// call reaches the default case, finds the same component and returns
						// early, and this call then finishes the update.
						comboBoxDataSource.SelectedItem = component.Site.Name;

					}
					else
					{
						currentDataSource = null;
						if(component != null)
						{wizardForm.DesignerHost.DestroyComponent(component);}
						comboBoxDataSource.SelectedItem = ResourceLookup.LookupValue(28101);
					}
					break;
				default:
					// Looks up the selected name in the host container; reselecting the current
					// source returns at once and skips the binding reset and preview update below.
					if(currentDataSource != (IComponent)wizardForm.DesignerHost.Container.Components[(string)comboBoxDataSource.SelectedItem])
					{
						currentDataSource = (IComponent)wizardForm.DesignerHost.Container.Components[(string)comboBoxDataSource.SelectedItem];
					}
					else
					{
						return;
					}
					break;
			}

			// Editing is offered only for the three adapter types, which are the types the edit
			// handler's designer verb is used on.
			buttonEditDataSource.Enabled = (currentDataSource is OleDbDataAdapter
											|| currentDataSource is OdbcDataAdapter
											|| currentDataSource is SqlDataAdapter);
								

			// Clears the X and Y member names on every preview series before the switch, because
			// names from the old source need not exist in the new one.
			foreach(Series s in wizardForm.PreviewControl.Series)
			{
				s.ValueMemberX = string.Empty;
				s.ValueMembersY = string.Empty;
			}

			try
			{
				wizardForm.PreviewControl.DataSource = currentDataSource;
				
				wizardForm.OnDataSourceChanged(this);
			}
			catch (Exception ex)
			{
				// Errors from assigning the source or from the notification are shown in a message
				// box instead of leaving the event handler.
				MessageBox.Show(wizardForm, string.Format(Chart.Win.Globalization.strings.bbio, ex.Message),
                    wizardForm.Text,  MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// Sets the wizard form.
		/// </summary>
		/// <value>The wizard form.</value>
		public WizardForm WizardForm
		{
			set
			{
				wizardForm = value;
				// Sets the fill flag around seeding the combo box so the added item does not run
				// the selection handler; the combo box is left disabled.
				isFillingDataSourceCombo = true;
				comboBoxDataSource.Enabled = false;
				comboBoxDataSource.Items.Add(ResourceLookup.LookupValue(28108));
				// Null when the preview's host is not a component; there is then nothing to edit.
				currentDataSource = wizardForm.PreviewControl.ParentHost as IComponent;
				// The edit button is enabled for any component host, not only for the adapter
				// types that the selection handler checks.
				buttonEditDataSource.Enabled = currentDataSource != null;
				isFillingDataSourceCombo = false;
			}
		}
		#endregion
	}
}
