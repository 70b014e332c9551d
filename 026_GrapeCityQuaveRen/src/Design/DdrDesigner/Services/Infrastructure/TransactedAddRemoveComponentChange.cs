using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	#region TransactedAddRemoveComponentChange class
	/// <summary>
	/// Undo record for adding or removing one report item; each Swap flips between the added and
	/// removed state, and the item is restored from the live instance or from a UTF-8 serialized
	/// copy taken at construction.
	/// </summary>
	internal sealed class TransactedAddRemoveComponentChange : TransactedChange
	{
		private bool _componentCreated;
		private IReportComponentContainer _container;
		private readonly string _containerName;
		private readonly ICoreSelectionTrackService _selectionService;
		private readonly IComponentSerializationService _serializer;
		private readonly string _serializedComponent;
		private readonly IComponent _componentInstance;
		private readonly IDesignerHost _host;
		private int? _defaultGlyphIndex;

		/// <summary>
		/// The transacted component change ctor
		/// </summary>
		/// <param name="undoService">Undo service the change belongs to</param>
		/// <param name="reportItem">Report item that is changed</param>
		/// <param name="componentCreated">True if the report item has been created, false if it has been removed</param>
		public TransactedAddRemoveComponentChange(UndoService undoService, ReportItem reportItem, bool componentCreated)
			: base(undoService, reportItem)
		{
			// The model parent is only a first guess; it is replaced below when it has no
			// designer.
			this._container = reportItem.Parent;

			this._host = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if(this._host == null)
				throw new InvalidOperationException("ComponentUndoUnit ctor");

			ReportComponentDesigner itemDesigner = this._host.GetDesigner(reportItem) as ReportComponentDesigner;

			IDesigner iContainerDesigner = this._container == null ? null : this._host.GetDesigner(this._container);
			// With no container designer, the item designer's parent wins; failing that, an item
			// on a Page under a FixedPage is attached to the FixedPage instead.
			if (iContainerDesigner == null)
			{
				if (itemDesigner != null && itemDesigner.Parent != null)
					this._container = itemDesigner.Parent.Component as IReportComponentContainer;
				else
				{
					// Possibly it's a report item in the header/footer section -> set container to section -> _sectionToRemoveName will be set
					if (this._container is Page && this._container.Parent is FixedPage)
						this._container = this._container.Parent;
				}
			}

			// A record without a container could never re-add the item, so construction fails
			// here.
			if(this._container == null)
				throw new InvalidOperationException("ComponentUndoUnit ctor");

			CompositeReportItemDesignerBase containerDesigner = iContainerDesigner as CompositeReportItemDesignerBase;
			if (containerDesigner != null)
			{
				// Remembered so that redo restores the same resize glyph on the container
				// designer.
				this._defaultGlyphIndex = containerDesigner.DefaultGlyphIndex;
			}
			
			// The container is found again by site name on Swap, because the instance may have
			// been recreated since.
			if(this._container.Site != null)
				this._containerName = this._container.Site.Name;

			this.WasComponentCreated = this._componentCreated = componentCreated;

			// For a removal the item is already gone, so the first Swap must go down the AddItem
			// path.
			if(!componentCreated)
				this.SetComponent(null);

			this._selectionService = reportItem.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;

			IDesignerWithNotify notifyingDesigner = itemDesigner as IDesignerWithNotify;
			if (notifyingDesigner != null)
			{
				// A designer that raises notifications lets the same instance be reused; otherwise
				// the item is kept as text and rebuilt on redo.
				_componentInstance = reportItem;//We've got instance of component, use it	
			}
			else
			{
				// Helps to delete charts
				IComponentSerializationProvider serializationProvider = reportItem.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
				if (serializationProvider != null)
				{
					this._serializer = serializationProvider.GetSerializer(reportItem.GetType()) as IComponentSerializationService;

					// Serialize the component to the string
					MemoryStream stream = new MemoryStream();
					// The serializer is assumed non-null once a provider exists; a null here
					// throws and fails construction.
					this._serializer.Serialize(reportItem, stream);

					this._serializedComponent = Encoding.UTF8.GetString(stream.ToArray());
				}
			}
		}

		#region ITransactedChange Members

		/// <summary>
		/// This property returns true if the ITransactedChange object should be considered completed. Return false if this is not the end of a transaction
		/// </summary>
		public override bool CompleteComponent
		{
			get { return true; }
		}

		/// <summary>
		/// This method handles a request to toggle the transaction.
		/// </summary>
		public override void Swap()
		{
			// The FPL page is switched first so the added or removed item is on the visible tab.
			this.NavigateToComponentPage();

			// Find the parent container
			IComponent parentContainer = this.GetComponentFromDesigner(this._containerName);
			if (parentContainer != null)
				this._container = parentContainer as IReportComponentContainer;

			IComponent cmp = this.GetComponentFromDesigner(this.ComponentName);
			if (cmp != null)
				this.SetComponent(cmp);

			// The state flips only on success, so a failed Swap leaves the record able to try the
			// same direction again.
			bool res = this._componentCreated ? this.RemoveItem() : this.AddItem();

			if(res)
			{
				this._componentCreated = !this._componentCreated;
			}
			else
			{
				Trace.TraceError("TransactedAddRemoveComponentChange.Swap: failed");
			}
		}

		#endregion

		#region Private methods
		private bool RemoveItem()
		{
			if(this.Component == null)
			{
				Trace.TraceWarning("Attempt to undo report item for the item that has not been added to the container");
				return false;
			}
			ReportComponentDesigner componentDesigner = this._host.GetDesigner(this.Component) as ReportComponentDesigner;
			// The component is cleared only when the delete succeeded, keeping the Component
			// null-check in step with the document.
			bool isDeleted = Utils.DeleteReportItem(componentDesigner);
			if (isDeleted)
				this.SetComponent(null);

			return isDeleted;
		}

		private bool AddItem()
		{
			// A non-null Component means the item is already present, and adding it again would
			// duplicate it.
			if(this.Component != null)
			{
				Trace.TraceError("Attempt to redo report item for the item that has been already added to the container");
				return false;
			}
			//It is new glyph for track component resizing
			if(_defaultGlyphIndex != null)
			{
				CompositeReportItemDesignerBase containerDesigner = this._host.GetDesigner(_container) as CompositeReportItemDesignerBase;
				if (containerDesigner != null)
				{
					containerDesigner.DefaultGlyphIndex = _defaultGlyphIndex.Value;
				}
			}
			// Both restore paths reuse this.Name and the current container so the item gets back
			// its place and identity.
			ReportItem item = this._componentInstance != null
				? this.UndoService.RestoreComponent(this._componentInstance, this.Component, this.Name, this._container) as ReportItem
				: this.UndoService.DeserializeFromString(this._serializer, new MemoryStream(Encoding.UTF8.GetBytes(this._serializedComponent)), this.Component, this.Name, this._container) as ReportItem;

			this.SetComponent(item);
			// The restored item replaces the whole selection.
			this._selectionService.SetSelectedComponents(new IComponent[] { item }, SelectionTypes.Replace);

			return true;
		}
		#endregion

		#region ActionName handling
		// Properties ActionName to keep friendly name
		public override string ActionName
		{
			get 
			{
				return string.Format("{0} '{1}'",
					this.WasComponentCreated ? ActionsName.Create.ToString() : ActionsName.Delete.ToString(),
					this.ComponentDisplayName);
			}
		}
		// Put the created/removed state
		public bool WasComponentCreated { get; private set; }
		#endregion
	}
	#endregion
}
