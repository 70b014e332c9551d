/*
 * Builds the date-time editor control and ties its parts together. Construction first requires the
 * calling assembly to pass CodeAccessAuthorization. InitializeComponents then wraps the inner
 * editor's field and display-field collections and forwards the editor's value and number events
 * to the control's own events. Reading InnerEditor goes through DateView, which creates the view
 * on first use and subscribes the four drop-down handlers. Dispose removes those same
 * subscriptions before disposing the view. A nested accessible object reports read-only state and
 * the control's text, and exposes the side buttons as its children.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.Win.Core;
using GrapeCity.Win.Views;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System.Security.Authentication;
using GrapeCity.Framework.Spread.InputMan.CellType.Accessibility;
using AccessibilityFramework = System.Windows.Forms.AccessibleObject;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [ToolboxBitmap(typeof(GcDateTime), "GcDateTime.png")]
    [ToolboxItem(false)]
    [DefaultProperty("Value")]
    [DefaultEvent("ValueChanged")]
    [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcDateTimeDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    [DefaultBindingProperty("Value")]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTimeControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.ComponentModel.ComponentEditor))]
    [SRDescription("ToolboxItemDescription.GcDateTime")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class GcDateTime : FieldsEditorControl
    {
        /// <summary>
        /// Stays null until the DateView getter first runs; Dispose checks for null so that a view
        /// which was never built is not unhooked or disposed.
        /// </summary>
        private DateView _dateView = null;
        private DateTimeFieldCollection _fields;
        private DateTimeDisplayFieldCollection _displayFields;
        private DateAlternateText _dateAlternateText;

        protected override AccessibilityFramework CreateAccessibilityInstance()
        {
            return new GcDateTimeAccessibleObject(this);
        }

        /// <summary>
        /// Adds ReadOnly to the base state when the owner is read-only, and maps the accessible
        /// Value straight onto the control's Text. Setting it therefore goes through Text, which
        /// turns a rejected string into an ArgumentException.
        /// </summary>
        class GcDateTimeAccessibleObject : GcControlAccessibleObject
        {
            public GcDateTimeAccessibleObject(GcDateTime date) : base(date)
            {
            }

            private GcDateTime GcDateTime
            {
                get { return this.Owner as GcDateTime; }
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates states = base.State;
                    if (GcDateTime.ReadOnly)
                        states |= AccessibleStates.ReadOnly;
                    return states;
                }
            }

            public override string Value
            {
                get { return GcDateTime.Text; }
                set { GcDateTime.Text = value; }
            }

            protected override AccessibleRole GetAccessibleRoleImpl()
            {
                return AccessibleRole.Text;
            }

            public override int GetChildCount()
            {
                return GcDateTime.SideButtons.Count;
            }

            /// <summary>
            /// Any index outside 0..SideButtons.Count-1, or a button whose inner button is not a
            /// view control, yields null. Spin buttons are renamed on every call from the owner's
            /// name plus the index, so index 1 on a control named "d" gives "d_1".
            /// </summary>
            protected override AccessibilityFramework GetChildCore(int index)
            {
                if (index >= 0 && index < GcDateTime.SideButtons.Count)
                {
                    var owner = GcDateTime.SideButtons[index].InnerButton as Framework.Spread.InputMan.CellType.Views.Controls.Control;
                    if (owner is SpinButtonView)
                        owner.AccessibilityObject.Name = Owner.Name + "_" + index.ToString(CultureInfo.InvariantCulture);
                    if (owner != null)
                        return owner.AccessibilityObject;
                }
                return null;
            }
        }

        /// <summary>
        /// Assembly.GetCallingAssembly reports the assembly of the code that called this
        /// constructor; if that assembly is not authorized, no instance is created and an
        /// AuthenticationException is thrown.
        /// </summary>
        internal GcDateTime()
        {
            if (!CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
                throw new AuthenticationException();
        }

        internal override void InitializeComponents()
        {
            base.InitializeComponents();

            // Reaching InnerEditor here makes DateView create the view, so the editor's
            // collections exist before they are wrapped. Changing and Changed are both forwarded
            // to the editor, and Changed also re-applies the current Value to the new field
            // layout.
            _fields = CreateFieldsCollection();
            _fields.CollectionChanging += OnFieldsCollectionChanging;
            _fields.CollectionChanged += OnFieldsCollectionChanged;

            _displayFields = CreateDisplayFieldsCollection();

            InnerEditor.ValueChanged += InnerEditor_ValueChanged;
            InnerEditor.NumberChanged += InnerEditor_NumberChanged;

            // Built last so that it wraps the same editor whose events were just subscribed.
            _dateAlternateText = new DateAlternateText(InnerEditor);
        }

        internal virtual DateView CreateDateView()
        {
            return new DateView();
        }

        /// <summary>
        /// The 'as' cast passes null if the editor's Fields collection is not a
        /// DateFieldCollection.
        /// </summary>
        internal virtual DateTimeFieldCollection CreateFieldsCollection()
        {
            return new DateTimeFieldCollection(InnerEditor.Fields as GrapeCity.Win.Views.DateFieldCollection);
        }

        internal virtual DateTimeDisplayFieldCollection CreateDisplayFieldsCollection()
        {
            return new DateTimeDisplayFieldCollection(InnerEditor.DisplayFields);
        }

        internal override void InitializeAdorning()
        {
            base.InitializeAdorning();
            CustomizeDefaultHelper.AddWidget(this, null);
        }

        /// <summary>
        /// Runs the same caller check but passes null to the base constructor; neither argument is
        /// read.
        /// </summary>
        internal GcDateTime(object dummy1, object dummy2) : base(null)
        {
            if (!CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
                throw new AuthenticationException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes the editor events that InitializeComponents added, then the
                // drop-down handlers that the DateView getter added, before the view is disposed.
                if (InnerEditor != null)
                {
                    InnerEditor.ValueChanged -= InnerEditor_ValueChanged;
                    InnerEditor.NumberChanged -= InnerEditor_NumberChanged;
                }
                if (_dateView != null)
                {
                    _dateView.DropDownOpening -= _dateView_DropDownOpening;
                    _dateView.DropDownOpened -= _dateView_DropDownOpened;
                    _dateView.DropDownClosing -= _dateView_DropDownClosing;
                    _dateView.DropDownClosed -= _dateView_DropDownClosed;
                    _dateView.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
