using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Diagnostics;

namespace C1.WPF.SpreadSheet
{
    partial class C1Window
    {
        /// <summary>
        /// These gate raising IsActiveChanged and WindowStateChanged; both start true.
        /// </summary>
        private bool _throwIsActiveChanged = true;
        private bool _throwWindowStateChanged = true;

        /// <summary>
        /// DependencyProperty for the <see cref="Left"/> property. Default value is zero.
        /// </summary>
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(double), typeof(C1Window), new PropertyMetadata(OnLeftPropertyChanged));

        /// <summary>
        /// DependencyProperty for the <see cref="Top"/> property. Default value is zero.
        /// </summary>
        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(C1Window), new PropertyMetadata(OnTopPropertyChanged));

        /// <summary>
        /// DependencyProperty for the <see cref="IsActive"/> property. Default value is false.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(C1Window), new PropertyMetadata(OnIsActivePropertyChanged));

        /// <summary>
        /// DependencyProperty for the <see cref="IsResizable"/> property. Default value is true.
        /// </summary>
        public static readonly DependencyProperty IsResizableProperty =
            DependencyProperty.Register("IsResizable", typeof(bool), typeof(C1Window), new PropertyMetadata(true, OnIsResizablePropertyChanged));

        /// <summary>
        /// DependencyProperty for the <see cref="ModalBackground"/> property. Default value is null.
        /// </summary>
        public static readonly DependencyProperty ModalBackgroundProperty =
            DependencyProperty.Register("ModalBackground", typeof(Brush), typeof(C1Window), null);

        /// <summary>
        /// DependencyProperty for the <see cref="ShowMaximizeButton"/> property. Default value is true.
        /// </summary>
        public static readonly DependencyProperty ShowMaximizeButtonProperty =
            DependencyProperty.Register("ShowMaximizeButton", typeof(bool), typeof(C1Window), new PropertyMetadata(true, OnShowMaximizeButtonPropertyChanged));

        /// <summary>
        /// DependencyProperty for the <see cref="ShowCloseButton"/> property. Default value is true;
        /// </summary>
        public static readonly DependencyProperty ShowCloseButtonProperty =
            DependencyProperty.Register("ShowCloseButton", typeof(bool), typeof(C1Window), new PropertyMetadata(true, OnShowCloseButtonPropertyChanged));

        /// <summary>
        /// DependencyPropert for the <see cref="DialogResult"/> property. Default value is None.
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.Register("DialogResult", typeof(MessageBoxResult), typeof(C1Window), new PropertyMetadata(MessageBoxResult.None, OnDialogResultPropertyChanged));

        /// <summary>
        /// DependencyProperty for the <see cref="ShowMinimizeButton"/> property. Default value is true.
        /// </summary>
        public static readonly DependencyProperty ShowMinimizeButtonProperty =
            DependencyProperty.Register("ShowMinimizeButton", typeof(bool), typeof(C1Window), new PropertyMetadata(true, OnShowMinimizeButtonPropertyChanged));

        /// <summary>
        /// DependencyPropert for the <see cref="WindowState"/> property. Default value is Floating.
        /// </summary>
        public static readonly DependencyProperty WindowStateProperty =
            DependencyProperty.Register("WindowState", typeof(C1WindowState), typeof(C1Window), new PropertyMetadata(C1WindowState.Floating, OnWindowStatePropertyChanged));

        /// <summary>
        /// Identifies the <see cref="IsDraggable"/> dependency property. The default value is true.
        /// </summary>
        public static readonly DependencyProperty IsDraggableProperty =
            DependencyProperty.Register("IsDraggable", typeof(bool), typeof(C1Window), new PropertyMetadata(true));

        /// <summary>
        /// Internal flag that drives the Dragged and Still visual states while the title area is
        /// dragged.
        /// </summary>
        internal static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.Register("IsDragging", typeof(bool), typeof(C1Window), new PropertyMetadata(OnIsDraggingPropertyChanged));

        /// <summary>
        /// Identifies the <see cref="MouseOverBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1Window), null);

        /// <summary>
        /// Identifies the <see cref="PressedBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1Window), null);

        /// <summary>
        /// Identifies the <see cref="ButtonBackground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonBackgroundProperty =
            DependencyProperty.Register("ButtonBackground", typeof(Brush), typeof(C1Window), null);

        /// <summary>
        /// Identifies the <see cref="ButtonForeground"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonForegroundProperty =
            DependencyProperty.Register("ButtonForeground", typeof(Brush), typeof(C1Window), null);

        #region Resource Values

        /// <summary>
        /// Gets or sets the resource dictionary of the default canvas that hosts the windows.
        /// </summary>
        public static ResourceDictionary ThemeResources
        {
            // Reading or writing this creates the default canvas and tries to attach it to the
            // main window. The resources reach only windows hosted on that canvas.
            get
            {
                InitializeDefaultCanvas();
                return _defaultCanvas.Resources;
            }
            set
            {
                InitializeDefaultCanvas();
                // Replaces the whole dictionary, not individual entries.
                _defaultCanvas.Resources = value;
            }
        }

        #endregion

        #region Visual State Values

        /// <summary>
        /// "ActivationStates" VisualStateGroup name.
        /// </summary>
        internal const string ActivationStatesGroupName = "ActiveStates";

        /// <summary>
        /// "WindowStateStates" VisualStateGroup name.
        /// </summary>
        internal const string WindowStateStatesGroupName = "WindowStateStates";

        /// <summary>
        /// "OpenStates" VisualStateGroup name.
        /// </summary>
        internal const string OpenStatesGroupName = "OpenStates";

        /// <summary>
        /// "DragStates" VisualStateGroup name.
        /// </summary>
        internal const string DragStatesGroupName = "DragStates";

        /// <summary>
        /// "Active" VisualState name.
        /// </summary>
        internal const string ActiveStateName = "Active";

        /// <summary>
        /// "Inactive" VisualState name.
        /// </summary>
        internal const string InactiveStateName = "Inactive";

        /// <summary>
        /// "Floating" VisualState name.
        /// </summary>
        internal const string FloatingStateName = "Floating";

        /// <summary>
        /// "Maximized" VisualState name.
        /// </summary>
        internal const string MaximizedStateName = "Maximized";

        /// <summary>
        /// "Minimized" VisualState name.
        /// </summary>
        internal const string MinimizedStateName = "Minimized";

        /// <summary>
        /// "Open" VisualState name.
        /// </summary>
        internal const string OpenStateName = "Open";

        /// <summary>
        /// "Closed" VisualState name.
        /// </summary>
        internal const string ClosedStateName = "Closed";

        /// <summary>
        /// "Dragged" VisualState name.
        /// </summary>
        internal const string DraggedStateName = "Dragged";

        /// <summary>
        /// "Still" VisualState name.
        /// </summary>
        internal const string StillStateName = "Still";

        /// <summary>
        /// Changes the Active or Inactive visual state.
        /// </summary>
        protected void ChangeVisualStateActive(bool useTransitions)
        {
            // Exactly one of the two states is entered for any IsActive value.
            if (!IsActive)
            {
                VisualStateHelper.GoToState(this, InactiveStateName, useTransitions);
            }
            if (IsActive)
            {
                VisualStateHelper.GoToState(this, ActiveStateName, useTransitions);
            }
        }

        /// <summary>
        /// Changes the Minimized, Maximized or Floating visual state.
        /// </summary>
        protected void ChangeVisualStateWindowState(bool useTransitions)
        {
            // Each of the three known window states maps to one visual state; any other value
            // leaves the visual state unchanged.
            if (WindowState == C1WindowState.Minimized)
            {
                VisualStateHelper.GoToState(this, MinimizedStateName, useTransitions);
            }
            if (WindowState == C1WindowState.Maximized)
            {
                VisualStateHelper.GoToState(this, MaximizedStateName, useTransitions);
            }
            if (WindowState == C1WindowState.Floating)
            {
                VisualStateHelper.GoToState(this, FloatingStateName, useTransitions);
            }
        }

        /// <summary>
        /// Changes VisualState when window is Draged
        /// </summary>
        protected void ChangeVisualStateDrag(bool useTransitions)
        {
            if (!IsDragging)
            {
                VisualStateHelper.GoToState(this, StillStateName, useTransitions);
            }
            if (IsDragging)
            {
                VisualStateHelper.GoToState(this, DraggedStateName, useTransitions);
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the left coordinate in the design <see cref="Canvas"/> 
        /// of the C1Window control.
        /// </summary>
		public double Left
        {
            get { return (double)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }

        /// <summary>
        /// Left has no explicit default, so it starts at 0. Every change is copied, rounded, to
        /// Canvas.Left.
        /// </summary>
        private static void OnLeftPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            double oldValue = (double)e.OldValue;
            c.OnLeftChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets a value that determine Top position of C1Window .
        /// </summary>
		public double Top
        {
            get { return (double)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }

        /// <summary>
        /// Top starts at 0, and every change is copied, rounded, to Canvas.Top.
        /// </summary>
        private static void OnTopPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            double oldValue = (double)e.OldValue;
            c.OnTopChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets active state of the C1Window control.
        /// </summary>
		public bool IsActive
        {
            // Setting true deactivates the window that was active on the same canvas.
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        /// <summary>
        /// Occurs when the <see cref="IsActive"/> property has changed.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<bool>> IsActiveChanged;

        /// <summary>
        /// Bookkeeping runs before the event, so handlers already see the updated active window.
        /// The visual state changes last.
        /// </summary>
        private static void OnIsActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            bool oldValue = (bool)e.OldValue;
            c.OnIsActiveChanged(oldValue);

            // Event arguments carry the old and new values from the property change.
            if (c.IsActiveChanged != null && c._throwIsActiveChanged)
            {
                c.IsActiveChanged(c, new PropertyChangedEventArgs<bool>()
                {
                    OldValue = (bool)e.OldValue,
                    NewValue = (bool)e.NewValue
                });
            }

            c.ChangeVisualStateActive(true);
        }

        /// <summary>
        /// Gets or sets User ability to change size of the Window.
        /// </summary>
		public bool IsResizable
        {
            get { return (bool)GetValue(IsResizableProperty); }
            set { SetValue(IsResizableProperty, value); }
        }

        /// <summary>
        /// Gets or sets Brush that is used to gray out and disable the rest of interface when window set on Show modal state.
        /// </summary>
		public Brush ModalBackground
        {
            get { return (Brush)GetValue(ModalBackgroundProperty); }
            set { SetValue(ModalBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value determine visibility of Maximize button.
        /// </summary>
		public bool ShowMaximizeButton
        {
            get { return (bool)GetValue(ShowMaximizeButtonProperty); }
            set { SetValue(ShowMaximizeButtonProperty, value); }
        }

        private static void OnIsResizablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            bool oldValue = (bool)e.OldValue;
            c.OnIsResizableChanged(oldValue);
        }

        private static void OnShowMaximizeButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            bool oldValue = (bool)e.OldValue;
            c.OnShowMaximizeButtonChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets a value determine visibility of Close button.
        /// </summary>
		public bool ShowCloseButton
        {
            get { return (bool)GetValue(ShowCloseButtonProperty); }
            set { SetValue(ShowCloseButtonProperty, value); }
        }

        private static void OnShowCloseButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            bool oldValue = (bool)e.OldValue;
            c.OnShowCloseButtonChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets the dialog result; any value other than None closes the window. 
        /// </summary>
		public MessageBoxResult DialogResult
        {
            // Dependency property callbacks run only on a real change, so assigning the current
            // result again does nothing.
            get { return (MessageBoxResult)GetValue(DialogResultProperty); }
            set { SetValue(DialogResultProperty, value); }
        }

        private static void OnDialogResultPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            MessageBoxResult oldValue = (MessageBoxResult)e.OldValue;
            c.OnDialogResultChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets a value determine visibility of Minimize button.
        /// </summary>
		public bool ShowMinimizeButton
        {
            get { return (bool)GetValue(ShowMinimizeButtonProperty); }
            set { SetValue(ShowMinimizeButtonProperty, value); }
        }

        private static void OnShowMinimizeButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            bool oldValue = (bool)e.OldValue;
            c.OnShowMinimizeButtonChanged(oldValue);
        }

        /// <summary>
        /// Gets or sets a value determine window state.
        /// </summary>
		public C1WindowState WindowState
        {
            // Maximizing saves the bounds and fills the canvas; leaving Maximized restores the
            // saved bounds.
            get { return (C1WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }

        /// <summary>
        /// Occurs when the <see cref="WindowState"/> property has changed.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<C1WindowState>> WindowStateChanged;

        /// <summary>
        /// Bounds are adjusted before the event, so handlers see the new Left, Top, Width and
        /// Height.
        /// </summary>
        private static void OnWindowStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            C1WindowState oldValue = (C1WindowState)e.OldValue;
            c.OnWindowStateChanged(oldValue);

            if (c.WindowStateChanged != null && c._throwWindowStateChanged)
            {
                c.WindowStateChanged(c, new PropertyChangedEventArgs<C1WindowState>()
                {
                    OldValue = (C1WindowState)e.OldValue,
                    NewValue = (C1WindowState)e.NewValue
                }); ;
            }

            c.ChangeVisualStateWindowState(true);
        }

        /// <summary>
        /// Gets or sets whether window can be dragged.
        /// </summary>
		public bool IsDraggable
        {
            get { return (bool)GetValue(IsDraggableProperty); }
            set { SetValue(IsDraggableProperty, value); }
        }

        /// <summary>
        /// Indicates whether window is currently being dragged.
        /// </summary>
        internal bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }

        /// <summary>
        /// Only updates the Dragged or Still visual state.
        /// </summary>
        private static void OnIsDraggingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as C1Window;
            Debug.Assert(c != null);
            c.ChangeVisualStateDrag(true);
        }

        /// <summary>
        /// Sets or gets background of icons of control buttons if mouse pointer is over.
        /// </summary>
		public Brush MouseOverBrush
        {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        /// <summary>
        /// Sets or gets background of icons of control buttons if mouse pointer is pressed.
        /// </summary>
		public Brush PressedBrush
        {
            get { return (Brush)GetValue(PressedBrushProperty); }
            set { SetValue(PressedBrushProperty, value); }
        }

        /// <summary>
        /// Sets or gets background of control buttons.
        /// </summary>
		public Brush ButtonBackground
        {
            get { return (Brush)GetValue(ButtonBackgroundProperty); }
            set { SetValue(ButtonBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets foreground of control buttons.
        /// </summary>
		public Brush ButtonForeground
        {
            get { return (Brush)GetValue(ButtonForegroundProperty); }
            set { SetValue(ButtonForegroundProperty, value); }
        }
    }
}
