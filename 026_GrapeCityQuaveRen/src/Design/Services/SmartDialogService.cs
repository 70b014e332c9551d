/*
 * Owns the DesignerActionPanelHost for a service provider. It builds the host at construction and
 * releases it on Dispose.
 */
using System;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.Services
{
	internal sealed class SmartDialogService : IDisposable
	{
		private readonly IServiceProvider _serviceProvider;

		public SmartDialogService(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
			_designerActionPanelHost = CreateDesignerActionPanelHost();
		}

		internal DesignerActionPanelHost DesignerActionPanelHost => _designerActionPanelHost;

		private DesignerActionPanelHost CreateDesignerActionPanelHost()
		{
			DesignerActionPanelHost panel = null;
			// When the provider offers ICodeDomPackageService, the panel is built inside its
			// system-aware DPI scope; otherwise it is created directly.
			if (_serviceProvider.GetService(typeof(ICodeDomPackageService)) is ICodeDomPackageService custom)
				custom.RunInSystemAwareDpiScope(() => panel = new DesignerActionPanelHost(_serviceProvider));
			else
				panel = new DesignerActionPanelHost(_serviceProvider);

			return panel;
		}

		private DesignerActionPanelHost _designerActionPanelHost;

		public void Dispose()
		{
			// A second Dispose finds the field null and does nothing.
			if (_designerActionPanelHost == null)
				return;

			_designerActionPanelHost.Dispose();
			_designerActionPanelHost = null;
		}
	}
}
