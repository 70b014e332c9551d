using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	#region TransactedChange class
	/// <summary>
	/// Base for undo records: it keeps names, not instances, so that Swap can look up components
	/// again after they are recreated, and on FPL reports it remembers the page to show.
	/// </summary>
	internal abstract class TransactedChange : ITransactedChange, IDisposable
	{
		private readonly IDesignerHost _host;
		private readonly bool _isFplReport;
		private readonly string _fixedPageName;
		private readonly string _pageName;

		#region ctor
		/// <summary>
		/// The component change object ctor
		/// </summary>
		/// <param name="undoService">Undo service the change belongs to</param>
		/// <param name="component">Report item that is changed</param>
		protected TransactedChange(UndoService undoService, IComponent component)
		{
			this._host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (this._host == null)
				throw new InvalidOperationException("TransactedChange ctor");

			// The page is captured now because the active page descriptor may differ when the undo
			// runs.
			this._isFplReport = Utils.IsFplReport(component);
			if (this._isFplReport)
			{
				FixedPage fixedPage = this.GetFixedPage(component as IReportComponent);
				this._fixedPageName = fixedPage == null ? null : fixedPage.Name;
				this._pageName = this.GetPageName(fixedPage);
			}

			// This check runs after the host lookup, so a null component or site fails earlier
			// with a different exception.
			if (undoService == null)
				throw new ArgumentNullException("undoService");

			if(component.Site == null)
				throw new ArgumentNullException("component");

			this.UndoService = undoService;
			
			this._component = component;
			// A fresh default name per record, passed to restore and deserialize calls to identify
			// the rebuilt component.
			this.Name = UndoService.GetNewDefaultName();
			this.ComponentName = component.Site.Name;
			this.ComponentDisplayName = UndoService.GetDisplayNameForComponent(component);
		}

		#endregion

		#region ITransactedChange Members

		/// <summary>
		/// This method handles a request to toggle the transaction.
		/// </summary>
		public abstract void Swap();

		/// <summary>
		/// This property returns true if the ITransactedChange object should be considered completed. Return false if this is not the end of a transaction
		/// </summary>
		public abstract bool CompleteComponent { get; }

		/// <summary>
		/// The friendly name of the action
		/// </summary>
		public abstract string ActionName { get; }

		private IComponent _component;

		/// <summary>
		/// The component that is the target of undo transaction
		/// </summary>
		public virtual IComponent Component
		{
			get { return _component; }
		}

		/// <summary>
		/// Updates the object field value for further search in the document
		/// </summary>
		/// <param name="component"></param>
		protected void SetComponent(IComponent component)
		{
			this._component = component;
		}

		/// <summary>
		/// Called when the change is considered completed and no more changes are expected
		/// to the corresponding reportItem.
		/// </summary>
		public virtual void OnChangeComplete()
		{
		}

		/// <summary>
		/// Called when a change is rolled back in the middle of being applied.
		/// </summary>
		public virtual void OnChangeRollback()
		{
			// A rollback part-way through is undone by applying the toggle once more.
			this.Swap();
		}
		#endregion

		#region Properties

		protected UndoService UndoService { get; private set; }

		/// <summary>
		/// The name of the service to display in undo list
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The component name
		/// </summary>
		internal string ComponentName { get; set; }

		/// <summary>
		/// The component friendly name
		/// </summary>
		protected string ComponentDisplayName { get; set; }

		#endregion

		#region Navigate to component page logic (FPL only)
		private FixedPage GetFixedPage(IReportComponent reportItem)
		{
			if (reportItem == null)
				return null;

			if (reportItem is FixedPage)
				return reportItem as FixedPage;

			// Walks up the parents until a FixedPage is reached; null when there is none.
			return this.GetFixedPage(reportItem.Parent);
		}

		private string GetPageName(FixedPage fixedPage)
		{
			if (fixedPage == null)
				return null;

			FixedPageDesigner designer = this._host.GetDesigner(fixedPage) as FixedPageDesigner;
			if (designer == null)
				return null;

			PageDescriptor pageDescriptor = designer.ActivePageDescriptor;
			// The site name of the active page descriptor is the key that NavigateToComponentPage
			// looks for again.
			if (pageDescriptor.Site == null)
				return null;

			return pageDescriptor.Site.Name;
		}

		/// <summary>
		/// FPL only: selects the tab that held the component when the record was made; every
		/// missing piece ends in a silent return.
		/// </summary>
		protected void NavigateToComponentPage()
		{
			if (!this._isFplReport)
				return;

			if (string.IsNullOrEmpty(this._pageName))
				return;

			FixedPage fixedPage = this.GetComponentFromDesigner(this._fixedPageName) as FixedPage;
			if (fixedPage == null)
				return;

			if (fixedPage.Site == null)
				return;

			IFplTabPagesService tabPagesService = fixedPage.Site.GetService(typeof(IFplTabPagesService)) as IFplTabPagesService;
			if (tabPagesService == null)
				return;
			
			FixedPageDesigner fixedPageDesigner = this._host.GetDesigner(fixedPage) as FixedPageDesigner;
			if (fixedPageDesigner == null)
				return;

			// Descriptors are matched by site name, because the one seen at construction may have
			// been replaced.
			PageDescriptor descriptor = fixedPageDesigner.PageDescriptors.FirstOrDefault(x => x.Site != null && x.Site.Name == this._pageName);
			if (descriptor == null || descriptor.Page == null)
				return;

			int pageIndex = fixedPage.Pages.IndexOf(descriptor.Page);
			// No tab is selected if the page is gone or its tab is already selected.
			if (pageIndex < 0 || pageIndex == tabPagesService.SelectedTabIndex)
				return;

			tabPagesService.SelectTab(pageIndex);
		}
		#endregion

		#region IDisposable Members

		private bool _isDisposed = false;

		public void Dispose()
		{
			// A second Dispose call does nothing.
			if(this._isDisposed )
				return;

			this.Dispose(true);
			this._isDisposed = true;
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		#endregion

		/// <summary>
		/// Returns true if the component is a sub-component of the container
		/// </summary>
		/// <param name="component">Component that we check containing</param>
		/// <param name="container">Container</param>
		/// <returns></returns>
		static protected bool IsContained(IComponent component, IComponent container)
		{
			if(component == null || container == null)
				return false;

			if(component.Site == null || container.Site == null)
				return false;

			IDesignerHost host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

			if(host == null)
				return false;

			// A component counts as contained in itself.
			if(component == container)
				return true;

			ReportComponentDesigner cmpDesigner = host.GetDesigner(component) as ReportComponentDesigner;
			ReportComponentDesigner containerDesigner = host.GetDesigner(container) as ReportComponentDesigner;

			if(cmpDesigner == null || containerDesigner == null)
				return false;

			return Utils.IsParentOf(containerDesigner, cmpDesigner);
		}

		internal IComponent GetComponentFromDesigner(string name)
		{
			// Matches on the site name; with null or missing names the first match or null is
			// returned, and a component without a site would throw here.
			return this.UndoService.DesignerHost.Container.Components.Cast<IComponent>().FirstOrDefault(x => x.Site.Name == name);
		}
	}
	#endregion
}
