/*
 * Records an edit to a report item as two UTF-8 serialized snapshots of it, one taken in the
 * constructor and one when OnChangeComplete runs. Each Swap first finds the item and its parent
 * container again by site name, then rebuilds the item from the old snapshot on the first call and
 * from the new one on the next, alternating after that. Around the rebuild it removes the item, or
 * a selected child of it, from the selection. Afterwards it selects it again and reapplies the
 * selection saved in the constructor. Page navigation for FPL reports and the name lookup come
 * from the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	#region TransactedComponentChange class
	internal sealed class TransactedComponentChange : TransactedChange
	{
		/// <summary>
		/// Stays null when no serialization provider was found, and then Swap skips restoring the
		/// saved selection.
		/// </summary>
		private readonly IEnumerable<string> _lastSelection;
		private readonly Type _componentType;
		private readonly IDesignerHost _host;
		private readonly IComponentSerializationService _serializer;
		private IReportComponentContainer _parentContainer;
		private readonly string _parentContainerName;
		private readonly string _oldValue;
		/// <summary>
		/// Equals _oldValue until OnChangeComplete serializes the finished item again.
		/// </summary>
		private string _newValue;
		/// <summary>
		/// False means the next Swap applies _oldValue. The flag flips after every Swap.
		/// </summary>
		private bool _isSwapped;
		private readonly ICoreSelectionTrackService _selectionService;

		#region ctor
		public TransactedComponentChange(UndoService undoService, ReportItem component)
			: base(undoService, component)
		{
			if (component == null || component.Site == null)
				throw new ArgumentException("Invalid component", "component");

			this._host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			this._componentType = component.GetType();

			this._parentContainer = component.Parent;
			// Falls back to the designer's parent when the model parent is missing or has no
			// designer; if both fail, the record keeps no parent.
			if (this._parentContainer == null || this._host.GetDesigner(this._parentContainer) == null)
			{
				ReportComponentDesigner compDesigner = this._host.GetDesigner(component) as ReportComponentDesigner;
				if (compDesigner != null && compDesigner.Parent != null)
					this._parentContainer = compDesigner.Parent.Component as IReportComponentContainer;
			}

			if (this._parentContainer != null && this._parentContainer.Site != null)
				this._parentContainerName = this._parentContainer.Site.Name;

			this._selectionService = component.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;

			IComponentSerializationProvider serializationProvider = component.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
			if (serializationProvider != null)
			{
				this._serializer = serializationProvider.GetSerializer(this._componentType) as IComponentSerializationService;

				// Cache initial property value.
				this._oldValue = this.SerializeComponent();
				// Both snapshots start out equal, so a Swap before OnChangeComplete restores the
				// same state in either direction.
				this._newValue = this._oldValue;

				// Save selection.
				this._lastSelection =
					this._selectionService.GetSelectedComponents().OfType<ReportItem>().Select(
						item => item.Name);
			}
		}
		#endregion

		#region ITransactedChange Members

		/// <summary>
		/// This property returns true if the ITransactedChange object should be considered completed. Return false if this is not the end of a transaction
		/// </summary>
		public override bool CompleteComponent
		{
			get { return true; }
		}

		/// <summary>
		/// Called when the change is considered completed and no more changes are expected
		/// to the corresponding reportItem.
		/// </summary>
		public override void OnChangeComplete()
		{
			// Cache final property value.
			this._newValue = this.SerializeComponent();
		}

		/// <summary>
		/// This method handles a request to toggle the transaction.
		/// </summary>
		public override void Swap()
		{
			this.NavigateToComponentPage();

			// Find the parent container
			IComponent parentContainer = this.GetComponentFromDesigner(this._parentContainerName);
			if (parentContainer != null)
				this._parentContainer = parentContainer as IReportComponentContainer;

			IComponent cmp = this.GetComponentFromDesigner(this.ComponentName);
			if (cmp != null)
				this.SetComponent(cmp);

			IComponent selectedComponentToRestore = null;
			string nameComponentToReselect = string.Empty;

			// Check if the selection was inside of the component.
			bool wasInsideSelected = this._selectionService != null && this._selectionService.GetComponentSelected(this.Component);
			if (!wasInsideSelected)
			{
				foreach (var item in this._selectionService.GetSelectedComponents())
				{
					if (item is IReportItemChild && ((IReportItemChild)item).Parent == this.Component)
					{
						wasInsideSelected = true;

						if (item is IComponent && ((IComponent)item).Site != null)
						{
							nameComponentToReselect = ((IComponent)item).Site.Name;
							selectedComponentToRestore = item as IComponent;
						}
						break;
					}
				}
			}
			else
			{
				// With the item itself selected, nameComponentToReselect stays empty, so the
				// restore step selects the rebuilt Component directly.
				selectedComponentToRestore = this.Component;
			}

			// Reset selection so that recreating property will work.
			if (wasInsideSelected)
			{
				// Copies the current selection and drops the remembered component, so it is not
				// selected while its state is rebuilt.
				IList list = new ArrayList(this._selectionService.GetSelectedComponents());
				list.Remove(selectedComponentToRestore);
				this._selectionService.SetSelectedComponents(list, SelectionTypes.Replace);
			}

			// Uses _oldValue when not yet swapped and _newValue otherwise. The returned component
			// replaces Component, so the reselection and later swaps work on the rebuilt instance.
			this.SetComponent(
				this.UndoService.DeserializeFromString(
					this._serializer,
					new MemoryStream(System.Text.Encoding.UTF8.GetBytes(this._isSwapped ? this._newValue : this._oldValue)),
					this.Component,
					this.Name,
					this._parentContainer));
			this._isSwapped = !this._isSwapped;

			// Restore selection
			if (wasInsideSelected)
			{
				if (string.IsNullOrEmpty(nameComponentToReselect))
				{
					this._selectionService.SetSelectedComponents(new IComponent[] { this.Component } , SelectionTypes.Auto);
				}
				else
				{
					this.SetSelection(new string[] { nameComponentToReselect });
				}
			}
			// Runs after the targeted reselect. SetSelection stops at the first container
			// component whose name matches, so even when several names were saved, one component
			// gets selected.
			if (this._lastSelection != null)
				this.SetSelection(this._lastSelection);

			// The designer is focused only when it is a WinForms Control.
			var designer = this._host.GetDesigner(this.Component) as System.Windows.Forms.Control;
			if (designer != null)
			{
				designer.Select();
			}

		}

		private void SetSelection(IEnumerable<string> selectionNames)
		{
			// Returns without changing the selection when the rebuilt item has no site, container
			// or component collection.
			if (this.Component.Site == null || this.Component.Site.Container == null || this.Component.Site.Container.Components == null)
				return;

			foreach (object obj in this.Component.Site.Container.Components)
			{
				IComponent cmp = obj as IComponent;
				if (cmp != null && cmp.Site != null && selectionNames.Any(s => s == cmp.Site.Name))
				{
					this._selectionService.SetSelectedComponents(new IComponent[] { cmp }, SelectionTypes.Auto);
					break;
				}
			}
		}

		#endregion

		/// <summary>
		/// Serializes whatever Component currently refers to. The constructor calls it after the
		/// base constructor has stored the item.
		/// </summary>
		private string SerializeComponent()
		{
			MemoryStream stream = new MemoryStream();
			this._serializer.Serialize(this.Component, stream);

			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		#region IUndoUnit Members

		// Properties ActionName to keep friendly name
		public override string ActionName
		{
			// Formats ActionsName.Edit followed by the display name in single quotes.
			get { return string.Format("{0} '{1}'", ActionsName.Edit, this.ComponentDisplayName); }
		}

		#endregion
	}
	#endregion
}
