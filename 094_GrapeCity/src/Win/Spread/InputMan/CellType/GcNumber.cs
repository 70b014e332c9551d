/*
 * Wraps a NumberView and the NumberEditor it holds as a numeric edit control, exposing the
 * editor's value, range, rounding, sign, spin, calculator and side-button settings as control
 * properties. Most properties forward straight to InnerEditor or NumberView, which is created
 * lazily on first access, so the view exists once anything touches it. The view's drop-down and
 * pop-up notifications, and the editor's ValueChanged, are relayed through private handlers into
 * this control's own events, which are stored in the Events list under static keys. Value,
 * MinValue and MaxValue enforce a shared range: MinValue never exceeds MaxValue, both stay within
 * ±NumberMaxLimit, and Value is checked against them unless MaxMinBehavior is Keep. The
 * ShouldSerialize and Reset methods tell the designer which nested settings differ from their
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Design;

using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Core;
using GrapeCity.Win.Text;
using GrapeCity.Win.Views;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using NumberDisplayField = GrapeCity.Win.Spread.InputMan.CellType.Fields.NumberDisplayField;
    using NumberDisplayFieldCollection = GrapeCity.Win.Spread.InputMan.CellType.Fields.NumberDisplayFieldCollection;
    using NumberField = GrapeCity.Win.Spread.InputMan.CellType.Fields.NumberField;
    /// <summary>
    /// コンポーネントツールボックスで使用するスプレッドエディットコントロールです。
    /// 数値の入力に最適化された機能を提供を提供します。
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(GcNumber), "GcNumber.png"), ToolboxItem(false), DefaultProperty("Value")]
    [DefaultEvent("ValueChanged"),
    DefaultBindingProperty("Value"),
    Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcNumberDesigner, " + AssemblyRef.PluginInputManDesign),
    Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.NumberControlEditor," + AssemblyRef.PluginInputManDesign,
        typeof(System.ComponentModel.ComponentEditor)), SRDescription("ToolboxItemDescription.GcNumber")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GcNumber : FieldsEditorControl
    {
        /// <summary>
        /// Each key is a distinct object instance, so handlers for one event never mix with
        /// another's in the shared Events list, even though all keys have the same type.
        /// </summary>
        private static readonly object EventValueChanged = new object();
        private static readonly object DropDownOpeningEventKey = new object();
        private static readonly object DropDownOpenedEventKey = new object();
        private static readonly object DropDownClosingEventKey = new object();
        private static readonly object DropDownClosedEventKey = new object();
        private static readonly object PopUpOpeningEventKey = new object();
        private static readonly object PopUpOpenedEventKey = new object();
        private static readonly object PopUpClosingEventKey = new object();
        private static readonly object PopUpClosedEventKey = new object();

        /// <summary>
        /// 10^28 - 1, the largest 28-digit integer, which fits inside the decimal range; MaxValue
        /// and MinValue are clamped to this pair and reset to it.
        /// </summary>
        private const decimal NumberMaxLimit = 9999999999999999999999999999m;
        private const decimal NumberMinLimit = -9999999999999999999999999999m;

        #region AccessibleObject

        /// <summary>
        /// Supplies accessibility data that reports the ReadOnly state, exposes Text as the
        /// accessible value and lists side buttons as children.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new GcNumberAccessibleObject(this);
        }

        /// <summary>
        /// Accessibility wrapper whose child list mirrors SideButtons, one child per button, in
        /// collection order.
        /// </summary>
        private class GcNumberAccessibleObject : Framework.Spread.InputMan.CellType.Accessibility.GcControlAccessibleObject
        {
            public GcNumberAccessibleObject(GcNumber owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Owner cast back to the concrete control; it is null only if the owner is not a
            /// GcNumber, which the constructor's parameter type rules out.
            /// </summary>
            private GcNumber GcNumber
            {
                get
                {
                    return Owner as GcNumber;
                }
            }

            /// <summary>
            /// Adds the ReadOnly flag on top of the base state instead of replacing it, so focus,
            /// visibility and other base flags remain set.
            /// </summary>
            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates accessibleStates = base.State;
                    if (GcNumber.ReadOnly)
                    {
                        accessibleStates |= AccessibleStates.ReadOnly;
                    }
                    return accessibleStates;
                }
            }

            /// <summary>
            /// Reading and writing the accessible value goes through the control's Text, so a write
            /// takes the same path as Text, including its ArgumentException when the editor rejects
            /// the string.
            /// </summary>
            public override string Value
            {
                get
                {
                    return GcNumber.Text;
                }
                set
                {
                    GcNumber.Text = value;
                }
            }

            protected override AccessibleRole GetAccessibleRoleImpl()
            {
                return AccessibleRole.Text;
            }
            /// <summary>
            /// The child count matches SideButtons.Count, so GetChildCore accepts indexes 0 to
            /// Count - 1.
            /// </summary>
            public override int GetChildCount()
            {
                return GcNumber.SideButtons.Count;
            }
            /// <summary>
            /// Out-of-range indexes return null instead of throwing, so callers can probe freely.
            /// </summary>
            protected override AccessibleObject GetChildCore(int index)
            {
                if (index >= 0 && index < GcNumber.SideButtons.Count)
                {
                    // The "as" cast yields null when the inner button is not a view Control, and
                    // that null is passed on by the "?." below.
                    var view = GcNumber.SideButtons[index].InnerButton as Framework.Spread.InputMan.CellType.Views.Controls.Control;
                    // Only spin buttons are given a name here, built from the owner's Name and the
                    // index, for example "gcNumber1_0" for the first button; other button kinds
                    // keep whatever name they already had.
                    if (view is GrapeCity.Win.Views.SpinButtonView)
                    {
                        view.AccessibilityObject.Name = Owner.Name + "_" + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return view?.AccessibilityObject;
                }
                return null;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// メインイベントハンドラです。
        /// フィールド、値が変化した時に発生するイベントです。
        /// </summary>
        [SRCategory("Category.PropertyChanged"), SRDescription("GcNumber.ValueChanged")]
        public event EventHandler ValueChanged
        {
            // Handlers are stored in the Component Events list under EventValueChanged, so the
            // event costs no field until someone subscribes.
            add
            {
                this.Events.AddHandler(EventValueChanged, value);
            }
            remove
            {
                this.Events.RemoveHandler(EventValueChanged, value);
            }
        }

        /// <summary>
        /// ValueChanged イベントを発生します。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        ///</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            // While the control is initializing, value changes made by property setup raise no
            // ValueChanged, so subscribers see only changes made after initialization.
            if (this.Initializing)
            {
                return;
            }
            // The "as" cast yields null when nobody subscribed, and the null check then skips the
            // call.
            EventHandler eventHandler = this.Events[EventValueChanged] as EventHandler;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }
        /// <summary>
        /// DropDownボタンのドロップダウン展開前に発生するイベント。
        /// </summary>
        [SRCategory("Category.Action"), SRDescription("GcNumber.DropDownOpening")]
        public event EventHandler<DropDownOpeningEventArgs> DropDownOpening
        {
            add
            {
                this.Events.AddHandler(DropDownOpeningEventKey, value);
            }

            remove
            {
                this.Events.RemoveHandler(DropDownOpeningEventKey, value);
            }

        }

        /// <summary>
        /// Relays NumberView's DropDownOpened into this control's DropDownOpened event; it is
        /// attached when NumberView is first created and detached in Dispose.
        /// </summary>
        private void NumberView_DropDownOpened(object sender, EventArgs e)
        {
            OnDropDownOpened(e);
        }
        /// <summary>
        /// DropDownOpeningイベントハンドラ。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected virtual void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            // The args instance NumberView raised is passed through unchanged, so anything a
            // handler sets on it is visible to NumberView once this returns.
            EventHandler<DropDownOpeningEventArgs> handler = this.Events[DropDownOpeningEventKey] as EventHandler<DropDownOpeningEventArgs>;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// DropDownボタンのドロップダウン展開時に発生するイベント。
        /// </summary>
        [SRCategory("Category.Action"), SRDescription("GcNumber.DropDownOpened")]
        public event EventHandler DropDownOpened
        {
            add
            {
                this.Events.AddHandler(DropDownOpenedEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(DropDownOpenedEventKey, value);
            }
        }

        /// <summary>
        /// Relays NumberView's DropDownOpening, passing the same args object on to
        /// OnDropDownOpening.
        /// </summary>
        private void NumberView_DropDownOpening(object sender, DropDownOpeningEventArgs e)
        {
            OnDropDownOpening(e);
        }

        /// <summary>
        /// DropDownOpenedイベントハンドラ。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected virtual void OnDropDownOpened(EventArgs e)
        {
            EventHandler handler = this.Events[DropDownOpenedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// DropDownボタンのドロップダウン消去前に発生するイベント。
        /// </summary>
        [SRCategory("Category.Action"), SRDescription("GcNumber.DropDownClosing")]
        public event EventHandler<DropDownClosingEventArgs> DropDownClosing
        {
            add
            {
                this.Events.AddHandler(DropDownClosingEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(DropDownClosingEventKey, value);
            }
        }

        /// <summary>
        /// Relays NumberView's DropDownClosed into OnDropDownClosed.
        /// </summary>
        private void NumberView_DropDownClosed(object sender, EventArgs e)
        {
            OnDropDownClosed(e);
        }

        /// <summary>
        /// DropDownClosingイベントハンドラ。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected virtual void OnDropDownClosing(DropDownClosingEventArgs e)
        {
            EventHandler<DropDownClosingEventArgs> handler = this.Events[DropDownClosingEventKey] as EventHandler<DropDownClosingEventArgs>;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// DropDownボタンのドロップダウン消去後に発生するイベント。
        /// </summary>
        [SRCategory("Category.Action"), SRDescription("GcNumber.DropDownClosed")]
        public event EventHandler DropDownClosed
        {
            add
            {
                this.Events.AddHandler(DropDownClosedEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(DropDownClosedEventKey, value);
            }
        }

        /// <summary>
        /// Relays NumberView's DropDownClosing, passing the same args object on so handler changes
        /// reach the view.
        /// </summary>
        private void NumberView_DropDownClosing(object sender, DropDownClosingEventArgs e)
        {
            OnDropDownClosing(e);
        }
        /// <summary>
        /// DropDownClosedイベントハンドラ。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected virtual void OnDropDownClosed(EventArgs e)
        {
            EventHandler handler = this.Events[DropDownClosedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 計算ボタンのポップアップウィンドウオープン前に発生するイベント。
        /// </summary>
        [SRCategory("Category.Action"), SRDescription("GcNumber.PopupOpening")]
        public event EventHandler<PopUpOpeningEventArgs> PopUpOpening
        {
            add
            {
                this.Events.AddHandler(PopUpOpeningEventKey, value);
            }

            remove
            {
                this.Events.RemoveHandler(PopUpOpeningEventKey, value);
            }

        }
        /// <summary>
        /// Relays NumberView's PopupWindowOpenning into the PopUpOpening event; the view-side event
        /// name is spelled that way and must match it.
        /// </summary>
        private void NumberView_PopupWindowOpenning(object sender, PopUpOpeningEventArgs e)
        {
            OnPopUpOpening(e);
        }
        /// <summary>
        /// PopupOpeningイベントハンドラ。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected virtual void OnPopUpOpening(PopUpOpeningEventArgs e)
        {
            EventHandler<PopUpOpeningEventArgs> handler = this.Events[PopUpOpeningEventKey] as EventHandler<PopUpOpeningEventArgs>;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 計算ボタンのポップアップウィンドウオープン後に発生するイベント。
        /// </summary>
        [SRCategory("Category.Action"), SRDescription("GcNumber.PopupOpened")]
        public event EventHandler PopUpOpened
        {
            add
            {
                this.Events.AddHandler(PopUpOpenedEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(PopUpOpenedEventKey, value);
            }
        }
        /// <summary>
        /// Relays NumberView's PopupWindowOpened into OnPopUpOpened.
        /// </summary>
        private void NumberView_PopupWindowOpened(object sender, EventArgs e)
        {
            OnPopUpOpened(e);
        }
        /// <summary>
        /// PopupOpenedイベントハンドラです。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected virtual void OnPopUpOpened(EventArgs e)
        {
            EventHandler handler = this.Events[PopUpOpenedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 計算ボタンのポップアップウィンドウクローズ前に発生するイベント。
        /// </summary>
        [SRCategory("Category.Action"), SRDescription("GcNumber.PopupClosing")]
        public event EventHandler<PopUpClosingEventArgs> PopUpClosing
        {
            add
            {
                this.Events.AddHandler(PopUpClosingEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(PopUpClosingEventKey, value);
            }
        }
        /// <summary>
        /// Relays NumberView's PopupWindowClosing, passing the same args object on to
        /// OnPopUpClosing.
        /// </summary>
        private void NumberView_PopupWindowClosing(object sender, PopUpClosingEventArgs e)
        {
            OnPopUpClosing(e);
        }
        /// <summary>
        /// PopupClosingイベントハンドラです。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected virtual void OnPopUpClosing(PopUpClosingEventArgs e)
        {
            EventHandler<PopUpClosingEventArgs> handler = this.Events[PopUpClosingEventKey] as EventHandler<PopUpClosingEventArgs>;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 計算ボタンのポップアップウィンドウクローズ後に発生するイベント。
        /// </summary>
        [SRCategory("Category.Action"), SRDescription("GcNumber.PopupClosed")]
        public event EventHandler PopUpClosed
        {
            add
            {
                this.Events.AddHandler(PopUpClosedEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(PopUpClosedEventKey, value);
            }
        }

        /// <summary>
        /// Relays NumberView's PopupWindowClosed into OnPopUpClosed.
        /// </summary>
        private void NumberView_PopupWindowClosed(object sender, EventArgs e)
        {
            OnPopUpClosed(e);
        }
        /// <summary>
        /// PopupClosedイベントハンドラ。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected virtual void OnPopUpClosed(EventArgs e)
        {
            EventHandler handler = this.Events[PopUpClosedEventKey] as EventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region 作成と破棄

        /// <summary>
        /// Construction fails with AuthenticationException unless CodeAccessAuthorization accepts
        /// the assembly that called this constructor; GetCallingAssembly is evaluated here, so the
        /// check applies to the direct caller.
        /// </summary>
        internal GcNumber()
        {
            bool auth = CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly());
            if (!auth)
            {
                throw new System.Security.Authentication.AuthenticationException();
            }
        }
        /// <summary>
        /// Lazily created by the NumberView property; it stays null until the first access, which
        /// is why Dispose checks it before detaching handlers.
        /// </summary>
        private GrapeCity.Win.Views.NumberView _numberView;
        private Fields.NumberFields _fields;
        private Fields.NumberDisplayFieldCollection _displayFields;
        private NumberAlternateText _numberAlternateText;

        /// <summary>
        /// Runs the same calling-assembly check as the parameterless constructor but passes null to
        /// the base constructor; the two parameters are not used here.
        /// </summary>
        internal GcNumber(object dummy1, object dummy2)
            : base(null)
        {
            bool auth = CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly());
            if (!auth)
            {
                throw new System.Security.Authentication.AuthenticationException();
            }
        }

        /// <summary>
        /// Base setup runs first, then the field wrappers, the ValueChanged subscription and
        /// AlternateText are all built over InnerEditor, whose first access creates NumberView and
        /// its event relays.
        /// </summary>
        internal override void InitializeComponents()
        {
            base.InitializeComponents();
            // Fields and DisplayFields are wrappers around the editor's own field objects, so
            // edits through them act on the live editor.
            _fields = new Fields.NumberFields(InnerEditor);
            _displayFields = new Fields.NumberDisplayFieldCollection(InnerEditor.DisplayFields);
            // Every editor value change reaches OnValueChanged through InnerEditor_ValueChanged,
            // which is where the Initializing filter is applied.
            this.InnerEditor.ValueChanged += new EventHandler(InnerEditor_ValueChanged);
            _numberAlternateText = new NumberAlternateText(this.InnerEditor);
        }
        /// <summary>
        /// After the base adorning step, CustomizeDefaultHelper.AddWidget is given this control;
        /// that call is the only addition made here.
        /// </summary>
        internal override void InitializeAdorning()
        {
            base.InitializeAdorning();
            CustomizeDefaultHelper.AddWidget(this);
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/>リソースを解放する場合、その他の場合は<see langword="false"/>。
        /// コントロールに追加したオブジェクトはフレームワークで自動的に解放されます。
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing is true; the base Dispose always runs last,
            // whichever branch was taken.
            if (disposing)
            {
                if (this.InnerEditor != null)
                {
                    // A new delegate over the same target and method compares equal to the one
                    // added in InitializeComponents, so this removal detaches that subscription.
                    this.InnerEditor.ValueChanged -= new EventHandler(InnerEditor_ValueChanged);
                }
                if (_numberView != null)
                {
                    // Detaches the eight relays wired in the NumberView getter before disposing
                    // the view, so the disposed view keeps no reference back to this control.
                    _numberView.DropDownOpening -= NumberView_DropDownOpening;
                    _numberView.DropDownOpened -= NumberView_DropDownOpened;
                    _numberView.DropDownClosing -= NumberView_DropDownClosing;
                    _numberView.DropDownClosed -= NumberView_DropDownClosed;
                    _numberView.PopupWindowOpenning -= NumberView_PopupWindowOpenning;
                    _numberView.PopupWindowOpened -= NumberView_PopupWindowOpened;
                    _numberView.PopupWindowClosing -= NumberView_PopupWindowClosing;
                    _numberView.PopupWindowClosed -= NumberView_PopupWindowClosed;
                    _numberView.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// NumberViewを取得します。
        /// </summary>
        internal NumberView NumberView
        {
            // Creates the view on first access and wires all eight drop-down and pop-up relays
            // once; later calls return the same instance, and Dispose undoes the same eight
            // subscriptions.
            get
            {
                if (_numberView == null)
                {
                    _numberView = new GrapeCity.Win.Views.NumberView();
                    this._numberView.DropDownOpening += new EventHandler<DropDownOpeningEventArgs>(NumberView_DropDownOpening);
                    this._numberView.DropDownOpened += new EventHandler(NumberView_DropDownOpened);
                    this._numberView.DropDownClosing += new EventHandler<DropDownClosingEventArgs>(NumberView_DropDownClosing);
                    this._numberView.DropDownClosed += new EventHandler(NumberView_DropDownClosed);
                    this._numberView.PopupWindowOpenning += new EventHandler<PopUpOpeningEventArgs>(NumberView_PopupWindowOpenning);
                    this._numberView.PopupWindowOpened += new EventHandler(NumberView_PopupWindowOpened);
                    this._numberView.PopupWindowClosing += new EventHandler<PopUpClosingEventArgs>(NumberView_PopupWindowClosing);
                    this._numberView.PopupWindowClosed += new EventHandler(NumberView_PopupWindowClosed);
                }
                return _numberView;
            }
        }

        /// <summary>
        /// NumberEditorを取得します。
        /// </summary>
        internal GrapeCity.Win.Views.NumberEditor InnerEditor
        {
            // Reads through the NumberView property, so asking for the editor also creates the
            // view if it does not exist yet.
            get { return this.NumberView.Editor; }
        }

        internal override ITextEditor TextEditor
        {
            get
            {
                // Exposes the same editor object as InnerEditor through the ITextEditor interface
                // used by the base class, for example by the Text setter.
                return (GrapeCity.Win.Views.ITextEditor)this.NumberView.Editor;
            }
        }

        /// <summary>
        /// Fields を取得します。
        /// </summary>
        [SRCategory("Category.Field"), SRDescription("GcNumber.Fields")]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcNumberFieldsEditor, " + AssemblyRef.PluginInputManDesign, typeof(UITypeEditor))]
        [MergableProperty(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NumberFields Fields
        {
            // Returns the wrapper built in InitializeComponents; it is null if read before that
            // method has run.
            get
            {
                return _fields;
            }
        }

        /// <summary>
        /// DisplayFields を取得します。
        /// </summary>
        [SRCategory("Category.Field"), SRDescription("GcNumber.DisplayFields")]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.GcNumberDisplayFieldsEditor, " + AssemblyRef.PluginInputManDesign, typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [MergableProperty(false)]
        public NumberDisplayFieldCollection DisplayFields
        {
            get
            {
                return _displayFields;
            }
        }

        /// <summary>
        /// AlternateText（代わりの文字列）を取得します。
        /// </summary>
        [SRCategory("Category.Field"), SRDescription("GcNumber.AlternateText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NumberAlternateText AlternateText
        {
            get
            {
                return _numberAlternateText;
            }
        }

        #region PreferredHeight

        /// <summary>
        /// コントロールの高さを取得します。
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced), SRCategory("Category.Layout"), SRDescription("EditBase.PreferredHeight")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight
        {
            get
            {
                // Derived from PreferredSize rather than stored, so it follows font and layout
                // changes.
                return this.PreferredSize.Height;
            }
        }
        #endregion
        #region NegativeColor

        /// <summary>
        /// NegativeColor を取得または設定します。
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("GcNumber.NegativeColor"), DefaultValue(typeof(Color), "Red")]
        public Color NegativeColor
        {
            // Stored on the editor, not in this control; the Red default in the attribute only
            // affects designer serialization.
            get
            {
                return this.InnerEditor.NegativeColor;
            }
            set
            {
                this.InnerEditor.NegativeColor = value;
            }
        }

        #endregion

        #region UseNegativeColor
        /// <summary>
        /// UseNegativeColor を取得または設定します。
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("GcNumber.UseNegativeColor"), DefaultValue(true)]
        public bool UseNegativeColor
        {
            get
            {
                return this.InnerEditor.UseNegativeColor;
            }
            set
            {
                this.InnerEditor.UseNegativeColor = value;
            }
        }
        #endregion

        #region Text

        /// <summary>
        /// 編集時に表示されているテキストを取得または設定します。
        /// </summary>
        [SRCategory("Category.Appearance"), SRDescription("GcNumber.Text")]
        [Browsable(false)]
        [Bindable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Any exception raised while assigning to the editor is replaced by an
                // ArgumentException that names the Text property and the rejected value.
                try
                {
                    // avoid InvalidArgument when dragdrop a cell type onto form.
                    if ((this.DesignMode == true) && Design.DesignerHelper.IsCalledByInitializeNewComponent())
                    {
                        return;
                    }

                    // Unchanged text is not re-sent, but null or empty is always forwarded, so
                    // assigning "" to an already empty control still reaches the editor.
                    if (value != this.Text || string.IsNullOrEmpty(value))
                    {
                        this.TextEditor.Text = value;
                    }
                }
                catch
                {
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Text", value), "value", null);
                }
            }
        }

        #endregion

        /// <summary>
        /// コントロールで表示される内容の配置を取得または設定します。
        /// </summary>
        [DefaultValue(typeof(ContentAlignment), "TopRight")]
        public override ContentAlignment ContentAlignment
        {
            // Overridden only to declare TopRight as the designer default; both accessors defer to
            // the base property.
            get { return base.ContentAlignment; }
            set { base.ContentAlignment = value; }
        }

        #region SideButtons

        /// <summary>
        /// SideButtons(タッチボタン)を取得します。
        /// </summary>
        [SRCategory("Category.Button"), SRDescription("GcNumber.SideButtons")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SideButtonCollection SideButtons
        {
            get
            {
                // The collection belongs to NumberView; the accessibility object reads it to count
                // and build its children.
                return this.NumberView.SideButtons;
            }
        }

        #endregion

        #region PopUpCalculator
        /// <summary>
        /// ポップアップウィンドウを クリック表示するための機能を提供しているクラスを取得します。
        /// </summary>
        [SRCategory("Category.Calculator"), SRDescription("GcNumber.PopupCalculator")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PopUpCalculator PopUpCalculator
        {
            get
            {
                return this.NumberView.PopupCalculator;
            }
        }
        #endregion

        #region DropDownCalculator
        /// <summary>
        /// DropDownCalculator を取得します。
        /// </summary>
        [SRCategory("Category.Calculator"), SRDescription("GcNumber.DropDownCalculator")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DropDownCalculator DropDownCalculator
        {
            get
            {
                return this.NumberView.DropDownCalculator;
            }
        }
        #endregion

        #region DroppedDown
        /// <summary>
        /// DropDown済みかどうかを示す値を取得または設定します。
        /// </summary>
        [SRCategory("Category.Calculator"), SRDescription("GcNumber.DroppedDown")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            // Setting this opens or closes the view's drop-down directly; SwitchDropDown toggles
            // it with no extra checks.
            get
            {
                return this.NumberView.DroppedDown;
            }
            set
            {
                this.NumberView.DroppedDown = value;
            }
        }
        #endregion

        #region PoppedUp
        /// <summary>
        /// Popup済みかどうかを示す値を取得または設定します。
        /// </summary>
        [SRCategory("Category.Calculator"), SRDescription("GcNumber.PoppedUp")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PoppedUp
        {
            get
            {
                return this.NumberView.PoppedUp;
            }
            set
            {
                this.NumberView.PoppedUp = value;
            }
        }
        #endregion

        #region Value

        /// <summary>
        /// Value を取得または設定します。
        /// </summary>
        [SRCategory("Category.Value"), SRDescription("GcNumber.Value")]
        [DefaultValue(typeof(decimal), "0")]
        [Bindable(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.NullableDecimalConverter))]
        public decimal? Value
        {
            get
            {
                return this.InnerEditor.Value;
            }
            set
            {
                // The range check is skipped when MaxMinBehavior is Keep, and a null value passes
                // because lifted comparisons with null are false. Example: with MinValue 0,
                // MaxValue 100 and AdjustToMaxMin, assigning 150 throws; under Keep, 150 goes to
                // the editor.
                if (this.MaxMinBehavior != MaxMinBehavior.Keep &&
                    (value > this.MaxValue || value < this.MinValue))
                {
                    throw new ArgumentOutOfRangeException("value",
                        SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
                            "value",
                            value,
                            this.MinValue,
                            this.MaxValue));
                }

                // The editor stores the value and raises its ValueChanged, which comes back
                // through InnerEditor_ValueChanged as this control's ValueChanged.
                this.InnerEditor.Value = value;
            }
        }
        #endregion

        #region RoundPattern

        /// <summary>
        /// 数値の丸め方を設定します。
        /// </summary>
        [SRCategory("Category.Value"), SRDescription("GcNumber.RoundPattern")]
        [DefaultValue(typeof(RoundPattern), "MidpointRoundAwayFromZero")]
        public RoundPattern RoundPattern
        {
            get
            {
                return this.InnerEditor.RoundPattern;
            }
            set
            {
                // Casting an undefined integer to RoundPattern would otherwise be accepted, so it
                // is rejected before anything changes.
                if (!Enum.IsDefined(typeof(RoundPattern), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(RoundPattern));
                }
                // Setting the current pattern again does nothing, which avoids an extra layout and
                // repaint.
                if (InnerEditor.RoundPattern != value)
                {
                    InnerEditor.RoundPattern = value;
                    // The display panel shows values only when not editing and at least one
                    // display field exists; only then are its layout and this control's painting
                    // refreshed for the new rounding.
                    if ((!InnerEditor.IsEditing) && (InnerEditor.DisplayFields.Count > 0))
                    {
                        InnerEditor.DisplayPanel.PerformLayout();
                        this.Invalidate();
                    }
                }
            }
        }

        #endregion

        #region ValueSign

        /// <summary>
        /// ValueSign を取得または設定します。
        /// </summary>
        [SRCategory("Category.Value"), SRDescription("GcNumber.ValueSign"), DefaultValue(typeof(ValueSignControl), "NoControl")]
        public ValueSignControl ValueSign
        {
            get
            {
                return this.InnerEditor.ValueSign;
            }
            set
            {
                // Undefined enum values are rejected before the editor sees them; valid ones are
                // stored with no equality check.
                if (!Enum.IsDefined(typeof(ValueSignControl), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ValueSignControl));
                }
                else
                {
                    this.InnerEditor.ValueSign = value;
                }
            }
        }

        #endregion

        #region Integer

        [Browsable(false), SRCategory("Category.Value"), SRDescription("GcNumber.Integer")]
        public decimal? Integer
        {
            get
            {
                // Read-only view of the editor's integer portion, null whenever the editor reports
                // no value for it.
                return this.InnerEditor.Integer;
            }
        }
        #endregion

        #region Decimal

        [Browsable(false), SRCategory("Category.Value"), SRDescription("GcNumber.Decimal")]
        public decimal? Decimal
        {
            get
            {
                return this.InnerEditor.Decimal;
            }
        }


        #endregion

        #region AcceptsCRLF

        [DefaultValue(typeof(CrLfMode), "NoControl"), SRCategory("Category.Behavior")]
        [SRDescription("EditBase.AcceptsCrLf")]
        public CrLfMode AcceptsCrLf
        {
            get
            {
                return this.InnerEditor.AcceptsCrLf;
            }
            set
            {
                // Undefined CrLfMode values throw InvalidEnumArgumentException; valid ones are
                // forwarded unchanged.
                if (!Enum.IsDefined(typeof(CrLfMode), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(CrLfMode));
                }

                this.InnerEditor.AcceptsCrLf = value;

            }
        }

        #endregion

        #region AcceptsDecimal
        [DefaultValue(typeof(DecimalMode), "Filter"), SRCategory("Category.Behavior"), SRDescription("GcNumber.AcceptsDecimal")]
        public DecimalMode AcceptsDecimal
        {
            get
            {
                return this.InnerEditor.AcceptsDecimal;
            }
            set
            {
                // Same enum guard as the other mode setters; the editor receives only defined
                // DecimalMode members.
                if (!Enum.IsDefined(typeof(DecimalMode), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(DecimalMode));
                }
                this.InnerEditor.AcceptsDecimal = value;
            }
        }
        #endregion

        #region ActiveField
        /// <summary>
        /// 現在アクティブなフィールドを取得します。
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcNumber.ActiveField")]
        [Browsable(false)]
        public NumberField ActiveField
        {
            get
            {
                // Maps the editor's active field back to its public wrapper by scanning Fields for
                // a matching FieldImp; the result is null when nothing is active or no wrapper
                // matches.
                GrapeCity.Win.Views.Field activeField = this.InnerEditor.ActiveField;
                if (activeField != null)
                {
                    foreach (NumberField item in this.Fields)
                    {
                        if (item.FieldImp == activeField)
                        {
                            return item;
                        }
                    }
                }
                return null;
            }
        }
        #endregion

        #region HighlightText
        /// <summary>
        /// フォーカスを得た時のテキスト選択を行うかどうかを示す値を取得または設定します。
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcNumber.HighlightText")]
        [DefaultValue(false)]
        public bool HighlightText
        {
            get
            {
                // Any base value other than No counts as true, so a base value such as All reports
                // true here.
                return (base.HighlightText != GrapeCity.Win.Spread.InputMan.CellType.HighlightText.No);
            }
            set
            {
                // Compares against the getter, so setting true when the base already holds any
                // non-No value leaves it untouched; otherwise true maps to All and false to No.
                if (this.HighlightText != value)
                {
                    base.HighlightText = (value ? GrapeCity.Win.Spread.InputMan.CellType.HighlightText.All : GrapeCity.Win.Spread.InputMan.CellType.HighlightText.No);
                }
            }
        }
        #endregion

        #region Spin
        /// <summary>
        /// Spinを取得します。
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcNumber.Spin")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NumberSpin Spin
        {
            get
            {
                // The spin settings object is owned by the editor; ShouldSerializeSpin compares
                // its members against their defaults.
                return this.InnerEditor.InnerSpin;
            }
        }
        #endregion

        #region DropDown
        /// <summary>
        /// DropDown を取得します。
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcNumber.DropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DropDown DropDown
        {
            get
            {
                return this.NumberView.DropDown;
            }
        }
        #endregion

        #region ShowRecommendeddValue
        /// <summary>
        /// チップヘルプ機能（NumberのShowRecommedValueがTrueのときに数値を推測して薄い文字で表示する機能）
        /// 「入力補完機能」と同じものです。
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcNumber.ShowRecommendedValue")]
        [DefaultValue(false)]
        public bool ShowRecommendedValue
        {
            get
            {
                // Forwarded to the editor; when enabled, ApplyRecommendedValue, bound to
                // Ctrl+Enter by default, accepts the suggested value.
                return InnerEditor.ShowRecommendedValue;
            }
            set
            {
                InnerEditor.ShowRecommendedValue = value;
            }
        }
        #endregion

        #region RecommendedValue
        /// <summary>
        /// RecommendedValueを取得または設定します。
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("GcNumber.RecommendedValue")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal RecommendedValue
        {
            get
            {
                return this.InnerEditor.RecommendedValue;
            }
            set
            {
                this.InnerEditor.RecommendedValue = value;
            }
        }
        #endregion RecommendedValue

        #region プロパティオーバーライド

        /// <summary>
        /// 継承元からもってきたPromptCharプロパティは使いません。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override char PromptChar
        {
            get
            {
                return base.PromptChar;
            }
            set
            {
                // Reading returns the inherited value, but any assignment throws
                // NotSupportedException, including assigning the current value.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 継承元からもってきたShowLiteralsプロパティは使いません。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ShowLiterals ShowLiterals
        {
            // Declared with "new", so this throwing setter applies only through a GcNumber-typed
            // reference; code using a base-class reference reaches the inherited property.
            get
            {
                return base.ShowLiterals;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// 継承元からもってきたTabActionプロパティは使いません。
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new TabAction TabAction
        {
            // Same hiding as ShowLiterals: reads pass through and writes through this type throw
            // NotSupportedException.
            get
            {
                return base.TabAction;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// 継承元からもってきたFontプロパティのオーバーライド
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // The base font is set first; calculator views that exist and have no font of
                // their own are then given the same font, so they follow the control.
                base.Font = value;
                // ShouldSerializeFont returning false means the drop-down calculator has no
                // explicit font, so it is safe to overwrite with the control's font.
                if (_numberView.HasDropDownCalculator && !_numberView.DropDownCalculator.ShouldSerializeFont())
                {
                    GrapeCity.Win.Views.BorderedDropDownCalculatorView borderedDropDownCalculatorView = this._numberView.DropDownCalculator.GetBorderedDropDownCalculatorView();
                    if (borderedDropDownCalculatorView != null)
                    {
                        borderedDropDownCalculatorView.DropDownCalculatorView.Font = value;
                    }
                }

                // Same rule for the pop-up calculator: a font set explicitly on it is kept,
                // otherwise its arithmetic view takes the new font.
                if (_numberView.HasPopupCalculator && !_numberView.PopupCalculator.ShouldSerializeFont())
                {
                    GrapeCity.Win.Views.ArithmeticView arithmeticView = this._numberView.PopupCalculator.GetArithmeticView();
                    if (arithmeticView != null)
                    {
                        arithmeticView.Font = value;
                    }
                }
            }
        }
        #endregion

        #endregion

        #region メソッド


        private void InnerEditor_ValueChanged(object sender, EventArgs e)
        {
            // Turns the editor's notification into this control's ValueChanged, passing the
            // editor's args through unchanged.
            this.OnValueChanged(e);
        }
        /// <summary>
        /// 製品アプリケーションのバージョン情報表示ボックスです。
        /// </summary>
        public void AboutBox()
        {
            // Shows the splash form modally, so the caller is blocked until the dialog closes.
            SplashForm splash = new SplashForm();
            splash.ShowDialog();
        }

        /// <summary>
        /// ドロップダウンを表示させるように動作します。
        /// </summary>
        public void Drop()
        {
            // Asks the view to open its drop-down, which raises DropDownOpening and DropDownOpened
            // through the relays.
            this.NumberView.PerformDropDown();
        }

        ///<summary>
        ///現在のドロップダウン状態の反転を行います。
        ///</summary>
        [ShortcutAction("DropDown/CloseUp"), EditorBrowsable(EditorBrowsableState.Never)]
        public void SwitchDropDown()
        {
            // Toggles through the DroppedDown property with no ReadOnly or enabled check at this
            // level.
            this.DroppedDown = !this.DroppedDown;
        }

        ///<summary>
        ///現在のポップアップウィンドウ状態の反転を行います。
        ///</summary>
        [ShortcutAction("PopUp/PopDown"), EditorBrowsable(EditorBrowsableState.Never)]
        public void SwitchPopUp()
        {
            // The pop-up state is toggled only when AllowPopUp is true; otherwise the call does
            // nothing.
            if (this.PopUpCalculator.AllowPopUp == true)
            {
                this.PoppedUp = !this.PoppedUp;
            }
        }
        /// <summary>
        /// ポップアップウィンドウを表示させるように動作します。
        /// </summary>
        public void PopUp()
        {
            // Opens the pop-up calculator through the view; unlike SwitchPopUp, AllowPopUp is not
            // checked at this level.
            this.NumberView.ShowPopupCalculator();
        }


        /// <summary>
        /// Numberの値を設定した量ずつ上げます。
        /// </summary>
        /// <param name="increment">
        /// increment で指定された刻みの変更。既定値は <see cref="Spread.InputMan.CellType.Fields.NumberSpin.Increment"/>の値です。</param>
        public void DoSpinUp(decimal increment)
        {
            // The increment is passed as given; its meaning for negative or zero values is left to
            // the editor.
            this.InnerEditor.DoSpinUp(increment);
        }

        /// <summary>
        /// Numberの値を設定した量ずつ下げます。
        /// </summary>
        /// <param name="increment">
        /// increment で指定された刻みの変更。既定値は <see cref="Spread.InputMan.CellType.Fields.NumberSpin.Increment"/>の値です。
        /// </param>
        public void DoSpinDown(decimal increment)
        {
            // Mirrors DoSpinUp, moving the value down by the increment through the editor.
            this.InnerEditor.DoSpinDown(increment);
        }

        ///<summary>
        ///編集パネルを数値0に安全にリセットします。
        ///</summary>
        [ShortcutAction, EditorBrowsable(EditorBrowsableState.Never)]
        public void SetZero()
        {
            // On a ReadOnly control the reset does nothing; bound to F2 by default.
            if (this.ReadOnly) { return; }

            this.InnerEditor.SetZero();
        }

        ///<summary>
        ///編集パネルを、数値000に安全にリセットします。
        ///</summary>
        [ShortcutAction, EditorBrowsable(EditorBrowsableState.Never)]
        public void ThreeZero()
        {
            if (this.ReadOnly) { return; }

            // Same ReadOnly guard as SetZero before the editor's ThreeZero runs.
            this.InnerEditor.ThreeZero();
        }

        ///<summary>
        ///プラスマイナスのサイン反転を行います。
        ///</summary>
        [ShortcutAction, EditorBrowsable(EditorBrowsableState.Never)]
        public void SwitchSign()
        {
            // Bound to both Subtract and OemMinus by default, so either minus key flips the sign
            // through the editor.
            this.InnerEditor.SwitchSign();
        }

        /// <summary>
        /// チップヘルプの推測値の確定を行います。
        /// </summary>
        [ShortcutAction]
        public void ApplyRecommendedValue()
        {
            if (this.ReadOnly) { return; }

            // Skipped when ReadOnly; otherwise the editor applies its recommended value.
            this.InnerEditor.ApplyRecommendedValue();
        }

        #endregion

        #region イベント
        /// <summary>
        /// コントロールへ入ったときのイベントハンドラです。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected override void OnEnter(EventArgs e)
        {
            // The base enter handling runs before the view reacts, then the current value is
            // backed up with true, whereas OnTextChanged backs it up with false.
            base.OnEnter(e);
            NumberView.ProcessControlEnterEvent();
            this.InnerEditor.BackupValue(true);
        }

        /// <summary>
        /// Visibleプロパティの値が変わったときのイベントハンドラです。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Hiding the control closes an open pop-up calculator so it does not stay on screen.
            if (!Visible)
            {
                PoppedUp = false;
            }
        }

        /// <summary>
        /// Enabledプロパティの値が変わったときのイベントハンドラです。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Disabling the control closes an open pop-up calculator in the same way.
            if (!Enabled)
            {
                PoppedUp = false;
            }
        }

        /// <summary>
        /// コントロールから外れた時のイベントハンドラです。
        /// </summary>
        /// <param name="e">
        /// イベントにデータが必要でない場合は Empty。それ以外の場合はそのイベントに固有のデータを含む EventArgs。
        /// </param>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // After base leave handling, the view receives its leave processing.
            NumberView.ProcessControlLeaveEvent();
        }
        #endregion

        // いずれかのFieldがDropされているかを判断するメソッド
        private bool IsAnyFieldDropped()
        {
            // Scans Fields in order and stops at the first field that supports drop-down and is
            // dropped; fields without IDropDown are skipped, and an empty collection yields false.
            bool ret = false;
            for (int i = 0; i < this.Fields.Count; i++)
            {
                GrapeCity.Win.Spread.InputMan.CellType.Fields.IDropDown numberFieldDropDown = this.Fields[i] as GrapeCity.Win.Spread.InputMan.CellType.Fields.IDropDown;
                if (numberFieldDropDown != null && numberFieldDropDown.DroppedDown)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }


        internal override bool ProcessEnterKeyForIsInputKeyMethod()
        {
            // Enter counts as an input key for this control while its drop-down, pop-up or any
            // field drop-down is open, so the open part can handle it; otherwise the base decides.
            return DroppedDown || PoppedUp || IsAnyFieldDropped()
                || base.ProcessEnterKeyForIsInputKeyMethod();
        }

        internal override bool ProcessEscapeKeyForIsInputKeyMethod()
        {
            // Same rule for Escape: it is kept by the control while anything is open, so Escape
            // can close it instead of going elsewhere.
            return DroppedDown || PoppedUp || IsAnyFieldDropped()
                || base.ProcessEscapeKeyForIsInputKeyMethod();
        }

        internal override GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement CreateTopLevelElement()
        {
            // The view is the top element of the visual tree; returning it through the property
            // creates it if needed.
            return this.NumberView;
        }

        internal bool ShouldSerializeAlternateText()
        {
            // True when any of the four alternate-text settings (null, display null, zero, display
            // zero) needs serializing.
            return (AlternateText.ShouldSerializeNull() ||
                    AlternateText.ShouldSerializeDisplayNull() ||
                    AlternateText.ShouldSerializeZero() ||
                    AlternateText.ShouldSerializeDisplayZero());
        }

        #region ShouldSerialize
        internal bool ShouldSerializeSpin()
        {
            // True as soon as any spin setting differs from the defaults listed here: AllowSpin
            // true, Increment 1, SpinOnKeys true, Wrap true, Loop mode, SpinOnWheel true, plus
            // whatever ShouldSerializeIncrementValue reports.
            return
                Spin.AllowSpin != true ||
                Spin.Increment != 1 ||
                Spin.SpinOnKeys != true ||
                Spin.Wrap != true ||
                Spin.SpinMode != NumberSpinMode.Loop ||
                Spin.SpinOnWheel != true ||
                Spin.ShouldSerializeIncrementValue();
        }

        internal bool ShouldSerializeDropDown()
        {
            // The designer finds these ShouldSerializeX and ResetX pairs by name; each delegates
            // to the object's own ShouldSerializeSelf or ResetSelf.
            return DropDown.ShouldSerializeSelf();
        }

        internal void ResetDropDown()
        {
            DropDown.ResetSelf();
        }

        internal bool ShouldSerializeDropDownCalculator()
        {
            return this.DropDownCalculator.ShouldSerializeSelf();
        }

        internal void ResetDropDownCalculator()
        {
            this.DropDownCalculator.ResetSelf();
        }

        internal bool ShouldSerializePopUpCalculator()
        {
            return this.PopUpCalculator.ShouldSerializeSelf();
        }

        internal void ResetPopUpCalculator()
        {
            this.PopUpCalculator.ResetSelf();
        }

        internal bool ShouldSerializeSideButtons()
        {
            // Side buttons are written out whenever the collection holds at least one button.
            return SideButtons.Count > 0;
        }

        internal bool ShouldSerializeFields()
        {
            // True when any of the five number field parts reports a non-default state.
            return _fields.ShouldSerializeDecimalPart() ||
                _fields.ShouldSerializeDecimalSeparator() ||
                _fields.ShouldSerializeIntegerPart() ||
                _fields.ShouldSerializeSignPrefix() ||
                _fields.ShouldSerializeSignSuffix();
        }

        internal bool ShouldSerializeDisplayFields()
        {
            // A non-empty display field collection is always serialized; an empty one is not.
            return _displayFields == null || _displayFields.Count > 0;
        }
        #endregion

        #region Default Fields

        /// <summary>
        /// 既定の Fields を初期化します。
        /// </summary>
        /// <param name="defaultFields"> Fields </param>
        protected internal virtual void InitializeDefaultFields(Fields.NumberFields defaultFields)
        {
            // Default field setup asks for at least one integer digit; overrides can change the
            // defaults passed in.
            defaultFields.IntegerPart.MinDigits = 1;
        }

        /// <summary>
        /// 既定の DisplayFields を返します。
        /// </summary>
        /// <returns> フィールドの順序で並べられた表示フィールドの配列。 </returns>
        protected internal virtual NumberDisplayField[] GetDefaultDisplayFields()
        {
            // Returns no default display fields; derived types may override to supply an array in
            // field order.
            return null;
        }

        #endregion

        #region Default SideButtons

        /// <summary>
        /// コントロールの既定のサイドボタンの種類セットを取得します。
        /// </summary>
        /// <returns> Type のリスト </returns>
        protected internal virtual List<Type> GetDefaultSideButtonTypes()
        {
            // By default the control gets one side button, a DropDownButton.
            List<Type> types = new List<Type>();
            types.Add(typeof(GrapeCity.Win.Spread.InputMan.CellType.DropDownButton));
            return types;
        }

        /// <summary>
        /// コントロールの既定の <see cref="SideButtons"/> を初期化します。
        /// </summary>
        /// <param name="defaultSideButtons"> コントロールの既定の <see cref="SideButtons"/>は、このパラメータと置き換えられます。 </param>
        protected internal virtual void InitializeDefaultSideButtons(SideButtonBase[] defaultSideButtons)
        {
            // No-op hook; derived types may override it to adjust the default side buttons.
            return;
        }

        #endregion

        #region Default Shortcuts
        protected internal override System.Collections.Generic.Dictionary<System.Windows.Forms.Keys, string> GetDefaultShortcuts()
        {
            // Each value names a method on this class marked ShortcutAction: F2 calls SetZero,
            // both minus keys call SwitchSign, and Ctrl+Enter calls ApplyRecommendedValue.
            // Dictionary.Add throws on a duplicate key, so each key appears once.
            System.Collections.Generic.Dictionary<System.Windows.Forms.Keys, string> list = new System.Collections.Generic.Dictionary<Keys, string>();
            list.Add(Keys.F2, "SetZero");
            list.Add(Keys.Subtract, "SwitchSign");
            list.Add(Keys.OemMinus, "SwitchSign");
            list.Add(Keys.Control | Keys.Enter, "ApplyRecommendedValue");
            return list;
        }
        #endregion

        #region AllowDeleteToNull
        /// <summary>
        /// AllowDeleteToNull を取得または設定します。
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("Common.AllowDeleteToNull")]
        [DefaultValue(false)]
        public bool AllowDeleteToNull
        {
            get
            {
                // Forwarded to the editor; false is the declared default.
                return this.InnerEditor.AllowDeleteToNull;
            }
            set
            {
                this.InnerEditor.AllowDeleteToNull = value;
            }
        }
        #endregion

        #region MaxValue
        /// <summary>
        /// MaxValue を取得または設定します。
        /// </summary>
        [SRCategory("Category.Value"), SRDescription("Common.MaxValue")]
        [Bindable(false)]
        public decimal MaxValue
        {
            get
            {
                // The range bounds are the editor's user-set limits, not the absolute
                // NumberMaxLimit and NumberMinLimit constants.
                return InnerEditor.MaxValueByUser;
            }
            set
            {
                // A new maximum must not fall below the current minimum or above NumberMaxLimit.
                // Example: moving the range from 0..100 to 200..300 requires setting MaxValue to
                // 300 first, because setting MinValue to 200 while MaxValue is 100 throws.
                if (value < InnerEditor.MinValueByUser || value > NumberMaxLimit)
                {
                    throw new ArgumentOutOfRangeException("MaxValue",
                        SR.GetString(
                            "ArgumentOutOfRangeException.InvalidBoundArgument",
                            "MaxValue",
                            value,
                            this.MinValue,
                            NumberMaxLimit));
                }

                // Reassigning the same maximum does nothing, so the value is not re-checked
                // needlessly.
                if (value != InnerEditor.MaxValueByUser)
                {

                    InnerEditor.MaxValueByUser = value;
                    // After the bound changes, the current value is passed back to the editor so
                    // it can bring it in line with the new range.
                    InnerEditor.UpdateValueForInterfaceChanged(this.Value, false);
                }
            }
        }

        internal bool ShouldSerializeMaxValue()
        {
            // Only a maximum other than NumberMaxLimit is serialized.
            return this.MaxValue != NumberMaxLimit;
        }

        internal void ResetMaxValue()
        {
            // Assigning NumberMaxLimit always passes the setter's check, since the minimum can
            // never exceed the maximum, which itself is at most NumberMaxLimit.
            this.MaxValue = NumberMaxLimit;
        }
        #endregion MaxValue

        #region MinValue
        /// <summary>
        /// MinValue を取得または設定します。
        /// </summary>
        [SRCategory("Category.Value"), SRDescription("Common.MinValue")]
        [Bindable(false)]
        public decimal MinValue
        {
            get
            {
                return InnerEditor.MinValueByUser;
            }
            set
            {
                // Mirror of MaxValue: the new minimum must not exceed the current maximum or fall
                // below NumberMinLimit. Example: with MaxValue 50, setting MinValue to 60 throws.
                if (value > InnerEditor.MaxValueByUser || value < NumberMinLimit)
                {
                    throw new ArgumentOutOfRangeException("MinValue",
                        SR.GetString(
                            "ArgumentOutOfRangeException.InvalidBoundArgument",
                            "MinValue",
                            value,
                            NumberMinLimit,
                            this.MaxValue));
                }

                if (value != InnerEditor.MinValueByUser)
                {

                    InnerEditor.MinValueByUser = value;
                    // As with MaxValue, the current value is passed back to the editor under the
                    // new lower bound.
                    InnerEditor.UpdateValueForInterfaceChanged(this.Value, false);
                }
            }
        }

        internal bool ShouldSerializeMinValue()
        {
            // Only a minimum other than NumberMinLimit is serialized.
            return this.MinValue != NumberMinLimit;
        }

        internal void ResetMinValue()
        {
            // Assigning NumberMinLimit always passes the setter's check for the same reason as
            // ResetMaxValue.
            this.MinValue = NumberMinLimit;
        }
        #endregion MinValue

        #region MaxMinBehavior
        /// <summary>
        /// MaxMinBehaviorを取得または設定します。
        /// </summary>
        [SRCategory("Category.Behavior"), SRDescription("Common.MaxMinBehavior")]
        [DefaultValue(MaxMinBehavior.AdjustToMaxMin)]
        public MaxMinBehavior MaxMinBehavior
        {
            get
            {
                return this.InnerEditor.MaxMinBehavior;
            }
            set
            {
                // Undefined values are rejected; the chosen behavior then decides whether the
                // Value setter range-checks and whether OnValidating cancels.
                if (!Enum.IsDefined(typeof(MaxMinBehavior), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(MaxMinBehavior));
                }
                this.InnerEditor.MaxMinBehavior = value;
            }
        }
        #endregion MaxMinBehavior

        #region Override OnTextChanged
        /// <summary>
        /// OnTextChanged
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            // The value is backed up with false before the base raises TextChanged, so handlers
            // run after the backup.
            this.InnerEditor.BackupValue(false);
            base.OnTextChanged(e);
        }
        #endregion Override OnTextChanged

        #region OnValidating

        ///<summary>
        ///検証時に値の検証結果が NoError でなければ値を更新し、
        ///MaxMinBehavior が CancelInput の場合は入力をキャンセルします。
        ///</summary>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            // The value is read once and used for both validation and the failure update, so both
            // steps see the same number.
            decimal? value = this.Value;
            OperationResult result = InnerEditor.ValidateValue(value, true, false);
            if(result != OperationResult.Success)
            {
                // On any result other than Success, the editor first updates the value for the
                // failed case, whatever MaxMinBehavior is.
                this.InnerEditor.UpdateValueWhenValidatedFailed(value, false);

                // Only CancelInput cancels validation, which keeps the edit active; other
                // behaviors let validation go through with the updated value.
                if(this.MaxMinBehavior == MaxMinBehavior.CancelInput)
                {
                    e.Cancel = true;
                }
            }

            // The base runs last, so Validating handlers see e.Cancel already set when CancelInput
            // applied and may still change it.
            base.OnValidating(e);
        }

        #endregion OnValidating
    }
}
