/*
 * Serves as the base UI Automation provider for a WinForms control, reporting properties and
 * events from the live control state. Initialize subscribes to the control's focus, visibility and
 * enabled events, and each handler raises the matching UIA focus or property-change event; Dispose
 * removes those handlers. GetPropertyValue answers a fixed set of properties and returns null for
 * the rest. Navigation, runtime id, embedded roots and fragment root return null here, and
 * subclasses must supply pattern providers. The Initialized and Disposed flags make Initialize and
 * Dispose each take effect once.
 */
using System;
using System.Windows.Forms;
using System.Windows.Automation;
using System.Windows.Automation.Text;
using System.Windows;
using System.Windows.Automation.Provider;
using C1.Win.Input;
using C1.Win.Input.Localization;
using C1.Win.Accessibility;

namespace C1.Win.Input.UIAutomation
{
	internal abstract class UiaControl : IRawElementProviderFragment, IRawElementProviderSimple
	{
        private Control _control;

		public UiaControl(Control control)
        {
            if (control == null)
                throw new Exception(Strings.ExceptionMessages.NullParameter);

            _control = control;
        }

		public bool Initialized { get; private set; }
        public bool Disposed { get; private set; }
        public virtual void Initialize()
        {
            if (this.Initialized)
                return;

            this.Initialized = true;
			// Gaining and losing focus share one handler, because both raise the same
			// focus-changed event.
			_control.LostFocus += _control_FocusChanged;
            _control.GotFocus += _control_FocusChanged;
			_control.VisibleChanged += _control_VisibleChanged;
			_control.EnabledChanged += _control_EnabledChanged;
			// Announces the control's Name once at initialization, with null as the old value.
			UiAutomationExt.RaiseUiaEvent(this,
				   new AutomationPropertyChangedEventArgs(
						   AutomationElementIdentifiers.NameProperty,
						   null,
						   _control.Name));
        }

		public virtual void Dispose()
		{
			if (this.Disposed)
				return;

			// Removing handlers that were never added is harmless in C#, so this works even if
			// Initialize never ran.
			_control.LostFocus -= _control_FocusChanged;
			_control.GotFocus -= _control_FocusChanged;
			_control.VisibleChanged -= _control_VisibleChanged;
			_control.EnabledChanged -= _control_EnabledChanged;
            this.Disposed = true;
		}

		void _control_EnabledChanged(object sender, EventArgs e)
		{
			var enabled = (sender as Control).Enabled;
			// The event fires only after a change, so the old value is taken as the inverse of the
			// new one; for example, becoming enabled reports false then true.
			UiAutomationExt.RaiseUiaEvent(this,
					new AutomationPropertyChangedEventArgs(
						AutomationElementIdentifiers.IsEnabledProperty,
						!enabled,
						enabled));
		}

		void _control_VisibleChanged(object sender, EventArgs e)
		{
			// Offscreen is the inverse of visibility, so the reported old and new values below
			// are the offscreen values before and after the change.
			var visible = (sender as Control).Visible;
			UiAutomationExt.RaiseUiaEvent(this,
					new AutomationPropertyChangedEventArgs(
						AutomationElementIdentifiers.IsOffscreenProperty,
						visible,
						!visible));
		}

        void _control_FocusChanged(object sender, EventArgs e)
        {
			// Fires on both gain and loss of focus and carries no extra event data.
			UiAutomationExt.RaiseUiaEvent(this, AutomationElement.AutomationFocusChangedEvent, null);
        }

		public virtual object GetPropertyValue(int propertyId)
		{
			// BoundingRect
			if (propertyId == AutomationElementIdentifiers.BoundingRectangleProperty.Id)
				return this.BoundingRectangle;

			// Class Name
			if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
				return _control.GetType().ToString();

			// Is Content Element Property
			if (propertyId == AutomationElementIdentifiers.IsContentElementProperty.Id)
				return true;

			// Is Control Element Property
			if (propertyId == AutomationElementIdentifiers.IsControlElementProperty.Id)
				return true;

			// Is Enabled Property
			if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
				return _control.Enabled;

			// Is Keyboard Focusable Property
			if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
				return _control.CanFocus;

			// Is Offscreen Property
			if (propertyId == AutomationElementIdentifiers.IsOffscreenProperty.Id)
				return !_control.Visible;

			// Name - This is what's said when the object is focused
			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
				return _control.Name;

			// Null tells UIA that this provider does not supply the property.
			return null;
		}

		public virtual void SetFocus()
		{
			_control.Focus();
		}

		public virtual IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
		{
			return null;
		}

		public virtual int[] GetRuntimeId()
		{
			return null;
		}

		public virtual IRawElementProviderFragment Navigate(NavigateDirection direction)
		{
			return null;
		}

		public abstract object GetPatternProvider(int patternId);
		public virtual System.Windows.Rect BoundingRectangle
		{
			get
			{
				// A control with no parent has no parent client area to map from, so an empty
				// rectangle is reported.
				if (_control == null || _control.Parent == null)
				{
					return new System.Windows.Rect(0, 0, 0, 0);
				}
				// Bounds is in the parent's client coordinates, so it is mapped through the
				// parent; for example, Bounds at (10,20) in a parent whose client origin is at
				// screen (100,200) gives (110,220).
				var rect = _control.Parent.RectangleToScreen(_control.Bounds);
				return new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		public virtual IRawElementProviderSimple HostRawElementProvider
		{
			get
			{
				if ((_control == null) || (_control.IsDisposed)) { return null; }
				// Reading Handle makes WinForms create the window if it does not exist yet, which
				// is why disposed controls are excluded first.
				return AutomationInteropProvider.HostProviderFromHandle(_control.Handle);
			}
		}

		public virtual IRawElementProviderFragmentRoot FragmentRoot
		{
			get { return null; }
		}

		public virtual ProviderOptions ProviderOptions
		{
			get { return ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading; }
		}
	}
}
