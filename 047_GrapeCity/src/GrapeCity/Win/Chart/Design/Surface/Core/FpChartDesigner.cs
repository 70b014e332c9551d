/*
 * Adds design-time behavior to an FpChart control. A new chart gets a default bar-chart model, and
 * smart-tag actions open a separate chart designer form, load or save the model as XML, or switch
 * the view type. Each path that replaces the model or the view type then raises changing and
 * changed notifications through IComponentChangeService, so the host records the change. The
 * designer form is found by reflection in a companion assembly, and its edits come back as clones
 * of its Model.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Chart;
using FarPoint.Win.Chart.Design;
using Microsoft.DotNet.DesignTools.Designers;
using Microsoft.DotNet.DesignTools.Designers.Actions;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

internal class FpChartDesigner : ControlDesigner
{
	/// <summary>
	/// Set only when Initialize receives an FpChart; while it is null, every action returns early
	/// or does nothing.
	/// </summary>
	private FpChart chart;

	/// <inheritdoc />
	public override void Initialize(IComponent component)
	{
		base.Initialize(component);
		if (component is FpChart)
		{
			chart = (FpChart)component;
		}
	}

	/// <inheritdoc />
	public override void InitializeNewComponent(IDictionary defaultValues)
	{
		base.InitializeNewComponent(defaultValues);
		if (chart != null)
		{
			// Replaces the model the control started with and notifies the host, so the default
			// layout is serialized.
			chart.Model = InitChartModel();
			NotifyModelChanged();
		}
	}

	/// <summary>
	/// Builds one title label, one legend and one Y plot area that holds a single bar series named
	/// "series".
	/// </summary>
	private ChartModel InitChartModel()
	{
		ChartModel chartModel = new ChartModel();
		LabelArea labelArea = new LabelArea();
		labelArea.Text = "Bar Chart";
		labelArea.LocationInternal = new PointF(0.5f, 0.1f);
		labelArea.AlignmentX = 0.5f;
		LegendArea legendArea = new LegendArea();
		legendArea.AlignmentX = 1f;
		legendArea.AlignmentY = 0.5f;
		legendArea.Location = new PointF(0.98f, 0.5f);
		YPlotArea yPlotArea = new YPlotArea();
		yPlotArea.Rotation = -10f;
		yPlotArea.Elevation = 15f;
		yPlotArea.Location = new PointF(0.2f, 0.2f);
		yPlotArea.Size = new SizeF(0.6f, 0.6f);
		yPlotArea.ManualLayout = false;
		BarSeries barSeries = new BarSeries();
		barSeries.SeriesName = "series";
		yPlotArea.Series.Add(barSeries);
		chartModel.LabelAreas.Add(labelArea);
		chartModel.LegendAreas.Add(legendArea);
		chartModel.PlotAreas.Add(yPlotArea);
		return chartModel;
	}

	internal void ShowChartDesigner()
	{
		if (chart == null)
		{
			return;
		}
		Form designer = LoadChartDesigner();
		if (designer != null)
		{
			// The form's type is known only by reflection, so its Apply event is hooked by name;
			// each Apply copies the form's current model into the chart while the form stays open.
			EventInfo eventInfo = designer.GetType().GetEvent("ApplyButtonClicked");
			eventInfo.AddEventHandler(designer, new EventHandler(OnDesignerApplyButtonClicked));
			// The form edits a clone, so cancelling leaves the chart's own model untouched.
			ChartModel property = (ChartModel)chart.Model.Clone();
			DesignerUtility.SetProperty(designer, "Model", property);
			DesignerUtility.SetProperty(designer, "ViewType", chart.ViewType);
			// Records the NoClientNotifications switch (null if unset) and forces it to false
			// while the form is modal. The callback restores true only if it was explicitly true,
			// so an unset switch stays false afterward.
			bool? value = null;
			string accessibleObjectNoClientNotifications = "Switch.System.Windows.Forms.AccessibleObject.NoClientNotifications";
			if (AppContext.TryGetSwitch(accessibleObjectNoClientNotifications, out var isEnabled))
			{
				value = isEnabled;
			}
			if (!value.HasValue || value.Value)
			{
				AppContext.SetSwitch(accessibleObjectNoClientNotifications, false);
			}
			UIUtility.Instance.ShowModal(designer, chart, delegate(Form form)
			{
				if (value.HasValue && value.Value)
				{
					AppContext.SetSwitch(accessibleObjectNoClientNotifications, true);
				}
				// OK applies the final model the same way Apply does, before the form is disposed.
				if (designer.DialogResult == DialogResult.OK)
				{
					SetChart(designer);
				}
				designer.Dispose();
			});
			return;
		}
	}

	/// <summary>
	/// Returns null if building the assembly name, loading it, finding the type or creating the
	/// instance throws or finds nothing, or if the instance isn't a Form; ShowChartDesigner then
	/// does nothing.
	/// </summary>
	private Form LoadChartDesigner()
	{
		string text = "FarPoint.Win.Chart.Design.Designer";
		object o = null;
		try
		{
			Assembly assembly = LoadDesignerAssembly();
			if (assembly != null)
			{
				Type type = assembly.GetType(text);
				if (type != null)
				{
					o = Activator.CreateInstance(type);
				}
			}
		}
		catch
		{
			return null;
		}
		return o as Form;
	}

	/// <summary>
	/// Builds the design assembly's full display name from the chart assembly's name, version,
	/// culture and public key token. The J variant is picked when the chart assembly name ends in
	/// J. Culture is the third comma-separated part of FullName with its 9-character " Culture="
	/// prefix removed, so " Culture=neutral" gives "neutral".
	/// </summary>
	private Assembly LoadDesignerAssembly()
	{
		Assembly assembly = typeof(FpChart).Assembly;
		AssemblyName name = assembly.GetName();
		string fullName = assembly.FullName;
		string text = (name.Name.EndsWith("J") ? "FarPoint.Win.Chart.DesignJ" : "FarPoint.Win.Chart.Design");
		string text2 = name.Version.ToString();
		string text3 = fullName.Split(',')[2].Substring(9);
		byte[] publicKeyToken = name.GetPublicKeyToken();
		string str = ConvertToHexString(publicKeyToken);
		string name2 = text + ", Version=" + text2 + ", Culture=" + text3 + ", PublicKeyToken=" + str;
		return Assembly.Load(name2);
	}

	/// <summary>
	/// Writes each byte as two lowercase hex digits, padding with a leading zero; for example
	/// {0x0A, 0xFF} gives "0aff".
	/// </summary>
	private string ConvertToHexString(byte[] bytes)
	{
		StringBuilder stringBuilder = new StringBuilder();
		byte[] array = bytes;
		foreach (byte value in array)
		{
			string text = Convert.ToString(value, 16);
			if (text.Length < 2)
			{
				text = "0" + text;
			}
			stringBuilder.Append(text);
		}
		return stringBuilder.ToString();
	}

	private void OnDesignerApplyButtonClicked(object sender, EventArgs e)
	{
		SetChart(sender);
	}

	internal void ShowChartWizard()
	{
	}

	/// <summary>
	/// Reads Model and ViewType from the form by name. A null value leaves that setting unchanged.
	/// The model is cloned again so the chart shares no instance with the form.
	/// </summary>
	private void SetChart(object wizard_designer)
	{
		if (chart == null)
		{
			return;
		}
		object property = DesignerUtility.GetProperty(wizard_designer, "Model");
		object property2 = DesignerUtility.GetProperty(wizard_designer, "ViewType");
		if (property != null)
		{
			chart.Model = (ChartModel)((ChartModel)property).Clone();
		}
		if (property2 != null)
		{
			chart.ViewType = (ChartViewType)property2;
		}
		NotifyModelChanged();
	}

	private void NotifyModelChanged()
	{
		IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
		if (componentChangeService != null)
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(ChartModel))["Model"];
			componentChangeService.OnComponentChanging(chart, property);
			componentChangeService.OnComponentChanged(chart, property, null, null);
		}
	}

	private void NotifyViewTypeChanged()
	{
		IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
		if (componentChangeService != null)
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(ChartModel))["ViewType"];
			componentChangeService.OnComponentChanging(chart, property);
			componentChangeService.OnComponentChanged(chart, property, null, null);
		}
	}

	/// <summary>
	/// The reader's XmlResolver is null, so external resources referenced by the file are not
	/// resolved. Cancelling, or having no chart, changes nothing.
	/// </summary>
	internal void LoadXML()
	{
		OpenFileDialog openFileDialog = CreateLoadTemplateDialog();
		if (openFileDialog.ShowDialog() == DialogResult.OK && chart != null)
		{
			using (FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open))
			{
				XmlReader reader = new XmlTextReader(stream) { XmlResolver = null };
				chart.ReadXml(reader);
				chart.Update();
			}
			NotifyModelChanged();
		}
	}

	/// <summary>
	/// Writes the chart's XML as UTF-16 text. The model is unchanged, so no notification is raised.
	/// </summary>
	internal void SaveXML()
	{
		SaveFileDialog saveFileDialog = CreateSaveTemplateDialog();
		if (saveFileDialog.ShowDialog() == DialogResult.OK && chart != null)
		{
			XmlWriter writer = new XmlTextWriter(saveFileDialog.FileName, Encoding.Unicode);
			chart.WriteXml(writer);
			writer.Flush();
			writer.Close();
		}
	}

	internal SaveFileDialog CreateSaveTemplateDialog()
	{
		return new SaveFileDialog
		{
			Filter = "Xml files (*.xml)|*.xml",
			Title = "Save ChartModel description file",
			RestoreDirectory = true
		};
	}

	protected OpenFileDialog CreateLoadTemplateDialog()
	{
		return new OpenFileDialog
		{
			Filter = "Xml files (*.xml)|*.xml",
			Multiselect = false,
			Title = "Load ChartModel description file",
			RestoreDirectory = true
		};
	}

	/// <summary>
	/// Returns the enum default when no chart is attached; the setter raises its own notification.
	/// </summary>
	internal ChartViewType ViewType
	{
		get
		{
			if (chart != null)
			{
				return chart.ViewType;
			}
			return default(ChartViewType);
		}
		set
		{
			if (chart != null)
			{
				chart.ViewType = value;
				NotifyViewTypeChanged();
			}
		}
	}

	/// <summary>
	/// Puts this control's list first, ahead of the base designer's lists.
	/// </summary>
	public override DesignerActionListCollection ActionLists
	{
		get
		{
			DesignerActionListCollection designerActionListCollection = new DesignerActionListCollection();
			FpChartDesignerActionList value = new FpChartDesignerActionList(this);
			designerActionListCollection.Add(value);
			designerActionListCollection.AddRange(base.ActionLists);
			return designerActionListCollection;
		}
	}
}
