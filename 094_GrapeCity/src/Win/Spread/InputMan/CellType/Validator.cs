/*
 * Adds validation to controls of type T: each control registered here gets its own context holding
 * its validate items, actions, flags and the results of its last run, kept in one dictionary. A
 * control is registered the first time any per-control accessor or validation call reaches
 * GetOrCreateControlInformation, which also hooks its Enter, validating, TextChanged and Disposed
 * events. On Enter the current text is saved. On validating, or on each text change when real-time
 * validation is on, the control's own items run first, then the default items if enabled. Failures
 * are stored in the context, and then the actions run on that context, which may restore the saved
 * text, clear the value or cancel the focus change. The nested ValidateItemCollection binds each
 * item to one target and owner, and ValidateItem is the abstract rule whose Validate override
 * decides pass or fail.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// 這個類別提供驗證功能。
    /// </summary>
    [
        ProvideProperty("ValidateItems", typeof(System.Windows.Forms.Control)),
        ProvideProperty("UseDefaultValidateItems", typeof(System.Windows.Forms.Control)),
        ProvideProperty("ValidateActions", typeof(System.Windows.Forms.Control)),
        ProvideProperty("UseDefaultValidateActions", typeof(System.Windows.Forms.Control)),
        ProvideProperty("SupportRealTimeValidating", typeof(System.Windows.Forms.Control)),
        Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.ValidatorDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457"),
        ToolboxItem(false),
    ]
    internal class Validator<T> : Component, IExtenderProvider where T : Control
    {
        #region fields
        /// <summary>
        /// Maps each registered control to its context; entries are added only by
        /// GetOrCreateControlInformation and removed when the control is disposed or when this
        /// component is disposed.
        /// </summary>
        readonly Dictionary<T, InternalValidateContext> _validateSetting = new Dictionary<T, InternalValidateContext>();
        /// <summary>
        /// Stays null until DefaultValidateItems is read or set; GetNeccessaryValidateItems reads
        /// this field directly, so it adds no defaults while the field is null.
        /// </summary>
        private ValidateItemCollection? _defaultValidateItems;
        /// <summary>
        /// Created lazily by the DefaultValidateActions getter, which GetNeccessaryActions reads,
        /// so it is materialized during action lookup.
        /// </summary>
        private NamedObjectCollection<ValidateAction>? _defaultValidateActions;

        #endregion

        #region Constructors
        /// <summary>
        /// 初始化 <see cref="Validator"/> 類別的新執行個體。
        /// </summary>
        public Validator()
            : base()
        {
        }
        #endregion

        #region Dispose
        /// <summary>
        /// 釋放 <see cref="Validator"/> 類別的資源。
        /// </summary>
        /// <param name="disposing">當為 <c>true</c> 時表示要釋放 <see cref="Component"/> 使用的所有資源；為 <c>false</c> 時表示只有 <see cref="Component"/> 所參考的受管理物件要釋放。</param>
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if unhooking a control throws.
            try
            {
                if (disposing && _validateSetting != null)
                {
                    // Clearing the dictionary happens after this loop, because modifying it while
                    // enumerating would invalidate the enumerator.
                    foreach (KeyValuePair<T, InternalValidateContext> p in _validateSetting)
                    {
                        if (p.Key != null)
                        {
                            // Unhooks through the same EditBase branch used at registration, so
                            // the handler removed is the one that was added.
                            EditBase? editbase = p.Key as EditBase;
                            if (editbase != null)
                            {
                                editbase.InternalAfterValidating -= InternalAfterValidating;
                            }
                            else
                            {
                                p.Key.Validating -= InternalAfterValidating;
                            }

                            p.Key.Enter -= control_Enter;
                            p.Key.TextChanged -= OnTargetControl_TextChanged;
                        }

                        if (p.Value != null)
                        {
                            // Clearing through ValidateItemCollection.OnClear resets each item's
                            // Target and Owner, so the items no longer point at this control.
                            p.Value.ValidateItems.Clear();
                            p.Value.Actions.Clear();
                        }
                    }

                    _validateSetting.Clear();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        #region public properities
        /// <summary>
        /// 取得或設定預設的驗證動作。
        /// </summary>
        [SRCategory("Category.Validator"),
        SRDescription("Validator.DefaultValidateActions"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Editor(
        "GrapeCity.Win.Spread.InputMan.CellType.Design.ValidtorValidateActionCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457",
        typeof(System.Drawing.Design.UITypeEditor))]
        public virtual NamedObjectCollection<ValidateAction> DefaultValidateActions
        {
            get
            {
                // If the setter stored null, the next read replaces it with a new empty
                // collection, so callers never see null here.
                if (_defaultValidateActions == null)
                {
                    _defaultValidateActions = new ValidateActionCollection();
                }

                return _defaultValidateActions;
            }
            set
            {
                _defaultValidateActions = value;
            }
        }

        /// <summary>
        /// 取得或設定預設的驗證條件。
        /// </summary>
        [SRCategory("Category.Validator"),
        SRDescription("Validator.DefaultValidateItems"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual ValidateItemCollection DefaultValidateItems
        {
            get
            {
                // Same lazy rule as DefaultValidateActions: a null value set earlier is replaced
                // by an empty collection on the next read.
                if (_defaultValidateItems == null)
                {
                    _defaultValidateItems = new ValidateItemCollection();
                }

                return _defaultValidateItems;
            }
            set
            {
                _defaultValidateItems = value;
            }
        }
        #endregion

        #region IExtenderProvider Members
        /// <summary>
        /// 取得指定靠設計時繼承的驗證條件。
        /// </summary>
        /// <param name="control">目標。</param>
        /// <returns>驗證條件集合。</returns>
        [SRCategory("Category.Validator"),
        SRDescription("Validator.ValidateItems"),
        MergableProperty(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        BroswerInValidator]
        public virtual ValidateItemCollection GetValidateItems(Control control)
        {
            // Extender accessors reject a control that is not T with ArgumentException, and any
            // accepted control is registered by the call, even by a read.
            T? target = control as T;
            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // The cast holds for contexts built by GetOrCreateControlInformation, which stores a
            // ValidateItemCollection whose Owner and Target are set.
            return (ValidateItemCollection)GetOrCreateControlInformation(target).ValidateItems;
        }

        /// <summary>
        /// 取得指定靠設計時繼承的驗證動作。
        /// </summary>
        /// <param name="control">目標。</param>
        /// <returns>驗證動作集合。</returns>
        [SRCategory("Category.Validator"),
        SRDescription("Validator.ValidateActions"),
        MergableProperty(false),
        Editor(
        "GrapeCity.Win.Spread.InputMan.CellType.Design.ValidtorValidateActionCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457",
        typeof(System.Drawing.Design.UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        BroswerInValidator]
        public virtual NamedObjectCollection<ValidateAction> GetValidateActions(Control control)
        {
            T? target = control as T;
            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // Returns the live per-control collection, so the designer's edits change what this
            // control validates with.
            return GetOrCreateControlInformation(target).Actions;
        }

        /// <summary>
        /// 取得指定控制項是否要使用預設的驗證條件。
        /// </summary>
        /// <param name="control">控制項。</param>
        /// <returns>true to use, false otherwise.</returns>
        [SRCategory("Category.Validator"),
        SRDescription("Validator.UseDefaultValidateItems"),
        MergableProperty(false),
        DefaultValue(false),
        BroswerInValidator]
        public bool GetUseDefaultValidateItems(Control control)
        {
            T? target = control as T;
            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // Default items are added after the control's own items only while this flag is true.
            return GetOrCreateControlInformation(target).UseDefaultValidateItems;
        }

        /// <summary>
        /// 設定指定控制項是否要使用預設的驗證條件。
        /// </summary>
        /// <param name="control">控制項</param>
        /// <param name="useDefaultValidateItems">指定是否使用預設的驗證條件。</param>
        public void SetUseDefaultValidateItems(Control control, bool useDefaultValidateItems)
        {
            T? target = control as T;
            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // Takes effect on the next validation run, because GetNeccessaryValidateItems rebuilds
            // the item list on every run.
            GetOrCreateControlInformation(target).UseDefaultValidateItems = useDefaultValidateItems;
        }

        /// <summary>
        /// 取得指定控制項是否要使用預設的驗證動作。
        /// </summary>
        /// <param name="control">控制項。</param>
        /// <returns>true to use, false otherwise.</returns>
        [SRCategory("Category.Validator"),
        SRDescription("Validator.UseDefaultValidateActions"),
        MergableProperty(false),
        DefaultValue(false),
        BroswerInValidator]
        public virtual bool GetUseDefaultValidateActions(Control control)
        {
            T? target = control as T;
            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // When true, default actions run after the control's own actions.
            return GetOrCreateControlInformation(target).UseDefaultActions;
        }

        /// <summary>
        /// 設定指定控制項是否要使用預設的驗證動作。
        /// </summary>
        /// <param name="control">控制項。</param>
        /// <param name="useDefaultValidateActions">是否要使用預設的驗證動作。</param>
        public virtual void SetUseDefaultValidateActions(Control control, bool useDefaultValidateActions)
        {
            T? target = control as T;
            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // Read again by GetNeccessaryActions on every run and on every reset, so a change
            // applies to the next one.
            GetOrCreateControlInformation(target).UseDefaultActions = useDefaultValidateActions;
        }

        /// <summary>
        /// 取得指定控制項是否要進行即時檢查。
        /// </summary>
        /// <param name="control">控制項</param>
        /// <returns>true to use, false otherwise.</returns>
        [SRCategory("Category.Validator"),
        SRDescription("Validator.SupportRealTimeValidating"),
        MergableProperty(false),
        DefaultValue(false),
        BroswerInValidator]
        public virtual bool GetSupportRealTimeValidating(Control control)
        {
            T? target = control as T;
            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // OnTargetControl_TextChanged checks this on every text change before validating.
            return GetOrCreateControlInformation(target).SupportRealTimeValidating;
        }

        /// <summary>
        /// 設定指定控制項是否要進行即時檢查。
        /// </summary>
        /// <param name="control">控制項。</param>
        /// <param name="value">true 表示進行即時檢查，false 表示否。</param>
        public virtual void SetSupportRealTimeValidating(Control control, bool value)
        {
            T? target = control as T;
            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // Setting it registers the control, so its TextChanged handler is in place from then
            // on.
            GetOrCreateControlInformation(target).SupportRealTimeValidating = value;
        }
        #endregion

        #region interface

        /// <summary>
        /// 取得已註冊控制項的所有驗證未通過的驗證條件。
        /// </summary>
        /// <returns>已註冊控制項的所有驗證未通過的驗證條件。</returns>
        public Dictionary<T, CollectionBase<ValidateItem>> GetInvalidItems()
        {
            // Passing false for the last argument keeps every registered control in the result,
            // with an empty list for a control that passes. Each control is validated again first,
            // without running actions.
            return InternalGetInvalidItems(true, true, false);
        }

        /// <summary>
        /// 取得指定目標驗證未通過的驗證條件。
        /// </summary>
        /// <param name="control">目標。</param>
        /// <returns>驗證未通過的驗證條件。</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CollectionBase<ValidateItem> GetInvalidItems(Control control)
        {
            T? target = control as T;
            // An unknown control gets an empty collection without being registered, unlike the
            // extender accessors.
            if (target == null || !_validateSetting.ContainsKey(target))
            {
                return new CollectionBase<ValidateItem>();
            }

            // Revalidates this control without actions, and reports shared default items with a
            // null Target.
            return InternalGetInvalidItems(target, true, true);
        }

        /// <summary>
        /// 檢查已註冊的控制項，不進行最終驗證動作。
        /// </summary>
        public void Validate()
        {
            // Passes true, so every registered control runs its items and then its actions.
            Validate(true);
        }

        /// <summary>
        /// 檢查指定目標，不進行最終驗證動作。
        /// </summary>
        /// <param name="target">目標。</param>
        public void Validate(T target)
        {
            // Only registered controls are validated, and this path passes false for actions, so
            // no restore, clear or focus cancel happens.
            if (target != null && _validateSetting.ContainsKey(target))
            {
                InternalValidate(target, false, false);
            }
        }

        /// <summary>
        /// 重設所有被檢查過的控制項的檢查狀態。
        /// </summary>
        public void ResetValidationState()
        {
            if (_validateSetting == null)
            {
                return;
            }

            // Each registered control has its results cleared and its actions reset.
            foreach (KeyValuePair<T, InternalValidateContext> pair in _validateSetting)
            {
                ResetValidationState(pair.Key);
            }
        }

        /// <summary>
        /// 重設指定控制項的檢查狀態。
        /// </summary>
        /// <param name="control">控制項。</param>
        public void ResetValidationState(Control control)
        {
            T? target = control as T;

            if (target == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", typeof(T)!));
            }

            // Results are cleared before the actions reset, so each action's InternalResetAction
            // sees a valid, empty context.
            ClearValidateContextInformation(target);
            ClearValidationActions(target);
        }

        /// <summary>
        /// 取得驗證未通過的控制項。
        /// </summary>
        /// <returns>驗證未通過的控制項集合。</returns>
        public List<T> GetInvalidControls()
        {
            // Revalidates every registered control and keeps only those with at least one failing
            // item. The list follows the dictionary's enumeration order.
            Dictionary<T, CollectionBase<ValidateItem>>? invalidItems = GetInvalidItems(true);
            List<T> controls = new List<T>();
            foreach (KeyValuePair<T, CollectionBase<ValidateItem>> pair in invalidItems)
            {
                controls.Add(pair.Key);
            }

            return controls;
        }

        /// <summary>
        /// 取得已註冊控制項的所有驗證未通過的驗證條件。
        /// </summary>
        /// <param name="ignorenvoZoControls">是否忽略未驗證的控制項。</param>
        /// <returns>已註冊控制項的所有驗證未通過的驗證條件。</returns>
        public Dictionary<T, CollectionBase<ValidateItem>> GetInvalidItems(bool ignorenvoZoControls)
        {
            // With true, controls with no failures are left out. For example, three registered
            // controls with only one failing give a one-entry dictionary.
            return InternalGetInvalidItems(true, true, ignorenvoZoControls);
        }

        /// <summary>
        /// 取出指定目標所有驗證未通過項目的錯誤訊息。
        /// </summary>
        /// <param name="target">目標控制項。</param>
        /// <returns>錯誤訊息集合。</returns>
        public List<string> GetInvalidMessages(Control target)
        {
            // Uses the failures stored by the last run and does not validate again, so the result
            // can be stale after the text changes.
            T? validTarget = target as T;
            if (validTarget == null || !_validateSetting.ContainsKey(validTarget))
            {
                return new List<string>();
            }

            return InternalGetInvalidMessages(validTarget!);
        }
        #endregion

        #region Serialize

        /// <summary>
        /// Follows the ShouldSerialize naming pattern the designer uses for extender properties, so
        /// actions are written only when the control has its own.
        /// </summary>
        internal bool ShouldSerializeValidateActions(Control control)
        {
            T? target = control as T;
            return GetOrCreateControlInformation(target!).HasActions;
        }

        internal bool ShouldSerializeValidateItems(Control control)
        {
            T? target = control as T;
            return GetOrCreateControlInformation(target!).HasValidateItems;
        }

        /// <summary>
        /// Reading DefaultValidateActions creates it if needed, so this reports false for a
        /// collection that was never filled.
        /// </summary>
        internal bool ShouldSerializeDefaultValidateActions()
        {
            return DefaultValidateActions != null && DefaultValidateActions.Count != 0;
        }

        internal bool ShouldSerializeDefaultValidateItems()
        {
            return DefaultValidateItems != null && DefaultValidateItems.Count != 0;
        }

        internal bool ShouldSerializeUseDefaultValidateItems(T target)
        {
            // Only a true value is serialized; ResetUseDefaultValidateItems sets
            // the flag back to false.
            return GetOrCreateControlInformation(target).UseDefaultValidateItems;
        }

        /// <summary>
        /// Pairs with ShouldSerializeUseDefaultValidateItems so the designer can restore the false
        /// default.
        /// </summary>
        internal void ResetUseDefaultValidateItems(T target)
        {
            GetOrCreateControlInformation(target).UseDefaultValidateItems = false;
        }
        #endregion

        /// <summary>
        /// Runs every registered control in turn, with actions when doAction is true and never in
        /// real-time mode.
        /// </summary>
        private void Validate(bool doAction)
        {
            foreach (KeyValuePair<T, InternalValidateContext> pair in _validateSetting)
            {
                InternalValidate(pair.Key, doAction, false);
            }
        }

        /// <summary>
        /// Forwards with ignoreValueProcess false, so a non-real-time run may restore or clear the
        /// value.
        /// </summary>
        internal InternalValidateContext InternalValidate(T target, bool doActions, bool isRealTimeValidating)
        {
            return InternalValidate(target, doActions, isRealTimeValidating, false);
        }

        internal InternalValidateContext InternalValidate(T target, bool doActions, bool isRealTimeValidating, bool ignoreValueProcess)
        {
            // Per-run state is reset before the items run: earlier failures are dropped,
            // ValueProcess returns to Keep and NeedPreventFocus to false. An action from a
            // previous run therefore cannot carry a restore or focus cancel into this one.
            InternalValidateContext context = GetOrCreateControlInformation(target);
            context.IsRealTimeValidating = isRealTimeValidating;
            context.IgnoreValueProcessAction = ignoreValueProcess;
            context.InvalidItems.Clear();
            context.ValueProcess = ValueProcessOption.Keep;
            context.NeedPreventFocus = false;
            // Items run before actions, so DoActions reads the failures of this run.
            InternalValidate(context);

            if (doActions)
            {
                DoActions(target);
            }

            return context;
        }

        /// <summary>
        /// Runs each enabled item against the shared context and collects the failing ones. With no
        /// items at all it returns before IsValid is written, so IsValid keeps its previous value.
        /// </summary>
        private void InternalValidate(InternalValidateContext context)
        {
            T? control = context.Target as T;
            if (control == null)
            {
                return;
            }

            CollectionBase<ValidateItem> collection = GetNeccessaryValidateItems(control);
            if (collection == null || collection.Count == 0)
            {
                return;
            }

            foreach (ValidateItem item in collection)
            {
                if (item != null && item.Enable)
                {
                    // Default items are shared by every control that uses them, so Target is
                    // reassigned to the current control before each run. For example, one default
                    // item used by two text boxes points at whichever box is being validated.
                    item.Target = control;
                    if (!item.InternalValidate(context))
                    {
                        context.InvalidItems.Add(item);
                    }
                }
            }

            context.IsValid = context.InvalidItems.Count == 0;
        }

        private void DoActions(T control)
        {
            // Passes false for needValidate so this run's results are read as they are, with every
            // item's Target set to this control.
            CollectionBase<ValidateItem> invalidvalidates = InternalGetInvalidItems(control, false, false);

            CollectionBase<ValidateAction> action = GetNeccessaryActions(control);
            // Without any actions, IsValid and InvalidMessages are not touched here.
            if (action != null && action.Count > 0)
            {
                InternalValidateContext context = GetOrCreateControlInformation(control);
                context.IsValid = invalidvalidates == null ||
                                       invalidvalidates.Count == 0;
                if (invalidvalidates != null && invalidvalidates.Count > 0)
                {
                    // Messages are joined with line breaks. When nothing failed, InvalidMessages
                    // keeps whatever text it held before.
                    context.InvalidMessages = GetInvalidMessagesFromValidateItems(invalidvalidates);
                }

                DoActions(control, action);
            }
        }

        private void DoActions(T control, CollectionBase<ValidateAction> actions)
        {
            InternalValidateContext context = GetOrCreateControlInformation(control);

            // Every action receives the same context, and an action may set ValueProcess or
            // NeedPreventFocus for the steps after this loop.
            foreach (ValidateAction item in actions)
            {
                if (item != null)
                {
                    item.InternalDoAction(context);
                }
            }

            // In real-time runs the value is never replaced, so typing is not undone keystroke by
            // keystroke. On leave, Restore puts back the text saved at Enter, and Clear empties
            // the control.
            if (!context.IsRealTimeValidating && !context.IgnoreValueProcessAction)
            {
                if (context.ValueProcess == ValueProcessOption.Restore)
                {
                    RestroeOldData(control, GetOrCreateControlInformation(control));
                }
                else if (context.ValueProcess == ValueProcessOption.Clear)
                {
                    ClearValue(control);
                }
            }
        }

        /// <summary>
        /// Either returns the existing context or builds a new one. A new context gets an owned
        /// items collection bound to the target and an evidence object tied to this validator, and
        /// its event handlers are hooked before it is stored.
        /// </summary>
        internal InternalValidateContext GetOrCreateControlInformation(T target)
        {
            if (_validateSetting.TryGetValue(target, out InternalValidateContext? information))
            {
                return information;
            }

            information = new InternalValidateContext();
            information.ValidateItems = new ValidateItemCollection();
            information.Evidence = new InternalValidateContext.ValidationEvidence(this);
            information.Target = target;
            ((ValidateItemCollection)information.ValidateItems).Owner = this;
            ((ValidateItemCollection)information.ValidateItems).Target = target;

            // An EditBase reports validation through InternalAfterValidating, and any other
            // control through the standard Validating event. Both run the same handler.
            EditBase? editbase = target as EditBase;
            if (editbase != null)
            {
                editbase.InternalAfterValidating += InternalAfterValidating;
            }
            else
            {
                target.Validating += InternalAfterValidating;
            }

            // Enter records the text that a later Restore action brings back.
            target.Enter += control_Enter;

            // Disposal of the control removes its entry, so a disposed control is not revalidated
            // by Validate or GetInvalidItems.
            target.Disposed += OnTargetControlDisposed;
            target.TextChanged += OnTargetControl_TextChanged;

            // TryGetValue above returned false, so Add does not meet a duplicate key.
            _validateSetting.Add(target, information);

            return information;
        }

        /// <summary>
        /// Reverses every subscription made at registration and then removes the entry.
        /// </summary>
        private void OnTargetControlDisposed(object? sender, EventArgs e)
        {
            T? target = sender as T;

            if (target == null)
            {
                return;
            }

            EditBase? editbase = target as EditBase;
            if (editbase != null)
            {
                editbase.InternalAfterValidating -= InternalAfterValidating;
            }
            else
            {
                target.Validating -= InternalAfterValidating;
            }

            target.Enter -= control_Enter;

            target.Disposed -= OnTargetControlDisposed;
            target.TextChanged -= OnTargetControl_TextChanged;
            _validateSetting.Remove(target);
        }

        /// <summary>
        /// Overridable; the base version keeps only Text, and a null control is rejected.
        /// </summary>
        internal virtual void SaveOldData(T edit, InternalValidateContext old)
        {
            if (edit == null)
            {
                throw new ArgumentNullException(nameof(edit));
            }

            old.Text = edit.Text;
        }

        /// <summary>
        /// Writes back the Text stored by SaveOldData. Setting Text raises TextChanged, which may
        /// start a real-time run.
        /// </summary>
        internal virtual void RestroeOldData(T edit, InternalValidateContext old)
        {
            if (old != null && edit != null)
            {
                edit.Text = old.Text;
            }
        }

        /// <summary>
        /// An EditBase empties itself through its own Clear, and any other control gets an empty
        /// Text.
        /// </summary>
        internal virtual void ClearValue(T edit)
        {
            EditBase? editbase = edit as EditBase;
            if (editbase != null)
            {
                editbase.Clear();
            }
            else   if (edit != null)
            {
                edit.Text = string.Empty;
            }
        }

        /// <summary>
        /// Builds a new list on each call: the control's own items first, then the default items
        /// when enabled. For example, 2 own items and 3 defaults give 5 items in that order.
        /// </summary>
        private CollectionBase<ValidateItem> GetNeccessaryValidateItems(T edit)
        {
            InternalValidateContext context = GetOrCreateControlInformation(edit);

            CollectionBase<ValidateItem> result = new CollectionBase<ValidateItem>();
            if (context.HasValidateItems)
            {
                foreach (ValidateItem item in context.ValidateItems)
                {
                    result.Add(item);
                }
            }

            if (context.UseDefaultValidateItems && _defaultValidateItems != null)
            {
                // Default items lose their Target here. InternalValidate assigns the current
                // control again before running each one.
                foreach (ValidateItem? item in _defaultValidateItems)
                {
                    if (item != null)
                    {
                        item.Target = default;
                    }
                }

                result.AddRange(_defaultValidateItems);
            }

            return result;
        }

        /// <summary>
        /// Joins the non-empty messages, one per line, and TrimEnd(null) strips the trailing
        /// newline. For example, messages "A", "" and "B" give "A", a line break and "B". A null
        /// collection gives an empty string.
        /// </summary>
        private string? GetInvalidMessagesFromValidateItems(System.Collections.IEnumerable? collection)
        {
            if (collection == null)
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder();
            foreach (ValidateItem item in collection)
            {
                if (item != null && !string.IsNullOrEmpty(item.InvalidMessage))
                {
                    result.AppendLine(item.InvalidMessage);
                }
            }

            return result.ToString().TrimEnd(null);
        }

        /// <summary>
        /// Own actions come first, then default actions when enabled. This list is used both for
        /// running and for resetting.
        /// </summary>
        private CollectionBase<ValidateAction> GetNeccessaryActions(T edit)
        {
            InternalValidateContext context = GetOrCreateControlInformation(edit);

            CollectionBase<ValidateAction> result = new CollectionBase<ValidateAction>();

            if (context.HasActions)
            {
                result.AddRange(context.Actions);
            }

            if (context.UseDefaultActions && DefaultValidateActions != null && DefaultValidateActions.Count > 0)
            {
                result.AddRange(DefaultValidateActions);
            }

            return result;
        }

        /// <summary>
        /// The needValidate and setSharedTargetToNull arguments are passed through unchanged for
        /// each registered control.
        /// </summary>
        private Dictionary<T, CollectionBase<ValidateItem>> InternalGetInvalidItems(bool needValidate, bool setSharedTargetToNull, bool ignorenvoZoControls)
        {
            Dictionary<T, CollectionBase<ValidateItem>> result = new Dictionary<T, CollectionBase<ValidateItem>>();

            foreach (KeyValuePair<T, InternalValidateContext> pair in _validateSetting)
            {
                CollectionBase<ValidateItem> items = InternalGetInvalidItems(pair.Key, needValidate, setSharedTargetToNull);
                // When ignorenvoZoControls is false, every registered control appears in the
                // result, even with an empty list.
                if (ignorenvoZoControls == false || (items != null && items.Count != 0))
                {
                    result.Add(pair.Key, items);
                }
            }

            return result;
        }

        /// <summary>
        /// An unregistered control gets an empty collection. With needValidate true, the items run
        /// again without actions before the failures are copied.
        /// </summary>
        private CollectionBase<ValidateItem> InternalGetInvalidItems(T target, bool needValidate, bool setSharedTargetToNull)
        {
            if (target == null || !_validateSetting.ContainsKey(target))
            {
                return new CollectionBase<ValidateItem>();
            }

            if (needValidate)
            {
                InternalValidate(target, false, false);
            }

            CollectionBase<ValidateItem> items = new CollectionBase<ValidateItem>();
            // Copies into a new collection, so callers can change the result without touching the
            // context's InvalidItems.
            ArrayList invalidItems = GetOrCreateControlInformation(target).InvalidItems;
            foreach (ValidateItem? item in invalidItems)
            {
                if (item != null)
                {
                    // A failing default item is shared, so with setSharedTargetToNull it is
                    // reported with a null Target instead of one particular control. Reading
                    // DefaultValidateItems creates that collection if it is missing.
                    if (setSharedTargetToNull && DefaultValidateItems.Contains(item))
                    {
                        item.Target = default;
                    }
                    else
                    {
                        item.Target = target;
                    }

                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Reads the last results without revalidating and adds one entry per failing item,
        /// including null or empty messages. GetInvalidMessagesFromValidateItems skips those
        /// instead.
        /// </summary>
        private List<string?> InternalGetInvalidMessages(T target)
        {
            CollectionBase<ValidateItem> items = InternalGetInvalidItems(target, false, false);
            List<string?> invalidMessages = new List<string?>();
            if (items.Count > 0)
            {
                foreach (ValidateItem item in items)
                {
                    invalidMessages.Add(item.InvalidMessage);
                }
            }

            return invalidMessages;
        }

        /// <summary>
        /// Resets only result state; ValueProcess and NeedPreventFocus are left for the next run's
        /// reset. Calling this registers the control if needed.
        /// </summary>
        internal virtual void ClearValidateContextInformation(T? target)
        {
            if (target == null)
            {
                return;
            }

            InternalValidateContext context = GetOrCreateControlInformation(target);
            if (context == null)
            {
                return;
            }

            context.IsValid = true;
            context.IsRealTimeValidating = false;
            context.InvalidItems.Clear();
            context.InvalidMessages = string.Empty;
        }

        internal virtual void ClearValidationActions(T? target)
        {
            if (target == null)
            {
                return;
            }

            InternalValidateContext context = GetOrCreateControlInformation(target);
            if (context == null)
            {
                return;
            }

            // Resets both own and default actions when their flags are on, mirroring what
            // DoActions would run.
            CollectionBase<ValidateAction> actions = GetNeccessaryActions(target);
            foreach (ValidateAction item in actions)
            {
                item?.InternalResetAction(context);
            }
        }

        private void InternalAfterValidating(object? sender, CancelEventArgs e)
        {
            if (_validateSetting == null)
            {
                return;
            }

            T? target = sender as T;

            if (target == null)
            {
                return;
            }

            // A full run with actions in non-real-time mode, so Restore or Clear may change the
            // value as the control is left.
            InternalValidateContext context = InternalValidate(target, true, false);

            //Prevent focus 
            //If realtime validating need to prevent focus, when user input the character does not match the format.
            e.Cancel |= context.NeedPreventFocus;
        }

        /// <summary>
        /// Real-time path: skipped in design mode and for controls without
        /// SupportRealTimeValidating, and the run passes true for real-time so the value is never
        /// restored or cleared.
        /// </summary>
        private void OnTargetControl_TextChanged(object? sender, EventArgs e)
        {
            if (base.DesignMode)
            {
                return;
            }

            if (_validateSetting == null)
            {
                return;
            }

            T? target = sender as T;
            if (target == null)
            {
                return;
            }

            // The cast above made target a T, so this accessor does not throw here.
            if (!GetSupportRealTimeValidating(target))
            {
                return;
            }

            InternalValidate(target, true, true);
        }

        private void control_Enter(object? sender, EventArgs e)
        {
            T? target = sender as T;
            if (target == null)
            {
                return;
            }

            // Saves the baseline for a later Restore each time the control gains focus, and
            // registers the control if needed.
            SaveOldData(target, GetOrCreateControlInformation(target));
        }

        /// <summary>
        /// The designer offers the provided properties only on objects of type T.
        /// </summary>
        public virtual bool CanExtend(object extendee)
        {
            return extendee is T;
        }

        /// <summary>
        /// Provide validate item collection.
        /// </summary>
        [MergableProperty(false)]
        [ObfuscationAttribute(Exclude = true)]
        [SuppressMessage("Microsoft.Maintainability", "CA1034:NestedTypesShouldNotBeVisible", Justification = "It is a factor to distinguish succeed form loser in this demand.")]
        internal class ValidateItemCollection : NamedObjectCollection<ValidateItem>
        {
            /// <summary>
            /// The control that items added to this collection are bound to; it stays null for the
            /// default items collection.
            /// </summary>
            T? _target;
            Validator<T>? _owner;

            internal T? Target
            {
                get
                {
                    return _target;
                }

                // Null is rejected, so once bound the collection cannot be unbound through this
                // setter.
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException(nameof(value));
                    }

                    _target = value;
                }
            }

            internal Validator<T>? Owner
            {
                get
                {
                    return _owner;
                }

                set
                {
                    _owner = value;
                }
            }

            /// <summary>
            /// 將項目陣列新增到集合結尾。
            /// </summary>
            /// <param name="value">項目陣列。</param>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public sealed override void AddRange(ValidateItem[] value)
            {
                base.AddRange(value);
            }

            /// <summary>
            /// 將 <paramref name="value"/> 的項目新增到集合結尾。
            /// </summary>
            /// <param name="value">成員集合。</param>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public void AddRange(object[] value)
            {
                // Every element is type-checked before InnerAddRange is called, so a bad element
                // throws before anything is handed on.
                for (int i = 0; i < value.Length; ++i)
                {
                    if (!(value[i] is ValidateItem))
                    {
                        throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", $"{typeof(ValidateItem)}" + " type."));
                    }
                }

                InnerAddRange(value);
            }

            /// <summary>
            /// 在成員插入之前進行處理。
            /// </summary>
            /// <param name="index">指定集合中項目之索引。</param>
            /// <param name="value">插入的項目。</param>
            protected override void OnInsert(int index, object value)
            {
                // AddProcess runs before the base insert, so an item bound to another target or
                // already present is rejected before it enters. Binding to Target and Owner
                // happens after the insert.
                AddProcess(value);
                base.OnInsert(index, value);

                ValidateItem item = (ValidateItem)value;
                item.Target = Target;
                item.Owner = this;
            }

            /// <summary>
            /// 在新增之前進行處理。
            /// </summary>
            /// <param name="value">成員集合。</param>
            protected override void OnAddRange(object[] value)
            {
                // Checks the whole batch first, including duplicates inside the batch, and binds
                // each item only after the base add.
                OnValidateNewItems(null, value);
                base.OnAddRange(value);

                foreach (ValidateItem item in value)
                {
                    item.Target = Target;
                    item.Owner = this;
                }
            }

            /// <summary>
            /// 在移除成員之前進行處理。
            /// </summary>
            /// <param name="index">要移除之項目的索引。</param>
            /// <param name="value">要移除的項目。</param>
            protected override void OnRemove(int index, object value)
            {
                // Only an item still in the list is detached, so removing a foreign item leaves
                // its Target and Owner alone.
                ValidateItem? item = value as ValidateItem;
                if (Contains(item) && item != null)
                {
                    item.Target = default;
                    item.Owner = null;
                }

                base.OnRemove(index, value);
            }

            /// <summary>
            /// 在清除項目集合之前進行處理。
            /// </summary>
            protected override void OnClear()
            {
                // Items are detached before the base clear, while List still holds them.
                foreach (ValidateItem filter in List)
                {
                    filter.Target = default;
                    filter.Owner = null;
                }

                base.OnClear();
            }

            /// <summary>
            /// 在設定項目集合值之前進行處理。
            /// </summary>
            /// <param name="index">指定集合中項目之索引。</param>
            /// <param name="oldValue">成員原來的值。</param>
            /// <param name="newValue">成員的新值。</param>
            protected override void OnSet(int index, object oldValue, object newValue)
            {
                // The new item gets the same checks as an insert. When old and new differ, the old
                // item is detached and the new one is bound to this collection's target.
                AddProcess(newValue);

                if (oldValue != newValue)
                {
                    ValidateItem? oldItem = oldValue as ValidateItem;
                    if (oldItem != null)
                    {
                        oldItem.Target = default;

                        oldItem.Owner = null;
                    }

                    ValidateItem newItem = (ValidateItem)newValue;
                    if (newItem != null)
                    {
                        newItem.Target = Target;
                        newItem.Owner = this;
                    }
                }

                base.OnSet(index, oldValue, newValue);
            }

            /// <summary>
            /// 當驗證項目集合或個別成員於處理指定動作時執行。
            /// </summary>
            /// <param name="value">成員。</param>
            protected override void OnValidate(object value)
            {
                // Rejects anything that is not a ValidateItem, including null, with
                // ArgumentNullException.
                base.OnValidate(value);

                ValidateItem? item = value as ValidateItem;
                if (item == null)
                {
                    throw new ArgumentNullException("validateItem");
                }
            }

            /// <summary>
            /// 傳回表示這個 String 的字串。
            /// </summary>
            /// <returns>字串。</returns>
            public override string ToString()
            {
                // For example, a collection bound to a control named textBox1 with two items gives
                // "Target:textBox1,Count:2".
                return String.Format("Target:{0},Count:{1}", Target == null ? "null" : Target.Name, Count.ToString());
            }

            /// <summary>
            /// An item with no Target, or with this collection's Target, may be added. An item
            /// already bound to control A throws when added to control B's collection, and an item
            /// already present throws as a duplicate.
            /// </summary>
            private void AddProcess(object value)
            {
                ValidateItem? item = value as ValidateItem;
                if (item!.Target != null && item.Target != Target)
                {
                    throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddInTwoCollection", item.ToString()));
                }

                if (Contains(item))
                {
                    throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddTwice", item.ToString()));
                }
            }

            protected virtual void OnValidateNewItems(object? oldItem, object[] newItems)
            {
                foreach (object obj in newItems)
                {
                    ValidateItem? newItem = obj as ValidateItem;
                    if (newItem!.Target != null && newItem.Target != Target)
                    {
                        throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddInTwoCollection", newItem.ToString()));
                    }

                    if (Contains(newItem))
                    {
                        throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddTwice", newItem.ToString()));
                    }
                }

                // Pairwise reference check within the batch; for example, items a, b, a fail at i
                // 0 and j 2.
                for (int i = 0; i < newItems.Length; ++i)
                {
                    for (int j = i + 1; j < newItems.Length; ++j)
                    {
                        if (newItems[i] == newItems[j])
                        {
                            throw new InvalidOperationException(SR.GetString("ArgumentException.CanNotAddTwice", newItems[i].ToString()));
                        }
                    }
                }
            }
        }

        [SuppressMessageAttribute("Microsoft.Maintainability", "CA1034:NestedTypesShouldNotBeVisible", Justification = "It is a factor to distinguish succeed form loser in this demand.")]
        internal abstract class ValidateItem : INamedObject
        {
            #region fields

            T? _target = default;
            internal readonly decimal defaultDecimal;
            internal readonly TimeSpan defaultTimespan;

            /// <summary>
            /// Filled in the constructor through the overridable GetDefaultInvalidMessage, so a
            /// derived override runs before the derived constructor body.
            /// </summary>
            string _alertMessage;
            ValidateItemCollection? _owner = null!;
            /// <summary>
            /// Items start enabled, and the validator skips disabled items without counting them as
            /// failures.
            /// </summary>
            bool _enable = true;
            internal bool DefaultValidateValue = true;
            string _name = string.Empty;
            /// <summary>
            /// Set by InternalValidate, so it is null until the validator first runs this item.
            /// </summary>
            private InternalValidateContext? _context;
            #endregion

            #region Constructors
            /// <summary>
            /// 初始化 <see cref="ValidateItem"/> 類型的新執行個體。目標應為 null。
            /// </summary>
            public ValidateItem()
            {
                _alertMessage = GetDefaultInvalidMessage();
            }
            #endregion

            #region Public Members

            /// <summary>
            /// 啟用或關閉此驗證條件。
            /// </summary>
            [SRDescription("Validator.ValidateItem.Enable"),
            DefaultValue(true)
            ]
            public bool Enable
            {
                get { return _enable; }
                set { _enable = value; }
            }

            /// <summary>
            /// Set by the owning collection and by the validator before each run; it is null for
            /// default items between runs.
            /// </summary>
            [Browsable(false)]
            public T? Target
            {
                get
                {
                    return _target;
                }

                internal set
                {
                    _target = value;
                }
            }

            internal InternalValidateContext? Context
            {
                get
                {
                    return _context;
                }
            }

            /// <summary>
            /// 取得或設定驗證未通過時的錯誤訊息。
            /// </summary>
            [SRDescription("Validator.ValidateItem.InvalidMessage")]
            public string InvalidMessage
            {
                get { return _alertMessage; }
                set { _alertMessage = value; }
            }

            /// <summary>
            /// 取得此驗證條件是否驗證通過。
            /// </summary>
            [Browsable(false)]
            public bool IsValid
            {
                // Not cached: each read runs Validate again, with whatever Context the last
                // validator run left behind.
                get
                {
                    return Validate();
                }
            }

            internal Validator<T>.ValidateItemCollection? Owner
            {
                get
                {
                    return _owner;
                }

                set
                {
                    _owner = value;
                }
            }

            /// <summary>
            /// The context is stored before Validate so the override can read it through Context
            /// during the run.
            /// </summary>
            internal bool InternalValidate(InternalValidateContext context)
            {
                _context = context;

                return Validate();
            }

            /// <summary>
            /// For overrides that need a control; it throws when the item is not bound, as with a
            /// default item outside a run.
            /// </summary>
            internal void CheckTarget()
            {
                if (Target == null)
                {
                    throw new InvalidOperationException("Target control should not be null");
                }
            }

            #endregion

            /// <summary>
            /// 驗證
            /// </summary>
            /// <returns></returns>
            protected abstract bool Validate();

            /// <summary>
            /// The base gives an empty message; a derived item supplies its own text, which also
            /// becomes the serialization default.
            /// </summary>
            internal virtual string GetDefaultInvalidMessage()
            {
                return string.Empty;
            }

            /// <summary>
            /// The message is serialized only when it differs from the default, and
            /// ResetInvalidMessage restores the default.
            /// </summary>
            internal bool ShouldSerializeInvalidMessage()
            {
                return _alertMessage != GetDefaultInvalidMessage();
            }

            internal void ResetInvalidMessage()
            {
                _alertMessage = GetDefaultInvalidMessage();
            }

            /// <summary>
            /// 取得或設定代表驗證條件的名稱。
            /// </summary>
            [
            DefaultValue(""),
            SRDescription("Validator.ValidateItem.Name")
            ]
            public string Name
            {
                get
                {
                    return _name;
                }
                // Null is rejected, while an empty name is allowed and is the default.
                set
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException(nameof(value));
                    }

                    _name = value;
                }
            }
        }
    }
}
