/*
 * Tool window contract: a context-tracking component that is initialized with a service provider,
 * exposes its control and can translate keyboard accelerators from a Message.
 */
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal interface ICoreToolWindow : IComponent, IContextSelector
	{
		void Initialize(System.IServiceProvider serviceProvider);
		Control Control { get; }
		bool TranslateAccelerators(ref Message message);
	}
}
