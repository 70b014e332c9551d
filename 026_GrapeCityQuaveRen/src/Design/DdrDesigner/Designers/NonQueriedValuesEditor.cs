/*
 * Panel for editing a report parameter's literal value list: either its valid values (label and
 * value) or its default values (value only), chosen once by the constructor mode. The selected
 * parameter's values are copied into a DesignParameterValues working list, shown in a list view,
 * and edited through typed value editors bound to the selected row. Each add, delete or editor
 * change writes the whole working list back into the parameter, then rebuilds the list view from
 * the working list. Selection changes raise ItemChanged for the owning page.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.PageReportModel;

	internal sealed class NonQueriedValuesEditor
		: DesignerActionContainer
		, INonSortableCollectionWithAddEditor
	{
		#region Fields.Control

		private CollectionToolbar _toolbar;
		private ListViewEx _parameterValuesListView;
		private AssociatedControlGroup _parameterValuesListGroup;
		private TypedValueEditor _labelEditor;
		private TypedValueEditor _valueEditor;
		/// <summary>
		/// Set only while Delete runs, so the list rebuild does not restore the old selected index.
		/// </summary>
		private bool _deleteInProcess;
		/// <summary>
		/// Gates DoLayout, which does nothing while this is false.
		/// </summary>
		private bool _initialized;

		#endregion

		#region Fields.Other

		private readonly DesignParameterValues _paramValuesCollection;
		private DesignParameterValues _designParameterValues;
		private readonly IDesignerHost _designerHost;
		private readonly ReportParametersPageBase _ownerPage;
		private readonly bool _validValuesMode;
		private bool _enabled = true;
		/// <summary>
		/// Cleared at the start of each layout pass and set once DoLayout has positioned the
		/// children.
		/// </summary>
		private Size _cachedSize = Size.Empty;

		#endregion

		public NonQueriedValuesEditor(ReportParametersPageBase ownerPage, NonQueriedValuesEditorMode mode)
			: base(ownerPage.ServiceProvider)
		{
			this._ownerPage = ownerPage;
			this._validValuesMode = mode == NonQueriedValuesEditorMode.ValidValues;

			var serviceProvider = ownerPage.ServiceProvider;
			if (serviceProvider != null)
			{
				this._designerHost = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			}

			this.InitializeComponent(serviceProvider);

			// Each time the panel becomes visible, the working list is rebuilt from the selected
			// parameter.
			this.VisibleChanged += (o, e) =>
			{
				if (this.Visible)
				{
					this.SetInitialValues();
				}
			};
		}

		/// <summary>
		/// Clears the model collection directly, then reloads the working list from the now empty
		/// model.
		/// </summary>
		public void ClearParameterValues()
		{
			if (this._ownerPage.SelectedReportParameter == null)
			{
				return;
			}

			if (this._validValuesMode)
			{
				this._ownerPage.SelectedReportParameter.ValidValues.ParameterValues.Clear();
			}
			else
			{
				this._ownerPage.SelectedReportParameter.DefaultValue.Values.Clear();
			}

			this.SetInitialValues();
		}

		/// <summary>
		/// Reloads for the page's currently selected parameter, with _initialized false during the
		/// reload so any layout pass it triggers is skipped.
		/// </summary>
		public void SetSelectedReportParameter()
		{
			this._initialized = false;
			this.SetInitialValues();
			this._initialized = true;
		}

		private void SetInitialValues()
		{
			if (this._ownerPage.SelectedReportParameter == null)
			{
				this._designParameterValues = new DesignParameterValues();
			}
			else
			{
				// The mode picks the source: the valid values' labelled entries, or the default
				// values, which carry values only.
				this._designParameterValues = this._validValuesMode ? new DesignParameterValues(this._ownerPage.SelectedReportParameter.ValidValues.ParameterValues) : new DesignParameterValues(this._ownerPage.SelectedReportParameter.DefaultValue);
			}

			this.InitializeListViewControl();

			this.SetChildEnabledState();
		}

		private void InitializeListViewControl()
		{
			// Save index of selected item (if any) to restore selection later
			var selectedIndex = -1;
			// Selection is restored only outside a delete, because Delete chooses its own next
			// selection.
			if (this._parameterValuesListView.SelectedIndices.Count > 0 && !this._deleteInProcess)
			{
				selectedIndex = this._parameterValuesListView.SelectedIndices[0];
			}

			this._parameterValuesListView.Items.Clear();
			foreach (var x in this._designParameterValues)
			{
				ListViewItem item;
				if (this._validValuesMode)
				{
					// Columns follow the mode, label then value for valid values and value alone
					// otherwise, matching the columns built in InitializeComponent.
					item = new ListViewItem(new[] { (string)x.Label, (string)x.Value });
				}
				else
				{
					item = new ListViewItem(new[] { (string)x.Value });
				}

				this._parameterValuesListView.Items.Add(item);
			}

			// The saved index is reapplied only if it still exists; for example, index 3 is
			// dropped when the rebuilt list has 3 items.
			if (selectedIndex > -1 && selectedIndex < this._parameterValuesListView.Items.Count)
			{
				this._parameterValuesListView.Items[selectedIndex].Selected = true;
			}
		}

		private Report GetReport()
		{
			var pr = this._designerHost.RootComponent as PageReport;
			return pr?.Report;
		}

		/// <summary>
		/// The write-back runs on the report definition designer's thread: if that designer needs
		/// invoking, the write is queued with BeginInvoke and runs later. With no such designer,
		/// nothing is written.
		/// </summary>
		private void UpdateActualCollection()
		{
			var pr = this._designerHost.RootComponent as PageReport;
			var designerHost = this.ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost != null && pr != null)
			{
				if (designerHost.GetDesigner(pr) is ReportDefinitionDesigner detailsDesigner)
				{
					if (detailsDesigner.InvokeRequired)
					{
						detailsDesigner.BeginInvoke((Delegate)new MethodInvoker(this.UpdateActualCollectionInternal));
					}
					else
					{
						this.UpdateActualCollectionInternal();
					}
				}
			}
		}

		private void UpdateActualCollectionInternal()
		{
			if (this._ownerPage.SelectedReportParameter == null)
			{
				return;
			}

			_ = this._ownerPage.Properties["ReportParameters"];
			var reportParameterProperty = this._ownerPage.Properties.GetPropertyDescriptor("ReportParameters");
			// Runs inside a ComponentUpdate on the report for the ReportParameters property and
			// replaces the whole target collection: clear, then add every working item in order.
			using (new ComponentUpdate(this.GetReport(), reportParameterProperty))
			{
				if (this._validValuesMode)
				{
					this._ownerPage.SelectedReportParameter.ValidValues.ParameterValues.Clear();
					foreach (var x in this._designParameterValues.GetParameterValues())
					{
						this._ownerPage.SelectedReportParameter.ValidValues.ParameterValues.Add(x);
					}
				}
				else
				{
					this._ownerPage.SelectedReportParameter.DefaultValue.Values.Clear();
					foreach (var x in this._designParameterValues.GetParameterValues())
					{
						// Default values keep only the value expression; labels in the working
						// list are dropped.
						this._ownerPage.SelectedReportParameter.DefaultValue.Values.Add(x.Value);
					}
				}
			}
		}

		/// <summary>
		/// Maps the first selected list-view row to the working-list entry at the same index,
		/// relying on both lists being in the same order.
		/// </summary>
		private DesignParameterValue SelectedParameterValue
		{
			get
			{
				if (this._parameterValuesListView.SelectedIndices == null || this._parameterValuesListView.SelectedIndices.Count == 0)
				{
					return null;
				}
				var selectedIndex = this._parameterValuesListView.SelectedIndices[0];
				if (
					this._designParameterValues == null
					|| this._designParameterValues.Count == 0
					|| selectedIndex > this._designParameterValues.Count)
				{
					return null;
				}
				if (selectedIndex == -1 && this._designParameterValues.Count > 0)
				{
					return this._designParameterValues[0];
				}
				return this._designParameterValues[selectedIndex];
			}
		}

		/// <summary>
		/// Builds the toolbar-plus-list group and the editors, which start bound to a throwaway
		/// DesignParameterValue until SetChildEnabledState rebinds them. The label editor and the
		/// Label column exist only in valid-values mode, and every use of the label editor checks
		/// _validValuesMode.
		/// </summary>
		private void InitializeComponent(IServiceProvider serviceProvider)
		{
			this._initialized = false;

			this.Controls.Clear();

			this._toolbar = new CollectionToolbar(this, serviceProvider);

			this._parameterValuesListView = new ListViewEx(this.ServiceProvider)
			{
			};
			this._parameterValuesListView.Columns.Clear();
			if (this._validValuesMode)
			{
				this._parameterValuesListView.Columns.Add("Label");
			}
			this._parameterValuesListView.Columns.Add("Value");
			this._parameterValuesListView.SelectedIndexChanged += (o, e) =>
			{
				this.OnItemChanged();
			};
			this._parameterValuesListGroup = new AssociatedControlGroup(this._toolbar, this._parameterValuesListView, this.ServiceProvider);

			var dpv = new DesignParameterValue();

			if (this._validValuesMode)
			{
				this._labelEditor = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Label, dpv, "Label");
				this._labelEditor.ValueChanged += (o, e) =>
				{
					this.UpdateUI();
				};
			}

			this._valueEditor = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, ChartDataSmartPanel.Value, dpv, "Value");
			this._valueEditor.ValueChanged += (o, e) =>
			{
				this.UpdateUI();
			};

			this.Controls.Clear();
			this.Controls.Add(this._parameterValuesListGroup);
			if (this._validValuesMode)
			{
				this.Controls.Add(this._labelEditor);
			}
			this.Controls.Add(this._valueEditor);

			this._initialized = true;
			this.OnItemChanged();
		}

		/// <summary>
		/// Every editor change writes the whole working list back and redraws the list so the
		/// edited row shows its new text. This is skipped while the owner page is disposing.
		/// </summary>
		private void UpdateUI()
		{
			if (this._ownerPage.Disposing)
			{
				return;
			}

			this.UpdateActualCollection();
			this.InitializeListViewControl();
		}

		public void Delete()
		{
			if (!this.CanDelete)
			{
				return;
			}

			this._deleteInProcess = true;

			try
			{
				// CanDelete ensures a selection exists, so SelectedIndices[0] is valid.
				var searchParameterIndex = this._parameterValuesListView.SelectedIndices[0];
				this._designParameterValues.RemoveAt(searchParameterIndex);
				this.UpdateActualCollection();
				this.InitializeListViewControl();

				// The same index is reselected so the following row moves into place. If the last
				// row was removed, for example index 2 of 3, the new last row at index 1 is
				// selected instead.
				if (this._parameterValuesListView.Items.Count > 0
					&& searchParameterIndex >= this._parameterValuesListView.Items.Count)
				{
					this.SelectNewItem(this._parameterValuesListView.Items.Count - 1);
				}
				else if (this._parameterValuesListView.Items.Count > 0)
				{
					this.SelectNewItem(searchParameterIndex);
				}

				this.OnItemChanged();
			}
			finally
			{
				this._deleteInProcess = false;
			}
		}

		/// <summary>
		/// Focuses ListView and selects item with given index
		/// </summary>
		/// <param name="index">Index of a new item</param>
		private void SelectNewItem(int index)
		{
			this._parameterValuesListView.Focus();
			this._parameterValuesListView.Items[index].Selected = true;
		}

		public bool CanDelete
		{
			get
			{
				return
					this._parameterValuesListView != null
					&& this._parameterValuesListView.SelectedIndices != null
					&& this._parameterValuesListView.SelectedIndices.Count > 0;
			}
		}

		#region INonSortableCollectionWithAddEditor Members

		public ICollection GetEntries()
		{
			// Returns the working list, not the model collection.
			return this._designParameterValues;
		}

		public event EventHandler ItemChanged;

		public void AddItem()
		{
			// AddNew goes through AddNewCore, which appends an item with empty expressions; the
			// new last row is then selected and the value editor focused.
			this._designParameterValues.AddNew();
			this.UpdateActualCollection();
			this.InitializeListViewControl();
			this.SelectNewItem(this._parameterValuesListView.Items.Count - 1);
			this.OnItemChanged();
			this._valueEditor.Focus();
		}

		private void OnItemChanged()
		{
			this.SetChildEnabledState();
			if (this.ItemChanged != null)
			{
				// notify ReportParametersPage
				this.ItemChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// With no row selected, the editors are disabled and bound to a fresh empty
		/// DesignParameterValue, so nothing typed there reaches the working list.
		/// </summary>
		private void SetChildEnabledState()
		{
			var isItemSelected = this.SelectedParameterValue != null;
			object dataSource = isItemSelected
				? (object)this.SelectedParameterValue
				: new DesignParameterValue();

			this.SuspendLayout();
			if (this._validValuesMode)
			{
				this._labelEditor.Enabled = isItemSelected;
				this._labelEditor.ComponentProperty = ComponentProperty.Create(dataSource, "Label");
			}
			this._valueEditor.Enabled = isItemSelected;
			this._valueEditor.ComponentProperty = ComponentProperty.Create(dataSource, "Value");
			this.ResumeLayout();
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			// Height is the value editor's bottom, since DoLayout places it last.
			return new Size(availableSize.Width, this._valueEditor.Bottom);
		}

		#endregion

		#region Layout

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this._cachedSize = Size.Empty;
			this.DoLayout();
		}

		private void DoLayout()
		{
			if (this._initialized && this._cachedSize == Size.Empty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					var indention = LayoutUtils.GetIndention(this.ControlRendering, this._parameterValuesListGroup);
					// BoundsSpecified.Width applies only the width; the group's position and
					// height stay as they are.
					this._parameterValuesListGroup.SetBounds(indention, 0, this.ClientSize.Width - (indention * 2), 0, BoundsSpecified.Width);
					if (this._validValuesMode)
					{
						// Valid-values mode splits the list width evenly between the Label and
						// Value columns; otherwise the single Value column takes all of it.
						this._parameterValuesListView.Columns[0].Width = this._parameterValuesListView.Columns[1].Width = this._parameterValuesListView.Width / 2;
					}
					else
					{
						this._parameterValuesListView.Columns[0].Width = this._parameterValuesListView.Width;
					}

					var gap = this._validValuesMode ? LayoutUtils.GetGap(this.ControlRendering, this._parameterValuesListGroup, this._labelEditor) : LayoutUtils.GetGap(this.ControlRendering, this._parameterValuesListGroup, this._valueEditor);
					// Children stack top to bottom: list group, gap, label editor (valid values
					// only), gap, value editor.
					var labelEditorTop = this._parameterValuesListGroup.Bottom + gap;
					if (this._validValuesMode)
					{
						this._labelEditor.SetBounds(indention, labelEditorTop, this.ClientSize.Width - (indention * 2), 0, BoundsSpecified.Width);
						labelEditorTop = this._labelEditor.Bottom + LayoutUtils.GetGap(this.ControlRendering, this._labelEditor, this._valueEditor);
					}
					this._valueEditor.SetBounds(indention, labelEditorTop, this.ClientSize.Width - (indention * 2), 0, BoundsSpecified.Width);

					this._cachedSize = new Size(this.ClientSize.Width, this._valueEditor.Bottom);
				}
			}
		}

		#endregion
	}
}
