/*
 * Supplies the smart-tag panel for a SpreadChart on the design surface. A cached item list offers
 * a change-chart-type dialog, the chart designer, a ViewType property and a ContextMenuStrip
 * property. Setters and dialog results change the chart between changing and changed notifications
 * sent to IComponentChangeService, so the designer sees each change on the chart component. The
 * chart type dialog goes through UIUtility when the site provides IUIService, with the result
 * applied in a callback; otherwise it uses a plain ShowDialog. All captions and prompts come from
 * a resource manager read once in the static constructor.
 */
using System;
using System.Data;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Microsoft.DotNet.DesignTools.Designers.Actions;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
	// ActionList for SpreadChart
	internal class SpreadChartActionList : DesignerActionList, IServiceProvider
	{
		/// <summary>
		/// Resolved once in the constructor from the chart's sheet view, and null when the chart
		/// has no sheet view.
		/// </summary>
		private RalraNo spread;
		private SpreadChart chart;

		// Property
		private static readonly string changeChartType;
		/// <summary>
		/// Captions, descriptions, category names and message-box texts used by the smart-tag items
		/// and the context menu prompts; all of them are assigned in the static constructor.
		/// </summary>
		private static readonly string chartDesigner;
		private static readonly string chartViewType;
		private static readonly string changeChartTypeDescription;
		private static readonly string chartDesignerDescription;
		private static readonly string chartViewTypeDescription;
		private static readonly string chartContextMenuStrip;
		private static readonly string chartContextMenuStripDescription;
		private static readonly string alreadyUsingSpreadChartContextMenu;
		private static readonly string createContextMenuCaption;
		private static readonly string alreadyHasSpreadChartContextMenu;
		private static readonly string appearanceCategory;
		private static readonly string behaviorCategory;

		// Refer to http://msdn.microsoft.com/ko-KR/library/ms403474(v=vs.110).aspx
		private DesignerActionItemCollection items = null;

		/// <summary>
		/// Releases the chart and spread references; members that read chart or spread cannot be
		/// used after this call.
		/// </summary>
		public void Dispose()
		{
			// http://msdn.microsoft.com/ja-JP/library/3t0ahk84.aspx
			this.spread = null;
			this.chart = null;
		}

		// Static Constructor
		static SpreadChartActionList()
		{
			// ResourceManager.GetString returns null for a key it does not find, so a missing
			// resource leaves the matching caption null.
			System.Resources.ResourceManager r = FarPoint.Win.Spread.DesignTime.RalraNoResource.Description;

			// SmartTag  Property
			changeChartType = r.GetString("SpreadChartActionList.ChangeChartType");
			changeChartTypeDescription = r.GetString("SpreadChartActionList.ChangeChartTypeDescription");

			// SmartTag Method
			chartDesigner = r.GetString("SpreadChartActionList.ChartDesigner");
			chartDesignerDescription = r.GetString("SpreadChartActionList.ChartDesignerDescription");

			// SmartTag  Property
			chartViewType = r.GetString("SpreadChartActionList.ChartViewType");
			chartViewTypeDescription = r.GetString("SpreadChartActionList.ChartViewTypeDescription");

			// SmartTag  Property
			chartContextMenuStrip = r.GetString("SpreadChartActionList.ContextMenuStrip");
			chartContextMenuStripDescription = r.GetString("SpreadChartActionList.ContextMenuStripDescription");

			alreadyUsingSpreadChartContextMenu = r.GetString("SpreadChartActionList.CreateContextMenu.AlreadyUsingSpreadChartContextMenu");
			createContextMenuCaption = r.GetString("SpreadChartActionList.CreateContextMenu.Caption");
			alreadyHasSpreadChartContextMenu = r.GetString("SpreadChartActionList.CreateContextMenu.AlreadyHasSpreadChartContextMenu");

			appearanceCategory = r.GetString("SpreadChartActionList.AppearanceCategory");
			behaviorCategory = r.GetString("SpreadChartActionList.BehaviorCategory");
		}

		// Constructor
		public SpreadChartActionList(FarPoint.Win.Spread.Chart.SpreadChart chart)
			: base(chart)
		{
			this.chart = chart;
			// spread stays null for a chart without a sheet view. SetChartModel dereferences
			// spread, so it needs a chart attached to a sheet.
			this.spread = chart.GetSheetView() == null ? null : chart.GetSheetView().RalraNo;
		}

		[Obfuscation(Exclude=true)]
		public FarPoint.Win.Chart.ChartViewType ViewType
		{
			// The getter reads the chart directly; only the setter goes through the property
			// descriptor and forces a repaint.
			get {return chart.ViewType;}
			set
			{
				// The value goes through the chart's own PropertyDescriptor rather than a direct
				// assignment. Refresh(true) then repaints the chart with the new view type.
				ChangeProperty("ViewType", value);
				chart.Refresh(true);
			}
		}

		[Obfuscation(Exclude=true)]
		[TypeConverter(typeof(SpreadChartContextMenuStripTypeConverter))]
		public ContextMenuStrip ContextMenuStrip
		{
			get { return chart.ContextMenuStrip;}
			set
			{
				// Assigning the strip the chart already has does nothing and raises no
				// notifications.
				if (chart.ContextMenuStrip != value)
				{
					// A null property name reports the change against the whole chart instead of
					// one property.
					FireComponentChanging(null);

					chart.ContextMenuStrip = value;
					// Runs after the new strip is assigned and before the changed notification, so
					// the cleanup already sees the new strip in place.
					SpreadChartDesigner.ClearUnusedSpreadChartContextMenuStrip(chart, true);

					FireComponentChanged(null);
				}
			}
		}

		private void ChangeProperty(string propertyName, object value)
		{
			// The lookup is done on the chart instance; an unknown property name finds no
			// descriptor, and nothing is changed.
			PropertyDescriptor pd = TypeDescriptor.GetProperties(chart)[propertyName];
			if (pd != null)
			{
				// Use the PropertyDescritpor of this component.
				// The PropertyDescritpor is read-only for the property,
				// if the property is not visible from the proprties browser.
				// So we cannnot use the PropertyDescriptor of this component.
				pd.SetValue(chart, value);
			}
		}

		[Obfuscation(Exclude=true)]
		private void OnChartDesigner()
		{
			chart.ShowChartDesigner();
		}

		[Obfuscation(Exclude=true)]
		private void OnChangeChartType()
		{
			// The InsertChart dialog is reused to pick a replacement chart; its title is replaced
			// and its help button hidden for this purpose.
			using (Form insertChartDlg = new FarPoint.Win.Chart.Design.InsertChart())
			{
				insertChartDlg.Shown += new EventHandler(insertChartDlg_Shown);
				insertChartDlg.Text = FarPoint.Win.Spread.DesignTime.RalraNoResource.OtherStrings.GetString("RalraNo.InsertChartDialog.Title.ChangeChartType");
				insertChartDlg.HelpButton = false;

				DialogResult res;
				System.Windows.Forms.Design.IUIService uis = null;
				// Without a site, no IUIService is requested and the dialog falls back to a plain
				// ShowDialog.
				if (Component.Site != null)
				{
					uis = (System.Windows.Forms.Design.IUIService)Component.Site.GetService(typeof(System.Windows.Forms.Design.IUIService));
				}

				if (uis != null)
				{
					// On this path, the OK result is handled inside the callback, and the method
					// returns before the res check below, so ApplyNewChartType runs only once.
					res = FarPoint.Win.Spread.Design.UIUtility.Instance.ShowDialog(insertChartDlg, Component, form =>
					{if (form.DialogResult == DialogResult.OK) {ApplyNewChartType(form);}});
					return;
				}
				else
				{
					res = insertChartDlg.ShowDialog();
				}

				if (res == DialogResult.OK)
				{
					ApplyNewChartType(insertChartDlg); //InsertChart
				}
			}
		}

		private void ApplyNewChartType(Form insertChartDlg)
		{
			// The dialog is typed only as Form, so ViewType and Model are read by reflection. The
			// form must expose public properties of those exact names and types.
			Type insertChartType = insertChartDlg.GetType();
			ChartViewType newViewType = (ChartViewType)insertChartType.GetProperty
				("ViewType", typeof(ChartViewType)).GetValue(insertChartDlg, null);
			ChartModel newModel = (ChartModel)insertChartType.GetProperty
				("Model", typeof(ChartModel)).GetValue(insertChartDlg, null);

			// Requires the new model to have at least one plot area containing at least one
			// series. That first series is recorded on the chart as the last modified series once
			// the type has changed.
			Series lastSelectedSeries = newModel.PlotAreas[0].Series[0];
			// The model swap and any ViewType switch below are wrapped in a single pair of
			// changing and changed notifications for the whole chart.
			FireComponentChanging(null);

			// The chart's existing model is replaced with the model chosen in the dialog.
			SpreadChartExtension.Instance.ChangeChartType(chart, newModel, false);
			chart.SetLastModifiedSeries(lastSelectedSeries);

			// ViewType is reassigned, and the smart-tag panel refreshed, only when the dialog
			// chose a view type different from the current one.
			if (chart.ViewType != newViewType)
			{
				chart.ViewType = newViewType;

				// In visual Studio, the panel that shows the ChartView type(panel to chose bar/line/pie,
				// and show the preview) will be displayed in the SmartTag return from the DesignerActionItemCollection.
				// Since no method to update it programatically exists, here I call the Refresh method.
				DesignerActionUIService actionService = this.GetService(
					typeof(DesignerActionUIService)) as DesignerActionUIService;
				if (actionService != null)
				{
					actionService.Refresh(chart);
				}
			}

			FireComponentChanged(null);
		}

		private void insertChartDlg_Shown(Object sender, EventArgs e)
		{
			// Runs once per dialog: it unhooks itself, then clears any mouse capture still held by
			// a RalraNo that is the chart's parent.
			Form insertChartDlg = (Form)sender;
			insertChartDlg.Shown -= new EventHandler(insertChartDlg_Shown);
			if (chart.Parent is RalraNo)
			{
				RalraNo spread = (RalraNo)chart.Parent;
				if (spread.Capture)
				{
					spread.Capture = false;
				}
			}
		}

		/// <summary>
		/// Model is assigned before ViewType. If the chart is spread's active windowless object,
		/// the chart indicator is hidden and shown again for it. A Model change is then reported
		/// and the chart repainted.
		/// </summary>
		private void SetChartModel(ChartViewType viewType, ChartModel model)
		{
			chart.Model = model;
			chart.ViewType = viewType;

			if (spread.ActiveWindowlessObject == (object)chart)
			{
				spread.GetRootWorkbook().HideChartIndicator();
				spread.GetRootWorkbook().ShowChartIndicator(chart);
			}

			FireComponentChange("Model");
			chart.Refresh(true);
		}

		/// <summary>
		/// Sends changing and changed back to back, with null old and new values, after the change
		/// has already been made. It does nothing when no change service is available.
		/// </summary>
		private void FireComponentChange(string propertyName)
		{
			IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (changeService != null)
			{
				PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
				changeService.OnComponentChanging(chart, property);
				changeService.OnComponentChanged(chart, property, null, null);
			}
		}

		private void FireComponentChanging(string propertyName)
		{
			IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (changeService != null)
			{
				// A null or empty name maps to a null descriptor, which reports a change to the
				// component as a whole.
				PropertyDescriptor property = string.IsNullOrEmpty(propertyName) ? null : TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
				changeService.OnComponentChanging(chart, property);
			}
		}

		private void FireComponentChanged(string propertyName)
		{
			IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (changeService != null)
			{
				PropertyDescriptor property = string.IsNullOrEmpty(propertyName) ? null : TypeDescriptor.GetProperties(typeof(SpreadChart))[propertyName];
				// The old value is always passed as null. The new value is read back from the
				// chart only when a property was named.
				changeService.OnComponentChanged(chart, property, null, property == null ? null : property.GetValue(chart));
			}
		}

		// This method return the list of the smartTag items
		// Refer to http://msdn.microsoft.com/ko-KR/library/ms403474(v=vs.110).aspx
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			// The collection is built on the first call and cached in items, so later calls return
			// the same instances.
			if (items == null)
			{
				items = new DesignerActionItemCollection();

				// Appearance
				DesignerActionHeaderItem appearnaceHeaderItem
					= new DesignerActionHeaderItem(appearanceCategory, "Appearance");
				items.Add(appearnaceHeaderItem);

				// Show Change Chart Type
				var ChangeChartTypeItem = new DesignerActionMethodItem(this, "OnChangeChartType", changeChartType, "Appearance", changeChartTypeDescription, true);
				items.Add(ChangeChartTypeItem);

				// Show Chart Designer
				var ChartDesignerItem = new DesignerActionMethodItem(this, "OnChartDesigner", chartDesigner, "Appearance", chartDesignerDescription, true);
				items.Add(ChartDesignerItem);

				// Show ViewType Option
				DesignerActionPropertyItem viewTypeItem = new DesignerActionPropertyItem("ViewType", chartViewType, "Appearance", chartViewTypeDescription);
				items.Add(viewTypeItem);
                
                // Behavior
				DesignerActionHeaderItem behaviorHeaderItem
					= new DesignerActionHeaderItem(behaviorCategory, "Behavior");
				items.Add(behaviorHeaderItem);

				// ContextMenuStrip
				viewTypeItem = new DesignerActionPropertyItem("ContextMenuStrip", chartContextMenuStrip, "Behavior", chartContextMenuStripDescription);
				items.Add(viewTypeItem);
			}

			return items;
		}

		[Obfuscation(Exclude=true)]
		internal void OnCreateContextMenu()
		{
			if (chart.ContextMenuStrip is SpreadChartContextMenuStrip)
			{
				// Show message when this SpreadChart is already using the SpreadChartContextMenuStrip
				DialogResult res = MessageBox.Show(
										alreadyUsingSpreadChartContextMenu,
										createContextMenuCaption,
										MessageBoxButtons.YesNo);
				// Answering No leaves the chart's current strip in place.
				if (res == DialogResult.No) { return; }
			}

			PropertyDescriptor pdCtx = TypeDescriptor.GetProperties(typeof(SpreadChart))["ContextMenuStrip"];
 
			// A chart that already has a SpreadChartContextMenuStrip reaches this point only after
			// the user answers Yes. It then skips the container search and goes straight to
			// creating a new strip.
			if (!(chart.ContextMenuStrip is SpreadChartContextMenuStrip))
			{
				// Check if a SpreadChartContextMenuStrip already exist in the Container.
				SpreadChartContextMenuStrip replaceCtx = null;
				// Only the first SpreadChartContextMenuStrip found in the container is offered.
				// This requires the chart to be sited in a container.
				foreach (IComponent comp in chart.Site.Container.Components)
				{
					if (comp is SpreadChartContextMenuStrip)
					{
						replaceCtx = (SpreadChartContextMenuStrip)comp;
						break;
					}
				}
              
				// If there is already a SpreadChartContextMenuStrip in the Container, show message to confirm whether it should be used.
				if (replaceCtx != null)
				{
					DialogResult res = MessageBox.Show(
											alreadyHasSpreadChartContextMenu,
											createContextMenuCaption,
											MessageBoxButtons.YesNoCancel);
					// Cancel aborts. Yes assigns the existing strip through the ContextMenuStrip
					// setter. No falls through and creates a new strip.
					if (res == DialogResult.Cancel)                
					{
						return;
					}
					else if (res == DialogResult.Yes)
					{
						// Use the SpreadChartContextMenuStrip
						ContextMenuStrip = replaceCtx;
						return;
					}                    
				}
			}

			// Create SpreadChartContextMenuStrip
			IDesignerHost dh = (IDesignerHost)GetService(typeof(IDesignerHost));
			INameCreationService ncs = (INameCreationService)GetService(typeof(INameCreationService));
			string result = null;
			if (ncs != null)
			{
				// Appends 1, 2, 3 and so on until IsValidName accepts the name. For a chart sited
				// as chart1, the first candidate is chart1_SpreadChartContextMenuStrip1. Without a
				// name service, result stays null.
				int cnt = 0;
				do
				{
					cnt = cnt + 1;
					result = chart.Site.Name + "_SpreadChartContextMenuStrip"+ cnt.ToString();
				}
				while (ncs.IsValidName(result) == false);
			}
			// Creation and assignment share one designer transaction. Any exception cancels the
			// transaction and is swallowed, so the caller never sees the failure.
			DesignerTransaction dt = dh.CreateTransaction("Create New Chart Context Menu Strip");
			try
			{
				SpreadChartContextMenuStrip scx = (SpreadChartContextMenuStrip)dh.CreateComponent(typeof(SpreadChartContextMenuStrip), result);
				ContextMenuStrip = scx;
				dt.Commit();

			}
			catch{dt.Cancel();}
		}

		/// <summary>
		/// Only code that calls through the IServiceProvider interface reaches this method; the
		/// GetService calls inside the class use the base method directly. A request for
		/// IWindowsFormsEditorService returns this list, and every other request goes to the base
		/// lookup.
		/// </summary>
		object IServiceProvider.GetService(System.Type serviceType)
		{
			if (serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService))
			{
				return this;
			}
			return base.GetService(serviceType);
		}
	}
}
