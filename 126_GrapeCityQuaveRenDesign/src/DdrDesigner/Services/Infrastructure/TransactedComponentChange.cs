/*
 * Records an undoable edit to one report item by keeping its serialized text from before and after
 * the edit, and rebuilds the item from one or the other on each undo or redo. The constructor
 * finds the parent container, the selection and serialization services, the "before" text and the
 * names of the selected report items, and OnChangeComplete takes the "after" text. Swap first
 * finds the current parent and item by name, then deserializes the active snapshot through
 * UndoService.DeserializeFromString and restores a selection. Each Swap toggles _isSwapped, so
 * successive calls alternate between the old and new state.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Collections;
 
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure {
	internal sealed class TransactedComponentChange : TransactedChange {
		private readonly IEnumerable<string> _lastSelection;
		private readonly IComponentSerializationService _serializer;
		private IReportComponentContainer _parentContainer;
		/// <summary>
		/// Kept as a name so Swap can look up whichever parent instance exists at that time.
		/// </summary>
		private readonly string _parentContainerName;
		private readonly string _oldValue;
		private string _newValue;
		private bool _isSwapped;
		private readonly ICoreSelectionTrackService _selectionService;
 
		public TransactedComponentChange(UndoService undoService, ReportItem component)
			: base(undoService, component) {
			if (component == null || component.Site == null) {
				throw new ArgumentException("Invalid component", "component");
			}
			
			_parentContainer = component.Parent;
			// When the model parent is missing or has no designer, the parent is taken from the
			// item's designer instead.
			if (_parentContainer == null || DesignerHost.GetDesigner(_parentContainer) == null)
			{
				if (DesignerHost.GetDesigner(component) is ReportComponentDesigner designer && designer.Parent != null)
				{
					_parentContainer = designer.Parent.Component as IReportComponentContainer;
				}
			}
			if (_parentContainer != null && _parentContainer.Site != null)
			{
				_parentContainerName = _parentContainer.Site.Name;
			}
			_selectionService = component.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
			var serializationProvider = component.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
			// Without a serialization provider, the serializer and both snapshots stay null.
			if (serializationProvider != null) {
				_serializer = serializationProvider.GetSerializer(component.GetType()) as IComponentSerializationService;
				_oldValue = SerializeComponent();
				// The "after" text starts equal to the "before" text, so a Swap before
				// OnChangeComplete rebuilds the same state.
				_newValue = _oldValue;
				_lastSelection = _selectionService.GetSelectedComponents().OfType<ReportItem>().Select(item => item.Name);
			}
		}
 
		public override bool CompleteComponent {
			get {
				return true;
			}
		}
 
		/// <summary>
		/// Runs when the edit finishes and captures the "after" snapshot.
		/// </summary>
		public override void OnChangeComplete() {
			_newValue = SerializeComponent();
		}
		
		public override void Swap() {
			NavigateToComponentPage();
			// Lookups go by name because earlier swaps replace the item with a freshly
			// deserialized instance, which leaves held references stale.
			IComponent oldParentContainer = GetComponentFromDesigner(this._parentContainerName);
			if (oldParentContainer != null)
			{
				_parentContainer = oldParentContainer as IReportComponentContainer;
			}
			IComponent candidate = GetComponentFromDesigner(ComponentName);
			if (candidate != null)
			{
				SetComponent(candidate);
			}
			IComponent lastComponent = null;
			var lastComponentName = string.Empty;
			bool needReselect = _selectionService !=  null && _selectionService.GetComponentSelected(Component);
			if(!needReselect)
			{
				// If the item itself is not selected, the first selected child whose Parent is the
				// item triggers reselection, and its site name is kept so it can be found again
				// after the rebuild.
				foreach (var c in _selectionService.GetSelectedComponents())
				{
					if (c is IReportItemChild && ((IReportItemChild)c).Parent == Component)
					{
						needReselect = true;
						if(!(c is IComponent cAsCmp) || ( cAsCmp.Site == null))
						{
							break;
						}
						lastComponentName = cAsCmp.Site.Name;
						lastComponent = c as IComponent;
						break;
					}
				}
			}
			else
			{
				lastComponent = Component;
			}
			if (needReselect)
			{
				// The instance about to be replaced is dropped from the selection before it is
				// rebuilt.
				var list = new ArrayList(_selectionService.GetSelectedComponents());
				list.Remove(lastComponent);
				_selectionService.SetSelectedComponents(list, SelectionTypes.Replace);
			}
			SetComponent(UndoService.DeserializeFromString(_serializer,
				new MemoryStream(Encoding.UTF8.GetBytes(_isSwapped ? _newValue : _oldValue)), Component, Name,  _parentContainer));
			_isSwapped = !_isSwapped;
 
			if (needReselect)
			{
				// With no child name recorded, the rebuilt item is selected; otherwise the child
				// is found by name.
				if (string.IsNullOrEmpty(lastComponentName))
				{
					_selectionService.SetSelectedComponents(new[] {Component}, SelectionTypes.Auto);
				}
				else
				{
					SetSelection(new[] {lastComponentName});
				}
			}
			// The names captured at construction are applied last and can override the selection
			// made just above.
			if(_lastSelection != null)
			{
				SetSelection(_lastSelection);
			}

			var designer = DesignerHost.GetDesigner(Component) as Control;
			designer?.Select();
		}
 
		/// <summary>
		/// Walks the container's components in order and selects only the first one whose site name
		/// is in the list; nothing changes when the site chain is missing or no name matches.
		/// </summary>
		private void SetSelection(IEnumerable<string> selectionNames)
		{
			if (Component.Site == null || Component.Site.Container == null || Component.Site.Container.Components == null)
			{
				return;
			}

			foreach (var c in Component.Site.Container.Components)
			{
				if (c is IComponent cmp && cmp.Site != null && selectionNames.Any(s => s == cmp.Site.Name))
				{
					_selectionService.SetSelectedComponents(new[] { cmp }, SelectionTypes.Auto);
					return;
				}
			}
		}

		private string SerializeComponent() {
			var memStream = new MemoryStream();
			_serializer.Serialize(Component, memStream);
			return Encoding.UTF8.GetString(memStream.ToArray());
		}
 
		public override string ActionName {
			get {
				return string.Format("{0} '{1}'", ActionsName.Edit, ComponentDisplayName);
			}
		}
	}
}
