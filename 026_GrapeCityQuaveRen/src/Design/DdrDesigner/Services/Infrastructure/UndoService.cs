/*
 * Records designer edits as undo units and replays them. Opening a designer-host transaction
 * creates a TransactedActions collector. Component change, add and remove notifications from the
 * core notification service are filtered by IsUndoable and stored as ITransactedChange entries on
 * the innermost open collector. When a transaction closes, its entries either merge into the
 * enclosing collector or, at the outermost level, become one TransactionUndoUnit on the UndoStack;
 * a cancelled transaction is rolled back instead. UndoStack keeps undo and redo units in one list,
 * and a reentrant counter marks undo in progress so nothing is recorded while units replay.
 * Initialize must run before anything else, since it creates the stack and hooks the services.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using Dbg = System.Diagnostics.Debug;
using System.IO;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DesignerHost;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    /// <summary>
    /// Owns the single undo/redo list and the stack of open transaction collectors. Enabled is
    /// switched off while a transaction is open, so only the transaction's own unit reaches the
    /// list.
    /// </summary>
    public sealed class UndoService : IDisposable
    {
        #region UndoUnitBase
        /// <summary>
        /// Base class for object that participates in undo/redo operations.
        /// </summary>
        public abstract class UndoUnit
        {
            /// <summary>
            /// Set to true by the constructor and never written again; IsEmpty is virtual, so a
            /// derived unit can report something else.
            /// </summary>
            private readonly bool _isEmpty;
            private readonly string _name;
            /// <summary>
            /// Owning service; the unit uses it for the undo-in-progress counter and for the
            /// service provider.
            /// </summary>
            private readonly UndoService _undoService;

            /// <summary>
            /// Base constructor for an undo unit.
            /// </summary>
            /// <param name="undoService">Associated undo service.</param>
            /// <param name="name">Name of the undoable operation.</param>
            protected UndoUnit(UndoService undoService, string name)
            {
                if (undoService == null)
                    new ArgumentNullException("undoService");
                _undoService = undoService;
                _name = name;
                _isEmpty = true;
            }

            /// <summary>
            /// Indicates whether this unit has any undoable source.
            /// </summary>
            public virtual bool IsEmpty
            {
                get { return _isEmpty; }
            }

            /// <summary>
            /// The name of this undo unit, currently used only for diagnostics.
            /// </summary>
            public string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// Abstract property gets overridden by derived class to return a meaningful 
            /// display name for that class. This is intended for displaying the undo or 
            /// redo stack to the user.
            /// </summary> 
            public abstract string DisplayName { get; }

            /// <summary>
            /// The undo service for this unit.
            /// </summary>
            protected UndoService UndoService
            {
                get { return _undoService; }
            }

            /// <summary>
            /// Called when this unit is removed from the undo stack, so that it can
            /// release any references it holds.
            /// </summary>
            public virtual void Close() { }

            /// <summary>
            /// Called whenever a new component has just been added. The argument
            /// includes a pointer to the new component.
            /// </summary>
            public virtual void ComponentAdded(ComponentEventArgs e) { }

            /// <summary>
            /// Called whenever a new component is about to be added.
            /// </summary>
            public virtual void ComponentAdding(ComponentEventArgs e) { }

            /// <summary>
            /// Called whenever a value of the existing component changes. The 
            /// argument specifies the component and the old and new values.
            /// </summary>
            public virtual void ComponentChanged(ComponentChangedEventArgs e) { }

            /// <summary>
            /// Called whenever a value of the existing component is about to change.
            /// </summary>
            public virtual void ComponentChanging(ComponentChangingEventArgs e) { }

            /// <summary>
            /// Called whenever a component has just been removed. The argument
            /// includes a pointer to the removed component.
            /// </summary>
            public virtual void ComponentRemoved(ComponentEventArgs e) { }

            /// <summary>
            /// Called whenever a component is about to be removed.
            /// </summary>
            public virtual void ComponentRemoving(ComponentEventArgs e) { }

            /// <summary>
            /// Called whenever a name of an existing component has changed. The 
            /// argument specifies the new name.
            /// </summary>
            public virtual void ComponentRename(ComponentRenameEventArgs e) { }

            /// <summary>
            /// Protected implementation of Undo.Derived classes should implement their
            /// undo logic here.
            /// </summary>
            protected abstract void UndoCore();

            /// <summary>
            /// Gets a service from the service provider of the undo service.
            /// </summary>
            protected object GetService(Type serviceType)
            {
                // Resolves through the provider passed to Initialize, so this works only after the
                // owning service has been initialized.
                return _undoService._serviceProvider.GetService(serviceType);
            }

            public override string ToString()
            {
                // Uses Name, the same value UndoStack.Add checks when it skips units named "Code".
                return Name;
            }

            /// <summary>
            /// Main entry point for the undo process.
            /// </summary>
            public void Undo()
            {
                // Raising the counter first makes UndoInProgress true during UndoCore, so
                // AddUndoUnit and the change handlers ignore the edits the unit makes itself
                // instead of recording them as new undo steps.
                _undoService.OnUndoing(EventArgs.Empty);
                try
                {
                    UndoCore();
                }
                finally
                {
                    // In finally so the counter falls back even if UndoCore throws; without this
                    // UndoInProgress would stay true and recording would stop for good.
                    _undoService.OnUndone(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region TransactedActions
        /// <summary>
        /// Collects the changes made during one open transaction. Collectors nest: the service
        /// keeps the enclosing ones on transactedActionsStack. On commit an inner collector hands
        /// its entries to the one below it, and only the outermost collector produces an undo unit.
        /// </summary>
        private sealed class TransactedActions
        {
            private readonly UndoService _undoService;
            /// <summary>
            /// Undo count (units from Position to the end of the list) when the collector was
            /// created. Cancel undoes and discards units until the count is back to this value.
            /// Example: 7 units with Position 2 saves 5.
            /// </summary>
            private readonly int _undoStackSize;

            public TransactedActions(UndoService undoService, string hostTransactionDescription)
            {
                _undoService = undoService;
                TransactionDescription = hostTransactionDescription;
                _undoStackSize = undoService.undoStack.Count - undoService.undoStack.Position;
            }

            public string TransactionDescription { get; private set; }
            /// <summary>
            /// Set through InvertedTransaction; when true, the committed TransactionUndoUnit is
            /// inverted before it is stored.
            /// </summary>
            internal bool Inverted { get; set; }
            /// <summary>
            /// Kept in arrival order; Cancel rolls the entries back from last to first.
            /// </summary>
            internal readonly List<ITransactedChange> _changes = new List<ITransactedChange>();

            /// <summary>
            /// Used for prebuilt changes and for merging a child collector on commit. Unlike the
            /// other overload it does no scope filtering, so the caller decides what belongs.
            /// </summary>
            public void Add(ITransactedChange change)
            {
                if (change == null)
                {
                    throw new ArgumentNullException("change");
                }
                _changes.Add(change);
            }

            /// <summary>
            /// Turns a component notification into a change entry. An item already covered by a
            /// whole-component entry that contains it is ignored, because restoring that component
            /// restores the item too.
            /// </summary>
            public void Add(ReportComponent item, PropertyDescriptor propertyDescriptor, object oldValue, object newValue, TransactionEvent transaction)
            {
                if (item == null || ItemIsInTransactionScope(item))
                    return;

                // A multi-level update snapshots the whole item, so earlier entries for the same
                // component become redundant and are replaced. Nothing else is added for this
                // event kind.
                if (transaction == TransactionEvent.MultiLevelUpdate)
                {
                    ReplaceAllEntries(new TransactedComponentChange(_undoService, item as ReportItem));
                }

                if (transaction == TransactionEvent.PropertyChange)
                {
                    _changes.Add(new TransactedPropertyChange(_undoService, item, propertyDescriptor, oldValue, newValue));
                }
                else if (transaction == TransactionEvent.Add || transaction == TransactionEvent.Delete)
                {
                    // An added item brings its whole subtree, so entries recorded for components
                    // inside it are dropped first. A delete keeps the earlier entries.
                    if (transaction == TransactionEvent.Add)
                    {
                        RemoveContainedItems(item);
                    }
                    _changes.Add(new TransactedAddRemoveComponentChange(_undoService, item as ReportItem, transaction == TransactionEvent.Add));
                }
            }

            public void Commit()
            {
                // Nested case: this collector's entries go to the enclosing one unchanged and no
                // unit is created, so a whole nested sequence ends up as one undo step. Outermost
                // case: each change is told it is complete and, if there were any, all are wrapped
                // in one TransactionUndoUnit.
                if (_undoService.transactedActionsStack.Count > 0)
                {
                    TransactedActions parentActions = (TransactedActions)_undoService.transactedActionsStack.Peek();
                    foreach (ITransactedChange change in _changes)
                    {
                        parentActions.Add(change);
                    }
                }
                else
                {
                    foreach (ITransactedChange change in _changes)
                        change.OnChangeComplete();

                    if (_changes.Count > 0)
                    {
                        // Enabled was switched off when the transaction opened, so AddUndoUnit
                        // would drop the unit. Enabled is forced on for this call and the previous
                        // value is restored in finally.
                        bool enabled = _undoService.Enabled;
                        _undoService.Enabled = true;
                        try
                        {
                            // Create the transaction undo unit
                            var transactionUndoUnit = new TransactionUndoUnit(_undoService, TransactionDescription, _changes);
                            if (Inverted) transactionUndoUnit.Invert();
                            _undoService.AddUndoUnit(transactionUndoUnit);
                        }
                        finally
                        {
                            _undoService.Enabled = enabled;
                        }
                    }
                }
            }

            /// <summary>
            /// Rolls back an aborted transaction in two steps. First, any undo units pushed onto
            /// the list since the transaction opened are undone and thrown away, newest first. Then
            /// the collected changes are rolled back in reverse order and disposed. The whole run
            /// counts as one undo for the Undoing and Undone events and for UndoInProgress.
            /// </summary>
            public void Cancel()
            {
                _undoService.OnUndoing(EventArgs.Empty);
                var selectionService = _undoService.DesignerHost.GetService(typeof(ISelectionService)) as SelectionService;
                try
                {
                    // Current is list[Position], the newest undoable unit. Discard removes it at
                    // Position without moving Position, so the next pass sees the next older unit.
                    // Example: with a saved size of 5 and a count of 7 at Position 2, two units
                    // are undone.
                    while (_undoService.undoStack.Count - _undoService.undoStack.Position > _undoStackSize)
                    {
                        UndoUnit unit = _undoService.undoStack.Current;
                        unit.Undo();
                        _undoService.undoStack.Discard(unit);
                    }

                    // Last to first, so each change is reverted against the state the later
                    // changes left behind.
                    for (int i = _changes.Count - 1; i >= 0; i--)
                    {
                        ITransactedChange change = _changes[i];
                        change.OnChangeRollback();
                        change.Dispose();
                    }
                }
                finally
                {
                    _undoService.OnUndone(EventArgs.Empty);
                    // Clears the selection service's suppress flag whatever set it; this happens
                    // only when the service is the concrete SelectionService.
                    if (selectionService != null)
                        selectionService._suppressUpdate = false;
                }

                // Emptied so a later Commit or Cancel on this collector has nothing to replay.
                _changes.Clear();
            }

            /// <summary>
            /// Walks up the Parent chain starting at the item's parent, so an item never counts as
            /// its own container.
            /// </summary>
            private static bool IsInContainer(IReportComponentContainer container, ReportComponent item)
            {
                if (container == null || item == null) return false;
                IReportComponentContainer parent = item.Parent;
                while (parent != null)
                {
                    if (parent == container) return true;
                    parent = parent.Parent;
                }
                return false;
            }

            /// <summary>
            /// Containment is checked two ways: through the model's Parent chain, then through the
            /// designers, where Utils.IsParentOf decides for the designer of component and the
            /// designer of item. A null argument or a missing ReportComponentDesigner gives false.
            /// </summary>
            private bool IsItemContained(ReportComponent item, IComponent component)
            {
                if (component == null || item == null) return false;
                if (IsInContainer(component as IReportComponentContainer, item)) return true;
                var c1 = _undoService.host.GetDesigner(component) as ReportComponentDesigner;
                var c2 = _undoService.host.GetDesigner(item) as ReportComponentDesigner;
                if (c1 == null || c2 == null) return false;
                return Utils.IsParentOf(c1, c2);
            }

            /// <summary>
            /// Only TransactedChange entries flagged CompleteComponent cover a whole component; no
            /// other entry puts an item out of scope.
            /// </summary>
            private bool ItemIsInTransactionScope(ReportComponent item)
            {
                if (item == null) return false;

                return _changes.OfType<TransactedChange>().Any(change =>
                    change.CompleteComponent && IsItemContained(item, change.Component));
            }

            /// <summary>
            /// Note the argument order: each existing entry's component is tested for lying inside
            /// the newly added item. The index steps back after RemoveAt so the entry that slides
            /// into the freed slot is not skipped.
            /// </summary>
            private void RemoveContainedItems(ReportComponent item)
            {
                for (int i = 0; i < _changes.Count; i++)
                {
                    var tc = _changes[i] as TransactedChange;
                    if (tc != null)
                    {
                        if (IsItemContained(tc.Component as ReportComponent, item))
                        {
                            _changes.RemoveAt(i--);
                        }
                    }
                }
            }

            /// <summary>
            /// Matches entries by reference on Component, then appends the new change at the end,
            /// so its position reflects the latest edit.
            /// </summary>
            private void ReplaceAllEntries(TransactedChange change)
            {
                for (int i = 0; i < _changes.Count; i++)
                {
                    var tc = _changes[i] as TransactedChange;

                    if (tc != null && tc.Component == change.Component)
                    {
                        _changes.RemoveAt(i--);
                    }
                }
                _changes.Add(change);
            }
        }
        #endregion

        #region UndoStack
        /// <summary>
        /// Holds both undo and redo units in one list, newest at index 0. Units before Position
        /// form the redo list and units from Position on form the undo list; undo moves Position up
        /// one and redo moves it down one. Example: five units with Position 2 give redo units at 0
        /// and 1 and undo units at 2, 3 and 4.
        /// </summary>
        sealed class UndoStack : IEnumerable
        {
            private readonly UndoService undoService;
            private readonly ArrayList list;
            /// <summary>
            /// Ranges from 0 to Count: Count means nothing is left to undo, and 0 means nothing can
            /// be redone.
            /// </summary>
            private int position;

            public UndoStack(UndoService undoService)
            {
                if (undoService == null)
                    throw new ArgumentNullException("undoService");
                this.undoService = undoService;
                this.list = new ArrayList();
                this.position = 0;
            }

            /// <summary>
            /// Enumerates the raw list newest first, redo and undo units alike; the service uses it
            /// to pass component notifications to every stored unit.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return this.list.GetEnumerator();
            }

            public UndoUnit this[int index]
            {
                get { return this.list[index] as UndoUnit; }
            }

            public bool Contains(UndoUnit unit)
            {
                return this.list.Contains(unit);
            }

            public int Position
            {
                get { return this.position; }

                set
                {
                    // Count itself is allowed, being the state after every unit has been undone.
                    if ((value < 0) || (value > list.Count))
                        throw new ArgumentOutOfRangeException("value", ("Invalid stack position."));
                    this.position = value;
                }
            }

            public int Count
            {
                get { return this.list.Count; }
            }

            public UndoUnit Current
            {
                get
                {
                    // Null when Position equals Count, that is, when there is nothing to undo.
                    if ((position < 0) || (position >= list.Count))
                    {
                        return null;
                    }
                    return list[position] as UndoUnit;
                }
            }

            /// <summary>
            /// Pushing a new unit drops all redo units first, so a new edit after an undo makes
            /// those redo steps unreachable.
            /// </summary>
            public void Add(UndoUnit unit)
            {
                // A unit named exactly "Code" never enters the list and raises no UndoListChanged.
                if (unit.Name == "Code")
                {
                    return; //skip changed code units
                }

                // ClearStack(0) closes and removes indices Position-1 down to 0 and sets Position
                // to 0. Example: at Position 2, units 1 and 0 go, then the new unit is inserted at
                // index 0 as the next undo.
                ClearStack(0);
                this.list.Insert(0, unit);
                undoService.OnUndoListChanged(EventArgs.Empty);
            }

            public void Discard(UndoUnit unit)
            {
                // Finds the unit wherever it sits in the list; a unit that is not in the list is
                // traced and the call does nothing else.
                int i = this.list.IndexOf(unit);

                if (i < 0)
                {
                    Trace.TraceError("Invalid UndoUnit, ignoring call to Discard");
                    return;
                }

                unit.Close();
                this.list.RemoveAt(i);

                // Removing a unit before Position shifts the later units down one slot, so
                // Position follows them and never drops below 0. With Position 3, discarding index
                // 1 gives Position 2.
                if (this.position > i)
                {
                    this.position = Math.Max(0, this.position - 1);
                }
                undoService.OnUndoListChanged(EventArgs.Empty);
            }

            // Removes all units from the undo and redo lists
            public void ClearAll()
            {
                // Each unit is closed before the list is emptied so it can release its references;
                // Position returns to 0.
                foreach (UndoUnit unit in this.list)
                {
                    unit.Close();
                }

                this.list.Clear();
                this.position = 0;
                undoService.OnUndoListChanged(EventArgs.Empty);
            }

            // Removes all units starting from position down (inclusive) through
            // the end of the stack.
            private void ClearStack(int newPosition)
            {
                // Counts down so RemoveAt never shifts an index still to be visited.
                for (int i = position - 1; i >= newPosition; i--)
                {
                    (list[i] as UndoUnit).Close();
                    list.RemoveAt(i);
                }

                position = newPosition;
            }
        }
        #endregion

        #region Undo service
        /// <summary>
        /// Turned off while a transaction is open, so direct AddUndoUnit calls are ignored until
        /// the transaction's own unit is stored.
        /// </summary>
        private bool enabled;
        /// <summary>
        /// A nesting counter rather than a flag: a unit undone inside Cancel raises it again, and
        /// only the outermost pair fires Undoing and Undone.
        /// </summary>
        private int _undoInProgress;
        private bool isDisposed;
        private IServiceProvider _serviceProvider;
        private IDesignerHost host;
        /// <summary>
        /// Kind of change handed to TransactedActions.Add; the handlers in this class never pass
        /// None.
        /// </summary>
        private enum TransactionEvent
        {
            None,
            PropertyChange,
            Add,
            Delete,
            MultiLevelUpdate
        }
        private CoreTransactionService coreTransactionService;
        private CoreNotificationService notificationService;
        /// <summary>
        /// Fixed path prefixes for GetNameForComponent and the related helpers; item paths under
        /// the body or a page section start with one of these.
        /// </summary>
        private const string rootComponentName = ".report";
        private const string bodyName = ".report.body";
        private const string headerName = ".report.header";
        private const string footerName = ".report.footer";
        /// <summary>
        /// Innermost open transaction collector, or null when no transaction is open; enclosing
        /// collectors wait on transactedActionsStack.
        /// </summary>
        private TransactedActions currentTransactedActions;
        readonly Stack transactedActionsStack = new Stack();
        private UndoStack undoStack;

        public UndoService()
        {
        }

        /// <summary>
        /// Initializes the UndoService. This must be called when the service allocated.
        /// </summary>
        /// <PARAM name="serviceProvider">Service provider used to get services from</PARAM>
        public void Initialize(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            // Each of the three services is optional; when one is missing, its events are simply
            // never recorded. The stack must exist before any handler fires, since every handler
            // enumerates it.
            _serviceProvider = serviceProvider;

            // Enable only, when we have a solid state for the host.
            enabled = true;

            // Create the undo and redo stacks
            this.undoStack = new UndoStack(this);

            // Hook component change events
            this.host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

            if (this.host != null)
            {
                // Designer-host transactions open and close the TransactedActions collectors.
                host.TransactionOpening += TransactionOpeningHandler;
                host.TransactionClosed += TransactionClosedHandler;
            }

            this.notificationService = serviceProvider.GetService(typeof(CoreNotificationService)) as CoreNotificationService;

            if (this.notificationService != null)
            {
                // Changing and Changed feed multi-level and property entries; Added and Removed
                // feed add and delete entries.
                this.notificationService.ComponentChanging += ComponentChangingHandler;
                this.notificationService.ComponentChanged += ComponentChangedHandler;
                this.notificationService.ComponentAdded += ComponentAddedHandler;
                this.notificationService.ComponentRemoved += ComponentRemovedHandler;
            }

            coreTransactionService = serviceProvider.GetService(typeof(CoreTransactionService)) as CoreTransactionService;
            if (coreTransactionService != null)
            {
                // Only the close event is hooked; a core close is matched by description against
                // the innermost collector.
                coreTransactionService.TransactionClosed += CoreTransactionClosedHandler;
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
        public bool UndoInProgress
        {
            get { return _undoInProgress > 0; }
        }

        public bool CanAddUndoUnit
        {
            // The same two checks AddUndoUnit applies before storing a unit.
            get { return !UndoInProgress && Enabled; }
        }

        /// <summary>
        /// Adds the given undo unit to the top of the undo stack. This
        /// will clear the redo stack. UndoUnits are not added when UndoInProgress
        /// is true, nor are they are added when the Enabled property is false.
        /// </summary>
        /// <param name="unit">Unit to be appended to the undo stack.</param>
        public void AddUndoUnit(UndoUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            if (!Enabled)
            {
                Trace.TraceWarning("UndoService is disabled, ignoring AddUndoUnit");
                return;
            }

            if (UndoInProgress)
            {
                Trace.TraceWarning("Undo is in progress, ignoring AddUndoUnit");
                return;
            }

            // UndoStack.Add then skips units named "Code" and clears the redo part before
            // inserting at index 0.
            undoStack.Add(unit);
        }

        /// <summary>
        /// This will remove a UndoUnit from the given stack. This method
        /// is used when a UndoUnit has taken it upon itself to read from its
        /// own ActiveUnit. In this case, the change being undone cannot be undone
        /// and this method is called to remove it.
        /// </summary>
        /// <param name="unit">Unit to be removed.</param>
        public void DiscardUndoUnit(UndoUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            // The unit being undone is list[Position], and Undo moves Position past it afterwards.
            // Removing it mid-undo would let that step skip the next unit, so only this one unit
            // is protected.
            if (UndoInProgress && unit == undoStack.Current)
            {
                Trace.TraceError("Undo is in progress, ignoring DiscardUndoUnit for the unit performing undo");
                return;
            }

            undoStack.Discard(unit);
        }

        /// <summary>
        /// Valid only while a transaction is open (HasTransactedActions); reads and writes the
        /// innermost collector.
        /// </summary>
        internal bool InvertedTransaction
        {
            get
            {
                return currentTransactedActions.Inverted;
            }
            set
            {
                currentTransactedActions.Inverted = value;
            }
        }

        internal bool HasTransactedActions
        {
            get
            {
                return currentTransactedActions != null;
            }
        }

        /// <summary>
        /// Boolean indicating whether the undo service has current redo state.
        /// </summary>
        internal bool CanRedo
        {
            get
            {
                if (!Enabled || UndoInProgress)
                {
                    return false;
                }

                return HasRedoList;
            }
        }

        /// <summary>
        /// Boolean indicating whether the undo service has current undo state.
        /// </summary>
        internal bool CanUndo
        {
            get
            {
                if (!Enabled || UndoInProgress)
                {
                    return false;
                }

                return HasUndoList;
            }
        }

        // Boolean indicating whether the undo list has units that 
        // can be undone.
        internal bool HasUndoList
        {
            get
            {
                // Position below Count means list[Position] exists and can be undone.
                return undoStack.Position < undoStack.Count;
            }
        }

        // Boolean indicating whether the redo list has units that 
        // can be redone.
        internal bool HasRedoList
        {
            get
            {
                return undoStack.Position > 0;
            }
        }

        /// <summary>
        /// Return an array of the names of units in the undo list. The
        /// first name in the list will be the next unit undo will act upon.
        /// </summary>
        internal string[] GetUndoListNames()
        {
            if (!HasUndoList)
            {
                return new string[0];
            }

            // Undo names run from list[Position], the next unit to undo, to the oldest unit at the
            // end. Example: Count 5 and Position 2 give three names, for indices 2, 3 and 4.
            string[] names = new string[undoStack.Count - undoStack.Position];

            for (int i = 0; i < names.Length; i++)
            {
                names[i] = undoStack[undoStack.Position + i].DisplayName;
            }

            return names;
        }

        /// <summary>
        /// Return an array of the names of units in the redo list. The
        /// first name in the list will be the next unit redo will act upon.
        /// </summary>
        internal string[] GetRedoListNames()
        {
            if (!HasRedoList)
            {
                return new string[0];
            }

            // Redo names start at index Position-1, the unit undone most recently, and go toward
            // index 0. Example: Position 3 fills names[0], names[1] and names[2] from indices 2, 1
            // and 0.
            string[] names = new string[undoStack.Position];

            for (int i = undoStack.Position - 1; i >= 0; i--)
            {
                names[undoStack.Position - i - 1] = undoStack[i].DisplayName;
            }

            return names;
        }

        /// <summary>
        /// Performs an undo operation if there is one available.
        /// </summary>
        internal void Undo()
        {
            // CanUndo also fails while the service is disabled, so during an open transaction Undo
            // only traces and returns.
            if (!CanUndo)
            {
                Trace.TraceError("Undexpected call to Undo");
                return;
            }

            // The unit runs first and Position moves past it afterwards, so it becomes the first
            // redo unit. Example: Position 2 undoes list[2] and leaves Position at 3.
            undoStack.Current.Undo();
            undoStack.Position = undoStack.Position + 1;
        }

        internal void Undo(int toPosition)
        {
            // toPosition works as a step count: one Undo per step, and steps past the end only
            // trace.
            for (int i = 0; i < toPosition; i++)
            {
                Undo();
            }
        }

        internal void Redo(int toPosition)
        {
            for (int i = 0; i < toPosition; i++)
            {
                Redo();
            }
        }

        /// <summary>
        /// Performs a redo operation if there is one available.
        /// </summary>
        internal void Redo()
        {
            if (!CanRedo)
            {
                Trace.TraceError("Undexpected call to Redo");
                return;
            }

            // There is no separate redo path: Position moves back onto the unit undone last and
            // Undo is called on it again, so bringing the change back depends on that unit's
            // UndoCore. Example: Position 3 becomes 2 and list[2] runs again.
            undoStack.Position = undoStack.Position - 1;
            undoStack.Current.Undo();
        }

        /// <summary>
        /// This event is fired when we are about to perform an undo or redo. 
        /// The UndoCount and RedoCount properties will have the count from 
        /// the next time either will be available.
        /// </summary>
        public event EventHandler Undoing;

        /// <summary>
        /// This event is fired after we have performed an undo or redo. 
        /// The UndoCount and RedoCount properties reflect the completed 
        /// operation.
        /// </summary>
        public event EventHandler Undone;

        /// <summary>
        /// This event is fired all changes to the undo/redo entries.
        /// </summary>
        public event EventHandler UndoListChanged;

        #region Event triggers
        void OnUndoing(EventArgs e)
        {
            _undoInProgress++;
            // Only the step from 0 to 1 fires Undoing, so nested undos, such as units undone
            // inside Cancel, produce a single event pair.
            if (_undoInProgress == 1)
            {
                EventHandler handler = Undoing;
                if (handler != null)
                    handler(this, e);
            }
        }

        void OnUndone(EventArgs e)
        {
            _undoInProgress--;
            // Undone fires only when the count is back to 0; a missing OnUndone call would leave
            // UndoInProgress true.
            if (_undoInProgress == 0)
            {
                EventHandler handler = Undone;
                if (handler != null)
                    handler(this, e);
            }
        }

        void OnUndoListChanged(EventArgs e)
        {
            // Raised by UndoStack on every add, discard and clear. The Position moves made by Undo
            // and Redo do not raise it.
            EventHandler handler = UndoListChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Cleans up UndoService.
        /// </summary>
        public void Dispose()
        {
            // A second call returns here without touching anything.
            if (isDisposed) return;

            if (host != null)
            {
                host.TransactionOpening -= TransactionOpeningHandler;
                host.TransactionClosed -= TransactionClosedHandler;
            }

            if (coreTransactionService != null)
            {
                coreTransactionService.TransactionClosed -= CoreTransactionClosedHandler;
            }

            if (notificationService != null)
            {
                notificationService.ComponentAdded -= ComponentAddedHandler;
                notificationService.ComponentRemoved -= ComponentRemovedHandler;
                notificationService.ComponentChanging -= ComponentChangingHandler;
                notificationService.ComponentChanged -= ComponentChangedHandler;
            }

            enabled = false;
            // Closes every unit and drops all event subscribers, so no listener is reached after
            // disposal.
            undoStack.ClearAll();
            Undoing = Undone = UndoListChanged = null;

            isDisposed = true;
        }

        internal IDesignerHost DesignerHost
        {
            get { return host; }
        }

        private void TransactionOpeningHandler(object sender, EventArgs e)
        {
            // Skipped during an undo, and when the service is disabled with no transaction open.
            // While a transaction is open, Enabled is false because of this handler, so the
            // currentTransactedActions check lets nested transactions still open their own
            // collectors.
            if (UndoInProgress || (!Enabled && currentTransactedActions == null))
                return;

            // A core transaction carries its own description; otherwise the host's current
            // description is used.
            var coreArgs = e as CoreTransactionOpenEventArgs;
            CreateTransactionUndoUnit(
                coreArgs == null ? host.TransactionDescription : coreArgs.TransactionDesctiption);
            // Keeps direct AddUndoUnit calls out until Commit stores the transaction's unit.
            Enabled = false;
        }

        private void CoreTransactionOpeningHandler(object sender, CoreTransactionOpenEventArgs e)
        {
            if (currentTransactedActions == null || currentTransactedActions.TransactionDescription != e.TransactionDesctiption)
            {
                TransactionOpeningHandler(this, e);
            }
        }
        private void TransactionClosedHandler(object sender, DesignerTransactionCloseEventArgs e)
        {
            if (UndoInProgress)
                return;

            // Commits or cancels the innermost collector and restores the enclosing one. Enabled
            // comes back on only when no collector remains, so closing an inner transaction keeps
            // recording blocked.
            CompleteTransactionUndoUnit(e.TransactionCommitted);
            Enabled = currentTransactedActions == null;
        }

        private void CoreTransactionClosedHandler(object sender, CoreTransactionCloseEventArgs e)
        {
            // Ignores a close whose description differs from the innermost collector's, so a core
            // close cannot finish a transaction it did not open. The args pass straight on as
            // DesignerTransactionCloseEventArgs, so TransactionCommitted decides between commit
            // and cancel.
            if (currentTransactedActions == null || currentTransactedActions.TransactionDescription != e.TransactionDesctiption)
            {
                return;
            }
            TransactionClosedHandler(this, e);
        }

        private void ComponentChangingHandler(object sender, ComponentChangingEventArgs e)
        {
            if (sender is IDesignerHost && (e == null || e.Member == null))
                return; // avoid overflow when serializing report

            // Every stored unit sees the event first, even during an undo; only after that is the
            // change recorded, and only into an open collector.
            foreach (UndoUnit unit in undoStack)
            {
                unit.ComponentChanging(e);
            }

            if (UndoInProgress || (currentTransactedActions == null))
                return;

            // A change with no Member means the whole item is about to change, so it is recorded
            // as a MultiLevelUpdate snapshot that replaces earlier entries for that item. Changes
            // to a single member are recorded by ComponentChangedHandler instead.
            if (e != null && e.Component is ReportItem && IsUndoable(e.Component) && e.Member == null)
            {
                currentTransactedActions.Add(e.Component as ReportComponent, e.Member as PropertyDescriptor, null, null, TransactionEvent.MultiLevelUpdate);
            }
        }

        private void ComponentChangedHandler(object sender, ComponentChangedEventArgs e)
        {
            var designTimeDescriptor = e.Component as IDesignTimeComponentDescriptor;
            // Members the component marks as design-time only are neither passed to the units nor
            // recorded.
            if (designTimeDescriptor != null && designTimeDescriptor.IsDesignTimeOnly(e.Member))
            {
                return;
            }

            foreach (UndoUnit unit in undoStack)
            {
                unit.ComponentChanged(e);
            }

            if (UndoInProgress || (currentTransactedActions == null))
                return;

            var descriptor = e.Member as PropertyDescriptor;

            // object == compares references, so the same instance is skipped, but two boxes
            // holding an equal value are still recorded. A change without a property descriptor is
            // never recorded.
            if (descriptor == null || e.OldValue == e.NewValue)
                return;

            var component = e.Component;

            IComponentInternal comp = component as IComponentInternal;
            // A component implementing IComponentInternal is recorded by site name and type rather
            // than by reference, through the unfiltered Add. If it has no site or sets
            // SkipComponentChanged, it falls through to the IsUndoable path.
            if (comp != null && comp.Site != null && !comp.SkipComponentChanged)
            {
                currentTransactedActions.Add(new PropertyChange(DesignerHost, comp.Site.Name, component.GetType(), descriptor.Name, e.OldValue, e.NewValue));
            }
            else if (IsUndoable(component))
            {
                currentTransactedActions.Add(component as ReportComponent, descriptor, e.OldValue, e.NewValue, TransactionEvent.PropertyChange);
            }
        }

        private void ComponentAddedHandler(object sender, ComponentEventArgs e)
        {
            // When the host itself sends the event, only page header or footer additions pass;
            // other host-sent additions are neither broadcast nor recorded.
            if (sender is IDesignerHost && !(e.Component is PageHeaderFooter))
                return; // avoid overflow when serializing report

            foreach (UndoUnit unit in undoStack)
            {
                unit.ComponentAdded(e);
            }

            if (UndoInProgress || (currentTransactedActions == null))
                return;

            // Only ReportItems accepted by IsUndoable become add entries; TransactedActions.Add
            // then drops the entries that lie inside the new item.
            if (e != null && e.Component is ReportItem && IsUndoable(e.Component))
            {
                currentTransactedActions.Add(e.Component as ReportComponent, null, null, null, TransactionEvent.Add);
            }
        }

        private void ComponentRemovedHandler(object sender, ComponentEventArgs e)
        {
            if (sender is IDesignerHost && !(e.Component is PageHeaderFooter))
                return; // avoid overflow when serializing report

            // An indexed loop instead of foreach, because a unit may discard itself from undoStack
            // while handling the event, which would change the list during enumeration.
            for (int i = 0; i < undoStack.Count; i++)
            {
                UndoUnit unit = undoStack[i];
                unit.ComponentRemoved(e);
                //if the current unit was removed, we need to continue to remove modified states from the others
                if (!undoStack.Contains(unit))
                    i--;
            }

            if (UndoInProgress || (currentTransactedActions == null))
                return;

            if (e != null && e.Component is ReportItem && IsUndoable(e.Component))
            {
                currentTransactedActions.Add(e.Component as ReportComponent, null, null, null, TransactionEvent.Delete);
            }
        }

        private static bool IsUndoable(object component)
        {
            // The Report is always undoable. Any other component must be a sited ReportComponent
            // whose direct parent is an IRdlContainer, the Report or a Tablix; unsited or more
            // deeply nested components give false.
            if (component is Report) return true;
            var rc = component as ReportComponent;
            return rc != null && rc.Site != null && ((rc.Parent is IRdlContainer) || (rc.Parent is Report) || (rc.Parent is Tablix));
        }

        internal ReportComponent DeserializeFromString(IComponentSerializationService serializer, Stream fromStream, object forComponent, string componentName, IReportComponentContainer parentContainer)
        {
            // Localized resources of the old item are removed before the new copy is read. The
            // copy is deserialized without a site and placed by RestoreComponent; a result that is
            // not a ReportItem gives null.
            Utils.RemoveLocalizedResources(forComponent as ReportItem);
            var deserializedObject = Utils.DeserializeReportComponentWithoutSiting(host, serializer, fromStream, null) as ReportItem;
            if (deserializedObject == null)
                return null;

            return RestoreComponent(deserializedObject, forComponent, componentName, parentContainer);
        }

        internal ReportComponent RestoreComponent(IComponent newComponent, object forComponent, string componentName, IReportComponentContainer parentContainer)
        {
            // The old name is known only when forComponent is a ReportItem; otherwise no rename is
            // carried over.
            string oldName = (forComponent as ReportComponent) is ReportItem ritem ? ritem.Name : null;
            var newItem = newComponent as ReportItem;
            if (newItem == null)
            {
                return null;
            }

            var parentDesigner = parentContainer != null ? host.GetDesigner(parentContainer) as IReportItemCompositeDesigner : null;
            // With a composite parent designer, the new item replaces the old one through that
            // designer; without one, the new item is only sited on the host.
            if (parentDesigner != null)
            {
                parentDesigner.ReplaceItem(forComponent as ReportItem, newItem);

                // When the replacement has a different name than the old item, the new designer's
                // ComponentName shadow property is set to the new item's name.
                if (null != oldName && newItem.Name != oldName)
                {
                    var newDesigner = host.GetDesigner(newItem) as ReportComponentDesigner;
                    if (newDesigner != null)
                    {
                        newDesigner.SetShadowProperty("ComponentName", newItem.Name);
                    }
                }
            }
            else
                Utils.SiteReportComponent(host, newItem);
            // this will ensure control ready to paint.
            ReportComponentDesigner designer = parentDesigner as ReportComponentDesigner;

            // Only a parent that is a ReportComponentDesigner with a glyph is repainted. Every
            // other case, including having no parent container, is traced as an error, and the
            // item is still returned.
            if (designer != null && designer.ControlGlyph != null)
            {
                designer.BehaviorService.Invalidate(designer.ControlGlyph.ClipBounds);
            }
            else
            {
                Trace.TraceError("Invalid parent designer or control glyph");
            }

            return newItem;
        }

        internal static string GetNewDefaultName()
        {
            // A fresh GUID on each call, so names built from it never match between calls; used
            // when a component has no place in the report path.
            return Guid.NewGuid().ToString().ToLower();
        }

        internal static string GetNameForComponent(object component)
        {
            // Builds the lowercase dotted path that identifies a component. Example: a component
            // with site name C directly under ReportItem Table1 in the body gives
            // .report.body.table1.c.
            if (component is Report)
            {
                return rootComponentName;
            }

            if (component is Body)
            {
                return bodyName;
            }

            if (component is PageHeaderFooter pageHeaderFooter)
            {
                return GetReportSectionName(pageHeaderFooter).ToLower();
            }

            IReportComponent reportComponent = component as IReportComponent;
            string pathname = string.Empty;
            // Levels that are not items are appended as they are passed, innermost first, until
            // the first ReportItem ancestor supplies the prefix; a chain with no ReportItem ends
            // in a new GUID.
            while (reportComponent != null)
            {
                if (reportComponent is ReportItem reportItem)
                {
                    return (GetReportItemPathName(reportItem) + pathname).ToLower();
                }
                pathname += "." + GetComponentShortName(reportComponent);
                reportComponent = reportComponent.Parent;
            }
            return GetNewDefaultName();
        }

        internal static string GetDisplayNameForComponent(IComponent component)
        {
            // Returns the last dotted segment of the site name, falling back by type when the site
            // name is empty; a null or unsited component gives an empty string. Example: the site
            // name .report.body.table1 gives table1, and a Body with no site name gives body.
            if (component == null || component.Site == null) return string.Empty;
            string name = component.Site.Name;
            if (string.IsNullOrEmpty(name))
            {
                if (component is ReportItem reportItem)
                {
                    name = reportItem.Name;
                }
                else if (component is Body)
                {
                    name = bodyName;
                }
                else if (component is PageHeaderFooter pageHeaderFooter)
                {
                    name = GetReportSectionName(pageHeaderFooter);
                }
                else
                {
                    name = component.GetType().ToString();
                }
            }
            int index = name.LastIndexOf('.');
            if (index >= 0)
            {
                // We don't want the "." to be the last character.
                if (index == name.Length - 1) return String.Empty;
                name = name.Substring(index + 1);
            }
            return name;
        }

        private static string GetReportItemPathName(ReportItem reportItem)
        {
            // Prepends .name for the item and for each ReportItem ancestor, then the body or
            // section prefix. Example: TextBox1 inside Rect1 in the body gives
            // .report.body.Rect1.TextBox1; case is kept here and lowered by GetNameForComponent.
            // If neither the body nor a section is reached, the path has no prefix.
            if (reportItem == null)
            {
                return string.Empty;
            }

            string pathname = string.Empty;
            while (reportItem != null)
            {
                pathname = "." + reportItem.Name + pathname;
                IReportComponentContainer parent = GetReportItemParent(reportItem);
                if (parent is Body)
                {
                    pathname = bodyName + pathname;
                    break;
                }
                else if (parent is PageHeaderFooter pageHeaderFooter)
                {
                    pathname = GetReportSectionName(pageHeaderFooter) + pathname;
                    break;
                }
                reportItem = parent as ReportItem;
            }
            return pathname;
        }

        private static IReportComponentContainer GetReportItemParent(ReportItem item)
        {
            // Skips intermediate containers and returns the nearest ancestor that is a Body, a
            // PageHeaderFooter or a ReportItem, or null when there is none.
            if (item == null) return null;
            IReportComponentContainer parent = item.Parent;
            while (parent != null)
            {
                if (parent is Body || parent is PageHeaderFooter || parent is ReportItem)
                    return parent;
                parent = parent.Parent;
            }
            return null;
        }

        private static string GetComponentShortName(IReportComponent reportComponent)
        {
            return UndoService.GetDisplayNameForComponent(reportComponent);
        }

        internal static string GetReportSectionName(PageHeaderFooter section)
        {
            // A null section, or one not attached to a Report, gets a new GUID. The Report's
            // PageFooter maps to the footer name, and any other attached section maps to the
            // header name.
            if (section == null)
            {
                return GetNewDefaultName();
            }

            var report = section.Parent as Report;
            if (report == null)
            {
                return GetNewDefaultName();
            }

            if (report.PageFooter != section)
            {
                return headerName;
            }

            return footerName;
        }

        private void CreateTransactionUndoUnit(string transactionDescription)
        {
            // The previous innermost collector is pushed, so collectors nest in the order their
            // transactions open.
            if (currentTransactedActions != null)
                transactedActionsStack.Push(currentTransactedActions);

            currentTransactedActions = new TransactedActions(this, transactionDescription);
        }

        private void CompleteTransactionUndoUnit(bool commit)
        {
            if (currentTransactedActions == null)
                return;
            if (commit)
                currentTransactedActions.Commit();
            else
                currentTransactedActions.Cancel();

            // The enclosing collector, if any, becomes innermost again after this one has
            // committed into it or cancelled.
            currentTransactedActions = transactedActionsStack.Count > 0 ? transactedActionsStack.Pop() as TransactedActions : null;
        }

        /// <summary>
        /// The current undo unit if there is one.
        /// </summary>
        internal UndoUnit Peek()
        {
            // Index 0 holds the newest unit; when Position is above 0 that unit is a redo unit,
            // not the next undo.
            if (undoStack.Count > 0)
            {
                return undoStack[0];
            }
            return null;
        }

        /// <summary>
        /// The number of undo units on the undo stack.
        /// </summary>
        internal int UndoCount
        {
            get
            {
                return undoStack.Count - undoStack.Position;
            }
        }

        /// <summary>
        /// The number of undo units on the redo stack.
        /// </summary>
        internal int RedoCount
        {
            get
            {
                return undoStack.Position;
            }
        }

        internal void Clear()
        {
            // Closes and drops every unit; open transaction collectors are left as they are.
            undoStack.ClearAll();
        }
    }
}
