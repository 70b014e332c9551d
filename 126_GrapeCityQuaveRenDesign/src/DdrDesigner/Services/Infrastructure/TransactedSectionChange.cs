/*
 * Records adding or removing a page header or footer on a report section page as one undoable
 * step. The constructor serializes the section once. Each Swap then either removes the current
 * header or footer, or rebuilds it from that text and assigns it back to the page.
 * IsSectionCreated chooses between the two and flips only when the chosen operation ran. The page
 * and section are looked up by name before each swap, because earlier swaps replace their
 * instances.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
 
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure {
 
	internal sealed class TransactedSectionChange : TransactedChange {
		private ReportSectionPage _sectionPage;
		private readonly string _containerName;
		private readonly IComponentSerializationService _serializer;
		private readonly string _serializedComponent;
		private readonly ICoreSelectionTrackService _selectionService;
		private readonly BehaviorService _behaviorService;

		
		public bool IsSectionCreated { get; private set; }
		public bool IsHeader { get; private set; }
 
		public TransactedSectionChange(UndoService undoService, PageHeaderFooter section, bool sectionCreated, bool isHeader)
			: base(undoService, section) {
			if (section == null || section.Parent == null) { throw new ArgumentException("Invalid report section", "section"); }
 
			ComponentDisplayName = UndoService.GetReportSectionName(section);
			IsHeader = isHeader;
			_sectionPage = section.Parent as ReportSectionPage;
			if (_sectionPage.Site != null)
			{
				_containerName = _sectionPage.Site.Name;
			}
			
			IsSectionCreated = sectionCreated;
			// For a recorded removal, no component is held, so the first Swap takes the AddItem
			// path.
			if (!sectionCreated) {
				SetComponent(null);
			}
 
			var serializationProvider = section.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
			if (serializationProvider != null) {
				_serializer = serializationProvider.GetSerializer(section.GetType()) as IComponentSerializationService;
				var memStream = new MemoryStream();
				_serializer.Serialize(section, memStream);
				_serializedComponent = Encoding.UTF8.GetString(memStream.ToArray());
			}
 
			_selectionService = section.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
			_behaviorService = section.Site.GetService(typeof(BehaviorService)) as BehaviorService;
		}
 
		public override bool CompleteComponent {
			get {
				return false;
			}
		}
 
		public override void Swap() {
			
			if (GetComponentFromDesigner(_containerName) is ReportSectionPage pageFromDesigner)
			{
				_sectionPage = pageFromDesigner;
			}
			IComponent candidate = GetComponentFromDesigner(ComponentName);
			if (candidate != null) {
				SetComponent(candidate);
			}
			// RemoveItem returns false when there is no component, and AddItem returns false when
			// one already exists; in either case the flag is left as is.
			if (IsSectionCreated ? RemoveItem() : AddItem()) {
				IsSectionCreated = !IsSectionCreated;
			}
		}
 
		/// <summary>
		/// Detaches the designer's adorner, clears the page's property, destroys the section and
		/// its contents, and forgets the component.
		/// </summary>
		private bool RemoveItem() {
			if (Component == null) { return false; }
			if (_behaviorService != null) {
				ReportComponentDesigner designer;
				if ((designer = DesignerHost.GetDesigner(Component) as ReportComponentDesigner) != null) {
					_behaviorService.RemoveFromDefaultAdorner(designer);
				}
			}
 
			if (Descriptor != null) {
				Descriptor.SetValue(_sectionPage, null);
			}
			Utils.DestroyRecursively(DesignerHost, Component as IRdlContainer, null, true);
			SetComponent(null);
			return true;
		}
 
		/// <summary>
		/// Rebuilds the section from the text captured in the constructor, assigns it to the page
		/// and makes it the only selection.
		/// </summary>
		private bool AddItem() {
			if (Component != null) { return false; }
 
			var component = Utils.DeserializeReportComponent(DesignerHost, _serializer,
				new MemoryStream(Encoding.UTF8.GetBytes(
						_serializedComponent)),
					Descriptor) as PageHeaderFooter;
			SetComponent(component);
			if (Descriptor != null) {
				Descriptor.SetValue(_sectionPage, component);
			}
			_selectionService.SetSelectedComponents(new IComponent[] { component },
				SelectionTypes.Replace);
			return true;
		}
 
		public override string ActionName {
			get { return (IsHeader) ? "PageHeader" : "PageFooter"; }
		}
 
		/// <summary>
		/// Picks PageHeader or PageFooter on ReportSectionPage by IsHeader; when the lookup yields
		/// null, the page property is left untouched.
		/// </summary>
		private PropertyDescriptor Descriptor {
			get { return TypeDescriptor.GetProperties(typeof(ReportSectionPage))[(IsHeader) ? "PageHeader" : "PageFooter"]; }
		}
	}
}
