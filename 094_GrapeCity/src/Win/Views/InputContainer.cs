/*
 * Hosts an inner editor inside a themed border and places side buttons in four groups: outside the
 * border on the left or right, and inside it on either side of the editor. Collection changes,
 * button property changes, BorderStyle and FlatStyle changes and editor focus changes all run some
 * or all of one sequence. That sequence rebuilds the child order, marks the first and last visible
 * button of each group, refits margins for the current theme, lays out the inner panel and then
 * the control, and repaints. UITheme comes from FlatStyle and the visual-style setting, and
 * painting refits margins whenever the theme type differs from the one last used. IsActiveState
 * follows focus and the mouse and is pushed to every button and to the border. Editor focus,
 * tracked from the container's message pipe, drives buttons shown only on focus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

using WantThemeState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ThemeState;
using KeventDevice = GrapeCity.Framework.Spread.InputMan.CellType.Views.KeyboardDevice;

using Point = System.Drawing.Point;
using Region = System.Drawing.Region;
using Element = GrapeCity.Framework.Spread.InputMan.CellType.Views.Element;

using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    // 151 declares a global SpinButton (its element spin button); here SpinButton is the side button of the cell types.
    using SpinButton = GrapeCity.Win.Spread.InputMan.CellType.SpinButton;
    using SpringStripRuler = GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout.SpringStripRuler;
    using IElementContainer = GrapeCity.Framework.Spread.InputMan.CellType.Views.IElementContainer;
    /// <summary>
    /// Child tree built by Initialize and rebuilt by ReassembleChildElements: this control holds
    /// the left-outside buttons, the border and the right-outside buttons; the border holds the
    /// inner panel; the inner panel holds the left-inside buttons, the editor and the right-inside
    /// buttons.
    /// </summary>
    internal class InputContainer : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control
    {
        /// <summary>
        /// Created on first read of SideButtons; while it stays null, ReassembleChildElements,
        /// ResetSideButtonsInnerPosition and AdjustSideButtonsMargin return at once.
        /// </summary>
        SideButtonCollection _sideButtons;

        /// <summary>
        /// Made by CreateEditorBorder during Initialize; its BorderStyle is set by SyncBorderStyle
        /// and can differ from _borderStyle.
        /// </summary>
        ControlBorder _border;

        //layoutpanel for support any container that use strip layout
        private InnerStripLayoutPanel _innerPanel;

        /// <summary>
        /// Filled lazily by the InnerEditor getter from CreateInnerEditor and set back to null in
        /// Dispose.
        /// </summary>
        GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control _innerEditor;

        /// <summary>
        /// Created in Initialize and reached by OnLayout through the LayoutEngine property.
        /// </summary>
        GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout.StripLayoutEngine _layoutEngine;

        /// <summary>
        /// Number of side buttons whose Visible is ShowOnFocus, kept up to date on add, remove,
        /// clear and Visible changes; while it is zero the focus handlers skip their relayout.
        /// </summary>
        int _showOnFocusSideButtonCount;

        /// <summary>
        /// With Standard, OnPaintControl keeps UITheme in step with the system visual-style
        /// setting.
        /// </summary>
        FlatStyleEx _flatStyle = FlatStyleEx.Standard;

        /// <summary>
        /// The value asked for through the BorderStyle property; SyncBorderStyle passes it to the
        /// border only for flat styles that do not force Fixed3D.
        /// </summary>
        BorderStyle _borderStyle = BorderStyle.Fixed3D;

        /// <summary>
        /// Backing for IsActiveState; its setter copies changes to each button and the border.
        /// </summary>
        bool _isActiveState;

        /// <summary>
        /// Type of the theme seen by the last AdjustSideButtonsMargin, or null when that theme was
        /// not supported; OnPaintChildElements compares the current theme against it to decide
        /// whether margins must be refit.
        /// </summary>
        Type _renderThemeTypeTrigger;

        /// <summary>
        /// Backing for CurrrentThemeState.
        /// </summary>
        WantThemeState _currentThemeState;

        /// <summary>
        /// Visual-style setting last acted on; OnPaintControl compares the live setting with it so
        /// UITheme is replaced only when the setting flips.
        /// </summary>
        bool _isVisualStyleEnabled = true;

        /// <summary>
        /// The container whose message pipe has Processor_PostProcess attached, kept so the handler
        /// can be detached when the container changes.
        /// </summary>
        IElementContainer _container;

        /// <summary>
        /// Edge flag for Processor_PostProcess: true from the editor gaining focus until focus
        /// leaves it and all its descendants, so repeated focus messages inside the editor run
        /// focus-in or focus-out work only once.
        /// </summary>
        bool _isFocusInInnerEditor;

        public InputContainer()
        {
            // Recording the setting here means the first paint replaces the theme only if the
            // setting has changed since construction.
            this._isVisualStyleEnabled = IMApplication.RenderWithVisualStyles;

            if (this._isVisualStyleEnabled)
            {
                this.UITheme = new SystemUITheme();
            }
            else
            {
                this.UITheme = new StandardUITheme();
            }
            // Initialize is virtual and runs from this constructor, so overrides of Initialize,
            // CreateInnerEditor and CreateEditorBorder run before any derived constructor body has
            // set its fields.
            Initialize();
        }

        protected virtual void Initialize()
        {
            this._layoutEngine = new StripLayoutEngine();
            this._border = this.CreateEditorBorder();
            this._innerPanel = new InnerStripLayoutPanel();

            // Layout is suspended from outer to inner and resumed from inner to outer below, so
            // the border and panel settle before this control lays them out once.
            this.SuspendLayout();
            this._innerPanel.SuspendLayout();
            this._border.SuspendLayout();

            // The border and the editor get a SpringStripRuler(0) through the engine's attached
            // setting; side buttons added later are given no ruler here.
            StripLayoutEngine.SetStripRuler(this._border, new SpringStripRuler(0));
            this.Children.Add(this._border);

            this._border.Children.Add(this._innerPanel);

            // Reading InnerEditor creates the editor, so CreateInnerEditor has to return a
            // non-null control that also implements ITextEditor for the cast below; the base
            // version returns null.
            StripLayoutEngine.SetStripRuler(this.InnerEditor, new SpringStripRuler(0));
            this._innerPanel.Children.Add(this.InnerEditor);
            ((ITextEditor)this.InnerEditor).PreferredSizeChanged += new EventHandler(InnerEditor_PreferredSizeChanged);

            this._border.ResumeLayout();
            this._innerPanel.ResumeLayout();
            this.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._sideButtons != null)
                {
                    // The collection handler is detached first so disposing and clearing the
                    // buttons no longer reaches SideButtons_CollectionChanged and its relayout;
                    // buttons are disposed from last to first.
                    this._sideButtons.CollectionChanged -= new CollectionChangeEventHandler(SideButtons_CollectionChanged);
                    for (int i = this._sideButtons.Count - 1; i >= 0; i--)
                    {
                        this._sideButtons[i].Dispose();
                    }
                    this._sideButtons.Clear();
                    this._sideButtons = null;
                }
                // The editor's PreferredSizeChanged forwarding is detached before the reference is
                // dropped, so the editor no longer calls back into this control.
                if (this._innerEditor != null)
                {
                    ((ITextEditor)this._innerEditor).PreferredSizeChanged -= new EventHandler(InnerEditor_PreferredSizeChanged);
                    this._innerEditor = null;
                }
                if (this._innerPanel != null)
                {
                    this._innerPanel.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Factory called once from Initialize; an override can supply a derived border.
        /// </summary>
        protected virtual ControlBorder CreateEditorBorder()
        {
            return new ControlBorder();
        }

        /// <summary>
        /// Created on first read, which happens inside Initialize, and cached until Dispose.
        /// </summary>
        internal virtual GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control InnerEditor
        {
            get
            {
                if (this._innerEditor == null)
                {
                    this._innerEditor = this.CreateInnerEditor();
                }
                return this._innerEditor;
            }
        }

        /// <summary>
        /// Created and subscribed to CollectionChanged on first read; loops that read this
        /// property, such as the IsActiveState setter, therefore create an empty collection if none
        /// exists.
        /// </summary>
        public SideButtonCollection SideButtons
        {
            get
            {
                if (this._sideButtons == null)
                {
                    this._sideButtons = new SideButtonCollection();
                    this._sideButtons.CollectionChanged += new CollectionChangeEventHandler(SideButtons_CollectionChanged);
                }
                return this._sideButtons;
            }
        }

        /// <summary>
        /// The border also acts as the anchor that separates left-outside from right-outside
        /// buttons in Children.
        /// </summary>
        internal ControlBorder Border
        {
            get
            {
                return this._border;
            }
        }

        internal InnerStripLayoutPanel InnerPanel
        {
            get
            {
                return this._innerPanel;
            }
        }

        protected virtual GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout.StripLayoutEngine LayoutEngine
        {
            get
            {
                return this._layoutEngine;
            }
        }

        /// <summary>
        /// A new filter instance is returned on every read, which means on every OnLayout.
        /// </summary>
        protected virtual IElementFilter LayoutElementFilter
        {
            get
            {
                return new GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout.LayoutEngine.DefaultElementFilter();
            }
        }

        /// <summary>
        /// Only a real change does work: the border style is recomputed, margins are refit, the
        /// inner panel is laid out before this control, and the control repaints.
        /// </summary>
        public virtual BorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                if (this._borderStyle != value)
                {
                    this._borderStyle = value;
                    this.SyncBorderStyle();

                    this.AdjustSideButtonsMargin();

                    this.InnerPanel.PerformLayout();
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The DefaultValue attribute only informs the designer and serializer; the value itself is
        /// stored on the border.
        /// </summary>
        [DefaultValue(typeof(Color), "WindowFrame")]
        public virtual Color SingleBorderColor
        {
            get
            {
                return this.Border.SingleBorderColor;
            }
            set
            {
                this.Border.SingleBorderColor = value;
            }
        }

        /// <summary>
        /// Besides the border style, a change replaces UITheme through SyncUITheme before margins
        /// are refit, because AdjustSideButtonsMargin builds its theme from the new UITheme.
        /// </summary>
        public virtual FlatStyleEx FlatStyle
        {
            get
            {
                return this._flatStyle;
            }
            set
            {
                if (this._flatStyle != value)
                {
                    this._flatStyle = value;
                    this.SyncBorderStyle();
                    this.SyncUITheme();

                    this.AdjustSideButtonsMargin();

                    this.InnerPanel.PerformLayout();
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// True only when the container is a Win32 window with a live handle and the Ime wrapper
        /// for it reports composition in progress; the wrapper is disposed after that single read.
        /// </summary>
        protected bool IsImeEditing
        {
            get
            {
                IWin32Window owner = this.Container as IWin32Window;
                if (owner == null)
                {
                    return false;
                }
                if (!UnsafeNativeMethods.IsWindow(owner.Handle))
                {
                    return false;
                }

                bool result = false;
                using (Ime ime = new Ime(owner))
                {
                    result = ime.IsEditing;
                }
                return result;
            }
        }

        /// <summary>
        /// Empty hooks that WireSideButtonDefaultBehaviorEvents attaches only to drop-down buttons
        /// whose IsDefaultBehavior is true; down and up come from the button itself, move and
        /// capture change from its InnerButton.
        /// </summary>
        protected virtual void DropDownButtonDefaultBehavior_MouseMove(object sender, MouseEventArgs e)
        {
        }

        protected virtual void DropDownButtonDefaultBehavior_MouseUp(object sender, MouseEventArgs e)
        {
        }

        protected virtual void DropDownButtonDefaultBehavior_MouseDown(object sender, MouseEventArgs e)
        {
        }

        protected virtual void DropDownButtonDefaultBehavior_MouseCaptureChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Empty hooks attached only to spin buttons whose IsDefaultBehavior is true.
        /// </summary>
        protected virtual void SpinButtonDefaultBehavior_SpinUp(object sender, EventArgs e)
        {
        }

        protected virtual void SpinButtonDefaultBehavior_SpinDown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Add and Remove carry one button in e.Element, and Refresh carries an array handled as a
        /// clear; any other action, or an element of another type, goes straight to the full
        /// rebuild below.
        /// </summary>
        protected virtual void SideButtons_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add)
            {
                SideButtonBase b = e.Element as SideButtonBase;
                if (b != null)
                {
                    this.OnSideButtonAdded(b);
                }
            }
            else if (e.Action == CollectionChangeAction.Remove)
            {
                SideButtonBase b = e.Element as SideButtonBase;
                if (b != null)
                {
                    this.OnSideButtonRemoved(b);
                }
            }
            else if (e.Action == CollectionChangeAction.Refresh)
            {
                SideButtonBase[] b = e.Element as SideButtonBase[];
                if (b != null)
                {
                    this.OnSideButtonClear(b);
                }
            }
            // The rebuild always follows this order: child order first, then the first and last
            // marks on visible buttons, then theme margins, then inner layout, outer layout and
            // repaint.
            this.ReassembleChildElements();
            this.ResetSideButtonsInnerPosition();
            this.AdjustSideButtonsMargin();
            this.InnerPanel.PerformLayout();
            this.PerformLayout();
            this.Refresh();
        }

        /// <summary>
        /// Each property needs a different depth of rebuild; property names other than the four
        /// below are ignored.
        /// </summary>
        protected virtual void SideButton_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SideButtonBase b = sender as SideButtonBase;

            // Position moves a button between groups, so the child tree is rebuilt.
            if (e.PropertyName == "Position")
            {
                this.ReassembleChildElements();
                this.ResetSideButtonsInnerPosition();
                this.AdjustSideButtonsMargin();
                this.InnerPanel.PerformLayout();
                this.PerformLayout();
                this.Refresh();
            }
            else if (e.PropertyName == "Visible")
            {
                // Hidden buttons stay in the child tree, so a Visible change needs no rebuild,
                // only new visibility, marks and margins. The ShowOnFocus count is recounted from
                // scratch because the previous value of Visible is not known here.
                b.InnerButton.Visible = this.ButtonVisibilityToVisible(b.Visible);
                _showOnFocusSideButtonCount = GetShowOnFocusSideButtonCount();
                this.ResetSideButtonsInnerPosition();
                this.AdjustSideButtonsMargin();
                this.InnerPanel.PerformLayout();
                this.PerformLayout();
                this.Refresh();
            }
            else if (e.PropertyName == "IsDefaultBehavior")
            {
                // Adds or removes the default-behavior handlers to match the new value.
                WireSideButtonDefaultBehaviorEvents(b);
            }
            else if (e.PropertyName == "Orientation")
            {
                // Orientation leaves grouping, marks and margins as they are; only layout and
                // repaint are redone.
                this.InnerPanel.PerformLayout();
                this.PerformLayout();
                this.Refresh();
            }
        }

        /// <summary>
        /// Removing a handler that was never attached has no effect in C#, so the else branches do
        /// nothing for a button that never had default behavior.
        /// </summary>
        private void WireSideButtonDefaultBehaviorEvents(SideButtonBase sideButton)
        {
            if (sideButton is GrapeCity.Win.Spread.InputMan.CellType.DropDownButton)
            {
                GrapeCity.Win.Spread.InputMan.CellType.DropDownButton d = sideButton as GrapeCity.Win.Spread.InputMan.CellType.DropDownButton;
                if (d.IsDefaultBehavior)
                {
                    d.MouseDown += new MouseEventHandler(DropDownButtonDefaultBehavior_MouseDown);
                    d.MouseUp += new MouseEventHandler(DropDownButtonDefaultBehavior_MouseUp);
                    d.InnerButton.MouseMove += new MouseEventHandler(DropDownButtonDefaultBehavior_MouseMove);
                    d.InnerButton.MouseCaptureChanged += new EventHandler(DropDownButtonDefaultBehavior_MouseCaptureChanged);
                }
                else
                {
                    d.MouseDown -= new MouseEventHandler(DropDownButtonDefaultBehavior_MouseDown);
                    d.MouseUp -= new MouseEventHandler(DropDownButtonDefaultBehavior_MouseUp);
                    d.InnerButton.MouseMove -= new MouseEventHandler(DropDownButtonDefaultBehavior_MouseMove);
                    d.InnerButton.MouseCaptureChanged -= new EventHandler(DropDownButtonDefaultBehavior_MouseCaptureChanged);
                }
            }
            else if (sideButton is SpinButton)
            {
                SpinButton s = sideButton as SpinButton;
                if (s.IsDefaultBehavior)
                {
                    s.SpinDown += new EventHandler(SpinButtonDefaultBehavior_SpinDown);
                    s.SpinUp += new EventHandler(SpinButtonDefaultBehavior_SpinUp);
                }
                else
                {
                    s.SpinDown -= new EventHandler(SpinButtonDefaultBehavior_SpinDown);
                    s.SpinUp -= new EventHandler(SpinButtonDefaultBehavior_SpinUp);
                }
            }
        }

        /// <summary>
        /// Same full sequence as a collection change, for callers outside this class when the theme
        /// changes.
        /// </summary>
        internal void PerformLayoutForThemeChanged()
        {
            this.ReassembleChildElements();
            this.ResetSideButtonsInnerPosition();
            this.AdjustSideButtonsMargin();
            this.InnerPanel.PerformLayout();
            this.PerformLayout();
            this.Refresh();
        }

        /// <summary>
        /// Detaches default-behavior handlers whatever IsDefaultBehavior says, for buttons leaving
        /// the collection.
        /// </summary>
        private void UnwireSideButtonDefaultBehaviorEvenets(SideButtonBase sideButton)
        {
            if (sideButton is SpinButton)
            {
                SpinButton s = sideButton as SpinButton;
                s.SpinDown -= new EventHandler(SpinButtonDefaultBehavior_SpinDown);
                s.SpinUp -= new EventHandler(SpinButtonDefaultBehavior_SpinUp);
            }
            else if (sideButton is GrapeCity.Win.Spread.InputMan.CellType.DropDownButton)
            {
                GrapeCity.Win.Spread.InputMan.CellType.DropDownButton d = sideButton as GrapeCity.Win.Spread.InputMan.CellType.DropDownButton;
                d.MouseDown -= new MouseEventHandler(DropDownButtonDefaultBehavior_MouseDown);
                d.MouseUp -= new MouseEventHandler(DropDownButtonDefaultBehavior_MouseUp);
                d.InnerButton.MouseMove -= new MouseEventHandler(DropDownButtonDefaultBehavior_MouseMove);
            }
        }

        /// <summary>
        /// A new button is watched for property changes, given default-behavior handlers if it asks
        /// for them, and shown or hidden from its Visible setting and the editor's current focus.
        /// </summary>
        private void OnSideButtonAdded(SideButtonBase sideButton)
        {
            sideButton.PropertyChanged += new PropertyChangedEventHandler(SideButton_PropertyChanged);
            this.WireSideButtonDefaultBehaviorEvents(sideButton);

            sideButton.InnerButton.Visible = this.ButtonVisibilityToVisible(sideButton.Visible);
            if (sideButton.Visible == ButtonVisibility.ShowOnFocus)
            {
                this._showOnFocusSideButtonCount++;
            }
        }

        /// <summary>
        /// Mirror of OnSideButtonAdded; the ShowOnFocus count drops by one only if the button's
        /// Visible is still ShowOnFocus.
        /// </summary>
        private void OnSideButtonRemoved(SideButtonBase sideButton)
        {
            sideButton.PropertyChanged -= new PropertyChangedEventHandler(SideButton_PropertyChanged);
            this.UnwireSideButtonDefaultBehaviorEvenets(sideButton);

            if (sideButton.Visible == ButtonVisibility.ShowOnFocus)
            {
                this._showOnFocusSideButtonCount--;
            }
        }

        /// <summary>
        /// After a clear no buttons remain, so the count is reset to zero instead of being
        /// decremented per button.
        /// </summary>
        private void OnSideButtonClear(SideButtonBase[] sideButtons)
        {
            foreach (SideButtonBase sideButton in sideButtons)
            {
                sideButton.PropertyChanged -= new PropertyChangedEventHandler(SideButton_PropertyChanged);
                this.UnwireSideButtonDefaultBehaviorEvenets(sideButton);
            }

            this._showOnFocusSideButtonCount = 0;
        }

        /// <summary>
        /// Runs from Processor_PostProcess when focus enters the editor; with no ShowOnFocus
        /// buttons nothing would change, so the relayout is skipped.
        /// SyncShowOnFocusSideButtonVisible reads the editor's ContainsFocus to decide each
        /// button's visibility.
        /// </summary>
        protected virtual void ProcessInnerEditorFocunIn()
        {
            if (this._showOnFocusSideButtonCount > 0)
            {
                this.SyncShowOnFocusSideButtonVisible();
                this.ResetSideButtonsInnerPosition();
                this.AdjustSideButtonsMargin();
                this.InnerPanel.PerformLayout();
                this.PerformLayout();
                this.Refresh();
            }
        }

        /// <summary>
        /// Runs once focus has left the editor and all its descendants, which Processor_PostProcess
        /// checks first, so the same visibility check now hides the ShowOnFocus buttons.
        /// </summary>
        protected virtual void ProcessInnerEditorFocusOut()
        {
            if (this._showOnFocusSideButtonCount > 0)
            {
                this.SyncShowOnFocusSideButtonVisible();
                this.ResetSideButtonsInnerPosition();
                this.AdjustSideButtonsMargin();
                this.InnerPanel.PerformLayout();
                this.PerformLayout();
                this.Refresh();
            }
        }

        /// <summary>
        /// Re-raises the editor's preferred-size change as this control's own, since
        /// GetPreferredSize derives its height from the editor.
        /// </summary>
        private void InnerEditor_PreferredSizeChanged(object sender, EventArgs e)
        {
            this.OnPreferredSizeChanged(e);
        }

        /// <summary>
        /// Sorts InnerButton views into four new lists by Position, keeping collection order within
        /// each list. With includeHide false, buttons whose InnerButton is hidden are left out; a
        /// Position outside the four values puts a button in no list.
        /// </summary>
        private void GetGroupedSideButtons(out IList<ISideButton> leftOutside,
                                           out IList<ISideButton> leftInside,
                                           out IList<ISideButton> rightInside,
                                           out IList<ISideButton> rightOutside,
                                           bool includeHide)
        {
            leftOutside = new List<ISideButton>();
            leftInside = new List<ISideButton>();
            rightInside = new List<ISideButton>();
            rightOutside = new List<ISideButton>();
            foreach (SideButtonBase sideButton in this.SideButtons)
            {
                if (includeHide || sideButton.InnerButton.Visible)
                {
                    switch (sideButton.Position)
                    {
                        case ButtonPosition.LeftOutside:
                            leftOutside.Add(sideButton.InnerButton);
                            break;
                        case ButtonPosition.LeftInside:
                            leftInside.Add(sideButton.InnerButton);
                            break;
                        case ButtonPosition.RightInside:
                            rightInside.Add(sideButton.InnerButton);
                            break;
                        case ButtonPosition.RightOutside:
                            rightOutside.Add(sideButton.InnerButton);
                            break;
                    }
                }
            }
        }

        protected virtual void ReassembleChildElements()
        {
            if (this._sideButtons == null)
            {
                return;
            }

            IList<ISideButton> leftOutside;
            IList<ISideButton> leftInside;
            IList<ISideButton> rightInside;
            IList<ISideButton> rightOutside;
            // Hidden buttons are included so they keep their place in the tree, which lets a later
            // Visible change skip this rebuild.
            this.GetGroupedSideButtons(out leftOutside,
                out leftInside, out rightInside, out rightOutside, true);

            this.SuspendLayout();
            this.InnerPanel.SuspendLayout();

            // Walks backwards so removals do not shift indexes still to be visited; only side
            // buttons and the border are removed, and any other child stays.
            for (int i = this.Children.Count - 1; i >= 0; i--)
            {
                if (this.Children[i] is ISideButton)
                {
                    this.Children.Remove(this.Children[i]);
                }
                else if (this.Children[i] is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Border)
                {
                    this.Children.Remove(this.Children[i]);
                }
            }
            // The inner panel is emptied completely and refilled below, the editor included.
            this.InnerPanel.Children.Clear();

            // Adding in this order gives left-outside buttons, then the border, then right-outside
            // buttons; GetSideButtonViewNextToControlBorderWithLeftOut relies on left-outside
            // buttons coming before the border.
            if (leftOutside != null)
            {
                for (int i = 0; i < leftOutside.Count; i++)
                {
                    this.Children.Add(leftOutside[i]);
                }
            }
            this.Children.Add(this.Border);

            if (leftInside != null)
            {
                for (int i = 0; i < leftInside.Count; i++)
                {
                    this.InnerPanel.Children.Add(leftInside[i]);
                }
            }
            // The editor sits between the left-inside and right-inside buttons.
            this.InnerPanel.Children.Add(this.InnerEditor);
            if (rightInside != null)
            {
                for (int i = 0; i < rightInside.Count; i++)
                {
                    this.InnerPanel.Children.Add(rightInside[i]);
                }
            }

            if (rightOutside != null)
            {
                for (int i = 0; i < rightOutside.Count; i++)
                {
                    this.Children.Add(rightOutside[i]);
                }
            }

            this.InnerPanel.ResumeLayout();
            this.ResumeLayout();
        }

        /// <summary>
        /// Only visible buttons are marked, so when an end button is hidden its visible neighbor
        /// takes First or Last.
        /// </summary>
        internal void ResetSideButtonsInnerPosition()
        {
            if (this._sideButtons == null)
            {
                return;
            }

            IList<ISideButton> leftOutside;
            IList<ISideButton> leftInside;
            IList<ISideButton> rightInside;
            IList<ISideButton> rightOutside;
            this.GetGroupedSideButtons(out leftOutside,
                out leftInside, out rightInside, out rightOutside, false);

            if (leftOutside != null)
            {
                ResetSideButtonsInnerPosition(leftOutside);
            }
            if (leftInside != null)
            {
                ResetSideButtonsInnerPosition(leftInside);
            }
            if (rightInside != null)
            {
                ResetSideButtonsInnerPosition(rightInside);
            }
            if (rightOutside != null)
            {
                ResetSideButtonsInnerPosition(rightOutside);
            }
        }

        /// <summary>
        /// Flags by count: one button gets First, Middle and Last together; two get First|Middle
        /// and Middle|Last; three or more get First on the first, Last on the last and Middle
        /// between, so four buttons become First, Middle, Middle, Last. An empty list is left
        /// alone.
        /// </summary>
        internal void ResetSideButtonsInnerPosition(IList<ISideButton> visibleSideButtons)
        {
            if (visibleSideButtons.Count > 0)
            {
                switch (visibleSideButtons.Count)
                {
                    case 1:
                        visibleSideButtons[0].InnerPosition =
                            SideButtonInnerPosition.First
                          | SideButtonInnerPosition.Middle
                          | SideButtonInnerPosition.Last;
                        break;
                    case 2:
                        visibleSideButtons[0].InnerPosition =
                            SideButtonInnerPosition.First
                          | SideButtonInnerPosition.Middle;
                        visibleSideButtons[1].InnerPosition =
                            SideButtonInnerPosition.Middle
                          | SideButtonInnerPosition.Last;
                        break;
                    default:
                        visibleSideButtons[0].InnerPosition = SideButtonInnerPosition.First;
                        for (int i = 1; i < visibleSideButtons.Count - 1; i++)
                        {
                            visibleSideButtons[i].InnerPosition = SideButtonInnerPosition.Middle;
                        }
                        visibleSideButtons[visibleSideButtons.Count - 1].InnerPosition = SideButtonInnerPosition.Last;
                        break;
                }
            }
        }

        /// <summary>
        /// Margins depend on the theme type, so a theme change seen at paint time refits them and
        /// lays out again, with no Refresh because painting is already under way.
        /// </summary>
        private void ThemeTypeTigger_Action()
        {
            this.AdjustSideButtonsMargin();
            this.InnerPanel.PerformLayout();
            this.PerformLayout();
        }

        /// <summary>
        /// Margins are set as Padding(left, top, right, bottom) and only for visible buttons. A
        /// fresh theme is built from UITheme, and its type is cached in _renderThemeTypeTrigger, or
        /// null when unsupported, so OnPaintChildElements can tell when to call this again.
        /// </summary>
        private void AdjustSideButtonsMargin()
        {
            if (this._sideButtons == null)
            {
                return;
            }

            IList<ISideButton> leftOutside;
            IList<ISideButton> leftInside;
            IList<ISideButton> rightInside;
            IList<ISideButton> rightOutside;
            this.GetGroupedSideButtons(out leftOutside,
                out leftInside, out rightInside, out rightOutside, false);

            this.SuspendLayout();
            this.InnerPanel.SuspendLayout();

            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Theme theme = this.UITheme.CreateTheme(this);
            this._renderThemeTypeTrigger = theme.IsSupported ? theme.GetType() : null;

            if (leftOutside != null)
            {
                for (int i = 0; i < leftOutside.Count; i++)
                {
                    // Under ActiveFlat or Professional every left-outside button gets a right
                    // margin of -1; under any other theme the margin is zero.
                    if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ActiveFlatTheme
                        || theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ProfessionalTheme)
                    {
                        leftOutside[i].Margin = new Padding(0, 0, -1, 0);
                    }
                    else
                    {
                        leftOutside[i].Margin = new Padding(0);
                    }
                }
            }

            if (leftInside != null)
            {
                for (int i = 0; i < leftInside.Count; i++)
                {
                    // The system theme with a Fixed3D border uses -1 on the left of the first
                    // button and on every top and bottom, and 1 on the right of the last. Three
                    // visible buttons get (-1,-1,0,-1), (0,-1,0,-1) and (0,-1,1,-1). A
                    // DropDownButtonView with VistaVisualStyleRender supported uses -(1 +
                    // ComboBorderLineWidth) in place of each -1.
                    if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.SystemTheme
                        && this.Border.BorderStyle == BorderStyle.Fixed3D)
                    {
                        if (VistaVisualStyleRender.IsSupported
                            && leftInside[i] is DropDownButtonView)
                        {
                            leftInside[i].Margin = new Padding(
                                i == 0 ? -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth) : 0,
                                -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth),
                                i == leftInside.Count - 1 ? 1 : 0,
                                -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth));
                        }
                        else
                        {
                            leftInside[i].Margin = new Padding(
                                i == 0 ? -1 : 0,
                                -1,
                                i == leftInside.Count - 1 ? 1 : 0,
                                -1);
                        }
                    }
                    else if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ActiveFlatTheme
                        || theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ProfessionalTheme)
                    {
                        // Unlike the other branches, ActiveFlat and Professional give every button
                        // after the first a left margin of -1 instead of 0.
                        leftInside[i].Margin = new Padding(
                            i == 0 ? -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth) : -1,
                            -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth),
                            i == leftInside.Count - 1 ? 1 : 0,
                            -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth));
                    }
                    else if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007Theme)
                    {
                        // Office2007Theme uses the same values as the drop-down case of the system
                        // theme, for every button type.
                        leftInside[i].Margin = new Padding(
                            i == 0 ? -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth) : 0,
                            -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth),
                            i == leftInside.Count - 1 ? 1 : 0,
                            -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth));
                    }
                    else
                    {
                        // Any other theme, including the system theme with a border other than
                        // Fixed3D, zeroes the margin.
                        leftInside[i].Margin = new Padding(0);
                    }
                }
            }

            if (rightInside != null)
            {
                for (int i = 0; i < rightInside.Count; i++)
                {
                    // Mirror image of the left-inside rules: the first button gets a left margin
                    // of 1 and the last button gets the negative right margin. With w as
                    // ComboBorderLineWidth and two visible drop-down buttons, the values are
                    // (1,-(1+w),0,-(1+w)) and (0,-(1+w),-(1+w),-(1+w)).
                    if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.SystemTheme
                        && this.Border.BorderStyle == BorderStyle.Fixed3D)
                    {
                        if (VistaVisualStyleRender.IsSupported
                            && rightInside[i] is DropDownButtonView)
                        {
                            rightInside[i].Margin = new Padding(
                                i == 0 ? 1 : 0,
                                -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth),
                                (i == rightInside.Count - 1) ? -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth) : 0,
                                -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth));
                        }
                        else
                        {
                            rightInside[i].Margin = new Padding(
                                i == 0 ? 1 : 0,
                                -1,
                                (i == rightInside.Count - 1) ? -1 : 0,
                                -1);
                        }
                    }
                    else if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ActiveFlatTheme
                        || theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ProfessionalTheme)
                    {
                        // In this branch every button except the last gets a right margin of -1
                        // instead of 0.
                        rightInside[i].Margin = new Padding(
                                i == 0 ? 1 : 0,
                                -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth),
                                (i == rightInside.Count - 1) ? -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth) : -1,
                                -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth));
                    }
                    else if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Office2007Theme)
                    {
                        rightInside[i].Margin = new Padding(
                                i == 0 ? 1 : 0,
                                -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth),
                                (i == rightInside.Count - 1) ? -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth) : 0,
                                -(1 + GrapeCity.Win.Views.Drawing.BorderDrawHelper.ComboBorderLineWidth));
                    }
                    else
                    {
                        rightInside[i].Margin = new Padding(0);
                    }
                }
            }

            if (rightOutside != null)
            {
                for (int i = 0; i < rightOutside.Count; i++)
                {
                    // Right-outside buttons get a left margin of -1 under ActiveFlat or
                    // Professional, the mirror of the left-outside rule.
                    if (theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ActiveFlatTheme
                        || theme is GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.ProfessionalTheme)
                    {
                        rightOutside[i].Margin = new Padding(-1, 0, 0, 0);
                    }
                    else
                    {
                        rightOutside[i].Margin = new Padding(0);
                    }
                }
            }

            this.InnerPanel.ResumeLayout();
            this.ResumeLayout();
        }

        /// <summary>
        /// After the base layout, the strip engine arranges the direct children inside the padded
        /// client area.
        /// </summary>
        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);
            this.LayoutEngine.Layout(this, this.GetLayoutRectangle(), this.LayoutElementFilter);
        }

        /// <summary>
        /// Height is the editor's preferred height plus the border's vertical thickness, and width
        /// stays the current width; an editor preferring 17 inside a border with Vertical 4 gives a
        /// height of 21.
        /// </summary>
        protected override Size GetPreferredSize(Size proposedSize)
        {
            int innerHeight = ((IArrangedElement)this.InnerEditor).GetPreferredSize(proposedSize).Height;
            innerHeight += this.Border.BorderSize.Vertical;
            return new Size(this.Size.Width, innerHeight);
        }

        /// <summary>
        /// Client rectangle shrunk by this control's Padding.
        /// </summary>
        protected virtual Rectangle GetLayoutRectangle()
        {
            return Alignmentor.DeflateRectangle(this.ClientRectangle, Padding);
        }

        /// <summary>
        /// The setter works only on a change, copying the value to every side button's InnerButton
        /// and to the border.
        /// </summary>
        protected bool IsActiveState
        {
            get
            {
                return this._isActiveState;
            }
            set
            {
                if (this._isActiveState != value)
                {
                    this._isActiveState = value;
                    foreach (SideButtonBase sideButton in this.SideButtons)
                    {
                        sideButton.InnerButton.Active = value;
                    }
                    this.Border.IsActivedState = value;
                }
            }
        }

        protected override void OnFocusIn(EventArgs e)
        {
            // Gaining focus always activates the control.
            this.IsActiveState = true;
            base.OnFocusIn(e);
        }

        protected override void OnFocusOut(EventArgs e)
        {
            // On focus loss the control stays active while the mouse is still over it. The
            // container's mouse position is treated as screen coordinates and converted to the
            // container's client space and then to this element's space before the hit test. If
            // the container is not a Windows Forms control, the state is left unchanged.
            if (this.Container is System.Windows.Forms.Control)
            {
                System.Windows.Forms.Control c = this.Container as System.Windows.Forms.Control;
                Point p = this.Container.Mouse.Position;
                p = c.PointToClient(p);
                p = this.PointContainerToVisual(p);
                this.IsActiveState = this.ClientRectangle.Contains(p);
            }
            base.OnFocusOut(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Disabling always clears the active state; enabling restores it only if focus or the
            // mouse is inside.
            this.IsActiveState = this.Enabled && (this.ContainsFocus || this.IsMouseOver);
            base.OnEnabledChanged(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e, ElementMessageContext context)
        {
            // Hovering activates the control only while its form holds focus; otherwise the state
            // is left as it was.
            Form f = (this.Container as System.Windows.Forms.Control).FindForm();
            if (f != null && f.ContainsFocus)
            {
                this.IsActiveState = true;
            }
            base.OnPreviewMouseMove(e, context);
        }

        protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
        {
            // A left press that lands on a disabled child, while the container lacks keyboard
            // focus and the message is still unhandled, moves focus to the container. The message
            // is marked handled only when the live Control.MouseButtons state differs from the
            // pressed button, for instance when that button is already released or another is held
            // too.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control destination = context.Destination as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
                if (destination != null && !destination.Enabled && !this.Container.Keyboard.Focused && !context.Handled)
                {
                    this.Container.Keyboard.Focus();
                    if (e.Button != System.Windows.Forms.Control.MouseButtons)
                    {
                        context.Handled = true;
                    }
                }
            }
            base.OnPreviewMouseDown(e, context);
        }

        protected override void OnMouseIn(EventArgs e)
        {
            base.OnMouseIn(e);
            this.Refresh();
        }

        protected override void OnMouseOut(EventArgs e)
        {
            // Leaving with the mouse keeps the control active only if it holds focus; the state is
            // set before the base handler and the repaint.
            this.MouseOutSetAcitveState();
            base.OnMouseOut(e);
            this.Refresh();
        }

        /// <summary>
        /// Override point for how a mouse exit sets the active state.
        /// </summary>
        protected virtual void MouseOutSetAcitveState()
        {
            this.IsActiveState = this.ContainsFocus;
        }

        protected override Color GetRenderedBackColor()
        {
            // The rendered back color is fixed to the system window color whatever theme is in
            // use.
            return SystemColors.Window;
        }

        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            //if SpreadUI not has been specified, environment's video style configuration is followed.
            if (this.FlatStyle == FlatStyleEx.Standard)
            {
                // The check runs on every paint, so turning visual styles on or off while the
                // control is shown swaps between the system and standard themes at the next paint.
                bool vs = IMApplication.RenderWithVisualStyles;
                if (vs != this._isVisualStyleEnabled)
                {
                    this._isVisualStyleEnabled = vs;
                    if (this._isVisualStyleEnabled)
                    {
                        this.UITheme = new SystemUITheme();
                    }
                    else
                    {
                        this.UITheme = new StandardUITheme();
                    }
                }
            }
            base.OnPaintControl(e);
        }

        /// <summary>
        /// The base returns null; Initialize shows what an override has to return.
        /// </summary>
        protected virtual GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
        {
            return null;
        }

        /// <summary>
        /// Maps a ButtonVisibility to the inner button's Visible: ShowAlways gives true, NotShown
        /// and any unlisted value give false, and ShowOnFocus gives true only while the editor or a
        /// descendant has focus.
        /// </summary>
        internal bool ButtonVisibilityToVisible(ButtonVisibility visibility)
        {
            switch (visibility)
            {
                case ButtonVisibility.NotShown:
                    return false;
                case ButtonVisibility.ShowAlways:
                    return true;
                case ButtonVisibility.ShowOnFocus:
                    return this.IsControlHasFocus;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Decides ShowOnFocus visibility; reading it creates the editor if needed.
        /// </summary>
        protected virtual bool IsControlHasFocus
        {
            get
            {
                GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control control = this.InnerEditor;
                return control.ContainsFocus;
            }
        }

        /// <summary>
        /// Full recount, used when a button's Visible changes and its previous value cannot be
        /// subtracted.
        /// </summary>
        private int GetShowOnFocusSideButtonCount()
        {
            int count = 0;
            foreach (SideButtonBase sideButton in this.SideButtons)
            {
                if (sideButton.Visible == ButtonVisibility.ShowOnFocus)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Re-evaluates every button, not only ShowOnFocus ones; NotShown and ShowAlways buttons
        /// simply get their fixed values again.
        /// </summary>
        private void SyncShowOnFocusSideButtonVisible()
        {
            foreach (SideButtonBase sideButton in this.SideButtons)
            {
                sideButton.InnerButton.Visible = this.ButtonVisibilityToVisible(sideButton.Visible);
            }
        }

        private void SyncBorderStyle()
        {
            // The ActiveFlat, Professional and three Office2007 styles force a Fixed3D border
            // whatever BorderStyle says: Professional with BorderStyle None still gets Fixed3D,
            // while Standard with None gets None.
            if (this.FlatStyle == FlatStyleEx.ActiveFlat
                || this.FlatStyle == FlatStyleEx.Professional
                || this.FlatStyle == FlatStyleEx.Office2007Blue
                || this.FlatStyle == FlatStyleEx.Office2007Black
                || this.FlatStyle == FlatStyleEx.Office2007Silver)
            {
                this.Border.BorderStyle = BorderStyle.Fixed3D;
            }
            else
            {
                this.Border.BorderStyle = this.BorderStyle;
            }
        }

        private void SyncUITheme()
        {
            // Standard follows the live visual-style state, choosing the system theme only when
            // visual styles render and the client area is enabled, otherwise the standard theme. A
            // FlatStyleEx value not listed leaves UITheme unchanged.
            switch (this.FlatStyle)
            {
                case FlatStyleEx.Flat:
                    this.UITheme = new FlatUITheme();
                    break;
                case FlatStyleEx.Popup:
                    this.UITheme = new PopupUITheme();
                    break;
                case FlatStyleEx.Standard:
                    if (Application.RenderWithVisualStyles &
                        (Application.VisualStyleState == System.Windows.Forms.VisualStyles.VisualStyleState.ClientAndNonClientAreasEnabled ||
                        Application.VisualStyleState == System.Windows.Forms.VisualStyles.VisualStyleState.ClientAreaEnabled))
                    {
                        this.UITheme = new SystemUITheme();
                    }
                    else
                    {
                        this.UITheme = new StandardUITheme();
                    }
                    break;
                case FlatStyleEx.System:
                    this.UITheme = new SystemUITheme();
                    break;
                case FlatStyleEx.ActiveFlat:
                    this.UITheme = new ActiveFlatUITheme();
                    break;
                case FlatStyleEx.Professional:
                    this.UITheme = new ProfessionalUITheme();
                    break;
                case FlatStyleEx.Office2007Black:
                    this.UITheme = new Office2007BlackUITheme();
                    break;
                case FlatStyleEx.Office2007Blue:
                    this.UITheme = new Office2007BlueUITheme();
                    break;
                case FlatStyleEx.Office2007Silver:
                    this.UITheme = new Office2007SilverUITheme();
                    break;
            }
        }

        protected override void OnPreviewMouseWheel(MouseEventArgs e, ElementMessageContext context)
        {
            // While IME composition is active, the wheel message is marked handled before the base
            // handler sees it.
            if (this.IsImeEditing)
            {
                context.Handled = true;
            }
            base.OnPreviewMouseWheel(e, context);
        }

        /// <summary>
        /// Setting a different state forces Refresh(true); setting the same state does nothing.
        /// </summary>
        protected WantThemeState CurrrentThemeState
        {
            get
            {
                return this._currentThemeState;
            }
            set
            {
                if (this._currentThemeState != value)
                {
                    this._currentThemeState = value;
                    this.Refresh(true);
                }
            }
        }

        /// <summary>
        /// Override to false to stop UpdateUseVistaVisualStyleInfo from touching drop-down buttons;
        /// the border is updated either way.
        /// </summary>
        protected virtual bool NeedUpdateDDBttnUseVistaVisualStyleInfo
        {
            get
            {
                return true;
            }
        }

        protected virtual bool NeedUpdateDDBttnForVistaEffect
        {
            get
            {
                // Same condition UpdateUseVistaVisualStyleInfo uses for its flag:
                // VistaVisualStyleRender supported and FlatStyle Standard or System.
                return VistaVisualStyleRender.IsSupported
                    && (this.FlatStyle == FlatStyleEx.Standard || this.FlatStyle == FlatStyleEx.System)
                    ;
            }
        }

        /// <summary>
        /// The style flag is on only for Standard or System with VistaVisualStyleRender supported.
        /// When it is off, each drop-down button's three effect flags are cleared, undoing what
        /// UpdateDropDownButtonForVistaEffect set earlier.
        /// </summary>
        internal void UpdateUseVistaVisualStyleInfo()
        {
            bool useVistaStyle = false;
            if (this.FlatStyle == FlatStyleEx.Standard || FlatStyle == FlatStyleEx.System)
            {
                if (VistaVisualStyleRender.IsSupported)
                {
                    useVistaStyle = true;
                }
            }
            Border.UseVistaVisualStyle = useVistaStyle;

            if (this.NeedUpdateDDBttnUseVistaVisualStyleInfo)
            {
                GrapeCity.Win.Spread.InputMan.CellType.DropDownButton ddButton = null;
                foreach (SideButtonBase sideButton in this.SideButtons)
                {
                    ddButton = sideButton as GrapeCity.Win.Spread.InputMan.CellType.DropDownButton;
                    if (ddButton != null)
                    {
                        ddButton.UseVistaVisualStyle = useVistaStyle;
                        if (!useVistaStyle)
                        {
                            ddButton.AsVistaComboDropDownListStyleEffect = false;
                            ddButton.AsVistaComboDropDownStyleEffect = false;
                            ddButton.AsVistaComboDropDownStyleEffectWithBorder = false;
                        }
                    }
                }
            }
        }

        private void MarkChildrenForVistaEffect()
        {
            // Runs on each child paint; the flag update comes first, so a style that no longer
            // qualifies clears the effects and the next call finds nothing to set.
            this.UpdateUseVistaVisualStyleInfo();
            this.UpdateDropDownButtonForVistaEffect();
        }

        /// <summary>
        /// Effects are only ever switched on here: LeftOutside and RightInside drop-down buttons
        /// get the plain effect, LeftInside and RightOutside ones get the bordered effect.
        /// </summary>
        protected virtual void UpdateDropDownButtonForVistaEffect()
        {
            if (!this.NeedUpdateDDBttnForVistaEffect)
            {
                return;
            }

            GrapeCity.Win.Spread.InputMan.CellType.DropDownButton ddButton = null;
            foreach (SideButtonBase sideButton in this.SideButtons)
            {
                ddButton = sideButton as GrapeCity.Win.Spread.InputMan.CellType.DropDownButton;
                if (ddButton != null)
                {
                    if (ddButton.Position == ButtonPosition.LeftOutside
                        || ddButton.Position == ButtonPosition.RightInside)
                    {
                        ddButton.AsVistaComboDropDownStyleEffect = true;
                    }
                    else
                    {
                        ddButton.AsVistaComboDropDownStyleEffectWithBorder = true;
                    }
                }
            }
        }

        protected override void OnPaintChildElements(PaintContext context, Rectangle clipRectangle)
        {
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes.Theme theme = this.UITheme.CreateTheme(this);

            // Each paint compares the current theme's type with the one cached by
            // AdjustSideButtonsMargin; a missing cache, an unsupported theme or a different type
            // refits margins first. With an unsupported theme the cache stays null, so the refit
            // then runs on every paint.
            if (this._renderThemeTypeTrigger == null || !theme.IsSupported || this._renderThemeTypeTrigger != theme.GetType())
            {
                this.ThemeTypeTigger_Action();
            }

            this.MarkChildrenForVistaEffect();

            this.DoCustomizingPaint(context, clipRectangle);
            base.OnPaintChildElements(context, clipRectangle);

            // ActiveFlat and Professional get an extra one-pixel outline over the children. Width
            // and height drop by one because a GDI+ rectangle outline covers width+1 by height+1
            // pixels.
            if (theme is ProfessionalTheme
                || theme is ActiveFlatTheme)
            {
                ComponentState state = this.GetBorderState();
                // A container that is not a Windows Forms control counts as disabled.
                bool isEnabled = (this.Container is System.Windows.Forms.Control) ? ((System.Windows.Forms.Control)this.Container).Enabled : false;
                if (isEnabled)
                {
                    Rectangle rect = new Rectangle(Point.Empty, this.Size);
                    // Hot or hover draws the outline in the Professional color table's
                    // ButtonSelectedBorder, or in the system highlight color for ActiveFlat.
                    if ((state & ComponentState.Hot) == ComponentState.Hot
                        || (state & ComponentState.Hover) == ComponentState.Hover)
                    {
                        rect.Width--;
                        rect.Height--;
                        Color penc = SystemColors.Highlight;
                        ProfessionalTheme t = theme as ProfessionalTheme;
                        if (t != null)
                        {
                            penc = t.ColorTable.ButtonSelectedBorder;
                        }
                        using (Pen pen = new Pen(penc))
                        {
                            context.GdiplusGraphics.DrawRectangle(pen, rect);
                        }
                    }
                    else
                    {
                        // In any other enabled state the patch line is drawn first and the outline
                        // uses the system control color; the return ends the method here.
                        this.DrawPatchLine(context, theme, state);

                        rect.Width--;
                        rect.Height--;
                        context.GdiplusGraphics.DrawRectangle(SystemPens.Control, rect);

                        return;
                    }
                }
                else
                {
                    // When disabled, the patch line is drawn and then a gray-text outline.
                    this.DrawPatchLine(context, theme, state);

                    Rectangle rect = new Rectangle(Point.Empty, this.Size);
                    rect.Width--;
                    rect.Height--;
                    context.GdiplusGraphics.DrawRectangle(SystemPens.GrayText, rect);
                }
            }
        }

        /// <summary>
        /// Draws a vertical line on the rightmost pixel column of the left-outside button nearest
        /// the border, from its top to its bottom; nothing is drawn when there is no such button or
        /// it is not a Control.
        /// </summary>
        private void DrawPatchLine(PaintContext context, Theme theme, ComponentState state)
        {
            if (theme is ProfessionalTheme
                || theme is ActiveFlatTheme)
            {
                ISideButton sb = this.GetSideButtonViewNextToControlBorderWithLeftOut();
                if (sb == null)
                {
                    return;
                }

                Color c = this.GetPatchLineColor(theme, state);
                using (Pen p = new Pen(c))
                {
                    GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control ctrl = sb as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
                    if (ctrl == null)
                    {
                        return;
                    }
                    context.GdiplusGraphics.DrawLine(p,
                        ctrl.Location.X + ctrl.Width - 1, ctrl.Location.Y,
                        ctrl.Location.X + ctrl.Width - 1, ctrl.Location.Y + ctrl.Height);
                }
            }
        }

        /// <summary>
        /// Scans children from last to first; once the border has been passed, the first visible
        /// LeftOutside button with a positive width is returned, which is the one closest to the
        /// border. Side buttons placed after the border are never returned.
        /// </summary>
        private ISideButton GetSideButtonViewNextToControlBorderWithLeftOut()
        {
            bool borderentered = false;
            for (int i = Children.Count - 1; i >= 0; i--)
            {
                IElement e = Children[i];
                if (e is GrapeCity.Win.Views.ControlBorder)
                {
                    borderentered = true;
                }

                if (e is ISideButton && borderentered)
                {

                    ISideButton isb = e as ISideButton;
                    if (isb.Position == ButtonPosition.LeftOutside
                        && isb.Visible
                        && isb.ButtonWidth > 0)
                    {
                        return isb;
                    }
                }
            }
            return null;
        }

        private Color GetPatchLineColor(Theme theme, ComponentState state)
        {
            // Enabled and Normal gives the window color; any other enabled state gives
            // Transparent, so the line leaves no mark. When disabled, ActiveFlat or Professional
            // gives the theme's ButtonDisabledBackColor and any other theme gives Transparent.
            bool isEnabled = (this.Container is System.Windows.Forms.Control) ? ((System.Windows.Forms.Control)this.Container).Enabled : false;
            if (isEnabled)
            {
                if (state == ComponentState.Normal)
                    return SystemColors.Window;
            }
            else
            {
                ActiveFlatTheme aftTheme = theme as ActiveFlatTheme;
                if (aftTheme != null)
                {
                    return aftTheme.ColorTable.ButtonDisabledBackColor;
                }
                ProfessionalTheme p = theme as ProfessionalTheme;
                if (p != null)
                {
                    return p.ColorTable.ButtonDisabledBackColor;
                }
            }
            return Color.Transparent;
        }

        /// <summary>
        /// Empty hook called on each paint before the children are painted.
        /// </summary>
        protected virtual void DoCustomizingPaint(PaintContext context, Rectangle clipRectangle)
        {
        }

        /// <summary>
        /// Normal when there is no border, otherwise the border's own state, which the outline
        /// painting tests for Hot and Hover.
        /// </summary>
        internal ComponentState GetBorderState()
        {
            if (this.Border != null)
                return this.Border.InternalBorderState;
            return ComponentState.Normal;
        }

        protected override void OnContainerChanged(EventArgs e)
        {
            // Moves the PostProcess subscription from the old container to the new one; a
            // CosmicalElementContainer gets no subscription.
            if (_container != null)
            {
                _container.MessagePipe.Processor.PostProcess -= new DispatchingElementMessageProcessEventHandler(Processor_PostProcess);
            }

            base.OnContainerChanged(e);

            if (!(this.Container is CosmicalElementContainer))
            {
                _container = this.Container;
                _container.MessagePipe.Processor.PostProcess += new DispatchingElementMessageProcessEventHandler(Processor_PostProcess);
            }
        }

        void Processor_PostProcess(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
        {
            // Focus messages are watched after dispatch. A GotFocus aimed at the editor or any
            // descendant starts focus-in once. A LostFocus aimed there ends it only if the editor
            // no longer contains focus, so focus moving between the editor's own parts does not
            // count as leaving.
            if (m.Message == KeventDevice.GotFocusMessage)
            {
                if (!_isFocusInInnerEditor &&
                    (InnerEditor == m.Context.Destination || Element.IsAncestor(InnerEditor, m.Context.Destination)))
                {
                    _isFocusInInnerEditor = true;
                    ProcessInnerEditorFocunIn();
                }
            }
            else if (m.Message == KeventDevice.LostFocusMessage)
            {
                if (_isFocusInInnerEditor)
                {
                    if (InnerEditor == m.Context.Destination || Element.IsAncestor(InnerEditor, m.Context.Destination))
                    {
                        if (!InnerEditor.ContainsFocus)
                        {
                            _isFocusInInnerEditor = false;
                            ProcessInnerEditorFocusOut();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Panel inside the border that holds the editor and the inside buttons; it has a
        /// transparent background and reports itself as not clipped.
        /// </summary>
        internal class InnerStripLayoutPanel : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StripLayoutPanel
        {
            private bool _needEraseBackground = true;
            public InnerStripLayoutPanel()
            {
                this.BackColor = Color.Transparent;
            }

            public override bool Clipped
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Setting the property also switches the EraseBackground style to the same value.
            /// </summary>
            public bool NeedEraseBackground
            {
                get
                {
                    return this._needEraseBackground;
                }
                set
                {
                    this._needEraseBackground = value;
                    this.SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.EraseBackground, value);
                }
            }

            protected override void OnLayout(EventArgs e)
            {
                base.OnLayout(e);
            }

            protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
            {
                //force focus move when mouse is pressed at a blank place
                base.OnPreviewMouseDown(e, context);
                // Acts after the base handler, and only when the press hit the panel itself,
                // nothing handled it, and the panel holds mouse capture with the left button.
                // Handled is set under the same Control.MouseButtons check as in the outer
                // control.
                if (context.Destination == this && !context.Handled)
                {
                    ElementMouseDevice mouse = this.Container.Mouse as ElementMouseDevice;
                    if (mouse != null && mouse.CapturedElement == this && e.Button == MouseButtons.Left)
                    {
                        this.Container.Keyboard.Focus();
                        if (e.Button != System.Windows.Forms.Control.MouseButtons)
                        {
                            context.Handled = true;
                        }
                    }
                }
            }
        }
    }
}
