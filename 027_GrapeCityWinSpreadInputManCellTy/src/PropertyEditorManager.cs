/*
 * Runs a property's modal UITypeEditor for a designed component outside a property grid by acting
 * as the editor's type-descriptor context, editor service and service provider. DoEdit passes this
 * object as both context and provider, together with the property's current value, and returns the
 * edited value without writing it back. Services other than its own two interfaces are looked up
 * through the component's site.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal sealed class PropertyEditorManager : IWindowsFormsEditorService, ITypeDescriptorContext, IServiceProvider
    {
        // Fields
        private ComponentDesigner _designer;
        private PropertyDescriptor _propertyDescriptor;
        private IComponentChangeService _changeService;

        // Methods
        public PropertyEditorManager(ComponentDesigner designer, PropertyDescriptor propertyDescriptor)
        {
            this._designer = designer;
            this._propertyDescriptor = propertyDescriptor;
        }

        void IWindowsFormsEditorService.CloseDropDown()
        {
        }

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
        }

        /// <summary>
        /// The designer's IUIService is preferred so the design environment owns the dialog.
        /// Otherwise the component is the owner when it is a window, and there is no owner when the
        /// cast gives null.
        /// </summary>
        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            IUIService service = (IUIService)((IServiceProvider)this).GetService(typeof(IUIService));
            if (service != null)
            {
                return service.ShowDialog(dialog);
            }
            return dialog.ShowDialog(this._designer.Component as IWin32Window);
        }

        void ITypeDescriptorContext.OnComponentChanged()
        {
            // Old and new values are passed as null, so listeners learn only that this property
            // changed.
            this.ChangeService.OnComponentChanged(this._designer.Component, this._propertyDescriptor, null, null);
        }

        /// <summary>
        /// A cancelled checkout returns false so the editor can abandon the change; any other
        /// checkout error is rethrown.
        /// </summary>
        bool ITypeDescriptorContext.OnComponentChanging()
        {
            try
            {
                this.ChangeService.OnComponentChanging(this._designer.Component, this._propertyDescriptor);
            }
            catch (CheckoutException exception)
            {
                if (exception != CheckoutException.Canceled)
                {
                    throw;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requests for ITypeDescriptorContext or IWindowsFormsEditorService are answered with this
        /// object. Everything else goes to the component's site, or gets null when there is no
        /// site.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if ((serviceType == typeof(ITypeDescriptorContext)) || (serviceType == typeof(IWindowsFormsEditorService)))
            {
                return this;
            }
            if (this._designer.Component.Site != null)
            {
                return this._designer.Component.Site.GetService(serviceType);
            }
            return null;
        }

        public object DoEdit()
        {
            UITypeEditor editor = this._propertyDescriptor.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            // Only modal editors are accepted, which is why the drop-down methods above can stay
            // empty. Any other edit style, or a missing editor, throws NotSupportedException.
            if ((editor != null) && (editor.GetEditStyle(this) == UITypeEditorEditStyle.Modal))
            {
                return editor.EditValue(this, this, this._propertyDescriptor.GetValue(this._designer.Component));
            }
            throw new NotSupportedException();
        }

        // Properties
        IContainer ITypeDescriptorContext.Container
        {
            get
            {
                if (this._designer.Component.Site != null)
                {
                    return this._designer.Component.Site.Container;
                }
                return null;
            }
        }

        object ITypeDescriptorContext.Instance
        {
            get
            {
                return this._designer.Component;
            }
        }

        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
        {
            get
            {
                return this._propertyDescriptor;
            }
        }

        private IComponentChangeService ChangeService
        {
            get
            {
                // The service is looked up once through GetService and cached for later change
                // notifications.
                if (this._changeService == null)
                {
                    this._changeService = (IComponentChangeService)((IServiceProvider)this).GetService(typeof(IComponentChangeService));
                }
                return this._changeService;
            }
        }
    }
}
