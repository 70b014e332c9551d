/*
 * Runs segment actions against an ISegments object and turns each run into TextChanging,
 * TextChanged, SelectionChanged and InvalidInput notifications, plus a one-step undo. Every run
 * starts from an OperationContext that records the text and selection before it. ExecuteActionCore
 * may first do a rolled-back trial run to learn the resulting text for TextChanging, and then runs
 * the action, optionally inside a Transaction over the snapable objects. A nesting counter makes
 * BeforeExecuteAction and AfterExecuteAction fire only around the outermost run. A separate
 * suspend counter mutes change notifications between BeginExecuteAction and EndExecuteAction. Undo
 * keeps two mementos built from snapshots of SnapabeleObjects and resets them whenever the segment
 * children collection changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Text
{
    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
    /// <summary>
    /// As an ISnapable, its own snapshot bundles the snapshots of every registered snapable object;
    /// as an ISupportUndo, its Undo swaps between the baseline memento and the latest state.
    /// </summary>
    internal class SegmentsActionExecutor : ISnapable, ISupportUndo
    {
        #region Field
        /// <summary>
        /// These private key objects identify each event in the shared EventHandlerList; only
        /// reference identity matters, so each key is a fresh object.
        /// </summary>
        private static readonly object EventTextChanged = new object();
        private static readonly object EventTextChanging = new object();
        private static readonly object EventSelectionChanged = new object();
        private static readonly object EventInvalidInput = new object();

        /// <summary>
        /// Action-level events raised around each call to an action's Execute, including the trial
        /// run made for TextChanging.
        /// </summary>
        private static readonly object EventActionExecuting = new object();
        private static readonly object EventActionExecuted = new object();

        /// <summary>
        /// Outermost-run events, raised once when the nesting counter rises from zero to one and
        /// once when it falls back to zero.
        /// </summary>
        private static readonly object EventBeforeExecuteAction = new object();
        private static readonly object EventAfterExecuteAction = new object();

        // Action命令执行应用程序
        private SegmentActionDirectory _actionDirectory = new SegmentActionDirectory();

        // Segment对象若为空文本的简易功能的用户控件，并非JalreVo，则需要创建响应的TextChanging事件
        private string _simulatedTextCache = string.Empty;
        /// <summary>
        /// While true, Text returns _simulatedTextCache instead of the segments' text. It is set
        /// only while NotifySimulatedTextChangingEvent runs, and NotifyEvents clears it once the
        /// text has really changed.
        /// </summary>
        private bool _useSimulatedText = false;

        // 是否在TextChanging事件中有改变文本或改变当前选取
        private bool _textChangedInTextChanging = false;
        /// <summary>
        /// NotifyEvents sets these when a nested action started from a TextChanging handler changes
        /// the text or the selection; NotifyTextChangingEvent then moves the outer context's
        /// original values to the new state.
        /// </summary>
        private bool _selectionChangedInTextChanging = false;

        /// <summary>
        /// 事件集
        /// </summary>
        private EventHandlerList _events;
        /// <summary>
        /// segment集合
        /// </summary>
        private ISegments _segments;
        /// <summary>
        /// 是否执行动作时引用标志
        /// </summary>
        private int _isActionExecutingRef = 0;
        /// <summary>
        /// 是否正在处理Raised TextChanging事件时引用标志        
        /// </summary>
        private bool _isTextChanging = false;
        /// <summary>
        /// Opt-in switch for TextChanging. It starts false, so no trial run and no TextChanging
        /// happen until a caller sets NeedRaiseTextChangingEvent.
        /// </summary>
        private bool _needRaiseTextChangingEvent = false;
        /// <summary>
        /// Depth of SuspendRaiseEvents calls; events may be raised only while it is zero.
        /// </summary>
        private int _raiseEventsSuspendCount = 0;
        /// <summary>
        /// 可快照对象集
        /// </summary>
        private List<ISnapable> _snapableObjects;

        // 历史快照
        private IMemento _historyMemento;
        /// <summary>
        /// Baseline state restored by the first Undo; _historyMemento holds the state that Undo
        /// replaced, so a second Undo can return to it.
        /// </summary>
        private IMemento _initialMemento;
        /// <summary>
        /// 是否可以撤销
        /// </summary>
        private bool _canUndo = false;
        /// <summary>
        /// Backing value for SupportUndo; while an undo runs, the property reports false whatever
        /// this field holds.
        /// </summary>
        private bool _supportUndo = false;

        // 是否做Undo操作时引用标志
        private bool _isUndoing = false;
        #endregion Field

        #region Constructor
        /// <summary>
        /// publics the SegmentsActionExecutor constructor
        /// </summary>
        /// <param name="segments">
        /// The segments which act as the target of actions.
        /// </param>
        public SegmentsActionExecutor(ISegments segments)
        {
            // The segments must also implement ISnapable, because the cast below throws
            // InvalidCastException otherwise. The segments become the first snapable object, so
            // every transaction and snapshot covers them.
            if (segments == null)
            {
                throw new ArgumentNullException("segments");
            }

            this._segments = segments;
            // Any change to the children collection calls ClearUndo, which, when undo is
            // supported, takes the current state as the new baseline and drops any pending undo.
            segments.Children.CollectionChanged += new CollectionChangeEventHandler(SegmentCollectionChanged);

            this._snapableObjects = new List<ISnapable>();
            this._snapableObjects.Add((ISnapable)this._segments);
        }
        #endregion Constructor
        #region Event

        /// <summary>
        /// Gets the list of event handlers that are attached to this <see cref="T:System.ComponentModel.Component" />.
        /// </summary>
        protected EventHandlerList Events
        {
            get
            {
                // Created on first use, so an executor with no subscribers never allocates a
                // handler list.
                if (_events == null)
                {
                    _events = new EventHandlerList();
                }
                return _events;
            }
        }
        /// <summary>
        /// Is raised when the Text property value is changed.
        /// </summary>
        public event EventHandler TextChanged
        {
            add { Events.AddHandler(EventTextChanged, value); }
            remove { Events.RemoveHandler(EventTextChanged, value); }
        }

        /// <summary>
        ///  Gets called when Changed event has to be fired.
        /// </summary>
        protected virtual void OnTextChanged(EventArgs e)
        {
            // Handlers are looked up by key at raise time; a missing entry gives null and the
            // event is skipped. The other raisers below follow the same pattern.
            EventHandler eh = (EventHandler)Events[SegmentsActionExecutor.EventTextChanged];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Is raised immediately before the Text property value is changed.
        /// </summary>
        public event TextChangingEventHandler TextChanging
        {
            add { Events.AddHandler(EventTextChanging, value); }
            remove { Events.RemoveHandler(EventTextChanging, value); }
        }

        /// <summary>
        /// Raises the <see cref="TextChanging" /> event.
        /// </summary>
        /// <param name="e">An <see cref="TextChangingEventArgs" /> that contains the event data.</param>
        protected virtual void OnTextChanging(TextChangingEventArgs e)
        {
            TextChangingEventHandler eh = (TextChangingEventHandler)Events[EventTextChanging];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Is raised when the SelectionStart or SelectionLength property values are changed.
        /// </summary>
        public event EventHandler SelectionChanged
        {
            add { Events.AddHandler(EventSelectionChanged, value); }
            remove { Events.RemoveHandler(EventSelectionChanged, value); }
        }

        /// <summary>
        /// Gets called when SelectionChanged event needs to be fired.
        /// </summary>
        protected virtual void OnSelectionChanged(EventArgs e)
        {
            EventHandler eh = (EventHandler)Events[EventSelectionChanged];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Occurs when the text or value of the contol violates the constraints imposed by the masked edit field.
        /// </summary>
        public event EventHandler InvalidInput
        {
            add { Events.AddHandler(EventInvalidInput, value); }
            remove { Events.RemoveHandler(EventInvalidInput, value); }
        }

        /// <summary>
        /// Raises the <see cref="InvalidInput" /> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
        protected virtual void OnInvalidInput(EventArgs e)
        {
            EventHandler eh = (EventHandler)Events[EventInvalidInput];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// These internal events carry the run's OperationContext. ActionExecuting and
        /// ActionExecuted wrap every Execute call, including the discarded trial run, so
        /// subscribers see an action twice when TextChanging is raised.
        /// </summary>
        internal event EventHandler<OperationEventArgs> ActionExecuting
        {
            add { this.Events.AddHandler(EventActionExecuting, value); }
            remove { this.Events.RemoveHandler(EventActionExecuting, value); }
        }
        protected void OnActionExecuting(OperationEventArgs e)
        {
            EventHandler<OperationEventArgs> eh = (EventHandler<OperationEventArgs>)this.Events[EventActionExecuting];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        internal event EventHandler<OperationEventArgs> ActionExecuted
        {
            add { this.Events.AddHandler(EventActionExecuted, value); }
            remove { this.Events.RemoveHandler(EventActionExecuted, value); }
        }
        protected void OnActionExecuted(OperationEventArgs e)
        {
            EventHandler<OperationEventArgs> eh = (EventHandler<OperationEventArgs>)this.Events[EventActionExecuted];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// BeforeExecuteAction and AfterExecuteAction bracket only the outermost run; nested
        /// ExecuteAction calls made from handlers only change the counter.
        /// </summary>
        internal event EventHandler<OperationEventArgs> BeforeExecuteAction
        {
            add { this.Events.AddHandler(EventBeforeExecuteAction, value); }
            remove { this.Events.RemoveHandler(EventBeforeExecuteAction, value); }
        }
        protected void OnBeforeExecuteAction(OperationEventArgs e)
        {
            EventHandler<OperationEventArgs> eh = (EventHandler<OperationEventArgs>)this.Events[EventBeforeExecuteAction];
            if (eh != null)
            {
                eh(this, e);
            }
        }

        internal event EventHandler<OperationEventArgs> AfterExecuteAction
        {
            add { this.Events.AddHandler(EventAfterExecuteAction, value); }
            remove { this.Events.RemoveHandler(EventAfterExecuteAction, value); }
        }
        protected void OnAfterExecuteAction(OperationEventArgs e)
        {
            EventHandler<OperationEventArgs> eh = (EventHandler<OperationEventArgs>)this.Events[EventAfterExecuteAction];
            if (eh != null)
            {
                eh(this, e);
            }
        }
        #endregion Event
        #region Property
        /// <summary>
        /// 取得根TextSegment集合
        /// </summary>
        public ISegments Segments
        {
            get
            {
                return this._segments;
            }
        }

        /// <summary>
        /// 获取文本
        /// </summary>
        public string Text
        {
            get
            {
                // While a simulated TextChanging is being raised, the segments already hold the
                // new text, so this returns the cached original and handlers still see the
                // pre-change value in Text.
                if (this._useSimulatedText)
                {
                    return this._simulatedTextCache;
                }
                else
                {
                    return this.Segments.Text;
                }
            }
        }

        /// <summary>
        /// 获取是否正在执行中
        /// </summary>
        public bool IsActionExecuting
        {
            get
            {
                // This is a counter, not a flag: nested runs push it above one, and it drops back
                // to zero only when the outermost run finishes.
                return this._isActionExecutingRef > 0;
            }
        }

        /// <summary>
        /// 获取是否正在处理TextChanging事件中
        /// </summary>
        public bool IsTextChanging
        {
            get
            {
                return this._isTextChanging;
            }
        }

        /// <summary>
        /// 获取或设置是否需要Raise TextChanging事件
        /// </summary>
        public bool NeedRaiseTextChangingEvent
        {
            get
            {
                // Inside a TextChanging handler this always returns false, so actions started by
                // the handler do not raise TextChanging again and cannot recurse through it.
                if (this._isTextChanging)
                {
                    return false;
                }
                return this._needRaiseTextChangingEvent;
            }
            set
            {
                this._needRaiseTextChangingEvent = value;
            }
        }

        /// <summary>
        /// 取得是否可以Raise事件
        /// </summary>
        public bool CanRaiseEvents
        {
            get
            {
                // SuspendRaiseEvents and ResumeRaiseEvents must balance; any outstanding suspend
                // silences everything raised through ExecuteActionCore's TextChanging path,
                // NotifyTextChangingEvent and NotifyEvents.
                return this._raiseEventsSuspendCount == 0;
            }
        }

        /// <summary>
        /// Exposed as a mutable list so that more ISnapable objects can join transactions and
        /// snapshots; the segments are always its first entry.
        /// </summary>
        public IList<ISnapable> SnapabeleObjects
        {
            get
            {
                return this._snapableObjects;
            }
        }

        /// <summary>
        /// 取得Action字典
        /// </summary>
        public SegmentActionDirectory ActionDirectory
        {
            get
            {
                return this._actionDirectory;
            }
        }
        #endregion Property

        #region Function
        #region ExecuteAction
        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionHandler">
        /// ActionHandler定义的执行函数委托
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>动作执行处理.</overload>
        /// <remarks>
        /// ActionHandler定义的执行函数委托的例子
        /// public static void Test(ISegments segments, OperationContext operationContext)
        /// {
        /// ......
        /// }
        /// </remarks>
        public OperationContext ExecuteAction(ActionHandler actionHandler)
        {
            // Wraps the delegate in a DelegateAction and applies the defaults shared by the
            // delegate overloads: transaction, TextChanging notification and cancellation are all
            // on.
            DelegateAction action = new DelegateAction(actionHandler);
            return this.ExecuteAction(action, true, true, true);
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionHandler">
        /// ActionHandler定义的执行函数委托
        /// </param>
        /// <param name="useTransaction">
        /// use Transaction
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>动作执行处理</overload>
        /// <remarks>
        /// ActionHandler定义的执行函数委托的例子
        /// public static void Test(ISegments segments, OperationContext operationContext)
        /// {
        /// ......
        /// }
        /// </remarks>
        public OperationContext ExecuteAction(ActionHandler actionHandler, bool useTransaction)
        {
            DelegateAction action = new DelegateAction(actionHandler);
            return this.ExecuteAction(action, useTransaction, true, true);
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionHandler">
        /// ActionHandler定义的执行函数委托
        /// </param>
        /// <param name="useTransaction">
        /// use Transaction
        /// </param>
        /// <param name="notifyTextChanging">
        /// notify TextChanging event
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>动作执行处理</overload>
        /// <remarks>
        /// ActionHandler定义的执行函数委托的例子
        /// public static void Test(ISegments segments, OperationContext operationContext)
        /// {
        /// ......
        /// }
        /// </remarks>
        public OperationContext ExecuteAction(ActionHandler actionHandler, bool useTransaction, bool notifyTextChanging)
        {
            // Cancellation stays on here; pass canCancel to the next overload to turn it off.
            DelegateAction action = new DelegateAction(actionHandler);
            return this.ExecuteAction(action, useTransaction, notifyTextChanging, true);
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionHandler">
        /// ActionHandler定义的执行函数委托
        /// </param>
        /// <param name="useTransaction">
        /// use Transaction
        /// </param>
        /// <param name="notifyTextChanging">
        /// notify TextChanging event
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>动作执行处理</overload>
        /// <remarks>
        /// ActionHandler定义的执行函数委托的例子
        /// public static void Test(ISegments segments, OperationContext operationContext)
        /// {
        /// ......
        /// }
        /// </remarks>
        public OperationContext ExecuteAction(ActionHandler actionHandler, bool useTransaction, bool notifyTextChanging, bool canCancel)
        {
            DelegateAction action = new DelegateAction(actionHandler);
            return this.ExecuteAction(action, useTransaction, notifyTextChanging, canCancel);
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionHandler">
        /// ActionHandler定义的执行函数委托
        /// </param>
        /// <param name="useTransaction">
        /// use Transaction
        /// </param>
        /// <param name="notifyTextChanging">
        /// notify TextChanging event
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>动作执行处理</overload>
        /// <remarks>
        /// ActionHandler定义的执行函数委托的例子
        /// public static void Test(ISegments segments, OperationContext operationContext)
        /// {
        /// ......
        /// }
        /// </remarks>
        public OperationContext ExecuteAction(ActionHandler actionHandler, bool useTransaction, bool notifyTextChanging, bool canCancel, bool fireInvalidEvent, bool fireTextChangedEvent, bool fireSelectionChangedEvent)
        {
            // Delegate form of the overload that lets the caller switch off InvalidInput,
            // TextChanged and SelectionChanged one by one.
            DelegateAction action = new DelegateAction(actionHandler);
            return this.ExecuteAction(action, useTransaction, notifyTextChanging, canCancel, fireInvalidEvent, fireTextChangedEvent, fireSelectionChangedEvent);
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionName">
        /// action name
        /// </param>
        /// <param name="actionArgs">
        /// action arguments
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>
        /// 执行动作处理
        /// </overload>
        public OperationContext ExecuteAction(string actionName, object[] actionArgs)
        {
            // The name-based overloads resolve the action through CreateSegmentAction and use the
            // same defaults as the delegate overloads.
            return this.ExecuteAction(actionName, actionArgs, true, true, true);
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionName">
        /// action name
        /// </param>
        /// <param name="actionArgs">
        /// action arguments
        /// </param>
        /// <param name="useTransaction">
        /// use transaction
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>
        /// 执行动作处理
        /// </overload>
        public OperationContext ExecuteAction(string actionName, object[] actionArgs, bool useTransaction)
        {
            return this.ExecuteAction(actionName, actionArgs, useTransaction, true, true);
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionName">
        /// action name
        /// </param>
        /// <param name="actionArgs">
        /// action arguments
        /// </param>
        /// <param name="useTransaction">
        /// use transaction
        /// </param>
        /// <param name="notifyTextChanging">
        /// notify TextChanging event
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>
        /// 执行动作处理
        /// </overload>
        public OperationContext ExecuteAction(string actionName, object[] actionArgs, bool useTransaction, bool notifyTextChanging)
        {
            return this.ExecuteAction(actionName, actionArgs, useTransaction, notifyTextChanging, true);
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="actionName">
        /// action name
        /// </param>
        /// <param name="actionArgs">
        /// action arguments
        /// </param>
        /// <param name="useTransaction">
        /// use transaction
        /// </param>
        /// <param name="notifyTextChanging">
        /// notify TextChanging event
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>
        /// 执行动作处理
        /// </overload>
        public OperationContext ExecuteAction(string actionName, object[] actionArgs, bool useTransaction, bool notifyTextChanging, bool canCancel)
        {
            // Null means that neither the directory nor Type.GetType found the name, or that the
            // created object is not an ISegmentsAction; either case ends in the ArgumentException
            // below. A blank name already throws ArgumentNullException inside CreateSegmentAction.
            ISegmentsAction action = this.CreateSegmentAction(actionName, actionArgs);

            if (action != null)
            {
                return this.ExecuteAction(action, useTransaction, notifyTextChanging, canCancel);
            }
            else
            {
                throw new ArgumentException("Can't create the action according with the specified action name.");
            }
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="action">
        /// action
        /// </param>
        /// <param name="useTransaction">
        /// use transaction
        /// </param>
        /// <param name="notifyTextChanging">
        /// notify TextChanging event
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>
        /// 执行动作处理
        /// </overload>
        public OperationContext ExecuteAction(ISegmentsAction action, bool useTransaction, bool notifyTextChanging, bool canCancel)
        {
            // The context records Text and the selection before anything runs; these original
            // values later decide whether TextChanged, SelectionChanged and the undo update apply.
            OperationContext operationContext = this.CreateOperationContext(useTransaction, notifyTextChanging, canCancel);

            try
            {
                // Only the outermost entry raises BeforeExecuteAction; a nested call, such as one
                // made from a handler, only increments the depth. Example: the outer run sets 1
                // and raises the event, a nested run raises it to 2, the nested finally brings it
                // back to 1, and the outer finally resets it to 0 and raises AfterExecuteAction.
                if (this._isActionExecutingRef <= 0)
                {
                    this._isActionExecutingRef = 1;
                    this.OnBeforeExecuteAction(new OperationEventArgs(operationContext));
                }
                else
                {
                    this._isActionExecutingRef++;
                }

                this.ExecuteActionCore(action, operationContext, useTransaction, notifyTextChanging);

                // The undo update runs only when the text actually changed. A change made under a
                // transaction, or under cancellable TextChanging notification, becomes the
                // undoable step and discards the history memento; any other change is taken as the
                // new baseline. Example: with useTransaction false, notifyTextChanging true and
                // canCancel false, changing "12" to "123" leaves CanUndo false and "123" as the
                // baseline.
                if (this.SupportUndo && operationContext.OriginalText != this.Segments.Text)
                {
                    if (useTransaction || (notifyTextChanging && canCancel))
                    {
                        this._historyMemento = null;
                        this._canUndo = true;
                    }
                    else
                    {
                        this.ClearUndo();
                    }
                }

                // Events are raised after the undo update, so handlers already see CanUndo in its
                // new state.
                this.NotifyEvents(operationContext);
            }
            finally
            {
                // 执行动作处理结束后引用计数递减
                if (this._isActionExecutingRef <= 1)
                {
                    // Leaving the outermost run (depth one or less) resets the count to zero and
                    // raises AfterExecuteAction. This is in the finally, so it also happens when
                    // the action or a handler throws.
                    this._isActionExecutingRef = 0;
                    this.OnAfterExecuteAction(new OperationEventArgs(operationContext));
                }
                else
                {
                    this._isActionExecutingRef--;
                }
            }

            return operationContext;
        }

        /// <summary>
        /// 执行动作处理
        /// </summary>
        /// <param name="action">
        /// action
        /// </param>
        /// <param name="useTransaction">
        /// use transaction
        /// </param>
        /// <param name="notifyTextChanging">
        /// notify TextChanging event
        /// </param>
        /// <returns>
        /// OperationContext动作执行结果
        /// </returns>
        /// <overload>
        /// 执行动作处理
        /// </overload>
        public OperationContext ExecuteAction(ISegmentsAction action, bool useTransaction, bool notifyTextChanging, bool canCancel, bool fireInvalidEvent, bool fireTextChangedEvent, bool fireSelectionChangedEvent)
        {
            // Same flow as the four-flag overload, except that the three fire flags filter which
            // notifications NotifyEvents raises; the undo update ignores them.
            OperationContext operationContext = this.CreateOperationContext(useTransaction, notifyTextChanging, canCancel);

            try
            {
                if (this._isActionExecutingRef <= 0)
                {
                    this._isActionExecutingRef = 1;
                    this.OnBeforeExecuteAction(new OperationEventArgs(operationContext));
                }
                else
                {
                    this._isActionExecutingRef++;
                }

                this.ExecuteActionCore(action, operationContext, useTransaction, notifyTextChanging);

                if (this.SupportUndo && operationContext.OriginalText != this.Segments.Text)
                {
                    if (useTransaction || (notifyTextChanging && canCancel))
                    {
                        this._historyMemento = null;
                        this._canUndo = true;
                    }
                    else
                    {
                        this.ClearUndo();
                    }
                }

                this.NotifyEvents(operationContext, fireInvalidEvent, fireTextChangedEvent, fireSelectionChangedEvent);
            }
            finally
            {
                // 执行动作处理结束后引用计数递减
                if (this._isActionExecutingRef <= 1)
                {
                    this._isActionExecutingRef = 0;
                    this.OnAfterExecuteAction(new OperationEventArgs(operationContext));
                }
                else
                {
                    this._isActionExecutingRef--;
                }
            }

            return operationContext;
        }

        /// <summary>
        /// 开始执行Action
        /// </summary>
        /// <returns>
        /// Action运行状况
        /// </returns>
        public OperationContext BeginExecuteAction()
        {
            // Begin and End split a run so the caller can change the segments directly in between.
            // The context uses no transaction, asks for TextChanging and is not cancellable, so a
            // handler's Cancel cannot stop a change that has already happened.
            OperationContext operationContext = this.CreateOperationContext(false, true, false);

            try
            {
                if (this._isActionExecutingRef <= 0)
                {
                    this._isActionExecutingRef = 1;
                    this.OnBeforeExecuteAction(new OperationEventArgs(operationContext));
                }
                else
                {
                    this._isActionExecutingRef++;
                }

                // Events stay suspended until EndExecuteAction resumes them, so edits made between
                // the two calls raise no notifications of their own. ActionExecuting is an
                // internal action event and is not gated by the counter.
                this.SuspendRaiseEvents();
                this.OnActionExecuting(new OperationEventArgs(operationContext));
            }
            catch
            {
                // 执行动作处理发生异常后引用计数递减
                if (this._isActionExecutingRef <= 1)
                {
                    // On failure, the depth taken above is given back before the exception
                    // propagates.
                    this._isActionExecutingRef = 0;
                    this.OnAfterExecuteAction(new OperationEventArgs(operationContext));
                }
                else
                {
                    this._isActionExecutingRef--;
                }

                throw;
            }

            // The caller passes this context to one EndExecuteAction overload, which releases the
            // depth and the event suspension.
            return operationContext;
        }

        /// <summary>
        /// 结束执行Action
        /// </summary>
        /// <param name="operationContext">
        /// Action运行状况
        /// </param>
        /// <returns>
        /// Action运行状况
        /// </returns>
        public OperationContext EndExecuteAction(OperationContext operationContext)
        {
            try
            {
                // Pairs with the ActionExecuting raised in BeginExecuteAction.
                this.OnActionExecuted(new OperationEventArgs(operationContext));

                // Direct edits between Begin and End never become undoable steps; a text change
                // only resets the undo baseline to the current state. During Undo, SupportUndo
                // reads false, so the undo's own change leaves the mementos alone.
                if (this.SupportUndo && operationContext.OriginalText != this.Segments.Text)
                {
                    this.ClearUndo();
                }

                // Events are resumed before notifying, because both notifiers return early while
                // any suspend is outstanding. TextChanging is then raised after the fact: handlers
                // get the new text in the arguments while Text still reports the original.
                this.ResumeRaiseEvents();
                this.NotifySimulatedTextChangingEvent(this.Segments.Text, operationContext);
                this.NotifyEvents(operationContext);
            }
            finally
            {
                // 执行动作处理结束后引用计数递减
                if (this._isActionExecutingRef <= 1)
                {
                    this._isActionExecutingRef = 0;
                    this.OnAfterExecuteAction(new OperationEventArgs(operationContext));
                }
                else
                {
                    this._isActionExecutingRef--;
                }
            }

            return operationContext;
        }

        /// <summary>
        /// 结束执行Action
        /// </summary>
        /// <param name="actionHandler">Action handler function</param>
        /// <param name="operationContext">
        /// Action运行状况
        /// </param>
        /// <returns>
        /// Action运行状况
        /// </returns>
        public OperationContext EndExecuteAction(ActionHandler actionHandler, OperationContext operationContext)
        {
            // Runs the delegate as the final action of a Begin/End pair.
            DelegateAction action = new DelegateAction(actionHandler);
            return this.EndExecuteAction(action, operationContext);
        }

        /// <summary>
        /// 结束执行Action
        /// </summary>
        /// <param name="actionName">
        /// Action name
        /// </param>
        /// <param name="actionArgs">
        /// Action parameters
        /// </param>
        /// <param name="operationContext">
        /// Action运行状况
        /// </param>
        /// <returns>
        /// Action运行状况
        /// </returns>
        /// <overload>
        /// 结束执行Action
        /// </overload>
        public OperationContext EndExecuteAction(string actionName, object[] actionArgs, OperationContext operationContext)
        {
            // Name resolution and failure behaviour are the same as in the name-based
            // ExecuteAction.
            ISegmentsAction action = this.CreateSegmentAction(actionName, actionArgs);

            if (action != null)
            {
                return this.EndExecuteAction(action, operationContext);
            }
            else
            {
                throw new ArgumentException("Can't create the action according with the specified action name.");
            }
        }

        /// <summary>
        /// 结束执行Action
        /// </summary>
        /// <param name="action">
        /// Action
        /// </param>
        /// <param name="operationContext">
        /// Action运行状况
        /// </param>
        /// <returns>
        /// Action运行状况
        /// </returns>
        /// <overload>
        /// 结束执行Action
        /// </overload>
        public OperationContext EndExecuteAction(ISegmentsAction action, OperationContext operationContext)
        {
            // Tracks whether the resume below has happened, so the finally resumes exactly once
            // whether Execute succeeds or throws.
            bool resumed = false;
            try
            {
                // The action runs while events are still suspended, so its changes are reported
                // only through the notifications that follow.
                action.Execute(this.Segments, operationContext);
                this.OnActionExecuted(new OperationEventArgs(operationContext));

                if (this.SupportUndo && operationContext.OriginalText != this.Segments.Text)
                {
                    this.ClearUndo();
                }

                this.ResumeRaiseEvents();
                resumed = true;
                this.NotifySimulatedTextChangingEvent(this.Segments.Text, operationContext);
                this.NotifyEvents(operationContext);
            }
            finally
            {
                if (!resumed)
                {
                    this.ResumeRaiseEvents();
                }
                // 执行动作处理结束后引用计数递减
                if (this._isActionExecutingRef <= 1)
                {
                    this._isActionExecutingRef = 0;
                    this.OnAfterExecuteAction(new OperationEventArgs(operationContext));
                }
                else
                {
                    this._isActionExecutingRef--;
                }
            }
            return operationContext;
        }
        #endregion ExecuteAction

        #region Helper For Action
        /// <summary>
        /// 执行给定Action
        /// </summary>
        /// <param name="action">Action</param>
        /// <param name="operationContext">Action运行状况</param>
        /// <param name="useTransaction">use transaction</param>
        /// <param name="notifyTextChanging">
        /// notify TextChanging event
        /// </param>
        protected virtual void ExecuteActionCore(ISegmentsAction action, OperationContext operationContext, bool useTransaction, bool notifyTextChanging)
        {
            // TextChanging needs a trial run to learn the resulting text. The trial happens only
            // when events are live, the caller asked for notification and
            // NeedRaiseTextChangingEvent is on. A cancel or failure from the trial or from a
            // handler ends the run here, before the real Execute, so the segments stay as they
            // were.
            if (this.CanRaiseEvents && notifyTextChanging && this.NeedRaiseTextChangingEvent)
            {
                this.PerformTextChanging(action, operationContext);
                if (operationContext.Canceled || (operationContext.OperationResult & OperationResult.Fail) == OperationResult.Fail)
                {
                    return;
                }
            }
            // The transaction covers every object in SnapabeleObjects, and the children collection
            // stays locked for the whole run; the finally always unlocks it.
            if (useTransaction)
            {
                // 若需要使用事务则使用事务执行
                Transaction transaction = new Transaction(this.SnapabeleObjects);
                this.Segments.Children.Lock();
                try
                {
                    // ActionExecuting and ActionExecuted run inside the lock and the transaction,
                    // so changes their handlers make to snapable objects are rolled back together
                    // with the action's.
                    this.OnActionExecuting(new OperationEventArgs(operationContext));
                    action.Execute(this.Segments, operationContext);
                    this.OnActionExecuted(new OperationEventArgs(operationContext));
                    // A cancel or the Fail flag after Execute rolls all snapable objects back, so
                    // a failed action leaves no partial edit; otherwise the changes are kept.
                    if (operationContext.Canceled || ((operationContext.OperationResult & OperationResult.Fail) == OperationResult.Fail))
                    {
                        transaction.RollbackTransaction();
                    }
                    else
                    {
                        transaction.SubmitTransaction();
                    }
                }
                catch
                {
                    // An exception is recorded as Fail on the context and rolled back before it
                    // propagates.
                    operationContext.OperationResult |= OperationResult.Fail;
                    transaction.RollbackTransaction();
                    throw;
                }
                finally
                {
                    this.Segments.Children.Unlock();
                }
            }
            else
            {
                // 若不使用事务直接执行
                this.OnActionExecuting(new OperationEventArgs(operationContext));
                // Without a transaction, whatever Execute changed stays in place, even when the
                // action reports Fail or is canceled.
                action.Execute(this.Segments, operationContext);
                this.OnActionExecuted(new OperationEventArgs(operationContext));
            }
        }

        /// <summary>
        /// Runs the action once on a clone of the context, reads the resulting text, and always
        /// rolls the segments back in the finally, so the trial leaves no trace. Example: original
        /// "12" with an insert of "3" gives "123", which becomes the proposed text in TextChanging;
        /// the real run follows in ExecuteActionCore.
        /// </summary>
        protected virtual void PerformTextChanging(ISegmentsAction action, OperationContext operationContext)
        {
            Transaction transaction = new Transaction(this.SnapabeleObjects);
            this.Segments.Children.Lock();
            string textResult = operationContext.OriginalText;
            // The clone keeps flags set during the trial off the real context; only cancel and
            // failure are copied back below.
            OperationContext testOperationContext = (OperationContext)operationContext.Clone();
            try
            {
                this.OnActionExecuting(new OperationEventArgs(testOperationContext));
                action.Execute(this.Segments, testOperationContext);
                this.OnActionExecuted(new OperationEventArgs(testOperationContext));
                textResult = this.Segments.Text;
            }
            catch
            {
                testOperationContext.OperationResult |= OperationResult.Fail;
                throw;
            }
            finally
            {
                transaction.RollbackTransaction();
                this.Segments.Children.Unlock();
            }
            // A canceled or failed trial copies its Canceled flag and its whole OperationResult to
            // the real context, which makes ExecuteActionCore stop; otherwise handlers are asked
            // about the proposed text.
            if (testOperationContext.Canceled || (testOperationContext.OperationResult & OperationResult.Fail) == OperationResult.Fail)
            {
                operationContext.Canceled = testOperationContext.Canceled;
                operationContext.OperationResult = testOperationContext.OperationResult;
            }
            else
            {
                this.NotifyTextChangingEvent(textResult, operationContext);
            }
        }

        /// <summary>
        /// Raises TextChanging only when the proposed text differs from the original, so a
        /// selection-only change raises nothing. _isTextChanging stays on while handlers run; this
        /// turns NeedRaiseTextChangingEvent off for nested actions and lets NotifyEvents flag their
        /// text and selection changes.
        /// </summary>
        protected virtual void NotifyTextChangingEvent(string result, OperationContext operationContext)
        {
            if (!this.CanRaiseEvents || !this.NeedRaiseTextChangingEvent)
            {
                return;
            }
            if (result != operationContext.OriginalText)
            {
                TextChangingEventArgs args = new TextChangingEventArgs(false, result);

                try
                {
                    this._isTextChanging = true;
                    this._textChangedInTextChanging = false;
                    this._selectionChangedInTextChanging = false;
                    OnTextChanging(args);
                    // If a handler changed the text or the selection through a nested action, the
                    // context's original values move to the current ones, so later comparisons and
                    // the undo check measure from the state the handler left.
                    if (this._textChangedInTextChanging)
                    {
                        operationContext.OriginalText = this.Text;
                    }
                    if (this._selectionChangedInTextChanging)
                    {
                        operationContext.OriginalSelectionStart = this.Segments.SelectionStart;
                        operationContext.OriginalSelectionEnd = this.Segments.SelectionEnd;
                    }
                }
                finally
                {
                    // The flags are cleared in the finally so that a throwing handler does not
                    // leave the executor in TextChanging mode.
                    this._textChangedInTextChanging = false;
                    this._selectionChangedInTextChanging = false;
                    this._isTextChanging = false;

                    // Cancel is honoured only for contexts created as cancellable; contexts from
                    // BeginExecuteAction ignore it.
                    if (args.Cancel && operationContext.CanCanceled)
                    {
                        operationContext.Canceled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the segments with the context's original values and raises InvalidInput,
        /// TextChanged and SelectionChanged in that order, each at most once; nothing is raised
        /// while events are suspended.
        /// </summary>
        protected virtual void NotifyEvents(OperationContext operationContext)
        {
            if (!this.CanRaiseEvents)
            {
                return;
            }
            // Any of HasInvalid, Fail, HasUnprocessedInput or BeepAndCancel raises InvalidInput.
            // The status starts as Valid and collects InvalidFormat, LengthLimit and the bound
            // flags, so Fail or BeepAndCancel alone reports Valid. Example: HasUnprocessedInput
            // plus GreaterThanUpperBound gives LengthLimit | GreaterThanUpperBound, while
            // GreaterThanUpperBound alone raises nothing.
            if ((operationContext.OperationResult & OperationResult.HasInvalid) == OperationResult.HasInvalid || (operationContext.OperationResult & OperationResult.Fail) == OperationResult.Fail || (operationContext.OperationResult & OperationResult.HasUnprocessedInput) == OperationResult.HasUnprocessedInput || (operationContext.OperationResult & OperationResult.BeepAndCancel) == OperationResult.BeepAndCancel)
            {
                InvalidStatus status = InvalidStatus.Valid;
                if ((operationContext.OperationResult & OperationResult.HasInvalid) == OperationResult.HasInvalid)
                {
                    status |= InvalidStatus.InvalidFormat;
                }
                if ((operationContext.OperationResult & OperationResult.HasUnprocessedInput) == OperationResult.HasUnprocessedInput)
                {
                    status |= InvalidStatus.LengthLimit;
                }
                if ((operationContext.OperationResult & OperationResult.LessThanLowerBound) == OperationResult.LessThanLowerBound)
                {
                    status |= InvalidStatus.LessThanLowerBound;
                }
                if ((operationContext.OperationResult & OperationResult.GreaterThanUpperBound) == OperationResult.GreaterThanUpperBound)
                {
                    status |= InvalidStatus.GreaterThanUpperBound;
                }
                this.OnInvalidInput(new InvalidInputEventArgs(status));
            }
            // A real text change ends any simulated Text, so later reads return the segments' own
            // text.
            if (this.Segments.Text != operationContext.OriginalText)
            {
                // Inside a TextChanging handler, this records the change so
                // NotifyTextChangingEvent can move the outer context's original values.
                if (this._isTextChanging)
                {
                    this._textChangedInTextChanging = true;
                }
                this._useSimulatedText = false;
                this.OnTextChanged(EventArgs.Empty);
            }
            // The selection counts as changed when either end moved, even if the text stayed the
            // same.
            if (this.Segments.SelectionStart != operationContext.OriginalSelectionStart || this.Segments.SelectionEnd != operationContext.OriginalSelectionEnd)
            {
                if (this._isTextChanging)
                {
                    this._selectionChangedInTextChanging = true;
                }
                this.OnSelectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same checks as the other overload, each gated by its fire flag. A suppressed TextChanged
        /// also leaves _useSimulatedText and the nested-change flag untouched.
        /// </summary>
        protected virtual void NotifyEvents(OperationContext operationContext, bool fireInvalidEvent, bool fireTextChangedEvent, bool fireSelectionChangedEvent)
        {
            if (!this.CanRaiseEvents)
            {
                return;
            }
            if (fireInvalidEvent)
            {
                if ((operationContext.OperationResult & OperationResult.HasInvalid) == OperationResult.HasInvalid || (operationContext.OperationResult & OperationResult.Fail) == OperationResult.Fail || (operationContext.OperationResult & OperationResult.HasUnprocessedInput) == OperationResult.HasUnprocessedInput || (operationContext.OperationResult & OperationResult.BeepAndCancel) == OperationResult.BeepAndCancel)
                {
                    InvalidStatus status = InvalidStatus.Valid;
                    if ((operationContext.OperationResult & OperationResult.HasInvalid) == OperationResult.HasInvalid)
                    {
                        status |= InvalidStatus.InvalidFormat;
                    }
                    if ((operationContext.OperationResult & OperationResult.HasUnprocessedInput) == OperationResult.HasUnprocessedInput)
                    {
                        status |= InvalidStatus.LengthLimit;
                    }
                    if ((operationContext.OperationResult & OperationResult.LessThanLowerBound) == OperationResult.LessThanLowerBound)
                    {
                        status |= InvalidStatus.LessThanLowerBound;
                    }
                    if ((operationContext.OperationResult & OperationResult.GreaterThanUpperBound) == OperationResult.GreaterThanUpperBound)
                    {
                        status |= InvalidStatus.GreaterThanUpperBound;
                    }
                    this.OnInvalidInput(new InvalidInputEventArgs(status));
                }
            }
            if (fireTextChangedEvent && (this.Segments.Text != operationContext.OriginalText))
            {
                if (this._isTextChanging)
                {
                    this._textChangedInTextChanging = true;
                }
                this._useSimulatedText = false;
                this.OnTextChanged(EventArgs.Empty);
            }
            if (fireSelectionChangedEvent)
            {
                if (this.Segments.SelectionStart != operationContext.OriginalSelectionStart || this.Segments.SelectionEnd != operationContext.OriginalSelectionEnd)
                {
                    if (this._isTextChanging)
                    {
                        this._selectionChangedInTextChanging = true;
                    }
                    this.OnSelectionChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Used after Begin/End edits, when the segments already hold the new text. Text is pointed
        /// at the original while handlers run and restored in the finally. The gate repeats
        /// NotifyTextChangingEvent's check, so the cache is set only when an event can be raised.
        /// </summary>
        protected virtual void NotifySimulatedTextChangingEvent(string result, OperationContext operationContext)
        {
            if (!this.CanRaiseEvents || !this.NeedRaiseTextChangingEvent)
            {
                return;
            }
            try
            {
                this._simulatedTextCache = operationContext.OriginalText;
                this._useSimulatedText = true;
                this.NotifyTextChangingEvent(result, operationContext);
            }
            finally
            {
                this._useSimulatedText = false;
                this._simulatedTextCache = string.Empty;
            }
        }
        #endregion Helper For Action

        #region Helper
        /// <summary>
        /// 构造并获取OperationContext
        /// </summary>
        /// <param name="useTransaction">
        /// 是否使用事务
        /// </param>
        /// <param name="notifyTextChanging">
        /// 是否通知修改前的事件
        /// </param>
        /// <returns>
        /// OperationContext的对象
        /// </returns>
        public OperationContext CreateOperationContext(bool useTransaction, bool notifyTextChanging, bool canCancel)
        {
            // Uses Text rather than Segments.Text, so a context created during a simulated
            // TextChanging starts from the simulated original.
            return new OperationContext(this.Text, this.Segments.SelectionStart, this.Segments.SelectionEnd, useTransaction, notifyTextChanging, canCancel);
        }
              
        /// <summary>
        /// Looks the name up in the action directory first; otherwise it treats the name as a type
        /// name for Type.GetType, which returns null instead of throwing and compares
        /// case-sensitively. Activator picks the constructor that matches actionArgs and throws
        /// MissingMethodException if none does. The as-cast gives null for a type that is not an
        /// ISegmentsAction.
        /// </summary>
        public ISegmentsAction CreateSegmentAction(string actionName, object[] actionArgs)
        {
            if (String.IsNullOrEmpty(actionName))
            {
                throw new ArgumentNullException("actionName");
            }

            Type actionType = null;
            if (!this._actionDirectory.TryGetValue(actionName, out actionType))
            {
                actionType = Type.GetType(actionName, false, false);
            }

            if (actionType != null)
            {
                return Activator.CreateInstance(actionType, actionArgs) as ISegmentsAction;
            }
            return null;
        }

        #endregion

        #region Event Handler
        /// <summary>
        /// Segment集合改变处理
        /// </summary>
        /// <param name="sender">Segments集合</param>
        /// <param name="e">Segments集合</param>
        private void SegmentCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Any structural change to the children resets undo; ClearUndo does nothing when undo
            // is off or running.
            this.ClearUndo();
        }
        #endregion Event Handler
        #endregion Function

        #region ISnapable Members
        public void SuspendRaiseEvents()
        {
            // Suspensions nest, and each needs a matching ResumeRaiseEvents.
            this._raiseEventsSuspendCount++;
        }

        public void ResumeRaiseEvents()
        {
            // Extra resumes are ignored, which keeps the count from going negative.
            if (this._raiseEventsSuspendCount > 0)
            {
                this._raiseEventsSuspendCount--;
            }
        }

        public object Snap()
        {
            // The package snapshots every object in SnapabeleObjects at this moment.
            return new SegmentsActionExecutorSnapPackage(this);
        }

        public void Revert(object snapPackage)
        {
            if (snapPackage == null)
            {
                return;
            }

            // Events are muted while each snapable object reverts, so the restore itself raises no
            // change notifications.
            this.SuspendRaiseEvents();

            SegmentsActionExecutorSnapPackage executionSnapPackage = snapPackage as SegmentsActionExecutorSnapPackage;

            // A package of another type is ignored and nothing is reverted; entries are applied in
            // the dictionary's enumeration order.
            if (executionSnapPackage != null)
            {
                // 对Execution内嵌的快照进行恢复
                foreach (KeyValuePair<ISnapable, object> kvp in executionSnapPackage.SnapPackages)
                {
                    kvp.Key.Revert(kvp.Value);
                }
            }

            this.ResumeRaiseEvents();
        }
        #endregion ISnapable Members

        #region SegmentsActionExecutorSnapPackage
        /// <summary>
        /// Maps each snapable object to its own snapshot; Dictionary.Add throws if the same object
        /// appears twice in SnapabeleObjects.
        /// </summary>
        protected internal class SegmentsActionExecutorSnapPackage : ICloneable
        {
            private Dictionary<ISnapable, object> _snapPackages;

            public SegmentsActionExecutorSnapPackage(SegmentsActionExecutor segmentsActionExecutor)
            {
                if (segmentsActionExecutor == null)
                {
                    throw new ArgumentNullException("segmentsActionExecutor");
                }

                this._snapPackages = new Dictionary<ISnapable, object>();

                foreach (ISnapable snapable in segmentsActionExecutor.SnapabeleObjects)
                {
                    this._snapPackages.Add(snapable, snapable.Snap());
                }
            }

            internal Dictionary<ISnapable, object> SnapPackages
            {
                get
                {
                    return this._snapPackages;
                }
            }

            #region ICloneable Members
            public object Clone()
            {
                // MemberwiseClone copies only the reference to the snapshot dictionary, so the
                // clone and the original share entries.
                return this.MemberwiseClone();
            }
            #endregion ICloneable Members
        }
        #endregion SegmentsActionExecutorSnapPackage
        #region IMemento Members

        /// <summary>
        /// The getter wraps a fresh snapshot in a Memento whose second argument is empty. The
        /// setter reverts only when the memento's State is a package of this class and ignores any
        /// other state.
        /// </summary>
        public IMemento CurrentMemento
        {
            get
            {
                return new Memento(((SegmentsActionExecutorSnapPackage)this.Snap()).Clone(), string.Empty);
            }
            set
            {
                if (value.State is SegmentsActionExecutorSnapPackage)
                {
                    this.Revert(((SegmentsActionExecutorSnapPackage)value.State).Clone());
                }
            }
        }

        #endregion IMemento Members

        #region ISupportUndo Members

        /// <summary>
        /// Undo toggles between the baseline and the latest state. Example: baseline "12", an
        /// action makes "123" (CanUndo true, no history). The first Undo saves "123" as history,
        /// restores "12" and resets the default selection; the next restores "123" and clears the
        /// history; a third starts over. The restore runs inside Begin/End so the usual events
        /// report it, and _isUndoing makes SupportUndo false meanwhile, so EndExecuteAction and
        /// ClearUndo leave the mementos in place.
        /// </summary>
        public void Undo()
        {
            if (this.CanUndo)
            {
                this._isUndoing = true;
                OperationContext operationContext = this.BeginExecuteAction();
                if (this._historyMemento == null)
                {
                    this._historyMemento = this.CurrentMemento;
                    this.CurrentMemento = this._initialMemento;
                    ((Segments)this.Segments).ResetDefaultSelection();
                }
                else
                {
                    this.CurrentMemento = this._historyMemento;
                    this._historyMemento = null;
                }
                this.EndExecuteAction(operationContext);
                this._isUndoing = false;
            }
        }

        /// <summary>
        /// Takes the current state as the new baseline and drops the history, so nothing is
        /// undoable until the next qualifying change; it does nothing while undo is unsupported or
        /// running.
        /// </summary>
        public void ClearUndo()
        {
            if (this.SupportUndo)
            {
                this._initialMemento = this.CurrentMemento;
                this._historyMemento = null;
                this._canUndo = false;
            }
        }

        public bool CanUndo
        {
            get { return this._canUndo; }
        }

        public bool SupportUndo
        {
            get
            {
                // Reporting false during an undo keeps the undo's own changes from touching the
                // undo state.
                if (this.IsUndoing) return false;

                return this._supportUndo;
            }
            set
            {
                // Turning undo on captures the baseline at once; turning it off drops both
                // mementos. Setting the same value again does nothing, so the baseline is not
                // reset.
                if (this._supportUndo != value)
                {
                    this._supportUndo = value;
                    if (value)
                    {
                        this._initialMemento = this.CurrentMemento;
                        this._historyMemento = null;
                        this._canUndo = false;
                    }
                    else
                    {
                        this._initialMemento = null;
                        this._historyMemento = null;
                        this._canUndo = false;
                    }
                }
            }
        }

        public bool IsUndoing
        {
            get { return this._isUndoing; }
        }

        #endregion ISupportUndo Members
    }
}
