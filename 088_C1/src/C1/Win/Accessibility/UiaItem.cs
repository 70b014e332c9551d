/*
 * Base UI Automation fragment for one item drawn inside a Windows Forms control. It answers common
 * property queries from an ISupportUia source item and builds screen bounds from the item's parent
 * chain. Runtime ids are built from the item's index in its container. Initialize must run once
 * the item is in its parent's list. It hooks the source item's events and turns each one into a UI
 * Automation notification. Sibling navigation is delegated to the parent container.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Drawing;

namespace C1.Win.Accessibility
{
    internal abstract class UiaItem : IRawElementProviderFragment
    {
        /// <summary>
        /// The item's index in the parent's item list, set by Initialize. It stays 0 for an item
        /// with no parent.
        /// </summary>
        private int _runtimeId;
        private bool _initialized;

        private System.Windows.Forms.Control _rootControl;
        private System.Windows.Forms.Control _itemControl;

        protected ISupportUia SourceItem { get; }

        protected UiaItemContainer UiaParent { get; }

        /// <summary>
        /// Returns null once the control is disposed, so bounds and host lookups stop using a dead
        /// handle.
        /// </summary>
        protected System.Windows.Forms.Control RootControl => 
            (_rootControl == null || _rootControl.IsDisposed) ? null :  _rootControl;
        
        protected System.Windows.Forms.Control ItemControl => 
            (_itemControl == null || _itemControl.IsDisposed) ? null : _itemControl;
        
        protected abstract int UiaControlType { get; }
        
        /// <summary>
        /// When the constructor gets no name, it keeps any non-empty value this property already
        /// returns. Only otherwise does it copy the source item's name.
        /// </summary>
        protected virtual string UiaName { get; set; }

        public bool Initialized => _initialized;

        /// <summary>
        /// Takes the root control from the parent, so this overload needs a non-null parent.
        /// </summary>
        protected UiaItem(UiaItemContainer uiaParent, ISupportUia sourceItem, string uiaName = null, System.Windows.Forms.Control itemControl = null)
            : this(uiaParent, sourceItem, uiaParent.RootControl, uiaName, itemControl)
        {
        }

        protected UiaItem(UiaItemContainer uiaParent, ISupportUia sourceItem, System.Windows.Forms.Control rootControl, string uiaName = null, System.Windows.Forms.Control itemControl = null)
        {
            _rootControl = rootControl;
            _itemControl = itemControl;
            UiaParent = uiaParent;
            SourceItem = sourceItem;
            if (uiaName != null)
            {
                UiaName = uiaName;
            }
            else
            {
                if (string.IsNullOrEmpty(UiaName))
                {
                    UiaName = SourceItem.UiaName;
                }
            }
        }

        /// <summary>
        /// Calling it again does nothing. The id comes from the parent's IndexOf, so if the item is
        /// not yet in the parent's list the id becomes -1.
        /// </summary>
        public void Initialize()
        {
            if (_initialized) return;
            DoInitialize();
            if (UiaParent != null)
            {
                _runtimeId = UiaParent.GetItemId(this);
            }

            _initialized = true;
        }

        /// <summary>
        /// Each handler maps one source event to one automation notification. The Name notification
        /// at the end goes out only after all handlers are attached.
        /// </summary>
        protected virtual void DoInitialize()
        {
            SourceItem.BoundsChanged += (a, b) =>
            {
                this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty, b.OldValue.ToDouble(), b.NewValue.ToDouble()));
            };

            SourceItem.EnabledChanged += (a, b) =>
            {
                // The event gives no values, so the old value is taken as the opposite of the
                // current Enabled state.
                this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsEnabledProperty, !SourceItem.Enabled, SourceItem.Enabled));
            };

            SourceItem.LostFocus += (a, b) =>
            {
                this.RaiseUiaEvent(AutomationElementIdentifiers.AutomationFocusChangedEvent);
            };

            SourceItem.GotFocus += (a, b) =>
            {
                this.RaiseUiaEvent(AutomationElementIdentifiers.AutomationFocusChangedEvent);
            };

            SourceItem.VisibleChanged += (a, b) =>
            {
                // Offscreen is treated as the opposite of Visible. When an item becomes visible,
                // the old value is true and the new value is false.
                this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsOffscreenProperty, SourceItem.Visible, !SourceItem.Visible));
            };

            this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.NameProperty, null, SourceItem.UiaName));
        }

        #region IRawElementValuerFragment

        /// <summary>
        /// Source locations are relative to their parents. For example, an item at (5,5) whose only
        /// parent is at (10,20) sits at (15,25) in root client coordinates before the screen
        /// conversion. Without a live root control the result is Rect.Empty.
        /// </summary>
        public virtual Rect BoundingRectangle
        {
            get
            {
                if (RootControl == null) return Rect.Empty;
                var p = SourceItem.Location;
                getSrcItemOffset(SourceItem, ref p);
                return RootControl.RectangleToScreen(new Rectangle(p, SourceItem.Size)).ToRect();
            }
        }

        /// <summary>
        /// Walks up recursively and adds every ancestor's location. It stops at an item with no
        /// parent.
        /// </summary>
        private void getSrcItemOffset(ISupportUia srcItem, ref System.Drawing.Point p)
        {
            if (srcItem.Parent != null)
            {
                p.Offset(srcItem.Parent.Location);
                getSrcItemOffset(srcItem.Parent, ref p);
            }
        }

        /// <summary>
        /// An item with no parent counts as its own root only when it implements the root
        /// interface; otherwise the result is null.
        /// </summary>
        public virtual IRawElementProviderFragmentRoot FragmentRoot =>
            UiaParent ??  this as IRawElementProviderFragmentRoot;

        public ProviderOptions ProviderOptions => 
            ProviderOptions.ServerSideProvider | 
            ProviderOptions.UseComThreading;

        /// <summary>
        /// An item with its own control is hosted by that control's window. A parentless item is
        /// hosted by the root control's window. Nested items without a control return null.
        /// </summary>
        public virtual IRawElementProviderSimple HostRawElementProvider
        {
            get
            {
                if (ItemControl != null)
                    return AutomationInteropProvider.HostProviderFromHandle(ItemControl.Handle);
                if (UiaParent == null && RootControl != null)
                    return AutomationInteropProvider.HostProviderFromHandle(RootControl.Handle);
                return null;
            }
        }

        public IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
        {
            return null;
        }

        public virtual object GetPatternProvider(int patternId)
        {
            return null;
        }

        /// <summary>
        /// Returning null for an unrecognised id tells UI Automation that the property is not
        /// supplied, so subclasses add their ids before calling this method.
        /// </summary>
        public virtual object GetPropertyValue(int propertyId)
        {
            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
            {
                return UiaName;
            }
            if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            {
                return UiaControlType;
            }
            if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
            {
                return SourceItem.Enabled;
            }
            if (propertyId == AutomationElementIdentifiers.IsContentElementProperty.Id)
            {
                return true;
            }
            if (propertyId == AutomationElementIdentifiers.IsControlElementProperty.Id)
            {
                return true;
            }
            if (propertyId == AutomationElementIdentifiers.BoundingRectangleProperty.Id)
            {
                return BoundingRectangle;
            }
            if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
            {
                return true;
            }
            if (propertyId == AutomationElementIdentifiers.IsTogglePatternAvailableProperty.Id)
            {
                return false;
            }
            if (propertyId == AutomationElementIdentifiers.IsOffscreenProperty.Id)
            {
                return SourceItem.IsOffscreen;
            }

            return null;
        }

        /// <summary>
        /// A root returns the AppendRuntimeId marker alone. Each child appends its index to its
        /// parent's id, so a parent with [marker, 2] and a child at index 3 gives [marker, 2, 3].
        /// Array.Resize copies the parent's array into a new one.
        /// </summary>
        public virtual int[] GetRuntimeId()
        {
            if (UiaParent == null)
                return new[] { AutomationInteropProvider.AppendRuntimeId };
            else
            {
                var a = UiaParent.GetRuntimeId();
                Array.Resize(ref a, a.Length + 1);
                a[a.Length - 1] = _runtimeId;
                return a;
            }
        }

        public virtual IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            // Child directions return null here and are handled by the container override. A
            // parentless item also gets null for its siblings.
            return direction == NavigateDirection.Parent ? UiaParent :
                direction == NavigateDirection.NextSibling ? UiaParent?.GetNextSibling(this) :
                direction == NavigateDirection.PreviousSibling ? UiaParent?.GetPrevSibling(this) :
                null;
        }

        public virtual void SetFocus()
        {
            SourceItem.SetFocus();
        }
        
        #endregion
    }
}
