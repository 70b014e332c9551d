using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// Provides the basic behavior for all section report component designers in Visual Studio.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class SectionReportComponentDesigner : ComponentDesigner, IWizardProvider
	{
		#region Fields

		/// <summary>
		/// Built on first read of Verbs and then reused, so the same collection is returned on
		/// every later read.
		/// </summary>
		private DesignerVerbCollection _verbs;

		#endregion
		#region Methods

		internal virtual IWizardNavigator CreateWizardCore() => null;

		#endregion
		#region Properties

		/// <summary>
		/// Returns <see cref="DesignerVerbCollection"/>.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection verbs = _verbs;

				// The check reads a local copy of the field; once the collection exists, nothing
				// is added to it again.
				if (verbs == null)
				{
					// The field is set before the OleObject check, so an OleObject keeps an empty
					// verb list for good and never gets the smart panel command.
					_verbs = new DesignerVerbCollection();
					// Check if this is an OleObject.
					if (Component is GrapeCity.QuaveRen.SectionReportModel.OleObject)
						return _verbs;
					// Add the "Open Smart Panel" verb.
					DesignerVerb editSmallDialog = new DesignerVerb(CommonResources.OpenSmartPanelLinkText, (sender, e) => OpenSmartPanel(), 
						ReportDesigner.ARMenuCommands.SmartDialogProperties
					);
					_verbs.Add(editSmallDialog);
				}

				return _verbs;
			}
		}

		/// <summary>
		/// Opens the <c>Smart Panel</c> for the current report item.
		/// </summary>
		protected virtual void OpenSmartPanel()
		{
			DesignerActionUIService uiService = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
			// When the designer action UI service is not available, nothing is shown.
			uiService?.ShowUI(Component);
		}

		#endregion
		#region IWizardProvider Members

		/// <summary>
		/// Derived designers override CreateWizardCore; the base returns null.
		/// </summary>
		IWizardNavigator IWizardProvider.CreateWizard() => CreateWizardCore();

		#endregion
	}
}
