/*
 * Exposes FpChartDesigner operations as smart-tag items: a ViewType property and commands to open
 * the chart designer, load XML and save XML. Each one forwards to the designer passed to the
 * constructor.
 */
using System.ComponentModel;
using FarPoint.Win.Chart;
using Microsoft.DotNet.DesignTools.Designers.Actions;

namespace GrapeCity.Win.Chart.Design.Surface.Core;

[EditorBrowsable(EditorBrowsableState.Never)]
[Browsable(false)]
public class FpChartDesignerActionList : DesignerActionList
{
	private FpChartDesigner chartDesigner;

	public ChartViewType ViewType
	{
		get
		{
			return chartDesigner.ViewType;
		}
		set
		{
			chartDesigner.ViewType = value;
		}
	}

	internal FpChartDesignerActionList(FpChartDesigner fpChartControlDesigner)
		: base(fpChartControlDesigner.Component)
	{
		chartDesigner = fpChartControlDesigner;
	}

	/// <summary>
	/// Items find this class's members by name, so renaming ViewType, ShowChartDesigner, LoadXML or
	/// SaveXML breaks them; the true argument also lists each command as a designer verb.
	/// </summary>
	public override DesignerActionItemCollection GetSortedActionItems()
	{
		DesignerActionItemCollection designerActionItemCollection = new DesignerActionItemCollection();
		designerActionItemCollection.Add(new DesignerActionPropertyItem("ViewType", DefaultResources.ActionList_ViewType, "Appearance", null));
		designerActionItemCollection.Add(new DesignerActionMethodItem(this, "ShowChartDesigner", DefaultResources.ActionList_ShowDesigner, true));
		designerActionItemCollection.Add(new DesignerActionMethodItem(this, "LoadXML", DefaultResources.ActionList_LoadXML, true));
		designerActionItemCollection.Add(new DesignerActionMethodItem(this, "SaveXML", DefaultResources.ActionList_SaveXML, true));
		return designerActionItemCollection;
	}

	public void ShowChartWizard()
	{
		chartDesigner.ShowChartWizard();
	}

	public void ShowChartDesigner()
	{
		chartDesigner.ShowChartDesigner();
	}

	public void LoadXML()
	{
		chartDesigner.LoadXML();
	}

	public void SaveXML()
	{
		chartDesigner.SaveXML();
	}
}
