/*
 * Gives each selectable chart part a design-time component that points back to its chart designer
 * and the chart model item. Initialize must run first. It stores the designer and reads its chart,
 * then calls InitActionList so that subclasses add action lists once Chart and Designer are set.
 * Edits are reported through a component change service looked up from the chart's site, and they
 * are reported against the whole chart, not the part. ChartPartDesigner is attached through the
 * Designer attribute. It exposes the part and forwards Verbs to the owning chart designer.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using mdef = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	[Designer(typeof(ChartPartDesigner), typeof(IDesigner))]
	internal class ChartPartDescriptor : ReportItemCustomTypeDescriptor, IReportItemChild
	{
		#region Private
		private ChartDesigner _chartDesigner;
		private mdef.Chart _chart;
        private ChartParts _partType;
		private IComponentChangeService _componentChangeService;
		private int _numberGliph;
		#endregion
		public ChartPartDescriptor() { }

		internal mdef.Chart Chart
		{
			get { return _chart; }
		}
		internal ChartDesigner Designer
		{
			get { return _chartDesigner; }
		}
		#region Initialize
		internal virtual void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			Initialize(chartDesigner, partType);
			_numberGliph = numberGliph;
		}
		internal virtual void Initialize(ChartDesigner chartDesigner, ChartParts partType)
		{
			_chartDesigner = chartDesigner;
			_chart = _chartDesigner.ReportItem;
			InitActionList();
		}
		#endregion
		#region DesignEngine

		protected virtual void InitActionList()
		{
		}
		#endregion

		#region ComponentChangeService
		/// <summary>
		/// The service is resolved once and cached. While the chart has no site, the getter returns
		/// null and tries again on the next call.
		/// </summary>
		private IComponentChangeService ComponentChangeService
		{
			get
			{
				if (_componentChangeService == null)
				{
					ISite site = Chart.Site;
					if (site != null)
					{
						_componentChangeService = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
					}
				}
				return _componentChangeService;
			}
		}

		protected void RaiseComponentChanged()
		{
			if (ComponentChangeService != null)
			{
				// The change is raised on the chart itself with no member or values, so listeners
				// see the chart as modified.
				ComponentChangeService.OnComponentChanged(Chart, null, null, null);
			}
		}
		#endregion
		public ReportItem Parent
		{
			get { return Chart; }
		}
	}

	#region ChartPartDesigner
	internal sealed class ChartPartDesigner : IDesigner
	{
		#region private
		private ChartPartDescriptor _chartPart;
		#endregion

		#region IDesigner Members

		public void Dispose()
		{
		}

		public IComponent Component
		{
			get { return _chartPart; }
		}

		public DesignerVerbCollection Verbs
		{
			get { return _chartPart.Designer.Verbs; }
		}

		public void DoDefaultAction()
		{
		}

		public void Initialize(IComponent component)
		{
			// A component of any other type leaves _chartPart null, and Component then returns
			// null.
			_chartPart = component as ChartPartDescriptor;
		}

		#endregion
	}
	#endregion
}
