using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	#region TransactedSectionChange class
	/// <summary>
	/// Undo record for adding or removing a page header or footer, set through the Report
	/// PageHeader or PageFooter property and restored from a UTF-8 snapshot.
	/// </summary>
	internal sealed class TransactedSectionChange : TransactedChange
	{
		private readonly Report _report;
		private readonly IComponentSerializationService _serializer;
		private readonly string _serializedComponent;
		private readonly IDesignerHost _host;
		private readonly ICoreSelectionTrackService _selectionService;
		private readonly BehaviorService _behaviorService;

		/// <summary>
		/// The transacted section change ctor
		/// </summary>
		/// <param name="undoService">Undo service the change belongs to</param>
		/// <param name="section">Report section that is changed</param>
		/// <param name="sectionCreated">True if the section has been created, false if it has been removed</param>
		/// <param name="isHeader">True for the page header, false for the page footer</param>
		public TransactedSectionChange(UndoService undoService, PageHeaderFooter section, bool sectionCreated, bool isHeader)
			: base(undoService, section)
		{
			if (section == null || section.Parent == null)
				throw new ArgumentException("Invalid report section", "section");

			this.ComponentDisplayName = UndoService.GetReportSectionName(section);
			this.IsHeader = isHeader;
			this._report = section.Parent as Report;

			this._host = section.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (this._report == null || this._host == null)
				throw new InvalidOperationException("TransactedSectionChange ctor");

			// For a removal the component is cleared, so the first Swap re-adds the section.
			this.IsSectionCreated = sectionCreated;

			if (!sectionCreated)
				this.SetComponent(null);

			IComponentSerializationProvider serializationProvider = section.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
			if (serializationProvider != null)
			{
				this._serializer = serializationProvider.GetSerializer(section.GetType()) as IComponentSerializationService;

				// Serialize the component to the string
				MemoryStream stream = new MemoryStream();
				// The serializer is assumed non-null once a provider exists.
				this._serializer.Serialize(section, stream);

				this._serializedComponent = Encoding.UTF8.GetString(stream.ToArray());
			}
			this._selectionService = section.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
			this._behaviorService = section.Site.GetService(typeof(BehaviorService)) as BehaviorService;
		}

		#region ITransactedChange Members

		/// <summary>
		/// This property returns true if the ITransactedChange object should be considered completed. Return false if this is not the end of a transaction
		/// </summary>
		public override bool CompleteComponent
		{
			get { return false; }
		}

		/// <summary>
		/// This method handles a request to toggle the transaction.
		/// </summary>
		public override void Swap()
		{
			// Find the component to remove/add
			IComponent cmp = this.GetComponentFromDesigner(this.ComponentName);
			if (cmp != null)
				this.SetComponent(cmp);

			// The state flips only on success.
			bool res = this.IsSectionCreated ? this.RemoveItem() : this.AddItem();
			if (res)
				this.IsSectionCreated = !this.IsSectionCreated;
			else
				System.Diagnostics.Trace.TraceError("TransactedSectionChange.Swap: failed");
		}
		#endregion

		#region Private methods
		private bool RemoveItem()
		{
			if (this.Component == null)
			{
				System.Diagnostics.Trace.TraceWarning("Attempt to undo report item for the item that has not been added to the container");
				return false;
			}

			// Remove from behavior
			if (this._behaviorService != null)
			{
				// The designer is taken off the default adorner before the component is destroyed.
				ReportComponentDesigner componentDesigner = this._host.GetDesigner(this.Component) as ReportComponentDesigner;
				if (componentDesigner != null)
					this._behaviorService.RemoveFromDefaultAdorner(componentDesigner);
			}

			if (this.Descriptor != null)
				this.Descriptor.SetValue(this._report, null);

			Utils.DestroyRecursively(this._host, (object)this.Component as IRdlContainer, null, true);
			this.SetComponent(null);

			return true;
		}

		private bool AddItem()
		{
			if (this.Component != null)
			{
				System.Diagnostics.Trace.TraceError("Attempt to redo report item for the item that has been already added to the container");
				return false;
			}

			PageHeaderFooter section = Utils.DeserializeReportComponent(this._host, this._serializer,
				new MemoryStream(System.Text.Encoding.UTF8.GetBytes(this._serializedComponent)), this.Descriptor) as PageHeaderFooter;
			this.SetComponent(section);

			// The rebuilt section is attached to the report and then selected on its own.
			if (this.Descriptor != null)
				this.Descriptor.SetValue(this._report, section);

			this._selectionService.SetSelectedComponents(new IComponent[] { section }, SelectionTypes.Replace);

			return true;
		}
		#endregion

		#region ActionName handling
		// Properties ActionName to keep friendly name
		public override string ActionName
		{
			get { return this.IsHeader ? "PageHeader" : "PageFooter"; }
		}

		// Put the is created state
		public bool IsSectionCreated { get; private set; }

		// Section type
		public bool IsHeader { get; private set; }

		// property name
		private PropertyDescriptor Descriptor
		{
			// Looked up by property name on Report; when there is no such property this is null
			// and the report is not changed.
			get { return TypeDescriptor.GetProperties(typeof(Report))[this.IsHeader ? "PageHeader" : "PageFooter"]; }
		}
		#endregion
	}
	#endregion
}
