using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System;
using System.ComponentModel.Design;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// The base class for ActiveReport designer.
	/// </summary>
	public abstract class SectionReportComponentDesigner : ComponentDesigner, IWizardProvider
	{
		private DesignerVerbCollection _verbs;

		/// <summary>
		/// The default is no wizard. Derived designers override this to supply one.
		/// </summary>
		internal virtual IWizardNavigator CreateWizardCore()
		{
			return null;
		}

		/// <summary>
		/// Gets a collection of primary verbs that are supported by this designer.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (_verbs == null)
				{
					_verbs = new DesignerVerbCollection();
					// The verb list is built once, on first access. OleObject components get no
					// smart panel verb.
					if (!(Component is SectionReportModel.OleObject))
					{
						DesignerVerb dv = new DesignerVerb(GrapeCity.QuaveRen.Design.Resources.CommonResources.OpenSmartPanelLinkText, new EventHandler((o, ev) => OpenSmartPanel()), ArDesigner.ReportDesigner.ARMenuCommands.SmartDialogProperties);
						_verbs.Add(dv);
					}
				}
				return _verbs;
			}
		}

		/// <summary>
		/// Invoke the SmartWizard dialog
		/// </summary>
		protected virtual void OpenSmartPanel()
		{
			// When the service is unavailable, nothing is shown.
			DesignerActionUIService designerActionUIService = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
			if (designerActionUIService != null)
				designerActionUIService.ShowUI(this.Component);
		}

		/// <summary>
		/// Creates the designer actions wizard.
		/// </summary>
		/// <returns>IWizardNavigator.</returns>
		IWizardNavigator IWizardProvider.CreateWizard()
		{
			return CreateWizardCore();
		}
	}
}
