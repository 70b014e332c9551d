/*
 * Tracks which designer components are selected and pushes that selection into the host's
 * PropertyGrid, keeping one SelectionItem per component in a hashtable keyed by the component.
 * SetSelectedComponents reads modifier keys and selection flags to replace, extend or toggle the
 * set. It then raises SelectionChanging and SelectionChanged and refreshes the grid through
 * OnSelectionChanged and OnSelectionContentsChanged. While batch mode is on (from construction
 * until load completes, during transactions and during undo), those calls only set pending flags,
 * and FlushSelectionChanges replays them afterwards. Removing a selected component drops its item
 * and clears the primary selection if it pointed there.
 */
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel.Com2Interop;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
    internal sealed class SelectionService : ISelectionService, IDisposable
    {
        #region fields

        private IDesignerHost _host;
        /// <summary>
        /// Maps each selected component to its SelectionItem. Hashtable enumeration order is
        /// unspecified, so the fallback primary selection and the order of GetSelectedComponents do
        /// not follow the order in which items were selected.
        /// </summary>
        private readonly Hashtable _selectionsByComponent;
        /// <summary>
        /// Starts true in the constructor, so nothing is raised until LoadComplete. It is turned
        /// off by load completion, by Undone, and by transaction close, where it takes whatever
        /// InTransaction reports.
        /// </summary>
        private bool _batchMode;
        private bool _disposed;
        private SelectionItem _primarySelection;
        /// <summary>
        /// Set only in batch mode, when OnSelectionChanged was deferred; consumed by
        /// FlushSelectionChanges.
        /// </summary>
        private bool _selectionChanged;
        /// <summary>
        /// Set only in batch mode, when a grid refresh was deferred; cleared whenever
        /// OnSelectionContentsChanged runs outside batch mode.
        /// </summary>
        private bool _selectionContentsChanged;
        /// <summary>
        /// Records that a property set through the grid came from a drop-down button or happened
        /// during undo, so the next flush rebuilds the grid.
        /// </summary>
        private bool _refreshAfterSmartPanel;

        /// <summary>
        /// When true, the grid still receives new SelectedObjects, but its Update call is skipped.
        /// </summary>
        public bool _suppressUpdate;

        /// <summary>
        /// A lone selection whose exact runtime type is listed here leaves the grid's objects
        /// untouched. Subclasses do not match, because the check compares GetType().
        /// </summary>
        private static readonly Type[] UnselectableTypes = new[]
        {
            typeof(FixedPage)
        };

        private UndoService _undoService;
        private const string BorderStylePropertyName = "BorderStyle";

        #endregion

        /// <summary>
        /// Placeholder object with a single blank-named property, put into the grid when nothing is
        /// selected on .NET Core 3.0.
        /// </summary>
        private class FakeObj
        {
            [DisplayName("")]
            public string Nothing { get; }
        }

        /// <summary>
        /// Resolved lazily from the host on first use. If the host returns null, the lookup is
        /// repeated on every access.
        /// </summary>
        private UndoService UndoService => _undoService ?? (_undoService = _host.GetService<UndoService>());

        internal SelectionService(IDesignerHost host)
        {
            _host = host;
            _selectionsByComponent = new Hashtable();
            _selectionChanged = false;
            _batchMode = true;
            AttachEvents();
            // When created inside an open transaction, batch mode is re-asserted through the same
            // handler that TransactionOpened uses.
            if (host.InTransaction)
            {
                DesignerHost_TransactionOpened(host, EventArgs.Empty);
            }
        }

        private void AttachEvents()
        {
            if (UndoService != null)
            {
                UndoService.Undoing += UndoService_Undoing;
                UndoService.Undone += UndoService_Undone;
            }
            var changeService = _host.GetService<IComponentChangeService>();
            if (changeService != null)
            {
                changeService.ComponentAdded += DesignerHost_ComponentAdd;
                changeService.ComponentRemoved += DesignerHost_ComponentRemove;
                changeService.ComponentChanged += DesignerHost_ComponentChanged;
            }
            _host.TransactionOpened += DesignerHost_TransactionOpened;
            _host.TransactionClosed += DesignerHost_TransactionClosed;
            _host.LoadComplete += DesignerHost_LoadComplete;
        }

        object ISelectionService.PrimarySelection
        {
            get
            {
                // With no primary set, the first hashtable entry is promoted and marked primary.
                // The getter returns null when nothing is selected.
                if (_primarySelection == null)
                {
                    if (_selectionsByComponent.Cast<DictionaryEntry>().FirstOrDefault().Value is SelectionItem sel)
                    {
                        _primarySelection = sel;
                        _primarySelection.SetPrimary(true);
                    }
                }
                return _primarySelection?.Component;
            }
        }

        int ISelectionService.SelectionCount => _selectionsByComponent.Count;

        public event EventHandler SelectionChanged;
        public event EventHandler SelectionChanging;

        bool ISelectionService.GetComponentSelected(object component)
        {
            // A Hashtable indexer throws on a null key and returns null for a missing one, so both
            // cases yield false instead of an exception.
            return (component != null) && (_selectionsByComponent[component] != null);
        }

        ICollection ISelectionService.GetSelectedComponents()
        {
            // Snapshots the items so the returned array holds components rather than
            // SelectionItems and is unaffected by later selection changes.
            var objs = new object[_selectionsByComponent.Values.Count];
            _selectionsByComponent.Values.CopyTo(objs, 0);
            var os = new object[objs.Length];
            for (var i = 0; i < objs.Length; i++)
            {
                os[i] = ((SelectionItem)objs[i]).Component;
            }
            return os;
        }

        void ISelectionService.SetSelectedComponents(ICollection components)
        {
            ((ISelectionService)this).SetSelectedComponents(components, SelectionTypes.Auto);
        }

        /// <summary>
        /// Example: with Auto or Click and Ctrl or Shift held, passing a single component without
        /// the MouseUp flag toggles it. Ctrl+click on an already-selected A removes A, on an
        /// unselected B adds B, and other selections stay.
        /// </summary>
        void ISelectionService.SetSelectedComponents(ICollection componentsCollection, SelectionTypes selectionType)
        {
            var mergeSel = false;
            var ctrlPressed = false;
            var changed = false;

            componentsCollection = componentsCollection ?? new Component[0];
            var components = componentsCollection.Cast<object>();

            if ((selectionType & SelectionTypes.Auto) == (SelectionTypes.Auto) ||
                (selectionType & SelectionTypes.Click) == (SelectionTypes.Click))
            {
                // ctrlPressed is read regardless of count. With Ctrl held and two components
                // passed, mergeSel is false but the removal step is skipped, so the new components
                // are added to the existing set without toggling.
                ctrlPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                mergeSel = ((Control.ModifierKeys & Keys.Control) != 0 || (Control.ModifierKeys & Keys.Shift) != 0) &&
                           componentsCollection.Count == 1 && !((selectionType & SelectionTypes.MouseUp) == SelectionTypes.MouseUp);
            }

            var isMousecClicked =
                (selectionType & SelectionTypes.Click) == SelectionTypes.Click ||
                (selectionType & SelectionTypes.MouseDown) == SelectionTypes.MouseDown;
            // Without modifiers, clicking a single component that is already selected only moves
            // the primary selection to it and keeps the rest. Any other call replaces the set.
            if (!mergeSel && !ctrlPressed)
            {
                var component = components.FirstOrDefault();
                if (isMousecClicked && 1 == componentsCollection.Count && ((ISelectionService)this).GetComponentSelected(component))
                {
                    // make primary selection
                    var primarySelection = _primarySelection;
                    SetPrimarySelection(_selectionsByComponent[component] as SelectionItem);
                    if (!ReferenceEquals(primarySelection, _primarySelection))
                    {
                        changed = true;
                    }
                }
                else
                {
                    // Remove unselected components from existing collection
                    foreach (var sel in _selectionsByComponent.Values.Cast<SelectionService.SelectionItem>().Where(item => components.All(c => c != item.Component)).ToList())
                    {
                        RemoveSelection(sel);
                        changed = true;
                    }
                }
            }
            // now add new selection components
            foreach (var o in components.Where(o => o != null))
            {
                if (!(_selectionsByComponent[o] is SelectionService.SelectionItem sel))
                {
                    sel = new SelectionService.SelectionItem(this, o);
                    AddSelection(sel);
                    changed = true;
                }
                else if (mergeSel)
                {
                    RemoveSelection(sel);
                    changed = true;
                }
            }

            // In batch mode OnSelectionChanged only marks the change as pending.
            if (changed)
            {
                OnSelectionChanged();
            }

            if (changed)
            {
                // The designer service below is notified immediately, even in batch mode.
                var service = _host.GetService<IARDesignerService>();
                service?.OnSelectionChanged();
            }

            // If the previous primary item was removed, its Dispose cleared _primarySelection, so
            // this read picks a new primary from the remaining items.
            var temp = ((ISelectionService)this).PrimarySelection; // This will refresh _primarySelection.
        }

        private void AddSelection(SelectionItem sel)
        {
            _selectionsByComponent[sel.Component] = sel;
        }

        private void DesignerHost_LoadComplete(object sender, EventArgs e)
        {
            _batchMode = false;
            FlushSelectionChanges();
        }

        private void DesignerHost_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            // With nested transactions the host still reports InTransaction, so batch mode stays
            // on and the flush returns early until the outermost transaction closes.
            _batchMode = _host.InTransaction;
            FlushSelectionChanges();
        }

        private void DesignerHost_TransactionOpened(object sender, EventArgs e)
        {
            _batchMode = true;
        }

        private void UndoService_Undone(object sender, EventArgs e)
        {
            _batchMode = false;
            FlushSelectionChanges();
        }

        private void UndoService_Undoing(object sender, EventArgs e)
        {
            _batchMode = true;
        }

        private void DesignerHost_ComponentAdd(object sender, ComponentEventArgs ce)
        {
            OnSelectionContentsChanged(false);
        }

        private static object GetChangedComponent(ComponentChangedEventArgs e)
        {
            // A change reported on a style designer is mapped to the report component it styles,
            // so the selection lookup finds the selected item.
            return e.Component is StyleDesigner styleDesigner && styleDesigner.ReportComponent != null
                ? styleDesigner.ReportComponent
                : e.Component;
        }

        private static bool IsComponentChanged(object oldValue, object newValue)
        {
            // A null on either side counts as not changed. The caller passes the result as
            // suppressGridUpdate, so a null value leads to the grid being rebuilt.
            if (oldValue == null || newValue == null)
            {
                return false;
            }

            return !oldValue.Equals(newValue);
        }

        private void DesignerHost_ComponentChanged(object sender, ComponentChangedEventArgs ce)
        {
            var changedComponent = GetChangedComponent(ce);
            var propertyGrid = _host.GetService<PropertyGrid>();
            if (propertyGrid == null)
            {
                return;
            }

            // During a set made through the grid itself, the grid is not touched here; only the
            // refresh flag is recorded, overwriting its previous value.
            if (((IComPropertyBrowser)propertyGrid).InPropertySet)
            {
                var ctrl = propertyGrid.ActiveControl;
                _refreshAfterSmartPanel = ctrl != null && ctrl.GetType().Name == "DropDownButton"
                                          || UndoService != null && UndoService.UndoInProgress;
            }
            else if (_selectionsByComponent[changedComponent] != null && ce.OldValue != ce.NewValue)
            {
                // Example: OldValue "A" and NewValue "B" give true, so the pending flags are
                // cleared but the grid is not reassigned. OldValue null and NewValue "B" give
                // false, so the grid is rebuilt.
                OnSelectionContentsChanged(IsComponentChanged(ce.OldValue, ce.NewValue));
            }
            else if (ce.OldValue != ce.NewValue)
            {
                propertyGrid.Refresh();
            }

            // A style sheet change refreshes the grid when the primary selection is a report item
            // whose style name differs from the default.
            if (ce.Component is StyleSheetDesigner && _primarySelection?.Component is ReportItem report
                && report.Style.StyleName != Style.DefaultStyle.StyleName)
            {
                propertyGrid.Refresh();
            }
        }

        private void DesignerHost_ComponentRemove(object sender, ComponentEventArgs ce)
        {
            // Removing an unselected component only refreshes the grid contents.
            if (!(_selectionsByComponent[ce.Component] is SelectionItem sel))
            {
                OnSelectionContentsChanged(false);
                return;
            }

            RemoveSelection(sel);
            OnSelectionChanged();
        }

        /// <summary>
        /// Order matters. The service is unregistered and events are detached first, then pending
        /// transaction state is closed, then items are disposed, which clears the primary, and
        /// finally the table is cleared.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            ((IServiceContainer)_host).RemoveService(typeof(ISelectionService));
            DetachEvents();

            if (_host.InTransaction)
            {
                DesignerHost_TransactionClosed(_host, new DesignerTransactionCloseEventArgs(true));
            }

            var selItems = new SelectionItem[_selectionsByComponent.Values.Count];
            _selectionsByComponent.Values.CopyTo(selItems, 0);
            foreach (var item in selItems)
            {
                item.Dispose();
            }
            _selectionsByComponent.Clear();

            _primarySelection = null;
            _host = null;

            _disposed = true;
        }

        private void DetachEvents()
        {
            _host.TransactionOpened -= DesignerHost_TransactionOpened;
            _host.TransactionClosed -= DesignerHost_TransactionClosed;
            _host.LoadComplete -= DesignerHost_LoadComplete;

            var changeService = _host.GetService<IComponentChangeService>();
            if (changeService != null)
            {
                changeService.ComponentAdded -= DesignerHost_ComponentAdd;
                changeService.ComponentRemoved -= DesignerHost_ComponentRemove;
                changeService.ComponentChanged -= DesignerHost_ComponentChanged;
            }

            if (UndoService == null)
                return;
            UndoService.Undoing -= UndoService_Undoing;
            UndoService.Undone -= UndoService_Undone;
        }

        private void FlushSelectionChanges()
        {
            // Nothing is replayed while still batching, so the pending flags survive until a later
            // flush.
            if (_batchMode)
            {
                return;
            }
            if (_selectionChanged)
            {
                // OnSelectionChanged itself calls OnSelectionContentsChanged, which clears the
                // contents flags, so the next check only fires when the selection itself did not
                // change.
                OnSelectionChanged();
            }
            if (_selectionContentsChanged
                || _refreshAfterSmartPanel)
            {
                OnSelectionContentsChanged(false);
            }
        }

        /// <summary>
        /// Each handler call is wrapped separately. An exception from one subscriber of a multicast
        /// event still stops later subscribers of that same event.
        /// </summary>
        internal void OnSelectionChanged()
        {
            if (_batchMode)
            {
                _selectionChanged = true;
                return;
            }
            _selectionChanged = false;
            if (SelectionChanging != null)
            {
                try
                {
                    SelectionChanging(this, EventArgs.Empty);
                }
                catch (Exception)
                {
                    // suppress exceptions during events
                }
            }
            if (SelectionChanged != null)
            {
                try
                {
                    SelectionChanged(this, EventArgs.Empty);
                }
                catch (Exception)
                {
                    // suppress exceptions during events
                }
            }
            OnSelectionContentsChanged(false);
        }

        /// <summary>
        /// Evaluated once, when the type is initialized.
        /// </summary>
        private static bool IsNetcore30 = GetNetCoreVersion() == "3.0.0";

        private void OnSelectionContentsChanged(bool suppressGridUpdate)
        {
            // Deferred refreshes keep only a flag, so the later flush always runs with
            // suppressGridUpdate false.
            if (_batchMode)
            {
                _selectionContentsChanged = true;
                return;
            }
            _selectionContentsChanged = false;
            _refreshAfterSmartPanel = false;

            var grid = _host.GetService<PropertyGrid>();
            if (grid == null)
            {
                return;
            }

            if (suppressGridUpdate)
            {
                return;
            }

            try
            {
                if (grid.SelectedObject is StyleTypedDesigner styleTyped)
                {
                    // Reassigning the same objects forces the grid to rebuild its rows for the
                    // style-typed designer.
                    grid.SelectedObjects = grid.SelectedObjects;
                }
                else
                {
                    var components = ((ISelectionService)this).GetSelectedComponents();
                    var selections = new object[components.Count];
                    components.CopyTo(selections, 0);

                    // Returning here also skips grid.Update.
                    if (selections.Length == 1 && UnselectableTypes.Contains(selections[0].GetType()))
                        return;

                    if (selections.Length == 0 && IsNetcore30)
                    {
                        // There is a know issue with the netcore 3.0 that can crash the app when attempting to open a new
                        // Report designer windows. We can work around this issue by keeping the selected object to a single object
                        // when no object is selected(which would mean selecting an fake (hidden) object)
                        grid.SelectedObjects = new[] {new FakeObj()};
                        // and remove the fake selected object as soon as possible
                        RemoveFakeObject(grid);
                    }
                    else
                    {
                        grid.SelectedObjects = selections;
                    }
                }

                if (_suppressUpdate)
                {
                    return;
                }
                grid.Update();
            }
            catch (Exception)
            {
                // suppress any exceptions updating UI
            }
        }

        /// <summary>
        /// The one-millisecond delay lets the current grid assignment finish first. The fake object
        /// is cleared only if it is still selected, so a real selection made meanwhile is kept.
        /// </summary>
        private static async Task RemoveFakeObject(PropertyGrid grid)
        {
            await Task.Delay(1);
            if (grid.SelectedObject is FakeObj)
            {
                grid.SelectedObjects = new object[0]{};
            }
        }
        
        private static string GetNetCoreVersion()
        {
            // Example: CodeBase segments ending
            // "shared/Microsoft.NETCore.App/3.0.0/System.Private.CoreLib.dll" give the segment
            // after "Microsoft.NETCore.App", which is "3.0.0".
            string[] assemblyPath = typeof(System.Runtime.GCSettings).Assembly.CodeBase.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            int netCoreAppIndex = Array.IndexOf(assemblyPath, "Microsoft.NETCore.App");
            // The index must be past the first segment, which also rejects -1 when the segment is
            // absent. At least two segments must follow it, the version and the file. Otherwise
            // the result is null.
            if (netCoreAppIndex > 0 && netCoreAppIndex < assemblyPath.Length - 2)
                return assemblyPath[netCoreAppIndex + 1];
            return null;
        }

        private static Type GetBorderStyleBaseType(IComponent component)
        {
            if (component == null)
            {
                return null;
            }
            // Returns null when the component is null or has no shadowed BorderStyle property.
            // First throws if that property lacks an ExpressionBaseTypeAttribute.
            var borderStyleProperty =
                TypeDescriptor.GetProperties(component).OfType<ShadowProperty>()
                    .FirstOrDefault(p => p.Name == BorderStylePropertyName);

            return borderStyleProperty?.Attributes.OfType<ExpressionBaseTypeAttribute>().First().BaseType;
        }

        private void RemoveSelection(SelectionItem s)
        {
            // The entry is removed before Dispose. Dispose clears _primarySelection only when this
            // item was primary.
            _selectionsByComponent.Remove(s.Component);
            s.Dispose();
        }

        private void SetPrimarySelection(SelectionItem sel)
        {
            // Passing the current primary again only re-marks it primary. Passing null unmarks the
            // old primary and leaves none.
            if (!ReferenceEquals(sel, _primarySelection))
            {
                // unselect current primary
                _primarySelection?.SetPrimary(false);

                _primarySelection = sel;
            }
            _primarySelection?.SetPrimary(true);
        }

        /// <summary>
        /// Pairs a selected component with its primary flag, and holds a back reference so disposal
        /// can clear the service's primary selection.
        /// </summary>
        private class SelectionItem
        {
            private readonly object _component;
            private readonly SelectionService _selectionMgr;
            private bool _isPrimary;

            internal SelectionItem(SelectionService selectionMgr, object component)
            {
                _component = component;
                _selectionMgr = selectionMgr;
            }

            public object Component => _component;

            public void SetPrimary(bool value)
            {
                if (_isPrimary != value)
                {
                    _isPrimary = value;
                }
            }

            /// <summary>
            /// Called from RemoveSelection and from the service's Dispose; the item holds no other
            /// resources.
            /// </summary>
            internal void Dispose()
            {
                if (_isPrimary)
                {
                    _selectionMgr.SetPrimarySelection(null);
                }
            }
        }
    }
}
