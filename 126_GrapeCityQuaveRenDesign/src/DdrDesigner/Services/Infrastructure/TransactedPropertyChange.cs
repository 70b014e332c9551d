/*
 * Records an undoable change of one property and flips between the old and new value on each Swap.
 * List values are stored as clones and are restored by refilling the live list inside change
 * notifications. Section collections are instead reconciled by name through the root report
 * designer. Other values are written through the property descriptor. Renames update
 * ComponentName, so later swaps find the component under its current name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
 
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure {
	internal sealed class TransactedPropertyChange : TransactedChange {
		private readonly object _oldValue;
		private readonly object _newValue;
		/// <summary>
		/// False means the next Swap applies the old value, and true means it applies the new
		/// value.
		/// </summary>
		private bool _flip;
 
		public TransactedPropertyChange(UndoService undoService, IComponent component, MemberDescriptor memberDescriptor,
			object oldValue, object newValue) : base(undoService, component) {
			if (component == null) { throw new ArgumentNullException("component"); }
 
			PropertyDescriptor = memberDescriptor as PropertyDescriptor;
			if (PropertyDescriptor == null) { throw new ArgumentException("Invalid descriptor", "memberDescriptor"); }
 
			_oldValue = oldValue;
			_newValue = newValue;
 
			// Swap clears and refills the live list, so a snapshot sharing that list would be
			// emptied along with it.
			if (typeof(IList).IsAssignableFrom(PropertyDescriptor.PropertyType)) {
				if (oldValue != null) { _oldValue = Utils.Clone(oldValue); }
				if (newValue != null) { _newValue = Utils.Clone(newValue); }
			}
			_flip = false;
		}
 
		public override void Swap() {
			NavigateToComponentPage();
			IComponent candidate = GetComponentFromDesigner(ComponentName);
			if (candidate != null)
			{
				SetComponent(candidate);
			}
			if (PropertyDescriptor.Name == "ComponentName")
			{
				ComponentName = ComponentName == _oldValue.ToString() ? _newValue.ToString() : _oldValue.ToString();
			}
			// The flag still toggles when the component can't be found, keeping the undo/redo
			// alternation in step.
			if (Component == null || Component.Site == null)
			{
				_flip = !_flip;
				return;
			}
			// Only writable, resizable lists are refilled in place; everything else goes through
			// SetValue.
			if (typeof(IList).IsAssignableFrom(PropertyDescriptor.PropertyType) && PropertyDescriptor.GetValue(Component) is IList list && !list.IsReadOnly && !list.IsFixedSize)
			{
				// Editing the list in place bypasses the descriptor, so the change notifications
				// are raised by hand around it.
				var service = Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				service?.OnComponentChanging(Component, PropertyDescriptor);
				var value = ((_flip) ? _newValue : _oldValue) as IList;
				if (PropertyDescriptor.PropertyType == typeof(ReportSectionsCollection) && list is ReportSectionsCollection currentReportSection && value is ReportSectionsCollection newReportSection)
				{
					SwapReportSections(currentReportSection, newReportSection);
				}
				else
				{
					list.Clear();
					if (value != null)
					{
						foreach (var item in value)
						{
							list.Add(item);
						}
					}
				}
				// The reported old value is the other snapshot, and the reported new value is the
				// one just applied.
				service?.OnComponentChanged(Component, PropertyDescriptor, (_flip) ? _oldValue : _newValue, value);
			}
			else
			{
				PropertyDescriptor.SetValue(Component, (_flip) ? _newValue : _oldValue);
			}
			_flip = !_flip;
		}
 
		/// <summary>
		/// With equal counts, the current sections are reordered by name to match; e.g. current
		/// [A,B,C] and target [C,A,B]: at i=0, C is at 2 and moves to 0, giving [C,A,B], and later
		/// indices already match. The active section is then re-found by instance. Sections missing
		/// from the target are deleted, and extra target sections are added as copies at their
		/// target index.
		/// </summary>
		private void SwapReportSections(ReportSectionsCollection currentReportSections, ReportSectionsCollection newReportSections) {
			if (currentReportSections.Count == newReportSections.Count) 
			{
				var designer = DesignerHost.GetDesigner(DesignerHost.RootComponent) as ReportDefinitionDesigner;
				var activeRs = designer.CurrentReportSection;
				for (int i = 0; i < newReportSections.Count; i++) {
					ReportSection reportSection = newReportSections[i];
					ReportSection fReportSection = currentReportSections.FirstOrDefault(rs => rs.Name == reportSection.Name);
					var idx = currentReportSections.IndexOf(fReportSection);
					// A name with no match gives FirstOrDefault null and IndexOf -1, which the
					// Move would receive as is.
					if (idx != i) {
						currentReportSections.Move(idx, i);
					}
				}
				int activeIndex = designer.PageReport.Report.ReportSections.IndexOf(activeRs);
				designer.ActiveSectionIndex = activeIndex;
			}

			if(currentReportSections.Count > newReportSections.Count)
			{
				foreach (ReportSection reportSection in currentReportSections.Except(newReportSections, new ReportSectionComparer()).ToList())
				{
					((DesignerHost.GetDesigner(DesignerHost.RootComponent) as ReportDefinitionDesigner)).ReportDesigner.DeleteReportSection(reportSection);
				}
			}
			// The counts are read again here, after any deletions above.
			if (currentReportSections.Count < newReportSections.Count)
			{
				foreach (ReportSection reportSection in newReportSections.Except(currentReportSections, new ReportSectionComparer()).ToList())
				{
					int idx = newReportSections.IndexOf(reportSection);
					ReportDefinitionDesigner rdDesigner = (DesignerHost.GetDesigner(DesignerHost.RootComponent) as ReportDefinitionDesigner);
					var section = ReinitializeReportSection(reportSection);
					if(section != null)
					{
						rdDesigner.ReportDesigner.AddReportSection(ReinitializeReportSection(section), idx);
					}
				}
			}
		}
		/// <summary>
		/// Makes a separate copy of a section by serializing and deserializing it; returns null
		/// when there is no provider or no serializer for the type.
		/// </summary>
		private ReportSection ReinitializeReportSection(ReportSection reportSection)
		{
			var serializerProvider = DesignerHost.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
			if (!(serializerProvider?.GetSerializer(reportSection.GetType()) is IComponentSerializationService serializer)) 
				return null;

			var s = new System.IO.MemoryStream();
			serializer.Serialize(reportSection, s);
			using (var memStream = new System.IO.MemoryStream(s.ToArray()))
			{
				return serializer.Deserialize(memStream) as ReportSection;
			}
		}
		/// <summary>
		/// Sections count as equal by Name alone, which is what the Except calls compare on.
		/// </summary>
		private class ReportSectionComparer : IEqualityComparer<ReportSection> {
			public bool Equals(ReportSection x, ReportSection y) {
				return x.Name == y.Name;
			}
			public int GetHashCode(ReportSection obj) {
				return obj.Name.GetHashCode();
			}
		}
		public override bool CompleteComponent {
			get {
				return false;
			}
		}
 
		public PropertyDescriptor PropertyDescriptor { get; private set; }
 
		internal bool Flip {
			get { return _flip; }
		}
 
		public override string ActionName {
			get {
				// Name matching ignores case: size or bounds gives Size, location gives Move, and
				// name gives Rename. Any other property gives Set with the property name.
				if (string.Compare(PropertyDescriptor.Name, "ComponentSize", true, CultureInfo.InvariantCulture) == 0
					|| string.Compare(PropertyDescriptor.Name, "ComponentBounds", true, CultureInfo.InvariantCulture) == 0) {
					return ActionsName.Size.ToString() + " '" + ComponentDisplayName + "'";
				}
				if (string.Compare(PropertyDescriptor.Name, "ComponentLocation", true, CultureInfo.InvariantCulture) == 0) {
					return ActionsName.Move.ToString() + " '" + ComponentDisplayName + "'";
				}
				if (string.Compare(PropertyDescriptor.Name, "ComponentName", true, CultureInfo.InvariantCulture) == 0)
				{
					return ActionsName.Rename.ToString() + " '" + ComponentDisplayName + "'";
				}
				return string.Format("{0} '{1}' property '{2}'", ActionsName.Set, ComponentDisplayName,
					PropertyDescriptor.Name);
			}
		}
	}
}
